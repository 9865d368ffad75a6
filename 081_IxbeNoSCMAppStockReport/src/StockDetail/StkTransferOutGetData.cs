/*
 * Builds the SQL that feeds the stock detail report with rows from the 分步式调出单
 * (T_STK_STKTRANSFEROUT and its entry tables). InitialFullField must run first, because it points
 * the owner columns at the entry table and prepares the receiving-side select list that the
 * FVESTONWAY='B' queries read. GetFullSql then appends up to six INSERT…SELECT statements to the
 * caller's list in a fixed order: plain movement rows, plain opening rows, then movement and
 * opening rows for FVESTONWAY='A' bills, then the same pair for FVESTONWAY='B' bills. Movement
 * statements use qzDateFilter and keep one row per entry line, while opening statements use
 * qcDateFilter, carry FORDERBY -200 and sum quantities grouped by stock dimensions. All six share
 * comFilter and bnoInnerTrans from the base class, and the B statements rewrite comFilter onto
 * receiving-side columns by text replacement.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Web.List;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Log;



namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    /// <summary>
    /// 分步式调出单业务对象(目前后续追加原有的SQL数据)
    /// </summary>
    public class StkTransferOutGetData : AbstractStockDetailGetData
    {
        #region 服务端接口
        /// <summary>
        /// 初始化供应链明细账常用栏位,确定取数逻辑
        /// </summary>
        public override void InitialFullField()
        {
            // The base runs first, then the owner columns are overridden, so every later use of
            // FFullOwnerType and FFullOwnerId (GROUP BY lists and the comFilter replacements)
            // refers to TSE.FOWNERTYPEID and TSE.FOWNERID.
            base.InitialFullField();
            FFullOwnerType = "TSE.FOWNERTYPEID";
            FFullOwnerId = "TSE.FOWNERID";
            FEntryTable = "T_STK_STKTRANSFEROUTENTRY";
            // With the field initialisers this yields " TS.FSTOCKINORGID AS FSTOCKORGID,
            // TSE.FOWNERTYPEINID AS FOWNERTYPEID, TSE.FOWNERINID AS FOWNERID ". Only the two B
            // statements read it; before this line runs it is empty, and their SELECT would begin
            // with a comma.
            selListFieldInSql = string.Format(" {0} AS FSTOCKORGID, {1} AS FOWNERTYPEID, {2} AS FOWNERID ",
                                                FInStockOrgId, FInOwnerType, FInOwnerId);
        }
        /// <summary>
        /// 取数插入SQL
        /// </summary>
        /// <param name="lstSql"></param>
        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // Each statement is added only when its own gate holds, so the list gains between zero
            // and six entries. The opening statements depend on IncludeQcData alone: with
            // IncludeTansOutData false and IncludeQcData true, GetQcDataSql is still added.
            if (GetIncludeTansDataFlag())
            {
                GetDataSql(lstSql);
            }

            if (IncludeQcData)
            {
                GetQcDataSql(lstSql);
            }

            // The same vest flag gates both the A and the B movement statements, so they are
            // always included or left out together.
            if (GetIncludeVestWayDataFlag())
            {
                GetVASubDateSql(lstSql);
            }

            if (IncludeQcData)
            {
                GetVASubQcDataSql(lstSql);
            }

            if (GetIncludeVestWayDataFlag())
            {
                GetVBSubDateSql(lstSql);
            }

            if (IncludeQcData)
            {
                GetVBSubQcDataSql(lstSql);
            }
        }

        /// <summary>
        /// 用于控制是否包含分布式调出单的数据
        /// </summary>
        /// <returns>默认包含</returns>
        protected bool GetIncludeTansDataFlag()
        {
            // Starts as true; only a StockBillList report can switch the data off, and only
            // through an extControlFlag entry "IncludeTansOutData" that converts to false. A null
            // dictionary, a missing key or any other report type keeps the data.
            bool bgdata = true;

            if (this.ReportType != StockRptCommon.RptType.StockBillList)
            {
                return bgdata;
            }

            // Convert.ToBoolean turns a null value into false, which also excludes the data, and
            // throws FormatException for a string other than "true" or "false". Example:
            // {"IncludeTansOutData": "False"} on a StockBillList report returns false.
            if (this.extControlFlag != null && this.extControlFlag.ContainsKey("IncludeTansOutData") && !Convert.ToBoolean(this.extControlFlag["IncludeTansOutData"]))
            {
                bgdata = false;
            }

            return bgdata;
        }

        /// <summary>
        /// 用于控制是否包含分布式调出单相关的对账分类的数据
        /// </summary>
        /// <returns>默认包含</returns>
        protected bool GetIncludeVestWayDataFlag()
        {
            // Same rule as GetIncludeTansDataFlag, read from the key "IncludeTansOutVestData"; it
            // decides both the A and B movement statements.
            bool bgdata = true;

            if (this.ReportType != StockRptCommon.RptType.StockBillList)
            {
                return bgdata;
            }

            if (this.extControlFlag != null && this.extControlFlag.ContainsKey("IncludeTansOutVestData") && !Convert.ToBoolean(this.extControlFlag["IncludeTansOutVestData"]))
            {
                bgdata = false;
            }

            return bgdata;
        }
        #endregion

        /// <summary>
        /// 基础数据
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetDataSql(List<SqlObject> lstSql)
        {
            // One row per entry line, seen from the sending side: source stock, source location,
            // source status, source lot.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(SelListFieldSql());

            strSql.AppendLine(" ,0 AS FORDERBY, ");
            // FTRANSFERDIRECT decides the side: 'GENERAL' gives 'O', and every other value,
            // 'RETURN' included, gives 'I'. UPPER makes the comparison case-insensitive.
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN 'O' ");
            strSql.AppendLine(" ELSE 'I' END AS FSTOCKIO, ");

            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            // Only 'RETURN' lines flip the sign of the amount; any other direction keeps FAMOUNT
            // as stored, with null read as 0.
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-ISNULL(TSE.FAMOUNT,0) ELSE ISNULL(TSE.FAMOUNT,0) END AS FIOAMOUNT, ");
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            // Stock, location and status come from the source columns, so these rows land on the
            // sending warehouse.
            strSql.AppendLine(" TSE.FSRCSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" 0 AS FDEPARTMENTID, ");
            strSql.AppendLine(" ISNULL(TSE.FSRCSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID,");
            // FFORMID is a constant, and FBILLNAME is the localized bill name loaded by resource
            // key.
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_TRANSFEROUT"));
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("分步式调出单", "004021030005500", SubSystemType.SCM)));
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");
            // Example with FBASEQTY 5: 'RETURN' gives FBASEINQTY -5 and FBASEOUTQTY 0, 'GENERAL'
            // gives FBASEINQTY 0 and FBASEOUTQTY 5. Any other direction sets both to 0 while
            // FSTOCKIO stays 'I'. The secondary quantities follow the same rule.
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN (0-TSE.FBASEQTY) ELSE 0 END AS FBASEINQTY, ");
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN (0-TSE.FSECQTY)  ELSE 0 END AS FSECINQTY, ");
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FBASEQTY ELSE 0 END AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FSECQTY  ELSE 0 END AS FSECOUTQTY ");

            strSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            strSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");

            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            // This statement reads FSTOCKOUTFLAG; the A and B statements read FSTOCKINFLAG
            // instead.
            strSql.AppendLine(",TSE.FSTOCKOUTFLAG AS FSTOCKFLAG ");
            // Adds six unit and quantity columns. The A and B movement statements add matching
            // columns under the same flag, so all three movement statements keep the same column
            // count after the shared GetInsertSql prefix.
            if (this.ReadBillUnitAndQty)
            {
                // FQTY and the auxiliary unit quantity follow the same RETURN/GENERAL split as the
                // base quantities below.
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSET.FEXTAUXUNITID AS FAUXUNITID, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN 0-TSE.FQTY ELSE 0 END AS FINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='RETURN' THEN (0-TSET.FEXTAUXUNITQTY) ELSE 0 END AS FAUXINQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSE.FQTY ELSE 0 END AS FOUTQTY, ");
                strSql.AppendLine(" CASE WHEN UPPER(TS.FTRANSFERDIRECT)='GENERAL' THEN TSET.FEXTAUXUNITQTY ELSE 0 END AS FAUXOUTQTY ");
            }

            strSql.AppendLine(" FROM T_STK_STKTRANSFEROUT TS ");
            // These are inner joins, so an entry with no matching row in the _R or _T table
            // produces no row here. TSR supplies the source bill columns and TSET the auxiliary
            // unit columns.
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUTENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUTENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            strSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFEROUTENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");

            LinkMaterialTable(strSql);

            // The movement statements LEFT JOIN the stock table, while the opening statements
            // INNER JOIN it, which also drops entries whose source stock has no T_BD_STOCK row.
            if (this.FilterIncludeStock())
            {
                strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FSRCSTOCKID=TBS.FSTOCKID ");
            }

            strSql.AppendLine(" WHERE ");
            // WHERE is written bare and the next line starts with AND, so qzDateFilter must be a
            // complete condition on its own.
            strSql.AppendLine(qzDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // Lines on bills with FISGENFORIOS '1' are left out of every statement in this class.
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') ");
            // When bnoInnerTrans is set, bills with FTransferBizType 'InnerOrgTransfer' are
            // excluded; the other five statements apply the same test.
            if (bnoInnerTrans)
            {
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }

            // The extra TansOutFilter condition is applied here only; the other five statements
            // never receive it.
            if (this.ReportType == StockRptCommon.RptType.StockBillList)
            {
                strSql.AppendLine(string.Format(" {0} ", GetSpecialControlFilterStr()));
            }

            // The parameter list is always empty; every value is inlined in the SQL text.
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 期初数据
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            // Opening rows from the sending side, one per group of stock dimensions rather than
            // per line.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertQcSql());
            strSql.AppendLine(" SELECT ");

            strSql.AppendLine(QCSelListFieldSql());
            strSql.AppendLine(string.Format(", {0} AS FDATE, ", FFullDate));

            // Opening rows carry FORDERBY -200, while movement rows carry 0.
            strSql.AppendLine(" -200 AS FORDERBY, ");
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");

            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" TSE.FSRCSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" ISNULL(TSE.FSRCSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FSRCSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID,");

            // Every line counts as negative, whatever its FTRANSFERDIRECT. Example: two lines of 5
            // and 3 in the same group give FBASEQCQTY -8.
            strSql.AppendLine(" SUM(0-TSE.FBASEQTY) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(0-TSE.FSECQTY)  AS FSECQCQTY ");

            // Only the header and entry tables are joined here, since no _R or _T column is
            // selected.
            strSql.AppendLine(" FROM T_STK_STKTRANSFEROUTENTRY TSE ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUT TS ON TSE.FID=TS.FID ");

            LinkMaterialTable(strSql);

            if (this.FilterIncludeStock())
            {
                strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FSRCSTOCKID=TBS.FSTOCKID ");
            }

            strSql.AppendLine(" WHERE ");
            // Uses the opening-period filter qcDateFilter instead of qzDateFilter.
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') ");
            if (bnoInnerTrans)
            {
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }

            // The GROUP BY must repeat every non-aggregated SELECT expression exactly. The stock
            // org is written literally as TS.FSTOCKORGID, and FFullDate is grouped as well, so
            // opening sums are split per date value. Any dimension added to the SELECT needs a
            // matching entry here.
            strSql.AppendLine(string.Format(" GROUP BY TS.FSTOCKORGID,{0},{1},TSE.FMATERIALID,ISNULL(TSE.FAUXPROPID,0), ",
                                            FFullOwnerType, FFullOwnerId));
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FSRCSTOCKID,ISNULL(TSE.FSRCSTOCKLOCID,0),TSE.FSRCSTOCKSTATUSID " );
            strSql.AppendLine(" ,TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID,");
            strSql.AppendLine(FFullDate);

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 一步入库-日期查询
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetVASubDateSql(List<SqlObject> lstSql)
        {
            // Only FVESTONWAY='A' bills. Every line gives an inbound positive row on the source
            // stock and location, but with the destination stock status. Example: a 'GENERAL' line
            // of 5 gives an out row of 5 with FSRCSTOCKSTATUSID in GetDataSql, and here an in row
            // of 5 with FDESTSTOCKSTATUSID on the same FSRCSTOCKID.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(SelListFieldSql());

            strSql.AppendLine(" ,0 AS FORDERBY, ");
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");

            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            // The amount keeps its stored sign here; unlike GetDataSql, FTRANSFERDIRECT is not
            // consulted.
            strSql.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" TSE.FSRCSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" 0 AS FDEPARTMENTID, ");
            strSql.AppendLine(" ISNULL(TSE.FSRCSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID,");
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_TRANSFEROUT"));
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("分步式调出单", "004021030005500", SubSystemType.SCM)));
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");

            // Direction is not checked: a 'RETURN' line of 5 gives FBASEINQTY +5 here against -5
            // from GetDataSql.
            strSql.AppendLine(" TSE.FBASEQTY AS FBASEINQTY, ");
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            strSql.AppendLine(" TSE.FSECQTY AS FSECINQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" 0 AS FSECOUTQTY ");

            strSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            strSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");

            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            strSql.AppendLine(",TSE.FSTOCKINFLAG AS FSTOCKFLAG ");
            if (this.ReadBillUnitAndQty)
            {
                // All bill quantities go to the inbound columns and the outbound columns are 0,
                // matching the base quantities of this statement.
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSET.FEXTAUXUNITID AS FAUXUNITID,TSE.FQTY AS FINQTY,TSET.FEXTAUXUNITQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }

            strSql.AppendLine(" FROM T_STK_STKTRANSFEROUT TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUTENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUTENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            strSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFEROUTENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");

            LinkMaterialTable(strSql);

            if (this.FilterIncludeStock())
            {
                strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FSRCSTOCKID=TBS.FSTOCKID ");
            }

            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qzDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            // Limited to FVESTONWAY 'A' bills. The TansOutFilter condition is not appended here.
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') AND TS.FVESTONWAY='A' ");
            if (bnoInnerTrans)
            {
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 一步入库-期初
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetVASubQcDataSql(List<SqlObject> lstSql)
        {
            // Opening counterpart of GetVASubDateSql. For an A bill line of 5, GetQcDataSql
            // contributes -5 under the source status, and this statement contributes +5 under the
            // destination status on the same source stock.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertQcSql());
            strSql.AppendLine(" SELECT ");

            strSql.AppendLine(QCSelListFieldSql());
            strSql.AppendLine(string.Format(", {0} AS FDATE, ", FFullDate));

            strSql.AppendLine(" -200 AS FORDERBY, ");
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");

            strSql.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" ISNULL(TSE.FMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" TSE.FSRCSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" ISNULL(TSE.FSRCSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            strSql.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID,");

            // Positive sums, in contrast with the negated sums of GetQcDataSql.
            strSql.AppendLine(" SUM(TSE.FBASEQTY) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(TSE.FSECQTY) AS FSECQCQTY ");

            strSql.AppendLine(" FROM T_STK_STKTRANSFEROUT TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUTENTRY TSE ON TSE.FID=TS.FID ");

            LinkMaterialTable(strSql);

            if (this.FilterIncludeStock())
            {
                strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FSRCSTOCKID=TBS.FSTOCKID ");
            }

            strSql.AppendLine(" WHERE ");
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter));
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') AND TS.FVESTONWAY='A' ");
            if (bnoInnerTrans)
            {
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }

            // Groups by FFullStockOrgId, whereas GetQcDataSql writes TS.FSTOCKORGID. The status
            // column grouped is FDESTSTOCKSTATUSID, matching the SELECT.
            strSql.AppendLine(string.Format(" GROUP BY {0},{1},{2},TSE.FMATERIALID,ISNULL(TSE.FAUXPROPID,0), ",
                                            FFullStockOrgId, FFullOwnerType, FFullOwnerId));
            strSql.AppendLine(" ISNULL(TSE.FLOT_TEXT,' '),ISNULL(TSE.FMTONO, ' '),TSE.FSRCSTOCKID,ISNULL(TSE.FSRCSTOCKLOCID,0),TSE.FDESTSTOCKSTATUSID ");
            strSql.AppendLine(" ,TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,TSE.FBOMID,");
            strSql.AppendLine(FFullDate);
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Receiving-side column expressions. They feed selListFieldInSql and serve as replacement
        /// text when the B statements rewrite comFilter and qzDateFilter.
        /// </summary>
        private string FInOwnerId = "TSE.FOWNERINID";
        private string FInOwnerType = "TSE.FOWNERTYPEINID";
        private string FInStockOrgId = "TS.FSTOCKINORGID";
        /// <summary>
        /// Empty until InitialFullField fills it.
        /// </summary>
        private string selListFieldInSql = "";

        /// <summary>
        /// 二步出库-日期查询
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetVBSubDateSql(List<SqlObject> lstSql)
        {
            // Only FVESTONWAY='B' bills. Every line gives an inbound positive row on the receiving
            // side, with destination stock, location, status, lot, MTO number, material, keeper,
            // dates and BOM, under the receiving org and owner.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertSql());
            strSql.AppendLine(" SELECT ");
            strSql.AppendLine(selListFieldInSql);
            // selListFieldInSql supplies only org and owner columns, so the entry table name and
            // entry id are added explicitly here.
            strSql.AppendLine(",'T_STK_STKTRANSFEROUTENTRY' AS FENTRYTABLE,TSE.FENTRYID AS FBILLENTRYID ");

            strSql.AppendLine(" ,0 AS FORDERBY, ");
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");

            strSql.AppendLine(" ISNULL(TSE.FPRICE,0) AS FIOPRICE, ");
            strSql.AppendLine(" ISNULL(TSE.FAMOUNT,0) AS FIOAMOUNT, ");
            // The material is FDESTMATERIALID, while FAUXPROPID is still read from the same
            // sending-side column as in the other statements.
            strSql.AppendLine(" TSE.FDESTMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" TS.FBASECURRID AS FCURRID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(string.Format(" {0} AS FDATE, ", FFullDate));
            strSql.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            strSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" TSE.FDESTSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" 0 AS FDEPARTMENTID, ");
            strSql.AppendLine(" ISNULL(TSE.FDESTSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            // Keeper, dates and BOM come from the receiving columns and are aliased to the shared
            // names. FDESTBOMID is wrapped in ISNULL, unlike FBOMID elsewhere.
            strSql.AppendLine(" TSE.FKEEPERTYPEINID AS FKEEPERTYPEID,TSE.FKEEPERINID AS FKEEPERID,TSE.FDESTPRODUCEDATE AS FPRODUCEDATE,TSE.FDESTEXPIRYDATE AS FEXPIRYDATE,ISNULL(TSE.FDESTBOMID,0) AS FBOMID,");
            strSql.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_TRANSFEROUT"));
            strSql.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("分步式调出单", "004021030005500", SubSystemType.SCM)));
            strSql.AppendLine(" TS.FID AS FBILLID, ");
            strSql.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            strSql.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            strSql.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            strSql.AppendLine(" ISNULL(TSE.FDESTMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" 0 AS FBASEQCQTY, ");
            strSql.AppendLine(" 0 AS FBASEQCPRICE, ");
            strSql.AppendLine(" 0 AS FSECQCQTY, ");

            strSql.AppendLine(" TSE.FBASEQTY AS FBASEINQTY, ");
            strSql.AppendLine(" 0 AS FBASEINPRICE, ");
            strSql.AppendLine(" TSE.FSECQTY AS FSECINQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTQTY, ");
            strSql.AppendLine(" 0 AS FBASEOUTPRICE, ");
            strSql.AppendLine(" 0 AS FSECOUTQTY ");

            strSql.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            strSql.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            strSql.AppendLine(" ,ISNULL(TSR.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSR.FSRCBILLNO,' ') AS FSRCBILLNO ");
            strSql.AppendLine(" ,0 AS FCUSTID,0 AS FSUPPLIERID ");

            strSql.AppendLine(",ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            strSql.AppendLine(",TSE.FSTOCKINFLAG AS FSTOCKFLAG ");
            if (this.ReadBillUnitAndQty)
            {
                strSql.AppendLine(" ,TSE.FUNITID AS FUNITID,TSET.FEXTAUXUNITID AS FAUXUNITID,TSE.FQTY AS FINQTY,TSET.FEXTAUXUNITQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }

            strSql.AppendLine(" FROM T_STK_STKTRANSFEROUT TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUTENTRY TSE ON TSE.FID=TS.FID ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUTENTRY_R TSR ON TSR.FENTRYID=TSE.FENTRYID ");
            strSql.AppendLine(" INNER JOIN  T_STK_STKTRANSFEROUTENTRY_T TSET ON TSET.FENTRYID=TSE.FENTRYID ");

            // Instead of LinkMaterialTable, the material table is joined on FDESTMATERIALID so
            // that material conditions in comFilter apply to the destination material.
            if (this.FilterIncludeMaterial())
            {
                strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FDESTMATERIALID=TM.FMATERIALID ");
            }

            if (this.FilterIncludeStock())
            {
                // The stock join uses FDESTSTOCKID so that warehouse conditions apply to the
                // receiving warehouse.
                strSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TSE.FDESTSTOCKID=TBS.FSTOCKID ");
            }

            strSql.AppendLine(" WHERE ");
            // Every occurrence of the FFullStockOrgId text in qzDateFilter becomes
            // TS.FSTOCKINORGID, so the date and org condition is tested against the receiving org.
            strSql.AppendLine(qzDateFilter.Replace(FFullStockOrgId, FInStockOrgId));
            // Plain text replacement, so each occurrence is swapped wherever it appears in the
            // filter. Example: "TSE.FOWNERID IN (100)" becomes "TSE.FOWNERINID IN (100)", and
            // "TSE.FOWNERTYPEID" becomes "TSE.FOWNERTYPEINID". The lot expression held in FLotNo
            // becomes TSE.FDESTLOT_TEXT.
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter.Replace(FFullStockOrgId, FInStockOrgId).Replace(FFullOwnerType, FInOwnerType).Replace(FFullOwnerId, FInOwnerId).Replace(FLotNo, FDestLOT_TEXT)));
            // Limited to FVESTONWAY 'B' bills. The TansOutFilter condition is not appended here
            // either.
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') AND TS.FVESTONWAY='B' ");
            if (bnoInnerTrans)
            {
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }

            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// Replacement text for FLotNo in the B statements, so lot conditions are tested against
        /// the destination lot.
        /// </summary>
        private string FDestLOT_TEXT = "TSE.FDESTLOT_TEXT";
        /// <summary>
        /// 二步出库-期初
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetVBSubQcDataSql(List<SqlObject> lstSql)
        {
            // Opening counterpart of GetVBSubDateSql, grouped on receiving-side columns.
            StringBuilder strSql = new StringBuilder();
            strSql.AppendLine(GetInsertQcSql());
            strSql.AppendLine(" SELECT ");

            strSql.AppendLine(selListFieldInSql);
            strSql.AppendLine(string.Format(", {0} AS FDATE, ", FFullDate));

            strSql.AppendLine(" -200 AS FORDERBY, ");
            strSql.AppendLine(" 'I' AS FSTOCKIO, ");

            strSql.AppendLine(" TSE.FDESTMATERIALID AS FMATERIALID, ");
            strSql.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            strSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' ') AS FLOTNO, ");
            strSql.AppendLine(" ISNULL(TSE.FDESTMTONO, ' ') AS FMTONO, ");
            strSql.AppendLine(" TSE.FDESTSTOCKID AS FSTOCKID, ");
            strSql.AppendLine(" ISNULL(TSE.FDESTSTOCKLOCID,0) AS FSTOCKLOCID, ");
            strSql.AppendLine(" TSE.FDESTSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            strSql.AppendLine(" TSE.FKEEPERTYPEINID AS FKEEPERTYPEID,TSE.FKEEPERINID AS FKEEPERID,TSE.FDESTPRODUCEDATE AS FPRODUCEDATE,TSE.FDESTEXPIRYDATE AS FEXPIRYDATE,ISNULL(TSE.FDESTBOMID,0) AS FBOMID,");

            // Positive sums: each B bill line adds its quantity to the receiving-side opening
            // balance.
            strSql.AppendLine(" SUM(TSE.FBASEQTY) AS FBASEQCQTY, ");
            strSql.AppendLine(" SUM(TSE.FSECQTY) AS FSECQCQTY ");

            strSql.AppendLine(" FROM T_STK_STKTRANSFEROUT TS ");
            strSql.AppendLine(" INNER JOIN T_STK_STKTRANSFEROUTENTRY TSE ON TSE.FID=TS.FID ");

            // Same destination material and stock joins as GetVBSubDateSql, except that the stock
            // join here is inner.
            if (this.FilterIncludeMaterial())
            {
                strSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FDESTMATERIALID=TM.FMATERIALID ");
            }

            if (this.FilterIncludeStock())
            {
                strSql.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FDESTSTOCKID=TBS.FSTOCKID ");
            }

            strSql.AppendLine(" WHERE ");
            // qcDateFilter is used as is; only comFilter is rewritten, whereas GetVBSubDateSql
            // also rewrites its date filter.
            strSql.AppendLine(qcDateFilter);
            strSql.AppendLine(string.Format(" AND ({0}) ", comFilter.Replace(FFullStockOrgId, FInStockOrgId).Replace(FFullOwnerType, FInOwnerType).Replace(FFullOwnerId, FInOwnerId).Replace(FLotNo, FDestLOT_TEXT)));
            strSql.AppendLine(" AND (TS.FISGENFORIOS<>'1') AND TS.FVESTONWAY='B' ");
            if (bnoInnerTrans)
            {
                strSql.AppendLine(" AND TS.FTransferBizType <> 'InnerOrgTransfer' ");
            }

            // Grouped by the receiving org, owner and destination dimensions, mirroring the SELECT
            // expressions. ISNULL(TSE.FDESTBOMID,0) is repeated so the grouped expression matches
            // the selected one.
            strSql.AppendLine(string.Format(" GROUP BY {0},{1},{2},TSE.FDESTMATERIALID,ISNULL(TSE.FAUXPROPID,0), ",
                                            FInStockOrgId, FInOwnerType, FInOwnerId));
            strSql.AppendLine(" ISNULL(TSE.FDESTLOT_TEXT,' '),ISNULL(TSE.FDESTMTONO, ' '),TSE.FDESTSTOCKID,ISNULL(TSE.FDESTSTOCKLOCID,0),TSE.FDESTSTOCKSTATUSID ");
            strSql.AppendLine(" ,TSE.FKEEPERTYPEINID,TSE.FKEEPERINID,TSE.FDESTPRODUCEDATE,TSE.FDESTEXPIRYDATE,ISNULL(TSE.FDESTBOMID,0),");
            strSql.AppendLine(FFullDate);
            lstSql.Add(new SqlObject(strSql.ToString(), new List<SqlParam>()));
        }

        #region 私有方法
        /// <summary>
        /// 其他特别动态过滤条件
        /// </summary>
        /// <returns></returns>
        private string GetSpecialControlFilterStr()
        {
            // Returns an empty string unless the report is a StockBillList and extControlFlag
            // holds "TansOutFilter". GetDataSql already checks the report type before calling, so
            // the check here repeats it.
            string strFilter = "";

            if (this.ReportType != StockRptCommon.RptType.StockBillList)
            {
                return strFilter;
            }

            if (this.extControlFlag != null && this.extControlFlag.ContainsKey("TansOutFilter"))
            {
                // The value is placed into the SQL text as given, wrapped in " AND (...)".
                // Example: "TSE.FQTY>0" becomes " AND (TSE.FQTY>0)", appended after the other
                // WHERE conditions of GetDataSql.
                strFilter = string.Format(" AND ({0})", Convert.ToString(this.extControlFlag["TansOutFilter"]));
            }

            return strFilter;
        }
        #endregion
    }
}
