/*
 * 将所有公用的方法定义在本工程中
 * */
using Kingdee.BOS.Core;
using Kingdee.BOS.MeldaRo.Enums;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using enuCycle = Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.enuCycle;
using enuReportType = Kingdee.BOS.MeldaRo.Enums.GARTEDOREnums.enuReportType;

namespace Kingdee.BOS.MeldaRo
{
    /// <summary>
    /// Static lookup and utility methods for the reporting code. They convert reporting cycles
    /// between localized names, ids and enum values, and turn report types into form ids, display
    /// names, subsystem contexts, template or report counterparts, recalculation modes and
    /// sheet-lock flags. Most lookups are switches that begin from a fallback value (an empty
    /// string, -1, enuUnknown, CR or a generic label) and return it for any input they don't list,
    /// so callers must test for it. GetCycleId and GetCycleName agree only because both load the
    /// same resource keys through ResManager.LoadKDString. The remaining helpers are independent:
    /// period arithmetic, a character-pair byte transform, file and URL helpers, formula parsing,
    /// currency-to-culture selection, and list splitting and cartesian products; the class holds no
    /// fields, so nothing is shared between calls.
    /// </summary>
    public class CommonHelper
    {

        public static int GetCycleId(string strCylceName)
        {
            // The match is an exact, case-sensitive comparison against each label as loaded for
            // the current resources, so null or a name differing in any character falls through to
            // -1.
            int cycleId = -1;
            if (strCylceName == ResManager.LoadKDString("会计期间", "002407030020643", SubSystemType.INVENTORY))
            {
                cycleId = (int)enuCycle.enuPeriod;
            }
            else if (strCylceName == ResManager.LoadKDString("日报", "002407030020644", SubSystemType.INVENTORY))
            {
                cycleId = (int)enuCycle.enuDay;
            }
            else if (strCylceName == ResManager.LoadKDString("月报", "002407030020645", SubSystemType.INVENTORY))
            {
                cycleId = (int)enuCycle.enuMonth;
            }
            else if (strCylceName == ResManager.LoadKDString("季报", "002407030020646", SubSystemType.INVENTORY))
            {
                cycleId = (int)enuCycle.enuQuarter;
            }
            else if (strCylceName == ResManager.LoadKDString("半年报", "002407030020647", SubSystemType.INVENTORY))
            {
                cycleId = (int)enuCycle.enuHalfYeay;
            }
            else if (strCylceName == ResManager.LoadKDString("年报", "002407030020648", SubSystemType.INVENTORY))
            {
                cycleId = (int)enuCycle.enuYear;
            }

            return cycleId;
        }


        /// <summary>
        /// 通过周期ID取得周期名称，如enuCycle.enuPeriod -> "会计期间"
        /// </summary>
        /// <param name="cycleId">周期ID</param>
        /// <returns></returns>
        public static string GetCycleName(int cycleId)
        {
            // Inverse of GetCycleId using the same resource keys, so a name returned here maps
            // back to the same id; an unlisted id gives an empty string.
            string cycleName = String.Empty;
            if (cycleId == (int)enuCycle.enuPeriod)
            {
                cycleName = ResManager.LoadKDString("会计期间", "002407030020643", SubSystemType.INVENTORY);
            }
            else if (cycleId == (int)enuCycle.enuDay)
            {
                cycleName = ResManager.LoadKDString("日报", "002407030020644", SubSystemType.INVENTORY);
            }
            else if (cycleId == (int)enuCycle.enuMonth)
            {
                cycleName = ResManager.LoadKDString("月报", "002407030020645", SubSystemType.INVENTORY);
            }
            else if (cycleId == (int)enuCycle.enuQuarter)
            {
                cycleName = ResManager.LoadKDString("季报", "002407030020646", SubSystemType.INVENTORY);
            }
            else if (cycleId == (int)enuCycle.enuHalfYeay)
            {
                cycleName = ResManager.LoadKDString("半年报", "002407030020647", SubSystemType.INVENTORY);
            }
            else if (cycleId == (int)enuCycle.enuYear)
            {
                cycleName = ResManager.LoadKDString("年报", "002407030020648", SubSystemType.INVENTORY);
            }

            return cycleName;
        }

