/*
 * Builds a stock-age detail report from a scheme's precomputed aging tables. GetList first settles
 * the filter, either from this report's own filter form or, on a drill-down, from the parent
 * report's filter and clicked row. FillRptData then joins the aging rows with master data into the
 * temporary table _tmpRptTable, prices them and, if a quick filter exists, narrows them.
 * FillPageDt returns one row per page, and later calls read the current page's row from
 * CacheDataList at filter.CurrentPosition to build titles and the grouped page table. Every
 * temporary table name ends up in tbNameList, and CloseReport drops them all.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.App.Core;
using IxbeNo.SCM.App.Core.InvAge;
using IxbeNo.SCM.App.Stock.Report;
using IxbeNo.SCM.Contracts;
using IxbeNo.BD.Contracts.FIN;
using System.Collections;
using Kingdee.BOS.Core;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存账龄余额表
    /// </summary>
    public class InvAgeDetail : SysReportBaseService
    {
        /// <summary>
        /// 临时表名称
        /// </summary>
        private string _tmpRptTable = "";

        /// <summary>
        /// Holds the names of every temporary table this report uses: it is handed to
        /// RptHelper.CreateTmpTableName when the report tables are named, and the flex and currency
        /// table names are added to it directly. CloseReport drops them all in one call.
        /// </summary>
        private List<string> tbNameList = new List<string>();

        /// <summary>
        /// 快捷过滤的结果表
        /// </summary>
        private string _tmpQuickTable = "";

        /// <summary>
        /// The user's locale LCID, captured in Initialize; FillRptData uses it for the localized
        /// material-group and material-category names.
        /// </summary>
        private int _localeID;
        /// <summary>
        /// The context captured in Initialize; most SQL runs against it, and CloseReport uses it to
        /// drop the tables.
        /// </summary>
        private Context _ctx;

        /// <summary>
        /// 库存组织归集
        /// </summary>
        private string _stkOrgIdCollect;

        /// <summary>
        /// The bound numbers of the material, warehouse and lot ranges, taken from the filter's
        /// "Number" values in SetQuickFilter. An unset bound is an empty string, and GetPreFilter
        /// adds no condition for it.
        /// </summary>
        private string _materialFrom;
        private string _materialTo;
        private string _stockFrom;
        private string _stockTo;
        private string _lotFrom;
        private string _lotTo;
        /// <summary>
        /// The join texts built by GetMaterialPreJoinSql and GetStockPreJoinSql (aliases E/M and
        /// E/SK), and _preFilter, which holds the AND-prefixed conditions FillRptData appends to
        /// its WHERE clause using that query's aliases I, M and SK.
        /// </summary>
        private string _preMaterialJoinSql;
        private string _preStockJoinSql;
        private string _preFilter;

        /// <summary>
        /// Set to true in SetFilter when the FBASEQTY, FQTY or FAMOUNT column is among the
        /// displayed columns.
        /// </summary>
        private bool _isShowFBaseQty;
        private bool _isShowFStockQty;
        private bool _isShowAmout;

        /// <summary>
        /// Caches for the aux-property text. They are passed by reference to
        /// RptCommon.GetAuxPropExtValues in GetReportData, and auxPropDatas is also passed to
        /// CreateAuxPropData in GetJoinFelxSql.
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> auxPropValues;
        protected FormMetadata flexMetadata;
        protected IViewService iserver;
        protected Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>();
        /// <summary>
        /// The aux-property temporary table returned by CreateAuxPropData. When it is set, the
        /// quick filter joins it on FAUXPROPID and it is queued in tbNameList for dropping.
        /// </summary>
        protected string tempAuxTableName = string.Empty;

        /// <summary>
        /// Stock-location counterparts of the aux-property caches above, used by
        /// GetStockLocExtValues and by the FSTOCKLOCID join in GetJoinFelxSql.
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> stockLocValues;
        protected FormMetadata flexStockLocMetadata;
        protected Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();
        protected string tempStockLocTableName = string.Empty;

        /// <summary>
        /// Upper-case keys of the grouped or displayed columns that need extra data, plus material
        /// type or group keys named in the advanced filter. SetFilter rebuilds it on every run and
        /// checks Contains before adding, so no key appears twice.
        /// </summary>
        private List<string> lstSqlKey = new List<string>();

        /// <summary>
        /// 按货主归集
        /// </summary>
        private bool isPageByOwner = true;

        /// <summary>
        /// 按组织归集
        /// </summary>
        private bool isPageByStockOrg = true;

        /// <summary>
        /// 账龄计算结果表
        /// </summary>
        private string _ageDataTableName = "";
        /// <summary>
        /// The balance table of the task, "TINVAGEBAL" followed by taskId. FillRptData takes
        /// negative balances and FOUTDATE from it, and it is inner-joined, so only inventory ids
        /// present in it reach the report.
        /// </summary>
        private string _ageBalTableName = "";

        /// <summary>
        /// 账龄范围文字提示(大于*)
        /// </summary>
        private string _outRange;

        /// <summary>
        /// 查询日期
        /// </summary>
        private DateTime queryDate;

        /// <summary>
        /// 最早的计算日期
        /// </summary>
        private DateTime minDate;

        /// <summary>
        /// 账龄范围-查询时置的扫描账龄的最大范围，单位同@_rangeUnit
        /// </summary>
        private int _queryRange;

        /// <summary>
        /// 账龄范围-查询时置的扫描账龄的最大范围的单位
        /// </summary>
        private string _rangeUnit;

        /// <summary>
        /// The user's advanced filter string, trimmed and with every "$$" removed. SplitFilter
        /// wraps it in " AND (...) ".
        /// </summary>
        private string _supperFilter;

        /// <summary>
        /// 过滤字符串
        /// </summary>
        private string _filterStr;

        /// <summary>
        /// The data-isolation condition that IBDCommonService returns for this report's rule
        /// configuration. SplitFilter rewrites its table-qualified column names to the bare names
        /// of the report table before appending it.
        /// </summary>
        private string _sBaseDataIsolationSql;

        /// <summary>
        /// 父报表传过来的方案ID
        /// </summary>
        private long schemeId;

        /// <summary>
        /// 父报表传过来的任务ID
        /// </summary>
        private long taskId;

        /// <summary>
        /// 本页面方案ID
        /// </summary>
        private long parSchemeId;

        /// <summary>
        /// The parent report's filter string. On the first load of a drill-down, SetFilter copies
        /// it into this report's FilterString.
        /// </summary>
        private string _parentReportFilterString = "";

        /// <summary>
        /// The cloned custom filter of the parent report, set during a drill-down. When it is
        /// non-null, GetReportTitles reads the scheme from it and SetParentRptFilter narrows its
        /// material and warehouse ranges.
        /// </summary>
        private DynamicObject _parentReportCustomerFilter = null;

        /// <summary>
        /// 从父报表行发过来的过滤值
        /// </summary>
        private string parentFilter = string.Empty;

        /// <summary>
        /// The parent's current page condition (org, owner type, owner) from
        /// CurrentListConditionData. While it is set, GetReportTitles builds the org and owner
        /// titles from it instead of from the cached page rows.
        /// </summary>
        private Dictionary<string, object> _curPageFilter = null;

        /// <summary>
        /// Set to true by BuilderReportSqlAndTempTable whenever a parent filter is present; after
        /// that, SetFilter stops swapping in the parent's filter. Nothing in this class clears it.
        /// </summary>
        private bool _secondFilter;

        /// <summary>
        /// When true, ages and the fallback dull days count one extra day (FDAYS + 1) in
        /// FillRptData.
        /// </summary>
        private bool _curDateIsOne;

        /// <summary>
        /// When false, GetPreFilter excludes materials whose FFORBIDSTATUS is not 'A', and
        /// GetMaterialPreJoinSql adds the material join.
        /// </summary>
        private bool _showForbitMat;

        /// <summary>
        /// True while GetList or a page build is running. It is passed to RptHelper.DropTmpTable
        /// when the report closes.
        /// </summary>
        private bool _isBusy;

        private bool _isViewAmout = true;

        /// <summary>
        /// 报表插件执行初始化动作
        /// </summary>
        public override void Initialize()
        {
            // Sets up a grouped report whose rows link to source bills: FBillTypeID names the
            // form, FBILLID is the bill key and FBILLNO is the primary key, all filled in
            // FillRptData.
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_MOVE;
            this.ReportProperty.IsGroupSummary = true;
            this.ReportProperty.SimpleAllCols = true;
            this.ReportProperty.IsUIDesignerColumns = true;
            this.ReportProperty.FormIdFieldName = "FBillTypeID";
            this.ReportProperty.BillKeyFieldName = "FBILLID";
            this.ReportProperty.PrimaryKeyFieldName = "FBILLNO";
            // The locale and context are captured once here, and later methods depend on them, so
            // Initialize must run before GetList.
            this._localeID = this.Context.UserLocale.LCID;
            this._ctx = this.Context;
            _isViewAmout = true;
            // Registers the columns that hold each row's precision, so quantities, prices and
            // amounts are shown with per-row decimals.
            this.SetDecimalControlField();
            // Each id column is displayed through a readable companion column. For example,
            // FMATERIALID shows FMaterialNumber; FAUXPROP and FSTOCKLOC get their text in
            // GetReportData rather than in SQL.
            DspInsteadColumnsInfo dspInfo = this.ReportProperty.DspInsteadColumnsInfo;
            dspInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMaterialNumber");
            dspInfo.DefaultDspInsteadColumns.Add("FStockOrgId", "FSTOCKORGNUMBER");
            dspInfo.DefaultDspInsteadColumns.Add("FKEEPERTYPEID", "FKEEPERTYPENAME");
            dspInfo.DefaultDspInsteadColumns.Add("FKEEPERID", "FKEEPERNAME");
            dspInfo.DefaultDspInsteadColumns.Add("FBOMID", "FBOMNumber");
            dspInfo.DefaultDspInsteadColumns.Add("FOWNERTYPEID", "FOWNERTYPENAME");
            dspInfo.DefaultDspInsteadColumns.Add("FOWNERID", "FOWNERNAME");
            dspInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNAME");
            dspInfo.DefaultDspInsteadColumns.Add("FSTOCKSTATUSID", "FSTOCKSTATUSNAME");
            dspInfo.DefaultDspInsteadColumns.Add("FMATERIALTYPEID", "FMaterialTypeName");
            dspInfo.DefaultDspInsteadColumns.Add("FAUXPROPID", "FAUXPROP");
            dspInfo.DefaultDspInsteadColumns.Add("FSTOCKLOCID", "FSTOCKLOC");
            dspInfo.DefaultDspInsteadColumns.Add("FCustId", "FCustNAME");
            dspInfo.DefaultDspInsteadColumns.Add("FSupplierId", "FSupplierName");
            dspInfo.DefaultDspInsteadColumns.Add("FDeptId", "FDeptName");
            dspInfo.DefaultDspInsteadColumns.Add("FBillTypeID", "FBillTypeName");
        }

        /// <summary>
        /// 返回报表标题部分数据
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {

            // The scheme title is "Number(Name)", so a scheme numbered S01 and named Std shows
            // "S01(Std)". The scheme comes from the parent's cloned filter during a drill-down,
            // otherwise from this report's own filter.
            DynamicObject queryFilter = filter.FilterParameter.CustomFilter;
            ReportTitles titles = new ReportTitles();
            DynamicObject scheme = null;
            if (this._parentReportCustomerFilter != null)
            {
                scheme = this._parentReportCustomerFilter["SchemeId"] as DynamicObject;
            }
            else
            {
                scheme = (DynamicObject)queryFilter["SchemeId"];
            }

            titles.AddTitle("FAgeScheme", string.Format("{0}({1})", scheme["Number"].ToString(), scheme["Name"].ToString()));
            //当为按某个库存组织下钻以及该组织下的某类货主时，显示库存组织(编码)-货主类型-货主(编码)
            if (_curPageFilter != null)
            {
                // On a drill-down page, the org, owner-type and owner titles come from the
                // parent's page condition; any key missing from it gives an empty title.
                if (_curPageFilter.ContainsKey("FSTOCKORGID"))
                {
                    titles.AddTitle("FStockOrg", string.Format("{0}({1})", _curPageFilter["FStockOrgNumber"].ToString(), _curPageFilter["FStockOrgName"].ToString()));
                }
                else
                {
                    titles.AddTitle("FStockOrg", "");
                }
                if (_curPageFilter.ContainsKey("FOWNERTYPEID"))
                {
                    titles.AddTitle("FOwnerType", ReturnOwnerType(Convert.ToString(_curPageFilter["FOWNERTYPEID"])));
                }
                else
                {
                    titles.AddTitle("FOwnerType", "");
                }
                if (_curPageFilter.ContainsKey("FOWNERID"))
                {
                    titles.AddTitle("FOwner", string.Format("{0}({1})", Convert.ToString(_curPageFilter["FOwnerNumber"]), Convert.ToString(_curPageFilter["FOwnerName"])));
                }
                else
                {
                    titles.AddTitle("FOwner", "");
                }
            }
            //按组织归集以及按某个库存组织归集以及该组织下的某类货主时，显示库存组织(编码)-货主类型-货主(编码)
            else if (this.CacheDataList != null && this.CacheDataList.Count > 0)
            {
                // Otherwise the current page's row comes from the cached page list built by
                // FillPageDt. Only the columns enabled by the paging flags are read, because
                // FillPageDt selects only those columns.
                DataRow drow = this.CacheDataList[filter.CurrentPosition];
                if (isPageByStockOrg)
                {
                    titles.AddTitle("FStockOrg", string.Format("{0}({1})", drow["FStockOrgNumber"].ToString(), drow["FStockOrgName"].ToString()));
                    titles.AddTitle("FSTOCKORGID", drow["FSTOCKORGID"].ToString());
                }
                else
                {
                    titles.AddTitle("FStockOrg", "");
                }
                if (isPageByOwner)
                {
                    titles.AddTitle("FOwnerType", ReturnOwnerType(Convert.ToString(drow["FOWNERTYPEID"])));
                    titles.AddTitle("FOwner", string.Format("{0}({1})", Convert.ToString(drow["FOwnerNumber"]), Convert.ToString(drow["FOwnerName"])));
                }
                else
                {
                    titles.AddTitle("FOwner", "");
                    titles.AddTitle("FOwnerType", "");
                }
            }
            else
            {
                // With no page information at all, the org and owner titles stay blank.
                titles.AddTitle("FStockOrg", "");
                titles.AddTitle("FOwner", "");
                titles.AddTitle("FOwnerType", "");
            }


            // Material and warehouse ranges show "Number(Name)"; lots show bare numbers, via
            // GetTitleNumScrope.
            titles.AddTitle("FMaterialRange", GetTitleScrope((DynamicObject)queryFilter["MaterialFrom"], (DynamicObject)queryFilter["MaterialTo"]));
            titles.AddTitle("FStockRange", GetTitleScrope((DynamicObject)queryFilter["StockFrom"], (DynamicObject)queryFilter["StockTo"]));
            titles.AddTitle("FLotRange", GetTitleNumScrope((DynamicObject)queryFilter["LotFrom"], (DynamicObject)queryFilter["LotTo"]));
            // queryDate may have been replaced by the task's last analysis time in GetSchemeInfo,
            // so this shows the date actually used.
            titles.AddTitle("FQueryDate", queryDate.ToString("yyyy-MM-dd"));
            return titles;
        }

        #region 处理多核过滤
        /// <summary>
        /// 多核
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // After the base class reads the page table, each row gets its display text. FAUXPROP
            // is looked up only for an aux id above 0, while FSTOCKLOC is looked up for any
            // stock-location id of 0 or more. Both lookups share the by-reference caches across
            // rows.
            DataTable dt = base.GetReportData(tablename, filter);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                if (dt.Columns.Contains("FAUXPROPID") && dt.Rows[i]["FAUXPROPID"] != System.DBNull.Value && Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]) > 0)
                {
                    dt.Rows[i]["FAUXPROP"] = RptCommon.GetAuxPropExtValues(this.Context, flexMetadata, iserver, ref auxPropValues, ref auxPropDatas, Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]));
                }
                if (dt.Columns.Contains("FSTOCKLOCID") && dt.Rows[i]["FSTOCKLOCID"] != System.DBNull.Value && Convert.ToInt64(dt.Rows[i]["FSTOCKLOCID"]) >= 0)
                {
                    dt.Rows[i]["FSTOCKLOC"] = RptCommon.GetStockLocExtValues(this.Context, flexStockLocMetadata, iserver, ref stockLocValues, ref stockLocDatas, Convert.ToInt64(dt.Rows[i]["FSTOCKLOCID"]));
                }
            }
            return dt;
        }
        #endregion


        /// <summary>
        /// 获取账龄范围名称
        /// </summary>
        private void GetOutRangeName()
        {
            // Builds the "beyond range" label from the scheme's range and unit; for example, range
            // 3 with unit "Y" gives "3" followed by the localized years-and-over text. Any other
            // unit leaves _outRange unchanged.
            switch (this._rangeUnit)
            {
                case "Y":
                    this._outRange = this._queryRange.ToString() + ResManager.LoadKDString("年以上", "004021000014250", SubSystemType.SCM);
                    break;

                case "M":
                    this._outRange = this._queryRange.ToString() + ResManager.LoadKDString("月以上", "004021000014251", SubSystemType.SCM);
                    break;

                case "D":
                    this._outRange = this._queryRange.ToString() + ResManager.LoadKDString("日以上", "004021000014252", SubSystemType.SCM);
                    break;
            }
        }

        /// <summary>
        /// 取得报表数据
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override DataTable GetList(IRptParams filter)
        {
            // The filter string and the parent org and owner values start empty on every call.
            // SetParentRptFilter may fill the three locals, and SetFilter then applies them.
            this._filterStr = ""; // -- 过滤字符串
            string curParOrgId = "";
            string curParownerType = "";
            string curParownerId = "";
            _isBusy = true;
            // There are three paths. On a first load with a parent filter (a drill-down), the
            // parent filter is cloned, the clicked row is parsed, then SetFilter runs. On a first
            // load without one, all drill-down state is cleared before SetFilter. A refresh with a
            // parent filter only re-clones it and skips SetFilter, so the other filter fields keep
            // their previous values.
            if (!filter.IsRefresh)
            {
                if (filter.CustomParams.Count() > 1 && filter.CustomParams.ContainsKey("ParentReportFilter"))
                {
                    // Later steps work on this clone: SetParentRptFilter narrows its ranges and
                    // SetFilter may use it as the active filter.
                    _parentReportCustomerFilter = OrmUtils.Clone(((FilterParameter)filter.CustomParams["ParentReportFilter"]).CustomFilter, false, true) as DynamicObject;
                    this._parentReportFilterString = ((FilterParameter)filter.CustomParams["ParentReportFilter"]).FilterString;
                    SetParentRptFilter(filter, ref curParOrgId, ref curParownerType, ref curParownerId);
                }
                else
                {
                    _parentReportCustomerFilter = null;
                    _parentReportFilterString = "";
                    this.parentFilter = "";
                    _curPageFilter = null;

                }
                this.SetFilter(filter, curParOrgId, curParownerType, curParownerId);
            }
            else if (filter.IsRefresh && filter.CustomParams.Count() > 1 && filter.CustomParams.ContainsKey("ParentReportFilter"))
            {
                _parentReportCustomerFilter = OrmUtils.Clone(((FilterParameter)filter.CustomParams["ParentReportFilter"]).CustomFilter, false, true) as DynamicObject;
                this._parentReportFilterString = ((FilterParameter)filter.CustomParams["ParentReportFilter"]).FilterString;
            }
            else
            {
                this.SetFilter(filter, curParOrgId, curParownerType, curParownerId);
            }

            // KSQL_SEQ, inherited from the base class, holds a placeholder that is filled with
            // FMaterialNumber when the grouping includes the material number, otherwise with
            // FMATERIALID. This happens only when an org selection exists.
            if (!string.IsNullOrWhiteSpace(_stkOrgIdCollect))
            {
                string sumField = this.GetSumField(filter);
                if (sumField.Contains("FMATERIALNUMBER"))
                {
                    KSQL_SEQ = string.Format(KSQL_SEQ, "FMaterialNumber");
                }
                else
                {
                    KSQL_SEQ = string.Format(KSQL_SEQ, "FMATERIALID");
                }
            }

            // The flex join text must exist before FillRptData, because the quick-filter copy
            // there joins it to the TV alias.
            string strFlexSql = this.GetJoinFelxSql();  //动态获取辅助属性基础资料连接字符串
            // FillRptData fills _tmpRptTable, and FillPageDt then reads its distinct page keys
            // from that table, so the order matters.
            FillRptData(filter, minDate, strFlexSql);
            return FillPageDt(strFlexSql);
        }

        /// <summary>
        /// 取得创建临时表的语句
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Runs once per page. It groups the rows of _tmpRptTable for the current page into the
            // table the platform named.
            DataRow pageRow = null;

            _isBusy = true;
            // The page row is read only when paging by org or by owner is on; it supplies the
            // WHERE values below.
            if (this.isPageByStockOrg || this.isPageByOwner)
            {
                if (this.CacheDataList != null)
                {
                    pageRow = this.CacheDataList[filter.CurrentPosition];
                }
            }
            #region 添加以组织货主类型为过滤条件的增加过滤项
            // Once a parent filter has been seen on a page build, SetFilter no longer replaces the
            // active filter with the parent's.
            if (filter.CustomParams.Count() > 1 && filter.CustomParams.ContainsKey("ParentReportFilter"))
            {
                this._secondFilter = true;
            }
            #endregion
            StringBuilder updateSql = new StringBuilder();
            // FPrice reuses the base-unit amount (base quantity times base price) but divides it
            // by the stock-unit quantity, so both prices come from the same total.
            string piceStr = " FBASEQTY*FBasePrice ";//兼容SQLSERVER数据溢出问题
            string piceFStr = " FBASEQTY*FBasePrice ";
            // The sum fields may carry aliases such as "TO_CHAR(FPRODUCEDATE,'yyyy-MM-dd') AS
            // FPRODUCEDATE,". strGroup removes the "AS X" parts so GROUP BY repeats the bare
            // expressions, while the SELECT keeps the aliases.
            string strgroup = this.GetSumField(filter);
            string strGroup = strgroup.Replace("AS FMATERIALTYPEID", "").Replace("AS FPRODUCEDATE", "").Replace("AS FEXPIRYDATE", "").Replace("AS FINSTOCKDATE", "").Replace("AS FAGEDAYS", "");
            // Without a user sort or any group fields, rows are ordered by base unit name.
            string strSeq = "FBaseUnitName";
            if (!string.IsNullOrEmpty(filter.FilterParameter.SortString))
            {
                strSeq = filter.FilterParameter.SortString;
                // 生产日期，有效期至，入库日期按格式化后的日期文本排序
                strSeq = strSeq.Replace("FPRODUCEDATE", "TO_CHAR(FPRODUCEDATE,'yyyy-MM-dd')")
                    .Replace("FEXPIRYDATE", "TO_CHAR(FEXPIRYDATE,'yyyy-MM-dd')")
                    .Replace("FINSTOCKDATE", "TO_CHAR(FINSTOCKDATE,'yyyy-MM-dd')");
            }
            else if (!string.IsNullOrWhiteSpace(strGroup))
            {
                // Every sum field ends in a comma, so the last character is dropped before the
                // list is used in ORDER BY.
                strSeq = strGroup.Substring(0, strGroup.Length - 1);
            }
            // ROW_NUMBER numbers the grouped rows as FIDENTITYID. strgroup's trailing comma lets
            // the unit columns follow directly.
            updateSql.AppendFormat("SELECT ROW_NUMBER() OVER(ORDER BY {0}) FIDENTITYID,{1}", strSeq, strgroup);
            updateSql.AppendLine("FBASEUNITID,FBaseUnitName,");
            updateSql.AppendLine("FUnitID,FUnitName,FPRECISION,FBASEPRECISION,");
            updateSql.AppendLine("SUM(FBASEQTY) AS FBASEQTY,SUM(FQTY) AS FQTY,");
            // Weighted average price: rows of 2 at 10 and 3 at 20 give (20 + 60) / 5 = 16, rounded
            // to FPriceDecimal. A zero total quantity yields 0 instead of dividing by zero.
            updateSql.AppendFormat(" TO_DECIMAL(CASE WHEN SUM(FBASEQTY)=0 THEN 0 ELSE ROUND(TO_DECIMAL(SUM({0}),23,10)/SUM(FBASEQTY),FPriceDecimal) END, 23,10) AS FBasePrice, ", piceStr);
            updateSql.AppendFormat(" TO_DECIMAL(CASE WHEN SUM(FQTY)=0 THEN 0 ELSE ROUND(TO_DECIMAL(SUM({0}),23,10)/SUM(FQTY),FPriceDecimal) END, 23,10) AS FPrice,", piceFStr);
            // The amount re-sums base quantity times base price per row and rounds the sum to
            // FAmountDecimal.
            updateSql.AppendLine(" ROUND(SUM(TO_DECIMAL(FBASEQTY*FBasePrice,23,10)), FAmountDecimal) AS FAmount,FPriceDecimal,FAmountDecimal " );
            updateSql.AppendFormat(" INTO {0} FROM {1} AS T", tableName, this._tmpRptTable);
            // Restricts the grouping to the current page's org and/or owner; with neither paging
            // flag set, the whole table forms one page.
            if (this.isPageByStockOrg)
            {
                updateSql.AppendFormat(" WHERE T.FSTOCKORGID={0}", pageRow["FSTOCKORGID"]);
                if (this.isPageByOwner)
                {
                    updateSql.AppendFormat(" AND T.FOWNERTYPEID='{0}' AND T.FOWNERID={1}", pageRow["FOWNERTYPEID"], pageRow["FOWNERID"]);
                }
            }
            else if (this.isPageByOwner)
            {
                updateSql.AppendFormat(" WHERE T.FOWNERTYPEID='{0}' AND T.FOWNERID={1}", pageRow["FOWNERTYPEID"], pageRow["FOWNERID"]);
            }
            // The group list ends with a comma, so the unit and precision columns can be appended
            // to it; they are grouped too, since they appear in the SELECT.
            updateSql.AppendLine().AppendFormat(" GROUP BY {0}", strGroup);
            updateSql.AppendLine("FBASEUNITID,FBaseUnitName,");
            updateSql.AppendLine("FUnitID,FUnitName,FPRECISION,FBASEPRECISION,FPriceDecimal,FAmountDecimal");
            DBUtils.Execute(this.Context, updateSql.ToString());
            // Clearing the busy flag here marks the page table as finished.
            _isBusy = false;
        }

        #region 汇总行
        /// <summary>
        /// 获取总计字段及类型
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<Kingdee.BOS.Core.Report.SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Only base quantity, stock quantity and amount get SUM totals; prices are not
            // totalled.
            List<Kingdee.BOS.Core.Report.SummaryField> columns = new List<Kingdee.BOS.Core.Report.SummaryField>()
            {
                new Kingdee.BOS.Core.Report.SummaryField("FBaseQty", BOSEnums.Enu_SummaryType.SUM),
                new Kingdee.BOS.Core.Report.SummaryField("FQty", BOSEnums.Enu_SummaryType.SUM),
                new Kingdee.BOS.Core.Report.SummaryField("FAmount", BOSEnums.Enu_SummaryType.SUM)
            };

            return columns;
        }
        #endregion

        #region 清理临时表
        /// <summary>
        /// 列表关闭前销毁对应的数据库表
        /// </summary>
        public override void CloseReport()
        {
            // Drops every temporary table named in tbNameList, passing the busy flag along to the
            // helper.
            RptHelper.DropTmpTable(this._ctx, this._isBusy, tbNameList);
        }
        #endregion

        /// <summary>
        /// 创建快捷过滤临时表的索引
        /// </summary>
        private void CreateQuickTmpTablIndex()
        {
            // Index names are derived from the table name by replacing "TMP" with "IM" (material)
            // or "IV" (inventory id). The KSQL_INDEXES check makes repeated calls harmless.
            string indexSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)", _tmpQuickTable.ToUpperInvariant().Replace("TMP", "IM"), _tmpQuickTable);
            DBUtils.Execute(this.Context, indexSql);
            indexSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FINVID)", _tmpQuickTable.Replace("TMP", "IV"), _tmpQuickTable);
            DBUtils.Execute(this.Context, indexSql);
        }

        /// <summary>
        /// 创建临时表的索引
        /// </summary>
        private void CreateTmpRptTablIndex()
        {
            // Indexes FMATERIALID and FINVID on the final report table, using the same naming as
            // the quick-filter table.
            string indexSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)", _tmpRptTable.ToUpperInvariant().Replace("TMP", "IM"), _tmpRptTable);
            DBUtils.Execute(this.Context, indexSql);
            indexSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FINVID)", _tmpRptTable.ToUpperInvariant().Replace("TMP", "IV"), _tmpRptTable);
            DBUtils.Execute(this.Context, indexSql);
        }

        /// <summary>
        /// 是否显示仓位辅助属性名称
        /// </summary>
        protected virtual bool IsShowStockLocFlexItemName
        {
            // Virtual switch for subclasses; in this class it always returns true.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 构建分页数据
        /// </summary>
        /// <param name="strFlexSql">辅助属性关联语句</param>
        /// <returns>数据实体</returns>
        private DataTable FillPageDt(string strFlexSql)
        {
            // Returns one row per page: distinct org and/or owner combinations from _tmpRptTable,
            // depending on the paging flags.
            string sqlStr = string.Empty;
            if (this.isPageByOwner)
            {
                if (this.isPageByStockOrg)
                {
                    // FORDERBY places business-org owners (0) before suppliers (100) and suppliers
                    // before customers (200), then sorts by owner number within each group.
                    sqlStr = string.Format(@"SELECT  DISTINCT FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOWNERTYPEID,FOWNERID,FOwnerNumber,FOwnerName
                        ,(CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) AS FORDERBY
                        FROM {0} TV ORDER BY FStockOrgNumber,FORDERBY,FOwnerNumber ", this._tmpRptTable);
                }
                else
                {
                    sqlStr = string.Format(@"SELECT DISTINCT FOWNERTYPEID,FOWNERID,FOwnerNumber,FOwnerName
                        ,(CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) AS FORDERBY
                        FROM {0} TV ORDER BY FORDERBY,FOwnerNumber ", this._tmpRptTable);
                }
            }
            else
            {
                if (this.isPageByStockOrg)
                {
                    sqlStr = string.Format(@"SELECT DISTINCT FSTOCKORGID,FStockOrgNumber,FStockOrgName
                        FROM {0} TV  ORDER BY FStockOrgNumber", this._tmpRptTable);
                }
                else
                {
                    // With no paging, a single constant row produces exactly one page.
                    sqlStr = "SELECT 1 AS FPAGE ";
                }
            }
            DataTable dt = DBUtils.ExecuteDataSet(this.Context, sqlStr).Tables[0];

            // Ends the busy span that GetList started.
            _isBusy = false;
            return dt;
        }

        /// <summary>
        /// 填充临时表的数据
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="minDate"></param>
        /// <param name="strFlexSql">辅助属性关联语句</param>
        private void FillRptData(IRptParams filter, DateTime minDate, string strFlexSql)
        {
            // When a quick filter exists, rows go first into a fresh quick table; the filtered
            // copy is then written into _tmpRptTable at the end.
            if (!string.IsNullOrWhiteSpace(this._filterStr))
            {
                if (!string.IsNullOrWhiteSpace(_tmpQuickTable))
                {
                    RptHelper.DropTmpTable(_ctx, _tmpQuickTable);
                }
                this._tmpQuickTable = RptHelper.CreateTmpTableName(this._ctx, tbNameList);
            }

            // Any report table left from a previous run is dropped before a new name is made.
            if (!string.IsNullOrWhiteSpace(this._tmpRptTable))
            {
                RptHelper.DropTmpTable(_ctx, _tmpRptTable);
            }
            this._tmpRptTable = RptHelper.CreateTmpTableName(this._ctx, tbNameList);

            #region 核心SQL填充报表数据
            // The inner query unions the aging rows with every negative balance from the balance
            // table. Negative rows are marked FFORMID 'Minus' with FDAYS 99999, take zero price
            // and ids, and use the material's stock unit and conversion.
            string sql = string.Empty;

            //执行SQL脚本 (1)：通过表联接获取库存数据   
            //当FDAYS为0时，日期不需要+1
            //包含计算为负的数据时，不需要+1
            string innerQry = string.Format(@"(SELECT FFORMID,FBILLNO,FBILLID,FCUSTID,FSUPLIERID,FDEPTID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,
FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FAUXPROPID,FLOTNO,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FPROJECTNO,FBASEUNITID,FBASEQTY,FUNITID,
FSTOREURNUM,FSTOREURNOM,FBASEPRICE,FISINIT,FINSTOCKDATE,FINSTOCKFORMID,FINSTOCKBILLNO,FDAYS,FENTRYNO,FINVID FROM {0} 
  UNION ALL SELECT 'Minus' FFORMID,N' ' FBILLNO,0 FBILLID,0 FCUSTID,0 FSUPLIERID,0 FDEPTID,T0.FMATERIALID,T0.FSTOCKORGID,T0.FOWNERTYPEID,T0.FOWNERID,
T0.FKEEPERTYPEID,T0.FKEEPERID,T0.FSTOCKID,T0.FSTOCKLOCID,T0.FSTOCKSTATUSID,T0.FAUXPROPID,T0.FLOTNO,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FBOMID,T0.FMTONO,T0.FPROJECTNO,
T1.FBASEUNITID,T0.FBASEQTY,T2.FSTOREUNITID FUNITID,T2.FSTOREURNUM,T2.FSTOREURNOM,0 AS FBASEPRICE,'1' FISINIT, NULL FINSTOCKDATE,' ' FINSTOCKFORMID,N' ' FINSTOCKBILLNO
,99999 FDAYS,0 FENTRYNO,T0.FINVID FROM {1} T0 INNER JOIN T_BD_MATERIALBASE T1 ON T0.FMATERIALID = T1.FMATERIALID INNER JOIN T_BD_MATERIALSTOCK T2 ON T0.FMATERIALID = T2.FMATERIALID 
WHERE T0.FBASEQTY < 0 )"
            , this._ageDataTableName, this._ageBalTableName);

            // The age expression is chosen once and is used both as FAGEDAYS and as the starting
            // FDULLDAYS.
            string strPlus = "";
            string strPlusf = "";
            // When the current day counts as one, FDAYS 5 becomes 6, while the 99999 marker stays
            // 99999. Otherwise the age is FDAYS itself, and the marker becomes 99999999999.
            if (_curDateIsOne)
            {
                strPlus = " CASE WHEN I.FDAYS < 99999 THEN I.FDAYS + 1 ELSE 99999 END ";
                strPlusf = " CASE WHEN I.FDAYS < 99999 THEN I.FDAYS + 1 ELSE 99999 END ";
            }
            else
            {
                strPlus = " CASE WHEN I.FDAYS < 99999 THEN I.FDAYS ELSE 99999999999 END ";
                strPlusf = " CASE WHEN I.FDAYS < 99999 THEN I.FDAYS ELSE 99999999999 END ";
            }
            // FQTY converts base quantity to stock units: base quantity 12 with FSTOREURNOM 1 and
            // FSTOREURNUM 12 gives 12 × (1/12) = 1, rounded to the stock unit's precision. 'Init',
            // 'Minus' and 'STK_INVBAL' rows get a blank bill type id and a localized label, and
            // price, amount and decimals are placeholders filled later.
            StringBuilder selSql1 = new StringBuilder(string.Format(@"SELECT 
                    I.FINVID,                       --库存ID
                    I.FSTOCKORGID,                    --库存组织ID
	                O.FNUMBER FSTOCKORGNUMBER,	    --库存组织编码
	                OL.FNAME FSTOCKORGNAME,		--库存组织名称
	                I.FOWNERTYPEID,	    --货主类别ID
                    CASE WHEN I.FOWNERTYPEID = 'BD_Supplier' THEN N'{0}' WHEN I.FOWNERTYPEID = 'BD_Customer' THEN N'{1}' ELSE N'{2}' END AS FOWNERTYPENAME,
	                I.FOWNERID,						--货主ID
	                VO.FNUMBER FOWNERNUMBER,		--货主编码
	                VOL.FNAME FOWNERNAME,			--货主名称
                    I.FKEEPERTYPEID,					--保管者类型    
                    CASE WHEN I.FKEEPERTYPEID = 'BD_Supplier' THEN N'{0}' WHEN I.FKEEPERTYPEID = 'BD_Customer' THEN N'{1}' ELSE N'{2}' END AS FKEEPERTYPENAME,
                    I.FKEEPERID,						--保管者
                    VK.FNUMBER AS FKEEPERNUMBER,       --保管者编码
                    VKL.FNAME AS FKEEPERNAME,       --保管者名称
	                I.FMATERIALID,					--物料ID
                    M.FNUMBER AS FMATERIALNUMBER,		--物料编码
                    ML.FNAME AS FMATERIALNAME,		--物料名称
                    ML.FSPECIFICATION AS FMATERIALMODEL, --规格型号
                    MB.FERPCLSID,
	                I.FLOTNO,				--批号
                    I.FBOMID,                         --BOMID
                    EM.FNUMBER FBOMNUMBER,
                    I.FMTONO,
                    I.FPROJECTNO,
	                I.FAUXPROPID,		--辅助属性(注意)
                    N' ' AS FAUXPROP,
                    I.FAUXPROPID AS FAUXPROPIDR,		
	                I.FSTOCKID,						--仓库ID
                    I.FPRODUCEDATE,--生产日期
                    I.FEXPIRYDATE,--有效期至
	                SK.FNUMBER AS FStockNumber,		--仓库编码
	                SL.FNAME AS FStockName,			--仓库名称
                    I.FSTOCKSTATUSID,					--库存状态
                    ST.FNUMBER AS FSTOCKSTATUSNUMBER,    --库存状态编码
                    STL.FNAME AS FSTOCKSTATUSNAME,    --库存状态名称
	                I.FSTOCKLOCID,		--仓位ID
                    N' ' FSTOCKLOC,                --仓位
                    I.FSTOCKLOCID AS FSTOCKLOCIDR,		
	                I.FBASEUNITID,					--基本单位ID
	                BUL.FNAME FBASEUNITNAME,		--基本单位
	                I.FUNITID,		--库存单位ID
	                UL.FNAME FUNITNAME,			--库存单位
	                ROUND(I.FBASEQTY,BU.FPRECISION) FBASEQTY,						--基本数量
                    ROUND(TO_DECIMAL(I.FBASEQTY * TO_DECIMAL(I.FSTOREURNOM /I.FSTOREURNUM,23,10), 23,10),UU.FPRECISION) AS FQTY,
	                I.FSTOREURNUM,     
                    I.FSTOREURNOM,
                    ISNULL(BU.FPRECISION,2) AS FBASEPRECISION, 
                    ISNULL(UU.FPRECISION,2) AS FPRECISION,          --单位精度
                    FBASEPRICE
                    ,TO_DECIMAL(0.0,23,10) AS FPRICE
                    ,TO_DECIMAL(0.0,23,10) AS FAMOUNT
                    ,2 AS FPRICEDECIMAL
                    ,2 AS FAMOUNTDECIMAL                
                    ,CASE WHEN I.FFORMID = 'Init' OR I.FFORMID = 'Minus' OR I.FFORMID = 'STK_INVBAL' THEN ' ' ELSE I.FFORMID END FBILLTYPEID
                    ,CASE WHEN I.FFORMID = 'Init' THEN N'{3}' WHEN I.FFORMID = 'Minus' THEN N'{4}' WHEN I.FFORMID = 'STK_INVBAL' THEN N'{5}' ELSE ISNULL(BML.FNAME, N' ') END AS FBILLTYPENAME
                    ,CASE WHEN I.FFORMID = 'Init' THEN N' ' ELSE ISNULL(I.FBILLNO, N' ') END AS FBILLNO
                    ,CASE WHEN I.FFORMID = 'Init' THEN ' ' ELSE TO_CHAR(I.FBILLID) END FBILLID
                    ,CASE WHEN I.FFORMID = 'Init' THEN ' ' ELSE TO_CHAR(I.FENTRYNO) END FENTRYSEQ
                    ,I.FCUSTID
                    ,CUS.FNUMBER FCUSTNUMBER
                    ,CUSL.FNAME FCUSTNAME
                    ,I.FSUPLIERID AS FSUPPLIERID
                    ,SUP.FNUMBER FSUPPLIERNUMBER
                    ,SUPL.FNAME FSUPPLIERNAME
                    ,I.FDEPTID
                    ,D.FNUMBER FDEPTNUMBER
                    ,DL.FNAME FDEPTNAME
                    ,I.FINSTOCKDATE
                    ,TBAL.FOUTDATE      --最后出库日期
                    ,{6} AS FAGEDAYS 
                    ,{7} AS FDULLDAYS 
                    ,I.FINSTOCKFORMID
                    ,ISNULL(BEL.FNAME, N' ') AS FInstockFormName
                    ,I.FINSTOCKBILLNO"
                    , new object[] {
                    ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM),
                    ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM),
                    ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM),
                    ResManager.LoadKDString("超期库存", "004021000021730", SubSystemType.SCM),
                    ResManager.LoadKDString("负库存", "004021000022673", SubSystemType.SCM),
                    ResManager.LoadKDString("库存余额", "004021000018019", SubSystemType.SCM),
                    strPlus, strPlusf}));

            // Writes into the quick table when a quick filter exists, otherwise straight into
            // _tmpRptTable. The inner joins drop any row whose org, material, base unit, warehouse
            // or balance record is missing.
            StringBuilder joinQry1 = new StringBuilder(string.Format(@" INTO {1} FROM {2} I 
INNER JOIN {3} TBAL ON I.FINVID = TBAL.FINVID
INNER JOIN T_ORG_ORGANIZATIONS O ON O.FORGID=I.FSTOCKORGID	--机构
LEFT JOIN T_ORG_ORGANIZATIONS_L OL ON O.FORGID=OL.FORGID AND OL.FLOCALEID={0} --机构名称
INNER JOIN T_BD_MATERIAL M ON I.FMATERIALID = M.FMATERIALID
INNER JOIN T_BD_MATERIALBASE MB ON M.FMATERIALID=MB.FMATERIALID
LEFT JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID = ML.FMATERIALID AND ML.FLOCALEID={0}	--物料名称、规格型号
INNER JOIN T_BD_UNIT BU ON I.FBASEUNITID = BU.FUNITID                                 --基本单位
LEFT JOIN T_BD_UNIT_L BUL ON I.FBASEUNITID = BUL.FUNITID AND BUL.FLOCALEID={0}			--基本单位名称
LEFT JOIN T_BD_UNIT_L UL ON I.FUNITID = UL.FUNITID  AND UL.FLOCALEID={0}		--库存单位名称
LEFT JOIN T_BD_UNIT UU ON I.FUNITID = UU.FUNITID                     		--库存单位
INNER JOIN T_BD_STOCK SK ON I.FSTOCKID = SK.FSTOCKID
LEFT JOIN T_BD_STOCK_L SL ON SK.FSTOCKID = SL.FSTOCKID AND SL.FLOCALEID={0}	--仓库名称
LEFT JOIN V_ITEMCLASS_OWNER VO ON I.FOWNERTYPEID = VO.FFORMID AND I.FOWNERID = VO.FITEMID
LEFT JOIN V_ITEMCLASS_OWNER_L VOL ON I.FOWNERID = VOL.FITEMID AND VOL.FLOCALEID={0}	--货主名称
LEFT JOIN V_ITEMCLASS_KEEPER VK ON I.FKEEPERTYPEID = VK.FFORMID AND I.FKEEPERID = VK.FITEMID
LEFT JOIN V_ITEMCLASS_KEEPER_L VKL ON I.FKEEPERID = VKL.FITEMID AND VKL.FLOCALEID={0}	--货主名称
LEFT JOIN T_BD_STOCKSTATUS AS ST ON ST.FSTOCKSTATUSID = I.FSTOCKSTATUSID
LEFT JOIN T_BD_STOCKSTATUS_L AS STL ON STL.FSTOCKSTATUSID = I.FSTOCKSTATUSID AND STL.FLOCALEID={0}--库存状态名称
LEFT JOIN T_ENG_BOM EM ON I.FBOMID = EM.FID 
LEFT JOIN T_META_OBJECTTYPE_L BML ON I.FFORMID = BML.FID AND BML.FLOCALEID={0}
LEFT JOIN T_META_OBJECTTYPE_L BEL ON I.FInstockFormId = BEL.FID AND BEL.FLOCALEID={0}
LEFT JOIN T_BD_SUPPLIER SUP ON I.FSUPLIERID = SUP.FSUPPLIERID 
LEFT JOIN T_BD_SUPPLIER_L SUPL ON I.FSUPLIERID = SUPL.FSUPPLIERID AND SUPL.FLOCALEID={0}
LEFT JOIN T_BD_CUSTOMER CUS ON I.FCUSTID = CUS.FCUSTID 
LEFT JOIN T_BD_CUSTOMER_L CUSL ON I.FCUSTID = CUSL.FCUSTID AND CUSL.FLOCALEID={0}
LEFT JOIN T_BD_DEPARTMENT D ON I.FDEPTID = D.FDEPTID
LEFT JOIN T_BD_DEPARTMENT_L DL ON I.FDEPTID = DL.FDEPTID AND DL.FLOCALEID={0}
", new object[] { this.Context.UserLocale.LCID, string.IsNullOrWhiteSpace(this._filterStr) ? this._tmpRptTable : this._tmpQuickTable, innerQry, this._ageBalTableName }));

            // Material group, group number and material category columns are appended to the
            // SELECT together with their localized-name joins.
            selSql1.Append(",M.FMATERIALGROUP FMATERIALGROUP, GL.FNAME AS FMATERIALGROUPNAME");
            joinQry1.AppendFormat(" LEFT JOIN T_BD_MATERIALGROUP_L AS GL ON GL.FID=M.FMATERIALGROUP AND GL.FLOCALEID={0} ", this._localeID);

            selSql1.Append(",G.FNUMBER AS FMATERIALGROUP_FNUMBER");
            joinQry1.AppendLine(" LEFT JOIN T_BD_MATERIALGROUP AS G ON G.FID=M.FMaterialGroup ");

            selSql1.Append(", MB.FCATEGORYID FMATERIALTYPEID, CL.FNAME AS FMATERIALTYPENAME");
            joinQry1.AppendFormat(" LEFT JOIN T_BD_MATERIALCATEGORY_L CL ON MB.FCATEGORYID=CL.FCATEGORYID AND CL.FLOCALEID={0} ", this._localeID);

            // Rows with zero base quantity are left out, and _preFilter adds the org, range and
            // forbidden-material conditions.
            string condition = string.Format(@"  WHERE I.FBASEQTY <> 0 {0}", this._preFilter);
            sql = selSql1.ToString() + joinQry1.ToString() + condition;

            DBUtils.Execute(this._ctx, sql);
            #endregion

            #region (4) 计算滞滞天数
            // Dull days are computed on whichever table received the rows.
            this.CalDullDays(filter, string.IsNullOrWhiteSpace(this._filterStr) ? _tmpRptTable : _tmpQuickTable);
            #endregion

            #region 单位成本
            // The service returns the name of a table of settlement orgs and their local
            // currencies; it is read in the MERGE below and queued for dropping.
            string settleCurrId = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(base.Context)
                .GetDefaultRateTypeAndCurrDataBySubOrgIds(base.Context, _stkOrgIdCollect, 0);

            // Each stock org's price and amount decimals are taken from its local currency. Rows
            // of orgs without a match keep the default of 2.
            sql = string.Format(@"MERGE INTO {0} IT 
                    USING (SELECT T1.FSETTLEORGID,T2.FPRICEDIGITS,T2.FAMOUNTDIGITS 
                             FROM {1} T1 INNER JOIN T_BD_CURRENCY T2 ON T1.FLOCALCURRENCYID= T2.FCURRENCYID ) IT2 
                    ON (IT.FSTOCKORGID = IT2.FSETTLEORGID)
                    WHEN MATCHED THEN 
                    UPDATE SET IT.FPRICEDECIMAL = IT2.FPRICEDIGITS,IT.FAMOUNTDECIMAL=IT2.FAMOUNTDIGITS", string.IsNullOrWhiteSpace(this._filterStr) ? _tmpRptTable : _tmpQuickTable, settleCurrId);
            DBUtils.Execute(this._ctx, sql);
            tbNameList.Add(settleCurrId);
            string cType = this._ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "DECIMAL" : "NUMBER";
            string nType = this._ctx.DatabaseType == DatabaseType.MS_SQL_Server ? "ISNULL" : "NVL";
            // With base quantity 12, base price 2 and stock quantity 1, FPRICE = 24 / 1 = 24 and
            // FAMOUNT = 24, each rounded to its decimals. A zero FQTY gives price 0, and a null
            // base price counts as 0.
            sql = string.Format(@"/*dialect*/ 
