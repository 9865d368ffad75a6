/*
 * Routes file-service work for each data center to either a cloud-storage proxy or an IIS
 * file-server proxy: uploads, streamed and attachment downloads, thumbnails, online previews,
 * deletions, IIS file mapping and connection checks. Two static caches drive the choice.
 * CurrentProxy holds, per DBId, the proxy that SetCurrentProxy picks as the default. The download
 * caches hold per-file proxies that GetFileServiceProxy picks from where each file is stored. Both
 * are rebuilt when the storage configuration version from the management site changes. Most file
 * operations load the KDFile record through InitKDFile, pick a proxy and delegate to it. Downloads
 * stream base64 parts into the current HTTP response or a local file, optionally at a capped rate.
 */
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.FileConvert.Core;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Contract;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.Core.Object.Enum;
using Kingdee.BOS.FileServer.Core.Utils;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using Kingdee.BOS.BusinessEntity.OSS.Enums;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.ServiceHelper.OSS;

namespace Kingdee.BOS.FileServer.ProxyService
{
    /// <summary>
    /// Static only, so every field below is shared by all requests and all data centers in the
    /// process.
    /// </summary>
    internal class FileServerProxyManage
    {
        #region 字段属性

        /// <summary>
        /// Proxy picked by SetCurrentProxy for each DBId. An entry is null while a pick is in
        /// progress, and it stays null when neither proxy reports itself as the default.
        /// </summary>
        private static readonly ConcurrentDictionary<string, IFileServerProxy> CurrentProxy = new ConcurrentDictionary<string, IFileServerProxy>();
        /// <summary>
        /// For each DBId, the "{DBId}_{version}" string that CurrentProxy was last picked for. A
        /// match lets SetCurrentProxy return at once.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> CurrentVersionDic = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Single lock for every data center. It makes proxy re-selection in SetCurrentProxy run
        /// one at a time.
        /// </summary>
        private static object _object = new object();

        /// <summary>
        /// For each DBId, the configuration version that the two download-proxy caches below were
        /// built under.
        /// </summary>
        private static readonly ConcurrentDictionary<string, string> CurrentProxyVersionDic = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Cloud proxies keyed "{DBId}_{FileStorage}". The field is not readonly because
        /// GetFileServiceProxy swaps in a new dictionary when the version changes.
        /// </summary>
        private static ConcurrentDictionary<string, IFileServerProxy> _dctCloudDownProxy = new ConcurrentDictionary<string, IFileServerProxy>();
        /// <summary>
        /// IIS proxies keyed "{DBId}_{FileServerId}". Like the cloud cache, it is replaced as a
        /// whole on a version change.
        /// </summary>
        private static ConcurrentDictionary<string, IFileServerProxy> _dctIISDownProxy = new ConcurrentDictionary<string, IFileServerProxy>();

        private static string _baseFSDirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileUpLoadServices");

        /// <summary>
        /// Function id used both to test whether user-behavior logging is on and to tag the
        /// online-view log entry.
        /// </summary>
        private const int OnlineViewDocFunctionId = 139;

        #endregion

        /// <summary>
        /// 根据当前配置设置当前数据中心使用的文件服务提供程序。
        /// </summary>
        /// <param name="ctx"></param>
        public static void SetCurrentProxy(Context ctx)
        {
            // The version is fetched from the management site on every call, before the cache is
            // consulted. So each call pays for one remote request even when nothing changed.
            var localServiceProxy = new MC.ServiceFacade.PelvaRa.FileServerCacheServiceProxy();
            localServiceProxy.HostURL = KDConfiguration.Current.ManagementSiteUrl;
            var version = localServiceProxy.GetFileServerConfigVersion(ctx, "StorageService");
            // The DBId is prefixed so that versions compare per data center: DBId "A1" with
            // version "5" gives "A1_5".
            var curConfigVersion = string.Format("{0}_{1}", ctx.DBId, version);
            string currentVersionInCache;
            // Lock-free fast path: if the cached version matches, the proxy already in
            // CurrentProxy is still valid.
            if (CurrentVersionDic.TryGetValue(ctx.DBId, out currentVersionInCache) &&
                StringUtils.EqualsIgnoreCase(curConfigVersion, currentVersionInCache))
            {
                return;
            }
            // Checked again under the lock, because another thread may have finished the same
            // re-selection while this one waited.
            lock (_object)
            {
                if (CurrentVersionDic.TryGetValue(ctx.DBId, out currentVersionInCache) &&
                    StringUtils.EqualsIgnoreCase(curConfigVersion, currentVersionInCache))
                {
                    return;
                }
                // The entry is cleared before probing. If no proxy qualifies and the exception
                // below is thrown, callers that index CurrentProxy see null rather than the old
                // proxy. Because the version is not recorded in that case, the next call probes
                // again.
                CurrentProxy[ctx.DBId] = null;
                var cloudFileServerProxy = new CloudFileServerProxy();
                // Cloud is probed before IIS, so if both report default use, the cloud proxy wins.
                if (cloudFileServerProxy.IsDefaultUsed(ctx))
                {
                    CurrentProxy[ctx.DBId] = cloudFileServerProxy;
                    CurrentVersionDic[ctx.DBId] = curConfigVersion;
                    return;
                }
                var iisFileServerProxy = new IISFileServerProxy();
                if (iisFileServerProxy.IsDefaultUsed(ctx))
                {
                    CurrentProxy[ctx.DBId] = iisFileServerProxy;
                    CurrentVersionDic[ctx.DBId] = curConfigVersion;
                    return;
                }
                throw new KDException("SetCurrentProxy", ResManager.LoadKDString("没有配置文件服务，请与系统管理员联系。", "0025332030033105", SubSystemType.PLATFORM));
            }
        }

