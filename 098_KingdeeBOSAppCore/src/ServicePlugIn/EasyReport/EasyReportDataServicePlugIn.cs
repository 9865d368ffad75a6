// Kingdee.BOS.App (namespace as its callers name it: 051 AbstractCBBillReportService and its 8 bill reports; built in
// 098 because it derives from 063's SysReportBaseService and 063 references 094, so 094 cannot hold it): the report
// service of an "easy" report, whose rows are one query: the select list (BuilderSelectFieldSQL, widened by
// GetExtendSelectedFields) over the report's source (BuilderFromWhereSQL), narrowed by the filter's FilterString and
// numbered in the order of BuilderTempTableOrderBySQL (widened by GetExtendSortFieldList) into the report's temp table.
// The select list and source come from the report's plug-in (or a subclass); the tree holds no further easy-report
// settings (031 EasyReportSettingInfo is empty).
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.Report;

namespace Kingdee.BOS.App.ServicePlugIn.EasyReport
{
    public class EasyReportDataServicePlugIn : SysReportBaseService
    {
        /// <summary>Fills tableName with the report's query, narrowed by filter.FilterParameter.FilterString.</summary>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            string fields = this.GetExtendSelectedFields(this.BuilderSelectFieldSQL(filter));
            string sort = this.GetExtendSortFieldList(this.BuilderTempTableOrderBySQL(filter));
            string filterString = filter == null || filter.FilterParameter == null ? null : filter.FilterParameter.FilterString;
            string sql = string.Format("SELECT T.*, ROW_NUMBER() OVER(ORDER BY {0}) {1} INTO {2} FROM (SELECT {3} {4}) T{5}",
                string.IsNullOrWhiteSpace(sort) ? "(SELECT 1)" : sort,
                this.ReportProperty.IdentityFieldName,
                tableName,
                fields,
                this.BuilderFromWhereSQL(filter),
                string.IsNullOrWhiteSpace(filterString) ? "" : " WHERE " + filterString);
            DBUtils.Execute(this.Context, sql);
            this.AfterCreateTempTable(tableName);
        }

        /// <summary>The report's select list; a subclass adds its own columns (comma-separated).</summary>
        protected virtual string GetExtendSelectedFields(string defaultSelectedFields)
        {
            return defaultSelectedFields;
        }

        /// <summary>The order the rows are numbered in; a subclass may replace it.</summary>
        protected virtual string GetExtendSortFieldList(string sortFieldList)
        {
            return sortFieldList;
        }
    }
}
