namespace Kingdee.BOS
{
    /// <summary>
    /// 微信公众号类型
    /// </summary>
    public enum WeiXinAccountType
    {
        /// <summary>
        /// 企业微信
        /// </summary>
        Enterprise = 0,

        /// <summary>
        /// 公众号
        /// </summary>
        Public = 1
    }
}
