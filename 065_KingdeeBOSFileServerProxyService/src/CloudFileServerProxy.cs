/*
 * Stores uploaded attachments through a configured cloud storage plug-in and serves them back for
 * download, preview and deletion. Upload takes a file in chunks. Each chunk is appended to a local
 * temp file, and the in-progress KDFile is kept in the static `_dctKdFiles` map keyed by file ID.
 * On the last chunk the temp file is pushed to cloud storage and the record saved, then a
 * background task converts the local copy to a SWF or PDF preview (or a thumbnail) and uploads
 * that too. Reads resolve the storage server from the file's FileStorage ID, creating its plug-in
 * on first use, and may build and cache a thumbnail first. Deletes remove the main object plus any
 * real preview and thumbnail objects.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.Core.Object.Enum;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.FileServer.Core.Utils;
using Kingdee.BOS.Core.FileServer;
using System.Collections.Concurrent;
using Kingdee.BOS.FileConvert.Core;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Core;
using System.ServiceModel.Web;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Objects.CloudObject;
using Kingdee.BOS.JSON;
using FilePreviewServiceType = Kingdee.BOS.Core.Enums.BOSEnums.FilePreviewServiceType;

namespace Kingdee.BOS.FileServer.ProxyService
{
    /// <summary>
    /// 云附件服务器模型代理类
    /// </summary>
    public class CloudFileServerProxy : FileServerProxy<CloudFileServerManage, CloudFileServer>
    {
        /// <summary>
        /// 缓冲区大小
        /// </summary>
        private const int LENGTH = 4096;
        /// <summary>
        /// SWF文件保存目录
        /// </summary>
        private const string SwfFilesPath = "SwfFiles";
        /// <summary>
        /// 预览文件的保存目录
        /// </summary>
        private const string PreviewFilesPath = "PreviewFiles";
        /// <summary>
        /// 缩略图文件的保存目录
        /// </summary>
        private const string NailFilesPath = "NailFiles";

        #region 方法
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public override FileUploadResult Upload(TFileInfo tFile)
        {
            // The result starts as a success with empty Url and Message. Each failure path below
            // sets Success to false, fills Message and returns at once.
            var result = new FileUploadResult()
            {
                Success = true,
                Url = string.Empty,
                Message = string.Empty
            };
            // The plug-in instance is created only when the server object has none yet, so later
            // uploads through the same server object reuse it.
            CloudFileServer uploadFileServer = ((FileServerManage<CloudFileServer>)base.GetFileServerManage()).GetUploadFileServer();
            if (uploadFileServer.CloudStoragePlugIn == null)
            {
                uploadFileServer.CreatePlugInstance(tFile.CTX, uploadFileServer.Id);
            }

            // The response content type is only set when the call runs inside a WCF web operation;
            // outside one, WebOperationContext.Current is null and this step is skipped.
            if (WebOperationContext.Current != null)
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "text/html;charset=utf-8";
            }

            // A non-empty FileId marks a later chunk of an upload whose first chunk already
            // produced that ID.
            string fileId = tFile.FileId;
            KDFile kFile = null;
            if (!string.IsNullOrEmpty(fileId))
            {
                //暂时性存储文件已存在内存中
                kFile = _dctKdFiles.ContainsKey(fileId) ? _dctKdFiles[fileId] : FileServerHelper.FindById(tFile.CTX, tFile.FileId);
                // The chunk is appended to the existing temp file, because CopyStream seeks to its
                // end. FileSize grows by the bytes this call copied. Example: chunks of 1048576,
                // 1048576 and 307200 bytes leave FileSize at 2404352 after the third.
                kFile.FileSize += SaveFile(tFile.Stream, kFile.Location);
                // IsCompleted mirrors the client's Last flag, so it becomes true only on the final
                // chunk.
                kFile.IsCompleted = tFile.Last;
            }

            //新保存文件
            if (kFile == null)
            {
                // This is the first chunk (no FileId). SaveNewFile writes it to a new GUID-named
                // temp file and registers it in the map. fileId takes the new ID so the removal on
                // the last chunk hits the right entry.
                kFile = SaveNewFile(tFile);
                kFile.FileStorage = uploadFileServer.Id;
                fileId = kFile.ID;
                // FileStorage has just been copied from the upload server's Id, and an Id of -1 is
                // reported to the client as an unconfigured cloud storage plug-in.
                if (kFile.FileStorage == -1)
                {
                    result.Success = false;
                    result.Message = ResManager.LoadKDString("云存储插件未配置，请检查相关配置。", "0025332030034049", SubSystemType.SYSTEM, new object[0]);
                    return result;
                }
            }

            // Only the final chunk uploads to cloud storage. Earlier chunks fall through and
            // return the current ID and size, so the client can send the next chunk with that
            // FileId.
            if (tFile.Last)
            {
                // The entry leaves the in-memory map before the cloud upload starts, so the upload
                // outcome does not affect what stays in the map.
                _dctKdFiles.TryRemove(fileId, out KDFile _);
                //开始上传文件到云存储
                var remoteLocation = SaveToCloudService(tFile.CTX, kFile, uploadFileServer);

                // A blank location from the plug-in counts as a failed upload, and the record is
                // not saved.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(remoteLocation))
                {
                    result.Success = false;
                    result.Message = ResManager.LoadKDString("附件上传失败，上传服务返回文件编码为空。", "0025332030033798", SubSystemType.SYSTEM, new object[0]);
                    return result;
                }

                // The local temp path is kept before Location switches to the cloud location. The
                // background conversion needs that local copy as its source and deletes it when
                // done.
                var sourTempFilePath = kFile.Location;
                kFile.Location = remoteLocation;
                kFile.SwfCount = 0;
                // Flash and Pdf preview types mark both locations "Converting" until the
                // background task replaces them. "Converting" is one of the markers
                // CheckSwfLocationValid rejects, so a delete during conversion does not try to
                // remove a preview object that does not exist yet.
                if (tFile.ViewServiceType == FilePreviewServiceType.Flash || tFile.ViewServiceType == FilePreviewServiceType.Pdf)
                {
                    kFile.swflocation = "Converting";
                    kFile.PreviewFilePath = "Converting";
                }
                else
                {
                    kFile.swflocation = "NotConvert";
                    kFile.PreviewFilePath = "NotConvert";
                }
                // The record is saved before the conversion is queued, so the main file can be
                // downloaded while its preview is still being produced.
                FileServerHelper.SaveCloudFile(tFile.CTX, kFile);

                // 将转换预览文件操作加入后台队列中
                MainWorker.QuequeTask(tFile.CTX, () =>
                {
                    // Starts as success so that a file with neither Flash nor Pdf preview logs
                    // nothing. When the service type is neither, the local temp copy is
                    // deleted directly by this task.
                    FileServiceResult convertPreviewFileResult = new CheckFileServiceResult { Success = true };
                    // The task runs on a background worker and works on the same kFile instance.
                    // ConvertFlash and ConvertPdf overwrite its preview fields and delete the
                    // local source in their finally blocks.
                    if (tFile.ViewServiceType == FilePreviewServiceType.Flash)
                    {
                        convertPreviewFileResult = ConvertFlash(tFile, kFile, uploadFileServer, sourTempFilePath);
                    }
                    else if (tFile.ViewServiceType == FilePreviewServiceType.Pdf)
                    {
                        convertPreviewFileResult = ConvertPdf(tFile, kFile, uploadFileServer, sourTempFilePath);
                    }
                    else if (File.Exists(sourTempFilePath))
                    {
                        File.Delete(sourTempFilePath);
                    }

                    // Failures returned as a result can only be logged here, since the upload
                    // response has already gone back to the client.
                    if (!convertPreviewFileResult.Success)
                    {
                        Logger.Error("BOS", $"编码为{kFile.ID}，名称为{kFile.Name}的文件生成预览文件失败，错误信息：{convertPreviewFileResult.Message}", null);
                    }
                    return;
                }, (asyRes) =>
                {
                    // The completion callback runs after the task whether it returned or threw. It
                    // passes kFile, in whatever state the task left it, to UpdateSwfLocation.
                    // After a thrown exception that can still include the "convertError" marker
                    // set at the start of conversion.
                    FileServerHelper.UpdateSwfLocation(tFile.CTX, kFile);

                    // Only exceptions are logged here; failures reported through a result were
                    // already logged inside the task.
                    if (!asyRes.Success && asyRes.Exception != null)
                    {
                        Logger.Error("BOS", $"编码为{kFile.ID}，名称为{kFile.Name}的文件生成预览文件失败，错误信息：{asyRes.Exception.Message}", asyRes.Exception);
                    }
                    return;
                });
            }

            // For a non-final chunk, this FileId is what the client must send back so the next
            // chunk is appended to the same temp file.
            result.FileId = kFile.ID;
            result.FileSize = kFile.FileSize;
            result.FileName = kFile.Name;           
            return result;
        }
        /// <summary>
        /// 保存新文件
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        private KDFile SaveNewFile(TFileInfo tFile)
        {
            // Temp uploads live under the site's FileUpLoadServices/UploadFiles folder.
            // Path.GetFileName drops any directory part of the client-supplied name.
            var dirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileUpLoadServices", "UploadFiles");
            var fileName = Path.GetFileName(tFile.FileName);
            var fileSuffix = Path.GetExtension(fileName);
            // The "N" format gives 32 hex digits with no hyphens. That string is both the record
            // ID and the temp file name, so two uploads named the same do not collide. Example:
            // "report.docx" becomes "<dir>\<32 hex>.docx".
            var id = Guid.NewGuid().ToString("N");
            var fullFileName = string.Format("{0}\\{1}{2}", dirPath, id, fileSuffix);
            var size = SaveFile(tFile.Stream, fullFileName);
            var file = new KDFile()
            {
                ID = id,
                Name = fileName,
                FileSize = size,
                Location = fullFileName,
                RelativePath = string.Empty,
                IsCompleted = tFile.Last,
                suffix = fileSuffix,
                dbid = tFile.CTX.DBId
            };
            // AddOrUpdate replaces any entry with the same key. The map lets the next chunk find
            // this KDFile without a database lookup.
            _dctKdFiles.AddOrUpdate(id, file, (k, v) => { return file; });

            return file;
        }
        /// <summary>
        /// 保存文件
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private long SaveFile(Stream stream, string filePath)
        {
            long size = 0;
            // OpenOrCreate plus CopyStream's seek to the end turns repeated calls on one path into
            // an append. The return value counts only the bytes written by this call.
            using (var destStream = new FileStream(filePath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
            {
                size = CopyStream(stream, destStream);
                destStream.Close();
                // The source stream is closed here as well, so callers must not read tFile.Stream
                // after saving it.
                stream.Close();
            }
            return size;
        }
        /// <summary>
        /// 复制流
        /// </summary>
        /// <param name="sourceStream"></param>
        /// <param name="destStream"></param>
        /// <returns></returns>
        private long CopyStream(Stream sourceStream, Stream destStream)
        {
            // Seeking to the end makes every copy an append; on a new file the end is position 0.
            destStream.Seek(0, SeekOrigin.End);
            var bytes = new byte[LENGTH];
            int count = 0;
            long size = 0;
            // The source is read in 4096-byte blocks until Read returns 0. Example: a 10000-byte
            // source is copied as 4096, 4096 and 1808 bytes and returns 10000.
            while ((count = sourceStream.Read(bytes, 0, LENGTH)) > 0)
            {
                destStream.Write(bytes, 0, count);
                size += count;
            }
            return size;
        }
        /// <summary>
        /// 保存文件到云服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="file">云服务文件</param>
        /// <param name="fileServer">云服务</param>
        /// <param name="uploadDir">上传的目录</param>
        private string SaveToCloudService(Context ctx, KDFile file, CloudFileServer fileServer, string uploadDir = null)
        {
            // Example: ID "a1" and name "x.pdf" give the cloud file name "a1_x.pdf".
            var fileName = string.Format("{0}_{1}", file.ID, file.Name);//这里url后还要加上文件名是防止OSS、FTP等出现下载后保存为未知文件的问题
            var cloudFile = new CloudFile()
            {
                FileID = file.ID,
                FileUrl = file.Location,
                FileName = fileName,
                UploadDir = uploadDir
            };
            // The plug-in returns the stored location string, which callers keep as a Location or
            // preview path. Callers treat a blank return as failure. uploadDir is null for main
            // files and SwfFiles, PreviewFiles or NailFiles for derived ones.
            return fileServer.CloudStoragePlugIn.SaveFile(ctx, cloudFile);
        }

        /// <summary>
        /// 在线预览
        /// </summary>
        /// <param name="tFile"></param>
        /// <param name="kFile"></param>
        public override void OnLinePreview(TFileInfo tFile, KDFile kFile)
        {
            // Checks run in this order: conversion state first, then PDF, then plain text.
            // Anything else falls back to the SWF viewer.
            CheckFileConvertError(kFile);

            if (IsPdfPreview(kFile))
            {
                OnLinePreviewPdf(tFile, kFile);
                return;
            }

            if (IsTxtPreview(kFile))
            {
                OnLinePreviewTxt(tFile, kFile);
                return;
            }

            OnLinePreviewSwf(tFile, kFile);
        }

        /// <summary>
        /// 云服务swf附件在线预览
        /// </summary>
        private void OnLinePreviewSwf(TFileInfo tFile, KDFile kFile)
        {
            // The SWF is downloaded into the preview folder as "<ID>_<Ticks>.swf". Example: ID
            // "a1" and Ticks 638000 give "a1_638000.swf", so each preview request writes its own
            // file.
            var directory = GetPreviewFileDirPath();
            //使用CURRENT_TIMEMILLIS是防止swf文件重复预览出错
            var fileName = string.Format("{0}_{1}.swf", kFile.ID, tFile.Ticks);
            // Setting FilePath tells the download service where to write the local copy.
            tFile.FilePath = Path.Combine(directory, fileName);
            FileDownloadResult retValue = new UpDownloadService().DownloadSwfSaveLocal(tFile);
            if (retValue.Success)
            {                
                // The viewer page loads the file from FileUpLoadsTempfilePath/<name>. "&isprint=1"
                // is appended only for print requests.
                var prefileUrl = string.Format("{0}FileUpLoadServices/flash-pdf.html?filepath=FileUpLoadsTempfilePath/{1}{2}", FileServerHelper.GetAppSiteOuterNetUrl(tFile.CTX, HttpContext.Current.Request), fileName, tFile.IsPrint ? "&isprint=1" : string.Empty);
                // Passing false to Redirect does not end the response, so execution returns
                // normally to the caller.
                HttpContext.Current.Response.Redirect(prefileUrl, false);
                return;
            }
            // A failed download surfaces as a KDException carrying the download service's message.
            throw new KDException("OnLinePreview", retValue.Message);
        }

        /// <summary>
        /// 云服务pdf附件在线预览
        /// </summary>
        private void OnLinePreviewPdf(TFileInfo tFile, KDFile kFile)
        {
            // This mirrors the SWF preview but downloads the PDF preview file.
            var directory = GetPreviewFileDirPath();
            //使用CURRENT_TIMEMILLIS是防止文档重复预览出错
            var fileName = string.Format("{0}_{1}.pdf", kFile.ID, tFile.Ticks);
            tFile.FilePath = Path.Combine(directory, fileName);
            FileDownloadResult retValue = new UpDownloadService().DownloadPreviewFileSaveLocal(tFile);
            if (retValue.Success)
            {
                // The viewer sits two folders deep, so the "../../" prefix climbs back to the site
                // folder that holds FileUpLoadsTempfilePath. Example:
                // "viewer.html?file=../../FileUpLoadsTempfilePath/a1_638000.pdf".
                var prefileUrl = string.Format("{0}FileUpLoadServices/pdf.js/web/viewer.html?file=../../FileUpLoadsTempfilePath/{1}{2}", FileServerHelper.GetAppSiteOuterNetUrl(tFile.CTX, HttpContext.Current.Request), fileName, tFile.IsPrint ? "&isprint=1" : string.Empty);
                HttpContext.Current.Response.Redirect(prefileUrl, false);
                return;
            }
            throw new KDException("OnLinePreview", retValue.Message);
        }

        /// <summary>
        /// 云服务txt附件在线预览
        /// </summary>
        private void OnLinePreviewTxt(TFileInfo tFile, KDFile kFile)
        {
            // Text previews are not redirected. The downloaded file is read back and written
            // straight into the response.
            var directory = GetPreviewFileDirPath();
            //使用CURRENT_TIMEMILLIS是防止文档重复预览出错
            var fileName = string.Format("{0}_{1}.txt", kFile.ID, tFile.Ticks);
            tFile.FilePath = Path.Combine(directory, fileName);
            FileDownloadResult retValue = new UpDownloadService().DownloadPreviewFileSaveLocal(tFile);
            if (retValue.Success)
            {
                HttpContext.Current.Response.ContentType = "text/plain";
                // The encoding comes from GetFileEncoding on the downloaded copy, and ReadAllText
                // decodes with it before the text is written out.
                var encoding = GetFileEncoding(tFile.FilePath); 
                var txtStr = File.ReadAllText(tFile.FilePath, encoding);
                HttpContext.Current.Response.Write(txtStr);
                return;
            }
            throw new KDException("OnLinePreview", retValue.Message);
        }

        /// <summary>
        /// 获取图片预览信息
        /// </summary>
        public override byte[] ImagePreview(TFileInfo tFile, KDFile kFile)
        {
            // Image previews return the same bytes as a normal read. A thumbnail request is
            // resolved through GetFileLocation.
            return GetFileData(tFile, kFile);
        }

        public override byte[] GetFileData(TFileInfo tFile, KDFile kFile)
        {
            // The storage server comes from the file's own FileStorage ID, not the current upload
            // server, so files keep working after the upload server changes.
            var fileServer = GetFileServiceConnConfigById(tFile.CTX, kFile.FileStorage);

            var downFile = new CloudFile();
            downFile.FileID = kFile.ID;
            // For thumbnail requests GetFileLocation may first build and upload a thumbnail, so
            // this call can do far more than a lookup.
            downFile.FileUrl = GetFileLocation(tFile, kFile, fileServer);
            downFile.FileName = kFile.Name;
            downFile.FileStoragePluginID = kFile.FileStorage;
            // The whole file is returned in one byte array, held fully in memory.
            return fileServer.CloudStoragePlugIn.DownloadFile(tFile.CTX, downFile);
        }

        public override FileDownloadResult GetFileByPart(TFileInfo tFile, KDFile kFile)
        {
            var fileServer = GetFileServiceConnConfigById(tFile.CTX, kFile.FileStorage);

            var downFile = new CloudFile();
            downFile.FileID = kFile.ID;
            downFile.FileUrl = GetFileLocation(tFile, kFile, fileServer);
            downFile.FileName = kFile.Name;
            downFile.FileStoragePluginID = kFile.FileStorage;
            // StartIndex is the byte offset requested by the client for this part.
            downFile.StartIndex = tFile.StartIndex;
            var bytes = fileServer.CloudStoragePlugIn.DownloadFileByPart(tFile.CTX, downFile);
            // If the plug-in returns null, only FileId and a message are filled in; Success is
            // left unset.
            if (bytes == null)
            {
                return new FileDownloadResult()
                {
                    FileId = kFile.ID,
                    Message = ResManager.LoadKDString("云盘获取回来的文件为空!", "0022867000003203", SubSystemType.SYSTEM, new object[0])
                };
            }
            //##文件更新包大小
            var maxUpRequestLength = (1024 * 1024);
            // Parts are 1048576 bytes. The next StartIndex always advances by that fixed size, and
            // a part shorter than that marks the end. Example: a 2621440-byte file is read at 0,
            // 1048576 and 2097152, and the third part of 524288 bytes sets IsLast.
            return new FileDownloadResult
            {
                StartIndex = downFile.StartIndex + maxUpRequestLength,
                FilePart = bytes.ToBase64(),
                FileSize = bytes.Length,
                FileRealSize = kFile.FileSize,
                Success = true,
                IsLast = bytes.Length != maxUpRequestLength,
                FileName = kFile.Name
            };
        }

        /// <summary>
        /// 获取文件路径，注意缩略图文件，大文件转换出来的文件都是缓存在本地的，所以要判断一下
        /// </summary>
        /// <param name="tFile"></param>
        /// <param name="kFile"></param>
        /// <param name="fileServer"></param>
        /// <returns></returns>
        private string GetFileLocation(TFileInfo tFile, KDFile kFile, CloudFileServer fileServer)
        {
            // Non-thumbnail requests get the main file's location unchanged.
            var fileLocation = kFile.Location;
            if (!tFile.IsDownloadNail())
            {
                return fileLocation;
            }
            // A thumbnail built earlier is reused when its record still exists with a location, so
            // later requests skip the download and resize.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(kFile.ThumbnailId))
            {
                var nailInfo = FileServerHelper.GetNailFileInfoById(tFile.CTX, kFile.ThumbnailId);
                if (nailInfo != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(nailInfo.ThumbnailLocation))
                {
                    fileLocation = nailInfo.ThumbnailLocation;
                    return fileLocation;
                }
            }

            // Types that get no thumbnail fall back to the full file.
            var documentType = DocumentConvertHelper.GetDocumentType(kFile.suffix);
            if (!DocumentConvertHelper.NeedConvertToNail(documentType))
            {
                return fileLocation;
            }

            // The original is downloaded to a temp file with a random name. Nail is cleared on
            // that download request so it fetches the original, not a thumbnail.
            string sourFile = PathUtils.GetPhysicalPath(KeyConst.TEMPFILEPATH, "SourNail" + Guid.NewGuid() + kFile.suffix);

            var sourTFile = new TFileInfo();
            sourTFile.FileId = tFile.FileId;
            sourTFile.CTX = tFile.CTX;
            sourTFile.FilePath = sourFile;
            sourTFile.Nail = null;
            var downloadResult = new UpDownloadService().DownloadSaveLocal(sourTFile);
            // If the download fails, the main location is returned and no temp cleanup runs here.
            if (!downloadResult.Success)
            {
                return fileLocation;
            }

            var userDirectory = Path.GetDirectoryName(sourFile);
            var desFileName = "Nail" + Guid.NewGuid() + kFile.suffix;
            var desFile = Path.Combine(userDirectory, desFileName);
            // NailSize goes to ResizePicture by ref. Whatever value it holds after the call is
            // saved as ThumbnailSizeArg, along with the original width and height.
            var source = tFile.NailSize;

            int masterWidth = 0, masterHeight = 0;
            ResizePicture.Convert(sourFile, desFile, ref source, out masterWidth, out masterHeight);

            // Nothing is uploaded unless the resize actually produced a file.
            if (File.Exists(desFile))
            {
                var nailfile = new KDFile
                {
                    ID = kFile.ID,
                    Name = desFileName,
                    Location = desFile,
                };

                var nailLocation = SaveToCloudService(tFile.CTX, nailfile, fileServer, NailFilesPath);

                // A failed thumbnail upload is only logged. The request falls back to the main
                // location, and the local thumbnail is still deleted.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(nailLocation))
                {
                    Logger.Info("BOS", $"路径为“{desFile}”的缩略图上传失败，返回文件编码为空。");
                }
                else
                {
                    // A new thumbnail record gets a random ID. UpdateFileNailNumber links it to
                    // the file so the next request takes the cached branch above.
                    var nailInfo = new NailFileInfo
                    {
                        ThumbnailId = Guid.NewGuid().ToString(),
                        ThumbnailLocation = nailLocation,
                        MasterWidth = masterWidth,
                        MasterHeight = masterHeight,
                        ThumbnailSizeArg = source
                    };
                    kFile.ThumbnailId = nailInfo.ThumbnailId;
                    FileServerHelper.SaveNailInfo(tFile.CTX, nailInfo);
                    FileServerHelper.UpdateFileNailNumber(tFile.CTX, kFile.ID, kFile.ThumbnailId);
                    fileLocation = nailInfo.ThumbnailLocation;
                }
                File.Delete(desFile);
            }

            // The downloaded source is removed whether or not a thumbnail was made.
            File.Delete(sourFile);

            return fileLocation;
        }

        /// <summary>
        /// 分段获取Swf文件内容
        /// </summary>
        /// <param name="tFile">获取文件入参</param>
        /// <param name="kFile">kd组件文件对象</param>
        /// <returns>文件分段返回结果</returns>
        public override FileDownloadResult GetSwfFileByPart(TFileInfo tFile, KDFile kFile)
        {
            //swf文件并不支持下载缩略图
            tFile.Nail = string.Empty;
            // kFile.Location is overwritten with the SWF location, so the shared part reader
            // fetches the SWF object. The caller's kFile is changed by this call.
            kFile.Location = kFile.swflocation;
            return GetFileByPart(tFile, kFile);
        }

        /// <summary>
        /// 分段获取预览文件内容
        /// </summary>
        /// <param name="tFile">获取文件入参</param>
        /// <param name="kFile">kd组件文件对象</param>
        /// <returns>文件分段返回结果</returns>
        public override FileDownloadResult GetPreviewFileByPart(TFileInfo tFile, KDFile kFile)
        {
            //预览文件文件并不支持下载缩略图
            tFile.Nail = string.Empty;
            // The same redirection as for SWF, pointing the part reader at the PDF preview object.
            kFile.Location = kFile.PreviewFilePath;
            return GetFileByPart(tFile, kFile);
        }

        public override DeleteResult Delete(TFileInfo tFile, KDFile kFile)
        {
            // An empty FileId returns a result with only a message, and nothing is deleted from
            // the record store or storage.
            if (string.IsNullOrEmpty(tFile.FileId))
            {
                return new DeleteResult
                {
                    Message = ResManager.LoadKDString("文件编号为空，文件信息有误。", "0025332030034920", SubSystemType.SYSTEM, new object[0])
                };
            }
            // The record is deleted first. The physical objects are then removed using the
            // locations already held in kFile.
            FileServerHelper.Delete(tFile.CTX, tFile.FileId);
            return DeletePhysicalFile(tFile.CTX, kFile);
        }

        public override DeleteResult DeleteTransferRecord(TFileInfo tFile, KDFile kFile)
        {
            if (string.IsNullOrEmpty(tFile.FileId))
            {
                return new DeleteResult
                {
                    Message = ResManager.LoadKDString("文件编号为空，文件信息有误。", "0025332030034920", SubSystemType.SYSTEM, new object[0])
                };
            }
            // This is the same flow as Delete, but only the transfer record is removed before the
            // physical objects.
            FileServerHelper.DeleteTransferRecord(tFile.CTX, tFile.FileId);
            return DeletePhysicalFile(tFile.CTX, kFile);
        }

        public override DeleteResult DeleteOnly(Context ctx, KDFile kFile)
        {
            // Only the stored objects are removed here; no database record is touched.
            return DeletePhysicalFile(ctx, kFile);
        }

        private DeleteResult DeletePhysicalFile(Context ctx, KDFile kFile)
        {
            // One CloudFile object is reused for every delete, with only FileUrl changing. The
            // main object is always deleted.
            var fileServer = GetFileServiceConnConfigById(ctx, kFile.FileStorage);
            var file = new CloudFile
            {
                FileUrl = kFile.Location,
                FileStoragePluginID = kFile.FileStorage
            };
            fileServer.CloudStoragePlugIn.DeleteFile(ctx, file);

            // The SWF and preview objects are deleted only when their fields hold a real location,
            // not a blank or one of the conversion markers.
            if (CheckSwfLocationValid(kFile.swflocation))
            {
                file.FileUrl = kFile.swflocation;
                fileServer.CloudStoragePlugIn.DeleteFile(ctx, file);
            }

            if (CheckSwfLocationValid(kFile.PreviewFilePath))
            {
                file.FileUrl = kFile.PreviewFilePath;
                fileServer.CloudStoragePlugIn.DeleteFile(ctx, file);
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(kFile.ThumbnailId))
            {
                // The thumbnail record is deleted before its object, using the location read just
                // before.
                var nailInfo = FileServerHelper.GetNailFileInfoById(ctx, kFile.ThumbnailId);
                if (nailInfo != null)
                {
                    FileServerHelper.DeleteNailInfo(ctx, kFile.ThumbnailId);
                    file.FileUrl = nailInfo.ThumbnailLocation;
                    fileServer.CloudStoragePlugIn.DeleteFile(ctx, file);
                }
            }

            // Success is reported once the delete calls return; their outcomes are not checked.
            return new DeleteResult
            {
                Success = true,
                Message = ResManager.LoadKDString("文件已删除。", "0022867030027317", SubSystemType.SYSTEM, new object[0])
            };
        }

        /// <summary>
        /// 查询云附件服务器仿真类
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        protected override DynamicObject[] GetFileServerList(Context ctx)
        {
            // This loads the rows of the BOS_CloudStoragePluginBill business object that describe
            // the configured cloud storage servers.
            return BusinessDataServiceHelper.Load(ctx, "BOS_CloudStoragePluginBill", null, null);
        }

        /// <summary>
        /// 创建云附件服务器模型
        /// </summary>
         /// <param name="objs"></param>
        /// <returns></returns>
        protected override CloudFileServerManage CreateManage(DynamicObject[] objs)
        {
            // The loaded rows are wrapped in a CloudFileServerManage, from which
            // GetUploadFileServer and lookups by ID are answered.
            return new CloudFileServerManage(objs);
        }

        /// <summary>
        /// 转换为SWF。
        /// </summary>
        /// <param name="tFile">文件入参</param>
        /// <param name="kFile">文件对象</param>
        /// <param name="fileServer">云服务</param>
        /// <param name="fileLocation">源文件路径</param>
        /// <returns>操作结果</returns>
        private FileServiceResult ConvertFlash(TFileInfo tFile, KDFile kFile, CloudFileServer fileServer, string fileLocation)
        {
            // Conversion runs in two stages: document to PDF, then PDF to SWF, with the SWF
            // uploaded to SwfFiles. Both temp directories start empty so the finally block skips
            // any that were never reached.
            var targetDir = string.Empty;
            var executionDir = string.Empty;

            try
            {
                //初始化，预防异常情况仍为初始化值，定义值，不用于判断转换是否成功
                kFile.swflocation = "convertError";
                kFile.PreviewFilePath = string.Empty;
                kFile.SwfCount = 0;

                // A missing ID ends with a failure result. The finally block still deletes the
                // source file.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kFile.ID))
                {
                    return new FileServiceResult { Message = ResManager.LoadKDString("预览文件生成失败，KDFile.ID文件编码为空。", "0025332030034922", SubSystemType.SYSTEM, new object[0]) };
                }

                // A type with no preview is marked "NotSupportFileReview" and gets a thumbnail
                // attempt instead. ConvertNail runs before finally deletes the source, so the file
                // is still present for it.
                var documentType = DocumentTypeHelper.GetDocumentType(kFile.suffix);
                if (!DocumentTypeHelper.NeedConvertToPreviewFile(tFile.CTX, documentType))
                {
                    kFile.swflocation = "NotSupportFileReview";
                    return ConvertNail(tFile, kFile, fileServer, fileLocation, documentType);
                }

                //第一次转换：Office转换PDF
                var targetPDFFilePath = SwfTempDirHelper.GetTargetPDFFilePath(kFile, _baseFSDirPath);
                targetDir = Path.GetDirectoryName(targetPDFFilePath);
                {
                    // The job service is tried first. Only when it fails is the local converter
                    // used, and a missing converter or failed conversion returns a failure.
                    if (!DocumentConvertHelper.TryConvertByJob(0, fileLocation, targetPDFFilePath, out string tipInfo))
                    {
                        Logger.Error("BOS", $"通过Job服务转换失败，错误提示：{tipInfo}", null);

                        var pDFConverter = DocumentConvertHelper.GetDocumentConverter(documentType);
                        if (pDFConverter == null)
                        {
                            return new FileServiceResult { Message = ResManager.LoadKDString("获取PDF转换器失败，请检查【应用服务器】是否安装有正版 MS Office 2010 32位软件并正确配置DCOM。", "0025332030033057", SubSystemType.SYSTEM, new object[0]) };
                        }

                        if (!pDFConverter.TryConvert(fileLocation, targetPDFFilePath, out tipInfo))
                        {
                            return new FileServiceResult { Message = string.Format(ResManager.LoadKDString("PDF转换器转换失败，{0}", "0025332030034919", SubSystemType.SYSTEM, new object[0]), tipInfo) };
                        }
                    }

                    var targetSWFFilePath = SwfTempDirHelper.GetTargetSWFFilePath(kFile, _baseFSDirPath);
                    executionDir = Path.GetDirectoryName(targetSWFFilePath);

                    var swfToolPath = DocumentConvertHelper.GetSwfToolByStuffixForWebSite(DocumentType.PDF);
                    //第二次转换：Pdf转换Swf
                    if (DocumentConvertHelper.PDF2Swf(swfToolPath, targetPDFFilePath, targetSWFFilePath, _baseFSDirPath))
                    {
                        // SwfCount is taken from the converted output before the SWF file's
                        // existence is checked.
                        kFile.SwfCount = SwfTempDirHelper.GetSWFCount(kFile, _baseFSDirPath);
                        if (!File.Exists(targetSWFFilePath))
                        {
                            return new FileServiceResult { Message = string.Format(ResManager.LoadKDString("编码为{0}、名称为{1}的文件转换预览文件失败，转换逻辑正常执行下来了，但是没有生成预览文件。", "0025332030032635", SubSystemType.SYSTEM, new object[0]), kFile.ID, kFile.Name) };
                        }

                        var swfKdFile = new KDFile { ID = kFile.ID, Location = targetSWFFilePath, Name = Path.GetFileName(targetSWFFilePath) };

                        // swflocation becomes whatever location the plug-in returns for the
                        // uploaded SWF.
                        kFile.swflocation = SaveToCloudService(tFile.CTX, swfKdFile, fileServer, SwfFilesPath);
                    }

                    return new FileServiceResult { Success = true };
                }
            }
            finally
            {
                // This cleanup runs on every exit, including exceptions. The local source and both
                // temp directories are gone once the method ends.
                if (File.Exists(fileLocation))
                {
                    File.Delete(fileLocation);
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(targetDir) && Directory.Exists(targetDir))
                {
                    SwfTempDirHelper.DeleteDirectory(targetDir);
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(executionDir) && Directory.Exists(executionDir))
                {
                    SwfTempDirHelper.DeleteDirectory(executionDir);
                }
            }
        }

        /// <summary>
        /// 转换为PDF。
        /// </summary>
        /// <param name="tFile">文件入参</param>
        /// <param name="kFile">文件对象</param>
        /// <param name="fileServer">云服务</param>
        /// <param name="fileLocation">源文件路径</param>
        /// <returns>操作结果</returns>
        private FileServiceResult ConvertPdf(TFileInfo tFile, KDFile kFile, CloudFileServer fileServer, string fileLocation)
        {
            // This is the single-stage sibling of ConvertFlash. Its markers are swapped:
            // PreviewFilePath starts as "convertError" and swflocation as empty.
            var targetDir = string.Empty;

            try
            {
                //初始化，预防异常情况仍为初始化值，定义值，不用于判断转换是否成功
                kFile.swflocation = string.Empty;
                kFile.PreviewFilePath = "convertError";
                kFile.SwfCount = 0;

                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(kFile.ID))
                {
                    return new FileServiceResult { Message = ResManager.LoadKDString("预览文件生成失败，KDFile.ID文件编码为空。", "0025332030034922", SubSystemType.SYSTEM, new object[0]) };
                }

                var documentType = DocumentTypeHelper.GetDocumentType(kFile.suffix);
                // A type with no preview is marked "NotSupportFileReview" on PreviewFilePath, and
                // the result of the thumbnail attempt is returned.
                if (!DocumentTypeHelper.NeedConvertToPreviewFile(tFile.CTX, documentType))
                {
                    kFile.PreviewFilePath = "NotSupportFileReview";
                    return ConvertNail(tFile, kFile, fileServer, fileLocation, documentType);
                }

                //第一次转换：Office转换PDF
                var targetPDFFilePath = SwfTempDirHelper.GetTargetPDFFilePathForTxt(kFile, _baseFSDirPath);
                targetDir = Path.GetDirectoryName(targetPDFFilePath);
                {
                    if (!DocumentConvertHelper.TryConvertByJob(1, fileLocation, targetPDFFilePath, out string tipInfo))
                    {
                        Logger.Error("BOS", $"通过Job服务转换失败，错误提示：{tipInfo}", null);

                        var pDFConverter = DocumentConvertHelper.GetDocumentConverterForTxt(documentType);
                        if (pDFConverter == null)
                        {
                            return new FileServiceResult { Message = ResManager.LoadKDString("获取PDF转换器失败，请检查【应用服务器】是否安装有正版 MS Office 2010 32位软件并正确配置DCOM。", "0025332030033057", SubSystemType.SYSTEM, new object[0]) };
                        }

                        if (!pDFConverter.TryConvert(fileLocation, targetPDFFilePath, out tipInfo))
                        {
                            return new FileServiceResult { Message = string.Format(ResManager.LoadKDString("PDF转换器转换失败，{0}", "0025332030034919", SubSystemType.SYSTEM, new object[0]), tipInfo) };
                        }
                    }

                    // Success requires the PDF file to exist after conversion. It is uploaded to
                    // PreviewFiles and its location replaces the "convertError" marker.
                    if (File.Exists(targetPDFFilePath))
                    {
                        var pdfKdFile = new KDFile { ID = kFile.ID, Location = targetPDFFilePath, Name = Path.GetFileName(targetPDFFilePath) };

                        kFile.PreviewFilePath = SaveToCloudService(tFile.CTX, pdfKdFile, fileServer, PreviewFilesPath);
                    }
                    else
                    {
                        return new FileServiceResult { Message = string.Format(ResManager.LoadKDString("编码为{0}、名称为{1}的文件转换预览文件失败，转换逻辑正常执行下来了，但是没有生成预览文件。", "0025332030032635", SubSystemType.SYSTEM, new object[0]), kFile.ID, kFile.Name) };
                    }

                    return new FileServiceResult { Success = true };
                }
            }
            finally
            {
                // The local source and the temp PDF directory are removed on every exit.
                if (File.Exists(fileLocation))
                {
                    File.Delete(fileLocation);
                }
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(targetDir) && Directory.Exists(targetDir))
                {
                    SwfTempDirHelper.DeleteDirectory(targetDir);
                }
            }
        }

        /// <summary>
        /// 将不支持预览的文件转换为一个缩略图
        /// </summary>
        /// <param name="tFile">文件入参</param>
        /// <param name="kFile">文件对象</param>
        /// <param name="fileServer">云服务</param>
        /// <param name="sourFilePath">源文件路径</param>
        /// <param name="documentType">文档类型</param>
        /// <returns>转换结果</returns>
        private FileServiceResult ConvertNail(TFileInfo tFile, KDFile kFile, CloudFileServer fileServer, string sourFilePath, DocumentType documentType)
        {
            // When the type needs no thumbnail or the source is missing, the method reports
            // success without doing anything.
            if (!DocumentConvertHelper.NeedConvertToNail(documentType) || !File.Exists(sourFilePath))
            {
                return new FileServiceResult { Success = true };
            }

            int masterWidth = 0, masterHeight = 0;

            try
            {
                var userDirectory = Path.GetDirectoryName(sourFilePath);
                var desFileName = "Nail" + Guid.NewGuid() + kFile.suffix;
                var desFile = Path.Combine(userDirectory, desFileName);
                var source = tFile.NailSize;
                // As in GetFileLocation, NailSize is passed by ref, and its value after the call
                // is saved as ThumbnailSizeArg.
                ResizePicture.Convert(sourFilePath, desFile, ref source, out masterWidth, out masterHeight);
                if (File.Exists(desFile))
                {
                    var nailfile = new KDFile
                    {
                        ID = kFile.ID,
                        Name = desFileName,
                        Location = desFile,
                    };

                    var nailLocation = SaveToCloudService(tFile.CTX, nailfile, fileServer, NailFilesPath);

                    // A failed thumbnail upload is only logged; the overall result stays a
                    // success.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(nailLocation))
                    {
                        Logger.Info("BOS", $"路径为“{desFile}”的缩略图上传失败，返回文件编码为空。");
                    }
                    else
                    {
                        var nailInfo = new NailFileInfo
                        {
                            ThumbnailId = Guid.NewGuid().ToString(),
                            ThumbnailLocation = nailLocation,
                            MasterWidth = masterWidth,
                            MasterHeight = masterHeight,
                            ThumbnailSizeArg = source
                        };

                        // The new thumbnail ID is set on the shared kFile and its record is saved;
                        // no UpdateFileNailNumber call is made here.
                        kFile.ThumbnailId = nailInfo.ThumbnailId;
                        FileServerHelper.SaveNailInfo(tFile.CTX, nailInfo);
                    }
                    File.Delete(desFile);
                }

                return new FileServiceResult
                {
                    Success = true,
                };
            }
            catch (Exception exc)
            {
                Logger.Error("BOS", $"编码为{tFile.FileId}、名称为{kFile.Name}的文件生成缩略图发生未知异常。", exc);
                return new FileServiceResult
                {
                    Message = exc.Message
                };
            }
        }

        /// <summary>
        /// 检查附件服务器是否可用
        /// </summary>
        /// <param name="arg">参数</param>
        /// <returns></returns>
        public override CheckFileServiceResult CheckFileService(FileServiceConArg arg)
        {
            // The item starts as a failure carrying a wrong-argument-type message. That is
            // returned as-is, under a different name, when arg is not a CloudStorageConnArg.
            var result = new CheckFileServiceResult();
            var itemResult = new CheckFileServiceResult.ItemCheckResult
            {
                Name = ResManager.LoadKDString("云存储连接参数及网络连接检查", "0025332030032728", SubSystemType.SYSTEM, new object[0]),
                Message = ResManager.LoadKDString("云存储连接参数类型传递有误。", "0025332030032729", SubSystemType.SYSTEM, new object[0]),
                SuccessStatus = false,
                MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.NonPrompt
            };
            var tempArgs = arg as CloudStorageConnArg;
            if (tempArgs == null)
            {
                itemResult.Name = ResManager.LoadKDString("文件服务连接参数检查", "0025332030033364", SubSystemType.SYSTEM, new object[0]);
                result.ItemsCheckResult.Add(itemResult);
                return result;
            }
            // The plug-in type name is looked up by the chosen FileStorageType.
            var dicCloudPlugins = FileServerHelper.GetFileServicePluginDic(arg.Context);

            System.Type type = TypesContainer.GetOrRegister(dicCloudPlugins[tempArgs.FileStorageType]);

            // A fresh plug-in instance is created for the test, separate from the instances held
            // by configured servers.
            var plugin = (AbstractCloudStorageServicePlugin)Activator.CreateInstance(type);

            // The connection settings are wrapped in a one-element JSONArray, the form TestConnect
            // takes.
            var confArgArray = new JSONArray
            {
                tempArgs.ConfigDictionary
            };

            // A successful test sets both the overall result and the item status.
            if (plugin.TestConnect(confArgArray))
            {
                result.Success = true;
                itemResult.SuccessStatus = true;
                itemResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.What;
                itemResult.Message = ResManager.LoadKDString("云存储配置可用。", "002014030037690", SubSystemType.SYSTEM, new object[0]);
            }
            else
            {
                itemResult.Message = ResManager.LoadKDString("云存储配置不可用。", "002014030037691", SubSystemType.SYSTEM, new object[0]);
            }

            result.ItemsCheckResult.Add(itemResult);
            return result;
        }

        /// <summary>
        /// 仅上传文件并且获取相对路径
        /// </summary>
        /// <param name="tFile"></param>
        /// <returns></returns>
        public override FileUploadOnlyResult UploadOnly(TFileInfo tFile)
        {
            // The result is preset with a "cloud storage not enabled" message, and that is
            // returned when no upload server is configured.
            var result = new FileUploadOnlyResult
            {
                Message = ResManager.LoadKDString("请先启用云存储，再执行该项操作。", "0025332030036215", SubSystemType.SYSTEM, new object[0])
            };
            CloudFileServer uploadFileServer = ((FileServerManage<CloudFileServer>)GetFileServerManage()).GetUploadFileServer();
            if (uploadFileServer == null)
            {
                return result;
            }
            //只有配置了默认上传服务器，才进行初始化
            if (uploadFileServer.CloudStoragePlugIn == null)
            {
                uploadFileServer.CreatePlugInstance(tFile.CTX, uploadFileServer.Id);
            }

            //响应客户端会引发op chain问题
            if (WebOperationContext.Current != null)
            {
                WebOperationContext.Current.OutgoingResponse.ContentType = "text/html;charset=utf-8";
            }

            // The cloud folder is picked in order. A ".swf" extension (case-insensitive) goes to
            // SwfFiles, otherwise a Pdf preview type goes to PreviewFiles, otherwise the root.
            // Example: "a.SWF" goes to SwfFiles even when the type is Pdf.
            string uploadDir = null;
            if (StringUtils.EqualsIgnoreCase(Path.GetExtension(tFile.FilePath), ".swf"))
            {
                uploadDir = SwfFilesPath;
            }
            else if (tFile.ViewServiceType == FilePreviewServiceType.Pdf)
            {
                uploadDir = PreviewFilesPath;
            }

            // The plug-in reads the local file at tFile.FilePath. A new GUID serves as the cloud
            // file ID, and the local file is left in place.
            result.Location = SaveToCloudService(tFile.CTX, new KDFile
            {
                ID = Guid.NewGuid().ToString(),
                Location = tFile.FilePath,
                Name = Path.GetFileName(tFile.FilePath)
            }, uploadFileServer, uploadDir);
            result.Success = true;
            result.Message = string.Empty;
            // The returned FileId is a separate new GUID, not the ID used for the cloud file name
            // above.
            result.FileId = Guid.NewGuid().ToString();
            result.RelativePath = string.Empty;
            result.FileServerDirId = "0"; //使用默认的文件服务器目录编号
            return result;
        }

        /// <summary>
        /// 不为空、“NotSupportFileReview”、“convertError”及“Converting”都会判定为预览文件或者Swf文件生成成功
        /// </summary>
        /// <param name="swfLocation"></param>
        /// <returns></returns>
        private bool CheckSwfLocationValid(string swfLocation)
        {
            // The comparison is case-insensitive. Only non-blank values other than the three
            // markers count as a stored location. Example: "CONVERTING" gives false, while a
            // returned cloud location gives true.
            return !ObjectUtils.IsNullOrEmptyOrWhiteSpace(swfLocation) && !StringUtils.EqualsIgnoreCase(swfLocation, "NotSupportFileReview") 
                    && !StringUtils.EqualsIgnoreCase(swfLocation, "convertError") &&!StringUtils.EqualsIgnoreCase(swfLocation, "Converting");
        }

        /// <summary>
        /// 根据文件服务器Id获取文件服务器配置信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fileServerId"></param>
        /// <returns></returns>
        private CloudFileServer GetFileServiceConnConfigById(Context ctx, int fileServerId)
        {
            // The server object comes from the ID-only overload. Its plug-in is created once and
            // kept on that object for later calls.
            var tempServerConf = GetFileServiceConnConfigById(fileServerId);
            if (tempServerConf.CloudStoragePlugIn == null)
            {
                tempServerConf.CreatePlugInstance(ctx, tempServerConf.Id);
            }
            return tempServerConf;
        }

        /// <summary>
        /// 生成SWF文件
        /// </summary>
        /// <param name="tFile"></param>
        /// <param name="kFile"></param>
        /// <returns></returns>
        public override FileServiceResult GenerateSwfFile(TFileInfo tFile, ref KDFile kFile)
        {
            // The original is downloaded into UploadFiles as a GUID with hyphens followed directly
            // by the original name. Example: "<guid>report.docx". ConvertFlash then deletes that
            // copy in its finally block.
            var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileUpLoadServices", "UploadFiles", Guid.NewGuid() + kFile.Name);
            var sourTFile = new TFileInfo
            {
                FileId = tFile.FileId,
                CTX = tFile.CTX,
                FilePath = filePath,
            };
            var downloadResult = new UpDownloadService().DownloadSaveLocal(sourTFile);
            if (!downloadResult.Success)
            {
                return new FileServiceResult { Message = downloadResult.Message };
            }
            // kFile is passed by ref, but it is only modified in place, never reassigned.
            var tempCloudFileServer = GetFileServiceConnConfigById(tFile.CTX, kFile.FileStorage);
            // The conversion result is returned directly. swflocation, PreviewFilePath and
            // SwfCount are left on kFile for the caller to persist.
            return ConvertFlash(tFile, kFile, tempCloudFileServer, filePath);
        }

        /// <summary>
        /// 生成文预览文件
        /// </summary>
        /// <param name="tFile"></param>
        /// <param name="kFile"></param>
        /// <returns></returns>
        public override FileServiceResult GeneratePreviewFile(TFileInfo tFile, ref KDFile kFile)
        {
            // This is the same download-then-convert flow as GenerateSwfFile, ending in the
            // single-stage PDF conversion.
            var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileUpLoadServices", "UploadFiles", Guid.NewGuid() + kFile.Name);
            var sourTFile = new TFileInfo
            {
                FileId = tFile.FileId,
                CTX = tFile.CTX,
                FilePath = filePath,
            };
            var downloadResult = new UpDownloadService().DownloadSaveLocal(sourTFile);
            if (!downloadResult.Success)
            {
                return new FileServiceResult { Message = downloadResult.Message };
            }
            // The storage server is resolved from the file's own FileStorage ID, so the preview is
            // stored alongside the original.
            var tempCloudFileServer = GetFileServiceConnConfigById(tFile.CTX, kFile.FileStorage);
            return ConvertPdf(tFile, kFile, tempCloudFileServer, filePath);
        }
        #endregion

        /// <summary>
        /// The map is static, so it is shared by every proxy instance and request thread. Keys
        /// compare case-insensitively. It holds uploads whose final chunk has not arrived yet, and
        /// Upload removes an entry when that chunk comes.
        /// </summary>
        private static ConcurrentDictionary<string, KDFile> _dctKdFiles = new ConcurrentDictionary<string, KDFile>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// This is the base folder passed to SwfTempDirHelper and PDF2Swf for the temporary PDF and
        /// SWF output paths.
        /// </summary>
        private string _baseFSDirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileUpLoadServices");
    }
}
