/*
 * Overrides the base wrapper's text values so that, during a workflow test run, the executor,
 * post, previous approver, previous result and process name come from test data. For each activity
 * instance the code first reads the execute log held in the ActionEventContext, when that log
 * belongs to the same instance. Otherwise it queries the workflow test data service. The
 * previous-approver, result and post properties walk the back activity instance list built by
 * ParseBackActInstId and skip blank or localized "none" values. They fall back to the originator
 * when an entry has map state id 0 or 1.
 */
namespace Kingdee.BOS.Workflow.WFTest
{
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;
    using Kingdee.BOS.Workflow;
    using Kingdee.BOS.Workflow.Engine;
    using Kingdee.BOS.Workflow.Kernel;
    using Kingdee.BOS.Workflow.Providers;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Built around an ActionEventContext, which the base class keeps as _context; every member
    /// below reads from it.
    /// </summary>
    public class WFTestWrapperForText : WFWapperForDynamicText
    {
        public WFTestWrapperForText(ActionEventContext ctx) : base(ctx)
        {
        }

        public override string AssignResultName
        {
            get
            {
                return base.AssignResultName;
            }
        }

        /// <summary>
        /// Finds the activity instance through the base GetBackActInstId, then the executor name,
        /// preferring the current execute log. Blank names and the localized "none" text, compared
        /// case-insensitively, both give an empty string.
        /// </summary>
        public override string GetApprovalActionExecutor(int activityId)
        {
            string backActInstId = this.GetBackActInstId(activityId);
            string memberName = this.GetExecutorNameForMemberTest(base._context, backActInstId);
            if (string.IsNullOrWhiteSpace(memberName) || memberName.EqualsIgnoreCase(ResManager.LoadKDString("无", "002529030022961", SubSystemType.Base, new object[0])))
            {
                return string.Empty;
            }
            return memberName;
        }

        /// <summary>
        /// Unlike the executor name, the post number is returned as found, without the "none"
        /// filter.
        /// </summary>
        public override string GetApprovalActionExecutorPost(int activityId)
        {
            string backActInstId = this.GetBackActInstId(activityId);
            return this.GetExecutorPostNumberForMemberTest(base._context, backActInstId);
        }

        /// <summary>
        /// In a test run the assignment result id is returned unchanged as its own display text.
        /// </summary>
        public override string GetApprovalAssignItem(string assignResultId)
        {
            return assignResultId;
        }

        public override string Originator
        {
            get
            {
                return base.Originator;
            }
        }

        public override string OriginatorOrg
        {
            get
            {
                return base.OriginatorOrg;
            }
        }

        /// <summary>
        /// Reads the post number from the live Participant service, not the test data service; the
        /// originator's post id must convert to an int or Convert.ToInt32 throws.
        /// </summary>
        public override string OriginatorPost
        {
            get
            {
                int originatorPostId = Convert.ToInt32(base._context.ProcessInstance.OriginatorPostId);
                return ServiceProvider.Participant.GetPostNumber(base._context.BOSContext, originatorPostId);
            }
        }

        /// <summary>
        /// Walks the entries from ParseBackActInstId and returns the first usable executor name.
        /// For example, BackActivityInstanceIds "a:3,b:5" is inserted back to front, so b is
        /// checked first; if b's executor is blank or "none", a is tried next. If every entry is
        /// unusable, the result is an empty string, not the originator.
        /// </summary>
        public override string PreviousApprover
        {
            get
            {
                string str = "";
                Dictionary<string, int> dictionary = this.ParseBackActInstId();
                // With no back instances, the originator counts as the previous approver.
                if (dictionary.Count == 0)
                {
                    return this.Originator;
                }
                foreach (KeyValuePair<string, int> pair in dictionary)
                {
                    string actInstId = pair.Key;
                    int item = pair.Value;
                    // A map state id of 0 or 1 returns the originator and ends the walk; the
                    // comma-list parse drops 0, so only the discarded case can supply 0 here.
                    if ((item == 0) || (item == 1))
                    {
                        return this.Originator;
                    }
                    string memberName = this.GetExecutorNameForMemberTest(base._context, actInstId);
                    if (!string.IsNullOrWhiteSpace(memberName) && !memberName.EqualsIgnoreCase(ResManager.LoadKDString("无", "002529030022961", SubSystemType.Base, new object[0])))
                    {
                        str = memberName;
                        break;
                    }
                }
                return str;
            }
        }

