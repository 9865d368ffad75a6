/*
 * Builds the SQL that feeds stock-count loss bills into the stock detail report and follows the
 * same steps as the gain builder. BuildFullFilter sets the loss form id before the base filter
 * runs, and InitialFullField sets the loss entry table after the base fields are set up.
 * GetFullSql adds one statement that turns each loss entry into an outbound row with literal zeros
 * in the inbound columns. When IncludeQcData is set, GetQcDataSql adds a grouped statement that
 * sums negated loss quantities into the quality-check columns. Every statement is appended to the
 * caller's list and none is run here.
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
    /// 盘亏单
    /// </summary>
    public class StkStockCountLossGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// 构造条件过滤条件
        /// </summary>
        public override void BuildFullFilter()
        {
            // 单据类型
            FBillFormId = "STK_StockCountLoss";
            // 构造公共条件
            base.BuildFullFilter();
        }

        /// <summary>
        /// 初始化特殊字段
        /// </summary>
        public override void InitialFullField()
        {
            // Because the base runs first, the loss entry table set next replaces any value the
            // base gave.
            base.InitialFullField();
            FEntryTable = "T_STK_STKCOUNTLOSSENTRY";
        }

        /// <summary>
        /// 取汇总数据SQL
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // The text from GetInsertSql is followed by a SELECT whose columns must match it by
            // position.
            StringBuilder strSql = new StringBuilder();
            // 插入INTO部分
            strSql.AppendLine(GetInsertSql());

            // 查询过滤部分
            strSql.AppendLine(" SELECT ");
            // Each loss entry becomes one row marked 'O' with sort key 0.
            strSql.AppendLine(SelListFieldSql());
            strSql.AppendLine(" ,0 AS FORDERBY, "); // 入库放在出库前面
            strSql.AppendLine(" 'O' AS FSTOCKIO, "); // 收发标识
            // A NULL price or amount is reported as 0.
            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            strSql.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            // FFullDate is inserted as raw SQL, so it must be a valid column expression.
            strSql.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" TS.FDEPTID AS FDEPARTMENTID, ");
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            // The BOM value has no alias and is matched only by its position.
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_StockCountLoss"));
            // The bill name is loaded as a localized resource and wrapped in N'...' as a Unicode
            // literal.
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("盘亏单", "004021030005491",SubSystemType.SCM)));
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEINQTY, ");
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            strSql.AppendLine(" 0 AS FSECINQTY, ");
            // Loss quantities go into the outbound columns, and the inbound and opening balance
            // columns are 0.
            strSql.AppendLine(" TSE.FBASELOSSQTY AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" TSE.FSECLOSSQTY AS FSECOUTQTY ");
            strSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            strSql.AppendLine(" ,' ' AS FSRCBILLTYPE,' ' AS FSRCBILLNO ");
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            strSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            // When ReadBillUnitAndQty is set, six columns are added to the SELECT and the insert
            // part must expect them. Here the inbound pair is 0 and the loss quantities fill the
            // outbound pair.
            if (ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,0 AS FINQTY,0 AS FAUXINQTY,TSE.FLOSSQTY AS FOUTQTY, TSE.FEXTSECLOSSQTY AS FAUXOUTQTY ");
            }
            // The inner join gives one row per loss entry and skips bills that have no entries.
            strSql.AppendLine(" FROM T_STK_STKCOUNTLOSS TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKCOUNTLOSSENTRY TSE ON TSE.FID=TS.FID ");
            // These joins are appended as text, so they must come before WHERE.
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            // The parentheses keep any OR in comFilter under the date filter's AND.
            strSql.AppendLine(qzDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));

            // The empty parameter list relies on all values being written into the SQL text.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));

            // The quality-check statement is added after the main statement.
            if (IncludeQcData)
            {
                // 质检数
                GetQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// Adds a grouped quality-check statement for loss entries using qcDateFilter.
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            // 插入INTO部分
            strSql.AppendLine(GetInsertQcSql());

            // 查询过滤部分
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(QCSelListFieldSql());
            strSql.AppendLine(string.Format(", {0} AS FDATE, ", FFullDate));
            // A sort key of -200 puts these rows ahead of the bill rows, which use 0.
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
            // Each quantity is subtracted from 0 before summing, so a group with losses of 5 and 3
            // yields -8, the opposite sign to the gain builder's summed gain quantities.
            strSql.AppendLine(" SUM(0-TSE.FBASELOSSQTY) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(0-TSE.FSECLOSSQTY) AS FSECQCQTY ");
            strSql.AppendLine(" FROM T_STK_STKCOUNTLOSS TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKCOUNTLOSSENTRY TSE ON TSE.FID=TS.FID ");
            LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // 分组
            strSql.AppendLine(GetGroupbyQcSql());

            // This is appended with no parameters, after the main statement.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
    }
}