        /// <summary>
        /// 通过账簿的年、账簿周期、会计周期数，确定对应于会计日历的会计周期数，如“账簿周期=1个季度”，则“账簿会计周期数=1时，返回日历会计周期1~3”，“账簿会计周期数=2时，返回日历会计周期4~6”，见BD_Accountbook表描述
        /// </summary>
        /// <param name="cycleId">账簿周期</param>
        /// <param name="rptPeriod">账簿期数</param>
        /// <returns>日历会计周期]如按半年度显示为1~6，7~12</returns>
        public static Tuple<int, int> GetReportGLPeriodByCycle(int cycleId, int rptPeriod)
        {
            // Both ends start at rptPeriod, so these come back as (rptPeriod, rptPeriod):
            // one-to-one cycles, any unlisted cycle id, and an out-of-range period such as quarter
            // 5 or half 3.
            int beginPeriod = rptPeriod;
            int endPeriod = rptPeriod;
            // 确定账簿period对应的日历期
            switch (cycleId)
            {
                // Quarter n covers calendar periods 3n-2 to 3n, so rptPeriod 3 gives (7, 9).
                case (int)enuCycle.enuQuarter:  //一个季度
                    if (rptPeriod == 1)
                    {
                        beginPeriod = 1;
                        endPeriod = 3;
                    }
                    else if (rptPeriod == 2)
                    {
                        beginPeriod = 4;
                        endPeriod = 6;
                    }
                    else if (rptPeriod == 3)
                    {
                        beginPeriod = 7;
                        endPeriod = 9;
                    }
                    else if (rptPeriod == 4)
                    {
                        beginPeriod = 10;
                        endPeriod = 12;
                    }
                    break;
                // Half n covers 6n-5 to 6n, so rptPeriod 2 gives (7, 12).
                case (int)enuCycle.enuHalfYeay:
                    if (rptPeriod == 1)
                    {
                        beginPeriod = 1;
                        endPeriod = 6;
                    }
                    else if (rptPeriod == 2)
                    {
                        beginPeriod = 7;
                        endPeriod = 12;
                    }
                    break;
                // The whole year is one report period, so rptPeriod is ignored and the range is
                // always (1, 12).
                case (int)enuCycle.enuYear:
                    beginPeriod = 1;
                    endPeriod = 12;
                    break;
                // 账簿的会计期间、日报、月报，与日历的会计周期数是1:1的关系
                case (int)enuCycle.enuPeriod:
                case (int)enuCycle.enuDay:
                case (int)enuCycle.enuMonth:
                    break;
            }

            return new Tuple<int, int>(beginPeriod, endPeriod);
        }

        /// <summary>
        /// 取得报表的周期枚举
        /// </summary>
        /// <param name="cycleID">周期ID</param>
        /// <returns></returns>
        public static enuCycle GetRptCycle(int cycleID)
        {
            // The numeric codes 1, 2, 4, 5, 6 and 7 are matched as literals, not through the
            // enum's values; 3 and every other value, including 0 and negatives, give enuUnknown.
            enuCycle enuRptCycle = enuCycle.enuUnknown;

            switch (cycleID)
            {
                case 1:
                    enuRptCycle = enuCycle.enuPeriod;
                    break;
                case 2:
                    enuRptCycle = enuCycle.enuDay;
                    break;
                case 4:
                    enuRptCycle = enuCycle.enuMonth;
                    break;
                case 5:
                    enuRptCycle = enuCycle.enuQuarter;
                    break;
                case 6:
                    enuRptCycle = enuCycle.enuHalfYeay;
                    break;
                case 7:
                    enuRptCycle = enuCycle.enuYear;
                    break;
                default:
                    break;
            }

            return enuRptCycle;
        }

        public static string GetOperationIdByNumber(GARTEDOREnums.KDOperNumber operNumber)
        {
            // Edit and View share one id. New, Save, Check, Report, CancleReport and any other
            // unlisted value return an empty string.
            string operationId = "";
            switch (operNumber)
            {
                case GARTEDOREnums.KDOperNumber.Edit:
                case GARTEDOREnums.KDOperNumber.View:
                    operationId = "fae2446c-66e3-4cfe-83ab-5c7c1409d177";
                    break;
                case GARTEDOREnums.KDOperNumber.Delete:
                    operationId = "701fae4c-257c-4852-acfe-5a3c94a6fef5";
                    break;
                case GARTEDOREnums.KDOperNumber.Submit:
                    operationId = "a6850886-b9b3-43e3-a207-673faaf0f8fc";
                    break;
                case GARTEDOREnums.KDOperNumber.Audit:
                    operationId = "ad221364-f04e-4b31-8a69-debd8f5066bc";
                    break;
                case GARTEDOREnums.KDOperNumber.UnAudit:
                    operationId = "9b9d6c29-8a0a-4916-90d7-3cb128435df7";
                    break;
                case GARTEDOREnums.KDOperNumber.Enable:
                    operationId = "d3f9a6e3-c3ce-41a3-9fd1-e984065fc883";
                    break;
                case GARTEDOREnums.KDOperNumber.Forbid:
                    operationId = "42a09bea-6faa-4855-b689-febb1938b33e";
                    break;
                default:
                    break;
            }
            return operationId;
        }

