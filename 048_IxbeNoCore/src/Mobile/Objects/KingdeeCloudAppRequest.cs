namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// Content is the encrypted JSON string, and Sign is computed over that encrypted value.
    /// </summary>
    public class KingdeeCloudAppRequest
    {
        /// <summary>
        /// 业务参数json格式，AES加密, 默认UTF8编码的字符串
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 使用签名工具-对content值签名
        /// </summary>
        public string Sign { get; set; }
    }
}
