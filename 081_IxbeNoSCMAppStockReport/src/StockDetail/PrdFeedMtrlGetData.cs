/*
 * Builds the SQL that puts production feed-material bill lines into the stock detail report.
 * GetFullSql adds one statement that lists each bill entry as an outgoing ('O') row. When
 * IncludeQcData is set, GetQcDataSql adds a second, grouped statement of pending-inspection
 * quantities. Both statements read state the base class prepares (date filters, comFilter,
 * FLocaleId, FFullDate) and reuse its helpers for the column lists and the material and stock
 * joins.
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
    /// 生产补料单数据获取
    /// </summary>
    public class PrdFeedMtrlGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// Calls the base initialization first and then assigns FEntryTable, so after this returns
        /// it holds the feed data entry table.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            this.FEntryTable = string.Format("{0}", "T_PRD_FEEDMTRLDATA");
        }
        /// <summary>
        /// Appends the bill-row statement first and the inspection statement second. It only adds
        /// to lstSql, so anything already in the list stays ahead of these.
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            #region 取得生产补料单单据数据
            strSql.AppendLine(this.GetInsertSql());
            strSql.AppendLine(" SELECT ");
            // The base select list comes first. The columns after it must keep this order, because
            // some, such as the BOM column below, have no alias and are matched to the
            // GetInsertSql prefix by position.
            strSql.AppendLine(SelListFieldSql());
            // Bill rows use 0 for FORDERBY, while the inspection rows from GetQcDataSql use -200.
            strSql.AppendLine(" ,0 AS FORDERBY, ");
            strSql.AppendLine(" 'O' AS FSTOCKIO, ");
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
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "PRD_FeedMtrl"));
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("生产补料单", "004021030005428", SubSystemType.SCM)));
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPE AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS,");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEINQTY, ");
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            strSql.AppendLine(" 0 AS FSECINQTY, ");
            // The out quantity comes from the _Q table rather than the entry table. An entry of 5
            // base units gives FBASEOUTQTY 5, with every in and QC column 0.
            strSql.AppendLine(" TSEQ.FBASESTOCKACTUALQTY AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" TSEQ.FSECACTUALQTY AS FSECOUTQTY ");
            strSql.AppendLine(" ,ISNULL(TSL.FDESCRIPTION,' ') AS FNOTE ");
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            strSql.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            strSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");

            // The unit and bill-quantity columns are added only at the end of the list, after
            // FSTOCKFLAG. For this outgoing bill, FINQTY and FAUXINQTY are 0.
            if (this.ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSEQ.FUNITID AS FUNITID,TSEQ.FSECUNITID AS FAUXUNITID,0 AS FINQTY,0 AS FAUXINQTY,TSEQ.FACTUALQTY AS FOUTQTY, TSEQ.FSECACTUALQTY AS FAUXOUTQTY ");
            }

            strSql.AppendLine(" FROM T_PRD_FEEDMTRL TS ");
            strSql.AppendLine(" INNER JOIN T_PRD_FEEDMTRLDATA TSE ON TSE.FID=TS.FID ");
            // This is an inner join, so an entry with no matching _Q row is left out of the
            // report.
            strSql.AppendLine(" INNER JOIN T_PRD_FEEDMTRLDATA_Q TSEQ ON TSE.FID=TSEQ.FID AND TSE.FENTRYID=TSEQ.FENTRYID ");
            // A left join on the text table for the report locale keeps entries that have no text
            // in that locale; their note falls back to a single space.
            strSql.AppendFormat(" LEFT JOIN T_PRD_FEEDMTRLDATA_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ", this.FLocaleId);
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(this.qzDateFilter);
            // The parentheses stop an OR inside the common filter from escaping the AND with the
            // date filter.
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // Values are formatted straight into the text, which is why the parameter list is
            // empty.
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
        /// Sums feed quantities per grouping key as negative pending-inspection amounts, filtered
        /// by the inspection date filter instead of the bill date filter.
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            #region 待检数
            strSql.AppendLine(GetInsertQcSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(QCSelListFieldSql());
            strSql.AppendLine(string.Format(" ,{0} AS FDATE, ", this.FFullDate));
            strSql.AppendLine(" -200 AS FORDERBY, ");
            // The direction is 'I' even though the bill is outgoing; the negative sign of the sums
            // below carries the reduction.
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            // Quantities are negated before they are summed. Two entries of 3 and 4 base units on
            // the same key give FBASEQCQTY -7.
            strSql.AppendLine(" SUM(0-TSEQ.FBASESTOCKACTUALQTY) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(0-TSEQ.FSECACTUALQTY) AS FSECQCQTY ");
            strSql.AppendLine(" FROM T_PRD_FEEDMTRL TS ");
            strSql.AppendLine(" INNER JOIN T_PRD_FEEDMTRLDATA TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_PRD_FEEDMTRLDATA_Q TSEQ ON TSE.FID=TSEQ.FID AND TSE.FENTRYID=TSEQ.FENTRYID ");
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(this.qcDateFilter); //检验日期
            strSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter)); //其他条件需要写上，如通用过滤
            // The GROUP BY from the base class has to follow the WHERE, because the SUM columns
            // make this an aggregate query.
            strSql.AppendLine(GetGroupbyQcSql());
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
            #endregion
        }
        #endregion
    }
}
