/*
 * Service methods of CommonService for three jobs. The reference lookups build one SELECT per
 * referencing table and field from BaseDataRefItem rows, skipping rows that belong to the base
 * data form itself, and join them with UNION ALL to find which forms still point at a record. The
 * network-control methods find the enabled control objects for a form operation, build one runtime
 * parameter per bill, and begin or commit those in batch. The download methods start a background
 * thread for files and track its progress in status4Download under a caller token.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Base.Object;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.SFS.Utils;
using IxbeNo.MFG.Contracts;

namespace IxbeNo.MFG.App
{
    public partial class CommonService : ICommonService
    {
        /// <summary>
        /// Finds which forms reference one record id, with at most one row per referencing table
        /// and field (no limit on DB2). skipNum picks the row-limit syntax: SQL Server and any
        /// unlisted type keep 1 and use TOP 1; PostgreSQL (2) wraps each branch in parentheses with
        /// LIMIT 1; Oracle (3) adds ROWNUM &lt;= 1; DB2 (4) gets no limit. All branches go into one
        /// statement, so listSql holds at most one entry, and no query runs when every item is
        /// skipped.
        /// </summary>
        public List<BaseDataRefResult> GetAllExitsDataRefResults(Context ctx, string baseDataFromId, List<BaseDataRefItem> datas, Object id, Type pkType)
        {
            int skipNum = 1;
            switch (ctx.DatabaseType)
            {
                case DatabaseType.MS_SQL_Server:
                    skipNum = 1;
                    break;
                case DatabaseType.PostgreSQL:
                    skipNum = 2;
                    break;
                case DatabaseType.Oracle:
                case DatabaseType.Oracle9:
                case DatabaseType.Oracle10:
                    skipNum = 3;
                    break;
                case DatabaseType.DB2:
                    skipNum = 4;
                    break;
            }
            List<BaseDataRefResult> list = new List<BaseDataRefResult>();
            bool isFirst = true;
            StringBuilder sb = new StringBuilder(); //把查询包含进行拆分
            List<string> listSql = new List<string>(); //把查询包含进行拆分
            //根据查询条件取出每个业务单据
            var dictInt = 2;
            foreach (BaseDataRefItem item in datas)
            {
                // A type-2 item is skipped when its FINHERITPATH contains the form id between
                // commas; for id F1, ",F1," matches inside ",A,F1,B,". Other items are skipped
                // when their own form id equals baseDataFromId.
                if (item.FDEVTYPE == dictInt)
                {
                    //过滤掉科目类别下的科目
                    if (item.FINHERITPATH.Contains(string.Format(",{0},", baseDataFromId)))
                    {
                        continue;
                    }
                }
                else
                {
                    if (item.FOBJECTTYPEID == baseDataFromId)
                    {
                        continue;
                    }
                }
                if (!isFirst)
                {
                    sb.AppendLine(" UNION ALL ");
                }
                else
                {
                    sb.AppendLine("/*dialect*/ ");
                }

                // Single quotes in the id are doubled before it is embedded, and the id is quoted
                // only for string keys. Id 1001 with an int key gives "= 1001" and selects 1001 as
                // FRefItemID. Id A'B with a string key gives "='A''B'".
                string safeId = Convert.ToString(id).Replace("'", "''");
                string tempStr = pkType == typeof(string) ? string.Format("='{0}'", safeId) : string.Format("={0}", safeId);
                // Each branch returns the id literal, the referencing form id, and that form's
                // name from T_META_OBJECTTYPE_L. T3 is joined with LEFT JOIN, but the WHERE test
                // on T3.FLOCALEID keeps only forms that have a name row in the user's locale.
                // References from a form without such a row are therefore not reported.
                sb.AppendLine(string.Format(@"{8}SELECT {6} {5} AS FRefItemID,'{0}' AS FOBJECTTYPEID,T3.FNAME FROM {1} T1 
LEFT JOIN T_META_OBJECTTYPE_L T3 ON '{0}'=T3.FID WHERE T3.FLOCALEID={3} AND T1.{2} {4} {7}{9}",
                item.FOBJECTTYPEID, item.FTABLENAME, item.FFIELDNAME, ctx.UserLocale.LCID, tempStr, pkType == typeof(string) ? "'" + safeId + "'" : safeId,
                skipNum == 1 ? "Top 1" : "",
                skipNum == 3 ? "AND ROWNUM <= 1" : skipNum == 2 ? "limit 1" : "",
                skipNum == 2 ? "(" : "", skipNum == 2 ? ")" : ""));
                isFirst = false;     
            }
            if (sb.Length > 0)
            {
                listSql.Add(sb.ToString());
            }
            foreach (string colsql in listSql)
            {
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, colsql))
                {
                    while (reader.Read())
                    {

                        // Column 0 is FRefItemID, which in this query is the literal queried id,
                        // so Id repeats the input on every row.
                        list.Add(new BaseDataRefResult
                        {
                            FormId = DBReaderUtils.GetString(reader, "FOBJECTTYPEID"),
                            FormName = DBReaderUtils.GetString(reader, "FNAME"),
                            Id = DBReaderUtils.GetValue<object>(reader, 0),
                        });
                    }
                    reader.Close();
                }
            }
            return list;
        }
        /// <summary>
        /// Same lookup as GetAllExitsDataRefResults, except that branches are split into statements
        /// of four and reading can stop early. A resultCount above zero caps the rows returned;
        /// zero or less returns every row.
        /// </summary>
        public List<BaseDataRefResult> GetExitsDataRefResults(Context ctx, string baseDataFromId, List<BaseDataRefItem> datas, Object id, Type pkType, int resultCount)
        {
            int skipNum = 1;
            switch (ctx.DatabaseType)
            {
                case DatabaseType.MS_SQL_Server:
                    skipNum = 1;
                    break;
                case DatabaseType.PostgreSQL:
                    skipNum = 2;
                    break;
                case DatabaseType.Oracle:
                case DatabaseType.Oracle9:
                case DatabaseType.Oracle10:
                    skipNum = 3;
                    break;
                case DatabaseType.DB2:
                    skipNum = 4;
                    break;
            }
            List<BaseDataRefResult> list = new List<BaseDataRefResult>();
            bool isFirst = true;
            StringBuilder sb = new StringBuilder(); //把查询包含进行拆分
            List<string> listSql = new List<string>(); //把查询包含进行拆分
            //根据查询条件取出每个业务单据
            var dictInt = 2;
            int onceLoadNum = 1;
            foreach (BaseDataRefItem item in datas)
            {
                if (item.FDEVTYPE == dictInt)
                {
                    //过滤掉科目类别下的科目
                    if (item.FINHERITPATH.Contains(string.Format(",{0},", baseDataFromId)))
                    {
                        continue;
                    }
                }
                else
                {
                    if (item.FOBJECTTYPEID == baseDataFromId)
                    {
                        continue;
                    }
                }
                //写不同表不同SQL减少网络通信
                if (onceLoadNum == 5)
                {
                    listSql.Add(sb.ToString());
                    sb.Clear();
                    isFirst = true;
                    onceLoadNum = 1;
                }
                if (!isFirst)
                {
                    sb.AppendLine(" UNION ALL ");
                }
                else
                {
                    sb.AppendLine("/*dialect*/ ");
                }

                string safeId = Convert.ToString(id).Replace("'", "''");
                string tempStr = pkType == typeof(string) ? string.Format("='{0}'", safeId) : string.Format("={0}", safeId);
                sb.AppendLine(string.Format(@"{8}SELECT {6} {5} AS FRefItemID,'{0}' AS FOBJECTTYPEID,T3.FNAME FROM {1} T1 
LEFT JOIN T_META_OBJECTTYPE_L T3 ON '{0}'=T3.FID WHERE T3.FLOCALEID={3} AND T1.{2} {4} {7}{9}",
                item.FOBJECTTYPEID, item.FTABLENAME, item.FFIELDNAME, ctx.UserLocale.LCID, tempStr, pkType == typeof(string) ? "'" + safeId + "'" : safeId,
                skipNum == 1 ? "Top 1" : "",
                skipNum == 3 ? "AND ROWNUM <= 1" : skipNum == 2 ? "limit 1" : "",
                skipNum == 2 ? "(" : "", skipNum == 2 ? ")" : ""));
                isFirst = false;
                onceLoadNum += 1;
            }
            if (sb.Length > 0)
            {
                listSql.Add(sb.ToString());
            }
            var resultNum = 0;
            var isBreak = false;//控制一下多层嵌套的循环
            foreach (string colsql in listSql)
            {
                if (isBreak)
                {
                    break;
                }
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, colsql))
                {
                    while (reader.Read())
                    {
                        list.Add(new BaseDataRefResult
                        {
                            FormId = DBReaderUtils.GetString(reader, "FOBJECTTYPEID"),
                            FormName = DBReaderUtils.GetString(reader, "FNAME"),
                            Id = DBReaderUtils.GetValue<object>(reader, 0),
                        });
                        // With resultCount 3, reading stops right after the third row is added,
                        // and isBreak keeps the remaining statements from running. Rows are
                        // counted across all statements, not per statement.
                        if (resultCount > 0)
                        {
                            resultNum += 1;
                            if (resultNum == resultCount)
                            {
                                isBreak = true;
                                break;
                            }
                        }
                    }
                    reader.Close();
                }
            }
            return list;
        }

        /// <summary>
        /// Batch form of the lookup for many ids, without the per-branch row limit of the other
        /// overloads. Empty ids return an empty list before any table is created. The distinct ids
        /// are bulk-inserted into a session temp table created inside a SessionScope. Each branch
        /// inner-joins that table on the referencing field, so column 0 holds the matching field
        /// value rather than a literal.
        /// </summary>
        public List<BaseDataRefResult> GetExitsDataRefResults<T>(Context ctx, string baseDataFromId, List<BaseDataRefItem> datas, IEnumerable<T> ids, Type pkType)
        {
            List<BaseDataRefResult> list = new List<BaseDataRefResult>();
            if (ListUtils.IsEmpty(ids))
            {
                return list;
            }
            ids = ids.Distinct();

            bool isFirst = true;
            StringBuilder sb = new StringBuilder(); //把查询包含进行拆分
            List<string> listSql = new List<string>(); //把查询包含进行拆分

            var dictInt = 2;

            using (new SessionScope())
            {
                //先创建ID临时表
                //这个方法要按32的长度建临时表又不知道长度，会报错，最好用int或long
                var isIntPK = pkType == typeof(int);
                string typeStr = isIntPK ? "(FID INT)" : "(FID varchar(36))";
                string tableName = DBUtils.CreateSessionTemplateTable(ctx, isIntPK ? "TM_MFG_FID" : "TM_MFG_FSTRID", typeStr);
                DataTable dt = new DataTable(tableName);
                DataColumn dc = new DataColumn("FID", isIntPK ? typeof(long) : typeof(string));
                dt.Columns.Add(dc);
                foreach (var item in ids)
                {
                    DataRow newRow = dt.NewRow();
                    newRow.BeginEdit();
                    newRow["FID"] = item;
                    newRow.EndEdit();
                    dt.Rows.Add(newRow);
                }
                DBUtils.BulkInserts(ctx, dt);
                int onceLoadNum = 1;
                //根据查询条件取出每个业务单据
                foreach (BaseDataRefItem item in datas)
                {
                    if (item.FDEVTYPE == dictInt)
                    {
                        //过滤掉科目类别下的科目
                        if (item.FINHERITPATH.Contains(string.Format(",{0},", baseDataFromId)))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        if (item.FOBJECTTYPEID == baseDataFromId)
                        {
                            continue;
                        }
                    }
                    //写不同表不同SQL减少网络通信
                    if (onceLoadNum == 5)
                    {
                        listSql.Add(sb.ToString());
                        sb.Clear();
                        isFirst = true;
                        onceLoadNum = 1;
                    }
                    if (!isFirst)
                    {
                        sb.AppendLine(" UNION ALL ");
                    }
                    else
                    {
                        sb.AppendLine("/*dialect*/ ");
                    }

                    // DISTINCT makes each branch return a referenced id once. The same id can
                    // still appear several times through UNION ALL, once per referencing table and
                    // field.
                    sb.AppendLine(string.Format(@"SELECT DISTINCT T1.{2} AS FRefItemID,'{0}' AS FOBJECTTYPEID,T3.FNAME FROM {1} T1 
LEFT JOIN T_META_OBJECTTYPE_L T3 ON '{0}'=T3.FID INNER JOIN {4} TMP ON TMP.FID=T1.{2} WHERE T3.FLOCALEID={3} ",
                    item.FOBJECTTYPEID, item.FTABLENAME, item.FFIELDNAME, ctx.UserLocale.LCID, tableName));
                    isFirst = false;
                    onceLoadNum += 1;
                }
                if (sb.Length > 0)
                {
                    listSql.Add(sb.ToString());
                }
                foreach (string colsql in listSql)
                {
                    using (IDataReader reader = DBUtils.ExecuteReader(ctx, colsql))
                    {
                        while (reader.Read())
                        {
                            list.Add(new BaseDataRefResult
                            {
                                FormId = DBReaderUtils.GetValue<string>(reader, "FOBJECTTYPEID"),
                                FormName = DBReaderUtils.GetValue<string>(reader, "FNAME"),
                                Id = DBReaderUtils.GetValue<object>(reader, 0),
                            });
                        }
                        reader.Close();
                    }
                }
                //删除临时表
                DBUtils.DropSessionTemplateTable(ctx,tableName);
            }
            return list;
        }

        /// <summary>
        /// 获取分录传递关系数据集合（是已完成汇报使用）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entryIds">分录ID集合</param>
        /// <param name="tableName">月末结转汇报表表名</param>
        /// <param name="tableNameB">完工汇报表表名</param>
        /// <returns></returns>
        public DynamicObjectCollection GetEntryIsForTansfer(Context ctx, List<long> entryIds, string tableName, string tableNameB)
        {
            // Returns null, not an empty collection, when there are no entry ids or tableName is
            // blank; tableNameB is not checked. The distinct ids go to fn_StrSplit as one
            // int-table parameter. Only rows of tableName whose FSRCBIZBILLTYPE is
            // PRD_MonEndTransfer come back, each with its source entry id and the FPPBOMENTRYID
            // from tableNameB joined on FENTRYID.
            if (entryIds.Count == 0 || string.IsNullOrWhiteSpace(tableName))
            {
                return null;
            }
            StringBuilder str = new StringBuilder();
            str.AppendFormat(@"select B.FSRCBIZENTRYID,A.FPPBOMENTRYID FROM {0} B INNER JOIN  {1} A ON A.FENTRYID=B.FENTRYID INNER JOIN TABLE(fn_StrSplit(@ENTRYIDS, ',',1)) T2 ON T2.FID= B.FENTRYID WHERE B.FSRCBIZBILLTYPE='PRD_MonEndTransfer' ", tableName, tableNameB);
            var dbparam = new List<SqlParam>();
            dbparam.Add(new SqlParam("@ENTRYIDS", KDDbType.udt_inttable, entryIds.Distinct().ToArray()));
            return AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, str.ToString(), dbparam.ToArray());
        }
        
        /// <summary>
        /// 启动网控的接口方法，让外部应用能够直接调用启动网控的方法
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="businessInfo">业务实体信息</param>
        /// <param name="lstBillIdNum">key：单据ID，value:单据编号</param>
        /// <returns></returns>
        public List<NetworkCtrlResult> DoStartNetworkCtrl(Context ctx, BusinessInfo businessInfo, Dictionary<object, string> lstBillIdNum)
        {
            // An empty dictionary returns null without calling the service. Only the first control
            // object found is passed to BatchBeginNetCtrl; when none is enabled, the parameter
            // list is empty and FirstOrDefault gives null.
            if (ListUtils.IsEmpty(lstBillIdNum))
            {
                return null;
            }
            IEnumerable<NetworkCtrlObject> lstNetworkCtrlObject = null;
            //构造查询参数
            List<NetWorkRunTimeParam> lstNetworkCtrlParam = this.BuildNetworkCtrlInfo(ctx, businessInfo, lstBillIdNum, out lstNetworkCtrlObject);
            //批量启动网控操作
            return AppServiceContext.NetworkCtrlService.BatchBeginNetCtrl(ctx, lstNetworkCtrlObject.FirstOrDefault(), lstNetworkCtrlParam, true);
        }

        /// <summary>
        /// Finds control objects registered on the form's Edit operation with ftype 6 and FStart
        /// '1', and builds one runtime parameter per bill. The out list is assigned before the
        /// empty check, so callers get the queried list even when no parameters are built.
        /// OperationDesc joins form name, bill number and operation name with hyphens, dropping a
        /// blank number. Form Order, number MO001 and operation Edit give Order-MO001-Edit, or
        /// Order-Edit when the number is blank.
        /// </summary>
        private List<NetWorkRunTimeParam> BuildNetworkCtrlInfo(Context ctx, BusinessInfo businessInfo, Dictionary<object, string> lstBillIdNum, out IEnumerable<NetworkCtrlObject> lstNetworkCtrlObject)
        {
            List<NetWorkRunTimeParam> lstNetworkCtrlParam = new List<NetWorkRunTimeParam>();
            Form form = businessInfo.GetForm();
            FormOperation operation = form.GetOperation("Edit");
            string strWhere = string.Format(" FMetaObjectID = '{0}' and FoperationID = '{1}'  and ftype={2}  and FStart = '1'  ", form.Id, operation.Id, 6);
            lstNetworkCtrlObject = AppServiceContext.NetworkCtrlService.GetNetCtrlList(ctx, strWhere);
            if (ListUtils.IsEmpty(lstNetworkCtrlObject))
            {
                return lstNetworkCtrlParam;
            }
            //构造查询参数
            NetWorkRunTimeParam netCtrlParam;
            foreach (KeyValuePair<object, string> pair in lstBillIdNum)
            {
                netCtrlParam = new NetWorkRunTimeParam();
                netCtrlParam.BillName = form.Name;
                netCtrlParam.InterID = pair.Key.ToString();
                netCtrlParam.OperationName = operation.OperationName;
                netCtrlParam.OperationDesc = string.IsNullOrWhiteSpace(pair.Value) ? string.Join("-", form.Name, operation.OperationName) : string.Join("-", form.Name, pair.Value, operation.OperationName);
                lstNetworkCtrlParam.Add(netCtrlParam);
            }
            return lstNetworkCtrlParam;
        }

        /// <summary>
        /// Same as DoStartNetworkCtrl, but uses the operation the caller passes instead of the
        /// form's Edit operation; that is the only difference between BuildNetworkCtrlInfoAll and
        /// BuildNetworkCtrlInfo.
        /// </summary>
        public List<NetworkCtrlResult> DoStartNetworkCtrlAll(Context ctx, BusinessInfo businessInfo, FormOperation operation, Dictionary<object, string> lstBillIdNum)
        {
            if (ListUtils.IsEmpty(lstBillIdNum))
            {
                return null;
            }
            IEnumerable<NetworkCtrlObject> lstNetworkCtrlObject = null;
            //构造查询参数
            List<NetWorkRunTimeParam> lstNetworkCtrlParam = this.BuildNetworkCtrlInfoAll(ctx, businessInfo, operation, lstBillIdNum, out lstNetworkCtrlObject);
            //批量启动网控操作
            return AppServiceContext.NetworkCtrlService.BatchBeginNetCtrl(ctx, lstNetworkCtrlObject.FirstOrDefault(), lstNetworkCtrlParam, true);
        }
        private List<NetWorkRunTimeParam> BuildNetworkCtrlInfoAll(Context ctx, BusinessInfo businessInfo, FormOperation operation, Dictionary<object, string> lstBillIdNum, out IEnumerable<NetworkCtrlObject> lstNetworkCtrlObject)
        {
            List<NetWorkRunTimeParam> lstNetworkCtrlParam = new List<NetWorkRunTimeParam>();
            Form form = businessInfo.GetForm();
            string strWhere = string.Format(" FMetaObjectID = '{0}' and FoperationID = '{1}'  and ftype={2}  and FStart = '1'  ", form.Id, operation.Id, 6);
            lstNetworkCtrlObject = AppServiceContext.NetworkCtrlService.GetNetCtrlList(ctx, strWhere);
            if (ListUtils.IsEmpty(lstNetworkCtrlObject))
            {
                return lstNetworkCtrlParam;
            }
            //构造查询参数
            NetWorkRunTimeParam netCtrlParam;
            foreach (KeyValuePair<object, string> pair in lstBillIdNum)
            {
                netCtrlParam = new NetWorkRunTimeParam();
                netCtrlParam.BillName = form.Name;
                netCtrlParam.InterID = pair.Key.ToString();
                netCtrlParam.OperationName = operation.OperationName;
                netCtrlParam.OperationDesc = string.IsNullOrWhiteSpace(pair.Value) ? string.Join("-", form.Name, operation.OperationName) : string.Join("-", form.Name, pair.Value, operation.OperationName);
                lstNetworkCtrlParam.Add(netCtrlParam);
            }
            return lstNetworkCtrlParam;
        }

        /// <summary>
        /// 提交网控记录
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="results"></param>
        public void DoCommitNetworkCtrl(Context ctx, List<NetworkCtrlResult> results)
        {
            // Commits NetworkCtrlResult items, the type the start methods return, in one batch;
            // null or empty input does nothing.
            if (results == null || ListUtils.IsEmpty(results))  return;

            AppServiceContext.NetworkCtrlService.BatchCommitNetCtrl(ctx, results);
        }

        public List<string> GetNetworkCtrl(Context ctx, List<string> billIds, string netCtrlId)
        {
            // Passes the bill ids and control id unchanged to the platform NWC service.
            return AppServiceContext.NWCService.GetNetworkCtrl(ctx, billIds, netCtrlId);
        }

        #region 技术文档批量下载

        /// <summary>
        /// A new token enters status4Download as false, meaning its download has not finished. An
        /// empty token is never registered.
        /// </summary>
        private void AddDownloadStatusDic(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return;
            }
            status4Download.Add(token, false);//增加下载进度管理的Dic
        }
        private void ChangeDownloadStatusDic(string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return;
            }
            // Marks the token's download as finished.
            status4Download[token] = true;// 改变下载状态
        }


        /// <summary>
        /// An empty token reports true at once, so the caller does not wait on a download that was
        /// never tracked. A token with no entry, because it was removed or never registered,
        /// reports false.
        /// </summary>
        public bool GetDownloadStatus(Context ctx, string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return true;//直接报错提示，不去等待
            }
            bool status = false;
            if (status4Download.TryGetValue(token, out status))
            {
                return status;
            }
            return false;
        }
        public void RemoveDownloadStatusDic(Context ctx, string token)
        {
            if (string.IsNullOrEmpty(token))
            {
                return;
            }
            // After removal, GetDownloadStatus for this token returns false.
            status4Download.Remove(token);
        }

        public void ExecuteTempFile(Context ctx, List<string> attID, bool downLoad = true, string token = "")
        {
            // Builds the target folder from the web application's physical path plus the platform
            // temp folder name. This needs HttpContext.Current, which exists only on a thread
            // serving an HTTP request.
            var path = HttpContext.Current.Request.PhysicalApplicationPath + TempfileUtils.GetTempfilePathName();
            DoExecuteTempFile(ctx, attID, path, downLoad, token);
        }

        public void ExecuteTempFile(Context ctx, List<string> attID, string subPath, bool downLoad = true, string token = "")
        {
            // subPath is placed under the temp folder through CombineTempSubPath, which throws if
            // it leads outside that folder.
            var path = CombineTempSubPath(HttpContext.Current.Request.PhysicalApplicationPath + TempfileUtils.GetTempfilePathName(), subPath);
            DoExecuteTempFile(ctx, attID, path, downLoad, token);
        }
        public void ExecuteTempFileByFileId(Context ctx, string fileId, string subPath, bool downLoad = true, string token = "")
        {
            var path = CombineTempSubPath(HttpContext.Current.Request.PhysicalApplicationPath + TempfileUtils.GetTempfilePathName(), subPath);
            DoExecuteTempFileByFileId(ctx, fileId, path, downLoad, token);
        }

        /// <summary>
        /// Joins basePath and subPath with a backslash and checks that the result stays inside
        /// basePath. Both paths are resolved with GetFullPath and given exactly one trailing
        /// separator before a case-insensitive prefix test, so a sibling folder temp2 does not
        /// count as inside temp. For base C:\site\temp, subPath docs\a resolves to
        /// C:\site\temp\docs\a\ and is accepted, while ..\web resolves to C:\site\web\ and throws
        /// ArgumentException. The unresolved joined string is returned.
        /// </summary>
        private static string CombineTempSubPath(string basePath, string subPath)
        {
            string path = basePath + "\\" + subPath;
            string root = System.IO.Path.GetFullPath(basePath).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            string full = System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar) + System.IO.Path.DirectorySeparatorChar;
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("subPath");
            }
            return path;
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="attID"></param>
        /// <param name="path"></param>
        /// <param name="downLoad"></param>
        /// <param name="token"></param>
        private void DoExecuteTempFile(Context ctx, List<string> attID, string path, bool downLoad = true, string token = "")
        {
            // Loads the attachment records for the given ids through the BOS_Attachment metadata.
            // If none load, a localized not-found exception is thrown and no token is registered.
            FormMetadata fm = AppServiceContext.MetadataService.Load(ctx, "BOS_Attachment") as FormMetadata;
            DynamicObject[] entityCol = AppServiceContext.ViewService.Load(ctx, attID.ToArray(), fm.BusinessInfo.GetDynamicObjectType());
            if (entityCol != null && entityCol.Count() > 0)
            {
                try
                {
                    // Interlocked.Exchange sets inTimer to 1 and returns the old value, so a
                    // thread starts only if no other call held the flag at that moment; otherwise
                    // the method returns without registering the token or starting a download. Any
                    // exception while starting is rethrown as the localized download-error
                    // message. The finally block clears the flag once the thread has started, and
                    // the method returns without waiting. DownloadFile receives the records, path,
                    // context, download flag and token as one tuple.
                    if (Interlocked.Exchange(ref inTimer, 1) == 0)
                    {
                        AddDownloadStatusDic(token);//增加下载进度管理的Dic
                        System.Threading.Thread thread = new Thread(new ParameterizedThreadStart(DownloadFile));
                        thread.Start(new Tuple<DynamicObject[], string, Context, bool, string>(entityCol, path, ctx, downLoad, token));
                    }
                }
                catch
                {
                    //把异常抛到页面
                    throw new Exception(ResManager.LoadKDString("技术文档下载出错", "015064000039166", SubSystemType.MFG));
                }
                finally
                {
                    Interlocked.Exchange(ref inTimer, 0);
                }
            }
            else
            {
                throw new Exception(ResManager.LoadKDString("没有找到相应的技术文档", "015064000039167", SubSystemType.MFG));
            }
        }
        private void DoExecuteTempFileByFileId(Context ctx, string fileId, string path, bool downLoad = true, string token = "")
        {
            // Reads the file-server record for one file id through a bound parameter. Its columns
            // are aliased to Id, FileId, AttachmentName and a null Attachment, so DownloadFile
            // gets rows with those property names in place of attachment objects.
            string sql = @"
            SELECT FFileId Id,FFileId FileId,FFileName AttachmentName,null Attachment
            FROM T_BAS_FILESERVERFILEINFO 
            WHERE FFileId=@FFileId 
            ";
            var dbparam = new List<SqlParam>();
            dbparam.Add(new SqlParam("@FFileId", KDDbType.String, fileId));
            var dyEntity = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, sql, dbparam.ToArray()).ToArray();
            if (dyEntity != null && dyEntity.Count() > 0)
            {
                try
                {
                    // Uses the same single-flag start as DoExecuteTempFile: the thread starts only
                    // if inTimer was 0, and the flag is cleared in finally once the thread has
                    // started.
                    if (Interlocked.Exchange(ref inTimer, 1) == 0)
                    {
                        AddDownloadStatusDic(token);//增加下载进度管理的Dic
                        System.Threading.Thread thread = new Thread(new ParameterizedThreadStart(DownloadFile));
                        thread.Start(new Tuple<DynamicObject[], string, Context, bool, string>(dyEntity, path, ctx, downLoad, token));
                    }
                }
                catch (Exception)
                {                    
                    //把异常抛到页面
                    throw new Exception(ResManager.LoadKDString("技术文档下载出错", "015064000039166", SubSystemType.MFG));
                }
                finally
                {
                    Interlocked.Exchange(ref inTimer, 0);
                }
            }
            else
            {
                throw new Exception(ResManager.LoadKDString("没有找到相应的技术文档", "015064000039167", SubSystemType.MFG));
            }
        }
        #endregion


    }
}
