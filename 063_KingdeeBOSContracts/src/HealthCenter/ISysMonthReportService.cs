/*
 * Declares a ServiceContract for the online system month report. It checks online subscription,
 * produces the report and subscription URLs, and signs a given URL or adds parameters to it.
 * GetOnlineSubscribeUrl is the only operation that takes no Context.
 */
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    [RpcServiceError]
    [ServiceContract]
    public interface ISysMonthReportService
    {

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsOnlineSubscribed(Context ctx);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string OnlineReportViewUrlSign(Context ctx, string url);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string ReportSubscribeUrlAddParameters(Context ctx, string url);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetOnlineReportUrl(Context ctx);

        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetOnlineSubscribeUrl();

    }
}
