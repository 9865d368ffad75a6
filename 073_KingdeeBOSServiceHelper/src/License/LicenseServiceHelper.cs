/*
 * Fetches licence information and writes mobile light-app licence usage logs. GetLicenseType and
 * GetWatermarkLicText call a licence service obtained from Contracts.ServiceFactory and close it
 * in finally. GetMobileLicense and GetMobileLicenseStrategy read through CacheUtil first and store
 * results for 30 minutes. The strategy lookup encrypts and signs its request with RSA, verifies
 * and decrypts the reply, and otherwise caches and returns a built-in default.
 * WriteMobLightAppLicenseLog queues a background task that gathers caller identity from the
 * context, fills a log record and puts it when that log type is enabled.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.BusinessEntity.Lic;
using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.BusinessEntity.OSS;
using Kingdee.BOS.BusinessEntity.OSS.Enums;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.BusinessEntity.ThirdSystem;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.MC.ServiceFacade.PelvaRa;
using Kingdee.BOS.ProductModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.ServiceHelper.OSS;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.KDHttpUtility;
using Kingdee.BOS.Core.Interaction;

namespace Kingdee.BOS.ServiceHelper.License
{
    /// <summary>
    /// 公共授权服务
    /// </summary>
    public class LicenseServiceHelper
    {
        /// <summary>
        /// 获取授权类型
        /// </summary>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        public static ResultInfo<LicenseTypeInfo> GetLicenseType(string tenantId)
        {
            // The service is requested with an empty string rather than a context; the finally
            // block still closes it after the return value below has been computed.
            var service = Contracts.ServiceFactory.GetLicenseService("");
            try
            {
                return service.GetLicenseType(tenantId);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Convenience overload that keys the lookup on the context's tenant id; it dereferences
        /// ctx directly.
        /// </summary>
        public static ResultInfo<LicenseTypeInfo> GetLicenseType(Context ctx)
        {
            return GetLicenseType(ctx.TenantId);
        }


        public static string GetWatermarkLicText(Context ctx)
        {
            var service = Contracts.ServiceFactory.GetLicenseService("");
            try
            {
                return service.GetWatermarkLicText(ctx);
            }
            finally
            {
                Contracts.ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 获取移动端授权文件
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static ResultInfo<JSONObject> GetMobileLicense(Context ctx)
        {
            // One cache entry per tenant, for example tenant "T1" gives the key
            // "GetMobileLicenseT1".
            var cacheKey = "GetMobileLicense" + ctx.TenantId;
            var cache = CacheUtil.GetCache("Kingdee.BOS.ServiceHelper.License", nameof(LicenseServiceHelper), cacheKey);
            if (cache != null)
            {
                // The as cast yields null if the cached object is not a ResultInfo<JSONObject>.
                return cache as ResultInfo<JSONObject>;
            }
            // Unlike the factory-based calls above, this proxy is created directly against the
            // configured licence management site URL and is not closed afterwards.
            var service = new LicenseServiceProxy { HostURL = KDConfiguration.Current.LicManagementSiteUrl };
            var result = service.GetMobileLicense(ctx.TenantId);
            // A result is cached for 30 minutes if it succeeded or carries exactly this error
            // code; any other failure is not cached, so the next call sends a new request.
            if (result.Successful || result.ErrorCode == 12186978)
            {
                CacheUtil.SetCache("Kingdee.BOS.ServiceHelper.License", nameof(LicenseServiceHelper), cacheKey, result, new TimeSpan(0, 30, 0));
            }
            return result;

        }


        /// <summary>
        /// 获取移动端授授权级别制度
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="appId"></param>
        /// <returns></returns>

        public static MobileLicenseStrategy GetMobileLicenseStrategy(Context ctx, string appId)
        {
            var product = ProductModelContainerFactory.TryGetCurrent(ctx).KDProduct;
            // The product instance id is resolved per user name; with no product the id is empty.
            var productInstanceCode = product == null ? "" : product.GetProductInstanceID(ctx.UserName);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(productInstanceCode))
            {
                // An empty or whitespace id ends the lookup with null, before any cache read,
                // request or default strategy.
                return null;
            }
            // For appId "A1" and instance code "P9" the key becomes
            // "GetMobileLicenseStrategy_A1_P9", so each app and product instance pair is cached
            // separately.
            var cacheKey = string.Format("{0}_{1}_{2}", "GetMobileLicenseStrategy", appId, productInstanceCode);
            var cache = CacheUtil.GetCache("Kingdee.BOS.ServiceHelper.License", nameof(LicenseServiceHelper), cacheKey);
            if (cache != null)
            {
                return cache as MobileLicenseStrategy;
            }
            // Adds a trailing slash only when missing: "x/api" becomes "x/api/", while "x/api/" is
            // left unchanged, so the formatted URL below never has a missing or doubled separator.
            var baseUrl = KDConfiguration.Current.MCloudOpenAPI.EndsWith("/") ? KDConfiguration.Current.MCloudOpenAPI : KDConfiguration.Current.MCloudOpenAPI + "/";
            var requestUrl = string.Format("{0}{1}/kd/{2}?client_id={3}&client_secret={4}", baseUrl, KDConfiguration.Current.LightAppManagerAPI,
                "getLicenseStrategy", PassportConst.ClientId, PassportConst.ClientSecret);
            var content = new JSONObject();
            content["ProductInstanceCode"] = productInstanceCode;
            content["AppId"] = appId;
            // The JSON payload is encrypted with the public key, and the resulting ciphertext, not
            // the plain JSON, is signed with the private key; both are sent as the content and
            // signature form fields.
            var jsonString = KDObjectConverter.SerializeObject(content);
            var encodeString = KDRSAUtli.Encrypt(jsonString, PassportConst.PublicPkForThrid);
            var signData = KDRSAUtli.Sign(encodeString, PassportConst.PrivatePkForThrid);
            var dic = new Dictionary<string, string>() { { "content", encodeString }, { "signature", signData } };
            try
            {
                // Any exception from the post, deserialization, signature check or decryption is
                // caught below and logged, and control falls through to the default strategy.
                var responseStr = RequestUtility.HttpPost(requestUrl, dic, 3000);
                var responseResult = KDObjectConverter.DeserializeObject<ThirdSysResultData<ThirdSysSignModel<string>>>(responseStr);
                // An unsuccessful response, a failed signature check or a null deserialized
                // strategy all skip the return inside this block and end in the default strategy
                // at the bottom.
                if (responseResult.success)
                {
                    var responseEncodeStr = responseResult.data.content;
                    // The signature is checked over the still-encrypted content before decryption;
                    // a mismatch is only logged at Info level.
                    if (!KDRSAUtli.VerifySign(PassportConst.PublicPkForThrid, responseEncodeStr, responseResult.data.signData))
                    {
                        LoggerWithContext.Info(ctx, "BOS GetMobileLicenseStrategy Error", ResManager.LoadKDString("信息已经被篡改，请检查", "00215225030034039", SubSystemType.BOS));
                    }
                    else
                    {
                        // Decrypted with the private key, the counterpart of the public key used
                        // to encrypt the request.
                        var resultString = KDRSAUtli.Decrypt(responseResult.data.content, PassportConst.PrivatePkForThrid);
                        var licenseStrategy = KDObjectConverter.DeserializeObject<MobileLicenseStrategy>(resultString);
                        if (licenseStrategy != null)
                        {
                            CacheUtil.SetCache("Kingdee.BOS.ServiceHelper.License", nameof(LicenseServiceHelper), cacheKey, licenseStrategy, new TimeSpan(0, 30, 0));
                            return licenseStrategy;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LoggerWithContext.Error(ctx, "BOS GetMobileLicenseStrategy Error", e.Message, e);
            }

            // The default is cached under the same key for 30 minutes, so after a failed lookup
            // that app and instance pair gets the default without a new request until the entry
            // expires.
            var defaultStrategy = GetMobileDefaultLicenseStrategy();
            CacheUtil.SetCache("Kingdee.BOS.ServiceHelper.License", nameof(LicenseServiceHelper), cacheKey, defaultStrategy, new TimeSpan(0, 30, 0));
            return defaultStrategy;
        }

        public static MobileLicenseStrategy GetMobileDefaultLicenseStrategy()
        {

            // A new default object is built on every call, and its Tips text is loaded through
            // ResManager for the current language.
            return new MobileLicenseStrategy()
            {
                Level = 2,
                Tips = ResManager.LoadKDString("此应用为非标准集成方式接入，为保证更好的使用体验，建议联系管理员使用标准集成方式接入", "00215225030034040", SubSystemType.BOS),
                ProbabilityBase = 100000,
                Url = "https://community.example/questions/185436812310300416/answers/185436812327077632"
            };
        }

        public static void WriteMobLightAppLicenseLog(IDynamicFormView billView, bool isStandard, bool isContorl)
        {
            // A null view returns at once; all other work runs in the queued task, so the caller
            // is not blocked by service calls or log writing.
            if (billView == null) return;
            MainWorker.QuequeTask(billView.Context, () =>
            {
                var eid = string.Empty;
                var companyname = string.Empty;
                var openId = string.Empty;
                var thirdUserName = string.Empty;
                var openappId = string.Empty;
                // Identity comes from the first non-null of ThirdApp, WXApp and LightApp, in that
                // order; the WXApp branch sets no eid, and with none present every identity field
                // stays an empty string.
                if (billView.Context.ThirdApp != null)
                {
                    var thirdApp = billView.Context.ThirdApp;
                    eid = thirdApp.eid;
                    openId = thirdApp.thirdUserId;
                    thirdUserName = thirdApp.thirdUserName;
                    openappId = thirdApp.appid;
                }
                else if (billView.Context.WXApp != null)
                {
                    var wxApp = billView.Context.WXApp;
                    openId = wxApp.OpenID;
                    thirdUserName = wxApp.UserID;
                    openappId = wxApp.AppID;
                }
                else if (billView.Context.LightApp != null)
                {
                    var lightApp = billView.Context.LightApp;
                    eid = lightApp.eid;
                    openId = lightApp.openid;
                    thirdUserName = lightApp.username;
                    openappId = lightApp.appid;
                }
                // Checked only after the identity fields are gathered; if this log type and id are
                // not enabled, the task ends without building or writing a record.
                if (!OSLogServiceHelper.IsOpen(billView.Context, LogType.MobileLightApp,
                        (int)LogOtherDefine.MobLightAppLicenseLog)) return;
                var logInfo = new MobLightAppLicenseLog((long)LogOtherDefine.MobLightAppLicenseLog);
                logInfo.Eid = eid;
                logInfo.CompanyName = companyname;
                logInfo.OpenId = openId;
                logInfo.ThirdUserName = thirdUserName;
                logInfo.DBID = billView.Context.DBId;
                logInfo.UserId = Convert.ToString(billView.Context.UserId);
                logInfo.AppId = openappId;
                logInfo.FormId = billView.BusinessInfo.GetForm().Id;
                logInfo.IsStandard = isStandard;
                logInfo.UserName = billView.Context.UserName;
                logInfo.ProductVersion = DataCenterService.GetProductVersion(billView.Context);
                var licenseInfo = GetLicenseType(billView.Context);
                // LicenseType is set only on a successful lookup; otherwise the record is written
                // without it.
                if (licenseInfo != null && licenseInfo.Successful) logInfo.LicenseType = licenseInfo.Result.LicenseType.ToString();
                logInfo.IsContorl = isContorl;
                logInfo.EntryRole = billView.Context.EntryRole;
                var product = ProductModelContainerFactory.TryGetCurrent(billView.Context);
                // Each step may be null, and any null along the chain gives an empty instance
                // code.
                string productInstanceCode = product?.KDProduct?.AlleTraProductInstanceID ?? string.Empty;
                logInfo.ProductInstanceCode = productInstanceCode;
                logInfo.GSessionId = billView.Context.Gsid;
                OSLogServiceHelper.Put(billView.Context, logInfo);
            }, (asynResult) =>
            {
                // The callback logs only when the task failed and carries an exception; a failure
                // without an exception is not logged.
                if (!asynResult.Success && asynResult.Exception != null)
                {
                    LoggerWithContext.Error(billView.Context, "MOBILE", "mobLightAppLicenseLog  exception", asynResult.Exception);
                }
            });
        }
    }
}
