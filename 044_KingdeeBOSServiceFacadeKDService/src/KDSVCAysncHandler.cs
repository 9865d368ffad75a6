/*
 * Asynchronous HTTP entry point: BeginProcessRequest parses the request into a RequestExtractor,
 * then CreateTask hands a work item, with the request id, to RequestTaskPool. When that work item
 * runs, it posts the same processing used by the synchronous KDSVCHandler back onto the
 * synchronization context captured when the request began.
 */
using System;
using System.Web;
using System.Threading;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx{
    /// <summary>
    /// 异步请求,先异步取数据，后执行返回结果
    /// </summary>
    public  class KDSVCAysncHandler : KDSVCHandler, IHttpAsyncHandler{
        public IAsyncResult BeginProcessRequest(HttpContext context, AsyncCallback cb, object extraData){
            
            RequestExtractor requestExtractor = RequestExtractor.Create(context.Request);

            return CreateTask(new WebContext(context), cb, requestExtractor);
        }

        protected virtual IAsyncResult CreateTask(WebContext context, AsyncCallback cb,RequestExtractor requestExtractor)
        {
            // Captured on the request thread, because Current on the pool thread that later runs
            // the lambda can be a different context.
            var mySyncContext = SynchronizationContext.Current;
            return RequestTaskPool.StartWebTask(context, requestExtractor.RequestId, cb, () => {
                mySyncContext.Post((obj) => {
                    ProcessRequestInternal(context, requestExtractor);
                }, null);
            }, false);
        }

        /// <summary>
        /// Nothing is collected here; the response is written and the request completed inside
        /// ProcessRequestInternal.
        /// </summary>
        public void EndProcessRequest(IAsyncResult result)
        {

        }
    }
}
