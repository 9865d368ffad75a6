/*
 * Builds the SQL that copies sales outbound entries into the stock detail report's temporary
 * table. It writes outbound rows for the query period and, when IncludeQcData is set, summed
 * opening-balance rows. Both statements keep only entries whose finance row type is Son or
 * Standard, whose bill has FISGENFORIOS '0', and whose material has FISINVENTORY '1', so the
 * detail and opening figures cover the same kind of entries. GetFullSql adds the detail statement
 * to the caller's list, then GetQcDataSql adds the aggregated one. All values are inlined into the
 * SQL text, leaving the parameter lists empty.
 */
using System.Collections.Generic;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.Core;

using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 查询 销售出库单 的SQL
    /// </summary>
    public class SalOutStockGetData : AbstractStockDetailGetData
    {
        public override void InitialFullField()
        {
            // FEntryTable is assigned after the base initialisation, so this entry table is the
            // value that remains.
            base.InitialFullField();
            this.FEntryTable = "T_SAL_OUTSTOCKENTRY";
        }

        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();

            // 插入临时表语句
            sb.AppendLine(this.GetInsertSql());

            sb.AppendLine(" SELECT ");
            sb.AppendLine(this.SelListFieldSql());
            sb.AppendLine(" ,0 AS FORDERBY, ");
            // 'O' marks the row as outbound. The quantities go to FBASEOUTQTY and FSECOUTQTY,
            // while the inbound and opening columns stay 0.
            sb.AppendLine(" 'O' AS FSTOCKIO, ");
            // The bill price is multiplied by the exchange rate to give a local-currency price,
            // matching FCURRID taken from FLOCALCURRID; for example, price 10 at rate 6.5 gives
            // 65. A missing price or rate yields 0, and the amount comes from the local cost
            // amount rather than from price times quantity.
            sb.AppendLine(" ISNULL(TSEF.FPRICE,0)*ISNULL(TSF.FEXCHANGERATE,0) AS FIOPRICE, ");
            sb.AppendLine(" ISNULL(TSEF.FCOSTAMOUNT_LC,0) AS FIOAMOUNT, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" TSF.FLOCALCURRID AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            // The department is the header's delivery department, not a field of the entry.
            sb.AppendLine(" TS.FDELIVERYDEPTID AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(string.Format(@" '{0}' AS FFORMID, ", "SAL_OUTSTOCK"));
            sb.AppendLine(string.Format(@" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("销售出库单", "004021030005446", SubSystemType.SCM)));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            sb.AppendLine(" 0 AS FBASEINQTY, ");
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" 0 AS FSECINQTY, ");
            sb.AppendLine(" TSE.FBASEUNITQTY AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" TSE.FAUXUNITQTY AS FSECOUTQTY ");
            sb.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            // Source bill type and number come from the entry's _R row. Because that table is
            // joined with an INNER JOIN, an entry with no _R row is left out of the report.
            sb.AppendLine(" ,TSR.FSRCTYPE AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            // A missing customer becomes 0, and the supplier is always 0 for this bill.
            sb.AppendLine(" ,ISNULL(TS.FCUSTOMERID,0) AS FCUSTID,0 AS FSUPPLIERID ");
            sb.AppendLine(@",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(@",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // With ReadBillUnitAndQty, six more columns follow: the bill-unit quantities go in the
            // outbound columns and 0 goes in the inbound ones, so the insert must expect the same
            // columns.
            if(ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,0 AS FINQTY,0 AS FAUXINQTY,TSE.FREALQTY AS FOUTQTY, TSE.FEXTAUXUNITQTY AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_SAL_OUTSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_SAL_OUTSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            // The finance entry is matched on both FID and FENTRYID. Together with the header
            // finance row, it supplies the price, exchange rate, cost amount, local currency and
            // the filter flags.
            sb.AppendLine(" INNER JOIN T_SAL_OUTSTOCKENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_SAL_OUTSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            this.LinkMaterialTable(sb);
            // T_BD_MATERIALBASE is joined only so that the WHERE clause can test FISINVENTORY.
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FMATERIALID=TMB.FMATERIALID ");
            this.LinkStockTable(sb);
            sb.AppendLine(" INNER JOIN T_SAL_OUTSTOCKENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");

            sb.AppendLine(" WHERE ");
            sb.AppendLine(this.qzDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // Only entries of row type Son or Standard, from bills with FISGENFORIOS '0', for
            // materials with FISINVENTORY '1' are kept. The same test is repeated in the
            // opening-balance query.
            sb.AppendLine(" AND (TSEF.FRowType ='Son' OR TSEF.FRowType = 'Standard') AND (TSF.FISGENFORIOS = '0') AND (TMB.FISINVENTORY = '1') ");
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            if (this.IncludeQcData)
            {
                this.GetQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// Builds the opening balance from sales outbound entries chosen by qcDateFilter. Each
        /// quantity is subtracted from 0 before summing, so outbound stock lowers the opening
        /// figure: entries of 5 and 3 give FBASEQCQTY -8.
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();

            // 插入临时表语句
            sb.AppendLine(this.GetInsertQcSql());

            sb.AppendLine(" SELECT ");
            sb.AppendLine(this.QCSelListFieldSql());
            sb.AppendLine(string.Format(" ,{0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" -200 AS FORDERBY, ");
            // The QC row is tagged 'I' like the other opening rows in this report; its direction
            // is carried by the negative sum, not by this flag.
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(" SUM(0-TSE.FBASEUNITQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(0-TSE.FAUXUNITQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_SAL_OUTSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_SAL_OUTSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            sb.AppendLine(" INNER JOIN T_SAL_OUTSTOCKENTRY_F TSEF ON TSE.FENTRYID=TSEF.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_SAL_OUTSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            this.LinkMaterialTable(sb);
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FMATERIALID=TMB.FMATERIALID ");
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(this.qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            sb.AppendLine(" AND (TSEF.FRowType ='Son' OR TSEF.FRowType = 'Standard') AND (TSF.FISGENFORIOS = '0') AND (TMB.FISINVENTORY = '1') ");
            // GetGroupbyQcSql supplies the GROUP BY. It must cover every non-aggregated column
            // above for the SUMs to collapse entries into one row per group.
            sb.AppendLine(this.GetGroupbyQcSql());
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }
    }
}
