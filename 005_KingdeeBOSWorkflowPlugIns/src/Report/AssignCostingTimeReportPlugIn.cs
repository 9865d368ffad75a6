/*
 * Makes cells in a task time-cost report act as links to a process instance. The clicked cell's
 * value is taken as the instance ID and checked with the history service. A historical instance
 * opens in the backup view, and any other instance opens in the process manager view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Util;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.Report
{
    [Description("流程任务时间耗费分析报表")]
    [HotUpdate]
    public class AssignCostingTimeReportPlugIn : AbstractSysReportPlugIn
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
            // Maps e.Row to a 1-based row within a page of Limit rows. With Limit 50, row 51 maps
            // to 1 and row 50 stays 50.
            int rowIndex = (e.Row - 1) % this.SysReportModel.Limit + 1;
            if (this.SysReportModel.DataSource.Rows == null
                || this.SysReportModel.DataSource.Rows.Count < 0
                || rowIndex < 0
                || this.SysReportModel.DataSource.Rows.Count < rowIndex)
            {
                return;
            }
            if (!this.SysReportModel.DataSource.Columns.Contains(e.FieldKey))
            {
                return;
            }
            if (this.SysReportModel.DataSource.Rows[rowIndex - 1][e.FieldKey] == null)
            {
                return;
            }
            // The cell value is turned into text and used as the process instance ID, whatever
            // column was clicked.
            string procInstId = this.SysReportModel.DataSource.Rows[rowIndex - 1][e.FieldKey].ToString();
            Dictionary<string, bool> flags = ProcManageServiceHelper.IsProcInstHis(this.Context, new string[] { procInstId });
            // An ID absent from the returned map counts as not historical and falls through to the
            // process manager view.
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
