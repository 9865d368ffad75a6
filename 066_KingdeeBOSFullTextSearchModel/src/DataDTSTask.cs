using System;
using System.Collections.Generic;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 数据增量任务
    /// </summary>
    [Serializable()]
    public class DataDTSTask
    {
        /// <summary>
        /// 表单ID
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 表单元数据配置ID
        /// </summary>
        public string EntityCfgFid { get; set; }

        /// <summary>
        /// 变更数据的自增列表
        /// </summary>
        public List<DTSLogInfo> LogInfos { get; set; }

        /// <summary>
        /// 日志表名称
        /// </summary>
        public string LogTableName { get; set; }

        /// <summary>
        /// 上下文信息
        /// </summary>
        public Context Context { get; set; }
    }
}
