using System;

namespace Kingdee.BOS.SyveDor.Pivot
{
    /// <summary>
    /// One cell of a pivot range: its position relative to the range (XPosition = column,
    /// YPosition = row) and on the sheet, its span, tag, value, formulas, note, style name and data property.
    /// </summary>
    [Serializable]
    public class PivotCell
    {
        private DataProperty _property = new DataProperty();

        public int XPosition { get; set; }

        public int YPosition { get; set; }

        public int XAbsolutePosition { get; set; }

        public int YAbsolutePosition { get; set; }

        public int XSpan { get; set; }

        public int YSpan { get; set; }

        public string Tag { get; set; }

        public string Value { get; set; }

        public string Formula { get; set; }

        public string SJFormula { get; set; }

        public string Note { get; set; }

        public string StyleName { get; set; }

        public bool IsTotal { get; set; }

        public bool IsSeqNum { get; set; }

        public PivotArea PivotArea { get; set; }

        public DataProperty Property
        {
            get { return this._property; }
            set { this._property = value; }
        }
    }
}
