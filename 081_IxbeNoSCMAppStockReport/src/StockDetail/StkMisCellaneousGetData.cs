/*
 * Builds the SQL that loads miscellaneous receipt bills (header TS, entry TSE, and the entry's _R
 * row TSR) into the stock detail report. GetFullSql emits one INSERT…SELECT that turns each bill
 * entry into a receipt row, with quantities and amount signed by the header's FSTOCKDIRECT. When
 * IncludeQcData is set, GetQcDataSql adds a second statement that sums the same entries into
 * opening quantity rows. Both statements reuse the date filters, shared filter, joins and column
 * lists held by AbstractStockDetailGetData. InitialFullField must run before either statement is
 * built.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 其他入库单
    /// </summary>
    public class StkMisCellaneousGetData : AbstractStockDetailGetData
    {
        //初始化字段
        public override void InitialFullField()
        {
            // Because the base setup runs first, anything it assigns to FEntryTable is replaced by
            // the line below rather than the other way round.
            base.InitialFullField();
            // This is the same table that both queries below join as TSE.
            this.FEntryTable = "T_STK_MISCELLANEOUSENTRY";
        }
        //获取完整的sql语句
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // The text is built in pieces: the insert header from the base, then the SELECT list,
            // the joins and the WHERE clause.
            StringBuilder sb = new StringBuilder();
            //生成插入临时表的语句
            sb.AppendLine(this.GetInsertSql());
            //生成数据Sql
            sb.AppendLine(" SELECT ");
            // The shared leading columns come from the base class, which is why every literal
            // column that follows starts after a comma.
            sb.AppendLine(this.SelListFieldSql());
            //附加额外的值,默认0
            sb.AppendLine(" ,0 AS FORDERBY, ");
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            sb.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            // Only 'GENERAL' keeps the sign; any other value, NULL included, takes the ELSE
            // branch. For example, an amount of 120 on a bill whose direction is not GENERAL is
            // stored as -120.
            sb.AppendLine(" CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN ISNULL(TSE.FAMOUNT,0) ELSE 0-ISNULL(TSE.FAMOUNT,0) END AS FIOAMOUNT, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            // FFullDate is inserted as an SQL expression, not quoted as a value.
            sb.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            // A missing lot number becomes a single space rather than NULL.
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" TS.FDEPTID AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            // These five columns have no alias, so only their position decides where they land.
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_MISCELLANEOUS"));
            // The localized bill name is looked up while the SQL is built and embedded as a
            // Unicode literal.
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("其他入库单", "004021030005473", SubSystemType.SCM)));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            // Quality check and price columns are zero on detail rows, because opening quantities
            // come only from the separate quality check statement.
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            // Receipts fill only the in columns. Five base units on a bill that is not GENERAL
            // become -5 here.
            sb.AppendLine(" CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END AS FBASEINQTY, ");
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END AS FSECINQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" 0 AS FSECOUTQTY ");
            sb.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            // The customer is fixed at 0 and the supplier is read from the header.
            sb.AppendLine(" ,0 AS FCUSTID,ISNULL(TS.FSUPPLIERID,0) AS FSUPPLIERID ");
            sb.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // When set, six trailing unit and bill-unit quantity columns are added, signed the
            // same way as the base quantities.
            if (this.ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID, ");
                sb.AppendLine(" CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FQTY ELSE 0 - TSE.FQTY  END AS FINQTY, ");
                sb.AppendLine(" CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FEXTAUXUNITQTY ELSE 0 - TSE.FEXTAUXUNITQTY END AS FAUXINQTY, ");
                sb.AppendLine(" 0 AS FOUTQTY, ");
                sb.AppendLine(" 0 AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_STK_MISCELLANEOUS TS ");
            sb.AppendLine(" INNER JOIN T_STK_MISCELLANEOUSENTRY TSE ON TSE.FID=TS.FID ");
            // This is an inner join, so an entry with no matching _R row is left out of the
            // report.
            sb.AppendLine(" INNER JOIN T_STK_MISCELLANEOUSENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            // Both filters are inserted as raw SQL text. The parentheses around comFilter stop an
            // OR inside it from escaping the AND with the date filter.
            sb.AppendLine(this.qzDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // All values are already inlined in the text, so the parameter list stays empty.
            lstSql.Add(new SqlObject(sb.ToString(), new List<Kingdee.BOS.SqlParam>()));
            //如果包含质检数据
            if (this.IncludeQcData)
            {
                // This runs after the detail statement has been added, so lstSql holds the detail
                // statement first and the quality check statement second.
                this.GetQcDataSql(lstSql);
            }
        }
        //获取质检数据sql
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Produces aggregated quantity rows through the base's quality check insert, select
            // list and GROUP BY.
            StringBuilder sb = new StringBuilder();
            //生成插入临时表的语句
            sb.AppendLine(this.GetInsertQcSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(this.QCSelListFieldSql());
            sb.AppendLine(string.Format(" ,{0} AS FDATE, ", this.FFullDate));
            // The value -200 sorts ahead of the detail rows' 0 under any ascending order on
            // FORDERBY.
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
            // Entries are summed after signing. For example, 3 units on a GENERAL bill and 1 on
            // another bill give 2.
            sb.AppendLine(" SUM(CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(CASE WHEN TS.FSTOCKDIRECT='GENERAL' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_STK_MISCELLANEOUS TS ");
            // The _R table is not joined here, because no source bill columns are selected.
            sb.AppendLine(" INNER JOIN T_STK_MISCELLANEOUSENTRY TSE ON TSE.FID=TS.FID ");
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            // qcDateFilter is used here instead of qzDateFilter, so this statement covers a
            // different date range from the detail rows.
            sb.AppendLine(this.qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // The GROUP BY supplied by the base must cover every non-aggregated column listed
            // above.
            sb.AppendLine(this.GetGroupbyQcSql());
            lstSql.Add(new SqlObject(sb.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }

    }
}
