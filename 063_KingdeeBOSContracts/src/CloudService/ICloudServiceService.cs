/*
 * Declares cloud-service queries, per-service settings, subscription checks and a background sync
 * task, mostly taking a Context and int service ids.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.CloudHealthCenter.CloudService;
using System.Collections.Generic;

namespace Kingdee.BOS.Contracts.CloudService
{
    public interface ICloudServiceService
    {
        CloudServiceInfo GetServiceInfoById(Context ctx,int serId);

        List<CloudServiceInfo> GetServiceInfoList(Context ctx);

        List<CloudServiceState> GetCloudServiceStateList(Context ctx);
        CloudServiceState GetCloudServiceStateById(Context ctx,int serId);

        CloudServiceSetting GetCloudServiceSetting(Context ctx, int serviceId);

        CloudServiceSetting SaveCloudServiceSetting(Context ctx, CloudServiceSetting setting);

        ResultInfo<int> StartCloudServiceSyncTask(Context ctx, string taskTag);

        void RemoveCloudServiceSyncTask(Context ctx);

        /// <summary>
        /// Its int taskId has the same type as the int that StartCloudServiceSyncTask returns
        /// inside its ResultInfo.
        /// </summary>
        ResultInfo CloudServiceSyncIsRunComplete(Context ctx, int taskId);

        string GetCloudServiceUrl(Context ctx, CloudServiceInfo cloudServiceInfo, Dictionary<string, string> paras);

        /// <summary>
        /// The only member with no parameters, so nothing the caller passes can change the base URL
        /// it returns.
        /// </summary>
        string GetCloudServiceBaseUrl();
        bool IsEnableSubscribed(Context ctx);

        ResultInfo IsConnectedCloudSevice(Context ctx);
    }
}
