using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm;
using System.Linq;
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// 计划订单服务类
	/// </summary>
	public interface IPlanOrderService
	{
		/// <summary>
		/// 计划订单取数
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planOrders"></param>
		/// <returns></returns>
		List<DynamicObject> SetPlanOrder(Context ctx, List<DynamicObject> planOrders);

		/// <summary>
		/// 计划订单取数 v2.0
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planOrders"></param>
		/// <param name="isDeleteSkip"></param>
		/// <returns></returns>
		List<DynamicObject> SetPlanOrder(Context ctx, List<DynamicObject> planOrders, bool isDeleteSkip);

		/// <summary>
		/// 计划订单获取物料：aps服务类
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="destOrgId"></param>
		/// <param name="srcMtrlId"></param>
		/// <returns></returns>
		long GetMtrl(Context ctx, long destOrgId, long srcMtrlId);

		/// <summary>
		/// 根据计划订单取计划时间
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="planOrderItem"></param>
		/// <returns></returns>
		Dictionary<long, DateTime?> GetDemandData(Context ctx, DynamicObject planOrderItem);

		/// <summary>
		/// 获取前一工作日日期
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="orgId"></param>
		/// <param name="firmStartDate"></param>
		/// <returns></returns>
		DateTime GetPreWorkDate(Context ctx, long orgId, DateTime firmStartDate);

		/// <summary>
		/// 根据物料id获取其 使用组织_v3.0
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="mtrlId"></param>
		/// <returns></returns>
		long[] GetOrgIdByMtrlId(Context ctx, long mtrlId);

		/// <summary>
		/// 根据物料id 判断是否存在未审核的计划订单：aps服务类v4.0
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="mtrlIds"></param>
		/// <returns></returns>
		List<long> GetUnAuditedMtrls(Context ctx, List<long> mtrlIds);

		/// <summary>
		/// 清理需求订单下推修正的相关记录
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="roPkIds"></param>
		void ClearRoWriteDownRecorders(Context ctx, IEnumerable<long> roPkIds, bool isDelete = true);

		/// <summary>
		/// 物流分配单获取客户的默认单据类型
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="billFormId">发料通知单/产品入库单 = PRD_LogisticsAssign/PRD_DeliveryNotice</param>
		/// <returns></returns>
		string GetDefaultReleaseBillType(Context ctx, string billFormId);

		// Called by 057 (its service helpers in 119); signatures as the callers use them.
		DynamicObject BuildDataModel(Context ctx, DynamicObject planOrder);
	}
}
