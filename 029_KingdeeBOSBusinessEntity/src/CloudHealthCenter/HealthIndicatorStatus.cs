namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// 异常情况
    /// </summary>
    public enum HealthIndicatorStatus
    {
        /// <summary>
        /// 不能确定
        /// </summary>
        UnKnow = -1,

        /// <summary>
        /// 正常
        /// </summary>
        Nomal = 0,

        /// <summary>
        /// 敏感
        /// </summary>
        Warning,

        /// <summary>
        /// 严重
        /// </summary>
        Serious,

        /// <summary>
        /// 非常严重
        /// </summary>
        VerySerious
    }
}
