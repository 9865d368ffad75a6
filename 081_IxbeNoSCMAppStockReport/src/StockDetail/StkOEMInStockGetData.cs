/*
 * Builds the SQL that loads entrusted-processing material receipt bills into the stock detail
 * report. GetFullSql emits one INSERT…SELECT of receipt rows, and GetQcDataSql, which runs only
 * when IncludeQcData is set, adds summed opening quantity rows. Unlike the miscellaneous bills,
 * there is no direction column here, so quantities are always taken as recorded, and price,
 * amount, currency and department are written as zero. The shared date and general filters, joins
 * and column lists come from AbstractStockDetailGetData, after InitialFullField has named the
 * entry table.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 受托加工材料入库单
    /// </summary>
    public class StkOEMInStockGetData : AbstractStockDetailGetData
    {
        //初始化字段
        public override void InitialFullField()
        {
            // The base setup runs before the entry table is assigned, so the value below is the
            // one that remains.
            base.InitialFullField();
            // This is the table both queries join as TSE.
            this.FEntryTable = "T_STK_OEMINSTOCKENTRY";
        }
        //获取完整的sql语句
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            //生成插入临时表的语句
            sb.AppendLine(this.GetInsertSql());
            //生成数据Sql
            sb.AppendLine(" SELECT ");
            // The shared leading columns come from the base, and the literal columns continue
            // after them.
            sb.AppendLine(this.SelListFieldSql());
            //附加额外的值,默认0
            sb.AppendLine(" ,0 AS FORDERBY, ");
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            // Price, amount, currency and department are fixed at 0 for this bill rather than read
            // from it.
            sb.AppendLine(" 0 AS FIOPRICE, ");
            sb.AppendLine(" 0 AS FIOAMOUNT, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" 0 AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            // FFullDate is inserted as an SQL expression.
            sb.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" 0 AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            // Each row is tagged with this form id and with the localized bill name on the next
            // line.
            sb.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_OEMInStock"));
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("受托加工材料入库单", "004021030005479", SubSystemType.SCM)));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            // These quantities are copied as stored, with no sign flip and no table prefix.
            sb.AppendLine(" FBASEQTY AS FBASEINQTY, ");
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" FSECQTY AS FSECINQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" 0 AS FSECOUTQTY ");
            sb.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            // The customer is taken from the header and the supplier is fixed at 0.
            sb.AppendLine(" ,ISNULL(TS.FCUSTID,0) AS FCUSTID,0 AS FSUPPLIERID ");
            sb.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // The optional unit columns are all added in one line: bill-unit and auxiliary
            // quantities on the in side, and zeros on the out side.
            if (this.ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,TSE.FQTY AS FINQTY,TSE.FEXTAUXUNITQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_STK_OEMINSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_STK_OEMINSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            // This is an inner join, so an entry missing its _R row does not appear.
            sb.AppendLine(" INNER JOIN T_STK_OEMINSTOCKENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            // The filters are raw SQL text, and comFilter is parenthesized so its ORs stay inside
            // the AND.
            sb.AppendLine(this.qzDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // The parameter list is empty because every value is inlined.
            lstSql.Add(new SqlObject(sb.ToString(), new List<Kingdee.BOS.SqlParam>()));
            //如果包含质检数据
            if (this.IncludeQcData)
            {
                // When quality check data is included, its statement is always added after the
                // detail statement.
                this.GetQcDataSql(lstSql);
            }
        }
        //获取质检数据sql
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Produces the opening quantity rows through the base's quality check insert, select
            // list and GROUP BY.
            StringBuilder sb = new StringBuilder();
            //生成插入临时表的语句
            sb.AppendLine(this.GetInsertQcSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(this.QCSelListFieldSql());
            sb.AppendLine(string.Format(" ,{0} AS FDATE, ", this.FFullDate));
            // -200 sorts these rows before the detail rows' 0 under ascending order.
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
            // The stored quantities are summed without any direction handling. For example,
            // entries of 2 and 5 give 7.
            sb.AppendLine(" SUM(FBASEQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(FSECQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_STK_OEMINSTOCK TS ");
            // Only the header and entry tables are joined, since no source bill fields are
            // selected here.
            sb.AppendLine(" INNER JOIN T_STK_OEMINSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            // The quality check date filter replaces the detail one, so this statement covers a
            // different date window.
            sb.AppendLine(this.qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // The base GROUP BY closes the aggregate and must match the non-summed columns above.
            sb.AppendLine(this.GetGroupbyQcSql());
            lstSql.Add(new SqlObject(sb.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }
    }
}
