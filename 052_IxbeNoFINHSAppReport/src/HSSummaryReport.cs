/*
 * Builds a cost-accounting summary report: one row per accounting-process entry, with material,
 * warehouse, accounting range, accounting status and summed stock-sequence quantity for a chosen
 * accounting system, organisation, policy, year and period. The filter values come from the
 * report's custom filter when it carries a non-zero ACCTGSYSTEMID_Id. Otherwise they come from an
 * OpenParameter dictionary that contains FAcctgSysNumber. BuilderReportSqlAndTempTable fills a
 * session temp table from the FROM/WHERE text of GetFormWhereSql, resolves display names, then
 * copies the rows, ordered, into the table the framework passes in. GetReportTitles reads the same
 * filter sources and calls GetSumQty, which reuses GetFormWhereSql for its count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Parameters;
using Kingdee.BOS.Util;

using System.ComponentModel;
using System.Text.RegularExpressions;
using IxbeNo.FIN.App.Core.SplitTable;

namespace IxbeNo.FIN.HS.App.Report
{
    [Description("核算汇总报表插件")]
    public class HSSummaryReport : AbstratCostReport
    {
        private const string defHsStatusEnumID = "656d8d1a-0c1f-49e2-8ae1-c13a03d98285";
        /// <summary>
        /// Enum id joined against T_META_FORMENUMITEM in the summary insert, so that each FResult
        /// code becomes a caption in the user's locale.
        /// </summary>
        private const string defHSProcessStatusEnumID = "f7a89606-e263-4de7-a0e5-8daed76de346";
        /// <summary>
        /// Sets HS_HSDetailReport as the report's detail report, opened as a normal report.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            this.ReportProperty.DetailReportId = "HS_HSDetailReport";
            this.ReportProperty.DetailReportType = ReportType.REPORT_NORMAL;
        }
        /// <summary>
        /// Defines the nine visible columns, each captioned from a resource key in the user's
        /// locale. Each key must name a column that the final select copies into the report table;
        /// FBOMId shows the BOM number, because the insert fills FBOMID from bom.FNumber.
        /// </summary>
        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            ReportHeader header = new ReportHeader();
            header.AddChild("FMaterialNO", new LocaleValue(ResManager.LoadKDString("物料编码", "003203000001204",
                SubSystemType.GL), Context.UserLocale.LCID));
            header.AddChild("FMaterialName", new LocaleValue(ResManager.LoadKDString("物料名称", "003203000001207",
                SubSystemType.GL), Context.UserLocale.LCID));

            header.AddChild("FAcctRangeNo", new LocaleValue(ResManager.LoadKDString("核算范围编码", "003203000001291",
                SubSystemType.GL), Context.UserLocale.LCID));


            header.AddChild("FAcctRangeName", new LocaleValue(ResManager.LoadKDString("核算范围名称", "003203000001246",
                SubSystemType.GL), Context.UserLocale.LCID));

            header.AddChild("FStatus", new LocaleValue(ResManager.LoadKDString("核算状态", "003203000001318",
                SubSystemType.GL), Context.UserLocale.LCID));

            header.AddChild("FBatch", new LocaleValue(ResManager.LoadKDString("批号", "003203000001216",
                SubSystemType.GL), Context.UserLocale.LCID));

            header.AddChild("FAuxPropName", new LocaleValue(ResManager.LoadKDString("辅助属性", "003203000001228",
                SubSystemType.GL), Context.UserLocale.LCID));
            header.AddChild("FBOMId", new LocaleValue(ResManager.LoadKDString("BOM版本", "003041000010496",
                SubSystemType.GL), Context.UserLocale.LCID));
            header.AddChild("FMtoNo", new LocaleValue(ResManager.LoadKDString("计划跟踪号", "003203000001222",
                SubSystemType.GL), Context.UserLocale.LCID));






            return header;
        }


        /// <summary>
        /// Lists the two process tables, with a null flag, for split-table handling in the base
        /// class. GetFormWhereSql passes these names, or their _H counterparts, through
        /// GetSplitTable.
        /// </summary>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {

            return new List<Tuple<string, bool?>>() {
                new Tuple<string, bool?>("T_HS_AcctgProcess",null),
                new Tuple<string ,bool?>("T_HS_OutInStockSeq",null)
            };
        }


        /// <summary>
        /// Runs in a fixed order: read the filter, create a session temp table, insert the grouped
        /// rows, refresh table statistics, fill auxiliary-property and location names, select the
        /// rows into tableName with ordering, then drop the temp table. The drop must stay after
        /// the select into, or the copy would read a missing table.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            base.BuilderReportSqlAndTempTable(filter, tableName);
            DynamicObject para = filter.FilterParameter.CustomFilter;
            long acctSysId = 0;
            long acctOrgId = 0;
            long acctPolicyId = 0;
            int year = 0;
            int period = 0;
            long acctRangeId = 0;
            // stockOrgId, prodOrgId and ownerOrgId are never assigned, so the insert writes 0 into
            // FSTOCKORGID_Id, FSTOCKID_Id and FOWNER_Id for every row.
            long stockOrgId = 0;
            long prodOrgId = 0;
            long ownerOrgId = 0;
            long materialBegin = 0;
            long materialEnd = 0;
            // A single space is the default for the text columns when neither filter source
            // supplies values.
            string acctSysCode = " ";
            string sysName = " ";
            string orgCode = " ";
            string acctOrgName = " ";
            string policyName = " ";
            string periodStr = " ";
            // This test matches the one in GetFormWhereSql and GetReportTitles, so all three read
            // the same source. ExecIfObjectIsId skips null or zero entries, which then keep their
            // 0 defaults.
            if (filter != null && filter.FilterParameter.CustomFilter != null
                && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                para = filter.FilterParameter.CustomFilter;
                ExecIfObjectIsId(para["ACCTGSYSTEMID_Id"], k => acctSysId = Convert.ToInt64(k));
                ExecIfObjectIsId(para["ACCTGORGID_Id"], k => acctOrgId = Convert.ToInt64(k));
                ExecIfObjectIsId(para["ACCTPOLICYID_Id"], k => acctPolicyId = Convert.ToInt64(k));
                ExecIfObjectIsId(para["Year"], k => year = Convert.ToInt32(k));
                ExecIfObjectIsId(para["Period"], k => period = Convert.ToInt32(k));
                ExecIfObjectIsId(para["ACCTGRANGEID_Id"], k => acctRangeId = Convert.ToInt64(k));
                ExecIfObjectIsId(para["MATERIALID_Id"], k => materialBegin = Convert.ToInt64(k));
                ExecIfObjectIsId(para["ENDMATERIALID_Id"], k => materialEnd = Convert.ToInt64(k));

                // Number and name come from the referenced DynamicObjects and are copied into
                // every row as header-style columns such as FAcctSysNoRow.
                acctSysCode = (para["ACCTGSYSTEMID"] as DynamicObject)["Number"].ToString();
                sysName = (para["ACCTGSYSTEMID"] as DynamicObject)["Name"].ToString();
                orgCode = (para["ACCTGORGID"] as DynamicObject)["Number"].ToString();
                acctOrgName = (para["ACCTGORGID"] as DynamicObject)["Name"].ToString();
                policyName = (para["ACCTPOLICYID"] as DynamicObject)["Name"].ToString();
                // The localized pattern puts year and period into a label; year Y with period 3
                // gives "Y年第3期".
                periodStr = string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448",
                    SubSystemType.GL), year, period);

            }
            else
            {
                // Fallback when the custom filter has no accounting system: values are read only
                // if the OpenParameter dictionary holds the key FAcctgSysNumber.
                var open = filter.CustomParams["OpenParameter"] as Dictionary<string, object>;
                if (open != null)
                {

                    if (open.Any(o => o.Key.Equals("FAcctgSysNumber")))
                    {


                        // TryGetValue replaces the initial "0" with null when a key is missing.
                        // Convert.ToInt64 and Convert.ToInt32 then turn that null into 0 for the
                        // id, year and period values.
                        object objAcctSysId = "0";
                        var objAcctSysId1 = open.TryGetValue("FAcctgSysId", out objAcctSysId);
                        object objAcctOrgId = "0";
                        var objAcctOrgId1 = open.TryGetValue("FAcctgOrgId", out objAcctOrgId);
                        object objAcctPolicyId = "0";
                        var objAcctPolicyId1 = open.TryGetValue("FAcctPolicyId", out objAcctPolicyId);
                        object year1 = "0";
                        var year3 = open.TryGetValue("FYear", out year1);
                        object period1 = "0";
                        var period4 = open.TryGetValue("FPeriod", out period1);

                        object acctSysCode1 = "";
                        var acctSysCode8 = open.TryGetValue("FAcctgSysNumber", out acctSysCode1);
                        object orgCode1 = "0";
                        var orgCode5 = open.TryGetValue("FAcctgOrgNumber", out orgCode1);
                        object sysName1 = "";
                        var sysName7 = open.TryGetValue("FAcctgSysName", out sysName1);
                        object acctOrgName1 = "0";
                        var acctOrgName6 = open.TryGetValue("FAcctgOrgName", out acctOrgName1);
                        object policyName1 = "0";
                        var policyName9 = open.TryGetValue("FAcctPolicyName", out policyName1);

                        acctSysId = Convert.ToInt64(objAcctSysId);
                        acctOrgId = Convert.ToInt64(objAcctOrgId);
                        acctPolicyId = Convert.ToInt64(objAcctPolicyId);
                        year = Convert.ToInt32(year1);
                        period = Convert.ToInt32(period1);

                        acctSysCode = acctSysCode1.ToString();
                        sysName = sysName1.ToString();
                        orgCode = orgCode1.ToString();
                        acctOrgName = acctOrgName1.ToString();
                        policyName = policyName1.ToString();
                        periodStr = string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448",
                            SubSystemType.GL), year, period);
                    }
                }
            }

            // Column list for the session temp table. FStockOrgId, FStockOrgNo, FStockOrgName,
            // fownerid, FOwnerNo and FOwnerName are not in the insert, so they stay null. FLocName
            // is filled later from FStockLocId.
            string sql = string.Format(@"(FMaterialID int null,FMaterialNo varchar(255) null,FMaterialName nvarchar(255) null, 
                   FStockOrgId int null,FStockOrgNo varchar(255) null, FStockOrgName nvarchar(255) null,FStockID int null
                    ,FStockNo varchar(1024) null, FStockName nvarchar(1024) null,FLocName nvarchar(2000) null, FStockLocId int null, fownerid int null, 
                    FOwnerNo varchar(255) null, FOwnerName nvarchar(255) null,
                   FResult char(1) null, FStatus nvarchar(255) null,FStockState nvarchar(255) null, facctsysid int null,  facctorgid int null, FYear int null, FPeriod int null, FQty decimal(28,10) null, 
                     facctrangeid int null,FacctRangeNo varchar(255) null,FAcctRangeName nvarchar(255) null, facctentryid int null, facctid int null,FErrorLogFormId nvarchar(255) null,FACCTGSYSTEMID_Id int null,
                    FACCTGORGID_Id int null, FYear1 int null, FPeriod1 int null,FACCTGRANGEID_Id int null, FSTOCKORGID_Id int null,
                    FSTOCKID_Id int null, FOWNER_Id int null, FMATERIALID_Id int null, FENDMATERIALID_Id int null,
                     FAcctSysNoRow nvarchar(255) null,  FAcctSysNameRow nvarchar(255) null,  FAcctOrgNoRow nvarchar(255) null,  FAcctOrgNameRow nvarchar(255) null, FPeriodStr nvarchar(255) null, FACCTPOLICYID_Id nvarchar(255) null,FAcctPolicyNameRow nvarchar(255) null, 
                    FBatch varchar(1020) null,FBOMID nvarchar(255) null,FMtoNo nvarchar(255)  null, FAuxPropId int null, FAuxPropName nvarchar(2000) null)");
            // The session temp table is created and dropped inside this SessionScope.
            using (SessionScope scope = new SessionScope())
            {
                // CreateSessionTemplateTable returns the real table name, and every later
                // statement uses that name.
                string summaryTempTableName = DBUtils.CreateSessionTemplateTable(this.Context, "TM_HS_SummaryReport", sql);

                // Placeholders 0–8 are numbers inserted as they are. Placeholders 9–15 sit inside
                // N'...' literals, so each of those strings has its single quotes doubled first,
                // turning a'b into a''b. Placeholder 16 is the temp table. FStockState '1' becomes
                // the fixed label 废品, and any other value becomes an empty string. A zero
                // FAuxPropId is stored as null so the name lookup skips it. FAuxPropName starts as
                // a single space.
                string subSql = string.Format(@"
                insert /*+append*/ into {16} (FMaterialID ,FMaterialNo ,FMaterialName , 
                   FStockID 
                    ,FStockNo , FStockName ,  
                   FResult , FStatus ,FStockState , facctsysid ,  facctorgid , FYear , FPeriod , FQty ,
                     facctrangeid ,FacctRangeNo ,FAcctRangeName , facctentryid , facctid ,FErrorLogFormId ,FACCTGSYSTEMID_Id ,
                    FACCTGORGID_Id , FYear1 , FPeriod1 ,FACCTGRANGEID_Id , FSTOCKORGID_Id ,
                    FSTOCKID_Id , FOWNER_Id , FMATERIALID_Id , FENDMATERIALID_Id ,
                     FAcctSysNoRow ,  FAcctSysNameRow ,  FAcctOrgNoRow ,  FAcctOrgNameRow , FPeriodStr , FACCTPOLICYID_Id ,FAcctPolicyNameRow , 
                    FBatch ,FBOMID ,FMtoNo , FAuxPropId , FAuxPropName,FStockLocId )
                   SELECT FMaterialId as FMaterialID,FMaterialNo,FMaterialName, 
                   FStockID
                    ,FStockNo, FStockName,
                   FResult, enumL.FCaption as FStatus,case when FStockState='1' then N'废品' else N'' end as FStockState, facctsysid,  facctorgid, FYear, FPeriod, FQty, 
                     facctrangeid,FacctRangeNo,FAcctRangeName, facctentryid, facctid,N'HS_HSErrorLog' as FErrorLogFormId,FACCTGSYSTEMID_Id,
                    {0} as FACCTGORGID_Id, {1} as FYear1, {2} as FPeriod1,{3} as FACCTGRANGEID_Id, {4} as FSTOCKORGID_Id,
                    {5} as FSTOCKID_Id, {6} as FOWNER_Id, {7} as FMATERIALID_Id, {8} as FENDMATERIALID_Id,
                     N'{9}' as FAcctSysNoRow,  N'{10}' as FAcctSysNameRow,  N'{11}' as FAcctOrgNoRow,  N'{12}' as FAcctOrgNameRow, N'{13}' as FPeriodStr,
                N'{14}' as FACCTPOLICYID_Id,N'{15}' as FAcctPolicyNameRow, FBatch,FBOMID,FMtoNo,
                case FAuxPropId when 0 then null else FAuxPropId end as FAuxPropId, N' ' as FAuxPropName ,FStockLocId
                   ", acctOrgId, year, period, acctRangeId, stockOrgId, prodOrgId, ownerOrgId,
                   materialBegin, materialEnd, acctSysCode.Replace("'", "''"), sysName.Replace("'", "''"), orgCode.Replace("'", "''"),
                   acctOrgName.Replace("'", "''"), periodStr.Replace("'", "''"), acctPolicyId, policyName.Replace("'", "''"), summaryTempTableName);

                StringBuilder subselectSql = new StringBuilder(subSql);

                // The inner select returns one row per process entry and dimension combination.
                // The FROM, the joins and the WHERE text come from GetFormWhereSql.
                subselectSql.AppendLine(" from ( SELECT distinct dim.FMASTERID as FMaterialId,material.FNumber as FMaterialNo,materialL.FName as FMaterialName, ");
                subselectSql.AppendLine(@"                     dim.FStockID");
                subselectSql.AppendLine(@"                     ,Stock.FNumber as FStockNo, StockL.FName as FStockName, ");
                // seq is left-joined, so FQty adds up every sequence row of the entry. Three rows
                // of 2, 3 and 5 give 10, and an entry with no sequence rows gets null.
                subselectSql.AppendLine("                     process.FAcctgState as FResult, calDim.FAcctSystemId as facctsysid, calDim.FFINORGID as facctorgid, OutAcct.FYear, OutAcct.FPeriod, sum(seq.FQty) as FQty, ");
                subselectSql.AppendLine("                     dim.FMASTERID, dim.FAcctgRangeId as facctrangeid,dim.FStockState,acctgRange.FNUMBER as FacctRangeNo,acctgRangeL.FName as FAcctRangeName, process.FEntryID as facctentryid, OutAcct.FID as facctid,calDim.FAcctSystemId as FACCTGSYSTEMID_Id");
                subselectSql.AppendLine(@"                    ,dim.FLotNumber as FBatch,bom.FNumber as FBOMID,dim.FMtoNo,dim.FAuxPropId,dim.FStockLocId");
                subselectSql.AppendLine(GetFormWhereSql(filter));
                // The GROUP BY must list every non-aggregated column of the select above. A column
                // added there without being added here makes the statement fail.
                subselectSql.AppendLine(@"  GROUP BY material.FNumber,materialL.FName,");
                subselectSql.AppendLine(@"    dim.FStockID,Stock.FNumber ,StockL.FName , ");
                subselectSql.AppendLine(@"    process.FAcctgState, calDim.FAcctSystemId, calDim.FFINORGID, OutAcct.FYear, OutAcct.FPeriod, ");
                subselectSql.AppendLine(@"    dim.FMASTERID, dim.FAcctgRangeId,dim.FStockState ,acctgRange.FNUMBER ,acctgRangeL.FName , process.FEntryID, OutAcct.FID,calDim.FAcctSystemId,dim.FLotNumber,bom.fnumber,dim.fmtono,dim.fauxpropid,dim.FStockLocId) as Sub ");

                // Both enum joins are left joins, so a row whose FResult has no matching item or
                // no caption in the user's locale is still inserted, with FStatus null.
                subselectSql.AppendFormat(@" left join  {0} enum on enum.FValue = fresult", "T_META_FORMENUMITEM");
                subselectSql.AppendFormat(@" and enum.fid = '{0}'", defHSProcessStatusEnumID);
                subselectSql.AppendFormat(@" left join {0} enumL on enum.FENUMID = enumL.FENUMID and FLOCALEID = {1}", "T_META_FORMENUMITEM_L",
                    Context.UserLocale.LCID);

                

                DBUtils.Execute(this.Context, subselectSql.ToString());


                // Refreshes table statistics on the filled temp table before the name-lookup
                // updates run against it.
                CommonFunction.GetAnalyzeTableStat(this.Context, summaryTempTableName);


                // Fills FAuxPropName from FAuxPropId inside the temp table. Rows whose id is null
                // get no name.
                FlexParameters fparams = new FlexParameters("", 1);
                CommonFunction.GetAuxPropShowValueUseCache(Context, fparams, summaryTempTableName, "FAuxPropId", "FAuxPropName");

                // Fills FLocName from FStockLocId.
                FlexParameters fparams1 = new FlexParameters("", 2);
                CommonFunction.GetFlexShowName(Context, fparams1, summaryTempTableName, "FStockLocId", "FLocName");




                // Copies every column into the framework's table, plus a column built from the
                // base KSQL_SEQ template. The template and the final ORDER BY get the same checked
                // sort string, so both follow one ordering.
                string finalsql = string.Format(@" select FMaterialID ,FMaterialNo ,FMaterialName , 
                   FStockOrgId ,FStockOrgNo , FStockOrgName ,FStockID 
                    ,FStockNo , FStockName ,  fownerid , 
                    FOwnerNo , FOwnerName ,
                   FResult , FStatus ,FStockState , facctsysid ,  facctorgid , FYear , FPeriod , FQty ,
                     facctrangeid ,FacctRangeNo ,FAcctRangeName , facctentryid , facctid ,FErrorLogFormId ,FACCTGSYSTEMID_Id ,
                    FACCTGORGID_Id , FYear1 , FPeriod1 ,FACCTGRANGEID_Id , FSTOCKORGID_Id ,
                    FSTOCKID_Id , FOWNER_Id , FMATERIALID_Id , FENDMATERIALID_Id ,
                     FAcctSysNoRow ,  FAcctSysNameRow ,  FAcctOrgNoRow ,  FAcctOrgNameRow , FPeriodStr , FACCTPOLICYID_Id ,FAcctPolicyNameRow , 
                    FBatch ,FBOMID ,FMtoNo , FAuxPropId , FAuxPropName , FLocName,{0} into {1} from {2} order by {3}", string.Format(KSQL_SEQ, BuilderTempTableOrderBySQL(filter))
                     , tableName, summaryTempTableName, BuilderTempTableOrderBySQL(filter));


                DBUtils.Execute(this.Context, finalsql);


    
                // The temp table is dropped only after the select into has copied its rows.
                DBUtils.DropSessionTemplateTable(this.Context, summaryTempTableName);

            }




        }

        /// <summary>
        /// Uses the user's sort string only if it is a plain list of columns. A blank string or any
        /// other text gives " FMaterialId asc ".
        /// </summary>
        protected override string BuilderTempTableOrderBySQL(IRptParams filter)
        {
            string orderString = filter.FilterParameter.SortString;
            if (string.IsNullOrWhiteSpace(orderString) || !IsOrderByList(orderString))
            {
                orderString = " FMaterialId asc ";
            }
            return orderString;
        }

        /// <summary>
        /// Returns true only if every comma-separated item is an identifier, optionally qualified
        /// once (alias.column), with optional asc or desc. "FMaterialNo desc, FYear" passes.
        /// "FQty+1", "a.b.c", and "FYear," with its empty last item all fail.
        /// </summary>
        private static bool IsOrderByList(string orderString)
        {
            foreach (string item in orderString.Split(','))
            {
                if (!Regex.IsMatch(item, @"^\s*[A-Za-z_][A-Za-z0-9_]*(\.[A-Za-z_][A-Za-z0-9_]*)?(\s+(asc|desc))?\s*$", RegexOptions.IgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null when neither filter source applies, so no titles are shown. The
        /// OpenParameter branch runs only if the custom-filter branch built nothing.
        /// </summary>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            StringBuilder sqlFiter = new StringBuilder();
            ReportTitles result = null;
            if (filter != null && filter.FilterParameter.CustomFilter != null
                && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                DynamicObject para = filter.FilterParameter.CustomFilter;
                // Only year and period from these values reach a title; the names come from the
                // referenced DynamicObjects.
                long acctSysId = Convert.ToInt64(para["ACCTGSYSTEMID_Id"]);
                long acctOrgId = Convert.ToInt64(para["ACCTGORGID_Id"]);
                long acctPolicyId = Convert.ToInt64(para["ACCTPOLICYID_Id"]);
                int year = Convert.ToInt32(para["Year"]);
                int period = Convert.ToInt32(para["Period"]);


                result = new ReportTitles();
                result.AddTitle("FAcctSysId", (para["ACCTGSYSTEMID"] as DynamicObject)["Name"].ToString());
                result.AddTitle("FAcctOrgId", (para["ACCTGORGID"] as DynamicObject)["Name"].ToString());
                result.AddTitle("FAcctPolicyId", (para["ACCTPOLICYID"] as DynamicObject)["Name"].ToString());
                result.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448",
                    SubSystemType.GL), year, period));
                // FSumQty is a count of distinct stock-dimension entries from GetSumQty, not a sum
                // of quantities.
                result.AddTitle("FSumQty", GetSumQty(filter));

            }
            if (result == null)
            {
                var open = filter.CustomParams["OpenParameter"] as Dictionary<string, object>;
                if (open != null)
                {
                    if (open.Any(o => o.Key.Equals("FAcctgSysNumber")))
                    {

                        object acctSysCode1 = "";
                        var acctSysCode8 = open.TryGetValue("FAcctgSysNumber", out acctSysCode1);
                        object orgCode1 = "0";
                        var orgCode5 = open.TryGetValue("FAcctgOrgNumber", out orgCode1);
                        object sysName1 = "";
                        var sysName7 = open.TryGetValue("FAcctgSysName", out sysName1);
                        object acctOrgName1 = "0";
                        var acctOrgName6 = open.TryGetValue("FAcctgOrgName", out acctOrgName1);

                        object policyName1 = "0";
                        var policyName9 = open.TryGetValue("FAcctPolicyName", out policyName1);
                        object year1 = "0";
                        var year3 = open.TryGetValue("FYear", out year1);
                        object period1 = "0";
                        var period4 = open.TryGetValue("FPeriod", out period1);

                        result = new ReportTitles();
                        result.AddTitle("FAcctSysId", sysName1.ToString());
                        result.AddTitle("FAcctOrgId", acctOrgName1.ToString());
                        result.AddTitle("FAcctPolicyId", policyName1.ToString());
                        // year1 and period1 are passed as the raw objects read from the
                        // dictionary.
                        result.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期", "003041000000448",
                            SubSystemType.GL), year1, period1));
                        result.AddTitle("FSumQty", GetSumQty(filter));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the text from FROM through WHERE, so callers prepend their own select list. The
        /// filter source is chosen as in BuilderReportSqlAndTempTable, and it also picks between
        /// the current and _H process tables.
        /// </summary>
        private string GetFormWhereSql(IRptParams filter)
        {

            int year = 0;
            int period = 0;

            long acctSysId = 0;
            long acctOrgId = 0;
            long acctPolicyId = 0;

            StringBuilder sqlFiter = new StringBuilder();
            if (filter != null && filter.FilterParameter.CustomFilter != null
                    && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                DynamicObject para = filter.FilterParameter.CustomFilter;
                acctSysId = Convert.ToInt64(para["ACCTGSYSTEMID_Id"]);
                acctOrgId = Convert.ToInt64(para["ACCTGORGID_Id"]);
                acctPolicyId = Convert.ToInt64(para["ACCTPOLICYID_Id"]);
                year = Convert.ToInt32(para["Year"]);
                period = Convert.ToInt32(para["Period"]);
                // These five values are always part of the condition once this branch runs, even
                // when some of them are 0.
                sqlFiter.AppendFormat(" where OutAcct.FPeriod = {0} and OutAcct.FYear = {1} and calDim.FAcctSystemId = {2} and calDim.FFINORGID = {3} and calDim.FACCTPOLICYID={4} ",
                    period, year, acctSysId, acctOrgId, acctPolicyId);
                // The accounting range, start material and end material filters are added only
                // when their ids are non-zero.
                ExecIfObjectIsId(para["ACCTGRANGEID_Id"], k => sqlFiter.AppendFormat(" and dim.FACCTGRANGEID={0} ", k));

                // Material bounds compare material numbers as strings, not ids. The comparison is
                // by character, so "A10" sorts before "A9", and a range from "A9" to "A10" matches
                // nothing.
                ExecIfObjectIsId(para["MATERIALID_Id"], k => sqlFiter.AppendFormat(" and  material.FNumber>='{0}' ", (((para["MATERIALID"] as DynamicObject))["Number"]).ToString().Replace("'", "''")));
                ExecIfObjectIsId(para["ENDMATERIALID_Id"], k => sqlFiter.AppendFormat(" and  material.FNumber<='{0}' ", (((para["ENDMATERIALID"] as DynamicObject))["Number"]).ToString().Replace("'", "''")));
                // With OnlyWrong set, only process rows whose FAcctgState is non-null and not 'E'
                // are kept.
                if (para["OnlyWrong"] != null && Convert.ToBoolean(para["OnlyWrong"]))
                {
                    sqlFiter.AppendLine("and ( process.FAcctgState is not null and  process.FAcctgState <> 'E')");
                }



            }
            // The OpenParameter fallback runs only when the custom-filter branch wrote no
            // condition.
            if (string.IsNullOrWhiteSpace(sqlFiter.ToString()))
            {
                var open = filter.CustomParams["OpenParameter"] as Dictionary<string, object>;
                if (open != null)
                {
                    if (open.Any(o => o.Key.Equals("FAcctgSysNumber")))
                    {
                        object objAcctSysId = "0";
                        var objAcctSysId1 = open.TryGetValue("FAcctgSysId", out objAcctSysId);
                        object objAcctOrgId = "0";
                        var objAcctOrgId1 = open.TryGetValue("FAcctgOrgId", out objAcctOrgId);
                        object objAcctPolicyId = "0";
                        var objAcctPolicyId1 = open.TryGetValue("FAcctPolicyId", out objAcctPolicyId);
                        object year1 = "0";
                        var year3 = open.TryGetValue("FYear", out year1);
                        object period1 = "0";
                        var period4 = open.TryGetValue("FPeriod", out period1);

                        acctSysId = Convert.ToInt64(objAcctSysId);
                        acctOrgId = Convert.ToInt64(objAcctOrgId);
                        acctPolicyId = Convert.ToInt64(objAcctPolicyId);
                        year = Convert.ToInt32(year1);
                        period = Convert.ToInt32(period1);
                        sqlFiter.AppendFormat(" where OutAcct.FPeriod = {0} and OutAcct.FYear = {1} and calDim.FAcctSystemId = {2} and calDim.FFINORGID = {3} and calDim.FACCTPOLICYID={4} ",
                            period, year, acctSysId, acctOrgId, acctPolicyId);

                    }
                }
            }



            #region 自动检查判断
            object o1 = null;
            // Looks up the HS current year and period for the chosen system, organisation and
            // policy. If none is returned, the current tables are used.
            o1 = CommonFunction.GetSystemCurYearPeriod(this.Context, acctSysId, acctOrgId, acctPolicyId, "HS");
            bool hscostinfoFiter = false;
            if (o1 == null)
            {
                hscostinfoFiter = false;
            }
            else
            {
                int co1 = Convert.ToInt32((o1 as Dictionary<string, object>)["CurYear"]);
                int cp1 = Convert.ToInt32((o1 as Dictionary<string, object>)["CurPeriod"]);
                // The requested period reads the current tables only when it equals the system's
                // current year and period. Any other period, earlier or later, reads the _H
                // tables.
                if (year == co1 && period == cp1)
                {
                    hscostinfoFiter = false;
                }
                else
                {
                    hscostinfoFiter = true;
                }
            }
            #endregion
            StringBuilder subselectSql = new StringBuilder();
            // GetSplitTable resolves the name of the current or _H process table. The inner join
            // keeps only outbound records that have a process entry.
            subselectSql.AppendFormat("  FROM {1} OutAcct INNER JOIN {0} process ", GetSplitTable(hscostinfoFiter ? "T_HS_AcctgProcess_H" : "T_HS_AcctgProcess"),
                  "T_HS_OUTACCTG");
            // Sequence rows are left-joined, so a process entry with no sequence rows still
            // appears.
            subselectSql.AppendFormat("  ON process.FID = OutAcct.FID LEFT JOIN {0} seq ", GetSplitTable( hscostinfoFiter? "T_HS_OutInStockSeq_H": "T_HS_OutInStockSeq"));
            subselectSql.AppendLine("   ON seq.FProcessEntryId = process.FEntryId ");
            subselectSql.AppendFormat(" inner join {0} calDim on calDim.FDIMENSIONID = OutAcct.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            subselectSql.AppendFormat(" inner join {0} dim on process.FDIMEENTRYID = dim.FEntryId ", "T_HS_StockDimension");
            subselectSql.AppendFormat(" inner join {0} acctgRange on acctgRange.FACCTGRANGEID = dim.FAcctgRangeId", "T_HS_ACCTGRANGE");
            // INNER JOIN keeps only accounting ranges that have at least one entry row. The entry
            // ids are made distinct first, so a range with several entries yields one row.
            subselectSql.AppendFormat(" inner join (select distinct FAcctgrangeID from {0}) rangeEntry on acctgRange.FAcctgrangeID = rangeEntry.FAcctgrangeID ", "T_HS_ACCTGRANGEENTRY");
            subselectSql.AppendFormat(" left join {0} acctgRangeL on acctgRangeL.FACCTGRANGEID = acctgRange.FACCTGRANGEID and acctgRangeL.FLOCALEID = {1} ", "T_HS_ACCTGRANGE_L", Context.UserLocale.LCID);
            // Inner join: a dimension whose material has no t_bd_Material row is dropped. The
            // localized name, warehouse, warehouse name and BOM joins are left joins and may give
            // nulls.
            subselectSql.AppendFormat(" inner join {0} material on material.FMaterialID = dim.FMasterID  ", "t_bd_Material");
            subselectSql.AppendFormat(" left join {0} materialL on  materialL.FMaterialID =Material.FMATERIALID  and MaterialL.FLOCALEID = {1} ", "t_bd_Material_l", Context.UserLocale.LCID);
            subselectSql.AppendFormat(" left join {0} stock on stock.FStockId = dim.FStockID", "t_BD_Stock");
            subselectSql.AppendFormat(" left join {0} stockL on stockL.FStockId = stock.FStockId  and stockL.FLOCALEID = {1} ", "t_BD_Stock_L", Context.UserLocale.LCID);
            subselectSql.AppendFormat(" left join {0} bom on bom.FID = dim.FBOMID \n", "t_eng_bom");

            // When no filter source supplied a condition, "where 1=2" makes the query return no
            // rows at all.
            if (string.IsNullOrWhiteSpace(sqlFiter.ToString()))
            {
                subselectSql.AppendLine(" where 1=2 ");
            }
            else
            {
                subselectSql.AppendLine(sqlFiter.ToString());
            }


            return subselectSql.ToString();
        }

        /// <summary>
        /// Counts distinct dim.FEntryID over the same joins and filter as the report and returns
        /// the count as text. Through "where 1=2" it gives "0" when there is no filter.
        /// </summary>
        private string GetSumQty(IRptParams filter)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendLine("select count(FEntryID) from (select distinct dim.FEntryID ");
            sql.AppendLine(this.GetFormWhereSql(filter) + ") as t0");
            return DBUtils.ExecuteScalar<decimal>(this.Context, sql.ToString(), 0).ToString();
        }

        /// <summary>
        /// Runs the action with the value only when it is non-null and converts to a non-zero long.
        /// Null, 0 and "0" are skipped.
        /// </summary>
        private void ExecIfObjectIsId(object obj, Action<object> action)
        {
            if (obj != null && Convert.ToInt64(obj) != 0)
            {
                action.Invoke(obj);
            }
        }
        private void ExecIfObjectIsId(object obj, Action action)
        {
            if (obj != null && Convert.ToInt64(obj) != 0)
            {
                action.Invoke();
            }
        }
    }
}
