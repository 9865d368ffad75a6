/*
 * Base type for the handlers HttpService dispatches to. Process does nothing by default,
 * RequestHander is an optional delegate that HttpService assigns, and IsReusable returning true
 * lets one cached instance serve every request.
 */
using System.Net;

namespace Kingdee.BOS.Install.Core
{
    /// <summary>
    /// 资源请求类（与ASP.NET中的IHttpHandler保持一样的机制，提高流畅性）
    /// </summary>
    public class HttpHandlerBase
    {
        /// <summary>
        /// 请求
        /// </summary>
        public System.Func<CommonHttpRequest, CommonHttpResponse> RequestHander;

        /// <summary>
        /// 是否可以重用
        /// </summary>
        public virtual bool IsReusable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 初始化请求
        /// </summary>
        /// <param name="ctx"></param>
        public virtual void Process(HttpListenerContext ctx)
        { }
    }
}
