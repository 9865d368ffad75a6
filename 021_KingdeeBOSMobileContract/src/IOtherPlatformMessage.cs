namespace Kingdee.BOS.Mobile.Contract
{
    using global::Kingdee.BOS.Mobile.DataEnties;
    using global::Kingdee.BOS.Rpc;
    using System.ServiceModel;

    /// <summary>
    /// 其他平台接收接收消息接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IOtherPlatformMessage
    {
        /// <summary>
        /// 发送消息
        /// </summary>
        ///<param name="message">移动端消息格式（历史原因SendMessage被阿里云用了，改为Send）</param>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        MobileResponse Send(Context ctx, MobileMessage message);
    }
}
