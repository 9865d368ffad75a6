/*
 * Forwards the quick-entry function service for the session in ctx. Its calls read permitted
 * function and cloud-app lists, filter a function list against a set of permitted object types,
 * and add, edit or delete entries. Other calls find free sequence numbers and seed the list from
 * roles or the app platform. Each method gets an IUserOftenFuncService proxy from
 * ServiceFactory.GetUserOftenFuncService, makes one call with its arguments unchanged, and closes
 * the proxy in a finally block. The proxy is therefore released on both success and exception. No
 * state is kept between calls; each call opens and closes its own proxy, so calls may be made in
 * any order.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata.SystemElement;
using Kingdee.BOS.ServiceFacade.KDServiceFx;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 用于快捷入口服务的服务接口封装
    /// </summary>
    public static class UserOftenFuncServiceHelper
    {
        /// <summary>
        /// 获取验证好有权限的当前用户一级菜单授权列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static DataTable VerficationFunctionList(Context ctx, DataTable funcList, HashSet<string> allHasPermissionObjectTypes)
        {
            // funcList and allHasPermissionObjectTypes are handed over unchanged; the helper
            // neither copies nor filters them, so the returned DataTable is whatever the service
            // produces.
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);

            try
            {
                return serviceProxy.VerficationFunctionList(ctx, funcList, allHasPermissionObjectTypes);
            }
            finally
            {
                // Because the close sits in finally, an exception from the service still releases
                // the proxy before it propagates to the caller.
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 获取验证好权限的当前用户授权列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static DataTable GetCurrentUserOftenFuncList(Context ctx)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);

            try
            {
                // Only the context is passed, so everything that decides which entries are
                // returned reaches the service through ctx.
                return serviceProxy.GetCurrentUserOftenFuncList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        public static DataTable GetCurrentUserOftenFuncListForStdConsole(Context ctx, string subsystemId)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);
            try
            {
                // subsystemId is forwarded as-is; any narrowing of the returned list by it happens
                // inside the service.
                return serviceProxy.GetCurrentUserOftenFuncListForStdConsole(ctx, subsystemId);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 删除常用功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Ids"></param>
        public static void DeleteOftenFunc(Context ctx, object[] Ids)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);
            try
            {
                // Ids is passed through as an object array with no check here, so an empty or null
                // array reaches the service as given.
                serviceProxy.DeleteOftenFunc(ctx, Ids);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 删除常用功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="detailfunids"></param>
        public static void DeleteCurUserOftenByDetailFucId(Context ctx, string detailfunids)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);
            try
            {
                // Unlike DeleteOftenFunc, entries are identified here by one detailfunids string
                // rather than an array of ids. Its format is left entirely to the service.
                serviceProxy.DeleteCurUserOftenByDetailFucId(ctx, detailfunids);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 新增常用功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="detailFuncId"></param>
        /// <param name="seq"></param>
        /// <returns></returns>
        public static OftenFuncDetail NewOftenFunc(Context ctx, string detailFuncId, int seq = 0)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);

            try
            {
                // seq defaults to 0 when omitted and is forwarded without adjustment. Choosing a
                // free slot, for example through GetMinUnUsedSeq, is therefore up to the caller.
                return serviceProxy.NewOftenFunc(ctx, detailFuncId, seq);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 获得最小的未占用序列号
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetMinUnUsedSeq(Context ctx)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);

            try
            {
                // The number comes straight from the service; no offset, check or caching is
                // applied here.
                return serviceProxy.GetMinUnUsedSeq(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        public static int GetMaxUnUsedSeq(Context ctx)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);

            try
            {
                // Counterpart of GetMinUnUsedSeq with the same single-call pattern; the service's
                // number is returned unchanged.
                return serviceProxy.GetMaxUnUsedSeq(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        public static void InitCurUserOftenFuncListFromRole(Context ctx)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);

            try
            {
                // This takes only the context and returns nothing. Its effect is visible only by
                // reading the list again, for example through GetCurrentUserOftenFuncList.
                serviceProxy.InitCurUserOftenFuncListFromRole(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        public static void InitCurUserOftenListFromAppPlatForm(Context ctx)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);

            try
            {
                // Same shape as InitCurUserOftenFuncListFromRole: no arguments beyond ctx, no
                // result, and the proxy closed in finally.
                serviceProxy.InitCurUserOftenListFromAppPlatForm(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 获取验证好权限的当前用户云应用授权列表
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static DataTable GetCurrentCloudAppList(Context ctx, string CloudAppType)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);
            try
            {
                // CloudAppType is forwarded unchanged to the service, which builds the returned
                // DataTable.
                return serviceProxy.GetCurrentCloudAppList(ctx, CloudAppType);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 获得最小的未占用序列号
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetMinUnUsedSeqForCloud(Context ctx, string CloudAppType)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);

            try
            {
                // Same lookup as GetMinUnUsedSeq, with CloudAppType passed as an additional
                // argument.
                return serviceProxy.GetMinUnUsedSeqForCloud(ctx, CloudAppType);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 删除云应用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Ids"></param>
        public static void DeleteCloudApp(Context ctx, object[] Ids)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);
            try
            {
                // Ids is forwarded as an object array without checks, as in DeleteOftenFunc.
                serviceProxy.DeleteCloudApp(ctx, Ids);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }

        /// <summary>
        /// 编辑云应用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Name"></param>
        /// <param name="Path"></param>
        /// <param name="id"></param>
        public static void EditCloudApp(Context ctx, string Name, string Path, string id)
        {
            IUserOftenFuncService serviceProxy = ServiceFactory.GetUserOftenFuncService(ctx);
            try
            {
                // Name, Path and id are all strings forwarded in that order, so swapping two of
                // them at a call site compiles and is not caught here.
                serviceProxy.EditCloudApp(ctx, Name, Path, id);
            }
            finally
            {
                ServiceFactory.CloseService(serviceProxy);
            }
        }
    }
}
