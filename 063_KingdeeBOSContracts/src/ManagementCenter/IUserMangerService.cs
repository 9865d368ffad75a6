/*
 * Declares queries for users currently logged on, by context, by one user id, or by a list of ids
 * whose results come back grouped in a map keyed by long.
 */
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.BusinessEntity;
namespace Kingdee.BOS.Contracts.ManagementCenter
{
	/// <summary>
	/// This interface has no ServiceContract or RpcServiceError attribute, unlike the
	/// ManagementCenter contracts beside it.
	/// </summary>
	public interface IUserMangerService
	{
		[OperationContract, FaultContract(typeof(ServiceFault))]
		List<LoggedOnUserInfo> GetOnlineUsers(Context ctx, string treaneId = null);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		List<LoggedOnUserInfo> GetAllOnlineUsers(Context mgtCtx);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		List<LoggedOnUserInfo> GetOnlineUsersById(Context ctx, long userId);

		[OperationContract, FaultContract(typeof(ServiceFault))]
		Dictionary<long, List<LoggedOnUserInfo>> GetOnlineUsersByIds(Context ctx, List<long> userIds);
	}
}
