using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// 批量处理计划订单服务类
	/// </summary>
	public interface IPlanOrderBatchService
	{
		/// <summary>
		/// 根据 过滤条件获取计划订单信息
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="filterParam"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IEnumerable<DynamicObject> GetPoByFilter(Context ctx, FilterParameter filterParam);

		/// <summary>
		/// 排序
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="strSort"></param>
		/// <param name="poOrderPkId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IEnumerable<DynamicObject> SortPoOrder(Context ctx, string strSort, List<object> poOrderPkId);

		/// <summary>
		/// 根据计划订单ID获取是否可批量审核的计划订单ID
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="lstPoId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		List<string> GetApprovePoId(Context ctx, List<long> lstPoId);
	}
}
