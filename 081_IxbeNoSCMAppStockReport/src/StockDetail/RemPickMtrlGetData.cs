/*
 * Builds the SQL that loads production-line picking bills into the stock detail report as outbound
 * rows. InitialFullField redirects the owner fields and entry table to the picking detail tables.
 * GetFullSql appends one INSERT ... SELECT of detail rows to the caller's list. When IncludeQcData
 * is set, GetQcDataSql appends a grouped opening-balance statement. Both statements join each
 * entry (TSE) to its extension row (TSED) on FENTRYID, because owner, keeper and the base stock
 * quantity are read from TSED.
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
    /// 生产线领料单数据
    /// </summary>
    public class RemPickMtrlGetData : AbstractStockDetailGetData
    {

        /// <summary>
        /// 初始化全量字段
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            // Owner type and owner id are taken from the TSED extension row rather than the entry.
            // Both queries below join TSED under that alias.
            this.FFullOwnerType = "TSED.FOWNERTYPEID";
            this.FFullOwnerId = "TSED.FOWNERID";
            FEntryTable = "T_REM_PICKMTRLDATA";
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
            sb.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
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
            sb.AppendLine(" TSED.FKEEPERTYPEID,TSED.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(" 'REM_PickMtrl' AS FFORMID, ");
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("生产线领料单","004021000015593", Kingdee.BOS.Resource.SubSystemType.SCM, new object[0])));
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
            // Picked quantity is positive outbound: picking 10 base units gives FBASEOUTQTY 10.
            // The base quantity comes from TSED and the secondary quantity from TSE.
            sb.AppendLine(" TSED.FBASESTOCKACTUALQTY AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" TSE.FSECACTUALQTY AS FSECOUTQTY ");
            sb.AppendLine(" ,ISNULL(TSL.FMEMO,' ') AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            // Single-letter source types are translated to form ids: 'R' becomes
            // REM_ProdLineCompleteReport, 'P' becomes REM_CVA and 'B' becomes ENG_BOM. Any other
            // value passes through unchanged, and NULL becomes a space.
            sb.AppendLine(" ,(CASE WHEN TSE.FSRCBILLTYPE='R' THEN 'REM_ProdLineCompleteReport' WHEN TSE.FSRCBILLTYPE='P' THEN 'REM_CVA' WHEN TSE.FSRCBILLTYPE='B' THEN 'ENG_BOM' ELSE ISNULL(TSE.FSRCBILLTYPE,' ') END) AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sb.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            sb.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            if (ReadBillUnitAndQty)
            {
                
                // Bill-unit quantities keep the same positive outbound sign, with FACTUALQTY going
                // to FOUTQTY and inbound set to 0.
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FSECUNITID AS FAUXUNITID,0 AS FINQTY,0 AS FAUXINQTY,TSE.FACTUALQTY AS FOUTQTY, TSE.FSECACTUALQTY AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_REM_PICKMTRL TS ");
            sb.AppendLine(" INNER JOIN T_REM_PICKMTRLDATA TSE ON TSE.FID=TS.FID ");
            // The INNER JOIN drops any entry that has no extension row, so such an entry appears
            // in neither the detail nor the opening query.
            sb.AppendLine(" INNER JOIN T_REM_PICKMTRLDATA_A TSED ON TSED.FENTRYID = TSE.FENTRYID ");
            // The LEFT JOIN keeps entries that lack a memo in the current locale; for those, FNOTE
            // becomes a single space.
            sb.AppendFormat(" LEFT JOIN T_REM_PICKMTRLDATA_L TSL ON TSE.FENTRYID=TSL.FENTRYID AND FLOCALEID={0} ",this.FLocaleId);
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(this.qzDateFilter);
            // comFilter is wrapped in parentheses so an OR inside it stays bound to the date
            // filter by AND.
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
            // Picks lower the opening balance. Each row is marked 'I' but carries the negated sum,
            // so picks of 10 and 4 in one group give FBASEQCQTY -14.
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
            sb.AppendLine(" TSED.FKEEPERTYPEID,TSED.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(" SUM(0-TSED.FBASESTOCKACTUALQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(0-TSE.FSECACTUALQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_REM_PICKMTRL TS ");
            sb.AppendLine(" INNER JOIN T_REM_PICKMTRLDATA TSE ON TSE.FID=TS.FID ");
            sb.AppendLine(" INNER JOIN T_REM_PICKMTRLDATA_A TSED ON TSED.FENTRYID = TSE.FENTRYID ");
            this.LinkMaterialTable(sb);
            this.LinkStockTable(sb);
            sb.AppendLine(" WHERE ");
            sb.AppendLine(this.qcDateFilter);
            sb.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // The grouping is written out here because owner and keeper come from TSED. It must
            // cover every non-aggregated select expression, including those from
            // QCSelListFieldSql. The trailing comma is completed by FFullDate on the next line,
            // which matches the FDATE column.
            sb.AppendLine(@"GROUP BY TS.FSTOCKORGID,TSED.FOWNERTYPEID,TSED.FOWNERID,TSE.FMATERIALID,ISNULL(TSE.FAUXPROPID,0),
                ISNULL(TSE.FLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FSTOCKID,ISNULL(TSE.FSTOCKLOCID,0),TSE.FSTOCKSTATUSID,TSED.FKEEPERTYPEID
                ,TSED.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sb.AppendLine(this.FFullDate);
            // No parameters are passed; the SQL text is complete as built.
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }
    }
}
