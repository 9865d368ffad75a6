/*
 * A Kingdee BOS report service that builds a paged stock summary from a custom filter. GetList
 * reads the filter into fields, creates a session temp table, fills it from current inventory
 * ("Now") or from history, and returns the page list. That list, once cached by position, drives
 * both the header titles and the per-page build. BuilderReportSqlAndTempTable selects the cached
 * row, fills the page table, adjusts quantities, optionally prices it, and registers the table
 * name. GetReportData then adds display text for auxiliary properties and stock locations, and
 * CloseReport and DropTempTable release the temp tables.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.SCM.Contracts;


namespace IxbeNo.SCM.App.Stock.Report
{
    [Description("库存综合查询报表服务端插件"), DisplayName("库存综合查询报表")]
    public partial class StockQueryRpt : SysReportBaseService
    {
        #region 属性变量
        /// <summary>
        /// Page list produced by GetList. GetReportTitles copies its rows into CacheDataList by
        /// zero-based index when that cache is empty.
        /// </summary>
        private DataTable pageDt;
        /// <summary>
        /// Set in BuilderReportSqlAndTempTable from the cached row of the current page. It carries
        /// the owner type and owner as well as the org only when the report is split by owner.
        /// </summary>
        private StockRptPager _pagerParm; //当前页数据所属的账簿组织/货主类型/货主
        /// <summary>
        /// Read from FShowZeroInv each time GetList runs with a non-empty org list.
        /// </summary>
        private bool _isShowZeroInv;  //是否显示零库存数据
        /// <summary>
        /// View service created when the instance is built and handed to the RptCommon helpers in
        /// GetReportData.
        /// </summary>
        private IViewService iserver = ServiceHelper.GetService<IViewService>();
        /// <summary>
        /// Passed by ref to RptCommon.GetAuxPropExtValues for every row, so whatever the helper
        /// stores here carries across rows and across calls on this instance.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, string>> auxPropValues;
        /// <summary>
        /// Metadata handed to the auxiliary-property helper in GetReportData.
        /// </summary>
        private FormMetadata flexMetadata;
        /// <summary>
        /// Passed by ref to RptCommon.GetStockLocExtValues, so its contents carry across rows the
        /// same way as auxPropValues.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, string>> stockLocValues;
        private FormMetadata flexStockLocMetadata;
        /// <summary>
        /// Set to true at the start of GetList and BuilderReportSqlAndTempTable, and back to false
        /// at the end of their normal path.
        /// </summary>
        private bool _isBusy; //服务插件忙碌标识
        /// <summary>
        /// Set once in Initialize. BuilderReportSqlAndTempTable reads it to decide whether prices
        /// and amounts are computed at all.
        /// </summary>
        private bool _isCanViewAmount;//金额查看权限
        public override void Initialize()
        {
            base.Initialize();
            // A move-type report with group summaries and designer-defined columns. The summary
            // rows come from GetSummaryColumnInfo.
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_MOVE;
            this.ReportProperty.ReportName = new LocaleValue(ResManager.LoadKDString("库存汇总统计表", "00444709000017415", Kingdee.BOS.Resource.SubSystemType.SCM, new object[0]), this.Context.UserLocale.LCID);
            this.ReportProperty.IsGroupSummary = true;
            this.ReportProperty.IsUIDesignerColumns = true;
            // 设置替代列
            this.SetDspInsteadColumns();
            // 设置小数位数
            this.SetDecimalControl();
            // The permission is checked against the form id "STK_StockQueryRpt" and cached for the
            // life of the instance.
            _isCanViewAmount = IsCanViewAmount("STK_StockQueryRpt");
        }
        #endregion

        #region 表头的过滤信息
        /// <summary>
        /// 获取表头的过滤信息
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles title = new ReportTitles();

            // 取当前名称
            if (this.CacheDataList == null || this.CacheDataList.Count == 0)
            {
                // Rebuild the cache from the last page list, keyed 0, 1, 2 and so on, so that
                // filter.CurrentPosition can be used directly as a key below.
                if (pageDt != null && pageDt.Rows.Count > 0)
                {
                    this.CacheDataList = new Dictionary<int, DataRow>();
                    for (int i = 0; i < pageDt.Rows.Count; i++)
                    {
                        this.CacheDataList[i] = pageDt.Rows[i];
                    }
                }
            }

            DynamicObject queryParameterObj = filter.FilterParameter.CustomFilter;
            DataRow curPageRow = null;
            if (this.CacheDataList != null && this.CacheDataList.Count > 0)
            {
                // CurrentPosition must be one of the cached keys, otherwise the dictionary indexer
                // throws KeyNotFoundException.
                curPageRow = this.CacheDataList[filter.CurrentPosition];
            }
            string ownerType = "";
            string owner = "";
            string stockOrg = "";
            if (curPageRow != null)
            {
                // The owner columns appear in the title only when pages are split by owner, and
                // the org only when they are split by org. Otherwise the values stay empty.
                string tOwnerType = isSplitPageByOwner ? curPageRow["FOWNERTYPENAME"].ToString() : "";
                string tOwner = isSplitPageByOwner ? curPageRow["FOWNERNAME"].ToString() : "";
                ownerType = tOwnerType;
                owner = tOwner;
                // For example, number "100" and name "Main" give "100(Main)".
                string tStockOrg = string.Format("{0}({1})", curPageRow["FSTOCKORGNUMBER"], curPageRow["FSTOCKORGNAME"]);
                stockOrg = this.IsSplitPageByOrg ? tStockOrg : "";
            }
            else if (this.GetDataByKey(queryParameterObj, "FStockOrgIds").Length > 0)
            {
                string stockOrgIds = GetSafeIdList(queryParameterObj["FStockOrgIds"].ToString());
                List<SelectorItemInfo> xSelectors = new List<SelectorItemInfo>();
                xSelectors.Add(new SelectorItemInfo("FORGID"));
                xSelectors.Add(new SelectorItemInfo("FNUMBER"));
                xSelectors.Add(new SelectorItemInfo("FNAME"));

                string xFilter = string.Format(" FORGID IN ({0}) ", stockOrgIds);
                var paraSC = new QueryBuilderParemeter
                {
                    FormId = "ORG_Organizations",
                    SelectItems = xSelectors,
                    FilterClauseWihtKey = xFilter
                };
                IQueryService queryServivce = Kingdee.BOS.Contracts.ServiceFactory.GetService<Kingdee.BOS.Contracts.IQueryService>(this.Context);
                var result = queryServivce.GetDynamicObjectCollection(this.Context, paraSC);
                foreach (DynamicObject item in result)
                {

                    // Only the first org returned is shown, because the loop breaks after one
                    // item. With no rows, stockOrg stays empty.
                    stockOrg = string.Format("{0}({1})", item["FNUMBER"].ToString(), Convert.ToString(item["FNAME"]));
                    break;
                }
            }
            title.AddTitle("FStockOrg", stockOrg);
            //货主类型
            string ownerTypeName = "";
            // The comparison ignores case because of ToUpperInvariant. The three known owner types
            // get localized names, and any other value is shown as it is, including an empty one.
            switch (ownerType.ToUpperInvariant())
            {
                case "BD_OWNERORG":
                    ownerTypeName = ResManager.LoadKDString("业务组织", "004021030004594", Kingdee.BOS.Resource.SubSystemType.SCM, new object[0]);
                    break;
                case "BD_SUPPLIER":
                    ownerTypeName = ResManager.LoadKDString("供应商", "004021030004588", Kingdee.BOS.Resource.SubSystemType.SCM, new object[0]);
                    break;
                case "BD_CUSTOMER":
                    ownerTypeName = ResManager.LoadKDString("客户", "004021030004591", Kingdee.BOS.Resource.SubSystemType.SCM, new object[0]);
                    break;
                default:
                    ownerTypeName = ownerType;
                    break;
            }
            title.AddTitle("FOwnerType", ownerTypeName);
            title.AddTitle("FOwner", owner);
            // Each range title is built by GetTitleScrope from the begin and end base-data objects
            // of the filter.
            title.AddTitle("FMaterialScope", this.GetTitleScrope(queryParameterObj["FBeginMaterial"] as DynamicObject, queryParameterObj["FEndMaterial"] as DynamicObject));
            title.AddTitle("FStockScope", this.GetTitleScrope(queryParameterObj["FBeginStock"] as DynamicObject, queryParameterObj["FEndStock"] as DynamicObject));
            title.AddTitle("FLotScope", this.GetTitleScrope(queryParameterObj["FBeginLot"] as DynamicObject, queryParameterObj["FEndLot"] as DynamicObject));
            // Only the exact value "Now" after trimming counts as current stock. Anything else,
            // including an empty value, takes the history branch, which needs a parseable
            // FStockQueryDate or Convert.ToDateTime throws.
            string strQueryType = this.GetDataByKey(queryParameterObj, "FStockQueryType").Trim();
            if (strQueryType == "Now")//即时库存
            {
                title.AddTitle("FQueryType", ResManager.LoadKDString("即时库存", "00444709000017416", Kingdee.BOS.Resource.SubSystemType.SCM, new object[0])); //库存查询方案
                title.AddTitle("FQueryDate", "");
            }
            else
            {
                title.AddTitle("FQueryType", ResManager.LoadKDString("历史库存", "00444709000017417", Kingdee.BOS.Resource.SubSystemType.SCM, new object[0])); //库存查询方案
                title.AddTitle("FQueryDate",
                               Convert.ToDateTime(this.GetDataByKey(queryParameterObj, "FStockQueryDate")).
                                 ToShortDateString(),
                               SqlStorageType.Sqlserver_DateTime);
            }
            // The org id title is added only when pages are split by org. It is read from the same
            // cached row as the other titles.
            if (this.CacheDataList != null && this.CacheDataList.Count > 0 && IsSplitPageByOrg)
            {
                title.AddTitle("FSTOCKORGID",
                               this.CacheDataList[filter.CurrentPosition]["FSTOCKORGID"].ToString());
            }
            return title;
        }
        #endregion

        #region 取临时表数据
        public override DataTable GetList(IRptParams filter)
        {

            DynamicObject queryParamObj = filter.FilterParameter.CustomFilter;
            // With no org ids, nothing is recomputed and the previous page list is returned. That
            // is null if GetList has never completed.
            if (queryParamObj["FStockOrgIds"] == null || string.IsNullOrWhiteSpace(queryParamObj["FStockOrgIds"].ToString()))
            {
                return pageDt;
            }
            // These fields feed the later steps. Convert.ToBoolean on the split flags needs "True"
            // or "False" text, and any other value throws FormatException.
            _stkOrgIdCollect = queryParamObj["FStockOrgIds"].ToString();
            _queryStockType = queryParamObj["FStockQueryType"].ToString();//库存查询类型 Now:即时库存
            _avQtyCalculateType = queryParamObj["FAvQtyCalculate"].ToString(); //可用量计算方式
            isSplitPageByOwner = Convert.ToBoolean(queryParamObj["FSplitPageByOwner"].ToString());
            this.IsSplitPageByOrg = Convert.ToBoolean(queryParamObj["FSplitPageByOrg"].ToString());
            _ioNewPriceQueryDate = Convert.ToDateTime(queryParamObj["FInOutLastDate"]);
            _stockHisQueryDate = Convert.ToDateTime(queryParamObj["FStockQueryDate"]);
            _isShowZeroInv = Convert.ToBoolean(queryParamObj["FShowZeroInv"]);
            _isBusy = true;
            // The temp table has to exist before either fill path writes into it.
            CreateDataListTbl();//创建账簿数据临时表
            if (_queryStockType == "Now")
            {
                GetStockInvData(filter);//即时库存数据
                // Reserved quantities are applied to the temp table using FINVID as the row key,
                // and only on the current-stock path.
                UpdateReserveQty(_tmpDataTbl, "FINVID");//更新预留数
            }
            else
            {
                List<long> notClosedOrgIds;
                // Gives a start date for every requested org. The out list receives the orgs for
                // which a close record was found.
                Dictionary<long, DateTime> dicOrgCloseDate = GetOrgCloseDate(out notClosedOrgIds);//包含账簿组织结账日期和无结账记录的账簿获取核算开始日期
                this._haveClosedOrgIds = notClosedOrgIds; //参加运算账簿组织中包含结账日期的账簿
                GetStockDataFromHistoryByApi(filter, dicOrgCloseDate);

            }
            // "$$" markers are removed from the user filter string before it is used to build the
            // page list.
            string filterString = filter.FilterParameter.FilterString.Replace("$$", "").Trim();

            pageDt = GetPageData(filterString);
            _isBusy = false;
            return pageDt;
        }
        #endregion

        #region 创建当前页数据临时表
        /// <summary>
        /// 创建当前页数据临时表
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            var dbParameters = filter.BaseDataTempTable; //基础资料免检临时表
            // Nothing is built until GetList or GetReportTitles has filled CacheDataList.
            if (this.CacheDataList == null || this.CacheDataList.Count == 0)
            {
                return;
            }
            DataRow row = this.CacheDataList[filter.CurrentPosition];
            if (isSplitPageByOwner)
            {
                // These three columns must hold values convertible to Int64 and string, because
                // they identify the page being built.
                _pagerParm = new StockRptPager(Convert.ToInt64(row["FSTOCKORGID"]), row["FOWNERTYPEID"].ToString(), Convert.ToInt64(row["FOWNERID"]));
            }
            else
            {
                _pagerParm = new StockRptPager(Convert.ToInt64(row["FSTOCKORGID"]));
            }
            _isBusy = true;
            // The order matters. The displayed fields are read first, and GetInvGroupFullField
            // fills sumField by ref. Then the page table is created, filled, its available
            // quantity updated by the chosen calculation type, and totals computed per FGUID.
            GetDisplayFields(filter);//获取当前页所有显示的字段
            string sumField = "";
            //创建当前页的列数据集
            string invGroupFullField = GetInvGroupFullField(filter, ref sumField);//账簿库存所有显示的分组列

            CreateCurPageDataListTbl(); //创建当前页显示数据临时表
            GetCurPageData(filter, dbParameters);//获取当前页的数据
            UpdateAvQty(_tmpCurDataTbl, _avQtyCalculateType);//更新库存可用量
            CalculateStockQty(_tmpCurDataTbl, "FGUID");//计算当前账簿可用总量
            // Prices and amounts are computed only when the user may view amounts and at least one
            // displayed field needs them.
            if (_isCanViewAmount && ShowFieldHasPriceAmount())
            {
                // Current-stock queries are priced at the server's system time, and history
                // queries at the history query date.
                DateTime queryDate = _queryStockType == "Now" ? ServiceHelper.GetService<ITimeService>().GetSystemDateTime(base.Context) : _stockHisQueryDate;
                // The price temp table lives only inside this session scope. It is dropped before
                // the scope ends.
                using (SessionScope ss = new SessionScope())
                {
                    CreatePriceAmountTbl();
                    UpdatePriceAmount(filter, _tmpCurDataTbl, _ioNewPriceQueryDate, queryDate);
                    DBUtils.DropSessionTemplateTable(base.Context, _tmpIONewPriceDataTbl);
                }
            }
            // The report model is generated into tableName. The name is then recorded in tempNames
            // alongside the other tables.
            SetRptDate(tableName, invGroupFullField, filter);//动态生成报表模型
            tempNames.Add(tableName);
            _isBusy = false;
        }
        #endregion

        #region 获取单据数据
        /// <summary>
        /// 获取报表数据
        /// </summary>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // Rows come from the base implementation and are enriched in place with display text.
            DataTable dt = base.GetReportData(tablename, filter);
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // The auxiliary-property text is filled only when the column exists and the id
                    // is greater than zero.
                    if (dt.Columns.Contains("FAUXPROPID") && dt.Rows[i]["FAUXPROPID"] != DBNull.Value && Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]) > 0)
                    {
                        dt.Rows[i]["FAUXPROP"] = RptCommon.GetAuxPropExtValues(base.Context, flexMetadata, this.iserver, ref this.auxPropValues, ref auxPropDatas, Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]));
                    }
                    if (dt.Columns.Contains("FSTOCKLOCID") && dt.Rows[i]["FSTOCKLOCID"] != DBNull.Value && Convert.ToInt64(dt.Rows[i]["FSTOCKLOCID"]) >= 0)
                    {
                        dt.Rows[i]["FSTOCKLOC"] = RptCommon.GetStockLocExtValues(base.Context, flexStockLocMetadata, this.iserver, ref this.stockLocValues, ref stockLocDatas, Convert.ToInt64(dt.Rows[i]["FSTOCKLOCID"]));
                    }
                }
            }
            return dt;
        }
        #endregion

        #region 处理合计行字段
        /// <summary>
        /// 设置表尾(合计行)字段
        /// </summary>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Ten columns are summed in the total row. The quantity names match the quantity
            // columns created by CreateDataListTbl.
            List<SummaryField> list = new List<SummaryField>();
            SummaryField field = new SummaryField("FSTOCKQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            list.Add(field);
            field = new SummaryField("FSTOCKQYLQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            list.Add(field);
            field = new SummaryField("FSTOCKRYLQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            list.Add(field);
            field = new SummaryField("FSTOCKAVQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            list.Add(field);
            field = new SummaryField("FBASEQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            list.Add(field);
            field = new SummaryField("FBASEQYLQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            list.Add(field);
            field = new SummaryField("FBASERYLQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            list.Add(field);
            field = new SummaryField("FBASEAVQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            list.Add(field);
            field = new SummaryField("FSECQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            list.Add(field);
            field = new SummaryField("FAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM);
            list.Add(field);
            return list;
        }
        #endregion

        #region 清除临时表
        /// <summary>
        /// 关闭过滤界面时执行
        /// </summary>
        public override void CloseReport()
        {
            // The report's own tables are dropped before the base close runs.
            DropTmpTbl();
            base.CloseReport();
        }

        /// <summary>
        /// 清除临时表
        /// </summary>
        public override void DropTempTable()
        {
            // Here the base cleanup runs first and the report's own tables are dropped afterwards,
            // the reverse of the order in CloseReport.
            base.DropTempTable();
            DropTmpTbl();//清理账簿临时表
        }
        #endregion

        #region 帮助方法
        /// <summary>
        /// Returns string.Empty when the object, the value or its text is null or whitespace.
        /// Otherwise it returns the text untrimmed, so callers trim where needed.
        /// </summary>
        private string GetDataByKey(DynamicObject dy, string key)
        {
            if ((dy != null) && (dy[key] != null) && (!string.IsNullOrWhiteSpace(dy[key].ToString())))
            {
                return dy[key].ToString();
            }
            return string.Empty;
        }
        /// <summary>
        /// 取得范围描述
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        private string GetTitleScrope(DynamicObject from, DynamicObject to)
        {
            string retScope = string.Empty;
            // Example: a begin "M01" named "Bolt" with no end gives "M01(Bolt)--". Both ends give
            // "M01(Bolt)--M09(Nut)", and neither gives the localized "all" text.
            if (GetDataByKey(from, "Number").Length > 0 &&
                GetDataByKey(to, "Number").Length > 0)
            {
                retScope = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                retScope += "--";
                retScope += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                retScope = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                retScope += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
                retScope = "--";
                retScope += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else
            {
                retScope = ResManager.LoadKDString("全部", "004021030004576", Kingdee.BOS.Resource.SubSystemType.SCM, new object[0]);

            }
            return retScope;
        }
        /// <summary>
        /// 只保留数字组织内码
        /// </summary>
        private string GetSafeIdList(string ids)
        {
            // Example: "101, x,205" becomes "101,205". Entries that do not parse as long are
            // dropped.
            List<string> safeIds = new List<string>();
            foreach (string item in ids.Split(','))
            {
                long id;
                if (long.TryParse(item.Trim(), out id))
                {
                    safeIds.Add(id.ToString());
                }
            }
            // With no valid ids it returns "0", so an IN clause built from it stays valid SQL.
            return safeIds.Count > 0 ? string.Join(",", safeIds) : "0";
        }
        /// <summary>
        /// 取包含结账日期最大的结账日期
        /// </summary>
        /// <returns></returns>
        private Dictionary<long, DateTime> GetOrgCloseDate(out List<long> haveClosedOrgID)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(" SELECT FORGID,MAX(FCLOSEDATE) AS FCLOSEDATE ");
            sb.AppendLine(" FROM T_STK_CLOSEPROFILE ");
            // Takes the latest STK close date per org that is strictly earlier than the history
            // query date. Both the ids and the date are built into the SQL text, not passed as
            // parameters.
            sb.AppendLine(string.Format(" WHERE FORGID IN ({0}) AND FCATEGORY = 'STK' AND FCLOSEDATE<{1} ", GetSafeIdList(_stkOrgIdCollect), GetKsqlDatetime(_stockHisQueryDate)));
            sb.AppendLine(" GROUP BY FORGID ");
            Dictionary<long, DateTime> orgCloseDates = new Dictionary<long, DateTime>();
            haveClosedOrgID = new List<long>();
            DynamicObjectCollection itor = DBUtils.ExecuteDynamicObject(base.Context, sb.ToString(), null, null, CommandType.Text, new SqlParam[0]);
            if (itor != null && itor.Count() > 0)
            {
                foreach (DynamicObject item in itor)
                {
                    long orgId = Convert.ToInt64(item["FORGID"]);
                    // Because the query groups by FORGID, each org appears once. The check also
                    // protects the dictionary Add from duplicates.
                    if (!orgCloseDates.ContainsKey(orgId))
                    {
                        DateTime dtClose = KDTimeZone.MinSystemDateTime;
                        // An empty close date falls back to the stock start date, and that org is
                        // not counted among the closed orgs.
                        if (item["FCLOSEDATE"] == null || string.IsNullOrWhiteSpace(item["FCLOSEDATE"].ToString()))
                        {
                            dtClose = GetStkBeginDate(orgId);
                        }
                        else
                        {
                            dtClose = Convert.ToDateTime(item["FCLOSEDATE"]);
                            haveClosedOrgID.Add(orgId);
                        }
                        orgCloseDates.Add(orgId, dtClose);
                    }
                }
            }
            // Orgs with no close record before the query date get their stock start date instead.
            // This uses the raw id list, so every entry must parse as Int64 or Convert.ToInt64
            // throws, and repeated ids are added only once.
            List<string> stkOrgIdItems = _stkOrgIdCollect.Split(',').ToList();
            foreach (string orgIdItem in stkOrgIdItems)
            {
                if (!orgCloseDates.ContainsKey(Convert.ToInt64(orgIdItem)))
                {
                    DateTime dtClose = GetStkBeginDate(Convert.ToInt64(orgIdItem));
                    orgCloseDates.Add(Convert.ToInt64(orgIdItem), dtClose);
                }
            }
            return orgCloseDates;
        }
        /// <summary>
        /// 没有结账记录取开账日期
        /// </summary>
        /// <param name="stockOrgId"></param>
        /// <returns></returns>
        private DateTime GetStkBeginDate(long stockOrgId)
        {
            // Stays at the system minimum date when the start-stock service returns null.
            DateTime dtBegin = KDTimeZone.MinSystemDateTime;
            //开始日期取库存开账日期
            IStartStockService startStkSvr = IxbeNo.SCM.Contracts.ServiceFactory.GetService<IStartStockService>(base.Context);
            object updateBeginDate = startStkSvr.GetUpdateStockDate(base.Context, stockOrgId);
            if (updateBeginDate != null)
            {
                dtBegin = Convert.ToDateTime(updateBeginDate);
            }
            // The result is never later than the query date. If the start date falls on a later
            // day, the query date itself, with its time, is returned.
            return dtBegin.Date > _stockHisQueryDate.Date ? _stockHisQueryDate : dtBegin;
        }
        #endregion

        #region 创建账簿临时表
        /// <summary>
        /// 创建库存汇总统计表临时表-库存历史表
        /// </summary>
        private void CreateDataListTbl()
        {
            var dbSvr = ServiceHelper.GetService<IDBService>();
            // A new temp table name is taken on every GetList call. DropTmpTbl is what removes the
            // tables created by this report.
            _tmpDataTbl = dbSvr.CreateTemporaryTableName(base.Context);
            // The quantity, price and amount columns use DECIMAL(23,10) and default to 0. The
            // keeper, auxiliary property, stock location, lot number and group columns are NOT
            // NULL with defaults, so inserts may omit them.
            string sql = string.Format( @"CREATE TABLE {0}(
                         FIDENTITYID INT  NULL DEFAULT(0), 
                         FINVID VARCHAR(50) NULL,
                         FSTOCKORGID  INT  NULL DEFAULT(0), 
                         FSTOCKORGNUMBER  NVARCHAR(100)  NULL, 
                         FSTOCKORGNAME  NVARCHAR(100)  NULL, 
                         FOWNERTYPEID  VARCHAR(100)  NULL, 
                         FOWNERTYPENAME  NVARCHAR(100)  NULL, 
                         FOWNERID  INT  NULL DEFAULT(0), 
                         FOWNERNUMBER  NVARCHAR(100)  NULL, 
                         FOWNERNAME  NVARCHAR(255)  NULL, 
                         FKEEPERTYPEID  VARCHAR(100) NOT NULL DEFAULT(' '), 
                         FKEEPERTYPENAME  NVARCHAR(100)  NULL, 
                         FKEEPERID  INT NOT  NULL DEFAULT(0), 
                         FKEEPERNUMBER  NVARCHAR(100)  NULL, 
                         FKEEPERNAME  NVARCHAR(255)  NULL, 
                         FPRODUCEDATE  DATETIME  NULL, 
                         FEXPIRYDATE  DATETIME  NULL, 
                         FBOMID INT  NULL DEFAULT(0), 
                         FBOMNO NVARCHAR(100)  NULL, 
                         FAUXPROPID  INT NOT NULL DEFAULT(0), 
                         FAUXPROP  NVARCHAR(1000)  NOT NULL DEFAULT(' '), 
                         FAUXPROPIDR INT NOT NULL DEFAULT(0), 
                         FSTOCKLOCID INT NOT NULL DEFAULT(0), 
                         FSTOCKLOC NVARCHAR(100) NULL, 
                         FSTOCKLOCIDR INT NOT NULL DEFAULT(0), 
                         FMATERIALGROUP_FNUMBER  NVARCHAR(255)  NOT NULL DEFAULT(' '), 
                         FMATERIALGROUP  NVARCHAR(255)  NOT NULL DEFAULT(' '), 
                         FMATERIALTYPEID INT  NULL DEFAULT(0), 
                         FMATERIALTYPENAME  NVARCHAR(100)  NULL, 
                         FMATERIALID  INT  NULL DEFAULT(0), 
                         FMATERIALNUMBER  NVARCHAR(100)  NULL, 
                         FMATERIALNAME  NVARCHAR(255)  NULL, 
                         FMATERIALMODEL  NVARCHAR(510)  NULL,
                         FERPCLSID  NVARCHAR(100)  NULL,
                         FLOT INT  NULL DEFAULT(0),
                         FLOTNO  NVARCHAR(255) NOT NULL DEFAULT(' '),
                         FSTOCKID  INT  NULL DEFAULT(0), 
                         FSTOCKNUMBER NVARCHAR(100) NULL, 
                         FSTOCKNAME  NVARCHAR(100)  NULL, 
                         FSTOCKGROUP  NVARCHAR(255)  NOT NULL DEFAULT(' '), 
                         FSTOCKSTATUSID INT NULL DEFAULT(0), 
                         FSTOCKSTATUSNUMBER NVARCHAR(100) NULL, 
                         FSTOCKSTATUSNAME NVARCHAR(100) NULL,  
                         FMTONO  NVARCHAR(255)  NULL, 
                         FORDERBY  INT  NULL DEFAULT(0),
                         FSTOCKUNITID INT NULL DEFAULT(0),
                         FSTOCKUNITNAME NVARCHAR(100)  NULL,
                         FSTOCKQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FSTOCKQYLQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FSTOCKRYLQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FSTOCKAVQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FBASEUNITID INT NULL DEFAULT(0),
                         FBASEUNITNAME  NVARCHAR(100)  NULL,
                         FBASEQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FBASEQYLQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FBASERYLQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FBASEAVQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FSECUNITID INT NULL DEFAULT(0),
                         FSECUNITNAME  NVARCHAR(100)  NULL,
                         FSECQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FSTOCKPRICE DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FBASEPRICE DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FSECPRICE DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FAmount DECIMAL(23,10) NOT NULL DEFAULT(0),
                         FOWNERCUSTID  INT  NULL DEFAULT(0),
                         FOWNERSUPPLYID  INT  NULL DEFAULT(0),
                         FLOTSUPPLIERID  INT  NULL DEFAULT(0), 
                         FLOTSUPPLIERNUMBER  NVARCHAR(100)  NULL DEFAULT(' '), 
                         FLOTSUPPLIERNAME  NVARCHAR(100)  NULL DEFAULT(' ')); ", _tmpDataTbl);
            // The CREATE TABLE runs with the ambient transaction suppressed, so it executes
            // outside any transaction the caller may have open.
            using (KDTransactionScope tx = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(base.Context, sql);
                tx.Complete();
            }
        }
        #endregion
    }
}
