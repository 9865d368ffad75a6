/*
 * Appearance counterpart that only stamps element type 60520, the same type FlexGroupField uses.
 */
using Kingdee.BOS.Resource;
using System;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class FlexGroupFieldAppearance : BaseDataFieldAppearance
    {
        public FlexGroupFieldAppearance() : this("")
        { }

        public FlexGroupFieldAppearance(string key) : base(key)
        {
            this.ElementType = 60520;
        }
    }
}
