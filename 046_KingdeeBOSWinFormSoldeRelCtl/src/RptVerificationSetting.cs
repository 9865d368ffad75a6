/*
 * A dockable settings panel that lists the in-sheet verification formulas stored in the
 * gartedor_rptverification entity for one sheet of a report workbook, and lets the user add, edit,
 * view or delete them. The constructor stores the contexts and workbook and builds the layout.
 * OnLoad then fills the sheet combo, loads the grid for the selected sheet, and subscribes to the
 * dock panel's close event and to each sheet's property-changed event. Changing the combo
 * selection re-queries the grid, and a sheet rename rebuilds the combo. The add, edit and view
 * buttons all go through a single frmVerificationEdit window held in a field. The check box
 * mirrors the report's verify-status flag onto the workbook, and OnHandleDestroyed removes the
 * event subscriptions that OnLoad added.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.ServiceFacade.PelvaRa.BusinessData;
using Kingdee.BOS.ServiceFacade.PelvaRa.Metadata;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using Kingdee.BOS.WinForm.GARTEDORCommon;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowHelp;
using Kingdee.BOS.Core.Metadata;

using Kingdee.BOS.MeldaRo.Portable;
using Kingdee.BOS.SyveDor.Entity;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using Kingdee.BOS.WinForm.GARTEDORCommon.Helper;


namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    /// <summary>
    /// Works against a ReportCtl workbook that it does not own; it only reads its sheets and report
    /// id and writes its active sheet and verify-status flag.
    /// </summary>
    public class RptVerificationSetting: UserControl
    {
        public Context Context {get; set;}
        public GARTEDORContext GARTEDORContext { get; set; }

        private ReportCtl _currentWorkBook;
        /// <summary>
        /// Starts as true so all buttons are usable until a caller sets AllowEdit.
        /// </summary>
        private bool _allowEdit = true;

        private FormMetadata _formMetadata;
        private frmVerificationEdit _frmEdit = null;
        private DevExpress.XtraBars.Docking.DockPanel _parentDockPanel;

        /// <summary>
        /// Setting this enables or disables only the add, edit and delete buttons, so the view and
        /// close buttons stay usable in read-only mode.
        /// </summary>
        public bool AllowEdit
        {
            get
            {
                return _allowEdit;
            }
            set
            {
                _allowEdit = value;
                this.btnAdd.Enabled = _allowEdit;
                this.btnDelete.Enabled = _allowEdit;
                this.btnEdit.Enabled = _allowEdit;
            }
        }

        /// <summary>
        /// Optional host panel; when set before OnLoad, its caption is replaced and closing it
        /// disposes this control.
        /// </summary>
        public DevExpress.XtraBars.Docking.DockPanel ParentDockPanel
        {
            get  {
                return _parentDockPanel;
            }

            set {
                _parentDockPanel = value;
            }
        }

        //控件操作类型的文字
        public string showSave = ResManager.LoadKDString("保存", "002417000007472", SubSystemType.GARTEDOR);
        /// <summary>
        /// These texts map the stored control-node codes "0" to "3" and the control-strength codes
        /// "0" and "1" to display text in GetControlNodeName and GetControlStrengthName.
        /// </summary>
        public string showCommit = ResManager.LoadKDString("提交", "002417000007473", SubSystemType.GARTEDOR);
        public string showAudit = ResManager.LoadKDString("审核", "002417000007474", SubSystemType.GARTEDOR);
        public string showUpdate = ResManager.LoadKDString("上报", "002417000007475", SubSystemType.GARTEDOR);
        //控件强度
        public string showTip = ResManager.LoadKDString("提示", "002417000007476", SubSystemType.GARTEDOR);
        public string showNoPass = ResManager.LoadKDString("不通过", "002417000007477", SubSystemType.GARTEDOR);


        /// <summary>
        /// Only stores the references and builds the controls; no data is loaded until OnLoad.
        /// </summary>
        public RptVerificationSetting(Context ctx,GARTEDORContext gartedorContext, ReportCtl gartedorWorkBook)
        {
            this.Context = ctx;
            this.GARTEDORContext = gartedorContext;

            this._currentWorkBook = gartedorWorkBook;

            // BringToFront on the fill-docked main panel puts it first in docking order, so the
            // grid takes only the space left between the top and bottom panels.
            InitializeComponent();
            panelMain.BringToFront();
        }

        #region 覆盖

        /// <summary>
        /// Sheet list and grid data are loaded here rather than in the constructor, so the sheet
        /// combo exists before FillVerfigyData reads its selected item.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //初始化页签
            this.InitSheetList();
            //填充公式列表
            this.FillVerfigyData();

            // Fetches the form metadata of the verification entity and keeps it in a field.
            MetadataServiceProxy galdeRoProxy = new MetadataServiceProxy();
            this._formMetadata = galdeRoProxy.GetFormMetadata("gartedor_rptverification", true);

            // The close handler subscribed here is removed again in OnHandleDestroyed.
            if (_parentDockPanel != null)
            {
                _parentDockPanel.Text = ResManager.LoadKDString("表内勾稽关系设置", "002417030020300", SubSystemType.GARTEDOR);
                this._parentDockPanel.ClosedPanel += new DevExpress.XtraBars.Docking.DockPanelEventHandler(ParentDockPannelClosed);
            }

            // Every sheet gets a handler so that renaming any sheet refreshes the combo; the same
            // sheets are walked again on teardown to unsubscribe.
            foreach (GARTEDORWorkSheet item in CurrentWorkBook.Sheets)
            {
                item.GARTEDORSheetPropertyChangedHandler += new GARTEDORSheetPropertyChanged(sheet_GARTEDORSheetProperityChangedHandler);
            }
        }

        /// <summary>
        /// Replacing the workbook here does not move event subscriptions already made in OnLoad to
        /// the new sheets.
        /// </summary>
        public ReportCtl CurrentWorkBook
        {
            get {
                return _currentWorkBook;
            }
            set
            {
                _currentWorkBook = value;
            }
        }

        /// <summary>
        /// 当前表
        /// </summary>
        public GARTEDORWorkSheet ActiveSheet
        {
            get
            {
                if (_currentWorkBook != null)
                {
                    return _currentWorkBook.ActiveSheet;
                }
                return null;
            }
        }

        #endregion

        #region 初始化表列表

        /// <summary>
        /// Rebuilds the sheet combo from the workbook's sheets and reads the saved verify-status
        /// flag of the report from the report service.
        /// </summary>
        private void InitSheetList()
        {
            GARTEDORRptServiceProxy rptServiceProxy = new GARTEDORRptServiceProxy();
            // Setting chkSaveCheck.Checked from the server value also raises CheckedChanged, which
            // copies the same value onto the workbook.
            EDalvaVia rptItem = rptServiceProxy.GetReportDetail(this.GARTEDORContext, this._currentWorkBook.FRptID);
            if (rptItem != null)
            {
                chkSaveCheck.Checked = rptItem.VerifyStatus;
            }

            cbmSheet.Properties.Items.Clear();

            EnumItem enumItem;
            // Each combo item shows the sheet name as caption under locale 2052, carries the sheet
            // GUID as a string value, and uses the sheet index as its sequence.
            foreach (GARTEDORWorkSheet item in CurrentWorkBook.Sheets)
            {
                enumItem = new EnumItem();
                Guid sheetID = Guid.Empty;
                // Sheets whose id is the empty GUID or that are named LastEmptySheet are left out
                // of the list.
                if (!(sheetID.Equals(item.FSheetID)) && "LastEmptySheet" != item.FName)
                {
                    enumItem.Caption = new LocaleValue(item.FName, 2052);
                    enumItem.Value = item.FSheetID.ToString();
                    enumItem.Seq = item.FIndex;

                    cbmSheet.Properties.Items.Add(enumItem);
                }
            }
            // Selecting the first item raises SelectedIndexChanged, so the grid follows the new
            // list.
            cbmSheet.SelectedIndex = 0;
        }

        //表改变
        protected void SheetChanged(object sender, EventArgs e)
        {
            // Looks for a workbook sheet whose Name equals the combo's edit value; on a match it
            // makes that sheet active and reloads the grid, otherwise it puts back the previous
            // edit value.
            bool isSheet = false;
            if (cbmSheet.EditValue != null)
            {
                string selectSheetName = cbmSheet.EditValue.ToString();

                foreach (GARTEDORWorkSheet item in CurrentWorkBook.Sheets)
                {
                    // The loop stops at the first match, so with duplicate names the earliest
                    // sheet in the workbook wins.
                    if (selectSheetName == item.Name)
                    {
                        isSheet = true;
                        CurrentWorkBook.ActiveSheet = item;
                        FillVerfigyData();
                        break;
                    }
                }
            }

            //如果选择的表名无效，则恢复原来的表名
            if (!isSheet && cbmSheet.OldEditValue != null)
            {
                // Only done when there was an earlier value; with no old value the invalid text
                // stays as it is.
                cbmSheet.EditValue = cbmSheet.OldEditValue;
            }
        }

        #endregion

        //获取所有公式
        public void FillVerfigyData()
        {
            // Queries the verification rows for the current report and the sheet GUID held by the
            // selected combo item, converts their codes to display text and binds the result to
            // the grid.
            string reportID = _currentWorkBook.FRptID.ToString();
            string SheetID = ((EnumItem)cbmSheet.SelectedItem).Value;

            string fields = "FID,FCONTROLNODE,FCONTROLSTRENGTH,FCODE,FNAME,FFORMULA,FMESSAGE";
            // Single quotes are doubled so the ids stay inside the SQL string literals; a null
            // sheet value becomes an empty string.
            string filter = string.Format("FRPTID='{0}' AND FSHEETID='{1}'", reportID.Replace("'", "''"), (SheetID ?? string.Empty).Replace("'", "''"));
            System.Data.DataTable dt = CommonHelper.GetInfoWithQueryService("gartedor_rptverification", fields, filter, "");

            // 字段小写
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Column names are lowercased so the lookups below and in the button handlers by
                // "fid", "fcontrolnode" and similar keys match whatever casing the query service
                // returns.
                dt.Columns[i].ColumnName = dt.Columns[i].ColumnName.ToLowerInvariant();
            }

            for (int i = 0, l = dt.Rows.Count; i < l; i++)
            {
                // The code columns are overwritten in place; for example a row with FCONTROLNODE
                // "1" and FCONTROLSTRENGTH "0" ends up showing the commit text and the tip text.
                dt.Rows[i]["fcontrolnode"] = GetControlNodeName(Convert.ToString(dt.Rows[i]["fcontrolnode"]));
                dt.Rows[i]["fcontrolstrength"] = GetControlStrengthName(Convert.ToString(dt.Rows[i]["fcontrolstrength"]));
            }

            // Accepting the changes keeps the code-to-text replacements from leaving the rows in a
            // modified state.
            dt.AcceptChanges();

            //数据源
            this.gridFormula.DataSource = dt;

            //设置当前的MainView
            this.gridViewFormula = this.gridFormula.MainView as GridView;

            // The grid is read-only; all changes go through the edit window.
            this.gridViewFormula.OptionsBehavior.Editable = false;
            this.gridViewFormula.OptionsView.ShowGroupPanel = false;
            this.gridViewFormula.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridViewFormula.HorzScrollVisibility = DevExpress.XtraGrid.Views.Base.ScrollVisibility.Auto;
            this.gridViewFormula.OptionsView.ColumnAutoWidth = false;//gridView表头宽度随着内容的变化而变化

            #region 设置列可见性
            // The id and message columns stay in the data for the button handlers but are hidden
            // from the user.
            this.gridViewFormula.Columns["fid"].Visible = false;
            this.gridViewFormula.Columns["fmessage"].Visible = false;
            this.gridViewFormula.Columns["fcontrolnode"].Caption = ResManager.LoadKDString("控制节点", "002417000007471", SubSystemType.GARTEDOR);
            this.gridViewFormula.Columns["fcontrolstrength"].Caption = ResManager.LoadKDString("控制强度", "002417000007470", SubSystemType.GARTEDOR);
            this.gridViewFormula.Columns["fcode"].Caption = ResManager.LoadKDString("编码", "002417030020301", SubSystemType.GARTEDOR);
            this.gridViewFormula.Columns["fcode"].MinWidth = 30;
            this.gridViewFormula.Columns["fname"].Caption = ResManager.LoadKDString("名称", "002417030020302", SubSystemType.GARTEDOR);
            this.gridViewFormula.Columns["fname"].MinWidth = 40;
            this.gridViewFormula.Columns["fformula"].Caption = ResManager.LoadKDString("公式", "002417030020303", SubSystemType.GARTEDOR);
            this.gridViewFormula.Columns["fformula"].MinWidth = 150;
            this.gridViewFormula.Columns["fformula"].BestFit();
            #endregion
        }

        //当有表被删除时，刷新合并列表
        public void UpdateSelectedSheet(string strDeleteSheetName)
        {
            // Removes the combo item whose caption equals the deleted sheet's name, if one exists,
            // then selects the first item again, which reloads the grid.
            object deleteSheetItem = null;
            foreach (var item in cbmSheet.Properties.Items)
            {
                // Only the first matching caption is removed.
                if ((string)((EnumItem)item).Caption == strDeleteSheetName)
                {
                    deleteSheetItem = item;
                    break;
                }
            }

            if (deleteSheetItem != null)
            {
                this.cbmSheet.Properties.Items.Remove(deleteSheetItem);
            }

            // Runs even when nothing was removed, so the selection always resets to the first
            // sheet.
            this.cbmSheet.SelectedIndex = 0;
        }

        /// <summary>
        /// 转换控制节点为中文显示
        /// </summary>
        /// <param name="controlNode"></param>
        /// <returns></returns>
        public string GetControlNodeName(string controlNode)
        {
            // Codes "0", "1", "2" and "3" map to the save, commit, audit and report texts; any
            // other value, including an empty string from a null cell, falls to the audit text.
            switch(controlNode)
            {
                case "0":
                    return showSave;
                case "1":
                    return showCommit;
                case "2":
                    return showAudit;
                case "3":
                    return showUpdate;
                // For example a stored value of "7" is shown as the audit text.
                default:
                    return showAudit; ;
            }
        }

        /// <summary>
        /// 转换控制强度为中文显示
        /// </summary>
        /// <param name="controlStrength"></param>
        /// <returns></returns>
        public string GetControlStrengthName(string controlStrength)
        {
            // Only "1" maps to the no-pass text; "0", empty and any other value all show the tip
            // text.
            switch (controlStrength)
            {
                case "0":
                    return showTip;
                case "1":
                    return showNoPass;
                default:
                    return showTip; 
            }
        }

        #region 编辑事件

        /// <summary>
        /// Keeps at most one edit window open: a live window is closed and replaced, and a missing,
        /// handle-less or disposed one is simply recreated, so each button press gets a fresh form.
        /// </summary>
        private frmVerificationEdit ResetVerificationEdit()
        {
            // A form whose handle was never created has not been shown yet, so it is replaced
            // without being closed.
            if (_frmEdit == null || !_frmEdit.IsHandleCreated || _frmEdit.IsDisposed)
            {
                _frmEdit = new frmVerificationEdit(this.Context, this.GARTEDORContext);
            }
            else
            {
                _frmEdit.Close();
                _frmEdit = new frmVerificationEdit(this.Context, this.GARTEDORContext);
            }
            return _frmEdit;
        }

        /// <summary>
        /// Opens the edit window for a new record on the currently selected sheet.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            this.ResetVerificationEdit();

            _frmEdit.VerificatingSetting = this;
            _frmEdit.ReportID = _currentWorkBook.FRptID.ToString();
            _frmEdit.SheetID = ((EnumItem)cbmSheet.SelectedItem).Value;
            // Zero stands in place of a row id here, whereas edit and view pass the focused row's
            // fid.
            _frmEdit.EntityKey = 0L;

            _frmEdit.Text = ResManager.LoadKDString("表内勾稽关系新增", "002417030020304", SubSystemType.GARTEDOR);
            _frmEdit.Show(this.ParentForm);
        }

        protected void btnEdit_Click(object sender, EventArgs e)
        {
            // A fresh window is created before the focused row is checked, so with no row selected
            // a window is built but not shown.
            this.ResetVerificationEdit();

            _frmEdit.VerificatingSetting = this;
            _frmEdit.ReportID = _currentWorkBook.FRptID.ToString();
            _frmEdit.SheetID = ((EnumItem)cbmSheet.SelectedItem).Value;

            // GetFocusedDataRow returns null when no row has focus, for example when the grid is
            // empty.
            DataRow currentRow = gridViewFormula.GetFocusedDataRow();
            if (currentRow != null)
            {
                _frmEdit.EntityKey = Convert.ToInt64(currentRow["fid"]);

                _frmEdit.Text = ResManager.LoadKDString("表内勾稽关系修改", "002417030020305", SubSystemType.GARTEDOR);
                _frmEdit.Show(this.ParentForm);
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择要修改的数据！", "002417030020306", SubSystemType.GARTEDOR));
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Deletion asks for a Yes/No confirmation and needs a focused row; without one only a
            // message is shown.
            DataRow currentRow = gridViewFormula.GetFocusedDataRow();
            if (currentRow != null)
            {
                if (ShowMsgHelper.ShowMessage(ResManager.LoadKDString("确认删除所选数据？", "002417030020307", SubSystemType.GARTEDOR), MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    string objectValue = currentRow["fid"].ToString();

                    BusinessDataServiceProxy busiService = new BusinessDataServiceProxy();
                    // Removes the server record by its fid through the business data service.
                    busiService.Delete("gartedor_rptverification", new object[] { objectValue });

                    // The grid row is removed locally instead of re-querying, so the rest of the
                    // grid is not reloaded.
                    gridViewFormula.DeleteSelectedRows();
                }
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择要删除的数据！", "002417030020308", SubSystemType.GARTEDOR));
            }
        }

        /// <summary>
        /// Same flow as edit, but the window is opened with editing turned off.
        /// </summary>
        protected void btnView_Click(object sender, EventArgs e)
        {
            this.ResetVerificationEdit();

            _frmEdit.VerificatingSetting = this;
            _frmEdit.ReportID = _currentWorkBook.FRptID.ToString();
            _frmEdit.SheetID = ((EnumItem)cbmSheet.SelectedItem).Value;
            // CanEdit is set on the fresh window before it is shown; since ResetVerificationEdit
            // always creates a new form, this does not carry over to later add or edit windows.
            _frmEdit.CanEdit = false;

            DataRow currentRow = gridViewFormula.GetFocusedDataRow();
            if (currentRow != null)
            {
                _frmEdit.EntityKey = Convert.ToInt64(currentRow["fid"]);

                this._frmEdit.Text = ResManager.LoadKDString("表内勾稽关系查看", "002417030020309", SubSystemType.GARTEDOR);
                _frmEdit.Show(this.ParentForm);
            }
            else
            {
                ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择要修改的数据！", "002417030020306", SubSystemType.GARTEDOR));
                return;
            }
        }

        #endregion

        /// <summary>
        /// Closes the panel: the control is disposed first, then the host dock panel is closed when
        /// there is one.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Disposing destroys the handle, so OnHandleDestroyed unsubscribes from the sheets and
            // the dock panel before the panel closes.
            this.Dispose();
            if (ParentDockPanel != null)
            {
                ParentDockPanel.Close();
            }
        }

        /// <summary>
        /// Copies the check state onto the workbook, which keeps the flag with the report.
        /// </summary>
        protected void chkSaveCheck_CheckedChanged(object sender, EventArgs e)
        {
            _currentWorkBook.FVerifyStatus = chkSaveCheck.Checked;
        }

        #region 释放所有控件
        /// <summary>
        /// Undoes the subscriptions made in OnLoad, so the workbook sheets and the dock panel stop
        /// calling into a destroyed control.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // A new delegate with the same target and method compares equal, so this removes the
            // handler that OnLoad added.
            foreach (GARTEDORWorkSheet item in CurrentWorkBook.Sheets)
            {
                item.GARTEDORSheetPropertyChangedHandler -= new GARTEDORSheetPropertyChanged(sheet_GARTEDORSheetProperityChangedHandler);
            }

            if (ParentDockPanel != null)
            {
                this._parentDockPanel.ClosedPanel -= new DevExpress.XtraBars.Docking.DockPanelEventHandler(ParentDockPannelClosed);
            }
            base.OnHandleDestroyed(e);
        }
        #endregion
        #region 
        /// <summary>
        /// Rebuilds the sheet combo when a sheet is renamed; other property changes are ignored.
        /// </summary>
        protected void sheet_GARTEDORSheetProperityChangedHandler(object sender, KDSheetPropertyChangeEventArgs e)
        {
            // The property name is uppercased before comparing, so any casing of "SheetName"
            // matches.
            if (e.PropertyName.ToUpperInvariant() == "SHEETNAME")
            {
                this.InitSheetList();
            }
        }

        /// <summary>
        /// Closing the host panel disposes this control, which runs the same cleanup as the close
        /// button.
        /// </summary>
        protected void ParentDockPannelClosed(object sender, DevExpress.XtraBars.Docking.DockPanelEventArgs e)
        {
            this.Dispose();
        }

        /// <summary>
        /// Disposes the components container when one exists, then lets the base class dispose the
        /// child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        /// <summary>
        /// Component container used by Dispose.
        /// </summary>
        private IContainer components;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelBottom;
        private LabelControl lblSheet;
        public ComboBoxEdit cbmSheet;
        private CheckEdit chkSaveCheck;
        private SimpleButton btnAdd;
        private SimpleButton btnEdit;
        private SimpleButton btnDelete;
        private SimpleButton btnView;
        private SimpleButton btnCancel;

        /// <summary>
        /// Builds a top panel holding the sheet label and combo, a fill panel holding the formula
        /// grid, and a bottom panel with the save-check box and the add, edit, view, delete and
        /// close buttons. It wires their events and registers the F1 help page at the end.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.lblSheet = new LabelControl();
            this.cbmSheet = new ComboBoxEdit();
            this.chkSaveCheck = new CheckEdit();
            this.btnAdd = new SimpleButton();
            this.btnEdit = new SimpleButton();
            this.btnDelete = new SimpleButton();
            this.btnView = new SimpleButton();
            this.btnCancel = new SimpleButton();

            this.gridFormula = new DevExpress.XtraGrid.GridControl();
            this.gridViewFormula = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colFid = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colNode = new DevExpress.XtraGrid.Columns.OptionsColumn();
            this.colStrength = new DevExpress.XtraGrid.Columns.OptionsColumn();
            this.colFCode = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFFormula = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFMessage = new DevExpress.XtraGrid.Columns.GridColumn();
            

            this.panelTop.SuspendLayout();
            this.panelMain.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();

            // panelTop
            this.panelTop.Controls.Add(this.lblSheet);
            this.panelTop.Controls.Add(this.cbmSheet);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(300, 40);
            this.panelTop.TabIndex = 0;
            // lblSheet
            this.lblSheet.AutoSize = true;
            this.lblSheet.Location = new System.Drawing.Point(6, 20);
            this.lblSheet.Name = "lblSheet";
            this.lblSheet.Size = new System.Drawing.Size(27, 12);
            this.lblSheet.TabIndex = 1;
            this.lblSheet.Text = ResManager.LoadKDString("页 签：", "002417030020310", SubSystemType.GARTEDOR);
            // cbmSheet
            this.cbmSheet.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.cbmSheet.Location = new System.Drawing.Point(50, 15);
            this.cbmSheet.Name = "cbmSheet";
            this.cbmSheet.Size = new System.Drawing.Size(250, 20);
            this.cbmSheet.TabIndex = 2;
            this.cbmSheet.SelectedIndexChanged += new System.EventHandler(this.SheetChanged);

            // panelMain
            this.panelMain.Controls.Add(this.gridFormula);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 50);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(300, 300);
            this.panelMain.TabIndex = 3;

            // grdFormula
            this.gridFormula.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridFormula.Location = new System.Drawing.Point(0, 40);
            this.gridFormula.Name = "grdFormula";
            this.gridFormula.Size = new System.Drawing.Size(300, 300);
            this.gridFormula.TabIndex = 4;
            
            // panelBottom
            this.panelBottom.Controls.Add(this.chkSaveCheck);
            this.panelBottom.Controls.Add(this.btnAdd);
            this.panelBottom.Controls.Add(this.btnEdit);
            this.panelBottom.Controls.Add(this.btnView);
            this.panelBottom.Controls.Add(this.btnDelete);
            this.panelBottom.Controls.Add(this.btnCancel);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 0);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(300, 60);
            this.panelBottom.TabIndex = 6;        

            // chkSaveCheck
            this.chkSaveCheck.Location = new System.Drawing.Point(3, 5);
            this.chkSaveCheck.Name = "chkSaveCheck";
            this.chkSaveCheck.Size = new System.Drawing.Size(150, 16);
            this.chkSaveCheck.TabIndex = 5;
            this.chkSaveCheck.Text = ResManager.LoadKDString("报表保存时即时检查", "002417030020311", SubSystemType.GARTEDOR);
            this.chkSaveCheck.CheckedChanged += new System.EventHandler(this.chkSaveCheck_CheckedChanged);

            // btnAdd
            this.btnAdd.Location = new System.Drawing.Point(0, 30);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(55, 23);
            this.btnAdd.TabIndex = 7;
            this.btnAdd.Text = ResManager.LoadKDString("新增", "002417030020312", SubSystemType.GARTEDOR);
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);

            // btnEdit
            this.btnEdit.Location = new System.Drawing.Point(57, 30);
            this.btnEdit.Name = "btnEdit";
            this.btnEdit.Size = new System.Drawing.Size(55, 23);
            this.btnEdit.TabIndex = 8;
            this.btnEdit.Text = ResManager.LoadKDString("修改", "002417030020313", SubSystemType.GARTEDOR); ;
            this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);

            // btnView
            this.btnView.Location = new System.Drawing.Point(114, 30);
            this.btnView.Name = "btnView";
            this.btnView.Size = new System.Drawing.Size(55, 23);
            this.btnView.TabIndex = 9;
            this.btnView.Text =ResManager.LoadKDString("查看", "002417030020314", SubSystemType.GARTEDOR); ;
            this.btnView.Click += new System.EventHandler(this.btnView_Click);

            // btnDelete
            this.btnDelete.Location = new System.Drawing.Point(171, 30);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(55, 23);
            this.btnDelete.TabIndex = 10;
            this.btnDelete.Text = ResManager.LoadKDString("删除", "002417030020315", SubSystemType.GARTEDOR); ;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);

            // btnCancel
            this.btnCancel.Location = new System.Drawing.Point(228, 30);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(55, 23);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = ResManager.LoadKDString("关闭", "002417030020316", SubSystemType.GARTEDOR); ;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);

            // ReportVerifySetting
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.panelBottom);
            this.Name = "ReportVerifySetting";
            this.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Size = new System.Drawing.Size(340, 500);

            this.panelTop.ResumeLayout(false);
            this.panelMain.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);

            this.ResumeLayout(false);
            this.PerformLayout();

            GARTEDORHtmlHelp.InitF1Help(this, null, "gartedor_bbywcl.html");
        }

        #region 公式lookupedit

        /// <summary>
        /// The grid and its main view; FillVerfigyData rebinds the data source and reassigns
        /// gridViewFormula from the grid's MainView on every reload.
        /// </summary>
        private DevExpress.XtraGrid.GridControl gridFormula;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewFormula;
        private DevExpress.XtraGrid.Columns.GridColumn colFid;
        private DevExpress.XtraGrid.Columns.OptionsColumn colNode;
        private DevExpress.XtraGrid.Columns.OptionsColumn colStrength;
        private DevExpress.XtraGrid.Columns.GridColumn colFCode;
        private DevExpress.XtraGrid.Columns.GridColumn colFName;
        private DevExpress.XtraGrid.Columns.GridColumn colFFormula;
        private DevExpress.XtraGrid.Columns.GridColumn colFMessage;
        #endregion
    }
}
