using System;
using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace IxbeNo.FIN.Core
{
    /// <summary>
    /// 数据模型性能测试结果实体
    /// </summary>
    public class TablePerformInfo
    {
        /// <summary>
        /// 标识字段
        /// </summary>
        public string ModelKey { get; set; }
        /// <summary>
        /// 数据模型
        /// </summary>
        public string ModelName { get; set; }
        /// <summary>
        /// 行数
        /// </summary>
        public int TotalCount { get; set; }
        /// <summary>
        /// 有异常的表数
        /// </summary>
        public int ErrorTableCount { get; set; }
        /// <summary>
        /// 统计时间
        /// </summary>
        public DateTime GetTime { get; set; }
    }

    /// <summary>
    /// 数据库配置检查实体
    /// </summary>
    public class DataBaseConfigItem
    {
        /// <summary>
        /// 唯一的标识字段
        /// </summary>
        public string ConfigKey { get; set; }
        /// <summary>
        /// 检查项的名称
        /// </summary>
        public string ConfigItemName { get; set; }
        /// <summary>
        /// 检查成功的图症
        /// </summary>
        public string SucessImageUrl { get; set; }
        /// <summary>
        /// 检查不成功的图症
        /// </summary>
        public string FailImageUrl { get; set; }
        /// <summary>
        /// 检查结果
        /// </summary>
        public bool CheckResult { get; set; }
    }
}
