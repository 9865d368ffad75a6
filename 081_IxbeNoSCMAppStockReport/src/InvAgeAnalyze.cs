/*
 * Builds an inventory aging report on the Kingdee BOS report framework. GetList reads the filter
 * and works out the earliest date to analyze, either from the last age interval or from the query
 * range. It then creates a set of temp tables with generated names and fills inventory, stock bill
 * and opening-price data in a fixed order before FillRptData and FillPageDt produce the rows.
 * GetReportTitles and GetReportHeaders build the page titles and the column layout. The
 * per-interval column groups depend on _intervalInfoList and the display flags held on the
 * instance, and the detail columns are added only once CacheDataList has rows. GetReportData adds
 * aux property and stock location text to each fetched row.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.App.Utils;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库龄分析表
    /// </summary>
    public partial class InvAgeAnalyze : SysReportBaseService
    {
        /// <summary>
        /// Each instance gets its temp table names from RandomHelper when it is constructed, rather
        /// than using fixed names.
        /// </summary>
        private string _tmpInvTable = RandomHelper.RandomTabelName();

        private string _tmpStockBillTb = RandomHelper.RandomTabelName();

        // 仓库移库内容 生产日期大于分析日期时使用 
        private string _tmpConvertStockBillTb = RandomHelper.RandomTabelName();

        // 库龄分析报表临时表 保存各个库龄数据 
        private string _tmpRptTable = RandomHelper.RandomTabelName();

        // 期初价表 

        private string _tmpQcpTable = RandomHelper.RandomTabelName();

        // 期末价表 

        private string _tmpNewpTable = RandomHelper.RandomTabelName();

        /// <summary>
        /// Locale id of the current user, captured in Initialize and used for most captions in
        /// GetReportHeaders; it stays 0 if headers are built before Initialize runs.
        /// </summary>
        private int _localeID;

        /// <summary>
        /// 操作上下文
        /// </summary>
        private Context _ctx;

        private Dictionary<long, DateTime> StkCloseDate { get; set; }

        /// <summary>
        /// 获取各组织启用日期
        /// </summary>
        private Dictionary<long, DateTime> StkOrgStartDate
        {
            get
            {
                // A new dictionary is built from dctStockParam on every read. Entries with null
                // values are skipped, keys go through Convert.ToInt64 and values through
                // DateTime.Parse, so a non-numeric key or an unreadable date throws. Two keys that
                // convert to the same number, such as "1" and "01", make Add throw.
                m_StkOrgStartDate = new Dictionary<long, DateTime>();
                foreach (var flex_T_Item in dctStockParam)
                {
                    if (flex_T_Item.Value != null)
                    {
                        m_StkOrgStartDate.Add(Convert.ToInt64(flex_T_Item.Key), DateTime.Parse(flex_T_Item.Value.ToString()));
                    }
                }
                return m_StkOrgStartDate;
            }
        }

        // 库存组织list

        private string _stkOrgIdCollect;

        private int _priceSource; //价格来源

        private int _qcZeroPriceType; // 期初价格0取值 1:当最近价格是零时，会取下一个价格来源，2:将最近价格是零时保持，最终取0值
        private string _materialFrom;

        private string _materialTo;

        private string _stockFrom;

        private string _stockTo;

        private string _lotFrom;

        private string _lotTo;

        private string _dateFilter;

        /// <summary>
        /// Label for ages beyond the query range; GetMinDate sets it from _queryRange and
        /// _rangeUnit.
        /// </summary>
        private string _outRange;

        private string _preMaterialJoinSql;
        private string _preStockJoinSql;
        private string _preFilter;

        private bool _isShowFBaseQty;
        private bool _isShowFStockQty;
        private bool _isShowFSecQty;
        private bool _isShowAmout;

        protected Dictionary<string, KeyValuePair<string, string>> auxPropValues;
        protected FormMetadata flexMetadata;
        protected IViewService iserver;
        protected Dictionary<string, KeyValuePair<string, string>> stockLocValues;
        protected FormMetadata flexStockLocMetadata;

        private DateTime queryDate;

        /// <summary>
        /// When true, GetList measures ages from queryDate instead of the server's current time, in
        /// both the interval branch and the GetMinDate branch.
        /// </summary>
        private bool historyStockQuery = false;

        // 是否分区间显示

        private bool _showRange;

        // 查询区间范围

        private int _queryRange;

        // 分隔单位 Y M D

        private string _rangeUnit;

        private string _supperFilter = "";

        private string _filterStr;

        // 基础资料隔离

        private string _sBaseDataIsolationSql;

        // 是否显示禁用料

        private bool _showForbitMat = false;

        // 是否通过安装HS运行

        protected bool IsHsStockFields = false;

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // Sets the list-report properties and captures the locale and context that later calls
            // in this class read.
            ReportProperty.ReportType = ReportType.REPORT_LIST;
            ReportProperty.IsGroupSummary = true;
            ReportProperty.SimpleAllCols = true;
            _localeID = this.Context.UserLocale.LCID;
            this._ctx = this.Context;
            // Amount columns in GetReportHeaders need both this flag and _isShowAmout.
            _isViewAmout = true;
            SetDecimalControlField();
            // Each pair maps a stored id column to the column shown in its place; for example,
            // FMATERIALID is displayed through FMaterialNumber. FAUXPROP and FSTOCKLOC are the
            // text columns that GetReportData fills row by row.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERID", "FKEEPERNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBOMID", "FBOMNumber");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMaterialNumber");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERTYPEID", "FOWNERTYPENAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERID", "FOWNERNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKSTATUSID", "FSTOCKSTATUSNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALTYPEID", "FMaterialTypeName");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FAUXPROPID", "FAUXPROP");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKLOCID", "FSTOCKLOC");
        }

        /// <summary>
        /// Builds the page titles: the stock organization (plus owner type and owner when pages are
        /// split by owner), then the material, stock and lot ranges and the price source.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            var dyFilter = filter.FilterParameter.CustomFilter;
            var reportTitle = new ReportTitles();
            // With no cached rows, the organization title comes from the filter's StockOrgId list.
            // Otherwise it comes from the cached row for the current page, which also carries the
            // owner data.
            if (CacheDataList == null || CacheDataList.Count == 0)
            {
                string stockOrgIds = dyFilter["StockOrgId"].ToString();
                if (string.IsNullOrEmpty(stockOrgIds))
                {
                    reportTitle.AddTitle("FStockOrg", "");
                }
                else
                {
                    var listSelectors = new List<SelectorItemInfo>();
                    listSelectors.Add(new SelectorItemInfo("FORGID"));
                    listSelectors.Add(new SelectorItemInfo("FNUMBER"));
                    listSelectors.Add(new SelectorItemInfo("FNAME"));
                    long orgId;
                    // Keeps only the trimmed entries that parse as long, so "101, x ,102" becomes
                    // "101,102" and only digits reach the IN clause built next.
                    string safeOrgIds = string.Join(",", stockOrgIds.Split(',').Select(s => s.Trim()).Where(s => long.TryParse(s, out orgId)));
                    string filterStr = string.Format(" FORGID IN ({0}) ", safeOrgIds);
                    QueryBuilderParemeter qPatam = new QueryBuilderParemeter
                    {
                        FormId = "ORG_Organizations",
                        SelectItems = listSelectors,
                        FilterClauseWihtKey = filterStr
                    };
                    IQueryService service = Kingdee.BOS.Contracts.ServiceFactory.GetService<IQueryService>(Context);
                    DynamicObjectCollection result = service.GetDynamicObjectCollection(Context, qPatam);
                    // Only the first returned organization gives a title because of the break;
                    // when the query returns nothing, no FStockOrg title is added.
                    foreach (var item in result)
                    {
                        reportTitle.AddTitle("FStockOrg", String.Format("{0}({1})", item["FNUMBER"].ToString(), Convert.ToString(item["FNAME"])));
                        break;//目前提示，只展示一个组织
                    }
                }

            }
            else
            {
                // CurrentPosition indexes CacheDataList directly, so it has to fall within the
                // cached rows.
                var dr = this.CacheDataList[filter.CurrentPosition];
                reportTitle.AddTitle("FStockOrg", String.Format("{0}({1})", dr["FStockOrgNumber"].ToString(), dr["FStockOrgName"].ToString()));
                // Owner type and owner titles appear only when pages are split by owner;
                // ReturnOwnerType turns the stored type id into display text.
                if (isSplitPageByOwner)
                {
                    reportTitle.AddTitle("FOwnerType", ReturnOwnerType(Convert.ToString(dr["FOWNERTYPEID"])));
                    reportTitle.AddTitle("FOwner", String.Format("{0}({1})", Convert.ToString(dr["FOwnerNumber"]), Convert.ToString(dr["FOwnerName"])));
                }
                reportTitle.AddTitle("FSTOCKORGID", dr["FSTOCKORGID"].ToString());
            }
            // The range and price-source titles below are added in both branches, from the From/To
            // filter objects.
            reportTitle.AddTitle("FMaterialRange", GetTitleScrope((DynamicObject)dyFilter["MaterialFrom"], (DynamicObject)dyFilter["MaterialTo"]));
            reportTitle.AddTitle("FStockRange", GetTitleScrope((DynamicObject)dyFilter["StockFrom"], (DynamicObject)dyFilter["StockTo"]));
            // 生成批号抬头 
            reportTitle.AddTitle("FLotRange", GetTitleNumScrope((DynamicObject)dyFilter["LotFrom"], (DynamicObject)dyFilter["LotTo"]));
            reportTitle.AddTitle("FPriceSource", GetPriceSource(Convert.ToInt32(dyFilter["PriceSource"])));
            return reportTitle;
        }

        /// <summary>
        /// Builds the column layout in ColIndex order: base material columns, then detail columns,
        /// unit and quantity, optional prices, optional age days and then one group per age
        /// interval.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            var reportHeader = new ReportHeader();
            ListHeader listHeader;
            // Trace: the seven base columns take indexes 1 to 7, leaving colindex at 8.
            int colindex = 1;
            listHeader = reportHeader.AddChild("FMATERIALID", new LocaleValue(ResManager.LoadKDString("物料编码", "004021030000826", SubSystemType.SCM), _localeID));
            listHeader.ColIndex = colindex++;
            listHeader = reportHeader.AddChild("FMaterialName", new LocaleValue(ResManager.LoadKDString("物料名称", "004021030000829", SubSystemType.SCM), _localeID));
            listHeader.ColIndex = colindex++;
            listHeader = reportHeader.AddChild("FMaterialModel", new LocaleValue(ResManager.LoadKDString("规格型号", "004021030000832", SubSystemType.SCM), _localeID));
            listHeader.ColIndex = colindex++;
            listHeader = reportHeader.AddChild("FMATERIALTYPEID", new LocaleValue(ResManager.LoadKDString("存货类别", "004021030006003", SubSystemType.SCM), base.Context.UserLocale.LCID));
            listHeader.ColIndex = colindex++;
            listHeader = reportHeader.AddChild("FLotNo", new LocaleValue(ResManager.LoadKDString("批号", "004021030000841", SubSystemType.SCM), _localeID));
            listHeader.ColIndex = colindex++;
            listHeader = reportHeader.AddChild("FOwnerTypeId", new LocaleValue(ResManager.LoadKDString("货主类型", "004021030004570", SubSystemType.SCM), _localeID));
            listHeader.ColIndex = colindex++;
            listHeader = reportHeader.AddChild("FOwnerId", new LocaleValue(ResManager.LoadKDString("货主", "004021030004573", SubSystemType.SCM), _localeID));
            listHeader.ColIndex = colindex++;
            // Detail columns exist only once CacheDataList holds rows. With them, the seventeen
            // columns take indexes 8 to 24 and colindex ends at 25.
            if (base.CacheDataList.Count > 0)
            {
                listHeader = reportHeader.AddChild("FErpClsID", new LocaleValue(ResManager.LoadKDString("物料属性", "004021030006001", SubSystemType.SCM), _localeID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FMaterialGroup_FNumber", new LocaleValue(ResManager.LoadKDString("物料分组编码", "004021000035996", SubSystemType.SCM), base.Context.UserLocale.LCID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FMATERIALGROUPNAME", new LocaleValue(ResManager.LoadKDString("物料分组", "004021030006002", SubSystemType.SCM), _localeID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FSTOCKID", new LocaleValue(ResManager.LoadKDString("仓库", "004021030006009", SubSystemType.SCM), _localeID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FSTOCKLOCID", new LocaleValue(ResManager.LoadKDString("仓位", "004021030006010", SubSystemType.SCM), base.Context.UserLocale.LCID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FBOMID", new LocaleValue(ResManager.LoadKDString("BOM版本", "004021030006004", SubSystemType.SCM), _localeID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FSTOCKSTATUSID", new LocaleValue(ResManager.LoadKDString("库存状态", "004021030006012", SubSystemType.SCM), _localeID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FPRODUCEDATE", new LocaleValue(ResManager.LoadKDString("生产日期", "004021030006006", SubSystemType.SCM), _localeID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FEXPIRYDATE", new LocaleValue(ResManager.LoadKDString("有效期至", "004021030006007", SubSystemType.SCM), _localeID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FKEEPERTYPEID", new LocaleValue(ResManager.LoadKDString("保管者类型", "004021030006014", SubSystemType.SCM), _localeID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FKEEPERID", new LocaleValue(ResManager.LoadKDString("保管者", "004021030006016", SubSystemType.SCM), _localeID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FAUXPROPID", new LocaleValue(ResManager.LoadKDString("辅助属性", "004021030000835", SubSystemType.SCM), base.Context.UserLocale.LCID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FMtoNo", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "004021030006005", SubSystemType.SCM), base.Context.UserLocale.LCID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FBaseUnitName", new LocaleValue(ResManager.LoadKDString("基本单位", "004021030000853", SubSystemType.SCM), _localeID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FSecUnitName", new LocaleValue(ResManager.LoadKDString("辅助单位", "004021030000859", SubSystemType.SCM), _localeID));
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FBaseQty", new LocaleValue(ResManager.LoadKDString("数量(基本)", "004021030000865", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, true);
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FSecQty", new LocaleValue(ResManager.LoadKDString("数量(辅助)", "004021030000877", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, true);
                listHeader.ColIndex = colindex++;
            }
            // This jump leaves a gap of 40 in the numbering. With cached rows FUnitName gets 65
            // and FQTY gets 66; without them they get 48 and 49.
            colindex += 40;
            listHeader = reportHeader.AddChild("FUnitName", new LocaleValue(ResManager.LoadKDString("库存单位", "004021030000856", SubSystemType.SCM), _localeID));
            listHeader.ColIndex = colindex++;
            listHeader = reportHeader.AddChild("FQTY", new LocaleValue(ResManager.LoadKDString("数量(库存)", "004021030000871", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, true);
            listHeader.ColIndex = colindex++;
            // 显示金额 
            if (_isShowAmout && _isViewAmout)
            {
                // Amount columns need both _isShowAmout and _isViewAmout, and they start 40
                // positions after the last used index.
                colindex += 40;
                listHeader = reportHeader.AddChild("FBasePrice", new LocaleValue(ResManager.LoadKDString("参考价(基本)", "004021030009042", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, _isViewAmout);
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FPrice", new LocaleValue(ResManager.LoadKDString("参考价(库存)", "004021030009049", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, _isViewAmout);
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FSecPrice", new LocaleValue(ResManager.LoadKDString("参考价(辅助)", "004021030009047", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, _isViewAmout);
                listHeader.ColIndex = colindex++;
                listHeader = reportHeader.AddChild("FAmount", new LocaleValue(ResManager.LoadKDString("参考金额", "004021030009048", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, _isViewAmout);
                listHeader.ColIndex = colindex++;
            }
            // 固定区间 显示账龄天数 
            if (!_showRange)
            {
                // When _showRange is false, a single FAGEDAYS column is added. The per-interval
                // groups below do not depend on _showRange.
                colindex += 40;
                listHeader = reportHeader.AddChild("FAGEDAYS", new LocaleValue(ResManager.LoadKDString("账龄天数", "004021000014249", SubSystemType.SCM), _localeID));
                listHeader.ColIndex = colindex++;
            }
            
            // The interval groups start another 40 positions on.
            colindex += 40;
            // 根据 显示金额 来显示相应的列 
            if (_isShowAmout&& _isViewAmout || (_isShowFBaseQty ||
                                 _isShowFStockQty ||
                                 _isShowFSecQty))
            {
                int listHeaderColCount = reportHeader.GetChildCount();
                // Because && binds tighter than ||, these groups appear when amounts are fully
                // enabled or when any one quantity flag is set. Each entry of _intervalInfoList
                // becomes one parent header captioned with IntervalTxt, holding only the
                // sub-columns whose flags are set. For example, with only _isShowFBaseQty on, each
                // group has a single base-quantity child.
                foreach (var v in _intervalInfoList)
                {
                    listHeader = reportHeader.AddChild();
                    listHeader.Caption = new LocaleValue(v.IntervalTxt, _localeID);
                    if (_isShowFBaseQty)
                    {
                        listHeader.AddChild(v.BaseQtyKey, new LocaleValue(ResManager.LoadKDString("数量(基本)", "004021030000865", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, true);
                    }
                    if (_isShowFStockQty)
                    {
                        listHeader.AddChild(v.QtyKey, new LocaleValue(ResManager.LoadKDString("数量(库存)", "004021030000871", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, true);
                    }
                    if (_isShowFSecQty)
                    {
                        listHeader.AddChild(v.SecQtyKey, new LocaleValue(ResManager.LoadKDString("数量(辅助)", "004021030000877", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, true);
                    }

                    // 显示金额 
                    if (_isShowAmout && _isViewAmout)
                    {
                        listHeader.AddChild(v.AmountKey, new LocaleValue(ResManager.LoadKDString("参考金额", "004021030009048", SubSystemType.SCM), _localeID), SqlStorageType.SqlDecimal, _isViewAmout);
                    }
                    // One ColIndex is taken per interval group, not per sub-column.
                    listHeader.ColIndex = colindex++;

                    // 数量精度控制 基本数量 和 库存数量 
                    ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = v.BaseQtyKey, DecimalControlFieldName = "FBASEPRECISION" });
                    // All four precision mappings are registered for each interval whether or not
                    // that sub-column was added. Secondary quantity follows FSECPRECISION and
                    // amount follows FAmountDecimal.
                    ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = v.QtyKey, DecimalControlFieldName = "FPRECISION" });
                    ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = v.SecQtyKey, DecimalControlFieldName = "FSECPRECISION" });
                    ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = v.AmountKey, DecimalControlFieldName = "FAmountDecimal" });
                }
            }

            return reportHeader;
        }

        /// <summary>
        /// Fetches the page through the base class, then fills the aux property and stock location
        /// text of each row in place.
        /// </summary>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            DataTable dt = base.GetReportData(tablename, filter);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // 辅助属性 
                if (dt.Columns.Contains("FAUXPROPID") && dt.Rows[i]["FAUXPROPID"] != DBNull.Value &&
                    Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]) > 0)
                {
                    // Aux property text is looked up only for ids above zero. The value
                    // dictionaries are passed by ref so RptCommon can update them from one row to
                    // the next.
                    dt.Rows[i]["FAUXPROP"] = RptCommon.GetAuxPropExtValues(this.Context, flexMetadata, iserver,
                                                                           ref auxPropValues, ref auxPropDatas,
                                                                           Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]));
                }
                // 仓位 
                if (dt.Columns.Contains("FSTOCKLOCID") && dt.Rows[i]["FSTOCKLOCID"] != DBNull.Value &&
                    Convert.ToInt64(dt.Rows[i]["FSTOCKLOCID"]) >= 0)
                {
                    // Stock location text is filled for ids of zero and up, unlike aux properties,
                    // which need a positive id.
                    dt.Rows[i]["FSTOCKLOC"] = RptCommon.GetStockLocExtValues(this.Context, flexStockLocMetadata, iserver,
                                                                           ref stockLocValues, ref stockLocDatas,
                                                                           Convert.ToInt64(dt.Rows[i]["FSTOCKLOCID"]));
                }
            }
            return dt;
        }

        private DateTime GetMinDate(DateTime dt)
        {
            // Moves dt back by _queryRange units of _rangeUnit and sets the _outRange label. For
            // example, unit "M" with range 6 gives a date six calendar months earlier and a label
            // of 6 followed by the months-and-above text. Any other unit returns dt unchanged and
            // leaves _outRange as it was.
            switch (_rangeUnit)
            {
                case "Y":
                    dt = dt.AddYears(-1 * _queryRange);
                    _outRange = _queryRange + ResManager.LoadKDString("年以上", "004021000014250", SubSystemType.SCM);
                    break;
                case "M":
                    dt = dt.AddMonths(-1 * _queryRange);
                    _outRange = _queryRange + ResManager.LoadKDString("月以上", "004021000014251", SubSystemType.SCM);
                    break;
                case "D":
                    dt = dt.AddDays(-1 * _queryRange);
                    _outRange = _queryRange + ResManager.LoadKDString("日以上", "004021000014252", SubSystemType.SCM);
                    break;
            }
            return dt;
        }

        private bool _curDateIsOne;

        private bool _isBusy;
        /// <summary>
        /// Keyed by organization id as text; StkOrgStartDate turns it into typed start dates.
        /// </summary>
        private Dictionary<string, object> dctStockParam;
        // 库存组织创建日期
        private Dictionary<long, DateTime> m_StkOrgStartDate;

        private string GetherTableName
        {
            get
            {
                return m_GetherTableName;
            }
        }

        /// <summary>
        /// Entry point for the report rows. It applies the filter, works out the start date, fills
        /// the temp tables and returns the paged table, or returns null when no stock organization
        /// is given.
        /// </summary>
        public override DataTable GetList(IRptParams filter)
        {
            _isBusy = true;
            SetFilter(filter);
            // Server time from ITimeService rather than the local clock. This is the base for ages
            // unless a history query supplies queryDate.
            DateTime dtNow = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(this.Context);

            // With no stock organization collected, the method clears _isBusy and returns null
            // without creating any temp table.
            if (!string.IsNullOrWhiteSpace(_stkOrgIdCollect))
            {
                // Each comma-separated part goes through Convert.ToInt64, so a non-numeric part
                // throws FormatException.
                _stockOrgIds = _stkOrgIdCollect.Split(new char[] { ',' }).Select(p => Convert.ToInt64(p)).ToList();
                // 上期联查取数起始日期 如果显示区间是按区间划分的 则开始时间应当是 当前省份最大天数 加1 天
                DateTime dt;
                if (_showRange && _intervalInfoList.Count > 0)
                {
                    // The start date comes from the last interval's DownDay plus one. For example,
                    // a DownDay of 180 gives 181 days before now, or before queryDate in a history
                    // query, with the time of day dropped.
                    int mindays = _intervalInfoList[_intervalInfoList.Count - 1].DownDay + 1;
                    var lastDay = dtNow.AddDays(-1 * mindays);
                    dt = lastDay.Date;
                    if (historyStockQuery)
                    {
                        dt = queryDate.AddDays(-1 * mindays).Date;
                    }
                }
                else
                {
                    // 否则 直接根据参数设置来取
                    dt = GetMinDate(dtNow);
                    // In a history query, GetMinDate runs again on queryDate and overwrites the
                    // result based on the current time. Unlike the interval branch, this keeps the
                    // time of day.
                    if (historyStockQuery)
                        dt = GetMinDate(queryDate);
                }
                // 上期 
                CreateTempTable();
                // The calls run in a fixed order: the tables are created, inventory is
                // initialised, stock bill data is built for start date dt, then the opening-price
                // table is built, then the report rows.
                InitInventory();
                CreateStockBillData(dt);
                ///取金额字段拼接成 ",FAmountDecimal ,FAmount "
                var strM = GetSumField(filter);
                // Price sources 3 and 4 with _qcZeroPriceType 2 use CreateQcpTableDataNew, which
                // receives the uppercased amount field list; every other combination uses
                // CreateQcpTableData.
                if (_priceSource == 3 || _priceSource == 4)
                {
                    if (_qcZeroPriceType == 2)
                    {
                        CreateQcpTableDataNew(strM.ToUpper());
                    }
                    else
                    {
                        CreateQcpTableData();
                    }
                }
                else
                {
                    CreateQcpTableData();
                }

                var srotField = filter.FilterParameter.SortString;
                if (!string.IsNullOrEmpty(srotField) && IsSortExpression(srotField))
                {
                    // Date columns in the sort are compared as yyyy-MM-dd text. Replace is
                    // case-sensitive, so only uppercase column names are rewritten.
                    srotField = srotField.Replace("FPRODUCEDATE", "TO_CHAR(FPRODUCEDATE,'yyyy-MM-dd')")
                        .Replace("FEXPIRYDATE", "TO_CHAR(FEXPIRYDATE,'yyyy-MM-dd')");
                    // KSQL_SEQ is used as a format string whose {0} receives the sort. A missing,
                    // empty or rejected sort falls back to FMATERIALID.
                    KSQL_SEQ = string.Format(KSQL_SEQ, srotField);
                }
                else
                {
                    KSQL_SEQ = string.Format(KSQL_SEQ, "FMATERIALID");
                }

                // The finished sequence expression is added to _intervalSumStr before
                // GetJoinFelxSql builds the aggregate field list that FillRptData and FillPageDt
                // both use.
                _intervalSumStr.Add(KSQL_SEQ);
                // 拼接报表用聚合字段集
                string strFiledInterval = GetJoinFelxSql();
                // 录入临时报表数据 
                FillRptData(filter, dt, strFiledInterval,strM.ToUpper());
                // 开始出报表 
                return this.FillPageDt(strFiledInterval);
            }
            _isBusy = false;
            return null;
        }

        /// <summary>
        /// Every comma-separated part must be one identifier, optionally dotted, optionally
        /// followed by ASC or DESC in any case. "FQTY desc, T.FLOTNO" passes. A part with
        /// parentheses, quotes or semicolons, or the empty part left by a trailing comma, fails the
        /// whole string.
        /// </summary>
        private static bool IsSortExpression(string sort)
        {
            return sort.Split(',').All(p => Regex.IsMatch(p, @"^\s*[A-Za-z_][A-Za-z0-9_\.]*(\s+(ASC|DESC))?\s*$", RegexOptions.IgnoreCase));
        }
    }
}
