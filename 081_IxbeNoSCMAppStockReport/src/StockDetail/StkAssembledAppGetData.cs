/*
 * Builds the SQL statements that load assembly and disassembly bill rows into the stock detail
 * report. GetFullSql appends up to four INSERT ... SELECT statements to the caller's list in a
 * fixed order: product-entry movements, product quality-inspection balances, sub-item movements
 * and sub-item quality-inspection balances. The two quality-inspection statements are added only
 * when IncludeQcData is true. Product lines count as incoming on assembly and outgoing otherwise,
 * while sub-items move the opposite way. Every statement reads inherited state (date filters,
 * common filter, date expression, insert headers and select lists), so InitialFullField and the
 * base setup must run before GetFullSql.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.App.Data;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 数据查询单元-组装拆卸_查询数据
    /// </summary>
    public class StkAssembledAppGetData : AbstractStockDetailGetData
    {
        #region 变量定义

        /// <summary>
        /// 组装_拆卸子件-实际货主
        /// </summary>
        private string FSubOwnerId = "TSE.FOWNERID";
        /// <summary>
        /// 组装_拆卸子件-货主类型
        /// </summary>
        private string FSubOwnerType = "TSE.FOWNERTYPEID";

        #endregion

        #region 初始化

        /// <summary>
        /// Calls the base initialisation first and only then assigns FEntryTable, so the product
        /// entry table is the value in place once initialisation finishes, whatever the base
        /// assigned.
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            FEntryTable = "T_STK_ASSEMBLYPRODUCT";
        }

        #endregion

        #region 实现父类的抽象方法

        /// <summary>
        /// 相关sql语句
        /// </summary>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            //组装_拆卸产品-正常库存数据(出入库数据)
            GetDataSql(lstSql);
            //组装_拆卸产品-质检状态库存数据
            if (IncludeQcData)
            {
                // When IncludeQcData is false, only the two movement statements are produced, one
                // for products and one for sub-items.
                GetQcDataSql(lstSql);
            }
            //组装_拆卸子件-正常库存数据(出入库数据)
            GetSubDataSql(lstSql);
            //组装_拆卸子件-质检状态库存数据
            if (IncludeQcData)
            {
                GetSubQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// 组装_拆卸产品-正常库存数据(出入库数据)
        /// </summary>
        private void GetDataSql(List<SqlObject> lstSql)
        {
            // Produces one INSERT ... SELECT with one row per product entry and appends it to
            // lstSql without running it.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(SelListFieldSql());
            // Movement rows get order key 0, while the quality-inspection rows below use -200.
            strSql.AppendLine(" ,0 AS FORDERBY, ");
            // UPPER makes the match case-insensitive; only ASSEMBLY gives 'I', so DASSEMBLY and
            // any other value give 'O'.
            strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN 'I' ELSE 'O' END AS FSTOCKIO, ");
            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            strSql.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(String.Format(" {0} AS FDATE, ", FFullDate));
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" TS.FDEPTID AS FDEPARTMENTID, ");
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            //批号属性字段
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            strSql.AppendLine(String.Format(" '{0}' AS FFORMID, ", "STK_AssembledApp"));
            // The localized bill name is placed inside an N'...' literal, so the resource text
            // becomes part of the SQL string.
            strSql.AppendLine(String.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("组装拆卸单", "004021030005461", SubSystemType.SCMSTOCK)));//单据名称
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");//单据类型,单据状态
            strSql.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            //数量金额
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");
            // Base quantity is split by direction: an assembly entry with FBASEQTY 10 yields
            // FBASEINQTY 10 and FBASEOUTQTY 0, and a DASSEMBLY entry yields 0 and 10.
            strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN TSE.FBASEQTY ELSE 0 END AS FBASEINQTY, ");
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN TSE.FSECQTY ELSE 0 END AS FSECINQTY, ");
            strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN TSE.FBASEQTY ELSE 0 END AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN TSE.FSECQTY ELSE 0 END AS FSECOUTQTY ");
            strSql.AppendLine(" ,TSE.FDESCRIPTION AS FNOTE ");  //备注
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");  //审核日期
            //单据来源-隔离下游
            strSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            //供应商-对账客户
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            //业务流程
            strSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            //存储单位
            if (ReadBillUnitAndQty)
            {
                // With ReadBillUnitAndQty set, bill-unit and auxiliary-unit quantities are added
                // with the same in/out split as the base quantities above.
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN TSE.FQTY ELSE 0 END AS FINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN TSE.FEXTAUXUNITQTY ELSE 0 END AS FAUXINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN TSE.FQTY ELSE 0 END AS FOUTQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN TSE.FEXTAUXUNITQTY ELSE 0 END AS FAUXOUTQTY ");
            }
            strSql.AppendLine(" FROM T_STK_ASSEMBLY TS ");
            strSql.AppendLine(" INNER JOIN T_STK_ASSEMBLYPRODUCT TSE ON TSE.FID=TS.FID ");
            // The left join keeps product entries that have no matching row in the source table.
            strSql.AppendLine(" LEFT JOIN T_STK_ASSEMBLYPRODUCT_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            // The material join comes from the base class and the stock join from LinkStockTable,
            // so the filters below can use whatever aliases those joins add.
            base.LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            // The date filter comes right after WHERE, so it must be a complete condition on its
            // own. comFilter is wrapped in parentheses so that any OR inside it cannot escape the
            // AND.
            strSql.AppendLine(qzDateFilter);
            strSql.AppendLine(String.Format(" AND ({0}) ", comFilter));
            if (ReportType == StockRptCommon.RptType.StockBillList)
            {//库存现存量与库存台账不过滤
                // This extra entry filter applies only to the bill list report.
                // GetSpecialControlFilterStr also returns an empty string for every other report
                // type.
                strSql.AppendLine(String.Format(" {0} ", GetSpecialControlFilterStr("PRODUCT")));//增加业务控制过滤条件
            }
            // No parameters are passed; every value is inlined into the SQL text.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 组装_拆卸产品-质检状态库存数据
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Builds the quality-inspection statement for product entries, which writes one summed
            // net quantity per group instead of one row per entry.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertQcSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(QCSelListFieldSql());
            strSql.AppendLine(String.Format(" ,{0} AS FDATE, ", FFullDate));
            // These rows get order key -200 and are always marked 'I'; the sign of the quantity
            // carries the direction.
            strSql.AppendLine(" -200 AS FORDERBY, ");
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            //批号属性字段
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            // Assembly adds to the sum and any other affair type subtracts. For example, an
            // assembly of 10 and a disassembly of 3 for the same key net to 7.
            strSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQCQTY ");
            strSql.AppendLine(" FROM T_STK_ASSEMBLY TS ");
            strSql.AppendLine(" INNER JOIN T_STK_ASSEMBLYPRODUCT TSE ON TSE.FID=TS.FID ");
            // Unlike the movement query, this one has no source-table join and no special control
            // filter.
            base.LinkMaterialTable(strSql);
            LinkStockTable(strSql);
            strSql.AppendLine(" WHERE ");
            // This uses the quality-inspection date filter rather than the movement filter
            // qzDateFilter.
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(String.Format(" AND ({0}) ", comFilter));
            // The GROUP BY comes from the base class and must cover every non-aggregated column
            // selected above; otherwise the statement fails in the database.
            strSql.AppendLine(GetGroupbyQcSql());
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 组装_拆卸子件-正常库存数据(出入库数据)
        /// </summary>
        private void GetSubDataSql(List<SqlObject> lstSql)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertSql());
            strSql.AppendLine(" SELECT ");
            // Reuses the product select list by renaming the product entry table to the sub-item
            // table and FENTRYID to FDETAILID. References spelled any other way in the base list
            // are not rewritten.
            string tmpSql = SelListFieldSql().Replace("T_STK_ASSEMBLYPRODUCT", "T_STK_ASSEMBLYSUBITEM");
            tmpSql = tmpSql.Replace("TSE.FENTRYID", "TSE.FDETAILID");
            strSql.AppendLine(tmpSql);
            strSql.AppendLine(" ,0 AS FORDERBY, ");
            // Sub-items run opposite to products: disassembly brings them in and assembly takes
            // them out.
            strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN 'I' ELSE 'O' END AS FSTOCKIO, ");
            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            strSql.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(String.Format(" {0} AS FDATE, ", FFullDate));
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" TS.FDEPTID AS FDEPARTMENTID, ");
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            //批号属性字段
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            strSql.AppendLine(String.Format(" '{0}' AS FFORMID, ", "STK_AssembledApp"));
            strSql.AppendLine(String.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("组装拆卸单", "004021030005461", SubSystemType.SCMSTOCK)));//单据名称
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");//单据类型,单据状态
            strSql.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            //数量金额
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");
            // The in/out split is also reversed. A sub-item with FBASEQTY 4 on an assembly bill
            // gives FBASEINQTY 0 and FBASEOUTQTY 4, and on a disassembly bill gives 4 and 0.
            strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN 0 ELSE TSE.FBASEQTY END AS FBASEINQTY, ");
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN 0 ELSE TSE.FSECQTY END AS FSECINQTY, ");
            strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN 0 ELSE TSE.FBASEQTY END AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN 0 ELSE TSE.FSECQTY END AS FSECOUTQTY ");
            strSql.AppendLine(" ,TSE.FDESCRIPTION AS FNOTE ");  //备注
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");  //审核日期
            //单据来源-隔离下游
            strSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            //供应商-对账客户
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");

            // Missing creator, modifier and approver ids come through as 0 instead of NULL.
            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            //业务流程
            strSql.AppendLine(",TSE.FSTOCKFLAG AS FSTOCKFLAG ");
            //存储单位
            if (ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN 0 ELSE TSE.FQTY END AS FINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='ASSEMBLY' THEN 0 ELSE TSE.FEXTAUXUNITQTY END AS FAUXINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN 0 ELSE TSE.FQTY END AS FOUTQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN 0 ELSE TSE.FEXTAUXUNITQTY END AS FAUXOUTQTY ");
            }
            strSql.AppendLine(" FROM T_STK_ASSEMBLY TS");
            // Sub-items hang off product entries, so the header is reached through TSEH, the
            // product entry that shares the sub-item's FENTRYID.
            strSql.AppendLine(" INNER JOIN T_STK_ASSEMBLYPRODUCT TSEH ON TSEH.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_STK_ASSEMBLYSUBITEM TSE ON TSE.FENTRYID=TSEH.FENTRYID  ");
            // The material and stock tables are inner-joined here directly, so sub-items whose
            // material or stock row is not found are dropped.
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FMATERIALID=TM.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FSTOCKID=TBS.FSTOCKID ");
            // TSE.FENTRYID here is the parent product entry id, so the source bill type and number
            // shown for a sub-item come from its product entry.
            strSql.AppendLine(" LEFT JOIN T_STK_ASSEMBLYPRODUCT_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qzDateFilter);
            // The common filter is rewritten to test the sub-item's own owner type and owner id
            // instead of the product-level owner columns.
            strSql.AppendLine(String.Format(" AND ({0}) ", comFilter.Replace(FFullOwnerType, FSubOwnerType).Replace(FFullOwnerId, FSubOwnerId)));
            if (ReportType == StockRptCommon.RptType.StockBillList)
            {//库存现存量与库存台账不过滤
                // Passing "SUBITEM" selects the sub-item filter key instead of the product one.
                strSql.AppendLine(String.Format(" {0} ", GetSpecialControlFilterStr("SUBITEM")));//增加业务控制过滤条件
            }
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 组装_拆卸子件-质检状态库存数据
        /// </summary>
        private void GetSubQcDataSql(List<SqlObject> lstSql)
        {
            // Builds the sub-item counterpart of the product quality-inspection statement, with
            // the same row layout and order key.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertQcSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(QCSelListFieldSql());
            strSql.AppendLine(String.Format(" ,{0} AS FDATE, ", FFullDate));
            strSql.AppendLine(" -200 AS FORDERBY, ");
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            strSql.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            //批号属性字段
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            // Here disassembly adds and assembly subtracts. For example, a disassembly releasing 5
            // and an assembly using 2 net to 3.
            strSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN TSE.FBASEQTY ELSE (0-TSE.FBASEQTY) END) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(CASE WHEN UPPER(TS.FAFFAIRTYPE)='DASSEMBLY' THEN TSE.FSECQTY ELSE (0-TSE.FSECQTY) END) AS FSECQCQTY ");
            strSql.AppendLine(" FROM T_STK_ASSEMBLY TS ");
            strSql.AppendLine(" INNER JOIN T_STK_ASSEMBLYPRODUCT TSEH ON TSEH.FID=TS.FID ");
            // With the inner joins, only sub-items whose parent product entry, material and stock
            // rows all exist are summed.
            strSql.AppendLine(" INNER JOIN T_STK_ASSEMBLYSUBITEM TSE ON TSE.FENTRYID=TSEH.FENTRYID");
            strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FMATERIALID=TM.FMATERIALID ");
            strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FSTOCKID=TBS.FSTOCKID ");
            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(String.Format(" AND ({0}) ", comFilter.Replace(FFullOwnerType, FSubOwnerType).Replace(FFullOwnerId, FSubOwnerId)));
            // This GROUP BY is written out rather than taken from GetGroupbyQcSql because it must
            // name the sub-item columns. It has to stay in step with the non-aggregated select
            // columns.
            strSql.AppendLine(" GROUP BY TS.FSTOCKORGID,TSE.FOWNERTYPEID,TSE.FOWNERID,TSE.FMATERIALID,ISNULL(TSE.FAUXPROPID,0), ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' '),ISNULL(TSE.FMTONO,' '),TSE.FSTOCKID,ISNULL(TSE.FSTOCKLOCID,0),TSE.FSTOCKSTATUSID ");
            strSql.AppendLine(",TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID,0),");
            // The date expression closes the GROUP BY, which is why the previous line ends with a
            // comma.
            strSql.AppendLine(FFullDate);
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }
        #endregion

        #region 业务控制过滤功能支持
        /// <summary>
        /// 获取特殊业务控制功能-分录过滤条件
        /// </summary>
        /// <param name="sType">类型(PRODUCT--产品,SUBITEM--子件)</param>
        /// <returns>过滤条件</returns>
        private string GetSpecialControlFilterStr(string sType)
        {
            // An empty result adds nothing when it is appended to the WHERE clause.
            string sFilterSql = "";
            // Other report types return the empty string here, whatever sType is.
            if (ReportType != StockRptCommon.RptType.StockBillList)
            {//库存现存量与库存台账不过滤
                return sFilterSql;
            }

            if (sType.Equals("PRODUCT"))
            {//产品
                // A null extControlFlag or a missing key leaves the result empty, so no filter is
                // added.
                if (extControlFlag != null && extControlFlag.ContainsKey("AssemblyProductFilter"))
                {//特殊控制过滤条件
                    // The stored value is converted to a string, wrapped as AND (...) and placed
                    // into the SQL text as-is, so it must be a valid condition over the query's
                    // aliases.
                    sFilterSql = string.Format(" AND ({0})", Convert.ToString(extControlFlag["AssemblyProductFilter"]));
                }
            }
            else if (sType.Equals("SUBITEM"))
            {//子件
                // Same rule as the product branch, but using the key for the sub-item filter.
                if (extControlFlag != null && extControlFlag.ContainsKey("AssemblySubitemFilter"))
                {//特殊控制过滤条件
                    sFilterSql = string.Format(" AND ({0})", Convert.ToString(extControlFlag["AssemblySubitemFilter"]));
                }
            }
            // An sType other than "PRODUCT" or "SUBITEM" also returns the empty string.
            return sFilterSql;
        }
        #endregion
    }
}
