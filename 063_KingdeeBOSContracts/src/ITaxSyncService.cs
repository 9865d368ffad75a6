using System.ServiceModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// 税率同步服务契约
	/// </summary>
	[RpcServiceError]
	[ServiceContract]
	public interface ITaxSyncService
	{
		/// <summary>
		/// 手动税率同步
		/// </summary>
		[FaultContract(typeof(ServiceFault))]
		[OperationContract]
		IOperationResult ManualSyncTax(Context ctx, DynamicObject plan);
	}
}
