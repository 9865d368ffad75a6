/*
 * Runs the workflow attachment form. OnInitialize loads the attachment parameters and asks whether
 * the assignment allows editing. AfterBindData then either locks the form into a read-only view or
 * prepares the upload control for a new or edited record. Upload events arrive through
 * CustomEvents: the last uploaded file becomes an UploadFileInfo, the file id and whitelist checks
 * run, and the name, size, extension and either the file bytes or the file id are copied into the
 * data object. Saving a new record depends on the _hasUpload and _uploadFileInfo state that those
 * events set and that the New button resets.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Base.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using File = System.IO.File;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 审核意见附件
    /// </summary>
    [Description("审核意见附件表单插件")]
    public class WFAttachmentBillPlugIn : AbstractBasePlugIn
    {
        #region Const
        //界面上定义的附件名称
        private const string FileName = "FileName";
        private const string ServerFileName = "ServerFileName";
        private const string FileLength = "FileLength";
        //附件库定义的字段
        private const string NewValue = "NewValue";
        private const string OldValue = "OldValue";
        private const string FileBytesLength = "FileBytesLength";
        //FileUpdateEvent Result值
        private const string FILECHANGED = "FILECHANGED";
        private const string STATECHANGED = "STATECHANGED";
        //自定义文件更新列表key
        private const string FileUpdate = "FileUpdate";
        private const string Attachment = "Attachment";
        private const string AttachmentName = "AttachmentName";
        private const string AttachmentSize = "AttachmentSize";
        private const string Length = "Length";
        private const string ExtName = "ExtName";
        private const string FileId = "FileId";
        private const string FileStorage = "FileStorage";
        /// <summary>
        /// The constant named FIsForbidDownLoad holds the key FAllowDownLoad. That control is
        /// hidden after binding, is enabled only for a new record that can be edited, and is
        /// disabled again after a save.
        /// </summary>
        private const string FIsForbidDownLoad = "FAllowDownLoad";
        private const string ThumbnailId = "ThumbnailId";
        private const string tbbtnSave = "tbbtnSave";
        private const string tbbtnClose = "tbbtnClose";
        private const string tbbtnNew = "tbbtnNew";
        /// <summary>
        /// Server.MapPath resolves this path against the web application root in GetFilePath.
        /// Uploaded temporary files are read from this folder only when no file server is used.
        /// </summary>
        private const string ConstRelativePath = @"FileUpLoadServices\UploadFiles\";
        //文件大小转换单位
        private static readonly decimal ConstFileSizeUnit = 1024M;

        #endregion

        /// <summary>
        /// 是否可编辑
        /// </summary>
        private bool _canEdit;

        /// <summary>
        /// 附件相关参数
        /// </summary>
        private WFAttachParams _wfAttachParams;

        /// <summary>
        /// 是否已经上传
        /// </summary>
        private bool _hasUpload;

        /// <summary>
        /// 上传文件信息
        /// </summary>
        private UploadFileInfo _uploadFileInfo;

        #region override

        /// <summary>
        /// When no parameters are found, an empty WFAttachParams is used so later code can read
        /// AssignId without a null check. _canEdit stays false whenever AssignId is blank.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {

            base.OnInitialize(e);
            _wfAttachParams = GetWFAttachParams() ?? new WFAttachParams();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_wfAttachParams.AssignId))
            {
                _canEdit = WorkflowPlugInHelper.CanEditAttach(Context, _wfAttachParams.AssignId);
            }
        

        }

        /// <summary>
        /// Chooses one of three layouts. The read-only view is used when the CheckLocalNetIP check
        /// fails, AssignId is blank, editing is not allowed, or the status is neither ADDNEW nor
        /// EDIT. A new record gets an open upload control with the download switch enabled. An edit
        /// shows the stored file, disables the upload control and enables the Save item.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {

            this.View.GetMainBarItem(tbbtnNew).Visible = false;
            this.View.GetMainBarItem(tbbtnSave).Visible = false;
            this.View.GetControl(FIsForbidDownLoad).Visible = false;

            //判断启用附件柜子
            if (!FileServerHelper.CheckLocalNetIP(Context) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(_wfAttachParams.AssignId))
            {
                InitViewForm();
                return;
            }

            this.View.GetControl(FIsForbidDownLoad).Enabled = false;

            this.View.GetControl(FileUpdate).SetCustomPropertyValue("ServerCustomUploading", false);

            SetFileServerUrl();

            if (_canEdit)
            {
                if (View.OpenParameter.Status == Core.Metadata.OperationStatus.ADDNEW)
                {
                    InitUploadCtrlValue();
                    this.View.GetControl(FIsForbidDownLoad).Enabled = true;
                    return;
                }

                if (View.OpenParameter.Status == Core.Metadata.OperationStatus.EDIT)
                {
                    InitUploadCtrlValue();
                    this.View.GetControl(FileUpdate).Enabled = false;
                    this.View.GetMainBarItem(tbbtnSave).Enabled = true;
                    return;
                }
            }

            InitViewForm();

        }

        /// <summary>
        /// Clearing both fields after CreateNewData makes BeforeSaveNew refuse to save until
        /// another file has been uploaded into the fresh model.
        /// </summary>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, tbbtnNew))
            {
                this.View.Model.CreateNewData();
                _hasUpload = false;
                _uploadFileInfo = null;
            }
        }

        /// <summary>
        /// Any save of a new record is cancelled when BeforeSaveNew fails. Otherwise the record
        /// receives AssignId and SessionId from the parameters and a new GUID as SessionBatchId
        /// each time it is saved.
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);

            if (e.Operation.FormOperation.OperationId == FormOperation.Operation_Save)//保存
            {
                var model = View.Model.DataObject;
                if (View.OpenParameter.Status == OperationStatus.ADDNEW)
                {
                    if (!BeforeSaveNew())
                    {
                        e.Cancel = true;
                        return;
                    }
                    model["AssignId"] = _wfAttachParams.AssignId;
                    model["SessionId"] = _wfAttachParams.SessionId;
                    model["SessionBatchId"] = Guid.NewGuid().ToString();
                }

                // For both new and edited records, the assignment list reaches the save operation
                // as the option variable WFAttach_AssignIdList, and only when the list is not
                // empty.
                if (ListUtils.IsEmpty(_wfAttachParams.AssignIdList))
                {
                    return;
                }

                e.Option.SetVariableValue("WFAttach_AssignIdList", _wfAttachParams.AssignIdList);
            }
        }

        public override void AfterSave(AfterSaveEventArgs e)
        {
            this.View.GetControl(FIsForbidDownLoad).Enabled = false;
        }

        /// <summary>
        /// Only events from the FileUpdate control are handled. A rejected file returns early,
        /// which skips the control property and toolbar updates at the end of this block. Those
        /// updates run after any other event name from the control, so New, Save and Close stay
        /// disabled while _hasUpload is false.
        /// </summary>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, FileUpdate))
            {
                if (StringUtils.EqualsIgnoreCase(e.EventName, FILECHANGED)) //上传成功
                {
                    var result = KDObjectConverter.DeserializeObject<JSONObject>(e.EventArgs);
                    if (result != null)
                    {
                        // NewValue is turned into a string and parsed again as a JSONArray. An
                        // empty array gives a null _uploadFileInfo, and CollectFileInfo then
                        // clears the file fields.
                        _uploadFileInfo = ConvertFileInfo(new JSONArray(ObjectUtils.Object2String(result[NewValue])));
                    }

                    //此处需要置一次数据状态为已更新，避免修改模型中的附件名称时界面未更新附件数据。
                    this.View.Model.DataChanged = true;
                    // The upload is recorded as finished even when a check below rejects it.
                    // BeforeSaveNew still blocks saving because Attachment and FileId are cleared.
                    _hasUpload = true;

                    if (CheckFileIdIsInvalid())
                    {
                        ClearFileInfo();
                        this.View.ShowErrMessage(ResManager.LoadKDString("检测到存在网络抖动导致附件脏数据，请重新打开上传界面进行上传。", "002011000005049", SubSystemType.BOS));
                        // Resetting DataChanged after clearing the fields means the form is not
                        // treated as modified by the rejected file.
                        this.View.Model.DataChanged = false;
                        return;
                    }

                    var fileCheck = CheckFileNameIsInvalid();
                    if (!fileCheck.Success)
                    {
                        ClearFileInfo();
                        this.View.ShowErrMessage(fileCheck.Message);
                        this.View.Model.DataChanged = false;
                        return;
                    }

                    // CollectFileInfo runs only after both the file id check and the file name
                    // check have passed.
                    CollectFileInfo();

                }
                else if (StringUtils.EqualsIgnoreCase(e.EventName, STATECHANGED))//上传状态切换
                {
                    var result = KDObjectConverter.DeserializeObject<JSONObject>(e.EventArgs);
                    // _hasUpload is true only when the control reports State "2". Any other state
                    // marks the upload as unfinished and disables New, Save and Close below.
                    _hasUpload = result["State"].ToString() == "2";
                }

                this.View.GetControl(FileUpdate).SetCustomPropertyValue("NeedCallback", true);
                this.View.GetControl(FileUpdate).SetCustomPropertyValue("IsRequesting", false);
                this.View.GetMainBarItem(tbbtnNew).Enabled = _hasUpload;
                this.View.GetMainBarItem(tbbtnSave).Enabled = _hasUpload;
                this.View.GetMainBarItem(tbbtnClose).Enabled = _hasUpload;
            }
        }
        #endregion

        #region 自定义方法
        
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <returns></returns>
        private WFAttachParams GetWFAttachParams()
        {
            // A WFAttachParams on the parent view's open parameter takes priority over one on this
            // view. When neither exists the method returns null, and OnInitialize replaces that
            // null.
            if (View.ParentFormView != null)
            {
                var parentParams = View.ParentFormView.OpenParameter.GetCustomParameter("WFAttachParams") as WFAttachParams;
                if (parentParams != null)
                {
                    return parentParams;
                }
            }
            return View.OpenParameter.GetCustomParameter("WFAttachParams") as WFAttachParams;
        }

        /// <summary>
        /// 初始化上传控件
        /// </summary>
        private void InitUploadCtrlValue()
        {
            // Builds the control value from the stored record in the form {OldValue: null,
            // NewValue: [{FileName, ServerFileName: null, FileLength}]}. A blank AttachmentName
            // sends a null NewValue, so the control shows no file.
            JSONObject item = new JSONObject();
            item[OldValue] = null;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(View.Model.DataObject[AttachmentName]))
            {
                item[NewValue] = null;
                View.GetControl(FileUpdate).SetValue(item);
                return;
            }

            JSONArray files = new JSONArray();
            var singleFile = new JSONObject();
            singleFile[FileName] = View.Model.DataObject[AttachmentName];
            singleFile[ServerFileName] = null;
            //控件使用的附件大小为字节,数据库保存为KB
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(View.Model.DataObject[AttachmentSize]))
            {
                // Turns the stored KB value back into bytes; for example, 1.23 KB times 1024 is
                // 1259.52, which Convert.ToInt64 rounds to 1260.
                singleFile[FileLength] = Convert.ToInt64(decimal.Parse(View.Model.DataObject[AttachmentSize].ToString()) * ConstFileSizeUnit);
            }
            else
            {
                singleFile[FileLength] = 0;
            }
            files.Add(singleFile);
            item[NewValue] = files;
            View.GetControl(FileUpdate).SetValue(item);
        }

        /// <summary>
        /// 设置附件服务路径
        /// </summary>
        private void SetFileServerUrl()
        {
            // When no file server is used, the upload control keeps its default addresses, and
            // CollectFileInfoCore later reads the uploaded file from the temporary folder instead.
            if (!FileServerHelper.UsedFileServer(base.Context))
            {
                return;
            }

            // Only a new record gets the default storage type, and a default of 0 is skipped. The
            // value is written to the control and, as a string, to the model.
            if (View.OpenParameter.Status == OperationStatus.ADDNEW)
            {
                var fileStorage = View.GetControl("FFileStorage");
                var defaultValue = FileServerHelper.GetFileStorgaeType(View.Context);
                if (defaultValue != 0)
                {
                    fileStorage.SetValue(defaultValue);
                    View.Model.SetValue("FFileStorage", defaultValue.ToString());
                }
            }

            // Sends ajax uploads, webuploader uploads and downloads through the upload2attachment
            // service endpoints.
            var attachCtrl = View.GetControl(FileUpdate);
            //设置ajax上传服务路径
            string extandUrl = "FileUpLoadServices/FileService.svc/upload2attachment/";
            attachCtrl.SetCustomPropertyValue("ExtandUrl", extandUrl);
            //设置webuploader上传服务路径
            attachCtrl.SetCustomPropertyValue("UpUrl", "FileUpLoadServices/FileServiceHandler.ashx?method=upload2attachment");
            //自定义下载附件地址
            string exportUrl = "FileUpLoadServices/download.aspx";
            attachCtrl.SetCustomPropertyValue("ExDownLoadUrl", exportUrl);
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitViewForm()
        {
            // Shows the stored file but disables uploading, Save, New, the alias and the
            // description, then appends the localized view suffix to the form title.
            InitUploadCtrlValue();
            View.GetControl(FileUpdate).Enabled = false;
            View.GetMainBarItem(tbbtnSave).Enabled = false;
            View.GetMainBarItem(tbbtnNew).Enabled = false;
            View.GetControl("FAliasName").Enabled = false;
            View.GetControl("FAttachmentDes").Enabled = false;

            View.SetFormTitle(new LocaleValue(View.BusinessInfo.GetForm().Name + ResManager.LoadKDString("-查看", "002011010000499", SubSystemType.BOS), 2052));
        }

        /// <summary>
        /// Returns false when no file server is used or no file info exists, so only uploads stored
        /// on a file server are screened here.
        /// </summary>
        private bool CheckFileIdIsInvalid()
        {
            if (!FileServerHelper.UsedFileServer(Context))
            {
                return false;
            }
            if (_uploadFileInfo == null)
            {
                return false;
            }

            //fileid中包含空格则文件上传为脏数据
            return _uploadFileInfo.ServerName.Contains(" ");
        }

        /// <summary>
        /// With no file info the result is a success with an empty message. Otherwise the original
        /// file name is checked against the whitelist and that result is returned as is.
        /// </summary>
        private FileServiceResult CheckFileNameIsInvalid()
        {
            var fileCheckResult = new FileServiceResult() { Success = true, Message = "" };
            if (_uploadFileInfo == null)
            {
                return fileCheckResult;
            }

            //校验上传文件是否在允许的白名单内
            return FileServerHelper.ValidateWhiteList(Context, _uploadFileInfo.Name);
        }

        /// <summary>
        /// Checks run in this order: a file was chosen, the upload finished, parameters exist, and
        /// a file field is filled. Each failure shows a notice and returns false, and
        /// BeforeDoOperation then cancels the save.
        /// </summary>
        private bool BeforeSaveNew()
        {
            if (_uploadFileInfo == null)
            {
                View.ShowMessage(ResManager.LoadKDString("请选择要上传的文件！", "002011010000502", SubSystemType.BOS), MessageBoxType.Notice);
                return false;
            }

            if (!_hasUpload)
            {
                View.ShowMessage(ResManager.LoadKDString("文件正在上传中，请等待文件上传结束后在保存!", "002011010000505", SubSystemType.BOS), MessageBoxType.Notice);
                return false;
            }

            if (_wfAttachParams == null)
            {
                View.ShowMessage(ResManager.LoadKDString("没有附件标识", "002011010000508", SubSystemType.BOS), MessageBoxType.Notice);
                return false;
            }

            // CollectFileInfoCore fills only one of these two fields, depending on whether a file
            // server is used, so either one is enough.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(View.Model.DataObject[Attachment])
                && ObjectUtils.IsNullOrEmptyOrWhiteSpace(View.Model.DataObject[FileId]))
            {
                View.ShowMessage(ResManager.LoadKDString("文件上传字段为空，不允许保存，请关闭界面重新上传。", "002011000005301", SubSystemType.BOS), MessageBoxType.Notice);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 收集文件信息
        /// </summary>
        private void CollectFileInfo()
        {
            // CustomEvents sets _hasUpload to true just before calling this method, so the first
            // guard does not stop that call. Statuses other than ADDNEW and EDIT change nothing.
            if (View.OpenParameter.Status == OperationStatus.ADDNEW && !_hasUpload)
            {
                return;
            }

            if (View.OpenParameter.Status == OperationStatus.ADDNEW || View.OpenParameter.Status == OperationStatus.EDIT)
            {
                //文件表单数据属性
                if (_uploadFileInfo == null)
                {
                    ClearFileInfo();
                }
                else
                {
                    CollectFileInfoCore();
                }
                this.View.UpdateView();
            }
        }

        /// <summary>
        /// Without a file server, the bytes are read from the temporary upload folder into
        /// Attachment; with a file server, the server name is stored as FileId.
        /// </summary>
        private void CollectFileInfoCore()
        {
            if (!FileServerHelper.UsedFileServer(base.Context))
            {
                //从临时路径取文件
                View.Model.DataObject[Attachment] = GetFile(_uploadFileInfo.ServerName);
            }
            else
            {
                //附件ID
                View.Model.DataObject[FileId] = _uploadFileInfo.ServerName;
            }

            View.Model.DataObject[AttachmentName] = _uploadFileInfo.Name;

            //字节转换成KB
            View.Model.DataObject[AttachmentSize] = Math.Round(decimal.Parse(_uploadFileInfo.Length) / ConstFileSizeUnit, 2);
            View.Model.DataObject[ExtName] = GetFileExtName(_uploadFileInfo.Name);
        }

        /// <summary>
        /// 取文件
        /// </summary>
        /// <param name="fileServerName"></param>
        /// <returns></returns>
        private byte[] GetFile(string fileServerName)
        {
            // A missing file raises a KDException. The thumbnail id is stored before the bytes are
            // read, and the finally block deletes the temporary file whether or not reading
            // succeeds, so a second call with the same name reports that the file does not exist.
            string serverFileName = GetFilePath(fileServerName);
            if (!File.Exists(serverFileName))
            {
                throw new KDException("GetFile", string.Format(ResManager.LoadKDString("路径为“{0}”的文件不存在。", "002011030031776", SubSystemType.BOS), serverFileName));
            }
            try
            {
                View.Model.DataObject[ThumbnailId] = FileServerHelper.ConvertNail(Context, serverFileName);
                return File.ReadAllBytes(serverFileName);
            }
            finally
            {
                if (File.Exists(serverFileName))
                {
                    File.Delete(serverFileName);
                }
            }
        }

        /// <summary>
        /// Keeps everything from the last dot onward, including the dot. For example,
        /// "report.v2.pdf" gives ".pdf", "archive." gives ".", a name with no dot gives an empty
        /// string, and a blank name returns early.
        /// </summary>
        private string GetFileExtName(string fileName)
        {
            string extName = string.Empty;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileName))
            {
                return extName;
            }
            int endIndex = fileName.LastIndexOf('.');
            if (endIndex >= 0)
            {
                extName = fileName.Substring(endIndex);
            }
            return extName;
        }

        /// <summary>
        /// Attachment is set to null while the other fields become empty strings. ThumbnailId is
        /// cleared as well, so no thumbnail from a rejected file remains.
        /// </summary>
        private void ClearFileInfo()
        {
            View.Model.DataObject[Attachment] = null;
            View.Model.DataObject[AttachmentName] = string.Empty;
            View.Model.DataObject[AttachmentSize] = string.Empty;
            View.Model.DataObject[ExtName] = string.Empty;
            View.Model.DataObject[FileId] = string.Empty;
            View.Model.DataObject[ThumbnailId] = string.Empty;
        }

        /// <summary>
        /// 转换文件信息
        /// </summary>
        /// <param name="files"></param>
        private UploadFileInfo ConvertFileInfo(JSONArray files)
        {
            // When several files are reported, only the last one is used, and an entry that is not
            // a Dictionary gives null. The size is taken from FileBytesLength, not from the
            // FileLength key that InitUploadCtrlValue writes.
            if (ListUtils.IsEmpty(files))
            {
                return null;
            }
            var lastUploadedFile = files.LastOrDefault() as Dictionary<string, object>;
            if (lastUploadedFile == null)
            {
                return null;
            }

            var uploadFileInfo = new UploadFileInfo()
            {
                Name = ObjectUtils.Object2String(lastUploadedFile[FileName]),
                ServerName = ObjectUtils.Object2String(lastUploadedFile[ServerFileName]),
                Length = ObjectUtils.Object2String(lastUploadedFile[FileBytesLength])
            };
            return uploadFileInfo;
        }


        /// <summary>
        /// 文件上传路径
        /// </summary>
        /// <param name="serverFileName"></param>
        /// <returns></returns>
        private string GetFilePath(string serverFileName)
        {
            // Both paths go through GetFullPath, so segments such as "..\" are resolved before the
            // comparison. The base path is given a trailing separator so the prefix check matches
            // whole folder names only.
            string basePath = System.IO.Path.GetFullPath(HttpContext.Current.Server.MapPath(ConstRelativePath));
            if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                basePath += System.IO.Path.DirectorySeparatorChar;
            }
            string filePath = System.IO.Path.GetFullPath(HttpContext.Current.Server.MapPath(ConstRelativePath + serverFileName));
            // Rejects a resolved path that lies outside the upload folder, compared without case,
            // or that equals the folder itself because the name was empty. For example, "abc.tmp"
            // is accepted and "..\x.txt" throws the same "file does not exist" error.
            if (!filePath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase) || filePath.Length == basePath.Length)
            {
                throw new KDException("GetFile", string.Format(ResManager.LoadKDString("路径为“{0}”的文件不存在。", "002011030031776", SubSystemType.BOS), serverFileName));
            }
            return filePath;
        }

        #endregion

        #region 内部类
        /// <summary>
        /// Holds the uploaded file's original name, its server name and its byte count as text,
        /// exactly as the control reports them. CollectFileInfoCore parses the byte count later.
        /// </summary>
        class UploadFileInfo
        {
            public string Name { get; set; }
            public string ServerName { get; set; }
            public string Length { get; set; }
        }

        #endregion
    }
}
