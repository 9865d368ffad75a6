/*
 * Declares WCF operations that get, set and clear the cache of a message parameter for one user.
 * It also reads every id and value of a message's parameters as a map.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts.MessageCenter
{
	/// <summary>
	/// Every operation takes the same user id and parameter name pair, and ClearParameterCache
	/// returns void, so it reports no result beyond a ServiceFault.
	/// </summary>
	[RpcServiceError, ServiceContract]
	public interface IMessageParameterService
	{
		/// <summary>
		/// 获取参数值
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		string GetParameter(Context ctx, long userId, string parameterName);

		/// <summary>
		/// 设置参数值
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		ResultInfo SetParameter(Context ctx, long userId, string parameterName, string parameterValue);

		/// <summary>
		/// 清理动态参数的缓存
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		void ClearParameterCache(Context ctx, long userId, string parameterName);

		/// <summary>
		/// 获取一个消息的所有参数值
		/// </summary>
		[OperationContract, FaultContract(typeof(ServiceFault))]
		Dictionary<string, string> GetParameterIdAndValue(Context ctx, long userId, string parameterName);
	}
}
