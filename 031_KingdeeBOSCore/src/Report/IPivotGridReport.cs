/*
 * Report data that also carries the pivot grid's setting info.
 */
namespace Kingdee.BOS.Core.Report
{
    using Kingdee.BOS.Core.Report.PivotReport;

    public interface IPivotGridReport : IReportData
    {
        PivotReportSettingInfo SettingInfo { get; set; }
    }
}
