// Part 099 (Kingdee.BOS.Client.Core namespace): the client-side dynamic-form host calls of 046. The client
// that shows the platform's dynamic forms (a WPF shell) is absent here: a host program may register FormHost;
// without one a form is not shown and its return handler gets Cancel. Written from 046's calls.
using System;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Client.Core
{
    public enum KDMessageBoxResult { None, OK, Cancel, Yes, No }
    public enum ShowFormType { Modal, NonModalWindow, NewOrActiveFixedFormType }
    public enum FormResizeMode { None, ParentFormSizeChanged }

    public class KDDialogReturnArgs
    {
        public KDDialogReturnArgs(KDMessageBoxResult dialogResult, object returnValue)
        {
            DialogResult = dialogResult; ReturnValue = returnValue;
        }
        public KDMessageBoxResult DialogResult { get; private set; }
        public object ReturnValue { get; private set; }
    }

    public delegate void DialogReturnHandler(KDDialogReturnArgs dialogReturnArgs);

    /// <summary>What a dynamic form is opened with.</summary>
    public class ShowFormParameter
    {
        public ShowFormParameter(string formId, string pageId) { FormId = formId; PageId = pageId; ShowFormType = ShowFormType.Modal; }
        public string FormId { get; set; }
        public string PageId { get; set; }
        public System.Collections.Generic.Dictionary<string, object> InputData { get; set; }
        public object CustomParams { get; set; }
        public ShowFormType ShowFormType { get; set; }
        public bool IsShowModel { get; set; }
        public FormResizeMode ResizeMode { get; set; }
    }

    /// <summary>What a system report form is opened with.</summary>
    public class SysReportShowParameter : ShowFormParameter
    {
        public SysReportShowParameter(string formId, string pageId) : base(formId, pageId) { IsShowFilter = true; }
        /// <summary>Whether the report's filter form opens first.</summary>
        public bool IsShowFilter { get; set; }
    }

    public class XPFClientAppProxy
    {
        /// <summary>Shows a form and answers its result; registered by the program that hosts the client forms.</summary>
        public static Func<Context, ShowFormParameter, KDDialogReturnArgs> FormHost;
        /// <summary>Shows a system report form; registered by the host program.</summary>
        public static Action<Context, ShowFormParameter> ReportHost;

        private readonly Context _ctx;
        public XPFClientAppProxy(Context ctx) { _ctx = ctx; if (ctx != null) CurrentContext = ctx; }

        /// <summary>The client session's context (the last one a proxy was made with).</summary>
        public static Context CurrentContext { get; private set; }

        public void ShowClientDynamicForm(ShowFormParameter parameter, DialogReturnHandler handler)
        {
            var host = FormHost;
            KDDialogReturnArgs result = host == null ? new KDDialogReturnArgs(KDMessageBoxResult.Cancel, null) : host(_ctx, parameter);
            if (handler != null) handler(result ?? new KDDialogReturnArgs(KDMessageBoxResult.Cancel, null));
        }
        public void ShowClientDynamicForm(string formId, DialogReturnHandler handler, object customParams, ShowFormType showType = ShowFormType.Modal, string pageId = "")
        {
            ShowClientDynamicForm(new ShowFormParameter(formId, pageId) { CustomParams = customParams, ShowFormType = showType, IsShowModel = showType == ShowFormType.Modal }, handler);
        }
        public void ShowClientDynamicForm(string formId, ShowFormType showType, string filter)
        {
            ShowClientDynamicForm(new ShowFormParameter(formId, "") { CustomParams = filter, ShowFormType = showType }, null);
        }
        public void ShowClientDynamicFormForFormulaParams(string formId, DialogReturnHandler handler, object param)
        {
            ShowClientDynamicForm(formId, handler, param, ShowFormType.Modal, "");
        }
        public void ShowClientSysReportForm(ShowFormParameter parameter)
        {
            var host = ReportHost;
            if (host != null) host(_ctx, parameter);
        }
    }
}
