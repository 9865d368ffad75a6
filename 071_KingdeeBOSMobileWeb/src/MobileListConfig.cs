/*
 * Builds the opening configuration of a mobile list page on top of the dynamic form configuration.
 * It keeps mobile list user settings under a separate key and loads no form parameter.
 * GetOpenConfig adds the title, service name, the metadata and data URLs, size, caption and
 * side-bar flags. The URLs point to Service.aspx.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Web.DynamicForm;
using System;
using System.Web;

namespace Kingdee.BOS.Mobile.Web
{
    public class MobileListConfig : DynaimicFormConfig
    {
        public MobileListConfig(DynamicFormOpenParameter parameter, Context ctx) : base(parameter, ctx)
        {
        }

        /// <summary>
        /// 历史记录用的key
        /// </summary>
        protected override string UserParameterKey
        {
            get
            {
                // The "_mobilelist" suffix keeps mobile list history apart from the settings
                // stored under the base key.
                return base.UserParameterKey + "_mobilelist";
            }
        }

        protected override string LoadFormParameter()
        {
            return string.Empty;
        }

        public override JSONObject GetOpenConfig()
        {
            JSONObject openConfig = base.GetOpenConfig();
            // Parameter must be a MobileListOpenParameter, or the member calls below throw
            // NullReferenceException.
            MobileListOpenParameter parameter = base.Parameter as MobileListOpenParameter;
            openConfig.Put("title", (object)parameter.MobileBillFormMetaData.GetLayoutInfo().GetFormAppearance().Caption.ToString());
            openConfig.Put("serviceName", (object)MobileListServiceName);
            openConfig.Put("loadUrl", (object)GetListMetaDataUrl());
            openConfig.Put("proxyUrl", (object)GetDataUrl());
            openConfig.Put("islookup", (object)parameter.IsLookUp);
            // Convert.ToBoolean turns a missing custom parameter into false and parses "true" or
            // "false". Any other string throws FormatException.
            openConfig.Put("ismultiselect", (object)Convert.ToBoolean(parameter.GetCustomParameter("IsMultiSelect")));
            FormAppearance formAppearance = parameter.ListFormMetaData.LayoutInfos[0].GetFormAppearance();
            openConfig.Put("width", (object)(int)formAppearance.Width);
            openConfig.Put("height", (object)(int)formAppearance.Height);
            Form form = base.Parameter.FormMetaData.BusinessInfo.GetForm();
            LocaleValue localeValue = new LocaleValue();
            // An explicit Caption on the open parameter overrides the caption of the first list
            // layout.
            if (StringUtils.IsEmpty(parameter.Caption))
            {
                var billTitle = parameter.ListFormMetaData.LayoutInfos[0].GetFormAppearance().Caption;
                localeValue.Merger(billTitle, "", true);
                openConfig.Put("billTitle", localeValue.ToString());//不能强转
            }
            else
            {
                localeValue.Merger(parameter.Caption, "", true);
                openConfig.Put("billTitle", localeValue.ToString());
            }

            // No form groups hides the side bar. Otherwise the first group's AllowEidt decides the
            // flag, with 0 meaning false and any other value true.
            if (form.FormGroups == null || form.FormGroups.Count == 0)
            {
                openConfig.Put("hiddenSideBar", true);
            }
            else
            {
                if (form.FormGroups[0].AllowEidt == 0)
                    openConfig.Put("AllowEidtGroup", false);
                else
                    openConfig.Put("AllowEidtGroup", true);
                openConfig.Put("hiddenSideBar", false);
            }
            openConfig.Put("hiddenReferTabs", true);
            openConfig.Put("hiddenQuickFilter", true);

            return openConfig;
        }

        public static string MobileListServiceName = "MobileListService";

        private object GetListMetaDataUrl()
        {
            JSONArray jsonArray = new JSONArray();
            // The metadata request calls GetListMetadata on the mobile metadata service. pageid
            // carries the FormId, and paramdata is an empty JSON array. The database id, user LCID
            // and form version go in as extra query values.
            string data = "servicename=" + FormConst.FORM_MOBILEMETADATASERVICE + "&methodname=GetListMetadata&pageid=" + HttpUtility.UrlEncode(base.Parameter.FormId) + "&paramtype=url&paramdata=" + HttpUtility.UrlEncode(jsonArray.ToJSONString()) + "&" + FormConst.DBID + "=" + HttpUtility.UrlEncode(base.Context.DBId) + "&" + FormConst.LANGUAGE + "=" + base.Context.UserLocale.LCID + "&" + FormConst.Ver + "=" + base.Parameter.FormMetaData.GetFormVersion();
            return "Service.aspx?" + data;
        }

        private object GetDataUrl()
        {
            // Without a current HttpContext no data URL is given and proxyUrl is set to "".
            if (HttpContext.Current == null)
            {
                return "";
            }
            string data = "servicename=MobileListService&methodname=GetData&pageid=" + HttpUtility.UrlEncode(base.Parameter.PageId) + "&paramtype=json";
            return "Service.aspx?" + data;
        }
    }
}
