/*
 * Manages consign records through an IConsignService. It revokes consigns by entrust rule, finds
 * the consignor of an assignment for a given consignee, and sets or clears a forbid-consign flag
 * for process templates. Each method gets the service from ServiceFactory with the Context, makes
 * one call with its arguments unchanged, and closes the service in a finally block even when the
 * call throws. The methods share no state and need no particular order.
 */
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Contracts;
namespace Kingdee.BOS.Workflow.ServiceHelper
{
    public static class ConsignServiceHelper
    {
        /// <summary>
        /// 依据委托规则撤消委托
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="entrustRules"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static int RevokeConsignByEntrustRule(Context ctx, List<string> entrustRules, long userId)
        {
            // The int from the service is returned unchanged. An empty entrustRules list is
            // forwarded as is, so its result depends on the service.
            IConsignService service = ServiceFactory.GetConsignService(ctx);
            try
            {
                return service.RevokeConsignByEntrustRule(ctx, entrustRules, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 依据处理记录查询并返还待办转授权者
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="assignId"></param>
        /// <param name="consignee"></param>
        /// <returns></returns>
        public static long GetConsignorByAssign(Context ctx, string assignId, long consignee)
        {
            IConsignService service = ServiceFactory.GetConsignService(ctx);
            try
            {
                // assignId and consignee go to the service together. The long it returns is passed
                // back with no check here for a missing match.
                return service.GetConsignorByAssign(ctx, assignId,consignee);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 依据审批模板，设置禁止转授权
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="templateIds"></param>
        /// <param name="userId"></param>
        /// <param name="forbid"></param>
        public static void SetForbidConsignByTemplate(Context ctx, List<long> templateIds, long userId, bool forbid)
        {
            IConsignService service = ServiceFactory.GetConsignService(ctx);
            try
            {
                // templateIds is sent as one batch with a single forbid value, so giving different
                // templates different values takes separate calls.
                service.SetForbidConsignByTemplate(ctx, templateIds, userId, forbid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
