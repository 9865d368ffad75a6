/*
 * Sub-entry appearance for tree-shaped sub-entries, with its own element type.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 树形子单据体的外观
    /// </summary>
    [Serializable]
    public class TreeSubEntryEntityAppearance : SubEntryEntityAppearance
    {
        public TreeSubEntryEntityAppearance()
            : this("")
        {
        }

        public TreeSubEntryEntityAppearance(string key)
            : base(key)
        {
            // The SubEntryEntityAppearance constructor has already set the sub-body type; this
            // line replaces it, so the tree sub-entry type is what remains.
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TREESUBENTRY;
        }

        [SimpleProperty, DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TREESUBENTRY)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }
    }
}
