/*
 * Reads, writes and deletes attachment records of the BOS_Attachment form for bills and their
 * entry rows. Lookups filter on bill type, bill interior id, entry key and entry row id, with
 * every value passed through EscapeSql. They then return File descriptors, and some also copy the
 * stored bytes into a temp folder, guarded by IsUnderFolder. Uploads choose storage once per call:
 * with a file server the bytes go through UploadAttachmentByFileServer in chunks and only the
 * returned FileId is kept, otherwise the bytes are stored in the record itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.FileServer;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.FileServer.ProxyService;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper.FileServer;
using System.IO;
using System.Web;
using System.Collections.Concurrent;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Attachment;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using System.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.BusinessFlow;
using DataTable = System.Data.DataTable;
using File = Kingdee.BOS.Mobile.Metadata.ControlDataEntity.File;

namespace IxbeNo.FIN.Core.Mobile
{
    /// <summary>
    /// A stateless helper: each method takes the Context and works only with it, its arguments and
    /// the services it calls.
    /// </summary>
    public static class ExtendFieldUtil
    {
        /// <summary>
        /// Returns null when ids is null or empty, so callers must check the result before reading
        /// it; otherwise deletes the matching attachment records through the BOS_Attachment
        /// business info.
        /// </summary>
        public static IOperationResult DeleteAttachFile(Context ctx, List<string> ids)
        {
            if (ids != null && ids.Count > 0)
            {
                FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(ctx, "BOS_Attachment", true);
                OperateOption option = OperateOption.Create();
                // Warnings, interaction prompts and scope validation are all switched off, so the
                // delete does not stop to wait for a user confirmation.
                OperateOptionUtils.SetIgnoreWarning(option, true);
                OperateOptionExt.SetIgnoreInteractionFlag(option, true);
                OperateOptionUtils.SetIgnoreScopeValidateFlag(option, true);

                return BusinessDataServiceHelper.Delete(ctx, meta.BusinessInfo, ids.Select(x => Convert.ToString(x)).ToArray(), option, "");
            }

            return null;
        }

        /// <summary>
        /// 将单据的附件移动到temp路径
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="interId">单据标识</param>
        /// <param name="formId">单据标识</param>
        /// <param name="entryId">单据体key</param>
        /// <param name="entryInterId">单据行内码</param>
        public static Dictionary<string, File> MoveAttachmentToTemp(Context ctx, string interId, string formId, string entryId, string entryInterId = "-1")
        {
            // Files are written to KeyConst.TEMPFILEPATH under the application base directory,
            // named only by the stored attachment name.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, KeyConst.TEMPFILEPATH);
            // An empty entryId is matched as a single space, not as an empty string. Quotes in
            // each value are doubled by EscapeSql before the value is placed inside the quoted
            // literals.
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(string.Format("FInterID = '{0}' AND FBILLTYPE = '{1}' AND FENTRYKEY = '{2}' AND FENTRYINTERID = '{3}'", EscapeSql(interId), EscapeSql(formId), EscapeSql(entryId == "" ? " " : entryId), EscapeSql(entryInterId)));
            var dyns = BusinessDataServiceHelper.Load(ctx, "BOS_Attachment", null, filter);

            // Checked once before the loop; when it is false, records stored on a file server
            // yield no bytes and no file is written for them.
            bool isFileServer = FileServerHelper.UsedFileServer(ctx);
            Dictionary<string, File> dic = new Dictionary<string, File>();
            IUpDownloadService upDownloadService = FileServiceContainer.GetUpDownloadService();
            if (dyns != null && dyns.Any())
            {
                foreach (var dyn in dyns)
                {
                    byte[] data = null;
                    // FileStorage不为0时为文件服务器
                    TFileInfo fileInfo = new TFileInfo
                    {
                        FileId = Convert.ToString(dyn["FileId"]),
                        FileName = Convert.ToString(dyn["AttachmentName"]),
                        CTX = ctx
                    };

                    string filePath = Path.Combine(path, fileInfo.FileName);

                    // A name such as ..\x that leaves the temp folder is skipped. An existing file
                    // of the same name is never overwritten, so a second attachment with the same
                    // name gets no file of its own.
                    if (IsUnderFolder(path, filePath) && !System.IO.File.Exists(filePath))
                    {
                        if (Convert.ToInt16(dyn["FileStorage"]) != 0)
                        {
                            if (isFileServer)
                            {
                                // Downloads the whole file by FileId from the configured file
                                // service.
                                data = upDownloadService.GetFileData(fileInfo);
                            }
                        }
                        else if (dyn["Attachment"] != null)
                        {
                            // Storage 0 means the bytes live in the record's own Attachment field.
                            data = (byte[])dyn["Attachment"];
                        }

                        // Empty content is not written, so a zero-byte attachment leaves no temp
                        // file.
                        if (data != null && data.Length > 0)
                        {
                            System.IO.File.WriteAllBytes(filePath, data);
                        }
                    }

                    // Every loaded record is returned, keyed by its attachment Id, whether or not
                    // a file was written for it.
                    dic.Add(Convert.ToString(dyn["Id"]), new File
                    {
                        FileID = Convert.ToString(dyn["Id"]),
                        Name = Convert.ToString(dyn["AttachmentName"]),
                        Type = Convert.ToString(dyn["ExtName"])
                    });
                }
            }

            return dic;
        }

        /// <summary>
        /// 查询单据实体体中附件信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="interId">单据标识</param>
        /// <param name="formId">单据标识</param>
        /// <param name="entryId">单据体key</param>
        /// <param name="entryInterId">单据行内码</param>
        public static Dictionary<string, File> GetBillAttachFile(Context ctx, string interId, string formId, string entryId, string entryInterId = "-1")
        {
            // Uses the same filter as MoveAttachmentToTemp but only lists the records; no file
            // content is read or written.
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(string.Format("FInterID = '{0}' AND FBILLTYPE = '{1}' AND FENTRYKEY = '{2}' AND FENTRYINTERID = '{3}'", EscapeSql(interId), EscapeSql(formId), EscapeSql(entryId == "" ? " " : entryId), EscapeSql(entryInterId)));
            var dyns = BusinessDataServiceHelper.Load(ctx, "BOS_Attachment", null, filter);
            Dictionary<string, Kingdee.BOS.Mobile.Metadata.ControlDataEntity.File> dic = new Dictionary<string, Kingdee.BOS.Mobile.Metadata.ControlDataEntity.File>();
            if (dyns != null && dyns.Any())
            {
                foreach (var dyn in dyns)
                {
                    dic.Add(Convert.ToString(dyn["Id"]), new Kingdee.BOS.Mobile.Metadata.ControlDataEntity.File{
                        FileID = Convert.ToString(dyn["Id"]),
                        Name = Convert.ToString(dyn["AttachmentName"]),
                        Type = Convert.ToString(dyn["ExtName"])
                    });
                }
            }
            // Returns an empty dictionary, not null, when nothing matches.
            return dic;
        }

        /// <summary>
        /// 查询单据主实体中附件信息，保存到temp文件夹，再格式化返回，支持文件服务器附件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fid">单据id</param>
        /// <returns></returns>
        public static AccessoryData GetAttachmentFromFileServerFirst(Context ctx, string formId, string billId, string mobileFormId, long fid)
        {
            // Unlike MoveAttachmentToTemp, the folder comes from the current web request's
            // physical path, so this needs a live HttpContext.
            string path = HttpContext.Current.Request.PhysicalApplicationPath + KeyConst.TEMPFILEPATH;
            // 计算条件
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(string.Format("FBillType = '{0}' AND FInterID = '{1}'", EscapeSql(formId), fid.ToString()));
            // The filter uses only bill type and interior id, so the attachments of every entry
            // row of the bill are included along with head-level ones.
            var dyns = BusinessDataServiceHelper.Load(ctx, "BOS_Attachment", null, filter);
            List<File> lstFiles = new List<File>();
            foreach (var dyn in dyns)
            {
                byte[] data = null;
                // FileStorage不为0时为文件服务器
                if (ObjectUtils.Object2String(dyn["FileStorage"]) != "0")
                {
                    if (FileServerHelper.UsedFileServer(ctx))
                    {
                        // A new UpDownloadService is created for each record, and the file is
                        // fetched by FileId alone.
                        UpDownloadService upDownloadService = new UpDownloadService();
                        TFileInfo fileInfo = new TFileInfo
                        {
                            FileId = dyn["FileId"].ToString(),
                            CTX = ctx
                        };
                        data = upDownloadService.GetFileData(fileInfo);
                    }
                }
                else if (dyn["Attachment"] != null)
                {
                    data = (byte[])dyn["Attachment"];
                }
                // Prefixing the database id and the attachment Id keeps names apart: attachment 42
                // named a.pdf in database db1 becomes db1_42_a.pdf, so attachments that share a
                // name do not overwrite each other.
                string fileName = string.Format("{0}_{1}_{2}", ctx.DBId, dyn["Id"], dyn["AttachmentName"]);
                string filePath = Path.Combine(path, fileName);
                if (IsUnderFolder(path, filePath) && data != null)
                {
                    // Data is null when file storage is used but the file server is off; no file
                    // is written then.
                    System.IO.File.WriteAllBytes(filePath, data);
                }
                // The descriptor is added even when no file was written, and its Name is the
                // prefixed temp name, not the original attachment name.
                lstFiles.Add(new File
                {
                    Name = fileName,
                    Type = dyn["ExtName"].ToString()
                });
            }

            // The mobile form id and bill id are copied into the result unchanged.
            AccessoryData accessData = new AccessoryData
            {
                FormId = mobileFormId,
                BillId = billId,
                Data = lstFiles
            };
            return accessData;
        }

        /// <summary>
        /// 系统上传附件自动调用WEB端上传附件(为了解决审批界面调用现成的)
        /// </summary> 
        /// <param name="ctx"></param>
        /// <param name="filePaths">附件路径</param>
        /// <param name="attachmentKey">附件上下文</param>
        /// <param name="newNameOldNameMap">原名和新名的对Key:原名   Value：新名</param>
        /// <returns>
        /// Key：新名
        /// Value：附件实体
        /// </returns>
        public static Dictionary<string, File> UploadAttachFile(Context ctx, List<string> filePaths, AttachmentKey attachmentKey, Dictionary<string, string> newNameOldNameMap = null)
        {
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(ctx, "BOS_Attachment", true);
            List<DynamicObject> dynamicObjectList = new List<DynamicObject>();
            var errMsgSb = new StringBuilder();
            //判断上传类型
            bool usedFileServer = FileServerHelper.UsedFileServer(ctx);
            // The storage type is written into each file-server record, so FileStorage is non-zero
            // for those records.
            int fileStorageType = FileServerHelper.GetFileStorgaeType(ctx);
            Dictionary<string, Kingdee.BOS.Mobile.Metadata.ControlDataEntity.File> uploadFiles = new Dictionary<string, Kingdee.BOS.Mobile.Metadata.ControlDataEntity.File>();
            foreach (var item in filePaths)
            {
                // Each file is read fully into memory; a missing path makes ReadAllBytes throw,
                // and the whole call stops before anything is saved.
                byte[] dataBuff = System.IO.File.ReadAllBytes(item);
                DynamicObject dynamicObject = new DynamicObject(meta.BusinessInfo.GetDynamicObjectType());
                string fileName = Path.GetFileName(item);
                // When the rename map passes this check, the file name taken from the path must be
                // one of its keys or the indexer throws. The mapped new name is then used for the
                // upload, the stored name and the extension.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(newNameOldNameMap))
                {
                    fileName = newNameOldNameMap[fileName];//获取新名
                }
                // 文件服务器
                if (usedFileServer)
                {
                    FileUploadResult result = UploadAttachmentByFileServer(ctx, fileName, dataBuff);
                    // A failed upload is noted and that file is skipped; the other files are still
                    // saved.
                    if (!result.Success)
                    {
                        errMsgSb.AppendLine(string.Format(ResManager.LoadKDString("附件：{0}，上传失败：{1}", "004113000037460", SubSystemType.MOBILE), fileName, result.Message));
                        continue;
                    }
                    dynamicObject["FileId"] = result.FileId;
                    dynamicObject["FileStorage"] = Convert.ToString(fileStorageType);
                }
                else //数据库
                {
                    dynamicObject["Attachment"] = dataBuff;
                    dynamicObject["FileStorage"] = '0';
                }
                dynamicObject["AttachmentName"] = fileName;
                // Size is stored in kilobytes, rounded to two places: 1536 bytes gives 1.5.
                dynamicObject["AttachmentSize"] = Math.Round((double)dataBuff.Length / 1024, 2);
                dynamicObject["ExtName"] = Path.GetExtension(fileName);
                dynamicObject["BillType"] = attachmentKey.BillType;
                dynamicObject["BillNo"] = attachmentKey.BillNo;
                dynamicObject["InterID"] = attachmentKey.BillInterID;
                dynamicObject["EntryKey"] = attachmentKey.EntryKey;
                dynamicObject["EntryInterID"] = attachmentKey.EntryInterID;
                dynamicObject["CreateMen_Id"] = Convert.ToInt64(ctx.UserId);
                // Creation and modification times both get the same server time.
                dynamicObject["ModifyTime"] = dynamicObject["CreateTime"] = TimeServiceHelper.GetSystemDateTime(ctx);
                dynamicObjectList.Add(dynamicObject);
            }
            if (dynamicObjectList.Count > 0)
            {
                // All records are saved in a single call after the loop, so every file is read and
                // uploaded before anything is stored.
                BusinessDataServiceHelper.Save(ctx, dynamicObjectList.ToArray());
                // The result is keyed by each record's Id, read back after saving, and its File
                // entries carry no FileID.
                dynamicObjectList.ForEach(x => {
                    uploadFiles.Add(Convert.ToString(x["Id"]), new Kingdee.BOS.Mobile.Metadata.ControlDataEntity.File {
                        Name = Convert.ToString(x["AttachmentName"]),
                        Type = Convert.ToString(x["ExtName"])
                    });
                });
            }

            string retMsg = errMsgSb.ToString();
            // Upload failures are only logged, never thrown, so a caller sees them only as entries
            // missing from the result.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(retMsg))
            {
                //日志记录的上传附件的异常信息
                LoggerWithContext.Info(ctx, "Scm_Mob", retMsg);
            }
            return uploadFiles;
        }
        /// <summary>
        /// 系统上传附件自动调用WEB端上传附件(为了解决审批界面调用现成的)
        /// </summary> 
        /// <param name="ctx"></param>
        /// <param name="filePaths">附件路径，key:原名 value:原文件路径</param>
        /// <param name="attachmentKey">附件上下文</param>
        /// <param name="newNameOldNameMap">新名的对Key:原名   Value：新名</param>
        /// <returns>
        /// Key：新名
        /// Value：附件实体
        /// </returns>
        /// <exception cref="Exception">有附件上传失败时抛出</exception>
        public static Dictionary<string, File> UploadAttachFile(Context ctx, Dictionary<string, string> filePaths, AttachmentKey attachmentKey, Dictionary<string, string> newNameOldNameMap = null)
        {
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(ctx, "BOS_Attachment", true);
            var errMsgSb = new StringBuilder();
            //判断上传类型
            bool usedFileServer = FileServerHelper.UsedFileServer(ctx);
            int fileStorageType = FileServerHelper.GetFileStorgaeType(ctx);
            // Unlike the list overload, the result is keyed by the caller's own key from
            // filePaths, and each record is saved as soon as it is built.
            Dictionary<string, File> uploadFiles = new Dictionary<string, File>();
            foreach (var item in filePaths)
            {
                byte[] dataBuff = System.IO.File.ReadAllBytes(item.Value);
                DynamicObject dynamicObject = new DynamicObject(meta.BusinessInfo.GetDynamicObjectType());
                string fileName = Path.GetFileName(item.Value);
                // Here the map is used whenever it is not null, and the file name must then be one
                // of its keys.
                if (newNameOldNameMap != null && fileName != null)
                {
                    fileName = newNameOldNameMap[fileName];//获取新名
                }
                // 文件服务器
                if (usedFileServer)
                {
                    FileUploadResult result = UploadAttachmentByFileServer(ctx, fileName, dataBuff);
                    if (!result.Success)
                    {
                        errMsgSb.AppendLine(string.Format(ResManager.LoadKDString("附件：{0}，上传失败：{1}", "004113000037460", SubSystemType.MOBILE), fileName, result.Message));
                        continue;
                    }
                    dynamicObject["FileId"] = result.FileId;
                    dynamicObject["FileStorage"] = Convert.ToString(fileStorageType);
                }
                else //数据库
                {
                    dynamicObject["Attachment"] = dataBuff;
                    dynamicObject["FileStorage"] = '0';
                }
                dynamicObject["AttachmentName"] = fileName;
                dynamicObject["AttachmentSize"] = Math.Round((double)dataBuff.Length / 1024, 2);
                dynamicObject["ExtName"] = Path.GetExtension(fileName);
                dynamicObject["BillType"] = attachmentKey.BillType;
                dynamicObject["BillNo"] = attachmentKey.BillNo;
                dynamicObject["InterID"] = attachmentKey.BillInterID;
                dynamicObject["EntryKey"] = attachmentKey.EntryKey;
                dynamicObject["EntryInterID"] = attachmentKey.EntryInterID;
                dynamicObject["CreateMen_Id"] = Convert.ToInt64(ctx.UserId);
                dynamicObject["ModifyTime"] = dynamicObject["CreateTime"] = TimeServiceHelper.GetSystemDateTime(ctx);
                // Because records are saved one at a time, records saved earlier stay stored even
                // if a later file fails.
                var ret = BusinessDataServiceHelper.Save(ctx, dynamicObject);
                if (ret != null)
                {
                    // A null save result adds no entry, so that file is simply absent from the
                    // result.
                    uploadFiles.Add(item.Key, new File
                    {
                        Name = fileName,
                        FileID = Convert.ToString(ret["Id"]),
                        Type = Convert.ToString(dynamicObject["ExtName"])
                    });
                }
            }

            string retMsg = errMsgSb.ToString();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(retMsg))
            { 
                // All upload failures are joined into one exception thrown after the loop.
                // Attachments already saved stay stored, and the caller receives no result
                // dictionary.
                throw new Exception(retMsg);
            }
            return uploadFiles;
        }
        
        /// <summary>
        /// Sends the bytes to the file service in pieces of at most 4096 bytes and returns the
        /// FileId the service assigned.
        /// </summary>
        public static FileUploadResult UploadAttachmentByFileServer(Context ctx, string fileName, byte[] dataBuff)
        {
            IUpDownloadService upDownloadService = FileServiceContainer.GetUpDownloadService();
            int index = 0;
            int dataLen = 0;
            string fileId = null;
            byte[] tmpBuff = null;
            // For 10000 bytes the loop sends 4096, 4096 and 1808 bytes and marks only the third as
            // Last. An empty array sends nothing and returns Success with a null FileId.
            while (index < dataBuff.Length)
            {
                dataLen = (dataBuff.Length - index) >= 4096 ? 4096 : (dataBuff.Length - index);
                tmpBuff = new byte[dataLen];
                Array.Copy(dataBuff, index, tmpBuff, 0, dataLen);
                index = index + dataLen;
                using (MemoryStream memStream = new MemoryStream(tmpBuff))
                {
                    TFileInfo fileInfo = new TFileInfo
                    {
                        FileId = fileId,
                        FileName = fileName,
                        CTX = ctx,
                        Last = (index >= dataBuff.Length) ? true : false,
                        Stream = memStream
                    };
                    var fileUpRet = upDownloadService.UploadAttachment(fileInfo);
                    // The FileId from each response goes into the next chunk's TFileInfo, which
                    // ties later chunks to the file begun by the first.
                    fileId = fileUpRet.FileId;
                    if (!fileUpRet.Success)
                    {
                        // On failure the service's own result is returned with its message, and
                        // the remaining chunks are not sent.
                        return fileUpRet;
                    }
                }
            }

            FileUploadResult result = new FileUploadResult();
            result.Success = true;
            result.FileId = fileId;
            return result;
        }

        /// <summary>
        /// Doubles single quotes, so O'Brien becomes O''Brien inside a quoted OQL literal; null
        /// stays null, and string.Format renders it as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static bool IsUnderFolder(string folder, string filePath)
        {
            // The trailing separator stops C:\app\temp from accepting C:\app\temp2\x. GetFullPath
            // resolves .. first, so ..\web.config under C:\app\temp becomes C:\app\web.config and
            // is rejected.
            string baseFull = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(filePath);
            // The comparison ignores case.
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
    }
}
