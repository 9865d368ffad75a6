/*
 * Declares a text field whose element type is 51, set in the constructor and declared as the
 * serialization default; all other behavior is inherited from TextField.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    [Serializable]
    public class SourceBillNoField : TextField
    {
        public SourceBillNoField() : this("")
        {
        }

        public SourceBillNoField(string key) : base(key)
        {
            ElementType = 51;
        }

        [SimpleProperty]
        [DefaultValue(51)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }
            set
            {
                base.ElementType = value;
            }
        }
    }
}
