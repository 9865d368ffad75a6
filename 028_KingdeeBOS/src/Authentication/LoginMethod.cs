namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 登录方式
    /// </summary>
    public enum LoginMethod
    {
        /// <summary>
        /// 账号密码（密码由客户端代理加密）
        /// </summary>
        AccountPassword = 0,

        /// <summary>
        /// 账号密码，密码已由调用方加密
        /// </summary>
        AccountPasswordEncrypt = 1
    }
}
