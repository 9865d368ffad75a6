/*
 * Forwards custom relationship requests to the IRegularService from ServiceFactory. These cover
 * reading a relationship model, saving and reading its trigger operation codes, listing the
 * objects that reference it, and clearing caches. Each method gets the service with the caller's
 * context, passes its arguments through unchanged and closes the service in a finally block, so
 * the service is closed even when the call throws. The class keeps no state between calls.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Regular;
using Kingdee.BOS.Core.Regular;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;


namespace Kingdee.BOS.ServiceHelper.Regular
{
    /// <summary>
    /// 自定义关系服务帮助类
    /// 描述信息  ：对接单包RegularService服务
    /// </summary>
    public class RegularServiceHelper
    {
        /// <summary>
        /// 获取自定义关系
        /// </summary>
        /// <param name="ctx">
        /// 上下文
        /// </param>
        /// <param name="regularId">
        /// 单据id
        /// </param>
        /// <returns>
        /// 自定义关系
        /// </returns>
        public static RegularModel GetRegularModel(Context ctx, string regularId)
        {
            // The returned RegularModel comes straight from the service; whether an unknown
            // regularId yields null or throws is decided there, not here.
            IRegularService service = ServiceFactory.GetService<IRegularService>(ctx);
            try
            {
                return service.GetRegularModel(ctx, regularId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 保存自定义关系触发操作码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="regularId">自定义关系ID</param>
        /// <param name="operationList">操作码集合</param>
        public static void SaveRegularTriggerAction(Context ctx, string regularId, List<string> operationList)
        {
            IRegularService service = ServiceFactory.GetService<IRegularService>(ctx);
            try
            {
                // The operation code list is forwarded as given, so an empty or null list reaches
                // the service unchanged.
                service.SaveRegularTriggerAction(ctx, regularId, operationList);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取自定义关系触发操作码
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="regularId">自定义关系ID</param>
        /// <returns>操作码集合</returns>
        public static List<string> GetRegularTriggerActiong(Context ctx, string regularId)
        {
            IRegularService service = ServiceFactory.GetService<IRegularService>(ctx);
            try
            {
                // Returns the service's list directly, with no filtering or change made in this
                // helper.
                return service.GetRegularTriggerActiong(ctx, regularId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 获取引用对象
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="regularId">单据ID</param>
        /// <returns>引用对象列表</returns>
        public static List<RegularRefModel> GetRegularRef(Context ctx, string regularId)
        {
            IRegularService service = ServiceFactory.GetService<IRegularService>(ctx);
            try
            {
                // The reference list is returned as the service built it for this regularId, with
                // no post-processing in the helper.
                return service.GetRegularRef(ctx, regularId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        /// <summary>
        /// 清除条码规则缓存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strObjectTypeId"></param>
        public static void ClearCache(Context ctx, string strObjectTypeId)
        {
            IRegularService service = ServiceFactory.GetService<IRegularService>(ctx);
            try
            {
                // Takes an object type id rather than a regularId, so this cache clear is keyed by
                // model while the other methods here are keyed by relationship id.
                service.ClearCache(ctx, strObjectTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 清除所有执行计划缓存
        /// </summary>
        /// <param name="ctx"></param>
        public static void ClearAllCache(Context ctx)
        {
            IRegularService service = ServiceFactory.GetService<IRegularService>(ctx);
            try
            {
                // No id is passed, only the context, so the scope of the clear rests with the
                // service.
                service.ClearAllCache(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
