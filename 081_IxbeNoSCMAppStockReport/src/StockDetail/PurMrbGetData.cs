/*
 * Builds the SQL that loads purchase return bill lines into the stock detail report as negative
 * inbound movements. GetFullSql always adds one INSERT…SELECT for the per-line rows. When
 * IncludeQcData is set, it then calls GetQcDataSql to add a second, aggregated statement for the
 * pending-inspection quantities. Both queries share the base class's filters (qzDateFilter or
 * qcDateFilter, plus comFilter) and its select-list helpers. Both use the overridden
 * LinkMaterialTable, which joins the material tables. It can also narrow the rows to materials in
 * a negative-stock check result.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Resource;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.BD.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.SCM.App.Stock.Report.StockDetail;
using System;
using System.Collections.Generic;
using System.Text;
using System.Transactions;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    public class PurMrbGetData : AbstractStockDetailGetData
    {
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Assigned after the base call so that this entry table name is the value in effect
            // once initialisation returns.
            this.FEntryTable = "T_PUR_MRBENTRY";
        }

        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();

            #region 采购退料单
            // Several expressions below have no alias, such as ISNULL(TSE.FBOMID, 0) and the bare
            // 0. That means the target columns are matched by position, so the order of these
            // lines must stay aligned with the column list produced by GetInsertSql.
            sb.AppendLine(GetInsertSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(SelListFieldSql());
            sb.AppendLine(" ,0 AS FORDERBY, ");
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            // Converts the cost price with the bill's exchange rate, treating a missing rate as 1.
            // For example, a cost price of 2.5 at rate 7 gives 17.5. Unlike the amount, the price
            // keeps its sign.
            sb.AppendLine(" ISNULL(TSEF.FCOSTPRICE,0)*ISNULL(TSF.FEXCHANGERATE,1) AS FIOPRICE, ");
            // A return takes stock back out, so the local cost amount is negated under the 'I'
            // direction. A line costing 100 yields -100, and a missing amount yields 0.
            sb.AppendLine(" 0-ISNULL(TSEF.FCOSTAMOUNT_LC,0) AS FIOAMOUNT, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" TSF.FLOCALCURRID AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" TS.FMRDEPTID AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID, 0),");
            sb.AppendLine(string.Format(" '{0}' AS FFORMID, ", "PUR_MRB"));
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("采购退料单", "004021030009588", SubSystemType.SCM)));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(" TS.FBILLTYPEID AS FBILLTYPEID,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            // The base and secondary quantities are negated for the same reason. Returning 5 base
            // units gives FBASEINQTY -5, while the outbound columns stay 0.
            sb.AppendLine(" (0-TSE.FBASEUNITQTY) AS FBASEINQTY, ");
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" (0-TSE.FAUXUNITQTY) AS FSECINQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" 0 AS FSECOUTQTY ");
            sb.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            // The bare 0 fills a positional column ahead of FSUPPLIERID.
            sb.AppendLine(" ,0,ISNULL(TS.FSUPPLIERID,0) AS FSUPPLIERID ");
            sb.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");

            // Bill-unit columns are appended only when the flag is set; the returned quantities
            // are negated like the base quantities above.
            if (this.ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,0 - TSE.FRMREALQTY AS FINQTY,0 - TSE.FEXTAUXUNITQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }

            sb.AppendLine(" FROM T_PUR_MRB TS ");
            sb.AppendLine(" INNER JOIN T_PUR_MRBENTRY TSE ON TSE.FID=TS.FID ");
            sb.AppendLine(" INNER JOIN T_PUR_MRBENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID ");
            // TSF supplies the exchange rate, local currency and FISGENFORIOS flag. Because the
            // join is inner, a line is dropped if its bill has no finance row.
            sb.AppendLine(" INNER JOIN T_PUR_MRBFIN TSF ON TSE.FID=TSF.FID ");
            // This call goes to the override below, so TMB is joined here. The TMB.FISINVENTORY
            // test in the WHERE clause depends on that join.
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qzDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // Lines with no warehouse (FSTOCKID of 0 or less) are left out.
            sb.AppendLine(" AND TSE.FSTOCKID>0 ");
            sb.AppendLine(" AND TSF.FISGENFORIOS = '0'  AND ");
            // A line qualifies if its stock flag is '1'. It also qualifies if the bill's FMRTYPE
            // is 'B', the material is an inventory item, and the line's stock status differs from
            // its receive stock status.
            sb.AppendLine(" ( TSE.FSTOCKFLAG = '1' OR (TS.FMRTYPE = 'B' AND TMB.FISINVENTORY = '1' \r\n                    AND TSE.FStockStatusId <> TSE.FReceiveStockStatusId )) ");

            // The statement carries no parameters; all values are embedded in the SQL text.
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            #endregion

            #region 待检入库
            // The QC statement is added after the detail statement, so the list holds detail
            // first, then QC.
            if (this.IncludeQcData)
            {
                this.GetQcDataSql(lstSql);
            }
            #endregion
        }

        /// <summary>
        /// Builds the pending-inspection statement, using the same joins and row conditions as the
        /// detail query but filtered by qcDateFilter. Quantities are summed with the grouping from
        /// GetGroupbyQcSql.
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(GetInsertQcSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(QCSelListFieldSql());
            sb.AppendLine(string.Format(", {0} AS FDATE, ", FFullDate));
            // The detail rows use 0 here, while these QC rows use -200.
            sb.AppendLine(" -200 AS FORDERBY, ");
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID, 0),");
            // The summed quantities are negated, so returns reduce the pending-inspection totals.
            // For example, two lines of 3 and 4 give -7.
            sb.AppendLine(" SUM(0-TSE.FBASEUNITQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(0-TSE.FAUXUNITQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_PUR_MRB TS ");
            sb.AppendLine(" INNER JOIN T_PUR_MRBENTRY TSE ON TSE.FID=TS.FID ");
            // No _F join is made here because this query reads no price or amount.
            sb.AppendLine(" INNER JOIN T_PUR_MRBFIN TSF ON TSE.FID=TSF.FID ");
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            sb.AppendLine(" AND TSE.FSTOCKID>0 ");
            sb.AppendLine(" AND TSF.FISGENFORIOS = '0'  AND ");
            sb.AppendLine(" ( TSE.FSTOCKFLAG = '1' OR (TS.FMRTYPE = 'B' AND TMB.FISINVENTORY = '1'\r\n                    AND TSE.FStockStatusId <> TSE.FReceiveStockStatusId ))  ");
            // The GROUP BY comes from the base class; it must match the non-aggregated columns
            // selected above.
            sb.AppendLine(this.GetGroupbyQcSql());

            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 关联物料表
        /// </summary>
        /// <param name="sb"></param>
        protected override void LinkMaterialTable(StringBuilder sb)
        {
            // Both joins are inner joins, so lines whose material is missing from either table are
            // dropped.
            sb.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FMATERIALID=TM.FMATERIALID ");
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID=TMB.FMATERIALID ");

            #region 适配库存负库存月结优化[BD-67224]
            // The extra restriction applies only when an OpParameter dictionary exists and holds
            // SourceBillFormId; otherwise only the two joins above are added.
            if (this.OpParameter != null && this.OpParameter.ContainsKey("SourceBillFormId"))
            {
                // The form ids are compared without regard to case; any other form id adds no
                // extra join.
                if (StringUtils.EqualsIgnoreCase(this.OpParameter["SourceBillFormId"].ToString(), "STK_Account")
                    || StringUtils.EqualsIgnoreCase(this.OpParameter["SourceBillFormId"].ToString(), "HS_AccountOpenClose"))
                {
                    // An empty SourceBillId also skips the join, so an empty value never turns
                    // into an empty-string filter.
                    if (this.OpParameter.ContainsKey("SourceBillId") && !string.IsNullOrEmpty(this.OpParameter["SourceBillId"].ToString()))
                    {
                        // Keeps only materials listed in T_STK_INVMINUSCHECKRESULT for this
                        // FTRANSID. DISTINCT stops duplicates there from multiplying the rows, and
                        // doubled single quotes keep the id inside the SQL literal.
                        sb.AppendLine(string.Format(" INNER JOIN (SELECT DISTINCT FMATERIALID FROM T_STK_INVMINUSCHECKRESULT WHERE FTRANSID = '{0}') TMINC ON TSE.FMATERIALID=TMINC.FMATERIALID  ", this.OpParameter["SourceBillId"].ToString().Replace("'", "''")));
                    }
                }
            }
            #endregion
        }
    }
}
