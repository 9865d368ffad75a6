namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// Redis缓存管理器
    /// </summary>
    public interface IRCacheManager : IKCacheManager
    {
        /// <summary>
        /// 与Redis上的区域版本同步：版本变了（别的服务器改过该区域）就清掉本地副本
        /// </summary>
        void UpdateVersion();
    }
}
