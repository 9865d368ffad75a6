/*
 * Forwards file operations from the application server to IIS-hosted file servers over HTTP. Each
 * operation builds a query-string URL against FileService.svc (or Download.aspx) on either the
 * server that stores the file or the configured upload server, sends it with a new WebClient, and
 * reads the JSON reply under a key made of the operation name plus "Result". Uploads go either as
 * one POST of a whole stream or, in UploadOnly, as 1 MiB chunks where each reply's file id is
 * carried into the next request. Online preview downloads a PDF, text or SWF preview into a local
 * temporary directory, then redirects the current HTTP response to a viewer page or writes the
 * text into it. A dictionary shared through UpDownloadService is used to refuse a second SWF
 * regeneration for a file id while one is marked in progress.
 */
using System;
using System.Net;
using System.IO;
using System.Collections.Generic;
using System.Web;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.Core.Object.Enum;
using Kingdee.BOS.FileServer.Core.Utils;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.FileServer.ProxyService
{
    /// <summary>
    /// IIS文件服务代理类
    /// </summary>
    public class IISFileServerProxy:FileServerProxy<IISFileServerManage, IISFileServer>
    {
        /// <summary>
        /// 每一块的大小（单位是字节）
        /// </summary>
        private readonly long _uploadSize = 1048576;

        /// <summary>
        /// 文件预览，获取图片格式文件流
        /// </summary>
        /// <param name="tFile"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public override byte[] ImagePreview(TFileInfo tFile, KDFile file)
        {
            // The URL is built from the base URL of the server that stores this KDFile (looked up
            // by FileServerId), plus the file id and the context's database id. The returned bytes
            // are the raw HTTP body, not a JSON result.
            string fileUrl = string.Format("{0}FileService.svc/ImagePreview/?fileid={1}&dbid={2}", GetFileServerUrlById(file.FileServerId), tFile.FileId, tFile.CTX.DBId);
            // A new WebClient is created per call and disposed by using. Its Encoding property
            // affects only the string-based WebClient methods, not DownloadData.
            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                // DownloadData throws a WebException on an HTTP error status or a connection
                // failure. Nothing here catches it, so callers receive the exception.
                return webClient.DownloadData(fileUrl);
            }
        }

        /// <summary>
        /// 获取文件流（通过http形式获取文件）
        /// 一次性把整个文件加载到内存中，可以应用于文件预览
        /// </summary>
        /// <param name="tFile"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public override byte[] GetFileData(TFileInfo tFile, KDFile file)
        {
            // This uses Download.aspx rather than FileService.svc and passes nail as given.
            // DownloadData holds the whole file in memory, so a large file costs its full size.
            string fileUrl = string.Format("Download.aspx?fileId={0}&dbId={1}&nail={2}",
                tFile.FileId, tFile.CTX.DBId, tFile.Nail);

            // This is plain concatenation, so the server base URL must already end with a slash
            // for Download.aspx to become a path segment.
            string filePath = GetFileServerUrlById(file.FileServerId) + fileUrl;
            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                return webClient.DownloadData(filePath); 
            }
        }

        /// <summary>
        /// 文件上传核心方法
        /// </summary>
        /// <param name="tFile">要上传的文件</param>
        /// <returns>上传的结果</returns>
        public override FileUploadResult Upload(TFileInfo tFile)
        {
            // The upload server is resolved from the manager here. UploadToIISFileServer puts both
            // its URL and its Id into the request.
            var upLoadServer = GetFileServerManage().GetUploadFileServer();
            #region 非V6.1的版本，开始上传
            // UploadAPI serves as the service operation in the URL path and as the prefix of the
            // JSON result key, so it is set before UploadToIISFileServer builds either.
            tFile.UploadAPI = UploadAPIType.UploadToIIS;
            return UploadToIISFileServer(tFile, upLoadServer);
            #endregion
        }

        #region 新增本地文件上传方法

        /// <summary>
        /// 本地文件上传方法
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public override FileUploadOnlyResult UploadOnly(TFileInfo tFile)
        {
            //线程上下文需要用到DBId参数
            var uploadResult = new FileUploadOnlyResult();
            // As in Upload, this API name becomes the path segment and, with "Result" appended,
            // the key read from every JSON reply.
            tFile.UploadAPI = UploadAPIType.UploadOnly;
            // This starts empty for the first chunk. After each chunk it holds the FileId returned
            // by the server, so later chunks send that id as newFileId.
            string fileId = string.Empty;
            // Only the file name is sent to the server, never the local directory.
            string fileName = Path.GetFileName(tFile.FilePath);
            // The server is told the file is SWF when the local extension is .swf (compared
            // case-insensitively) or when the preview service type is InternalParse.
            bool isSwfFile = (StringUtils.EqualsIgnoreCase(Path.GetExtension(tFile.FilePath), ".swf") || tFile.ViewServiceType == BOSEnums.FilePreviewServiceType.InternalParse);

            // FileShare.ReadWrite lets the file open even while another process has it open for
            // writing.
            using (FileStream readStream = new FileStream(tFile.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // An empty file sends no request and returns a freshly constructed
                // FileUploadOnlyResult.
                if (readStream.Length <= 0)
                {
                    return uploadResult;
                }

                // The loop ends at end of stream, after a failed chunk, or after the chunk flagged
                // as last.
                while (true)
                {
                    // A fresh 1,048,576-byte buffer is allocated on each pass. Read may return
                    // fewer bytes than requested, which is why only bytesRead is copied below.
                    var buffer = new byte[_uploadSize];
                    int bytesRead = readStream.Read(buffer, 0, buffer.Length);
                    if (bytesRead == 0)
                    {
                        break;
                    }

                    // The chunk is trimmed to its real length so the POST body carries no unused
                    // buffer bytes. For example, a 2,500,000-byte file gives chunks of 1,048,576,
                    // 1,048,576 and 402,848 bytes.
                    var outBuffer = new byte[bytesRead];
                    Array.Copy(buffer, outBuffer, bytesRead);
                    //（写入文件时是否最后一块）
                    var last = readStream.Position >= readStream.Length;
                    // The name is URL-encoded so spaces and non-ASCII characters survive in the
                    // query string. It is recomputed per chunk but has the same value every time.
                    string name = HttpUtility.UrlEncode(fileName);
                    // last is true once Position reaches Length, so in the example above the third
                    // chunk is flagged without a further empty Read. The URL always targets the
                    // upload server and carries both the id from the previous reply and the
                    // caller's original FileId as oldFileId.
                    string uploadPath = string.Format("{0}FileService.svc/{1}/?dbId={2}&newFileId={3}&oldFileId={4}&filename={5}&last={6}&isSwfFile={7}",
                    GetFileServiceServerUrl(), tFile.UploadAPI, tFile.CTX.DBId, fileId, tFile.FileId,
                    name, last, isSwfFile);

                    byte[] result;
                    // A new WebClient is built for each chunk, so the headers are added again each
                    // time.
                    using (var client = new WebClient { Encoding = System.Text.Encoding.UTF8 })
                    {
                        client.Headers.Add("Charsert", "UTF-8");
                        client.Headers.Add("Content-Type", "multipart/form-data;");
                        // UploadData sends outBuffer unchanged as the POST body. An HTTP error
                        // throws out of the loop, and the using block still closes the file
                        // stream.
                        result = client.UploadData(uploadPath, "POST", outBuffer);
                    }
                    // The reply is decoded as UTF-8 JSON. The result object sits under
                    // "UploadOnlyResult", which is the enum name plus "Result".
                    var json = JSONObject.Parse(System.Text.Encoding.UTF8.GetString(result)) as Dictionary<string, object>;
                    var resultReturn = json[UploadAPIType.UploadOnly + "Result"] as JSONObject;

                    // Each chunk's result replaces the previous one, so the method returns the
                    // result of the last chunk sent.
                    uploadResult = ResultConverter.ConvertJSON2FileUploadOnlyResult(resultReturn);
                    fileId = uploadResult.FileId;
                    // After a failed chunk, the rest of the file is not sent and that failure is
                    // returned. After the last chunk the loop stops instead of issuing one more
                    // Read.
                    if (!uploadResult.Success || last)
                    {
                        break;
                    }
                }
            }

            // This returns the last chunk's result, or the freshly constructed one for an empty
            // file.
            return uploadResult;
        }

        /// <summary>
        /// 此方法可以接受下载文件的片段地址，可直接打开html网页方式显示
        /// FileUpLoadServices-FileVisitor.aspx
        /// </summary>
        /// <param name="tFile"></param>
        /// <param name="kFile"></param>
        public override void OnLinePreview(TFileInfo tFile, KDFile kFile)
        {
            // CheckFileConvertError is called before any viewer is chosen. The branches are then
            // tried in order: PDF, text, and SWF as the fallback.
            CheckFileConvertError(kFile);
            //修改支持文档转pdf后在线预览
            if (IsPdfPreview(kFile))
            {
                OnLinePreviewPdf(tFile, kFile);
            }
            else if (IsTxtPreview(kFile))
            {
                OnLinePreviewTxt(tFile, kFile);
            }
            else
            {
                OnLinePreviewSwf(tFile, kFile);
            }
        }

        /// <summary>
        /// 在线预览PDF
        /// </summary>
        /// <param name="tFile">要在线预览的文件</param>
        /// <param name="kFile">KD File</param>
        private void OnLinePreviewPdf(TFileInfo tFile, KDFile kFile)
        {
            // The viewer URL below points at the same file name under FileUpLoadsTempfilePath,
            // relative to the site.
            string dirPath = GetPreviewFileDirPath();
            // 生成以文件ID与时间戳的文件名
            string previewFilePath = string.Format("{0}_{1}.pdf", kFile.ID, tFile.Ticks);
            // The name combines kFile.ID and tFile.Ticks; for example, ID 42 and Ticks
            // 637000000000000000 give "42_637000000000000000.pdf". FilePath is set here, before
            // the download call, which receives only tFile.
            tFile.FilePath = Path.Combine(dirPath, previewFilePath);

            // 下载预览文件到本地共享临时目录中
            FileDownloadResult result = new UpDownloadService().DownloadPreviewFileSaveLocal(tFile);
            // On success, the browser is sent to the pdf.js viewer with a path two levels up from
            // viewer.html. Redirect with false does not end the response, so execution returns
            // here afterwards.
            if (result.Success)
            {
                // 生成输出到在线预览页面的请求链接
                string outPutInfo = string.Format("{0}FileUpLoadServices/pdf.js/web/viewer.html?file=../../FileUpLoadsTempfilePath/{1}{2}",
                                                  FileServerHelper.GetAppSiteOuterNetUrl(tFile.CTX,
                                                                                         HttpContext.Current.Request),
                                                  previewFilePath,
                                                  (tFile.IsPrint ? "&isprint=1" : string.Empty));

                // 跳转到在线预览
                HttpContext.Current.Response.Redirect(outPutInfo, false);
            }
            else
            {
                // The exception carries the download service's own message.
                throw new KDException("OnLinePreview", result.Message);
            }
        }

        /// <summary>
        /// 在线预览txt
        /// </summary>
        /// <param name="tFile">要在线预览的文件</param>
        /// <param name="kFile">KD File</param>
        private void OnLinePreviewTxt(TFileInfo tFile, KDFile kFile)
        {
            // The naming and download steps are the same as for PDF, but with a .txt extension.
            string dirPath = GetPreviewFileDirPath();
            // 生成以文件ID与时间戳的文件名
            string previewFilePath = string.Format("{0}_{1}.txt", kFile.ID, tFile.Ticks);
            tFile.FilePath = Path.Combine(dirPath, previewFilePath);

            // 下载预览文件到本地共享临时目录中
            FileDownloadResult result = new UpDownloadService().DownloadPreviewFileSaveLocal(tFile);
            if (result.Success)
            {
                // Text goes straight into the current response instead of through a redirect, so
                // the whole file is read into memory first.
                HttpContext.Current.Response.ContentType = "text/plain";
                // The encoding that GetFileEncoding picks for the downloaded local file is used to
                // decode it.
                System.Text.Encoding fileEncoding = GetFileEncoding(tFile.FilePath);
                string txtContent = File.ReadAllText(tFile.FilePath, fileEncoding);
                // Response.Write re-encodes the string with the response's own encoding, and the
                // content type set above marks it as plain text.
                HttpContext.Current.Response.Write(txtContent);
            }
            else
            {
                throw new KDException("OnLinePreview", result.Message);
            }
        }

        /// <summary>
        /// 在线预览通用接口，考虑兼容历史的swf与flash-pdf预览实现
        /// </summary>
        /// <param name="tFile">要在线预览的文件</param>
        /// <param name="kFile">KD File</param>
        private void OnLinePreviewSwf(TFileInfo tFile, KDFile kFile)
        {
            // This default message names the file id. It is replaced below by the service message
            // when regeneration or the second download fails.
            string errorString = string.Format(ResManager.LoadKDString("编码为{0}的预览文件丢失。", "0025332030034838", SubSystemType.BOS), tFile.FileId);
            // swfTempFileName is kept on its own because the viewer URL below needs just the name,
            // not the full path.
            string dirPath = GetPreviewFileDirPath();
            // 生成以文件ID与时间戳的文件名
            string swfTempFileName = string.Format("{0}_{1}.swf", kFile.ID, tFile.Ticks);
            // 生成目标文件全路径
            tFile.FilePath = Path.Combine(dirPath, swfTempFileName);

            // One service instance is used for the first download, the regeneration, and the
            // second download.
            var upDownloadService = new UpDownloadService();
            // 下载SWF文件到目标路径
            upDownloadService.DownloadSwfSaveLocal(tFile);

            // 如果预览文件不存在，则通知文件服务器重新生成预览文件
            if (!File.Exists(tFile.FilePath))
            {
                // 同一个文件只允许尝试生成一次swf预览文件，这样可以减少文件服务器的压力
                if (UpDownloadService.CurGenerateSwfFileIdList.ContainsKey(tFile.FileId))
                {
                    //文件名为“{0}”、编码为“{1}”的文件正在尝试重新生成swf中间预览文件，请稍后重试。
                    throw new KDException("IISFileServerProxy.OnLinePreview", string.Format(ResManager.LoadKDString("文件名为“{0}”、编码为“{1}”的文件正在尝试重新生成swf中间预览文件，请稍后重试。", "002011030036185", SubSystemType.BOS), kFile.Name, tFile.FileId));
                }
            
                // The variable is declared outside the try so it is still in scope after the
                // finally. The try either assigns it or throws, so it is always set when the check
                // below runs.
                FileDownloadResult fileDownloadResult;
                try
                {
                    // This marks the file id as in progress. The update delegate also returns
                    // true, so the stored value is true whether or not the key already existed.
                    UpDownloadService.CurGenerateSwfFileIdList.AddOrUpdate(tFile.FileId, true,
                        (p, k) =>
                        {
                            return true;
                        });
                    // Only the file id, context and target path are copied into the TFileInfo
                    // passed to GenerateSwfFile.
                    var tempFile = new TFileInfo
                    {
                        FileId = tFile.FileId,
                        CTX = tFile.CTX,
                        FilePath = tFile.FilePath
                    };
                    // The out parameter replaces the local kFile, which is not read again in this
                    // method.
                    fileDownloadResult = upDownloadService.GenerateSwfFile(tempFile, out kFile);
                }
                finally
                {
                    bool removeResult;
                    // Removal runs in finally, so the in-progress mark is cleared even when
                    // GenerateSwfFile throws, and a later request can try again.
                    UpDownloadService.CurGenerateSwfFileIdList.TryRemove(tFile.FileId, out removeResult);
                }
                
                // After a successful regeneration, the SWF is downloaded again to the same path.
                // The final outcome is judged by whether the file exists below.
                if (fileDownloadResult.Success)
                {
                    FileDownloadResult result = upDownloadService.DownloadSwfSaveLocal(tFile);
                    if (!result.Success)
                    {
                        errorString = result.Message;
                    }
                }
                else
                {
                    // 预览文件生成失败
                    errorString = fileDownloadResult.Message;
                }
            }

            // Whether the local file exists, not the result flags, decides between redirecting to
            // the flash-pdf viewer and writing an error into the response.
            if (File.Exists(tFile.FilePath))
            {
                // 生成输出到在线预览页面的请求链接
                string outPutInfo = string.Format("{0}FileUpLoadServices/flash-pdf.html?filepath=FileUpLoadsTempfilePath/{1}{2}",
                    FileServerHelper.GetAppSiteOuterNetUrl(tFile.CTX, HttpContext.Current.Request),
                    swfTempFileName, (tFile.IsPrint ? "&isprint=1" : ""));

                // 跳转到在线预览
                HttpContext.Current.Response.Redirect(outPutInfo, false);
            }
            else
            {
                // errorString holds either the default missing-file text or the message from
                // regeneration or the second download.
                HttpContext.Current.Response.Write(string.Format(ResManager.LoadKDString("在线预览发生错误，错误提示信息：{0}", "0025332030033394", SubSystemType.BOS), errorString));
            }
        }
        #endregion

        /// <summary>
        /// This wraps the loaded file-server records in an IISFileServerManage.
        /// </summary>
        protected override IISFileServerManage CreateManage(DynamicObject[] objs)
        {
            return new IISFileServerManage(objs);
        }

        protected override DynamicObject[] GetFileServerList(Context ctx)
        {
            // Loads BOS_FileServerAdr records for the given context, with both remaining arguments
            // passed as null.
            return BusinessDataServiceHelper.Load(ctx, "BOS_FileServerAdr", null, null);
        }

        #region 原文件在线预览

        /// <summary>
        /// 删除指定文件（包括当前数据库中的记录和相应的引用文件）
        /// </summary>
        /// <param name="tFile">要删除的文件（包括fileId，所需要使用的DBId，文件映射有效期天数）</param>
        public override DeleteResult Delete(TFileInfo tFile, KDFile kFile)
        {
            // Deletion is a GET carrying the file id and database id, sent to the server that
            // stores the file.
            string fileUrl = string.Format("{0}FileService.svc/delete/?fileid={1}&dbid={2}",
                GetFileServerUrlById(kFile.FileServerId), tFile.FileId, tFile.CTX.DBId);

            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                webClient.Headers.Add("Charsert", "UTF-8");
                // DownloadData throws on transport or HTTP failure, so only a successful reply
                // reaches the JSON parsing.
                var result = webClient.DownloadData(fileUrl);
                var json = JSONObject.Parse(System.Text.Encoding.UTF8.GetString(result)) as Dictionary<string, object>;
                // The indexer throws KeyNotFoundException when the reply lacks this key. The as
                // cast yields null when the value is not a JSONObject.
                var resultReturn = json["DeleteResult"] as JSONObject;
                return ResultConverter.ConvertJSON2DeleteResult(resultReturn);
            }

        }

        /// <summary>
        /// 删除指定中间预览文件（包括fileId，所需要使用的DBId，文件映射有效期天数）
        /// </summary>
        /// <param name="tFile">要删除的文件（包括fileId，所需要使用的DBId，文件映射有效期天数）</param>
        public override DeleteResult DeleteTransferRecord(TFileInfo tFile, KDFile kFile)
        {
            // This uses the parameter name fId instead of fileid, and reads the reply under
            // DeleteTransferRecordResult.
            string fileUrl = string.Format("{0}FileService.svc/DeleteTransferRecord/?fId={1}&dbid={2}",
                GetFileServerUrlById(kFile.FileServerId), tFile.FileId, tFile.CTX.DBId);

            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                webClient.Headers.Add("Charsert", "UTF-8");
                var result = webClient.DownloadData(fileUrl);
                var json = JSONObject.Parse(System.Text.Encoding.UTF8.GetString(result)) as Dictionary<string, object>;
                var resultReturn = json["DeleteTransferRecordResult"] as JSONObject;
                return ResultConverter.ConvertJSON2DeleteResult(resultReturn);
            }

        }

        /// <summary>
        /// 根据文件地址删除物理上的源文件
        /// </summary>
        /// <param name="kFile">要删除的文件</param>
        /// <returns>删除操作结果</returns>
        public override DeleteResult DeleteOnly(Context ctx, KDFile kFile)
        {
            // The physical files are identified by kFile.Location and kFile.swflocation instead of
            // by file id, together with the database id from ctx.
            string fileUrl = string.Format("{0}FileService.svc/DeleteOnly/?dbid={1}&location={2}&swflocation={3}",
                GetFileServerUrlById(kFile.FileServerId), ctx.DBId, kFile.Location, kFile.swflocation);

            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                webClient.Headers.Add("Charsert", "UTF-8");
                var result = webClient.DownloadData(fileUrl);
                var json = JSONObject.Parse(System.Text.Encoding.UTF8.GetString(result)) as Dictionary<string, object>;
                var resultReturn = json["DeleteOnlyResult"] as JSONObject;
                return ResultConverter.ConvertJSON2DeleteResult(resultReturn);
            }

        }

        /// <summary>
        /// 从文件服务器下载文件，一次返回一个字节流段
        /// </summary>
        /// <param name="tFile">要下载的文件</param>
        /// <param name="file"></param>
        /// <returns>下载返回结果</returns>
        public override FileDownloadResult GetFileByPart(TFileInfo tFile, KDFile file)
        {
            // The three part-download methods differ only in the operation name passed to
            // GetFileCommon, which also selects the JSON result key.
            return GetFileCommon(tFile, file, "GetFileByPart");
        }

        /// <summary>
        /// This maps to the GetSwfFileById operation, so the reply is read under
        /// "GetSwfFileByIdResult".
        /// </summary>
        public override FileDownloadResult GetSwfFileByPart(TFileInfo tFile, KDFile file)
        {
            return GetFileCommon(tFile, file, "GetSwfFileById");
        }

        /// <summary>
        /// This maps to GetPreviewFileById, which is sent without a nail parameter.
        /// </summary>
        public override FileDownloadResult GetPreviewFileByPart(TFileInfo tFile, KDFile kFile)
        {
            return GetFileCommon(tFile, kFile, "GetPreviewFileById");
        }

        /// <summary>
        /// 分段下载
        /// </summary>
        /// <param name="tFile"></param>
        /// <param name="file"></param>
        /// <param name="methodName"></param>
        /// <returns></returns>
        private FileDownloadResult GetFileCommon(TFileInfo tFile, KDFile file, string methodName)
        {
            string fileUrl;
            // Only the original-file operation sends nail. Its URL path is the lowercase
            // getFileByPart, while the JSON key still uses methodName as given.
            if (methodName == "GetFileByPart")
            {
                // StartIndex is sent as startIndex, and each call returns one segment of the file
                // as a FileDownloadResult.
                fileUrl = string.Format("{0}FileService.svc/getFileByPart/?fileid={1}&dbid={2}&startIndex={3}&nail={4}",
                    GetFileServerUrlById(file.FileServerId), tFile.FileId, tFile.CTX.DBId, tFile.StartIndex, tFile.Nail);
            }
            else
            {
                //根据文件ID得到预览文件信息
                fileUrl = string.Format("{0}FileService.svc/{4}/?fileid={1}&dbid={2}&startIndex={3}",
                    GetFileServerUrlById(file.FileServerId), tFile.FileId, tFile.CTX.DBId, tFile.StartIndex,methodName);
            }
 
            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                webClient.Headers.Add("Charsert", "UTF-8");
                webClient.Headers.Add("Content-Type", "multipart/form-data;");

                var result = webClient.DownloadData(fileUrl);
                var json = JSONObject.Parse(System.Text.Encoding.UTF8.GetString(result)) as Dictionary<string, object>;
                // The key is methodName plus "Result"; for example, "GetPreviewFileById" reads
                // "GetPreviewFileByIdResult".
                var resultReturn = json[methodName + "Result"] as JSONObject;
                return ResultConverter.ConvertJSON2FileDownloadResult(resultReturn);
            }
        }
        #endregion

        /// <summary>
        /// 得到上传文件服务器的文件服务Url
        /// </summary>
        /// <returns></returns>
        public string GetFileServiceServerUrl()
        {
            // This is always the upload server, whichever server stores a particular file.
            // UploadOnly and the three mapping methods use it.
            var fileServer = GetFileServerManage().GetUploadFileServer();
            return fileServer.GetFileUrl();
        }

        /// <summary>
        /// 根据一个文件服务器的Id得到文件服务服务器
        /// </summary>
        /// <param name="fileServerId">文件服务器的Id</param>
        /// <returns>文件服务器的Url</returns>
        private string GetFileServerUrlById(int fileServerId)
        {
            // The stored server is resolved by id, and its URL is used as a prefix followed
            // directly by FileService.svc or Download.aspx.
            IISFileServer iisFileServer = GetFileServiceConnConfigById(fileServerId);
            return iisFileServer.GetFileUrl();
        }

        #region V7.0新增一些方法

        /// <summary>
        /// 开启映射在线编辑文件目录到文件服务器
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public FileServiceResult OnlineFileMapping(TFileInfo tFile)
        {
            //1，通知文件服务器，创建映射目录
            string fileUrl = string.Format("{0}FileService.svc/OnlineFileMapping/?dbId={1}&onlineFileDir={2}",
                GetFileServiceServerUrl(), tFile.CTX.DBId, tFile.DirPath);

            // The directory path and the database id are the only inputs, and the request goes to
            // the upload server.
            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                webClient.Headers.Add("Charset", "UTF-8");
                var result = webClient.DownloadData(fileUrl);
                var json = JSONObject.Parse(System.Text.Encoding.UTF8.GetString(result)) as Dictionary<string, object>;
                var resultReturn = json["OnlineFileMappingResult"] as JSONObject;
                return ResultConverter.ConvertJSON2FileServiceResult(resultReturn);
            }
        }

        /// <summary>
        /// 通知文件服务器中断映射关系
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public FileServiceResult AbortOnlineFileMapping(TFileInfo tFile)
        {
            //通知文件服务器，取消映射关系
            string fileUrl = string.Format("{0}FileService.svc/AbortOnlineFileMapping/?dbId={1}",
                GetFileServiceServerUrl(), tFile.CTX.DBId);

            // Only the database id is sent; no directory is given to say which mapping to end.
            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                webClient.Headers.Add("Charset", "UTF-8");
                var result = webClient.DownloadData(fileUrl);
                var json = JSONObject.Parse(System.Text.Encoding.UTF8.GetString(result)) as Dictionary<string, object>;
                var resultReturn = json["AbortOnlineFileMappingResult"] as JSONObject;
                return ResultConverter.ConvertJSON2FileServiceResult(resultReturn);
            }
        }

        /// <summary>
        /// 查询目录映射进度
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public QueryMapInfoResult QueryMappingProgress(TFileInfo tFile)
        {
            string fileUrl = string.Format("{0}FileService.svc/QueryMappingProgress/?dbId={1}",
                GetFileServiceServerUrl(), tFile.CTX.DBId);

            // The progress reply is read under QueryMappingProgressResult and converted to a
            // QueryMapInfoResult.
            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                webClient.Headers.Add("Charset", "UTF-8");
                var result = webClient.DownloadData(fileUrl);
                var json = JSONObject.Parse(System.Text.Encoding.UTF8.GetString(result)) as Dictionary<string, object>;
                var resultReturn = json["QueryMappingProgressResult"] as JSONObject;
                return ResultConverter.ConvertJSON2QueryMapInfoResult(resultReturn);
            }
        }

        #endregion

        /// <summary>
        /// 上传到IIS文件服务器
        /// </summary>
        /// <param name="file">文件</param>
        /// <param name="fileServer">IIS文件服务器</param>
        /// <returns></returns>
        private FileUploadResult UploadToIISFileServer(TFileInfo file, IISFileServer fileServer)
        {
            // The name is encoded for the query string. The URL carries nine values, with
            // UploadAPI at index 5 as the path segment and ViewServiceType sent as its integer
            // value.
            string name = HttpUtility.UrlEncode(file.FileName);
            
            #region 非V6.1的版本，开始上传

            string fileUrl = string.Format("{0}FileService.svc/{5}/?fileName={1}&fileid={2}&dbid={3}&last={4}&nailsize={6}&fileserverId={7}&convertType={8}",
                fileServer.GetFileUrl(), name, file.FileId, file.CTX.DBId, file.Last, file.UploadAPI, file.NailSize, fileServer.Id,(int)file.ViewServiceType);
            
            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                webClient.Headers.Add("Charsert", "UTF-8");
                webClient.Headers.Add("Content-Type", "multipart/form-data;");

                // ConvertStreamToByte reads the whole stream into memory and disposes it before
                // the POST, so file.Stream cannot be used after this call.
                var result = webClient.UploadData(fileUrl, "POST", ConvertStreamToByte(file.Stream));
                var json = JSONObject.Parse(System.Text.Encoding.UTF8.GetString(result)) as Dictionary<string, object>;
                // The key is UploadAPI's name plus "Result"; for example, "UploadToIISResult" when
                // called from Upload.
                var resultReturn = json[file.UploadAPI.ToString() + "Result"] as JSONObject;
                return ResultConverter.ConvertJSON2Result(resultReturn);
            }
            #endregion
        }

        /// <summary>
        /// 将stream转换为Byte数组
        /// </summary>
        /// <param name="input">文件流</param>
        /// <returns>byte数组</returns>
        public static byte[] ConvertStreamToByte(Stream input)
        {
            // The stream is copied from its current position to the end in 4096-byte reads. The
            // finally disposes the input even if reading fails, so the caller gives up ownership
            // of the stream.
            try
            {
                var buffer = new Byte[4096];
                using (var ms = new MemoryStream())
                {
                    int read;
                    while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, read);
                    }
                    // ToArray returns only the bytes written. For example, a 10,000-byte stream
                    // takes reads of 4096, 4096 and 1808 bytes before Read returns 0.
                    return ms.ToArray();
                }
            }
            finally
            {
                input.Dispose();
            }
        }


        #region 检查文件服务的连接参数是否完整合法，不正确就返回友好的提示
        /// <summary>
        /// 检查文件服务的连接参数是否完整合法，不正确及时进行提示
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public override CheckFileServiceResult CheckFileService(FileServiceConArg arg)
        {
            // The result starts empty. It is replaced wholesale by the server's result on success,
            // or receives one failing item on error.
            var checkResult = new CheckFileServiceResult();

            // The item is preset as a fatal failure with a parameter-type message. It is added
            // only on the error paths below, after its Name or Message has been adjusted.
            var iCheckResult = new CheckFileServiceResult.ItemCheckResult
            {
                Name = ResManager.LoadKDString("应用服务器访问文件服务器的网络连接检查", "0025468030033368", SubSystemType.BOS),
                Message = ResManager.LoadKDString("文件服务器连接参数类型传递有误。", "0025332030032727", SubSystemType.BOS),
                SuccessStatus = false,
                MessageType = MessageType.FatalError
            };

            FileServerConArg conArg = arg as FileServerConArg;
            // When arg is not a FileServerConArg, the item is renamed to the parameter-check
            // heading and returned with the preset message, without any network call.
            if (conArg == null)
            {
                iCheckResult.Name = ResManager.LoadKDString("文件服务连接参数检查", "0025332030033364", SubSystemType.BOS);
                checkResult.ItemsCheckResult.Add(iCheckResult);
                return checkResult;
            }

            // The port is optional; for example, "8080" gives ":8080", while empty or whitespace
            // gives nothing, so the scheme's default port applies.
            string port = conArg.Port.IsNullOrEmptyOrWhiteSpace() ? "" : ":" + conArg.Port;
            string fileUrl = string.Format("{0}://{1}{2}/{3}/FileService.svc/CheckFileService/?dbId={4}&productversion={5}&convertType={6}",
                conArg.Scheme, conArg.FileServerHost, port, conArg.VirDir, arg.Context.DBId, ProductVersionUtils.GetProductVersion(), (int)arg.ViewServiceType);
            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                webClient.Headers.Add("Charsert", "UTF-8");
                webClient.Headers.Add("Content-Type", "multipart/form-data;");
                try
                {
                    // Any exception from the request or the parsing becomes a failing item instead
                    // of propagating.
                    var result = webClient.DownloadData(fileUrl);
                    var json = JSONObject.Parse(System.Text.Encoding.UTF8.GetString(result)) as Dictionary<string, object>;
                    var resultReturn = json["CheckFileServiceResult"] as JSONObject;
                    checkResult = ResultConverter.ConvertJSON2CheckFileServiceResult(resultReturn);
                }
                catch (WebException webEx)
                {
                    // Timeouts get a message about the server still loading resources. Other
                    // WebException statuses get a connection message that embeds the exception
                    // text.
                    iCheckResult.Message = (webEx.Status == WebExceptionStatus.Timeout)
                        ? ResManager.LoadKDString("由于文件服务器正在加载资源，导致网络连接超时，请稍后重新尝试。", "0025332030033374", SubSystemType.BOS)
                        : string.Format(ResManager.LoadKDString("连接异常，请检查地址及端口等配置是否正确，并确认文件服务器内存占用是否小于95%，错误信息为：{0}", "0025332030033377", SubSystemType.BOS), webEx);
                    checkResult.ItemsCheckResult.Add(iCheckResult);
                    // The failure is logged under "BOS" with the exception, as well as being
                    // returned to the caller as an item.
                    Logger.Error("BOS", "应用服务器访问文件服务器的网络连接检查", webEx);
                }
                catch (Exception ex)
                {
                    // Non-web failures, such as a reply without the expected key, get a deployment
                    // message that includes the exception text.
                    iCheckResult.Message = string.Format(ResManager.LoadKDString("连接异常，请检查地址及端口等配置，并确认文件服务器是否已部署，错误信息为：{0}", "0025332030033375", SubSystemType.BOS), ex);
                    checkResult.ItemsCheckResult.Add(iCheckResult);
                    Logger.Error("BOS", "应用服务器访问文件服务器的网络连接检查", ex);
                }


            }
            // This returns either the server's result or the object holding the single failure
            // item.
            return checkResult;
        }

        #endregion

        /// <summary>
        /// 转换为Swf文件预览接口
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public override FileServiceResult GenerateSwfFile(TFileInfo tFile, ref KDFile kFile)
        {
            // This asks the server that stores the file to regenerate the SWF preview, identified
            // by file id and database id.
            string fileUrl = string.Format("{0}FileService.svc/GenerateSwfFile/?fileid={1}&dbid={2}",
                GetFileServerUrlById(kFile.FileServerId), tFile.FileId, tFile.CTX.DBId);

            byte[] result;
            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                webClient.Headers.Add("Charsert", "UTF-8");
                // The WebClient is disposed before parsing; only the raw reply bytes are kept.
                result = webClient.DownloadData(fileUrl);
            }
            var json = JSONObject.Parse(System.Text.Encoding.UTF8.GetString(result)) as Dictionary<string, object>;
            var resultReturn = json["GenerateSwfFileResult"] as JSONObject;
            var convertResult = ResultConverter.ConvertJSON2FileGenerateResult(resultReturn);
            // kFile is updated from the reply even when Success is false, so the caller sees
            // swflocation, SwfCount, PreviewFilePath and ThumbnailId exactly as the reply gave
            // them.
            kFile.swflocation = convertResult.SwfLocation;
            kFile.SwfCount = convertResult.SwfCount;
            kFile.PreviewFilePath = convertResult.PreviewFilePath;
            kFile.ThumbnailId = convertResult.ThumbnailId;
            // Only Success and Message go back in the returned result; the other data reaches the
            // caller through kFile.
            return new FileServiceResult
            {
                Success = convertResult.Success,
                Message = convertResult.Message
            };
        }

        #region 在线预览中转服务
        /// <summary>
        /// 转换为预览文件
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public override FileServiceResult GeneratePreviewFile(TFileInfo tFile, ref KDFile kFile)
        {
            // This follows the same pattern as GenerateSwfFile, but calls GeneratePreviewFile and
            // reads GeneratePreviewFileResult with the same converter.
            string fileUrl = string.Format("{0}FileService.svc/GeneratePreviewFile/?fileid={1}&dbid={2}",
                GetFileServerUrlById(kFile.FileServerId), tFile.FileId, tFile.CTX.DBId);

            byte[] result;
            using (var webClient = new WebClient { Encoding = System.Text.Encoding.UTF8 })
            {
                webClient.Headers.Add("Charsert", "UTF-8");
                result = webClient.DownloadData(fileUrl);
            }
            var json = JSONObject.Parse(System.Text.Encoding.UTF8.GetString(result)) as Dictionary<string, object>;
            var resultReturn = json["GeneratePreviewFileResult"] as JSONObject;
            var convertResult = ResultConverter.ConvertJSON2FileGenerateResult(resultReturn);
            // The same four fields are copied onto kFile as in GenerateSwfFile, whether or not the
            // conversion succeeded.
            kFile.swflocation = convertResult.SwfLocation;
            kFile.SwfCount = convertResult.SwfCount;
            kFile.PreviewFilePath = convertResult.PreviewFilePath;
            kFile.ThumbnailId = convertResult.ThumbnailId;
            return new FileServiceResult
            {
                Success = convertResult.Success,
                Message = convertResult.Message
            };
        }

        #endregion
    }
}
