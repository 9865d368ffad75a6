/*
 * Hosts the HS_WorkbenchViewH5 form inside a web-browser control. WorkbenchViewBuilder renders
 * FPanelWebBrowse as a kdwebbrowser control. BeforeBindData requests IE version 11, builds a
 * user-token URL carrying a fresh inner page id, the opener page id and the scheme number, sets it
 * as the control's Source and starts it. CustomEvents keeps the network-control result sent back
 * by the inner form and shows the outcome of the IE version request. BeforeClosed commits that
 * result when the close goes ahead.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn.Workbench
{
    [Description("成本工作台WPF内嵌插件")]
    public class WorkbenchViewWPF : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Panel key; it must match the key WorkbenchViewBuilder checks.
        /// </summary>
        readonly string _fPanelWebBrowse = "FPanelWebBrowse";
        /// <summary>
        /// 动态表单FormId
        /// </summary>
        string _formid = "HS_WorkbenchViewH5";
        /// <summary>
        /// 动态表单所在页面创建后的pageId
        /// </summary>
        string _innerTargetPageId = string.Empty;
        /// <summary>
        /// Set by the WorkbenchViewEditH5 callback in CustomEvents and committed in BeforeClosed; a
        /// later callback replaces an earlier result.
        /// </summary>
        NetworkCtrlResult _netCtrl;

        public override void BeforeBindData(EventArgs e)
        {
            base.AfterBindData(e);
            SetWebBrowserIEVersion();
            Control control = View.GetControl(_fPanelWebBrowse);
            // 1. 计算在 web 浏览器上打开的动态表单的目标pageId
            _innerTargetPageId = System.Guid.NewGuid().ToString(); ;
            // 扩展参数
            string caption = string.Empty;
            var customArg = new JSONObject
            {
                ["openerPageId"] = View.PageId,
                ["innnerTargetPageId"] = _innerTargetPageId,
            };

            //扩展参数直接带方案编码，如果为空再取父窗口打开时选择的方案编码
            customArg["SCHEMENUMBER"] = View.OpenParameter.GetCustomParameter("SCHEMENUMBER");
            // A null or empty scheme number falls back to the parent's. The caption is read from
            // the parent only in this fallback.
            if (customArg["SCHEMENUMBER"] == null || (customArg["SCHEMENUMBER"] as string) == "")
            {
                if (View.ParentFormView != null)
                {
                    customArg["SCHEMENUMBER"] = View.ParentFormView.OpenParameter.GetCustomParameter("SCHEMENUMBER");
                    caption = View.ParentFormView.OpenParameter.GetCustomParameter("Caption").ToString();
                }
                    
            }

            if (!string.IsNullOrWhiteSpace(caption))
            {
                // The same caption is used for both the layout caption and the window title.
                var titleValue = new LocaleValue(caption, base.Context.UserLocale.LCID);
                var captionValue = new LocaleValue(caption, base.Context.UserLocale.LCID);
                View.LayoutInfo.GetFormAppearance().Caption = captionValue;
                View.SetFormTitle(titleValue);
            }

            // 2. 计算要在 web 浏览器上打开动态表单 URL
            string url = ViewUtils.GetByUserTokenUDUrl(
                view: View,
                urlIsFullPath: true,
                entryPageId: "html5",
                entryRoleId: "InnerWEBBrowser",
                customArgAction: arg =>
                {
                    arg.formid = _formid;
                    arg.formtype = _formid;
                    arg.pageid = _innerTargetPageId;
                    arg.pkid = "";
                    arg.otherargs = customArg.ToJSONString();
                    // 表单高度设置为900是为了解决H5表单控件无法显示问题
                    arg.formheight = 900;
                    return arg;
                });

            // 3. 在URL后追加entryrole参数（即InnerWEBBrowser）
            url =  $"{url}&entryrole={"InnerWEBBrowser"}";

            // 4. 配置控件
            // 4.1. 先设置source属性至kdcontrol上
            control.SetCustomPropertyValue("Source", url);
            // 4.2. 调用kdcontrol上的StartTime方法，控制延迟设置，直接在浏览器上打开动态表单URL
            control.InvokeControlMethod("StartTime", new object[] { 1 });
        }

        public override void CustomEvents(CustomEventsArgs e)
        {
            if (e.Key == "$$MessageCustomerEvent")
            {
                JSONObject eventData = JSONObject.Parse(e.EventArgs);
                string callbackActionName = eventData.GetValue<string>("callbackActionName", "");

                // Only the WorkbenchViewEditH5 callback is handled. Its callbackParams string is
                // parsed again as JSON and converted to a NetworkCtrlResult.
                if (callbackActionName == "WorkbenchViewEditH5")
                {
                    string callbackParams = eventData.GetValue<string>("callbackParams", "");
                    JSONObject resultParams = JSONObject.Parse(callbackParams);
                    _netCtrl = resultParams.ConvertToObject<NetworkCtrlResult>();
                }
            }
            else if (e.EventName == "Kingdee.BOS.SetWebBrowserIEVersion")
            {
                // Empty event arguments are treated as an empty object; Silverlight clients get no
                // message.
                var dataJson = string.IsNullOrWhiteSpace(e.EventArgs) ? new JSONObject() : JSONObject.Parse(e.EventArgs);
                var isSilverlight = dataJson.GetBool("isSilverlight");
                if (isSilverlight)
                {
                    return;
                }
                int targetEIVersion = dataJson.GetInt("wbieversion");
                int targetWebControlVersion = dataJson.GetInt("wbcurieversion");
                int ieversion = dataJson.GetInt("ieversion");
                var success = dataJson.GetBool("success");
                var message = dataJson.GetString("message");

                var tips = success ? ResManager.LoadKDString("设置成功，请稍后重启客户端生效！", "0034881000021476", SubSystemType.FIN) : ResManager.LoadKDString("设置不成功，已经忽略该操作！", "0034881000021477", SubSystemType.FIN);
                var alertMessage = string.Format(ResManager.LoadKDString("当前浏览器版本为{0}，当前控件内核版本为{1}，设置版本为{2}。{3}", "0034881000021478", SubSystemType.FIN), ieversion, targetWebControlVersion, targetEIVersion, tips);
                // The notice appears only when the control's kernel version is not 11, the version
                // requested by SetWebBrowserIEVersion.
                if (targetWebControlVersion != 11)
                {
                    View.ShowMessage(alertMessage, MessageBoxType.Notice);
                }
            }

        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // Commits only when no handler cancelled the close and a callback result has arrived.
            if (!e.Cancel && _netCtrl != null)
            {
                NetworkCtrlServiceHelper.CommitNetCtrl(this.Context, _netCtrl);
            }
        }

        private void SetWebBrowserIEVersion()
        {
            // 设值为最新版本
            JSONObject parameterFirst = new JSONObject();
            // Asks the client action to switch the embedded browser to IE version 11; the outcome
            // comes back through CustomEvents.
            parameterFirst["iever"] = 11;

            // 组织参数
            JSONArray args = new JSONArray
            {
                parameterFirst
            };

            // 调动插件<Kingdee.BOS.SetWebBrowserIEVersion>处理切换设置 IE版本
            View.AddAction("SetWebBrowserIEVersion", args);
        }
    }

    [Description("成本工作台插件")]
    public class WorkbenchViewBuilder : AbstractDynamicWebFormBuilderPlugIn
    {

        public override void CreateControl(CreateControlEventArgs e)
        {
            // Matches the panel key case-insensitively and sets xtype before the base builder
            // creates the control.
            if (e.ControlAppearance.Key.ToUpperInvariant() == "FPanelWebBrowse".ToUpperInvariant())
            {
                e.Control["xtype"] = "kdwebbrowser";
            }

            base.CreateControl(e);
        }
    }
}