        /// <summary>
        /// Same walk as PreviousApprover but for the action result. With no back instances the loop
        /// does not run and the result is empty, and a map state id of 0 or 1 also gives empty.
        /// </summary>
        public override string PreviousActionResult
        {
            get
            {
                string str = "";
                Dictionary<string, int> dictionary = this.ParseBackActInstId();
                foreach (KeyValuePair<string, int> pair in dictionary)
                {
                    string actInstId = pair.Key;
                    int item = pair.Value;
                    if ((item == 0) || (item == 1))
                    {
                        return "";
                    }
                    string actionResult = this.GetPreviousActionResultForMemberTest(base._context, actInstId);
                    if (!string.IsNullOrWhiteSpace(actionResult) && !actionResult.EqualsIgnoreCase(ResManager.LoadKDString("无", "002529030022961", SubSystemType.Base, new object[0])))
                    {
                        str = actionResult;
                        break;
                    }
                }
                return str;
            }
        }

        /// <summary>
        /// Same walk as PreviousApprover, yielding a post number and falling back to OriginatorPost
        /// wherever that one falls back to Originator.
        /// </summary>
        public override string PreviousApproverPost
        {
            get
            {
                string str = "";
                Dictionary<string, int> dictionary = this.ParseBackActInstId();
                if (dictionary.Count == 0)
                {
                    return this.OriginatorPost;
                }
                foreach (KeyValuePair<string, int> pair in dictionary)
                {
                    string actInstId = pair.Key;
                    int item = pair.Value;
                    if ((item == 0) || (item == 1))
                    {
                        return this.OriginatorPost;
                    }
                    string postNumber = this.GetExecutorPostNumberForMemberTest(base._context, actInstId);
                    if (!string.IsNullOrWhiteSpace(postNumber) && !postNumber.EqualsIgnoreCase(ResManager.LoadKDString("无", "002529030022961", SubSystemType.Base, new object[0])))
                    {
                        str = postNumber;
                        break;
                    }
                }
                return str;
            }
        }

        public override string ProcName
        {
            get
            {
                // The name comes from the test data service, keyed by the current process instance
                // id.
                string processName = ServiceProvider.WorkflowTestData.GetProcessName(base._context.BOSContext, base._context.ProcessInstanceId);
                return processName;
            }
        }

        /// <summary>
        /// Maps back activity instance ids to map state ids. A discarded current activity instance
        /// yields only its own id and map state id, ignoring the stored list. Otherwise the comma
        /// list of id:mapStateId pairs is read from last to first. Entries that do not split into
        /// exactly two parts, have a blank id, or have map state id 0 are skipped.
        /// </summary>
        private Dictionary<string, int> ParseBackActInstId()
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>();
            if (base._context.ActivityInstance.Result == MapStateResult.Discarded)
            {
                dictionary.Add(base._context.ActivityInstance.StateInstanceId, base._context.ActivityInstance.MapStateId);
                return dictionary;
            }
            if (string.IsNullOrWhiteSpace(base._context.ActivityInstance.BackActivityInstanceIds))
            {
                return dictionary;
            }
            string[] strArray = base._context.ActivityInstance.BackActivityInstanceIds.Split(new char[] { ',' });
            // Runs backwards, so entries are inserted starting with the last one listed.
            for (int i = strArray.Length - 1; i >= 0; i--)
            {
                string str = strArray[i];
                string[] strArray2 = str.Split(new char[] { ':' });
                if (strArray2.Length == 2)
                {
                    string key = strArray2[0];
                    // Parsed as Int16 and then widened, so values outside -32768 to 32767 throw
                    // OverflowException and non-numbers throw FormatException.
                    int mapStateId = Convert.ToInt16(strArray2[1]);
                    if (!string.IsNullOrWhiteSpace(key) && (mapStateId != 0))
                    {
                        // Add throws ArgumentException if the same id appears twice in the list.
                        dictionary.Add(key, mapStateId);
                    }
                }
            }
            return dictionary;
        }

