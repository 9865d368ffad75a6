/*
 * Inherits all tab-pane behavior from KDTabbedPane without changes.
 */
using DevExpress.XtraBars.Docking2010.Views;
using Kingdee.BOS.JSON;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
	public class KDDoublePanel : KDTabbedPane
	{
	}
}
