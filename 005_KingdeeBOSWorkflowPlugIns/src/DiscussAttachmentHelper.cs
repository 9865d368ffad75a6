/*
 * Turns the client's JSON requests for attachments on a workflow discussion into saves, deletions,
 * downloads and previews. Each request carries a FileInfos array and sometimes extra keys. The
 * helper is bound to one form view, a batch session id and the process instance id read from the
 * view's open parameters. Saving reads the uploaded file from the local upload folder into the
 * record, or stores only a file-server id, depending on FileStorageType. Deleting asks the user
 * first, then removes records, thumbnails and file-server copies. Downloading and previewing fall
 * back to the history attachment form when the current form has no matching record.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using File = System.IO.File;
using System.Linq;
using System.Web;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.FileServer;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.Core.Object.Enum;
using Kingdee.BOS.FileServer.Core.Utils;
using Kingdee.BOS.FileServer.ProxyService;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Util;
using Newtonsoft.Json.Linq;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// Create one instance per view; the platform parameters, metadata and storage type are cached
    /// per instance after their first use.
    /// </summary>
    public class DiscussAttachmentHelper
    {
        /// <summary>
        /// Divisor that turns a byte count into kilobytes for AttachmentSize, so 2048 bytes become
        /// 2.0.
        /// </summary>
        private const double C_Unit = 1024.0;
        private const string C_AttachFormId = "WF_DiscussAttachment";
        private const string C_AttachFormIdHis = "WF_DiscussAttachmentHis";
        /// <summary>
        /// Relative path under the web application that Server.MapPath turns into the local upload
        /// folder; GetFile only reads files inside it.
        /// </summary>
        private const string C_RelativeFilePath = @"FileUpLoadServices\UploadFiles\";
        /// <summary>
        /// Relative folder used to build a mapped temporary path from the tempId made in SaveFile.
        /// </summary>
        private const string C_TempFilePath = @"TempfilePath\";
        /// <summary>
        /// JSON key in the delete payload that holds the discussion id.
        /// </summary>
        private const string C_DiscussId = "id";
        private const string NewValue = "NewValue";
        /// <summary>
        /// These constants are keys in the client's JSON payload (FileInfos, FileName,
        /// ServerFileName, FileBytesLength, Key) or property names of the discussion attachment
        /// data object.
        /// </summary>
        private const string FileName = "FileName";
        private const string ServerFileName = "ServerFileName";
        private const string FileLength = "FileLength";
        private const string AttaKey = "Key";
        private const string FileInfos = "FileInfos";
        private const string FileBytesLength = "FileBytesLength";
        private const string AttachmentName = "AttachmentName";
        private const string AttachmentSize = "AttachmentSize";
        private const string FileId = "FileID";
        private const string FileStorage = "FileStorage";
        private const string Attachment = "Attachment";
        private const string ExtName = "ExtName";
        private const string ThumbnailId = "ThumbnailId";
        private const string ProcInstId = "ProcInstId";
        private const string CstSessionId = "SessionId";
        private const string CstSessionBatchId = "SessionBatchId";
        private const string FCreatorId_Id = "FCreatorId_Id";
        private const string FCreateDate = "FCreateDate";
        private const string FDiscussId = "DiscussId";
        /// <summary>
        /// Every service call goes through this view's Context, so the view must be non-null for
        /// all members except the two metadata getters.
        /// </summary>
        private IDynamicFormView _view;
        /// <summary>
        /// Written to SessionBatchId on every saved record, tying the attachments from one use of
        /// this helper together.
        /// </summary>
        private string _attachBatchSessionId;
        /// <summary>
        /// Holds null when the open parameter procInstId is missing or is not a string.
        /// </summary>
        private string _procInstId;
        /// <summary>
        /// 文件存储类型
        /// </summary>
        private int? _fileStorageType;
        /// <summary>
        /// Loaded once from the file server settings and cached; a null result reads as 0, which
        /// SaveFile treats as the legacy local storage that keeps the file bytes in the attachment
        /// record.
        /// </summary>
        public int FileStorageType
        {
            get
            {
                if(!_fileStorageType.HasValue)
                {
                    // The result is stored in _fileStorageType so later reads skip this service
                    // call.
                    _fileStorageType = FileServerHelper.GetFileStorgaeType(_view.Context);
                }

                return _fileStorageType ?? 0;
            }
        }

        /// <summary>
        /// 反馈附件元数据
        /// </summary>
        private FormMetadata _wfDiscussAttachMetadata;
        public FormMetadata WfDiscussAttachMetadata
        {
            get
            {
                // Returns null when there is no view; the metadata is fetched from the shared form
                // metadata cache only once per instance.
                if(_view != null && _wfDiscussAttachMetadata == null)
                {
                    _wfDiscussAttachMetadata = FormMetaDataCache.GetCachedFormMetaData(_view.Context, C_AttachFormId);
                }

                return _wfDiscussAttachMetadata;
            }
        }

        private FormMetadata _wfDiscussAttachMetadataHis;
        /// <summary>
        /// Metadata of the history attachment form; DownloadFile and PreviewFile use it only when
        /// the current form returns no records.
        /// </summary>
        public FormMetadata WfDiscussAttachMetadataHis
        {
            get
            {
                if (_view != null && _wfDiscussAttachMetadataHis == null)
                {
                    _wfDiscussAttachMetadataHis = FormMetaDataCache.GetCachedFormMetaData(_view.Context, C_AttachFormIdHis);
                }

                return _wfDiscussAttachMetadataHis;
            }
        }

        /// <summary>
        /// 平台参数
        /// </summary>
        public DynamicObject _bosPlatformParameter;
        /// <summary>
        /// Loaded lazily by form id BOS_PlatformConfig. Because the backing field is public, a
        /// caller can set it in advance to skip the load. If the load returns null, every later
        /// access tries again.
        /// </summary>
        private DynamicObject BosPlatformParameter
        {
            get
            {
                if(_bosPlatformParameter == null)
                {
                    _bosPlatformParameter = SystemParameterServiceHelper.Load(_view.Context, 0, 0, "BOS_PlatformConfig");
                }

                return _bosPlatformParameter;
            }
        }

        private bool? _isEnableLocalFileOpen = null;
        /// <summary>
        /// Like the other cached flags, this resolves to false when the platform parameters are
        /// missing or the value is null, and it caches that false value.
        /// </summary>
        private bool IsEnableLocalFileOpen {
            get {
                if (!_isEnableLocalFileOpen.HasValue) {
                    _isEnableLocalFileOpen = false;
                    if (BosPlatformParameter != null) {
                        var localres_open = BosPlatformParameter["IsEnableLocalResOpen"];
                        if (localres_open != null && Convert.ToBoolean(localres_open)) {
                            _isEnableLocalFileOpen = true;
                        }
                    }
                }
                return _isEnableLocalFileOpen.Value;
            }
        }

        /// <summary>
        /// Unlike the neighbouring flags, this one is not cached; it reads SupportPicture from the
        /// parameter object on every access.
        /// </summary>
        private bool IsLocalSerSupportPicture
        {
            get
            {
                if(BosPlatformParameter == null)
                {
                    return false;
                }
                object value = BosPlatformParameter["SupportPicture"];
                return value != null && Convert.ToBoolean(value);
            }
        }

        private bool? _isUseOtherViewService = null;
        private bool IsUseOtherViewService
        {
            get
            {
                if(!_isUseOtherViewService.HasValue)
                {
                    _isUseOtherViewService = false;
                    if (BosPlatformParameter != null)
                    {
                        var other_Svc = BosPlatformParameter["IsUseOtherViewService"];
                        if (other_Svc != null && Convert.ToBoolean(other_Svc))
                        {
                            _isUseOtherViewService = true;
                        }
                    }
                }
                return _isUseOtherViewService.Value;
            }
        }

        private bool? _isFullScreenOnlinePreview = null;
        /// <summary>
        /// Protected, so a derived helper can read the same cached IsFullScreenOnlinePreview
        /// platform setting.
        /// </summary>
        protected bool IsFullScreenOnlinePreview
        {
            get
            {
                if (!_isFullScreenOnlinePreview.HasValue)
                {
                    _isFullScreenOnlinePreview = false;
                    if (BosPlatformParameter != null)
                    {
                        var isFullScreenOPWFAssist = BosPlatformParameter["IsFullScreenOnlinePreview"];
                        if (isFullScreenOPWFAssist != null && Convert.ToBoolean(isFullScreenOPWFAssist))
                        {
                            _isFullScreenOnlinePreview = true;
                        }
                    }
                }
                return _isFullScreenOnlinePreview.Value;
            }
        }

        private bool? _isOtherViewServiceSupportPc = null;
        private bool IsOtherViewServiceSupportPc
        {
            get
            {
                if (!_isOtherViewServiceSupportPc.HasValue)
                {
                    _isOtherViewServiceSupportPc = false;
                    if (BosPlatformParameter != null)
                    {
                        var supportPC = BosPlatformParameter["SupportPC"];
                        if (supportPC != null && Convert.ToBoolean(supportPC))
                        {
                            _isOtherViewServiceSupportPc = true;
                        }
                    }
                }
                return _isOtherViewServiceSupportPc.Value;
            }
        }

        /// <summary>
        /// 在线预览是否支持打印
        /// </summary>
        private bool IsOnLinePrint
        {
            get 
            {
                // PreviewFile passes this value to SetAuth as its second argument, so that
                // argument is always false.
                return false;
            }
        }

        /// <summary>
        /// The view must have an OpenParameter, because the constructor reads procInstId from it
        /// right away.
        /// </summary>
        public DiscussAttachmentHelper(IDynamicFormView view, string attachBatchSessionId)
        {
            _view = view;
            _attachBatchSessionId = attachBatchSessionId;
            _procInstId = view.OpenParameter.GetCustomParameter("procInstId") as string;
        }

        /// <summary>
        /// 附件保存
        /// </summary>
        /// <param name="discussId"></param>
        /// <param name="files"></param>
        public void SaveFile(long discussId, List<FlowFileUploadEntity> files)
        {
            // Builds one record per upload entity and saves them all in a single call. Every
            // record gets the same new SessionId plus the helper's batch id, creator and server
            // time. An empty list results in no save call.
            DynamicObjectCollection dycCol = new DynamicObjectCollection(WfDiscussAttachMetadata.BusinessInfo.GetDynamicObjectType(), null);
            var uploadSessionId = System.Guid.NewGuid().ToString();
            foreach (FlowFileUploadEntity file in files)
            {
                DynamicObject obj = new DynamicObject(WfDiscussAttachMetadata.BusinessInfo.GetDynamicObjectType());
                obj[FDiscussId] = discussId;
                obj[Attachment] = file.Attachment;
                obj[ThumbnailId] = file.ThumbnailId;
                obj[FileStorage] = file.FileStorage;
                obj[FileId] = file.FlowFileId;
                obj[ExtName] = file.ExtName;
                obj[AttachmentName] = file.AttachmentName;
                obj[AttachmentSize] = file.AttachmentSize;
                obj[CstSessionId] = uploadSessionId;
                obj[CstSessionBatchId] = _attachBatchSessionId;
                obj[FCreatorId_Id] = Convert.ToInt32(_view.Context.UserId);
                obj[FCreateDate] = TimeServiceHelper.GetSystemDateTime(_view.Context);
                dycCol.Add(obj);
            }
            if (dycCol.Count > 0)
            {
                BusinessDataServiceHelper.Save(_view.Context, dycCol.ToArray());
            }
        }

        /// <summary>
        /// 附件保存
        /// </summary>
        /// <param name="fileDatas"></param>
        public DynamicObject SaveFile(string fileDatas, out List<string> tempFiles)
        {
            // Only the first element of FileInfos is saved. The method returns null, with no
            // record, for blank input, a missing key or an empty array. tempFiles holds the paths
            // or ids the caller is left to handle when isNotify is true.
            tempFiles = new List<string>();
            if (string.IsNullOrWhiteSpace(fileDatas))
            {
                return null;
            }
            var jsonObj = KDObjectConverter.DeserializeObject<JSONObject>(fileDatas);
            if (jsonObj == null || !jsonObj.ContainsKey(FileInfos))
            {
                return null;
            }
            JArray jArrList = jsonObj[FileInfos] as JArray;
            if (jArrList == null || jArrList.Count <= 0)
            {
                return null;
            }

            bool isNotify = false;
            JToken jFile = jArrList[0];
            var sessionId = System.Guid.NewGuid().ToString();
            string isNotifyStr = jsonObj.ContainsKey("isNotify") ? Convert.ToString(jsonObj["isNotify"]) : "";
            // A missing or unparsable isNotify value leaves isNotify false.
            bool.TryParse(isNotifyStr, out isNotify);
            var serverName = ObjectUtils.GetString(jFile[ServerFileName]);
            // ServerFileName identifies the uploaded file on the server, so without it nothing can
            // be read and the method throws instead of saving an empty record.
            if (string.IsNullOrWhiteSpace(serverName))
            {
                throw new KDException("BOS", Kingdee.BOS.Resource.ResManager.LoadKDString("附件上传发生未知异常，附件唯一标识ServerFileName参数值为空。", "002014030035360", Kingdee.BOS.Resource.SubSystemType.BOS));
            }
            var fileName = ObjectUtils.GetString(jFile[FileName]);
            var fileNameWithoutEx = Path.GetFileNameWithoutExtension(fileName);
            var fileEx = Path.GetExtension(fileName);
            // Builds tempId from the base name, an underscore, the database id, and ServerFileName
            // with " " plus FileName removed, followed by today's date in yyyyMMdd form and the
            // extension. For FileName "report.pdf", ServerFileName "abc report.pdf" and DBId
            // "DB1", this gives "report_DB1abc" plus the date plus ".pdf".
            var tempId = fileNameWithoutEx + "_" + _view.Context.DBId + serverName.Replace(" " + fileName, "") + DateTime.Now.ToString("yyyyMMdd") + fileEx;
            var tempFile = HttpContext.Current.Server.MapPath(C_TempFilePath + tempId);
            // The record is built from the current attachment form's type, so it is always saved
            // to the current table and never to the history table.
            DynamicObject savedObj = new DynamicObject(WfDiscussAttachMetadata.BusinessInfo.GetDynamicObjectType());

            // 从FS获取附件，保存至数据库（并缩略图）
            if (FileStorageType == 0) {
                // 从老的文件存储方式获取附件
                var file = GetFile(serverName, isDelete: !isNotify);
                savedObj[Attachment] = file.Item1;
                savedObj[ThumbnailId] = file.Item2;
                if (isNotify)
                {
                    var localFile = HttpContext.Current.Server.MapPath(C_RelativeFilePath + serverName);
                    tempFiles.Add(localFile);
                }
            } else {
                // 附件id保存至附件表
                savedObj[FileId] = serverName;
                if (isNotify) {
                    tempFiles.Add(tempId);
                }
            }
            
            savedObj[ExtName] = fileEx;
            savedObj[FileStorage] = FileStorageType;
            savedObj[AttachmentName] = fileName;
            // Uses 0 when FileBytesLength is absent, otherwise kilobytes rounded to two decimals;
            // 1000 bytes gives 0.9765625, stored as 0.98.
            savedObj[AttachmentSize] = (jFile as JObject).Property(FileBytesLength) == null ? 0 
                : Math.Round(Convert.ToDouble(ObjectUtils.GetString(jFile[FileBytesLength])) / C_Unit, 2);
            savedObj[CstSessionId] = sessionId;
            savedObj[CstSessionBatchId] = _attachBatchSessionId;
            savedObj[FCreatorId_Id] = Convert.ToInt32(_view.Context.UserId);
            savedObj[FCreateDate] = TimeServiceHelper.GetSystemDateTime(_view.Context);
            BusinessDataServiceHelper.Save(_view.Context, savedObj);
            return savedObj;
        }

        /// <summary>
        /// Reads a file from the upload folder, or from the given path, and returns its bytes with
        /// a thumbnail id, which is empty when no thumbnail was made. A path outside the base
        /// folder or a missing file throws before anything is opened or deleted.
        /// </summary>
        public Tuple<byte[], string> GetFile(string serverName, string path = "", bool isDelete = true)
        {
            // With a custom path, the file name is joined with the platform directory separator;
            // otherwise the relative upload path is mapped by the web server.
            var filePath = string.IsNullOrWhiteSpace(path) ? HttpContext.Current.Server.MapPath(C_RelativeFilePath + serverName) : path + Path.DirectorySeparatorChar + serverName;
            var baseDir = string.IsNullOrWhiteSpace(path) ? HttpContext.Current.Server.MapPath(C_RelativeFilePath) : path;
            if (!IsInsideFolder(baseDir, filePath) || !File.Exists(filePath))
            {
                throw new KDException("GetFile", string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("路径为“{0}”的文件不存在。", "002011030031776", Kingdee.BOS.Resource.SubSystemType.BOS), filePath));
            }

            // The finally block deletes the source file when isDelete is true, even when reading
            // or making the thumbnail fails. The thumbnail is made before that deletion because it
            // needs the file still on disk.
            try
            {
                byte[] buff;
                // FileShare.ReadWrite lets the read succeed while another process still holds the
                // file open for writing.
                using (var hhd = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (var reader = new BinaryReader(hhd))
                    {
                        buff = reader.ReadBytes(Convert.ToInt32(hhd.Length));
                    }
                }
                var nail = ConvertNail(_view.Context, filePath);
                return new Tuple<byte[], string>(buff, nail);
            }
            finally
            {
                if (isDelete && File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
        }

        /// <summary>
        /// Both paths are resolved with GetFullPath, so ".." segments are collapsed before the
        /// comparison, and the comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string filePath)
        {
            var fullBase = Path.GetFullPath(baseDir);
            // Adding a trailing separator stops prefix matches on sibling folders: base
            // "C:\site\Up" becomes "C:\site\Up\", so "C:\site\UpOther\x" is rejected.
            if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullBase += Path.DirectorySeparatorChar;
            }
            var fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns an empty string when the file's extension does not call for a thumbnail, when
        /// resizing writes no file, or on any exception, which is logged. Otherwise it returns the
        /// new thumbnail id saved through the file server helper.
        /// </summary>
        private string ConvertNail(Context ctx, string filePath)
        {
            try
            {
                string cks = Path.GetExtension(filePath);
                DocumentType docType = DocumentTypeHelper.GetDocumentType(cks);
                if (!DocumentTypeHelper.NeedConvertToNail(docType))
                {
                    return string.Empty;
                }
                var dirPath = Path.GetDirectoryName(filePath);
                // A GUID in the file name keeps thumbnails of concurrent uploads in the same
                // folder from overwriting each other.
                var thumbnailFileName = "Nail" + Guid.NewGuid() + cks;
                var thumbnailFilePath = Path.Combine(dirPath, thumbnailFileName);
                var thumbnailSizeArg = string.Empty;
                int thumbnailMasterWidth = 0;
                int thumbnailMasterHeight = 0;
                // The resize call fills in the size argument and the original's width and height,
                // which are stored with the thumbnail.
                ResizePicture.Convert(filePath, thumbnailFilePath, ref thumbnailSizeArg, out thumbnailMasterWidth, out thumbnailMasterHeight);
                if (!File.Exists(thumbnailFilePath))
                {
                    return string.Empty;
                }
                byte[] thumbBuff;
                using (FileStream thumbStream = new FileStream(thumbnailFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (var reader = new BinaryReader(thumbStream))
                    {
                        thumbBuff = reader.ReadBytes(Convert.ToInt32(thumbStream.Length));
                    }
                }

                NailFileInfo info = new NailFileInfo()
                {
                    ThumbnailId = Guid.NewGuid().ToString(),
                    ThumbnailContent = thumbBuff,
                    MasterWidth = thumbnailMasterWidth,
                    MasterHeight = thumbnailMasterHeight,
                    ThumbnailSizeArg = thumbnailSizeArg
                };
                FileServerHelper.SaveNailInfo(ctx, info);
                // The temporary thumbnail file is removed only after its bytes are saved; the
                // thumbnail id is the only reference kept.
                File.Delete(thumbnailFilePath);
                return info.ThumbnailId;
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "图片压缩失败，原图路径为：" + filePath, ex);
            }
            return string.Empty;
        }


        /// <summary>
        /// 附件删除
        /// </summary>
        /// <param name="fileDatas"></param>
        public void DeleteFile(string fileDatas, Action<bool, long, string,string[]> action = null)
        {
            // Returns silently, with no prompt, when the payload is blank, lacks FileInfos or id,
            // has an empty FileInfos array, or has discussion id 0. tempId is read without a key
            // check and passed through to the callback unchanged.
            if (string.IsNullOrWhiteSpace(fileDatas))
            {
                return;
            }
            var jsonObj = KDObjectConverter.DeserializeObject<JSONObject>(fileDatas);
            if (jsonObj == null || !jsonObj.ContainsKey(FileInfos) || !jsonObj.ContainsKey(C_DiscussId))
            {
                return;
            }
            JArray fileList = jsonObj[FileInfos] as JArray;
            if (fileList == null || fileList.Count <= 0)
            {
                return ;
            }
            long discussId = Convert.ToInt64(jsonObj[C_DiscussId]);
            var tempId = Convert.ToString(jsonObj["tempId"]);
            if (discussId == 0)
            {
                return ;
            }

            // ShowMessage is asynchronous through the callback, so the deletion and the action run
            // only after the user answers Yes; on No neither happens.
            _view.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("是否确认删除附件？", "002011000006296", Kingdee.BOS.Resource.SubSystemType.BOS)
                    , MessageBoxOptions.YesNo,
                    msgResult =>
                    {
                        if (msgResult == MessageBoxResult.Yes)
                        {
                            var isOk = DeleteAttachments(fileList);
                            // The callback receives the FileName values from the payload, not the
                            // names stored in the database.
                            var files = fileList.Select(m => ObjectUtils.GetString(m[FileName])).ToArray();
                            action?.Invoke(isOk, discussId, tempId, files);
                        }
                    });
        }

        /// <summary>
        /// 删除反馈附件
        /// </summary> 
        private bool DeleteAttachments(JArray fileList)
        {
            // Returns false, with no message, when the payload has no entries or none of the keys
            // matches a record. Otherwise it deletes each matched attachment and reports the
            // outcome to the user.
            var deleted = false;
            string[] attaObjIds = fileList.Select(m => ObjectUtils.GetString(m[AttaKey])).ToArray();
            if (attaObjIds.Length == 0)
            {
                return deleted;
            }

            var sqlParams = new List<SqlParam>();
            var paramNames = new List<string>();
            // Each key gets its own parameter, so three keys give the list "@FID0,@FID1,@FID2"
            // inside the IN clause.
            for (int i = 0; i < attaObjIds.Length; i++)
            {
                var paramName = "@FID" + i;
                paramNames.Add(paramName);
                sqlParams.Add(new SqlParam(paramName, KDDbType.String, attaObjIds[i]));
            }

            // The join to T_WF_DISCUSS supplies the process instance id written to the delete log.
            string sql = string.Format(
                @"SELECT A.FID,A.FATTACHMENTNAME,A.FFILESTORAGE,A.FFILEID,D.FPROCINSTID FROM T_WF_DISCUSSATTACHMENT A " +
                "LEFT JOIN T_WF_DISCUSS D ON A.FDiscussId=D.FID " +
                " WHERE  A.FID in ({0})"
                , string.Join(",", paramNames));

            DynamicObjectCollection dycCol = DBServiceHelper.ExecuteDynamicObject(_view.Context, sql, null, null, CommandType.Text, sqlParams.ToArray());
            if (dycCol.IsEmpty())
            {
                return deleted;
            }

            OperateResultCollection operationResults = new OperateResultCollection();
            foreach (var jArray in fileList)
            {
                var attaId = ObjectUtils.GetString(jArray[AttaKey]);
                if (!string.IsNullOrWhiteSpace(attaId))
                {
                    // Matches the payload key to the query rows by their first column, FID,
                    // ignoring case; keys without a row are skipped.
                    var dy = dycCol.FirstOrDefault(m => attaId.EqualsIgnoreCase(ObjectUtils.Object2String(m[0])));
                    if (dy != null)
                    {
                        // 删除附件数据
                        BusinessDataServiceHelper.Delete(_view.Context, new[] { attaId }, WfDiscussAttachMetadata.BusinessInfo.GetDynamicObjectType());
                        // Thumbnails are removed through a subquery on the attachment row's
                        // FThumbnailId.
                        DeleteNailInfoByAttachmentId(_view.Context, attaId);
                        // 写入删除附件日志
                        WriteLog(_view.Context, ObjectUtils.Object2String(dy["FPROCINSTID"]), ObjectUtils.Object2String(dy["FATTACHMENTNAME"]));

                        var fileStorage = ObjectUtils.Object2String(dy["FFILESTORAGE"]);
                        var fileId = ObjectUtils.Object2String(dy["FFILEID"]);
                        // Storage "0" keeps the bytes in the database row, so only non-legacy rows
                        // with a file id have a remote file to delete. A failed remote delete is
                        // only logged and does not change the result.
                        if(fileStorage != "0" && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileId))
                        {
                            var fileInfo = new TFileInfo { CTX = _view.Context, FileId = fileId };
                            var result = FileServiceContainer.GetUpDownloadService().Delete(fileInfo);
                            if(!result.Success)
                            {
                                Logger.Error("BOS", result.Message);
                            }
                        }
                    }
                }
            }

            // An empty operationResults reports success and returns true; one entry shows its
            // message and two or more show the full result list, both returning false.
            if (operationResults.Count <= 0)
            {
                _view.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("附件删除成功。", "002011000006295", Kingdee.BOS.Resource.SubSystemType.BOS));
                deleted = true;
            }
            else if (operationResults.Count == 1)
            {
                _view.ShowErrMessage(operationResults.First().Message);
                deleted = false;
            }
            else if (operationResults.Count >= 2)
            {
                _view.ShowOperateResult(operationResults);
                deleted = false;
            }
            return deleted;
        }

        /// <summary>
        /// A blank id is ignored. Otherwise a single statement deletes the thumbnail rows
        /// referenced by that attachment's FThumbnailId.
        /// </summary>
        private void DeleteNailInfoByAttachmentId(Context ctx, string attachmentId)
        {
            if (string.IsNullOrWhiteSpace(attachmentId))
            {
                return ;
            }
            SqlParam param = new SqlParam("@FID", KDDbType.Int32, attachmentId);
            DBServiceHelper.Execute(ctx, "DELETE T_BAS_Thumbnail WHERE FThumbnailId in (SELECT FThumbnailId FROM T_WF_DISCUSSATTACHMENT WHERE FID = @FID)", new List<SqlParam>() { param });
        }

        /// <summary>
        /// Writes one application-server log entry per deleted attachment under the current
        /// attachment form id, naming the process instance and the file name.
        /// </summary>
        private void WriteLog(Context ctx, string instId, string filename)
        {
            LogObject log = new LogObject();
            log.Environment = OperatingEnvironment.ApplicationServer;
            log.OperateName = Kingdee.BOS.Resource.ResManager.LoadKDString("附件删除", "00215573030049127", Kingdee.BOS.Resource.SubSystemType.BOS);
            log.ObjectTypeId = C_AttachFormId;
            log.SubSystemId = string.Empty;
            log.Description = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("用户删除了流程实例“{0}”的反馈附件“{1}”", "00215573030049128", Kingdee.BOS.Resource.SubSystemType.BOS), instId, filename);
            LogServiceHelper.WriteLog(ctx, log);
        }

        /// <summary>
        /// 附件下载
        /// </summary>
        /// <param name="fileDatas"></param>
        public void DownloadFile(string fileDatas)
        {
            // Collects the non-blank Key values and returns without action when none remain.
            if (string.IsNullOrWhiteSpace(fileDatas))
            {
                return;
            }

            var jsonObj = KDObjectConverter.DeserializeObject<JSONObject>(fileDatas);
            if (jsonObj == null || !jsonObj.ContainsKey(FileInfos))
            {
                return;
            }
            JArray jArrList = jsonObj[FileInfos] as JArray;
            if (jArrList == null || jArrList.Count <= 0)
            {
                return ;
            }

            var list = new List<string>();
            foreach (var jToken in jArrList)
            {
                var attaId = ObjectUtils.GetString(jToken[AttaKey]);
                if (!string.IsNullOrWhiteSpace(attaId))
                {
                    list.Add(attaId);
                }
            }

            if(list.Count <= 0)
            {
                return;
            }

            var currentAttachmentObjs = BusinessDataServiceHelper.Load(_view.Context, list.ToArray(), WfDiscussAttachMetadata.BusinessInfo.GetDynamicObjectType());
            // The history form is queried only when the current form returns no records, so one
            // request is served from a single table.
            if (currentAttachmentObjs.IsEmpty())
            {
                currentAttachmentObjs = BusinessDataServiceHelper.Load(_view.Context, list.ToArray(), WfDiscussAttachMetadataHis.BusinessInfo.GetDynamicObjectType());
            }

            var downLoadSvc = new AttachmentDownloadService(_view);
            // Exactly one record uses the single download call; any other count, including none,
            // goes to the batch call.
            if (currentAttachmentObjs.Length == 1)
            {
                downLoadSvc.DownLoadAttachment(currentAttachmentObjs.FirstOrDefault());
            }
            else
            {
                downLoadSvc.DownLoadAttachments(currentAttachmentObjs, null);
            }
        }

        /// <summary>
        /// 预览附件
        /// </summary>
        /// <param name="fileDatas"></param>
        public void PreviewFile(string fileDatas)
        {
            // Only the first FileInfos entry is previewed. The method returns quietly when the key
            // is blank or no record exists in either the current or the history form.
            if (string.IsNullOrWhiteSpace(fileDatas))
            {
                return;
            }
            var jsonObj = KDObjectConverter.DeserializeObject<JSONObject>(fileDatas);
            if (jsonObj == null || !jsonObj.ContainsKey(FileInfos))
            {
                return;
            }
            var jArrList = jsonObj[FileInfos] as JArray;
            if (jArrList == null || jArrList.Count <= 0)
            {
                return ;
            }
            var jFile = jArrList[0];
            var attId = ObjectUtils.GetString(jFile[AttaKey]);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(attId))
            {
                return ;
            }

            var attachments = BusinessDataServiceHelper.Load(_view.Context, new[] { attId }, WfDiscussAttachMetadata.BusinessInfo.GetDynamicObjectType());
            if (attachments.IsEmpty())
            {
                attachments = BusinessDataServiceHelper.Load(_view.Context, new[] { attId }, WfDiscussAttachMetadataHis.BusinessInfo.GetDynamicObjectType());
            }
            if (attachments.IsEmpty())
            {
                return ;
            }
            var masterObj = attachments.FirstOrDefault();
            var extendName = ObjectUtils.Object2String(masterObj[ExtName]);
            var fileStorage = ObjectUtils.Object2String(masterObj[FileStorage]);


            var attachmentName = ObjectUtils.Object2String(masterObj[AttachmentName]);
            var fsFileId = ObjectUtils.Object2String(masterObj["FileId"]);

            // The preview is requested by database id, and C_AttachFormId is passed as
            // attachObjectTypeId even when the record came from the history form.
            FileServerHelper.PreviewFile(new FilePreviewArgs().SetArgs(_view, 0, BosPlatformParameter).SetAuth(true, IsOnLinePrint),
                new List<FilePreviewInfo> { new FilePreviewInfo(FilePreviewType.DatabaseId, attId, attachmentName,
                new System.Collections.Generic.Dictionary<string, object> { { "attachObjectTypeId", C_AttachFormId } }) });
        }

        /// <summary>
        /// 设置附件所属反馈
        /// </summary>
        /// <param name="discussId"></param>
        /// <param name="attachIds"></param>
        public void SetDiscussIdForAttachment(long discussId, List<long> attachIds)
        {
            // Null or empty ids do nothing. The ids are longs joined into the IN list, so [5, 7]
            // gives "FID in (5,7)", while the discussion id is passed as a parameter.
            if (attachIds == null || attachIds.Count == 0)
            {
                return;
            }
            var ids = string.Join(",", attachIds);
            string sql = string.Format(@"UPDATE T_WF_DISCUSSATTACHMENT SET FDISCUSSID=@FDISCUSSID WHERE  FID in ({0})", ids);
            DBServiceHelper.Execute(_view.Context, sql, new List<SqlParam> { new SqlParam("FDISCUSSID", KDDbType.Int64, discussId) });
        }
    }
}
