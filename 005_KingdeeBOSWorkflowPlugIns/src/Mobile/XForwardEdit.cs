/*
 * Drives the mobile forward form for one workflow assignment. It reads the assignment id, return
 * list form and bill name from the opening parameters and replaces the receiver field's lookup
 * with a contact picker. On submit it forwards the assignment, with the comment, to the chosen
 * user. A MobileWFProvider bound to the view is created at initialization and serves both the
 * success layer's JSON and the client's showLayer and option replies, while the Forward call
 * itself uses a second provider built from the context alone. The comment can be typed or taken
 * from an opinion template list.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流 -- 移动转发
    /// </summary>
    [Description("工作流移动转发界面插件7.2")]
    public class XForwardEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// 工作流分配标识
        /// </summary>
        private string _assignId = "";
        /// <summary>
        /// Created in OnInitialize with both context and view; DoForward and
        /// AfterMobileClientRequest rely on it being set there first.
        /// </summary>
        private MobileWFProvider _wfProvider;

        /// <summary>
        /// 返回单据列表
        /// </summary>
        private string _listFormId = "MOB_WFTodoList";
        private string _billName = "";
        private FilterData _filterData = new FilterData();

        public override void OnInitialize(InitializeEventArgs e)
        {
            this._wfProvider = new MobileWFProvider(this.Context, this.View);
            // Absent parameters leave the field defaults in place.
            if (e.Paramter.GetCustomParameter("AssignId") != null)
            {
                this._assignId = e.Paramter.GetCustomParameter("AssignId").ToString();
            }

            if (e.Paramter.GetCustomParameter("ListFormId") != null)
            {
                this._listFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();
            }

            if (e.Paramter.GetCustomParameter("BillName") != null)
            {
                this._billName = e.Paramter.GetCustomParameter("BillName").ToString();
            }

            MobileHelper.GetFilterParameter(ref _filterData, e);
        }

        public override void AfterBindData(EventArgs e)
        {
            // Hides the top layout, loads the template, and marks FComment as mandatory with
            // FCOMMENTLABLE flagged, which SUBMIT checks later.
            this.View.GetControl("FTopLayout").SetCustomPropertyValue("visible", false);

            this.LoadHtmlTemplate();

            JSONObject jsonText = new JSONObject();
            jsonText.Put("key", "FCOMMENTLABLE");
            jsonText.Put("target", " ");

            Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsFieldMustInput(this.View, "FComment", true, jsonText);
        }

        /// <summary>
        /// 加载需要显示的HTML片段或者直接显示HTML模板
        /// </summary>
        private void LoadHtmlTemplate()
        {
            this.View.SetActivePageClassName("kd-mob-xwf-approval-wrap");
            this.View.SetControlCustomProperty("FTABMENUFIELD", "className", "kd-mob-xwf-bottom-menu-wrap approval");
            this.View.AddHtmlFragments("../mobile/template/wf/approvalTpl.html", "");
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            this.Model.SetValue("FBillName", this._billName);
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            if (e.FieldKey == "FReceiverId")
            {
                // Cancels the standard lookup and opens MOB_SelectContact instead, passing the
                // assignment id and selection type 3.
                e.Cancel = true;

                var oParam = new MobileShowParameter();
                oParam.FormId = "MOB_SelectContact";
                oParam.CustomParams.Add("AssignId", this._assignId);
                oParam.CustomParams.Add("UserSelectType", Convert.ToString(3));

                this.View.ShowForm(oParam, (result) =>
                {
                    JSONObject selResult = result.ReturnData as JSONObject;
                    if (selResult == null)
                    {
                        return;
                    }
    
                    List<JSONObject> selObjs;
                    // An absent or empty selectedList leaves the receiver unchanged.
                    selResult.TryGetValue("selectedList", null, out selObjs);
                    if (selObjs == null || selObjs.Count < 1) {
                        return;
                    }

                    // Only the first selected contact is used; its id is written into FReceiverId
                    // by id on row 0.
                    var selObj = selObjs[0];
                    string id;
                    if (!selObj.TryGetValue("id", string.Empty, out id))
                    {
                        return;
                    }

                    this.View.Model.SetItemValueByID("FReceiverId", id, 0);
                });
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            switch (e.Key.ToUpper())
            {
                case "SUBMIT": // 提交
                    bool showlog = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsShowFieldMustInptTips(this.View, "FComment", "FCommentLable");
                    if (showlog)
                    {
                        return;
                    }
                    this.DoForward();
                    break;
                case "CANCEL": // 取消
                    this.View.ReturnToParentWindow("Detail");
                    this.View.Close();
                    break;
            }
        }

        public override void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            // Matched in any letter case through ToUpper; like SUBMIT this forwards, but it skips
            // the mandatory-comment check.
            if (e.Key.ToUpper() =="FFORWARD")
            {
                this.DoForward();
            }
        }

        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            base.AfterMobileClientRequest(e);

            // Hands the success layer's reply and the option reply to the provider, which acts on
            // the view.
            switch (e.Key)
            {
                case "showLayer":
                    this._wfProvider.OnApprovalLayerBack(this.View, e.Value);
                    break;
                case "option":
                    this._wfProvider.OnApprovalOptionBack(this.View, e.Value);
                    break;
            }
        }

        /// <summary>
        /// 标签点击事件。标签点击时触发该事件。用于监听标签的点击事件。
        /// </summary>
        /// <param name="e">标签点击事件参数</param>
        public override void LabelClick(LabelClickEventArgs e)
        {
            base.LabelClick(e);

            if (StringUtils.EqualsIgnoreCase(e.Key, "FCommentTemplate"))
            {
                // Opens the opinion list filtered for this assignment; the callback writes the
                // chosen opinion into FComment.
                string filter = WorkflowPlugInHelper.GetOpinionFilter(this.Context, new List<string>() { this._assignId });
                WorkflowPlugInHelper.ShowMobileApprovalOpinionListForm(this.View, filter, (result) =>
                {
                    WorkflowPlugInHelper.SetMobileOpinionCommentCallBackAction(
                        this.View,
                        result,
                        "FComment"
                        );
                });
            }
        }

        /// <summary>
        /// 转发
        /// </summary>
        private void DoForward()
        {
            string comment = "";

            // A missing comment is sent as an empty string.
            if (this.Model.GetValue("FComment") != null)
            {
                comment = this.Model.GetValue("FComment").ToString();
            }

            // Stays 0 if FReceiverId holds a value that is not a DynamicObject, and that 0 is then
            // passed to Forward.
            long receiver = 0;

            //选择了移动转发接收人
            if (this.Model.GetValue("FReceiverId") != null)
            {
                DynamicObject receiveUser = this.Model.GetValue("FReceiverId") as DynamicObject;
                if (receiveUser != null)
                {
                    receiver = Convert.ToInt64(receiveUser["Id"]);
                }
            }
            else
            {
                // No selected receiver shows the select-receiver message and sends nothing.
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择接收人。", "002406000001685", SubSystemType.WF));
                return;
            }

            MobileWFProvider oPro = new MobileWFProvider(this.Context);
            // Forwards this single assignment to the one receiver.
            var result = oPro.Forward(new List<string> { this._assignId }, receiver, comment);

            if (result.SuccessStatus)
            {
                // The layer content depends on the user's jump-type setting; the client's
                // showLayer reply comes back through AfterMobileClientRequest.
                JSONObject option = this._wfProvider.GetApprovalLayerJson(this._wfProvider.WfUserSettingModel.JumpType);
                this.View.InvokeMobileClientJsMethod("MOB_ApprovalTpl.showLayer", option);
            }
            else
            {
                this.View.ShowErrMessage(result.Message);
            }
        }

        /// <summary>
        /// Opens the configured list form with the filter saved at initialization restored.
        /// </summary>
        private void GoToList()
        {
            MobileListShowParameter listDy = new MobileListShowParameter();
            listDy.FormId = this._listFormId;

            MobileHelper.SetFilterParameter(_filterData, listDy);

            View.ShowForm(listDy);
        }
    }
}
