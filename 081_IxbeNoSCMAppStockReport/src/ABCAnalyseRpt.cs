/*
 * Builds a stock ABC grouping report. BuilderReportSqlAndTempTable reads the quick-filter values
 * and has StockCycleCountService fill a session temp table with grouped materials. It then copies
 * those rows, with material number, name and specification, into an edit temp table, and selects
 * them into the report table the framework passes in, numbered by FValue descending. The GroupRule
 * filter value decides whether the price-based or the proportion-based intermediate table is used.
 * The header, title and decimal-control methods describe the resulting columns. GetReportTitles
 * relies on the filter parameter and material range stored during the build.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.App.Data;
using IxbeNo.SCM.App.Core;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;

using Kingdee.BOS;
using Kingdee.BOS.Resource;

namespace IxbeNo.SCM.App.Stock.Report
{
    /// <summary>
    /// Server-side report service; the framework calls Initialize, then
    /// BuilderReportSqlAndTempTable with the target table name, and uses the header and title
    /// methods to present the rows.
    /// </summary>
    [System.ComponentModel.Description("ABC分组报表服务端插件")]
    public class ABCAnalyseRpt : SysReportBaseService
    {
        /// <summary>
        /// Session temp table that StockCycleCountService fills when GroupRule is 0, 1 or 2; reset
        /// to empty after it is dropped.
        /// </summary>
        private string tmpName = "";
        /// <summary>
        /// Session temp table that StockCycleCountService fills for any other GroupRule value;
        /// reset to empty after it is dropped.
        /// </summary>
        private string tmpName_proportion = "";
        /// <summary>
        /// Edit table that gathers the final rows before they are copied into the report table; it
        /// is created on every build, even when no grouping entries exist.
        /// </summary>
        private string tmpName_Edited = "";
        private string StockOrgIds = "";
        /// <summary>
        /// Material numbers from the BeginMaterial and EndMaterial filter fields, or empty when the
        /// field is unset; GetReportTitles uses them for the material range title.
        /// </summary>
        private string startMaierialId = "";
        private string endMaierialId = "";

        /// <summary>
        /// Currency decimal places read from the filter; they stay 0 when the currency or its value
        /// is missing, because TryParse of an empty string fails.
        /// </summary>
        private int amountDigits, priceDigits;

        /// <summary>
        /// Assigned in BuilderReportSqlAndTempTable; GetReportTitles dereferences it, so titles can
        /// only be built after the report data.
        /// </summary>
        Kingdee.BOS.Core.CommonFilter.FilterParameter filterParameter = null;

        /// <summary>
        /// Statements for a single ExecuteBatch call, run in list order: the optional insert into
        /// the edit table first, then the final SELECT INTO.
        /// </summary>
        List<string> sqlArray = new List<string>();
        public override void Initialize()
        {
            // Empties the batch so statements left from an earlier use of this instance are not
            // run again.
            sqlArray.Clear();
            base.Initialize();
            this.ReportProperty.ReportType = Kingdee.BOS.Core.Report.ReportType.REPORTTYPE_NORMAL;
            // Formats the inherited KSQL_SEQ with FSEQ as its first argument.
            KSQL_SEQ = string.Format(KSQL_SEQ, "FSEQ");
            this.ReportProperty.IsUIDesignerColumns = true;// 启用界面过滤、排序
            // Registers which columns hold the decimal places for the value and proportion
            // columns.
            this.SetDecimalControl();
        }
        public override Kingdee.BOS.Core.Report.ReportHeader GetReportHeaders(Kingdee.BOS.Core.Report.IRptParams filter)
        {
            return BuildReportHeaders(filter);
        }

        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            ReportTitles reportTitles = new ReportTitles();
            // Reads this.filterParameter, so it fails if the build has not run on this instance
            // first.
            reportTitles.AddTitle("FStkOrg", this.getName(this.filterParameter.CustomFilter, "FOrgId"));
            string dateScope = string.Format("{0} -- {1}", Convert.ToDateTime(this.filterParameter.CustomFilter["BeginDate"]).ToShortDateString(), Convert.ToDateTime(this.filterParameter.CustomFilter["EndDate"]).ToShortDateString());
            reportTitles.AddTitle("FDateScope", dateScope);
            string meterialScope = "";
            // Both ends empty means no material range was chosen, so the title shows the localized
            // "all" text.
            if (this.startMaierialId == "" && this.endMaierialId == "")
            {
                meterialScope = Kingdee.BOS.Resource.ResManager.LoadKDString("全部", "004098030004564", Kingdee.BOS.Resource.SubSystemType.SCM);
            }
            else
            {
                if (!ObjectUtils.IsNullOrEmpty(this.startMaierialId))
                {
                    meterialScope += this.startMaierialId + "（" + this.getName(this.filterParameter.CustomFilter, "BeginMaterial") + "）";
                }
                meterialScope += " -- ";
                if (!ObjectUtils.IsNullOrEmpty(this.endMaierialId))
                {
                    meterialScope += this.endMaierialId + "（" + this.getName(this.filterParameter.CustomFilter, "EndMaterial") + "）";
                }
            }
            reportTitles.AddTitle("FMaterialScope", meterialScope);
            // Adds the raw organization id as a separate title entry only when the filter carries
            // one.
            if (filterParameter.CustomFilter != null && filterParameter.CustomFilter["FOrgId_Id"] != null)
            {
                reportTitles.AddTitle("FSTOCKORGID", filterParameter.CustomFilter["FOrgId_Id"].ToString());
            }      
            return reportTitles;
        }

        public override List<Kingdee.BOS.Core.Report.SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            return base.GetSummaryColumnInfo(filter);
        }

        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            List<BaseDataTempTable> baseDataTempTable = filter.BaseDataTempTable;

            filterParameter = filter.FilterParameter;

            // Fills the material range and the amount and price digits from the custom filter
            // before any SQL is built.
            getQuickFilter();

            StockCycleCountService scs = new StockCycleCountService();

            // Convert.ToString turns a missing value into an empty string, which falls through to
            // the proportion branch.
            string groupRule = Convert.ToString(filter.FilterParameter.CustomFilter["GroupRule"]);

            // Ranks the final rows by calculated value, highest first, for FIDENTITYID.
            string sortField = "FValue DESC";

            // Session temp tables live within this scope, so they are created, filled and dropped
            // inside it.
            using (new Kingdee.BOS.App.Data.SessionScope())
            {
                CreateDataTableForEdit();  // 报表容器表
                DynamicObjectCollection entityCollection = filter.FilterParameter.CustomFilter["ABCEntityFilter"] as DynamicObjectCollection;
                // Without grouping entries nothing is inserted, and the report table is produced
                // from an empty edit table.
                if (ObjectUtils.IsNullOrEmpty(entityCollection) == false && entityCollection.Count > 0)
                {
                    if (groupRule == "0" || groupRule == "1" || groupRule == "2")
                    {
                        // The intermediate table must exist before GetMaterialABCGroup writes into
                        // it through tmpName.
                        CreateDataTable();
                        scs.GetMaterialABCGroup(Context, filter, tmpName);
                        //按金额/单位耗用量/次数                        
                        string strSql = string.Format(
                                                    @"INSERT /*+ APPEND */ INTO {0} (FSEQ, FMatieralId, FNAME, FSPECIFICATION, FValue, FProportion, FSumProportion, 
                                                              FGrpCode, FGrpName, FPRECISION, FAmountDecimal) 
                                                              SELECT A.FSEQ, B.FNumber, C.FNAME,
                                                              C.FSPECIFICATION, A.Fprice, 0, 0, A.FGROUPNO, A.Fgroupname, '2', '{1}' 
                                                              FROM {2} A 
                                                              INNER JOIN T_BD_MATERIAL B ON A.FMATERIALID = B.FMATERIALID 
                                                              INNER JOIN T_BD_MATERIALBASE MB ON A.FMATERIALID = MB.FMATERIALID
                                                              INNER JOIN T_BD_MATERIAL_L C ON A.FMATERIALID = C.FMATERIALID AND C.FLOCALEID = {3}",
                                                    tmpName_Edited, priceDigits, tmpName, this.Context.UserLocale.LCID);

                        var baseDataIsolationSvr = ServiceFactory.GetService<IBDCommonService>(this.Context);
                        // Asks the base-data service for a data-isolation condition for this
                        // report; when one is returned it restricts the joined materials.
                        var baseDatafilterString = baseDataIsolationSvr.GetBaseDataIsolationSql(this.Context, "T_BAS_RptDataRuleConfig", "STK_ABCAnalyzation", baseDataTempTable);
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseDatafilterString)) {
                            strSql += " where "+baseDatafilterString;
                        }

                        sqlArray.Add(strSql);

                    }
                    else
                    {
                        CreateDataTableWithProportion();
                        scs.GetMaterialABCGroup(Context, filter, tmpName_proportion);
                        //按金额百分比/单位耗用量百分比/次数百分比
                        string strSql = string.Format(
                                                    @"INSERT /*+ APPEND */ INTO {0} (FSEQ, FMatieralId, FNAME, FSPECIFICATION, FValue, FProportion, FSumProportion, 
                                                              FGrpCode, FGrpName, FPRECISION, FAmountDecimal) 
                                                              SELECT A.FSEQ, B.FNumber, C.FNAME, 
                                                              C.FSPECIFICATION, A.FIOAMOUNT, A.FTEMPRATIO, A.FSUMRATIO, A.FGROUPNO, A.Fgroupname, '2', '{1}' 
                                                              FROM {2} A 
                                                              INNER JOIN T_BD_MATERIAL B ON A.FMATERIALID = B.FMATERIALID
                                                              INNER JOIN T_BD_MATERIALBASE MB ON A.FMATERIALID = MB.FMATERIALID 
                                                              INNER JOIN T_BD_MATERIAL_L C ON A.FMATERIALID = C.FMATERIALID AND C.FLOCALEID = {3}",
                                                    tmpName_Edited, amountDigits, tmpName_proportion, this.Context.UserLocale.LCID);

                        var baseDataIsolationSvr = ServiceFactory.GetService<IBDCommonService>(this.Context);
                        var baseDatafilterString = baseDataIsolationSvr.GetBaseDataIsolationSql(this.Context, "T_BAS_RptDataRuleConfig", "STK_ABCAnalyzation", baseDataTempTable);
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(baseDatafilterString))
                        {
                            strSql += " where " + baseDatafilterString;
                        }

                        // Appended after any isolation condition, because ORDER BY must follow the
                        // WHERE clause.
                        strSql += " ORDER BY A.FIOAMOUNT DESC";

                        sqlArray.Add(strSql);

                    }
                }

                string whereSql = "";
                // The framework's own filter string applies to the edit table's columns, so it can
                // only use the column names created in CreateDataTableForEdit.
                if (filter.FilterParameter.FilterString.Trim().Length > 0)
                {
                    whereSql = " WHERE " + filter.FilterParameter.FilterString.Trim();
                }

                // Copies the edit rows into the framework's report table, with FIDENTITYID
                // numbering 1, 2, 3… by FValue descending.
                string reportSql = string.Format(@"SELECT ROW_NUMBER() OVER(ORDER BY {0}) FIDENTITYID, FMatieralId, FNAME, FSPECIFICATION, FVALUE, FProportion, 
                                                   FSumProportion, FGrpCode, FGrpName, FPRECISION, FAmountDecimal INTO {1} FROM {2} {3} ", sortField, tableName, tmpName_Edited, whereSql);

                sqlArray.Add(reportSql);

                // Runs every collected statement in order; the batch is cleared afterwards so a
                // later build starts empty.
                DBUtils.ExecuteBatch(Context, sqlArray, sqlArray.Count);
                sqlArray.Clear();

                
                DBUtils.DropSessionTemplateTable(Context, tmpName_Edited);  // 删除报表容器临时表

                // Only the intermediate table created by the branch that ran holds a name, so just
                // that one is dropped.
                if (!string.IsNullOrWhiteSpace(tmpName))
                {
                    DBUtils.DropSessionTemplateTable(Context, tmpName);    // 删除计算ABCGroup中转临时表
                    tmpName = "";
                }

                if (!string.IsNullOrWhiteSpace(tmpName_proportion))
                {
                    DBUtils.DropSessionTemplateTable(Context, tmpName_proportion);    // 删除计算ABCGroup中转临时表
                    tmpName_proportion = "";
                }
            }
        }

        /// <summary>
        /// Column captions are localized by the user's LCID; groupRule is read but does not change
        /// the columns.
        /// </summary>
        private Kingdee.BOS.Core.Report.ReportHeader BuildReportHeaders(IRptParams filter)
        {
            string groupRule = Convert.ToString(filter.FilterParameter.CustomFilter["GroupRule"]);
            ReportHeader reportHeader = new ReportHeader();
            reportHeader.AddChild("FMatieralId", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("物料编码", "004021030000826", Kingdee.BOS.Resource.SubSystemType.SCM), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FName", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("物料名称", "004021030000829", Kingdee.BOS.Resource.SubSystemType.SCM), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FSpecification", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("规格型号", "004021030000832", Kingdee.BOS.Resource.SubSystemType.SCM), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FValue", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("计算值", "004021000012276", Kingdee.BOS.Resource.SubSystemType.SCM), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FProportion", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("个别比例", "004021000012277", Kingdee.BOS.Resource.SubSystemType.SCM), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FSumProportion", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("累积比例", "004021000012278", Kingdee.BOS.Resource.SubSystemType.SCM), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FGrpCode", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("分组编码", "004021000012279", Kingdee.BOS.Resource.SubSystemType.SCM), base.Context.UserLocale.LCID));
            reportHeader.AddChild("FGrpName", new LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("分组名称", "004021000012280", Kingdee.BOS.Resource.SubSystemType.SCM), base.Context.UserLocale.LCID));
            // Lets the grid merge adjacent equal cells.
            reportHeader.Mergeable = true;
            return reportHeader;
        }

        private void CreateDataTable()
        {
                // FMATERIALID is text here; the insert joins it against the material table's
                // FMATERIALID.
                string strSqlCreTable = @" (
                FSEQ INT,
                FGroupNO NVARCHAR(30),
                FGroupName NVARCHAR(100),
                FMATERIALID NVARCHAR(160),
                FPRICE DECIMAL(23,10) ,
                FTmpID INT,
                FFlag INT,
                FMUSTSELECT VARCHAR(1),
                FISCYCLECOUNT VARCHAR(1)
            )";
                tmpName = DBUtils.CreateSessionTemplateTable(Context, "TM_STK_ABCRPTTMP", strSqlCreTable);
        }

        private void CreateDataTableWithProportion()
        {
                // Holds amount, individual ratio and cumulative ratio per material, all with ten
                // decimal places.
                string strSqlCreTable = @" (
                FSEQ INT,
                FGroupNO NVARCHAR(30),
                FGroupName NVARCHAR(100),
                FMATERIALID INT DEFAULT(0),
                FIOAMOUNT DECIMAL(23,10),
                FTEMPRATIO DECIMAL(23,10),
                FSUMRATIO DECIMAL(23,10),
                FTmpID INT,
                FFlag INT,
                FMUSTSELECT VARCHAR(1),
                FISCYCLECOUNT VARCHAR(1)
            )";
                tmpName_proportion = DBUtils.CreateSessionTemplateTable(Context, "TM_STK_ABCRPTPROPTMP", strSqlCreTable);
        }

        private void CreateDataTableForEdit()
        {
                // FProportion and FSumProportion are DECIMAL(5,2), so ratios copied in are stored
                // with two decimals and a maximum of 999.99.
                string strSqlCreTable = @" (
                FSEQ INT,
                FMatieralId NVARCHAR(160),
                FName NVARCHAR(510),
                FSpecification NVARCHAR(510),
                FValue DECIMAL(23,10),
                FProportion DECIMAL(5,2),
                FSumProportion DECIMAL(5,2),
                FGrpCode NVARCHAR(30),
                FGrpName NVARCHAR(100),
                FPRECISION INT,
                FAmountDecimal INT
            )";
                tmpName_Edited = DBUtils.CreateSessionTemplateTable(Context, "TM_STK_ABCRPTEDITTMP", strSqlCreTable);
        }

        private void getQuickFilter()
        {
            // Convert.ToString of the organization entry gives an empty string when it is null.
            StockOrgIds = Convert.ToString(filterParameter.CustomFilter["FOrgId"]);

            startMaierialId = getCode(filterParameter.CustomFilter, "BeginMaterial");

            endMaierialId = getCode(filterParameter.CustomFilter, "EndMaterial");

            // Example: a currency whose AmountDigits is 2 sets amountDigits to 2, so FValue is
            // shown with two decimals on the proportion path.
            int.TryParse(getElementInKey(filterParameter.CustomFilter, "CurrencyId", "AmountDigits"), out amountDigits);

            int.TryParse(getElementInKey(filterParameter.CustomFilter, "CurrencyId", "PriceDigits"), out priceDigits);
        }
        private string getCode(DynamicObject dy, string key)
        {
            return this.getElementInKey(dy, key, "Number");
        }

        private string getName(DynamicObject dy, string key)
        {
            return this.getElementInKey(dy, key, "Name");
        }
        /// <summary>
        /// Returns dy[key][pointName] as text, or an empty string when the object, the key entry or
        /// the property is null, blank or not a DynamicObject.
        /// </summary>
        private string getElementInKey(DynamicObject dy, string key, string pointName)
        {
            DynamicObject result = null;
            if (dy != null && dy[key] != null && !string.IsNullOrWhiteSpace(dy[key].ToString()))
            {
                // The "as" cast yields null when the entry is not a DynamicObject, which leads to
                // the empty result below.
                result = dy[key] as DynamicObject;
            }
            if (result != null && result[pointName] != null && !string.IsNullOrWhiteSpace(result[pointName].ToString()))
            {
                return result[pointName].ToString();
            }
            return "";
        }

        /// <summary>
        /// Each entry makes the grid round the listed column by the digit count in the companion
        /// column: FValue by FAmountDecimal, and both proportions by FPRECISION, which the inserts
        /// always set to 2.
        /// </summary>
        protected void SetDecimalControl()
        {
            base.ReportProperty.DecimalControlFieldList = new System.Collections.Generic.List<DecimalControlField>();
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FValue", DecimalControlFieldName = "FAmountDecimal" });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FProportion", DecimalControlFieldName = "FPRECISION" });
            base.ReportProperty.DecimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSumProportion", DecimalControlFieldName = "FPRECISION" });
        }
    }
}
