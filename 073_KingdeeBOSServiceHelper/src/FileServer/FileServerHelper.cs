/*
 * Gives client code static access to file-server operations. Nearly every method opens an
 * IFileServerService from ServiceFactory, passes its arguments on unchanged, returns the result as
 * given, and closes the service in a finally block. Each call therefore uses its own service
 * instance, and the class keeps no state between calls. The methods that do work of their own
 * build download URLs and tokens, show preview or flow-control notices on a view, decide from the
 * client address whether an upload is allowed, create and store thumbnails, and map site URLs to
 * disk paths. ConvertNail and DeleteBillAttachments chain into other calls of this class or of the
 * file services.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.FileServer;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.ClientIPSecurity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.Core.Object.Enum;
using Kingdee.BOS.FileServer.Core.Utils;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceFacade.PelvaRa;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper.FileServer
{
    /// <summary>
    /// 文件服助手类（客户端）
    /// </summary>
    public class FileServerHelper
    {
        /// <summary>
        /// Online preview of attachments. Stand-in: the file server's preview page is not part of this program, so
        /// the user is told which files cannot be previewed (005's approval forms call it; the result is not used).
        /// </summary>
        public static void PreviewFile(Kingdee.BOS.Core.FileServer.FilePreviewArgs args, List<Kingdee.BOS.Core.FileServer.FilePreviewInfo> files)
        {
            // Nothing is shown when there is no view to show it on or no file to name. The method
            // returns nothing, so callers get no signal either way.
            if (args == null || args.View == null || files == null || files.Count == 0)
            {
                return;
            }
            // Each file adds one name. A blank or whitespace FileName falls back to Id, so a file
            // "a.pdf" and a nameless file with Id "123" give "a.pdf, 123".
            List<string> names = new List<string>();
            foreach (Kingdee.BOS.Core.FileServer.FilePreviewInfo file in files)
            {
                names.Add(string.IsNullOrWhiteSpace(file.FileName) ? file.Id : file.FileName);
            }
            // All names go into one message rather than one message per file.
            args.View.ShowMessage(string.Format("无法在线预览（未连接文件服务器）：{0}", string.Join(", ", names)));
        }

        /// <summary>
        /// A download token for the mobile attachment handler ("...&token=" in its URL). Stand-in for the file
        /// server's token service: the pairs, the expiry (now + minutes, UTC), the allowed request count and the
        /// file-server flag, as JSON in URL-safe Base64.
        /// </summary>
        public static string CreateDownloadFileArgsTokenForMobile(Context ctx, Dictionary<string, object> kvpairs, int minutes, int requestCount, bool useFileServerUrl)
        {
            // token holds the four top-level fields, and pairs nests the caller's pairs under
            // "args". A null or empty kvpairs therefore still yields an empty "args" object.
            Kingdee.BOS.JSON.JSONObject token = new Kingdee.BOS.JSON.JSONObject();
            Kingdee.BOS.JSON.JSONObject pairs = new Kingdee.BOS.JSON.JSONObject();
            if (kvpairs != null)
            {
                // Each pair is copied as given under its own key. A null kvpairs is treated like
                // an empty one.
                foreach (KeyValuePair<string, object> pair in kvpairs)
                {
                    pairs.Put(pair.Key, pair.Value);
                }
            }
            token.Put("args", pairs);
            // The expiry is absolute: UtcNow plus minutes, written in the round-trip "o" format,
            // which ends in Z for a UTC time. A minutes value of 0 or less gives an expiry at or
            // before the moment of issue.
            token.Put("expire", DateTime.UtcNow.AddMinutes(minutes).ToString("o"));
            // The allowed request count is stored as given, with no range check here.
            token.Put("requestCount", requestCount);
            token.Put("useFileServerUrl", useFileServerUrl);
            // The JSON text is encoded as UTF-8 before Base64, so non-ASCII keys and values keep
            // their characters.
            string base64 = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(token.ToString()));
            // Converts standard Base64 to the URL-safe form: padding is dropped, '+' becomes '-'
            // and '/' becomes '_', so the token can sit in a query string unescaped. For example,
            // 4 input bytes give 8 Base64 characters ending in "==", which become 6.
            return base64.TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        #region  元数据基础接口中没有的方法
        /// <summary>
        /// 通过ID获得文件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fid"></param>
        /// <returns></returns>
        public static KDFile GetKDFileById(Context ctx, string fid)
        {
            // Same pattern as every forwarding method below. The service is obtained per call and
            // its result is returned unchanged. The finally block closes it whether the call
            // returns or throws, so service exceptions reach the caller only after the service is
            // closed.
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetKDFileById(ctx, fid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Forwards to the service's FindById. Any difference from GetKDFileById lies in the
        /// service, not here.
        /// </summary>
        public static KDFile FindById(Context ctx, string fid)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.FindById(ctx, fid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }
        /// <summary>
        /// The id list is passed as is, so a null or empty list is handled, or rejected, by the
        /// service.
        /// </summary>
        public static List<KDFile> FindByIds(Context ctx, List<string> fids)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.FindByIds(ctx, fids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// The bool returned is the service's own success flag; nothing here checks the file before
        /// sending it.
        /// </summary>
        public static bool SaveCloudFile(Context ctx, KDFile file)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.SaveCloudFile(ctx, file);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// A fresh service is opened for every query, so each check costs one service open and
        /// close.
        /// </summary>
        public static bool UsedFileServer(Context ctx)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.UsedFileServer(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The DynamicObject is passed whole; the service decides which of its fields to save.
        /// </summary>
        public static bool SaveFileAddress(Context ctx, DynamicObject obj)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.SaveFileAddress(ctx, obj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The class name string comes back exactly as the service returns it.
        /// </summary>
        public static string GetUsedStorageServiceClassName(Context ctx)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetUsedStorageServiceClassName(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The whole array of keys goes to the service in one call, however many it holds.
        /// </summary>
        public static bool DeleteFileServerAddress(Context ctx, string[] pkIds)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.DeleteFileServerAddress(ctx, pkIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }

        /// <summary>
        /// Returns the service's array unchanged, so its contents and order are the service's.
        /// </summary>
        public static DynamicObject[] LoadFileServerAddress(Context ctx)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.LoadFileServerAddress(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// All five settings go to the service in a single call, including the used flag.
        /// </summary>
        public static bool SaveStorageService(Context ctx, string fid, string className, string configXml, bool used)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.SaveStorageService(ctx, fid, className, configXml, used);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The storage type comes back as a plain int that this class does not interpret.
        /// </summary>
        public static int GetFileStorgaeType(Context ctx)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetFileStorgaeType(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 资源汇管理的配置文件更新后通知应用数据库和应用数据中心更新云存储信息
        /// </summary>
        /// <returns></returns>
        public static int UpdateFileServerConfigVersion(Context ctx)
        {
            // The int from the service is returned unchanged; no retry or check happens here.
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.UpdateFileServerConfigVersion(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion

        #region 实现了通用接口的方法
        /// <summary>
        /// Unlike DeleteAttachment, this returns nothing, so a failure shows only as an exception
        /// from the service.
        /// </summary>
        public static void Delete(Context ctx, string fid)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                service.Delete(ctx, fid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 删除存储在文件服务器的附件/图片
        /// </summary>
        public static bool DeleteAttachment(Context ctx, object pk, AttachmentKey attachmentKey, BusinessInfo billInfo)
        {
            // pk is typed as object, so any key type the bill uses is accepted. It goes straight
            // to the service with attachmentKey and billInfo.
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.DeleteAttachment(ctx, pk, attachmentKey, billInfo);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }

        }
        /// <summary>
        /// Takes an array of ids and returns one bool for the whole array, as decided by the
        /// service.
        /// </summary>
        public static bool IsFileServerServiceUsed(Context ctx, string[] ids)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.IsFileServerServiceUsed(ctx, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        ///获取方案是否在使用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public static bool IsCloudStorageServiceUsed(Context ctx, string[] ids)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.IsCloudStorageServiceUsed(ctx, ids);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 当前服务器地址是否已同步到云服务文件（附件）信息中。
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id">服务器地址表单ID</param>
        /// <returns>True表示已同步，false表示未同步（此时可升级）</returns>
        public static bool IsFileServerAddressSynchronous(Context ctx, string id)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // The single id is forwarded with ctx; the meaning of the result is the one in the
                // summary above.
                return service.IsFileServerAddressSynchronous(ctx,id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 同步文件服务中的文件路径到文件信息表字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="id"></param>
        public static void SynchronousFileServerAddressToFileInfo(Context ctx, string id)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // No result is returned, so callers learn of a failure only through an exception.
                service.SynchronousFileServerAddressToFileInfo(ctx,id);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region 部分与存储模式相关的方法
        /// <summary>
        /// Both ids are forwarded as given, and the returned flag is the service's.
        /// </summary>
        public static bool ChangeDB2FileServer(Context ctx, string fId, string fFileId)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.ChangeDB2FileServer(ctx, fId, fFileId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        /// <summary>
        /// Passes the whole KDFile; the service reads whatever fields it needs.
        /// </summary>
        public static bool UpdateSwfLocation(Context ctx, KDFile kFile)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.UpdateSwfLocation(ctx, kFile);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// Same shape as UpdateSwfLocation but calls the service's UpdatePreviewInfo.
        /// </summary>
        public static bool UpdatePreviewInfo(Context context, KDFile kFile)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(context);
            try
            {
                return service.UpdatePreviewInfo(context, kFile);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 缩略图通过NAILINFO存储
        /// </summary>
        public static bool SaveNailInfo(Context context, NailFileInfo nFile)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(context);
            try
            {
                // ConvertNail calls this after reading the thumbnail bytes; the bool result is the
                // service's.
                return service.SaveNailInfo(context, nFile);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// ConvertNail returns a ThumbnailId string, which matches the thumbnailId parameter taken
        /// here and in GetNailFileInfoById.
        /// </summary>
        public static void DeleteNailInfo(Context ctx, string thumbnailId)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                service.DeleteNailInfo(ctx, thumbnailId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the NailFileInfo exactly as the service loads it.
        /// </summary>
        public static NailFileInfo GetNailFileInfoById(Context ctx, string thumbnailId)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetNailFileInfoById(ctx, thumbnailId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// UpdateFileNailNumber keys the link by a string file id; UpdateAttachmentNailNumber below
        /// uses an int attachment id.
        /// </summary>
        public static bool UpdateFileNailNumber(Context context, string fileId, string thumbnailId)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(context);
            try
            {
                return service.UpdateFileNailNumber(context, fileId, thumbnailId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static bool UpdateAttachmentNailNumber(Context context, int attachmentId, string thumbnailId)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(context);
            try
            {
                return service.UpdateAttachmentNailNumber(context, attachmentId, thumbnailId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        
        /// <summary>
        /// Returns a KDFile built by the service for the given fId.
        /// </summary>
        public static KDFile GetTransferRecord(Context ctx, string fId)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetTransferRecord(ctx, fId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns nothing; an error shows only as an exception.
        /// </summary>
        public static void DeleteTransferRecord(Context ctx, string fId)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                service.DeleteTransferRecord(ctx, fId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The out list is assigned by the service call inside try, so it is set whenever the
        /// method returns normally; the finally only closes the service.
        /// </summary>
        public static bool TryGetDatabaseTranList(Context ctx,
            Tuple<string[], DateTime, DateTime, DynamicObjectCollection> filterParams, List<string> excludeAttaIds, out List<string> attaIdList)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.TryGetDatabaseTranList(ctx, filterParams, excludeAttaIds, out attaIdList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The out list of string triples is filled by the service; this class never reads it.
        /// </summary>
        public static bool TryGetFileServiceTranList(Context ctx, string selectedStore, string selectedConn, Tuple<string[], DateTime, DateTime, DynamicObjectCollection> filterParams, List<string> excludeAttaIds, out List<Tuple<string, string, string>> fileIdList)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.TryGetFileServiceTranList(ctx, selectedStore, selectedConn, filterParams, excludeAttaIds, out fileIdList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Takes a FileTransferFilterParams object instead of the tuple used by the two Try methods
        /// above.
        /// </summary>
        public static Dictionary<string, string> GetFileFieldTranList(Context ctx, string selectedStore, string selectedConn, FileTransferFilterParams filterParams, List<string> excludeFileIds)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetFileFieldTranList(ctx, selectedStore, selectedConn, filterParams, excludeFileIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// connConfig is an int here, unlike the string store and connection selections used by the
        /// methods above.
        /// </summary>
        public static List<string> GetAwsDirMoveTranList(Context ctx, int connConfig, FileTransferFilterParams filterParams, List<string> excludeFileIds)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetAwsDirMoveTranList(ctx, connConfig, filterParams, excludeFileIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// ctx is used only to obtain the service. The filter call itself receives only
        /// filterParams and the out parameter list.
        /// </summary>
        public static string GetAllWhereFilterSql(Context ctx, Tuple<string[], DateTime, DateTime, DynamicObjectCollection> filterParams, out List<SqlParam> paramList)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetAllWhereFilterSql(filterParams, out paramList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Two enum objects come back through out parameters alongside the returned dictionary.
        /// </summary>
        public static Dictionary<string, string> LoadTargetStore(Context ctx, out EnumObject storeTypeEnumObjs, out EnumObject targetStoreEnumObjs)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.LoadTargetStore(ctx, out storeTypeEnumObjs, out targetStoreEnumObjs);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// connConfEnumObj is passed by ref, so the service can read the caller's value and replace
        /// it.
        /// </summary>
        public static Dictionary<string, string> LoadCloudStorageConnConfigObj(Context ctx, string fileServiceClassName, ref EnumObject connConfEnumObj)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.LoadCloudStorageConnConfigObj(ctx, fileServiceClassName, ref connConfEnumObj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Same by-ref handling as LoadCloudStorageConnConfigObj, but the dictionary values are
        /// FileServerConArg objects.
        /// </summary>
        public static Dictionary<string, FileServerConArg> LoadFileServerConnConfigObj(Context ctx, ref EnumObject connConfEnumObj)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.LoadFileServerConnConfigObj(ctx, ref connConfEnumObj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The int in each tuple is whatever the service computes; nothing here sums or checks it.
        /// </summary>
        public static List<Tuple<string, string, int>> GetCalculateTransInfo(Context ctx, string selectedStore, string selectedConn, Tuple<string[], DateTime, DateTime, DynamicObjectCollection> filterParams)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetCalculateTransInfo(ctx, selectedStore, selectedConn, filterParams);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Uses the FileTransferFilterParams form of the filter and returns the service's counts
        /// per key.
        /// </summary>
        public static Dictionary<string, int> GetFielFieldTransInfo(Context ctx, string selectedStore, string selectedConn, FileTransferFilterParams filterParams)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetFielFieldTransInfo(ctx, selectedStore, selectedConn, filterParams);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Counterpart of GetAwsDirMoveTranList that returns counts instead of ids.
        /// </summary>
        public static Dictionary<string, int> GetAwsDirMoveTransInfo(Context ctx, int connConfig, FileTransferFilterParams filterParams)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetAwsDirMoveTransInfo(ctx, connConfig, filterParams);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The result dictionary is passed to the service with the storage type.
        /// </summary>
        public static void UpdateDatabaseStorageTransfer(Context ctx, int storageType, Dictionary<string, FileServiceResult> operateResults)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                service.UpdateDatabaseStorageTransfer(ctx, storageType, operateResults);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload passes only the file and swf result dictionaries.
        /// </summary>
        public static void UpdateFileServiceStorageTransfer(Context ctx, int storageType, int fileServiceId, Dictionary<string, FileServiceResult> operateResults, Dictionary<string, FileServiceResult> swfOperateResults)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                service.UpdateFileServiceStorageTransfer(ctx, storageType, fileServiceId, operateResults, swfOperateResults);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// This overload adds a third result dictionary for preview files; everything else matches
        /// the shorter overload.
        /// </summary>
        public static void UpdateFileServiceStorageTransfer(Context ctx, int storageType, int fileServiceId, Dictionary<string, FileServiceResult> operateResults, Dictionary<string, FileServiceResult> swfOperateResults, Dictionary<string ,FileServiceResult> previewFileOperateResults)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                service.UpdateFileServiceStorageTransfer(ctx, storageType, fileServiceId, operateResults, swfOperateResults, previewFileOperateResults);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The reader is handed to the caller as the service returns it.
        /// </summary>
        public static IDataReader GetDBFileReader(Context ctx, List<string> attaIdList)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetDBFileReader(ctx, attaIdList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the service's int result unchanged.
        /// </summary>
        public static int ClearAllDatabaseStorage(Context ctx)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.ClearAllDatabaseStorage(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取无文件数据的已计算附件信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Dictionary<string, int> GetCalculateTransDirtyDataInfo(Context ctx)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // Takes only ctx; the dictionary and its counts come wholly from the service.
                return service.GetCalculateTransDirtyDataInfo(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// tranRecordIds is assigned by the service as an out parameter.
        /// </summary>
        public static bool TryGetTranRecordByPart(Context ctx, out List<string> tranRecordIds)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.TryGetTranRecordByPart(ctx, out tranRecordIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The live HttpRequest is forwarded with ctx, so this is meant for calls made during a web
        /// request.
        /// </summary>
        public static string GetAppSiteOuterNetUrl(Context ctx, HttpRequest request)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetAppSiteOuterNetUrl(ctx, request);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static bool GetIsFlowControlled(Context ctx)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // CheckIsFlowControlled does not call this; it reads the limit type from
                // GetFlowControlInfo instead.
                return service.GetIsFlowControlled(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Used by CheckIsFlowControlled and opens its own service, separate from any caller's.
        /// </summary>
        public static FlowControlInfo GetFlowControlInfo(Context ctx, Enu_FlowCrlType type)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                return service.GetFlowControlInfo(ctx, type);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static Enu_LimitType CheckIsFlowControlled(IDynamicFormView view, Enu_FlowCrlType type)
        {
            // A missing view or context, or flow-storage control switched off in KDConfiguration,
            // returns NoLimit at once. In that case neither the service is called nor anything
            // shown.
            if (view == null || view.Context == null|| !(KDConfiguration.Current.IsEnableFlowStorageControl))
            {
                return Enu_LimitType.NoLimit;
            }

            // The flow-control record is read through GetFlowControlInfo, which opens and closes
            // its own service.
            var flowInfo = GetFlowControlInfo(view.Context, type);
            // Every check that gets this far is logged with the record's FId and limit type before
            // any notice is shown.
            LoggerWithContext.Info(view.Context, "BOS-CheckIsFlowControlled", $"FID={flowInfo.FId},LimitType:{flowInfo.LimitType}");
            // Only the two notice kinds show anything; any other limit type is returned with no
            // UI.
            if (flowInfo.LimitType == Enu_LimitType.NoLimit_Notice || flowInfo.LimitType == Enu_LimitType.Limit_Notice)
            {
                // Mobile clients get only the notice text in the status bar; other clients get the
                // lower-right popup.
                if (view.Context.ClientType == ClientType.Mob)
                {
                    view.ShowStatusBarInfo(flowInfo.NoticeMsg);
                }
                else
                {
                    // The popup carries the notice text and a link whose tag is FlowStorageBuyUrl
                    // from configuration. It targets the view's own PageId.
                    var pm = new LowerRightPopMsgEntity()
                    {
                        ID = "KD_FlowControl_ShowCallLink",
                        Title = "金蝶提醒",
                        Content = flowInfo.NoticeMsg,
                        LinkContent = "去购买",
                        FireLinkEvent = true,
                        StackBroadMillss = 2000,
                        TargetPageId = view.PageId,
                        LinkTag = KDConfiguration.Current.FlowStorageBuyUrl,
                    };
                    ViewCommonAction.LowerRightPopMsssage(view, new List<LowerRightPopMsgEntity> { pm });
                }
            }

            // The caller receives the limit type whether or not a notice was shown, and decides
            // what to block.
            return flowInfo.LimitType;
        }

        public static FileServiceResult ValidateWhiteList(Context ctx, string fileName)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // Returns the service's FileServiceResult for the name; this class does not
                // inspect it.
                return service.ValidateWhiteList(ctx, fileName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 辅助ip白名单校验（上传）
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static bool CheckLocalNetIP(Context ctx)
        {
            // With upload IP control off in KDConfiguration, every client may upload and the
            // address is never read.
            if (!KDConfiguration.Current.IsKDYFUpLoadControl)
            {
                return true;
            }
            // The address comes from the current request through GetClientIP, so this needs
            // HttpContext.Current.
            var clientIp = GetClientIP();
            //内网不允许上传
            if (clientIp.StartsWith("172.19"))
                return false;
            //是192开头则需要比对IP白名单辅助校验
            if (clientIp.StartsWith("192.168"))
            {
                try
                {
                    string url = KDConfiguration.Current.ConsoleUrl + "api/ip-check.action?ip=" + clientIp;
                    byte[] result;
                    using (var web = new System.Net.WebClient { Encoding = System.Text.Encoding.UTF8 })
                    {
                        web.Headers["Content-type"] = "application/x-www-form-urlencoded";
                        // DownloadData issues a GET and returns the whole response body as bytes.
                        result = web.DownloadData(url);
                    }
                    // Only a body of exactly "true", read as ASCII with no trimming or case
                    // folding, permits the upload. "True" or "true\n" refuse it.
                    return System.Text.Encoding.ASCII.GetString(result).Equals("true");
                }
                catch
                {
                    // Any failure of the lookup, such as a network error or a bad URL, refuses the
                    // upload.
                    return false;
                }
            }
            // Addresses matching neither prefix are allowed with no lookup.
            return true;
        }

        /// <summary>
        /// 获取客户的IP
        /// </summary>
        /// <returns></returns>
        private static string GetClientIP()
        {
            // Delegates to the current IClientIPAuthentication, which reads the address from
            // HttpContext.Current.Request.
            IClientIPAuthentication authen = ClientIPAuthentication.GetCurrentClientIPAuthentication();
            return authen.GetClientIP(HttpContext.Current.Request);
        }

        public static string ConvertNail(Context ctx, string filePath)
        {
            // The locals are declared outside try, but every path through the catch ends in an
            // empty string.
            string extension, nailPath, mapPath, tag;
            DocumentType documentType;
            int width = 0, height = 0;
            try
            {
                extension = Path.GetExtension(filePath);
                // The extension, including its dot, selects the document type. Only types that
                // NeedConvertToNail accepts go on; anything else returns an empty string with no
                // file created.
                documentType = DocumentTypeHelper.GetDocumentType(extension);
                //仅图片类文件生成缩略图
                if (!DocumentTypeHelper.NeedConvertToNail(documentType))
                {
                    return string.Empty;
                }
                string dir = Path.GetDirectoryName(filePath);
                // The thumbnail is written beside the original under a fresh GUID-based name with
                // the same extension, so two conversions of one file never share a temporary path.
                string fileName = "Nail" + Guid.NewGuid() + extension;
                nailPath = Path.Combine(dir, fileName);
                tag = string.Empty;
                //缩略图转换
                ResizePicture.Convert(filePath, nailPath, ref tag, out width, out height);
                // If Convert produced no file, the method returns empty without saving anything.
                if (!File.Exists(nailPath)) return string.Empty;
                //构造
                byte[] bContent;
                // FileShare.ReadWrite lets this read open the file even while another handle has
                // it open for reading or writing.
                using (FileStream fs = new FileStream(nailPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (BinaryReader reader = new BinaryReader(fs))
                    {
                        // The whole file is read in one call. Convert.ToInt32 throws
                        // OverflowException for files of 2 GB or more, and the catch turns that
                        // into an empty result.
                        bContent = reader.ReadBytes(Convert.ToInt32(fs.Length));
                    }
                }
                // The record gets its own new GUID, separate from the one in the temporary file
                // name. That GUID is the id returned on success.
                NailFileInfo nFile = new NailFileInfo()
                {
                    ThumbnailId = Guid.NewGuid().ToString(),
                    ThumbnailContent = bContent,
                    MasterWidth = width,
                    MasterHeight = height,
                    ThumbnailSizeArg = tag
                };
                //存入缩略图表内
                SaveNailInfo(ctx, nFile);
                //删除物理文件
                File.Delete(nailPath);
                return nFile.ThumbnailId;
            }
            catch (Exception ex)
            {
                // Any exception from conversion, reading, saving or deleting is logged with the
                // original path and not rethrown.
                LoggerWithContext.Error(ctx, "BOS", "图片压缩失败，原图路径为：" + filePath, ex);
            }
            return string.Empty;
        }
        /// <summary>
        /// 获取当前开发商命名的文件服务插件
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Dictionary<int, string> GetFileServicePluginDic(Context ctx)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // The dictionary from the service is returned unchanged, keyed by int.
                return service.GetFileServicePluginDic(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取文件的文件服务器
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Dictionary<int, int> GetFsConnIdsOfFiles(Context ctx)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // Returns the service's int-to-int map unchanged.
                return service.GetFsConnIdsOfFiles(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取可传输文件对象的csConnConfig
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Dictionary<int, int> GetCsConnIdsOfFiles(Context ctx)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // Same shape as GetFsConnIdsOfFiles, but calls the service's GetCsConnIdsOfFiles.
                return service.GetCsConnIdsOfFiles(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// fileId是否被引用多次
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        public static bool ExistOtherRef(Context ctx, string fileId)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // The answer is the service's bool for the single fileId.
                return service.ExistOtherRef(ctx, fileId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 修改文件服务器的ip信息
        /// </summary>
        public static void UpdateFileServerIP(Context ctx, int fileServerId, string newIP)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // The new IP is passed as given, with no format check here.
                service.UpdateFileServerIP(ctx, fileServerId, newIP);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取在线预览的链接地址
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="downloadUrl"></param>
        /// <returns></returns>
        public static string GetOnlineViewUrl(Context ctx, string downloadUrl)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // The download URL is handed to the service, which builds the preview link from
                // it.
                return service.GetOnlineViewUrl(ctx, downloadUrl);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 当前系统支持的文件预览后缀名。
        /// </summary>
        public static string[] GetOnlineViewSupportTypes(Context ctx)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // Returns the service's array of extensions unchanged.
                return service.GetOnlineViewSupportTypes(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns the local last-write time of the file that GetLocalFile resolves. When nothing
        /// resolves it returns DateTime.MinValue, so a missing file reads as older than any real
        /// one.
        /// </summary>
        public static DateTime GetLocalFileLastWriteTime(string fileName)
        {
            var datetime = DateTime.MinValue;
            var path = GetLocalFile(fileName);
            if (!string.IsNullOrWhiteSpace(path))
            {
                FileInfo info = new FileInfo(path);
                return info.LastWriteTime;
            }
            return datetime;
        }

        /// <summary>
        /// 获取本地文件路径
        /// </summary>
        /// <param name="clientUri">文件url如：/attachments/table1/367462.js</param>
        /// <returns>文件物理路径如：D:/work/1.js</returns>
        public static string GetLocalFile(string clientUri)
        {
            // Starts empty, so a blank clientUri skips MapPath and reaches File.Exists with an
            // empty path. That check is false, so the method returns null.
            var localPath = "";
            if (!string.IsNullOrWhiteSpace(clientUri))
            {
                // 获取文件物理路径
                localPath = HttpContext.Current.Server.MapPath(clientUri);
            }

            // A mapped path containing an "\AppData\" segment is pointed at App_Data instead. For
            // example, D:\site\AppData\a.js becomes D:\site\App_Data\a.js.
            if (localPath.IndexOf("\\AppData\\", 0, StringComparison.OrdinalIgnoreCase) > -1)
            {
                localPath = localPath.Replace("\\AppData\\", "\\App_Data\\");
            }

            // Only an existing file's path is returned; otherwise the result is null, never a path
            // to a missing file.
            if (File.Exists(localPath))
            {
                return localPath;
            }
            return null;
        }

        /// <summary>
        /// The single-form overload returns nothing. The overload below sends all formIds in one
        /// service call and returns a FileServiceResult.
        /// </summary>
        [Obsolete("请使用批量升级方法 UpgradeAttachmentCount，此方法不再维护")]
        public static void UpgradeAttachmentCount(Context ctx, string formId)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                service.UpgradeAttachmentCount(ctx, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static FileServiceResult UpgradeAttachmentCount(Context ctx, IEnumerable<string> formIds)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // The enumerable is passed as given, so it is enumerated by the service, not here.
                return service.UpgradeAttachmentCount(ctx, formIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 禁用文件资源汇配置
        /// </summary>
        /// <param name="ctx"></param>
        public static void DisableFileService(Context ctx)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // Returns nothing; failures surface only as exceptions from the service.
                service.DisableFileService(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void SetDynamicObjectFileInfos(Context ctx, BusinessInfo businessInfo, DynamicObjectCollection dynObjs)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // The business info and the object collection are passed together in one service
                // call.
                service.SetDynamicObjectFileInfos(ctx, businessInfo, dynObjs);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static List<string> GetAwsStorageDirs(Context ctx, int connConfig)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // connConfig selects the connection in the same int form used by
                // GetAwsDirMoveTranList.
                return service.GetAwsStorageDirs(ctx, connConfig);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static DynamicObject[] LoadFileInfos(Context ctx, string[] fileIds)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // Takes an array of ids and returns the service's DynamicObject array as is.
                return service.LoadFileInfos(ctx, fileIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void UpdateBillInterId(Context ctx, string pkValue, string tempBillInterId, string formId)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // All four values go to the service as given.
                service.UpdateBillInterId(ctx, pkValue, tempBillInterId, formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static FileServiceResult ValidateFileName(Context ctx, string fileName)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // Returns the service's verdict on the name; this class does not inspect it.
                return service.ValidateFileName(ctx, fileName);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static bool DeleteBillAttachments(Context ctx, IBillView billView)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // The service first clears the bill's attachment records and reports the affected
                // file ids through ids.
                var result = service.TryClearBillAttachments(ctx, billView, out List<string> ids);
                // On failure nothing is deleted from storage and false is returned.
                if (!result.Success)
                {
                    return false;
                }
                // Stored files are deleted through the up/download service from
                // FileServiceContainer, which is a different object from the file server service
                // opened above.
                IUpDownloadService upDownloadService = FileServiceContainer.GetUpDownloadService();
                // Each id gets its own TFileInfo carrying ctx. An exception from one Delete stops
                // the loop and propagates after the finally closes the service.
                foreach(var id in ids)
                {
                    var fileInfo = new TFileInfo { CTX = ctx, FileId = id };
                    upDownloadService.Delete(fileInfo);
                }
                // True means the clear succeeded and every Delete call returned without throwing.
                return true;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static bool CheckAttachmentIsCanDownload(Context ctx, string fileId)
        {
            IFileServerService service = ServiceFactory.GetFileServerService(ctx);
            try
            {
                // The fileId is forwarded with ctx, and the bool is the service's.
                return service.CheckAttachmentIsCanDownload(ctx, fileId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The site-relative URL of the download page (FileUpLoadServices/download.aspx) for a file: the id kind
        /// (idType), the id (fileId for a file-server file, filepath for a physical path, id otherwise), the data
        /// centre (dbId), a changing tick (t), the session token (token) and each extra param, all URL-encoded.
        /// </summary>
        public static string GetDownloadUrl(Context ctx, Kingdee.BOS.Core.FileServer.DownloadIdType idType, string id, Dictionary<string, object> param = null)
        {
            // idType picks the query key: FileId gives fileId, PhysicalPath gives filepath, and
            // any other value gives id.
            string idKey = idType == Kingdee.BOS.Core.FileServer.DownloadIdType.FileId ? "fileId"
                : (idType == Kingdee.BOS.Core.FileServer.DownloadIdType.PhysicalPath ? "filepath" : "id");
            System.Text.StringBuilder url = new System.Text.StringBuilder("FileUpLoadServices/download.aspx");
            // idType is written as its integer value. id, DBId and UserToken are URL-encoded with
            // nulls treated as empty, and t is DateTime.Now.Ticks, so two calls give different
            // URLs. For example, id "a b" is written as "a+b", since HttpUtility.UrlEncode encodes
            // a space as '+'.
            url.AppendFormat("?idType={0}&{1}={2}&dbId={3}&t={4}&token={5}", (int)idType, idKey, HttpUtility.UrlEncode(id ?? string.Empty),
                HttpUtility.UrlEncode(ctx.DBId ?? string.Empty), DateTime.Now.Ticks, HttpUtility.UrlEncode(ctx.UserToken ?? string.Empty));
            if (param != null)
            {
                foreach (KeyValuePair<string, object> item in param)
                {
                    // Extra params follow token in dictionary order, with keys and values both
                    // encoded. Convert.ToString turns a null value into an empty string.
                    url.AppendFormat("&{0}={1}", HttpUtility.UrlEncode(item.Key), HttpUtility.UrlEncode(Convert.ToString(item.Value) ?? string.Empty));
                }
            }
            // The URL is relative with no leading slash, so it resolves against whatever base the
            // caller supplies.
            return url.ToString();
        }
    }
}
