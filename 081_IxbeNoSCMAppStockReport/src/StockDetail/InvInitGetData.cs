/*
 * Writes initial-inventory entries into the temp table as inbound rows, each dated one day before
 * its org's stock start date. InitialFullField sets the entry table name after the base setup, and
 * GetFullSql appends one INSERT ... SELECT, with any parameters, to the caller's list. Only orgs
 * whose start date is after the report BeginDate give rows, and the base filter is reused without
 * its cancel-status condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    public class InvInitGetData : AbstractStockDetailGetData
    {
        #region 实例初始化部分
        /// <summary>
        /// 初始化子类必须的字段信息（用于性能调优，需要认真检查）
        /// </summary>
        /// <returns></returns>
        public override void InitialFullField()
        {
            // The base call must come first because it resets FEntryTable to empty.
            base.InitialFullField();
            FEntryTable = "T_STK_INVINITDETAIL";
        }
        #endregion

        /// <summary>
        /// 构建获取全量流水数据语
        /// </summary>
        /// <returns></returns>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            #region 第四部分：初始库存组装全量流水语
            sb.AppendLine(GetInsertSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(SelListFieldSql());
            // This item's leading comma follows SelListFieldSql, which ends without one; every
            // value below must follow GetInsertSql's column order.
            sb.AppendLine(@" ,0 AS FORDERBY, ");
            sb.AppendLine(@" 'I' AS FSTOCKIO, ");
            sb.AppendLine(@" 0 AS FIOPRICE, ");
            sb.AppendLine(@" 0 AS FIOAMOUNT, ");
            sb.AppendLine(@" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(@" 0 AS FCURRID, ");
            sb.AppendLine(@" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            // An org whose stock start date is the 10th gets rows dated the 9th.
            sb.AppendLine(@" DATEADD(DD, -1, TDD.FSTARTDATE) AS FDATE, ");
            sb.AppendLine(@" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(@" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(@" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(@" 0 AS FDEPARTMENTID, ");
            sb.AppendLine(@" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(@" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(@" TS.FKEEPERTYPEID,TS.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(string.Format(@" '{0}' AS FFORMID, ", "STK_InvInit"));
            sb.AppendLine(string.Format(@" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("初始库存", "004021030005467", SubSystemType.SCM)));
            sb.AppendLine(@" TS.FID AS FBILLID, ");
            sb.AppendLine(@" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(@" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(@" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(@" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sb.AppendLine(@" 0 AS FBASEQCQTY, ");
            sb.AppendLine(@" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(@" 0 AS FSECQCQTY, ");
            // Stored quantities go to the inbound columns with FSTOCKIO 'I', while the
            // opening-balance columns stay 0.
            sb.AppendLine(@" FBASEQTY AS FBASEINQTY, ");
            sb.AppendLine(@" 0 AS FBASEINPRICE, ");
            sb.AppendLine(@" FSECQTY AS FSECINQTY, ");
            sb.AppendLine(@" 0 AS FBASEOUTQTY, ");
            sb.AppendLine(@" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(@" 0 AS FSECOUTQTY ");
            sb.AppendLine(@" ,TSE.FNOTE AS FNOTE ");
            sb.AppendLine(@" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(@" ,' ' AS FSRCBILLTYPE,' ' AS FSRCBILLNO ");
            sb.AppendLine(@" ,0 AS FCUSTID,ISNULL(TSE.FSUPPLYID, 0) AS FSUPPLIERID ");
            sb.AppendLine(@",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(@",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // These six values match the six columns that GetInsertSql adds under the same flag.
            if (ReadBillUnitAndQty)
            {
                sb.AppendLine(@" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,TSE.FQTY AS FINQTY,TSE.FEXTSECQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }

            string stkOrgIds = stkOrgFilter;
            // 库存组织ID集合
            string[] orgNumbers = stkOrgIds.Split(new char[1]
                {
                    ','
                }, StringSplitOptions.RemoveEmptyEntries);
            // Duplicates are dropped before counting. Above 50 distinct IDs, the literal list is
            // replaced by a subquery over the @OrgIds table parameter; 60 IDs with 10 repeats
            // still use the literal list.
            long[] frmIds = orgNumbers.Select(p => Convert.ToInt64(p)).Distinct().ToArray();
            var lstParam = new List<SqlParam>();
            if (frmIds.Length > 50)
            {
                stkOrgIds = $"SELECT /*+ cardinality(b2 {frmIds.Length})*/ FID FROM table(fn_StrSplit(@OrgIds, ',',1)) b2";
                lstParam.Add(new SqlParam("@OrgIds", KDDbType.udt_inttable, frmIds));
            }



            sb.AppendLine(@" FROM T_STK_INVINIT TS ");
            sb.AppendLine(@" INNER JOIN T_STK_INVINITDETAIL TSE ON TSE.FID=TS.FID ");
            // TDD gives each listed org its stock start date, read from the STK / STARTSTOCKDATE
            // system profile entry.
            sb.AppendLine(@" INNER JOIN (SELECT FORGID,TO_DATE(FVALUE) FSTARTDATE FROM T_BAS_SYSTEMPROFILE WHERE FCATEGORY = 'STK' AND FKEY = 'STARTSTOCKDATE' ");
            sb.AppendLine().AppendFormat(@"    AND FORGID IN ({0})) TDD ON TS.FSTOCKORGID = TDD.FORGID ", stkOrgIds);

            base.LinkMaterialTable(sb);
            LinkStockTable(sb);
            string beginDate = "{ts '" + System.Convert.ToDateTime(RptParam.FilterParameter.CustomFilter["BeginDate"]).ToString(@"yyyy-MM-dd HH:mm:ss") + "'}" ;
            // BeginDate is compared with its time of day included, unlike the base filters, which
            // use the start of the day.
            sb.AppendLine().AppendFormat(@" WHERE TDD.FSTARTDATE > {0}",beginDate);
            // Drops the cancel-status condition from comFilter by exact text, keeping the org,
            // material, stock, lot, status, forbid and extra conditions; qzDateFilter is not
            // applied here.
            sb.AppendLine(string.Format(@" AND ({0}) ", comFilter.Replace(" AND ( TS.FCANCELSTATUS='A' )", " ")));
            

            // lstParam is empty unless the org list was switched to the table parameter.
            lstSql.Add(new SqlObject(sb.ToString(), lstParam));
            #endregion
        }
    }
}
