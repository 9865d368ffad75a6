/*
 * Replies to every request with the fixed one-byte UTF-8 body "1", ignoring the request and
 * leaving the response for HttpService to close.
 */
using System.Text;
using System.Net;

namespace Kingdee.BOS.Install.Core
{
    public class GetDeployVersionHander : HttpHandlerBase
    {
        public override void Process(HttpListenerContext ctx)
        {
            byte[] buffer = Encoding.UTF8.GetBytes("1");
            ctx.Response.ContentLength64 = buffer.Length;
            ctx.Response.OutputStream.Write(buffer, 0, buffer.Length);
        }
    }
}
