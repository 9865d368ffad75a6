/*
 * Answers two questions about a workflow activity by reading the ActionEventTypeAttribute on the
 * runtime class of each of its action events: whether any event is interactive, and whether the
 * activity can be cancelled. Each question has an extension overload for ActivityWrap, which goes
 * through its inner Activity, and one for Activity itself. Each scan stops at the first event that
 * decides the answer and hands that event back through the out parameter.
 */
using System;

using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Elements.Wrappers;

namespace Kingdee.BOS.Workflow
{
    /// <summary>
    /// 工作流动作事件属性辅助功能集
    /// </summary>
    public static class WorkflowAttributeHelper
    {
        /// <summary>
        /// 活动是否包含交互式动作事件
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="actionEvent"></param>
        /// <returns></returns>
        public static bool HasInteractiveActionEvent(this ActivityWrap activity, out ActionEvent actionEvent)
        {
            bool returnValue = false;
            actionEvent = null;
            // A null activity is treated as having no interactive event, and actionEvent stays
            // null.
            if (activity != null)
            {
                foreach (ActionEvent var in activity.Activity.ActionEvents)
                {
                    // returnValue is overwritten for each event, so a full loop without a hit ends
                    // with false.
                    returnValue = ActionEventIsInteractive(var);
                    if (returnValue)
                    {
                        actionEvent = var;
                        break;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 活动是否包含交互式动作事件
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="actionEvent"></param>
        /// <returns></returns>
        public static bool HasInteractiveActionEvent(this Activity activity, out ActionEvent actionEvent)
        {
            bool returnValue = false;
            actionEvent = null;
            if (activity != null)
            {
                foreach (ActionEvent var in activity.ActionEvents)
                {
                    returnValue = ActionEventIsInteractive(var);
                    if (returnValue)
                    {
                        actionEvent = var;
                        break;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 判断活动实例（活动）是否可以撤销
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="actionEvent"></param>
        /// <returns></returns>
        public static bool CanCancel(this ActivityWrap activity, out ActionEvent actionEvent)
        {
            // The result starts as cancellable, so a null activity or an activity with no events
            // stays true.
            bool returnValue = true;
            actionEvent = null;
            if (activity != null)
            {
                foreach (ActionEvent var in activity.Activity.ActionEvents)
                { 
                    // The first event whose attribute forbids cancelling decides the result and is
                    // returned; the attribute's CanCancel is read whatever its ActionEventType is.
                    returnValue = ActionEventCanCancel(var);
                    if (!returnValue)
                    {
                        actionEvent = var;
                        break;
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// 判断活动实例（活动）是否可以撤销
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="actionEvent"></param>
        /// <returns></returns>
        public static bool CanCancel(this Activity activity, out ActionEvent actionEvent)
        {
            bool returnValue = true;
            actionEvent = null;
            if (activity != null)
            {
                foreach (ActionEvent var in activity.ActionEvents)
                {
                    returnValue = ActionEventCanCancel(var);
                    if (!returnValue)
                    {
                        actionEvent = var;
                        break;
                    }
                }
            }
            return returnValue;
        }


        private static bool ActionEventIsInteractive(ActionEvent actionEvent)
        {
            bool returnValue = false;
            // GetCustomAttribute also finds the attribute on base classes, since both the
            // attribute usage and this call allow inheritance; an event class with no attribute
            // counts as non-interactive.
            ActionEventTypeAttribute attr =
                System.Attribute.GetCustomAttribute(actionEvent.GetType(), typeof(ActionEventTypeAttribute)) as ActionEventTypeAttribute;
            if (attr != null && attr.ActionEventType == ActionEventType.Interactive)
            {
                returnValue = true;
            }

            return returnValue;
        }

        private static bool ActionEventCanCancel(ActionEvent actionEvent)
        {
            bool returnValue = true;
            // An event class without the attribute counts as cancellable, and the single-argument
            // attribute constructor also sets CanCancel to true.
            ActionEventTypeAttribute attr =
                System.Attribute.GetCustomAttribute(actionEvent.GetType(), typeof(ActionEventTypeAttribute)) as ActionEventTypeAttribute;
            if (attr != null && !attr.CanCancel)
            {
                returnValue = false;
            }
            return returnValue;
        }
    }
}
