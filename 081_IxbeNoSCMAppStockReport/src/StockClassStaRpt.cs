/*
 * Builds a paginated inventory-status classification summary report, one page per stock
 * organization (or per organization and owner), on the Kingdee BOS report service. GetList reads
 * the filter, prepares the work tables and builds the page data source. For each page,
 * BuilderReportSqlAndTempTable takes the cached row at the current position, writes the filtered
 * stock data into a work table and then writes the grouped totals into the page table.
 * GetReportHeaders and GetSummaryColumnInfo use the same show flags to emit matching column
 * groups: opening, in-stock intervals, in-stock total, out-stock intervals, out-stock total and
 * closing. The work tables are dropped on close, or only emptied while _isBusy is set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using static Kingdee.BOS.Core.Enums.BOSEnums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.BD;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存状态分类汇总表
    /// </summary>
    public partial class StockClassStaRpt : SysReportBaseService
    {
        /// <summary>
        /// 区域ID
        /// </summary>
        private int _localeID = 0;

        /// <summary>
        /// 上下文
        /// </summary>

        /// <summary>
        /// 临时表1：库存张单库存数据
        /// </summary>

        /// <summary>
        /// 临时表2：所有库存数据的基础数据
        /// </summary>

        /// <summary>
        /// 临时表3：库存数据需要做二次统计的临时表
        /// </summary>

        /// <summary>
        /// 临时表4：库存状态分类汇总表临时表
        /// </summary>

        /// <summary>
        /// 分页数据源
        /// </summary>
        protected DataTable pageDt;

        /// <summary>
        /// 过滤条件字符
        /// </summary>
        private string _filterStr;

        /// <summary>
        /// 权限控制字符串
        /// </summary>
        private string _supperFilter;

        /// <summary>
        /// 库存组织过滤收集
        /// </summary>
        private string _stkOrgIdCollect = "";

        /// <summary>
        /// 开始日期
        /// </summary>
        private string _BeginDate;

        /// <summary>
        /// 结束日期
        /// </summary>
        private string _EndDate;

        /// <summary>
        /// 日期过滤条件
        /// </summary>
        private string _dateFilter;

        /// <summary>
        /// 物料过滤条件
        /// </summary>
        private string _materialFrom,_materialTo;

        /// <summary>
        /// 仓库过滤条件
        /// </summary>
        private string _stockFrom,_stockTo;

        /// <summary>
        /// 批号过滤条件
        /// </summary>
        private string _lotFrom,_lotTo;

        /// <summary>
        /// 单据类型
        /// </summary>
        private string _billSource ="";
        /// <summary>
        /// These start as empty strings rather than null, so they read as empty text until
        /// something assigns them.
        /// </summary>
        private string _billSourceRK="";
        private string _billSourceCK="";
        private string _preMaterialJoinSql="";
        private string _preStockJoinSql="";
        private string _preFilter="";

        /// <summary>
        /// 库存组织的特殊处理参数
        /// </summary>
        protected StockRptPager pagerParm = null;

        #region 一些基本参数选项值

        /// <summary>
        /// 是否隐藏无发生数据
        /// </summary>
        private bool isNoHappenNoShow = false;

        /// <summary>
        /// 是否显示基本数量
        /// </summary>
        private bool isShowFBaseQty =false;

        /// <summary>
        /// 是否显示库存数量
        /// </summary>
        private bool isShowFStockQty = false;

        /// <summary>
        /// 是否显示辅助数量
        /// </summary>
        private bool isShowFSecQty = false;

        /// <summary>
        /// 是否显示入库数量
        /// </summary>
        private bool isShowFInStock = false;

        /// <summary>
        /// 是否显示出库数量
        /// </summary>
        private bool isShowFOutStock = false;

        /// <summary>
        /// 是否显示期初库存
        /// </summary>
        private bool isShowFQcStock = false;

        /// <summary>
        /// 是否显示结初库存
        /// </summary>
        private bool isShowFJcStock = false;

        #endregion 一些基本参数选项值

        /// <summary>
        /// 默认插件
        /// </summary>
        private Dictionary<string, Type> _defaultPlugIns;

        #region 附加功能基本信息

        /// <summary>
        /// 辅助属性值集
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> auxPropValues = null;

        /// <summary>
        /// 辅助属性元数据
        /// </summary>
        protected FormMetadata flexMetadata = null;

        /// <summary>
        /// 后台服务对象
        /// </summary>
        protected IViewService iserver = null;

        /// <summary>
        /// 仓位属性值集
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> stockLocValues = null;

        /// <summary>
        /// 仓位自定义属性信息
        /// </summary>
        protected FormMetadata flexStockLocMetadata = null;
        #endregion

        /// <summary>
        /// 是否正在处理数据
        /// </summary>
        private bool _isBusy;

        /// <summary>
        /// Sets the report properties first and captures the locale, then calls
        /// SetDspInsteadColumns and RegisterRptBill, so both calls run against a fully configured
        /// report.
        /// </summary>
        public override void Initialize()
        {
            // 1.指定报表类型：分页
            base.ReportProperty.ReportType = ReportType.REPORT_PAGINATION;
            base.ReportProperty.IsGroupSummary = true; //显示合计行
            base.ReportProperty.SimpleAllCols = true;

            // A drill-down from a summary row opens the paginated STK_StockBillListRpt report.
            base.ReportProperty.DetailReportType = ReportType.REPORT_PAGINATION;
            base.ReportProperty.DetailReportId = "STK_StockBillListRpt";
            // Every header caption in GetReportHeaders is localized with this LCID; the material
            // group number caption reads the same value directly from the context.
            _localeID = base.Context.UserLocale.LCID;
            _ctx = base.Context;

            // The list starts empty, so no amount column here gets decimal-precision control from
            // the platform.
            base.ReportProperty.DecimalControlFieldList = new List<DecimalControlField>();

            SetDspInsteadColumns();
            RegisterRptBill("STK_StockClassStaRpt");
        }

        /// <summary>
        /// 获得待汇总的列表数据
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override DataTable GetList(IRptParams filter)
        {
            // The organization check below reads state that SetFilter leaves behind, so this call
            // has to come first.
            SetFilter(filter);
            #region 不符合条件的，直转下层
            // With no stock organization to report on, no work tables are created or filled, and
            // the platform gets no page source.
            if (string.IsNullOrWhiteSpace(_stkOrgIdCollect))  //未找到需要汇报的库存组织
            {
                return null;
            }
            #endregion
            // While this flag is set, DropTmpTbl only empties the work tables and does not destroy
            // them, so a drop request during the build cannot pull a table out from under it.
            _isBusy = true;
            CreateTempTable(); //创建临时表
            // Truncating right after creation removes rows a previous query left in reused tables.
            TruncateTmpTable();  //清空临时表

            GetOrgDate(filter.FilterParameter.CustomFilter);  //根据组织来拆分页

            // The page source must exist before the per-page row ranges are worked out on the next
            // call.
            GetPageDt(filter);  //确定分页数据源

            GetListRecord(); //获取每页记录的起始结束列表行数

            // Cleanup runs last, after the page ranges are known, and just before the page rows
            // are handed back.
            DeleteNoUseListData(filter);  //清理临时表数据

            return FillPageDt(filter); 
        }

        /// <summary>
        /// Called once per page that is shown; it fills tableName with the grouped totals for the
        /// page selected by filter.CurrentPosition.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            _isBusy = true;
            // With no cached pages there is nothing to build, so the busy flag is cleared at once
            // and the page table is left unchanged.
            if (base.CacheDataList.Count <= 0)
            {
                _isBusy = false;
                return;
            }

            // The page table is emptied first, so rows from the previously viewed page never mix
            // with this one.
            TruncateCurPageTable(); //清空当前页数据

            // CacheDataList is keyed by page index 0..n-1; GetReportTitles rebuilds it from pageDt
            // when it is empty.
            var cacheRow = base.CacheDataList[filter.CurrentPosition];

            // The pager key decides which rows count as this page. For example, FSTOCKORGID 100
            // with owner 200 limits the page to that organization and owner; without owner
            // splitting, the page covers all owners in organization 100.
            if (isSplitPageByOwner)
            {
                //按货主显示分页
                pagerParm = new StockRptPager(Convert.ToInt64(cacheRow["FSTOCKORGID"]), cacheRow["FOWNERTYPEID"].ToString(), Convert.ToInt64(cacheRow["FOWNERID"]));
            }
            else
            {
                //只按库存组织显示分页
                pagerParm = new StockRptPager(Convert.ToInt64(cacheRow["FSTOCKORGID"]));
            }

            // The same upper-cased grouping list feeds both the data insert and the summary step,
            // so both group on identical columns.
            var sumField = GetSumField(filter);  //统计字段数据权限收集
            GetInsertDataSql(sumField.ToUpper()); //筛选有效数据，写入临时表

            SetRptDate(sumField.ToUpper(), tableName, filter); //汇总数据写入当前页表
            // The flag is cleared only once the page table is complete.
            _isBusy = false;
        }

        /// <summary>
        /// Fixed dimension columns come first, followed by quantity column groups whose presence
        /// depends on the show flags set from the filter.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader reportHeader = new ReportHeader();
            // The 26 fixed columns take ColIndex 1 through 26, leaving colIndex at 27.
            int colIndex = 1;
            ListHeader listHeader;

            // Each caption is a localized resource string, and the AddChild key is the data column
            // the header binds to.
            listHeader = reportHeader.AddChild("FMATERIALID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("物料编码", "004021030000826", SubSystemType.SCM), _localeID));  //物料编码
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FMaterialName", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("物料名称", "004021030000829", SubSystemType.SCM), _localeID));  //物料名称
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FMaterialModel", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("规格型号", "004021030000832", SubSystemType.SCM), _localeID));  //型号
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FErpClsID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("物料属性", "004021030006001", SubSystemType.SCM), _localeID));  //物料属性
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FMATERIALGROUP", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("物料分组", "004021030006002", SubSystemType.SCM), _localeID));  //物料分组
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FCATEGORYID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("存货类别", "004021030006003", SubSystemType.SCM), _localeID));  //存货类别
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FSTOCKID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("仓库编码", "004021030006008", SubSystemType.SCM), _localeID));  //仓库ID
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FSTOCKNAME", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("仓库名称", "004021000018459", SubSystemType.SCM), _localeID));  //仓库名称
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FMaterialGroup_FNumber", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("物料分组编码", "004021000035996", SubSystemType.SCM), base.Context.UserLocale.LCID));  //物料分组编码
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FGROUPNAME", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("仓库分组", "004021000018460", SubSystemType.SCM), _localeID));  //仓库分组
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FSTOCKLOCID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("仓位", "004021030006010", SubSystemType.SCM), _localeID));  //仓位ID
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FLotNo", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("批号", "004021030000841", SubSystemType.SCM), _localeID));  //批次
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FPRODUCEDATE", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("生产日期", "004021030006006", SubSystemType.SCM), _localeID));  //生产日期
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FEXPIRYDATE", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("有效期至", "004021030006007", SubSystemType.SCM), _localeID));  //有效期至
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FAUXPROPID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("辅助属性", "004021030000835", SubSystemType.SCM), _localeID));  //辅助属性ID
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FBOMID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("BOM版本", "004021030006004", SubSystemType.SCM), _localeID));  //BOMID
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FMtoNo", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("计划跟踪号", "004021030006005", SubSystemType.SCM), _localeID));  //计划跟踪号
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FSTOCKSTATUSID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("库存状态", "004021030006012", SubSystemType.SCM), _localeID));  //库存状态ID
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FSTOCKORGID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("库存组织", "004021000011027", SubSystemType.SCM), _localeID));  //组织ID
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FOwnerTypeId", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("货主类型", "004021030004570", SubSystemType.SCM), _localeID));  //货主类型ID
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FOwnerId", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("货主", "004021030004573", SubSystemType.SCM), _localeID));  //货主ID
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FKEEPERTYPEID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("保管者类型", "004021030006014", SubSystemType.SCM), _localeID));  //保管者类型ID
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FKEEPERID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("保管者", "004021030006016", SubSystemType.SCM), _localeID));  //保管者ID
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FUNITID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("单位（库存）", "004021000018461", SubSystemType.SCM), _localeID));  //单位编号（库存单位）
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FBASEUNITID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("单位（基本）", "004021030006019", SubSystemType.SCM), _localeID));  //单位编号（基本单位）
            listHeader.ColIndex = colIndex++;

            listHeader = reportHeader.AddChild("FSECUNITID", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("单位（辅助）", "004021030006020", SubSystemType.SCM), _localeID));  //单位编号（辅助单位）
            listHeader.ColIndex = colIndex++;

            // The quantity groups are offset past the fixed block: 27 + 50 gives 77 as the base
            // index passed to every group.
            colIndex += 50;
            // curNo counts columns for the dynamic groups. With the 26 fixed children it starts at
            // 27, and each group call advances it through ref.
            var curNo = reportHeader.GetChildCount() + 1;
            #region 表头列标题设置

            #region 期初库存表头
            // Each group needs its own show flag and at least one quantity kind (base, stock or
            // secondary); without a quantity kind, no group is emitted.
            if (isShowFQcStock)
            {
                if (isShowFBaseQty ||
                    isShowFStockQty ||
                    isShowFSecQty)
                {
                    AddSumColChilds(ref reportHeader, ref curNo, filter, "qc", colIndex);
                }
            }
            #endregion 期初库存表头

            #region 入库动态项表头

            // The in-stock interval columns need only a quantity kind. They do not depend on
            // isShowFInStock, which controls only the in-stock total.
            if (isShowFBaseQty ||
                isShowFStockQty ||
                isShowFSecQty)
            {
                // The order of _intervalInfoListRK sets the column order, and curNo carries the
                // running position across intervals.
                foreach (var info in _intervalInfoListRK)
                {
                    AddColChilds(ref reportHeader, info, ref curNo, filter, colIndex);
                }
            }

            #endregion 入库动态项表头

            #region 入库汇总表头

            if (isShowFInStock)
            {
                if (isShowFBaseQty ||
                    isShowFStockQty ||
                    isShowFSecQty)
                {
                    AddSumColChilds(ref reportHeader, ref curNo, filter, "rk", colIndex);
                }
            }

            #endregion 入库汇总表头

            #region 出库动态项表头

            // The out-stock interval columns follow the same rule as the in-stock intervals, using
            // _intervalInfoListCK.
            if (isShowFBaseQty ||
                isShowFStockQty ||
                isShowFSecQty)
            {
                foreach (var info in _intervalInfoListCK)
                {
                    AddColChilds(ref reportHeader, info, ref curNo, filter, colIndex);
                }
            }

            #endregion 出库动态项表头

            #region 出库汇总表头

            if (isShowFOutStock)
            {
                if (isShowFBaseQty ||
                    isShowFStockQty ||
                    isShowFSecQty)
                {
                    AddSumColChilds(ref reportHeader, ref curNo, filter, "ck", colIndex);
                }
            }

            #endregion 出库汇总表头

            #region 结初库存表头

            // The closing group comes last, so the columns read opening, in-stock, out-stock,
            // closing.
            if (isShowFJcStock)
            {
                if (isShowFBaseQty ||
                    isShowFStockQty ||
                    isShowFSecQty)
                {
                    AddSumColChilds(ref reportHeader, ref curNo, filter, "jc", colIndex);
                }
            }

            #endregion 结初库存表头

            #endregion 表头列标题设置
            // The order here must match GetSummaryColumnInfo, which emits total fields for the
            // same groups under the same conditions.
            return reportHeader;
        }

        /// <summary>
        /// Builds the title bar from the current page row when one exists, and otherwise from the
        /// organization IDs in the filter. The date and range titles are always added.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitles = new ReportTitles();
            DynamicObject customInfo = filter.FilterParameter.CustomFilter;

            #region 查询第一条没有显示的分页数据
            // If the page cache is empty but pageDt has rows, the cache is refilled with row i
            // under key i, so the CurrentPosition lookup below can find its row.
            if (this.CacheDataList == null || this.CacheDataList.Count == 0)
            {
                if (this.pageDt != null && this.pageDt.Rows.Count > 0)
                {
                    this.CacheDataList = new Dictionary<int, DataRow>();
                    for (int i = 0; i < this.pageDt.Rows.Count; i++)
                    {
                        this.CacheDataList[i] = this.pageDt.Rows[i];
                    }
                }
            }
            #endregion

            DataRow row = null;
            if (this.CacheDataList != null && this.CacheDataList.Count > 0)
            {
                // CurrentPosition is used as the dictionary key, matching the 0-based keys filled
                // above.
                row = this.CacheDataList[filter.CurrentPosition];
            }
            if (row != null)
            {
                // The owner titles are blank unless pages are split by owner.
                string valOwnerType= isSplitPageByOwner?ReturnOwnerType(Convert.ToString(row["FOWNERTYPEID"])):"";
                string valOwner=isSplitPageByOwner?row["FOWNERNAME"].ToString():"";
                // With organization splitting, the title shows "number(name)", and the
                // organization ID is also passed as its own title.
                if (isSplitPageByOrg)
                {
                    reportTitles.AddTitle("FStockOrg", string.Format("{0}({1})", row["FSTOCKORGNUMBER"].ToString(), row["FSTOCKORGNAME"].ToString()));
                    reportTitles.AddTitle("FSTOCKORGID", row["FSTOCKORGID"].ToString());
                }
                else
                {
                    reportTitles.AddTitle("FStockOrg", "");
                }
                reportTitles.AddTitle("FOwnerType", valOwnerType);
                reportTitles.AddTitle("FOwner", valOwner);
            }
            else
            {
                // When no page row exists, the first organization in the filter list supplies the
                // title.
                if (this.GetDataByKey(customInfo, "StockOrgId").Length > 0)
                {
                    // Each comma-separated entry is trimmed and parsed, and anything non-numeric
                    // becomes 0, so the IN list holds only numbers. Example: "1, 2,x" becomes
                    // "1,2,0".
                    string orgIds = string.Join(",", customInfo["StockOrgId"].ToString().Split(',')
                        .Select(id => { long value; return long.TryParse(id.Trim(), out value) ? value.ToString() : "0"; }));
                    List<SelectorItemInfo> selectors = new List<SelectorItemInfo>();
                    selectors.Add(new SelectorItemInfo("FORGID"));
                    selectors.Add(new SelectorItemInfo("FNUMBER"));
                    selectors.Add(new SelectorItemInfo("FNAME"));
                    string filterString = string.Format(" FORGID IN ({0}) ", orgIds);
                    QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter
                    {
                        FormId = "ORG_Organizations",
                        SelectItems = selectors,
                        FilterClauseWihtKey = filterString
                    };
                    IQueryService queryService = Kingdee.BOS.Contracts.ServiceFactory.GetService<IQueryService>(this.Context);
                    DynamicObjectCollection orgs = queryService.GetDynamicObjectCollection(this.Context, queryBuilderParemeter, null);
                    // Only the first returned organization is used, because the loop breaks after
                    // one title.
                    foreach (var org in orgs)
                    {
                        reportTitles.AddTitle("FStockOrg", string.Format("{0}({1})", org["FNUMBER"].ToString(), Convert.ToString(org["FNAME"])));
                        break;
                    }
                }
            }
            // The dates are shown with the current culture's short date format.
            reportTitles.AddTitle("FBeginDate", Convert.ToDateTime(GetDataByKey(customInfo, "BeginDate")).ToShortDateString(), SqlStorageType.SqlSmalldatetime);  //期间起
            reportTitles.AddTitle("FEndDate", Convert.ToDateTime(GetDataByKey(customInfo, "EndDate")).ToShortDateString(), SqlStorageType.SqlSmalldatetime);  //期间止
            reportTitles.AddTitle("FMaterialScope", GetTitleScrope((DynamicObject)customInfo["BeginMaterialId"], (DynamicObject)customInfo["EndMaterialId"]));  //物料范围
            reportTitles.AddTitle("FStockScope", GetTitleScrope((DynamicObject)customInfo["BeginStockId"], (DynamicObject)customInfo["EndStockId"]));  //仓库范围
            // The lot range uses the number-based range helper, while material and stock use
            // GetTitleScrope.
            reportTitles.AddTitle("FLotScope", GetTitleNumScrope((DynamicObject)customInfo["BeginLotNo"], (DynamicObject)customInfo["EndLotNo"]));  //批号范围

            return reportTitles;
        }

        #region 插件基本方法重写

        /// <summary>
        /// Takes the platform's page rows and adds display text for the auxiliary property and the
        /// stock location of each row.
        /// </summary>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            DataTable reportData = base.GetReportData(tablename, filter);
                for (int i = 0; i < reportData.Rows.Count; i++)
                {
                    // 辅助属性
                    if (reportData.Columns.Contains("FAUXPROPID") && reportData.Rows[i]["FAUXPROPID"] != DBNull.Value && Convert.ToInt64(reportData.Rows[i]["FAUXPROPID"]) > 0)
                    {
                        // The value dictionaries are passed by ref, so the helper can replace or
                        // fill them, and what it stores stays on the instance for later rows and
                        // pages.
                        reportData.Rows[i]["FAUXPROP"] = RptCommon.GetAuxPropExtValues(this.Context,this.flexMetadata,this.iserver,ref this.auxPropValues,ref this.auxPropDatas,Convert.ToInt64(reportData.Rows[i]["FAUXPROPID"]));
                    }

                    // 仓位
                    if (reportData.Columns.Contains("FSTOCKLOCID") && reportData.Rows[i]["FSTOCKLOCID"] != DBNull.Value && Convert.ToInt64(reportData.Rows[i]["FSTOCKLOCID"]) > 0)
                    {
                        reportData.Rows[i]["FSTOCKLOC"] = RptCommon.GetStockLocExtValues(this.Context, this.flexStockLocMetadata, this.iserver, ref this.stockLocValues, ref this.stockLocDatas, Convert.ToInt64(reportData.Rows[i]["FSTOCKLOCID"]));
                    }

                }
            return reportData;
        }
        /// <summary>
        /// 汇总字段配置
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Emits SUM fields in the same group order and under the same flags as
            // GetReportHeaders. Example: with the stock and base flags on, opening shown and two
            // in-stock intervals, the result starts FStockQty_qc, FBaseQty_qc, then stock and base
            // keys for each interval, giving four more.
            List<SummaryField> result = new List<SummaryField>();

            #region 期初库存
            if (isShowFQcStock)
            {
                if (isShowFBaseQty ||
                    isShowFStockQty ||
                    isShowFSecQty)
                {
                    // Within each group the order is stock, base, then secondary quantity, and the
                    // secondary columns use the FAuxQty prefix.
                    if (isShowFStockQty)
                    {
                        result.Add(new Kingdee.BOS.Core.Report.SummaryField("FStockQty_qc", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                    }

                    if (isShowFBaseQty)
                    {
                        result.Add(new Kingdee.BOS.Core.Report.SummaryField("FBaseQty_qc", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                    }

                    if (isShowFSecQty)
                    {
                        result.Add(new Kingdee.BOS.Core.Report.SummaryField("FAuxQty_qc", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                    }
                }
            }
            #endregion

            #region 入库动态项
            if (isShowFBaseQty ||
                    isShowFStockQty ||
                    isShowFSecQty)
            {
                // Each interval contributes its own keys, so the number of fields grows with the
                // interval count times the enabled quantity kinds.
                foreach (var info in _intervalInfoListRK)
                {
                    if (isShowFStockQty)
                    {
                        result.Add(new Kingdee.BOS.Core.Report.SummaryField(info.StockKey, Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                    }

                    if (isShowFBaseQty)
                    {
                        result.Add(new Kingdee.BOS.Core.Report.SummaryField(info.BaseKey, Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                    }

                    if (isShowFSecQty)
                    {
                        result.Add(new Kingdee.BOS.Core.Report.SummaryField(info.AuxKey, Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                    }
                }
            }
            #endregion

            #region 入库汇总
            if (isShowFInStock)
            {
                if (isShowFBaseQty ||
                    isShowFStockQty ||
                    isShowFSecQty)
                {
                    if (isShowFStockQty)
                    {
                        result.Add(new Kingdee.BOS.Core.Report.SummaryField("FStockQty_rk", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                    }

                    if (isShowFBaseQty)
                    {
                        result.Add(new Kingdee.BOS.Core.Report.SummaryField("FBaseQty_rk", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                    }

                    if (isShowFSecQty)
                    {
                        result.Add(new Kingdee.BOS.Core.Report.SummaryField("FAuxQty_rk", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                    }
                }
            }
            #endregion

            #region 出库动态项
            if (isShowFBaseQty ||
                    isShowFStockQty ||
                    isShowFSecQty)
            {
                foreach (var info in _intervalInfoListCK)
                {
                    if (isShowFStockQty)
                    {
                        result.Add(new SummaryField(info.StockKey, Enu_SummaryType.SUM));
                    }

                    if (isShowFBaseQty)
                    {
                        result.Add(new SummaryField(info.BaseKey, Enu_SummaryType.SUM));
                    }

                    if (isShowFSecQty)
                    {
                        result.Add(new SummaryField(info.AuxKey, Enu_SummaryType.SUM));
                    }
                }
            }
            #endregion

            #region 出库汇总
            if (isShowFOutStock)
            {
                if (isShowFBaseQty ||
                    isShowFStockQty ||
                    isShowFSecQty)
                {
                    if (isShowFStockQty)
                    {
                        result.Add(new SummaryField("FStockQty_ck", Enu_SummaryType.SUM));
                    }

                    if (isShowFBaseQty)
                    {
                        result.Add(new SummaryField("FBaseQty_ck", Enu_SummaryType.SUM));
                    }

                    if (isShowFSecQty)
                    {
                        result.Add(new SummaryField("FAuxQty_ck", Enu_SummaryType.SUM));
                    }
                }
            }
            #endregion

            #region 结初库存
            // The closing totals use the _jc suffix, matching the closing header group.
            if (isShowFJcStock)
            {
                if (isShowFBaseQty ||
                isShowFStockQty ||
                isShowFSecQty)
                {
                    if (isShowFStockQty)
                    {
                        result.Add(new Kingdee.BOS.Core.Report.SummaryField("FStockQty_jc", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                    }

                    if (isShowFBaseQty)
                    {
                        result.Add(new Kingdee.BOS.Core.Report.SummaryField("FBaseQty_jc", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                    }

                    if (isShowFSecQty)
                    {
                        result.Add(new Kingdee.BOS.Core.Report.SummaryField("FAuxQty_jc", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                    }
                }
            }
            #endregion

            return result;
        }

        /// <summary>
        /// 报表关闭
        /// </summary>
        public override void CloseReport()
        {
            // The work tables are released before the base close runs.
            DropTmpTbl();
            base.CloseReport();
        }

        /// <summary>
        /// 删除本功能占用的临时表
        /// </summary>
        /// <param name="onlyCurPageTable">只删除当前页的临时表</param>
        protected void DropTmpTbl(bool onlyCurPageTable=false)
        {
            var delTbList = new List<string>();  //等待删除的临时表集
            // Each name is blanked once collected, so a second call finds nothing left to act on
            // for that table.
            if (!onlyCurPageTable && !string.IsNullOrWhiteSpace(_tmpStockBillTb))
            {
                delTbList.Add(_tmpStockBillTb);
                _tmpStockBillTb = "";
            }
            if (!onlyCurPageTable && !string.IsNullOrWhiteSpace(_tmpListDataTb))
            {
                delTbList.Add(_tmpListDataTb);
                _tmpListDataTb = "";
            }
            // The page-level tables are handled regardless of onlyCurPageTable.
            if (!string.IsNullOrWhiteSpace(_tmpRptDataTb))
            {
                delTbList.Add(_tmpRptDataTb);
                _tmpRptDataTb = "";
            }
            if (!string.IsNullOrWhiteSpace(_tmpRptClassDataTb))
            {
                delTbList.Add(_tmpRptClassDataTb);
                _tmpRptClassDataTb = "";
            }
            if (delTbList.Count > 0)
            {
                // While a build is running, the tables are only emptied, so the build can keep
                // using them.
                if (_isBusy)
                {
                    RptCommon.ClearTableData(base.Context, delTbList.ToArray());  //仅清空数据，不销毁表
                }
                else
                {
                    // DropTable receives a set, so a table named twice is dropped once.
                    var ttService = ServiceHelper.GetService<ITemporaryTableService>();
                    ttService.DropTable(base.Context, new HashSet<string>(delTbList));
                }
            }

        }

        /// <summary>
        /// 释放临时表
        /// </summary>
        public override void DropTempTable()
        {
            // The base tables are released first, then this report's own work tables.
            base.DropTempTable();
            DropTmpTbl();
        }
        #endregion 插件基本方法重写

        /// <summary> 显示列 → 报表数据表上的汇总字段 </summary>
        private static readonly Dictionary<string, string> SumFieldMap = new Dictionary<string, string>
        {
            { "FSTOCKORGID", "FSTOCKORGID,FStockOrgNumber,FStockOrgName," }, { "FSTOCKORGNAME", "FSTOCKORGID,FStockOrgNumber,FStockOrgName," },
            { "FMATERIALID", "FMATERIALID,FMaterialNumber," }, { "FMATERIALNUMBER", "FMATERIALID,FMaterialNumber," }, { "FMATERIALNAME", "FMaterialName," },
            { "FMATERIALMODEL", "FMaterialModel," }, { "FERPCLSID", "FErpClsID," }, { "FMATERIALGROUP", "FMaterialGroup,FMaterialGroupName," },
            { "FMATERIALTYPEID", "FCATEGORYID,FMaterialTypeName," }, { "FMATERIALTYPENAME", "FCATEGORYID,FMaterialTypeName," },
            { "FLOTNO", "FLotID,FLotNo," }, { "FPRODUCEDATE", "FPRODUCEDATE," }, { "FEXPIRYDATE", "FEXPIRYDATE," },
            { "FAUXPROPID", "FAuxPropId,FAUXPROP," }, { "FSTOCKID", "FSTOCKID,FStockNumber," }, { "FSTOCKNAME", "FStockName," },
            { "FSTOCKLOCID", "FStockLocId,FSTOCKLOC," }, { "FGROUPID", "FGROUPId,FGROUPNAME," }, { "FGROUPNAME", "FGROUPId,FGROUPNAME," },
            { "FSTOCKSTATUSID", "FSTOCKSTATUSID,FSTOCKSTATUSNAME," }, { "FSTOCKSTATUSNAME", "FSTOCKSTATUSID,FSTOCKSTATUSNAME," },
            { "FMTONO", "FMTONO," }, { "FBOMNUMBER", "FBOMNumber," }, { "FBOMID", "FBOMNumber," },
            { "FOWNERTYPEID", "FOWNERTYPEID,FOWNERTYPENAME," }, { "FOWNERID", "FOWNERID,FOwnerNumber,FOwnerName," }, { "FOWNERNAME", "FOWNERID,FOwnerNumber,FOwnerName," },
            { "FKEEPERTYPEID", "FKEEPERTYPEID,FKEEPERTYPENAME," }, { "FKEEPERID", "FKEEPERID,FKEEPERNAME," }, { "FKEEPERNAME", "FKEEPERID,FKEEPERNAME," },
            { "FBASEUNITID", "FBASEUNITID,FBaseUnitName," }, { "FUNITID", "FUnitID,FUnitName," }, { "FSECUNITID", "FSECUNITID,FSecUnitName," },
        };

        /// <summary>
        /// 汇总（分组）字段：显示列对应的报表数据表字段，各以逗号结尾
        /// </summary>
        private string GetSumField(IRptParams filter)
        {
            // SumFieldMap turns each displayed column into the data-table fields it groups on,
            // each ending in a comma. Several display columns share one entry: for example,
            // FSTOCKORGID and FSTOCKORGNAME both map to
            // "FSTOCKORGID,FStockOrgNumber,FStockOrgName,", so showing either brings in all three.
            return RptCommon.GetSumField(filter, SumFieldMap);
        }
    }
}
