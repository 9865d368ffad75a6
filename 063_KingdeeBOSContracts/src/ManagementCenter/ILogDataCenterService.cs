/*
 * Declares WCF operations that link a business data center to a separate log data center. They
 * register and remove that link, resolve log database info or a Context from either id, and
 * validate a log data center before registering it.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.ManagementCenter
{
    [RpcServiceError, ServiceContract]
    public interface ILogDataCenterService
    {
        [OperationContract, FaultContract(typeof(ServiceFault))]
        AbstarctDataCenterInfo GetLogDbInfoByDataCenterId(string dataCenterId);

        [OperationContract, FaultContract(typeof(ServiceFault))]
        AbstarctDataCenterInfo GetLogDbInfoByLogDataCenterId(string logDataCenterId);

        [OperationContract, FaultContract(typeof(ServiceFault))]
        AbstarctDataCenterInfo GetDataCenterInfoByLogDataCenterId(string logDataCenterId);

        /// <summary>
        /// GetLogDataCenterContext has two overloads: one takes the caller's Context, and the other
        /// takes a log data center id directly.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        Context GetLogDataCenterContext(Context ctx);

        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo RegistLogDataCenterId(Context ctx, string dataCenterId, string logDataCenterId);

        /// <summary>
        /// UnRegistLogDataCenterId and UnRegistLogDCInfoByDataCenterId take the same arguments;
        /// their signatures do not show how the removals differ.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo UnRegistLogDataCenterId(Context ctx, string dataCenterId);

        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo UnRegistLogDCInfoByDataCenterId(Context ctx, string dataCenterId);

        [OperationContract, FaultContract(typeof(ServiceFault))]
        Context GetLogDataCenterContext(string logDataCenterId);

        [OperationContract, FaultContract(typeof(ServiceFault))]
        ResultInfo<AbstarctDataCenterInfo> ValidateAndRegistLogDataCenter(AbstarctDataCenterInfo logDataCenter);
    }
}
