/*
 * Builds the SQL that feeds T_SUB_FEEDMTRL bills into the stock detail report as outbound
 * movements. GetFullSql appends a statement that lists each entry with its quantities in the
 * outbound columns. When IncludeQcData is set, GetQcDataSql then appends a second statement that
 * sums matching entries into negative opening-balance rows. Both statements join the header (TS),
 * its entries (TSE) and the entry quantity table (TSEQ), and reuse the inherited material and
 * stock joins and the shared comFilter. They differ mainly in the date filter they apply.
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
    /// 委外补料单出库单据获取器
    /// </summary>
    [HotUpdate]
    public class SubFeedMtrlGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 初始化所有字段
        /// </summary>
        public override void InitialFullField()
        {
            // Only the entry table is overridden here; the owner settings keep their inherited
            // defaults, whereas the over-consumption and picking getters repoint them.
            base.InitialFullField();
            this.FEntryTable = "T_SUB_FEEDMTRLENTRY";
        }

        /// <summary>
        /// 获取全SQL
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            // Columns follow the prefixes from GetInsertSql and SelListFieldSql by position, so
            // the lines below must keep their order.
            sb.AppendLine(this.GetInsertSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(SelListFieldSql());
            // Sort key 0 and 'O' mark detail rows; the opening-balance rows from GetQcDataSql use
            // -200 and 'I'.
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
            // The BOM expression has no alias and is matched only by its position.
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0)," );
            sb.AppendLine(string.Format(" '{0}' AS FFORMID, ", "SUB_FEEDMTRL"));
            // The localized bill name goes into an N'' literal so that non-ASCII text survives in
            // the SQL.
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("委外补料单", "004021030005503", SubSystemType.SCM, new object[0])));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(" TS.FBILLTYPE AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            sb.AppendLine(" 0 AS FBASEINQTY, ");
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" 0 AS FSECINQTY, ");
            // Outbound quantities come from TSEQ, while price, amount and the stock dimensions
            // come from TSE; opening and inbound columns stay 0.
            sb.AppendLine(" TSEQ.FBASESTOCKACTUALQTY AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" TSEQ.FSECACTUALQTY AS FSECOUTQTY ");
            sb.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            // The header's FSUBSUPPLIERID is reported under the common FSUPPLIERID name, and the
            // customer is fixed at 0.
            sb.AppendLine(" ,0 AS FCUSTID,ISNULL(TS.FSUBSUPPLIERID,0) AS FSUPPLIERID ");
            sb.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // With bill units requested, units and bill-unit quantities also come from TSEQ, so
            // FOUTQTY holds FACTUALQTY next to the base-unit FBASEOUTQTY.
            if (ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSEQ.FUNITID AS FUNITID,TSEQ.FSECUNITID AS FAUXUNITID,0 AS FINQTY,0 AS FAUXINQTY,TSEQ.FACTUALQTY AS FOUTQTY, TSEQ.FSECACTUALQTY AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_SUB_FEEDMTRL TS ");
            sb.AppendLine(" INNER JOIN T_SUB_FEEDMTRLENTRY TSE ON TSE.FID=TS.FID ");
            
            // TSEQ is joined on both FID and FENTRYID so that each entry pairs only with its own
            // quantity row; as an INNER JOIN it drops any entry lacking one.
            sb.AppendLine(" INNER JOIN T_SUB_FEEDMTRLENTRY_Q TSEQ ON TSE.FID=TSEQ.FID AND TSE.FENTRYID=TSEQ.FENTRYID ");
            // The locale test sits in the ON clause, so an entry with no text row for FLocaleId is
            // still listed, with FNOTE ' '.
            sb.AppendFormat(" LEFT JOIN T_SUB_FEEDMTRLENTRY_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ", FLocaleId);
            
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qzDateFilter);
            // The parentheses keep any OR inside comFilter under the date filter: 'A OR B' becomes
            // date AND (A OR B).
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // No parameters are passed because all values are inlined; the detail statement is
            // added before any QC statement.
            lstSql.Add(new SqlObject(sb.ToString(), new List<Kingdee.BOS.SqlParam>()));

            if (IncludeQcData)
            {
                GetQcDataSql(lstSql);
            }
        }

        #region 取数据数据

        /// <summary>
        /// Builds the opening-balance statement from the same three tables, grouping entries that
        /// match qcDateFilter by stock dimension and negating their quantities.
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
            // Negating the TSEQ quantities makes outbound entries lower the opening balance:
            // entries of 4 and 6 base units in one group give FBASEQCQTY -10.
            sb.AppendLine(" SUM(0-TSEQ.FBASESTOCKACTUALQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(0-TSEQ.FSECACTUALQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_SUB_FEEDMTRL TS ");
            sb.AppendLine(" INNER JOIN T_SUB_FEEDMTRLENTRY TSE ON TSE.FID=TS.FID ");
            sb.AppendLine(" INNER JOIN T_SUB_FEEDMTRLENTRY_Q TSEQ ON TSE.FID=TSEQ.FID AND TSE.FENTRYID=TSEQ.FENTRYID ");
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // The inherited GROUP BY is used unchanged, so its expressions must match the
            // non-aggregated columns selected above, all of which are read from TSE.
            sb.AppendLine(GetGroupbyQcSql());
            lstSql.Add(new SqlObject(sb.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }

        #endregion
    }
}
