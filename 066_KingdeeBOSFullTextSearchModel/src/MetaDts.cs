using System;
using System.Collections.Generic;

namespace Kingdee.BOS.FullTextSearch.Model
{
    /// <summary>
    /// 元数据类型
    /// </summary>
    [Serializable()]
    public class MetaDts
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
        /// 数据表主键字段名
        /// </summary>
        public string PKField { get; set; }

        /// <summary>
        /// 元数据字段
        /// </summary>
        public List<FieldMetaDts> Fields { get; set; }
    }
}
