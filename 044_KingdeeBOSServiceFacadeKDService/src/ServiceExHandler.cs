/*
 * Turns a failure into the HTTP response. A ServiceException's Code becomes the status code, while
 * any other exception is logged and answered with 500. Both paths send the message wrapped as a
 * client action in JSON.
 */
using System;
using System.Web;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceFacade.PelvaRa;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx.ServiceHandle.ExceptionsHandler
{
    /// <summary>
    /// 异常应答：状态码为服务异常的 Code（其他异常 500），正文为显示该消息的客户端动作
    /// </summary>
    public class ServiceExHandler
    {
        public static void HandleServiceEx(string format, WebContext webCtx, ServiceException ex)
        {
            Write(webCtx, ex.Code, ex.Message);
        }

        public static void HandleEx(string format, WebContext webCtx, Exception ex)
        {
            Logger.Error("BOS", ex.Message, ex);
            Write(webCtx, 500, ex.Message);
        }

        private static void Write(WebContext webCtx, int statusCode, string message)
        {
            HttpResponse response = webCtx.Context.Response;
            // Clearing drops any output buffered before the failure, so the body holds only the
            // message action.
            response.Clear();
            response.StatusCode = statusCode;
            response.ContentType = "application/json";
            response.Write(CommUtils.WrapMessageAction(message));
        }
    }
}
