/*
 * Lists the current user's completed share-center tasks. It narrows the base list's filter to
 * finished activity instances with completed assignments received by the logged-in user. A
 * double-click opens the bill for the selected row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    /// <summary>
    /// 共享中心任务池 - 已办任务列表插件
    /// </summary>
    [Description("共享中心任务池 - 已办任务列表插件")]
    public class FinishedAssignList : AssignBaseList
    {
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);

            var richSet = new List<string>();
            // The status enums are cast to int and quoted. These conditions are joined with "and"
            // and appended after the base filter.
            richSet.Add(string.Format(" FActInstStatus = '{0}' ", (int)ActivityInstanceStatus.Finished));
            richSet.Add(string.Format(" FAssignStatus = '{0}' ", (int)AssignStatus.AssignmentDone));
            richSet.Add(string.Format(" FReceiverId = {0} ", this.Context.UserId));
            var filterString = string.Join(" and ", richSet);

            e.AppendQueryFilter(filterString);
        }

        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            long fid = Convert.ToInt64(ListView.CurrentSelectedRowInfo.PrimaryKeyValue);
            this.DoViewBill(fid);
            // Cancelling stops the default row-open behaviour, so only DoViewBill runs.
            e.Cancel = true;
        }
    }
}
