using Kingdee.BOS.Cache;

namespace Kingdee.BOS.Contracts.DistributedMessage
{
    /// <summary>
    /// 缓存接口
    /// </summary>
    public interface ICachedDistributedMessageService
    {
        /// <summary>
        /// 将消息发布到公共缓存服务，由缓存服务广播到ls服务器
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="name">消息名称</param>
        /// <param name="strParas">消息参数，采取json.net方式序列化的字符串</param>
        void PublishHandleMessage(Context ctx, string name, string strParas);
        /// <summary>
        /// 更新公共缓存对象
        /// </summary>
        /// <param name="cacheItem"></param>
        void UpdateCacheObject(UpdateCacheObject cacheItem);
    }
}
