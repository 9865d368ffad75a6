/*
 * Thin static wrappers over the user frequent-function group service: each method obtains an
 * IUserOftenFuncGroupService from ServiceFactory with the caller's Context, forwards the call with
 * that same Context, and closes the service in a finally block. Nothing is cached between calls,
 * so every call acquires and releases its own service instance. Any exception from the service
 * reaches the caller after the service has been closed.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MainConsole;
using Kingdee.BOS.Core.Metadata;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.MainConsole
{
    /// <summary>
	/// 用户常用功能分组的ServiceHelper
	/// </summary>
    public class UserOftenFuncGroupServiceHelper
    {
        /// <summary>
        /// 获取用户功能分组树
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<TreeNode> GetUserFuncGroupTrees(Context ctx)
        {
            IUserOftenFuncGroupService service = ServiceFactory.GetService<IUserOftenFuncGroupService>(ctx);
            // The return expression inside try is evaluated before finally runs, so the result is
            // obtained first and the service is closed afterwards, on success or on exception.
            try
            {
                return service.GetUserFuncGroupTrees(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 删除保存的常用功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fid"></param>
        public static void DeleOfenFuncGroup(Context ctx, int fid)
        {
            IUserOftenFuncGroupService service = ServiceFactory.GetService<IUserOftenFuncGroupService>(ctx);
            try
            {
                // fid is passed as is; nothing is returned, so only an exception signals failure.
                service.DeleOfenFuncGroup(ctx, fid);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户功能分组树
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static List<TreeNode> GetUserFuncGroupTrees(Context ctx, out TreeNode defatultnode)
        {
            IUserOftenFuncGroupService service = ServiceFactory.GetService<IUserOftenFuncGroupService>(ctx);
            try
            {
                // defatultnode is filled by the service as an out argument; if the service throws,
                // the caller receives the exception and no node.
                return service.GetUserFuncGroupTrees(ctx,out defatultnode);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取用户级默认节点
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static TreeNode GetUserFuncDefaultGroupNode(Context ctx)
        {
            IUserOftenFuncGroupService service = ServiceFactory.GetService<IUserOftenFuncGroupService>(ctx);
            try
            {
                return service.GetUserFuncDefaultGroupNode(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 批量更新功能
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Ids"></param>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public static void BatchUpdateFunctionGroup(Context ctx, int[] Ids, int groupId)
        {
            IUserOftenFuncGroupService service = ServiceFactory.GetService<IUserOftenFuncGroupService>(ctx);
            try
            {
                // Ids and groupId are forwarded without checks, so a null or empty array reaches
                // the service unchanged.
                service.BatchUpdateFunctionGroup(ctx, Ids, groupId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
