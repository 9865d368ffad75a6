using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.ParamOption;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// 预留数据分析合同服务
	/// </summary>
	public interface IReserveDataAnalysisService
	{
		/// <summary>
		/// 获取运算方案预览下的预留信息
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="rdaOption"></param>
		/// <param name="option"></param>
		/// <remarks>
		/// 1.预留修改过程中新增、删除、变更的数据处理
		/// 2.预留修改过程中变更导致的数据异常处理
		/// 3.供需较少或者供需关系变更导致预留修改方案变更同时导致预留失败的处理
		/// 4.有来源预留数据是否跨供需计划范围分析
		/// 5.是否存在供需时间冲突的数据分析处理
		/// 
		/// 诊断计算结果中预留数据与需修改数据的差异
		/// </remarks>
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		[OperationContract]
		IOperationResult GetReserveExceptData(Context ctx, ReserveDataAnalysisOption rdaOption, OperateOption option);

		/// <summary>
		/// 清理预留异常数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="option"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IOperationResult ClearReserveExceptData(Context ctx, OperateOption option);

		/// <summary>
		/// 清理预留无效数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="option"></param>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void ClearReserveInvalidData(Context ctx, OperateOption option);

		/// <summary>
		/// 修复预留异常数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="option"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IOperationResult RepairReserveExceptData(Context ctx, OperateOption option);
	}
}
