/*
 * Builds the inventory aging summary report from the aging result tables that a scheduled aging
 * analysis task leaves behind; their names end in that task's id. GetList reads the filter through
 * SetFilter and SetQuickFilter. FillRptData then writes one row per inventory balance into a
 * temporary report table, fills the last out date and dull days, and prices the rows from opening
 * or closing balances or from the latest in or out bills. In range mode it also spreads quantities
 * and amounts over aging buckets, and FillPageDt finally returns the page keys. For each page,
 * BuilderReportSqlAndTempTable groups that table by the shown columns into the framework's table,
 * while GetReportTitles, GetReportHeaders and GetReportData shape what is displayed. The table
 * names, flags, interval list and query date set during GetList are shared by all later calls, so
 * GetList must run first, and CloseReport drops every temporary table recorded in tbNameList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.Common.BusinessEntity;
using IxbeNo.BD.Contracts;
using IxbeNo.BD.Contracts.FIN;
using IxbeNo.SCM.App.Core;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.App.Core.InvAge;
using System.ComponentModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS;
using Kingdee.BOS.DataEntity;
using IxbeNo.Core.SCM;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 库存账龄汇总表
    /// </summary>
    [Description("库存账龄汇总表-服务类"), HotUpdate]
    public partial class InvAgeSummary : SysReportBaseService
    {
        /// <summary>
        /// 报表临时表
        /// </summary>
        private string _tmpRptTable;

        /// <summary>
        /// 期初专用临时表
        /// </summary>
        private string _tmpQcpTable;

        /// <summary>
        /// 最新价格临时表
        /// </summary>
        private string _tmpNewpTable;

        /// <summary>
        /// 本地化语言版本
        /// </summary>
        private int _localeID = 0;

        /// <summary>
        /// 当前上下文
        /// </summary>
        private Context _ctx;

        /// <summary>
        /// 库存组织
        /// </summary>
        private string _stkOrgIdCollect;

        /// <summary>
        /// 价格来源
        /// </summary>
        private int _priceSource;

        /// <summary>
        /// 期初价格取数方式
        /// </summary>
        private int _qcZeroPriceType;

        /// <summary>
        /// Material number lower bound from the filter, blank when nothing is chosen; GetPreFilter
        /// turns it into an M.FNUMBER &gt;= comparison with single quotes doubled, and _materialTo
        /// gives the matching upper bound.
        /// </summary>
        private string _materialFrom;

        private string _materialTo;

        /// <summary>
        /// Stock number bounds, compared against SK.FNUMBER by GetPreFilter in the same way as the
        /// material bounds.
        /// </summary>
        private string _stockFrom;

        private string _stockTo;

        /// <summary>
        /// Lot number bounds, compared against I.FLOTNO by GetPreFilter.
        /// </summary>
        private string _lotFrom;

        private string _lotTo;

        private string _preMaterialJoinSql;

        private string _preStockJoinSql;

        /// <summary>
        /// AND clauses built by GetPreFilter for the organizations, number ranges and forbid
        /// status; FillRptData appends them after I.FBASEQTY&lt;&gt;0, so they rely on the aliases
        /// I, M and SK used in that query.
        /// </summary>
        private string _preFilter;

        /// <summary>
        /// Cache of aux property display text, passed by reference to RptCommon.GetAuxPropExtValues
        /// in GetReportData so values found for one row are available for later rows.
        /// </summary>
        protected Dictionary<string, KeyValuePair<String, String>> auxPropValues;

        protected FormMetadata flexMetadata;

        protected IViewService iserver;

        /// <summary>
        /// Cache of stock location display text, passed by reference to
        /// RptCommon.GetStockLocExtValues in GetReportData.
        /// </summary>
        protected Dictionary<string, KeyValuePair<String, String>> stockLocValues;

        protected FormMetadata flexStockLocMetadata;

        /// <summary>
        /// Set in SetFilter when FBASEQTY, FQTY or FAMOUNT is among the visible columns;
        /// GetReportHeaders adds each bucket's child columns only for the flags that are true.
        /// </summary>
        private bool _isShowFBaseQty;

        private bool _isShowFStockQty;

        private bool _isShowAmout;

        private string _outRange = null;

        /// <summary>
        /// Aging date of the report. It is read from the filter, then replaced by the task's last
        /// analysis time when GetSchemeInfo finds one. It selects the accounting period used for
        /// pricing and is the end date for dull days.
        /// </summary>
        private DateTime queryDate;

        /// <summary>
        /// Range start date taken from the scheme in GetSchemeInfo and passed on to FillRptData and
        /// the in/out price methods.
        /// </summary>
        private DateTime minDate;

        /// <summary>
        /// 是否分时间区间查询
        /// </summary>
        private bool _showRange;

        /// <summary>
        /// 账龄范围
        /// </summary>
        private int _queryRange;

        /// <summary>
        /// 账龄单位
        /// </summary>
        private string _rangeUnit;

        /// <summary>
        /// Framework filter string with '$$' removed; SplitFilter prefixes it with ' AND ' into
        /// _filterStr.
        /// </summary>
        private string _supperFilter;

        /// <summary>
        /// Combined row filter applied to the report table under alias TV, rebuilt from empty on
        /// every GetList. When not blank, FillRptData first writes rows into _tmpQuickTable and
        /// copies only the matching rows into _tmpRptTable.
        /// </summary>
        private string _filterStr;

        /// <summary>
        /// Data rule SQL from IBDCommonService for the report's base data; SplitFilter renames its
        /// columns and appends it to _filterStr.
        /// </summary>
        private string _sBaseDataIsolationSql;

        /// <summary>
        /// Names of every temporary table created through RptHelper.CreateTmpTableName with this
        /// list or added to it explicitly; CloseReport drops them all.
        /// </summary>
        private List<string> tbNameList = new List<string>();

        /// <summary>
        /// Upper-case keys of the material group, category, ERP class and keeper columns found in
        /// summary rows, visible columns or the filter text; SetFilter recreates the list on every
        /// run and adds each key at most once.
        /// </summary>
        private List<string> lstSqlKey = new List<string>();

        private long schemeId;

        /// <summary>
        /// Id of the aging task for the chosen scheme; GetSchemeInfo builds the names of the
        /// result, bill and balance tables from it.
        /// </summary>
        private long taskId;

        /// <summary>
        /// Staging table used only when _filterStr is set; FillRptData drops the previous one
        /// before creating a new name.
        /// </summary>
        private string _tmpQuickTable = "";

        /// <summary>
        /// Aux property objects keyed by id, shared between the GetReportData lookups and the flex
        /// table built in GetJoinFelxSql.
        /// </summary>
        protected Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>();

        /// <summary>
        /// Flex temp table built by GetJoinFelxSql when the filter uses aux properties, left-joined
        /// on alias TV; an empty name means no join.
        /// </summary>
        protected string tempAuxTableName = string.Empty;

        protected Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();

        /// <summary>
        /// Flex temp table for stock locations, built and joined by GetJoinFelxSql in the same way
        /// as the aux property table.
        /// </summary>
        protected string tempStockLocTableName = string.Empty;

        /// <summary>
        /// 是否显示状态为冻结的物料
        /// </summary>
        private bool _showForbitMat;

        /// <summary>
        /// 是否供应链字段
        /// </summary>
        protected bool IsHsStockFields = false;

        /// <summary>
        /// True while GetList or BuilderReportSqlAndTempTable is building data; FillPageDt and
        /// BuilderReportSqlAndTempTable reset it, and CloseReport passes the current value to
        /// RptHelper.DropTmpTable.
        /// </summary>
        private bool _isBusy;

        private Dictionary<string, object> dctStockParam;

        private Dictionary<long, DateTime> StkCloseDate { get; set; }

        private Dictionary<long, DateTime> m_StkOrgStartDate;
             
        /// <summary>
        /// Builds a new dictionary from dctStockParam on every read and skips null values; keys
        /// must parse as Int64 and values as dates, or the conversion throws.
        /// </summary>
        private Dictionary<long, DateTime> StkOrgStartDate
        {
            get
            {
                m_StkOrgStartDate = new Dictionary<long, DateTime> { };
                foreach (var item in dctStockParam)
                {
                    if (item.Value != null)
                    {
                        m_StkOrgStartDate.Add(Convert.ToInt64(item.Key), DateTime.Parse(item.Value.ToString()));
                    }
                }
                return m_StkOrgStartDate;
            }
        }

        /// <summary>
        /// Paging switches from the filter. When true, FillPageDt returns one page row per owner,
        /// and also per organization for isPageByStockOrg. BuilderReportSqlAndTempTable then
        /// restricts each page to the current row's keys.
        /// </summary>
        private bool isPageByOwner = true;

        private bool isPageByStockOrg = true;

        /// <summary>
        /// Aging buckets in ascending DownDay order, filled only in range mode with at least two
        /// interval rows. _intervalStr holds three zero-initialised select columns per bucket for
        /// FillRptData, and _intervalSumStr the matching SUM expressions for the grouped page
        /// table.
        /// </summary>
        private List<IntervalDayInfo> _intervalInfoList = new List<IntervalDayInfo>();
        private List<string> _intervalStr = new List<string>();
        private List<string> _intervalSumStr = new List<string>();

        /// <summary>
        /// Names of the aging task's tables, set in GetSchemeInfo. The first holds rows with FDAYS
        /// per inventory id, the second bill rows with prices, dates and form ids, and the third
        /// balance rows with FOUTDATE and negative quantities.
        /// </summary>
        private string _ageDataTableName = "";
        private string _ageBillDataName = "";
        private string _ageBalTableName = "";

        /// <summary>
        /// Organization ids parsed from _stkOrgIdCollect in GetList; CreateQcpTableDataNew does
        /// nothing when the list is empty, and the count decides how the organization condition is
        /// written.
        /// </summary>
        private List<long> _stockOrgIds = new List<long>();

        /// <summary>
        /// 最新出库日期需要维度值，以逗号分隔
        /// </summary>
        private string _outDateDims = "";
        private string HsStockFields = "1,2,3";

        /// <summary>
        /// 跟踪期数
        /// </summary>
        private int _trackPeriods = 3;

        private string m_GetherTableName = string.Empty;

        /// <summary>
        /// Together with _isShowAmout, gates the price and amount headers and bucket amount
        /// columns; Initialize sets it to true.
        /// </summary>
        private bool _isViewAmout = true;

        /// <summary>
        /// When true, the current day counts as day one. FillRptData then adds 1 to FDAYS for age
        /// and dull days, and bucket bounds are lowered by 1 before they are matched against raw
        /// FDAYS.
        /// </summary>
        private bool _curDateIsOne = false;

        private string GetherTableName
        {
            get
            {
                return m_GetherTableName;
            }
        }

        /// <summary>
        /// One aging bucket taken from the filter's InvAgeEntity rows. Its three column keys are
        /// fixed prefixes plus DownDay, so a bucket with DownDay 31 stores into FBaseQty_31,
        /// FStockQty_31 and FAmount_31.
        /// </summary>
        private class IntervalDayInfo
        {
            public string IntervalTxt { get; set; }

            public int IntervalDay { get; set; }

            public int DownDay { get; set; }

            public int UpperDay { get; set; }

            public string BaseQtyKey { get; set; }

            public string QtyKey { get; set; }

            public string AmountKey { get; set; }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // Sets up the report before any query: report type, group summary over all visible
            // columns, cached locale and context, the precision mapping, and the detail report
            // STK_InvAgeDetailRpt with its own report type.
            ReportProperty.ReportType = ReportType.REPORTTYPE_MOVE;
            // 开启分组合计功能
            this.ReportProperty.IsGroupSummary = true;
            // 简单列合计是否显示所有可见列,true时则简单列合计会显示所有可见列，但对每个列合计有一定的性能影响时可配置为false
            this.ReportProperty.SimpleAllCols = true;
            // _localeID and _ctx are cached here and used by later SQL and label building, so the
            // other methods assume Initialize has already run.
            this._localeID = base.Context.UserLocale.LCID;
            this._ctx = base.Context;
            _isViewAmout = true;
            this.SetDecimalControlField();
            this.ReportProperty.DetailReportType = ReportType.REPORTTYPE_MOVE;
            this.ReportProperty.DetailReportId = "STK_InvAgeDetailRpt";
            // Each entry pairs an id column with the column whose text is shown in its place, e.g.
            // FMATERIALID is displayed through FMaterialNumber; both columns come from the data
            // that FillRptData produces.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FStockOrgId", "FSTOCKORGNUMBER");//业务组织
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERTYPEID", "FKEEPERTYPENAME");//保管者类型
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERID", "FKEEPERNAME");//保管者
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBOMID", "FBOMNumber");//BOM版本
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMaterialNumber"); //物料
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERTYPEID", "FOWNERTYPENAME");//货主类型
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERID", "FOWNERNAME");//货主
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNAME");//仓库
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKSTATUSID", "FSTOCKSTATUSNAME");//库存状态
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALTYPEID", "FMaterialTypeName");// 存货类别
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FAUXPROPID", "FAUXPROP");// 辅助属性
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKLOCID", "FSTOCKLOC");// 仓位
        }

        /// <summary>
        /// 获取报表标题
        /// </summary>
        /// <param name="filter">过滤条件</param>
        /// <returns>标题</returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Scheme, ranges and price source come from the custom filter. Organization and owner
            // titles come from the page row at filter.CurrentPosition in CacheDataList, which
            // carries the columns that FillPageDt selects.
            DynamicObject objParams = filter.FilterParameter.CustomFilter;
            ReportTitles result = new ReportTitles();
            DynamicObject scheme = (DynamicObject)objParams["SchemeId"];
            result.AddTitle("FAgeScheme", string.Format("{0}({1})", scheme["Number"].ToString(), scheme["Name"].ToString()));
            // With no page rows the organization and owner titles stay blank.
            if (CacheDataList == null || CacheDataList.Count == 0)
            {
                result.AddTitle("FStockOrg", "");
                result.AddTitle("FOwnerType", "");
                result.AddTitle("FOwner", "");
            }
            else
            {
                DataRow dr = CacheDataList[filter.CurrentPosition];
                // The organization title, and the extra FSTOCKORGID title, exist only when paging
                // by organization, because only that page query selects the organization columns.
                if (isPageByStockOrg)
                {
                    result.AddTitle("FStockOrg", string.Format("{0}({1})", dr["FStockOrgNumber"].ToString(),
                        dr["FStockOrgName"].ToString()));

                    result.AddTitle("FSTOCKORGID", dr["FSTOCKORGID"].ToString());
                }
                else
                {
                    result.AddTitle("FStockOrg", "");
                }
                

                // Owner titles need the owner columns that only the owner paging queries select.
                if (isPageByOwner)
                {
                    result.AddTitle("FOwnerType", ReturnOwnerType(Convert.ToString(dr["FOWNERTYPEID"])));
                    result.AddTitle("FOwner", string.Format("{0}({1})", Convert.ToString(dr["FOwnerNumber"]),
                        Convert.ToString(dr["FOwnerName"])));
                }
                else
                {
                    result.AddTitle("FOwner", "");
                    result.AddTitle("FOwnerType", "");
                }
            }

            result.AddTitle("FMaterialRange", GetTitleScrope(
                (DynamicObject)objParams["MaterialFrom"], (DynamicObject)objParams["MaterialTo"]));
            result.AddTitle("FStockRange", GetTitleScrope(
                (DynamicObject)objParams["StockFrom"], (DynamicObject)objParams["StockTo"]));
            result.AddTitle("FLotRange", GetTitleNumScrope(
              (DynamicObject)objParams["LotFrom"], (DynamicObject)objParams["LotTo"]));
            // queryDate may be the task's last analysis time rather than the date entered in the
            // filter; see GetSchemeInfo.
            result.AddTitle("FQueryDate", queryDate.ToString("yyyy-MM-dd"));
            result.AddTitle("FPriceSource", GetPriceSource(Convert.ToInt32(objParams["PriceSource"])));
            return result;
        }

        /// <summary>
        /// 获取报表表头
        /// </summary>
        /// <param name="filter">过滤条件</param>
        /// <returns>表头</returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // Builds the visible columns in a fixed order and numbers them with colIndex. The
            // later blocks (age days, quantities, prices and buckets) each start after a jump of
            // 40 in the numbering.
            ReportHeader header = new ReportHeader();
            int colIndex = 1;
            ListHeader hiddenHeader;

            // The organization number and name columns are added only when the context is not the
            // standard edition.
            if (!base.Context.IsStandardEdition())
            {
                hiddenHeader = header.AddChild("FStockOrgId", new LocaleValue(ResManager.LoadKDString("库存组织编码", "004021030005999", SubSystemType.SCM), this._localeID));
                hiddenHeader.ColIndex = colIndex++;
                hiddenHeader = header.AddChild("FStockOrgName", new LocaleValue(ResManager.LoadKDString("库存组织名称", "004021030006000", SubSystemType.SCM), this._localeID));
                hiddenHeader.ColIndex = colIndex++;
            }
            // 物料编码
            hiddenHeader = header.AddChild("FMATERIALID",
                                      new LocaleValue(ResManager.LoadKDString("物料编码", "004021030000826", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FMaterialName",
                                      new LocaleValue(ResManager.LoadKDString("物料名称", "004021030000829", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FMaterialModel",
                                      new LocaleValue(ResManager.LoadKDString("规格型号", "004021030000832", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FMaterialGroup_FNumber",
                                      new LocaleValue(ResManager.LoadKDString("物料分组编码", "004021000035996", SubSystemType.SCM), this.Context.UserLocale.LCID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FMATERIALGROUPNAME",
                                      new LocaleValue(ResManager.LoadKDString("物料分组", "004021030006002", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FErpClsID",
                                      new LocaleValue(ResManager.LoadKDString("物料属性", "004021030006001", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FMATERIALTYPEID", new LocaleValue(ResManager.LoadKDString("存货类别", "004021030006003", SubSystemType.SCM), this.Context.UserLocale.LCID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FSTOCKID",
                                    new LocaleValue(ResManager.LoadKDString("仓库", "004021030006009", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FSTOCKLOCID",
                                    new LocaleValue(ResManager.LoadKDString("仓位", "004021030006010", SubSystemType.SCM), this.Context.UserLocale.LCID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FSTOCKSTATUSID",
                                    new LocaleValue(ResManager.LoadKDString("库存状态", "004021030006012", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FLotNo",
                                      new LocaleValue(ResManager.LoadKDString("批号", "004021030000841", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FOwnerTypeId",
                                      new LocaleValue(ResManager.LoadKDString("货主类型", "004021030004570", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FOwnerId",
                                      new LocaleValue(ResManager.LoadKDString("货主", "004021030004573", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FKEEPERTYPEID",
                                      new LocaleValue(ResManager.LoadKDString("保管者类型", "004021030006014", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FKEEPERID",
                                      new LocaleValue(ResManager.LoadKDString("保管者", "004021030006016", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FPRODUCEDATE",
                                       new LocaleValue(ResManager.LoadKDString("生产日期", "004021030006006", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FEXPIRYDATE",
                                       new LocaleValue(ResManager.LoadKDString("有效期至", "004021030006007", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FBOMID",
                                       new LocaleValue(ResManager.LoadKDString("BOM版本", "004021030006004", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FAUXPROPID",
                                       new LocaleValue(ResManager.LoadKDString("辅助属性", "004021030000835", SubSystemType.SCM), this.Context.UserLocale.LCID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FMtoNo",
                          new LocaleValue(ResManager.LoadKDString("计划跟踪号", "004021030006005", SubSystemType.SCM), base.Context.UserLocale.LCID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FBaseUnitName",
                                       new LocaleValue(ResManager.LoadKDString("单位(基本)", "004021030006019", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FUnitName",
                                       new LocaleValue(ResManager.LoadKDString("单位(库存)", "004021000018461", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FOutDate",
                                       new LocaleValue(ResManager.LoadKDString("最新出库日期", "004021030009376", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            hiddenHeader = header.AddChild("FDullDays",
                                       new LocaleValue(ResManager.LoadKDString("呆滞天数", "004021030032842", SubSystemType.SCM), this._localeID));
            hiddenHeader.ColIndex = colIndex++;
            // FAGEDAYS is a single value per row, so it appears only when buckets are not
            // requested.
            if (!_showRange)
            {
                colIndex += 40;
                hiddenHeader = header.AddChild("FAGEDAYS",
                                           new LocaleValue(ResManager.LoadKDString("账龄天数", "004021000014249", SubSystemType.SCM), this._localeID));
                hiddenHeader.ColIndex = colIndex++;
            }

            // In range mode with the organization columns, the 26 fixed columns take 1 to 26.
            // FBaseQty then gets 67 and FQTY 68, the price and amount columns 109 to 111 when
            // shown, and the bucket groups 152, 153 and so on.
            colIndex += 40;
            hiddenHeader = header.AddChild("FBaseQty",
                                       new LocaleValue(ResManager.LoadKDString("数量(基本)", "004021030000865", SubSystemType.SCM), this._localeID),
                                       SqlStorageType.Sqldecimal, true);
            hiddenHeader.ColIndex = colIndex++;

            hiddenHeader = header.AddChild("FQTY",
                                       new LocaleValue(ResManager.LoadKDString("数量(库存)", "004021030000871", SubSystemType.SCM), this._localeID),
                                       SqlStorageType.Sqldecimal, true);
            hiddenHeader.ColIndex = colIndex++;
            // Price and amount columns need both the FAMOUNT column to be visible and
            // _isViewAmout.
            if (_isShowAmout && _isViewAmout)
            {
                colIndex += 40;
                hiddenHeader = header.AddChild("FBasePrice",
                               new LocaleValue(ResManager.LoadKDString("参考价(基本)", "004021030009042", SubSystemType.SCM), this._localeID),
                               SqlStorageType.Sqldecimal, this._isViewAmout);
                hiddenHeader.ColIndex = colIndex++;
                hiddenHeader = header.AddChild("FPrice",
                              new LocaleValue(ResManager.LoadKDString("参考价(库存)", "004021030009049", SubSystemType.SCM), this._localeID),
                              SqlStorageType.Sqldecimal, this._isViewAmout);
                hiddenHeader.ColIndex = colIndex++;
                hiddenHeader = header.AddChild("FAmount",
                                           new LocaleValue(ResManager.LoadKDString("参考金额", "004021030009048", SubSystemType.SCM), this._localeID),
                                           SqlStorageType.Sqldecimal, this._isViewAmout);
                hiddenHeader.ColIndex = colIndex++;
            }

            colIndex += 40;
            // Bucket groups are built only when at least one quantity or amount column is visible.
            // Each group is an untitled parent captioned with the bucket text that holds only the
            // children whose flags are set. _intervalInfoList is empty outside range mode, so no
            // groups appear there.
            if ((_isShowAmout && _isViewAmout) || ( _isShowFBaseQty || _isShowFStockQty))
            {
                int cIndex = header.GetChildCount();
                foreach (var item in _intervalInfoList)
                {
                    ListHeader tHeader = header.AddChild();
                    tHeader.Caption = new LocaleValue(item.IntervalTxt, _localeID);
                    if (_isShowFBaseQty)
                    {
                        tHeader.AddChild(item.BaseQtyKey,
                                        new LocaleValue(ResManager.LoadKDString("数量(基本)", "004021030000865", SubSystemType.SCM), this._localeID),
                                        SqlStorageType.Sqldecimal, true);
                    }
                    if (_isShowFStockQty)
                    {
                        tHeader.AddChild(item.QtyKey,
                                        new LocaleValue(ResManager.LoadKDString("数量(库存)", "004021030000871", SubSystemType.SCM), this._localeID),
                                        SqlStorageType.Sqldecimal, true);
                    }
                    if (_isShowAmout && _isViewAmout)
                    {
                        tHeader.AddChild(item.AmountKey,
                                        new LocaleValue(ResManager.LoadKDString("参考金额", "004021030009048", SubSystemType.SCM), this._localeID),
                                        SqlStorageType.Sqldecimal, this._isViewAmout);
                    }
                    tHeader.ColIndex = colIndex++;
                    // Precision rules are added for all three bucket keys even when a child column
                    // is hidden. Quantities follow FBASEPRECISION and FPRECISION, and amounts
                    // follow FAmountDecimal, all written by FillRptData.
                    base.ReportProperty.DecimalControlFieldList.Add(new Kingdee.BOS.Core.Report.DecimalControlField()
                    {
                        ByDecimalControlFieldName = item.BaseQtyKey,
                        DecimalControlFieldName = "FBASEPRECISION"
                    });
                    base.ReportProperty.DecimalControlFieldList.Add(new Kingdee.BOS.Core.Report.DecimalControlField()
                    {
                        ByDecimalControlFieldName = item.QtyKey,
                        DecimalControlFieldName = "FPRECISION"
                    });
                    base.ReportProperty.DecimalControlFieldList.Add(new Kingdee.BOS.Core.Report.DecimalControlField()
                    {
                        ByDecimalControlFieldName = item.AmountKey,
                        DecimalControlFieldName = "FAmountDecimal"
                    });
                }
            }
            return header;
        }

        /// <summary>
        /// 复制辅助属性 仓位数据
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {

            // Takes the page rows from the base class, then replaces the blank FAUXPROP and
            // FSTOCKLOC placeholders written by FillRptData with display text.
            DataTable dt = base.GetReportData(tablename, filter);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // Aux property ids of 0 or less get no text. SumFieldMap lists FAUXPROP together
                // with FAUXPROPID, so the text column comes with the id column.
                if (dt.Columns.Contains("FAUXPROPID")
                    && dt.Rows[i]["FAUXPROPID"] != DBNull.Value
                    && Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]) > 0)
                {
                    dt.Rows[i]["FAUXPROP"] = RptCommon.GetAuxPropExtValues(this.Context, this.flexMetadata, this.iserver, ref this.auxPropValues, ref auxPropDatas,
                        Convert.ToInt64(dt.Rows[i]["FAUXPROPID"]));
                }
                // Stock location id 0 is also looked up, unlike aux property id 0.
                if (dt.Columns.Contains("FSTOCKLOCID")
                    && dt.Rows[i]["FSTOCKLOCID"] != DBNull.Value
                    && Convert.ToInt64(dt.Rows[i]["FSTOCKLOCID"]) >= 0)
                {
                    dt.Rows[i]["FSTOCKLOC"] = RptCommon.GetStockLocExtValues(this.Context, this.flexStockLocMetadata, this.iserver, ref this.stockLocValues, ref stockLocDatas,
                        Convert.ToInt64(dt.Rows[i]["FSTOCKLOCID"]));
                }
            }
            return dt;
        }

        private void GetOutRangeName()
        {
            // Builds the label of the open-ended range from the scheme's range value and unit,
            // e.g. 3 with unit "Y" gives 3 followed by the localized years-and-above text; any
            // other unit leaves the previous value.
            switch (_rangeUnit)
            {
                case "Y":
                    _outRange = _queryRange.ToString() + ResManager.LoadKDString("年以上", "004021000014250", SubSystemType.SCM);
                    break;
                case "M":
                    _outRange = _queryRange.ToString() + ResManager.LoadKDString("月以上", "004021000014251", SubSystemType.SCM);
                    break;
                case "D":
                    _outRange = _queryRange.ToString() + ResManager.LoadKDString("日以上", "004021000014252", SubSystemType.SCM);
                    break;
            }
        }

        /// <summary>
        /// 获取报表数据
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override DataTable GetList(IRptParams filter)
        {
            // Marks the service busy and clears the filter text before SetFilter rebuilds it, so
            // the filter from an earlier run never carries over.
            _isBusy = true;
            _filterStr = "";
            SetFilter(filter);
            // Without organizations nothing is built, the busy flag is cleared and null is
            // returned.
            if (!string.IsNullOrWhiteSpace(_stkOrgIdCollect))
            {
                // Organization ids are parsed from the comma list; a non-numeric item throws.
                _stockOrgIds = _stkOrgIdCollect.Split(',').Select(p => Convert.ToInt64(p)).ToList();
                // 加载临时表
                this.CreateTempTable();
                // Grouping columns derived from the visible columns; FillRptData and the opening
                // balance builders test this text for owner and stock columns.
                string softField = GetSumField(filter);


                // KSQL_SEQ from the base class is formatted with the material column used for
                // ordering: the number when it is among the grouping columns, the id otherwise.
                if (softField.Contains("FMATERIALNUMBER"))
                {
                    KSQL_SEQ = string.Format(KSQL_SEQ, "FMaterialNumber");
                }
                else
                {
                    KSQL_SEQ = string.Format(KSQL_SEQ, "FMATERIALID");
                }

                // Flex joins are built before FillRptData because its filtered copy into
                // _tmpRptTable needs them when the filter tests aux properties or stock locations.
                string strFlex = GetJoinFelxSql();

                FillRptData(filter, minDate, strFlex, softField.ToUpper());

                // GetList hands back the page-key rows; the report rows stay in _tmpRptTable for
                // BuilderReportSqlAndTempTable.
                return FillPageDt(strFlex);
            }
            _isBusy = false;
            return null;
        }

        public override void BuilderReportSqlAndTempTable(Kingdee.BOS.Core.Report.IRptParams filter, string tableName)
        {
            // Groups _tmpRptTable into the framework's table for the current page. The page row
            // comes from CacheDataList only when paging is on; without paging dr stays null and no
            // WHERE is written.
            _isBusy = true;
            //记录当前选中行的分页主键信息，用于后续分组合计SQL的生成
            DataRow dr = null;

            if (isPageByStockOrg || isPageByOwner)
            {
                if (CacheDataList != null)
                {
                    dr = CacheDataList[filter.CurrentPosition];
                }
            }
            //构造分组合计的SQL
            StringBuilder strSql = new StringBuilder();
            // Price numerators are normally the summed amount. When _priceSource is 1, quantity
            // times row price is summed instead, for base and stock units separately.
            string sumCp1 = " FAmount ";
            string sumCp2 = " FAmount ";
            if (_priceSource == 1)
            {
                sumCp1 = "FBASEQTY*FBasePrice";
                sumCp2 = "FQTY*FPrice";
            }
            var flds = GetSumField(filter);
            // GROUP BY cannot carry column aliases, so the AS parts are removed while the
            // expressions stay; e.g. "TO_CHAR(FPRODUCEDATE,'yyyy-MM-dd') AS FPRODUCEDATE," becomes
            // "TO_CHAR(FPRODUCEDATE,'yyyy-MM-dd') ,".
            var groupFlds = flds.Replace("AS FMATERIALTYPEID", "")
                                .Replace("AS FPRODUCEDATE", "")
                                .Replace("AS FEXPIRYDATE", "")
                                .Replace("AS FINSTOCKDATE", "")
                                .Replace("AS FAGEDAYS", "");
            var orderFlds = "FBaseUnitName";
            // A user sort is used as given, except that date columns are wrapped in the same
            // TO_CHAR as the grouped columns. Without a sort, the grouping columns minus their
            // trailing comma are used, and with no grouping columns at all, FBaseUnitName.
            if (!string.IsNullOrEmpty(filter.FilterParameter.SortString))
            {
                orderFlds = filter.FilterParameter.SortString;
                orderFlds = orderFlds
                    .Replace("FPRODUCEDATE", "TO_CHAR(FPRODUCEDATE,'yyyy-MM-dd')")
                    .Replace("FEXPIRYDATE", "TO_CHAR(FEXPIRYDATE,'yyyy-MM-dd')")
                    .Replace("FINSTOCKDATE", "TO_CHAR(FINSTOCKDATE,'yyyy-MM-dd')");
            }
            else if(!string.IsNullOrWhiteSpace(groupFlds))
            {
                orderFlds = groupFlds.Substring(0, groupFlds.Length - 1);
            }
            // ROW_NUMBER gives each grouped row its FIDENTITYID in the chosen order. flds is
            // followed directly by the unit columns, so it is expected to end with a comma, as
            // every SumFieldMap value does.
            strSql.AppendFormat("SELECT ROW_NUMBER() OVER(ORDER BY {0}) FIDENTITYID,{1}", orderFlds, flds);
            strSql.AppendLine("FBASEUNITID,FBaseUnitName,");
            strSql.AppendLine("FUnitID,FUnitName,FPRECISION,FBASEPRECISION,");
            strSql.AppendLine("SUM(FBASEQTY) AS FBASEQTY,SUM(FQTY) AS FQTY,");
            // Average prices are the summed numerator divided by the summed quantity, or 0 when
            // the quantity sums to 0; e.g. amounts 40 and 60 on base quantities 3 and 5 give 100/8
            // = 12.5, rounded to FPriceDecimal.
            strSql.AppendFormat(" TO_DECIMAL(CASE WHEN SUM(FBASEQTY)=0 THEN 0 ELSE ROUND(TO_DECIMAL(SUM({0}),23,10)/SUM(FBASEQTY),FPriceDecimal) END, 23,10) AS FBasePrice, ", sumCp1);
            strSql.AppendFormat(" TO_DECIMAL(CASE WHEN SUM(FQTY)=0 THEN 0 ELSE ROUND(TO_DECIMAL(SUM({0}),23,10)/SUM(FQTY),FPriceDecimal) END, 23,10) AS FPrice,", sumCp2);
            strSql.AppendLine(" ROUND(SUM(FAmount), FAmountDecimal) AS FAmount,FPriceDecimal,FAmountDecimal ");
            // Bucket sums are added only when buckets exist, matching the zero columns FillRptData
            // created for them.
            if (_intervalInfoList.Count > 0)
            {
                strSql.AppendFormat(",{0}", string.Join(",", _intervalSumStr));
            }
            strSql.AppendFormat(" INTO {0} FROM {1} AS T",
                tableName, _tmpRptTable);
            // Restricts the page to the current organization, owner, or both, taken from the page
            // row; the owner type is quoted because it is a form id string.
            if (isPageByStockOrg)
            {
                strSql.AppendFormat(" WHERE T.FSTOCKORGID={0}", dr["FSTOCKORGID"]);
                if (isPageByOwner)
                {
                    strSql.AppendFormat(" AND T.FOWNERTYPEID='{0}' AND T.FOWNERID={1}", dr["FOWNERTYPEID"],
                        dr["FOWNERID"]);
                }
            }
            else if (isPageByOwner)
            {
                strSql.AppendFormat(" WHERE T.FOWNERTYPEID='{0}' AND T.FOWNERID={1}", dr["FOWNERTYPEID"],
                    dr["FOWNERID"]);
            }

            // Unit, precision and digit columns are grouped as well because they are selected
            // without aggregation.
            strSql.AppendLine().AppendFormat(" GROUP BY {0}", groupFlds);
            strSql.AppendLine("FBASEUNITID,FBaseUnitName,");
            strSql.AppendLine("FUnitID,FUnitName,FPRECISION,FBASEPRECISION,FPriceDecimal,FAmountDecimal");

            DBUtils.Execute(Context, strSql.ToString());
            _isBusy = false;
        }

        public override List<Kingdee.BOS.Core.Report.SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Totals cover base and stock quantity, amount and all three keys of every bucket,
            // whether or not those columns are visible.
            List<Kingdee.BOS.Core.Report.SummaryField> result = new List<Kingdee.BOS.Core.Report.SummaryField>();
            result.Add(new Kingdee.BOS.Core.Report.SummaryField("FBaseQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new Kingdee.BOS.Core.Report.SummaryField("FQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            result.Add(new Kingdee.BOS.Core.Report.SummaryField("FAmount", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));

            foreach (var item in _intervalInfoList)
            {
                result.Add(new Kingdee.BOS.Core.Report.SummaryField(item.BaseQtyKey, Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                result.Add(new Kingdee.BOS.Core.Report.SummaryField(item.QtyKey, Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
                result.Add(new Kingdee.BOS.Core.Report.SummaryField(item.AmountKey, Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            }

            return result;
        }

        /// <summary>
        /// 关闭报表
        /// 删除临时表
        /// </summary>
        public override void CloseReport()
        {
            // Drops every table recorded in tbNameList, passing the current _isBusy value to the
            // helper.
            RptHelper.DropTmpTable(_ctx, _isBusy, tbNameList);
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        private void CreateTempTable()
        {
            // Creates the opening balance table, registered in tbNameList. It holds one amount and
            // quantity per balance dimension, plus the price and amount digits that
            // UpdatePriceDigits later sets per organization.
            _tmpQcpTable = RptHelper.CreateTmpTableName(base.Context, tbNameList);
            string strSql = string.Format(@"CREATE TABLE {0}(
                FSTOCKORGID INT,						--库存组织
                FMATERIALID INT,						--物料编码
                FCARGOOWNERTYPE VARCHAR (36),				--货主类别
                FCARGOOWNERID INT,					--货主
                FSTOCKID INT,							--仓库
                FSTOCKLOCID INT,						--仓位
                FSTOCKSTATE INT,						--库存状态
                FAUXPROPID INT,						--辅助属性
                FBOMID INT,							--bomID
                FLotID INT,								--批号
                FAMOUNT DECIMAL (23, 10),
                FQTY DECIMAL (23, 10),
                FPRICEDIGITS INT,
                FAMOUNTDIGITS INT
        )", _tmpQcpTable);
            DBUtils.Execute(_ctx, strSql);
        }

        private void CreateQcTbIndex()
        {
            // The index name is the upper-cased table name with TMP replaced by IM. The IF NOT
            // EXISTS check lets both opening balance builders call this without a duplicate index
            // error.
            string strSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)",
                _tmpQcpTable.ToUpper().Replace("TMP", "IM"), _tmpQcpTable);
            DBUtils.Execute(base.Context, strSql);
        }

        private void CreateQuickTmpTablIndex()
        {
            // Adds indexes on FMATERIALID and FINVID to the staging table before the filtered
            // copy; the names use IM and IV in place of TMP.
            string strSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)",
                _tmpQuickTable.ToUpper().Replace("TMP", "IM"), _tmpQuickTable);
            DBUtils.Execute(base.Context, strSql);
            strSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FINVID)",
                _tmpQuickTable.Replace("TMP", "IV"), _tmpQuickTable);
            DBUtils.Execute(base.Context, strSql);
        }

        private void CreateTmpRptTablIndex()
        {
            // The same two indexes on _tmpRptTable serve the FINVID bucket merges and the
            // material-based price merges that follow.
            string strSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)",
                _tmpRptTable.ToUpper().Replace("TMP", "IM"), _tmpRptTable);
            DBUtils.Execute(base.Context, strSql);
            strSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FINVID)",
                _tmpRptTable.ToUpper().Replace("TMP", "IV"), _tmpRptTable);
            DBUtils.Execute(base.Context, strSql);
        }

        private void TruncateTmpTable()
        {
            // Empties the opening balance table with a single TRUNCATE sent as a batch.
            string updateSql = "TRUNCATE TABLE {0}";

            List<string> sqlR = new List<string>();
            sqlR.Add(string.Format(updateSql, _tmpQcpTable));//期初表
            DBUtils.ExecuteBatch(_ctx, sqlR);
        }

        protected virtual bool IsShowStockLocFlexItemName
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 初始化生成期初处理临时表数据
        /// </summary>
        /// <param name="orgCyTmpTable"></param>
        private void CreateQcpTableData(string orgCyTmpTable)
        {
            // Maps the price source to the FEndInitKey value: "0" for the opening and next-opening
            // averages, "1" for the closing average. Any other price source inserts nothing and
            // also skips the digit update and the index.
            string valType = string.Empty;
            if (_priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdQcAvgPrice
                || _priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdNextAvgPrice)
            {
                valType = "0";
            }
            else if (_priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdQmAvgPrice)
            {
                valType = "1";
            }
            else
            {
                return;
            }
            // One row per organization and default accounting system for the period whose dates
            // contain queryDate.
            DynamicObjectCollection stkAcct = GetStkOrgAcctPeriod();
            //下期期初、时间选项为当月最后一天的，自动需要加1期
            if (_priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdNextAvgPrice && stkAcct != null && stkAcct.Count() > 0)
            {
                // The year and period of the first row serve as the reference for every policy
                // passed to GetNextAcctPeriod.
                int year = Convert.ToInt32(stkAcct[0]["FYEAR"]);
                int period = Convert.ToInt32(stkAcct[0]["FPERIOD"]);
                var acctPolicyIds = stkAcct.Select(m => Convert.ToInt64(m["FACCTPOLICYID"])).Distinct().ToList();
                DynamicObjectCollection next = GetNextAcctPeriod(acctPolicyIds, year, period);
                foreach (var item in stkAcct)
                {
                    var tempRow = next.Where(m => m["FACCTPOLICYID"].ToString().Trim() == item["FACCTPOLICYID"].ToString().Trim()).FirstOrDefault();

                    if (tempRow != null)
                    {
                        item["FYEAR"] = tempRow["FYEAR"].ToString();
                        item["FPERIOD"] = tempRow["FPERIOD"].ToString();
                    }
                }
            }

            string updateSql = string.Empty;

            StringBuilder sb = new StringBuilder();

            List<string> filedsList = new List<string>();
            filedsList.Add("FAMOUNT");
            filedsList.Add("FQTY");
            filedsList.Add("FDIMEENTRYID");
            filedsList.Add("FID");
            filedsList.Add("FEndInitKey");

            bool isGetQM = valType == "1"; //取期末价格时，取的是本期余额累加，而非期初
            // The returned text is used as the FROM source of the balance query, chosen for the
            // periods in stkAcct and for opening or closing values.
            string tableName = FINSplitTableCommon.GetTargetSqlString(Context, "T_HS_INIVBALANCE", stkAcct, isGetQM, filedsList);
            string TableNameH = "";
            // A history balance table is read as well, but only when split tables are not enabled.
            if (!FINSplitTableCommon.EnableSplitTable(Context))
            {
                TableNameH = FINSplitTableCommon.GetTargetSqlString(Context, "T_HS_INIVBALANCE_H", stkAcct, isGetQM, filedsList);
            }
            


            updateSql = string.Format("INSERT INTO {0}", _tmpQcpTable);
            sb.AppendFormat(@" SELECT
                                    S.FSTOCKORGID,						--库存组织
                                    S.FMATERIALID,						--物料编码
                                    S.FCARGOOWNERTYPE,				--货主类别
                                    S.FCARGOOWNERID,					--货主
                                    S.FSTOCKID,							--仓库
                                    S.FSTOCKLOCID,						--仓位
                                    S.Fstockstatusid AS FSTOCKSTATE,						--库存状态
                                    S.FAUXPROPID,						--辅助属性
                                    S.FBOMID,							--bomID
                                    S.FLOT AS FLotID,								--批号
                                    I.FAMOUNT,
                                    I.FQTY ,
                                    2 AS FPRICEDIGITS,
                                    2 AS FAMOUNTDIGITS
                                    FROM {0} I
                                    INNER JOIN T_HS_InivStockDimension S ON I.FDIMEENTRYID=S.FENTRYID
                                    INNER JOIN T_HS_OUTACCTG THO ON I.FID=THO.FID
                                    INNER JOIN T_HS_CALDIMENSIONS TCH ON TCH.FDIMENSIONID=THO.FDIMENSIONID
                                    WHERE I.FEndInitKey='{1}'  ", tableName, valType);
            // One OR term per period row ties accounting system, policy, year, period and
            // organization together; e.g. two organizations give ( (…first…) OR (…second…) ).
            // Without period rows no period condition is added.
            if (stkAcct != null && stkAcct.Count() > 0)
            {
                sb.AppendLine(" AND (");
                int index = 1;
                foreach (var item in stkAcct)
                {
                    if (index > 1)
                    {
                        sb.Append(" OR ");
                    }
                    sb.AppendLine(string.Format(@"  (TCH.FACCTSYSTEMID={0} AND TCH.FACCTPOLICYID = {1} AND THO.FYEAR={2} 
AND THO.FPERIOD={3} AND S.FSTOCKORGID = {4}) ", item["FACCTSYSTEMID"].ToString(),
item["FACCTPOLICYID"].ToString(), item["FYEAR"].ToString(), item["FPERIOD"].ToString(),
item["FSTOCKORGID"].ToString()));
                    index++;
                }
                sb.AppendLine(" ) ");
            }


            if (!string.IsNullOrWhiteSpace(TableNameH))  
            {
                // The whole SELECT built so far, period conditions included, is repeated against
                // the history table by swapping the table text and joined with UNION ALL.
                sb.AppendLine(" UNION ALL " + sb.ToString().Replace(tableName, TableNameH));
            } 
           

            updateSql += sb.ToString();
            DBUtils.Execute(_ctx, updateSql);
            // Digits are set per organization after the insert, then the material index is added.
            UpdatePriceDigits(orgCyTmpTable);
            this.CreateQcTbIndex();
        }

        /// <summary>
        /// 初始化生成期初处理临时表数据(含货主、辅助属性)
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="orgCyTmpTable"></param>
        private void CreateQcpTableDataNew(string fields, string orgCyTmpTable)
        {
            // Alternative opening balance builder that looks back over several periods. For each
            // balance group it keeps the rows with the highest FSTRPERIOD at or before the period
            // that contains queryDate.
            if (_stockOrgIds == null || _stockOrgIds.Count < 1)
            {
                return;
            }
            // Closing values are read for the closing average. Any price source other than the
            // three averages returns without rows.
            bool isGetQM;
            if (_priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdQcAvgPrice
                || _priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdNextAvgPrice)
            {
                isGetQM = false;
            }
            else if (_priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdQmAvgPrice)
            {
                isGetQM = true;
            }
            else
            {
                return;
            }
            DynamicObjectCollection stkAcct = GetStkOrgAcctPeriod();
            string needTable = RptHelper.CreateTmpTableName(Context, tbNameList);
            // RptCommon.GetTraceHSInivBalDataTable fills needTable from the balance data, given
            // the organizations, periods, report table and _trackPeriods. Its return value is
            // passed on as the cardinality hint of later statements.
            int maxIden1 = RptCommon.GetTraceHSInivBalDataTable(this.Context, _stockOrgIds, stkAcct,
                _tmpRptTable, "FMATERIALID", isGetQM, _trackPeriods, needTable);
            string sqlIndex1 = string.Format("CREATE INDEX IX{0} ON {1}(FACCTSYSTEMID,FACCTPOLICYID,FSTOCKORGID,FYEAR,FPERIOD)",
                needTable.Replace("TMP", ""), needTable);
            DBUtils.Execute(Context, sqlIndex1);

            // Grouping always uses organization and material. Owner type and owner are added only
            // when both owner columns are grouped in the report, and stock only when
            // IsHsStockFields is set and stock is grouped. The same three lists drive the select,
            // the GROUP BY and the join back.
            List<string> selectFields = new List<string>();
            List<string> groupFields = new List<string>();
            List<string> wheFields = new List<string>();
            selectFields.Add("TD.FSTOCKORGID");
            selectFields.Add("TD.FMATERIALID");
            groupFields.Add("TD.FSTOCKORGID");
            groupFields.Add("TD.FMATERIALID");
            wheFields.Add("TD.FSTOCKORGID = TM.FSTOCKORGID ");
            wheFields.Add("TD.FMATERIALID = TM.FMATERIALID ");
            if (fields.Contains("FOWNERTYPEID") && fields.Contains("FOWNERID"))
            {
                selectFields.Add("TD.FCARGOOWNERTYPE");
                selectFields.Add("TD.FCARGOOWNERID");
                groupFields.Add("TD.FCARGOOWNERTYPE");
                groupFields.Add("TD.FCARGOOWNERID");
                wheFields.Add("TD.FCARGOOWNERTYPE = TM.FCARGOOWNERTYPE ");
                wheFields.Add("TD.FCARGOOWNERID = TM.FCARGOOWNERID ");
            }
            if (fields.Contains("FSTOCKID") && IsHsStockFields)
            {
                selectFields.Add("TD.FSTOCKID");
                groupFields.Add("TD.FSTOCKID");
                wheFields.Add("TD.FSTOCKID = TM.FSTOCKID ");
            }
            // The organization condition depends on the count: one id uses equality, fewer than 50
            // an IN list, and 50 or more a split table function fed by a parameter.
            string orgIds;
            if (_stockOrgIds.Count == 1)
            {
                orgIds = string.Format(" S.FSTOCKORGID = {0} ", _stockOrgIds[0]);
            }
            else if (_stockOrgIds.Count < 50)
            {
                orgIds = string.Format(" S.FSTOCKORGID IN ({0}) ", String.Join(",", new string[] { _stkOrgIdCollect }));
            }
            else
            {
                orgIds = string.Format(" S.FSTOCKORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM table(fn_StrSplit(@OrgId, ',',1)) b) ", _stockOrgIds.Count);
            }
            // On SQL Server, a CTE TD keeps the rows whose year and period are not later than the
            // period containing queryDate for each organization's default accounting system and
            // policy. TM then finds each group's highest FSTRPERIOD, and only rows of that period
            // are inserted.
            if (base.Context.DatabaseType == DatabaseType.SQLServer)
            {
                string singleSql = "";
                List<SqlParam> sqlparamLst = new List<SqlParam>();
                string QuOrgIds;
                // With 50 or more organizations, SQL Server receives the ids as a table-valued
                // parameter instead of a literal list.
                if (_stockOrgIds.Count >= 50)
                {
                    QuOrgIds = string.Format(" TOAD.FSUBORGID IN (SELECT b.FID FROM @FID_udt1 b) ");
                    sqlparamLst.Add(new SqlParam("@FID", KDDbType.udt_id, _stockOrgIds.Distinct().ToArray()));
                }
                else 
                {
                    QuOrgIds = orgIds.Replace("S.FSTOCKORGID", "TOAD.FSUBORGID");
                }
                singleSql = string.Format(@"/*dialect*/ 
