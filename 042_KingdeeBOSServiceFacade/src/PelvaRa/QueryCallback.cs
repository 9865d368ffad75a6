using Kingdee.BOS.ServiceFacade.BrariRia;

namespace Kingdee.BOS.ServiceFacade.PelvaRa
{
    /// <summary>
    /// 异步调用返回回调
    /// </summary>
    /// <param name="result"></param>
    public delegate void QueryCallback(QueryResultInfo result, ProgressInfo progress);

    /// <summary>
    /// 服务会话模式(Session Module)
    /// </summary>
    public enum SessionModel
    {
        /// <summary>
        /// 每个客户端使用一个会话
        /// </summary>
        PerClient,
        /// <summary>
        /// 无会话，每次调用请求都不一致
        /// </summary>
        NoSession
    }
}
