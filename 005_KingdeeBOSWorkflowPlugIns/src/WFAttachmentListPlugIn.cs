/*
 * Lists the attachments tied to a workflow approval and decides what the current user may do with
 * them. OnInitialize reads the WFAttachParams open parameter and works out edit permission, and it
 * must run first because PrepareFilterParameter, AfterBindData and the toolbar handlers all read
 * _wfAttachParams and _canEdit. PrepareFilterParameter narrows the query by assignment, creator,
 * session and status, and AfterBindData hides the editing buttons when editing is not allowed.
 * Toolbar clicks route to download, file-server preview or local-service preview, each loading the
 * selected row by primary key and caching it per plugin instance. CustomEvents deletes preview
 * files when the browser form closes.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.FileServer;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("审核意见附件单据列表插件")]
    [HotUpdate]
    public class WFAttachmentListPlugIn : AbstractListPlugIn
    {
        /// <summary>
        /// Toolbar keys are matched case-insensitively in BarItemClick; tbNew, tbbtnEdit, tbbtnDel
        /// and tbbtnView are also switched off together in AfterBindData.
        /// </summary>
        private const string tbNew = "tbNew";
        private const string tbbtnView = "tbbtnView";
        private const string tbbtnEdit = "tbbtnEdit";
        private const string tbbtnDel = "tbbtnDel";
        private DynamicObject _bosPlatformParameter;
        /// <summary>
        /// Loads the platform configuration on first access and keeps it for the plugin's lifetime;
        /// if Load returns null, every later access tries again because the null check repeats.
        /// </summary>
        private DynamicObject BosPlatformParameter
        {
            get
            {
                if (_bosPlatformParameter == null)
                {
                    _bosPlatformParameter = SystemParameterServiceHelper.Load(this.Context, 0, 0, "BOS_PlatformConfig");
                }
                return _bosPlatformParameter;
            }
        }
        private const string tbbtnDownLoad = "tbbtnDownLoad";
        private const string tbbtnOnLineViewFile = "tbbtn_OnLineView";
        private const string tbbtnOnLineViewFileLocal = "tbbtn_OnLineViewLocal";
        private bool? _isEnableLocalFileOpen;
        /// <summary>
        /// Cached in a nullable field: null means not yet read, and after the first read the value
        /// stays fixed for this instance.
        /// </summary>
        private bool IsEnableLocalFileOpen
        {
            get
            {
                if (_isEnableLocalFileOpen == null)
                {
                    // Set to false before the lookup, so a missing parameter object or a missing
                    // or false value is cached as false and not looked up again.
                    _isEnableLocalFileOpen = false;
                    if (BosPlatformParameter != null)
                    {
                        var value = BosPlatformParameter["IsEnableLocalResOpen"];
                        if (value != null && Convert.ToBoolean(value))
                        {
                            _isEnableLocalFileOpen = true;
                        }
                    }
                }

                return (bool)_isEnableLocalFileOpen;
            }
        }

        /// <summary>
        /// Unlike the two cached flags around it, this reads SupportPicture on every access.
        /// </summary>
        private bool IsLocalSerSupportPicture
        {
            get
            {
                if (BosPlatformParameter == null)
                {
                    return false;
                }

                var value = BosPlatformParameter["SupportPicture"];
                return value != null && Convert.ToBoolean(value);
            }
        }

        private bool? _isFullScreenOnlinePreview;
        /// <summary>
        /// Same read-once pattern as IsEnableLocalFileOpen, using the IsFullScreenOnlinePreview
        /// key.
        /// </summary>
        private bool IsFullScreenOnlinePreview
        {
            get
            {
                if (_isFullScreenOnlinePreview == null)
                {
                    _isFullScreenOnlinePreview = false;
                    if (BosPlatformParameter != null)
                    {
                        var value = BosPlatformParameter["IsFullScreenOnlinePreview"];
                        if (value != null && Convert.ToBoolean(value))
                        {
                            _isFullScreenOnlinePreview = true;
                        }
                    }
                }

                return (bool)_isFullScreenOnlinePreview;
            }
        }
        /// <summary>
        /// Starts false and is set only in OnInitialize, so editing is denied unless an assignment
        /// id grants it.
        /// </summary>
        private bool _canEdit;
        private WFAttachParams _wfAttachParams;
        /// <summary>
        /// AfterBindData resets the download and preview flags to true on each bind;
        /// _isCanOnLineViewFileLocal decides whether the local-preview click is handled at all.
        /// </summary>
        protected bool _isCanDownload = true;
        protected bool _isCanOnLineViewFile = true;
        protected bool _isCanOnLineViewFileLocal = true;
        protected bool _isCanOnLinePrint = true;
        /// <summary>
        /// Holds AttachmentBase objects keyed by primary-key string for downloads. It is separate
        /// from rowAttachment, which caches the raw rows used by the preview methods.
        /// </summary>
        private readonly Dictionary<string, AttachmentBase> _rowAttachment = new Dictionary<string, AttachmentBase>();

        public override void OnInitialize(InitializeEventArgs e)
        {
            // When the caller passes no WFAttachParams, an empty instance is used so later code
            // can read its members without a null check on the object itself.
            _wfAttachParams = this.View.OpenParameter.GetCustomParameter("WFAttachParams") as WFAttachParams ?? new WFAttachParams();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_wfAttachParams.AssignId))
            {
                // Only a non-blank assignment id can turn editing on; without one _canEdit keeps
                // its default false.
                _canEdit = WorkflowPlugInHelper.CanEditAttach(this.Context, _wfAttachParams.AssignId);
            }
            // Runs after the assignment check and overrides it: any positive creator id forces
            // read-only even when the assignment allows editing.
            if (_wfAttachParams.CreatorId > 0)
            {
                _canEdit = false;
            }
        }

        /// <summary>
        /// Caches rows loaded for previews by primary key. A null load result is also stored, so a
        /// missing row is not queried again and the preview returns quietly on every later click.
        /// </summary>
        private Dictionary<string, DynamicObject> rowAttachment = new Dictionary<string, DynamicObject>();

        /// <summary>
        /// Adds up to three conditions to the list query, all built from _wfAttachParams and
        /// _canEdit, so OnInitialize must already have run.
        /// </summary>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_wfAttachParams.AssignId))
            {
                // Single quotes are doubled to keep the id inside the SQL literal; for example a'b
                // becomes 'a''b'.
                e.AppendQueryFilter(string.Format(" (FAssignId = '{0}')", _wfAttachParams.AssignId.Replace("'", "''")));
            }
            if (_wfAttachParams.CreatorId > 0)
            {
                // CreatorId is numeric, so it is written without quotes or escaping.
                e.AppendQueryFilter(string.Format(" (FCreatorId = {0})", _wfAttachParams.CreatorId));
            }
            // An editor sees only this session's rows with status '0'; everyone else sees only
            // rows with status '1'. A null SessionId becomes an empty string, which gives
            // FSessionId = ''.
            var filter = _canEdit
                ? string.Format(" (FSessionId = '{0}' AND FStatus='0')", (_wfAttachParams.SessionId ?? string.Empty).Replace("'", "''"))
                : " (FStatus='1') ";
            e.AppendQueryFilter(filter);
        }

        public override void AfterBindData(EventArgs e)
        {
            // Reset here so every rebind starts from full download and preview rights.
            _isCanDownload = true;
            _isCanOnLineViewFile = true;
            _isCanOnLineViewFileLocal = true;
            // Hides the editing buttons if there is no assignment, no edit right, or
            // CheckLocalNetIP fails. New, Edit and Delete are disabled and hidden; View is only
            // hidden.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_wfAttachParams.AssignId) || !_canEdit || !FileServerHelper.CheckLocalNetIP(this.Context))
            {
                this.View.GetMainBarItem(tbNew).Enabled = false;
                this.View.GetMainBarItem(tbbtnEdit).Enabled = false;
                this.View.GetMainBarItem(tbbtnDel).Enabled = false;
                this.View.GetMainBarItem(tbbtnView).Visible = false;
                this.View.GetMainBarItem(tbNew).Visible = false;
                this.View.GetMainBarItem(tbbtnEdit).Visible = false;
                this.View.GetMainBarItem(tbbtnDel).Visible = false;
            }
        }

        /// <summary>
        /// Only the keys below are handled; for New the only work is the flow check, and any other
        /// key passes through to platform handling unless a check here sets e.Cancel.
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, WFAttachmentListPlugIn.tbNew))
            {
                if (this.CheckIsFlowControlled(e))
                {
                    return;
                }
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, tbbtnDownLoad))
            {
                if (this.CheckIsFlowControlled(e))
                {
                    return;
                }

                // Reached only when the flow-control check has not cancelled the click.
                this.DownLoadAttachment();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, tbbtnOnLineViewFile))
            {
                // Unlike download, preview goes through no flow-control check.
                this.OnLineViewFile();
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, tbbtnOnLineViewFileLocal) && _isCanOnLineViewFileLocal)
            {
                // The selection-count check wraps the local preview, so selecting two or more rows
                // cancels it before any loading happens.
                this.CheckAttachmentCount(e, OnLineViewFileLocal);
            }
            else if (StringUtils.EqualsIgnoreCase(e.BarItemKey, tbbtnEdit) || StringUtils.EqualsIgnoreCase(e.BarItemKey, tbbtnView))
            {
                // Edit and View get a no-op action, so the only effect is cancelling the click
                // when more than one row is selected.
                this.CheckAttachmentCount(e);
            }
        }

        public override void CustomEvents(CustomEventsArgs e)
        {
            // The client sends the closed browser form's data as a JSON array; it is parsed and
            // handed to DeletePreviewFile to remove the preview copies, and empty or whitespace
            // payloads are ignored.
            if (e.EventName == "KDWebbrowseFormClosed")
            {
                if (string.IsNullOrWhiteSpace(e.EventArgs))
                {
                    return;
                }
                var parse = JSONArray.Parse(e.EventArgs);
                Kingdee.BOS.FileServer.ProxyService.UpDownloadHelper.DeletePreviewFile(parse);
            }
        }



        #region 系统控制
        /// <summary>
        /// 流程控制
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        private bool CheckIsFlowControlled(BarItemClickEventArgs e)
        {
            // When the file server reports its flow limit exceeded, the user sees a notice and the
            // click is cancelled; returning true tells the caller to stop.
            if (FileServerHelper.GetIsFlowControlled(this.View.Context))//判断是否流量超限
            {
                this.View.ShowErrMessage(Kingdee.BOS.FileServer.Core.Object.MessageResource.FlowControlledMessage, "", MessageBoxType.Notice);
                e.Cancel = true;
                return true;
            }
            return false;
        }

        #endregion

        #region 附件工具栏方法

        /// <summary>
        /// 下载附件
        /// </summary>
        private void DownLoadAttachment()
        {
            // Works on the current row only, so one attachment is downloaded per click.
            var selection = this.ListView.CurrentSelectedRowInfo;
            if (selection == null)
            {
                this.ListView.ShowErrMessage(ResManager.LoadKDString("请选择一条记录", "002011030028726", SubSystemType.FORM), "", MessageBoxType.Notice);
                return;
            }
            var rowPK = selection.PrimaryKeyValue;
            // Reuses or builds the cached AttachmentBase for this primary key.
            var Dyn = GetAttachmentBase(rowPK);
            // The row's own AllowDownLoad flag blocks the download with a notice.
            if (!Dyn.AllowDownLoad)
            {
                this.View.ShowMessage(ResManager.LoadKDString("该附件不允许下载。", "002011000006618", SubSystemType.FORM), MessageBoxType.Notice);
                return;
            }
            var attachmentHelper = new Kingdee.BOS.FileServer.ProxyService.AttachmentDownloadService(this.View);
            attachmentHelper.DownLoadAttachment(Dyn);
        }
        /// <summary>
        /// 在线预览附件
        /// </summary>
        private void OnLineViewFile()
        {
            // Takes the first selected row; the count test below also covers an empty selection.
            var selectRow = this.ListView.SelectedRowsInfo.FirstOrDefault();
            if (this.ListView.SelectedRowsInfo.Count <= 0 || selectRow == null)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.FORM));
                return;
            }
            // With local file open enabled, two or more selected rows are refused; otherwise only
            // the first row is previewed and the rest are ignored.
            if (this.IsEnableLocalFileOpen && this.ListView.SelectedRowsInfo.Count >= 2)
            {
                this.View.ShowMessage(ResManager.LoadKDString("只能对单个附件执行该操作。", "002011000005205", SubSystemType.FORM), MessageBoxType.Notice);
                return;
            }
            var rowPK = selectRow.PrimaryKeyValue;

            // Each primary key is loaded at most once per plugin instance, and the result is
            // stored even when null.
            if (!this.rowAttachment.ContainsKey(rowPK))
            {
                var obj = BusinessDataServiceHelper.Load(this.Context, new object[] { rowPK },
                    this.View.BillBusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                this.rowAttachment.Add(rowPK, obj);
            }
            var rowAttachment1 = this.rowAttachment[rowPK];

            // The row no longer exists, so the method returns without a message.
            if (rowAttachment1 == null)
            {
                return;
            }
            // A blank extension stops the preview with a notice; the local-service preview does
            // not make this check.
            var extName = Kingdee.BOS.Util.ObjectUtils.GetString(rowAttachment1["ExtName"]);
            if (Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(extName))
            {
                this.View.ShowMessage(ResManager.LoadKDString("预览失败，文件后缀为空，请检查文件是否有误。", "002011000005234", SubSystemType.FORM), MessageBoxType.Notice);
                return;
            }

            var attachName = Kingdee.BOS.Util.ObjectUtils.GetString(rowAttachment1["AttachmentName"]);
            // Sends a single-file preview request with authorization set, passing the attachment
            // type "wf" and the row's FileId as extra arguments.
            FileServerHelper.PreviewFile(new FilePreviewArgs().SetArgs(this.View, 0, this.BosPlatformParameter).SetAuth(true),
                new List<FilePreviewInfo> {
                                new FilePreviewInfo(FilePreviewType.Attachment,
                                    rowPK,
                                    attachName,
                                    new Dictionary<string, object>{ {"attachtype","wf"}, { "fileId",Kingdee.BOS.Util.ObjectUtils.GetString(rowAttachment1["FileId"])}})
                                });
        }

        /// <summary>
        /// Previews through the local file service; it differs from OnLineViewFile by the browser
        /// check, the missing extension check and SetForceLocalService.
        /// </summary>
        private void OnLineViewFileLocal()
        {
            //手机端不支持预览本地服务附件
            var browserType = this.Context.ClientInfo.BrowserType;
            // Rejects a browser type that is non-empty and does not contain "win" in any case; an
            // empty browser type is allowed through.
            if (!Kingdee.BOS.Util.ObjectUtils.IsNullOrEmptyOrWhiteSpace(browserType)
                && browserType.IndexOf("win", StringComparison.OrdinalIgnoreCase) < 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("此操作系统不支持本地文件服务预览。", "002011030036656", SubSystemType.FORM), MessageBoxType.Notice);
                return;
            }
            // Uses the current row, while OnLineViewFile uses the first row of SelectedRowsInfo.
            var selection = this.ListView.CurrentSelectedRowInfo;
            if (selection == null)
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.FORM));
                return;
            }
            var rowPK = selection.PrimaryKeyValue;
            // Shares the rowAttachment cache with OnLineViewFile, so a row loaded by either method
            // is reused by the other.
            if (!this.rowAttachment.ContainsKey(rowPK))
            {
                var obj = BusinessDataServiceHelper.Load(this.Context, new object[] { rowPK },
                    this.View.BillBusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                this.rowAttachment.Add(rowPK, obj);
            }
            var rowAttachment1 = this.rowAttachment[rowPK];
            if (rowAttachment1 == null)
            {
                return;
            }
            var attachName = Kingdee.BOS.Util.ObjectUtils.GetString(rowAttachment1["AttachmentName"]);
            FileServerHelper.PreviewFile(new FilePreviewArgs().SetArgs(this.View, 0, this.BosPlatformParameter).SetAuth(true).SetForceLocalService(),
                new List<FilePreviewInfo> {
                                new FilePreviewInfo(FilePreviewType.Attachment,
                                    rowPK,
                                    attachName,
                                    new Dictionary<string, object>{ {"attachtype","wf"}, { "fileId",Kingdee.BOS.Util.ObjectUtils.GetString(rowAttachment1["FileId"])}})
                                });
        }
        /// <summary>
        /// Returns the raw Attachment bytes; throws KDException when the row type has no Attachment
        /// property or the value is null.
        /// </summary>
        private byte[] GetAttachmentContent(DynamicObject dyn)
        {
            var atts = dyn.DynamicObjectType.Properties.ContainsKey("Attachment") ? (byte[])dyn["Attachment"] : null;
            if (atts == null)
            {
                throw new KDException("GetAttachmentContent", ResManager.LoadKDString("数据库中不存在该文件。", "002011000005276", SubSystemType.FORM));
            }

            return atts;
        }
        /// <summary>
        /// Converts a loaded row into an AttachmentBase and caches it. A missing row returns null
        /// and is not cached, so the next call queries again. FileContent is null when Attachment
        /// is not a byte array.
        /// </summary>
        private AttachmentBase GetAttachmentBase(string id)
        {
            if (!this._rowAttachment.ContainsKey(id))
            {
                var obj = BusinessDataServiceHelper.Load(this.Context, new object[] { id },
                    this.View.BillBusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                if (obj == null)
                {
                    return null;
                }
                this._rowAttachment.Add(id, new AttachmentBase()
                {
                    Id = ObjectUtils.Object2Int(id),
                    FileName = ObjectUtils.Object2String(obj["AttachmentName"]),
                    FileExtName = ObjectUtils.Object2String(obj["ExtName"]),
                    FileStorage = ObjectUtils.Object2String(obj["FileStorage"]),
                    FileId = ObjectUtils.Object2String(obj["FileId"]),
                    FileContent = obj["Attachment"] as byte[],
                    AllowDownLoad = ObjectUtils.Object2Bool(obj["AllowDownLoad"]),
                    FileSize = (double)ObjectUtils.ToDecimal(obj["AttachmentSize"]),
                });
            }
            return this._rowAttachment[id];
        }

        /// <summary>
        /// Overload with an empty action, used when only the single-selection rule matters.
        /// </summary>
        private void CheckAttachmentCount(BarItemClickEventArgs e)
        {
              this.CheckAttachmentCount(e, () => { });
        }

        /// <summary>
        /// Two or more selected rows show a notice, cancel the click and skip the action; zero or
        /// one row runs the action.
        /// </summary>
        private void CheckAttachmentCount(BarItemClickEventArgs e, Action action)
        {
            if (this.ListView.SelectedRowsInfo.Count >= 2)
            {
                this.View.ShowMessage(ResManager.LoadKDString("只能对单个附件执行该操作。", "002011000005205", SubSystemType.FORM), MessageBoxType.Notice);
                e.Cancel = true;
                return;
            }
            action.Invoke();
        }
        /// <summary>
        /// True only when the row type has a FileStorage property whose value is non-blank and not
        /// equal to the string "0".
        /// </summary>
        private bool IsFileServerOrCloud(DynamicObject dyn)
        {
            return dyn.DynamicObjectType.Properties.ContainsKey("FileStorage") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyn["FileStorage"])
                        && !dyn["FileStorage"].Equals("0");
        }
        /// <summary>
        /// HTML and WinForm clients use the SL image list and every other client type uses the H5
        /// list; both are split on '|' and matched exactly, so letter case must agree.
        /// </summary>
        private bool IsPicAttachment(string extName)
        {
            string[] picTypes;
            if (this.Context.ClientType == ClientType.HTML || this.Context.ClientType == ClientType.WinForm)
            {
                picTypes = KDConfiguration.Current.AllowOnLineViewImgTypeListForSL.Split('|');
            }
            else
            {
                picTypes = KDConfiguration.Current.AllowOnLineViewImgTypeListForH5.Split('|');
            }
            return picTypes.Contains(extName);
        }

        /// <summary>
        /// Returns log details only when both the attachment form and the real bill form have
        /// WriteOperateLog set; any missing business info or form returns null.
        /// </summary>
        private Dictionary<string, string> GetLogInfo(DynamicObject dynObj)
        {
            if (this.View.BillBusinessInfo == null)
            {
                return null;
            }
            Form bill1 = this.View.BillBusinessInfo.GetForm();
            if (bill1 == null || bill1.WriteOperateLog == 0)
            {
                return null;
            }
            IDynamicFormView view = this.GetRealBillView(this.View);
            if (view.BillBusinessInfo == null)
            {
                return null;
            }
            Form bill = view.BillBusinessInfo.GetForm();
            if (bill == null || bill.WriteOperateLog == 0)
            {
                return null;
            }

            return new Dictionary<string, string>
            {
                {"formName", bill.Name},
                {"billNo", this.GetBillNo(view, dynObj)},
                {"status", this.GetOpenStatusStr(view)}
            };
        }

        /// <summary>
        /// Moves up at most one level, and only when the view is the BOS_Attachment form and has a
        /// parent.
        /// </summary>
        private IDynamicFormView GetRealBillView(IDynamicFormView view)
        {
            if (StringUtils.EqualsIgnoreCase(view.BillBusinessInfo.GetForm().Id, "BOS_Attachment")
                && view.ParentFormView != null)
            {
                view = view.ParentFormView;
            }

            return view;
        }

        /// <summary>
        /// Prefers the bill number from the parent bill's model; errors there are ignored, and an
        /// empty result falls back to the BillNo value on the attachment row.
        /// </summary>
        private string GetBillNo(IDynamicFormView view, DynamicObject dynObj)
        {
            var billNo = string.Empty;
            try
            {
                Field billNoField = view.BillBusinessInfo.GetBillNoField(); // 获取用户单据的单据编号字段
                if (billNoField != null)
                {
                    billNo = ObjectUtils.GetString(view.Model.GetValue(billNoField.Key));
                }
            }
            catch (Exception e)
            {
                // ignored
            }

            if (string.IsNullOrEmpty(billNo))
            {
                billNo = ObjectUtils.GetString(this.GetDynamicObjectValue(dynObj, "BillNo")); // 若未能获取到，再使用附件列表上的单据编号字段
            }

            return billNo;
        }

        /// <summary>
        /// A view opened as ADDNEW through a ListOpenParameter is reported as "List"; every other
        /// case reports the status enum name.
        /// </summary>
        private string GetOpenStatusStr(IDynamicFormView view)
        {
            if (view.OpenParameter.Status == OperationStatus.ADDNEW && view.OpenParameter is ListOpenParameter)
            {
                return "List";
            }

            return view.OpenParameter.Status.ToString();
        }

        /// <summary>
        /// A null row gives null; otherwise returns whatever TryGetValue outputs for the key.
        /// </summary>
        private object GetDynamicObjectValue(DynamicObject dynObj, string key)
        {
            if (dynObj == null)
            {
                return null;
            }
            object obj;
            dynObj.TryGetValue(key, out obj);
            return obj;
        }

        /// <summary>
        /// 检查磁盘剩余空间
        /// </summary>
        /// <param name="selectedRows"></param>
        /// <returns></returns>
        private bool CheckDeskSpace(ListSelectedRowCollection selectedRows)
        {
            // Adds up the FATTACHMENTSIZE values of the selected rows and compares them with free
            // space on the drive that holds the temporary file folder; it returns false only when
            // space is short.
            try
            {
                double fileSize = 0;

                foreach (var listSelectedRow in selectedRows)
                {
                    // Rows without a DynamicObjectDataRow are skipped and add nothing to the
                    // total.
                    if (listSelectedRow == null || listSelectedRow.DataRow == null || !(listSelectedRow.DataRow is DynamicObjectDataRow))
                    {
                        continue;
                    }
                    var rowDynamicObj = ((DynamicObjectDataRow)listSelectedRow.DataRow).DynamicObject;
                    if (rowDynamicObj == null)
                    {
                        continue;
                    }

                    object attachSizeObj;
                    if (rowDynamicObj.TryGetValue("FATTACHMENTSIZE", out attachSizeObj))
                    {
                        double attachSize;
                        // A value that will not parse leaves attachSize at 0, so that row counts
                        // as zero size.
                        double.TryParse(ObjectUtils.GetString(attachSizeObj), out attachSize);
                        fileSize += attachSize;
                    }
                }

                // Finds the root of the mapped temp path and matches it to a drive name
                // case-insensitively; if no drive matches, the method returns true.
                string directoryRoot = System.IO.Directory.GetDirectoryRoot(HttpContext.Current.Server.MapPath(KeyConst.TEMPFILEPATH));
                System.IO.DriveInfo[] allDrives = System.IO.DriveInfo.GetDrives();
                foreach (System.IO.DriveInfo drive in allDrives)
                {
                    if (StringUtils.EqualsIgnoreCase(drive.Name, directoryRoot))
                    {
                        // Free space is divided by 1024 and compared with twice the selected size
                        // plus 500*1024; for a total of 1000 the limit is 2000 + 524288 = 526288.
                        // Being at or above the limit breaks out and returns true.
                        if (!(drive.TotalFreeSpace / 1024 < fileSize * 2 + 500 * 1024))//磁盘剩余空间不足
                        {
                            break;
                        }
                        LoggerWithContext.Info(this.Context, "BOS-AttachmentListPlugIn", string.Format("当前磁盘剩余空间：{0}MB，选中文件大小：{1}MB，为了留足空间保证服务正常运行，暂不允许打包下载。",
                            (long)(drive.TotalFreeSpace / 1024 / 1024), fileSize / 1024.0 / 1024));
                        return false;
                    }
                }
            }
            catch (Exception e)
            {
                // Any error during the check is logged and treated as enough space, so the method
                // still returns true.
                LoggerWithContext.Error(this.Context, "BOS-AttachmentListPlugIn", "下载附件时检查磁盘剩余空间出错。", e);
            }

            return true;
        }
        #endregion

    }
}
