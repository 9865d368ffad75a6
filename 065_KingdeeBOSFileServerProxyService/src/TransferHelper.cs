/*
 * Migrates attachments from one storage back end to another by staging each file in a private
 * temporary folder on this server. There are two source paths. For a file-service source, the
 * original is downloaded and sent to the target with UploadOnly, followed by its SWF and HTML
 * preview files when the document type needs them. For a database source, blob rows are written to
 * local files and then sent to the target in 1 MiB insert chunks. After each batch the results go
 * to FileServerHelper to update the stored records. If that update throws, content already placed
 * at the target is cleared and the exception is rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Contract;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.Core.Object.Enum;
using Kingdee.BOS.FileServer.Core.Utils;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.FileServer;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.FileServer.ProxyService
{
    /// <summary>
    /// 文件服务器存储方式迁移核心代码类
    /// </summary>
    public static class TransferHelper
    {
        /// <summary>
        /// Root for every temporary staging folder, under the application base directory. It is
        /// created on demand by GetBaseDirPath, and each file gets its own GUID-named subfolder so
        /// that two items with the same name never collide.
        /// </summary>
        private static readonly string BaseDirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileUpLoadServices", "TempTransfer");

        /// <summary>
        /// Chunk size for UploadLocalFileByInsert, 1,048,576 bytes (1 MiB), which is also the size
        /// of its read buffer.
        /// </summary>
        private const int UploadMaxSize = 1048576;


        /// <summary>
        /// 从文件服务中的文件，转移到另外的附件存储类型(包括文件服务或者数据库替换类型)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="storageType">目标附件存储类型</param>
        /// <param name="fileServiceId">目标文件服务目的地</param>
        /// <param name="fileIdList">附件列表</param>
        public static Dictionary<string, FileServiceResult> FileServiceStorageTransfer(Context ctx, int storageType, int fileServiceId, List<Tuple<string, string, string>> fileIdList)
        {
            // Returned to the caller and keyed by Item1 of each tuple. attaUpdateRes holds the
            // same result objects keyed by Item2, the file id, and is what the record update
            // receives.
            Dictionary<string, FileServiceResult> keyValuePairs = new Dictionary<string, FileServiceResult>();//附件操作结果
            Dictionary<string, FileServiceResult> attaUpdateRes = new Dictionary<string, FileServiceResult>();//附件更新结果
            // Filled only for files whose main upload succeeded, either with a download or upload
            // result or with a NotSupportFileReview marker.
            Dictionary<string, FileServiceResult> swfUpdateRes = new Dictionary<string, FileServiceResult>();//附件SWF更新结果
            Dictionary<string, FileServiceResult> previewFileUpdateRes = new Dictionary<string, FileServiceResult>();//附件预览更新结果

            var downloadService = new UpDownloadService();
            // One target proxy, chosen by storageType and fileServiceId, serves every file in the
            // batch and is also passed to the cleanup that follows a failed record update.
            var targetService = FileServerProxyManage.GetFileServiceProxy(ctx, storageType, fileServiceId);

            //创建临时目录
            var baseDir = GetBaseDirPath();
            // Items are processed one after another. A failure in one item is recorded and does
            // not stop the others.
            foreach (Tuple<string, string, string> fileItem in fileIdList)
            {
                //如果附件路径或者附件编码是空值，则跳过这个附件，操作结果不显示这个附件的信息
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileItem.Item2) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileItem.Item3))
                {
                    // Skipped items get no entry in any map, so the caller sees nothing for them
                    // and the record update never touches them.
                    continue;
                }
                // A fresh GUID folder keeps this item's original and derived files apart from
                // every other item's.
                var dirPath = Path.Combine(baseDir, Guid.NewGuid().ToString());
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                try
                {
                    // Throws ArgumentException when Item3 resolves outside dirPath, for example
                    // "..\x.doc". The catch below records it as this item's failure.
                    var filePath = GetFilePathInDir(dirPath, fileItem.Item3);
                    //从文件服务下载附件到本地
                    TFileInfo tFileInfo = new TFileInfo
                    {
                        CTX = ctx,
                        FileId = fileItem.Item2,
                        FilePath = filePath,
                        StartIndex = 0
                    };
                    // Downloads the whole file from offset 0 to filePath. The same tFileInfo is
                    // then reused for the upload, so FilePath already points at the local copy.
                    FileDownloadResult downloadRes = downloadService.DownloadSaveLocal(tFileInfo);
                    // The chained assignment stores one result under both keys. On failure the
                    // item stops here, and the finally block still removes its folder.
                    attaUpdateRes[fileItem.Item2] = keyValuePairs[fileItem.Item1] = downloadRes;
                    if (!downloadRes.Success)
                    {
                        continue;
                    }

                    //把下载下来的附件上传到目的的文件服务URL指定的目的地
                    FileUploadOnlyResult uploadRes = targetService.UploadOnly(tFileInfo);
                    // The upload result replaces the download result, so each entry always
                    // reflects the last step reached.
                    attaUpdateRes[fileItem.Item2] = keyValuePairs[fileItem.Item1] = uploadRes;
                    if (!uploadRes.Success)
                    {
                        continue;
                    }

                    //上传SWF文件或者预览文件
                    string fileExtension = Path.GetExtension(fileItem.Item3); 
                    // The extension of Item3 decides the document type, and with it whether SWF
                    // and preview renditions exist to be copied.
                    DocumentType documentType = DocumentTypeHelper.GetDocumentType(fileExtension);
                    if (DocumentTypeHelper.NeedConvertToPreviewFile(ctx, documentType))
                    {
                        // Derived files are staged under the file id plus an extension, not under
                        // the original name.
                        tFileInfo.FilePath = GetFilePathInDir(dirPath, fileItem.Item2 + ".swf");
                        FileDownloadResult downloadSwfRes = downloadService.DownloadSwfSaveLocal(tFileInfo);
                        // The download result is stored first so a failed download stays recorded.
                        // It is overwritten by the upload result only when the download succeeded.
                        swfUpdateRes[fileItem.Item2] = downloadSwfRes;
                        if (downloadSwfRes.Success)
                        {
                            // The same tFileInfo is reused, so FilePath and ViewServiceType must
                            // both be set before each UploadOnly to tell the target which
                            // rendition this is.
                            tFileInfo.ViewServiceType = BOSEnums.FilePreviewServiceType.Flash;
                            FileUploadOnlyResult swfUploadRes = targetService.UploadOnly(tFileInfo);
                            swfUpdateRes[fileItem.Item2] = swfUploadRes;
                        }

                        // The HTML preview is attempted whether or not the SWF step succeeded.
                        string previewFileExtension = DocumentTypeHelper.GetPreviewFileExtension(fileExtension);
                        tFileInfo.FilePath = GetFilePathInDir(dirPath, fileItem.Item2 + previewFileExtension);
                        FileDownloadResult downloadPreviewFileRes = downloadService.DownloadPreviewFileSaveLocal(tFileInfo);
                        previewFileUpdateRes[fileItem.Item2] = downloadPreviewFileRes;
                        if (downloadPreviewFileRes.Success)
                        {
                            tFileInfo.ViewServiceType = BOSEnums.FilePreviewServiceType.Html;
                            FileUploadOnlyResult previewFileUploadRes = targetService.UploadOnly(tFileInfo);
                            previewFileUpdateRes[fileItem.Item2] = previewFileUploadRes;      
                        }
                    }
                    else
                    {
                        // Files that need no preview still get entries, carrying the message
                        // NotSupportFileReview.
                        swfUpdateRes[fileItem.Item2] = new FileServiceResult { Message = "NotSupportFileReview" };
                        previewFileUpdateRes[fileItem.Item2] = new FileServiceResult { Message = "NotSupportFileReview" };
                    }
                }
                catch (Exception e)
                {
                    // Any exception in this item, including an invalid name, replaces both main
                    // entries. Preview entries written before the exception are kept.
                    attaUpdateRes[fileItem.Item2] = keyValuePairs[fileItem.Item1] = new FileServiceResult { Message = e.ToString() };
                }
                finally
                {
                    //删除临时目录
                    if (Directory.Exists(dirPath))
                    {
                        // The recursive delete removes the original and any derived files, on
                        // success and on failure alike.
                        Directory.Delete(dirPath, true);
                    }
                }
            }

            //更新迁移后的附件状态
            UpdateFileServiceStorageTransfer(ctx, storageType, fileServiceId, attaUpdateRes, swfUpdateRes, previewFileUpdateRes, targetService);

            // Only the Item1-keyed map is returned. The file-id-keyed maps are used only for the
            // record update.
            return keyValuePairs;
        }

        /// <summary>
        /// 把数据库存储的附件，转移到文件服务中(文件服务包括文件服务器FS，实时同步到WebSite的FSWS以及实时同步到AppFile的FSDBNotWrite)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="storageType">目的附件存储类型</param>
        /// <param name="fileServiceId">目的文件服务URL(文件服务包括文件服务器FS，实时同步到WebSite的FSWS以及实时同步到AppFile的FSDBNotWrite)</param>
        /// <param name="attaIdList"></param>
        public static Dictionary<string, FileServiceResult> DatabaseStorageTransfer(Context ctx, int storageType, int fileServiceId, List<string> attaIdList)
        {
            Dictionary<string, FileServiceResult> operateRes = new Dictionary<string, FileServiceResult>();//附件操作结果
            // An empty list returns at once, without creating folders or calling the record
            // update.
            if (attaIdList.Count <= 0)
            {
                return operateRes;
            }

            // Tuple fields: Item1 attachment id, Item2 file name, Item3 local file path, Item4 the
            // temporary folder that the finally block deletes.
            List<Tuple<string, string, string, string>> traningFileList = new List<Tuple<string, string, string, string>>();//需要迁移的附件信息，数据库中的附件内容已经转移到文件中
            try
            {
                var baseDir = GetBaseDirPath();
                //把所有数据库中的附件转换为独立文件到WebSite本地磁盘
                operateRes = DownloadDBFileToWebSite(ctx, attaIdList, baseDir, traningFileList);

                //把转换好的独立文件进行上传到用户选择的文件服务器中
                var targetService = FileServerProxyManage.GetFileServiceProxy(ctx, storageType, fileServiceId);//用户选择的目的文件服务
                // One tFileInfo is reused for every file. UploadLocalFileByInsert resets FileId
                // and UploadAPI at the start of each call, so no state carries over between files.
                TFileInfo tFileInfo = new TFileInfo { CTX = ctx };
                foreach (var file in traningFileList)
                {
                    tFileInfo.FileName = file.Item2;
                    tFileInfo.FilePath = file.Item3;
                    //文件上传至用户指定的文件服务中
                    FileUploadResult uploadRes = UploadLocalFileByInsert(targetService, tFileInfo);//按插入分块方式上传
                    // The upload result is stored under the attachment id from Item1. Ids that
                    // failed in the download step keep their failure entries.
                    operateRes[file.Item1] = uploadRes;
                }
            }
            finally
            {
                // This runs even when the proxy lookup or an upload throws, so staged files are
                // removed before the exception propagates. In that case the record update below is
                // not reached.
                foreach (var filePathItem in traningFileList)
                {
                    //文件转换过程中会生成临时文件夹，所以这里强制删除掉临时文件夹
                    if (Directory.Exists(filePathItem.Item4))
                    {
                        Directory.Delete(filePathItem.Item4, true);
                    }
                } 
            }

            //更新迁移后的附件状态
            UpdateDatabaseStorageTransfer(ctx, storageType, operateRes);

            // The returned map holds one entry per attachment that was either written or failed
            // while reading. Ids returning no row get no entry.
            return operateRes;
        }

        /// <summary>
        /// 从文件服务中的文件，转移到另外的附件存储类型(包括文件服务或者数据库替换类型)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="storageType">目标附件存储类型</param>
        /// <param name="fileServiceId">目标文件服务目的地</param>
        /// <param name="fileIdList">附件列表，键为文件编码，值为文件名</param>
        public static Dictionary<string, FileServiceResult> FileServiceStorageTransfer(Context ctx, int storageType, int fileServiceId, List<KeyValuePair<string, string>> fileIdList)
        {
            // Keyed by file id (Key). The same map is both returned and passed to the record
            // update.
            Dictionary<string, FileServiceResult> operateRes = new Dictionary<string, FileServiceResult>();//附件操作结果
            Dictionary<string, FileServiceResult> swfOperateRes = new Dictionary<string, FileServiceResult>();//附件SWF操作结果
            Dictionary<string, FileServiceResult> previewFileOperateRes = new Dictionary<string, FileServiceResult>();//附件预览操作结果

            var downloadService = new UpDownloadService();
            var targetService = FileServerProxyManage.GetFileServiceProxy(ctx, storageType, fileServiceId);

            //创建临时目录
            var baseDir = GetBaseDirPath();
            foreach (KeyValuePair<string, string> fileItem in fileIdList)
            {
                //文件编码或文件名为空时，记录迁移失败
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileItem.Key) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fileItem.Value))
                {
                    // Unlike the tuple overload, blank entries are recorded as failures. A null
                    // key is stored under the empty string because Dictionary keys cannot be null,
                    // so several such entries collapse into one.
                    operateRes[fileItem.Key ?? string.Empty] = new FileServiceResult { Message = string.Format("附件迁移失败，文件编码或文件名为空，FileId：{0}, FileName：{1}。", fileItem.Key, fileItem.Value) };
                    continue;
                }
                var dirPath = Path.Combine(baseDir, Guid.NewGuid().ToString());
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }
                try
                {
                    // The file is staged under Value, the file name. Value must resolve inside
                    // dirPath, or the catch below records an ArgumentException.
                    var filePath = GetFilePathInDir(dirPath, fileItem.Value);
                    //从文件服务下载附件到本地
                    TFileInfo tFileInfo = new TFileInfo
                    {
                        CTX = ctx,
                        FileId = fileItem.Key,
                        FilePath = filePath,
                        StartIndex = 0
                    };
                    FileDownloadResult downloadRes = downloadService.DownloadSaveLocal(tFileInfo);
                    // On a failed download the entry keeps the download result and the item ends
                    // here. The finally block still removes its folder.
                    operateRes[fileItem.Key] = downloadRes;
                    if (!downloadRes.Success)
                    {
                        continue;
                    }

                    //把下载下来的附件上传到目的文件服务
                    FileUploadOnlyResult uploadRes = targetService.UploadOnly(tFileInfo);
                    // The upload result replaces the download result, so each entry always shows
                    // the last step reached.
                    operateRes[fileItem.Key] = uploadRes;
                    if (!uploadRes.Success)
                    {
                        continue;
                    }

                    //上传SWF文件或者预览文件
                    string fileExtension = Path.GetExtension(fileItem.Value);
                    DocumentType documentType = DocumentTypeHelper.GetDocumentType(fileExtension);
                    if (DocumentTypeHelper.NeedConvertToPreviewFile(ctx, documentType))
                    {
                        // Derived files are named after the file id, so the original name's
                        // characters do not affect them.
                        tFileInfo.FilePath = GetFilePathInDir(dirPath, fileItem.Key + ".swf");
                        FileDownloadResult downloadSwfRes = downloadService.DownloadSwfSaveLocal(tFileInfo);
                        swfOperateRes[fileItem.Key] = downloadSwfRes;
                        if (downloadSwfRes.Success)
                        {
                            // The Flash view type has to be set on the shared tFileInfo before
                            // UploadOnly, so that the target stores this upload as the SWF
                            // rendition.
                            tFileInfo.ViewServiceType = BOSEnums.FilePreviewServiceType.Flash;
                            FileUploadOnlyResult swfUploadRes = targetService.UploadOnly(tFileInfo);
                            swfOperateRes[fileItem.Key] = swfUploadRes;
                        }

                        string previewFileExtension = DocumentTypeHelper.GetPreviewFileExtension(fileExtension);
                        tFileInfo.FilePath = GetFilePathInDir(dirPath, fileItem.Key + previewFileExtension);
                        FileDownloadResult downloadPreviewFileRes = downloadService.DownloadPreviewFileSaveLocal(tFileInfo);
                        previewFileOperateRes[fileItem.Key] = downloadPreviewFileRes;
                        if (downloadPreviewFileRes.Success)
                        {
                            // Switching to the Html view type marks the second upload as the
                            // preview rendition. FilePath was already changed above.
                            tFileInfo.ViewServiceType = BOSEnums.FilePreviewServiceType.Html;
                            FileUploadOnlyResult previewFileUploadRes = targetService.UploadOnly(tFileInfo);
                            previewFileOperateRes[fileItem.Key] = previewFileUploadRes;
                        }
                    }
                    else
                    {
                        swfOperateRes[fileItem.Key] = new FileServiceResult { Message = "NotSupportFileReview" };
                        previewFileOperateRes[fileItem.Key] = new FileServiceResult { Message = "NotSupportFileReview" };
                    }
                }
                catch (Exception e)
                {
                    // An exception overwrites only the main entry. SWF and preview entries
                    // recorded earlier stay as they were.
                    operateRes[fileItem.Key] = new FileServiceResult { Message = e.ToString() };
                }
                finally
                {
                    //删除临时目录
                    if (Directory.Exists(dirPath))
                    {
                        Directory.Delete(dirPath, true);
                    }
                }
            }

            //更新迁移后的附件状态
            UpdateFileServiceStorageTransfer(ctx, storageType, fileServiceId, operateRes, swfOperateRes, previewFileOperateRes, targetService);

            // Returned after the record update. If that update throws, the exception propagates
            // instead.
            return operateRes;
        }

        /// <summary>
        /// 更新迁移后文件服务状态下的数据库数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="storageType"></param>
        /// <param name="fileServiceId"></param>
        /// <param name="operateRes"></param>
        /// <param name="swfOperateRes"></param>
        /// <param name="previewFileOperateRes"></param>
        /// <param name="serviceProxy"></param>
        private static void UpdateFileServiceStorageTransfer(Context ctx, int storageType, int fileServiceId
            , Dictionary<string, FileServiceResult> operateRes
            , Dictionary<string, FileServiceResult> swfOperateRes
            , Dictionary<string, FileServiceResult> previewFileOperateRes
            , IFileServerProxy serviceProxy)
        {
            try
            {
                // Writes the new locations for all results in one call. The catch below undoes the
                // target side only when this call throws.
                FileServerHelper.UpdateFileServiceStorageTransfer(ctx, storageType, fileServiceId, operateRes, swfOperateRes, previewFileOperateRes);
            }
            catch (Exception)
            {
                // Only entries whose final result succeeded have content at the target that needs
                // clearing.
                List<KeyValuePair<string, FileServiceResult>> successFileList = operateRes.Where(p => p.Value.Success).ToList();//获取操作成功的附件集合

                if (successFileList.Count <= 0)
                {
                    return;
                }

                // Builds one KDFile per successful item, describing its main, SWF and preview
                // locations at the target so the cleanup can find them.
                List<KDFile> kFileList = successFileList.Select(item =>
                {
                    string swfLocation = string.Empty;
                    // A SWF location is used only when that item's SWF entry succeeded. Otherwise
                    // it stays empty.
                    if (swfOperateRes.TryGetValue(item.Key, out FileServiceResult swfOperateRes2) && swfOperateRes2.Success)
                    {
                        swfLocation = ((FileUploadOnlyResult)swfOperateRes2).Location;
                    }

                    string previewFileLocation = string.Empty;
                    if (previewFileOperateRes.TryGetValue(item.Key, out FileServiceResult previewFileOperateRes2) && previewFileOperateRes2.Success)
                    {
                        previewFileLocation = ((FileUploadOnlyResult)previewFileOperateRes2).Location;
                    }

                    return new KDFile
                    {
                        Location = ((FileUploadOnlyResult)item.Value).Location,
                        swflocation = swfLocation,
                        PreviewFilePath = previewFileLocation,
                        FileServerId = storageType == 1 ? fileServiceId : 0,
                        FileStorage = storageType == 1 ? 0 : fileServiceId
                    };
                }).ToList();
                // After the uploaded copies are removed through the same target proxy, the
                // original exception is rethrown so the caller still sees the failure.
                DirtyDataClearHelper.ClearFSUploadDirtyDataByKFiles(ctx, kFileList, serviceProxy); 
                throw;
            }
        }

        /// <summary>
        /// 更新迁移后数据库存储类型下的数据库数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="storageType"></param>
        /// <param name="operateRes"></param>
        private static void UpdateDatabaseStorageTransfer(Context ctx, int storageType, Dictionary<string, FileServiceResult> operateRes)
        {
            try
            {
                // operateRes holds the insert-upload results keyed by attachment id. The catch
                // undoes the uploads only when this call throws.
                FileServerHelper.UpdateDatabaseStorageTransfer(ctx, storageType, operateRes);
            }
            catch (Exception)
            {
                var successFileList = operateRes.Where(p => p.Value.Success);//获取操作成功的附件集合
                // The FileId of a successful result is the one returned for the last chunk, which
                // identifies the whole uploaded file at the target.
                var tFileList = successFileList.Select(p => new Core.Object.TFileInfo {FileId = ((FileUploadResult)p.Value).FileId, CTX = ctx}).ToList();
                DirtyDataClearHelper.ClearDBUploadDirtyDataByTFiles(tFileList);
                // Rethrowing after cleanup keeps the update failure visible to
                // DatabaseStorageTransfer's caller.
                throw;
            }
        }

        /// <summary>
        /// 从数据库中读取附件，并保存到本地临时目录
        /// </summary>
        /// <returns></returns>
        private static Dictionary<string, FileServiceResult> DownloadDBFileToWebSite(Context ctx, List<string> attaIdList, string baseDirPath,
            List<Tuple<string, string, string, string>> traningFileList)
        {
            // Holds only failures. Rows written successfully are reported through traningFileList
            // instead.
            Dictionary<string, FileServiceResult> keyValuePairs = new Dictionary<string, FileServiceResult>();
            // The using block disposes the reader even when a row throws outside the inner try.
            using (var dataReader = FileServerHelper.GetDBFileReader(ctx, attaIdList))
            {
                while (dataReader.Read())
                {
                    // A new folder per row, so rows with equal FAttachmentName values write to
                    // different files.
                    var dirPath = Path.Combine(baseDirPath, Guid.NewGuid().ToString());
                    if (!Directory.Exists(dirPath))
                    {
                        Directory.CreateDirectory(dirPath);
                    }
                    var fileName = dataReader["FAttachmentName"].ToString();
                    var fileId = dataReader["FId"].ToString();
                    string filePath;
                    try
                    {
                        filePath = GetFilePathInDir(dirPath, fileName);
                        var content = dataReader["FAttachment"];
                        // An empty blob is recorded as a localized failure and the row is skipped
                        // without writing a file.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
                        {
                            keyValuePairs[fileId] = new FileServiceResult { Message = ResManager.LoadKDString("附件内容为空。", "0025332030037812", SubSystemType.IM) };
                            continue;
                        }
                        // The cast expects the column to hold a byte array. Any other type throws
                        // and is caught below as this row's failure.
                        var buffer = (byte[])content;
                        // FileMode.Create overwrites any existing file, though the GUID folder is
                        // new.
                        using (var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                        {
                            fileStream.Write(buffer, 0, buffer.Length);
                        }
                    }
                    catch (Exception e)
                    {
                        // Each row's error is recorded and logged, and reading continues with the
                        // next row.
                        keyValuePairs[fileId] = new FileServiceResult { Message = e.ToString() };
                        Logger.Error("Transfer", $"数据库方式写入报错，附件内码为{fileId}", e);
                        continue;
                    }
                    // Only rows whose file was fully written reach the upload list.
                    traningFileList.Add(new Tuple<string, string, string, string>(fileId, fileName, filePath, dirPath));
                }
            }
            return keyValuePairs;
        }

        /// <summary>
        /// 获取文件服务器转换临时文件夹路径
        /// </summary>
        /// <returns></returns>
        private static string GetBaseDirPath()
        {
            // Returns at once when the folder already exists, so most calls do no file-system
            // writes.
            if (Directory.Exists(BaseDirPath))
            {
                return BaseDirPath;
            }
            try
            {
                Directory.CreateDirectory(BaseDirPath);
            }
            catch (Exception e)
            {
                Logger.Error("Transfer", "创建附件迁移临时目录失败。", e);
                // Wraps the error in a KDException whose localized message includes the full path,
                // so the folder can be created by hand.
                throw new KDException("TransferHelper", string.Format(ResManager.LoadKDString("创建附件迁移临时目录失败，请在应用服务器上手动创建“{0}”目录，并为其添加 NETWORK SERVICE 用户组赋予完全控制权限。", "0025332030037700", SubSystemType.IM), BaseDirPath), e);
            }
            return BaseDirPath;
        }

        /// <summary>
        /// 获取临时目录下的文件路径，文件必须位于该目录之内
        /// </summary>
        /// <param name="dirPath"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static string GetFilePathInDir(string dirPath, string fileName)
        {
            // Normalizes the folder to an absolute path ending in exactly one separator. For
            // example, "C:\t\abc" becomes "C:\t\abc\", so a sibling such as "C:\t\abcd\x" cannot
            // pass the prefix test.
            string fullDir = Path.GetFullPath(dirPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." segments. "..\y.txt" therefore becomes "C:\t\y.txt", which
            // fails the check, and a rooted fileName replaces the folder in Path.Combine and fails
            // as well.
            string fullPath = Path.GetFullPath(Path.Combine(fullDir, fileName));
            if (!fullPath.StartsWith(fullDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException(string.Format("附件名称无效：{0}", fileName), "fileName");
            }
            // The check uses the normalized path, but the caller receives the plain combination of
            // dirPath and fileName.
            return Path.Combine(dirPath, fileName);
        }

        /// <summary>
        /// 文件服务器调用插入分块存储将文件保存到指定文件服务中
        /// </summary>
        /// <param name="uploadServiceProxy"></param>
        /// <param name="tFileInfo"></param>
        /// <returns></returns>
        private static FileUploadResult UploadLocalFileByInsert(IFileServerProxy uploadServiceProxy, TFileInfo tFileInfo)
        {            
            // The default result is returned unchanged when the file is empty.
            FileUploadResult operateRes = new FileDownloadResult { Message = ResManager.LoadKDString("文件长度小于等于零。", "0025332030037701", SubSystemType.IM) };
            // An empty FileId together with UploadInsert makes the first chunk start a new file at
            // the target.
            tFileInfo.FileId = string.Empty;
            tFileInfo.UploadAPI = UploadAPIType.UploadInsert;
            try
            {
                using (var fileStream = new FileStream(tFileInfo.FilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    if (fileStream.Length <= 0L)
                    {
                        return operateRes;
                    }
                    // Every chunk except the last is exactly 1,048,576 bytes.
                    int maxSegmentSize = UploadMaxSize;
                    var buffer = new byte[maxSegmentSize];
                    int realReadSize;
                    do
                    {
                        //从文件中读取一个分块，最大长度为 maxSegmentSize
                        realReadSize = fileStream.Read(buffer, 0, buffer.Length); 
                        if (realReadSize == 0)
                        {
                            break; //上传完毕退出结束
                        }
                        // MemoryStream wraps the shared buffer without copying it. The next Read
                        // overwrites that buffer, so Upload must finish with the chunk before the
                        // loop continues.
                        tFileInfo.Stream = new MemoryStream(buffer, 0, realReadSize); 
                        // For a 2,500,000-byte file: reads 1 and 2 are full and the position is
                        // below the length, so Last is false, and read 3 is 402,848 bytes, so Last
                        // is true. For exactly 2,097,152 bytes, the second read reaches the end
                        // and is marked last, so no empty chunk is sent.
                        tFileInfo.Last = realReadSize != maxSegmentSize || fileStream.Position >= fileStream.Length;//标识是否为最后一块

                        //调用上传接口，进行文件分块上传
                        operateRes = uploadServiceProxy.Upload(tFileInfo); 
                        // The FileId returned for each chunk is sent with the next one, so the
                        // chunks append to the same file at the target.
                        tFileInfo.FileId = operateRes.FileId;//使用上次成功上传反馈出来的文件标识，用于续传
                    } while (operateRes.Success && !tFileInfo.Last);
                }
            }
            catch (Exception e)
            {
                // Any exception marks the result failed and stores its text, and the exception is
                // logged with the file name.
                operateRes.Success = false;
                operateRes.Message = e.ToString();
                Logger.Error("Transfer", $"文件上传至具体文件服务失败，文件名为{tFileInfo.FileName}。", e);
            }
            return operateRes;
        }
    }
}
