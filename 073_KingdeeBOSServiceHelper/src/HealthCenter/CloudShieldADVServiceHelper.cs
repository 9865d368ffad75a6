/*
 * Offers static wrappers around ICloudShieldADVService. Each method gets a proxy from
 * ServiceFactory with the caller's Context, calls the service method of the same name, and closes
 * the proxy in finally whether the call returned or threw. No state is kept between calls.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.Contracts.HealthCenter;

namespace Kingdee.BOS.ServiceHelper.HealthCenter
{
    /// <summary>
    /// 云物理卫士-运营推广设置 -ServiceHelper  
    /// 与云物理卫士-运营推广设置 的相关操作
    /// </summary>
    public class CloudShieldADVServiceHelper
    {
        /// <summary>
        /// 获取是否显示云心电服务推广相关运营内容设置
        /// </summary>
        /// <param name="ctx"></param>        
        public static bool IsShowCloudShieldADV(Context ctx)
        {
            ICloudShieldADVService cloudShieldADVService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudShieldADVService>(ctx);
            try
            {
                // The bool comes straight from the service. The helper supplies no default when
                // the service fails, so a failure reaches the caller as an exception.
                return cloudShieldADVService.IsShowCloudShieldADV(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudShieldADVService);
            }
        }


        /// <summary>
        /// 获取探测项的相关运营信息（标题、摘要、链接）
        /// </summary>
        /// <param name="ctx"></param>        
        public static List<CloudShieldADVServiceItem> GetDetectionItemInfo(Context ctx)
        {
            ICloudShieldADVService cloudShieldADVService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudShieldADVService>(ctx);
            try
            {
                // Returns the service's list of CloudShieldADVServiceItem entries as is. The
                // helper does not consult IsShowCloudShieldADV, so a caller that depends on that
                // setting has to call it separately.
                return cloudShieldADVService.GetDetectionItemInfo(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudShieldADVService);
            }
        }

        /// <summary>
        /// 关闭云物理卫士运营服务-关闭
        /// </summary>
        /// <param name="ctx"></param>        
        public static bool UpdateShowCloudShieldStatus(Context ctx)
        {
            ICloudShieldADVService cloudShieldADVService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudShieldADVService>(ctx);
            try
            {
                // Each call reaches the service, including repeated ones, and the bool result is
                // returned unchanged.
                return cloudShieldADVService.UpdateShowCloudShieldStatus(ctx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudShieldADVService);
            }
        }
    }
}
