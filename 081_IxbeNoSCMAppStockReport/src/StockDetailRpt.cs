/*
 * Produces a stock receipt and issue detail report, paged by stock organization and optionally by
 * owner, with running balances. GetList first decides where the filter comes from: a pushed source
 * bill, a parent report drill-down or the user's own filter. It then requires a stock organization
 * and prepares the page list. For each page, BuilderReportSqlAndTempTable runs a fixed order of
 * SQL batches against the shared working table tmpRptTbl, and SetRptDate copies the result into
 * the framework table with sort and hide rules applied. GetThisRptPageData reads one page and
 * rebuilds running closing quantities, amounts and prices in memory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;

using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.App;

using IxbeNo.SCM.Contracts;
using IxbeNo.SCM.App.Core;
using IxbeNo.BD.Contracts;
using IxbeNo.BD.Contracts.FIN;

using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// Extends StockRptCommon and calls many of its members, such as CreateFullTbl,
    /// GetDetailDataSql and GetOrgDate, in the order fixed by the overrides below. Initialize marks
    /// the instance as the Detail report type through _rptType.
    /// </summary>
    [Description("物料收发明细表服务端插件"), DisplayName("物料收发明细表")]
    public class StockDetailRpt : StockRptCommon
    {
        //工作线程是否需要刷新表头参考数据
        private bool _isRefresh = false;
        /// <summary>
        /// Holds the source inventory row loaded by GetInvFilterTable. It is assigned only in
        /// SetSourceFormRptFilter, and only while it is still null, so later calls on the same
        /// instance reuse the first row loaded instead of querying again.
        /// </summary>
        private DataTable _dtbFilter = null;

        //初始化插件
        public override void Initialize()
        {
            base.Initialize();
            // Group summary is switched on. GetRowsCount and GetThisRptPageData read the
            // group-level and grouping field names from ReportProperty.GroupSummaryInfoData to
            // filter summary, subtotal and total rows.
            this.ReportProperty.IsGroupSummary = true;
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_SUMMARY;
            // These three names point the framework at the result columns FFORMID, FBILLID and
            // FBILLTYPE, which identify the business bill behind each detail row.
            this.ReportProperty.FormIdFieldName = "FFORMID";
            this.ReportProperty.BillKeyFieldName = "FBILLID";
            this.ReportProperty.BillTypeFieldName = "FBILLTYPE";
            #region
            // The report name is a localized resource string wrapped in a LocaleValue for the
            // current user's locale id.
            string strSysReportName = ResManager.LoadKDString("物料收发明细表", "004021030000820", SubSystemType.SCM);
            this.ReportProperty.ReportName = new LocaleValue(strSysReportName, this.Context.UserLocale.LCID);
            // FBILLNO is declared as the primary key column, and the columns come from the UI
            // designer rather than being built in code.
            this.ReportProperty.PrimaryKeyFieldName = "FBILLNO";
            this.ReportProperty.IsUIDesignerColumns = true;
            SetDspInsteadColumns();
            SetDecimalControl();
            #endregion
            // Registers the form id STK_StockDetailRpt, the same id later passed to
            // GetDetailDataSql, and then sets _rptType to Detail.
            RegisterRptBill("STK_StockDetailRpt");
            _rptType = RptType.Detail;
        }

        /// <summary>
        /// 取报表数据方法, 返回DataTable类型的结果
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <returns>报表数据</returns>
        public override DataTable GetList(IRptParams filter)
        {
            // Returns pageDt, the page list that BuilderReportSqlAndTempTable later indexes with
            // filter.CurrentPosition. _isBusy stays true for the whole call and is reset on both
            // return paths.
            WriteDebugInfo("Begin GetList");
            this._isBusy = true;
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            // _isRefresh is kept in a field because SetSourceFormRptFilter checks it to skip
            // reapplying source-bill conditions when the report is refreshed.
            this._isRefresh = filter.IsRefresh;
            // The same-date sort rule is reset to '1' on every call so an earlier run's choice
            // does not carry over. '1' puts bill name before creation date and '2' puts creation
            // date first; SetRptDate reads it when building ORDER BY.
            this._sameDateSortRule = "1";
            if (dyFilter["SameDateByCreateDate"] != null && Convert.ToBoolean(dyFilter["SameDateByCreateDate"]))
            {
                this._sameDateSortRule = "2";
            }

            //1,获取条件,覆盖报表过滤条件参数
            string curParOrgId = "";
            // The presence of SourceBillFormId in OpenParameter takes priority over both
            // drill-down and refresh handling. The as-cast gives null when the entry is not a
            // string-to-object dictionary, and the push branch is then skipped.
            Dictionary<string, object> opParameter = filter.CustomParams["OpenParameter"] as Dictionary<string, object>;
            if (opParameter != null && opParameter.ContainsKey("SourceBillFormId"))
            {
                //单据下推报表
                SetSourceFormRptFilter(filter, opParameter);
            }
            else if (!this._isRefresh)
            {
                //向下钻取刷新列表
                if (filter.CustomParams.Count() > 1 && filter.CustomParams.ContainsKey("ParentReportFilter"))
                {
                    //定义变量，接收上级报表传递下来的参数
                    ParentReportCustomerFilter = (DynamicObject)OrmUtils.Clone(((FilterParameter)filter.CustomParams["ParentReportFilter"]).CustomFilter, false, true);
                    ParentReportFilterString = ((FilterParameter)filter.CustomParams["ParentReportFilter"]).FilterString;
                    // SetParentRptFilter writes the clicked row's material and stock into
                    // ParentReportCustomerFilter and appends further conditions to parentFilter.
                    // It may also set curParOrgId from the parent page, which then replaces the
                    // StockOrgId requirement checked below.
                    SetParentRptFilter(filter, ref curParOrgId);
                    this._isFromSummary = true;
                }
                else
                {
                    // A first open without a parent clears any parent state left on this instance
                    // by an earlier drill-down.
                    ParentReportCustomerFilter = null;
                    ParentReportFilterString = "";
                    parentFilter = string.Empty;
                }
            }
            else if (this._isRefresh && (filter.CustomParams.Count() <= 1 || !filter.CustomParams.ContainsKey("ParentReportFilter")))
            {
                //刷新、过滤、变更绑定关系开始取数时
                parentFilter = string.Empty;
                ParentReportCustomerFilter = null;
                ParentReportFilterString = "";
            }

            // Without an organization from the parent page, the user's StockOrgId is required. An
            // empty value returns pageDt at once, before any temp table is created.
            if (string.IsNullOrWhiteSpace(curParOrgId))
            {
                //非下钻报表(或父报表无法下钻并且没有保存有效)过滤条件时,库存组织为必填
                if (null == dyFilter["StockOrgId"] ||
                    string.IsNullOrWhiteSpace(dyFilter["StockOrgId"].ToString()))
                {
                    this._isBusy = false;
                    return pageDt;
                }
            }

            //2,创建全量结果临时表,存储列表显示所有过滤出来的数据
            //  创建分页表，存储过滤条件对应存在的数据, 按照库存组织过滤
            CreateFullTbl();
            CreateListTbl();

            // The organization comes from the parent page when a drill-down supplied one,
            // otherwise from StockOrgId. The HS_AccountOpenClose push path can place a
            // comma-separated SourceOrgIds value there.
            this.stkOrgIdCollect = string.IsNullOrWhiteSpace(curParOrgId) ? dyFilter["StockOrgId"].ToString() : curParOrgId;
            //3,获取库存组织-物料对应期初最大日期,存储组织-物料期初日期
            GetOrgDate(ParentReportCustomerFilter == null ? filter.FilterParameter.CustomFilter : ParentReportCustomerFilter);
            //4,获取分页数据
            GetPageDt(filter);
            WriteDebugInfo("End GetList");
            this._isBusy = false;
            return this.pageDt;
        }

        /// <summary>
        /// 构建报表结果汇总SQL方法
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <param name="tableName">临时表名</param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Runs once per page of the page list and does nothing, leaving tableName unfilled,
            // when CacheDataList has no rows. The steps are fixed: detail rows into tmpRptTbl,
            // group opening rows, price and amount updates, then SetRptDate fills tableName.
            List<BaseDataTempTable> tempTabletemplist = filter.BaseDataTempTable;

            if (null != base.CacheDataList && base.CacheDataList.Count > 0)
            {
                this._isBusy = true;
                tmpTableNames.Add(tableName);
                using (new SessionScope())
                {
                    ReBuildCurPageTable();

                    WriteDebugInfo(string.Format("Begin BuilderReportSqlAndTempTable, Page {0}", filter.CurrentPosition));
                    SetFilter(filter);
                    // _secondFilter is set when a parent report filter is present; this method
                    // never resets it to false.
                    if (filter.CustomParams.Count() > 1 && filter.CustomParams.ContainsKey("ParentReportFilter"))
                    {
                        _secondFilter = true;
                    }
                    //更新当前页过滤参数
                    DataRow curOrgPageRow = this.CacheDataList[filter.CurrentPosition];
                    if (isSplitPageByOwner)
                    {
                        this.pagerParm = new StockRptPager(Convert.ToInt64(curOrgPageRow["FSTOCKORGID"]),
                            curOrgPageRow["FOWNERTYPEID"].ToString(), Convert.ToInt64(curOrgPageRow["FOWNERID"]));
                    }
                    else
                    {
                        this.pagerParm = new StockRptPager(Convert.ToInt64(curOrgPageRow["FSTOCKORGID"]));
                    }

                    string strInvGroup = string.Empty;
                    string strOrderFieldSQL = "";
                    #region 取数
                    // The two ref outputs arrive in the order sort list, then group columns.
                    // strInvGroup therefore receives the ORDER BY fragment and strOrderFieldSQL
                    // the comma-separated group columns, matching SetRptDate's parameter order.
                    // The return value is the group field list used by GetQcDataInsertSql.
                    string strInvGroupFldSQL = GetInvGroupFieldSql(filter, ref strInvGroup, ref strOrderFieldSQL);
                    List<SqlObject> lstSql = new List<SqlObject>();
                    // This hook returns null in this class. When an override supplies statements,
                    // they are queued ahead of the detail SQL so they run first in the same
                    // sequence.
                    List<SqlObject> lstUpIOPriceSql = GetUpdateIOPriceSql(filter);
                    if (lstUpIOPriceSql != null && lstUpIOPriceSql.Count > 0)
                    {
                        //收付款更新进销价 更新需要在临时表离线出明细数据后处理
                        //2016-3-30 期初预处理更新进销价和结存物理，需要放到一起处理
                        lstSql.AddRange(lstUpIOPriceSql);
                    }
                    //获取明细数据SQL
                    GetDetailDataSql(lstSql, tempTabletemplist, "STK_StockDetailRpt");

                    //Note: 需把报表金额精度使用币别精度, 处理时需使用 FPriceAmount 传到打印精度
                    GetUpdatePricePrecSql(lstSql);

                    // Each queued statement runs separately through ExecuteWithTime, with 60
                    // passed as the time value, in list order: hook statements, then detail SQL,
                    // then the precision UPDATE.
                    foreach (SqlObject s in lstSql)
                    {
                        DBUtils.ExecuteWithTime(this.Context, s.Sql, s.Param, 60);//离线出明细时如果UPDATE需要延时60秒返回
                    }
                    lstSql.Clear();

                    // Creator names are filled into tmpRptTbl only after the detail rows exist
                    // there.
                    UpdateCreatorName(tmpRptTbl);
                    #endregion
                    #region 过滤条件
                    WriteDebugInfo(string.Format("Begin BuilderReportSqlAndTempTable, mid {0}", filter.CurrentPosition));
                    // SetMoreFilterFormat must run before GetQcDataInsertSql and SetRptDate,
                    // because both read moreFilterFormat to build their WHERE clauses.
                    SetMoreFilterFormat();
                    #endregion
                    #region 获取汇总数据
                    // These statements go into one batch. The stock quantity update is queued
                    // first, then the -300 and -100 group rows from GetQcDataInsertSql, so the
                    // -100 insert reads the -300 rows written earlier in the same batch.
                    GetUpdateStkQtySql(lstSql);
                    GetQcDataInsertSql(lstSql, strInvGroupFldSQL);
                    //执行线程SQL
                    DBUtils.ExecuteBatch(this.Context, lstSql);
                    lstSql.Clear();
                    //创建临时表索引
                    CreateRptTableIndex();
                    #endregion
                    #region 获取期初金额、毛利、更新进销价和费用
                    //获取期初金额、毛利、更新进销价和费用
                    //更新盘点单的期初物理
                    //更新过账和复核单据的进销价(根据参数设置)
                    //第二条+线程获取预处理SQL
                    lstUpIOPriceSql = GetUpdateQcPriceSql(filter);
                    if (lstUpIOPriceSql != null && lstUpIOPriceSql.Count > 0)
                    {
                        lstSql.AddRange(lstUpIOPriceSql);
                    }

                    // Amount, price and numeric-format updates are queued in this order, and
                    // GetPreFormatSql is queued last as its comment requires. The whole list then
                    // runs one statement at a time.
                    GetUpdteQcAmount(lstSql);
                    //更新进销价和基本库存,使用临时表, 可以D和无表头的B、E、C单据，因为期初有点临时表，不会导致取数慢并发锁表
                    GetUpdateIoPriceSql(lstSql, filter);
                    //获取数值格式数据Sql
                    GetUpdateSql(lstSql);
                    //格式化固定列,必须放在最后
                    GetPreFormatSql(lstSql);
                    //Note:异步执行报表Sql时，需延时60s
                    foreach (SqlObject s in lstSql)
                    {
                        DBUtils.ExecuteWithTime(this.Context, s.Sql, s.Param, 60);//准备数据时需延时60秒
                    }
                    #endregion
                    #region INSERT
                    //使用UNION ALL 提高查询速度
                    SetRptDate(tableName, strInvGroupFldSQL, strInvGroup, strOrderFieldSQL);
                    #endregion
                    //清空数据库缓存的报表过滤参数
                    DropBuilderSessionTempTable();
                    WriteDebugInfo(string.Format("End BuilderReportSqlAndTempTable, Page {0}", filter.CurrentPosition));
                    this._isBusy = false;
                }
            }
        }
        /// <summary>
        /// Sql格式化期初金额
        /// </summary>
        /// <param name="lstSql"></param>
        private void GetUpdatePricePrecSql(List<SqlObject> lstSql)
        {
            //更新业务位数
            StringBuilder sb = new StringBuilder();
            //单价位数 金额位数使用原币平行区位数
            string priceSql = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(this.Context)
                .GetDefaultRateTypeAndCurrDataBySubOrgIds(this.Context, pagerParm.StockOrgId.ToString(), 0L);//取库存组织对应核算组织的币别

            // Both digit counts stay 0 when the query finds no currency row. In that case no
            // UPDATE is queued and FPRICEPRE and FAMOUNTPRE in tmpRptTbl are left unchanged.
            int pricePre = 0, amountPre = 0;
            //以下在SQL中增加限定条数，防止财务组织有多个核算组织时返回多条，返回多条只取第一条，
            //取核算组织的单价位数和币别的金额位数运算器计算出来的期初金额
            sb.AppendFormat(@"SELECT TOP 1 ISNULL(T1.FSETTLEORGID,0) FSETTLEORGID,ISNULL(T2.FPRICEDIGITS,0) FPRICEDIGITS,ISNULL(T2.FAMOUNTDIGITS ,0) FAMOUNTDIGITS
FROM {0} T1 INNER JOIN T_BD_CURRENCY T2 ON T1.FLOCALCURRENCYID= T2.FCURRENCYID", priceSql);
            // priceSql is query text returned by the finance service for this page's stock
            // organization, used here as derived table T1. Joining its FLOCALCURRENCYID to
            // T_BD_CURRENCY gives the price and amount digits, and ISNULL turns missing values
            // into 0.
            DataTable dtblPre = DBUtils.ExecuteDataSet(this.Context, sb.ToString()).Tables[0];
            if (dtblPre.Rows.Count > 0)
            {
                pricePre = Convert.ToInt32(dtblPre.Rows[0]["FPRICEDIGITS"]);
                amountPre = Convert.ToInt32(dtblPre.Rows[0]["FAMOUNTDIGITS"]);
            }
            //重新计算金额值
            if (pricePre > 0 || amountPre > 0)
            {
                //FPRICEPRE FAMOUNTPRE
                sb.Clear();
                // One UPDATE with no WHERE sets both columns on every row of tmpRptTbl. Only one
                // count needs to be positive: price digits 6 with amount digits 0 still queue the
                // UPDATE, writing 6 and 0.
                sb.AppendFormat("UPDATE {0} SET FPRICEPRE = @PricePre,FAMOUNTPRE = @AmountPre", tmpRptTbl);
                var pars = new List<SqlParam>();
                pars.Add(new SqlParam("@PricePre", KDDbType.Int32, pricePre));
                pars.Add(new SqlParam("@AmountPre", KDDbType.Int32, amountPre));
                lstSql.Add(new SqlObject(sb.ToString(), pars));
            }
        }

        /// <summary>
        /// 更新库存收付款单进销价取数SQL
        /// </summary>
        /// <param name="filter">参数</param>
        /// <returns></returns>
        public virtual List<SqlObject> GetUpdateIOPriceSql(IRptParams filter)
        {
            // Hook returning null. The caller skips null or empty lists, so a derived report can
            // add statements without changing BuilderReportSqlAndTempTable.
            return null;
        }
        /// <summary>
        /// 更新期初进销价取数Sql
        /// </summary>
        /// <param name="filter">参数</param>
        /// <returns></returns>
        public virtual List<SqlObject> GetUpdateQcPriceSql(IRptParams filter)
        {
            //优先以费用计算，按数量计算，获取参数
            return GetUpdateQcPriceSql(filter, true);
        }

        /// <summary>
        /// 获取报表抬头
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // The organization title is added only when paging by organization and a page list
            // exists. Its value is the raw FSTOCKORGID of the current page, not a name.
            ReportTitles reportHeader = this.BuildRptTitle(filter);
            if (this.CacheDataList != null && this.CacheDataList.Count > 0 && this.IsSplitPageByOrg)
            {
                reportHeader.AddTitle("FSTOCKORGID", this.CacheDataList[filter.CurrentPosition]["FSTOCKORGID"].ToString());
            }

            return reportHeader;
        }

        /// <summary>
        /// 取当前页数据
        /// </summary>
        /// <param name="tablename">临时表名</param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            //当前页的数据
            return GetThisRptPageData(tablename, filter);
        }

        /// <summary>
        /// 获取报表汇总字段信息
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <returns>合计字段</returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Seventeen SUM fields: the in/out amount, plus opening, receipt, issue and closing
            // columns for base, stock and secondary quantity and for amount. The four closing
            // columns are not summed as stored; GetSummaryColumsSQL swaps in expressions from
            // GetColumnSumExpress.
            List<SummaryField> summaryFields = new List<SummaryField>();
            SummaryField summaryField = new SummaryField("FIOAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);

            summaryField = new SummaryField("FBASEQCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSTOCKQCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSECQCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FQCAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);

            summaryField = new SummaryField("FBASEINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSTOCKINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSECINQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FINAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);

            summaryField = new SummaryField("FBASEOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSTOCKOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSECOUTQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FOUTAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);

            summaryField = new SummaryField("FBASEJCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSTOCKJCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FSECJCQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            summaryField = new SummaryField("FJCAMOUNT", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            summaryFields.Add(summaryField);
            return summaryFields;
        }

        /// <summary>
        /// 获取报表合计Sql
        /// </summary>
        /// <param name="summaryFields">合计字段</param>
        /// <returns>报表合计Sql</returns>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            // Builds the SELECT list of aggregates, each followed by a comma, then removes the
            // last comma. For example, FBASEQCQTY and FBASEJCQTY give 'SUM(FBASEQCQTY) AS
            // FBASEQCQTY,SUM(FBASEQCQTY+FBASEINQTY-FBASEOUTQTY) AS FBASEJCQTY'. With no field of a
            // handled type the builder stays empty and Remove throws ArgumentOutOfRangeException.
            StringBuilder strBldSelectFieldsKey = new StringBuilder();
            foreach (var s in summaryFields)
            {
                string select_field = GetColumnSumExpress(s);
                switch (s.SummaryType)
                {
                    case BOSEnums.Enu_SummaryType.COUNT:
                        strBldSelectFieldsKey.AppendFormat("Count(*) AS {0}", s.Key);
                        strBldSelectFieldsKey.Append(",");
                        break;
                    case BOSEnums.Enu_SummaryType.SUM:
                        strBldSelectFieldsKey.AppendFormat("SUM({0}) AS {1}", select_field, s.Key);
                        strBldSelectFieldsKey.Append(",");
                        break;
                    case BOSEnums.Enu_SummaryType.MAX:
                        strBldSelectFieldsKey.AppendFormat("MAX({0}) AS {1}", select_field, s.Key);
                        strBldSelectFieldsKey.Append(",");
                        break;
                    case BOSEnums.Enu_SummaryType.MIN:
                        strBldSelectFieldsKey.AppendFormat("MIN({0}) AS {1}", select_field, s.Key);
                        strBldSelectFieldsKey.Append(",");
                        break;
                    case BOSEnums.Enu_SummaryType.AVG:
                        // Averages are rounded to 10 decimal places in SQL.
                        strBldSelectFieldsKey.AppendFormat("ROUND(AVG({0}),10) AS {1}", select_field, s.Key);
                        strBldSelectFieldsKey.Append(",");
                        break;
                    // Summary types other than the five above contribute nothing to the list.
                    default:
                        break;
                }
            }
            strBldSelectFieldsKey.Remove(strBldSelectFieldsKey.Length - 1, 1);
            return strBldSelectFieldsKey.ToString();
        }

        private string GetColumnSumExpress(SummaryField field)
        {
            // Keys are matched case-insensitively. Closing columns become opening plus receipts
            // minus issues per row before SUM is applied, and any other key is used as is. For
            // example, rows (10, 5, 3) and (0, 2, 0) in stock opening, in and out give SUM = 12 +
            // 2 = 14.
            string expRess = field.Key;
            switch (field.Key.ToUpperInvariant())
            {
                case "FBASEJCQTY":
                    expRess = "FBASEQCQTY+FBASEINQTY-FBASEOUTQTY";
                    break;
                case "FSTOCKJCQTY":
                    expRess = "FSTOCKQCQTY+FSTOCKINQTY-FSTOCKOUTQTY";
                    break;
                case "FSECJCQTY":
                    expRess = "FSECQCQTY+FSECINQTY-FSECOUTQTY";
                    break;
                case "FJCAMOUNT":
                    expRess = "FQCAMOUNT+FINAMOUNT-FOUTAMOUNT";
                    break;
                default:
                    break;
            }
            return expRess;
        }

        /// <summary>
        /// 结束报表
        /// </summary>
        public override void CloseReport()
        {
            // Drops this report's own temp tables before the base close. DropTempTable below makes
            // the same two calls in the opposite order.
            DropTmpTbl(false);
            base.CloseReport();
        }

        /// <summary>
        /// 释放资源（临时表，会话）
        /// </summary>
        public override void DropTempTable()
        {
            // Base cleanup runs first here, then this report's own temp tables are dropped with
            // the same false argument CloseReport uses.
            base.DropTempTable();
            DropTmpTbl(false);
        }

        /// <summary>
        /// 获取当前页行数
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <returns></returns>
        public override int GetRowsCount(IRptParams filter)
        {
            //根据条件获取临时表名
            string cacheTableName = string.Empty;
            // The table for the current list position comes from CacheMapTempTableNameList. A
            // missing index or null entry returns 0 rows without touching the database.
            if (this.CacheMapTempTableNameList != null && this.CacheMapTempTableNameList.Count > this.CurrentListPosition)
            {
                MoveRptCurrentInfo info = this.CacheMapTempTableNameList[this.CurrentListPosition];
                if (null != info)
                {
                    cacheTableName = info.TableName;
                }
            }

            if (cacheTableName.Length == 0) { return 0; }

            string sumGroupKey = ReportProperty.GroupSummaryInfoData.GroupLevelFieldName;
            string subGroupKey = ReportProperty.GroupSummaryInfoData.GroupingFieldName;
            // strSqlTop starts as 'WHERE 1=1' so conditions can be appended with AND. The grouped
            // conditions apply only when a group-level field exists and the user chose a grouping.
            string strSqlTop = "WHERE 1=1";
            if (!string.IsNullOrWhiteSpace(sumGroupKey) && !string.IsNullOrWhiteSpace(filter.FilterParameter.GroupbyString))
            {
                //检查是否有数据
                string strTop = string.Format("SELECT TOP 1 1 FCNT FROM {0} ", cacheTableName);
                // A probe for any row returns 0 straight away when the table is empty.
                int iCnt = DBUtils.ExecuteScalar<int>(this.Context, strTop, 0);
                if (iCnt < 1)
                {
                    return 0;
                }
                // These conditions match the row filter at the end of GetThisRptPageData, so the
                // count agrees with the rows it returns. Summary-only keeps rows whose group-level
                // value is above 0, hiding subtotals drops grouping value 0, and hiding totals
                // drops grouping value 1.
                if (filter.IsOnlyQuerySumData)
                {//只获取汇总数据
                    strSqlTop += string.Format(" AND {0} > 0 ", sumGroupKey);
                }
                //汇总在结尾
                if (base.IsNoDspSubtotalRow(filter))
                {//不显示小计行
                    strSqlTop += string.Format(" AND {0} <> 0 ", subGroupKey);
                }
                if (base.IsNoDspSumtotalRow(filter))
                {//不显示合计行
                    strSqlTop += string.Format(" AND {0} <> 1 ", subGroupKey);
                }
            }
            // 'WHERE 1=1' is 9 characters, so when nothing was appended the clause is dropped
            // entirely. Any appended condition makes it longer than 10.
            if (strSqlTop.Length < 10)
            {
                strSqlTop = "";
            }
            //确定当前页&表存在数据
            string sql = string.Format("SELECT ISNULL(COUNT(1),0) as fcount FROM {0}  {1} ",
                     cacheTableName, strSqlTop);
            return DBUtils.ExecuteScalar<int>(this.Context, sql, 0, null);
        }

        /// <summary>
        /// 获取ID列索引创建语句 #69996 重写获取ID列索引创建语句方法
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected override string GetIdentityFieldIndexSQL(string tableName)
        {
            //此报表无循环取数的情况,无影响
            return "";
        }

        private void GetQcDataInsertSql(List<SqlObject> lstSql,
            string strInvGroup)
        {
            // Queues two INSERT ... SELECT statements on tmpRptTbl. The first adds one -300 row
            // per group with zero opening quantities, so every group in the filtered table has at
            // least one row for the second. The second sums the -200 and -300 rows into one -100
            // opening row per group. Unit and precision columns take MAX within each group.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0}( ", tmpRptTbl));
            sb.AppendLine(@" FGUID,FORDERBY, ");
            // strInvGroup is the group field list from GetInvGroupFieldSql. It serves as column
            // list, SELECT list and GROUP BY, so it must be a plain comma-separated list of
            // tmpRptTbl columns.
            sb.AppendLine(strInvGroup);
            sb.AppendLine(@" ,FSTOREURNUM,FSTOREURNOM,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE,FPRICEPRE,FAMOUNTPRE, ");
            sb.AppendLine(@" FBASEQCQTY,FSTOCKQCQTY,FSECQCQTY");
            sb.AppendLine(@" ) ");
            sb.AppendLine(@" SELECT ");
            sb.AppendLine(@" NEWID() AS FGUID, -300 AS FORDERBY, ");
            sb.AppendLine(strInvGroup);
            sb.AppendLine(@" ,MAX(FSTOREURNUM),MAX(FSTOREURNOM),MAX(FBASEUNITPRE),MAX(FSTOCKUNITPRE),MAX(FSECUNITPRE),MAX(FPRICEPRE),MAX(FAMOUNTPRE), ");
            sb.AppendLine(@" 0 ,0 ,0 ");
            sb.AppendLine(string.Format(" FROM {0} ", tmpRptTbl));
            // moreFilterFormat is either empty or a complete clause starting with WHERE. The
            // second statement relies on this when it appends ' AND ' to it.
            sb.AppendLine(string.Format(" {0} ", string.IsNullOrWhiteSpace(moreFilterFormat)
                ? " " : moreFilterFormat));
            sb.AppendFormat(@" GROUP BY {0} ", strInvGroup);

            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            sb.Clear();

            //插入期初、分组汇总、总计 数据
            sb.AppendLine(string.Format(@" INSERT /*+ APPEND */ INTO {0}( ", tmpRptTbl));
            sb.AppendLine(@" FGUID,FORDERBY, ");
            sb.AppendLine(strInvGroup);
            sb.AppendLine(@" ,FSTOREURNUM,FSTOREURNOM,FBASEUNITPRE,FSTOCKUNITPRE,FSECUNITPRE,FPRICEPRE,FAMOUNTPRE, ");
            sb.AppendLine(@" FBASEQCQTY,FSTOCKQCQTY,FSECQCQTY,FBASEJCQTY,FSTOCKJCQTY,FSECJCQTY");
            sb.AppendLine(" ) ");
            sb.AppendLine(@" SELECT ");
            sb.AppendLine(@" NEWID() AS FGUID, -100 AS FORDERBY, ");
            sb.AppendLine(strInvGroup);
            sb.AppendLine(@" ,MAX(FSTOREURNUM),MAX(FSTOREURNOM),MAX(FBASEUNITPRE),MAX(FSTOCKUNITPRE),MAX(FSECUNITPRE),MAX(FPRICEPRE),MAX(FAMOUNTPRE), ");
            //期初
            sb.AppendLine(@" SUM(FBASEQCQTY) AS FBASEQCQTY,SUM(FSTOCKQCQTY) AS FSTOCKQCQTY,SUM(FSECQCQTY) AS FSECQCQTY, ");
            // Closing quantities on the -100 row are set equal to its opening quantities, so each
            // group's closing starts from its opening before receipts and issues are added.
            sb.AppendLine(@" SUM(FBASEQCQTY) AS FBASEJCQTY,SUM(FSTOCKQCQTY) AS FSTOCKJCQTY,SUM(FSECQCQTY) AS FSECJCQTY ");
            sb.AppendLine(string.Format(" FROM {0} ", tmpRptTbl));
            sb.AppendLine(string.Format(" {0} ", string.IsNullOrWhiteSpace(moreFilterFormat)
                ? " WHERE " : moreFilterFormat + " AND "));
            // Example: a group with two -200 rows of base opening 30 and 20, plus its -300 row of
            // 0, gets one -100 row with FBASEQCQTY 50 and FBASEJCQTY 50. A group with no -200 rows
            // still gets a -100 row of zeros through its -300 row.
            sb.AppendLine(@" FORDERBY IN(-200,-300) ");
            sb.AppendFormat(@" GROUP BY {0} ", strInvGroup);

            lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
        }

        /// <summary>
        /// 分组字段：显示列中的维度及其显示列；strOrderBy 返回排序字段，strGroupExp 返回逗号分隔的维度列
        /// </summary>
        private string GetInvGroupFieldSql(IRptParams filter, ref string strOrderBy, ref string strGroupExp)
        {
            // Hands AddSelectKey and AddBasePropertyKey to BuildInvGroupFieldSql together with the
            // two ref outputs, and returns that method's group field list.
            return BuildInvGroupFieldSql(filter, AddSelectKey, AddBasePropertyKey, true, ref strOrderBy, ref strGroupExp);
        }

        #region 添加基础属性字段
        private void AddBasePropertyKey(StringBuilder sb, string strControlFieldKey, string strKey)
        {
            #region Note:字段统一格式
            // For the listed keys, appends the key itself and a comma when strKey is not empty and
            // the key does not already occur in sb. The check is a case-insensitive substring
            // search, so a key contained inside a longer column name already in sb is not added
            // again. Other keys leave sb unchanged.
            switch (strControlFieldKey.ToUpperInvariant())
            {
                //库存组织
                case "FSTOCKORGID":
                //货主类型
                case "FOWNERTYPEID":
                //货主
                case "FOWNERNUMBER":
                //保管者类型
                case "FKEEPERTYPENAME":
                //保管者
                case "FKEEPERNAME":
                //BOM
                case "FBOMID":
                //物料类别
                case "FMATERIALTYPEID":
                //物料
                case "FMATERIALID":
                //仓库ID
                case "FSTOCKID":
                //仓库状态
                case "FSTOCKSTATUSID":
                //基本单位
                case "FBASEUNITID":
                //库存单位
                case "FSTOCKUNITID":
                //辅助单位
                case "FSECUNITID":
                //原始物料名称ID
                case "FMASTERID":
                //#69543: 当未显示批号字段时，表头公式中XX%格式的比例值显示不正确
                if (!string.IsNullOrEmpty(strKey) && sb.ToString().ToUpperInvariant().IndexOf(strControlFieldKey.ToUpperInvariant()) < 0)
                {
                    sb.Append(strControlFieldKey);
                    sb.Append(",");
                }
                break;
            default:
                return;
            }
            #endregion
        }
        #endregion

        #region 添加排序字段
        /// <summary>
        /// 字段是否存在,并返回正确的排序
        /// </summary>
        /// <param name="sb">显示字段</param>
        /// <param name="sbOrder">排序字段</param>
        /// <param name="strKey">字段</param>
        private void AddSelectKey(StringBuilder sb, StringBuilder sbOrder, string strKey)
        {
            #region Note:字段统一格式
            // Maps one selected key to display columns in sb and sort columns in sbOrder, each
            // entry ending in a comma. Lot, date, MTO, aux and location keys only sort; material
            // type and unit keys only display. For example, FSTOCKID appends
            // 'FSTOCKNUMBER,FSTOCKNAME,FSTOCKGROUP,' and 'FSTOCKNUMBER ASC,'.
            switch (strKey.ToUpperInvariant())
            {
                //批次号、库存状态
                case "FAUXPROPID":
                case "FLOTNO":
                case "FPRODUCEDATE":
                case "FEXPIRYDATE":
                case "FMTONO":
                case "FAUXPROPIDR":
                case "FSTOCKLOCIDR":
                    // The match is case-insensitive, but the key is appended to the sort list
                    // exactly as passed.
                    sbOrder.Append(strKey);
                    sbOrder.Append(" ASC,");
                    break;
                //分页库存组织-已经过滤
                case "FSTOCKORGID":
                    sb.Append("FSTOCKORGNUMBER,");
                    sb.Append("FSTOCKORGNAME,");
                    sbOrder.Append("FSTOCKORGNUMBER ASC,");
                    break;
                //货主类型
                case "FOWNERTYPEID":
                    sb.Append("FOWNERTYPENAME,");
                    sbOrder.Append("FOWNERTYPENAME ASC,");
                    break;
                //货主ID
                case "FOWNERID":
                    sb.Append("FOWNERNAME,");
                    sbOrder.Append("FOWNERNAME ASC,");
                    break;
                //保管者类型
                case "FKEEPERTYPEID":
                    sb.Append("FKEEPERTYPENAME,");
                    sbOrder.Append("FKEEPERTYPENAME ASC,");
                    break;
                //保管者ID
                case "FKEEPERID":
                    sb.Append("FKEEPERNUMBER,");
                    sb.Append("FKEEPERNAME,");
                    sbOrder.Append("FKEEPERNAME ASC,");
                    break;
                //BOM
                case "FBOMID":
                    sb.Append("FBOMNO,");
                    sbOrder.Append("FBOMNO ASC,");
                    break;
                //物料类别
                case "FMATERIALTYPEID":
                    sb.Append("FMATERIALTYPENAME,");
                    break;
                //物料ID
                case "FMATERIALID":
                    sb.Append("FMATERIALNO,");
                    sb.Append("FMATERIALNUMBER,");
                    sb.Append("FMATERIALNAME,");
                    sb.Append("FMATERIALMODEL,");
                    sb.Append("FERPCLSID,");
                    sb.Append("FMATERIALGROUP,");
                    sbOrder.Append("FMATERIALNO ASC,");
                    break;
                //仓库ID
                case "FSTOCKID":
                    sb.Append("FSTOCKNUMBER,");
                    sb.Append("FSTOCKNAME,");
                    sb.Append("FSTOCKGROUP,");
                    sbOrder.Append("FSTOCKNUMBER ASC,");
                    break;
                //仓库状态ID
                case "FSTOCKSTATUSID":
                    sb.Append("FSTOCKSTATUSNUMBER,");
                    sb.Append("FSTOCKSTATUSNAME,");
                    sbOrder.Append("FSTOCKSTATUSNAME ASC,");
                    break;
                //仓位ID
                case "FSTOCKLOCID":
                    sbOrder.Append("FSTOCKLOCID ASC,");
                    break;
                //基本单位
                case "FBASEUNITID":
                    sb.Append("FBASEUNITNAME,");
                    break;
                //库存单位
                case "FSTOCKUNITID":
                    sb.Append("FSTOCKUNITNAME,");
                    break;
                //辅助单位
                case "FSECUNITID":
                    sb.Append("FSECUNITNAME,");
                    break;
                //原始物料名称(FMasterId)
                case "FMASTERID":
                    sb.Append("FCMATERIALNUMBER,");
                    sb.Append("FCMATERIALNAME,");
                    sbOrder.Append("FCMATERIALNUMBER ASC,");
                    break;
                default:
                    // Unlisted keys add neither display nor sort columns.
                    return;
            }
            #endregion
        }
        #endregion

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="filter"></param>
        private void SetParentRptFilter(IRptParams filter, ref string curParOrgId)
        {
            // 刷新的时候只需要读取前置报表的过滤条件因为数据源已经有
            // 从第一级到第二级的钻取的时候不选择前置过滤因为第二级LIST已经过滤
            Dictionary<string, object> ParentReportCurrentRow = (Dictionary<string, object>)filter.CustomParams["ParentReportCurrentRow"];
            // existKeys, built below from the parent list's column keys in upper case, gates most
            // conditions. A value from the clicked row is applied only when the parent list
            // actually showed that column.
            List<ColumnField> lstListColumnInfo = ((FilterParameter)filter.CustomParams["ParentReportFilter"]).ColumnInfo;
            DynamicObject dyCustomFilter = filter.FilterParameter.CustomFilter;
            // Writes go to ParentReportCustomerFilter when GetList has set it. The material and
            // stock ranges below therefore change that stored parent filter, not the user's own
            // filter.
            if (null != this.ParentReportCustomerFilter) { dyCustomFilter = this.ParentReportCustomerFilter; }

            // A small dynamic type with Number, Name and Id stands in for a base-data reference,
            // so the begin and end range fields can hold the clicked item.
            DynamicObjectType dynamicObjectType = new DynamicObjectType("SimpleDyType"); //SimpleDynamicObjectType
            dynamicObjectType.RegisterSimpleProperty("Number", Type.GetType("System.String"));
            dynamicObjectType.RegisterSimpleProperty("Name", Type.GetType("System.String"));
            dynamicObjectType.RegisterSimpleProperty("Id", Type.GetType("System.Int64"));

            DynamicObject newFilter = null;

            List<string> existKeys = new List<string>();
            foreach (ColumnField c in lstListColumnInfo)
            {
                existKeys.Add(c.Key.ToUpperInvariant());
            }

            #region 鼠标右键菜单的物料钻取功能
            // Begin and end material are both set to the clicked row's material, narrowing the
            // range to that single item. Unlike the stock check below, this does not require the
            // material column in existKeys.
            if (ParentReportCurrentRow.ContainsKey("FMATERIALNUMBER") && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FMATERIALNUMBER"].ToString()))
            {
                newFilter = new DynamicObject(dynamicObjectType);
                newFilter["Id"] = Convert.ToInt64(ParentReportCurrentRow["FMATERIALID"]);
                newFilter["Number"] = ParentReportCurrentRow["FMATERIALNUMBER"];
                newFilter["Name"] = ParentReportCurrentRow["FMATERIALNAME"];
                dyCustomFilter["BeginMaterialId_Id"] = newFilter["Id"];
                dyCustomFilter["BeginMaterialId"] = newFilter;
                dyCustomFilter["EndMaterialId_Id"] = newFilter["Id"];
                dyCustomFilter["EndMaterialId"] = newFilter;
            }

            // Stock is narrowed the same way, but only when the parent list showed FSTOCKID.
            if (ParentReportCurrentRow.ContainsKey("FSTOCKNUMBER") && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FSTOCKNUMBER"].ToString()) && existKeys.Contains("FSTOCKID"))
            {
                newFilter = new DynamicObject(dynamicObjectType);
                newFilter["Id"] = Convert.ToInt64(ParentReportCurrentRow["FSTOCKID"]);
                newFilter["Number"] = ParentReportCurrentRow["FSTOCKNUMBER"];
                newFilter["Name"] = ParentReportCurrentRow["FSTOCKNAME"];
                dyCustomFilter["BeginStockId_Id"] = newFilter["Id"];
                dyCustomFilter["BeginStockId"] = newFilter;
                dyCustomFilter["EndStockId_Id"] = newFilter["Id"];
                dyCustomFilter["EndStockId"] = newFilter;
            }

            #region 如果点击的是汇总行 则取父查询列表中的货主类型 货主 辅助属性 仓位 库存状态 BOM 生产日期 有效期 批号 物料类别
            { //引起上级列表过滤的Kye集合
                //第一级查询的目的是为了列出所有具体的货主信息 因此如果当前点击的是汇总行且不是第一层，则不过滤货主信息
                Dictionary<string, object> currentListCondition = (Dictionary<string, object>)filter.CustomParams["CurrentListConditionData"];

                //货主类型
                if (ParentReportCurrentRow.ContainsKey("FOWNERTYPEID")
                    && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FOWNERTYPEID"].ToString())
                    && existKeys.Contains("FOWNERTYPEID"))
                {
                    // Text values are quoted with single quotes doubled. Ids pass through
                    // Convert.ToInt64, so a non-numeric id throws instead of reaching the SQL.
                    // When the clicked row gives nothing, owner type and owner fall back to
                    // CurrentListConditionData, but only while SplitPageByOwner is on.
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FOWNERTYPEID='{0}' ", ParentReportCurrentRow["FOWNERTYPEID"].ToString().Replace("'", "''")));
                }
                //上级货主类型列按原生的方式实现
                else if (currentListCondition != null && DynamicObjectUtils.Contains(dyCustomFilter, "SplitPageByOwner") && Convert.ToBoolean(dyCustomFilter["SplitPageByOwner"])
                    && currentListCondition.ContainsKey("FOWNERTYPEID"))
                {
                    //货主类型
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FOWNERTYPEID='{0}' ", Convert.ToString(currentListCondition["FOWNERTYPEID"]).Replace("'", "''")));
                }
                //货主
                if (ParentReportCurrentRow.ContainsKey("FOWNERID")
                   && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FOWNERID"].ToString())
                   && existKeys.Contains("FOWNERID"))
                {
                    //货主
                    //bugfix:#145704 使用FOWNER字段
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FOWNERID={0} ", Convert.ToInt64(ParentReportCurrentRow["FOWNERID"])));
                }
                //上级货主列按原生的方式实现
                else if (currentListCondition != null && DynamicObjectUtils.Contains(dyCustomFilter, "SplitPageByOwner") && Convert.ToBoolean(dyCustomFilter["SplitPageByOwner"]) && currentListCondition.ContainsKey("FOWNERID"))
                {
                    //货主
                    //bugfix:#145704 使用FOWNER字段
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FOWNERID='{0}' ", Convert.ToString(currentListCondition["FOWNERID"]).Replace("'", "''")));
                }

                // Keeper type and keeper, unlike owner type and owner, have no fallback to
                // CurrentListConditionData. They apply only from the clicked row, and only with
                // the column shown.
                if (ParentReportCurrentRow.ContainsKey("FKEEPERTYPEID")
                     && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FKEEPERTYPEID"].ToString())
                    && existKeys.Contains("FKEEPERTYPEID"))
                {
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FKEEPERTYPEID='{0}' ", ParentReportCurrentRow["FKEEPERTYPEID"].ToString().Replace("'", "''")));
                }
                if (ParentReportCurrentRow.ContainsKey("FKEEPERID")
                   && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FKEEPERID"].ToString()) && existKeys.Contains("FKEEPERID"))
                {
                    //保管者
                    //bugfix:#145704 使用FKEEPERID字段
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FKEEPERID={0} ", Convert.ToInt64(ParentReportCurrentRow["FKEEPERID"])));
                }
                //辅助属性
                //bugfix:#145463
                if (ParentReportCurrentRow.ContainsKey("FAUXPROPID")
                   && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FAUXPROPID"].ToString())
                    && existKeys.Contains("FAUXPROPID")
                    && Convert.ToInt64(ParentReportCurrentRow["FAUXPROPID"]) > 0)
                {
                    //辅助属性ID
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FAUXPROPID={0} ", Convert.ToInt64(ParentReportCurrentRow["FAUXPROPID"])));
                }
                else if (ParentReportCurrentRow.ContainsKey("FAUXPROPIDR") &&
                    Convert.ToInt64(ParentReportCurrentRow["FAUXPROPIDR"]) > 0)
                {
                    //辅助属性ID
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FAUXPROPID={0} ", Convert.ToInt64(ParentReportCurrentRow["FAUXPROPIDR"])));
                }
                //仓位
                //bugfix:#146777
                if (ParentReportCurrentRow.ContainsKey("FSTOCKLOCID")
                   && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FSTOCKLOCID"].ToString())
                   && (existKeys.Contains("FSTOCKLOCID")
                    || existKeys.Contains("FSTOCKLOC") || existKeys.Contains("FSTOCKPOSNUMBER"))
                   && Convert.ToInt64(ParentReportCurrentRow["FSTOCKLOCID"]) > 0)
                {
                    //仓位ID
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FSTOCKLOCID={0} ", Convert.ToInt64(ParentReportCurrentRow["FSTOCKLOCID"])));
                }
                else if (ParentReportCurrentRow.ContainsKey("FSTOCKLOCIDR") &&
                    Convert.ToInt64(ParentReportCurrentRow["FSTOCKLOCIDR"]) > 0)
                {
                    // Aux property and location each fall back to the row's R-suffixed column when
                    // the plain one is absent, hidden or not positive. The fallback needs a value
                    // above 0 but does not check existKeys.
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FSTOCKLOCID={0} ", Convert.ToInt64(ParentReportCurrentRow["FSTOCKLOCIDR"])));
                }

                //库存状态
                if (ParentReportCurrentRow.ContainsKey("FSTOCKSTATUSID")
                    && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FSTOCKSTATUSID"].ToString())
                   && existKeys.Contains("FSTOCKSTATUSID"))
                {
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FSTOCKSTATUSID={0} ", Convert.ToInt64(ParentReportCurrentRow["FSTOCKSTATUSID"])));
                }
                //BOM
                if (ParentReportCurrentRow.ContainsKey("FBOMID")
                    && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FBOMID"].ToString())
                   && existKeys.Contains("FBOMID"))
                {
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FBOMID={0} ", Convert.ToInt64(ParentReportCurrentRow["FBOMID"])));
                }
                //6.生产日期 bugfix:编号131832
                if (ParentReportCurrentRow.ContainsKey("FPRODUCEDATE")
                    && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FPRODUCEDATE"].ToString())
                    && existKeys.Contains("FPRODUCEDATE"))
                {
                    // Dates are rendered through GetKsqlDatetime, so the clicked row's date
                    // becomes a literal in the filter string.
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FPRODUCEDATE= {0}  ", GetKsqlDatetime(Convert.ToDateTime(ParentReportCurrentRow["FPRODUCEDATE"]))));
                }

                //7.有效期
                if (ParentReportCurrentRow.ContainsKey("FEXPIRYDATE")
                    && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FEXPIRYDATE"].ToString())
                    && existKeys.Contains("FEXPIRYDATE"))
                {
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FEXPIRYDATE= {0} ", GetKsqlDatetime(Convert.ToDateTime(ParentReportCurrentRow["FEXPIRYDATE"]))));
                }
                //生产批号
                if (ParentReportCurrentRow.ContainsKey("FMTONO") && existKeys.Contains("FMTONO"))
                {
                    // FMTONO is compared after ISNULL turns NULL into a single space. Unlike most
                    // conditions here, it is added even when the clicked value is empty, as long
                    // as the key exists and the column is shown.
                    parentFilter = JoinFilterString(parentFilter, string.Format(" ISNULL(FMTONO,' ')=N'{0}' ", ParentReportCurrentRow["FMTONO"].ToString().Replace("'", "''")));
                }
                //物料类别
                if (ParentReportCurrentRow.ContainsKey("FMATERIALTYPEID")
                    && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FMATERIALTYPEID"].ToString())
               && existKeys.Contains("FMATERIALTYPEID"))
                {
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FMATERIALTYPEID={0} ", Convert.ToInt64(ParentReportCurrentRow["FMATERIALTYPEID"])));
                }
                //批号	
                if (ParentReportCurrentRow.ContainsKey("FLOTNO")
                    && !string.IsNullOrWhiteSpace(ParentReportCurrentRow["FLOTNO"].ToString()) && existKeys.Contains("FLOTNO"))
                {
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FLOTNO=N'{0}' ", ParentReportCurrentRow["FLOTNO"].ToString().Replace("'", "''")));
                }

                #region 库存组织
                // The parent page's organization comes from CurrentListConditionData. A missing,
                // empty or '0' value falls back to the clicked row's FSTOCKORGID. For example, '0'
                // in the list condition with 101 in the row gives curParOrgId '101', which GetList
                // uses in place of StockOrgId.
                if (filter.CustomParams.Count() > 1
                    && filter.CustomParams.ContainsKey("CurrentListConditionData"))
                {
                    Dictionary<string, object> myDict;
                    myDict = filter.CustomParams["CurrentListConditionData"] as Dictionary<string, object>;

                    //注意:curListConditionObject值经常为0
                    if (myDict.ContainsKey("FSTOCKORGID"))
                    {
                        curParOrgId = myDict["FSTOCKORGID"].ToString();
                    }
                    if (string.IsNullOrEmpty(curParOrgId) || curParOrgId.Trim() == "0")
                    {
                        if (ParentReportCurrentRow.ContainsKey("FSTOCKORGID"))
                        {
                            curParOrgId = ParentReportCurrentRow["FSTOCKORGID"].ToString();
                        }
                    }
                }
                #endregion
            }
            #endregion
            #endregion
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        /// <param name="filter"></param>
        private void SetSourceFormRptFilter(IRptParams filter, Dictionary<string, object> opParameter)
        {
            //和一级一样定义需要附加过滤条件的数据容器,防止非下钻及下钻的第一级等过滤数据
            DynamicObject dyCustomFilter = filter.FilterParameter.CustomFilter; //这个对象不要new出来,里面有很多其它的过滤条件

            #region 固定条件的过滤取数,可直接把过滤转过来
            // When a parent filter is kept, source-bill conditions are written into it instead of
            // the current filter.
            if (null != this.ParentReportCustomerFilter) { dyCustomFilter = this.ParentReportCustomerFilter; }

            string sourceFormId = opParameter["SourceBillFormId"].ToString();
            opParameter["SourceBillId"].ToString();
            // Only STK_InvSumQuery supplies ShowFields. It is read here to decide the blank-MTO
            // condition further down.
            string showFields = "";
            if (sourceFormId == "STK_InvSumQuery")
            {
                showFields = opParameter["ShowFields"].ToString();
            }
            // The source row is loaded once, and only for the inventory and inventory-summary
            // sources. SourceEndDate, when given, becomes EndDate only during that first load.
            if (_dtbFilter == null)
            {
                if (sourceFormId == "STK_Inventory" || sourceFormId == "STK_InvSumQuery")
                {
                    _dtbFilter = GetInvFilterTable(sourceFormId, opParameter["SourceBillId"].ToString());
                    //取数需要手工先把截止日期先更新一次
                    if (opParameter.ContainsKey("SourceEndDate") && !string.IsNullOrEmpty(Convert.ToString(opParameter["SourceEndDate"])))
                    {
                        dyCustomFilter["EndDate"] = DateTime.Parse(Convert.ToString(opParameter["SourceEndDate"]));
                    }
                }
            }


            #endregion
            //如果是科帐界面
            if (!_isRefresh && StringUtils.EqualsIgnoreCase(sourceFormId, "STK_Account"))
            {
                // Ledger window source on first open. Organization, dates and statuses are taken
                // from OpenParameter, and the material, stock and lot ranges are cleared along
                // with the free-text filter string.
                dyCustomFilter["StockOrgId"] = opParameter["SourceOrgIds"];
                // UpdateStockPoint defaults to '2'. A stored value of '1' widens BillStatus to
                // A,B,C,D; any other value keeps only C.
                string sPrice = "2";//默认取核算组织
                IxbeNo.SCM.Contracts.ICommonService service = IxbeNo.SCM.Contracts.ServiceFactory.GetCommonService(this.Context);
                var objPrice = service.GetSystemProfile(this.Context, Convert.ToInt64(opParameter["SourceOrgIds"]), "STK_StockParameter", "UpdateStockPoint", "2");
                if (objPrice != null && !string.IsNullOrWhiteSpace(objPrice.ToString()))
                {
                    sPrice = objPrice.ToString();
                }
                //按组织设置取开帐日期
                //此处需求原本为科帐界面下推该报表时要利用仓存账界面的组织设置
                DateTime orgBeginDate = this.GetStockOrgAcctLastCloseDate(this.Context, new List<long>() { Convert.ToInt64(opParameter["SourceOrgIds"]) });
                // BeginDate is set only when GetStockOrgAcctLastCloseDate found a date.
                // DateTime.MinValue leaves the existing begin date untouched.
                if (orgBeginDate != DateTime.MinValue)
                {
                    dyCustomFilter["BeginDate"] = orgBeginDate;
                }
                dyCustomFilter["EndDate"] = DateTime.Parse(opParameter["SourceEndDate"].ToString());
                dyCustomFilter["BillStatus"] = sPrice == "1" ? "A,B,C,D" : "C";//业务状态
                dyCustomFilter["IncludReceive"] = true;//包含收料检验
                dyCustomFilter["QCPriceSource"] = "3";//金额优先取费用
                dyCustomFilter["IOPriceSource"] = "1";//进销价优先取单据
                dyCustomFilter["ShowForbidMaterial"] = true;//显示禁用物料
                // Owner paging is turned off for this source, while the HS_AccountOpenClose branch
                // turns it on.
                dyCustomFilter["SplitPageByOwner"] = false;

                //bugfix:#120134 添加科账界面和货主相关设置过滤将其分类仓那设置为0 解决问题
                //物料
                dyCustomFilter["BeginMaterialId_Id"] = 0;
                dyCustomFilter["BeginMaterialId"] = null;
                dyCustomFilter["EndMaterialId_Id"] = 0;
                dyCustomFilter["EndMaterialId"] = null;
                //仓库
                dyCustomFilter["BeginStockId_Id"] = 0;
                dyCustomFilter["BeginStockId"] = null;
                dyCustomFilter["EndStockId_Id"] = 0;
                dyCustomFilter["EndStockId"] = null;
                //批号
                dyCustomFilter["BeginLotNo_Id"] = 0;
                dyCustomFilter["BeginLotNo"] = null;
                dyCustomFilter["BeginLotNo_Text"] = null;
                dyCustomFilter["EndLotNo_Text"] = "";
                dyCustomFilter["EndLotNo_Id"] = 0;
                dyCustomFilter["EndLotNo"] = null;
                // The free-text filter string is emptied so that no earlier user condition narrows
                // the pushed result.
                filter.FilterParameter.FilterString = "";
            }//如果是工厂核算组织做账界面界面
            else if (!_isRefresh && StringUtils.EqualsIgnoreCase(sourceFormId, "HS_AccountOpenClose"))
            {
                // Factory accounting source: SourceOrgIds may list several organizations separated
                // by commas, and SourceOwnerId adds an owner condition.
                if (opParameter.Keys.Contains("SourceOrgIds"))
                {
                    dyCustomFilter["StockOrgId"] = opParameter["SourceOrgIds"];
                }
                //返回过滤货主参数
                if (opParameter.Keys.Contains("SourceOwnerId"))
                {
                    //货主ID
                    parentFilter = this.JoinFilterString(parentFilter, string.Format(" FOWNERID={0} ", Convert.ToInt64(opParameter["SourceOwnerId"])));
                    //bugfix #107668 开启货主设置后，工厂核算组织做账界面通过凭证下钻到现存量时，现存量只列出选中计量组织所在的计量组织的数据，
                    //所以过滤时需要设置按货主分页过滤
                    dyCustomFilter["SplitPageByOwner"] = true;
                }
                string sPrice = "2";//默认取核算组织
                // The stock parameter is read for the first organization only, while the begin
                // date is the earliest across all distinct organizations. For example,
                // '101,102,101' reads the profile of 101 and passes [101, 102] to
                // GetStockOrgAcctLastCloseDate.
                string[] orgArray = opParameter["SourceOrgIds"].ToString().Split(new[] { ',' });
                if (orgArray != null && orgArray.Length >= 1)
                {
                    IxbeNo.SCM.Contracts.ICommonService service = IxbeNo.SCM.Contracts.ServiceFactory.GetCommonService(this.Context);
                    var objPrice = service.GetSystemProfile(this.Context, Convert.ToInt64(orgArray[0]), "STK_StockParameter", "UpdateStockPoint", "2");
                    if (objPrice != null && !string.IsNullOrWhiteSpace(objPrice.ToString()))
                    {
                        sPrice = objPrice.ToString();
                    }
                    //按组织设置取开帐日期
                    List<long> orgList = new List<long>();
                    //取最小开启日期
                    foreach (string str in orgArray)
                    {
                        if (!orgList.Contains(Convert.ToInt64(str)))
                        {
                            orgList.Add(Convert.ToInt64(str));
                        }
                    }
                    DateTime orgBeginDate = this.GetStockOrgAcctLastCloseDate(this.Context, orgList);
                    if (orgBeginDate != DateTime.MinValue)
                    {
                        dyCustomFilter["BeginDate"] = orgBeginDate;
                    }
                }
                dyCustomFilter["EndDate"] = DateTime.Parse(opParameter["SourceEndDate"].ToString());
                dyCustomFilter["BillStatus"] = sPrice == "1" ? "A,B,C,D" : "C";//业务状态
                dyCustomFilter["IncludReceive"] = true;//包含收料检验
                dyCustomFilter["QCPriceSource"] = "3";//金额优先取费用
                dyCustomFilter["IOPriceSource"] = "1";//进销价优先取单据
                dyCustomFilter["ShowForbidMaterial"] = true;//显示禁用物料
                // Owner paging ends up true whether or not SourceOwnerId was given, overriding the
                // conditional assignment above.
                dyCustomFilter["SplitPageByOwner"] = true;//下拉过来需要按货主分页过滤

                //bugfix:#120134 添加科账界面和货主相关设置过滤将其分类仓那设置为0 解决问题
                //物料
                dyCustomFilter["BeginMaterialId_Id"] = 0;
                dyCustomFilter["BeginMaterialId"] = null;
                dyCustomFilter["EndMaterialId_Id"] = 0;
                dyCustomFilter["EndMaterialId"] = null;
                //仓库
                dyCustomFilter["BeginStockId_Id"] = 0;
                dyCustomFilter["BeginStockId"] = null;
                dyCustomFilter["EndStockId_Id"] = 0;
                dyCustomFilter["EndStockId"] = null;
                //批号
                dyCustomFilter["BeginLotNo_Id"] = 0;
                dyCustomFilter["BeginLotNo"] = null;
                dyCustomFilter["BeginLotNo_Text"] = null;
                dyCustomFilter["EndLotNo_Text"] = "";
                dyCustomFilter["EndLotNo_Id"] = 0;
                dyCustomFilter["EndLotNo"] = null;
                filter.FilterParameter.FilterString = "";
            }
            else
            {
                // Other sources need the row from GetInvFilterTable, and this method loads it only
                // for the two inventory forms. With no row, no conditions are applied and the
                // current filter stands.
                if (_dtbFilter == null || _dtbFilter.Rows.Count < 1)
                {
                    //不返回过滤条件
                    return;
                }

                #region 单据下推 取过滤条件
                // This branch uses the single SourceOrgId key, not SourceOrgIds. It also reads the
                // stock parameter for that organization below.
                Int64 srcOrgId = Convert.ToInt64(opParameter["SourceOrgId"]);
                dyCustomFilter["StockOrgId"] = opParameter["SourceOrgId"];

                DynamicObjectType dynamicObjectType =
                    new DynamicObjectType("SimpleDyType"); //SimpleDynamicObjectType

                dynamicObjectType.RegisterSimpleProperty("Number", Type.GetType("System.String"));
                dynamicObjectType.RegisterSimpleProperty("Name", Type.GetType("System.String"));
                dynamicObjectType.RegisterSimpleProperty("Id", Type.GetType("System.Int64"));
                DynamicObject newFilter = null;
                // Only the first row is used; the query selects by a single FID.
                DataRow dr = _dtbFilter.Rows[0];
                if (!(dr["FMATERIALNUMBER"] is DBNull) && !string.IsNullOrWhiteSpace(dr["FMATERIALNUMBER"].ToString()))
                {
                    newFilter = new DynamicObject(dynamicObjectType);
                    newFilter["Id"] = Convert.ToInt64(dr["FMATERIALID"]);
                    newFilter["Number"] = dr["FMATERIALNUMBER"];
                    newFilter["Name"] = dr["FMATERIALNAME"];
                    dyCustomFilter["BeginMaterialId_Id"] = newFilter["Id"];
                    dyCustomFilter["BeginMaterialId"] = newFilter;
                    dyCustomFilter["EndMaterialId_Id"] = newFilter["Id"];
                    dyCustomFilter["EndMaterialId"] = newFilter;
                }
                if (!(dr["FSTOCKNUMBER"] is DBNull) && !string.IsNullOrWhiteSpace(dr["FSTOCKNUMBER"].ToString()))
                {
                    newFilter = new DynamicObject(dynamicObjectType);
                    newFilter["Id"] = Convert.ToInt64(dr["FSTOCKID"]);
                    newFilter["Number"] = dr["FSTOCKNUMBER"];
                    newFilter["Name"] = dr["FSTOCKNAME"];
                    dyCustomFilter["BeginStockId_Id"] = newFilter["Id"];
                    dyCustomFilter["BeginStockId"] = newFilter;
                    dyCustomFilter["EndStockId_Id"] = newFilter["Id"];
                    dyCustomFilter["EndStockId"] = newFilter;
                }
                // The lot range is set both as text and as a reference, with begin and end equal
                // to the row's lot.
                if (!(dr["FLOTNUMBER"] is DBNull) && !string.IsNullOrWhiteSpace(dr["FLOTNUMBER"].ToString()))
                {
                    //bugfix:#118928 添加科目余额表通过凭证下钻，设置批号范围为开始结束都为单据批号
                    dyCustomFilter["BeginLotNo_Text"] = dr["FLOTNUMBER"];
                    dyCustomFilter["EndLotNo_Text"] = dr["FLOTNUMBER"];
                    newFilter = new DynamicObject(dynamicObjectType);
                    newFilter["Id"] = Convert.ToInt64(dr["FLOTID"]);
                    newFilter["Number"] = dr["FLOTNUMBER"];
                    newFilter["Name"] = dr["FLOTNUMBER"];
                    dyCustomFilter["BeginLotNo_Id"] = newFilter["Id"];
                    dyCustomFilter["BeginLotNo"] = newFilter;
                    dyCustomFilter["EndLotNo_Id"] = newFilter["Id"];
                    dyCustomFilter["EndLotNo"] = newFilter;
                }
                #region 其他过滤条件
                // The remaining conditions, the begin date and the status settings are applied
                // only on first open. A refresh keeps what parentFilter and the custom filter
                // already hold.
                if (!_isRefresh)
                {
                    //保管者类型
                    if (!(dr["FKEEPERTYPEID"] is DBNull) && !string.IsNullOrWhiteSpace(dr["FKEEPERTYPEID"].ToString()))
                    {
                        //bugfix:#119010
                        parentFilter = this.JoinFilterString(parentFilter, string.Format(" FKEEPERTYPEID='{0}' ", dr["FKEEPERTYPEID"]));
                    }
                    //保管者
                    if (!(dr["FKEEPERID"] is DBNull) && Convert.ToInt64(dr["FKEEPERID"]) > 0)
                    {
                        //bugfix:#119010
                        parentFilter = this.JoinFilterString(parentFilter, string.Format(" FKEEPERID={0} ", dr["FKEEPERID"]));
                    }
                    //货主类型
                    if (!(dr["FOWNERTYPEID"] is DBNull) && !string.IsNullOrWhiteSpace(dr["FOWNERTYPEID"].ToString()))
                    {
                        //bugfix:#145704 使用FOWNERTYPEID字段
                        parentFilter = this.JoinFilterString(parentFilter, string.Format(" FOWNERTYPEID='{0}' ", dr["FOWNERTYPEID"]));
                    }
                    //货主
                    if (!(dr["FOWNERID"] is DBNull) && Convert.ToInt64(dr["FOWNERID"]) > 0)
                    {
                        //bugfix:#145704 使用FOWNER字段
                        parentFilter = this.JoinFilterString(parentFilter, string.Format(" FOWNERID={0} ", dr["FOWNERID"]));
                        //bugfix #107668 开启货主设置后，工厂核算组织做账界面通过凭证下钻到现存量时，现存量只列出选中计量组织所在的计量组织的数据，
                        //所以过滤时需要设置按货主分页过滤
                        dyCustomFilter["SplitPageByOwner"] = true;
                    }
                    else
                    {
                        // Owner paging follows the row: on with a positive owner id, off
                        // otherwise.
                        dyCustomFilter["SplitPageByOwner"] = false;
                    }
                    //辅助属性
                    if (!(dr["FAUXPROPID"] is DBNull) && Convert.ToInt64(dr["FAUXPROPID"]) > 0)
                    {
                        //bugfix:#118873
                        parentFilter = this.JoinFilterString(parentFilter, string.Format(" FAUXPROPID={0} ", dr["FAUXPROPID"]));
                    }
                    //仓位	WH.WH_STOCKLOCID
                    if (!(dr["FSTOCKLOCID"] is DBNull) && Convert.ToInt64(dr["FSTOCKLOCID"]) > 0)
                    {
                        //bugfix:#118873
                        parentFilter = this.JoinFilterString(parentFilter, string.Format(" FSTOCKLOCID={0} ", dr["FSTOCKLOCID"]));
                    }
                    //库存状态
                    if (!(dr["FSTOCKSTATUSID"] is DBNull) && Convert.ToInt64(dr["FSTOCKSTATUSID"]) > 0)
                    {
                        parentFilter = this.JoinFilterString(parentFilter, string.Format(" FSTOCKSTATUSID={0} ", dr["FSTOCKSTATUSID"]));
                    }
                    //BOM
                    if (!(dr["FBOMID"] is DBNull) && Convert.ToInt64(dr["FBOMID"]) > 0)
                    {
                        parentFilter = this.JoinFilterString(parentFilter, string.Format(" FBOMID={0} ", dr["FBOMID"]));
                    }
                    //6.生产日期 bugfix:编号131832
                    if (!(dr["FPRODUCEDATE"] is DBNull))
                    {
                        parentFilter = this.JoinFilterString(parentFilter, string.Format(" FPRODUCEDATE= {0}  ", GetKsqlDatetime(Convert.ToDateTime(dr["FPRODUCEDATE"]))));
                    }
                    //7.有效期
                    if (!(dr["FEXPIRYDATE"] is DBNull))
                    {
                        parentFilter = this.JoinFilterString(parentFilter, string.Format(" FEXPIRYDATE= {0} ", GetKsqlDatetime(Convert.ToDateTime(dr["FEXPIRYDATE"]))));
                    }
                    //生产批号，用于取期初临时表的FMTONO
                    if (!(dr["FMTONO"] is DBNull) && !string.IsNullOrWhiteSpace(dr["FMTONO"].ToString()))
                    {
                        // An MTO number on the row filters exactly. Without one, inventory
                        // sources, and summary queries whose ShowFields include FMTONO, filter to
                        // rows whose MTO is a single space or NULL.
                        parentFilter = this.JoinFilterString(parentFilter, string.Format(" FMTONO=N'{0}' ", Convert.ToString(dr["FMTONO"]).Replace("'", "''")));
                    }
                    //#75822:存货余额表工厂核算组织做账界面，如果FMTONO参数中带有FMTONO，下钻后，取不到期初余额
                    else if (sourceFormId == "STK_Inventory" ||
                          (sourceFormId == "STK_InvSumQuery" && !string.IsNullOrWhiteSpace(showFields) && showFields.Contains("FMTONO")))
                    {
                        parentFilter = this.JoinFilterString(parentFilter, " (FMTONO=N' ' OR FMTONO IS NULL) ");
                    }
                    // BeginDate is parsed from the SourceBeginDate text. A missing key, null value
                    // or unparsable text throws here.
                    dyCustomFilter["BeginDate"] = DateTime.Parse(opParameter["SourceBeginDate"].ToString());

                    string sPrice = "2";//默认取核算组织
                    IxbeNo.SCM.Contracts.ICommonService service = IxbeNo.SCM.Contracts.ServiceFactory.GetCommonService(this.Context);
                    var objPrice = service.GetSystemProfile(this.Context, srcOrgId, "STK_StockParameter", "UpdateStockPoint", "2");
                    if (objPrice != null && !string.IsNullOrWhiteSpace(objPrice.ToString()))
                    {
                        sPrice = objPrice.ToString();
                    }
                    dyCustomFilter["BillStatus"] = sPrice == "1" ? "A,B,C,D" : "C";//业务状态
                    dyCustomFilter["IncludReceive"] = true;//包含收料检验
                    dyCustomFilter["QCPriceSource"] = "3";//金额优先取费用
                    dyCustomFilter["IOPriceSource"] = "1";//进销价优先取单据
                }
                #endregion
                #endregion
            }
        }

        private DataTable GetInvFilterTable(string sourceFormId, string sourceBillId)
        {
            // Reads the single inventory or inventory-summary row named by sourceBillId, with the
            // ids and names SetSourceFormRptFilter needs. These are keeper and owner ids through
            // the multi-item joins, organization number, material and stock numbers and names in
            // the user's locale, lot id and number, and BOM id.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(@"SELECT T1.FID, T1.FSTOCKORGID, TOG.FNUMBER AS FORGNUMBER,
T1.FKEEPERTYPEID, TKP.FITEMID AS FKEEPERID, 
T1.FOWNERTYPEID, TON.FITEMID AS FOWNERID, 
T1.FSTOCKID, TSK.FNUMBER AS FSTOCKNUMBER, TSKL.FNAME AS FSTOCKNAME,
TM.FMATERIALID AS FMATERIALID, TM.FNUMBER AS FMATERIALNUMBER, TML.FNAME AS FMATERIALNAME,
T1.FSTOCKLOCID, T1.FAUXPROPID, T1.FSTOCKSTATUSID, 
T1.FLOT, TL.FLOTID AS FLOTID, TL.FNUMBER AS FLOTNUMBER, TL.FNUMBER AS FLOTNAME,
T1.FMTONO, TB.FID AS FBOMID, T1.FPROJECTNO,");
            // When the material's stock settings have FISEXPPARTOFLOT = '1', production and expiry
            // dates come from the lot master; otherwise they come from the inventory row.
            sb.AppendLine(" CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FPRODUCEDATE ELSE T1.FPRODUCEDATE END AS FPRODUCEDATE,");
            sb.AppendLine(" CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TL.FEXPIRYDATE ELSE T1.FEXPIRYDATE END AS FEXPIRYDATE");
            if (StringUtils.EqualsIgnoreCase(sourceFormId, "STK_InvSumQuery"))
            {
                sb.AppendFormat(" FROM {0} T1 \n", "T_STK_INVSUMQUERY");
            }
            else
            {
                sb.AppendFormat(" FROM {0} T1 \n", "T_STK_INVENTORY");
            }
            sb.AppendLine(CommonService.GetMultiItemJoinSql(Context, "T1", "V_ITEMCLASS_KEEPER", "TKP", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "LEFT", false));
            sb.AppendLine(CommonService.GetMultiItemJoinSql(Context, "T1", "V_ITEMCLASS_OWNER", "TON", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "LEFT", false));
            sb.AppendFormat(" INNER JOIN {0} TOG ON TOG.FORGID = T1.FSTOCKORGID\n", "T_ORG_ORGANIZATIONS");
            sb.AppendLine(CommonService.GetItemJoinSql(Context, "T1", "T_BD_MATERIAL", "TM", "BD_MATERIAL", "FMATERIALID", "FSTOCKORGID", "LEFT"));
            // The INNER joins on organizations and material stock drop the row when either is
            // missing; the caller then applies no conditions.
            sb.AppendFormat(" INNER JOIN {0} TMS ON TM.FMATERIALID = TMS.FMATERIALID \n", "T_BD_MATERIALSTOCK");
            sb.AppendFormat(" LEFT JOIN {0} TML ON TM.FMATERIALID = TML.FMATERIALID AND TML.FLOCALEID = @FLocalId \n", "T_BD_MATERIAL_L");
            sb.AppendFormat(" LEFT JOIN {0} TL ON T1.FLOT = TL.FMASTERID AND T1.FMATERIALID = TL.FMATERIALID AND T1.FSTOCKORGID = TL.FUSEORGID \n", "T_BD_LOTMASTER");
            sb.AppendLine(CommonService.GetItemJoinSql(Context, "T1", "T_BD_STOCK", "TSK", "BD_STOCK", "FSTOCKID", "FSTOCKORGID", "LEFT"));
            sb.AppendFormat(" LEFT JOIN {0} TSKL ON TSK.FSTOCKID = TSKL.FSTOCKID AND TSKL.FLOCALEID = @FLocalId \n", "T_BD_STOCK_L");
            sb.AppendLine(CommonService.GetItemJoinSql(Context, "T1", "T_ENG_BOM", "TB", "ENG_BOM", "FBOMID", "FSTOCKORGID", "LEFT"));

            List<SqlParam> pars = new List<SqlParam>();
            // @FLocalId picks the user's language for the material and stock names.
            pars.Add(new SqlParam("@FLocalId", DbType.Int32, this.Context.UserLocale.LCID));
            //#75822:存货余额表工厂核算组织做账界面，如果FMTONO参数中带有FMTONO，下钻后，取不到期初余额
            if (StringUtils.EqualsIgnoreCase(sourceFormId, "STK_InvSumQuery"))
            {
                // The WHERE text is the same for both sources. The id is bound as Int64 for the
                // summary query table and as a string for the inventory table.
                sb.Append(" WHERE T1.FID = @SourceBillId ");
                pars.Add(new SqlParam("@SourceBillId", DbType.Int64, Convert.ToInt64(sourceBillId)));
            }
            else
            {
                sb.Append(" WHERE T1.FID = @SourceBillId ");
                pars.Add(new SqlParam("@SourceBillId", DbType.AnsiString, sourceBillId));
            }

            return DBUtils.ExecuteDataSet(this.Context, sb.ToString(), pars).Tables[0];
        }

        private void SetRptDate(string tableName, string strInvGroup,
            string strOrderBy, string strGroupExp)
        {
            // Copies the visible rows of tmpRptTbl into tableName in report order. With no hide
            // option, one SELECT INTO writes tableName directly. With one, rows go to an
            // intermediate table, the hide DELETEs run there, and a final SELECT renumbers
            // FIDENTITYID into tableName. All statements run as one batch, and the intermediate
            // table is then dropped.
            List<SqlObject> lst = new List<SqlObject>();
            StringBuilder sb = new StringBuilder();
            StringBuilder strWhen = new StringBuilder();
            // FSORTID ranks rows that share a date, because it follows FDATE in the ORDER BY. A
            // receipt of 5 gets 1, an issue of -2 gets 2, an issue of 3 gets 3, a receipt of -4
            // gets 4, and anything else gets 0.
            strWhen.AppendLine(@" ,(CASE WHEN (FSTOCKIO = 'I' AND FSTOCKINQTY > 0) THEN 1 ");
            strWhen.AppendLine(@"        WHEN (FSTOCKIO = 'O' AND FSTOCKOUTQTY < 0) THEN 2 ");
            strWhen.AppendLine(@"        WHEN (FSTOCKIO = 'O' AND FSTOCKOUTQTY > 0) THEN 3 ");
            strWhen.AppendLine(@"        WHEN (FSTOCKIO = 'I' AND FSTOCKINQTY < 0) THEN 4 ");
            strWhen.AppendLine(@"        ELSE 0  END) AS FSORTID ");
            // Rule '2' puts FCREATEDATE before FBILLNAME within a date and sort rank; rule '1'
            // reverses those two.
            if (this._sameDateSortRule == "2")
            {
                // strOrderBy from AddSelectKey is empty or ends with a comma, so these fields can
                // be appended directly: 'FMATERIALNO ASC,' becomes 'FMATERIALNO ASC,FORDERBY
                // ASC,FDATE ASC,...'. FORDERBY coming first keeps -100 opening rows ahead of 0
                // transaction rows within a group.
                strOrderBy += "FORDERBY ASC,FDATE ASC,FSORTID ASC,FCREATEDATE ASC,FBILLNAME ASC,FBILLNO ASC,FBILLSEQID ASC,FGUID ASC ";
            }
            else
            {
                strOrderBy += "FORDERBY ASC,FDATE ASC,FSORTID ASC,FBILLNAME ASC,FCREATEDATE ASC,FBILLNO ASC,FBILLSEQID ASC,FGUID ASC ";
            }
            // KSQL_SEQ is formatted with the sort list and written back into the same field.
            KSQL_SEQ = string.Format(KSQL_SEQ, strOrderBy);

            string strWhr = "";
            if (isNoHappenNoShow)
            {
                // This drops order -200 and 0 rows with no base receipt or issue. In effect only 0
                // rows are removed, since -200 rows fall outside the selected orders anyway.
                strWhr = " (FBASEINQTY <> 0 OR FBASEOUTQTY <> 0 OR FORDERBY NOT IN (-200,0)) AND ";
            }
            //不显示余额为零的行
            //#66054:数量无余额不显示，物料收发明细表数据错乱
            string tmpTabName = "";
            // An intermediate table is created only when a hide option will delete rows.
            if (isNoHappenNoShow || isNoBalanceNoShow || isNoQtyNoShow || isNoHappenNoQCNoShow)
            {
                IDBService svc = ServiceHelper.GetService<IDBService>();
                tmpTabName = svc.CreateTemporaryTableName(this.Context);
            }

            #region 判断禁止余额之后 DELETE
            // Balance hiding groups by material and stock unit by default. When group columns were
            // chosen, sumGroupKey becomes that list and strGroupByExp equates each column between
            // t1 and t3. For example, 'FMATERIALID,FSTOCKID' gives 't1.FMATERIALID =
            // t3.FMATERIALID AND  t1.FSTOCKID = t3.FSTOCKID'; ToString(4, ...) cuts the leading
            // 'AND '.
            string sumGroupKey = "FMATERIALID, FSTOCKUNITID";
            //判断当前用户报表过滤条件中分组字段是否不为空白
            string strGroupByExp = "t1.FMATERIALID = t3.FMATERIALID and t1.FSTOCKUNITID = t3.FSTOCKUNITID";
            StringBuilder strBuilderWhere = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(strGroupExp))
            {
                string[] vGroupKeyPart = strGroupExp.Split(new Char[] { ',' });
                foreach (var s in vGroupKeyPart)
                {
                    strBuilderWhere.AppendFormat("AND  t1.{0} = t3.{0} ", s);
                }
                sumGroupKey = strGroupExp;
                strGroupByExp = strBuilderWhere.ToString(4, strBuilderWhere.Length - 4);
            }
            #endregion

            //如果需要隐藏余额为0的行，也隐藏余额为0的合计行
            sb.AppendFormat("SELECT {0}.*,{1} INTO {2}  ",
                tmpRptTbl, KSQL_SEQ, string.IsNullOrWhiteSpace(tmpTabName) ? tableName : tmpTabName);
            // The inner SELECT re-reads tmpRptTbl under its own name and adds FSORTID for the
            // ORDER BY. Only orders -100, 0, 100 and 200 reach the output, which leaves out the
            // -300 placeholders and -200 rows.
            sb.AppendFormat(" FROM (SELECT FGUID,{0},", GetListPageFieldSql());
            sb.AppendLine(GetRptFieldSql(true));
            sb.AppendLine(@",FSTOREURNUM,FSTOREURNOM");
            sb.AppendLine(strWhen.ToString());
            sb.AppendFormat("FROM {0} ) {0} ", tmpRptTbl);
            sb.AppendLine(string.IsNullOrWhiteSpace(moreFilterFormat) ?
                " WHERE " : moreFilterFormat + " AND ");
            sb.AppendFormat(" {0} FORDERBY IN (-100,0,100,200)", strWhr);
            sb.AppendFormat(" ORDER BY {0} ", strOrderBy);

            lst.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            // An index on FIDENTITYID is created on the intermediate table, named from the table
            // name with TMP replaced by IU, and only if it does not exist yet. The DELETEs below
            // select by FIDENTITYID.
            if (!string.IsNullOrWhiteSpace(tmpTabName))
            {
                //中间临时表按FIDENTITYID创建索引
                string idenStr = string.Format(
                    " IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FIDENTITYID)",
                    tmpTabName.ToUpperInvariant().Replace("TMP", "IU"), tmpTabName);
                lst.Add(new SqlObject(idenStr, new List<SqlParam>()));
            }
            #region 查询条件判断
            // Deletes opening rows immediately followed by another opening row, which marks a
            // group with no remaining detail. The table's last row is also deleted when it is an
            // opening row. For example, with 5 and 6 both -100 and 7 a transaction row, 5 is
            // deleted and 6 stays.
            if (isNoHappenNoShow)
            {
                sb.Clear();

                sb.AppendFormat(@"DELETE {0}
WHERE FIDENTITYID IN 
   (SELECT T3.FIDENTITYID FROM 
      (SELECT T1.FIDENTITYID FROM 
         (SELECT FIDENTITYID AS FIDENTITYID FROM {0} WHERE FORDERBY = -100) T1 
         INNER JOIN
         (SELECT FIDENTITYID - 1 AS FIDENTITYID FROM {0} WHERE FORDERBY = -100) T2 
         ON T2.FIDENTITYID = T1.FIDENTITYID) T3
      UNION All SELECT MAX(FIDENTITYID) FROM {0}) AND {0}.FORDERBY=-100
                                ", tmpTabName);
                lst.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            }
            else if (isNoHappenNoQCNoShow)
            {
                // Same adjacency rule as above, but only opening rows whose base opening quantity
                // is 0 are deleted.
                sb.Clear();

                sb.AppendFormat(@"DELETE {0}
WHERE FIDENTITYID IN (SELECT T3.FIDENTITYID 
   FROM (SELECT T1.FIDENTITYID FROM 
        (SELECT FIDENTITYID    AS FIDENTITYID FROM {0} WHERE FORDERBY = -100) T1 
   INNER JOIN
        (SELECT FIDENTITYID - 1 AS FIDENTITYID FROM {0} WHERE FORDERBY = -100) T2 
   ON T2.FIDENTITYID = T1.FIDENTITYID) T3
      UNION All SELECT MAX(FIDENTITYID) FROM {0}) AND {0}.FORDERBY=-100  AND {0}.FBASEQCQTY = 0
                            ", tmpTabName);
                lst.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            }

            // For each group, sums opening plus receipts minus issues over all its rows. When the
            // total is 0, every matching row between the group's smallest and largest FIDENTITYID
            // is deleted. For example, opening amount 100, receipts 50 and issues 150 sum to 0, so
            // the whole group goes.
            if (isNoBalanceNoShow)
            {
                sb.Clear();
                //不显示余额为零的行--基本计量金额
                sb.AppendLine(string.Format(@" DELETE FROM {0} WHERE FIDENTITYID IN (
SELECT T1.FIDENTITYID FROM {0} T1 INNER JOIN (
            SELECT t2.* FROM (SELECT ISNULL(MAX(FIDENTITYID), 0) FMAXID, ISNULL(MIN(FIDENTITYID), 0) FMINID, 
                                 ISNULL(SUM((FQCAMOUNT + FINAMOUNT) - FOUTAMOUNT), 0) FJCAMOUNT, {1}
                            FROM {0} GROUP BY {1}) T2
            WHERE T2.FJCAMOUNT = 0) T3
    ON ({2}  
    AND T1.FIDENTITYID BETWEEN T3.FMINID AND T3.FMAXID))"
                    , tmpTabName, sumGroupKey, strGroupByExp));
                lst.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            }

            //#64841 仓存账分类仓时，仓存账汇总表，物料收发明细表的物料数量栏无余额不显示失效。
            if (isNoQtyNoShow)
            {
                // Same grouping and range rule as the amount check, but it tests the base quantity
                // balance; it may run together with the amount check.
                sb.Clear();
                //不显示余额为零的行--基本计量数量
                sb.AppendLine(string.Format(@" DELETE FROM {0} WHERE FIDENTITYID IN (
SELECT T1.FIDENTITYID FROM {0} T1 INNER JOIN (
            SELECT t2.* FROM (SELECT ISNULL(MAX(FIDENTITYID), 0) FMAXID, ISNULL(MIN(FIDENTITYID), 0) FMINID, 
                                 ISNULL(SUM(FBASEQCQTY+FBASEINQTY-FBASEOUTQTY),0) AS FJCQTY, {1}
                            FROM {0}  GROUP BY {1}) T2
            WHERE T2.FJCQTY = 0) T3
    ON ({2}  
    AND T1.FIDENTITYID BETWEEN T3.FMINID AND T3.FMAXID)) "
                    , tmpTabName, sumGroupKey, strGroupByExp));
                lst.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            }

            if (!string.IsNullOrWhiteSpace(tmpTabName))
            {
                // After the deletions FIDENTITYID has gaps, so ROW_NUMBER over the old ids
                // rewrites it consecutively in the same order. For example, surviving ids 1, 2, 5
                // and 6 become 1, 2, 3 and 4.
                sb.Clear();
                //#69996:高性能：物料收发明细表EU版和海外版存在排序重复导致的统计问题
                sb.AppendFormat(" SELECT {0},", GetListPageFieldSql());
                sb.AppendLine(GetRptFieldSql(true));
                sb.AppendLine(@",FSTOREURNUM,FSTOREURNOM");
                sb.AppendLine(strWhen.ToString());
                sb.AppendFormat(" , ROW_NUMBER() OVER(ORDER BY FIDENTITYID) FIDENTITYID INTO {0} FROM {1} ", tableName, tmpTabName);
                sb.AppendFormat(" ORDER BY FIDENTITYID ", strOrderBy);
                lst.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            }

            sb.Clear();
            // The batch runs in list order: SELECT INTO, index, deletes, then the final copy. The
            // intermediate table is dropped only after that.
            DBUtils.ExecuteBatch(this.Context, lst);
            if (!string.IsNullOrWhiteSpace(tmpTabName))
            {
                ITemporaryTableService temporaryService = ServiceHelper.GetService<ITemporaryTableService>();
                temporaryService.DropTable(this.Context, new HashSet<string>() { tmpTabName });
            }
            #endregion
        }

        /// <summary>
        /// 获取当前页数据
        /// </summary>
        /// <param name="tablename">临时表名</param>
        /// <param name="filter">报表过滤参数</param>
        /// <returns></returns>
        private DataTable GetThisRptPageData(string tablename, IRptParams filter)
        {
            //根据rowFieldName分页值获取索引对应当前查询对象
            string sql = string.Format("SELECT TOP 1 * FROM {0} ", tablename);
            // A TOP 1 probe returns the empty table at once when nothing was built for this page.
            DataTable dt = DBUtils.ExecuteDataSet(this.Context, sql).Tables[0];
            if (dt.Rows == null || dt.Rows.Count < 1)
            {
                return dt;
            }
            string sumGroupKey = ReportProperty.GroupSummaryInfoData.GroupLevelFieldName;
            string subGroupKey = ReportProperty.GroupSummaryInfoData.GroupingFieldName;

            long iStartRow = filter.StartRow;
            long iEndRow = filter.EndRow;
            // FJcCalculate '2' derives stock-unit closing quantities from base quantities through
            // a unit ratio. Any other value, '1' by default, adds stock-unit receipts and issues
            // directly.
            string strJcCalculate = "1";
            if (DynamicObjectUtils.Contains(filter.FilterParameter.CustomFilter, "FJcCalculate"))
            {
                strJcCalculate = filter.FilterParameter.CustomFilter["FJcCalculate"].ToString();
            }

            // An EndRow of -1 means the whole table is read.
            if (-1 == iEndRow)
            {
                //取全部数据
                sql = string.Format(@" SELECT * FROM {0} ", tablename, ReportProperty.IdentityFieldName);
            }
            else
            {
                // For summary-only views, or hidden subtotal or total views, with a grouping
                // chosen, the requested positions are turned into identity values by
                // ConvertStartEndRow before querying.
                if (filter.IsOnlyQuerySumData
                    || IsNoDspSubtotalRow(filter)
                    || IsNoDspSumtotalRow(filter))
                {//只获取汇总数据 || 不显示小计行
                    //#55506: 在做账界面下推物料收发明细表报表，取数错误。
                    if (!string.IsNullOrWhiteSpace(filter.FilterParameter.GroupbyString))
                    {
                        ConvertStartEndRow(tablename, sumGroupKey, ref iStartRow, ref iEndRow);
                    }
                }
                // Both bounds at -1 mean the start lies past the last summary row. The query then
                // returns the columns with no rows.
                if (iStartRow < 0 && iEndRow < 0)
                {
                    //不存放数据
                    sql = string.Format("SELECT * FROM {0} WHERE 1 <> 1", tablename);
                }
                else
                {
                    // Reading starts at the last -100 opening row at or before the start row, so a
                    // page that begins mid-group can rebuild its balances. For example, with start
                    // 51, end 100 and the last opening row at 40, rows 40 to 100 are read and 40
                    // to 50 only feed totals. Without such a row, ISNULL falls back to the start
                    // row.
                    sql = string.Format(@" SELECT * FROM {0} t0 WHERE {1} BETWEEN 
                (SELECT ISNULL(MAX({1}),{2}) FROM {0} WHERE FORDERBY = -100  AND {1} <= {2} ) AND {3} ",
                        tablename, ReportProperty.IdentityFieldName, iStartRow.ToString(), iEndRow.ToString());
                }
            }

            DataTable dtblPage = DBUtils.ExecuteDataSet(this.Context, sql).Tables[0];
            // dtblCurPage has the same columns and receives only the rows that are returned. Its
            // name gets a tmp_ prefix.
            DataTable dtblCurPage = dtblPage.Clone();
            dtblCurPage.TableName = "tmp_" + dtblCurPage.TableName; //避免生成无效表
            if (dtblPage == null || dtblPage.Rows.Count == 0) { return dtblPage; }

            decimal decBaseQty = 0, decStockQty = 0, decSecQty = 0, decAmount = 0;
            string FCPriceFmt = "";
            // Rows are processed in identity order because balances carry from one row to the
            // next.
            DataRow[] ARowElement = dtblPage.Select("", ReportProperty.IdentityFieldName);

            // When the group-level column is missing, sumGroupKey is blanked and no row is treated
            // as a summary row.
            if (!dtblPage.Columns.Contains(sumGroupKey))
            {
                sumGroupKey = "";
            }

            // isAfterSum makes the row after a summary row restart the running totals from its own
            // opening columns. It is set and cleared only for rows at or after iStartRow.
            bool isAfterSum = false;
            for (int i = 0; i < ARowElement.Length; i++)
            {
                // An opening row (-100) restarts all four running totals from its own opening
                // quantities and amount.
                if ((ARowElement[i]["FORDERBY"] != System.DBNull.Value && Convert.ToInt32(ARowElement[i]["FORDERBY"]) == -100) || isAfterSum)
                {
                    //以前没有期初时，重新累计期初  
                    decBaseQty = Convert.ToDecimal(ARowElement[i]["FBASEQCQTY"]);
                    decStockQty = Convert.ToDecimal(ARowElement[i]["FSTOCKQCQTY"]);
                    decSecQty = Convert.ToDecimal(ARowElement[i]["FSECQCQTY"]);
                    decAmount = Convert.ToDecimal(ARowElement[i]["FQCAMOUNT"]);
                }
                // Amount and base quantity always accumulate receipts minus issues, including on
                // the opening row itself.
                decAmount = decAmount + Convert.ToDecimal(ARowElement[i]["FINAMOUNT"]) - Convert.ToDecimal(ARowElement[i]["FOUTAMOUNT"]);

                decBaseQty = decBaseQty + Convert.ToDecimal(ARowElement[i]["FBASEINQTY"])
                    - Convert.ToDecimal(ARowElement[i]["FBASEOUTQTY"]);

                if (strJcCalculate == "2")
                {//参照库存单位反算
                    // For non-summary rows, stock quantity is the running base quantity times
                    // FSTOREURNOM divided by FSTOREURNUM. With base 120, FSTOREURNUM 12 and
                    // FSTOREURNOM 1 that gives 10. A missing or zero factor treats base and stock
                    // units as 1:1.
                    if (!string.IsNullOrWhiteSpace(sumGroupKey) && Convert.ToInt32(ARowElement[i][sumGroupKey]) <= 0)
                    {
                        //使用库存单位换算率来反算
                        decimal decRateBaseStock = 0;
                        if (!(ARowElement[i]["FSTOREURNUM"] is System.DBNull) && Convert.ToDecimal(ARowElement[i]["FSTOREURNUM"] ?? "0") != 0
                            && !(ARowElement[i]["FSTOREURNOM"] is System.DBNull) && Convert.ToDecimal(ARowElement[i]["FSTOREURNOM"] ?? "0") != 0)
                        {
                            decRateBaseStock = decBaseQty * Convert.ToDecimal(ARowElement[i]["FSTOREURNOM"]) / Convert.ToDecimal(ARowElement[i]["FSTOREURNUM"]);
                        }
                        else
                        {
                            //不存在辅计量，按基本/库存 = 1:1
                            decRateBaseStock = decBaseQty;
                        }
                        decStockQty = decRateBaseStock;
                    }
                    else
                    {
                        //根据单据的基础数量、库存数量计算转换比例
                        decimal decRateBaseStock = 0;
                        // Summary rows, and every row when no group-level column exists, take the
                        // ratio from their own quantities. Receipts are tried first, then issues,
                        // then opening, each only when both values are positive. For example, base
                        // in 24 and stock in 2 give 2/24, so a running base of 36 becomes 3. With
                        // no usable pair, stock equals base.
                        if (!(ARowElement[i]["FBASEINQTY"] is System.DBNull))
                        {
                            if (Convert.ToDecimal(ARowElement[i]["FBASEINQTY"] ?? "0") > 0 && !(ARowElement[i]["FSTOCKINQTY"] is System.DBNull))
                            {
                                if (Convert.ToDecimal(ARowElement[i]["FSTOCKINQTY"] ?? "0") > 0)
                                {
                                    decRateBaseStock = Convert.ToDecimal(ARowElement[i]["FSTOCKINQTY"]) / Convert.ToDecimal(ARowElement[i]["FBASEINQTY"]);
                                }
                            }
                        }
                        if (decRateBaseStock <= 0 && !(ARowElement[i]["FBASEOUTQTY"] is System.DBNull))
                        {
                            if (Convert.ToDecimal(ARowElement[i]["FBASEOUTQTY"] ?? "0") > 0 && !(ARowElement[i]["FSTOCKOUTQTY"] is System.DBNull))
                            {
                                if (Convert.ToDecimal(ARowElement[i]["FSTOCKOUTQTY"] ?? "0") > 0)
                                {
                                    decRateBaseStock = Convert.ToDecimal(ARowElement[i]["FSTOCKOUTQTY"]) / Convert.ToDecimal(ARowElement[i]["FBASEOUTQTY"]);
                                }
                            }
                        }
                        if (decRateBaseStock <= 0 && !(ARowElement[i]["FBASEQCQTY"] is System.DBNull))
                        {
                            if (Convert.ToDecimal(ARowElement[i]["FBASEQCQTY"] ?? "0") > 0 && !(ARowElement[i]["FSTOCKQCQTY"] is System.DBNull))
                            {
                                if (Convert.ToDecimal(ARowElement[i]["FSTOCKQCQTY"] ?? "0") > 0)
                                {
                                    decRateBaseStock = Convert.ToDecimal(ARowElement[i]["FSTOCKQCQTY"]) / Convert.ToDecimal(ARowElement[i]["FBASEQCQTY"]);
                                }
                            }
                        }
                        decStockQty = decRateBaseStock <= 0 ? decBaseQty : decBaseQty * decRateBaseStock;
                    }
                }
                else //直接加减
                {
                    // Direct mode adds stock-unit receipts and subtracts issues on the running
                    // stock quantity.
                    decStockQty = decStockQty +
                    Convert.ToDecimal(ARowElement[i]["FSTOCKINQTY"]) - Convert.ToDecimal(ARowElement[i]["FSTOCKOUTQTY"]);
                }
                // Secondary quantity always accumulates directly, whatever FJcCalculate is set to.
                decSecQty = decSecQty + Convert.ToDecimal(ARowElement[i]["FSECINQTY"]) - Convert.ToDecimal(ARowElement[i]["FSECOUTQTY"]);

                // Rows before iStartRow only feed the totals. From iStartRow on, rows get flex
                // values and closing columns.
                if (Convert.ToInt32(ARowElement[i][ReportProperty.IdentityFieldName]) >= iStartRow)
                {
                    #region 辅助属性
                    // Aux property and location display text comes from FlexService, only for
                    // positive ids, using AuxArg and LocArg.
                    if ((ARowElement[i]["FAUXPROPID"] != System.DBNull.Value) && Convert.ToInt64(ARowElement[i]["FAUXPROPID"]) > 0)
                    {
                        //获取辅助属性拓展值
                        ARowElement[i]["FAUXPROP"] = FlexService.GetAuxPropExtValues(this.Context, AuxArg, Convert.ToInt64(ARowElement[i]["FAUXPROPID"]));
                    }
                    #endregion
                    #region 仓位
                    if ((ARowElement[i]["FSTOCKLOCID"] != System.DBNull.Value) && Convert.ToInt64(ARowElement[i]["FSTOCKLOCID"]) > 0)
                    {
                        //获取仓位拓展值
                        ARowElement[i]["FSTOCKLOC"] = FlexService.GetStockLocExtValues(this.Context, LocArg, Convert.ToInt64(ARowElement[i]["FSTOCKLOCID"]));
                    }
                    #endregion
                    #region 取汇总行数据
                    //取汇总行数据
                    if (!string.IsNullOrWhiteSpace(sumGroupKey)
                        && Convert.ToInt32(ARowElement[i][sumGroupKey]) > 0)
                    {
                        // A summary row computes closing from its own opening, receipt and issue
                        // columns, not from the running totals, and flags the next row to restart.
                        // Its amount closing is written only when canViewAmount is set.
                        isAfterSum = true;
                        //基本计量期初
                        ARowElement[i]["FBASEJCQTY"] = Convert.ToDecimal(ARowElement[i]["FBASEQCQTY"])
                            + Convert.ToDecimal(ARowElement[i]["FBASEINQTY"]) - Convert.ToDecimal(ARowElement[i]["FBASEOUTQTY"]);
                        if (strJcCalculate == "2")
                        {
                            //使用存在的库存单位数量来反算
                            decimal decRateBaseStock = 0;
                            if (!(ARowElement[i]["FBASEINQTY"] is System.DBNull))
                            {
                                if (Convert.ToDecimal(ARowElement[i]["FBASEINQTY"] ?? "0") > 0 && !(ARowElement[i]["FSTOCKINQTY"] is System.DBNull))
                                {
                                    if (Convert.ToDecimal(ARowElement[i]["FSTOCKINQTY"] ?? "0") > 0)
                                    {
                                        decRateBaseStock = Convert.ToDecimal(ARowElement[i]["FSTOCKINQTY"]) / Convert.ToDecimal(ARowElement[i]["FBASEINQTY"]);
                                    }
                                }
                            }
                            if (decRateBaseStock <= 0 && !(ARowElement[i]["FBASEOUTQTY"] is System.DBNull))
                            {
                                if (Convert.ToDecimal(ARowElement[i]["FBASEOUTQTY"] ?? "0") > 0 && !(ARowElement[i]["FSTOCKOUTQTY"] is System.DBNull))
                                {
                                    if (Convert.ToDecimal(ARowElement[i]["FSTOCKOUTQTY"] ?? "0") > 0)
                                    {
                                        decRateBaseStock = Convert.ToDecimal(ARowElement[i]["FSTOCKOUTQTY"]) / Convert.ToDecimal(ARowElement[i]["FBASEOUTQTY"]);
                                    }
                                }
                            }
                            if (decRateBaseStock <= 0 && !(ARowElement[i]["FBASEQCQTY"] is System.DBNull))
                            {
                                if (Convert.ToDecimal(ARowElement[i]["FBASEQCQTY"] ?? "0") > 0 && !(ARowElement[i]["FSTOCKQCQTY"] is System.DBNull))
                                {
                                    if (Convert.ToDecimal(ARowElement[i]["FSTOCKQCQTY"] ?? "0") > 0)
                                    {
                                        decRateBaseStock = Convert.ToDecimal(ARowElement[i]["FSTOCKQCQTY"]) / Convert.ToDecimal(ARowElement[i]["FBASEQCQTY"]);
                                    }
                                }
                            }
                            // The ratio search mirrors the one for running totals, but it is
                            // applied to this row's own base closing.
                            ARowElement[i]["FSTOCKJCQTY"] = decRateBaseStock <= 0
                                ? Convert.ToDecimal(ARowElement[i]["FBASEJCQTY"])
                                : Convert.ToDecimal(ARowElement[i]["FBASEJCQTY"]) * decRateBaseStock;
                        }
                        else
                        {
                            ARowElement[i]["FSTOCKJCQTY"] = Convert.ToDecimal(ARowElement[i]["FSTOCKQCQTY"])
                                + Convert.ToDecimal(ARowElement[i]["FSTOCKINQTY"]) - Convert.ToDecimal(ARowElement[i]["FSTOCKOUTQTY"]);
                        }
                        ARowElement[i]["FSECJCQTY"] = Convert.ToDecimal(ARowElement[i]["FSECQCQTY"])
                            + Convert.ToDecimal(ARowElement[i]["FSECINQTY"]) - Convert.ToDecimal(ARowElement[i]["FSECOUTQTY"]);
                        if (this.canViewAmount)
                        {
                            //金额期初
                            ARowElement[i]["FJCAMOUNT"] = Convert.ToDecimal(ARowElement[i]["FQCAMOUNT"])
                                + Convert.ToDecimal(ARowElement[i]["FINAMOUNT"]) - Convert.ToDecimal(ARowElement[i]["FOUTAMOUNT"]);
                        }
                    }
                    else
                    {
                        // Only transaction rows, FORDERBY 0 or NULL, take the running balances.
                        // Opening rows and other orders keep the values read from the table.
                        isAfterSum = false;
                        //交易物料 
                        if (ARowElement[i]["FORDERBY"] == System.DBNull.Value || Convert.ToInt32(ARowElement[i]["FORDERBY"]) == 0)
                        {
                            ARowElement[i]["FBASEJCQTY"] = decBaseQty;
                            ARowElement[i]["FSTOCKJCQTY"] = decStockQty;
                            ARowElement[i]["FSECJCQTY"] = decSecQty;
                            if (this.canViewAmount)
                            {
                                // FPRICEPRE sets the decimals of the N format. For example,
                                // FPRICEPRE 4 with a running amount of 100 and base 8 gives
                                // '12.5000'. A zero quantity writes a formatted zero instead of
                                // dividing.
                                FCPriceFmt = "{0:N" + ARowElement[i]["FPRICEPRE"].ToString() + "}";
                                ARowElement[i]["FJCAMOUNT"] = decAmount;
                                ARowElement[i]["FBASEJCPRICE"] = (decBaseQty == 0 ? string.Format(FCPriceFmt, 0) : string.Format(FCPriceFmt, (decAmount / decBaseQty)));
                                ARowElement[i]["FSTOCKJCPRICE"] = (decStockQty == 0 ? string.Format(FCPriceFmt, 0) : string.Format(FCPriceFmt, (decAmount / decStockQty)));
                                ARowElement[i]["FSECJCPRICE"] = (decSecQty == 0 ? string.Format(FCPriceFmt, 0) : string.Format(FCPriceFmt, (decAmount / decSecQty)));
                            }
                        }
                    }
                    #endregion
                }
                // When the base balance is zero and zero-balance amounts are hidden, the closing
                // amount is cleared after the other row values are filled.
                if (isNoRemainAmout && decBaseQty == 0)
                {
                    //隐藏基本单位为零的金额数据
                    ARowElement[i]["FJCAMOUNT"] = 0;
                }
            }
            #region 只获取汇总数据 || 不显示小计行
            // Rows before iStartRow were read only to rebuild balances and are dropped here.
            DataRow[] dRows = ARowElement.Where<DataRow>(w => Convert.ToInt32(w[ReportProperty.IdentityFieldName]) >= iStartRow).ToArray();
            List<DataRow> lstTmpRow = new List<DataRow>();
            // This filter matches the conditions in GetRowsCount, so the page agrees with the
            // reported row count.
            if (!string.IsNullOrWhiteSpace(sumGroupKey) && !string.IsNullOrWhiteSpace(filter.FilterParameter.GroupbyString))
            {
                bool isNotDspSubTotal = IsNoDspSubtotalRow(filter);
                bool isNotDspSumTotal = IsNoDspSumtotalRow(filter);
                foreach (DataRow dr in dRows)
                {
                    if (!filter.IsOnlyQuerySumData || Convert.ToInt32(dr[sumGroupKey]) > 0)//小计始终有数，但在合计上前端显示为空
                    {
                        if (!isNotDspSubTotal || Convert.ToInt32(dr[subGroupKey]) != 0)
                        {
                            if (!isNotDspSumTotal || Convert.ToInt32(dr[subGroupKey]) != 1)
                            {
                                lstTmpRow.Add(dr);
                            }
                        }
                    }
                }
            }
            // When no row passes the filter, lstTmpRow is empty and the unfiltered rows are kept.
            if (null != lstTmpRow && lstTmpRow.Count() > 0)
            {
                dRows = lstTmpRow.ToArray();
            }
            #endregion
            //#58336：收发明细表，翻页会导致数据的错乱的问题。
            long lRow = filter.StartRow;
            // Identity values are rewritten to run from StartRow upward, so a filtered page still
            // numbers consecutively. For example, StartRow 51 with three kept rows gives 51, 52
            // and 53.
            foreach (DataRow dr in dRows)
            {
                dr[ReportProperty.IdentityFieldName] = lRow;
                dtblCurPage.ImportRow(dr);
                lRow++;

            }
            return dtblCurPage;
        }

        /// <summary>
        /// 转换起始行
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="sumGroupKey"></param>
        /// <param name="startRow"></param>
        /// <param name="endRow"></param>
        private void ConvertStartEndRow(string tablename,
            string sumGroupKey, ref long startRow, ref long endRow)
        {
            // Counts the summary rows; a start beyond that count sets both bounds to -1.
            string sql = string.Format("SELECT ISNULL(COUNT(1), 0) FCNT FROM {0} WHERE {1} > 0", tablename, sumGroupKey);
            int iCnt = DBUtils.ExecuteScalar<int>(this.Context, sql, 0);
            //总数小于 StartRow 则重新输入0
            if (startRow > iCnt)
            {
                startRow = -1;
                endRow = -1;
                return;
            }
            //临时表添加ROWNO列
            sql = @" SELECT MAX({0}) FROM (SELECT TOP {1} {0} FROM {2} WHERE {3} > 0  ORDER BY {0} ) T1 ";
            // The n-th summary row's identity is the MAX over the first n summary rows by
            // identity. For example, with summary rows at 4, 9 and 15, start 2 becomes 9 and end 3
            // becomes 15. Start 1 stays 1.
            if (startRow > 1)
            {
                startRow = DBUtils.ExecuteScalar<long>(this.Context, string.Format(sql,
                    ReportProperty.IdentityFieldName, startRow.ToString(), tablename, sumGroupKey), startRow);
            }
            // An end of -1 stays -1. An end beyond the summary count maps to the last summary row,
            // since TOP then returns them all.
            if (endRow != -1)
            {
                endRow = DBUtils.ExecuteScalar<long>(this.Context, string.Format(sql,
                    ReportProperty.IdentityFieldName, endRow.ToString(), tablename, sumGroupKey), endRow);
            }
        }

        /// <summary>
        /// Queues a DELETE on tmpRptTbl of order 0 and -200 rows with no base receipt or issue, but
        /// only while isNoHappenNoShow is set; otherwise nothing is added.
        /// </summary>
        protected void GetDeleteSql(List<SqlObject> lstSql)
        {
            StringBuilder sb = new StringBuilder();
            if (isNoHappenNoShow)
            {
                sb.AppendLine(string.Format(" DELETE FROM {0} WHERE FBASEINQTY=0 AND FBASEOUTQTY=0 AND FORDERBY IN (-200,0) ", tmpRptTbl));
                lstSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));
            }
        }

        #region 重写报表出列表临时表字段
        protected override string GetRptFieldSql(bool regexNull = false)
        {
            // Appends FENTRYTABLE, FBILLENTRYID and FDOCUMENTSTATUS to the base field list, in the
            // same order GetRptValueSql appends their values.
            string sql = base.GetRptFieldSql(regexNull);
            sql += ",FENTRYTABLE,FBILLENTRYID,FDOCUMENTSTATUS";
            return sql;
        }

        protected override string GetRptValueSql()
        {
            // Same three columns in the same order as GetRptFieldSql; a NULL document status
            // becomes a single space.
            string sql = base.GetRptValueSql();
            sql += ",FENTRYTABLE,FBILLENTRYID,ISNULL(T1.FDOCUMENTSTATUS, ' ')";
            return sql;
        }
        #endregion
        /// <summary>
        /// 取库存组织下的最小有效物料账账期
        /// 库存总账确定为不表结后，按制单日期过滤，
        /// 表结后库存总账没结账产生的单据，按业务日期过滤
        /// 以库存组织账期最小日期为报表取数参照
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="orgIds"></param>
        /// <returns></returns>
        public DateTime GetStockOrgAcctLastCloseDate(Context ctx, List<long> orgIds)
        {
            // A null or empty list gives DateTime.MinValue, which the callers above treat as 'keep
            // the current BeginDate'.
            if (null == orgIds || orgIds.Count() < 1)
            {
                return DateTime.MinValue;
            }
            // Reads the latest STK close date per organization first. Organizations with none fall
            // back to their STARTSTOCKDATE system profile value, and the earliest collected date
            // is returned. For example, one organization with a close date and another with only a
            // start date return whichever of the two is earlier.
            var orgToCloseDate = new Dictionary<long, DateTime>();
            //Note: 取组织下的最后一期库存账，而不是整体，因为某期被反创建
            string sql = string.Format(@" SELECT FORGID ,MAX(FCLOSEDATE) AS FCLOSEDATE FROM T_STK_CLOSEPROFILE T1
                            INNER JOIN (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID,',',1)) b) T2
                                         ON T1.FORGID = T2.FID 
                            WHERE T1.FCATEGORY = @Categary GROUP BY FORGID ", orgIds.Distinct().Count());
            // Organization ids are deduplicated and passed as one udt_inttable parameter that
            // fn_StrSplit expands. The distinct count also fills the cardinality hint.
            List<SqlParam> pars = new List<SqlParam>
                {
                    new SqlParam("@Categary", KDDbType.String, "STK"),
                    new SqlParam("@FID", KDDbType.udt_inttable, orgIds.Distinct().ToArray())
                };
            using (var reader = DBUtils.ExecuteReader(ctx, sql, pars))
            {
                while (reader.Read())
                {
                    //确定不会有非法数据否则需要判断org是否存在于现有key
                    if (!orgToCloseDate.Keys.Contains(Convert.ToInt64(reader["FORGID"])))
                    {
                        // The Contains check skips repeated organization ids from the reader,
                        // since Dictionary.Add would throw on a duplicate key.
                        orgToCloseDate.Add(Convert.ToInt64(reader["FORGID"]), Convert.ToDateTime(reader["FCLOSEDATE"]));
                    }
                }
            }
            //如果组织没有账期则需要取开帐时间
            List<long> orgNodate = orgIds.Where(p => !orgToCloseDate.Keys.Contains(p)).ToList();
            // The second query reuses the parameter list plus @Key and still passes all
            // organization ids. Rows for organizations that already have a close date are skipped
            // by the Contains check.
            if (null != orgNodate && orgNodate.Count() > 0)
            {
                sql = string.Format(@" SELECT FORGID ,FVALUE AS FCLOSEDATE FROM T_BAS_SYSTEMPROFILE T1
                            INNER JOIN (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID,',',1)) b) T2
                                         ON T1.FORGID = T2.FID 
                            WHERE T1.FCATEGORY = @Categary  AND  FKEY=@Key  ", orgIds.Distinct().Count());
                pars.Add(new SqlParam("@Key", KDDbType.String, "STARTSTOCKDATE"));
                using (var reader = DBUtils.ExecuteReader(ctx, sql, pars))
                {
                    while (reader.Read())
                    {
                        if (!orgToCloseDate.Keys.Contains(Convert.ToInt64(reader["FORGID"])))
                        {
                            orgToCloseDate.Add(Convert.ToInt64(reader["FORGID"]), Convert.ToDateTime(reader["FCLOSEDATE"]));
                        }
                    }
                }
            }

            // When neither source gave a date, MinValue is returned.
            if (orgToCloseDate.Count < 1)
            {
                return DateTime.MinValue;
            }
            return orgToCloseDate.Min(p => p.Value);
        }

        #region 变量

        /// <summary>
        /// Same-date sort rule used by SetRptDate: '1' by default, '2' when SameDateByCreateDate is
        /// checked; GetList sets it on each call.
        /// </summary>
        private string _sameDateSortRule = "";

        #endregion
    }
}
