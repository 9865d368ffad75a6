/*
 * Same data as the cache-change args, used for cache-loaded events. Here the value is required
 * while the id stays optional.
 */
namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 客户端缓存加载成功之后的事件
    /// </summary>
    public class MobileClientCacheLoadedEventArgs : MobileClientCacheEventArgs
    {
        public MobileClientCacheLoadedEventArgs(string key,
            object value, string id = null) : base(key, value, id)
        { 

        }
    }
}
