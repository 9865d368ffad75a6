/*
 * Caches DingTalk access tokens and JSAPI tickets per app key in one static, case-insensitive
 * dictionary shared by all callers in the process. TryGetToken and TryGetJsApiTicket register an
 * entry when it is missing or when a refresh is forced, and renew the token through GetToken once
 * the stored expiry has passed. TryGetJsApiTicket also fetches a ticket through GetJsApiTicket
 * whenever the cached one is empty. The concurrent dictionary guards only the lookups; the fields
 * of an entry are assigned in place. A non-zero error code from either DingTalk call is raised as
 * KDBusinessException.
 */
using DingTalk.Api;
using System;
using System.Collections.Concurrent;
using DingTalk.Api.Request;
using DingTalk.Api.Response;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Mobile.Common
{
    /// <summary>
    /// One cache entry per app key: the current access token, its local expiry and the ticket
    /// obtained with that token.
    /// </summary>
    internal class DingTalkAppInfo
    {
        /// <summary>
        /// 应用的APPKEY
        /// </summary>
        public string AppKey { get; set; }

        /// <summary>
        /// AccessToken的过期时间
        /// </summary>
        public DateTime ExpireTime { get; set; }

        /// <summary>
        /// 应用的AccessToken
        /// </summary>
        public string AccessToken { get; set; }

        /// <summary>
        /// JSAPI ticket
        /// </summary>
        public string JsApiTicket { get; set; }
    }
    /// <summary>
    /// 钉钉连接对象初始化
    /// </summary>
    public class DingTalkClientContainer
    {
        /// <summary>
        /// Keys compare with OrdinalIgnoreCase, so "AbC" and "abc" share one cache entry.
        /// </summary>
        private static ConcurrentDictionary<string, DingTalkAppInfo> AppCollection = new ConcurrentDictionary<string, DingTalkAppInfo>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 添加一个应用，需要定义一个应用的客户端容器，用该方法注册，否则不能自动管理AccessToken与JsApiTicket
        /// </summary>
        private static void Register(string appKey, string appSecret)
        {
            // Register replaces any existing entry with a blank one. ExpireTime MinValue makes the
            // next expiry check fetch a token. The secret is not stored and must be passed on
            // every call.
            AppCollection[appKey] = new DingTalkAppInfo()
            {
                AppKey = appKey,
                ExpireTime = DateTime.MinValue,
                AccessToken = string.Empty,
                JsApiTicket = string.Empty
            };
        }

        /// <summary>
        /// 获取应用的AccessToken;当获取许可过期后，自动更新新的许可
        /// </summary>
        /// <param name="appKey">应用的APP KEY</param>
        /// <param name="appSecret">应用的APP SECRET</param>
        /// <param name="getNew">强制重新获取许可</param>
        /// <returns>AccessToken</returns>
        public static string TryGetToken(string appKey, string appSecret, bool getNew = false)
        {
            // A forced refresh replaces the entry first; the expiry check below then fetches a new
            // token as well.
            if (!AppCollection.ContainsKey(appKey) || getNew)
            {
                Register(appKey, appSecret);
            }

            var app = AppCollection[appKey];

            // A token counts as expired when the expiry time is now or earlier, so a fresh entry
            // with MinValue always fetches.
            if (getNew || app.ExpireTime <= DateTime.Now)
            {
                app.AccessToken = GetToken(appKey, appSecret);
                // The ticket is cleared because it was obtained with the old token.
                app.JsApiTicket = string.Empty;
                // The token is treated as valid for 7100 seconds from now: fetched at 10:00:00, it
                // is reused until 11:58:20.
                app.ExpireTime = DateTime.Now.AddSeconds(7100);
            }

            return app.AccessToken;
        }

        /// <summary>
        /// 获取JSAPI ticket;当获取许可过期后，自动更新新的许可
        /// </summary>
        /// <param name="appKey">应用的APP KEY</param>
        /// <param name="appSecret">应用的APP SECRET</param>
        /// <param name="getNew">强制重新获取许可</param>
        /// <returns>JSAPI ticket</returns>
        public static string TryGetJsApiTicket(string appKey, string appSecret, bool getNew = false)
        {
            // Same registration and token-renewal steps as TryGetToken, so a ticket is always
            // requested with a current token.
            if (!AppCollection.ContainsKey(appKey) || getNew)
            {
                Register(appKey, appSecret);
            }

            var app = AppCollection[appKey];

            if (getNew || app.ExpireTime <= DateTime.Now)
            {
                app.AccessToken = GetToken(appKey, appSecret);
                app.JsApiTicket = string.Empty;
                app.ExpireTime = DateTime.Now.AddSeconds(7100);
            }

            // The ticket is fetched only when it is empty, and it is cleared when the app is
            // re-registered or the token is renewed.
            if (string.IsNullOrWhiteSpace(app.JsApiTicket))
            {
                app.JsApiTicket = GetJsApiTicket(app.AccessToken);
            }

            return app.JsApiTicket;
        }

        /// <summary>
        /// 获取应用的AccessToken
        /// </summary>
        /// <param name="appkey">应用的appkey</param>
        /// <param name="appsecret">应用的appsecret</param>
        /// <returns>AccessToken</returns>
        private static string GetToken(string appkey, string appsecret)
        {
            var client = new DefaultDingTalkClient("https://oapi.dingtalk.com/gettoken");
            var request = new OapiGettokenRequest();
            request.Appkey = appkey;
            request.Appsecret = appsecret;
            request.SetHttpMethod("GET");
            // Execute sends the app key and secret as a GET to the gettoken endpoint and returns
            // the parsed response.
            OapiGettokenResponse rsp = client.Execute(request);

            if (rsp.Errcode != 0)
            {
                // A non-zero code is raised with the code appended in parentheses: message
                // "invalid" with code 1 gives "invalid(1)".
                throw new KDBusinessException("mob", rsp.Errmsg + string.Format("({0})", rsp.ErrCode));
            }

            return rsp.AccessToken;
        }

        /// <summary>
        /// 获取JSAPI ticket
        /// </summary>
        /// <param name="accessToken">应用的AccessToken</param>
        /// <returns>JSAPI ticket</returns>
        private static string GetJsApiTicket(string accessToken)
        {
            var client = new DefaultDingTalkClient("https://oapi.dingtalk.com/get_jsapi_ticket");
            var request = new OapiGetJsapiTicketRequest();
            request.SetHttpMethod("GET");
            // Unlike the token call, this one passes the access token as the second argument to
            // Execute.
            OapiGetJsapiTicketResponse rsp = client.Execute(request, accessToken);

            if (rsp.Errcode != 0)
            {
                throw new KDBusinessException("mob", rsp.Errmsg + string.Format("({0})", rsp.ErrCode));
            }

            return rsp.Ticket;
        }
    }
}
