namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    partial class frmSheetList
    {
        private Kingdee.BOS.WinForm.Ctrl.KDWorkButton btnOK;
        private Kingdee.BOS.WinForm.Ctrl.KDWorkButton btnCancel;
        private Kingdee.BOS.WinForm.Ctrl.KDTable tbList;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView;
    }
}
