/*
 * Declares WCF operations for a data center upgrade run as a task: one starts it by data center
 * id, the other fetches a task's result by task id, both returning a string in a ResultInfo.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Rpc;
using System.ServiceModel;
namespace Kingdee.BOS.Contracts.ManagementCenter
{
	[RpcServiceError, ServiceContract]
	public interface IDataCenterBuildTaskService
	{
		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<string> StartUpgradeTask(Context mgCtx, string dataCenterId);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<string> GetUpgradeTaskResult(Context mgCtx, string taskId);
	}
}
