/*
 * Builds the SQL that loads production-line material return bills into the stock detail report as
 * outbound rows with negative quantity and amount, so a return lowers the outbound total.
 * InitialFullField sets the return entry table. GetFullSql appends an INSERT ... SELECT of detail
 * rows. When IncludeQcData is set, GetQcDataSql appends a grouped opening-balance statement. Both
 * statements join each entry to its _A extension row (TSEA) to read the base stock quantity.
 */
using System.Collections.Generic;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 生产线退料单数据
    /// </summary>
    public class RemReturnMtrlGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 初始化全量字段
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            // The base setup runs first, and only the entry table name is then replaced.
            FEntryTable = "T_REM_RETURNMTRLENTRY";
        }

        /// <summary>
        /// 获取全量SQL语句
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(GetInsertSql());
            sb.AppendLine(" SELECT ");
            // Columns are matched by position (ISNULL(TSE.FBOMID,0) has no alias), so the count
            // and order here must line up with what GetInsertSql emits.
            sb.AppendLine(SelListFieldSql());
            sb.AppendLine(" ,0 AS FORDERBY, ");
            sb.AppendLine(" 'O' AS FSTOCKIO, ");//出库
            sb.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            // The amount is negated but the price is not: a return line with amount 10 gives
            // FIOAMOUNT -10, and FIOPRICE is left unchanged.
            sb.AppendLine(" 0-ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" ISNULL(TS.FCURRID,0) AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" TSE.FWORKSHOPID AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(" 'REM_ReturnMtrl' AS FFORMID, ");
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("生产线退料单","004021000015594", Kingdee.BOS.Resource.SubSystemType.SCM, new object[0])));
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
            // Returned quantity is negative outbound: returning 4 base units gives FBASEOUTQTY -4.
            // The base quantity comes from TSEA and the secondary quantity from TSE.
            sb.AppendLine(" (0-TSEA.FBASESTOCKQTY) AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" (0-TSE.FSECSTOCKQTY) AS FSECOUTQTY ");
            sb.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sb.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            sb.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            if (ReadBillUnitAndQty)
            {
                
                // Bill-unit quantities follow the same negative sign; FOUTQTY is taken from FQTY.
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FSECUNITID AS FAUXUNITID,0 AS FINQTY,0 AS FAUXINQTY,0 - TSE.FQTY AS FOUTQTY, 0 - TSE.FSECSTOCKQTY AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_REM_RETURNMTRL TS ");
            sb.AppendLine(" INNER JOIN T_REM_RETURNMTRLENTRY TSE ON TSE.FID=TS.FID ");
            // The INNER JOIN leaves out any entry that has no _A row, in both the detail and the
            // opening results.
            sb.AppendLine(" INNER JOIN T_REM_RETURNMTRLENTRY_A TSEA ON TSE.FENTRYID=TSEA.FENTRYID ");
            // The LEFT JOIN keeps entries that lack a memo in the current locale; for those, FNOTE
            // becomes a single space.
            sb.AppendFormat(" LEFT JOIN T_REM_RETURNMTRLENTRY_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ",this.FLocaleId);
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(this.qzDateFilter);
            // comFilter is parenthesized so an OR inside it cannot escape the AND with
            // qzDateFilter.
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            //生成入库数据源操作
            if (this.IncludeQcData)
            {
                this.GetQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// 获取期初入库数据
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Returns raise the opening balance. Quantities are summed without negation, so
            // returns of 4 and 6 in one group give FBASEQCQTY 10, the opposite sign of the picking
            // bill's opening rows.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(this.GetInsertQcSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(this.QCSelListFieldSql());
            sb.AppendLine(string.Format(" ,{0} AS FDATE, ", this.FFullDate));
            // -200 is lower than the 0 used by detail rows, so opening rows sort ahead of period
            // movements.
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
            sb.AppendLine(" SUM(TSEA.FBASESTOCKQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(TSE.FSECSTOCKQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_REM_RETURNMTRL TS ");
            sb.AppendLine(" INNER JOIN T_REM_RETURNMTRLENTRY TSE ON TSE.FID=TS.FID ");
            sb.AppendLine(" INNER JOIN T_REM_RETURNMTRLENTRY_A TSEA ON TSE.FENTRYID=TSEA.FENTRYID ");
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(this.qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // The shared grouping from GetGroupbyQcSql must cover every non-aggregated column
            // selected above.
            sb.AppendLine(this.GetGroupbyQcSql());
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }
    }
}
