using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.Reserved;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// 预留单业务类
	/// </summary>
	public interface IReserveBillService
	{
		/// <summary>
		/// 保存预留关系，一对多
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="ids">留单内码集合</param>
		/// <param name="option">操作选项</param>
		/// <returns>操作结果</returns>
		/// <remarks>预留单发起</remarks>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IOperationResult ReleaseReserveLinkForReserveBill(Context ctx, List<long> ids, OperateOption option, bool isEntryId = true);

		/// <summary>
		/// 分析可用存量/采购/在制
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="reserveBillSelRows"></param>
		/// <param name="option"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IOperationResult AnalysisSupplyInfoForReserveBill(Context ctx, List<ReserveBillSelRow> reserveBillSelRows, OperateOption option);
	}
}
