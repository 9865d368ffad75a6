/*
 * Thin wrapper that sends a form POST through RequestUtility.HttpPost and returns the response
 * text.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace Kingdee.BOS.KDHttpUtility
{
    /// <summary>
    /// POST方式的请求
    /// </summary>
    public static class Post
    {
        /// <summary>
        /// 以表单POST，返回响应文本（按encoding读出，缺省UTF-8）；cookieContainer可为空
        /// </summary>
        public static string PostGetString(string url, Dictionary<string, string> formData, Encoding encoding, CookieContainer cookieContainer, int timeOut)
        {
            // Passing no stream makes the body the URL-encoded form. The null content type selects
            // the form type, no Referer is sent, and certificate checking is left at the default.
            return RequestUtility.HttpPost(url, cookieContainer, null, formData, null, encoding, timeOut, false, null);
        }
    }
}
