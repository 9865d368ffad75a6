/*
 * Static pass-through methods over ICloudServiceService cover several jobs. They read cloud
 * service info and state, read and save settings, start, poll and remove a sync task, build
 * service URLs, and check subscription and connection status. Each method gets a service instance
 * for the Context, forwards its arguments, returns the service's result unchanged and closes the
 * instance in finally. No state is kept here. StartCloudServiceSyncTask returns a ResultInfo<int>
 * and CloudServiceSyncIsRunComplete takes an int taskId, and any link between the two is held by
 * the caller.
 */
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts.CloudService;
using Kingdee.BOS.Core.CloudHealthCenter.CloudService;
using System.Collections.Generic;

namespace Kingdee.BOS.ServiceHelper.CloudService
{
    public class CloudServiceServiceHelper
    {
        public static CloudServiceInfo GetServiceInfoById(Context ctx, int serId)
        {
            // GetService is outside the try, so if obtaining the service fails, CloseService is
            // skipped and the exception propagates directly.
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                return casm.GetServiceInfoById(ctx, serId);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        /// <summary>
        /// This wrapper returns the service's list without copying or filtering it.
        /// </summary>
        public static List<CloudServiceInfo> GetServiceInfoList(Context ctx)
        {
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                return casm.GetServiceInfoList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        public static List<CloudServiceState> GetCloudServiceStateList(Context ctx)
        {
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                return casm.GetCloudServiceStateList(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        /// <summary>
        /// serId is forwarded unchanged, and this wrapper adds no handling for an unknown id.
        /// </summary>
        public static CloudServiceState GetCloudServiceStateById(Context ctx,int serId)
        {
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                return casm.GetCloudServiceStateById(ctx, serId);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        public static CloudServiceSetting GetCloudServiceSetting(Context ctx, int serviceId)
        {
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                return casm.GetCloudServiceSetting(ctx, serviceId);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        /// <summary>
        /// Both the argument and the result are CloudServiceSetting. This wrapper neither changes
        /// the argument nor compares it with what the service returns.
        /// </summary>
        public static CloudServiceSetting SaveCloudServiceSetting(Context ctx, CloudServiceSetting setting)
        {
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                return casm.SaveCloudServiceSetting(ctx, setting);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        /// <summary>
        /// taskTag is forwarded unchanged, and the ResultInfo&lt;int&gt; from the service is
        /// returned as is.
        /// </summary>
        public static ResultInfo<int> StartCloudServiceSyncTask(Context ctx,string taskTag)
        {
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                return casm.StartCloudServiceSyncTask(ctx, taskTag);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        /// <summary>
        /// Only the Context reaches the service here, because no task id or tag is passed.
        /// </summary>
        public static void RemoveCloudServiceSyncTask(Context ctx)
        {
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                 casm.RemoveCloudServiceSyncTask(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        /// <summary>
        /// Makes one call per invocation with the given taskId and neither waits nor loops until
        /// the task completes.
        /// </summary>
        public static ResultInfo CloudServiceSyncIsRunComplete(Context ctx, int taskId)
        {
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                return casm.CloudServiceSyncIsRunComplete(ctx, taskId);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        /// <summary>
        /// cloudServiceInfo and the paras2 dictionary are passed unchanged, and the URL string
        /// returned is the one the service builds.
        /// </summary>
        public static string GetCloudServiceUrl(Context ctx,CloudServiceInfo cloudServiceInfo,Dictionary<string,string> paras2)
        {
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                return casm.GetCloudServiceUrl(ctx, cloudServiceInfo, paras2);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        /// <summary>
        /// Unlike the other methods, the service's GetCloudServiceBaseUrl is called without ctx, so
        /// the Context is used only to obtain the service instance.
        /// </summary>
        public static string GetCloudServiceBaseUrl(Context ctx)
        {
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                return casm.GetCloudServiceBaseUrl();
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        public static bool IsEnableSubscribed(Context ctx)
        {
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                return casm.IsEnableSubscribed(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }

        /// <summary>
        /// Returns the service's ResultInfo unchanged instead of reducing it to a bool as
        /// IsEnableSubscribed does.
        /// </summary>
        public static ResultInfo IsConnectedCloudSevice(Context ctx)
        {
            ICloudServiceService casm = ServiceFactory.GetService<ICloudServiceService>(ctx);
            try
            {
                return casm.IsConnectedCloudSevice(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(casm);
            }
        }
    }
}
