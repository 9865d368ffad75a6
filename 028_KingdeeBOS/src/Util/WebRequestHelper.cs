/*
 * Creates HTTP requests with a one-minute timeout and runs GETs through them. A GET can carry an
 * ASP.NET session cookie, and the whole response body is read as text.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// HTTP请求工具
    /// </summary>
    public static class WebRequestHelper
    {
        /// <summary>
        /// 创建到url的HTTP请求
        /// </summary>
        public static HttpWebRequest Create(string url)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            // Timeout is in milliseconds and limits the wait for GetResponse.
            request.Timeout = 60000;
            return request;
        }

        /// <summary>
        /// GET请求并返回响应文本（按响应的字符集，缺省UTF-8）。
        /// withSession为true且给出了会话Id时，以ASP.NET_SessionId cookie带上该会话。
        /// </summary>
        public static string PerformHttpGet(string url, bool withSession, string aspSessionId = "")
        {
            HttpWebRequest request = Create(url);
            request.Method = "GET";
            if (withSession && !string.IsNullOrEmpty(aspSessionId))
            {
                request.CookieContainer = new CookieContainer();
                // The cookie is scoped to path / on the request's own host, so the container sends
                // it with this request.
                request.CookieContainer.Add(new Cookie("ASP.NET_SessionId", aspSessionId, "/", request.RequestUri.Host));
            }
            // GetResponse throws WebException for error status codes, so an error response body is
            // never read here.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            {
                Encoding encoding = Encoding.UTF8;
                if (!string.IsNullOrEmpty(response.CharacterSet))
                {
                    try
                    {
                        // An unknown charset name throws ArgumentException, which is caught so
                        // that decoding stays with UTF-8.
                        encoding = Encoding.GetEncoding(response.CharacterSet);
                    }
                    catch (ArgumentException)
                    {
                    }
                }
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
