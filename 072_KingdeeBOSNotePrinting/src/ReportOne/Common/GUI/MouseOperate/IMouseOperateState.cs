/*
 * Holds an integer mouse operation code and exposes a Cursor.
 */
using System.Windows.Forms;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.MouseOperate
{
	public interface IMouseOperateState
	{
		int getOperate();

		void setOperate(int op);

		Cursor getCursor();
	}
}
