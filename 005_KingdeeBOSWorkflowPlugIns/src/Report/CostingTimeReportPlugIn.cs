/*
 * Hides the FACT_NAME control each time filter parameters are prepared. It also makes cells of a
 * node time-cost summary report act as links to process instances. A clicked cell's value is taken
 * as the instance ID, and the history service decides whether it opens in the backup view or in
 * the process manager view.
 */
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Report
{
    [Description("流程节点时间耗费汇总表")]
    public class CostingTimeReportPlugIn : AbstractSysReportPlugIn
    {
        public override void PrepareFilterParameter(Core.Report.PlugIn.Args.FilterArgs e)
        {
            // Hiding happens before the base preparation runs, and it repeats on every filter
            // pass.
            ControlAppearance controlAppearance = this.SysReportView.GetControl("FACT_NAME").ControlAppearance;
            this.SysReportView.StyleManager.SetVisible(controlAppearance, "", false);
            base.PrepareFilterParameter(e);
        }
        /// <summary>
        /// 实现单元格链接
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(Core.DynamicForm.PlugIn.Args.EntryButtonCellClickEventArgs e)
        {
            if (this.SysReportModel == null || this.SysReportModel.DataSource == null)
            {
                return;
            }
            // Reduces e.Row to a 1-based index inside the current page. With Limit 20, row 45
            // gives (44 % 20) + 1 = 5.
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
            // The clicked cell's text is treated as a process instance ID.
            string procInstId = this.SysReportModel.DataSource.Rows[rowIndex - 1][e.FieldKey].ToString();
            Dictionary<string, bool> flags = ProcManageServiceHelper.IsProcInstHis(this.Context, new string[] { procInstId });
            // When the map has no entry for the ID, the instance is treated as current rather than
            // historical.
            if (flags.ContainsKey(procInstId) && flags[procInstId])
            {
                //历史流程
                WorkflowPlugInHelper.ReportOpenBackupView(this.View, procInstId);
                return;
            }
            WorkflowPlugInHelper.ReportOpenProcManagerView(this.View, procInstId);
        }

        public override void AfterBindData(EventArgs e)
        {
            // Adds nothing beyond the base binding.
            base.AfterBindData(e);
            
        }
    }
}
