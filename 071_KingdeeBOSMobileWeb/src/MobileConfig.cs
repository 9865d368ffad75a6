/*
 * Supplies a mobile form's open configuration and finds or releases the form views kept in the
 * session. MobileConfig adds three things to the base configuration: a Service.aspx URL from which
 * the client loads form metadata, a resolved bill title and the form's map-support flag.
 * ViewManager's extension methods look a view up by page id and close every stored view.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Metadata.FormElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Web.Bill;
using Kingdee.BOS.Web.Core;
using Kingdee.BOS.Web.DynamicForm;
using System;
using System.Web;

namespace Kingdee.BOS.Mobile.Web
{
    public class MobileConfig : DynaimicFormConfig
    {
        public static string MobileServiceName = "MobileService";

        public MobileConfig(DynamicFormOpenParameter parameter, Context ctx) : base(parameter, ctx) { }

        public override JSONObject GetOpenConfig()
        {
            JSONObject td = base.GetOpenConfig();
            td.Put("loadUrl", GetFormMetaDataUrl());
            string op = "";
            op = this.Parameter.Status.ToString();
            FormOperation fop = this.Parameter.FormMetaData.BusinessInfo.GetForm().GetOperation(op);
            // billTitle is rewritten only when the base already supplied the key; a blank value is
            // replaced by the form's localized name for the user's LCID, and a non-blank one is
            // kept.
            if (td.ContainsKey("billTitle"))
            {
                string btstr = td.GetString("billTitle");
                string trueTitle = "";
                if (string.IsNullOrWhiteSpace(btstr))
                {
                    LocaleValue name = this.Parameter.FormMetaData.BusinessInfo.GetForm().Name;
                    name.TryGetValue(Context.UserLocale.LCID, out trueTitle);
                }
                else
                {
                    trueTitle = btstr;
                }

                td.Put("billTitle", trueTitle);
            }

            // The form metadata is expected to describe a MobileBillForm, since IsSupportMap is
            // read straight from the cast result.
            MobileBillForm form = this.Parameter.FormMetaData.BusinessInfo.GetForm() as MobileBillForm;
            td.Put("issupportmap", form.IsSupportMap);

            return td;
        }

        /// <summary>
        /// The form id goes in as pageid, and paramdata is a JSON array of layout id and parent
        /// page id. Database id, locale LCID, layout id and form version follow as pairs named by
        /// FormConst constants. Only the form id, the array and the database id are URL-encoded.
        /// </summary>
        protected string GetFormMetaDataUrl()
        {
            JSONArray pagedata = new JSONArray();
            pagedata.Add(Parameter.LayoutId);
            pagedata.Add(Parameter.ParentPageId);
            string formPara = string.Format("servicename={0}&methodname=GetFormMetaData&pageid={1}&paramtype=url" + "&paramdata={2}" + "&{3}={4}" + "&{5}={6}" + "&{7}={8}" + "&{9}={10}",
                    FormConst.FORM_MOBILEMETADATASERVICE,
                    HttpUtility.UrlEncode(Parameter.FormId),
                    HttpUtility.UrlEncode(pagedata.ToJSONString()),
                    FormConst.DBID, HttpUtility.UrlEncode(Context.DBId),
                    FormConst.LANGUAGE, Context.UserLocale.LCID,
                    FormConst.LAYOUT_ID, Parameter.LayoutId,
                    FormConst.Ver, Parameter.FormMetaData.GetFormVersion());

            string loadMetaUrlStr = "Service.aspx?" + formPara;
            return loadMetaUrlStr;
        }
    }

    public static class ViewManager
    {
        public static IDynamicFormView GetView(this SessionManager sessionManager, string pageId)
        {
            // An empty page id or a missing session gives null. Controller keys are then tried in
            // the order below, so the first one holding the page id wins.
            if (string.IsNullOrEmpty(pageId))
            {
                return null;
            }
            IDynamicFormView view = null;
            if (sessionManager == null)
            {
                return null;
            }
            if (sessionManager.TryGet<IDynamicFormView>(pageId, typeof(MobileController).Name, out view))
            {
                return view;
            }
            if (sessionManager.TryGet<IDynamicFormView>(pageId, typeof(MobileBillController).Name, out view))
            {
                return view;
            }
            if (sessionManager.TryGet<IDynamicFormView>(pageId, typeof(MobileListController).Name, out view))
            {
                return view;
            }
            if (sessionManager.TryGet<IDynamicFormView>(pageId, typeof(BillController).Name, out view))
            {
                return view;
            }

            var objs = sessionManager.GetAllObjct();
            if (objs == null)
            {
                return null;
            }
            // The trailing '&' stops a page id from matching a longer one: with pageId 'A1', a key
            // 'A1&x' matches but 'A12&x' does not, and the first such IDynamicFormView found is
            // returned.
            var prefix = pageId + "&";
            foreach (var kv in objs)
            {
                if (kv.Key != null && kv.Value is IDynamicFormView && kv.Key.StartsWith(prefix))
                {
                    return kv.Value as IDynamicFormView;
                }
            }
            return view;
        }

        public static void ReleaseAllView(this CommonSession comSec, Context ctx)
        {
            // The network-control commit and permission-cache clear run whenever a context is
            // given, even with no session; after that, the callback closes every IDynamicFormView
            // held and skips nulls.
            if (ctx != null)
            {
                Kingdee.BOS.ServiceHelper.NetworkCtrlServiceHelper.CommitNetCtrlByUser(ctx);
                Kingdee.BOS.ServiceHelper.PermissionServiceHelper.ClearAllPermissionCache(ctx);
            }
            if (comSec == null || comSec.SessionManager == null)
            {
                return;
            }
            comSec.SessionManager.ReleaseAllView<IDynamicFormView>((view) =>
            {
                if (view == null)
                {
                    return;
                }
                view.Close();
            });
        }
    }
}
