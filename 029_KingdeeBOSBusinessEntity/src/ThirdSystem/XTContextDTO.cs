using Kingdee.BOS.JSON;

namespace Kingdee.BOS.BusinessEntity.ThirdSystem
{
    /// <summary>
    /// Sign-on context passed between calls, holding the token, identity and request details of one
    /// visit.
    /// </summary>
    public class XTContextDTO
    {
        /// <summary>
        /// 当前的Token信息
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// 企业eid
        /// </summary>
        public string EId { get; set; }

        /// <summary>
        /// 主Appid
        /// </summary>
        public string AppId { get; set; }

        /// <summary>
        /// 站点 CN_SPU1  CN_SPU2
        /// </summary>
        public string EntryRole { get; set; }

        /// <summary>
        /// OpenId
        /// </summary>
        public string OpenId { get; set; }

        /// <summary>
        /// UserName
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// token参数
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// 票据ID
        /// </summary>
        public string UserTicket { get; set; }

        /// <summary>
        /// 自建门户的AppId
        /// </summary>
        public string AgentId { get; set; }

        /// <summary>
        /// OEM的appid对应的点击时的Suiteid
        /// </summary>
        public string SuiteId { get; set; }

       /// <summary>
       /// Free-form extra attributes; unlike the string fields it holds a JSON object.
       /// </summary>
       public JSONObject Option { get; set; } 

        /// <summary>
        /// 时间戳
        /// </summary>
        public long Timestamp { get; set; }
        /// <summary>
        /// 随机数
        /// </summary>
        public string Nonce { get; set; }
    }
}
