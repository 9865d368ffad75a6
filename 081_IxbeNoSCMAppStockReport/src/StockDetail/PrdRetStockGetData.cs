/*
 * Builds the SQL that loads production return-to-stock rows into the stock detail report as
 * inbound movements with negative quantities and amount, so they net against other inbound rows.
 * GetFullSql adds one insert-select with a row per bill entry and joins the entry's _A row for
 * price, amount and source bill. When IncludeQcData is set, GetQcDataSql adds a second statement
 * that sums negated quantities per stock dimension under qcDateFilter. Both statements leave out
 * bills whose FEntrustRetStockId is nonzero.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 生产退库单取数插件
    /// </summary>
    public class PrdRetStockGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 初始化全单固定字段值
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Only the entry table is overridden; the other fields keep the values set by
            // base.InitialFullField().
            FEntryTable = "T_PRD_RESTOCKENTRY";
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
            // Rows are marked inbound but carry negated quantities and amount: an entry with
            // FBASEREALQTY 5 yields FBASEINQTY -5, lowering inbound totals by 5.
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");
            // Price is not negated; only the amount below is.
            strSql.AppendLine(" ISNULL(TSEA.FPRICE,0) AS FIOPRICE, ");
            strSql.AppendLine(" 0-ISNULL(TSEA.FAMOUNT,0) AS FIOAMOUNT, ");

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
            // Keeper columns here are read from the entry row itself.
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            //单据信息
            strSql.AppendLine(" 'PRD_RetStock' AS FFORMID, ");
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("生产退库单", "004021000021819", SubSystemType.SCM)));
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPE AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");

            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");

            //判断全单是否质检退货
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");
            strSql.AppendLine(" 0-TSE.FBASEREALQTY AS FBASEINQTY, ");
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            strSql.AppendLine(" 0-TSE.FSECREALQTY AS FSECINQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" 0 AS FSECOUTQTY ");

            strSql.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");

            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");

            strSql.AppendLine(" ,ISNULL(TSEA.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSEA.FSRCBILLNO,' ') AS FSRCBILLNO ");
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            strSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");//是否库存

            // Only when the flag is set, six trailing columns in bill units are appended, with the
            // in quantities negated the same way as the base columns.
            if (ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FSECUNITID AS FAUXUNITID," +
                                  "0 - TSE.FREALQTY AS FINQTY,0 - TSE.FSECREALQTY AS FAUXINQTY" +
                                  ",0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }

            strSql.AppendLine(" FROM T_PRD_RESTOCK TS ");
            strSql.AppendLine(" INNER JOIN T_PRD_RESTOCKENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_PRD_RESTOCKENTRY_A TSEA ON TSE.FEntryID=TSEA.FEntryID ");
            // The LEFT JOIN keeps entries that have no memo row for the current locale, and FNOTE
            // then becomes ' '.
            strSql.AppendFormat(" LEFT JOIN T_PRD_RESTOCKENTRY_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ", FLocaleId);

            LinkMaterialTable(strSql);
            LinkStockTable(strSql);

            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qzDateFilter);
            // The parentheses keep any OR inside comFilter from bypassing the date filter.
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // Bills with a nonzero FEntrustRetStockId are left out, here and in the QC statement.
            strSql.AppendLine(" AND TS.FEntrustRetStockId = 0 ");
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            // This call adds the QC statement after the detail statement, so it adds one or two
            // entries to lstSql.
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
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");

            // Quantities are negated before summing: entries of 2 and 3 base units in one group
            // give FBASEQCQTY -5.
            strSql.AppendLine(" SUM(0-TSE.FBASEREALQTY) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(0-TSE.FSECREALQTY) AS FSECQCQTY ");

            strSql.AppendLine(" FROM T_PRD_RESTOCK TS ");
            // The quantity and dimension columns above are all read from TSE, so only the entry
            // table is joined here.
            strSql.AppendLine(" INNER JOIN T_PRD_RESTOCKENTRY TSE ON TSE.FID=TS.FID ");

            LinkMaterialTable(strSql);
            LinkStockTable(strSql);

            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            strSql.AppendLine(" AND TS.FEntrustRetStockId = 0 ");
            // The grouping clause comes from GetGroupbyQcSql and has to cover every non-summed
            // column selected above.
            strSql.AppendLine(GetGroupbyQcSql());

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
    }
}
