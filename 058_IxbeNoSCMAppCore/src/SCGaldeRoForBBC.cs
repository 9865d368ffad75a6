/*
 * Reports available inventory quantity for requests keyed by organization and material, with an
 * optional warehouse and auxiliary property. The list overload sends a single request to the
 * scalar overload. For more requests it loads the accepted ones into a session temp table inside a
 * transaction and runs one dialect-specific query for all of them. Both paths count only inventory
 * whose stock status type is '0', subtract quantities held by reserve links against inventory, and
 * apply the base-data sharing condition from CommonService. Results come back as new
 * BBCAVBQueryArgs objects carrying the request keys and BaseUnitAvbQty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using IxbeNo.BD.Contracts.SCM;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.SCM.Args;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using System.Data;
using System.Transactions;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// Has no fields; each call builds its own CommonService and SQL, so calls share no instance
    /// state.
    /// </summary>
    public class SCGaldeRoForBBC : ISCGaldeRoForBBC
    {
        #region 电商库存查询接口

        /// <summary>
        ///  库存可用库存查询
        /// </summary>
        public List<BBCAVBQueryArgs> GetAvailableStockQty(Context ctx, List<BBCAVBQueryArgs> args)
        {
            #region 参数检查

            // A null or empty list returns null, not an empty list.
            if (args == null || args.Count < 1)
            {
                return null;
            }
            // 只有一行走原来的接口
            if (args.Count == 1)
            {
                // A single request goes through the scalar query, so the result always has exactly
                // one element, and that element is null when the request itself was null.
                BBCAVBQueryArgs retVal1 = GetAvailableStockQty(ctx, args[0]);
                return new List<BBCAVBQueryArgs>() { retVal1 };
            }

            #endregion

            #region 处理

            // 查询数据
            string tableName = "TM_STK_BBCAVBINVQUERY";
            // userInv decides which reservations are subtracted. When true, every reserve link
            // entry whose supply form is STK_Inventory counts. When false, only entries with link
            // type '4' count.
            CommonService cmnserv = new CommonService();
            // 模型库开关
            bool userInv = cmnserv.IsUsePLNReserve(ctx);
            // These conditions start by tying the material row to the inventory's stock
            // organization. GetBaseDataShareString may rewrite them by reference, and only
            // orgCondition1 is placed into the SQL below.
            string orgCondition1 = " AND TM.FUSEORGID = TI.FSTOCKORGID";
            string orgCondition2 = " AND TB.FUSEORGID = TI.FSTOCKORGID";
            string orgCondition3 = " AND TSK.FUSEORGID = TI.FSTOCKORGID";
            CommonService.GetBaseDataShareString(ctx, ref orgCondition1, ref orgCondition2, ref orgCondition3);
            // Column list for the session temp table; its column names match the DataTable columns
            // built next, which BulkInserts loads into it.
            string createTmpTable = "(FSEQ INT NOT NULL DEFAULT(0), FORGID INT NOT NULL DEFAULT(0),FMATERIALID INT NOT NULL DEFAULT(0),FSTOCKID INT NOT NULL DEFAULT(0),FAUXPROPID INT NOT NULL DEFAULT(0))";
            DataTable tmpdt = new DataTable(tableName);
            DataColumn dc = new DataColumn("FSEQ", typeof(System.Int64));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            tmpdt.Columns.Add(dc);
            dc = new DataColumn("FORGID", typeof(System.Int64));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            tmpdt.Columns.Add(dc);
            dc = new DataColumn("FMATERIALID", typeof(System.Int64));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            tmpdt.Columns.Add(dc);
            dc = new DataColumn("FSTOCKID", typeof(System.Int64));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            tmpdt.Columns.Add(dc);
            dc = new DataColumn("FAUXPROPID", typeof(System.Int64));
            dc.AllowDBNull = false;
            dc.DefaultValue = 0;
            tmpdt.Columns.Add(dc);
            // seq numbers only accepted rows, so it stays contiguous. For example, requests (org
            // 1, material 5), (org 0, material 7), (org 1, material 6, stock 3) get FSEQ 1 and 2,
            // and the middle one is dropped. The query groups by FSEQ, which keeps duplicate
            // requests apart.
            int seq = 1;
            foreach (BBCAVBQueryArgs item in args)
            {
                // Requests whose organization or material is zero or negative are left out, and
                // they get no result row at all, unlike the scalar overload, which echoes its
                // request back.
                if (item.OrgId > 0 && item.MaterialId > 0)
                {
                    DataRow dr = tmpdt.NewRow();
                    dr.BeginEdit();
                    dr["FSEQ"] = seq;
                    dr["FORGID"] = item.OrgId;
                    dr["FMATERIALID"] = item.MaterialId;
                    dr["FSTOCKID"] = item.StockId;
                    dr["FAUXPROPID"] = item.AuxPropId;
                    dr.EndEdit();
                    tmpdt.Rows.Add(dr);
                    seq++;
                }
            }
            // When every request was filtered out, the method returns null instead of an empty
            // list.
            if (tmpdt.Rows.Count < 1)
            {
                // 完全都没有数据，不查询
                return null;
            }
            List<BBCAVBQueryArgs> lstRetVal = new List<BBCAVBQueryArgs>();
            // Table creation, indexing, the query and the drop all run inside one transaction and
            // one session scope; scope.Complete is reached only if every step before it succeeds.
            using (var scope = new KDTransactionScope(TransactionScopeOption.Required))
            {
                using (var scope1 = new SessionScope())
                {
                    // The platform returns the actual table name. It replaces the logical name on
                    // the DataTable, so BulkInserts targets the right table, and it is also used
                    // in the SQL text.
                    tableName = DBUtils.CreateSessionTemplateTable(ctx, tableName, createTmpTable);
                    tmpdt.TableName = tableName;
                    DBUtils.BulkInserts(ctx, tmpdt);
                    // Indexes FMATERIALID, which every branch of the query joins on; the index
                    // name comes from the returned table name with "#TM" replaced by "IMD".
                    string strSql = string.Format("CREATE INDEX {0} ON {1}(FMATERIALID) ", tableName.Replace("#TM", "IMD"), tableName);
                    DBUtils.CreateSessionTemplateTableIndex(ctx, strSql);
                    strSql = "";
                    List<SqlParam> lstSqlParam = new List<SqlParam>();
                    // The two variants run the same query. SQL Server uses @ parameters and
                    // ISNULL; other databases use : parameters, NVL and a cardinality hint
                    // carrying the temp table's row count.
                    if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
                    {
                        // The TV CTE gives each inventory row's available quantity: its base
                        // quantity minus the reserved quantity summed over its reserve link
                        // entries. For example, 100 on hand with reservations of 20 and 10 gives
                        // 70. The four UNION ALL branches split temp rows by whether stock and
                        // auxiliary property are zero, so each row lands in exactly one branch,
                        // and a zero key leaves that dimension unfiltered. LEFT JOIN with SUM over
                        // ISNULL gives one row per FSEQ, reporting 0 when no inventory matches.
                        strSql = string.Format(
                    @"/*dialect*/
