/*
 * Opens the WF_ProcManager form in a floating window when a cell in the process running report is
 * clicked. The cell's value is passed to that form as the custom parameter FTempler.
 */
using System;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Report.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.Report
{
    [Description("流程运行状况分析报表插件")]
    public class ProcessRuningReportPlugIn : AbstractSysReportPlugIn
    {
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
        }
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            if (this.SysReportModel == null || this.SysReportModel.DataSource == null)
            {
                return;
            }
            // Treats e.Row as a 1-based index into the data rows as given, with no per-page
            // reduction as in the time-cost reports.
            if (this.SysReportModel.DataSource.Rows == null
                || this.SysReportModel.DataSource.Rows.Count < 0
                || e.Row < 0
                || this.SysReportModel.DataSource.Rows.Count < e.Row)
            {
                return;
            }
            if(!this.SysReportModel.DataSource.Columns.Contains(e.FieldKey))
            {
                return;
            }
            if (this.SysReportModel.DataSource.Rows[e.Row-1][e.FieldKey] == null)
            {
                return;
            }

            BillShowParameter param = new BillShowParameter();
            param.FormId = "WF_ProcManager";
            // The cell value is passed as a string under the key FTempler for the opened form to
            // read.
            param.CustomParams.Add("FTempler", this.SysReportModel.DataSource.Rows[e.Row - 1][e.FieldKey].ToString());
            param.OpenStyle.ShowType = ShowType.Floating;
            this.View.ShowForm(param);
        }

    }
}
