/*
 * Declares the WCF service contract for business-flow runtime data: building tracker temp tables,
 * reading and re-versioning flow instances, pushing a flow to its next step, checking which bills
 * were pushed, tracing source and target entities, comparing archived snapshots, and repairing or
 * moving instance data. Every method takes the caller's Context as its first argument. Most
 * members carry a ServiceFault fault contract, so a server-side failure reaches a remote caller as
 * a typed fault. GetTrackNodes and BackUpInstance have no OperationContract, so they are not
 * operations of the WCF service.
 */
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Contracts
{
    /// <summary>
    /// WCF exposes only the members of this interface that are marked OperationContract, so
    /// removing that attribute from a method removes it from the remote service.
    /// </summary>
    [ServiceContract]
    public interface IBusinessFlowDataService
    {
        /// <summary>
        /// 加载业务流程追踪表数据-流程线参数
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        BuildBFTrackerTempTableResult BuildBFTrackerTempTable(Context ctx, BuildBFTrackerTempTableArgs args);

        /// <summary>
        /// 读取实例数据（含历史）
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ReadInstDatasWithHisResult LoadInstDatasWithHis(Context ctx, ReadInstDatasWithHisArgs args);

        /// <summary>
        /// 更新实例数据版本
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ChangeInstancesVersionResult ChangeInstancesVersion(Context ctx, ChangeInstancesVersionArgs args);

        /// <summary>
        /// 获取实例数据-含版本数据
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        BusinessFlowInstanceCollection LoadInstancesByEntityId(Context ctx, LoadInstancesByEntityIdArgs args);

        /// <summary>
        /// Unlike the args-object calls above, this takes the flow version id and the source id as
        /// plain strings. It returns the same collection type as LoadInstancesByEntityId.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        BusinessFlowInstanceCollection LoadSubFlowInstance(Context ctx, string flowVersionId, string fSourceId);

        /// <summary>
        /// 触发做流程下一环节
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult PushBusinessFlow(Context ctx, PushBusinessFlowArgs args);

        /// <summary>
        /// Gives a single bool for the whole IsPushArgs request, whereas BillIsPush below returns a
        /// list of ids.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        bool IsPush(Context ctx, IsPushArgs args);

        /// <summary>
        /// Has neither OperationContract nor FaultContract, so it is not an operation of the WCF
        /// contract. It takes nothing but the context.
        /// </summary>
        void BackUpInstance(Context ctx);

        /// <summary>
        /// billIdEntryIds maps each bill id to its list of entry ids, and the result is a flat List
        /// of long. exceptTargetTbNames is optional and defaults to null when a C# caller leaves it
        /// out.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<long> BillIsPush(Context ctx, string formId, string refParentEnityKey, Dictionary<long, List<long>> billIdEntryIds, Dictionary<string, int> exceptTargetTbNames = null);

        /// <summary>
        ///  向上或向下追踪来源
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dicTableDefineIds"></param>
        /// <param name="isTrackDown"></param>
        /// <returns></returns>
        Dictionary<string, List<long>> GetTrackNodes(Context ctx, Dictionary<TableDefine, List<long>> dicTableDefineIds, bool isTrackDown);

        /// <summary>
        /// The TableDefine returned here is the same key type that GetTrackNodes takes in its
        /// dictionary, where each definition maps to a list of entity ids.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        TableDefine GetExistTableDefinition(Context ctx, string formId, string entityKey);

        /// <summary>
        /// 快照版本比对
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fileId1"></param>
        /// <param name="fileId2"></param>
        /// <returns>返回比对文件的fileId</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string ComparerArchiveFile(Context ctx, long fileId1, long fileId2);
        /// <summary>
        /// 查看归档文档
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fileId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        string GetArchiveFile(Context ctx, long fileId);

        /// <summary>
        /// 获取流程追踪表实例数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<string> GetInstanceIds(Context ctx, string formId, long[] ids);

        /// <summary>
        /// 获取流程追踪表实例数据，用于查询关联流程
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<BusinessFlowTracker> GetInstanceEntry(Context ctx, string formId, long[] ids);
        /// <summary>
        /// 获取流程追踪节点数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="instanceIds"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<BusinessFlowTracker> GetBusinessFlowTracker(Context ctx, string[] instanceIds);

        /// <summary>
        /// 取目标单据信息
        /// </summary>
        /// <param name="formId">来源单formid</param>
        /// <param name="ids">来源单单据id</param>
        /// <param name="targetFormId">目标单formid</param>
        /// <returns>目标单信息</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<TargetEntityInfo> GetTargetEntityInfo(Context ctx, string formId, string entityKey, long[] ids, string targetFormId);

        /// <summary>
        /// 修复业务流的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="masterId"></param>
        /// <returns></returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        JSONObject RepairBusinessFlowData(Context ctx, string masterId);

        /// <summary>
        /// 目标实体数据迁移方法
        /// 将实体数据从其他实体（历史表）迁移到当前表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tableNumber">数据库表名</param>
        /// <param name="entityIds">目标实体列表</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void MoveInstToCurrTable(Context ctx, string tableNumber, IEnumerable<long> entityIds);

    }
}
