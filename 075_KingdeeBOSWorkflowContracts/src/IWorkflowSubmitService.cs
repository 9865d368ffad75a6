using System.ServiceModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Rpc;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Models.Template;

namespace Kingdee.BOS.Workflow.Contracts
{
    /// <summary>
    /// WCF contract used when a document is submitted into a workflow. ValidatePermission has three
    /// overloads: by template id, by form id plus using org, and by form id plus document ids. The
    /// last returns one PermissionResult per id. GetTemplateProcessList likewise returns one
    /// FindPrcResult for a single data object, or a list when given document ids.
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IWorkflowSubmitService
    {
        /// <summary>
        /// 验证权限
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="templateId">流程模板ID</param>
        /// <param name="permissionItemId">权限Id</param>
        /// <returns>验证结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        PermissionResult ValidatePermission(Context ctx, string templateId, string permissionItemId);

        /// <summary>
        /// 验证权限
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标志</param>
        /// <param name="orgId">使用组织</param>
        /// <param name="permissionItemId">权限Id</param>
        /// <returns>验证结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        PermissionResult ValidatePermission(Context ctx, string formId, long orgId, string permissionItemId);

        /// <summary>
        /// 验证权限
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据标识</param>
        /// <param name="ids">单据内码</param>
        /// <param name="permissionItemId">权限ID</param>
        /// <returns>验证结果</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        PermissionResult[] ValidatePermission(Context ctx, string formId, object[] ids, string permissionItemId);

        /// <summary>
        /// 获取流程取值
        /// </summary>      
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        FindPrcResult GetTemplateProcessList(Context ctx, TemplateParameter param, DynamicObject dataObject);

        /// <summary>
        /// 获取流程取值
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<FindPrcResult> GetTemplateProcessList(Context ctx, TemplateParameter param, object[] ids);

    }
}
