namespace Kingdee.BOS.Mobile.Contract
{
    using global::Kingdee.BOS.Orm.DataEntity;
    using global::Kingdee.BOS.Rpc;
    using System.ServiceModel;

    /// <summary>
    /// 工具服务接口
    /// </summary>
    [ServiceContract]
    [RpcServiceError]
    public interface IToolsService
    {
        /// <summary>
        /// 配置检查
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="dataObject">要检查的信息</param>
        /// <returns>检查报告</returns>
        [OperationContract]
        [FaultContract(typeof(ServiceFault))]
        DynamicObject ConfigCheck(Context ctx, DynamicObject dataObject);
    }
}
