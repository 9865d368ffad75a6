using DevExpress.XtraVerticalGrid;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
}
