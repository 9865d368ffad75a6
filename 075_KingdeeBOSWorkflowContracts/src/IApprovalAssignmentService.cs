using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Objects.Workflow;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Workflow.Models.ApprovalAssignment;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// 审批办理服务
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IApprovalAssignmentService
    {
        /// <summary>
        /// 提交审批办理项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignContext">审批办理上下文</param>
        /// <returns>操作结果</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult SubmitApprovalItem(Context ctx, //上下文
            ApprovalAssignmentContext assignContext //审批办理上下文
            );

        /// <summary>
        /// 批量提交审批办理项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignContext">审批办理上下文</param>
        /// <returns>操作结果</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        List<IOperationResult> SubmitApprovalItems(Context ctx, //上下文
            ApprovalAssignmentContext assignContext //审批办理上下文
            );

        /// <summary>
        /// 撤办
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="assignContext">审批办理上下文</param>
        /// <returns>撤办结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        IOperationResult CancelAssign(Context ctx, //上下文
            ApprovalAssignmentContext assignContext //审批办理上下文
            );

        /// <summary>
        /// 撤办
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info">撤办信息</param>
        /// <param name="option">操作选项</param>
        /// <returns>撤办结果</returns>
        [FaultContract(typeof(ServiceFault))]
        [OperationContract]
        IOperationResult CancelAssign(Context ctx, //上下文
            WfCancelAssignInfo[] info, //撤办信息
            OperateOption option //操作选项
            );
    }
}
