/*
 * Holds the current mouse operation code, along with constants for horizontal and vertical
 * adjustment. The cursor is chosen by CursorManager from this state.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Loop
{
	public class CustomMouseState : Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.MouseOperate.IMouseOperateState
	{
		public const int HORIZONTAL_ADJUST = 0x10;

		public const int VERTICAL_ADJUST = 0x20;

		private int _operate;

		public System.Windows.Forms.Cursor getCursor()
		{
			return Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.MouseOperate.CursorManager.getExtCursor_Grid(this);
		}

		public int getOperate()
		{
			return _operate;
		}

		public void setOperate(int op)
		{
			_operate = op;
		}

		/// <summary>
		/// Both checks test for equality rather than a bit mask, so a combined code of 0x30 matches
		/// neither.
		/// </summary>
		public bool isHorizontalAdjust()
		{
			return _operate == HORIZONTAL_ADJUST;
		}

		public bool isVerticalAdjust()
		{
			return _operate == VERTICAL_ADJUST;
		}
	}
}
