/*
 * Turns service methods marked with MobileServiceCounterAttribute or ServiceCounterAttribute into
 * timed counter records, and sends them either to the session's user-experience counter or to an
 * asynchronous user-behavior log. A caller gets a SessionManager from GetSessionManager, which
 * makes sure a UECounter exists. It then builds a CounterInfo or MobileCounterInfo through
 * SetCounterInfo, which starts timing and builds FunctionKey from the form id, the counter name
 * and the selected call parameters. After the call, DealResult ends timing and takes one of two
 * paths: on a public cloud with an OperateKey it queues a UserBehaviorLog; otherwise it adds the
 * counter to UECounter and links the page to its previous page. SendErrorMessage and
 * SendExceptionMessage separately post error details as JSON through a Redirector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.DomainSpecificLanguage;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDNetwork;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Mobile.DataEnties;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.Web.Core;
using Kingdee.BOS.ServiceHelper.OSS;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.DomainSpecificLanguage.DLPLanguage;
using Kingdee.BOS.BusinessEntity.OSS.Enums;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.ProductModel;
namespace Kingdee.BOS.Mobile.Web.MobileAnalytics
{
    /// <summary>
    /// FormId.methodName.param0.param1....paramN
    /// 各方法格式：
    /// {formId}.save 保存不分参数
    /// {formId}.submit 提交不分参数
    /// {formId}.audit 审核不分参数
    /// {formId}.auditsave 保存审核不分参数
    /// </summary>
    public class MobileAnalyticsHelper
    {
        /// <summary>
        /// 二开应用集成云星统一部署平台日志服务redirector 及 Redirect回调方法声明
        /// </summary>
        private static RedirectorDelegate redirectorDelegate = null;
        private static Action<AsynResult> asyncResultAction = null;

        /// <summary>
        /// The error values reuse the HTTP status numbers, while OK is 0 rather than 200.
        /// </summary>
        public enum MobileAnalyticsStatusCode
        {
            OK = 0,
            BadRequest = 400,
            Unauthorized = 401,
            NotAcceptable = 406
        }

        /// <summary>
        /// Resolves the session from ctx.UserToken. Returns null for a null context, a missing
        /// session or a session without a manager, so callers must handle null.
        /// </summary>
        public static SessionManager GetSessionManager(Context ctx)
        {
            if (ctx == null)
            {
                return null;
            }
            CommonSession commonSession = CommonSession.GetCurrent(ctx.UserToken);

            if (commonSession == null || commonSession.SessionManager == null)
            {
                return null;
            }
            SessionManager sessionManager = commonSession.SessionManager;

            // Creates the counter the first time it is needed. GetCounterInfo,
            // GetMobileCounterInfo and the UE path of DealResult all return early when UECounter
            // is null, so this step is what lets them record anything.
            if (sessionManager != null && sessionManager.UECounter == null)
            {
                sessionManager.UECounter = new Kingdee.BOS.Web.Counter.UECounter(ctx);
            }

            return sessionManager;
        }

        /// <summary>
        /// Returns null when there is no session counter or no method. Otherwise defers to
        /// CreaterCounterInfo, which also returns null when the method is not marked as a counted
        /// method.
        /// </summary>
        public static CounterInfo GetCounterInfo(SessionManager sessionManager, MethodInfo theMethod, string formId, IList pparams, string pageId)
        {
            if (sessionManager == null || sessionManager.UECounter == null)
            {
                return null;
            }
            if (theMethod == null)
            { 
                return null;
            }
            return CreaterCounterInfo(theMethod, formId, pparams, pageId);
        }

        /// <summary>
        /// 创建移动端用户行为日志对象（旧的用户体验计数器也可继续使用）
        /// </summary>
        public static MobileCounterInfo GetMobileCounterInfo(SessionManager sessionManager, MethodInfo theMethod, string formId, IList pparams, string pageId)
        {
            // Uses the same guards as GetCounterInfo. A session without UECounter yields no
            // counter at all, even on the public-cloud behavior-log path.
            if (sessionManager == null || sessionManager.UECounter == null)
            {
                return null;
            }

            if (theMethod == null)
            {
                return null;
            }

            var mobileCounterInfo = new MobileCounterInfo();

            // Passing a MobileCounterInfo makes SetCounterInfo also fill FormType, ActionType,
            // MethodParams, FormId, PageId and the operate fields, because it detects the subtype
            // with a type test.
            if (!SetCounterInfo(theMethod, formId, pparams, pageId, mobileCounterInfo))
            {
                return null;
            }

            return mobileCounterInfo;
        }

        /// <summary>
        /// 创建移动端用户行为日志对象（兼容集成服务接口）
        /// </summary>
        public static MobileCounterInfo GetMobileCounterInfo(SessionManager secMng, Type type, string formId, string pageId, string methodName, IList pparams)
        {
            MobileCounterInfo mobileCounterInfo = null;

            try
            {
                // GetMethod looks up a public method by name only. A null type, a null name or an
                // ambiguous overload throws, and the catch below turns any of these into a logged
                // error and a null result.
                MethodInfo method = type.GetMethod(methodName);
                mobileCounterInfo = GetMobileCounterInfo(secMng, method, formId, pparams, pageId);
            }
            catch (Exception ex)
            {
                Logger.Error("BOS MobileAnalyticsHelper", ex.Message, ex);
            }

            return mobileCounterInfo;
        }

        /// <summary>
        /// 根据方法属性配置标记等，创建UE计数信息对象CounterInfo（旧的用户体验计数器也可继续使用）
        /// </summary>
        public static CounterInfo CreaterCounterInfo(MethodInfo theMethod, string formId, IList pparams, string pageId)
        {
            var countInfo = new CounterInfo();
            // A plain CounterInfo fails the MobileCounterInfo type test inside SetCounterInfo, so
            // only timing and FunctionKey are set here.
            if (!SetCounterInfo(theMethod, formId, pparams, pageId, countInfo))
            {
                return null;
            }

            return countInfo;
        }

        /// <summary>
        /// 设置UE计数属性内容，根据方法属性配置标记来进行设置
        /// </summary>
        public static bool SetCounterInfo(MethodInfo theMethod, string formId, IList pparams, string pageId, CounterInfo countInfo)
        {
            // Returns false without touching countInfo when the method carries no counter
            // attribute or its IsCount is false. Callers treat false as "do not count".
            if (countInfo == null || theMethod == null)
            {
                return false;
            }

            int[] paraIndex;
            string name;
            CollectPerfDataMode collectPerfDataMode;
            MobileServiceCounterAttribute mobCountAttr;
            bool isCounter = IsCounter(theMethod, out paraIndex, out name, out collectPerfDataMode, out mobCountAttr);

            if (!isCounter)
            {
                return false;
            }

            // Timing starts here, before the keys are built. DealResult later calls EndCount, so
            // the measured span covers the whole service call.
            countInfo.BeginCount();
            // For example, formId "F1" with counter name "save" gives FunctionKey "F1.save",
            // before any parameter segments are added.
            countInfo.FunctionKey = formId + "." + name;
            var mobileCounterInfo = countInfo as MobileCounterInfo;
            if (mobileCounterInfo != null)
            {
                // The form type depends on the class the MethodInfo was obtained from. Only
                // methods reflected from MobileListController count as "mobilelist".
                mobileCounterInfo.FormType = theMethod.ReflectedType == typeof(MobileListController) ? "mobilelist" : "mobileform";
                mobileCounterInfo.ActionType = theMethod.Name;
                mobileCounterInfo.MethodParams = pparams;
                mobileCounterInfo.FormId = formId;
                mobileCounterInfo.PageId = pageId;
            }
            // With no parameter indexes or no parameters, the key stays "formId.name" and only the
            // attribute defaults fill the operate fields.
            if (paraIndex == null || pparams == null)
            {
                SetCounterInfoDefaultValue(mobileCounterInfo, mobCountAttr);
                return true;
            }

            // Each configured index adds one "." segment. A missing index or a null value adds an
            // empty segment. For example, indexes {0,2} with parameters ["A","B"] give
            // "F1.save.A." because index 2 is out of range.
            foreach (int index in paraIndex)
            {
                var thePara = pparams.Count > index && pparams[index] != null ? pparams[index].ToString() : "";
                // Values are cut to their first 36 characters, so a large text parameter cannot
                // inflate the key.
                if (thePara.Length > 36)
                {
                    thePara = thePara.Substring(0, 36); //不知道pparams里此时存的是什么，可能用户会传大文本进来，最长取36个字符
                }
                string pr = "." + thePara;
                countInfo.FunctionKey += pr;

                if (mobileCounterInfo != null)
                {
                    // The first non-empty value starts OperateKey without a dot, and later values
                    // are appended with a dot. Parameters "A" then "B" give OperateKey "A.B".
                    mobileCounterInfo.OperateKey += mobileCounterInfo.OperateKey.IsNullOrEmptyOrWhiteSpace() ? thePara : pr; //生成方法参数
                    // Defaults only fill blank fields, so applying them inside the loop matters
                    // when the first value is empty. With DefaultOperateKey "save", an empty first
                    // parameter and a second parameter "X", OperateKey becomes "save" and then
                    // "save.X".
                    SetCounterInfoDefaultValue(mobileCounterInfo, mobCountAttr);
                }
            }

            return true;
        }

        /// <summary>
        /// Fills OperateType, OperateKey and OperateName only where they are blank, never
        /// overwriting values already set. NotUECounter is copied every time the attribute is
        /// present. A null default becomes an empty string.
        /// </summary>
        private static void SetCounterInfoDefaultValue(MobileCounterInfo mobileCounterInfo, MobileServiceCounterAttribute mobCountAttr)
        {
            if (mobileCounterInfo == null || mobCountAttr == null)
            {
                return;
            }

            if (mobileCounterInfo.OperateType.IsNullOrEmptyOrWhiteSpace())
            {
                mobileCounterInfo.OperateType = mobCountAttr.DefaultOperateType ?? string.Empty;
            }
            if (mobileCounterInfo.OperateKey.IsNullOrEmptyOrWhiteSpace())
            {
                mobileCounterInfo.OperateKey = mobCountAttr.DefaultOperateKey ?? string.Empty;
            }
            if (mobileCounterInfo.OperateName.IsNullOrEmptyOrWhiteSpace())
            {
                mobileCounterInfo.OperateName = mobCountAttr.DefaultOperateName ?? string.Empty;
            }
            mobileCounterInfo.NotUECounter = mobCountAttr.NotUECounter;
        }

        /// <summary>
        /// 判断方法属性标记是否是计数器
        /// </summary>
        public static bool IsCounter(MethodInfo theMethod, out int[] paraIndex, out string name, out CollectPerfDataMode collectPerfDataMode)
        {
            // Convenience overload for callers that do not need the mobile attribute itself.
            MobileServiceCounterAttribute mobCountAttr;
            return IsCounter(theMethod, out paraIndex, out name, out collectPerfDataMode, out mobCountAttr);
        }

        /// <summary>
        /// 判断方法属性标记是否是计数器
        /// </summary>
        public static bool IsCounter(MethodInfo theMethod, out int[] paraIndex, out string name, out CollectPerfDataMode collectPerfDataMode, out MobileServiceCounterAttribute mobCountAttr)
        {
            // All out values are reset first, so every early false return still leaves them
            // defined: null indexes, an empty name and CollectPerfDataMode.None.
            paraIndex = null;
            name = string.Empty;
            mobCountAttr = null;
            collectPerfDataMode = CollectPerfDataMode.None;

            if (theMethod == null)
            {
                return false;
            }

            // The mobile attribute takes precedence, and its wrapped ServiceCounterAttribute
            // supplies the settings. Only if it is absent is a plain ServiceCounterAttribute
            // looked up. Inherited attributes count, and only the first match of each kind is
            // used.
            mobCountAttr = theMethod.GetCustomAttributes(typeof(MobileServiceCounterAttribute), true).FirstOrDefault() as MobileServiceCounterAttribute;
            ServiceCounterAttribute serviceCounterAttribute;
            if (mobCountAttr != null)
            {
                serviceCounterAttribute = mobCountAttr.ServiceCounterAttribute;
            }
            else
            {
                serviceCounterAttribute = theMethod.GetCustomAttributes(typeof(ServiceCounterAttribute), true).FirstOrDefault() as ServiceCounterAttribute;
            }

            if (serviceCounterAttribute == null)
            {
                return false;
            }

            paraIndex = serviceCounterAttribute.CountParaIndex;
            name = serviceCounterAttribute.Name;
            collectPerfDataMode = serviceCounterAttribute.CollectPerfDataMode;

            // An attribute with IsCount false still fills the out values but returns false, so the
            // method is not counted.
            return serviceCounterAttribute.IsCount;
        }

        /// <summary>
        /// 处理收集到的结果
        /// </summary>
        /// <param name="mgr">当前SESSION管理器</param>
        /// <param name="counterInfo">计数器信息</param>
        /// <param name="clientActions">除计数器外需要记录的信息</param>
        public static void DealResult(SessionManager mgr, CounterInfo counterInfo, object clientActions, string actionNameKey = "actionname")
        {
            // Anything other than a JSONArray becomes null, which SetMobileCounterInfo treats as
            // nothing to scan.
            JSONArray ja = clientActions as JSONArray;
            DealResult(mgr, counterInfo, ja, actionNameKey);
        }

        public static void DealResult(SessionManager mgr, CounterInfo counterInfo, JSONArray clientActions, string actionNameKey = "actionname")
        {
            // Without a session counter, nothing is recorded and EndCount is not called.
            if (counterInfo == null || mgr == null || mgr.UECounter == null)
            {
                return;
            }
            // A scratch MobileCounterInfo receives the page ids found in the client actions, so
            // counterInfo's own PageId is left unchanged on this path. The scratch object starts
            // from counterInfo.PageId so that value is kept when the actions name no page.
            var mobileCounterInfo = new MobileCounterInfo();
            mobileCounterInfo.PageId = counterInfo.PageId;
            SetMobileCounterInfo(clientActions, actionNameKey, mobileCounterInfo);

            // EndCount runs before Add so the stored duration is final when the counter is
            // recorded.
            counterInfo.EndCount();
            mgr.UECounter.Add(counterInfo);
            // Without a current page id there is no page to link, so only the counter itself is
            // recorded.
            if(string.IsNullOrWhiteSpace(mobileCounterInfo.PageId))
            {
                return;
            }

            string counterKey = mobileCounterInfo.PageId ?? string.Empty;
            string targetKey = mobileCounterInfo.PrePageId ?? string.Empty;

            // Records which page led to the current one. The previous key may be empty when no
            // parent page was found.
            mgr.UECounter.RecordPagePreCounterKey(counterKey, targetKey);
        }

        /// <summary>
        /// 处理收集到的HTTP请求
        /// </summary>
        /// <param name="context"></param>
        /// <param name="secMng">会话管理器，存储数据用的</param>
        /// <param name="counterInfo">计数器信息</param>
        /// <param name="httpContext">http请求对象</param>
        /// <param name="actionNameKey"></param>
        public static void DealResultByHttp(Context context, SessionManager secMng, MobileCounterInfo counterInfo, HttpContext httpContext, long timestamp, string actionNameKey = "actionname")
        {
            // Copies navigation data from the HTTP request into the counter, then finishes it
            // through DealResult with the basesetting invoking type and no client actions.
            // Exceptions are logged and not rethrown, so analytics never breaks the request.
            try
            {
                if (httpContext != null && counterInfo != null)
                {
                    // Request.Params merges the query string, form fields, cookies and server
                    // variables, so the client may send these keys in any of them.
                    counterInfo.PreFunctionKey = httpContext.Request.Params["preFunctionKey"] ?? string.Empty;
                    counterInfo.PrePageId = httpContext.Request.Params["prePageId"] ?? string.Empty;
                    counterInfo.PreUrl = httpContext.Request.UrlReferrer != null ? httpContext.Request.UrlReferrer.ToString() : string.Empty;
                    counterInfo.Timestamp = timestamp.ToString();
                    counterInfo.Url = httpContext.Request.Url.ToString();
                }
                
                // With null client actions the page-id scan does nothing. The public-cloud log
                // path still requires a non-blank OperateKey, and otherwise the UE path applies.
                DealResult(context, MobileUserBehaviorInvokingIdType.basesetting, secMng, counterInfo, null, actionNameKey);
            }
            catch (Exception ex)
            {
                Logger.Error("BOS MobileAnalyticsHelper", ex.Message, ex);
            }

        }

        /// <summary>
        /// Scans the client actions for opened forms and writes back the last pageId and
        /// parentPageId found. It starts from the counter's current ids, so they survive when
        /// nothing matches.
        /// </summary>
        private static void SetMobileCounterInfo(JSONArray clientActions, string actionNameKey, MobileCounterInfo counterInfo)
        {
            if (counterInfo == null ||
                clientActions == null ||
                clientActions.Count == 0 ||
                string.IsNullOrWhiteSpace(actionNameKey)
                )
            {
                return;
            }

            string cKey = counterInfo.PageId ?? string.Empty;
            string pKey = counterInfo.PrePageId ?? string.Empty;
            
            foreach (var action in clientActions)
            {
                var actionJson = action as JSONObject;
                if (actionJson == null)
                {
                    continue;
                }
                string actionName;
                // Entries that are not objects or have no action name under actionNameKey are
                // skipped.
                if (!actionJson.TryGetValue<string>(actionNameKey, string.Empty, out actionName))
                {
                    continue;
                }
                if (actionName == "showDynamicForm")
                {
                    JSONArray formParams;
                    if (!actionJson.TryGetValue<JSONArray>("params", null, out formParams))
                    {
                        continue;
                    }

                    // An empty params array ends the whole scan with return, so the write-back at
                    // the end does not run for this call.
                    if (formParams == null || formParams.Count == 0)
                    {
                        return;
                    }
                    foreach (var param in formParams)
                    {
                        var paramJ = param as JSONObject;
                        if (paramJ != null)
                        {
                            // Each later params object replaces the ids taken from an earlier one,
                            // so the last opened form wins.
                            paramJ.TryGetValue<string>("pageId", string.Empty, out cKey);
                            paramJ.TryGetValue<string>("parentPageId", string.Empty, out pKey);
                        }
                    }
                }
                // A sendDynamicFormAction carries further actions under params[].actions. These
                // are searched one level deep for a nested showDynamicForm.
                if (actionName == "sendDynamicFormAction")
                {
                    JSONArray formParams;
                    if (!actionJson.TryGetValue<JSONArray>("params", null, out formParams))
                    {
                        continue;
                    }
                    foreach (var param in formParams)
                    {
                        var paramJ = param as JSONObject;
                        if (paramJ != null)
                        {
                            JSONArray innerActions;
                            if (paramJ.TryGetValue<JSONArray>("actions", null, out innerActions))
                            {
                                foreach (var innerAction in innerActions)
                                {
                                    var innerActionJson = innerAction as JSONObject;
                                    if (innerAction != null)
                                    {
                                        string innerActionName = null;
                                        if (innerActionJson == null || innerActionJson.TryGetValue<string>(actionNameKey, string.Empty, out innerActionName))
                                        {
                                            // A nested showDynamicForm is read the same way as a
                                            // top-level one, including the early return on empty
                                            // params.
                                            if (innerActionName == "showDynamicForm")
                                            {
                                                JSONArray innerFormParams;
                                                if (!innerActionJson.TryGetValue<JSONArray>("params", null, out innerFormParams))
                                                {
                                                    continue;
                                                }

                                                if (innerFormParams == null || innerFormParams.Count == 0)
                                                {
                                                    return;
                                                }
                                                foreach (var innerParam in innerFormParams)
                                                {
                                                    var innerParamJ = innerParam as JSONObject;
                                                    if (innerParamJ != null)
                                                    {
                                                        innerParamJ.TryGetValue<string>("pageId", string.Empty, out cKey);
                                                        innerParamJ.TryGetValue<string>("parentPageId", string.Empty, out pKey);
                                                    }
                                                }
                                            }
                                        }

                                    }

                                }
                            }

                        }
                    }
                }
            }

            // Only non-blank results are written back, so ids already on the counter are not
            // cleared by a scan that found nothing.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(cKey))
            {
                counterInfo.PageId = cKey;
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(pKey))
            {
                counterInfo.PrePageId = pKey;
            }
        }

        /// <summary>
        /// 移动端用户行为日志及UE计数器处理收集到的结果
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="invokingId">调用类型(参考MobileUserBehaviorInvokingIdType)</param>
        /// <param name="mgr">当前SESSION管理器</param>
        /// <param name="counterInfo">计数器信息</param>
        /// <param name="clientActions">除计数器外需要记录的信息</param>
        public static void DealResult(Context ctx, MobileUserBehaviorInvokingIdType invokingId, SessionManager mgr, MobileCounterInfo counterInfo, object clientActions, string actionNameKey = "actionname")
        {
            // Non-array action payloads become null and are ignored by the scan.
            JSONArray ja = clientActions as JSONArray;
            DealResult(ctx, invokingId, mgr, counterInfo, ja, actionNameKey);
        }

        /// <summary>
        /// Picks one destination per call. The behavior log is used when a context and OperateKey
        /// exist and IsPublicCloud reports true; otherwise the UE counter path is used. Both are
        /// never taken together.
        /// </summary>
        public static void DealResult(Context ctx, MobileUserBehaviorInvokingIdType invokingId, SessionManager mgr, MobileCounterInfo counterInfo, JSONArray clientActions, string actionNameKey = "actionname")
        {
            //此处判断是否为公有云 是公有云记录操作日志 否则记录UE计数器
            if (ctx != null && counterInfo != null && !counterInfo.OperateKey.IsNullOrEmptyOrWhiteSpace() && DataCenterService.IsPublicCloud())
            {
                // Unlike the UE path, the scan here updates counterInfo itself, so the queued log
                // reads the page ids found in the client actions.
                counterInfo.EndCount();
                SetMobileCounterInfo(clientActions, actionNameKey, counterInfo);
                WriteUserBehaviorLog(ctx, invokingId, mgr, counterInfo);
                return;
            }
            // Counters whose attribute set NotUECounter are dropped here. This is also where
            // non-public-cloud calls and calls without an OperateKey arrive.
            if (counterInfo == null || counterInfo.NotUECounter)
            {
                return;
            }
            // MobileCounterInfo is passed as a CounterInfo. Its session-level guards decide
            // whether anything is stored.
            DealResult(mgr, counterInfo, clientActions, actionNameKey);
        }

        /// <summary>
        /// 发送另类信息到分析中心
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="errorInfo">异常的详细</param>
        public static void SendErrorMessage(Context ctx, string errorInfo, string errorDetail, string formId, string methodName = "", string pparams = "", string errorType = "mobileError")
        {
            // Sends nothing unless a context, a form id and an error text are present. Any failure
            // while building or sending is logged with the form id and swallowed.
            try
            {

                if (ctx == null || string.IsNullOrWhiteSpace(formId) || string.IsNullOrWhiteSpace(errorInfo))
                {
                    return;
                }

                var jsonObject = new JSONObject();
                jsonObject["fromId"] = formId;
                jsonObject["methodName"] = methodName;
                jsonObject["pparams"] = pparams;
                jsonObject["errorInfo"] = errorInfo;
                jsonObject["curstomName"] = ctx.CustomName;
                jsonObject["userID"] = ctx.UserId;
                jsonObject["errorDetailInfo"] = errorDetail;
                jsonObject["productVer"] = ctx.DisplayVersion;
                jsonObject["dbname"] = ctx.DataCenterName;
                // The error time is a timestamp from the current local time, serialized as part of
                // the message.
                jsonObject["errorTime"] = DateTimeFormatUtils.GetTimestamp(DateTime.Now);
                jsonObject["errorType"] = errorType;
                jsonObject["gdcid"] = ctx.GDCID;

                var encryptData = new JSONObject();
                encryptData["logtype"] = "errorinfocollector";
                // The error object is serialized to a string and placed inside the outer object,
                // so the message field holds JSON text within JSON.
                encryptData["message"] = jsonObject.ToJSONString();

                // Fills the two query placeholders of MCloudOpenApiLogUrl.
                var sendUrl = string.Format(MCloudOpenApiLogUrl, "YOUR_CLIENT_ID", "YOUR_CLIENT_SECRET");
                Redirector mcloudOpenApiLogRedirector = new Redirector(ResponseType.ContentResponse);
                // The request is posted as application/json, and the callback discards the
                // response, so the server's reply is never checked.
                mcloudOpenApiLogRedirector.RedirectRequest(new AnalyseLogInfo() { Url = sendUrl, Content = encryptData.ToJSONString() }, (retContent, logInfo) => { return; }, "application/json");
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", "FormId:" + formId + ",Message:" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Unwraps to the innermost exception so the real cause is reported. For example, a wrapper
        /// exception around an inner error sends the inner error's message and stack trace.
        /// </summary>
        public static void SendExceptionMessage(Context ctx, Exception ex, string formId, string methodName = "", string pparams = "", string errorType = "mobileError")
        {
            if (ex == null)
            {
                return;
            }
            while (ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            SendErrorMessage(ctx, ex.Message, ex.StackTrace, formId, methodName, pparams, errorType);
        }

        /// <summary>
        /// Queues one behavior-log write for a counter with a non-blank OperateKey. The caller does
        /// not wait for it, and errors surface only in the logs.
        /// </summary>
        private static void WriteUserBehaviorLog(Context ctx, MobileUserBehaviorInvokingIdType invokingId, SessionManager mgr, MobileCounterInfo counterInfo)
        {
            if (ctx == null || counterInfo == null || counterInfo.OperateKey.IsNullOrEmptyOrWhiteSpace())
            {
                return;
            }
            // The client IP is read before queuing, on the calling request's thread, and captured
            // for the task.
            string clientIp = CommonUtil.GetClientIP();

            // The first delegate does the work. The second receives its AsynResult when the work
            // is done.
            MainWorker.QuequeTask(ctx, delegate {

                // Null counter fields become empty strings. Three of them may then be replaced by
                // GetLogParamByView through its ref parameters.
                string objectTypeName = counterInfo.ObjectTypeName ?? string.Empty;
                string operateKey = counterInfo.OperateKey ?? string.Empty;
                string operateType = counterInfo.OperateType ?? string.Empty;
                string operateName = counterInfo.OperateName ?? string.Empty;
                string prePageId = counterInfo.PrePageId ?? string.Empty;

                try
                {
                    // Opening a dynamic form and signing in from a PC skip the view lookup. Every
                    // other invoking type tries to name the object, parent page and button from
                    // the live view.
                    switch (invokingId)
                    {
                        case MobileUserBehaviorInvokingIdType.opendynamicform:  //打开动态表单 不处理
                        case MobileUserBehaviorInvokingIdType.loginpc:  //从电脑端登录云星空 不处理
                            break;
                        default:
                            var view = GetView(mgr, counterInfo);
                            GetLogParamByView(view, counterInfo, ref objectTypeName, ref prePageId, ref operateName);
                            break;
                    }

                }
                catch (Exception ex)
                {
                    // A failed view lookup only loses the extra names. The log is still written
                    // with the fallback values.
                    Logger.Error("BOS MobileAnalyticsHelper", "UserBehaviorLog get value exception", ex);
                }
                //用户体验小程序调用接口可能不走url 计算url  20220117
                if (invokingId == MobileUserBehaviorInvokingIdType.identify && counterInfo.PreUrl != null && counterInfo.PreUrl.IndexOf("#", StringComparison.OrdinalIgnoreCase) < 0 && counterInfo.PreUrl.IndexOf("?", StringComparison.OrdinalIgnoreCase) < 0)
                {

                    var appId = ctx.WXApp != null ? ctx.WXApp.AppID : string.Empty;
                    var entryRole = ctx.EntryRole;
                    var virtualUrl = string.Format("#/form?formId={0}&pageId={1}&formType={2}&usertoken={3}&acctid={4}&wxappid={5}&entryrole={6}", counterInfo.FormId, counterInfo.PageId, counterInfo.FormType, ctx.UserToken, ctx.DBId, appId, entryRole);
                    counterInfo.PreUrl += virtualUrl;
                }

                // The product instance code is looked up only for contexts with a tenant id, and
                // stays empty otherwise.
                var pcode = string.Empty;
                if (!ctx.TenantId.IsNullOrEmptyOrWhiteSpace())
                {
                    var pContainer = ProductModelContainerFactory.TryGetCurrent(ctx);
                    pcode = pContainer != null && pContainer.KDProduct != null ? pContainer.KDProduct.AlleTraProductInstanceID ?? string.Empty : string.Empty;
                }
                // TimeSpan text such as "08:00:00" or "-05:00:00" is signed later when the log is
                // built.
                var timeZone = ctx.CurrentUserTimeZone != null ? ctx.CurrentUserTimeZone.UtcOffset.ToString() ?? string.Empty : string.Empty;

                var logType = (int)invokingId;

                // When the user-behavior log switch is off for this invoking type, the task ends
                // without writing.
                if (!OSLogServiceHelper.IsOpen(ctx, LogType.UserBehavior, logType))
                {
                    return;
                }
              
                // TimeZone gains "+" unless it already starts with "-", so "08:00:00" becomes
                // "+08:00:00". OperateType loses the ["  and "] wrappers, so ["Save"] becomes
                // Save. A null Timestamp converts to 0.
                var userBehaviorLog = new UserBehaviorLog(logType, ctx.KDPassportId, counterInfo.FormId, counterInfo.ActionType, operateKey, counterInfo.ProcessTime, counterInfo.PageId)
                {
                    ProductInstanceCode = pcode,
                    ErpUserName = ctx.UserName,
                    GSessionId = ctx.Gsid,
                    GDCID = ctx.GDCID,
                    DBID = ctx.DBId,
                    DBName = ctx.DataCenterName,
                    TimeZone = timeZone.StartsWith("-") ? timeZone : ("+" + timeZone),
                    ProductVersion = Kingdee.BOS.ServiceHelper.DataCenterService.GetProductVersion(ctx),
                    OperateType = operateType.Replace("[\"", "").Replace("\"]", ""),
                    OperateName = operateName,
                    ObjectTypeName = objectTypeName,
                    ClientIP = clientIp,
                    PrePageId = prePageId,
                    URL = counterInfo.Url,
                    PreURL = counterInfo.PreUrl,
                    Timestamp = Convert.ToInt64(counterInfo.Timestamp)
                };
                // Checks the key stored on the built log, so an entry without an operate key is
                // never written.
                if (userBehaviorLog.OperateKey.IsNullOrEmptyOrWhiteSpace())
                {
                    return;
                }
                OSLogServiceHelper.Put(ctx, userBehaviorLog);

            }, delegate (AsynResult asynResult)
            {
                // Successful runs are silent. Failures log the exception and, if present, its
                // inner exception.
                if (asynResult.Exception == null)
                    return;
                Logger.Error("BOS MOBILE", "UserBehaviorLog exception", asynResult.Exception);
                if (asynResult.Exception.InnerException != null)
                {
                    Logger.Error("BOS MOBILE", "UserBehaviorLog inner exception", asynResult.Exception.InnerException);
                }
            });
        }

        /// <summary>
        /// 根据视图获取日志的视图名称、备注等信息
        /// </summary>
        /// <param name="view">视图</param>
        /// <param name="counterInfo">MobileCounterInfo</param>
        /// <param name="objectTypeName">OUT参数，视图名称</param>
        /// <param name="prePageId">OUT参数，父级PageId</param>
        /// <param name="operateName">OUT参数，按钮名称</param>
        private static void GetLogParamByView(IDynamicFormView view, MobileCounterInfo counterInfo, ref string objectTypeName, ref string prePageId, ref string operateName)
        {
            // Fills the display names only when a view was found. Otherwise the caller's fallback
            // values are kept.
            if (view == null || counterInfo == null)
            {
                return;
            }

            // The first method parameter is used as the key of the clicked control's appearance.
            // Without parameters no button name is looked up.
            string appearanceKey = counterInfo.MethodParams != null && counterInfo.MethodParams.Count >= 1 ? counterInfo.MethodParams[0].ToString() : string.Empty;

            // List views use the caption they were opened with. Other views, or lists without a
            // caption, use the form name from the business info.
            if (view is IMobileListView && view.OpenParameter != null && !view.OpenParameter.Caption.IsNullOrEmptyOrWhiteSpace())
            {
                objectTypeName = view.OpenParameter.Caption;
            }
            else if (view.BusinessInfo != null)
            {
                var form = view.BusinessInfo.GetForm();
                if (form != null && !form.Name.IsNullOrEmptyOrWhiteSpace())
                {
                    objectTypeName = form.Name.ToString();
                }
            }
            // A parent view's PageId replaces the previous page id, and without a parent view the
            // incoming value is kept.
            prePageId = view.ParentFormView == null ? prePageId : view.ParentFormView.PageId;
            if (!appearanceKey.IsNullOrEmptyOrWhiteSpace())
            {
                // The control's caption becomes the operate name only when it is not blank.
                var appearance = view.LayoutInfo.GetAppearance(appearanceKey);
                if (appearance != null && !appearance.Caption.IsNullOrEmptyOrWhiteSpace())
                {
                    operateName = appearance.Caption.ToString();
                }
            }
        }

        private static IDynamicFormView GetView(SessionManager mgr, MobileCounterInfo counterInfo)
        {
            // A blank PageId yields no view. Otherwise the view registered under that page in the
            // session is returned, which can also be null.
            if (mgr == null || counterInfo == null || counterInfo.PageId.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }

            var view = ViewManager.GetView(mgr, counterInfo.PageId);

            if (view == null)
            {
                return view;
            }

            return view;
        }

        /// <summary>
        /// 获取10位的秒时间戳
        /// </summary>
        /// <returns></returns>
        public static long GetTimestamp()
        {
            // Integer division drops the milliseconds, so 1234567890123 becomes 1234567890.
            return DateTimeFormatUtils.CurrentTimeMillis() / 1000;
        }
        /// <summary>
        /// The two placeholders are filled by SendErrorMessage before each send.
        /// </summary>
        private static readonly string MCloudOpenApiLogUrl = "http://logs.example/syslog/log/no_format?client_id={0}&client_secret={1}";
    }

    /// <summary>
    /// 指示移动端计数器特性
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class MobileServiceCounterAttribute : Attribute
    {
        /// <summary>
        /// Wraps a ServiceCounterAttribute so IsCounter reads the same counting settings whichever
        /// attribute a method carries. The public fields add the mobile defaults.
        /// </summary>
        private readonly ServiceCounterAttribute _serviceCounterAttribute;
        public readonly string DefaultOperateKey; //单据操作标识，+ 方法参数
        public readonly string DefaultOperateName; //菜单操作名称，## 注意此属性应作为普通页面菜单的操作名称
        public readonly string DefaultOperateType; //菜单或用户操作类型 Save
        public readonly bool NotUECounter;//true不记录UE计数器日志

        public ServiceCounterAttribute ServiceCounterAttribute { get { return _serviceCounterAttribute; } }
        /// <summary>
        /// These properties forward to the wrapped attribute and are fixed when the attribute is
        /// constructed.
        /// </summary>
        public bool IsCount { get { return _serviceCounterAttribute.IsCount; } }
        public int[] CountParaIndex { get { return _serviceCounterAttribute.CountParaIndex; } }
        public string Name { get { return _serviceCounterAttribute.Name; } }
        public CollectPerfDataMode CollectPerfDataMode { get { return _serviceCounterAttribute.CollectPerfDataMode; } }

        /// <summary>
        /// Leaves all defaults null and NotUECounter false. SetCounterInfoDefaultValue then fills
        /// blank operate fields with empty strings.
        /// </summary>
        public MobileServiceCounterAttribute(bool bCount, string name, int[] paraIndex, CollectPerfDataMode collectPerfDataMode = CollectPerfDataMode.None)
        {
            _serviceCounterAttribute = new ServiceCounterAttribute(bCount, name, paraIndex, collectPerfDataMode);
        }

        /// <summary>
        /// Sets only the default operate key and the UE opt-out. Type and name stay null.
        /// </summary>
        public MobileServiceCounterAttribute(bool bCount, string name, int[] paraIndex, string defaultOperateKey, bool notUECounter = false, CollectPerfDataMode collectPerfDataMode = CollectPerfDataMode.None)
        {
            this.DefaultOperateKey = defaultOperateKey;
            this.NotUECounter = notUECounter;
            _serviceCounterAttribute = new ServiceCounterAttribute(bCount, name, paraIndex, collectPerfDataMode);
        }

        /// <summary>
        /// Sets all three defaults, which fill only fields left blank after the parameters are
        /// applied.
        /// </summary>
        public MobileServiceCounterAttribute(bool bCount, string name, int[] paraIndex, string defaultOperateType, string defaultOperateKey, string defaultOperateName, bool notUECounter = false, CollectPerfDataMode collectPerfDataMode = CollectPerfDataMode.None)
        {
            this.DefaultOperateType = defaultOperateType;
            this.DefaultOperateKey = defaultOperateKey;
            this.DefaultOperateName = defaultOperateName;
            this.NotUECounter = notUECounter;
            _serviceCounterAttribute = new ServiceCounterAttribute(bCount, name, paraIndex, collectPerfDataMode);
        }
    }
}
