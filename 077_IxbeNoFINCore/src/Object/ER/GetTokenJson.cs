/*
 * Carries the token request fields; with no JSON attributes, a serializer emits the property names
 * exactly as written, for example client_id.
 */
using Newtonsoft.Json;
using System;

namespace IxbeNo.FIN.Core.Object.ER
{
    /// <summary>
    /// 获取Token的请求参数
    /// </summary>
    public class GetTokenJson
    {
        public string client_id { get; set; }

        public string username { get; set; }

        public string password { get; set; }
        // 签名字符串
        public string sign { get; set; }

        public long timestamp { get; set; }
    }
}
