/*
 * Lets the user pass an assignment or workflow message round to chosen receivers. OnInitialize
 * reads the optional assignid and messageid parameters. Once new data exists, FTitle and FContent
 * are prefilled from the source message, or else from the assignment. Picking FReceiverId opens
 * the WF_PassRoundReceiver modal, whose returned members are kept in _members and shown grouped by
 * type. FSend expands _members to distinct user ids and calls StartPassRound with the assignment
 * and message ids. _assignId may only get its value during receiver selection, when it is looked
 * up from _messageId; the send path depends on it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Contracts.Workflow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Contracts.Repositories;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Workflow.Models.Member;
using Kingdee.BOS.Resource;
namespace Kingdee.BOS.Workflow.PlugIns.Assignment
{
    [Description("任务传阅界面插件")]
    public class PassRoundStartEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Empty unless the assignid parameter was passed; BeforeF7Select may fill it from
        /// _messageId, and DoSend and GetDisplayId read it.
        /// </summary>
        private string _assignId = String.Empty;
        private string _messageId = String.Empty;
        /// <summary>
        /// Replaced as a whole on each dialog return; both the shown text and the receiver ids sent
        /// are derived from it.
        /// </summary>
        private List<IMember> _members = new List<IMember>();
        /// <summary>
        /// Both parameters are optional; a missing one leaves its field as an empty string, not
        /// null.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            object assignId = e.Paramter.GetCustomParameter("assignid");
            if (assignId != null)
            {
                _assignId = Convert.ToString(assignId);
            }
            object messageId = e.Paramter.GetCustomParameter("messageid");
            if (messageId != null)
            {
                _messageId = Convert.ToString(messageId);
            }
        }
        public override void AfterCreateNewData(EventArgs e)
        {
            InitMessageInfo();
        }
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (e.Key.EqualsIgnoreCase("FSend"))
            {
                this.DoSend();
            }
        }
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (e.FieldKey.EqualsIgnoreCase("FReceiverId"))
            {
                // Cancelling the standard lookup lets the custom receiver selector open in its
                // place.
                e.Cancel = true;
                DynamicFormShowParameter reveivers = new DynamicFormShowParameter();
                reveivers.FormId = "WF_PassRoundReceiver";
                reveivers.OpenStyle.ShowType = ShowType.Modal;
                // The selector needs an assignment id: the passed one is preferred, else it is
                // looked up from the message id; with neither, or when the lookup returns nothing,
                // no dialog opens.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_assignId))
                {
                    reveivers.CustomParams.Add("assignId", this._assignId);
                }
                else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_messageId))
                {
                    this._assignId = AssignmentServiceHelper.GetAssignIdByMessageId(this.Context, this._messageId);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._assignId))
                    {
                        return;
                    }
                    reveivers.CustomParams.Add("assignId", this._assignId);
                }
                else
                {
                    return;
                }
                View.ShowForm(reveivers, (res) =>
                {
                    // Closing the dialog without data keeps the previous selection; a return value
                    // that is not a member list makes _members null, which GetDisplayValue treats
                    // as no members.
                    if (res.ReturnData == null) return;
                    _members = res.ReturnData as List<IMember>;
                    var disValue = GetDisplayValue();
                    View.Model.SetValue("FReceiverId", disValue);
                });
            }
        }
        /// <summary>
        /// Builds the pass-round request from the form fields and the resolved receiver ids; on
        /// failure the service's error text is shown as a warning and the form stays open.
        /// </summary>
        private void DoSend()
        {
            string title = this.Model.GetValue("FTitle") as string;
            string content = this.Model.GetValue("FContent") as string;
            bool sendEmail = Convert.ToBoolean(this.Model.GetValue("FSendEmail"));
            bool sendSMS = Convert.ToBoolean(this.Model.GetValue("FSendSMS"));
            bool sendXunTong = Convert.ToBoolean(this.Model.GetValue("FSendXunTong"));
            PassRoundMessageArgs msgg = new PassRoundMessageArgs();
            msgg.Title = title;
            // Blank or whitespace-only content is sent as an empty string, never null.
            msgg.Content = string.IsNullOrWhiteSpace(content) ? string.Empty : content;
            msgg.SendMail = sendEmail;
            msgg.SendSMS = sendSMS;
            msgg.SendXunTong = sendXunTong;
            msgg.ReceiverIds = new List<long>();
            msgg.ReceiverIds = GetDisplayId();
            PassRoundServiceArgs args = new PassRoundServiceArgs();
            args.AssignId = this._assignId;
            args.SrcMessageId = this._messageId;
            args.PassRoundMessage = msgg;
            PassRoundServiceResult result = PassRoundServiceHelper.StartPassRound(this.Context, args);
            if (result.IsSuccess)
            {
                string localSendSucces = ResManager.LoadKDString("发送成功！", "002406030026745", SubSystemType.WF, new object[0]);
                // The view closes only in the message box callback, after the user has
                // acknowledged success.
                View.ShowMessage(localSendSucces, MessageBoxOptions.OK, (t) =>
                {
                    View.Close();
                });
            }
            else
            {
                View.ShowWarnningMessage(result.ErrorMessage);
            }
        }
        /// <summary>
        /// When _messageId is set, the title and content come from that message; otherwise they
        /// come from the assignment's first receiver. Text stored under the T_WF_MESSAGE_ or
        /// T_WF_ASSIGN_ key is preferred, with a fallback to the entity's own Content when that
        /// text is blank.
        /// </summary>
        private void InitMessageInfo()
        {
            string title = string.Empty;
            string content = string.Empty;
            if (!string.IsNullOrWhiteSpace(_messageId))
            {
                Message msg = (Message)BusinessDataServiceHelper.LoadSingle(this.Context, this._messageId, Message.MessageDynamicObjectType);
                title = msg.Title;
                content = MessageHelper.GetMessageClog(this.Context, "T_WF_MESSAGE_" + this._messageId);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
                {
                    content = msg.Content;
                }
            }
            else
            {
                object[] assignIds = new string[] { this._assignId };
                DynamicObject[] assignObjs = BusinessDataServiceHelper.Load(this.Context, assignIds, Assign.AssignItemType);
                if (assignObjs.Length == 0)
                {
                    assignObjs = BusinessDataServiceHelper.Load(this.Context,
                        assignIds, Assign.AssignItemType);
                }
                // When no assignment is found, title and content stay empty and only the prefix
                // below is applied.
                if (assignObjs.Length > 0)
                {
                    Assign assign = new Assign(assignObjs[0]);
                    Receiver rec = assign.Receivers[0];
                    title = rec.Title;
                    content = rec.Content;
                    content = MessageHelper.GetMessageClog(this.Context, "T_WF_ASSIGN_" + this._assignId);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
                    {
                        content = rec.Content;
                    }
                }
            }
            // The title always gets the localized pass-round prefix, even when it is empty; the
            // content gets a separator line above the original text only when there is content.
            title = ResManager.LoadKDString("传阅：", "002406030026746", SubSystemType.WF, new object[0]) + title;
            if (!string.IsNullOrEmpty(content))
            {
                content = " " + Environment.NewLine + ResManager.LoadKDString("------消息原文------", "002406030017437", SubSystemType.WF, new object[0]) + Environment.NewLine + content;
            }
            this.Model.SetValue("FTitle", title);
            this.Model.SetValue("FContent", content);
        }
        /// <summary>
        /// Groups member names by member type name. Users come first as a bare comma list, and
        /// every other type follows as Type(name,name). For example, users A and B plus a member R
        /// of type T give "A,B,T(R)". No members give an empty string.
        /// </summary>
        private string GetDisplayValue()
        {
            Dictionary<string, List<string>> members = new Dictionary<string, List<string>>();
            if (_members != null)
            {
                string membertype = String.Empty;
                foreach (var mem in _members)
                {
                    membertype = mem.MemberTypeName(Context);
                    if (members.ContainsKey(membertype))
                    {
                        members[membertype].Add(mem.Name);
                    }
                    else
                    {
                        members[membertype] = new List<string>() { mem.Name };
                    }
                }
            }
            StringBuilder builder = new StringBuilder();
            // This must match what MemberTypeName returns for users; otherwise users are listed
            // like any other group.
            string userName = ResManager.LoadKDString("用户", "002406030017329", SubSystemType.WF, new object[0]);
            if (members.ContainsKey(userName))
            {
                builder.Append(string.Join(",", members[userName]));
                builder.Append(",");
                members.Remove(userName);
            }
            foreach (string member in members.Keys)
            {
                builder.Append(member).Append("(")
                    .Append(string.Join(",", members[member])).Append(")")
                    .Append(",");
            }
            string value = builder.ToString();
            if (!string.IsNullOrEmpty(value))
            {
                // Drops the trailing comma that every appended entry leaves.
                value = value.Substring(0, value.Length - 1);
            }
            return value;
        }
        /// <summary>
        /// Members implementing ISetMemberWrapper first get a WorkflowMemberContext built from the
        /// assignment's ObjectTypeId and KeyValue, and then the user repository expands all members
        /// to users. Each parsable id is returned once, in order of first appearance.
        /// </summary>
        private List<long> GetDisplayId()
        {
            List<long> memberIds = new List<long>();
            long userID = 0;
            ApprovalAssign approval = AssignmentServiceHelper.GetApprovalAssignByAssignId(this.Context, this._assignId);
            WorkflowMemberContext pec = new WorkflowMemberContext(
                this.Context, approval.ObjectTypeId, approval.KeyValue);
            SetMemberWarpper(pec, _members);
            IUserRepository repo = RepositoryFactory.GetService<IUserRepository>(this.Context);
            List<UserMember> users = repo.GetUserList(this.Context, _members);
            foreach (UserMember user in users)
            {
                // Ids that do not parse as long are skipped.
                if (long.TryParse(user.Id, out userID))
                {
                    if (!memberIds.Contains(userID))
                    {
                        memberIds.Add(userID);
                    }
                }
            }
            return memberIds;
        }
        /// <summary>
        /// Only members implementing ISetMemberWrapper are touched; others pass through unchanged.
        /// </summary>
        private static void SetMemberWarpper(WorkflowMemberContext pec, IEnumerable<IMember> members)
        {
            foreach (IMember member in members)
            {
                if (member is ISetMemberWrapper)
                {
                    (member as ISetMemberWrapper).SetMemberWrapper(pec);
                }
            }
        }
    }
}
