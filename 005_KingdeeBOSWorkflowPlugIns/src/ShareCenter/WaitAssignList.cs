/*
 * Lists share-center tasks waiting to be assigned. The filter adds to the base filter: the process
 * and activity are both approving, the assignment is not deleted, and the task is waiting to be
 * claimed or was rejected. There is no receiver condition, so the list is not limited to the
 * current user. Double-clicking opens the bill for viewing.
 */
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("共享中心任务池 - 待分配任务列表插件")]
    public class WaitAssignList : AssignBaseList
    {
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            List<string> conditions = new List<string>();
            conditions.Add(string.Format(" FProcInstStatus = '{0}' ", (int)ProcInstStatus.Approving));//流程实例进行中
            conditions.Add(string.Format(" FActInstStatus = '{0}' ", (int)ActivityInstanceStatus.Approving));//当前活动实例进行中
            conditions.Add(string.Format(" FAssignStatus = '{0}' ", (int)PersistentObjectStatus.Normal));//分派记录未删除
            // Both the waiting-for-claim and the rejected codes are accepted, so rejected tasks
            // show up again for reassignment.
            conditions.Add(string.Format(" FASCStatus IN ('{0}','{1}') ", (int)ASCTaskStatus.WaitClaim, (int)ASCTaskStatus.Rejected));//再分配或驳回任务
            string filter = string.Join(" and ", conditions);
            e.AppendQueryFilter(filter);
        }
        /// <summary>
        /// 打开单据查看操作
        /// </summary>
        /// <param name="e"></param>
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            // The selected row's primary key is read as the bill id; cancelling afterwards stops
            // the default double-click handling.
            Int64 billId = Convert.ToInt64(ListView.CurrentSelectedRowInfo.PrimaryKeyValue);
            DoViewBill(billId);
            e.Cancel = true;
        }
    }
}
