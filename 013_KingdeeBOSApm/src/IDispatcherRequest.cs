/*
 * Common type of every queued request; each one exposes a DbInfo.
 */
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// 调度请求
    /// </summary>
    [JsonWithInstClassName]
    public interface IDispatcherRequest
    {
        IDbInfo DbInfo { get; set; }
    }
}
