/*
 * Builds a shelf-life warning report from current inventory: rows with positive stock whose expiry
 * date falls within the lead-day limit or has already passed. GetList reads the quick and advanced
 * filters into fields and fills an inventory temp table with joined names and converted
 * quantities. It then copies the rows inside the lead-day window into a second temp table and
 * returns one grouping row per stock organization, or per organization and owner. For each page,
 * BuilderReportSqlAndTempTable selects that group's rows into the framework's table, and
 * GetReportData fills the auxiliary-property and stock-location texts. The temp-table names,
 * _filterStr and isSplitPageByOwner are shared instance state, so GetList must run before the
 * per-page methods.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.App.Core;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 保质期预警报表
    /// </summary>
    [Description("保质期预警报表 ")]
    public class ShelfLiftAlarmRpt : SysReportBaseService
    {
        /// <summary>
        /// 引用自编码基础属性唯一id：系统预置数据
        /// </summary>
        private const string metarialErpcls = "ac14913e-bd72-416d-a50b-2c7432bbff63";

        /// <summary>
        /// 引用自编码基础属性唯一id：系统预置数据
        /// </summary>
        private const string metarialExpUnit = "1f931eb0-57ee-4bd7-aa4d-f19d28a72426";
        /// <summary>
        /// 查询的临时表
        /// </summary>
        private string _tmpInvTable;
        /// <summary>
        /// 筛选条件，库存组织
        /// </summary>
        private string _stkOrgIdCollect;
        /// <summary>
        /// 报表的物理表
        /// </summary>
        private string _tmpRptTable;
        /// <summary>
        /// 临时表集合
        /// </summary>
        private List<string> tbNameList = new List<string>();
        /// <summary>
        /// 列过滤字段值
        /// </summary>
        private List<string> lstColumnField = new List<string>();
        /// <summary>
        /// 是否按货主分组类型分页
        /// </summary>
        private bool isSplitPageByOwner = true;
        /// <summary>
        /// 当前分页的货主类型
        /// </summary>
        private string owernTypeId;
        /// <summary>
        /// 辅助属性对应辅助属性ID
        /// </summary>
        private Dictionary<long, DynamicObject> auxPropDatas = new Dictionary<long, DynamicObject>();
        /// <summary>
        ///辅助属性对应的临时表名
        /// </summary>
        protected string tempAuxTableName = string.Empty;
        /// <summary>
        /// 仓位对应仓位ID
        /// </summary>
        protected Dictionary<long, DynamicObject> stockLocDatas = new Dictionary<long, DynamicObject>();
        /// <summary>
        ///仓位表对应的临时表名
        /// </summary>
        protected string tempStockLocTableName = string.Empty;
        /// <summary>
        /// 分页数据
        /// </summary>
        private DataTable pageDt;
        /// <summary>
        /// 辅助属性值缓存
        /// </summary>
        private Dictionary<string, KeyValuePair<string, string>> auxPropValues;
        /// <summary>
        /// 元数据服务
        /// </summary>
        private IViewService iserver;
        /// <summary>
        /// 辅助属性元数据
        /// </summary>
        private FormMetadata flexMetadata;
        /// <summary>
        /// 仓位值缓存
        /// </summary>
        protected Dictionary<string, KeyValuePair<string, string>> stockLocValues;
        /// <summary>
        /// 仓位元数据
        /// </summary>
        protected FormMetadata flexStockLocMetadata;
        /// <summary>
        /// 物料筛选条件
        /// </summary>
        private string _materialFrom;
        /// <summary>
        /// 物料筛选条件
        /// </summary>
        private string _materialTo;
        /// <summary>
        /// 仓库筛选条件
        /// </summary>
        private string _stockFrom;
        /// <summary>
        /// 仓库筛选条件
        /// </summary>
        private string _stockTo;
        /// <summary>
        /// 批号筛选条件
        /// </summary>
        private string _lotFrom;
        /// <summary>
        /// 批号筛选条件
        /// </summary>
        private string _lotTo;
        /// <summary>
        /// 小于保质期天数
        /// </summary>
        private string leadday;

        /// <summary>
        /// 快速过滤条件
        /// </summary>
        private List<Kingdee.BOS.Core.CommonFilter.SummaryField> _summaryField = new List<Kingdee.BOS.Core.CommonFilter.SummaryField>();

        /// <summary>
        /// 多语取值
        /// </summary>
        private int _localeID;
        /// <summary>
        /// 是否显示禁用物料
        /// </summary>
        private bool showForbidMaterial;

        /// <summary>
        /// 过滤条件
        /// </summary>
        private string _filterStr;

        /// <summary>
        /// 最终报表表名
        /// </summary>
        private string finalRptTableName = string.Empty;

        /// <summary>
        /// 更多页签过滤条件
        /// </summary>
        private string _supperFilter;
        /// <summary>
        /// 过滤动态类名
        /// </summary>
        private static readonly string filterFormID = "SCM_ShelfLiftWarnFilterObject";

        /// <summary>
        /// Sets report-wide properties: the cached locale, report type, group summary, precision
        /// links and display-instead column pairs. InitInventory writes _localeID into every
        /// FLOCALEID join, so it has to hold the user's LCID before the temp table is filled.
        /// </summary>
        public override void Initialize()
        {
            // The LCID picks the name rows in the user's language in every *_L join that
            // InitInventory builds; GetFlexValues reads the same value from its own context
            // argument.
            _localeID = Context.UserLocale.LCID;
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_MOVE;
            // Group summary works with GetSummaryColumnInfo, which names FBaseQty, FSecQty and
            // FQTY as the columns summed per group.
            this.ReportProperty.IsGroupSummary = true;
            this.ReportProperty.SimpleAllCols = true;
            this.ReportProperty.ReportName = new LocaleValue(ResManager.LoadKDString("保质期预警", "004021000012190", SubSystemType.SCM));//保质期预警

            // Links the three quantity columns to the per-row FPRECISION column, so each row is
            // rounded to its own base unit's precision rather than to one fixed scale.
            SetDecimalControlField();

            // Each pair shows the second column in place of the first, ID-valued one. Every
            // display column named here (FStockOrgName, FKEEPERNUMBER, FMaterialNumber and so on)
            // is listed explicitly in the SELECT of BuilderReportSqlAndTempTable. A new pair
            // therefore needs its display column added there and in both temp tables.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKORGID", "FStockOrgName");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKeeperTypeId", "FKEEPERTYPENAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FKEEPERID", "FKEEPERNUMBER");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBOMID", "FBOMNumber");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALID", "FMaterialNumber");           
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERTYPEID", "FOWNERTYPENAME");             
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FOWNERID", "FOwnerNumber");               
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKSTATUSID", "FSTOCKSTATUSName");            
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKName");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FUNITID", "FUnitName");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSecUnitID", "FSecUnitName");       
            // FSTOCKLOC starts as the text that InitInventory concatenates from flex values.
            // GetThisRptPageData then replaces it for page rows that have a location ID above
            // zero.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FStockLocId", "FSTOCKLOC");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FErpClsID", "FERPCLSNAME");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FBaseUnitID", "FBaseUnitName");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALTYPEID", "FMaterialTypeName");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMaterialGroup", "FMaterialGroupName");
            // FAUXPROP is inserted as an empty string by InitInventory and only gets text in
            // GetThisRptPageData, for rows whose FAUXPROPID is above zero.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FAUXPROPID", "FAUXPROP");
        }

        /// <summary>
        /// 报表头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // CustomFilter is the quick-filter object; the keys read here (StockOrgId,
            // MaterialFrom, StockTo, LotFrom and so on) must match the filter form's field keys.
            var FilterParameter = filter.FilterParameter.CustomFilter;
            ReportTitles titles = new ReportTitles();
            // Until group rows are cached (first render, or a query that returned nothing), the
            // organization title comes from the filter itself. After that it comes from the cached
            // group row of the current page.
            if (this.CacheDataList == null || this.CacheDataList.Count == 0)
            {
                // ToIdList keeps only integer tokens, so "1001, x,1002" becomes "1001,1002". When
                // nothing parses, the title stays blank rather than running a query with an empty
                // IN list.
                string stockOrgIDlist = ToIdList(Convert.ToString(FilterParameter["StockOrgId"]));//推单默认借用字段，实际为库存组织，不用再允许修改
                if (string.IsNullOrEmpty(stockOrgIDlist))
                {
                    titles.AddTitle("FStockOrg", "");//库存组织
                }
                else
                {
                    var columns = new List<SelectorItemInfo>();
                    columns.Add(new SelectorItemInfo("FORGID"));
                    columns.Add(new SelectorItemInfo("FNUMBER"));
                    columns.Add(new SelectorItemInfo("FNAME"));

                    // The IN list holds only the integers produced by ToIdList, so the clause
                    // contains no text from the filter beyond those numbers.
                    string filterString = string.Format(" FORGID IN ({0}) ", stockOrgIDlist);

                    QueryBuilderParemeter para = new QueryBuilderParemeter
                    {
                        FormId = "ORG_Organizations",
                        SelectItems = columns,
                        FilterClauseWihtKey = filterString
                    };
                    var queryService = Kingdee.BOS.Contracts.ServiceFactory.GetService<IQueryService>(Context);
                    // Reads number and name for the selected organizations from ORG_Organizations
                    // through the query service, in the current context.
                    var data = queryService.GetDynamicObjectCollection(Context, para);
                    // Only the first returned organization becomes the title: the break stops
                    // after one row even when several organizations were selected. If the query
                    // returns no rows, no FStockOrg title is added at all.
                    foreach (DynamicObject dy in data)
                    {
                        titles.AddTitle("FStockOrg", string.Format("{0}({1})", dy["FNUMBER"].ToString(), Convert.ToString(dy["FNAME"])));
                        break;
                    }
                }
            }
            else
            {
                // CurrentPosition indexes the cached group row of the page being shown. Its
                // FStockOrgNumber and FStockOrgName columns are the ones FillPageDt selects in
                // both of its branches.
                DataRow dr = this.CacheDataList[filter.CurrentPosition];
                titles.AddTitle("FStockOrg", string.Format("{0}({1})", dr["FStockOrgNumber"], dr["FStockOrgName"]));//库存组织
                // The organization-only group rows from FillPageDt have no owner columns, so those
                // columns are read only when isSplitPageByOwner is true; otherwise both owner
                // titles are empty strings.
                string ownerType = isSplitPageByOwner ? dr["FOWNERTYPENAME"].ToString() : "";//货主
                string owner = isSplitPageByOwner ? dr["FOWNERNAME"].ToString() : "";
                titles.AddTitle("FOwnerType", ownerType);
                titles.AddTitle("FOwner", owner);
                // Adds the raw organization ID as a separate title next to the formatted number
                // and name above.
                titles.AddTitle("FSTOCKORGID", dr["FSTOCKORGID"].ToString());
            }
            // GetTitleScrope turns each from/to pair into text such as "A001(Bolt)--A009(Nut)", or
            // the localized word for all when neither end is set.
            titles.AddTitle("FMaterialRange", GetTitleScrope(FilterParameter["MaterialFrom"] as DynamicObject, FilterParameter["MaterialTo"] as DynamicObject));//物料范围
            titles.AddTitle("FStockRange", GetTitleScrope(FilterParameter["StockFrom"] as DynamicObject, FilterParameter["StockTo"] as DynamicObject));//仓库范围
            titles.AddTitle("FLotRange", GetTitleScrope(FilterParameter["LotFrom"] as DynamicObject, FilterParameter["LotTo"] as DynamicObject));//批号范围

            return titles;
        }

        /// <summary>
        /// Declares the report's visible columns. Their keys match the column names in the page
        /// table built by BuilderReportSqlAndTempTable. Dates, the day count and the three
        /// quantities are given explicit SQL storage types, and the quantities are the same columns
        /// GetSummaryColumnInfo sums.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader header = new ReportHeader();
            // Outside the standard edition the organization column is added; in the standard
            // edition it is left out, while the organization title and page grouping still apply.
            if (!Context.IsStandardEdition())
            {
                header.AddChild("FSTOCKORGID", new LocaleValue(ResManager.LoadKDString("库存组织", "004021000011027", SubSystemType.SCM)));//库存组织
            }
            header.AddChild("FMATERIALID", new LocaleValue(ResManager.LoadKDString("物料编码", "004021030000826", SubSystemType.SCM), Context.UserLocale.LCID));//物料编码
            header.AddChild("FMATERIALNAME", new LocaleValue(ResManager.LoadKDString("物料名称", "004021030000829", SubSystemType.SCM), Context.UserLocale.LCID));//物料名称
            header.AddChild("FMaterialModel", new LocaleValue(ResManager.LoadKDString("规格型号", "004021030000832", SubSystemType.SCM), Context.UserLocale.LCID));//规格型号
            header.AddChild("FErpClsID", new LocaleValue(ResManager.LoadKDString("物料属性", "004021030006001", SubSystemType.SCM), Context.UserLocale.LCID));//物料属性
            header.AddChild("FMaterialGroup_FNumber", new LocaleValue(ResManager.LoadKDString("物料分组编码", "004021000035996", SubSystemType.SCM), Context.UserLocale.LCID));//物料分组
            header.AddChild("FMaterialGroup", new LocaleValue(ResManager.LoadKDString("物料分组", "004021030006002", SubSystemType.SCM), Context.UserLocale.LCID));//物料分组
            header.AddChild("FMATERIALTYPEID", new LocaleValue(ResManager.LoadKDString("存货类别", "004021030006003", SubSystemType.SCM), Context.UserLocale.LCID));//存货类别
            header.AddChild("FAUXPROPID", new LocaleValue(ResManager.LoadKDString("辅助属性", "004021030000835", SubSystemType.SCM), Context.UserLocale.LCID));//辅助属性
            header.AddChild("FLotNo", new LocaleValue(ResManager.LoadKDString("批号", "004021030000841", SubSystemType.SCM), Context.UserLocale.LCID));//批号
            header.AddChild("FBomId", new LocaleValue(ResManager.LoadKDString("BOM版本", "004021030006004", SubSystemType.SCM), Context.UserLocale.LCID));//BOM版本
            header.AddChild("FMtoNo", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "004021030006005", SubSystemType.SCM), Context.UserLocale.LCID));//计划跟踪号
            // Production and expiry dates come from either the lot master or the inventory row,
            // depending on the material's setting in InitInventory, truncated to the day.
            header.AddChild("FProduceDate", new LocaleValue(ResManager.LoadKDString("生产日期", "004021030006006", SubSystemType.SCM), Context.UserLocale.LCID), SqlStorageType.SqlSmalldatetime, true);//生产日期
            header.AddChild("FKFPeriod", new LocaleValue(ResManager.LoadKDString("保质期", "004021000011028", SubSystemType.SCM)));//保质期
            header.AddChild("FKFPERIODUNIT", new LocaleValue(ResManager.LoadKDString("保质期单位", "004021000011274", SubSystemType.SCM)));//保质期单位
            header.AddChild("FExpiryDate", new LocaleValue(ResManager.LoadKDString("有效期至", "004021030006007", SubSystemType.SCM), Context.UserLocale.LCID), SqlStorageType.SqlSmalldatetime, true);//有效期至
            // FExpiryDays is computed in FillRptData as days from today to expiry: a lot expiring
            // in 12 days shows 12, and one that expired 3 days ago shows -3.
            header.AddChild("FExpiryDays", new LocaleValue(ResManager.LoadKDString("到/过期天数", "004021000011084", SubSystemType.SCM)), SqlStorageType.SqlInt, true);//到/过期天数
            header.AddChild("FSTOCKID", new LocaleValue(ResManager.LoadKDString("仓库", "004021030006009", SubSystemType.SCM), Context.UserLocale.LCID));//仓库
            header.AddChild("FStockLocId", new LocaleValue(ResManager.LoadKDString("仓位", "004021030006010", SubSystemType.SCM), Context.UserLocale.LCID));//仓位
            header.AddChild("FSTOCKSTATUSID", new LocaleValue(ResManager.LoadKDString("库存状态", "004021030006012", SubSystemType.SCM), Context.UserLocale.LCID));//库存状态
            header.AddChild("FOWNERTYPEID", new LocaleValue(ResManager.LoadKDString("货主类型", "004021030004570", SubSystemType.SCM), Context.UserLocale.LCID));//货主类型
            // FOwnerID is shown through its FOwnerNumber display column (see Initialize), while
            // FOwnerName is a separate plain text column.
            header.AddChild("FOwnerID", new LocaleValue(ResManager.LoadKDString("货主编码", "004021030006013", SubSystemType.SCM), Context.UserLocale.LCID));//货主编码
            header.AddChild("FOwnerName", new LocaleValue(ResManager.LoadKDString("货主", "004021030004573", SubSystemType.SCM), Context.UserLocale.LCID));//货主
            header.AddChild("FKeeperTypeId", new LocaleValue(ResManager.LoadKDString("保管者类型", "004021030006014", SubSystemType.SCM), Context.UserLocale.LCID));//保管者类型
            header.AddChild("FKeeperId", new LocaleValue(ResManager.LoadKDString("保管者编码", "004021030006015", SubSystemType.SCM), Context.UserLocale.LCID));//保管者编码
            header.AddChild("FKeeperName", new LocaleValue(ResManager.LoadKDString("保管者", "004021030006016", SubSystemType.SCM), Context.UserLocale.LCID));//保管者		
            header.AddChild("FUNITID", new LocaleValue(ResManager.LoadKDString("库存主单位", "004021000011030", SubSystemType.SCM)));//库存主单位
            // FQTY is the base quantity converted to the stock unit in InitInventory; FBaseQty and
            // FSecQty are copied unconverted from the inventory row.
            header.AddChild("FQTY", new LocaleValue(ResManager.LoadKDString("库存量（主单位）", "004021000011031", SubSystemType.SCM)), SqlStorageType.SqlDecimal, true);//库存量（主单位）
            header.AddChild("FBaseUnitID", new LocaleValue(ResManager.LoadKDString("基本单位", "004021030000853", SubSystemType.SCM)));//基本单位
            header.AddChild("FBaseQty", new LocaleValue(ResManager.LoadKDString("库存量（基本单位）", "004021000011025", SubSystemType.SCM)), SqlStorageType.SqlDecimal, true);//库存量（基本单位）
            header.AddChild("FSecUnitID", new LocaleValue(ResManager.LoadKDString("库存辅单位", "004021000011026", SubSystemType.SCM)));//库存辅单位
            header.AddChild("FSecQty", new LocaleValue(ResManager.LoadKDString("库存量（辅单位）", "004021000011032", SubSystemType.SCM)), SqlStorageType.SqlDecimal, true);//库存量（辅单位）

            return header;
        }

        /// <summary>
        /// 报表数据
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override DataTable GetList(IRptParams filter)
        {
            //退料检验跳转打开保质期报表控制
            var opParameter = ((filter.CustomParams)["OpenParameter"]) as Dictionary<string, Object>;
            // When the report is opened from another form with a SourceBillFormId, the source's
            // filter values are written into the filter before SetFilter reads them. A direct open
            // skips this step.
            if (opParameter != null && opParameter.ContainsKey("SourceBillFormId"))
            {
                this.SetSourceFormRptFilter(filter, opParameter);
            }
            // SetFilter fills the org list, ranges, lead days, owner split flag and _filterStr.
            // Every later step reads these fields, so it must come before any table work.
            SetFilter(filter);
            #region 准备数据
            // With no parseable organization ID, no temp tables are built and null is returned, so
            // no groups and no pages follow.
            if (!string.IsNullOrWhiteSpace(_stkOrgIdCollect))
            {
                // Order matters: CreateTempTable sets _tmpInvTable, InitInventory fills it,
                // GetJoinFelxSql queries it for distinct IDs, and FillRptData and FillPageDt both
                // read from it.
                CreateTempTable();  //创建临时表
                InitInventory();    //取报表源数据
                // KSQL_SEQ is a base-class format template; its {0} placeholder is filled here
                // with FMaterialNumber as the sort column.
                this.KSQL_SEQ = string.Format(KSQL_SEQ, "FMaterialNumber");//排序描述
                // Returns LEFT JOIN text for the auxiliary-property and stock-location lookup
                // tables, or an empty string when the filter mentions neither column. The same
                // text is used by both queries below.
                string strFlexSql = GetJoinFelxSql();    //连接辅助属性临时表sql,辅助属性
                // Copies the filtered rows inside the lead-day window into _tmpRptTable, which
                // BuilderReportSqlAndTempTable later reads for each page.
                FillRptData(filter, strFlexSql);//填充报表数据,合并数据
                //取出报表分组，若未启用强制分页，则仅查出组织，否则按货主分页
                return FillPageDt(strFlexSql);
            }
            #endregion
            // Reached only when the organization list is empty after ToIdList.
            return null;
        }

        /// <summary>
        /// 分组汇总
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<Kingdee.BOS.Core.Report.SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Each quantity column is summed per group. The names must match the page-table
            // columns, which are compared by the same names in GetReportHeaders.
            List<Kingdee.BOS.Core.Report.SummaryField> summaryCols = new List<Kingdee.BOS.Core.Report.SummaryField>();
            summaryCols.Add(new Kingdee.BOS.Core.Report.SummaryField("FBaseQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryCols.Add(new Kingdee.BOS.Core.Report.SummaryField("FSecQty", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            summaryCols.Add(new Kingdee.BOS.Core.Report.SummaryField("FQTY", Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM));
            return summaryCols;
        }

        /// <summary>
        /// 分页SQL与临时表生成
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            //当前的数据身份规则
            var filterBaseDataTempTable = filter.BaseDataTempTable;
            // Runs only when GetList produced group rows; with an empty cache no page table is
            // created for tableName.
            if (CacheDataList.Count > 0)
            {
                //获得当前行排序规则，用于明细排序
                if (filter.FilterParameter != null && !string.IsNullOrEmpty(filter.FilterParameter.SortString))
                {
                    // The grid's current sort string fills the {0} in KSQL_SEQ; without one,
                    // FMATERIALID is the sort column.
                    this.KSQL_SEQ = string.Format(KSQL_SEQ, filter.FilterParameter.SortString);
                }
                else
                {
                    this.KSQL_SEQ = string.Format(KSQL_SEQ, "FMATERIALID");
                }

                // The cached group row for the requested page; its organization and, when split by
                // owner, owner values limit which rows of _tmpRptTable go into this page.
                var drRow = this.CacheDataList[filter.CurrentPosition];
                //取主表数据生成结果表
                var sb = new StringBuilder();
                //组装自由列SELET子句
                sb.AppendLine(" SELECT FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOWNERTYPEID,FOWNERTYPENAME,FOWNERID,FOwnerNumber,FOwnerName,"); //库存组织
                sb.AppendLine(" FKEEPERTYPEID,FKEEPERTYPENAME,FKEEPERID,FKEEPERNUMBER,FKEEPERNAME,");
                sb.AppendLine(" FMATERIALID,FMaterialNumber,FMaterialName,FMaterialModel,FMATERIALTYPEID,FMaterialTypeName,"); //属性
                sb.AppendLine(" FLotID,FLotNo,FBOMID,FBOMNumber,FMTONO,");  //批号表,
                sb.AppendLine(" FAuxPropId,FAUXPROP,FAuxPropIdR,"); //辅助属性
                sb.AppendLine(" FPRODUCEDATE,FEXPIRYDATE,FKFPERIOD,FKFPERIODUNIT,FEXPIRYDAYS,");
                sb.AppendLine(" FERPCLSID,FERPCLSNAME,FMaterialGroup,FMaterialGroup_FNumber,FMaterialGroupName,");
                sb.AppendLine(" FStockID, FStockNumber,FStockName,");
                sb.AppendLine(" FSTOCKSTATUSID,FSTOCKSTATUSNUMBER,FSTOCKSTATUSNAME,");
                sb.AppendLine(" FStockLocId,FSTOCKLOC,FStockLocIdR,");
                sb.AppendLine(" FBASEUNITID ,FBaseUnitName,FUnitID,FUnitName,FSECUNITID,FSecUnitName,");
                sb.AppendLine(" FBASEQTY,FQTY,FSECQTY,FPRECISION,");//仓位表
                // The formatted KSQL_SEQ expression follows the trailing comma of the previous
                // line, and SELECT ... INTO creates the framework-named table from _tmpRptTable
                // aliased as T.
                sb.AppendLine(string.Format(" {0} INTO {1} FROM {2} AS T", KSQL_SEQ, tableName, this._tmpRptTable));

                //关联当前账表的信息，通过分组SQL定位
                sb.AppendLine(string.Format("  WHERE T.FSTOCKORGID={0}", drRow["FSTOCKORGID"]));
                //分页，若不分货主，则不判断
                if (isSplitPageByOwner)
                {
                    // Owner type is a string ID and is quoted, while owner ID is numeric. For
                    // example, org 100001, type BD_Supplier, owner 200 gives WHERE
                    // T.FSTOCKORGID=100001 AND T.FOWNERTYPEID='BD_Supplier' AND T.FOWNERID=200.
                    sb.AppendFormat(" AND T.FOWNERTYPEID='{0}' AND T.FOWNERID={1}", drRow["FOWNERTYPEID"], drRow["FOWNERID"]);
                }
                // The shared base-data service supplies the row-level data-rule condition for this
                // report, built against the framework's base-data temp table.
                var bdService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(Context);
                //行数据权限
                string sqlIso = bdService.GetBaseDataIsolationSql(Context, "T_BAS_RptDataRuleConfig", "STK_ShelfLiftAlarmRpt", filterBaseDataTempTable);
                // The returned condition refers to T.FCATEGORYID. The report tables store the
                // inventory category under FMATERIALTYPEID (InitInventory aliases MB.FCATEGORYID
                // that way), so the name is rewritten before the condition is appended after the
                // WHERE.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sqlIso))
                {
                    sqlIso = sqlIso.Replace("T.FCATEGORYID", "T.FMATERIALTYPEID");
                    sb.AppendLine(sqlIso);
                }

                // Executes the SELECT INTO, which creates and fills the page table in one
                // statement.
                DBUtils.Execute(base.Context, sb.ToString());
            }
        }

        /// <summary>
        /// 查询报表数据
        /// </summary>
        /// <param name="tablename"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected override DataTable GetReportData(string tablename, IRptParams filter)
        {
            // The base class reads the page rows from tablename. GetThisRptPageData then resolves
            // auxiliary-property and stock-location texts for those rows only, so lookups happen
            // per page rather than for the whole result.
            DataTable dtAll = base.GetReportData(tablename, filter);
            return GetThisRptPageData(dtAll);
        }

        /// <summary>
        /// 退料跳转打开预警明细报表
        /// </summary>
        /// <param name="filter"></param>
        private void SetSourceFormRptFilter(IRptParams filter, Dictionary<string, Object> opParameter)
        {
            var filterparameter = filter.FilterParameter.CustomFilter;
            var sourceFormId = opParameter["SourceBillFormId"].ToString();
            // Applies only when opened from ShelfLiftWarnConsole and IsRefresh is still false.
            // Setting IsRefresh to true makes a later call with the same filter object skip the
            // rewrite.
            if (sourceFormId.Equals("ShelfLiftWarnConsole") && !filter.IsRefresh)
            {
                filter.IsRefresh = true;
                //报表查询过滤对象--库存组织
                filterparameter["StockOrgId"] = opParameter.Keys.Contains("SourceOrgId") ? Convert.ToString(opParameter["SourceOrgId"]) : null;
                // SourceQFilter is parsed as a JSON object. Each key copied below falls back when
                // missing: lead days to null, showing disabled materials to false and owner-split
                // paging to true.
                JSONObject oQfilter = JSONObject.Parse(Convert.ToString(opParameter["SourceQFilter"]));
                if (oQfilter != null)
                {
                    //报表查询过滤对象--小于保质期天数
                    filterparameter["LeadDay"] = oQfilter.ContainsKey("FLeadDay") ? Convert.ToString(oQfilter["FLeadDay"]) : null;
                    //报表查询过滤对象--显示禁用物料
                    filterparameter["ShowForbidMaterial"] = oQfilter.ContainsKey("FShowForbidMaterial") ? Convert.ToBoolean(oQfilter["FShowForbidMaterial"]) : false;
                    //报表查询过滤对象--货主分页
                    filterparameter["SplitPageByOwner"] = oQfilter.ContainsKey("FSplitPageByOwner") ? Convert.ToBoolean(oQfilter["FSplitPageByOwner"]) : true;
                }
                // The source form's advanced filter names fields by path, such as
                // FMaterialId.FNumber. _filterStr is applied to _tmpInvTable, whose columns are
                // flat, so each path is renamed: "FMaterialId.FNumber >= 'A'" becomes
                // "FMaterialNumber >= 'A'".
                if (opParameter.ContainsKey("SourceFilter") && !string.IsNullOrEmpty(Convert.ToString(opParameter["SourceFilter"])))
                {
                    //报表查询过滤对象--更多--高级
                    string sourceFilter = Convert.ToString(opParameter["SourceFilter"]);
                    //替换需要处理的高级条件
                    sourceFilter = sourceFilter.Replace("FStockId.FNumber", "FStockNumber");       //仓库
                    sourceFilter = sourceFilter.Replace("FMaterialId.FNumber", "FMaterialNumber"); //物料
                    sourceFilter = sourceFilter.Replace("FStockStatusId.FNumber", "FStockStatusNumber"); //库存状态
                    sourceFilter = sourceFilter.Replace("FBOMID.FNumber", "FBOMNumber");           //BOM
                    sourceFilter = sourceFilter.Replace("FLOT.FNumber", "FLotNo");                 //批号
                    sourceFilter = sourceFilter.Replace("FOwnerId.FNumber", "FOwnerNumber");       //货主
                    sourceFilter = sourceFilter.Replace("FKEEPERId.FNumber", "FKEEPERNumber");     //保管者
                    sourceFilter = sourceFilter.Replace("FMaterialGroup_FNumber.FNumber", "FMaterialGroup_FNumber");     //物料分组编码
                    // Stored as the filter string, which SetFilter then reads, strips of "$$" and
                    // appends to _filterStr with AND.
                    filter.FilterParameter.FilterString = sourceFilter;
                }
            }
        }

        #region 表操作
        /// <summary>
        /// 抓取报表取数结果转临时表
        /// </summary>
        private void FillRptData(IRptParams filter, string strFlexSql)
        {
            //先删除结存表查询的临时表,这里是报表查询的临时表，由于报表临时表不是托管的，必须删除前一次的临时表,避免占用过多资源
            if (!string.IsNullOrWhiteSpace(_tmpRptTable))
            {
                // _tmpRptTable persists on the instance between GetList calls. The previous table
                // is dropped before a new name is made, so repeated queries do not leave report
                // tables behind.
                RptHelper.DropTmpTable(Context, _tmpRptTable);
            }
            // The new name is created through RptHelper with tbNameList, the list that also holds
            // the other temp tables of this report.
            _tmpRptTable = RptHelper.CreateTmpTableName(Context, tbNameList);

            string sql = string.Empty;
            List<SqlObject> sqlObjects = new List<SqlObject>();
            List<SqlParam> parmList = new List<SqlParam>();


            // Copies qualifying rows from _tmpInvTable into _tmpRptTable and computes FEXPIRYDAYS
            // as days from today to expiry. With leadday 30, a lot expiring in 45 days (45) is
            // left out, while one expiring in 10 days (10) or expired 5 days ago (-5) is kept. A
            // null expiry date makes the comparison unknown, so that row is dropped. FAuxPropId
            // and FStockLocId are qualified with TV because the joined lookup tables carry columns
            // of the same names.
            sql = string.Format(@"SELECT FGuid,FSTOCKORGID,                    --库存组织ID
	                                        FStockOrgNumber,	    --库存组织编码
	                                        FStockOrgName,		--库存组织名称
	                                        FOwnerTypeId,	--货主类别ID
                                            FOWNERTYPENAME,
	                                        FOWNERID,						--货主ID
	                                        FOwnerNumber,		--货主编码
	                                        FOwnerName,			--货主名称
                                            FKEEPERTYPEID,					--保管者类型
                                            FKEEPERTYPENAME,
                                            FKEEPERID,						--保管者
                                            FKEEPERNumber,             --#保管者编码
                                            FKEEPERNAME,         --保管者名称
	                                        FMATERIALTYPEID,					--存货类别ID
	                                        FMaterialTypeName,	--存货类别名称
	                                        FMATERIALID,					--物料ID
                                            FMaterialNumber,		--物料编码
                                            FMaterialName,		--物料名称
                                            FMaterialModel, --规格型号
                                            FLotID,					--批号主档ID
	                                        FLotNo,				--批号
                                            FMTONO,               --#计划跟踪号
                                            FBOMID,                         --BOMID
                                            FBOMNumber,
	                                        TV.FAuxPropId,		--辅助属性(注意)
                                            FAUXPROP,           --#辅助属性
                                            TV.FAuxPropId AS FAuxPropIdR,
	                                        FSTOCKID,						--仓库ID
TO_DATE(TO_CHAR(FPRODUCEDATE, 'YYYY-MM-DD'),'YYYY-MM-DD hh:mi:ss') FPRODUCEDATE,--生成日期
TO_DATE(TO_CHAR(FEXPIRYDATE, 'YYYY-MM-DD'),'YYYY-MM-DD hh:mi:ss') FEXPIRYDATE,--生成日期
                                            FKFPERIOD,
                                           FKFPERIODUNIT,
                                            DATEDIFF(D,GETDATE(),FEXPIRYDATE) AS FEXPIRYDAYS,
                                            FErpClsID,                     --物料属性枚举值
                                            FERPCLSNAME ,                   --物料属性名称
                                            FMaterialGroup,                 --物料分组
                                            FMaterialGroup_FNumber,         --物料分组编码
                                            FMaterialGroupName,   --物料分组名称
	                                        FStockNumber,		--仓库编码
	                                        FStockName,			--仓库名称
                                            FSTOCKSTATUSID,					--库存状态
                                            FSTOCKSTATUSNUMBER,          --库存状态编码
                                            FSTOCKSTATUSNAME,    --库存状态名称
	                                        TV.FStockLocId,		--仓位ID(注意)
                                            FSTOCKLOC,                --仓位
                                            TV.FStockLocId AS FStockLocIdR,
	                                        FBASEUNITID,					--基本单位ID
	                                        FBaseUnitName,		--基本单位
	                                        FUnitID,		--库存单位ID
	                                        FUnitName,			--库存单位
	                                        FSECUNITID,						--辅助单位ID
	                                        FSecUnitName,		--辅助单位
	                                        FBASEQTY,						--基本数量
	                                        FQTY,							--库存数量
	                                        FSECQTY,						--辅助单位数量
                                            FPRECISION          --单位精度

                                            INTO {0}
                                            FROM {1} TV {2}
                                            WHERE {3} AND  datediff(D,GETDATE(),fexpirydate)<={4}  AND TV.FQTY>0 
                                            ", _tmpRptTable, _tmpInvTable, strFlexSql, _filterStr, leadday);
            // The statement has all values formatted in, so the parameter list stays empty.
            sqlObjects.Add(new SqlObject(sql, parmList));

            DBUtils.ExecuteBatch(Context, sqlObjects);
        }

        /// <summary>
        /// 取报表辅助属性及仓位数据临时表
        /// </summary>
        private string GetJoinFelxSql()
        {
            StringBuilder strSQL = new StringBuilder();
            string sql = string.Empty;
            // A lookup table is joined only when _filterStr mentions FAUXPROPID or FSTOCKLOCID,
            // that is, when an advanced condition filters on those columns. The filter can then
            // refer to columns of the joined table.
            var service = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDFlexService>(Context);
            //辅助属性，去重查询即可
            if (_filterStr.ToUpperInvariant().IndexOf("FAUXPROPID") > 0)
            {
                // The distinct IDs present in the inventory temp table are the input list for
                // building the auxiliary-property lookup table.
                sql = string.Format("select distinct FAUXPROPID from {0} ", _tmpInvTable);
                IList<long> lstAuxPropId = DBUtils.ExecuteDynamicObject(Context, sql).Select(p => Convert.ToInt64(p["FAUXPROPID"])).ToList();
                // auxPropDatas is the same dictionary later passed by ref in GetThisRptPageData,
                // so entries built here are shared with the per-page text lookup.
                tempAuxTableName = service.CreateAuxPropData(Context, auxPropDatas, lstAuxPropId, "FAUXPROPID", 1);
                // The lookup table's own name serves as its alias, so _filterStr can refer to it
                // by that name.
                strSQL.AppendFormat("  LEFT JOIN {0} ON TV.FAUXPROPID={0}.FAUXPROPID  ", tempAuxTableName);
                // Registered in tbNameList together with the report's other temp tables.
                tbNameList.Add(tempAuxTableName);
            }

            if (_filterStr.ToUpperInvariant().IndexOf("FSTOCKLOCID") > 0)//如果筛选条件有仓位
            {
                sql = string.Format("select distinct FSTOCKLOCID from {0} ", _tmpInvTable);
                IList<long> lstStockLocId = DBUtils.ExecuteDynamicObject(Context, sql).Select(p => Convert.ToInt64(p["FSTOCKLOCID"])).ToList();
                // Same steps as for auxiliary properties, with stock locations stored in
                // stockLocDatas for later reuse in GetThisRptPageData.
                tempStockLocTableName = service.CreateAuxPropData(Context, stockLocDatas, lstStockLocId, "FSTOCKLOCID", 0);
                strSQL.AppendFormat("  LEFT JOIN {0} ON TV.FSTOCKLOCID={0}.FSTOCKLOCID  ", tempStockLocTableName);
                tbNameList.Add(tempStockLocTableName);
            }

            // Empty when neither column appears in the filter, leaving "FROM table TV" with no
            // joins.
            return strSQL.ToString();
        }


        /// <summary>
        /// 分页取出当前的分组数据
        /// </summary>
        private DataTable FillPageDt(string strFlexSql)
        {
            string sql = string.Empty;
            // One group row per distinct organization and owner with positive stock. FORDERBY
            // sorts organization-owned stock (0) first, then suppliers (100), then customers
            // (200), each by owner number. The owner type name comes from the CASE and the three
            // localized words, not from the stored FOWNERTYPENAME.
            if (isSplitPageByOwner)
            {
                sql = string.Format(@" 
                                        SELECT 
                                        DISTINCT FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOWNERTYPEID,
                                        CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN N'{3}' WHEN 'BD_Customer' THEN N'{4}' ELSE N'{5}' END AS FOWNERTYPENAME, 
                                        FOWNERID,FOwnerNumber,FOwnerName
                                        ,(CASE FOWNERTYPEID WHEN 'BD_Supplier' THEN 100 WHEN 'BD_Customer' THEN 200 ELSE 0 END) AS FORDERBY
                                        FROM {0} TV {1}
                                        WHERE {2}  AND TV.FQTY>0
                                        ORDER BY FSTOCKORGID,FORDERBY,FOwnerNumber "
                    , _tmpInvTable,
                    strFlexSql,
                    _filterStr, ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM),
                    ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM),
                    ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM));//供应商//客户//业务组织
            }
            else
            {
                // Without owner paging, one row per organization; FORDERBY is fixed at 0 so the
                // result keeps the same column shape as the owner query.
                sql = string.Format(@" 
                                        SELECT 
                                        DISTINCT FSTOCKORGID,FStockOrgNumber,FStockOrgName
                                        ,0 AS FORDERBY
                                        FROM {0} TV {1}
                                        WHERE {2}   AND TV.FQTY>0
                                        ORDER BY FSTOCKORGID,FORDERBY ", _tmpInvTable, strFlexSql, _filterStr);
            }
            // The first table of the returned DataSet is the group list that GetList hands back to
            // the framework.
            return DBUtils.ExecuteDataSet(Context, sql).Tables[0];
        }

        /// <summary>
        /// 抓取所有的数据可用的数据
        /// </summary>
        private void InitInventory()
        {
            string strSql = string.Empty;

            //仓位(0,1,2,3,5)值集合
            StringBuilder sbStockFlexSql = new StringBuilder();
            List<string> lstStockFlex = new List<string>();
            // Maps each active stock-location dimension key to its localized name. Each key is
            // also a column of T_BAS_FLEXVALUESDETAIL, which the joins below read as FVD.key.
            Dictionary<string, string> dicStockFlexValue = GetFlexValues(Context);//0，1，3，5
            foreach (string key in dicStockFlexValue.Keys)
            {
                //仓位显示的就是各个值关联起来，不要名字
                sbStockFlexSql.AppendLine().AppendFormat(@"
                                                            LEFT JOIN T_BAS_FLEXVALUESENTRY_L V{0} 
                                                            ON FVD.{0}=V{0}.FENTRYID AND V{0}.FLOCALEID = {1}", key, _localeID);
                // SQL Server concatenates text with + while the other databases use ||. Each
                // fragment yields "Name:value;" or an empty string when the dimension has no
                // value. For example, a Row dimension with value A3 and a Shelf dimension with
                // value 2 join to "Row:A3;Shelf:2;".
                switch (Context.DatabaseType)
                {
                    case Kingdee.BOS.DatabaseType.MS_SQL_Server:
                        lstStockFlex.Add(string.Format(" (CASE WHEN V{1}.FNAME IS NOT NULL THEN '{0}:'+ CONVERT(NVARCHAR(100), V{1}.FNAME) + ';' ELSE '' END) ", dicStockFlexValue[key], key));
                        break;
                    default:
                        lstStockFlex.Add(string.Format(" (CASE WHEN V{1}.FNAME IS NOT NULL THEN N'{0}:'|| CONVERT(NVARCHAR(100),V{1}.FNAME) || N';' ELSE N'' END) ", dicStockFlexValue[key], key));
                        break;
                }
            }

            // The two branches insert the same columns in the same order. The SQL Server version
            // is marked as dialect SQL and uses CONVERT and index hints; the other uses TO_DATE
            // and TO_DECIMAL. INSERT INTO has no column list, so the select order must match
            // CreateTempTable column by column, and any change must be made in both branches.
            switch (Context.DatabaseType)
            {
                case DatabaseType.MS_SQL_Server:
                    // FGuid is a row number stored in a text column. When FISEXPPARTOFLOT is '1',
                    // dates come from the lot master, otherwise from the inventory row, cut to the
                    // day. FEXPIRYDAYS and FAUXPROP are placeholders filled later. FQTY divides
                    // base quantity times FSTOREURNOM by FSTOREURNUM: base 120 with 1/12 gives 10.
                    // If either factor is 0 the base quantity is kept, so the division never sees
                    // zero. Inner joins drop inventory rows without a material, stock, base unit,
                    // material base or stock record, or without a matching enum caption.
                    strSql = string.Format(@"/*dialect*/ INSERT INTO {0}
                                    SELECT  ROW_NUMBER() OVER(ORDER BY VO.FITEMID) AS FGuid,
                                          I.FSTOCKORGID,                    --库存组织ID
	                                      O.FNUMBER AS FStockOrgNumber,	    --库存组织编码
	                                      OL.FNAME AS FStockOrgName,		--库存组织名称
	                                      I.FOWNERTYPEID AS FOwnerTypeId,	--货主类别ID
                                          TMOL.FNAME AS FOWNERTYPENAME,
	                                      I.FOWNERID,						--货主ID
	                                      VO.FNUMBER AS FOwnerNumber,		--货主编码
	                                      VO_L.FNAME AS FOwnerName,			--货主名称
                                          I.FKEEPERTYPEID,					--保管者类型
                                          TKL.FNAME AS FKEEPERTYPENAME,      --#保管者类型名称
                                          I.FKEEPERID,						--保管者
                                          VK.FNUMBER AS FKEEPERNumber,      --#保管者编码
                                          VK_L.FNAME AS FKEEPERNAME,         --保管者名称
	                                      MB.FCATEGORYID AS FMATERIALTYPEID, --存货类别ID
	                                      CL.FNAME AS FMaterialTypeName,	--存货类别名称
	                                      M.FMATERIALID,					--物料ID
                                          M.FNUMBER AS FMaterialNumber,		--物料编码
                                          ML.FNAME AS FMaterialName,		--物料名称
                                          ML.FSPECIFICATION AS FMaterialModel, --规格型号
                                          I.FLOT AS FLotID,					--批号主档ID
	                                      LT.FNUMBER AS FLotNo,				--批号
                                          ISNULL(EM.FID,0) AS FBOMID,
                                          EM.FNUMBER AS FBOMNumber,                         --BOMID
                                          I.FMTONO,   --计划跟踪号
	                                      I.FAUXPROPID  AS FAuxPropId,		--辅助属性(注意)
                                          '' AS FAUXPROP,
	                                      I.FSTOCKID,						--仓库ID
                                           --sql server 替换处
                                          CONVERT(DATETIME, CASE  WHEN TMS.FISEXPPARTOFLOT = '1' THEN CONVERT(CHAR(10), LT.FPRODUCEDATE, 20) ELSE CONVERT(CHAR(10), I.FPRODUCEDATE, 20) END) fproducedate, 
                                          CONVERT(DATETIME, CASE  WHEN TMS.FISEXPPARTOFLOT = '1' THEN CONVERT(CHAR(10), LT.FEXPIRYDATE, 20) ELSE CONVERT(CHAR(10), I.FEXPIRYDATE, 20) END) fexpirydate,
                                          TMS.FEXPPERIOD AS FKFPERIOD,       --#保质期
                                          TFEL.FCAPTION  AS  FKFPERIODUNIT ,      --#保质期单位
                                          0  AS FEXPIRYDAYS,               --#到/过期天数据
                                          MB.FErpClsID,                     --物料属性枚举
                                          TENL.FCAPTION AS FERPCLSNAME,                     --#物料属性名称
                                          M.FMaterialGroup,                 --物料分组
                                          G.FNumber AS FMaterialGroup_FNumber,                 --物料分组编码
                                          GL.FNAME AS FMaterialGroupName,   --物料分组名称
	                                      SK.FNUMBER AS FStockNumber,		--仓库编码
	                                      SL.FNAME AS FStockName,			--仓库名称
                                          I.FSTOCKSTATUSID,					--库存状态
                                          ST.FNUMBER  AS FSTOCKSTATUSNUMBER, --#库存状态编码
                                          STL.FNAME AS FSTOCKSTATUSNAME,    --库存状态名称
	                                      I.FSTOCKLOCID AS FStockLocId,		--仓位ID(注意)
                                          {2} AS  FSTOCKLOC,                --仓位
	                                      I.FBASEUNITID,					--基本单位ID
	                                      BUL.FNAME AS FBaseUnitName,		--基本单位
	                                      I.FSTOCKUNITID AS FUnitID,		--库存单位ID
	                                      UL.FNAME AS FUnitName,			--库存单位
	                                      I.FSECUNITID,						--辅助单位ID
	                                      SUL.FNAME AS FSecUnitName,		--辅助单位
	                                      I.FBASEQTY,						--基本数量
	                                      CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN I.FBASEQTY ELSE CAST(CAST(I.FBASEQTY*TMS.FSTOREURNOM AS DECIMAL(23, 10))/TMS.FSTOREURNUM AS DECIMAL(23,10)) END AS FQTY,	--库存数量
	                                      I.FSECQTY,						--辅助单位数量
                                          ISNULL(BU.FPRECISION,2) AS FPRECISION--单位精度
                                    FROM T_STK_INVENTORY I	--即时库存
                                    INNER JOIN T_ORG_ORGANIZATIONS O ON O.FORGID=I.FSTOCKORGID	--机构
                                    LEFT JOIN T_ORG_ORGANIZATIONS_L OL ON O.FORGID=OL.FORGID AND OL.FLOCALEID={1} --机构名称
                                    {3}
                                    LEFT JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID=ML.FMATERIALID AND ML.FLOCALEID={1}	--物料名称、规格型号
                                    INNER JOIN T_BD_UNIT BU ON I.FBASEUNITID=BU.FUNITID                                 --基本单位
                                    LEFT JOIN T_BD_UNIT_L BUL ON I.FBASEUNITID=BUL.FUNITID AND BUL.FLOCALEID={1}			--基本单位名称
                                    LEFT JOIN T_BD_UNIT_L UL ON I.FSTOCKUNITID=UL.FUNITID  AND UL.FLOCALEID={1}		--库存单位名称
                                    LEFT JOIN T_BD_UNIT_L SUL ON I.FSECUNITID=SUL.FUNITID  AND SUL.FLOCALEID={1}	--辅助单位名称
                                    INNER JOIN T_BD_MATERIALBASE MB ON M.FMATERIALID=MB.FMATERIALID	--物料基本信息
                                    INNER JOIN T_BD_MATERIALSTOCK TMS ON M.FMATERIALID=TMS.FMATERIALID--单位换算
                                    LEFT JOIN T_BD_MATERIALCATEGORY_L CL ON MB.FCATEGORYID=CL.FCATEGORYID AND CL.FLOCALEID={1} --#存货类别名称
                                    {4}
                                    LEFT JOIN T_BD_STOCK_L SL ON SK.FSTOCKID=SL.FSTOCKID AND SL.FLOCALEID={1}	--#仓库名称
                                    LEFT JOIN T_BD_LOTMASTER LT ON I.FLOT=LT.FMASTERID AND LT.FUSEORGID=I.FSTOCKORGID	--#批号
                                    {5}--#货主
                                    {6}--#保管者
                                    LEFT JOIN T_META_OBJECTTYPE_L TMOL ON I.FOWNERTYPEID=TMOL.FID AND TMOL.FLOCALEID= {1}
                                    LEFT JOIN T_META_OBJECTTYPE_L TKL ON I.FKEEPERTYPEID=TKL.FID AND  TKL.FLOCALEID= {1}
                                    LEFT JOIN T_BD_MATERIALGROUP AS  G ON M.FMaterialGroup=G.FID        --物料分组
                                    LEFT JOIN T_BD_MATERIALGROUP_L AS GL ON GL.FID=G.FID AND GL.FLOCALEID={1}--物料分组名
                                    LEFT JOIN T_BD_STOCKSTATUS AS ST ON ST.FSTOCKSTATUSID=I.FSTOCKSTATUSID --#库存状态编码

                                    LEFT JOIN T_BD_STOCKSTATUS_L AS STL ON STL.FSTOCKSTATUSID=I.FSTOCKSTATUSID AND STL.FLOCALEID={1}--#库存状态名称
                                    --加强制索引 WITH(INDEX(IDX_META_FORMENUMITEM_FID))
                                    INNER JOIN (SELECT  T2.FVALUE,T1.FCAPTION FROM T_META_FORMENUMITEM_L T1 
                                    INNER JOIN T_META_FORMENUMITEM T2 WITH(INDEX(IDX_META_FORMENUMITEM_FID)) ON T2.FENUMID=T1.FENUMID
                                    WHERE  T2.FID='{9}' AND T1.FLOCALEID={1} ) TENL  ON TENL.FVALUE=MB.FERPCLSID   --#物料属性
                                 
                                    -- LEFT JOIN T_META_FORMENUMITEM  TEN ON TEN.FVALUE=MB.FERPCLSID   --#物料属性
                                    --LEFT JOIN T_META_FORMENUMITEM_L TENL ON TENL.FENUMID=TEN.FENUMID AND TENL.FLOCALEID={1}
                                    --加强制索引 WITH(INDEX(IDX_META_FORMENUMITEM_FID))
                                    INNER JOIN (SELECT  T4.FVALUE,T3.FCAPTION FROM T_META_FORMENUMITEM_L T3
                                    INNER JOIN T_META_FORMENUMITEM T4 WITH(INDEX(IDX_META_FORMENUMITEM_FID)) ON T4.FENUMID=T3.FENUMID
                                    WHERE  T4.FID='{10}' AND T3.FLOCALEID={1} ) TFEL  ON TFEL.FVALUE=TMS.FEXPUNIT  --#保质期单位
                                 
                                  --  LEFT JOIN T_META_FORMENUMITEM  TFE ON TFE.FVALUE=TMS.FEXPUNIT   --#保质期单位
                                  --  LEFT JOIN T_META_FORMENUMITEM_L TFEL ON TFEL.FENUMID=TFE.FENUMID AND TFEL.FLOCALEID={1}
                                    {7}
                                    LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON I.FSTOCKLOCID = FVD.FID                                   
                                    {8}
                                    

                                    ", _tmpInvTable,
                                    _localeID,
                                    lstStockFlex.Count == 0 ? "' '" : string.Join(" + ", lstStockFlex),
                                    CommonService.GetItemJoinSql(Context, "I", "T_BD_MATERIAL", "M", "BD_MATERIAL", "FMATERIALID", "FSTOCKORGID", "INNER"),
                                    CommonService.GetItemJoinSql(Context, "I", "T_BD_STOCK", "SK", "BD_STOCK", "FSTOCKID", "FSTOCKORGID", "INNER"),
                                    CommonService.GetMultiItemJoinSql(Context, "I", "V_ITEMCLASS_OWNER", "VO", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "LEFT", true),
                                    CommonService.GetMultiItemJoinSql(Context, "I", "V_ITEMCLASS_KEEPER", "VK", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "LEFT", true),
                                    CommonService.GetItemJoinSql(Context, "I", "T_ENG_BOM", "EM", "ENG_BOM", "FBOMID", "FSTOCKORGID", "LEFT"),
                                    sbStockFlexSql, metarialErpcls, metarialExpUnit);
                    // The lookup helpers supply the material, stock, owner, keeper and BOM joins
                    // under the aliases M, SK, VO, VK and EM that the select list refers to.
                    break;
                default:
                    // Same select and joins as the SQL Server branch, but without index hints,
                    // with dates rebuilt through TO_CHAR and TO_DATE, and with the quantity
                    // conversion through TO_DECIMAL.
                    strSql = string.Format(@"INSERT INTO {0}
                                    SELECT  ROW_NUMBER() OVER(ORDER BY VO.FITEMID) AS FGuid,
                                          I.FSTOCKORGID,                    --库存组织ID
	                                      O.FNUMBER AS FStockOrgNumber,	    --库存组织编码
	                                      OL.FNAME AS FStockOrgName,		--库存组织名称
	                                      I.FOWNERTYPEID AS FOwnerTypeId,	--货主类别ID
                                          TMOL.FNAME AS FOWNERTYPENAME,
	                                      I.FOWNERID,						--货主ID
	                                      VO.FNUMBER AS FOwnerNumber,		--货主编码
	                                      VO_L.FNAME AS FOwnerName,			--货主名称
                                          I.FKEEPERTYPEID,					--保管者类型
                                          TKL.FNAME AS FKEEPERTYPENAME,      --#保管者类型名称
                                          I.FKEEPERID,						--保管者
                                          VK.FNUMBER AS FKEEPERNumber,      --#保管者编码
                                          VK_L.FNAME AS FKEEPERNAME,         --保管者名称
	                                      MB.FCATEGORYID AS FMATERIALTYPEID, --存货类别ID
	                                      CL.FNAME AS FMaterialTypeName,	--存货类别名称
	                                      M.FMATERIALID,					--物料ID
                                          M.FNUMBER AS FMaterialNumber,		--物料编码
                                          ML.FNAME AS FMaterialName,		--物料名称
                                          ML.FSPECIFICATION AS FMaterialModel, --规格型号
                                          I.FLOT AS FLotID,					--批号主档ID
	                                      LT.FNUMBER AS FLotNo,				--批号
                                          ISNULL(EM.FID,0) AS FBOMID,
                                          EM.FNUMBER AS FBOMNumber,                         --BOMID
                                          I.FMTONO,   --计划跟踪号
	                                      I.FAUXPROPID  AS FAuxPropId,		--辅助属性(注意)
                                          '' AS FAUXPROP,
	                                      I.FSTOCKID,						--仓库ID
                                          TO_DATE(CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TO_CHAR(LT.FPRODUCEDATE,'yyyy-MM-dd') ELSE TO_CHAR(I.FPRODUCEDATE,'yyyy-MM-dd') END,'yyyy-MM-dd') AS FPRODUCEDATE,
                                          TO_DATE(CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN TO_CHAR(LT.FEXPIRYDATE,'yyyy-MM-dd')  ELSE TO_CHAR(I.FEXPIRYDATE,'yyyy-MM-dd') END,'yyyy-MM-dd') AS FEXPIRYDATE,
                                          TMS.FEXPPERIOD AS FKFPERIOD,       --#保质期
                                          TFEL.FCAPTION  AS  FKFPERIODUNIT ,      --#保质期单位
                                          0  AS FEXPIRYDAYS,               --#到/过期天数据
                                          MB.FErpClsID,                     --物料属性枚举
                                          TENL.FCAPTION AS FERPCLSNAME,                     --#物料属性名称
                                          M.FMaterialGroup,                 --物料分组
                                          G.FNumber AS FMaterialGroup_FNumber,                 --物料分组编码
                                          GL.FNAME AS FMaterialGroupName,   --物料分组名称
	                                      SK.FNUMBER AS FStockNumber,		--仓库编码
	                                      SL.FNAME AS FStockName,			--仓库名称
                                          I.FSTOCKSTATUSID,					--库存状态
                                          ST.FNUMBER  AS FSTOCKSTATUSNUMBER, --#库存状态编码
                                          STL.FNAME AS FSTOCKSTATUSNAME,    --库存状态名称
	                                      I.FSTOCKLOCID AS FStockLocId,		--仓位ID(注意)
                                          {2} AS  FSTOCKLOC,                --仓位
	                                      I.FBASEUNITID,					--基本单位ID
	                                      BUL.FNAME AS FBaseUnitName,		--基本单位
	                                      I.FSTOCKUNITID AS FUnitID,		--库存单位ID
	                                      UL.FNAME AS FUnitName,			--库存单位
	                                      I.FSECUNITID,						--辅助单位ID
	                                      SUL.FNAME AS FSecUnitName,		--辅助单位
	                                      I.FBASEQTY,						--基本数量
	                                      CASE WHEN TMS.FSTOREURNUM=0 OR TMS.FSTOREURNOM=0 THEN I.FBASEQTY ELSE TO_DECIMAL(TO_DECIMAL(I.FBASEQTY*TMS.FSTOREURNOM,23, 10)/TMS.FSTOREURNUM,23,10) END AS FQTY,	--库存数量
	                                      I.FSECQTY,						--辅助单位数量
                                          ISNULL(BU.FPRECISION,2) AS FPRECISION--单位精度
                                    FROM T_STK_INVENTORY I	--即时库存
                                    INNER JOIN T_ORG_ORGANIZATIONS O ON O.FORGID=I.FSTOCKORGID	--机构
                                    LEFT JOIN T_ORG_ORGANIZATIONS_L OL ON O.FORGID=OL.FORGID AND OL.FLOCALEID={1} --机构名称
                                    {3}
                                    LEFT JOIN T_BD_MATERIAL_L ML ON M.FMATERIALID=ML.FMATERIALID AND ML.FLOCALEID={1}	--物料名称、规格型号
                                    INNER JOIN T_BD_UNIT BU ON I.FBASEUNITID=BU.FUNITID                                 --基本单位
                                    LEFT JOIN T_BD_UNIT_L BUL ON I.FBASEUNITID=BUL.FUNITID AND BUL.FLOCALEID={1}			--基本单位名称
                                    LEFT JOIN T_BD_UNIT_L UL ON I.FSTOCKUNITID=UL.FUNITID  AND UL.FLOCALEID={1}		--库存单位名称
                                    LEFT JOIN T_BD_UNIT_L SUL ON I.FSECUNITID=SUL.FUNITID  AND SUL.FLOCALEID={1}	--辅助单位名称
                                    INNER JOIN T_BD_MATERIALBASE MB ON M.FMATERIALID=MB.FMATERIALID	--物料基本信息
                                    INNER JOIN T_BD_MATERIALSTOCK TMS ON M.FMATERIALID=TMS.FMATERIALID--单位换算
                                    LEFT JOIN T_BD_MATERIALCATEGORY_L CL ON MB.FCATEGORYID=CL.FCATEGORYID AND CL.FLOCALEID={1} --#存货类别名称
                                    {4}
                                    LEFT JOIN T_BD_STOCK_L SL ON SK.FSTOCKID=SL.FSTOCKID AND SL.FLOCALEID={1}	--#仓库名称
                                    LEFT JOIN T_BD_LOTMASTER LT ON I.FLOT=LT.FMASTERID AND LT.FUSEORGID=I.FSTOCKORGID	--#批号
                                    {5}--#货主
                                    {6}--#保管者
                                    LEFT JOIN T_META_OBJECTTYPE_L TMOL ON I.FOWNERTYPEID=TMOL.FID AND TMOL.FLOCALEID= {1}
                                    LEFT JOIN T_META_OBJECTTYPE_L TKL ON I.FKEEPERTYPEID=TKL.FID AND  TKL.FLOCALEID= {1}
                                    LEFT JOIN T_BD_MATERIALGROUP AS  G ON M.FMaterialGroup=G.FID        --物料分组
                                    LEFT JOIN T_BD_MATERIALGROUP_L AS GL ON GL.FID=G.FID AND GL.FLOCALEID={1}--物料分组名
                                    LEFT JOIN T_BD_STOCKSTATUS AS ST ON ST.FSTOCKSTATUSID=I.FSTOCKSTATUSID --#库存状态编码

                                    LEFT JOIN T_BD_STOCKSTATUS_L AS STL ON STL.FSTOCKSTATUSID=I.FSTOCKSTATUSID AND STL.FLOCALEID={1}--#库存状态名称
                                    
                                    INNER JOIN (SELECT  T2.FVALUE,T1.FCAPTION FROM T_META_FORMENUMITEM_L T1 
                                    INNER JOIN T_META_FORMENUMITEM T2 ON T2.FENUMID=T1.FENUMID
                                    WHERE  T2.FID='{9}' AND T1.FLOCALEID={1} ) TENL  ON TENL.FVALUE=MB.FERPCLSID   --#物料属性
                                 
                                    -- LEFT JOIN T_META_FORMENUMITEM  TEN ON TEN.FVALUE=MB.FERPCLSID   --#物料属性
                                    --LEFT JOIN T_META_FORMENUMITEM_L TENL ON TENL.FENUMID=TEN.FENUMID AND TENL.FLOCALEID={1}
                                   
                                    INNER JOIN (SELECT  T4.FVALUE,T3.FCAPTION FROM T_META_FORMENUMITEM_L T3
                                    INNER JOIN T_META_FORMENUMITEM T4 ON T4.FENUMID=T3.FENUMID
                                    WHERE  T4.FID='{10}' AND T3.FLOCALEID={1} ) TFEL  ON TFEL.FVALUE=TMS.FEXPUNIT  --#保质期单位
                                 
                                  --  LEFT JOIN T_META_FORMENUMITEM  TFE ON TFE.FVALUE=TMS.FEXPUNIT   --#保质期单位
                                  --  LEFT JOIN T_META_FORMENUMITEM_L TFEL ON TFEL.FENUMID=TFE.FENUMID AND TFEL.FLOCALEID={1}
                                    {7}
                                    LEFT JOIN T_BAS_FLEXVALUESDETAIL FVD ON I.FSTOCKLOCID = FVD.FID                                   
                                    {8}
                                    

                                    ", _tmpInvTable,
                                    _localeID,
                                    lstStockFlex.Count == 0 ? "' '" : string.Join(" || ", lstStockFlex),
                                    CommonService.GetItemJoinSql(Context, "I", "T_BD_MATERIAL", "M", "BD_MATERIAL", "FMATERIALID", "FSTOCKORGID", "INNER"),
                                    CommonService.GetItemJoinSql(Context, "I", "T_BD_STOCK", "SK", "BD_STOCK", "FSTOCKID", "FSTOCKORGID", "INNER"),
                                    CommonService.GetMultiItemJoinSql(Context, "I", "V_ITEMCLASS_OWNER", "VO", "FOWNERTYPEID", "FOWNERID", "FSTOCKORGID", "LEFT", true),
                                    CommonService.GetMultiItemJoinSql(Context, "I", "V_ITEMCLASS_KEEPER", "VK", "FKEEPERTYPEID", "FKEEPERID", "FSTOCKORGID", "LEFT", true),
                                    CommonService.GetItemJoinSql(Context, "I", "T_ENG_BOM", "EM", "ENG_BOM", "FBOMID", "FSTOCKORGID", "LEFT"),
                                    sbStockFlexSql, metarialErpcls, metarialExpUnit);
                    // The flex-value fragments for this branch are joined with || instead of +.
                    break;
            }
            // The statement has no WHERE yet. Hiding disabled materials starts it with forbid
            // status 'A', so later conditions must be appended with AND.
            if (!showForbidMaterial)
            {
                strSql += " WHERE M.Fforbidstatus='A' ";
            }
            //前置过滤条件，这样取数会更快
            string sqlpreFilter = GetPreFilter("I.FSTOCKORGID", "M.FNUMBER", "SK.FNUMBER");
            // GetPreFilter restricts the raw source columns (organization, material number, stock
            // number) before rows are copied, so fewer rows reach the temp table. Lot ranges and
            // advanced conditions are applied afterwards through _filterStr. GetList calls this
            // only with a non-empty org list, so the prefilter holds at least the organization
            // condition.
            if (!string.IsNullOrWhiteSpace(sqlpreFilter))
            {
                // If the forbid-status WHERE already exists, the conditions are appended as they
                // are, each one starting with AND.
                if (!showForbidMaterial)
                {
                    strSql += sqlpreFilter;
                }
                else
                {
                    // Without a WHERE, the leading " AND " (five characters) is cut off and WHERE
                    // is put in front: " AND  I.FSTOCKORGID IN (1) " becomes " WHERE
                    // I.FSTOCKORGID IN (1) ".
                    int intSpace = sqlpreFilter.Length - 5;
                    strSql += " WHERE " + sqlpreFilter.Substring(5, intSpace);
                }
            }
            List<string> sqls = new List<string>();
            sqls.Add(strSql);
            // The single INSERT is run through the batch executor.
            DBUtils.ExecuteBatchWithTime(Context, sqls, 1, 120);

            // The FGUID and FMATERIALID indexes are added only after the insert, when the table is
            // full.
            CreateInvTableIndex();
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        private void CreateTempTable()
        {
            // The name is created through RptHelper with tbNameList, alongside the report's other
            // temp tables.
            _tmpInvTable = RptHelper.CreateTmpTableName(Context, tbNameList);

            List<string> sqls = new List<string>();
            // Column order here defines the positional mapping for InitInventory's INSERT, and the
            // text widths bound the joined names and numbers. FAUXPROP defaults to an empty
            // string, and FEXPIRYDAYS is overwritten by the day count in FillRptData.
            sqls.Add(string.Format(@"CREATE TABLE {0}(
                                FGuid   VARCHAR (36),
                                FSTOCKORGID   INT ,                    --库存组织ID
                                FStockOrgNumber NVARCHAR (80),          --库存组织编码
                                FStockOrgName NVARCHAR (80),		    --库存组织名称
                                FOWNERTYPEID VARCHAR (36),	            --货主类别ID
                                FOWNERTYPENAME NVARCHAR (80),
                                FOWNERID INT,
                                FOwnerNumber NVARCHAR (36),		--货主编码
                                FOwnerName NVARCHAR (255),			--货主名称
                                FKEEPERTYPEID VARCHAR (36),					--保管者类型
                                FKEEPERTYPENAME  NVARCHAR (80),
                                FKEEPERID INT,						--保管者
                                FKEEPERNumber NVARCHAR (80),	           --#保管者编码
                                FKEEPERNAME NVARCHAR (255),         --保管者名称
                                FMATERIALTYPEID INT,					--存货类别ID
                                FMaterialTypeName NVARCHAR (80),	--存货类别名称
                                FMATERIALID INT,					--物料ID
                                FMaterialNumber NVARCHAR (80),		--物料编码
                                FMaterialName NVARCHAR (255),		--物料名称
                                FMaterialModel NVARCHAR (512), --规格型号
                                FLotID INT,					--批号主档ID
                                FLotNo NVARCHAR (255),				--批号
                                FBOMID INT,
                                FBOMNumber NVARCHAR (80),                         --BOMID
                                FMTONO NVARCHAR(255),  --计划跟踪号
                                FAuxPropId INT,		--辅助属性(注意)
                                FAUXPROP NVARCHAR(1500) DEFAULT '',
                                FSTOCKID INT,						--仓库ID
                                FPRODUCEDATE DATETIME NULL,                   --生成日期
                                FEXPIRYDATE DATETIME NULL,                    --有效期
                                FKFPERIOD   INT  ,                          --保质期
                                FKFPERIODUNIT   NVARCHAR(36),    --#保质期单位名称
                                FEXPIRYDAYS INT,                           --到期天数
                                FErpClsID INT,                     --物料属性
                                FErpClsName NVARCHAR (100),                     --物料属性名称
                                FMaterialGroup INT,                 --物料分组
                                FMaterialGroup_FNumber NVARCHAR(255) ,                 --物料分组编码
                                FMaterialGroupName NVARCHAR (100),   --物料分组名称
                                FStockNumber NVARCHAR (80),		--仓库编码
                                FStockName NVARCHAR (80),			--仓库名称
                                FSTOCKSTATUSID INT,					--库存状态
                                FSTOCKSTATUSNumber  NVARCHAR (80),				--#库存状态编码
                                FSTOCKSTATUSNAME NVARCHAR (80),    --库存状态名称
                                FStockLocId INT,		--仓位ID(注意)
                                FSTOCKLOC  NVARCHAR (300),                --仓位
                                FBASEUNITID INT,					--基本单位ID
                                FBaseUnitName NVARCHAR (80),		--基本单位
                                FUnitID INT,		--库存单位ID
                                FUnitName  NVARCHAR (80),			--库存单位
                                FSECUNITID INT,						--辅助单位ID
                                FSecUnitName NVARCHAR (80),		--辅助单位
                                FBASEQTY DECIMAL (23, 10),						--基本数量
                                FQTY DECIMAL (23, 10),							--库存数量
                                FSECQTY DECIMAL (23, 10),						--辅助单位数量
                                FPRECISION INT--单位精度
                                );", _tmpInvTable));

            // Indexes the organization and owner columns that FillPageDt groups on. The index name
            // is the table name with "tmp" replaced by "I", so it differs from the IU and IM
            // indexes created later.
            sqls.Add(string.Format("create index {0} on {1}(FSTOCKORGID,FOwnerTypeId,FOWNERID)", _tmpInvTable.Replace("tmp", "I"), _tmpInvTable));
            // Creates the table and its index in one batch before InitInventory inserts into it.
            DBUtils.ExecuteBatch(Context, sqls, 3);
        }


        #endregion 表操作

        #region 取数因子

        /// <summary>
        /// Formats a from/to range for the report titles, deciding each end by whether its number
        /// is present. From A001 "Bolt" and to A009 "Nut" gives "A001(Bolt)--A009(Nut)". Only from
        /// gives "A001(Bolt)--", only to gives "--A009(Nut)", and neither gives the localized word
        /// for all. An end with a number but no name prints empty parentheses, as in "A001()".
        /// </summary>
        protected string GetTitleScrope(DynamicObject from, DynamicObject to)
        {
            string strScope = string.Empty;
            if (GetDataByKey(from, "Number").Length > 0 && GetDataByKey(to, "Number").Length > 0)
            {
                strScope = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                strScope += "--";
                strScope += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else if (GetDataByKey(from, "Number").Length > 0)
            {
                strScope = string.Format("{0}({1})", GetDataByKey(from, "Number"), GetDataByKey(from, "Name"));
                strScope += "--";
            }
            else if (GetDataByKey(to, "Number").Length > 0)
            {
                strScope = "--";
                strScope += string.Format("{0}({1})", GetDataByKey(to, "Number"), GetDataByKey(to, "Name"));
            }
            else
            {
                strScope = ResManager.LoadKDString("全部", "004021030004576", SubSystemType.SCM);//全部
            }
            return strScope;
        }

        /// <summary>
        /// Returns the property's text, or an empty string when the object is null or the value is
        /// null or only whitespace; callers test Length to see whether an end is set.
        /// </summary>
        protected string GetDataByKey(DynamicObject dy, string key)
        {
            if (dy != null && dy[key] != null && !String.IsNullOrWhiteSpace(dy[key].ToString()))
            {
                return dy[key].ToString();
            }
            return String.Empty;
        }

        //设置过滤条件
        private void SetFilter(IRptParams filter)
        {
            DynamicObject dyFilter = filter.FilterParameter.CustomFilter;
            // Quick-filter fields are set first, because SplitFilter at the end reads them
            // together with _supperFilter.
            SetQuickFilter(dyFilter);

            // The advanced-filter text loses its "$$" markers and is later appended to _filterStr
            // as it is. Its column names must exist in _tmpInvTable.
            _supperFilter = filter.FilterParameter.FilterString.Trim().Replace("$$", ""); //更多页签过滤条件
                                                                                          //报表column中取出应显示的字段
            lstColumnField = new List<string>();

            // Collects upper-cased keys of the visible columns. ID and name columns collapse to
            // one ID key, so FSTOCKID and FSTOCKNAME add a single FSTOCKID entry; continue simply
            // moves on to the next column.
            foreach (ColumnField mColumn in filter.FilterParameter.ColumnInfo)
            {
                string strColumnFieldUpper = mColumn.FieldName.ToUpperInvariant();
                switch (strColumnFieldUpper)
                {
                    #region 单据体字段
                    case "FLOTNO":
                    case "FBOMID":
                    case "FMTONO":
                    case "FPRODUCEDATE":
                    case "FEXPIRYDATE":
                    case "FOWNERTYPEID":
                    case "FKEEPERTYPEID":
                    case "FSTOCKLOCID":
                    case "FAUXPROPID":
                        lstColumnField.Add(strColumnFieldUpper);
                        break;
                    case "FSTOCKID":
                    case "FSTOCKNAME":
                        {
                            if (lstColumnField.Contains("FSTOCKID"))
                                continue;
                            lstColumnField.Add("FSTOCKID");
                        }
                        break;
                    case "FSTOCKSTATUSID":
                    case "FSTOCKSTATUSNAME":
                        {
                            if (lstColumnField.Contains("FSTOCKSTATUSID"))
                                continue;
                            lstColumnField.Add("FSTOCKSTATUSID");
                        }
                        break;
                    case "FOWNERID":
                    case "FOWNERNAME":
                        {
                            if (lstColumnField.Contains("FOWNERID"))
                                continue;
                            lstColumnField.Add("FOWNERID");
                        }
                        break;
                    case "FKEEPERID":
                    case "FKEEPERNAME":
                        {
                            if (lstColumnField.Contains("FKEEPERID"))
                                continue;
                            lstColumnField.Add("FKEEPERID");
                        }
                        break;
                    #endregion
                    default:
                        break;
                }

            }

            //汇总行字段
            _summaryField = filter.FilterParameter.SummaryRows;
            // Summary-row keys are added unless they are already present or are one of the
            // material-level keys FMATERIALTYPEID, FMATERIALID, FERPCLSID or FMATERIALGROUP.
            foreach (Kingdee.BOS.Core.CommonFilter.SummaryField mField in _summaryField)
            {
                string strKey = mField.Key.ToUpperInvariant();
                if (lstColumnField.Contains(strKey) || strKey == "FMATERIALTYPEID" || strKey == "FMATERIALID" || strKey == "FERPCLSID" || strKey == "FMATERIALGROUP")
                    continue;
                lstColumnField.Add(strKey);
            }

            //拼接过滤条件
            SplitFilter();
        }



        /// <summary>
        /// 设置快速过滤参数
        /// </summary>
        /// <param name="dyFilter"></param>
        private void SetQuickFilter(DynamicObject dyFilter)
        {
            // The org list keeps only integer IDs; an empty result makes GetList return null.
            _stkOrgIdCollect = ToIdList(Convert.ToString(dyFilter["StockOrgId"]));
            // A null value converts to false, which turns off owner paging, so group rows then
            // carry organization columns only.
            isSplitPageByOwner = Convert.ToBoolean(dyFilter["SplitPageByOwner"]);//根据货主分页
            decimal leadDays;
            // Lead days are parsed as a decimal and written back with the invariant culture, so
            // the SQL gets a dot separator. "15" stays "15", while empty or non-numeric input
            // becomes "0", which keeps only lots expiring today or already expired.
            leadday = decimal.TryParse(Convert.ToString(dyFilter["leadday"]), out leadDays) ? leadDays.ToString(CultureInfo.InvariantCulture) : "0";//小于保质期天数

            // Only the Number of each selected base-data object is used. Ranges compare these
            // numbers as text, so "A10" sorts before "A9".
            _materialFrom = GetBaseDateNumber(dyFilter["MaterialFrom"] as DynamicObject);
            _materialTo = GetBaseDateNumber(dyFilter["MaterialTo"] as DynamicObject);
            _stockFrom = GetBaseDateNumber(dyFilter["StockFrom"] as DynamicObject);
            _stockTo = GetBaseDateNumber(dyFilter["StockTo"] as DynamicObject);
            _lotFrom = GetBaseDateNumber(dyFilter["lotFrom"] as DynamicObject);
            _lotTo = GetBaseDateNumber(dyFilter["lotTo"] as DynamicObject);
            // A null value converts to false, which adds the forbid-status WHERE in InitInventory.
            showForbidMaterial = Convert.ToBoolean(dyFilter["ShowForbidMaterial"]);//是否显示禁用物料

        }

        //拼接过滤条件
        private void SplitFilter()
        {
            // Builds the condition applied to _tmpInvTable in FillRptData and FillPageDt. Single
            // quotes are doubled in each range bound, so a material from-number A'1 becomes " AND
            // FMaterialNumber>='A''1' ".
            _filterStr = string.Format(" FSTOCKORGID IN ({0}) ", _stkOrgIdCollect);
            if (!string.IsNullOrWhiteSpace(_materialFrom))
            {
                _filterStr += string.Format(" AND FMaterialNumber>='{0}' ", _materialFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_materialTo))
            {
                _filterStr += string.Format(" AND FMaterialNumber<='{0}' ", _materialTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_stockFrom))
            {
                _filterStr += string.Format(" AND FStockNumber>='{0}' ", _stockFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_stockTo))
            {
                _filterStr += string.Format(" AND FStockNumber<='{0}' ", _stockTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_lotFrom))
            {
                _filterStr += string.Format(" AND FLotNo>='{0}' ", _lotFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_lotTo))
            {
                _filterStr += string.Format(" AND FLotNo<='{0}' ", _lotTo.Replace("'", "''"));
            }
            //更多过滤条件
            if (!string.IsNullOrWhiteSpace(_supperFilter))
            {
                // The advanced-filter text is appended last, after the organization and range
                // conditions, joined with AND.
                _filterStr += string.Format(" AND {0} ", _supperFilter);
            }
        }

        /// <summary>
        /// Maps an owner type ID, compared upper-cased, to its localized name: suppliers,
        /// customers, and everything else as business organization. This is the same mapping as the
        /// CASE in FillPageDt. A null type throws on ToUpperInvariant.
        /// </summary>
        private string ReturnOwnerType(string type)
        {
            switch (type.ToUpperInvariant())
            {
                case "BD_SUPPLIER": return ResManager.LoadKDString("供应商", "004021030004588", SubSystemType.SCM);//供应商
                case "BD_CUSTOMER": return ResManager.LoadKDString("客户", "004021030004591", SubSystemType.SCM);//客户
                default://业务组织
                    return ResManager.LoadKDString("业务组织", "004021030004594", SubSystemType.SCM);
            }
        }

        /// <summary>
        /// 根据线传递基础数据
        /// </summary>
        protected string GetRptFieldSql()
        {
            //组装自由列SELET子句
            StringBuilder strSB = new StringBuilder();
            // Builds a column list one group per line. It ends at FPRECISION without a trailing
            // comma, so anything appended after it needs a leading comma.
            strSB.AppendLine(" FGUID,");
            strSB.AppendLine(" FSTOCKORGID,FStockOrgNumber,FStockOrgName,FOWNERTYPEID,FOWNERTYPENAME,FOWNERID,FOwnerNumber,FOwnerName,"); //库存组织
            strSB.AppendLine(" FKEEPERTYPEID,FKEEPERTYPENAME,FKEEPERID,FKEEPERNUMBER,FKEEPERNAME,");
            strSB.AppendLine(" FMATERIALID,FMaterialNumber,FMaterialName,FMaterialModel,FCATEGORYID,FMaterialTypeName,"); //属性
            strSB.AppendLine(" FLotID,FLotNo,FBOMID,FBOMNumber,FMTONO,");  //批号表,
            strSB.AppendLine("   FAuxPropId,	"); //辅助属性
            strSB.AppendLine(" FERPCLSID,FERPCLSNAME,FMaterialGroup,FMaterialGroupName,");
            strSB.AppendLine("  FStockID, FStockNumber,FStockName,");
            strSB.AppendLine("  FSTOCKSTATUSID,FSTOCKSTATUSNUMBER,FSTOCKSTATUSNAME,");
            strSB.AppendLine("  FPRODUCEDATE,FEXPIRYDATE,");
            strSB.AppendLine(" FStockLocId,FSTOCKLOC,");//仓位表
            strSB.AppendLine(" FBASEUNITID ,FBaseUnitName,FUnitID,FUnitName,FSECUNITID,FSecUnitName,");
            strSB.AppendLine(" FBASEQTY,FQTY,FSECQTY,FPRECISION");

            return strSB.ToString();
        }

        #endregion

        /// <summary>
        /// 将逗号分隔的内码串整理为数字列表
        /// </summary>
        private static string ToIdList(string ids)
        {
            // Null or whitespace returns an empty string. Each comma-separated token is trimmed
            // and parsed as a long with the invariant culture, and tokens that fail are dropped:
            // "1001, 1002,abc,,7" becomes "1001,1002,7". Only integers reach the IN lists built
            // from this value.
            if (string.IsNullOrWhiteSpace(ids)) { return string.Empty; }
            List<string> idList = new List<string>();
            foreach (string item in ids.Split(','))
            {
                long id;
                if (long.TryParse(item.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out id))
                {
                    idList.Add(id.ToString(CultureInfo.InvariantCulture));
                }
            }
            return string.Join(",", idList);
        }

        private string GetBaseDateNumber(DynamicObject obj)
        {
            // A null object or a null Number both give an empty string, which SplitFilter and
            // GetPreFilter treat as an open range end.
            if (obj == null) { return ""; }
            if (obj["Number"] != null) { return obj["Number"].ToString(); }
            return "";
        }

        /// <summary>
        /// Each quantity column is rounded by the row's FPRECISION, which InitInventory takes from
        /// the base unit and sets to 2 when that is null. A row with precision 0 shows an FQTY of
        /// 10.0000000000 as 10.
        /// </summary>
        private void SetDecimalControlField()
        {
            this.ReportProperty.DecimalControlFieldList = new List<DecimalControlField>();
            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField
            {
                ByDecimalControlFieldName = "FBaseQty",
                DecimalControlFieldName = "FPRECISION"
            });
            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField
            {
                ByDecimalControlFieldName = "FQTY",
                DecimalControlFieldName = "FPRECISION"
            });
            this.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField
            {
                ByDecimalControlFieldName = "FSecQty",
                DecimalControlFieldName = "FPRECISION"
            });
        }

        /// <summary>
        /// 添加组织内码 物料内码索引加快取数速度
        /// </summary>
        private void CreateInvTableIndex()
        {
            // IF NOT EXISTS checks KSQL_INDEXES for the name, so the index is created once per
            // table. The name is the upper-cased table name with TMP replaced by IU here and by IM
            // below, keeping the FGUID and FMATERIALID index names apart.
            string sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FGUID)",
                    _tmpInvTable.ToUpper().Replace("TMP", "IU"), _tmpInvTable);

            DBUtils.Execute(Context, sql);

            sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)",
                    _tmpInvTable.ToUpper().Replace("TMP", "IM"), _tmpInvTable);

            DBUtils.Execute(Context, sql);
        }

        /// <summary>
        /// 取主要的过滤条件
        /// </summary>
        private string GetPreFilter(string orgIdField, string matNumberField, string stockNumberField)
        {
            // Builds conditions on caller-supplied column names, each starting with " AND ", and
            // skips any condition whose value or column name is empty. InitInventory relies on
            // that fixed five-character prefix when it has to start a WHERE. Lot ranges are not
            // included here.
            StringBuilder strSB = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(_stkOrgIdCollect) && !string.IsNullOrWhiteSpace(orgIdField))
            {
                strSB.AppendFormat(" AND  {0} IN ({1}) ", orgIdField, _stkOrgIdCollect);
            }
            if (!string.IsNullOrWhiteSpace(_materialFrom) && !string.IsNullOrWhiteSpace(matNumberField))
            {
                strSB.AppendFormat(" AND  {0} >= '{1}' ", matNumberField, _materialFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_materialTo) && !string.IsNullOrWhiteSpace(matNumberField))
            {
                strSB.AppendFormat(" AND  {0} <= '{1}' ", matNumberField, _materialTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_stockFrom) && !string.IsNullOrWhiteSpace(stockNumberField))
            {
                strSB.AppendFormat(" AND  {0} >= '{1}' ", stockNumberField, _stockFrom.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(_stockTo) && !string.IsNullOrWhiteSpace(stockNumberField))
            {
                strSB.AppendFormat(" AND  {0} <= '{1}' ", stockNumberField, _stockTo.Replace("'", "''"));
            }
            return strSB.ToString();
        }

        /// <summary>
        /// Empties _tmpInvTable while keeping its structure and indexes.
        /// </summary>
        private void TruncateTmpTable()
        {
            string sql = "TRUNCATE TABLE {0}";

            List<string> sqls = new List<string>();
            sqls.Add(string.Format(sql, _tmpInvTable));

            DBUtils.ExecuteBatch(Context, sqls, 3);
        }

        /// <summary>
        /// 分页查询取数之后的处理
        /// </summary>
        private DataTable GetThisRptPageData(DataTable dtPageData)
        {
            // Runs over the page rows only. DataTable column lookup ignores case, so "FAUXPROPID"
            // finds the FAuxPropId column. Rows with a null or zero ID keep the text they already
            // have.
            for (var i = 0; i < dtPageData.Rows.Count; i++)
            {
                //辅助属性的特殊处理
                if (dtPageData.Columns.Contains("FAUXPROPID")
                    && dtPageData.Rows[i]["FAUXPROPID"] != System.DBNull.Value
                    && Convert.ToInt64(dtPageData.Rows[i]["FAUXPROPID"]) > 0
                    )
                {
                    // Texts come from RptCommon using the auxPropValues and auxPropDatas caches
                    // passed by ref, so an ID repeated across rows or pages is looked up once and
                    // reused.
                    dtPageData.Rows[i]["FAUXPROP"] = RptCommon.GetAuxPropExtValues(Context, this.flexMetadata, this.iserver, ref this.auxPropValues, ref this.auxPropDatas, Convert.ToInt64(dtPageData.Rows[i]["FAUXPROPID"]));

                }
                if (dtPageData.Columns.Contains("FSTOCKLOCID")
                    && dtPageData.Rows[i]["FSTOCKLOCID"] != System.DBNull.Value
                    && Convert.ToInt64(dtPageData.Rows[i]["FSTOCKLOCID"]) > 0
                    )
                {
                    // Replaces the concatenated location text built in InitInventory, reusing the
                    // stockLocValues and stockLocDatas caches through ref.
                    dtPageData.Rows[i]["FSTOCKLOC"] = RptCommon.GetStockLocExtValues(Context,
                        this.flexStockLocMetadata, this.iserver, ref this.stockLocValues, ref this.stockLocDatas,
                        Convert.ToInt64(dtPageData.Rows[i]["FSTOCKLOCID"]));
                }
            }

            // The same DataTable is returned after being changed in place.
            return dtPageData;
        }

        /// <summary>
        /// 对应factor 1,2,3,4
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetFlexValues(Context ctx, int type = 0)
        {
            // Type 0 reads stock-location dimensions from T_BAS_FLEXVALUES ordered by FID; any
            // other value reads auxiliary-property dimensions from T_BD_FLEXAUXPROPERTY ordered by
            // FNUMBER. Both keep only rows with FDOCUMENTSTATUS 'C' and a non-blank FFLEXNUMBER.
            Dictionary<string, string> flexValues = new Dictionary<string, string>();

            var strSQL = type == 0 ?
                string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BAS_FLEXVALUES LF
                                LEFT JOIN T_BAS_FLEXVALUES_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FID ", ctx.UserLocale.LCID)
                :
                string.Format(@"  SELECT FFLEXNUMBER AS FKey,LFL.FNAME AS FlexValue
                                FROM T_BD_FLEXAUXPROPERTY LF
                                LEFT JOIN T_BD_FLEXAUXPROPERTY_L LFL ON LF.FID=LFL.FID 
                                AND LFL.FLOCALEID = {0}
                                WHERE FDOCUMENTSTATUS = 'C' AND FFLEXNUMBER <> ' ' ORDER BY LF.FNUMBER ", ctx.UserLocale.LCID);
            // The using block disposes the reader even if a read fails; Close on the normal path
            // ends the read before disposal.
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, strSQL))
            {
                while (dataReader.Read())
                {
                    // A missing translation from the LEFT JOIN comes back as DBNull, whose
                    // ToString gives an empty name. A repeated FFLEXNUMBER would make
                    // Dictionary.Add throw.
                    flexValues.Add(dataReader["FKey"].ToString(), dataReader["FlexValue"].ToString());
                }
                dataReader.Close();
            }
            return flexValues;
        }
    }
}
