/*
 * Declares the per-field visibility entry and the form-level collection that a pre-insert package
 * reads and writes as simple and collection properties.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;


namespace Kingdee.BOS.Core.Metadata.PreInsertData.Visible
{
    /// <summary>
    /// 单组织可视类，记录组织相关的可视化属性
    /// </summary>
    [Serializable]
    public class SingleOrgVisible : AbstractPreInsertData
    {
        /// <summary>
        /// 字段标识
        /// </summary>
        [SimplePropertyAttribute]
        public string FieldKey { get; set; }

        /// <summary>
        /// 是否可视。1：不可视，0或者默认值：可视
        /// </summary>
        [SimplePropertyAttribute]
        public int NotVisible { get; set; }
    }

    /// <summary>
    /// 单组织可视类集合，是SingleOrgVisible的集合
    /// </summary>
    [Serializable]
    public class SingleOrgVisibles : AbstractPreInsertData
    {
        public SingleOrgVisibles()
        {
            // The list starts empty so a package with no entries gives an empty list rather than
            // null.
            items = new List<SingleOrgVisible>();
        }

        /// <summary>
        /// 表单标识
        /// </summary>
        [SimplePropertyAttribute]
        public string FormId { get; set; }

        /// <summary>
        /// Marks the list for serialization as a collection property, so each entry becomes a
        /// nested SingleOrgVisible element.
        /// </summary>
        [CollectionPropertyAttribute]
        public List<SingleOrgVisible> items { get; set; }
    }
}
