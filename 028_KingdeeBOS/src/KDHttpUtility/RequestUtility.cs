/*
 * Helpers that build HTTP requests and return response bodies as text. GET, POST and PUT paths all
 * funnel into Send, except the WebClient overload of HttpGet. Bodies are either raw bytes or form
 * data URL-encoded by GetFormBytes. Send applies the timeout, cookies, Referer and certificate
 * callback, writes the body if there is one, and reads the whole response with the given encoding
 * or UTF-8. Errors from the network or from non-success status codes are not caught here and reach
 * the caller as WebException.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.KDHttpUtility
{
    /// <summary>
    /// HTTP请求工具
    /// </summary>
    public static class RequestUtility
    {
        /// <summary>
        /// 响应头：作为附件下载，文件名按给出的（调用方已编码）
        /// </summary>
        public static void AddAttachmentHeader(HttpContext context, string fileName)
        {
            // The file name goes into the header exactly as passed, with no quoting or encoding
            // added here.
            context.Response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
        }

        /// <summary>
        /// URL编码（UTF-8）
        /// </summary>
        public static string UrlEncode(string value)
        {
            return HttpUtility.UrlEncode(value, Encoding.UTF8);
        }

        /// <summary>
        /// GET请求，按encoding（缺省UTF-8）读出响应文本
        /// </summary>
        public static string HttpGet(string url, Encoding encoding = null)
        {
            using (WebClient client = new WebClient())
            {
                // The response is decoded with this encoding regardless of any charset the server
                // sends.
                client.Encoding = encoding ?? Encoding.UTF8;
                return client.DownloadString(url);
            }
        }

        /// <summary>
        /// GET请求，timeOut为超时毫秒数（0为缺省），响应按UTF-8读出
        /// </summary>
        public static string HttpGet(string url, int timeOut)
        {
            // A null body means Send writes no Content-Type and no request stream, as a GET
            // requires.
            return Send("GET", url, null, null, timeOut, null, null, null, false);
        }

        /// <summary>
        /// 以表单（application/x-www-form-urlencoded）POST，响应按encoding（缺省UTF-8）读出；失败时抛出WebException
        /// </summary>
        public static string HttpPost(string url, Dictionary<string, string> formData, int timeOut, Encoding encoding = null)
        {
            return Send("POST", url, GetFormBytes(formData, encoding), null, timeOut, encoding, null, null, false);
        }

        /// <summary>
        /// POST字节内容，contentType为其类型
        /// </summary>
        public static string HttpPost(string url, byte[] data, string contentType, int timeOut = 0)
        {
            // A null body becomes an empty array, so the request is still sent as a POST with
            // Content-Length 0 and the given content type.
            return Send("POST", url, data ?? new byte[0], contentType, timeOut, null, null, null, false);
        }

        /// <summary>
        /// POST：postStream不为空时发送其内容，否则发送表单formData；可带Cookie容器和Referer，
        /// checkValidationResult为true时只接受校验通过的证书
        /// </summary>
        public static string HttpPost(string url, CookieContainer cookieContainer, Stream postStream, Dictionary<string, string> formData, string refererUrl, Encoding encoding, int timeOut, bool checkValidationResult, string contentType)
        {
            byte[] body;
            // The stream takes priority; formData is ignored whenever a stream is given.
            if (postStream != null)
            {
                using (MemoryStream buffer = new MemoryStream())
                {
                    // CopyTo reads from the stream's current position to its end, so callers must
                    // rewind it beforehand if needed.
                    postStream.CopyTo(buffer);
                    body = buffer.ToArray();
                }
            }
            else
            {
                // With no form data this is an empty array rather than null, so the form content
                // type is still set.
                body = GetFormBytes(formData, encoding);
            }
            return Send("POST", url, body, contentType, timeOut, encoding, cookieContainer, refererUrl, checkValidationResult);
        }

        /// <summary>
        /// 以PUT发送表单formData，contentType为空时按表单类型
        /// </summary>
        public static string HttpPut(string url, Dictionary<string, string> formData, string contentType, int timeOut)
        {
            return Send("PUT", url, GetFormBytes(formData, null), contentType, timeOut, null, null, null, false);
        }

        private static byte[] GetFormBytes(Dictionary<string, string> formData, Encoding encoding)
        {
            Encoding enc = encoding ?? Encoding.UTF8;
            // Null or empty form data yields an empty body rather than null, so the request is
            // still written as a POST or PUT.
            if (formData == null || formData.Count == 0)
            {
                return new byte[0];
            }
            // Keys and values are URL-encoded with the same encoding used for the bytes; a null
            // value becomes empty, e.g. {a:"x y", b:null} gives "a=x+y&b=".
            return enc.GetBytes(string.Join("&", formData.Select(p => HttpUtility.UrlEncode(p.Key, enc) + "=" + HttpUtility.UrlEncode(p.Value ?? string.Empty, enc))));
        }

        private static string Send(string method, string url, byte[] body, string contentType, int timeOut, Encoding encoding, CookieContainer cookieContainer, string refererUrl, bool checkValidationResult)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            // Zero or negative leaves the framework's default timeouts; a positive value applies
            // to both connecting and reading the stream.
            if (timeOut > 0)
            {
                request.Timeout = timeOut;
                request.ReadWriteTimeout = timeOut;
            }
            if (cookieContainer != null)
            {
                request.CookieContainer = cookieContainer;
            }
            if (!string.IsNullOrEmpty(refererUrl))
            {
                request.Referer = refererUrl;
            }
            if (checkValidationResult)
            {
                // The callback is set per request, so it affects only this request and not other
                // requests in the process.
                request.ServerCertificateValidationCallback = HttpClinetRequest.CheckValidationResult;
            }
            if (body != null)
            {
                // The form type is the fallback when the content type is empty, even for raw byte
                // bodies passed with no type.
                request.ContentType = string.IsNullOrEmpty(contentType) ? "application/x-www-form-urlencoded" : contentType;
                // ContentLength must be set before GetRequestStream, and the stream is closed
                // before GetResponse so the body is fully sent.
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            // GetResponse throws for non-success status codes, so only successful bodies are read
            // here; the response is decoded with the given encoding or UTF-8.
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), encoding ?? Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// 转成查询串：k1=v1&amp;k2=v2（键和值按encoding做URL编码）
        /// </summary>
        public static string NameValueCollectionToString(NameValueCollection nvc, Encoding encoding)
        {
            // Null or empty input gives an empty string, not a lone "=".
            if (nvc == null || nvc.Count == 0)
            {
                return string.Empty;
            }
            Encoding enc = encoding ?? Encoding.UTF8;
            // For a key added several times the indexer returns the values comma-joined, so adding
            // "a" with "1" and then "2" encodes as "a=1%2c2"; a null key becomes an empty name.
            return string.Join("&", nvc.AllKeys.Select(k => HttpUtility.UrlEncode(k ?? string.Empty, enc) + "=" + HttpUtility.UrlEncode(nvc[k] ?? string.Empty, enc)));
        }
    }
}
