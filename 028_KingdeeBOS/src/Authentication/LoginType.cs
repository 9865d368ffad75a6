namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 登录类型
    /// </summary>
    public enum LoginType
    {
        /// <summary>
        /// 普通登录（校验密码），缺省值
        /// </summary>
        Normal = 0,

        /// <summary>
        /// 受信登录（由受信任的调用方代为登录）
        /// </summary>
        TrustedLogin = 1
    }
}
