/*
 * Expands formula text for one pivot cell by filling blank or placeholder arguments of sjdata,
 * bgdata, fzdata, acct, acctCash, itemdatatype, dimp and custom function calls with values from
 * that cell, the pivot data model and the report property. GetFormulaInfo is the entry point: it
 * runs one regex pass per function name, hands each matched call text to a fill method, and then
 * runs the custom function pass over the whole result. The fill methods rewrite arguments by slot
 * position through Formula, reading the cell's year, period, period type and dimension list. They
 * also look up the report scheme and budget calendar in BaseDataDynamicObject. Most branches
 * depend on whether the report type is an account or a balance type and on whether the model has
 * more than one report cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.SyveDor.Pivot;
using Kingdee.BOS.SyveDor.SharedData;
using Kingdee.BOS.SyveDor.Util.Consts;
using Kingdee.BOS.SyveDor.Util.Expressions;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using System.Text.RegularExpressions;
using Kingdee.BOS.SyveDor.SharedData.Budget;

namespace Kingdee.BOS.SyveDor.Util
{
    public partial class PivotDataModelBuilder : AbstractDataModelBuilder
    {
        /// <summary>
        /// 获取公式
        /// </summary>
        /// <param name="formulaInfo"></param>
        /// <param name="cell"></param>
        /// <param name="pivotDataModel"></param>
        /// <param name="reportProperty"></param>
        /// <param name="isActual"></param>
        /// <returns></returns>
        private string GetFormulaInfo(string formulaInfo, PivotCell cell, PivotDataModel pivotDataModel, ReportProperty reportProperty, bool isActual, bool preActual)
        {
            //替换sjdata
            string sjdata = @"sjdata\(.*?\)";
            // Each pass hands the matched call text to a fill method and splices the returned text
            // in place of the match. Inside the lambda, formulaInfo still holds the text from
            // before this pass, because the assignment happens only after Regex.Replace returns,
            // so the Substring equals the match value. The lazy pattern ends a match at the first
            // ')', so a call whose arguments contain a closing parenthesis is cut there. The
            // sjdata pass keeps the default isSjData of true.
            formulaInfo = Regex.Replace(formulaInfo, sjdata, x => FillSjBgFzParameter(formulaInfo.Substring(x.Index, x.Length), cell, pivotDataModel, reportProperty, isActual), RegexOptions.IgnoreCase);
            //替换bgdata
            string bgdata = @"bgdata\(.*?\)";
            // bgdata and fzdata calls share the same filling with isSjData set to false, which
            // writes the budget scheme number into slot 1 and moves the currency to slot 11.
            formulaInfo = Regex.Replace(formulaInfo, bgdata, x => FillSjBgFzParameter(formulaInfo.Substring(x.Index, x.Length), cell, pivotDataModel, reportProperty, isActual, false), RegexOptions.IgnoreCase);
            //替换fzdata
            string fzdata = @"fzdata\(.*?\)";
            formulaInfo = Regex.Replace(formulaInfo, fzdata, x => FillSjBgFzParameter(formulaInfo.Substring(x.Index, x.Length), cell, pivotDataModel, reportProperty, isActual, false), RegexOptions.IgnoreCase);
            //替换acct()函数中的参数
            string acct = @"acct\(.*?\)";
            // acct and acctCash calls also get preActual and a null last argument. The acct
            // pattern does not match acctCash calls, because 'acct' must be followed directly by
            // '('.
            formulaInfo = Regex.Replace(formulaInfo, acct, x => FillAcctOrAcctCashParameter(formulaInfo.Substring(x.Index, x.Length), cell, pivotDataModel, reportProperty, isActual, preActual, null), RegexOptions.IgnoreCase);
            //替换acctcash()函数中的参数
            string acctcash = @"acctCash\(.*?\)";
            formulaInfo = Regex.Replace(formulaInfo, acctcash, x => FillAcctOrAcctCashParameter(formulaInfo.Substring(x.Index, x.Length), cell, pivotDataModel, reportProperty, isActual, preActual, null), RegexOptions.IgnoreCase);
            //替换itemdatatype()函数中的参数
            string itemdatatype = @"itemdatatype\(.*?\)";
            // itemdatatype calls are filled from the cell and the model only; isActual and the
            // report property take no part here.
            formulaInfo = Regex.Replace(formulaInfo, itemdatatype, x => FillItemDataTypeParameter(formulaInfo.Substring(x.Index, x.Length), cell, pivotDataModel, preActual), RegexOptions.IgnoreCase);
            //替换DIMP()函数中的参数
            string dimp = @"dimp\(.*?\)";
            // dimp calls need only the cell's dimension list. Custom functions are handled last,
            // on the text that all the regex passes have already rewritten.
            formulaInfo = Regex.Replace(formulaInfo, dimp, x => FillDimpParameter(formulaInfo.Substring(x.Index, x.Length), cell), RegexOptions.IgnoreCase);
            //替换自定义函数
            formulaInfo = FillCustomFuncParameter(formulaInfo, cell, pivotDataModel, reportProperty);
            return formulaInfo;
        }

        /// <summary>   
        /// 清除多余的空格 
        /// </summary>   
        /// <param name="res"></param>   
        /// <returns></returns>   
        private string ClearWhiteSpace(string res)
        {
            // Null, empty or blank input yields an empty string rather than null.
            if (string.IsNullOrWhiteSpace(res)) return string.Empty;
            // needTrim flips at every double quote, so spaces are dropped only outside quoted
            // text; for example, acct( "a b" , x ) becomes acct("a b",x). After an unmatched
            // quote, every later space is kept.
            bool needTrim = true;
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < res.Length; i++)
            {
                if (res[i] == '\"') { needTrim = !needTrim; sb.Append('\"'); continue; }
                if (res[i] == ' ' && needTrim == true) continue;
                sb.Append(res[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 填充自定义函数相关参数
        /// </summary>
        /// <param name="formulaInfo"></param>
        /// <param name="cell"></param>
        /// <param name="pivotDataModel"></param>
        /// <param name="reportProperty"></param>
        /// <returns></returns>
        private string FillCustomFuncParameter(string formulaInfo, PivotCell cell, PivotDataModel pivotDataModel, ReportProperty reportProperty)
        {
            // Any exception inside the loop is caught, and the formula is returned as far as it
            // had been rewritten by then, including a stripped '=' and any functions already
            // replaced before the failure.
            try
            {
                // When the trimmed text starts with '=', the first character is cut off before
                // parsing, and the returned formula keeps that cut.
                if (formulaInfo.TrimStart().StartsWith("="))
                {
                    formulaInfo = formulaInfo.Substring(1, formulaInfo.Length - 1);
                }
                // sbBefore rebuilds the call as written in the formula and sbAfter builds its
                // filled form. Both are cleared after each custom function so they can be reused
                // for the next one.
                StringBuilder sbBefore = new StringBuilder(256);
                StringBuilder sbAfter = new StringBuilder(256);
                Expression expression = new Expression(formulaInfo);
                // Only functions whose name matches an entry of allCustomeFuncs, ignoring case,
                // are rewritten; other functions found by the parser are left untouched.
                foreach (var func in expression.ListFunctions)
                {
                    //是自定义函数
                    if (pivotDataModel.allCustomeFuncs.Any(f => f.Name.Equals(func.Name, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        sbBefore.Append(func.Name + "(");
                        sbAfter.Append(func.Name + "(");
                        // index is the 1-based position of the argument and selects the matching
                        // parameter definition through GetParameterBySeq.
                        int index = 1;
                        foreach (var exp in func.Expressions)
                        {
                            sbBefore.Append(exp.Text + ",");
                            // An argument counts as blank when nothing is left after trimming
                            // spaces and double quotes, so both an empty argument and "" are
                            // filled. Any other argument is copied unchanged.
                            if (String.IsNullOrWhiteSpace(exp.Text.Trim().Trim('\"')))
                            {//填充维度值
                                CustomFunction customFunction = pivotDataModel.allCustomeFuncs.First(p => p.Name.Equals(func.Name, StringComparison.OrdinalIgnoreCase));
                                CustomFunctionParameter parameter = customFunction.GetParameterBySeq(index);
                                int lengthBeforeSwitch = sbAfter.Length;
                                // ParameterId picks the value kind: 1 and 2 give the budget period
                                // start and end dates, 3 gives the cell year, and 4 and 5 give the
                                // period. Any other id appends nothing and so falls through to the
                                // flex number.
                                switch (parameter.ParameterId)
                                {
                                    case 1:  //%开始日期%
                                        // Dates are filled only when the model has more than one
                                        // report cycle and the report is one of the four account
                                        // or balance types. Otherwise nothing is appended and the
                                        // flex number is used; an empty date from
                                        // GetStartDateAndEndDate has the same effect.
                                        if (pivotDataModel.PeriodInfo.ReportCycles != null && pivotDataModel.PeriodInfo.ReportCycles.Count() > 1)
                                        {
                                            if (reportProperty.ReportType == RptTempType.ActualAccount.GetHashCode() ||
                                                reportProperty.ReportType == RptTempType.BudgetAccount.GetHashCode() ||
                                                reportProperty.ReportType == RptTempType.ActualBalance.GetHashCode() ||
                                                reportProperty.ReportType == RptTempType.BudgetBalance.GetHashCode())
                                            {
                                                var date = GetStartDateAndEndDate(pivotDataModel, cell);
                                                if (!string.IsNullOrEmpty(date.Item1))
                                                {
                                                    sbAfter.Append("\"" + date.Item1 + "\"" + ",");
                                                }
                                            }
                                        }
                                        break;
                                    case 2:  //%结束日期%
                                        if (pivotDataModel.PeriodInfo.ReportCycles != null && pivotDataModel.PeriodInfo.ReportCycles.Count() > 1)
                                        {
                                            if (reportProperty.ReportType == RptTempType.ActualAccount.GetHashCode() ||
                                                reportProperty.ReportType == RptTempType.BudgetAccount.GetHashCode() ||
                                                reportProperty.ReportType == RptTempType.ActualBalance.GetHashCode() ||
                                                reportProperty.ReportType == RptTempType.BudgetBalance.GetHashCode())
                                            {
                                                var date = GetStartDateAndEndDate(pivotDataModel, cell);
                                                if (!string.IsNullOrEmpty(date.Item2))
                                                {
                                                    sbAfter.Append("\"" + date.Item2 + "\"" + ",");
                                                }
                                            }
                                        }
                                        break;
                                    case 3:  //%年度%
                                        // The year is filled only for the two account types;
                                        // balance types fall back to the flex number.
                                        if (reportProperty.ReportType == RptTempType.ActualAccount.GetHashCode() ||
                                            reportProperty.ReportType == RptTempType.BudgetAccount.GetHashCode())
                                        {
                                            sbAfter.Append("\"" + cell.Property.Year.ToString() + "\"" + ",");
                                        }
                                        break;
                                    case 4:  //%开始期间%
                                    case 5:  //%结束期间%
                                        // Start and end period get the same value. An empty period
                                        // from GetPeriodForCustomFunc falls back to the flex
                                        // number.
                                        string period = GetPeriodForCustomFunc(cell, pivotDataModel, reportProperty);
                                        if (!string.IsNullOrEmpty(period))
                                        {
                                            sbAfter.Append("\"" + period + "\"" + ",");
                                        }
                                        break;
                                    default:
                                        break;
                                }
                                // The flex number is appended for a blank argument only when the
                                // switch appended no date, year or period for that slot.
                                if (sbAfter.Length == lengthBeforeSwitch)
                                {
                                    String flexNumber = "";
                                    // GetFlexNumber receives the cell's whole dimension list, and
                                    // its result is wrapped in quotes even when it is empty.
                                    flexNumber = parameter.GetFlexNumber(cell.Property.LstDimensionData);
                                    sbAfter.Append("\"" + flexNumber + "\"" + ",");
                                }
                            }
                            else
                            {
                                sbAfter.Append(exp.Text + ",");
                            }
                            index++;
                        }
                        // The trailing comma is removed from both the original call text and the
                        // filled text before the closing parenthesis is added. For example, with
                        // the second argument blank and ParameterId 4 on a single-cycle account
                        // report whose period is 3, F(x,"") becomes F(x,"3").
                        string exprBefore = sbBefore.ToString().TrimEnd(',') + ")";
                        sbAfter.Remove(sbAfter.Length - 1, 1);
                        sbAfter.Append(")");
                        // String.Replace swaps every occurrence of the rebuilt call text. It only
                        // matches where the formula spells the call exactly as the argument texts
                        // joined by commas with no spaces. Later replacements run on the text
                        // already changed by earlier ones.
                        formulaInfo = formulaInfo.Replace(exprBefore, sbAfter.ToString());
                        sbBefore.Clear();
                        sbAfter.Clear();
                    }
                }
                return formulaInfo;
            }
            catch (Exception)
            {
                return formulaInfo;
            }
        }

        /// <summary>
        /// 获取预算会计期间的开始结束日期
        /// </summary>
        /// <param name="pivotDataModel"></param>
        /// <param name="cell"></param>
        /// <returns></returns>
        private Tuple<string, string> GetStartDateAndEndDate(PivotDataModel pivotDataModel, PivotCell cell)
        {
            // Walks from the report scheme to its budget calendar, both cached in
            // BaseDataDynamicObject under BM_RPTSCHEME and BM_BUDGETCALENDAR and keyed by id text.
            // A miss at any step yields a pair of empty strings.
            if (pivotDataModel.BaseDataDynamicObject.Keys.Contains("BM_RPTSCHEME") &&
                pivotDataModel.BaseDataDynamicObject["BM_RPTSCHEME"].ContainsKey(Convert.ToString(pivotDataModel.RptSchemeId)))
            {
                DynamicObject dyn = pivotDataModel.BaseDataDynamicObject["BM_RPTSCHEME"][Convert.ToString(pivotDataModel.RptSchemeId)];
                if (dyn != null)
                {
                    int calendarId = Convert.ToInt32(dyn["BudgetCalendar_Id"]);
                    if (pivotDataModel.BaseDataDynamicObject.Keys.Contains("BM_BUDGETCALENDAR") &&
                        pivotDataModel.BaseDataDynamicObject["BM_BUDGETCALENDAR"].ContainsKey(Convert.ToString(calendarId)))
                    {
                        DynamicObject dynBudgetCalendar = pivotDataModel.BaseDataDynamicObject["BM_BUDGETCALENDAR"][Convert.ToString(calendarId)];
                        if (dynBudgetCalendar != null)
                        {
                            int year = cell.Property.Year;
                            // A cell year of zero is taken as the current year.
                            if (year == 0)
                            {
                                year = DateTime.Now.Year;
                            }
                            DynamicObjectCollection obj = dynBudgetCalendar["BudgetPeriodEntity"] as DynamicObjectCollection;
                            // The calendar entry must match the cell period, the model's smallest
                            // report cycle as period type text, and the year; the first match
                            // wins. With no match, the empty pair is returned.
                            DynamicObject budgetParentFisPeriods = obj.FirstOrDefault(e => Convert.ToInt32(Convert.ToString(e["Period"])) == cell.Property.Period
                                       && Convert.ToString(e["PeriodType"]) == pivotDataModel.PeriodInfo.MinReportCycle && Convert.ToUInt32(Convert.ToString(e["PeriodYear"])) == year);
                            if (budgetParentFisPeriods != null)
                            {
                                // The dates become text through DateTime.ToString, so the format
                                // follows the current culture and includes the time part.
                                DateTime budgetPeriodStartDate = Convert.ToDateTime(budgetParentFisPeriods["PeriodStartDate"]);
                                DateTime budgetPeriodEndDate = Convert.ToDateTime(budgetParentFisPeriods["PeriodEndDate"]);
                                //返回结果为：开始日期 结束日期
                                return new Tuple<string, string>(budgetPeriodStartDate.ToString(), budgetPeriodEndDate.ToString());
                            }
                        }
                    }
                }

            }
            return new Tuple<string, string>("", "");
        }

        /// <summary>
        /// 获取自定义函数中的期间
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="pivotDataModel"></param>
        /// <param name="reportProperty"></param>
        /// <returns></returns>
        private string GetPeriodForCustomFunc(PivotCell cell, PivotDataModel pivotDataModel, ReportProperty reportProperty)
        {
            // An empty string is returned when no rule applies, which makes the caller fall back
            // to the flex number.
            string period = String.Empty;
            //多个报表期间
            if (pivotDataModel.PeriodInfo.ReportCycles != null && pivotDataModel.PeriodInfo.ReportCycles.Count() > 1)
            {
                // With several report cycles, account types take the cell period. Balance types
                // take "1" when the smallest cycle is "0" and the cell period otherwise. Any other
                // report type keeps the empty string.
                if (reportProperty.ReportType == RptTempType.ActualAccount.GetHashCode() ||
                    reportProperty.ReportType == RptTempType.BudgetAccount.GetHashCode())
                {
                    period = cell.Property.Period.ToString();
                }
                else if (reportProperty.ReportType == RptTempType.ActualBalance.GetHashCode() ||
                    reportProperty.ReportType == RptTempType.BudgetBalance.GetHashCode())
                {
                    if (pivotDataModel.PeriodInfo.MinReportCycle == "0")
                    {
                        period = "1";
                    }
                    else
                    {
                        period = cell.Property.Period.ToString();//期间改为结束期间
                    }
                }
            }
            //一个报表期间
            else
            {
                // With a single cycle, only account types get a period, and it is taken from the
                // report property rather than the cell. For example, a report period of 6 gives
                // "6" whatever the cell's own period is.
                if (reportProperty.ReportType == RptTempType.ActualAccount.GetHashCode() ||
                    reportProperty.ReportType == RptTempType.BudgetAccount.GetHashCode())
                {
                    period = reportProperty.Period.ToString();
                }
            }
            return period;
        }

        /// <summary>
        /// 填充DIMP函数中的参数
        /// </summary>
        /// <param name="formula">dimp(科目类别,预算会计科目类型,科目,栏位属性)</param>
        /// <param name="cell"></param>
        /// <returns></returns>
        private string FillDimpParameter(string formula, PivotCell cell)
        {
            // Blank input yields an empty string.
            if (string.IsNullOrWhiteSpace(formula))
                return string.Empty;
            Formula formulainfo = new Formula(formula);
            // Only a call with exactly four arguments is touched; any other count returns the text
            // unchanged.
            if (formulainfo.parameters.Count() != 4) return formula;//只填充科目类别
            if (!string.IsNullOrWhiteSpace(formulainfo[0]))
            {
                // The first argument names a dimension group, and the number of the cell's first
                // dimension in that group is written into the second argument. For example, if
                // group G01 holds number A100, dimp(G01,,X,Y) gets A100 as its second argument.
                // When nothing matches, the call is returned through Formula.ToString with its
                // arguments unchanged.
                DimensionData data = cell.Property.LstDimensionData.Where(e => e.DimensionGroupNumber == formulainfo[0]).FirstOrDefault();
                if (data != null)
                {
                    formulainfo[1] = data.Number;
                }
            }
            return formulainfo.ToString();
        }

        /// <summary>
        /// 填充Bgdata(BudgetVersion,
        /// BudgetSchemeId,BudgetOrgId,BudgetCalendarPeriodType,
        /// SchemeId,
        /// Year,BeginPeriod,EndPeriod,Period,
        /// Filter-Dimention,
        /// RptType,IsOrgBalanceSheet,
        /// BaseData-
        /// Customize)
        /// </summary>
        /// <param name="formula"></param>
        /// <param name="cell"></param>
        /// <param name="pivotDataModel"></param>
        /// <param name="reportProperty"></param>
        /// <returns></returns>
        private string FillSjBgFzParameter(string formula, PivotCell cell, PivotDataModel pivotDataModel, ReportProperty reportProperty, bool isActual, bool isSjData = true)
        {
            // Blank input yields an empty string. A cell without dimensions, or a call with eight
            // or fewer arguments, is returned as written.
            if (string.IsNullOrWhiteSpace(formula))
                return string.Empty;
            if (cell.Property.LstDimensionData == null || cell.Property.LstDimensionData.Count == 0) return formula;//没有开启维度，直接返回公式
            Formula formulainfo = new Formula(formula);
            if (formulainfo.parameters.Count() <= 8) return formula;//参数值不足无需替换
            try
            {
                // Slot 0 gets the number of the report property's scheme, read from the BM_SCHEME
                // cache.
                formulainfo[0] = LoadmNumberFromBaseDataDynamicObject(
                    pivotDataModel, "BM_SCHEME", Convert.ToString(reportProperty.SchemeId));
                // For multi-organization schemes, slot 2 gets the number of the cell's dimension
                // with TypeID 107. A cell without such a dimension fails with a KDException.
                if (pivotDataModel.RptSchemeInfo.IsMultiOrg)//多主体
                {
                    DimensionData dimdata = cell.Property.LstDimensionData.Where(p => p.TypeID == 107).FirstOrDefault();
                    if (dimdata != null)
                        formulainfo[2] = string.Format("{0}", dimdata.Number);
                    else
                        throw new KDException("", ResManager.LoadKDString("填充预算组织出错", "00215203030035430", SubSystemType.GARTEDOR));
                }
                // This branch runs when slot 3 is blank or already names the model's smallest
                // report cycle. Slot 3 is then set to that cycle when there are several report
                // cycles, and to the cell's own period type otherwise.
                if (string.IsNullOrWhiteSpace(formulainfo[3]) || formulainfo[3] == CycleType2String(IntToStringCycleType(pivotDataModel.PeriodInfo.MinReportCycle)))
                {
                    if (pivotDataModel.PeriodInfo.ReportCycles != null && pivotDataModel.PeriodInfo.ReportCycles.Count() > 1)//报表周期大于一个
                    {
                        formulainfo[3] = CycleType2String(IntToStringCycleType(pivotDataModel.PeriodInfo.MinReportCycle));
                    }
                    else
                    {
                        formulainfo[3] = CycleType2String(IntToStringCycleType(cell.Property.PeriodType));
                    }
                    //年份
                    if (reportProperty.ReportType == RptTempType.ActualAccount.GetHashCode() || reportProperty.ReportType == RptTempType.BudgetAccount.GetHashCode())
                    {
                        // Account types write the cell year to slot 4 and the cell period to both
                        // slot 5 and slot 6, so the query covers one detail period. Balance types
                        // leave slot 4 as written.
                        formulainfo[4] = cell.Property.Year.ToString();
                        //按明细期间查询
                        formulainfo[5] = cell.Property.Period.ToString();
                        formulainfo[6] = cell.Property.Period.ToString();
                    }
                    else if (reportProperty.ReportType == RptTempType.ActualBalance.GetHashCode() ||
                                  reportProperty.ReportType == RptTempType.BudgetBalance.GetHashCode())
                    {
                        // When the smallest report cycle is "0", balance types use period 1 for
                        // both bounds; otherwise they use the cell period.
                        if (pivotDataModel.PeriodInfo.MinReportCycle == "0")
                        {
                            formulainfo[5] = "1";
                            formulainfo[6] = "1";
                        }
                        else
                        {
                            formulainfo[5] = cell.Property.Period.ToString();
                            formulainfo[6] = cell.Property.Period.ToString();//期间改为结束期间
                        }
                    }
                }
                else
                {
                    //年份
                    if (reportProperty.ReportType == RptTempType.ActualAccount.GetHashCode() ||
                        reportProperty.ReportType == RptTempType.BudgetAccount.GetHashCode())
                    {
                        // Here slot 3 names some other cycle and is kept as written. Account types
                        // are filled the same way as in the branch above.
                        formulainfo[4] = cell.Property.Year.ToString();
                        //按明细期间查询
                        formulainfo[5] = cell.Property.Period.ToString();
                        formulainfo[6] = cell.Property.Period.ToString();
                    }
                    else if (reportProperty.ReportType == RptTempType.ActualBalance.GetHashCode() ||
                                  reportProperty.ReportType == RptTempType.BudgetBalance.GetHashCode())
                    {
                        // The cycle named in slot 3 is turned into a number and back into a
                        // ReportCycleType, so it can be compared with the model's smallest cycle.
                        var selectedCycleType = StringToIntCycleType(formulainfo[3]);
                        ReportCycleType dataframeCycle = IntToStringCycleType(selectedCycleType.ToString());
                        ReportCycleType cycleType = IntToStringCycleType(pivotDataModel.PeriodInfo.MinReportCycle);
                        if (pivotDataModel.PeriodInfo.MinReportCycle == "0")
                        {
                            formulainfo[6] = "1";
                            formulainfo[5] = "1";
                        }
                        else
                        {
                            // If the two cycles are equal, the cell period is used directly. If
                            // the slot 3 cycle compares lower, the cell period is converted
                            // through the budget calendar. If it compares higher, slots 5 and 6
                            // keep the values written in the formula.
                            if (dataframeCycle == cycleType)
                            {
                                formulainfo[5] = cell.Property.Period.ToString();
                                formulainfo[6] = cell.Property.Period.ToString();
                            }
                            else if (dataframeCycle < cycleType)
                            {
                                // If the report scheme or the budget calendar cannot be found in
                                // the cache, both bounds fall back to the cell period.
                                if (pivotDataModel.BaseDataDynamicObject.Keys.Contains("BM_RPTSCHEME") &&
                                    pivotDataModel.BaseDataDynamicObject["BM_RPTSCHEME"].ContainsKey(Convert.ToString(pivotDataModel.RptSchemeId)))
                                {
                                    DynamicObject dyn = pivotDataModel.BaseDataDynamicObject["BM_RPTSCHEME"][Convert.ToString(pivotDataModel.RptSchemeId)];
                                    if (dyn != null)
                                    {
                                        int calendarId = Convert.ToInt32(dyn["BudgetCalendar_Id"]);
                                        if (pivotDataModel.BaseDataDynamicObject.Keys.Contains("BM_BUDGETCALENDAR") &&
                                            pivotDataModel.BaseDataDynamicObject["BM_BUDGETCALENDAR"].ContainsKey(Convert.ToString(calendarId)))
                                        {
                                            DynamicObject dynBudgetCalendar = pivotDataModel.BaseDataDynamicObject["BM_BUDGETCALENDAR"][Convert.ToString(calendarId)];
                                            if (dynBudgetCalendar != null)
                                            {
                                                //由于本期期间跟倒减期间在生成的时候经过比较获得一个大期间，倒减期间其实一直都为0，所以这里直接可以通过本期期间进行转换
                                                BMCanlandarTemp budegtCal = BMCanlandarTemp.GetInstance(dynBudgetCalendar);
                                                //这里本期间周期就是为了解决当倒减期间相同报表周期小于当前报表周期，而且存在不同年份的时候
                                                //比如按年报表，按年报表期间为1，而季度报表则看为0，那么将计算倒期间会有一个比较
                                                //当前年份-1 >= 最小年份,取年报表最接近当前年份的最大会计期间，即为当前年报表期间的年份信息
                                                int currentBeginYear = pivotDataModel.PeriodInfo.BeginYear;
                                                // ConvertCycleType maps the cell into the slot 3
                                                // cycle using the model's begin year, and the single
                                                // result is used for both bounds.
                                                string currentPeriod = budegtCal.ConvertCycleType(dataframeCycle, cycleType, cell, currentBeginYear);
                                                formulainfo[5] = currentPeriod;
                                                formulainfo[6] = currentPeriod;
                                            }
                                            else
                                            {
                                                formulainfo[5] = cell.Property.Period.ToString();
                                                formulainfo[6] = cell.Property.Period.ToString();  //期间改为结束期间 
                                            }
                                        }
                                        else
                                        {
                                            formulainfo[5] = cell.Property.Period.ToString();
                                            formulainfo[6] = cell.Property.Period.ToString();//期间改为结束期间
                                        }
                                    }
                                    else
                                    {
                                        formulainfo[5] = cell.Property.Period.ToString();
                                        formulainfo[6] = cell.Property.Period.ToString();//期间改为结束期间
                                    }
                                }
                                else
                                {
                                    formulainfo[5] = cell.Property.Period.ToString();
                                    formulainfo[6] = cell.Property.Period.ToString();//期间改为结束期间
                                }
                            }
                        }


                    }
                }
                //如果每期需要加载的日历与行列中选择的日历不同话，万一行列有时候选择的是月报表，需要汇总出季报和年报，这里应该是会计月份
                if (DicRptSchemeCalendar != null)
                {
                    // When DicRptSchemeCalendar is set, a bound whose text starts with '-', '+' or
                    // '0' triggers resolution by GetBudgetPeriod. It uses the cell period and the
                    // calendar periods for the year in slot 4 and the cycle in slot 3. An empty
                    // bound gives an empty prefix and does not trigger this.
                    string _5 = formulainfo[5].Length > 0 ? formulainfo[5].Substring(0, 1) : "";
                    string _6 = formulainfo[6].Length > 0 ? formulainfo[6].Substring(0, 1) : "";
                    if ((_5.Equals("-") || _5.Equals("+") || _5.Equals("0")) || (_6.Equals("-") || _6.Equals("+") || _6.Equals("0")))
                    {
                        formulainfo.IsReset = true;//重置表达式，待下次再执行时再解析表达式
                        // Both bounds are passed through GetBudgetPeriod once either one matches,
                        // even if only one of them starts with such a character.
                        List<int> lstPeriod = GetCalendarPeriod(formulainfo[4], Convert.ToString(StringToIntCycleType(formulainfo[3])), pivotDataModel.RptSchemeId);
                        formulainfo[5] = GetBudgetPeriod(formulainfo[5], cell.Property.Period, lstPeriod, false);
                        formulainfo[6] = GetBudgetPeriod(formulainfo[6], cell.Property.Period, lstPeriod, false);
                        formulainfo.IsReset = false;
                    }
                }
                if (isActual)
                {
                    // Slot 7 lists the cell's dimensions as group~number pairs joined by '|'. It
                    // leaves out TypeID 107 and any type listed for the item data type key, in
                    // DicHsNotFillDimSJ for actual data or DicHsNotFillDimBG otherwise. For
                    // example, dimensions G1/A and G2/B give G1~A|G2~B.
                    formulainfo[7] = string.Join("|", cell.Property.LstDimensionData.Where(h => h.TypeID != 107 && !pivotDataModel.RptSchemeInfo.DicHsNotFillDimSJ[cell.Property.ItemDataType.Key].Contains(Convert.ToString(h.TypeID))).Select(p => string.Format("{0}~{1}", p.DimensionGroupNumber, p.Number)));
                }
                else
                {
                    formulainfo[7] = string.Join("|", cell.Property.LstDimensionData.Where(h => h.TypeID != 107 && !pivotDataModel.RptSchemeInfo.DicHsNotFillDimBG[cell.Property.ItemDataType.Key].Contains(Convert.ToString(h.TypeID))).Select(p => string.Format("{0}~{1}", p.DimensionGroupNumber, p.Number)));
                }
                // Slots 8 and 9 get the business type code and the item data type number. A
                // business type missing from BusinessTypes raises KeyNotFoundException, which is
                // handled below.
                formulainfo[8] = pivotDataModel.RptSchemeInfo.BusinessTypes[cell.Property.ItemDataType.BusinessType];//业务类型编码
                formulainfo[9] = cell.Property.ItemDataType.Number;
                // sjdata leaves slot 1 empty, puts the currency in slot 10 and empties slot 11.
                // bgdata and fzdata put the budget scheme number in slot 1 and the currency in
                // slot 11, and empty slots 10, 12 and 13.
                if (isSjData)
                {
                    formulainfo[1] = "";//预算方案
                    formulainfo[10] = reportProperty.CurrencyNumber; //货币编码
                    formulainfo[11] = "";
                }
                else
                {
                    formulainfo[1] = Convert.ToString(pivotDataModel.RptSchemeInfo.Number);//预算方案
                    formulainfo[10] = "";
                    formulainfo[11] = reportProperty.CurrencyNumber; //货币编码
                    formulainfo[12] = "";
                    formulainfo[13] = "";
                }
            }
            catch (KeyNotFoundException)
            {
                // A KeyNotFoundException from any dictionary lookup in the try block becomes a
                // KDException that lists the IDs of the cell's dimensions.
                throw new KDException(string.Format("填充的维度ID列表为{0}，出现了未知的填充维度，自动填充公式维度值失败", string.Join(",", cell.Property.LstDimensionData.Select(p => p.ID).ToArray())), "出现了未知的填充维度", true);
            }
            return formulainfo.ToString();
        }
    }
}
