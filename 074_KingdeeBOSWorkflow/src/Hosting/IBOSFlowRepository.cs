/*
 * Storage operations the engine calls for process instances. These include creating and updating
 * instances and reloading one, either by process instance id for recovery or by activity instance
 * id for wakeup. They also record exceptions, lock the map-state message queue table and maintain
 * multi-approval receiver data. UpdateProcessInstance is also given the activity instance ids that
 * already exist.
 */
namespace Kingdee.BOS.Workflow.Hosting
{
    using Kingdee.BOS.Workflow;
    using Kingdee.BOS.Workflow.Elements;
    using Kingdee.BOS.Workflow.Engine;
    using System.Collections.Generic;

    public interface IBOSFlowRepository
    {
        void CreateProcessInstance(ProcessInstance pi);
        Dictionary<string, string> GetPythonFuncDefines(Context ctx);
        ProcessInstance ReadProcInstByRecover(string processInstanceId);
        ProcessInstance ReadProcInstByWakeup(string activityInstanceId);
        string[] GetRejectReturnActInstIds(string procInstId);
        void LockMapStateMqTable(ProcessInstance pi);
        void UpdateMultiApproval(ProcessInstance pi, string activityInstanceId, Dictionary<int, Activity> dictActivities, List<int> activityIds, List<int> targetActivityIds);
        void UpdateMultiApprovalReceiverNames(Context ctx, string formId, string businessKeyValue, string procInstId);
        void UpdateMultiApprovalReceiverNamesByProcInstId(string procInstId);
        void UpdateProcessException(ProcessInstance pi);
        void UpdateProcessInstance(ProcessInstance pi, IEnumerable<string> existActInstIds);
    }
}
