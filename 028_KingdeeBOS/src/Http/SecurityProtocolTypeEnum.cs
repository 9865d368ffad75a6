using System;
using System.Net;

namespace Kingdee.BOS.Http
{
    /// <summary>
    /// TLS协议类型
    /// </summary>
    [Flags]
    public enum SecurityProtocolTypeEnum
    {

        /// <summary>
        /// SSL3协议
        /// </summary>
        Ssl3 = SecurityProtocolType.Ssl3,

        /// <summary>
        /// TLS1.0协议
        /// </summary>
        Tls = SecurityProtocolType.Tls,

        /// <summary>
        /// TLS1.1协议
        /// </summary>
        Tls11 = SecurityProtocolType.Tls11,

        /// <summary>
        /// TLS1.2协议
        /// </summary>
        Tls12 = SecurityProtocolType.Tls12
    }
}
