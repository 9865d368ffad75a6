/*
 * Builds the SQL that loads production material return rows into the stock detail report as
 * outbound movements with negated quantities and amount, so a return lowers the net material
 * issued. GetFullSql adds one insert-select with a row per bill entry and reads the base quantity
 * from the entry's _A row. When IncludeQcData is set, GetQcDataSql adds a second statement that
 * sums the base and secondary stock quantities per stock dimension under qcDateFilter. Both
 * statements use filter strings and link helpers from the base class.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 生产退料单取数插件
    /// </summary>
    public class PrdReturnMtrlGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 初始化全单固定字段值
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Only the entry table is overridden; the other fields keep the values set by
            // base.InitialFullField().
            FEntryTable = "T_PRD_RETURNMTRLENTRY";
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
            // Returns are typed outbound with negative quantities: issuing 10 on a picking bill
            // and returning 3 here gives outbound rows of 10 and -3, a net 7.
            strSql.AppendLine(" 'O' AS FSTOCKIO, ");
            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            // The amount is negated to match the quantity, while the price keeps its sign.
            strSql.AppendLine(" 0-ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");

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
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            //单据信息
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "PRD_ReturnMtrl"));
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("生产退料单", "004021030005437", SubSystemType.SCM)));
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
            // Base stock quantity comes from the _A row and secondary quantity from the entry row,
            // both negated.
            strSql.AppendLine(" (0-TSEA.FBASESTOCKQTY) AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" (0-TSE.FSECSTOCKQTY) AS FSECOUTQTY ");

            strSql.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");

            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");

            strSql.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            strSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");//是否库存

            // Only when the flag is set, six trailing columns in bill units are appended, with the
            // out quantities negated like the base columns.
            if (ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FSECUNITID AS FAUXUNITID," +
                                  "0 AS FINQTY,0 AS FAUXINQTY,0 - TSE.FQTY AS FOUTQTY, 0 - TSE.FSECSTOCKQTY AS FAUXOUTQTY ");
            }

            strSql.AppendLine(" FROM T_PRD_RETURNMTRL TS ");
            strSql.AppendLine(" INNER JOIN T_PRD_RETURNMTRLENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_PRD_RETURNMTRLENTRY_A TSEA ON TSE.FENTRYID=TSEA.FENTRYID ");
            // The LEFT JOIN keeps entries that have no memo row for the current locale, and FNOTE
            // then becomes ' '.
            strSql.AppendFormat(" LEFT JOIN T_PRD_RETURNMTRLENTRY_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ", FLocaleId);

            LinkMaterialTable(strSql);
            LinkStockTable(strSql);

            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qzDateFilter);
            // The parentheses keep any OR inside comFilter from bypassing the date filter.
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // All values are written into the text, so the parameter list stays empty.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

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

            // Here quantities are summed as stored: entries of 2 and 3 base units in one group
            // give FBASEQCQTY 5.
            strSql.AppendLine(" SUM(TSEA.FBASESTOCKQTY) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(TSE.FSECSTOCKQTY) AS FSECQCQTY ");

            strSql.AppendLine(" FROM T_PRD_RETURNMTRL TS ");
            strSql.AppendLine(" INNER JOIN T_PRD_RETURNMTRLENTRY TSE ON TSE.FID=TS.FID ");
            // The _A join supplies FBASESTOCKQTY for the sum above.
            strSql.AppendLine(" INNER JOIN T_PRD_RETURNMTRLENTRY_A TSEA ON TSE.FENTRYID=TSEA.FENTRYID ");

            LinkMaterialTable(strSql);
            LinkStockTable(strSql);

            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // The grouping clause comes from GetGroupbyQcSql and has to cover every non-summed
            // column selected above.
            strSql.AppendLine(GetGroupbyQcSql());

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
    }
}
