using System.Text;
using System.Web;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// 请求的 web 上下文；服务的应答先缓存于此，由 Flush 写入响应
    /// </summary>
    public class WebContext
    {
        private StringBuilder output;

        public WebContext(HttpContext context)
        {
            this.Context = context;
        }

        public HttpContext Context { get; private set; }

        internal void Write(string text)
        {
            if (this.output == null)
            {
                this.output = new StringBuilder();
            }
            this.output.Append(text);
        }

        /// <summary>
        /// Writes the buffered answer to the response as JSON; does nothing when nothing is buffered.
        /// </summary>
        public void Flush()
        {
            if (this.output == null)
            {
                return;
            }
            string text = this.output.ToString();
            this.output = null;
            this.Context.Response.ContentType = "application/json";
            this.Context.Response.Write(text);
        }
    }
}
