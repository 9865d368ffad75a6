using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Group
{
    /// <summary>
    /// A grouping level of a data grid: what the rows are grouped by, a field (according type 1,
    /// the default) or a formula (type 2).
    /// </summary>
    [Serializable]
    public class R1DataGridGroup
    {
        public const int ACCORDING_FIELD = 1;
        public const int ACCORDING_FORMULA = 2;

        private string _according;
        private int _accordingType = ACCORDING_FIELD;

        public R1DataGridGroup(string according)
        {
            this._according = according;
        }

        public string getAccording() { return this._according; }

        public int getAccordingType() { return this._accordingType; }

        public void setAccordingType(int accordingType) { this._accordingType = accordingType; }
    }
}
