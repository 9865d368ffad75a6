namespace Kingdee.BOS.LogPlatform
{
    /// <summary>
    /// WebAPI日志标记
    /// </summary>
    public enum WebApiLogType
    {
        /// <summary>
        /// 业务日志
        /// </summary>
        Business,

        /// <summary>
        /// 调试日志
        /// </summary>
        Debug,

        /// <summary>
        /// 错误日志
        /// </summary>
        Error,

        /// <summary>
        /// 请求数据
        /// </summary>
        ReqData
    }
}
