namespace Kingdee.BOS.Mobile.Contract
{
    using global::Kingdee.BOS.Mobile.Push;
    using global::Kingdee.BOS.Orm.DataEntity;
    using global::Kingdee.BOS.Rpc;
    using System.ServiceModel;

    /// <summary>
    /// 推送服务接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IPushNotificationService
    {
        /// <summary>
        /// 注册企业应用
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataObject">企业应用信息</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void RegisterEnterPrice(Context ctx, DynamicObject dataObject);

        /// <summary>
        /// 推送
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="messages">推送消息体</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        void Send(Context ctx, PushMessage[] messages);
    }
}
