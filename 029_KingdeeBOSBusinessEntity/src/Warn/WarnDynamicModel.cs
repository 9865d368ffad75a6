using System;

namespace Kingdee.BOS.BusinessEntity.Warn
{
    /// <summary>
    /// 预警动态数据模型
    /// </summary>
    public class WarnDynamicModel
    {
        /// <summary>
        /// 执行日期
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// 执行时间
        /// </summary>
        public string Time { get; set; }

        /// <summary>
        /// 下次执行时间
        /// </summary>
        public DateTime NextExecuteTime { get; set; }

        /// <summary>
        /// 预警名称
        /// </summary>
        public string WarnName { get; set; }

        /// <summary>
        /// 预警ID
        /// </summary>
        public string WarnId { get; set; }

        /// <summary>
        /// 内容：如检查的数量
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 状态：1启用 0未启用
        /// </summary>
        public int Status { get; set; }
    }
}
