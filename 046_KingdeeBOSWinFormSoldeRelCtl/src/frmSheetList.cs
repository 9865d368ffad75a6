/*
 * Dialog that exports chosen sheets of the report to an Excel file. On load it fills a grid with a
 * checkbox and a name for each sheet, skipping the sheet named "LastEmptySheet", and checks every
 * row. OK collects the checked names, asks for a path through a save dialog, and calls the report
 * control's SaveExcel with the file type and names. It then reports success or failure. The
 * DataTable built in InitListSheet is the grid's data source, and OK reads the checked state back
 * from the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Kingdee.BOS.WinForm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public partial class frmSheetList : KDDynamicForm
    {
        #region Properties
        private ReportCtl currWorkBook;

        public ReportCtl CurrWorkBook
        {
            get { return currWorkBook; }
            set { currWorkBook = value; }
        }

        /// <summary>
        /// 工作表数据源
        /// </summary>
        System.Data.DataTable dtGridData = new System.Data.DataTable();



        #endregion

        #region Construct
        public frmSheetList(ReportCtl mCtrl)
            : base("GARTEDOR_frmSheetList")
        {
            currWorkBook = mCtrl;
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Grid columns are bound by field name to the DataTable columns added in InitListSheet.
        /// The checkbox column gets an editable check editor so rows can be ticked.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();

            btnOK = this.GetControl<KDWorkButton>("FBtnOK"); 
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel = this.GetControl<KDWorkButton>("FBtnCancel");
            btnCancel.Click += new EventHandler(btnCancel_Click);

            tbList = this.GetControl<KDTable>("FEntity");

            gridView = (DevExpress.XtraGrid.Views.Grid.GridView)tbList.MainView;
            gridView.OptionsBehavior.Editable = true;
            gridView.OptionsView.ShowDetailButtons = false;
            gridView.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.None;

            DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit ichkIsFilter = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            ichkIsFilter.Name = "ichkIsFilter";
            ichkIsFilter.ReadOnly = false;
            GridColumn fCheckBox = this.GetColumn("FCheckBox");
            fCheckBox.FieldName = "FCheckBox";
            fCheckBox.ColumnEdit = ichkIsFilter;
            fCheckBox.OptionsColumn.AllowEdit = true;
            fCheckBox.OptionsColumn.ReadOnly = false;
            fCheckBox.Width = 30;
            GridColumn fSheetName = this.GetColumn("FSheetName");
            fSheetName.FieldName = "FSheetName";
            fSheetName.Width = 150;

            gridView.OptionsSelection.MultiSelect = true;
            gridView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            InitListSheet();
        }

        private void lstSheets_DoubleClick(object sender, EventArgs e)
        {
            btnOK_Click(sender, e);
        }

        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnOK_Click(object sender, EventArgs e)
        {
            List<string> selectList = new List<string>();
            // CloseEditor commits a checkbox that is still being edited, so the loop below sees
            // the last click.
            gridView.CloseEditor();
            for (int i = 0; i < gridView.RowCount; i++)
            {
                // Each visible row is read by index. Only checked rows with a non-blank sheet name
                // are collected.
                bool blnIsChk = Convert.ToBoolean(gridView.GetRowCellValue(i, "FCheckBox"));
                if (blnIsChk)
                {
                    string strSheetName = gridView.GetRowCellValue(i, "FSheetName") as string;
                    if (!string.IsNullOrWhiteSpace(strSheetName))
                    {
                        selectList.Add(strSheetName);
                    }
                }
            }

            // SaveFile runs even when no row is checked. The form closes afterwards, whatever the
            // save outcome.
            SaveFile(selectList.ToArray());
            this.Close();
        }

        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// 初始化工作表列表
        /// </summary>
        private void InitListSheet()
        {
            // These column names must match the FieldName values set on the grid columns in
            // InitializeComponent.
            dtGridData.Columns.Add("FCheckBox", Type.GetType("System.Boolean"));
            dtGridData.Columns.Add("FSheetName", Type.GetType("System.String"));
            DataRow row;
            foreach (GARTEDORWorkSheet sheet in currWorkBook.Sheets)
            {
                if (sheet.Name != "LastEmptySheet")
                {
                    row = dtGridData.NewRow();
                    row["FCheckBox"] = true;
                    row["FSheetName"] = sheet.Name;
                    dtGridData.Rows.Add(row);
                }
            }
            tbList.DataSource = dtGridData;
        }

        private void SaveFile(string[] selectList)
        {
            SaveFileDialog savedlg = new SaveFileDialog();
            savedlg.Filter = "Excel 2007(*.xlsx)|*.xlsx|Excel 2003(*.xls)|*.xls";
            savedlg.AddExtension = true;
            savedlg.DefaultExt = ".xlsx";
            // The default file name is filled from the report's name, year, period and cycle name
            // through a localized format string.
            savedlg.FileName = string.Format(ResManager.LoadKDString("{0}-{1}年{2}期{3}", "002417000003799", SubSystemType.ReportCenter), currWorkBook.FName, currWorkBook.FYear, currWorkBook.FPeriod, currWorkBook.FCycleName);
            if (savedlg.ShowDialog() == DialogResult.OK)
            {
                if (!savedlg.ValidateNames)
                {
                    ShowMsgHelper.ShowMessage(ResManager.LoadKDString("文件名称无效！", "002411030020117", SubSystemType.ReportCenter));
                    return;
                }

                if (savedlg.CheckFileExists)
                {
                    if (ShowMsgHelper.ShowMessage(ResManager.LoadKDString("存在相同文件名，是否覆盖？", "002411030020118", SubSystemType.ReportCenter), MessageBoxButtons.YesNo) == DialogResult.No)
                        return;
                }
                try
                {
                    // The file type is the text after the last dot, so "report.xlsx" gives "xlsx".
                    // SaveExcel receives this value.
                    string strFileType = savedlg.FileName.Substring(savedlg.FileName.LastIndexOf('.') + 1);
                    // This runs only when neither the column header nor the row header setting is
                    // None.
                    if (currWorkBook.ActiveSheet.PrintInfo.ShowColumnHeader != KDPrintHeader.None && currWorkBook.ActiveSheet.PrintInfo.ShowRowHeader != KDPrintHeader.None)
                    {
                        currWorkBook.ActiveSheet.PrintInfo.ShowColumnHeader = KDPrintHeader.Print;//保存时自动强制带上列标题。
                        currWorkBook.ActiveSheet.PrintInfo.ShowRowHeader = KDPrintHeader.Print;
                    }
                    // File.Create creates or truncates the file at the chosen path. The resulting
                    // stream is handed to SaveExcel together with the selected sheet names.
                    bool blnOk = currWorkBook.SaveExcel(strFileType, selectList, System.IO.File.Create(savedlg.FileName));
                    ShowMsgHelper.ShowMessage(string.Format(ResManager.LoadKDString("{0}引出{1}！", "002411030020119", SubSystemType.ReportCenter), "", blnOk ? ResManager.LoadKDString("成功", "002411030018571", SubSystemType.ReportCenter) : ResManager.LoadKDString("失败", "002411030018574", SubSystemType.ReportCenter)));
                }
                catch (KDException ex)
                {
                    // Only KDException is caught and passed to ExceptionHandler. Other exceptions
                    // propagate to the caller.
                    ExceptionHandler.HandlerErr(ex);
                }
            }
        }
        #endregion
    }
}
