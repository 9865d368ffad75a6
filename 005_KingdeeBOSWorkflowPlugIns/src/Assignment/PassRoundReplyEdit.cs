/*
 * Drives the form for replying to a pass-round message. Initialize reads the "messageid"
 * parameter. On new data the form fills in a prefixed title, the original text under a separator
 * line, and the original sender as the receiver. For the text it prefers the value from
 * MessageHelper.GetMessageClog when that is not blank, and uses the message's Content otherwise.
 * FSend collects the title, content, channel flags and receiver and calls ReplyPassRound with the
 * source message id. On success it shows a message and then closes; on failure it shows the error.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.Assignment
{
    /// <summary>
    /// 回复传阅界面插件
    /// </summary>
    [Description("回复传阅界面插件")]
    public class PassRoundReplyEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Stays empty if no "messageid" parameter is passed.
        /// </summary>
        private string _messageId = string.Empty;


        public override void OnInitialize(InitializeEventArgs e)
        {
            object messageid = e.Paramter.GetCustomParameter("messageid");
            if (messageid != null)
            {
                this._messageId = Convert.ToString(messageid);
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            this.InitMessageInfo();
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FSend"))
            {
                this.DoSend();
            }
        }

        private void DoSend()
        {
            // 标题
            string title = this.Model.GetValue("FTitle") as string;
            // 内容
            string content = this.Model.GetValue("FContent") as string;
            // 发送邮件
            bool sendEmail = Convert.ToBoolean(this.Model.GetValue("FSendEmail"));
            // 发送短信
            bool sendSMS = Convert.ToBoolean(this.Model.GetValue("FSendSMS"));
            // 发送迅桐
            bool sendXunTong = Convert.ToBoolean(this.Model.GetValue("FSendXunTong"));

            BaseDataField receiverFld = this.Model.BillBusinessInfo.GetField("FReceiverId") as BaseDataField;
            // Reads the raw reference id from the data object rather than the loaded base data
            // object.
            long receiverId = Convert.ToInt64(receiverFld.RefIDDynamicProperty.GetValue(this.Model.DataObject));

            PassRoundMessageArgs args = new PassRoundMessageArgs();
            args.Title = title;
            args.Content = content;
            args.SendMail = sendEmail;
            args.SendSMS = sendSMS;
            args.SendXunTong = sendXunTong;
            args.ReceiverIds = new List<long>();
            // A zero id means no receiver was chosen, and the service then receives an empty
            // ReceiverIds list.
            if (receiverId != 0)
            {
                args.ReceiverIds.Add(receiverId);
            }

            PassRoundServiceArgs psArgs = new PassRoundServiceArgs();
            psArgs.SrcMessageId = this._messageId;
            psArgs.PassRoundMessage = args;
            PassRoundServiceResult result = PassRoundServiceHelper.ReplyPassRound(this.Context, psArgs);
            if (result.IsSuccess)
            {
                var msg = ResManager.LoadKDString("回复成功！", "002406030026743", SubSystemType.WF);
                // The form closes in the callback, so it stays open until the user confirms the
                // success message.
                View.ShowMessage(msg, MessageBoxOptions.OK, t => { View.Close(); });
            }
            else
            {
                View.ShowWarnningMessage(result.ErrorMessage);
            }
        }

        private void InitMessageInfo()
        {
            Message msg = (Message)BusinessDataServiceHelper.LoadSingle(this.Context, this._messageId, Message.MessageDynamicObjectType);
            string title = msg.Title;
            // The clog is looked up by a key made from "T_WF_MESSAGE_" plus the message id.
            string clog = MessageHelper.GetMessageClog(this.Context, "T_WF_MESSAGE_" + this._messageId);
            // For example, a blank clog falls back to msg.Content, while a non-blank clog replaces
            // it.
            string content = ObjectUtils.IsNullOrEmptyOrWhiteSpace(clog) ? msg.Content : clog;

            title = ResManager.LoadKDString("回复传阅：", "002406030026744", SubSystemType.WF) + title;
            // With empty content no separator is added, so the content field stays empty.
            if (!string.IsNullOrEmpty(content))
            {
                content = " " + Environment.NewLine + ResManager.LoadKDString("------消息原文------", "002406030017437", SubSystemType.WF) + Environment.NewLine + content;
            }

            this.Model.SetValue("FTitle", title);
            this.Model.SetValue("FContent", content);

            // Sets the receiver by id to the original message's sender, so the reply goes back to
            // them by default.
            this.Model.SetItemValueByID("FReceiverId", msg.SenderId, 0);
        }
    }
}
