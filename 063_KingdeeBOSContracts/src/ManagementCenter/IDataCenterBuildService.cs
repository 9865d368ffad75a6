/*
 * Declares WCF operations that create or update a data center from an AbstarctDataCenterInfo plus
 * an untyped object array of extra arguments, returning the resulting data center info inside a
 * ResultInfo.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Rpc;
using System.ServiceModel;
namespace Kingdee.BOS.Contracts.ManagementCenter
{

	[RpcServiceError, ServiceContract]
	public interface IDataCenterBuildService
	{
		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<AbstarctDataCenterInfo> CreateDataCenter(AbstarctDataCenterInfo dataCenterInfo, object[] args);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo<AbstarctDataCenterInfo> UpdateDataCenter(AbstarctDataCenterInfo dataCenterInfo, object[] args);
	}
}
