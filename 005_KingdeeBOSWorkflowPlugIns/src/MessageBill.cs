/*
 * Drives a message viewing bill. On open it reads the box and message type it was opened with.
 * After load it updates the message's status in that box, removes the message from the broadcast
 * list, fills in the body text and, for messages tied to a sent message, fills in the receiver
 * list from the outbox record. Toolbar clicks move the message between boxes, open a new outbox
 * bill prefilled for reply, reply-all or forward, or open the business bill the message refers to.
 * The box type read at initialization steers the status update, the moves, the body lookup and the
 * BoxType passed to the new bill. Reply-all draws its receiver list from the MessageSend built
 * during load.
 */
using System;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Model;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [HotUpdate]
    public class MessageBill : AbstractBillPlugIn
    {
        /// <summary>
        /// These defaults apply when the opener passes no BoxType or MessageType: inbox and
        /// EmailTask.
        /// </summary>
        private BoxType _boxType = BoxType.Inbox;
        private string _CallFromBarItem = "TBVIEW";
        private MsgType _msgType = MsgType.EmailTask;
        /// <summary>
        /// Set in AfterLoadData only when the outbox record for FSENDMSGID is found; while it is
        /// null, reply-all addresses only the sender.
        /// </summary>
        private MessageSend _msgSend;

        public override void OnBillInitialize(BillInitializeEventArgs e)
        {
            base.OnBillInitialize(e);
            // 邮箱类型，是收件箱还是发件箱
            object boxType = this.View.OpenParameter.GetCustomParameter("BoxType");
            if (boxType != null)
            {
                // Enum.Parse accepts a member name or a numeric string and throws on anything
                // else, so an unknown value stops initialization.
                _boxType = (BoxType)Enum.Parse(typeof(BoxType), boxType.ToString());
            }
            if (this.View.ParentFormView != null)
            {
                // Taken from the parent view's open parameters; the default TBVIEW stays when
                // there is no parent or no value.
                object barItemKey = this.View.ParentFormView.OpenParameter.GetCustomParameter("BarItemKey");
                if (barItemKey != null)
                {
                    _CallFromBarItem = barItemKey.ToString();
                }
            }
            // 接收消息类型
            object msgType = this.View.OpenParameter.GetCustomParameter("MessageType");
            if (msgType != null)
            {
                _msgType = (MsgType)Enum.Parse(typeof(MsgType),msgType.ToString());
            }
        }


        public override void AfterLoadData(EventArgs e)
        {
            base.AfterLoadData(e);
            string messageBillFormId = (this.Model as IBillModel).BillBusinessInfo.GetForm().Id;
            string messageId = (this.Model as IBillModel).GetPKValue().ToString();
            // Writes status 1 for this message in the box it was opened from, every time data is
            // loaded.
            MessageServiceHelper.UpdateMessageStatus(this.Context, new string[] { messageId }, this._boxType, 1);
            MessageServiceHelper.DeleteMsgInBroadCastMsg(this.Context, messageId);
            // The body is read separately from the message record and replaces FContent only when
            // it is non-blank, so an empty lookup keeps the loaded value.
            string content = GetMessageClob();
            if (!content.IsNullOrEmptyOrWhiteSpace())
            {
                this.Model.SetValue("FContent", content);
            }
            string sendMsgId = (string)this.Model.GetValue("FSENDMSGID");
            if (!string.IsNullOrEmpty(sendMsgId))
            {
                // Single quotes in the ID are doubled before it goes inside the quoted OQL
                // literal; only the first matching outbox record is used.
                OQLFilter filter = OQLFilter.CreateHeadEntityFilter("FMessageId='" + sendMsgId.Replace("'", "''") + "'");
                DynamicObject outbox = BusinessDataServiceHelper.Load(View.Context, WFBillConst.MessageOutboxBill, null, filter).FirstOrDefault();
                if (outbox != null)
                {
                    _msgSend = new MessageSend(outbox);
                    // FRECEIVERLIST shows the display form of the outbox receivers, while
                    // reply-all later uses the ID list of the same object.
                    this.Model.SetValue("FRECEIVERLIST", _msgSend.ReceiversDisplayList);
                }
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Keys are compared in upper case, and the upper-cased key is also what
            // OpenSendMessageBill switches on; keys not listed get only the base handling.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBTRASHMOVETOINBOX":
                    // Both moves use the box read at initialization as the source, not one implied
                    // by the item key.
                    MoveMessage(this._boxType, BoxType.Inbox);
                    break;
                case "TBINBOXMOVETOTRASH":
                    MoveMessage(this._boxType, BoxType.Trash);
                    break;
                case "TBREPLYMSG":
                case "TBSREPLYMSG":
                case "TBREPLYMESSAGE":
                    OpenSendMessageBill(e.BarItemKey.ToUpper());
                    break;
                case "TBREPLYMSGALL":
                    OpenSendMessageBill(e.BarItemKey.ToUpper());
                    break;
                case "TBFORWARDMSG":
                    OpenSendMessageBill(e.BarItemKey.ToUpper());
                    break;
                case "TBVIEWBILL":
                    this.ShowBill();
                    break;
            }
        }

        /// <summary>
        /// The message is moved by its primary key, this bill is closed, and the parent is
        /// refreshed so its list reflects the move.
        /// </summary>
        private void MoveMessage(BoxType fromBoxType, BoxType toBoxType)
        {
            string messageId = (this.Model as IBillModel).GetPKValue().ToString();
            MessageServiceHelper.MoveMessageBetweenBox(this.Context, new string[] { messageId }, fromBoxType, toBoxType);
            this.View.Close();
            if (this.View.ParentFormView != null)
            {
                this.View.ParentFormView.Refresh();
            }
        }
       

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // Refreshes the parent on every close that has a parent, then passes the parent view
            // to SendDynamicFormAction.
            if (this.View.ParentFormView != null)
            {
                this.View.ParentFormView.Refresh();
                IDynamicFormView pageView = this.View.ParentFormView;
                this.View.SendDynamicFormAction(pageView);
            }
        }

        /// <summary>
        /// Opens a new outbox bill in add-new mode inside the container, prefilled from this
        /// message according to the upper-cased bar item key; a fresh GUID page ID gives each click
        /// its own page.
        /// </summary>
        public void OpenSendMessageBill(string barItemKey)
        {
            // 启动表单的参数
            BillShowParameter showParameter = new BillShowParameter();
            showParameter.PageId = Guid.NewGuid().ToString();
            showParameter.FormId = WFBillConst.MessageOutboxBill;
            showParameter.Status = OperationStatus.ADDNEW;
            showParameter.OpenStyle.ShowType = ShowType.InContainer;
            showParameter.CustomParams.Add("BoxType", this._boxType.ToString());
            // BarItemKey is fixed to TBNEWMSG whatever item was clicked; the clicked action shows
            // only in the prefilled values.
            showParameter.CustomParams.Add("BarItemKey", "TBNEWMSG");
            if (_msgType == MsgType.EmailTask)
            {
                showParameter.CustomParams.Add("MessageType", MsgType.EmailTask.ToString());
            }
            else
            {
                showParameter.CustomParams.Add("MessageType", _msgType.ToString());
            }

            // Passes the FObjectTypeId field value object itself as a complex parameter, not a
            // string.
            showParameter.CustomComplexParams.Add("FObjectTypeId", this.Model.GetValue("FObjectTypeId"));
            switch (barItemKey)
            {
                case "TBSREPLYMSG":
                case "TBREPLYMSG":
                case "TBREPLYMESSAGE":
                    // Example: title Meeting becomes the localized Reply: Meeting; an empty or
                    // null title adds no FTitle key.
                    if (this.Model.GetValue("FTitle") != null)
                    {
                        string titleReply = (string)this.Model.GetValue("FTitle");
                        if (!string.IsNullOrEmpty(titleReply))
                            showParameter.CustomParams.Add("FTitle", string.Format(ResManager.LoadKDString("回复：{0}", "002406030017434", SubSystemType.AUT, new object[0]), titleReply));
                    }
                    if (this.Model.GetValue("FContent") != null)
                    {
                        string contentReply = (string)this.Model.GetValue("FContent");
                        if (!string.IsNullOrEmpty(contentReply))
                        {
                            // The original body goes under a leading space, a line break and a
                            // localized separator line, so new text can be typed above it.
                            contentReply = " " + Environment.NewLine + ResManager.LoadKDString("------消息原文------", "002406030017437", SubSystemType.AUT, new object[0]) + Environment.NewLine + contentReply;
                            showParameter.CustomParams.Add("FContent", contentReply);
                        }
                    }
                    if (this.Model.GetValue("FSENDERID") != null)
                    {
                        var sender = this.Model.GetValue("FSENDERID");
                        if (sender != null)
                        {
                            // Reply addresses only the sender and passes the sender field value
                            // object as it is.
                            showParameter.CustomComplexParams.Add("FRECEIVERS", sender);
                        }
                    }
                    break;
                case "TBREPLYMSGALL":
                    if (this.Model.GetValue("FTitle") != null)
                    {
                        string titleReply = (string)this.Model.GetValue("FTitle");
                        if (!string.IsNullOrEmpty(titleReply))
                            showParameter.CustomParams.Add("FTitle", string.Format(ResManager.LoadKDString("回复：{0}", "002406030017434", SubSystemType.AUT, new object[0]), titleReply));
                    }
                    if (this.Model.GetValue("FContent") != null)
                    {
                        string contentReply = (string)this.Model.GetValue("FContent");
                        if (!string.IsNullOrEmpty(contentReply))
                        {
                            contentReply = " " + Environment.NewLine + ResManager.LoadKDString("------消息原文------", "002406030017437", SubSystemType.AUT, new object[0]) + Environment.NewLine + contentReply;
                            showParameter.CustomParams.Add("FContent", contentReply);
                        }
                    }
                    // Reply-all uses the outbox ID list only when the outbox was found and its
                    // display text is non-empty; otherwise it falls back to the sender field
                    // alone.
                    if (_msgSend != null && !string.IsNullOrEmpty(_msgSend.ReceiversDisp))
                    {
                        string receiverList = _msgSend.ReceiversIdList;
                        if (this.Model.GetValue("FSENDERID") != null)
                        {
                            var senderObj = ((DynamicObject)this.Model.GetValue("FSENDERID"))["ID"];
                            if (senderObj != null)
                            {
                                string sender = senderObj.ToString();
                                // Example: IDs u1,u2 with sender u3 give u1,u2,u3, while sender u2
                                // leaves u1,u2; the result is passed as a string array, unlike the
                                // single object passed by reply.
                                if (!receiverList.Split(',').Contains(sender))
                                {
                                    receiverList = receiverList + "," + sender;
                                }
                            }
                        }
                        showParameter.CustomComplexParams.Add("FRECEIVERS", receiverList.Split(','));
                    }
                    else if (this.Model.GetValue("FSENDERID") != null)
                    {
                        showParameter.CustomComplexParams.Add("FRECEIVERS", this.Model.GetValue("FSENDERID"));
                    }
                    break;
                case "TBFORWARDMSG":
                    // Forward sets no receivers; the title gets the localized forward prefix and
                    // the attachment field is passed as a string under FFileUpdate.
                    if (this.Model.GetValue("FTitle") != null)
                    {
                        string titleReply = (string)this.Model.GetValue("FTitle");
                        if (!string.IsNullOrEmpty(titleReply))
                            showParameter.CustomParams.Add("FTitle", string.Format(ResManager.LoadKDString("转发：{0}", "002406030017440", SubSystemType.AUT, new object[0]), titleReply));
                    }
                    if (this.Model.GetValue("FContent") != null)
                    {
                        string contentReply = (string)this.Model.GetValue("FContent");
                        if (!string.IsNullOrEmpty(contentReply))
                        {
                            contentReply = " " + Environment.NewLine + ResManager.LoadKDString("------消息原文------", "002406030017437", SubSystemType.AUT, new object[0]) + Environment.NewLine + contentReply;
                            showParameter.CustomParams.Add("FContent", contentReply);
                        }
                    }
                    var _fileUpdate = this.Model.GetValue("FFileUpdate");
                    if (_fileUpdate != null)
                    {
                        showParameter.CustomParams.Add("FFileUpdate", _fileUpdate.ToString());
                    }
                    break;
            }
            View.ShowForm(showParameter);
        }

        /// <summary>
        /// Opens the business bill the message refers to in a new window, using the object type ID,
        /// the key value and the numeric TYPE cast to MsgType.
        /// </summary>
        private void ShowBill()
        {
            DynamicObject dataObject = this.Model.DataObject;
            string objectType = (string)dataObject["ObjectTypeId_Id"];
            string pkValue = (string)dataObject["KeyValue"];
            MsgType msgType = (MsgType)Convert.ToInt32(dataObject["TYPE"]);
            WorkflowPlugInHelper.OpenBillWindow(View, objectType, pkValue, msgType, ShowType.NewWindow);
        }

        /// <summary>
        /// Looks up the body by a key built from a table-name prefix plus a message ID; returns an
        /// empty string when there is no data object or no ID.
        /// </summary>
        private string GetMessageClob()
        {
            if (this.Model.DataObject == null)
            {
                return string.Empty;
            }
            // The message ID is taken from the data object's first property.
            string messageId = ObjectUtils.Object2String(this.Model.DataObject[0]);
            string messageClobTableName = "T_WF_MESSAGE_";
            if (this._boxType == BoxType.Trash)
            {
                // In the trash, MoveFrom 0 keeps T_WF_MESSAGE_ and any other value switches to
                // T_WF_MESSAGESEND_. Example: MoveFrom 1 with SENDMSGID s9 gives the key
                // T_WF_MESSAGESEND_s9.
                messageClobTableName = ObjectUtils.Object2String(this.Model.DataObject["MoveFrom"]) == "0" ? "T_WF_MESSAGE_" : "T_WF_MESSAGESEND_";
                string sendmsgId = ObjectUtils.Object2String(this.Model.DataObject["SENDMSGID"]);
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sendmsgId))
                {
                    string content = MessageHelper.GetMessageClog(base.Context, messageClobTableName + sendmsgId);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
                    {
                        return content;
                    }
                }
            }
            // A blank result from the send-ID lookup falls through to here, and the lookup by the
            // message's own ID keeps the prefix chosen above.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(messageId))
            {
                return string.Empty;
            }
            return MessageHelper.GetMessageClog(base.Context, messageClobTableName + messageId);
        }
    }
}
