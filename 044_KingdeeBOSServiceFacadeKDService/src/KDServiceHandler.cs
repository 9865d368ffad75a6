using System;
using System.Web;
using System.Web.SessionState;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceFacade.KDServiceFx.Batch;
using Kingdee.BOS.Log;
using Kingdee.BOS.Cache;
#if NETFX_40
using System.Runtime.ExceptionServices;
#endif

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    #region cusutom http handler

    /// <summary>
    /// 自定义一个httphandler 处理.kdsvc 扩展名请求
    /// </summary>
    public class KDServiceHandler : IHttpHandlerFactory, IRequiresSessionState
    {
        #region IHttpHandlerFactory 成员

        public IHttpHandler GetHandler(HttpContext context, string requestType, string url, string pathTranslated)
        {
            // 返回真正的http handler 来处理请求
            if (url.EndsWith("_pr_.kdsvc"))
                return new ProgressReportHandler();
            else if (url.EndsWith("_prs_.kdsvc"))
                return new StreamedProgressReportHandler();
            else if (url.StartsWith("/a"))
                return new KDSVCAysncHandler();
            else
                return new KDSVCHandler();
        }

        #endregion

        public void ReleaseHandler(IHttpHandler handler)
        {
        }
    }
    #endregion
}
