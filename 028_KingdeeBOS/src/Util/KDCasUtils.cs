/*
 * Drives CAS single sign-on for incoming web requests. It selects a per-request CAS client
 * configuration, classifies each request (login page, bridge page with or without a ticket,
 * logout, account list submit), and builds the URLs that send the browser to the CAS server,
 * validate a ticket and return the user to the application entry with an encoded ud argument.
 * Nearly every method starts with GetConfig, which takes the DynaCasParam of the KDCasState stored
 * for the request by KDTicketStateManager and uses it as the key into the dynamic imccas.config
 * settings, so that state manager and the configuration cache are shared by all calls. A typical
 * pass is IsTranToCasServerUrl and GetCasLoginUrl to reach CAS, then IsCasValidate and
 * GetResponseByTicket when CAS comes back with a ticket, then TranToKDStartApp or TranToAcctList.
 * Logout runs through DoLogoutByCasTicket, SetLogoutFlag and ClearLogoutFlag, and the last of
 * these drops both the stored state and the cached dynamic configuration.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Authentication.CasAuth;
using Kingdee.BOS.Authentication.CASAuth.Cas20;
using Kingdee.BOS.Log;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// CAS 单点登录辅助方法，支持动态CAS服务端登录界面配置
    /// </summary>
    public static class KDCasUtils
    {
        #region Constants
        /// <summary>
        /// Name of the CASArtifact parameter that is sent to the service.
        /// </summary>
        public const String CAS_ARTIFACT_PARAM = "ticket";
        /// <summary>
        /// Query parameter name under which the bridge URL or origin URL is passed to the CAS
        /// login, validate and logout endpoints.
        /// </summary>
        public const String CAS_SERVICE_PARAM = "service";
        /// <summary>
        /// Query parameter carrying the Base64 JSON start-app arguments built by GetUDArgs. Its
        /// presence marks the last hop of the round trip, so the classifiers below exclude such
        /// requests from the CAS redirects.
        /// </summary>
        public const String KD_UD_PARAM = "ud";
        /// <summary>
        /// Serves as both the parameter and header name for the request isolation key. The same
        /// literal is also the fallback value when no key is found, which is why InitReqIsoKey
        /// treats a result equal to it as not found.
        /// </summary>
        public const String KD_CasReqIsoKey = "kdcrisoid";
        /// <summary>
        /// Request field that, together with the account selection page path, marks an account list
        /// submission.
        /// </summary>
        public const String KD_ReturnValue = "returnvalue";
        /// <summary>
        /// Names of CasClientConfiguration properties that InitCasCommConfig copies into app
        /// settings by reflection; a name with no matching property is skipped.
        /// </summary>
        private static String[] ServerCommonKeys = { "CustomLoginUI", "AllowCustomUseDefLoginUI" };
        #endregion

        #region Configuration Area
        /// <summary>
        /// The key comes from the stored state for this request and is empty when none is stored.
        /// It selects which dynamic section of imccas.config applies, so every helper that calls
        /// this follows the CAS server chosen for the request.
        /// </summary>
        public static CasClientConfiguration GetConfig(HttpRequest req)
        {
            String dynaKey = GetCasPrex(req);
            CasClientConfiguration config = CasClientConfiguration.GetDynaConfig(dynaKey, "imccas.config");
            return config;
        }


        /// <summary>
        /// 是否允许当前入口授权登录
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public static Boolean IsEnableAuthority(HttpRequest req)
        {
            // Without a request or URL there is no authority to check, so the entry is refused.
            if (req == null || req.Url == null)
                return false;
            CasClientConfiguration config = GetConfig(req);
            if (!config.Enabled)
                return false;
            // The decision is made per host authority (host and port of the current URL), so one
            // configuration can enable CAS for one entry address and not another.
            return config.IsEnableAuthority(req.Url.Authority);
        }

        /// <summary>
        /// 初始化CasCommonKeys的Appsettings公共的登录界面及控制器类型
        /// </summary>
        /// <param name="appSettings"></param>
        public static void InitCasCommConfig(Dictionary<String, String> appSettings)
        {
            // Failures are only logged, so app settings initialisation carries on without the CAS
            // keys.
            try
            {
                // Outside a request, where there is no HttpContext, nothing is copied.
                HttpRequest req = HttpContext.Current != null ? HttpContext.Current.Request : null;
                if (req != null && IsEnableAuthority(req))
                {
                    CasClientConfiguration config = GetConfig(req);
                    PropertyInfo propInfo;
                    foreach (String key in ServerCommonKeys)
                    {
                        propInfo = config.GetType().GetProperty(key);
                        if (propInfo != null)
                            appSettings[key] = propInfo.GetValue(config, null).ToString();
                    } //for
                }
            }
            catch (Exception ex)
            {
                Logger.Info("BOS", string.Format("IMCCas.KDCasUtils.InitCasCommConfig()\t{0}", ex.Message));
            }
        }

        /// <summary>
        /// imccas.config.CasClientDynaConfiguration 的ID号，用于缓存此动态配置。
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        static String GetCasPrex( HttpRequest req)
        {
            // Stays empty when the request is null or no state is stored for it.
            String casPrex = String.Empty;
            if (req != null)
            {
                // The key is read from stored state, unlike GetDynaCasParam, which reads it from
                // the query string.
                KDCasState state = KDTicketStateManager.Default.GetState(req);
                if (state != null)
                    casPrex = state.DynaCasParam;
            }
            return casPrex;
        }

        /// <summary>
        /// 动态的配置ID，从请求参数中读取（Base64编码、RSA加密或URL编码）
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public static String GetDynaCasParam(HttpRequest req)
        {
            // Returns an empty string when DynaCasParamKey is not configured or the named query
            // parameter is missing. The parameter name itself is read from the configuration
            // already chosen by the stored state.
            String dynaKeyVal = String.Empty;
            CasClientConfiguration config =GetConfig(req);
            String dynaKey = config.DynaCasParamKey;
            if (String.IsNullOrWhiteSpace(dynaKey))
                return dynaKeyVal;

            dynaKeyVal = req.QueryString.Get(dynaKey);
            if (String.IsNullOrWhiteSpace(dynaKeyVal))
            {
                WriteLog(req, "GetDynaCasParam()", String.Format("{0}=empty", dynaKey));
                return dynaKeyVal;
            }

            // Values that look like Base64 are decoded. With no decrypt key configured they are
            // read as plain UTF-8 bytes; otherwise they are RSA-decrypted with the configured
            // public key. Any other value is treated as URL-encoded text, so a%20b becomes "a b".
            if (dynaKeyVal.IsBase64Formatted())
            {
                String dynaKeyDecrypt = config.DynaCasParamDecryptKey;
                if (String.IsNullOrWhiteSpace(dynaKeyDecrypt))
                {
                    dynaKeyVal = Encoding.UTF8.GetString(dynaKeyVal.Base64ToBytes());
                    WriteLog(req, "GetDynaCasParam()", String.Format("{0}={1}\t decrypt=empty", dynaKey, dynaKeyVal));
                }
                else
                    dynaKeyVal = KDImcRsaHelper.RSADecryptByPublicKey(dynaKeyDecrypt, dynaKeyVal, Encoding.UTF8);
            }
            else
            {
                dynaKeyVal = HttpUtility.UrlDecode(dynaKeyVal);
                WriteLog(req, "GetDynaCasParam()", String.Format("{0}={1}\t decrypt=urldecode ", dynaKey, dynaKeyVal));
            }

            return dynaKeyVal;
        }

        /// <summary>
        /// 允许调试时写日志
        /// </summary>
        /// <param name="req"></param>
        /// <param name="flag"></param>
        /// <param name="message"></param>
        /// <param name="bByLogModel"></param>
        static void WriteLog(HttpRequest req, String flag, String message, Boolean bByLogModel = true)
        {
            // The configuration is resolved again on each call, so logging follows the AllowDebug
            // setting of the request's own dynamic configuration.
            CasClientConfiguration config = GetConfig( req);
            if (config.AllowDebug)
            {
                String strLog = String.Empty;
                // For logout calls the current ticket manager keys are appended, which shows which
                // states remain.
                if ("DoLogoutByCasTicket()".Equals(flag))
                    strLog = String.Format("\t ticketManager.keys={0}", KDTicketStateManager.Default.GetKeyInfos());
                Logger.Info("BOS", String.Format("IMCCas.KDCasUtils.{0}\t{1}{2}", flag, message, strLog), bByLogModel);
            }
        }
        #endregion

        #region common methods
        /// <summary>
        /// messageTmp needs a {0} placeholder. It receives the serialised object, the text NULL, or
        /// the exception message when resolving the configuration or serialising fails.
        /// </summary>
        public static void WriteLogInfo(String messageTmp, Object obj, HttpRequest req=null)
        {
            try
            {
                // When req is left null, GetCasPrex finds no stored state and the configuration is
                // chosen without a dynamic key.
                if (GetConfig(req).AllowDebug)
                {
                    if (obj == null)
                        Logger.Info("BOS", String.Format(messageTmp, "NULL"));
                    else
                        Logger.Info("BOS", String.Format(messageTmp, KDObjectConverter.SerializeObject(obj)));
                }
            }
            catch (Exception ex)
            {
                // Errors are written whatever the AllowDebug setting is.
                Logger.Info("BOS", String.Format(messageTmp, ex.Message));
            }
        }
        #endregion

        public static String GetCasBridgeUrl(HttpRequest req, String reqIsoKey)
        {
            String bridgePage = GetConfig(req).BridgePage;
            // A configured page name gets a leading slash added, so it is expected without one.
            bridgePage = String.IsNullOrWhiteSpace(bridgePage) ? "/kdcasbridage.aspx" : String.Format("/{0}", bridgePage);
            String serviceUrl = String.Format("{0}{1}?subapp={2}&{3}={4}"
                   ,GetBasePath(req)
                   , bridgePage
                   , GetSubApp(req)
                   , KD_CasReqIsoKey
                   , reqIsoKey);

            return serviceUrl;
        }

        public static String GetSubApp(HttpRequest req)
        {
            KDCasState state = KDTicketStateManager.Default.GetState(req);
            // A stored state takes priority over the subapp query parameter, and the configured
            // DefSubApp is the last fallback when both are blank.
            String subApp = state==null? req.QueryString.Get("subapp") :state.SubApp;
            String.IsNullOrWhiteSpace(subApp);
            String ret = String.IsNullOrWhiteSpace(subApp) ? GetConfig(req).DefSubApp : subApp;
            return ret;
        }

        public static String GetPageName(HttpRequest req)
        {
            KDCasState state = KDTicketStateManager.Default.GetState(req);
            String pageName =  state == null? string.Empty: state.PageName;
            // With no state or a blank page name, the configured DefPageName is used. One leading
            // slash is removed because the callers add their own separator.
            String ret = String.IsNullOrWhiteSpace(pageName) ? GetConfig(req).DefPageName : pageName;
            if (!String.IsNullOrWhiteSpace(ret)
                && ret.StartsWith("/"))
            {
                ret = ret.Substring(1);
            }
            return ret;
        }

        public static String GetCasLoginUrl(HttpRequest req)
        {
            // The isolation key is placed inside the encoded service URL, so it comes back on the
            // bridge request after CAS login.
            String reqIsoKey = GetReqIsoKey(req);
            return String.Format("{0}?{1}={2}"
                                    , GetConfig(req).CasServerLoginUrl
                                    , CAS_SERVICE_PARAM
                                    , HttpUtility.UrlEncode(GetCasBridgeUrl(req, reqIsoKey)));
        }

        public static Boolean IsLoginUrl(HttpRequest req)
        {
            // LoginPatterns is a semicolon-separated list of path fragments. Matching is a
            // case-insensitive substring test on the URL path, so /index.aspx also matches
            // /app/index.aspx.
            String patterns = GetConfig(req).LoginPatterns;
            if (String.IsNullOrWhiteSpace(patterns))
                patterns = "/index.aspx;/indexsl.aspx";
            // An empty fragment, as from a trailing semicolon, matches every path, since Contains
            // with an empty string returns true.
            String[] subPatterns = patterns.ToLowerInvariant().Split(';');
            String relativePath = req.Url.AbsolutePath.ToLowerInvariant();
            Boolean isLogin = false;
            foreach (String item in subPatterns)
            {
                isLogin = relativePath.Contains(item);
                if (isLogin) break;
            }

            return isLogin;
        }

        public static Boolean IsLogoutUrl(HttpRequest req)
        {
            // Uses the same rules as IsLoginUrl. Both the patterns and the path are lowercased, so
            // the mixed-case default still matches.
            String patterns = GetConfig(req).LogoutPatterns;
            if (String.IsNullOrWhiteSpace(patterns))
                patterns = "UserService.Logout";
            String[] subPatterns = patterns.ToLowerInvariant().Split(';');
            String relativePath = req.Url.AbsolutePath.ToLowerInvariant();
            Boolean isLogout = false;
            foreach (String item in subPatterns)
            {
                isLogout = relativePath.Contains(item);
                if (isLogout) break;
            }

            return isLogout;
        }

        public static Boolean IsEntryBridgeUrl(HttpRequest req)
        {
            // Unlike GetCasBridgeUrl, no slash is added to the stored name here; the slash is
            // added inside the comparison instead.
            String bridgePage = GetConfig(req).BridgePage;
            bridgePage = String.IsNullOrWhiteSpace(bridgePage) ? "kdcasbridage.aspx" : bridgePage;
            return req.Url.AbsolutePath.ToLowerInvariant().Contains(String.Format("/{0}", bridgePage));
        }

        #region 账套选择
        /// <summary>
        /// True only on the account list page when a non-empty returnvalue field is present.
        /// </summary>
        public static Boolean IsAcctListSubmit(HttpRequest req)
        {
            return HasReturnValue(req) && IsAcctListUrl(req);
        }

        static Boolean IsAcctListUrl(HttpRequest req)
        {
            // Requires DataCenterSelectedPage to be configured, since ToLowerInvariant is called
            // on it directly, whereas TranToAcctList falls back to a default page.
            String patternLower = GetConfig(req).DataCenterSelectedPage.ToLowerInvariant();
            if (patternLower.StartsWith("/"))
                patternLower = patternLower.Substring(1);
            return req.Url.AbsolutePath.ToLowerInvariant().Contains(String.Format("/{0}", patternLower));
        }

        static Boolean HasReturnValue(HttpRequest req)
        {
            // The HttpRequest indexer searches the query string, form, cookies and server
            // variables, so the value may arrive through any of them.
            Boolean hasVal = req[KD_ReturnValue] != null && !String.IsNullOrEmpty(req[KD_ReturnValue]);
            return hasVal;
        }

        #endregion

        /// <summary>
        /// General form of the presence checks below, using the same indexer lookup.
        /// </summary>
        public static Boolean HadTargetParams(HttpRequest req, String paramName)
        {
            Boolean hasVal = req[paramName] != null && !String.IsNullOrEmpty(req[paramName]);
            return hasVal;
        }

        /// <summary>
        /// req中是否存在ticket参数
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public static Boolean HasCasTicket(HttpRequest req)
        {
            Boolean hasVal = req[CAS_ARTIFACT_PARAM] != null && !String.IsNullOrEmpty(req[CAS_ARTIFACT_PARAM]);
            return hasVal;
        }
        public static Boolean HasKDUD(HttpRequest req)
        {
            Boolean hasVal = req[KD_UD_PARAM] != null && !String.IsNullOrEmpty(req[KD_UD_PARAM]);
            return hasVal;
        }

        /// <summary>
        /// A login page hit that has neither ticket nor ud starts the trip to the bridge. A login
        /// page that names a dynamic CAS configuration also qualifies, provided it has neither ud
        /// nor an isolation key, so a different CAS server can be chosen.
        /// </summary>
        public static Boolean IsTranToCasBridgeUrl(HttpRequest req)
        {
            Boolean hasVal = IsLoginUrl(req) && !HasCasTicket(req) && !HasKDUD(req);
            hasVal = hasVal || IsDynCasServerInnerLink(req);
            return hasVal;
        }

        public static Boolean IsDynCasServerInnerLink(HttpRequest req)
        {
            Boolean hasVal = IsLoginUrl(req);
            if (hasVal)
            {

                hasVal = !HadTargetParams(req, KD_UD_PARAM)
                         && !HadTargetParams(req, KD_CasReqIsoKey);
                if (hasVal)
                {
                     // The dynamic parameter is decoded, and its debug log written, only for login
                     // pages that carry neither ud nor an isolation key.
                     String dynaKeyVal= GetDynaCasParam( req);
                     hasVal =!String.IsNullOrWhiteSpace(dynaKeyVal);
                }
            }
            return hasVal;
        }

        #region 转到D系列表单登录
        /// <summary>
        /// Decides whether a login page request should go straight to the form entry using existing
        /// sessions instead of CAS. The bridge condition must hold, the IsRefreshToMainConsole app
        /// setting must be true, and both session cookies must be present; their values are
        /// returned through the out parameters.
        /// </summary>
        public static Boolean IsTranToDForm(HttpRequest req, out String aspSid, out String kdSid)
        {
            Boolean hasVal = IsTranToCasBridgeUrl(req);
            aspSid = String.Empty;
            kdSid = String.Empty;
            if (hasVal)
            {
                try
                {        
                    // When there are no cookies the IDs stay empty, so the final check below
                    // returns false.
                    if (req.Cookies != null)
                    {
                        KeyValueConfigurationElement tmpIsRefreshToMainConsoleItem = KDConfiguration.Current.CommonConfiguration.AppSettings.Settings["IsRefreshToMainConsole"];
                        if (tmpIsRefreshToMainConsoleItem != null && StringUtils.EqualsIgnoreCase("true", tmpIsRefreshToMainConsoleItem.Value))
                        {
                            var aspSession = req.Cookies.Get("ASP.NET_SessionId");
                            aspSid = aspSession == null ? String.Empty : aspSession.Value;

                            HttpCookie kdSessionCookue = req.Cookies.Get("kdservice-sessionid");
                            kdSid = kdSessionCookue == null ? String.Empty : kdSessionCookue.Value;
                        }
                        else
                        {
                            // The IDs remain empty in this branch, so the final check below also
                            // yields false.
                            hasVal = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    hasVal = false;
                    WriteLog(req, "IsTranToDForm()", String.Format("ASP_NET.SessionId={0}\tkdservice-sessionid={1}\t{2}\t{3}", aspSid, kdSid, ex.Message, ex.StackTrace));
                }
                // The result rests only on the cookies read: both IDs must be non-blank, and the
                // kdservice ID must not be the letter v in either case.
                hasVal = !String.IsNullOrWhiteSpace(aspSid) && !String.IsNullOrWhiteSpace(kdSid) && !StringUtils.EqualsIgnoreCase("v", kdSid);
            }
            return hasVal;
        }

        /// <summary>
        /// 是否是相同的CAS服务端配置
        /// </summary>
        /// <param name="req"></param>
        /// <param name="userToken"></param>
        /// <returns></returns>
        public static Boolean IsCasServerSameAs(HttpRequest req, String userToken)
        {
            // Compares the dynamic CAS parameter stored with the user token to the one in the
            // current request, ignoring case, with a missing value on either side treated as
            // empty. Two requests without any dynamic parameter therefore count as the same
            // server. No token, no stored state or any error gives false.
            Boolean isSameAs = false ;

            String targetCasAuth = String.Empty;
            String currCasAuth = String.Empty;
            try
            {
                if (!String.IsNullOrWhiteSpace(userToken))
                {
                    KDCasState state = KDTicketStateManager.Default.GetStateByUserToken(userToken);
                    if (state != null)
                    {

                        targetCasAuth = String.IsNullOrWhiteSpace(state.DynaCasParam) ? String.Empty : state.DynaCasParam;
                        currCasAuth = GetDynaCasParam(req);
                        currCasAuth = String.IsNullOrWhiteSpace(currCasAuth) ? String.Empty : currCasAuth;
                        isSameAs= StringUtils.EqualsIgnoreCase(targetCasAuth, currCasAuth);
                        WriteLog(req, "IsCasServerSameAs()", String.Format("UserToken={0}\t TargetCasAuth={1}\t CurrCasAuth={2}\t", userToken, targetCasAuth, currCasAuth));
                    }
                }
            }
            catch (Exception ex)
            {
                isSameAs = false;
                WriteLog(req, "IsCasServerSameAs()", String.Format("UserToken={0}\t TargetCasAuth={1}\t CurrCasAuth={2}\t{3}\t{4}", userToken, targetCasAuth, currCasAuth, ex.Message, ex.StackTrace));
            }
            return isSameAs;
        }

        public static String GetDFormEntryUrl(String baseUrl, String userToken, String kdsvcsid, String mainFormId = "BOS_HtmlConsole", Boolean isSingle = false)
        {
            String dFormEntryUrl = String.Empty;
            String defEntryRole = "html5";
            String mobPath = "html5";
            String pageId = Guid.NewGuid().ToString();
            String custParam = String.Empty;
            try
            {
                KDCasState state = KDTicketStateManager.Default.GetStateByUserToken(userToken);
                String urlModel = "{0}/{1}/dform.aspx?formId={2}&formType=mobileform&pageId={3}&usertoken={4}&kdsid={5}&EntryRole={6}&custparam={7}";
                String openMode = isSingle ? "single" : "";
                // Without stored state the EntryRole stays html5 and custparam is empty.
                if (state != null)
                {
                    defEntryRole = state.EntryRole;
                    var startAppHomePageArgs = new StartAppHomePageArgs
                    {
                        OpenMode = openMode,
                        FormId = state.FormId,
                        FormArgs = state.FormArgs,
                        FormType = state.FormType,
                        CustomArgs = state.OtherArgs,
                        PkId = state.PKId
                    };
                    // The form arguments are serialised to JSON, then Base64-encoded, then
                    // URL-encoded, because Base64 output can contain +, / and =, which have
                    // meaning in a query string.
                    String customParams = KDObjectConverter.SerializeObject(startAppHomePageArgs);
                    String customB64 = Encoding.UTF8.GetBytes(customParams).ToBase64();
                    custParam = HttpUtility.UrlEncode(customB64);
                    KDCasUtils.WriteLogInfo("KDCasUtils.GetDFormEntryUrl()-- KDCasState = {0}", state);
                }
                dFormEntryUrl = String.Format(urlModel, baseUrl, mobPath, mainFormId, pageId, userToken, kdsvcsid, defEntryRole, custParam);
            }
            catch (Exception ex)
            {
                // On failure the error is logged and an empty string is returned, so callers must
                // handle an empty URL.
                Logger.Error("BOS", String.Format("{0}{1}", "Kingdee.BOS.Util.KDCasUtils.GetDFormEntryUrl()", ex.Message), ex);
            }

            return dFormEntryUrl;
        }
        #endregion

        /// <summary>
        /// Bridge page with no ticket and no ud: the browser still has to be sent to the CAS login.
        /// </summary>
        public static Boolean IsTranToCasServerUrl(HttpRequest req)
        {
            Boolean hasVal = IsEntryBridgeUrl(req) && !HasCasTicket(req) && !HasKDUD(req);
            return hasVal;
        }

        /// <summary>
        /// Bridge page with a ticket and no ud: CAS has returned and the ticket now has to be
        /// validated.
        /// </summary>
        public static Boolean IsCasValidate(HttpRequest req)
        {
            Boolean hasVal = IsEntryBridgeUrl(req) && HasCasTicket(req) && !HasKDUD(req);
            return hasVal;
        }

        /// <summary>
        /// Login page carrying ud: this is the final hop, delivering the start-app arguments.
        /// </summary>
        public static Boolean IsKDStartAppVerify(HttpRequest req)
        {
            Boolean hasVal = IsLoginUrl(req) && HasKDUD(req);
            return hasVal;
        }

        public static Boolean IsKDXPFStartAppVerify(HttpRequest req)
        {
            Boolean hasVal = IsLoginUrl(req) && HasKDUD(req) && IsXPF(req);
            return hasVal;
        }

        public static Boolean IsXPF(HttpRequest req)
        {
            // Uses GetSubApp, so a subapp stored in the state takes priority over the query
            // string.
            String subApp = GetSubApp(req);
            Boolean hasVal = StringUtils.EqualsIgnoreCase("xpf", subApp);
            return hasVal;
        }

        public static Boolean IsSilverlight(HttpRequest req)
        {
            String subApp = GetSubApp(req);
            Boolean hasVal = StringUtils.EqualsIgnoreCase("silverlight", subApp);
            return hasVal;
        }

        public static String GetTicket(HttpRequest req)
        {
            // Reads only the query string, whereas HasCasTicket also accepts form, cookie and
            // server variable values.
            return req.QueryString.Get(CAS_ARTIFACT_PARAM);
        }

        static NameValueCollection GetHeaders(HttpRequest req)
        {
            NameValueCollection retObj = null;
            retObj = req.Headers;
            return retObj;
        }

        public static String GetReqIsoKey(HttpRequest req)
        {
            // Lookup order is the query string first, then the request header (which
            // SetHeadersWithReqIsoKey may have set), then the constant name itself as the default
            // value.
            String reqIsoKey = req.QueryString.Get(KD_CasReqIsoKey);
            if (String.IsNullOrWhiteSpace(reqIsoKey))
                reqIsoKey = GetHeaders(req)[KD_CasReqIsoKey];
            if (String.IsNullOrWhiteSpace(reqIsoKey))
                reqIsoKey = KD_CasReqIsoKey;
            return reqIsoKey;
        }

        public static String GetResponseByTicket(HttpRequest req)
        {
            // Returns the raw validate response body as PerformHttpGet delivers it;
            // ServiceResponse.ParseResponse turns it into a result in DebugInfoToResponse.
            String validateUrl = GetResponseUrlByTicket(req);
            String casResponse = PerformHttpGet(validateUrl);
            return casResponse;
        }

        public static String PerformHttpGet(String url, String aspSId="")
        {
            return WebRequestHelper.PerformHttpGet(url, true, aspSId) ;
        }

        public static String GetResponseUrlByTicket(HttpRequest req)
        {
            // The service value has to match the one sent by GetCasLoginUrl, so the bridge URL is
            // rebuilt from the same isolation key lookup. The ticket is URL-encoded as well.
            String reqIsoKey = GetReqIsoKey(req);
            String validateUrl = String.Format("{0}?{1}={2}&{3}={4}",
                GetConfig(req).CasServerValidate,
                CAS_SERVICE_PARAM,
                HttpUtility.UrlEncode(GetCasBridgeUrl(req, reqIsoKey)),
                CAS_ARTIFACT_PARAM,
                HttpUtility.UrlEncode(GetTicket(req)));
            return validateUrl;
        }

        public static String GetLogoutUrl(HttpRequest req)
        {
            KDCasState state = KDTicketStateManager.Default.GetState(req);
            // After logout, CAS is sent the origin URL stored with the state, or, when no state
            // exists, base path plus subapp plus page name.
            String orginUrl = state != null?state.OriginUrl : GetDefaulOriginUrl(req);
            String logoutUrl = String.Format("{0}?{1}={2}"
                                    , GetConfig(req).CasServerLogout
                                    , CAS_SERVICE_PARAM
                                    , HttpUtility.UrlEncode(orginUrl));
            return logoutUrl;
        }

        public static void SetLogoutFlag(HttpContext ctx)
        {
            HttpRequest req = ctx.Request;
            KDTicketStateManager.Default.SetLogoutFlag(req);
        }
        public static Boolean GetLogoutFlag(HttpContext ctx)
        {
            Boolean flag = false;
            // With no context, a null request is passed on to the state manager.
            HttpRequest req = ctx != null ? ctx.Request : null;
            flag =  KDTicketStateManager.Default.GetLogoutFlag(req);
            return flag;
        }

        public static Boolean GetLogoutFlag(String userToken)
        {
            // Returns true when no state is stored for the token, so an unknown token counts as
            // logged out.
            Boolean flag = true;
            KDCasState state = KDTicketStateManager.Default.GetStateByUserToken(userToken);
            if (state != null)
            {
                flag = state.IsLogout;
            }
            return flag;
        }
        /// <summary>
        /// 清除动态配置
        /// </summary>
        /// <param name="ctx"></param>
        public static void ClearLogoutFlag(HttpContext ctx)
        {
            try
            {
                HttpRequest req = ctx.Request;
                // The dynamic key must be read before RemoveState, because GetCasPrex looks it up
                // in the very state that is being removed.
                String casPrex = GetCasPrex(req);
                KDTicketStateManager.Default.RemoveState(req);
                CasClientConfiguration.ClearDynaConfig(casPrex);
            }
            catch (Exception ex)
            {
                WriteLog(ctx.Request, "ClearLogoutFlag()", String.Format("{0}\t{1}", ex.Message, ex.StackTrace));
            }
        }

        #region 获取reqIsoKey:表单到入口
        public static String InitReqIsoKey(HttpRequest req)
        {
            // First tries the isolation key found in the referrer's query. If that yields nothing
            // or only the default constant, it uses the state stored for the usertoken found in
            // the referrer.
            String reqIsoKey = InitReqIsoKeyByReffer(req);
            if (String.IsNullOrWhiteSpace(reqIsoKey) || KD_CasReqIsoKey.Equals(reqIsoKey))
            {
                reqIsoKey = InitReqIsoKeyByRefferUserToken(req);
            }
            return reqIsoKey;
        }
        /// <summary>
        /// from UrlReferrer
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        public static String InitReqIsoKeyByReffer(HttpRequest req)
        {
            // Defaults to the constant name. A referrer without the parameter also yields that
            // value, which is then written to the header too.
            String reqIsoKey = KD_CasReqIsoKey;
            try
            {
                Uri uru = req.UrlReferrer;
                reqIsoKey = GetUrlParam(req, uru, KD_CasReqIsoKey);
                // Writing the key into the request headers lets later GetReqIsoKey calls in the
                // same request find it.
                SetHeadersWithReqIsoKey(req, reqIsoKey);
            }
            catch (Exception ex)
            {
                WriteLog(req, "InitReqIsoKeyByReffer()", String.Format("{0}\t{1}", ex.Message, ex.StackTrace));
            }
            return reqIsoKey;
        }

        public static String InitReqIsoKeyByRefferUserToken(HttpRequest req)
        {
            String reqIsoKey = KD_CasReqIsoKey;
            try
            {
                Uri uru = req.UrlReferrer;
                String userToken = GetUrlParam(req, uru, "usertoken");
                KDCasState state = KDTicketStateManager.Default.GetStateByUserToken(userToken);
                if (state != null)
                {
                    // The header is written only when a state is found for the token.
                    reqIsoKey = state.ReqIsoKey;
                    SetHeadersWithReqIsoKey(req, reqIsoKey);
                }
            }
            catch (Exception ex)
            {
                WriteLog(req, "InitReqIsoKeyByReffer()", String.Format("{0}\t{1}", ex.Message, ex.StackTrace));
            }
            return reqIsoKey;
        }

        public static void SetHeadersWithReqIsoKey(HttpRequest req, String reqIsoKey)
        {
            try
            {
                // Changing request headers can throw where the hosting pipeline forbids it; that
                // failure is only logged.
                GetHeaders(req).Set(KD_CasReqIsoKey, reqIsoKey);
            }
            catch (Exception ex)
            {
                WriteLog(req, "SetHeadersWithReqIsoKey()", String.Format("{0}\t{1}", ex.Message, ex.StackTrace));
            }
        }

        /// <summary>
        /// Parses the referrer query by hand. The leading ? is dropped, pairs are split on &amp;,
        /// and the first pair whose name matches without regard to case wins; the value is returned
        /// as found, not URL-decoded. For example, ?a=1&amp;KDCRISOID=x returns x. With no match
        /// the constant name is returned.
        /// </summary>
        static String GetUrlParam(HttpRequest req, Uri urf, String querykey)
        {
            String reqIsoKey = KD_CasReqIsoKey;
            String[] query = urf != null && !String.IsNullOrWhiteSpace(urf.Query) && urf.Query.Length > 0 ? urf.Query.Substring(1).Split('&') : null;
            if (query != null)
            {
                String key =String.Format("{0}=", querykey) .ToLowerInvariant();
                foreach (String item in query)
                {
                    if (item.ToLowerInvariant().StartsWith(key))
                    {
                        reqIsoKey = item.Substring(key.Length);
                        break;
                    }
                }
            }
            return reqIsoKey;
        }

        #endregion

        public static String GetDisposeUserTokenUrl(HttpRequest req, String userToken)
        {
            String basePath = GetBasePath(req);
            // The user token is inserted into the query as given, without encoding.
            String disposeUrl = String.Format("{0}/Services/Dispose.ashx?usertoken={1}", basePath, userToken);
            return disposeUrl;
        }

        /// <summary>
        /// Handles a logout keyed by CAS ticket. It finds the stored state, calls the Dispose
        /// handler for its user token using the stored ASP.NET session ID, and then marks that
        /// ticket's state as logged out. Unknown tickets, or states without a user token, are only
        /// logged.
        /// </summary>
        public static void DoLogoutByCasTicket(HttpContext ctx, String casTicket)
        {
            String userToken = String.Empty;
            HttpRequest req = ctx != null ? ctx.Request : null;
            try
            {
                KDCasState state = KDTicketStateManager.Default.GetStateByTicket(casTicket);
                if (state != null && !String.IsNullOrWhiteSpace(state.UserToken))
                {
                    userToken = state.UserToken;
                    String disposeUrl = GetDisposeUserTokenUrl(req, userToken);
                    String disposeResponse = PerformHttpGet(disposeUrl, state.AspNetSessionId);

                    // The flag is set only after the dispose call returns; an exception from that
                    // call skips it.
                    KDTicketStateManager.Default.SetLogoutFlag(casTicket);

                    WriteLog(req, "DoLogoutByCasTicket()", String.Format("casTicket={0};\tuserToken={1};\tAsp.Net_SessionId={2};\tReqIsoKey={3}\tKDCasState.IsLogout={4}\r\nDispose_Response={5}", casTicket, userToken, state.AspNetSessionId, state.ReqIsoKey, state.IsLogout, disposeResponse));

                }
                else
                {
                    WriteLog(req, "DoLogoutByCasTicket()", String.Format("casTicket={0};\tuserToken=empty;", casTicket));
                }
            }
            catch (Exception ex)
            {
                WriteLog(req, "BOS", String.Format("DoLogoutByCasTicket() Failure.\tcasTicket={0};\tuserToken={1};\t{2}\t{3}", casTicket, userToken, ex.Message, ex.StackTrace));
            }
        }
        #region html response
        /// <summary>
        /// Wraps body elements in a minimal UTF-8 HTML page. headers is inserted raw into the head,
        /// and cie sets the X-UA-Compatible content, ie=9 by default. No encoding is applied here,
        /// so callers encode text themselves.
        /// </summary>
        public static String CreateHTMLDocument(String elems, String headers ="", String title ="", String cie ="ie=9")
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("<!DOCTYPE html><head>\r\n");
            sb.AppendFormat("<title>{0}</title>\r\n", title);
            sb.AppendFormat("<meta http-equiv=\"x-ua-compatible\" content=\"{0}\" />", cie);
            sb.AppendLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\" />");
            sb.AppendLine(headers);
            sb.AppendLine("</head><body>");
            sb.AppendLine(elems);
            sb.AppendLine("</body></html>");
            return sb.ToString();
        }
        #endregion

        #region ACCT List
        public static void TranToAcctList(HttpContext ctx)
        {
            //需要生成指定格式的ud参数
            //再跳转到入口：
            HttpRequest req = ctx.Request;
            String reqIsoKey = GetReqIsoKey(req);
            String selectedPageUrl = GetConfig(req).DataCenterSelectedPage;
            String acctHref = String.Format("{0}/{1}?{2}={3}",
               GetBasePath(req),
               String.IsNullOrWhiteSpace(selectedPageUrl) ? "kdsso/acclist.aspx" : (selectedPageUrl.StartsWith("/") ? selectedPageUrl.Substring(1) : selectedPageUrl),
               KD_CasReqIsoKey,
               reqIsoKey);

            // Response.Redirect without a second argument ends the response by raising
            // ThreadAbortException, so nothing after it runs.
            ctx.Response.Redirect(acctHref);
        }
        #endregion



        #region KD startApp
        public static void TranToKDStartApp(HttpContext ctx)
        {
            //需要生成指定格式的ud参数
            //再跳转到入口：
            HttpRequest req = ctx.Request;
            // The ud URL is built from the stored state and configuration before the redirect ends
            // the response.
            String udUrl = GenUDUrl(req);
            ctx.Response.Redirect(udUrl);
        }

        public static String GetBasePath(HttpRequest req)
        {
            String serverName = GetConfig(req).ServerName;
            if (!String.IsNullOrWhiteSpace(serverName)
                && serverName.EndsWith("/"))
            {
                serverName = serverName.Substring(0, serverName.Length - 1);
            }

            String patternHostName = "%hostName%";
            Regex hostNameReg = new Regex(patternHostName, RegexOptions.IgnoreCase);
            if (hostNameReg.IsMatch(String.Format(" {0}", serverName)))
            {
                serverName = hostNameReg.Replace(serverName, req.Url.Authority);
            }

            String refHostNameReg = "%refHostName%";
            Regex refHostName = new Regex(refHostNameReg, RegexOptions.IgnoreCase);
            if (refHostName.IsMatch(String.Format(" {0}", serverName)))
            {
                serverName = refHostName.Replace(serverName, req.UrlReferrer != null ? req.UrlReferrer.Authority : req.Url.Authority);
            }


            // The scheme follows RequestUtils.IsSecureRequest, not anything in the configured
            // server name.
            String basePath = String.Format("{0}://{1}", RequestUtils.IsSecureRequest(req) ? "https" : "http", serverName);
            return basePath;
        }

        public static String GetDefaulOriginUrl(HttpRequest req)
        {
            String basePath = GetBasePath(req);
            String subApp = GetSubApp(req);// "createform";
            String formPage = GetPageName(req);// "html5/kdmain.aspx";
            String originUrl = String.Format("{0}{1}/{2}",
                basePath,
                (String.IsNullOrWhiteSpace(subApp) ? "" : String.Format("/{0}", subApp)), //createform
                formPage);
            return originUrl;
        }

        /// <summary>
        /// Builds the start-app redirect from base path, optional subapp, page name and the query
        /// of the stored origin URL, then appends ud and the isolation key. For example, an origin
        /// query of ?x=1 gives /p.aspx?x=1&amp;ud=…&amp;kdcrisoid=k1, and with no origin query the
        /// ud pair starts the query.
        /// </summary>
        static String GenUDUrl(HttpRequest req)
        {
            String udArgs = GetUDArgs(req);
            String basePath = GetBasePath(req);
            String reqIsoKey = GetReqIsoKey(req);
            String subApp = GetSubApp(req);
            String addRoute = String.Format("&{0}={1}", KD_CasReqIsoKey, reqIsoKey); ;
            String originParamStr = GetOriginUrlQueryString(req, basePath);
            originParamStr = String.IsNullOrWhiteSpace(originParamStr) ?
                String.Format("?{0}={1}{2}", KD_UD_PARAM, udArgs, addRoute) :
                String.Format("{0}&{1}={2}{3}", originParamStr, KD_UD_PARAM, udArgs, addRoute);

            String udUrl = String.Format("{0}{1}{2}", basePath,
                (String.IsNullOrWhiteSpace(subApp) ? "" : String.Format("/{0}", subApp)),//createform
                String.Format("/{0}{1}", GetPageName(req), originParamStr));

            return udUrl;
        }

        /// <summary>
        /// Collects the start-app arguments. Data center ID, name and LCID come from configuration
        /// unless DataCenterManualSelected is set, in which case the values stored in the state are
        /// used; user name, signed data and form details always come from the state. The result is
        /// the JSON encoded as UTF-8 bytes and then Base64.
        /// </summary>
        public static String GetUDArgs(HttpRequest req)
        {
            Int32 lcid = GetConfig(req).DataCenterDefaultLCID;
            String dbid = GetConfig(req).DataCenterDefaultID;
            String dbname = GetConfig(req).DataCenterDefaultName;
            // Converts milliseconds to whole seconds by integer division, so 1234567890123 becomes
            // 1234567890.
            Int64 timestamp = DateTimeFormatUtils.CurrentTimeMillis() / 1000;
            KDCasState state = KDTicketStateManager.Default.GetState(req);
            //需要修改账套
            if (state == null)
            {
                // Without state, a blank one is created so serialisation still works; its Message
                // is carried along as ErrorMessage.
                state = KDCasState.NewInstance();
                state.Message = "state missing, just for debug.";
            }
            if (GetConfig(req).DataCenterManualSelected)
            {
                dbid = state.DBID;
                dbname = state.DBName;
                lcid = state.LCID;
            }


            StartAppParameterProtocolV2 sapp = new StartAppParameterProtocolV2()
            {
                appid = String.Empty,//不需要，
                dbid = dbid,
                dbname = dbname,
                lcid = lcid,
                username = state.UserName,
                origintype = "CasAuth",//固定
                signeddata = state.SignedData,
                timestamp = timestamp,
                ErrorMessage = state.Message,
                entryrole = state.EntryRole,
                formid = state.FormId,
                formtype = state.FormType,
                otherargs = state.OtherArgs,
                pkid=state.PKId
            };

            String jsonParams = KDObjectConverter.SerializeObject(sapp);
            String base64Params = Encoding.UTF8.GetBytes(jsonParams).ToBase64();
            return base64Params;
        }

        private static String GetOriginUrlQueryString(HttpRequest req, String basePath)
        {
            KDCasState state = KDTicketStateManager.Default.GetState(req);
            String queryString = String.Empty;
            if (state != null && !String.IsNullOrWhiteSpace(state.OriginUrl))
            {
                // Returns the origin URL's query including its leading ?, or empty when there is
                // none. A relative origin is first resolved against basePath.
                queryString = new Uri(state.OriginUrl.StartsWith("http") ? state.OriginUrl : basePath + state.OriginUrl).Query;
            }
            return queryString;
        }

        /// <summary>
        /// Renders the message, HTML-encoded, in a textarea followed by the request URL and a
        /// logout link from GetLogoutUrl. The link target is attribute-encoded.
        /// </summary>
        public static String DebugOutput2Response(String message)
        {;
            StringBuilder sbDebug = new StringBuilder();
            HttpRequest req = HttpContext.Current != null && HttpContext.Current.Request != null ? HttpContext.Current.Request : null;
            sbDebug.AppendLine("<br>");
            sbDebug.AppendLine("<textarea style='height:500px;width:100%;'>");
            sbDebug.AppendLine(HttpUtility.HtmlEncode(message));
            if(req!=null)
                sbDebug.AppendFormat("\r\nRequest url: {0}\r\n", HttpUtility.HtmlEncode(HttpContext.Current.Request.Url.ToString()));
            sbDebug.AppendLine("</textarea>");
            if (req != null)
            {
                sbDebug.AppendFormat("<span>Request url: {0}<span><br>", HttpUtility.HtmlEncode(HttpContext.Current.Request.Url.ToString()));
                sbDebug.AppendLine("<br>");
                sbDebug.AppendLine("<a href='" + HttpUtility.HtmlAttributeEncode(GetLogoutUrl(HttpContext.Current.Request)) + "'>" + "注销" + "</a>");
                sbDebug.AppendLine("<br>");
            }
            return sbDebug.ToString();
        }

        public static void DebugInfoToResponse(HttpRequest req)
        {
            // Only runs with AllowDebug. It validates the ticket against CAS again and writes the
            // validate URL and the raw response to the page; a parse error is written to the page
            // instead.
            if (GetConfig(req).AllowDebug)
            {
                String casResponse = GetResponseByTicket(req);
                HttpContext context = HttpContext.Current;
                try
                {
                    ServiceResponse serviceResponse = ServiceResponse.ParseResponse(casResponse);
                    if (serviceResponse.IsAuthenticationSuccess)
                    {
                        context.Response.Write(HttpUtility.HtmlEncode(GetResponseUrlByTicket(req)));
                        context.Response.Write(DebugOutput2Response(casResponse));
                    }
                    else
                    {
                        context.Response.Write(HttpUtility.HtmlEncode(GetResponseUrlByTicket(req)));
                        context.Response.Write(DebugOutput2Response(casResponse));
                    }
                }
                catch (Exception ex)
                {
                    context.Response.Write(HttpUtility.HtmlEncode(String.Format("{0}\r\n{1}", ex.Message, ex.StackTrace)));
                }
            }
        }

        /// <summary>
        /// Collects the message and stack trace of the exception and its inner exceptions, stopping
        /// after five levels. lvl is passed by reference, so the depth is counted across the
        /// recursion; callers start it at 0.
        /// </summary>
        public static String GetDebugException(Exception ex, ref Int32 lvl)
        {
            StringBuilder sb = new StringBuilder();
            if (ex != null && lvl < 5)
            {
                sb = sb.Append(String.Format("{0}\r\n{1}", ex.Message, ex.StackTrace));
                try
                {
                    lvl++;
                    sb.AppendLine(GetDebugException(ex.InnerException, ref lvl));
                }
                catch (Exception)
                {
                }
            }
            return sb.ToString();
        }
        public static String DebugExceptionToResponse(Exception ex)
        {
            Int32 lvl = 0;
            String debugMsg = GetDebugException(ex, ref lvl);
            String body = DebugOutput2Response(debugMsg);
            // Writes a full HTML page, then calls CompleteRequest so the pipeline skips to
            // EndRequest. Requires HttpContext.Current to be non-null.
            if (HttpContext.Current.Response != null)
            {

                String html = CreateHTMLDocument(body);
                HttpContext.Current.Response.Write(html);
            }
            if (HttpContext.Current.ApplicationInstance != null)
            {
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
            return debugMsg;

        }
        #endregion
    }
}
