using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter.ClearService
{
    /// <summary>
    /// 清理项和清理结果
    /// </summary>
    public class ServiceItemClearResult : ServiceItem
    {
        /// <summary>
        /// 清理项目的尺寸
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// 清理项目的数量
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 清理项目已清理的尺寸
        /// </summary>
        public long ClearSize { get; set; }

        /// <summary>
        /// 清理项目的数量
        /// </summary>
        public int ClearCount { get; set; }

        /// <summary>
        /// 清理项状态
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// 是否有效
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 清理项目全局表 的内码
        /// </summary>
        public int ItemId { get; set; }

        /// <summary>
        /// 开始执行时间
        /// </summary>
        public DateTime StartTime { get; set; }

        /// <summary>
        /// 开始执行时间
        /// </summary>
        public DateTime EndTime { get; set; }

        /// <summary>
        /// 结果描述
        /// 0：找到OK  -1：没有找到 -2：无效
        /// </summary>
        public string ResustDesc { get; set; }

    }
}
