/*
 * Builds the SQL that loads production material picking rows into the stock detail report as
 * outbound movements. GetFullSql adds one insert-select to lstSql with a row per bill entry,
 * carrying the issued base and secondary quantities in the out columns. When IncludeQcData is set,
 * it also calls GetQcDataSql, which adds a second statement summing the same entries per stock
 * dimension under qcDateFilter. Both statements read owner, keeper and base quantity from the TSED
 * alias that InitialFullField points the owner fields at.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 生产领料单取数插件
    /// </summary>
    public class PrdPickMtrlGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 初始化全单固定字段值
        /// </summary>
        public override void InitialFullField()
        {
            // Base defaults are set first so the three assignments below replace them; moving the
            // call after them could let the base values win.
            base.InitialFullField();
            // Owner columns are read from alias TSED, the T_PRD_PICKMTRLDATA_A join used in both
            // queries, so that alias name must stay in step with these strings.
            FFullOwnerType = "TSED.FOWNERTYPEID";
            FFullOwnerId = "TSED.FOWNERID";
            FEntryTable = "T_PRD_PICKMTRLDATA";
        }

        /// <summary>
        /// 获取全单取数SQL
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            // Whatever GetInsertSql returns heads the statement, and the select list fills its
            // columns by position, so adding or moving a column shifts every later value.
            strSql.AppendLine(GetInsertSql());
            strSql.AppendLine(" SELECT ");

            strSql.AppendLine(SelListFieldSql());

            strSql.AppendLine(" ,0 AS FORDERBY, ");
            // Picking issues material, so each row is outbound: quantity goes only to the out
            // columns, and the in and QC columns are fixed at 0.
            strSql.AppendLine(" 'O' AS FSTOCKIO, ");
            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            strSql.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");

            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" ISNULL(TS.FCURRID,0) AS FCURRID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");

            strSql.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" TSE.FWORKSHOPID AS FDEPARTMENTID, ");
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            strSql.AppendLine(" TSED.FKEEPERTYPEID,TSED.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");

            //单据信息
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "PRD_PickMtrl"));
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("生产领料单", "004021030005434", SubSystemType.SCM)));
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPE AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");

            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");

            //判断全单是否质检退货
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEINQTY, ");
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            strSql.AppendLine(" 0 AS FSECINQTY, ");
            // Base out quantity comes from the _A row and secondary out quantity from the entry
            // row; an entry issuing 10 base units yields FBASEOUTQTY 10.
            strSql.AppendLine(" TSED.FBASESTOCKACTUALQTY AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" TSE.FSECACTUALQTY AS FSECOUTQTY ");

            strSql.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");

            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");

            strSql.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            strSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");//是否库存

            // Only when the flag is set, six trailing columns in the bill's own units are
            // appended; the columns before them are the same either way.
            if (ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID," +
                                  "TSE.FSECUNITID AS FAUXUNITID," +
                                  "0 AS FINQTY," +
                                  "0 AS FAUXINQTY," +
                                  "TSE.FACTUALQTY AS FOUTQTY, " +
                                  "TSE.FSECACTUALQTY AS FAUXOUTQTY ");
            }

            strSql.AppendLine(" FROM T_PRD_PICKMTRL TS ");
            strSql.AppendLine(" INNER JOIN T_PRD_PICKMTRLDATA TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_PRD_PICKMTRLDATA_A TSED ON TSED.FENTRYID = TSE.FENTRYID ");
            // The LEFT JOIN keeps entries that have no memo row for the current locale, and FNOTE
            // then becomes ' '.
            strSql.AppendFormat(" LEFT JOIN T_PRD_PICKMTRLDATA_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ", FLocaleId);

            LinkMaterialTable(strSql);
            LinkStockTable(strSql);

            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qzDateFilter);
            // comFilter is wrapped in parentheses so an OR inside it cannot bypass the date filter
            // placed before it.
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // All values are written into the text, so the parameter list stays empty.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            // This call adds one or two statements to lstSql, the detail statement first and the
            // QC statement after it.
            if (IncludeQcData)
            {
                GetQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// 获取质检日期前的库存数据
        /// </summary>
        /// <param name="lstSql"></param>
        void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();

            strSql.AppendLine(GetInsertQcSql());
            strSql.AppendLine(" SELECT ");

            strSql.AppendLine(QCSelListFieldSql());

            // FFullDate is both selected and appended to the GROUP BY, so the summed rows are
            // split per date.
            strSql.AppendLine(string.Format(" ,{0} AS FDATE, ", FFullDate));
            // -200, against 0 in the detail rows, sets these summary rows apart and places them
            // first in any ascending sort on FORDERBY.
            strSql.AppendLine(" -200 AS FORDERBY, ");
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");

            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            strSql.AppendLine(" TSED.FKEEPERTYPEID,TSED.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");

            // Each entry's quantity is negated before summing: two entries of 4 and 6 base units
            // in one group give FBASEQCQTY -10.
            strSql.AppendLine(" SUM(0-TSED.FBASESTOCKACTUALQTY) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(0-TSE.FSECACTUALQTY) AS FSECQCQTY ");

            strSql.AppendLine(" FROM T_PRD_PICKMTRL TS ");
            strSql.AppendLine(" INNER JOIN T_PRD_PICKMTRLDATA TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_PRD_PICKMTRLDATA_A TSED ON TSED.FENTRYID = TSE.FENTRYID ");

            LinkMaterialTable(strSql);
            LinkStockTable(strSql);

            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // Every non-summed expression in the select list must appear here in the same ISNULL
            // form, so a newly selected column has to be added here too.
            strSql.AppendLine(@"GROUP BY TS.FSTOCKORGID,TSED.FOWNERTYPEID,TSED.FOWNERID,TSE.FMATERIALID,ISNULL(TSE.FAUXPROPID,0),
                ISNULL(TSE.FLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FSTOCKID,ISNULL(TSE.FSTOCKLOCID,0),TSE.FSTOCKSTATUSID,TSED.FKEEPERTYPEID
                ,TSED.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            strSql.AppendLine(FFullDate);

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
    }
}
