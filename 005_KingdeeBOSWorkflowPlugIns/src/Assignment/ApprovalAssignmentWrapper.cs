/*
 * Builds the input for cancelling approval tasks and marks approval items as cancelled.
 * GetCancelAssignmentContext loads the items of the discarded activity instances and lets a
 * caller-supplied action adjust each one. It then packs them, with the activity id, cancel key and
 * instance id, into a CancelAssignmentContext. SetApprovalItemProp can serve as that action once a
 * context is bound.
 */
using System;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns.Assignment
{
    public class ApprovalAssignmentWrapper
    {
             /// <summary>
        /// 获取撤销的待办任务上下文
        /// </summary>
        /// <param name="context"></param>
        /// <param name="actInst"></param>
        /// <param name="option"></param>
        /// <param name="SetApprovalItemPropAction"></param>
        /// <returns></returns>
        public static CancelAssignmentContext GetCancelAssignmentContext(Context context, CancelAssignsActivityInstance actInst,
            OperateOption option, Action<Kingdee.BOS.Workflow.Assignment.ApprovalItem> SetApprovalItemPropAction)
        {
            var activityInstIds = actInst.DiscardedActivityInstanceIds;
            var approvalItems = Kingdee.BOS.Workflow.ServiceHelper.AssignmentServiceHelper.GetApprovalItemByActInstIds(context, activityInstIds);
            foreach (var approvalItem in approvalItems)
            {
                // A null action ends the loop at once, so the items are returned as loaded.
                if (SetApprovalItemPropAction == null)
                    break;
                SetApprovalItemPropAction(approvalItem);
            }
            // A missing option is replaced by a newly created one, so the returned context always
            // carries an option.
            if (option == null)
                option = OperateOption.Create();
            var input = new CancelAssignmentContext()
            {
                ApprovalItems = approvalItems,
                Info = null,
                Option = option,
                DiscardedActivityInstanceIds = actInst.DiscardedActivityInstanceIds,
                Target = actInst.ActivityId,
                CancelOperationKey = actInst.CancelOperationKey,
                CancelActivityInstanceId = actInst.ActivityInstanceId
            };
            return input;
        }

        /// <summary>
        /// 设置审批任务的撤销属性
        /// </summary>
        /// <param name="approvalItem"></param>
        public static void SetApprovalItemProp(Context context, Kingdee.BOS.Workflow.Assignment.ApprovalItem approvalItem, string disposition = null)
        {
            // Clears the receiver post, then ensures a Cancel action exists in Actions, matched on
            // Id ignoring case, so that the result set below names a listed action.
            approvalItem.ReceiverPostId = null;
            var approvalResult = ApprovalAssignResult.Cancel;
            var action = approvalItem.Actions.FirstOrDefault(item => StringUtils.EqualsIgnoreCase(item.Id, approvalResult.ToString()));
            if (action == null)
            {
                action = new AssignResult
                {
                    Id = approvalResult.ToString(),
                    Name = new LocaleValue(Resource.ResManager.LoadKDString("撤销", "002523030015895", Resource.SubSystemType.WF), context.UserLocale.LCID)
                };
                approvalItem.Actions.Add(action);
            }
            approvalItem.ActionResult = approvalResult.ToString();
            // A null disposition keeps the existing one. The item is then completed, stamped with
            // the server's current time, and its ObjData is cleared.
            if (disposition != null)
                approvalItem.Disposition = disposition;
            approvalItem.Status = ApprovalItemStatus.Completed;
            var now = TimeServiceHelper.GetSystemDateTime(context);
            approvalItem.CompletedTime = now;
            approvalItem.ObjData = null;
        }
    }
}
