/*
 * Drives a mobile form that cancels workflow work: it either aborts a whole process instance or
 * cancels a single assignment, with a typed comment attached. OnInitialize captures the ids, list
 * form id and bill name from the caller, and later events read those fields. Either a SUBMIT click
 * or an FAPPROVAL after-click runs DoAppproval, which calls MobileWFProvider. On success it shows
 * a client-side layer, and the client's "back" reply closes the view. On failure the provider's
 * message is displayed and logged.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [Description("工作流撤销界面插件7.2")]
    public class XCancelEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// These four fields stay as empty strings when the caller omits the matching parameter, so
        /// later blank checks treat a missing value the same as an empty one.
        /// </summary>
        private string _assignId = "";
        private string _instId = "";
        private string _listFormId = "";
        private string _billName = "";
        public override void OnInitialize(InitializeEventArgs e)
        {
            if (e.Paramter.GetCustomParameter("AssignId") != null)
            {
                _assignId = e.Paramter.GetCustomParameter("AssignId").ToString();
            }
            if (e.Paramter.GetCustomParameter("InstId") != null)
            {
                _instId = e.Paramter.GetCustomParameter("InstId").ToString();
            }
            if (e.Paramter.GetCustomParameter("ListFormId") != null)
            {
                _listFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();
            }
            if (e.Paramter.GetCustomParameter("BillName") != null)
            {
                _billName = e.Paramter.GetCustomParameter("BillName").ToString();
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The top layout is hidden before the HTML fragment and page classes are applied, so
            // the page uses the batch approval template's styling.
            this.View.GetControl("FTopLayout").Visible = false;
            LoadHtmlTemplate();
        }
        private void LoadHtmlTemplate()
        {
            this.View.SetActivePageClassName("kd-mob-xwf-approval-wrap");
            this.View.SetControlCustomProperty("FTABMENUFIELD", "className", "kd-mob-xwf-bottom-menu-wrap approval");
            this.View.AddHtmlFragments("../mobile/template/wf/batchApprovalTpl.html", "");
        }
        public override void AfterCreateNewData(EventArgs e)
        {
            // Shows the bill name that was passed in at initialization, or an empty string if none
            // was supplied.
            this.Model.SetValue("FBillName", _billName);
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // The key is upper-cased, so "submit" and "Submit" both match the SUBMIT case.
            switch (e.Key.ToUpper())
            {
                case "SUBMIT":
                    {
                        DoAppproval();
                    }
                    break;
                case "CANCEL":
                    {
                        // Hands "Detail" back to the parent form before closing, without running
                        // any workflow call.
                        this.View.ReturnToParentWindow("Detail");
                        this.View.Close();
                    }
                    break;
                default:
                    break;
            }
        }

        public override void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(e.Key, "FAPPROVAL"))
            {
                DoAppproval();
            }
        }
        private void DoAppproval()
        {
            // A null comment field becomes an empty disposition rather than failing.
            string disposition = "";
            if (this.Model.GetValue("FComment") != null)
            {
                disposition = this.Model.GetValue("FComment").ToString();
            }
            // The instance id takes precedence: if both ids are set, the whole process is aborted
            // and the assignment is not cancelled separately. If neither id is set, nothing
            // happens.
            if (!string.IsNullOrWhiteSpace(_instId))
            {
                DoAbortProcess(disposition);
            }
            else if (!string.IsNullOrWhiteSpace(_assignId))
            {
                DoCancelAssign(disposition);
            }
        }
        private void GoToList()
        {
            MobileListShowParameter param = new MobileListShowParameter();
            param.FormId = _listFormId;
            View.ShowForm(param);
        }
        private void DoCancelAssign(string disposition)
        {
            MobileWFProvider wfProvider = new MobileWFProvider(Context);
            JSONObject result = wfProvider.CancelAssign(_assignId, disposition);
            // The provider signals success with a Result of 1. Any other value takes the error
            // path, which expects a Message entry.
            if (Convert.ToInt32(result["Result"]) == 1)
            {
                ShowLayer();
                return;
            }
            else
            {
                string message = result["Message"].ToString();
                View.ShowErrMessage(message);
                // The log entry is tagged "assignId" so it can be told apart from process-abort
                // failures, which use "instId".
                WriteCancelLog(Context, "assignId", _assignId, message);
            }
        }

        private void DoAbortProcess(string disposition)
        {
            MobileWFProvider wfProvider = new MobileWFProvider(Context);
            JSONObject result = wfProvider.AbortProcess(_instId, disposition);
            if (Convert.ToInt32(result["Result"]) == 1)
            {
                ShowLayer();
                return;
            }
            else
            {
                string message = result["Message"].ToString();
                View.ShowErrMessage(message);
                WriteCancelLog(Context, "instId", _instId, message);
            }
        }
        /// <summary>
        /// Builds the payload for the client JS method showLayer: an image name, localized title
        /// and description texts, and the action "autoback".
        /// </summary>
        private void ShowLayer()
        {
            JSONObject layerJson = new JSONObject();
            layerJson.Put("imgurl", "wf_submitsuccess.png");
            layerJson.Put("title", ResManager.LoadKDString("处理完成", "002406030037737", SubSystemType.BOS));
            layerJson.Put("desc", ResManager.LoadKDString("返回列表", "002406030037738", SubSystemType.BOS));
            layerJson.Put("action", "autoback");
            View.InvokeMobileClientJsMethod("MOB_XWFBatchApprovalTpl.showLayer", layerJson);
        }

        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            // The client replies through this request with key "showLayer". Only the value "back"
            // closes the view, and every other request is ignored.
            if (e.Key == "showLayer" && Convert.ToString(e.Value) == "back")
            {
                View.Close();
            }
        }
        public static void WriteCancelLog(Context ctx, string typeName, string id, string message)
        {
            // Null arguments become empty strings. For example, typeName "instId", id "100" and
            // message "denied" produce "XCancelEdit.WriteCancelLog instId:100," followed by a line
            // break and " info:denied".
            string str = string.Format("{0}:{1},\r\n info:{2}",
                string.Format("XCancelEdit.WriteCancelLog {0}", typeName ?? string.Empty),
                id ?? string.Empty,
                message ?? string.Empty);
            LoggerWithContext.Info(ctx, "BOS MOBILE", str);
        }
    }
}
