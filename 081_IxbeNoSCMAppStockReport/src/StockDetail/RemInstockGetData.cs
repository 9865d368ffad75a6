/*
 * Builds the SQL that loads production-line product inbound lines into the stock detail report as
 * positive inbound movements. GetFullSql adds a per-line INSERT…SELECT, then appends an aggregated
 * pending-inspection statement from GetQcDataSql when IncludeQcData is set. Neither query applies
 * a warehouse or stock-flag condition; rows are limited only by the date filter, the common filter
 * and the inner joins.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.BD.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.SCM.App.Stock.Report.StockDetail;
using System.Collections.Generic;
using System.Text;
using System.Transactions;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    public class RemInstockGetData : AbstractStockDetailGetData
    {
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Assigned after the base call so this entry table name is the value in effect once
            // initialisation returns.
            this.FEntryTable = "T_REM_INSTOCKENTRY";
        }

        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();

            #region
            sb.AppendLine(GetInsertSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(SelListFieldSql());
            sb.AppendLine(" ,0 AS FORDERBY, ");
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            // Price and amount come straight from the entry, with no exchange-rate conversion;
            // missing values become 0.
            sb.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            sb.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            // The currency comes from the header, and 0 is used when it is null.
            sb.AppendLine(" ISNULL(TS.FCURRID,0) AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            // The department comes from the entry's workshop rather than from a header field.
            sb.AppendLine(" TSE.FWORKSHOPID AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(" 'REM_INSTOCK' AS FFORMID, ");
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("生产线产品入库单", "004021000015591", SubSystemType.SCM)));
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
            // The note comes from the localized entry table; a line with no row for the current
            // locale gets a single space.
            sb.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            // These bills carry no customer or supplier, so both columns are constant 0.
            sb.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            sb.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");

            if (this.ReadBillUnitAndQty)
            {
                // Appended only when the flag is set; FREALQTY and FSECREALQTY fill the bill-unit
                // inbound columns.
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FSECUNITID AS FAUXUNITID,TSE.FREALQTY AS FINQTY,TSE.FSECREALQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }

            sb.AppendLine(" FROM T_REM_INSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_REM_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            // A LEFT JOIN, so a missing translation never drops a line. FLocaleId picks one
            // language row per entry.
            sb.AppendFormat(" LEFT JOIN T_REM_INSTOCKENTRY_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ", FLocaleId);
            base.LinkMaterialTable(sb);
            LinkStockTable(sb);
            // No warehouse or stock-flag test is added here, unlike the purchase readers.
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qzDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));

            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            #endregion

            #region 待检入库
            // When included, the QC statement follows the detail statement in the list.
            if (this.IncludeQcData)
            {
                this.GetQcDataSql(lstSql);
            }
            #endregion
        }

        /// <summary>
        /// Sums the real quantities within qcDateFilter and groups them with GetGroupbyQcSql. It
        /// uses the same joins as the detail query, minus the localized note table.
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(GetInsertQcSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(QCSelListFieldSql());
            sb.AppendLine(string.Format(" ,{0} AS FDATE, ", FFullDate));
            // The QC rows use -200 as the order value, while the detail rows use 0.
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
            // The sums stay positive, so inbound lines of 3 and 4 give 7.
            sb.AppendLine(" SUM(TSE.FBASEREALQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(TSE.FSECREALQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_REM_INSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_REM_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            base.LinkMaterialTable(sb);
            LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // The grouping must cover every non-aggregated column selected above.
            sb.AppendLine(this.GetGroupbyQcSql());

            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }
    }
}
