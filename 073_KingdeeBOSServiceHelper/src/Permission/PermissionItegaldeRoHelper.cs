/*
 * Forwards three kinds of permission-item work to an IPermissionItegaldeRo obtained from
 * ServiceFactory for the caller's context: validating items, building the permission-item tree,
 * and clearing its cache. Unlike the group-rule and field helpers, these methods have no catch
 * clause. try/finally alone releases the service and lets any exception pass straight through. The
 * isEnabledCache flag is handed to the service unchanged, so whether cached data is used is
 * decided there, not here.
 */
using Kingdee.BOS.BusinessEntity.Permission;
using Kingdee.BOS.Contracts.Permission;
using Kingdee.BOS.Core.Permission;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.ServiceHelper.Permission
{
    /// <summary>
    ///	权限项服务帮助类
    /// </summary>
    public class PermissionItegaldeRoHelper
    {          
        /// <summary>
        /// 验证合法性：是否存在与权限项Id相等的父级权限项Id（通常用于验证已保存的权限项数据是否存在相等的父级权限项）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="strItemId">权限项Id</param>
        /// <param name="strParentItemIds">父级权限项Id</param>
        /// <param name="isEnabledCache">是否使用缓存</param>
        /// <returns></returns>
        public static PerItemValidateResultInfo ValidateExistsEqualsPreviousItem(Context ctx, string strItemId, 
                                                    List<string> strParentItemIds, bool isEnabledCache)
        {
            // Each method here opens its own IPermissionItegaldeRo and closes it in finally, so
            // no instance is shared between calls.
            var svc = ServiceFactory.GetService<IPermissionItegaldeRo>(ctx);
            try
            {
                // Neither strItemId nor strParentItemIds is checked here; null or empty values
                // reach the service as given.
                return svc.ValidateExistsEqualsPreviousItem(ctx, strItemId, strParentItemIds, isEnabledCache);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }

        }

        /// <summary>
        /// 验证合法性：验证存在相等的父级权限项的所有的权限项
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns></returns>
        public static List<PerItemValidateResultInfo> ValidateAllPreviousItemRepeated(Context ctx)
        {
            var svc = ServiceFactory.GetService<IPermissionItegaldeRo>(ctx);
            try
            {
                // Takes only the context, so which items are validated is decided wholly by the
                // service.
                return svc.ValidateAllPreviousItemRepeated(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 构造权限项树形结构数据集合
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="isEnabledCache">是否使用缓存</param>
        /// <returns></returns>
        public static PermissionItemInfoCollection GetPermissionItemNodeCollection(Context ctx,  bool isEnabledCache)
        {
            var svc = ServiceFactory.GetService<IPermissionItegaldeRo>(ctx);
            try
            {
                // The tree collection is built by the service and returned as is; the helper keeps
                // no copy.
                return svc.GetPermissionItemNodeCollection(ctx, isEnabledCache);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }

        }
        
        /// <summary>
        ///	清理权限项缓存
        /// </summary>
        /// <param name="ctx">上下文</param>
        public static void ClearPermissionItemCache(Context ctx)
        {
            var svc = ServiceFactory.GetService<IPermissionItegaldeRo>(ctx);
            try
            {
                // Returns nothing; success shows only as the absence of an exception.
                svc.ClearPermissionItemCache(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }

        }
              
    }
}
