using Kingdee.BOS.Authentication.DC;
using Kingdee.BOS.Configuation.EncryptConfiguration;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// Plain holder. Nothing here keeps Success, HexCode and Message consistent, so whoever fills
    /// it must do so.
    /// </summary>
    public class AuthResult
    {
        /// <summary>
        /// 返回错误码
        /// 5位16进制错误码： 
        /// 第一位表示子系统: 返回999表示是参数或者其它无法判断子系统的错误
        /// 第2,3位是错误类型
        /// 第4,5位是每个错误类型下定义的错误序号
        /// </summary>
        public string HexCode { get; set; }

        /// <summary>
        /// 返回给预登陆过程调用者的错误信息，字符类型，一定返回中文错误提示，如果没有中文错误提示，返回错误码
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 表示认证是否成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 认证时返回额外信息，以object 的形式传输，这样可以传输任意 类型的信息
        /// 如果DT平台返回VoucherID，那么这个ReturnValue必须时VoucherID类型，如果返回的VoucherList，那么这个ReturnValue 就必须是
        /// List&lt;VoucherID&gt;
        /// </summary>
        public object ReturnValue { get; set; }
    }
}

namespace Kingdee.BOS.Authentication.CA
{
    /// <summary>
    /// 电子认证（以前叫CA认证）用户证书信息，（以后可能会有多种可选的签名机制）
    /// </summary>
    public class CertificateInfo
    {
        /// <summary>
        /// 电子认证用户证书实体
        /// </summary>
        public System.Security.Cryptography.X509Certificates.X509Certificate Certificate { get; set; }
    }
    /// <summary>
    /// 签名的完整信息
    /// </summary>
    public class CASignDataInfo
    {
        /// <summary>
        /// Both are plain strings. Nothing here checks their format or that they belong together.
        /// </summary>
        public string RawSignData { get; set; }
        public string SignedData { get; set; }
    }
}
