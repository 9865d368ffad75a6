/*
 * Builds SQL for lot adjustment bills. One INSERT…SELECT writes a movement row for each entry in
 * the period. When opening data is requested, a second grouped statement nets earlier entries into
 * opening quantities. Each entry's FCONVERTTYPE sets the direction, compared case-insensitively:
 * 'A' is outbound, 'B' is inbound. The insert text, field lists, joins, filters and grouping come
 * from inherited members; both statements go into the caller's list in that order.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 库存查询明细序时账表，批号调整单取数
    /// 按照DocumentStatus判断单据状态，提交(新增)、审核、驳回(变更，业务关键字段和核心字段)
    /// 查询的数据按照单据 分录 返回，因此分录行上没有的数据比如“来源单据”的信息 关联表头获取
    /// </summary>
    public class StkLotAdjustGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 初始化共用力度表头信息
        /// </summary>
        public override void InitialFullField()
        {
            // The base setup runs first, and then the entry table is set to the lot adjustment
            // entry table.
            base.InitialFullField();
            this.FEntryTable = "T_STK_LOTADJUSTENTRY";
        }
        /// <summary>
        /// 产生取数逻辑
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(this.GetInsertSql());
            sbSql.AppendLine(" SELECT ");
            sbSql.AppendLine(this.SelListFieldSql());
            sbSql.AppendLine(" ,0 AS FORDERBY, ");
            // 'A' rows are outbound ('O'); every other value, including 'B', is inbound. UPPER
            // makes the test case-insensitive.
            sbSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='A' THEN 'O' ELSE 'I' END AS FSTOCKIO, ");
            sbSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            sbSql.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            sbSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sbSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            sbSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sbSql.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));//对应不同的单据有不同的日期字段
            sbSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sbSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sbSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sbSql.AppendLine(" TS.FDEPTID AS FDEPARTMENTID, ");
            sbSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sbSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            // The BOM expression has no alias, so only its position in the select decides which
            // inserted column it fills.
            sbSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            sbSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_LOTADJUST")); //对应不同的单据
            // The bill name is a localised resource string, written in N'' so it goes in as
            // Unicode text.
            sbSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("批号调整单", "004021030005470", SubSystemType.SCM, new object[0])));
            sbSql.AppendLine(" TS.FID AS FBILLID, ");
            sbSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sbSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sbSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sbSql.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            // Movement rows carry zero opening quantities; opening quantities come only from
            // GetQcDataSql.
            sbSql.AppendLine(" 0 AS FBASEQCQTY, ");
            sbSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            sbSql.AppendLine(" 0 AS FSECQCQTY, ");
            // Quantities land in the in or out column by convert type. A 'B' entry of 10 gives
            // FBASEINQTY 10 and FBASEOUTQTY 0, and an 'A' entry gives the reverse. Any other type
            // gives 0 in both.
            sbSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FBASEQTY ELSE 0 END AS FBASEINQTY, ");
            sbSql.AppendLine(" 0 AS FBASEINPRICE, ");
            sbSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FSECQTY ELSE 0 END AS FSECINQTY, ");
            sbSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='A' THEN TSE.FBASEQTY ELSE 0 END AS FBASEOUTQTY, ");
            sbSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sbSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='A' THEN TSE.FSECQTY ELSE 0 END AS FSECOUTQTY ");
            sbSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sbSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sbSql.AppendLine(" ,' ' AS FSRCBILLTYPE,' ' AS FSRCBILLNO ");
            sbSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            sbSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sbSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG "); //是非管理仓标识
            // Bill-unit columns are added only in this mode, and they must line up with the
            // columns named by GetInsertSql.
            if (this.ReadBillUnitAndQty)
            {
                sbSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID, ");
                sbSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FQTY ELSE 0 END AS FINQTY, ");
                sbSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FEXTAUXUNITQTY ELSE 0 END AS FAUXINQTY, ");
                sbSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='A' THEN TSE.FQTY ELSE 0 END AS FOUTQTY, ");
                sbSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='A' THEN TSE.FEXTAUXUNITQTY ELSE 0 END AS FAUXOUTQTY ");
            }
            sbSql.AppendLine(" FROM T_STK_LOTADJUST TS ");
            sbSql.AppendLine(" INNER JOIN T_STK_LOTADJUSTENTRY TSE ON TSE.FID=TS.FID ");
            this.LinkMaterialTable(sbSql);
            //对应报表中文本字段，需要关联仓库表取名称
            this.LinkStockTable(sbSql);
            sbSql.AppendLine(" WHERE ");
            // comFilter is always appended in parentheses after the period date filter.
            sbSql.AppendLine(this.qzDateFilter);
            sbSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
            // The opening statement is added after the movement statement.
            if (this.IncludeQcData)
            {
                this.GetQcDataSql(lstSql);
            }
        }
        /// <summary>
        /// 产生期初数据取数逻辑
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder sbSql = new StringBuilder();
            // The opening statement uses its own insert list and select fields, separate from the
            // movement statement's.
            sbSql.AppendLine(this.GetInsertQcSql());
            sbSql.AppendLine(" SELECT ");
            sbSql.AppendLine(this.QCSelListFieldSql());
            sbSql.AppendLine(string.Format(" ,{0} AS FDATE, ", this.FFullDate));
            sbSql.AppendLine(" -200 AS FORDERBY, ");
            sbSql.AppendLine(" 'I' AS FSTOCKIO, ");
            sbSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sbSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sbSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sbSql.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            sbSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sbSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sbSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sbSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            // Entries are netted: 'B' adds and every other type subtracts. A 'B' entry of 10 and
            // an 'A' entry of 4 in the same group give 6.
            sbSql.AppendLine(" SUM(CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQCQTY, ");
            sbSql.AppendLine(" SUM(CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQCQTY ");
            sbSql.AppendLine(" FROM T_STK_LOTADJUST TS ");
            sbSql.AppendLine(" INNER JOIN T_STK_LOTADJUSTENTRY TSE ON TSE.FID=TS.FID ");
            this.LinkMaterialTable(sbSql);
            //对应报表中文本字段，需要关联仓库表取名称
            this.LinkStockTable(sbSql);
            sbSql.AppendLine(" WHERE ");
            // qcDateFilter picks the entries counted as opening, separate from the period filter
            // used for movement rows.
            sbSql.AppendLine(this.qcDateFilter);
            sbSql.AppendLine(string.Format(" AND ({0}) ", this.comFilter));
            // The grouping comes from the base class and must cover every non-aggregated column
            // selected above.
            sbSql.AppendLine(this.GetGroupbyQcSql());
            lstSql.Add(new SqlObject(sbSql.ToString(), new List<SqlParam>()));
        }

    }
}
