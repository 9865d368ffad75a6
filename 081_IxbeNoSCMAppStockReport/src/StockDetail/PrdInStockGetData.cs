/*
 * Builds the SQL that puts production in-stock bill lines into the stock detail report as incoming
 * ('I') rows. GetFullSql adds the statement for bill entries. When IncludeQcData is set,
 * GetQcDataSql adds a grouped statement of pending-inspection quantities. Both statements read the
 * filters, locale id and FFullDate that the base class prepares. Both also keep only headers whose
 * FENTRUSTINSTOCKID is 0, so the bill rows and the inspection rows come from the same set of
 * bills.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using System.Collections.Generic;
using System.Text;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 生产入库单数据获取
    /// </summary>
    public class PrdInStockGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// Runs the base initialization before assigning FEntryTable, so FEntryTable ends up as the
        /// in-stock entry table.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            this.FEntryTable = string.Format("{0}", "T_PRD_INSTOCKENTRY");
        }
        /// <summary>
        /// Adds the bill-row statement to lstSql, and then the inspection statement if one is
        /// requested.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            #region 取得生产入库单单据数据
            strSql.AppendLine(this.GetInsertSql());
            strSql.AppendLine(" SELECT ");
            // After the base list, column order is positional. Unaliased columns, such as the BOM
            // one, are matched to the GetInsertSql prefix by place rather than by name.
            strSql.AppendLine(SelListFieldSql());
            strSql.AppendLine(" ,0 AS FORDERBY, ");
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");
            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            strSql.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" ISNULL(TS.FCURRID,0) AS FCURRID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" TSE.FWORKSHOPID AS FDEPARTMENTID, ");
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "PRD_INSTOCK"));
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("生产入库单", "004021030005431", SubSystemType.SCM)));
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPE AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");
            // Real quantities fill the in side. An entry of 10 base units gives FBASEINQTY 10 and
            // leaves every out and QC column 0.
            strSql.AppendLine(" TSE.FBASEREALQTY AS FBASEINQTY, ");
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            strSql.AppendLine(" TSE.FSECREALQTY AS FSECINQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" 0 AS FSECOUTQTY ");
            // The note is taken from FMEMO in the locale text table. It becomes a single space
            // when that table has no row.
            strSql.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            strSql.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            strSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");

            // The optional unit columns go last and mirror the in side: FINQTY takes FREALQTY, and
            // both out quantities are 0.
            if (this.ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FSECUNITID AS FAUXUNITID,TSE.FREALQTY AS FINQTY,TSE.FSECREALQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }

            strSql.AppendLine(" FROM T_PRD_INSTOCK TS ");
            strSql.AppendLine(" INNER JOIN T_PRD_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            // A left join for the report locale keeps entries that have no localized text.
            strSql.AppendFormat(" LEFT JOIN T_PRD_INSTOCKENTRY_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ", this.FLocaleId);
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(this.qzDateFilter);
            // The parentheses keep any OR inside the common filter from escaping the AND with the
            // date filter.
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // Headers with a nonzero FENTRUSTINSTOCKID are left out. GetQcDataSql repeats this
            // condition so that both row sets match.
            strSql.AppendLine(" AND TS.FENTRUSTINSTOCKID = 0 ");
            // Values are formatted into the text, so no parameters are passed.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            #endregion

            #region 如果统计检验单
            if (this.IncludeQcData)
            {
                GetQcDataSql(lstSql);
            }
            #endregion
        }

        #region 如果统计检验单
        /// <summary>
        /// Sums in-stock real quantities per grouping key as positive pending-inspection amounts,
        /// using the inspection date filter instead of the bill date filter.
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            #region 待检数
            strSql.AppendLine(GetInsertQcSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(QCSelListFieldSql());
            strSql.AppendLine(string.Format(" ,{0} AS FDATE, ", this.FFullDate));
            // -200 sets these inspection rows apart from bill rows, which use 0.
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
            // Unlike the feed bill, these quantities keep their sign. Entries of 3 and 4 base
            // units on one key give FBASEQCQTY 7.
            strSql.AppendLine(" SUM(TSE.FBASEREALQTY) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(TSE.FSECREALQTY) AS FSECQCQTY ");
            strSql.AppendLine(" FROM T_PRD_INSTOCK TS ");
            strSql.AppendLine(" INNER JOIN T_PRD_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(this.qcDateFilter); //检验日期
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter)); //其他条件需要写上，如通用过滤
            strSql.AppendLine(" AND TS.FENTRUSTINSTOCKID = 0 ");
            // The base GROUP BY must come last, because the SUM columns make this an aggregate
            // query.
            strSql.AppendLine(GetGroupbyQcSql());
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            #endregion
        }
        #endregion
    }
}
