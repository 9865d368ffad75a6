using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// WCF contract that keeps business-flow tracking in step with target bill operations and
	/// manages tracking snapshots.
	/// </summary>
	[ServiceContract]
	public interface IBusinessFlowTrackerService
	{
		#region 目标单据服务

		/// <summary>
		/// 保存目标单据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dataEntities">已经填充流程信息的收数单据实体集合</param>
		/// <param name="info"></param>
		/// <param name="option"></param>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void Save(Context ctx, DynamicObject[] dataEntities, BusinessInfo info, OperateOption option);

		/// <summary>
		/// 删除目标单据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dataEntities"></param>
		/// <param name="info"></param>
		/// <param name="option"></param>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void Delete(Context ctx, DynamicObject[] dataEntities, BusinessInfo info, OperateOption option);

		/// <summary>
		/// 审核目标单据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dataEntities"></param>
		/// <param name="info"></param>
		/// <param name="option"></param>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void Audit(Context ctx, DynamicObject[] dataEntities, BusinessInfo info, OperateOption option);

		/// <summary>
		/// 反审核目标单据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dataEntities"></param>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void UnAudit(Context ctx, DynamicObject[] dataEntities, BusinessInfo info, OperateOption option);

		/// <summary>
		/// 作废
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dataEntities"></param>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void Cancel(Context ctx, DynamicObject[] dataEntities, BusinessInfo info, OperateOption option);

		/// <summary>
		/// 反做废
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="dataEntities"></param>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void UnCancel(Context ctx, DynamicObject[] dataEntities, BusinessInfo info, OperateOption option);

		/// <summary>
		/// 根据档案ID查询相关单据
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		List<string> GetSnapShotFCIDByFormId(Context ctx, string formId);

		/// <summary>
		/// 根据entityId读取快照
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="ids"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Sheets<Id> ReadSnapshot(Context ctx, IEnumerable<string> ids);

		/// <summary>
		/// 保存快照
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="sheets"></param>
		/// <param name="now"></param>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void SaveSnapshot(Context ctx, Sheets<Id> sheets, DateTime now);
		
		#region 快照升级
		/// <summary>
		/// 根据FCID更新关系
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="fcid"></param>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void UpgradeSnapshot(Context ctx, string fcid);

		/// <summary>
		/// 根据表单ID获取记录行数
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="formId"></param>
		/// <returns></returns>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		int GetSnapShotCountByFormId(Context ctx, string formId);

		/// <summary>
		/// 数据库上线升级函数
		/// 加载数据
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		void UpgateSheet(Context ctx, int everyUpgrateCount, int threadCount);

		/// <summary>
		/// 数据库上线升级获取升级总行数
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		int GetUpgrateTotalCount(Context ctx);
		#endregion
		#endregion

		/// <summary>
		/// 全流程跟踪服务: for each form id, the type names of the services registered to track it
		/// </summary>
		[OperationContract]
		[FaultContract(typeof(ServiceFault))]
		Dictionary<string, List<string>> GetTrackAllServices(Context ctx, List<string> formIds);

	}
}