        /// <summary>
        /// Picks a proxy by where this file is stored, not by the current default. Files saved
        /// under an earlier configuration are therefore still read from their own storage. Proxies
        /// are created once per key and reused.
        /// </summary>
        private static IFileServerProxy GetFileServiceProxy(Context ctx, KDFile kFile)
        {
            var localServiceProxy = new
                    MC.ServiceFacade.PelvaRa.FileServerCacheServiceProxy();
            localServiceProxy.HostURL = KDConfiguration.Current.ManagementSiteUrl;
            var version = localServiceProxy.GetFileServerConfigVersion(ctx, "StorageService");
            var curConfigVersion = string.Format("{0}_{1}", ctx.DBId, version);
            string proxyVersionInCache;
            // On a version change for this DBId, both caches are replaced with empty ones. That
            // drops cached proxies for every data center, not just this one, and then the new
            // version is recorded.
            if ((!CurrentProxyVersionDic.TryGetValue(ctx.DBId, out proxyVersionInCache)
                 || !StringUtils.EqualsIgnoreCase(curConfigVersion, proxyVersionInCache)))
            {
                _dctCloudDownProxy = new ConcurrentDictionary<string, IFileServerProxy>();
                _dctIISDownProxy = new ConcurrentDictionary<string, IFileServerProxy>();
                CurrentProxyVersionDic[ctx.DBId] = curConfigVersion;
            }
            IFileServerProxy proxy = null;
            //根据当前附件存储位置，决定使用固定的预览方式
            if (kFile.FileStorage > 0)
            {
                // The field is copied to a local, so the lookup and the insert below use the same
                // dictionary even if another thread swaps the field meanwhile.
                var dctUseProxy = _dctCloudDownProxy;
                // FileStorage above zero means cloud storage. For example, DBId "A1" with
                // FileStorage 2 gives the key "A1_2".
                var proxyKey = string.Format("{0}_{1}", ctx.DBId, kFile.FileStorage);
                if (dctUseProxy.ContainsKey(proxyKey))
                {
                    proxy = dctUseProxy[proxyKey];
                }
                else
                {
                    proxy = new CloudFileServerProxy();
                    // Init runs before the proxy is cached, so cached proxies are always
                    // initialized.
                    proxy.Init(ctx);
                    // If another thread inserted the same key in the meantime, the update delegate
                    // makes this thread's proxy overwrite it.
                    dctUseProxy.AddOrUpdate(proxyKey, proxy, (p, k) => proxy);
                }
            }
            else
            {
                var dctUseProxy = _dctIISDownProxy;
                // Files with FileStorage 0 or less go to the IIS cache, keyed by FileServerId
                // instead of FileStorage.
                var proxyKey = string.Format("{0}_{1}", ctx.DBId, kFile.FileServerId);
                if (dctUseProxy.ContainsKey(proxyKey))
                {
                    proxy = dctUseProxy[proxyKey];
                }
                else
                {
                    proxy = new IISFileServerProxy();
                    proxy.Init(ctx);
                    dctUseProxy.AddOrUpdate(proxyKey, proxy, (p, k) => proxy);
                }
            }
            return proxy;
        }

        /// <summary>
        /// 上传文件方法
        /// </summary>
        /// <param name="file">上传的文件结构体。</param>
        /// <returns>返回文件上传的结果，包括文件编码。若为分片上传，则第一片上传完成时才会有该编码且不为空。若上传失败，可通过 Message 属性查看失败的原因。</returns>
        /// <param name="doNotCheck">检查项中不做的：WhiteList（后缀白名单及内容）、FlowControl（流量控制）、MaxLength（大小上限）。</param>
        public static FileUploadResult Upload(TFileInfo file, params string[] doNotCheck)
        {
            // Checks run in a fixed order: whitelist, flow control, proxy selection, upload, then
            // size. The doNotCheck names are matched exactly, so "whitelist" in another case does
            // not skip the check.
            FileServiceResult fileServiceResult = doNotCheck.Contains("WhiteList") ? new FileServiceResult { Success = true } : ValidateWhiteList(file);
            if (!fileServiceResult.Success)
            {
                return new FileUploadResult()
                {
                    FileId = file.FileId,
                    Success = false,
                    Message = fileServiceResult.Message
                };
            }

            // A flow-controlled data center refuses the upload before any proxy is chosen or any
            // data is sent.
            if (!doNotCheck.Contains("FlowControl") && FileServerHelper.GetIsFlowControlled(file.CTX))
            {
                return new FileUploadResult()
                {
                    FileId = file.FileId,
                    Success = false,
                    Message = MessageResource.FlowControlledMessage
                };
            }

            // Must run before CurrentProxy is indexed. It either fills the entry for this DBId,
            // possibly with null, or throws.
            SetCurrentProxy(file.CTX);
            IFileServerProxy proxy = CurrentProxy[file.CTX.DBId];
            if (proxy == null)
            {
                return new FileUploadResult()
                {
                    FileId = file.FileId,
                    Success = false,
                    Message = ResManager.LoadKDString("没有配置文件服务，请与系统管理员联系。", "0025332030033105", SubSystemType.PLATFORM)
                };
            }
            //文件预览服务类型从系统参数中获取
            file.ViewServiceType = SystemParameterServiceHelper.GetFilePreviewServiceType(file.CTX);
            // Uploads go to the current default proxy. Download paths instead pick a proxy by the
            // stored file's location.
            FileUploadResult result = proxy.Upload(file);
            //文件上传大小控制
            long maxSize = KDConfiguration.Current.FileUploadMaxLength;
            // The limit is in KB and FileSize is in bytes, hence the * 1024. For example, a limit
            // of 1024 allows 1,048,576 bytes, so a 2,000,000-byte result is deleted again by its
            // returned FileId and reported as a failure. The check comes after the upload because
            // the size is only known from the result.
            if (!doNotCheck.Contains("MaxLength") && maxSize > 0 && result.Success && result.FileSize > maxSize * 1024)
            {
                var delFileInfo = new TFileInfo { FileId = result.FileId, CTX = file.CTX };
                new UpDownloadService().Delete(delFileInfo);
                return new FileUploadResult()
                {
                    FileId = file.FileId,
                    Success = false,
                    Message = string.Format(ResManager.LoadKDString("上传失败，文件大小超过允许上传的最大值{0}KB", "0025332030037679", SubSystemType.PLATFORM), maxSize)
                };
            }
            // Only the last part of a successful upload writes the operation log, so earlier parts
            // of a split upload log nothing.
            if (file.Last && result.Success)
            {
                var logInfo = new LogObject();
                logInfo.Environment = OperatingEnvironment.Server;
                logInfo.OperateName = ResManager.LoadKDString("附件上传", "0025332030033693", SubSystemType.PLATFORM); //操作名称
                logInfo.ObjectTypeId = string.Empty; //业务对象标识（必填）  
                logInfo.SubSystemId = string.Empty;    //操作所属子系统
                logInfo.Description = string.Format(ResManager.LoadKDString("通过 UpDownloadService 接口上传附件“{0}”成功，FFileId：{1}，FileSize：{2}B。", "0025332030033694", SubSystemType.PLATFORM), result.FileName, result.FileId, result.FileSize);
                LogServiceHelper.WriteLog(file.CTX, logInfo);
            }
            return result;
        }

