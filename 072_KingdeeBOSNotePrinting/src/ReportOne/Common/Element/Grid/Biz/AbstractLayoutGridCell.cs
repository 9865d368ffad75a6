using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz
{
    /// <summary>
    /// A cell of a layout grid.
    /// </summary>
    [Serializable]
    public abstract class AbstractLayoutGridCell : AbstractCell
    {
    }
}
