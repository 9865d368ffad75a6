/*
 * Delivers attachment files to the user of a dynamic form view, either one at a time as a download
 * URL or in bulk as one zip. Single downloads branch on the storage flag: bytes held in the
 * attachment record are written to a temp file and served by physical path, while file-server
 * content is served by file ID. Batch downloads run on a background task. That task writes each
 * file, optionally watermarked, into a per-batch temp folder, and counts finished items in shared
 * fields until the last one triggers zipping, cleanup and the download prompt. Operation logging
 * and the helper that packs posted file contents reuse the same temp root, zip and watermark
 * steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using ICSharpCode.SharpZipLib.Zip;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.FileServer;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.FileServer.Core.Editor;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Objects.UserManager;
using Kingdee.BOS.Resource;
using KDLogger = Kingdee.BOS.Log.Logger;

namespace Kingdee.BOS.FileServer.ProxyService
{
    /// <summary>
    /// 附件下载服务
    /// </summary>
    public class AttachmentDownloadService
    {
        /// <summary>
        /// Physical temp root resolved in the constructor; every per-download GUID folder and every
        /// batch zip is created under it.
        /// </summary>
        private readonly string _temppath;

        /// <summary>
        /// Form view that supplies the context, shows messages and receives download actions; the
        /// constructor rejects null.
        /// </summary>
        private readonly IDynamicFormView _view;

        /// <summary>
        /// Errors gathered during one batch; reset at the start of each batch and shown when the
        /// batch completes.
        /// </summary>
        private OperateResultCollection _downloadErrorResults;

        /// <summary>
        /// Number of batch items finished so far, whether downloaded, failed or forbidden; compared
        /// with _prepareSum to detect the last item.
        /// </summary>
        private int _prepareCount;

        /// <summary>
        /// Total items in the current batch, set before the background task starts. With 3
        /// attachments, the zip is built when _prepareCount reaches 3.
        /// </summary>
        private int _prepareSum;

        /// <summary>
        /// Request captured on the calling thread before the batch task is queued, so the
        /// automation-test download window opened from inside that task still has a request to
        /// resolve the outer site address from.
        /// </summary>
        private HttpRequest _httpRequest;

        /// <summary>
        /// 每个文件的名字格式，用于批量下载的文件名称,附件ID为内码
        /// </summary>
        public Func<DynamicObject, string> BatchDownloadFileNameFormat { get; set; }

        #region 构造函数

        /// <summary>
        /// Requires a view, resolves and creates the temp root, and installs FileNameFormat as the
        /// default batch name builder, which callers may replace through
        /// BatchDownloadFileNameFormat afterwards. Needs a live HttpContext, since MapPath is read
        /// from HttpContext.Current.
        /// </summary>
        public AttachmentDownloadService(IDynamicFormView view)
        {
            if (view == null)
            {
                throw new KDException("BOS", ResManager.LoadKDString("参数传递有误，视图不允许为空。", "00215289000016909", SubSystemType.BOS, new object[0]));
            }
            _view = view;
            _temppath = HttpContext.Current.Server.MapPath(KeyConst.TEMPFILEPATH);
            if (!Directory.Exists(_temppath))
                Directory.CreateDirectory(_temppath);
            BatchDownloadFileNameFormat = FileNameFormat;
        }

        #endregion

        #region 公共方法
        /// <summary>
        /// 附件下载
        /// </summary>
        /// <param name="attaId">附件内码</param>
        public void DownLoadAttachment(object attaId)
        {
            // Blank IDs are ignored silently, without any message.
            if (_view == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(attaId)) return;
            // The ID goes through ToFilterValue, so 1001 yields FID=1001 while a text ID is
            // quoted.
            var attaFilter = OQLFilter.CreateHeadEntityFilter(string.Format("FID={0}", ToFilterValue(attaId)));
            var attaDynObjs = BusinessDataServiceHelper.Load(_view.Context, "BOS_Attachment", null, attaFilter);
            // Only the first loaded record is used; an unmatched ID shows a message naming it
            // instead of throwing.
            var firstAttaDynObj = attaDynObjs.FirstOrDefault();
            if (firstAttaDynObj == null)
            {
                _view.ShowMessage(string.Format(ResManager.LoadKDString("内码为“{0}”的附件数据不存在，请检查参数传递是否有误。", "00215289000016910", SubSystemType.BOS, new object[0]), attaId));
            }
            else
            {
                DownLoadAttachment(firstAttaDynObj);
            }
       }

        /// <summary>
        /// 附件下载
        /// </summary>
        /// <param name="attachInfo">附件动态对象</param>
        public void DownLoadAttachment(DynamicObject attachInfo)
        {
            // Wraps the record in AttachmentBase so every overload shares one permission and
            // storage check.
            DownLoadAttachment(new AttachmentBase(attachInfo));
        }

        /// <summary>
        /// 附件下载
        /// </summary>
        /// <param name="attachInfo">附件对象</param>
        public void DownLoadAttachment(AttachmentBase attachInfo)
        {
            if (_view == null || attachInfo == null)
                return;

            // Permission is checked before storage, so a forbidden attachment never reaches either
            // download path.
            if (!attachInfo.AllowDownLoad)
            {
                _view.ShowMessage(ResManager.LoadKDString("该附件不允许下载。", "002011000006618", SubSystemType.BOS, new object[0]));
                return;
            }

            var fileStorage = attachInfo.FileStorage;
            // Storage flag "0" means the bytes live in the attachment record itself; any other
            // value is treated as a file-server file.
            if (fileStorage.Equals("0"))
            {
                DownloadFileFromDatabase(attachInfo);
            }
            else
            {
                DownloadFileFromFileServer(attachInfo);
            }
        }

        /// <summary>
        /// 从数据库中下载文件
        /// </summary>
        /// <param name="dyn">附件参数列表</param>
        private void DownloadFileFromDatabase(AttachmentBase dyn)
        {
            // Database-storage path: validates name and content, copies the bytes into a fresh
            // temp file, then hands the client a URL to that physical path. A missing name or
            // missing content shows a message and stops before any file is created.
            var sourFileName = dyn.FileName;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sourFileName))
            {
                _view.ShowMessage(string.Format(ResManager.LoadKDString("内码为“{0}”的附件，附件名称为空，请检查参数传递是否有误。", "00215289000016912", SubSystemType.BOS, new object[0]), dyn.Id));
                return;
            }

            var fileBytes = dyn.FileContent as byte[];
            if (fileBytes == null)
            {
                _view.ShowMessage(string.Format(ResManager.LoadKDString("内码为“{0}”的附件，附件数据为空，请检查参数传递是否有误。", "00215289000016913", SubSystemType.BOS, new object[0]), dyn.Id));
                return;
            }
            // A new GUID folder per download lets the file keep its own name, after
            // PathUtils.GetValidFileName cleaning, without clashing with other downloads.
            var tempFolderPath = Path.Combine(_temppath, Guid.NewGuid().ToString());
            Directory.CreateDirectory(tempFolderPath);
            var tempFilePath = Path.Combine(tempFolderPath, PathUtils.GetValidFileName(sourFileName));

            // Removing a leftover file first lets FileMode.CreateNew below succeed; CreateNew
            // throws if the file already exists.
            if (File.Exists(tempFilePath))
            {
                File.Delete(tempFilePath);
            }
            using (var fs = new FileStream(tempFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite))
            {
                using (var bw = new BinaryWriter(fs))
                {
                    bw.Write(fileBytes);
                }
            }

            // The physical-path URL carries withWatermark=1 as an extra parameter.
            var downloadUrl = FileServerHelper.GetDownloadUrl(_view.Context, DownloadIdType.PhysicalPath, tempFilePath,
                new Dictionary<string, object> { { "withWatermark", "1" } });

            //客户端-》另存为
            if (_view.Context.ClientType == ClientType.Client && !SystemParameterServiceHelper.IsWpfDownloadByBrowser(_view.Context))
            {
                // Desktop clients that do not route downloads through a browser get a save-as
                // action; the name is encoded as UTF-8 and then Base64, so the original name,
                // including spaces or non-ASCII text, travels as a Base64 string.
                var fileName = dyn.FileName;
                fileName = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(fileName));
                _view.AddAction("UrlFileSaveAs", string.Format("{0}&filename={1}", downloadUrl, fileName));
            }
            else if (KDConfiguration.Current.AutomationTest)
            {
                // Automation-test mode opens a download form holding a link instead of starting
                // the download directly.
                ShowFileDownLoadWindow(downloadUrl, dyn.FileName, HttpContext.Current.Request);
            }
            else
            {
                // All other clients open the URL directly.
                ViewCommonAction.ShowWebURL(_view, downloadUrl);
            }

            // The operation log is written as soon as the URL is issued, not after the client
            // finishes downloading.
            WriteLogForDownloadFile(dyn);
        }

        /// <summary>
        /// 从文件服务器下载文件
        /// </summary>
        /// <param name="dyn">附件参数列表</param>
        private void DownloadFileFromFileServer(AttachmentBase dyn)
        {
            // File-server path: needs the stored FileId; a blank one shows a message and nothing
            // is requested.
            var uniqueId = dyn.FileId; //文件服务器的fileid
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(uniqueId))
            {
                _view.ShowMessage(string.Format(ResManager.LoadKDString("内码为“{0}”的附件，附件编码为空，请检查参数传递是否有误。", "00215289000016915", SubSystemType.BOS, new object[0]), dyn.Id));
                return;
            }
            var param = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // When operation logging is on, the log details go into the URL as JSON under
            // detailedInfo; this path itself makes no WriteLog call.
            var logInfo = GetLogInfo(dyn);
            if (logInfo != null)
            {
                param["detailedInfo"] = JsonUtil.SerializeWithOutNull(logInfo);
            }
            param["filename"] = dyn.FileName;
            //文件编码不=文件名（用于浏览器下载，获取传递文件名，比如有些字符浏览器不能传递值等）
            var downloadUrl = FileServerHelper.GetDownloadUrl(_view.Context, DownloadIdType.FileId, uniqueId, param);
            //客户端-》另存为
            if (_view.Context.ClientType == ClientType.Client && !SystemParameterServiceHelper.IsWpfDownloadByBrowser(_view.Context))
            {
                // Same three delivery branches as the database path, applied to the file-server
                // URL.
                var fileName = dyn.FileName;
                fileName = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(fileName));
                _view.AddAction("UrlFileSaveAs", string.Format("{0}&filename={1}", downloadUrl, fileName));
            }
            else if (KDConfiguration.Current.AutomationTest)
            {
                ShowFileDownLoadWindow(downloadUrl, dyn.FileName, HttpContext.Current.Request);
            }
            else
            {
                ViewCommonAction.ShowWebURL(_view, downloadUrl);
            }
        }
        #region 批量下载
        /// <summary>
        /// 批量下载,dyn为附件的动态对象
        /// </summary>
        /// <param name="attaDynObjs">附件动态对象列表</param>
        /// <param name="callback">回调函数</param>
        public void DownLoadAttachments(DynamicObject[] attaDynObjs, Action<AsynResult> callback)
        {
            // No view or empty input still invokes the callback, with a fresh AsynResult, so a
            // caller waiting on it is released.
            if (_view == null || ListUtils.IsEmpty(attaDynObjs))
            {
                callback?.Invoke(new AsynResult());
                return;
            }
            // One GUID folder per batch collects the files to be zipped.
            var tempZipDirPath = Path.Combine(_temppath, Guid.NewGuid().ToString());
            Directory.CreateDirectory(tempZipDirPath);
            // Batch state lives in instance fields; it is reset here and then advanced by every
            // per-item step in the queued task.
            _downloadErrorResults = new OperateResultCollection();
            _prepareCount = 0;
            _prepareSum = attaDynObjs.Length;
            _httpRequest = HttpContext.Current.Request;
            // A progress form opens with an empty close handler; the session rate starts at 0 and
            // is set to 100 only when the task completes, with no steps in between.
            ViewUtils.ShowProcessForm(_view, r =>
            {
                //暂无处理
            }, ResManager.LoadKDString("正在下载附件", "002011030035863", SubSystemType.BOS, new object[0]));
            _view.Session["ProcessRateValue"] = 0;

            // Items are processed one after another on the worker; each one, forbidden ones
            // included, advances _prepareCount, and the last one triggers the zip.
            MainWorker.QuequeTask(_view.Context, () =>
            {
                foreach (var dyn in attaDynObjs)
                {
                    if (CheckIsForbidDownload(dyn, tempZipDirPath)) continue;
                    // Only a non-empty FileStorage other than "0" selects the file server; a
                    // record without that property or with a blank value is read from its
                    // Attachment bytes.
                    if (dyn.DynamicObjectType.Properties.ContainsKey("FileStorage") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(dyn["FileStorage"]) && !dyn["FileStorage"].Equals("0"))
                    {
                        DownLoadAttachment(dyn, tempZipDirPath, DownloadFileFromFileServer);
                    }
                    else
                    {
                        DownLoadAttachment(dyn, tempZipDirPath, DownloadFileFromDatabase);
                    }
                }
            }, asynResult =>
            {
                // Completion marks progress as finished, logs an unexpected exception if there is
                // one, then hands the result to the caller's callback.
                _view.Session["ProcessRateValue"] = 100;
                if (!asynResult.Success && asynResult.Exception != null)
                {
                    KDLogger.Error("DownLoadAttachments", "附件下载出错，发生未知异常。", asynResult.Exception);
                }
                callback?.Invoke(asynResult);
            });
        }

        /// <summary>
        /// 批量下载,attaIds为附件id
        /// </summary>
        /// <param name="attaIds">附件ID列表</param>
        /// <param name="callback">回调函数</param>
        public void DownLoadAttachments(object[] attaIds, Action<AsynResult> callback)
        {
            if ((_view == null) || (attaIds == null) || (attaIds.Length <= 0))
            {
                callback?.Invoke(new AsynResult());
                return;
            }
            // IDs become an IN list via ToFilterValue; for example 5, 7 and x'y give FID in
            // (5,7,'x''y').
            var filterStr = string.Format("FID in ({0})", string.Join(",", attaIds.Select(ToFilterValue)));
            var attaFilter = OQLFilter.CreateHeadEntityFilter(filterStr);
            var attaDynObjs1 = BusinessDataServiceHelper.Load(_view.Context, "BOS_Attachment", null, attaFilter);
            DownLoadAttachments(attaDynObjs1, callback);
        }

        /// <summary>
        /// Per-item batch step. The name comes from BatchDownloadFileNameFormat, so an exception
        /// from the formatter lands in the catch. With watermarking enabled and a supported file,
        /// the raw file is fetched to the watermark service's source path, stamped into its target
        /// path and then moved into the batch folder. Otherwise downloadAction writes straight into
        /// the batch folder.
        /// </summary>
        private void DownLoadAttachment(DynamicObject dyn, string tempZipDirPath, Action<string, string, DynamicObject> downloadAction)
        {
            var sourFileName = string.Empty;
            try
            {
                sourFileName = BatchDownloadFileNameFormat(dyn);
                var tempZipFilePath = Path.Combine(tempZipDirPath, sourFileName);
                var watermarkService = new WatermarkService();

                //判断是否需要加水印
                var needAddWatermark = SystemParameterServiceHelper.GetDownloadFileNeedWatermark(_view.Context);
                var guid = Guid.NewGuid().ToString("N");
                // CanAdd is given the destination path, so the decision rests on the final
                // formatted file name.
                if (needAddWatermark && watermarkService.CanAdd(tempZipFilePath))
                {
                    var waterConfig = watermarkService.GetGlobalConfig(_view.Context);
                    var tempDir = watermarkService.GetTempDir();
                    var tempFile = guid + Path.GetFileName(tempZipFilePath);
                    var beforeTempFilePath = watermarkService.GetSourceFilePath(tempDir, tempFile);

                    //下载原始文件
                    downloadAction(sourFileName, beforeTempFilePath, dyn);

                    var afterTempFilePath = watermarkService.GetTargetFilePath(tempDir, tempFile);
                    // The watermark text falls back to the current user name when the global text
                    // is blank; the other settings are copied from the global config as they are.
                    var result = watermarkService.Add(new WatermarkOptions()
                    {
                        InputFilePath = beforeTempFilePath,
                        OutputFilePath = afterTempFilePath,
                        WatermarkText = string.IsNullOrWhiteSpace(waterConfig.WatermarkText) ? _view.Context.UserName : waterConfig.WatermarkText,
                        Angle = waterConfig.Angle,
                        FontSize = waterConfig.Fontsize,
                        Fontfamily = waterConfig.Fontfamily,
                        Opactity = waterConfig.Opacity

                    });

                    // On success the raw file is deleted and the stamped one takes the batch name.
                    if (result.Success)
                    {
                        //删除之前的原始文件
                        FileUtil.TryDelete(beforeTempFilePath);

                        //把转换后的文件移动到原始文件的路径下
                        FileUtil.TryMove(afterTempFilePath, tempZipFilePath);
                    }
                    else
                    {
                        // On failure the error is logged and the unstamped file is still
                        // delivered: it is moved into place if it was fetched, or fetched again
                        // straight into the batch folder if not.
                        dyn.TryGetValue("ID", out object dynModelId);
                        LoggerWithContext.Error(_view.Context, "BOS", $"标识为{dynModelId}的文件添加水印失败，{result.Message}。", null);
                        if (File.Exists(beforeTempFilePath))
                        {
                            FileUtil.TryMove(beforeTempFilePath, tempZipFilePath);
                        }
                        else
                        {
                            downloadAction(sourFileName, tempZipFilePath, dyn);
                        }
                    }
                }
                else
                {
                    downloadAction(sourFileName, tempZipFilePath, dyn);
                }
            }
            catch (Exception exception)
            {
                // Any exception becomes an error entry named after the formatted file name, which
                // stays empty when naming itself failed.
                _downloadErrorResults.Add(new OperateResult()
                {
                    Name = sourFileName,
                    MessageType = MessageType.Normal,
                    SuccessStatus = false,
                    Message = exception.ToString()
                });
                KDLogger.Error("DownLoadAttachment", $"附件“{sourFileName}”下载出错。", exception);
            }
            finally
            {
                // Runs on success and failure alike, so every item counts toward _prepareSum and
                // the zip is still built when some items fail.
                _prepareCount++;
                CheckAndCompresseFile(tempZipDirPath);
            }
        }

        /// <summary>
        /// Writes the record's Attachment bytes. CreateNew throws if the target already exists, and
        /// the caller records that as an error. The log entry is written only after the bytes are
        /// stored.
        /// </summary>
        private void DownloadFileFromDatabase(string sourFileName, string tempZipFilePath, DynamicObject dyn)
        {
            using (var fs = new FileStream(tempZipFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.ReadWrite))
            using (var bw = new BinaryWriter(fs))
            {
                bw.Write((byte[]) dyn["Attachment"]);
            }
            WriteLogForDownloadFile(new AttachmentBase(dyn));

        }
        /// <summary>
        /// Fetches by FileId into the given local path, starting at offset 0. A failed result is
        /// recorded here and the method returns without throwing, so the caller adds no second
        /// entry and no log is written.
        /// </summary>
        private void DownloadFileFromFileServer(string sourFileName, string tempZipFilePath, DynamicObject dyn)
        {
            var downloadService = new UpDownloadService();
            var fileinfo = new TFileInfo()
            {
                FileId = dyn["FileId"].ToString(),
                StartIndex = 0,
                CTX = _view.Context,
                FilePath = tempZipFilePath
            };
            var result = downloadService.DownloadSaveLocal(fileinfo);
            if (!result.Success)
            {
                _downloadErrorResults.Add(new OperateResult()
                {
                    Name = sourFileName,
                    MessageType = MessageType.Normal,
                    SuccessStatus = false,
                    Message = result.Message
                });
                return;
            }
            WriteLogForDownloadFile(new AttachmentBase(dyn));
        }
        
        /// <summary>
        /// Returns true, and finishes the item, when the record forbids download. Download stays
        /// allowed unless IsAllowDownLoad exists, is non-null and parses as a boolean: "False"
        /// forbids it, while "0" fails bool.TryParse and leaves it allowed.
        /// </summary>
        private bool CheckIsForbidDownload(DynamicObject dyn, string tempZipDirPath)
        {
            var isAllowDownload = true;
            if (dyn.DynamicObjectType.Properties.ContainsKey("IsAllowDownLoad"))
            {
                if (dyn["IsAllowDownLoad"] != null)
                {
                    bool parsedAllowDownload;
                    if (bool.TryParse(dyn["IsAllowDownLoad"].ToString(), out parsedAllowDownload))
                    {
                        isAllowDownload = parsedAllowDownload;
                    }
                }
            }
            if (isAllowDownload)
            {
                return false;
            }

            // The error name uses the batch formatter, but falls back to the raw AttachmentName
            // when the formatter throws, for example for a name with no extension.
            string forbidName;
            try
            {
                forbidName = BatchDownloadFileNameFormat(dyn);
            }
            catch (Exception)
            {
                forbidName = Convert.ToString(GetDynamicObjectValue(dyn, "AttachmentName"));
            }
            _downloadErrorResults.Add(new OperateResult()
            {
                Name = forbidName,
                MessageType = MessageType.Message,
                SuccessStatus = false,
                Message = ResManager.LoadKDString("该附件不允许下载。", "002011000006618", SubSystemType.BOS, new object[0])
            });
            // A forbidden item is counted here because the caller skips DownLoadAttachment, which
            // does the counting for all other items.
            _prepareCount++;
            CheckAndCompresseFile(tempZipDirPath);
            return true;
        }

        /// <summary>
        /// Only the call that brings _prepareCount up to _prepareSum does any work. If nothing was
        /// written, only the errors are shown and the folder is removed. Otherwise the files are
        /// zipped under the temp root, the folder is removed, the download is offered, errors are
        /// shown and the view's actions are sent.
        /// </summary>
        private void CheckAndCompresseFile(string tempZipDirPath)
        {
            if (_prepareCount != _prepareSum)
            {
                return;
            }
            var attaDir = new DirectoryInfo(tempZipDirPath);
            // Counts top-level files only; a batch where every item failed or was forbidden offers
            // no zip.
            if (attaDir.GetFiles().Length <= 0)
            {
                if ((_downloadErrorResults.Count > 0))
                {
                    _view.ShowOperateResult(_downloadErrorResults, "BOS_BillBatchTips");
                }
                DeleteDirectory(tempZipDirPath);
                return;
            }
            var zipFileName = $"Attachment_{Guid.NewGuid()}.zip";
            var zipFilePath = Path.Combine(_temppath, zipFileName);
            CreateZipFile(tempZipDirPath, zipFilePath);
            DeleteDirectory(tempZipDirPath);
            ShowZipDownLoadForm(zipFilePath);
            if ((_downloadErrorResults.Count > 0))
            {
                _view.ShowOperateResult(_downloadErrorResults, "BOS_BillBatchTips");
            }
            // Sends the actions queued above, the download and any result dialog, through the
            // view.
            _view.SendDynamicFormAction(_view);
        }

        /// <summary>
        /// Packs every file under sourceDirectory into a new zip. Entry names drop the directory
        /// prefix and leading backslashes, so C:\tmp\g\a.pdf under C:\tmp\g becomes a.pdf. The
        /// finally block finishes and closes the stream even if copying fails.
        /// </summary>
        private void CreateZipFile(string sourceDirectory, string zipFilePath)
        {
            if (!Directory.Exists(sourceDirectory)) return;
            ZipOutputStream outputStream = null;
            try
            {
                outputStream = new ZipOutputStream(File.Create(zipFilePath));
                // Level 0 stores entries without compression.
                outputStream.SetLevel(0);
                const int bufferSize = 4096;
                var buffer = new byte[bufferSize];
                var allFileArray = Directory.GetFiles(sourceDirectory, @"*.*", SearchOption.AllDirectories);
                foreach (var filePath in allFileArray)
                {
                    var sourFilePath = filePath;
                    var allFileEntry = new ZipEntry(filePath.Replace(sourceDirectory, "").TrimStart('\\'));
                    // Each entry gets the time of zipping, not the source file's own time.
                    allFileEntry.DateTime = DateTime.Now;
                    outputStream.PutNextEntry(allFileEntry);
                    using (var fs = File.OpenRead(sourFilePath))
                    {
                        var readLength = 0;
                        // Copies in 4096-byte chunks; the final read of 0 bytes writes nothing and
                        // ends the loop.
                        do
                        {
                            readLength = fs.Read(buffer, 0, buffer.Length);
                            outputStream.Write(buffer, 0, readLength);
                        }
                        while (readLength > 0);
                    }
                }
            }
            finally
            {
                outputStream?.Finish();
                outputStream?.Close();
            }
        }

        /// <summary>
        /// Deletes the subfolders and then the folder itself, each recursively; failures are logged
        /// and swallowed, so cleanup never aborts a download.
        /// </summary>
        private void DeleteDirectory(string path)
        {
            try
            {
                var dir = new DirectoryInfo(path);
                if (dir.Exists)
                {
                    var dirs = dir.GetDirectories();
                    foreach (var subDir in dirs)
                    {
                        subDir.Delete(true);
                    }
                    dir.Delete(true);
                }
            }
            catch (Exception ex)
            {
                KDLogger.Error("BOS-AttachmentDownloadService", "删除临时文件夹失败", ex);
            }

        }
        #endregion
        #endregion

        #region 辅助方法
        /// <summary>
        /// Turns an ID into an OQL literal: numeric text stays bare, so 42 gives 42, while other
        /// text is single-quoted with its quotes doubled, so a'b gives 'a''b'.
        /// </summary>
        private static string ToFilterValue(object id)
        {
            var text = Convert.ToString(id);
            long number;
            if (long.TryParse(text, out number))
            {
                return number.ToString();
            }
            return "'" + (text ?? string.Empty).Replace("'", "''") + "'";
        }

        /// <summary>
        /// Zip counterpart of the single-file branches: the same save-as, automation-test and
        /// direct-URL choices, keyed by the zip's physical path and its file name, using the
        /// request kept in _httpRequest.
        /// </summary>
        private void ShowZipDownLoadForm(string zipfilepath)
        {
            var downloadUrl = FileServerHelper.GetDownloadUrl(_view.Context, DownloadIdType.PhysicalPath, zipfilepath);

            //客户端-》另存为
            if (_view.Context.ClientType == ClientType.Client && !SystemParameterServiceHelper.IsWpfDownloadByBrowser(_view.Context))
            {
                var fileName = Path.GetFileName(zipfilepath);
                fileName = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(fileName));
                _view.AddAction("UrlFileSaveAs", string.Format("{0}&filename={1}", downloadUrl, fileName));
            }
            else if (KDConfiguration.Current.AutomationTest)
            {
                ShowFileDownLoadWindow(downloadUrl, Path.GetFileName(zipfilepath), _httpRequest);
            }
            else
            {
                ViewCommonAction.ShowWebURL(_view, downloadUrl);
            }
        }

        /// <summary>
        /// Default batch name: the base name cleaned by PathUtils.GetValidFileName, then the record
        /// Id, then the extension taken from the last dot. For report.v2.pdf with Id 1001 this
        /// gives report.v2_1001.pdf. A name with no dot, a name whose only dot leads such as .env,
        /// or a missing AttachmentName property throws.
        /// </summary>
        private string FileNameFormat(DynamicObject dyn)
        {
            var filenameWithExt = dyn.DynamicObjectType.Properties.ContainsKey("AttachmentName") ? ObjectUtils.GetString(dyn["AttachmentName"]) : string.Empty;
            var dot = filenameWithExt.LastIndexOf(".", StringComparison.Ordinal);
            if (dot <= 0)
                throw new KDException("BOS",
                    string.Format(
                        ResManager.LoadKDString("内码为“{0}”的附件，附件名称格式有误，AttachmentName：{1}", "00215289000016914",
                            SubSystemType.BOS, new object[0]), dyn["Id"], filenameWithExt));
            var filename = filenameWithExt.Substring(0, dot);
            filename = PathUtils.GetValidFileName(filename);
            var extension = filenameWithExt.Substring(dot, filenameWithExt.Length - dot);
            return $"{filename}_{dyn["Id"]}{extension}";//文件名称+附件内码+后缀
        }

        /// <summary>
        /// Writes one success log per download, and only when GetLogInfo allows it. The object type
        /// and subsystem come from the current view's form, while the form name and bill number in
        /// the description come from the real bill view.
        /// </summary>
        private void WriteLogForDownloadFile(AttachmentBase dynObj)
        {
            var logInfo = GetLogInfo(dynObj);
            if (logInfo == null)
            {
                return;
            }
            var form = _view.BillBusinessInfo.GetForm();
            var logObj = new LogObject
            {
                Environment = OperatingEnvironment.Web,
                OperateName = ResManager.LoadKDString("下载", "00215289030039642", SubSystemType.BOS, new object[0]),
                ObjectTypeId = form.Id,
                SubSystemId = form.SubsysId,
                Description = string.Format(ResManager.LoadKDString
                                                ("附件下载成功！业务对象名称：{0}，业务对象编码：{1}，打开状态：{2}，AttachmentId：{3}，FileId：{4}，附件名：{5}，附件大小：{6}KB。",
                                                 "00215289030052042", SubSystemType.BOS, new object[0]),
                                            logInfo["formName"], logInfo["billNo"], logInfo["status"], dynObj.Id,
                                            dynObj.FileId, dynObj.FileName, dynObj.FileSize)
            };
            LogServiceHelper.WriteLog(_view.Context, logObj);
        }

        /// <summary>
        /// Returns null unless both the current view's form and the real bill view's form have
        /// WriteOperateLog turned on; otherwise it supplies the form name, bill number and open
        /// status for the log text.
        /// </summary>
        private Dictionary<string, string> GetLogInfo(AttachmentBase dynObj)
        {
            if (_view.BillBusinessInfo == null)
            {
                return null;
            }
            var form = _view.BillBusinessInfo.GetForm();
            if (form == null || form.WriteOperateLog == 0)
            {
                return null;
            }
            var realBillView = GetRealBillView(_view);
            if (realBillView.BillBusinessInfo == null)
            {
                return null;
            }
            var form2 = realBillView.BillBusinessInfo.GetForm();
            if (form2 == null || form2.WriteOperateLog == 0)
            {
                return null;
            }
            return new Dictionary<string, string>
            {
                {
                    "formName",
                    form2.Name
                },
                {
                    "billNo",
                    GetBillNo(realBillView, dynObj)
                },
                {
                    "status",
                    GetOpenStatusStr(realBillView)
                }
            };
        }

        /// <summary>
        /// An attachment form opened from a parent bill reports on that parent; any other view
        /// reports on itself.
        /// </summary>
        private IDynamicFormView GetRealBillView(IDynamicFormView view)
        {
            if (view.BillBusinessInfo.GetForm().Id.EqualsIgnoreCase("BOS_Attachment") && view.ParentFormView != null)
            {
                return view.ParentFormView;
            }
            return view;
        }

        /// <summary>
        /// Reads the bill number from the view's model through its bill-number field. Any exception
        /// there is ignored and, like an empty value, falls back to the attachment's own BillNo.
        /// </summary>
        private string GetBillNo(IDynamicFormView view, AttachmentBase dynObj)
        {
            var billno = string.Empty;
            try
            {
                var billnoField = view.BillBusinessInfo.GetBillNoField();
                if (billnoField != null)
                {
                    billno = ObjectUtils.GetString(view.Model.GetValue(billnoField.Key));
                }
            }
            catch { }
            if (string.IsNullOrEmpty(billno))
            {
                billno = dynObj.BillNo;
            }
            return billno;
        }

        /// <summary>
        /// A view opened as a list with status 0 reports "List"; every other case gives the numeric
        /// status as text.
        /// </summary>
        private string GetOpenStatusStr(IDynamicFormView view)
        {
            return view.OpenParameter.Status == 0 && view.OpenParameter is ListOpenParameter ?
                 "List" :
                 view.OpenParameter.Status.ToString();
        }

        /// <summary>
        /// A null record gives null; a missing key gives whatever TryGetValue leaves in value.
        /// </summary>
        private object GetDynamicObjectValue(DynamicObject dynObj, string key)
        {
            if (dynObj == null)
            {
                return null;
            }
            dynObj.TryGetValue(key, out var value);
            return value;
        }

        /// <summary>
        /// Builds an absolute link from the outer site address, the download URL and the
        /// Base64-encoded name, then opens the file-download form with it as url and the plain name
        /// as linktext.
        /// </summary>
        private void ShowFileDownLoadWindow(string downloadUrl, string fileName, HttpRequest request)
        {
            var ip = FileServerHelper.GetAppSiteOuterNetUrl(_view.Context, request);
            var url = $"{ip}{downloadUrl}&filename={Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(fileName))}";
            var showParam = new DynamicFormShowParameter
            {
                FormId = "BOS_FileDownLoad"
            };
            showParam.CustomParams.Add("url", url);
            showParam.CustomParams.Add("linktext", fileName);
            _view.ShowForm(showParam);
        }

        /// <summary>
        /// 获取附件上传的文件服务器内临时文件的路径
        /// </summary>
        /// <param name="fileValues"></param>
        /// <returns></returns>
        public string GetFileUpdateFilePath(JSONArray fileValues)
        {
            // Packs posted file contents into a temp path: one entry becomes a single temp file,
            // while several become a zip under the temp root. An empty array shows an error and
            // returns an empty string.
            if (fileValues == null || fileValues.Count <= 0)
            {
                _view.ShowErrMessage(ResManager.LoadKDString("文件内容为空", "002130000003954", SubSystemType.BOS, new object[0]));
                return string.Empty;
            }
            var tempPath = HttpContext.Current.Server.MapPath(KeyConst.TEMPFILEPATH);
            if (!Directory.Exists(tempPath))
                Directory.CreateDirectory(tempPath);
            var tempFolderPath = Path.Combine(tempPath, Guid.NewGuid().ToString());
            if (!Directory.Exists(tempFolderPath))
                Directory.CreateDirectory(tempFolderPath);
            if (fileValues.Count == 1 && fileValues[0] != null)
            {
                var info = (JSONObject)fileValues[0];
                var fileName = ObjectUtils.GetString(info.Get("ServerFileName"));
                // A first space at index 36 marks a prefix to drop, and the name is kept from
                // index 37 onward; with no space, or a first space elsewhere, the whole name is
                // kept.
                var index = fileName.IndexOf(" ", StringComparison.OrdinalIgnoreCase);
                index = index == 36 ? index + 1 : 0;
                var oldName = fileName.Substring(index);
                var tempFilePath = Path.Combine(tempFolderPath, PathUtils.GetValidFileName(oldName));
                // An existing file at that path is returned as it is, without rewriting its
                // contents.
                if (File.Exists(tempFilePath)) return tempFilePath;
                var fileContent = (byte[])info.Get("FileContent");
                if (fileContent == null)
                {
                    _view.ShowErrMessage(ResManager.LoadKDString("文件内容为空", "002130000003954", SubSystemType.BOS, new object[0]));
                    return string.Empty;
                }
                using (var fs = new FileStream(tempFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                {
                    using (var bw = new BinaryWriter(fs))
                    {
                        bw.Write(fileContent);
                    }
                }
                return tempFilePath;
            }
            // With several entries, each one is written through WriteFile, possibly watermarked,
            // skipping entries without content and later entries whose cleaned name already
            // exists; the folder is then zipped and removed.
            var zipFileName = $"Attachment_{Guid.NewGuid()}.zip";
            var zipFilePath = Path.Combine(tempPath, zipFileName);
            for (var i = 0; i < fileValues.Count; i++)
            {
                var info = (JSONObject)fileValues[i];
                var sourFileName = ObjectUtils.GetString(info.Get("ServerFileName"));
                var tempZipFilePath = Path.Combine(tempFolderPath, PathUtils.GetValidFileName(sourFileName));
                if (File.Exists(tempZipFilePath)) continue;
                var fileContent = (byte[])info.Get("FileContent");
                if (fileContent != null)
                {
                    WriteFile(tempZipFilePath, fileContent);
                }
            }
            CreateZipFile(tempFolderPath, zipFilePath);
            DeleteDirectory(tempFolderPath);
            return zipFilePath;
        }

        /// <summary>
        /// Writes one file, stamping it with the global watermark when the download watermark
        /// setting is on and the file is supported. On watermark failure the unstamped copy is
        /// moved into place, or the bytes are written directly if that copy is missing.
        /// FileMode.Create overwrites any existing file.
        /// </summary>
        private void WriteFile(string filePath, byte[] fileContent)
        {
            var watermarkService = new WatermarkService();
            if (SystemParameterServiceHelper.GetDownloadFileNeedWatermark(_view.Context) && watermarkService.CanAdd(filePath))
            {
                var waterConfig = watermarkService.GetGlobalConfig(_view.Context);
                var tempDir = watermarkService.GetTempDir();
                var tempFile = Guid.NewGuid().ToString("N") + Path.GetFileName(filePath);
                var beforeTempFilePath = watermarkService.GetSourceFilePath(tempDir, tempFile);
                using (var fs = new FileStream(beforeTempFilePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                using (var bw = new BinaryWriter(fs))
                {
                    bw.Write(fileContent);
                }
                var afterTempFilePath = watermarkService.GetTargetFilePath(tempDir, tempFile);
                var result = watermarkService.Add(new WatermarkOptions()
                {
                    InputFilePath = beforeTempFilePath,
                    OutputFilePath = afterTempFilePath,
                    WatermarkText = string.IsNullOrWhiteSpace(waterConfig.WatermarkText) ? _view.Context.UserName : waterConfig.WatermarkText,
                    Angle = waterConfig.Angle,
                    FontSize = waterConfig.Fontsize,
                    Fontfamily = waterConfig.Fontfamily,
                    Opactity = waterConfig.Opacity

                });

                if (result.Success)
                {
                    //删除之前的原始文件
                    FileUtil.TryDelete(beforeTempFilePath);

                    //把转换后的文件移动到原始文件的路径下
                    FileUtil.TryMove(afterTempFilePath, filePath);
                }
                else
                {
                    if (File.Exists(beforeTempFilePath))
                    {
                        FileUtil.TryMove(beforeTempFilePath, filePath);
                        return;
                    }
                    using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    using (var bw = new BinaryWriter(fs))
                    {
                        bw.Write(fileContent);
                    }
                }
            }
            else
            {
                using (var fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                using (var bw = new BinaryWriter(fs))
                {
                    bw.Write(fileContent);
                }
            }
        }
        #endregion
    }
}
