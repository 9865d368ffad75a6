using System;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    /// <summary>
    /// Caller identity for signed requests. The timestamp is a string, and its format has to match
    /// what the signature was built over.
    /// </summary>
    public class IdentityInfo
    {
        /// <summary>
        /// 商家唯一身份ID
        /// </summary>
        public string client_id { get; set; }

        /// <summary>
        /// 请求的时间戳
        /// </summary>
        public string timestamp { get; set; }

        /// <summary>
        /// 加密后的签名信息
        /// </summary>
        public string signature { get; set; }
    }
}
