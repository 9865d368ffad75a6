/*
 * Lookup variant of QkFilterField. Both constructors set SrcFieldName to "FNumber" after the base
 * constructor has run, and callers set the lookup field, control key and multi-select flag.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Core.CommonFilter
{
    [System.Serializable]
    public class QuickFilterLookupField : QkFilterField
    {
        public QuickFilterLookupField() : base()
        {
            SrcFieldName = "FNumber";
        }

        public QuickFilterLookupField(FieldAppearance qkFieldAp) : base(qkFieldAp)
        {
            this.SrcFieldName = "FNumber";
        }

        public ILookUpField LookUpField { get; set; }

        public string SrcFieldName { get; set; }

        public string ControlFieldKey { get; set; }

        public bool AllowMultSel { get; set; }
    }
}
