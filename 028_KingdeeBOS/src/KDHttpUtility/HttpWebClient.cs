/*
 * WebClient subclass that gives every HTTP request it creates the same CookieContainer. Cookies
 * received from responses, and any session id set with SetCookie, are sent on later calls from the
 * same instance.
 */
using System;
using System.Net;

namespace Kingdee.BOS.KDHttpUtility
{
    /// <summary>
    /// 使用HttpWebRequest对象获取、发送数据，并通过Cookie保持会话状态
    /// </summary>
    public class HttpWebClient : WebClient
    {
        private CookieContainer _cookieContainer = new CookieContainer();

        public void SetCookie(string url, string sessionId)
        {
            // url must be absolute or the Uri constructor throws; the cookie is scoped to that
            // URL's host and path.
            _cookieContainer.SetCookies(new Uri(url), string.Format("ASP.NET_SessionId={0}", sessionId));
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            // Non-HTTP requests, such as file URIs, are returned unchanged and carry no cookies.
            if (request is HttpWebRequest)
            {
                //保持HttpWebRequest的会话状态
                HttpWebRequest httpRequest = request as HttpWebRequest;

                httpRequest.CookieContainer = _cookieContainer;
            }
            return request;
        }
    }
}
