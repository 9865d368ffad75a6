using Kingdee.BOS.JSON;
using Newtonsoft.Json;

namespace IxbeNo.FIN.Core.Object.IV.GoldenTax
{
    #region 票之云_请求接口access_token部分
    /// <summary>
    /// encType is an int, so an unset value is 0 and the request goes out signed with MD5. The
    /// timestamp here is the 13-digit millisecond form.
    /// </summary>
    public class GTGetPiaoZoneAccessTokenPara
    {
        /// <summary>
        /// 商家唯一身份 id
        /// </summary>
        public string client_id { get; set; }

        /// <summary>
        /// 加密字符串 MD5 加密
        /// </summary>
        public string sign { get; set; }

        /// <summary>
        /// 客户方系统企业唯一授权码
        /// </summary>
        public string auth_code { get; set; }

        /// <summary>
        /// 获取凭证的系统参数，13位时间戳
        /// </summary>
        public string timestamp { get; set; }

        /// <summary>
        /// 税号
        /// </summary>
        public string tid { get; set; }

        /// <summary>
        /// 加密方式：0-MD5，1-SM3。默认MD5
        /// </summary>
        public int encType { get; set; }
    }
    #endregion

    #region 票之云_按ClientId与ClientSecret请求接口access_token部分
    /// <summary>
    /// Same as the auth-code request but without auth_code and tid. The same encType default of 0
    /// applies.
    /// </summary>
    public class GTGetPiaoZoneAccessTokenPara_ByClientIdSecret
    {
        /// <summary>
        /// 商家唯一身份 id
        /// </summary>
        public string client_id { get; set; }

        /// <summary>
        /// 加密字符串 MD5 加密
        /// </summary>
        public string sign { get; set; }

        /// <summary>
        /// 获取凭证的系统参数，13位时间戳
        /// </summary>
        public string timestamp { get; set; }

        /// <summary>
        /// 加密方式：0-MD5，1-SM3。默认MD5
        /// </summary>
        public int encType { get; set; }
    }
    #endregion

    #region 票之云_请求发票附件URL
    /// <summary>
    /// sign must be built by concatenating clientId, cid, random, tin and timestamp in exactly that
    /// order. Unlike the token requests, timestamp here uses yyyyMMddHHmmssSSS (17 characters), and
    /// random needs at least 10 characters.
    /// </summary>
    public class GTGetPiaoZoneUserKeyPara_ByToken
    {
        /// <summary>
        /// C端商户ClientID
        /// </summary>
        public string clientId { get; set; }

        /// <summary>
        /// C端用户标识，为C端商户在C端系统自定义一个全局唯一的标识，可通过该标识关联用户账户
        /// </summary>
        public string cid { get; set; }

        /// <summary>
        /// 随机字符串，系统调用者传入随机字符串，防重放攻击(至少10位)
        /// </summary>
        public string random { get; set; }

        /// <summary>
        /// 纳税人税号
        /// </summary>
        public string tin { get; set; }

        /// <summary>
        /// 购方名称，用于缓存企业名称，查询发票时传入
        /// </summary>
        public string ghf_mc { get; set; }

        /// <summary>
        /// 报销单主键
        /// </summary>
        public string bxd_key { get; set; }

        /// <summary>
        /// 访问票之云系统签名，API用户授权码
        /// </summary>        
        public string ticketParam { get; set; }

        /// <summary>
        /// 加密字符串
        /// 标签的签名算法
        /// 签名生成算法
        /// 签名规则：clientId＋ cid ＋ random ＋ tin＋ 请求时间戳timestamp ，md5加密
        /// </summary>
        public string sign { get; set; }

        /// <summary>
        /// 票之云提供的时间戳格式为yyyyMMddHHmmssSSS
        /// </summary>
        public string timestamp { get; set; }

        /// <summary>
        /// 加密方式：0-MD5，1-SM3。默认MD5
        /// </summary>
        public int encType { get; set; }

        // 来源类型
        public string sourceType { get; set; }
    }

    /// <summary>
    /// data is kept as a loose JSONObject, so callers read keys by name with no compile-time shape.
    /// </summary>
    public class GTGetPiaoZoneUserKeyResult : GTBaseResult
    {
        public JSONObject data { get; set; }
    }
    #endregion
}
