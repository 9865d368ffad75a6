/*
 * Talks to the cloud open API whose base address is KDConfiguration.Current.MCloudOpenAPI,
 * covering product-instance licensing, enterprise configuration and members, and defines the JSON
 * shapes it reads. The three URL builders only return addresses, while the request methods make
 * the HTTP call themselves, with the PassportConst client id and secret in the query string. They
 * deserialize the body with KDObjectConverter and turn transport errors, parse errors and a
 * nonzero errcode into a failed ResultInfo or PostRegUserResult carrying a localized or raw
 * message. GetProductInstance is the only method that caches, and it stores successful results
 * only. The DynamicObject overload of PostRegUser builds a RegMemberInfo and delegates to the
 * other overload.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.CloudPlatform;
using Kingdee.BOS.BusinessEntity.UserManager;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Util
{
	/// <summary>
	/// 用于云之家企业的帮助类
	/// </summary>
	public static class CloudErpLicHelper
	{
		/// <summary>
		/// 获取下载许可证文件的Uri,
		/// </summary>
		/// <param name="prod_inst_code"></param>
		/// <param name="licType"></param>
		/// <returns></returns>
		public static string GetDownloadLicRequestUrl(string prod_inst_code, int licType = 0)
		{
			// licType 1 selects the v1 route, and every other value, including the default 0,
			// selects the unversioned one with the same query. For example, code P1 with licType 0
			// gives MCloudOpenAPI +
			// "kdproduct/prod_instance/licence/download?client_id=…&client_secret=…&prod_inst_code=P1".
			// The path has no leading slash, so the configured base is expected to end with one.
			string client_id = PassportConst.ClientId;
			string client_secret = PassportConst.ClientSecret;
			string path;
			if (licType == 1)
			{
				path = string.Format("kdproduct/v1/prod_instance/licence/download?client_id={0}&client_secret={1}&prod_inst_code={2}", client_id, client_secret, prod_inst_code);
			}
			else
			{
				path = string.Format("kdproduct/prod_instance/licence/download?client_id={0}&client_secret={1}&prod_inst_code={2}", client_id, client_secret, prod_inst_code);
			}
			return KDConfiguration.Current.MCloudOpenAPI + path;
		}

		/// <summary>
		/// 生成许可证的url
		/// </summary>
		/// <param name="prod_inst_code"></param>
		/// <param name="licType"></param>
		/// <returns></returns>
		public static string GetBuildUrl(string prod_inst_code, int licType = 0)
		{
			// Uses the same licType rule as the download URL: 1 gives the v1 build route and
			// anything else the unversioned route. The method only returns the address and sends
			// nothing.
			string client_id = PassportConst.ClientId;
			string client_secret = PassportConst.ClientSecret;
			string path;
			if (licType == 1)
			{
				path = string.Format("kdproduct/v1/prod_instance/license/build?client_id={0}&client_secret={1}&prod_inst_code={2}", client_id, client_secret, prod_inst_code);
			}
			else
			{
				path = string.Format("kdproduct/prod_instance/license/build?client_id={0}&client_secret={1}&prod_inst_code={2}", client_id, client_secret, prod_inst_code);
			}
			return KDConfiguration.Current.MCloudOpenAPI + path;
		}

		/// <summary>
		/// 查询生成进度的url
		/// </summary>
		/// <param name="prod_inst_code"></param>
		/// <param name="job_id"></param>
		/// <param name="licType"></param>
		/// <returns></returns>
		public static string GetBuildProcessUrl(string prod_inst_code, string job_id, int licType = 0)
		{
			// job_id is added as a fourth query parameter after prod_inst_code. licType chooses
			// between the v1 and unversioned routes exactly as in GetBuildUrl.
			string client_id = PassportConst.ClientId;
			string client_secret = PassportConst.ClientSecret;
			string path;
			if (licType == 1)
			{
				path = string.Format("kdproduct/v1/prod_instance/license/build_process?client_id={0}&client_secret={1}&prod_inst_code={2}&job_id={3}", client_id, client_secret, prod_inst_code, job_id);
			}
			else
			{
				path = string.Format("kdproduct/prod_instance/license/build_process?client_id={0}&client_secret={1}&prod_inst_code={2}&job_id={3}", client_id, client_secret, prod_inst_code, job_id);
			}
			return KDConfiguration.Current.MCloudOpenAPI + path;
		}

		/// <summary>
		/// 获取产品实例信息
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="prod_inst_code"></param>
		/// <returns></returns>
		public static ResultInfo<ProductInstanceInfo> GetProductInstance(Context ctx, string prod_inst_code)
		{
			// Results are cached per database (ctx.DBId) under the name "ProductInstance" and
			// keyed by prod_inst_code. A hit returns the cached ResultInfo without any HTTP call.
			ResultInfo<ProductInstanceInfo> resultInfo = CacheUtil.GetCache(ctx.DBId, "ProductInstance", prod_inst_code) as ResultInfo<ProductInstanceInfo>;
			if (resultInfo != null)
			{
				return resultInfo;
			}
			ResultInfo<ProductInstanceInfo> resultInfo2 = new ResultInfo<ProductInstanceInfo>();
			string client_id = PassportConst.ClientId;
			string client_secret = PassportConst.ClientSecret;
			string path = string.Format("kdproduct/prod_instance/info?client_id={0}&client_secret={1}&prod_inst_code={2}", client_id, client_secret, prod_inst_code);
			string url = KDConfiguration.Current.MCloudOpenAPI + path;
			string text = null;
			try
			{
				// A transport failure returns here with Successful false and the exception text
				// inside the localized message. Nothing is cached, so the next call tries the
				// request again.
				text = Kingdee.BOS.KDHttpUtility.RequestUtility.HttpGet(url, Encoding.UTF8);
			}
			catch (Exception ex)
			{
				LoggerWithContext.Error(ctx, "GetProductInstance", ex.Message, ex);
				string message = string.Format(ResManager.LoadKDString("获取产品实例信息错误，详细错误：", "002024030031604", SubSystemType.SM, new object[0]), ex.Message);
				resultInfo2.Message = message;
				resultInfo2.Successful = false;
				return resultInfo2;
			}
			ProductInstanceInfo productInstanceInfo = null;
			try
			{
				// If the body cannot be parsed into ProductInstanceInfo, the raw response text
				// goes into Message so the caller sees what the service returned.
				productInstanceInfo = KDObjectConverter.DeserializeObject<ProductInstanceInfo>(text);
			}
			catch (Exception ex2)
			{
				LoggerWithContext.Error(ctx, "GetProductInstance.DeserializeObject", ex2.Message, ex2);
				string message = string.Format(ResManager.LoadKDString("获取产品实例信息错误！返回值：{0}", "002024030031605", SubSystemType.SM, new object[0]), text);
				resultInfo2.Message = message;
				resultInfo2.Successful = false;
				return resultInfo2;
			}
			// A parsed reply with a nonzero errcode counts as a service failure. The raw text is
			// logged at info level and the service description becomes part of the message.
			if (productInstanceInfo.errcode != 0)
			{
				LoggerWithContext.Info(ctx, "GetProductInstance", text);
				string message = string.Format(ResManager.LoadKDString("获取产品实例信息错误！详细错误：{0}", "002024030031606", SubSystemType.SM, new object[0]), productInstanceInfo.description);
				resultInfo2.Message = message;
				resultInfo2.Successful = false;
				return resultInfo2;
			}
			// Only this success path reaches SetCache. Failed lookups are therefore never cached,
			// and each later call for the same code goes to the service again.
			resultInfo2.Result = productInstanceInfo;
			resultInfo2.Successful = true;
			CacheUtil.SetCache(ctx.DBId, "ProductInstance", prod_inst_code, resultInfo2);
			return resultInfo2;
		}

		/// <summary>
		/// 用户注册配置
		/// </summary>
		/// <param name="prod_inst_code"></param>
		/// <returns></returns>
		public static ResultInfo<EnterpriseConfig> GetEnterpriseConfigByInstCode(string prod_inst_code)
		{
			// Looks up the configuration by product instance code. Apart from that query parameter
			// and the second HttpGet argument, it follows the same steps as GetEnterpriseConfig.
			ResultInfo<EnterpriseConfig> resultInfo = new ResultInfo<EnterpriseConfig>();
			string url = string.Format("{0}passport/enterprise/config?client_id={1}&client_secret={2}&prod_inst_code={3}", KDConfiguration.Current.MCloudOpenAPI, PassportConst.ClientId, PassportConst.ClientSecret, prod_inst_code);
			string text = string.Empty;
			try
			{
				text = Kingdee.BOS.KDHttpUtility.RequestUtility.HttpGet(url, 30000);
			}
			catch (Exception ex)
			{
				resultInfo.Successful = false;
				resultInfo.Message = ex.Message;
				Logger.Error("GetEnterpriseConfig", ex.Message, ex);
				return resultInfo;
			}
			EnterpriseConfig enterpriseConfig = null;
			try
			{
				enterpriseConfig = KDObjectConverter.DeserializeObject<EnterpriseConfig>(text);
				if (enterpriseConfig != null && enterpriseConfig.errcode == 0 && enterpriseConfig.data != null)
				{
					// Copies isoversea into the obsolete country_id so code still reading
					// country_id gets the same value. This happens only for a reply with errcode 0
					// and data present.
					enterpriseConfig.data.country_id = enterpriseConfig.data.isoversea;
				}
			}
			catch (Exception ex2)
			{
				resultInfo.Successful = false;
				Logger.Error("GetEnterpriseConfig.Deserialize", ex2.Message, ex2);
				resultInfo.Message = ex2.Message;
				return resultInfo;
			}
			// A null parse result or a nonzero errcode is a failure. Message is then the service
			// description, or null when nothing was parsed, and Result still holds the parsed
			// object so callers can read its errcode.
			if (enterpriseConfig == null || enterpriseConfig.errcode != 0)
			{
				resultInfo.Successful = false;
				resultInfo.Message = (enterpriseConfig == null) ? null : enterpriseConfig.description;
				resultInfo.Result = enterpriseConfig;
			}
			else
			{
				resultInfo.Successful = true;
				resultInfo.Result = enterpriseConfig;
			}
			return resultInfo;
		}

		/// <summary>
		/// 用户注册配置
		/// </summary>
		/// <param name="tid"></param>
		/// <returns></returns>
		public static ResultInfo<EnterpriseConfig> GetEnterpriseConfig(string tid)
		{
			ResultInfo<EnterpriseConfig> resultInfo = new ResultInfo<EnterpriseConfig>();
			// Same flow as GetEnterpriseConfigByInstCode, except the configuration is looked up by
			// tid and the GET is given Encoding.UTF8.
			string url = string.Format("{0}passport/enterprise/config?client_id={1}&client_secret={2}&tid={3}", KDConfiguration.Current.MCloudOpenAPI, PassportConst.ClientId, PassportConst.ClientSecret, tid);
			string text = string.Empty;
			try
			{
				text = Kingdee.BOS.KDHttpUtility.RequestUtility.HttpGet(url, Encoding.UTF8);
			}
			catch (Exception ex)
			{
				resultInfo.Successful = false;
				resultInfo.Message = ex.Message;
				Logger.Error("GetEnterpriseConfig", ex.Message, ex);
				return resultInfo;
			}
			EnterpriseConfig enterpriseConfig = null;
			try
			{
				enterpriseConfig = KDObjectConverter.DeserializeObject<EnterpriseConfig>(text);
				if (enterpriseConfig != null && enterpriseConfig.errcode == 0 && enterpriseConfig.data != null)
				{
					enterpriseConfig.data.country_id = enterpriseConfig.data.isoversea;
				}
			}
			catch (Exception ex2)
			{
				resultInfo.Successful = false;
				Logger.Error("GetEnterpriseConfig.Deserialize", ex2.Message, ex2);
				resultInfo.Message = ex2.Message;
				return resultInfo;
			}
			if (enterpriseConfig == null || enterpriseConfig.errcode != 0)
			{
				resultInfo.Successful = false;
				resultInfo.Message = (enterpriseConfig == null) ? null : enterpriseConfig.description;
				resultInfo.Result = enterpriseConfig;
			}
			else
			{
				resultInfo.Successful = true;
				resultInfo.Result = enterpriseConfig;
			}
			return resultInfo;
		}

		/// <summary>
		/// 获取产品实例组用户
		/// </summary>
		/// <param name="prod_inst_code">产品实例编码</param>
		/// <returns></returns>
		public static ResultInfo<string> GetGroupMember(string prod_inst_code)
		{
			ResultInfo<string> resultInfo = new ResultInfo<string>();
			// The service returns the member list Base64-encoded in data.member, and this overload
			// always decodes it to text.
			string url = KDConfiguration.Current.MCloudOpenAPI + string.Format("{0}kdproduct/prod_instance/group_member?client_id={1}&client_secret={2}&prod_inst_code={3}", "", PassportConst.ClientId, PassportConst.ClientSecret, prod_inst_code);
			string text = string.Empty;
			try
			{
				// A WebException is reported with a generic localized busy message. Any other
				// exception passes its own text through as the message.
				text = Kingdee.BOS.KDHttpUtility.RequestUtility.HttpGet(url, null);
			}
			catch (WebException ex)
			{
				Logger.Error("GetGroupMember", ex.Message, ex);
				resultInfo.Successful = false;
				resultInfo.Message = ResManager.LoadKDString("服务繁忙，请稍候再试", "002024030031126", SubSystemType.SM, new object[0]);
				return resultInfo;
			}
			catch (Exception ex2)
			{
				resultInfo.Successful = false;
				resultInfo.Message = ex2.Message;
				Logger.Error("GetGroupMember", ex2.Message, ex2);
				return resultInfo;
			}
			CloudApiResult<Member> cloudApiResult = null;
			try
			{
				cloudApiResult = KDObjectConverter.DeserializeObject<CloudApiResult<Member>>(text);
				// ErrorCode and Message are copied from the reply before errcode is checked, so a
				// failed reply still reports the service's code and description. Successful is set
				// only when errcode is 0.
				resultInfo.ErrorCode = cloudApiResult.errcode;
				resultInfo.Message = cloudApiResult.description;
				if (cloudApiResult.errcode == 0)
				{
					string memberList = string.Empty;
					// The decoded bytes become text through Encoding.Default, whose code page
					// depends on the runtime and system, so the resulting string depends on the
					// server.
					byte[] bytes = cloudApiResult.data.member.Base64ToBytes();
					memberList = Encoding.Default.GetString(bytes);
					resultInfo.Result = memberList;
					resultInfo.Successful = true;
				}
			}
			catch (Exception ex3)
			{
				// Parse errors, and a null reply or null data, end up here. The raw response is
				// logged at info level before the error so the body can be examined.
				resultInfo.Successful = false;
				resultInfo.Message = ex3.Message;
				Logger.Info("GetGroupMember memberResponse:", text);
				Logger.Error("GetGroupMember", ex3.Message, ex3);
				return resultInfo;
			}
			return resultInfo;
		}

		/// <summary>
		/// 获取产品实例组用户
		/// </summary>
		/// <param name="prod_inst_code">产品实例编码</param>
		/// <param name="licType"></param>
		/// <returns></returns>
		public static ResultInfo<string> GetGroupMember(string prod_inst_code, string licType)
		{
			// licType controls how data.member is returned. "0" (case-insensitive) decodes it from
			// Base64 like the one-argument overload, and "1" returns the encoded string unchanged.
			// Any other value assigns neither Result nor Successful, though ErrorCode and Message
			// are already copied.
			ResultInfo<string> resultInfo = new ResultInfo<string>();
			string url = KDConfiguration.Current.MCloudOpenAPI + string.Format("{0}kdproduct/prod_instance/group_member?client_id={1}&client_secret={2}&prod_inst_code={3}", "", PassportConst.ClientId, PassportConst.ClientSecret, prod_inst_code);
			string empty = string.Empty;
			try
			{
				empty = Kingdee.BOS.KDHttpUtility.RequestUtility.HttpGet(url, null);
			}
			catch (WebException ex)
			{
				Logger.Error("GetGroupMember", ex.Message, ex);
				resultInfo.Successful = false;
				resultInfo.Message = ResManager.LoadKDString("服务繁忙，请稍候再试", "002024030031126", SubSystemType.SM, new object[0]);
				return resultInfo;
			}
			catch (Exception ex2)
			{
				resultInfo.Successful = false;
				resultInfo.Message = ex2.Message;
				Logger.Error("GetGroupMember", ex2.Message, ex2);
				return resultInfo;
			}
			CloudApiResult<Member> cloudApiResult = null;
			try
			{
				cloudApiResult = KDObjectConverter.DeserializeObject<CloudApiResult<Member>>(empty);
				resultInfo.ErrorCode = cloudApiResult.errcode;
				resultInfo.Message = cloudApiResult.description;
				if (cloudApiResult.errcode == 0)
				{
					if (StringUtils.EqualsIgnoreCase(licType, "0"))
					{
						string text = string.Empty;
						byte[] bytes = cloudApiResult.data.member.Base64ToBytes();
						text = Encoding.Default.GetString(bytes);
						resultInfo.Result = text;
						resultInfo.Successful = true;
					}
					else if (StringUtils.EqualsIgnoreCase(licType, "1"))
					{
						resultInfo.Result = cloudApiResult.data.member;
						resultInfo.Successful = true;
					}
				}
			}
			catch (Exception ex3)
			{
				resultInfo.Successful = false;
				resultInfo.Message = ex3.Message;
				Logger.Info("GetGroupMember memberResponse:", empty);
				Logger.Error("GetGroupMember", ex3.Message, ex3);
				return resultInfo;
			}
			return resultInfo;
		}

		/// <summary>
		/// 产品实例添加用户
		/// </summary>
		/// <param name="member">待添加的用户</param>
		/// <returns></returns>
		public static ResultInfo<KdCloudMemberResult> AddMember(KdCloudMember member)
		{
			ResultInfo<KdCloudMemberResult> resultInfo = new ResultInfo<KdCloudMemberResult>();
			// Only the client credentials go in this URL, and prod_inst_code travels with the
			// member details in the dictionary passed to HttpPost.
			string url = KDConfiguration.Current.MCloudOpenAPI + string.Format("{0}kdproduct/prod_instance/member?client_id={1}&client_secret={2}", "", PassportConst.ClientId, PassportConst.ClientSecret);
			string text = string.Empty;
			try
			{
				// Only seven KdCloudMember properties are sent; gender, birthday, gid, position
				// and the rest are not read here. is_remove_network goes as its decimal text, so 0
				// becomes "0".
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("prod_inst_code", member.prod_inst_code);
				dictionary.Add("name", member.name);
				dictionary.Add("phone", member.phone);
				dictionary.Add("ccode", member.ccode);
				dictionary.Add("erp_account", member.erp_account);
				dictionary.Add("email", member.email);
				dictionary.Add("is_remove_network", member.is_remove_network.ToString());
				text = Kingdee.BOS.KDHttpUtility.RequestUtility.HttpPost(url, null, null, dictionary, null, null, 30000, false, null);
			}
			catch (WebException ex)
			{
				Logger.Error("AddMember", ex.Message, ex);
				resultInfo.Successful = false;
				resultInfo.Message = ResManager.LoadKDString("服务繁忙，请稍候再试", "002024030031126", SubSystemType.SM, new object[0]);
				return resultInfo;
			}
			catch (Exception ex2)
			{
				resultInfo.Successful = false;
				resultInfo.Message = ex2.Message;
				Logger.Error("AddMember", ex2.Message, ex2);
				return resultInfo;
			}
			KdCloudMemberResult kdCloudMemberResult = null;
			try
			{
				// A body that cannot be parsed is echoed in the localized message so the caller
				// sees the raw reply.
				kdCloudMemberResult = KDObjectConverter.DeserializeObject<KdCloudMemberResult>(text);
			}
			catch (Exception ex3)
			{
				resultInfo.Successful = false;
				Logger.Error("AddMember.Deserialize", ex3.Message, ex3);
				string message = string.Format(ResManager.LoadKDString("访问接口失败！返回值：{0}", "002024030031607", SubSystemType.SM, new object[0]), text);
				resultInfo.Message = message;
				return resultInfo;
			}
			// errcode is a string here, so success means exactly "0". A null result or any other
			// code fails, and Result keeps the parsed object.
			if (kdCloudMemberResult == null || kdCloudMemberResult.errcode != "0")
			{
				resultInfo.Successful = false;
				resultInfo.Message = (kdCloudMemberResult == null) ? null : kdCloudMemberResult.description;
				resultInfo.Result = kdCloudMemberResult;
				// Code "1539" replaces the service description with a localized hint about phone
				// number format, asking for the area-code-then-number form for numbers outside
				// mainland China.
				if (kdCloudMemberResult != null && kdCloudMemberResult.errcode == "1539")
				{
					resultInfo.Message = ResManager.LoadKDString("用户的手机号格式不正确，中国大陆以外的国家或者地区请按照【国际区号-手机号】的格式填写。例如：中国香港手机格式：852-66668888", "002024000004862", SubSystemType.SM, new object[0]);
				}
			}
			else
			{
				resultInfo.Successful = true;
				resultInfo.Result = kdCloudMemberResult;
			}
			return resultInfo;
		}

		/// <summary>
		/// ERP将注册用户信息上传至云服务器
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="productInstanceID">产品序列号</param>
		/// <param name="regMemberInfo">待同步的注册用户信息</param>
		public static PostRegUserResult PostRegUser(Context ctx, string productInstanceID, RegMemberInfo regMemberInfo)
		{
			PostRegUserResult postRegUserResult = new PostRegUserResult();
			// The single member is wrapped in a list and serialized to JSON under the key "data",
			// so the sync endpoint receives an array even for one user.
			string url = KDConfiguration.Current.MCloudOpenAPI + string.Format("{0}kdproduct/prod_instance/member/sync?client_id={1}&client_secret={2}&prod_inst_code={3}", "", PassportConst.ClientId, PassportConst.ClientSecret, productInstanceID);
			List<RegMemberInfo> list = new List<RegMemberInfo>
			{
				regMemberInfo
			};
			List<RegMemberInfo> list2 = list;
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			string value = KDObjectConverter.SerializeObject(list2);
			dictionary.Add("data", value);
			SyncOperationResult syncOperationResult = null;
			string resultMsg = string.Empty;
			try
			{
				// Any exception from the request is reported as NoNetwork, with a localized hint
				// that the server may not reach the cloud service plus the exception text.
				resultMsg = Kingdee.BOS.KDHttpUtility.Post.PostGetString(url, dictionary, null, null, 30000);
			}
			catch (Exception ex)
			{
				LoggerWithContext.Error(ctx, "CloudErpLicHelper.PostRegUser", ex.Message, ex);
				string errorMsg = string.Format(ResManager.LoadKDString("上传注册用户失败！可能原因：ERP服务器不能访问金蝶云服务，建议：开通服务器与金蝶云服务器（cloud.kingdee.com）的连接！详细错误：{0} ", "002024030035267", SubSystemType.SM, new object[0]), ex.Message);
				postRegUserResult.ErrorCode = RegUserErrorCode.NoNetwork;
				postRegUserResult.ErrorMsg = errorMsg;
				return postRegUserResult;
			}
			try
			{
				// A parse failure logs the raw reply together with the exception and returns
				// DeserializeError, with that reply in the message.
				syncOperationResult = KDObjectConverter.DeserializeObject<SyncOperationResult>(resultMsg);
			}
			catch (Exception ex2)
			{
				LoggerWithContext.Error(ctx, "CloudErpLicHelper.PostRegUser.Deserialize", ex2.Message + " resultMsg:" + resultMsg, ex2);
				string errorMsg = string.Format(ResManager.LoadKDString("解析上传注册用户接口返回值错误，接口返回值：{0}", "002014030030654", SubSystemType.SM, new object[0]), resultMsg);
				postRegUserResult.ErrorCode = RegUserErrorCode.DeserializeError;
				postRegUserResult.ErrorMsg = errorMsg;
				return postRegUserResult;
			}
			// A nonzero errcode becomes APIError, with description_cn appended to the localized
			// prefix, and is logged before returning.
			if (syncOperationResult.errcode != 0)
			{
				string errorMsg = ResManager.LoadKDString("上传注册用户失败！详细错误：", "002014030030628", SubSystemType.SM, new object[0]) + syncOperationResult.description_cn;
				postRegUserResult.ErrorCode = RegUserErrorCode.APIError;
				postRegUserResult.ErrorMsg = errorMsg;
				LoggerWithContext.Error(ctx, "CloudErpLicHelper.PostRegUser.syncOperationResult", errorMsg, null);
				return postRegUserResult;
			}
			ResManager.LoadKDString("上传注册用户完成", "002014030030657", SubSystemType.SM, new object[0]);
			// On success the result object is returned as constructed; neither ErrorCode nor
			// ErrorMsg is assigned on this path.
			return postRegUserResult;
		}

		/// <summary>
		/// 上传ERP用户信息到云服务器
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="productInstanceID"></param>
		/// <param name="userObject">系统用户信息</param>
		/// <returns></returns>
		public static PostRegUserResult PostRegUser(Context ctx, string productInstanceID, DynamicObject userObject)
		{
			// Each value is read by property name and trimmed, and becomes an empty string when
			// null. FSex and FUserType instead default to "1", and values that are not strings are
			// converted with ToString before trimming.
			string appGroup = (userObject["FAppGroup"] == null) ? string.Empty : userObject["FAppGroup"].ToString().Trim();
			string userAccount = (userObject["UserAccount"] == null) ? string.Empty : userObject["UserAccount"].ToString().Trim();
			string phone = (userObject["Phone"] == null) ? string.Empty : userObject["Phone"].ToString().Trim();
			string sex = (userObject["FSex"] == null) ? "1" : userObject["FSex"].ToString().Trim();
			string email = (userObject["Email"] == null) ? string.Empty : userObject["Email"].ToString().Trim();
			string forbidStatus = (userObject["FForbidStatus"] == null) ? string.Empty : userObject["FForbidStatus"].ToString().Trim();
			string kdPassportId = (userObject["FKdPassportId"] == null) ? string.Empty : userObject["FKdPassportId"].ToString().Trim();
			string userName = (userObject["Name"] == null) ? string.Empty : userObject["Name"].ToString().Trim();
			string userType = (userObject["FUserType"] == null) ? "1" : userObject["FUserType"].ToString().Trim();
			RegUserInfo regUserInfo = new RegUserInfo
			{
				ApplicationGroup = appGroup,
				Email = email,
				ForbidStatus = forbidStatus,
				Phone = phone,
				Sex = sex,
				UserAccount = userAccount,
				UserName = userName,
				KDPassportId = kdPassportId,
				UserType = userType
			};
			// The record is converted with ConvertRegMemberInfo and uploaded through the
			// RegMemberInfo overload, which does all network and error handling.
			RegMemberInfo regMemberInfo = regUserInfo.ConvertRegMemberInfo();
			return PostRegUser(ctx, productInstanceID, regMemberInfo);
		}
	}
	/// <summary>
	/// 注册配置
	/// </summary>
	public class EnterpriseConfig
	{
		/// <summary>
		/// 0 means success in both configuration methods. Any other value makes them fail with
		/// description as the message.
		/// </summary>
		public int errcode { get; set; }

		public string description { get; set; }

		/// <summary>
		/// Both configuration methods check for null before touching data, and they only touch it
		/// when errcode is 0.
		/// </summary>
		public EnterpriseConfigDetail data { get; set; }
	}

	/// <summary>
	/// 配置详细信息
	/// </summary>
	public class EnterpriseConfigDetail
	{
		/// <summary>
		/// country_id below is overwritten from isoversea after a successful parse in both
		/// configuration methods, so on success the two match.
		/// </summary>
		public string ename { get; set; }

		/// <summary>
		/// 是否海外企业（已过时，请使用isoversea）
		/// </summary> 
		[Obsolete("This Attribute is obsolete Use isoversea")]
		public int country_id{ get; set; }

		/// <summary>
		/// 是否海外企业
		/// </summary>
		public int isoversea { get; set; }

		/// <summary>
		/// 1需要,0不需要
		/// </summary>
		public int need_phone { get; set; }

		/// <summary>
		/// 1需要,0不需要
		/// </summary>
		public int need_email { get; set; }

		/// <summary>
		/// 当is_pwd_expire字段值为1时，字段exc_count有限制，为1时不限制（仅ERP使用）
		/// </summary>
		public int exc_limit { get; set; }

		/// <summary>
		/// exc_limit不等于0时，异常计数器，异常次数（仅ERP使用）
		/// </summary>
		public int exc_count { get; set; }
	}
	/// <summary>
	/// 产品实例信息结果集
	/// </summary>
	public class ProductInstanceInfo
	{
		/// <summary>
		/// GetProductInstance treats 0 as success. Any other value fails, and description goes into
		/// the localized error message.
		/// </summary>
		public int errcode { get; set; }

		public string description { get; set; }
		/// <summary>
		/// GetProductInstance does not inspect data; it returns and caches the whole
		/// ProductInstanceInfo.
		/// </summary>
		public ProductInstanceDetail data { get; set; }
	}

	/// <summary>
	/// 产品实例信息详细
	/// </summary>
	public class ProductInstanceDetail
	{
		/// <summary>
		/// These fields are filled by KDObjectConverter from the instance info reply, and no code
		/// here reads them.
		/// </summary>
		public string sn { get; set; }

		public int ctime { get; set; }

		public string prod_inst_name { get; set; }

		public string cd_key { get; set; }

		public string sn_code { get; set; }

		public string sw_code { get; set; }

		public int status { get; set; }

		public int inst_status { get; set; }

		public string org_name { get; set; }

		public string prod_code { get; set; }

		public string version { get; set; }

		public string tid { get; set; }
	}

	/// <summary>
	/// 云集团配合产品使用的终端用户
	/// </summary>
	public class KdCloudMember
	{
		/// <summary>
		/// 产品实例编码
		/// </summary>
		public string prod_inst_code { get; set; }

		/// <summary>
		/// 用户账户名
		/// </summary>
		public string name { get; set; }

		/// <summary>
		/// 用户手机号
		/// </summary>
		public string phone { get; set; }

		/// <summary>
		/// 国家或地区的电话区号
		/// </summary>
		public string ccode { get; set; }

		/// <summary>
		/// erp自然人账号
		/// </summary>
		public string erp_account { get; set; }

		/// <summary>
		/// 注册邮箱
		/// </summary>
		public string email { get; set; }

		/// <summary>
		///性别编码
		/// </summary>
		public string gender { get; set; }

		/// <summary>
		/// 生日
		/// </summary>
		public string birthday { get; set; }

		/// <summary>
		/// 产品实例组编码
		/// </summary>
		public string prod_gid { get; set; }

		/// <summary>
		/// 自然人编码编码
		/// </summary>
		public string gid { get; set; }

		/// <summary>
		/// 职位
		/// </summary>
		public string position { get; set; }

		/// <summary>
		/// 产品终端用户编码
		/// </summary>
		public string mid { get; set; }

		/// <summary>
		/// 身份证
		/// </summary>
		public string idno { get; set; }

		/// <summary>
		/// 是否移除申请单管理中心网络，0 保留，默认，任意正整数则移除
		/// </summary>
		public int is_remove_network { get; set; }
	}

	/// <summary>
	/// 添加用户结果集
	/// </summary>
	public class KdCloudMemberResult
	{
		/// <summary>
		/// Unlike the other reply types, errcode is a string. AddMember compares it to "0" for
		/// success and to "1539" for the phone format case.
		/// </summary>
		public string errcode { get; set; }

		/// <summary>
		/// 错误描述
		/// </summary>
		public string description { get; set; }

		/// <summary>
		/// 用户id与交换点id
		/// </summary>
		public KdCloudMemberDetail data { get; set; }
	}

	/// <summary>
	/// TIP用户id、交换点id
	/// </summary>
	public class KdCloudMemberDetail
	{
		/// <summary>
		/// ErpTIP用户id
		/// </summary>
		public int uid { get; set; }
	}
}
