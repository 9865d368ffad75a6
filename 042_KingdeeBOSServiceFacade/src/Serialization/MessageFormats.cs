namespace Kingdee.BOS.ServiceFacade
{
    /// <summary>
    /// 服务参数与返回值的报文格式（以整数值与服务端交换，见 SerializerManager.KDSVCDefaultFormat）
    /// </summary>
    public enum MessageFormats
    {
        /// <summary>
        /// 二进制序列化后的 Base64 文本
        /// </summary>
        Binary = 0,
        /// <summary>
        /// KingdeeXMLPack 包装的 XML
        /// </summary>
        Xml = 1,
        /// <summary>
        /// JSON（平台的 JSON 转换器）
        /// </summary>
        Json = 2,
        /// <summary>
        /// 同 Json
        /// </summary>
        JSON = Json,
        /// <summary>
        /// 带类型标签的 JSON（KDSVC 新程序）
        /// </summary>
        KDSVCJson = 3,
        /// <summary>
        /// JSON 压缩后的 Base64 文本
        /// </summary>
        Kingdee2ZipString = 4
    }
}
