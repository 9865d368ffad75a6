using System;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx.Manager
{
    /// <summary>
    /// 请求处理的调度
    /// </summary>
    public class RequestExtractorQueueManager
    {
        /// <summary>
        /// Runs the processing of the request on the calling (request) thread.
        /// </summary>
        public static void RunExtractor(WebContext ctx, RequestExtractor requestExtractor, Action<WebContext, RequestExtractor> process)
        {
            process(ctx, requestExtractor);
        }
    }
}
