using System;
using System.Web;
using System.Web.SessionState;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx.Batch
{
    /// <summary>
    /// 进度报告处理类（*_pr_.kdsvc）：应答 rid 所指的异步请求是否已结束（true/false）
    /// </summary>
    public class ProgressReportHandler : IHttpHandler, IRequiresSessionState
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            this.StartRequest(context, (t, webCtx) =>
            {
                webCtx.Write(t.IsCompleted ? "true" : "false");
                webCtx.Flush();
            });
        }

        /// <summary>
        /// Finds the task of the request's rid and hands it on with the request's web context.
        /// </summary>
        protected void StartRequest(HttpContext ctx, Action<WebTask, WebContext> action)
        {
            RequestExtractor requestExtractor = RequestExtractor.Create(ctx.Request);
            action(RequestTaskPool.GetTask(requestExtractor.RequestId), new WebContext(ctx));
        }
    }
}
