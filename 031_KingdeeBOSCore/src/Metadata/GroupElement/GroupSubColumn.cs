/*
 * Serializable ORM data entity linking a sub column to a field key, with an integer sub type and a
 * flag that enables showing amounts in words.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.GroupElement
{
    /// <summary>
    /// APP列表分组子列
    /// </summary>
    [Serializable]
    [DataEntityType]
    public class GroupSubColumn
    {
        public GroupSubColumn(){}

        /// <summary>
        /// 关联列Key
        /// </summary>
        [SimpleProperty(true)]
        public string FieldKey { get; set; }

        /// <summary>
        /// 子列类型
        /// </summary>
        [SimpleProperty]
        public int SubType { get; set; }

        /// <summary>
        /// 小写转大写
        /// </summary>
        [SimpleProperty]
        public bool EnableAmountInWords { get; set; }
    }
}