        public static string GetOperateNumberName(GARTEDOREnums.KDOperNumber operNumber)
        {
            // Each listed operation loads its own localized label. Unlisted values such as Enable
            // and Forbid, which do have ids in GetOperationIdByNumber, return an empty string.
            string operateNumberName = string.Empty;
            switch (operNumber)
            {
                case GARTEDOREnums.KDOperNumber.New:
                    operateNumberName = ResManager.LoadKDString("新建", "002411030018511", SubSystemType.INVENTORY);
                    break;
                case GARTEDOREnums.KDOperNumber.Edit:
                    operateNumberName = ResManager.LoadKDString("修改", "002411030018514", SubSystemType.INVENTORY);
                    break;
                case GARTEDOREnums.KDOperNumber.Delete:
                    operateNumberName = ResManager.LoadKDString("删除", "002411030018517", SubSystemType.INVENTORY);
                    break;
                case GARTEDOREnums.KDOperNumber.Save:
                    operateNumberName = ResManager.LoadKDString("保存", "002411030018520", SubSystemType.INVENTORY);
                    break;
                case GARTEDOREnums.KDOperNumber.View:
                    operateNumberName = ResManager.LoadKDString("查看", "002411030018523", SubSystemType.INVENTORY);
                    break;
                case GARTEDOREnums.KDOperNumber.Check:
                    operateNumberName = ResManager.LoadKDString("检查", "002411030018526", SubSystemType.INVENTORY);
                    break;
                case GARTEDOREnums.KDOperNumber.Submit:
                    operateNumberName = ResManager.LoadKDString("提交", "002411030018448", SubSystemType.INVENTORY);
                    break;
                case GARTEDOREnums.KDOperNumber.Audit:
                    operateNumberName = ResManager.LoadKDString("审核", "002411030018529", SubSystemType.INVENTORY);
                    break;
                case GARTEDOREnums.KDOperNumber.UnAudit:
                    operateNumberName = ResManager.LoadKDString("反审核", "002411030018532", SubSystemType.INVENTORY);
                    break;
                case GARTEDOREnums.KDOperNumber.Report:
                    operateNumberName = ResManager.LoadKDString("上报", "002411030019877", SubSystemType.INVENTORY);
                    break;
                case GARTEDOREnums.KDOperNumber.CancleReport:
                    operateNumberName = ResManager.LoadKDString("撤销上报", "002411030019878", SubSystemType.INVENTORY);
                    break;
                default:
                    break;
            }
            return operateNumberName;
        }

        public static string GetFormIdByRptType(enuReportType rptType)
        {
            // Unlisted types such as enuUnknown and enuTReport return an empty string, whereas
            // GetFormIdByReportType falls back to a form id.
            string formid = "";
            switch (rptType)
            {
                // 通用报表模板
                case enuReportType.enuSample:
                    formid = "GARTEDOR_Sample";
                    break;
                case enuReportType.enuAMBSample:
                    formid = "GARTEDOR_AMBSample";
                    break;
                // 自定义报表
                case enuReportType.enuSelfDefine:
                    formid = "GARTEDOR_CustomReport";
                    break;
                // 通用报表
                case enuReportType.enuSingle:
                    formid = "GARTEDOR_Report";
                    break;
                case enuReportType.enuAMBReport:
                    formid = "GARTEDOR_AMBReport";
                    break;
                //合并模块个别报表
                case enuReportType.enuCRSingleReport:
                // The CR elimination report opens in the same form as the CR single report.
                case enuReportType.enuCREliminationReport:
                    formid = "CR_SingleRpt";
                    break;
                case enuReportType.enuCRAdjustReport:
                    formid = "CR_AdjustSingleRpt";
                    break;
                case enuReportType.enuCRSingleSample:
                    formid = "CR_SingleRptSample";
                    break;
                case enuReportType.enuCRConsolidatedSample:
                // The consolidated, summary and working-paper templates share one template form.
                case enuReportType.enuCRSummarySample:
                case enuReportType.enuCRWorkingPaperSample:
                    formid = "CR_ConsdtRptSample";
                    break;
                case enuReportType.enuCREliminationSample:
                    formid = "CR_EliminationSample";
                    break;
                case enuReportType.enuCRWorkingPaper:
                    formid = "CR_WorkingPaperRpt";
                    break;
                case enuReportType.enuCRSummaryReport:
                    formid = "CR_SummaryRpt";
                    break;
                case enuReportType.enuCRConsolidatedReport:
                    formid = "CR_ConsolidatedRpt";
                    break;
                case enuReportType.enuBMSample:
                    formid = "BM_ReportSample";
                    break;
                case enuReportType.enuBMReport:
                // The period-sum budget report reuses the budget report form.
                case enuReportType.enuBMSumPeriodReport:
                    formid = "BM_Report";
                    break;
                case enuReportType.enuBMSumReport:
                    formid = "BM_BudgetSumReport";
                    break;
                // The actual-figures template shares its form id with the budget template.
                case enuReportType.enuBMActualSample:
                    formid = "BM_ReportSample";
                    break;
                case enuReportType.enuBMActualReport:
                    formid = "BM_ActualReport";
                    break;
                case enuReportType.enuBMReportAdjust:
                    formid = "BM_ReportAdjust";
                    break;
                default:
                    break;
            }

            return formid;
        }

