/*
 * Builds the SQL statements that feed a stock detail report from purchase inbound bills
 * (T_STK_INSTOCK with its entry and finance tables). GetFullSql first picks the amount column used
 * for VMI purchases, then adds up to four insert-select statements to the caller's list: the
 * inbound rows, optionally aggregated inspection rows, rows read from the receive-side entry
 * columns, and optionally their inspection rows with negated quantities. The receive-side builders
 * reuse the shared filter and group-by text by string-replacing inbound column names with
 * receive-side ones. vmiInstockAmount is the only state set here, and it must be filled before any
 * statement that formats it into SQL is built.
 */
namespace IxbeNo.SCM.App.Stock.Report.StockDetail
{
    using Kingdee.BOS;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;
    using System;
    using System.Collections.Generic;
    using System.Text;

    public class StkInStockGetData : AbstractStockDetailGetData
    {
        /// <summary>
        /// Codes for the VMI amount source that GetVmiInstockPriceSource compares against: "1" maps
        /// to the cost amount column, "2" to the amount column, "3" to the all-in amount column.
        /// </summary>
        public const string VMIAMOUNTSOURCE_COST = "1";
        public const string VMIAMOUNTSOURCE_AMOUNT = "2";
        public const string VMIAMOUNTSOURCE_ALLAMOUNT = "3";
        /// <summary>
        /// Holds a column name of T_STK_INSTOCKENTRY_F, formatted straight into the price and
        /// amount expressions; it stays empty until GetVmiInstockPriceSource runs.
        /// </summary>
        protected string vmiInstockAmount = "";/*VMI入库单价金额计算公式*/

        /// <summary>
        /// 基础初始化
        /// </summary>
        public override void InitialFullField()
        {
            base.InitialFullField();
            // The entry table name is written out as the literal FENTRYTABLE column of the
            // receive-side rows.
            this.FEntryTable = "T_STK_INSTOCKENTRY";
        }

