/*
 * Declares entry points for processing the SFS message queue; none of them takes messages as
 * input, so the implementation locates the queued work itself.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.ServiceModel;
using Kingdee.BOS;
using IxbeNo.Core.MFG.SFS;
using Kingdee.BOS.Rpc;

namespace IxbeNo.MFG.Contracts.SFC
{
    /// <summary>
    /// 汇报消息处理接口
    /// </summary>
    public interface ISFSMsgHandleService
    {
        /// <summary>
        /// The flag is the only input besides the context, and nothing is returned, so callers see
        /// problems only through a ServiceFault.
        /// </summary>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void HandleSfsMessageQueue(Context ctx, Boolean isHandleFailMessage);

        /// <summary>
        /// 更新汇报消息队列业务数据（入口方法）
        /// </summary>
        /// <param name="ctx">上下文上下文</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void RunService(Context ctx);

        /// <summary>
        /// 【定时事务】处理SFS消息队列中的工单审核与反审核消息处理
        /// </summary>
        /// <param name="ctx">上下文上下文</param>
        [OperationContract, FaultContract(typeof(ServiceFault))]
        void HandleSfsMessageQueueOptAuditAsynHandleBatch(Context ctx);
    }
}