UPDATE {0} SET FPRICE = ROUND(CAST((CASE WHEN FQTY=0 THEN 0 ELSE CAST(FBaseQty * {1}(FBASEPRICE,0) AS {2}(23,10))/FQTY END) AS {2}(23,10)), FPRICEDECIMAL)
, FAMOUNT = ROUND(CAST(FBaseQty * {1}(FBASEPRICE,0) AS {2}(23,10)),FAMOUNTDECIMAL)", string.IsNullOrWhiteSpace(this._filterStr) ? _tmpRptTable : _tmpQuickTable, nType, cType);
            DBUtils.Execute(this._ctx, sql);
            #endregion

            #region 快捷过滤
            // The quick filter refers to the TV alias and may use the flex join columns, so the
            // selected rows are copied into the newly named _tmpRptTable.
            if (!string.IsNullOrWhiteSpace(this._filterStr))
            {
                CreateQuickTmpTablIndex();
                sql = string.Format(@"SELECT TV.* INTO {0} FROM {1} TV {2}
                        WHERE {3}", this._tmpRptTable, this._tmpQuickTable, strFlexSql, this._filterStr);
                DBUtils.Execute(this._ctx, sql);
            }
            #endregion

            // The final report table is indexed whichever path filled it.
            CreateTmpRptTablIndex();
        }

        /// <summary>
        /// 计算滞滞天数
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tmpTableName"></param>
        private void CalDullDays(IRptParams filter, string tmpTableName)
        {
            // Dull days are recalculated only when a quick filter exists or the FDULLDAYS column
            // is displayed; otherwise the age-based value set in FillRptData stays.
            bool isShowDullDays = false;

            foreach (ColumnField field in filter.FilterParameter.ColumnInfo)
            {
                if (StringUtils.EqualsIgnoreCase(field.Key, "FDULLDAYS"))
                {
                    isShowDullDays = true;
                    break;
                }
            }
            if (string.IsNullOrWhiteSpace(_filterStr) && !isShowDullDays)
            {
                return;
            }

            {
                // Days from the last outbound date to the query date: an out date ten days earlier
                // gives 10. Rows without an out date keep their age-based value.
                string sqlStr = string.Format(@"UPDATE {0} SET FDULLDAYS = DATEDIFF(DD,FOUTDATE, @QueryDate) WHERE FOUTDATE IS NOT NULL", tmpTableName);
                {
                    List<SqlParam> paraList = new List<SqlParam>();
                    paraList.Add(new SqlParam("@QueryDate", KDDbType.DateTime, queryDate));
                    DBUtils.Execute(base.Context, sqlStr, paraList);
                }
            }
        }

        /// <summary>
        /// 获取对辅助属性基础资料表的查询语句
        /// </summary>
        private string GetJoinFelxSql()
        {
            // Builds LEFT JOINs from the TV alias to temporary flex tables, only for flex fields
            // the quick filter mentions. Otherwise it returns an empty string.
            StringBuilder selSql = new StringBuilder();
            string selOrgIdSql = string.Empty;

            IBDFlexService flexService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(this.Context);

            // The aux ids come from the aging result table. CreateAuxPropData turns them into a
            // temporary table whose FAUXPROPID column the filter can join on.
            if (this._filterStr.ToUpperInvariant().IndexOf("FAUXPROPID") > 0)
            {
                selOrgIdSql = string.Format("select distinct FAUXPROPID from {0} ", this._ageDataTableName);
                IList<long> virtualIds = (from p in DBUtils.ExecuteDynamicObject(this.Context, selOrgIdSql) select Convert.ToInt64(p["FAUXPROPID"])).ToList();
                this.tempAuxTableName = flexService.CreateAuxPropData(this.Context, this.auxPropDatas, virtualIds, "FAUXPROPID", 1);
                if (!string.IsNullOrEmpty(this.tempAuxTableName))
                {
                    selSql.AppendFormat("  LEFT JOIN {0} ON TV.FAUXPROPID={0}.FAUXPROPID  ", this.tempAuxTableName);
                    tbNameList.Add(this.tempAuxTableName);
                }
            }
            // Same as above for stock locations; the trailing argument 0 selects the
            // stock-location form, where 1 was passed for aux properties.
            if (this._filterStr.ToUpperInvariant().IndexOf("FSTOCKLOCID") > 0)
            {
                selOrgIdSql = string.Format("select distinct FSTOCKLOCID from {0} ", this._ageDataTableName);
                IList<long> virtualIds = (from p in DBUtils.ExecuteDynamicObject(this.Context, selOrgIdSql) select Convert.ToInt64(p["FSTOCKLOCID"])).ToList();
                this.tempStockLocTableName = flexService.CreateAuxPropData(this.Context, this.stockLocDatas, virtualIds, "FSTOCKLOCID",0);
                if (!string.IsNullOrWhiteSpace(this.tempStockLocTableName))
                {
                    selSql.AppendFormat("  LEFT JOIN {0} ON TV.FSTOCKLOCID={0}.FSTOCKLOCID  ", this.tempStockLocTableName);
                    tbNameList.Add(this.tempStockLocTableName);
                }
            }
            return selSql.ToString();
        }

        #region 组织过滤过滤条件
        /// <summary>
        /// 过滤条件
        /// </summary>
        /// <param name="filter"></param>
        private void SetFilter(IRptParams filter, string curParOrgId, string curParownerType, string curParownerId)
        {
            // Resets the column keys, then derives every filter field the data build needs.
            this.lstSqlKey = new List<string>();

            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            #region 添加以组织货主类型为过滤条件的增加过滤项
            // On the first load of a drill-down, the parent's custom filter and filter string
            // replace this report's own, and paging is switched off so the child shows one page.
            if (!filter.IsRefresh && this._parentReportCustomerFilter != null && !_secondFilter)
            {
                dyFilter = this._parentReportCustomerFilter;
                filter.FilterParameter.FilterString = this._parentReportFilterString == null ? "" : _parentReportFilterString;
                isPageByOwner = false;
                isPageByStockOrg = false;
            }
            #endregion
            // SetQuickFilter loads the scheme, so it must run before GetOutRangeName, which reads
            // the range it sets.
            SetQuickFilter(dyFilter, curParOrgId, curParownerType, curParownerId);
            this.GetOutRangeName();
            this._supperFilter = filter.FilterParameter.FilterString.Trim().Replace("$$", "");

            // When summary rows define groups, the report shows more than only the sum and detail
            // data.
            if (filter.FilterParameter.SummaryRows.Count > 0)
            {
                //SummaryRow存有分组字段
                this.ReportProperty.IsDefaultOnlyDspSumAndDetailData = false;
            }
            else
            {
                this.ReportProperty.IsDefaultOnlyDspSumAndDetailData = true;
            }

            //按分组增加 添加引入项的值
            foreach (Kingdee.BOS.Core.CommonFilter.SummaryField field in filter.FilterParameter.SummaryRows)
            {
                // Group fields that need extra columns are recorded in upper case.
                string sumKey = field.Key.ToUpperInvariant();
                //处理需要重新填充数据的列
                switch (sumKey)
                {
                    case "FERPCLSID":
                    case "FMATERIALGROUPNAME":
                    case "FMATERIALTYPENAME":
                    case "FKEEPERID":
                    case "FMATERIALGROUP_FNUMBER":
                        lstSqlKey.Add(sumKey);
                        break;
                }
            }
            //按单列 添加引入项的值
            foreach (ColumnField field in filter.FilterParameter.ColumnInfo)
            {
                // Display columns are matched by FieldName; grouped keys already recorded are not
                // added again.
                string colKey = field.FieldName.ToUpperInvariant();
                //处理需要重新填充数据的列
                switch (colKey)
                {
                    case "FERPCLSID":
                    case "FMATERIALGROUPNAME":
                    case "FMATERIALTYPENAME":
                    case "FKEEPERID":
                    case "FMATERIALGROUP_FNUMBER":
                        if (lstSqlKey.Contains(colKey)) break;
                        lstSqlKey.Add(colKey);
                        break;
                    /*从字段名判断是否显示*/
                    case "FBASEQTY":
                        this._isShowFBaseQty = true;
                        break;
                    case "FQTY":
                        this._isShowFStockQty = true;
                        break;
                    case "FAMOUNT":
                        this._isShowAmout = true;
                        break;
                }
            }

            //库存报表的自定义筛选条件的隔离
            string _filterTmp = this._supperFilter.ToUpperInvariant();
            // Material type or group names mentioned in the advanced filter also need their
            // columns. IndexOf must be above 0, so a match at the very start of the string is not
            // counted.
            if (!lstSqlKey.Contains("FMATERIALTYPENAME") && _filterTmp.IndexOf("FMATERIALTYPENAME") > 0)
            {
                lstSqlKey.Add("FMATERIALTYPENAME");
            }
            if (!lstSqlKey.Contains("FMATERIALGROUPNAME") && _filterTmp.IndexOf("FMATERIALGROUPNAME") > 0)
            {
                lstSqlKey.Add("FMATERIALGROUPNAME");
            }
            if (!lstSqlKey.Contains("FMATERIALGROUP_FNUMBER") && _filterTmp.IndexOf("FMATERIALGROUP_FNUMBER") > 0)
            {
                lstSqlKey.Add("FMATERIALGROUP_FNUMBER");
            }

            //库存报表的数据隔离
            List<BaseDataTempTable> baseDataFilter = filter.BaseDataTempTable;
            // The data-isolation condition depends on the rows' base-data temp tables and on this
            // report's rule configuration key.
            IBDCommonService bdCommSrv = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(this.Context);
            _sBaseDataIsolationSql = bdCommSrv.GetBaseDataIsolationSql(this.Context, "T_BAS_RptDataRuleConfig", "STK_InvAgeSumRpt", baseDataFilter);

            // SplitFilter runs last because it combines the advanced filter, the isolation
            // condition and parentFilter.
            SplitFilter();
        }

        /// <summary>
        /// 快捷过滤条件
        /// </summary>
        /// <param name="filter"></param>
        private void SetQuickFilter(DynamicObject dyFilter, string curParOrgId, string curParownerType, string curParownerId)
        {
            // A drill-down org takes priority. Only without one are the org list and the
            // paging-by-org flag read from the filter.
            if (!string.IsNullOrWhiteSpace(curParOrgId))
            {
                _stkOrgIdCollect = curParOrgId;
            }
            else
            {
                this._stkOrgIdCollect = dyFilter["StockOrgId"].ToString();
                isPageByStockOrg = Convert.ToBoolean(dyFilter["PageByOrg"]);
            }
            // The scheme and query date must be set before GetSchemeInfo, which may replace the
            // query date with the task's last analysis time.
            this.schemeId = Convert.ToInt64(dyFilter["SchemeId_Id"]);
            this.queryDate = Convert.ToDateTime(dyFilter["QueryDate"]);
            // CheckResultData depends on the table name GetSchemeInfo sets, so these two calls
            // keep this order.
            this.GetSchemeInfo();
            //(方案存在且已计算)则检查账龄结果表是否存在
            this.CheckResultData();
            // A missing range object gives an empty bound, which GetPreFilter skips.
            DynamicObject objTmp = (DynamicObject)dyFilter["MaterialFrom"];
            this._materialFrom = this.GetBaseDateNumber(objTmp);
            objTmp = (DynamicObject)dyFilter["MaterialTo"];
            this._materialTo = this.GetBaseDateNumber(objTmp);
            objTmp = (DynamicObject)dyFilter["StockFrom"];
            this._stockFrom = this.GetBaseDateNumber(objTmp);
            objTmp = (DynamicObject)dyFilter["StockTo"];
            this._stockTo = this.GetBaseDateNumber(objTmp);
            objTmp = (DynamicObject)dyFilter["LotFrom"];
            this._lotFrom = this.GetBaseDateNumber(objTmp);
            objTmp = (DynamicObject)dyFilter["LotTo"];
            this._lotTo = this.GetBaseDateNumber(objTmp);
            this._showForbitMat = false;
            // Older filter layouts may lack this property; forbidden materials are then hidden.
            if (dyFilter.DynamicObjectType.Properties.ContainsKey("ShowForbidMaterial"))
            {
                this._showForbitMat = Convert.ToBoolean(dyFilter["ShowForbidMaterial"]);
            }
            this._preMaterialJoinSql = this.GetMaterialPreJoinSql("E", "FMATERIALID", "M");
            this._preStockJoinSql = this.GetStockPreJoinSql("E", "FSTOCKID", "SK");
            this._preFilter = this.GetPreFilter("I.FSTOCKORGID",
                    "M.FNUMBER",
                    "SK.FNUMBER",
                    "I.FLOTNO");
            // A drill-down owner becomes a fixed condition, with quotes doubled in the type; only
            // otherwise is paging by owner read from the filter.
            if (!string.IsNullOrWhiteSpace(curParownerId))
            {
                this._preFilter += string.Format(" AND I.FOWNERTYPEID = '{0}' AND I.FOWNERID = {1}", curParownerType.Replace("'", "''"), curParownerId);
            }
            else
            {
                isPageByOwner = Convert.ToBoolean(dyFilter["PageByOwner"]);
            }
            // As with ShowForbidMaterial, the property may be missing, in which case the flag
            // keeps its current value.
            if (dyFilter.DynamicObjectType.Properties.ContainsKey("CurDateIsOne"))
            {
                _curDateIsOne = Convert.ToBoolean(dyFilter["CurDateIsOne"]);
            }
        }

        /// <summary>
        /// 取得方案和任务的数据
        /// </summary>
        private void GetSchemeInfo()
        {
            // Reads the task of the scheme. If no task row exists, taskId keeps its current value.
            string sql = string.Format(@"SELECT FID,FLASTANALIZETIME FROM T_STK_INVAGETASK WHERE FSCHEMEID = @SchemeId");
            SqlParam param = new SqlParam("@SchemeId", KDDbType.Int64, this.schemeId);
            DateTime maxDate = this.queryDate;
            using (IDataReader reader = DBUtils.ExecuteReader(this.Context, sql, param))
            {
                if (reader.Read())
                {
                    this.taskId = Convert.ToInt64(reader[0]);
                    // A recorded analysis time replaces the query date, so the report shows data
                    // as of the last calculation.
                    if (!(reader[1] is DBNull))
                    {
                        maxDate = Convert.ToDateTime(reader[1]);
                        this.queryDate = maxDate;
                    }
                }
                reader.Close();
            }
            // The scheme object supplies the age range and unit for the end date in use.
            SchemeInfo scheme = new SchemeInfo(this.Context, this.schemeId, this.taskId);
            scheme.LoadData();
            scheme.SetSpecifyEndDate(this.queryDate);
            this._queryRange = scheme.TimeRange;
            this._rangeUnit = scheme.TimeUnit;

            // minDate is the earliest date covered by the scheme's range; GetList passes it to
            // FillRptData.
            this.minDate = scheme.GetRangeStartDate();

            // Result tables are named per task: taskId 15 gives TINVAGERET15A and TINVAGEBAL15.
            this._ageDataTableName = "TINVAGERET" + this.taskId + "A";
            this._ageBalTableName = "TINVAGEBAL" + this.taskId;
        }

        /// <summary>
        /// 检查结果表是否存在
        /// </summary>
        private void CheckResultData()
        {
            // If KSQL_USERTABLES has no row for the aging result table, the scalar falls back to 0
            // and the report stops with a message asking for the age calculation to be rerun.
            int dataExist = DBUtils.ExecuteScalar<int>(this.Context, string.Format(@"SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}'", this._ageDataTableName), 0);
            if (dataExist == 0)
            {
                throw new KDException("", ResManager.LoadKDString("库龄计算结果表已经被删除，请重新执行库龄定时计算！", "004021000022937", SubSystemType.SCM));
            }
        }

        /// <summary>
        /// 设置在父表上的过滤条件
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="curParOrgId"></param>
        /// <param name="curParownerType"></param>
        /// <param name="curParownerId"></param>
        private void SetParentRptFilter(IRptParams filter, ref string curParOrgId, ref string curParownerType, ref string curParownerId)
        {
            // Turns the clicked parent row into TV-alias conditions in parentFilter, and returns
            // the parent page's org and owner through the ref parameters.
            this.parentFilter = "";
            this.parSchemeId = 0;
            // prow holds the clicked parent row's values; keys lists the parent's displayed
            // columns in upper case and limits which values are used.
            Dictionary<string, object> prow = (Dictionary<string, object>)filter.CustomParams["ParentReportCurrentRow"];
            List<ColumnField> columns = ((FilterParameter)filter.CustomParams["ParentReportFilter"]).ColumnInfo;

            DynamicObject parentFilterObject = filter.FilterParameter.CustomFilter;

            #region 添加以组织货主类型为过滤条件的增加过滤项
            // When the cloned parent filter exists, its scheme id is kept for the check in
            // SplitFilter and its day-counting option replaces this report's.
            if (this._parentReportCustomerFilter != null)
            {
                parentFilterObject = this._parentReportCustomerFilter;
                this.parSchemeId = Convert.ToInt64(this._parentReportCustomerFilter["SchemeId_Id"]);
                if (parentFilterObject.DynamicObjectType.Properties.ContainsKey("CurDateIsOne"))
                {
                    this._curDateIsOne = Convert.ToBoolean(parentFilterObject["CurDateIsOne"]);
                }
            }

            // A minimal Number/Name/Id type is enough to stand in for a base-data value inside the
            // filter object.
            DynamicObjectType dynamicObjectType = new DynamicObjectType("SimpleDyType");
            dynamicObjectType.RegisterSimpleProperty("Number", Type.GetType("System.String"), null);
            dynamicObjectType.RegisterSimpleProperty("Name", Type.GetType("System.String"), null);
            dynamicObjectType.RegisterSimpleProperty("Id", Type.GetType("System.Int64"), null);
            DynamicObject rowFilter = null;
            List<string> keys = new List<string>();
            foreach (ColumnField cf in columns)
            {
                keys.Add(cf.Key.ToUpperInvariant());
            }
            //从父报表上层到子报表的条件过滤，仅存在单条件的基础资料字段，多条件的基础资料字段不支持过滤
            //单核或多核方案的第一层传到下一层
            if (prow.ContainsKey("FMATERIALNUMBER") && !string.IsNullOrWhiteSpace(prow["FMATERIALNUMBER"].ToString()))
            {
                // The material is applied whether or not the parent displayed it. Both range
                // bounds become the clicked material, so the range holds that single item.
                rowFilter = new DynamicObject(dynamicObjectType);
                rowFilter["Id"] = Convert.ToInt64(prow["FMATERIALID"]);
                rowFilter["Number"] = prow["FMATERIALNUMBER"];
                rowFilter["Name"] = prow["FMATERIALNAME"];
                parentFilterObject["MaterialFrom_Id"] = rowFilter["Id"];
                parentFilterObject["MaterialFrom"] = rowFilter;
                parentFilterObject["MaterialTo_Id"] = rowFilter["Id"];
                parentFilterObject["MaterialTo"] = rowFilter;
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FMATERIALID={0} ", rowFilter["Id"]));
            }
            // The warehouse range is narrowed the same way, but only when the parent displayed
            // FSTOCKID.
            if (prow.ContainsKey("FSTOCKNUMBER") && !string.IsNullOrWhiteSpace(prow["FSTOCKNUMBER"].ToString()) && keys.Contains("FSTOCKID"))
            {
                rowFilter = new DynamicObject(dynamicObjectType);
                rowFilter["Id"] = Convert.ToInt64(prow["FSTOCKID"]);
                rowFilter["Number"] = prow["FSTOCKNUMBER"];
                rowFilter["Name"] = prow["FSTOCKNAME"];
                parentFilterObject["StockFrom_Id"] = rowFilter["Id"];
                parentFilterObject["StockFrom"] = rowFilter;
                parentFilterObject["StockTo_Id"] = rowFilter["Id"];
                parentFilterObject["StockTo"] = rowFilter;
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FSTOCKID={0} ", rowFilter["Id"]));
            }
            // Each further value is added only when it is present and its column was displayed in
            // the parent. Text values have their quotes doubled.
            if (prow.ContainsKey("FSTOCKORGID") && !string.IsNullOrWhiteSpace(prow["FSTOCKORGID"].ToString())
                && keys.Contains("FSTOCKORGID"))
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FSTOCKORGID={0} ", prow["FSTOCKORGID"]));
            }
            if (prow.ContainsKey("FKEEPERTYPEID") && !string.IsNullOrWhiteSpace(prow["FKEEPERTYPEID"].ToString()) && keys.Contains("FKEEPERTYPEID"))
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FKEEPERTYPEID='{0}' ", prow["FKEEPERTYPEID"].ToString().Replace("'", "''")));
            }
            if (prow.ContainsKey("FKEEPERID") && !string.IsNullOrWhiteSpace(prow["FKEEPERID"].ToString()) && keys.Contains("FKEEPERID"))
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FKEEPERID={0} ", prow["FKEEPERID"]));
            }
            if (prow.ContainsKey("FOWNERTYPEID") && !string.IsNullOrWhiteSpace(prow["FOWNERTYPEID"].ToString()) && keys.Contains("FOWNERTYPEID"))
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FOWNERTYPEID='{0}' ", prow["FOWNERTYPEID"].ToString().Replace("'", "''")));
            }
            if (prow.ContainsKey("FOWNERID") && !string.IsNullOrWhiteSpace(prow["FOWNERID"].ToString()) && keys.Contains("FOWNERID"))
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FOWNERID={0} ", prow["FOWNERID"]));
            }
            // A positive displayed aux id is used; otherwise the hidden FAUXPROPIDR copy still
            // restricts the drill-down.
            if (prow.ContainsKey("FAUXPROPID") && !string.IsNullOrWhiteSpace(prow["FAUXPROPID"].ToString())
                && keys.Contains("FAUXPROPID")
                && Convert.ToInt64(prow["FAUXPROPID"]) > 0)
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FAUXPROPID={0} ", prow["FAUXPROPID"]));
            }
            else if (prow.ContainsKey("FAUXPROPIDR") && Convert.ToInt64(prow["FAUXPROPIDR"]) > 0)
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FAUXPROPID={0} ", prow["FAUXPROPIDR"]));
            }
            // Stock location counts as displayed under any of three column keys, and falls back to
            // the hidden FSTOCKLOCIDR copy.
            if (prow.ContainsKey("FSTOCKLOCID") && !string.IsNullOrWhiteSpace(prow["FSTOCKLOCID"].ToString())
                && (keys.Contains("FSTOCKLOCID") || keys.Contains("FSTOCKLOC") || keys.Contains("FSTOCKPOSNUMBER"))
                && Convert.ToInt64(prow["FSTOCKLOCID"]) > 0)
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FSTOCKLOCID={0} ", prow["FSTOCKLOCID"]));
            }
            else if (prow.ContainsKey("FSTOCKLOCIDR") && Convert.ToInt64(prow["FSTOCKLOCIDR"]) > 0)
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FSTOCKLOCID={0} ", prow["FSTOCKLOCIDR"]));
            }
            if (prow.ContainsKey("FSTOCKSTATUSID") && !string.IsNullOrWhiteSpace(prow["FSTOCKSTATUSID"].ToString()) && keys.Contains("FSTOCKSTATUSID"))
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FSTOCKSTATUSID={0} ", prow["FSTOCKSTATUSID"]));
            }
            if (prow.ContainsKey("FBOMID") && !string.IsNullOrWhiteSpace(prow["FBOMID"].ToString()) && keys.Contains("FBOMID"))
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FBOMID={0} ", prow["FBOMID"]));
            }

            // Dates are compared as {ts '...'} literals built by GetKsqlDatetime.
            if (prow.ContainsKey("FPRODUCEDATE") && !string.IsNullOrWhiteSpace(prow["FPRODUCEDATE"].ToString()) && keys.Contains("FPRODUCEDATE"))
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FPRODUCEDATE= {0}  ", GetKsqlDatetime(Convert.ToDateTime(prow["FPRODUCEDATE"]))));
            }
            if (prow.ContainsKey("FEXPIRYDATE") && !string.IsNullOrWhiteSpace(prow["FEXPIRYDATE"].ToString()) && keys.Contains("FEXPIRYDATE"))
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FEXPIRYDATE= {0} ", GetKsqlDatetime(Convert.ToDateTime(prow["FEXPIRYDATE"]))));
            }
            if (prow.ContainsKey("FMTONO") && !string.IsNullOrWhiteSpace(prow["FMTONO"].ToString()) && keys.Contains("FMTONO"))
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FMTONO='{0}' ", prow["FMTONO"].ToString().Replace("'","''")));
            }
            if (prow.ContainsKey("FMATERIALTYPEID") && !string.IsNullOrWhiteSpace(prow["FMATERIALTYPEID"].ToString()) && keys.Contains("FMATERIALTYPEID"))
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FMATERIALTYPEID={0} ", prow["FMATERIALTYPEID"].ToString()));
            }
            if (prow.ContainsKey("FLOTNO") && !string.IsNullOrWhiteSpace(prow["FLOTNO"].ToString()) && keys.Contains("FLOTNO"))
            {
                this.parentFilter = this.JoinFilterString(this.parentFilter, string.Format(" TV.FLOTNO='{0}' ", prow["FLOTNO"].ToString().Replace("'", "''")));
            }

            // The parent's page condition adds org and owner conditions and returns them to
            // GetList, which hands them to SetFilter.
            if (filter.CustomParams.Count() > 1 && filter.CustomParams.ContainsKey("CurrentListConditionData"))
            {
                _curPageFilter = filter.CustomParams["CurrentListConditionData"] as Dictionary<string, object>;
                if (_curPageFilter.ContainsKey("FSTOCKORGID"))
                {
                    curParOrgId = _curPageFilter["FSTOCKORGID"].ToString();
                    parentFilter = JoinFilterString(parentFilter, string.Format(" TV.FSTOCKORGID = {0} ", curParOrgId));
                }
                if (_curPageFilter.ContainsKey("FOWNERTYPEID"))
                {
                    curParownerType = _curPageFilter["FOWNERTYPEID"].ToString();
                    parentFilter = JoinFilterString(parentFilter, string.Format(" TV.FOWNERTYPEID='{0}' ", curParownerType.Replace("'", "''")));
                }
                if (_curPageFilter.ContainsKey("FOWNERID"))
                {
                    curParownerId = _curPageFilter["FOWNERID"].ToString();
                    parentFilter = JoinFilterString(parentFilter, string.Format(" TV.FOWNERID={0} ", curParownerId));
                }
            }
            #endregion
        }

        /// <summary>
        /// 分串要求不能拆分的过滤条件
        /// </summary>
        private void SplitFilter()
        {
            #region 添加以组织货主类型为过滤条件的增加过滤项
            // If the drill-down's parent used a different scheme, the condition " 1 <> 1" makes
            // the report empty.
            if (this.parSchemeId > 0 && this.schemeId != this.parSchemeId)
            {
                this._filterStr = " 1 <> 1";
                return;
            }
            // Each piece is expected to begin with " AND" so the leading one can be cut off at the
            // end.
            if (!string.IsNullOrWhiteSpace(this._supperFilter))
            {
                _filterStr = string.Format(" AND ({0}) ", this._supperFilter);
            }

            // 库存报表的数据隔离功能，加在过滤条件中
            if (!string.IsNullOrWhiteSpace(this._sBaseDataIsolationSql))
            {
                // The isolation SQL's qualified columns are renamed to the report table's own
                // columns, such as TM.FMATERIALID to FMATERIALID.
                this._sBaseDataIsolationSql = this._sBaseDataIsolationSql.Replace("TM.FMATERIALID", "FMATERIALID");
                this._sBaseDataIsolationSql = this._sBaseDataIsolationSql.Replace("TUB.FUNITID", "FBASEUNITID");
                this._sBaseDataIsolationSql = this._sBaseDataIsolationSql.Replace("MB.FCATEGORYID", "FMATERIALTYPEID");
                this._sBaseDataIsolationSql = this._sBaseDataIsolationSql.Replace("TS.FStockId", "FSTOCKID");

                this._filterStr += this._sBaseDataIsolationSql;
            }

            if (!string.IsNullOrWhiteSpace(this.parentFilter))
            {
                this._filterStr = this._filterStr + " AND (" + this.parentFilter + ")";
            }
            if (!string.IsNullOrWhiteSpace(this._filterStr))
            {
                // Removes the first four characters, the leading " AND" of the first piece,
                // leaving a condition such as " (x) ".
                this._filterStr = this._filterStr.Substring(4, this._filterStr.Length - 4);
            }
            #endregion
        }

        /// <summary>
        /// 拼接过滤条件中去除空字段
        /// </summary>
        /// <param name="filter1"></param>
        /// <param name="filter2"></param>
        /// <returns></returns>
        private string JoinFilterString(string filter1, string filter2)
        {
            #region 添加以组织货主类型为过滤条件的增加过滤项
            // An empty side returns the other unchanged; "A" and "B" give "A \n AND (B)".
            if (StringUtils.IsEmpty(filter1)) return filter2;
            if (StringUtils.IsEmpty(filter2)) return filter1;
            return string.Format("{0} \n AND ({1})", filter1, filter2);
            #endregion
        }
        /// <summary>
        /// 获取日期字符串
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private string GetKsqlDatetime(DateTime dateTime)
        {
            // Builds an ODBC-style timestamp literal with second precision.
            return "{ts '" + dateTime.ToString("yyyy-MM-dd HH:mm:ss") + "'}";
        }

        /// <summary>
        /// 获取物料过滤关联SQL
        /// </summary>
        /// <param name="matFieldTableas"></param>
        /// <param name="matIdField"></param>
        /// <param name="matTableAs"></param>
        /// <returns></returns>
        private string GetMaterialPreJoinSql(string matFieldTableas, string matIdField, string matTableAs)
        {
            string matJoinSql = "";
            // The material join is also needed when forbidden materials are hidden, because
            // GetPreFilter then reads FFORBIDSTATUS through the material alias.
            if (!string.IsNullOrWhiteSpace(this._materialFrom) || !string.IsNullOrWhiteSpace(this._materialTo) || !this._showForbitMat)
            {
                matJoinSql = string.Format(" INNER JOIN T_BD_MATERIAL {0} ON {1}.{2} = {0}.FMATERIALID ", matTableAs, matFieldTableas, matIdField);
            }
            return matJoinSql;
        }

        /// <summary>
        /// 获取仓库过滤关联SQL
        /// </summary>
        /// <param name="stockFieldTableAs"></param>
        /// <param name="stockField"></param>
        /// <param name="stockTableAs"></param>
        /// <returns></returns>
        private string GetStockPreJoinSql(string stockFieldTableAs, string stockField, string stockTableAs)
        {
            string stockJoinSql = "";
            // The warehouse join is added only when a warehouse bound is set.
            if (!string.IsNullOrWhiteSpace(this._stockFrom) || !string.IsNullOrWhiteSpace(this._stockTo))
            {
                stockJoinSql = string.Format(" INNER JOIN T_BD_STOCK {0} ON {1}.{2} = {0}.FSTOCKID ", stockTableAs, stockFieldTableAs, stockField);
            }
            return stockJoinSql;
        }


        /// <summary>
        /// 获取过滤系部分
        /// </summary>
        /// <param name="orgIdField"></param>
        /// <param name="matNumberField"></param>
        /// <param name="stockNumberField"></param>
        /// <param name="lotNumberField"></param>
        /// <returns></returns>
        private string GetPreFilter(string orgIdField,
            string matNumberField, string stockNumberField, string lotNumberField)
        {
            StringBuilder filterSql = new StringBuilder();
            // The org list goes into IN as given; number bounds are compared as Unicode text with
            // quotes doubled, and each part is skipped when its field name is empty.
            if (!string.IsNullOrWhiteSpace(this._stkOrgIdCollect) && !string.IsNullOrWhiteSpace(orgIdField))
            {
                filterSql.AppendFormat(" AND  {0} IN ({1}) ", orgIdField, this._stkOrgIdCollect);
            }
            if (!string.IsNullOrWhiteSpace(this._materialFrom) && !string.IsNullOrWhiteSpace(matNumberField))
            {
                filterSql.AppendFormat(" AND  {0} >= N'{1}' ", matNumberField, this._materialFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._materialTo) && !string.IsNullOrWhiteSpace(matNumberField))
            {
                filterSql.AppendFormat(" AND  {0} <= N'{1}' ", matNumberField, this._materialTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._stockFrom) && !string.IsNullOrWhiteSpace(stockNumberField))
            {
                filterSql.AppendFormat(" AND  {0} >= N'{1}' ", stockNumberField, this._stockFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._stockTo) && !string.IsNullOrWhiteSpace(stockNumberField))
            {
                filterSql.AppendFormat(" AND  {0} <= N'{1}' ", stockNumberField, this._stockTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._lotFrom) && !string.IsNullOrWhiteSpace(lotNumberField))
            {
                filterSql.AppendFormat(" AND  {0} >= N'{1}' ", lotNumberField, this._lotFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._lotTo) && !string.IsNullOrWhiteSpace(lotNumberField))
            {
                filterSql.AppendFormat(" AND  {0} <= N'{1}' ", lotNumberField, this._lotTo.Replace("'", "''"));
            }
            // The table alias is the text before the dot: "M.FNUMBER" gives M. A null forbid
            // status counts as 'A' and is kept.
            if (!string.IsNullOrWhiteSpace(matNumberField))
            {
                if (!this._showForbitMat)
                {
                    if (matNumberField.IndexOf('.') > 0)
                    {
                        string matTableAs = matNumberField.Substring(0, matNumberField.IndexOf('.'));
                        if (!string.IsNullOrWhiteSpace(matTableAs))
                        {
                            filterSql.AppendFormat(" AND ISNULL({0}.FFORBIDSTATUS, 'A') = 'A' ", matTableAs);
                        }
                    }
                }
            }
            return filterSql.ToString();
        }

        /// <summary>
        /// 返回所选范围的数据--编码
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private string GetBaseDateNumber(DynamicObject obj)
        {
            // Returns the "Number" value, or an empty string when the object or its number is
            // null.
            if (obj == null)
            {
                return "";
            }
            else
            {
                if (obj["Number"] != null)
                {
                    return obj["Number"].ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// 返回所选范围的数据
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        protected string GetTitleScrope(DynamicObject from, DynamicObject to)
        {
            string titleScrope = string.Empty;
            // "Number(Name)--Number(Name)" for both bounds, a trailing or leading "--" for one
            // bound, and the localized "all" text for neither.
            if (GetDataByKey(from, "Number").Length > 0 && GetDataByKey(to, "Number").Length > 0)
            {
                titleScrope = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                titleScrope += "--";
                titleScrope += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                titleScrope = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                titleScrope += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
                titleScrope = "--";
                titleScrope += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else
            {
                titleScrope = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }
            return titleScrope;
        }
        /// <summary>
        /// 返回所选范围的数据
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        protected string GetTitleNumScrope(DynamicObject from, DynamicObject to)
        {
            string titleScrope = string.Empty;
            // Same layout as GetTitleScrope but with numbers only, used for lot ranges.
            if (GetDataByKey(from, "Number").Length > 0 && GetDataByKey(to, "Number").Length > 0)
            {
                titleScrope = string.Format("{0}", GetDataByKey(from, "Number"));
                titleScrope += "--";
                titleScrope += string.Format("{0}", GetDataByKey(to, "Number"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                titleScrope = string.Format("{0}", GetDataByKey(from, "Number"));
                titleScrope += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
                titleScrope = "--";
                titleScrope += string.Format("{0}", GetDataByKey(to, "Number"));
            }
            else
            {
                titleScrope = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }
            return titleScrope;
        }

        /// <summary>
        /// 获取动态实体属性的值(以ToString显示)
        /// </summary>
        /// <param name="dy"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected string GetDataByKey(DynamicObject dy, string key)
        {
            // Null objects, null values and whitespace-only values all give an empty string, so
            // callers can test Length.
            if (dy != null && dy[key] != null && !string.IsNullOrWhiteSpace(dy[key].ToString()))
            {
                return dy[key].ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        private string ReturnOwnerType(string type)
        {
            // Matching ignores case; any type other than supplier or customer is labelled as a
            // business organization.
            switch (type.ToUpperInvariant())
            {
                case "BD_SUPPLIER":
                    return ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM);
                case "BD_CUSTOMER":
                    return ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM);
                default:
                    return ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM);
            }
        }
        #endregion

        private void SetDecimalControlField()
        {
            // Each displayed value is paired with the row column holding its decimal count, such
            // as FAmount with FAmountDecimal.
            this.ReportProperty.DecimalControlFieldList = new List<DecimalControlField>();
            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FBaseQty", DecimalControlFieldName = "FBASEPRECISION" });
            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FQTY", DecimalControlFieldName = "FPRECISION" });
            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FBasePrice", DecimalControlFieldName = "FPriceDecimal" });
            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPrice", DecimalControlFieldName = "FPriceDecimal" });
            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FAmount", DecimalControlFieldName = "FAmountDecimal" });
        }

        /// <summary>
        /// 统一获取启用的单核或多核的值
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="type">0为辅助属性 其他为仓位辅助属性</param>
        /// <returns></returns>
        public Dictionary<string, string> GetFlexValues(Context ctx, int type = 0)
        {
            // Type 0 reads flex values ordered by id, any other type reads flex aux properties
            // ordered by number. Only rows with FDOCUMENTSTATUS 'C' and a non-blank flex number
            // are read, with names in the user's locale.
            Dictionary<string, string> dirTmp = new Dictionary<string, string>();
            string flexSql = (type == 0) ? string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FID "
            , ctx.UserLocale.LCID) : string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BD_FLEXAUXPROPERTY LF
                                LEFT JOIN T_BD_FLEXAUXPROPERTY_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FNUMBER "
            , ctx.UserLocale.LCID);
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, flexSql))
            {
                while (reader.Read())
                {
                    // Dictionary.Add throws if the same flex number occurs twice; a missing
                    // localized name gives an empty string.
                    dirTmp.Add(reader["FKey"].ToString(), reader["FlexValue"].ToString());
                }
                reader.Close();
            }
            return dirTmp;
        }

        /// <summary> 显示列 → 报表数据表上的汇总字段 </summary>
        private static readonly Dictionary<string, string> SumFieldMap = new Dictionary<string, string>
        {
            { "FSTOCKORGID", "FSTOCKORGID,FSTOCKORGNUMBER,FSTOCKORGNAME," }, { "FSTOCKORGNAME", "FSTOCKORGID,FSTOCKORGNUMBER,FSTOCKORGNAME," },
            { "FOWNERTYPEID", "FOWNERTYPEID,FOWNERTYPENAME," }, { "FOWNERID", "FOWNERID,FOWNERNUMBER,FOWNERNAME," }, { "FOWNERNAME", "FOWNERID,FOWNERNUMBER,FOWNERNAME," },
            { "FKEEPERTYPEID", "FKEEPERTYPEID,FKEEPERTYPENAME," }, { "FKEEPERID", "FKEEPERID,FKEEPERNUMBER,FKEEPERNAME," }, { "FKEEPERNAME", "FKEEPERID,FKEEPERNUMBER,FKEEPERNAME," },
            { "FMATERIALID", "FMATERIALID,FMATERIALNUMBER," }, { "FMATERIALNUMBER", "FMATERIALID,FMATERIALNUMBER," }, { "FMATERIALNAME", "FMATERIALNAME," },
            { "FMATERIALMODEL", "FMATERIALMODEL," }, { "FERPCLSID", "FERPCLSID," }, { "FLOTNO", "FLOTNO," }, { "FBOMID", "FBOMID,FBOMNUMBER," },
            { "FMTONO", "FMTONO," }, { "FPROJECTNO", "FPROJECTNO," }, { "FAUXPROPID", "FAUXPROPID,FAUXPROP," }, { "FAUXPROPIDR", "FAUXPROPIDR," },
            { "FSTOCKID", "FSTOCKID,FSTOCKNUMBER," }, { "FSTOCKNAME", "FSTOCKNAME," }, { "FSTOCKSTATUSID", "FSTOCKSTATUSID,FSTOCKSTATUSNUMBER," }, { "FSTOCKSTATUSNAME", "FSTOCKSTATUSNAME," },
            { "FSTOCKLOCID", "FSTOCKLOCID,FSTOCKLOC," }, { "FSTOCKLOCIDR", "FSTOCKLOCIDR," },
            // 日期按格式化后的文本汇总、排序
            { "FPRODUCEDATE", "TO_CHAR(FPRODUCEDATE,'yyyy-MM-dd') AS FPRODUCEDATE," }, { "FEXPIRYDATE", "TO_CHAR(FEXPIRYDATE,'yyyy-MM-dd') AS FEXPIRYDATE," },
            { "FOUTDATE", "FOUTDATE," }, { "FAGEDAYS", "FAGEDAYS AS FAGEDAYS," }, { "FDULLDAYS", "FDULLDAYS," },
            { "FBILLTYPEID", "FBILLTYPEID,FBILLTYPENAME," }, { "FBILLTYPENAME", "FBILLTYPEID,FBILLTYPENAME," }, { "FBILLNO", "FBILLID,FBILLNO," }, { "FENTRYSEQ", "FENTRYSEQ," },
            { "FCUSTID", "FCUSTID,FCUSTNUMBER,FCUSTNAME," }, { "FCUSTNAME", "FCUSTID,FCUSTNUMBER,FCUSTNAME," },
            { "FSUPPLIERID", "FSUPPLIERID,FSUPPLIERNUMBER,FSUPPLIERNAME," }, { "FSUPPLIERNAME", "FSUPPLIERID,FSUPPLIERNUMBER,FSUPPLIERNAME," },
            { "FDEPTID", "FDEPTID,FDEPTNUMBER,FDEPTNAME," }, { "FDEPTNAME", "FDEPTID,FDEPTNUMBER,FDEPTNAME," },
            { "FINSTOCKDATE", "TO_CHAR(FINSTOCKDATE,'yyyy-MM-dd') AS FINSTOCKDATE," }, { "FINSTOCKFORMID", "FINSTOCKFORMID,FINSTOCKFORMNAME," }, { "FINSTOCKFORMNAME", "FINSTOCKFORMID,FINSTOCKFORMNAME," },
            { "FINSTOCKBILLNO", "FINSTOCKBILLNO," },
        };

        /// <summary>
        /// 汇总（分组）字段：显示列对应的报表数据表字段，各以逗号结尾
        /// </summary>
        private string GetSumField(IRptParams filter)
        {
            // RptCommon maps the displayed columns through SumFieldMap. Every entry ends with a
            // comma, which BuilderReportSqlAndTempTable relies on when it appends columns and
            // trims the ORDER BY.
            return RptCommon.GetSumField(filter, SumFieldMap);
        }
    }
}