        /// <summary>
        /// Prefers the post recorded in the current execute log when the context's
        /// ActivityInstanceId equals the requested instance and the log is non-blank; otherwise it
        /// asks the test data service. Callers always pass base._context, so ctx and the fallback's
        /// context are the same object.
        /// </summary>
        private string GetExecutorPostNumberForMemberTest(ActionEventContext ctx, string actInstId)
        {
            object postActInstId;
            object postExecuteLog;
            if (((ctx.TryGetValue("ActivityInstanceId", out postActInstId) && (ObjectUtils.Object2String(postActInstId) == actInstId)) && (ctx.TryGetValue("ExecuteLog", out postExecuteLog) && (postExecuteLog != null))) && !string.IsNullOrWhiteSpace(ObjectUtils.Object2String(postExecuteLog)))
            {
                WFTestActionEventLog log = new WFTestActionEventLog(ObjectUtils.Object2String(postExecuteLog));
                // A post id of 0 or less means the log holds no post, so the service lookup is
                // used instead.
                if (log.ExecutorPostId > 0L)
                {
                    // The post id is narrowed to int, so values above int.MaxValue throw
                    // OverflowException.
                    string postNumber = ServiceProvider.WorkflowTestData.GetPostNumber(ctx.BOSContext, Convert.ToInt32(log.ExecutorPostId));
                    return postNumber;
                }
            }
            return ServiceProvider.WorkflowTestData.GetExecutorPostNumberForMemberTest(base._context.BOSContext, actInstId);
        }

        /// <summary>
        /// Same source order as the post lookup: the execute log's ExecutorName when it is
        /// non-blank, otherwise the test data service.
        /// </summary>
        private string GetExecutorNameForMemberTest(ActionEventContext ctx, string actInstId)
        {
            object nameActInstId;
            object nameExecuteLog;
            if (((ctx.TryGetValue("ActivityInstanceId", out nameActInstId) && (ObjectUtils.Object2String(nameActInstId) == actInstId)) && (ctx.TryGetValue("ExecuteLog", out nameExecuteLog) && (nameExecuteLog != null))) && !string.IsNullOrWhiteSpace(ObjectUtils.Object2String(nameExecuteLog)))
            {
                WFTestActionEventLog log = new WFTestActionEventLog(ObjectUtils.Object2String(nameExecuteLog));
                if (!string.IsNullOrWhiteSpace(log.ExecutorName))
                {
                    return log.ExecutorName;
                }
            }
            return ServiceProvider.WorkflowTestData.GetExecutorNameForMemberTest(base._context.BOSContext, actInstId);
        }

        /// <summary>
        /// Same pattern for the action result, taken from the log's AssignResult when it is
        /// non-blank.
        /// </summary>
        private string GetPreviousActionResultForMemberTest(ActionEventContext ctx, string actInstId)
        {
            object resultActInstId;
            object resultExecuteLog;
            if (((ctx.TryGetValue("ActivityInstanceId", out resultActInstId) && (ObjectUtils.Object2String(resultActInstId) == actInstId)) && (ctx.TryGetValue("ExecuteLog", out resultExecuteLog) && (resultExecuteLog != null))) && !string.IsNullOrWhiteSpace(ObjectUtils.Object2String(resultExecuteLog)))
            {
                WFTestActionEventLog log = new WFTestActionEventLog(ObjectUtils.Object2String(resultExecuteLog));
                if (!string.IsNullOrWhiteSpace(log.AssignResult))
                {
                    return log.AssignResult;
                }
            }
            return ServiceProvider.WorkflowTestData.GetExecutorActionResultForMemberTest(base._context.BOSContext, actInstId);
        }
    }
}
