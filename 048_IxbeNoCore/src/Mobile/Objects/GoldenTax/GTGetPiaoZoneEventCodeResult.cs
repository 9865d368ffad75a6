namespace IxbeNo.Core.Mobile.Objects.GoldenTax
{
    /// <summary>
    /// 获取企业在票之家/票额度CID请求授权 结果
    /// </summary>
    public class GTGetPiaoZoneEventCodeResult : GTBaseResult
    {
        /// <summary>
        /// eventCode
        /// </summary>
        public string event_code { set; get; }

        /// <summary>
        /// 令牌类型
        /// </summary>
        public string token_type { set; get; }

        /// <summary>
        /// 有效期
        /// </summary>
        public int expires_in { set; get; }
    }
}
