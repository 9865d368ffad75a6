/*
 * Forwards cloud service subscription calls to an ICloudServiceSubscribeService. These read
 * subscription info by service id or as a list, update a subscription status, and subscribe or
 * unsubscribe a service. Each method takes its own service instance from ServiceFactory for the
 * Context and closes it in finally, so nothing is shared between calls.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts.CloudService;
using Kingdee.BOS.Core.CloudHealthCenter.CloudService;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.CloudService
{
    public class CloudServiceSubscribeServiceHelper
    {
        public static CloudServiceSubscribeInfo GetSubscribeInfoBySerId(Context ctx, int serId)
        {
            ICloudServiceSubscribeService cscss = ServiceFactory.GetService<ICloudServiceSubscribeService>(ctx);
            try
            {
                return cscss.GetSubscribeInfoBySerId(ctx, serId);
            }
            finally
            {
                // Once the service has been obtained, this finally closes it on return and on
                // exception alike.
                ServiceFactory.CloseService(cscss);
            }
        }

        public static List<CloudServiceSubscribeInfo> GetSubscribeInfoList(Context ctx)
        {
            ICloudServiceSubscribeService cscss = ServiceFactory.GetService<ICloudServiceSubscribeService>(ctx);
            try
            {
                // The list is returned exactly as the service gives it, with no filtering by
                // status.
                return cscss.GetSubscribeInfoList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(cscss);
            }
        }

        /// <summary>
        /// stauts is an int passed through unchanged, and its range is not checked here.
        /// </summary>
        public static ResultInfo UpdateSubscribeStatus(Context ctx, int serviceId, int stauts)
        {
            ICloudServiceSubscribeService cscss = ServiceFactory.GetService<ICloudServiceSubscribeService>(ctx);
            try
            {
                return cscss.UpdateSubscribeStatus(ctx, serviceId, stauts);
            }
            finally
            {
                ServiceFactory.CloseService(cscss);
            }
        }

        public static ResultInfo Subscribe(Context ctx, int serviceId)
        {
            ICloudServiceSubscribeService cscss = ServiceFactory.GetService<ICloudServiceSubscribeService>(ctx);
            try
            {
                // Subscribe and UnSubscribe take only the service id and return the service's
                // ResultInfo unchanged.
                return cscss.Subscribe(ctx, serviceId);
            }
            finally
            {
                ServiceFactory.CloseService(cscss);
            }
        }

        public static ResultInfo UnSubscribe(Context ctx, int serviceId)
        {
            ICloudServiceSubscribeService cscss = ServiceFactory.GetService<ICloudServiceSubscribeService>(ctx);
            try
            {
                return cscss.UnSubscribe(ctx, serviceId);
            }
            finally
            {
                ServiceFactory.CloseService(cscss);
            }
        }
    }
}
