/*
 * Declares mouse handling on a page: mouseMoved takes the event and a page point and returns a
 * bool, mouseDragged gets the drag start and current points with both rulers, and only
 * mouseReleased is handed an UndoHelper. Two getSelection overloads resolve either a page point or
 * an existing selection model plus a path.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Ruler;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Undo;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model;
using System.Windows.Forms;
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.MouseOperate
{
	/// <summary>
	/// 现在是在页面上操作而已.
	/// </summary>
	
	public interface IMouseOperate
	{
		/// <summary>
		/// Returns the state object that holds the current operation code and its Cursor.
		/// </summary>
		IMouseOperateState getMouseOperateState();

		/// <summary>
		/// 设置或取消每次鼠标移动后元素上对应的状态
		/// </summary>
		bool mouseMoved(MouseEventArgs evt, Point ptAtPage);

        void mouseDragged(PageContainer ctrl, Point mousePoint, Point dragStartPoint, IR1Ruler hRuler, IR1Ruler vRuler);

        void mouseReleased(PageContainer ctrl, Point mousePoint, Point dragStartPoint, UndoHelper undoHelper);

		/// <summary>
		/// 查找在某个点时,是否选中匿效对一个元素,
		/// 如果不止匿效对一个元素,根据情况情况比如是按住shift则可能会返回多个元素路径 
		/// </summary>
		ElementPath getSelection(Point ptAtPage);

		/// <summary>
		/// 查找在某个点时,选中的的元素及子元素
		/// </summary>
		ElementPath[] getSelection(ReportSelectionModel selectionModel, ElementPath elePath);
	}
}
