namespace Kingdee.BOS.TCP
{
    /// <summary>
    /// Tcp访问返回的编码
    /// </summary>
    public enum TCPResultCode
    {
        /// <summary>
        /// 失败
        /// </summary>
        Fail = 0,

        /// <summary>
        /// 成功
        /// </summary>
        Success = 1
    }
}
