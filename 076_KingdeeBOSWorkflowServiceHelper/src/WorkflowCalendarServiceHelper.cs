/*
 * Reads workflow calendar data through the workflow calendar service: organization and department
 * objects, and an int looked up from a node id. Each static method gets the service from
 * ServiceFactory, makes one call and closes it in finally. The class has no fields, so instances
 * carry no state.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Workflow.Contracts;
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.ServiceHelper
{
    /// <summary>
    ///     工作流日历服务帮助类
    /// </summary>
    public class WorkflowCalendarServiceHelper
    {
        /// <summary>
        /// Returns the service's organization list as untyped DynamicObject items, with no
        /// filtering here.
        /// </summary>
        public static List<DynamicObject> GetOrganization(Context ctx)
        {
            var service = ServiceFactory.GetWorkflowCalendarService(ctx);
            try
            {
                return service.GetOrganization(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static List<DynamicObject> GetDepartment(Context ctx)
        {
            var service = ServiceFactory.GetWorkflowCalendarService(ctx);
            try
            {
                return service.GetDepartment(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 使用节点Id获取调用流程方案的FlowChat-FId
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public static int GetFId(Context ctx, int nodeId)
        {
            // nodeId and the result are both int. No check is made here for an unknown node, so
            // that case is left to the service.
            var service = ServiceFactory.GetWorkflowCalendarService(ctx);
            try
            {
                return service.GetFId(ctx, nodeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
