namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid
{
    /// <summary>
    /// GridState operation codes under the names the simple data grid uses: pointing at the left
    /// edge by a row (the row is selected, GridState.TO_SELECT_ROW), at the top edge by a column
    /// (TO_SELECT_COLUMN), at a column divider (drag the vertical line, HORIZONTAL_ADJUST) or at
    /// a row divider (drag the horizontal line, VERTICAL_ADJUST).
    /// </summary>
    public static class OperateState
    {
        public const int None = 0;
        public const int HorizonReSize = GridState.TO_SELECT_ROW;
        public const int VerticalReSize = GridState.TO_SELECT_COLUMN;
        public const int VerticalLine = GridState.HORIZONTAL_ADJUST;
        public const int HorizontalLine = GridState.VERTICAL_ADJUST;
    }
}
