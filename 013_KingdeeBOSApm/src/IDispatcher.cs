using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// 调度接口：主要分派给调度队列
    /// </summary>
    public interface IDispatcher
    {
        /// <summary>
        /// 调度方法: 将请求放到队列中
        /// </summary>
        /// <param name="dispatcherContext"></param>
        /// <returns></returns>
        bool Dispatch(IDispatcherContext dispatcherContext);

        /// <summary>
        /// 调度方法-批量: 将请求批量放到队列中
        /// </summary>
        /// <param name="dispatcherRequests">请求集合</param>
        /// <returns></returns>
        bool Dispatch(List<IDispatcherRequest> dispatcherRequests);
    }
}
