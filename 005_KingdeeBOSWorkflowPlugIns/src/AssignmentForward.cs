/*
 * Dialog plug-in for handing a workflow assignment to another user. Open parameters set the button
 * captions, choose single or multiple receivers, and can hide the disposition, opinion and
 * notification controls. After binding, the three notification checkboxes are preset from the
 * message service's work-transfer configuration. Receiver and opinion lookups get filters here.
 * Submit returns the receivers, disposition and notification flags to the parent window, and every
 * other button returns an empty list.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Models.Msg;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 将工作委托转交他人处理
    /// </summary>
    [HotUpdate]
    public class AssignmentForward : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Shared by the hide step in AfterBindData and the lookup filter in BeforeF7Select.
        /// </summary>
        private const string KEY_OpinionId = "FOpinionId";
        //定义按钮标题属性
        private string _okCaption = "";
        private string _cancelCaption = "";
        /// <summary>
        /// Set once in OnInitialize, then read by AfterBindData to pick the visible receiver field
        /// and by SubmitSelector to pick which field it reads.
        /// </summary>
        private bool _supportMulSelected = false;

        public override void OnInitialize(InitializeEventArgs e)
        {
            // The "as string" cast yields null when a parameter is absent, and AfterBindData then
            // leaves that button's default text.
            _okCaption = e.Paramter.GetCustomParameter("okcaption") as string;
            _cancelCaption = e.Paramter.GetCustomParameter("cancelcaption") as string;

            var mulselectedCaption = e.Paramter.GetCustomParameter("mulselected") as string;
            if (!string.IsNullOrWhiteSpace(mulselectedCaption))
            {
                // Convert.ToBoolean accepts "true" or "false" in any case; any other non-blank
                // text throws a FormatException.
                _supportMulSelected = Convert.ToBoolean(mulselectedCaption);
            }
        }
        public override void AfterBindData(EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(_okCaption))
            {
                var btn = View.GetControl<Button>("FSubmit");
                btn.Text = _okCaption;
            }
            if (!string.IsNullOrWhiteSpace(_cancelCaption))
            {
                var btn = View.GetControl<Button>("FCancel");
                btn.Text = _cancelCaption;
            }

            // Exactly one receiver field is shown, and it is the same one SubmitSelector reads, so
            // a value typed into the hidden field is ignored.
            if (_supportMulSelected)
            {
                this.View.GetControl("FReceiverId").Visible = false;
                this.View.GetControl("FMulReceiverId").Visible = true;
            }
            else
            {
                this.View.GetControl("FReceiverId").Visible = true;
                this.View.GetControl("FMulReceiverId").Visible = false;
            }

            //隐藏处理说明，意见，消息通知配置
            var hideDisposition = this.View.OpenParameter.GetCustomParameter("WFHideDisposition") as string;
            // Only the value "1" (case-insensitive) hides the controls; a missing parameter or any
            // other value leaves them visible.
            if (StringUtils.EqualsIgnoreCase("1", hideDisposition))
            {
                this.View.GetControl("FDisposition").Visible = false;
                this.View.GetControl("FlbTips").Visible = false;
                this.View.GetControl("FSendEmail").Visible = false;
                this.View.GetControl("FSendMSM").Visible = false;
                this.View.GetControl("FSendXunTong").Visible = false;
                this.View.GetControl("FImg").Visible = false;
                this.View.GetControl(KEY_OpinionId).Visible = false;
            }

            var msgService = Kingdee.BOS.Workflow.Contracts.Repositories.RepositoryFactory.GetService<IMessageService>(this.Context);
            // The work-transfer scene settings give the default check state; UpdateView is needed
            // so the preset values appear on screen.
            var config = msgService.GetMsgConfig(this.Context, MsgScene.WorkTransfer);

            this.Model.SetValue("FSendEmail", config.SendArgs.SendMail);
            this.Model.SetValue("FSendMSM", config.SendArgs.SendSMS);
            this.Model.SetValue("FSendXunTong", config.SendArgs.SendXunTong);
            this.View.UpdateView("FSendEmail");
            this.View.UpdateView("FSendMSM");
            this.View.UpdateView("FSendXunTong");

        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // Upper-casing the key makes the match case-insensitive.
            var bottonKey = e.Key.ToUpper();
            switch (bottonKey)
            {
                case "FSUBMIT": //提交所选接收人，带回父界面

                    this.SubmitSelector();

                    break;

                // Cancel and any other button close with an empty list, whereas submit always
                // returns at least five items.
                default:
                    base.ButtonClick(e);
                    this.View.ReturnToParentWindow(new List<object>());
                    break;
            }

        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);

            // Assigning Filter replaces whatever filter the lookup already had rather than adding
            // to it.
            if (StringUtils.EqualsIgnoreCase(e.BaseDataField.Key, "FReceiverId"))
            {
                //屏蔽内置的“无赫协同”账号
                e.ListFilterParameter.Filter = "FUserID <> 16394  AND FFORBIDSTATUS = 'A'";
            }
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, KEY_OpinionId))
            {
                var listFilterParameter = (ListRegularFilterParameter)e.ListFilterParameter;
                listFilterParameter.Filter = GetOpinionFilter();
            }
        }

        public string GetOpinionFilter()
        {
            // The parameter is comma-separated, so "101,102" becomes ["101", "102"] before the
            // helper builds the opinion filter.
            var assignIds = (this.View.OpenParameter.GetCustomParameter("assignIds") ?? "").ToString().Split(',').ToList();
            return WorkflowPlugInHelper.GetOpinionFilter(Context, assignIds);
        }

        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);

            // Uses the same condition as the lookup list, so a receiver entered by number is held
            // to the same restriction as one picked from the list.
            if (StringUtils.EqualsIgnoreCase(e.BaseDataField.Key, "FReceiverId"))
            {
                //屏蔽内置的“无赫协同”账号
                e.Filter = "FUserID <> 16394  AND FFORBIDSTATUS = 'A'";
            }
        }

        /// <summary>
        /// 提交处理回调
        /// </summary>
        private void SubmitSelector()
        {

            // Layout of the result: receiver item, disposition, email flag, SMS flag, XunTong
            // flag. In multi-select mode the receiver item is a List<long>; otherwise it is a
            // single long.
            var returnObj = new List<object>();

            var dispositon = Convert.ToString(this.Model.GetValue("FDisposition"));

            if (_supportMulSelected)
            {
                DynamicObjectCollection entryReceiverCollection = this.Model.GetValue("FMulReceiverId") as DynamicObjectCollection;
                // The field metadata supplies the property that reads the referenced user id out
                // of each entry row.
                BaseDataField companyField = this.Model.BillBusinessInfo.GetField("FMulReceiverId") as BaseDataField;

                var receiverIds = new List<long>();
                foreach (var item in entryReceiverCollection)
                {
                    var receiverId = Convert.ToInt64(companyField.RefIDDynamicProperty.GetValue(item));
                    // Rows without a chosen user give id 0 and are skipped. If every row is empty,
                    // nothing is added and the empty check below stops submission.
                    if (receiverId != 0)
                    {
                        receiverIds.Add(receiverId);
                    }
                }
                if (receiverIds.Count > 0)
                {
                    returnObj.Add(receiverIds);
                }
            }
            else
            {
                var receiver = (DynamicObject)this.Model.GetValue("FReceiverId");
                if (receiver != null && receiver != null)
                {
                    returnObj.Add(Convert.ToInt64(receiver["Id"]));
                }
            }
            // When no receiver is selected, the dialog shows a message and stays open without
            // returning anything.
            if (ListUtils.IsEmpty(returnObj))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请先选择接收人!", "002406000003323", SubSystemType.BOS));
                return;
            }

            // Items are added in a fixed order after the receiver item, and that order is the
            // layout of the returned list.
            returnObj.Add(dispositon);
            returnObj.Add(this.Model.GetValue("FSendEmail"));
            returnObj.Add(this.Model.GetValue("FSendMSM"));
            returnObj.Add(this.Model.GetValue("FSendXunTong"));
            this.View.ReturnToParentWindow(returnObj);
            // Closes the dialog only after the result has been handed to the parent window.
            this.View.Close();
        }
    }
}