        /// <summary>
        /// 根据报表类别，返回正确的上下文
        /// </summary>
        /// <param name="rptType"></param>
        /// <returns></returns>
        public static GARTEDORContext GetGARTEDORContextByRptType(enuReportType rptType)
        {
            // CR is the fallback, so every type not listed below also gets a CR context. That
            // includes enuUnknown, the AMB types, and the BM types other than enuBMSample and
            // enuBMReport.
            GARTEDORContext context = new GARTEDORContext { SubSystemName = "CR" }; // 默认的CR
            switch (rptType)
            {
                case enuReportType.enuSingle:
                case enuReportType.enuTReport:
                case enuReportType.enuSample:
                case enuReportType.enuSelfDefine:
                    // A new context object is built in each case, so separate calls never return
                    // the same instance.
                    context = new GARTEDORContext { SubSystemName = "GARTEDOR" };
                    break;
                case enuReportType.enuCRSingleSample:
                case enuReportType.enuCRConsolidatedSample:
                case enuReportType.enuCRSummarySample:
                case enuReportType.enuCRWorkingPaperSample:
                case enuReportType.enuCRSummaryReport:
                case enuReportType.enuCRConsolidatedReport:
                case enuReportType.enuCRWorkingPaper:
                case enuReportType.enuCRSingleReport:
                case enuReportType.enuCRAdjustReport:
                case enuReportType.enuCREliminationSample:
                case enuReportType.enuCREliminationReport:
                    context = new GARTEDORContext { SubSystemName = "CR" };
                    break;
                case enuReportType.enuBMSample:
                case enuReportType.enuBMReport:
                    context = new GARTEDORContext { SubSystemName = "BM" };
                    break;
            }

            return context;
        }

