/*
 * Wraps each file-server operation (upload, download, preview, delete, preview regeneration,
 * configuration checks and cloud attachment mapping) by handing the call to the matching static
 * method on FileServerProxyManage and dealing with any exception itself. Result-returning methods
 * create a fallback result first, replace it with the manager's result on success, and on failure
 * set a localized message that embeds the exception, then log it under "BOS". Methods that write
 * straight to the HTTP response put their error text into that response instead, and methods
 * returning raw bytes or a URL log the exception and rethrow it. Only the static swf list is
 * shared state.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Web;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.FileServer.ProxyService
{
    /// <summary>
    /// 文件服务提供给服务层调用（此方法主要是服务与客户端提供服务）
    /// </summary>
    public class UpDownloadService : IUpDownloadService
    {
        /// <summary>
        /// 附件上传
        /// </summary>
        /// <param name="file">存储附件数据</param>
        /// <returns></returns>
        public FileUploadResult UploadAttachment(TFileInfo file)
        {
            // Created before the try so the catch block always has an object to carry the message;
            // the assignment inside the try only happens once Upload returns, so after a throw
            // this fresh instance is what comes back.
            var result = new FileUploadResult();

            try
            {
                result = FileServerProxyManage.Upload(file);
            }
            catch (Exception ex)
            {
                // Passing ex itself to string.Format makes {0} expand to ex.ToString(), so the
                // returned message holds the exception type, text and stack trace, not just
                // ex.Message.
                result.Message = string.Format(ResManager.LoadKDString("文档上传发生错误，错误提示信息：{0}", "0025332030033386", SubSystemType.BOS), ex);
                Logger.Error("BOS", "文档上传发生错误。", ex);
            }
            return result;
        }
        /// <summary>
        /// 文件上传（客户端调用）
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public FileUploadResult Upload(TFileInfo file)
        {
            var result = new FileUploadResult();

            try
            {
                // Same manager call as UploadAttachment; the two methods differ only in the
                // resource key and wording of the error message.
                result = FileServerProxyManage.Upload(file);
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("文件上传发生错误，错误提示信息：{0}", "0025332030033387", SubSystemType.BOS), ex);
                Logger.Error("BOS", "文件上传发生错误。", ex);
            }
            return result;
        }
        /// <summary>
        /// 文件上传，不做 doNotCheck 中列出的检查（见 FileServerProxyManage.Upload）
        /// </summary>
        public FileUploadResult DoNotCheckUpload(TFileInfo file, params string[] doNotCheck)
        {
            var result = new FileUploadResult();

            try
            {
                // params already turns an omitted argument into an empty array, so the null check
                // only matters when a caller passes null explicitly; the manager then receives an
                // empty list and skips no checks.
                result = FileServerProxyManage.Upload(file, doNotCheck ?? new string[0]);
            }
            catch (Exception ex)
            {
                // Reuses the plain upload message and resource key, so a failure here reads the
                // same as one from Upload.
                result.Message = string.Format(ResManager.LoadKDString("文件上传发生错误，错误提示信息：{0}", "0025332030033387", SubSystemType.BOS), ex);
                Logger.Error("BOS", "文件上传发生错误。", ex);
            }
            return result;
        }
        /// <summary>
        /// 图片上传（客户端调用）
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public FileUploadResult UploadImage(TFileInfo file)
        {
            var result = new FileUploadResult();

            try
            {
                // Images go through the same general Upload path; only the error text names them
                // as pictures.
                result = FileServerProxyManage.Upload(file);
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("图片上传发生错误，错误提示信息：{0}", "0025332030033388", SubSystemType.BOS), ex);
                Logger.Error("BOS", "图片上传发生错误。", ex);
            }
            return result;
        }
        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="tFile"></param>
        public void Download(TFileInfo tFile)
        {
            try
            {
                // Returns nothing, so the outcome reaches the client only through the HTTP
                // response that the request is writing.
                FileServerProxyManage.Download(tFile);
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "文件下载发生错误。", ex);
                // Relies on HttpContext.Current being set, so this error path needs to run inside
                // an ASP.NET request; the message is appended to whatever the response already
                // holds.
                HttpContext.Current.Response.Write(string.Format(ResManager.LoadKDString("文件下载发生错误，错误提示信息：{0}", "0025332030033398", SubSystemType.BOS), ex));
            }
        }

        public void DownloadAttachment(TFileInfo tFile)
        {
            try
            {
                // Uses a separate manager method from Download but the same error wording and
                // resource key, so the two failures cannot be told apart from the response text.
                FileServerProxyManage.DownloadAttachment(tFile);
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "文件下载发生错误。", ex);
                HttpContext.Current.Response.Write(string.Format(ResManager.LoadKDString("文件下载发生错误，错误提示信息：{0}", "0025332030033398", SubSystemType.BOS), ex));
            }
        }
        /// <summary>
        /// 客户端根据文件相对路径请求文件本体，以字节数组的形式返回
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public byte[] GetFileData(TFileInfo tFile)
        {
            try
            {
                return FileServerProxyManage.GetFileData(tFile);
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "文件下载发生错误。", ex);
                // A byte array has no message field, so the exception is logged and rethrown with
                // "throw;" to keep its original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// 文件分块下载
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public FileDownloadResult GetFileByPart(TFileInfo tFile)
        {
            var result = new FileDownloadResult();

            try
            {
                // On failure the caller gets a default FileDownloadResult whose only set field is
                // Message; IsLast keeps its default here, unlike the save-local methods below.
                result = FileServerProxyManage.GetFileByPart(tFile);
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("文件分块下载发生错误，错误提示信息：{0}", "0025332030033389", SubSystemType.BOS), ex);
                Logger.Error("BOS", "文件分块下载发生错误。", ex);
            }
            return result;
        }

        /// <summary>
        /// 下载文件至应用服务器本地
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public FileDownloadResult DownloadSaveLocal(TFileInfo tFile)
        {
            // The fallback is marked as the last part, so a failed call still reports that no
            // further parts follow; a successful call replaces it with the manager's own result
            // and IsLast value.
            var result = new FileDownloadResult { IsLast = true };

            try
            {
                result = FileServerProxyManage.DownloadSaveLocal(tFile);
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("下载文件至应用服务器本地发生错误，错误提示信息：{0}", "0025332030033390", SubSystemType.BOS), ex);
                Logger.Error("BOS", "下载文件至应用服务器本地发生错误。", ex);
            }
            return result;
        }

        /// <summary>
        /// 下载文件至应用服务器本地
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public FileDownloadResult DownloadSwfSaveLocal(TFileInfo tFile)
        {
            var result = new FileDownloadResult { IsLast = true };

            try
            {
                // Same pattern as DownloadSaveLocal, calling the swf-specific manager method with
                // its own error text.
                result = FileServerProxyManage.DownloadSwfSaveLocal(tFile);
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("下载Swf文件至应用服务器本地发生错误，错误提示信息：{0}", "0025332030033391", SubSystemType.BOS), ex);
                Logger.Error("BOS", "下载Swf文件至应用服务器本地发生错误。", ex);
            }
            return result;
        }

        /// <summary>
        /// 下载文件至应用服务器本地
        /// </summary>
        /// <returns></returns>
        public FileDownloadResult DownloadPreviewFileSaveLocal(TFileInfo tFile)
        {
            var result = new FileDownloadResult { IsLast = true };

            try
            {
                // Same pattern again for preview files, with its own resource key.
                result = FileServerProxyManage.DownloadPreviewFileSaveLocal(tFile);
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("下载预览文件至应用服务器本地发生错误，错误提示信息：{0}", "0025332030033392", SubSystemType.BOS), ex);
                Logger.Error("BOS", "下载预览文件至应用服务器本地发生错误。", ex);
            }
            return result;
        }

        /// <summary>
        /// 删除已经上传的文件
        /// </summary>
        /// <param name="tFile">要删除的条件</param>
        /// <returns>返回删除是否成功和判断条件</returns>
        public DeleteResult Delete(TFileInfo tFile)
        {
            DeleteResult result = new DeleteResult();

            try
            {
                // The manager's DeleteResult replaces the fallback only when the call returns; a
                // throw leaves an empty result with just the message set.
                result = FileServerProxyManage.Delete(tFile);
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("文件删除发生错误，错误提示信息：{0}", "0025332030033393", SubSystemType.BOS), ex);
                Logger.Error("BOS", "文件删除发生错误。", ex);
            }

            return result;
        }

        /// <summary>
        /// 删除历史迁移附件
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public DeleteResult DeleteTransferRecord(TFileInfo tFile)
        {
            DeleteResult result = new DeleteResult();

            try
            {
                // Removes records of transferred attachments rather than a file named by the
                // caller; errors use their own resource key.
                result = FileServerProxyManage.DeleteTransferRecord(tFile);
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("历史迁移附件删除发生错误，错误提示信息：{0}", "0025332030033399", SubSystemType.BOS), ex);
                Logger.Error("BOS", "历史迁移附件删除发生错误。", ex);
            }

            return result;
        }

        /// <summary>
        /// 删除已经上传的文件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="kFile">文件信息对象</param>
        /// <returns>返回删除是否成功和判断条件</returns>
        public DeleteResult DeleteOnly(Context ctx, KDFile kFile)
        {
            DeleteResult result = new DeleteResult();

            try
            {
                // Takes a context and a KDFile instead of a TFileInfo, but shares the delete error
                // message and resource key with Delete.
                result = FileServerProxyManage.DeleteOnly(ctx, kFile);
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("文件删除发生错误，错误提示信息：{0}", "0025332030033393", SubSystemType.BOS), ex);
                Logger.Error("BOS", "文件删除发生错误。", ex);
            }

            return result;
        }

        /// <summary>
        /// 在线预览文档文件
        /// </summary>
        /// <param name="tFile"></param>
        public void OnLinePreview(TFileInfo tFile)
        {
            try
            {
                FileServerProxyManage.OnLinePreview(tFile);
            }
            catch (ThreadAbortException)
            {
                //忽视线程终止异常
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "在线预览发生错误。", ex);
                // Writes the error into the HTTP response like Download, so it also depends on
                // HttpContext.Current being present.
                HttpContext.Current.Response.Write(string.Format(ResManager.LoadKDString("在线预览发生错误，错误提示信息：{0}", "0025332030033394", SubSystemType.BOS), ex));
            }
        }

        /// <summary>
        /// 图片在线预览
        /// </summary>
        /// <param name="tFile">预览的图片文件</param>
        /// <returns>返回预览文件的文件流数组</returns>
        public byte[] ImagePreview(TFileInfo tFile)
        {
            try
            {
                return FileServerProxyManage.ImagePreview(tFile);
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "图片在线预览发生错误。", ex);
                // Image bytes have no place for a message, so the exception is logged and rethrown
                // unchanged.
                throw;
            }
        }
        /// <summary>
        /// 多实例文件：已经生成过的文件列表
        /// </summary>
        public static ConcurrentDictionary<string, bool> CurGenerateSwfFileIdList = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// 重新生成swf预览文件
        /// </summary>
        /// <param name="tFile">要下载的文件信息对象</param>
        /// <param name="kFile">文件信息对象</param>
        /// <returns></returns>
        public FileDownloadResult GenerateSwfFile(TFileInfo tFile, out KDFile kFile)
        {
            // Set before the try because an out parameter must be assigned on every return path,
            // including the catch; since this call sits outside the try, an exception from
            // InitKDFile reaches the caller instead of being turned into a message.
            kFile = FileServerProxyManage.InitKDFile(tFile);
            var result = new FileDownloadResult();

            try
            {
                // kFile is passed by ref so the manager can update or replace the object the
                // caller receives through the out parameter.
                var tempResult = FileServerProxyManage.GenerateSwfFile(tFile, ref kFile);

                // Only Success and Message are copied from the manager's result; any other fields
                // it set are dropped from the returned result.
                result.Success = tempResult.Success;
                result.Message = tempResult.Message;
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("重新生成预览文件发生错误，错误提示信息：{0}", "0025332030033396", SubSystemType.BOS), ex);
                Logger.Error("BOS", "重新生成swf文件发生错误。", ex);
            }
            return result;
        }

        /// <summary>
        /// 重新生成预览文件
        /// </summary>
        /// <param name="tFile">要下载的文件信息对象</param>
        /// <param name="kFile">文件信息对象</param>
        /// <returns></returns>
        public FileDownloadResult GeneratePreviewFile(HttpRequest httpRequest, TFileInfo tFile, out KDFile kFile)
        {
            // Same out-parameter rule as GenerateSwfFile: assigned first, outside the try, so
            // exceptions from InitKDFile propagate.
            kFile = FileServerProxyManage.InitKDFile(tFile);
            var result = new FileDownloadResult();

            try
            {
                // The incoming HTTP request is forwarded so the manager can use it while building
                // the preview; as above, only Success and Message are kept.
                var tempResult = FileServerProxyManage.GeneratePreviewFile(httpRequest, tFile, ref kFile);

                result.Success = tempResult.Success;
                result.Message = tempResult.Message;
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("重新生成预览文件发生错误，错误提示信息：{0}", "0025332030033396", SubSystemType.BOS), ex);
                Logger.Error("BOS", "重新生成预览文件发生错误。", ex);
            }
            return result;
        }

        /// <summary>
        /// 检查云附件参数值是否合法
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public CheckFileServiceResult CheckFileService(FileServiceConArg arg)
        {
            var result = new CheckFileServiceResult();

            try
            {
                result = FileServerProxyManage.CheckFileService(arg);
            }
            catch (Exception ex)
            {
                // Check results report failures as entries rather than a single message, so the
                // exception becomes one failed item whose Message is the full ex.ToString() text.
                result.ItemsCheckResult.Add(new CheckFileServiceResult.ItemCheckResult
                {
                    Name = ResManager.LoadKDString("检查文件服务运行情况时发生错误", "0025332030033397", SubSystemType.BOS),
                    Message = ex.ToString(),
                    SuccessStatus = false,
                    MessageType = MessageType.Normal
                });
                Logger.Error("BOS", "检查文件服务运行情况时发生错误。", ex);
            }

            return result;
        }

        /// <summary>
        /// 公有云单实例：返回启用的文件服务器地址
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public string GetFileServiceServerUrl(TFileInfo tFile)
        {
            try
            {
                return FileServerProxyManage.GetFileServiceServerUrl(tFile);
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "返回启用的文件服务器地址。", ex);
                // Returns a bare string, so there is no result object to carry an error and the
                // exception is rethrown after logging.
                throw;
            }
        }

        /// <summary>
        /// 公有云单实例：映射公有云附件
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public FileServiceResult OnlineFileMapping(TFileInfo tFile)
        {
            var result = new FileServiceResult();

            try
            {
                // Starts mapping cloud attachments to the file server; on failure the caller gets
                // a fresh FileServiceResult with only Message set.
                result = FileServerProxyManage.OnlineFileMapping(tFile);
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("公有云附件映射至文件服务器发生错误，错误提示信息：{0}", "0025332030032666", SubSystemType.BOS), ex);
                Logger.Error("BOS", "公有云附件映射至文件服务器发生错误。", ex);
            }
            return result;
        }

        /// <summary>
        /// 公有云单实例：终止附件映射
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public FileServiceResult AbortOnlineFileMapping(TFileInfo tFile)
        {
            var result = new FileServiceResult();

            try
            {
                // Stops a mapping started through OnlineFileMapping, with the same
                // fallback-and-message handling.
                result = FileServerProxyManage.AbortOnlineFileMapping(tFile);
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("终止公有云附件映射发生错误，错误提示信息：{0}", "0025332030032667", SubSystemType.BOS), ex);
                Logger.Error("BOS", "终止公有云附件映射发生错误。", ex);
            }
            return result;
        }

        /// <summary>
        /// 公有云单实例：返回映射进度信息
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public QueryMapInfoResult QueryMappingProgress(TFileInfo tFile)
        {
            var result = new QueryMapInfoResult();

            try
            {
                // Reports how far a mapping has progressed; a failure returns an empty
                // QueryMapInfoResult carrying only the error message.
                result = FileServerProxyManage.QueryMappingProgress(tFile);
            }
            catch (Exception ex)
            {
                result.Message = string.Format(ResManager.LoadKDString("返回映射进度时发生错误，错误提示信息：{0}", "0025332030032668", SubSystemType.BOS), ex);
                Logger.Error("BOS", "返回映射进度时发生错误。", ex);
            }
            return result;
        }

    }
}
