/*
 * Posts requests for the OAuth mail flow. SendTokenRequest sends a form-urlencoded body;
 * SendEmailRequest sends a JSON body with a Bearer Authorization header. Both hand their prepared
 * request to SendRequest, which writes the UTF-8 body and returns the whole response as a string.
 * Exceptions from the request or response, such as WebException for error statuses from
 * HttpWebRequest, are not caught here and reach the caller.
 */
using System.Net;
using System.IO;
using System.Text;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Mail.OAuth
{
    /// <summary>
    /// OAuth 请求帮助类
    /// </summary>
    public class OAuthRequestHelper
    {
        /// <summary>
        /// 请求获取 Token
        /// </summary>
        /// <param name="url"></param>
        /// <param name="jsonParams"></param>
        /// <returns></returns>
        public static string SendTokenRequest(string url, string jsonParams)
        {
            // Despite the parameter name, jsonParams here carries the form string built by
            // GetAccessToken.
            var request = WebRequestHelper.Create(url);
            request.Method = "POST";
            request.Accept = "application/json";
            request.ContentType = "application/x-www-form-urlencoded";
            var content = SendRequest(request, jsonParams);
            return content;
        }

        /// <summary>
        /// 请求发送邮件
        /// </summary>
        /// <param name="url"></param>
        /// <param name="jsonParams"></param>
        /// <param name="accessToken"></param>
        /// <returns></returns>
        public static string SendEmailRequest(string url, string jsonParams, string accessToken)
        {
            var request = WebRequestHelper.Create(url);
            request.Method = "POST";
            request.Accept = "application/json";
            request.ContentType = "application/json";
            request.Headers.Add("Authorization", "Bearer " + accessToken);

            var content = SendRequest(request, jsonParams);
            return content;
        }

        private static string SendRequest(HttpWebRequest request, string jsonParams)
        {
            var content = string.Empty;
            var bytes = Encoding.UTF8.GetBytes(jsonParams);
            // ContentLength is the UTF-8 byte count, not the character count; for example, one
            // Chinese character counts as three bytes.
            request.ContentLength = bytes.Length;
            using (var stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush();
            }
            using (var response = request.GetResponse())
            {
                using (var stream = response.GetResponseStream())
                {
                    using (var reader = new StreamReader(stream))
                    {
                        content = reader.ReadToEnd();
                    }
                }
            }
            return content;
        }

    }
}
