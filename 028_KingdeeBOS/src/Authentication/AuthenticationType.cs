namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 登录认证方式
    /// </summary>
    public enum AuthenticationType
    {
        /// <summary>
        /// 默认（用户名密码）
        /// </summary>
        Default = 0,

        /// <summary>
        /// 集成认证
        /// </summary>
        Integrated = 1,

        /// <summary>
        /// 第三方系统
        /// </summary>
        Third = 2,

        /// <summary>
        /// 云之家
        /// </summary>
        XT = 3,

        /// <summary>
        /// 云平台
        /// </summary>
        CloudPlat = 4,

        /// <summary>
        /// 第三方应用密钥
        /// </summary>
        AppSecret = 5,

        /// <summary>
        /// PDD
        /// </summary>
        PDD = 6
    }
}
