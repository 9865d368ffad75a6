/*
 * Request body with the same fields as ThirdSysLoginInfo, but with every scalar field typed as a
 * string.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.BusinessEntity.ThirdSystem
{
    public class ThirdSysUserRequest
    {
        public string entryrole { get; set; }
        public string appid { get; set; }
        public string agentid { get; set; }
        /// <summary>
        /// timestamp is a string here, while ThirdSysLoginInfo uses a long, so a value must be
        /// parsed when copying between them.
        /// </summary>
        public string timestamp { get; set; }
        public string nonce { get; set; }
        public string userticket { get; set; }
        public string accesstoken { get; set; }
        public string token { get; set; }
        public JSONObject option { get; set; }
        public string suiteid { get; set; }
    }
}
