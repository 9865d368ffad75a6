namespace IxbeNo.Core.Mobile.Objects.GoldenTax
{
    /// <summary>
    /// 获取客户端访问金税票账通授权 结果
    /// </summary>
    public class GTGetPiaoZoneAccessTokenResult : GTBaseResult
    {
        /// <summary>
        /// 加密使用的key，根据云平台和私有云有所不同<br/>
        /// 云平台返回内容：base64编码后的16位密钥<br/>
        /// 私有云返回内容：base64编码后的3DES密钥<br/>
        /// 备注：私有版本返回的数据是翻倍了
        /// </summary>
        public string access_token { set; get; }

        /// <summary>
        /// 令牌类型
        /// </summary>
        public string token_type { set; get; }

        /// <summary>
        /// access_token 有效期
        /// </summary>
        public string expires_in { set; get; }
    }
}
