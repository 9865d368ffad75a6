/*
 * Base class for action events in the workflow test run. Its log hook sends the event's JSON
 * execution log to the log service for the test log table, tagged with the activity's state
 * instance id and this event's id. It does nothing when no log object was prepared.
 * GetApprovalItemList returns an empty list unless a subclass overrides it.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Providers;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.WFTest
{
    [Serializable]
    [DataEntityType]
    public abstract class WFTestActionEvent : ActionEvent
    {
        protected override void WriteActionEventExecuteLog(ActionEventContext ctx, JSONObject log)
        {
            // 如果启动时，没有准备好日志对象，则放弃记录
            if (log == null) return;

            // 记录日志到t_WF_TestActionEventLog中
            ServiceProvider.LogService.WriteTestActionEventExecuteLog(ctx.BOSContext, ctx.ActivityInstance.StateInstanceId, this.ActionEventId, log.ToJSONString(), "t_WF_TestActionEventLog");
        }

        /// <summary>
        /// 获取测试运行时每个子流程的审批报告。this方法暂时用于单据预验证和工作流单据报告使用
        /// </summary>
        /// <param name="testProcess"></param>
        /// <returns>返回子流程中的WFTestPreApprovalItem列表</returns>
        public virtual List<WFTestPreApprovalItem> GetApprovalItemList(Elements.Process testProcess)
        {
            return new List<WFTestPreApprovalItem>();
        }
    }
}
