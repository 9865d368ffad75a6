using System;

namespace Kingdee.BOS.Performance.Common
{
    /// <summary>
    /// 说明：从事务上下文的采集参数中取出RPC请求的统计信息
    /// </summary>
    public interface IRPCPerfParameterExtractor
    {
        /// <summary>
        /// 请求的总字节数
        /// </summary>
        Int64 ExtractRequestTotalBytes();

        /// <summary>
        /// 响应的总字节数
        /// </summary>
        Int64 ExtractResponseTotalBytes();

        /// <summary>
        /// 远程接口名称
        /// </summary>
        String ExtractRemoteInterface();
    }

    /// <summary>
    /// 性能事件的类型
    /// </summary>
    public enum PerfEventType
    {
        /// <summary>
        /// 未设置
        /// </summary>
        None,
        /// <summary>
        /// 基于OP的RPC请求事件
        /// </summary>
        RPCEvent,
        /// <summary>
        /// WebUI请求事件
        /// </summary>
        WebUIEvent
    }
}
