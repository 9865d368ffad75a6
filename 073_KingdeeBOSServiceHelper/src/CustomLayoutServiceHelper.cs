/*
 * Thin static wrappers that pass custom-layout requests to the ICustomLayoutService that
 * ServiceFactory returns for the given context. The requests cover deleting one layout or several,
 * updating, saving, loading a default layout, setting or cancelling a default, and listing the
 * current user's default layouts. Every method has the same shape: it fetches a service for ctx,
 * makes one call that passes the same ctx along, and closes the service in a finally block. The
 * class keeps no state between calls, so the methods need no particular call order.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 自定义布局辅助类
    /// </summary>
    public class CustomLayoutServiceHelper
    {
        #region Delete 删除自定义布局
        /// <summary>
        /// 删除自定义布局
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="Id">布局ID</param>
        /// <param name="info">业务对象信息</param>
        public static void Delete(Context ctx, string Id, BusinessInfo info)
        {
            // A service is fetched for each call from ctx, so every call here opens and closes its
            // own service instance rather than sharing one.
            ICustomLayoutService service = ServiceFactory.GetCustomLayoutService(ctx);
            try
            {
                service.Delete(ctx, Id, info);
            }
            finally
            {
                // Closing in finally releases the service even when Delete throws, and the
                // exception still reaches the caller unchanged.
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region DeleteLayouts 删除自定义布局 接受Ids 数组
        /// <summary>
        /// 删除自定义布局
        /// </summary>
        public static IOperationResult DeleteLayouts(Context ctx, string[] Ids, BusinessInfo info)
        {
            ICustomLayoutService service = ServiceFactory.GetCustomLayoutService(ctx);
            try
            {
                // The return expression is evaluated before the finally block runs, so the caller
                // gets the IOperationResult after the service has been closed.
                return service.DeleteLayouts(ctx, Ids, info);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region Update 修改自定义布局
        /// <summary>
        /// Update and Save have the same shape and both pass the DynamicObject through untouched.
        /// Nothing here inspects the object, so the caller decides which of the two to use.
        /// </summary>
        public static void Update(Context ctx, DynamicObject obj)
        {
            ICustomLayoutService service = ServiceFactory.GetCustomLayoutService(ctx);
            try
            {
                service.Update(ctx, obj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region Save 保存自定义布局
        public static void Save(Context ctx, DynamicObject obj)
        {
            ICustomLayoutService service = ServiceFactory.GetCustomLayoutService(ctx);
            try
            {
                service.Save(ctx, obj);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region LoadDefaultLayout 加载默认布局

        /// <summary>
        /// 加载默认布局
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="info"></param>
        /// <param name="formId">表单ID</param>
        /// <param name="billTypeId">单据类型ID</param>
        /// <returns>默认布局</returns>
        public static DynamicObject LoadDefaultLayout(Context ctx, BusinessInfo info, string formId, string billTypeId)
        {

            ICustomLayoutService service = ServiceFactory.GetCustomLayoutService(ctx);
            try
            {
                // formId and billTypeId are passed on as given, and the returned DynamicObject
                // comes straight from the service, so any null result is left to the caller to
                // handle.
                return service.LoadDefaultLayout(ctx, info,formId,billTypeId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region SetDefaultLayout 设置默认布局
        /// <summary>
        /// 设置默认布局
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="Id">布局ID</param>
        /// <param name="info">业务对象信息</param>
        public static void SetDefaultLayout(Context ctx, string Id, BusinessInfo info)
        {
            ICustomLayoutService service = ServiceFactory.GetCustomLayoutService(ctx);
            try
            {
                // SetDefaultLayout and CancelDefaultLayout take the same layout Id and
                // BusinessInfo, so they form a matching pair: one sets the default for a layout id
                // and the other cancels it.
                service.SetDefaultLayout(ctx, Id,info);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region CancelDefaultLayout 取消默认布局
        /// <summary>
        /// 取消默认布局
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="Id">布局ID</param>
        /// <param name="info">业务对象信息</param>
        public static void CancelDefaultLayout(Context ctx, string Id, BusinessInfo info)
        {
            ICustomLayoutService service = ServiceFactory.GetCustomLayoutService(ctx);
            try
            {
                service.CancelDefaultLayout(ctx, Id,info);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion

        #region GetUserDefaultCustomLayouts 获取当前用户默认布局
        /// <summary>
        /// 获取当前用户默认布局
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public static List<string> GetUserDefaultCustomLayouts(Context ctx, string formId)
        {
            ICustomLayoutService service = ServiceFactory.GetCustomLayoutService(ctx);
            try
            {
                // formId is the only filter passed. The only other input is ctx, so the current
                // user must be taken from the context.
                return service.GetUserDefaultCustomLayouts(ctx,formId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        } 
        #endregion

    }
}