        /// <summary>
        /// Runs the extension whitelist by file name first. A whitelist failure is returned without
        /// checking content.
        /// </summary>
        private static FileServiceResult ValidateWhiteList(TFileInfo file)
        {
            FileServiceResult result = FileServerHelper.ValidateWhiteList(file.CTX, file.FileName);
            if (!result.Success)
            {
                return result;
            }
            // The content-versus-extension check runs only when no FileId is set yet. Per Upload's
            // return description, that is the first part of a split upload.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(file.FileId))
            {
                var needValidFileExt = SystemParameterServiceHelper.GetIsSameFileContentAndExtName(file.CTX);
                if (needValidFileExt)
                {
                    // file.Stream is replaced by the converted stream, so the later proxy.Upload
                    // reads that stream rather than the caller's.
                    file.Stream = FileUtil.ConvertMemoryStream(file.Stream);
                    if (!FileUtil.CheckIsSameFileContentAndExtName(file.FileName, file.Stream))
                    {
                        result.Success = false;
                        result.Message = string.Format(ResManager.LoadKDString("上传失败，检测到“{0}”的文件后缀与上传内容不符。", "002426030033797", SubSystemType.PLATFORM), file.FileName);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 下载文件，客户端打开附件文件资料的方式。
        /// </summary>
        /// <param name="tFile">操作的文件结构体。</param>
        public static void Download(TFileInfo tFile)
        {
            // InitKDFile throws if the FileId is blank or unknown, so no header has been written
            // when that happens.
            KDFile kFile = InitKDFile(tFile);
            IFileServerProxy proxy = GetFileServiceProxy(tFile.CTX, kFile);
            // The first part is fetched before any header is set, so a failure on it throws before
            // the response is touched.
            FileDownloadResult result = proxy.GetFileByPart(tFile, kFile);
            if (!result.Success)
            {
                throw new KDException("Download", result.Message);
            }
            HttpResponse response = HttpContext.Current.Response;
            string fileName = kFile.Name;
            // Inserts the creation ticks before the extension. For example, "report.pdf" with
            // ticks 637000000000000000 becomes "report637000000000000000.pdf".
            if (tFile.IsCombineFileName)
            {
                string nameWithOutExt = Path.GetFileNameWithoutExtension(kFile.Name);
                string ext = Path.GetExtension(kFile.Name);
                fileName = nameWithOutExt + kFile.CreateTime.Ticks + ext;
            }
            // The name is URL-encoded as UTF-8 before it goes into the attachment header.
            RequestUtility.AddAttachmentHeader(HttpContext.Current, HttpUtility.UrlEncode(fileName, Encoding.UTF8));
            // Content-Length is written for IIS proxies, and for cloud proxies only when this is
            // not a thumbnail download.
            if ((proxy is IISFileServerProxy) || !tFile.IsDownloadNail())    //直接上载，则写入大小
            {
                response.AddHeader("Content-Length", result.FileRealSize.ToString());
            }
            response.ContentType = "application/octet-stream";
            // With buffering off, each part goes to the client as it is written rather than after
            // the whole file.
            response.Buffer = false;
            
            // Each pass writes the part in hand, moves StartIndex to the position the proxy
            // returned, and fetches the next part. A failure here throws after earlier parts were
            // already sent.
            while (!result.IsLast)
            {
                WriteBytesToResponse(Extentions.Base64ToBytes(result.FilePart));
                tFile.StartIndex = result.StartIndex;
                result = proxy.GetFileByPart(tFile, kFile);
                if (!result.Success)
                {
                    throw new KDException("Download", result.Message);
                }
            }
            // 写入最后一片，前面的几片已经成功写入
            WriteBytesToResponse(Extentions.Base64ToBytes(result.FilePart));
        }

        /// <summary>
        /// 下载附件，客户端打开表单附件列表中附件的方式。
        /// </summary>
        /// <param name="tFile"></param>
        public static void DownloadAttachment(TFileInfo tFile)
        {
            // 读取下载信息
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(
                string.Format("FID = '{0}'", Convert.ToString((object)tFile.AttachmentId).Replace("'", "''")));
            // The filter puts AttachmentId in quotes with single quotes doubled, so an id like O'B
            // becomes 'O''B'. The record is read from the cache, and only the first match is used.
            DynamicObject dynObj =
                BusinessDataServiceHelper
                    .LoadFromCache(tFile.CTX, "BOS_Attachment", null, filter).FirstOrDefault();
            if (dynObj == null)
            {
                throw new KDException("DownloadAttachment",
                    string.Format(
                        ResManager.LoadKDString("附件下载失败，查无内码为“{0}”的附件记录。", "0025332030032041", SubSystemType.PLATFORM),
                        tFile.AttachmentId));
            }
            // A blank storage type throws. "0" means the bytes are stored in the record itself,
            // and any other value means the record points at a file-service FileId.
            var storageType = ObjectUtils.GetString(dynObj["FileStorage"]);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(storageType))
            {
                throw new KDException("DownloadAttachment",
                    ResManager.LoadKDString("附件下载失败，存储类型为空，请确认是否脏数据导致。", "0025332030032042", SubSystemType.PLATFORM));
            }
            if (StringUtils.EqualsIgnoreCase(storageType, "0"))  //数据库存储
            {
                // Empty or missing database content throws before any response header is set.
                byte[] fileContent = (byte[]) dynObj["Attachment"];
                if (fileContent == null || fileContent.Length <= 0)
                {
                    throw new KDException("DownloadAttachment",
                        string.Format(
                            ResManager.LoadKDString("附件下载失败，内码为“{0}”的附件内容为空。", "0025332030032043", SubSystemType.PLATFORM),
                            tFile.AttachmentId));
                }
                HttpResponse response = HttpContext.Current.Response;
                string fileName = ObjectUtils.GetString(dynObj["AttachmentName"]);
                // Same name-combining rule as Download, but using the record's CreateTime.
                if (tFile.IsCombineFileName)
                {
                    string nameWithOutExt = Path.GetFileNameWithoutExtension(fileName);
                    string ext = Path.GetExtension(fileName);
                    DateTime createTime = Convert.ToDateTime(dynObj["CreateTime"]);
                    fileName = nameWithOutExt + createTime.Ticks + ext;
                }
                RequestUtility.AddAttachmentHeader(HttpContext.Current, HttpUtility.UrlEncode(fileName, Encoding.UTF8));
                response.ContentType = "application/octet-stream";
                response.Buffer = false;
                if (tFile.IsDownloadNail())       //在获取图片列表的情况下，取小图模式
                {
                    // The thumbnail path writes its own Content-Length, so the one below is
                    // skipped.
                    WriteNailToResponse(tFile, dynObj, fileContent);
                    return;
                }
                response.AddHeader("Content-Length", fileContent.Length.ToString());    //直接上载，则写入大小
                WriteBytesToResponse(fileContent);
            }
            else
            {
                // The stored FileId is copied into tFile so that Download can resolve the file
                // record and its storage proxy.
                tFile.FileId = ObjectUtils.GetString(dynObj["FileId"]);
                Download(tFile);
            }
        }

        /// <summary>
        /// Serves a thumbnail for a database-stored attachment. A thumbnail already saved under
        /// ThumbnailId is reused. Otherwise one is made from the full content through temp files,
        /// saved, linked to the attachment, and sent. If the document type needs no thumbnail, the
        /// method returns without writing a body.
        /// </summary>
        private static void WriteNailToResponse(TFileInfo tFile, DynamicObject dynObj, byte[] fileContent)
        {
            string fileId = ObjectUtils.GetString(dynObj["ThumbnailId"]);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileId))
            {
                NailFileInfo nailInfo = FileServerHelper.GetNailFileInfoById(tFile.CTX, fileId);
                // A saved thumbnail is used only if it has bytes. Otherwise a new one is generated
                // below.
                if (nailInfo != null && nailInfo.ThumbnailContent != null && nailInfo.ThumbnailContent.Length > 0)
                {
                    HttpContext.Current.Response.AddHeader("Content-Length", nailInfo.ThumbnailContent.Length.ToString());
                    WriteBytesToResponse(nailInfo.ThumbnailContent);
                    return;
                }
            }
            string extName = ObjectUtils.GetString(dynObj["ExtName"]);
            DocumentType docType = DocumentConvertHelper.GetDocumentType(extName);
            if (!DocumentConvertHelper.NeedConvertToNail(docType))
            {
                return;
            }
            // GUID file names keep concurrent requests from overwriting each other's temp files.
            string sourNailPath = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, "SourNail" + Guid.NewGuid() + extName);
            using (
                var sourNailStream = new FileStream(sourNailPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {

                sourNailStream.Write(fileContent, 0, fileContent.Length);
            }
            string dir = Path.GetDirectoryName(sourNailPath);
            string fileName = "Nail" + Guid.NewGuid() + extName;
            string nailPath = Path.Combine(dir, fileName);
            int imgWidth = 0, imgHeight = 0;
            string sizeArg = tFile.NailSize;
            // sizeArg is passed by ref, and whatever value the call leaves in it is what gets
            // stored as ThumbnailSizeArg.
            ResizePicture.Convert(sourNailPath, nailPath, ref sizeArg, out imgWidth, out imgHeight);
            // If no thumbnail file was produced, the full original content is sent instead.
            if (File.Exists(nailPath))
            {
                byte[] nailBytes;
                using (var fs = new FileStream(nailPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (var reader = new BinaryReader(fs))
                    {
                        nailBytes = reader.ReadBytes(Convert.ToInt32(fs.Length));
                    }
                }
                var nailInfo = new NailFileInfo()
                {
                    ThumbnailId = Guid.NewGuid().ToString(),
                    ThumbnailContent = nailBytes,
                    MasterWidth = imgWidth,
                    MasterHeight = imgHeight,
                    ThumbnailSizeArg = sizeArg
                };
                FileServerHelper.SaveNailInfo(tFile.CTX, nailInfo);
                // Links the new thumbnail to the attachment so that later requests take the reuse
                // path at the top.
                FileServerHelper.UpdateAttachmentNailNumber(tFile.CTX, tFile.AttachmentId, nailInfo.ThumbnailId);
                var attachementForm = MetaDataServiceHelper.GetFormMetaData(tFile.CTX, "BOS_Attachment");
                // The cached attachment record is cleared; otherwise LoadFromCache would keep
                // returning the record without the new ThumbnailId.
                BusinessDataServiceHelper.ClearCache(tFile.CTX, attachementForm.BusinessInfo.GetDynamicObjectType(),
                    new List<object>() { tFile.AttachmentId });
                HttpContext.Current.Response.AddHeader("Content-Length", nailInfo.ThumbnailContent.Length.ToString());
                WriteBytesToResponse(nailInfo.ThumbnailContent);
                File.Delete(nailPath);
            }
            else
            {
                HttpContext.Current.Response.AddHeader("Content-Length", fileContent.Length.ToString());
                WriteBytesToResponse(fileContent);
            }
            // The source temp file is deleted on both branches. The thumbnail file is deleted only
            // in the branch that created it.
            File.Delete(sourNailPath);
        }

        /// <summary>
        /// 写字节数组到输出流
        /// </summary>
        /// <param name="fileContent"></param>
        private static void WriteBytesToResponse(byte[] fileContent)
        {
            // Zero or a negative limit means no cap; the bytes are written in one call.
            long speed = Common.DownLoadLimitedSpeed;
            if (speed <= 0)
            {
                ResponseFile(fileContent);
                return;
            }
            ResponseFileWithLimitedSpeed(fileContent, speed);
        }

        private static void ResponseFile(byte[] fileContent)
        {
            // Writes to a disconnected client are skipped silently, so callers keep fetching and
            // writing parts without any error.
            if (HttpContext.Current.Response.IsClientConnected)
            {
                HttpContext.Current.Response.BinaryWrite(fileContent);
            }
        }

        /// <summary>
        /// Writes in 1 MiB chunks and sleeps after each full chunk. Since Thread.Sleep takes
        /// milliseconds, speed is treated as bytes per second. For example, speed 524288 gives an
        /// interval of 2000 and a delay of 2001 ms. A 2.5 MiB array is written as two full chunks,
        /// each followed by a sleep, then a 0.5 MiB tail with no sleep.
        /// </summary>
        private static void ResponseFileWithLimitedSpeed(byte[] fileContent, long speed)
        {
            int count = fileContent.Length;
            int eachSize = 1048576;//每次写入的字节数
            double interval = 1000.0 * eachSize / speed;
            int delay = (int)Math.Floor(interval) + 1;//写1M字节数据需要花费多少时间
            int count2 = 0;
            byte[] temp = null;//每次需要写入的字节
            // The test is strictly greater, so content of exactly 1 MiB goes to the tail branch
            // and is written without a sleep.
            while (count > eachSize)
            {
                temp = new byte[eachSize];
                Array.Copy(fileContent, count2, temp, 0, eachSize);
                ResponseFile(temp);
                count2 += eachSize;
                count -= eachSize;
                Thread.Sleep(delay);
            }
            if (count > 0)
            {
                temp = new byte[count];
                Array.Copy(fileContent, count2, temp, 0, count);
                ResponseFile(temp);
            }
        }

        /// <summary>
        /// 获取图片预览，客户端展示附件中图片格式文件的方式。
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public static byte[] ImagePreview(TFileInfo tFile)
        {
            // Uses the proxy for the file's own storage location, like every per-file operation
            // here.
            KDFile kFile = InitKDFile(tFile);
            IFileServerProxy proxy = GetFileServiceProxy(tFile.CTX, kFile);
            return proxy.ImagePreview(tFile, kFile);
        }
        
        /// <summary>
        /// 获取指定形式的附件数据(byte[])
        /// (由图纸控件，Mask控件展示附件中图形格式文件时使用)
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public static byte[] GetFileData(TFileInfo tFile)
        {
            // Resolves the file record and delegates to the proxy for its storage location,
            // returning the bytes unchanged.
            KDFile kFile = InitKDFile(tFile);
            IFileServerProxy proxy = GetFileServiceProxy(tFile.CTX, kFile);
            return proxy.GetFileData(tFile, kFile);
        }

        /// <summary>
        /// 在线预览文件，必要时先重新生成预览文件
        /// </summary>
        /// <param name="tFile"></param>
        public static void OnLinePreview(TFileInfo tFile)
        {
            //文件预览服务类型从系统参数中获取
	        tFile.ViewServiceType = SystemParameterServiceHelper.GetFilePreviewServiceType(tFile.CTX);
            KDFile kFile = InitKDFile(tFile);
            IFileServerProxy proxy = GetFileServiceProxy(tFile.CTX, kFile);
            // Regeneration happens only when IsFileNeedConvert says the stored preview is missing,
            // failed, or not usable by the configured service.
            if (IsFileNeedConvert(kFile, tFile.ViewServiceType))
            {
                // CurGenerateSwfFileIdList marks file ids being regenerated. A second request for
                // the same id gets a "try again later" message instead of starting another
                // conversion.
                if (UpDownloadService.CurGenerateSwfFileIdList.ContainsKey(kFile.ID))
                {
                    HttpContext.Current.Response.Write(string.Format(ResManager.LoadKDString("正在尝试重新生成预览文件，请稍后重试。文件编码为“{0}”。", "002011000005734", SubSystemType.PLATFORM), kFile.ID));
                    return;
                }
                // This default stays the result when the service type is neither Flash nor Pdf.
                // Its message then reports that re-conversion is not supported for that service.
                FileServiceResult convertRes = new FileServiceResult()
                {
                    Message = string.Format(ResManager.LoadKDString("预览文件生成失败，系统启用的预览服务为：{0}，不支持重新转换。", "0025332030034784", SubSystemType.PLATFORM), tFile.ViewServiceType)
                };
                // Receives the removed marker value. Only the removal itself matters.
                bool ignore;
                try
                {
                    // 锁定预览文件重生成操作
                    UpDownloadService.CurGenerateSwfFileIdList.AddOrUpdate(kFile.ID, true, (p, k) => true);

                    // 生成 Flash 预览文件
                    if (tFile.ViewServiceType == BOSEnums.FilePreviewServiceType.Flash)
                        convertRes = proxy.GenerateSwfFile(tFile, ref kFile);

                    // 生成 PDF 或 HTML5 预览文件
                    else if (tFile.ViewServiceType == BOSEnums.FilePreviewServiceType.Pdf)
                        convertRes = proxy.GeneratePreviewFile(tFile, ref kFile);
                }
                finally
                {
                    // 解除预览文件重生成锁定
                    UpDownloadService.CurGenerateSwfFileIdList.TryRemove(kFile.ID, out ignore);

                    // 保存预览转换结果
                    FileServerHelper.UpdatePreviewInfo(tFile.CTX, kFile);
                }
                if (!convertRes.Success)
                {
                    HttpContext.Current.Response.Write(string.Format(ResManager.LoadKDString("在线预览发生错误，错误提示信息：{0}", "0025332030033394", SubSystemType.PLATFORM), convertRes.Message));
                    return;
                }
            }
            // 记录用户行为日志
            WriteOnlineViewUserBehaviorLog(tFile.CTX, kFile);
            proxy.OnLinePreview(tFile, kFile);
        }

        /// <summary>
        /// Returns true when a preview must be regenerated, checked in order. First, either path
        /// holds "convertError" or "NotConvert", or both paths are blank. Next, Flash needs
        /// swflocation and Pdf needs PreviewFilePath. Finally, the UnSupportViewService and
        /// OfficeWebViewService types always return true. For example, swflocation "a.swf" with a
        /// blank PreviewFilePath and type Pdf returns true.
        /// </summary>
        private static bool IsFileNeedConvert(KDFile kFile, BOSEnums.FilePreviewServiceType serType)
        {
            if (StringUtils.EqualsIgnoreCase(kFile.swflocation,"convertError")
                || StringUtils.EqualsIgnoreCase(kFile.PreviewFilePath, "convertError")
                || StringUtils.EqualsIgnoreCase(kFile.swflocation, "NotConvert")
                || StringUtils.EqualsIgnoreCase(kFile.PreviewFilePath, "NotConvert")
                || ((ObjectUtils.IsNullOrEmptyOrWhiteSpace(kFile.swflocation)
                && ObjectUtils.IsNullOrEmptyOrWhiteSpace(kFile.PreviewFilePath))))
            {
                return true;
            }

            if (serType == BOSEnums.FilePreviewServiceType.Flash
                && ObjectUtils.IsNullOrEmptyOrWhiteSpace(kFile.swflocation))
                    return true;

            if (serType == BOSEnums.FilePreviewServiceType.Pdf
                && ObjectUtils.IsNullOrEmptyOrWhiteSpace(kFile.PreviewFilePath))
                    return true;
            if (serType == BOSEnums.FilePreviewServiceType.UnSupportViewService ||
                serType == BOSEnums.FilePreviewServiceType.OfficeWebViewService)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 删除文件，不能删除使用中的文件。
        /// </summary>
        /// <param name="tFile">要删除文件结构体。</param>
        /// <returns>返回文件删除的结果，若失败，可从 Message 属性里查看失败原因。</returns>
        public static DeleteResult Delete(TFileInfo tFile)
        {
            // If other records still reference this FileId, success is reported and nothing is
            // deleted, so the shared file stays in place.
            if (FileServerHelper.ExistOtherRef(tFile.CTX, tFile.FileId))
            {
                return new DeleteResult() { Success = true, Message = string.Empty };
            }
            KDFile kFile = InitKDFile(tFile);
            IFileServerProxy proxy = GetFileServiceProxy(tFile.CTX, kFile);
            // Only a successful delete is logged. The name and size in the log come from the
            // record loaded before deletion.
            DeleteResult result = proxy.Delete(tFile, kFile);
            if (result.Success)
            {
                var logInfo = new LogObject();
                logInfo.Environment = OperatingEnvironment.Server;
                logInfo.OperateName = ResManager.LoadKDString("附件删除", "0025332030033695", SubSystemType.PLATFORM); //操作名称
                logInfo.ObjectTypeId = string.Empty;//业务对象标识（必填）  
                logInfo.SubSystemId = string.Empty;    //操作所属子系统
                logInfo.Description = string.Format(ResManager.LoadKDString("通过 UpDownloadService 接口删除附件“{0}”成功，FFileId：{1}，FileSize：{2}B。", "0025332030033696", SubSystemType.PLATFORM), kFile.Name, tFile.FileId, kFile.FileSize);
                LogServiceHelper.WriteLog(tFile.CTX, logInfo);
            }
            
            return result;
        }

        /// <summary>
        /// 仅删除文件服务上的物理文件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="kFile"></param>
        /// <returns></returns>
        public static DeleteResult DeleteOnly(Context ctx, KDFile kFile)
        {
            // Skips InitKDFile and the reference check; the caller supplies the KDFile and only
            // the stored file is removed.
            IFileServerProxy proxy = GetFileServiceProxy(ctx, kFile);
            return proxy.DeleteOnly(ctx, kFile);
        }

        /// <summary>
        /// 删除传输中临时文件，包括上载下载过程中的源文件、合并文件、Swf预览文件。
        /// </summary>
        /// <param name="tFile">要删除传输中临时文件结构体。</param>
        /// <returns>返回文件删除的结果，若失败，可从 Message 属性里查看失败原因。</returns>
        public static DeleteResult DeleteTransferRecord(TFileInfo tFile)
        {
            // The KDFile comes from the transfer record rather than from InitKDFile, so it
            // describes an in-progress transfer.
            KDFile kFile = FileServerHelper.GetTransferRecord(tFile.CTX, tFile.FileId);
            IFileServerProxy proxy = GetFileServiceProxy(tFile.CTX, kFile);
            return proxy.DeleteTransferRecord(tFile, kFile);
        }

        /// <summary>
        /// 根据段数获取段文件的原始内容
        /// </summary>
        /// <param name="tFile">操作的文件结构体。</param>
        /// <returns>返回 FileDownloadResult 类型。可从 FileStreamResult 值里获取文件数据，若失败可从 Message 属性里查看失败原因。</returns>
        public static FileDownloadResult GetFileByPart(TFileInfo tFile)
        {
            KDFile kFile = InitKDFile(tFile);
            IFileServerProxy proxy = GetFileServiceProxy(tFile.CTX, kFile);
            // Returns a single part. The caller advances StartIndex and calls again until IsLast,
            // as Download and DownloadSaveLocalCore do.
            return proxy.GetFileByPart(tFile, kFile);
        }

        /// <summary>
        /// 下载预览使用的 Swf 文件。
        /// 格式转换相关
        /// </summary>
        /// <param name="tFile">操作的文件结构体。</param>
        /// <returns>返回文件内容，若失败可从 返回结果.Message 属性里查看失败原因。</returns>
        public static FileDownloadResult GetSwfFileByPart(TFileInfo tFile)
        {
            KDFile kFile = InitKDFile(tFile);

            // A blank path or a status marker is returned as Message without contacting any proxy.
            // The marker text itself, such as "Converting", becomes the message.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kFile.swflocation))
            {
                return new FileDownloadResult()
                {
                    Message = ResManager.LoadKDString("swf预览文件路径为空。", "0025332030032879", SubSystemType.PLATFORM)
                };
            }
            if (StringUtils.EqualsIgnoreCase(kFile.swflocation, "NotSupportFileReview")
                || StringUtils.EqualsIgnoreCase(kFile.swflocation, "convertError")
                || StringUtils.EqualsIgnoreCase(kFile.swflocation, "Converting")
                || StringUtils.EqualsIgnoreCase(kFile.swflocation, "NotConvert"))
            {
                return new FileDownloadResult()
                {
                    Message = kFile.swflocation
                };
            }

            IFileServerProxy proxy = GetFileServiceProxy(tFile.CTX, kFile);
            return proxy.GetSwfFileByPart(tFile, kFile);
        }

        public static FileDownloadResult GetPreviewFileByPart(TFileInfo tFile)
        {
            KDFile kFile = InitKDFile(tFile);

            // Same guard as GetSwfFileByPart, but for PreviewFilePath.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kFile.PreviewFilePath))
            {
                return new FileDownloadResult()
                {
                    Message = ResManager.LoadKDString("预览文件路径为空。", "0025332030032880", SubSystemType.PLATFORM)
                };
            }
            if (StringUtils.EqualsIgnoreCase(kFile.PreviewFilePath, "NotSupportFileReview")
                || StringUtils.EqualsIgnoreCase(kFile.PreviewFilePath, "convertError")
                || StringUtils.EqualsIgnoreCase(kFile.PreviewFilePath, "Converting")
                || StringUtils.EqualsIgnoreCase(kFile.PreviewFilePath, "NotConvert"))
            {
                return new FileDownloadResult()
                {
                    Message = kFile.PreviewFilePath
                };
            }
            IFileServerProxy proxy = GetFileServiceProxy(tFile.CTX, kFile);
            return proxy.GetPreviewFileByPart(tFile, kFile);
        }

        /// <summary>
        /// 获取文件服务器地址。
        /// </summary>
        /// <returns>返回文件服务器地址。当前系统都没有配置文件服务器地址时，则返回空。</returns>
        public static string GetFileServiceServerUrl(TFileInfo file)
        {
            // Only the IIS proxy has a server URL, so a cloud default returns null.
            SetCurrentProxy(file.CTX);
            var proxy = CurrentProxy[file.CTX.DBId] as IISFileServerProxy;
            if (proxy == null)
            {
                return null;
            }
            return proxy.GetFileServiceServerUrl();
        }

        /// <summary>
        /// IIS映射文件服务映射方法。
        /// </summary>
        /// <param name="tFile">要映射的文件结构体。</param>
        /// <returns>返回文件映射的结果，包括文件映射的访问地址。若映射失败，可通过 Message 属性查看失败原因。</returns>
        public static FileServiceResult OnlineFileMapping(TFileInfo tFile)
        {
            // Mapping works only when the current default proxy for this DBId is IIS. Otherwise a
            // message asks for the file server address to be set to the default state.
            SetCurrentProxy(tFile.CTX);
            var currentFileServerProxy = CurrentProxy[tFile.CTX.DBId];
            var proxyIIS = (currentFileServerProxy as IISFileServerProxy);
            if (proxyIIS == null)
            {
                return new FileServiceResult()
                {
                    Message = ResManager.LoadKDString("请把文件服务器地址设置为默认状态", "0022867000004471", SubSystemType.PLATFORM)
                };
            }

            return proxyIIS.OnlineFileMapping(tFile);
        }

        /// <summary>
        /// 终止映射
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public static FileServiceResult AbortOnlineFileMapping(TFileInfo tFile)
        {
            // Same IIS-only rule as OnlineFileMapping.
            SetCurrentProxy(tFile.CTX);
            var currentFileServerProxy = CurrentProxy[tFile.CTX.DBId];
            var proxyIIS = (currentFileServerProxy as IISFileServerProxy);
            if (proxyIIS == null)
            {
                return new FileServiceResult()
                {
                    Message = ResManager.LoadKDString("请把文件服务器地址设置为默认状态", "0022867000004471", SubSystemType.PLATFORM)
                };
            }

            return proxyIIS.AbortOnlineFileMapping(tFile);
        }

        /// <summary>
        /// 查询映射进度
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public static QueryMapInfoResult QueryMappingProgress(TFileInfo tFile)
        {
            // Same IIS-only rule; a non-IIS default returns a QueryMapInfoResult carrying only the
            // message.
            SetCurrentProxy(tFile.CTX);
            var currentFileServerProxy = CurrentProxy[tFile.CTX.DBId];
            var proxyIIS = (currentFileServerProxy as IISFileServerProxy);
            if (proxyIIS == null)
            {
                return new QueryMapInfoResult()
                {
                    Message = ResManager.LoadKDString("请把文件服务器地址设置为默认状态", "0022867000004471", SubSystemType.PLATFORM)
                };
            }
            return proxyIIS.QueryMappingProgress(tFile);
        }

        #region 保存下载文件到本地目录 2013.12.24

        /// <summary>
        /// 下载文件到本地目录。
        /// </summary>
        /// <param name="tFile">要下载的文件结构体。包括文件编码及下载后存放的路径。</param>
        /// <returns>返回文件下载的结果。可通过 Message 属性查看下载失败原因。</returns>
        public static FileDownloadResult DownloadSaveLocal(TFileInfo tFile)
        {
            // All three save-local methods share DownloadSaveLocalCore and differ only in which
            // part-fetching method they pass.
            return DownloadSaveLocalCore(tFile, GetFileByPart);
        }

        /// <summary>
        /// 下载SWF文件到本地目录。
        /// </summary>
        /// <param name="tFile">要下载的文件结构体。包括文件编码及下载后存放的路径。</param>
        /// <returns>返回文件下载的结果。可通过 Message 属性查看下载失败原因。</returns>
        public static FileDownloadResult DownloadSwfSaveLocal(TFileInfo tFile)
        {
            return DownloadSaveLocalCore(tFile, GetSwfFileByPart);
        }

        /// <summary>
        /// 下载预览文件到本地目录。
        /// 格式转换相关
        /// 文件服务器配置可配置预览文件服务器
        /// </summary>
        /// <param name="tFile">要下载的文件结构体。包括文件编码及下载后存放的路径。</param>
        /// <returns>返回文件下载的结果。可通过 Message 属性查看下载失败原因。</returns>
        public static FileDownloadResult DownloadPreviewFileSaveLocal(TFileInfo tFile)
        {
            return DownloadSaveLocalCore(tFile, GetPreviewFileByPart);
        }

        /// <summary>
        /// Fetches parts from index 0 and appends each one, in order, to tFile.FilePath. The
        /// returned result starts with IsLast true and is marked Success only after the last part
        /// is written. If the first fetch fails, nothing is written; if a later one fails, the
        /// partial file is deleted.
        /// </summary>
        private static FileDownloadResult DownloadSaveLocalCore(TFileInfo tFile, Func<TFileInfo, FileDownloadResult> getFileByPartFunc)
        {
            var result = new FileDownloadResult { IsLast = true };
            // Resets StartIndex so the download always begins at the first part, whatever the
            // caller left in it.
            tFile.StartIndex = 0;
            var fileDownRes = getFileByPartFunc(tFile);
            if (!fileDownRes.Success)
            {
                result.Message = fileDownRes.Message;
                return result;
            }
            while (!fileDownRes.IsLast)
            {
                WriteFileToLocal(fileDownRes.FilePart, tFile.FilePath);
                tFile.StartIndex = fileDownRes.StartIndex;
                fileDownRes = getFileByPartFunc(tFile);
                if (!fileDownRes.Success)
                {
                    result.Message = fileDownRes.Message;
                    if (File.Exists(tFile.FilePath))
                    {
                        File.Delete(tFile.FilePath);
                    }
                    return result;
                }
            }
            // 写入最后一片，前面的几片已经成功写入
            WriteFileToLocal(fileDownRes.FilePart, tFile.FilePath);
            result.Success = true;
            return result;
        }

        /// <summary>
        /// Decodes the base64 part and opens the file in append mode for each part, which creates
        /// the file on the first write.
        /// </summary>
        private static void WriteFileToLocal(string fileContentStr, string saveFilePath)
        {
            var fileContent = Extentions.Base64ToBytes(fileContentStr);
            using (var fs = new FileStream(saveFilePath, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
            {
                fs.Write(fileContent, 0, fileContent.Length);
            }
        }

        #endregion

        /// <summary>
        /// 服务器端生成 Swf 文件。
        /// </summary>
        /// <param name="tFile">用于保存 Swf 文件的结构体。</param>
        /// <param name="kFile">附件数据信息体，可在 该参数中读取原始文件名称及状态信息，
        /// 返回时包含转换后Swf文件名称和转换状态</param>
        /// <returns>返回文件服务处理结果，若失败可从 Message 属性里查看失败原因。</returns>
        public static FileServiceResult GenerateSwfFile(TFileInfo tFile, ref KDFile kFile)
        {
            // The proxy comes from kFile's storage location, and the proxy may update kFile
            // through the ref parameter.
            IFileServerProxy proxy = GetFileServiceProxy(tFile.CTX, kFile);
            return proxy.GenerateSwfFile(tFile, ref kFile);
        }

        public static FileServiceResult GeneratePreviewFile(HttpRequest httpRequest, TFileInfo tFile, ref KDFile kFile)
        {
            // Delegates to the proxy for kFile's storage location. httpRequest is not passed on.
            IFileServerProxy proxy = GetFileServiceProxy(tFile.CTX, kFile);
            return proxy.GeneratePreviewFile(tFile, ref kFile);
        }

        /// <summary>
        /// 根据文件编码得到文件信息
        /// </summary>
        /// <param name="tFile">文件结构体。定义传递文件编码及程序上下文等参数。</param>
        /// <returns>返回文件信息。补充 tFile 的其他信息。</returns>
        public static KDFile InitKDFile(TFileInfo tFile)
        {
            // Never returns null: a null tFile, a blank FileId, a null CTX, or an unknown FileId
            // each throw a KDException.
            if ((null == tFile) ||
                    ObjectUtils.IsNullOrEmptyOrWhiteSpace(tFile.FileId) || (null == tFile.CTX))
            {
                throw new KDException("FileServerProxyManage.InitKDFile", ResManager.LoadKDString("文件编号 FileId 及程序上下文 CTX 不允许为空。", "0025332030036244", SubSystemType.PLATFORM));
            }
            KDFile kFile = FileServerHelper.FindById(tFile.CTX, tFile.FileId);
            if (null == kFile)
            {
                throw new KDException("FileServerProxyManage.InitKDFile", string.Format(ResManager.LoadKDString("数据库文件信息表中不存在编码为“{0}”的文件信息，可能原因：用户二开传递参数有误或者系统存在脏数据。", "0025332030036245", SubSystemType.PLATFORM), tFile.FileId));
            }
            return kFile;
        }

        /// <summary>
        /// 检查文件服务连接是否正确
        /// </summary>
        /// <param name="arg">检查文件服务所需参数。</param>
        /// <returns>返回检查文件服务结果。可在 CheckFileServiceResult 获取服务检查结果，在Message属性获取失败原因。</returns>
        public static CheckFileServiceResult CheckFileService(FileServiceConArg arg)
        {
            CheckFileServiceResult checkResult = new CheckFileServiceResult();
            // This item starts out as the "parameters empty" failure. It is reused with a new
            // message for the database-storage case.
            var checkItemCheckResult = new CheckFileServiceResult.ItemCheckResult
            {
                Name = ResManager.LoadKDString("文件服务连接参数检查", "0025332030033364", SubSystemType.PLATFORM),
                Message = ResManager.LoadKDString("文件服务连接参数为空，请检查参数传递是否有误。", "0025332030033365", SubSystemType.PLATFORM),
                SuccessStatus = false,
                MessageType = MessageType.Attention
            };
            if (null == arg)
            {
                checkResult.ItemsCheckResult.Add(checkItemCheckResult);
                return checkResult;
            }
            // FileStorageType 0 is database storage, which has no file service to check. 1 selects
            // IIS, and any other value selects cloud.
            if (arg.FileStorageType == 0)
            {
                checkItemCheckResult.Message = ResManager.LoadKDString("数据库存储不支持文件服务检查服务。", "0025332030032726", SubSystemType.PLATFORM);
                checkResult.ItemsCheckResult.Add(checkItemCheckResult);
                return checkResult;
            }

            //文件预览服务类型从系统参数中获取
	        arg.ViewServiceType = SystemParameterServiceHelper.GetFilePreviewServiceType(arg.Context);
            IFileServerProxy proxy;
            if (arg.FileStorageType == 1)
            {
                proxy = new IISFileServerProxy();
            }
            else
            {
                proxy = new CloudFileServerProxy();
            }
            // The proxy is made fresh for this check and is not put in any cache.
            proxy.Init(arg.Context);
            checkResult = proxy.CheckFileService(arg);
            return checkResult;
        }

        /// <summary>
        /// 获取对应存储方式的文件服务提供程序。
        /// </summary>
        /// <param name="ctx">当前程序上下文</param>
        /// <param name="storageType">指定的存储方式：1-原有文件服务器，其他-云存储</param> 
        /// <param name="fileServiceId">指定的文件服务实例编码。</param>
        /// <returns>根据指定的文件服务存储方式，返回一个文件服务提供程序。</returns>
        public static IFileServerProxy GetFileServiceProxy(Context ctx, int storageType, int fileServiceId)
        {
            // Builds an uncached proxy for an explicit storage type and service id: 1 gives IIS,
            // anything else gives cloud. Errors are logged and then rethrown unchanged.
            IFileServerProxy proxy;
            try
            {
                // 获取指定存储类型的的文件服务
                if (storageType == 1)
                {
                    proxy = new IISFileServerProxy();
                }
                else
                {
                    proxy = new CloudFileServerProxy();
                }
                proxy.Init(ctx);
                proxy.SetFileServiceById(fileServiceId);
            }
            catch (Exception e)
            {
                Logger.Error("BOS", "获取文件服务实例发生错误。", e);
                throw;
            }
            return proxy;
        }

        private static void WriteOnlineViewUserBehaviorLog(Context ctx, KDFile kFile)
        {
            // A blank swflocation is logged as the PDF viewer, anything else as Flash.
            string operateType = ObjectUtils.IsNullOrEmptyOrWhiteSpace(kFile.swflocation)
                ? "PdfViewService" : "FlashViewService";
            // Runs on the worker queue, so the product-version lookup and the log switch check do
            // not delay the preview. The callback only logs failures that carry an exception.
            MainWorker.QuequeTask(ctx, () =>
            {
                string productVersion = DataCenterService.GetProductVersion(ctx);
                if (OSLogServiceHelper.IsOpen(ctx, LogType.UserBehavior, OnlineViewDocFunctionId))
                {
                    string timeZoneOffset = ctx.CurrentUserTimeZone.UtcOffset.ToString();
                    // The offset text gets a "+" unless it already starts with "-". For example,
                    // "08:00:00" becomes "+08:00:00".
                    var log = new UserBehaviorLog(OnlineViewDocFunctionId, ctx.KDPassportId)
                    {
                        ErpUserName = ctx.UserName,
                        GSessionId = ctx.Gsid,
                        GDCID = ctx.GDCID,
                        DBID = ctx.DBId,
                        DBName = ctx.DataCenterName,
                        TimeZone = timeZoneOffset.StartsWith("-") ? timeZoneOffset : "+" + timeZoneOffset,
                        ProductVersion = productVersion,
                        OperateType = operateType
                    };
                    OSLogServiceHelper.Put(ctx, log);
                }
            }, ar =>
            {
                if (!ar.Success && ar.Exception != null)
                {
                    Logger.Error("BAS", "Error Message for Online View Queque Task", ar.Exception);
                }
            });
        }
    }
}
