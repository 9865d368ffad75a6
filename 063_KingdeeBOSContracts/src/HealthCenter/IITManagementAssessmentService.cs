/*
 * Declares a ServiceContract for IT management health assessments. It reads the current result and
 * its group breakdown, past results within a time range, per-host and per-data-center indicator
 * scores, and host CPU and memory usage series. An assessment runs in the call with
 * ExecuteAssessment, or starts through StartAsyncAssessmentTask, whose returned string task id is
 * then passed to GetAsyncAssessmentTaskResult. ClearHistoryData takes its arguments as an untyped
 * object array.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    [ServiceContract]
    [RpcServiceError]
    public interface IITManagementAssessmentService
    {

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<ITManagerHealthAssessmentResult> GetCurrentAssessmentResult(Context ctx);

        /// <summary>
        /// Group and group-detail results both come as HealthIndicatorItemScoreResult lists wrapped
        /// in ResultInfo, while the host-level lookups below return bare lists.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<List<HealthIndicatorItemScoreResult>> GetCurrentAssessmentGroupResult(Context ctx);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<List<HealthIndicatorItemScoreResult>> GetCurrentAssessmentGroupDetialResult(Context ctx);

        /// <summary>
        /// The range is given by two DateTime bounds, and the result is a bare list rather than a
        /// ResultInfo.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<ITManagerHealthAssessmentResult> GetAssessmentResultList(Context ctx, DateTime startTime, DateTime entTime);


        /// <summary>
        /// Overload of the current-result read, scoped to a single host id.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<ITManagerHealthAssessmentResult> GetCurrentAssessmentResult(Context ctx, string hostId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<HealthIndicatorItemScoreResult> GetHostAssessmentDetialResult(Context ctx, string hostId);


        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<HealthIndicatorItemScoreResult> GetIndicatorItemResultListByHostId(Context ctx, string hostId);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<HealthIndicatorItemScoreResult> GetIndicatorItemResultListByDataCenterId(Context ctx, string dataCenterId);

        /// <summary>
        /// Batch form of the per-data-center lookup, taking several ids at once and returning the
        /// lists keyed by string.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, List<HealthIndicatorItemScoreResult>> GetIndicatorItemResultListByDataCenterIds(Context ctx, List<string> dataCenterIds);

        /// <summary>
        /// Returns one HealthAssessmentDataCenterNodeResult per string key instead of the indicator
        /// lists.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, HealthAssessmentDataCenterNodeResult> GetDataCenterAssessmentResultListByDataCenterIds(Context ctx, List<string> dataCenterIds);


        /// <summary>
        /// Returns string values keyed by string for the requested indicator codes of one host.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        Dictionary<string, string> GetCurrentHostIndicatorItemValues(Context ctx, string hostId, string[] codes);


        /// <summary>
        /// hostIds is a single string despite its plural name, and the result is a raw JSONObject
        /// rather than a typed entity.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        JSONObject GetCurrentHostAssessmentItemResult(Context ctx, string hostIds);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo ExecuteAssessment(Context ctx);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<string> StartAsyncAssessmentTask(Context ctx);

        /// <summary>
        /// Takes the task id string returned by StartAsyncAssessmentTask and answers with a bool
        /// inside ResultInfo.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<bool> GetAsyncAssessmentTaskResult(Context ctx, string strTaskId);

        /// <summary>
        /// sTime and eTime bound the AvageUsagePoint series for the host. interval defaults to 0
        /// when omitted, and the memory overload below follows the same pattern.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<AvageUsagePoint> GetCpuUsageTimeSpan(Context mgCtx, string hostId, DateTime sTime, DateTime eTime, int interval = 0);


        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<AvageUsagePoint> GetMemoryUsageTimeSpan(Context mgCtx, string hostId, DateTime sTime, DateTime eTime, int interval = 0);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo ClearHistoryData(Context mgCtx, object[] args);
    }
}
