/*
 * Builds a paged report of outbound stock transfers that have not been fully received, comparing
 * each audited transfer-out entry with the transfer-in entries linked to it. GetList does the
 * first pass. It creates a full-data temporary table and turns the user's filter into SQL
 * fragments held in shared fields. It then fills the table, derives the not-received quantity and
 * the user names, and reads the distinct organization and owner groups into pageDt as the page
 * list. GetReportTitles caches those pages in CacheDataList, and BuilderReportSqlAndTempTable
 * takes the current page row, joins the full table with master data into a per-page detail table,
 * and copies that table, filtered and ordered, into the report table. GetReportData turns flex ids
 * into display values, and CloseReport drops or empties the temporary tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.SqlBuilder;
using IxbeNo.BD.Contracts;


namespace IxbeNo.SCM.App.Stock.Report
{

    /// <summary>
    /// 已调出未调入统计表
    /// </summary>
    [System.ComponentModel.DisplayName("已调出未调入统计表")]
    [System.ComponentModel.Description("已调出未调入统计表服务端插件")]
    public class StockTransOutNotInRpt : StockRptCommon
    {

        #region 已调出未调入统计表

        #region 变量
        /// <summary>
        /// 是否跨组织调拨
        /// </summary>
        protected bool isStockOverOrgTransfer;

        /// <summary>
        /// 是否直接调拨
        /// </summary>
        protected bool isStockTransferOut;

        /// <summary>
        /// 库存组织过滤
        /// </summary>
        protected string stkOrgFilter = string.Empty;

        /// <summary>
        /// 区间日期过滤
        /// </summary>
        protected string qzDateFilter = string.Empty;

        /// <summary>
        /// 物料过滤
        /// </summary>
        protected string mtrlFilter = string.Empty;

        /// <summary>
        /// 仓库过滤条件
        /// </summary>
        protected string stkFilter = string.Empty;
        /// <summary>
        /// 日期小于输入日期
        /// </summary>
        protected string endDateFilter;
        /// <summary>
        /// 公用过滤
        /// </summary>
        protected string comFilter = string.Empty;
        /// <summary>
        /// 物料禁用状态的物料
        /// </summary>
        protected string forbidFilter = string.Empty;
        /// <summary>
        /// Selects how the not-received quantity is derived; SetFilter reads it from the
        /// NotInCalcFormula filter field, and any value other than "2" also subtracts path loss
        /// (see UpdateTmpFullTblNotInQty).
        /// </summary>
        protected string NotInCalcFormula = "1";
        /// <summary>
        /// 当前显示数据临时表
        /// </summary>
        protected string tmpCurPageTbl = string.Empty;
        /// <summary>
        /// 目标仓位过滤条件
        /// </summary>
        protected string tempDestStockLocTableName = string.Empty;
        /// <summary>
        /// Extra join text spliced into the inbound subquery of GetListRecord. SetFilter resets it
        /// and adds the T_BD_STOCK join aliased TBS only when a warehouse range is given, because
        /// stkFilter then refers to TBS.FNUMBER and that subquery has no other TBS alias.
        /// </summary>
        protected string baseJoinStr = string.Empty;
        #endregion

        #region 基础方法
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // Group summary works with GetSummaryColumnInfo, which lists the columns to be summed.
            this.ReportProperty.IsGroupSummary = true;
            this.ReportProperty.ReportType = ReportType.REPORT_LIST;
            // These three names refer to columns of the report table: FFORMID holds the
            // transfer-out object type, FBILLID the transfer-out FID, and FBILLTYPE the bill type
            // name looked up in GetDetailDataSql.
            this.ReportProperty.FormIdFieldName = "FFORMID";
            this.ReportProperty.BillKeyFieldName = "FBILLID";
            this.ReportProperty.BillTypeFieldName = "FBILLTYPE";
            // The report name is a localized resource string, built for the user's locale.
            this.ReportProperty.ReportName = new LocaleValue(ResManager.LoadKDString("分步式调出未调入库存统计表","00444709030035963",Kingdee.BOS.Resource.SubSystemType.SCM), this.Context.UserLocale.LCID);
            // FBILLNO is a header value, so all entries of one transfer-out bill carry the same
            // key value.
            this.ReportProperty.PrimaryKeyFieldName = "FBILLNO";
            this.ReportProperty.IsUIDesignerColumns = true;
            //显示代替列
            SetDspInsteadColumns();
            //设置小数控制列
            SetDecimalControl();
        }

        /// <summary>
        /// 取得报表数据
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override DataTable GetList(IRptParams filter)
        {

            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // 附加更多查询条件
            this.moreFilter = filter.FilterParameter.FilterString.Trim();
            // _isBusy stays true until the page list is built; if the report is closed in the
            // meantime, DropTempTable empties the tables instead of dropping them.
            this._isBusy = true;
            // The order is fixed: the full table must exist, and SetFilter must have filled
            // comFilter, endDateFilter and baseJoinStr before GetListRecord splices them into its
            // SQL. The not-received quantity and the user names can only be updated once the rows
            // are in place.
            this.CreateFullTbl();
            this.SetFilter(filter);
            this.GetListRecord();
            this.UpdateTmpFullTblNotInQty();
            UpdateCreatorAndApproverName();
            // The session scope holds the session template table used for the page list; the table
            // is dropped inside the block, after its rows have been copied into pageDt.
            using (new SessionScope())
            {
                // The page-list table takes its column definitions from CreateListTbl.
                this.tmpCurPageTbl = DBUtils.CreateSessionTemplateTable(this.Context, "TM_STK_RPTTRANS", this.CreateListTbl());
                // Writes one row per distinct organization and owner group of the full table, as
                // set by the split options.
                this.GetListRecordSimple(tmpCurPageTbl);

                string strSql = string.Format("select FSTOCKORGID,FSTOCKORGNUMBER,FSTOCKORGNAME,FOWNERTYPEID,FOWNERTYPENAME, FOWNERID,FOWNERNUMBER,FOWNERNAME,FORDERBY,FGUID from {0}", this.tmpCurPageTbl);
                // pageDt keeps the page list after the table is gone; GetReportTitles turns it
                // into CacheDataList, whose key is the page position.
                this.pageDt = DBUtils.ExecuteDataSet(this.Context, strSql).Tables[0];
                DBUtils.DropSessionTemplateTable(this.Context, this.tmpCurPageTbl);
            }
            this._isBusy = false;
            // Returns the page list, not the detail rows; BuilderReportSqlAndTempTable produces
            // the detail rows one page at a time.
            return this.pageDt;
        }

        

        /// <summary>
        /// Builds the rows for one page into tableName. filter.CurrentPosition picks the page row
        /// from CacheDataList, and that row's FSTOCKORGID, FOWNERTYPEID and FOWNERID decide
        /// pagerParm, which GetDetailDataSql turns into its page condition.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            List<BaseDataTempTable> baseDataTempTable = filter.BaseDataTempTable;
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            // Without cached page rows there is no page to build, so the report table is left
            // untouched and _isBusy is not set.
            if (CacheDataList == null || CacheDataList.Count == 0)
            {
                return;
            }
            _isBusy = true;
            // The cache is a dictionary keyed by page position, so a position missing from it
            // throws KeyNotFoundException.
            DataRow row = CacheDataList[filter.CurrentPosition];
            // Both fields take the page's organization id; when pages are not split by
            // organization, the page list stores 0 here.
            stockOrgId = row["FStockOrgId"].ToString();
            stkOrgIdCollect = row["FStockOrgId"].ToString();
            // pagerParm mirrors the grouping chosen in GetListRecordSimple: organization and
            // owner, owner only (organization 0), or organization only. When neither split option
            // is on, pagerParm is not assigned here and GetDetailDataSql adds no page condition.
            if (isSplitPageByOwner)
            {
                if (IsSplitPageByOrg)
                {
                    // Convert.ToInt64 needs the page row's ids to be numeric; the page-list table
                    // stores the organization and owner ids as INT.
                    this.pagerParm = new StockRptPager(Convert.ToInt64(row["FSTOCKORGID"]), row["FOWNERTYPEID"].ToString(), Convert.ToInt64(row["FOWNERID"]));
                }
                else
                {
                    this.pagerParm = new StockRptPager(0, row["FOWNERTYPEID"].ToString(), Convert.ToInt64(row["FOWNERID"]));
                }
            }
            else if (IsSplitPageByOrg)
            {
                this.pagerParm = new StockRptPager(Convert.ToInt64(row["FSTOCKORGID"]));
            }
            using (new SessionScope())
            {
                // Debug entries mark the start, the middle and the end of page building, each with
                // the page position.
                this.WriteDebugInfo(string.Format("Begin BuilderReportSqlAndTempTable, Page {0}", filter.CurrentPosition));
                //构建报表的详细数据SQL
                string orderStr = string.Empty;
                List<SqlObject> stmtA = new List<SqlObject>();
                // GetDetailDataSql creates a new detail table on every call and queues one INSERT
                // ... SELECT; the report id chooses the data-rule set used for isolation.
                this.GetDetailDataSql(stmtA, baseDataTempTable, "STK_TransOutNotInDetailReport");
                foreach (var item in stmtA)
                {
                    // Each queued statement runs with a timeout argument of 60.
                    DBUtils.ExecuteWithTime(this.Context, item.Sql, item.Param, 60);
                }
                stmtA.Clear();

                this.WriteDebugInfo(string.Format("Begin BuilderReportSqlAndTempTable, mid {0}", filter.CurrentPosition));

                // The user's sort string, when present, replaces the default order in SetRptData.
                orderStr = filter.FilterParameter.SortString;
                //根据报表的用户选项生成报表数据
                this.SetRptData(tableName, orderStr);
                this.WriteDebugInfo(string.Format("End BuilderReportSqlAndTempTable, Page {0}", filter.CurrentPosition));
            }
            this._isBusy = false;

        }
        /// <summary>
        /// 获取详细数据SQL
        /// </summary>
        /// <param name="lstSql"></param>
        /// <param name="listBaseDataTempTable"></param>
        /// <param name="sReportId"></param>
        protected void GetDetailDataSql(List<SqlObject> lstSql, List<BaseDataTempTable> listBaseDataTempTable, string sReportId)
        {
            // A new detail table is created for every page, so tmpRptTbl always names the table of
            // the page being built.
            this.CreateDataTbl();
            string strTop = "";
            // On Oracle the SELECT gets a TOP clause equal to the full table's row count, so it
            // still returns every row.
            if (this.Context.DatabaseType == DatabaseType.Oracle)
            {
                int iCount = DBUtils.ExecuteScalar(this.Context, string.Format("select count(*) from {0}", this.tmpFullTbl), 0);
                strTop = string.Format(" top {0}", iCount);
            }
            #region 公用列
            // The SELECT column list. Its order must match GetRptFieldSql position by position,
            // because the INSERT names columns only on the target side. Stock-unit quantities are
            // computed here from base quantities. When the stock unit equals the base unit, the
            // base value is used; otherwise the result is base × FSTOREURNOM ÷ FSTOREURNUM,
            // rounded to the stock unit's precision, and a zero in either factor keeps the base
            // value. For example, base 24 with FSTOREURNOM 1, FSTOREURNUM 12 and precision 0 gives
            // 2.
            string strCommonColumn = string.Concat(
    " FSTOCKOUTORGID, TORG.FNUMBER AS FSTOCKOUTORGNUMBER, TORGL.FNAME AS FSTOCKOUTORGNAME, FSTOCKINORGID, TORG_IN.FNUMBER AS FSTOCKINORGNUMBER, TORGL_IN.FNAME AS FSTOCKINORGNAME,",
    @" T1.FMATERIALID, TM.FNUMBER AS FMATERIALNUMBER,TML.FNAME AS FMATERIALNAME, TML.FSPECIFICATION AS FMATERIALMODEL, TMB.FERPCLSID AS FERPCLSID,
ISNULL(TMG.FNUMBER ,' ') AS FMATERIALGROUP_FNUMBER, ISNULL(TMGL.FNAME, ' ') AS FMATERIALGROUP,TMB.FCATEGORYID AS FMATERIALTYPEID,ISNULL(TMTL.FNAME,'') AS FMATERIALTYPENAME,
T1.FAUXPROPID,T1.FAUXPROPID AS FAUXPROPIDR, FBOMID,ISNULL(TBM.FNUMBER,' ') AS FBOMNO, ISNULL(BDMLL.FNAME,' ') AS FLOTNO, FMTONO, T1.FPRODUCEDATE, T1.FEXPIRYDATE,",
    @" FSTOCKOUTID, TBS.FNUMBER AS FSTOCKOUTNUMBER, TBSL.FNAME AS FSTOCKOUTNAME,ISNULL(TSGL.FNAME, ' ') AS FSTOCKOUTGROUP, FSTOCKOUTLOCID, FSTOCKOUTLOCID AS FSTOCKOUTLOCIDR,
FSTOCKSTATUSOUTID,TBSS.FNUMBER AS FSTOCKSTATUSOUTNUMBER,TBSSL.FNAME AS FSTOCKSTATUSOUTNAME,
FDESTSTOCKID, TBS_IN.FNUMBER AS FDESTSTOCKNUMBER, TBSL_IN.FNAME AS FDESTSTOCKNAME, ISNULL(TSGL_IN.FNAME, ' ') AS FSTOCKINGROUP, FDESTSTOCKLOCID,FDESTSTOCKLOCID AS FDESTSTOCKLOCIDR,
FSRCSTOCKSTATUSID, TBSS_IN.FNUMBER AS FSRCSTOCKSTATUSNUMBER,TBSSL_IN.FNAME AS FSRCSTOCKSTATUSNAME,",
    @" FOWNERTYPEOUTID,TMWL.FNAME AS FOWNERTYPEOUTNAME,FOWNEROUTID, TKW.FNumber AS FOWNEROUTNUMBER,TKWL.FNAME AS FOWNEROUTNAME,
FKEEPERTYPEOUTID, TMOL.FNAME AS FKEEPERTYPEOUTNAME,FKEEPEROUTID,TKP.FNumber AS FKEEPEROUTNUMBER,TKPL.FNAME AS FKEEPEROUTNAME,
FOWNERTYPEINID,TMWL_IN.FNAME AS FOWNERTYPEINNAME,FOWNERINID, TKW_IN.FNumber AS FOWNERINNUMBER, TKWL_IN.FNAME AS FOWNERINNAME,
FKEEPERTYPEINID,TMOL_IN.FNAME AS FKEEPERTYPEINNAME,FKEEPERINID,TKP_IN.FNumber AS FKEEPERINNUMBER,TKPL_IN.FNAME AS FKEEPERINNAME,",
    @" FDATE,T1.FCREATEDATE,T1.FCREATORID,FCREATORNumber,FCREATORName,T1.FAPPROVERID,FAPPROVERNumber,FAPPROVERName,T1.FAPPROVEDATE,
TBTL.FNAME AS FBILLTYPE, FBILLNO, T1.FBILLID, T1.FDOCUMENTSTATUS,FTRANSFERBIZTYPE,FTRANSFERDIRECT,FVESTONWAY,",
    @" TMB.FBASEUNITID AS FBASEUNITID,TMS.FSTOREUNITID AS FSTOCKUNITID,ISNULL(TMS.FAUXUNITID, 0) AS FSECUNITID,
TULB.FNAME AS FBASEUNITNAME,TULS.FNAME AS FSTOCKUNITNAME,TULA.FNAME AS FSECUNITNAME,
FOUTBASEQTY,CASE WHEN TMS.FSTOREUNITID = T1.FBASEUNITID THEN T1.FOUTBASEQTY ELSE ROUND(CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN T1.FOUTBASEQTY ELSE TO_DECIMAL(TO_DECIMAL(T1.FOUTBASEQTY*TMS.FSTOREURNOM, 23,10)/TMS.FSTOREURNUM, 23,10) END, ISNULL(TUS.FPRECISION,0)) END AS FOUTQTY,FOUTSECQTY,
FINBASEQTY,CASE WHEN TMS.FSTOREUNITID = T1.FBASEUNITID THEN T1.FINBASEQTY ELSE ROUND(CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN T1.FINBASEQTY ELSE TO_DECIMAL(TO_DECIMAL(T1.FINBASEQTY*TMS.FSTOREURNOM, 23,10)/TMS.FSTOREURNUM, 23,10) END, ISNULL(TUS.FPRECISION,0)) END AS FINQTY,FINSECQTY,
FPATHLOSSBASEQTY,CASE WHEN TMS.FSTOREUNITID = T1.FBASEUNITID THEN T1.FPATHLOSSBASEQTY ELSE ROUND(CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN T1.FPATHLOSSBASEQTY ELSE TO_DECIMAL(TO_DECIMAL(T1.FPATHLOSSBASEQTY*TMS.FSTOREURNOM, 23,10)/TMS.FSTOREURNUM, 23,10) END, ISNULL(TUS.FPRECISION,0)) END AS FPATHLOSSQTY,FPATHLOSSSECQTY,
FNOTINBASEQTY,CASE WHEN TMS.FSTOREUNITID = T1.FBASEUNITID THEN T1.FNOTINBASEQTY ELSE ROUND(CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN T1.FNOTINQTY ELSE TO_DECIMAL(TO_DECIMAL(T1.FNOTINBASEQTY*TMS.FSTOREURNOM, 23,10)/TMS.FSTOREURNUM, 23,10) END, ISNULL(TUS.FPRECISION,0)) END AS FNOTINQTY,FNOTINSECQTY,
FAMOUNT,FAMOUNT_IN,FAMOUNT_NOTIN,TMS.FSTOREURNUM, TMS.FSTOREURNOM,ISNULL(TUB.FPRECISION,0) AS FBASEUNITPRE,ISNULL(TUS.FPRECISION,0) AS FSTOCKUNITPRE,ISNULL(TUA.FPRECISION,0) AS FSECUNITPRE,
FORDERBY, FGUID, T1.FFORMID, FBILLSEQID"
    );



            #endregion

            #region Builder FullDataSQL
            StringBuilder fullDataSql = new StringBuilder();
            #region Insert
            // The APPEND hint is written as a comment, so only a database that reads such hints
            // acts on it.
            fullDataSql.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0} ( ", this.tmpRptTbl));

            // The target column list comes from GetRptFieldSql so that it matches the detail table
            // created above.
            fullDataSql.AppendLine(this.GetRptFieldSql());

            fullDataSql.AppendLine(" ) ");
            #endregion

            #region Select 
            // strTop is empty except on Oracle.
            fullDataSql.AppendFormat(" SELECT{0} ", strTop);
            //基础库存
            fullDataSql.AppendLine(strCommonColumn);

            #endregion

            #region From
            // T1 is the full table filled by GetListRecord; all of the master data below is joined
            // to it.
            fullDataSql.AppendLine(string.Format(" FROM {0} T1 ", this.tmpFullTbl));

            #region left join
            // The inner joins to material, material base and the base and stock unit tables keep
            // only rows that have matches there. The other lookups are left joins, so a missing
            // record leaves the column null or the ISNULL default.
            fullDataSql.AppendLine(" INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID=TM.FMATERIALID ");
            fullDataSql.AppendLine(" INNER JOIN T_BD_MATERIALBASE TMB ON TM.FMATERIALID=TMB.FMATERIALID ");
            // @LocaleId is bound to the user's LCID at the end of this method, so every _L table
            // returns names in the user's language.
            fullDataSql.AppendLine(" LEFT JOIN T_BD_MATERIAL_L TML ON TM.FMATERIALID =TML.FMATERIALID AND TML.FLOCALEID=@LocaleId ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP=TMG.FID ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_MATERIALGROUP_L TMGL ON TM.FMATERIALGROUP=TMGL.FID AND TMGL.FLOCALEID=@LocaleId");
            // In the full table FBILLTYPE holds the bill type id; the detail table receives its
            // localized name instead.
            fullDataSql.AppendLine(" LEFT JOIN T_BAS_BILLTYPE_L TBTL ON T1.FBILLTYPE =TBTL.FBILLTYPEID AND TBTL.FLOCALEID=@LocaleId ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_MATERIALCATEGORY_L TMTL ON TMB.FCATEGORYID=TMTL.FCATEGORYID AND TMTL.FLOCALEID=@LocaleId ");
            // FBOMID is joined to the BOM's FID to get its number.
            fullDataSql.AppendLine(" LEFT JOIN T_ENG_BOM TBM ON T1.FBOMID=TBM.FID ");
            // T_BD_MATERIALSTOCK supplies the stock unit and the FSTOREURNUM and FSTOREURNOM
            // factors used by the quantity conversion.
            fullDataSql.AppendLine(" LEFT JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID = T1.FMATERIALID ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS ON TBS.FSTOCKID = T1.FSTOCKOUTID ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_STOCK_L TBSL ON T1.FSTOCKOUTID=TBSL.FSTOCKID AND TBSL.FLOCALEID= @LocaleId ");
            // Warehouse group names come through the warehouse's FGROUP.
            fullDataSql.AppendLine(" LEFT JOIN T_BD_STOCKGROUP_L TSGL ON TBS.FGROUP=TSGL.FID AND TSGL.FLOCALEID= @LocaleId ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_STOCKSTATUS TBSS ON TBSS.FSTOCKSTATUSID=T1.FSTOCKSTATUSOUTID ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_STOCKSTATUS_L TBSSL ON TBSS.FSTOCKSTATUSID=TBSSL.FSTOCKSTATUSID AND TBSSL.FLOCALEID= @LocaleId ");
            fullDataSql.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS TORG ON FSTOCKOUTORGID=TORG.FORGID ");
            fullDataSql.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID=TORGL.FORGID AND TORGL.FLOCALEID=@LocaleId ");
            fullDataSql.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS TORG_IN ON FSTOCKINORGID=TORG_IN.FORGID ");
            fullDataSql.AppendLine(" LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL_IN ON TORG_IN.FORGID = TORGL_IN.FORGID AND TORGL_IN.FLOCALEID = @LocaleId ");
            // Owners and keepers are read from views joined by item id; their type names come from
            // T_META_OBJECTTYPE_L.
            fullDataSql.AppendFormat(" LEFT JOIN {0} TKW ON T1.FOWNEROUTID=TKW.FITEMID ", "V_ITEMCLASS_OWNER");
            fullDataSql.AppendFormat(" LEFT JOIN {0} TKWL ON T1.FOWNEROUTID=TKWL.FITEMID AND TKWL.FLOCALEID= @LocaleId ", "V_ITEMCLASS_OWNER_L");
            fullDataSql.AppendLine(" LEFT JOIN T_META_OBJECTTYPE_L TMWL ON T1.FOWNERTYPEOUTID=TMWL.FID AND TMWL.FLOCALEID= @LocaleId ");
            fullDataSql.AppendFormat(" LEFT JOIN {0} TKP ON T1.FKEEPEROUTID=TKP.FITEMID ", "V_ITEMCLASS_KEEPER");
            fullDataSql.AppendFormat(" LEFT JOIN {0} TKPL ON T1.FKEEPEROUTID=TKPL.FITEMID AND TKPL.FLOCALEID= @LocaleId ", "V_ITEMCLASS_KEEPER_L");
            fullDataSql.AppendLine(" LEFT JOIN T_META_OBJECTTYPE_L TMOL ON T1.FKEEPERTYPEOUTID=TMOL.FID AND TMOL.FLOCALEID = @LocaleId ");
            // FLOTNO in the full table holds the lot id from the transfer-out entry; it is turned
            // into the lot name here.
            fullDataSql.AppendLine(" LEFT JOIN T_BD_LOTMASTER BDML ON T1.FLOTNO=BDML.FLOTID ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_LOTMASTER_L BDMLL ON BDMLL.FLOTID=BDML.FLOTID AND BDMLL.FLOCALEID = @LocaleId ");
            // The _IN aliases repeat the lookups for the receiving side: destination warehouse and
            // its group, destination stock status, and the in-owner and in-keeper.
            fullDataSql.AppendLine(" LEFT JOIN T_BD_STOCK TBS_IN ON TBS_IN.FSTOCKID = T1.FDESTSTOCKID ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_STOCK_L TBSL_IN ON T1.FDESTSTOCKID=TBSL_IN.FSTOCKID AND TBSL_IN.FLOCALEID= @LocaleId ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_STOCKGROUP_L TSGL_IN ON TBS_IN.FGROUP=TSGL_IN.FID AND TSGL_IN.FLOCALEID= @LocaleId ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_STOCKSTATUS TBSS_IN ON TBSS_IN.FSTOCKSTATUSID=T1.FSRCSTOCKSTATUSID ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_STOCKSTATUS_L TBSSL_IN ON TBSS_IN.FSTOCKSTATUSID=TBSSL_IN.FSTOCKSTATUSID AND TBSSL_IN.FLOCALEID= @LocaleId ");
            fullDataSql.AppendLine(" INNER JOIN T_BD_UNIT TUB ON TMB.FBASEUNITID=TUB.FUNITID ");
            fullDataSql.AppendLine(" INNER JOIN T_BD_UNIT TUS ON TMS.FSTOREUNITID=TUS.FUNITID ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_UNIT TUA ON TMS.FAUXUNITID=TUA.FUNITID ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_UNIT_L TULB ON TMB.FBASEUNITID=TULB.FUNITID AND TULB.FLOCALEID= @LocaleId ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_UNIT_L TULS ON TMS.FSTOREUNITID=TULS.FUNITID AND TULS.FLOCALEID= @LocaleId ");
            fullDataSql.AppendLine(" LEFT JOIN T_BD_UNIT_L TULA ON TMS.FAUXUNITID=TULA.FUNITID AND TULA.FLOCALEID= @LocaleId ");

            fullDataSql.AppendFormat(" LEFT JOIN {0} TKW_IN ON T1.FOWNERINID=TKW_IN.FITEMID ", "V_ITEMCLASS_OWNER");
            fullDataSql.AppendFormat(" LEFT JOIN {0} TKWL_IN ON T1.FOWNERINID=TKWL_IN.FITEMID AND TKWL_IN.FLOCALEID= @LocaleId ", "V_ITEMCLASS_OWNER_L");
            fullDataSql.AppendLine(" LEFT JOIN T_META_OBJECTTYPE_L TMWL_IN ON T1.FOWNERTYPEINID=TMWL_IN.FID AND TMWL_IN.FLOCALEID= @LocaleId ");
            fullDataSql.AppendFormat(" LEFT JOIN V_ITEMCLASS_KEEPER TKP_IN ON T1.FKEEPERINID=TKP_IN.FITEMID ", "V_ITEMCLASS_KEEPER");
            fullDataSql.AppendFormat(" LEFT JOIN V_ITEMCLASS_KEEPER_L TKPL_IN ON T1.FKEEPERINID=TKPL_IN.FITEMID AND TKPL_IN.FLOCALEID= @LocaleId ", "V_ITEMCLASS_KEEPER_L");
            fullDataSql.AppendLine(" LEFT JOIN T_META_OBJECTTYPE_L TMOL_IN ON T1.FKEEPERTYPEINID=TMOL_IN.FID AND TMOL_IN.FLOCALEID= @LocaleId ");
            #endregion

            #region where
            // hasWhere records whether a WHERE has been written, so each later condition starts
            // with WHERE or AND as needed.
            bool hasWhere = false;
            if (IsSplitPageByOrg)
            {
                // Organization pages restrict rows to the page's outbound organization; the id is
                // a long from pagerParm, so it is formatted straight into the SQL.
                fullDataSql.AppendLine(string.Format("  WHERE T1.FSTOCKOUTORGID={0}  ", this.pagerParm.StockOrgId.ToString()));
                hasWhere = true;
            }

            if (this.isSplitPageByOwner)
            {
                if (hasWhere)
                {
                    // The owner type is text and is quoted; the owner id is numeric.
                    fullDataSql.AppendLine(string.Format(" AND T1.FOWNERTYPEOUTID='{0}' AND T1.FOWNEROUTID={1} ", this.pagerParm.OwnerType, this.pagerParm.OwnerId.ToString()));
                }
                else
                {
                    fullDataSql.AppendLine(string.Format(" WHERE T1.FOWNERTYPEOUTID='{0}' AND T1.FOWNEROUTID={1} ", this.pagerParm.OwnerType, this.pagerParm.OwnerId.ToString()));
                    hasWhere = true;
                }
            }
            // Asks the BD common service for the data-rule SQL configured for this report id in
            // T_BAS_RptDataRuleConfig, using the filter's base data temporary tables.
            IBDCommonService service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(this.Context);
            string isolationSql = service.GetBaseDataIsolationSql(this.Context,"T_BAS_RptDataRuleConfig", sReportId, listBaseDataTempTable);
            // The returned SQL refers to aliases of another query, and these replacements point it
            // at the matching T1 columns of the full table. For example, TORG.FOrgID becomes
            // T1.FSTOCKOUTORGID. Aliases that have no replacement here stay as they are.
            isolationSql = isolationSql.Replace("SecUser.FUserID", "T1.FCREATORID");
            isolationSql = isolationSql.Replace("TORG.FOrgID", "T1.FSTOCKOUTORGID");
            isolationSql = isolationSql.Replace("TBS.FStockId", "T1.FSTOCKOUTID");
            isolationSql = isolationSql.Replace("TM.FMATERIALID", "T1.FMATERIALID");
            isolationSql = isolationSql.Replace("TBSS.FStockStatusId", "T1.FSTOCKSTATUSOUTID");
            isolationSql = isolationSql.Replace("TBM.FID", "T1.FBOMID");
            isolationSql = isolationSql.Replace("TMT.FCATEGORYID", "T1.FCATEGORYID");
            isolationSql = isolationSql.Replace("TUB.FBASEUNITID", "T1.FBASEUNITID");
            // When no rule applies, the isolation SQL is empty and nothing is added.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(isolationSql))
            {
                if (hasWhere)
                {
                    // With a WHERE already written, the rule SQL is appended as it is, so it must
                    // begin with its own connector.
                    fullDataSql.AppendLine(isolationSql);
                }
                else
                {
                    // With no WHERE yet, the first four characters are cut off before WHERE is
                    // added. This relies on the rule SQL starting with a four-character connector
                    // such as " AND".
                    fullDataSql.AppendLine(string.Format(" WHERE {0} ", isolationSql.Substring(4)));
                }
            }
            #endregion
            #endregion
            #endregion

            List<SqlParam> Param = new List<SqlParam>();
            // This single parameter serves every @LocaleId in the statement.
            Param.Add(new SqlParam("@LocaleId", DbType.Int32, this.Context.UserLocale.LCID));
            // The statement is only queued in lstSql; BuilderReportSqlAndTempTable executes it.
            lstSql.Add(new SqlObject(fullDataSql.ToString(), Param));
        }
        /// <summary>
        /// 根据过滤显示设置查询语句条件
        /// </summary>
        /// <param name="filter">过滤条件</param>
        protected override void SetFilter(IRptParams filter)
        {
            // Every condition is rebuilt on each call, because comFilter and baseJoinStr are reset
            // first; the custom filter fields read below must exist on the filter form.
            DynamicObject CustomFilter = filter.FilterParameter.CustomFilter;

            //库存组织查询条件
            this.stkOrgIdCollect = CustomFilter["StockOrgId"].ToString();
            //查询条件拼接
            comFilter = string.Empty;
            baseJoinStr = string.Empty;
            #region 通用过滤
            // The range covers whole days: the begin date moves to the start of its day and the
            // end date to the end of its day, then GetKsqlDatetime formats both for SQL.
            string beginDateString = GetKsqlDatetime(DateTimeFormatUtils.BeginDateTimeOfDay(Convert.ToDateTime(CustomFilter["BeginDate"])));
            string endDateString = GetKsqlDatetime(DateTimeFormatUtils.EndDateTimeOfDay(Convert.ToDateTime(CustomFilter["EndDate"])));
            // endDateFilter applies only to the transfer-in documents, so receipts dated after the
            // end date are not counted as received.
            endDateFilter = string.Format(" TIN.FDATE <= {0} ", endDateString);
            bool showForbidMaterial = Convert.ToBoolean(CustomFilter["ShowForbidMaterial"]);
            //查询数据的日期字段是输出方的字段FDATE
            qzDateFilter = string.Format(" ( TOUT.FDATE >= {0} AND TOUT.FDATE <= {1}) ", beginDateString, endDateString);
            // The date range uses the transfer-out date; each fragment is added to comFilter
            // through JoinFilterString.
            comFilter = JoinFilterString(comFilter, qzDateFilter);
            // Material range by number; GetDynamicObjectFilter returns an empty string when
            // neither end is given.
            mtrlFilter = GetDynamicObjectFilter("TM.FNUMBER", (DynamicObject)CustomFilter["BeginMaterialId"], (DynamicObject)CustomFilter["EndMaterialId"]);
            comFilter = JoinFilterString(comFilter, mtrlFilter);
            //调出仓库
            stkFilter = GetDynamicObjectFilter("TBS.FNUMBER", (DynamicObject)CustomFilter["BeginStockId"], (DynamicObject)CustomFilter["EndStockId"]);
            // Warehouse range on the source warehouse number, through the TBS alias.
            comFilter = JoinFilterString(comFilter, stkFilter);
            // stkFilter refers to TBS, which the inbound subquery of GetListRecord only gets
            // through baseJoinStr, so the join is added only when the filter is present.
            if (!string.IsNullOrEmpty(stkFilter))
            {
                baseJoinStr += " LEFT JOIN T_BD_STOCK TBS ON TBS.FSTOCKID = TOUTE.FSRCSTOCKID ";
            }
            // The split flags are kept in fields. GetListRecordSimple,
            // BuilderReportSqlAndTempTable, GetDetailDataSql and GetReportTitles all read them, so
            // SetFilter must run before any of these.
            isSplitPageByOwner = Convert.ToBoolean(CustomFilter["SplitPageByOwner"].ToString());
            //附加过滤条件
            moreFilter = filter.FilterParameter.FilterString.Trim();
            IsSplitPageByOrg = Convert.ToBoolean(CustomFilter["SplitPageByOrg"]);
            // The two transfer-type flags are stored here; the conditions below are added from the
            // same filter values.
            isStockOverOrgTransfer = Convert.ToBoolean(CustomFilter["StockOverOrgTransfer"]);
            isStockTransferOut = Convert.ToBoolean(CustomFilter["StockTransferOut"]);
            // Read as text: "2" selects the formula without path loss.
            NotInCalcFormula = CustomFilter["NotInCalcFormula"].ToString();
            // Unless disabled materials are requested, only materials with FFORBIDSTATUS 'A' are
            // kept.
            if (!showForbidMaterial)
            {
                forbidFilter = "TM.FFORBIDSTATUS = 'A'";
                comFilter = JoinFilterString(comFilter, forbidFilter);
            }
            if (Convert.ToBoolean(CustomFilter["StockOverOrgTransfer"]))
            {
                // Restricts rows to transfers whose business type is OverOrgTransfer.
                comFilter = JoinFilterString(comFilter, "TOUT.FTRANSFERBIZTYPE = 'OverOrgTransfer'");
            }
            if (Convert.ToBoolean(CustomFilter["StockTransferOut"]))
            {
                // Restricts rows to transfers whose direction is GENERAL.
                comFilter = JoinFilterString(comFilter, "TOUT.FTRANSFERDIRECT = 'GENERAL'");
            }
            // GetSafeIdList reduces the organization list to numeric ids before it goes into the
            // IN list.
            this.stkOrgFilter = string.Format(" TOUT.FSTOCKORGID IN ({0}) ", GetSafeIdList(this.stkOrgIdCollect));
            // The organization condition is always added; when no valid id is given it becomes IN
            // (0), which matches no organization.
            comFilter = JoinFilterString(comFilter, stkOrgFilter);
            #endregion

        }


        /// <summary>
        /// 取得报表标题
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Titles show the page's organization and owner when the report is split that way,
            // plus the date range and the material and warehouse ranges.
            ReportTitles result = new ReportTitles();
            // An empty cache is rebuilt from pageDt with keys 0, 1, 2 and so on, so
            // CurrentPosition can index it; BuilderReportSqlAndTempTable reads pages from this
            // cache.
            if (this.CacheDataList == null || this.CacheDataList.Count == 0)
            {
                // If pageDt is null or has no rows, no cache is built and the fallback title below
                // is used.
                if (pageDt != null && pageDt.Rows.Count > 0)
                {
                    CacheDataList = new Dictionary<int, DataRow>();
                    for (int i = 0; i < pageDt.Rows.Count; i++)
                    {
                        CacheDataList[i] = pageDt.Rows[i];
                    }
                }
            }
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            DataRow dataRow = null;
            if (CacheDataList != null && CacheDataList.Count > 0)
            {
                // CurrentPosition is the same index that BuilderReportSqlAndTempTable uses, so the
                // title and the rows describe the same page.
                dataRow = CacheDataList[filter.CurrentPosition];
            }
            if (dataRow != null)
            {
                // Owner titles stay empty unless pages are split by owner, because the page list
                // holds 0 values for the owner otherwise.
                string ownerTypeName = isSplitPageByOwner ? dataRow["FOWNERTYPENAME"].ToString() : "";
                string ownerName = isSplitPageByOwner ? dataRow["FOWNERNAME"].ToString() : "";
                result.AddTitle("FOwnerTypeHead", ownerTypeName);
                result.AddTitle("FOwnerHead", ownerName);
                // The organization title is formatted as number(name); for example, number 101 and
                // name East give "101(East)".
                string stkOrgName = string.Format("{0}({1})", dataRow["FSTOCKORGNUMBER"], dataRow["FSTOCKORGNAME"]);
                result.AddTitle("FStockOrgNameHead", IsSplitPageByOrg ? stkOrgName : "");
                if (IsSplitPageByOrg)
                {
                    // When pages are split by organization, the organization id is also passed as
                    // a title entry.
                    result.AddTitle("FSTOCKORGID", dataRow["FSTOCKORGID"].ToString());
                }
            }
            //兼容,只取库存组织第一条
            else if (GetDataByKey(customFilter, "StockOrgId").Length > 0)
            {
                // Without a page row, the selected organizations are looked up so the title can
                // still name one.
                string stockOrgId = customFilter["StockOrgId"].ToString();
                List<SelectorItemInfo> selectorItem = new List<SelectorItemInfo>();
                selectorItem.Add(new SelectorItemInfo("FORGID"));
                selectorItem.Add(new SelectorItemInfo("FNUMBER"));
                selectorItem.Add(new SelectorItemInfo("FNAME"));
                //只取库存组织
                string filterClauseWithKey = string.Format(" FORGID IN ({0}) ", GetSafeIdList(stockOrgId));
                QueryBuilderParemeter paramer = new QueryBuilderParemeter();
                // The organizations are queried through IQueryService with the three selected
                // fields.
                paramer.FormId = "ORG_Organizations";               
                paramer.SelectItems = selectorItem;
                paramer.FilterClauseWihtKey = filterClauseWithKey;
                IQueryService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<IQueryService>(this.Context);
                DynamicObjectCollection dynamicObjectCollection = service.GetDynamicObjectCollection(this.Context, paramer);                
                // Only the first returned organization is used; the loop stops after one title.
                foreach (var item in dynamicObjectCollection)
                {
                    result.AddTitle("FStockOrgNameHead", string.Format("{0}({1})", item["FNUMBER"].ToString(), Convert.ToString(item["FNAME"])));
                    break;
                }
            }
            // The date titles carry the short date form with a datetime storage type.
            result.AddTitle("FBeginDate", Convert.ToDateTime(GetDataByKey(customFilter, "BeginDate")).ToShortDateString(), SqlStorageType.Sqldatetime);
            result.AddTitle("FEndDate", Convert.ToDateTime(GetDataByKey(customFilter, "EndDate")).ToShortDateString(), SqlStorageType.Sqldatetime);
            // GetTitleScrope turns the begin and end selections into the range text.
            result.AddTitle("FMaterialScope", GetTitleScrope((DynamicObject)customFilter["BeginMaterialId"], (DynamicObject)customFilter["EndMaterialId"]));
            result.AddTitle("FStockScope", GetTitleScrope((DynamicObject)customFilter["BeginStockId"], (DynamicObject)customFilter["EndStockId"]));
            return result;
        }
        /// <summary>
        /// 取得小计汇总列
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Each listed column is summed in subtotals and totals: out, in, path loss and
            // not-received quantities in base, stock and secondary units, plus the three amounts.
            List<SummaryField> result = new List<SummaryField>();
            SummaryField summaryField = new SummaryField("FOUTBASEQTY", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FOUTQTY", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FOUTSECQTY", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FINBASEQTY", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FINQTY", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FINSECQTY", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FPATHLOSSBASEQTY", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FPATHLOSSQTY", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FPATHLOSSSECQTY", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FNOTINBASEQTY", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FNOTINQTY", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FNOTINSECQTY", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FAMOUNT", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FAMOUNT_IN", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            summaryField = new SummaryField("FAMOUNT_NOTIN", BOSEnums.Enu_SummaryType.SUM);
            result.Add(summaryField);
            return result;
        }

        #endregion
        #region 扩展方法



        #region ★★★私有方法★★★
        /// <summary>
        /// 转换辅助属性
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // The base class returns the rows; the loop then replaces flex ids with readable
            // values.
            DataTable dt = base.GetReportData(tablename, filter);
            //需要转换为辅助属性的列：
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Column presence is checked per row, so a result without these columns passes
                // through unchanged.
                if (dt.Columns.Contains("FAUXPROPID"))
                {
                    //若在括展属性存在
                    if (dt.Rows[i]["FAUXPROPID"] != DBNull.Value && Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]) >= 0)
                    {
                        // Null and negative ids are left as they are; 0 and positive ids are
                        // converted. The lookup collections auxPropValues and auxPropDatas are
                        // passed by ref, so the helper can update the copies held by the report.
                        dt.Rows[i]["FAUXPROPID"] = RptCommon.GetAuxPropExtValues(this.Context, this.flexMetadata, iserver, ref this.auxPropValues, ref this.auxPropDatas, Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]));
                    }
                }
                if (dt.Columns.Contains("FSTOCKOUTLOCID"))
                {
                    //若在括展属性存在
                    if (dt.Rows[i]["FSTOCKOUTLOCID"] != DBNull.Value && Convert.ToInt64(dt.Rows[i]["FSTOCKOUTLOCID"]) >= 0)
                    {
                        // Source and destination location ids share stockLocValues and
                        // stockLocDatas.
                        dt.Rows[i]["FSTOCKOUTLOCID"] = RptCommon.GetStockLocExtValues(this.Context, this.flexStockLocMetadata, iserver, ref this.stockLocValues, ref this.stockLocDatas, Convert.ToInt64(dt.Rows[i]["FSTOCKOUTLOCID"]));
                    }
                }
                if (dt.Columns.Contains("FDESTSTOCKLOCID"))
                {
                    //若在括展属性存在
                    if (dt.Rows[i]["FDESTSTOCKLOCID"] != DBNull.Value && Convert.ToInt64(dt.Rows[i]["FDESTSTOCKLOCID"]) >= 0)
                    {
                        // Destination locations are converted with the same location metadata as
                        // source locations.
                        dt.Rows[i]["FDESTSTOCKLOCID"] = RptCommon.GetStockLocExtValues(this.Context, this.flexStockLocMetadata, iserver, ref this.stockLocValues, ref this.stockLocDatas, Convert.ToInt64(dt.Rows[i]["FDESTSTOCKLOCID"]));
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Column headers come unchanged from the base class.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            return base.GetReportHeaders(filter);
        }
        /// <summary>
        /// 关闭报表操作技术
        /// </summary>
        public override void CloseReport()
        {
            // 清除报表过滤临时表
            this.DropTempTable();
            // The temporary tables are handled before the base class closes the report.
            base.CloseReport();
        }

        /// <summary>
        /// 生成完整数据临时表结构
        /// </summary>
        private void CreateFullTbl()
        {
            // A new temporary table name is requested for each query and kept in tmpFullTbl for
            // GetListRecord, the two update steps, GetDetailDataSql and DropTempTable.
            IDBService service = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            // Every row gets its own FGUID through NEWID, which UpdateCreatorAndApproverName uses
            // as the merge key; quantity columns are DECIMAL(23,10), the same size as the
            // TO_DECIMAL casts in GetDetailDataSql.
            this.tmpFullTbl = service.CreateTemporaryTableName(this.Context);
            //需求越来越大，后面能不修改表结构就不修改了，目前存放全量库存
            string fullTableSql = string.Format(
    @" CREATE TABLE {0} ( 
    FSTOCKOUTORGID INT NOT NULL DEFAULT(0),
    FSTOCKOUTORGNUMBER NVARCHAR(255) NULL, 
    FSTOCKOUTORGNAME NVARCHAR(255) NULL, 
    FSTOCKINORGID INT NOT NULL DEFAULT(0),
    FMATERIALID INT NOT NULL DEFAULT(0),
    FMATERIALNUMBER NVARCHAR(255) NULL, 
    FAUXPROPID NVARCHAR(255) NULL,   
    FBOMID NVARCHAR(255) NULL, 
    FLOTNO NVARCHAR(255) NULL, 
    FMTONO NVARCHAR(255) NULL, 
    FPRODUCEDATE DATETIME NULL, 
    FEXPIRYDATE DATETIME NULL, 
    FSTOCKOUTID INT NOT NULL DEFAULT(0), 
    FSTOCKOUTNUMBER NVARCHAR(255) NULL, 
    FSTOCKOUTLOCID NVARCHAR(255) NULL, 
    FSTOCKSTATUSOUTID INT NOT NULL DEFAULT(0),
    FOWNERTYPEOUTID VARCHAR(36) NULL, 
    FOWNERTYPEOUTNAME VARCHAR(36) NULL, 
    FOWNEROUTID VARCHAR(36) NULL, 
    FOWNERNUMBER VARCHAR(36) NULL, 
    FOWNERNAME VARCHAR(36) NULL, 
    FKEEPERTYPEOUTID VARCHAR(36) NULL, 
    FKEEPEROUTID NVARCHAR(36) NULL,
    FDESTSTOCKID INT NOT NULL DEFAULT(0),   
    FDESTSTOCKLOCID NVARCHAR(255) NULL, 
    FSRCSTOCKSTATUSID INT NOT NULL DEFAULT(0),
    FOWNERTYPEINID VARCHAR(36) NULL, 
    FOWNERINID VARCHAR(36) NULL, 
    FKEEPERTYPEINID VARCHAR(36) NULL, 
    FKEEPERINID NVARCHAR(36) NULL,
    FDATE DATETIME NOT NULL,
    FCREATEDATE DATETIME NOT NULL,
    FCREATORID INT NOT NULL DEFAULT(0), 
    FCREATORNumber VARCHAR(100) NULL,
    FCREATORName NVARCHAR(100) NULL,
    FAPPROVERID INT NOT NULL DEFAULT(0), 
    FAPPROVERNumber VARCHAR(100) NULL,
    FAPPROVERName NVARCHAR(100) NULL,
    FAPPROVEDATE DATETIME NOT NULL,
    FBILLTYPE VARCHAR(36) NULL, 
    FBILLNO VARCHAR(50) NULL, 
    FBILLID INT NULL DEFAULT(0), 
    FDOCUMENTSTATUS VARCHAR(36) NULL, 
    FTRANSFERBIZTYPE VARCHAR(36), 
    FTRANSFERDIRECT VARCHAR(36), 
    FVESTONWAY VARCHAR(36), 
    FBASEUNITID INT NOT NULL DEFAULT(0), 
    FSTOCKUNITID INT NOT NULL DEFAULT(0), 
    FSECUNITID INT NOT NULL DEFAULT(0),  
    FOUTBASEQTY DECIMAL(23,10) NULL, 
    FOUTQTY DECIMAL(23,10) NULL, 
    FOUTSECQTY DECIMAL(23,10) NULL, 
    FINBASEQTY DECIMAL(23,10) NULL, 
    FINQTY DECIMAL(23,10) NULL,
    FINSECQTY DECIMAL(23,10) NULL, 
    FPATHLOSSBASEQTY DECIMAL(23,10) NULL, 
    FPATHLOSSQTY DECIMAL(23,10) NULL, 
    FPATHLOSSSECQTY DECIMAL(23,10) NULL, 
    FNOTINBASEQTY DECIMAL(23,10) NULL, 
    FNOTINQTY DECIMAL(23,10) NULL, 
    FNOTINSECQTY DECIMAL(23,10) NULL,
    FAMOUNT DECIMAL(23,10) NULL,
    FAMOUNT_IN DECIMAL(23,10) NULL,
    FAMOUNT_NOTIN DECIMAL(23,10) NULL,
    FORDERBY INT NOT NULL DEFAULT(0),
    FGUID VARCHAR(36) NOT NULL DEFAULT(NEWID()),
    FFORMID VARCHAR(36) NULL,   
    FBILLSEQID  VARCHAR(50) NULL)
    ", this.tmpFullTbl);
            // The CREATE TABLE runs with the ambient transaction suppressed, so the DDL takes no
            // part in any transaction the caller has open.
            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(this.Context, fullTableSql);
                scope.Complete();
            }
        }

        /// <summary>
        /// 生成明细数据临时表结构
        /// </summary>
        private void CreateDataTbl()
        {
            IDBService service = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            // The detail table has the full table's columns plus the names, numbers, unit factors
            // and precisions looked up in GetDetailDataSql.
            this.tmpRptTbl = service.CreateTemporaryTableName(this.Context);
            //需求越来越大，后面能不修改表结构就不修改了，目前存放全量库存-放宽点
            string detailTableSql = string.Format(
                @" CREATE TABLE {0} ( 
    FSTOCKOUTORGID INT NOT NULL DEFAULT(0),
    FSTOCKOUTORGNUMBER NVARCHAR(255) NULL, 
    FSTOCKOUTORGNAME NVARCHAR(255) NULL, 
    FSTOCKINORGID INT NOT NULL DEFAULT(0),
    FSTOCKINORGNUMBER NVARCHAR(255) NULL, 
    FSTOCKINORGNAME NVARCHAR(255) NULL, 
    FMATERIALID INT NOT NULL DEFAULT(0),
    FMATERIALNUMBER NVARCHAR(255) NULL, 
    FMATERIALNAME NVARCHAR(255) NULL, 
    FMATERIALMODEL NVARCHAR(255) NULL, 
    FERPCLSID  NVARCHAR(100)  NULL,    
    FMATERIALGROUP_FNUMBER  NVARCHAR(255)  NOT NULL DEFAULT(' '), 
    FMATERIALGROUP  NVARCHAR(255)  NOT NULL DEFAULT(' '),   
    FMATERIALTYPEID INT NOT NULL DEFAULT(0), 
    FMATERIALTYPENAME  NVARCHAR(100)  NULL, 
    FAUXPROPID NVARCHAR(255) NULL,   
    FAUXPROPIDR NVARCHAR(255) NULL,   
    FBOMID NVARCHAR(255) NULL, 
    FBOMNO NVARCHAR(100)  NULL, 
    FLOTNO NVARCHAR(255) NULL, 
    FMTONO NVARCHAR(255) NULL, 
    FPRODUCEDATE DATETIME NULL, 
    FEXPIRYDATE DATETIME NULL, 
    FSTOCKOUTID INT NOT NULL DEFAULT(0), 
    FSTOCKOUTNUMBER NVARCHAR(255) NULL, 
    FSTOCKOUTNAME NVARCHAR(255) NULL, 
    FSTOCKOUTGROUP NVARCHAR(255) NULL,
    FSTOCKOUTLOCID NVARCHAR(255) NULL, 
    FSTOCKOUTLOCIDR INT NOT NULL DEFAULT(0),
    FSTOCKSTATUSOUTID INT NOT NULL DEFAULT(0),
    FSTOCKSTATUSOUTNUMBER NVARCHAR(100) NULL, 
    FSTOCKSTATUSOUTNAME NVARCHAR(100) NULL, 
    FOWNERTYPEOUTID VARCHAR(36) NULL, 
    FOWNERTYPEOUTNAME VARCHAR(36) NULL, 
    FOWNEROUTID VARCHAR(36) NULL, 
    FOWNEROUTNUMBER VARCHAR(36) NULL, 
    FOWNEROUTNAME VARCHAR(36) NULL, 
    FKEEPERTYPEOUTID VARCHAR(36) NULL, 
    FKEEPERTYPEOUTNAME NVARCHAR(100) NULL, 
    FKEEPEROUTID NVARCHAR(36) NULL,
    FKEEPEROUTNUMBER NVARCHAR(100) NULL, 
    FKEEPEROUTNAME NVARCHAR(255) NULL, 
    FDESTSTOCKID INT NOT NULL DEFAULT(0),   
    FDESTSTOCKNUMBER NVARCHAR(255) NULL, 
    FDESTSTOCKNAME NVARCHAR(255) NULL, 
    FSTOCKINGROUP NVARCHAR(255) NULL,
    FDESTSTOCKLOCID NVARCHAR(255) NULL, 
    FDESTSTOCKLOCIDR INT NOT NULL DEFAULT(0), 
    FSRCSTOCKSTATUSID INT NOT NULL DEFAULT(0),
    FSRCSTOCKSTATUSNUMBER NVARCHAR(100) NULL, 
    FSRCSTOCKSTATUSNAME NVARCHAR(100) NULL, 
    FOWNERTYPEINID VARCHAR(36) NULL, 
    FOWNERTYPEINNAME VARCHAR(36) NULL, 
    FOWNERINID VARCHAR(36) NULL, 
    FOWNERINNUMBER VARCHAR(36) NULL, 
    FOWNERINNAME VARCHAR(36) NULL, 
    FKEEPERTYPEINID VARCHAR(36) NULL, 
    FKEEPERTYPEINNAME NVARCHAR(100) NULL, 
    FKEEPERINID NVARCHAR(36) NULL,
    FKEEPERINNUMBER NVARCHAR(100) NULL, 
    FKEEPERINNAME NVARCHAR(255) NULL, 
    FDATE DATETIME NOT NULL,
    FCREATEDATE DATETIME NOT NULL,
    FCREATORID INT NOT NULL DEFAULT(0), 
    FCREATORNumber VARCHAR(100) NULL,
    FCREATORName NVARCHAR(100) NULL,
    FAPPROVERID INT NOT NULL DEFAULT(0), 
    FAPPROVERNumber VARCHAR(100) NULL,
    FAPPROVERName NVARCHAR(100) NULL,
    FAPPROVEDATE DATETIME NOT NULL,
    FBILLTYPE VARCHAR(36) NULL, 
    FBILLNO VARCHAR(50) NULL, 
    FBILLID INT NULL DEFAULT(0), 
    FDOCUMENTSTATUS VARCHAR(36) NULL, 
    FTRANSFERBIZTYPE VARCHAR(36), 
    FTRANSFERDIRECT VARCHAR(36), 
    FVESTONWAY VARCHAR(36), 
    FBASEUNITID INT NOT NULL DEFAULT(0), 
    FSTOCKUNITID INT NOT NULL DEFAULT(0), 
    FSECUNITID INT NOT NULL DEFAULT(0),  
    FBASEUNITNAME NVARCHAR(100) NULL,
    FSTOCKUNITNAME NVARCHAR(100) NULL,
    FSECUNITNAME NVARCHAR(100) NULL,
    FOUTBASEQTY DECIMAL(23,10) NULL, 
    FOUTQTY DECIMAL(23,10) NULL, 
    FOUTSECQTY DECIMAL(23,10) NULL, 
    FINBASEQTY DECIMAL(23,10) NULL, 
    FINQTY DECIMAL(23,10) NULL,
    FINSECQTY DECIMAL(23,10) NULL, 
    FPATHLOSSBASEQTY DECIMAL(23,10) NULL, 
    FPATHLOSSQTY DECIMAL(23,10) NULL, 
    FPATHLOSSSECQTY DECIMAL(23,10) NULL, 
    FNOTINBASEQTY DECIMAL(23,10) NULL, 
    FNOTINQTY DECIMAL(23,10) NULL, 
    FNOTINSECQTY DECIMAL(23,10) NULL,
    FAMOUNT DECIMAL(23,10) NULL,
    FAMOUNT_IN DECIMAL(23,10) NULL,
    FAMOUNT_NOTIN DECIMAL(23,10) NULL,
    FSTOREURNUM DECIMAL(23,10) NULL DEFAULT(0),   
    FSTOREURNOM DECIMAL(23,10) NULL DEFAULT(1), 
    FBASEUNITPRE INT NOT NULL DEFAULT(0), 
    FSTOCKUNITPRE INT NOT NULL DEFAULT(0), 
    FSECUNITPRE INT NOT NULL DEFAULT(0), 
    FORDERBY INT NOT NULL DEFAULT(0),
    FGUID VARCHAR(36) NOT NULL DEFAULT(NEWID()),
    FFORMID VARCHAR(36) NULL,   
    FBILLSEQID VARCHAR(50) NULL)
    ", this.tmpRptTbl);
            // As with the full table, the DDL runs outside any ambient transaction.
            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(this.Context, detailTableSql);
                scope.Complete();
            }
        }

        /// <summary>
        /// Target column list for the detail INSERT. It must name the detail table's columns in the
        /// same order as strCommonColumn in GetDetailDataSql, because values are matched by
        /// position.
        /// </summary>
        protected override string GetRptFieldSql(bool regexNull = false)
        {
            StringBuilder rpFieldSql = new StringBuilder();
            rpFieldSql.AppendLine(" FSTOCKOUTORGID, FSTOCKOUTORGNUMBER, FSTOCKOUTORGNAME, FSTOCKINORGID, FSTOCKINORGNUMBER, FSTOCKINORGNAME,");
            rpFieldSql.AppendLine(" FMATERIALID,FMATERIALNUMBER,FMATERIALNAME,FMATERIALMODEL,FERPCLSID,FMATERIALGROUP_FNUMBER,FMATERIALGROUP,FMATERIALTYPEID,FMATERIALTYPENAME,FAUXPROPID,FAUXPROPIDR,FBOMID,FBOMNO,FLOTNO,FMTONO,FPRODUCEDATE,FEXPIRYDATE,");
            rpFieldSql.AppendLine(" FSTOCKOUTID,FSTOCKOUTNUMBER,FSTOCKOUTNAME, FSTOCKOUTGROUP,FSTOCKOUTLOCID,FSTOCKOUTLOCIDR,FSTOCKSTATUSOUTID,FSTOCKSTATUSOUTNUMBER,FSTOCKSTATUSOUTNAME,FDESTSTOCKID,FDESTSTOCKNUMBER,FDESTSTOCKNAME,FSTOCKINGROUP,FDESTSTOCKLOCID,FDESTSTOCKLOCIDR,FSRCSTOCKSTATUSID,FSRCSTOCKSTATUSNUMBER,FSRCSTOCKSTATUSNAME,");
            rpFieldSql.AppendLine(" FOWNERTYPEOUTID,FOWNERTYPEOUTNAME,FOWNEROUTID,FOWNEROUTNUMBER,FOWNEROUTNAME,FKEEPERTYPEOUTID, FKEEPERTYPEOUTNAME, FKEEPEROUTID, FKEEPEROUTNUMBER, FKEEPEROUTNAME,");
            rpFieldSql.AppendLine(" FOWNERTYPEINID, FOWNERTYPEINNAME, FOWNERINID, FOWNERINNUMBER, FOWNERINNAME,FKEEPERTYPEINID, FKEEPERTYPEINNAME, FKEEPERINID, FKEEPERINNUMBER, FKEEPERINNAME,");
            rpFieldSql.AppendLine(" FDATE,FCREATEDATE,FCREATORID,FCREATORNumber,FCREATORName,FAPPROVERID,FAPPROVERNumber,FAPPROVERName,FAPPROVEDATE,FBILLTYPE, FBILLNO,FBILLID, FDOCUMENTSTATUS, FTRANSFERBIZTYPE, FTRANSFERDIRECT, FVESTONWAY, ");
            rpFieldSql.AppendLine(" FBASEUNITID,FSTOCKUNITID,FSECUNITID,FBASEUNITNAME,FSTOCKUNITNAME,FSECUNITNAME," + 
                "FOUTBASEQTY,FOUTQTY,FOUTSECQTY,FINBASEQTY,FINQTY,FINSECQTY,FPATHLOSSBASEQTY, FPATHLOSSQTY, FPATHLOSSSECQTY, FNOTINBASEQTY, FNOTINQTY, FNOTINSECQTY, " +
                "FAMOUNT,FAMOUNT_IN,FAMOUNT_NOTIN,FSTOREURNUM, FSTOREURNOM, FBASEUNITPRE, FSTOCKUNITPRE, FSECUNITPRE, FORDERBY,FGUID, FFORMID, FBILLSEQID");
            return rpFieldSql.ToString();
        }

        /// <summary>
        /// 根据明细临时表生成报表数据
        /// </summary>
        /// <param name="tableName">报表数据表</param>
        /// <param name="strOrderBy">排序</param>
        private void SetRptData(string tableName, string strOrderBy)
        {
            // Copies tmpRptTbl into the report table with SELECT ... INTO, which creates
            // tableName; every detail column comes along, followed by the sequence column.
            List<SqlObject> sqlList = new List<SqlObject>();
            StringBuilder rptDataSql = new StringBuilder();
            // Default order: outbound organization, material, date, bill number, then entry
            // sequence.
            if (string.IsNullOrWhiteSpace(strOrderBy))
            {
                strOrderBy = " FSTOCKOUTORGNUMBER ASC,FMATERIALNUMBER ASC,FDATE ASC, FBILLNO ASC, FBILLSEQID ASC ";
            }
            // KSQL_SEQ from the base class is formatted with the chosen order and added as one
            // extra column.
            KSQL_SEQ = string.Format(KSQL_SEQ, strOrderBy);
            rptDataSql.AppendFormat("SELECT {0}.*,{1} INTO {2}  ", this.tmpRptTbl, KSQL_SEQ, tableName);
            rptDataSql.AppendFormat("FROM {0} ", this.tmpRptTbl);
            // The extra filter applies only to this copy, after SetMoreFilterFormat has joined in
            // the extension columns it needs.
            if (!string.IsNullOrWhiteSpace(this.moreFilter))
            {
                this.SetMoreFilterFormat();
                rptDataSql.AppendLine(this.moreFilterFormat);
            }
            // ORDER BY uses the same string as the sequence column, so the two orders agree.
            rptDataSql.AppendFormat(" ORDER BY {0} ", strOrderBy);
            sqlList.Add(new SqlObject(rptDataSql.ToString(), new List<SqlParam>()));
            DBUtils.ExecuteBatch(this.Context, sqlList);
        }

        /// <summary>
        /// 生成附加过滤条件（含辅助属性、仓位关联）
        /// </summary>
        protected override void SetMoreFilterFormat()
        {
            // Builds moreFilterFormat as join text followed by a WHERE clause; it stays empty when
            // moreFilter is empty.
            StringBuilder filterSql = new StringBuilder();
            this.moreFilterFormat = string.Empty;
            if (this.moreFilter.Length > 0)
            {
                StringBuilder joinSql = new StringBuilder();
                string idSql = string.Empty;
                IBDFlexService flexService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(this.Context);
                // When the filter mentions FAUXPROPID, the distinct positive auxiliary property
                // ids in the detail table are expanded into a temporary table. Its FAUXPROPIDB
                // column is joined to the detail rows, and GetNewFilter later renames the filter's
                // $$FAuxPropId to that column.
                if (this.moreFilter.ToUpperInvariant().IndexOf("FAUXPROPID") > 0)
                {
                    idSql = string.Format("select distinct FAUXPROPID from {0} where FAUXPROPID > 0 ", this.tmpRptTbl);
                    IList<long> auxPropIds = DBUtils.ExecuteDynamicObject(this.Context, idSql).Select(p => Convert.ToInt64(p["FAUXPROPID"])).ToList();
                    this.tempAuxTableName = flexService.CreateAuxPropData(this.Context, this.auxPropDatas, auxPropIds, "FAUXPROPIDB", 1);
                    // If the service returns no table name, no join is added for that column.
                    if (!ObjectUtils.IsNullOrEmpty(this.tempAuxTableName))
                    {
                        joinSql.AppendFormat(" LEFT JOIN {0} ON {1}.FAUXPROPID={0}.FAUXPROPIDB  ", this.tempAuxTableName, this.tmpRptTbl);
                    }
                }
                // Source locations follow the same pattern, with key column FSTOCKLOCIDB and 0 as
                // the last argument instead of 1.
                if (this.moreFilter.ToUpperInvariant().IndexOf("FSTOCKOUTLOCID") > 0)
                {
                    idSql = string.Format("select distinct FSTOCKOUTLOCID from {0} where FSTOCKOUTLOCID > 0  ", this.tmpRptTbl);
                    IList<long> stockOutLocIds = DBUtils.ExecuteDynamicObject(this.Context, idSql).Select(p => Convert.ToInt64(p["FSTOCKOUTLOCID"])).ToList();
                    this.tempStockLocTableName = flexService.CreateAuxPropData(this.Context, this.stockLocDatas, stockOutLocIds, "FSTOCKLOCIDB", 0);
                    if (!ObjectUtils.IsNullOrEmpty(this.tempStockLocTableName))
                    {
                        joinSql.AppendFormat("  LEFT JOIN {0} ON {1}.FSTOCKOUTLOCID={0}.FSTOCKLOCIDB  ", this.tempStockLocTableName, this.tmpRptTbl);
                    }
                }
                // Destination locations use the same location data and key column name as source
                // locations, but are joined on FDESTSTOCKLOCID.
                if (this.moreFilter.ToUpperInvariant().IndexOf("FDESTSTOCKLOCID") > 0)
                {
                    idSql = string.Format("select distinct FDESTSTOCKLOCID from {0} where FDESTSTOCKLOCID > 0  ", this.tmpRptTbl);
                    IList<long> destStockLocIds = DBUtils.ExecuteDynamicObject(this.Context, idSql).Select(p => Convert.ToInt64(p["FDESTSTOCKLOCID"])).ToList();
                    this.tempDestStockLocTableName = flexService.CreateAuxPropData(this.Context, this.stockLocDatas, destStockLocIds, "FSTOCKLOCIDB", 0);
                    if (!ObjectUtils.IsNullOrEmpty(this.tempDestStockLocTableName))
                    {
                        joinSql.AppendFormat("  LEFT JOIN {0} ON {1}.FDESTSTOCKLOCID={0}.FSTOCKLOCIDB  ", this.tempDestStockLocTableName, this.tmpRptTbl);
                    }
                }
                // The joins come before WHERE so the filter can use the joined key columns.
                filterSql.AppendLine(joinSql.ToString());
                // GetNewFilter swaps the $$ placeholders for the joined key columns before the
                // filter becomes the WHERE clause.
                filterSql.AppendLine(string.Format("  WHERE {0} ", this.GetNewFilter(this.moreFilter)));
            }
            if (filterSql.Length > 0)
            {
                this.moreFilterFormat = filterSql.ToString();
            }
        }

        /// <summary>
        /// 替换附加过滤条件中的扩展字段
        /// </summary>
        /// <param name="strMoreFilter"></param>
        /// <returns></returns>
        public string GetNewFilter(string strMoreFilter)
        {
            // For example, "$$FAuxPropId = 5" becomes "FAUXPROPIDB = 5"; both location
            // placeholders become FSTOCKLOCIDB.
            strMoreFilter = strMoreFilter.Replace("$$FAuxPropId", "FAUXPROPIDB");
            strMoreFilter = strMoreFilter.Replace("$$FStockOutLocId", "FSTOCKLOCIDB");
            strMoreFilter = strMoreFilter.Replace("$$FDestStockLocId", "FSTOCKLOCIDB");
            return strMoreFilter;
        }

        /// <summary>
        /// 分页列表临时表结构
        /// </summary>
        /// <returns></returns>
        private string CreateListTbl()
        {
            // Columns of the page-list table; GetList reads all of them back into pageDt.
            return @"( 
     FSTOCKORGID INT NULL DEFAULT(0), 
     FSTOCKORGNUMBER NVARCHAR(100) NULL, 
     FSTOCKORGNAME NVARCHAR(100) NULL, 
     FOWNERTYPEID VARCHAR(36) NULL, 
     FOWNERTYPENAME NVARCHAR(100) NULL, 
     FOWNERID INT NULL DEFAULT(0), 
     FOWNERNUMBER NVARCHAR(100) NULL, 
     FOWNERNAME NVARCHAR(255) NULL, 
     FORDERBY INT NULL DEFAULT(0),
     FGUID VARCHAR(36) NULL)";
        }
        #endregion

        /// <summary>
        /// 取得列表数据
        /// </summary>
        private void GetListRecord()
        {
            // Fills the full table from audited transfer-out entries (FDOCUMENTSTATUS 'C',
            // FISGENFORIOS '0') that pass comFilter. Subquery TIN sums, per outbound entry (FSID),
            // the base and secondary quantities, amounts and path losses of audited STK_TRANSFERIN
            // entries linked through T_STK_STKTRANSFERINENTRY_LK and dated up to the end date.
            // comFilter is applied there too, which is why the subquery joins TM and baseJoinStr.
            // Entries with no receipt get 0 through ISNULL, and values fill the INSERT columns by
            // position.
            string strSql = string.Format(
                " INSERT /*+ APPEND */ INTO {0} ( \r\n                 FSTOCKOUTORGID,\r\n    FSTOCKOUTORGNUMBER, \r\n    FSTOCKOUTORGNAME, \r\n    FSTOCKINORGID,\r\n    FMATERIALID,\r\n    FMATERIALNUMBER,\r\n    FAUXPROPID,   \r\n    FBOMID, \r\n    FLOTNO, \r\n    FMTONO, \r\n    FPRODUCEDATE, \r\n    FEXPIRYDATE, \r\n    FSTOCKOUTID,\r\n    FSTOCKOUTNUMBER,\r\n    FSTOCKOUTLOCID,\r\n    FSTOCKSTATUSOUTID,\r\n    FOWNERTYPEOUTID, \r\n    FOWNERTYPEOUTNAME, \r\n    FOWNEROUTID, \r\n    FOWNERNUMBER,\r\n    FOWNERNAME, \r\n    FKEEPERTYPEOUTID, \r\n    FKEEPEROUTID,\r\n    FDESTSTOCKID,   \r\n    FDESTSTOCKLOCID,   \r\n    FSRCSTOCKSTATUSID,\r\n    FOWNERTYPEINID, \r\n    FOWNERINID, \r\n    FKEEPERTYPEINID, \r\n    FKEEPERINID,\r\n    FDATE,\r\n    FCREATEDATE,\r\n    FCREATORID, \r\n    FAPPROVERID, \r\n    FAPPROVEDATE,\r\n    FBILLTYPE, \r\n    FBILLNO, \r\n    FBILLID, \r\n    FDOCUMENTSTATUS, \r\n    FTRANSFERBIZTYPE, \r\n    FTRANSFERDIRECT, \r\n    FVESTONWAY, \r\n    FBASEUNITID, \r\n    FSTOCKUNITID, \r\n    FSECUNITID,  \r\n    FOUTBASEQTY, \r\n    FOUTQTY, \r\n    FOUTSECQTY, \r\n    FINBASEQTY, \r\n    FINQTY,\r\n    FINSECQTY, \r\n    FPATHLOSSBASEQTY, \r\n    FPATHLOSSQTY, \r\n    FPATHLOSSSECQTY, \r\n    FNOTINBASEQTY, \r\n    FNOTINQTY, \r\n    FNOTINSECQTY,\r\n    FAMOUNT,\r\n    FAMOUNT_IN,\r\n    FAMOUNT_NOTIN,\r\n    FORDERBY,\r\n    FGUID,\r\n    FFORMID, \r\n    FBILLSEQID\r\n) \r\nSELECT TOUT.FSTOCKORGID FSTOCKOUTORGID,\r\n       TORG.FNUMBER AS FSTOCKOUTORGNUMBER,\r\n       TORGL.FNAME AS FSTOCKOUTORGNAME,\r\n       TOUT.FSTOCKINORGID FSTOCKINORGID,\r\n       TOUTE.FMATERIALID,\r\n       TM.FNUMBER FMATERIALNUMBER,\r\n       TOUTE.FAUXPROPID,\r\n       TOUTE.FBOMID,\r\n       TOUTE.FLOT,\r\n       TOUTE.FMTONO,\r\n       TOUTE.FPRODUCEDATE,\r\n       TOUTE.FEXPIRYDATE,\r\n       TOUTE.FSRCSTOCKID FSTOCKOUTID,\r\n       TBS.FNUMBER FSTOCKOUTNUMBER,\r\n       TOUTE.FSRCSTOCKLOCID FSTOCKOUTLOCID,\r\n       TOUTE.FSRCSTOCKSTATUSID FSTOCKSTATUSOUTID,\r\n       TOUTE.FOWNERTYPEID  FOWNERTYPEOUTID,\r\n       CASE TOUTE.FOWNERTYPEID\r\n         WHEN 'BD_Supplier' THEN N'{3}'\r\n         WHEN 'BD_Customer' THEN N'{4}'\r\n         ELSE N'{5}'\r\n       END  AS FOWNERTYPEOUTNAME,\r\n       TOUTE.FOWNERID FOWNEROUTID,\r\n       TKW.FNumber AS FOWNERNUMBER,\r\n       TKWL.FNAME  AS FOWNERNAME,\r\n       TOUTE.FKEEPERTYPEID FKEEPERTYPEOUTID,\r\n       TOUTE.FKEEPERID FKEEPEROUTID,\r\n       TOUTE.FDESTSTOCKID,\r\n       TOUTE.FDESTSTOCKLOCID,\r\n       TOUTE.FDESTSTOCKSTATUSID FSRCSTOCKSTATUSID,\r\n       TOUTE.FOWNERTYPEINID,\r\n       TOUTE.FOWNERINID,\r\n       TOUTE.FKEEPERTYPEINID,\r\n       FKEEPERINID,\r\n       TOUT.FDATE,\r\n       TOUT.FCREATEDATE,\r\n       TOUT.FCREATORID,\r\n       TOUT.FAPPROVERID,\r\n       TOUT.FAPPROVEDATE,\r\n       TOUT.FBILLTYPEID AS FBILLTYPE,\r\n       TOUT.FBILLNO,\r\n       TOUT.FID,\r\n       TOUT.FDOCUMENTSTATUS,\r\n       TOUT.FTRANSFERBIZTYPE,\r\n       TOUT.FTRANSFERDIRECT,\r\n       TOUT.FVESTONWAY,\r\n       TOUTE.FBASEUNITID,\r\n       TMS.FSTOREUNITID,\r\n       TOUTE.FSECUNITID,\r\n       TOUTE.FBASEQTY AS FOUTBASEQTY,\r\n       0 AS FOUTQTY,\r\n       TOUTE.FSECQTY AS FOUTSECQTY,\r\n       ISNULL(TIN.FINBASEQTY, 0) AS FINBASEQTY,\r\n       0 AS FINQTY,\r\n       ISNULL(TIN.FINSECQTY, 0) AS FINBASEQTY,\r\n       ISNULL(TIN.FPATHLOSSBASEQTY, 0) AS FPATHLOSSBASEQTY,\r\n       0 AS FPATHLOSSQTY,\r\n       ISNULL(TIN.FPATHLOSSSECQTY, 0) AS FPATHLOSSSECQTY,\r\n       0 AS FNOTINBASEQTY,\r\n       0 AS FNOTINQTY,\r\n       0 AS FNOTINSECQTY,\r\n       ISNULL(TOUTE.FAMOUNT, 0) AS FAMOUNT,\r\n\t   ISNULL(TIN.FAMOUNT_IN, 0) AS FAMOUNT_IN,\r\n\t   (ISNULL(TOUTE.FAMOUNT, 0) - ISNULL(TIN.FAMOUNT_IN, 0)) AS FAMOUNT_NOTIN,\r\n       CASE TOUTE.FOWNERTYPEID\r\n         WHEN 'BD_Supplier' THEN 100\r\n         WHEN 'BD_Customer' THEN 200\r\n         ELSE 0\r\n       END                           AS FORDERBY,\r\n       Newid()                       AS FGUID,\r\n       TOUT.FOBJECTTYPEID            AS FFORMID,\r\n       TOUTE.FSEQ FBILLSEQID\r\nFROM   T_STK_STKTRANSFEROUT TOUT\r\n       INNER JOIN T_STK_STKTRANSFEROUTENTRY TOUTE ON TOUT.FID = TOUTE.FID\r\n       LEFT JOIN (SELECT LK.FSID,\r\n                    SUM(TINE.FBASEQTY)         AS FINBASEQTY,\r\n                    SUM(TINE.FSECQTY)          AS FINSECQTY,\r\n                    SUM(TINE.FAMOUNT)          AS FAMOUNT_IN,\r\n                    SUM(TINE_T.FBASEPATHLOSSQTY) AS FPATHLOSSBASEQTY,\r\n                    SUM(TINE_T.FSECPATHLOSSQTY)  AS FPATHLOSSSECQTY\r\n             FROM   T_STK_STKTRANSFEROUT TOUT\r\n                    INNER JOIN T_STK_STKTRANSFEROUTENTRY TOUTE ON TOUT.FID = TOUTE.FID\r\n                    INNER JOIN T_STK_STKTRANSFERINENTRY_LK LK ON LK.FSID = TOUTE.FENTRYID\r\n\t\t\t\t\tINNER JOIN T_STK_STKTRANSFERINENTRY_T TINE_T ON LK.FENTRYID = TINE_T.FENTRYID\r\n\t\t\t\t\tINNER JOIN T_STK_STKTRANSFERINENTRY TINE ON TINE.FENTRYID = TINE_T.FENTRYID\r\n\t\t\t\t\tINNER JOIN T_STK_STKTRANSFERIN TIN ON TINE_T.FID = TIN.FID\r\n                    LEFT JOIN T_BD_MATERIAL TM ON TOUTE.FMATERIALID = TM.FMATERIALID\r\n                    {8}\r\n             WHERE TOUT.FISGENFORIOS = '0' AND TOUT.FDOCUMENTSTATUS = 'C' \r\n                    AND TIN.FDOCUMENTSTATUS = 'C' AND TIN.FOBJECTTYPEID = 'STK_TRANSFERIN'AND TIN.FISGENFORIOS = '0'\r\n                    AND {1} AND {2}\r\n             GROUP BY FSID) TIN\r\n         ON TIN.FSID = TOUTE.FENTRYID\r\n       LEFT JOIN T_BD_MATERIAL TM ON TOUTE.FMATERIALID = TM.FMATERIALID\r\n       LEFT JOIN T_BD_MATERIALSTOCK TMS ON TMS.FMATERIALID = TOUTE.FMATERIALID\r\n       LEFT JOIN T_BD_STOCK TBS ON TBS.FSTOCKID = TOUTE.FSRCSTOCKID\r\n       LEFT JOIN T_ORG_ORGANIZATIONS TORG ON TOUT.FSTOCKORGID = TORG.FORGID\r\n       LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID = TORGL.FORGID AND TORGL.FLOCALEID = 2052\r\n       LEFT JOIN {6} TKW ON TOUTE.FOWNERID = TKW.FITEMID\r\n       LEFT JOIN {7} TKWL ON TOUTE.FOWNERID = TKWL.FITEMID AND TKWL.FLOCALEID = 2052\r\n       WHERE TOUT.FISGENFORIOS = '0' AND TOUT.FDOCUMENTSTATUS = 'C' AND {2} \r\n", this.tmpFullTbl,
                    this.endDateFilter,
                this.comFilter,
                ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM),
                ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM),
                ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM),
                "V_ITEMCLASS_OWNER", "V_ITEMCLASS_OWNER_L", this.baseJoinStr);
            // Stock-unit quantities and FNOTINBASEQTY are inserted as 0 and derived later, in
            // UpdateTmpFullTblNotInQty and GetDetailDataSql. The not-received amount is computed
            // at once: an out amount of 500 with 300 received gives 200. The owner sort value is
            // 100 for suppliers, 200 for customers and 0 otherwise.
            DBUtils.Execute(this.Context, strSql);

        }

        /// <summary>
        /// 插入当前页数据
        /// </summary>
        /// <param name="tmpListTbl"></param>
        private void GetListRecordSimple(string tmpListTbl)
        {

            // Chooses the DISTINCT columns for the page list. Split columns keep their values, and
            // the others are replaced by constants 0 or '0'.
            string strGroupBy = string.Empty;
            if (this.isSplitPageByOwner)
            {
                if (IsSplitPageByOrg)
                {
                    // Organization and owner keep their values, so each organization and owner
                    // pair becomes its own page.
                    strGroupBy += " FSTOCKOUTORGID,FOWNERTYPEOUTID,FOWNEROUTID ";
                }
                else
                {
                    // Owner only: the organization becomes 0, so the same owner in different
                    // organizations shares one page.
                    strGroupBy += " 0 AS FSTOCKOUTORGID,FOWNERTYPEOUTID,FOWNEROUTID ";
                }
            }
            else if (IsSplitPageByOrg)
            {
                // Organization only: the owner columns become constants, so all owners of an
                // organization share one page.
                strGroupBy += " FSTOCKOUTORGID,'0' AS FOWNERTYPEOUTID, 0 AS FOWNEROUTID ";
            }
            else
            {
                // No split: every column is a constant, and DISTINCT yields a single page.
                strGroupBy += " 0 AS FSTOCKOUTORGID,'0' AS FOWNERTYPEOUTID,0 AS FOWNEROUTID ";
            }
            // Each distinct group gets its organization and owner names, in the user's language,
            // and follows the same owner type name and sort value rules as GetListRecord.
            string strSql = string.Format(
                " INSERT /*+ APPEND */ INTO {0} ( \r\n                 FSTOCKORGID,\r\n                 FOWNERTYPEID,\r\n                 FOWNERID,\r\n                 FSTOCKORGNUMBER,           \r\n                 FSTOCKORGNAME, \r\n                 FOWNERTYPENAME, \r\n                 FOWNERNUMBER,\r\n                 FOWNERNAME,         \r\n                 FORDERBY,                  \r\n                 FGUID\r\n                 ) \r\nSELECT T1.FSTOCKOUTORGID,T1.FOWNERTYPEOUTID,T1.FOWNEROUTID, TORG.FNUMBER AS FSTOCKORGNUMBER, TORGL.FNAME AS FSTOCKORGNAME, \r\n                 CASE T1.FOWNERTYPEOUTID WHEN 'BD_Supplier' THEN N'{3}' WHEN 'BD_Customer' THEN N'{4}' ELSE N'{5}' END AS FOWNERTYPENAME, \r\n                 TKW.FNumber AS FOWNERNumber,TOWNERL.FNAME AS FOWNERNAME,       \r\n                 CASE T1.FOWNERTYPEOUTID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END AS FORDERBY,                  \r\n                 NEWID() AS FGUID\r\n                 FROM (SELECT DISTINCT {8} FROM {1} ) T1                 \r\n                 LEFT JOIN T_ORG_ORGANIZATIONS TORG ON T1.FSTOCKOUTORGID=TORG.FORGID \r\n                 LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID=TORGL.FORGID AND TORGL.FLOCALEID= {2}\r\n                 LEFT JOIN {6} TKW ON T1.FOWNEROUTID=TKW.FITEMID\r\n                 LEFT JOIN {7} TOWNERL ON T1.FOWNEROUTID=TOWNERL.FITEMID AND TOWNERL.FLOCALEID={2}      \r\n",
                tmpListTbl,
                this.tmpFullTbl, this.Context.UserLocale.LCID,
                ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM),
                ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM),
                ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM),
                "V_ITEMCLASS_OWNER", "V_ITEMCLASS_OWNER_L", strGroupBy);
            DBUtils.Execute(this.Context, strSql);
        }
        /// <summary>
        /// Builds a closed range on a number column from two base data selections, doubling any
        /// single quote in a number. For example, begin "A01" and end "A09" give
        /// TM.FNUMBER&gt;=N'A01' joined with TM.FNUMBER&lt;=N'A09'. An empty selection leaves out
        /// that bound.
        /// </summary>
        private string GetDynamicObjectFilter(string filterKey, DynamicObject from, DynamicObject to)
        {
            string filterStr = string.Empty;
            if (GetDataByKey(from, "Number").Length > 0)
            {
                filterStr = string.Format("{0}>=N'{1}'", filterKey, from["Number"].ToString().Replace("'", "''"));
            }
            if (GetDataByKey(to, "Number").Length > 0)
            {
                filterStr = JoinFilterString(filterStr, string.Format("{0}<=N'{1}'", filterKey, to["Number"].ToString().Replace("'", "''")));
            }
            return filterStr;
        }

        /// <summary>
        /// 只保留数字编号，避免拼接到SQL中的非法内容
        /// </summary>
        /// <param name="ids">以逗号分隔的编号</param>
        /// <returns></returns>
        private static string GetSafeIdList(string ids)
        {
            // Keeps only the parts that parse as long integers. For example, "12, x,7" gives
            // "12,7", while null, empty or all non-numeric input gives "0", so the IN list is
            // never empty.
            List<string> safeIds = new List<string>();
            foreach (string part in (ids ?? string.Empty).Split(','))
            {
                long id;
                if (long.TryParse(part.Trim(), out id))
                {
                    safeIds.Add(id.ToString());
                }
            }
            return safeIds.Count > 0 ? string.Join(",", safeIds) : "0";
        }

        /// <summary>
        /// Maps each id column to the number or name column shown in its place.
        /// </summary>
        protected override void SetDspInsteadColumns()
        {
            // A new dictionary replaces any earlier mapping, so this list is the complete set.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns = new Dictionary<string, string>();
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMATERIALNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKOUTORGID", "FSTOCKOUTORGNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKINORGID", "FSTOCKINORGNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKOUTID", "FSTOCKOUTNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FDESTSTOCKID", "FDESTSTOCKNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALTYPEID", "FMATERIALTYPENAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKSTATUSOUTID", "FSTOCKSTATUSOUTNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSRCSTOCKSTATUSID", "FSRCSTOCKSTATUSNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBOMID", "FBOMNO");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBASEUNITID", "FBASEUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKUNITID", "FSTOCKUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSECUNITID", "FSECUNITNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERTYPEOUTID", "FOWNERTYPEOUTNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERTYPEINID", "FOWNERTYPEINNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNEROUTID", "FOWNEROUTNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERINID", "FOWNERINNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERTYPEOUTID", "FKEEPERTYPEOUTNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERTYPEINID", "FKEEPERTYPEINNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPEROUTID", "FKEEPEROUTNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERINID", "FKEEPERINNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FCREATORID", "FCREATORNumber");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FAPPROVERID", "FAPPROVERNumber");
        }

        /// <summary>
        /// 设置小数控制列
        /// </summary>
        protected void SetDecimalControl()
        {
            // Links each quantity column to a precision column that GetDetailDataSql fills from
            // T_BD_UNIT.FPRECISION: base quantities to FBASEUNITPRE, stock quantities to
            // FSTOCKUNITPRE and secondary quantities to FSECUNITPRE.
            Kingdee.BOS.Core.Report.DecimalControlField dcf;
            List<DecimalControlField> listDecimalControlField = new List<DecimalControlField>();
            //基本单位精度（分母精度）
            dcf = new DecimalControlField();
            dcf.ByDecimalControlFieldName = "FOUTBASEQTY";//基本单位数量
            dcf.DecimalControlFieldName = "FBASEUNITPRE";//基本单位精度
            listDecimalControlField.Add(dcf);
            dcf = new DecimalControlField();
            dcf.ByDecimalControlFieldName = "FINBASEQTY";
            dcf.DecimalControlFieldName = "FBASEUNITPRE";
            listDecimalControlField.Add(dcf);
            dcf = new DecimalControlField();
            dcf.ByDecimalControlFieldName = "FPATHLOSSBASEQTY";
            dcf.DecimalControlFieldName = "FBASEUNITPRE";
            listDecimalControlField.Add(dcf);
            dcf = new DecimalControlField();
            dcf.ByDecimalControlFieldName = "FNOTINBASEQTY";
            dcf.DecimalControlFieldName = "FBASEUNITPRE";
            listDecimalControlField.Add(dcf);

            //库存单位精度（分子精度）
            dcf = new DecimalControlField();
            dcf.ByDecimalControlFieldName = "FOUTQTY";
            dcf.DecimalControlFieldName = "FSTOCKUNITPRE";
            listDecimalControlField.Add(dcf);
            dcf = new DecimalControlField();
            dcf.ByDecimalControlFieldName = "FINQTY";
            dcf.DecimalControlFieldName = "FSTOCKUNITPRE";
            listDecimalControlField.Add(dcf);
            dcf = new DecimalControlField();
            dcf.ByDecimalControlFieldName = "FPATHLOSSQTY";
            dcf.DecimalControlFieldName = "FSTOCKUNITPRE";
            listDecimalControlField.Add(dcf);
            dcf = new DecimalControlField();
            dcf.ByDecimalControlFieldName = "FNOTINQTY";
            dcf.DecimalControlFieldName = "FSTOCKUNITPRE";
            listDecimalControlField.Add(dcf);

            //辅助单位精度
            dcf = new DecimalControlField();
            dcf.ByDecimalControlFieldName = "FOUTSECQTY";
            dcf.DecimalControlFieldName = "FSECUNITPRE";
            listDecimalControlField.Add(dcf);
            dcf = new DecimalControlField();
            dcf.ByDecimalControlFieldName = "FINSECQTY";
            dcf.DecimalControlFieldName = "FSECUNITPRE";
            listDecimalControlField.Add(dcf);
            dcf = new DecimalControlField();
            dcf.ByDecimalControlFieldName = "FPATHLOSSSECQTY";
            dcf.DecimalControlFieldName = "FSECUNITPRE";
            listDecimalControlField.Add(dcf);
            dcf = new DecimalControlField();
            dcf.ByDecimalControlFieldName = "FNOTINSECQTY";
            dcf.DecimalControlFieldName = "FSECUNITPRE";
            listDecimalControlField.Add(dcf);

            this.ReportProperty.DecimalControlFieldList = listDecimalControlField;
        }

        /// <summary>
        /// 重新填充差异数 -分步式调拨/分步式调拨（跨组织）使用分步式转仓单数据需要修正差异
        /// </summary>
        private void UpdateTmpFullTblNotInQty()
        {
            // Only the base-unit difference is derived here. GetDetailDataSql derives FNOTINQTY
            // from it, and FNOTINSECQTY stays as inserted. With the default formula, out 100,
            // received 60 and path loss 5 give 35; with formula "2" the same row gives 40.
            string sql = string.Format("UPDATE {0} SET FNOTINBASEQTY = FOUTBASEQTY - FINBASEQTY - FPATHLOSSBASEQTY", this.tmpFullTbl);
            if (NotInCalcFormula == "2")
            {
                sql = string.Format("UPDATE {0} SET FNOTINBASEQTY = FOUTBASEQTY - FINBASEQTY", this.tmpFullTbl);
            }
            DBUtils.Execute(this.Context, sql);
        }
        /// <summary>
        /// 更新创建者与审核者名称
        /// </summary>
        private void UpdateCreatorAndApproverName()
        {
            // Fills the creator and approver columns from T_SEC_USER, matching rows on FGUID. The
            // user's FNAME goes to the *Number columns and FUSERACCOUNT to the *Name columns, and
            // a missing user gives empty strings.
            string sql = string.Format(@"MERGE INTO {0} IT 
                                            USING (
		                                            SELECT a.FGUID,ISNULL(b.FNAME,'') FCREATORNumber,ISNULL(b.FUSERACCOUNT,'') FCREATORName,
		                                            ISNULL(d.FNAME,'') AS FAPPROVERNumber,ISNULL(d.FUSERACCOUNT,'') FAPPROVERName
		                                            FROM {0} a
		                                            LEFT JOIN T_SEC_USER b ON b.FUSERID=a.FCREATORID
		                                            LEFT JOIN T_SEC_USER d ON d.FUSERID=a.FAPPROVERID ) IT2
                                            ON IT.FGUID=IT2.FGUID
                                            WHEN MATCHED THEN
                                            UPDATE SET IT.FCREATORNumber=IT2.FCREATORNumber,IT.FCREATORName=IT2.FCREATORName,
                                                       IT.FAPPROVERNumber=IT2.FAPPROVERNumber,IT.FAPPROVERName=IT2.FAPPROVERName", this.tmpFullTbl);
            DBUtils.Execute(this.Context, sql);
        }
        /// <summary>
        /// 释放本次查询已经产生的临时表
        /// </summary>
        protected void DropTempTable()
        {
            // Covers the full table and the current detail table; GetList has already dropped the
            // page-list table.
            List<string> list = new List<string> { this.tmpFullTbl, this.tmpRptTbl };
            // While _isBusy is set the tables are only emptied and kept; once the report is idle
            // they are dropped through ITemporaryTableService.
            if (this._isBusy)
            {
                // 如果是运行中，考虑并发报表的情况，只清空表数据不删除
                // 清除报表临时数据
                RptCommon.ClearTableData(this.Context, list.ToArray());
            }
            else
            {
                // 运行结束后执行彻底删除
                ITemporaryTableService sercie = ServiceHelper.GetService<ITemporaryTableService>();
                sercie.DropTable(this.Context, new HashSet<string>(list));
            }
        }
        #endregion

        #endregion
    }
}
