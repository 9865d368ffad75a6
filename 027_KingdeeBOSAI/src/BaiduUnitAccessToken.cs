/*
 * Fetches Baidu access tokens with the OAuth client-credentials grant and gives the other classes
 * the service base URL. ServerUrl reads an optional appSettings override. getAccessToken posts
 * through GetPage and pulls the token out of the reply with GetJsonValue, a plain string scan
 * rather than a JSON parser. Request failures come back as empty strings, not exceptions.
 */
using Kingdee.BOS.JSON;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Kingdee.BOS.AI
{
    public static class BaiduUnitAccessToken
    {
        /// <summary>
        /// 百度Access Token
        /// </summary>
        public static string TOKEN = "YOUR_ACCESS_TOKEN";

        private static string clientId = "百度云应用的AK";

        private static string clientSecret = "百度云应用的SK";

        /// <summary>
        /// 百度智能云服务地址：appSettings 的 BaiduAIServerUrl，未配置时为百度的公网地址
        /// </summary>
        internal static string ServerUrl
        {
            get
            {
                var config = KDConfiguration.Current.CommonConfiguration;
                var setting = config == null ? null : config.AppSettings.Settings["BaiduAIServerUrl"];
                string url = setting == null || string.IsNullOrWhiteSpace(setting.Value) ? "https://aip.baidubce.com/" : setting.Value.Trim();
                return url.EndsWith("/") ? url : url + "/";
            }
        }

        /// <summary>
        /// Each call makes a new token request. The token is returned to the caller; it is not
        /// stored in TOKEN.
        /// </summary>
        public static string getAccessToken()
        {
            string uri = ServerUrl + "oauth/2.0/token?grant_type=client_credentials&client_id=YOUR_CLIENT_ID&client_secret=YOUR_CLIENT_SECRET ";
            string result = GetPage(uri, "");
            string access_token = GetJsonValue(result, "access_token");
            return access_token;
        }

        /// <summary>
        /// Posts postData as a form-urlencoded UTF-8 body and reads the whole reply as UTF-8 text.
        /// Any exception, including network errors and error status codes, yields an empty string.
        /// </summary>
        public static string GetPage(string posturl, string postData)
        {
            Stream outstream = null;
            Stream instream = null;
            StreamReader sr = null;
            HttpWebResponse response = null;
            HttpWebRequest request = null;
            Encoding encoding = Encoding.UTF8;
            byte[] data = encoding.GetBytes(postData);
            // 准备请求...  
            try
            {
                // 设置参数  
                request = WebRequest.Create(posturl) as HttpWebRequest;
                CookieContainer cookieContainer = new CookieContainer();
                request.CookieContainer = cookieContainer;
                request.AllowAutoRedirect = true;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = data.Length;
                outstream = request.GetRequestStream();
                outstream.Write(data, 0, data.Length);
                outstream.Close();
                //发送请求并获取相应回应数据  
                response = request.GetResponse() as HttpWebResponse;
                //直到request.GetResponse()程序才开始向目标网页发送Post请求  
                instream = response.GetResponseStream();
                sr = new StreamReader(instream, encoding);
                //返回结果网页（html）代码  
                string content = sr.ReadToEnd();

                return content;
            }
            catch (Exception)
            {  
                return string.Empty;
            }
        }
        
        /// <summary>
        /// Finds "key" (quoted), skips the quote-key-quote and the following colon, then reads up
        /// to the next ',' or, failing that, '}'. It trims quotes, spaces and apostrophes from the
        /// result.
        /// </summary>
        public static string GetJsonValue(string jsonStr, string key)
        {
            string valueStr = string.Empty;

            if (!string.IsNullOrEmpty(jsonStr))
            {
                key = "\""+ key.Trim(new char[] { '"' })+ "\"";

                // Worked example with {"access_token":"abc","x":1}: the quoted key is 14 chars and
                // is found at 1, so index = 1+14+1 = 16. The next comma is at 21, so
                // Substring(16,5) is "\"abc\"", which trims to abc.
                int index = jsonStr.IndexOf(key) + key.Length + 1;
                // A missing key gives IndexOf = -1, so index = key.Length and the test fails. A
                // match at position 0 also fails the test. In both cases the result is "".
                if (index > key.Length + 1)
                {
                    int endIndex = jsonStr.IndexOf(',', index);

                    if (endIndex == -1)
                    { 
                        // If neither ',' nor '}' follows, endIndex stays -1 and Substring throws
                        // ArgumentOutOfRangeException.
                        endIndex = jsonStr.IndexOf('}', index);
                    }

                    valueStr = jsonStr.Substring(index, endIndex - index);
                    valueStr = valueStr.Trim(new char[] { '"', ' ', '\'' }); //多余的字符截取掉
                }
            }
            return valueStr;
        }
    }
}
