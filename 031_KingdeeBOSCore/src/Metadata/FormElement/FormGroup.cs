using Kingdee.BOS.Core.Metadata.FieldElement;
using System;

namespace Kingdee.BOS.Core.Metadata.FormElement
{
    /// <summary>
    /// 表头分录分组字段Bean
    /// </summary>
    [Serializable]
    public class FormGroup
    {
        /// <summary>
        /// 分组ID
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 分组名称
        /// </summary>
        public LocaleValue Name { get; set; }

        /// <summary>
        /// 分组字段KEY
        /// </summary>
        public string GroupFieldKey { get; set; }

        /// <summary>
        /// 分组字段表名
        /// </summary>
        public string GroupTableName { get; set; }

        /// <summary>
        /// 是否允许编辑
        /// </summary>
        public int AllowEidt { get; set; }

        /// <summary>
        /// 分组字段对象
        /// </summary>
        public Field GroupField { get; set; }
    }
}
