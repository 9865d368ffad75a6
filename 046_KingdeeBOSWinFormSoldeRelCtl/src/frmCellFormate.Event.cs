/*
 * Sets up the background preview of the cell-format dialog: the preview rectangle is sent behind
 * the panel, which is brought forward and given a white background.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using Kingdee.BOS.WinForm;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public partial class frmCellFormate : KDDynamicForm
    {
        private void InitBackGroundPreview()
        {
            backGroundPreviewRect.SendToBack();
            backGroundPanelPreview.BringToFront();
            backGroundPanelPreview.BackColor = Color.White;
        }
    }
}
