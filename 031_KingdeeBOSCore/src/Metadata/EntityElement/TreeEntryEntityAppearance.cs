/*
 * Appearance counterpart of TreeEntryEntity, carrying the tree body element type that both
 * constructors set through the key constructor.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 树形单据体的外观
    /// </summary>
    [Serializable]
    public class TreeEntryEntityAppearance : EntryEntityAppearance
    {
        public TreeEntryEntityAppearance()
            : this("")
        {
        }

        public TreeEntryEntityAppearance(string key)
            : base(key)
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TREEBILLBODY;
        }

        /// <summary>
        /// The declared default names the same type the constructor assigns, keeping the two in
        /// agreement.
        /// </summary>
        [SimpleProperty, DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_TREEBILLBODY)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }
    }
}
