/*
 * Serves mobile workflow requests over HTTP: it reads the whole request body as UTF-8 JSON, looks
 * for a login context stored in session under "mobilecontext", and sends the "MethodName" value to
 * the matching HandlerProvider operation. _provider is built for each request from the HTTP
 * context, the session context and the parsed body, and it must exist before dispatch. A request
 * with no session context gets a JSON reply with success false and errorCode 4. An exception gets
 * a JSON reply with Result -1 and the exception message.
 */
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.SessionState;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 移动审核处理
    /// </summary>
    public class MobileServiceHandler : IHttpHandler, IRequiresSessionState
    {
        #region Constant
        // 操作类型
        private const string METHODNAME = "MethodName";
        #endregion

        /// <summary>
        /// Assigned in ProcessRequest just before dispatch and read only by WrokflowHandler.
        /// </summary>
        private HandlerProvider _provider;

        /// <summary>
        /// 由Http处理模块调用的入口点
        /// </summary>
        /// <param name="httpContext"></param>
        public void ProcessRequest(HttpContext httpContext)
        {
            try
            {
                //获取session身份信息
                var context = httpContext.Session["mobilecontext"] as Kingdee.BOS.Context;
                //reqObject即是插件传过来的json对象
                JSONObject reqObject = GetRequest(httpContext);
                // The body is parsed before this check, so an unparseable body lands in the catch
                // block even when no session context exists.
                if (context != null)
                {
                    // A request without MethodName returns here with nothing written to the
                    // response.
                    if (!reqObject.Keys.Contains(METHODNAME))
                        return;
                    //读取MethodName 该操作名称是插件中传过来的字符串
                    string methodName = reqObject[METHODNAME].ToString();
                    _provider = new HandlerProvider(httpContext, context, reqObject);
                    //根据传过来的方法名称，调用对应的方法
                    WrokflowHandler(methodName);
                }
                else
                {
                    JSONObject result = new JSONObject();
                    //在这里put api返回的数据
                    result.Put("success", false);
                    result.Put("error", ResManager.LoadKDString("未登录系统", "002406030017953", SubSystemType.BOS));
                    result.Put("errorCode", 4);
                    //将put进去的数据，返回给插件进行相关的操作
                    httpContext.Response.Write(result.ToJSONString());
                }
            }
            catch (Exception e)
            {
                //这里只是对异常的一个基础处理
                JSONObject result = new JSONObject();
                // This error reply uses Result and Message keys, not the success, error and
                // errorCode keys of the login failure, so callers must accept both shapes.
                result.Add("Result", -1);
                result.Add("Message", e.Message);
                httpContext.Response.Write(result.ToJSONString());
            }
        }

        /// <summary>
        /// 根据方法名称调用对应方法
        /// </summary>
        /// <param name="methodName">方法名称</param>
        private void WrokflowHandler(string methodName)
        {
            if (_provider == null)
                throw new NullReferenceException("_provider");
            // A method name that matches no case falls through silently and leaves the response
            // empty.
            switch (methodName)
            {
                case "AttachmentList":
                    _provider.AttachmentList();
                    break;
                case "GetAttachment":
                    _provider.GetAttachment();
                    break;
                case "RunningList":
                    _provider.RunningList();
                    break;
                case "AbortProcess":
                    _provider.AbortProcess();
                    break;
                case "CancelAssign":
                    _provider.CancelAssign();
                    break;
                case "ForwardAssign":
                    _provider.ForwardAssign();
                    break;
                case "GetUserList":
                    _provider.GetUserList();
                    break;
                case "GetPostList":
                    _provider.GetPostList();
                    break;
                case "GetAssignStatus":
                    _provider.GetAssignStatus();
                    break;
                case "GetNextHandleNode":
                    _provider.GetNextHandleNode();
                    break;
            }
        }

        #region 私有方法
        /// <summary>
        /// 读取请求内容
        /// </summary>
        /// <param name="ctx">Http上下文</param>
        /// <returns>Http请求内容</returns>
        private JSONObject GetRequest(HttpContext ctx)
        {
            string request = String.Empty;
            using (Stream stream = ctx.Request.InputStream)
            {
                // Stream length is a long; a body longer than Int32.MaxValue makes Convert.ToInt32
                // throw, and the exception is caught in ProcessRequest.
                int streamLength = Convert.ToInt32(stream.Length);
                byte[] streamArray = new byte[streamLength];
                stream.Read(streamArray, 0, streamLength);
                stream.Close();
                request = Encoding.UTF8.GetString(streamArray);
            }
            var reqObject = KDObjectConverter.DeserializeObject<JSONObject>(request);
            return reqObject;
        }
        #endregion

        #region IHttpHandler 成员

        public bool IsReusable
        {
            // Returning false makes ASP.NET create a new handler for each request, so _provider is
            // never shared between requests.
            get { return false; }
        }

        #endregion
    }
}
