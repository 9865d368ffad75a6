using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using System;

namespace IxbeNo.Core.SCM
{
    /// <summary>
    /// 供应市场用户信息
    /// </summary>
    [Serializable]
    public class SupplyMarketUser
    {        
        /// <summary>
        /// 用户Id
        /// </summary>
        public long userId { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 云用户唯一标识
        /// </summary>
        public string kdUid { get; set; }

        /// <summary>
        /// 用户数据库id
        /// </summary>
        public string dbId { get; set; }

        /// <summary>
        /// 企业名称
        /// </summary>
        public string enterpriseName { get; set; }

        /// <summary>
        /// 区域中心名称
        /// </summary>
        public string centerName { get; set; }

        /// <summary>
        /// 用户邮箱
        /// </summary>
        public string userEmail { get; set; }

        /// <summary>
        /// 用户手机
        /// </summary>
        public string userPhone { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long timestamp { get; set; }

        /// <summary>
        /// 云端Product Id
        /// 区分产品(例如星瀚)
        /// </summary>
        public string productId { get; set; }

        /// <summary>
        /// 标识多租户
        /// </summary>
        public string tid { get; set; }

        /// <summary>
        /// 客户证书类型
        /// </summary>
        public Kingdee.BOS.Licence.LicenseType licenseType { get; set; }
    }

    /// <summary>
    /// 查询条件构造类
    /// </summary>
    [Serializable]
    public class SupplyMarketSearchKey
    {
        /// <summary>
        /// 物料名称
        /// </summary>
        public string materialName { get; set; }

        /// <summary>
        /// 物料规格型号
        /// </summary>
        public string materialModel { get; set; }

        /// <summary>
        /// 物料id
        /// </summary>
        public string materialId { get; set; }

        /// <summary>
        /// 物料单位
        /// </summary>
        public string materialUnit { get; set; }

        /// <summary>
        /// 物料数量
        /// </summary>
        public string materialQty { get; set; }

        /// <summary>
        /// 物料交期
        /// </summary>
        public string materialArrivalDate { get; set; }
    }

    /// <summary>
    /// 供应链相关全局配置类
    /// </summary>
    [Serializable]
    public class SupplyMarketConfig
    {
        /// <summary>
        /// 获取供应服务的完整接口地址
        /// </summary>
        /// <param name="context"></param>
        /// <param name="apiUrl"></param>
        /// <returns></returns>
        public static string GetApiUrl(Context context, string apiUrl)
        {
            // Default service root, used when the system parameter holds no URL.
            string serviceUrl = "https://supply.example";
            // Loads the supply-system data parameter with zero org, account book and user ids, so
            // the setting is global rather than per organization.
            DynamicObject sysParam = SystemParameterServiceHelper.Load(context, 0L, 0L, "PUR_SupplySystemDataParam", 0L, true);
            // A configured URL replaces the default only when the parameter object and its value
            // are both non-null. An empty configured string still wins.
            if (sysParam != null && sysParam["FSupplyServicesUrl"] != null)
            {
                serviceUrl = sysParam["FSupplyServicesUrl"].ToString();
            }
            // A null or empty path returns the bare root, for callers that need only the host.
            if (string.IsNullOrEmpty(apiUrl))
            {
                return serviceUrl;
            }
            return serviceUrl + apiUrl;
        }

        /// <summary>
        /// The path constants are mutable statics passed to GetApiUrl. Those with {0}-style slots
        /// must be run through string.Format before use.
        /// </summary>
        public static string LoginAPIUrl = @"/oauthApi/user/loginCloud/cloud";

        /// <summary>
        /// 获取推荐的API地址
        /// </summary>
        public static string RecommendAPIUrl = @"/supplyApi/supply/count";

        /// <summary>
        /// 获取搜索跳转的API地址
        /// </summary>
        public static string SearchContentAPIUrl = @"/supplyApi/purchase/search/searchContent";

        /// <summary>
        /// 获取供应菜单的访问地址
        /// </summary>
        public static string SupplyMarketUrlIndex = @"/redirect.html?mainId={0}&searchId={1}&auth_code={2}&pageid={3}&page=supplyList";

        /// <summary>
        /// 获取消息列表菜单访问地址
        /// </summary>
        public static string SupplyMarketMsgUrl = @"/redirect.html?totype={0}&auth_code={1}&pageid={2}&page=messageList";

        /// <summary>
        /// 供应招标详情信息展示
        /// </summary>
        public static string SupplyInfoUrl = @"/redirect.html?toPage={0}&auth_code={1}&pageid={2}&page=messageList";

        /// <summary>
        /// 供应招标使用
        /// </summary>
        public static string SupplyShowUrl = @"/supplyList.html?toPage=SupplyDetail&auth_code={0}";

        /// <summary>
        /// 招标公告详情
        /// </summary>
        public static string BiddingInfoUrl = @"/redirect.html?auth_code={0}&params={1}&page=cloudBiddings&client=alletra";

        /// <summary>
        /// 获取供应验证的访问地址
        /// </summary>
        public static string SupplyVerifyUrl = @"/oauthApi/oauth/token";

        /// <summary>
        /// 获取供应验证的访问地址
        /// </summary>
        public static string SupplyAuthCode = @"/oauthApi/user/auth_code";

        /// <summary>
        /// 获取是否有商品上传权限
        /// </summary>
        public static string SupplystatusInfoUrl = @"/authApi/enterprise/auth/statusInfo?name={0}";

        /// <summary>
        /// 请求供应云同步单个商品的地址
        /// </summary>
        public static string SupplySyncGoodUrl = @"/goodApi/syncGood/syncGoodsMQ";

        /// <summary>
        /// 请求供应云手动批量同步商品地址
        /// </summary>
        public static string SupplySyncGoodsUrl = @"/goodApi/goods/synchronization/v1/alletra/manual";

        /// <summary>
        /// 获取用户信息
        /// </summary>
        public static string SupplyUserInfoUrl = @"/authApi/authorization/user/status"; 

        /// <summary>
        /// 获取物料订阅信息地址
        /// </summary>
        public static string SupplyAutoPrice = @"/authApi/user/getAutoPrice";

        /// <summary>
        /// 上传图片地址
        /// </summary>
        public static string SupplyUploadImage = @"/fileApi/file/uploadImage/byte";

        /// <summary>
        /// 查询供应云是否存在商品地址
        /// </summary>
        public static string SupplySyncResult = @"/goodApi/syncGood/syncResult";

        /// <summary>
        /// 获取征询单接口
        /// </summary>
        public static string SupplyInquiryUrl = @"/inquiryApi/inquiryOperate/addInquiry/alleTra";

        /// <summary>
        /// 打开征询单跳转
        /// </summary>
        public static string SupplyInquiryShowUrl = @"/redirect.html?inquiryId={0}&page=supplyList&toPage=InquiryDetail&auth_code={1}&pageid={2}";  

        /// <summary>
        /// 获取征询单消息
        /// </summary>
        public static string SupplyInquiryMessageUrl = @"/inquiryApi/inquiry/msg/pull";

        /// <summary>
        /// 发送信息
        /// </summary>
        public static string SupplyInquiryMessageByNameUrl = @"/oauthApi/open/enterprise/messages";

        /// <summary>
        /// one登录
        /// </summary>
        public static string SupplyoneLoginUrl = @"/oauthApi/open/user/oneLogin";

        /// <summary>
        /// 创建用户
        /// </summary>
        public static string SupplyUserCreateUrl = @"/oauthApi/open/user/create";

        /// <summary>
        /// 验证token
        /// </summary>
        public static string SupplyValidationUrl = @"/oauthApi/user/auth_code/validation";

        /// <summary>
        /// 发送短信验证码
        /// </summary>
        public static string SupplyPhoneSendUrl = @"/oauthApi/open/sms/send";

        /// <summary>
        /// 验证短信验证码
        /// </summary>
        public static string SupplyVerifyPhoneAuthCodeUrl = @"/oauthApi/open/sms/check";

        /// <summary>
        /// 通过手机号获取企业列表
        /// </summary>
        public static string SupplyEnterprisesByPhoneUrl = @"/oauthApi/open/enterprises/phone";

        /// <summary>
        /// 通过产品id查询企业
        /// </summary>
        public static string SupplyUsersByProductIdUrl = @"/oauthApi/open/cloud/users/productId";

        /// <summary>
        /// RSA的私钥
        /// </summary>
        public static string SupplyMarketPrivateKey = @"<RSA_PRIVATE_KEY_PLACEHOLDER>";

        /// <summary>
        /// RSA的公钥
        /// </summary>
        public static string SupplyMarketPublicKey = @"<RSAKeyValue><Modulus>o4HznllvbXAof2olewc9jrhWqUCAlxJyc9gzWiu4Ch4gpNruD9JA8NIwxcJ+FXkejh9/Ud2Fp5yrva0wacOx9ey4BVMrqzxS7Yj76gtLwE3hEDWd+7/Kigqrc8MQmkzIHBUyeYJG3MMuw5ocIF3Z+IZsoHP/bUr0s9Mn+51oRiU=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// SHA的私钥
        /// </summary>
        public static string SupplySHAPrivateKey = @"<SHA_PRIVATE_KEY_PLACEHOLDER>";

        /// <summary>
        /// SHA的公钥
        /// </summary>
        public static string SupplySHAPublicKey = @"MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAvbtPv7JYqe5LKKDNEbPqdLcqD3plwWCK22n+DduWo9SONDiYRWyCNtc0eEhiLTOatNPVxKzFPcFaaGSp9wIJms2eFNP/kMBPoBLeMfs+Ous/Sea1bG+MJXsLCYbVIQCf8W1lB5O8iuI8gLlMj+xXZT+oGr5T1DXWHUcfuJsjTmoxHI0qc7TsmB8ZRQB2m1z/wMU3cauwHnCYmeqz/OwW2dBseb3AblaC0Jri52qzbldxCWlAR/dk7NlQacupub937cDZ9yhoZx1Kr6yQ4To67wt8a5NoCSiZK7lt7Wc7Tf2fNM7AjlMVItfh96XcmwrFeY8iNiGaMEBjd0PQnO6xwQIDAQAB"; 
    }

}
