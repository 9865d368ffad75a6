/*
 * Plain data shapes for calls to external services: organization lists, license occupation and
 * license content, QR login, supplier lookups, user mapping, to-do processing, single sign-on, ERP
 * account and environment info, report results and tokens. Most result types repeat one envelope
 * of success, error, errorCode and data, where data is a string, a list or a generic T. The only
 * behaviour is constructors that set defaults, an IsDefault property backed by a field that starts
 * true, and Json.NET attributes on QRCodeInfo that keep appId and appSecret out of serialized
 * output.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Newtonsoft.Json;

namespace Kingdee.BOS.BusinessEntity.VelvaLia
{
	/// <summary>
	/// An envelope using errcode and description in place of success and error. data has no
	/// initializer and stays null until assigned.
	/// </summary>
	public class CloudPassGetOrgsResult
	{
		public int errcode { get; set; }

		public string description { get; set; }

		public List<CloudPassOrgInfo> data { get; set; }
	}

	public class CloudPassOrgInfo
	{
		public int tid { get; set; }

		public string name { get; set; }

		public string sname { get; set; }

		public string avatar { get; set; }

		/// <summary>
		/// is_admin, is_creator and is_auth are ints, not bools, so callers compare them to numbers
		/// rather than test them as flags.
		/// </summary>
		public int is_admin { get; set; }

		public int type { get; set; }

		public string secret { get; set; }

		public int is_creator { get; set; }

		public int is_auth { get; set; }
	}

	/// <summary>
	/// isGray is a string here, while isFree, isWhiteList and isSuccess are bools, so a gray check
	/// compares text.
	/// </summary>
	public class LicOccupyInfo
	{
		public string eid { get; set; }

		public string appId { get; set; }

		public bool isFree { get; set; }

		public string isGray { get; set; }

		public bool isWhiteList { get; set; }

		public bool isSuccess { get; set; }

		public string message { get; set; }

		public int totalNumber { get; set; }

		public int occNumber { get; set; }
	}

	public class LicOccupyParm
	{
		/// <summary>
		/// UserId is a long, while eid stays a string, the same type as LicOccupyInfo.eid.
		/// </summary>
		public long UserId { get; set; }

		public string eid { get; set; }

		public string accessToken { get; set; }

		public string appId { get; set; }

		public string openId { get; set; }

		public string userName { get; set; }

		public string phone { get; set; }

		public int platformType { get; set; }

		/// <summary>
		/// IsDefault reads and writes _isDefault. This lets the value start at true, whereas a bare
		/// auto-property would start at false.
		/// </summary>
		public bool IsDefault
		{
			get
			{
				return this._isDefault;
			}
			set
			{
				this._isDefault = value;
			}
		}

		/// <summary>
		/// The initializer runs before any constructor body, so each new LicOccupyParm reports
		/// IsDefault true until a caller sets it to false.
		/// </summary>
		private bool _isDefault = true;
	}

	/// <summary>
	/// Pairs a signData string with typed content. Nothing in this class checks one against the
	/// other.
	/// </summary>
	public class LightAppLicInfo<T>
	{
		public string signData { get; set; }

		public T content { get; set; }
	}

	public class LightAppContent
	{
		/// <summary>
		/// IsGray is a bool here, unlike the string isGray on LicOccupyInfo.
		/// </summary>
		public bool IsGray { get; set; }

		public List<LicenseInfo> licenseInfo { get; set; }
	}

	public class LicenseInfo
	{
		public bool isWhiteList { get; set; }

		public bool isFree { get; set; }

		public string appId { get; set; }

		public int totalNumber { get; set; }

		/// <summary>
		/// startDate and endDate default to DateTime.MinValue when never set.
		/// </summary>
		public DateTime startDate { get; set; }

		public DateTime endDate { get; set; }
	}

	/// <summary>
	/// A generic envelope. With the parameterless constructor, success is false, error and
	/// errorCode are null, and data is default(T).
	/// </summary>
	public class NormalResult<T>
    {
		public NormalResult()
		{
		}
        /// <summary>
        /// The argument is stored as data.
        /// </summary>
        public NormalResult(T ret)
        {
            // Only data is set, so success stays false until the caller sets it. For example, new
            // NormalResult<int>(5) has data 5 and success false.
            data = ret;
        }

        public bool success { get; set; }

        public string error { get; set; }

        public string errorCode { get; set; }

        public T data { get; set; }
    }


    /// <summary>
    /// The same envelope, with data held as a string.
    /// </summary>
    public class NormalResult
	{
		public bool success { get; set; }

		public string error { get; set; }

		public string errorCode { get; set; }

		public string data { get; set; }
	}

	/// <summary>
	/// Every field is a string, including MsgId and CreateTime, so numeric or time parsing is left
	/// to whoever reads them. Payload holds the message body.
	/// </summary>
	public class PublicAccountCallMsg
	{
		public string ServiceType { get; set; }

		/// <summary>
		/// 企业公共号的appId
		/// </summary>
		public string PubAccId { get; set; }

		/// <summary>
		/// 企业公共号名称
		/// </summary>
		public string pubName { get; set; }

		/// <summary>
		/// 用户所属的公共号AppID
		/// </summary>
		public string FromUserName { get; set; }

		/// <summary>
		/// 用户所属的人员ID
		/// </summary>
		public string Uid { get; set; }

		/// <summary>
		/// 团队ID
		/// </summary>
		public string Uname { get; set; }

		/// <summary>
		/// 目标账号类型
		/// </summary>
		public string ToUserName { get; set; }

		/// <summary>
		/// 当前请求的消息类型
		/// </summary>
		public string MsgType { get; set; }

		/// <summary>
		/// 消息ID，64位整型
		/// </summary>
		public string MsgId { get; set; }

		/// <summary>
		/// 请求方的团队ID
		/// </summary>
		public string Eid { get; set; }

		/// <summary>
		/// int + String，消息创建时间 （整型） + UTC编码时间
		/// </summary>
		public string CreateTime { get; set; }

		/// <summary>
		/// 公共号的认证token
		/// </summary>
		public string PubToken { get; set; }

		public PublicAccountPayload Payload { get; set; }
	}

	/// <summary>
	/// One flat shape covers text, picture, voice, link and location fields. Fields that do not
	/// apply to a given MsgType are left unset.
	/// </summary>
	public class PublicAccountPayload
	{
		/// <summary>
		/// 消息内容，仅单聊时，调用客户端消息通知时，未读数减一处理
		/// </summary>
		public string Content { get; set; }

		/// <summary>
		/// 图片消息，仅单聊时，调用客户端消息通知时，未读数减一处理
		/// </summary>
		public string PicUrl { get; set; }

		/// <summary>
		/// 图片消息，仅单聊时，调用客户端消息通知时，未读数减一处理
		/// </summary>
		public string MediaId { get; set; }

		/// <summary>
		/// 音频文件格式数据，amr,speex,mp3,wav
		/// </summary>
		public string Format { get; set; }

		/// <summary>
		/// 图文消息的标题
		/// </summary>
		public string Title { get; set; }

		/// <summary>
		/// 图文消息的描述
		/// </summary>
		public string Description { get; set; }

		/// <summary>
		/// 图文消息指向的url
		/// </summary>
		public string Url { get; set; }

		/// <summary>
		/// 纬度信息内容
		/// </summary>
		public string Location_X { get; set; }

		/// <summary>
		/// 经度信息内容
		/// </summary>
		public string Location_Y { get; set; }

		/// <summary>
		/// 地图缩放值
		/// </summary>
		public string Scale { get; set; }

		/// <summary>
		/// 详细信息
		/// </summary>
		public string Label { get; set; }

		/// <summary>
		/// 媒体文件字段
		/// </summary>
		public string ThumbMediaId { get; set; }
	}

	/// <summary>
	/// OptOut makes Json.NET serialize every public member except those marked JsonIgnore, so of
	/// the three properties only callback is written.
	/// </summary>
	[JsonObject(MemberSerialization = MemberSerialization.OptOut)]
	public class QRCodeInfo
	{
		public QRCodeInfo()
		{
			// Each instance gets a new Guid in "N" format: 32 hex digits with no hyphens.
			this.appId = Guid.NewGuid().ToString("N");
			// appSecret and callback start as empty strings, so a fresh QRCodeInfo serializes
			// callback as an empty string rather than null.
			this.appSecret = string.Empty;
			this.callback = string.Empty;
		}

		/// <summary>
		/// Excluded from serialized output, as appSecret is, so neither value leaves this object
		/// through Json.NET.
		/// </summary>
		[JsonIgnore]
		public string appId { get; set; }

		[JsonIgnore]
		public string appSecret { get; set; }

		public string callback { get; set; }
	}

	public class QRCoderResult
	{
		public string token { get; set; }

		public string url { get; set; }

		/// <summary>
		/// expiretime is a long and interval is a string. Neither is parsed or checked here.
		/// </summary>
		public long expiretime { get; set; }

		public string interval { get; set; }

		public string ticket { get; set; }
	}

	public class QRResult<T>
	{
		/// <summary>
		/// data is a public field, not a property. Json.NET includes public fields by default, but
		/// code that reflects only over properties will miss it.
		/// </summary>
		public T data;

		public bool success { get; set; }

		public string error { get; set; }

		public string errorCode { get; set; }

		/// <summary>
		/// innererror, dbid and appid add detail beyond the common success, error and errorCode
		/// envelope.
		/// </summary>
		public string innererror { get; set; }

		public string dbid { get; set; }

		public string appid { get; set; }
	}

	public class SupplierChargeInfo
	{
		public string name { get; set; }

		public string phone { get; set; }

		public string openid { get; set; }

		public string status { get; set; }

		public string eid { get; set; }
	}

	/// <summary>
	/// data here is a list of plain strings, while SupplierContactResult carries full
	/// SupplierChargeInfo entries.
	/// </summary>
	public class SupplierChargeResult
	{
		public bool success { get; set; }

		public string error { get; set; }

		public string errorCode { get; set; }

		public List<string> data { get; set; }
	}

	public class SupplierContactResult
	{
		public bool success { get; set; }

		public string error { get; set; }

		public string errorCode { get; set; }

		public List<SupplierChargeInfo> data { get; set; }
	}

	public class SupplierInfo
    {
		public string code { get; set; }

		public string name { get; set; }

		public string type { get; set; }

		/// <summary>
		/// hasCertified is an int, not a bool.
		/// </summary>
		public int hasCertified { get; set; }

		/// <summary>
		/// 供应商所属企业ID
		/// </summary>
		public string eid { get; set; }

		/// <summary>
		/// 公司名称
		/// </summary>
		public string companyName { get; set; }

		public string companytype { get; set; }
	}

	public class SupplierResult
	{
		public bool success { get; set; }

		public string error { get; set; }

		public string errorCode { get; set; }

		public List<SupplierInfo> data { get; set; }
	}

	public class UserMapInfo
	{
		/// <summary>
		/// OpenId, Phone, UserName and PhotoUrl start as empty strings, so they can be read without
		/// null checks. UserType, status and email get no default and start null, and UserId starts
		/// at 0.
		/// </summary>
		public UserMapInfo()
		{
			this.OpenId = string.Empty;
			this.Phone = string.Empty;
			this.UserName = string.Empty;
			this.PhotoUrl = string.Empty;
		}

		/// <summary>
		/// 海鸥UserId
		/// </summary>
		public long UserId { get; set; }

		/// <summary>
		/// 云之家OpenID
		/// </summary>
		public string OpenId { get; set; }

		/// <summary>
		/// 海鸥人员电话
		/// </summary>
		public string Phone { get; set; }

		/// <summary>
		/// 海鸥人员姓名
		/// </summary>
		public string UserName { get; set; }

		/// <summary>
		/// 头像链接
		/// </summary>
		public string PhotoUrl { get; set; }

		public string UserType { get; set; }

        public string status { get; set; }

		public string email { get; set; }

	}

	public class TodoMsgInfo
	{
		public string eid { get; set; }

		public string sourceType { get; set; }

		public string openId { get; set; }

		/// <summary>
		/// Neither list is created here, so sourceIds and realSourceIds stay null until assigned.
		/// </summary>
		public List<string> sourceIds { get; set; }

		public List<string> realSourceIds { get; set; }

		public string sign { get; set; }
	}

	public class UnifiedProcessTodoMsgInfo
	{
		public string eid { get; set; }

		public string appId { get; set; }

		public string openId { get; set; }

		public List<string> bizIds { get; set; }
	}

	/// <summary>
	/// errorCode is an int in this envelope, unlike the string errorCode of NormalResult.
	/// </summary>
	public class BatchDealTodoResult
	{
		public BatchDealTodoResult()
		{
		}

		/// <summary>
		/// Sets only error and success, so errorCode stays 0 and data stays null. For example, new
		/// BatchDealTodoResult("x", false) has no MsgInfo.
		/// </summary>
		public BatchDealTodoResult(string _error, bool _success)
		{
			this.error = _error;
			this.success = _success;
		}

		public int errorCode { get; set; }

		public string error { get; set; }

		public bool success { get; set; }

		public MsgInfo data { get; set; }
	}

	public class MsgInfo
	{
		/// <summary>
		/// successIds has no initializer and stays null until assigned.
		/// </summary>
		public List<string> successIds { get; set; }
	}

	public class VelvaLiaMsgReceiver
    {
        public long Fid { get; set; }

		/// <summary>
		/// 海鸥UserId
		/// </summary>
		public long UserId { get; set; }

		/// <summary>
		/// 云之家openId
		/// </summary>
		public string OpenId { get; set; }

		/// <summary>
		/// 代办协议是否出错
		/// </summary>
		public bool IsErroMsg { get; set; }
	}

	/// <summary>
	/// Every member is a string, including dates such as birthday and hireDate and flags such as
	/// isAdmin, isHidePhone and active, so callers parse them as needed. contact is the only nested
	/// object.
	/// </summary>
	public class ACQSSOInfo
	{
		public string uid { get; set; }

		public string birthday { get; set; }

		public string createTime { get; set; }

		public string phone { get; set; }

		public string department { get; set; }

		public string registerDate { get; set; }

		public string networkSubType { get; set; }

		public string oauth_token_secret { get; set; }

		public Contact contact { get; set; }

		public string eid { get; set; }

		public string city { get; set; }

		public string userType { get; set; }

		public string orgId { get; set; }

		public string id { get; set; }

		public string positiveDate { get; set; }

		public string token { get; set; }

		public string oauth_token { get; set; }

		public string name { get; set; }

		public string wbUserId { get; set; }

		public string gender { get; set; }

		public string userName { get; set; }

		public string jobNo { get; set; }

		public string tid { get; set; }

		public string jobTitle { get; set; }

		public string fullPinyin { get; set; }

		public string identityId { get; set; }

		public string provice { get; set; }

		public string status { get; set; }

		public string updateTime { get; set; }

		public string orgInfoId { get; set; }

		public string hireDate { get; set; }

		public string companyName { get; set; }

		public string weights { get; set; }

		public string email { get; set; }

		public string isHidePhone { get; set; }

		public string active { get; set; }

		public string activeTime { get; set; }

		public string isAdmin { get; set; }

		public string oId { get; set; }

		public string photoUrl { get; set; }

		public string wbNetworkId { get; set; }

		public string openId { get; set; }
	}

	/// <summary>
	/// PublicContact and PrivateContact have identical members but are separate types, so one
	/// cannot be assigned where the other is expected.
	/// </summary>
	public class Contact
	{
		public List<PublicContact> publicContact { get; set; }

		public List<PrivateContact> privateContact { get; set; }
	}

	public class PublicContact
	{
		public string publicid { get; set; }

		public string value { get; set; }
	}

	public class PrivateContact
	{
		public string publicid { get; set; }

		public string value { get; set; }
	}

	public class ACQSSOInfoRequest
    {
        public string eid { get; set; }

        public string oid { get; set; }

        public string code { get; set; }

        public string clientId { get; set; }
    }

	/// <summary>
	/// Members use PascalCase, unlike the lowercase results around it, so default serialization
	/// writes Success, Message and Domain as keys.
	/// </summary>
	public class CloudUrlResult
	{
		public bool Success { get; set; }

		public string Message { get; set; }

		public List<string> Domain { get; set; }
	}

	public class ERPAcctInfo
	{
		public string id { get; set; }

		public string acctNumber { get; set; }

		public string acctName { get; set; }

		public string dbServer { get; set; }

		public string dbUser { get; set; }

		public string dbPwd { get; set; }

		/// <summary>
		/// dbType and status are typed by ERPInfoEnum members. updateTime and createTime start at
		/// DateTime.MinValue.
		/// </summary>
		public ERPInfoEnum.DBType dbType { get; set; }

		public string dbVersion { get; set; }

		public string dbName { get; set; }

		public string erpInfoId { get; set; }

		public DateTime updateTime { get; set; }
		public DateTime createTime { get; set; }

		public ERPInfoEnum.Status status { get; set; }
	}

	/// <summary>
	/// A narrower shape than ERPAcctInfo. It has no dbUser, dbPwd, dbName, timestamps or status,
	/// and its eid is an int.
	/// </summary>
	public class ERPAcctInfoEntity
	{
		public string id { get; set; }

		public string acctNumber { get; set; }

		public string acctName { get; set; }

		public string erpInfoId { get; set; }

		public int eid { get; set; }

		public ERPInfoEnum.DBType dbType { get; set; }

		public string dbServer { get; set; }

		public string dbVersion { get; set; }
	}

	public class ERPEnvironmentInfo
	{
		public string softwareCode { get; set; }

		public string productName { get; set; }

		public string productVersion { get; set; }

		public string osVersion { get; set; }

		/// <summary>
		/// 对象所属EID，8位数字整型
		/// </summary>
		public int eid { get; set; }
	}

	public class PermitData
	{
		public string permitData { get; set; }
	}

    /// <summary>
    /// [Serializable] lets runtime serializers handle the type. The constructor sets data to
    /// default(T), which is null for reference types and zero for numbers. errorCode uses the
    /// ReturnCode type.
    /// </summary>
    [Serializable]
    public class ReportResult<T>
    {
		public ReportResult()
		{
			this.data = default(T);
		}
		public string error { get; set; }

		public ReturnCode errorCode { get; set; }

		public bool success { get; set; }

		public T data { get; set; }
	}

	/// <summary>
	/// The non-generic counterpart, with data as a string.
	/// </summary>
	[Serializable]
	public class ReportResult
	{
		public string error { get; set; }

		public ReturnCode errorCode { get; set; }

		public bool success { get; set; }

		public string data { get; set; }
	}

	public class SSOToken
	{
		public string ssoToken { get; set; }

		public string expireTime { get; set; }
	}

	/// <summary>
	/// Carries both a relative expireIn as an int and an absolute expiredt. Neither is computed
	/// from the other in this class.
	/// </summary>
	public class Token
	{
		public string accessToken { get; set; }

		public int expireIn { get; set; }

		public string refreshToken { get; set; }

		public DateTime expiredt { get; set; }
	}

	/// <summary>
	/// 企业应用实例的密钥对（申请结果）
	/// </summary>
	public class VelvaLiaKeyResult
	{
	}

	/// <summary>
	/// 报表服务连接信息（换取访问令牌用）
	/// </summary>
	public class VelvaLiaReportConnInfo
	{
	}

	/// <summary>
	/// code and expireTime are both strings. expireTime is not parsed here.
	/// </summary>
	public class QUAVOVANCodeInfo
	{

		public string code { get; set; }

		public string expireTime { get; set; }

	}

	/// <summary>
	/// FieldEntityInfos has no initializer and stays null until assigned.
	/// </summary>
	public class VelvaLiaUnitProBillInfo
	{
		/// <summary>
		/// 业务对象元数据标识
		/// </summary>
		public string BillFormId { get; set; }

		/// <summary>
		/// 业务对象名称
		/// </summary>
		public string BillName { get; set; }

		/// <summary>
		/// 业务对象的统一待办的视图字段集合
		/// </summary>
		public List<VelvaLiaUnitProFieldEntityInfo> FieldEntityInfos { get; set; }

	}

	public class VelvaLiaUnitProFieldEntityInfo
	{
		/// <summary>
		/// 字段元数据标识
		/// </summary>
		public string FieldName { get; set; }

		/// <summary>
		/// 字段类型
		/// </summary>
		public string FieldType { get; set; }
	}

	/// <summary>
	/// Both flags are false unless set.
	/// </summary>
	public class VelvaLiaUserConfig
	{
		/// <summary>
		/// 是否新增 true新增
		/// </summary>
		public bool addUser { get; set; }
		/// <summary>
		/// 是否变更 true变更
		/// </summary>
		public bool changeForbiddenUser { get; set; }
	}
}
