/*
 * Gives mobile forms and plugins static helpers built on the mobile service, view models and
 * workflow system parameters. Most methods open a mobile service proxy, forward one call and close
 * the proxy in a finally block. The remaining methods work locally. They check required fields and
 * either queue icon actions or show messages on a view. They convert a desktop show parameter into
 * a mobile one, optionally passing it through a customizer plugin. They rewrite route info from
 * cached route records, and they choose the workflow list form from the stored workflow version.
 * The class keeps no fields, so every call starts from its arguments and the services it queries.
 */
using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.Cache;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Org;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.Business;
using Kingdee.BOS.Mobile.Common;
using Kingdee.BOS.Mobile.Contract;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Kingdee.BOS.Mobile.ServiceHelper
{
    public static class MobileServiceHelper
    {
        public static Kingdee.BOS.Mobile.Common.MobileConfig GetMobileConfig(Context ctx)
        {
            // A fresh proxy serves this one call only. The finally block closes it even when the
            // call throws, and the exception still reaches the caller. The other proxy wrappers
            // below follow the same open, call, close order.
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(ctx);
            try
            {
                return mobileServiceiceProxy.GetMobileConfig(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
        }

        public static List<UserCommonFunction> GetUserCommonFunction(Context ctx)
        {
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(ctx);
            // This stays null only if the service returns null. An exception skips the return and
            // propagates once the proxy is closed.
            List<UserCommonFunction> list = null;
            try
            {
                list = mobileServiceiceProxy.GetUserCommonFunction(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
            return list;
        }

        public static List<UserCommonFunction> GetUserCommonFunctionForPad(Context ctx)
        {
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(ctx);
            List<UserCommonFunction> list = null;
            try
            {
                list = mobileServiceiceProxy.GetUserCommonFunctionForPad(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
            return list;
        }

        public static List<ObjectPermissionAction> GetAllowObjectPermissionActions(Context ctx, bool isPad)
        {
            // isPad is forwarded unchanged, so the service, not this helper, picks the phone or
            // pad set of allowed actions.
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(ctx);
            List<ObjectPermissionAction> list = null;
            try
            {
                list = mobileServiceiceProxy.GetAllowObjectPermissionActions(ctx, isPad);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
            return list;
        }

        public static string GetMobileUserCoreConsole(Context ctx)
        {
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(ctx);
            string str = null;
            try
            {
                str = mobileServiceiceProxy.GetMobileUserCoreConsole(ctx);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
            return str;
        }



        public static void SaveUserCommonFunction(Context ctx, UserCommonFunction[] functions)
        {
            // The whole array goes to the service in one call, as given, with no null or empty
            // check here.
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(ctx);
            try
            {
                mobileServiceiceProxy.SaveUserCommonFunctions(ctx, functions);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
        }

        public static void DeleteUserCommonFunction(Context ctx, string functionId)
        {
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(ctx);
            try
            {
                mobileServiceiceProxy.DeleteUserCommonFunction(ctx, functionId);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
        }

        public static IOperationResult SaveSignInInfo(Context ctx, SignInInfo signInInfo)
        {
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(ctx);
            IOperationResult result = null;
            try
            {
                result = mobileServiceiceProxy.SaveSignInInfo(ctx, signInInfo);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
            return result;
        }

        public static DynamicObjectCollection GetCustF8List(Context ctx, OQLFilter filter)
        {
            // GetReferenceMobileFormId also calls this to find the mobile form mapped to a desktop
            // form, so the filter alone decides which mapping rows come back.
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(ctx);
            DynamicObjectCollection f8List = null;
            try
            {
                f8List = mobileServiceiceProxy.GetCustF8List(ctx,filter);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
            return f8List;
        }
        public static IOperationResult SaveCustF8List(Context ctx, DynamicObject[] dataEntities, string[] deletedIds)
        {
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(ctx);
            IOperationResult result = null;
            try
            {
                result = mobileServiceiceProxy.SaveCustF8List(ctx, dataEntities, deletedIds);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
            return result;
        }

        /// <summary>
        /// 判断字段是否必录，如果必录小图标显示会添加至新消息集合中
        /// </summary>
        /// <param name="view">view對象</param>
        /// <param name="key">字段key</param>
        /// <param name="addIcon">是否添加小图标，默认不添加，框架会在渲染必录信息的时候添加</param>
        /// <param name="iconSettings">小图表属性，为null则采用小图标配置的默认位置</param>
        /// <returns>字段是否必录标识</returns>
        public static bool IsFieldMustInput(IMobileView view, string key, bool addIcon = false, JSONObject iconSettings = null)
        {
            bool mustInput = false;
            // A missing view, missing business info, blank key or unknown key answers false
            // without touching the view, so no icon action is queued.
            if (view == null
                || view.BillBusinessInfo == null
                || string.IsNullOrWhiteSpace(key)
                || !view.BillBusinessInfo.ContainsKey(key))
            {
                return mustInput;
            }
            Field field = view.BillBusinessInfo.GetField(key);
            if (field == null)
            {
                return mustInput;
            }
            mustInput = field.IsMustInput();
            // The icon action is queued only when the field is required and the caller asked for
            // it. With the default addIcon false, only the flag is returned.
            if (mustInput && addIcon)
            {
                if (iconSettings == null)
                {
                    // The default settings carry only the upper-cased key, e.g. key "FName" gives
                    // {"key":"FNAME"}. Settings supplied by the caller are passed as given, with
                    // no key added.
                    iconSettings = new JSONObject();
                    iconSettings.Put("key", key.ToUpper());
                }
                view.AddAction("setRequiredIcon", iconSettings);
            }
            return mustInput;
        }

        /// <summary>
        /// 获取字段的必录失败提示内容
        /// </summary>
        /// <param name="view">view对象</param>
        /// <param name="key">字段key</param>
        /// <param name="titleCtrKey">标题对应的控件</param>
        /// <returns>失败提示内容</returns>
        public static string GetFieldMustInptTips(IMobileView view, string key, string titleCtrKey = "")
        {
            string tips = string.Empty;
            // An empty result means there is nothing to report: the field is unknown or not
            // required. The required check calls IsFieldMustInput with addIcon false, so no icon
            // action is added here.
            if (view == null
                || string.IsNullOrWhiteSpace(key)
                || view.BillBusinessInfo == null
                || !view.BillBusinessInfo.ContainsKey(key)
                || !IsFieldMustInput(view, key))
            {
                return tips;
            }
            // A value counts as entered when its string form is not blank. Only null, "" or
            // whitespace-only strings produce the tip.
            object value = view.Model.GetValue(key);
            //后台对【0】值也进行必录校验，此处保持一致
            if (value != null
                && !string.IsNullOrWhiteSpace(value.ToString()))
            {
                return tips;
            }
            // Without a title control key, the field key also names the control whose Text becomes
            // the title, e.g. key "FName" with no titleCtrKey reads the FName control's text into
            // the localized message.
            titleCtrKey = string.IsNullOrWhiteSpace(titleCtrKey) ? key : titleCtrKey;
            string title = view.GetControl(titleCtrKey).Text;
            tips = string.Format(ResManager.LoadKDString(
                                        "{0}字段不能为空",
                                        "0025541000003896", Kingdee.BOS.Resource.SubSystemType.BOS), title);
            return tips;
        }

        /// <summary>
        /// 获取字段数组中第一个必录失败的字段提示内容
        /// </summary>
        /// <param name="view">view对象</param>
        /// <param name="fields">示例： [{ key: "key1", titleCtrKey: "title1" }, { key: "key2" }]</param>
        /// <returns></returns>
        public static string GetFieldMustInptTips(IMobileView view, IList<JSONObject> fields)
        {
            string tips = string.Empty;
            if (view == null
                || fields == null
                || fields.Count == 0
                || view.BillBusinessInfo == null)
            {
                return tips;
            }
            // Entries are checked in list order and the first non-empty tip wins. Entries without
            // "key" are skipped, and a missing titleCtrKey falls back to the key. E.g.
            // [{key:"A"},{key:"B"}] with A filled and B required but blank returns B's tip.
            foreach (JSONObject field in fields)
            {
                if (field.ContainsKey("key"))
                {
                    string key = field["key"].ToString();
                    string titleCtrKey = string.Empty;
                    if (field.ContainsKey("titleCtrKey"))
                    {
                        titleCtrKey = field["titleCtrKey"].ToString();
                    }
                    tips = GetFieldMustInptTips(view, key, titleCtrKey);
                    if (!string.IsNullOrWhiteSpace(tips))
                    {
                        return tips;
                    }
                }
            }
            return tips;
        }
        /// <summary>
        /// 判断必录字段是否有录入，如果必录字段值为空，语言提示列表中第一个必录失败的字段并返回true
        /// </summary>
        /// <param name="view">view対象</param>
        /// <param name="key">字段key</param>
        /// <param name="titleCtrKey">标题对应的控件</param>
        /// <returns>返回字段是否必录且值为空</returns>
        public static bool IsShowFieldMustInptTips(IMobileView view, string key, string titleCtrKey = "")
        {
            // The message is shown only when a tip exists, so true means the required field is
            // blank and the user has been told.
            string tips = MobileServiceHelper.GetFieldMustInptTips(view, key, titleCtrKey);
            if (string.IsNullOrWhiteSpace(tips))
            {
                return false;
            }
            view.ShowMessage(tips);
            return true;
        }

        /// <summary>
        /// 判断必录字段是否有录入，如果必录字段值为空，语言提示列表中第一个必录失败的字段并返回true
        /// </summary>
        /// <param name="view">view对象</param>
        /// <param name="fields">示例： { key: "key1", titleCtrKey: "title1" }</param>
        /// <returns>返回字段是否必录且值为空，true为必录失败</returns>
        public static bool IsShowFieldMustInptTips(IMobileView view, IList<JSONObject> fields)
        {
            // Only the first failing field is reported, so one message is shown per call even if
            // several fields are blank.
            string tips = GetFieldMustInptTips(view, fields);
            if (string.IsNullOrWhiteSpace(tips))
            {
                return false;
            }
            view.ShowMessage(tips);
            return true;
        }

        /// <summary>
        /// 解析窗口显示参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static DynamicFormShowParameter ParseToMobileParameter(IMobileView view, DynamicFormShowParameter param)
        {
            // A missing view or context throws, while a null parameter simply returns null.
            if (view == null || view.Context == null)
            {
                throw new Exception(ResManager.LoadKDString("上下文为空！", "0025541000004629", Kingdee.BOS.Resource.SubSystemType.BOS));
            }
            if (param == null)
            {
                return null;
            }
            //系统默认参数
            Dictionary<string, object> customobj = new Dictionary<string, object>();

            // Complex parameters are set aside and cleared before serialization, so the JSON round
            // trip carries only the plain properties. The saved objects are later put back, by
            // reference, into both the mobile copy and the original parameter.
            foreach (KeyValuePair<string, object> item in param.CustomComplexParams)
            {
                customobj[item.Key] = item.Value;
            }
            param.CustomComplexParams.Clear();
            // Serializing the desktop parameter and deserializing the text as a mobile type copies
            // its serialized properties into a new mobile object.
            var param_str = Kingdee.BOS.JSON.KDObjectConverter.SerializeObject(param);
            //序列化

            DynamicFormShowParameter mobileParam;
            //动态列表
            if (param is ListShowParameter)
            {
                // List parameters become MobileListShowParameter, and their SqlParams is then
                // assigned from the original object directly rather than through the JSON.
                mobileParam = Kingdee.BOS.JSON.KDObjectConverter.DeserializeObject<MobileListShowParameter>(param_str);
                ((MobileListShowParameter)mobileParam).SqlParams = ((ListShowParameter)param).SqlParams;
            }
            else
            {
                mobileParam = Kingdee.BOS.JSON.KDObjectConverter.DeserializeObject<MobileShowParameter>(param_str);
            }

            // Both dictionaries on the copy are emptied so each string and complex parameter from
            // the original is added exactly once afterwards.
            mobileParam.CustomParams.Clear();
            mobileParam.CustomComplexParams.Clear();

            foreach (KeyValuePair<string, string> kv in param.CustomParams)
            {
                mobileParam.CustomParams.Add(kv.Key, kv.Value);
            }
            foreach (KeyValuePair<string, object> item in customobj)
            {
                //复制到移动端参数
                mobileParam.CustomComplexParams.Add(item.Key, item.Value);
                //复制到桌面端
                param.CustomComplexParams.Add(item.Key, item.Value);
            }
            // A non-synchronous callback and a height and width of 0 are forced on every converted
            // parameter.
            mobileParam.SyncCallBackAction = false;
            mobileParam.Height = 0;
            mobileParam.Width = 0;

            // The mapped mobile form id is "" and className is null when no mapping row with a
            // mobile form exists.
            var mobileFormId = GetReferenceMobileFormId(view.Context, param.FormId, out string className);

            //F7列表解析成MOB_F8List
            bool isLisShowParameter = IsF7ListShowParameter(param);
            // An F7 lookup list without a mapping falls back to MOB_F8List, and the desktop form
            // id always travels to the mobile list as the FormId custom parameter.
            if (isLisShowParameter)
            {
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(mobileFormId))
                {
                    //暂时添加一段兼容老的mob_f8list的
                    mobileFormId = "MOB_F8List";
                }
                mobileParam.CustomParams.Add("FormId", param.FormId);
            }

            // For non-lookup parameters without a mapping, FormId becomes the empty string.
            mobileParam.FormId = mobileFormId;
            // The customizer runs only when the mapping named a class and gave a mobile form id.
            // Its return value replaces the result outright, whatever it returns.
            if (!string.IsNullOrWhiteSpace(className) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(mobileFormId))
            {
                var customizeService = CustomizeMobParamProvServiceFactory.GetService(view.Context, className);
                if (customizeService != null)
                {
                    mobileParam = customizeService.CustomizeFormShowParameter(view, param, mobileParam);
                }
            }
            return mobileParam;

        }

        private static bool IsF7ListShowParameter(DynamicFormShowParameter param)
        {
            // True only for a desktop list parameter opened as a lookup with ListType 2. Mobile
            // list parameters are excluded even though they also pass the ListShowParameter test.
            return param is ListShowParameter && !(param is MobileListShowParameter) && ((ListShowParameter)param).IsLookUp &&
                                    ((ListShowParameter)param).ListType == 2;
        }

        public static bool SetFieldKeyToShowParameter(Kingdee.BOS.Core.DynamicForm.DynamicFormShowParameter param, string FieldKey, int row = -1)
        {
            // FieldKey and FieldRow are added only when FieldKey is absent and the given key is
            // not blank, and the return value reports whether they were added. E.g.
            // ("FMaterialId", 3) adds "FMaterialId" and "3", while the default row gives "-1".
            if (!param.CustomParams.ContainsKey("FieldKey") && !string.IsNullOrWhiteSpace(FieldKey))
            {
                param.CustomParams.Add("FieldKey", FieldKey);
                param.CustomParams.Add("FieldRow", row.ToString());
                return true;
            }
            return false;
        }


        /// <summary>
        /// 是否使用新版移动工作流
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static Boolean IsNewMobWfVersion(Context ctx)
        {
            // Defaults to true. Only when the use flag is true and a version is stored does the
            // number decide, e.g. version 1 gives false, and 2 or 3 give true.
            bool isNewVersion = true;

            var wfSetting =  Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.Load(ctx, 0, 0, "WF_SystemParameter");
            if(wfSetting!=null && wfSetting["FUseMobWfVersion"] != null&& Convert.ToBoolean(wfSetting["FUseMobWfVersion"]) && wfSetting["FMobWfVersion"] != null)
            {
                int FMobWfVersion = Convert.ToInt32(wfSetting["FMobWfVersion"]);
                isNewVersion = FMobWfVersion >= 2;
            }
            return isNewVersion;
        }

        public static string GetMobWfExtPlugin(Context ctx)
        {
            string ExtPlugin = "IxbeNo.Mobile.Business.PlugIn.WF.WFRiskWarning, IxbeNo.Mobile.Business.PlugIn";
            var wfSetting = Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.Load(ctx, 0, 0, "WF_SystemParameter");
            // The property must exist on the object's type and also hold a non-null value.
            // Otherwise the built-in plugin type name above is returned.
            if (wfSetting != null &&
                wfSetting.DynamicObjectType.Properties.Contains("FMobWfExtPlugin") &&
                DynamicObjectUtils.Contains(wfSetting, "FMobWfExtPlugin") &&
                wfSetting["FMobWfExtPlugin"] != null)
            {
                ExtPlugin = Convert.ToString(wfSetting["FMobWfExtPlugin"]);
            }
            return ExtPlugin;
        }

        /// <summary>
        /// 根据移动工作流版本获取待办工作流id
        /// </summary>
        /// <param name="ctx"></param>
        public static String GetMobWfTodoListFormId(Context ctx, string formId)
        {
            String version = String.Empty;
            var wfSetting = Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.Load(ctx, 0, 0, "WF_SystemParameter");
            // The version stays empty unless the use flag is true, and an empty or unrecognized
            // version falls through to the default mapping after the switch.
            if (wfSetting != null && wfSetting["FUseMobWfVersion"] != null&& Convert.ToBoolean(wfSetting["FUseMobWfVersion"]) && wfSetting["FMobWfVersion"] != null)
            {
                version = Convert.ToString(wfSetting["FMobWfVersion"]);
            }
            switch (version)
            {
                // Version 1 keeps the requested form when one is given, else MOB_WFTodoList.
                case "1":
                    //走老版轻工作流，参见MobWFMsgPlugin ShowAssignForm方法
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(formId))
                    {
                        return formId;
                    }
                    return "MOB_WFTodoList";
                // Version 2 gives MOB_WFListEdit unless the request URL contains xmobile, in which
                // case it maps exactly like version 3.
                case "2":
                    //标准版轻工作流,但由于集成版没有&xmobile参数，暂时不改变行为
                    if (!IsNewClient())
                    {
                        return "MOB_WFListEdit";
                    }
                    return GetMobWfListFormId(formId);
                case "3":
                    //桌面端工作任务
                    return GetMobWfListFormId(formId);
            };//默认走标准版轻工作流
            // Example: with the flag off, formId "MOB_WFDoneList" returns "MOB_WFDoneListEdit".
            return GetMobWfListFormId(formId);
        }

        public static bool EnableFileDownloadPermission(Context ctx)
        {
            var wfSetting = Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.Load(ctx, 0, 0, "WF_SystemParameter");

            // Returns true only when the stored value is the boolean true. A missing parameter
            // object, a missing key, false, or a non-boolean value such as 1 or "true" all give
            // false.
            if (wfSetting == null || !wfSetting.TryGetValue("FFileDownloadPermission", out var val))
            {
                return false;
            }
            return true.Equals(val);
        }

        private static string GetMobWfListFormId(string formId)
        {
            // Each list form maps to its edit form, and running and completed lists share
            // MOB_WFMyListEdit. Any other id, null included, gives MOB_WFTodoListEdit.
            switch (formId)
            {
                case "MOB_WFTodoList": return "MOB_WFTodoListEdit";
                case "MOB_WFDoneList": return "MOB_WFDoneListEdit";
                case "MOB_WFRunningList": return "MOB_WFMyListEdit";
                case "MOB_WFCompletedList": return "MOB_WFMyListEdit";
            };
            return "MOB_WFTodoListEdit";
        }

        /// <summary>
        /// 根据移动工作流版本显示待办工作流
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns>是否重定向</returns>
        public static bool ShowWfTodoListFormbyVersion(Context ctx, IMobileView view)
        {
            // Null arguments are logged and reported as not redirected rather than thrown.
            if (ctx == null || view == null)
            {
                string invokeInfo = $"ShowWfTodoListFormbyVersio {(ctx == null ? "ctx is null" : string.Empty)} {(view == null ? "view is null" : string.Empty)}";
                BOS.Log.Logger.Info("BOS MOBILE", invokeInfo);
                return false;
            }
            // When the stored version is below 2, nothing is redirected and the caller keeps
            // showing its own form.
            bool handled = IsNewMobWfVersion(ctx);
            if (!handled)
            {
                return false;
            }
            String formId = view.OpenParameter.FormId;
            string todoFormId = GetMobWfTodoListFormId(ctx, formId);
            // No redirect happens when the target equals the open form. This keeps the target
            // form, once opened, from redirecting to itself again.
            if (todoFormId == formId)
            {
                return false;
            }
            // The current page gets a hiding class name, and the target form is then embedded in
            // the current form instead of opened separately.
            view.SetActivePageClassName("kd-mob-xwf-list-hide");
            var showParam = new MobileShowParameter
            {
                FormId = todoFormId,
            };
            showParam.OpenStyle.ShowType = ShowType.EmbededFormCurrentForm;
            view.ShowForm(showParam);
            return true;
        }

        public static bool IsNewClient()
        {
            // Outside a web request, or when the request URL lacks "xmobile" in any letter case,
            // this returns false.
            bool handled = HttpContext.Current != null
                    && HttpContext.Current.Request != null
                    && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(HttpContext.Current.Request.Url)
                    && HttpContext.Current.Request.Url.ToString().IndexOf("xmobile", StringComparison.OrdinalIgnoreCase) >= 0;
            return handled;
        }

        private static string GetReferenceMobileFormId(Context context, string formId, out string className)
        {
            className = null;
            // Single quotes are doubled so the form id stays inside the quoted filter literal,
            // e.g. a'b becomes a''b. A null id becomes "".
            var safeFormId = (formId ?? string.Empty).Replace("'", "''");
            var filter = OQLFilter.CreateHeadEntityFilter($"FOBJECTTYPEID = '{safeFormId}' AND FMOBILEOBJECTTYPEID <> ' '");
            var refFormCol = GetCustF8List(context, filter);
            // A row whose FISDEFAULT equals the boxed int 1 is preferred. Otherwise the first
            // returned row is used.
            var refFormInfo = refFormCol.FirstOrDefault(dyn => dyn["FISDEFAULT"].Equals(1));
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(refFormInfo))
            {
                refFormInfo = refFormCol.FirstOrDefault();
            }
            // Without a row or a mobile form id, the result is "" and className stays null, which
            // ParseToMobileParameter treats as no mapping.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(refFormInfo) &&
                !ObjectUtils.IsNullOrEmptyOrWhiteSpace(refFormInfo["FMOBILEOBJECTTYPEID"]))
            {
                className = refFormInfo["FCLASSNAME"] as string;
                return refFormInfo["FMOBILEOBJECTTYPEID"].ToString();
            }

            return "";
        }

        public static TranferInfo ParseMobileRouteInfo(Context ctx, TranferInfo info)
        {
            //单据详情的请求路由信息不存在sourceFormType
            if (info == null)
            {
                return null;
            }
            // Route info without a form id or form type is returned unchanged, with no cache
            // lookup.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.FormId))
            {
                return info;
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.FormType))
            {
                return info;
            }
            // A form type of "mobile", in any letter case, becomes "mobileform" before matching.
            // This rewrite stays on info even when no route matches, because info is changed in
            // place.
            if (StringUtils.EqualsIgnoreCase(info.FormType, "mobile"))
            {
                info.FormType = "mobileform";
            }
            var selector = SelectorItemInfo.CreateItems("FID,FNUMBER,FNAME,FSRCFORMID,FSRCFORMTYPE,FFORMID,FFORMTYPE,FCUSTPARAM,FSERVICECLASS,FSUPPORTXMOBILE");
            // Route records come from the cache, limited by the document-status and forbid-status
            // filter. With no records, info returns as it is.
            var routeInfos = BusinessDataServiceHelper.LoadFromCache(ctx, "MOB_RouteInfo", selector, OQLFilter.CreateHeadEntityFilter(" FDocumentStatus = 'C' AND FForbidStatus = 'A' "));
            if (routeInfos == null || routeInfos.Length == 0)
            {
                return info;
            }
            // The first record whose source form id and source form type equal the request's,
            // ignoring case, is used.
            var routeInfo = routeInfos.FirstOrDefault(x => StringUtils.EqualsIgnoreCase(Convert.ToString(x["SrcFormId"]), info.FormId) && StringUtils.EqualsIgnoreCase(Convert.ToString(x["SrcFormType"]), info.FormType));
            if (routeInfo == null)
            {
                return info;
            }
            var serviceClass = Convert.ToString(routeInfo["ServiceClass"]);
            // Without a service class, the record overwrites form id, form type and the xmobile
            // flag. The custom parameter is replaced only when the record holds a non-blank one.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(serviceClass))
            {
                info.FormId = Convert.ToString(routeInfo["formId"]);
                info.FormType = Convert.ToString(routeInfo["formType"]);
                info.SupportXMobile = Convert.ToBoolean(routeInfo["SupportXMobile"]);
                info.Custparam = ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(routeInfo["Custparam"])) ? info.Custparam : Convert.ToString(routeInfo["Custparam"]);
                return info;
            }

            // With a service class, the named route provider decides and its return value replaces
            // info. If no provider is resolved, info keeps only the type rewrite.
            var customizeService = CustomizeMobRouteProvServiceFactory.GetService(ctx, serviceClass);
            if (customizeService != null)
            {
                info = customizeService.CustomizeRouteInfo(ctx, info);
            }
            return info;
        }

        /// <summary>
        /// 获取选择联系人详细信息
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="userIds">用户Id集合</param>
        /// <returns>用户详细信息</returns>
        public static DynamicObjectCollection GetSelectContactRelatedInfo(Context context, IList<string> userIds)
        {
            IMobileService service = ServiceFactory.GetMobileService(context);
            try
            {
                // userIds is forwarded as given, and the service builds the detail rows, so an
                // empty list is not short-circuited here.
                return service.GetSelectContactRelatedInfo(context, userIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据部门获取候选人
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="userIds">用户Id集合</param>
        /// <param name="orgId">部门所在的组织Id</param>
        /// <param name="deptId">部门Id</param>
        /// <returns>候选人集合</returns>
        public static DynamicObjectCollection GetSelectContactRelatedInfoByOrdDept(Context context, IList<string> userIds, int orgId, int deptId)
        {
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(context);
            try
            {
                return mobileServiceiceProxy.GetSelectContactRelatedInfoByOrdDept(context, userIds, orgId, deptId);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
        }

        /// <summary>
        /// 获取所有存在部门的组织
        /// </summary>
        /// <param name="context">上下文</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetOrganizationsThatExistDepartments(Context context)
        {
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(context);
            try
            {
                return mobileServiceiceProxy.GetOrganizationsThatExistDepartments(context);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
        }

        /// <summary>
        /// 获取指定组织的部门树
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="orgId">组织</param>
        /// <returns></returns>
        public static DynamicObjectCollection GetDepartmentsByOrgId(Context context, int orgId, int parentId = 0)
        {
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(context);
            try
            {
                // parentId defaults to 0 when only the organization is given, and it is forwarded
                // unchanged.
                return mobileServiceiceProxy.GetDepartmentsByOrgId(context, orgId, parentId);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
        }


        /// <summary>
        /// 搜索人员
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="searchKey">查询串</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="limit">分页长度</param>
        /// <param name="defaultLcid">缺省语言</param>
        /// <param name="includeSelf">是否包含自己</param>
        /// <returns>候选人集合</returns>
        public static DynamicObject[] SearchContacts(Context context,  string searchKey, int pageIndex = 0, int limit = 10, int defaultLcid = 2052, bool includeSelf = false)
        {
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(context);
            try
            {
                // Paging defaults to page 0 with 10 rows and locale id 2052. All arguments go to
                // the service unchanged.
                return mobileServiceiceProxy.SearchContacts(context, searchKey, pageIndex, limit, defaultLcid, includeSelf);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
        }

        /// <summary>
        /// 根据部门查询人员
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="searchKey">查询串</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="limit">分页长度</param>
        /// <param name="defaultLcid">缺省语言</param>
        /// <param name="includeSelf">是否包含自己</param>
        /// <param name="orgId">部门所在的组织Id</param>
        /// <param name="deptId">部门Id</param>
        /// <returns>候选人集合</returns>
        public static DynamicObject[] SearchContactsByDept(
            Context context, 
            string searchKey, 
            int pageIndex = 0, 
            int limit = 10, 
            int defaultLcid = 2052, 
            bool includeSelf = false,
            int orgId = 0,
            int deptId = 0)
        {
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(context);
            try 
            { 
                // This takes the same arguments as SearchContacts plus orgId and deptId. Both
                // default to 0 and reach the service unchanged.
                return mobileServiceiceProxy.SearchContactsByDept(context, searchKey, pageIndex, limit, defaultLcid, includeSelf, orgId, deptId); 
            }
            finally { 
                ServiceFactory.CloseService(mobileServiceiceProxy); 
            }
        }

        /// <summary>
        /// 指定部门下的人员
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="orgId">组织Id</param>
        /// <param name="deptId">部门Id</param>
        /// <returns>候选人集合</returns>
        public static DynamicObject[] GetContactsByOrgDept(Context context, int orgId, int deptId)
        {
            IMobileService mobileServiceiceProxy = ServiceFactory.GetMobileService(context);
            try
            {
                // Organization and department ids go to the service as given, with no range check
                // here.
                return mobileServiceiceProxy.GetContactsByOrgDept(context, orgId, deptId);
            }
            finally
            {
                ServiceFactory.CloseService(mobileServiceiceProxy);
            }
        }

    }

}
