using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// 需求订单服务类
	/// </summary>
	public interface IRequirementOrderService
	{
		/// <summary>
		/// 根据 过滤条件获取需求订单信息
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="filterParam"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IEnumerable<DynamicObject> GetRoByFilter(Context ctx, FilterParameter filterParam);

		/// <summary>
		/// 排序
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="strSort"></param>
		/// <param name="roOrderPkId"></param>
		/// <returns></returns>
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		[OperationContract]
		IEnumerable<DynamicObject> SortRoOrder(Context ctx, string strSort, List<object> roOrderPkId);

		/// <summary>
		/// 根据需求订单取是否可以批量执行审核的订单ID集合
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="lstRoId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		List<string> GetApproveRoId(Context ctx, List<long> lstRoId);
	}
}