        public override void GetFullSql(List<SqlObject> lstSql)
        {
            // Must run before the first AppendFormat below, because those expressions embed
            // vmiInstockAmount; with the initial empty value the VMI branch would contain
            // ISNULL(,0.0), which is not valid SQL.
            GetVmiInstockPriceSource();/*设置VMI入库单价来源*/
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            #region 获取入库单数据
            // Every statement here is the insert prefix from GetInsertSql followed by a SELECT, so
            // each added SqlObject writes its rows rather than returning them.
            sb.AppendLine(GetInsertSql());
            sb.AppendLine(" SELECT ");
            // The leading columns come from SelListFieldSql; everything appended after it starts
            // with a comma and is matched to the insert prefix by position.
            sb.AppendLine(SelListFieldSql());
            // The value 0 places inbound rows after the inspection rows, which use -200.
            sb.AppendLine(" ,0 AS FORDERBY, ");//入库单为0
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            // VMI purchases (business type VMICG) derive a unit price from the chosen amount
            // column divided by the base quantity, e.g. amount 150 over 30 units gives 5, and a
            // zero quantity yields 0 instead of dividing; other bills use the cost price times the
            // exchange rate, with a missing rate treated as 1.
            sb.AppendLine().AppendFormat(" CASE WHEN TS.FBUSINESSTYPE = 'VMICG' THEN (CASE WHEN TSE.FBASEUNITQTY = 0 THEN 0 ELSE ISNULL({0},0.0)/TSE.FBASEUNITQTY END) ELSE ISNULL(TSEF.FCOSTPRICE,0)*ISNULL(TSF.FEXCHANGERATE,1) END AS FIOPRICE, ", this.vmiInstockAmount);
            // The amount follows the same split: the VMI column chosen in
            // GetVmiInstockPriceSource, otherwise the local-currency cost amount, with NULL read
            // as 0.
            sb.AppendLine().AppendFormat(" CASE WHEN TS.FBUSINESSTYPE = 'VMICG' THEN ISNULL(TSEF.{0},0) ELSE ISNULL(TSEF.FCOSTAMOUNT_LC,0) END AS FIOAMOUNT, ", this.vmiInstockAmount);
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" TSF.FLOCALCURRID AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" TS.FPURCHASEDEPTID AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            // The BOM expression has no alias, so it lines up with its target column only by
            // position.
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID, 0),");
            sb.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_InStock"));
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("采购入库单", "004021030009586", Kingdee.BOS.Resource.SubSystemType.SCM)));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            // On an inbound row only the IN quantity columns carry values; inspection and OUT
            // quantities and all the price columns are fixed at 0.
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            sb.AppendLine(" TSE.FBASEUNITQTY AS FBASEINQTY, ");//基本单位入库数量 
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" TSE.FAUXUNITQTY AS FSECINQTY, ");//辅助单位入库数量 
            sb.AppendLine(" 0 AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" 0 AS FSECOUTQTY ");
            sb.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sb.AppendLine(" ,0 AS FCUSTID,ISNULL(TS.FSUPPLIERID,0) AS FSUPPLIERID ");
            sb.AppendLine(" ,ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(" ,TSE.FSTOCKFLAG AS FSTOCKFLAG "); //是否可用状态
            // The bill unit columns are added only under this flag; the receive-side builder adds
            // the same six columns under the same flag, but puts the real quantity into FOUTQTY
            // instead of FINQTY.
            if (ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,TSE.FREALQTY AS FINQTY,TSE.FEXTAUXUNITQTY AS FAUXINQTY,0 AS FOUTQTY, 0 AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_STK_INSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            // This call resolves to the override in this class, which creates the TMB alias that
            // the FISINVENTORY condition below depends on.
            LinkMaterialTable(sb); //用统一公用的方法连接物料表和物料BIll
            LinkStockTable(sb); //用统一公用的方法连接仓库表
            sb.AppendLine(" WHERE ");
            // The date filter opens the WHERE clause, so every later condition is appended with a
            // leading AND.
            sb.AppendLine(qzDateFilter);//日期过滤             
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter)); //公共过滤
            // Only bills whose finance record has FISGENFORIOS '0' and only materials whose base
            // record has FISINVENTORY '1' are kept.
            sb.AppendLine(" AND (TSF.FISGENFORIOS = '0') AND TMB.FISINVENTORY = '1' ");
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            #endregion

            #region 获取入库单的检验库存数据
            if (IncludeQcData)
            {
                GetQcDataSql(lstSql);  //获取入库单的检验库存数据
            }
            #endregion

            #region 获取入库单的实收库存数据
            // The receive-side rows are added on every call, while both inspection statements
            // depend on IncludeQcData.
            GetReceiveDataSql(lstSql);
            #endregion

            #region 获取入库单的实收检验库存数据
            if (IncludeQcData)
            {
                GetReceiveQcDataSql(lstSql);
            }
            #endregion
        }

        /// <summary>
        /// Adds one grouped row per key of GetGroupbyQcSql with summed base and secondary
        /// quantities as inspection stock; it filters on qcDateFilter instead of qzDateFilter and
        /// needs no TSEF join because it reads no price or amount.
        /// </summary>
        private void GetQcDataSql(List<SqlObject> lstSql)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            #region 获取入库单数据
            sb.AppendLine(GetInsertQcSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(QCSelListFieldSql());
            // FDATE starts with a comma because it follows the inspection select list; its column
            // order differs from the inbound statement and has to match the prefix from
            // GetInsertQcSql.
            sb.AppendLine(string.Format(" ,{0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" -200 AS FORDERBY, ");//采购入库单(检)的排序序号
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" ISNULL(TSE.FAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(" ISNULL(TSE.FLOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" ISNULL(TSE.FMTONO,' ') AS FMTONO, ");
            sb.AppendLine(" TSE.FSTOCKID AS FSTOCKID, ");
            sb.AppendLine(" ISNULL(TSE.FSTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FSTOCKSTATUSID AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID, 0),");
            sb.AppendLine(" SUM(TSE.FBASEUNITQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" SUM(TSE.FAUXUNITQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_STK_INSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            LinkMaterialTable(sb); //用统一公用的方法连接物料表和物料BIll
            LinkStockTable(sb); //用统一公用的方法连接仓库表
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qcDateFilter);//日期过滤             
            sb.AppendLine(string.Format(" AND ({0}) ", comFilter)); //公共过滤
            sb.AppendLine(" AND (TSF.FISGENFORIOS = '0') AND TMB.FISINVENTORY = '1' ");
            sb.AppendLine(GetGroupbyQcSql());
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            #endregion
        }

        /// <summary>
        /// Joins the material and material base tables on the entry's material, giving the aliases
        /// TM and TMB; the receive-side builders call base.LinkMaterialTable instead, so this
        /// override serves only the inbound and inspection statements.
        /// </summary>
        protected override void LinkMaterialTable(StringBuilder sb)
        {
            sb.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON TSE.FMATERIALID=TM.FMATERIALID ");
            sb.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID=TMB.FMATERIALID ");
        }
        /// <summary>
        /// 获取实收库存数据的SQL
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetReceiveDataSql(List<SqlObject> lstSql)
        {
            // Emits the same entries a second time as outgoing ('O') rows located by the
            // receive-side columns (receive stock, location, status, lot, MTO number, auxiliary
            // property and owner), with the base and secondary quantities in the OUT columns and
            // the inbound ones at 0.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            #region 获取入库单实收数据
            sb.AppendLine(GetInsertSql());
            sb.AppendLine(" SELECT ");
            // Unlike the inbound statement, the leading columns are written out here instead of
            // coming from SelListFieldSql, and the owner comes from the receive owner fields.
            sb.AppendLine(" TS.FSTOCKORGID AS FSTOCKORGID, ");
            sb.AppendLine(" TSE.FRECEIVEOWNERTYPEID AS FOWNERTYPEID, ");
            sb.AppendLine(" TSE.FRECEIVEOWNERID AS FOWNERID ");
            sb.AppendLine(string.Format(" , '{0}' AS FENTRYTABLE, ", this.FEntryTable));
            // FEntryIdKey is formatted in as an expression, giving each row a reference back to
            // its entry in the table named just above.
            sb.AppendLine(string.Format(" {0} AS FBILLENTRYID ", this.FEntryIdKey));
            sb.AppendLine(" ,0 AS FORDERBY, ");//入库单为0
            sb.AppendLine(" 'O' AS FSTOCKIO, ");
            sb.AppendLine().AppendFormat(" CASE WHEN TS.FBUSINESSTYPE = 'VMICG' THEN (CASE WHEN TSE.FBASEUNITQTY = 0 THEN 0 ELSE ISNULL({0},0.0)/TSE.FBASEUNITQTY END) ELSE ISNULL(TSEF.FCOSTPRICE,0)*ISNULL(TSF.FEXCHANGERATE,1) END AS FIOPRICE, ", this.vmiInstockAmount);
            sb.AppendLine().AppendFormat(" CASE WHEN TS.FBUSINESSTYPE = 'VMICG' THEN ISNULL(TSEF.{0},0) ELSE ISNULL(TSEF.FCOSTAMOUNT_LC,0) END AS FIOAMOUNT, ", this.vmiInstockAmount);
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" TSF.FLOCALCURRID AS FCURRID, ");
            sb.AppendLine(" ISNULL(TSE.FRECEIVEAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(string.Format(" {0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" TS.FCREATEDATE AS FCREATEDATE, ");
            sb.AppendLine(" ISNULL(TSE.FRECEIVELOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" TSE.FRECEIVESTOCKID AS FSTOCKID, ");
            sb.AppendLine(" TS.FPURCHASEDEPTID AS FDEPARTMENTID, ");
            sb.AppendLine(" ISNULL(TSE.FRECEIVESTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FRECEIVESTOCKSTATUS AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID, 0),");
            sb.AppendLine(string.Format(" '{0}' AS FFORMID, ", "STK_InStock"));
            sb.AppendLine(string.Format(" N'{0}' AS FBILLNAME, ", ResManager.LoadKDString("入库单", "004021030005464", Kingdee.BOS.Resource.SubSystemType.SCM)));
            sb.AppendLine(" TS.FID AS FBILLID, ");
            sb.AppendLine(" TSE.FSEQ AS FBILLSEQID, ");
            sb.AppendLine(" TS.FBILLNO AS FBILLNO, ");
            sb.AppendLine(" TS.FBILLTYPEID AS FBILLTYPE,TS.FDOCUMENTSTATUS AS FDOCUMENTSTATUS, ");
            sb.AppendLine(" ISNULL(TSE.FRECEIVEMTONO,' ') AS FMTONO, ");
            sb.AppendLine(" 0 AS FBASEQCQTY, ");
            sb.AppendLine(" 0 AS FBASEQCPRICE, ");
            sb.AppendLine(" 0 AS FSECQCQTY, ");
            sb.AppendLine(" 0 AS FBASEINQTY, ");
            sb.AppendLine(" 0 AS FBASEINPRICE, ");
            sb.AppendLine(" 0 AS FSECINQTY, ");
            sb.AppendLine(" TSE.FBASEUNITQTY AS FBASEOUTQTY, ");
            sb.AppendLine(" 0 AS FBASEOUTPRICE, ");
            sb.AppendLine(" TSE.FAUXUNITQTY AS FSECOUTQTY ");
            sb.AppendLine(" ,TSE.FNOTE AS FNOTE ");
            sb.AppendLine(" ,TS.FAPPROVEDATE AS FAPPROVEDATE ");
            sb.AppendLine(" ,ISNULL(TSE.FSRCBILLTYPEID,' ') AS FSRCBILLTYPE,ISNULL(TSE.FSRCBILLNO,' ') AS FSRCBILLNO ");
            sb.AppendLine(" ,0 AS FCUSTID,ISNULL(TS.FSUPPLIERID,0) AS FSUPPLIERID ");
            sb.AppendLine(" ,ISNULL(TS.FCREATORID,0) AS FCREATORID,ISNULL(TS.FMODIFIERID,0) AS FMODIFIERID,ISNULL(TS.FAPPROVERID,0) AS FAPPROVERID ");
            sb.AppendLine(" ,TSE.FSTOCKFLAG AS FSTOCKFLAG "); //是否可用状态
            if (ReadBillUnitAndQty)
            {
                sb.AppendLine(" ,TSE.FUNITID AS FUNITID,TSE.FEXTAUXUNITID AS FAUXUNITID,0 AS FINQTY,0 AS FAUXINQTY,TSE.FREALQTY AS FOUTQTY, TSE.FEXTAUXUNITQTY AS FAUXOUTQTY ");
            }
            sb.AppendLine(" FROM T_STK_INSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY_F TSEF ON TSE.FID=TSEF.FID AND TSE.FENTRYID=TSEF.FENTRYID ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            base.LinkMaterialTable(sb); //用统一公用的方法连接物料表和物料BIll
            // The stock table is joined on the receive stock only when FilterIncludeStock is true;
            // otherwise no TBS alias exists in this statement.
            if (FilterIncludeStock())
            {
                sb.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FRECEIVESTOCKID=TBS.FSTOCKID ");    //连接仓库表            
            }
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qzDateFilter);//日期过滤     
            // Entries without a receive stock or receive stock status (value 0 or lower) produce
            // no receive-side row.
            sb.AppendLine(" AND TSE.FRECEIVESTOCKID > 0 AND TSE.FRECEIVESTOCKSTATUS > 0");

            // The shared filter is written against inbound columns, so each one is swapped for its
            // receive-side column, e.g. "TSE.FSTOCKID IN (5)" becomes "TSE.FRECEIVESTOCKID IN
            // (5)". String.Replace matches case-sensitively, so only exact spellings are
            // rewritten; "TSE.FSTOCKID" is not a prefix of "TSE.FSTOCKLOCID" or
            // "TSE.FSTOCKSTATUSID", so the later replacements still find their targets.
            string strComFilter = comFilter;
            strComFilter = strComFilter.Replace("TSE.FSTOCKID", "TSE.FRECEIVESTOCKID");
            // FLotNo, FFullOwnerType and FFullOwnerId are replaced by whatever expression text
            // those inherited fields hold, not by a fixed column name.
            strComFilter = strComFilter.Replace(this.FLotNo, "TSE.FRECEIVELOT_TEXT");
            strComFilter = strComFilter.Replace(this.FFullOwnerType, "TSE.FRECEIVEOWNERTYPEID");
            strComFilter = strComFilter.Replace(this.FFullOwnerId, "TSE.FRECEIVEOWNERID");
            strComFilter = strComFilter.Replace("TSE.FAUXPROPID", "TSE.FRECEIVEAUXPROPID");
            strComFilter = strComFilter.Replace("TSE.FSTOCKLOCID", "TSE.FRECEIVESTOCKLOCID");
            strComFilter = strComFilter.Replace("TSE.FSTOCKSTATUSID", "TSE.FRECEIVESTOCKSTATUS");
            strComFilter = strComFilter.Replace("TSE.FMTONO", "TSE.FRECEIVEMTONO");

            sb.AppendLine(string.Format(" AND ({0}) ", strComFilter)); //公共过滤
            // Receive rows require FRECEIVESTOCKFLAG '1' in place of the inventory check on TMB
            // used by the inbound statement.
            sb.AppendLine(" AND (TSF.FISGENFORIOS = '0') AND TSE.FRECEIVESTOCKFLAG = '1' ");
            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            #endregion
        }
        /// <summary>
        /// 获取实收检验库存数据的SQL
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetReceiveQcDataSql(List<SqlObject> lstSql)
        {
            // Builds the receive-side counterpart of GetQcDataSql: the same grouping, but keyed on
            // receive-side columns and with the summed quantities negated, so a group that sums to
            // 10 here is written as -10.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            #region 获取入库单数据
            sb.AppendLine(GetInsertQcSql());
            sb.AppendLine(" SELECT ");
            sb.AppendLine(" TS.FSTOCKORGID AS FSTOCKORGID, ");
            sb.AppendLine(" TSE.FRECEIVEOWNERTYPEID AS FOWNERTYPEID, ");
            sb.AppendLine(" TSE.FRECEIVEOWNERID AS FOWNERID ");
            sb.AppendLine(string.Format(" ,{0} AS FDATE, ", this.FFullDate));
            sb.AppendLine(" -200 AS FORDERBY, ");//采购入库单(检)的排序序号
            sb.AppendLine(" 'I' AS FSTOCKIO, ");
            sb.AppendLine(" TSE.FMATERIALID AS FMATERIALID, ");
            sb.AppendLine(" ISNULL(TSE.FRECEIVEAUXPROPID,0) AS FAUXPROPID, ");
            sb.AppendLine(" ISNULL(TSE.FRECEIVELOT_TEXT,' ') AS FLOTNO, ");
            sb.AppendLine(" ISNULL(TSE.FRECEIVEMTONO,' ') AS FMTONO, ");
            sb.AppendLine(" TSE.FRECEIVESTOCKID AS FSTOCKID, ");
            sb.AppendLine(" ISNULL(TSE.FRECEIVESTOCKLOCID,0) AS FSTOCKLOCID, ");
            sb.AppendLine(" TSE.FRECEIVESTOCKSTATUS AS FSTOCKSTATUSID, ");
            sb.AppendLine(" TSE.FKEEPERTYPEID,TSE.FKEEPERID,TSE.FPRODUCEDATE,TSE.FEXPIRYDATE,ISNULL(TSE.FBOMID, 0),");
            // Subtracting from 0 makes these rows carry the opposite sign of the inspection rows
            // from GetQcDataSql.
            sb.AppendLine(" 0 - SUM(TSE.FBASEUNITQTY) AS FBASEQCQTY, ");
            sb.AppendLine(" 0 - SUM(TSE.FAUXUNITQTY) AS FSECQCQTY ");
            sb.AppendLine(" FROM T_STK_INSTOCK TS ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKENTRY TSE ON TSE.FID=TS.FID ");
            sb.AppendLine(" INNER JOIN T_STK_INSTOCKFIN TSF ON TSE.FID=TSF.FID ");
            base.LinkMaterialTable(sb); //用统一公用的方法连接物料表和物料BIll
            if (FilterIncludeStock())
            {
                sb.AppendLine(" INNER JOIN T_BD_STOCK TBS ON TSE.FRECEIVESTOCKID=TBS.FSTOCKID ");    //连接仓库表
            }
            sb.AppendLine(" WHERE ");
            sb.AppendLine(qcDateFilter);//日期过滤     
            sb.AppendLine(" AND TSE.FRECEIVESTOCKID > 0 AND TSE.FRECEIVESTOCKSTATUS > 0");

            // Same column rewrite as in GetReceiveDataSql, so the shared filter applies to the
            // receive-side columns.
            string strComFilter = comFilter;
            strComFilter = strComFilter.Replace("TSE.FSTOCKID", "TSE.FRECEIVESTOCKID");
            strComFilter = strComFilter.Replace(this.FLotNo, "TSE.FRECEIVELOT_TEXT");
            strComFilter = strComFilter.Replace(this.FFullOwnerType, "TSE.FRECEIVEOWNERTYPEID");
            strComFilter = strComFilter.Replace(this.FFullOwnerId, "TSE.FRECEIVEOWNERID");
            strComFilter = strComFilter.Replace("TSE.FAUXPROPID", "TSE.FRECEIVEAUXPROPID");
            strComFilter = strComFilter.Replace("TSE.FSTOCKLOCID", "TSE.FRECEIVESTOCKLOCID");
            strComFilter = strComFilter.Replace("TSE.FSTOCKSTATUSID", "TSE.FRECEIVESTOCKSTATUS");
            strComFilter = strComFilter.Replace("TSE.FMTONO", "TSE.FRECEIVEMTONO");

            sb.AppendLine(string.Format(" AND ({0}) ", strComFilter)); //公共过滤
            sb.AppendLine(" AND (TSF.FISGENFORIOS = '0') AND TSE.FRECEIVESTOCKFLAG = '1' ");


            // The group-by text is upper-cased before the case-sensitive replacements, so columns
            // written in lower case are still found; it then groups on the same receive-side
            // columns that the select list reads.
            string groupByStr = GetGroupbyQcSql().ToUpper();
            groupByStr = groupByStr.Replace("TSE.FSTOCKID", "TSE.FRECEIVESTOCKID");
            groupByStr = groupByStr.Replace(this.FLotNo, "TSE.FRECEIVELOT_TEXT");
            groupByStr = groupByStr.Replace(this.FFullOwnerType, "TSE.FRECEIVEOWNERTYPEID");
            groupByStr = groupByStr.Replace(this.FFullOwnerId, "TSE.FRECEIVEOWNERID");
            groupByStr = groupByStr.Replace("TSE.FAUXPROPID", "TSE.FRECEIVEAUXPROPID");
            groupByStr = groupByStr.Replace("TSE.FSTOCKLOCID", "TSE.FRECEIVESTOCKLOCID");
            groupByStr = groupByStr.Replace("TSE.FSTOCKSTATUSID", "TSE.FRECEIVESTOCKSTATUS");
            groupByStr = groupByStr.Replace("TSE.FMTONO", "TSE.FRECEIVEMTONO");
            sb.AppendLine(groupByStr);

            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            #endregion
        }


        /// <summary>
        /// 获取VMI入库单成本价格金额来源字段
        /// </summary>
        private void GetVmiInstockPriceSource()
        {
            // Resolves the source code first and only then maps it to a column, so each path ends
            // with vmiInstockAmount set to one of three column names.
            string source;
            // Negative stock and stock bill list reports always use the cost amount, whatever the
            // filter holds.
            if (ReportType == StockRptCommon.RptType.Negative || ReportType == StockRptCommon.RptType.StockBillList)
            {  //负库存报表默认采用成本金额
                source = StkInStockGetData.VMIAMOUNTSOURCE_COST;
            }
            else
            {
                // The filter property is looked up by name, so report filters without a
                // VMIInstockPriceSource field fall back to the cost amount.
                if (RptParam.FilterParameter.CustomFilter.DynamicObjectType.Properties.ContainsKey("VMIInstockPriceSource"))
                {   //存在VMI入库单价来源
                    // Convert.ToString turns a null value into an empty string, which the blank
                    // check below sends to the amount source "2".
                    var priceSource = Convert.ToString(RptParam.FilterParameter.CustomFilter["VMIInstockPriceSource"]);
                    if (!string.IsNullOrWhiteSpace(priceSource))
                    {
                        source = priceSource;
                    }
                    else
                    {
                        source = StkInStockGetData.VMIAMOUNTSOURCE_AMOUNT;
                    }

                }
                else
                {
                    source = StkInStockGetData.VMIAMOUNTSOURCE_COST;
                }
            }
            // Any value other than the three codes, e.g. "7", falls to the default and uses the
            // cost amount column, so the formatted SQL always receives a column name.
            switch (source)
            {
                case StkInStockGetData.VMIAMOUNTSOURCE_COST:
                    this.vmiInstockAmount = "FCOSTAMOUNT_LC";
                    break;
                case StkInStockGetData.VMIAMOUNTSOURCE_AMOUNT:
                    this.vmiInstockAmount = "FAMOUNT_LC";
                    break;
                case StkInStockGetData.VMIAMOUNTSOURCE_ALLAMOUNT:
                    this.vmiInstockAmount = "FALLAMOUNT_LC";
                    break;
                default:
                    this.vmiInstockAmount = "FCOSTAMOUNT_LC";
                    break;
            }
        }
    }
}
