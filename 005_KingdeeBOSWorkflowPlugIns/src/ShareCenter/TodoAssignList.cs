/*
 * Lists the share-center tasks that are pending for the current user. The filter adds four
 * conditions to the base filter: the process instance and the current activity are both approving,
 * the assignment is not deleted, and the receiver is the logged-in user. Double-clicking a row
 * handles that assignment with Reviewing status rather than opening it the default way.
 */
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("共享中心任务池 - 待办任务列表插件")]
    public class TodoAssignList : AssignBaseList
    {
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            List<string> conditions = new List<string>();
            // Status codes are written as quoted strings, while the user id at FReceiverId is
            // unquoted.
            conditions.Add(string.Format(" FProcInstStatus = '{0}' ", (int)ProcInstStatus.Approving));//流程实例进行中
            conditions.Add(string.Format(" FActInstStatus = '{0}' ", (int)ActivityInstanceStatus.Approving));//当前活动实例进行中
            conditions.Add(string.Format(" FAssignStatus = '{0}' ", (int)PersistentObjectStatus.Normal));//分派记录未删除
            conditions.Add(string.Format(" FReceiverId = {0} ", Context.UserId));
            // The conditions are joined with "and", so a row must meet all four.
            string filter = string.Join(" and ", conditions);
            e.AppendQueryFilter(filter);
        }
        /// <summary>
        /// 当前用户可以接收该任务 - 双击可以打开该任务
        /// </summary>
        /// <param name="e"></param>
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            string assignId = GetSelectedAssignId(-1);
            DealAssignment(assignId, ApprovalItemStatus.Reviewing);
            // Cancelling stops the list's default double-click handling.
            e.Cancel = true;
        }
    }
}
