/*
 * Builds the SQL that loads production-line product return bills into the stock detail report as
 * inbound rows with negative quantities. InitialFullField points the base class at the return
 * entry table before GetFullSql runs. GetFullSql appends one INSERT ... SELECT of detail rows to
 * the caller's list. When IncludeQcData is set, it then appends a summed opening-balance
 * statement. Both statements take their insert header, shared select columns, material and stock
 * joins, and filters from the base class.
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
    /// 生产线产品退库单数据
    /// </summary>
    public class RemOutStockGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 初始化全量字段
        /// </summary>
        public override void InitialFullField()
        {
            // The base setup runs first, and only the entry table name is then replaced.
            base.InitialFullField();
            FEntryTable = "T_REM_OUTSTOCKENTRY";
        }

        /// <summary>
        /// 获取全量SQL语句
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // Columns are matched by position (ISNULL(TSE.FBOMID,0) has no alias), so the count
            // and order here must line up with what GetInsertSql emits.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(GetInsertSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(SelListFieldSql());
            sb.AppendLine(" ,0 AS FORDERBY, ");
            sb.AppendLine(" 'I' AS FSTOCKIO, ");//入库
            sb.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            sb.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" ISNULL(TS.FCURRID,0) AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(string.Format(" {0} AS FDATE, ",this.FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" TSE.FWORKSHOPID AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(" 'REM_OUTSTOCK' AS FFORMID, ");
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("生产线产品退库单","004021000015592", Kingdee.BOS.Resource.SubSystemType.SCM, new object[0])));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(" TS.FBILLTYPE AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            // A return is booked as inbound with its sign flipped: returning 5 base units gives
            // FBASEINQTY = 0 - 5 = -5, which lowers the inbound total.
            sb.AppendLine(" 0-TSE.FBASEREALQTY AS FBASEINQTY, ");
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" 0-TSE.FSECREALQTY AS FSECINQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" 0 AS FSECOUTQTY ");
            sb.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPE,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sb.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            sb.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // The bill-unit columns are added only on request and carry the same negative sign
            // (FREALQTY 5 gives FINQTY -5), adding six columns to the positional list.
            if (ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FSECUNITID AS FAUXUNITID,0 - TSE.FREALQTY AS FINQTY,0 - TSE.FSECREALQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_REM_OUTSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_REM_OUTSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            // The LEFT JOIN keeps entries that have no memo in the current locale; for those,
            // FNOTE falls back to a single space.
            sb.AppendFormat(" LEFT JOIN T_REM_OUTSTOCKENTRY_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ",this.FLocaleId);
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            // Detail rows use qzDateFilter, while the opening query uses qcDateFilter. comFilter
            // is parenthesized so an OR inside it cannot escape the AND.
            sb.AppendLine(this.qzDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // The parameter list is empty, so every value, including the locale id, is already
            // inlined into the text.
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            //生成入库数据源操作
            if (this.IncludeQcData)
            {
                // Added after the detail statement, so it follows that statement in lstSql.
                this.GetQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// 获取期初入库数据
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Produces one opening-balance row per group from GetGroupbyQcSql. For example,
            // entries of 5 and 3 base units in the same group yield FBASEQCQTY -8.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(this.GetInsertQcSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(this.QCSelListFieldSql());
            sb.AppendLine(string.Format(" ,{0} AS FDATE, ",this.FFullDate));
            // -200 is lower than the 0 used by detail rows, so opening rows come first when rows
            // are ordered ascending by FORDERBY.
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
            // Here the quantities are negated before summing, matching the sign used by the
            // period rows.
            sb.AppendLine(" SUM(0-TSE.FBASEREALQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(0-TSE.FSECREALQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_REM_OUTSTOCK TS ");
            // There is no locale join here because opening rows carry no note.
            sb.AppendLine(" INNER JOIN T_REM_OUTSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(this.qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            sb.AppendLine(this.GetGroupbyQcSql());
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }
    }
}
