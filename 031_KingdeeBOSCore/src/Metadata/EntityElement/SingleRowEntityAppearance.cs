/*
 * Entry appearance tagged with the single-row element type, matching SingleRowEntity. Both
 * constructors set it, the parameterless one through an empty key.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 单行单据体的外观
    /// </summary>
    [Serializable]
    public class SingleRowEntityAppearance : EntryEntityAppearance
    {
        public SingleRowEntityAppearance()
            : this("")
        {
        }

        public SingleRowEntityAppearance(string key)
            : base(key)
        {
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SINGLEROWENTITY;
        }

        /// <summary>
        /// The declared default names the same type the constructor sets, so the two stay
        /// consistent.
        /// </summary>
        [SimpleProperty, DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SINGLEROWENTITY)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }
    }
}
