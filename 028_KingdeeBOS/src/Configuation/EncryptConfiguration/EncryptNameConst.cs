namespace Kingdee.BOS.Configuation.EncryptConfiguration
{
	/// <summary>
	/// Names of encrypted configuration entries. Each value is spelled exactly like its constant,
	/// and lookups match on the value, so changing a value strands any entry already stored under
	/// the old name. These are const fields, so other assemblies compile the value in and must be
	/// rebuilt when a value changes.
	/// </summary>
	public class EncryptNameConst
	{
		#region 移动平台

		/// <summary>
		///  轻之家
		/// </summary>
		public const string BAS_AIAPP_CLIENTID = "BAS_AIAPP_CLIENTID";

		/// <summary>
		/// 轻之家
		/// </summary>
		public const string BAS_AIAPP_CLIENTSECRET = "BAS_AIAPP_CLIENTSECRET";

		/// <summary>
		/// 轻之家
		/// </summary>
		public const string BAS_AIAPP_HOSTNAME = "BAS_AIAPP_HOSTNAME";

		/// <summary>
		///  轻之家
		/// </summary>
		public const string BAS_AIAPP_CLIENTID_TEST = "BAS_AIAPP_CLIENTID_TEST";

		/// <summary>
		/// 轻之家
		/// </summary>
		public const string BAS_AIAPP_CLIENTSECRET_TEST = "BAS_AIAPP_CLIENTSECRET_TEST";

		/// <summary>
		/// 轻之家
		/// </summary>
		public const string BAS_AIAPP_HOSTNAME_TEST = "BAS_AIAPP_HOSTNAME_TEST";

		/// <summary>
		/// 轻之家
		/// </summary>
		public const string BAS_AIAPP_PUBLICKEY = "BAS_AIAPP_PUBLICKEY";

		/// <summary>
		/// 轻之家
		/// </summary>
		public const string BAS_AIAPP_PUBLICKEYFORVELVALIA = "BAS_AIAPP_PUBLICKEYFORVELVALIA";

		/// <summary>
		/// 轻之家
		/// </summary>
		public const string BAS_AIAPP_PUBLICKEYFORTHRID = "BAS_AIAPP_PUBLICKEYFORTHRID";

		/// <summary>
		/// 轻之家
		/// </summary>
		public const string BAS_AIAPP_PRIKEYFORTHRID = "BAS_AIAPP_PRIKEYFORTHRID";

		/// <summary>
		/// 轻之家
		/// </summary>
		public const string BAS_AIAPP_SALT = "BAS_AIAPP_SALT";

		/// <summary>
		/// 轻之家
		/// </summary>
		public const string BAS_AIAPP_YZJKJSPKEY = "BAS_AIAPP_YZJKJSPKEY";
		#endregion 移动平台

		#region BBC
		/// <summary>
		///  BBC
		/// </summary>
		public const string BAS_BBC_DCSECRETKEY_PUB = "BAS_BBC_DCSECRETKEY_PUB";

		/// <summary>
		/// BBC
		/// </summary>
		public const string BAS_BBC_DCSECRETKEY_PRI = "BAS_BBC_DCSECRETKEY_PRI";

		/// <summary>
		/// BBC
		/// </summary>
		public const string BAS_BBC_DCSECRETKEY = "BAS_BBC_DCSECRETKEY";

		/// <summary>
		/// BBC
		/// </summary>
		public const string BAS_BBC_DCSECRETKEY_NEW = "BAS_BBC_DCSECRETKEY_NEW";

		#endregion BBC

		#region OAuth2

		/// <summary>
		///  OAuth2
		/// </summary>
		public const string BAS_OAuth2_USER_DEFAULT_MPD = "BAS_OAuth2_USER_DEFAULT_MPD";
		#endregion OAuth2

		#region SAML
		/// <summary>
		///  BAS_SAML
		/// </summary>
		public const string BAS_SAML_USER_DEFAULT_MPD = "BAS_SAML_USER_DEFAULT_MPD";

		#endregion SAML

		#region 补丁安装相关

		/// <summary>
		/// 补丁安装配置信息-application id
		/// </summary>
		public const string BAS_PATCH_INSTALLED_APPID = "BAS_PATCH_INSTALLED_APPID";

		/// <summary>
		/// 补丁安装配置信息-secret
		/// </summary>
		public const string BAS_PATCH_INSTALLED_SECRET = "BAS_PATCH_INSTALLED_SECRET";

		/// <summary>
		/// 补丁安装配置信息-产品编码
		/// </summary>
		public const string BAS_PATCH_INSTALLED_PRID = "BAS_PATCH_INSTALLED_PRID";

		/// <summary>
		/// 补丁安装配置信息-service code
		/// </summary>
		public const string BAS_PATCH_INSTALLED_SERVICECODE = "BAS_PATCH_INSTALLED_SERVICECODE";

		#endregion 补丁安装相关

		#region WebAPI认证相关

		/// <summary>
		///  WebAPIUsDefaultMpd
		/// </summary>
		public const string BAS_WEBAPI_AUTH_USDEFAULT_MPD = "BAS_WEBAPI_AUTH_USDEFAULT_MPD";

		/// <summary>
		/// WebApi所需用到的us:default表情符组DefaultMpd2
		/// </summary>
		public const string BAS_WEBAPI_AUTH_USDEFAULT_MPD2 = "BAS_WEBAPI_AUTH_USDEFAULT_MPD2";

		/// <summary>
		/// WebApi所需用到的us:default表情符组DefaultMpd3
		/// </summary>
		public const string BAS_WEBAPI_AUTH_USDEFAULT_MPD3 = "BAS_WEBAPI_AUTH_USDEFAULT_MPD3";

		#endregion WebAPI认证相关

		#region 客户端

		/// <summary>
		///  试用客户端申请ClientId
		/// </summary>
		public const string BAS_TRIAL_SERVICE_CLIENTID = "BAS_TRIAL_SERVICE_CLIENTID";

		/// <summary>
		/// 试用客户端申请ClientSecret
		/// </summary>
		public const string BAS_TRIAL_SERVICE_CLIENTSECRET = "BAS_TRIAL_SERVICE_CLIENTSECRET";

		#endregion 客户端

		#region 微博

		/// <summary>
		/// 微博AppKey
		/// </summary>
		public const string BAS_KD_WEIBO_APPKEY = "BAS_KD_WEIBO_APPKEY";

		/// <summary>
		/// 微博AppSecret
		/// </summary>
		public const string BAS_KD_WEIBO_APPSECRET = "BAS_KD_WEIBO_APPSECRET";

		/// <summary>
		/// 微博公钥
		/// </summary>
		public const string BAS_KD_WEIBO_PUBLICKEY = "BAS_KD_WEIBO_PUBLICKEY";

		#endregion 微博

		#region 协同办公
		/// <summary>
		/// 云存储测试环境
		/// </summary>
		public const string BAS_CLOUDSTROAGE_APPID_TEST = "BAS_CLOUDSTROAGE_APPID_TEST";
		/// <summary>
		/// Test-environment secret that pairs with BAS_CLOUDSTROAGE_APPID_TEST above. Entries
		/// ending in _TEST sit beside a production entry with the same stem, and the two must stay
		/// distinct strings.
		/// </summary>
		public const string BAS_CLOUDSTROAGE_APPSECRET_TEST = "BAS_CLOUDSTROAGE_APPSECRET_TEST";

		/// <summary>
		/// 云存储正式环境
		/// </summary>
		public const string BAS_CLOUDSTROAGE_APPID = "BAS_CLOUDSTROAGE_APPID";
		/// <summary>
		/// Production counterpart of BAS_CLOUDSTROAGE_APPSECRET_TEST. It must not be given the same
		/// value as the test entry, or both environments would read one setting.
		/// </summary>
		public const string BAS_CLOUDSTROAGE_APPSECRET = "BAS_CLOUDSTROAGE_APPSECRET";
		#endregion 协同办公

		#region 授权服务器
		/// <summary>
		/// Id, secret and salt entries of the 授权服务器 group share the BAS_KDCLOUD_AD_ prefix. A value
		/// that collides with any other constant in this class would make two settings resolve to
		/// one entry.
		/// </summary>
		public const string BAS_KDCLOUD_AD_APPID = "BAS_KDCLOUD_AD_APPID";
		/// <summary>
		/// Secret for the same group as BAS_KDCLOUD_AD_APPID.
		/// </summary>
		public const string BAS_KDCLOUD_AD_APPSECRET = "BAS_KDCLOUD_AD_APPSECRET";
		/// <summary>
		/// Salt for the same group. It is kept as its own entry, separate from the secret above.
		/// </summary>
		public const string BAS_KDCLOUD_AD_APPSALT = "BAS_KDCLOUD_AD_APPSALT";
		#endregion 授权服务器

		#region 注册推送服务 MQ
		/// <summary>
		/// PUSH_MQ用户名
		/// </summary>
		public const string BAS_CLOUDERP_MQUSER = "BAS_CLOUDERP_MQUSER";

		/// <summary>
		/// PUSH_MQ密码
		/// </summary>
		public const string BAS_CLOUDERP_MQPWD = "BAS_CLOUDERP_MQPWD";
        #endregion 注册推送服务 MQ

		#region 联接100
		/// <summary>
		/// The four 联接100 entries share the BAS_LIANJIE100_ prefix. Each is a separate stored
		/// setting, not parts of one value.
		/// </summary>
		public const string BAS_LIANJIE100_APPID = "BAS_LIANJIE100_APPID";
		public const string BAS_LIANJIE100_APPSECRET = "BAS_LIANJIE100_APPSECRET";
		/// <summary>
		/// The token is stored apart from the app id and secret above.
		/// </summary>
		public const string BAS_LIANJIE100_TOKEN = "BAS_LIANJIE100_TOKEN";
		/// <summary>
		/// The AES key is held as its own entry.
		/// </summary>
		public const string BAS_LIANJIE100_ENCODINGAESKEY = "BAS_LIANJIE100_ENCODINGAESKEY";

		#endregion 联接100

		#region 执行动态密文不强制更新
		/// <summary>
		/// This is the only entry in the 执行动态密文不强制更新 region. Its value differs from the other
		/// *_USDEFAULT_MPD names, so each resolves to its own setting.
		/// </summary>
		public const string BAS_PSDPOLICY_USDEFAULT_MPD = "BAS_PSDPOLICY_USDEFAULT_MPD";
		#endregion

		#region CA证书
		/// <summary>
		/// CA证书私钥
		/// </summary>
		public const string BAS_CERTIFICATEAUTH_PRIVATEKEY = "BAS_CERTIFICATEAUTH_PRIVATEKEY";

		/// <summary>
		/// CA证书公钥
		/// </summary>
		public const string BAS_CERTIFICATEAUTH_PUBLICKEY = "BAS_CERTIFICATEAUTH_PUBLICKEY";
		#endregion

		#region 百度
		/// <summary>
		/// 百度智能云Token
		/// </summary>
		public const string BAS_AI_BAIDU_ACCESSTOKEN = "BAS_AI_BAIDU_ACCESSTOKEN";
		#endregion

		#region 数据中心配置参数
		/// <summary>
		/// 小应用EAS数据中心AES密钥
		/// </summary>
		public const string BAS_DATACENTER_AESKEY = "BAS_DATACENTER_AESKEY";

		/// <summary>
		/// 小应用EAS数据中心RSA公钥
		/// </summary>
		public const string BAS_DATACENTER_RSAPUBKEY = "BAS_DATACENTER_RSAPUBKEY";

		/// <summary>
		/// EAS数据中心RSA私钥
		/// </summary>
		public const string BAS_DATACENTER_RSAPPRIKEY = "BAS_DATACENTER_RSAPPRIKEY";

		/// <summary>
		/// EAS数据中心Des秘钥
		/// </summary>
		public const string BAS_DATACENTER_DESKEY = "BAS_DATACENTER_DESKEY";

		#endregion

		#region 集成时初始化操作
		/// <summary>
		/// 集成商校验的密文
		/// </summary>
		public const string BAS_SYS_INITIALIZE_USDEFAULT = "BAS_SYS_INITIALIZE_USDEFAULT";

		/// <summary>
		/// 集成商校验的密文摘要
		/// </summary>
		public const string BAS_SYS_INITIALIZE_USDEFAULT_MD = "BAS_SYS_INITIALIZE_USDEFAULT_MD";
		#endregion

		#region 云SR平台API

		/// <summary>
		/// App id and secret for 云SR平台API. They are separate from the BAS_CLOUDSR_CLUB_ entries
		/// further down, although the prefixes overlap.
		/// </summary>
		public const string BAS_CLOUDSR_API_APPID = "BAS_CLOUDSR_API_APPID";
		/// <summary>
		/// Secret that pairs with BAS_CLOUDSR_API_APPID.
		/// </summary>
		public const string BAS_CLOUDSR_API_APPSECRET = "BAS_CLOUDSR_API_APPSECRET";

		#endregion

		#region 协同办公迅桐APP
		/// <summary>
		/// app迅桐客户端密文
		/// </summary>
		public const string BAS_XUNTONG_APP_USDEFAULT = "BAS_XUNTONG_APP_USDEFAULT";
		/// <summary>
		/// app迅桐客户端密文
		/// </summary>
		public const string BAS_XUNTONG_APP_USDEFAULT_MD = "BAS_XUNTONG_APP_USDEFAULT_MD";

		#endregion

		#region 估价接口

		/// <summary>
		///  估价WebApi私钥
		/// </summary>
		public const string BAS_APPRAISE_API_PRIKEY = "BAS_APPRAISE_API_PRIKEY";
		#endregion

		#region 外链token参数

		/// <summary>
		///  外链token盐值
		/// </summary>
		public const string BAS_EXTRENALLINK_TOKEN_SALT = "BAS_EXTRENALLINK_TOKEN_SALT";
		#endregion 外链token参数

		#region 云SR平台开放WebApi

		/// <summary>
		///  CloudSRClubAppKey
		/// </summary>
		public const string BAS_CLOUDSR_CLUB_APPKEY = "BAS_CLOUDSR_CLUB_APPKEY";

		/// <summary>
		///  微网关于 CloudSR平台移动网站 的token密文
		/// </summary>
		public const string BAS_CLOUDSR_CLUB_USDEFAULT_MD = "BAS_CLOUDSR_CLUB_USDEFAULT_MD";
		#endregion

		#region 移动公众号 - 微网关
		/// <summary>
		/// 移动公众号 - 微网关的token名称
		/// </summary>
		public const string BAS_MOBILE_WEIXIN_USDEFAULT_NAME = "BAS_MOBILE_WEIXIN_USDEFAULT_NAME";
		/// <summary>
		/// 移动公众号 - 微网关的tokenMD值
		/// </summary>
		public const string BAS_MOBILE_WEIXIN_USDEFAULT_MD = "BAS_MOBILE_WEIXIN_USDEFAULT_MD";
		#endregion

		#region 移动公众号 - SRM

		/// <summary>
		/// 移动公众号 - srm的token名称
		/// </summary>
		public const string BAS_MOBILE_SRM_USDEFAULT_NAME = "BAS_MOBILE_SRM_USDEFAULT_NAME";
		/// <summary>
		/// 移动公众号 - srm的tokenMD值
		/// </summary>
		public const string BAS_MOBILE_SRM_USDEFAULT_MD = "BAS_MOBILE_SRM_USDEFAULT_MD";
		#endregion

		#region 匿名访问-登录账户和密码
		/// <summary>
		/// 匿名访问-用户账户
		/// </summary>
		public const string BAS_DEFAULTSERVICE_GUESTNAME = "BAS_DEFAULTSERVICE_GUESTNAME";
		/// <summary>
		/// 匿名访问-登录密码
		/// </summary>
		public const string BAS_DEFAULTSERVICE_GUESTPASSWORD = "BAS_DEFAULTSERVICE_GUESTPASSWORD";
		#endregion

        #region RSA(32字节)侧私钥解密
        /// <summary>
        /// RSA数字签名密钥(私钥)
        /// </summary>
        public const string BAS_RSA32DECODE_PRIVATEKEY = "BAS_RSA32DECODE_PRIVATEKEY";
        /// <summary>
        /// RSA2模数
        /// </summary>
        public const string BAS_RSA32CRYPT_MODULUS = "BAS_RSA32CRYPT_MODULUS";
        #endregion

		#region 协同办公微博用

		/// <summary>
		/// 协同办公微博秘钥
		/// </summary>
		public const string BAS_KDMICROBLOGARGS_SECRET="BAS_KDMICROBLOGARGS_SECRET";
		/// <summary>
		/// 协同办公微博使用来源
		/// </summary>
		public const string BAS_KDMICROBLOGARGS_SOURCE = "BAS_KDMICROBLOGARGS_SOURCE";
		#endregion

		#region Simplee登录使用的Passport
		/// <summary>
		/// SimpleeLogin相关秘钥
		/// </summary>
		public const string BAS_SimpleePassportPPD = "BAS_SimpleePassportPPD";
		/// <summary>
		/// SimpleeLogin相关秘钥
		/// </summary>
		public const string BAS_SimpleePassportPPDSALT = "BAS_SimpleePassportPPDSALT";
		#endregion

		#region Cloud内部服务调用得Token
		/// <summary>
		/// Cloud调用各个内部服务的Token
		/// </summary>
		public const string BAS_CLOUDAPPSECRET = "BAS_CLOUDAPPSECRET";
		#endregion Cloud内部服务调用得Token

		#region ESign使用的加密解密密钥
		/// <summary>
		/// 解密网页图片的文件ID
		/// </summary>
		public const string BAS_FORMIDENCRYPTERSALT = "BAS_FORMIDENCRYPTERSALT";
		#endregion

		#region 云之家接口调用的相关密钥
		/// <summary>
		/// 固定秘钥值，BizKey/FID/hexString验签辅助使用
		/// </summary>
		public const string BAS_MCAPPENCRYPTORKEY = "BAS_MCAPPENCRYPTORKEY";
		/// <summary>
		/// 向量秘钥SecretKeySpec中的IV值其AES或DES128之类的字符串长度必须位8的倍数
		/// </summary>
		public const string BAS_MCAPPENCRYPTORIV = "BAS_MCAPPENCRYPTORIV";
		#endregion

        #region 授权模块下载页面相关
        /// <summary>
        /// Key entry for the 授权模块下载页面相关 region. Its IV is stored under the separate entry below.
        /// </summary>
        public const string BAS_CLOUDLICMODELMANAGERKEY = "BAS_CLOUDLICMODELMANAGERKEY";

        /// <summary>
        /// IV entry that goes with BAS_CLOUDLICMODELMANAGERKEY.
        /// </summary>
        public const string BAS_CLOUDLICMODELMANAGERIV = "BAS_CLOUDLICMODELMANAGERIV";
        #endregion
    }

}
