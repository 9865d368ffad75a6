/*
 * Gives static access to the remote flex (dimension and auxiliary property) service for forms,
 * organisations and warehouses. Each method follows the same pattern: it obtains an IFlexService
 * from ServiceFactory for the given context, makes exactly one call on it, and returns that result
 * unchanged. Closing happens in a finally block, so the service is released whether the call
 * returns or throws, and any exception still reaches the caller. No state is shared between calls,
 * since every method gets and closes its own service instance.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.InputOutput;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Expression.FuncDefine;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// Static and stateless, so these methods can be called from anywhere that has a Context, in
    /// any order.
    /// </summary>
    public static class FlexServiceHelper
    {
        /// <summary>
        /// 获取指定单据下维度类型的id与name
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId">单据编码</param>
        /// <returns></returns>
        public static FlexType GetFlexType(Context ctx, string formId)
        {
            // The service is obtained before the try block, so if creating it fails there is
            // nothing to close and the exception propagates directly.
            IFlexService svc = ServiceFactory.GetFlexService(ctx);
            try
            {
                return svc.GetFlexType(ctx, formId);
            }
            finally
            {
                // Runs even when GetFlexType throws, so no service instance is left open.
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取维度资料对象的属性值
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="flexDataFormId">维度资料ID</param>
        /// <returns></returns>
        public static List<DynamicObject> GetInUseFlexItemInfo(Context ctx, string flexDataFormId)
        {
            IFlexService svc = ServiceFactory.GetFlexService(ctx);
            try
            {
                // Returns the service's list as is; this helper does no filtering, copying or null
                // handling.
                return svc.GetInUseFlexItemInfo(ctx, flexDataFormId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据组织获取对应辅助属性类型的ID
        /// </summary>
        /// <returns>
        /// 返回辅助属性类型ID的集合
        /// </returns>
        public static Dictionary<long, string> GetAuxPropIdByOrgId(Context ctx, long orgId)
        {
            // Keys the result by long ID; the dictionary comes straight from the service.
            IFlexService svc = ServiceFactory.GetFlexService(ctx);
            try
            {
                return svc.GetAuxPropIdByOrgId(ctx, orgId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 根据单据体对象获取辅助属性类型FlexDataId（作废）
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="obj">单据体对象</param>
        /// <param name="flexDataFormId">辅助属性类型编码</param>
        /// <returns></returns>
        public static long GetFlexDataId(Context ctx, DynamicObject obj, string flexDataFormId)
        {
            IFlexService svc = ServiceFactory.GetFlexService(ctx);
            try
            {
                // The DynamicObject is passed through untouched, and the long result is returned
                // as the service gives it.
                return svc.GetFlexDataId(ctx, obj, flexDataFormId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        ///  获取所有组织辅助属性（已分配组织的）
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Dictionary<long, Dictionary<long, string>> GetAuxPropIdInAllOrgs(Context ctx)
        {
            IFlexService svc = ServiceFactory.GetFlexService(ctx);
            try
            {
                // The result is nested: the outer dictionary is keyed by long ID and holds the
                // same ID-to-name shape that GetAuxPropIdByOrgId returns.
                return svc.GetAuxPropIdInAllOrgs(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }


        /// <summary>
        /// 获取拥有仓位辅助属性的仓库
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>拥有仓位辅助属性的仓库kv集合</returns>
        public static Dictionary<long, string> GetStockLocId(Context ctx)
        {
            // This method names its variable service instead of svc but follows the same get, call
            // and close pattern as the others.
            IFlexService service = ServiceFactory.GetFlexService(ctx);
            try
            {
                return service.GetStockLocId(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取维度资料对象的属性值(带权限)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="flexDataFormId"></param>
        /// <returns></returns>
        public static List<DynamicObject> GetFlexItemInfo(Context ctx, string flexDataFormId)
        {
            IFlexService svc = ServiceFactory.GetFlexService(ctx);
            try
            {
                // Same call shape as GetInUseFlexItemInfo, but it reaches a different service
                // method, so results for the same form ID can differ.
                return svc.GetFlexItemInfo(ctx, flexDataFormId);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取维度表的PKID及类型在当前语言环境下的名称
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <returns>字典（维度ID，维度类型名称）</returns>
        public static Dictionary<string, string> GetFlexTypeName(Context ctx)
        {
            IFlexService svc = ServiceFactory.GetFlexService(ctx);
            try
            {
                // The name lookup is done by the service using the Context; this helper passes no
                // language setting of its own.
                return svc.GetFlexTypeName(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }

        /// <summary>
        /// 获取维度表的PKID及类型在所有语言环境下的名称
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Dictionary<string, LocaleValue> GetFlexTypeNameAllLang(Context ctx)
        {
            IFlexService svc = ServiceFactory.GetFlexService(ctx);
            try
            {
                // Each value is a LocaleValue instead of a single string, so one call returns the
                // names for every language together.
                return svc.GetFlexTypeNameAllLang(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(svc);
            }
        }
    }
}
