/*
 * Builds the safe, maximum and minimum stock warning report. It reads the selected warning checks
 * and stock organizations from the filter and writes one row per material and stock, or per
 * material and organization, into a session work table. Each row holds on-hand, threshold,
 * difference and requested quantities in both base and stock units. BuilderReportSqlAndTempTable
 * drives a run: it merges parameters passed by a launching console, creates, indexes and fills the
 * work table, and can spread open purchase quantities across the rows of each organization and
 * material. It then copies the filtered, numbered rows into the platform's result table and drops
 * the work table. SQL statements are queued in sqlArray and run in batches, so the order of
 * queuing and executing matters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.SCM.App.Core;

using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// 安全库存预警报表
    /// </summary>
    [Description("安全库存预警报表服务端插件")]
    public class WarnSafeStockRpt : WarnStockRptCommon
    {
        /// <summary>
        /// Reset to false on every build, then read from the custom filter when it carries
        /// ShowNobizMaterial. When true, materials with no matching inventory are kept through a
        /// LEFT join instead of being dropped by an INNER join.
        /// </summary>
        protected bool _showNobizMat = false;

        /// <summary>
        /// Name of the session work table returned by CreateRptTable. Every later step of a build
        /// reads or writes this table, so CreateRptTable must run first.
        /// </summary>
        private string tmpRptName = "";
        /// <summary>
        /// Queue of SQL statements run together by DBUtils.ExecuteBatch. It is cleared in
        /// Initialize, at the start of each build and after every batch run, so statements from one
        /// step never run twice.
        /// </summary>
        private List<string> sqlArray = new List<string>();
        private List<string> tbNameList = new List<string>();
        /// <summary>
        /// Name of the in-transit purchase temp table. It is set by CreatePurDataRptTable and reset
        /// to empty once that table has been merged back and dropped.
        /// </summary>
        private string _tmpPurDataTb = "";

        private static readonly string filterFormID = "SCM_SafeStockWarnFilterObject";
        /// <summary>
        /// 初始化
        /// </summary>
        public override void Initialize()
        {
            // Clearing before base initialization leaves no statements from an earlier use of this
            // instance.
            sqlArray.Clear();
            base.Initialize();
            //报表类型
            this.ReportProperty.ReportType = ReportType.REPORTTYPE_NORMAL;
            // KSQL_SEQ is used as a format string, and its placeholder is filled with the sequence
            // column name FSEQ.
            this.KSQL_SEQ = string.Format(KSQL_SEQ, "FSEQ");
            this.ReportProperty.IsUIDesignerColumns = true;
            SetDspInsteadColumns();
            SetDecimalControl();
        }

        /// <summary>
        /// 分组表头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // Each child binds a result column name to a caption loaded in the user's language.
            ReportHeader header = new ReportHeader();
            // The stock organization column is added only outside the standard edition, so in that
            // edition the header starts with the warehouse code.
            if (!this.Context.IsStandardEdition())
            {
                header.AddChild("FSTOCKORGID", new LocaleValue(ResManager.LoadKDString("库存组织", "004021000011027", SubSystemType.SCM), this.Context.UserLocale.LCID));
            }

            header.AddChild("FSTOCKID", new LocaleValue(ResManager.LoadKDString("仓库编码", "004021030006008", SubSystemType.SCM), this.Context.UserLocale.LCID));
            header.AddChild("FMATERIALID", new LocaleValue(ResManager.LoadKDString("物料编码", "004021030000826", SubSystemType.SCM), this.Context.UserLocale.LCID));
            header.AddChild("FMATERIALNAME", new LocaleValue(ResManager.LoadKDString("物料名称", "004021030000829", SubSystemType.SCM), this.Context.UserLocale.LCID));
            header.AddChild("FMaterialModel", new LocaleValue(ResManager.LoadKDString("规格型号", "004021030000832", SubSystemType.SCM), this.Context.UserLocale.LCID));
            //物料属性
            header.AddChild("FErpClsID", new LocaleValue(ResManager.LoadKDString("物料属性", "004021030006001", SubSystemType.SCM), this.Context.UserLocale.LCID));
            header.AddChild("FMaterialGroup_FNumber", new LocaleValue(ResManager.LoadKDString("物料分组编码", "004021000035996", SubSystemType.SCM), this.Context.UserLocale.LCID));
            header.AddChild("FMaterialGroupName", new LocaleValue(ResManager.LoadKDString("物料分组", "004021030006002", SubSystemType.SCM), this.Context.UserLocale.LCID));
            //存货类别
            header.AddChild("FMATERIALTYPEID", new LocaleValue(ResManager.LoadKDString("存货类别", "004021030006003", SubSystemType.SCM), this.Context.UserLocale.LCID));
            header.AddChild("FBaseUnitID", new LocaleValue(ResManager.LoadKDString("基本单位", "004021030000853", SubSystemType.SCM), this.Context.UserLocale.LCID));
            header.AddChild("FStockUnitID", new LocaleValue(ResManager.LoadKDString("库存单位", "004021030000856", SubSystemType.SCM), this.Context.UserLocale.LCID));
            return header;
        }

        /// <summary>
        /// 报表标题
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {

            return BuildRptTitle(filter);
        }

        /// <summary>
        /// 指定汇总列项
        /// </summary>
        /// <param name="filter">过滤条件</param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            return base.GetSummaryColumnInfo(filter);
        }

        /// <summary>
        /// Builds one run's data into tableName, the result table supplied by the platform. The
        /// order is fixed: settle the filter values, create, index and fill the work table,
        /// optionally merge in-transit purchases, then copy the rows into the result table and drop
        /// the work table.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // Drops any statements left queued from an earlier run, so the batches below hold only
            // this run's SQL.
            sqlArray.Clear();

            //公开参数，如果通用过滤中没有传库存组织，则使用列表打开通用过滤界面传的库存组织
            var opParameter = filter.CustomParams["OpenParameter"] as Dictionary<string, object>;
            // Only a report opened from another form carries SourceBillFormId in its open
            // parameters; a report opened directly skips this step.
            if (opParameter != null && opParameter.ContainsKey("SourceBillFormId"))
            {
                // Runs before SetFilter, so the organization, radio group, differences and flags
                // it writes into the custom filter are already in place when SetFilter runs.
                SetSourceFormRptFilter(filter, opParameter);
            }

            SetFilter(filter);

            _showNobizMat = false;
            // The property is checked first because the custom filter model may not define
            // ShowNobizMaterial. If it is missing, the default false stays.
            if (filter.FilterParameter.CustomFilter.DynamicObjectType.Properties.ContainsKey("ShowNobizMaterial"))
            {
                // Convert.ToBoolean turns a null value into false.
                _showNobizMat = Convert.ToBoolean(filter.FilterParameter.CustomFilter["ShowNobizMaterial"]);
            }

            DynamicObject customfilter = filter.FilterParameter.CustomFilter;
            // FPurOrderZaituCK turns on the in-transit purchase calculation. FShowFullPurDataCK
            // widens the final result to every row of each matched organization and material.
            bool isShowPurData = Convert.ToBoolean(customfilter["FPurOrderZaituCK"]);
            bool isShowFullPurData = Convert.ToBoolean(customfilter["FShowFullPurDataCK"]);
            // A missing date falls back to a fixed default. Both dates bound the arrival and
            // delivery dates read by GetPurIntransit.
            DateTime beginDate = Convert.ToDateTime(customfilter["FPurBeginDate"] ?? "2000-01-01");
            DateTime endDate = Convert.ToDateTime(customfilter["FPurEndDate"] ?? "2000-01-01");

            // The session scope spans both session temp tables created below, and both are dropped
            // inside it.
            using (new SessionScope())
            {
                // Base data permission temp tables from the platform, passed on so the insert can
                // apply data isolation.
                List<Kingdee.BOS.Core.Permission.Objects.BaseDataTempTable> listBaseDataTempTable = filter.BaseDataTempTable;
                // Must run before GetInsertDataSql and the index step, since both use the table
                // name it stores in tmpRptName.
                CreateRptTable();
                // Only queues the insert statement; nothing is written until the batch below runs.
                GetInsertDataSql(listBaseDataTempTable);

                #region 添加索引
                // Executed at once rather than queued, so the material index exists before the
                // queued insert fills the table.
                CreateStockBillTableIndex();
                #endregion

                // Runs the queued insert, so the work table is filled before GetPurIntransit reads
                // its materials.
                DBUtils.ExecuteBatch(this.Context, sqlArray, sqlArray.Count);
                sqlArray.Clear();

                // Becomes true only when the purchase branch runs and full purchase data was
                // requested.
                bool isShowFullData = false;
                // In-transit purchases adjust only the safe and minimum figures. The step
                // therefore runs only when one of those checks is selected and purchase data was
                // asked for; the maximum check alone never reaches it.
                if ((this._isCheckSafeStockFilter || this._isCheckMinStockFilter) && isShowPurData)
                {
                    //采购计算数据
                    var purIntransitDic = GetPurIntransit(tmpRptName, _stockOrgIds, beginDate, endDate);
                    // With no open purchase quantity for any reported material there is nothing to
                    // merge, and the purchase temp table is never created.
                    if (purIntransitDic != null && purIntransitDic.Count > 0)
                    {
                        //创建采购数据更新表，采购数据更新完之后，删除
                        CreatePurDataRptTable();
                        //计算采购数量，采购在途超安全库存后，从需求量中扣除采购在途
                        CalculatePurData(tmpRptName, _tmpPurDataTb, purIntransitDic,
                            filter, this._isCheckSafeStockFilter,
                            this._isCheckMinStockFilter);
                        // The purchase table is dropped once its values have been merged into the
                        // work table, and its name is cleared.
                        DropSessionTemp(_tmpPurDataTb);
                        _tmpPurDataTb = "";
                    }
                    // Full data mode is honoured only inside the purchase branch. Otherwise the
                    // result holds only rows that match the filter.
                    if (isShowFullPurData)
                    {
                        isShowFullData = true;
                    }

                }
                //取数据
                GetRptDataSql(tableName, filter, isShowFullData);

                // Executes the queued copy into the result table; this must happen before the work
                // table is dropped on the next line.
                SetRptData();
                DropSessionTemp(tmpRptName);
            }
        }

        /// <summary>
        /// Copies parameters passed by the safe stock warning console into this report's filter, so
        /// the report opens filtered the way the console was.
        /// </summary>
        private void SetSourceFormRptFilter(IRptParams filter, Dictionary<string, object> opParameter)
        {
            DynamicObject customfilter = filter.FilterParameter.CustomFilter;

            string formID = opParameter["SourceBillFormId"].ToString();
            // Applies only to the console and only once. Setting IsRefresh makes later calls with
            // the same filter skip this block, so values the user changes afterwards are not
            // overwritten.
            if (formID.Equals("SafeStockWarnConsole") && !filter.IsRefresh)
            {
                filter.IsRefresh = true;
                //sourceOrg默认会传到stockorg
                customfilter["StockOrgId"] = opParameter.Keys.Contains("SourceOrgId") ? Convert.ToString(opParameter["SourceOrgId"]) : null;

                #region  赋值拓展属性
                // SourceQFilter holds the console's quick filter as JSON text, whose keys are read
                // as a dictionary below.
                var result = JSONObject.Parse(Convert.ToString(opParameter["SourceQFilter"]));
                if (result != null)
                {
                    // Each extended property is copied only when its key is present. Otherwise a
                    // neutral value is set: null for the radio group, zero for the difference
                    // quantity and rate, and false for both material flags.
                    customfilter["RadioGroup"] = ((Dictionary<string, object>)((Dictionary<string, object>)result)).ContainsKey("FRadioGroup") ? Convert.ToString(((Dictionary<string, object>)result)["FRadioGroup"]) : null;
                    customfilter["DiffereceQty"] = ((Dictionary<string, object>)((Dictionary<string, object>)result)).ContainsKey("FDiffereceQty") ? Convert.ToDecimal(((Dictionary<string, object>)result)["FDiffereceQty"]) : 0;
                    customfilter["DiffereceRate"] = ((Dictionary<string, object>)((Dictionary<string, object>)result)).ContainsKey("FDiffereceRate") ? Convert.ToDecimal(((Dictionary<string, object>)result)["FDiffereceRate"]) : 0;
                    customfilter["ShowForbidMaterial"] = ((Dictionary<string, object>)((Dictionary<string, object>)result)).ContainsKey("FShowForbidMaterial") ? Convert.ToBoolean(((Dictionary<string, object>)result)["FShowForbidMaterial"]) : false;
                    customfilter["ShowNobizMaterial"] = ((Dictionary<string, object>)((Dictionary<string, object>)result)).ContainsKey("FShowNobizMaterial") ? Convert.ToBoolean(((Dictionary<string, object>)result)["FShowNobizMaterial"]) : false;
                }
                #endregion

                // 取出SourceFilter过滤条件
                if (opParameter.ContainsKey("SourceFilter") && !string.IsNullOrEmpty(Convert.ToString(opParameter["SourceFilter"])))
                {
                    // The console filter names fields by base data paths. The replacements below
                    // turn them into the flat column names of the work table, so the string can be
                    // applied to that table.
                    string sourceFilter = Convert.ToString(opParameter["SourceFilter"]);
                    sourceFilter = sourceFilter.Replace("FStockId.FNumber", "FStockNumber");
                    sourceFilter = sourceFilter.Replace("FMaterialId.FNumber", "FMaterialNumber");
                    sourceFilter = sourceFilter.Replace("FMaterialGroup_FNumber.FNumber", "FMaterialGroup_FNumber");

                    // Replaces any filter string already on the filter, so the console's
                    // conditions decide which rows are shown.
                    filter.FilterParameter.FilterString = sourceFilter;
                }
            }
        }

        /// <summary>
        /// 库存单据表创建索引
        /// </summary>
        private void CreateStockBillTableIndex()
        {
            // The existence check lets the statement run again without error when the index
            // already exists. The index covers FMATERIALID, the column the purchase queries look
            // rows up by.
            string indexSql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FMATERIALID)"
             , "IDX_TM_STK_WarnSafeRptTableMat", this.tmpRptName);
            DBUtils.Execute(this.Context, indexSql);
        }

        /// <summary>
        /// 创建工作表
        /// </summary>
        private void CreateRptTable()
        {
            // Quantity columns keep ten decimals and default to zero, so rows whose checks are off
            // carry zeros rather than nulls. FGUID identifies each row for the later merge by row.
            // FSTOREURNOM and FSTOREURNUM hold the base-to-stock unit conversion, and the two
            // precision columns are used for rounding.
            string tableFileds = @" (
                	FGUID VARCHAR(36) NOT NULL DEFAULT ( NEWID() ) ,   --行唯一标识
	                FSTOCKORGID INT ,                    --库存组织ID
	                FStockOrgNumber NVARCHAR(80) ,      --库存组织编码
	                FStockOrgName NVARCHAR(80) ,		 --库存组织名称
                    FStockID INT,                        --仓库ID
                    FStockNumber NVARCHAR(80) ,          --仓库编码
                    FStockName NVARCHAR(80),             --仓库名称
	                FMATERIALID INT ,				--物料ID
	                FMaterialNumber NVARCHAR(80) ,	--物料编码
	                FMaterialName NVARCHAR(255) ,		--物料名称
                    FFORBIDSTATUS CHAR(1) ,
	                FMaterialModel NVARCHAR(510) ,    --规格型号
	                FErpClsID INT ,                     --物料属性
                    FMaterialGroup_FNumber NVARCHAR(255) ,                 --物料分组编码
	                FMaterialGroupName NVARCHAR(100) ,   --物料分组名称
                    FMATERIALTYPEID INT,
	                FMaterialTypeName NVARCHAR(100) ,	--存货类别名称
	                FBASEUNITID INT ,					--基本单位ID
	                FBaseUnitName NVARCHAR(80) ,		--基本单位
	                FStockUnitID INT ,		                --库存单位ID
	                FSTOCKUNITNAME NVARCHAR(80) ,			--库存单位
	                FBASEUNITPRE INT NOT NULL DEFAULT(0), 
	                FSTOCKUNITPRE INT NOT NULL DEFAULT(0),
                    FReqBaseQty DECIMAL(23,10) NOT NULL DEFAULT(0),  --申请数量基本单位
	                FSafeBaseQty DECIMAL(23,10) NOT NULL DEFAULT(0),
	                FSafeStockQty DECIMAL(23,10) NOT NULL DEFAULT(0),
	                FBaseQty DECIMAL(23,10) NOT NULL DEFAULT(0),
	                FStockQty DECIMAL(23,10) NOT NULL DEFAULT(0),
	                FDiffereceBaseQty DECIMAL(23,10) NOT NULL DEFAULT(0),
	                FDiffereceStockQty DECIMAL(23,10) NOT NULL DEFAULT(0),	
	                FDiffereceRate DECIMAL(23,10) NOT NULL DEFAULT(0),
                    FMaxBaseQty DECIMAL(23,10) NOT NULL DEFAULT(0),
	                FMaxStockQty DECIMAL(23,10) NOT NULL DEFAULT(0),
	                FMaxDiffereceBaseQty DECIMAL(23,10) NOT NULL DEFAULT(0),
	                FMaxDiffereceStockQty DECIMAL(23,10) NOT NULL DEFAULT(0),	
	                FMaxDiffereceRate DECIMAL(23,10) NOT NULL DEFAULT(0),
                    FMinBaseQty DECIMAL(23,10) NOT NULL DEFAULT(0),
	                FMinStockQty DECIMAL(23,10) NOT NULL DEFAULT(0),
	                FMinDiffereceBaseQty DECIMAL(23,10) NOT NULL DEFAULT(0),
	                FMinDiffereceStockQty DECIMAL(23,10) NOT NULL DEFAULT(0),	
	                FMinDiffereceRate DECIMAL(23,10) NOT NULL DEFAULT(0),
                    FISENABLESAFESTOCK CHAR(1) ,
                    FISENABLEMAXSTOCK CHAR(1) ,
                    FISENABLEMINSTOCK CHAR(1),
                    FSTOREURNOM DECIMAL(23,10) NOT NULL DEFAULT(0),
                    FSTOREURNUM DECIMAL(23,10) NOT NULL DEFAULT(0),
                    FPurSafeBaseQty DECIMAL(23,10) NOT NULL DEFAULT(0),
                    FPurSafeStockQty DECIMAL(23,10) NOT NULL DEFAULT(0),
                    FPurSafeOrder int NOT NULL DEFAULT(0),
                    FPurMinBaseQty DECIMAL(23,10) NOT NULL DEFAULT(0),
                    FPurMinStockQty DECIMAL(23,10) NOT NULL DEFAULT(0),
                    FPurMinOrder int NOT NULL DEFAULT(0)
            ) ";
            // The platform creates a session table from this column template and returns the name
            // to use for it.
            this.tmpRptName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_STK_WarnSafeRptTable", tableFileds);
        }

        /// <summary>
        /// 获取查询库存数据
        /// </summary>
        /// <returns></returns>
        private void GetInsertDataSql(List<Kingdee.BOS.Core.Permission.Objects.BaseDataTempTable> listBaseDataTempTable)
        {
            // Locale id used to pick localized names for organizations, stocks, materials, groups,
            // categories and units.
            int localId = this.Context.UserLocale.LCID;
            // When material data is not shared, each material record belongs to one use
            // organization. The inventory join must then also require that the inventory
            // organization equals that use organization; with shared data the extra condition is
            // left out.
            string subJoinAlertOrg = CommonService.IsBaseDataShare(this.Context, "BD_MATERIAL") ? "" : " AND (TMA.FUSEORGID = TI.FSTOCKORGID ) ";
            // _stockOrgIds is placed as a comma-separated id list inside IN (...), so only
            // material records used by the chosen stock organizations qualify.
            string stockOrgWhereStr = string.Format(" TB.FUSEORGID IN ({0}) ", this._stockOrgIds);
            string baseWhereStr = "";
            if (!string.IsNullOrWhiteSpace(this._startMaierialId))
            {
                // Single quotes in the material number are doubled so the value stays inside its
                // SQL string literal. The range compares material numbers as text.
                baseWhereStr = string.Format(" TB.FNumber>='{0}' ", this._startMaierialId.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(this._endMaierialId))
            {
                // Each bound stands alone or is joined to the other by AND, so either bound may be
                // left empty.
                if (!string.IsNullOrWhiteSpace(baseWhereStr))
                {
                    baseWhereStr += string.Format(" AND TB.FNumber<='{0}' ", this._endMaierialId.Replace("'", "''"));
                }
                else
                {
                    baseWhereStr = string.Format(" TB.FNumber<='{0}' ", this._endMaierialId.Replace("'", "''"));
                }
            }

            if (!string.IsNullOrWhiteSpace(baseWhereStr))
            {
                baseWhereStr += string.Format(" AND {0} ", stockOrgWhereStr);
            }
            else
            {
                baseWhereStr = stockOrgWhereStr;
            }

            // Only audited material records (document status C) are reported.
            baseWhereStr += " AND TB.FDOCUMENTSTATUS = 'C' ";

            string subFilter = "";
            string subWordFlag = "";
            // Builds an OR list from the enable switches of the selected checks, so a material is
            // kept when any selected threshold type is enabled on it. With safe and minimum
            // selected this gives TS.FISENABLESAFESTOCK = '1' OR TS.FISENABLEMINSTOCK='1'.
            if (this._isCheckSafeStockFilter)
            {
                subFilter += "TS.FISENABLESAFESTOCK = '1'";
                // The separator is set only after the first term, so the list never starts with
                // OR.
                subWordFlag = " OR ";
            }

            if (this._isCheckMaxStockFilter)
            {
                subFilter += string.Format("{0}TS.FISENABLEMAXSTOCK='1' ", subWordFlag);
                subWordFlag = " OR ";
            }

            if (this._isCheckMinStockFilter)
            {
                subFilter += string.Format("{0}TS.FISENABLEMINSTOCK='1' ", subWordFlag);
                subWordFlag = " OR ";
            }

            // With no check selected, no switch condition is added to the material filter.
            if (subFilter != "")
            {
                baseWhereStr += string.Format(" AND ({0})", subFilter);
            }

            // Type and function names differ between SQL Server and other databases, so every
            // fragment below is built from these. Stock unit quantities are base quantity times
            // FSTOREURNOM divided by FSTOREURNUM, with a zero denominator replaced by one: 120 in
            // base units with 1 and 12 gives 10 stock units.
            var digitalDbType = this.Context.DatabaseType == Kingdee.BOS.DatabaseType.SqlServer ? "DECIMAL" : "NUMBER";
            // ISNULL or NVL turns missing quantities and thresholds into zero, so a material
            // without inventory shows 0 on hand.
            var navlFun = this.Context.DatabaseType == Kingdee.BOS.DatabaseType.SqlServer ? "ISNULL" : "NVL";
            // The requested quantity starts from the gap between on hand and safe stock and
            // applies the plan's minimum order FMINPOQTY and increment FINCREASEQTY. Minimum 50
            // with a gap of 40 gives 50. Minimum 50, increment 20 and a gap of 70: the excess 20
            // rounds up to one increment, so 20 plus 50 gives 70. No minimum, increment 20 and a
            // gap of 70: the gap rounds up to four increments, giving 80. With neither set, the
            // gap itself is used.
            var ceilFun = this.Context.DatabaseType == Kingdee.BOS.DatabaseType.SqlServer ? "CEILING" : "CEIL";
            // Each inserted row gets a fresh database-generated FGUID. Difference rates are
            // percentages of the threshold: 80 on hand against a safe stock of 100 gives (80 -
            // 100) / 100 * 100 = -20. A zero threshold or a disabled switch gives 0 instead of
            // dividing by zero.
            string guidField = this.Context.DatabaseType == Kingdee.BOS.DatabaseType.SqlServer ? "NEWID() FGUID" : "SYS_GUID() FGUID";

            //库存量
            string stockQtyField = string.Format(" CAST((CAST({0}(TV.FBASEQTY,0)*TS.FSTOREURNOM AS {1}(23,10))/(CASE WHEN TS.FSTOREURNUM=0 THEN 1 ELSE TS.FSTOREURNUM END)) AS {1}(23,10)) FStockQty ", navlFun, digitalDbType);

            //申请数量基本单位 = 0,就不取
            //当存在：采购最小安全量、最小申购量时，需求量取值规则：
            //实存量+（最小采购量-需求量）向上取值为最小申购量的倍数
            string reqQtyField = string.Format(@"  CASE WHEN ({0}(TPL.FMINPOQTY,0) <> 0 AND {0}(TPL.FINCREASEQTY,0) <> 0 AND ABS({0}(TV.FBASEQTY,0) - {0}(TV.FSAFESTOCK,0)) <= {0}(TPL.FMINPOQTY,0))
                                                               OR ({0}(TPL.FMINPOQTY,0) <> 0 AND {0}(TPL.FINCREASEQTY,0) = 0 AND ABS({0}(TV.FBASEQTY,0) - {0}(TV.FSAFESTOCK,0)) <= {0}(TPL.FMINPOQTY,0))
                                                          THEN TPL.FMINPOQTY
                                                          WHEN ({0}(TPL.FMINPOQTY,0) <> 0 AND {0}(TPL.FINCREASEQTY,0) <> 0 AND ABS({0}(TV.FBASEQTY,0) - {0}(TV.FSAFESTOCK,0)) > {0}(TPL.FMINPOQTY,0))
                                                               OR ({0}(TPL.FMINPOQTY,0) = 0 AND {0}(TPL.FINCREASEQTY,0) <> 0 )
                                                          THEN CAST(CAST({1}(ABS(ABS({0}(TV.FBASEQTY,0) - {0}(TV.FSAFESTOCK,0)) - {0}(TPL.FMINPOQTY,0))/TPL.FINCREASEQTY) AS {2}(23,10))*TPL.FINCREASEQTY AS {2}(23,10)) + {0}(TPL.FMINPOQTY,0)
                                                          ELSE 
                                                          ABS(CAST({0}(TV.FBASEQTY,0) - {0}(TV.FSAFESTOCK,0) AS {2}(23,10))) END  FReqBaseQty 
                                                    ", navlFun, ceilFun, digitalDbType);

            //安全库存
            string safeStockField = this._isCheckSafeStockFilter ? string.Format(" CASE WHEN TV.FISENABLESAFESTOCK='1' THEN CAST((CAST({0}(TV.FSAFESTOCK,0) * TS.FSTOREURNOM AS {1}(23,10))/(CASE WHEN TS.FSTOREURNUM=0 THEN 1 ELSE TS.FSTOREURNUM END)) AS {1}(23,10)) ELSE 0 END FSafeStockQty ", navlFun, digitalDbType)
                            : "0 FSafeStockQty";
            //差异
            string diffStockField = this._isCheckSafeStockFilter ? string.Format(" CASE WHEN TV.FISENABLESAFESTOCK='1' THEN CAST((CAST(({0}(TV.FBASEQTY,0) - {0}(TV.FSAFESTOCK,0))*TS.FSTOREURNOM AS {1}(23,10))/(CASE WHEN TS.FSTOREURNUM=0 THEN 1 ELSE TS.FSTOREURNUM END)) AS {1}(23,10)) ELSE 0 END FDiffereceStockQty ", navlFun, digitalDbType)
                            : "0 FDiffereceStockQty";
            //差异率
            string diffRateField = this._isCheckSafeStockFilter ? string.Format(" CASE WHEN ({0}(TV.FSAFESTOCK,0) = 0 OR TV.FISENABLESAFESTOCK='0') THEN 0 ELSE (CAST((({0}(TV.FBASEQTY,0) - {0}(TV.FSAFESTOCK,0))/{0}(TV.FSAFESTOCK,0)) AS {1}(23,10))*100) END FDiffereceRate ", navlFun, digitalDbType)
                            : "0 FDiffereceRate";

            //最大库存
            string maxStockField = this._isCheckMaxStockFilter ? string.Format(" CASE WHEN TV.FISENABLEMAXSTOCK='1' THEN CAST((CAST({0}(TV.FMAXSTOCK,0) * TS.FSTOREURNOM AS {1}(23,10))/(CASE WHEN TS.FSTOREURNUM=0 THEN 1 ELSE TS.FSTOREURNUM END)) AS {1}(23,10)) ELSE 0 END FMaxStockQty ", navlFun, digitalDbType)
                            : "0 FMaxStockQty";
            //差异
            string maxDiffStockField = this._isCheckMaxStockFilter ? string.Format(" CASE WHEN TV.FISENABLEMAXSTOCK='1' THEN CAST((CAST(({0}(TV.FBASEQTY,0) - {0}(TV.FMAXSTOCK,0))*TS.FSTOREURNOM AS {1}(23,10))/(CASE WHEN TS.FSTOREURNUM=0 THEN 1 ELSE TS.FSTOREURNUM END)) AS {1}(23,10)) ELSE 0 END FMaxDiffereceStockQty ", navlFun, digitalDbType)
                            : "0 FMaxDiffereceStockQty";
            //差异率
            string maxDiffRateField = this._isCheckMaxStockFilter ? string.Format(" CASE WHEN ({0}(TV.FMAXSTOCK,0) = 0 OR TV.FISENABLEMAXSTOCK='0') THEN 0 ELSE (CAST((({0}(TV.FBASEQTY,0) - {0}(TV.FMAXSTOCK,0))/{0}(TV.FMAXSTOCK,0)) AS {1}(23,10))*100) END FMaxDiffereceRate ", navlFun, digitalDbType)
                            : "0 FMaxDiffereceRate";

            //最小库存
            string minStockField = this._isCheckMinStockFilter ? string.Format(" CASE WHEN TV.FISENABLEMINSTOCK='1' THEN CAST((CAST({0}(TV.FMINSTOCK,0) * TS.FSTOREURNOM AS {1}(23,10))/(CASE WHEN TS.FSTOREURNUM=0 THEN 1 ELSE TS.FSTOREURNUM END)) AS {1}(23,10)) ELSE 0 END FMinStockQty ", navlFun, digitalDbType)
                            : "0 FMinStockQty";
            //差异
            string minDiffStockField = this._isCheckMinStockFilter ? string.Format(" CASE WHEN TV.FISENABLEMINSTOCK='1' THEN CAST((CAST(({0}(TV.FBASEQTY,0) - {0}(TV.FMINSTOCK,0))*TS.FSTOREURNOM AS {1}(23,10))/(CASE WHEN TS.FSTOREURNUM=0 THEN 1 ELSE TS.FSTOREURNUM END)) AS {1}(23,10)) ELSE 0 END FMinDiffereceStockQty ", navlFun, digitalDbType)
                            : "0 FMinDiffereceStockQty";
            //差异率
            string minDiffRateField = this._isCheckMinStockFilter ? string.Format(" CASE WHEN ({0}(TV.FMINSTOCK,0) = 0 OR TV.FISENABLEMINSTOCK='0') THEN 0 ELSE (CAST((({0}(TV.FBASEQTY,0) - {0}(TV.FMINSTOCK,0))/{0}(TV.FMINSTOCK,0)) AS {1}(23,10))*100) END FMinDiffereceRate ", navlFun, digitalDbType)
                            : "0 FMinDiffereceRate";

            // When only the maximum check is selected, materials without inventory are never
            // shown, whatever the flag says.
            var isShowNoBiz = _showNobizMat;
            if (this._isCheckMaxStockFilter && this._isCheckMinStockFilter == false && this._isCheckSafeStockFilter == false)
            {
                isShowNoBiz = false;
            }

            // The same column list serves as the INSERT target and as the outer SELECT, so the
            // inner query must provide every name in it.
            string alertField = string.Format(@"FGUID,
					FSTOCKORGID,      
				    FSTOCKORGNUMBER,
				    FSTOCKORGNAME,
                    FStockID ,              
                    FStockNumber  ,         
                    FStockName , 
				    FMATERIALID,        
				    FMATERIALNUMBER,       
				    FMATERIALNAME,          
                    FFORBIDSTATUS,
				    FMATERIALMODEL,
                    FMaterialGroup_FNumber,
				    FMaterialGroupName ,
                    FMATERIALTYPEID,
				    FMATERIALTYPENAME ,
				    FErpClsID,
				    FBASEUNITID,       
				    FBASEUNITNAME,
				    FSTOCKUNITID,      
				    FSTOCKUNITNAME,
				    FBASEUNITPRE, 
                    FSTOCKUNITPRE, 
                    FReqBaseQty,
				    FBASEQTY,              
				    FStockQty, 
				    FSafeBaseQty, 
				    FSafeStockQty, 
				    FDiffereceBaseQty,   
				    FDiffereceStockQty ,
				    FDiffereceRate,
                    FMaxBaseQty,
	                FMaxStockQty,
	                FMaxDiffereceBaseQty,
	                FMaxDiffereceStockQty,	
	                FMaxDiffereceRate,
                    FMinBaseQty,
	                FMinStockQty,
	                FMinDiffereceBaseQty,
	                FMinDiffereceStockQty,	
	                FMinDiffereceRate,
                    FISENABLESAFESTOCK,
                    FISENABLEMAXSTOCK,
                    FISENABLEMINSTOCK,
                    FSTOREURNOM,
                    FSTOREURNUM");

            // The innermost query takes stock settings of the materials in range, and a LEFT join
            // to the stock alert records lets a positive per-stock safe, maximum or minimum value
            // replace the material-level one. These are joined with effective inventory whose
            // status and stock both allow alerts. Inventory is summed per stock for materials that
            // have alert records in that organization, and per organization with stock 0 for those
            // that do not. An alert stock of none or 0 matches any inventory stock; otherwise the
            // stocks must agree.
            StringBuilder sqlBuilder = new StringBuilder();
            //插入数据（根据配置显示无业务量物料）
            sqlBuilder.AppendFormat(@"/*dialect*/ 
        INSERT /*+ APPEND */ INTO {0} ({1})
        SELECT  {1}                                               
        FROM                                            
        (SELECT
        {2},
        TM.FUSEORGID FSTOCKORGID,
        TORG.FNUMBER FSTOCKORGNUMBER,
        TORGL.FNAME FSTOCKORGNAME,
        TV.FStockID FSTOCKID,              
        ST.FNUMBER FSTOCKNUMBER ,          
        STL.FName  FSTOCKNAME, 
        TM.FMATERIALID FMATERIALID,
        TM.FNUMBER FMATERIALNUMBER,
        TML.FNAME FMATERIALNAME,                                                  
        TM.FFORBIDSTATUS FFORBIDSTATUS,
        TML.FSPECIFICATION FMATERIALMODEL,
        {3}(TMG.FNUMBER,' ')  FMaterialGroup_FNumber ,
        {3}(TMGL.FNAME,' ')  FMaterialGroupName ,
        TMTL.FCATEGORYID  FMATERIALTYPEID,
        {3}(TMTL.FNAME,' ')  FMATERIALTYPENAME ,
        TB.FErpClsID FErpClsID,
        TB.FBASEUNITID FBASEUNITID,
        TULB.FNAME  FBASEUNITNAME,
        TS.FSTOREUNITID FSTOCKUNITID,       
        TULS.FNAME  FSTOCKUNITNAME,
        {3}(TUB.FPRECISION,0)  FBASEUNITPRE, 
        {3}(TUS.FPRECISION,0)  FSTOCKUNITPRE, 
        {4} ,
        {3}(TV.FBASEQTY,0) FBASEQTY,             
        {5} ,                                                 
        CASE WHEN (TV.FISENABLESAFESTOCK='1' AND {21}=1) THEN {3}(TV.FSAFESTOCK,0) ELSE 0 END FSafeBaseQty,   
        {6},                                               
        CASE WHEN (TV.FISENABLESAFESTOCK='1' AND {21}=1) THEN ({3}(TV.FBASEQTY,0) - {3}(TV.FSAFESTOCK,0)) ELSE 0 END FDiffereceBaseQty,   
        {7},                                                 
        {8},
        CASE WHEN (TV.FISENABLEMAXSTOCK='1' AND {22}=1) THEN {3}(TV.FMAXSTOCK, 0) ELSE 0 END FMaxBaseQty,
        {14},
        CASE WHEN (TV.FISENABLEMAXSTOCK='1' AND {22}=1) THEN ({3}(TV.FBASEQTY,0) - {3}(TV.FMAXSTOCK,0)) ELSE 0 END FMaxDiffereceBaseQty,
        {15},
        {16},
        CASE WHEN (TV.FISENABLEMINSTOCK='1' AND {23}=1) THEN {3}(TV.FMINSTOCK, 0) ELSE 0 END FMinBaseQty,
        {17},
        CASE WHEN (TV.FISENABLEMINSTOCK='1' AND {23}=1) THEN ({3}(TV.FBASEQTY,0) - {3}(TV.FMINSTOCK,0)) ELSE 0 END FMinDiffereceBaseQty,
        {18},
        {19},
        TV.FISENABLESAFESTOCK,
        TV.FISENABLEMAXSTOCK,
        TV.FISENABLEMINSTOCK,
        TS.FSTOREURNOM,
        TS.FSTOREURNUM                                                 
        FROM (SELECT TMA.*,TI.FBASEQTY, CASE WHEN TI.FSTOCKID > 0 THEN TI.FSTOCKID ELSE TMA.FALERTSTOCKID END FSTOCKID  FROM (
            SELECT TM.FMATERIALID,TM.FMASTERID,TM.FUSEORGID,TA.FSTOCKID FALERTSTOCKID,
            CASE WHEN TA.FSAFESTOCK > 0 THEN TA.FSAFESTOCK ELSE TM.FSAFESTOCK END FSAFESTOCK,
            CASE WHEN TA.FMAXSTOCK>0 THEN TA.FMAXSTOCK ELSE TM.FMAXSTOCK END FMAXSTOCK,
            CASE WHEN TA.FMINSTOCK>0 THEN TA.FMINSTOCK ELSE TM.FMINSTOCK END FMINSTOCK,
            TM.FISENABLESAFESTOCK,TM.FISENABLEMAXSTOCK,TM.FISENABLEMINSTOCK
            FROM (SELECT TB.FMATERIALID,TB.FMASTERID,TB.FUSEORGID,TS.FSAFESTOCK,
                      TS.FMAXSTOCK,
                      TS.FMINSTOCK,
                      TS.FISENABLESAFESTOCK,
                      TS.FISENABLEMAXSTOCK,
                      TS.FISENABLEMINSTOCK
                    FROM T_BD_MATERIAL TB INNER JOIN T_BD_MATERIALSTOCK TS ON TB.FMATERIALID = TS.FMATERIALID
                    WHERE {9}) TM
            LEFT JOIN T_BD_STOCKALERT TA ON TM.FMATERIALID = TA.FMATERIALID ) TMA
            {10} JOIN (SELECT T.FMATERIALID, T.FSTOCKORGID, T.FSTOCKID, SUM(T.FBASEQTY) FBASEQTY FROM T_STK_INVENTORY T 
                        INNER JOIN T_BD_STOCKSTATUS ss  on  T.FSTOCKSTATUSID=SS.FSTOCKSTATUSID
                        INNER JOIN T_BD_STOCK STO ON T.FSTOCKID=STO.FSTOCKID
                        WHERE T.FSTOCKORGID IN ({13}) AND SS.FAVAILABLEALERT ='1'AND STO.FAVAILABLEALERT ='1' AND T.FISEFFECTIVED='1'
							AND EXISTS (SELECT 1 FROM T_BD_STOCKALERT TA INNER JOIN T_BD_MATERIAL TMA ON TA.FMATERIALID = TMA.FMATERIALID
										WHERE T.FSTOCKORGID = TA.FSTOCKORG AND T.FMATERIALID = TMA.FMASTERID )
                        GROUP BY T.FMATERIALID, T.FSTOCKORGID, T.FSTOCKID 
						UNION ALL SELECT T.FMATERIALID, T.FSTOCKORGID, 0 FSTOCKID, SUM(T.FBASEQTY) FBASEQTY FROM T_STK_INVENTORY T 
                        INNER JOIN T_BD_STOCKSTATUS ss  on  T.FSTOCKSTATUSID=SS.FSTOCKSTATUSID
                        INNER JOIN T_BD_STOCK STO ON T.FSTOCKID=STO.FSTOCKID
                        WHERE T.FSTOCKORGID IN ({13}) AND SS.FAVAILABLEALERT ='1'AND STO.FAVAILABLEALERT ='1' AND T.FISEFFECTIVED='1'
							AND NOT EXISTS (SELECT 1 FROM T_BD_STOCKALERT TA INNER JOIN T_BD_MATERIAL TMA ON TA.FMATERIALID = TMA.FMATERIALID
											WHERE T.FSTOCKORGID = TA.FSTOCKORG AND T.FMATERIALID = TMA.FMASTERID)
						GROUP BY T.FMATERIALID, T.FSTOCKORGID  ) TI 
                ON (TMA.FMASTERID = TI.FMATERIALID {11} ) AND ({3}(TMA.FALERTSTOCKID,0) = 0 OR TMA.FALERTSTOCKID = TI.FSTOCKID)) TV
            INNER JOIN T_BD_MATERIAL TM ON TV.FMATERIALID = TM.FMATERIALID
            INNER JOIN T_BD_MATERIALBASE TB ON TB.FMATERIALID = TM.FMATERIALID
            INNER JOIN T_BD_MATERIALSTOCK TS ON TS.FMATERIALID = TM.FMATERIALID
            LEFT JOIN T_BD_STOCK  ST   ON  TV.FSTOCKID=ST.FSTOCKID 
            LEFT  JOIN T_BD_STOCK_L  STL ON  ST.FSTOCKID=STL.FSTOCKID  AND STL.FLOCALEID={12}
            INNER JOIN T_BD_MATERIALPLAN TPL ON TPL.FMATERIALID = TM.FMATERIALID
            LEFT JOIN T_BD_MATERIAL_L TML ON TM.FMATERIALID=TML.FMATERIALID  AND TML.FLOCALEID={12}
            INNER JOIN T_ORG_ORGANIZATIONS TORG ON TM.FUSEORGID=TORG.FORGID
            LEFT JOIN T_ORG_ORGANIZATIONS_L TORGL ON TORG.FORGID=TORGL.FORGID  AND TORGL.FLOCALEID={12}
            LEFT JOIN T_BD_MATERIALGROUP TMG ON TM.FMATERIALGROUP=TMG.FID
            LEFT JOIN T_BD_MATERIALGROUP_L TMGL ON TM.FMATERIALGROUP=TMGL.FID  AND TMGL.FLOCALEID= {12}
            LEFT JOIN T_BD_MATERIALCATEGORY_L TMTL ON TB.FCATEGORYID=TMTL.FCATEGORYID AND TMTL.FLOCALEID={12}
            INNER JOIN T_BD_UNIT TUB ON TB.FBASEUNITID=TUB.FUNITID 
            INNER JOIN T_BD_UNIT TUS ON TS.FSTOREUNITID=TUS.FUNITID
            LEFT JOIN T_BD_UNIT_L TULB ON TB.FBASEUNITID=TULB.FUNITID  AND TULB.FLOCALEID= {12}
            LEFT JOIN T_BD_UNIT_L TULS ON TS.FSTOREUNITID=TULS.FUNITID AND TULS.FLOCALEID= {12} 
          WHERE TM.FDOCUMENTSTATUS = 'C' AND ({20}) AND TB.FISINVENTORY = '1' ", tmpRptName, alertField, guidField, navlFun, stockQtyField, reqQtyField, safeStockField, diffStockField, diffRateField, baseWhereStr, (isShowNoBiz ? " LEFT " : " INNER "), subJoinAlertOrg, localId, this._stockOrgIds, maxStockField, maxDiffStockField, maxDiffRateField, minStockField, minDiffStockField, minDiffRateField
   , subFilter, this._isCheckSafeStockFilter ? 1 : 0, this._isCheckMaxStockFilter ? 1 : 0, this._isCheckMinStockFilter ? 1 : 0)
   .AppendLine();
            // The inner result is wrapped as RPTDATA so the isolation condition below can use
            // plain column names. Base threshold and difference columns are filled only when both
            // the material switch and the report check are on, using the 1 or 0 check flags passed
            // into the format.
            sqlBuilder.Append(" ) RPTDATA ");

            //增加权限过滤（基础资料隔离）
            IBDCommonService bdCommonService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IBDCommonService>(this.Context);
            // Gets the data isolation condition configured for this report, built from the
            // caller's base data temp tables.
            string filterSql = bdCommonService.GetBaseDataIsolationSql(this.Context, "T_BAS_RptDataRuleConfig", "STK_WarnSafeStockRpt", listBaseDataTempTable);
            // The condition refers to alias T. These replacements point its material, category and
            // stock references at the RPTDATA columns, where the category lives in
            // FMATERIALTYPEID.
            filterSql = filterSql.Replace("T.FMATERIALID", "FMATERIALID");
            filterSql = filterSql.Replace("T.FCATEGORYID", "FMATERIALTYPEID");
            filterSql = filterSql.Replace("T.FStockId", "FStockId");

            // A WHERE clause is added only when isolation returns a condition; without one every
            // RPTDATA row is inserted.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(filterSql))
            {
                sqlBuilder.AppendLine("WHERE (1=1) ");
                sqlBuilder.AppendLine(filterSql);
            }

            // Queued, not executed; BuilderReportSqlAndTempTable runs it in the first batch.
            this.sqlArray.Add(sqlBuilder.ToString());
            sqlBuilder.Clear();
        }

        /// <summary>
        /// 获取Sql
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private void GetRptDataSql(string tableName, IRptParams filterparams, bool isShowFullData)
        {
            StringBuilder stb = new StringBuilder();

            //批量插入数据，设置排序字段
            string sortString = "FSTOCKORGNUMBER ASC,FMATERIALNUMBER ASC";
            // A sort chosen by the user replaces the default order by organization and material
            // number, and the same order numbers the rows through ROW_NUMBER.
            if (filterparams.FilterParameter != null && !string.IsNullOrEmpty(filterparams.FilterParameter.SortString))
            {
                sortString = filterparams.FilterParameter.SortString;
            }

            // GetFilter supplies the final row condition for the work table; an empty condition
            // adds no WHERE clause.
            string customSql = GetFilter();
            //isShowFullData为true，
            //1、需要根据设置的过滤条件从_tmpRptName中查询组织、物料，
            //2、查询满足条件的_tmpRptName的所有原来数据
            //_tmpRptName就是所有需满足过滤条件的数据，isShowFullData的影响在这里，注意下。
            string subTable = "";
            // In full data mode the condition first selects distinct organization and material
            // pairs, and the join then brings back every row of those pairs. A stock row that
            // fails the condition still appears when a sibling row of the same pair meets it.
            if (isShowFullData)
            {
                subTable = string.Format("(SELECT T1.* FROM {0} T1 \r\n" +
                                      "INNER JOIN (SELECT DISTINCT FSTOCKORGID,FMATERIALID FROM {0}{1}) T2 \r\n" +
                                      "ON T2.FSTOCKORGID=T1.FSTOCKORGID AND T2.FMATERIALID=T1.FMATERIALID) T3", tmpRptName,
                                      string.IsNullOrWhiteSpace(customSql) ? "" : string.Format(" WHERE {0} ", customSql));
            }
            else
            {
                // Otherwise only rows that meet the condition are copied.
                subTable = string.Format("{0}{1}", tmpRptName, string.IsNullOrWhiteSpace(customSql) ? "" : string.Format(" WHERE {0} ", customSql));
            }

            // SELECT INTO creates and fills the result table in one statement. FIDENTITYID numbers
            // rows in sort order, and FDIFFERECEPRE is fixed at 4, the number of decimals the
            // rates in CalculatePurData are rounded to.
            stb.AppendFormat(@"
                                 SELECT ROW_NUMBER() OVER(ORDER BY {2}) FIDENTITYID,	
		                                FSTOCKORGID,         --库存组织
		                                FSTOCKORGNUMBER,
		                                FSTOCKORGNAME,
                                        FStockID,
                                        FStockNumber,
                                        FStockName,
		                                FMATERIALID,         --物料内码
		                                FMATERIALNUMBER,         --物料编码
		                                FMATERIALNAME,            --物料名称
		                                FMATERIALMODEL,
                                        FMaterialGroup_FNumber,
		                                FMaterialGroupName ,
                                        FMATERIALTYPEID,
		                                FMATERIALTYPENAME ,
		                                FErpClsID,
		                                FBASEUNITID,         --基本单位内码
		                                FBASEUNITNAME,
		                                FSTOCKUNITID,       --库存单位
		                                FSTOCKUNITNAME,
		                                FBASEUNITPRE, 
		                                FSTOCKUNITPRE, 
                                        FReqBaseQty,
		                                FBASEQTY,               ----库存量(基本单位) 
		                                FStockQty,  --库存量(库存单位)
		                                FSafeBaseQty,    --安全库存(基本单位)
		                                FSafeStockQty,  --安全库存(库存单位)
		                                FDiffereceBaseQty,   --差异数量（基本单位）
		                                FDiffereceStockQty ,
		                                FDiffereceRate,
                                        FMaxBaseQty ,
	                                    FMaxStockQty ,
	                                    FMaxDiffereceBaseQty,
	                                    FMaxDiffereceStockQty,	
	                                    FMaxDiffereceRate,
                                        FMinBaseQty,
	                                    FMinStockQty,
	                                    FMinDiffereceBaseQty,
	                                    FMinDiffereceStockQty,	
	                                    FMinDiffereceRate,
                                        FISENABLESAFESTOCK,
                                        FISENABLEMAXSTOCK,
                                        FISENABLEMINSTOCK,
                                        FPurSafeBaseQty,
                                        FPurSafeStockQty,
                                        FPurMinBaseQty,
                                        FPurMinStockQty,
                                        4 AS FDIFFERECEPRE
                                  INTO {0} FROM {1} ", tableName, subTable, sortString);

            // Queued here and executed by SetRptData.
            sqlArray.Add(stb.ToString());
            stb.Clear();
        }

        /// <summary>
        /// 获取删除不显示数据的Sql
        /// </summary>
        /// <returns></returns>
        private void GetDeleteDataSql()
        {
            // Builds a delete that removes every work table row for which no row with the same
            // FGUID meets the GetFilter condition, leaving only matching rows. Like the other
            // builders, it only queues the statement.
            StringBuilder stb = new StringBuilder();

            //根据最终筛选条件，把不需要的数据删掉
            stb.AppendFormat(@"
                    DELETE FROM {0} WHERE NOT EXISTS (SELECT 1 FROM {0} b WHERE {0}.FGUID = b.FGUID AND {1} ) ", tmpRptName, GetFilter())
               .AppendLine();
            sqlArray.Add(stb.ToString());
            stb.Clear();
        }

        /// <summary>
        /// 设置结果集数据
        /// </summary>
        private void SetRptData()
        {
            // Runs everything queued since the last batch, which at this point is the copy into
            // the result table.
            DBUtils.ExecuteBatch(this.Context, sqlArray, sqlArray.Count);
            sqlArray.Clear();
        }

        /// <summary>
        /// 创建采购数量数据工作表
        /// </summary>
        private void CreatePurDataRptTable()
        {
            // Holds one row for each work table row that receives in-transit values, keyed by
            // FGUID for the merge back. Column names match the DataTable built in
            // CalculatePurData, which is bulk inserted into this table.
            var tableFileds = @" (
                	FGUID VARCHAR(36) NOT NULL DEFAULT ( NEWID() ) ,
                    FSTOCKORGID INT ,
                    FSTOCKID INT,
                    FMATERIALID INT ,
                    FPURSAFEBASEQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                    FPURSAFEORDER INT NOT NULL DEFAULT(0),
                    FDIFFERECEBASEQTY DECIMAL(23,10) NOT NULL DEFAULT(0),	
                    FDIFFERECERATE DECIMAL(23,10) NOT NULL DEFAULT(0),
                    FPURMINBASEQTY DECIMAL(23,10) NOT NULL DEFAULT(0),
                    FPURMINORDER INT NOT NULL DEFAULT(0),
                    FMINDIFFERECEBASEQTY DECIMAL(23,10) NOT NULL DEFAULT(0),	
                    FMINDIFFERECERATE DECIMAL(23,10) NOT NULL DEFAULT(0)
            ) ";
            // The returned session table name is kept so the caller can drop the table after the
            // merge.
            this._tmpPurDataTb = DBUtils.CreateSessionTemplateTable(this.Context, "TM_STK_WARNPURDATARPTTB", tableFileds);

        }

        /// <summary>
        /// 获取安全库存物料的在途申采购量
        /// </summary>
        private Dictionary<string, decimal> GetPurIntransit(string tableName, string orgIds, DateTime startDate, DateTime endDate)
        {
            // Returns open purchase quantity per receiving organization and material, keyed as
            // organization id, underscore, material id. Only materials present in tableName are
            // included.
            StringBuilder sql = new StringBuilder();

            // SQL Server parameters use the @ prefix; other databases use a colon.
            var beginDateParam = ":BegDate";
            var endDateParam = ":EndDate";
            if (this.Context.DatabaseType == Kingdee.BOS.DatabaseType.SqlServer)
            {
                beginDateParam = "@BegDate";
                endDateParam = "@EndDate";
            }

            sql.AppendLine("/*dialect*/ ");
            sql.AppendLine("WITH TPC AS (");
            // Requisitions count the base quantity not yet ordered. Purchase orders count the
            // stock base quantity less what has been received into stock and less the check-cut
            // quantity. Both take only open, uncancelled, unclosed lines of inventory materials in
            // the chosen receiving organizations, dated within the range. Each line maps through
            // the master id to the receiving organization's own material record, so the ids match
            // that organization's work table rows.
            sql.AppendLine(string.Format(@"
                                        --采购申请单
                                        SELECT TSES.FRECEIVEORGID FSTOCKORGID,TM.FMATERIALID,SUM(TSE.FBASEUNITQTY-TSER.FORDERJNBASEQTY) AS FBASEQTY  FROM T_PUR_REQUISITION TS
                                        INNER JOIN T_PUR_REQENTRY TSE ON TSE.FID = TS.FID
                                        INNER JOIN T_PUR_REQENTRY_S TSES ON TSES.FENTRYID = TSE.FENTRYID AND TSES.FID = TS.FID
                                        INNER JOIN T_PUR_REQENTRY_R TSER ON TSER.FENTRYID = TSE.FENTRYID AND TSER.FID = TS.FID
                                        INNER JOIN T_BD_MATERIAL TM_CURORG ON TM_CURORG.FMATERIALID=TSE.FMATERIALID
                                        INNER JOIN T_BD_MATERIAL TM ON TM.FMASTERID=TM_CURORG.FMASTERID AND TM.FUSEORGID=TSES.FRECEIVEORGID
                                        INNER JOIN T_BD_MATERIALBASE TMB ON TMB.FMATERIALID=TM.FMATERIALID
                                        WHERE TS.FDOCUMENTSTATUS IN('A','B','C','D') AND TS.FCANCELSTATUS='A' AND TS.FCLOSESTATUS='A'
                                        AND TSE.FMRPTERMINATESTATUS='A' AND TSE.FMRPCLOSESTATUS='A'
                                        AND TMB.FISINVENTORY='1'
                                        AND TSES.FRECEIVEORGID IN({0}) 
                                        AND TSE.FARRIVALDATE>={1} AND TSE.FARRIVALDATE<{2} 
                                        GROUP BY TSES.FRECEIVEORGID,TM.FMATERIALID
                                        UNION ALL
                                        --采购订单
                                        SELECT TSED.FRECEIVEORGID FSTOCKORGID,TM.FMATERIALID,
                                        SUM(TSE.FSTOCKBASEQTY-TSER.FSTOCKBASESTOCKINQTY-TSER.FBASECHECKCUTPAYQTY) FBASEQTY FROM T_PUR_POORDER TS
                                        INNER JOIN T_PUR_POORDERENTRY TSE ON TSE.FID = TS.FID
                                        INNER JOIN T_PUR_POORDERENTRY_D TSED ON TSED.FENTRYID = TSE.FENTRYID AND TSED.FID = TS.FID
                                        INNER JOIN T_PUR_POORDERENTRY_R TSER ON TSER.FENTRYID = TSE.FENTRYID AND TSER.FID = TS.FID
                                        INNER JOIN T_BD_MATERIAL TM_CURORG ON TM_CURORG.FMATERIALID=TSE.FMATERIALID
                                        INNER JOIN T_BD_MATERIAL TM ON TM.FMASTERID=TM_CURORG.FMASTERID AND TM.FUSEORGID=TSED.FRECEIVEORGID
                                        INNER JOIN T_BD_MATERIALBASE TMB ON TMB.FMATERIALID=TM.FMATERIALID
                                        WHERE TS.FDOCUMENTSTATUS IN('A','B','C','D') AND TS.FCANCELSTATUS='A' AND TS.FCLOSESTATUS='A'
                                        AND TSE.FMRPCLOSESTATUS='A' AND TSE.FMRPTERMINATESTATUS='A' AND TSE.FMRPFREEZESTATUS='A'
                                        AND TMB.FISINVENTORY='1'
                                        AND TSED.FRECEIVEORGID IN({0})
                                        AND TSED.FDELIVERYDATE>={1} AND TSED.FDELIVERYDATE<{2}
                                        GROUP BY TSED.FRECEIVEORGID,TM.FMATERIALID", orgIds, beginDateParam, endDateParam));
            sql.AppendLine(")");
            // Requisition and order quantities are added per organization and material. The GROUP
            // BY yields one row per pair, so the dictionary Add below never meets a duplicate key.
            sql.AppendLine(string.Format(@"SELECT TPC.FSTOCKORGID,TPC.FMATERIALID,SUM(TPC.FBASEQTY) FBASEQTY FROM TPC 
                               WHERE EXISTS (SELECT 1 FROM {0} T1 WHERE TPC.FMATERIALID=T1.FMATERIALID)
                               GROUP BY TPC.FSTOCKORGID,TPC.FMATERIALID
                               ORDER BY TPC.FSTOCKORGID,TPC.FMATERIALID", tableName));

            List<SqlParam> param = new List<SqlParam>();
            // The start is taken at midnight and the end moves to the next midnight. Because the
            // SQL uses >= and <, the whole end day is included.
            param.Add(new SqlParam(beginDateParam, Kingdee.BOS.KDDbType.DateTime, startDate.Date));
            param.Add(new SqlParam(endDateParam, Kingdee.BOS.KDDbType.DateTime, endDate.AddDays(1).Date));

            Dictionary<string, decimal> dataDic = new Dictionary<string, decimal>();
            using (var reader = DBUtils.ExecuteReader(this.Context, sql.ToString(), param))
            {
                while (reader.Read())
                {
                    //语句查出来没有空，故没有进行判空取值
                    var stockOrgId = reader.GetInt32(0);
                    var materialId = reader.GetInt32(1);
                    var intransitQty = reader.GetDecimal(2);

                    // This key format must match the key built in CalculatePurData from each work
                    // table row.
                    dataDic.Add(string.Format("{0}_{1}", stockOrgId.ToString(), materialId.ToString()), intransitQty);
                }
                reader.Close();
            }

            return dataDic;
        }

        /// <summary>
        /// 计算采购数据，然后由采购数据生成更新数据
        /// 新增采购在途数据
        /// 最小申采购量：申采购量为补齐采购最小安全量时对应的采购量，
        /// </summary>
        /// <param name="tarTable">采购数量数据临时表名</param>
        /// <param name="purIntransitDic">采购在途单据</param>
        private void CalculatePurData(string sourTable, string tarTable, Dictionary<string, decimal> purIntransitDic, IRptParams filter, bool isSafeEnable, bool isMinEnable)
        {
            // Without in-transit quantities there is nothing to distribute.
            if (purIntransitDic == null || purIntransitDic.Count <= 0)
                return;

            // Rows are read ordered by organization and material first, so all rows of one key
            // arrive together. The loop relies on this grouping to start each key's running
            // balance exactly once.
            string sortField = "FSTOCKORGID ASC,FMATERIALID ASC";
            if (filter.FilterParameter.SortRows.Count > 0)
            {
                List<SortRow> sortrowList = filter.FilterParameter.SortRows;
                foreach (SortRow sr in sortrowList)
                {
                    // Only the first user sort on stock number or stock name is added, as a
                    // tie-break within each organization and material. It decides which stock
                    // receives the in-transit quantity first.
                    string fieldName = sr.SortField.FieldName.ToUpperInvariant().Trim();
                    string sortType = (sr.SortType == Enu_SortType.ASC) ? "ASC" : "DESC";
                    if (fieldName == "FSTOCKNUMBER" || fieldName == "FSTOCKNAME")
                    {
                        sortField += string.Format(",{0} {1}", fieldName, sortType);
                        break;
                    }
                }
            }

            //插入采购临时表数据，采购临时表只保留需采购数据
            #region 更新方式执行
            //创建更新表
            System.Data.DataTable dt = new System.Data.DataTable();
            // The DataTable mirrors the purchase temp table. Every column is non-null with a blank
            // or zero default, so the bulk insert gets a value for each.
            DataColumn column = new DataColumn("FGUID", typeof(System.String));
            column.AllowDBNull = false;
            column.DefaultValue = " ";
            dt.Columns.Add(column);

            column = new DataColumn("FSTOCKORGID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FMATERIALID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FSTOCKID", typeof(System.Int64));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FPURSAFEBASEQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FPURSAFEORDER", typeof(int));
            column.AllowDBNull = false;
            column.DefaultValue = "0";
            dt.Columns.Add(column);

            column = new DataColumn("FDIFFERECEBASEQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FDIFFERECERATE", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            dt.Columns.Add(column);

            column = new DataColumn("FPURMINBASEQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = "0";
            dt.Columns.Add(column);

            column = new DataColumn("FPURMINORDER", typeof(int));
            column.AllowDBNull = false;
            column.DefaultValue = "0";
            dt.Columns.Add(column);

            column = new DataColumn("FMINDIFFERECEBASEQTY", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = "0";
            dt.Columns.Add(column);

            column = new DataColumn("FMINDIFFERECERATE", typeof(decimal));
            column.AllowDBNull = false;
            column.DefaultValue = "0";
            dt.Columns.Add(column);

            // State carried across rows. mKey is the current organization and material key.
            // beginNum and minBeginNum are the in-transit quantities still left to cover the safe
            // and minimum gaps, and currIndex is the order number for the next row that receives a
            // value.
            string mKey = "";
            decimal purIntransitQty = 0M;
            decimal beginNum = 0M;
            decimal minBeginNum = 0M;
            int currIndex = 1;

            using (var reader = DBUtils.ExecuteReader(this.Context
                , string.Format("SELECT FGUID,FSTOCKORGID,FMATERIALID,FSTOCKID,FBASEQTY,FSAFEBASEQTY,FMINBASEQTY,FBASEUNITPRE,FISENABLESAFESTOCK,FISENABLEMINSTOCK FROM {0} ORDER BY {1}",sourTable, sortField)))
            {
                while (reader.Read())
                {
                    // Id columns fall back to 0 when null. The quantity columns are declared NOT
                    // NULL with default 0 in the work table.
                    var guid = reader.IsDBNull(0) ? "" : reader.GetString(0);
                    var stockOrgId = reader.IsDBNull(1) ? 0 : reader.GetInt32(1);
                    var materialId = reader.IsDBNull(2) ? 0 : reader.GetInt32(2);
                    var stockId = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                    var baseQty = reader.GetDecimal(4);
                    var safeQty = reader.GetDecimal(5);
                    var minQty = reader.GetDecimal(6);
                    var precision = reader.GetInt32(7);
                    // Switches are stored as the character '1' or '0'.
                    var enableSafe = reader.GetString(8) == "1" ? true : false;
                    var enableMin = reader.GetString(9) == "1" ? true : false;

                    string key = string.Format("{0}_{1}", stockOrgId.ToString(), materialId.ToString());
                    // A new key resets both balances to that key's full in-transit quantity and
                    // restarts numbering at 1. Rows whose key has no in-transit quantity are
                    // skipped without changing mKey.
                    if (mKey != key)
                    {
                        if (!purIntransitDic.ContainsKey(key))
                            continue;

                        purIntransitQty = purIntransitDic[key];
                        beginNum = minBeginNum = purIntransitQty;

                        mKey = key;
                        currIndex = 1;
                    }

                    decimal purSafeQty = 0M;
                    int purOrder = 0;
                    decimal diffQty = 0M;
                    decimal diffRate = 0M;
                    decimal purMinQty = 0M;
                    decimal purMinOrder = 0M;
                    decimal minDiffQty = 0M;
                    decimal minDiffRate = 0M;

                    bool isShow = false;
                    // The safe balance goes to rows in order until it is no longer positive. With
                    // 50 in transit: row one has 30 on hand and safe 60, so it gets 50 and a
                    // difference of 30 + 50 - 60 = 20, which becomes the balance. Row two has 10
                    // on hand and safe 40, so it gets 20 and a difference of -10. Later rows get
                    // nothing.
                    if (beginNum > 0M && isSafeEnable && enableSafe)
                    {
                        purSafeQty = beginNum;
                        purOrder = currIndex;
                        // The difference is rounded to the base unit precision. The rate is
                        // rounded to four decimals and is 0 when the safe quantity is 0.
                        diffQty = System.Math.Round(baseQty + purSafeQty - safeQty, precision);
                        diffRate = safeQty == 0M ? 0M : System.Math.Round(diffQty / safeQty * 100M, 4);
                        beginNum = diffQty;

                        isShow = true;
                    }
                    else
                    {
                        // With no allocation the purchase quantity stays 0, so the difference is
                        // on hand minus safe. It is stored only if the minimum branch marks the
                        // row for display.
                        diffQty = System.Math.Round(baseQty + purSafeQty - safeQty, precision);
                        diffRate = safeQty == 0M ? 0M : System.Math.Round(diffQty / safeQty * 100M, 4);
                    }
                    // The minimum balance runs separately from the safe balance under the same
                    // rules, so one row can draw from both.
                    if (minBeginNum > 0M && isMinEnable && enableMin)
                    {
                        purMinQty = minBeginNum;
                        purMinOrder = currIndex;
                        minDiffQty = System.Math.Round(baseQty + purMinQty - minQty, precision);
                        minDiffRate = minQty == 0M ? 0M : System.Math.Round(minDiffQty / minQty * 100M, 4);
                        minBeginNum = minDiffQty;

                        isShow = true;
                    }
                    else
                    {
                        minDiffQty = System.Math.Round(baseQty + purMinQty - minQty, precision);
                        minDiffRate = minQty == 0M ? 0M : System.Math.Round(minDiffQty / minQty * 100M, 4);
                    }

                    // Only rows that received a quantity from either balance are written, and only
                    // these use up an order number. Orders within a key therefore run 1, 2, 3
                    // without gaps.
                    if (isShow)
                    {
                        var row = dt.NewRow();
                        row.BeginEdit();
                        row["FGUID"] = guid;
                        row["FSTOCKORGID"] = stockOrgId;
                        row["FMATERIALID"] = materialId;
                        row["FSTOCKID"] = stockId;
                        row["FPURSAFEBASEQTY"] = purSafeQty;
                        row["FPURSAFEORDER"] = purOrder;
                        row["FDIFFERECEBASEQTY"] = diffQty;
                        row["FDIFFERECERATE"] = diffRate;
                        row["FPURMINBASEQTY"] = purMinQty;
                        row["FPURMINORDER"] = purMinOrder;
                        row["FMINDIFFERECEBASEQTY"] = minDiffQty;
                        row["FMINDIFFERECERATE"] = minDiffRate;
                        row.EndEdit();
                        dt.Rows.Add(row);
                        currIndex++;
                    }
                }
                reader.Close();
            }

            // The table name tells the bulk insert which session table receives the rows.
            dt.TableName = tarTable;
            DBUtils.BulkInserts(this.Context, dt);

            // Base quantities, orders and rates are copied as computed. Stock unit quantities are
            // converted with the row's FSTOREURNOM and FSTOREURNUM and rounded to the stock unit
            // precision. The caller enters only when safe or minimum is enabled, so at least one
            // part of the set list is present.
            string updateFieldStr = "";
            if (isSafeEnable)
            {
                updateFieldStr = @"IT.FPURSAFEBASEQTY = IT2.FPURSAFEBASEQTY,
                               IT.FPURSAFESTOCKQTY=ROUND((IT2.FPURSAFEBASEQTY*IT.FSTOREURNOM)/(CASE WHEN IT.FSTOREURNUM=0 THEN 1 ELSE IT.FSTOREURNUM END),IT.FSTOCKUNITPRE), 
                               IT.FPURSAFEORDER=IT2.FPURSAFEORDER,
                               IT.FDIFFERECEBASEQTY=IT2.FDIFFERECEBASEQTY,
                               IT.FDIFFERECESTOCKQTY=ROUND((IT2.FDIFFERECEBASEQTY*IT.FSTOREURNOM)/(CASE WHEN IT.FSTOREURNUM=0 THEN 1 ELSE IT.FSTOREURNUM END),IT.FSTOCKUNITPRE),
                               IT.FDIFFERECERATE=IT2.FDIFFERECERATE";
            }
            if (isMinEnable)
            {
                // A comma is needed only when the safe part is already present.
                if (!string.IsNullOrEmpty(updateFieldStr))
                {
                    updateFieldStr += ",";
                }

                updateFieldStr += @"IT.FPURMINBASEQTY = IT2.FPURMINBASEQTY,
                                IT.FPURMINSTOCKQTY=ROUND((IT2.FPURMINBASEQTY*IT.FSTOREURNOM)/(CASE WHEN IT.FSTOREURNUM=0 THEN 1 ELSE IT.FSTOREURNUM END),IT.FSTOCKUNITPRE),
                                IT.FPURMINORDER=IT2.FPURMINORDER,
                                IT.FMINDIFFERECEBASEQTY=IT2.FMINDIFFERECEBASEQTY,
                                IT.FMINDIFFERECESTOCKQTY=ROUND((IT2.FMINDIFFERECEBASEQTY*IT.FSTOREURNOM)/(CASE WHEN IT.FSTOREURNUM=0 THEN 1 ELSE IT.FSTOREURNUM END),IT.FSTOCKUNITPRE),
                                IT.FMINDIFFERECERATE=IT2.FMINDIFFERECERATE";
            }

            // The FGUID index is created only on SQL Server, and only if it is missing, to serve
            // the merge join.
            if (this.Context.DatabaseType == Kingdee.BOS.DatabaseType.SqlServer)
            {
                string idx_sql = string.Format(" IF NOT EXISTS (SELECT 1 FROM KSQL_INDEXES WHERE KSQL_INDNAME = '{0}') CREATE INDEX {0} ON {1} (FGUID)"
                , string.Format("{0}_INDEX", tarTable), tarTable);
                DBUtils.Execute(this.Context, idx_sql);
            }

            // Only work table rows with a matching FGUID are updated. All other rows keep zero
            // purchase columns and the differences written by the insert.
            string updateSql = string.Format(@"MERGE INTO {0} IT
                                            USING {1} IT2
                                            ON ( IT.FGUID = IT2.FGUID )
                                            WHEN MATCHED THEN
                                                UPDATE SET {2}", sourTable, tarTable, updateFieldStr);

            // Runs immediately, before the result table is built from the work table.
            DBUtils.Execute(this.Context, updateSql);
            #endregion
        }
    }
}
