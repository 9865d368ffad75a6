/*
 * Serializable element that stores, for one target field key, whether the field can be edited by
 * hand and whether it takes part in filtering. Both flags are simple properties.
 */
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.ConvertElement
{
    [Serializable, DataEntityType]
    public class FieldOptionElement : Element
    {

        /// <summary>
        /// Neither constructor sets any property, so both flags start false and TargetFieldKey
        /// starts null.
        /// </summary>
        public FieldOptionElement() { }
        public FieldOptionElement(string key) : base(key) { }


        /// <summary>
        /// 转换字段选项获取的字段Key
        /// </summary>
        [SimpleProperty]
        public string TargetFieldKey { get; set; }

        /// <summary>
        /// 字段能否手工修改编辑
        /// </summary>
        [SimpleProperty]
        public bool IsCanEdit { get; set; }

        /// <summary>
        /// 字段是否参与过滤
        /// </summary>
        [SimpleProperty]
        public bool IsFilter { get; set; }
    }
}
