using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.MouseOperate;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid
{
    /// <summary>
    /// Mouse operation state of a grid in the designer: none (0), dragging a column divider
    /// (horizontal adjust, 16), a row divider (vertical adjust, 32), pointing at the left edge to
    /// select a row (48) or at the top edge to select a column (64); the target line is the index
    /// of that divider, row or column.
    /// </summary>
    public class GridState : IMouseOperateState
    {
        public const int HORIZONTAL_ADJUST = 16;
        public const int VERTICAL_ADJUST = 32;
        public const int TO_SELECT_ROW = 48;
        public const int TO_SELECT_COLUMN = 64;

        private int _operate;
        private int _targetLineIdx;

        public int getOperate() { return this._operate; }

        public void setOperate(int op) { this._operate = op; }

        public int getTargetLineIdx() { return this._targetLineIdx; }

        public void setTargetLineIdx(int idx) { this._targetLineIdx = idx; }

        public bool isHorizontalAdjust() { return this._operate == HORIZONTAL_ADJUST; }

        public bool isVerticalAdjust() { return this._operate == VERTICAL_ADJUST; }

        public bool isToSelectRow() { return this._operate == TO_SELECT_ROW; }

        public bool isToSelectColumn() { return this._operate == TO_SELECT_COLUMN; }

        public Cursor getCursor()
        {
            if (this.isHorizontalAdjust()) return Cursors.VSplit;
            if (this.isVerticalAdjust()) return Cursors.HSplit;
            if (this.isToSelectRow() || this.isToSelectColumn()) return Cursors.Hand;
            return Cursors.Default;
        }
    }
}
