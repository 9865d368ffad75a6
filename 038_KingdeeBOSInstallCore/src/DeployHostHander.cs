/*
 * Same request flow as CommonHostHander, chosen by HttpService for paths ending in
 * "CDPService.dep". It reads the UTF-8 JSON body, deserializes it into CommonHttpRequest, hands it
 * to RequestHander and writes the result as JSON. An empty body or no delegate yields the default
 * Code "0" reply, and any exception yields Code "-1" with the message. HttpService closes the
 * response afterwards.
 */
using System;
using System.Text;
using System.Net;
using Kingdee.BOS.JSON;
using System.IO;

namespace Kingdee.BOS.Install.Core
{
    public class DeployHostHander : HttpHandlerBase
    {
        public override void Process(HttpListenerContext ctx)
        {
            //处理terminal端发送的请求 未做授权验证
            this.ProcessRequest(ctx);
        }

        /// <summary>
        /// 请求处理
        /// </summary>
        /// <param name="ctx"></param>
        private void ProcessRequest(HttpListenerContext ctx)
        {
            // Kept outside the try so the catch can reuse it for the error reply.
            CommonHttpResponse response = new CommonHttpResponse();
            try
            {
                CommonHttpRequest request = null;
                ctx.Response.ContentType = "application/json";
                //跨域设置
                ctx.Response.AppendHeader("Access-Control-Allow-Origin", "*");//允许所有地址
                string requestStr = "";
                using (StreamReader sr = new StreamReader(ctx.Request.InputStream, System.Text.Encoding.UTF8))
                {
                    requestStr = sr.ReadToEnd();
                }
                // Without a body no request object exists, so the delegate is skipped and the
                // default reply is sent.
                if (!string.IsNullOrWhiteSpace(requestStr))
                {
                    request = KDObjectConverter.DeserializeObject<CommonHttpRequest>(requestStr);
                }
                //调用请求处理委托
                if (request != null && RequestHander != null)
                {
                    response = RequestHander(request);
                }
                //发送
                InternalResponse(ctx, response);
            }
            catch (Exception ex)
            {
                response.Code = "-1";
                response.Msg = string.Format("ProcessRequest Error--{0}", ex.Message);
                this.InternalResponse(ctx, response);
            }
        }

        /// <summary>
        /// 结果响应
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="cr"></param>
        private void InternalResponse(HttpListenerContext ctx, CommonHttpResponse cr)
        {
            byte[] buffer = Encoding.UTF8.GetBytes(KDObjectConverter.SerializeObject(cr));
            // This is the byte count of the UTF-8 encoding, which exceeds the character count
            // whenever non-ASCII text is present.
            ctx.Response.ContentLength64 = buffer.Length;
            ctx.Response.OutputStream.Write(buffer, 0, buffer.Length);
        }
    }
}
