/*
 * Appearance counterpart of SubEntryEntity, carrying the sub-body element type that both
 * constructors assign through the key constructor.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.EntityElement
{
    /// <summary>
    /// 子单据体的外观
    /// </summary>
    [Serializable]
    public class SubEntryEntityAppearance : EntryEntityAppearance
    {
        public SubEntryEntityAppearance()
            : this("")
        {
        }

        public SubEntryEntityAppearance(string key)
            : base(key)
        {
            // Runs after the base appearance constructor, and TreeSubEntryEntityAppearance
            // overwrites it in turn.
            this.ElementType = Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SUBBILLBODY;
        }

        [SimpleProperty, DefaultValue(Kingdee.BOS.Core.Metadata.ElementMetadata.ElementType.ELEMENTTYPE_SUBBILLBODY)]
        public override int ElementType { get => base.ElementType; set => base.ElementType = value; }
    }
}
