/*
 * Reads an ASP.NET request body as URL-decoded UTF-8 text, writes JSON envelopes for handler
 * success or failure, and picks a client IPv4 address from proxy and connection data. The two
 * response writers share one shape: a Success flag plus either Code and ErrMsg or Data. They only
 * set the content type and write; they do not end the response.
 */
using Kingdee.BOS.JSON;
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace IxbeNo.Core.Mobile.Utils
{
    public class HttpUtil
    {
        public static string GetRequest(HttpContext ctx)
        {
            var request = ctx.Request;
            string responseStr = string.Empty;
            using (Stream stream = request.InputStream)
            {
                // The body is read into a buffer sized from the stream length. Convert.ToInt32
                // throws OverflowException for a body longer than int.MaxValue bytes.
                int streamLength = Convert.ToInt32(stream.Length);

                byte[] streamArray = new byte[streamLength];

                stream.Read(streamArray, 0, streamLength);

                stream.Close();

                responseStr = Encoding.UTF8.GetString(streamArray);

                // Decoding runs after the UTF-8 conversion, so '+' becomes a space and %XX
                // sequences are expanded.
                responseStr = HttpUtility.UrlDecode(responseStr);
            }
            return responseStr;
        }

        public static void HandlerFailRespone(HttpContext context,MobileEnums.HttpHandlerFailCode code,string errMsg)
        {
            JSONObject failResponse = new JSONObject();
            failResponse.Add("Success",false);
            failResponse.Add("Code",(int)code);
            failResponse.Add("ErrMsg", errMsg);
            var result = KDObjectConverter.SerializeObject(failResponse);
            context.Response.ContentType = "application/json";
            context.Response.Write(result);
            return;
        }

        public static void HandlerSuccessRespone(HttpContext context,object result)
        {
            JSONObject failResponse = new JSONObject();
            failResponse.Put("Success", true);
            failResponse.Put("Data", result);
            var resJson =  KDObjectConverter.SerializeObject(failResponse);
            context.Response.ContentType = "application/json";
            context.Response.Write(resJson);
            return;
        }

        public static string GetClientIP(HttpContext context)
        {
            try
            {
                var result = String.Empty;
                var ip = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];
                if (ip != null)
                {
                    // Only the first address in the comma-separated X-Forwarded-For list is kept.
                    result = ip.ToString().Split(',')[0].Trim();
                }
                if (String.IsNullOrEmpty(result))
                    result = context.Request.ServerVariables["REMOTE_ADDR"];
                if (String.IsNullOrEmpty(result))
                    result = context.Request.UserHostAddress;
                if (!String.IsNullOrEmpty(result) && Regex.IsMatch(result, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$"))
                    return result;
            }
            catch (Exception)
            { }
            return "127.0.0.1";
        }
    }
}
