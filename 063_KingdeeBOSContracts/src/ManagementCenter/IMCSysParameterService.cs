/*
 * Declares WCF operations that read and write named system parameters, optionally within a region.
 * It also reads a parameter object for an organisation and account book.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.ServiceModel;
namespace Kingdee.BOS.Contracts.ManagementCenter
{
	[RpcServiceError, ServiceContract]
	public interface IMCSysParameterService
	{
		/// <summary>
		/// isRefresh has no default, so this overload is chosen only when the caller passes that
		/// flag; the shorter overload below omits it.
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		string GetParamter(string parameterName, bool isRefresh, string parameterRegion);

		/// <summary>
		/// 获取系统级参数
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		string GetParamter(string parameterName, string parameterRegion = "");

		[OperationContract, FaultContract(typeof(ServiceFault))]
		DynamicObject GetSysParamter(long orgId, long acctBookId, string parameterObjId);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo SetParamter(string parameterName, string valueText, string parameterRegion = "");
	}
}
