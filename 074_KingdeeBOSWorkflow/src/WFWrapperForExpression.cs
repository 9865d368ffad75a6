/*
 * Adapts the dynamic-text wrapper for workflow expressions, which work with codes and ids rather
 * than display names. It keeps the inherited name-based members. It overrides the originator and
 * previous-approver posts to return post numbers, returns assign result ids unchanged, and gives
 * raw action results instead of result names. In pre-execution mode the previous-approver values
 * come from the inherited cache or from customer variables stored on the activity instance.
 */
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Providers;
using Kingdee.BOS.Core;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.DataEntity;

namespace Kingdee.BOS.Workflow
{
    public class WFWrapperForExpression : WFWapperForDynamicText
    {
        public WFWrapperForExpression(ActionEventContext ctx)
            : base(ctx)
        {
        }

        public WFWrapperForExpression(ActionEventContext ctx, bool isPreExecute)
            : base(ctx, isPreExecute)
        {
        }

        /// <summary>
        /// 表达式中审批分配项直接取分配结果ID
        /// </summary>
        /// <param name="assignResultId"></param>
        /// <returns></returns>
        public override string GetApprovalAssignItem(string assignResultId)
        {
            // Unlike the base class, no provider lookup is made; the id is returned as given.
            return assignResultId;
        }

        public override string OriginatorPost
        {
            get
            {
                string post = "";
                // A WFTestProcessContext map context selects the test-run lookup of the
                // originator's post number; a null or any other map context uses the regular
                // process lookup.
                if (_context.MapContext!=null && _context.MapContext is WFTest.WFTestProcessContext)
                {
                    post = ServiceProvider.WorkflowData.GetTestOriginatorPostNumber(_context.BOSContext, _context.ProcessInstanceId);
                }
                else
                {
                    post = ServiceProvider.WorkflowData.GetOriginatorPostNumber(_context.BOSContext, _context.ProcessInstanceId);
                }
                return post;
            }
        }

        public override string PreviousApproverPost
        {
            get
            {
                if (_isPre)
                {
                    // When the cached post is blank, the "PreviousApproverPost" customer variable
                    // of the activity instance is used, turned into text by Object2String.
                    if (string.IsNullOrWhiteSpace(_previousApproverPost))
                    {
                        return ObjectUtils.Object2String(_context.ActivityInstance.GetCustomerVariable("PreviousApproverPost"));
                    }
                    return _previousApproverPost;
                }
                int approverType;
                string preActInstId = GetLastInteractiveActInstId(out approverType);
                // Same branch order as the base property, but the fallbacks call this class's
                // OriginatorPost, so they also yield a post number. The final lookup also returns
                // the executor's post number rather than a post name.
                if (approverType == 0)
                {
                    return OriginatorPost;
                }
                long postId = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorPost(_context.BOSContext, preActInstId);
                if (approverType == 1 && postId == 0)
                {
                    return OriginatorPost;
                }
                if (postId == 0)
                {
                    return string.Empty;
                }
                var previousApproverPostNumber = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorPostNumber(_context.BOSContext, preActInstId);
                return previousApproverPostNumber;
            }
        }

        public override string GetApprovalActionExecutorPost(int activityId)
        {
            string actInstId = GetBackActInstId(activityId);
            var previousApproverPostNumber = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorPostNumber(_context.BOSContext, actInstId);
            // For the current activity only, a blank post number triggers a second lookup that
            // also passes the current BOS user id.
            if (activityId == _context.ActivityId && string.IsNullOrWhiteSpace(previousApproverPostNumber))
            {
                previousApproverPostNumber = ServiceProvider.WorkflowData.GetActivityApprovalActionExecutorPostNumber(_context.BOSContext, actInstId, _context.BOSContext.UserId);
            }
            return previousApproverPostNumber;
        }

        public override string ActionResult
        {
            get
            {
                object actionResult = null;
                // For an activity that the inherited ActivityHasInteractive reports as
                // interactive, the result is read from the action context under KEY_ActionResult.
                // Otherwise the raw result of the last interactive instance is looked up. A blank
                // instance id leaves it null, which gives an empty string.
                var hasInteractive = ActivityHasInteractive(_context.ActivityId);
                if (hasInteractive)
                {
                    _context.TryGetValue(KEY_ActionResult, out actionResult);
                }
                else
                {
                    int approverType;
                    string actInstId = GetLastInteractiveActInstId(out approverType);
                    if (!string.IsNullOrWhiteSpace(actInstId))
                    {
                        actionResult = ServiceProvider.WorkflowData.GetActivityApprovalActionResult(_context.BOSContext, actInstId);
                    }
                }
                if (actionResult != null)
                {
                    return actionResult.ToString();
                }
                return "";
            }
        }

        /// <summary>
        /// 前一个活动结果
        /// </summary>
        public override string PreviousActionResult
        {
            get
            {
                //如果从前置的Property拿
                if (_isPre)
                {
                    // In pre-execution the result comes only from the "PreviousActionResult"
                    // customer variable, with empty text when it is absent.
                    var result = _context.ActivityInstance.GetCustomerVariable("PreviousActionResult");
                    if (result != null)
                    {
                        return result.ToString();
                    }
                    return "";
                }
                int approverType;
                string preActInstId = GetLastInteractiveActInstId(out approverType);
                // Type codes 0 and 1, like a blank instance id, give empty text here, whereas the
                // name-based PreviousApprover falls back to the originator for the same codes.
                if (approverType == 0 || approverType == 1 || string.IsNullOrWhiteSpace(preActInstId))
                {
                    return "";
                }
                string actionResult = ServiceProvider.WorkflowData.GetActivityApprovalActionResult(_context.BOSContext, preActInstId);
                return actionResult;
            }
        }
    }
}
