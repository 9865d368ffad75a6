/*
 * Builds the SQL that puts lines of the entrusted-processing material return bill into the stock
 * detail report's temporary tables. GetFullSql always adds one INSERT-SELECT for the bill lines.
 * When IncludeQcData is set, it calls GetQcDataSql, which adds a second, grouped statement to the
 * same list. Both statements share the inherited comFilter and FFullDate. Detail rows carry
 * direction 'I' and negated quantities, with price, amount, currency and department fixed at zero.
 * GetFullSql reads FFullDate, which the base call in InitialFullField assigns, so InitialFullField
 * is expected to run first.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 受托加工材料退料单取数类
    /// </summary>
    public class StkOEMInStockReturnGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitialFullField()
        {
            //调用父类方法，给FFullDate赋值
            base.InitialFullField();
            //明细表
            FEntryTable = "T_STK_OEMINSTOCKRTNENTRY";
        }

        /// <summary>
        /// 取明细数据
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // The SELECT is appended straight after the header from GetInsertSql, so the columns
            // below are taken in the order written. Some of them, such as ISNULL(TSE.FBOMID,0),
            // have no alias, so adding or moving a column must be matched in the text from
            // GetInsertSql and SelListFieldSql.
            StringBuilder strSql = new StringBuilder();
            //插入临时表的SQL
            strSql.AppendLine(GetInsertSql());

            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(SelListFieldSql());
            // Detail rows carry FORDERBY 0, while the grouped rows from GetQcDataSql carry -200.
            strSql.AppendLine(" ,0 AS FORDERBY, ");
            //出（入）库方向：I出库Ｏ入库
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");
            //金额
            strSql.AppendLine(" 0 AS FIOPRICE, ");
            strSql.AppendLine(" 0 AS FIOAMOUNT, ");
            //物料内码
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            //币别内码
            strSql.AppendLine(" 0 AS FCURRID, ");
            //辅助属性内码
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            //单据日期
            strSql.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            //单据创建日期
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            //批号
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            //仓库
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            //部门内码
            strSql.AppendLine(" 0 AS FDEPARTMENTID, ");
            //仓位
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            //库存状态
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            //货主类型、货主、生产日期、失效日期、BOM内码
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            //FFORMID
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_OEMInStockRETURN"));
            //单据类型名称
            //受托物料退料
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("受托加工材料退料单", "004021030006392", SubSystemType.SCM)));
            //单据号
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            //单据分录号
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            //单据编号
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            //单据类型
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            //计划跟踪号
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            //合格品库存更新数量
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            //合格品库存更新金额
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            //合格品辅助库存更新数量
            strSql.AppendLine(" 0 AS FSECQCQTY, ");
            //库存更新数量
            strSql.AppendLine(" 0 - FBASEQTY AS FBASEINQTY, ");
            // The in quantity above is FBASEQTY negated. A line returning 5 gives FBASEINQTY -5
            // and FBASEOUTQTY 0, so the return lowers the in total rather than raising the out
            // total.
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            //辅助库存更新数量
            strSql.AppendLine(" 0 - FSECQTY AS FSECINQTY, ");
            // The out-side columns stay zero for every line, because the whole return is booked as
            // a negative in quantity.
            strSql.AppendLine(" 0 AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" 0 AS FSECOUTQTY ");
            strSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            // Source bill type and number come from the _R entry table joined below, and a NULL
            // becomes a single space.
            strSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            //往来单位
            strSql.AppendLine(" ,ISNULL(TS.FCUSTID,0) AS FCUSTID,0 AS FSUPPLIERID ");
            //变更人，修改时，操作人
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            //库存标志
            strSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // The bill-unit columns are added only when ReadBillUnitAndQty is set, so the column
            // count depends on this flag. FINQTY and FAUXINQTY are negated in the same way as the
            // base quantities.
            if (ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,0 - TSE.FQTY AS FINQTY,0 - TSE.FEXTAUXUNITQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }

            strSql.AppendLine(" FROM T_STK_OEMINSTOCKRTN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_OEMINSTOCKRTNENTRY TSE ON TSE.FID=TS.FID ");
            // This is an inner join, so an entry with no matching _R row drops out of the detail
            // result.
            strSql.AppendLine(" INNER JOIN T_STK_OEMINSTOCKRTNENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
			//关联物料表
            base.LinkMaterialTable(strSql);
            //关联仓库表、仓位表
            LinkStockTable(strSql);
            // comFilter is wrapped in parentheses so that an OR inside it cannot escape the
            // surrounding AND.
            strSql.AppendLine(" WHERE ");
            //日期过滤，包含上期数过滤
            strSql.AppendLine(qzDateFilter);
            //商业逻辑过滤
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // Only lines whose return type is 'StockReMat' are kept. GetQcDataSql applies the same
            // condition, so both statements cover the same lines.
            strSql.AppendLine(" AND FRETURNTYPE='StockReMat'");

            // All values are written into the SQL text, so the parameter list is empty.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<Kingdee.BOS.SqlParam>()));

            //包括质检数据
            if (IncludeQcData)
            {
                // This runs after the detail statement has been added, so the QC statement follows
                // it in lstSql.
                GetQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// 取质检锁定库存数
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Builds one grouped statement whose quantities are negated sums: lines of 3 and 4 in
            // the same group give FBASEQCQTY -7. It filters with qcDateFilter instead of
            // qzDateFilter and does not join the _R table.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertQcSql());

            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(QCSelListFieldSql());
            // Here FDATE follows the QC select list with a leading comma, whereas in the detail
            // statement it sits in the middle of the list.
            strSql.AppendLine(string.Format(", {0} AS FDATE, ", FFullDate));
            strSql.AppendLine(" -200 AS FORDERBY, ");
            //出（入）方向：O入库（应计入计划入库数）
            strSql.AppendLine(" 'O' AS FSTOCKIO, ");
            //物料内码
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            //辅助属性内码
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            //批号
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            //计划跟踪号
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            //仓库
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            //仓位
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            //库存状态
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            //货主类型、货主、生产日期、失效日期、BOM内码
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            //合格品库存更新数量
            strSql.AppendLine(" 0-SUM(FBASEQTY) AS FBASEQCQTY, ");
            //合格品辅助库存更新数量
            strSql.AppendLine(" 0-SUM(FSECQTY) AS FSECQCQTY ");
            strSql.AppendLine(" FROM T_STK_OEMINSTOCKRTN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_OEMINSTOCKRTNENTRY TSE ON TSE.FID=TS.FID ");
			//关联物料表
            base.LinkMaterialTable(strSql);
            //关联仓库表、仓位表
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            //日期过滤，不包含上期数过滤
            strSql.AppendLine(qcDateFilter);
            //商业逻辑过滤
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            strSql.AppendLine(" AND FRETURNTYPE='StockReMat'");
            // The text from GetGroupbyQcSql closes the statement. It has to cover every selected
            // column outside SUM, including the unaliased ISNULL(TSE.FBOMID,0).
            strSql.AppendLine(GetGroupbyQcSql());

            lstSql.Add(new SqlObject(strSql.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }
    }
}
