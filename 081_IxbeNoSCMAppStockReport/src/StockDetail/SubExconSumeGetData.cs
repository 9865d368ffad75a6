/*
 * Builds the SQL that feeds T_SUB_EXCONSUME bills into the stock detail report as outbound
 * movements. GetFullSql appends a detail statement that emits one outbound row per bill entry.
 * When IncludeQcData is set, GetQcDataSql then appends a second statement that sums matching
 * entries into negative opening-balance rows. Both statements join the header (TS) to its entries
 * (TSE), reuse the inherited material and stock joins and the shared comFilter, and differ mainly
 * in the date filter they apply. InitialFullField points the inherited owner and entry-table
 * settings at TSE, the alias both statements give the entry table.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 委外超耗单出库单据获取器
    /// </summary>
    [HotUpdate]
    public class SubExconSumeGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 初始化所有字段
        /// </summary>
        public override void InitialFullField()
        {
            // Base defaults are set first so the three assignments below replace them rather than
            // being overwritten by them.
            base.InitialFullField();
            // These are SQL expressions, not values: they name columns through the TSE alias, so
            // they resolve only in queries that alias T_SUB_EXCONSUMEENTRY as TSE, as both
            // statements here do.
            this.FFullOwnerType = "TSE.FOWNERTYPEID";
            this.FFullOwnerId = "TSE.FOWNERID";
            this.FEntryTable = "T_SUB_EXCONSUMEENTRY";
        }

        /// <summary>
        /// 获取全SQL
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            // Columns follow the prefixes from GetInsertSql and SelListFieldSql by position, so
            // adding, dropping or reordering a line below shifts every later column.
            sb.AppendLine(this.GetInsertSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(SelListFieldSql());
            // Detail rows get sort key 0 and direction 'O'; the opening-balance rows built in
            // GetQcDataSql use -200 and 'I', which keeps the two kinds apart.
            sb.AppendLine(" ,0 AS FORDERBY, ");
            sb.AppendLine(" 'O' AS FSTOCKIO, ");
            sb.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            sb.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" ISNULL(TS.FCURRID,0) AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" 0 AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            // The BOM expression carries no alias, so it is matched only by its position in the
            // column list.
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0)," );
            sb.AppendLine(string.Format(" '{0}' AS FFORMID, ", "SUB_EXCONSUME"));
            // The bill name is a localized resource string placed in an N'' literal so that
            // non-ASCII text survives in the SQL.
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("委外超耗单", "004021000024393", SubSystemType.SCM, new object[0])));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(" TS.FBILLTYPE AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            // Only the outbound columns carry quantities and the opening and inbound ones are
            // fixed at 0, so an entry of 5 base units yields FBASEOUTQTY 5 and zeros elsewhere.
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            sb.AppendLine(" 0 AS FBASEINQTY, ");
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" 0 AS FSECINQTY, ");
            sb.AppendLine(" TSE.FBASEUNITQTY AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" TSE.FSECACTUALQTY AS FSECOUTQTY ");
            sb.AppendLine(" ,ISNULL(TSL.FDESCRIPTION, ' ') AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sb.AppendLine(" ,0 AS FCUSTID,ISNULL(TS.FSUPPLIERID,0) AS FSUPPLIERID ");
            sb.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // When bill units are requested, six more columns are appended; FOUTQTY is taken from
            // FCONSUMEQTY rather than the base-unit quantity above, so both figures are reported.
            if (ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FSECUNITID AS FAUXUNITID,0 AS FINQTY,0 AS FAUXINQTY,TSE.FCONSUMEQTY AS FOUTQTY, TSE.FSECACTUALQTY AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_SUB_EXCONSUME TS ");
            sb.AppendLine(" INNER JOIN T_SUB_EXCONSUMEENTRY TSE ON TSE.FID=TS.FID ");
            // The locale test sits in the ON clause, so an entry with no text row for FLocaleId is
            // kept and its FNOTE falls back to ' ' instead of the row being dropped.
            sb.AppendFormat(" LEFT JOIN T_SUB_EXCONSUMEENTRY_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ", FLocaleId);
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            // comFilter is parenthesised so that an OR inside it cannot bypass the date filter:
            // with comFilter 'A OR B' the clause reads date AND (A OR B).
            sb.AppendLine(qzDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // No parameters are passed because every value is already inlined into the text; the
            // detail statement is added before any QC statement.
            lstSql.Add(new SqlObject(sb.ToString(), new List<Kingdee.BOS.SqlParam>()));

            if (IncludeQcData)
            {
                GetQcDataSql(lstSql);
            }
        }

        #region 取数据数据

        /// <summary>
        /// Builds the opening-balance statement: entries matching qcDateFilter are grouped per
        /// stock dimension and their quantities negated, since each entry is an outbound movement.
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(this.GetInsertQcSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(QCSelListFieldSql());
            sb.AppendLine(string.Format(", {0} AS FDATE, ", this.FFullDate));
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
            // Negating with 0-qty makes outbound entries lower the opening balance: two entries of
            // 5 and 3 base units in one group give FBASEQCQTY -8.
            sb.AppendLine(" SUM(0-TSE.FBASEUNITQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(0-TSE.FSECACTUALQTY) AS FSECQCQTY ");
            // No text table is joined here because this statement selects no note column.
            sb.AppendLine(" FROM T_SUB_EXCONSUME TS ");
            sb.AppendLine(" INNER JOIN T_SUB_EXCONSUMEENTRY TSE ON TSE.FID=TS.FID ");
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // This GROUP BY is written out rather than taken from GetGroupbyQcSql; every
            // non-aggregated expression selected above must appear here in the same ISNULL form,
            // and the owner columns match the TSE owner settings from InitialFullField.
            sb.AppendLine(@" GROUP BY TS.FSTOCKORGID,TSE.FOwnerTypeId,TSE.FOwnerId,TS.FDATE,TSE.FMATERIALID,ISNULL(TSE.FAUXPROPID,0),
                ISNULL(TSE.FLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FSTOCKID,ISNULL(TSE.FSTOCKLOCID,0),TSE.FSTOCKSTATUSID,TSE.FKEEPERTYPEID,
                TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID, 0) ");
            lstSql.Add(new SqlObject(sb.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }

        #endregion
    }
}
