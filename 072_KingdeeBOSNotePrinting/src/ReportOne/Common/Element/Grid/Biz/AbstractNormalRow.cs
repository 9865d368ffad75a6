using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz
{
    /// <summary>
    /// A plain grid row: printed once where it stands (header, footer or a layout grid row), unlike
    /// the detail rows that repeat per record.
    /// </summary>
    [Serializable]
    public abstract class AbstractNormalRow : AbstractRow
    {
        public AbstractNormalRow(int size) : base(size) { }
    }
}
