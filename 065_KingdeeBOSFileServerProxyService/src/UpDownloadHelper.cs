/*
 * Gives a form view's user access to attachments: download links for files on the file server,
 * temporary web copies of database-stored files, and online preview. Preview sends images to a
 * picture form. For database-stored content with no file id, it first moves the bytes to the file
 * server in 1048576-byte chunks. It then reads the file's conversion record and either opens a
 * browser form on the converted file or queues a background regeneration. The static in-progress
 * map on UpDownloadService is shared by the check methods, which add a file id before queueing
 * work, and the generate methods, which remove it when the work ends.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Objects.OnLineView;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.Core.Utils;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Util;
using Kingdee.BOS.FileConvert.Core;

namespace Kingdee.BOS.FileServer.ProxyService
{
    /// <summary>
    /// 文件上传下载助手
    /// </summary>
    public static class UpDownloadHelper
    {
        /// <summary>
        /// 将FileServer的文件下载到本地
        /// </summary>
        /// <param name="view"></param>
        /// <param name="info"></param>
        public static void DownloadFileFromFileServer(IDynamicFormView view, AttachmentBase info)
        {
            // Rejects a null attachment or one without a file id before view.Context or the
            // request is read, so an attachment known only by database content ends here with the
            // not-found exception.
            if (info == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.FileId))
            {
                throw new KDException("GetAttachmentContent",
                    ResManager.LoadKDString("数据库中不存在该文件。", "002011000005276", SubSystemType.BOS));
            }

            var actions = new JSONArray();
            var obj = new JSONObject();
            string appSiteOuterNetUrl = FileServerHelper.GetAppSiteOuterNetUrl(view.Context, HttpContext.Current.Request);
            // The current ticks make each generated URL differ between calls, and the download
            // page receives the database id and user token through the query string.
            var downLoadURL = string.Format("{0}FileUpLoadServices/download.aspx?fileId={1}&dbId={2}&t={3}&token={4}",
                appSiteOuterNetUrl, info.FileId, view.Context.DBId, DateTime.Now.Ticks, view.Context.UserToken);
            // The whole URL, not just its values, is URL-encoded before it goes into the
            // openUrlWindow action payload.
            obj.Put("url", HttpUtility.UrlEncode(downLoadURL));
            obj.Put("title", ResManager.LoadKDString("文件下载-", "002011010000511", SubSystemType.BOS));
            obj.Put("desc", ResManager.LoadKDString("请点击打开附件：", "002011030004354", SubSystemType.BOS));
            obj.Put("urltitle", info.FileName);
            actions.Add(obj);
            view.AddAction("openUrlWindow", actions);
        }

        /// <summary>
        /// 将数据库的文件下载到本地
        /// </summary>
        /// <param name="view"></param>
        /// <param name="info"></param>
        public static void DownloadFileFromDatabase(IDynamicFormView view, AttachmentBase info)
        {
            // Only FileContent is checked, so an attachment whose bytes were not loaded fails here
            // even if it also has a file-server id.
            if (info == null || info.FileContent == null)
            {
                throw new KDException("GetAttachmentContent",
                    ResManager.LoadKDString("数据库中不存在该文件。", "002011000005276", SubSystemType.BOS));
            }

            string tempSaveDir = HttpContext.Current.Server.MapPath(KeyConst.TEMPFILEPATH);
            string saveFileName = GetFormatAttachmentName(info.FileName);
            // One generated name serves both the disk path and, URL-encoded, the link, so the link
            // points at the file written below.
            string attachAbsolutePath = Path.Combine(tempSaveDir, saveFileName);
            // When GetWebAppRootUrl returns an empty string, the link becomes root-relative,
            // starting with "/" followed by the TEMPFILEPATH folder.
            string attachUrl = GetWebAppRootUrl() + "/" + KeyConst.TEMPFILEPATH + "/" + HttpUtility.UrlEncode(saveFileName);
            // The folder must exist first, because WriteAllBytes does not create missing
            // directories.
            if (!Directory.Exists(tempSaveDir))
            {
                Directory.CreateDirectory(tempSaveDir);
            }
            if (File.Exists(attachAbsolutePath))
            {
                File.Delete(attachAbsolutePath);
            }
            File.WriteAllBytes(attachAbsolutePath, info.FileContent);

            // The download form gets the link in "url" and shows the original, unformatted file
            // name as its link text.
            DynamicFormShowParameter formShow = new DynamicFormShowParameter();
            formShow.FormId = "BOS_FileDownLoad";
            formShow.CustomParams.Add("url", attachUrl);
            formShow.CustomParams.Add("linktext", info.FileName);
            view.ShowForm(formShow);
        }


        /// <summary>
        /// 获取附件名称（无括号无空格）
        /// </summary>
        /// <returns></returns>
        private static string GetFormatAttachmentName(string attachmentName)
        {
            // A null, empty or whitespace name yields an empty result.
            string saveFileName = string.Empty;
            if (!string.IsNullOrWhiteSpace(attachmentName))
            {
                string pureName = attachmentName;
                string postFixName = string.Empty;
                // The split is at the last dot, so "a.b.pdf" keeps ".pdf" as the extension and
                // "a.b" as the name to clean; ".cfg" gives an empty name part and ".cfg" as the
                // extension.
                int postFixIndex = attachmentName.LastIndexOf('.');
                if (postFixIndex >= 0)
                {
                    pureName = attachmentName.Substring(0, postFixIndex);
                    postFixName = attachmentName.Substring(postFixIndex);
                }
                // Only the part before the extension goes through GetUrlValidFileName; the
                // extension is appended unchanged.
                pureName = PathUtils.GetUrlValidFileName(pureName);
                // A timestamp with hundredths of a second is added to the name so repeated
                // downloads of the same attachment get separate temp files, e.g.
                // "report_2024010112300512.pdf". A name without a dot gets no extension.
                saveFileName = pureName + "_" + DateTime.Now.ToString("yyyyMMddHHmmssff") + postFixName;
            }
            return saveFileName;
        }

        private static string GetWebAppRootUrl()
        {
            Uri webUri;
            // Returns AbsoluteUri only when ApplicationPath parses as an absolute URI; otherwise
            // the empty string makes the caller build a root-relative link.
            if (Uri.TryCreate(HttpContext.Current.Request.ApplicationPath, UriKind.Absolute, out webUri))
            {
                return webUri.AbsoluteUri;
            }
            return "";
        }

        /// <summary>
        /// 在线预览附件
        /// </summary>
        /// <param name="view"></param>
        /// <param name="info"></param>
        public static void OnLineViewFile(IDynamicFormView view, AttachmentBase info)
        {
            //如果是图片，直接预览
            if (IsPicAttachment(view.Context, info.FileExtName))
            {
                // Images skip conversion and open in the picture preview form, whatever their
                // storage.
                OnLineViewPicFile(view, info);
                return;
            }
            //数据库文件线上环境暂不支持预览，
            if (info.FileStorage.Equals("0"))//数据库附件
            {
                // Storage "0" marks database content; public cloud deployments stop here with a
                // message.
                if (DataCenterService.IsDeployAsPublicCloud(null))
                {
                    view.ShowMessage(ResManager.LoadKDString("线上环境暂不支持数据库文件在线预览。", "002011000005269", SubSystemType.BOS));
                    return;
                }
                //线下环境，先将附件存储到文档管理
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.FileId))
                {
                    // OnLineViewDBFile uploads the bytes and writes the new id into info.FileId so
                    // the check below passes. A database attachment that already has a file id is
                    // previewed from that id without re-uploading.
                    OnLineViewDBFile(view.Context, info);
                }
            }

            //只能用文件服务器中的附件才能预览
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.FileId))
            {
                // A file-server attachment without an id returns with no message.
                return;
            }
            string strFileId = info.FileId;
            string strFileName = info.FileName;

            //获得附件swf转换路径等信息
            OnLineView onLineViewObj = OnLineViewServiceHelper.GetSwfInfo(view.Context, strFileId);
            // A context with no tenant id, when the new preview service is off, uses the swf
            // checker. A tenant id or the new service switch selects the preview-file checker.
            // Each checker returns true after showing its own message, and preview then stops.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(view.Context.TenantId) && !KDConfiguration.Current.IsUseNewPreviewService)
            {
                if (CheckIsSwfConvertError(view, strFileId, onLineViewObj))
                {
                    return;
                }
            }
            else
            {
                if (CheckIsPreviewFileConvertError(view, strFileId, onLineViewObj))
                {
                    return;
                }
            }
            JSONObject op = new JSONObject();
            //query参数传入swf路径中文件id及isPrint参数
            string strTicks = DateTime.Now.Ticks.ToString();
            string appSiteOuterNetUrl = FileServerHelper.GetAppSiteOuterNetUrl(view.Context, HttpContext.Current.Request);
            // The placeholders are out of order: {5} is the site URL, {0} the swf folder, {1} the
            // file id, {2} the literal "&isprint=1", {3} the token and {4} the ticks. With folder
            // "P/" and id "F1", the query starts "filepath=P/F1.swf&isprint=1&token=", so isprint
            // is a separate parameter.
            op["source"] = string.Format("{5}FileUpLoadServices/download.aspx?filepath={0}{1}.swf{2}&token={3}&fileId={1}&ticks={4}", onLineViewObj.SwfLocationPath, strFileId, "&isprint=1", view.Context.UserToken, strTicks, appSiteOuterNetUrl);
            //根据系统参数设置网页宽度和高度
            object fullScreenParameter = SystemParameterServiceHelper.GetParamter(view.Context, 0L, 0L, "BOS_PlatformConfig", IsFullScreenOnlinePreview, 0L);
            // A true platform parameter sizes the browser form to the client's available area; a
            // missing or false value gives a fixed 810 by 545.
            if (fullScreenParameter != null && ObjectUtils.Object2Bool(fullScreenParameter, false))
            {
                op["height"] = view.Context.ClientInfo.AvailableAreaSize.Height;
                op["width"] = view.Context.ClientInfo.AvailableAreaSize.Width;
            }
            else
            {
                op["height"] = 545;
                op["width"] = 810;
            }

            op["isweb"] = false;
            op["ismodal"] = false;
            op["title"] = strFileName;
            var dya = new JSONObject();
            // The name reuses the ticks from the source URL, e.g. "F1_<ticks>.swf", and is stored
            // under the PreviewFileName key that DeletePreviewFile reads.
            dya["PreviewFileName"] = string.Format("{0}_{1}.swf", strFileId, strTicks);
            op["data"] = new JSONArray() { dya };
            view.AddAction("ShowKDWebbrowseForm", op);
            // The action is added before this send, so the send carries it to the client.
            view.SendDynamicFormAction(view);//同步等待网页返回
        }

        /// <summary>
        /// 删除转换的swf文件
        /// </summary>
        /// <param name="data"></param>
        public static void DeletePreviewFile(JSONArray data)
        {
            // Null or empty data leaves the temp folder untouched.
            if (ListUtils.IsEmpty(data))
            {
                return;
            }
            // Each entry is treated as a dictionary, and entries without PreviewFileName are
            // skipped.
            foreach (Dictionary<string, Object> pair in data)
            {
                if (pair.Keys.Contains("PreviewFileName"))
                {
                    string strPreviewFileName = pair["PreviewFileName"].ToString();
                    // Dropping the extension lets the search below match any temp file or folder
                    // whose full path contains the base name, e.g. "F1_123" for "F1_123.swf".
                    string previewFileNameWithoutExt = Path.GetFileNameWithoutExtension(strPreviewFileName);

                    //3.0环境iis下的路径，开发环境下的路径也为iis配置的虚拟目录
                    string tempDir = HttpContext.Current.Server.MapPath("FileUpLoadServices\\FileUpLoadsTempfilePath");

                    var filePaths = Directory.GetFiles(tempDir);
                    // FirstOrDefault returns null when nothing matches, and File.Exists(null) is
                    // false, so control falls through to the folder search.
                    var deleteFile = filePaths.FirstOrDefault(filePath => filePath.Contains(previewFileNameWithoutExt));
                    if (File.Exists(deleteFile))
                    {
                        File.Delete(deleteFile);
                        // The first match, whether file or folder, ends the whole loop, so a call
                        // deletes at most one item.
                        break;
                    }

                    var dirPath = Directory.GetDirectories(tempDir);
                    var deleteDir = dirPath.FirstOrDefault(filePath => filePath.Contains(previewFileNameWithoutExt));
                    if (deleteDir != null && Directory.Exists(deleteDir))
                    {
                        SwfTempDirHelper.DeleteDirectory(deleteDir);
                        break;
                    }

                }
            }
        }

        #region 文件在线预览相关

        /// <summary>
        /// 全屏显示在线预览
        /// </summary>
        private const String IsFullScreenOnlinePreview = "IsFullScreenOnlinePreview";

        /// <summary>
        /// 分块上传的最大字节数
        /// </summary>
        private const int UploadMaxSize = 1048576;

        /// <summary>
        /// 线上图片预览
        /// </summary>
        /// <param name="view"></param>
        /// <param name="attach"></param>
        private static void OnLineViewPicFile(IDynamicFormView view, AttachmentBase attach)
        {
            // pic holds the database bytes as base64 for storage "0", or the file id for any other
            // non-blank storage; the picture form receives it as "FieldKey".
            Object pic;
            var showParams = new DynamicFormShowParameter();
            // Storage is compared as a string, and database content must be loaded or the
            // not-found exception is thrown.
            if (attach.FileStorage == "0")
            {
                if (attach.FileContent == null)
                {
                    throw new KDException("GetAttachmentContent",
                        ResManager.LoadKDString("数据库中不存在该文件。", "002011000005276", SubSystemType.BOS));
                }
                pic = attach.FileContent.ToBase64();
            }
            else if (attach.FileStorage != "0" && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(attach.FileStorage))
            {
                pic = attach.FileId;
            }
            else
            {
                // Null or blank storage shows a message and opens no form.
                view.ShowMessage(ResManager.LoadKDString("未知的文件存储位置。", "002011000001949", SubSystemType.BOS));
                return;
            }
            showParams.CustomParams.Add("FileStorage", attach.FileStorage);
            //根据系统参数设置网页宽度和高度
            var fullScreenParameter = SystemParameterServiceHelper.GetParamter(view.Context, 0L, 0L, "BOS_PlatformConfig", IsFullScreenOnlinePreview, 0L);
            showParams.CustomParams.Add("FileName", attach.FileName);
            showParams.FormId = "BOS_PicturePreview";
            // ParentPageId ties the picture form to the calling page.
            showParams.ParentPageId = view.PageId;
            if (fullScreenParameter != null && ObjectUtils.Object2Bool(fullScreenParameter, false))
            {
                // Full screen requests an oversized 10000 by 10000; otherwise the form is 800 by
                // 500.
                showParams.Width = 10000;
                showParams.Height = 10000;
            }
            else
            {
                showParams.Width = 800;
                showParams.Height = 500;
            }
            showParams.CustomParams.Add("FieldKey", pic.ToString());
            showParams.CustomParams.Add("IsOnlyView", "True");
            view.ShowForm(showParams);
        }

        /// <summary>
        /// 是否图片类附件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fileExtName"></param>
        /// <returns></returns>
        private static bool IsPicAttachment(Context ctx, string fileExtName)
        {
            // A blank extension is never treated as an image.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileExtName))
            {
                return false;
            }
            // WPF and Silverlight clients use the SL list, and every other client type uses the H5
            // list; both are '|'-separated configuration strings.
            var allowtypes = ctx.ClientType == ClientType.WPF || ctx.ClientType == ClientType.Silverlight
                ? KDConfiguration.Current.AllowOnLineViewImgTypeListForSL.Split('|')
                : KDConfiguration.Current.AllowOnLineViewImgTypeListForH5.Split('|');

            // The extension is lower-cased but not trimmed, and Contains on the array needs an
            // exact match with a list entry.
            return allowtypes.Contains(fileExtName.ToLower());
        }

        /// <summary>
        /// 将数据库附件插入到文档管理
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="attach"></param>
        /// <returns></returns>
        private static void OnLineViewDBFile(Context ctx, AttachmentBase attach)
        {
            if (attach.FileContent == null)
            {
                throw new KDException("GetAttachmentContent",
                    ResManager.LoadKDString("数据库中不存在该文件。", "002011000005276", SubSystemType.BOS));
            }

            byte[] database_attch_data_Array = attach.FileContent;
            // The chunk count rounds up: 2,500,000 bytes give ceil(2.38) = 3 chunks of 1048576,
            // 1048576 and 402848 bytes. Empty content gives zero chunks, so no upload runs and the
            // result check below decides the outcome.
            int splitCount = (int) Math.Ceiling(database_attch_data_Array.Length*1d/UploadMaxSize);
            int startIndex = 0;
            int length = UploadMaxSize;
            UpDownloadService upDownloadService = new UpDownloadService();
            TFileInfo fileInfo = new TFileInfo();
            FileUploadResult rMessage = new FileUploadResult();
            bool last = false;
            for (int i = 1; i <= splitCount; i++)
            {
                // Only the final pass shrinks length to the remainder and sets Last on the
                // request.
                if (splitCount <= i)
                {
                    length = database_attch_data_Array.Length - startIndex;
                    last = true;
                }
                using (var memory = new MemoryStream())
                {
                    memory.Write(database_attch_data_Array, startIndex, length);
                        // Each chunk sends the FileId returned by the previous upload, which ties
                        // all the chunks to one upload; the first chunk sends the id held by a
                        // fresh FileUploadResult.
                        fileInfo.FileId = rMessage.FileId;
                        fileInfo.FileName = attach.FileName;
                        fileInfo.CTX = ctx;
                        fileInfo.Last = last;
                        fileInfo.Stream = memory;
                        // Write leaves the stream at its end, so Position is reset to 0 for the
                        // service to read the chunk from its start.
                        fileInfo.Stream.Position = 0;
                        rMessage = upDownloadService.UploadAttachment(fileInfo);
                }
                // startIndex moves forward by this chunk's length, so the next Write starts where
                // this one ended.
                startIndex += length;
            }
            // Success also requires a positive FileSize; any other outcome throws.
            if (rMessage.Success && rMessage.FileSize > 0)
            {
                // The attachment record is switched to file-server storage under the new id.
                // Setting attach.FileId lets OnLineViewFile continue with that id.
                FileServerHelper.ChangeDB2FileServer(ctx, attach.Id.ToString(), rMessage.FileId);
                attach.FileId = rMessage.FileId;
                System.Threading.Thread.Sleep(1000);
                return;
            }
            throw new KDException("OnLineViewDBFile",
                    ResManager.LoadKDString("数据库附件预览：附件上传失败。", "002011000005279", SubSystemType.BOS));
        }

        /// <summary>
        /// 会转换出错，如果为数据库中的转换失败，再次进行转换
        /// </summary>
        /// <param name="view"></param>
        /// <param name="fileId"></param>
        /// <param name="onLineViewObj"></param>
        /// <returns></returns>
        private static bool CheckIsSwfConvertError(IDynamicFormView view, string fileId, OnLineView onLineViewObj)
        {
            // A missing conversion record shows an error; every branch that returns true has
            // already shown a message to the user.
            if (onLineViewObj == null)
            {
                view.ShowErrMessage(string.Format(ResManager.LoadKDString("在线预览失败，文档在文件信息表查无记录，请稍后重试。文件编码为“{0}”。", "002011000005727", SubSystemType.BOS), fileId));
                return true;
            }
            if (IsSwfConvertError(onLineViewObj))
            {
                // The shared in-progress map stops a second request from queueing another
                // conversion for a file that is already being regenerated.
                if (UpDownloadService.CurGenerateSwfFileIdList.ContainsKey(fileId))
                {
                    view.ShowMessage(string.Format(ResManager.LoadKDString("正在尝试重新生成预览文件，请稍后重试。文件编码为“{0}”。", "002011000005734", SubSystemType.BOS), fileId));
                    return true;
                }
                // The id is marked before the task is queued; GenerateSwfFileAndUpdateInfo removes
                // it when generation returns.
                UpDownloadService.CurGenerateSwfFileIdList.AddOrUpdate(fileId, true, (k, v) => true);
                //重新生成文件，更新数据库
                Context ctx = view.Context;
                // The conversion runs on the worker queue, and its body reports success or failure
                // to the view, while the completion callback only logs an exception. The
                // "retrying" message below is shown at once, before the task finishes.
                MainWorker.QuequeTask(
                    ctx,
                    () =>
                    {
                        var results = GenerateSwfFileAndUpdateInfo(view.Context, fileId);
                        if (!results.Success)
                        {
                            view.ShowErrMessage(results.Message, ResManager.LoadKDString("文档转换失败。", "002011000005729", SubSystemType.BOS));
                            return;
                        }
                        view.ShowMessage(ResManager.LoadKDString("文档转换成功，可尝试重新预览。", "002011000005730", SubSystemType.BOS));
                    },
                    (AsynResult asyRes) =>
                    {
                        if (!asyRes.Success && asyRes.Exception != null)
                        {
                            Logger.Error("BOS", "文档转换发生未知异常。", asyRes.Exception);
                        }
                    });
                view.ShowMessage(string.Format(ResManager.LoadKDString("文档为历史转换失败文档，现正在尝试重新生成预览文件，请稍后重试。文件编码为“{0}”。", "002011000005735", SubSystemType.BOS), fileId));
                return true;
            }
            // "Converting" and "NotSupportFileReview" are marker values in the swf path; returning
            // false means the path is usable for the source URL.
            if (onLineViewObj.SwfLocationPath.EqualsIgnoreCase("Converting"))
            {
                view.ShowMessage(string.Format(ResManager.LoadKDString("正在生成预览文件，请稍后重试。文件编码为“{0}”。", "002011000005733", SubSystemType.BOS), fileId));
                return true;
            }
            if (onLineViewObj.SwfLocationPath.EqualsIgnoreCase("NotSupportFileReview"))
            {
                view.ShowMessage(ResManager.LoadKDString("此文档类型不支持在线预览", "002011030028324", SubSystemType.BOS));
                return true;
            }
            return false;
        }

        private static bool CheckIsPreviewFileConvertError(IDynamicFormView view, string fileId, OnLineView onLineViewObj)
        {
            if (onLineViewObj == null)
            {
                view.ShowErrMessage(string.Format(ResManager.LoadKDString("在线预览失败，文档在文件信息表查无记录，请稍后重试。文件编码为“{0}”。", "002011000005727", SubSystemType.BOS), fileId));
                return true;
            }
            // Unlike the swf checker, this one also regenerates when the swf path still reads
            // "Converting" or when the preview path holds "convertError".
            if (IsSwfConvertError(onLineViewObj) || IsPreviewFileConvertError(onLineViewObj) || onLineViewObj.SwfLocationPath.EqualsIgnoreCase("Converting"))
            {
                if (UpDownloadService.CurGenerateSwfFileIdList.ContainsKey(fileId))
                {
                    view.ShowMessage(string.Format(ResManager.LoadKDString("正在尝试重新生成预览文件，请稍后重试。文件编码为“{0}”。", "002011000005734", SubSystemType.BOS), fileId));
                    return true;
                }
                UpDownloadService.CurGenerateSwfFileIdList.AddOrUpdate(fileId, true, (k, v) => true);
                //重新生成文件，更新数据库
                HttpRequest httpRequest = HttpContext.Current.Request;
                MainWorker.QuequeTask(
                    view.Context,
                    () =>
                    {
                        var results = GeneratePreviewFileAndUpdateInfo(view.Context, httpRequest, fileId);
                        if (!results.Success)
                        {
                            view.ShowErrMessage(results.Message, ResManager.LoadKDString("文档转换失败。", "002011000005729", SubSystemType.BOS));
                            return;
                        }
                        view.ShowMessage(ResManager.LoadKDString("文档转换成功，可尝试重新预览。", "002011000005730", SubSystemType.BOS));
                    },
                    (AsynResult asyRes) =>
                    {
                        if (!asyRes.Success && asyRes.Exception != null)
                        {
                            Logger.Error("BOS", "文档转换发生未知异常。", asyRes.Exception);
                        }
                    });
                view.ShowMessage(string.Format(ResManager.LoadKDString("文档为历史转换失败文档，现正在尝试重新生成预览文件，请稍后重试。文件编码为“{0}”。", "002011000005735", SubSystemType.BOS), fileId));
                return true;
            }
            // Reached only when the swf path is not "Converting", so this catches a preview path
            // that is still converting.
            if (onLineViewObj.PreviewFilePath.EqualsIgnoreCase("Converting"))
            {
                view.ShowMessage(string.Format(ResManager.LoadKDString("正在生成预览文件，请稍后重试。文件编码为“{0}”。", "002011000005733", SubSystemType.BOS), fileId));
                return true;
            }
            // The unsupported marker in either path ends preview.
            if (onLineViewObj.SwfLocationPath.EqualsIgnoreCase("NotSupportFileReview")
                || onLineViewObj.PreviewFilePath.EqualsIgnoreCase("NotSupportFileReview"))
            {
                view.ShowMessage(ResManager.LoadKDString("此文档类型不支持在线预览", "002011030028324", SubSystemType.BOS));
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查预览文件是是否出错
        /// </summary>
        /// <param name="onLineViewObj"></param>
        /// <returns></returns>
        private static bool IsSwfConvertError(OnLineView onLineViewObj)
        {
            // Returns true only when there is no preview path and the swf path is blank or
            // "convertError". For example, an empty preview path with swf "convertError" is an
            // error, but any non-blank preview path makes the result false.
            return ObjectUtils.IsNullOrEmptyOrWhiteSpace(onLineViewObj.PreviewFilePath)
                   && (ObjectUtils.IsNullOrEmptyOrWhiteSpace(onLineViewObj.SwfLocationPath)
                       || onLineViewObj.SwfLocationPath.EqualsIgnoreCase("convertError"));
        }

        /// <summary>
        /// 文档转换出错
        /// </summary>
        /// <param name="onLineViewObj"></param>
        /// <returns></returns>
        private static bool IsPreviewFileConvertError(OnLineView onLineViewObj)
        {
            // Flags "convertError" in the preview path; IsSwfConvertError returns false whenever
            // the preview path is non-blank, so it does not catch this case.
            return onLineViewObj.PreviewFilePath.EqualsIgnoreCase("convertError");
        }

        /// <summary>
        /// 生成wsf 文件，并更新数据库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strFileId">单据文件Id</param>
        /// <returns></returns>
        private static FileDownloadResult GenerateSwfFileAndUpdateInfo(Context ctx, string strFileId)
        {
            UpDownloadService upDownloadService = new UpDownloadService();

            var requestParam = new TFileInfo {FileId = strFileId, CTX = ctx};
            KDFile kdFile;
            // The out parameter kdFile is assigned on both success and failure, and it is passed
            // to the update below either way.
            var results = upDownloadService.GenerateSwfFile(requestParam, out kdFile);

            //从正在转换的list中移除
            bool dummy;
            // The id leaves the in-progress map as soon as generation returns, success or not, so
            // a later preview can queue a new attempt.
            UpDownloadService.CurGenerateSwfFileIdList.TryRemove(strFileId, out dummy);

            if (results.Success)
            {
                // Only a successful result gets the attachment's file id stamped on kdFile; on
                // failure, UpdateSwfLocation receives kdFile as the service returned it.
                kdFile.ID = strFileId;
            }

            FileServerHelper.UpdateSwfLocation(ctx, kdFile);
            return results;
        }

        /// <summary>
        /// 生成pdf 预览文件，并更新数据库
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="httpRequest"></param>
        /// <param name="strFileId"></param>
        /// <returns></returns>
        private static FileDownloadResult GeneratePreviewFileAndUpdateInfo(Context ctx, HttpRequest httpRequest,string strFileId)
        {
            UpDownloadService upDownloadService = new UpDownloadService();

            var requestParam = new TFileInfo { FileId = strFileId, CTX = ctx };
            KDFile kdFile;
            // Follows the flow of GenerateSwfFileAndUpdateInfo, but uses the request captured by
            // the check method and stores the result through UpdatePreviewInfo.
            var results = upDownloadService.GeneratePreviewFile(httpRequest, requestParam, out kdFile);

            //从正在转换的list中移除
            bool dummy;
            // As in the swf path, the id is cleared whatever the result, so a later preview can
            // queue another regeneration.
            UpDownloadService.CurGenerateSwfFileIdList.TryRemove(strFileId, out dummy);

            if (results.Success)
            {
                // The id is stamped only on success; UpdatePreviewInfo still runs on failure with
                // kdFile as the service returned it.
                kdFile.ID = strFileId;
            }

            FileServerHelper.UpdatePreviewInfo(ctx, kdFile);
            return results;
        }

        #endregion
    }
}
