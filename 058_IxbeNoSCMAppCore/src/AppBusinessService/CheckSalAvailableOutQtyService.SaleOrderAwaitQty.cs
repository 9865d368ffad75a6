/*
 * Computes, for each row of a caller's temp table of bills being checked, how much quantity other
 * open sale orders still await for the same material and stock dimensions. Qualifying sale order
 * entries are first written to a summary temp table, each with its pending quantity net of stock
 * locks. Transfer quantities can then be subtracted per entry. The remaining rows are matched
 * against the checked rows into a second temp table, and a MERGE writes the summed quantity into
 * FBASEAWAITQTY. Both temp table names live in instance fields, so the summary insert must finish
 * before the batch that reads it runs.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.SCM.App.Core.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    public partial class CheckSalAvailableOutQtyService : AbstractAppBusinessService
    {
        /// <summary>
        /// stockField and stockLocField are column names spliced into the select as SOE columns,
        /// and an empty value yields 0. tempTableName needs FID, FBILLSEQ, FMATERIALID,
        /// FBASEAWAITQTY and the dimension columns used in the match. statusFilter is raw SQL
        /// appended after AND.
        /// </summary>
        private void CountAwaitQtyBySaleOrder(string stockField, string stockLocField, long[] stockOrgIdArray, long[] materialMasterIdArray, string tempTableName, string statusFilter, string baseBillName, bool isWaitQtyByTransfer)
        {
            CommonService commonService = new CommonService();
            // When reserves are not in use, the lock subquery adds a filter so that only reserve
            // link entries with FLINKTYPE '4' count as locked quantity.
            bool usePlnReserve = commonService.IsUsePLNReserve(uContex);
            string strSQL = string.Empty;
            string strSQL2 = string.Empty;
            List<SqlObject> list = new List<SqlObject>();
            // The new summary table's name fills placeholder 3 of the insert below and is read
            // again by the follow-up query and the match insert.
            tmpTableForSummaryAvbQTY = CreteTempTableForSummaySaleOrder();
            string strSQL3 = string.Empty;
            // Pending quantity is order qty + return-replenish qty − linked transfer qty − locked
            // qty. For example, 100 + 10 − 20 − 30 gives 60. An entry is kept only while stock-out
            // minus return-replenish is below order qty: 40 − 10 = 30 < 100 qualifies. It must
            // also be open, uncancelled, not MRP-closed or terminated, and not a STRAIGHT business
            // type.
            strSQL = string.Format(@"
INSERT  INTO {3} 
(FMASTERID,FENTRYID,FBILLSEQ, FSTOCKBASEQTY,FSTOCKBASEREBACKQTY,FSTOCKBASESTOCKOUTQTY,FBASETRANSJOINQTY,FBASELOCKQTY,FSUMBASEUNITQTY,FSTOCKORGID,FSTOCKID,FSTOCKLOCID,FAUXPROPID,
FMTONO,FBOMID,FLOT,FLOTTEXT,FPRODUCEDATE,FEXPIRYDATE,FSTOCKSTATUSID,FOWNERTYPEID,FOWNERID,FID,FDOCUMENTSTATUS)
  
SELECT TBM.FMASTERID AS FMASTERID,
       SOE.FENTRYID, --分录
       SOE.FSEQ AS FBILLSEQ, --行号
       SOE.FSTOCKBASEQTY, --库存基本数量
       SOEE.FSTOCKBASEREBACKQTY, --退货补货数量
       SOEE.FSTOCKBASESTOCKOUTQTY, --累计出库数量
       SOER.FBASETRANSJOINQTY, --关联调拨数量
       ISNULL(TKE.FBASELOCKQTY, 0) AS FBASELOCKQTY,--锁库或预留数量
       SOE.FSTOCKBASEQTY + SOEE.FSTOCKBASEREBACKQTY - SOER.FBASETRANSJOINQTY - ISNULL(TKE.FBASELOCKQTY, 0) AS FSUMBASEUNITQTY,--待发量
       SOE.FSTOCKORGID AS FSTOCKORGID,--库存组织
       {0} ,--仓库ID
       {1} ,--仓位ID
       SOE.FAUXPROPID AS FAUXPROPID,--辅助属性
       SOE.FMTONO AS FMTONO,--计划跟踪号
       ISNULL(TBOM.FMASTERID,0) AS FBOMID,--BOM
       --ISNULL(TBDLM.FLOTID,0) AS FLOT,--批号Id
       --ISNULL(TBDLM.FNUMBER, N' ') AS FLOTTEXT,--批号编码
       ISNULL(SOE.FLOT,0) AS FLOT,--批号Id
       ISNULL(SOE.FLOT_TEXT, N' ') AS FLOTTEXT,--批号编码
       ISNULL(SOE.FPRODUCEDATE,@MINTIME1) AS FPRODUCEDATE,--生产日期
       ISNULL(SOE.FEXPIRYDATE,@MINTIME2) AS FEXPIRYDATE,--过期日期
       10000 AS FSTOCKSTATUSID,--库存状态
       SOE.FOWNERTYPEID AS FOWNERTYPEID,--货主类型
       SOE.FOWNERID AS FOWNERID,--货主
       SO.FBILLNO FID,--单据编号
       SO.FDOCUMENTSTATUS FDOCUMENTSTATUS--业务状态
   FROM T_SAL_ORDERENTRY SOE
 INNER JOIN T_SAL_ORDERENTRY_E SOEE
    ON SOEE.FENTRYID = SOE.FENTRYID
 INNER JOIN T_SAL_ORDERENTRY_D SOED
    ON SOED.FENTRYID = SOE.FENTRYID
 INNER JOIN T_SAL_ORDERENTRY_R SOER
    ON SOER.FENTRYID = SOE.FENTRYID
 INNER JOIN T_SAL_ORDER SO
    ON SO.FID = SOE.FID
 INNER JOIN T_BD_MATERIAL TBM
    ON TBM.FMATERIALID = SOE.FMATERIALID
  --LEFT JOIN T_BD_LOTMASTER TBDLM
    --ON TBDLM.FNUMBER = SOE.FLOT_TEXT
   --AND SOE.FLOT = TBDLM.FLOTID
   --AND TBDLM.FMATERIALID = TBM.FMASTERID
   --AND TBDLM.FBIZTYPE = '1'
   --AND TBDLM.FUSEORGID = SOE.FSTOCKORGID
  LEFT JOIN T_ENG_BOM TBOM
    ON TBOM.FID = SOE.FBOMID
  LEFT JOIN (SELECT PLR.FSRCINTERID FORDERID,--锁库或预留的单据ID
                    PLR.FSRCENTRYID FORDERENTRYID,--锁库或预留的分录ID
                    SUM(PLRD.FBASEQTY) FBASELOCKQTY --锁库或预留数量
               FROM T_PLN_RESERVELINK PLR--预留关系表
              INNER JOIN T_PLN_RESERVELINKENTRY PLRD ---预留关系分录表
                 ON PLR.FID = PLRD.FID
              WHERE PLR.FSRCFORMID = 'SAL_SaleOrder' --在销售订单上锁库或预留
                AND PLRD.FSUPPLYFORMID = 'STK_Inventory' --作用于即时库存
                AND PLR.FRESERVETYPE = '3' --锁库
				{2} --判断订单预留的数量 
                AND EXISTS
              (SELECT {4} 1 FROM TABLE(fn_StrSplit(@FMASTERIDN, ',', 1)) B WHERE B.FID = PLRD.FMATERIALID) --通过物料过滤锁库或预留数据					  
              GROUP BY PLR.FSRCINTERID, PLR.FSRCENTRYID) TKE
    ON TKE.FORDERID = SOE.FID
   AND TKE.FORDERENTRYID = SOE.FENTRYID

 WHERE EXISTS (SELECT {5} 1 FROM TABLE(fn_StrSplit(@FMASTERID, ',', 1)) MATB WHERE MATB.FID = TBM.FMASTERID) --通过物料过滤数据
   AND EXISTS (SELECT {6} 1 FROM TABLE(fn_StrSplit(@FSTKORGID, ',', 1)) B WHERE B.FID = SOE.FSTOCKORGID) --库存组织过滤
   AND SOEE.FSTOCKBASESTOCKOUTQTY - SOEE.FSTOCKBASEREBACKQTY < SOE.FSTOCKBASEQTY --销售订单累计出库-累计退货补货<订单数量,都以按照库存基本单位来换算
   AND SO.FDOCUMENTSTATUS <> 'Z'
   AND SO.FCLOSESTATUS = 'A'
   AND SO.FCANCELSTATUS = 'A'
   AND SOE.FMRPCLOSESTATUS = 'A'
   AND SOE.FMRPTERMINATESTATUS = 'A' --行终止状态
   AND SO.FBUSINESSTYPE <> 'STRAIGHT' --排除直运类型销售订单
-- AND SOE.FMRPFREEZESTATUS='A'  行冻结的按照正常计算  ", new object[7]
            {
                ObjectUtils.IsNullOrEmpty(stockField) ? "0 AS FSTOCKID" : $"SOE.{stockField} AS FSTOCKID",
                ObjectUtils.IsNullOrEmpty(stockLocField) ? "0 AS FSTOCKLOCID" : $"SOE.{stockLocField} AS FSTOCKLOCID",
                (!usePlnReserve) ? " AND plrd.FLINKTYPE = '4' " : "",
                tmpTableForSummaryAvbQTY,
                SCMCommonUtil.GetCardinalityString(base.Context, "B", materialMasterIdArray.Length),
                SCMCommonUtil.GetCardinalityString(base.Context, "MATB", materialMasterIdArray.Length),
                SCMCommonUtil.GetCardinalityString(base.Context, "B", stockOrgIdArray.Length)
            });
            List<SqlParam> awaitSqlParams = new List<SqlParam>();
            // Null production and expiry dates are stored as 1970-01-01. The same value is reused
            // below as the wildcard date in the match join, so the two must stay equal.
            DateTime dateTime = new DateTime(1970, 1, 1);
            awaitSqlParams.Add(new SqlParam("@MINTIME1", KDDbType.DateTime, dateTime));
            awaitSqlParams.Add(new SqlParam("@MINTIME2", KDDbType.DateTime, dateTime));
            // The SQL splits the material list in two separate EXISTS clauses, so the same array
            // is bound under two parameter names.
            awaitSqlParams.Add(new SqlParam("@FMASTERIDN", KDDbType.udt_inttable, materialMasterIdArray));
            awaitSqlParams.Add(new SqlParam("@FMASTERID", KDDbType.udt_inttable, materialMasterIdArray));
            awaitSqlParams.Add(new SqlParam("@FSTKORGID", KDDbType.udt_inttable, stockOrgIdArray));
            // The insert runs at once rather than in the batch, because the next query needs the
            // summary rows to be present.
            DBUtils.Execute(base.Context, strSQL, awaitSqlParams);
            string sql = $"SELECT FENTRYID FROM {tmpTableForSummaryAvbQTY}";
            DynamicObjectCollection transferOutTempResult = DBUtils.ExecuteDynamicObject(uContex, sql);
            if (isWaitQtyByTransfer)
            {
                // The result maps a sale order entry id to a quantity, and each pair is queued as
                // an UPDATE that lowers that entry's pending quantity. For example, 60 with 15
                // becomes 45.
                Dictionary<long, decimal> dictionary = RetriveWithoutTransferOutQty(transferOutTempResult, baseBillName);
                foreach (long key in dictionary.Keys)
                {
                    // The key comes from the dictionary's own Keys, so TryGetValue always finds
                    // it. The zero initialisation is only a default.
                    decimal num = new decimal(0);
                    dictionary.TryGetValue(key, out num);
                    list.Add(new SqlObject($"UPDATE {tmpTableForSummaryAvbQTY} SET FSUMBASEUNITQTY = FSUMBASEUNITQTY - {num} WHERE FENTRYID = {key}", new List<SqlParam>()));
                }
            }
            // This is a second temp table holding one row per matched pair of checked row and sale
            // order entry. The merge then sums over it.
            tmpTableForMatchData = CreteTempTableForMatcheData();
            // This is an ODBC timestamp escape for the 1970 default, used to recognise checked
            // rows with no production or expiry date.
            string text = "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
            // Each CASE lets a checked row's zero id or default date match any value on the sale
            // order side. A non-zero id or a real date must be equal on both sides. Material must
            // always match. Rows whose FID appears in the checked batch are excluded. The optional
            // statusFilter is appended last.
            strSQL3 = $@"
INSERT INTO {tmpTableForMatchData} 
(FCHECKBILLID,FCHECKBILLSEQ,FSUMBILLID,FSUMBILLSEQ,FMASTERID,FSTOCKORGID,FSTOCKID,
FSTOCKLOCID,FAUXPROPID,FMTONO,FBOMID,FLOT,FLOTTEXT,                                  
FPRODUCEDATE,FEXPIRYDATE,FSTOCKSTATUSID,FOWNERTYPEID,FOWNERID,FSUMBASEUNITQTY)
SELECT T1.FID AS FCHECKBILLID, T1.FBILLSEQ AS FCHECKBILLSEQ, T2.FID AS FSUMBILLID,T2.FBILLSEQ AS FSUMBILLSEQ,T2.FMASTERID,T2.FSTOCKORGID,T2.FSTOCKID,
T2.FSTOCKLOCID,T2.FAUXPROPID,T2.FMTONO,T2.FBOMID,T2.FLOT,T2.FLOTTEXT,                                  
T2.FPRODUCEDATE,T2.FEXPIRYDATE,T2.FSTOCKSTATUSID,T2.FOWNERTYPEID,T2.FOWNERID,T2.FSUMBASEUNITQTY
	FROM {tempTableName} T1
INNER JOIN {tmpTableForSummaryAvbQTY} T2 ON (
            T1.FMATERIALID = T2.FMASTERID
			AND (CASE WHEN T1.FOWNERID <> 0 THEN T1.FOWNERID ELSE T2.FOWNERID END) = T2.FOWNERID
			AND (CASE WHEN T1.FOWNERTYPEID <> '' OR T1.FOWNERTYPEID <> N' ' THEN T1.FOWNERTYPEID ELSE T2.FOWNERTYPEID END) = T2.FOWNERTYPEID
			AND (CASE WHEN T1.FBOMID <> 0 THEN T1.FBOMID ELSE T2.FBOMID END) = T2.FBOMID
			AND (CASE WHEN T1.FLOTTEXT <> '' OR T1.FLOTTEXT <> N' ' THEN T1.FLOTTEXT ELSE T2.FLOTTEXT END) = T2.FLOTTEXT
			--AND (CASE WHEN T1.FLOT <> 0 THEN T1.FLOT ELSE T2.FLOT END) = T2.FLOT
            --AND T1.FPRODUCEDATE = T2.FPRODUCEDATE--不能强制过滤生产日期
			--AND T1.FEXPIRYDATE = T2.FEXPIRYDATE--不能强制过滤到到期日
            AND (CASE WHEN T1.FPRODUCEDATE <> {text}  THEN T1.FPRODUCEDATE ELSE T2.FPRODUCEDATE END) = T2.FPRODUCEDATE
            AND (CASE WHEN T1.FEXPIRYDATE <> {text}  THEN T1.FEXPIRYDATE ELSE T2.FEXPIRYDATE END) = T2.FEXPIRYDATE
			AND (CASE WHEN T1.FSTOCKID <> 0 THEN T1.FSTOCKID ELSE T2.FSTOCKID END) = T2.FSTOCKID
			AND (CASE WHEN T1.FSTOCKLOCID <> 0 THEN T1.FSTOCKLOCID ELSE T2.FSTOCKLOCID END) = T2.FSTOCKLOCID
			AND (CASE WHEN T1.FSTOCKSTATUSID <> 0 THEN T1.FSTOCKSTATUSID ELSE T2.FSTOCKSTATUSID END) = T2.FSTOCKSTATUSID
			AND (CASE WHEN T1.FAUXPROPID <> 0 THEN T1.FAUXPROPID ELSE T2.FAUXPROPID END) = T2.FAUXPROPID
			AND (CASE WHEN T1.FSTOCKORGID <> 0 THEN T1.FSTOCKORGID ELSE T2.FSTOCKORGID END) = T2.FSTOCKORGID
			AND (CASE WHEN T1.FMTONO <> '' OR T1.FMTONO <> N' ' THEN T1.FMTONO ELSE T2.FMTONO END) = T2.FMTONO
		) 
WHERE not exists (
select 1 from {tempTableName} T3 where t3.fid = t2.fid) --排除统计到自身单据（同批量的单据）
{((!ObjectUtils.IsNullOrEmpty(statusFilter)) ? ("AND " + statusFilter) : "")}";
            // Matched quantities are summed per checked bill, row and material before updating.
            // Checked rows with no match are left untouched by the MERGE. The terminating
            // semicolon is added only for Oracle.
            strSQL2 = $@"/*dialect*/
MERGE INTO {tempTableName} T1
USING (
	SELECT FCHECKBILLID,FCHECKBILLSEQ,FMASTERID,SUM(FSUMBASEUNITQTY) AS FSUMBASEUNITQTY FROM {tmpTableForMatchData} GROUP BY FCHECKBILLID,FCHECKBILLSEQ,FMASTERID
) T2
ON( T1.FID = T2.FCHECKBILLID AND T1.FBILLSEQ = T2.FCHECKBILLSEQ AND T1.FMATERIALID = T2.FMASTERID)
WHEN MATCHED THEN 
UPDATE SET T1.FBASEAWAITQTY = T2.FSUMBASEUNITQTY {(base.Context.DatabaseType == DatabaseType.Oracle ? ";" : "")}";
            // List order matters here. The transfer UPDATEs already queued must run before this
            // insert copies FSUMBASEUNITQTY, and the insert must run before the merge that sums
            // it.
            list.Add(new SqlObject(strSQL3, new List<SqlParam>()));
            list.Add(new SqlObject(strSQL2, new List<SqlParam>()));
            // Runs the transfer updates, match insert and merge in list order, with a time
            // argument of 300.
            DBUtils.ExecuteBatchWithTime(base.Context, list, 300);
        }
    }
}
