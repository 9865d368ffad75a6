/*
 * Holds the request and response shapes for user authorization. AuthUserRequestInfo sends
 * access_token, prod_inst_code, sn, sw_code, nonce and version. AuthUserResponseInfo returns
 * errcode, English and Chinese descriptions and an AuthUserResult that carries nonce, key, sign,
 * the original JSON text and its parsed UserLicInfo. UserLicRequestParam carries the same request
 * values, minus version, under differently cased names.
 */
using Kingdee.BOS.Licence;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.Lic.Subscription
{
    /// <summary>
    /// 用户授权请求参数
    /// </summary>
    public class AuthUserRequestInfo
    {
        /// <summary>
        /// No JsonProperty attribute renames these, so Json.NET's default serialization writes the
        /// lower-case names with underscores exactly as declared.
        /// </summary>
        public string access_token { get; set; }
        public string prod_inst_code { get; set; }
        public string sn { get; set; }
        public string sw_code { get; set; }
        /// <summary>
        /// nonce is a long, so it stays 0 when it is not set.
        /// </summary>
        public long nonce { get; set; }
        public int version { get; set; }
    }

    /// <summary>
    /// 用户授权返回参数
    /// </summary>
    public class AuthUserResponseInfo
    {
        /// <summary>
        /// 响应码，0-成功，非0-失败
        /// </summary>
        public int errcode { get; set; }
        /// <summary>
        /// 英文描述，errcode非0的情况下，对失败原因的英文描述
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// 中文描述，errcode非0的情况下，对失败原因的中文描述
        /// </summary>
        public string description_cn { get; set; }
        /// <summary>
        /// 授权信息，返回的内容需要ds_Lic保存起来，从公有云获取时间，具体如下
        /// </summary>
        public AuthUserResult data { get; set; }
        /// <summary>
        /// version sits on the response itself, beside data, and defaults to 0 when it is absent.
        /// </summary>
        public int version { get; set; }
    }

    /// <summary>
    /// 授权信息
    /// </summary>
    public class AuthUserResult
    {
        /// <summary>
        /// 公有云的随机签名
        /// </summary>
        public long nonce { get; set; }
        /// <summary>
        /// 授权码
        /// </summary>
        public string key { get; set; }
        /// <summary>
        /// 公有云加密时间戳所用的签名，用以保证消息体头被正确发送
        /// </summary>
        public string sign { get; set; }
        /// <summary>
        /// UserLicInfo.Seriliazede生成的JSON
        /// </summary>
        public string OriginalData { get; set; }
        /// <summary>
        /// 许可信息
        /// </summary>
        public UserLicInfo UserLic { get; set; }
    }

    /// <summary>
    /// 用户许可组合项信息
    /// </summary>
    public class UserLicGroupItemInfo
    {
        public string name { get; set; }
    }

    /// <summary>
    /// 用户许可信息
    /// </summary>
    public class UserLicInfo
    {
        /// <summary>
        /// groups is null until it is assigned, and each entry carries only a name.
        /// </summary>
        public List<UserLicGroupItemInfo> groups { get; set; }
        public long nonce { get; set; }
        public string sw_code { get; set; }
    }

    /// <summary>
    /// 用户许可请求参数对象
    /// </summary>
    public class UserLicRequestParam
    {
        /// <summary>
        /// Uses PascalCase names, so default serialization writes keys such as SN and Nonce instead
        /// of the sn and nonce used by AuthUserRequestInfo.
        /// </summary>
        public string Access_token { get; set; }
        public string Prod_inst_code { get; set; }
        public string SN { get; set; }
        public string SW_code { get; set; }
        public long Nonce { get; set; }
    }
}
