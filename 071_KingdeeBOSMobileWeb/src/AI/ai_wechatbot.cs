/*
 * Wraps the outbound HTTP calls the robot pages rely on. TuLingRobot.GetInfo posts one chat line
 * as JSON and returns the parsed reply. Utterance.unit_utterance first gets a client-credentials
 * token through UnitAccessToken.getAccessToken. It then posts the query and previous session id to
 * the Unit utterance endpoint and returns the raw response text for the caller to parse.
 * UnitAccessToken.GetPage is a form-encoded POST helper that turns any failure into an empty
 * string. GetJsonValue pulls one value out of flat JSON by text search.
 */
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Web.Core;
using Kingdee.BOS.Web.DynamicForm;
using System;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.UI;


namespace Kingdee.BOS.Mobile.Web.AI
{
    [Serializable]
    public class RobotParameter
    {
        public string Content { get; set; }
        public long ContentID { get; set; }
    }

    /// <summary>
    /// 图灵机器人对话接口
    /// </summary>
    public class TuLingRobot
    {
        /// <summary>
        /// 获取图灵机器人的回复
        /// </summary>
        /// <param name="sContent">对话内容</param>
        /// <returns></returns>
        public static JSONObject GetInfo(string sContent)
        {
            string url = "http://www.tuling123.com/openapi/api";
            JSONObject result = null;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "post";
            request.ContentType = "application/json";
            request.KeepAlive = true;
            // JavaScriptStringEncode escapes quotes, backslashes and control characters, so user
            // text stays inside its quoted value.
            string postData = "{'key':'YOUR_TULING_API_KEY','info': '" + HttpUtility.JavaScriptStringEncode(sContent) + "','userid': '16394'}";
            byte[] bytes = Encoding.UTF8.GetBytes(postData);
            request.ContentLength = bytes.Length;
            using (Stream reqStream = request.GetRequestStream())
                reqStream.Write(bytes, 0, bytes.Length);
            string sResult;
            // GetResponse throws WebException on an error status; nothing here catches it, so it
            // reaches the caller.
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                sResult = reader.ReadToEnd();
            result = JSONObject.Parse(sResult);
            return result;
        }
    }

    /// <summary>
    /// Unit访问令牌
    /// </summary>
    public static class UnitAccessToken
    {
        /// <summary>
        /// 获取访问令牌
        /// </summary>
        /// <returns></returns>
        public static string getAccessToken()
        {
            string url = "https://aip.baidubce.com/oauth/2.0/token?grant_type=client_credentials&client_id=YOUR_CLIENT_ID&client_secret=YOUR_CLIENT_SECRET ";
            // The token request has an empty body. If GetPage fails it returns "", and
            // GetJsonValue then also returns "", so the token is empty.
            string sResult = GetPage(url, "");
            string token = GetJsonValue(sResult, "access_token");
            return token;
        }

        /// <summary>
        /// POST请求页面
        /// </summary>
        /// <param name="posturl">请求地址</param>
        /// <param name="postData">提交数据</param>
        /// <returns></returns>
        public static string GetPage(string posturl, string postData)
        {
            Stream outstream = null;
            Stream instream = null;
            StreamReader sr = null;
            HttpWebResponse response = null;
            HttpWebRequest request = null;
            Encoding encoding = Encoding.UTF8;
            byte[] data = encoding.GetBytes(postData);
            try
            {
                request = WebRequest.Create(posturl) as HttpWebRequest;
                // A new cookie container on each call means no cookies carry over between
                // requests.
                CookieContainer cookieContainer = new CookieContainer();
                request.CookieContainer = cookieContainer;
                request.AllowAutoRedirect = true;
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = data.Length;
                outstream = request.GetRequestStream();
                outstream.Write(data, 0, data.Length);
                outstream.Close();
                response = request.GetResponse() as HttpWebResponse;
                instream = response.GetResponseStream();
                sr = new StreamReader(instream, encoding);
                string content = sr.ReadToEnd();
                return content;
            }
            catch (Exception)
            {
                // Every exception becomes an empty string, so callers cannot tell a failed request
                // from an empty response.
                return string.Empty;
            }
            finally
            {
                if (sr != null) sr.Close();
                if (instream != null) instream.Close();
                if (response != null) response.Close();
                if (outstream != null) outstream.Close();
            }
        }

        /// <summary>
        /// 从JSON字符串中取指定键的值
        /// </summary>
        /// <param name="jsonStr">JSON字符串</param>
        /// <param name="key">键</param>
        /// <returns></returns>
        public static string GetJsonValue(string jsonStr, string key)
        {
            string result = string.Empty;
            if (!string.IsNullOrEmpty(jsonStr))
            {
                // Example: key access_token becomes the quoted key (14 chars). In
                // {"access_token":"abc",...} it is found at 1, so index is 16, just past the
                // colon. The first comma is at 21, so Substring(16,5) gives "abc" with quotes,
                // which the trim reduces to abc.
                key = "\"" + key.Trim('"') + "\"";
                int index = jsonStr.IndexOf(key) + key.Length + 1;
                // This check fails when IndexOf returned -1 (key absent), or 0, and the result
                // stays "".
                if (index > key.Length + 1)
                {
                    int end = jsonStr.IndexOf(',', index);
                    if (end == -1)
                    {
                        // With no later comma, the value is taken as ending at the closing brace.
                        end = jsonStr.IndexOf('}', index);
                    }
                    result = jsonStr.Substring(index, end - index);
                    result = result.Trim(new char[] { '"', ' ', '\'' });
                }
            }
            return result;
        }

        public static string TOKEN = "YOUR_ACCESS_TOKEN";

        private static string clientId = "百度云应用的AK";

        private static string clientSecret = "百度云应用的SK";
    }

    /// <summary>
    /// Unit语义接口调用
    /// </summary>
    public class Utterance
    {
        /// <summary>
        /// 调用Unit语义接口
        /// </summary>
        /// <param name="sContent">对话内容</param>
        /// <param name="sSessionID">会话ID</param>
        /// <returns></returns>
        public static string unit_utterance(string sContent, string sSessionID)
        {
            // A new token is fetched on every call, so each utterance costs two HTTP requests.
            string token = UnitAccessToken.getAccessToken();
            string host = "https://aip.baidubce.com/rpc/2.0/solution/v1/unit_utterance?access_token=" + token;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(host);
            request.Method = "post";
            request.ContentType = "application/json";
            request.KeepAlive = true;
            // session_id is sent even when empty; both the query and the session id are escaped
            // the same way as in GetInfo.
            string str = "{\"scene_id\":12329,\"query\":\"" + HttpUtility.JavaScriptStringEncode(sContent) + "\", \"session_id\":\"" + HttpUtility.JavaScriptStringEncode(sSessionID) + "\"}";
            byte[] buffer = Encoding.UTF8.GetBytes(str);
            request.ContentLength = buffer.Length;
            using (Stream reqStream = request.GetRequestStream())
                reqStream.Write(buffer, 0, buffer.Length);
            string result;
            using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                result = reader.ReadToEnd();
            return result;
        }
    }
}
