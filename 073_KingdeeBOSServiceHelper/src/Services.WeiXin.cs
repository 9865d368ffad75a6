/*
 * Static facade over IUserWeiXinService for WeChat official account settings, enterprise agents
 * and their crops, user mappings and custom menus. Every method follows one pattern. It gets a
 * service from ServiceFactory for the given context, passes its arguments through unchanged, and
 * closes the service in a finally block. The class keeps no state, so calls need no particular
 * order and each call uses its own service instance.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Contracts.WeiXin;
using Kingdee.BOS.Core.Objects.WeiXin;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 用户微信功能的服务助手类
    /// </summary>
    public static class UserWeiXinServiceHelper
    {
        /// <summary>
        /// 获取当前账套下与系统集成的所有微信公众号配置参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<WeiXinOfficialAccount> GetWXOfficialAccounts(Context ctx)
        {
            // The service is obtained before the try block, so if GetUserWeiXinService throws, the
            // finally block never runs and CloseService is not called.
            IUserWeiXinService svr = ServiceFactory.GetUserWeiXinService(ctx);

            try
            {
                // The return expression is evaluated before the finally block runs, so the remote
                // call finishes before the service is closed.
                return svr.GetWXOfficialAccounts(ctx);
            }
            finally
            {
                // Closing in finally releases the service on a normal return and on an exception;
                // any exception still reaches the caller after the close.
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// 获取指定的微信公众号参数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="AcctID"></param>
        /// <returns></returns>
        public static WeiXinOfficialAccount GetWXOfficialAccountSingle(Context ctx, string AcctID)
        {
            IUserWeiXinService svr = ServiceFactory.GetUserWeiXinService(ctx);

            try
            {
                // AcctID is forwarded as given; this helper does no null or format check, so
                // handling of an unknown ID is left to the service.
                return svr.GetWXOfficialAccountSingle(ctx, AcctID);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }

        }

        /// <summary>
        /// 获取指定的Agent下的所有Crop
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="AcctId"></param>
        /// <param name="AgentId"></param>
        /// <returns></returns>
        public static List<WeiXinQyCrop> GetCrops(Context ctx, string AcctId, int AgentId)
        {
            // Each helper gets a fresh service, so several helper calls in a row open and close
            // the service once per call.
            IUserWeiXinService svr = ServiceFactory.GetUserWeiXinService(ctx);

            try
            {
                // Both the account ID and the integer agent ID go to the service, which picks out
                // the crops for that pair.
                return svr.GetCrops(ctx, AcctId, AgentId);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

        /// <summary>
        /// 获取指定的Agent
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="AcctId"></param>
        /// <param name="AgentId"></param>
        /// <returns></returns>
        public static WeiXinQyAgent GetAgentSingle(Context ctx, string AcctId, int AgentId)
        {
            IUserWeiXinService svr = ServiceFactory.GetUserWeiXinService(ctx);

            try
            {
                // Returns whatever the service returns for this account and agent pair; no caching
                // is done here.
                return svr.GetAgentSingle(ctx, AcctId, AgentId);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }


        }

        /// <summary>
        /// 根据用户openId，查看微信用户映射关系
        /// </summary>
        /// <param name="weiXinUserMapping"></param>
        /// <returns></returns>
        public static string GetWXUserMapByOpenId(Context ctx, WeiXinUserMapping weiXinUserMapping)
        {
            IUserWeiXinService svr = ServiceFactory.GetUserWeiXinService(ctx);

            try
            {
                // The mapping object carries the lookup key and the result is passed back as a raw
                // string; the same pattern holds for the userId lookup below.
                return svr.GetWXUserMapByOpenId(ctx, weiXinUserMapping);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }


        }

        /// <summary>
        /// 根据用户userId，查看微信用户映射关系
        /// </summary>
        /// <param name="weiXinUserMapping"></param>
        /// <returns></returns>
        public static string GetWXUserMapByUserId(Context ctx, WeiXinUserMapping weiXinUserMapping)
        {
            IUserWeiXinService svr = ServiceFactory.GetUserWeiXinService(ctx);

            try
            {
                return svr.GetWXUserMapByUserId(ctx, weiXinUserMapping);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }

        }

        /// <summary>
        /// 保存用户映射
        /// </summary>
        /// <param name="weiXinUserMapping"></param>
        /// <returns></returns>
        public static IOperationResult SaveWXUserMapping(Context ctx, WeiXinUserMapping weiXinUserMapping)
        {
            IUserWeiXinService svr = ServiceFactory.GetUserWeiXinService(ctx);

            try
            {
                // Success or failure of the save is reported through the returned
                // IOperationResult, or by an exception that propagates after the service is
                // closed.
                return svr.SaveWXUserMapping(ctx, weiXinUserMapping);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }

        }

        /// <summary>
        /// 删除用户映射
        /// </summary>
        /// <param name="weiXinUserMapping"></param>
        /// <returns></returns>
        public static IOperationResult DeleteWXUserMapping(Context ctx, WeiXinUserMapping weiXinUserMapping)
        {
            IUserWeiXinService svr = ServiceFactory.GetUserWeiXinService(ctx);

            try
            {
                // Delete uses the same mapping object shape as save and returns the service's
                // operation result unchanged.
                return svr.DeleteWXUserMapping(ctx, weiXinUserMapping);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }

        }

        /// <summary>
        /// 创建微信菜单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="account"></param>
        /// <param name="agentId"></param>
        /// <returns></returns>
        public static KDWeiXinResult CreateMenu(Context ctx, WeiXinOfficialAccount account, int agentId)
        {
            IUserWeiXinService svr = ServiceFactory.GetUserWeiXinService(ctx);

            try
            {
                // The whole account object goes to the service together with agentId, rather than
                // an account ID.
                return svr.CreateMenu(ctx, account, agentId);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }

        }

        /// <summary>
        /// 删除账号下所有的菜单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="account"></param>
        /// <param name="agentId"></param>
        /// <returns></returns>
        public static KDWeiXinResult DeleteAllMenus(Context ctx, WeiXinOfficialAccount account, int agentId)
        {
            IUserWeiXinService svr = ServiceFactory.GetUserWeiXinService(ctx);

            try
            {
                // Same arguments as CreateMenu; the result comes back as a KDWeiXinResult from the
                // service without change.
                return svr.DeleteAllMenus(ctx, account, agentId);
            }
            finally
            {
                ServiceFactory.CloseService(svr);
            }
        }

    }
}
