using System;
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.MouseOperate
{
    /// <summary>
    /// Mouse operation state of the page container: none (0), move (1), resize (2, with the handle
    /// direction: 8 top, 4 bottom, 2 left, 1 right, summed for corners), to create (3: an element
    /// type is picked), can create (4: over a container that takes it), creating (5) and extend
    /// (10: an element that handles the mouse itself, the extend owner).
    /// </summary>
    public class MouseOperateState : IMouseOperateState
    {
        public const int NONE = 0;
        public const int MOVE = 1;
        public const int RESIZE = 2;
        public const int TO_CREATE = 3;
        public const int CAN_CREATE = 4;
        public const int CREATING = 5;
        public const int EXTEND = 10;

        private const int DIR_RIGHT = 1;
        private const int DIR_LEFT = 2;
        private const int DIR_BOTTOM = 4;
        private const int DIR_TOP = 8;

        private int _operate;
        private int _resizeDirection;
        private string _createType;
        private IMouseOperate _extendOwner;

        public int getOperate() { return this._operate; }

        public void setOperate(int op) { this._operate = op; }

        public void setResizeDirection(int direction) { this._resizeDirection = direction; }

        public int getResizeDirection() { return this._resizeDirection; }

        public void setCreateType(string createType) { this._createType = createType; }

        public string getCreateType() { return this._createType; }

        public void setExtendOwner(IMouseOperate owner) { this._extendOwner = owner; }

        public IMouseOperate getExtendOwner() { return this._extendOwner; }

        public bool isNone() { return this._operate == NONE; }

        public bool isMove() { return this._operate == MOVE; }

        public bool isResize() { return this._operate == RESIZE; }

        public bool isToCreate() { return this._operate == TO_CREATE; }

        public bool isCanCreate() { return this._operate == CAN_CREATE; }

        public bool isCreating() { return this._operate == CREATING; }

        public bool isExtend() { return this._operate == EXTEND; }

        public Cursor getCursor()
        {
            switch (this._operate)
            {
                case MOVE:
                    return Cursors.SizeAll;
                case RESIZE:
                    switch (this._resizeDirection)
                    {
                        case DIR_TOP:
                        case DIR_BOTTOM:
                            return Cursors.SizeNS;
                        case DIR_LEFT:
                        case DIR_RIGHT:
                            return Cursors.SizeWE;
                        case DIR_TOP | DIR_LEFT:
                        case DIR_BOTTOM | DIR_RIGHT:
                            return Cursors.SizeNWSE;
                        default:
                            return Cursors.SizeNESW;
                    }
                case TO_CREATE:
                    return Cursors.No;
                case CAN_CREATE:
                case CREATING:
                    return Cursors.Cross;
                case EXTEND:
                    if (this._extendOwner != null && this._extendOwner.getMouseOperateState() != null)
                        return this._extendOwner.getMouseOperateState().getCursor();
                    return Cursors.Default;
                default:
                    return Cursors.Default;
            }
        }

        /// <summary>
        /// The rectangle (at page, pixels) the object would take with the drag delta applied.
        /// </summary>
        public static Rectangle getOperatingRect(IReportObject ro, Point delta, MouseOperateState state)
        {
            return Apply(ro.getRectAtPage(), delta, state);
        }

        /// <summary>
        /// The object's bounds (lom) with the delta (lom) applied, as adjust sets them.
        /// </summary>
        public static Rectangle getAdjustedRect(IReportObject ro, Point delta, MouseOperateState state)
        {
            return Apply(new Rectangle(ro.getXLom(), ro.getYLom(), ro.getWidthLom(), ro.getHeightLom()), delta, state);
        }

        /// <summary>
        /// A resize leaves the sizes the object does not let change: no horizontal part of the delta
        /// for an object that is not horizontally resizable, no vertical part for one that is not
        /// vertically resizable. A move is not limited.
        /// </summary>
        public static void limitAdjustValue(IReportObject ro, ref Point delta, MouseOperateState state)
        {
            if (ro == null || !state.isResize()) return;
            if (!ro.isHorizontalResizable()) delta.X = 0;
            if (!ro.isVerticalResizable()) delta.Y = 0;
        }

        /// <summary>
        /// Moved for a move; otherwise the sides named by the resize direction are moved (a new
        /// object being created grows from its right and bottom). Width and height never go below 0.
        /// </summary>
        private static Rectangle Apply(Rectangle rect, Point delta, MouseOperateState state)
        {
            if (state.isMove())
            {
                rect.Offset(delta.X, delta.Y);
                return rect;
            }
            int dir = state.isResize() ? state.getResizeDirection() : DIR_RIGHT | DIR_BOTTOM;
            if ((dir & DIR_RIGHT) != 0) rect.Width += delta.X;
            if ((dir & DIR_LEFT) != 0) { rect.X += delta.X; rect.Width -= delta.X; }
            if ((dir & DIR_BOTTOM) != 0) rect.Height += delta.Y;
            if ((dir & DIR_TOP) != 0) { rect.Y += delta.Y; rect.Height -= delta.Y; }
            rect.Width = Math.Max(0, rect.Width);
            rect.Height = Math.Max(0, rect.Height);
            return rect;
        }
    }
}
