using System;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.ParamOption;

namespace IxbeNo.MFG.Contracts.PLN
{
	/// <summary>
	/// 计划方案服务类：aps服务合同
	/// !!!! 尽量给这个类中添加接口,免得把apsservice搞得很臃肿
	/// </summary>
	public interface IPlanSchemaService
	{
		/// <summary>
		/// 取得可用的需求来源单据类型
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns>可用来源单据集合</returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IEnumerable<DynamicObject> GetDSSourceBillTypeInfo(Context ctx);

		/// <summary>
		/// 取得需求来源单据类型
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns>可用来源单据集合</returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IEnumerable<DynamicObject> GetDemandSourceBillTypeInfo(Context ctx);

		/// <summary>
		/// 取得供应来源类型
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns>可用供应来源单据集合</returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IEnumerable<DynamicObject> GetSupplySourceBillTypeInfo(Context ctx);

		/// <summary>
		/// 取得运算方案中 需要运算的库存信息
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="orgIds"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		IEnumerable<DynamicObject> GetMrpStockInfo(Context ctx, List<long> orgIds);

		/// <summary>
		/// 根据PKID获取运算方案数据
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="lPkId">方案内码</param>
		/// <returns>运算方案动态实体</returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DynamicObject LoadSchemaData(Context ctx, long lPkId);

		/// <summary>
		/// 读取默认的运算方案
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="lstDSOrgItems"></param>
		/// <param name="IsForPlanWorkBench">是否是生产计划工作台调用</param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DynamicObject LoadDefaultSchemaData(Context ctx, IEnumerable<DynamicObject> lstDSOrgItems, bool IsForPlanWorkBench = true);

		/// <summary>
		/// 插入MRP运算方案业务场景对应ID
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="key"> 默认MRP运算，key = MRP </param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		long GetMrpDefaultSchemeIdByScene(Context ctx, string key = "MRP");

		/// <summary>
		/// 生产计划工作台运算方案
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="key"> 默认MRP运算，key = MRP </param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		DynamicObjectCollection GetMrpDefaultSchemeId4Batch(Context ctx, string key = "BatchMRP");

		/// <summary>
		/// 插入MRP运算方案业务场景对应ID
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="schemaId"></param>
		/// <param name="key">单据类型</param>
		/// <remarks>MRP运算默认保存：MRP_Default/BatchMRP</remarks>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void SaveMrpDefaultSchemeIdByScene(Context ctx, long schemaId, string key = "MRP");

		/// <summary>
		/// 插入MRP运算方案业务场景对应ID
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="schemeTupleLst">int 1 为独立运算 2 为连续运算</param>
		/// <param name="key">单据类型</param>
		/// <remarks>MRP运算默认保存：MRP_Default/BatchMRP</remarks>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void SaveMrpDefaultSchemeId4Batch(Context ctx, List<Tuple<int, long, string, string, string>> schemeTupleLst, string key = "BatchMRP");

		/// <summary>
		/// 根据需求来源得到运算方案的内码
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="types"></param>
		/// <returns></returns>
		/// <remarks>APS2.1.9.0  方案管理 解决运算管理 运算范围加载数据问题</remarks>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		List<long> GetSchemaIdsInScope(Context ctx, List<IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_DirectDemandSourceType> types);

		/// <summary>
		/// 获取各个单据类型对应的默认单据类型
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		Dictionary<string, DynamicObject> GetDefaultBillTypeIds(Context ctx);

		/// <summary>
		/// 根据用户权限获取权限方案数
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		long GetRightSchemeCount(Context ctx);

		/// <summary>
		/// 根据运行方案是否启用计算获取运算方案总数
		/// </summary>
		/// <param name="ctx"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		long GetStdRightSchemeCount(Context ctx);

		/// <summary>
		/// 预留选项变更后处理事务
		/// </summary>
		/// <param name="ctx"></param>
		[OperationContract]
		[FaultContract(typeof(Kingdee.BOS.Rpc.ServiceFault))]
		void PLNSysParamEnableReserve(Context ctx);
	}
}
