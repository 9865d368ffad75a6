/*
 * Adds an HMAC signature to login information so that it can be handed out and checked later.
 * GetSigned appends the signature, and GetUnsigned splits it off, recomputes it with Sign, and
 * returns the text only when the two match. Both sides must resolve the same key. Text signed
 * under a different key or machine name fails verification.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Authentication
{
    /// <summary>
    /// 登录信息的签名：签名后的文本为“原文.签名”，签名是原文UTF-8的HMAC-SHA256（Base64），
    /// 密钥取配置项LoginInfoSignKey（加密配置或appSettings），没有时用机器名。
    /// </summary>
    public static class LoginInfoUtils
    {
        private const char Separator = '.';

        /// <summary>
        /// 给文本加上签名
        /// </summary>
        public static string GetSigned(string data)
        {
            // A null data gives "." plus the signature of the empty string, because string
            // concatenation treats null as empty.
            return data + Separator + Sign(data ?? string.Empty);
        }

        /// <summary>
        /// 校验签名并取回原文；签名不符时抛出异常
        /// </summary>
        public static string GetUnsigned(string signedData)
        {
            // The split uses the last separator because Base64 never contains '.'. For example,
            // "a.b.SIG" splits into data "a.b" and signature "SIG".
            int index = signedData == null ? -1 : signedData.LastIndexOf(Separator);
            if (index < 0)
            {
                throw new KDException("LoginInfoUtils", "The login info is not signed.");
            }
            string data = signedData.Substring(0, index);
            string signature = signedData.Substring(index + 1);
            // An ordinal comparison is used because a Base64 signature is case-sensitive.
            if (!string.Equals(Sign(data), signature, StringComparison.Ordinal))
            {
                throw new KDException("LoginInfoUtils", "The signature of the login info does not match.");
            }
            return data;
        }

        private static string Sign(string data)
        {
            // The key is resolved on every call, so a configuration change affects both signing
            // and checking from that point on.
            string key = CommonUtil.GetTypeKeyConfig("LoginInfoSignKey");
            if (string.IsNullOrWhiteSpace(key))
            {
                key = Environment.MachineName;
            }
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)));
            }
        }
    }
}
