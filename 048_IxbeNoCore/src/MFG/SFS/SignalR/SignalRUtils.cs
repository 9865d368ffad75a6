/*
 * Provides the SignalR hub settings and the call that tells a mobile view to connect. GetHubUrl
 * reads the SignalRServiceUrl app setting and otherwise builds a URL from the request host on port
 * 1550. GetHubName returns a fixed name. ConnectSignalR sends the URL, name and group key from a
 * SignalRConnectParam to the client as a connectSignalR action.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Util;
using System;
using System.Web;

namespace IxbeNo.Core.MFG.SFS.SignalR
{
    /// <summary>
    /// SignalR的工具类
    /// </summary>
    public class SignalRUtils
    {
        /// <summary>
        /// 获取Hub的Url
        /// </summary>
        /// <returns></returns>
        public static string GetHubUrl()
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                // Outside a request HttpContext.Current is null, so a context stored in the
                // runtime cache under SignalRContext is tried instead.
                context = HttpRuntime.Cache.Get("SignalRContext") as HttpContext;
            }

            string url = string.Empty;
            if (KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["SignalRServiceUrl"] != null)
            {
                url = Convert.ToString((KDConfiguration.Current.CommonConfiguration.AppSettings).Settings["SignalRServiceUrl"].Value);
            }

            try
            {
                if (url.IsNullOrEmptyOrWhiteSpace())
                {
                    url = "http://" + context.Request.Url.Host + ":1550";
                }
                else if (url.Contains("localhost"))
                {
                    url = url.Replace("localhost", context.Request.Url.Host);
                }

                return url;
            }
            catch (Exception)
            {
                // Any exception in this block, such as a null context when no request or cached
                // context exists, gives the localhost default.
                return $"http://localhost:1550";
            }
        }

        /// <summary>
        /// 获取Hub的名称
        /// </summary>
        /// <returns></returns>
        public static string GetHubName()
        {
            return "SFSSignalrHub";
        }

        /// <summary>
        /// 连接SignalR服务端Hub
        /// </summary>
        /// <param name="view"></param>
        /// <param name="param"></param>
        public static void ConnectSignalR(IMobileView view, SignalRConnectParam param)
        {
            JSONObject data = new JSONObject();
            data.Add("hubUrl", param.HubUrl);
            data.Add("hubName", param.HubName);
            data.Add("groupKey", param.GroupKey);
            (view as IDynamicFormView).AddAction("connectSignalR", data);
            Logger.Debug("SignalRUtils.ConnectSignalR", $"view: {(view as IDynamicFormView).BusinessInfo.GetForm().Id}, param: {data.ToJSONString()}");
        }
    }
}
