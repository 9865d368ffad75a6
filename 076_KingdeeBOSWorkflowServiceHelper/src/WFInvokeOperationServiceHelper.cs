/*
 * Runs one named business operation on the given data entities through a workflow operation
 * service. The service is opened for the call and closed in a finally block, even if the operation
 * throws.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Contracts;
namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    /// 审批流程直接调用操作服务下层帮助类
    /// </summary>
    public static class WFInvokeOperationServiceHelper
    {
        #region 调用发布业务操作
        /// <summary>
        /// 调用操作服务(只执行务操作)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="operationName">操作名</param>
        /// <param name="info">业务实体</param>
        /// <param name="dataEntities">数据包</param>
        public static IOperationResult InvokeService(Context ctx, string operationName, BusinessInfo info, DynamicObject[] dataEntities)
        {
            var service = ServiceFactory.GetWFInvokeOperationService(ctx);
            try
            {
                // The option is fixed to null and the last flag to false, so callers cannot set
                // either through this method.
                return service.InvokeService(ctx, operationName, info, dataEntities, (OperateOption)null, false);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        #endregion
    }
}
