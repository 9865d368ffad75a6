/*
 * Builds an inventory movement summary report for a cost accounting setup, driven by the
 * accounting system, organization, policy and year/period window chosen in the report filter.
 * GetSummaryData creates a temporary table keyed by dimension entry, year and period. It seeds
 * that table from opening balances, approved stock sequence records and adjustment bills, then
 * runs one batch of MERGE and UPDATE statements in order: opening values, per-bill-type movements,
 * subtotals, closing balances and a delete of all-zero rows. QueryTempTableData joins master data
 * onto the filled rows and select-intos the report table before the temporary table is dropped.
 * InitPara stores the shared per-run state in instance fields, so it must run before any SQL
 * builder; GetTable remembers its first table choice for the rest of the run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.CommonFilter;
using SummaryField = Kingdee.BOS.Core.Report.SummaryField;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.FIN.App.Core;
using IxbeNo.FIN.App.Core.SplitTable;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.Core.Parameters;
namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// The overrides below are the entry points for this report. Every SQL builder further down
    /// reads the per-run state that InitPara leaves in the instance fields, so those fields always
    /// reflect the last filter this instance processed.
    /// </summary>
    [Description("存货异动汇总表服务插件")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("BoscSec", "BOS002_3:The public API should be implemented separately", Justification = "<Pending>")]
    public class StockChangeSummaryService : AbstratCostReport
    {
        /// <summary>
        /// Set from the filter's IsDisplayPeriod flag in InitPara. When true, seed rows carry the
        /// real year and period of each source row and the merges match on them. When false, every
        /// row is stamped with the start year and period, so the whole window folds into one row
        /// per dimension. The field stays false until InitPara runs, and that is the value
        /// GetReportHeaders sees if it is called earlier.
        /// </summary>
        private bool isDisplayPeriod = false; //是否需要按期间显示

        /// <summary>
        /// Read from CHXNOSTOCKADJ. When it is true, GetNoStatistical removes lot adjustment, stock
        /// conversion and status conversion bills from every sequence-table query that uses it.
        /// </summary>
        bool chxNoStockAdj;// 不含库存调整

        /// <summary>
        /// Read from CHXNOCOSTALLOT. When it is true, GetNoStatistical adds its settlement and
        /// out-in type conditions, and GetTransOutNotInBalance may add in-transit opening balances.
        /// </summary>
        private bool chxNoCostAllot;//不含成本调整

        /// <summary>
        /// 存货异动汇总表页面上的参数
        /// </summary>
        private HSDim hsDim = new HSDim();

        /// <summary>
        /// 维度类型  "0","核算维度","1","仓库货位物料";
        /// </summary>
        private int dispalyDimType = 0;

        /// <summary>
        /// 分组过滤的字段
        /// </summary>
        private string groupField;

        /// <summary>
        /// The user's locale id, set in InitPara. Every _L join in selectCommonField uses it so
        /// that names come back in the user's language; it is 0 until InitPara runs.
        /// </summary>
        private int lCID;

        /// <summary>
        /// 当前需要处理哪个表  -1没有初始化、0业务表、1历史表、2视图
        /// </summary>
        private int currTable;
        /// <summary>
        /// Calls the base first, then registers display-instead pairs and the rounding rules for
        /// the result columns. Quantity columns are paired with FQtyDigits, amount columns with
        /// FDIGITS and the two price columns with FPRICEDIGITS. selectCommonField emits those three
        /// digit columns on every row, so renaming them there would break the rounding set up here.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            // QueryTempTableData aliases the material id as FMATERIALNUMBER and the material
            // number as FMATERIALID, so this pair ties the id column to the visible number column.
            // FSTOCKID is paired with its name column in the same way.
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FMATERIALNUMBER", "FMATERIALID");
            this.ReportProperty.DspInsteadColumnsInfo.DefaultDspInsteadColumns.Add("FSTOCKID", "FSTOCKNAME");
            List<DecimalControlField> decimalControlFieldList = new List<DecimalControlField>();
            // From here on, each movement column gets its rounding source by pattern: quantity by
            // FQtyDigits, price by FPRICEDIGITS, amount by FDIGITS.
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FINITQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FINITPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FINITAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPURQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPURAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSTDPURRECQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSTDPURRECAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPPETRANSQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPPETRANSAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSTDPURMRBQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSTDPURMRBAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSTDSUBPURQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSTDSUBPURAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSTDPUBMRBQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSTDPUBMRBAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPROPLYQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPROPLYAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPROPICKQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPROPICKAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPROFEEDQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPROFEEDAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPRORETURNQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPRORETURNAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSUBPLYQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSUBPLYAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSUBPICKQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSUBPICKAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSUBSIQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSUBSIAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSUBRETURNQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSUBRETURNAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FCMPLINSTOCKQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FCMPLINSTOCKAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPROINSTOCKQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPROINSTOCKAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPRORETSTOCKQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FPRORETSTOCKAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALOUTSTOCKQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALOUTSTOCKAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALRETSTOCKQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSALRETSTOCKAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FOTHINSTOCKQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FOTHINSTOCKAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FOTHOUTSTOCKQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FOTHOUTSTOCKAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FTRANSFERQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FTRANSFERAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FTRANSINSTOCKQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FTRANSINSTOCKAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FTRANSOUTSTOCKQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FTRANSOUTSTOCKAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FINVQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FINVAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSURPLUSQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSURPLUSAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FLOSSQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FLOSSAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FASSEMOUTQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FASSEMOUTAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FASSEMINQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FASSEMINAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSSCOUTQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSSCOUTAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSSCINQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSSCINAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSKCOUTQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSKCOUTAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSKCINQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FSKCINAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FLOTADJINQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FLOTADJINAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FLOTADJOUTQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FLOTADJOUTAMOUNT", DecimalControlFieldName = "FDIGITS" });
            // The three adjustment columns hold amounts only, so they have no quantity partner.
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FADJUSTMENTAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FINSTOCKCOSTADJAMOUNT", DecimalControlFieldName = "FDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FOUTSTOCKCOSTADJAMOUNT", DecimalControlFieldName = "FDIGITS" });

            // The closing columns use the same quantity/price/amount triple as the opening ones.
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FENDQTY", DecimalControlFieldName = "FQtyDigits" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FENDPRICE", DecimalControlFieldName = "FPRICEDIGITS" });
            decimalControlFieldList.Add(new DecimalControlField { ByDecimalControlFieldName = "FENDAMOUNT", DecimalControlFieldName = "FDIGITS" });
            // Assigning the whole list replaces whatever list the property held before, including
            // anything the base Initialize placed there.
            this.ReportProperty.DecimalControlFieldList = decimalControlFieldList;
        }


        /// <summary>
        /// Lists the tables the base class's split-table support must handle. The flags (null for
        /// the sequence table, false for the balance table) are the same values GetTable's callers
        /// pass as isEnd for those tables.
        /// </summary>
        protected override List<Tuple<string, bool?>> AddNeedSplitTable()
        {
            return new List<Tuple<string, bool?>>
            {
                new Tuple<string, bool?>("T_HS_OutInStockSeq", null),
                new Tuple<string, bool?>("T_HS_InivBalance", false)
            };
        }

        public override ReportHeader GetReportHeaders(IRptParams filter)
        {
            // isDisplayPeriod is only updated by InitPara. If the flag is false at this point, the
            // FYEARPERIOD column is removed, matched case-insensitively. This agrees with
            // QueryTempTableData, which selects FYearPeriod only in period mode.
            if (filter.FilterParameter.ColumnInfo != null && !this.isDisplayPeriod)
            {
                //删除期间列
                ColumnField deleteColumn = filter.FilterParameter.ColumnInfo.Where(o => o.Key.Equals("FYEARPERIOD", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (deleteColumn != null)
                {
                    filter.FilterParameter.ColumnInfo.Remove(deleteColumn);
                }
            }
            return base.GetReportHeaders(filter);
        }

        /// <summary>
        /// 获取报表动态表头
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Builds the title strip from the same custom filter. A filter with no custom filter,
            // or with an accounting system id of 0, is rejected with a business exception instead
            // of producing empty titles.
            ReportTitles reportTitles = new ReportTitles();
            if (filter.FilterParameter != null
                && filter.FilterParameter.CustomFilter != null
                && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                DynamicObject customFilter = filter.FilterParameter.CustomFilter;
                DynamicObject acctgsystem = customFilter["ACCTGSYSTEMID"] as DynamicObject;
                DynamicObject acctgorg = customFilter["ACCTGORGID"] as DynamicObject;
                DynamicObject acctpolicy = customFilter["ACCTPOLICYID"] as DynamicObject;
                // Year and period are read as strings only for the period title. For year 10
                // period 1 to year 10 period 12, the four strings fill the localized range
                // template in that order.
                string stratYear = customFilter["Year"].ToString();
                string stratPeriod = customFilter["Period"].ToString();
                string endYear = customFilter["EndYear"].ToString();
                string endPeriod = customFilter["EndPeriod"].ToString();
                // All three lookups must be present for any title to be added. If one of them is
                // null, the method returns an empty title set without error.
                if (acctgsystem != null && acctgorg != null && acctpolicy != null)
                {
                    long acctgsystemid = Convert.ToInt64(acctgsystem["Id"]);
                    long acctgorgid = Convert.ToInt64(acctgorg["Id"]);
                    long acctpolicyid = Convert.ToInt64(acctpolicy["Id"]);
                    reportTitles.AddTitle("FACCTGSYSTEMNAME", acctgsystem["Name"].ToString());
                    reportTitles.AddTitle("FACCTGORGNAME", acctgorg["Name"].ToString());
                    reportTitles.AddTitle("FACCTPOLICYNAME", acctpolicy["Name"].ToString());
                    reportTitles.AddTitle("FPeriod", string.Format(ResManager.LoadKDString("{0}年第{1}期-{2}年第{3}期", "003203000001321", SubSystemType.FIN), stratYear, stratPeriod, endYear, endPeriod));

                    //币别
                    if (customFilter["FCURRENCYID"] != null)
                    {
                        reportTitles.AddTitle("FCURRENCYID", (customFilter["FCURRENCYID"] as DynamicObject)["Name"].ToString());
                    }
                    else
                    {
                        long currId = CommonFunction.GetCurrencyIDByAcctPolicy(this.Context, acctpolicyid);
                        var sqlStr = string.Format("select FName from {2} curl where curl.FLOCALEID = {1} and FCURRENCYID = {0}",
                                                   currId, this.Context.UserLocale.LCID, "T_BD_CURRENCY_L");
                        reportTitles.AddTitle("FCURRENCYID", DBUtils.ExecuteScalar<string>(this.Context, sqlStr, "", null));
                    }
                }
            }
            else
            {
                // Reached when the filter has no custom filter or its ACCTGSYSTEMID_Id is 0;
                // GetSummaryData uses the same test to decide whether to fill anything.
                throw new KDBusinessException("HSRePort", ResManager.LoadKDString("报表缺少必要参数，请先在过滤界面中设置参数", "003206000033569", SubSystemType.FIN));
            }
            return reportTitles;
        }

        /// <summary>
        /// The base call runs first. GetSummaryData then fills tableName with the finished report
        /// rows.
        /// </summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            base.BuilderReportSqlAndTempTable(filter, tableName);
            GetSummaryData(filter, tableName);
        }

        /// <summary>
        /// Appends two computed columns to the base summary SQL so that group and total rows show
        /// weighted prices rather than sums of prices. For a group with FINITAMOUNT 3000 and
        /// FINITQTY 120, the opening price is Round(3000/120,10) = 25. A group whose quantity sums
        /// to 0 gets 0 instead of a division error.
        /// </summary>
        protected override string GetSummaryColumsSQL(List<SummaryField> summaryFields)
        {
            var sb = new StringBuilder();
            //结存价格

            sb.AppendFormat(" ,case Sum(FINITQTY) when 0 then 0 else Round(sum(FINITAMOUNT)/sum(FINITQTY),10) end as FINITPRICE ");

            //期末结存价格
            sb.AppendFormat(" ,case Sum(FENDQTY) when 0 then 0 else Round(sum(FENDAMOUNT)/sum(FENDQTY),10) end as FENDPRICE ");

            return base.GetSummaryColumsSQL(summaryFields) + sb.ToString();
        }
        /// <summary>
        /// 合计列
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override List<SummaryField> GetSummaryColumnInfo(IRptParams filter)
        {
            // Every quantity and amount column is summed. Only the two price columns are CAL, and
            // their values come from the expressions in GetSummaryColumsSQL. Each key must match a
            // column name in the result table built by selectCommonField.
            var summaryCols = new List<SummaryField>
                {
                    new SummaryField("FINITQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FINITAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FINITPRICE",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.CAL),

                    new SummaryField("FPURQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPURAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSTDPURRECQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSTDPURRECAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPPETRANSQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPPETRANSAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSTDPURMRBQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSTDPURMRBAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSTDSUBPURQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSTDSUBPURAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSTDPUBMRBQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSTDPUBMRBAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPROPLYQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPROPLYAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPROPICKQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPROPICKAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPROFEEDQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPROFEEDAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPRORETURNQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPRORETURNAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSUBPLYQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSUBPLYAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSUBPICKQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSUBPICKAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSUBSIQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSUBSIAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSUBRETURNQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSUBRETURNAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FCMPLINSTOCKQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FCMPLINSTOCKAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPROINSTOCKQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPROINSTOCKAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPRORETSTOCKQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FPRORETSTOCKAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSALQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSALAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSALOUTSTOCKQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSALOUTSTOCKAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSALRETSTOCKQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSALRETSTOCKAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FOTHINSTOCKQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FOTHINSTOCKAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FOTHOUTSTOCKQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FOTHOUTSTOCKAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FTRANSFERQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FTRANSFERAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FTRANSINSTOCKQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FTRANSINSTOCKAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FTRANSOUTSTOCKQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FTRANSOUTSTOCKAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FINVQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FINVAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSURPLUSQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSURPLUSAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FLOSSQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FLOSSAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FASSEMOUTQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FASSEMOUTAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FASSEMINQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FASSEMINAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSSCOUTQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSSCOUTAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSSCINQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSSCINAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSKCOUTQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSKCOUTAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSKCINQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSKCINAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FLOTADJINQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FLOTADJINAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FLOTADJOUTQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FLOTADJOUTAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FADJUSTMENTAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FINSTOCKCOSTADJAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FOUTSTOCKCOSTADJAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSUBCHOUTQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FSUBCHOUTAMT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FENDQTY",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM),
                    new SummaryField("FENDPRICE",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.CAL),
                    new SummaryField("FENDAMOUNT",Kingdee.BOS.Core.Enums.BOSEnums.Enu_SummaryType.SUM)
            };

            return summaryCols;
        }

        /// <summary>
        /// Virtual, so a subclass can change the cleanup. A null or empty name is ignored;
        /// otherwise the name is handed to the platform's temporary table service as a one-element
        /// set.
        /// </summary>
        public virtual void dropTempTable(string tempTable)
        {
            if (!string.IsNullOrEmpty(tempTable))
            {
                ITemporaryTableService service = ServiceHelper.GetService<ITemporaryTableService>();
                service.DropTable(this.Context, new HashSet<string>() { tempTable });
            }
        }


        #region 核心方法
        /// <summary>
        /// Drives the fill for one report run. A temporary table name is taken from the DB service
        /// and the table is created. If the filter carries an accounting system, InitPara loads the
        /// parameters, and the index and seed rows are written immediately. The remaining steps are
        /// collected as SQL and run as one batch in the listed order, because later updates read
        /// columns that earlier ones write.
        /// </summary>
        private void GetSummaryData(IRptParams filter, string tableName)
        {
            string tempTableName = AppServiceContext.DBService.CreateTemporaryTableName(Context);
            //建临时表

            DBUtils.Execute(Context, CreateTempTable(tempTableName));

            StringBuilder sbSql;
            sbSql = new StringBuilder();
            // Statements are added in dependency order: opening quantity, then opening amount and
            // price (which divides by that quantity), optional in-transit opening, detail movement
            // merges, subtotal updates, adjustment and closing balances, and finally the zero-row
            // delete.
            var batchSql = new List<SqlObject>();

            if (filter.FilterParameter != null
            && filter.FilterParameter.CustomFilter != null
            && Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {

                DynamicObject filterDyo = filter.FilterParameter.CustomFilter;

                //一、设置范围参数
                InitPara(filter);

                //create index
                CreateIndex(tempTableName);

                //物料基本信息
                CreateMaterialInfo(tempTableName, filter);

                // The opening price merge must come after this one, because it divides the fetched
                // amount by the T.FINITQTY written here.
                batchSql.Add(new SqlObject(UpdateInitQty(tempTableName), new List<SqlParam>()));
                batchSql.Add(new SqlObject(UpdateInitPriceAmount(tempTableName), new List<SqlParam>()));
                // Returns null unless the in-transit option is set and started for the dimension.
                // ListUtils.IsEmpty is used so that both null and an empty list are skipped.
                var transOutNotInBalanceSqlObjs = GetTransOutNotInBalance(tempTableName);
                if (!ListUtils.IsEmpty(transOutNotInBalanceSqlObjs))
                {
                    batchSql.AddRange(transOutNotInBalanceSqlObjs);
                }
                // These two merges fill the per-bill-type detail columns that every subtotal
                // update after them reads.
                batchSql.Add(new SqlObject(UpdateReceiveSendQty(tempTableName), new List<SqlParam>()));
                batchSql.Add(new SqlObject(UpdateTransferAndOthQtyAmount(tempTableName), new List<SqlParam>()));
                // Subtotals for purchase, production issue, outsourcing issue, completion
                // in-stock, sales, stock count and transfer each combine detail columns filled
                // above. None of them depends on another subtotal, so their relative order is
                // free, but all must come before UpdateEndData.
                batchSql.Add(new SqlObject(UpdatePurData(tempTableName), new List<SqlParam>()));
                batchSql.Add(new SqlObject(UpdateProSendData(tempTableName), new List<SqlParam>()));
                batchSql.Add(new SqlObject(UpdateSubSendData(tempTableName), new List<SqlParam>()));
                batchSql.Add(new SqlObject(UpdateCmplInStockData(tempTableName), new List<SqlParam>()));
                batchSql.Add(new SqlObject(UpdateSaleData (tempTableName), new List<SqlParam>()));
                batchSql.Add(new SqlObject(UpdateInvData(tempTableName), new List<SqlParam>()));
                batchSql.Add(new SqlObject(UpdateTransferData(tempTableName), new List<SqlParam>()));
                // The adjustment amount needs both cost adjustment columns from
                // UpdateReceiveSendQty, and UpdateEndData needs every subtotal, so these two come
                // last before the delete.
                batchSql.Add(new SqlObject(UpdateAdjData(tempTableName), new List<SqlParam>()));
                batchSql.Add(new SqlObject(UpdateEndData(tempTableName), new List<SqlParam>()));
                // Runs last so that a row is dropped only when its closing values are zero as
                // well.
                batchSql.Add(new SqlObject(CleanAllZeroRow(tempTableName), new List<SqlParam>()));

                // Runs the whole list in one call with no command timeout.
                FINDBUtils.ExecuteBatchNoTimeOut(Context, batchSql);

                // Reads the filled temp table, joins master data and writes the report rows into
                // tableName before the temp table is dropped.
                QueryTempTableData(tableName, tempTableName, filterDyo, filter);




                //删除临时表

                dropTempTable(tempTableName);

            }
        }

        /// <summary>
        /// 最终用到的数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="retTableName"></param>
        protected virtual void QueryTempTableData(
            string tableName,
            string retTableName,
            DynamicObject filterDyo,
            IRptParams filter)
        {
            // dispalyDimType picks the column that carries the material id: the accounting
            // dimension's FMASTERID in mode 0, or the stock dimension's FMATERIALID in mode 1.
            // selectCommonField joins t_bd_Material on this column.
            string dimFieldName = this.dispalyDimType == 0 ? "HSDIM.FMASTERID" : "STOCKDIM.FMATERIALID";

            // Amount digits come from the policy's currency. The price digits returned alongside
            // them are replaced by the filter's FPRICEDIGITS whenever that value is 0 or more.
            // With currency price digits of 6, a filter value of 2 rounds prices to 2 places,
            // while a filter value of -1 keeps 6.
            long currencyId = CommonFunction.GetCurrencyIDByAcctPolicy(Context, this.hsDim.AcctPolicyId);
            int priceDigits;
            int filterDigits = filter.ParameterData.GetValue<int>("FPRICEDIGITS");
            int digits = CommonFunction.GetCurrencyDecimal(this.Context, currencyId, out priceDigits);
            if (filterDigits >= 0)
            {
                priceDigits = filterDigits;
            }

            var sbSql = new StringBuilder();
            var sqlList = new List<string>();
            var flexFilter = new FlexParameters("", 1);

            // These two calls receive the temp table and an id/name column pair. The select below
            // reads FASSIPROPNAME and FSTOCKPLACENAME straight from the temp table in both
            // dimension modes.
            CommonFunction.GetAuxPropShowValueUseCache(this.Context, flexFilter, retTableName, "FASSIPROPERTYID", "FASSIPROPNAME");

            var flexFilter2 = new FlexParameters("", 2);
            CommonFunction.GetFlexShowName(this.Context, flexFilter2, retTableName, "FSTOCKPLACEID", "FSTOCKPLACENAME");

            // Orders by material number, name, specification and dimension id, with year and
            // period first in period mode. The string is formatted into the base KSQL_SEQ template
            // inside selectCommonField.
            string orderField = string.Format(" {0} MAT.FNUMBER,MAT_L.FNAME,MAT_L.FSPECIFICATION,T.FDIMID asc",
                                              this.isDisplayPeriod ? " T.FYEAR asc,T.FPERIOD asc ," : "");

            //未出库数量
            sbSql.AppendFormat(" select {0}",
                isDisplayPeriod ? "TOCHAR(fyear)||'.'||(case when len(fperiod)=1 then '0'||TOCHAR(fperiod) else TOCHAR(fperiod) end) FYearPeriod ," : "");
            // In period mode, the select above prepends a FYearPeriod label: year, a dot, and the
            // period padded to two digits. Year Y with period 3 gives 'Y.03', and period 11 gives
            // 'Y.11'. Mode 1 then reads owner, stock organization, status and lot from the stock
            // dimension row.
            if (dispalyDimType == 1)
            {
                // Stock-level columns come from STOCKDIM and the joined organization row org1, so
                // this branch shows owner, stock organization number and stock status.
                sbSql.AppendFormat(" STOCKDIM.FMATERIALID FMATERIALNUMBER,MAT.FNUMBER FMATERIALID,MAT_L.FNAME FMATERIALNAME,MAT_L.FSPECIFICATION FMODEL,LOT.FNUMBER FLOTNO,");
                sbSql.AppendFormat(" STOCKDIM.FAUXPROPID FASSIPROPERTYID,ENUML.FCAPTION FMATERPROPERTY,MT.FNAME  FMATERTYPE, BOM.FNUMBER FBOMNO,");
                sbSql.AppendFormat(" STOCKDIM.FMTONO FPLANNO,STOCKDIM.FPROJECTNO  FPROJECTNO,STOCKDIM.FCargoOwnerId FOWNERID,OWN.FNAME FOWNERNAME,");
                sbSql.AppendFormat(" org1.FNUMBER FSTOCKORGNO,SORG.FNAME FSTOCKORGNAME,T.FSTOCKID,STOCKl.FNAME FSTOCKNAME,");
                sbSql.AppendFormat(" STOCKDIM.FSTOCKLOCID FSTOCKPLACEID,FSTOCKPLACENAME,T.FSTOCKSTATUSID,sts.FNAME FSTOCKSTATUSNAME,MAT_T.FBASEUNITID FUNITID,FASSIPROPNAME,");
                sbSql.AppendFormat(" RANG.FNUMBER FACCTGRANGEID,RANGL.FNAME FACCTGRANGENAME,GROUPL.FNAME FMATERIALGROUP,");
                sbSql.AppendFormat(" UNITL.FNAME FUNITNAME,");
                sbSql.Append(selectCommonField(priceDigits, digits, orderField, tableName, retTableName, "T_HS_InivStockDimension", dimFieldName, "STOCKDIM", filter));
            }
            else
            {
                // The accounting dimension has no owner, stock organization number or status, so
                // mode 0 writes 0 or a blank for them and takes the lot text from
                // HSDIM.FLOTNumber.
                sbSql.AppendFormat(" HSDIM.FMASTERID FMATERIALNUMBER,MAT.FNUMBER FMATERIALID,MAT_L.FNAME FMATERIALNAME,MAT_L.FSPECIFICATION FMODEL,HSDIM.FLOTNumber FLOTNO,");
                sbSql.AppendFormat(" HSDIM.FAuxPropId FASSIPROPERTYID,ENUML.FCAPTION FMATERPROPERTY,MT.FNAME  FMATERTYPE, BOM.FNUMBER FBOMNO,");
                sbSql.AppendFormat(" HSDIM.FMTONO FPLANNO,HSDIM.FPROJECTNO  FPROJECTNO,0 FOWNERID,OWN.FNAME FOWNERNAME,");
                sbSql.AppendFormat(" ' ' FSTOCKORGNO,SORG.FNAME FSTOCKORGNAME,HSDIM.FSTOCKID FSTOCKID,STOCKl.FNAME FSTOCKNAME,");
                sbSql.AppendFormat(" HSDIM.FSTOCKLOCID FSTOCKPLACEID,FSTOCKPLACENAME,0 FSTOCKSTATUSID,sts.FNAME FSTOCKSTATUSNAME,MAT_T.FBASEUNITID FUNITID,FASSIPROPNAME,");
                sbSql.AppendFormat(" RANG.FNUMBER FACCTGRANGEID,RANGL.FNAME FACCTGRANGENAME,GROUPL.FNAME FMATERIALGROUP,");
                sbSql.AppendFormat(" UNITL.FNAME FUNITNAME,");
                // Both branches pass the dimension table and the alias that selectCommonField
                // joins on T.FDIMID; in mode 0 that alias is HSDIM itself.
                sbSql.Append(selectCommonField(priceDigits, digits, orderField, tableName, retTableName, "T_HS_StockDimension", dimFieldName, "HSDIM", filter));
            }

            //过滤无出入库明细
            if (Convert.ToBoolean(filterDyo["CHXNOINOUT"]))
            {
                // Appended after the where clause from BindFilterSQLForLast, so it starts with
                // AND. A row survives only if at least one movement quantity or cost adjustment
                // amount is non-zero, which removes rows that carry only opening or closing
                // balances.
                sbSql.AppendLine(" AND (FPURQTY <> 0 OR  FSTDPURRECQTY <> 0 OR  FPPETRANSQTY <> 0 OR  FSTDPURMRBQTY <> 0 ");
                sbSql.AppendLine(" OR  FSTDSUBPURQTY <> 0 OR  FSTDPUBMRBQTY <> 0 OR  FPROPLYQTY <> 0 OR  FPROPICKQTY <> 0 ");
                sbSql.AppendLine(" OR  FPROFEEDQTY <> 0 OR  FPRORETURNQTY <> 0 OR  FSUBPLYQTY <> 0 OR  FSUBPICKQTY <> 0 ");
                sbSql.AppendLine(" OR  FSUBSIQTY <> 0 OR  FSUBRETURNQTY <> 0 OR  FCMPLINSTOCKQTY <> 0 OR  FPROINSTOCKQTY <> 0 ");
                sbSql.AppendLine(" OR  FPRORETSTOCKQTY <> 0 OR  FSALQTY <> 0 OR  FSALOUTSTOCKQTY <> 0 OR  FSALRETSTOCKQTY <> 0 ");
                sbSql.AppendLine(" OR  FOTHINSTOCKQTY <> 0 OR  FOTHOUTSTOCKQTY <> 0 OR  FTRANSFERQTY <> 0 ");
                sbSql.AppendLine(" OR  FTRANSINSTOCKQTY <> 0 OR  FTRANSOUTSTOCKQTY <> 0 OR  FINVQTY <> 0 OR  FSURPLUSQTY <> 0 ");
                sbSql.AppendLine(" OR  FLOSSQTY <> 0 OR  FASSEMOUTQTY <> 0 OR  FASSEMINQTY <> 0 OR  FSSCOUTQTY <> 0 ");
                sbSql.AppendLine(" OR  FSSCINQTY <> 0 OR  FSKCOUTQTY <> 0 OR  FSKCINQTY <> 0 OR  FLOTADJINQTY <> 0 OR  FLOTADJOUTQTY <> 0 OR FINSTOCKCOSTADJAMOUNT<>0 or FOUTSTOCKCOSTADJAMOUNT<>0)");
            }

            // The statement is a select-into, so running it creates the report table tableName and
            // fills it in one step.
            sqlList.Add(sbSql.ToString());
            sbSql.Clear();

            FINDBUtils.ExecuteBatchWithTime(Context, sqlList, sqlList.Count);

        }


        /// <summary>
        /// 创建报表数据集
        /// </summary>
        /// <param name="priceDigits"></param>
        /// <param name="digits"></param>
        /// <param name="orderField"></param>
        /// <param name="tableName"></param>
        /// <param name="retTableName"></param>
        /// <param name="dimTable"></param>
        /// <param name="dimTableMaterial"></param>
        /// <param name="dimAlias"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public string selectCommonField(
            int priceDigits, int digits, string orderField, string tableName, string retTableName,
            string dimTable, string dimTableMaterial, string dimAlias, IRptParams filter)
        {
            // Returns the rest of the select that QueryTempTableData starts: value columns, the
            // three digit columns, the into/from clause, all joins and the final filter. dimTable
            // and dimAlias name the dimension table joined to T.FDIMID; dimTableMaterial is the
            // column that holds the material id.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" FINITQTY,FINITPRICE, FINITAMOUNT,FPURQTY,FPURAMOUNT,FSTDPURRECQTY,FSTDPURRECAMOUNT,FSTDPURMRBQTY,FSTDPURMRBAMOUNT,");
            sbSql.AppendFormat(" FSTDSUBPURQTY,FSTDSUBPURAMOUNT,FSTDPUBMRBQTY,FSTDPUBMRBAMOUNT,FPROPLYQTY,FPROPLYAMOUNT,");
            sbSql.AppendFormat(" FPROPICKQTY,FPROPICKAMOUNT,FPROFEEDQTY,FPROFEEDAMOUNT,");
            sbSql.AppendFormat(" FPRORETURNQTY,FPRORETURNAMOUNT,FSUBPLYQTY,FSUBPLYAMOUNT,FSUBPICKQTY,FSUBPICKAMOUNT,FSUBSIQTY,FSUBSIAMOUNT,FSUBRETURNQTY,FSUBRETURNAMOUNT,");
            sbSql.AppendFormat(" FCMPLINSTOCKQTY,FCMPLINSTOCKAMOUNT,FPROINSTOCKQTY,FPROINSTOCKAMOUNT,FPRORETSTOCKQTY,FPRORETSTOCKAMOUNT,FSALQTY,FSALAMOUNT,");
            sbSql.AppendFormat(" FSALOUTSTOCKQTY,FSALOUTSTOCKAMOUNT,FSALRETSTOCKQTY,FSALRETSTOCKAMOUNT,FOTHINSTOCKQTY,FOTHINSTOCKAMOUNT,FOTHOUTSTOCKQTY,FOTHOUTSTOCKAMOUNT,");
            sbSql.AppendFormat(" FINVQTY,FINVAMOUNT,FSURPLUSQTY,FSURPLUSAMOUNT,FLOSSQTY,FLOSSAMOUNT,");
            sbSql.AppendFormat(" FTRANSFERQTY,FTRANSFERAMOUNT,FTRANSINSTOCKQTY,FTRANSINSTOCKAMOUNT,FTRANSOUTSTOCKQTY,FTRANSOUTSTOCKAMOUNT,");
            sbSql.AppendFormat(" FADJUSTMENTAMOUNT,FINSTOCKCOSTADJAMOUNT,FOUTSTOCKCOSTADJAMOUNT,");
            sbSql.AppendFormat(" FPPETRANSQTY,FPPETRANSAMOUNT,");
            sbSql.AppendFormat(" FENDQTY,FENDAMOUNT,FENDPRICE,FASSEMOUTQTY,FASSEMOUTAMOUNT,FASSEMINQTY,FASSEMINAMOUNT,FSSCOUTQTY,FSSCOUTAMOUNT,FSSCINQTY,FSSCINAMOUNT,");
            sbSql.AppendFormat(" FSKCOUTQTY,FSKCOUTAMOUNT,FSKCINQTY,FSKCINAMOUNT,FLOTADJINQTY,FLOTADJINAMOUNT,FLOTADJOUTQTY,FLOTADJOUTAMOUNT,");
            sbSql.AppendFormat(" FSUBCHOUTQTY,FSUBCHOUTAMT,");
            // FQtyDigits comes per row from the base unit's precision, while the price and amount
            // digits are the same for every row of the run.
            sbSql.AppendFormat(" unit.FPRECISION as FQtyDigits,{0} as FPRICEDIGITS,{1} as FDIGITS,",
                                                    priceDigits, digits);

            // KSQL_SEQ, formatted with the order clause, yields the row sequence column. The
            // select-into then creates tableName from retTableName, which is the temp table.
            sbSql.AppendFormat(" {0} into {1} from {2} T", string.Format(KSQL_SEQ, orderField), tableName, retTableName);
            // Inner joins here and on the material drop any temp row whose dimension entry or
            // material cannot be found.
            sbSql.AppendFormat(" inner join {0} {1} on T.FDIMID = {1}.FENTRYID", dimTable, dimAlias);
            // In stock mode, HSDIM is joined as well, through the stock dimension's FDimeEntryId.
            // This gives the HSDIM.FACCTGRANGEID filter in BindFilterSQLForLast an HSDIM alias in
            // both modes.
            if (this.dispalyDimType == 1) //货位+批号+物料数据
            {
                sbSql.AppendFormat(" inner join {0} HSDIM on HSDIM.FENTRYID={1}.FDimeEntryId", "T_HS_StockDimension", dimAlias);
            }
            sbSql.AppendFormat(" inner join {0} MAT ", "t_bd_Material");
            sbSql.AppendFormat(" on {0} = MAT.FMATERIALID ", dimTableMaterial);

            // GROUPL and the other _L joins are left joins restricted to the user's LCID, so a
            // missing translation leaves the name null instead of removing the row.
            sbSql.AppendFormat(" left join T_BD_MATERIALGROUP_L GROUPL ON MAT.FMATERIALGROUP=GROUPL.FID AND GROUPL.FLOCALEID= {0} ", lCID);

            sbSql.AppendFormat(" left join {0} MAT_L ", "t_bd_Material_l");
            sbSql.AppendFormat(" on MAT.FMATERIALID = MAT_L.FMATERIALID and MAT_L.FLOCALEID={0}", lCID);

            if (this.dispalyDimType == 1)
            {
                // Only the stock dimension has FLOT. The LOT alias joined here is also what
                // BindFilterSQLForLast substitutes for FLOTNO in mode 1.
                sbSql.AppendFormat(" left join {0} LOT on {1}.FLOT = LOT.FLOTID ", "T_BD_LOTMASTER", dimAlias);
            }

            sbSql.AppendFormat(" left join {0} RANG ", "T_HS_ACCTGRANGE");
            sbSql.AppendFormat(" on T.FACCTGRANGEID = RANG.FACCTGRANGEID ");

            sbSql.AppendFormat(" left join {0}  RANGL ", "T_HS_ACCTGRANGE_L");
            sbSql.AppendFormat(" on T.FACCTGRANGEID = RANGL.FACCTGRANGEID and RANGL.FLOCALEID = {0} ", lCID);

            // OWN and SORG both read the organization name table: once for the owner and once for
            // the stock organization.
            sbSql.AppendFormat(" left join {0}  OWN ", "T_ORG_ORGANIZATIONS_L");
            sbSql.AppendFormat(" on T.FOWNERID = OWN.FORGID  and OWN.FLOCALEID = {0} ", lCID);

            sbSql.AppendFormat(" left join {0} SORG ", "T_ORG_ORGANIZATIONS_L");
            sbSql.AppendFormat(" on T.FSTOCKORGID = SORG.FORGID and SORG.FLOCALEID = {0} ", lCID);
            if (this.dispalyDimType == 1)
            {
                // Supplies the stock organization's FNUMBER, which mode 1 selects as FSTOCKORGNO.
                sbSql.AppendFormat(" inner join t_org_organizations org1 on SORG.FORGID=org1.FORGID ");
            }

            sbSql.AppendFormat(" left join {0} sts on T.FSTOCKSTATUSID = sts.FSTOCKSTATUSID and sts.FLOCALEID={1}",
                               "T_BD_STOCKSTATUS_L", lCID);

            // T.FBOMNO holds the BOM id copied from U1.FBOMId in CreateMaterialInfo, so joining on
            // BOM.FID yields the BOM number.
            sbSql.AppendFormat(" left join {0} BOM ", "t_eng_bom");
            sbSql.AppendFormat(" on BOM.FID = T.FBOMNO ");

            // This fragment from the shared helper supplies the MAT_T alias scoped to the
            // accounting organization, requesting FERPCLSID and FBASEUNITID. FCATEGORYID on MAT_T
            // is used by the category join and by the MATERTYPE filter.
            sbSql.Append(CommonFunction.GetMatertypeSqlByAcctgOrgId(Context, hsDim.AcctOrgId, "MAT", "MAT_T", new List<string>() { "FERPCLSID", "FBASEUNITID" }));//取得物料类别&基本单位

            sbSql.AppendFormat(" left join {0}  UNITL ", "T_BD_UNIT_L");
            sbSql.AppendFormat(" on MAT_T.FBASEUNITID = UNITL.FUNITID and UNITL.FLOCALEID = {0} ", lCID);

            sbSql.AppendFormat(" left join {0}  MT ", "T_BD_MATERIALCATEGORY_L");
            sbSql.AppendFormat(" on MAT_T.FCATEGORYID = MT.FCATEGORYID and MT.FLOCALEID = {0} ", lCID);

            // The stock row itself is joined for its FNUMBER, which the stock range filter
            // compares against.
            sbSql.AppendFormat(" left join {0} STOCK ", "t_BD_Stock");
            sbSql.AppendFormat(" on T.FSTOCKID = STOCK.FSTOCKID");

            sbSql.AppendFormat(" left join {0}  STOCKl ", "t_BD_Stock_L");
            sbSql.AppendFormat(" on T.FSTOCKID = STOCKl.FSTOCKID  and STOCKl.FLOCALEID = {0} ", lCID);

            // unit.FPRECISION feeds the FQtyDigits column selected above.
            sbSql.AppendFormat(" left join {0} unit on unit.funitid = MAT_T.FBASEUNITID", "T_BD_UNIT");//往来计量单位

            // Enum items are matched on a fixed enum form id and the material's FERPCLSID value.
            // ENUML then gives the caption in the user's locale as FMATERPROPERTY.
            sbSql.AppendFormat(" left join {0} ENUM ", "T_META_FORMENUMITEM");
            sbSql.AppendFormat(" on ENUM.FID = '{0}' and ENUM.FVALUE = MAT_T.FERPCLSID ", "ac14913e-bd72-416d-a50b-2c7432bbff63");

            sbSql.AppendFormat(" left join {0} ENUML ", "T_META_FORMENUMITEM_L");
            sbSql.AppendFormat(" on ENUM.FENUMID = ENUML.FENUMID and ENUML.FLOCALEID = {0} ", lCID);

            // A condition that is always true, so every filter fragment appended after it can
            // start with AND.
            sbSql.AppendFormat(" where 1 = 1 ");
            sbSql.Append(BindFilterSQLForLast(filter));

            return sbSql.ToString();
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string CreateTempTable(string tableName)
        {
            // Every column is NOT NULL with a default. Rows that no MERGE matches therefore keep 0
            // or a blank, and the unconditional subtotal updates never meet NULL. These column
            // names are shared by the seed insert, the merges and selectCommonField.
            string sqlStr = string.Format(
                @"create table {0}(
        
           FDIMID               int                  not null default 0,
           FACCTGSYSTEMID       int                  not null default 0,
           FACCTGSYSTEMNAME     nvarchar(255)        not null default ' ',
           FACCTGORGID          int                  not null default 0,
           FACCTGORGNAME        nvarchar(255)        not null default ' ',
           FACCTPOLICYID        int                  not null default 0,
           FACCTPOLICYNAME      nvarchar(255)        not null default ' ',
           FYEAR                int                  not null default 0,
           FPERIOD              int                  not null default 0,
           FMATERIALNUMBER      int                  not null default 0,
           FMATERIALID          nvarchar(255)        not null default ' ',
           FMATERIALNAME        nvarchar(255)        not null default ' ',
           FMODEL               nvarchar(510)        not null default ' ',
           FLOTNO               varchar(1020)        not null default ' ',
           FASSIPROPERTYID      int                  not null default 0,
           FASSIPROPNAME        nvarchar(510)        not null default ' ',
           FMATERPROPERTY       nvarchar(255)        not null default 0,
           FMATERTYPE           nvarchar(255)        not null default ' ',
           FBOMNO               varchar(255)         not null default ' ',
           FPLANNO              nvarchar(255)        not null default ' ',
           FSEQUENCENO          varchar(255)         not null default ' ',
           FPROJECTNO           varchar(255)         not null default ' ',
           FOWNERID             int                  not null default 0,
           FOWNERNAME           nvarchar(255)        not null default ' ',
           FSTOCKORGNO          varchar(50)          not null default ' ',
           FSTOCKORGID          int                  not null default 0,
           FSTOCKORGNAME        nvarchar(255)        not null default ' ',
           FSTOCKID             int                  not null default 0,
           FSTOCKNAME           nvarchar(255)        not null default ' ',
           FSTOCKPLACEID        int                  not null default 0,
           FSTOCKPLACENAME      nvarchar(255)        not null default ' ',
           FSTOCKSTATUSID       int                  not null default 0,
           FSTOCKSTATUSNAME     nvarchar(255)        not null default ' ',
           FACCTGRANGEID        nvarchar(255)        not null default ' ',
           FACCTGRANGENAME      nvarchar(255)        not null default ' ',
           FUNITNAME            nvarchar(255)        not null default ' ',
           FINITQTY             decimal(28,10)       not null default 0,
           FINITPRICE           decimal(28,10)       not null default 0,
           FINITAMOUNT          decimal(28,10)       not null default 0,
           FPURQTY              decimal(28,10)       not null default 0,
           FPURAMOUNT           decimal(28,10)       not null default 0,
           FSTDPURRECQTY        decimal(28,10)       not null default 0,
           FSTDPURRECAMOUNT     decimal(28,10)       not null default 0,
           FPPETRANSQTY         decimal(28,10)       not null default 0,
           FPPETRANSAMOUNT      decimal(28,10)       not null default 0,
           FSTDPURMRBQTY        decimal(28,10)       not null default 0,
           FSTDPURMRBAMOUNT     decimal(28,10)       not null default 0,
           FSTDSUBPURQTY        decimal(28,10)       not null default 0,
           FSTDSUBPURAMOUNT     decimal(28,10)       not null default 0,
           FSTDPUBMRBQTY        decimal(28,10)       not null default 0,
           FSTDPUBMRBAMOUNT     decimal(28,10)       not null default 0,
           FPROPLYQTY           decimal(28,10)       not null default 0,
           FPROPLYAMOUNT        decimal(28,10)       not null default 0,
           FPROPICKQTY          decimal(28,10)       not null default 0,
           FPROPICKAMOUNT       decimal(28,10)       not null default 0,
           FPROFEEDQTY          decimal(28,10)       not null default 0,
           FPROFEEDAMOUNT       decimal(28,10)       not null default 0,
           FPRORETURNQTY        decimal(28,10)       not null default 0,
           FPRORETURNAMOUNT     decimal(28,10)       not null default 0,
           FSUBPLYQTY           decimal(28,10)       not null default 0,
           FSUBPLYAMOUNT        decimal(28,10)       not null default 0,
           FSUBPICKQTY          decimal(28,10)       not null default 0,
           FSUBPICKAMOUNT       decimal(28,10)       not null default 0,
           FSUBSIQTY            decimal(28,10)       not null default 0,
           FSUBSIAMOUNT         decimal(28,10)       not null default 0,
           FSUBRETURNQTY        decimal(28,10)       not null default 0,
           FSUBRETURNAMOUNT     decimal(28,10)       not null default 0,
           FCMPLINSTOCKQTY      decimal(28,10)       not null default 0,
           FCMPLINSTOCKAMOUNT   decimal(28,10)       not null default 0,
           FPROINSTOCKQTY       decimal(28,10)       not null default 0,
           FPROINSTOCKAMOUNT    decimal(28,10)       not null default 0,
           FPRORETSTOCKQTY      decimal(28,10)       not null default 0,
           FPRORETSTOCKAMOUNT   decimal(28,10)       not null default 0,
           FSALQTY              decimal(28,10)       not null default 0,
           FSALAMOUNT           decimal(28,10)       not null default 0,
           FSALOUTSTOCKQTY      decimal(28,10)       not null default 0,
           FSALOUTSTOCKAMOUNT   decimal(28,10)       not null default 0,
           FSALRETSTOCKQTY      decimal(28,10)       not null default 0,
           FSALRETSTOCKAMOUNT   decimal(28,10)       not null default 0,
           FOTHINSTOCKQTY       decimal(28,10)       not null default 0,
           FOTHINSTOCKAMOUNT    decimal(28,10)       not null default 0,
           FOTHOUTSTOCKQTY      decimal(28,10)       not null default 0,
           FOTHOUTSTOCKAMOUNT   decimal(28,10)       not null default 0,
           FTRANSFERQTY         decimal(28,10)       not null default 0,
           FTRANSFERAMOUNT      decimal(28,10)       not null default 0,
           FTRANSINSTOCKQTY     decimal(28,10)       not null default 0,
           FTRANSINSTOCKAMOUNT  decimal(28,10)       not null default 0,
           FTRANSOUTSTOCKQTY    decimal(28,10)       not null default 0,
           FTRANSOUTSTOCKAMOUNT decimal(28,10)       not null default 0,
           FINVQTY              decimal(28,10)       not null default 0,
           FINVAMOUNT           decimal(28,10)       not null default 0,
           FSURPLUSQTY          decimal(28,10)       not null default 0,
           FSURPLUSAMOUNT       decimal(28,10)       not null default 0,
           FLOSSQTY             decimal(28,10)       not null default 0,
           FLOSSAMOUNT          decimal(28,10)       not null default 0,
           FASSEMOUTQTY         decimal(28,10)       not null default 0,
           FASSEMOUTAMOUNT      decimal(28,10)       not null default 0,
           FASSEMINQTY          decimal(28,10)       not null default 0,
           FASSEMINAMOUNT       decimal(28,10)       not null default 0,
           FSSCOUTQTY           decimal(28,10)       not null default 0,
           FSSCOUTAMOUNT        decimal(28,10)       not null default 0,
           FSSCINQTY            decimal(28,10)       not null default 0,
           FSSCINAMOUNT         decimal(28,10)       not null default 0,
           FSKCOUTQTY           decimal(28,10)       not null default 0,
           FSKCOUTAMOUNT        decimal(28,10)       not null default 0,
           FSKCINQTY            decimal(28,10)       not null default 0,
           FSKCINAMOUNT         decimal(28,10)       not null default 0,
           FLOTADJINQTY         decimal(28,10)       not null default 0,
           FLOTADJINAMOUNT      decimal(28,10)       not null default 0,
           FLOTADJOUTQTY        decimal(28,10)       not null default 0,
           FLOTADJOUTAMOUNT     decimal(28,10)       not null default 0,
           FADJUSTMENTAMOUNT    decimal(28,10)       not null default 0,
           FINSTOCKCOSTADJAMOUNT decimal(28,10)       not null default 0,
           FOUTSTOCKCOSTADJAMOUNT decimal(28,10)       not null default 0,
           FENDQTY              decimal(28,10)       not null default 0,
           FENDPRICE            decimal(28,10)       not null default 0,
           FENDAMOUNT           decimal(28,10)       not null default 0,
           FSUBCHOUTQTY         decimal(28,10)       not null default 0,
           FSUBCHOUTAMT         decimal(28,10)       not null default 0,
           FUNITID              int                  not null default 0
           )"
                , tableName);
            return sqlStr;
        }
        /// <summary>
        /// 创建索引
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private int CreateIndex(string tableName)
        {
            // A clustered index on FDIMID, FYEAR and FPERIOD, the keys every MERGE in the batch
            // matches on. It is created before the seed rows are inserted.
            var strSql = new StringBuilder();
            strSql.AppendFormat(" create clustered index {0} ON {1}", CommonFunction.GetTempTableIndexName(tableName), tableName);
            strSql.AppendFormat(" ( FDIMID,FYEAR,FPERIOD  )");
            return DBUtils.Execute(Context, strSql.ToString());
        }

        /// <summary>
        /// 年期和数量获取
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string GetYearPeriodFilter(string tableName = "T0")
        {
            // Builds an AND condition on year and period for the given alias that keeps the
            // inclusive window from start to end. There are four shapes: one period, a range
            // within one year, two consecutive years, or a span whose middle years are kept whole.
            // For start year 10 period 11 and end year 12 period 2, it keeps all of year 11, year
            // 10 from period 11 up, and year 12 up to period 2.
            var sbSql = new StringBuilder();
            if (this.hsDim.StartYear == this.hsDim.EndYear)
            {
                if (this.hsDim.StartPeriod == this.hsDim.EndPeriod)
                {
                    sbSql.AppendFormat(" and {0}.FYEAR = {1} and {0}.FPERIOD = {2} ", tableName, this.hsDim.StartYear, this.hsDim.StartPeriod);
                }
                else
                {
                    sbSql.AppendFormat(" and {0}.FYEAR = {1} and {0}.FPERIOD >= {2} ", tableName, this.hsDim.StartYear, this.hsDim.StartPeriod);
                    sbSql.AppendFormat(" and {0}.FPERIOD <= {1} ", tableName, this.hsDim.EndPeriod);
                }
            }
            else if (this.hsDim.EndYear == this.hsDim.StartYear + 1)
            {
                // For consecutive years there are no middle years, so only the two edge terms are
                // needed.
                sbSql.AppendFormat(" and (({0}.FYEAR = {1} and {0}.FPERIOD >= {2}) ", tableName, this.hsDim.StartYear, this.hsDim.StartPeriod);
                sbSql.AppendFormat(" or ({0}.FYEAR = {1} and {0}.FPERIOD <= {2})) ", tableName, this.hsDim.EndYear, this.hsDim.EndPeriod);
            }
            else
            {
                sbSql.AppendFormat(" and (({0}.FYEAR > {1} and {0}.FYEAR < {2})  ", tableName, this.hsDim.StartYear, this.hsDim.EndYear);
                sbSql.AppendFormat(" or ({0}.FYEAR = {1} and {0}.FPERIOD >= {2}) ", tableName, this.hsDim.StartYear, this.hsDim.StartPeriod);
                sbSql.AppendFormat(" or ({0}.FYEAR = {1} and {0}.FPERIOD <= {2})) ", tableName, this.hsDim.EndYear, this.hsDim.EndPeriod);
            }

            return sbSql.ToString();
        }

        /// <summary>
        /// 最终用到的过滤条件
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        private string BindFilterSQLForLast(IRptParams filter)
        {
            // Builds the AND-prefixed conditions for the final select against the aliases that
            // selectCommonField defines (MAT, HSDIM, STOCKDIM, STOCK, MAT_T, LOT). Text values
            // have single quotes doubled before they are placed in literals; ids are converted to
            // Int64 first.
            var filterDyo = filter.FilterParameter.CustomFilter;
            var sbSql = new StringBuilder();
            DynamicObject mSql_Bottom = filterDyo["MATERIALID"] as DynamicObject;
            DynamicObject eSql_Bottom = filterDyo["ENDMATERIALID"] as DynamicObject;
            // The material range compares numbers as strings, so 'A10' sorts before 'A9'. Either
            // end of the range may be left open.
            if (mSql_Bottom != null)
            {
                sbSql.AppendFormat(" and MAT.FNUMBER >= '{0}'", Convert.ToString(mSql_Bottom["Number"]).Replace("'", "''"));
            }
            if (eSql_Bottom != null)
            {
                sbSql.AppendFormat(" and MAT.FNUMBER <= '{0}'", Convert.ToString(eSql_Bottom["Number"]).Replace("'", "''"));
            }
            DynamicObject tempDyo = filterDyo["ACCTGRANGEID"] as DynamicObject;
            if (tempDyo != null)
            {
                // HSDIM exists in both modes through the joins in selectCommonField, so this
                // filter works for either dimension type.
                sbSql.AppendFormat(" and HSDIM.FACCTGRANGEID = {0}", Convert.ToInt64(tempDyo["Id"]), "T_HS_StockDimension");
            }
            // Stock organization, owner and stock status exist only on the stock dimension, so
            // these filters apply in mode 1 and are skipped in mode 0.
            if (this.dispalyDimType == 1)
            {
                DynamicObject stockorgNo = filterDyo["STOCKORGID"] as DynamicObject;
                if (stockorgNo != null)
                {
                    sbSql.AppendFormat(" and STOCKDIM.FSTOCKORGID = {0}", Convert.ToInt64(stockorgNo["Id"]));
                }
                DynamicObject ownerId = filterDyo["OWNERID"] as DynamicObject;
                if (ownerId != null)
                {
                    sbSql.AppendFormat(" and STOCKDIM.FCARGOOWNERID = {0}", Convert.ToInt64(ownerId["Id"]));
                }
                DynamicObjectCollection stockstatusNo = filterDyo["STOCKSTATUSID"] as DynamicObjectCollection;
                if (stockstatusNo != null && stockstatusNo.Count > 0)
                {
                    // The selected status ids are joined with commas into an IN list: ids 10 and
                    // 11 give 'in (10,11)'. An empty collection adds no condition.
                    string stockstatus = string.Join(",", stockstatusNo.Select(a => a["STOCKSTATUSID_Id"]));
                    sbSql.AppendFormat(" and STOCKDIM.FSTOCKSTATUSID in ({0})", stockstatus);
                }
            }
            DynamicObject stockId = filterDyo["STOCKId"] as DynamicObject;
            if (stockId != null)
            {
                sbSql.AppendFormat(" and STOCK.FNUMBER>='{0}'", Convert.ToString(stockId["Number"]).Replace("'", "''"));
            }
            DynamicObject endstockId = filterDyo["ENDSTOCKID"] as DynamicObject;
            if (endstockId != null)
            {
                sbSql.AppendFormat(" and STOCK.FNUMBER <= '{0}'", Convert.ToString(endstockId["Number"]).Replace("'", "''"));
            }
            // The category filter compares against MAT_T.FCATEGORYID from the organization-scoped
            // material fragment.
            DynamicObject mtype = filterDyo.GetValue<DynamicObject>("MATERTYPE");
            if (mtype != null)
            {
                sbSql.AppendFormat(" and  MAT_T.FCATEGORYID={0}", mtype.GetValue<long>("Id"));
            }
            if (!string.IsNullOrWhiteSpace(filter.FilterParameter.FilterString))
            {
                //如果选了批号维度 存 货异动汇总表 的批号字段就是 批号  ，如果选了 货位、仓库、物料维度 存 库存调拨单 的批号字段就是编号
                //过滤条件需要替换
                string fstockLot = string.Empty;
                if (this.dispalyDimType == 0)
                {
                    fstockLot = "HSDIM.FLOTNUMBER";
                }
                else
                {
                    //默认编号是 "";
                    fstockLot = "isnull(LOT.FNUMBER,N' ')";
                }

                // The platform's own filter string is appended as it is, except that every
                // occurrence of the text FLOTNO is replaced. In mode 0 it becomes
                // HSDIM.FLOTNUMBER; in mode 1 it becomes the lot master number, with N' ' for a
                // missing lot.
                sbSql.AppendFormat(" and {0}", filter.FilterParameter.FilterString.Replace("FLOTNO", fstockLot));
            }
            return sbSql.ToString();

        }

        /// <summary>
        /// 最初用到的数据集
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="isAdjust">是否调整单</param>
        /// <returns></returns>
        private string BindFilterSQL(IRptParams filter, bool isAdjust = false)
        {
            // Restricts the seed queries to the chosen accounting system, organization and policy,
            // plus the year/period window on the AG alias. Adjustment bills name their system and
            // organization columns FACCTGSYSTEMID and FACCTORGID, while the dimension table uses
            // FACCTSYSTEMID and FFINORGID; isAdjust switches between them. Both callers alias
            // their source as CALD.
            var filterDyo = filter.FilterParameter.CustomFilter;
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(" and CAlD.{0}={1} ", isAdjust ? "FACCTGSYSTEMID" : "FACCTSYSTEMID", this.hsDim.AcctSysId);
            sbSql.AppendFormat(" and CAlD.{0}={1} ", isAdjust ? "FACCTORGID" : "FFINORGID", this.hsDim.AcctOrgId);
            sbSql.AppendFormat(" and CAlD.FACCTPOLICYID={0} ", this.hsDim.AcctPolicyId);
            // AppendFormat is given no arguments here. The window text contains no braces, so it
            // is appended unchanged.
            sbSql.AppendFormat(GetYearPeriodFilter("AG"));
            return sbSql.ToString();
        }

        /// <summary>
        /// 创建物料数据集[数量、金额]
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="filter"></param>
        private void CreateMaterialInfo(string tableName, IRptParams filter)
        {
            // Seeds the temp table with one row per distinct dimension/year/period found in three
            // sources: inventory balances, approved stock sequence records and adjustment bill
            // entries. Later MERGE statements only update matched rows, so a dimension not seeded
            // here never reaches the report. UNION removes duplicates across the sources, and the
            // outer join to the dimension table copies stock, BOM, auxiliary property, location
            // and accounting range.
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(@" insert /*+append*/ into {0}", tableName);
            sbSql.AppendFormat(@"(FYEAR,FPERIOD,FDIMID,FOWNERID,FSTOCKORGID,FSTOCKSTATUSID,FSTOCKID,FBOMNO,FASSIPROPERTYID,FSTOCKPLACEID,FACCTGRANGEID)");
            if (this.dispalyDimType == 1)
            {
                // Mode 1 copies owner, stock organization and status from the stock dimension;
                // mode 0 writes 0 for all three.
                sbSql.AppendFormat(@" select FYEAR,FPERIOD,U0.FDIMID FDIMID,U1.FCargoOwnerId FOWNERID,U1.FStockOrgId FSTOCKORGID,U1.FSTOCKSTATUSID FSTOCKSTATUSID,U1.FStockId FSTOCKID,U1.FBOMId FBOMNO,U1.FAuxPropId,U1.FStockLocId,U0.FAcctgRangeId from( ");
            }
            else
            {
                sbSql.AppendFormat(@" select FYEAR, FPERIOD,U0.FDIMID FDIMID,0 FOWNERID,0 FSTOCKORGID,0 FSTOCKSTATUSID,U1.FStockId FSTOCKID,U1.FBOMId FBOMNO,U1.FAuxPropId,U1.FStockLocId,U0.FAcctgRangeId from( ");
            }
            //1.初始数
            sbSql.Append(this.GetFieldByDisPlayDimType());
            // GetTable chooses the balance source: current table, history table or view. The first
            // GetTable call of a run fixes that choice for every later call.
            sbSql.AppendFormat(@" FROM {0} T0 ", this.GetTable("T_HS_InivBalance", "T_HS_InivBalance_H", "V_HS_INIVBALANCE_RPT", false));
            sbSql.AppendFormat(" inner join {0} AG ON AG.FID = T0.FID", "T_HS_OUTACCTG");
            sbSql.AppendFormat(" inner join {0} cald on cald.FDIMENSIONID = AG.FDIMENSIONID", "T_HS_CALDIMENSIONS");
            sbSql.AppendFormat(" inner join {0} HSDIM on HSDIM.FENTRYID=T0.FACCTGDIMEENTRYID", "T_HS_StockDimension");
            sbSql.AppendFormat(" WHERE 1=1 ");
            // Without period display, only the start period's balances seed rows. This matches
            // UpdateInitQty, which reads the opening balance from that period alone.
            if (!this.isDisplayPeriod)
            {
                sbSql.AppendFormat(" and AG.FYEAR = {0} and AG.FPERIOD = {1}", hsDim.StartYear, hsDim.StartPeriod);
            }
            sbSql.Append(BindFilterSQL(filter));
            sbSql.AppendLine(" union ");

            //2.出入库序事表
            sbSql.Append(this.GetFieldByDisPlayDimType());
            // Sequence records count only when their document status is C. GetNoStatistical then
            // removes any bill types the options exclude.
            sbSql.AppendFormat(" from {0} T0", this.GetTable("T_HS_OutInStockSeq", "T_HS_OutInStockSeq_H", "V_HS_OutInStockSeq"));
            sbSql.AppendFormat(" inner join {0} AG ON AG.FID = T0.FACCTGID and T0.FDOCUMENTSTATUS = '{1}' ", "T_HS_OUTACCTG", DocumentStatus.C.ToString());
            sbSql.AppendFormat(" inner join {0} cald on cald.FDIMENSIONID = AG.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            sbSql.AppendFormat(" inner join {0} HSDIM on HSDIM.FENTRYID=T0.FACCTGDIMEENTRYID", "T_HS_StockDimension");
            sbSql.AppendFormat(" WHERE 1=1 {0}", GetNoStatistical("T0"));
            sbSql.Append(BindFilterSQL(filter));
            sbSql.AppendLine(" union ");

            //3.核算单(库存调整)
            sbSql.Append(this.GetFieldByDisPlayDimType());
            // Adjustment bills have no period of their own. The accounting period whose start and
            // end dates bracket the bill date supplies AG.FYEAR and AG.FPERIOD.
            sbSql.AppendFormat(" FROM {0} CALD ", "T_HS_AdjustmentBill");
            sbSql.AppendFormat(" INNER JOIN {0} T0 ON T0.FID = CALD.FID ", "T_HS_AdjustmentBillEntry");
            sbSql.AppendFormat(" INNER JOIN {0} AG ON CALD.FDATE between AG.FPERIODSTARTDATE and AG.FPERIODENDDATE ", "T_BD_ACCOUNTPERIOD");
            sbSql.AppendFormat(" inner join {0} HSDIM on HSDIM.FENTRYID=T0.FACCTGDIMEENTRYID", "T_HS_StockDimension");
            // This branch has no WHERE, so BindFilterSQL's leading AND conditions extend the last
            // inner join's ON clause. For an inner join, that filters rows the same way a WHERE
            // would.
            sbSql.Append(BindFilterSQL(filter, true));

            // U0.FDIMID is matched against the table that the current mode's dimension id refers
            // to.
            if (this.dispalyDimType == 1)
            {
                sbSql.AppendFormat(") U0 INNER JOIN {0} U1 ON U0.FDIMID = U1.FENTRYID ", "T_HS_InivStockDimension");
            }
            else
            {
                sbSql.AppendFormat(" ) U0 INNER JOIN {0} U1 ON U0.FDIMID = U1.FENTRYID ", "T_HS_StockDimension");
            }

            FINDBUtils.ExecuteWithTime(Context, sbSql.ToString());
            CommonFunction.GetAnalyzeTableStat(Context, tableName);
        }

        /// <summary>
        /// 计算数据集
        /// </summary>
        /// <returns></returns>
        private string GetFieldByDisPlayDimType()
        {
            // Produces the shared select head for the three seed sources. In period mode, year and
            // period come from AG. Otherwise they are literal start values: with start year 10
            // period 4, every seeded row gets FYEAR 10 and FPERIOD 4, and rows from different
            // periods fold into one through the UNION. Mode 1 takes FDIMEENTRYID and mode 0
            // FAcctgDimeEntryId, so each source aliased T0 must provide the column the mode needs.
            var sbSql = new StringBuilder();
            var period = this.isDisplayPeriod ? " AG.FYEAR FYEAR,AG.FPERIOD FPERIOD " : this.hsDim.StartYear + " FYEAR, " + this.hsDim.StartPeriod + " FPERIOD ";
            if (this.dispalyDimType == 1) //根据维度显示物料 
            {
                sbSql.AppendFormat(" select T0.FDIMEENTRYID FDIMID,HSDIM.FAcctgRangeId,{0} ", period);
            }
            else //根据核算维度显示物料
            {
                sbSql.AppendFormat(" select T0.FAcctgDimeEntryId FDIMID,HSDIM.FAcctgRangeId,{0}", period);
            }

            return sbSql.ToString();
        }

        /// <summary>
        /// 获取当前表
        /// </summary>
        /// <param name="curTable"></param>
        /// <param name="hisTable"></param>
        /// <param name="view"></param>
        /// <param name="isEnd"></param>
        /// <returns></returns>
        private string GetTable(string curTable, string hisTable, string view, bool? isEnd = null)
        {
            // Chooses between the current table, the history table and the report view once per
            // run. currTable is -1 after InitPara; the first call asks ExchangeHistoryTable using
            // the whole year/period window and records whether the answer was the first name, the
            // second, or another one. Later calls pick by that position from their own arguments,
            // so balance and sequence data come from the same tier. The result then passes through
            // GetSplitTable with isEnd.
            string table = string.Empty;
            switch (currTable)
            {
                case -1:
                    YearPeriod beginPeriod = new YearPeriod() { Year = this.hsDim.StartYear, Period = this.hsDim.StartPeriod };
                    YearPeriod endPeriod = new YearPeriod() { Year = this.hsDim.EndYear, Period = this.hsDim.EndPeriod };
                    Tuple<string, string, string> tableName = new Tuple<string, string, string>(curTable, hisTable, view);
                    table = ReportCommonFunction.ExchangeHistoryTable(this.Context, this.hsDim.AcctSysId, this.hsDim.AcctOrgId, this.hsDim.AcctPolicyId, beginPeriod, endPeriod, tableName);
                    // Any name other than the current or history table is treated as the view.
                    if (table == tableName.Item1)
                    {
                        currTable = 0;
                    }
                    else if (table == tableName.Item2)
                    {
                        currTable = 1;
                    }
                    else
                    {
                        currTable = 2;
                    }

                    break;
                case 0:
                    table = curTable;
                    break;
                case 1:
                    table = hisTable;
                    break;
                case 2:
                    table = view;
                    break;
            }
            return GetSplitTable(table, isEnd);
        }




        /// <summary>
        /// 初始化范围参数
        /// </summary>
        /// <param name="filterParams"></param>
        private void InitPara(IRptParams filterParams)
        {
            // Loads everything the SQL builders read from the custom filter, so it must run before
            // any of them. It also resets currTable to -1, which makes GetTable resolve the table
            // tier again for this run.
            var customFilter = filterParams.FilterParameter.CustomFilter;
            //是否需要不包含库存调整
            chxNoStockAdj = Convert.ToBoolean(customFilter["CHXNOSTOCKADJ"]);

            //是否带出期间明细数据
            isDisplayPeriod = Convert.ToBoolean(customFilter["IsDisplayPeriod"]);

            //是否需要不包含调拨在途调整
            chxNoCostAllot = Convert.ToBoolean(customFilter["CHXNOCOSTALLOT"]);

            //维度类型  "0","核算维度","1","仓库货位物料"
            dispalyDimType = Convert.ToInt32(customFilter["DimType"]);


            //是否按期间分组[如果筛选完合计列就不自己计算了]
            if (filterParams.FilterParameter.SummaryRows != null && filterParams.FilterParameter.SummaryRows.Count > 0)
            {
                // Group summaries are switched on only when the filter defines summary rows.
                this.ReportProperty.IsGroupSummary = true;
            }
            else
            {
                this.ReportProperty.IsGroupSummary = false;
            }


            //获取语言id
            this.lCID = this.Context.UserLocale.LCID;
            //这张表还没有切割
            this.currTable = -1;


            var acctgsystemid = customFilter.GetValue<long>("ACCTGSYSTEMID_ID");
            var acctgorgid = customFilter.GetValue<long>("ACCTGORGID_ID");
            var acctpolicyid = customFilter.GetValue<long>("ACCTPOLICYID_ID");
            // Year and period values fall back to 1 when the filter has none.
            var stratYear = customFilter.GetValue<int>("Year", 1);
            var stratPeriod = customFilter.GetValue<int>("Period", 1);
            var endYear = customFilter.GetValue<int>("EndYear", 1);
            var endPeriod = customFilter.GetValue<int>("EndPeriod", 1);

            // hsDim is replaced as a whole, so values left from an earlier run on the same
            // instance do not carry over.
            this.hsDim = new HSDim
            {
                AcctOrgId = acctgorgid,
                AcctPolicyId = acctpolicyid,
                AcctSysId = acctgsystemid,
                StartYear = stratYear,
                StartPeriod = stratPeriod,
                EndYear = endYear,
                EndPeriod = endPeriod
            };
        }

        /// <summary>
        /// 核算维度 和 关联维度的表join
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string JoinDimTable(string tableName = "T1")
        {
            // Adds the DIM alias for the dimension the report groups by: the accounting dimension
            // through FACCTGDIMEENTRYID in mode 0, or the stock dimension through FDIMEENTRYID in
            // mode 1. The merges use DIM.FENTRYID as the key that must equal the temp table's
            // FDIMID, so this choice must agree with GetFieldByDisPlayDimType.
            StringBuilder sbSql = new StringBuilder();
            if (this.dispalyDimType == 0) //根据核算维度显示
            {
                sbSql.AppendFormat("  inner join {0} DIM ", "T_HS_StockDimension");
                sbSql.AppendFormat("  on {0}.FACCTGDIMEENTRYID = DIM.FENTRYID ", tableName);
            }
            else //根据维度显示
            {
                sbSql.AppendFormat("  inner join {0} DIM ", "T_HS_InivStockDimension");
                sbSql.AppendFormat("  on {0}.FDIMEENTRYID = DIM.FENTRYID ", tableName);
            }
            return sbSql.ToString();
        }

        /// <summary>
        /// 初始化数量
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string UpdateInitQty(string tableName)
        {
            // Sums balance quantities per dimension, year and period from rows whose FENDINITKEY
            // is '0', restricted to the chosen system, organization and policy. In period mode,
            // every period in the window gets its own opening quantity. Otherwise only the start
            // period contributes, which matches the literal start period stamped on every seed
            // row.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" merge into {0} T using ( ", tableName);

            sbSql.AppendFormat(" select DIM.FENTRYID FDIMEENTRYID,T0.FYEAR,T0.FPERIOD, ");
            sbSql.AppendFormat(" Sum(T1.FQty) FINITQTY");
            sbSql.AppendFormat(" from {0} T0 ", "T_HS_OUTACCTG");
            sbSql.AppendFormat(" inner join {0} T1 ", GetTable("T_HS_InivBalance", "T_HS_InivBalance_H", "V_HS_INIVBALANCE_RPT", false));
            sbSql.AppendFormat(" on T0.FID = T1.FID ");
            sbSql.AppendFormat(" inner join {0} CALD ", "T_HS_CALDIMENSIONS");
            sbSql.AppendFormat(" on T0.FDIMENSIONID = CALD.FDIMENSIONID ");
            sbSql.AppendFormat(JoinDimTable("T1"));
            sbSql.AppendFormat(" where T1.FENDINITKEY='0' and CALD.FACCTSYSTEMID={0} ", this.hsDim.AcctSysId);
            sbSql.AppendFormat(" and CALD.FFINORGID={0} and CALD.FACCTPOLICYID={1}", this.hsDim.AcctOrgId, this.hsDim.AcctPolicyId);
            if (this.isDisplayPeriod) //按期间显示
            {
                sbSql.AppendFormat(GetYearPeriodFilter("T0"));
            }
            else //不按期间显示
            {
                sbSql.AppendFormat(" and T0.FYEAR = {0} and T0.FPERIOD={1} ", this.hsDim.StartYear, this.hsDim.StartPeriod);
            }
            sbSql.AppendFormat(" group by DIM.FENTRYID,T0.FYEAR,T0.FPERIOD ) RET");
            sbSql.AppendFormat(" on ( T.FDIMID = RET.FDimeEntryId and T.FYEAR = RET.fyear and T.FPERIOD= RET.fperiod)");
            // Rows with no matching balance keep the table default of 0.
            sbSql.AppendFormat(" when matched then update set T.FINITQTY = RET.FINITQTY");
            return sbSql.ToString();
        }


        /// <summary>
        /// 初始化 价格 和 金额
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string UpdateInitPriceAmount(string tableName)
        {
            // Repeats the balance aggregation for amounts and derives the opening price from the
            // quantity already written by UpdateInitQty, so it must run after that merge. With
            // FINITQTY 40 and an amount of 1000, the price is Round(1000/40,10) = 25. A zero
            // quantity gives price 0 while the amount is still stored.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" merge into {0} t using ( ", tableName);

            sbSql.AppendFormat(" select DIM.FENTRYID FDIMEENTRYID, ");
            sbSql.AppendFormat(" T0.FYEAR,T0.FPERIOD, ");
            sbSql.AppendFormat(" Sum(t1.FAmount) FINITAMOUNT");
            sbSql.AppendFormat(" from {0} T0 ", "T_HS_OUTACCTG");
            sbSql.AppendFormat(" inner join {0} T1 ", GetTable("T_HS_InivBalance", "T_HS_InivBalance_H", "V_HS_INIVBALANCE_RPT", false));
            sbSql.AppendFormat(" on T0.FID=T1.FID ");
            sbSql.AppendFormat(" inner join {0} CALD ", "T_HS_CALDIMENSIONS");
            sbSql.AppendFormat(" on T0.FDIMENSIONID = CALD.FDIMENSIONID ");
            sbSql.AppendFormat(JoinDimTable("T1"));
            sbSql.AppendFormat(" where T1.FENDINITKEY = '0' ");
            sbSql.AppendFormat(" and CALD.FACCTSYSTEMID = {0} and CALD.FFINORGID = {1} ", this.hsDim.AcctSysId, this.hsDim.AcctOrgId);
            sbSql.AppendFormat(" and CALD.FACCTPOLICYID = {0} ", this.hsDim.AcctPolicyId);
            if (this.isDisplayPeriod)
            {
                sbSql.AppendFormat(GetYearPeriodFilter("T0"));
            }
            else
            {
                sbSql.AppendFormat(" and T0.FYEAR = {0} and T0.FPERIOD={1} ", this.hsDim.StartYear, this.hsDim.StartPeriod);
            }
            sbSql.AppendFormat(" group by DIM.FENTRYID,T0.FYEAR,T0.FPERIOD) RET ");
            sbSql.AppendFormat(" on (T.FDIMID = RET.FDimeEntryId and T.FYEAR = RET.fyear ");
            sbSql.AppendFormat(" and T.FPERIOD = RET.fperiod)");
            sbSql.AppendFormat(" when matched then update set ");
            sbSql.AppendFormat("   T.FINITPRICE = case T.FINITQTY when  0 then 0 ");
            sbSql.AppendFormat("   else Round(RET.FINITAMOUNT / T.FINITQTY, 10) end, ");
            sbSql.AppendFormat("   T.FINITAMOUNT = RET.FINITAMOUNT ");
            return sbSql.ToString();
        }

        /// <summary>
        /// 存货收发异动表更新
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string UpdateReceiveSendQty(string tableName)
        {
            // Fills the per-bill-type detail columns from the stock sequence table plus cost
            // adjustment bills. The inner query sums quantity and amount per dimension, bill type,
            // year, period and index entry. The outer query pivots those sums into columns, one
            // CASE per bill type or index entry, and regroups by dimension, and also by year and
            // period in period mode.
            var showRPFiled = isDisplayPeriod ? "  u0.FDIMEENTRYID,U0.Fyear,U0.Fperiod" : "u0.FDIMEENTRYID";
            // Without period display, the merge matches on dimension alone. That works because
            // every seed row of a dimension carries the same start year and period: sums from
            // periods 4 to 6 all land on the single row stamped period 4.
            var showRPWhere = isDisplayPeriod ? "  T.FDIMID=RET.FDIMEENTRYID and T.FYEAR=RET.FYEAR and T.FPERIOD=RET.FPERIOD " : " T.FDIMID=RET.FDIMEENTRYID ";

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" MERGE INTO {0} T ", tableName);
            sbSql.AppendFormat(" using (select U0.FDIMEENTRYID as FDIMEENTRYID,");
            // The production pick, return, in-stock and return-stock columns each collect three
            // bill ids; the other columns map one bill id each.
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('PRD_PickMtrl','SP_PickMtrl','REM_PickMtrl') THEN U0.FQTY ELSE 0 END) AS FPROPICKQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('PRD_PickMtrl','SP_PickMtrl','REM_PickMtrl') THEN U0.FAcctgAmount ELSE 0 END) AS FPROPICKAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'PRD_FeedMtrl' THEN U0.FQTY ELSE 0 END) AS FPROFEEDQTY,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'PRD_FeedMtrl' THEN U0.FAcctgAmount ELSE 0 END) AS FPROFEEDAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('PRD_ReturnMtrl','SP_ReturnMtrl','REM_ReturnMtrl') THEN U0.FQTY ELSE 0 END) AS FPRORETURNQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('PRD_ReturnMtrl','SP_ReturnMtrl','REM_ReturnMtrl') THEN U0.FAcctgAmount ELSE 0 END) AS FPRORETURNAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'SUB_PickMtrl' THEN U0.FQTY ELSE 0 END) AS FSUBPICKQTY,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'SUB_PickMtrl' THEN U0.FAcctgAmount ELSE 0 END) AS FSUBPICKAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'SUB_FEEDMTRL' THEN U0.FQTY ELSE 0 END) AS FSUBSIQTY, ");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'SUB_FEEDMTRL' THEN U0.FAcctgAmount ELSE 0 END) AS FSUBSIAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'SUB_RETURNMTRL' THEN U0.FQTY ELSE 0 END) AS FSUBRETURNQTY,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'SUB_RETURNMTRL' THEN U0.FAcctgAmount ELSE 0 END) AS FSUBRETURNAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('PRD_INSTOCK','SP_InStock','REM_INSTOCK') THEN U0.FQTY ELSE 0 END) AS FPROINSTOCKQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('PRD_INSTOCK','SP_InStock','REM_INSTOCK') THEN U0.FAcctgAmount ELSE 0 END) AS FPROINSTOCKAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('PRD_RetStock','REM_OUTSTOCK','SP_OUTSTOCK') THEN U0.FQTY ELSE 0 END) AS FPRORETSTOCKQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('PRD_RetStock','REM_OUTSTOCK','SP_OUTSTOCK') THEN U0.FAcctgAmount ELSE 0 END) AS FPRORETSTOCKAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'SAL_OUTSTOCK' THEN U0.FQTY ELSE 0 END) AS FSALOUTSTOCKQTY,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'SAL_OUTSTOCK' THEN U0.FAcctgAmount ELSE 0 END) AS FSALOUTSTOCKAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'SAL_RETURNSTOCK' THEN U0.FQTY ELSE 0 END) AS FSALRETSTOCKQTY,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'SAL_RETURNSTOCK' THEN U0.FAcctgAmount ELSE 0 END) AS FSALRETSTOCKAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_MISCELLANEOUS' THEN U0.FQTY ELSE 0 END) AS FOTHINSTOCKQTY,  ");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_MISCELLANEOUS' THEN U0.FAcctgAmount ELSE 0 END) AS FOTHINSTOCKAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_MisDelivery' THEN U0.FQTY ELSE 0 END) AS FOTHOUTSTOCKQTY,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_MisDelivery' THEN U0.FAcctgAmount ELSE 0 END) AS FOTHOUTSTOCKAMOUNT,");

            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_StockCountGain' THEN U0.FQTY ELSE 0 END) AS FSURPLUSQTY,");

            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_StockCountGain' THEN U0.FAcctgAmount ELSE 0 END) AS FSURPLUSAMOUNT,");

            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_StockCountLoss' THEN U0.FQTY ELSE 0 END) AS FLOSSQTY,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_StockCountLoss' THEN U0.FAcctgAmount ELSE 0 END) AS FLOSSAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'PUR_PropertyConvert' THEN U0.FQTY ELSE 0 END) AS FPPETRANSQTY,");

            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'SUB_EXCONSUME' THEN U0.FQTY ELSE 0 END) AS FSUBCHOUTQTY,");
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'SUB_EXCONSUME' THEN U0.FAcctgAmount ELSE 0 END) AS FSUBCHOUTAMT,");

            // Purchase and outsourcing purchase columns are chosen by FINDEXENTRYID rather than by
            // bill id. Index 1 and 45 go to FSTDPURREC, 2 and 46 to FSTDPURMRB, 35 to FSTDSUBPUR
            // and 39 to FSTDPUBMRB.
            sbSql.AppendFormat(" SUM(CASE WHEN (U0.FINDEXENTRYID in (1,45)) THEN U0.FQTY ELSE 0 END) AS FSTDPURRECQTY,");
            sbSql.AppendFormat(" SUM(CASE WHEN (U0.FINDEXENTRYID in (1,45)) THEN U0.FAcctgAmount ELSE 0 END) AS FSTDPURRECAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE WHEN (U0.FINDEXENTRYID in (2,46)) THEN U0.FQTY ELSE 0 END) AS FSTDPURMRBQTY,");
            sbSql.AppendFormat(" SUM(CASE WHEN (U0.FINDEXENTRYID in (2,46)) THEN U0.FAcctgAmount ELSE 0 END) AS FSTDPURMRBAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE WHEN (U0.FINDEXENTRYID=35) THEN U0.FQTY ELSE 0 END) AS FSTDSUBPURQTY,");

            sbSql.AppendFormat(" SUM(CASE WHEN (U0.FINDEXENTRYID=35) THEN U0.FAcctgAmount ELSE 0 END) AS FSTDSUBPURAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE WHEN (U0.FINDEXENTRYID=39) THEN U0.FQTY ELSE 0 END) AS FSTDPUBMRBQTY,");
            sbSql.AppendFormat(" SUM(CASE WHEN (U0.FINDEXENTRYID=39) THEN U0.FAcctgAmount ELSE 0 END) AS FSTDPUBMRBAMOUNT,");

            // Cost adjustment amounts use index 29 for FINSTOCKCOSTADJAMOUNT and 32 for
            // FOUTSTOCKCOSTADJAMOUNT. The index 32 sum is negated, and GetAdjustDataByPeriod
            // supplies its rows already negated with index 32. A bill adjustment of 80 therefore
            // arrives as -80 and ends as 0-(-80) = 80.
            sbSql.AppendFormat(" SUM(CASE WHEN (U0.FINDEXENTRYID=29) THEN U0.FAcctgAmount ELSE 0 END) AS FINSTOCKCOSTADJAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE WHEN (U0.FINDEXENTRYID=32) THEN 0-U0.FAcctgAmount ELSE 0 END) AS FOUTSTOCKCOSTADJAMOUNT,");
            // In period mode, year and period are selected so the merge can match on them. They
            // are placed before the last column because each CASE line before them ends with a
            // comma.
            if (this.isDisplayPeriod)
            {
                sbSql.AppendFormat(" U0.FYEAR,U0.FPERIOD,");
            }
            sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'PUR_PropertyConvert' THEN U0.FAcctgAmount ELSE 0 END) AS FPPETRANSAMOUNT");
            sbSql.AppendFormat(" FROM(");
            sbSql.AppendFormat(" SELECT DIM.FENTRYID AS FDIMEENTRYID,T0.FBILLFROMID as FBILLFROMID,T2.FYEAR,T2.FPERIOD,T0.FINDEXENTRYID,");
            sbSql.AppendFormat(" SUM(T0.FQTY) AS FQTY,SUM(T0.FAcctgAmount) AS FAcctgAmount FROM {0} T0 ", this.GetTable("T_HS_OutInStockSeq", "T_HS_OutInStockSeq_H", "V_HS_OutInStockSeq"));
            sbSql.AppendFormat(JoinDimTable2("T0"));
            sbSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FID = T0.FACCTGID ", "T_HS_OUTACCTG");
            sbSql.AppendFormat(" INNER JOIN {0} CALD ON CALD.FDIMENSIONID=T2.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            sbSql.AppendFormat(" WHERE cald.FACCTSYSTEMID={0} and cald.FFINORGID={1} and cald.FACCTPOLICYID={2} ",
                               this.hsDim.AcctSysId,
                               this.hsDim.AcctOrgId,
                               this.hsDim.AcctPolicyId);
            sbSql.AppendFormat(" {0} {1} ", GetYearPeriodFilter("T2"), GetNoStatistical("T0"));
            sbSql.AppendFormat(" GROUP BY DIM.FENTRYID,T0.FBILLFROMID,T2.Fyear,T2.Fperiod,T0.FINDEXENTRYID");

            // The union branch must return the same seven columns in the same order as the select
            // above. Its text ends with the WHERE clause, so the GROUP BY appended next closes it.
            sbSql.AppendFormat(" union all {0} ",
                               GetAdjustDataByPeriod());

            // This GROUP BY belongs to the adjustment branch. The parenthesis then closes U0, and
            // the outer grouping uses showRPFiled.
            sbSql.AppendFormat(" GROUP BY DIM.FENTRYID,T2.Fyear,T2.Fperiod ) U0 group by {0}) RET ", showRPFiled);
            sbSql.AppendFormat(" on {0} ", showRPWhere);
            // Only seeded rows are updated; detail sums with no matching seed row are dropped.
            sbSql.AppendFormat(" when matched then update set ");
            sbSql.AppendFormat(" T.FPROPICKQTY = RET.FPROPICKQTY,T.FPROPICKAMOUNT=RET.FPROPICKAMOUNT,T.FPROINSTOCKQTY=RET.FPROINSTOCKQTY,T.FPROINSTOCKAMOUNT=RET.FPROINSTOCKAMOUNT,");
            sbSql.AppendFormat(" T.FPROFEEDQTY=RET.FPROFEEDQTY,T.FPROFEEDAMOUNT=RET.FPROFEEDAMOUNT,T.FPRORETURNQTY=RET.FPRORETURNQTY,T.FPRORETURNAMOUNT=RET.FPRORETURNAMOUNT,");
            sbSql.AppendFormat(" T.FSUBPICKQTY=RET.FSUBPICKQTY,T.FSUBPICKAMOUNT=RET.FSUBPICKAMOUNT,T.FSUBSIQTY=RET.FSUBSIQTY,T.FSUBSIAMOUNT=RET.FSUBSIAMOUNT,");
            sbSql.AppendFormat(" T.FSUBRETURNQTY=RET.FSUBRETURNQTY,T.FSUBRETURNAMOUNT=RET.FSUBRETURNAMOUNT,");
            sbSql.AppendFormat(" T.FPRORETSTOCKQTY=RET.FPRORETSTOCKQTY,T.FPRORETSTOCKAMOUNT=RET.FPRORETSTOCKAMOUNT,T.FSALOUTSTOCKQTY=RET.FSALOUTSTOCKQTY,");
            sbSql.AppendFormat(" T.FSALOUTSTOCKAMOUNT=RET.FSALOUTSTOCKAMOUNT,T.FSALRETSTOCKQTY=RET.FSALRETSTOCKQTY,T.FSALRETSTOCKAMOUNT=RET.FSALRETSTOCKAMOUNT,");
            sbSql.AppendFormat(" T.FOTHINSTOCKQTY=RET.FOTHINSTOCKQTY,T.FOTHINSTOCKAMOUNT=RET.FOTHINSTOCKAMOUNT,");
            sbSql.AppendFormat(" T.FOTHOUTSTOCKQTY=RET.FOTHOUTSTOCKQTY,T.FOTHOUTSTOCKAMOUNT=RET.FOTHOUTSTOCKAMOUNT,");
            sbSql.AppendFormat(" T.FSURPLUSQTY=RET.FSURPLUSQTY,T.FSURPLUSAMOUNT=RET.FSURPLUSAMOUNT,T.FLOSSQTY=RET.FLOSSQTY,T.FLOSSAMOUNT=RET.FLOSSAMOUNT,");
            sbSql.AppendFormat(" T.FPPETRANSQTY=RET.FPPETRANSQTY,T.FPPETRANSAMOUNT=RET.FPPETRANSAMOUNT,");
            sbSql.AppendFormat(" T.FSTDPURRECQTY=RET.FSTDPURRECQTY,T.FSTDPURRECAMOUNT=RET.FSTDPURRECAMOUNT,T.FSTDPURMRBQTY=RET.FSTDPURMRBQTY,T.FSTDPURMRBAMOUNT=RET.FSTDPURMRBAMOUNT,");
            sbSql.AppendFormat(" T.FSTDSUBPURQTY=RET.FSTDSUBPURQTY,T.FSTDSUBPURAMOUNT=RET.FSTDSUBPURAMOUNT,T.FSTDPUBMRBQTY=RET.FSTDPUBMRBQTY,T.FSTDPUBMRBAMOUNT=RET.FSTDPUBMRBAMOUNT,");
            sbSql.AppendFormat(" T.FINSTOCKCOSTADJAMOUNT=RET.FINSTOCKCOSTADJAMOUNT,T.FOUTSTOCKCOSTADJAMOUNT=RET.FOUTSTOCKCOSTADJAMOUNT,");
            sbSql.AppendFormat(" T.FSUBCHOUTQTY=RET.FSUBCHOUTQTY,T.FSUBCHOUTAMT=RET.FSUBCHOUTAMT");
            return sbSql.ToString();
        }

        /// <summary>
        /// 期末结存&&期末结存屋价格&&期末结存金额
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string UpdateEndData(string tableName)
        {
            // Computes closing quantity, amount and price for every row from the opening values
            // and the subtotals, so it must follow every subtotal update. Quantity is opening +
            // FPURQTY - FPROPLYQTY - FSUBPLYQTY + FCMPLINSTOCKQTY - FSALQTY + FTRANSFERQTY +
            // FINVQTY, then assembly, status conversion, stock conversion and lot adjustment in
            // minus out, + other in - other out - FSUBCHOUTQTY. Amount uses the same terms plus
            // FADJUSTMENTAMOUNT.
            var sbSql = new StringBuilder();
            //期末数量
            var sbQtySql = @" isnull(FINITQTY,0)+ isnull(FPURQTY,0)-isnull(FPROPLYQTY,0)-isnull(FSUBPLYQTY,0)+isnull(FCMPLINSTOCKQTY,0)-isnull(FSALQTY,0) 
             +isnull(FTRANSFERQTY,0)+isnull(FINVQTY,0)-isnull(FASSEMOUTQTY,0)+isnull(FASSEMINQTY,0)-isnull(FSSCOUTQTY,0)+isnull(FSSCINQTY,0)- 
            isnull(FSKCOUTQTY,0)+isnull(FSKCINQTY,0)-isnull(FLOTADJOUTQTY,0)+isnull(FLOTADJINQTY,0)+isnull(FOTHINSTOCKQTY,0)-isnull(FOTHOUTSTOCKQTY,0)-isnull(FSUBCHOUTQTY,0)";

            //期末金额
            var sbAmountSql = @" isnull(FINITAMOUNT,0)+isnull(FPURAMOUNT,0)-isnull(FPROPLYAMOUNT,0)-isnull(FSUBPLYAMOUNT,0)+isnull(FCMPLINSTOCKAMOUNT,0) 
            -isnull(FSALAMOUNT,0)+isnull(FTRANSFERAMOUNT,0)+isnull(FINVAMOUNT,0)+isnull(FADJUSTMENTAMOUNT,0)-isnull(FASSEMOUTAMOUNT,0)+ 
            isnull(FASSEMINAMOUNT,0)-isnull(FSSCOUTAMOUNT,0)+isnull(FSSCINAMOUNT,0)-isnull(FSKCOUTAMOUNT,0)+isnull(FSKCINAMOUNT,0)+isnull(FLOTADJINAMOUNT,0) 
            -isnull(FLOTADJOUTAMOUNT,0)+isnull(FOTHINSTOCKAMOUNT,0)-isnull(FOTHOUTSTOCKAMOUNT,0)-isnull(FSUBCHOUTAMT,0)";
            sbSql.AppendFormat(" update {0} set ", tableName);
            // With FINITQTY 100, FPURQTY 50, FSALQTY 30 and every other column 0, FENDQTY is 120.
            // With amounts 2500, 1300 and 750, FENDAMOUNT is 3050 and FENDPRICE is
            // Round(3050/120,10) = 25.4166666667.
            sbSql.AppendFormat(" FENDQTY =({0}),", sbQtySql);
            sbSql.AppendFormat(" FENDAMOUNT = ({0}),", sbAmountSql);
            // A zero closing quantity gives price 0 even if an amount remains, for example one
            // left by a cost adjustment alone.
            sbSql.AppendFormat(" FENDPRICE = case when  ({0})=0 then 0", sbQtySql);
            sbSql.AppendFormat(" else round(({0})/({1}),10) end ", sbAmountSql, sbQtySql);
            return sbSql.ToString();
        }

        /// <summary>
        /// Fills the paired out and in columns for transfers, assembly, status conversion, stock
        /// conversion and lot adjustment. A sequence row with FINOUTINDEX 0 sends its sums to the
        /// OUT columns, and one with 1 sends them to the IN columns. The four transfer bill ids are
        /// treated alike, so direction comes only from that index.
        /// </summary>
        public string UpdateTransferAndOthQtyAmount(string tableName)
        {
            var showRPFiled = isDisplayPeriod ? "  u0.FDIMEENTRYID,U0.Fyear,U0.Fperiod" : "u0.FDIMEENTRYID";
            var showRPWhere = isDisplayPeriod ? "  T.FDIMID=RET.FDIMEENTRYID and T.FYEAR=RET.FYEAR and T.FPERIOD=RET.FPERIOD " : " T.FDIMID=RET.FDIMEENTRYID ";

            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" MERGE INTO {0} T ", tableName);
            sbSql.AppendFormat(" using (select U0.FDIMEENTRYID as FDIMEENTRYID,");

            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('STK_TRANSFERIN','STK_TRANSFEROUT','STK_TransferDirect','REM_TransferDirect') and U0.FINOUTINDEX=0 THEN U0.FQTY ELSE 0 END) AS FTRANSOUTSTOCKQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('STK_TRANSFERIN','STK_TRANSFEROUT','STK_TransferDirect','REM_TransferDirect') and U0.FINOUTINDEX=0 THEN U0.FAcctgAmount ELSE 0 END) AS FTRANSOUTSTOCKAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_AssembledApp' and U0.FINOUTINDEX=0 THEN U0.FQTY ELSE 0 END) AS FASSEMOUTQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_AssembledApp' and U0.FINOUTINDEX=0 THEN U0.FAcctgAmount ELSE 0 END) AS FASSEMOUTAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_StatusConvert' and U0.FINOUTINDEX=0 THEN U0.FQTY ELSE 0 END) AS FSSCOUTQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_StatusConvert' and U0.FINOUTINDEX=0 THEN U0.FAcctgAmount ELSE 0 END) AS FSSCOUTAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_StockConvert' and U0.FINOUTINDEX=0 THEN U0.FQTY ELSE 0 END) AS FSKCOUTQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_StockConvert' and U0.FINOUTINDEX=0 THEN U0.FAcctgAmount ELSE 0 END) AS FSKCOUTAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_LOTADJUST' and U0.FINOUTINDEX=0 THEN U0.FQTY ELSE 0 END) AS FLOTADJOUTQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_LOTADJUST' and U0.FINOUTINDEX=0 THEN U0.FAcctgAmount ELSE 0 END) AS FLOTADJOUTAMOUNT,");

            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('STK_TRANSFERIN','STK_TRANSFEROUT','STK_TransferDirect','REM_TransferDirect') and U0.FINOUTINDEX=1 THEN U0.FQTY ELSE 0 END) AS FTRANSINSTOCKQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('STK_TRANSFERIN','STK_TRANSFEROUT','STK_TransferDirect','REM_TransferDirect') and U0.FINOUTINDEX=1 THEN U0.FAcctgAmount ELSE 0 END) AS FTRANSINSTOCKAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_AssembledApp' and U0.FINOUTINDEX=1 THEN U0.FQTY ELSE 0 END) AS FASSEMINQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_AssembledApp' and U0.FINOUTINDEX=1 THEN U0.FAcctgAmount ELSE 0 END) AS FASSEMINAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_StatusConvert' and U0.FINOUTINDEX=1 THEN U0.FQTY ELSE 0 END) AS FSSCINQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_StatusConvert' and U0.FINOUTINDEX=1 THEN U0.FAcctgAmount ELSE 0 END) AS FSSCINAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_StockConvert' and U0.FINOUTINDEX=1 THEN U0.FQTY ELSE 0 END) AS FSKCINQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_StockConvert' and U0.FINOUTINDEX=1  THEN U0.FAcctgAmount ELSE 0 END) AS FSKCINAMOUNT,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_LOTADJUST' and U0.FINOUTINDEX=1 THEN U0.FQTY ELSE 0 END) AS FLOTADJINQTY,");
            sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID='STK_LOTADJUST' and U0.FINOUTINDEX=1 THEN U0.FAcctgAmount ELSE 0 END) AS FLOTADJINAMOUNT,");

            if (this.isDisplayPeriod)
            {
                sbSql.AppendFormat(" U0.FYEAR,U0.FPERIOD,");
            }
            // The constant column ext closes the select list, because every CASE line above ends
            // with a comma.
            sbSql.AppendFormat(" 1 ext FROM(");
            sbSql.AppendFormat(" SELECT DIM.FENTRYID AS FDIMEENTRYID,T0.FBILLFROMID as FBILLFROMID,T2.FYEAR,T2.FPERIOD,T0.FINOUTINDEX,");
            sbSql.AppendFormat(" SUM(T0.FQTY) AS FQTY,SUM(T0.FAcctgAmount) AS FAcctgAmount FROM {0} T0 ", this.GetTable("T_HS_OutInStockSeq", "T_HS_OutInStockSeq_H", "V_HS_OutInStockSeq"));
            sbSql.AppendFormat(JoinDimTable2("T0"));
            sbSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FID = T0.FACCTGID ", "T_HS_OUTACCTG");
            sbSql.AppendFormat(" INNER JOIN {0} CALD ON CALD.FDIMENSIONID=T2.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            sbSql.AppendFormat(" WHERE cald.FACCTSYSTEMID={0} and cald.FFINORGID={1} and cald.FACCTPOLICYID={2}", this.hsDim.AcctSysId, this.hsDim.AcctOrgId, this.hsDim.AcctPolicyId);
            // Unlike UpdateReceiveSendQty, there is no adjustment-bill union here; only sequence
            // rows that pass GetNoStatistical count.
            sbSql.AppendFormat(" {0} {1}", GetYearPeriodFilter("T2"), GetNoStatistical("T0"));
            sbSql.AppendFormat(" GROUP BY DIM.FENTRYID,T0.FBILLFROMID,T2.Fyear,T2.Fperiod,T0.FINOUTINDEX ) U0 group by {0} ) RET ", showRPFiled);
            sbSql.AppendFormat(" on {0} ", showRPWhere);

            sbSql.AppendFormat(" when matched then update set ");
            sbSql.AppendFormat(" T.FTRANSOUTSTOCKQTY=RET.FTRANSOUTSTOCKQTY,T.FTRANSOUTSTOCKAMOUNT=RET.FTRANSOUTSTOCKAMOUNT,T.FASSEMOUTQTY=RET.FASSEMOUTQTY,");
            sbSql.AppendFormat(" T.FASSEMOUTAMOUNT=RET.FASSEMOUTAMOUNT,T.FSSCOUTQTY=RET.FSSCOUTQTY,T.FSSCOUTAMOUNT=RET.FSSCOUTAMOUNT,T.FSKCOUTQTY=RET.FSKCOUTQTY,");
            sbSql.AppendFormat(" T.FSKCOUTAMOUNT=RET.FSKCOUTAMOUNT,T.FLOTADJOUTQTY=RET.FLOTADJOUTQTY,T.FLOTADJOUTAMOUNT=RET.FLOTADJOUTAMOUNT,");
            sbSql.AppendFormat(" T.FTRANSINSTOCKQTY=RET.FTRANSINSTOCKQTY,T.FTRANSINSTOCKAMOUNT=RET.FTRANSINSTOCKAMOUNT,T.FASSEMINQTY=RET.FASSEMINQTY,");
            sbSql.AppendFormat(" T.FASSEMINAMOUNT=RET.FASSEMINAMOUNT,T.FSSCINQTY=RET.FSSCINQTY,T.FSSCINAMOUNT=RET.FSSCINAMOUNT,T.FSKCINQTY=RET.FSKCINQTY,");
            sbSql.AppendFormat(" T.FSKCINAMOUNT=RET.FSKCINAMOUNT,T.FLOTADJINQTY=RET.FLOTADJINQTY,T.FLOTADJINAMOUNT=RET.FLOTADJINAMOUNT ");
            return sbSql.ToString();
        }

        /// <summary>
        /// A single-direction variant. The WHERE keeps only rows whose FINOUTINDEX equals
        /// inOutIndex. The CASE list and the update set fill the OUT columns for 0 and the IN
        /// columns for any other value. Running it once with 0 and once with 1 fills the same
        /// columns as the overload without an index.
        /// </summary>
        public string UpdateTransferAndOthQtyAmount(string tableName, int inOutIndex)
        {

            var showRPFiled = isDisplayPeriod ? "  u0.FDIMEENTRYID,U0.Fyear,U0.Fperiod" : "u0.FDIMEENTRYID";
            var showRPWhere = isDisplayPeriod ? "  T.FDIMID=RET.FDIMEENTRYID and T.FYEAR=RET.FYEAR and T.FPERIOD=RET.FPERIOD " : " T.FDIMID=RET.FDIMEENTRYID ";
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" MERGE INTO {0} T ", tableName);
            sbSql.AppendFormat(" using (select U0.FDIMEENTRYID as FDIMEENTRYID,");

            if (inOutIndex == 0)
            {
                sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('STK_TRANSFERIN','STK_TRANSFEROUT','STK_TransferDirect','REM_TransferDirect')  THEN U0.FQTY ELSE 0 END) AS FTRANSOUTSTOCKQTY,");
                sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('STK_TRANSFERIN','STK_TRANSFEROUT','STK_TransferDirect','REM_TransferDirect')  THEN U0.FAcctgAmount ELSE 0 END) AS FTRANSOUTSTOCKAMOUNT,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_AssembledApp' THEN U0.FQTY ELSE 0 END) AS FASSEMOUTQTY,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_AssembledApp' THEN U0.FAcctgAmount ELSE 0 END) AS FASSEMOUTAMOUNT,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_StatusConvert' THEN U0.FQTY ELSE 0 END) AS FSSCOUTQTY,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_StatusConvert' THEN U0.FAcctgAmount ELSE 0 END) AS FSSCOUTAMOUNT,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_StockConvert' THEN U0.FQTY ELSE 0 END) AS FSKCOUTQTY,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_StockConvert' THEN U0.FAcctgAmount ELSE 0 END) AS FSKCOUTAMOUNT,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_LOTADJUST' THEN U0.FQTY ELSE 0 END) AS FLOTADJOUTQTY,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_LOTADJUST' THEN U0.FAcctgAmount ELSE 0 END) AS FLOTADJOUTAMOUNT,");
            }
            else
            {
                sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('STK_TRANSFERIN','STK_TRANSFEROUT','STK_TransferDirect','REM_TransferDirect')  THEN U0.FQTY ELSE 0 END) AS FTRANSINSTOCKQTY,");
                sbSql.AppendFormat(" SUM(CASE  WHEN FBILLFROMID in('STK_TRANSFERIN','STK_TRANSFEROUT','STK_TransferDirect','REM_TransferDirect')  THEN U0.FAcctgAmount ELSE 0 END) AS FTRANSINSTOCKAMOUNT,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_AssembledApp' THEN U0.FQTY ELSE 0 END) AS FASSEMINQTY,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_AssembledApp' THEN U0.FAcctgAmount ELSE 0 END) AS FASSEMINAMOUNT,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_StatusConvert' THEN U0.FQTY ELSE 0 END) AS FSSCINQTY,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_StatusConvert' THEN U0.FAcctgAmount ELSE 0 END) AS FSSCINAMOUNT,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_StockConvert' THEN U0.FQTY ELSE 0 END) AS FSKCINQTY,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_StockConvert' THEN U0.FAcctgAmount ELSE 0 END) AS FSKCINAMOUNT,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_LOTADJUST' THEN U0.FQTY ELSE 0 END) AS FLOTADJINQTY,");
                sbSql.AppendFormat(" SUM(CASE FBILLFROMID WHEN 'STK_LOTADJUST' THEN U0.FAcctgAmount ELSE 0 END) AS FLOTADJINAMOUNT,");
            }

            if (this.isDisplayPeriod)
            {
                sbSql.AppendFormat(" U0.FYEAR,U0.FPERIOD,");
            }
            sbSql.AppendFormat(" 1 ext FROM(");
            sbSql.AppendFormat(" SELECT DIM.FENTRYID AS FDIMEENTRYID,T0.FBILLFROMID as FBILLFROMID,T2.FYEAR,T2.FPERIOD,");
            sbSql.AppendFormat(" SUM(T0.FQTY) AS FQTY,SUM(T0.FAcctgAmount) AS FAcctgAmount FROM {0} T0 ", this.GetTable("T_HS_OutInStockSeq", "T_HS_OutInStockSeq_H", "V_HS_OutInStockSeq"));
            sbSql.AppendFormat(JoinDimTable2("T0"));
            sbSql.AppendFormat(" INNER JOIN {0} T2 ON T2.FID = T0.FACCTGID ", "T_HS_OUTACCTG");
            sbSql.AppendFormat(" INNER JOIN {0} CALD ON CALD.FDIMENSIONID=T2.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            sbSql.AppendFormat(" WHERE cald.FACCTSYSTEMID={0} and cald.FFINORGID={1} and cald.FACCTPOLICYID={2} and T0.FINOUTINDEX={3}",
                                this.hsDim.AcctSysId,
                                this.hsDim.AcctOrgId,
                                this.hsDim.AcctPolicyId,
                                inOutIndex);
            sbSql.AppendFormat(" {0} {1}", GetYearPeriodFilter("T2"), GetNoStatistical("T0"));
            sbSql.AppendFormat(" GROUP BY DIM.FENTRYID,T0.FBILLFROMID,T2.Fyear,T2.Fperiod ) U0 group by {0} ) RET ", showRPFiled);
            sbSql.AppendFormat(" on {0} ", showRPWhere);

            sbSql.AppendFormat(" when matched then update set ");
            if (inOutIndex == 0)
            {
                sbSql.AppendFormat(" T.FTRANSOUTSTOCKQTY=RET.FTRANSOUTSTOCKQTY,T.FTRANSOUTSTOCKAMOUNT=RET.FTRANSOUTSTOCKAMOUNT,T.FASSEMOUTQTY=RET.FASSEMOUTQTY,");
                sbSql.AppendFormat(" T.FASSEMOUTAMOUNT=RET.FASSEMOUTAMOUNT,T.FSSCOUTQTY=RET.FSSCOUTQTY,T.FSSCOUTAMOUNT=RET.FSSCOUTAMOUNT,T.FSKCOUTQTY=RET.FSKCOUTQTY,");
                sbSql.AppendFormat(" T.FSKCOUTAMOUNT=RET.FSKCOUTAMOUNT,T.FLOTADJOUTQTY=RET.FLOTADJOUTQTY,T.FLOTADJOUTAMOUNT=RET.FLOTADJOUTAMOUNT ");
            }
            else
            {
                sbSql.AppendFormat(" T.FTRANSINSTOCKQTY=RET.FTRANSINSTOCKQTY,T.FTRANSINSTOCKAMOUNT=RET.FTRANSINSTOCKAMOUNT,T.FASSEMINQTY=RET.FASSEMINQTY,");
                sbSql.AppendFormat(" T.FASSEMINAMOUNT=RET.FASSEMINAMOUNT,T.FSSCINQTY=RET.FSSCINQTY,T.FSSCINAMOUNT=RET.FSSCINAMOUNT,T.FSKCINQTY=RET.FSKCINQTY,");
                sbSql.AppendFormat(" T.FSKCINAMOUNT=RET.FSKCINAMOUNT,T.FLOTADJINQTY=RET.FLOTADJINQTY,T.FLOTADJINAMOUNT=RET.FLOTADJINAMOUNT ");
            }
            return sbSql.ToString();
        }

        /// <summary>
        /// 调整金额
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string UpdateAdjData(string tableName)
        {
            // FADJUSTMENTAMOUNT is in-stock adjustment minus out-stock adjustment: 120 in and 80
            // out give 40. UpdateEndData adds it to the closing amount only, never to the
            // quantity.
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(" update {0} set", tableName);
            sbSql.AppendFormat(" FADJUSTMENTAMOUNT=FINSTOCKCOSTADJAMOUNT-FOUTSTOCKCOSTADJAMOUNT");

            return sbSql.ToString();
        }


        /// <summary>
        /// Net transfer is in minus out: 30 in and 10 out give FTRANSFERQTY 20, which UpdateEndData
        /// adds to the closing quantity. Rows without transfers get 0, because both columns default
        /// to 0.
        /// </summary>
        public string UpdateTransferData(string tableName)
        {
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(" update {0} set ", tableName);
            sbSql.AppendFormat(" FTRANSFERQTY = FTRANSINSTOCKQTY-isnull(FTRANSOUTSTOCKQTY,0),");
            sbSql.AppendFormat(" FTRANSFERAMOUNT=FTRANSINSTOCKAMOUNT-isnull(FTRANSOUTSTOCKAMOUNT,0) ");
            return sbSql.ToString();
        }

        /// <summary>
        /// The net count result is gain minus loss: a gain of 5 and a loss of 2 give FINVQTY 3,
        /// which UpdateEndData adds to the closing quantity.
        /// </summary>
        public string UpdateInvData(string tableName)
        {
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(" update {0} set ", tableName);
            sbSql.Append(" FINVQTY = FSURPLUSQTY-FLOSSQTY,");
            sbSql.Append(" FINVAMOUNT =FSURPLUSAMOUNT-FLOSSAMOUNT ");
            return sbSql.ToString();

        }

        /// <summary>
        /// 销售数量&金额
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string UpdateSaleData(string tableName)
        {
            // The sales total adds the outbound and return columns as they are stored: 100 and 20
            // give FSALQTY 120, which UpdateEndData subtracts from the closing quantity.
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(" update {0} set ", tableName);
            sbSql.Append(" FSALQTY = FSALOUTSTOCKQTY+FSALRETSTOCKQTY,");
            sbSql.Append(" FSALAMOUNT = FSALOUTSTOCKAMOUNT+FSALRETSTOCKAMOUNT ");
            return sbSql.ToString();

        }

        /// <summary>
        /// 转入库数量&金额
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string UpdateCmplInStockData(string tableName)
        {
            // Completion in-stock adds FPROINSTOCK, FPRORETSTOCK and the two index-based columns
            // FSTDSUBPUR and FSTDPUBMRB. UpdateEndData adds this total to the closing figures.
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(" update {0} set ", tableName);
            sbSql.Append(" FCMPLINSTOCKQTY = FPROINSTOCKQTY+FPRORETSTOCKQTY+FSTDSUBPURQTY+FSTDPUBMRBQTY,");
            sbSql.Append(" FCMPLINSTOCKAMOUNT = FPROINSTOCKAMOUNT+FPRORETSTOCKAMOUNT+FSTDSUBPURAMOUNT+FSTDPUBMRBAMOUNT ");
            return sbSql.ToString();
        }


        /// <summary>
        /// 委外加工发料数量&金额
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string UpdateSubSendData(string tableName)
        {

            // The outsourcing issue total is FSUBPICK + FSUBSI + FSUBRETURN as stored, and
            // UpdateEndData subtracts it from the closing figures.
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(" update {0} set ", tableName);
            sbSql.Append(" FSUBPLYQTY = FSUBPICKQTY+ FSUBSIQTY+FSUBRETURNQTY,");
            sbSql.Append(" FSUBPLYAMOUNT = FSUBPICKAMOUNT+FSUBSIAMOUNT+FSUBRETURNAMOUNT ");
            return sbSql.ToString();
        }

        /// <summary>
        /// 生产领用发料数量金额
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string UpdateProSendData(string tableName)
        {
            // The production issue total is FPROPICK + FPROFEED + FPRORETURN, which UpdateEndData
            // later subtracts from the closing figures.
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(" update {0} set ", tableName);
            sbSql.Append(" FPROPLYQTY = FPROPICKQTY+ FPROFEEDQTY+FPRORETURNQTY,");
            sbSql.Append(" FPROPLYAMOUNT = FPROPICKAMOUNT+FPROFEEDAMOUNT+FPRORETURNAMOUNT ");
            return sbSql.ToString();
        }

        /// <summary>
        /// 采购入库数量和金额
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string UpdatePurData(string tableName)
        {
            // The purchase total is FSTDPURREC + FSTDPURMRB + FPPETRANS: 60, 5 and 0 give 65,
            // which UpdateEndData adds to the closing quantity.
            var sbSql = new StringBuilder();
            sbSql.AppendFormat(" update {0} set ", tableName);
            sbSql.Append(" FPURQTY = FSTDPURRECQTY+FSTDPURMRBQTY+FPPETRANSQTY,");
            sbSql.Append(" FPURAMOUNT = FSTDPURRECAMOUNT+FSTDPURMRBAMOUNT+FPPETRANSAMOUNT");
            return sbSql.ToString();
        }
        /// <summary>
        /// 核算维度 和 关联维度的表join
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string JoinDimTable2(string tableName = "T0")
        {
            // The same dimension join as JoinDimTable, written on one line. The sequence-table
            // merges use it, so their DIM.FENTRYID is the same key as the seed rows' FDIMID.
            var sbSql = new StringBuilder();
            if (this.dispalyDimType == 0) //根据核算维度显示
            {
                sbSql.AppendFormat(" INNER JOIN {0} DIM ON {1}.FACCTGDIMEENTRYID = DIM.FENTRYID ", "T_HS_StockDimension", tableName);
            }
            else
            {
                sbSql.AppendFormat(" INNER JOIN {0} DIM ON {1}.FDIMEENTRYID = DIM.FENTRYID ", "T_HS_InivStockDimension", tableName);
            }
            return sbSql.ToString();
        }

        /// <summary>
        /// 根据是否不含库存调整和成本调整取相应的数量和金额
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string GetNoStatistical(string tableName = "T1")
        {
            // Returns extra AND conditions for a sequence alias, so it must follow an existing
            // WHERE. With the cost-allot option, a row counts only if FISSETTLE is '1', or if it
            // is neither a transfer-in nor a transfer-out bill and FISGENFORIOS is '0'; rows with
            // FOUTINSTOCKTYPE 12 are also removed. With the stock-adjust option, lot adjustment,
            // stock conversion and status conversion bills are removed. With neither option, the
            // result is empty.
            var sbSql = new StringBuilder();
            if (this.chxNoCostAllot)
            {
                sbSql.AppendFormat(" and ({0}.FISSETTLE = '1' or ({0}.FBILLFROMID <> 'STK_TRANSFERIN' and {0}.FBILLFROMID <> 'STK_TRANSFEROUT' and {0}.FISGENFORIOS = '0')) ", tableName);
                sbSql.AppendFormat(" and {0}.FOUTINSTOCKTYPE<>'{1}' ", tableName, 12);
            }
            if (this.chxNoStockAdj)
            {
                sbSql.AppendFormat(" and {0}.FBILLFROMID not in ('{1}',", tableName, "STK_LOTADJUST");
                sbSql.AppendFormat(" '{0}','{1}') ", "STK_StockConvert", "STK_StatusConvert");
            }
            return sbSql.ToString();
        }



        /// <summary>
        /// 删除数量、金额均为0的情形
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private string CleanAllZeroRow(string tableName)
        {
            // Deletes rows where every quantity and amount column, opening and closing included,
            // is 0. A dimension seeded only by records that net to zero therefore never reaches
            // the report. Prices are not tested; the updates above set them to 0 whenever the
            // matching quantity is 0.
            return string.Format(@" delete {0} where 
                                                          FINITQTY=0  AND  FINITAMOUNT=0  AND --期初结存&数量、金额
                                                          FPURQTY=0  AND FPURAMOUNT=0  AND  
                                                          FSTDPURRECQTY=0  AND FSTDPURRECAMOUNT=0  AND 
                                                          FSTDPURMRBQTY=0  AND FSTDPURMRBAMOUNT=0  AND 
                                                          FSTDSUBPURQTY=0  AND FSTDSUBPURAMOUNT=0  AND 
                                                          FSTDPUBMRBQTY=0  AND FSTDPUBMRBAMOUNT=0  AND 
                                                          FPROPLYQTY=0  AND FPROPLYAMOUNT=0  AND  
                                                          FPROPICKQTY=0  AND FPROPICKAMOUNT=0  AND 
                                                          FPROFEEDQTY=0  AND FPROFEEDAMOUNT=0  AND  
                                                          FPRORETURNQTY=0  AND FPRORETURNAMOUNT=0  AND 
                                                          FSUBPLYQTY=0  AND FSUBPLYAMOUNT=0  AND 
                                                          FSUBPICKQTY=0  AND FSUBPICKAMOUNT=0  AND 
                                                          FSUBSIQTY=0  AND FSUBSIAMOUNT=0  AND 
                                                          FSUBRETURNQTY=0  AND  FSUBRETURNAMOUNT=0  AND 
                                                          FCMPLINSTOCKQTY=0  AND FCMPLINSTOCKAMOUNT=0  AND 
                                                          FPROINSTOCKQTY=0  AND FPROINSTOCKAMOUNT=0  AND 
                                                          FPRORETSTOCKQTY=0  AND FPRORETSTOCKAMOUNT=0  AND 
                                                          FSALQTY=0  AND FSALAMOUNT=0  AND  
                                                          FSALOUTSTOCKQTY=0  AND FSALOUTSTOCKAMOUNT=0  AND 
                                                          FSALRETSTOCKQTY=0  AND FSALRETSTOCKAMOUNT=0  AND 
                                                          FOTHINSTOCKQTY=0  AND FOTHINSTOCKAMOUNT=0  AND 
                                                          FOTHOUTSTOCKQTY=0  AND FOTHOUTSTOCKAMOUNT=0  AND  
                                                          FINVQTY=0  AND FINVAMOUNT=0  AND 
                                                          FSURPLUSQTY=0  AND FSURPLUSAMOUNT=0  AND 
                                                          FLOSSQTY=0  AND FLOSSAMOUNT=0  AND  
                                                          FTRANSFERQTY=0  AND FTRANSFERAMOUNT=0  AND 
                                                          FTRANSINSTOCKQTY=0  AND FTRANSINSTOCKAMOUNT=0  AND 
                                                          FTRANSOUTSTOCKQTY=0  AND FTRANSOUTSTOCKAMOUNT=0  AND 
                                                          FADJUSTMENTAMOUNT=0  AND --调整金额
                                                          FINSTOCKCOSTADJAMOUNT=0  AND --入库成本调整金额
                                                          FOUTSTOCKCOSTADJAMOUNT=0  AND --出库成本调整金额
                                                          FPPETRANSQTY=0  AND FPPETRANSAMOUNT=0  AND  
                                                          FENDQTY=0  AND FENDAMOUNT=0  AND 
                                                          FASSEMOUTQTY=0  AND FASSEMOUTAMOUNT=0  AND 
                                                          FASSEMINQTY=0  AND FASSEMINAMOUNT=0  AND 
                                                          FSSCOUTQTY=0  AND FSSCOUTAMOUNT=0  AND 
                                                          FSSCINQTY=0  AND FSSCINAMOUNT=0  AND  
                                                          FSKCOUTQTY=0  AND FSKCOUTAMOUNT=0  AND 
                                                          FSKCINQTY=0  AND FSKCINAMOUNT=0  AND 
                                                          FLOTADJINQTY=0  AND FLOTADJINAMOUNT=0  AND --批号调整&入库数量 出库成本调整金额
                                                          FLOTADJOUTQTY=0  AND FLOTADJOUTAMOUNT=0  AND 
                                                          FSUBCHOUTQTY=0  AND FSUBCHOUTAMT=0    ",
                                                      tableName);
        }

        /// <summary>
        /// Virtual; returns the adjustment-bill branch of UpdateReceiveSendQty's union. Only bills
        /// of the selected system, organization and policy are read, with status C and forbid
        /// status A, and with FBUSINESSTYPE '0' or FISACCTGGENERATE '1'. Each row has quantity 0,
        /// index 32 and the negated entry amount. The caller appends the GROUP BY, so an override
        /// must end with its WHERE clause and keep the column order.
        /// </summary>
        protected virtual string GetAdjustDataByPeriod()
        {
            var sbSql = new StringBuilder();
            JSONObject dic = CommonFunction.GetPeriodDate(Context, hsDim.AcctPolicyId, hsDim.StartYear, hsDim.StartPeriod);
            // The date window runs from the start date of the first period to the end date of the
            // last, both read from the policy's period calendar.
            DateTime startDate = DateTime.Parse(((Dictionary<string, object>)dic)["startDate"].ToString());

            JSONObject dic1 = CommonFunction.GetPeriodDate(Context, hsDim.AcctPolicyId, hsDim.EndYear, hsDim.EndPeriod);
            DateTime endDate = DateTime.Parse(((Dictionary<string, object>)dic1)["endDate"].ToString());

            // Year and period come from the bill's own accounting record T2, while the date window
            // only limits which bills are read.
            sbSql.AppendFormat(" select DIM.FENTRYID AS FDIMEENTRYID,'HS_AdjustmentBill' as FBILLFROMID,T2.FYEAR,T2.FPERIOD,32 as FINDEXENTRYID,");
            sbSql.AppendFormat(" 0 as FQTY,");
            sbSql.AppendFormat(" 0-sum(ADJENTRY.FADJUSTMENTAMOUNT) as FAcctgAmount");
            sbSql.AppendFormat(" from {0} T0 ", "T_HS_AdjustmentBill");
            sbSql.AppendFormat("  inner join {0} ADJENTRY ", "T_HS_AdjustmentBillEntry");
            sbSql.AppendFormat("   on T0.FID = ADJENTRY.FID ");
            sbSql.AppendFormat("  inner join {0} T2 ", "T_HS_OUTACCTG");
            sbSql.AppendFormat("   on T2.FID = T0.FACCTGID ");
            // The DIM alias is joined on the adjustment entry, giving the same key the outer merge
            // matches.
            sbSql.AppendFormat(JoinDimTable("ADJENTRY"));
            sbSql.AppendFormat(" where T0.FACCTGSYSTEMID = {0} ", this.hsDim.AcctSysId);
            sbSql.AppendFormat("   and T0.FACCTORGID = {0} ", this.hsDim.AcctOrgId);
            sbSql.AppendFormat("   and T0.FACCTPOLICYID = {0} ", this.hsDim.AcctPolicyId);
            sbSql.AppendFormat("  and ( T0.FBUSINESSTYPE = '0' or T0.FISACCTGGENERATE = '1' )");
            sbSql.AppendFormat("  and T0.FDATE >= {0} ", DateTimeFormatUtils.ToKSQlFormat(startDate));
            sbSql.AppendFormat("  and T0.FDATE <= {0} ", DateTimeFormatUtils.ToKSQlFormat(endDate));
            sbSql.AppendFormat("  and T0.FDOCUMENTSTATUS = '{0}' and T0.FFORBIDSTATUS = '{1}' ", DocumentStatus.C, ForbidStatus.A);

            return sbSql.ToString();
        }

        /// <summary>
        /// Adds in-transit opening balances to the opening columns. This happens only when the
        /// cost-allot option is set and the in-transit parameter is started for the dimension
        /// resolved from system, organization and policy; otherwise null is returned. Balances are
        /// read through the accounting record named in FNEXTACCTGID and only reach rows already
        /// seeded in the temp table.
        /// </summary>
        private List<SqlObject> GetTransOutNotInBalance(string tableName)
        {
            if (!chxNoCostAllot)
            {
                return null;
            }

            long dimID = CommonFunction.GetDimensionIDByAcctPolicy(this.Context, this.hsDim.AcctSysId, this.hsDim.AcctOrgId, this.hsDim.AcctPolicyId);

            bool isStart = CommonFunction.GetTransOutNotInParaIsStart(this.Context, dimID);

            if (!isStart)
            {
                return null;
            }

            //在途期初
            var batchSql = new List<SqlObject>();

            // dimField picks the balance column for the current mode. The ON clause below matches
            // the temp FDIMID on it in mode 1, and on FACCTGDIMEENTRYID in mode 0.
            string dimField = this.dispalyDimType == 0 ? "FACCTGDIMEENTRYID" : "FDIMEENTRYID";
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" merge into {0} T using ( ", tableName);
            sb.AppendFormat("  select T0.{0} FIMEENTRYID,T0.FACCTGDIMEENTRYID,Sum(T0.FQty) FINITQTY,Sum(FAMOUNT)FINITAMOUNT,T1.FYEAR,T1.FPERIOD ", dimField);
            sb.AppendFormat("  from  {0} T0 ", "T_HS_TRANSOUTNOTINBALANCE");
            sb.AppendFormat("  inner join {0} T1 on T0.FNEXTACCTGID = T1.FID ", "T_HS_OUTACCTG");
            sb.AppendFormat("  inner join {0} CALD on T1.FDIMENSIONID = CALD.FDIMENSIONID ", "T_HS_CALDIMENSIONS");
            sb.AppendFormat("  where T1.FDIMENSIONID={0} ", dimID);
            if (this.isDisplayPeriod)
            {

                GetYearPeriodFilter("T1");
            }
            else
            {

                // Outside period mode, only the start period's in-transit balances are read, like
                // the regular opening balance.
                sb.AppendFormat(" and T1.FYEAR = {0} and T1.FPERIOD = {1} ", this.hsDim.StartYear, this.hsDim.StartPeriod);
            }

            sb.AppendFormat(" group by T0.{0},T0.FACCTGDIMEENTRYID,T1.FYEAR,T1.FPERIOD ) RET ", dimField);
            sb.AppendFormat(" on (");
            if (this.dispalyDimType == 1)
            {
                sb.AppendFormat("  T.FDIMID = RET.FIMEENTRYID  ");
            }
            else
            {
                sb.AppendFormat("  T.FDIMID = RET.FACCTGDIMEENTRYID  ");
            }
            sb.AppendFormat(" and T.FYEAR = RET.FYEAR and T.FPERIOD = RET.FPERIOD )");
            // Values are added to what UpdateInitQty and UpdateInitPriceAmount wrote, so this must
            // run after them, and the price is recomputed from the combined totals. An existing 40
            // and 1000 plus 10 and 300 give 50, 1300 and a price of 26.
            sb.AppendFormat(" when matched then update set T.FINITQTY = T.FINITQTY+RET.FINITQTY,T.FINITAMOUNT = T.FINITAMOUNT+RET.FINITAMOUNT, ");
            sb.AppendFormat(" T.FINITPRICE = case T.FINITQTY+RET.FINITQTY when  0 then 0 else Round((RET.FINITAMOUNT+T.FINITAMOUNT) / (T.FINITQTY+RET.FINITQTY), 10) end ");

            batchSql.Add(new SqlObject(sb.ToString(), new List<SqlParam>()));

            return batchSql;
        }
        #endregion


        #region 内部结构

        /// <summary>
        /// 报表过滤条件
        /// </summary>
        private struct HSDim
        {
            /// <summary>
            /// Run parameters filled by InitPara: the accounting system, organization and policy
            /// ids that every query filters on, plus the inclusive start and end year/period of the
            /// window. The window is read by GetYearPeriodFilter, GetTable, GetAdjustDataByPeriod
            /// and the single-period branches.
            /// </summary>
            public long AcctSysId;
            public long AcctOrgId;
            public long AcctPolicyId;
            public int StartYear;
            public int StartPeriod;
            public int EndYear;
            public int EndPeriod;
        }
        #endregion
    }
}
