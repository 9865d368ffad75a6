using System.ServiceModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// 通用撤销服务
	/// </summary>
	public interface IDisassemblyService : IOperationService
	{
		/// <summary>
        /// 对指定的数据包进行撤销操作
		/// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">业务信息实体</param>
        /// <param name="dataObject">数据包</param>
		[FaultContract(typeof(ServiceFault))]
		[OperationContract]
        IOperationResult Disassembly(Context ctx, BusinessInfo info, DynamicObject dataObject, OperateOption option = null, string operationNumber = "");
	}
}
