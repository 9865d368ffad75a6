/*
 * Runs parameterised and formatted SQL through DBUtils to answer stock, voucher, organisation,
 * operator and staff questions, and turns the results into scalars, lists or dictionaries keyed by
 * organisation. When a lookup finds no row, most methods return a default (0, -1, false, null or
 * an empty collection) rather than throwing. BreakDroppedLots is the one multi-step workflow: it
 * fills a session temporary table with material/lot pairs, bulk-inserts and indexes it, runs one
 * set-based UPDATE and drops the table. A single lot goes to BreakSingleDroppedLot instead. The
 * static helpers format date literals, run DDL outside the ambient transaction and drop temporary
 * tables.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using System.Data;
using IxbeNo.Core.SCM.Args;
using Kingdee.BOS.Util;

namespace IxbeNo.SCM.App.Core
{
    public partial class CommonService : IxbeNo.SCM.Contracts.ICommonService
    {
        /// <summary>
        /// Reads FTYPE of the stock status whose id is given and returns it as a long, or -1 when
        /// no row matches.
        /// </summary>
        public long GetDefStockStatusType(Context context, long lDefaultStockStatusId)
        {
            long lStockStatusType = -1;
            string strSql = string.Format(@"SELECT FTYPE FROM T_BD_STOCKSTATUS WHERE FSTOCKSTATUSID = @StatusId", lDefaultStockStatusId);
            SqlParam p = new SqlParam("@StatusId", KDDbType.Int64, lDefaultStockStatusId);
            using (IDataReader dataReader = DBUtils.ExecuteReader(context, strSql, p))
            {
                // Only the first row is read; without a match lStockStatusType keeps its initial
                // -1.
                if (dataReader.Read())
                {
                    lStockStatusType = Convert.ToInt64(dataReader["FType"]);
                }
            }
            return lStockStatusType;
        }

        /// <summary>
        /// Builds a date literal to splice into SQL text, because the value is not passed as a
        /// parameter.
        /// </summary>
        public static string GetDateFormat(Context ctx, DateTime dt)
        {
            if (ctx.DatabaseType == DatabaseType.Oracle)
            {
                // On Oracle the literal is wrapped in to_date, written in the given mask.
                return string.Format("to_date('{0}','yyyy-mm-dd hh24-mi-ss')", dt.ToString("yyyy-MM-dd HH-mm-ss", System.Globalization.CultureInfo.InvariantCulture));
            }
            // Other databases get the value quoted as produced by DateTime.ToString(), which
            // follows the current culture.
            return string.Format("'{0}'", dt.ToString());
        }

        /// <summary>
        /// 是否有库存期初关账
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <returns></returns>
        public bool HaveStockInitCloseRecord(Context ctx, long orgId)
        {
            // Ids below 1 are treated as "no organisation" and answered without a query.
            if (orgId < 1)
            {
                return false;
            }
            string strSql = @"SELECT COUNT(1) FROM T_BAS_SYSTEMPROFILE  
                    WHERE FCATEGORY = 'STK' AND FACCOUNTBOOKID = 0 AND FORGID = @OrgId 
                    AND FKEY = 'IsInvEndInitial' AND FVALUE = '1'";
            SqlParam p = new SqlParam("@OrgId", KDDbType.Int64, orgId);
            int iCount = DBUtils.ExecuteScalar<int>(ctx, strSql, 0, p);
            // True only when the count is exactly 1. Zero rows, or more than one matching profile
            // row, both give false.
            return iCount == 1;
        }

        /// <summary>
        /// 判断是否传生财凭证
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fromId">来源标识</param>
        /// <param name="billId">单据内码</param>
        /// <returns></returns>
        public bool IsBuildVoucher(Context ctx, string fromId, long billId)
        {
            // A blank source key or a non-positive bill id returns false without a database round
            // trip.
            if (string.IsNullOrWhiteSpace(fromId) || billId <= 0)
            {
                return false;
            }
            string strSql = "select 1  as FID from t_bas_Voucher where FSourceBillKey=@SourceBillKey and FSourceBillID=@SourceBillID";
            SqlParam[] param = new SqlParam[]{
                    new SqlParam("@SourceBillKey", System.Data.DbType.String, fromId),
                    new SqlParam("@SourceBillID", System.Data.DbType.Int64, billId)                
                };
            // The query yields 1 for a matching voucher row. With no row, ExecuteScalar falls back
            // to the default 0, so iCount > 0 means at least one voucher references this source
            // bill.
            int iCount = DBUtils.ExecuteScalar<int>(ctx, strSql, 0, param);
            if (iCount > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 根据物料获取是否允许BOM
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="lMaterialId">物料内码</param>
        /// <returns></returns>
        public long GetBomIsEnableByMaterialId(Context context, long lMaterialId)
        {
            // Material id 0 returns 0 directly, the same value the query gives when no row exists.
            if (lMaterialId == 0)
            {
                return 0;
            }
            long iIsUseBOM = 0;
            string strSql = "SELECT FISENABLE FROM t_BD_MaterialInvPty WHERE FMATERIALID = @FMATERIALID AND FINVPTYID = 10003 ";
            SqlParam[] aryParam = new SqlParam[1];
            aryParam[0] = new SqlParam("@FMATERIALID", System.Data.DbType.Int64, lMaterialId);
            // The FISENABLE value is returned as-is. A material without a row for that property
            // also yields the default 0.
            iIsUseBOM = DBUtils.ExecuteScalar<long>(context, strSql, 0, aryParam);
            return iIsUseBOM;
        }

        #region 清除残余批号相关

        /// <summary>
        /// Marks lot code values as status '2' when their lot text is no longer in use for the
        /// material, meaning no T_BD_LOTMASTER row with the same material and number has a status
        /// other than '2'. Many lots are handled set-based through a temporary table; exactly one
        /// lot uses a plain parameterised UPDATE.
        /// </summary>
        public void BreakDroppedLots(Context ctx, LotTextInfo[] lots)
        {
            // Any count other than one, including an empty array, takes the temp-table path. An
            // empty array ends there with no rows inserted, so lots[0] is read only when exactly
            // one element exists.
            if (lots.Count() != 1)
            {
                // The session scope keeps table creation, bulk insert, indexing, update and drop
                // on one session, so the temporary table stays visible to every later statement.
                using (SessionScope session = new SessionScope())
                {
                    // 创建临时表存批号信息
                    // *注意，对于创建临时表，Oracle时是无事务的DDL操作（隐式提交），需要使用会话处理开启新连接，
                    // 否则后面对临时表的操作是和前面的非法连接操作而异常）
                    string strCols = ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "" : " ";
                    // The NOT NULL FLOTTEXT column gets a default chosen by database type: an
                    // empty string on SQL Server, a single space elsewhere. The DataTable column
                    // below uses the same default.
                    string feildsSQl = string.Format(@" ( FMATERIALID INT NOT NULL DEFAULT(0), FLOTTEXT NVARCHAR(255) NOT NULL DEFAULT('{0}'))", strCols);
                    // CreateSessionTemplateTable returns the physical table name. The DataTable is
                    // named after it so that BulkInserts writes into that table.
                    string strTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_BREAKDROPPEDLOTS", feildsSQl);
                    DataTable dtLots = new DataTable(strTableName);
                    dtLots.Columns.Add(new DataColumn() { ColumnName = "FMATERIALID", DataType = typeof(long), AllowDBNull = false, DefaultValue = 0 });
                    dtLots.Columns.Add(new DataColumn() { ColumnName = "FLOTTEXT", DataType = typeof(string), MaxLength = 255, AllowDBNull = false, DefaultValue = strCols });

                    // 去重新，存批次
                    List<string> lstMtLot = new List<string>();
                    // Each element becomes one row of material master id and lot text. Elements
                    // whose lot text is null or whitespace are skipped and never touch
                    // T_BD_LOTCODEVALUE.
                    foreach (LotTextInfo lot in lots)
                    {
                        string strMtLot = "MId:" + lot.MaterialMasterId + "Lot:" + lot.LotText;
                        if (lstMtLot.Contains(strMtLot))
                        {
                            continue;
                        }
                        if (string.IsNullOrWhiteSpace(lot.LotText))
                        {
                            continue;
                        }
                        DataRow newRow = dtLots.NewRow();
                        newRow["FMATERIALID"] = lot.MaterialMasterId;
                        newRow["FLOTTEXT"] = lot.LotText;
                        dtLots.Rows.Add(newRow);
                    }

                    // 当没数据时，跳过
                    if (dtLots.Rows.Count < 1)
                    {
                        // 删除临时表
                        DropTmpTable(ctx, strTableName);
                        //已无数据处理
                        return;
                    }
                    // Reached only when at least one row survived the filtering, so the insert,
                    // index and update never run against an empty table.
                    DBUtils.BulkInserts(ctx, dtLots);

                    // 创建索引
                    feildsSQl = string.Format("CREATE INDEX IDX_TM_STK_BKDROPPEDLOTS_MT ON {0} (FMATERIALID)", strTableName);
                    // The index on FMATERIALID supports the correlated EXISTS lookup in the
                    // following UPDATE.
                    DBUtils.CreateSessionTemplateTableIndex(ctx, feildsSQl);

                    // 循环更新物料批号
                    feildsSQl = string.Format(@"UPDATE T_BD_LOTCODEVALUE SET FBIZSTATUS = '2' 
    WHERE EXISTS (SELECT /*+ cardinality(T1 {0})*/ 1 FROM {1} T1 WHERE T1.FMATERIALID = T_BD_LOTCODEVALUE.FMATERIALID 
        AND T1.FLOTTEXT = T_BD_LOTCODEVALUE.FNUMBER) 
        AND NOT EXISTS(SELECT 1 FROM T_BD_LOTMASTER T2 
        WHERE T2.FMATERIALID = T_BD_LOTCODEVALUE.FMATERIALID 
        AND T2.FNUMBER = T_BD_LOTCODEVALUE.FNUMBER AND T2.FLOTSTATUS <> '2') ", dtLots.Rows.Count, strTableName);
                    // A lot code value is updated only if it matches a temp row on both material
                    // and lot number, and no lot master row for that pair has a status other than
                    // '2'. The cardinality hint receives the inserted row count, e.g. 3 for three
                    // distinct non-blank lots.
                    DBUtils.Execute(ctx, feildsSQl);

                    // 清理临时表数据
                    DBUtils.DropSessionTemplateTable(ctx, strTableName);

                    // Returning here inside the scope means the multi-lot path never falls through
                    // to the single-lot call below.
                    return;
                }
            }

            // 一条数据时不走批量逻辑
            BreakSingleDroppedLot(ctx, lots[0]);
        }

        /// <summary>
        /// 处理单笔物料批号
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lot"></param>
        private void BreakSingleDroppedLot(Context ctx, LotTextInfo lot)
        {
            // Applies the same rule as the batch UPDATE to one material/lot pair, passed as
            // parameters instead of through a temporary table. Unlike the batch path, a blank
            // LotText is not filtered out here.
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            sbSql.AppendLine(@"UPDATE T_BD_LOTCODEVALUE SET FBIZSTATUS = '2' ");
            sbSql.AppendLine(" WHERE FMATERIALID = @MaterialId AND FNUMBER = @LotText ");
            sbSql.AppendLine(" AND NOT EXISTS(SELECT 1 FROM T_BD_LOTMASTER T2 ");
            sbSql.AppendLine(" WHERE T2.FMATERIALID = T_BD_LOTCODEVALUE.FMATERIALID ");
            sbSql.AppendLine(" AND T2.FNUMBER = T_BD_LOTCODEVALUE.FNUMBER AND T2.FLOTSTATUS <> '2') ");
            List<SqlParam> lstFilter = new List<SqlParam>();
            lstFilter.Add(new SqlParam("@MaterialId", DbType.Int64, lot.MaterialMasterId));
            lstFilter.Add(new SqlParam("@LotText", DbType.String, lot.LotText));
            // Executes once. No rows change when the lot has no code value, or when an active lot
            // master row still exists.
            DBUtils.Execute(ctx, sbSql.ToString(), lstFilter);
        }

        #endregion

        /// <summary>
        /// 判断已设置核算成本组织是否为默认组织对应的会计政策以及会计体系
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="hsOrgId">核算成本组织</param>
        /// <param name="acctgSysId">会计体系</param>
        /// <param name="acctPolicyId">会计政策</param>
        /// <returns></returns>
        public bool IsDefaultHSCostGroup(Context ctx, long hsOrgId, long acctgSysId, long acctPolicyId)
        {
            // A zero in any of the three ids means "not set", and the method returns false without
            // querying.
            if (hsOrgId == 0 || acctgSysId == 0 || acctPolicyId == 0)
            {
                return false;
            }
            // 根据入参核算成本组织判断是否已关联入参会计政策
            string strSql = "SELECT COUNT(1) FROM T_ORG_ORGANIZATIONS WHERE FORGID = @OrgId AND FACCTPOLICYID = @AcctPolicyId ";
            List<SqlParam> aryParam = new List<SqlParam>();
            aryParam.Add(new SqlParam("@OrgId", DbType.Int64, hsOrgId));
            aryParam.Add(new SqlParam("@AcctPolicyId", DbType.Int64, acctPolicyId));
            // Step one requires the organisation row to carry exactly the given accounting policy.
            // Any other policy stops the check.
            if (DBUtils.ExecuteScalar<int>(ctx, strSql, 0, aryParam.ToArray()) == 0)
            {
                return false;
            }
            // 根据入参的会计体系判断是否为默认的会计体系
            strSql = "SELECT COUNT(1) FROM T_ORG_ACCOUNTSYSTEM WHERE FACCTSYSTEMID = @AcctSysId AND FISDEFAULT = '1' ";
            aryParam = new List<SqlParam>();
            aryParam.Add(new SqlParam("@AcctSysId", DbType.Int64, acctgSysId));
            // Step two looks only at whether the accounting system itself is flagged default, not
            // at its link to the organisation. With policy matched and FISDEFAULT = '1' the result
            // is true; if either count is 0 it is false.
            if (DBUtils.ExecuteScalar<int>(ctx, strSql, 0, aryParam.ToArray()) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        ///  判断组织是否存在直接关系BR
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgId"></param>
        /// <param name="brTypeId">BR类型</param>
        /// <param name="brWay">组织关系方向 2 订货方为本组织的销售BR</param>
        /// <returns></returns>
        public bool IsOrgHaveRelation(Context ctx, long orgId, string brTypeId, string brWay)
        {
            string strSql;
            // Direction "2", compared case-insensitively, matches the organisation against the
            // entry's relation-org column. Any other value, null included, matches it against the
            // entry's own org column.
            if (StringUtils.EqualsIgnoreCase(brWay, "2"))
            {
                strSql = @"SELECT 1 FROM T_ORG_BIZRELATION t1 
join T_ORG_BIZRELATIONENTRY t2 on t1.FBizRelationID=t2.FBizRelationID 
WHERE t2.FRelationOrgID = @OrgId and t1.FBRTypeID = @BrType";
            }
            else
            {
                strSql = @"SELECT 1 FROM T_ORG_BIZRELATION t1 
join T_ORG_BIZRELATIONENTRY t2 on t1.FBizRelationID=t2.FBizRelationID 
WHERE t2.FOrgID = @OrgId and t1.FBRTypeID = @BrType";
            }
            List<SqlParam> aryParam = new List<SqlParam>();
            aryParam.Add(new SqlParam("@OrgId", KDDbType.Int64, orgId));
            // brTypeId must be numeric text, because Convert.ToInt64 throws on anything else.
            aryParam.Add(new SqlParam("@BrType", KDDbType.Int64, Convert.ToInt64(brTypeId)));
            // True only when the scalar is exactly 1. With no matching relation, ExecuteScalar
            // returns the default 0 and the result is false.
            return DBUtils.ExecuteScalar<int>(ctx, strSql, 0, aryParam.ToArray()) == 1;
        }

        /// <summary>
        /// 获取用户操作员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <param name="orgId"></param>
        /// <param name="opertype"></param>
        /// <returns></returns>
        public long GetUserOperatorId(Context ctx, long userId, long orgId, string opertype)
        {
            // Follows user, linked person, staff and operator entry. Only staff with forbid status
            // 'A' and document status 'C', operator entries flagged FISUSE '1', and the requested
            // type and business org count.
            string strSql = @"SELECT t0.FENTRYID 
FROM T_BD_OPERATORENTRY t0
join T_BD_STAFF t1 on t0.FSTAFFID=t1.FSTAFFID and t1.FFORBIDSTATUS = 'A' AND t1.FDOCUMENTSTATUS='C'
JOIN T_SEC_USER t3 on t1.FPERSONID = t3.FLINKOBJECT
WHERE t3.FUSERID = @UserId and t0.FOPERATORTYPE = @OpType and t0.FBIZORGID=@OrgId and t0.FISUSE='1'";

            List<SqlParam> aryParam = new List<SqlParam>();
            aryParam.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            aryParam.Add(new SqlParam("@OpType", KDDbType.String, opertype));
            aryParam.Add(new SqlParam("@OrgId", KDDbType.Int64, orgId));
            // Returns the entry id from the first result row, or 0L when the user has no
            // qualifying operator entry.
            return DBUtils.ExecuteScalar<long>(ctx, strSql, 0L, aryParam.ToArray());
        }

        /// <summary>
        /// Collects every in-use operator entry id for the user across all organisations and
        /// operator types. This query does not apply the staff forbid/document status filters that
        /// GetUserOperatorId uses.
        /// </summary>
        public List<long> GetUserAllOperatorId(Context ctx, long userId)
        {
            List<long> ListSRC = new List<long>();
            string strSql = @"SELECT t0.FENTRYID 
FROM T_BD_OPERATORENTRY t0
join T_BD_STAFF t1 on t0.FSTAFFID=t1.FSTAFFID
JOIN T_SEC_USER t3 on t1.FPERSONID = t3.FLINKOBJECT
WHERE t3.FUSERID = @UserId and t0.FISUSE='1' ";
            SqlParam p = new SqlParam("@UserId", KDDbType.Int64, userId);
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql, p))
            {
                while (dataReader.Read())
                {
                    ListSRC.Add(Convert.ToInt64(dataReader["FENTRYID"]));
                }
                dataReader.Close();
            }
            return ListSRC;
        }

        /// <summary>
        /// 获取用户的可查询类型操作员组
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId">用户ID</param>
        /// <param name="opertype">操作员类型</param>
        /// <returns>以逗号分隔的操作员组ID,没有授权操作员组返回NULL，无权查询所有</returns>
        public string GetOperatorGroupIds(Context ctx, long userId, string opertype)
        {
            // Gathers the operator group ids reachable from the user's operator entries of the
            // given type. Entry usage and staff status are not filtered here.
            List<long> ListSRC = new List<long>();
            string strSql = @" 
        SELECT T0.FOPERATORGROUPID FROM T_BD_OPERATORDETAILS T0
        LEFT JOIN  T_BD_OPERATORENTRY T1  ON T0.FENTRYID=T1.FENTRYID
        INNER JOIN T_BD_STAFF T2 ON T1.FSTAFFID=T2.FSTAFFID
        JOIN T_SEC_USER T3 ON T2.FPERSONID = T3.FLINKOBJECT
         WHERE T3.FUSERID = @UserId AND T1.FOPERATORTYPE = @OpType";
            List<SqlParam> listParm = new List<SqlParam>();
            listParm.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            listParm.Add(new SqlParam("@OpType", KDDbType.String, opertype));
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql, listParm))
            {
                while (dataReader.Read())
                {
                    ListSRC.Add(Convert.ToInt64(dataReader["foperatorgroupid"]));
                }
            }
            if ((ListSRC != null) && (ListSRC.Count > 0))
            {
                // Groups 5 and 7 produce " 0,5,7": a leading space and a 0 placed before the real
                // ids, ready to drop into an IN list.
                return string.Format(" 0,{0}", string.Join(",", ListSRC.ToArray()));
            }
            // Null means the user has no group of this type. Per the summary, the caller then
            // treats the user as allowed to query everything.
            return null;
        }

        /// <summary>
        /// 获取用户操作员组内码
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<long> GetUserAllOperatorGroupId(Context ctx, long userId)
        {
            // Same join as GetOperatorGroupIds without the operator type filter. Ids are added in
            // reader order, and a group reached through several entries appears several times.
            List<long> lstGroupId = new List<long>();
            string strSql = @" 
        SELECT T0.FOPERATORGROUPID FROM T_BD_OPERATORDETAILS T0
        LEFT JOIN  T_BD_OPERATORENTRY T1  ON T0.FENTRYID=T1.FENTRYID
        INNER JOIN T_BD_STAFF T2 ON T1.FSTAFFID=T2.FSTAFFID
        JOIN T_SEC_USER T3 ON T2.FPERSONID = T3.FLINKOBJECT
         WHERE T3.FUSERID = @UserId ";
            SqlParam p = new SqlParam("@UserId", KDDbType.Int64, userId);
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql, p))
            {
                while (dataReader.Read())
                {
                    lstGroupId.Add(Convert.ToInt64(dataReader["foperatorgroupid"]));
                }
                dataReader.Close();
            }
            return lstGroupId;
        }

        /// <summary>
        /// 获取用户人员对应的部门ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<long> GetMyDepartment(Context ctx, long userId)
        {
            // Returns the department of every audited ('C'), non-forbidden ('A') staff record
            // linked to the user's person, so one user can yield several departments, or none.
            List<long> ListSRC = new List<long>();
            string strSql = @"SELECT  T1.FDEPTID FROM T_BD_STAFF T1 
INNER JOIN T_SEC_USER T2 ON T1.FPERSONID = T2.FLINKOBJECT
WHERE T1.FDOCUMENTSTATUS='C' AND T1.FFORBIDSTATUS='A' AND T2.FUSERID =  @UserId ";

            SqlParam p = new SqlParam("@UserId", KDDbType.Int64, userId);
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql, p))
            {
                while (dataReader.Read())
                {
                    ListSRC.Add(Convert.ToInt64(dataReader["FDEPTID"]));
                }
                dataReader.Close();
            }
            return ListSRC;
        }

        /// <summary>
        /// 获取用户人员
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public List<long> GetMyStaff(Context ctx, long userId)
        {
            // Unlike GetMyDepartment, only the document status is checked, so forbidden staff
            // records linked to the user are included.
            List<long> ListSRC = new List<long>();
            string strSql = @"SELECT T1.FSTAFFID FROM T_BD_STAFF T1 
INNER JOIN T_SEC_USER T2 ON T1.FPERSONID = T2.FLINKOBJECT
WHERE T1.FDOCUMENTSTATUS='C' AND T2.FUSERID = @UserId ";
            SqlParam p = new SqlParam("@UserId", KDDbType.Int64, userId);
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql, p))
            {
                while (dataReader.Read())
                {
                    ListSRC.Add(Convert.ToInt64(dataReader["FSTAFFID"]));
                }
                dataReader.Close();
            }
            return ListSRC;
        }

        /// <summary>
        /// Restricts staff to one use organisation and also requires the user account itself to
        /// have forbid status 'A'.
        /// </summary>
        public List<long> GetUserStaffInUseOrg(Context ctx, long userId, long useOrgId)
        {
            List<long> ListSRC = new List<long>();
            string strSql = @"SELECT T1.FSTAFFID FROM T_BD_STAFF T1 
INNER JOIN T_SEC_USER T2 ON T1.FPERSONID = T2.FLINKOBJECT
WHERE T1.FDOCUMENTSTATUS='C' AND T1.FFORBIDSTATUS = 'A' AND T2.FFORBIDSTATUS = 'A' AND T2.FUSERID = @UserId and T1.fuseorgid=@useOrgId ";

            List<SqlParam> listParam = new List<SqlParam>();
            listParam.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            listParam.Add(new SqlParam("@useOrgId", KDDbType.Int64, useOrgId));
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSql, listParam))
            {
                while (dataReader.Read())
                {
                    ListSRC.Add(Convert.ToInt64(dataReader["FSTAFFID"]));
                }
                dataReader.Close();
            }
            return ListSRC;
        }

        /// <summary>
        /// Same staff filter as GetUserStaffInUseOrg except the user's forbid status. It returns
        /// FSTAFFID and FDEPTID together as dynamic objects, one per staff row.
        /// </summary>
        public DynamicObjectCollection GetUserStaffMsgInUseOrg(Context ctx, long userId, long useOrgId)
        {
            string strSql = @"SELECT T1.FSTAFFID, T1.FDEPTID FROM T_BD_STAFF T1 
INNER JOIN T_SEC_USER T2 ON T1.FPERSONID = T2.FLINKOBJECT
WHERE T1.FDOCUMENTSTATUS='C' AND T1.FFORBIDSTATUS='A' AND T2.FUSERID = @UserId and T1.fuseorgid=@useOrgId ";

            List<SqlParam> listParam = new List<SqlParam>();
            listParam.Add(new SqlParam("@UserId", KDDbType.Int64, userId));
            listParam.Add(new SqlParam("@useOrgId", KDDbType.Int64, useOrgId));
            return DBUtils.ExecuteDynamicObject(ctx, strSql, null, null, CommandType.Text, listParam.ToArray());
        }

        /// <summary>
        /// 获取组织期初清掉数据后的库存关账时间中最小的一个时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgIds">组织列表</param>
        /// <returns></returns>
        public Dictionary<long, DateTime> GetMinSTKCloseDateAfterClear(Context ctx, List<long> orgIds)
        {
            // A null or empty org list returns null, not an empty dictionary.
            if (orgIds == null || orgIds.Count < 1)
            {
                return null;
            }
            // 初始动态期初损坏时间，表示不需要卡控
            DateTime dtMinDate = DateTime.MaxValue;
            // 是否清空及清空时间
            IUserParameterService objService = Kingdee.BOS.App.ServiceHelper.GetService<IUserParameterService>();
            // Loads the "ClearAndInitDeadLine" user parameter with -1 as the user argument and ""
            // as the fallback. A blank result means no clear was recorded and the method returns
            // null.
            string strDate = objService.Load(ctx, "ClearAndInitDeadLine", -1, "");
            if (string.IsNullOrWhiteSpace(strDate) || strDate.Length < 1)
            {
                return null;
            }
            else
            {
                // An unparsable value returns null. A successful parse overwrites the
                // DateTime.MaxValue set earlier.
                if (DateTime.TryParse(strDate, out dtMinDate))
                {
                    // MaxValue and MinValue count as "no deadline" and also give null, so a
                    // non-null result always rests on a real cleared date.
                    if (dtMinDate == DateTime.MaxValue || dtMinDate == DateTime.MinValue)
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }

            // 初始化返回期初库存关账打到时间
            Dictionary<long, DateTime> dicCloseDate = new Dictionary<long, DateTime>();
            // Every requested org starts at DateTime.MaxValue, so orgs with no close after the
            // deadline still get an entry. Duplicate ids in orgIds just overwrite the same key.
            foreach (long id in orgIds)
            {
                dicCloseDate[id] = DateTime.MaxValue;
            }
            // For each requested org, takes the earliest STK close date strictly later than the
            // deadline. The org list is split from one table-valued parameter, and the cardinality
            // hint receives the distinct id count.
            string strSql = string.Format(@"SELECT T1.FORGID,MIN(T1.FCLOSEDATE) FROM T_STK_CLOSEPROFILE T1 
INNER JOIN (select /*+ cardinality(b {0})*/ FID FROM  table(fn_StrSplit(@FID,',',1)) b) T2 ON T1.FORGID = T2.FID WHERE T1.FCATEGORY = @Categary
AND T1.FCLOSEDATE > @MinDate GROUP BY T1.FORGID", orgIds.Distinct().Count());
            List<SqlParam> lstParam = new List<SqlParam>();
            lstParam.Add(new SqlParam("@Categary", KDDbType.String, "STK"));
            lstParam.Add(new SqlParam("@MinDate", KDDbType.DateTime, dtMinDate));
            // Distinct ids are passed as an integer-table parameter, so the list length does not
            // change the SQL text.
            lstParam.Add(new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray()));

            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, lstParam))
            {
                while (reader.Read())
                {
                    // Overwrites the MaxValue placeholder. For orgs 101 and 102, if only 101 has
                    // closes after the deadline, 101 maps to its earliest such close and 102 stays
                    // MaxValue.
                    dicCloseDate[Convert.ToInt64(reader[0])] = Convert.ToDateTime(reader[1]);
                }
                reader.Close();
            }
            return dicCloseDate;
        }

        /// <summary>
        /// 事务之外执行DDL操作
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="ddlSql"></param>
        public static void ExecuteDDLSqlInTrans(Context ctx, string ddlSql)
        {
            // Blank statements are ignored.
            if (string.IsNullOrWhiteSpace(ddlSql))
            {
                return;
            }
            // SQL Server可不用挂起
            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // On SQL Server the statement runs on the current connection, inside any ambient
                // transaction.
                DBUtils.Execute(ctx, ddlSql);
                return;
            }
            // Elsewhere, Suppress runs the DDL with no ambient transaction, so an implicit commit
            // from the DDL cannot affect the caller's transaction.
            using (KDTransactionScope ts = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(ctx, ddlSql);
            }
        }

        /// <summary>
        /// 删除临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="tableName"></param>
        public static void DropTmpTable(Context ctx, string tableName)
        {
            // A blank name is ignored, so callers may pass an unset name.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return;
            }

            // Releases the name through IDBService.DeleteTemporaryTableName rather than issuing a
            // DROP here. BreakDroppedLots uses this when it has nothing to insert.
            IDBService service = ServiceHelper.GetService<IDBService>();
            service.DeleteTemporaryTableName(ctx, new string[] { tableName });
        }

        public void DropSessionTmpTable(Context ctx, List<string> lstTableName)
        {
            // An empty list returns before a session is opened.
            if (lstTableName.Count == 0)
            {
                return;
            }
            // All drops share one session scope, so session-bound temporary tables created in the
            // same kind of scope can be dropped.
            using (SessionScope sessionScope = new SessionScope())
            {
                foreach (string tmpTable in lstTableName)
                {
                    DBUtils.DropSessionTemplateTable(ctx, tmpTable);
                }
            }
        }

        /// <summary>
        /// 获取库存关账日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="stockOrgId">库存组织</param>
        /// <returns></returns>
        public static Dictionary<long, System.DateTime> GetStkCloseDate(Context ctx, List<long> stockOrgId)
        {
            // 取存货组织的最新关账时间
            string strSql = string.Format(@"SELECT MAX(FCLOSEDATE) AS FCLOSEDATE, FORGID FROM T_STK_CLOSEPROFILE WHERE FORGID IN ({0}) AND FCATEGORY = 'STK' GROUP BY FORGID",
                string.Join(",", stockOrgId.ToArray()));
            // One entry per organisation that has at least one STK close record, holding its
            // latest close date. Organisations without records are absent, and GROUP BY guarantees
            // one row per org, so Add sees no duplicate key.
            Dictionary<long, System.DateTime> dicCloseDate = new Dictionary<long, DateTime>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql))
            {
                while (reader.Read())
                {
                    dicCloseDate.Add(Convert.ToInt64(reader["FORGID"]), Convert.ToDateTime(reader["FCLOSEDATE"]));
                }
                reader.Close();
            }
            return dicCloseDate;
        }

        /// <summary>
        /// 获取业务发生时库存关账日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="stockOrgId">库存组织</param>
        /// <param name="queryDate">查询业务处理时点日期</param>
        /// <returns></returns>
        public static Dictionary<long, System.DateTime> GetStkCloseDate(Context ctx, List<long> stockOrgId, System.DateTime queryDate)
        {
            // 取存货组织在业务发生时的库存关账时间
            string strSql = string.Format(@"SELECT MAX(FCLOSEDATE) AS FCLOSEDATE, FORGID FROM T_STK_CLOSEPROFILE WHERE FORGID IN ({0}) AND FCATEGORY = 'STK' AND FCLOSEDATE<=@QueryDate GROUP BY FORGID",
                string.Join(",", stockOrgId.ToArray()));
            // The second overload keeps only closes on or before queryDate, giving the close date
            // in force at that time. For closes at two earlier points and one later point, the
            // later of the two earlier ones is returned.
            SqlParam p = new SqlParam("@QueryDate", DbType.DateTime, queryDate);
            Dictionary<long, System.DateTime> dicCloseDate = new Dictionary<long, DateTime>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql, p))
            {
                while (reader.Read())
                {
                    dicCloseDate.Add(Convert.ToInt64(reader["FORGID"]), Convert.ToDateTime(reader["FCLOSEDATE"]));
                }
                reader.Close();
            }
            return dicCloseDate;
        }

        public Dictionary<long, System.DateTime> GetInvEndInitialDate(Context ctx, List<long> stockOrgId)
        {
            // 取库存结束初始化日期
            string strSql = string.Format(@"SELECT FVALUE, FORGID FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = 'STK' AND FKEY = 'InvEndInitialDate' AND FORGID IN ({0}) ",
                string.Join(",", stockOrgId.ToArray()));
            // Maps each organisation to its stored InvEndInitialDate profile value. Ids are joined
            // straight into the IN list, so the list must hold at least one id.
            Dictionary<long, System.DateTime> dicCloseDate = new Dictionary<long, DateTime>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, strSql))
            {
                while (reader.Read())
                {
                    // Organisations whose value is DBNull or blank are skipped and do not appear
                    // in the dictionary.
                    if (reader["FVALUE"] is DBNull || reader["FVALUE"].ToString() == null || string.IsNullOrWhiteSpace(reader["FVALUE"].ToString()))
                    {
                        continue;
                    }
                    // The stored text is converted with Convert.ToDateTime, so it must be a date
                    // string that the current culture can read.
                    dicCloseDate.Add(Convert.ToInt64(reader["FORGID"]), Convert.ToDateTime(reader["FVALUE"]));
                }
                reader.Close();
            }
            return dicCloseDate;
        }

        /// <summary>
        /// 从关联单据体对象里获取属性值
        /// </summary>
        /// <param name="field"></param>
        /// <param name="entity"></param>
        /// <returns></returns>
        public static object GetFieldValueFromEntity(Kingdee.BOS.Core.Metadata.FieldElement.Field field, Kingdee.BOS.Orm.DataEntity.DynamicObject entity)
        {
            // Returns null when either the field or the entity is missing.
            if (field == null || entity == null)
            {
                return null;
            }
            object value = null;
            // The field belongs to one entity type. The value is read from whichever of the
            // entity, its parent or its grandparent has that type.
            DynamicObjectType objType = field.Entity.DynamicObjectType;

            // Direct match: the field lives on the entity itself.
            if (objType.Equals(entity.DynamicObjectType))
            {
                value = field.DynamicProperty.GetValue(entity);
            }
            else
            {
                // The entity is assumed to have a parent once the direct type check fails, because
                // parent is used without a null check.
                DynamicObject parent = (DynamicObject)entity.Parent;
                if (objType.Equals(parent.DynamicObjectType))
                {
                    value = field.DynamicProperty.GetValue(parent);
                }
                else
                {
                    // The walk goes up at most two levels; if neither ancestor matches, null is
                    // returned.
                    parent = (DynamicObject)parent.Parent;
                    if (parent != null && objType.Equals(parent.DynamicObjectType))
                    {
                        value = field.DynamicProperty.GetValue(parent);
                    }
                }
            }
            return value;
        }
    }
}
