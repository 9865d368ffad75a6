namespace Kingdee.BOS.Core.DynamicService
{
    /// <summary>
    /// 动态服务控制器
    /// </summary>
    public interface IServiceController
    {
        /// <summary>
        /// 动态服务模型,其中包含所有服务方法的描述
        /// </summary>
        DynamicServiceModel ServiceModel { get; set; }

        /// <summary>
        /// 服务调度方法
        /// </summary>
        /// <param name="session">当前会话</param>
        /// <param name="request">服务请求参数</param>
        /// <returns>返回一个可被Json序列化的object</returns>
        object Invoke(object session, object request);
    }
}
