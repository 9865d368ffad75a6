/*
 * Backs the workflow chart with queries. Chart metadata and the process name can each be reached
 * from a process definition id, a process instance id or a version id. Per-activity calls return
 * approval details, action details and whether client action events exist. Other members find
 * process instances from a bill's form id and primary key, list related instance ids, return the
 * route and the version XML, and test for templates or earlier instances.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.Chart;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Workflow.Contracts
{
    [ServiceContract, RpcServiceError]
    public interface IWorkflowChartService
    {
        /// <summary>
        /// The three chart lookups and the three name lookups differ only in which id they start
        /// from, and all of those ids are passed as strings.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        WorkflowChartMetaData GetWorkflowChartByProcDefId(Context ctx, string procDefId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        WorkflowChartMetaData GetWorkflowChartByProcInstId(Context ctx, string procInstanceId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        WorkflowChartMetaData GetWorkflowChartByVersionId(Context ctx, string versionId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string GetProcNameByProcDefId(Context ctx, string procDefId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string GetProcNameByProcInstId(Context ctx, string procInstanceId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string GetProcNameByVersionId(Context ctx, string versionId);
        /// <summary>
        /// procInstId together with activityId picks one activity of one instance. The next three
        /// members use the same pair, and GetActionDetails narrows it further by action event id
        /// and the activity's MapStateResult.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool IsIncludeClientActionEvent(Context ctx, string procInstId, int activityId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<ChartActionInfo> GetNotCompleteApprovalDetails(Context ctx, string procInstId, int activityId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<ChartActionInfo> GetCompletedAprovalDetails(Context ctx, string procInstId, int activityId);
        [OperationContract, FaultContract(typeof(ServiceFault))]
        List<string> GetActionDetails(Context ctx, string procInstId, int activityId, int actionEventId, MapStateResult activityState);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<ChartActivityInfo> GetProcessRouter(Context ctx, string procInstId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string GetProcessVersionXml(Context ctx, string procInstId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string GetProcInstIdByBillInst(Context ctx, string formId, string pkValue);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string[] GetProcInstIds(Context ctx, string procInstId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool HasTemplate(Context ctx, string formId);
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        bool HasHisProcInst(Context ctx, string processID);
        /// <summary>
        /// Returns one instance id and also fills hisProcInstIds through an out parameter, which
        /// WCF carries back in the reply message alongside the return value.
        /// </summary>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        string GetCurrentProcInstIdByBill(Context ctx, string formId, string pkValue, out string[] hisProcInstIds);
    }

}
