namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 凭据类别（与AuthenticationType的取值对应）
    /// </summary>
    public enum AuthenticateType
    {
        /// <summary>
        /// 用户名和密码
        /// </summary>
        Password = 0
    }
}
