namespace Kingdee.BOS.Core.Objects
{
    /// <summary>
    /// IscApiAccesKey的返回值 解析类
    /// </summary>
    public class AccTokenData
    {
        /// <summary>
        /// 凭证
        /// </summary>
        public string access_token { get; set; }

        /// <summary>
        /// 请求状态
        /// </summary>
        public string success { get; set; }

        /// <summary>
        /// 错误的的代码
        /// </summary>
        public string error_code { get; set; }

        /// <summary>
        /// 错误描述
        /// </summary>
        public string error_desc { get; set; }

        /// <summary>
        /// AccessToken过期时间, 时间戳，单位为毫秒
        /// </summary>
        public long expire_time { get; set; }
    }
}
