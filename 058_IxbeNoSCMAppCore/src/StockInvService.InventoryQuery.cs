/*
 * Reads stock inventory rows by ID and turns them into InvQueryRetRecord objects, alongside small
 * helpers for rounding codes, column aliases and clearing summary scratch rows. Each query joins
 * T_STK_INVENTORY (T1) to material, keeper, owner, material stock settings, summed reservations,
 * lot master, BOM and warehouse, then limits T1 to the requested IDs. A comma-separated ID string
 * is passed as a single varchar-table parameter that fn_StrSplit expands into rows. The enumerable
 * overload with two or more IDs loads a session temp table instead and returns rows in input
 * order. When a query org is given, org join conditions are rewritten to an @OrgId parameter
 * before the warehouse join is added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using IxbeNo.SCM.Contracts;
using IxbeNo.Core.SCM.STK;
using Kingdee.BOS.Util;
using System.Data;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using IxbeNo.Core.SCM;
using Kingdee.BOS.DataEntity;
using IxbeNo.SCM.Core;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using IxbeNo.SCM.Common;
namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 库存服务方法
    /// </summary>
    public partial class StockInvService : IStockInvService
    {
        #region 内部替换
        /// <summary>
        /// Maps the code "1" to CEIL, "2" to ROUND and "3" to FLOOR.
        /// </summary>
        private RoundMode GetRoundMode(string roundType)
        {
            switch (roundType)
            {
                case "1":  //全列入
                    return RoundMode.CEIL;
                case "2":  //四舍五入
                    return RoundMode.ROUND;
                case "3":  //全舍掉
                    return RoundMode.FLOOR;
                // Any other code, including null or an empty string, rounds up just like "1".
                default:
                    return RoundMode.CEIL;
            }
        }
        /// <summary>
        /// Picks the table alias for a column name, matched case-sensitively: "FSTOCKID" gives
        /// "t0.FSTOCKID", while "FBASEQTY" or a lower-case "fstockid" gives "t1." plus the name.
        /// </summary>
        protected string CorrectInvDetilFieldName(string fieldName)
        {
            switch (fieldName)
            {
                case "FKEEPERTYPEID":
                case "FKEEPERID":
                case "FOWNERTYPEID":
                case "FOWNERID":
                case "FSTOCKID":
                case "FSTOCKLOCID":
                case "FMATERIALID":
                case "FSTOCKORGID":
                case "FBASEUNITID":
                case "FSTOCKUNITID":
                case "FSECUNITID":
                    return "t0." + fieldName;
                default:
                    return "t1." + fieldName;
            }
        }

        /// <summary>
        /// 将库存ID串拆分为库存ID数组
        /// </summary>
        /// <param name="inventoryIds">库存ID串</param>
        /// <returns>库存ID数组</returns>
        private static string[] GetInventoryIdArray(string inventoryIds)
        {
            // Splits on commas, trims spaces and single quotes, drops empty pieces and removes
            // duplicates. For example, " '101', 102,,'101' " becomes ["101","102"]. A null
            // argument throws, so each caller checks for blank input first.
            return inventoryIds.Split(',')
                .Select(x => x.Trim().Trim('\'').Trim())
                .Where(x => x.Length > 0)
                .Distinct()
                .ToArray();
        }
        #endregion
        #region 库存汇总
        /// <summary>
        /// 清除库存汇总查询中间临时表数据
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="transID">事务ID，库存汇总中间表临时表的主键字段</param>
        public void ClearInvSumQueryData(Context ctx, string transID)
        {
            // A blank transaction ID deletes nothing.
            if (string.IsNullOrWhiteSpace(transID))
                return;
            // Only scratch rows tagged with this FTRANSID are removed, and the ID is sent as a
            // parameter.
            string sql = string.Format("DELETE {0} WHERE FTRANSID = @FTRANSID", "T_STK_INVSUMQUERY");
            DBUtils.Execute(ctx, sql, new List<SqlParam> { new SqlParam("@FTRANSID", DbType.String, transID) });
        }
        #endregion
        #region 库存查询
        /// <summary>
        /// 通过库存Ids获取库存组织信息
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="invIds">库存Ids</param>
        /// <returns></returns>
        public Dictionary<string, long> GetInventoryOrgInfo(Context ctx, List<string> invIds)
        {
            // A null or empty list returns null rather than an empty dictionary, so callers must
            // check for null.
            if (invIds == null || invIds.Count < 1)
            {
                return null;
            }

            // The cardinality hint receives the distinct ID count, and the deduplicated IDs travel
            // as one varchar-table parameter that fn_StrSplit expands into rows T2.FID.
            string str = string.Format(@"SELECT FID,FSTOCKORGID FROM T_STK_INVENTORY WHERE FID IN (SELECT /*+ cardinality(T2 {0})*/ T2.FID FROM table(fn_StrSplit(@FID, ',', 2)) T2)",
                invIds.Distinct().Count());

            SqlParam param = new SqlParam("@FID", KDDbType.udt_varchartable, invIds.Distinct().ToArray());

            Dictionary<string, long> returnValue = new Dictionary<string, long>();
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, str, param))
            {
                while (dr.Read())
                {
                    // The indexer assignment keeps the last value for a repeated FID instead of
                    // throwing, and IDs missing from the table are simply absent from the result.
                    returnValue[dr[0].ToString()] = Convert.ToInt64(dr[1]);
                }
                dr.Close();
            }
            return returnValue;
        }

        /// <summary>
        /// 通过库存标识判断库存分组字段的值是否相同
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="inventoryIds">库存行ID</param>
        /// <param name="groupFields">分组相同字段的值</param>
        /// <returns></returns>
        public bool IsSameInvData(Context ctx, string inventoryIds, string groupFields)
        {
            // A blank ID string counts as not the same.
            if (string.IsNullOrWhiteSpace(inventoryIds))
                return false;
            // A string without a comma holds one ID, which trivially matches itself, so no query
            // is run.
            if (inventoryIds.IndexOf(",", 0) < 1)
                return true;
            // Without grouping fields, the check compares row IDs, so it passes only when the list
            // resolves to at most one existing row.
            if (string.IsNullOrWhiteSpace(groupFields))
                groupFields = "T1.FID";
            // Duplicate IDs are removed here, so "5,5" is compared as a single row.
            string[] ids = GetInventoryIdArray(inventoryIds);
            StringBuilder sql = new StringBuilder();
            // The grouping fields are pasted in as raw SQL and must refer to alias T1, for example
            // "T1.FSTOCKID,T1.FLOT".
            sql.AppendFormat("SELECT COUNT(*) FROM (SELECT DISTINCT {0} FROM {1} T1 ", groupFields, "T_STK_INVENTORY");
            sql.AppendFormat(" WHERE T1.FID IN (SELECT /*+ cardinality(TID {0})*/ TID.FID FROM table(fn_StrSplit(@FID, ',', 2)) TID)) AS T", ids.Length);
            // The check passes when the listed rows yield fewer than two distinct groups. For
            // example, two rows that both have FSTOCKID 7 under "T1.FSTOCKID" count as 1 and
            // return true. IDs that match no row count as 0, which also returns true.
            return (DBUtils.ExecuteScalar<int>(ctx, sql.ToString(), (int)0, new SqlParam("@FID", KDDbType.udt_varchartable, ids)) < 2);
        }

        /// <summary>
        /// 根据库存ID（串）获取库存数据(self)
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="inventoryIds">库存行ID</param>
        /// <param name="queryOrgId">传入的查询组织</param>
        /// <returns>库存数据对像</returns>
        public IEnumerable<InvQueryRetRecord> GetInventoryDatas(Context ctx, string inventoryIds, long queryOrgId)
        {
            // A blank ID string returns null, while a valid string that matches no row returns an
            // empty list.
            if (string.IsNullOrWhiteSpace(inventoryIds))
                return null;
            CommonService commonService = new CommonService();
            // This flag decides whether the reservation sum counts every STK_Inventory link or
            // only links of FLINKTYPE '4'.
            bool isUsePLNReserve = commonService.IsUsePLNReserve(ctx);
            // These default conditions tie material, BOM and warehouse to the row's stock org.
            // GetBaseDataShareString takes them by ref and may replace them.
            string wheres = " AND TM.FUSEORGID = T1.FSTOCKORGID";
            string wheres1 = " AND TB.FUSEORGID = T1.FSTOCKORGID";
            string wheres2 = " AND TSK.FUSEORGID = T1.FSTOCKORGID";
            CommonService.GetBaseDataShareString(ctx, ref wheres, ref wheres1, ref wheres2); //重新获取数据初始化条件

            StringBuilder query = new StringBuilder();
            // The outer-joined keeper, owner, warehouse, material, BOM and lot columns are wrapped
            // in ISNULL so they read as 0. FMATERIALID is the org-level material ID from TM, and
            // FMASTERID is the raw T1.FMATERIALID.
            query.AppendLine("SELECT T1.FSTOCKORGID, T1.FKEEPERTYPEID, ISNULL(TKP.FITEMID,0) AS FKEEPERID, T1.FOWNERTYPEID, ISNULL(TON.FITEMID,0) AS FOWNERID,");
            query.AppendLine("ISNULL(TSK.FSTOCKID,0) AS FSTOCKID, T1.FSTOCKLOCID,ISNULL(TM.FMATERIALID,0) AS FMATERIALID,ISNULL(T1.FMATERIALID,0) AS FMASTERID, ");
            query.AppendLine("T1.FBASEUNITID, T1.FSECUNITID,T1.FSTOCKUNITID,");
            query.AppendLine("T1.FID, T1.FAUXPROPID, T1.FSTOCKSTATUSID, T1.FLOT, T1.FMTONO, ISNULL(TB.FID,0) AS FBOMID, T1.FPROJECTNO,");
            query.AppendLine("ISNULL(TL.FLOTID, 0) AS FLOTID, ISNULL(TL.FNUMBER, '') AS FLOTNUMBER,");
            // When the material's FISEXPPARTOFLOT is '1', the production and expiry dates come
            // from the lot master TL, otherwise from the inventory row itself.
            query.Append("CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FPRODUCEDATE ELSE T1.FPRODUCEDATE END AS FPRODUCEDATE,");
            query.Append("CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FEXPIRYDATE ELSE T1.FEXPIRYDATE END AS FEXPIRYDATE,");//有效期至
            query.AppendLine(" T1.FBASEQTY, T1.FSECQTY,");
            query.AppendLine("ISNULL(TSUB.FBASELOCKQTY,0) AS FBASELOCKQTY,");
            query.AppendLine("ISNULL(TSUB.FSECLOCKQTY,0) AS FSECLOCKQTY ");

            query.AppendFormat(" FROM {0} T1 \n", "T_STK_INVENTORY");
            //库存物料
            query.AppendFormat(" INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMASTERID {0} \n", wheres);
            //保管者
            query.AppendLine(CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_KEEPER", "TKP", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID"));
            //货主
            query.AppendLine(CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_OWNER", "TON", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID"));
            //物料库存参数
            query.AppendFormat(" INNER JOIN {0} TMS ON TM.FMATERIALID = TMS.FMATERIALID \n", "T_BD_MATERIALSTOCK");
            //库存预留数量
            query.AppendLine("LEFT JOIN (SELECT TLKE.FSUPPLYINTERID AS FINVENTRYID, SUM(TLKE.FBASEQTY) AS FBASELOCKQTY,");
            // Reserved quantities are summed per supplying inventory row. Rows with no reservation
            // get NULL from the left join, which ISNULL turns into 0.
            query.AppendLine("                SUM(TLKE.FSECQTY) AS FSECLOCKQTY ");
            query.AppendLine("             FROM T_PLN_RESERVELINKENTRY TLKE INNER JOIN T_PLN_RESERVELINK TLKH ON TLKE.FID = TLKH.FID");
            // When planning reservation is off, only links with FLINKTYPE '4' are counted.
            query.AppendFormat("            WHERE TLKE.FSUPPLYFORMID = 'STK_Inventory' {0}", !isUsePLNReserve ? " AND TLKE.FLINKTYPE = '4' " : "");
            query.AppendLine("            GROUP BY TLKE.FSUPPLYINTERID) TSUB ON T1.FID = TSUB.FINVENTRYID");

            //获取过期日期计算的关联条件
            query.AppendFormat(" LEFT JOIN {0} TL ON T1.FLOT = TL.FMASTERID AND T1.FMATERIALID = TL.FMATERIALID AND T1.FSTOCKORGID = TL.FUSEORGID \n", "T_BD_LOTMASTER");
            //有关联BOM库存
            query.AppendFormat(" LEFT JOIN T_ENG_BOM TB ON T1.FBOMID = TB.FMASTERID {0} \n", wheres1);
            // The collected parameters are passed together to ExecuteReader.
            List<SqlParam> sqlParams = new List<SqlParam>();
            string queryStr = query.ToString();
            // With a query org, every "= T1.FSTOCKORGID" in the text built so far, including any
            // text returned by GetBaseDataShareString or GetMultiItemJoinSql, becomes @OrgId. The
            // lot join reads "T1.FSTOCKORGID = TL..." and is left unchanged.
            if (queryOrgId > 0)//加上替代查询
            {
                queryStr = queryStr.Replace("= T1.FSTOCKORGID", "= @OrgId");
                sqlParams.Add(new SqlParam("@OrgId", DbType.Int64, queryOrgId));
            }

            //仓库：过滤数据
            queryStr += string.Format(" INNER JOIN T_BD_STOCK TSK ON T1.FSTOCKID = TSK.FMASTERID {0} \n", wheres2);
            // The cardinality hint uses the deduplicated ID count, so "1,1,2" gives 2.
            string[] ids = GetInventoryIdArray(inventoryIds);
            queryStr = string.Format(" {0} WHERE T1.FID IN (SELECT /*+ cardinality(TID {1})*/ TID.FID FROM table(fn_StrSplit(@InvIds, ',', 2)) TID)", queryStr, ids.Length);
            sqlParams.Add(new SqlParam("@InvIds", KDDbType.udt_varchartable, ids));

            //执行语句，返回结果集
            List<InvQueryRetRecord> retInvs = new List<InvQueryRetRecord>();
            // The query has no ORDER BY, so rows come back in whatever order the database returns
            // them.
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, queryStr, sqlParams))
            {
                while (reader.Read())
                {
                    retInvs.Add(BuildInvQueryRetcord(ctx, reader));
                }
                reader.Close();
            }
            // Returns an empty list when no ID matches.
            return retInvs;
        }

        /// <summary>
        /// 返回库存的具体数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="inventoryIds">库存ID集合</param>
        /// <param name="queryOrgId">传入的查询组织</param>
        /// <returns></returns>
        public IEnumerable<InvQueryRetRecord> GetInventoryDatas(Context ctx, IEnumerable<string> inventoryIds, long queryOrgId)
        {
            // A null or empty sequence returns null. Count() enumerates the source, and later
            // steps enumerate it again.
            if (inventoryIds == null || inventoryIds.Count() <= 0)
                return null;
            // A single ID goes through the string overload, avoiding the temp table. Because that
            // overload splits on commas, an element such as "1,2" still queries two rows.
            if (inventoryIds.Count() == 1)//单行时不占用额外的数据库资源
                return GetInventoryDatas(ctx, inventoryIds.ToArray()[0], queryOrgId);

            CommonService commonService = new CommonService();
            bool isUsePLNReserve = commonService.IsUsePLNReserve(ctx);
            //临时表结构
            string tempTableStruct = "(FID VARCHAR(36), FSEQ INT)";

            DataTable dt = new DataTable("TM_STK_GETINVDATAIDS");
            DataColumn dc = new DataColumn("FID", typeof(string));
            dt.Columns.Add(dc);
            dc = new DataColumn("FSEQ", typeof(int));
            dt.Columns.Add(dc);
            // After the loop, idx holds the number of IDs. Duplicates are kept, so a repeated ID
            // yields a repeated output row through the join.
            int idx = 0;
            foreach (string item in inventoryIds)
            {
                DataRow dr = dt.NewRow();
                dr["FID"] = item;
                dr["FSEQ"] = idx;
                dt.Rows.Add(dr);
                idx++;
            }

            List<InvQueryRetRecord> invRetRecords = new List<InvQueryRetRecord>();
            // Temp table creation, bulk insert, query and drop all run inside this session scope.
            using (SessionScope session = new SessionScope())
            {
                //创建带结构的临时表，等待接收传入的数据
                string strTempTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_GETINVDATAIDS", tempTableStruct);

                string wheres = " AND TM.FUSEORGID = T1.FSTOCKORGID";
                string wheres1 = " AND TB.FUSEORGID = T1.FSTOCKORGID";
                string wheres2 = " AND TSK.FUSEORGID = T1.FSTOCKORGID";
                CommonService.GetBaseDataShareString(ctx, ref wheres, ref wheres1, ref wheres2); //重新获取数据初始化条件

                StringBuilder sb = new StringBuilder();
                // The cardinality hint receives idx, the input count including duplicates.
                sb.AppendFormat("SELECT /*+ cardinality(TD {0})*/ T1.FSTOCKORGID, T1.FKEEPERTYPEID, ISNULL(TKP.FITEMID,0) AS FKEEPERID, T1.FOWNERTYPEID, ISNULL(TON.FITEMID,0) AS FOWNERID,",
                    idx);
                sb.AppendLine("ISNULL(TSK.FSTOCKID,0) AS FSTOCKID, T1.FSTOCKLOCID,ISNULL(TM.FMATERIALID,0) AS FMATERIALID,ISNULL(T1.FMATERIALID,0) AS FMASTERID, ");
                sb.AppendLine("T1.FBASEUNITID, T1.FSECUNITID,T1.FSTOCKUNITID,");
                sb.AppendLine("T1.FID, T1.FAUXPROPID, T1.FSTOCKSTATUSID, T1.FLOT, T1.FMTONO, ISNULL(TB.FID,0) AS FBOMID, T1.FPROJECTNO,");
                sb.AppendLine("ISNULL(TL.FLOTID, 0) AS FLOTID, ISNULL(TL.FNUMBER, '') AS FLOTNUMBER,");
                sb.Append("CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FPRODUCEDATE ELSE T1.FPRODUCEDATE END AS FPRODUCEDATE,");
                sb.Append("CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FEXPIRYDATE ELSE T1.FEXPIRYDATE END AS FEXPIRYDATE,");//有效期至
                sb.AppendLine(" T1.FBASEQTY, T1.FSECQTY,");
                sb.AppendLine("ISNULL(TSUB.FBASELOCKQTY,0) AS FBASELOCKQTY,");
                sb.AppendLine("ISNULL(TSUB.FSECLOCKQTY,0) AS FSECLOCKQTY ");

                sb.AppendFormat(" FROM {0} T1 \n", "T_STK_INVENTORY");
                // The inner join to the temp table replaces the WHERE IN filter used by the string
                // overload.
                sb.AppendFormat(" INNER JOIN {0} TD ON T1.FID  = TD.FID", strTempTableName);
                //库存物料
                sb.AppendFormat(" INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMASTERID {0} \n", wheres);
                //物料库存参数
                sb.AppendFormat(" INNER JOIN {0} TMS ON TM.FMATERIALID = TMS.FMATERIALID \n", "T_BD_MATERIALSTOCK");
                //保管者
                sb.AppendLine(CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_KEEPER", "TKP", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID"));
                //货主
                sb.AppendLine(CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_OWNER", "TON", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID"));
                //有关联BOM库存
                sb.AppendFormat(" LEFT JOIN T_ENG_BOM TB ON T1.FBOMID = TB.FMASTERID {0} \n", wheres1);
                //获取过期日期计算的关联条件
                sb.AppendFormat(" LEFT JOIN {0} TL ON T1.FLOT = TL.FMASTERID AND T1.FMATERIALID = TL.FMATERIALID AND T1.FSTOCKORGID = TL.FUSEORGID \n", "T_BD_LOTMASTER");
                //库存预留数量
                sb.AppendLine("LEFT JOIN (SELECT TLKE.FSUPPLYINTERID AS FINVENTRYID, SUM(TLKE.FBASEQTY) AS FBASELOCKQTY,");
                sb.AppendLine("                SUM(TLKE.FSECQTY) AS FSECLOCKQTY ");
                sb.AppendLine("             FROM T_PLN_RESERVELINKENTRY TLKE INNER JOIN T_PLN_RESERVELINK TLKH ON TLKE.FID = TLKH.FID");
                sb.AppendFormat("            WHERE TLKE.FSUPPLYFORMID = 'STK_Inventory' {0}", !isUsePLNReserve ? " AND TLKE.FLINKTYPE = '4' " : "");
                sb.AppendLine("            GROUP BY TLKE.FSUPPLYINTERID) TSUB ON T1.FID = TSUB.FINVENTRYID");

                // The collected parameters are passed together to ExecuteReader.
                List<SqlParam> sqlParams = new List<SqlParam>();
                string queryStr = sb.ToString();
                // This applies the same @OrgId replacement as the string overload, made before the
                // warehouse join is appended.
                if (queryOrgId > 0)//加上替代查询
                {
                    queryStr = queryStr.Replace("= T1.FSTOCKORGID", "= @OrgId");
                    sqlParams.Add(new SqlParam("@OrgId", DbType.Int64, queryOrgId));
                }
                //仓库：过滤数据
                queryStr += string.Format(" INNER JOIN T_BD_STOCK TSK ON T1.FSTOCKID = TSK.FMASTERID {0} \n", wheres2);
                
                // Sorting by FSEQ returns rows in input order. IDs with no matching row are
                // skipped, so the output can be shorter than the input.
                queryStr += " ORDER BY TD.FSEQ";

                //执行插入数据
                dt.TableName = strTempTableName;
                // The DataTable is renamed to the session table first so the bulk insert writes
                // into it. This must happen before the query runs.
                DBUtils.BulkInserts(ctx, dt);
                //为了减少后续的查询时间，创建临时表的索引
                var sql_index = string.Format(@"CREATE INDEX IDX_STK_GETINVDATAIDS ON {0}(FID)", strTempTableName);
                // The FID index supports the join to T1.
                DBUtils.CreateSessionTemplateTableIndex(ctx, sql_index);
                //执行查询语句                
                using (IDataReader reader = DBUtils.ExecuteReader(ctx, queryStr, sqlParams))
                {
                    while (reader.Read())
                    {
                        invRetRecords.Add(BuildInvQueryRetcord(ctx, reader));
                    }
                    reader.Close();
                }

                // The temp table is dropped after the reader has been read and closed.
                DBUtils.DropSessionTemplateTable(ctx, strTempTableName);
            }
            return invRetRecords;
        }

        /// <summary>
        /// 构建库存查询记录（具体参数）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="reader">库存查询DataReader读取流</param>
        private InvQueryRetRecord BuildInvQueryRetcord(Context ctx, IDataReader reader)
        {
            // Columns read with Convert.ToInt64 or ToDecimal that the SQL does not wrap in ISNULL,
            // such as FAUXPROPID, FLOT or FSTOCKLOCID, throw if they hold NULL. LockQty is fixed
            // at 0, while the base and secondary lock quantities come from the reservation sum.
            InvQueryRetRecord invRecord = new InvQueryRetRecord()
            {
                InventoryID = reader["FID"].ToString(),
                StockOrgID = Convert.ToInt64(reader["FSTOCKORGID"]),
                OwnerTypeID = reader["FOWNERTYPEID"].ToString(),
                OwnerID = Convert.ToInt64(reader["FOWNERID"]),
                KeeperTypeID = reader["FKEEPERTYPEID"].ToString(),
                KeeperID = Convert.ToInt64(reader["FKEEPERID"]),
                MaterialID = Convert.ToInt64(reader["FMATERIALID"]),
                AuxpropertyID = Convert.ToInt64(reader["FAUXPROPID"]),
                StockID = Convert.ToInt64(reader["FSTOCKID"]),
                StockPlaceID = Convert.ToInt64(reader["FSTOCKLOCID"]),
                BOMID = Convert.ToInt64(reader["FBOMID"]),
                ProjectNo = reader["FPROJECTNO"].ToString(),
                MtoNo = reader["FMTONO"].ToString(),
                Lot_Text = reader["FLOTNUMBER"].ToString(),
                Lot = Convert.ToInt64(reader["FLOT"]),
                StockStatusID = Convert.ToInt64(reader["FSTOCKSTATUSID"]),
                ProduceDate = reader["FPRODUCEDATE"] as DateTime?,
                ValidateTo = reader["FEXPIRYDATE"] as DateTime?,
                BaseUnitID = Convert.ToInt64(reader["FBASEUNITID"]),
                BaseQty = Convert.ToDecimal(reader["FBASEQTY"]),
                SecUnitID = Convert.ToInt64(reader["FSECUNITID"]),
                SecQty = Convert.ToDecimal(reader["FSECQTY"]),
                UnitID = Convert.ToInt64(reader["FSTOCKUNITID"]),
                LockQty = 0,
                BaseLockQty = Convert.ToDecimal(reader["FBASELOCKQTY"]),
                SecLockQty = Convert.ToDecimal(reader["FSECLOCKQTY"]),
                Material_MasterID = Convert.ToInt64(reader["FMASTERID"])
            };
            //生产日期
            if (reader["FPRODUCEDATE"] is DBNull)
            {
                invRecord.ProduceDate = reader["FPRODUCEDATE"] as DateTime?;
            }
            else
            {
                invRecord.ProduceDate = Convert.ToDateTime(reader["FPRODUCEDATE"]);
            }
            return invRecord;
        }

        /// <summary>
        /// 返回库存的具体数据--包括库存表中其它需要的数量属性字段
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="inventoryIds"></param>
        /// <param name="needNumberFields">来自库存数量的全部属性</param>
        /// <param name="queryOrgId">传入的查询组织</param>
        /// <returns></returns>
        public IEnumerable<InvQueryRetRecordExt> GetInventoryDatasExt(Context ctx, string inventoryIds, IEnumerable<string> needNumberFields, long queryOrgId)
        {
            // Builds the same query as the string overload, plus extra columns derived from
            // needNumberFields, and maps each row with BuildRecordExt. A blank ID string returns
            // null.
            if (string.IsNullOrWhiteSpace(inventoryIds))
                return null;
            CommonService commonService = new CommonService();
            bool isUsePLNReserve = commonService.IsUsePLNReserve(ctx);
            string wheres = " AND TM.FUSEORGID = T1.FSTOCKORGID";
            string wheres1 = " AND TB.FUSEORGID = T1.FSTOCKORGID";
            string wheres2 = " AND TSK.FUSEORGID = T1.FSTOCKORGID";
            CommonService.GetBaseDataShareString(ctx, ref wheres, ref wheres1, ref wheres2); //重新获取数据初始化条件

            StringBuilder query = new StringBuilder();
            query.AppendLine("SELECT T1.FSTOCKORGID, T1.FKEEPERTYPEID, ISNULL(TKP.FITEMID,0) AS FKEEPERID, T1.FOWNERTYPEID, ISNULL(TON.FITEMID,0) AS FOWNERID,");
            query.AppendLine("ISNULL(TSK.FSTOCKID,0) AS FSTOCKID, T1.FSTOCKLOCID,ISNULL(TM.FMATERIALID,0) AS FMATERIALID,ISNULL(T1.FMATERIALID,0) AS FMASTERID, ");
            query.AppendLine("T1.FBASEUNITID, T1.FSECUNITID,T1.FSTOCKUNITID,");
            query.AppendLine("T1.FID, T1.FAUXPROPID, T1.FSTOCKSTATUSID, T1.FLOT, T1.FMTONO, ISNULL(TB.FID,0) AS FBOMID, T1.FPROJECTNO,");
            query.AppendLine("ISNULL(TL.FLOTID, 0) AS FLOTID, ISNULL(TL.FNUMBER, '') AS FLOTNUMBER,");
            query.Append("CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FPRODUCEDATE ELSE T1.FPRODUCEDATE END AS FPRODUCEDATE,");
            query.Append("CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FEXPIRYDATE ELSE T1.FEXPIRYDATE END AS FEXPIRYDATE,");//有效期至
            query.AppendLine(" T1.FBASEQTY, T1.FSECQTY,");
            query.AppendLine("ISNULL(TSUB.FBASELOCKQTY,0) AS FBASELOCKQTY,");
            // Nothing is appended after FSECLOCKQTY at this point, so the extra column text added
            // next must begin with its own separator.
            query.AppendLine("ISNULL(TSUB.FSECLOCKQTY,0) AS FSECLOCKQTY ");
            //可能需要用到的赋值数量
            query.AppendLine(GetNeedNumberFields(ctx, needNumberFields));

            // FROM follows the extra column text directly.
            query.AppendFormat(" FROM {0} T1 \n", "T_STK_INVENTORY");
            //库存物料
            query.AppendFormat(" INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMASTERID {0} \n", wheres);
            //保管者
            query.AppendLine(CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_KEEPER", "TKP", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID"));
            //货主
            query.AppendLine(CommonService.GetMultiItemJoinSql(ctx, "T1", "V_ITEMCLASS_OWNER", "TON", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID"));
            //物料库存参数
            query.AppendFormat(" INNER JOIN {0} TMS ON TM.FMATERIALID = TMS.FMATERIALID \n", "T_BD_MATERIALSTOCK");
            //库存预留数量
            query.AppendLine("LEFT JOIN (SELECT TLKE.FSUPPLYINTERID AS FINVENTRYID, SUM(TLKE.FBASEQTY) AS FBASELOCKQTY,");
            query.AppendLine("                SUM(TLKE.FSECQTY) AS FSECLOCKQTY ");
            query.AppendLine("             FROM T_PLN_RESERVELINKENTRY TLKE INNER JOIN T_PLN_RESERVELINK TLKH ON TLKE.FID = TLKH.FID");
            query.AppendFormat("            WHERE TLKE.FSUPPLYFORMID = 'STK_Inventory' {0}", !isUsePLNReserve ? " AND TLKE.FLINKTYPE = '4' " : "");
            query.AppendLine("            GROUP BY TLKE.FSUPPLYINTERID) TSUB ON T1.FID = TSUB.FINVENTRYID");

            //获取过期日期计算的关联条件
            query.AppendFormat(" LEFT JOIN {0} TL ON T1.FLOT = TL.FMASTERID AND T1.FMATERIALID = TL.FMATERIALID AND T1.FSTOCKORGID = TL.FUSEORGID \n", "T_BD_LOTMASTER");
            //有关联BOM库存
            query.AppendFormat(" LEFT JOIN T_ENG_BOM TB ON T1.FBOMID = TB.FMASTERID {0} \n", wheres1);

            // The collected parameters are passed together to ExecuteReader.
            List<SqlParam> sqlParams = new List<SqlParam>();
            string queryStr = query.ToString();
            // This applies the same @OrgId replacement as the other overloads, made before the
            // warehouse join.
            if (queryOrgId > 0)//加上替代查询
            {
                queryStr = queryStr.Replace("= T1.FSTOCKORGID", "= @OrgId");
                sqlParams.Add(new SqlParam("@OrgId", DbType.Int64, queryOrgId));
            }
            //仓库：过滤数据
            queryStr += string.Format(" INNER JOIN T_BD_STOCK TSK ON T1.FSTOCKID = TSK.FMASTERID {0} \n", wheres2);
            // IDs are deduplicated, and the hint receives their count.
            string[] ids = GetInventoryIdArray(inventoryIds);
            queryStr = string.Format(" {0} WHERE T1.FID IN (SELECT /*+ cardinality(TID {1})*/ TID.FID FROM table(fn_StrSplit(@InvIds, ',', 2)) TID)", queryStr, ids.Length);
            sqlParams.Add(new SqlParam("@InvIds", KDDbType.udt_varchartable, ids));

            //执行语句，返回结果集
            List<InvQueryRetRecordExt> retInvs = new List<InvQueryRetRecordExt>();
            // The query has no ORDER BY, so row order is not tied to the input order.
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, queryStr, sqlParams))
            {
                while (reader.Read())
                {
                    // needNumberFields is passed on together with the current row.
                    retInvs.Add(BuildRecordExt(ctx, needNumberFields, reader));
                }
                reader.Close();
            }
            // Returns an empty list when no ID matches.
            return retInvs;
        }
        #endregion
    }
}
