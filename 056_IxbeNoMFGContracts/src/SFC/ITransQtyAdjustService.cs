/*
 * Declares a WCF service contract whose single operation, Adjust, applies an adjustment described
 * by one DynamicObject.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.ServiceModel;

namespace IxbeNo.MFG.Contracts.SFC
{
	/// <summary>
	/// Adjust reports its outcome through the returned IOperationResult, and failures reach remote
	/// callers as ServiceFault faults.
	/// </summary>
	public interface ITransQtyAdjustService
	{
		/// <summary>
		/// 执行调整
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="adjustData"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		IOperationResult Adjust(Context ctx, DynamicObject adjustData);
	}
}
