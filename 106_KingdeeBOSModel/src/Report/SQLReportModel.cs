// Kingdee.BOS.Model (part 106): the data model of a SQL report. Only what callers use (072
// SQLReportNoteDataProvider: the report's filter parameter with its SQL filter rows). It does not
// yet implement 031's ISQLReportModel (its data/paging/summary members need the SQL report
// service; no caller has asked for them).
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Model.DynamicForm;

namespace Kingdee.BOS.Model.Report
{
    public class SQLReportModel : DynamicFormModel
    {
        /// <summary>
        /// The filter parameter the report was queried with (its SQLFilterRows are the conditions
        /// filled in on the report's filter form).
        /// </summary>
        public SQLFilterParameter FilterParameter { get; set; }
    }
}
