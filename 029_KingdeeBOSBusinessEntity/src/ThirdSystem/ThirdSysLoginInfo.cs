/*
 * Carries the parameters of a passwordless login from a third-party system: app and agent IDs, a
 * timestamp and nonce, tickets and tokens, a suite ID, an entry role and a free-form JSON option.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.BusinessEntity.ThirdSystem
{
    /// <summary>
    /// 简道云免密登录
    /// </summary>
    public class ThirdSysLoginInfo
    {
        /// <summary>
        /// 三方系统idFK
        /// </summary>
        public string appid { get; set; }
        /// <summary>
        /// 当前访问企业微信的id 一般来说使用的企业微信
        /// </summary>
        public string agentid { get; set; }
        /// <summary>
        /// 时间戳 
        /// </summary>
        public long timestamp { get; set; }
        /// <summary>  
        /// 防止重复提交
        /// </summary>
        public string nonce { get; set; }
        /// <summary>
        /// timestamp is a long here but a string in ThirdSysUserRequest, so mapping between the two
        /// types needs a parse.
        /// </summary>
        public string userticket { get; set; }
        public string accesstoken { get; set; }
        /// <summary>
        /// option is null unless it is set.
        /// </summary>
        public JSONObject option { get; set; }
        public string suiteid { get; set; }
        public string token { get; set; }
        public string entryrole { get; set; }
    }
}
