/*
 * Passes light-app setting field models to the IWarnAppSettingFieldService for the given context.
 * Models go either one at a time, which returns an int, or as a list, which returns nothing. Each
 * method opens a service, makes exactly one call and closes it in finally, so the two methods
 * share no state.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Warn.LlightApp;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Warn;

namespace Kingdee.BOS.ServiceHelper.Warn
{
    /// <summary>
    /// 轻应用方案字段设置
    /// </summary>
    public class WarnAppSettingFieldServiceHelper
    {
        /// <summary>
        /// 添加轻应用应用方案明细设置
        /// </summary>
        /// <returns></returns>
        public static int AddGetWarnAppSettingFiled(Context ctx,WarnAppSettingField model)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingFieldService>(ctx);
            try
            {
                // The int comes straight from the service; this helper does not check or change
                // it.
                return service.AddGetWarnAppSettingFiled(ctx, model);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

         /// <summary>
        /// 添加列表应用应用方案明细设置
        /// </summary>
        public static void AddGetWarnAppSettingFiledList(Context ctx, List<WarnAppSettingField> modellist)
        {
            var service = ServiceFactory.GetService<IWarnAppSettingFieldService>(ctx);
            try
            {
                // The whole list goes to the service in one call. What happens with a null or
                // empty list is up to the service.
                service.AddGetWarnAppSettingFiledList(ctx, modellist);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
