/*
 * Static helpers over ILangSysManagerService. They list data centers for a user, refresh database
 * object indexes, and build database object trees. They also process, clear and read permission
 * data for translated items. Every method opens its own proxy for the given Context, passes that
 * same Context first to the service, and closes the proxy in finally. None of them catches
 * exceptions, so failures reach the caller unchanged after the proxy is closed. Database lists,
 * user ids and selected rows are forwarded without any checks.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 语言系统服务的帮助类
    /// </summary>
    public static class LangSysManagerServiceHelper
    {
        /// <summary>
        /// 获取当前用户有权限的账套列表
        /// 此处获取列表是通过帐套所属的类型来定制的
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static List<string> GetDataCenters(Context ctx, int userId)
        {
            ILangSysManagerService service = ServiceFactory.GetService<ILangSysManagerService>(ctx);
            try
            {
                // The user id travels as its own argument beside ctx. The string list is returned
                // as the service built it, with no filtering here.
                return service.GetDataCenters(ctx, userId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 更新数据库对象索引
        /// </summary>
        /// <param name="mlCtx"></param>
        /// <param name="iDbs"></param>
        public static void UpdateDbObjectsIndex(Context mlCtx, List<string> iDbs)
        {
            ILangSysManagerService service = ServiceFactory.GetService<ILangSysManagerService>(mlCtx);
            try
            {
                // There is no return value. A completed call without an exception is the only sign
                // the index update finished.
                service.UpdateDbObjectsIndex(mlCtx, iDbs);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Returns a dictionary from a string key to a DynamicObjectCollection. expandType and
        /// dyObjType are forwarded as received, and the helper checks neither.
        /// </summary>
        public static Dictionary<string, DynamicObjectCollection> GetDbObjTrees(Context mlCtx, int userId, List<string> iDbs, int expandType, DynamicObjectType dyObjType)
        {
            ILangSysManagerService service = ServiceFactory.GetService<ILangSysManagerService>(mlCtx);
            try
            {
                return service.GetDbObjTrees(mlCtx, userId, iDbs, expandType, dyObjType);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 处理当前选择的转换数据项的权限信息
        /// </summary>
        /// <param name="mlCtx"></param>
        /// <param name="userid">转换数据用户, 对于非系统用户, 是指定用户ID, 对于系统用户默认使用当前用户ID</param>
        /// <param name="selMetaRows"></param>
        /// <returns></returns>
        public static bool ProcessPermissionInfoForUsers(Context mlCtx, int userid, List<DynamicObject> selMetaRows)
        {
            ILangSysManagerService service = ServiceFactory.GetService<ILangSysManagerService>(mlCtx);
            try
            {
                // Works on the caller's selected rows. The service's bool is returned unchanged.
                return service.ProcessPermissionInfoForUsers(mlCtx, userid, selMetaRows);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        public static void ClearPermissionInfoForUsers(Context mlCtx, int userid, List<string> iDbs)
        {
            ILangSysManagerService service = ServiceFactory.GetService<ILangSysManagerService>(mlCtx);
            try
            {
                // Takes the same userid as ProcessPermissionInfoForUsers but is scoped by the iDbs
                // list rather than by selected rows. It returns nothing.
                service.ClearPermissionInfoForUsers(mlCtx, userid, iDbs);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }


        /// <summary>
        /// 获取转换数据权限信息的结果集列表
        /// </summary>
        /// <param name="mlCtx"></param>
        /// <param name="iDbs"></param>
        /// <returns></returns>
        public static Dictionary<string, DynamicObjectCollection> GetPermissionInfo(Context mlCtx, List<string> iDbs)
        {
            ILangSysManagerService service = ServiceFactory.GetService<ILangSysManagerService>(mlCtx);
            try
            {
                // Returns the same dictionary shape as GetDbObjTrees: a DynamicObjectCollection
                // per string key.
                return service.GetPermissionInfo(mlCtx, iDbs);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
