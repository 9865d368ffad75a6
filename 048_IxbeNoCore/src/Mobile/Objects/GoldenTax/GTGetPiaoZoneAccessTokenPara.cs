namespace IxbeNo.Core.Mobile.Objects.GoldenTax
{
    /// <summary>
    /// 获取客户端访问票账通授权
    /// </summary>
    public class GTGetPiaoZoneAccessTokenPara
    {
    }

    /// <summary>
    /// 获取客户端访问金税票账通授权 请求参数
    /// </summary>
    public class GTGetPiaoZoneAccessTokenPara_ByClientIdSecret
    {
        /// <summary>
        /// 票账通平台分配给合作企业的唯一客户端编号
        /// </summary>
        public string client_id { set; get; }
        
        /// <summary>
        /// 签名字段详见签名规则
        /// </summary>
        public string sign { set; get; }

        /// <summary>
        /// 13位微秒时间戳，60秒内有效
        /// </summary>
        public string timestamp { set; get; }
    }

    /// <summary>
    /// 获取票账通用户标识 根据票账通创建用户请求参数
    /// </summary>
    public class GTGetPiaoZoneUserKeyPara_ByToken
    {
        /// <summary>
        /// Property names are sent as the request keys, so casing and spelling must stay as
        /// written. This class uses clientId, while the other requests use client_id.
        /// </summary>
        public string clientId { set; get; }
        /// <summary>
        /// 企业微信cid
        /// </summary>
        public string cid { set; get; }

        /// <summary>
        /// 32位随机数
        /// </summary>
        public string random { set; get; }

        /// <summary>
        /// 企业税号
        /// </summary>
        public string tin { set; get; }

        /// <summary>
        /// 参数需要Base64编码
        /// </summary>
        public string ghf_mc { set; get; }

        /// <summary>
        /// 邮箱地址
        /// </summary>
        public string bxd_key { set; get; }

        /// <summary>
        ///电子发票根据Key和iv解密后的内容（需urldecode后传入）
        /// </summary>
        public string ticketParam { set; get; }

        /// <summary>
        /// 金税解密需要的来源类型
        /// </summary>
        public string sourceType { set; get; }

        /// <summary>
        /// 签名字符串
        /// </summary>
        public string sign { set; get; }

        /// <summary>
        /// 13位微秒时间戳，60秒内有效
        /// </summary>
        public string timestamp { set; get; }

    }

    /// <summary>
    /// 获取H5侧票账通用户标识请求参数
    /// </summary>
    public class GTGetH5PiaoZoneUserKeyPara
    {
        /// <summary>
        /// These fields carry no default and stay null unless the caller sets them.
        /// </summary>
        public string billNumber { set; get; }

        public string billType { set; get; }

        public string branch_id { set; get; }

        public string bxd_key { set; get; }

        public string ghf_mc { set; get; }

        public string timestamp { set; get; }

        public string client_id { set; get; }

        public string tin { set; get; }

        public string eid { set; get; }

        /// <summary>
        /// The sign is computed over the other fields, so any field change after signing means
        /// signing again.
        /// </summary>
        public string sign { set; get; }
      
        /// <summary>
        /// 32位随机数
        /// </summary>
        public string random { set; get; }
      
        /// <summary>
        /// 电子发票根据Key和iv解密后的内容（需urldecode后传入）
        /// </summary>
        public string ticketParam { set; get; }

        /// <summary>
        /// An encType left unset is 0, which the list below describes as no encryption.
        /// </summary>
        public string resource { set; get; }

        /// <summary>
        /// 数据加密方式: <br/>
        /// 0：不加密  <br/>
        /// 1：使用access_token加密  <br/>
        /// 2：使用default_key加密   <br/>
        /// 3：使用b2b_default_key加密  <br/>
        /// b2b_key、default_key需要金税提供,需要联系微信的运营
        /// </summary>
        public int encType { set; get; }
    }
}
