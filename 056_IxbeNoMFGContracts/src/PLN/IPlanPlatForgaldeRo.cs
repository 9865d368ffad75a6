using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// layUmi获取运算数据的合同服务
	/// </summary>
	public interface IPlanPlatForgaldeRo
	{
		/// <summary>
		/// 获取根据条件获取交付类物料的库存信息，用于交付类的物料展示即自制件/委外类。
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="queryExecStates">查询类型</param>
		/// <param name="daysToDelay">推迟/延期多少天</param>
		/// <param name="isKeyItem">是否关键物料</param>
		/// <param name="planner">计划员编号</param>
		/// <param name="customerIds">客户</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DynamicObjectCollection GetDeliveryDelayInfo(Context ctx, List<long> queryExecStates, int daysToDelay, string isKeyItem, string planner, List<long> customerIds);

		/// <summary>
		/// 某个物料的延后信息
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="queryExecStates"></param>
		/// <param name="daysToDelay"></param>
		/// <param name="workshopIds"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DynamicObjectCollection GetProduceDelayInfo(Context ctx, List<long> queryExecStates, int daysToDelay, string isKeyItem, string planner, List<long> workshopIds);

		/// <summary>
		/// 延期供应 最迟开工日期
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="queryExecStates"></param>
		/// <param name="supplierIds"></param>
		/// <param name="daysToDelay"></param>
		/// <param name="isKeyItem"></param>
		/// <param name="planner"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DynamicObjectCollection GetPurchaseDelayInfo(Context ctx, List<long> queryExecStates, int daysToDelay, string isKeyItem, string planner, List<long> supplierIds);

		/// <summary>
		/// 判断运算排程
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		bool IsSchedule(Context ctx);

		/// <summary>
		/// 获取异常排程的数量
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		string GetAbnorScheduleCount(Context ctx);

		/// <summary>
		/// 从MRP计算结果表_b中统计出最近的,未排程的计算记录
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		string GetNotScheduleDays(Context ctx);

		/// <summary>
		/// This member carries no OperationContract attribute, so WCF does not publish it as a
		/// service operation. Unlike its neighbours, it can be reached only by code that holds the
		/// implementing object in the same process, not through a service channel. Adding the
		/// OperationContract and FaultContract attributes that the other members use would put it
		/// on the wire, and clients built against this interface would then see it as a new
		/// operation. It takes only the caller's session context and returns a flag. It sits next
		/// to GetAbnorReserveChkCount, which reports a count for the dashboard as a string.
		/// </summary>
		bool isReserveChk(Context ctx);

		/// <summary>
		/// 获取异常 预留 的数量
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		string GetAbnorReserveChkCount(Context ctx);

		/// <summary>
		/// 从MRP计算结果表_b中统计出最近的,未关闭的全局计算记录
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		string GetNotGlobalPLNCal(Context ctx);

		/// <summary>
		/// 从MRP计算结果表_b中统计出最近的,未排程的计算记录
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		string GetNotClearLogDays(Context ctx);

		/// <summary>
		/// 预留是否有数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		int GetReserveExceptData(Context ctx);

		/// <summary>
		/// 当天获取销售订单数量
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		int GetSaleOrderCountToday(Context ctx);

		/// <summary>
		/// 当天运算执行次数
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		int GetPlanRunTimesToday(Context ctx);

		/// <summary>
		/// 当天预测订单数量
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		int GetForeCastOrderCountToday(Context ctx);

		/// <summary>
		/// 获取当前到7天的运算情况
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DynamicObjectCollection MRPRunningDatas(Context ctx);

		/// <summary>
		/// 获取当前运算方案最近的运算方案 count条
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="schemeNumbers"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DynamicObjectCollection MRPLastlySchemeRunCost(Context ctx, List<string> schemeNumbers, int count);

		/// <summary>
		/// 获取有调整的数据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="billNo"></param>
		/// <param name="computeId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DynamicObjectCollection GetExpMsgAdjustDatas(Context ctx, string billNo, string computeId);

		/// <summary>
		/// 获取有调整的数据 补全消息
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="billNo"></param>
		/// <param name="computeId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		List<DynamicObject> GetExpMsgAdjustDatasFillMsg(Context ctx, string billNo, string computeId);

		/// <summary>
		/// 获取上一天/下一天的编号
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dt">代表当前的时间跨度</param>
		/// <param name="billNo">代表当前页面 的第一个时间对象</param>
		/// <param name="directionType">向上 向下 左 右</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		JSONObject GetBillNo(Context ctx, DateTime dt, string billNo, int directionType);

		/// <summary>
		/// 获取上昨天/明天
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="billNo">代表当前页面 的第一个时间对象</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		JSONObject GetBillNo(Context ctx, string billNo);
	}
}
