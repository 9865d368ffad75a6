using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG.PRD.ParamOption;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	///作业计划单列表增加升级动作
	/// </summary>
	public interface IPlnBillListQueryService
	{
		/// <summary>
		/// 获取物料清单列表关联作业计划单数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="bomIds"></param>
		/// <param name="userOrgIds"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IOperationResult GetPlnBillListData(Context ctx, List<long> bomIds, List<long> userOrgIds);

		/// <summary>
		/// 同步修改物料清单
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="updatePPBomOption">同步物料清单工艺参数</param>
		/// <param name="result">同步结果</param>
		/// <remarks>作业计划单</remarks>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void SynsUpDatePLBom(Context ctx, SynsUpdatePPBomOption updatePPBomOption, IOperationResult result);

		/// <summary>
		/// 同步修改物料清单后台任务
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="updatePPBomOption">同步物料清单工艺参数</param>
		/// <param name="result">结果</param>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void BgSynsUpDatePLBom(Context ctx, SynsUpdatePPBomOption updatePPBomOption, IOperationResult result);
	}
}
