/*
 * Both methods pass light-app setting style data to the IWarnAppSetDetialStyleService for the
 * given context, together with the setting id. One method sends a json string and the other a list
 * of Variableitems. Each call opens its own service instance, makes one call and closes it in a
 * finally block, so the methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Warn;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Warn;

namespace Kingdee.BOS.ServiceHelper.Warn
{
    /// <summary>
    /// 消息中心方案明细样式
    /// </summary>
    public class WarnAppSetDetialStyleServiceHelper
    {
        /// <summary>
        /// 将实体对象序列化为json存放
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="json"></param>
        /// <param name="lappsetid"></param>
        public static void AddGetWarnAppSettingDetial(Context ctx, string json, int lappsetid)
        {
            // The service is obtained before the try, so if this call throws there is nothing for
            // the finally block to close.
            var service = ServiceFactory.GetService<IWarnAppSetDetialStyleService>(ctx);
            try
            {
                service.AddGetWarnAppSettingDetialStyle(ctx, json, lappsetid);
            }
            catch (Exception ex)
            {
                // Any exception from the service goes on to the caller, and the finally block
                // still closes the service as the method exits.
                throw ex;
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 添加获取方案
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="variableitems"></param>
        /// <param name="LappsetId"></param>
        public static void AddGetWarnAppSettingDetialStyle(Context ctx, List<Variableitems> variableitems,int LappsetId)
        {
            var service = ServiceFactory.GetService<IWarnAppSetDetialStyleService>(ctx);
            try
            {
                // Both methods call a service method named AddGetWarnAppSettingDetialStyle. The
                // compiler picks this overload because a list is passed here, while the method
                // above passes a json string.
                service.AddGetWarnAppSettingDetialStyle(ctx, variableitems,LappsetId);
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
