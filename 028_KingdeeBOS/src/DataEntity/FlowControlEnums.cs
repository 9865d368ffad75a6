namespace Kingdee.BOS.DataEntity
{
    /// <summary>
    /// 受控的资源
    /// </summary>
    public enum Enu_FlowCrlType
    {
        /// <summary>
        /// 存储空间
        /// </summary>
        Storage = 0,

        /// <summary>
        /// 流量
        /// </summary>
        Flow = 1
    }

    /// <summary>
    /// 限制类型
    /// </summary>
    public enum Enu_LimitType
    {
        /// <summary>
        /// 不限制
        /// </summary>
        None = 0,

        /// <summary>
        /// 超出，限制前通知
        /// </summary>
        Notice = 1,

        /// <summary>
        /// 已限速
        /// </summary>
        LimitedSpeed = 2,

        /// <summary>
        /// 不受限制
        /// </summary>
        NoLimit = 3,

        /// <summary>
        /// 不限制，但要通知
        /// </summary>
        NoLimit_Notice = 4,

        /// <summary>
        /// 限制并通知
        /// </summary>
        Limit_Notice = 5
    }

    /// <summary>
    /// 用量的更新方式（不设置时为增量）
    /// </summary>
    public enum Enu_FSUsedUpdateType
    {
        /// <summary>
        /// 增量：在原用量上累加
        /// </summary>
        Increment = 0,

        /// <summary>
        /// 覆盖：以本次用量替换原用量
        /// </summary>
        Overwrite = 1
    }
}
