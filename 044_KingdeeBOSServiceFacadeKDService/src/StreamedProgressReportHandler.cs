/*
 * Async handler for progress reports: BeginProcessRequest lets the inherited StartRequest supply a
 * task and WebContext, then returns the IAsyncResult from starting that task's progress report
 * with the ASP.NET callback.
 */
using System;
using System.Web;
using Kingdee.BOS.Orm;
using Kingdee.BOS.ServiceFacade.KDServiceFx.Batch;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// 流化进度报告处理类，主要处理返回进度信息
    /// </summary>
    public class StreamedProgressReportHandler: ProgressReportHandler, IHttpAsyncHandler
    {
       


        public IAsyncResult BeginProcessRequest(HttpContext ctx,AsyncCallback cb, object extraData)
        {
            IAsyncResult ret = null;
            base.StartRequest(ctx, (t,webCtx) => {
                ret=t.StartReportProgress(cb);
            });
            // This is still null if StartRequest does not invoke the callback before it returns.
            return ret;
        }
      
        public void EndProcessRequest(IAsyncResult result)
        {

        }
    }
}
