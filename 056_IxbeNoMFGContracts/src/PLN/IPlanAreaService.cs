using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using System.Linq;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.ParamOption;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// 计划范围服务接口
	/// </summary>
	public interface IPlanAreaService
	{
		/// <summary>
		///  更新当前计划范围的所有下级计划范围均为锁定状态
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planAreaIds"></param>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void UpdateAllLowerPlanAreaToLockStatus(Context ctx, List<long> planAreaIds);

		/// <summary>
		/// 获取所有下级计划范围ID集合
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planAreaIds"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		List<long> GetLowerPlanAreas(Context ctx, List<long> planAreaIds);

		/// <summary>
		///     加载销售计划范围数据
		/// </summary>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DynamicObject LoadSalePlanArea(Context ctx);

		/// <summary>
		///     规划范围车间节点嵌套校验
		///     供网关调用
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		/// <remarks>
		///     已经按组织隔离
		/// </remarks>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IOperationResult PlanWorkshopNestingCheck(Context ctx);

		/// <summary>
		/// 获取计划范围内的车间信息
		/// 物料记录的计划范围获取
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="option"></param>
		/// <returns></returns>
		/// <remarks>已经权限过滤</remarks>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IOperationResult GetPlanWorkshopList(Context ctx, ShowPlanAreaGraphOption option, BOSEnums.Enu_BillStatus billStatus = BOSEnums.Enu_BillStatus.KdApproved, BOSEnums.Enu_ForbidStatus forbidStatus = BOSEnums.Enu_ForbidStatus.KdNormal);

		/// <summary>
		/// 获取生产计划工作台拓扑图
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="height">画布高度</param>
		/// <param name="width">画布宽度</param>
		/// <param name="option">查询选项</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IOperationResult GetPWSTopoGraphXml(Context ctx, int height, int width, ShowPlanAreaGraphOption option);

		/// <summary>
		///刷新物料宽表对应的计划范围
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="workshopIds"></param>
		/// <param name="planAreaId"></param>
		/// <param name="planAreaType"></param>
		/// <param name="useOrgid"></param>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IOperationResult RefreshMaterialPlanArea(Context ctx, List<long> workshopIds, long planAreaId, int planAreaType, long useOrgid);

		/// <summary>
		/// 计划范围批量解锁接口
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planAreaIds"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IOperationResult UnLockPlanArea(Context ctx, List<long> planAreaIds);

		// Called by 057 (its service helpers in 119); signatures as the callers use them.
		bool IsPAConstainsSelectIds(Context ctx, BusinessInfo businessInfo, DynamicObject dataObject, List<long> selectIds);
	}
}
