/*
 * Synchronous HTTP handler for service requests: ProcessRequest builds a RequestExtractor and a
 * WebContext and passes both, with ProcessRequestInternal, to
 * RequestExtractorQueueManager.RunExtractor. ProcessRequestInternal runs ExecuteRequest, turns a
 * ServiceException or any other exception into an error response in the request's format, and
 * after success or failure flushes the WebContext and completes the request. ExecuteRequest
 * dispatches only paths that UriUtils.Validate accepts and otherwise throws a 404.
 */
using System;
using System.Web;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceFacade.BrariRia;
using Kingdee.BOS.Util;
using Kingdee.BOS.Performance;
using Kingdee.BOS.JSON;
using Kingdee.BOS.ServiceFacade.KDServiceFx.Infrastructure;
using Kingdee.BOS.ServiceFacade.KDServiceFx.Manager;
using Kingdee.BOS.ServiceFacade.KDServiceFx.ServiceHandle;
using Kingdee.BOS.ServiceFacade.KDServiceFx.ServiceHandle.ExceptionsHandler;
using Kingdee.BOS.Cache;
using Kingdee.BOS.ServiceFacade.PelvaRa;


namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// BOS 请求处理器
    /// </summary>
    public class KDSVCHandler : IHttpHandler, System.Web.SessionState.IRequiresSessionState
    {
        #region properties

        /// <summary>
        /// False makes ASP.NET create a new handler instance for each request instead of reusing
        /// one.
        /// </summary>
        public bool IsReusable { get { return false; } }

        #endregion

        public void ProcessRequest(HttpContext context) {
            
            var reqExtractor = RequestExtractor.Create(context.Request);

            var ctx = new WebContext(context);

            RequestExtractorQueueManager.RunExtractor(ctx,reqExtractor, ProcessRequestInternal);
        }
       
        protected void ProcessRequestInternal(WebContext webCtx, RequestExtractor requestExtractor)
        {
            var context = webCtx.Context;

            try
            {
                ExecuteRequest(webCtx, requestExtractor);
            }
            catch (ServiceException ex)
            {
                // ServiceException is caught before the general Exception branch so service errors
                // get their own handling.
                ServiceExHandler.HandleServiceEx(requestExtractor.Format, webCtx, ex);
                context.Response.End();    //终止请求，如果捕获异常，会隐式调用 Response.Flush()，输出已缓冲的内容到Response.
            }
            catch (Exception ex)
            {
                ServiceExHandler.HandleEx(requestExtractor.Format, webCtx, ex);
                context.Response.End();    //终止请求，如果捕获异常，会隐式调用 Response.Flush()，输出已缓冲的内容到Response.
            }
            finally
            {
                // Runs after success or either error branch, so buffered output is always written
                // before the request is completed.
                webCtx.Flush();
                if (context.ApplicationInstance != null){
                    context.ApplicationInstance.CompleteRequest(); //阻止调用其他模块  End() 方法有类似的功能不过会一直等待执行完成线程中杀掉线程，
                }
            }
        }

        protected virtual void ExecuteRequest(WebContext ctx, RequestExtractor requestExtractor)
        {
            var path = ctx.Context.Request.AppRelativeCurrentExecutionFilePath;
            var isfined = UriUtils.Validate(path);

            if (isfined){
                RequestExcuteRuntime.StartRequest(requestExtractor, ctx);
                // Status 200 is set only after StartRequest returns without throwing.
                ctx.Context.Response.StatusCode = 200;
                return;
            }
            // The thrown exception is caught by ProcessRequestInternal, which writes the error
            // response.
            throw ServiceExceptions.Http404(String.Format(ResManager.LoadKDString("URL：{0}不正确", "002514030015520", SubSystemType.BOS), path));
        }
    }
}
