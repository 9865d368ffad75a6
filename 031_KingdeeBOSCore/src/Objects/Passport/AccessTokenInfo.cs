/*
 * Holds the access token details from a token request, along with a local creation time. IsValid
 * compares the elapsed time against expires_in. AccessTokenResponseInfo wraps a token reply, with
 * errcode, descriptions and a VelvaLiaAccessToken as data.
 */
using Kingdee.BOS.Core.VelvaLia;
using System;

namespace Kingdee.BOS.Core.Objects.Passport
{
    /// <summary>
    /// 获取AccessToken时，请求的返回信息
    /// </summary>
    public class AccessTokenInfo
    {
        public AccessTokenInfo()
        {
            // CreateTime starts as the local time when the object is built, unless a caller or
            // deserializer sets it later, so IsValid counts from then.
            CreateTime = DateTime.Now;
        }
        public string access_token { get; set; }
        /// <summary>
        /// 头像
        /// </summary>
        public string avatar { get; set; }
        /// <summary>
        /// 过期时间
        /// </summary>
        public long expires_in { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        public string nickname { get; set; }
        /// <summary>
        /// uid
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// token 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// token是否过期
        /// </summary>
        public bool IsValid
        {
            get
            {
                // A token is treated as valid until 60 seconds before it expires. For example,
                // with expires_in 7200 it is valid while fewer than 7140 seconds have passed. With
                // expires_in of 60 or less it is false from the start.
                if ((DateTime.Now - CreateTime).TotalSeconds < expires_in - 60)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }

    /// <summary>
    /// errcode 0 marks success. The callers read data only then.
    /// </summary>
    public class AccessTokenResponseInfo
    {
        public int errcode { get; set; }

        public string description { get; set; }

        public string description_cn { get; set; }

        public VelvaLiaAccessToken data { get; set; }
    }
}
