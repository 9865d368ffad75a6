/*
 * Talks to a trial gateway whose base URL is the configured IAlleTraGateWays. ApplyTrialRequest
 * posts a signed JSON application, QueryApplyStatus fetches the current status with a signed GET,
 * and two URL builders turn an auth code into an auto-login link. ShowApplyTrialForm joins these:
 * it queues a status query that refreshes a 20-minute cache and a saved user parameter, and at
 * once shows the form using the status already cached, saved or defaulted. Network failures are
 * logged and swallowed, so callers get an empty JSONObject or the bare gateway URL.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.VelvaLia;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Objects.Const;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.ServiceHelper.OSS;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using System;
using System.Security.Cryptography;
using System.Text;
namespace Kingdee.BOS.ServiceHelper
{
	public class ApplyTrialServiceHelper
	{
		public static JSONObject ApplyTrialRequest(Context ctx, string module)
		{
			JSONObject response = new JSONObject();
			JSONObject result;
			try
			{
				JSONObject request = new JSONObject();
				// With no current product the instance code is sent as an empty string.
				KDProduct product = ProductModelContainerFactory.TryGetCurrent(ctx).KDProduct;
				string prodInstCode = (product == null) ? "" : product.GetProductInstanceID(ctx.UserName);
				long timeStamp = DateTimeFormatUtils.CurrentTimeMillis();
				// The signature is SHA1Util applied to client id, client secret and the
				// millisecond timestamp concatenated in that order; the same timestamp is also
				// sent in the request.
				string sourceText = string.Concat(new string[]
				{
					ApplyTrialConst.ClientId,
					ApplyTrialConst.ClientSecret,
					ObjectUtils.GetString(timeStamp)
				});
				string signature = SHA1Util.GetSignature(new string[]
				{
					sourceText
				});
				request.Add("ClientId", ApplyTrialConst.ClientId);
				request.Add("ProdInstCode", prodInstCode);
				request.Add("DbId", ctx.DBId);
				request.Add("Uid", ctx.KDPassportId);
				request.Add("Phone", ctx.UserPhone);
				request.Add("Email", ctx.UserEmail);
				request.Add("UserName", ctx.UserName);
				request.Add("Module", module);
				request.Add("TimeStamp", timeStamp);
				request.Add("Signiture", signature);
				byte[] bytes = Encoding.UTF8.GetBytes(request.ToJSONString());
				// The path is appended directly, so the configured gateway must end with "/" for
				// the URL to be well formed.
				string sendUrl = KDConfiguration.Current.IAlleTraGateWays + "api/trial/apply";
				Logger.Info("BAS", string.Format("ApplyTrialRequest sendUrl: {0}", sendUrl), true);
				Logger.Info("BAS", string.Format("ApplyTrialRequest applyJsonObj: {0}", request.ToJSONString()), true);
				string value = RequestUtility.HttpPost(sendUrl, bytes, "application/json", 0);
				Logger.Info("BAS", string.Format("ApplyTrialRequest response: {0}", ObjectUtils.GetString(value)));
				// If the post or the parse throws, the catch only logs, and the empty JSONObject
				// created at the start is returned.
				response = JSONObject.Parse(value);
			}
			catch (Exception e)
			{
				LoggerWithContext.Error(ctx, "BAS", string.Format("申请试用请求发生异常:{0}", e.Message), e);
			}
			result = response;
			return result;
		}
		public static JSONObject QueryApplyStatus(Context ctx)
		{
			JSONObject response = new JSONObject();
			JSONObject result;
			try
			{
				KDProduct product = ProductModelContainerFactory.TryGetCurrent(ctx).KDProduct;
				string prodInstCode = (product == null) ? "" : product.GetProductInstanceID(ctx.UserName);
				long timeStamp = DateTimeFormatUtils.CurrentTimeMillis();
				string sourceText = string.Concat(new string[]
				{
					ApplyTrialConst.ClientId,
					ApplyTrialConst.ClientSecret,
					ObjectUtils.GetString(timeStamp)
				});
				string signature = SHA1Util.GetSignature(new string[]
				{
					sourceText
				});
				// Same signature scheme as ApplyTrialRequest, but the values travel in the query
				// string and no user, contact or module fields are sent.
				string sendUrl = string.Concat(new string[]
				{
					KDConfiguration.Current.IAlleTraGateWays,
					"api/trial/status?ClientId=",
					ApplyTrialConst.ClientId,
					"&ProdInstCode=",
					prodInstCode,
					"&DbId=",
					ctx.DBId,
					"&TimeStamp=",
					timeStamp.ToString(),
					"&Signiture=",
					signature
				});
				Logger.Info("BAS", string.Format("QueryApplyStatus sendUrl: {0}", sendUrl), true);
				string value = RequestUtility.HttpGet(sendUrl, 3000);
				Logger.Info("BAS", string.Format("QueryApplyStatus response: {0}", ObjectUtils.GetString(value)));
				response = JSONObject.Parse(value);
			}
			catch (Exception e)
			{
				LoggerWithContext.Error(ctx, "BAS", string.Format("查询试用申请状态发生异常:{0}", e.Message), e);
			}
			result = response;
			return result;
		}
		public static string GetTrialUrl(Context ctx, string prod_inst_code, string uid)
		{
			// The bare gateway URL is the fallback, returned when the auth code call is
			// unsuccessful or throws.
			string result = KDConfiguration.Current.IAlleTraGateWays;
			try
			{
				ResultInfo<AuthCodeResult> authCodeByUid = ServiceFactory.GetVelvaLiaService(ctx).GetAuthCodeByUid(ctx, prod_inst_code, uid, "");
				if (authCodeByUid.Successful)
				{
					result = string.Format("{0}Auth/AutoLogin?auth_code={1}&callback={2}", KDConfiguration.Current.IAlleTraGateWays, authCodeByUid.Result.data.auth_code, ApplyTrialConst.PracticeCenterUrl);
					Logger.Info("BAS", string.Format("在线体验URL（免登）已生成; 产品实例ID: {0}; 通信证ID: {1}", prod_inst_code, uid), true);
				}
			}
			catch (Exception e)
			{
				LoggerWithContext.Error(ctx, "BAS", string.Format("获取在线体验URL发生异常:{0}", e.Message), e);
			}
			return result;
		}
		/// <summary>
		/// Identical to GetTrialUrl except that the callback is AddModuleUrl.
		/// </summary>
		public static string GetBuyModuleUrl(Context ctx, string prod_inst_code, string uid)
		{
			string result = KDConfiguration.Current.IAlleTraGateWays;
			try
			{
				ResultInfo<AuthCodeResult> authCodeByUid = ServiceFactory.GetVelvaLiaService(ctx).GetAuthCodeByUid(ctx, prod_inst_code, uid, "");
				if (authCodeByUid.Successful)
				{
					result = string.Format("{0}Auth/AutoLogin?auth_code={1}&callback={2}", KDConfiguration.Current.IAlleTraGateWays, authCodeByUid.Result.data.auth_code, ApplyTrialConst.AddModuleUrl);
					Logger.Info("BAS", string.Format("在线购买/加模URL（免登）已生成; 产品实例ID: {0}; 通信证ID: {1}", prod_inst_code, uid), true);
				}
			}
			catch (Exception e)
			{
				LoggerWithContext.Error(ctx, "BAS", string.Format("获取在线购买URL发生异常:{0}", e.Message), e);
			}
			return result;
		}
		public static void ShowApplyTrialForm(IDynamicFormView view, string module)
		{
			if (view == null)
			{
				return;
			}
			DateTime now = DateTime.Now;
			// The status cache is keyed by user name, while a second entry under the same region
			// is keyed by user id; only whether that second entry exists matters below.
			object cachedStatus = CacheUtil.GetCache(view.Context.UserName, "Kingdee.BOS.Business.PlugIn.ModelApplyTrialPlugIn", view.Context.UserName);
			JSONObject data = new JSONObject();
			object statusValue = null;
			object trialUrlValue = null;
			object adminNameValue = null;
			object userCache = CacheUtil.GetCache(ObjectUtils.GetString(view.Context.UserId), "Kingdee.BOS.Business.PlugIn.ModelApplyTrialPlugIn", ObjectUtils.GetString(view.Context.UserId));
			// The cache was read before this task is queued, so the status it fetches serves later
			// calls, through the 20-minute cache or, once that expires, the saved user parameter.
			MainWorker.QuequeTask(delegate
			{
				JSONObject statusResult = ApplyTrialServiceHelper.QueryApplyStatus(view.Context);
				CacheUtil.SetCache(view.Context.UserName, "Kingdee.BOS.Business.PlugIn.ModelApplyTrialPlugIn", view.Context.UserName, statusResult, new TimeSpan(0, 20, 0));
				UserParamterServiceHelper.Save(view.Context, "QueryApplyStatus", -1L, statusResult.ToJSONString(), "QueryApplyStatus", true);
			}, delegate(AsynResult ar)
			{
				if (!ar.Success && ar.Exception != null)
				{
					LoggerWithContext.Error(view.Context, "QueryApplyStatus", "ShowApplyTrialForm QueryApplyStatus Failed", ar.Exception);
				}
			});
			JSONObject statusObject;
			if (cachedStatus != null)
			{
				statusObject = (JSONObject)cachedStatus;
			}
			else
			{
				// Fallback order is cache, then the saved parameter unless it is blank or "{}",
				// then a default whose status is 0.
				string savedStatus = UserParamterServiceHelper.Load(view.Context, "QueryApplyStatus", -1L, "QueryApplyStatus");
				string defaultStatus = "{\"errcode\":\"0\",\"description\":\"\",\"data\":{\"status\":0,\"adminName\":\"\",\"trialStartTime\":\"\",\"trialEndTime\":\"\",\"trialUrl\":\"\"}}";
				if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(savedStatus) && !savedStatus.Equals("{}"))
				{
					statusObject = JSONObject.Parse(savedStatus);
				}
				else
				{
					statusObject = JSONObject.Parse(defaultStatus);
				}
			}
			data = statusObject.GetJSONObject("data");
			if (data != null)
			{
				data.TryGetValue("status", out statusValue);
				data.TryGetValue("trialUrl", out trialUrlValue);
				data.TryGetValue("adminName", out adminNameValue);
			}
			int status;
			// A missing or non-numeric status parses to 0, and 0 is treated as 1. Example: default
			// status 0 becomes 1, and becomes 2 if the user-id cache entry exists.
			int.TryParse(ObjectUtils.GetString(statusValue), out status);
			if (status == 0)
			{
				status = 1;
			}
			if (userCache != null && status == 1)
			{
				status = 2;
			}
			string trialUrl = ObjectUtils.GetString(trialUrlValue);
			string sysAdminName = ObjectUtils.GetString(adminNameValue);
			DynamicFormShowParameter param = ApplyTrialServiceHelper.SetShowApplyTrialFormParam(status, trialUrl, sysAdminName, module, ShowType.Floating);
			view.ShowForm(param);
			// Logging is in its own try so a failure there cannot affect the form already shown;
			// the elapsed time covers cache reads, queuing and ShowForm.
			try
			{
				long timeElapsed = Convert.ToInt64(DateTime.Now.Subtract(now).TotalMilliseconds);
				OSLogServiceHelper.PutUserBehaviorLog(view, "btModelApplyTrial", module, "", timeElapsed);
			}
			catch (Exception e)
			{
				LoggerWithContext.Error(view.Context, "BOS", "btModelApplyTrial.ModelApplyTrial UserBehaviorLog is error", e);
			}
		}
		/// <summary>
		/// Maps status to a layout: 1 gives an empty layout on public cloud and a fixed one
		/// otherwise; 2, 3 and 5 each have a fixed layout; any other value, such as 4, keeps the
		/// empty layout. The chosen layout id, not the status, is passed as trialType.
		/// </summary>
		public static DynamicFormShowParameter SetShowApplyTrialFormParam(int status, string trialUrl, string sysAdminName, string module, ShowType type)
		{
			DynamicFormShowParameter parameter = new DynamicFormShowParameter();
			parameter.FormId = "BOS_FreeTrailForModel";
			parameter.LayoutId = "";
			parameter.OpenStyle.ShowType = type;
			// Only the floating style gets the fixed 409 by 330 size; other show types keep the
			// parameter's defaults.
			if (type == ShowType.Floating)
			{
				parameter.Width = 409;
				parameter.Height = 330;
			}
			parameter.TitleVisible = false;
			parameter.Resizable = false;
			switch (status)
			{
			case 1:
				parameter.LayoutId = "";
				if (!DataCenterService.IsPublicCloud())
				{
					parameter.LayoutId = "ad4378dc-ebe5-4702-bbb7-ed1da9a6f9a6";
				}
				break;
			case 2:
				parameter.LayoutId = "8e8ea182-4a54-4f48-98f0-f708ba6a242d";
				break;
			case 3:
				parameter.LayoutId = "16f5c334-e34e-4954-9989-82d80ff31da3";
				break;
			case 5:
				parameter.LayoutId = "3ee4aa96-9c72-4ac6-94a5-7a600589a8f4";
				break;
			}
			parameter.CustomParams.Add("trialType", parameter.LayoutId);
			parameter.CustomParams.Add("ModulName", module);
			parameter.CustomParams.Add("trialUrl", trialUrl);
			parameter.CustomParams.Add("sysAdminName", sysAdminName);
			return parameter;
		}
	}
}
