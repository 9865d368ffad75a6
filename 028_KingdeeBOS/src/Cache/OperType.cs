namespace Kingdee.BOS.Cache
{
    /// <summary>
    /// 缓存调用处理的操作类型
    /// </summary>
    public enum OperType
    {
        /// <summary>
        /// 读取：命中则直接返回缓存，未命中则执行方法后写入缓存
        /// </summary>
        Get = 0,

        /// <summary>
        /// 写入：执行方法后清除相关缓存
        /// </summary>
        Put = 1,

        /// <summary>
        /// 删除：执行方法后清除相关缓存
        /// </summary>
        Remove = 2
    }
}
