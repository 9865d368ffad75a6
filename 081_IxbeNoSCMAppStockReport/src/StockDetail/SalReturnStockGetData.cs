/*
 * Builds the SQL that copies sales return entries into the stock detail report's temporary table
 * and, when IncludeQcData is set, adds summed opening-balance rows. Detail rows are tagged
 * outbound with negated quantities and amounts, so returns offset sales outbound figures in the
 * same columns instead of appearing as receipts. The opening-balance query keeps the quantities
 * positive, so returned goods raise the opening stock. Both statements apply the same row type,
 * FISGENFORIOS and inventory-material filters as the sales outbound queries. GetFullSql adds the
 * detail statement to the caller's list before GetQcDataSql adds the aggregated one.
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
    /// 查询 销售退货单 的SQL
    /// </summary>
    public class SalReturnStockGetData : AbstractStockDetailGetData
    {
        public override void InitialFullField()
        {
            // The base initialisation runs first, and then FEntryTable is set to the return entry
            // table.
            base.InitialFullField();
            this.FEntryTable = "T_SAL_RETURNSTOCKENTRY";
        }

        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();

            // 插入临时表语句
            sb.AppendLine(this.GetInsertSql());

            sb.AppendLine(" SELECT ");
            sb.AppendLine(this.SelListFieldSql());
            sb.AppendLine(" ,0 AS FORDERBY, ");
            // Although the row is tagged 'O', the quantities below are 0 minus the returned
            // quantity. A return of 4 units therefore shows FBASEOUTQTY -4 and offsets 4 units of
            // outbound in any sum of that column.
            sb.AppendLine(" 'O' AS FSTOCKIO, ");
            // The cost price stays unsigned while the amount is negated, so the price times the
            // negative quantity agrees in sign with the amount. For example, cost price 12 on 4
            // units with FCOSTAMOUNT_LC 48 gives price 12 and amount -48.
            sb.AppendLine(" ISNULL(TSEF.FCOSTPRICE,0) AS FIOPRICE, ");
            sb.AppendLine(" 0-ISNULL(TSEF.FCOSTAMOUNT_LC,0) AS FIOAMOUNT, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" TSF.FLOCALCURRID AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            // The department is the header's stock department.
            sb.AppendLine(" TS.FSTOCKDEPTID AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(string.Format(@" '{0}' AS FFORMID, ", "SAL_RETURNSTOCK"));
            sb.AppendLine(string.Format(@" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("销售退货单", "004021030005449", SubSystemType.SCM)));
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
            sb.AppendLine(" 0-TSE.FBASEUNITQTY AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" 0-TSE.FAUXUNITQTY AS FSECOUTQTY ");
            sb.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            // Source type and number default to a single space when the _R row leaves them empty.
            // The INNER JOIN on that table still drops entries that have no _R row at all.
            sb.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            // The return customer fills FCUSTID, or 0 when missing, and the supplier is always 0.
            sb.AppendLine(" ,ISNULL(TS.FRETCUSTID,0) AS FCUSTID,0 AS FSUPPLIERID ");
            sb.AppendLine(@",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(@",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // With ReadBillUnitAndQty, the bill-unit quantities are negated in the same way as the
            // base quantities, and the inbound columns are 0.
            if(ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,0 AS FINQTY,0 AS FAUXINQTY,0 - TSE.FREALQTY AS FOUTQTY, 0 - TSE.FEXTAUXUNITQTY AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_SAL_RETURNSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_SAL_RETURNSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            // The finance entry and header finance rows supply the cost price, the cost amount,
            // the local currency and the filter flags tested below.
            sb.AppendLine(" INNER JOIN T_SAL_RETURNSTOCKENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_SAL_RETURNSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            this.LinkMaterialTable(sb);
            // Joined only so that the WHERE clause can keep materials with FISINVENTORY '1'.
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FMATERIALID=TMB.FMATERIALID ");
            this.LinkStockTable(sb);
            sb.AppendLine(" INNER JOIN T_SAL_RETURNSTOCKENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");

            sb.AppendLine(" WHERE ");
            sb.AppendLine(this.qzDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // These are the same conditions as in the sales outbound query: row type Son or
            // Standard, FISGENFORIOS '0', and inventory materials only.
            sb.AppendLine(" AND (TSEF.FRowType ='Son' OR TSEF.FRowType = 'Standard') AND (TSF.FISGENFORIOS = '0') AND (TMB.FISINVENTORY = '1') ");
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            if (this.IncludeQcData)
            {
                this.GetQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// Sums the returned quantities from entries chosen by qcDateFilter without negating them,
        /// so returns raise the opening balance. For example, returns of 2 and 6 give FBASEQCQTY 8,
        /// the opposite sign to the sales outbound opening sums.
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
            // Tagged 'I' like the other opening rows; the sign of the sum carries the direction.
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(" SUM(TSE.FBASEUNITQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(TSE.FAUXUNITQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_SAL_RETURNSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_SAL_RETURNSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            sb.AppendLine(" INNER JOIN T_SAL_RETURNSTOCKENTRY_F TSEF ON TSE.FENTRYID=TSEF.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_SAL_RETURNSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            this.LinkMaterialTable(sb);
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TSE.FMATERIALID=TMB.FMATERIALID ");
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(this.qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            sb.AppendLine(" AND (TSEF.FRowType ='Son' OR TSEF.FRowType = 'Standard') AND (TSF.FISGENFORIOS = '0')  AND (TMB.FISINVENTORY = '1') ");
            // GetGroupbyQcSql must name every non-aggregated column above, or the database will
            // reject the grouped statement.
            sb.AppendLine(this.GetGroupbyQcSql());
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }
    }
}
