/*
 * Static helpers that fetch a URL with GET. GetJson passes the body text from
 * RequestUtility.HttpGet to JavaScriptSerializer to build a T. Download reads the whole response
 * into memory and then copies it into a stream the caller owns.
 */
using System.Net;
using System.IO;
using System.Text;
using System.Web.Script.Serialization;

namespace Kingdee.BOS.KDHttpUtility
{
    public static class Get
    {
        /// <summary>
        /// GET方式获取网页返回对象实例
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="url">链接</param>
        /// <param name="encoding">编码格式</param>
        /// <returns>对象实例</returns>
        public static T GetJson<T>(string url, Encoding encoding = null)
        {
            var result = RequestUtility.HttpGet(url, encoding);
            var javaScriptSerializer = new JavaScriptSerializer();
            // A body that does not match T's shape makes JavaScriptSerializer throw; the exception
            // is not caught here.
            T obj = javaScriptSerializer.Deserialize<T>(result);
            return obj;
        }
        /// <summary>
        /// download file from web site
        /// </summary>
        /// <param name="url">file url</param>
        public static void Download(string url, Stream stream)
        {
            WebClient web = new WebClient();
            byte[] buffer = web.DownloadData(url);
            // The whole payload is buffered before the first byte is written, and the caller's
            // stream is neither flushed nor closed here.
            foreach (var b in buffer)
            {
                stream.WriteByte(b);
            }
        }
    }
}
