/*
 * Builds the SQL that feeds stock-count gain bills into the stock detail report by overriding
 * steps of AbstractStockDetailGetData. BuildFullFilter sets the bill form id before the base
 * filter runs, and InitialFullField sets the entry table name after the base fields are set up.
 * GetFullSql then uses members shared with the base, such as the two date filters, comFilter and
 * the flags, to add one statement that turns each gain entry into an inbound row. When
 * IncludeQcData is set, GetQcDataSql adds a second, grouped statement of summed gain quantities.
 * Nothing is run here; every statement is only appended to the caller's list.
 */
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM;
using static IxbeNo.Core.SCM.Common;
using IxbeNo.SCM.App.Core;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 盘盈单
    /// </summary>
    public class StkStockCountGainGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 构造条件过滤条件
        /// </summary>
        public override void BuildFullFilter()
        {
            // 单据类型
            FBillFormId = "STK_StockCountGain";
            // 构造公共条件
            base.BuildFullFilter();
        }

        /// <summary>
        /// 初始化特殊字段
        /// </summary>
        public override void InitialFullField()
        {
            // The base runs first, so the entry table assigned next replaces any value the base
            // set.
            base.InitialFullField();
            FEntryTable = "T_STK_STKCOUNTGAINENTRY";
        }

        /// <summary>
        /// 取汇总数据SQL
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // The statement is the text from GetInsertSql followed by a SELECT, so the SELECT
            // columns have to line up with that insert part by position.
            StringBuilder strSql = new StringBuilder();
            // 插入INTO部分
            strSql.AppendLine(GetInsertSql());
            
            // 查询过滤部分
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(SelListFieldSql());
            // Each gain entry becomes one inbound row, marked 'I' with sort key 0.
            strSql.AppendLine(" ,0 AS FORDERBY, "); // 入库放在出库前面
            strSql.AppendLine(" 'I' AS FSTOCKIO, "); // 收发标识
            // A missing price or amount on the entry is reported as 0 rather than NULL.
            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            strSql.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            // FFullDate is inserted as raw SQL text, so it must be a column expression and not a
            // quoted value.
            strSql.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" TS.FDEPTID AS FDEPARTMENTID, ");
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            // The BOM column has no alias, so the insert can only match it by position.
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_StockCountGain"));
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("盘盈单", "004021030005488",SubSystemType.SCM)));
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");
            // Gain quantities go into the inbound columns, and every opening balance and outbound
            // column is a literal 0.
            strSql.AppendLine(" TSE.FBASEGAINQTY AS FBASEINQTY, ");
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            strSql.AppendLine(" TSE.FSECGAINQTY AS FSECINQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" 0 AS FSECOUTQTY ");
            strSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            strSql.AppendLine(" ,' ' AS FSRCBILLTYPE,' ' AS FSRCBILLNO ");
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            strSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // When ReadBillUnitAndQty is set, the SELECT gets six more columns, so the insert part
            // has to expect them in this order. The outbound pair is always 0.
            if (ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,TSE.FGAINQTY AS FINQTY,TSE.FEXTSECGAINQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }
            // The inner join yields one row per entry, and bills with no entries give no rows.
            strSql.AppendLine(" FROM T_STK_STKCOUNTGAIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKCOUNTGAINENTRY TSE ON TSE.FID=TS.FID ");
            // The material and stock joins must be added after the entry join and before WHERE,
            // because they are appended as text.
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            // qzDateFilter opens the WHERE clause. comFilter is wrapped in parentheses so that an
            // OR inside it stays under the AND: with comFilter "A OR B", the result is "date AND
            // (A OR B)".
            strSql.AppendLine(qzDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));

            // The parameter list is empty because every value is written into the SQL text.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            // The quality-check statement is added after the main one, so the list keeps that
            // order.
            if (IncludeQcData)
            {
                // 质检数
                GetQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// Adds a grouped statement that sums gain quantities into the quality-check columns,
        /// filtered by qcDateFilter instead of qzDateFilter.
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            // 插入INTO部分
            strSql.AppendLine(GetInsertQcSql());

            // 查询过滤部分
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(QCSelListFieldSql());
            // The leading comma follows the QC field list directly.
            strSql.AppendLine(string.Format(", {0} AS FDATE, ", FFullDate));
            // A sort key of -200 places these rows before the bill rows, which use 0.
            strSql.AppendLine(" -200 AS FORDERBY, ");//把质检排在上面
            strSql.AppendLine(" 'I' AS FSTOCKIO, "); //收发标识            
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            // Each group from GetGroupbyQcSql gives one row with summed base and secondary gain
            // quantities, so every column that is not summed has to appear in that grouping.
            strSql.AppendLine(" SUM(TSE.FBASEGAINQTY) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(TSE.FSECGAINQTY) AS FSECQCQTY ");
            strSql.AppendLine(" FROM T_STK_STKCOUNTGAIN TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKCOUNTGAINENTRY TSE ON TSE.FID=TS.FID ");
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // 分组
            strSql.AppendLine(GetGroupbyQcSql());

            // This is added with no parameters, in the same way as the main statement.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
    }
}
