/*
 * Builds the SQL that loads miscellaneous issue bills into the stock detail report. GetFullSql
 * emits one INSERT…SELECT that maps each entry to an outgoing row, signing quantities and amount
 * by the header's FSTOCKDIRECT. If IncludeQcData is set, GetQcDataSql adds a second statement that
 * sums the same entries into opening quantity rows, with the sign reversed. Date filters, shared
 * filters, joins and column lists come from AbstractStockDetailGetData, and InitialFullField is
 * expected to run before GetFullSql.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 其他出库单
    /// </summary>
    public class StkMisDeliveryGetData : AbstractStockDetailGetData
    {
        //初始化字段
        public override void InitialFullField()
        {
            // The shared setup runs before this bill's entry table is named, so the assignment
            // below is the value that stays.
            base.InitialFullField();
            // This is the table joined as TSE in both statements.
            this.FEntryTable = "T_STK_MISDELIVERYENTRY";
        }
        //获取完整的sql语句
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            //生成插入临时表的语句
            sb.AppendLine(this.GetInsertSql());
            //生成数据Sql
            sb.AppendLine(" SELECT ");
            // The base supplies the leading columns, and each literal below continues the list
            // after them.
            sb.AppendLine(this.SelListFieldSql());
            //附加额外的值,默认0
            sb.AppendLine(" ,0 AS FORDERBY, ");
            // Rows from this bill are flagged 'O', even though the quality check rows below use
            // 'I'.
            sb.AppendLine(" 'O' AS FSTOCKIO, ");
            sb.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            // Only FSTOCKDIRECT 'GENERAL' keeps the sign; any other value, NULL included, negates
            // it, so an amount of 80 becomes -80.
            sb.AppendLine(" CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN ISNULL(TSE.FAMOUNT,0) ELSE 0-ISNULL(TSE.FAMOUNT,0) END AS FIOAMOUNT, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            // FFullDate is an SQL expression placed directly into the select list.
            sb.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" TS.FDEPTID AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            // The form id constant is written as a quoted literal with its mixed-case spelling
            // unchanged.
            sb.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_MisDelivery"));
            // The bill name is localized while the SQL is built and embedded as a Unicode literal.
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("其他出库单", "004021030005476", SubSystemType.SCM)));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            // Issues leave every in and opening column at zero and fill only the out columns.
            sb.AppendLine(" 0 AS FBASEINQTY, ");
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" 0 AS FSECINQTY, ");
            // On a bill that is not GENERAL, 4 base units become -4 in FBASEOUTQTY.
            sb.AppendLine(" CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END AS FSECOUTQTY ");
            sb.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            // The customer comes from the header and the supplier is fixed at 0, the reverse of
            // the receipt bill.
            sb.AppendLine(" ,ISNULL(TS.FCUSTID,0) AS FCUSTID,0 AS FSUPPLIERID ");
            sb.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // When set, six trailing columns are added, and only the out-side bill and auxiliary
            // unit quantities carry values.
            if (this.ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID, ");
                sb.AppendLine(" 0 AS FINQTY, ");
                sb.AppendLine(" 0 AS FAUXINQTY, ");
                sb.AppendLine(" CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FQTY ELSE 0 - TSE.FQTY END AS FOUTQTY, ");
                sb.AppendLine(" CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FEXTAUXUNITQTY ELSE 0 - TSE.FEXTAUXUNITQTY END AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_STK_MISDELIVERY TS ");
            sb.AppendLine(" INNER JOIN T_STK_MISDELIVERYENTRY TSE ON TSE.FID=TS.FID ");
            // This is an inner join, so entries without an _R row are excluded.
            sb.AppendLine(" INNER JOIN T_STK_MISDELIVERYENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            // Both filters are raw SQL. Wrapping comFilter in parentheses keeps its own ORs from
            // bypassing the date condition.
            sb.AppendLine(this.qzDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // There are no parameters, because all values are inlined in the SQL text.
            lstSql.Add(new SqlObject(sb.ToString(), new List<Kingdee.BOS.SqlParam>()));
            //如果包含质检数据
            if (this.IncludeQcData)
            {
                // The quality check statement is appended after the detail statement, so it always
                // comes second in lstSql.
                this.GetQcDataSql(lstSql);
            }
        }
        //获取质检数据sql
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Builds the aggregated opening quantity rows, using the base's quality check insert,
            // select list and GROUP BY.
            StringBuilder sb = new StringBuilder();
            //生成插入临时表的语句
            sb.AppendLine(this.GetInsertQcSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(this.QCSelListFieldSql());
            sb.AppendLine(string.Format(" ,{0} AS FDATE, ", this.FFullDate));
            // -200 places these rows before the detail rows, which use 0, when sorted ascending.
            sb.AppendLine(" -200 AS FORDERBY, ");
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            // The sign is the opposite of the detail query. A GENERAL issue of 6 contributes -6, a
            // non-GENERAL issue of 6 contributes +6, and the entries are then summed.
            sb.AppendLine(" SUM(CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN (0-TSE.FBASEQTY) ELSE TSE.FBASEQTY END) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN (0-TSE.FSECQTY) ELSE TSE.FSECQTY END) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_STK_MISDELIVERY TS ");
            // The _R table is not needed here, since no source bill fields are selected.
            sb.AppendLine(" INNER JOIN T_STK_MISDELIVERYENTRY TSE ON TSE.FID=TS.FID ");
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            // qcDateFilter, not qzDateFilter, selects which bills count toward these totals.
            sb.AppendLine(this.qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // Every non-aggregated column above has to be covered by this GROUP BY for the SUMs to
            // be valid.
            sb.AppendLine(this.GetGroupbyQcSql());
            lstSql.Add(new SqlObject(sb.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }
    }
}
