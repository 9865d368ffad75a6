/*
 * Makes cells in a process-instance time-cost report act as links. The clicked cell's text is read
 * as an instance ID and checked with the history service. It opens in the backup view when
 * historical and otherwise in the process manager view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;

namespace Kingdee.BOS.Workflow.PlugIns.Report
{
    [Description("流程实例时间耗费分析报表")]
    [HotUpdate]
    public class ProcInstCostingTimeReportPlugIn : AbstractSysReportPlugIn
    {
        /// <summary>
        /// 实现单元格链接
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            if (this.SysReportModel == null || this.SysReportModel.DataSource == null)
            {
                return;
            }
            // Converts e.Row into a 1-based position on the current page of Limit rows. With Limit
            // 10, row 23 gives (22 % 10) + 1 = 3.
            int rowIndex = (e.Row - 1) % this.SysReportModel.Limit + 1;
            if (this.SysReportModel.DataSource.Rows == null
                || this.SysReportModel.DataSource.Rows.Count < 0
                || rowIndex < 0
                || this.SysReportModel.DataSource.Rows.Count < rowIndex)
            {
                return;
            }
            // Clicks on fields that are not data-source columns do nothing.
            if (!this.SysReportModel.DataSource.Columns.Contains(e.FieldKey))
            {
                return;
            }
            if (this.SysReportModel.DataSource.Rows[rowIndex - 1][e.FieldKey] == null)
            {
                return;
            }
            // The value is taken as text from the page-relative row.
            string procInstId = this.SysReportModel.DataSource.Rows[rowIndex - 1][e.FieldKey].ToString();
            Dictionary<string, bool> flags = ProcManageServiceHelper.IsProcInstHis(this.Context, new string[] { procInstId });
            // Falling through covers both a false flag and an ID the service did not return.
            if (flags.ContainsKey(procInstId) && flags[procInstId])
            {
                //历史流程
                WorkflowPlugInHelper.ReportOpenBackupView(this.View, procInstId);
                return;
            }
            WorkflowPlugInHelper.ReportOpenProcManagerView(this.View, procInstId);
        }
    }
}
