using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Text;
using System.Web;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 视图辅助方法
    /// </summary>
    public static class ViewUtils
    {
        /// <summary>
        /// 视图的业务对象标识 ("" for no view)
        /// </summary>
        public static string GetFormId(this IDynamicFormView view)
        {
            if (view == null)
            {
                return string.Empty;
            }
            if (view.OpenParameter != null && !string.IsNullOrWhiteSpace(view.OpenParameter.FormId))
            {
                return view.OpenParameter.FormId;
            }
            return view.BillBusinessInfo != null ? view.BillBusinessInfo.GetForm().Id : string.Empty;
        }

        /// <summary>
        /// 是否流式布局：the page was opened with enabled fluid-layout settings (DynamicFormShowParameter.CreateWebParams sends
        /// them as "fluidSettings", which the open parameter keeps among its custom parameters).
        /// </summary>
        public static bool IsFluidMode(IDynamicFormView view)
        {
            return view != null && view.OpenParameter != null && view.OpenParameter.GetCustomParameter("fluidSettings") != null;
        }

        /// <summary>
        /// 主控台页面视图: the view itself or the nearest parent that is the console form; null when none.
        /// </summary>
        public static IDynamicFormView GetMainEditPageView(this IDynamicFormView view)
        {
            IDynamicFormView current = view;
            while (current != null)
            {
                if (IsConsole(current))
                {
                    return current;
                }
                current = current.ParentFormView;
            }
            return null;
        }

        /// <summary>
        /// 父视图是否主控台
        /// </summary>
        public static bool IsParentViewConsole(IDynamicFormView view)
        {
            return view != null && view.ParentFormView != null && IsConsole(view.ParentFormView);
        }

        /// <summary>
        /// 进度界面的表单标识: the tree names no progress form, so this id is chosen here.
        /// </summary>
        private const string ProcessFormId = "BOS_ProcessForm";

        /// <summary>
        /// 显示进度界面（模态）: it shows the progress the caller writes to the view's Session["ProcessRateValue"];
        /// closed runs when it is closed. Returns the show parameter used.
        /// </summary>
        public static DynamicFormShowParameter ShowProcessForm(this IDynamicFormView view, Action<FormResult> closed, string caption)
        {
            DynamicFormShowParameter param = new DynamicFormShowParameter { FormId = ProcessFormId, Caption = caption };
            param.OpenStyle.ShowType = ShowType.Modal;
            view.ShowForm(param, closed);
            return param;
        }

        /// <summary>
        /// 显示进度界面（模态）; useTruePro: the form shows the true rate the caller writes to the view's
        /// Session["ProcessRateValue"] (else a running progress).
        /// </summary>
        public static DynamicFormShowParameter ShowProcessForm(this IDynamicFormView view, Action<FormResult> closed, bool useTruePro, string caption = "")
        {
            return ShowProcessForm(view, closed, useTruePro, caption, ShowType.Modal);
        }

        /// <summary>显示进度界面（默认方式）: the caller keeps its list/report model busy until it is closed.</summary>
        public static DynamicFormShowParameter ShowProcessFormDefault(this IDynamicFormView view, Action<FormResult> closed, bool useTruePro, string caption = "")
        {
            return ShowProcessForm(view, closed, useTruePro, caption, ShowType.Default);
        }

        public static DynamicFormShowParameter ShowProcessFormDefault(this IDynamicFormView view, Action<FormResult> closed, string caption)
        {
            return ShowProcessForm(view, closed, false, caption, ShowType.Default);
        }

        /// <summary>在当前表单内显示进度界面</summary>
        public static DynamicFormShowParameter ShowProcessFormInCurrentForm(IDynamicFormView view, Action<FormResult> closed, bool useTruePro, string caption)
        {
            return ShowProcessForm(view, closed, useTruePro, caption, ShowType.InCurrentForm);
        }

        private static DynamicFormShowParameter ShowProcessForm(IDynamicFormView view, Action<FormResult> closed, bool useTruePro, string caption, ShowType showType)
        {
            DynamicFormShowParameter param = new DynamicFormShowParameter
            {
                PageId = Guid.NewGuid().ToString(),
                FormId = ProcessFormId,
                Caption = caption,
                HiddenCloseButton = true,
            };
            param.CustomParams["UseTruePro"] = useTruePro ? "true" : "false";
            param.OpenStyle.ShowType = showType;
            view.ShowForm(param, closed);
            return param;
        }

        /// <summary>
        /// 显示进度条界面 with the caller's show parameter (its form, page id and caption are filled in when empty):
        /// useTruePro as in ShowProcessForm; modal: shown modally, else in the default way.
        /// </summary>
        public static DynamicFormShowParameter ShowProcessBar(IDynamicFormView view, DynamicFormShowParameter param, Action<FormResult> closed, bool useTruePro, bool modal)
        {
            if (param == null)
            {
                param = new DynamicFormShowParameter();
            }
            if (string.IsNullOrWhiteSpace(param.FormId))
            {
                param.FormId = ProcessFormId;
            }
            if (string.IsNullOrWhiteSpace(param.PageId))
            {
                param.PageId = Guid.NewGuid().ToString();
            }
            param.CustomParams["UseTruePro"] = useTruePro ? "true" : "false";
            param.OpenStyle.ShowType = modal ? ShowType.Modal : ShowType.Default;
            view.ShowForm(param, closed);
            return param;
        }

        /// <summary>
        /// Raises a custom event on the client for the control: after delay milliseconds the client sends eventName
        /// with the arguments back (it arrives in the form's CustomEvents).
        /// </summary>
        public static void FireClientCustomEvents(Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control control, string eventName, int delay, JSON.JSONObject args)
        {
            if (control == null)
            {
                return;
            }
            control.InvokeControlMethod("FireClientCustomEvents", eventName, delay, args ?? new JSON.JSONObject());
        }

        /// <summary>As above, for the view's control with this key (nothing when the view has no such control).</summary>
        public static void FireClientCustomEvents(IDynamicFormView view, string controlKey, string eventName, int delay, JSON.JSONObject args)
        {
            FireClientCustomEvents(view == null ? null : view.GetControl(controlKey), eventName, delay, args);
        }

        /// <summary>Opens a web page (url) in a browser form of that caption and size on the client.</summary>
        public static void ShowKDWebBrowseForm(IDynamicFormView view, string url, string title, int width = 1024, int height = 768)
        {
            JSON.JSONObject par = new JSON.JSONObject();
            par["source"] = url;
            par["width"] = width;
            par["height"] = height;
            par["isweb"] = true;
            par["title"] = title;
            view.AddAction("ShowKDWebbrowseForm", par);
            view.SendDynamicFormAction(view);
        }

        /// <summary>The view Session key that SetFormClosedCallBackDisabled sets: when true, closing the view runs no closed callback of its parent.</summary>
        public const string FormClosedCallBackDisabledKey = "FormClosedCallBackDisabled";

        /// <summary>
        /// After ReturnToParentWindow has handed the result to the parent, the following Close() must not run the
        /// parent's closed callback again: the view's Session[FormClosedCallBackDisabledKey] becomes true.
        /// </summary>
        public static void SetFormClosedCallBackDisabled(IDynamicFormView view)
        {
            if (view == null)
            {
                return;
            }
            if (view.Session == null)
            {
                view.Session = new System.Collections.Generic.Dictionary<string, object>();
            }
            view.Session[FormClosedCallBackDisabledKey] = true;
        }

        /// <summary>
        /// The web client's entry URL that opens a form inside the current user's session, by the context's user token, in
        /// the shape of 028's KDCasUtils.GetDFormEntryUrl: {site}/{entryPageId}/dform.aspx?formId=&amp;formType=&amp;pageId=&amp;usertoken=
        /// &amp;EntryRole=&amp;custparam= (url-encoded base64 JSON of StartAppHomePageArgs), then the caller's other args as query
        /// fields. customArgAction fills the args (formid, formtype, pageid, pkid, otherargs...); the site is the context's
        /// ServerUrl when urlIsFullPath, else the URL is relative.
        /// </summary>
        public static string GetByUserTokenUDUrl(IDynamicFormView view, bool urlIsFullPath, string entryPageId, string entryRoleId, Func<dynamic, dynamic> customArgAction)
        {
            IDictionary<string, object> args = new ExpandoObject();
            if (customArgAction != null)
            {
                args = (IDictionary<string, object>)customArgAction(args) ?? args;
            }
            Func<string, string> take = key =>
            {
                object value;
                string text = args.TryGetValue(key, out value) && value != null ? Convert.ToString(value) : string.Empty;
                args.Remove(key);
                return text;
            };
            string formId = take("formid"), formType = take("formtype"), pageId = take("pageid");
            StartAppHomePageArgs homePageArgs = new StartAppHomePageArgs { FormId = formId, FormType = formType, PkId = take("pkid"), CustomArgs = take("otherargs") };
            string custParam = Convert.ToBase64String(Encoding.UTF8.GetBytes(KDObjectConverter.SerializeObject(homePageArgs)));
            string site = urlIsFullPath && view.Context != null && !string.IsNullOrWhiteSpace(view.Context.ServerUrl) ? view.Context.ServerUrl.TrimEnd('/') : ".";
            StringBuilder url = new StringBuilder(string.Format("{0}/{1}/dform.aspx?formId={2}&formType={3}&pageId={4}&usertoken={5}&EntryRole={6}&custparam={7}",
                site, entryPageId, HttpUtility.UrlEncode(formId), HttpUtility.UrlEncode(formType), string.IsNullOrEmpty(pageId) ? Guid.NewGuid().ToString() : HttpUtility.UrlEncode(pageId),
                HttpUtility.UrlEncode(view.Context == null ? string.Empty : view.Context.UserToken), HttpUtility.UrlEncode(entryRoleId), HttpUtility.UrlEncode(custParam)));
            foreach (KeyValuePair<string, object> arg in args)
            {
                url.Append('&').Append(HttpUtility.UrlEncode(arg.Key)).Append('=').Append(HttpUtility.UrlEncode(Convert.ToString(arg.Value)));
            }
            return url.ToString();
        }

        private static bool IsConsole(IDynamicFormView view)
        {
            return view.Context != null && view.BillBusinessInfo != null
                && !string.IsNullOrWhiteSpace(view.Context.ConsoleFormId)
                && string.Equals(view.BillBusinessInfo.GetForm().Id, view.Context.ConsoleFormId, StringComparison.OrdinalIgnoreCase);
        }
    }
}
