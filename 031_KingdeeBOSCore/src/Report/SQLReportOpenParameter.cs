/*
 * Passes form and layout ids to the base open parameter and adds a settable filter parameter for
 * SQL reports.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Report
{
    [System.Serializable]
    public class SQLReportOpenParameter : DynamicFormOpenParameter, IFilterOpenParamter
    {
        public SQLReportOpenParameter(string formID, string layoutID) : base(formID, layoutID)
        {
        }

        public FilterParameter FilterParameter { get; set; }
    }
}