WITH TV AS (SELECT TI.FSTOCKORGID,TM.FMATERIALID,TI.FSTOCKID,TI.FAUXPROPID,TI.FBASEQTY-ISNULL(TSUB.FBASEQTY,0) FBASEQTY 
     FROM T_STK_INVENTORY TI INNER JOIN T_BD_STOCKSTATUS TSS ON TI.FSTOCKSTATUSID = TSS.FSTOCKSTATUSID 
    INNER JOIN T_BD_MATERIAL TM ON TI.FMATERIALID = TM.FMASTERID {0}
     LEFT JOIN (SELECT TLKE.FSUPPLYINTERID AS FINVENTRYID, SUM(TLKE.FBASEQTY) AS FBASEQTY
             FROM T_PLN_RESERVELINKENTRY TLKE INNER JOIN T_PLN_RESERVELINK TLKH ON TLKE.FID = TLKH.FID
            WHERE TLKE.FSUPPLYFORMID = @InvFormId {1}
            GROUP BY TLKE.FSUPPLYINTERID) TSUB 
       ON TI.FID = TSUB.FINVENTRYID WHERE TSS.FTYPE = @AvbType0)
SELECT T0.FSEQ,T0.FORGID,T0.FMATERIALID,T0.FSTOCKID,0 FAUXPROPID,SUM(ISNULL(TV.FBASEQTY,0)) FBASEQTY FROM {2} T0 
LEFT JOIN TV ON T0.FORGID = TV.FSTOCKORGID AND T0.FMATERIALID = TV.FMATERIALID AND T0.FSTOCKID = TV.FSTOCKID
WHERE T0.FSTOCKID <> 0 AND T0.FAUXPROPID = 0
GROUP BY T0.FSEQ,T0.FORGID,T0.FMATERIALID,T0.FSTOCKID
UNION ALL
SELECT T0.FSEQ,T0.FORGID,T0.FMATERIALID,0 FSTOCKID,0 FAUXPROPID,SUM(ISNULL(TV.FBASEQTY,0)) FBASEQTY FROM {2} T0 
LEFT JOIN TV ON T0.FORGID = TV.FSTOCKORGID AND T0.FMATERIALID = TV.FMATERIALID 
WHERE T0.FSTOCKID = 0 AND T0.FAUXPROPID = 0
GROUP BY T0.FSEQ,T0.FORGID,T0.FMATERIALID
UNION ALL 
SELECT T0.FSEQ,T0.FORGID,T0.FMATERIALID,T0.FSTOCKID,T0.FAUXPROPID,SUM(ISNULL(TV.FBASEQTY,0)) FBASEQTY FROM {2} T0 
LEFT JOIN TV ON T0.FMATERIALID = TV.FMATERIALID AND T0.FORGID = TV.FSTOCKORGID AND T0.FSTOCKID = TV.FSTOCKID AND T0.FAUXPROPID = TV.FAUXPROPID
WHERE T0.FSTOCKID <> 0 AND T0.FAUXPROPID <> 0
GROUP BY T0.FSEQ,T0.FORGID,T0.FMATERIALID,T0.FSTOCKID,T0.FAUXPROPID
UNION ALL
SELECT T0.FSEQ,T0.FORGID,T0.FMATERIALID,0 FSTOCKID,T0.FAUXPROPID,SUM(ISNULL(TV.FBASEQTY,0)) FBASEQTY FROM {2} T0 
LEFT JOIN TV ON T0.FMATERIALID = TV.FMATERIALID AND T0.FORGID = TV.FSTOCKORGID AND T0.FAUXPROPID = TV.FAUXPROPID
WHERE T0.FSTOCKID = 0 AND T0.FAUXPROPID <> 0
GROUP BY T0.FSEQ,T0.FORGID,T0.FMATERIALID,T0.FAUXPROPID",
                        orgCondition1,
                        userInv ? "" : " AND TLKE.FLINKTYPE = @LockStock ",
                        tableName);
                        lstSqlParam.Add(new SqlParam("@InvFormId", KDDbType.String, "STK_Inventory"));
                        // @LockStock is added only when the SQL contains that fragment, that is,
                        // when userInv is false.
                        if (!userInv)
                        {
                            lstSqlParam.Add(new SqlParam("@LockStock", KDDbType.String, "4"));
                        }
                        lstSqlParam.Add(new SqlParam("@AvbType0", KDDbType.String, "0"));
                    }
                    else
                    {
                        // Here {2} is the row count fed to the cardinality hint and {3} is the
                        // table name, one placeholder more than the SQL Server text.
                        strSql = string.Format(
                    @"/*dialect*/
WITH TV AS (SELECT TI.FSTOCKORGID,TM.FMATERIALID,TI.FSTOCKID,TI.FAUXPROPID,TI.FBASEQTY-NVL(TSUB.FBASEQTY,0) FBASEQTY 
     FROM T_STK_INVENTORY TI INNER JOIN T_BD_STOCKSTATUS TSS ON TI.FSTOCKSTATUSID = TSS.FSTOCKSTATUSID
	INNER JOIN T_BD_MATERIAL TM ON TI.FMATERIALID = TM.FMASTERID {0}
     LEFT JOIN (SELECT TLKE.FSUPPLYINTERID AS FINVENTRYID, SUM(TLKE.FBASEQTY) FBASEQTY
             FROM T_PLN_RESERVELINKENTRY TLKE INNER JOIN T_PLN_RESERVELINK TLKH ON TLKE.FID = TLKH.FID
            WHERE TLKE.FSUPPLYFORMID = :InvFormId {1}
            GROUP BY TLKE.FSUPPLYINTERID) TSUB 
	   ON TI.FID = TSUB.FINVENTRYID WHERE TSS.FTYPE = :AvbType0)
SELECT /*+ cardinality(T0 {2})*/ T0.FSEQ,T0.FORGID,T0.FMATERIALID,T0.FSTOCKID,0 FAUXPROPID,SUM(NVL(TV.FBASEQTY,0)) FBASEQTY FROM {3} T0 
LEFT JOIN TV ON T0.FMATERIALID = TV.FMATERIALID AND T0.FORGID = TV.FSTOCKORGID AND T0.FSTOCKID = TV.FSTOCKID
WHERE T0.FSTOCKID <> 0 AND T0.FAUXPROPID = 0
GROUP BY T0.FSEQ,T0.FORGID,T0.FMATERIALID,T0.FSTOCKID
UNION ALL
SELECT T0.FSEQ,T0.FORGID,T0.FMATERIALID,0 FSTOCKID,0 FAUXPROPID,SUM(NVL(TV.FBASEQTY,0)) FBASEQTY FROM {3} T0 
LEFT JOIN TV ON T0.FMATERIALID = TV.FMATERIALID AND T0.FORGID = TV.FSTOCKORGID 
WHERE T0.FSTOCKID = 0 AND T0.FAUXPROPID = 0
GROUP BY T0.FSEQ,T0.FORGID,T0.FMATERIALID
UNION ALL 
SELECT /*+ cardinality(T0 {2})*/ T0.FSEQ,T0.FORGID,T0.FMATERIALID,T0.FSTOCKID,T0.FAUXPROPID,SUM(NVL(TV.FBASEQTY,0)) FBASEQTY FROM {3} T0 
LEFT JOIN TV ON T0.FMATERIALID = TV.FMATERIALID AND T0.FORGID = TV.FSTOCKORGID AND T0.FSTOCKID = TV.FSTOCKID AND T0.FAUXPROPID = TV.FAUXPROPID
WHERE T0.FSTOCKID <> 0 AND T0.FAUXPROPID <> 0
GROUP BY T0.FSEQ,T0.FORGID,T0.FMATERIALID,T0.FSTOCKID,T0.FAUXPROPID
UNION ALL
SELECT /*+ cardinality(T0 {2})*/ T0.FSEQ,T0.FORGID,T0.FMATERIALID,0 FSTOCKID,T0.FAUXPROPID,SUM(NVL(TV.FBASEQTY,0)) FBASEQTY FROM {3} T0 
LEFT JOIN TV ON T0.FMATERIALID = TV.FMATERIALID AND T0.FORGID = TV.FSTOCKORGID AND T0.FAUXPROPID = TV.FAUXPROPID
WHERE T0.FSTOCKID = 0 AND T0.FAUXPROPID <> 0
GROUP BY T0.FSEQ,T0.FORGID,T0.FMATERIALID,T0.FAUXPROPID",
                        orgCondition1,
                        userInv ? "" : " AND TLKE.FLINKTYPE = :LockStock ",
                        tmpdt.Rows.Count,
                        tableName);
                        lstSqlParam.Add(new SqlParam(":InvFormId", KDDbType.String, "STK_Inventory"));
                        if (!userInv)
                        {
                            lstSqlParam.Add(new SqlParam(":LockStock", KDDbType.String, "4"));
                        }
                        lstSqlParam.Add(new SqlParam(":AvbType0", KDDbType.String, "0"));
                    }
                    // Each result row becomes a new BBCAVBQueryArgs. FSEQ is selected but not
                    // copied back, and the query has no ORDER BY, so results are identified only
                    // by their four key values. Two requests with identical keys give two
                    // identical rows.
                    using (IDataReader reader1 = DBUtils.ExecuteReader(ctx, strSql, lstSqlParam))
                    {
                        while (reader1.Read())
                        {
                            BBCAVBQueryArgs item = new BBCAVBQueryArgs();
                            item.OrgId = Convert.ToInt64(reader1["FORGID"]);
                            item.MaterialId = Convert.ToInt64(reader1["FMATERIALID"]);
                            item.StockId = Convert.ToInt64(reader1["FSTOCKID"]);
                            item.AuxPropId = Convert.ToInt64(reader1["FAUXPROPID"]);
                            item.BaseUnitAvbQty = Convert.ToDecimal(reader1["FBASEQTY"]);
                            lstRetVal.Add(item);
                        }
                        reader1.Close();
                    }
                    // The temp table is dropped inside the same session and transaction, before
                    // the scope is completed.
                    DBUtils.DropSessionTemplateTable(ctx, tableName);
                    scope.Complete();
                }
            }
            return lstRetVal;

            #endregion
        }

        /// <summary>
        /// 库存可用库存查询接口（单行）
        /// </summary>
        public BBCAVBQueryArgs GetAvailableStockQty(Context ctx, BBCAVBQueryArgs arg)
        {
            #region 参数检查

            // A null request returns null.
            if (arg == null)
            {
                return null;
            }
            // The result copies the four request keys; BaseUnitAvbQty is set only when the query
            // below runs.
            BBCAVBQueryArgs retVal = new BBCAVBQueryArgs();
            retVal.OrgId = arg.OrgId;
            retVal.MaterialId = arg.MaterialId;
            retVal.StockId = arg.StockId;
            retVal.AuxPropId = arg.AuxPropId;
            // A zero organization or material returns the copied keys without querying; negative
            // values are not stopped here and reach the query.
            if (arg.OrgId == 0 || arg.MaterialId == 0)
            {
                return retVal;
            }

            #endregion

            #region 处理

            CommonService cmnserv = new CommonService();
            // 模型库开关
            bool userInv = cmnserv.IsUsePLNReserve(ctx);
            string orgCondition1 = " AND TM.FUSEORGID = TI.FSTOCKORGID";
            string orgCondition2 = " AND TB.FUSEORGID = TI.FSTOCKORGID";
            string orgCondition3 = " AND TSK.FUSEORGID = TI.FSTOCKORGID";
            CommonService.GetBaseDataShareString(ctx, ref orgCondition1, ref orgCondition2, ref orgCondition3);
            // Sums available quantity over all matching inventory rows, using the same reservation
            // subtraction and status type '0' filter as the batch CTE. Warehouse and auxiliary
            // property filters are appended only when those ids are positive. For example, StockId
            // 0 sums across every warehouse of the organization.
            string strSql = string.Format(
                @"SELECT SUM(TI.FBASEQTY-ISNULL(TSUB.FBASEQTY,0)) FBASEQTY 
FROM T_STK_INVENTORY TI INNER JOIN T_BD_STOCKSTATUS TSS ON TI.FSTOCKSTATUSID = TSS.FSTOCKSTATUSID 
INNER JOIN T_BD_MATERIAL TM ON TI.FMATERIALID = TM.FMASTERID {0}
LEFT JOIN (SELECT TLKE.FSUPPLYINTERID AS FINVENTRYID, SUM(TLKE.FBASEQTY) AS FBASEQTY
        FROM T_PLN_RESERVELINKENTRY TLKE INNER JOIN T_PLN_RESERVELINK TLKH ON TLKE.FID = TLKH.FID
    WHERE TLKE.FSUPPLYFORMID = @InvFormId {1}
    GROUP BY TLKE.FSUPPLYINTERID) TSUB ON TI.FID = TSUB.FINVENTRYID 
WHERE TM.FMATERIALID = @MaterialId AND TI.FSTOCKORGID = @OrgId AND TSS.FTYPE = @AvbType0 {2} {3} ",
                orgCondition1,
                userInv ? "" : " AND TLKE.FLINKTYPE = @LockStock ",
                arg.StockId > 0 ? " AND TI.FSTOCKID = @StockId " : "",
                arg.AuxPropId > 0 ? " AND TI.FAUXPROPID = @AuxpropId " : "");
            // The parameters mirror the optional SQL fragments: LockStock only when userInv is
            // false, and StockId and AuxpropId only when their filters were appended.
            List<SqlParam> lstSqlParam = new List<SqlParam>();
            lstSqlParam.Add(new SqlParam("@InvFormId", KDDbType.String, "STK_Inventory"));
            if (!userInv)
            {
                lstSqlParam.Add(new SqlParam("@LockStock", KDDbType.String, "4"));
            }
            lstSqlParam.Add(new SqlParam("@MaterialId", KDDbType.Int64, arg.MaterialId));
            lstSqlParam.Add(new SqlParam("@OrgId", KDDbType.Int64, arg.OrgId));
            lstSqlParam.Add(new SqlParam("@AvbType0", KDDbType.String, "0"));
            if (arg.StockId > 0)
            {
                lstSqlParam.Add(new SqlParam("@StockId", KDDbType.Int64, arg.StockId));
            }
            if (arg.AuxPropId > 0)
            {
                lstSqlParam.Add(new SqlParam("@AuxpropId", KDDbType.Int64, arg.AuxPropId));
            }
            // ExecuteScalar is given 0.0M as its default value; in SQL, a SUM over no matching
            // rows yields NULL.
            retVal.BaseUnitAvbQty = DBUtils.ExecuteScalar<decimal>(ctx, strSql, 0.0M, lstSqlParam.ToArray());
            return retVal;

            #endregion
        }

        #endregion
    }
}
