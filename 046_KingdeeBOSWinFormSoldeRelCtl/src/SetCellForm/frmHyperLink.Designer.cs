namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetCellForm
{
    partial class frmHyperLink
    {
        private Kingdee.BOS.WinForm.Ctrl.KDWorkButton btnOK;
        private Kingdee.BOS.WinForm.Ctrl.KDWorkButton btnCancel;
        private Kingdee.BOS.WinForm.Ctrl.KDTextField txtShowText;
        private Kingdee.BOS.WinForm.Ctrl.KDTextField txtLinkText;
        private Kingdee.BOS.WinForm.Ctrl.KDTreeView treeView;
    }
}
