/*
 * Checks the current user's permissions for workflow submission and finds process templates for
 * business bills. Each method gets the workflow submit service from ServiceFactory, forwards its
 * arguments in one call and closes the service in finally, so nothing is held between calls. The
 * overloads differ only by parameter types, and those types decide which service call a caller
 * reaches.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models.Template;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    /// 工作流服务帮助类
    /// </summary>
    public static class WorkflowSubmitServiceHelper
    {
        /// <summary>
        /// 验证当前用户针对指定模板（流程）的权限
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="templateId">模板Id</param>
        /// <param name="permissionItemId">权限项Id</param>
        /// <returns></returns>
        public static PermissionResult ValidatePermission(Context ctx, string templateId, string permissionItemId)
        {
            var svc = ServiceFactory.GetWorkflowSubmitService(ctx);
            try
            {
                // This two-string form takes a template id and a permission item id and returns a
                // single PermissionResult.
                return svc.ValidatePermission(ctx, templateId, permissionItemId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 验证当前用户针对指定单据的权限
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="formId">业务单据Id</param>
        /// <param name="orgId">组织Id</param>
        /// <param name="permissionItemId">权限项Id</param>
        /// <returns></returns>
        public static PermissionResult ValidatePermission(Context ctx, string formId, long orgId, string permissionItemId)
        {
            var svc = ServiceFactory.GetWorkflowSubmitService(ctx);
            try
            {
                // Chosen when the second argument is a form id and the third a number. An int
                // orgId such as 100 converts to long and lands here, not on the array overload.
                return svc.ValidatePermission(ctx, formId, orgId, permissionItemId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 验证当前用户针对指定单据列表的权限
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="formId">业务单据Id</param>
        /// <param name="ids">业务单据数据Id列表</param>
        /// <param name="permissionItemId">权限项Id</param>
        /// <returns></returns>
        public static PermissionResult[] ValidatePermission(Context ctx, string formId, object[] ids, string permissionItemId)
        {
            var svc = ServiceFactory.GetWorkflowSubmitService(ctx);
            try
            {
                // The array form returns a PermissionResult array rather than a single result.
                // Passing null for ids binds here, since null cannot convert to long, as in
                // ValidatePermission(ctx, "f", null, "p").
                return svc.ValidatePermission(ctx, formId, ids, permissionItemId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 从指定的模板查询参数及业务单据数据中获取流程模板
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="param">模板查询参数</param>
        /// <param name="dataObject">业务单据数据</param>
        /// <returns></returns>
        public static FindPrcResult GetTemplateProcessList(Context ctx, TemplateParameter param, DynamicObject dataObject)
        {
            IWorkflowSubmitService svc = ServiceFactory.GetWorkflowSubmitService(ctx);
            try
            {
                // The single-bill form takes the bill data itself as a DynamicObject and returns
                // one FindPrcResult.
                return svc.GetTemplateProcessList(ctx, param, dataObject);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 从指定的模板查询参数及业务单据数据中获取流程模板
        /// </summary>
        /// <param name="ctx">当前上下文</param>
        /// <param name="param">模板查询参数</param>
        /// <param name="ids">业务单据数据，是@FID的</param>
        /// <returns></returns>
        public static List<FindPrcResult> GetTemplateProcessList(Context ctx, TemplateParameter param, object[] ids)
        {
            IWorkflowSubmitService svc = ServiceFactory.GetWorkflowSubmitService(ctx);
            try
            {
                // The multi-bill form takes ids instead of bill data and returns a list of
                // FindPrcResult from one service call.
                return svc.GetTemplateProcessList(ctx, param, ids);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
    }
}
