// Part 099: shared state of the formula wizard — the current workbook and its report record, the custom
// functions known to the client, the report type and the sheet names offered in formulas. Written from 046's calls.
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.MeldaRo.Util;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.SyveDor.Entity;
using Kingdee.BOS.SyveDor.OuterFunc.CustomFunc;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;

namespace Kingdee.BOS.WinForm.GARTEDORFunc.FuncWizard.ClassModule
{
    public static class ModPublic
    {
        static ModPublic() { AllFuncs = new List<CustomFuncData>(); SheetNameList = new List<string>(); }
        /// <summary>The workbook the wizard works on (the last one that got the focus).</summary>
        public static GARTEDORWorkBook CurrentWorkBook { get; set; }
        /// <summary>The report record (year, period, cycle, currency...) of the current workbook.</summary>
        public static EDalvaVia CurrWorkBookDBField { get; set; }
        public static GARTEDORContext GARTEDORContext { get; set; }
        public static List<CustomFuncData> AllFuncs { get; private set; }
        public static int RptType { get; set; }
        /// <summary>Sheet names the formula wizard offers, in sheet order.</summary>
        public static List<string> SheetNameList { get; private set; }
        public static void SyncSheetNameList(GARTEDORWorkSheets sheets)
        {
            SheetNameList.Clear();
            SheetNameList.AddRange(sheets.Select(s => s.Name));
        }
    }

    /// <summary>Period and account-book look-ups of the formula wizard, through the report service (073 GARTEDORServiceHelper)
    /// with the client session's context.</summary>
    public class GARTEDORFuncCommonFunc
    {
        private static Context Ctx { get { return Kingdee.BOS.Client.Core.XPFClientAppProxy.CurrentContext; } }

        /// <summary>Start and end date of the report period (year, period of the cycle) under the accounting policy.</summary>
        public static System.Tuple<System.DateTime, System.DateTime> GetDateByYearAndPeriod(long acctPolicyId, int rptCycle, int year, int period)
        {
            return Kingdee.BOS.GARTEDORServiceHelper.GARTEDORServiceHelper.GetDateByYearAndPeriod(Ctx, acctPolicyId, rptCycle, year, period);
        }

        /// <summary>
        /// Year and periods of a GL formula (values[yearIdx], values[startIdx], values[endIdx]) resolved against the book:
        /// a valid year (1000-9999) stands, any other number is an offset from the report year (the defaults' year, else the
        /// book's current year for sample/untyped reports, else the report's FYear) — the rule ReportCtl applies; a period above 0
        /// stands, 0 or less is an offset from the defaults' start/end period, else the book's current period (sample/untyped
        /// reports) or the report's FPeriod. An end period before period 1 moves both periods into the previous year, whose last
        /// period is maxPeriod; a start period alone before 1 becomes 1. Item1 = 0 when a value does not parse or no year results.
        /// </summary>
        public static System.Tuple<int, int, int> GetFuncYearPeriodByGL(EDalvaVia report, FormulaDefaultParams defaultParams, System.Tuple<int, int> nowTuple, string[] values, int yearIdx, int startIdx, int endIdx, int maxPeriod)
        {
            var none = new System.Tuple<int, int, int>(0, 0, 0);
            int year, start, end;
            if (report == null || defaultParams == null || nowTuple == null || values == null
                || !int.TryParse(values[yearIdx], out year) || !int.TryParse(values[startIdx], out start) || !int.TryParse(values[endIdx], out end))
                return none;
            bool byBook = report.FIsSample || report.FRptType == GARTEDOREnums.enuReportType.None;
            if (!Tools.IsValidYear(year.ToString()))
                year = (defaultParams.Year > 0 ? defaultParams.Year : (byBook ? nowTuple.Item1 : report.FYear)) + year;
            int basePeriod = byBook ? nowTuple.Item2 : report.FPeriod;
            if (start <= 0) start = (defaultParams.StartPeriod > 0 ? defaultParams.StartPeriod : basePeriod) + start;
            if (end <= 0) end = (defaultParams.EndPeriod > 0 ? defaultParams.EndPeriod : basePeriod) + end;
            if (end < 1 && maxPeriod > 0)
            {
                year--;
                end += maxPeriod;
                start = start < 1 ? start + maxPeriod : 1;
            }
            if (start < 1) start = 1;
            if (year <= 0 || end < 1) return none;
            return new System.Tuple<int, int, int>(year, start, end);
        }

        /// <summary>The default account book of the current report's accounting system and organisation.</summary>
        public long GetDefaultAcctBookId()
        {
            var report = ModPublic.CurrWorkBookDBField;
            return report == null ? 0 : Kingdee.BOS.GARTEDORServiceHelper.GARTEDORServiceHelper.GetDefaultAcctBookId(Ctx, report.FAcctSystemId, report.FOrgId);
        }
    }
}
