/*
 * Keeps a temporary working copy of one cycle-count bill's entry rows, so the rows can be paged,
 * edited, validated and searched before they are written back to T_STK_CYCLECOUNTTABLEITEM.
 * CreatePgTabel copies the bill's entries into a new temporary table and returns its name, and
 * every other public method takes that name. Each working row has an FTempID and an FFlag marking
 * what is pending: 0 means unchanged, 1 insert, 2 delete and 3 update. SavePageData records one
 * page of edits in the temporary table, and ConvertDataFormTmpTable later replays the flagged rows
 * against the real entry table. ValidateEntity, ValidatePlanDate and SreachFun run checks and
 * searches over the data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.App;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.SCM.Contracts;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Core
{
    public class CycleCountTablePageService : ICycleCountTablePageService
    {
        /// <summary>
        /// 生成临时表
        /// 返回临时表表名
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="billID"></param>
        /// <returns></returns>
        public string CreatePgTabel(Context ctx, long billID, List<Field> fieldList)
        {
            // The platform supplies the temporary table name, and callers must pass it back to
            // every later method of this class.
            IDBService serve = ServiceHelper.GetService<IDBService>();
            string pgTableName = serve.CreateTemporaryTableName(ctx);

            // Only fields with a non-blank FieldName are copied; they are joined into the {2} slot
            // of the SELECT INTO below.
            List<string> innerFileds = new List<string>();
            foreach (Field field in fieldList)
            {
                if (!StringUtils.IsEmpty(field.FieldName.Trim()))
                {
                    innerFileds.Add(field.FieldName);
                }
            }
            string sqlInnerFileds = string.Join(",", innerFileds);
            // SELECT INTO creates the temporary table and fills it in one statement. FTempID
            // numbers rows 1..n by FSEQ, and every row starts with FFlag 0.
            string sql = string.Format(@"
                                        SELECT ROW_NUMBER() OVER(ORDER BY FSEQ) AS  FTempID,
                                        FEntryId,
                                        FSEQ,
                                        FId,
                                        {2},
                                        0 AS FFlag
                                        INTO {0}
                                        FROM T_STK_CYCLECOUNTTABLEITEM
                                        WHERE FID={1}
                                        ", pgTableName, billID, sqlInnerFileds);
            DBUtils.Execute(ctx, sql);
            return pgTableName;
        }

        /// <summary>
        /// Returns one page of working rows and writes the clamped page number and the total page
        /// count back through the ref parameters; returns null when the temporary table is empty.
        /// </summary>
        public DynamicObjectCollection GetDGetMaterialByPage(Context ctx, string tbName, long billID,int pageSize, ref int currentPage, ref int pageCount)
        {
            //获取数据量
            int dataCount = 0;
            int beginIndex = 0;
            int endIndex = 0;
            // The count includes rows flagged 2, so pending deletions still count toward the page
            // total.
            var sql = string.Format(@"
                                            SELECT COUNT(1) AS FCOUNT 
                                            FROM {0} ", tbName);
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sql))
            {
                if (dataReader.Read())
                {
                    dataCount = DBReaderUtils.GetValue<int>(dataReader, "FCOUNT");
                }
            }
            if (dataCount < 1)
            {
                return null;
            }
            // CalculatePage turns the count into an inclusive row-number window [beginIndex,
            // endIndex] for the query below.
            CalculatePage(ref pageSize, ref currentPage, ref pageCount, dataCount, ref beginIndex, ref endIndex);

            // Rows are numbered by FSEQ before rows flagged 2 are removed. A page can therefore
            // return fewer than pageSize rows when it contains pending deletions.
            sql = $@"
                                SELECT * FROM(
                                SELECT ROW_NUMBER() OVER(ORDER BY FSEQ) AS FRowNum ,
                                FTempID,
                                FEntryId,
                                FSEQ,
                                FId,
                                FMaterialId,
                                FStockId,
                                FStockLocId,
                                FPlanDate,
                                FNote,
                                FFlag
                                FROM {tbName}
                                ) T
                                WHERE FFlag<>2 AND FRowNum BETWEEN {beginIndex} AND {endIndex} ";
            return DBUtils.ExecuteDynamicObject(ctx, sql);
        }

        /// <summary>
        /// 计算分页大小
        /// </summary>
        static private void CalculatePage(ref int pageSize, ref int currentPage, ref int pageCount, int dataCount, ref int beginIndex, ref int endIndex)
        {
            // A page size of 0 falls back to 200 rows.
            if (pageSize == 0)
            {
                pageSize = 200;
            }
            // Rounds up, so a partial last page still counts. For example, 450 rows at 200 per
            // page gives ceil(2.25) = 3 pages.
            pageCount = Convert.ToInt32(Math.Ceiling((double)(dataCount * 1.0) / pageSize));

            // currentPage is clamped into 1..pageCount. Because dataCount is at least 1 here,
            // pageCount is at least 1.
            if (currentPage < 1)
            {
                currentPage = 1;
            }

            if (currentPage > pageCount)
            {
                currentPage = pageCount;
            }

            // When all rows fit on one page, the window is the whole table whatever page was asked
            // for. For example, 150 rows at 200 per page gives 1..150.
            if (dataCount <= pageSize)
            {
                beginIndex = 1;
                endIndex = dataCount;
                return;
            }
            else {
                // Continuing the 450-row example, page 3 gives endIndex 600 and beginIndex 401.
                // BETWEEN 401 AND 600 then returns the remaining 50 rows.
                endIndex = currentPage * pageSize;
                beginIndex = endIndex - pageSize + 1;
            }
        }

        /// <summary>
        /// 保存当前页的数据到表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tbName"></param>
        /// <param name="objList"></param>
        public void SavePageData(Context ctx, string tbName,long billId, List<DynamicObject> objList)
        {
            List<SqlObject> sos = new List<SqlObject>();
            List<SqlParam> param = new List<SqlParam>();
            string sql = string.Empty;
            foreach (DynamicObject obj in objList)
            {
                if (obj["Flag"] == null || string.IsNullOrWhiteSpace(obj["Flag"].ToString()))
                {
                    continue;
                }
                // SplitSqlString replaces param with a fresh list on every call, so each SqlObject
                // keeps its own parameters instead of sharing one list.
                sql=SplitSqlString(ctx, tbName, billId, ref param, obj);
                // An empty string means the row needs no statement, which happens for a row that
                // was added and then deleted before it was ever saved.
                if (!string.IsNullOrWhiteSpace(sql))
                {
                    sos.Add(new SqlObject(sql, param));
                }
            }
            DBUtils.ExecuteBatch(ctx, sos);
        }

        /// <summary>
        /// Picks the statement for one edited grid row using its TempID, Flag and Id (the entry
        /// id). The statement's parameters are returned through param.
        /// </summary>
        private string SplitSqlString(Context ctx, string tableName, long billID, ref List<SqlParam> param, DynamicObject obj)
        {
            string sql = string.Empty;
            param = new List<SqlParam>();
            int tmpId = Convert.ToInt32(obj["TempID"]);
            int flag = Convert.ToInt32(obj["Flag"]);
            long entryId = Convert.ToInt64(obj["Id"]);
            // TempID 0 means the row exists only in the grid and has no row in the temporary table
            // yet.
            if (tmpId == 0)
            {
                // A row that is new and already deleted never reached the temporary table, so
                // there is nothing to write.
                if (flag == 2) return sql;
                param.Add(new SqlParam("@FEntryId", KDDbType.Int64, 0));
                param.Add(new SqlParam("@FSEQ", KDDbType.Int32, obj["Seq"]));
                param.Add(new SqlParam("@FId", KDDbType.Int64, billID));
                param.Add(new SqlParam("@FMATERIALID", KDDbType.Int64, obj["MaterialID_Id"]));
                param.Add(new SqlParam("@FStockId", KDDbType.Int64, obj["StockId_Id"]));
                param.Add(new SqlParam("@FStockLocId", KDDbType.Int64, obj["StockLocId_Id"]));
                param.Add(new SqlParam("@FPlanDate", KDDbType.Date, obj["PlanDate"]));
                param.Add(new SqlParam("@FNote", KDDbType.String, (obj["Note"] == null) ? "" : obj["Note"].ToString()));
                // The new working row gets the next FTempID (MAX + 1, or 1 on an empty table), an
                // FEntryId of 0 and FFlag 1. The row's own flag value is not used here.
                sql = string.Format(@"
                                            INSERT INTO {0} (
                                            FTempID,FEntryId,FSEQ,FId,FMaterialId,FStockId,FStockLocId,FPlanDate,FNote,FFlag
                                            )
                                            SELECT ISNULL(MAX(FTempID),0)+1,
                                            @FEntryId,@FSEQ,@FId,@FMATERIALID,@FStockId,@FStockLocId,@FPlanDate,@FNote,1
                                            FROM {0}
                                           ", tableName);
                return sql;
            }
            // The row has a working copy but no real entry id, so it was never saved to the entry
            // table. Deleting the working copy is enough, and ConvertDataFormTmpTable will then
            // never see it.
            if (flag == 2 && entryId == 0)
            {
                param.Add(new SqlParam("@TMPID", KDDbType.Int32, tmpId));
                sql = string.Format(@"DELETE {0} WHERE FTempID=@TMPID", tableName);
                return sql;
            }
            // Every other case overwrites the working row, flag included. The same UPDATE records
            // an edit to an existing entry or marks such an entry for deletion with flag 2.
            param.Add(new SqlParam("@FEntryId", KDDbType.Int64, entryId));
            param.Add(new SqlParam("@FSEQ", KDDbType.Int32, obj["Seq"]));
            param.Add(new SqlParam("@FMATERIALID", KDDbType.Int64, obj["MaterialID_Id"]));
            param.Add(new SqlParam("@FStockId", KDDbType.Int64, obj["StockId_Id"]));
            param.Add(new SqlParam("@FStockLocId", KDDbType.Int64, obj["StockLocId_Id"]));
            param.Add(new SqlParam("@FPlanDate", KDDbType.Date, obj["PlanDate"]));
            param.Add(new SqlParam("@FNote", KDDbType.String, (obj["Note"] == null) ? "" : obj["Note"].ToString()));
            param.Add(new SqlParam("@FFlag", KDDbType.Int32, flag));
            param.Add(new SqlParam("@TMPID", KDDbType.Int32, tmpId));
            sql = string.Format(@"UPDATE {0} 
                                                SET 
                                                FEntryId=@FEntryId,
                                                FSEQ=@FSEQ,
                                                FMATERIALID=@FMATERIALID,
                                                FStockId=@FStockId,
                                                FStockLocId=@FStockLocId,
                                                FPlanDate=@FPlanDate,
                                                FNote=@FNote,
                                                FFlag=@FFlag
                                                WHERE FTempID=@TMPID", tableName);
            return sql; 
        }

        /// <summary>
        /// 将临时表的数据更新到盘点表中
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tbName"></param>
        public void ConvertDataFormTmpTable(Context ctx, string tbName, long billID)
        {
            List<SqlObject> sos = new List<SqlObject>();
            List<SqlParam> param = new List<SqlParam>();
            string sql = string.Format(@"
                                        SELECT FEntryId,FSEQ,FId,FMaterialId,FStockId,FStockLocId,FPlanDate,FNote,FFlag
                                        FROM {0}
                                        WHERE FID= @BillId
                                        ", tbName);
            SqlParam pm_billId = new SqlParam("@BillId", KDDbType.Int64, billID);
            DynamicObjectCollection dyObjs = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, pm_billId);
            long tmpId = 0;
            int flag = 0;
            //获取实际需要插入的数据量
            sql = string.Format(@"SELECT COUNT(1) FROM {0} WHERE FFlag=1 AND FEntryId=0", tbName);
            int insertCount = DBUtils.ExecuteScalar<int>(ctx, sql, 0);
            IDBService serve = ServiceHelper.GetService<IDBService>();
            List<long> nextIds=new List<long>(); 
            if (insertCount > 0)
            {
                // Reserves exactly insertCount ids from the entry table's sequence. The ids are
                // handed out from the end of the list as insertCount counts down.
                nextIds = serve.GetSequenceInt64(ctx, "T_STK_CYCLECOUNTTABLEITEM", insertCount).ToList(); 
            }

            // The in-memory DataTable collects all inserts so they can be written in one
            // BulkInserts call instead of row-by-row statements.
            DataTable dt = GetItemTable(ctx);    
            foreach (DynamicObject dyObj in dyObjs)
            {
                // Despite its name, tmpId holds the row's FEntryId here, not its FTempID.
                tmpId = Convert.ToInt64(dyObj["FEntryId"]);
                flag = Convert.ToInt32(dyObj["FFlag"]);
                param = new List<SqlParam>();
                switch (flag)
                {
                    case 1:
                        // Rows flagged 1 that already have an entry id are skipped. The
                        // insertCount guard keeps the nextIds index from going below 0.
                        if (tmpId == 0 && insertCount > 0)
                        {
                            DataRow dr=dt.NewRow();
                            dr.BeginEdit();
                            // Pre-decrement uses the last id first. With 3 inserts, the rows
                            // receive nextIds[2], nextIds[1] and nextIds[0] in turn.
                            dr["FENTRYID"] = nextIds[--insertCount];
                            dr["FSEQ"] = Convert.ToInt32(dyObj["FSEQ"]);
                            dr["FID"] = billID;
                            dr["FMATERIALID"] = Convert.ToInt64(dyObj["FMaterialId"]);
                            dr["FSTOCKID"] = Convert.ToInt64(dyObj["FStockId"]);
                            dr["FSTOCKLOCID"] = Convert.ToInt64(dyObj["FStockLocId"]);
                            // A blank plan date or note is left unset, so the column falls back to
                            // DBNull, which both columns allow.
                            if (dyObj["FPlanDate"] != null && (!string.IsNullOrWhiteSpace(dyObj["FPlanDate"].ToString())))
                            {
                                dr["FPLANDATE"] = DateTime.Parse(dyObj["FPlanDate"].ToString());
                            }
                            if (dyObj["FNOTE"] != null && (!string.IsNullOrWhiteSpace(dyObj["FNOTE"].ToString())))
                            {
                                dr["FNOTE"] = dyObj["FNOTE"].ToString();
                            }
                            dr.EndEdit();
                            dt.Rows.Add(dr);
                        }
                        break;
                    case 2:
                        // Deletes target the real entry by its FEntryId. Working rows with
                        // FEntryId 0 never carry flag 2 here, because SplitSqlString removes them
                        // from the temporary table.
                        param.Add(new SqlParam("@FEntryId", KDDbType.Int64, tmpId));
                        sql = @"DELETE T_STK_CYCLECOUNTTABLEITEM
                                WHERE FEntryId=@FEntryId";
                        sos.Add(new SqlObject(sql, param));
                        break;
                    case 3:
                        param.Add(new SqlParam("@FSEQ", KDDbType.Int32, dyObj["FSEQ"]));
                        param.Add(new SqlParam("@FId", KDDbType.Int64, billID));
                        param.Add(new SqlParam("@FMaterialId", KDDbType.Int64, dyObj["FMaterialId"]));
                        param.Add(new SqlParam("@FStockId", KDDbType.Int64, dyObj["FStockId"]));
                        param.Add(new SqlParam("@FStockLocId", KDDbType.Int64, dyObj["FStockLocId"]));
                        param.Add(new SqlParam("@FPlanDate", KDDbType.Date, dyObj["FPlanDate"]));
                        param.Add(new SqlParam("@FNote", KDDbType.String, dyObj["FNote"].ToString()));
                        param.Add(new SqlParam("@FEntryId", KDDbType.Int64, dyObj["FEntryId"]));
                        sql = @"UPDATE T_STK_CYCLECOUNTTABLEITEM
                              SET FSEQ=@FSEQ,
                                  FId=@FId,
                                  FMaterialId=@FMaterialId,
                                  FStockId=@FStockId,
                                  FStockLocId=@FStockLocId,
                                  FPlanDate=@FPlanDate,
                                  FNote=@FNote
                              WHERE FEntryId=@FEntryId
                            ";
                        sos.Add(new SqlObject(sql, param));
                        break;
                }
            }
            // Inserts run before the batched deletes and updates. Neither touches the newly
            // reserved ids, so this order does not affect which rows are changed.
            if (dt.Rows.Count > 0)
            {
                DBUtils.BulkInserts(ctx, dt);
            }
            DBUtils.ExecuteBatch(ctx, sos);
        }

        /// <summary>
        /// 获取盘点单分录表结构
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DataTable GetItemTable(Context ctx)
        {
            DataTable dt = new DataTable("T_STK_CYCLECOUNTTABLEITEM");
            
            // The NOT NULL id and foreign-key columns default to 0, so a row can never carry a
            // null in them.
            DataColumn dc = new DataColumn("FENTRYID");
            dc.AllowDBNull = false;
            dc.DataType = typeof(long);
            dc.DefaultValue = 0;
            dt.Columns.Add(dc);

            dc = new DataColumn("FSEQ");
            dc.AllowDBNull = true;
            dc.DataType = typeof(int);
            dt.Columns.Add(dc);

            dc = new DataColumn("FID");
            dc.AllowDBNull = false;
            dc.DataType = typeof(long);
            dc.DefaultValue = 0;
            dt.Columns.Add(dc);

            dc = new DataColumn("FMATERIALID");
            dc.AllowDBNull = false;
            dc.DataType = typeof(long);
            dc.DefaultValue = 0;
            dt.Columns.Add(dc);

            dc = new DataColumn("FSTOCKID");
            dc.AllowDBNull = false;
            dc.DataType = typeof(long);
            dc.DefaultValue = 0;
            dt.Columns.Add(dc);

            dc = new DataColumn("FSTOCKLOCID");
            dc.AllowDBNull = false;
            dc.DataType = typeof(long);
            dc.DefaultValue = 0;
            dt.Columns.Add(dc);

            dc = new DataColumn("FNOTE");
            dc.AllowDBNull = true;
            dc.DataType = typeof(string);
            // MaxLength makes the DataTable reject notes longer than 255 characters when they are
            // assigned.
            dc.MaxLength = 255;
            dt.Columns.Add(dc);

            dc = new DataColumn("FPLANDATE");
            dc.AllowDBNull = true;
            dc.DataType = typeof(DateTime);
            dt.Columns.Add(dc);

            return dt;
        }

        /// <summary>
        /// 判断数据实体规则
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tbName"></param>
        /// <returns></returns>
        public OperateResultCollection ValidateEntity(Context ctx, string tbName)
        {
            OperateResultCollection errorResult = new OperateResultCollection();// 错误信息

            // Row numbers are counted by FSEQ among rows not flagged 2. Because the paging query
            // also counts rows flagged 2, the two numberings can differ.
            string sql = string.Format(@"
                                SELECT FRowNum FROM(
                                SELECT ROW_NUMBER() OVER(ORDER BY FSEQ) AS FRowNum ,
                                FTempID,
                                FEntryId,
                                FSEQ,
                                FId,
                                FMaterialId,
                                FStockId,
                                FStockLocId,
                                FPlanDate,
                                FNote,
                                FFlag
                                FROM {0} WHERE FFlag <> '2'
                                ) T
                                Left JOIN T_BD_STOCK S ON T.FStockId=S.FSTOCKID
                                WHERE T.FStockId=0 OR (S.FIsOpenLocation='1' AND T.FStockLocId=0) ", tbName);
            using (IDataReader datareader = DBUtils.ExecuteReader(ctx, sql))
            {
                while (datareader.Read())
                {
                    errorResult.Add(new OperateResult()
                    {
                        Name = ResManager.LoadKDString("校验错误提示", "004023030002098", SubSystemType.SCM),
                        SuccessStatus = false,
                        Message = string.Format(ResManager.LoadKDString("第{0}行仓库必录或启用仓位管理，仓位必录！", "004023030002101", SubSystemType.SCM), Convert.ToInt32(datareader["FRowNum"]))
                    });
                }
            }
            // T1 finds material+warehouse+location combinations that occur more than once. Joining
            // T2 back on those keys yields the row number of each copy.
            sql = string.Format(@"SELECT T2.FRowNum, T2.FMaterialId, T2.FStockId, T2.FStockLocId FROM 
(SELECT COUNT(1) AS FCNT,FMaterialId, FStockId, FStockLocId FROM {0} WHERE FFlag <> '2'
    GROUP BY FMaterialId, FStockId, FStockLocId HAVING COUNT(1) > 1) T1
INNER JOIN (SELECT ROW_NUMBER() OVER(ORDER BY FSEQ) AS FRowNum,  FMaterialId, FStockId, FStockLocId                                
FROM {0} WHERE FFlag <> '2' ) T2 ON T1.FMaterialId = T2.FMaterialId AND T1.FStockId = T2.FStockId AND T1.FStockLocId = T2.FStockLocId", tbName);
            {
                Dictionary<string, string> errorDic = new Dictionary<string, string>();

                using (IDataReader datareader = DBUtils.ExecuteReader(ctx, sql))
                {
                    while (datareader.Read())
                    {
                        // The key joins the three ids, so each repeated combination collects its
                        // row numbers in errorDic.
                        var key = string.Format("{0}_{1}_{2}", datareader[1].ToString(), datareader[2].ToString(), datareader[3].ToString());
                        var value = "";
                        errorDic.TryGetValue(key, out value);
                        if (value == null)
                        {
                            value = "";
                        }

                        // The value is built with a leading comma, for example ",3" then ",3,7"
                        // for rows 3 and 7.
                        value = string.Format("{0},{1}", value, datareader[0].ToString());
                        errorDic[key] = value;
                    }
                }
                var sqlMessage = ResManager.LoadKDString("第{0}行数据，物料+仓库+仓位重复！", "004001000013555", SubSystemType.SCM);

                foreach (string key in errorDic.Keys)
                {
                    errorResult.Add(new OperateResult()
                    {
                        Name = ResManager.LoadKDString("校验错误提示", "004023030002098", SubSystemType.SCM),
                        SuccessStatus = false,
                        Message = string.Format(sqlMessage, errorDic[key].Substring(1, errorDic[key].Length - 1))
                    });
                }
                return errorResult;
            }

        }

        /// <summary>
        /// 校验计划日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lBillIds"></param>
        /// <returns></returns>
        public OperateResultCollection ValidatePlanDate(Context ctx, List<string> lBillIds)
        {
            OperateResultCollection errorResult = new OperateResultCollection();// 错误信息

            // The ids arrive as a single comma-separated parameter split by fn_StrSplit inside the
            // query. The id count is written into the optimizer hint so the planner knows how many
            // ids to expect.
            var sql = string.Format(@"SELECT DISTINCT FBILLNO FROM T_STK_CYCLECOUNTTABLE  a
                                INNER JOIN (SELECT /*+ cardinality(b {0})*/ FID FROM TABLE(fn_StrSplit(@FID, ',', 1)) b) t ON t.FID = a.FID
                                INNER JOIN T_STK_CYCLECOUNTTABLEITEM b on a.FID = b.FID
                                WHERE b.FPLANDATE IS NULL ", lBillIds.Count());
            SqlParam sp = new SqlParam("@FID", System.Data.DbType.String, lBillIds.ToArray());

            using (IDataReader datareader = DBUtils.ExecuteReader(ctx, sql, sp))
            {
                while (datareader.Read())
                {
                    errorResult.Add(new OperateResult()
                    {
                        Name = ResManager.LoadKDString("校验错误提示", "004001030027130", SubSystemType.SCM),
                        SuccessStatus = false,
                        Message = string.Format(ResManager.LoadKDString("盘点计划编码为：{0}存在计划盘点日期未录入的分录！", "004001030029796", SubSystemType.SCM), datareader["FBILLNO"].ToString())
                    });
                }
            }
            return errorResult;
        }

        /// <summary>
        /// 获取查询结果
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sreachType"></param>
        /// <param name="sreachTxt"></param>
        /// <returns></returns>
        public DynamicObjectCollection SreachFun(Context ctx, string tbName, string sreachType, string sreachTxt)
        {
            string sreachSql = "";
            string innerJoinStr = "";
            List<SqlParam> sreachParams = new List<SqlParam>();
            // Blank search text skips both the joins and the WHERE clause, so every row in the
            // temporary table is returned.
            bool isSreach = !string.IsNullOrWhiteSpace(sreachTxt);
            if (isSreach)
            {
                // The search type is compared case-insensitively. "SMATERIAL" matches material
                // number, name or specification, and "SSTOCK" matches the warehouse name.
                if (sreachType.ToUpperInvariant().Equals("SMATERIAL"))
                {
                    sreachSql = @" WHERE M.FNUMBER LIKE @SreachTxt
                        OR ML.FNAME LIKE @SreachTxt
                        OR ML.FSPECIFICATION LIKE @SreachTxt ";
                }
                else if (sreachType.ToUpperInvariant().Equals("SSTOCK"))
                {
                    sreachSql = " WHERE SL.FNAME LIKE @SreachTxt ";
                }
                if (!string.IsNullOrEmpty(sreachSql))
                {
                    // The text is wrapped in % wildcards, so a match can occur anywhere in the
                    // field. For example, "bolt" becomes "%bolt%".
                    sreachParams.Add(new SqlParam("@SreachTxt", KDDbType.String, "%" + sreachTxt + "%"));
                }
                // The joins are added for any non-blank text, even for an unknown search type with
                // no WHERE. The INNER JOINs then still drop rows whose material has no name record
                // in the user's locale, while the LEFT JOIN on warehouse names keeps rows without
                // one.
                innerJoinStr = string.Format(@"INNER JOIN T_BD_MATERIAL M ON M.FMATERIALID=T.FMaterialId
                                INNER JOIN T_BD_MATERIAL_L ML ON ML.FMATERIALID=M.FMATERIALID AND ML.FLOCALEID= {0}
                                LEFT JOIN T_BD_STOCK_L SL ON T.FStockId=SL.FSTOCKID AND SL.FLOCALEID={0}", ctx.UserLocale.LCID);
            }
            // FRowNum is assigned before filtering, so each hit keeps its row position in the full
            // temporary table rather than its position among the hits.
            var sql = string.Format(@"
                                SELECT T.FRowNum ,T.FTempID,T.FEntryId,T.FSEQ,
                                T.FId,T.FMaterialId,T.FStockId,T.FStockLocId,FPlanDate,
                                T.FNote,T.FFlag
                                FROM(
                                SELECT ROW_NUMBER() OVER(ORDER BY FSEQ) AS FRowNum ,
                                FTempID,
                                FEntryId,
                                FSEQ,
                                FId,
                                FMaterialId,
                                FStockId,
                                FStockLocId,
                                FPlanDate,
                                FNote,
                                FFlag
                                FROM {0}
                                ) T
                                {1}
                                {2}
                                ", tbName, innerJoinStr, sreachSql);
            return DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text, sreachParams.ToArray());
        }
    }
}
