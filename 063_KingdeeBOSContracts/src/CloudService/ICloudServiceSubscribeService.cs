/*
 * Declares reading subscription info for one service or for all of them, and changing a service's
 * subscription, with an int service id where one service is meant.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.CloudHealthCenter.CloudService;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.CloudService
{
    public interface ICloudServiceSubscribeService
    {
        CloudServiceSubscribeInfo GetSubscribeInfoBySerId(Context ctx, int serId);

        List<CloudServiceSubscribeInfo> GetSubscribeInfoList(Context ctx);

        ResultInfo UpdateSubscribeStatus(Context cxt, int serviceId, int stauts);

        ResultInfo Subscribe(Context ctx, int serviceId);

        ResultInfo UnSubscribe(Context ctx, int serviceId);
    }
}
