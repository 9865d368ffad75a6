/*
 * Extends the list selected row with the form ID of a detail report. The single constructor sets
 * that ID after the base constructor marks the row selected. The file also provides a plain
 * collection of such rows with no added behaviour.
 */
using System;
using System.Collections.ObjectModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.Core.Report
{
    [Serializable]
    public class ReportSelectedRow : ListSelectedRow
    {
        /// <summary>
        /// 报表使用表格选中行
        /// </summary>
        /// <param name="primaryKeyValue"></param>
        /// <param name="entryPrimaryKeyValue"></param>
        /// <param name="rowKey"></param>
        public ReportSelectedRow(string primaryKeyValue, string entryPrimaryKeyValue, int rowKey, string formID, string detailReportFormId)
            : base(primaryKeyValue, entryPrimaryKeyValue, rowKey, formID)
        {
            this.DetailReportFormId = detailReportFormId;
        }

        public string DetailReportFormId { get; set; }
    }

    [Serializable]
    public class ReportSelectedRowCollection : Collection<ReportSelectedRow>
    {
        public ReportSelectedRowCollection()
            : base()
        {
        }
    }
}
