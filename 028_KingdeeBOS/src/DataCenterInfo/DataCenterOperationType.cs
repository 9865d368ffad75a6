namespace Kingdee.BOS.DataCenterInfo
{
    /// <summary>
    /// 数据中心的创建方式
    /// </summary>
    public enum DataCenterOperationType
    {
        /// <summary>
        /// 新建
        /// </summary>
        Create = 0,

        /// <summary>
        /// 恢复
        /// </summary>
        Restore = 1,

        /// <summary>
        /// 注册已有数据库
        /// </summary>
        Register = 2,

        /// <summary>
        /// 升级
        /// </summary>
        Upgrade = 3
    }
}
