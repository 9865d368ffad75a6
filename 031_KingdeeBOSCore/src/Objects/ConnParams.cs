/*
 * Connection settings for the integration platform: the base URL, the tenant and account, the app
 * ID and secret, the language, and the platform user with its type.
 */
using System;

namespace Kingdee.BOS.Core.Objects
{
    /// <summary>
    /// Apart from BaseUrl these values match the AccessTokenReqParam arguments, but nothing here
    /// copies between them. Language and UserType have no defaults in this class.
    /// </summary>
    [Serializable]
    public class ConnParams
    {
        /// <summary>
        /// URL地址【集成平台地址】
        /// </summary>
        public string BaseUrl { get; set; }
        /// <summary>
        /// 授权租户id【租户Id】
        /// </summary>
        public string TenantId { get; set; }
        /// <summary>
        /// 租户账套ID
        /// </summary>
        public string AccountId { get; set; }
        /// <summary>
        /// 租户账套名称
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// 应用ID
        /// </summary>
        public string AppId { get; set; }
        /// <summary>
        /// 应用密钥
        /// </summary>
        public string AppSecuret { get; set; }
        /// <summary>
        /// 语言区
        /// </summary>
        public string Language { get; set; }
        /// <summary>
        /// 集成平台账号
        /// </summary>
        public string User { get; set; }
        /// <summary>
        /// 集成平台账号类型
        /// </summary>
        public string UserType { get; set; }
    }
}
