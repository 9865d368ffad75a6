/*
 * Computes, for each line of the bills held in a caller-supplied temporary table, how much base
 * quantity of the same material is already waiting to leave stock on other open bills, and writes
 * it into that table's FBASEAWAITQTY. Each counting path first fills a summary temporary table
 * with pending quantities, taken from delivery notices or from sales outbound bills. It then joins
 * the checked lines to that summary, copies the matches into a second temporary table and MERGEs
 * their sums back. Both temporary table names are kept in class fields that every call replaces.
 * The delivery path can also take off quantity that RetriveWithoutTransferOutQty finds shipped
 * without a transfer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Core.Util;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.SCM.Core;

namespace IxbeNo.SCM.App.Core.AppBusinessService
{
    /// <summary>
    /// 销售订单、发货通知单待出库数量检查插件
    /// </summary>
    public partial class CheckSalAvailableOutQtyService : AbstractAppBusinessService
    {
        /// <summary>
        /// Counts pending quantity from delivery notice lines. The pending quantity per line is
        /// stock base quantity minus linked transfer quantity minus the lock quantity reserved on
        /// the source sales order line; for example 100 − 30 − 20 = 50. statusFilter, when not
        /// empty, is appended as raw SQL after AND in the match query.
        /// </summary>
        private void CountAwaitQtyByDelivery(long[] stockOrgIdArray, long[] materialMasterIdArray, string tempTableName, string statusFilter, string baseBillName, bool isWaitQtyByTransfer)
        {
            var commonService = new CommonService();
            // When this is false, the lock subquery also requires FLINKTYPE '4'; when true, every
            // lock link of type '3' on inventory is summed.
            var useReserveInDelivery = commonService.IsUsePLNReserve(uContex);
            var createTmpTableScript = string.Empty;
            var updateTmpTableScript = string.Empty;
            var bachItem = new List<SqlObject>();

            // Replaces the shared field; the match query and the transfer updates below read
            // whichever table this call created.
            tmpTableForSummaryAvbQTY = CreteTempTableForSummayDelivery();

            // Only open lines are taken: cumulative base out quantity below base unit quantity,
            // header not 'Z', header and entry close status 'A', not cancelled, not terminated. A
            // null lot becomes 0 and N' ', null dates become @MINTIME, and a stock status of 0 or
            // less becomes 10000, so lines lacking dates still meet the date equality in the match
            // join. TKE reaches the source order line through the link table, and ISNULL leaves a
            // line with no lock at zero lock quantity.
            createTmpTableScript = string.Format(Environment.NewLine + @"
INSERT INTO {0} 
(FMASTERID,FENTRYID,FBILLSEQ,FSTOCKBASEQTY,FSTOCKBASESUMOUTQTY,FBASETRANSFERQTY,FSUMBASEUNITQTY,FSTOCKORGID,FSTOCKID,FSTOCKLOCID,FBUSTOCKID,FAUXPROPID,
FMTONO,FBOMID,FLOT,FLOTTEXT,FPRODUCEDATE,FEXPIRYDATE,FSTOCKSTATUSID,FOWNERTYPEID,FOWNERID,FDOCUMENTSTATUS,FID)
SELECT DISTINCT TBM.FMASTERID AS FMASTERID,--物料
       TSDNE.FENTRYID AS FENTRYID,--分录
       TSDNE.FSEQ AS FBILLSEQ, --行号
       TSDNEE.FSTOCKBASEQTY AS FSTOCKBASEQTY,--库存基本数量
       TSDNEE.FSTOCKBASESUMOUTQTY AS FSTOCKBASESUMOUTQTY,--累计出库数量
       TSDNE.FBASETRANSFERQTY AS FBASETRANSFERQTY,--关联调拨数量
       (TSDNEE.FSTOCKBASEQTY - TSDNE.FBASETRANSFERQTY - ISNULL(TKE.FBASELOCKQTY, 0)) AS FSUMBASEUNITQTY,--待发量（库存基本数量-关联调拨数量-未经调拨直接出库数量）
       TSDN.FDELIVERYORGID AS FSTOCKORGID,--发货组织
       TSDNE.FSHIPMENTSTOCKID AS FSTOCKID,--出货仓库
       TSDNE.FSHIPMENTSTOCKLOCID AS FSTOCKLOCID,--出货仓位
       TSDNE.FBACKUPSTOCKID AS FBUSTOCKID,--备货仓库
       TSDNE.FAUXPROPID AS FAUXPROPID,--辅助属性
       TSDNE.FMTONO AS FMTONO,--计划跟踪号
       ISNULL(TBOM.FMASTERID,0) AS FBOMID,--BOM编码
       --ISNULL(TBDLM.FLOTID,0) AS FLOT,--批号
       --ISNULL(TBDLM.FNUMBER, N' ') AS FLOTTEXT,--批号编码
       ISNULL(TSDNE.FLOT,0) AS FLOT,--批号ID
       ISNULL(TSDNE.FLOT_TEXT, N' ') AS FLOTTEXT,--批号编码
       ISNULL(TSDNE.FPRODUCEDATE,@MINTIME1) AS FPRODUCEDATE,--生产日期
       ISNULL(TSDNE.FEXPIRYDATE,@MINTIME2) AS FEXPIRYDATE,--过去日期
       CASE WHEN TSDNE.FSTOCKSTATUSID > 0 THEN TSDNE.FSTOCKSTATUSID ELSE 10000 END AS FSTOCKSTATUSID,--库存状态
       TSDNEE.FOWNERTYPEID AS FOWNERTYPEID,--货主类型
       VIO.FMASTERID AS FOWNERID,--货主
       TSDN.FDOCUMENTSTATUS AS FDOCUMENTSTATUS,--业务状态（A:新建 Z:暂存 B: 审核中 C: 已审核 D:重新审核）
       TSDN.FBILLNO AS FID--单据编号
  FROM T_SAL_DELIVERYNOTICEENTRY TSDNE 
 INNER JOIN T_SAL_DELIVERYNOTICEENTRY_E TSDNEE
    ON TSDNEE.FENTRYID = TSDNE.FENTRYID
 INNER JOIN T_SAL_DELIVERYNOTICE TSDN
    ON TSDN.FID = TSDNE.FID --发货通知单主表和明细表关联，通过fid关联
 LEFT JOIN T_SAL_DELIVERYNOTICEENTRY_LK TSDNEL 
    ON TSDNE.FENTRYID = TSDNEL.FENTRYID -- 关联发货通知单link表，确定分录对应的订单分录
 INNER JOIN T_BD_MATERIAL TBM
    ON TBM.FMATERIALID = TSDNE.FMATERIALID --发货通知单明细表和物料关联，关联媒介是物料Id
  --LEFT JOIN T_BD_LOTMASTER TBDLM
    --ON TBDLM.FNUMBER = TSDNE.FLOT_TEXT
   --AND TSDNE.FLOT = TBDLM.FLOTID
   --AND TBDLM.FMATERIALID = TBM.FMASTERID
   --AND TBDLM.FBIZTYPE = '1'
   --AND TBDLM.FUSEORGID = TSDN.FDELIVERYORGID
  LEFT JOIN T_ENG_BOM TBOM
    ON TBOM.FID = TSDNE.FBOMID
  INNER JOIN V_ITEMCLASS_OWNER VIO ON VIO.FFORMID = TSDNEE.FOWNERTYPEID AND VIO.FITEMID = TSDNEE.FOWNERID

  -- 统计上游订单的锁库部分数量
  LEFT JOIN (SELECT PLR.FSRCINTERID FORDERID,--锁库或预留的单据ID
                    PLR.FSRCENTRYID FORDERENTRYID,--锁库或预留的分录ID
                    SUM(PLRD.FBASEQTY) FBASELOCKQTY --锁库或预留数量
               FROM T_PLN_RESERVELINK PLR--预留关系表
              INNER JOIN T_PLN_RESERVELINKENTRY PLRD ---预留关系分录表
                 ON PLR.FID = PLRD.FID
              WHERE PLR.FSRCFORMID = 'SAL_SaleOrder' --在销售订单上锁库或预留
                AND PLRD.FSUPPLYFORMID = 'STK_Inventory' --作用于即时库存
                AND PLR.FRESERVETYPE = '3' --锁库
				{1} --判断订单预留的数量 
                AND EXISTS
              (SELECT {2} 1 FROM TABLE(fn_StrSplit(@FMASTERIDN, ',', 1)) B WHERE B.FID = PLRD.FMATERIALID) --通过物料过滤锁库或预留数据					  
              GROUP BY PLR.FSRCINTERID, PLR.FSRCENTRYID)
			  TKE
    ON TKE.FORDERID = TSDNEL.FSBILLID
   AND TKE.FORDERENTRYID = TSDNEL.FSID
 WHERE EXISTS (SELECT {2} 1
          FROM TABLE(fn_StrSplit(@FMASTERID, ',', 1)) B
         WHERE B.FID = TBM.FMASTERID) --进行物料筛选
   AND EXISTS (SELECT {3} 1
          FROM TABLE(fn_StrSplit(@FSTKORGID, ',', 1)) B
         WHERE B.FID = TSDN.FDELIVERYORGID) --库存组织过滤
   AND TSDNE.FBASESUMOUTQTY < TSDNE.FBASEUNITQTY --发货通知单上累计用累计出库数量<基本单位数量进行过滤
   AND TSDN.FDOCUMENTSTATUS <> 'Z' --统计单据状态不为暂存状态
   AND TSDN.FCLOSESTATUS = 'A'
   AND TSDN.FCANCELSTATUS = 'A' --单据未取消且未关闭
   AND TSDNE.FCLOSESTATUS = 'A'
   AND TSDNEE.FTERMINATIONSTATUS = 'A' ",
                                                         tmpTableForSummaryAvbQTY,
                                                         !useReserveInDelivery ? " AND plrd.FLINKTYPE = '4' " : "",
                                                         SCMCommonUtil.GetCardinalityString(base.Context, "B", materialMasterIdArray.Length),
                                                         SCMCommonUtil.GetCardinalityString(base.Context, "B", stockOrgIdArray.Length)
                                                         );

            var fselElmevnt = new List<SqlParam>();
            // Substitute value for missing production and expiry dates; both paths use the same
            // value, so such lines compare equal.
            var MINTIME = new DateTime(1970, 1, 1);

            fselElmevnt.Add(new SqlParam("@FMASTERID", KDDbType.udt_inttable, materialMasterIdArray));
            // The same material array is bound a second time under its own name for the lock
            // subquery, so each parameter name appears only once in the SQL.
            fselElmevnt.Add(new SqlParam("@FMASTERIDN", KDDbType.udt_inttable, materialMasterIdArray));
            fselElmevnt.Add(new SqlParam("@FSTKORGID", KDDbType.udt_inttable, stockOrgIdArray));
            fselElmevnt.Add(new SqlParam("@MINTIME1", KDDbType.DateTime, MINTIME));
            fselElmevnt.Add(new SqlParam("@MINTIME2", KDDbType.DateTime, MINTIME));
            // Runs at once rather than in the batch, because the entry ids are read back from the
            // summary table just below.
            DBUtils.Execute(base.Context, createTmpTableScript, fselElmevnt);


            var selSQL = string.Format(@"SELECT FENTRYID FROM {0}", tmpTableForSummaryAvbQTY);

            // docSummary holds one row per summary row; it is the input for the transfer lookup.
            var docSummary = DBUtils.ExecuteDynamicObject(this.uContex, selSQL);

            // When set, one UPDATE per affected entry is queued; when not set, the summary
            // quantities stay as inserted.
            if (isWaitQtyByTransfer)
            {
                // Keys are delivery entry ids with outbound quantity not covered by a transfer;
                // for example a pending 50 with 10 shipped that way leaves 40.
                var FENTRYQTY = RetriveWithoutTransferOutQty(docSummary, baseBillName);
                foreach(long key in FENTRYQTY.Keys)
                {
                    // The key comes from Keys, so TryGetValue always finds it.
                    decimal valueIgnored = 0;
                    FENTRYQTY.TryGetValue(key, out valueIgnored);
                    // Queued rather than run, so it executes in the batch ahead of the match
                    // insert, which copies FSUMBASEUNITQTY as it stands at that point.
                    bachItem.Add(new SqlObject(
                                            string.Format(@"UPDATE {0} SET FSUMBASEUNITQTY = FSUMBASEUNITQTY - @FOUTQTY WHERE FENTRYID = @FENTRYID",
                                                                   tmpTableForSummaryAvbQTY),
                                            new List<SqlParam>
                                            {
                                                new SqlParam("@FOUTQTY", KDDbType.Decimal, valueIgnored),
                                                new SqlParam("@FENTRYID", KDDbType.Int64, key)
                                            })
                        );
                }

            }

            //创建临时表  用于存储 由“未变跟踪数量 为零的订单明细” 汇总 的库存待发数
            tmpTableForMatchData = CreteTempTableForMatcheData();

            // Every summary row T2 with the same material joins each checked line T1 in
            // tempTableName. For owner, BOM, stock location, stock status, auxiliary property and
            // stock organization, a zero on T1 takes T2's own value and so matches anything. Stock
            // matches either T2's shipment stock or its backup stock, and both dates must be
            // equal. Summary rows whose FID also appears in tempTableName are dropped, so bills of
            // the same batch are not counted against each other.
            var commsql = string.Format(Environment.NewLine + @"
INSERT INTO {0} 
(FCHECKBILLID,FCHECKBILLSEQ,FSUMBILLID,FSUMBILLSEQ,FMASTERID,FSTOCKORGID,FSTOCKID,
FSTOCKLOCID,FBUSTOCKID,FAUXPROPID,FMTONO,FBOMID,FLOT,FLOTTEXT,                                  
FPRODUCEDATE,FEXPIRYDATE,FSTOCKSTATUSID,FOWNERTYPEID,FOWNERID,FSUMBASEUNITQTY)
SELECT T1.FID AS FCHECKBILLID, T1.FBILLSEQ AS FCHECKBILLSEQ, T2.FID AS FSUMBILLID,T2.FBILLSEQ AS FSUMBILLSEQ,T2.FMASTERID,T2.FSTOCKORGID,T2.FSTOCKID,
T2.FSTOCKLOCID,T2.FBUSTOCKID,T2.FAUXPROPID,T2.FMTONO,T2.FBOMID,T2.FLOT,T2.FLOTTEXT,                                  
T2.FPRODUCEDATE,T2.FEXPIRYDATE,T2.FSTOCKSTATUSID,T2.FOWNERTYPEID,T2.FOWNERID,T2.FSUMBASEUNITQTY
	FROM {1} T1
INNER JOIN {2} T2 ON (
            T1.FMATERIALID = T2.FMASTERID
			AND (CASE WHEN T1.FOWNERID <> 0 THEN T1.FOWNERID ELSE T2.FOWNERID END) = T2.FOWNERID
			AND (CASE WHEN T1.FOWNERTYPEID <> '' OR T1.FOWNERTYPEID <> N' ' THEN T1.FOWNERTYPEID ELSE T2.FOWNERTYPEID END) = T2.FOWNERTYPEID
			AND (CASE WHEN T1.FBOMID <> 0 THEN T1.FBOMID ELSE T2.FBOMID END) = T2.FBOMID
			AND (CASE WHEN T1.FLOTTEXT <> '' OR T1.FLOTTEXT <> N' ' THEN T1.FLOTTEXT ELSE T2.FLOTTEXT END) = T2.FLOTTEXT
			--AND (CASE WHEN T1.FLOT <> 0 THEN T1.FLOT ELSE T2.FLOT END) = T2.FLOT
			AND T1.FPRODUCEDATE = T2.FPRODUCEDATE
			AND T1.FEXPIRYDATE = T2.FEXPIRYDATE
			AND ( 
                    (CASE WHEN T1.FSTOCKID <> 0 THEN T1.FSTOCKID ELSE T2.FSTOCKID END) = T2.FSTOCKID
                    OR  
                    (CASE WHEN T1.FSTOCKID <> 0 THEN T1.FSTOCKID ELSE T2.FBUSTOCKID END) = T2.FBUSTOCKID
                )
			AND (CASE WHEN T1.FSTOCKLOCID <> 0 THEN T1.FSTOCKLOCID ELSE T2.FSTOCKLOCID END) = T2.FSTOCKLOCID
			AND (CASE WHEN T1.FSTOCKSTATUSID <> 0 THEN T1.FSTOCKSTATUSID ELSE T2.FSTOCKSTATUSID END) = T2.FSTOCKSTATUSID
			AND (CASE WHEN T1.FAUXPROPID <> 0 THEN T1.FAUXPROPID ELSE T2.FAUXPROPID END) = T2.FAUXPROPID
			AND (CASE WHEN T1.FSTOCKORGID <> 0 THEN T1.FSTOCKORGID ELSE T2.FSTOCKORGID END) = T2.FSTOCKORGID
			AND (CASE WHEN T1.FMTONO <> '' OR T1.FMTONO <> N' ' THEN T1.FMTONO ELSE T2.FMTONO END) = T2.FMTONO
		)
WHERE not exists (
select 1 from {1} T3 where t3.fid = t2.fid) --排除统计到自身单据（同批量的单据）
{3}", tmpTableForMatchData, tempTableName, tmpTableForSummaryAvbQTY, ObjectUtils.IsNullOrEmpty(statusFilter) ? "" : "AND " + statusFilter
                                                                       );

            // Sums matched quantities per checked bill, line sequence and material, and writes the
            // total to FBASEAWAITQTY. Checked lines with no match are not touched by the MERGE.
            // ';' is appended only when the database is Oracle.
            updateTmpTableScript = string.Format(@"/*dialect*/
