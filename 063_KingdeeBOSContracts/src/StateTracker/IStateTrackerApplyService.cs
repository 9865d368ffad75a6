using System.ServiceModel;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.StateTracker
{
    /// <summary> 恒久凭证数据修改管理器服务接口 </summary>
    [ServiceContract]
    public interface IStateTrackerApplyService
    {
        /// <summary> 保存状态跟踪申请单 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntities">业务数据</param>
        /// <param name="info">业务对象信息</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void Save(Context ctx, DynamicObject[] dataEntities, BusinessInfo info);

        /// <summary> 保存状态跟踪申请单(包含机制回写) </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntities">数据</param>
        /// <param name="info">业务对象信息</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void SaveWithBatchWriteBack(Context ctx, DynamicObject[] dataEntities, BusinessInfo info);

        /// <summary> 删除状态跟踪申请单 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntities">业务数据</param>
        /// <param name="info">业务对象信息</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void Delete(Context ctx, DynamicObject[] dataEntities, BusinessInfo info);

        /// <summary> 审核 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntities">业务数据</param>
        /// <param name="info">业务对象信息</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void Audit(Context ctx, DynamicObject[] dataEntities, BusinessInfo info);

        /// <summary> 反审核 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntities">业务数据</param>
        /// <param name="info">业务对象信息</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UnAudit(Context ctx, DynamicObject[] dataEntities, BusinessInfo info);

        /// <summary> 禁用 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntities">业务数据</param>
        /// <param name="info">业务对象信息</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void Cancel(Context ctx, DynamicObject[] dataEntities, BusinessInfo info);

        /// <summary> 反禁用 </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataEntities">业务数据</param>
        /// <param name="info">业务对象信息</param>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        void UnCancel(Context ctx, DynamicObject[] dataEntities, BusinessInfo info);
    }
}
