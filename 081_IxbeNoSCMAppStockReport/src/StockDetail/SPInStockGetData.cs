/*
 * Builds the SQL that copies simple production inbound entries into the stock detail report's
 * temporary table. It writes inbound rows for the query period and, when IncludeQcData is set,
 * summed opening-balance rows selected by a separate date filter. InitialFullField keeps the base
 * initialisation and then points FEntryTable at this bill's entry table. GetFullSql appends one
 * insert-select statement to the caller's list, then lets GetQcDataSql append a second, so the
 * list gains one or two statements in that order. Every filter, date expression and locale id is
 * written into the SQL text, which is why each SqlObject gets an empty parameter list.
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
    /// 查询 简单生产入库单 的SQL
    /// </summary>
    public class SPInStockGetData : AbstractStockDetailGetData
    {
        public override void InitialFullField()
        {
            // The base initialisation runs before the assignment below, so this class's entry
            // table is the value left in FEntryTable.
            base.InitialFullField();
            this.FEntryTable = "T_SP_INSTOCKENTRY";
        }

        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();

            // 插入临时表语句
            sb.AppendLine(this.GetInsertSql());

            // The select list feeds the insert statement above by position. Any column added,
            // removed or moved here must match its column list, including the unaliased
            // ISNULL(TSE.FBOMID,0).
            sb.AppendLine(" SELECT ");
            sb.AppendLine(this.SelListFieldSql());
            // FORDERBY 0 marks period detail rows, while the opening-balance rows built below use
            // -200.
            sb.AppendLine(" ,0 AS FORDERBY, ");
            // 'I' marks the row as inbound. The received quantity goes to FBASEINQTY and
            // FSECINQTY, while the opening and outbound columns are fixed at 0.
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            sb.AppendLine(" ISNULL(TSE.FPRICE, 0) AS FIOPRICE, ");
            sb.AppendLine(" ISNULL(TSE.FAMOUNT, 0) AS FIOAMOUNT, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" TS.FCURRID AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            // ISNULL turns a missing lot or MTO number into a single space, and missing location,
            // aux property or BOM ids into 0, so the row carries a value rather than NULL.
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" TSE.FWORKSHOPID AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(string.Format(@" '{0}' AS FFORMID, ", "SP_InStock"));
            // The bill name is loaded from the resource table in the current language and wrapped
            // in N'' so that non-ASCII text stays a Unicode literal.
            sb.AppendLine(string.Format(@" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("简单生产入库单", "004021030005452", SubSystemType.SCM)));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(" TS.FBILLTYPE AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            sb.AppendLine(" TSE.FBASEREALQTY AS FBASEINQTY, ");
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" TSE.FSECREALQTY AS FSECINQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" 0 AS FSECOUTQTY ");
            // FNOTE comes from the locale table. Because that table is joined with a LEFT JOIN, an
            // entry with no row for this locale still appears, with a single space as its note.
            sb.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,' ' AS FSRCBILLTYPE,' ' AS FSRCBILLNO ");
            sb.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            sb.AppendLine(@",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(@",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // When ReadBillUnitAndQty is set, six more columns follow: the bill's own unit and
            // quantity are placed in the inbound columns and the outbound ones are 0.
            if(ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,TSE.FREALQTY AS FINQTY,TSE.FEXTAUXUNITQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_SP_INSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_SP_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            // FLOCALEID is tested inside the ON clause rather than in WHERE, so it limits only the
            // joined text rows and never drops an entry.
            sb.AppendFormat(" LEFT JOIN T_SP_INSTOCKENTRY_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ", this.FLocaleId);
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            // qzDateFilter limits detail rows to the query period. comFilter is wrapped in
            // parentheses so that an OR inside it cannot escape the AND.
            sb.AppendLine(this.qzDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            // Opening-balance rows are built only on request, and they come after the detail
            // statement in lstSql.
            if (this.IncludeQcData)
            {
                this.GetQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// Sums the entries chosen by qcDateFilter into one opening-balance row per group from
        /// GetGroupbyQcSql. For this inbound bill the sums stay positive: entries of 10 and 5 give
        /// FBASEQCQTY 15.
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();

            // 插入临时表语句
            sb.AppendLine(this.GetInsertQcSql());

            sb.AppendLine(" SELECT ");
            sb.AppendLine(this.QCSelListFieldSql());
            // Here FDATE comes straight after QCSelListFieldSql, an order that differs from the
            // detail query and must match the QC insert's columns.
            sb.AppendLine(string.Format(" ,{0} AS FDATE, ", this.FFullDate));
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
            sb.AppendLine(" SUM(TSE.FBASEREALQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(TSE.FSECREALQTY) AS FSECQCQTY ");
            // No locale join is made here because the QC rows carry no note.
            sb.AppendLine(" FROM T_SP_INSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_SP_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(this.qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            sb.AppendLine(this.GetGroupbyQcSql());
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }
    }
}
