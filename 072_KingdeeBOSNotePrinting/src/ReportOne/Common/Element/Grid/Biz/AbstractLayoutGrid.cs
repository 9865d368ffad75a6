using System;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz
{
    /// <summary>
    /// A layout grid: a fixed grid of cells, each holding one bound field or text and no child
    /// objects.
    /// </summary>
    [Serializable]
    public abstract class AbstractLayoutGrid : AbstractGrid
    {
        /// <summary>
        /// Layout cells hold no child objects, so a drag may take the row's whole height.
        /// </summary>
        protected override int getRowChildrenMinRemain(int rowIdx)
        {
            return getRow(rowIdx).getHeightLom();
        }

        /// <summary>
        /// Layout cells hold no child objects, so a drag may take the column's whole width.
        /// </summary>
        protected override int getColumnChildrenMinRemain(int colIdx)
        {
            return getColumn(colIdx).getWidthLom();
        }
    }
}
