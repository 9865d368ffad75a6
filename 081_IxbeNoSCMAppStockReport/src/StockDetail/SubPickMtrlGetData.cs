/*
 * Builds the SQL that feeds T_SUB_PICKMTRL bills into the stock detail report as outbound
 * movements. GetFullSql appends a detail statement with one outbound row per entry. When
 * IncludeQcData is set, GetQcDataSql then appends a statement that sums matching entries into
 * negative opening-balance rows. Columns are split across two entry tables: quantities, stock and
 * dates come from TSE, while price, amount, keeper and owner come from TSEQ. That split is why
 * InitialFullField points the owner settings at TSEQ and why the inherited QC GROUP BY is
 * rewritten before it is used.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using System;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 委外领料单出库单据获取器
    /// </summary>
    [HotUpdate]
    public class SubPickMtrlGetData : AbstractStockDetailGetData
    {
        public override void InitialFullField()
        {
            // Base defaults are set first so the assignments below override them.
            base.InitialFullField();
            // These SQL expressions name TSEQ, so they resolve only in queries that join
            // T_SUB_PICKMTRLDATA_A under that alias, as both statements here do.
            this.FFullOwnerType = "TSEQ.FOWNERTYPEID";
            this.FFullOwnerId = "TSEQ.FOWNERID";
            this.FEntryTable = "T_SUB_PICKMTRLDATA";
        }

        /// <summary>
        /// 获取全SQL
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            // Columns follow the prefixes from GetInsertSql and SelListFieldSql by position, so
            // the order of the lines below must be kept.
            sb.AppendLine(this.GetInsertSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(SelListFieldSql());
            // Sort key 0 and 'O' mark detail rows, apart from the -200 and 'I' opening-balance
            // rows.
            sb.AppendLine(" ,0 AS FORDERBY, ");
            sb.AppendLine(" 'O' AS FSTOCKIO, ");
            // Price and amount are read from TSEQ, whereas the quantities further down come from
            // TSE.
            sb.AppendLine(" ISNULL(TSEQ.FPRICE,0) AS FIOPRICE, ");
            sb.AppendLine(" ISNULL(TSEQ.FAMOUNT,0) AS FIOAMOUNT, ");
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
            // Keeper columns come from TSEQ and the dates and BOM from TSE; the unaliased BOM
            // expression is matched only by position.
            sb.AppendLine(" TSEQ.FKEEPERTYPEID,TSEQ.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0)," );
            // The form id literal is emitted exactly as written, including its letter case.
            sb.AppendLine(string.Format(" '{0}' AS FFORMID, ", "SUB_PickMtrl"));
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("委外领料单", "004021030005506", SubSystemType.SCM, new object[0])));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(" TS.FBILLTYPE AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            sb.AppendLine(" 0 AS FBASEINQTY, ");
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" 0 AS FSECINQTY, ");
            // Outbound columns hold the entry's actual quantities, and the opening and inbound
            // columns stay 0; an entry of 7 base units gives FBASEOUTQTY 7.
            sb.AppendLine(" TSE.FBASESTOCKACTUALQTY AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" TSE.FSECACTUALQTY AS FSECOUTQTY ");
            sb.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sb.AppendLine(" ,0 AS FCUSTID,ISNULL(TS.FSUPPLIERID,0) AS FSUPPLIERID ");
            sb.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // With bill units requested, six columns are appended, with FOUTQTY taken from
            // FACTUALQTY next to the base-unit FBASEOUTQTY.
            if (ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FSECUNITID AS FAUXUNITID,0 AS FINQTY,0 AS FAUXINQTY,TSE.FACTUALQTY AS FOUTQTY, TSE.FSECACTUALQTY AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_SUB_PICKMTRL TS ");
            sb.AppendLine(" INNER JOIN T_SUB_PICKMTRLDATA TSE ON TSE.FID=TS.FID ");
            // TSEQ is joined on both keys so that each entry matches only its own row; an entry
            // with no TSEQ row is dropped.
            sb.AppendLine(" INNER JOIN T_SUB_PICKMTRLDATA_A TSEQ ON TSE.FID=TSEQ.FID AND TSE.FENTRYID=TSEQ.FENTRYID ");
            // The locale test is in the ON clause, so entries without text for FLocaleId stay,
            // with FNOTE ' '.
            sb.AppendFormat(" LEFT JOIN T_SUB_PICKMTRLDATA_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ", FLocaleId);            
            
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qzDateFilter);
            // The parentheses keep any OR in comFilter under the date filter.
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // No parameters are passed because all values are inlined; the detail statement
            // precedes any QC statement in lstSql.
            lstSql.Add(new SqlObject(sb.ToString(), new List<Kingdee.BOS.SqlParam>()));

            if (IncludeQcData)
            {
                GetQcDataSql(lstSql);
            }
        }

        #region 取数据数据

        /// <summary>
        /// Builds the opening-balance statement: entries matching qcDateFilter are grouped by stock
        /// dimension, with keeper columns taken from TSEQ, and their quantities are negated.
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
            sb.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSEQ.FKEEPERTYPEID,TSEQ.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");            
            // Negation makes outbound entries reduce the opening balance: entries of 2 and 9 base
            // units in one group give FBASEQCQTY -11.
            sb.AppendLine(" SUM(0-TSE.FBASESTOCKACTUALQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(0-TSE.FSECACTUALQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_SUB_PICKMTRL TS ");
            sb.AppendLine(" INNER JOIN T_SUB_PICKMTRLDATA TSE ON TSE.FID=TS.FID ");
            sb.AppendLine(" INNER JOIN T_SUB_PICKMTRLDATA_A TSEQ ON TSE.FID=TSEQ.FID AND TSE.FENTRYID=TSEQ.FENTRYID ");
            LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // A grouped query must group on the expressions it selects, so each Replace rewrites a
            // TSE keeper or owner column in the inherited GROUP BY to its TSEQ form, e.g.
            // ',TSE.FKEEPERTYPEID,' becomes ',TSEQ.FKEEPERTYPEID,'. string.Replace is exact and
            // case-sensitive, so a column spelled differently in that text is left unchanged.
            sb.AppendLine(GetGroupbyQcSql().Replace(",TSE.FKEEPERTYPEID,",",TSEQ.FKEEPERTYPEID,").Replace("TSE.FKEEPERID,","TSEQ.FKEEPERID,")
                .Replace(",TSE.FOWNERTYPEID,",",TSEQ.FOWNERTYPEID,").Replace(",TSE.FOWNERID,",",TSEQ.FOWNERID,"));
            lstSql.Add(new SqlObject(sb.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }

        #endregion
    }
}
