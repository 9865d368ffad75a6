/*
 * Builds JSON descriptors for a client-side HTTP call and hands them to a form view. Either
 * builder fills a new JSONObject with the URL, callback flag, event name and exception-handling
 * flag, plus keys specific to GET or POST. The caller then passes that object to
 * SendClientRequest, which wraps it in a one-element array, queues it as the RequestInternetHttp
 * action on the view, and then sends the view's actions.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.Util
{
    /// <summary>
    /// 云之家http帮助类 clientRequest.min.js
    /// </summary>
    public static class ClientRequetHelper
    {
        /// <summary>
        /// 构造客户端Get请求JsonObject
        /// </summary>
        /// <param name="getUrl">url地址(注：主域名需要判断,如果主域名是登录页域名无需拼接，如果不是需要拼接当地域名;如果主域名和子域名共用则直接配置子域名地址即可)</param>
        /// <param name="needcallback">需要回调</param>
        /// <param name="eventname">事件名称</param>
        /// <param name="isbase64call">base64请求</param>
        /// <param name="isHandleException">是否客户端自己处理异常，如果是，异常不会进入error事件</param>
        /// <returns>url地址，请求类型，回调标记，事件名称，base64请求，回调标记为"1"</returns>
        public static JSONObject GetClientGetRequestJSONObject(string getUrl, bool needcallback, string eventname, bool isbase64call = false, bool isHandleException = false)
        {
            // The GET descriptor has no data or contentType key. Because isbase64call and
            // isHandleException default to false, a call with only url, callback flag and event
            // name still sets all five keys.
            JSONObject jSONObject = new JSONObject();
            jSONObject["url"] = getUrl;
            jSONObject["needcallback"] = needcallback;
            jSONObject["eventname"] = eventname;
            jSONObject["isHandleException"] = isHandleException;
            jSONObject["isbase64call"] = isbase64call;
            return jSONObject;
        }
        /// <summary>
        /// 构造客户端Post请求JSONObject
        /// </summary>
        /// <param name="postUrl">url地址(注：主域名需要判断,如果主域名是登录页域名无需拼接，如果不是需要拼接当地域名)</param>
        /// <param name="needcallback">需要回调</param>
        /// <param name="eventname">事件名称</param>
        /// <param name="postJson">请求参数json</param>
        /// <param name="isHandleException">是否采用用户的error异常处理方式</param>
        /// <param name="contentType">post类型，默认application/json，json格式：application/json;charset=utf-8</param>
        /// <returns>url地址，请求类型，回调标记，事件名称，请求参数json，回调标记为"1"</returns>
        public static JSONObject GetClientPostRequestJSONObject(string postUrl, bool needcallback, string eventname, string postJson, bool isHandleException, string contentType = "application/json;charset=utf-8")
        {
            // The POST descriptor has data and contentType instead of isbase64call. postJson is
            // stored as a string, and contentType defaults to application/json with UTF-8 when
            // omitted.
            JSONObject jSONObject = new JSONObject();
            jSONObject["url"] = postUrl;
            jSONObject["needcallback"] = needcallback;
            jSONObject["eventname"] = eventname;
            jSONObject["data"] = postJson;
            jSONObject["isHandleException"] = isHandleException;
            jSONObject["contentType"] = contentType;
            return jSONObject;
        }

        /// <summary>
        /// 触发客户端Http请求
        /// </summary>
        /// <param name="view">表单视图</param>
        /// <param name="jsonObject">组装好的客户端请求数据结构</param>
        public static void SendClientRequest(IDynamicFormView view, JSONObject jsonObject)
        {
            // A null descriptor queues nothing and sends nothing, so the view is left untouched.
            if (jsonObject == null)
            {
                return;
            }
            // The action takes its parameters as an array, so the single descriptor goes in a
            // one-element JSONArray. It is queued with AddAction before SendDynamicFormAction
            // sends the view's actions.
            JSONArray jsonArrayParam = new JSONArray();
            jsonArrayParam.Add(jsonObject);
            view.AddAction("RequestInternetHttp", jsonArrayParam);
            view.SendDynamicFormAction(view);
        }
    }
}
