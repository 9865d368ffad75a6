/*
 * Report data that carries the settings of a pivot grid report.
 */
using Kingdee.BOS.Core.Report.PivotReport;
using System;

namespace Kingdee.BOS.Core.Report
{
    [Serializable]
    public class PivotGridReport : ReportData, IPivotGridReport
    {
        public PivotReportSettingInfo SettingInfo { get; set; }
    }
}
