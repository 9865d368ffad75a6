using System.Collections.Specialized;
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
        /// GET请求，按encoding（缺省UTF-8）读出响应文本
        /// </summary>
        public static string HttpGet(string url, Encoding encoding = null)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = encoding ?? Encoding.UTF8;
                return client.DownloadString(url);
            }
        }

        /// <summary>
        /// 转成查询串：k1=v1&amp;k2=v2（键和值按encoding做URL编码）
        /// </summary>
        public static string NameValueCollectionToString(NameValueCollection nvc, Encoding encoding)
        {
            if (nvc == null || nvc.Count == 0)
            {
                return string.Empty;
            }
            Encoding enc = encoding ?? Encoding.UTF8;
            return string.Join("&", nvc.AllKeys.Select(k => HttpUtility.UrlEncode(k ?? string.Empty, enc) + "=" + HttpUtility.UrlEncode(nvc[k] ?? string.Empty, enc)));
        }
    }
}
