// Kingdee.BOS.Model (part 106): the data model of a system report form. Only what callers use (053's report parameter
// forms: the parameters the report was opened with, whose ParameterData they fill). Like SQLReportModel it does not yet
// implement 031's ISysReportModel (its data, header and paging members need the report service; no caller has asked).
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Model.DynamicForm;

namespace Kingdee.BOS.Model.Report
{
    public class SysReportModel : DynamicFormModel
    {
        /// <summary>The report's query parameters (filter, parameter data, custom parameters).</summary>
        public IRptParams RptParams { get; set; }
    }
}
