namespace IxbeNo.Core.Mobile.Objects.GoldenTax
{
    /// <summary>
    /// 金税接口票据查验请求实体
    /// </summary>
    public class PiaoListRequestPara
    {
        /// <summary>
        /// 票账通clientId
        /// </summary>
        public string client_id { get; set; }
        /// <summary>
        /// 请求类型
        /// </summary>
        public string type => "EXPENSE_SERIALNO_QUERY";
        /// <summary>
        /// 请求body
        /// </summary>
        public PiaoDetailData data { get; set; }

        /// <summary>
        /// 数据加密方式: <br/>
        /// 0：不加密  <br/>
        /// 1：使用access_token加密  <br/>
        /// 2：使用default_key加密   <br/>
        /// 3：使用b2b_default_key加密  <br/>
        /// b2b_key、default_key需要金税提供,需要联系微信的运营
        /// </summary>
        public int encType { get; set; }

        /// <summary>
        /// 签名
        /// </summary>
        public string sign { get; set; }

        /// <summary>
        /// 百位时间戳， 60秒内有效
        /// </summary>
        public string timestamp { get; set; }
    }
}
