using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG.PLN.Priority;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// 优先级计算服务
	/// </summary>
	public interface IPriorityCalcService
	{
		/// <summary>
		/// 重算优先级
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="dc">单据集合</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IOperationResult CalcPriority(Context ctx, List<OriBillInfo> dc);

		/// <summary>
		/// 重计算优先级
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IOperationResult CalcPriority(Context ctx);

		/// <summary>
		/// 跟新优先级字段（当前单据层级）
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="billInfos">单据集合</param>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void FlushPriorityField(Context ctx, List<BillInfoWithPrioriyt> billInfos);

		/// <summary>
		/// 级联更新优先级（当前单据层级）
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="billInfos">单据集合</param>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void FlushPrioriytCascade(Context ctx, List<BillInfoWithPrioriyt> billInfos);
	}
}
