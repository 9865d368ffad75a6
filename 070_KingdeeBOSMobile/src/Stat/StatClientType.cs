namespace Kingdee.BOS.Mobile.Stat
{
    /// <summary>
    /// 客户端类型
    /// </summary>
    public enum StatClientType
    {
        /// <summary>
        /// 全部
        /// </summary>
        All = 0,
        /// <summary>
        /// 移动
        /// </summary>
        Mob = 1,
        /// <summary>
        /// PC
        /// </summary>
        PC = 2,
    }
}
