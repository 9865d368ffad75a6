/*
 * Declares WCF operations that register and unregister business data centers, query databases and
 * the management center. It also checks whether a data center description is fit for registration.
 * Several operations return the registered data center info inside a ResultInfo.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Rpc;
using System.ServiceModel;
namespace Kingdee.BOS.Contracts.ManagementCenter
{

	[RpcServiceError, ServiceContract]
	public interface IDataCenterRegistService
	{
		/// <summary>
		/// isRegistQueryDb defaults to false, a C# compile-time default that callers outside this
		/// interface do not receive.
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<AbstarctDataCenterInfo> RegistBusinessDataCenter(AbstarctDataCenterInfo dataCenter, bool isRegistQueryDb = false);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<AbstarctDataCenterInfo> RegistQueryDatabase(Context ctx, string datacenterId, AbstarctDataCenterInfo queryDbInfo, string oldQueryDbId = null);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo UnRegistBusinessDataCenter(string[] dataCenterIds);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo UnRegistQueryDataCenter(string[] dataCenterIds);

		/// <summary>
		/// This operation declares no ServiceFault fault contract, unlike every other operation in
		/// this interface.
		/// </summary>
		[OperationContract]
		ResultInfo<AbstarctDataCenterInfo> ValidateAndRegistDataCenter(AbstarctDataCenterInfo dataCenterInfo);

		/// <summary>
		/// Two overloads share the name RegistManagementCenter; the second adds isForCreate, which
		/// defaults to false.
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo RegistManagementCenter(AbstarctDataCenterInfo dataCenterInfo);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo RegistManagementCenter(AbstarctDataCenterInfo dataCenterInfo, bool isForCreate = false);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo UnRegistManagementCenter();

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo DataCenterInfoForRegisterDCIsValid(Context mgCtx, AbstarctDataCenterInfo dataCenter);
	}
}
