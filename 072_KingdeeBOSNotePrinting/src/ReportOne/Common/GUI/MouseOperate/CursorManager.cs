using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.MouseOperate
{
    /// <summary>
    /// Cursors of the designer's grid-like mouse states (grids, custom lists), from the state's
    /// operate code (GridState codes): a column divider drag shows the vertical split, a row divider
    /// drag the horizontal split, row/column selection the hand.
    /// </summary>
    public static class CursorManager
    {
        public static Cursor getExtCursor_Grid(IMouseOperateState state)
        {
            switch (state == null ? 0 : state.getOperate())
            {
                case GridState.HORIZONTAL_ADJUST:
                    return Cursors.VSplit;
                case GridState.VERTICAL_ADJUST:
                    return Cursors.HSplit;
                case GridState.TO_SELECT_ROW:
                case GridState.TO_SELECT_COLUMN:
                    return Cursors.Hand;
                default:
                    return Cursors.Default;
            }
        }
    }
}
