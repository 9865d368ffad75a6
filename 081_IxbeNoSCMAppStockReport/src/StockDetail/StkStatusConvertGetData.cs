/*
 * Builds the SQL that puts lines of the form conversion bill into the stock detail report's
 * temporary tables. Each line's FCONVERTTYPE, compared after UPPER, sets its direction and which
 * quantity columns it fills: 'A' lines get direction 'O' and out quantities, 'B' lines get in
 * quantities, and any other type gets direction 'I' with zero quantities. GetFullSql adds the
 * detail statement. When IncludeQcData is set, GetQcDataSql adds a grouped statement that nets the
 * same lines into one signed quantity. Both read the inherited comFilter and FFullDate, and the
 * base call in InitialFullField assigns FFullDate before GetFullSql uses it.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 形态转换单取数类
    /// </summary>
    public class StkStatusConvertGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitialFullField()
        {
            //调用父类方法，给FFullDate赋值
            base.InitialFullField();
            //明细表
            FEntryTable = "T_STK_STATUSCONVERTENTRY";
        }

        /// <summary>
        /// 取明细数据
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // The SELECT follows the header from GetInsertSql directly, so the order of the
            // columns below, some of them unaliased, has to stay in step with that header and with
            // SelListFieldSql.
            StringBuilder strSql = new StringBuilder();
            //插入临时表的SQL
            strSql.AppendLine(GetInsertSql());

            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(SelListFieldSql());
            // Detail rows get FORDERBY 0, and the grouped QC rows get -200.
            strSql.AppendLine(" ,0 AS FORDERBY, ");
            //出（入）库方向：I出库Ｏ入库
            strSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='A' THEN 'O' ELSE 'I' END AS FSTOCKIO, ");
            //金额
            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            // Price and amount come from the entry and fall back to 0 when NULL. Currency and
            // department come from the header.
            strSql.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            //物料内码
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            //币别内码
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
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
            strSql.AppendLine(" TS.FDEPTID AS FDEPARTMENTID, ");
            //仓位
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            //库存状态
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            //货主类型、货主、生产日期、失效日期、BOM内码
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            //FFORMID
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_StatusConvert"));
            //单据类型名称
            //形态转换单
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("形态转换单", "004021030005482", SubSystemType.SCM)));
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
            strSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FBASEQTY ELSE 0 END AS FBASEINQTY, ");
            // Example: a line with FCONVERTTYPE 'b' and FBASEQTY 8 gives FSTOCKIO 'I', FBASEINQTY
            // 8 and FBASEOUTQTY 0. The same line typed 'A' gives 'O', 0 and 8.
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            //辅助库存更新数量
            strSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FSECQTY ELSE 0 END AS FSECINQTY, ");
            // The out columns mirror the in columns, testing 'A' instead of 'B', so each line
            // fills at most one side.
            strSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='A' THEN TSE.FBASEQTY ELSE 0 END AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='A' THEN TSE.FSECQTY ELSE 0 END AS FSECOUTQTY ");
            strSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            // This bill supplies no source bill or partner values, so a single space and zeros
            // fill those columns.
            strSql.AppendLine(" ,' ' AS FSRCBILLTYPE,' ' AS FSRCBILLNO ");
            //往来单位
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            //变更人，修改时，操作人
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            //库存标志
            strSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");

            // When ReadBillUnitAndQty is set, the bill-unit quantities FCONVERTQTY and
            // FEXTAUXUNITQTY are split between in and out by the same 'A'/'B' test as the base
            // quantities.
            if (ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID, ");
                strSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FCONVERTQTY ELSE 0 END AS FINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FEXTAUXUNITQTY ELSE 0 END AS FAUXINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='A' THEN TSE.FCONVERTQTY ELSE 0 END AS FOUTQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TSE.FCONVERTTYPE)='A' THEN TSE.FEXTAUXUNITQTY ELSE 0 END AS FAUXOUTQTY ");
            }
           
            strSql.AppendLine(" FROM T_STK_STATUSCONVERT TS ");
            // No _R table is joined, so every entry under a header that passes the filters reaches
            // the result.
            strSql.AppendLine(" INNER JOIN T_STK_STATUSCONVERTENTRY TSE ON TSE.FID=TS.FID ");
			//关联物料表
            base.LinkMaterialTable(strSql);
            //关联仓库表、仓位表
            LinkStockTable(strSql);
            // comFilter is put in parentheses so an OR inside it stays within the AND. There is no
            // return-type condition for this bill.
            strSql.AppendLine(" WHERE ");
            //日期过滤，包含上期数过滤
            strSql.AppendLine(qzDateFilter);
            //商业逻辑过滤
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));

            // All values are already in the text, so the parameter list is empty.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<Kingdee.BOS.SqlParam>()));

            //包括质检数据
            if (IncludeQcData)
            {
                // The QC statement is added only with IncludeQcData, and always after the detail
                // statement.
                GetQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// 取质检锁定库存数
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // The grouped statement signs each line instead of splitting it: 'B' adds its
            // quantity, and every other type, 'A' included, subtracts it. For example, a 'B' line
            // of 10 and an 'A' line of 4 in one group give FBASEQCQTY 6. It filters with
            // qcDateFilter.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertQcSql());

            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(QCSelListFieldSql());
            strSql.AppendLine(string.Format(", {0} AS FDATE, ", FFullDate));
            // The -200 separates these grouped rows from the detail rows, which carry 0.
            strSql.AppendLine(" -200 AS FORDERBY, ");
            //出（入）方向：I入库（应计入现有数）
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");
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
            strSql.AppendLine(" SUM(CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQCQTY, ");
            //合格品辅助库存更新数量
            strSql.AppendLine(" SUM(CASE WHEN UPPER(TSE.FCONVERTTYPE)='B' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQCQTY ");
            strSql.AppendLine(" FROM T_STK_STATUSCONVERT TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STATUSCONVERTENTRY TSE ON TSE.FID=TS.FID ");
			//关联物料表
            base.LinkMaterialTable(strSql);
            //关联仓库表、仓位表
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            //日期过滤，不包含上期数过滤
            strSql.AppendLine(qcDateFilter);
            //商业逻辑过滤
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // The GROUP BY text closes the statement, and every column selected above outside SUM
            // has to appear in it.
            strSql.AppendLine(GetGroupbyQcSql());

            lstSql.Add(new SqlObject(strSql.ToString(), new List<Kingdee.BOS.SqlParam>()));
        }
    }
}
