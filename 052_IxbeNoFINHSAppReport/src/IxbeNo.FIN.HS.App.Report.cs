/*
 * Builds a moving-type inventory cost report that shows, for one accounting process entry at a
 * time, its income, issue and balance lines with stock dimensions and optional expense detail.
 * GetList returns the distinct process entries that match the filter, one per position.
 * GetSumRptEntryID picks the entry for the current position, or the parent report's entry on the
 * first drill-down call. CreateTempTable stages that entry's lines into a session table, blanks
 * repeated columns, refills stock dimensions in UpdateSpecialField, then copies the rows with
 * looked-up names into the output table. GetList also sets isShowStockDime and owns the lifetime
 * of assiPropTable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Parameters;
using Kingdee.BOS.Core.CommonFilter;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.App.Core;
using Kingdee.BOS.Core.Report;
using IxbeNo.FIN;
using IxbeNo.FIN.Contracts;
using IxbeNo.Core.MFG.ENG;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 核算汇总表（多字段表头）
    /// </summary>
    [Description("核算汇总报表插件"), HotUpdate]
    public class HSDetailyReport : AbstratCostReport
    {
        #region 成员变量
        /// <summary>
        /// Enum-item set whose FValue is matched against dim.FVALUATIONMETHOD in GetList. Its
        /// caption becomes FVALUATIONMETHOD, used for the title, and its value becomes
        /// FVALUATIONMETHODID, which GetOrderBy switches on. The join is inner, so an accounting
        /// dimension whose valuation method has no item in this set drops out of the list.
        /// </summary>
        private const string valuationMethodId = "eca675f6-d296-4ba9-b9df-170b7b286a73";
        /// <summary>
        /// Enum-item set matched against pe.FCalDataType in the first staging branch of
        /// CreateTempTable. Its caption is the business-type text for calc-data types 6 and 7 and
        /// for older type-0 lines. Its inner join, together with the FValue &lt;&gt; '5' test,
        /// removes type-5 lines from the report.
        /// </summary>
        private const string acctgType = "6dd40a66-255e-4500-888d-8175a5405797";
        /// <summary>
        /// Lets GetSumRptEntryID return the parent report's facctentryid only once. After the first
        /// such call it is true, and later calls follow filter.CurrentPosition. Nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool moveFlag = false;
        /// <summary>
        /// 核算维度临时表
        /// </summary>
        private string assiPropTable = string.Empty;
        /// <summary>
        /// Copied from FISSHOWSTOCKDIME in GetList and read only by UpdateSpecialField. When true,
        /// inbound lines take stock, BOM, batch, location, auxiliary property and MTO from
        /// T_HS_StockDimension; when false, they take them from the inventory dimension plus the
        /// lot master. Its value is whatever the latest GetList call left.
        /// </summary>
        private bool isShowStockDime = false;

        /// <summary>
        /// Localized label written at the end of CreateTempTable into FExpenseName of every output
        /// row whose expense name is null or a single space. That covers all rows of the first
        /// staging branch, since that branch writes N' '. Like the two properties below, it reloads
        /// the resource string on every read.
        /// </summary>
        private string strSum
        {
            get
            {
                return ResManager.LoadKDString("小计", "003203000001738", SubSystemType.FI);
            }
        }

        private string strCalResult
        {
            get
            {
                return ResManager.LoadKDString("计算结果", "003203000001741", SubSystemType.FI);
            }
        }
        private string strBalAmoutn
        {
            get
            {
                return ResManager.LoadKDString("期初余额", "003203000001744", SubSystemType.FI);
            }
        }
        #endregion

        #region AbstractSysReportServicePlugIn成员
        /// <summary>
        /// Marks the report as REPORTTYPE_MOVE. The rest of the class treats the table from GetList
        /// (or CacheDataList) as a set of positions and reads the row at filter.CurrentPosition to
        /// choose which process entry to show.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            base.ReportProperty.ReportType = ReportType.REPORTTYPE_MOVE;
        }

        /// <summary>
        /// 方法GetList
        /// </summary>
        /// <param name="filter">过滤条件</param>
        /// <returns>结果集</returns>
        public override DataTable GetList(IRptParams filter)
        {
            // The base call runs before anything else and its result is not used; only the table
            // queried here is returned.
            base.GetList(filter);

            StringBuilder strSql = new StringBuilder();
            // Cleared so that GetConditionTabFilterSql creates a fresh auxiliary-property table
            // during this call. That table is dropped below once the query has run, so it never
            // outlives one GetList.
            this.assiPropTable = string.Empty;
            // Stored for UpdateSpecialField, which runs later inside CreateTempTable.
            this.isShowStockDime = Convert.ToBoolean(filter.ParameterData["FISSHOWSTOCKDIME"]);

            // 查询按核算范围+按计价方法
            strSql.AppendLine("select distinct FEntryId,FMasterID,FAcctgRangeName,FVALUATIONMETHOD,FVALUATIONMETHODID from ( ");
            // First half of the union: process entries in accounting state B, C, D or E that have
            // at least one in/out sequence row. The second half adds entries that have a balance
            // row, in any state. The outer select distinct merges an entry found by both halves
            // into one list row. Ordering by FMasterID keeps entries of the same material
            // together.
            strSql.AppendFormat("select process.FEntryId,dim.FMasterID,rangeL.FNAME as FAcctgRangeName ,enumL.FCAPTION as FVALUATIONMETHOD,enum.FValue as FVALUATIONMETHODID from  {0} process", base.GetTable("T_HS_AcctgProcess"));
            strSql.AppendFormat(" inner join {0} acct on process.FID = acct.fid and process.FAcctgState in ('B','C','D','E')", "T_HS_OUTACCTG");
            strSql.AppendFormat(" inner join {0} cald  on acct.FDIMENSIONID=cald.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            strSql.AppendFormat(" inner join {0} dim on process.FDimeEntryId = dim.FEntryId ", "T_HS_StockDimension");
            // Left join, so an accounting range with no name in the user's locale still yields a
            // row, with a null FAcctgRangeName.
            strSql.AppendFormat(" left  join {1} rangeL on rangeL.FAcctgRangeId = dim.FAcctgRangeId and  rangeL.FLOCALEID = {0}", base.Context.UserLocale.LCID, "T_HS_ACCTGRANGE_L");
            // The inner join to the sequence table limits this half to entries with movement. The
            // group by below collapses the many sequence rows of one entry back into one row.
            strSql.AppendFormat(" inner join {0} seq on seq.FProcessEntryID = process.FEntryID ", base.GetTable("T_HS_OutInStockSeq"));
            strSql.AppendFormat(" inner join {0} enum on enum.FID = '{1}' and enum.FValue = dim.FVALUATIONMETHOD ", "T_META_FORMENUMITEM", valuationMethodId);
            strSql.AppendFormat(" inner join {0} material on material.FMaterialID = dim.FMasterID ", "t_bd_Material");
            strSql.AppendFormat(" left  join {1} enumL on enum.FENUMID = enumL.FENUMID  and  enumL.FLOCALEID = {0} ", base.Context.UserLocale.LCID, "T_META_FORMENUMITEM_L");
            // GetCustomerFilterStr supplies the where clause and refers to the aliases cald, Acct,
            // dim and material, so those aliases must stay in both halves.
            // GetConditionTabFilterSql then appends an exists condition for free filter rows,
            // linked here through the outer seq row's FDIMEENTRYID.
            strSql.AppendLine(GetCustomerFilterStr(filter));
            strSql.AppendLine(GetConditionTabFilterSql(filter, true));
            strSql.Append("Group by process.FEntryId,dim.FMasterID,enumL.FCAPTION,rangeL.FNAME,enum.FValue");
            strSql.AppendLine(" union all");
            strSql.AppendFormat("select process.FEntryId,dim.FMasterID,rangeL.FNAME as FAcctgRangeName ,enumL.FCAPTION as FVALUATIONMETHOD,enum.FValue as FVALUATIONMETHODID from  {0} process", base.GetTable("T_HS_AcctgProcess"));
            strSql.AppendFormat(" inner join {0} acct on process.FID = acct.fid", "T_HS_OUTACCTG");
            strSql.AppendFormat(" inner join {0} cald  on acct.FDIMENSIONID=cald.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            strSql.AppendFormat(" inner join {0} dim on process.FDimeEntryId = dim.FEntryId ", "T_HS_StockDimension");
            strSql.AppendFormat(" left  join {1} rangeL on rangeL.FAcctgRangeId = dim.FAcctgRangeId and  rangeL.FLOCALEID = {0}", base.Context.UserLocale.LCID, "T_HS_ACCTGRANGE_L");
            // bal ties the accounting dimension to balance rows. GetTable is given false for this
            // table, matching its entry in AddNeedSplitTable.
            strSql.AppendFormat(" inner join {0} bal on dim.FEntryID = bal.FDimeEntryId  ", base.GetTable("T_HS_Balance", false));
            strSql.AppendFormat(" inner join {0} enum on enum.FID = '{1}' and enum.FValue = dim.FVALUATIONMETHOD ", "T_META_FORMENUMITEM", valuationMethodId);
            strSql.AppendFormat(" inner join {0} material on material.FMaterialID = dim.FMasterID  ", "t_bd_Material");
            strSql.AppendFormat(" left  join {1} enumL on enum.FENUMID = enumL.FENUMID  and  enumL.FLOCALEID = {0} ", base.Context.UserLocale.LCID, "T_META_FORMENUMITEM_L");
            strSql.AppendLine(GetCustomerFilterStr(filter));
            // With isSeq false, the exists condition links through the outer bal alias instead of
            // the sequence table, because this half has no sequence join.
            strSql.AppendLine(GetConditionTabFilterSql(filter, false));
            strSql.Append("Group by process.FEntryId,dim.FMasterID,enumL.FCAPTION,rangeL.FNAME,enum.FValue");
            strSql.AppendLine(" ) as T order by FMasterID asc ");
            // One DataTable with the columns FEntryId, FMasterID, FAcctgRangeName,
            // FVALUATIONMETHOD and FVALUATIONMETHODID. GetSumRptEntryID and GetValuationMethod
            // index it by position.
            DataTable dt = DBUtils.ExecuteDataSet(this.Context, strSql.ToString()).Tables[0];

            // assiPropTable is non-empty only when a free filter row referred to FASSIPROPNAME or
            // FSTOCKPLACENAME, and only the query just executed needed it.
            if (!string.IsNullOrWhiteSpace(this.assiPropTable))
            {
                CommonFunction.DropTempTable(this.Context, this.assiPropTable, true);
            }
            return dt;
        }
        /// <summary>
        /// Creates the staging layout used by CreateTempTable. Its insert has no column list, so
        /// the 34 columns here must stay in the same order as the select columns there.
        /// FBusinessType receives the FBillTypeId expression, FLocName and FAidPropertyName receive
        /// placeholders filled later, and tempOrder receives the ROW_NUMBER value.
        /// FACCTGPRICESOURCE defaults to '0' because the final select joins it to an enum with an
        /// inner join.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            string strTempTab = string.Format(@" (FEntryId int,FMaterialID int,seqID int,FBusinessType nvarchar(255)
                                ,FExpenseId int,FExpenseName nvarchar(255),FBillNo nvarchar(255),FBillDate datetime,FIncome NCLOB,FIssue NCLOB
                                ,FBalance NCLOB,FOrdetBySeq int,FInOutIndex char(1),subTotalOrder int,
                                FBatch varchar(1020),FBOMId int null , FPlanTrack nvarchar(255),FItemNumber nvarchar(255),FAidPropertyId int null,
                                FBaseUnitId int,FStockOrgId int,FStockId int,FStockLocId int,FCargoOwnerId int,FCalDataType char(1),FLocName nvarchar(2000),FAidPropertyName nvarchar(2000) ,tempOrder int,FSTOCKSTATUSID nvarchar(255),FAcctRangeID int,
                                FNEEDCALAVERAGE char(1),FACCTGPRICESOURCE varchar(5) not null default '0', FACCTGPRICEDATE datetime null,FACCTGVOUCHERDATE datetime null)");
            // The staging table is created and consumed inside one session scope; CreateTempTable
            // drops it before returning.
            using (var ss = new SessionScope())
            {
                // The returned name, not the template name, is the table to fill and later drop.
                string temptableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_HS_DetailReport", strTempTab);
                this.CreateTempTable(filter, tableName, temptableName);
            }

        }
        /// <summary>
        /// 方法GetReportHeaders
        /// </summary>
        /// <param name="filter">过滤条件</param>
        /// <returns>报表表头</returns>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // The header keys must match the column names produced by the final select in
            // CreateTempTable. The two expense columns appear only when the accounting policy
            // keeps detailed cost, although the data carries FExpenseNo either way.
            bool isDetailCostByAcctPolicy = CommonFunction.IsDetailCostByAcctPolicy(this.Context, this.AcctPolicyId);

            ReportHeader reHeader = new ReportHeader();
            reHeader.AddChild("FMaterialNO", new LocaleValue(ResManager.LoadKDString("物料编码", "003203000001204", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FMaterialName", new LocaleValue(ResManager.LoadKDString("物料名称", "003203000001207", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FMaterialModel", new LocaleValue(ResManager.LoadKDString("规格型号", "003203000001210", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FBATCH", new LocaleValue(ResManager.LoadKDString("批号", "003203000001216", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FBOMId", new LocaleValue(ResManager.LoadKDString("BOM版本", "003041000010496", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FPlanTrack", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003203000001222", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FAidPropertyName", new LocaleValue(ResManager.LoadKDString("辅助属性", "003203000001228", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FBaseUnitName", new LocaleValue(ResManager.LoadKDString("基本单位", "003203000001213", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FAcctRangeName", new LocaleValue(ResManager.LoadKDString("核算范围", "003203000001267", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FOWNERNAME", new LocaleValue(ResManager.LoadKDString("货主", "003203000001231", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FSTOCKORGNAME", new LocaleValue(ResManager.LoadKDString("库存组织", "003203000001234", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FSTOCKNAME", new LocaleValue(ResManager.LoadKDString("仓库", "003203000001237", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FLocName", new LocaleValue(ResManager.LoadKDString("仓位", "003203000001240", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FSTOCKSTATUSID", new LocaleValue(ResManager.LoadKDString("库存状态", "003203000001201", SubSystemType.FI), this.Context.UserLocale.LCID));
            if (isDetailCostByAcctPolicy)
            {
                reHeader.AddChild("FExpenseNo", new LocaleValue(ResManager.LoadKDString("费用项目编码", "003203000001294", SubSystemType.FI), this.Context.UserLocale.LCID));
                reHeader.AddChild("FExpenseName", new LocaleValue(ResManager.LoadKDString("费用项目名称", "003203000001273", SubSystemType.FI), this.Context.UserLocale.LCID));
            }
            reHeader.AddChild("FBusinessType", new LocaleValue(ResManager.LoadKDString("事务类型", "003203000001276", SubSystemType.FI), this.Context.UserLocale.LCID));
            // FBusinessDate is the staged bill date, renamed in CreateTempTable. It is shown as a
            // small datetime, while the price and voucher dates below keep full datetime
            // precision.
            reHeader.AddChild("FBusinessDate", new LocaleValue(ResManager.LoadKDString("业务日期", "003203000001252", SubSystemType.FI), this.Context.UserLocale.LCID), SqlStorageType.SqlSmalldatetime);
            reHeader.AddChild("FNEEDCALAVERAGENAME", new LocaleValue(ResManager.LoadKDString("参与加权计算", "003041000038769", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FBillNo", new LocaleValue(ResManager.LoadKDString("单据编号", "003203000001189", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FIncome", new LocaleValue(ResManager.LoadKDString("收入", "003041000000454", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FIssue", new LocaleValue(ResManager.LoadKDString("发出", "003041000000466", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FBalance", new LocaleValue(ResManager.LoadKDString("结存", "003041000000469", SubSystemType.FI), this.Context.UserLocale.LCID));
            // Shows the localized caption looked up from the price-source enum, not the raw code
            // stored in staging.
            reHeader.AddChild("FACCTGPRICESOURCE", new LocaleValue(ResManager.LoadKDString("成本来源", "003041000021540", SubSystemType.FI), this.Context.UserLocale.LCID));
            reHeader.AddChild("FACCTGPRICEDATE", new LocaleValue(ResManager.LoadKDString("成本赋值日期", "003041000021541", SubSystemType.FI), this.Context.UserLocale.LCID), SqlStorageType.SqlDatetime);
            reHeader.AddChild("FACCTGVOUCHERDATE", new LocaleValue(ResManager.LoadKDString("凭证生成日期", "003041000021542", SubSystemType.FI), this.Context.UserLocale.LCID), SqlStorageType.SqlDatetime);
            return reHeader;
        }

        /// <summary>
        /// 设置报表标题
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {

            // Titles come from the first source that applies: the report's own filter when an
            // accounting system is chosen, else the parent report row passed on drill-down, else
            // the OpenParameter dictionary. Each path also adds the valuation-method title. When
            // none applies, the method returns null.
            StringBuilder strTitle = new StringBuilder();
            Dictionary<string, object> customParams = filter.CustomParams;
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;

            ReportTitles titles = null;
            // A missing or zero accounting system sends control on to the drill-down and
            // OpenParameter paths.
            if (customFilter["ACCTGSYSTEMID_Id"] != null && Convert.ToInt64(customFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                long acctgsytemID = Convert.ToInt64(customFilter["ACCTGSYSTEMID_Id"]);
                long acctgordID = Convert.ToInt64(customFilter["ACCTGORGID_Id"]);
                long acctpolicyID = Convert.ToInt64(customFilter["ACCTPOLICYID_Id"]);
                int year = Convert.ToInt32(customFilter["Year"]);
                int period = Convert.ToInt32(customFilter["Period"]);

                titles = new ReportTitles();
                // Each lookup field is read as a DynamicObject, and its Name is shown as the title
                // text.
                titles.AddTitle("FAcctSysId", ((customFilter["ACCTGSYSTEMID"] as DynamicObject)["Name"]).ToString());
                titles.AddTitle("FAcctOrgId", ((customFilter["ACCTGORGID"] as DynamicObject)["Name"]).ToString());
                titles.AddTitle("FAcctPolicyId", ((customFilter["ACCTPOLICYID"] as DynamicObject)["Name"]).ToString());
                // Year and period fill a localized pattern, {0} for the year and {1} for the
                // period. The OpenParameter path below reuses the same pattern.
                titles.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448", SubSystemType.FI), year, period));
                this.AddValuationMethodTitle(filter, titles);
            }
            else if (customParams.ContainsKey("ParentReportCurrentRow"))
            {
                // The drill-down row already carries display names and a preformatted period
                // string, so this path needs no lookups or formatting.
                Dictionary<string, object> drRow = (filter.CustomParams["ParentReportCurrentRow"]) as Dictionary<string, object>;

                titles = new ReportTitles();
                titles.AddTitle("FAcctSysId", drRow["facctsysnamerow"].ToString());
                titles.AddTitle("FAcctOrgId", drRow["facctorgnamerow"].ToString());
                titles.AddTitle("FAcctPolicyId", drRow["facctpolicynamerow"].ToString());
                titles.AddTitle("FPeriod", drRow["fperiodstr"].ToString());

                long facctpolicyid = Convert.ToInt64(drRow["facctpolicyid_id"]);
                this.AddValuationMethodTitle(filter, titles);
            }

            if (titles == null)
            {
                // Reached only when neither path above built titles. The indexer needs the
                // OpenParameter key to be present in CustomParams.
                Dictionary<string, object> dimensionInfo = (filter.CustomParams["OpenParameter"]) as Dictionary<string, object>;
                if (dimensionInfo != null)
                {
                    // Only the presence of FAcctgSysNumber is checked. The other keys are read
                    // with TryGetValue, and the number values themselves appear in no title.
                    if (dimensionInfo.Any(o => o.Key.Equals("FAcctgSysNumber")))
                    {
                        object acctgSysNumber = "";
                        dimensionInfo.TryGetValue("FAcctgSysNumber", out acctgSysNumber);
                        object acctgOrgNumber = "0";
                        dimensionInfo.TryGetValue("FAcctgOrgNumber", out acctgOrgNumber);

                        object acctgSysName = "";
                        dimensionInfo.TryGetValue("FAcctgSysName", out acctgSysName);
                        object acctgOrgName = "0";
                        dimensionInfo.TryGetValue("FAcctgOrgName", out acctgOrgName);
                        object acctPolicyName = "0";
                        dimensionInfo.TryGetValue("FAcctPolicyName", out acctPolicyName);
                        object acctPolicyId = "0";
                        dimensionInfo.TryGetValue("FAcctPolicyId", out acctPolicyId);
                        object fyear = "0";
                        dimensionInfo.TryGetValue("FYear", out fyear);
                        object fperiod = "0";
                        dimensionInfo.TryGetValue("FPeriod", out fperiod);
                        titles = new ReportTitles();
                        titles.AddTitle("FAcctSysId", acctgSysName.ToString());
                        titles.AddTitle("FAcctOrgId", acctgOrgName.ToString());
                        titles.AddTitle("FAcctPolicyId", acctPolicyName.ToString());
                        titles.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448", SubSystemType.FI), fyear, fperiod));
                        this.AddValuationMethodTitle(filter, titles);
                    }
                }
            }
            return titles;
        }
        #endregion

        /// <summary>
        /// Names every table this class reads through base.GetTable. The second argument matches
        /// the one given to GetTable where it is given one: false for both balance tables, null for
        /// the others.
        /// </summary>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            return new List<Tuple<string, bool?>>()
            {
                new Tuple<string,bool?>("T_HS_AcctgProcess", null),
                new Tuple<string,bool?>("T_HS_AcctgProcessEntry", null),
                new Tuple<string,bool?>("T_HS_OutInStockSeq", null),
                new Tuple<string,bool?>("T_HS_ExpensesProcess", null),
                new Tuple<string,bool?>("T_HS_Balance", false),
                new Tuple<string,bool?>("T_HS_InivBalance", false)
            };
        }

        #region traverseTemp
        /// <summary>
        /// Copies accounting system, organization, policy, year and period from the parent report's
        /// filter into the base properties. GetCustomerFilterStr and UpdateSpecialField read those
        /// properties, so a drill-down report is scoped by its parent.
        /// </summary>
        protected override void SetParamByParentParam(FilterParameter parentParameter)
        {
            DynamicObject parentFilter = parentParameter.CustomFilter;

            this.AcctgSystemId = Convert.ToInt64(parentFilter["ACCTGSYSTEMID_ID"]);
            this.AcctgOrgId = Convert.ToInt64(parentFilter["ACCTGORGID_ID"]);
            this.AcctPolicyId = Convert.ToInt64(parentFilter["ACCTPOLICYID_ID"]);
            this.Year = Convert.ToInt32(parentFilter["Year"]);
            this.Period = Convert.ToInt32(parentFilter["Period"]);
        }

        /// <summary>
        /// 创建临时表，按上层传入参数
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <param name="tableName">返回查询的临时表名</param>
        private void CreateTempTable(IRptParams filter, string tableName, string tempTableName)
        {
            // Builds the report for one process entry in seven ordered steps, each reading what
            // the previous one wrote. It stages the entry's lines into tempTableName, blanks
            // repeated columns with UpdateRestRow, refreshes statistics, and refills stock
            // dimensions and names in UpdateSpecialField. It then copies the rows with looked-up
            // names into tableName, labels blank expense names and drops the staging table.
            List<SqlObject> groupBy = new List<SqlObject>();
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;

            StringBuilder strSql = new StringBuilder();

            //临时表
            string orderByStr = this.GetOrderBy(filter);
            // orderByStr comes from GetOrderBy and is used twice, for tempOrder here and for the
            // sequence column of the final select, so both follow the same order. The insert lists
            // no target columns and relies on position.
            strSql.AppendFormat(" insert /*+append*/ into {0}", tempTableName);
            strSql.AppendLine(@" select FEntryID,FMaterialID,seqID,FBillTypeId,FExpenseID,FExpenseName,FBillNo,FBillDate,FIncome,FIssue,FBalance,FOrdetBySeq,FInOutIndex,subTotalOrder,");
            strSql.AppendLine(" FBatch,FBOMId,FPlanTrack,FItemNumber,FAidPropertyId,FBaseUnitId,FStockOrgId,FStockId,FStockLocId,FCargoOwnerId,FCalDataType,N' ',N' ',");
            // tempOrder numbers the staged rows 1, 2, 3… in report order. UpdateRestRow keeps the
            // row with the smallest tempOrder as the only one that shows material, range and stock
            // dimensions.
            strSql.AppendFormat("ROW_NUMBER() OVER( order by {0}) as tempOrder,FSTOCKSTATUSID,FAcctRangeID,FNEEDCALAVERAGE,FACCTGPRICESOURCE,FACCTGPRICEDATE,FACCTGVOUCHERDATE  ", orderByStr);
            // Branch one emits one row per process-entry line, and FBillTypeId holds the
            // business-type text. Types 6 and 7 get the calc-data-type caption, as do type-0 lines
            // whose sequence belongs to an earlier period; other lines get the bill-type name,
            // falling back to the caption. Periods compare as year*100+period, so period 12 of one
            // year scores below period 1 of the next, and a sequence with no acct1 row scores 0
            // and counts as earlier.
            strSql.AppendLine(@" from ( select process.FEntryID as FEntryID,material.FMaterialID as FMaterialID,isnull(seq.FEntryId ,0)as seqID,case when  pe.FCalDataType in('6', '7') then enumL.FCaption");
            strSql.AppendLine(@" when (isnull(acct1.fyear,0) * 100 + isnull(acct1.fperiod,0) < acct.fyear * 100 + acct.fperiod and pe.FCalDataType='0') then enumL.FCaption ");
            strSql.AppendLine("  else isnull(BillType_L.FName,enuml.FCaption) end as FBillTypeId,");
            strSql.AppendLine(@" 0 as FExpenseID,N' ' as FExpenseName,seq.FBillNo as FBillNo,seq.FBillDate as FBillDate,pe.FIncome as FIncome,pe.FIssue as FIssue,pe.FBalance as FBalance");
            // subTotalOrder marks the row kind: 0 for lines with no bill-type name, 2 for lines
            // with one, 1 for opening expense rows and 3 for expense rows per sequence. Orderings
            // that include it place expense rows beside their line, and UpdateRestRow and
            // UpdateSpecialField select rows by these values.
            strSql.AppendLine(@" ,pe.FOrdetBySeq,seq.FInOutIndex,case when billtype_L.fname is null then 0 else 2 end as subTotalOrder");
            strSql.AppendLine(@",to_char(batch.Fnumber) as FBatch,inivdim.FBOMId,inivdim.FMtoNo as FPlanTrack,inivdim.FPROJECTNO as FItemNumber,inivdim.FAuxPropId as FAidPropertyId, seq.FBaseUnitId,inivdim.FStockOrgId,inivdim.FStockId,");
            strSql.AppendLine(@" inivdim.FStockLocId,inivdim.FCargoOwnerId, pe.FCalDataType,inivdim.FSTOCKSTATUSID ,dim.FAcctgRangeID as FAcctRangeID,pe.FNEEDCALAVERAGE,isnull(seq.FACCTGPRICESOURCE,'0') FACCTGPRICESOURCE,seq.FACCTGPRICEDATE,seq.FACCTGVOUCHERDATE ");
            strSql.AppendFormat(" from {0} Acct inner join {1} process on Acct.FID = process.FID", "T_HS_OUTACCTG", base.GetTable("T_HS_AcctgProcess"));
            // @FEntryID limits every branch to the single process entry chosen by
            // GetSumRptEntryID. The parameter is bound when the statement is queued below.
            strSql.AppendFormat(" inner join {0} cald  on Acct.FDIMENSIONID=cald.FDIMENSIONID and (process.FEntryID = @FEntryID ) ", "T_HS_CALDIMENSIONS");
            strSql.AppendFormat(" left join {0} pe on pe.fprocessEntryID = process.FEntryId", base.GetTable("T_HS_AcctgProcessEntry"));
            strSql.AppendFormat(" left join {0} seq on pe.FSeqEntryID = seq.fentryid", base.GetTable("T_HS_OutInStockSeq"));
            strSql.AppendFormat(" left join {0} acct1 on acct1.fid=seq.facctgid ", "T_HS_OUTACCTG");
            strSql.AppendFormat(" inner join {0} dim on process.FDimeEntryId = dim.FEntryId  ", "T_HS_StockDimension");
            strSql.AppendFormat(" left join {0} inivdim on seq.FDimeEntryId = inivdim.FEntryId ", "T_HS_InivStockDimension");
            strSql.AppendFormat(" left join {0} material on material.FMaterialID = dim.FMasterID", "t_bd_Material");
            strSql.AppendFormat(" left join {0} BillType_L on BillType_L.FBILLTYPEID = seq.FBILLTYPEID and BillType_L.FLOCALEID = {1}", "T_BAS_BILLTYPE_L", base.Context.UserLocale.LCID);
            strSql.AppendFormat(" left join {0} batch on batch.FLOTID = inivdim.FLOT  ", "T_BD_LOTMASTER");
            // Inner join on the calc-data-type enum, so lines whose type is '5' or has no item in
            // the set are left out of the report.
            strSql.AppendFormat(" inner join {0} enum on enum.FID = '{1}' and enum.FValue = pe.FCalDataType and enum.FValue <> '5' ", "T_META_FORMENUMITEM", acctgType);
            strSql.AppendFormat(" left join {1} enumL on enum.FENUMID = enumL.FENUMID  and  enumL.FLOCALEID = {0} ", base.Context.UserLocale.LCID, "T_META_FORMENUMITEM_L");

            // An absent filter parameter makes this clause "where 1 = 2", which leaves the staging
            // table empty.
            strSql.AppendLine(GetCustomerFilterStr(filter));
            // With FShowExpDetail set, two expense branches are added: the entry's opening expense
            // amounts (FSEQENTRYID = 0) and the expense amounts tied to each sequence row. Both
            // use calc-data type '7' and blank bill fields, so they sort and display beside the
            // quantity lines.
            if (filter.FilterParameter.CustomFilter.GetValue<bool>("FShowExpDetail", false))//期初为了取费用数据需要union all
            {
                strSql.AppendLine(" union all");
                // Opening expense rows carry the accounting dimension's batch, BOM, MTO, project
                // and auxiliary property, with zero stock columns and seqid 0.
                strSql.AppendLine("  select process.FEntryID fentryid, material.FMaterialID fmaterialid, 0 seqid, N' ' fbilltypeid,");//事务类型
                strSql.AppendLine("  ex.FEXPENSESITEMID as  fexpenseid, expenseL.FName fexpensename,");
                strSql.AppendLine("  ' ' fbillno, NULL fbilldate, ex.FINCOME fincome, ex.FISSUE fissue, ex.FBalance as fbalance, ex.fordetbyseq, NULL finoutindex,1 subtotalorder, to_char(dim.FLOTNumber) as FBatch, dim.FBOMId,  ");
                strSql.AppendLine("  dim.FMtoNo as FPlanTrack, dim.FPROJECTNO as FItemNumber, dim.FAuxPropId as FAidPropertyId, 0 fbaseunitid, 0 fstockorgid, 0 fstockid, 0 fstocklocid, 0 fcargoownerid, ");
                strSql.AppendLine(" '7' as FCalDataType,0 as FSTOCKSTATUSID,dim.FAcctgRangeID as FAcctRangeID,'0' as FNEEDCALAVERAGE,'0' as FACCTGPRICESOURCE,null as FACCTGPRICEDATE,null as FACCTGVOUCHERDATE ");
                strSql.AppendLine(" from T_HS_OUTACCTG Acct ");
                strSql.AppendFormat(" inner join {0} cald  on Acct.FDIMENSIONID=cald.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
                strSql.AppendFormat("  inner join {0} process ON Acct.FID = process.FID ", base.GetTable("T_HS_AcctgProcess"));
                strSql.AppendLine(" and (process.FEntryID = @FEntryID )");
                strSql.AppendLine("  inner join T_HS_StockDimension dim ON process.FDimeEntryId = dim.FEntryId ");
                strSql.AppendLine("  inner join T_BD_MATERIAL material on material.FMaterialId = dim.FMasterID ");
                strSql.AppendFormat("  inner join {0} ex ON ex.FPROCESSENTRYID = process.FEntryID and ex.FSEQENTRYID = 0", base.GetTable("T_HS_ExpensesProcess"));
                strSql.AppendFormat("  left join T_BD_EXPENSE_L expenseL ON (expenseL.FEXPID = ex.FExpensesItemId AND expenseL.FLOCALEID = {0}) ", base.Context.UserLocale.LCID);
                strSql.AppendLine(GetCustomerFilterStr(filter));
                
                strSql.AppendLine(" union all ");
                // Per-sequence expense rows keep the process entry and sequence id but set
                // FMaterialID and all stock columns to zero. Stock status comes from the inventory
                // dimension, price-source fields from the sequence, and range from the accounting
                // dimension.
                strSql.AppendLine(" select process.FEntryID as FEntryID,0 as FMaterialID,isnull(seq.FEntryId,0) as seqID,N' ' as FBillTypeId,");
                strSql.AppendLine(" ex.FExpensesItemId as FExpenseID,isnull(expenseL.FNAME,' ') as FExpenseName,' ' as FBillNo,NULL as FBillDate,ex.FIncome as FIncome,ex.FIssue as FIssue,ex.FBalance as FBalance");
                strSql.AppendLine(" ,ex.FOrdetBySeq,seq.FInOutIndex,3 as subTotalOrder");
                strSql.AppendLine(",to_char(' ') as FBatch,0 as FBOMId,N' ' as FPlanTrack,N' ' as FItemNumber,0 as FAidPropertyId,0 as FBaseUnitId,0 as FStockOrgId,0 as FStockId,0 as FStockLocId, 0 as FCargoOwnerId,");
                strSql.AppendLine(" '7' as FCalDataType, inivdim.FSTOCKSTATUSID,dim.FAcctgRangeID as FAcctRangeID,'0' as FNEEDCALAVERAGE,seq.FACCTGPRICESOURCE,seq.FACCTGPRICEDATE,seq.FACCTGVOUCHERDATE ");
                strSql.AppendFormat(" from {1} Acct inner join {0} process on Acct.FID = process.FID", base.GetTable("T_HS_AcctgProcess"), "T_HS_OUTACCTG");
                strSql.AppendFormat(" inner join {0} dim on process.FDimeEntryId = dim.FEntryId  ", "T_HS_StockDimension");
                strSql.AppendFormat(" inner join {0} cald  on Acct.FDIMENSIONID=cald.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
                // The inner joins here require a sequence row, its inventory dimension, its
                // material and at least one expense row. A sequence without expense rows
                // contributes nothing to this branch.
                strSql.AppendFormat(" inner join {0} seq on process.FEntryID = seq.FProcessEntryId", base.GetTable("T_HS_OutInStockSeq"));
                strSql.AppendLine(" and  (process.FEntryID = @FEntryID )");
                strSql.AppendFormat(" inner join {0} inivdim on seq.FDimeEntryId = inivdim.FEntryId ", "T_HS_InivStockDimension");
                strSql.AppendFormat(" inner join {0} material on material.fmaterialID = inivdim.FMaterialID ", "t_bd_Material");
                strSql.AppendFormat(" inner join {0} ex on ex.FSeqEntryId = seq.FEntryId ", base.GetTable("T_HS_ExpensesProcess"));
                strSql.AppendFormat(" left join {1} expenseL on  expenseL.FEXPID = ex.FExpensesItemId and expenseL.FLOCALEID = {0}", base.Context.UserLocale.LCID, "T_BD_EXPENSE_L");
                strSql.AppendFormat(" left join {0} BillType_L on BillType_L.FBILLTYPEID = seq.FBILLTYPEID and BillType_L.FLOCALEID = {1}", "T_BAS_BILLTYPE_L", base.Context.UserLocale.LCID);
                strSql.AppendLine(GetCustomerFilterStr(filter));
            }
            // Closes the derived table t1. Every branch must list its columns in the same order as
            // the first branch, because both the union and the insert match by position.
            strSql.AppendLine(" )");
            strSql.AppendLine(" as t1");
            strSql.AppendLine(" order by " + orderByStr);
            List<SqlParam> paramList = new List<SqlParam>();
            // May run GetList and set moveFlag; GetSumRptEntryID decides which entry id is used.
            long sumRptEntryID = this.GetSumRptEntryID(filter);
            paramList.Add(new SqlParam("@FEntryID", KDDbType.Int64, sumRptEntryID));
            groupBy.Add(new SqlObject(strSql.ToString(), paramList));
            // The blanking updates are queued after the insert in the same batch because they
            // depend on the tempOrder values the insert assigns.
            groupBy.AddRange(UpdateRestRow(tempTableName));
            DBUtils.ExecuteBatch(this.Context, groupBy);
            // Refreshes statistics on the freshly filled staging table before the merge statements
            // in UpdateSpecialField join against it.
            CommonFunction.GetAnalyzeTableStat(Context, tempTableName);
            groupBy.Clear();

            // Must follow UpdateRestRow. The inbound merge there fills only rows whose stock
            // organization is still 0 or null, and that includes the rows blanked just above.
            UpdateSpecialField(filter,tempTableName);

            // Localized "yes" text placed in FNEEDCALAVERAGENAME when FNEEDCALAVERAGE is '1'; any
            // other value shows a single space.
            string strY = ResManager.LoadKDString("是", "003203000001723", SubSystemType.FI);
            StringBuilder strSqlSel = new StringBuilder();
            strSqlSel.AppendLine(@" select FEntryID,seqID,FExpenseName,FBillNo,FBusinessDate,FIncome,");
            strSqlSel.AppendLine(@" FIssue,FBalance,FOrdetBySeq,FInOutIndex,subTotalOrder,FBATCH,FBOMId,FPlanTrack,FItemNumber,FAidPropertyId,");
            strSqlSel.AppendLine(@" FMaterialNo,FMaterialName,FMaterialModel,FStockNo,FStockName,FStockOrgNo,FStockOrgName,FSeqNo,");
            strSqlSel.AppendLine(@" FOwnerNo,FOwnerName,FBaseUnitName,FExpenseNo,FBusinessType,FCalDataType,FAidPropertyName,FLocName , FSTOCKSTATUSID,FAcctRangeName,");
            // The accounting policy id is written as a literal column into every output row.
            strSqlSel.AppendFormat(@" {0} as FAcctPolicyId,", this.AcctPolicyId);
            // KSQL_SEQ is formatted with the same orderByStr used for tempOrder. The result goes
            // into tableName, the table the caller passed in.
            strSqlSel.AppendFormat(@" {0},FNEEDCALAVERAGE,FNEEDCALAVERAGENAME,FACCTGPRICESOURCE,FACCTGPRICEDATE,FACCTGVOUCHERDATE into {1}", string.Format(KSQL_SEQ, orderByStr), tableName);
            // FBillDate is renamed FBusinessDate to match the header key, and a null seqID becomes
            // 0.
            strSqlSel.AppendLine(" from ( select tmp.FEntryID,isnull(tmp.seqID,0) as seqID,tmp.FExpenseName,tmp.FBillNo,tmp.FBillDate as FBusinessDate,tmp.FIncome as FIncome,");
            strSqlSel.AppendLine(@" tmp.FIssue,tmp.FBalance,tmp.FOrdetBySeq,tmp.FInOutIndex,tmp.subTotalOrder,tmp.FBATCH,");
            // An auxiliary property id of 0 becomes null, and the BOM id is replaced by the BOM
            // number.
            strSqlSel.AppendLine(@" bom.FNumber as FBOMId,tmp.FPlanTrack,tmp.FItemNumber as FItemNumber,case  tmp.FAidPropertyId when 0 then null else  tmp.FAidPropertyId end as FAidPropertyId,");
            strSqlSel.AppendLine(@" material.FNumber as FMaterialNo,materialL.FName as FMaterialName,MaterialL.FSPECIFICATION as FMaterialModel,");
            strSqlSel.AppendLine(@" stock.FNumber as FStockNo,convert(nvarchar(1000),stockL.FName) as FStockName,StockOrgs.FNumber as FStockOrgNo,StockOrgsL.FName as FStockOrgName,N' ' as FSeqNo,");
            strSqlSel.AppendLine(@" OwnerOrgs.FNumber as FOwnerNo,OwnerOrgsL.FName as FOwnerName,unitL.FNAME as FBaseUnitName,ex.FNumber as FExpenseNo,");
            // FSTOCKSTATUSID is reused to carry the stock status name from stsl, which the header
            // shows under that key.
            strSqlSel.AppendLine(@" tmp.FBusinessType,tmp.FCalDataType,tmp.FAidPropertyName,tmp.FLocName , stsl.FName as FSTOCKSTATUSID,tmp.FNEEDCALAVERAGE,rangeL.FName as FAcctRangeName,");
            strSqlSel.AppendFormat(@" case when tmp.FNEEDCALAVERAGE='1' then N'{0}' else N' ' END AS FNEEDCALAVERAGENAME,isnull(ENUML.FCAPTION,N' ') FACCTGPRICESOURCE,tmp.FACCTGPRICEDATE,tmp.FACCTGVOUCHERDATE ", strY);
            strSqlSel.AppendFormat(" from  {0} tmp", tempTableName);
            strSqlSel.AppendFormat("  left join {0} material on Material.FMATERIALID = tmp.FMaterialID  ", "t_bd_Material");
            strSql.AppendFormat("   left join {0} materialBase on materialBase.FMaterialID = material.FMaterialID", "t_BD_MaterialBase");
            strSqlSel.AppendFormat("  left join {0} materialL on  materialL.FMaterialID =Material.FMATERIALID  and MaterialL.FLOCALEID = {1}  ", "t_bd_Material_l", base.Context.UserLocale.LCID);
            strSqlSel.AppendFormat("  left join {0} stock on stock.FStockId = tmp.FStockID   ", "t_BD_Stock");
            strSqlSel.AppendFormat("  left join {0} stockL on stockL.FStockId = stock.FStockId  and stockL.FLOCALEID = {1}  ", "t_BD_Stock_L", base.Context.UserLocale.LCID);
            strSqlSel.AppendFormat("  left join {0} ex on ex.FEXPID = tmp.FExpenseID", "T_BD_EXPENSE");
            strSqlSel.AppendFormat("  left join {0} exL on exL.FEXPID = ex.FEXPID and exL.FLOCALEID = {1}", "T_BD_EXPENSE_L", base.Context.UserLocale.LCID);
            strSqlSel.AppendFormat("  left join {0} StockOrgs on StockOrgs.FORGID = tmp.FStockOrgId ", "T_ORG_ORGANIZATIONS");
            strSqlSel.AppendFormat("  left join {0} StockOrgsL on StockOrgsL.FORGID = StockOrgs.FORGID  ", "T_ORG_ORGANIZATIONS_L");
            // OwnerOrgs joins on the staged FCargoOwnerId, which the merges in UpdateSpecialField
            // may have replaced.
            strSqlSel.AppendFormat("  and StockOrgsL.FLOCALEID = {1}   left join {0} OwnerOrgs on OwnerOrgs.FORGID = FCargoOwnerId ", "T_ORG_ORGANIZATIONS", base.Context.UserLocale.LCID);
            strSqlSel.AppendFormat("  left join {0} OwnerOrgsL on OwnerOrgsL.FORGID = OwnerOrgs.FORGID  and OwnerOrgsL.FLOCALEID = {1}  ", "T_ORG_ORGANIZATIONS_L", base.Context.UserLocale.LCID);
            strSqlSel.AppendFormat("  left join {0} unitL on unitL.funitid = tmp.FBaseUnitId and unitL.FLOCALEID = {1}  ", "T_BD_UNIT_L", base.Context.UserLocale.LCID);
            strSqlSel.AppendFormat("  left join {0} bom on bom.FID = tmp.FBOMID ", "t_eng_bom");
            strSqlSel.AppendFormat("  LEFT JOIN {0} rangeL on tmp.FAcctRangeID = rangeL.FAcctgRangeID and rangeL.FLocaleid ={1}", "T_HS_ACCTGRANGE_L", base.Context.UserLocale.LCID);
            strSqlSel.AppendFormat("  LEFT JOIN {0} stsl on tmp.FSTOCKSTATUSID = stsl.FSTOCKSTATUSID and stsl.FLocaleid ='{1}'", "T_BD_STOCKSTATUS_L", base.Context.UserLocale.LCID);
            //成本来源
            strSqlSel.AppendFormat("  inner join {0} ENUM on ENUM.FID = '{1}' and ENUM.FVALUE = tmp.FACCTGPRICESOURCE ", "T_META_FORMENUMITEM", "45178cbf-94ba-43ab-b2b0-8cc5830e221f");
            // Because of the inner join just above on the price-source enum, a staged row whose
            // FACCTGPRICESOURCE matches no enum item is dropped from the output. ENUML then
            // supplies the caption, or a space when the locale has none.
            strSqlSel.AppendFormat("  left  join {0} ENUML on ENUM.FENUMID = ENUML.FENUMID and ENUML.FLOCALEID = {1} ", "T_META_FORMENUMITEM_L", base.Context.UserLocale.LCID);
            strSqlSel.AppendLine(" ) t ");
            // groupBy was cleared after the first batch, so this batch runs only the final select.
            groupBy.Add(new SqlObject(strSqlSel.ToString(), new List<SqlParam>()));
            DBUtils.ExecuteBatch(this.Context, groupBy);
            // Runs after the copy so the label lands in tableName; rows that already have an
            // expense name keep it.
            string updateSql = string.Format(@"update {0} set FExpenseName = N'{1}' where FExpenseName is null or FExpenseName = ' ' ", tableName, this.strSum);
            DBUtils.Execute(this.Context, updateSql);
            // The staging table is no longer needed once its rows are copied.
            DBUtils.DropSessionTemplateTable(this.Context, tempTableName);
        }

        /// <summary>
        /// 更新核心特殊字段
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tempTableName"></param>
        private void UpdateSpecialField(IRptParams filter, string tempTableName)
        {
            // pkFieldList and the scope values go to CostTableUtil.GetDefaultHistoryTable, which
            // returns the name of the sequence history table used as SEQ in the outbound merge.
            // The inbound merge does not read it.
            List<string> pkFieldList = new List<string>() { "FENTRYID", "FBILLNO", "FDIMEENTRYID" };

            List<SqlObject> groupBy = new List<SqlObject>();
            //出入库顺序，流水是统一
            string defaultHisSeqTableName = CostTableUtil.GetDefaultHistoryTable(this.Context,
                                                                        "T_HS_OutInStockSeq_H",
                                                                        base.AcctgSystemId, base.AcctgOrgId,
                                                                        base.AcctPolicyId, base.Year,
                                                                        base.Period, 0,
                                                                        pkFieldList, TableInitStatus.ENDINIT);
            //更新出库库存维度信息
            StringBuilder strSql = new StringBuilder();
            // Outbound merge for lines with subTotalOrder 0. It matches the process-entry line by
            // entry and FORDETBYSEQ, follows it to the history sequence row and its inventory
            // dimension, and overwrites organization, owner, stock, bill number, BOM, batch (' '
            // when there is no lot), location, auxiliary property and MTO. Rows with no matching
            // history row keep their current values.
            strSql.AppendFormat(" merge into {0} T0 using ", tempTableName);
            strSql.AppendFormat(" (select TMP.FENTRYID,TMP.FORDETBYSEQ,dim.FCARGOOWNERID,dim.FSTOCKORGID, ");
            strSql.AppendFormat(" dim.FSTOCKID,SEQ.FBILLNO,dim.FBOMID,isnull(lot.FNUMBER,' ') as FBatch,dim.FSTOCKLOCID,dim.FAuxPropId as FAidPropertyId,dim.FMtoNo as FPlanTrack ");
            strSql.AppendFormat(" from {0} TMP ", tempTableName);
            strSql.AppendFormat(" inner join {0} pe on Tmp.FENTRYID = pe.FPROCESSENTRYID and pe.FORDETBYSEQ = tmp.FORDETBYSEQ ", base.GetTable("T_HS_AcctgProcessEntry"));
            strSql.AppendFormat(" inner join {0} SEQ on seq.FENTRYID = pe.FSEQENTRYID ", defaultHisSeqTableName);
            strSql.AppendFormat(" inner join T_HS_INIVSTOCKDIMENSION DIM on dim.FENTRYID = seq.FDIMEENTRYID ");
            strSql.AppendFormat(" left join {0} lot on dim.FLOT = lot.FLOTID ", "T_BD_LOTMASTER");
            strSql.AppendFormat(" where TMP.SUBTOTALORDER = '0')T ");
            strSql.AppendFormat(" on ( T0.FENTRYID = T.FENTRYID and T0.FORDETBYSEQ = T.FORDETBYSEQ) ");
            strSql.AppendFormat(" when matched then update set T0.FSTOCKORGID = T.FSTOCKORGID,T0.FCARGOOWNERID = T.FCARGOOWNERID,T0.FSTOCKID = T.FSTOCKID,T0.FBILLNO=T.FBILLNO, ");
            strSql.AppendFormat(" T0.FBOMID = T.fBOMID,T0.FBatch = T.FBatch,T0.FSTOCKLOCID = T.FSTOCKLOCID,T0.FAidPropertyId = T.FAidPropertyId,T0.FPlanTrack = T.FPlanTrack ");
            DBUtils.Execute(this.Context, strSql.ToString());

            //更新入库库存维度信息
            strSql.Clear();
            // Inbound merge for lines that still lack a stock organization after the outbound
            // merge. It picks one inventory dimension belonging to the entry's accounting
            // dimension and copies organization and owner from it. The other stock fields come
            // from the source chosen by isShowStockDime.
            strSql.AppendFormat(" merge into {0} T0 using ", tempTableName);
            strSql.AppendFormat(" (select T1.FENTRYID,T1.FORDETBYSEQ,dim.FCARGOOWNERID,dim.FSTOCKORGID ");
            if (this.isShowStockDime)
            {
                strSql.AppendFormat(" ,stDim.FSTOCKID,stDim.FBOMID,isnull(stDim.FLOTNUMBER,' ') as FBatch,stDim.FSTOCKLOCID,stDim.FAuxPropId as FAidPropertyId,stDim.FMtoNo as FPlanTrack ");
            }
            else
            {
                strSql.AppendFormat(" ,dim.FSTOCKID,dim.FBOMID,isnull(lot.FNUMBER,' ') as FBatch,dim.FSTOCKLOCID,dim.FAuxPropId as FAidPropertyId,dim.FMtoNo as FPlanTrack ");
            }
            // Min keeps one inventory dimension when several share the accounting dimension, so a
            // target row never matches twice. With dimension entries 11 and 15, entry 11 is used.
            strSql.AppendFormat(" from (select TMP.FENTRYID,TMP.FORDETBYSEQ,Min(DIME.FENTRYID)FDIMEENTRYID "); //采用min取库存维度,解决入库单bug
            strSql.AppendFormat(" from {0} TMP ", tempTableName);
            // The alias pe here is the process table itself, joined by FENTRYID to reach its
            // FDIMEENTRYID.
            strSql.AppendFormat(" inner join {0} pe on Tmp.FENTRYID = pe.FENTRYID ", base.GetTable("T_HS_AcctgProcess"));
            strSql.AppendFormat(" inner join T_HS_INIVSTOCKDIMENSION DIME on DIME.FDIMEENTRYID = pe.FDIMEENTRYID ");
            strSql.AppendFormat(" where TMP.SUBTOTALORDER = '0' and isnull(TMP.FSTOCKORGID,0) = 0 ");
            strSql.AppendFormat(" group by TMP.FENTRYID,TMP.FORDETBYSEQ) T1 "); //采用min取库存维度,解决入库单bug
            strSql.AppendFormat(" inner join {0} dim on T1.FDIMEENTRYID = dim.FENTRYID ", "T_HS_InivStockDimension");
            if (this.isShowStockDime) //参数勾选显示核算维度则取核算维度的批次、辅助属性
            {
                // Inner join, so a line whose accounting dimension row is missing is not updated.
                strSql.AppendFormat(" inner join {0} stDim on dim.FDIMEENTRYID = stDim.FENTRYID ", "T_HS_StockDimension"); //取核算维度
            }
            else
            {
                strSql.AppendFormat(" left join {0} lot on dim.FLOT = lot.FLOTID ", "T_BD_LOTMASTER");
            }
            strSql.AppendFormat(" ) T on ( T0.FENTRYID = T.FENTRYID and T0.FORDETBYSEQ = T.FORDETBYSEQ) ");
            strSql.AppendFormat(" when matched then update set T0.FSTOCKORGID = T.FSTOCKORGID,T0.FCARGOOWNERID = T.FCARGOOWNERID,T0.FSTOCKID = T.FSTOCKID ");
            strSql.AppendFormat(",T0.FBOMID = T.fBOMID,T0.FBatch = T.FBatch,T0.FSTOCKLOCID = T.FSTOCKLOCID,T0.FAidPropertyId = T.FAidPropertyId,T0.FPlanTrack = T.FPlanTrack ");
            DBUtils.Execute(this.Context, strSql.ToString());

            //处理核算维度
            FlexParameters parameters = new FlexParameters("", FlexGroupType.AuxPropFlex);
            // Fills FAidPropertyName from FAidPropertyId and FLocName from FStockLocId. It must
            // come after both merges, because they set those ids.
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, parameters, tempTableName, "FAidPropertyId", "FAidPropertyName");
            FlexParameters parameterspos = new FlexParameters("", FlexGroupType.FlexPosition);
            IxbeNo.FIN.App.Core.CommonFunction.GetFlexShowName(this.Context, parameterspos, tempTableName, "FStockLocId", "FLocName");

            //更新单据编号为调整单编号
            strSql.Clear();
            // Replaces the bill number with the adjustment bill number for adjustment lines that
            // have a sequence id and subTotalOrder 2. UpdateRestRow sets FAcctRangeId to 0 on
            // every row but the first, so the FACCTRANGEID = 0 test skips the first staged row
            // unless its own range is 0.
            strSql.AppendFormat(" merge into {0} T0 using ", tempTableName);
            strSql.AppendFormat(" (select TMP.FENTRYID,TMP.FORDETBYSEQ,adj.FBILLNO ");
            strSql.AppendFormat(" from {0} TMP ", tempTableName);
            strSql.AppendFormat(" inner join {0} adjE on adjE.FSEQENTRYID = TMP.SEQID ", "T_HS_AdjustmentBillEntry");
            strSql.AppendFormat(" inner join {0} adj on adj.FID = adjE.FID ", "T_HS_AdjustmentBill");
            // The enum value is written as its integer inside quotes, to compare with FCalDataType
            // stored as a single character.
            strSql.AppendFormat(" where TMP.SEQID>0 AND TMP.FCALDATATYPE in('{0}') and TMP.FACCTRANGEID=0 and TMP.SUBTOTALORDER = 2)T ", (int)HS_CalDataType.Adjust);
            strSql.AppendFormat(" on ( T0.FENTRYID = T.FENTRYID and T0.FORDETBYSEQ = T.FORDETBYSEQ and T0.SUBTOTALORDER = 2) ");
            strSql.AppendFormat(" when matched then update set T0.FBILLNO=T.FBILLNO ");
            DBUtils.Execute(this.Context, strSql.ToString());

            strSql.Clear();
        }

        /// <summary>
        /// 获取费用项目查询的
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="currDr"></param>
        /// <returns></returns>
        private long GetEntryID(IRptParams filter, DataRow currDr)
        {
            // Both branches return the same id when the two GetSumRptEntryID calls agree. Each
            // call may consume the parent row through moveFlag, however. On the first drill-down
            // call the comparison uses the parent's facctentryid, and the second call already
            // follows filter.CurrentPosition.
            if (this.GetSumRptEntryID(filter) != Convert.ToInt64(currDr["FEntryID"]))
            {
                return Convert.ToInt64(currDr["FEntryID"]);
            }
            return this.GetSumRptEntryID(filter);
        }
        /// <summary>
        /// 更新其他行的数量
        /// </summary>
        /// <returns></returns>
        private List<SqlObject> UpdateRestRow(string tempTableName)
        {
            // Makes the first staged row (smallest tempOrder) the only one that shows material and
            // range. The second update also clears stock dimensions, except on subTotalOrder 2
            // rows. For rows with tempOrder 1 to 4 and subTotalOrder 0, 2, 2, 0: row 1 is
            // untouched, rows 2 and 3 lose only material and range, and row 4 also loses its stock
            // fields, which UpdateSpecialField later refills.
            return new List<SqlObject>()
            {
                new SqlObject(string.Format(@" update {0} set FMaterialID=0 ,FAcctRangeId = 0 
                     where tempOrder<>(select min(tempOrder) from {0})",tempTableName ), new List<SqlParam>()),
                new SqlObject(string.Format(@" update {0} set FAidPropertyId = null,FBaseUnitId=0,FStockOrgId=0,FStockId=0,FStockLocId=0,
                     FCargoownerId=0,FBatch=' ',FBomid=null,FPlanTrack=N' ',FItemNumber=N' '
                     where tempOrder<>(select min(tempOrder) from {0}) and subTotalOrder <> 2 ",tempTableName ), new List<SqlParam>())
            };
        }

        /// <summary>
        /// 获取真正的原材料的EntryID
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private long GetSumRptEntryID(IRptParams filter)
        {
            // Chooses the process entry to show. On the first call during a drill-down it returns
            // the parent row's facctentryid and sets moveFlag. Otherwise it reads FEntryID from
            // the list row at filter.CurrentPosition, taken from CacheDataList or, when that is
            // null, from a fresh GetList run. It returns 0 when the fresh list is empty.
            var customParams = filter.CustomParams;
            if (customParams != null && customParams.ContainsKey("ParentReportCurrentRow") && (!this.moveFlag))
            {
                var drRow = (filter.CustomParams["ParentReportCurrentRow"]) as Dictionary<string, object>;
                this.moveFlag = true;
                return Convert.ToInt64(drRow["facctentryid"]);
            }
            DataRow currentrow = null;
            // A fresh GetList re-runs the list query and also resets assiPropTable and
            // isShowStockDime.
            if (this.CacheDataList == null)
            {
                System.Data.DataTable dt = this.GetList(filter);
                if (dt.Rows.Count > 0)
                {
                    currentrow = dt.Rows[filter.CurrentPosition];
                }
            }
            else
            {
                currentrow = this.CacheDataList[filter.CurrentPosition];
            }
            if (currentrow == null)
            {
                return 0;
            }
            return Convert.ToInt64(currentrow["FEntryID"]);
        }

        private void AddValuationMethodTitle(IRptParams filter, ReportTitles titles)
        {
            // Uses the caption column; a missing or empty value adds no title.
            string valuationMethod = this.GetValuationMethod(filter, "FVALUATIONMETHOD");
            if (!string.IsNullOrEmpty(valuationMethod))
            {
                titles.AddTitle("FVALUATIONMETHOD", valuationMethod);
            }
        }
        /// <summary>
        /// 获取客户端过滤字段SQL
        /// </summary>
        /// <param name="filter">过滤参数</param>
        /// <returns>过滤字段SQL</returns>
        private string GetCustomerFilterStr(IRptParams filter)
        {
            // Builds the where clause shared by the list query and every staging branch. When a
            // system is set, it scopes by accounting system, organization, policy, year and
            // period. It then adds conditions from either the parent report row or the report's
            // own filter. Callers must supply the aliases cald, Acct, dim and material.
            StringBuilder strSql = new StringBuilder();
            if (filter.FilterParameter == null || filter.FilterParameter.CustomFilter == null)
            {
                // Returning a clause that is never true keeps both queries valid but empty.
                return "where  1 = 2 ";
            }
            var customParams = filter.CustomParams;

            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            if (base.AcctgSystemId != 0)
            {
                //核算会计核算体系,会计政策，核算组织，期间范围
                strSql.AppendFormat(" where cald.FACCTSYSTEMID = {0} and cald.FFinOrgID = {1} and cald.FACCTPOLICYID={2} ", base.AcctgSystemId, base.AcctgOrgId, base.AcctPolicyId);
                strSql.AppendFormat(" and Acct.FPeriod= {0} and Acct.FYear = {1}", base.Period, base.Year);

            }
            #region 上层跳下来的参数
            // On drill-down the parent row's keys are used, and the report's own filter fields are
            // ignored.
            if (customParams.ContainsKey("ParentReportCurrentRow"))
            {
                Dictionary<string, object> drRow = (filter.CustomParams["ParentReportCurrentRow"]) as Dictionary<string, object>;
                //核算范围
                if (drRow["facctgrangeid_id"] != null && Convert.ToInt64(drRow["facctgrangeid_id"]) != 0)
                {
                    strSql.AppendFormat(" and dim.FAcctgRangeId={0} ", drRow["facctgrangeid_id"]);
                }
                //库存组织
                if (drRow["fstockorgid_id"] != null && Convert.ToInt64(drRow["fstockorgid_id"]) != 0)
                {
                    // The organization, stock and owner filters test the accounting dimension. It
                    // passes when any of its inventory dimensions has the chosen value, so a
                    // single matching inventory dimension is enough.
                    strSql.AppendFormat(" and exists (select 1 from T_HS_InivStockDimension inivDim where inivDim.fdimeentryid = dim.fentryid and inivdim.FStockOrgID={0}) ", drRow["fstockorgid_id"]);
                }
                //仓库
                if (drRow["fstockid_id"] != null && Convert.ToInt64(drRow["fstockid_id"]) != 0)
                {
                    strSql.AppendFormat(" and exists (select 1 from T_HS_InivStockDimension inivDim where inivDim.fdimeentryid = dim.fentryid and inivdim.FStockID={0} ) ", drRow["fstockid_id"]);
                }
                //货主
                if (drRow["fowner_id"] != null && Convert.ToInt64(drRow["fowner_id"]) != 0)
                {
                    strSql.AppendFormat(" and exists (select 1 from T_HS_InivStockDimension inivDim where inivDim.fdimeentryid = dim.fentryid and inivdim.FcargoOwnerID={0} ) ", drRow["fowner_id"]);
                }
                //物料编码
                if (drRow["FMATERIALNO"] != null && (!string.IsNullOrEmpty(drRow["FMATERIALNO"].ToString())))
                {
                    // Drill-down matches one material number exactly; single quotes are doubled
                    // before the value is embedded.
                    strSql.AppendFormat(" and  material.FNumber='{0}' ", drRow["FMATERIALNO"].ToString().Replace("'", "''"));
                }
            }
            #endregion
            else
            {
                //核算范围
                if (customFilter["ACCTGRANGEID_Id"] != null && Convert.ToInt64(customFilter["ACCTGRANGEID_Id"]) != 0)
                {
                    strSql.AppendFormat(" and dim.FAcctgRangeId={0} ", customFilter["ACCTGRANGEID_Id"]);
                }
                //库存组织
                if (customFilter["STOCKORGID_Id"] != null && Convert.ToInt64(customFilter["STOCKORGID_Id"]) != 0)
                {
                    strSql.AppendFormat(" and exists (select 1 from T_HS_InivStockDimension inivDim where inivDim.fdimeentryid = dim.fentryid and inivdim.FStockOrgId={0})  ", customFilter["STOCKORGID_Id"]);
                }
                //仓库
                if (customFilter["STOCKID_Id"] != null && Convert.ToInt64(customFilter["STOCKID_Id"]) != 0)
                {
                    strSql.AppendFormat(" and exists (select 1 from T_HS_InivStockDimension inivDim where inivDim.fdimeentryid = dim.fentryid and inivdim.FStockID={0}) ", customFilter["STOCKID_Id"]);
                }
                //货主
                if (customFilter["OWNER_Id"] != null && Convert.ToInt64(customFilter["OWNER_Id"]) != 0)
                {
                    strSql.AppendFormat(" and exists (select 1 from T_HS_InivStockDimension inivDim where inivDim.fdimeentryid = dim.fentryid and inivdim.FCargoOwnerId={0} ) ", customFilter["OWNER_Id"]);
                }
                //物料编码
                if (customFilter["MATERIALID_Id"] != null && Convert.ToInt64(customFilter["MATERIALID_Id"]) != 0)
                {
                    // The report's own filter treats the start and end materials as a text range.
                    // Start A100 and end A200 give FNumber >= 'A100' and FNumber <= 'A200', which
                    // also admits A1000 because the comparison is by text.
                    strSql.AppendFormat(" and  material.FNumber>='{0}' ", ((DynamicObject)customFilter["MATERIALID"])["Number"].ToString().Replace("'", "''"));
                }
                //结束物料
                if (customFilter["ENDMATERIALID_Id"] != null && Convert.ToInt64(customFilter["ENDMATERIALID_Id"]) != 0)
                {
                    strSql.AppendFormat(" and  material.FNumber<='{0}' ", ((DynamicObject)customFilter["ENDMATERIALID"])["Number"].ToString().Replace("'", "''"));
                }
            }
            // With no system id and no other condition, the clause becomes "where 1=2" and no rows
            // come back.
            if (string.IsNullOrWhiteSpace(strSql.ToString()))
            {
                strSql.AppendLine(" where 1=2 ");
            }
            return strSql.ToString();
        }
        /// <summary>
        /// 获取核算汇总表的排序
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string GetOrderBy(IRptParams filter)
        {
            // Builds the order shared by tempOrder and the final sequence column. Valuation value
            // "0" also orders by seqID before subTotalOrder. Values "1" and "2" order by entry,
            // FOrdetBySeq and subTotalOrder. Any other or empty value orders by entry only.
            string acctgOrderBy;
            string valuationMethod = this.GetValuationMethod(filter, "FVALUATIONMETHODID");
            switch (valuationMethod)
            {
                case "0":
                    acctgOrderBy = " FEntryId asc ,FOrdetBySeq asc ,seqID asc ,subTotalOrder asc ";
                    break;
                case "1":
                    acctgOrderBy = "FEntryId asc ,FOrdetBySeq asc ,subTotalOrder asc ";
                    break;

                case "2":
                    acctgOrderBy = "FEntryId asc,FOrdetBySeq asc,subTotalOrder asc";
                    break;
                default:
                    acctgOrderBy = " FEntryId asc ";
                    break;
            }
            return acctgOrderBy;
        }

        /// <summary>
        /// 获取当前计价方法
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="columnName">列名</param>
        /// <returns></returns>
        private string GetValuationMethod(IRptParams filter, string columnName)
        {
            // With an empty or missing cache, it re-runs GetList and reads row 0, not the current
            // position; with a cache, it reads the row at filter.CurrentPosition. Titles use
            // FVALUATIONMETHOD and ordering uses FVALUATIONMETHODID.
            if (this.CacheDataList == null || this.CacheDataList.Count == 0)
            {
                DataTable results = this.GetList(filter);
                if (results != null && results.Rows.Count > 0)
                {
                    return results.Rows[0][columnName].ToString();
                }
                return string.Empty;
            }
            return this.CacheDataList[filter.CurrentPosition][columnName].ToString();
        }

        /// <summary>
        /// 将自由行条件整合到会计维度主表的过滤条件中
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="isSeq"></param>
        /// <returns></returns>
        private string GetConditionTabFilterSql(IRptParams filter, bool isSeq)
        {
            // Turns the free filter rows into an exists condition. It builds a subquery EXT over
            // T_HS_InivStockDimension that exposes a column for each field name the filter rows
            // use, so FilterString can be evaluated against EXT and linked to the outer row.
            // Without a filter string nothing is added.
            if (string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                return string.Empty;
            }
            //将条件字段转换为大写
            Dictionary<string, string> keyValuePairs = filter.FilterParameter.FilterRows.Select(i => i.FilterField.FieldName)
                .Distinct().ToDictionary(k => k.ToUpperInvariant(), v => v);
            // keyValuePairs maps each distinct filter field name, upper-cased, to itself; only the
            // upper-cased keys are tested below.
            StringBuilder strSql = new StringBuilder();
            StringBuilder strFrom = new StringBuilder();
            string relationSql = string.Empty;
            strSql.Append(" select T1.FENTRYID FDIMEENTRYID ");
            strFrom.AppendFormat(" from {0} T1 ", "T_HS_InivStockDimension");
            // isSeq true links EXT to the outer sequence row's dimension entry. isSeq false adds
            // the inventory balance table and links EXT's accounting dimension to the outer bal
            // row, for the balance half of GetList.
            if (isSeq)
            {
                relationSql = " EXT.FDIMEENTRYID = SEQ.FDIMEENTRYID ";
            }
            else
            {
                relationSql = " EXT.FACCTGDIMEENTRYID = BAL.FDIMEENTRYID ";
                strSql.Append(",BAL.FACCTGDIMEENTRYID ");
                strFrom.AppendFormat(" inner join {0} BAL on T1.FENTRYID = BAL.FDIMEENTRYID ", base.GetTable("T_HS_InivBalance", false));
            }
            // The material table is joined for name filters too, because the name join goes
            // through T2.
            if (keyValuePairs.ContainsKey("FMATERIALNO") || keyValuePairs.ContainsKey("FMATERIALNAME"))
            {
                strSql.Append(",T2.FNUMBER FMATERIALNO");
                strFrom.AppendFormat(" inner join {0} T2 on T1.FMATERIALID = T2.FMATERIALID ", "t_bd_Material");
            }
            if (keyValuePairs.ContainsKey("FMATERIALNAME"))
            {
                strSql.Append(",isnull(T2_L.FNAME,N' ') FMATERIALNAME");
                // Names in this subquery use Context.LogLocale, while the report's own columns use
                // Context.UserLocale.
                strFrom.AppendFormat(" left join  {0} T2_L on T2.FMATERIALID = T2_L.FMATERIALID and T2_L.FLOCALEID = {1} ", "t_bd_Material_l", base.Context.LogLocale.LCID);
            }
            if (keyValuePairs.ContainsKey("FSTOCKNAME"))
            {
                strSql.Append(",isnull(T3_L.FNAME,N' ') FSTOCKNAME");
                strFrom.AppendFormat(" left join  {0} T3_L on T1.FSTOCKID = T3_L.FSTOCKID and T3_L.FLOCALEID = {1} ", "t_BD_Stock_L", base.Context.LogLocale.LCID);
            }
            if (keyValuePairs.ContainsKey("FSTOCKORGNAME"))
            {
                strSql.Append(",isnull(T4_L.FNAME,N' ') FSTOCKORGNAME");
                strFrom.AppendFormat(" left join  {0} T4_L on T1.FSTOCKORGID = T4_L.FORGID and T4_L.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", base.Context.LogLocale.LCID);
            }
            if (keyValuePairs.ContainsKey("FOWNERNAME"))
            {
                strSql.Append(",isnull(T5_L.FNAME,N' ') FOWNERNAME");
                strFrom.AppendFormat(" left join  {0} T5_L on T1.FCARGOOWNERID = T5_L.FORGID and T5_L.FLOCALEID = {1} ", "T_ORG_ORGANIZATIONS_L", base.Context.LogLocale.LCID);
            }
            if (keyValuePairs.ContainsKey("FACCTRANGENAME"))
            {
                strSql.Append(",isnull(T7_L.FNAME,N' ') FACCTRANGENAME");
                // The range name goes through the accounting dimension with an inner join, so
                // inventory dimensions without one are excluded from EXT whenever this field is
                // filtered.
                strFrom.AppendFormat(" inner join {0} T6 on T1.FDIMEENTRYID = T6.FENTRYID ", "T_HS_StockDimension");
                strFrom.AppendFormat(" left join  {0} T7_L on T6.FACCTGRANGEID = T7_L.FACCTGRANGEID and T7_L.FLOCALEID = {1} ", "T_HS_ACCTGRANGE_L", base.Context.LogLocale.LCID);
            }
            if (keyValuePairs.ContainsKey("FBATCH"))
            {
                strSql.Append(",isnull(T8.FNUMBER,N' ') FBATCH");
                strFrom.AppendFormat(" left join  {0} T8 on T1.FLOT = T8.FLOTID ", "T_BD_LOTMASTER");
            }
            if (keyValuePairs.ContainsKey("FMTONO"))
            {
                strSql.Append(",T1.FMTONO ");
            }
            if (keyValuePairs.ContainsKey("FBOMNO")) 
            {
                strSql.Append(",isnull(bom.FNUMBER,N' ') FBOMNO");
                strFrom.AppendFormat(" left join {0} bom on T1.FBOMID = bom.FID ", "t_eng_bom");
            }
            //物料编码、结束物料过滤条件
            DynamicObject materialobj = filter.FilterParameter.CustomFilter["MATERIALID"] as DynamicObject;
            DynamicObject endmaterialobj = filter.FilterParameter.CustomFilter["ENDMATERIALID"] as DynamicObject;
            StringBuilder strmaterialwhere = new StringBuilder();
            // Builds a material-number range subquery from the start and end materials. It is used
            // only inside the auxiliary-property branch below, to limit both the ids collected and
            // the EXT rows.
            if ((materialobj != null) || (endmaterialobj != null))
            {
                strmaterialwhere.AppendFormat(" select FMATERIALID from {0} where 1 = 1 ", "t_bd_Material");
                if (materialobj != null)
                {
                    strmaterialwhere.AppendFormat(" and FNUMBER >= N'{0}'", Convert.ToString(materialobj["Number"]).Replace("'", "''"));
                }
                if (endmaterialobj != null)
                {
                    strmaterialwhere.AppendFormat(" and FNUMBER <= N'{0}'", Convert.ToString(endmaterialobj["Number"]).Replace("'", "''"));
                }
            }
            // Auxiliary-property and stock-location names are not stored on the dimension. They
            // are resolved into assiPropTable, or a cached table for auxiliary properties, and
            // joined by id.
            if (keyValuePairs.ContainsKey("FASSIPROPNAME") || keyValuePairs.ContainsKey("FSTOCKPLACENAME"))
            {
                //辅助属性临时表是否命中缓存
                Tuple<bool, string> assiPropCache = AppServiceContext.GetService<IAuxPropCacheService>().GetAuxPropCacheTable(this.Context);

                // assiPropCache.Item1 tells whether a cached auxiliary-property table exists, and
                // Item2 names it. On a hit, the auxiliary ids are not collected here.
                StringBuilder strAssit = new StringBuilder();
                // GetList calls this method twice, once per union half. The table is created and
                // filled on the first call and reused on the second, because GetList cleared the
                // name beforehand.
                if (string.IsNullOrWhiteSpace(this.assiPropTable))
                {
                    this.assiPropTable = CommonFunction.GetTempTableName(this.Context);
                    strAssit.AppendFormat(" create table {0}  ", this.assiPropTable);
                    strAssit.AppendFormat("( FASSIPROPID     INT           NOT NULL DEFAULT 0 ,");
                    strAssit.AppendFormat("  FASSIPROPNAME   NVARCHAR(510) NOT NULL DEFAULT ' ' ,");
                    strAssit.AppendFormat("  FSTOCKPLACEID   INT           NOT NULL DEFAULT 0 ,");
                    strAssit.AppendFormat("  FSTOCKPLACENAME NVARCHAR(510) NOT NULL DEFAULT ' ' )");
                    DBUtils.Execute(this.Context, strAssit.ToString());
                    strAssit.Clear();

                    // Collects the distinct non-zero auxiliary ids and indexes them.
                    // GetAuxPropShowValueUseCache then writes their display names into
                    // FASSIPROPNAME.
                    if (keyValuePairs.ContainsKey("FASSIPROPNAME") && !assiPropCache.Item1)
                    {
                        strAssit.AppendFormat(" insert /*+append*/ into {0} (FASSIPROPID) ", this.assiPropTable);
                        strAssit.AppendFormat(" select distinct FAUXPROPID from {0} where FAUXPROPID<>0 ", "T_HS_InivStockDimension");
                        //核算维度辅助属性赋值
                        if (!string.IsNullOrWhiteSpace(strmaterialwhere.ToString()))
                        {
                            strAssit.AppendFormat(" and FMATERIALID in ({0}) ", strmaterialwhere.ToString());
                        }
                        DBUtils.Execute(this.Context, strAssit.ToString());
                        strAssit.Clear();
                        strAssit.AppendFormat(" create clustered index {0} ON {1} (FASSIPROPID) ", IxbeNo.FIN.App.Core.CommonFunction.GetTempTableIndexName(string.Empty), this.assiPropTable);
                        DBUtils.Execute(this.Context, strAssit.ToString());
                        strAssit.Clear();
                        FlexParameters parameters = new FlexParameters("", FlexGroupType.AuxPropFlex);
                        IxbeNo.FIN.App.Core.CommonFunction.GetAuxPropShowValueUseCache(this.Context, parameters, this.assiPropTable, "FASSIPROPID", "FASSIPROPNAME");
                    }
                    // Stock locations go into the same table as separate rows, with FASSIPROPID
                    // left at its default 0. The joins below test the relevant id and skip 0, so
                    // the two kinds of rows do not mix.
                    if (keyValuePairs.ContainsKey("FSTOCKPLACENAME"))
                    {
                        strAssit.AppendFormat(" insert /*+append*/ into {0} (FSTOCKPLACEID) ", this.assiPropTable);
                        strAssit.AppendFormat(" select distinct FSTOCKLOCID from {0} where FSTOCKLOCID<>0 ", "T_HS_InivStockDimension");
                        //核算维度辅助属性赋值
                        if (!string.IsNullOrWhiteSpace(strmaterialwhere.ToString()))
                        {
                            strAssit.AppendFormat(" and FMATERIALID in ({0}) ", strmaterialwhere.ToString());
                        }
                        DBUtils.Execute(this.Context, strAssit.ToString());
                        strAssit.Clear();
                        strAssit.AppendFormat(" create index {0} ON {1} (FSTOCKPLACEID) ", IxbeNo.FIN.App.Core.CommonFunction.GetTempTableIndexName(string.Empty), this.assiPropTable);
                        DBUtils.Execute(this.Context, strAssit.ToString());
                        strAssit.Clear();
                        FlexParameters parameters5 = new FlexParameters("", FlexGroupType.FlexPosition);
                        IxbeNo.FIN.App.Core.CommonFunction.GetFlexShowName(this.Context, parameters5, this.assiPropTable, "FSTOCKPLACEID", "FSTOCKPLACENAME");
                    }
                }
                if (keyValuePairs.ContainsKey("FASSIPROPNAME"))
                {
                    strSql.Append(",isnull(ASSIT.FASSIPROPNAME,N' ') FASSIPROPNAME");
                    // On a cache hit the auxiliary names come from the cached table; stock
                    // locations always come from assiPropTable.
                    strFrom.AppendFormat(" left join {0} ASSIT on T1.FAUXPROPID = ASSIT.FASSIPROPID and T1.FAUXPROPID<>0 ", assiPropCache.Item1 ? assiPropCache.Item2 : this.assiPropTable);
                }
                if (keyValuePairs.ContainsKey("FSTOCKPLACENAME"))
                {
                    strSql.Append(",isnull(ASSIT1.FSTOCKPLACENAME,N' ') FSTOCKPLACENAME");
                    strFrom.AppendFormat(" left join {0} ASSIT1 on T1.FSTOCKLOCID = ASSIT1.FSTOCKPLACEID and T1.FSTOCKLOCID<>0 ", this.assiPropTable);
                }
                // The material range is applied to EXT only here. Without auxiliary or location
                // fields, material limits come from GetCustomerFilterStr alone.
                if (!string.IsNullOrWhiteSpace(strmaterialwhere.ToString()))
                {
                    strFrom.AppendFormat(" where T1.FMATERIALID in ({0}) ", strmaterialwhere.ToString());
                }
            }
            // The result has the form " and exists (select 1 from (select … from …) EXT where
            // <filter string> and <link>)". For a filter string FBATCH = 'B1', EXT exposes FBATCH
            // from the lot master, and the link ties each matching dimension to the outer row.
            string retString = string.Format(@" and exists (select 1 from ({0}) EXT where {1} and {2}) ", strSql.ToString() + strFrom.ToString(), filter.FilterParameter.FilterString, relationSql);
            return retString;
        }
        #endregion
    }
}
