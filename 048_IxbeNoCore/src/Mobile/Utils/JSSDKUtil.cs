/*
 * Builds the inputs of a WeChat JS-SDK signature: a random nonce, a Unix timestamp in seconds, and
 * a lowercase SHA-1 hex digest of the fields joined in a fixed order.
 */
using System;
using System.Text;

namespace IxbeNo.Core.Mobile.Utils
{
    /// <summary>
    /// 微信JSSDKUtil的签名工具类
    /// </summary>
    public class JSSDKUtil
    {
        /// <summary>
        /// 获取随机字符串（内部采用md5加密）
        /// </summary>
        /// <returns></returns>
        public static string GetNoncestr()
        {
            // The nonce is the 32-character uppercase MD5 hex of a fresh GUID.
            return EncryptUtil.GetMD5(Guid.NewGuid().ToString(), "UTF-8");
        }
        /// <summary>
        /// 获取时间戳
        /// </summary>
        /// <returns></returns>
        public static long GetTimestamp()
        {
            // Convert.ToInt64 rounds the fractional seconds to the nearest whole number instead of
            // truncating them.
            return Convert.ToInt64((DateTimeOffset.Now - new DateTimeOffset(1970, 1, 1, 0, 0, 0, TimeSpan.Zero)).TotalSeconds);
        }

        /// <summary>
        /// 签名串拼接
        /// </summary>
        /// <param name="jsapi_ticket"></param>
        /// <param name="noncestr"></param>
        /// <param name="timestamp"></param>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string GetSignature(string jsapi_ticket, string noncestr, long timestamp, string url)
        {
            StringBuilder sb = new StringBuilder();
            // Fields are joined in alphabetical key order without escaping, and everything from
            // "#" onward is cut from the url. For example, "page?a=1#top" becomes "page?a=1".
            sb.Append("jsapi_ticket=").Append(jsapi_ticket).Append("&")
                .Append("noncestr=").Append(noncestr).Append("&")
                .Append("timestamp=").Append(timestamp).Append("&")
                .Append("url=").Append(url.IndexOf("#") >= 0 ? url.Substring(0, url.IndexOf("#")) : url);
            // GetSha1 returns uppercase hex, so ToLower yields 40 lowercase characters.
            return EncryptUtil.GetSha1(sb.ToString()).ToLower();
        }
    }
}
