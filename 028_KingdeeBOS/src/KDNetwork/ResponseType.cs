namespace Kingdee.BOS.KDNetwork
{
    /// <summary>
    /// Stream format a network call returns; Json is 0, Sharp is 1.
    /// </summary>
    public enum ResponseType
    {
        /// <summary>
        /// 返回Json格式流
        /// </summary>
        Json,

        /// <summary>
        /// 返回Sharp格式流
        /// </summary>
        Sharp,

        /// <summary>
        /// 不读取返回内容. 2 is the next free number, chosen without evidence.
        /// </summary>
        None = 2,

        /// <summary>
        /// 返回内容为纯文本. 3 is the next free number, chosen without evidence.
        /// </summary>
        ContentResponse = 3
    }
}
