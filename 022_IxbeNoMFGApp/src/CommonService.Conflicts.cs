/*
 * Shared manufacturing service methods: they copy attachment content to a local folder, read
 * option parameters, and keep the business-conflict table that records which conflict-bill entries
 * are taken by which business bills. Attachment bytes come from the file server, either in chunks
 * or whole, or from an offline channel when one is reported. DownloadFile writes each file to disk
 * and then calls ChangeDownloadStatusDic with its download key, or RemoveDownloadStatusDic if
 * anything throws. Conflict rows are checked and saved together under a lock, bulk inserted in
 * batches, queried by form id or organization, and deleted by entry id, form id or creator. The
 * other members read and reset BOM caches, list network-control record ids and queue background
 * tasks by service class and method name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.FileServer.ProxyService;
using Kingdee.BOS.FileServer.Core.Object;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.MFG.Contracts;
using Kingdee.BOS.Resource;
using System.Collections.Concurrent;
using IxbeNo.Core.MFG.SFS.Utils;
using System.IO;
using System.Web;
using System.Data;

namespace IxbeNo.MFG.App
{
    public partial class CommonService : ICommonService
    {
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="data">附件集合、目录、上下文、文件存在时是否保留、下载标识</param>
        private void DownloadFile(object data)
        {
            // The single object argument must be this exact five-item tuple: attachments, target
            // directory, context, a keep-existing-file flag and the download key used for status
            // tracking.
            Tuple<DynamicObject[], string, Context, bool,string> objData = data as Tuple<DynamicObject[], string, Context, bool,string>;
            DynamicObject[] dyObjs = objData.Item1;
            string dbPath = objData.Item2;
            Context ctx = objData.Item3;
            bool isFileReCover = objData.Item4;
            string downloadKey = objData.Item5;
            try
            {
                foreach (DynamicObject g in dyObjs)
                {
                    // The directory is checked for each attachment, so it is recreated even if it
                    // is removed partway through the loop.
                    if (!Directory.Exists(dbPath))
                    {
                        Directory.CreateDirectory(dbPath);
                    }
                    var filename = g["AttachmentName"].ToString();
                    // Spaces and the characters % # ^ & + are stripped. Then GetFileName drops any
                    // directory part so the file always lands directly in dbPath. For example, "a
                    // b/c#d.pdf" becomes "ab/cd.pdf" and then "cd.pdf".
                    filename = filename.Replace(" ", "");
                    filename = filename.Replace("%","");
                    filename = filename.Replace("#", "");
                    filename = filename.Replace("%", "");
                    filename = filename.Replace("^", "");
                    filename = filename.Replace("&", "");
                    filename = filename.Replace("+", "");
                    filename = System.IO.Path.GetFileName(filename);

                    // The database id and attachment Id are prefixed so that same-named
                    // attachments from different records or databases do not collide. For example,
                    // DBId "db1", Id 1001 and "cd.pdf" give "db1_1001_cd.pdf".
                    string filePath = System.IO.Path.Combine(dbPath, $"{ctx.DBId}_{g["Id"].ToString()}_{filename}");
                    // An existing file is never overwritten in place. It is reused when isFileReCover
                    // is true and deleted when it is false, and then written again in the same pass.
                    if (File.Exists(filePath) && !isFileReCover)
                    {
                        File.Delete(filePath);
                    }
                    if (!File.Exists(filePath))
                    {
                        byte[] bt = null;
                        // File-server content is used when the object type has a non-blank FileId.
                        // Otherwise the bytes are taken directly from the Attachment field.
                        if (g.DynamicObjectType.Properties.ContainsKey("FileId") && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(g["FileId"]))
                        {
                            // 查附件大字段时要分段获取
                            bt = GetFileByteByParts(ctx, g["FileId"].ToString());
                        }
                        else
                        {
                            bt = (byte[])g["Attachment"];
                        }
                        // CreateNew throws if the file appeared after the existence check; the
                        // catch below then handles it. FileShare.Read lets other readers open the
                        // file while it is being written.
                        using (FileStream stream = new FileStream(filePath, FileMode.CreateNew, FileAccess.Write, FileShare.Read))
                        {
                            BinaryWriter bw = new BinaryWriter(stream);
                            bw.Write(bt);
                            bw.Close();
                            stream.Close();
                        }
                    }

                }
                // Reached only when every attachment was either written or kept. An empty
                // attachment array also reaches here and is reported as finished.
                ChangeDownloadStatusDic(downloadKey);
            }
            catch (Exception ex)
            {
                //删除队列
                RemoveDownloadStatusDic(ctx, downloadKey);

                // The exception is logged and swallowed, so the caller only sees the failure
                // through the removed download status.
                Logger.Error("MFG", ResManager.LoadKDString("技术文档下载出错", "015064000039166", SubSystemType.MFG), ex);
            }
        }

        /// <summary>
        /// Fetches the whole file in one call. A blank offline site means the normal file-server
        /// path is used; otherwise the offline channel serves the request.
        /// </summary>
        private byte[] GetFileByte(Context ctx, string fileId)
        {
            byte[] bt = null;
            // SFS下载
            string offLineSite = MFGServiceFactory.GetSFSOfflineService(ctx).ValidateOffline(ctx);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(offLineSite))
            {
                UpDownloadService upDownloadService = new UpDownloadService();
                TFileInfo tFileInfo = new TFileInfo();
                tFileInfo.FileId = fileId;
                tFileInfo.CTX = ctx;
                //调用接口，获取文件下载对象
                bt = upDownloadService.GetFileData(tFileInfo);
            }
            else
            {
                // 离线通道下载
                bt = GetFileByteByOffline(ctx, fileId);
            }
            return bt;
        }

        /// <summary>
        /// Downloads in chunks. Each GetFileByPart response is base64-decoded and queued until one
        /// reports IsLast. If any chunk fails, the parts collected so far are dropped and the whole
        /// file is fetched again through GetFileByte, which repeats the offline check.
        /// </summary>
        private byte[] GetFileByteByParts(Context ctx, string fileId) {
            byte[] bt = null;
            // SFS下载
            string offLineSite = MFGServiceFactory.GetSFSOfflineService(ctx).ValidateOffline(ctx);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(offLineSite))
            {
                UpDownloadService upDownloadService = new UpDownloadService();
                TFileInfo tFileInfo = new TFileInfo()
                {
                    FileId = fileId,
                    CTX = ctx
                };
                // A queue keeps the chunks in arrival order, which is the order they are joined in
                // below.
                Queue<byte[]> bts = new Queue<byte[]>();
                FileDownloadResult result = new FileDownloadResult();
                // The result is seeded as successful, not last, and at index 0, so the loop runs
                // at least once and the first request starts at the beginning of the file.
                result.Success = true;
                result.IsLast = false;
                result.StartIndex = 0L;
                while (result.Success && !result.IsLast)
                {
                    //调用BOS接口，获取文件下载对象
                    tFileInfo.StartIndex = result.StartIndex;
                    result = upDownloadService.GetFileByPart(tFileInfo);
                    if (result.Success)
                    {
                        var bytePart = result.FilePart.Base64ToBytes();
                        bts.Enqueue(bytePart);
                    }
                    else
                    {
                        return GetFileByte(ctx, fileId);
                    }
                }
                if (result.Success && result.IsLast)
                {
                    // The buffer is sized to the total of all parts, and each part is copied at
                    // the running offset. For example, parts of 3 and 2 bytes fill a 5-byte array,
                    // with the second part starting at index 3.
                    bt = new byte[bts.Sum(o => o.Length)];
                    int index = 0;
                    while (bts.Count > 0)
                    {
                        var bytepart = bts.Dequeue();
                        bytepart.CopyTo(bt, index);
                        index += bytepart.Length;
                    }
                }

            }
            else
            {
                // 离线通道下载
                bt = GetFileByteByOffline(ctx, fileId);
            }

            return bt;
        }

        /// <summary>
        /// Downloads through the offline service with an empty third argument. The returned
        /// FuncResult is read as a base64 string. A failed result throws with the message of its
        /// first operation result.
        /// </summary>
        private byte[] GetFileByteByOffline(Context ctx, string fileId)
        {
            byte[] bt = null;
            IOperationResult result = MFGServiceFactory.GetSFSOfflineService(ctx)
                                                                            .OfflineDownloadFile(ctx, fileId, "");
            if (result.IsSuccess)
            {
                bt = Convert.ToString(result.FuncResult).Base64ToBytes();
            }
            else
            {
                throw new Exception(result.OperateResult.First().Message);
            }
            return bt;
        }

        /// <summary>
        /// Returns the rows of T_MFG_OPTIONPARAM that match both the option id and the parameter
        /// name, using bound parameters. If nothing matches, the collection is empty.
        /// </summary>
        public DynamicObjectCollection GetMFGOptionParam(Context ctx, long OptionId, string papamName)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" SELECT FFORMID,FPARAMNAME,FPARAMVALUE FROM T_MFG_OPTIONPARAM WHERE FID=@OptionId AND FPARAMNAME=@papamName ");
            List<SqlParam> ps = new List<SqlParam>();
            ps.Add(new SqlParam("@OptionId", KDDbType.Int64, OptionId));
            ps.Add(new SqlParam("@papamName", KDDbType.String, papamName));
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx, sb.ToString(),null,null, CommandType.Text, ps.ToArray());
        }

        /// <summary>
        /// 检查冲突数据：若已存在则返回已存在的，若不存在则保存并返回空集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="saveBills">来源单据集合</param>
        /// <param name="confilctFormId">冲突单据</param>
        /// <returns></returns>
        public List<DynamicObject> GetConflictData(Context ctx, List<DynamicObject> saveBills, string confilctFormId, FormMetadata conflictMetaData)
        {
            // Duplicate conflict entry ids are removed before they are passed as a table-valued
            // parameter.
            List<long> entryIds = saveBills.Select(x => x.GetDynamicValue<long>("ConfilctEntryId")).Distinct().ToList();

            List<DynamicObject> dys = new List<DynamicObject>();
            StringBuilder conflictSql = new StringBuilder();
            // GetSqlWithCardinality builds the table expression over the @FID parameter. It is
            // formatted into the {0} join placeholder below.
            string sqlWith = StringUtils.GetSqlWithCardinality(entryIds.Count, "@FID", 1, true);

            conflictSql.AppendLine(" SELECT FBIZFORMID, FBIZINTERID,FBIZENTRYID,FCONFILCTFORMID,FCONFILCTID,FCONFILCTENTRYID,FCONFILCTBILLNO,FCONFILCTSEQ  ");
            conflictSql.AppendLine(" FROM T_MFG_BUSINESSCONFLICT T1 ");
            conflictSql.AppendLine(" INNER JOIN {0} Temp ON Temp.FID =T1.FCONFILCTENTRYID ");
            conflictSql.AppendLine(" WHERE FCONFILCTFORMID =@ConfilctFormId ");
            string sql = string.Format(conflictSql.ToString(), sqlWith);

            List<SqlParam> ps = new List<SqlParam>();
            ps.Add(new SqlParam("@FID", KDDbType.udt_inttable, entryIds.ToArray()));
            ps.Add(new SqlParam("@ConfilctFormId", KDDbType.String, confilctFormId));
            // The lookup and the save run under one lock, so two callers in this process cannot
            // both find no rows and both save conflicting bills.
            lock (BFObject)
            {
                dys = AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql,null,null, CommandType.Text, ps.ToArray()).ToList();
                // All or nothing: if any entry already has a conflict row for this form, none of
                // saveBills is saved and the existing rows are returned. An empty return means the
                // bills were given keys and saved.
                if (dys.IsEmpty())
                {
                    // 设置内码
                    AppServiceContext.DbUtils.AutoSetPrimaryKey(ctx, saveBills.ToArray(), conflictMetaData.BusinessInfo.GetDynamicObjectType());
                    // 保存
                    AppServiceContext.SaveService.Save(ctx, saveBills.ToArray());
                }
            }
            return dys;
        }
        /// <summary>
        /// Deletes the conflict rows whose conflict entry id is in the list and whose conflict form
        /// matches. The table expression is aliased b inside the EXISTS subquery.
        /// </summary>
        public void DeleteConflictData(Context ctx, List<long> confilctEntryIds, string confilctFormId)
        {
            StringBuilder sb = new StringBuilder();
            string sqlWith = StringUtils.GetSqlWithCardinality(confilctEntryIds.Count, "@FID", 1, false);
            sb.AppendFormat(" DELETE T_MFG_BUSINESSCONFLICT　WHERE EXISTS ({0} WHERE  b.FID=T_MFG_BUSINESSCONFLICT.FCONFILCTENTRYID) ", sqlWith);
            sb.AppendLine(" AND FCONFILCTFORMID=@ConfilctFormId ");
            List<SqlParam> ps = new List<SqlParam>();
            ps.Add(new SqlParam("@FID", KDDbType.udt_inttable, confilctEntryIds.ToArray()));
            ps.Add(new SqlParam("@ConfilctFormId", KDDbType.String, confilctFormId));
            AppServiceContext.DBService.Execute(ctx, sb.ToString(), ps);
        }

        /// <summary>
        /// Temp files are looked up in the temp folder under the web application's physical path,
        /// so a current HTTP request context is required.
        /// </summary>
        public void DeleteTempFile(Context ctx, List<string> fileNameLst)
        {
            if (fileNameLst == null || fileNameLst.Count < 1)
            {
                return;
            }

            // 临时文件路径
            var tempFilePath = HttpContext.Current.Request.PhysicalApplicationPath + TempfileUtils.GetTempfilePathName();
            // 获取目录下的所有文件名
            var fileItems = Directory.GetFiles(tempFilePath);

            foreach (var fileName in fileNameLst)
            {
                // 临时文件名
                var fileNameWithoutExt = Path.GetFileNameWithoutExtension(fileName);
                // Matching is by substring on full paths, and only the first match is deleted. For
                // example, "report.xlsx" matches ".../report.xlsx" but also ".../myreport.pdf",
                // whichever Directory.GetFiles lists first.
                var checkForFile = fileItems.FirstOrDefault(filePath => filePath.Contains(fileNameWithoutExt));
                if (checkForFile != null && File.Exists(checkForFile))
                {
                    File.Delete(checkForFile);
                }
            }
        }

        /// <summary>
        /// Reads three dictionaries from the MFG cache and returns them under the same keys. Any
        /// dictionary missing from the cache is replaced with an empty one, so callers never get a
        /// null value.
        /// </summary>
        public Dictionary<string, ConcurrentDictionary<string, List<long>>> GetBOMCache(Context ctx)
        {
            ConcurrentDictionary<string, List<long>> dictProductSub = AppServiceContext.MFGCacheManager.GetData<ConcurrentDictionary<string, List<long>>>(ctx, "EB83085E-756B-412E-BEDF-0B2D7E4F17C3");
            ConcurrentDictionary<string, List<long>> dictSubProduct = AppServiceContext.MFGCacheManager.GetData<ConcurrentDictionary<string, List<long>>>(ctx, "8AB61FBD-268D-476A-A447-D587CF0E5BE3");
            ConcurrentDictionary<string, List<long>> dictAuxAttribute = AppServiceContext.MFGCacheManager.GetData<ConcurrentDictionary<string, List<long>>>(ctx, "131AF148-1F92-44AB-BD57-00C893ED428D");

            return new Dictionary<string, ConcurrentDictionary<string, List<long>>>()
            {
                { "EB83085E-756B-412E-BEDF-0B2D7E4F17C3", dictProductSub ?? new ConcurrentDictionary<string, List<long>>()},
                { "8AB61FBD-268D-476A-A447-D587CF0E5BE3", dictSubProduct ?? new ConcurrentDictionary<string, List<long>>()},
                { "131AF148-1F92-44AB-BD57-00C893ED428D", dictAuxAttribute ?? new ConcurrentDictionary<string, List<long>>()}
            };
        }

        /// <summary>
        /// Delegates to MFGBomHelperUtil.ResetBomCache with null and -1 as its last two arguments.
        /// </summary>
        public void ResetBomCache(Context ctx)
        {
            //设置 匹配缓存 需要清除
            MFGBomHelperUtil.ResetBomCache(ctx, null, -1L);
        }

        /// <summary>
        /// Delegates to MFGBomHelperUtil.RefreshDefBomCache with null and -1 as its last two
        /// arguments.
        /// </summary>
        public void RefreshBomCache(Context ctx)
        {
            //设置 匹配缓存 需要更新
            MFGBomHelperUtil.RefreshDefBomCache(ctx, null, -1L);
        }

        /// <summary>
        /// Like DeleteConflictData, but also limited to one business form. It returns early on an
        /// empty id list, and duplicate ids are removed from the parameter.
        /// </summary>
        public void DeleteBusinessConflictData(Context ctx, List<long> confilctEntryIds, string confilctFormId, string srcBillType)
        {
            StringBuilder sb = new StringBuilder();
            if (confilctEntryIds.IsEmpty())
                return;

            string sqlWith = StringUtils.GetSqlWithCardinality(confilctEntryIds.Count, "@FID", 1, false);
            sb.AppendFormat(" DELETE T_MFG_BUSINESSCONFLICT　WHERE EXISTS ({0} WHERE  b.FID=T_MFG_BUSINESSCONFLICT.FCONFILCTENTRYID) ", sqlWith);
            sb.AppendLine(" AND FCONFILCTFORMID=@ConfilctFormId AND FBIZFORMID=@BizFormId ");
            List<SqlParam> ps = new List<SqlParam>();
            ps.Add(new SqlParam("@FID", KDDbType.udt_inttable, confilctEntryIds.Distinct().ToArray()));
            ps.Add(new SqlParam("@ConfilctFormId", KDDbType.String, confilctFormId));
            ps.Add(new SqlParam("@BizFormId", KDDbType.String, srcBillType));
            AppServiceContext.DBService.Execute(ctx, sb.ToString(), ps);
        }

        /// <summary>
        /// Deletes every conflict row of the business form. A non-blank conflict form id narrows
        /// the delete to that form; a blank one deletes across all conflict forms.
        /// </summary>
        public void DeleteAllBusinessConflictData(Context ctx, string confilctFormId, string srcBillType)
        {
            List<SqlParam> ps = new List<SqlParam>();
            ps.Add(new SqlParam("@BizFormId", KDDbType.String, srcBillType));
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" DELETE T_MFG_BUSINESSCONFLICT WHERE FBIZFORMID=@BizFormId ");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(confilctFormId))
            {
                sb.AppendLine(" AND FCONFILCTFORMID=@ConfilctFormId ");
                ps.Add(new SqlParam("@ConfilctFormId", KDDbType.String, confilctFormId));
            }
            AppServiceContext.DBService.Execute(ctx, sb.ToString(), ps);
        }

        /// <summary>
        /// Same as the overload above, but limited to rows created by the given user id.
        /// </summary>
        public void DeleteAllBusinessConflictData(Context ctx, string confilctFormId, string srcBillType,long userId)
        {
            List<SqlParam> ps = new List<SqlParam>();
            ps.Add(new SqlParam("@BizFormId", KDDbType.String, srcBillType));
            ps.Add(new SqlParam("@CreatorId", KDDbType.String, userId));
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" DELETE T_MFG_BUSINESSCONFLICT WHERE FBIZFORMID=@BizFormId AND FCREATORID=@CreatorId ");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(confilctFormId))
            {
                sb.AppendLine(" AND FCONFILCTFORMID=@ConfilctFormId ");
                ps.Add(new SqlParam("@ConfilctFormId", KDDbType.String, confilctFormId));
            }
            AppServiceContext.DBService.Execute(ctx, sb.ToString(), ps);
        }

        /// <summary>
        /// Returns FINTERID as strings for the network-control records whose control object has
        /// this metadata id. The list is empty if there are none, and the using block disposes of
        /// the reader.
        /// </summary>
        public List<string> GetNetWorkCtrlrecordsByFormId(Context ctx, string formId)
        {
            List<string> orgIds = new List<string>();
            string sql = " select FINTERID from T_BAS_NETWORKCTRLRECORDS T1 INNER JOIN t_Bas_Networkctrlobject T2 ON T1.FNETCTRLID=T2.FID AND T2.fmetaobjectid=@FormId ";
            SqlParam formIdParam = new SqlParam("@FormId", KDDbType.String, formId);
            using (IDataReader reader = AppServiceContext.DbUtils.ExecuteReader(ctx, sql,new List<SqlParam>() { formIdParam }))
            {
                while (reader.Read())
                {
                    orgIds.Add(reader[0].ToString());
                }
            }
            return orgIds;
        }

        /// <summary>
        /// Reads the conflict rows of one business form. The conflict form filter is added only
        /// when srcBillType is non-blank.
        /// </summary>
        public DynamicObjectCollection GetMFGBusinessConflict(Context ctx, string bizBillType, string srcBillType)
        {
            List<SqlParam> ps = new List<SqlParam>();
            ps.Add(new SqlParam("@FBizFormId", KDDbType.String, bizBillType));
            string sql = @"
SELECT 
T1.FID,T1.FBIZFORMID,T1.FBIZENTRYID,T1.FCONFILCTFORMID,T1.FCONFILCTID,T1.FCONFILCTENTRYID,T1.FCONFILCTBILLNO,T1.FCONFILCTSEQ,T1.FCONTROLORGID,T1.FCREATORID
FROM T_MFG_BUSINESSCONFLICT T1
WHERE T1.FBizFormId=@FBizFormId ";
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(srcBillType))
            {
                sql += " AND FConfilctFormId=@FConfilctFormId ";
                ps.Add(new SqlParam("@FConfilctFormId", KDDbType.String, srcBillType));
            }
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx, sql.ToString(),null,null, CommandType.Text, ps.ToArray());
        }

        /// <summary>
        /// Organization-filtered variant. It returns null, not an empty collection, when orgIds is
        /// empty. It always applies the conflict form filter and keeps only rows whose control org
        /// is in the distinct id list.
        /// </summary>
        public DynamicObjectCollection GetMFGBusinessConflict(Context ctx, string bizBillType, string srcBillType, List<long> orgIds) {
            if (orgIds.IsEmpty()) {
                return null;
            }
            var sqlWith = StringUtils.GetSqlWithCardinality(orgIds.Distinct().Count(), "@orgId", 1, true);
            var insql = string.Format(@"
SELECT 
T1.FID,T1.FBIZFORMID,T1.FBIZENTRYID,T1.FCONFILCTFORMID,T1.FCONFILCTID,T1.FCONFILCTENTRYID,T1.FCONFILCTBILLNO,T1.FCONFILCTSEQ,T1.FCONTROLORGID,T1.FCREATORID
FROM T_MFG_BUSINESSCONFLICT T1
INNER JOIN {0} TT ON TT.FID=T1.FCONTROLORGID
WHERE T1.FBizFormId=@FBizFormId AND FConfilctFormId=@FConfilctFormId ", sqlWith);

            List<SqlParam> ps = new List<SqlParam>();
            ps.Add(new SqlParam("@orgId", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));
            ps.Add(new SqlParam("@FBizFormId", KDDbType.String, bizBillType));
            ps.Add(new SqlParam("@FConfilctFormId", KDDbType.String, srcBillType));
            return AppServiceContext.DBService.ExecuteDynamicObject(ctx, insql, null, null, CommandType.Text, ps.ToArray());
        }

        /// <summary>
        /// Bulk inserts conflict rows and consumes the caller's list: each batch is removed from
        /// savaData, so the list is empty afterwards. An empty list returns before any metadata or
        /// database work.
        /// </summary>
        public void InsertBusinessConflictData(Context ctx, List<DynamicObject> savaData)
        {
            if (savaData.IsEmpty())
            {
                return;
            }
            var meta = AppServiceContext.MetadataService.Load(ctx, "MFG_BusinessConflict",true) as FormMetadata;
            // Primary keys are assigned first so that the Id read into FID below is filled in.
            AppServiceContext.DbUtils.AutoSetPrimaryKey(ctx, savaData.ToArray(), meta.BusinessInfo.GetDynamicObjectType());
            // 分批次 减少内存占用
            int index = 100000;
            DataTable table = new DataTable();
            // The WHERE 1=0 query returns no rows but loads the table's column schema into the
            // DataTable used for the new rows.
            var sql = string.Format("SELECT * FROM {0} WHERE 1=0", "T_MFG_BUSINESSCONFLICT");
            using (var reader = DBUtils.ExecuteReader(ctx, sql))
            {
                table.Load(reader);
            }
            // Batches are at most 100000 rows. For example, 250000 items are inserted as 100000,
            // 100000 and 50000.
            while (savaData.Count > 0)
            {
                
                var tmpData = savaData.Take(index).ToList();
                foreach (var item in tmpData)
                {
                    var newrow = table.NewRow();
                    // Missing numeric values become 0, and a missing StartTime becomes a DateTime
                    // of zero ticks.
                    newrow["FID"] =item.GetDynamicValue<long>("Id", 0);
                    newrow["FBIZFORMID"] =item.GetDynamicValue<string>("BizFormId");
                    newrow["FBIZINTERID"] =item.GetDynamicValue<long>("BizInterId",0);
                    newrow["FBIZENTRYID"] =item.GetDynamicValue<long>("BizEntryId",0);
                    newrow["FCONFILCTFORMID"] =item.GetDynamicValue<string>("ConfilctFormId");
                    newrow["FCONFILCTID"] =item.GetDynamicValue<long>("ConfilctId",0);
                    newrow["FCONFILCTENTRYID"] =item.GetDynamicValue<long>("ConfilctEntryId",0);
                    newrow["FCONFILCTBILLNO"] =item.GetDynamicValue<string>("ConfilctBillNo");
                    newrow["FCONFILCTSEQ"] =item.GetDynamicValue<long>("ConfilctSeq",0);
                    newrow["FControlOrgId"] = item.GetDynamicValue<long>("ControlOrgId_Id",0);
                    newrow["FCREATORID"] = item.GetDynamicValue<long>("CreatorId_Id",0);
                    newrow["FStartTime"] =item.GetDynamicValue<DateTime>("StartTime",new DateTime(0));
                    table.Rows.Add(newrow);
                }
                // 移除
                savaData.RemoveRange(0, tmpData.Count);

                DBUtils.BulkInserts(ctx, table);

                // Rows are cleared after each bulk insert so the next batch does not insert the
                // earlier rows again.
                table.Rows.Clear();
            }
        }

        /// <summary>
        /// Builds a level-2 priority background task that names a service class and method. The
        /// type/value pairs are split into two parallel lists in order, so the type at position i
        /// describes the value at position i. A null list gives empty lists.
        /// </summary>
        public string SendCommonBackTask(Context ctx, string computeId, string taskname, string serviceCalssName, string serviceMethodName, List<KeyValuePair<Type, object>> methodParmTypeValue=null) {
            MfgBackAppTaskParam param = new MfgBackAppTaskParam();
            // 要后台执行服务类名
            param.ServiceCalssName = serviceCalssName;
            // 要后台执行服务方法名
            param.ServiceMethodName = serviceMethodName;
            List<Type> paramType = new List<Type>();
            List<object> paramObj = new List<object>();
            if (methodParmTypeValue != null)
            {
                foreach (var item in methodParmTypeValue)
                {
                    paramType.Add(item.Key);
                    paramObj.Add(item.Value);
                }
            }
            param.ServiceMethodParamType = paramType;
            param.ServiceMethodParam = paramObj;
            param.Priority = Kingdee.BOS.Computing.ComputePriority.Level2;
            param.ComputeId = computeId;
            param.TaskName = taskname;
            
            return SendCommonBackTask(ctx, param);
        }

        /// <summary>
        /// Convenience overload with an empty compute id and the fixed task name "MFG COMMON
        /// BACKTASK".
        /// </summary>
        public string SendCommonBackTask(Context ctx, string serviceCalssName, string serviceMethodName, List<KeyValuePair<Type, object>> methodParmTypeValue = null)
        {
            return SendCommonBackTask(ctx, "", "MFG COMMON BACKTASK", serviceCalssName, serviceMethodName,  methodParmTypeValue);
        }
    }
}
