using System;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 元数据转换任务
    /// </summary>
    [Serializable()]
    public class MetaDTSTask
    {
        /// <summary>
        /// 表单元数据配置ID
        /// </summary>
        public string EntityCfgFid { get; set; }

        /// <summary>
        /// 表单ID
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 元数据转换状态
        /// (-1-任务创建失败、0-未执行、1-执行完成)
        /// </summary>
        public int TaskStatus { get; set; }

        /// <summary>
        /// 当前上下文信息
        /// </summary>
        public Context Context { get; set; }
    }
}
