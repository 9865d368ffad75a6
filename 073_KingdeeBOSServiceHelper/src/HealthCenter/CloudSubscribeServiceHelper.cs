/*
 * Provides static wrappers for subscribing users to cloud services, unsubscribing them and
 * checking their subscription state. Each method gets an ICloudSubscribeService proxy for the
 * caller's Context, calls the same-named service method with all arguments, including defaults the
 * caller left out, and closes the proxy in finally. Subscribe, unsubscribe and the subscription
 * check each come in two overloads, one keyed by a service code string and one by numeric service
 * ids. C# picks between them from the argument type. The class holds no state.
 */
using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.BusinessEntity.CloudHealthCenter;
using Kingdee.BOS.Contracts.HealthCenter;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.ServiceHelper.HealthCenter
{
    /// <summary>
    /// 云订阅服务 -ServiceHelper 类。
    /// 与 云订阅服务 的相关操作
    /// </summary>
    public class CloudSubscribeServiceHelper
    {
        /// <summary>
        /// 订阅指定用户的指定服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户内码</param>
        /// <param name="serviceCode">服务编码</param>
        /// <param name="isRefresh">是否发送刷新消息(若是服务器异常，通知订阅服务端修改实际订阅状态)，
        /// 尽量不要手动传入此参数，如果判断服务和实际订阅状态不一致才建议把此参数设置为true，一般情况下不需要传参</param>
        public static ResultInfo SubscribeUserService(Context ctx, long userId, string serviceCode, bool isRefresh = false)
        {
            ICloudSubscribeService cloudSubscribeService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudSubscribeService>(ctx);
            try
            {
                // isRefresh defaults to false and is passed on even when omitted, so the service
                // always receives a concrete value. A call with a literal null as the third
                // argument does not compile, because null fits both the string overload and the
                // int[] overload.
                return cloudSubscribeService.SubscribeUserService(ctx, userId, serviceCode, isRefresh);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudSubscribeService);
            }
        }

        /// <summary>
        /// 订阅指定用户的指定服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户内码</param>
        /// <param name="serviceIds">服务编码</param>
        /// <param name="isRefresh">是否发送刷新消息(若是服务器异常，通知订阅服务端修改实际订阅状态)，
        /// 尽量不要手动传入此参数，如果判断服务和实际订阅状态不一致才建议把此参数设置为true，一般情况下不需要传参</param>
        public static ResultInfo SubscribeUserService(Context ctx, long userId, int[] serviceIds, bool isRefresh = false)
        {
            ICloudSubscribeService cloudSubscribeService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudSubscribeService>(ctx);
            try
            {
                // Takes several service ids in one call, for example new[] { 3, 7 }. An empty
                // array, or an int[] variable holding null, is passed on unchecked.
                return cloudSubscribeService.SubscribeUserService(ctx, userId, serviceIds, isRefresh);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudSubscribeService);
            }
        }

        /// <summary>
        /// 退订指定用户的指定服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户内码</param>
        /// <param name="serviceIds">服务编码</param>
        /// <param name="isRefresh">是否发送刷新消息(若是服务器异常，通知订阅服务端修改实际订阅状态)，
        /// 尽量不要手动传入此参数，如果判断服务和实际订阅状态不一致才建议把此参数设置为true，一般情况下不需要传参</param>
        public static ResultInfo UnSubscribeUserService(Context ctx, long userId, int[] serviceIds, bool isRefresh = false)
        {
            ICloudSubscribeService cloudSubscribeService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudSubscribeService>(ctx);
            try
            {
                // Unsubscribes by an array of ids. The helper does not check that these ids were
                // subscribed before; that is left to the service.
                return cloudSubscribeService.UnSubscribeUserService(ctx, userId, serviceIds, isRefresh);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudSubscribeService);
            }
        }

        /// <summary>
        /// 退订指定用户的指定服务
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户内码</param>
        /// <param name="serviceCode">服务编码</param>
        /// <param name="isRefresh">是否发送刷新消息(若是服务器异常，通知订阅服务端修改实际订阅状态)，
        /// 尽量不要手动传入此参数，如果判断服务和实际订阅状态不一致才建议把此参数设置为true，一般情况下不需要传参</param>
        public static ResultInfo UnSubscribeUserService(Context ctx, long userId, string serviceCode, bool isRefresh = false)
        {
            ICloudSubscribeService cloudSubscribeService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudSubscribeService>(ctx);
            try
            {
                // Unsubscribes by service code, with the same isRefresh default as the other
                // overloads.
                return cloudSubscribeService.UnSubscribeUserService(ctx, userId, serviceCode, isRefresh);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudSubscribeService);
            }
        }

        /// <summary>
        /// 指定用的指定服务是否已经订阅
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户内码</param>
        /// <param name="serviceId">服务Id</param>
        public static ResultInfo IsSubscribedService(Context ctx, long userId, int serviceId)
        {
            ICloudSubscribeService cloudSubscribeService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudSubscribeService>(ctx);
            try
            {
                // Checks a single int id, unlike the subscribe overloads, which take an array. The
                // answer is in the ResultInfo, not a bool.
                return cloudSubscribeService.IsSubscribedService(ctx, userId, serviceId);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudSubscribeService);
            }
        }

        /// <summary>
        /// 指定用的指定服务是否已经订阅
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户内码</param>
        /// <param name="serviceCode">服务编码</param>
        public static ResultInfo IsSubscribedService(Context ctx, long userId, string serviceCode)
        {
            ICloudSubscribeService cloudSubscribeService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudSubscribeService>(ctx);
            try
            {
                // Passing a literal null as the third argument selects this overload, since an int
                // cannot be null.
                return cloudSubscribeService.IsSubscribedService(ctx, userId, serviceCode);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudSubscribeService);
            }
        }

        /// <summary>
        /// 获取当前用户订阅的H5卡片Id列表
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="userId">用户内码</param>
        public static List<int> GetSubscribedHtml5CardId(Context ctx, long userId)
        {
            ICloudSubscribeService cloudSubscribeService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudSubscribeService>(ctx);
            try
            {
                // Returns the card ids for userId as a List<int> straight from the service. Each
                // id has the parameter type of GetSubscribedServiceIdByHtml5CardId.
                return cloudSubscribeService.GetSubscribedHtml5CardId(ctx, userId);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudSubscribeService);
            }
        }

        /// <summary>
        /// 获取订阅的服务Id，根据H5卡片Id
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="htmlCardId">H5卡片Id</param>
        public static ResultInfo<int> GetSubscribedServiceIdByHtml5CardId(Context ctx, int htmlCardId)
        {
            ICloudSubscribeService cloudSubscribeService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudSubscribeService>(ctx);
            try
            {
                // Maps one card id to a service id carried in ResultInfo<int>. No userId is taken,
                // so the lookup uses only the card id and the Context.
                return cloudSubscribeService.GetSubscribedServiceIdByHtml5CardId(ctx, htmlCardId);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudSubscribeService);
            }
        }

        /// <summary>
        /// 判断是否在线已订阅
        /// </summary>
        /// <param name="ctx">账套上下文</param>
        /// <param name="userId">userId</param>
        /// <param name="serviceCode">服务编码</param>
        /// <param name="isNow">是否实时在线状态</param>
        /// <returns></returns>
        public static ResultInfo IsOnlineSubscribedService(Context ctx, long userId, string serviceCode, bool isNow = false)
        {
            ICloudSubscribeService cloudSubscribeService = ServiceFactory.GetService<Kingdee.BOS.Contracts.HealthCenter.ICloudSubscribeService>(ctx);
            try
            {
                // isNow defaults to false and is always passed on. Unlike IsSubscribedService,
                // this check only has a string-code form.
                return cloudSubscribeService.IsOnlineSubscribedService(ctx, userId, serviceCode, isNow);
            }
            finally
            {
                Kingdee.BOS.Contracts.ServiceFactory.CloseService(cloudSubscribeService);
            }
        }
    }
}