WITH TD AS (SELECT {0} T.* FROM {1} T  
INNER JOIN (SELECT TBK.FACCTSYSTEMID,TBK.FACCTPOLICYID,AP.FYEAR,AP.FPERIOD,TBK.FSTOCKORGID 
 FROM T_BD_ACCOUNTCALENDAR AC INNER JOIN T_BD_ACCOUNTPERIOD AP ON AC.FID=AP.FID INNER JOIN T_FA_ACCTPOLICY PL ON PL.FACCTCALENDARID = AC.FID
 INNER JOIN (SELECT TOAE.FACCTSYSTEMID,TOAE.FDEFACCTPOLICY AS FACCTPOLICYID,TOAD.FSUBORGID AS FSTOCKORGID
			   FROM T_ORG_ACCTSYSENTRY TOAE INNER JOIN T_ORG_ACCOUNTSYSTEM TOA ON TOAE.FACCTSYSTEMID=TOA.FACCTSYSTEMID 
			   LEFT JOIN T_ORG_ACCTSYSDETAIL TOAD ON TOAE.FENTRYID=TOAD.FENTRYID 
			  WHERE {2} AND TOA.FISDEFAULT = '1' AND TOA.FFORBIDORID = 0
 )  TBK ON TBK.FACCTPOLICYID=PL.FACCTPOLICYID  WHERE AP.FPERIODSTARTDATE<= {3} AND AP.FPERIODENDDATE>= {3}) TP 
 ON T.FACCTSYSTEMID= TP.FACCTSYSTEMID AND T.FACCTPOLICYID = TP.FACCTPOLICYID AND T.FSTOCKORGID = TP.FSTOCKORGID
 AND (T.FYEAR < TP.FYEAR OR (T.FYEAR = TP.FYEAR AND T.FPERIOD <= TP.FPERIOD)))
