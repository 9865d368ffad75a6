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
        Sharp
    }
}
