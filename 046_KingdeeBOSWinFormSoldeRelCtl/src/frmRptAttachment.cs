/*
 * Dialog that edits one report's attachments in a grid, loading them from the report service,
 * letting the user attach local files to rows, and saving, opening, downloading or deleting them
 * through GARTEDORRptServiceProxy. The grid's FFilePath column decides where a row's bytes live: a
 * non-empty path means a newly chosen local file, and an empty one means the body is fetched from
 * the server by FFileID. _updatedAttachment collects the FileIDs of rows edited after loading, and
 * SaveAttachments sends only those rows. The grid is filled in OnLoad before the edit handler is
 * attached, so loading itself records nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Kingdee.BOS.GARTEDOR.ServiceFacade.PelvaRa.Rpt;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public class frmRptAttachment : KDDynamicForm
    {
        /// <summary>
        /// Panel taken from the form definition by the name "FPnlMain"; it hosts the grid and must
        /// exist before InitializeComponent adds controls to it.
        /// </summary>
        private KDPanel pnlMain;
        /// <summary>
        /// Picks a local file for a row; its FileOk handler writes the name, path, extension and
        /// size into the first selected row.
        /// </summary>
        private OpenFileDialog fileDialog;
        private SaveFileDialog downloadDialog;
        private DevExpress.XtraGrid.GridControl gridAttachment;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewAttachment;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit itemFile;
        private DevExpress.XtraEditors.Controls.EditorButton editbtnFile;
        private DevExpress.XtraGrid.Columns.GridColumn colRptID;
        private DevExpress.XtraGrid.Columns.GridColumn colFileID;
        private DevExpress.XtraGrid.Columns.GridColumn colFileName;
        private DevExpress.XtraGrid.Columns.GridColumn colFileSize;
        private DevExpress.XtraGrid.Columns.GridColumn colFileExtend;
        private DevExpress.XtraGrid.Columns.GridColumn colFileDesc;
        private DevExpress.XtraGrid.Columns.GridColumn colFilePath;
        private DevExpress.XtraGrid.Columns.GridColumn colFileIndex;
        public Guid RptID { get; set; }
        /// <summary>
        /// FileIDs, as strings, of rows whose cells changed after loading; compared
        /// case-insensitively, and non-empty means Close asks whether to save.
        /// </summary>
        private List<string> _updatedAttachment = new List<string>();
        private Context _context;
        private GARTEDORContext _gartedorContext;
        /// <summary>
        /// The base form is built from the "gartedor_rptAttachmentEdit" definition; the toolbar
        /// style is applied here, so it reaches the bar items that exist at construction.
        /// </summary>
        public frmRptAttachment(Context context,GARTEDORContext gartedorContext,Guid rptId)
            : base("gartedor_rptAttachmentEdit")
        {
            this.RptID = rptId;
            this._context = context;
            this._gartedorContext = gartedorContext;
            this.SetBarItemStyle();
        }
        /// <summary>
        /// Builds the grid by hand: hidden columns carry the IDs, extension and local path, and
        /// only the description column stays freely editable, since the file-name column is
        /// read-only and filled through its ellipsis button.
        /// </summary>
        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            this.MaximizeBox = false;
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.pnlMain = this.GetControl<KDPanel>("FPnlMain");
            this.gridAttachment = new DevExpress.XtraGrid.GridControl();
            this.gridViewAttachment = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colFileIndex = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFileName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFileDesc = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFileExtend = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFileID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFileSize = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colRptID = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colFilePath = new DevExpress.XtraGrid.Columns.GridColumn();
            this.itemFile = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.editbtnFile = new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis);
            this.fileDialog = new OpenFileDialog();
            this.downloadDialog = new SaveFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.gridAttachment)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewAttachment)).BeginInit();
            this.pnlMain.SuspendLayout();
            this.BarMenu.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(BarMenu_ItemClick);

            this.pnlMain.Controls.Add(this.gridAttachment);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(0, 0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(497, 346);
            this.pnlMain.TabIndex = 0;
            // 
            // gridAttachment
            // 
            this.gridAttachment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridAttachment.Location = new System.Drawing.Point(0, 0);
            this.gridAttachment.Name = "gridAttachment";
            this.gridAttachment.Size = new System.Drawing.Size(493, 342);
            this.gridAttachment.TabIndex = 0;
            this.gridAttachment.MainView = this.gridViewAttachment;
            this.gridAttachment.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewAttachment});
            this.gridAttachment.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.itemFile});
            // 
            // colFileIndex
            // 
            this.colFileIndex.Caption = ResManager.LoadKDString("序号", "002417030020200", SubSystemType.WIN);
            this.colFileIndex.Visible = true;
            this.colFileIndex.VisibleIndex = 0;
            this.colFileIndex.FieldName = "FIndex";
            this.colFileIndex.OptionsColumn.AllowEdit = false;
            this.colFileIndex.Width = 20;
            this.colFileIndex.Name = "colFileIndex";
            // 
            // colFileID
            // 
            this.colFileID.Caption = ResManager.LoadKDString("文件ID", "002417030020219", SubSystemType.WIN);
            this.colFileID.Visible = false;
            this.colFileID.FieldName = "FFileID";
            this.colFileID.Name = "colFileID";
            // 
            // colRptID
            // 
            this.colRptID.Caption = ResManager.LoadKDString("报表ID", "002417030020220", SubSystemType.WIN);
            this.colRptID.Visible = false;
            this.colRptID.FieldName = "FRptID";
            this.colRptID.Name = "colRptID";
            // 
            // colFileDesc
            // 
            this.colFileDesc.Caption = ResManager.LoadKDString("附件说明", "002417030020221", SubSystemType.WIN);
            this.colFileDesc.Visible = true;
            this.colFileDesc.VisibleIndex = 1;
            this.colFileDesc.FieldName = "FFileDesc";
            this.colFileDesc.Name = "colFileDesc";
            // 
            // colFileName
            // 
            this.colFileName.Caption = ResManager.LoadKDString("附件文件名", "002417030020222", SubSystemType.WIN);
            this.colFileName.Visible = true;
            this.colFileName.VisibleIndex = 2;
            this.colFileName.ColumnEdit = this.itemFile;
            this.colFileName.FieldName = "FFileName";
            this.colFileName.OptionsColumn.ReadOnly = true;
            this.colFileName.Name = "colFileName";
            // 
            // colFileSize
            // 
            this.colFileSize.Caption = ResManager.LoadKDString("附件大小(K)", "002417030020223", SubSystemType.WIN);
            this.colFileSize.Visible = true;
            this.colFileSize.VisibleIndex = 3;
            this.colFileSize.FieldName = "FFileSize";
            this.colFileSize.OptionsColumn.AllowEdit = false;
            this.colFileSize.Width = 20;
            this.colFileSize.Name = "colFileSize";
            // 
            // colFileExtend
            // 
            this.colFileExtend.Caption = ResManager.LoadKDString("附件扩展名", "002417030020224", SubSystemType.WIN);
            this.colFileExtend.Visible = false;
            this.colFileExtend.FieldName = "FFileExtend";
            this.colFileExtend.Name = "colFileExtend";
            // 
            // colFilePath
            // 
            this.colFilePath.Caption = ResManager.LoadKDString("附件路径", "002417030020225", SubSystemType.WIN);
            this.colFilePath.FieldName = "FFilePath";
            this.colFilePath.Visible = false;
            this.colFilePath.Name = "colFilePath";
            // 
            // itemFile
            // 
            this.itemFile.Name = "itemFile";
            this.itemFile.Buttons.Add(editbtnFile);
            this.itemFile.ButtonClick += new ButtonPressedEventHandler(itemFile_ButtonClick);
            // 
            // gridViewAttachment
            // 
            this.gridViewAttachment.Name = "gridViewAttachment";
            this.gridViewAttachment.GridControl = this.gridAttachment;
            this.gridViewAttachment.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colFileIndex,
            this.colRptID,
            this.colFileID,
            this.colFileDesc,
            this.colFileName,
            this.colFileSize,
            this.colFileExtend,
            this.colFilePath
            }
            );
            this.gridViewAttachment.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(gridViewAttachment_FocusedRowChanged);
            this.gridViewAttachment.OptionsView.ShowGroupPanel = false;
            this.gridViewAttachment.OptionsFilter.AllowFilterEditor = false;
            this.gridViewAttachment.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
            this.gridViewAttachment.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Style3D;
            this.gridViewAttachment.RowCountChanged += new EventHandler(gridViewAttachment_RowCountChanged);
            // 
            // fileDialog
            // 
            this.fileDialog.FileName = "";
            this.fileDialog.FileOk += new System.ComponentModel.CancelEventHandler(this.fileDialog_FileOk);
            // 
            // frmRptAttachment
            // 
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            ((System.ComponentModel.ISupportInitialize)(this.gridAttachment)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.itemFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewAttachment)).EndInit();
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Loads the rows before subscribing to CellValueChanged, so only later edits mark
        /// attachments as changed.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //根据报表ID获取附件
            this.FillAttachments();
            this.gridViewAttachment.CellValueChanged += new CellValueChangedEventHandler(gridViewAttachment_CellValueChanged);

        }
        #region 工具栏
        /// <summary>
        /// Collects rows that have a FileID, a non-blank file name and an entry in
        /// _updatedAttachment. A row with a local path also carries that file's bytes; a row
        /// without one is sent as metadata only. Nothing is sent when no row qualifies. Empty cells
        /// bound to DBNull give "" through ToString, which is why the blank checks work.
        /// </summary>
        protected void SaveAttachments()
        {
            List<EKDAttachment> attachments = new List<EKDAttachment>();
            for (int i = 0; i < this.gridViewAttachment.RowCount; i++)
            {
                object objFileID = gridViewAttachment.GetRowCellValue(i, colFileID);
                if (objFileID == null || string.IsNullOrWhiteSpace(objFileID.ToString())) { continue; }
                string fileName = this.gridViewAttachment.GetRowCellValue(i, colFileName).ToString();
                if (string.IsNullOrWhiteSpace(fileName)) { continue; }
                // Rows that were loaded but never edited are skipped here, so they are not written
                // back.
                if (!_updatedAttachment.Exists(item => item.ToUpperInvariant() == objFileID.ToString().ToUpperInvariant())) { continue; }
                EKDAttachment attachment = new EKDAttachment();
                attachment.RptID = RptID;
                attachment.FileID = new Guid(objFileID.ToString());
                attachment.FileName = this.gridViewAttachment.GetRowCellValue(i, colFileName).ToString();
                attachment.FileExtend = this.gridViewAttachment.GetRowCellValue(i, colFileExtend).ToString();
                attachment.FileDesc = this.gridViewAttachment.GetRowCellValue(i, colFileDesc).ToString();
                attachment.FileSize = Convert.ToDecimal(this.gridViewAttachment.GetRowCellValue(i, colFileSize));
                attachment.CreatorID = _context.UserId;
                attachment.CreateDate = DateTime.Now;
                attachment.ModifierID = _context.UserId;
                attachment.ModifyDate = DateTime.Now;

                string filePath = this.gridViewAttachment.GetRowCellValue(i, colFilePath).ToString();
                if (!string.IsNullOrWhiteSpace(filePath))//新增附件
                {
                    // The whole file is read into memory from the path stored when it was picked.
                    byte[] buffer = File.ReadAllBytes(filePath);
                    attachment.FileBody = buffer;
                }
                attachments.Add(attachment);
            }
            if (attachments.Count > 0)
            {
                GARTEDORRptServiceProxy GARTEDORRptProxy = new GARTEDORRptServiceProxy();
                GARTEDORRptProxy.SaveReportAttachments(_gartedorContext,attachments);
            }
        }
        #region Private Method

      
        /// <summary>
        /// Hides rather than disposes, so the form instance and its grid state stay alive.
        /// </summary>
        private void Save()
        {
            //有保存方法
            SaveAttachments();
            this.Hide();
        }
        /// <summary>
        /// Prompts only when something was edited; the form is hidden whether or not the user
        /// saves.
        /// </summary>
        private void Close()
        {
            //关闭保存提示
            if (_updatedAttachment.Count > 0)
            {
                DialogResult res = ShowMsgHelper.ShowMessage(
                ResManager.LoadKDString("是否保存数据？", "002417030020226", SubSystemType.WIN),
                MessageBoxButtons.YesNo);
                if (res == DialogResult.Yes)
                {
                    SaveAttachments();
                }
            }
            this.Hide();
        }
        /// <summary>
        /// Works on the first selected row only. With extension "pdf" the save filter becomes
        /// "*.pdf|*.pdf". The bytes come from the local file when the row has a path, otherwise
        /// from the server by FileID, and FileMode.Create replaces any existing target.
        /// </summary>
        private void Download()
        {
            int[] rows = this.gridViewAttachment.GetSelectedRows();
            if (rows.Length > 0)
            {
                object fileID = this.gridViewAttachment.GetRowCellValue(rows[0], colFileID);
                if (fileID == null || string.IsNullOrWhiteSpace(fileID.ToString())) { return; }
                string ext = this.gridViewAttachment.GetRowCellValue(rows[0], colFileExtend).ToString();
                string fileName = this.gridViewAttachment.GetRowCellValue(rows[0], colFileName).ToString();
                downloadDialog.Filter = string.Format("*.{0}|*.{0}",ext);
                downloadDialog.FileName = fileName;
                DialogResult res = downloadDialog.ShowDialog();
                if (res == DialogResult.OK)
                {
                    byte[] buffer;
                    string path = this.gridViewAttachment.GetRowCellValue(rows[0], colFilePath).ToString();
                    if (!string.IsNullOrWhiteSpace(path))
                    {
                        FileStream stream = File.OpenRead(path);
                        buffer = new byte[stream.Length];
                        stream.Read(buffer, 0, (int)stream.Length);
                    }
                    else
                    {
                        GARTEDORRptServiceProxy GARTEDORRptProxy = new GARTEDORRptServiceProxy();
                        buffer = GARTEDORRptProxy.GetReportAttachmentBody(_gartedorContext, new Guid(fileID.ToString()));
                    }
                    FileStream fbFileStream = File.Open(downloadDialog.FileName,FileMode.Create);
                    fbFileStream.Write(buffer, 0, buffer.Length);
                    fbFileStream.Flush();
                    fbFileStream.Close();
                }
            }
            else
            {
               ShowMsgHelper.ShowMessage(
                ResManager.LoadKDString("请选择要下载的附件！", "002417030020227", SubSystemType.WIN));
            }
        }
        /// <summary>
        /// A local path is handed straight to the shell; a server-stored attachment is first
        /// written to the temp folder under a random name followed by the row's extension, so the
        /// shell can pick the associated program.
        /// </summary>
        private void Open()
        {
            int[] rows = this.gridViewAttachment.GetSelectedRows();
            if (rows.Length > 0)
            {
                object fileID = this.gridViewAttachment.GetRowCellValue(rows[0], colFileID);
                object ext = this.gridViewAttachment.GetRowCellValue(rows[0], colFileExtend);
                if (fileID == null || string.IsNullOrWhiteSpace(fileID.ToString())) { return; }

                string path = this.gridViewAttachment.GetRowCellValue(rows[0], colFilePath).ToString();
                if (!string.IsNullOrWhiteSpace(path))
                {
                    Process.Start(path);
                }
                else 
                {
                    //从服务器取附件
                    GARTEDORRptServiceProxy GARTEDORRptProxy = new GARTEDORRptServiceProxy();
                    byte[] buffer = GARTEDORRptProxy.GetReportAttachmentBody(_gartedorContext, new Guid(fileID.ToString()));
                    string filePath = string.Format("{0}/{1}.{2}", Path.GetTempPath(), Path.GetRandomFileName(),ext.ToString());
                    FileInfo foInfo = new FileInfo(filePath);
                    FileStream fsStream = foInfo.OpenWrite();
                    fsStream.Write(buffer, 0, buffer.Length);
                    fsStream.Flush();
                    fsStream.Close();
                    Process process = new Process();
                    process.StartInfo.UseShellExecute = true;
                    process.StartInfo.FileName = foInfo.FullName;
                    process.Start();
                }
            }
            else
            {
                ShowMsgHelper.ShowMessage(
                ResManager.LoadKDString("请选择要打开的附件！", "002417030020228", SubSystemType.WIN));
            }
        }
        /// <summary>
        /// Rows with a FileID are deleted on the server after a Yes and then removed from the grid;
        /// rows without one are removed locally with no prompt.
        /// </summary>
        private void Delete()
        {
            int[] rows = this.gridViewAttachment.GetSelectedRows();
            if (rows.Length > 0)
            {
                object fileID = this.gridViewAttachment.GetRowCellValue(rows[0], colFileID);
                if (fileID != null && !string.IsNullOrWhiteSpace(fileID.ToString()))
                {
                    DialogResult res = ShowMsgHelper.ShowMessage(
                    ResManager.LoadKDString("您确定要删除该附件？", "002417030020229", SubSystemType.WIN),
                    MessageBoxButtons.YesNo);

                    if (res == DialogResult.Yes)
                    {
                        //从服务器端删除附件
                        GARTEDORRptServiceProxy GARTEDORRptProxy = new GARTEDORRptServiceProxy();
                        GARTEDORRptProxy.DeleteReportAttachment(_gartedorContext, new Guid(fileID.ToString()));
                        this.gridViewAttachment.DeleteSelectedRows();
                    }
                }
                else
                {
                    this.gridViewAttachment.DeleteSelectedRows();
                }
            }
            else
            {
                ShowMsgHelper.ShowMessage(
                    ResManager.LoadKDString("请选择要删除的附件！", "002417030020230", SubSystemType.WIN));
            }
        }
        #endregion



        #region 工具栏事件处理
        /// <summary>
        /// Item names are upper-cased before matching, so the toolbar names match regardless of
        /// case; unknown items do nothing.
        /// </summary>
        private void BarMenu_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            switch (e.Item.Name.ToUpperInvariant())
            {
                case "TBSAVE":
                    Save();
                    break;
                case "TBOPEN":
                    Open();
                    break;
                case "TBDOWNLOAD":
                    Download();
                    break;
                case "TBDELETE":
                    Delete();
                    break;
                case "TBCLOSE":
                    Close();
                    break;

            }
        }
        #endregion
        #endregion
        #region GridEvent
        /// <summary>
        /// Builds a DataTable whose columns match the grid's field names. Loaded rows leave
        /// FFilePath empty, which marks their bodies as stored on the server, and leave FIndex for
        /// the renumbering handler.
        /// </summary>
        private void FillAttachments()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("FRptID", typeof(System.Guid));
            dt.Columns.Add("FFileID", typeof(System.Guid));
            dt.Columns.Add("FFileName", typeof(string));
            dt.Columns.Add("FFileSize", typeof(decimal));
            dt.Columns.Add("FFileExtend", typeof(string));
            dt.Columns.Add("FFileDesc", typeof(string));
            dt.Columns.Add("FFilePath", typeof(string));
            dt.Columns.Add("FIndex", typeof(int));
            //取报表对应的附件
            GARTEDORRptServiceProxy GARTEDORRptProxy = new GARTEDORRptServiceProxy();
            DynamicObjectCollection FJColl = GARTEDORRptProxy.GetReportAttachment(_gartedorContext, this.RptID);

            foreach (DynamicObject fj in FJColl)
            {
                DataRow dr = dt.NewRow();
                dr["FRptID"] = fj["FRptID"];
                dr["FFileID"] = fj["FFileID"];
                dr["FFileName"] = fj["FFileName"];
                dr["FFileSize"] = fj["FFileSize"];
                dr["FFileExtend"] = fj["FFileExtend"];
                dr["FFileDesc"] = fj["FFileDesc"];
                dt.Rows.Add(dr);
            }
            // Two blank rows are appended so the user has rows to pick new files into.
            for (int i = 1; i <= 2; i++)
            {
                DataRow dr = dt.NewRow();
                dt.Rows.Add(dr);
            }
            // Marks every row unchanged, so the table starts with no pending changes.
            dt.AcceptChanges();
            this.gridAttachment.DataSource = dt;
        }

        #endregion

        #region 附件栏事件处理
        /// <summary>
        /// Reaching the last row adds another new row and moves focus to RowCount - 2, so a spare
        /// blank row always stays below the one being edited.
        /// </summary>
        protected void gridViewAttachment_FocusedRowChanged(object sender, EventArgs e)
        {
            if (this.gridViewAttachment.IsLastRow)
            {
                this.gridViewAttachment.AddNewRow();
                this.gridViewAttachment.FocusedRowHandle = this.gridViewAttachment.RowCount - 2;
            }

        }
        /// <summary>
        /// Records the FileID of any edited row once; rows without a FileID (blank rows) are not
        /// recorded.
        /// </summary>
        protected void gridViewAttachment_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            //记录修改过的附件
            object objFileID = this.gridViewAttachment.GetRowCellValue(e.RowHandle, colFileID);
            if (objFileID != null && !string.IsNullOrWhiteSpace(objFileID.ToString()))
            {
                if (!_updatedAttachment.Exists(item => item.ToUpperInvariant() == objFileID.ToString().ToUpperInvariant()))
                {
                    _updatedAttachment.Add(objFileID.ToString());
                }
            }
        }
        /// <summary>
        /// Runs only while the dialog's CheckFileExists option is on. A blank row gets a new Guid
        /// as its FileID first. Each SetRowCellValue raises CellValueChanged, which adds that
        /// FileID to _updatedAttachment, so the new file is included by SaveAttachments.
        /// </summary>
        private void fileDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.fileDialog.CheckFileExists)
            {
                int[] rows = this.gridViewAttachment.GetSelectedRows();
                if (rows.Length > 0)
                {
                    object objFileID = this.gridViewAttachment.GetRowCellValue(rows[0], colFileID);
                    if (objFileID == null || string.IsNullOrWhiteSpace(objFileID.ToString()))
                    {
                        objFileID = Guid.NewGuid().ToString();
                        this.gridViewAttachment.SetRowCellValue(rows[0], colFileID, objFileID);
                   
                    }
                    this.gridViewAttachment.SetRowCellValue(rows[0], colFileName, this.fileDialog.SafeFileName);
                    this.gridViewAttachment.SetRowCellValue(rows[0], colFilePath, this.fileDialog.FileName);
                    FileInfo foInfo = new FileInfo(this.fileDialog.FileName);
                    // Size in kilobytes, rounded to two places: 1536 bytes gives 1.5 and 1000
                    // bytes gives 0.98.
                    decimal size = (decimal)foInfo.Length / 1024;
                    // The extension is stored without its dot, e.g. ".docx" becomes "docx",
                    // matching the filters and temp names built from it.
                    this.gridViewAttachment.SetRowCellValue(rows[0], colFileExtend, foInfo.Extension.TrimStart('.'));
                    this.gridViewAttachment.SetRowCellValue(rows[0], colFileSize, Decimal.Round(size, 2));
                }
            }
        }
        /// <summary>
        /// When the dialog's CheckFileExists option is on, asks whether to overwrite and returns
        /// early on No; otherwise it warns when the dialog's ValidateNames option is off.
        /// </summary>
        private void downloadDialog_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.downloadDialog.CheckFileExists)
            {
                DialogResult res = ShowMsgHelper.ShowMessage(
            ResManager.LoadKDString("文件名已经存在，是否要覆盖？", "002417030020231", SubSystemType.WIN),
            MessageBoxButtons.YesNo);
                if (res == DialogResult.No)
                {
                    return;
                }
             
            }
            if(!downloadDialog.ValidateNames)
            {
                ShowMsgHelper.ShowMessage(
                ResManager.LoadKDString("文件名无效，请重新输入！", "002417030020232", SubSystemType.WIN));
            }
        }
        /// <summary>
        /// The ellipsis button in the file-name cell opens the picker; the chosen file is applied
        /// in fileDialog_FileOk.
        /// </summary>
        private void itemFile_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            fileDialog.ShowDialog();
        }
        /// <summary>
        /// Renumbers FIndex from 1 in visible order each time rows are added or removed, e.g. three
        /// rows become 1, 2, 3.
        /// </summary>
        private void gridViewAttachment_RowCountChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < this.gridViewAttachment.RowCount; i++)
            {
                this.gridViewAttachment.SetRowCellValue(
                    this.gridViewAttachment.GetRowHandle(i), colFileIndex, i + 1);
            }
        }
        #endregion
        #region 设置工具栏样式
        /// <summary>
        /// Shows both caption and icon on every toolbar item.
        /// </summary>
        private void SetBarItemStyle()
        {
            for (int i = 0; i < this.BarMenu.Items.Count; i++)
            {
                this.BarMenu.Items[i].PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            }
        }
        #endregion
    }
}
