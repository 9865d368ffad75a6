/*
 * Acts as the application-side client of a remote IIS-hosted file service. Each operation packs
 * its parameters into a JSON web token, calls FileServiceHandler.ashx (or Download.aspx) on a
 * chosen server, and turns the JSON reply into a typed result through ResultConverter. Uploads and
 * online-file mapping go to the server the manage object picks for uploads. Downloads, deletes and
 * preview generation go to the server recorded in KDFile.FileServerId. Online preview first
 * downloads a converted copy into a local temporary folder, then writes it into the current HTTP
 * response or redirects the browser to a viewer page. The connection check merges a TCP port
 * probe, a test call and the server's own check into one result list.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Net;
using System.Web.SessionState;
using System.Collections.Generic;
using System.ServiceModel.Web;
using System.Transactions;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Utils;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Http;
using Kingdee.BOS.Log;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.ServiceHelper.FileServer;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using SelectorItemInfo = Kingdee.BOS.Core.Metadata.SelectorItemInfo;
using Kingdee.BOS.App.HttpHandler;
using System.Net.Sockets;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.FileServer;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.FileServer.ProxyService
{
    /// <summary>
    /// IISFileServer文件服务代理
    /// </summary>
    public class IISFileServerHandlerProxy : FileServerProxy<IISFileServerManage, IISFileServer>
    {
        /// <summary>
        /// 上传文件位分片大小
        /// </summary>
        private readonly long _uploadSize = 1048576;

        /// <summary>
        /// 超时时间
        /// </summary>
        private readonly int _timeOut = 5 * 60 * 1000;

        /// <summary>
        /// Downloads the preview image bytes from the server that stores the file, chosen by
        /// file.FileServerId. The file id and database id travel only inside the tk token. Nothing
        /// here catches errors, so any network or HTTP failure from WebClient propagates to the
        /// caller.
        /// </summary>
        public override byte[] ImagePreview(TFileInfo tFile, KDFile file)
        {
            // 生成加密[tk]
            Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            encodeDict["fileid"] = tFile.FileId;
            encodeDict["dbid"] = tFile.CTX.DBId;
            // The dictionary is the only carrier of request parameters; the URL itself holds just
            // the method name and the encoded tk value.
            string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
            string url = string.Format("{0}FileServiceHandler.ashx?method=ImagePreview&tk={1}", GetFileServerUrlById(file.FileServerId), jsonWebToen);

            using (WebClient myWebClient = new WebClient())
            {
                myWebClient.Encoding = Encoding.UTF8;
                // DownloadData returns the raw response bytes. The UTF8 Encoding setting only
                // affects WebClient's string-based calls, so it does not change these bytes.
                return myWebClient.DownloadData(url);
            }
        }
        /// <summary>
        /// Fetches the whole file in one request from Download.aspx. Unlike the handler calls,
        /// fileId, dbId and nail are sent as plain query parameters instead of inside a token.
        /// Errors are not caught here.
        /// </summary>
        public override byte[] GetFileData(TFileInfo tFile, KDFile file)
        {
            // 构造URL
            string url = string.Format("Download.aspx?fileId={0}&dbId={1}&nail={2}", tFile.FileId, tFile.CTX.DBId, tFile.Nail);
            // The server base URL is joined by plain concatenation, so GetFileUrl must already end
            // with the path separator. The same holds for every FileServiceHandler.ashx URL built
            // in this class.
            string fullUrl = GetFileServerUrlById(file.FileServerId) + url;
            using (WebClient myWebClient = new WebClient())
            {
                myWebClient.Encoding = Encoding.UTF8;
                return myWebClient.DownloadData(fullUrl);
            }
        }

        /// <summary>
        /// 文件上传
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public override FileUploadResult Upload(TFileInfo tFile)
        {
            // The target server is the one the manage object picks for new uploads, not any server
            // stored on the file. UploadAPI set on the next line becomes the method name in the
            // request URL built by UploadToIISFileServer.
            var fileServer = GetFileServerManage().GetUploadFileServer();
            tFile.UploadAPI = Kingdee.BOS.FileServer.Core.Object.Enum.UploadAPIType.Upload;
            return UploadToIISFileServer(tFile, fileServer);
        }

        #region DeleteOnly 删除文件
        public override DeleteResult DeleteOnly(Context ctx, KDFile kFile)
        {
            // A fresh result is created before the try, so the catch block has an object to mark
            // as failed even when the request never completes.
            DeleteResult result = new DeleteResult();
            string json = string.Empty;
            try
            {
                // 生成加密[tk]
                Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                // DeleteOnly identifies the stored content by its location and swf location rather
                // than by file id. The request goes to the server recorded on kFile.
                encodeDict["dbId"] = ctx.DBId;
                encodeDict["location"] = kFile.Location;
                encodeDict["swflocation"] = kFile.swflocation;
                string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                string url = string.Format("{0}FileServiceHandler.ashx?method=DeleteOnly&tk={1}", GetFileServerUrlById(kFile.FileServerId), jsonWebToen);
                Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                header["Accept-Encoding"] = "gzip";
                // The POST body is empty because every parameter rides in tk. HttpUtil waits up to
                // _timeOut, which is 5 * 60 * 1000 = 300000 ms, five minutes.
                json = HttpUtil.Post(url, header, _timeOut, "");
                // json is declared outside the try so the catch can log the raw reply when parsing
                // or conversion fails. If the POST itself threw, it is still the empty string.
                JSONObject jsonObj = JSONObject.Parse(json);
                result = ResultConverter.ConvertJSON2DeleteResult(jsonObj);
            }
            catch (Exception ex)
            {
                // No exception leaves this method. The failure is logged with whatever reply text
                // arrived and is returned as Success = false carrying the exception message.
                LoggerWithContext.Error(ctx, "BOS", string.Format("DeleteOnly Error,json:{0}", json), ex);
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }
        #endregion
        /// <summary>
        /// Asks the file's recorded server to delete the transfer record for the file. Only the
        /// file id (under the key "fId") and the database id are sent. Errors are folded into the
        /// returned result in the same way as DeleteOnly.
        /// </summary>
        public override DeleteResult DeleteTransferRecord(TFileInfo tFile, KDFile kFile)
        {
            DeleteResult result = new DeleteResult();
            string json = string.Empty;
            try
            {
                // 生成加密[tk]
                Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                encodeDict["fId"] = tFile.FileId;
                encodeDict["dbId"] = tFile.CTX.DBId;
                string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                string url = string.Format("{0}FileServiceHandler.ashx?method=DeleteTransferRecord&tk={1}", GetFileServerUrlById(kFile.FileServerId), jsonWebToen);
                Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                header["Accept-Encoding"] = "gzip";
                json = HttpUtil.Post(url, header, _timeOut, "");
                JSONObject jsonObj = JSONObject.Parse(json);
                result = ResultConverter.ConvertJSON2DeleteResult(jsonObj);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(tFile.CTX, "BOS", string.Format("DeleteTransferRecord Error,json:{0}", json), ex);
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 文件上传
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public override FileUploadOnlyResult UploadOnly(TFileInfo tFile)
        {
            // Sends the local file at tFile.FilePath to the current upload server in chunks of
            // _uploadSize bytes, with one POST per chunk. The method returns the converted reply
            // of the last chunk sent. The loop stops as soon as a chunk reply reports Success =
            // false.
            FileUploadOnlyResult result = new FileUploadOnlyResult();
            tFile.UploadAPI = Kingdee.BOS.FileServer.Core.Object.Enum.UploadAPIType.UploadOnly;
            // A new file id is reserved in the database before the file is opened. The placeholder
            // row is therefore inserted even when the file is empty or cannot be opened.
            string fileId = GenerateFileId(tFile.CTX);
            string filename = Path.GetFileName(tFile.FilePath);
            // isSwfFile is true for a ".swf" extension in any letter case, or when the preview
            // service type is ThirdParty. The same value is sent with every chunk.
            bool isSwfFile = StringUtils.EqualsIgnoreCase(Path.GetExtension(tFile.FilePath), ".swf") || tFile.ViewServiceType == Kingdee.BOS.Core.Enums.BOSEnums.FilePreviewServiceType.ThirdParty;

            // The FileStream is opened outside the try, so a missing or locked file throws out of
            // this method instead of producing a failed result. FileShare.ReadWrite allows reading
            // while other handles keep the file open for writing.
            using (FileStream fs = new FileStream(tFile.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                string json = string.Empty;
                try
                {
                    // For an empty file no request is sent. The method returns the result object
                    // as FileUploadOnlyResult's constructor left it.
                    if (fs.Length <= 0)
                        return result;
                    byte[] buffer;
                    do
                    {
                        // A fresh full-size buffer is allocated for each chunk. The bytes actually
                        // read are then copied into an exact-size array, so a short final chunk is
                        // sent without trailing zeros.
                        buffer = new byte[_uploadSize];
                        var size = (int)fs.Read(buffer, 0, buffer.Length);
                        if (size == 0)
                            break;
                        var upload = new byte[size];
                        Array.Copy(buffer, upload, size);
                        // Worked example for a 2,621,440-byte file: chunks of 1048576, 1048576 and
                        // 524288 bytes, and the third is last because it is short. For a file of
                        // exactly 2,097,152 bytes, the second chunk is full size but Position
                        // equals Length, so it is marked last and no empty third request is made.
                        bool isLast = size != _uploadSize || fs.Position == fs.Length;

                        Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                        encodeDict["dbId"] = tFile.CTX.DBId;
                        // Only the first chunk carries the locally generated id. After each reply,
                        // fileId is replaced by the id the server returned, so later chunks name
                        // the file the server is building.
                        encodeDict["newFileId"] = fileId;
                        // oldFileId forwards the caller's tFile.FileId unchanged with every chunk,
                        // alongside the new id.
                        encodeDict["oldFileId"] = tFile.FileId;
                        encodeDict["filename"] = filename;
                        encodeDict["last"] = isLast;
                        encodeDict["isSwfFile"] = isSwfFile;
                        string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                        // The method name comes from UploadAPI, which was set to UploadOnly above.
                        // The target is GetFileServiceServerUrl, the current upload server, not a
                        // server recorded for the file.
                        string url = string.Format("{0}FileServiceHandler.ashx?method={1}&tk={2}", GetFileServiceServerUrl(), tFile.UploadAPI, jsonWebToen);

                        Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        header["Accept-Encoding"] = "gzip";
                        header["CompressType"] = "gzip";

                        // The chunk bytes form the request body. The response bytes are decoded as
                        // UTF-8 JSON and converted into the result that drives the loop condition.
                        byte[] resultBytes = HttpUtil.PostFile(url, header, _timeOut, upload, true);
                        json = Encoding.UTF8.GetString(resultBytes);
                        JSONObject jsonObj = JSONObject.Parse(json);
                        result = ResultConverter.ConvertJSON2FileUploadOnlyResult(jsonObj);

                        // If the server returns a different id, every following chunk is sent
                        // under that id instead of the generated one.
                        fileId = result.FileId;
                    }
                    while (result.Success && !isLast);
                }
                catch (Exception ex)
                {
                    // Errors are logged here, and the result is marked as failed with the
                    // exception message.
                    LoggerWithContext.Error(tFile.CTX, "BOS", string.Format("UploadOnly Error,json:{0}", json), ex);
                    result.Success = false;
                    result.Message = ex.Message;
                }
            }
            // On a failure part-way through, chunks the server already accepted are not undone
            // here; the caller receives only the failed result.
            return result;
        }

        /// <summary>
        /// CheckFileConvertError runs before any preview work. After that, the first matching check
        /// wins, in this order: pdf, txt, picture, picture-as-text. Anything that matches none of
        /// these takes the swf path, so the order decides the outcome when a file satisfies more
        /// than one check.
        /// </summary>
        public override void OnLinePreview(TFileInfo tFile, KDFile kFile)
        {
            CheckFileConvertError(kFile);
            if (this.IsPdfPreview(kFile))
            {
                this.OnLinePreviewPdf(tFile, kFile);
            }
            else if (this.IsTxtPreview(kFile))
            {
                this.OnLinePreviewTxt(tFile, kFile);
            }
            else if (this.IsPicturePreview(kFile))
            {
                this.OnLinePreviewPicture(tFile, kFile);
            }
            else if (this.IsPicturePreviewTxt(kFile))
            {
                this.OnLinePreviewPictureTxt(tFile, kFile);
            }
            else
            {
                this.OnLinePreviewSwf(tFile, kFile);
            }
        }

        /// <summary>
        /// Downloads the converted picture into the preview temp folder through UpDownloadService
        /// and streams it back as image/png in the current response. A failed download throws
        /// KDException with the service's message.
        /// </summary>
        private void OnLinePreviewPicture(TFileInfo tFile, KDFile kFile)
        {
            string tmpDirPath = this.GetPreviewFileDirPath();
            // 图片附件类型同一页签支持切换，合并转换不能按照缓存进行判断，所以增加页码参数
            string fileName = string.Format("{0}_{1}_{2}.png", kFile.ID, tFile.Ticks, tFile.FileIndex);
            // tFile.FilePath is overwritten with the temp path: the download service writes to it
            // and the response then reads from it. The caller's original FilePath value is lost.
            tFile.FilePath = Path.Combine(tmpDirPath, fileName);

            var result = new UpDownloadService().DownloadPictureFileSaveLocal(tFile);
            if (result.Success)
            {
                HttpContext.Current.Response.ContentType = "image/png";
                HttpContext.Current.Response.WriteFile(tFile.FilePath);
                return;
            }
            throw new KDException("OnLinePreview", result.Message);
        }

        /// <summary>
        /// Downloads the PDF preview into the temp folder, then redirects the browser to the site's
        /// PDF viewer page. The viewer's file parameter is the temp file's encoded download URL.
        /// "&amp;isprint=1" is appended when tFile.IsPrint is set.
        /// </summary>
        private void OnLinePreviewPdf(TFileInfo tFile, KDFile kFile)
        {
            string tmpDirPath = this.GetPreviewFileDirPath();
            string fileName = string.Format("{0}_{1}.pdf", kFile.ID, tFile.Ticks);
            tFile.FilePath = Path.Combine(tmpDirPath, fileName);

            var result = new UpDownloadService().DownloadPreviewFileSaveLocal(tFile);
            if (result.Success)
            {
                // baseUrl is the application site's outer-network address, taken from the context
                // and the current request. It serves both as the viewer page's root and as the
                // prefix of the temp file URL.
                string baseUrl = FileServerHelper.GetAppSiteOuterNetUrl(tFile.CTX, (HttpContext.Current.Request));
                // 预览地址
                string tmpPath = GetPreviewTempFileUrlPath(tFile, baseUrl);
                string url = string.Format("{0}FileUpLoadServices/pdf.js/web/viewer.html?file={1}{2}", baseUrl, tmpPath,
                    tFile.IsPrint ? "&isprint=1" : string.Empty);
                // Redirect is called with endResponse false, so the request is not ended by a
                // ThreadAbortException and the method returns normally after the redirect is set.
                HttpContext.Current.Response.Redirect(url, false);
                return;
            }
            throw new KDException("OnLinePreview", result.Message);
        }

        /// <summary>
        /// Writes the downloaded text preview into the response as text/plain. The file is decoded
        /// with the encoding GetFileEncoding detects, not with a fixed encoding.
        /// </summary>
        private void OnLinePreviewTxt(TFileInfo tFile, KDFile kFile)
        {
            string tmpDirPath = this.GetPreviewFileDirPath();
            string fileName = string.Format("{0}_{1}.txt", kFile.ID, tFile.Ticks);
            tFile.FilePath = Path.Combine(tmpDirPath, fileName);

            var result = new UpDownloadService().DownloadPreviewFileSaveLocal(tFile);
            if (result.Success)
            {
                HttpContext.Current.Response.ContentType = "text/plain";
                var encoding = this.GetFileEncoding(tFile.FilePath);
                var text = File.ReadAllText(tFile.FilePath, encoding);
                HttpContext.Current.Response.Write(text);
                return;
            }
            throw new KDException("OnLinePreview", result.Message);
        }

        /// <summary>
        /// Uses the same picture download as OnLinePreviewPicture but returns the result as text.
        /// The temp name carries FileIndex, as the picture path does.
        /// </summary>
        private void OnLinePreviewPictureTxt(TFileInfo tFile, KDFile kFile)
        {
            string tmpDirPath = this.GetPreviewFileDirPath();
            // 图片附件类型同一页签支持切换，合并转换不能按照缓存进行判断，所以增加页码参数
            string fileName = string.Format("{0}_{1}_{2}.txt", kFile.ID, tFile.Ticks, tFile.FileIndex);
            tFile.FilePath = Path.Combine(tmpDirPath, fileName);

            // 下载文件
            var result = new UpDownloadService().DownloadPictureFileSaveLocal(tFile);
            if (result.Success)
            {
                HttpContext.Current.Response.ContentType = "text/plain";
                var encoding = this.GetFileEncoding(tFile.FilePath);
                var text = File.ReadAllText(tFile.FilePath, encoding);
                HttpContext.Current.Response.Write(text);
                return;
            }
            throw new KDException("OnLinePreview", result.Message);
        }

        private void OnLinePreviewSwf(TFileInfo tFile, KDFile kFile)
        {
            // errorMsg starts as the "preview file missing" message with the file id. It is
            // replaced by a more specific message if regeneration or the second download fails. It
            // is shown only when no temp file exists at the end.
            string errorMsg = string.Format(ResManager.LoadKDString("编码为{0}的预览文件丢失。", "0025332030034838", Kingdee.BOS.Resource.SubSystemType.BOS), tFile.FileId);
            string tmpDirPath = this.GetPreviewFileDirPath();
            string fileName = string.Format("{0}_{1}.swf", kFile.ID, tFile.Ticks);
            tFile.FilePath = Path.Combine(tmpDirPath, fileName);
            var proxy = new UpDownloadService();
            // The result of this first download is ignored. Only whether the temp file now exists
            // on disk decides whether regeneration is attempted.
            proxy.DownloadSwfSaveLocal(tFile);
            // 文件有可能不存在, 如果是通过移动接口过来的, 预览文件可能没生成
            if (!File.Exists(tFile.FilePath))
            {
                // CurGenerateSwfFileIdList serves as an in-progress marker shared across requests
                // and keyed by file id. If another request is regenerating this file's swf, this
                // one throws a "please retry later" KDException instead of starting a second
                // generation.
                if (UpDownloadService.CurGenerateSwfFileIdList.ContainsKey(tFile.FileId))
                    throw new KDException("IISFileServerHandlerProxy.OnLinePreview",
                        string.Format(ResManager.LoadKDString("文件名为“{0}”、编码为“{1}”的文件正在尝试重新生成swf中间预览文件，请稍后重试。", "002011030036185", Kingdee.BOS.Resource.SubSystemType.BOS), kFile.Name, tFile.FileId));
                FileDownloadResult getResult;
                try
                {
                    // The marker is set before generation and removed in the finally block even if
                    // GenerateSwfFile throws, so a failed attempt does not block later retries.
                    // Such an exception is not caught here and propagates after the marker is
                    // cleared.
                    UpDownloadService.CurGenerateSwfFileIdList.AddOrUpdate(tFile.FileId, true, (p, k) => true);
                    // The temporary TFileInfo carries only the id, context and target path into
                    // the service's GenerateSwfFile call.
                    TFileInfo tmpTFileInfo = new TFileInfo
                    {
                        FileId = tFile.FileId,
                        CTX = tFile.CTX,
                        FilePath = tFile.FilePath
                    };
                    // 不同的服务关联的文件生成的Swf内容可能不同。故不使用预览Cache，这里需要按Service生成的Swf进行下载
                    getResult = proxy.GenerateSwfFile(tmpTFileInfo, out kFile);
                }
                finally
                {
                    bool bResult;
                    UpDownloadService.CurGenerateSwfFileIdList.TryRemove(tFile.FileId, out bResult);
                }
                // After a successful regeneration, the swf is downloaded again to the same temp
                // path. A failed re-download supplies the error text instead.
                if (getResult.Success)
                {
                    FileDownloadResult downloadResult = proxy.DownloadSwfSaveLocal(tFile);
                    if (!downloadResult.Success)
                    {
                        errorMsg = downloadResult.Message;
                    }
                }
                else
                {
                    errorMsg = getResult.Message;
                }
            }

            // The final branch depends only on the disk. If the file is there, the browser is
            // redirected to flash-pdf.html with the encoded temp URL. Otherwise the error text is
            // written into the response body, and no exception is thrown.
            if (File.Exists(tFile.FilePath))
            {
                // 获取预览地址(带域名)
                string baseUrl = FileServerHelper.GetAppSiteOuterNetUrl(tFile.CTX, HttpContext.Current.Request);
                // 预览临时文件URL地址
                string tmpFileUrl = GetPreviewTempFileUrlPath(tFile, baseUrl);
                string url = String.Format("{0}FileUpLoadServices/flash-pdf.html?filepath={1}{2}", baseUrl, tmpFileUrl,
                    tFile.IsPrint ? "&isprint=1" : "");
                HttpContext.Current.Response.Redirect(url, false);
            }
            else
            {
                HttpContext.Current.Response.Write(String.Format(ResManager.LoadKDString("在线预览发生错误，错误提示信息：{0}", "0025332030033394", Kingdee.BOS.Resource.SubSystemType.BOS), errorMsg));
            }
        }

        /// <summary>
        /// 创建文件服务器管理对象
        /// </summary>
        /// <param name="objs">服务器信息</param>
        /// <returns>文件服务器管理对象</returns>
        protected override IISFileServerManage CreateManage(DynamicObject[] objs)
        {
            // GetUploadFileServer, used by the upload paths in this class, is called on the
            // IISFileServerManage built here.
            return new IISFileServerManage(objs);
        }

        /// <summary>
        /// 获取文件服务器列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>文件服务器列表</returns>
        protected override DynamicObject[] GetFileServerList(Context ctx)
        {
            // Loads the rows of the BOS_FileServerAdr business object for the context, with no
            // filter condition.
            return BusinessDataServiceHelper.Load(ctx, "BOS_FileServerAdr");
        }

        /// <summary>
        /// Deletes a file by its id on the server recorded on kFile. Failures are logged and
        /// returned as a failed DeleteResult, never thrown.
        /// </summary>
        public override DeleteResult Delete(TFileInfo tFile, KDFile kFile)
        {
            DeleteResult result = new DeleteResult();
            string json = string.Empty;
            try
            {
                // 生成加密[tk]
                Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                encodeDict["fileId"] = tFile.FileId;
                encodeDict["dbId"] = tFile.CTX.DBId;
                string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                string url = string.Format("{0}FileServiceHandler.ashx?method=Delete&tk={1}", GetFileServerUrlById(kFile.FileServerId), jsonWebToen);
                Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                header["Accept-Encoding"] = "gzip";
                json = HttpUtil.Post(url, header, _timeOut, "");
                JSONObject jsonObj = JSONObject.Parse(json);
                result = ResultConverter.ConvertJSON2DeleteResult(jsonObj);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(tFile.CTX, "BOS", string.Format("Delete Error,json:{0}", json), ex);
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        public override FileDownloadResult GetFileByPart(TFileInfo tFile, KDFile file)
        {
            // Uses GetFileCommon's default method name, GetFileByPart, which is the only variant
            // that also sends the Nail value.
            return GetFileCommon(tFile, file);
        }

        public override FileDownloadResult GetSwfFileByPart(TFileInfo tFile, KDFile file)
        {
            // The three wrappers differ only in the handler method name passed to GetFileCommon.
            return GetFileCommon(tFile, file, "GetSwfFileById");
        }

        public override FileDownloadResult GetPreviewFileByPart(TFileInfo tFile, KDFile kFile)
        {
            return GetFileCommon(tFile, kFile, "GetPreviewFileById");
        }

        public override FileDownloadResult GetPictureFileByPart(TFileInfo tFile, KDFile kFile)
        {
            return GetFileCommon(tFile, kFile, "GetPictureFileById");
        }

        /// <summary>
        /// Performs one partial-download request. tFile.StartIndex tells the server where to start,
        /// and the reply is converted into a FileDownloadResult. Exceptions become a failed result
        /// with the exception message.
        /// </summary>
        private FileDownloadResult GetFileCommon(TFileInfo tFile, KDFile file, string methodName = "GetFileByPart")
        {
            FileDownloadResult result = new FileDownloadResult();
            string json = string.Empty;
            try
            {
                string url = string.Empty;
                // 生成加密[tk]
                Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                // The comparison is exact and case-sensitive. The GetFileByPart branch adds nail
                // and never fileIndex. Every other method name gets no nail and adds fileIndex
                // only when tFile.FileIndex has a value.
                if (methodName == "GetFileByPart")
                {
                    encodeDict["fileId"] = tFile.FileId;
                    encodeDict["dbId"] = tFile.CTX.DBId;
                    encodeDict["nail"] = tFile.Nail;
                    encodeDict["startIndex"] = tFile.StartIndex;
                    string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                    url = string.Format("{0}FileServiceHandler.ashx?method=GetFileByPart&tk={1}", GetFileServerUrlById(file.FileServerId), jsonWebToen);
                }
                else
                {
                    encodeDict["fileId"] = tFile.FileId;
                    encodeDict["dbId"] = tFile.CTX.DBId;
                    encodeDict["startIndex"] = tFile.StartIndex;
                    if (tFile.FileIndex.HasValue)
                    {
                        encodeDict["fileIndex"] = tFile.FileIndex.Value;
                    }
                    string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                    // The method name is inserted into the URL exactly as passed, so it must match
                    // an operation the handler accepts.
                    url = string.Format("{0}FileServiceHandler.ashx?method={1}&tk={2}", GetFileServerUrlById(file.FileServerId), methodName, jsonWebToen);
                }

                Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                header["Accept-Encoding"] = "gzip";
                json = HttpUtil.Post(url, header, _timeOut, "");
                JSONObject jsonObj = JSONObject.Parse(json);
                result = ResultConverter.ConvertJSON2FileDownloadResult(jsonObj);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(tFile.CTX, "BOS", string.Format("GetFileCommon Error,json:{0}", json), ex);
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 获取当前文件服务URL
        /// </summary>
        /// <returns></returns>
        public string GetFileServiceServerUrl()
        {
            // The upload server is resolved again on every call. UploadOnly and the three
            // online-mapping methods use it, so they always address that server rather than a
            // file's recorded one.
            IISFileServer fileServer = GetFileServerManage().GetUploadFileServer();
            return fileServer.GetFileUrl();
        }

        private string GetFileServerUrlById(int fileServerId)
        {
            // Resolves the server recorded for a stored file. Downloads, deletes, previews and
            // generation use this lookup.
            IISFileServer fileServer = GetFileServiceConnConfigById(fileServerId);
            return fileServer.GetFileUrl();
        }

        /// <summary>
        /// 创建映射配置文件
        /// </summary>
        /// <param name="tFile"></param>
        public FileServiceResult OnlineFileMapping(TFileInfo tFile)
        {
            // Asks the current upload server to create a mapping for tFile.DirPath, sent as
            // onlineFileDir. Errors are logged and returned as a failed FileServiceResult.
            FileServiceResult result = new FileServiceResult();
            string json = string.Empty;
            try
            {
                Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                encodeDict["dbId"] = tFile.CTX.DBId;
                encodeDict["onlineFileDir"] = tFile.DirPath;
                string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                string url = string.Format("{0}FileServiceHandler.ashx?method=OnlineFileMapping&tk={1}", GetFileServiceServerUrl(), jsonWebToen);
                Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                header["Accept-Encoding"] = "gzip";
                json = HttpUtil.Post(url, header, _timeOut, "");
                JSONObject jsonObj = JSONObject.Parse(json);
                result = ResultConverter.ConvertJSON2FileServiceResult(jsonObj);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(tFile.CTX, "BOS", string.Format("OnlineFileMapping Error,json:{0}", json), ex);
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 取消在线编辑文件映射
        /// </summary>
        /// <returns></returns>
        public FileServiceResult AbortOnlineFileMapping(TFileInfo tFile)
        {
            FileServiceResult result = new FileServiceResult();
            string json = string.Empty;
            try
            {
                Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                // Only the database id is sent, so the request identifies nothing beyond the
                // database on the upload server.
                encodeDict["dbId"] = tFile.CTX.DBId;
                string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                string url = string.Format("{0}FileServiceHandler.ashx?method=AbortOnlineFileMapping&tk={1}", GetFileServiceServerUrl(), jsonWebToen);
                Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                header["Accept-Encoding"] = "gzip";
                json = HttpUtil.Post(url, header, _timeOut, "");
                JSONObject jsonObj = JSONObject.Parse(json);
                result = ResultConverter.ConvertJSON2FileServiceResult(jsonObj);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(tFile.CTX, "BOS", string.Format("AbortOnlineFileMapping Error,json:{0}", json), ex);
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 查询在线编辑文件映射进度
        /// </summary>
        /// <returns></returns>
        public QueryMapInfoResult QueryMappingProgress(TFileInfo tFile)
        {
            // Polls mapping progress on the current upload server using only the database id, and
            // converts the reply into a QueryMapInfoResult.
            QueryMapInfoResult result = new QueryMapInfoResult();
            string json = string.Empty;
            try
            {
                Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                encodeDict["dbId"] = tFile.CTX.DBId;
                string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                string url = string.Format("{0}FileServiceHandler.ashx?method=QueryMappingProgress&tk={1}", GetFileServiceServerUrl(), jsonWebToen);
                Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                header["Accept-Encoding"] = "gzip";
                json = HttpUtil.Post(url, header, _timeOut, "");
                JSONObject jsonObj = JSONObject.Parse(json);
                result = ResultConverter.ConvertJSON2QueryMapInfoResult(jsonObj);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(tFile.CTX, "BOS", string.Format("AbortOnlineFileMapping Error,json:{0}", json), ex);
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 以IISFileServer文件服务器方式
        /// </summary>
        /// <param name="file"></param>
        /// <param name="fileServer"></param>
        /// <returns></returns>
        private FileUploadResult UploadToIISFileServer(TFileInfo file, IISFileServer fileServer)
        {

            // Sends the whole tFile stream in a single request. The Last flag and nail size are
            // forwarded from the caller unchanged, and the method returns the converted reply.
            // Exceptions become a failed FileUploadResult.
            FileUploadResult result = new FileUploadResult();
            string json = string.Empty;
            try
            {
                // 是否开启安全码检查
                var securityValue = SystemParameterServiceHelper.GetParamter(file.CTX, 0, 0, "BOS_PlatformConfig", "IsSecurityCheck", 0);

                // 获取文件上传白名单
                IKDConfigurationService kdConfigurationService = Kingdee.BOS.App.ServiceHelper.GetService<IKDConfigurationService>();
                // The upload whitelist is read from configuration on every call. When it is empty
                // or whitespace, an empty string is sent under uwl; otherwise it passes through
                // GetString().EncodingString() before entering the token.
                string fileUploadWhiteList = kdConfigurationService.GetUploadWhiteList(file.CTX);

                Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                encodeDict["filename"] = file.FileName;
                // A blank or whitespace FileId gets a new id from GenerateFileId, which inserts a
                // placeholder row first. A non-blank id is reused as given.
                encodeDict["fileId"] = string.IsNullOrWhiteSpace(file.FileId) ? GenerateFileId(file.CTX) : file.FileId;
                encodeDict["dbId"] = file.CTX.DBId;
                encodeDict["last"] = file.Last;
                encodeDict["nailsize"] = file.NailSize;
                encodeDict["fileserverId"] = fileServer.Id;
                encodeDict["convertType"] = (int)file.ViewServiceType;
                // The security-check parameter is turned into a bool with Convert.ToBoolean and
                // sent under the key sc.
                encodeDict["sc"] = Convert.ToBoolean(securityValue);
                encodeDict["uwl"] = fileUploadWhiteList.IsNullOrEmptyOrWhiteSpace() ? "" : fileUploadWhiteList.GetString().EncodingString();
                string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                string url = string.Format("{0}FileServiceHandler.ashx?method={1}&tk={2}", fileServer.GetFileUrl(), file.UploadAPI, jsonWebToen);
                Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                header["Accept-Encoding"] = "gzip";
                header["CompressType"] = "gzip";

                // ConvertStreamToByte reads file.Stream from its current position to the end into
                // memory and disposes it. The caller cannot reuse the stream after this call.
                byte[] resultBytes = HttpUtil.PostFile(url, header, _timeOut, ConvertStreamToByte(file.Stream), true);
                json = Encoding.UTF8.GetString(resultBytes);
                JSONObject jsonObj = JSONObject.Parse(json);
                result = ResultConverter.ConvertJSON2Result(jsonObj);
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(file.CTX, "BOS", string.Format("UploadToIISFileServer Error,json:{0}", json), ex);
                result.Success = false;
                result.Message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 转换为字节数
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public static byte[] ConvertStreamToByte(Stream input)
        {
            // Copies the stream in blocks of 4096 bytes until Read returns 0. For example, a
            // 10,000-byte stream is read as 4096, 4096, 1808 and then 0. The finally block
            // disposes the input even when reading throws, so this method owns the stream it is
            // given.
            try
            {
                byte[] buffer = new byte[4096];
                using (MemoryStream stream = new MemoryStream())
                {
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        stream.Write(buffer, 0, read);
                    }
                    return stream.ToArray();
                }
            }
            finally
            {
                //释放流资源
                input.Dispose();
            }
        }

        #region [WebApi]

        public override CheckFileServiceResult CheckFileService(FileServiceConArg arg)
        {
            // 返回是 BOS 定义类型，可直接序列化，暂时这样处理
            CheckFileServiceResult result = new CheckFileServiceResult();
            // This item starts out as a failure. It is returned, with only its name changed, for a
            // wrong argument type. When the server call fails, it is added with a replaced
            // message.
            CheckFileServiceResult.ItemCheckResult connectionCheckResult =
                new CheckFileServiceResult.ItemCheckResult
                {
                    Name = ResManager.LoadKDString("应用服务器访问文件服务器的网络连接检查",
                        "0025468030033368", SubSystemType.BOS),
                    Message =
                        ResManager.LoadKDString("文件服务器连接参数类型传递有误。",
                            "0025332030032727", SubSystemType.BOS),
                    SuccessStatus = false,
                    MessageType = MessageType.Error
                };

            // 如果不是本产品的连接参数 直接返回提示信息
            if (!(arg is FileServerConArg fileServerConArg))
            {
                // For a wrong argument type, a single item is returned and no port probe, test
                // call or server check is made.
                connectionCheckResult.Name = ResManager.LoadKDString("文件服务连接参数检查",
                    "0025332030033364", SubSystemType.BOS);
                result.ItemsCheckResult.Add(connectionCheckResult);
                return result;
            }

            // The port probe and the test call always run before the main check, whatever their
            // outcome.
            CheckFileServiceResult.ItemCheckResult portCheckResult =
                CheckFileServicePort(fileServerConArg);

            CheckFileServiceResult.ItemCheckResult apiCheckResult =
                CheckFileServiceApi(fileServerConArg);

            string port = fileServerConArg.Port.IsNullOrEmptyOrWhiteSpace() ? "" : $":{fileServerConArg.Port}";

            Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // The token carries the database id, the product version from ProductVersionUtils, and
            // the preview service type as an int.
            encodeDict["dbId"] = arg.Context.DBId;
            encodeDict["productversion"] = ProductVersionUtils.GetProductVersion();
            encodeDict["convertType"] = (int)arg.ViewServiceType;
            string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
            // The URL is built entirely from the connection arguments; no stored server record is
            // consulted.
            string url = $"{fileServerConArg.Scheme}://{fileServerConArg.FileServerHost}{port}/{fileServerConArg.VirDir}/FileServiceHandler.ashx?method=CheckFileService&tk={jsonWebToen}";

            Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            header["Accept-Encoding"] = "gzip";

            string json = string.Empty;
            try
            {
                json = HttpUtil.Post(url, header, _timeOut, "");
                JSONObject jsonObj = JSONObject.Parse(json);
                // On success, the result object is replaced by the converted server reply, and the
                // port and API items are then put in front of its items.
                result = ResultConverter.ConvertJSON2CheckFileServiceResult(jsonObj);
            }
            catch (WebException webException)
            {
                // A Timeout status gets the "server is loading resources, retry later" message.
                // Any other WebException status, and any other exception, gets the version and
                // memory check message.
                connectionCheckResult.Message = webException.Status == WebExceptionStatus.Timeout
                    ? ResManager.LoadKDString("由于文件服务器正在加载资源，导致网络连接超时，请稍后重新尝试。",
                    "0025332030033374", SubSystemType.BOS)
                    : ResManager.LoadKDString("连接异常，请检查文件服务器组件是否与应用服务器版本一致，并确认文件服务器内存占用是否小于95%。",
                    "0025332000024346", SubSystemType.BOS);
                result.ItemsCheckResult.Add(connectionCheckResult);
                LoggerWithContext.Error(arg.Context, "BOS", string.Format("应用服务器访问文件服务器的网络连接检查,json:{0}", json), webException);
            }
            catch (Exception exception)
            {
                connectionCheckResult.Message =
                     ResManager.LoadKDString("连接异常，请检查文件服务器组件是否与应用服务器版本一致，并确认文件服务器内存占用是否小于95%。",
                    "0025332000024346", SubSystemType.BOS);
                result.ItemsCheckResult.Add(connectionCheckResult);
                LoggerWithContext.Error(arg.Context, "BOS", string.Format("应用服务器访问文件服务器的网络连接检查,json:{0}", json), exception);
            }

            // InsertRange at index 0 puts the port item first and the API item second. For
            // example, a failed server call yields [port, api, connection error].
            result.ItemsCheckResult.InsertRange(0, new[] { portCheckResult, apiCheckResult });
            return result;
        }

        /// <summary>
        /// Reports success only when a TCP connection to the host and port completes within 2000
        /// ms. A timeout or a connect error marks the item as failed.
        /// </summary>
        private CheckFileServiceResult.ItemCheckResult CheckFileServicePort(FileServerConArg fileServerConArg)
        {
            CheckFileServiceResult.ItemCheckResult portCheckResult = new CheckFileServiceResult.ItemCheckResult
            {
                SuccessStatus = true,
                Name = ResManager.LoadKDString("应用服务器访问文件服务器端口连通性检查",
                    "00231998000032321", SubSystemType.BOS),
                Message = ResManager.LoadKDString("连接正常。",
                    "00231998000032322", SubSystemType.BOS),
                MessageType = MessageType.Normal
            };
            // With a blank Port, the port defaults to 443 when Scheme equals "https" in any case,
            // and to 80 otherwise. For example, Scheme "HTTPS" with Port "" gives 443, and Port
            // "8080" parses to 8080.
            if (!int.TryParse(fileServerConArg.Port, out int port) && fileServerConArg.Port.IsNullOrEmptyOrWhiteSpace())
            {
                port = fileServerConArg.Scheme.EqualsIgnoreCase("https") ? 443 : 80;
            }

            var host = fileServerConArg.FileServerHost;
            var errorMsg = string.Format(ResManager.LoadKDString("文件服务器端口“{0}:{1}”不可访问，请检查文件服务器的网络和防火墙。", "00231998000032325", SubSystemType.BOS), host, port);
            try
            {
                using (var client = new TcpClient())
                {
                    client.ReceiveTimeout = 2000;
                    client.SendTimeout = 2000;

                    // BeginConnect combined with WaitOne(2000) puts an upper limit on how long the
                    // probe waits for a connection.
                    var result = client.BeginConnect(host, port, null, null);

                    //客户端可以选择2秒之内连接到服务器上
                    var success = result.AsyncWaitHandle.WaitOne(2000, true);
                    if (success)
                    {
                        // The wait handle is also signalled when the connect fails. EndConnect
                        // then rethrows the failure, for example a refused connection, and the
                        // catch below appends its message.
                        client.EndConnect(result);
                        return portCheckResult;
                    }
                    else
                    {
                        // On a timeout only the message is set. Disposing the client when the
                        // using block ends abandons the pending attempt.
                        portCheckResult.Message = errorMsg;
                    }
                }
            }
            catch (Exception ex)
            {
                portCheckResult.Message = errorMsg + ex.Message;
                LoggerWithContext.Error(fileServerConArg.Context, "BOS", portCheckResult.Message, ex);
            }

            // Both the timeout path and the exception path reach these lines. The success path has
            // already returned with the item as initialised.
            portCheckResult.SuccessStatus = false;
            portCheckResult.MessageType = MessageType.Error;
            return portCheckResult;

        }

        /// <summary>
        /// Calls the handler's "test" method with a token built from an empty dictionary. The item
        /// succeeds only if the reply parses as JSON and its Success flag is true.
        /// </summary>
        private CheckFileServiceResult.ItemCheckResult CheckFileServiceApi(FileServerConArg fileServerConArg)
        {
            CheckFileServiceResult.ItemCheckResult apiCheckResult = new CheckFileServiceResult.ItemCheckResult
            {
                SuccessStatus = true,
                Name = ResManager.LoadKDString("应用服务器访问文件服务器接口测试",
                    "00231998000032326", SubSystemType.BOS),
                Message = ResManager.LoadKDString("连接正常。",
                    "00231998000032322", SubSystemType.BOS),
                MessageType = MessageType.Normal
            };
            string port = fileServerConArg.Port.IsNullOrEmptyOrWhiteSpace() ? "" : $":{fileServerConArg.Port}";
            string jsonWebToen = PathUtils.EncodeJsonWebToken(new Dictionary<string, object>());
            string url = $"{fileServerConArg.Scheme}://{fileServerConArg.FileServerHost}{port}/{fileServerConArg.VirDir}/FileServiceHandler.ashx?method=test&tk={jsonWebToen}";

            Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            header["Accept-Encoding"] = "gzip";

            var resultValue = string.Empty;
            // The prefix text includes the full request URL, token included, so it appears in the
            // failure message and in the log.
            var prefixMessage = string.Format(ResManager.LoadKDString("文件服务器测试接口（{0}）访问出错，请检查文件服务器。", "00231998000032323", SubSystemType.BOS), url);
            try
            {
                resultValue = HttpUtil.Post(url, header, _timeOut, "");
                // The inner catch swallows parse and GetBool errors. An unparsable reply and a
                // reply with Success false both fall through to the message that shows the raw
                // reply.
                try
                {
                    JSONObject jsonObj = JSONObject.Parse(resultValue);
                    if (jsonObj.GetBool("Success"))
                    {
                        return apiCheckResult;
                    }
                }
                catch
                {
                }

                apiCheckResult.Message = string.Format(ResManager.LoadKDString("{0}\n测试接口返回值: {1}", "00231998000032324", SubSystemType.BOS), prefixMessage, resultValue);
            }
            catch (Exception exception)
            {
                // When the POST itself throws, the exception message is appended to the prefix,
                // and the reply part stays empty.
                apiCheckResult.Message = string.Format(ResManager.LoadKDString("{0}\n测试接口返回值: {1}", "00231998000032324", SubSystemType.BOS), prefixMessage + exception.Message, resultValue);
                LoggerWithContext.Error(fileServerConArg.Context, "BOS", apiCheckResult.Message, exception);
            }

            apiCheckResult.SuccessStatus = false;
            apiCheckResult.MessageType = MessageType.Error;
            return apiCheckResult;
        }

        #endregion

        /// <summary>
        /// Asks the file's recorded server to generate the swf preview. Five metadata fields from
        /// the reply are copied onto the ref kFile so the caller sees them. The returned result
        /// carries only Success and Message.
        /// </summary>
        public override FileServiceResult GenerateSwfFile(TFileInfo tFile, ref KDFile kFile)
        {
            FileServiceResult result = new FileServiceResult();
            string json = string.Empty;
            try
            {
                // 生成加密[tk]
                Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                encodeDict["fileId"] = tFile.FileId;
                encodeDict["dbId"] = tFile.CTX.DBId;
                string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                string url = string.Format("{0}FileServiceHandler.ashx?method=GenerateSwfFile&tk={1}", GetFileServerUrlById(kFile.FileServerId), jsonWebToen);
                Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                header["Accept-Encoding"] = "gzip";
                json = HttpUtil.Post(url, header, _timeOut, "");
                JSONObject jsonObj = JSONObject.Parse(json);

                FileGenerateResult tmpResult = ResultConverter.ConvertJSON2FileGenerateResult(jsonObj);
                // The fields are copied whatever tmpResult.Success says. They stay unchanged only
                // if an exception occurs before this point.
                kFile.swflocation = tmpResult.SwfLocation;
                kFile.SwfCount = tmpResult.SwfCount;
                kFile.PreviewFilePath = tmpResult.PreviewFilePath;
                kFile.PictureFilePath = tmpResult.PictureFilePath;
                kFile.ThumbnailId = tmpResult.ThumbnailId;
                result = new FileServiceResult
                {
                    Success = tmpResult.Success,
                    Message = tmpResult.Message,
                };
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(tFile.CTX, "BOS", string.Format("UploadToIISFileServer Error,json:{0}", json), ex);
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Same flow as GenerateSwfFile, using the handler method GeneratePreviewFile, with the
        /// same five fields copied onto kFile.
        /// </summary>
        public override FileServiceResult GeneratePreviewFile(TFileInfo tFile, ref KDFile kFile)
        {
            FileServiceResult result = new FileServiceResult();
            string json = string.Empty;
            try
            {
                // 生成加密[tk]
                Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                encodeDict["fileId"] = tFile.FileId;
                encodeDict["dbId"] = tFile.CTX.DBId;
                string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                string url = string.Format("{0}FileServiceHandler.ashx?method=GeneratePreviewFile&tk={1}", GetFileServerUrlById(kFile.FileServerId), jsonWebToen);
                Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                header["Accept-Encoding"] = "gzip";
                json = HttpUtil.Post(url, header, _timeOut, "");
                JSONObject jsonObj = JSONObject.Parse(json);

                FileGenerateResult tmpResult = ResultConverter.ConvertJSON2FileGenerateResult(jsonObj);
                kFile.swflocation = tmpResult.SwfLocation;
                kFile.SwfCount = tmpResult.SwfCount;
                kFile.PreviewFilePath = tmpResult.PreviewFilePath;
                kFile.PictureFilePath = tmpResult.PictureFilePath;
                kFile.ThumbnailId = tmpResult.ThumbnailId;
                result = new FileServiceResult
                {
                    Success = tmpResult.Success,
                    Message = tmpResult.Message,
                };
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(tFile.CTX, "BOS", string.Format("GeneratePreviewFile Error,json:{0}", json), ex);
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Same flow again, using the handler method GeneratePictureFile. The reply updates kFile's
        /// swf, preview, picture and thumbnail fields in the same way.
        /// </summary>
        public override FileServiceResult GeneratePictureFile(TFileInfo tFile, ref KDFile kFile)
        {
            FileServiceResult result = new FileServiceResult();
            string json = string.Empty;
            try
            {
                // 生成加密[tk]
                Dictionary<string, object> encodeDict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                encodeDict["fileId"] = tFile.FileId;
                encodeDict["dbId"] = tFile.CTX.DBId;
                string jsonWebToen = PathUtils.EncodeJsonWebToken(encodeDict);
                string url = string.Format("{0}FileServiceHandler.ashx?method=GeneratePictureFile&tk={1}", GetFileServerUrlById(kFile.FileServerId), jsonWebToen);
                Dictionary<string, string> header = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                header["Accept-Encoding"] = "gzip";
                json = HttpUtil.Post(url, header, _timeOut, "");
                JSONObject jsonObj = JSONObject.Parse(json);

                FileGenerateResult tmpResult = ResultConverter.ConvertJSON2FileGenerateResult(jsonObj);
                kFile.swflocation = tmpResult.SwfLocation;
                kFile.SwfCount = tmpResult.SwfCount;
                kFile.PreviewFilePath = tmpResult.PreviewFilePath;
                kFile.PictureFilePath = tmpResult.PictureFilePath;
                kFile.ThumbnailId = tmpResult.ThumbnailId;
                result = new FileServiceResult
                {
                    Success = tmpResult.Success,
                    Message = tmpResult.Message,
                };
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(tFile.CTX, "BOS", string.Format("GeneratePreviewFile Error,json:{0}", json), ex);
                result.Success = false;
                result.Message = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 获取预览临时文件URL路径
        /// </summary>
        /// <param name="tFile"></param>
        /// <param name="baseUrl">Web站点的根地址</param>
        /// <returns></returns>
        private string GetPreviewTempFileUrlPath(TFileInfo tFile, string baseUrl)
        {
            // Forms an absolute URL: the site root plus the download URL for the temp file, looked
            // up by its location. UTF-8 URL encoding lets the whole URL sit as one query parameter
            // value (file= or filepath=) without its own ? and & characters splitting the viewer
            // URL.
            string tmpFile = $"{baseUrl}{FileServerHelper.GetDownloadUrl(tFile.CTX, DownloadIdType.LocationType, tFile.FilePath)}";
            return System.Web.HttpUtility.UrlEncode(tmpFile, Encoding.UTF8);
        }

        /// <summary>
        /// 生成文件Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private string GenerateFileId(Context ctx)
        {
            // The "N" format gives 32 hex digits with no hyphens.
            string fileId = Guid.NewGuid().ToString("N");
            // Inserts a placeholder row for the new id with fixed values: directory id 0, empty
            // name and location "-1". NOW() is evaluated by the database.
            var sql = @"INSERT INTO T_BAS_FileServerFileInfo(FFileID, FFileServerDirId, FFileName, FLocationPath, FCreateDate) 
            values(@FFileID, @FFileServerDirId, @FFileName, @FLocationPath, NOW())";
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(new SqlParam("@FFileID", KDDbType.AnsiString, fileId));
            pars.Add(new SqlParam("@FFileServerDirId", KDDbType.Int64, 0));
            pars.Add(new SqlParam("@FFileName", KDDbType.String, string.Empty));
            pars.Add(new SqlParam("@FLocationPath", KDDbType.String, "-1"));

            // The scope is opened with Suppress, the standard option for running outside any
            // ambient transaction, and is completed right after the insert.
            using (var scope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                DBServiceHelper.Execute(ctx, sql, pars);
                scope.Complete();
            }
            // A debug log records the new id and the database id for each reservation.
            Logger.Debug("BOS-FileServer", $"文件服务上传文件。fileId：{fileId}，dbId：{ctx.DBId}");
            return fileId;
        }
    }
}
