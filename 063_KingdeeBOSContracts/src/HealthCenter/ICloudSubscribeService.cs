/*
 * Declares operations for a user's cloud service subscriptions: subscribing, unsubscribing and
 * checking a subscription, with the service named either by a string code or by integer ids. It
 * also maps HTML5 card ids to subscribed service ids. All nine operations take a Context first and
 * carry OperationContract with a ServiceFault fault contract. All but the card-id list report
 * their outcome through a ResultInfo.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Rpc;

namespace Kingdee.BOS.Contracts.HealthCenter
{
    /// <summary>
    /// Subscribe and unsubscribe each have a code overload and an int-array overload, so the array
    /// form can change several services in one call. Their isRefresh flag defaults to false, so
    /// callers that omit it pass false.
    /// </summary>
    public interface ICloudSubscribeService
    {
        /// <summary>
        /// 订阅服务
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SubscribeUserService(Context ctx,long userId, string serviceCode, bool isRefresh = false);

        /// <summary>
        /// 订阅服务
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo SubscribeUserService(Context ctx, long userId, int[] serviceIds, bool isRefresh = false);

        /// <summary>
        /// 取消订阅服务
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo UnSubscribeUserService(Context ctx, long userId, int[] serviceIds, bool isRefresh = false);

        /// <summary>
        /// 取消订阅服务
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo UnSubscribeUserService(Context ctx, long userId, string serviceCode, bool isRefresh = false);

        /// <summary>
        /// 是否订阅服务
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo IsSubscribedService(Context ctx, long userId, int serviceId);

        /// <summary>
        /// 是否订阅服务
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo IsSubscribedService(Context ctx, long userId, string serviceCode);

        /// <summary>
        /// 获取用户订阅的HTML5云端服务卡片Id列表
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        List<int> GetSubscribedHtml5CardId(Context ctx, long userId);

        /// <summary>
        /// 由HTML5的卡片Id获取订阅的服务Id
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo<int> GetSubscribedServiceIdByHtml5CardId(Context ctx, int htmlCardId);

        /// <summary>
        /// This check exists only in a string-code form. It adds an isNow flag that defaults to
        /// false, and what the flag changes is left to the implementing service.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        ResultInfo IsOnlineSubscribedService(Context ctx, long userId, string serviceCode,bool isNow = false);
    }
}
