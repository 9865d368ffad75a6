using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.BusinessFlow.ServiceArgs
{
    /// <summary>
    /// 创建关联关系追溯临时表服务返回结果
    /// </summary>
    [Serializable]
    public class BuildBFTrackerTempTableResult
    {
        /// <summary>
        /// 临时表名
        /// </summary>
        public string TempTableName { get; set; }

        /// <summary>
        /// 表或实体的字段标识的集合
        /// </summary>
        public List<string> TableColumns { get; set; }

        /// <summary>
        /// 按表别名保存SelectBillId字段的别名
        /// </summary>
        public Dictionary<string, string> SIDColumnsAlias { get; set; }

        /// <summary>
        /// 按表别名保存重复了的字段的别名集合。
        /// </summary>
        public Dictionary<string, List<string>> RepeateColumnAlias { get; set; }
    }
}
