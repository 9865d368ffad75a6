using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// 生产计划工作台合同服务类
	/// </summary>
	public interface IPlanWorkBenchService
	{
		/// <summary>
		/// 根据过滤条件取满足条件的物料，这里是一次从DB取出满足条件的物料
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="filterParameter"></param>
		/// <param name="materialLst"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		List<object> GetMaterialByFilter(Context ctx, FilterParameter filterParameter, List<object> materialLst = null);

		/// <summary>
		/// 生产计划工作台根据需求BOM查询出供应组织能用的BOM
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="materialId"></param>
		/// <param name="supplyOrgId"></param>
		/// <param name="demandBomId"></param>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IEnumerable<DynamicObject> GetSupplyOrgBomId(Context ctx, long materialId, long supplyOrgId, long demandBomId = 0L);

		/// <summary>
		/// 根据BOM使用优先级属性取得可用BOM类型及顺序列表
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <param name="entryId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IEnumerable<DynamicObject> GetSupplyOrgBomIdByPriority(Context ctx, string formId, long entryId);

		/// <summary>
		/// 根据物料标识建生产计划工作台数据的对象结构
		/// 为提升查询性能，先不关联表查询（方法体里面进行关联查询）一次性查出
		/// 再对查询结果进行处理：1.没有使用组织的需要补充。2.特征字段在结果集合里面有条数据为空，这些条件抛弃3.计划员没有权限不显示物料。
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="materialIds"></param>
		/// <param name="filterParam">保存基础过滤条件，之后在接口实现类处理具体过滤条件值</param>
		/// <param name="strComputeId"></param>
		/// <returns></returns>
		/// <remarks>APS2.1.9.0 生产计划工作台开优化版 接入MRP框架</remarks>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IEnumerable<DynamicObject> BuildPlanWorkBenchItems(Context ctx, IEnumerable<long> materialIds, FilterParameter filterParam, string strComputeId);
	}
}
