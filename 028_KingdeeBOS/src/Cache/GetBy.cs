namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// 按标签取缓存的匹配方式
    /// </summary>
    public enum GetBy
    {
        /// <summary>
        /// 带有任一标签
        /// </summary>
        Any = 0,

        /// <summary>
        /// 带有全部标签
        /// </summary>
        All = 1,

        /// <summary>
        /// 带有该标签（只给一个标签时与Any相同）
        /// </summary>
        Tag = 2
    }
}