        public static string GetFormNameByRptType(enuReportType rptType)
        {
            // The generic report label is loaded first and kept for enuTReport and for any
            // unlisted type such as enuBMReportAdjust.
            string formName = ResManager.LoadKDString("报表", "002411030018145", SubSystemType.INVENTORY);
            switch (rptType)
            {
                case enuReportType.enuUnknown:
                    // enuUnknown is the only type that gets a distinct "unknown" label instead of
                    // the generic one.
                    formName = ResManager.LoadKDString("未知", "002409000008316", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuTReport:
                    break;
                case enuReportType.enuSample:
                    formName = ResManager.LoadKDString("报表模板", "002411030018190", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuSelfDefine:
                    formName = ResManager.LoadKDString("自定义报表", "002411030024273", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuSingle:
                    formName = ResManager.LoadKDString("报表", "002411030018145", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuCRSingleSample:
                    formName = ResManager.LoadKDString("个别报表模板", "002411030018109", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuCRSingleReport:
                    formName = ResManager.LoadKDString("个别报表", "002411030026379", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuCRAdjustReport:
                    formName = ResManager.LoadKDString("调整报表", "002411030018535", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuCRConsolidatedSample:
                    formName = ResManager.LoadKDString("合并报表模板", "002411030018106", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuCRSummarySample:
                    formName = ResManager.LoadKDString("汇总报表模板", "002411030018112", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuCRWorkingPaperSample:
                    formName = ResManager.LoadKDString("工作底稿模板", "002411030018115", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuCREliminationSample:
                    formName = ResManager.LoadKDString("抵消表模板", "002411030018124", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuCREliminationReport:
                    formName = ResManager.LoadKDString("抵消表", "002411030018538", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuCRWorkingPaper:
                    formName = ResManager.LoadKDString("工作底稿", "002411030018541", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuCRSummaryReport:
                    formName = ResManager.LoadKDString("汇总报表", "002411030018544", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuCRConsolidatedReport:
                    formName = ResManager.LoadKDString("合并报表", "002411030018547", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuAMBSample:
                    formName = ResManager.LoadKDString("利润中心报表模板", "002411030026549", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuAMBReport:
                    formName = ResManager.LoadKDString("利润中心报表", "002411030026548", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuBMSample:
                    formName = ResManager.LoadKDString("预算报表模板", "002409000003108", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuBMReport:
                // Both budget report kinds show one label, matching their shared form id.
                case enuReportType.enuBMSumPeriodReport:
                    formName = ResManager.LoadKDString("预算报表", "002409000003107", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuBMSumReport:
                    formName = ResManager.LoadKDString("预算汇总表", "002409000007286", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuBMActualSample:
                    formName = ResManager.LoadKDString("预算实际数模板", "002409000007287", SubSystemType.INVENTORY);
                    break;
                case enuReportType.enuBMActualReport:
                    formName = ResManager.LoadKDString("预算实际数报表", "002409000007288", SubSystemType.INVENTORY);
                    break;
                default:
                    break;
            }
            return formName;
        }


        /// <summary>
        /// 获取模板类型所对应的报表类型
        /// </summary>
        /// <param name="sampleType"></param>
        /// <returns></returns>
        public static enuReportType GetRptTypeBySampleType(enuReportType sampleType)
        {
            // Seven template types have a report counterpart. BM templates, report types and
            // anything else map to enuUnknown, so passing a report type here does not return it
            // unchanged.
            enuReportType rptType = enuReportType.enuUnknown;
            switch (sampleType)
            {
                case enuReportType.enuSample:
                    rptType = enuReportType.enuSingle;
                    break;
                case enuReportType.enuCRSingleSample:
                    rptType = enuReportType.enuCRSingleReport;
                    break;
                case enuReportType.enuCREliminationSample:
                    rptType = enuReportType.enuCREliminationReport;
                    break;
                case enuReportType.enuCRConsolidatedSample:
                    rptType = enuReportType.enuCRConsolidatedReport;
                    break;
                case enuReportType.enuCRSummarySample:
                    rptType = enuReportType.enuCRSummaryReport;
                    break;
                case enuReportType.enuCRWorkingPaperSample:
                    rptType = enuReportType.enuCRWorkingPaper;
                    break;
                case enuReportType.enuAMBSample:
                    rptType = enuReportType.enuAMBReport;
                    break;
                default:
                    break;
            }

            return rptType;
        }

        /// <summary>
        /// 获取报表类型所对应的模板类型
        /// </summary>
        /// <param name="rptType"></param>
        /// <returns></returns>
        public static enuReportType GetSampleTypeByRptType(enuReportType rptType)
        {
            // Only report types are matched, each giving the template type that
            // GetRptTypeBySampleType maps to it, and any other input gives enuUnknown.
            enuReportType sampleType = enuReportType.enuUnknown;
            switch (rptType)
            {
                case enuReportType.enuSingle:
                    sampleType = enuReportType.enuSample;
                    break;
                case enuReportType.enuCRSingleReport:
                    sampleType = enuReportType.enuCRSingleSample;
                    break;
                case enuReportType.enuCREliminationReport:
                    sampleType = enuReportType.enuCREliminationSample;
                    break;
                case enuReportType.enuCRConsolidatedReport:
                    sampleType = enuReportType.enuCRConsolidatedSample;
                    break;
                case enuReportType.enuCRSummaryReport:
                    sampleType = enuReportType.enuCRSummarySample;
                    break;
                case enuReportType.enuCRWorkingPaper:
                    sampleType = enuReportType.enuCRWorkingPaperSample;
                    break;
                case enuReportType.enuAMBReport:
                    sampleType = enuReportType.enuAMBSample;
                    break;
                default:
                    break;
            }

            return sampleType;
        }

        /// <summary>
        /// 取得文档状态名称
        /// </summary>
        /// <param name="documentStatus"></param>
        /// <returns></returns>
        public static string GetReportDocumentStatusName(string documentStatus)
        {
            string documentStatusName;
            // Codes are matched exactly as single uppercase letters. A null, lowercase or unknown
            // code gets the same label as "A".
            switch (documentStatus)
            {
                case "A":
                    documentStatusName = ResManager.LoadKDString("在制", "002411030018379", SubSystemType.INVENTORY);
                    break;
                case "B":
                    documentStatusName = ResManager.LoadKDString("审核中", "002411030018382", SubSystemType.INVENTORY);
                    break;
                case "C":
                    documentStatusName = ResManager.LoadKDString("已审核", "002411030018385", SubSystemType.INVENTORY);
                    break;
                case "D":
                    documentStatusName = ResManager.LoadKDString("重新审核", "002411030018388", SubSystemType.INVENTORY);
                    break;
                default:
                    documentStatusName = ResManager.LoadKDString("在制", "002411030018379", SubSystemType.INVENTORY);
                    break;
            }

            return documentStatusName;
        }

        /// <summary>
        /// 获取上一会计年、会计期间
        /// </summary>
        /// <param name="rptCycle"></param>
        /// <param name="year"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static Tuple<int, int> GetPreviousYearAndPeriod(enuCycle rptCycle, int year, int period)
        {
            int resultYear;
            int resultPeriod;
            // Only period 1 crosses into the previous year. Any other value, including 0 or a
            // negative, steps back by one within the same year.
            if (period == 1)
            {
                // The previous year's last period depends on the cycle: in a month cycle, period 1
                // of year Y gives (Y - 1, 12), and in a quarter cycle it gives (Y - 1, 4).
                resultYear = year = year - 1;
                switch (rptCycle)
                {
                    case enuCycle.enuYear: // 年度
                        resultPeriod = 1;
                        break;
                    case enuCycle.enuHalfYeay: // 半年度
                        resultPeriod = 2;
                        break;
                    case enuCycle.enuQuarter: // 季度
                        resultPeriod = 4;
                        break;
                    case enuCycle.enuMonth: // 月报
                        resultPeriod = 12;
                        break;
                    case enuCycle.enuDay: // 日报
                        // In a daily cycle the period is a day number, so the last one is the
                        // day-of-year of 31 December in the previous year: 366 if that year is a
                        // leap year, otherwise 365.
                        resultPeriod = new DateTime(resultYear, 12, 31).DayOfYear;
                        break;
                    default:
                        resultYear = year;
                        resultPeriod = period;
                        break;
                }
            }
            else
            {
                // The cycle is not consulted on this branch: a quarter cycle at year Y, period 3
                // gives (Y, 2).
                resultYear = year;
                resultPeriod = period = period - 1;
            }

            return new Tuple<int, int>(resultYear, resultPeriod);
        }

        /// <summary>
        /// 从报表类型获取相应的计算方式
        /// </summary>
        /// <param name="reportType"></param>
        /// <returns></returns>
        public static GARTEDORRecalcType GetGARTEDORRecalcType(enuReportType reportType)
        {
            // Only the four CR types below use consolidation recalculation. The single and budget
            // reports are listed but fall through to default, so they get the common mode along
            // with every other type.
            switch (reportType)
            {
                case enuReportType.enuCRSummaryReport:// 汇总
                case enuReportType.enuCRConsolidatedReport:// 合并
                case enuReportType.enuCRWorkingPaper:// 工作底稿
                case enuReportType.enuCRAdjustReport:// 调整报表
                    return GARTEDORRecalcType.eRecalType_Consolidate;
                case enuReportType.enuCRSingleReport:// 个别报表
                case enuReportType.enuBMReport: // 预算报表
                default:
                    return GARTEDORRecalcType.eRecalType_Common;
            }
        }
        public static string DoProclaimText(string CipherText)
        {
            // Null, empty or whitespace input is returned as it is, so null in gives null out.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(CipherText))
            {
                return CipherText;
            }
            //采用双字节编码，每个字符占2 byte，高低位各4 byte
            byte[] tempBytes = Encoding.BigEndianUnicode.GetBytes(CipherText);
            // Each UTF-16 code unit is two big-endian bytes, so bytesLength is twice the character
            // count. The loop consumes four bytes, which is two characters, per step.
            int bytesLength = tempBytes.Length;
            // The output has half as many bytes, so each pair of input characters becomes one
            // output character.
            byte[] CipherBytes = new byte[bytesLength / 2];
            //后一字节的高四位和前一字节的低四位为一个新的字符

            for (int i = 0; i < bytesLength; i = i + 4)
            {
                // Only the low byte of each character, at offsets i+1 and i+3, is used; the high
                // bytes are ignored.
                byte curByteL = tempBytes[i + 1];
                byte curByteH = tempBytes[i + 3];
                int tempByteLL = (curByteL & 0x0f) << 4;
                int tempByteLH = (curByteL & 0xf0);
                int tempBytHL = (curByteH & 0x0f);
                int tempBytHH = (curByteH & 0xf0) >> 4;
                // Worked example: if the two low bytes are 0x12 and 0x34, the first output byte is
                // 0x20 | 0x03 = 0x23 and the second is 0x10 | 0x04 = 0x14, giving the character
                // U+2314.
                CipherBytes[i / 2] = Convert.ToByte(tempByteLL | tempBytHH);
                CipherBytes[i / 2 + 1] = Convert.ToByte(tempByteLH | tempBytHL);
            }
            // The shuffled bytes are read back as big-endian UTF-16, two bytes per output
            // character.
            return Encoding.BigEndianUnicode.GetString(CipherBytes, 0, CipherBytes.Length);
        }

        public static string GetFileName(string url)
        {
            string strUrl = string.Empty;
            // A null url throws NullReferenceException here. Splitting happens before decoding, so
            // escaped characters inside the name are never treated as separators.
            string[] items = url.Split('/');
            if (items.Length > 0)
            {
                // For a non-null url, Split always yields at least one element. A url without '/'
                // therefore returns the whole string, and one ending in '/' returns an empty name.
                strUrl = items[items.Length - 1];
            }
            return PathUtils.UrlDecode(strUrl);
        }

        public static Stream GetFileStream(string fileName)
        {
            // The whole file is read into memory and closed before returning, so the caller gets a
            // MemoryStream at position 0 and holds no file handle. A missing file throws from
            // File.Open.
            FileStream file = File.Open(fileName, FileMode.Open);
            byte[] buffer = new byte[file.Length];
            file.Read(buffer, 0, buffer.Length);
            file.Close();

            return new MemoryStream(buffer);
        }

        /// <summary>
        /// 工作底稿，工作底稿模版、合并报表、合并报表模版无需加锁
        /// </summary>
        /// <param name="rptType"></param>
        /// <returns></returns>
        public static bool SheetLockStatu(enuReportType rptType)
        {
            // Five types return false and every other type, including enuUnknown, returns true.
            // The CR adjust report is in this list together with the working-paper and
            // consolidated types.
            if (rptType == enuReportType.enuCRWorkingPaper
                || rptType == enuReportType.enuCRWorkingPaperSample
                || rptType == enuReportType.enuCRAdjustReport
                || rptType == enuReportType.enuCRConsolidatedReport
                || rptType == enuReportType.enuCRConsolidatedSample)
            {
                return false;
            }
            return true;
        }
        public static string GetFormIdByReportType(enuReportType rptType)
        {
            // Unlike GetFormIdByRptType, unlisted types fall back to GARTEDOR_Report rather than an
            // empty string.
            string formid = "GARTEDOR_Report";
            // The CR report types, the summary and working-paper templates, and the BM types keep
            // the default here, although GetFormIdByRptType gives each of them its own CR or BM
            // form.
            switch (rptType)
            {
                case enuReportType.enuSample:
                    formid = "GARTEDOR_Sample";
                    break;
                case enuReportType.enuSelfDefine:
                    formid = "GARTEDOR_CustomReport";
                    break;
                case enuReportType.enuCRConsolidatedSample:
                    formid = "CR_ConsdtRptSample";
                    break;
                case enuReportType.enuCRSingleSample:
                    formid = "CR_SingleRptSample";
                    break;
                case enuReportType.enuCREliminationSample:
                    formid = "CR_EliminationSample";
                    break;
                case enuReportType.enuAMBReport:
                    formid = "GARTEDOR_AMBReport";
                    break;
                case enuReportType.enuAMBSample:
                    formid = "GARTEDOR_AMBSample";
                    break;
                default:
                    break;
            }
            return formid;
        }

        //获取项目指标中的指标编码
        public static string GetItemNumberByItem(string itemFormula)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(itemFormula))
            {
                return string.Empty;
            }
            // Upper-casing first makes the function names match case-insensitively, and the
            // returned number is upper-case as well.
            itemFormula = itemFormula.ToUpper();
            int index = itemFormula.IndexOf('(');
            if (index == -1) // 未找到'('
            {
                return string.Empty;
            }
            // The text before the first '(' must be exactly one of the four function names. Any
            // other prefix, even one with a leading space, gives an empty string.
            string formulaType = itemFormula.Substring(0, index);
            switch (formulaType)
            {
                case "ITEM":
                    // The first argument is everything before the first comma with the function
                    // prefix removed: item(a01,2) becomes ITEM(A01,2), then ITEM(A01, then A01.
                    return itemFormula.Split(',')[0].Replace("ITEM(", "");
                case "AITEM":
                    return itemFormula.Split(',')[0].Replace("AITEM(", "");
                case "GZDGITEM":
                    return itemFormula.Split(',')[0].Replace("GZDGITEM(", "");
                case "SFITEM":
                    return itemFormula.Split(',')[0].Replace("SFITEM(", "");
                default:
                    return string.Empty;
            }
        }

        public static System.Globalization.CultureInfo GetCultureInfo(string currencySymbol)
        {
            // zh-CHS is used for null, blank and any unlisted symbol, so only $ and £ change the
            // culture. A new CultureInfo is created on every call.
            System.Globalization.CultureInfo culturInfo = new System.Globalization.CultureInfo("zh-CHS");
            if (!string.IsNullOrWhiteSpace(currencySymbol))
            {
                if (currencySymbol == "¥")
                {
                    culturInfo = new System.Globalization.CultureInfo("zh-CHS");
                }
                else if (currencySymbol == "$")
                {
                    culturInfo = new System.Globalization.CultureInfo("en-US");
                }
                else if (currencySymbol == "£")
                {
                    culturInfo = new System.Globalization.CultureInfo("en-GB");
                }
            }
            return culturInfo;
        }

        /// <summary>
        /// 多维度计算
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lstSplit"></param>
        /// <returns></returns>
        public static List<List<T>> CartesianProduct<T>(List<List<T>> lstSplit)
        {

            // count is the number of combinations, the product of all list sizes. An empty inner
            // list makes it 0 and the result empty; an empty outer list leaves it 1, giving one
            // empty combination.
            int count = 1;
            lstSplit.ForEach(item =>
            {
                count *= item.Count;
            });
            var lstReulst = new List<List<T>>();

            for (int i = 0; i < count; i++)
            {
                var lstTemp = new List<T>();
                int j = 1;
                lstSplit.ForEach(item =>
                {
                    j *= item.Count;
                    // j is the product of the sizes up to and including this list, so count / j is
                    // how many consecutive combinations share this list's choice, and the first
                    // list changes slowest. For [a, b] and [x, y, z], count is 6 and i = 4 picks b
                    // (4 / 3 % 2 = 1) and y (4 / 1 % 3 = 1).
                    lstTemp.Add(item[i / (count / j) % item.Count]);
                });
                lstReulst.Add(lstTemp);
            }
            return lstReulst;
        }

        public static List<List<T>> SpliteSourceBySize<T>(List<T> source, int pageSize)
        {
            // totalCount is the ceiling of the source size over pageSize: 10 items with pageSize 4
            // give pages of 4, 4 and 2. Integer division truncates toward zero, so an empty source
            // still gives one empty page, and pageSize 0 throws DivideByZeroException.
            int totalCount = (source.Count() - 1) / pageSize + 1;
            List<List<T>> lstResult = new List<List<T>>();
            for (int i = 1; i <= totalCount; i++)
            {
                // Page i starts at item (i - 1) * pageSize, and Take stops early on the last page
                // when fewer items remain.
                List<T> lstParts = source.Skip((i - 1) * pageSize).Take(pageSize).ToList();
                lstResult.Add(lstParts);
            }

            return lstResult;
        }

        public static List<List<T>> SpliteSourceByCount<T>(List<T> source, int count)
        {
            // Every part gets num = size / count items and the last also takes the remainder mo:
            // 10 items into 3 parts gives 3, 3 and 4. With fewer items than parts, num is 0, so
            // every part but the last is empty and the last holds everything. A count of 0 throws
            // DivideByZeroException here.
            int num = source.Count() / count;
            int mo = source.Count() % count;
            List<List<T>> lstResult = new List<List<T>>();
            for (int i = 1; i <= count; i++)
            {
                if (i != count)
                {
                    List<T> list = source.Skip((i - 1) * num).Take(num).ToList();
                    lstResult.Add(list);
                }
                else
                {
                    List<T> list = source.Skip((i - 1) * num).Take(num + mo).ToList();
                    lstResult.Add(list);
                }
            }
            return lstResult;
        }

        public static bool FetchDataTypeIsEndBalance(string strFetchDataType)
        {
            // Null or whitespace is never an end-balance type.
            if (string.IsNullOrWhiteSpace(strFetchDataType))
            {
                return false;
            }
            string[] strList = new string[] { "Y", "JY", "DY","AY", "TY","TJY","TDY","TAY","QY",
                                    "BG","BD","TBG", "TBD","JL","DL","SL",
                                    "QJL","QDL","TJL","TDL","TSL"};

            // Matching is exact after upper-casing the input, so "jy" matches but " JY" with a
            // leading space does not.
            return strList.Contains(strFetchDataType.ToUpper());
        }

        public static bool FetchDataTypeIsBeginBalance(string strFetchDataType)
        {
            if (string.IsNullOrWhiteSpace(strFetchDataType))
            {
                return false;
            }
            // This is the same test as FetchDataTypeIsEndBalance but against a separate list. The
            // two lists share no code, so no input is both a begin and an end balance.
            string[] strList = new string[] { "C", "JC", "DC","AC", "TC","TJC","TDC","TAC","QC"};

            return strList.Contains(strFetchDataType.ToUpper());
        }


    }
}
