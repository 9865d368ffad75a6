/*
 * Builds the SQL that loads purchase receipt lines into the stock detail report as positive
 * inbound movements. GetFullSql adds a per-line INSERT…SELECT over the receipt header, entry,
 * entry finance and header finance tables. When IncludeQcData is set, it then appends an
 * aggregated pending-inspection statement from GetQcDataSql. Both use the base class's material
 * and stock joins and its shared date and common filters. Only lines that have a warehouse and a
 * stock flag of '1' are loaded.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.BD.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.SCM.App.Stock.Report.StockDetail;
using System.Collections.Generic;
using System.Text;
using System.Transactions;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    public class PurReceiveGetData : AbstractStockDetailGetData
    {
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Assigned after the base call so this entry table name is the value in effect once
            // initialisation returns.
            this.FEntryTable = "T_PUR_RECEIVEENTRY";
        }

        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();

            #region 采购收料单
            sb.AppendLine(GetInsertSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(SelListFieldSql());
            sb.AppendLine(" ,0 AS FORDERBY, ");
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            // Price is converted to local currency with the exchange rate so it agrees with the
            // local amount.
            sb.AppendLine(" ISNULL(TSEF.FPRICE,0)*ISNULL(TSF.FEXCHANGERATE,1) AS FIOPRICE, ");
            // The local-currency amount is kept positive, because a receipt adds stock; a missing
            // amount becomes 0.
            sb.AppendLine(" ISNULL(TSEF.FAMOUNT_LC,0) AS FIOAMOUNT, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" TSF.FLOCALCURRID AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            // The department comes from the header's purchasing department.
            sb.AppendLine(" TS.FPURDEPTID AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(string.Format(" '{0}' AS FFORMID, ", "PUR_ReceiveBill"));
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("采购收料单", "004021030009587", SubSystemType.SCM)));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            // This alias is FBILLTYPE, which differs from the return bill's FBILLTYPEID.
            sb.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            // The quantities go in unchanged, so receiving 5 base units gives FBASEINQTY 5.
            sb.AppendLine(" TSE.FBASEUNITQTY AS FBASEINQTY, ");
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" TSE.FAUXUNITQTY AS FSECINQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" 0 AS FSECOUTQTY ");
            sb.AppendLine(" ,TSE.FDESCRIPTION AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSE.FSRCFORMID,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sb.AppendLine(" ,0,ISNULL(TS.FSUPPLIERID,0) AS FSUPPLIERID ");
            sb.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");

            if (this.ReadBillUnitAndQty)
            {
                // The bill-unit columns use the actual received quantity and are appended only
                // when the flag is set.
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,TSE.FACTRECEIVEQTY AS FINQTY,TSE.FEXTAUXUNITQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }

            sb.AppendLine(" FROM T_PUR_RECEIVE TS ");
            sb.AppendLine(" INNER JOIN T_PUR_RECEIVEENTRY TSE ON TSE.FID=TS.FID ");
            sb.AppendLine(" INNER JOIN T_PUR_RECEIVEENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_PUR_RECEIVEFIN TSF ON TSE.FID=TSF.FID ");
            // This calls the base join explicitly, so the material-base table is not brought in by
            // it. TMB is joined on its own below.
            base.LinkMaterialTable(sb);
            LinkStockTable(sb);
            // The WHERE clause tests TMB.FISINVENTORY, so this join is required for the statement
            // to resolve.
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TMB.FMaterialId = TSE.FMaterialId");
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qzDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // Lines for materials not flagged as inventory items are excluded.
            sb.AppendLine(" AND TMB.FISINVENTORY = '1'");
            // A line needs a warehouse id greater than 0 and a stock flag of '1'; no receive-type
            // alternative applies here.
            sb.AppendLine(" AND TSE.FSTOCKID>0  AND TSE.FSTOCKFLAG = '1' ");

            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            #endregion

            #region 待检入库
            // When included, the QC statement follows the detail statement in the list.
            if (this.IncludeQcData)
            {
                this.GetQcDataSql(lstSql);
            }
            #endregion
        }

        /// <summary>
        /// Sums the receipt quantities as pending-inspection stock within qcDateFilter, grouped by
        /// GetGroupbyQcSql. This query joins only the header and entry tables, since it reads no
        /// price, amount or finance data.
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(GetInsertQcSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(QCSelListFieldSql());
            sb.AppendLine(string.Format(" ,{0} AS FDATE, ", FFullDate));
            // The QC rows use -200 as the order value, while the detail rows use 0.
            sb.AppendLine(" -200 AS FORDERBY, ");
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            // The sums stay positive, so two lines of 3 and 4 give 7.
            sb.AppendLine(" SUM(TSE.FBASEUNITQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(TSE.FAUXUNITQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_PUR_RECEIVE TS ");
            sb.AppendLine(" INNER JOIN T_PUR_RECEIVEENTRY TSE ON TSE.FID=TS.FID ");
            base.LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // Here the warehouse and stock-flag conditions are the only extra filters beyond the
            // date and common filters.
            sb.AppendLine(" AND TSE.FSTOCKID>0  AND TSE.FSTOCKFLAG = '1' ");
            // The grouping must cover every non-aggregated column selected above.
            sb.AppendLine(this.GetGroupbyQcSql());

            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }
    }
}
