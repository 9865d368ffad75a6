using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.ParamOption;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// PLNCommonService 合同接口
	/// </summary>
	public interface IPLNCommonService
	{
		/// <summary>
		/// 是否可用预留
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		bool IsReserveEnabled(Context ctx);

		/// <summary>
		/// 获取源组织有运算关系的组织
		/// 主要用于计划订单和需求订单的创建
		/// </summary>
		/// <param name="ctx">BOS上下文</param>
		/// <param name="srcOrgId">需求组织ID</param>
		/// <param name="position">是否向供应关系查询</param>
		/// <returns>供应可用组织ID</returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		List<long> GetOrgByPlanRelation(Context ctx, long srcOrgId, bool position = true);

		/// <summary>
		/// 获取组织维护的功能
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="orgId"></param>
		/// <returns>FunctionType</returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		string GetOrgFunctions(Context ctx, long orgId);

		/// <summary>
		/// 根据业务关系的编码获取有运算关系的组织
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="srcOrgId"></param>
		/// <param name="bizRelation"></param>
		/// <param name="position">是否向供应关系查询，true供应组织查需求组织，false是需求组织查供应组织</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		List<long> GetOrgByBizRelation(Context ctx, long srcOrgId, List<string> bizRelation, bool position = true);

		/// <summary>
		/// 完工日期计算
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DateTime GetFinishDate(Context ctx, ComputeFinishDateArgs args);

		/// <summary>
		/// 获取源组织有运算关系的组织
		/// </summary>
		/// <param name="ctx">BOS上下文</param>
		/// <param name="srcOrgId">需求组织ID</param>
		/// <param name="brTypeMeta">业务关系表单元数据</param>
		/// <param name="orgRelShip">组织间运算关系</param>
		/// <returns>供应可用组织ID，默认为0</returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		long GetOrgByBizRelation(Context ctx, long srcOrgId, Kingdee.BOS.Core.Metadata.FormMetadata brTypeMeta, string orgRelShip);

		/// <summary>
		/// 判定指定日期是否可用生产或库存日历
		/// </summary>
		/// <param name="ctx">BOS上下文</param>
		/// <param name="dateTime">指定日期</param>
		/// <param name="judgeDptId">判定部门ID</param>
		/// <param name="calendarType">生产或库存日历</param>
		/// <param name="mainOrgId">业务组织ID</param>
		/// <returns>判断结果</returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		bool JudgeDateCalender(Context ctx, DateTime dateTime, long judgeDptId, IxbeNo.Core.MFG.EnumConst.Enums.Enu_CalendarOwnerLayerType calendarType, long mainOrgId);

		/// <summary>
		/// 正式环境更新需求预留升级动作
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="isEnableReserve"></param>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void UpdateMetadataByReserveParam(Context ctx, bool isEnableReserve);

		/// <summary>
		/// 物流预分配单获取客户的默认单据类型
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="billFormId">发料通知单/产品入库单/采购订单/销售订单 = PRD_LogisticsAssign/PRD_DeliveryNotice/PUR_PurchaseOrder/SAL_SaleOrder</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		string GetDefaultBillTypeID(Context ctx, string billFormId);

		/// <summary>
		/// 校验当前是否在运行运算
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns>true/false</returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		bool IsMrpRunning(Context ctx);

		/// <summary>
		/// 根据运算ID删除运算日志
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="lstComputeId"></param>
		/// <remarks>正式环境更新自动清理日志动作使用</remarks>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void DeleteMrpLogByComputeId(Context ctx, List<string> lstComputeId);
	}
}
