/*
 * Builds the SQL that brings entries of T_SP_RETURNMTRL documents into the stock detail report as
 * negative outbound movements. InitialFullField points FEntryTable at T_SP_RETURNMTRLENTRY after
 * the base initialisation. GetFullSql adds one statement with a row per entry in the period,
 * negating amount and quantities so that each return reduces the outbound totals. When
 * IncludeQcData is set, GetQcDataSql adds a grouped opening-balance statement in which returned
 * quantities count positively. Both statements reuse the inherited insert header, select prefix,
 * joins and filters.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 简单生产退料单 找数
    /// </summary>
    public class SPReturnMtrlGetData : AbstractStockDetailGetData
    {

        #region 重载基类方法

        /// <summary>
        /// 基类变量
        /// </summary>
        public override void InitialFullField()
        {
            // Base initialisation runs first, so the FEntryTable value set here is the one left
            // after the call.
            base.InitialFullField();
            FEntryTable = "T_SP_RETURNMTRLENTRY";
        }

        /// <summary>
        /// 组SQL
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            var sSql = new StringBuilder();
            sSql.AppendLine(GetInsertSql());
            sSql.AppendLine(" SELECT ");
            sSql.AppendLine(SelListFieldSql());
            sSql.AppendLine(" ,0 AS FORDERBY, ");
            // Rows are labelled 'O', but the amount is negated while the price stays positive: an
            // entry with FAMOUNT 50 contributes -50 to the outbound amount.
            sSql.AppendLine(" 'O' AS FSTOCKIO, ");
            sSql.AppendLine(" ISNULL(TSE.FPRICE, 0) AS FIOPRICE, ");
            sSql.AppendLine(" 0-ISNULL(TSE.FAMOUNT, 0) AS FIOAMOUNT, ");
            sSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sSql.AppendLine(" TS.FCURRID AS FCURRID, ");
            sSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sSql.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            sSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            // The department is taken from the header's FWORKSHOPID, so all entries of a document
            // share it.
            sSql.AppendLine(" TS.FWORKSHOPID AS FDEPARTMENTID, ");
            sSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            // ISNULL(TSE.FBOMID,0) has no alias, so only its position ties it to a target column;
            // keep this order aligned with GetInsertSql.
            sSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "SP_ReturnMtrl"));
            sSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("简单生产退料单", "004021030005458", SubSystemType.SCM)));
            sSql.AppendLine(" TS.FID AS FBILLID, ");
            sSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sSql.AppendLine(" TS.FBILLTYPE AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sSql.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            sSql.AppendLine(" 0 AS FBASEQCQTY, ");
            sSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            sSql.AppendLine(" 0 AS FSECQCQTY, ");
            sSql.AppendLine(" 0 AS FBASEINQTY, ");
            sSql.AppendLine(" 0 AS FBASEINPRICE, ");
            sSql.AppendLine(" 0 AS FSECINQTY, ");
            // Only the outbound quantity columns carry values, and they are negated: FBASEQTY 6 on
            // the entry gives FBASEOUTQTY -6 and FBASEINQTY 0.
            sSql.AppendLine(" (0 - TSE.FBASEQTY) AS FBASEOUTQTY, ");
            sSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sSql.AppendLine(" (0 - TSE.FSECSTOCKQTY) AS FSECOUTQTY ");
            sSql.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");
            sSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            // The source bill type and number come straight from the entry row, so no link table
            // is joined.
            sSql.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
			sSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
			sSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // With ReadBillUnitAndQty set, six bill-unit columns follow FSTOCKFLAG, with the bill
            // quantity negated on the outbound side, so the select width depends on this flag.
            if (this.ReadBillUnitAndQty)
            {
                sSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,0 AS FINQTY,0 AS FAUXINQTY,0 - TSE.FQTY AS FOUTQTY, 0 - TSE.FEXTAUXUNITQTY AS FAUXOUTQTY ");
            }
            sSql.AppendLine(" FROM T_SP_RETURNMTRL TS ");
            sSql.AppendLine(" INNER JOIN T_SP_RETURNMTRLENTRY TSE ON TSE.FID=TS.FID ");
			// AppendFormat adds no line break, and the next text begins with a space to keep
			// tokens apart. The LEFT JOIN keeps entries without text in this locale, and FNOTE
			// falls back to a single space.
			sSql.AppendFormat(" LEFT JOIN T_SP_RETURNMTRLENTRY_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ", this.FLocaleId);
            this.LinkMaterialTable(sSql);
            this.LinkStockTable(sSql);
            sSql.AppendLine(" WHERE ");
            // The shared filter is parenthesised after the period date filter, so an OR inside it
            // cannot widen the date range.
            sSql.AppendLine(this.qzDateFilter);
            sSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // All values are inlined in the SQL text, so no parameters are passed.
            lstSql.Add(new SqlObject(sSql.ToString(), new List<SqlParam>()));

            // The opening statement is appended after the detail statement, fixing their order in
            // the list.
            if (this.IncludeQcData)
            {
                //期初数
                this.GetQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// 取期初数据的SQL
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Builds the opening-balance statement. Entries under qcDateFilter are summed per
            // group with FORDERBY -200, and the statement has no bill, price, note, locale or
            // source columns.
            StringBuilder sSql = new StringBuilder();
            sSql.AppendLine(this.GetInsertQcSql());
            sSql.AppendLine(" SELECT ");

            sSql.AppendLine(this.QCSelListFieldSql());
			sSql.AppendLine(string.Format(" ,{0} AS FDATE, ", FFullDate));
            sSql.AppendLine(" -200 AS FORDERBY, ");
            // The opening row is labelled 'I' and carries a positive summed quantity, so returns
            // before the period raise the opening balance.
            sSql.AppendLine(" 'I' AS FSTOCKIO, ");
            sSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sSql.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            sSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            // Quantities are summed without negation: returns of 6 and 2 in one group give an
            // opening quantity of 8.
            sSql.AppendLine("  SUM(TSE.FBASEQTY) AS FBASEQCQTY, ");
            sSql.AppendLine("  SUM(TSE.FSECSTOCKQTY) AS FSECQCQTY ");

            sSql.AppendLine(" FROM T_SP_RETURNMTRL TS ");
            sSql.AppendLine(" INNER JOIN T_SP_RETURNMTRLENTRY TSE ON TSE.FID=TS.FID ");
            this.LinkMaterialTable(sSql);
			this.LinkStockTable(sSql);
            sSql.AppendLine(" WHERE ");
            sSql.AppendLine(this.qcDateFilter);
            sSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // Every non-aggregated column above, the unaliased FBOMID expression included, has to
            // be covered by the grouping that GetGroupbyQcSql returns.
            sSql.AppendLine(this.GetGroupbyQcSql());
            lstSql.Add(new SqlObject(sSql.ToString(), new List<SqlParam>()));
        }
        #endregion

    }
}
