namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 对象序列化类型
    /// </summary>
    public enum FormatterType
    {
        /// <summary>
        /// 二进制序列化
        /// </summary>
        BinaryFormatter,

        /// <summary>
        /// 契约序列化
        /// </summary>
        NetDataContract,

    }
}