MERGE INTO {0} T1
USING (
	SELECT FCHECKBILLID,FCHECKBILLSEQ,FMASTERID,SUM(FSUMBASEUNITQTY) AS FSUMBASEUNITQTY FROM {1} GROUP BY FCHECKBILLID,FCHECKBILLSEQ,FMASTERID
) T2
ON( T1.FID = T2.FCHECKBILLID AND T1.FBILLSEQ = T2.FCHECKBILLSEQ AND T1.FMATERIALID = T2.FMASTERID)
WHEN MATCHED THEN 
UPDATE SET T1.FBASEAWAITQTY = T2.FSUMBASEUNITQTY {2}",
                  tempTableName,
                  tmpTableForMatchData,
                  base.Context.DatabaseType == DatabaseType.Oracle ? ";" : ""
                  );

            //插入计算结果数据
            bachItem.Add(new SqlObject(commsql, new List<SqlParam>()));
            //汇总并添加执行语句
            bachItem.Add(new SqlObject(updateTmpTableScript, new List<SqlParam>()));
            // The batch runs in this order: transfer updates, match insert, then MERGE, with 300
            // passed as the time argument.
            DBUtils.ExecuteBatchWithTime(base.Context, bachItem, 300);

        }
        /// <summary>
        /// Uses the same matching and MERGE, but the summary comes from sales outbound bill lines
        /// whose status is neither 'Z' nor 'C' and which are not cancelled. The pending quantity is
        /// the line's whole base unit quantity, and no transfer adjustment is applied.
        /// </summary>
        private void CountAwaitQtyBySaleOutStock(long[] stockOrgIdArray, long[] materialMasterIdArray, string tempTableName, string statusFilter, string baseBillName, bool isWaitQtyByTransfer)
        {

            var createTmpTableScript = string.Empty;
            var updateTmpTableScript = string.Empty;
            var bachItem = new List<SqlObject>();

            // Replaces the shared field with a summary table created by the outbound variant.
            tmpTableForSummaryAvbQTY = CreteTempTableForSummayOutStock();

            // There is no lock subquery here, so only @FMASTERID is needed for materials. Backup
            // stock is written as 0, and there is no DISTINCT.
            createTmpTableScript = string.Format(Environment.NewLine + @" 
INSERT INTO {0} 
(FMASTERID,FENTRYID,FBILLSEQ,FSTOCKBASEQTY,FSUMBASEUNITQTY,FSTOCKORGID,FSTOCKID,FBUSTOCKID,FSTOCKLOCID,FAUXPROPID,
FMTONO,FBOMID,FLOT,FLOTTEXT,FPRODUCEDATE,FEXPIRYDATE,FSTOCKSTATUSID,FOWNERTYPEID,FOWNERID,FDOCUMENTSTATUS,FID)
SELECT  TBM.FMASTERID,--物料
        TSOE.FENTRYID,--分录
        TSOE.FSEQ AS FBILLSEQ, --行号
        TSOE.FBASEUNITQTY AS FSTOCKBASEQTY,--库存基本数量(即待发量)
        TSOE.FBASEUNITQTY AS FSUMBASEUNITQTY,--待发量（库存基本数量-关联调拨数量-未经调拨直接出库数量）
        TSO.FSTOCKORGID AS FSTOCKORGID,--发货组织
        TSOE.FSTOCKID AS FSTOCKID,--出货仓库
        0 AS FBUSTOCKID,--备货仓库
        TSOE.FSTOCKLOCID AS FSTOCKLOCID,--出货仓位
        TSOE.FAUXPROPID AS FAUXPROPID,--辅助属性
        tsoe.FMTONO AS FMTONO,--计划跟踪号
        ISNULL(TBOM.FMASTERID,0) AS FBOMID,--BOM编码
        ISNULL(TSOE.FLOT,0) AS FLOT,--批号ID
        ISNULL(TSOE.FLOT_TEXT, N' ') AS FLOTTEXT,--批号编码
        ISNULL(TSOE.FPRODUCEDATE,@MINTIME1) AS FPRODUCEDATE,--生产日期
        ISNULL(TSOE.FEXPIRYDATE,@MINTIME2) AS FEXPIRYDATE,--过去日期
        CASE WHEN TSOE.FSTOCKSTATUSID > 0 THEN TSOE.FSTOCKSTATUSID ELSE 10000 END AS FSTOCKSTATUSID,--库存状态
        TSOE.FOWNERTYPEID AS FOWNERTYPEID,--货主类型
        TSOE.FOWNERID AS FOWNERID,--货主
        TSO.FDOCUMENTSTATUS AS FDOCUMENTSTATUS,--业务状态（A:新建 Z:暂存 B: 审核中 C: 已审核 D:重新审核）
        TSO.FBILLNO AS FID--单据编号       
FROM T_SAL_OUTSTOCK TSO
INNER JOIN T_SAL_OUTSTOCKENTRY TSOE ON TSOE.FID = TSO.FID
INNER JOIN T_BD_MATERIAL TBM ON TBM.FMATERIALID = TSOE.FMATERIALID
LEFT JOIN T_ENG_BOM TBOM ON TBOM.FID = TSOE.FBOMID

WHERE EXISTS (SELECT {1} 1
          FROM TABLE(fn_StrSplit(@FMASTERID, ',', 1)) B
         WHERE B.FID = TBM.FMASTERID) --进行物料筛选
   AND EXISTS (SELECT {2} 1
          FROM TABLE(fn_StrSplit(@FSTKORGID, ',', 1)) B
         WHERE B.FID = TSO.FSTOCKORGID) --库存组织过滤
   --AND TSDNE.FBASESUMOUTQTY < TSDNE.FBASEUNITQTY --发货通知单上累计用累计出库数量<基本单位数量进行过滤
   AND TSO.FDOCUMENTSTATUS <> 'Z' AND TSO.FDOCUMENTSTATUS <> 'C' --统计单据状态不为暂存状态和审核状态（审核状态的出库单已经出库了）
   AND TSO.FCANCELSTATUS = 'A' --单据未取消且未关闭",
                                                    tmpTableForSummaryAvbQTY,
                                                    SCMCommonUtil.GetCardinalityString(base.Context, "B", materialMasterIdArray.Length),
                                                    SCMCommonUtil.GetCardinalityString(base.Context, "B", stockOrgIdArray.Length)
                                                    );

            var fselElmevnt = new List<SqlParam>();
            var MINTIME = new DateTime(1970, 1, 1);
            fselElmevnt.Add(new SqlParam("@FMASTERID", KDDbType.udt_inttable, materialMasterIdArray));
            fselElmevnt.Add(new SqlParam("@FSTKORGID", KDDbType.udt_inttable, stockOrgIdArray));
            fselElmevnt.Add(new SqlParam("@MINTIME1", KDDbType.DateTime, MINTIME));
            fselElmevnt.Add(new SqlParam("@MINTIME2", KDDbType.DateTime, MINTIME));
            // Queued as the first batch item; nothing reads the summary table before the match
            // insert, so it need not run on its own.
            bachItem.Add(new SqlObject(createTmpTableScript, fselElmevnt));

            //创建临时表  用于存储 由“未变跟踪数量 为零的订单明细” 汇总 的库存待发数
            tmpTableForMatchData = CreteTempTableForMatcheData();

            // Same join rule as the delivery path. Since FBUSTOCKID is 0 here, the backup-stock
            // branch is true only when T1.FSTOCKID is 0, and in that case the shipment-stock
            // branch is true as well.
            var commsql = string.Format(Environment.NewLine + @" 
INSERT INTO {0} 
(FCHECKBILLID,FCHECKBILLSEQ,FSUMBILLID,FSUMBILLSEQ,FMASTERID,FSTOCKORGID,FSTOCKID,
FSTOCKLOCID,FBUSTOCKID,FAUXPROPID,FMTONO,FBOMID,FLOT,FLOTTEXT,                                  
FPRODUCEDATE,FEXPIRYDATE,FSTOCKSTATUSID,FOWNERTYPEID,FOWNERID,FSUMBASEUNITQTY)
SELECT T1.FID AS FCHECKBILLID, T1.FBILLSEQ AS FCHECKBILLSEQ, T2.FID AS FSUMBILLID,T2.FBILLSEQ AS FSUMBILLSEQ,T2.FMASTERID,T2.FSTOCKORGID,T2.FSTOCKID,
T2.FSTOCKLOCID,T2.FBUSTOCKID,T2.FAUXPROPID,T2.FMTONO,T2.FBOMID,T2.FLOT,T2.FLOTTEXT,                                  
T2.FPRODUCEDATE,T2.FEXPIRYDATE,T2.FSTOCKSTATUSID,T2.FOWNERTYPEID,T2.FOWNERID,T2.FSUMBASEUNITQTY
	FROM {1} T1
INNER JOIN {2} T2 ON (
            T1.FMATERIALID = T2.FMASTERID
			AND (CASE WHEN T1.FOWNERID <> 0 THEN T1.FOWNERID ELSE T2.FOWNERID END) = T2.FOWNERID
			AND (CASE WHEN T1.FOWNERTYPEID <> '' OR T1.FOWNERTYPEID <> N' ' THEN T1.FOWNERTYPEID ELSE T2.FOWNERTYPEID END) = T2.FOWNERTYPEID
			AND (CASE WHEN T1.FBOMID <> 0 THEN T1.FBOMID ELSE T2.FBOMID END) = T2.FBOMID
			AND (CASE WHEN T1.FLOTTEXT <> '' OR T1.FLOTTEXT <> N' ' THEN T1.FLOTTEXT ELSE T2.FLOTTEXT END) = T2.FLOTTEXT
			--AND (CASE WHEN T1.FLOT <> 0 THEN T1.FLOT ELSE T2.FLOT END) = T2.FLOT
			AND T1.FPRODUCEDATE = T2.FPRODUCEDATE
			AND T1.FEXPIRYDATE = T2.FEXPIRYDATE
			AND ( 
                    (CASE WHEN T1.FSTOCKID <> 0 THEN T1.FSTOCKID ELSE T2.FSTOCKID END) = T2.FSTOCKID
                    OR  
                    (CASE WHEN T1.FSTOCKID <> 0 THEN T1.FSTOCKID ELSE T2.FBUSTOCKID END) = T2.FBUSTOCKID
                )
			AND (CASE WHEN T1.FSTOCKLOCID <> 0 THEN T1.FSTOCKLOCID ELSE T2.FSTOCKLOCID END) = T2.FSTOCKLOCID
			AND (CASE WHEN T1.FSTOCKSTATUSID <> 0 THEN T1.FSTOCKSTATUSID ELSE T2.FSTOCKSTATUSID END) = T2.FSTOCKSTATUSID
			AND (CASE WHEN T1.FAUXPROPID <> 0 THEN T1.FAUXPROPID ELSE T2.FAUXPROPID END) = T2.FAUXPROPID
			AND (CASE WHEN T1.FSTOCKORGID <> 0 THEN T1.FSTOCKORGID ELSE T2.FSTOCKORGID END) = T2.FSTOCKORGID
			AND (CASE WHEN T1.FMTONO <> '' OR T1.FMTONO <> N' ' THEN T1.FMTONO ELSE T2.FMTONO END) = T2.FMTONO
		)
WHERE not exists (
select 1 from {1} T3 where t3.fid = t2.fid) --排除统计到自身单据（同批量的单据）
{3}", tmpTableForMatchData, tempTableName, tmpTableForSummaryAvbQTY, ObjectUtils.IsNullOrEmpty(statusFilter) ? "" : "AND " + statusFilter
                                       );

            // Sums matched rows per checked line into FBASEAWAITQTY; checked lines without a match
            // keep their value.
            updateTmpTableScript = string.Format(@"/*dialect*/
MERGE INTO {0} T1
USING (
	SELECT FCHECKBILLID,FCHECKBILLSEQ,FMASTERID,SUM(FSUMBASEUNITQTY) AS FSUMBASEUNITQTY FROM {1} GROUP BY FCHECKBILLID,FCHECKBILLSEQ,FMASTERID
) T2
ON( T1.FID = T2.FCHECKBILLID AND T1.FBILLSEQ = T2.FCHECKBILLSEQ AND T1.FMATERIALID = T2.FMASTERID)
WHEN MATCHED THEN 
UPDATE SET T1.FBASEAWAITQTY = T2.FSUMBASEUNITQTY {2}",
                  tempTableName,
                  tmpTableForMatchData,
                  base.Context.DatabaseType == DatabaseType.Oracle ? ";" : ""
                  );

            //插入计算结果数据
            bachItem.Add(new SqlObject(commsql, new List<SqlParam>()));
            //汇总并添加执行语句
            bachItem.Add(new SqlObject(updateTmpTableScript, new List<SqlParam>()));
            // Runs the outbound insert, the match insert and the MERGE in that order.
            DBUtils.ExecuteBatchWithTime(base.Context, bachItem, 300);

        }

        /// <summary>
        /// 查询待调拨单数量（被下游待发订单占用的调拨量）
        /// </summary>
        /// <returns></returns>
        private Dictionary<long, decimal> RetriveWithoutTransferOutQty(DynamicObjectCollection docSummary, string baseBillName)
        {
            Dictionary<long, decimal> resultIgnored = new Dictionary<long, decimal>();

            List<long> entryIdList = new List<long>();

            // All ids are collected first so the flow data is fetched with one call.
            entryIdList = docSummary.AsEnumerable().Select(row => Convert.ToInt64(row["FENTRYID"])).ToList();

            // Flow lookup for the bill type given by baseBillName over the collected entry ids.
            List<ProcessInfo> processList = RetriveFlowData(base.Context, baseBillName, entryIdList);

            for (int i = 0;i < docSummary.Count; i++)
            {
                long entryId = Convert.ToInt64(docSummary[i]["FENTRYID"]);

                // A process counts when it is not transferred and has outbound quantity, and the
                // entry is either its delivery entry or its source entry; for example two such
                // processes with 4 and 6 give 10.
                IEnumerable<ProcessInfo> doctList = processList.Where(f => !f.HasTransfered && f.HasOutStock && (f.DeliveryEntryId == entryId || f.SourceEntryId == entryId));

                // Sum over an empty sequence gives 0, so an entry with no qualifying process is
                // skipped by the check below.
                decimal outStockQty = doctList != null ? doctList.Sum(p => p.OutStockQty) : 0;

                if (outStockQty > 0)
                {
                    // A repeated entry id gives the same sum, so it is simply overwritten. The delivery insert uses DISTINCT,
                    // but that alone does not rule out the same FENTRYID appearing twice in
                    // docSummary.
                    resultIgnored[entryId] = outStockQty;
                }


            }

            // Empty when no entry qualifies, in which case the caller adds no UPDATE.
            return resultIgnored;
        }
    }
}