INSERT INTO {4}({5},FAMOUNT,FQTY,FPRICEDIGITS,FAMOUNTDIGITS)
SELECT {6},TD.FAMOUNT,TD.FQTY,2 AS FPRICEDIGITS,2 AS FAMOUNTDIGITS FROM TD 
 INNER JOIN (SELECT MAX(TD.FSTRPERIOD) FSTRPERIOD,{6}  
               FROM TD GROUP BY {7}) TM
ON TD.FSTRPERIOD = TM.FSTRPERIOD AND {8} ",
    "", needTable, QuOrgIds, DateTimeFormatUtils.ToKSQlFormat(queryDate),
                    _tmpQcpTable, string.Join(",", selectFields).Replace("TD.", ""),
                    string.Join(",", selectFields), string.Join(",", groupFields), string.Join(" AND ", wheFields));
                DBUtils.Execute(Context, singleSql, sqlparamLst);
            }
            else
            {
                // Other databases write the same filtered period rows into a second table
                // needTable1 and index it. A second statement then inserts each group's rows with
                // the highest FSTRPERIOD.
                var realsql = "";
                List<SqlParam> sqlparamLst = new List<SqlParam>();
                string QuOrgIds;
                    if (_stockOrgIds.Count >= 50)
                    {
                        QuOrgIds = string.Format(" TOAD.FSUBORGID IN (SELECT /*+ cardinality(b {0})*/ FID FROM table(fn_StrSplit(@OrgId, ',',1)) b) ", _stockOrgIds.Count);
                        sqlparamLst.Add(new SqlParam("@OrgId", KDDbType.udt_id, _stockOrgIds.Distinct().ToArray()));
                    }
                    else
                    {
                        QuOrgIds = orgIds.Replace("S.FSTOCKORGID", "TOAD.FSUBORGID");
                    }
                    string needTable1 = RptHelper.CreateTmpTableName(Context, tbNameList);
                    realsql = string.Format(@"CREATE TABLE {0} (FSTRPERIOD VARCHAR(10),
FSTOCKORGID INT NOT NULL DEFAULT(0),
FMATERIALID INT,
FCARGOOWNERTYPE VARCHAR(36),
FCARGOOWNERID INT,
FSTOCKID INT,
FAMOUNT DECIMAL(23,10),
FQTY  DECIMAL(23,10),
FACCTSYSTEMID INT NOT NULL DEFAULT(0),
FACCTPOLICYID INT NOT NULL DEFAULT(0),
FYEAR INT NOT NULL DEFAULT(0),
FPERIOD INT NOT NULL DEFAULT(0)
)", needTable1);
                    DBUtils.Execute(Context, realsql);
                    realsql = string.Format(@"INSERT INTO {4} (FSTRPERIOD,FSTOCKORGID,FMATERIALID,FCARGOOWNERTYPE,FCARGOOWNERID,FSTOCKID,FAMOUNT,FQTY,FACCTSYSTEMID,FACCTPOLICYID,FYEAR,FPERIOD)
SELECT /*+ cardinality(T {0})*/ T.* FROM {1} T INNER JOIN (SELECT TBK.FACCTSYSTEMID,TBK.FACCTPOLICYID,AP.FYEAR,AP.FPERIOD,TBK.FSTOCKORGID 
        FROM T_BD_ACCOUNTCALENDAR AC INNER JOIN T_BD_ACCOUNTPERIOD AP ON AC.FID=AP.FID INNER JOIN T_FA_ACCTPOLICY PL ON PL.FACCTCALENDARID = AC.FID
       INNER JOIN (SELECT TOAE.FACCTSYSTEMID,TOAE.FDEFACCTPOLICY AS FACCTPOLICYID,TOAD.FSUBORGID AS FSTOCKORGID
			   FROM T_ORG_ACCTSYSENTRY TOAE INNER JOIN T_ORG_ACCOUNTSYSTEM TOA ON TOAE.FACCTSYSTEMID=TOA.FACCTSYSTEMID 
			   LEFT JOIN T_ORG_ACCTSYSDETAIL TOAD ON TOAE.FENTRYID=TOAD.FENTRYID 
			  WHERE {2} AND TOA.FISDEFAULT = '1' AND TOA.FFORBIDORID = 0
              )  TBK ON TBK.FACCTPOLICYID=PL.FACCTPOLICYID  WHERE AP.FPERIODSTARTDATE <= {3} AND AP.FPERIODENDDATE >= {3}) TP 
         ON T.FACCTSYSTEMID= TP.FACCTSYSTEMID AND T.FACCTPOLICYID = TP.FACCTPOLICYID AND T.FSTOCKORGID = TP.FSTOCKORGID
        AND (T.FYEAR < TP.FYEAR OR (T.FYEAR = TP.FYEAR AND T.FPERIOD <= TP.FPERIOD))",
                        maxIden1, needTable, QuOrgIds, DateTimeFormatUtils.ToKSQlFormat(queryDate), needTable1);
                    // The insert's return value replaces maxIden1 and becomes the cardinality hint
                    // of the final insert.
                    maxIden1 = DBUtils.Execute(Context, realsql, sqlparamLst);
                    sqlIndex1 = string.Format("CREATE INDEX IX{0} ON {1}(FMATERIALID,FSTRPERIOD,FSTOCKORGID,FCARGOOWNERTYPE,FCARGOOWNERID)",
                        needTable1.Replace("TMP", ""), needTable1);
                    DBUtils.Execute(Context, sqlIndex1);
                    realsql = string.Format(@"INSERT INTO {0}({3},FAMOUNT,FQTY,FPRICEDIGITS,FAMOUNTDIGITS)
SELECT /*+ cardinality(TD {1})*/ {4},TD.FAMOUNT,TD.FQTY,2 AS FPRICEDIGITS,2 AS FAMOUNTDIGITS 
FROM {2} TD INNER JOIN (SELECT MAX(TD1.FSTRPERIOD) FSTRPERIOD,{5}  
                   FROM {2} TD1 GROUP BY {6}) TM
ON TD.FSTRPERIOD = TM.FSTRPERIOD AND {7} ", _tmpQcpTable, maxIden1, needTable1, string.Join(",", selectFields).Replace("TD.", ""),
                        string.Join(",", selectFields), string.Join(",", selectFields).Replace("TD.", "TD1."),
                           string.Join(",", groupFields).Replace("TD.", "TD1."), string.Join(" AND ", wheFields));
                    DBUtils.Execute(Context, realsql);
                
            }
            // Both database paths end with the digit update and the material index.
            UpdatePriceDigits(orgCyTmpTable);
            CreateQcTbIndex();
        }

        private string UpdatePriceDigits(string orgCyTmpTable)
        {
            // Without a currency table, the default one for the report organizations is fetched.
            // The MERGE sets each opening row's digits to the largest price and amount digits
            // among its settlement organization's local currencies; unmatched organizations keep
            // 2. The SQL text is returned.
            if (string.IsNullOrWhiteSpace(orgCyTmpTable))
            {
                orgCyTmpTable = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(base.Context).
                          GetDefaultRateTypeAndCurrDataBySubOrgIds(base.Context, _stkOrgIdCollect, 0);
            }
            string strSql = string.Format(@"MERGE INTO {0} IT 
USING (SELECT T1.FSETTLEORGID,MAX(T2.FPRICEDIGITS) FPRICEDIGITS,MAX(T2.FAMOUNTDIGITS) FAMOUNTDIGITS
         FROM {1} T1 INNER JOIN T_BD_CURRENCY T2 ON T1.FLOCALCURRENCYID= T2.FCURRENCYID GROUP BY T1.FSETTLEORGID ) IT2 
ON (IT.FSTOCKORGID = IT2.FSETTLEORGID)
WHEN MATCHED THEN 
UPDATE SET IT.FPRICEDIGITS = IT2.FPRICEDIGITS,IT.FAMOUNTDIGITS=IT2.FAMOUNTDIGITS", _tmpQcpTable, orgCyTmpTable);
            DBUtils.Execute(base.Context, strSql);
            return strSql;
        }

        private DynamicObjectCollection GetStkOrgAcctPeriod()
        {
            DynamicObjectCollection result = null;
            // For each report organization under a default, not forbidden accounting system, lists
            // the system, main organization, default policy, calendar, and the year and period
            // whose dates contain queryDate. An organization in several such systems yields
            // several rows.
            string strSql = string.Format(@"SELECT TBK.FACCTSYSTEMID,TBK.FMAINORGID, TBK.FACCTPOLICYID, 
AP.FYEAR,AP.FPERIOD,TBK.FSTOCKORGID, AC.FID AS FCALENDARID  
 FROM T_BD_ACCOUNTCALENDAR AC 
 INNER JOIN T_BD_ACCOUNTPERIOD AP ON AC.FID=AP.FID 
 INNER JOIN T_FA_ACCTPOLICY PL ON PL.FACCTCALENDARID = AC.FID
 INNER JOIN 
 ( 
     SELECT TOAE.FACCTSYSTEMID,TOAE.FMAINORGID,TOAE.FDEFACCTPOLICY AS FACCTPOLICYID,TOAD.FSUBORGID AS FSTOCKORGID
     FROM T_ORG_ACCTSYSENTRY TOAE 
     INNER JOIN T_ORG_ACCOUNTSYSTEM TOA ON TOAE.FACCTSYSTEMID=TOA.FACCTSYSTEMID 
     LEFT JOIN T_ORG_ACCTSYSDETAIL TOAD ON TOAE.FENTRYID=TOAD.FENTRYID 
     WHERE TOA.FISDEFAULT = '1' AND TOAD.FSUBORGID in ( {0} ) AND TOA.FFORBIDORID = 0
 )  TBK ON TBK.FACCTPOLICYID=PL.FACCTPOLICYID
 AND AP.FPERIODSTARTDATE<={1} AND AP.FPERIODENDDATE>={1} ", _stkOrgIdCollect, DateTimeFormatUtils.ToKSQlFormat(queryDate));
            result = DBUtils.ExecuteDynamicObject(base.Context, strSql);
            return result;
        }

        private DynamicObjectCollection GetNextAcctPeriod(List<long> acctPolicyIds, int year, int period)
        {
            // Encodes year and period as a sortable key with a two-digit period, e.g. year Y with
            // period 3 gives Y followed by "03", and period 11 gives Y followed by "11".
            string yearPeriod = year.ToString() + (period > 9 ? period.ToString() : ("0" + period.ToString()));
            // For each policy, numbers the periods whose key is greater than the reference in
            // ascending key order and keeps row 1, the next period; a policy with no later period
            // returns no row.
            string sql = @"SELECT TB.* FROM (SELECT b.FACCTPOLICYID AS FACCTPOLICYID,a.FYEAR,a.FPERIOD,ROW_NUMBER() OVER(PARTITION BY b.FACCTPOLICYID ORDER BY b.FACCTPOLICYID,CONVERT(VARCHAR(10),a.FYEAR)||(CASE WHEN a.FPERIOD>9 THEN CONVERT(VARCHAR(10),a.FPERIOD) ELSE '0'||CONVERT(VARCHAR(10),a.FPERIOD) END)) ROWINDEX  
                                  FROM T_BD_ACCOUNTPERIOD a JOIN T_FA_ACCTPOLICY b ON b.FACCTCALENDARID=a.FID
                                  WHERE b.FACCTPOLICYID IN ({0}) AND CONVERT(VARCHAR(10),a.FYEAR)||(CASE WHEN a.FPERIOD>9 THEN CONVERT(VARCHAR(10),a.FPERIOD) ELSE '0'||CONVERT(VARCHAR(10),a.FPERIOD) END)>'{1}') TB 
                                  WHERE TB.ROWINDEX=1";
            sql = string.Format(sql, string.Join(",", acctPolicyIds), yearPeriod);
            return DBUtils.ExecuteDynamicObject(base.Context, sql);
        }

        /// <summary>
        /// 填充分页用的临时表数据
        /// </summary>
        /// <returns></returns>
        private DataTable FillPageDt(string strFlexSql)
        {
            #region 分页
            string sPageSql = string.Empty;
            // Page keys are the distinct values in _tmpRptTable. Owners of types other than
            // BD_Supplier and BD_Customer sort with weight 0, before suppliers (100) and customers
            // (200), then by owner number.
            if (isPageByOwner)
            {
                if (isPageByStockOrg)
                {
                    sPageSql = string.Format(@"SELECT  DISTINCT FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOWNERTYPEID,FOWNERID,FOwnerNumber,FOwnerName
                        ,(CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) AS FORDERBY
                        FROM {0} TV ORDER BY FStockOrgNumber,FORDERBY,FOwnerNumber ", _tmpRptTable);
                }
                else
                {
                    sPageSql = string.Format(@"SELECT DISTINCT FOWNERTYPEID,FOWNERID,FOwnerNumber,FOwnerName
                        ,(CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) AS FORDERBY
                        FROM {0} TV ORDER BY FORDERBY,FOwnerNumber ", _tmpRptTable);
                }
            }
            else if (isPageByStockOrg)
            {
                sPageSql = string.Format(@"SELECT DISTINCT FSTOCKORGID,FStockOrgNumber,FStockOrgName
                        FROM {0} TV  ORDER BY FStockOrgNumber", _tmpRptTable);
            }
            else
            {//不分页的情况下，构造虚拟的分页SQL
                sPageSql = "SELECT 1 AS FPAGE ";
            }
            #endregion
            DataSet ds = DBUtils.ExecuteDataSet(base.Context, sPageSql);
            DataTable dtPage = ds.Tables[0];
            //新增还原繁忙状态的方法,如果是繁忙状态，此时不能调用GetData获取数据行，这个时候会显示上一次的数据，并且数据行会重新生成一份，会造成数据行的重复
            _isBusy = false;
            return dtPage;
        }

        /// <summary>
        ///  填充报表表数据
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="minDate"></param>
        /// <param name="strFlexSql"></param>
        private void FillRptData(IRptParams filter, DateTime minDate, string strFlexSql, string fields)
        {

            // A fresh staging table is named for each run that has a filter, so rows can be
            // filtered after their calculated columns exist.
            if (!string.IsNullOrWhiteSpace(_filterStr))
            {
                if (!string.IsNullOrWhiteSpace(_tmpQuickTable))
                {
                    RptHelper.DropTmpTable(_ctx, _tmpQuickTable);
                }
                _tmpQuickTable = RptHelper.CreateTmpTableName(_ctx, tbNameList);
            }

            // The report table is recreated on every run.
            if (!string.IsNullOrWhiteSpace(_tmpRptTable))
            {
                RptHelper.DropTmpTable(_ctx, _tmpRptTable);
            }
            _tmpRptTable = RptHelper.CreateTmpTableName(this._ctx, this.tbNameList);
            string strSql = string.Empty;
            string befStr = " ";
            // Row source of the main insert: the aging result rows grouped per inventory id and
            // dimensions with base quantity summed, plus the negative balances from the balance
            // table, which take their stock units from the material tables. Outside range mode
            // FDAYS is kept, and negative rows get the 99999 marker.
            string resStr = string.Format(@"(SELECT FINVID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,
FSTOCKSTATUSID,FAUXPROPID,FLOTNO,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FPROJECTNO,FBASEUNITID,SUM(FBASEQTY) FBASEQTY,FUNITID,FSTOREURNUM,FSTOREURNOM{1}
FROM {0} GROUP BY FINVID,FMATERIALID,FSTOCKORGID,FOWNERTYPEID,FOWNERID,FKEEPERTYPEID,FKEEPERID,FSTOCKID,FSTOCKLOCID,FSTOCKSTATUSID,FAUXPROPID,FLOTNO,
FPRODUCEDATE,FEXPIRYDATE,FBOMID,FMTONO,FPROJECTNO,FBASEUNITID,FUNITID,FSTOREURNUM,FSTOREURNOM{1} UNION ALL
SELECT T0.FINVID,T0.FMATERIALID,T0.FSTOCKORGID,T0.FOWNERTYPEID,T0.FOWNERID,T0.FKEEPERTYPEID,T0.FKEEPERID,T0.FSTOCKID,T0.FSTOCKLOCID,
T0.FSTOCKSTATUSID,T0.FAUXPROPID,T0.FLOTNO,T0.FPRODUCEDATE,T0.FEXPIRYDATE,T0.FBOMID,T0.FMTONO,T0.FPROJECTNO,T1.FBASEUNITID,T0.FBASEQTY,T2.FSTOREUNITID FUNITID,T2.FSTOREURNUM,T2.FSTOREURNOM{2}
FROM {3} T0 INNER JOIN T_BD_MATERIALBASE T1 ON T0.FMATERIALID = T1.FMATERIALID INNER JOIN T_BD_MATERIALSTOCK T2 ON T0.FMATERIALID = T2.FMATERIALID WHERE T0.FBASEQTY < 0 )",
            _ageDataTableName, _showRange ? "" : ",FDAYS", _showRange ? "" : ",99999 FDAYS", _ageBalTableName);
            // Age in days is the raw FDAYS, or FDAYS + 1 when the current day counts as day one
            // (e.g. 0 becomes 1); 99999 stays as it is. In range mode age is the constant 0.
            if (!_showRange)
            {
                if (_curDateIsOne)
                {//天以内时，加1天
                    befStr = " CASE WHEN I.FDAYS < 99999 THEN I.FDAYS + 1 ELSE 99999 END ";
                }
                else
                {
                    befStr = " CASE WHEN I.FDAYS < 99999 THEN I.FDAYS ELSE 99999 END ";
                }
            }
            // Initial dull days are 0 in range mode. Otherwise they use the same day count, with
            // 99999 turned into 99999999999; CalDullDays later overwrites the rows that have an
            // out date.
            string endDayStr = "";
            if (_showRange)
            {
                endDayStr = " 0 ";
            }
            else
            {
                if (_curDateIsOne)
                {//天以内时，加1天
                    endDayStr = " CASE WHEN I.FDAYS < 99999 THEN I.FDAYS + 1 ELSE 99999999999 END ";
                }
                else
                {
                    endDayStr = " CASE WHEN I.FDAYS < 99999 THEN I.FDAYS ELSE 99999999999 END ";
                }
            }
            // Select list of one report row: localized owner and keeper type names, master data
            // names, blank aux property and location placeholders, zero prices, and amounts with 2
            // digits until pricing. Stock quantity is base quantity times FSTOREURNOM/FSTOREURNUM
            // rounded to the stock unit precision, e.g. 10 with FSTOREURNUM 12 and FSTOREURNOM 1
            // gives 0.83 at precision 2.
            StringBuilder sb1 = new StringBuilder(
                string.Format(@"SELECT 
                    I.FINVID,                       --库存ID
                    I.FSTOCKORGID,                    --库存组织ID
		            O.FNUMBER FSTOCKORGNUMBER,	    --库存组织编码
		            OL.FNAME FSTOCKORGNAME,		--库存组织名称
		            I.FOWNERTYPEID,	    --货主类别ID
                    CASE WHEN I.FOWNERTYPEID = 'BD_Supplier' THEN N'{0}' WHEN I.FOWNERTYPEID = 'BD_Customer' THEN N'{1}' ELSE N'{2}' END AS FOWNERTYPENAME,
		            I.FOWNERID,						--货主ID
		            VO.FNUMBER FOWNERNUMBER,		--货主编码
		            VOL.FNAME FOWNERNAME,			--货主名称
                    I.FKEEPERTYPEID,						--保管者类型    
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
                    I.FSTOCKSTATUSID,						--库存状态
                    ST.FNUMBER AS FSTOCKSTATUSNUMBER,    --库存状态编码
                    STL.FNAME AS FSTOCKSTATUSNAME,    --库存状态名称
		            I.FSTOCKLOCID,		--仓位ID
                    N' ' FSTOCKLOC,                --仓位
                    I.FSTOCKLOCID AS FSTOCKLOCIDR,		
                    TBAL.FOUTDATE,      --最后出库日期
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
                    TO_DECIMAL(0.0,23,10) AS FBASEPRICE
                    ,TO_DECIMAL(0.0,23,10) AS FPRICE
                    ,TO_DECIMAL(0.0,23,10) AS FAMOUNT
                    ,2 AS FPRICEDECIMAL
                    ,2 AS FAMOUNTDECIMAL
                    ,{3} AS FAGEDAYS     
                    ,{4} AS FDULLDAYS           
                    {5}  ",
            ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM),
            ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM),
            ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM),
            _showRange ? "0" : befStr, endDayStr, _intervalStr.Count() > 0 ? ("," + string.Join(",", _intervalStr)) : ""));

            // Rows go to _tmpRptTable directly, or to the staging table when a filter is set.
            // Because of the inner joins, a row is dropped when its inventory id has no balance
            // row in TBAL, or when its organization, material, base unit or stock is missing.
            StringBuilder sb = new StringBuilder(string.Format(@" INTO {1} FROM {2} I 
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
", this.Context.UserLocale.LCID, string.IsNullOrWhiteSpace(_filterStr) ? _tmpRptTable : _tmpQuickTable, resStr, _ageBalTableName));
            // The material group and category columns are appended to both halves, the select list
            // and the joins, before the halves are concatenated.
            sb1.Append(",M.FMATERIALGROUP FMATERIALGROUP, GL.FNAME AS FMATERIALGROUPNAME");
            sb.AppendFormat(" LEFT JOIN T_BD_MATERIALGROUP_L AS GL ON GL.FID=M.FMATERIALGROUP AND GL.FLOCALEID={0} ", _localeID);
            sb1.Append(",G.FNUMBER AS FMATERIALGROUP_FNUMBER");
            sb.AppendLine(" LEFT JOIN T_BD_MATERIALGROUP AS G ON G.FID=M.FMaterialGroup ");
            sb1.Append(", MB.FCATEGORYID, CL.FNAME AS FMATERIALTYPENAME");
            sb.AppendFormat(" LEFT JOIN T_BD_MATERIALCATEGORY_L CL ON MB.FCATEGORYID=CL.FCATEGORYID AND CL.FLOCALEID={0} ", _localeID);
            // Rows with zero base quantity are dropped; _preFilter adds the organization, number
            // range and forbid status conditions.
            string sWhere = string.Format(@"  WHERE I.FBASEQTY<>0 {0}",
                _preFilter);
            strSql = sb1.ToString() + sb.ToString() + sWhere;
              
            DBUtils.Execute(_ctx, strSql);
            // Out date and dull days are computed before the filtered copy, so a filter on
            // FOUTDATE or FDULLDAYS sees the final values.
            ReCalLastOutDate(filter, string.IsNullOrWhiteSpace(_filterStr) ? _tmpRptTable : _tmpQuickTable);
            CalDullDays(filter, string.IsNullOrWhiteSpace(_filterStr) ? _tmpRptTable : _tmpQuickTable);
            // The filter is applied under alias TV together with the flex joins; only matching
            // rows reach _tmpRptTable.
            if (!string.IsNullOrWhiteSpace(_filterStr))
            {
                this.CreateQuickTmpTablIndex();
                strSql = string.Format(@"SELECT TV.* INTO {0} FROM {1} TV {2}
                        WHERE {3}", _tmpRptTable, _tmpQuickTable, strFlexSql, _filterStr);
                DBUtils.Execute(_ctx, strSql);
            }

            CreateTmpRptTablIndex();

            // Currency data for the report organizations; the table is registered for dropping and
            // reused by every digit update below.
            string orgCyTmpTable = IxbeNo.BD.Contracts.ServiceFactory.GetService<IFINServiceForCommon>(base.Context).
                          GetDefaultRateTypeAndCurrDataBySubOrgIds(base.Context, _stkOrgIdCollect, 0);
            tbNameList.Add(orgCyTmpTable);

            // Sets each row's price and amount digits from its settlement organization's local
            // currencies; rows of unmatched organizations keep 2.
            strSql = string.Format(@"MERGE INTO {0} IT 
USING (SELECT T1.FSETTLEORGID,MAX(T2.FPRICEDIGITS) FPRICEDIGITS,MAX(T2.FAMOUNTDIGITS) FAMOUNTDIGITS
         FROM {1} T1 INNER JOIN T_BD_CURRENCY T2 ON T1.FLOCALCURRENCYID= T2.FCURRENCYID GROUP BY T1.FSETTLEORGID ) IT2 
ON (IT.FSTOCKORGID = IT2.FSETTLEORGID)
WHEN MATCHED THEN 
UPDATE SET IT.FPRICEDECIMAL = IT2.FPRICEDIGITS,IT.FAMOUNTDECIMAL=IT2.FAMOUNTDIGITS", _tmpRptTable, orgCyTmpTable);
            DBUtils.Execute(base.Context, strSql);
            // Chooses the opening balance builder: the multi-period one for the opening or closing
            // average when zero prices fall back to the last in price, the single-period one
            // otherwise. The single-period builder returns at once for sources that are not
            // averages.
            if ((_priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdQcAvgPrice
                || _priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdQmAvgPrice)
                && _qcZeroPriceType == (int)StockRptEnums.Enu_ZeroQcPriceType.LastInPrice)
            {//增加货主
                CreateQcpTableDataNew(fields, orgCyTmpTable);
            }
            else
            {
                CreateQcpTableData(orgCyTmpTable);
            }
            // For the three average sources, one average per balance group is
            // SUM(FAMOUNT)/SUM(FQTY) from the opening table, limited to materials in the report.
            // It becomes the base price, amount is base quantity times it, and stock price is
            // amount over stock quantity; e.g. average 5, base quantity 12 and stock quantity 1
            // give amount 60 and stock price 60.
            if ( (_priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdQcAvgPrice
                || _priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdQmAvgPrice
                || _priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdNextAvgPrice))
            {//增加货主
                StringBuilder sqlBuilder = new StringBuilder();
                List<string> selectFields = new List<string>();
                List<string> groupFields = new List<string>();
                List<string> wheFields = new List<string>();
                selectFields.Add("FSTOCKORGID");
                selectFields.Add("FMATERIALID");
                groupFields.Add("FSTOCKORGID");
                groupFields.Add("FMATERIALID");
                wheFields.Add("IT2.FSTOCKORGID=IT.FSTOCKORGID ");
                wheFields.Add("IT2.FMATERIALID=IT.FMATERIALID ");
                // Owner and stock join the match under the same conditions the opening builders
                // used, so both sides are grouped alike.
                if (fields.Contains("FOWNERTYPEID") && fields.Contains("FOWNERID"))
                {
                    selectFields.Add("FCARGOOWNERTYPE");
                    selectFields.Add("FCARGOOWNERID");
                    groupFields.Add("FCARGOOWNERTYPE");
                    groupFields.Add("FCARGOOWNERID");
                    wheFields.Add("IT.FOWNERTYPEID = IT2.FCARGOOWNERTYPE ");
                    wheFields.Add("IT.FOWNERID = IT2.FCARGOOWNERID ");
                }
                if (fields.Contains("FSTOCKID") && IsHsStockFields)
                {
                    selectFields.Add("FSTOCKID");
                    groupFields.Add("FSTOCKID");
                    wheFields.Add("IT.FSTOCKID = IT2.FSTOCKID ");
                }

                // The decimal type, null function, length function and closing semicolon differ
                // between SQL Server and other databases, hence the dialect statement.
                string sDecimal = _ctx.DatabaseType == DatabaseType.SQLServer ? "DECIMAL" : "NUMBER";
                string sisNull = _ctx.DatabaseType == DatabaseType.SQLServer ? "ISNULL" : "NVL";
                string sqlInBalPriSelectAmount = string.Format(" CAST(IT2.FAVGAMOUNT AS {0}(23,10)) ", sDecimal);
                string sqlInBalPriFormatAmountIfZero = string.Format("CAST((CASE WHEN IT.FQTY=0 THEN 0 ELSE CAST(IT2.FAVGAMOUNT*IT.FBaseQty AS {0}(23,10))/IT.FQTY END) AS {0}(23,10))",
                    sDecimal);
                string sqlInBalPriAmt = string.Format("CAST(IT2.FAVGAMOUNT*IT.FBaseQty AS {0}(23,10))", sDecimal);
                string Length = _ctx.DatabaseType == DatabaseType.SQLServer ? "LEN" : "LENGTH";
                // When the summed quantity is below 0.001 and a digit-length estimate from the
                // quantity and the amount's integer part exceeds 12, the price is 0 instead of the
                // quotient. Digits come from the opening rows when present.
                strSql = string.Format(@"/*dialect*/ 
                                merge into {0} IT using (SELECT {8}
                                                            ,FPRICEDIGITS , FAMOUNTDIGITS
                                                            ,(CASE WHEN SUM(FQTY)=0 THEN 0 
                                                                   WHEN SUM(FQTY)<0.001 AND ({11}(RTRIM(REPLACE(SUM(FQTY),'0',' ')))-2+{11}(FLOOR(ABS(SUM(FAMOUNT)))))>12 THEN 0 
                                                              ELSE CAST(CAST(SUM(FAMOUNT) AS {7}(23,10))/SUM(FQTY) AS {7}(23,10)) END) AS FAVGAMOUNT
                                                    FROM {1}
                                                    WHERE EXISTS (SELECT 1 FROM {0} T3 WHERE T3.FMATERIALID = {1}.FMATERIALID)
                                                    GROUP BY {9} ,FPRICEDIGITS,FAMOUNTDIGITS) IT2
                                ON ({10})
                                WHEN MATCHED THEN UPDATE SET 
                                    IT.FBasePrice = {2}, IT.FPrice = {3}, IT.FAmount = {4}, 
                                    IT.FPriceDecimal = {5}(IT2.FPRICEDIGITS,IT.FPriceDecimal), IT.FAmountDecimal = {5}(IT2.FAMOUNTDIGITS,IT.FAmountDecimal) {6} ",
                                    _tmpRptTable, _tmpQcpTable, sqlInBalPriSelectAmount,
                    sqlInBalPriFormatAmountIfZero, sqlInBalPriAmt, sisNull, _ctx.DatabaseType == DatabaseType.SQLServer ? ";" : "", sDecimal,
                    string.Join(",", selectFields), string.Join(",", groupFields), string.Join(" AND ", wheFields),Length);

                DBUtils.Execute(base.Context, strSql);
                // If rows are still at price 0, only those rows take the latest in bill price, or
                // the latest out bill price for LastOutPrice; prices already found are kept.
                if (_qcZeroPriceType == (int)StockRptEnums.Enu_ZeroQcPriceType.LastInOutPrice)
                {
                    strSql = string.Format("SELECT 1 FROM {0} WHERE FBasePrice = 0 ", _tmpRptTable);
                    if (DBUtils.ExecuteScalar(base.Context, strSql, 0) > 0)
                    {
                        MergeNewInOutPrice(filter, minDate, true, true, orgCyTmpTable);
                    }
                }
                else  if (_qcZeroPriceType == (int)StockRptEnums.Enu_ZeroQcPriceType.LastOutPrice)
                {
                    strSql = string.Format("SELECT 1 FROM {0} WHERE FBasePrice = 0 ", _tmpRptTable);
                    if (DBUtils.ExecuteScalar(base.Context, strSql, 0) > 0)
                    {
                        MergeNewInOutPrice(filter, minDate, true, false, orgCyTmpTable);
                    }
                }
            }
            else if (_priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdNewInPrice)
            {
                MergeNewInOutPrice(filter, minDate, false, true, orgCyTmpTable);
            }
            else if (_priceSource == (int)StockRptEnums.Enu_QcSrcPrice.KdNewOutPrice)
            {
                MergeNewInOutPrice(filter, minDate, false, false, orgCyTmpTable);
            }

            List<SqlObject> lstSql = new List<SqlObject>();
            List<SqlParam> paramList = new List<SqlParam>();
            // Final rounding to each row's own digits, done before the buckets use FBasePrice.
            DBUtils.Execute(base.Context, string.Format("UPDATE {0} SET FAMOUNT = ROUND(FAMOUNT, FAmountDecimal),FBasePrice = ROUND(FBasePrice, FPriceDecimal),FPrice = ROUND(FPrice, FPriceDecimal) ", _tmpRptTable));
            // Range mode spreads each row over its buckets; the statements are collected and run
            // together in one batch in list order.
            if (_showRange && _intervalInfoList.Count > 0)
            {
                lstSql.Clear();
                StringBuilder upSb = new StringBuilder();
                StringBuilder lsSb = new StringBuilder();

                StringBuilder amtSb = new StringBuilder();
                StringBuilder sbSum = new StringBuilder();
                // Every bucket except the last gets its quantities by summing the aging rows per
                // FINVID whose FDAYS lies between DownDay and UpperDay inclusive. Its amount is
                // that base quantity times FBasePrice, rounded to the row's amount digits.
                int index = _intervalInfoList.Count - 1;
                for (int i = 0; i < index; i++)
                {
                    // The subtraction texts for base quantity, stock quantity and amount grow by
                    // one term per bucket here, for use in the remainder step.
                    var item = _intervalInfoList[i];
                    //update
                    strSql = string.Format(@"MERGE INTO {0} IT 
USING (SELECT SUM(FBASEQTY) FBASEQTY,FINVID FROM {4} WHERE FDAYS >= @BegDays AND FDAYS <= @EndDays GROUP BY FINVID) IT2
ON (IT.FINVID = IT2.FINVID)
WHEN MATCHED THEN UPDATE 
SET IT.{1} = IT2.FBASEQTY,IT.{2} = ROUND(TO_DECIMAL(TO_DECIMAL(IT2.FBASEQTY * IT.FSTOREURNOM,23,10) / IT.FSTOREURNUM, 23,10), IT.FPRECISION),
IT.{3} = ROUND(TO_DECIMAL(IT2.FBASEQTY*IT.FBasePrice,23,10), IT.FAmountDecimal) ",
        _tmpRptTable, item.BaseQtyKey, item.QtyKey, item.AmountKey, _ageDataTableName);
                    List<SqlParam> dayRangeParams = new List<SqlParam>();
                    // With _curDateIsOne the bounds drop by 1 to match raw FDAYS, so a bucket from
                    // 1 to 30 reads FDAYS 0 to 29.
                    dayRangeParams.Add(new SqlParam("@BegDays", KDDbType.Int32, _curDateIsOne ? item.DownDay - 1 : item.DownDay));
                    dayRangeParams.Add(new SqlParam("@EndDays", KDDbType.Int32, _curDateIsOne ? item.UpperDay - 1 : item.UpperDay));
                    lstSql.Add(new SqlObject(strSql, dayRangeParams));
                    upSb.AppendFormat(" - {0}", item.BaseQtyKey);
                    lsSb.AppendFormat(" - {0}", item.QtyKey);
                    sbSum.AppendFormat(" - {0}", item.AmountKey);
                    amtSb.AppendFormat("- {0} ", item.AmountKey);
                }
                // amtSb also receives the last bucket's amount so that it subtracts every bucket
                // amount; upSb, lsSb and sbSum stop before the last bucket.
                amtSb.AppendFormat("- {0} ", _intervalInfoList[index].AmountKey);


                //1年以上由于没时间限制，需要单独操作
                strSql = string.Format(@"UPDATE {0} SET {1} = FBASEQTY{2}, {3}= FQTY{4}, {5}=FAMOUNT{6} ",
                    _tmpRptTable, _intervalInfoList[index].BaseQtyKey, upSb.Length > 0 ? upSb.ToString() : "", _intervalInfoList[index].QtyKey,
                    lsSb.Length > 0 ? lsSb.ToString() : "", _intervalInfoList[index].AmountKey, sbSum.Length > 0 ? sbSum.ToString() : "");
                // The last bucket has no upper bound and takes the row total minus all other
                // buckets, e.g. a total of 100 with buckets of 30 and 50 leaves 20.
                lstSql.Add(new SqlObject(strSql, new List<SqlParam>()));

                // For a positive row, a last bucket whose remainder is not positive in either
                // quantity is cleared, and the next statement sets a negative last amount to 0.
                strSql = string.Format(@"UPDATE {0} SET {1} = 0, {2} = 0, {3} = 0 WHERE FBASEQTY > 0 AND ({1} <= 0 OR {2} <= 0 ) ",
            _tmpRptTable, _intervalInfoList[index].BaseQtyKey, _intervalInfoList[index].QtyKey, _intervalInfoList[index].AmountKey);
                lstSql.Add(new SqlObject(strSql, new List<SqlParam>()));

                strSql = string.Format(@"UPDATE {0} SET {1} = 0 WHERE FBASEQTY > 0 AND {1} < 0",
                    _tmpRptTable, _intervalInfoList[index].AmountKey);
                lstSql.Add(new SqlObject(strSql, new List<SqlParam>()));

                // Any bucket with nonzero quantities adds FAMOUNT minus the sum of all bucket
                // amounts when the two differ. The first such bucket in DownDay order absorbs the
                // difference, after which the sums agree and later statements leave the row alone;
                // e.g. 100.00 split as 33.33 three times makes the first bucket 33.34.
                foreach (var item in _intervalInfoList)
                {
                    //默认金额 需要调整为汇总的金额
                    strSql = string.Format(@"UPDATE {0} SET {1} = {1} + FAMOUNT {2} WHERE {3} <> 0 AND {4} <> 0 AND FAMOUNT <> {5} ",
                        _tmpRptTable, item.AmountKey, amtSb.ToString(), item.QtyKey, item.BaseQtyKey, amtSb.ToString(1, amtSb.Length - 1).Replace("-", "+"));
                    lstSql.Add(new SqlObject(strSql, new List<SqlParam>()));

                }
                DBUtils.ExecuteBatch(base.Context, lstSql);
            }
        }

        private void ReCalLastOutDate(Kingdee.BOS.Core.Report.IRptParams filter, string tmpTableName)
        {
            // Runs only when dimensions are set and FOUTDATE or FDULLDAYS is among the visible
            // columns.
            if (string.IsNullOrWhiteSpace(_outDateDims))
            {
                return;
            }

            bool isExists = false;
            foreach (var item in filter.FilterParameter.ColumnInfo)
            {
                if (StringUtils.EqualsIgnoreCase(item.Key, "FOUTDATE") || StringUtils.EqualsIgnoreCase(item.Key, "FDULLDAYS"))
                {
                    isExists = true;
                    break;
                }
            }
            if (!isExists)
            {
                return;
            }

            // Dimensions missing from the target table are skipped; if none remain, nothing is
            // updated.
            string[] dims = _outDateDims.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            HashSet<string> tableColumns = GetTableColumns(tmpTableName);

            StringBuilder sbDim = new StringBuilder();
            StringBuilder sbWhe = new StringBuilder();
            foreach (string str in dims)
            {
                if (!tableColumns.Contains(str.Trim()))
                {
                    continue;
                }
                sbDim.AppendFormat("{0},", str);
                // Production and expiry dates can be null, so both sides are compared with nulls
                // replaced by the same fixed timestamp, letting two nulls match.
                if (str == "FProduceDate" || str == "FExpiryDate")
                {
                    sbWhe.Append(" AND ISNULL(IT." + str + ", {ts '1900-01-01 00:00:00'}) = ISNULL(IT1." + str + ", {ts '1900-01-01 00:00:00'}) ");
                }
                else
                {
                    sbWhe.AppendFormat(" AND IT.{0} = IT1.{0} ", str);
                }

            }
            if (sbDim.Length == 0)
            {
                return;
            }
            // Each row's FOUTDATE becomes the latest out date in the balance table among rows
            // sharing its dimensions, limited to materials in the target table; cutting four
            // characters removes the leading ' AND'. With the default dimensions
            // FStockOrgId,FMaterialId,FStockId, all lots and locations of a material in one stock
            // share one date.
            string strSql = string.Format(@"MERGE INTO {0} IT 
USING (SELECT {1} MAX(FOUTDATE) FOUTDATE FROM {4} WHERE FMATERIALID IN (SELECT FMATERIALID FROM {0} ) GROUP BY {2} ) IT1
ON ({3}) WHEN MATCHED THEN UPDATE 
SET IT.FOUTDATE = IT1.FOUTDATE", tmpTableName, sbDim.ToString(), sbDim.ToString(0, sbDim.Length - 1),
      sbWhe.ToString(4, sbWhe.Length - 4), _ageBalTableName);
            DBUtils.Execute(base.Context, strSql);

        }

        private HashSet<string> GetTableColumns(string tableName)
        {
            // Reads only the schema through a query that returns no rows; names compare
            // case-insensitively, so FMaterialId matches FMATERIALID.
            HashSet<string> columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            DataSet ds = DBUtils.ExecuteDataSet(base.Context, string.Format("SELECT * FROM {0} WHERE 1 = 0", tableName));
            foreach (DataColumn col in ds.Tables[0].Columns)
            {
                columns.Add(col.ColumnName);
            }
            return columns;
        }

        /// <summary>
        /// 计算呆滞天数
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tmpTableName"></param>
        private void CalDullDays(IRptParams filter, string tmpTableName)
        {
            // Needed when FDULLDAYS is visible or when any filter is set, since the filter may
            // test it.
            bool isExists = false;
            foreach (var item in filter.FilterParameter.ColumnInfo)
            {
                if (StringUtils.EqualsIgnoreCase(item.Key, "FDULLDAYS"))
                {
                    isExists = true;
                    break;
                }
            }
            if (string.IsNullOrWhiteSpace(_filterStr) && !isExists)
            {
                return;
            }
            // Dull days are the whole days from the out date to queryDate, e.g. an out date 10
            // days earlier gives 10; rows without an out date keep the initial value written by
            // FillRptData.
            string strSql = string.Format("UPDATE {0} SET FDULLDAYS = DATEDIFF(DD,FOUTDATE, @QueryDate) WHERE FOUTDATE IS NOT NULL", tmpTableName);
            List<SqlParam> paramList = new List<SqlParam>();
            paramList.Add(new SqlParam("@QueryDate", KDDbType.DateTime, this.queryDate));
             DBUtils.Execute(base.Context, strSql, paramList);
        }

        private void CreateNewpTableIndex()
        {
            // Material index on the latest price table, named like the others with IM in place of
            // TMP.
            string strSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)",
                _tmpNewpTable.ToUpper().Replace("TMP", "IM"), _tmpNewpTable);
            DBUtils.Execute(base.Context, strSql);

        }

        private string GetJoinFelxSql()
        {
            // 辅助属性辅助临时表
            StringBuilder join_ReportTable = new StringBuilder();
            string sqlInfo = string.Empty;
            IBDFlexService srvFlex = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(base.Context);
            // When the filter mentions aux properties, a flex table is built from the distinct ids
            // in the aging result and left-joined under alias TV, so the filter can test aux
            // property values. The table is registered for dropping, and stock locations are
            // handled the same way below.
            if (_filterStr.ToUpperInvariant().IndexOf("FAUXPROPID") > 0)
            {
                sqlInfo = string.Format("select distinct FAUXPROPID from {0} ", _ageDataTableName);
                IList<long> auxPropIds = DBUtils.ExecuteDynamicObject(base.Context, sqlInfo).Select(p => Convert.ToInt64(p["FAUXPROPID"])).ToList();
                tempAuxTableName = srvFlex.CreateAuxPropData(base.Context, this.auxPropDatas, auxPropIds, "FAUXPROPID", 1);
                if (!string.IsNullOrEmpty(tempAuxTableName))
                {
                    join_ReportTable.AppendFormat("  LEFT JOIN {0} ON TV.FAUXPROPID={0}.FAUXPROPID  ", tempAuxTableName);
                    tbNameList.Add(tempAuxTableName);
                }
            }
            if (_filterStr.ToUpperInvariant().IndexOf("FSTOCKLOCID") > 0)
            {
                sqlInfo = string.Format("select distinct FSTOCKLOCID from {0} ", _ageDataTableName);
                IList<long> stockLocIds = DBUtils.ExecuteDynamicObject(base.Context, sqlInfo).Select(p => Convert.ToInt64(p["FSTOCKLOCID"])).ToList();
                tempStockLocTableName = srvFlex.CreateAuxPropData(base.Context, this.stockLocDatas, stockLocIds, "FSTOCKLOCID", 0);
                if (!string.IsNullOrEmpty(tempStockLocTableName))
                {
                    join_ReportTable.AppendFormat("  LEFT JOIN {0} ON TV.FSTOCKLOCID={0}.FSTOCKLOCID  ", tempStockLocTableName);
                    tbNameList.Add(tempStockLocTableName);
                }
            }
            return join_ReportTable.ToString();
        }

        /// <summary>
        /// 设置过滤条件.
        /// </summary>
        /// <param name="filter"></param>
        private void SetFilter(IRptParams filter)
        {
            // Rebuilds all per-run filter state; SetQuickFilter runs first because GetOutRangeName
            // and the later steps need the scheme values it loads.
            DynamicObject objParams = filter.FilterParameter.CustomFilter;
            #region 获取参数

            lstSqlKey = new List<string>();
            SetQuickFilter(objParams);
            GetOutRangeName();
            _supperFilter = filter.FilterParameter.FilterString.Trim().Replace("$$", "");
            _isShowFBaseQty = false;
            _isShowFStockQty = false;
            _isShowAmout = false;
            if (filter.FilterParameter.SummaryRows.Count > 0)
            {

                this.ReportProperty.IsDefaultOnlyDspSumAndDetailData = false;
            }
            else
            {

                this.ReportProperty.IsDefaultOnlyDspSumAndDetailData = true;
            }
            
            // Collects the material group, category, ERP class and keeper keys from summary rows,
            // visible columns and the filter text into lstSqlKey, each key once. Visible FBASEQTY,
            // FQTY and FAMOUNT columns set the matching show flags.
            foreach (var item in filter.FilterParameter.SummaryRows)
            {
                if (item.Key.ToUpperInvariant().Equals("FERPCLSID")
                        || item.Key.ToUpperInvariant().Equals("FMATERIALGROUPNAME")
                        || item.Key.ToUpperInvariant().Equals("FMATERIALGROUP_FNUMBER")
                        || item.Key.ToUpperInvariant().Equals("FMATERIALTYPENAME")
                        || item.Key.ToUpperInvariant().Equals("FKEEPERID"))
                {
                    lstSqlKey.Add(item.Key.ToUpperInvariant());
                }
            }
            foreach (var item in filter.FilterParameter.ColumnInfo)
            {
                string columnKey = item.FieldName.ToUpperInvariant();
                switch (columnKey)
                {
                    case "FERPCLSID":
                    case "FMATERIALGROUPNAME":
                    case "FMATERIALTYPENAME":
                    case "FKEEPERID":
                    case "FMATERIALGROUP_FNUMBER":
                        if (lstSqlKey.Contains(columnKey))
                        {
                            break;
                        }
                        lstSqlKey.Add(columnKey);
                        break;
                    case "FBASEQTY":
                        _isShowFBaseQty = true;
                        break;
                    case "FQTY":
                        _isShowFStockQty = true;
                        break;
                    case "FAMOUNT":
                        _isShowAmout = true;
                        break;
                }
            }
            string filterUpper = _supperFilter.ToUpper();
            if (!lstSqlKey.Contains("FMATERIALTYPENAME") && filterUpper.IndexOf("FMATERIALTYPENAME") > 0)
            {
                lstSqlKey.Add("FMATERIALTYPENAME");
            }
            if (!lstSqlKey.Contains("FMATERIALGROUPNAME") && filterUpper.IndexOf("FMATERIALGROUPNAME") > 0)
            {
                lstSqlKey.Add("FMATERIALGROUPNAME");
            }
            if (!lstSqlKey.Contains("FMATERIALGROUP_FNUMBER") && filterUpper.IndexOf("FMATERIALGROUP_FNUMBER") > 0)
            {
                lstSqlKey.Add("FMATERIALGROUP_FNUMBER");
            }


            // IsHsStockFields keeps its current value when the filter carries no FIsHsStockField
            // value.
            if (DynamicObjectUtils.Contains(objParams, "FIsHsStockField") && objParams["FIsHsStockField"] != null)
            {
                IsHsStockFields = Convert.ToBoolean(objParams["FIsHsStockField"].ToString());
            }
            #endregion 获取参数

            #region 是否启物料过滤 
            List<BaseDataTempTable> lstTempTableInfo = filter.BaseDataTempTable;
            IBDCommonService srvCommon = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(base.Context);
            // Data rule conditions for the report's base data, which SplitFilter rewrites to the
            // report table's column names.
            _sBaseDataIsolationSql = srvCommon.GetBaseDataIsolationSql(base.Context, "T_BAS_RptDataRuleConfig",
                    "STK_InvAgeSumRpt", lstTempTableInfo);//基础资料过滤条件
            SplitFilter();
            #endregion 是否启物料过滤 
        }

        /// <summary>
        /// 设置快速过滤条件
        /// </summary>
        /// <param name="dyFilter"></param>
        private void SetQuickFilter(DynamicObject dyFilter)
        {
            // StockOrgId is a comma list of ids used both in SQL IN lists and for parsing. The
            // scheme and query date are read before GetSchemeInfo, which may move queryDate and
            // names the result tables that CheckResultData then verifies.
            _stkOrgIdCollect = dyFilter["StockOrgId"].ToString();
            schemeId = Convert.ToInt64(dyFilter["SchemeId_Id"]);
            queryDate = Convert.ToDateTime(dyFilter["QueryDate"]);
            GetSchemeInfo();
            CheckResultData();

            // RadioGroup value "A", in any case, selects range mode.
            string radio = Convert.ToString(dyFilter["RadioGroup"]);
            if (StringUtils.EqualsIgnoreCase(radio, "A"))
            {
                _showRange = true;
            }
            else
            {
                _showRange = false;
            }
            isPageByOwner = Convert.ToBoolean(dyFilter["PageByOwner"]);
            isPageByStockOrg = Convert.ToBoolean(dyFilter["PageByOrg"]);

            //账龄区间
            DynamicObjectCollection intCol = (DynamicObjectCollection)dyFilter["InvAgeEntity"];
            // Buckets are rebuilt on every run. They are filled only in range mode with more than
            // one interval row; rows without text are skipped and the rest are ordered by DownDay.
            _intervalInfoList.Clear();
            _intervalStr = new List<string>();
            _intervalSumStr = new List<string>();
            if (intCol.Count > 1 && _showRange)
            {
                _intervalInfoList = intCol.Where(p => p["IntervalTxt"] != null)
                    .Select(p => new IntervalDayInfo()
                    {
                        IntervalTxt = p["IntervalTxt"].ToString(),
                        IntervalDay = Convert.ToInt32(p["IntervalDay"]),
                        DownDay = Convert.ToInt32(p["DownDay"]),
                        UpperDay = Convert.ToInt32(p["UpperDay"]),
                        BaseQtyKey = "FBaseQty_" + p["DownDay"].ToString(),
                        QtyKey = "FStockQty_" + p["DownDay"].ToString(),
                        AmountKey = "FAmount_" + p["DownDay"].ToString()
                    }).OrderBy(p => p.DownDay).ToList();
                // Zero columns for FillRptData's select list, three per bucket.
                _intervalStr = _intervalInfoList.Select(p => string.Format("CONVERT(DECIMAL(23,10),0.0) AS {0},CONVERT(DECIMAL(23,10),0.0) AS {1},CONVERT(DECIMAL(23,10),0.0) AS {2}",
                    p.BaseQtyKey, p.QtyKey, p.AmountKey)).ToList();
                // Grouped sums per bucket, with the amount rounded to FAmountDecimal.
                _intervalSumStr = _intervalInfoList.Select(p => string.Format("SUM({0}) AS {0},SUM({1}) AS {1},ROUND(SUM({2}),FAmountDecimal) AS {2}",
                    p.BaseQtyKey, p.QtyKey, p.AmountKey)).ToList();
            }
            // Range bounds are the Number of each chosen object, blank when nothing is chosen.
            _materialFrom = GetBaseDateNumber((DynamicObject)dyFilter["MaterialFrom"]);
            _materialTo = GetBaseDateNumber((DynamicObject)dyFilter["MaterialTo"]);
            _stockFrom = GetBaseDateNumber((DynamicObject)dyFilter["StockFrom"]);
            _stockTo = GetBaseDateNumber((DynamicObject)dyFilter["StockTo"]);
            _lotFrom = GetBaseDateNumber((DynamicObject)dyFilter["LotFrom"]);
            _lotTo = GetBaseDateNumber((DynamicObject)dyFilter["LotTo"]);
            // Price source and zero-price handling default to 0 when missing or blank.
            _priceSource = dyFilter["PriceSource"] == null ||
                string.IsNullOrWhiteSpace(dyFilter["PriceSource"].ToString()) ?
                0 : Convert.ToInt32(dyFilter["PriceSource"]);

            _qcZeroPriceType = dyFilter["ZeroBegPriceType"] == null ||
                string.IsNullOrWhiteSpace(dyFilter["ZeroBegPriceType"].ToString()) ?
                0 : Convert.ToInt32(dyFilter["ZeroBegPriceType"]);

            // Optional filter fields are read only when the filter type defines them, so filters
            // without them keep the defaults.
            _showForbitMat = false;
            if (dyFilter.DynamicObjectType.Properties.ContainsKey("ShowForbidMaterial"))
            {
                _showForbitMat = Convert.ToBoolean(dyFilter["ShowForbidMaterial"]);
            }
            _preMaterialJoinSql = GetMaterialPreJoinSql("E", "FMATERIALID", "M");
            _preStockJoinSql = GetStockPreJoinSql("E", "FSTOCKID", "SK");
            // The aliases I, M and SK match the main insert in FillRptData.
            _preFilter = GetPreFilter("I.FSTOCKORGID", "M.FNUMBER", "SK.FNUMBER", "I.FLOTNO");

            _outDateDims = "";
            if (dyFilter.DynamicObjectType.Properties.ContainsKey("OutDateDims"))
            {
                _outDateDims = dyFilter["OutDateDims"].ToString();
            }
            // Blank out date dimensions fall back to organization, material and stock.
            if (string.IsNullOrWhiteSpace(_outDateDims))
            {
                _outDateDims = "FStockOrgId,FMaterialId,FStockId";
            }

            //天以内 当前日+1
            if (dyFilter.DynamicObjectType.Properties.ContainsKey("CurDateIsOne"))
            {
                _curDateIsOne = Convert.ToBoolean(dyFilter["CurDateIsOne"]);
            }

            // Tracked periods default to 3, and negative values become 0.
            if (dyFilter.DynamicObjectType.Properties.ContainsKey("TrackPeriods"))
            {
                _trackPeriods = Convert.ToInt32(dyFilter["TrackPeriods"]);
            }
            else
            {
                _trackPeriods = 3;
            }

            if (_trackPeriods < 0)
            {
                _trackPeriods = 0;
            }
        }

        private void GetSchemeInfo()
        {
            // Reads the scheme's task. When it has a last analysis time, queryDate becomes that
            // time; without a task row, taskId keeps its previous value.
            string strSql = string.Format(@"SELECT FID,FLASTANALIZETIME FROM T_STK_INVAGETASK WHERE FSCHEMEID = @SchemeId", schemeId);
            SqlParam param = new SqlParam("@SchemeId", KDDbType.Int64, schemeId);
            DateTime lastTime = queryDate;
            using (IDataReader dr = DBUtils.ExecuteReader(base.Context, strSql, param))
            {
                if (dr.Read())
                {
                    taskId = Convert.ToInt64(dr[0]);
                    if (!(dr[1] is DBNull))
                    {
                        lastTime = Convert.ToDateTime(dr[1]);
                        queryDate = lastTime;
                    }
                }
                dr.Close();
            }
            // SchemeInfo supplies the range value, unit and start date for the scheme and task,
            // with queryDate as the end date.
            SchemeInfo schemeInfo = new SchemeInfo(base.Context, schemeId, taskId);
            schemeInfo.LoadData();
            schemeInfo.SetSpecifyEndDate(queryDate);
            _queryRange = schemeInfo.TimeRange;
            _rangeUnit = schemeInfo.TimeUnit;
            minDate = schemeInfo.GetRangeStartDate();
            // Result table names are fixed prefixes plus the task id, e.g. task 123 gives
            // TINVAGERET123A, TINVAGE123BD and TINVAGEBAL123.
            _ageDataTableName = "TINVAGERET" + taskId.ToString() + "A";
            _ageBillDataName = "TINVAGE" + taskId.ToString() + "BD";
            _ageBalTableName = "TINVAGEBAL" + taskId.ToString();
        }

        private void CheckResultData()
        {
            // Stops with a localized error asking for the scheduled aging calculation to be rerun
            // when the result table is not among the user tables; only that one table is checked.
            int iCount = DBUtils.ExecuteScalar(base.Context, string.Format("SELECT 1 FROM KSQL_USERTABLES WHERE KSQL_TABNAME = '{0}'", _ageDataTableName), 0);
            if (iCount == 0)
            {
                throw new KDException(string.Empty, ResManager.LoadKDString("库龄计算结果表已经被删除，请重新执行库龄定时计算！", "004021000022937", SubSystemType.SCM));
            }
        }

        /// <summary>
        /// 切分过滤条件.
        /// </summary>
        private void SplitFilter()
        {
            // The framework filter is prefixed with ' AND '; cutting the first four characters at
            // the end removes that leading ' AND', e.g. ' AND A AND B' becomes ' A AND B'.
            if (!string.IsNullOrWhiteSpace(_supperFilter))
            {
                _filterStr += string.Format(" AND {0} ", _supperFilter);
            }
            if (!string.IsNullOrWhiteSpace(_sBaseDataIsolationSql))
            {
                // The isolation SQL's aliased columns are renamed to plain report table columns
                // because the filter runs against alias TV.
                _sBaseDataIsolationSql = _sBaseDataIsolationSql.Replace("TM.FMATERIALID", "FMATERIALID");
                _sBaseDataIsolationSql = _sBaseDataIsolationSql.Replace("TUB.FUNITID", "FBASEUNITID");
                _sBaseDataIsolationSql = _sBaseDataIsolationSql.Replace("MB.FCATEGORYID", "FCATEGORYID");
                _sBaseDataIsolationSql = _sBaseDataIsolationSql.Replace("TS.FStockId", "FSTOCKID");
                _filterStr += _sBaseDataIsolationSql;
            }
            if (!string.IsNullOrWhiteSpace(_filterStr))
            {
                _filterStr = _filterStr.Substring(4, _filterStr.Length - 4);
            }
        }

        private string GetMaterialPreJoinSql(string matFieldTableas, string matIdField, string matTableAs)
        {
            // A material join is produced only when a material range is set or forbidden materials
            // are hidden, the cases in which material number or status is tested.
            string preMaterialJoinSql = "";
            if (!string.IsNullOrWhiteSpace(_materialFrom) || !string.IsNullOrWhiteSpace(_materialTo) || !_showForbitMat)
            {
                preMaterialJoinSql = string.Format(" INNER JOIN T_BD_MATERIAL {0} ON {1}.{2} = {0}.FMATERIALID ", matTableAs, matFieldTableas, matIdField);
            }
            return preMaterialJoinSql;
        }

        private string GetStockPreJoinSql(string stockFieldTableAs, string stockField, string stockTableAs)
        {
            // A stock join is produced only when a stock range is set.
            string preStockJoinSql = "";
            if (!string.IsNullOrWhiteSpace(_stockFrom) || !string.IsNullOrWhiteSpace(_stockTo))
            {
                preStockJoinSql = string.Format(" INNER JOIN T_BD_STOCK {0} ON {1}.{2} = {0}.FSTOCKID ", stockTableAs, stockFieldTableAs, stockField);
            }
            return preStockJoinSql;
        }

        private string GetPreFilter(string orgIdField, string matNumberField, string stockNumberField, string lotNumberField)
        {
            // Each set bound becomes an AND clause that compares numbers as text, with single
            // quotes doubled; a blank field name skips its clauses.
            StringBuilder stb = new StringBuilder();

            if (!string.IsNullOrWhiteSpace(_stkOrgIdCollect)
                && !string.IsNullOrWhiteSpace(orgIdField))
            {
                stb.AppendFormat(" AND  {0} IN ({1}) ", orgIdField, _stkOrgIdCollect);
            }

            if (!string.IsNullOrWhiteSpace(_materialFrom)
                && !string.IsNullOrWhiteSpace(matNumberField))
            {
                stb.AppendFormat(" AND  {0} >= '{1}' ", matNumberField, _materialFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_materialTo)
                && !string.IsNullOrWhiteSpace(matNumberField))
            {
                stb.AppendFormat(" AND  {0} <= '{1}' ", matNumberField, _materialTo.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_stockFrom)
                && !string.IsNullOrWhiteSpace(stockNumberField))
            {
                stb.AppendFormat(" AND  {0} >= '{1}' ", stockNumberField, _stockFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_stockTo)
                && !string.IsNullOrWhiteSpace(stockNumberField))
            {
                stb.AppendFormat(" AND  {0} <= '{1}' ", stockNumberField, _stockTo.Replace("'", "''"));
            }

            if (!string.IsNullOrWhiteSpace(_lotFrom)
                && !string.IsNullOrWhiteSpace(lotNumberField))
            {
                stb.AppendFormat(" AND  {0} >= '{1}' ", lotNumberField, _lotFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_lotTo)
                && !string.IsNullOrWhiteSpace(lotNumberField))
            {
                stb.AppendFormat(" AND  {0} <= '{1}' ", lotNumberField, _lotTo.Replace("'", "''"));
            }
            // Hiding forbidden materials uses the alias before the dot of the number field, e.g.
            // M.FNUMBER gives M; a missing status counts as 'A'.
            if (!string.IsNullOrWhiteSpace(matNumberField) && !_showForbitMat)
            {
                int i = matNumberField.IndexOf('.');
                if (i > 0)
                {
                    string matTableAs = matNumberField.Substring(0, i);
                    if (!string.IsNullOrWhiteSpace(matTableAs))
                    {
                        stb.AppendFormat(" AND ISNULL({0}.FFORBIDSTATUS, 'A') = 'A' ", matTableAs);
                    }
                }
            }
            return stb.ToString();
        }

        protected void CreateNewpTbl()
        {
            // Creates the latest price table under a name from IDBService; the DDL runs in a
            // suppressed transaction scope, so it is not part of an ambient transaction.
            IDBService dbService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
            this._tmpNewpTable = dbService.CreateTemporaryTableName(base.Context);
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendLine(string.Format("CREATE TABLE {0} ( ", _tmpNewpTable));
            sbSql.AppendLine("     FGUID VARCHAR(36) NULL, ");
            sbSql.AppendLine("     FIOPRICE DECIMAL(23,10) NULL DEFAULT(0), ");
            sbSql.AppendLine("     FDATE DATETIME NULL, ");
            sbSql.AppendLine("     FMATERIALID INT NULL DEFAULT(0), ");
            sbSql.AppendLine("     FLOTNO NVARCHAR(255) NULL DEFAULT(' '), ");
            sbSql.AppendLine("     FOWNERTYPEID VARCHAR(36) NULL DEFAULT(' '), ");
            sbSql.AppendLine("     FOWNERID INT NULL DEFAULT(0), ");
            sbSql.AppendLine("     FKEEPERTYPEID VARCHAR(36) NULL DEFAULT(' '), ");
            sbSql.AppendLine("     FKEEPERID INT NULL DEFAULT(0), ");
            sbSql.AppendLine("     FSTOCKORGID INT NULL DEFAULT(0), ");
            sbSql.AppendLine("     FSTOCKSTATUSID INT NULL DEFAULT(0), ");
            sbSql.AppendLine("     FAUXPROPID INT NULL DEFAULT(0), ");
            sbSql.AppendLine("     FSTOCKID INT NULL DEFAULT(0), ");
            sbSql.AppendLine("     FSTOCKLOCID INT NULL DEFAULT(0), ");
            sbSql.AppendLine("     FBOMID INT NULL DEFAULT(0), ");
            sbSql.AppendLine("     FPRODUCEDATE VARCHAR(36) NULL, ");
            sbSql.AppendLine("     FEXPIRYDATE VARCHAR(36) NULL, ");
            sbSql.AppendLine("     FPRICEDIGITS INT NULL DEFAULT(0),");
            sbSql.AppendLine("     FAMOUNTDIGITS INT NULL DEFAULT(0)");
            sbSql.AppendLine(" ) ");
            using (KDTransactionScope scope = new KDTransactionScope(System.Transactions.TransactionScopeOption.Suppress))
            {
                DBUtils.Execute(base.Context, sbSql.ToString());
                scope.Complete();
            }
        }

        /// <summary>
        /// 更新当天有入库出库但没有期初的金额
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="minDate"></param>
        private void MergeNewInOutPrice(IRptParams filter, DateTime minDate, bool onlyUpZeroPrice, bool isInPrice, string orgCyTmpTable)
        {
            // Prices report rows from the most recent in or out bills. The visible columns decide
            // the matching dimensions: strSelect lists the TSE-prefixed columns to select and
            // tempS the TCC/TPC join conditions, each dimension added once.
            List<SqlObject> lstSql = new List<SqlObject>();

            string strSelect = " ";
            string tempS = "";
            // The leading comma makes IndexOf greater than 0 for every listed key, and the
            // trailing comma closes the list.
            string fieldStr = ",FSTOCKID,FPRODUCEDATE,FEXPIRYDATE,FBOMID,FAUXPROPID,FOWNERTYPEID,FOWNERID,FSTOCKSTATUSID,FKEEPERTYPEID,FKEEPERID,";
            string columnKey;
            foreach (var item in filter.FilterParameter.ColumnInfo)
            {
                columnKey = "";
                if (string.IsNullOrWhiteSpace(item.FlexParentFieldKey))
                {
                    columnKey = item.Key.ToUpperInvariant();
                }
                else
                {
                    columnKey = item.FlexParentFieldKey.ToUpperInvariant();
                }
                // Name columns map to their id dimension, e.g. FSTOCKNAME matches on FSTOCKID and
                // FAUXPROP on FAUXPROPID; flex columns use their parent key.
                if (columnKey.Equals("FSTOCKSTATUSNAME") && !strSelect.Contains("FSTOCKSTATUSID"))
                {
                    tempS += " AND  TCC.FSTOCKSTATUSID=TPC.FSTOCKSTATUSID ";
                    strSelect += string.Format(" TSE.{0}, ", "FSTOCKSTATUSID");
                }
                else if (columnKey.Equals("FLOTNO") && !strSelect.Contains("FLOT"))
                {
                    tempS += string.Format(" AND  TCC.FLOTNO=TPC.FLOTNO ");
                    strSelect += string.Format(" TSE.{0}, ", "FLOTNO");
                }
                else if ((columnKey.Equals("FSTOCKLOC") || columnKey.Equals("FSTOCKLOCID") || columnKey.Equals("FSTOCKLOCIDR"))
                    && !strSelect.Contains("FSTOCKLOCID"))
                {
                    tempS += string.Format(" AND  TCC.FSTOCKLOCID=TPC.FSTOCKLOCID ");
                    strSelect += string.Format(" TSE.{0}, ", "FSTOCKLOCID");
                }
                else if ((columnKey.Equals("FAUXPROP") || columnKey.Equals("FAUXPROPID") || columnKey.Equals("FAUXPROPIDR"))
                    && !strSelect.Contains("FAUXPROPID"))
                {
                    tempS += string.Format(" AND  TCC.FAUXPROPID=TPC.FAUXPROPID ");
                    strSelect += string.Format(" TSE.{0}, ", "FAUXPROPID");
                }
                else if (columnKey.Equals("FSTOCKNAME") && !strSelect.Contains("FSTOCKID"))
                {
                    tempS += string.Format(" AND  TCC.FSTOCKID=TPC.FSTOCKID ");
                    strSelect += string.Format(" TSE.{0}, ", "FSTOCKID");
                }
                else if (fieldStr.IndexOf(columnKey) > 0 && !strSelect.Contains(columnKey))
                {
                    // Dates may be null on both sides, so equality also accepts two nulls.
                    if (columnKey.Equals("FPRODUCEDATE") || columnKey.Equals("FEXPIRYDATE"))
                    {
                        tempS += string.Format(" AND  (TCC.{0}=TPC.{0} OR (TCC.{0} IS NULL AND TPC.{0} IS NULL)) ", columnKey);
                        strSelect += string.Format(" TSE.{0}, ", columnKey);
                    }
                    else
                    {
                        tempS += string.Format(" AND  TCC.{0}=TPC.{0} ", columnKey);
                        strSelect += string.Format(" TSE.{0}, ", columnKey);
                    }

                }
            }
            // Creating, filling and indexing the table must come before the merge; the fill
            // statement runs in its own batch.
            CreateNewpTbl();

            GetNewInOutPriceSql(lstSql, filter, minDate, strSelect, tempS, isInPrice);
            CreateNewpTableIndex();


            DBUtils.ExecuteBatch(base.Context, lstSql);
            lstSql.Clear();

            // Bill prices take the digits of their settlement organization's currency before the
            // merge.
            string strSql = string.Format(@"MERGE INTO {0} IT 
                    USING (SELECT T1.FSETTLEORGID,MAX(T2.FPRICEDIGITS) FPRICEDIGITS,MAX(T2.FAMOUNTDIGITS) FAMOUNTDIGITS 
                             FROM {1} T1 INNER JOIN T_BD_CURRENCY T2 ON T1.FLOCALCURRENCYID= T2.FCURRENCYID GROUP BY T1.FSETTLEORGID ) IT2 
                    ON (IT.FSTOCKORGID = IT2.FSETTLEORGID)
                    WHEN MATCHED THEN 
                    UPDATE SET IT.FPRICEDIGITS = IT2.FPRICEDIGITS,IT.FAMOUNTDIGITS=IT2.FAMOUNTDIGITS", _tmpNewpTable, orgCyTmpTable);
            lstSql.Add(new SqlObject(strSql, new List<SqlParam>()));

            //替换关联表名
            string strT = tempS.Replace("TCC.", "IT.");
            // The join conditions are renamed to the merge aliases IT and IT2.
            strT = strT.Replace("TPC.", "IT2.");

            string sDecimal = _ctx.DatabaseType == DatabaseType.SQLServer ? "DECIMAL" : "NUMBER";
            string sisNull = _ctx.DatabaseType == DatabaseType.SQLServer ? "ISNULL" : "NVL";
            string sqlInBalPriSelectAmount = string.Format(" CAST(IT2.FIOPRICE AS {0}(23,10)) ", sDecimal);
            // Stock price is base quantity times the bill price over stock quantity, or 0 when
            // stock quantity is 0; a missing bill price counts as 0.
            string sqlInBalPriFormatAmountIfZero = string.Format("CAST((CASE WHEN IT.FQTY=0 THEN 0 ELSE CAST(IT.FBaseQty * {0}(IT2.FIOPRICE,0) AS {1}(23,10))/IT.FQTY END) AS {1}(23,10))",
                sisNull, sDecimal);
            string sqlInBalPriAmt = string.Format("CAST(IT.FBaseQty * {0}(IT2.FIOPRICE,0) AS {1}(23,10))", sisNull, sDecimal);
            //是否只更新期初单价为0进行处理
            if (onlyUpZeroPrice)
            {
                // In zero-only mode, rows with a positive base price keep their base price, stock
                // price and amount.
                sqlInBalPriSelectAmount = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FBasePrice ELSE {0} END ", sqlInBalPriSelectAmount);
                sqlInBalPriFormatAmountIfZero = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FPrice ELSE {0} END ", sqlInBalPriFormatAmountIfZero);
                sqlInBalPriAmt = string.Format(" CASE WHEN IT.FBasePrice > 0 THEN IT.FAmount ELSE {0} END ", sqlInBalPriAmt);
            }

            // Matches on material, organization and the chosen dimensions; report rows without a
            // matching bill row keep their values.
            strSql = string.Format(@"/*dialect*/ 
                    MERGE INTO {0} IT USING (SELECT * FROM {1} ) IT2 
                        ON (IT.FMATERIALID=IT2.FMATERIALID AND IT.FSTOCKORGID=IT2.FSTOCKORGID {2} )
                        WHEN MATCHED THEN UPDATE 
                        SET     IT.FBasePrice = {3}, IT.FPrice = {4}, 
                                IT.FAmount = {5}, 
                                IT.FPriceDecimal = {6}(IT2.FPRICEDIGITS,IT.FPriceDecimal), 
                                IT.FAmountDecimal = {6}(IT2.FAMOUNTDIGITS,IT.FAmountDecimal) {7} ",
                                    _tmpRptTable, _tmpNewpTable, strT, sqlInBalPriSelectAmount,
                                sqlInBalPriFormatAmountIfZero, sqlInBalPriAmt, sisNull, _ctx.DatabaseType == DatabaseType.SQLServer ? ";" : "");
            lstSql.Add(new SqlObject(strSql, new List<SqlParam>()));

            DBUtils.ExecuteBatch(base.Context, lstSql);


        }

        private void GetNewInOutPriceSql(List<SqlObject> lstSql, IRptParams filter, DateTime minDate,
            string strSelect, string inwhereStr, bool isInPrice)
        {
            StringBuilder sbSqlText = new StringBuilder();
            string guid = "LOWER(SYS_GUID())";
            // Out prices read the first list of form ids with direction 'O'; in prices replace
            // them with the second list and direction 'I'.
            string formids = "'SAL_OUTSTOCK','PRD_PickMtrl','PRD_FeedMtrl','SUB_PickMtrl','SUB_EXCONSUME','SUB_FEEDMTRL','SP_PickMtrl','REM_PickMtrl','STK_MisDelivery'";
            string inOutStr = "O";
            if (isInPrice)
            {
                inOutStr = "I";
                formids = "'STK_InStock','PRD_INSTOCK','STK_MISCELLANEOUS','SP_InStock','REM_INSTOCK','STK_InvInit'";
            }
            // Row GUIDs come from NEWID on SQL Server and from SYS_GUID on other databases.
            if (base.Context.DatabaseType == DatabaseType.SQLServer)
            {
                guid = "LOWER(NEWID())";
            }

            sbSqlText.Clear();
            sbSqlText.AppendLine(string.Format(" INSERT /*+ APPEND */ INTO {0} (FGUID,FIOPRICE,FDATE,{1} FSTOCKORGID,FMATERIALID,FPRICEDIGITS,FAMOUNTDIGITS) ", _tmpNewpTable, strSelect.Replace("TSE.", "")));

            // The INSERT header must come before the WITH clause on other databases but after it
            // on SQL Server, so it is kept aside and placed per dialect.
            string strOracleIn = sbSqlText.ToString();

            sbSqlText.Clear();
            sbSqlText.AppendLine("/*dialect*/ ");
            if (base.Context.DatabaseType != DatabaseType.SQLServer)
            {
                sbSqlText.AppendLine(strOracleIn);
            }

            // TPC holds bill rows with a positive base price, owner type BD_OwnerOrg and the
            // chosen direction and forms, for materials present in the report.
            sbSqlText.AppendLine("WITH TPC AS (SELECT T0.* FROM (");
            sbSqlText.AppendLine(string.Format(" SELECT FBASEPRICE,FBILLDATE, {0} FSTOCKORGID,FMATERIALID FROM {1} ", strSelect.Replace("TSE.", ""),
                _ageBillDataName));
            sbSqlText.AppendLine(string.Format(" WHERE FBASEPRICE > 0 AND FOWNERTYPEID = 'BD_OwnerOrg' AND FSTOCKIO = '{0}' AND FFORMID IN ({1}) ",
                inOutStr, formids));
            sbSqlText.AppendLine(string.Format(" ) T0 WHERE EXISTS (SELECT 1 FROM {0} T1 WHERE T0.FMATERIALID=T1.FMATERIALID) ) ", _tmpRptTable));

            if (base.Context.DatabaseType == DatabaseType.SQLServer)
            {
                sbSqlText.AppendLine(strOracleIn);
            }

            // TCC finds the latest bill date per dimension group. Joining back to TPC on that date
            // and taking the MAX price picks the highest price among bills of that date, e.g.
            // prices 8 and 9 give 9. Digits start at 2.
            sbSqlText.AppendLine(string.Format(@" SELECT {0}, MAX(TPC.FBASEPRICE) FIOPRICE, MAX(TCC.FBILLDATE) FBILLDATE, 
    {1} TCC.FSTOCKORGID,TCC.FMATERIALID,2,2 FROM (", guid, strSelect.Replace("TSE.", "TCC.")));
            sbSqlText.AppendLine(string.Format("SELECT MAX(FBILLDATE) FBILLDATE,{0} FSTOCKORGID,FMATERIALID FROM TPC GROUP BY {0} FSTOCKORGID, FMATERIALID ) TCC", strSelect.Replace("TSE.", "")));
            sbSqlText.AppendLine(string.Format(" INNER JOIN TPC ON TCC.FBILLDATE = TPC.FBILLDATE AND TCC.FMATERIALID = TPC.FMATERIALID AND TCC.FSTOCKORGID = TPC.FSTOCKORGID {0} ", inwhereStr));
            sbSqlText.AppendLine(string.Format(" GROUP BY {0} TCC.FSTOCKORGID,TCC.FMATERIALID ", strSelect.Replace("TSE.", "TCC.")));

            List<SqlParam> paramList = new List<SqlParam>();
            lstSql.Add(new SqlObject(sbSqlText.ToString(), paramList));
        }

        private string GetBaseDateNumber(DynamicObject obj)
        {
            // Returns the Number property, or an empty string when the object or its number is
            // null.
            if (obj == null)
            {
                return "";
            }
            if (obj["Number"] != null)
            {
                return obj["Number"].ToString();
            }
            return "";
        }

        protected string GetTitleScrope(DynamicObject from, DynamicObject to)
        {
            string titleStr = string.Empty;
            // Formats a range as number(name): both ends give A(a)--B(b), only the start gives
            // A(a)--, only the end --B(b), and neither gives the localized word for all.
            if (GetDataByKey(from, "Number").Length > 0
                && GetDataByKey(to, "Number").Length > 0)
            {
                titleStr = string.Format("{0}({1})", GetDataByKey(from, "Number"),
                    GetDataByKey(from, "Name"));
                titleStr += "--";
                titleStr += string.Format("{0}({1})", GetDataByKey(to, "Number"),
                    GetDataByKey(to, "Name"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                titleStr = string.Format("{0}({1})", GetDataByKey(from, "Number"),
                    GetDataByKey(from, "Name"));
                titleStr += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
                titleStr = "--";
                titleStr += string.Format("{0}({1})", GetDataByKey(to, "Number"),
                    GetDataByKey(to, "Name"));
            }
            else
            {
                titleStr = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }
            return titleStr;
        }

        protected string GetTitleNumScrope(DynamicObject from, DynamicObject to)
        {
            string titleStr = string.Empty;
            // Same range layout as GetTitleScrope but with numbers only, for lots.
            if (GetDataByKey(from, "Number").Length > 0
                && GetDataByKey(to, "Number").Length > 0)
            {
                titleStr = string.Format("{0}", GetDataByKey(from, "Number"));
                titleStr += "--";
                titleStr += string.Format("{0}", GetDataByKey(to, "Number"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                titleStr = string.Format("{0}", GetDataByKey(from, "Number"));
                titleStr += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
                titleStr = "--";
                titleStr += string.Format("{0}", GetDataByKey(to, "Number"));
            }
            else
            {
                titleStr = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);
            }
            return titleStr;
        }

        protected string GetDataByKey(DynamicObject dy, string key)
        {
            // Returns empty for a null object, a null value or whitespace text, so callers can
            // test Length.
            if (dy != null
                && dy[key] != null
                && !string.IsNullOrWhiteSpace(dy[key].ToString()))
            {
                return dy[key].ToString();
            }
            return string.Empty;
        }

        protected string GetPriceSource(int value)
        {
            // Unknown values give an empty label.
            string priceSource = string.Empty;
            switch ((StockRptEnums.Enu_QcSrcPrice)value)
            {
                case StockRptEnums.Enu_QcSrcPrice.KdNewInPrice:
                    priceSource = ResManager.LoadKDString("最新入库成本价", "004021030004579", SubSystemType.SCM);
                    break;
                case StockRptEnums.Enu_QcSrcPrice.KdNewOutPrice:
                    priceSource = ResManager.LoadKDString("最新出库成本价", "004021030004582", SubSystemType.SCM);
                    break;
                case StockRptEnums.Enu_QcSrcPrice.KdQcAvgPrice:
                    priceSource = ResManager.LoadKDString("期初加权平均价", "004021030004585", SubSystemType.SCM);
                    break;
                case StockRptEnums.Enu_QcSrcPrice.KdQmAvgPrice:
                    priceSource = ResManager.LoadKDString("期末加权平均价", "004021000013839", SubSystemType.SCM);
                    break;
                case StockRptEnums.Enu_QcSrcPrice.KdNextAvgPrice:
                    priceSource = ResManager.LoadKDString("下期期初加权平均价", "004021030009057", SubSystemType.SCM);
                    break;
            }
            return priceSource;
        }

        /// <summary>
        /// 转换货主类型
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private string ReturnOwnerType(string type)
        {
            // Supplier and customer compare case-insensitively; every other type, including blank,
            // is shown as a business organization, and a null type throws.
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

        private void SetDecimalControlField()
        {
            // Replaces the precision list with rules tying quantities, prices and amount to the
            // precision columns written by FillRptData; GetReportHeaders appends the bucket rules
            // to this list.
            base.ReportProperty.DecimalControlFieldList = new List<DecimalControlField>();
            base.ReportProperty.DecimalControlFieldList.Add(new Kingdee.BOS.Core.Report.DecimalControlField()
            {
                ByDecimalControlFieldName = "FBaseQty",
                DecimalControlFieldName = "FBASEPRECISION"
            });

            base.ReportProperty.DecimalControlFieldList.Add(new Kingdee.BOS.Core.Report.DecimalControlField()
            {
                ByDecimalControlFieldName = "FQTY",
                DecimalControlFieldName = "FPRECISION"
            });

            base.ReportProperty.DecimalControlFieldList.Add(new Kingdee.BOS.Core.Report.DecimalControlField()
            {
                ByDecimalControlFieldName = "FBasePrice",
                DecimalControlFieldName = "FPriceDecimal"
            });

            base.ReportProperty.DecimalControlFieldList.Add(new Kingdee.BOS.Core.Report.DecimalControlField()
            {
                ByDecimalControlFieldName = "FPrice",
                DecimalControlFieldName = "FPriceDecimal"
            });

            base.ReportProperty.DecimalControlFieldList.Add(new Kingdee.BOS.Core.Report.DecimalControlField()
            {
                ByDecimalControlFieldName = "FAmount",
                DecimalControlFieldName = "FAmountDecimal"
            });

        }

        public Dictionary<string, string> GetFlexValues(Context ctx, int type = 0)
        {
            // Maps flex numbers to localized names, from flex values when type is 0 and from flex
            // aux properties otherwise. Only status 'C' and non-blank numbers are read, and a
            // repeated flex number makes Dictionary.Add throw.
            Dictionary<string, string> dicResult = new Dictionary<string, string>();
            string sqlstr = type == 0 ? string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FID ", ctx.UserLocale.LCID) :
                  string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BD_FLEXAUXPROPERTY LF
                                LEFT JOIN T_BD_FLEXAUXPROPERTY_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FNUMBER ", ctx.UserLocale.LCID);
            using (IDataReader dr = DBUtils.ExecuteReader(ctx, sqlstr))
            {
                while (dr.Read())
                {
                    dicResult.Add(dr["FKey"].ToString(), dr["FlexValue"].ToString());
                }
                dr.Close();
            }
            return dicResult;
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
        };

        /// <summary>
        /// 汇总（分组）字段：显示列对应的报表数据表字段，各以逗号结尾
        /// </summary>
        private string GetSumField(IRptParams filter)
        {
            // Delegates to RptCommon.GetSumField with SumFieldMap, which maps each visible column
            // to its report table columns. Every map value ends with a comma so
            // BuilderReportSqlAndTempTable can append more columns, and the date entries carry AS
            // aliases that it strips for GROUP BY.
            return RptCommon.GetSumField(filter, SumFieldMap);
        }
    }
}
