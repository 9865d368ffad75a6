/*
 * Entry entity for tree-shaped rows, tagged with the tree body type. Its node key field falls back
 * to the entry primary key field.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 树形单据体：行之间有父子关系的单据体
    /// </summary>
    [Serializable]
    public class TreeEntryEntity : EntryEntity
    {
        public TreeEntryEntity()
            : this("")
        {
        }

        public TreeEntryEntity(string key)
            : base(key)
        {
            // Overwrites the type set by the base constructor.
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TREEBILLBODY;
        }

        [SimpleProperty, DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TREEBILLBODY)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }

        private string _keyFieldName;

        /// <summary>树形分录的节点关键字段；未设置时取分录内码字段</summary>
        [SimpleProperty]
        public string KeyFieldName
        {
            // Null, empty and whitespace values all fall back, so setting "  " reads back
            // EntryPkFieldName, and setting null restores the fallback.
            get { return string.IsNullOrWhiteSpace(this._keyFieldName) ? this.EntryPkFieldName : this._keyFieldName; }
            set { this._keyFieldName = value; }
        }
    }
}
