using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Apm
{
    /// <summary>
    /// 调度请求服务
    /// </summary>
    public interface IDispatcherRequestService
    {
        /// <summary>
        /// 异步发送请求
        /// </summary>
        /// <param name="requests"></param>
        void SendAsync(List<IDispatcherRequest> requests);

        /// <summary>
        /// 同步发送请求
        /// </summary>
        /// <param name="requests"></param>
        void Send(List<IDispatcherRequest> requests);
    }
}
