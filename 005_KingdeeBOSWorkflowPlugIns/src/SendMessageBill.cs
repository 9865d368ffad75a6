/*
 * Runs a message form: the open parameters set which toolbar action opened it, which mailbox it
 * belongs to and which message type it carries, and the model is then filled for viewing,
 * composing, replying, reply-all or forwarding. The reply, reply-all and forward buttons open a
 * new add-new form. It receives a prefixed title, quoted content and receivers as custom
 * parameters, using the same keys that InitMsg's "TBNEWMSG" branch reads. Sending first checks the
 * receivers, title, content and upload state. It then fills a shortened receiver display, sends
 * through the SMS service and the base platform, and closes the form; the button path also
 * broadcasts a pop-up to receivers who opted in. The _sending flag blocks a second send while one
 * is running, and it keeps AfterLoadData from updating the read status during that time.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.ServiceHelper.MainConsole;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Contracts.Repositories;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Model.Bill;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// Bill plug-in whose fields carry what OnBillInitialize learns into the load, send, move and
    /// reply handlers.
    /// </summary>
    public class SendMessageBill : AbstractBillPlugIn
    {
        /// <summary>
        /// SEC_User row of the logged-in user, loaded once at initialize; it is null when no row
        /// matches, and it is written into FSENDERID on compose, reply and send.
        /// </summary>
        private DynamicObject _currUser;
        /// <summary>
        /// True only inside a send's try block; it makes a repeated send return at once and skips
        /// the read-status update in AfterLoadData.
        /// </summary>
        private bool _sending;
        /// <summary>
        /// Mailbox the message was opened from, Drafts unless the BoxType parameter says otherwise;
        /// it is the source box for status updates and moves, and it is passed on to child forms.
        /// </summary>
        BoxType _boxType = BoxType.Drafts; 
        /// <summary>
        /// Toolbar key that opened the form; InitMsg branches on it, and the default leaves the
        /// loaded data as it is.
        /// </summary>
        string _CallFromBarItem = "TBVIEW";//调用来源
        /// <summary>
        /// Common message by default; the Message value selects workflow-message texts, broadcast
        /// type "3", the base-platform source and the receiver's message-box reminder setting.
        /// </summary>
        MsgType _msgType = MsgType.CommMessage;
        /// <summary>
        /// 初始化窗口
        /// </summary>
        /// <param name="e"></param> 
        public override void OnBillInitialize(BillInitializeEventArgs e)
        {
            base.OnBillInitialize(e);
            // Each custom parameter is optional, and a missing key keeps the field's default.
            object _curBarItemKey = ((DynamicFormOpenParameter)this.View.OpenParameter).GetCustomParameter("BarItemKey");
            if (_curBarItemKey != null)
            {
                this._CallFromBarItem = _curBarItemKey.ToString();
            }
            object _curBoxType = ((DynamicFormOpenParameter)this.View.OpenParameter).GetCustomParameter("BoxType");
            if (_curBoxType != null)
            {
                // Enum.Parse throws when the text is not a BoxType name or number; the string that
                // OpenSendMessageBill writes with _boxType.ToString() always parses back.
                this._boxType = (BoxType)Enum.Parse(typeof(BoxType), _curBoxType.ToString());
            }

            //1发送人
            OQLFilter filter = OQLFilter.CreateHeadEntityFilter(string.Format("FUSERID={0}", this.Context.UserId.ToString()));
            // Filter text for user 100 would be "FUSERID=100"; FirstOrDefault gives null when the
            // query finds no row.
            _currUser = BusinessDataServiceHelper.Load(((IDynamicFormView)this.View).Context, "SEC_User", null, filter).FirstOrDefault();

            // This local shares the field's name, so the field is reached only through this.
            object _msgType = ((DynamicFormOpenParameter)this.View.OpenParameter).GetCustomParameter("MessageType");
            if (_msgType != null)
            {
                this._msgType = (MsgType)Enum.Parse(typeof(MsgType), _msgType.ToString());
            }
        }

        /// <summary>
        /// 窗口加载
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitMsg();
        }

        /// <summary>
        /// 初始化消息
        /// </summary>
        private void InitMsg()
        {
            #region 根据消息ID获取消息内容
            // Content is loaded from message storage by id and overrides the FContent value from
            // the bill data only when it is not blank.
            string _msgContent = GetMessageClob();
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_msgContent))
            {
                this.Model.SetValue("FContent", _msgContent); //消息内容
            }
            #endregion

            // The enum is stored as its integer value, and the status is reset to 0 on every load.
            this.Model.SetValue("FTYPE", (int)this._msgType); //消息类型
            this.Model.SetValue("FSTATUS", 0); //消息状态

            #region 用于关联审批单
            // Both values link the message to an approval object and are copied only when the
            // opener supplies them.
            object _FObjectTypeId = ((DynamicFormOpenParameter)this.View.OpenParameter).GetCustomParameter("FObjectTypeId");
            if (_FObjectTypeId != null)
            {
                this.Model.SetValue("FObjectTypeId", _FObjectTypeId);
            }

            object _KeyValue = ((DynamicFormOpenParameter)this.View.OpenParameter).GetCustomParameter("KeyValue");
            if (_KeyValue != null)
            {
                this.Model.SetValue("FKeyValue", _KeyValue);
            }
            #endregion

            switch (this._CallFromBarItem)
            {
                // Viewing needs no prefill beyond the common fields above.
                case "TBVIEW":
                    break;
                case "TBNEWMSG":
                    // Server time, not the client clock, stamps a new message.
                    DateTime _systemDateTime = TimeServiceHelper.GetSystemDateTime(this.Context);
                    this.View.Model.SetValue("FCreateTime", _systemDateTime);

                    // Title, content, receivers and attachments come from the parameters that
                    // OpenSendMessageBill fills in for replies and forwards.
                    object _FTITLE = ((DynamicFormOpenParameter)this.View.OpenParameter).GetCustomParameter("FTitle");
                    if (_FTITLE != null)
                    {
                        this.Model.SetValue("FTitle", _FTITLE.ToString());
                    }

                    object _FCONTENT = ((DynamicFormOpenParameter)this.View.OpenParameter).GetCustomParameter("FContent");
                    if (_FCONTENT != null)
                    {
                        this.Model.SetValue("FContent", _FCONTENT.ToString());
                    }

                    object _FRECEIVERS = ((DynamicFormOpenParameter)this.View.OpenParameter).GetCustomParameter("FRECEIVERS");
                    if (_FRECEIVERS != null)
                    {
                        this.Model.SetValue("FRECEIVERS", _FRECEIVERS);
                    }

                    object FFileUpdate = ((DynamicFormOpenParameter)this.View.OpenParameter).GetCustomParameter("FFileUpdate");
                    if (FFileUpdate != null)
                    {
                        this.View.Model.SetValue("FFileUpdate", FFileUpdate);
                    }

                    // The sender is set last, so it is always the current user, whatever the
                    // parameters held.
                    this.View.Model.SetValue("FSENDERID", _currUser);
                    break;
                // The three reply keys work in place on the loaded original; for example, title
                // "Budget" becomes the localized reply pattern around "Budget".
                case "TBSREPLYMSG":
                case "TBREPLYMSG":
                case "TBREPLYMESSAGE":
                    #region 回复消息
                    string stitle = (string)this.Model.GetValue("FTitle");  //主题（删除主题）
                    if (!string.IsNullOrEmpty(stitle))
                    {
                        this.Model.SetValue("FTitle", string.Format(ResManager.LoadKDString("回复：{0}", "002406030017434", SubSystemType.WF), stitle));
                    }

                    string scontent = (string)this.Model.GetValue("FContent");//内容
                    if (!string.IsNullOrEmpty(scontent))
                    {
                        // Quoted content is a leading space line, a localized separator line, then
                        // the original text, so new text can be typed above the quote.
                        scontent = " " + Environment.NewLine + ResManager.LoadKDString("------消息原文------", "002406030017437", SubSystemType.WF) + Environment.NewLine + scontent;
                        this.Model.SetValue("FContent", scontent);
                    }

                    object srec = this.Model.GetValue("FSENDERID");
                    if (srec != null)
                    {
                        this.Model.SetValue("FRECEIVERS", srec);//收件人
                    }
                    this.View.Model.SetValue("FSENDERID", _currUser);//发件人

                    break;
                #endregion
                case "TBREPLYMSGALL":
                    #region 全部回复
                    string mtitle = (string)this.Model.GetValue("FTitle");  //主题（删除主题）
                    if (!string.IsNullOrEmpty(mtitle))
                    {
                        this.Model.SetValue("FTitle", string.Format(ResManager.LoadKDString("回复：{0}", "002406030017434", SubSystemType.WF), mtitle));
                    }

                    string mcontent = (string)this.Model.GetValue("FContent");//内容
                    if (!string.IsNullOrEmpty(mcontent))
                    {
                        mcontent = " " + Environment.NewLine + ResManager.LoadKDString("------消息原文------", "002406030017437", SubSystemType.WF) + Environment.NewLine + mcontent;
                        this.Model.SetValue("FContent", mcontent);
                    }

                    // Reply-all merges ids: receivers 5 and 7 with sender 9 give [5,7,9], while
                    // sender 5 gives [5,7] because duplicates are skipped.
                    object mrec = this.Model.GetValue("FRECEIVERS");
                    object mSend = this.Model.GetValue("FSENDERID");//回复全部

                    if (mrec != null && mrec is DynamicObjectCollection && ((DynamicObjectCollection)mrec).Count() > 0)
                    {
                        List<object> lst = new List<object>();
                        foreach (DynamicObject receiverRow in (DynamicObjectCollection)mrec)
                        {
                            lst.Add(receiverRow["RECEIVERS_Id"]);
                        }
                        if (mSend != null && !lst.Contains(((DynamicObject)mSend)["ID"]))
                        {
                            lst.Add(((DynamicObject)mSend)["ID"]);
                        }

                        this.Model.SetValue("FRECEIVERS", lst.ToArray());

                    }
                    else if (mSend != null)
                    {
                        this.Model.SetValue("FRECEIVERS", mSend);
                    }
                    // Overwritten only after the original sender was read above.
                    this.View.Model.SetValue("FSENDERID", _currUser);//发件人

                    break;
                #endregion
                // Forward keeps the loaded content and receivers and changes only the title
                // prefix.
                case "TBFORWARDMSG":
                    #region 转发  带出标题与内容
                    string ftitle = (string)this.Model.GetValue("FTitle");  //主题
                    if (!string.IsNullOrEmpty(ftitle))
                    {
                        this.Model.SetValue("FTitle", string.Format(ResManager.LoadKDString("转发：{0}", "002406030017440", SubSystemType.WF), ftitle));
                    }

                    break;
                #endregion
                default:
                    break;
            }
        }

        #region 根据消息ID获取消息内容
        /// <summary>
        /// Returns an empty string for a form without data; otherwise it treats the data object's
        /// first property as the message id and builds the lookup key, for example id "42" gives
        /// "T_WF_MESSAGESEND_42".
        /// </summary>
        private string GetMessageClob()
        {
            //判断此打开窗口是否是新新建的
            if (this.Model.DataObject == null)
            {
                return string.Empty;
            }
            // A blank id, as in an unsaved new message, skips the lookup and returns an empty
            // string.
            string msgID = Convert.ToString(this.Model.DataObject[0]);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(msgID))
            {
                string messageClog = MessageHelper.GetMessageClog(this.Context, string.Format("T_WF_MESSAGESEND_{0}", msgID));
                return messageClog;
            }
            return string.Empty;
        }
        #endregion

        /// <summary>
        /// 加载数据后，非发送中时设置为已读
        /// </summary>
        public override void AfterLoadData(EventArgs e)
        {
            base.AfterLoadData(e);
            object id = (this.Model as IBillModel).BillBusinessInfo.GetForm().Id;
            // The primary key of the open message is the only id passed to the status update.
            string pk = (this.Model as IBillModel).GetPKValue().ToString();
            if (!_sending)
            {
                // The status is written against _boxType, so the same message in another box is
                // not affected.
                MessageServiceHelper.UpdateMessageStatus(this.Context, new string[] { pk }, _boxType, 1);
            }

        }

        #region BarItemClick
        /// <summary>
        /// 工具栏按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            //根据button的Key进行分支  
            switch (e.BarItemKey.ToUpper())
            {
                case "TBINBOXMOVETOTRASH"://删除
                    // Moves from whatever box the form was opened in, then closes and refreshes
                    // the parent list.
                    MoveMessage(this._boxType, BoxType.Trash);
                    break;
                case "TBSREPLYMSG":
                case "TBREPLYMSG":
                case "TBREPLYMESSAGE":
                    OpenSendMessageBill(e.BarItemKey.ToUpper());
                    break;
                case "TBREPLYMSGALL":
                    OpenSendMessageBill(e.BarItemKey.ToUpper());
                    break;
                case "TBFORWARDMSG"://转发
                    OpenSendMessageBill(e.BarItemKey.ToUpper());
                    break;
                case "TBSENDMSG"://发送
                    // The toolbar send does not broadcast; only the FBTSEND button path calls
                    // CreateComMsgBroadCast.
                    this.SendMsg2();
                    break;
                default:
                    break;
            }
        }
        #endregion

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key.ToUpper())
            {
                case "FBTSEND"://发送
                    // The broadcast runs only when SendMsg2 returns true, and it reads FRECEIVERS
                    // and FTitle from this model afterwards.
                    bool isSucc= this.SendMsg2();
                    if (isSucc)
                    {
                        this.CreateComMsgBroadCast();
                    }
                    break;
                default:
                    break;
            }
        }

        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            // File controls raise "StateChanged" with the field key and JSON arguments, and these
            // drive the upload flag that SendMsg2 checks.
            if (StringUtils.EqualsIgnoreCase(e.EventName, "StateChanged"))
            {
                StateChangedCustomEvent(e.Key, e.EventArgs);
            }
        }

        //创建广播
        public void CreateComMsgBroadCast()
        {
            // Receivers are read again here; an empty value means nothing is broadcast.
            object _FRECEIVERS = this.Model.GetValue("FRECEIVERS");
            if (ObjectUtils.IsNullOrEmpty(_FRECEIVERS))
            {
                return;
            }

            LocaleValue msg = new LocaleValue(ResManager.LoadKDString("您有新的普通消息", "002406000006760", SubSystemType.WF));
            // The title becomes the broadcast body; SendMsg2 has already required it to be
            // non-empty.
            LocaleValue msgContent = new LocaleValue(this.Model.GetValue("FTitle").ToString());
            // "4" marks a common message and "3" a workflow message, each with its own localized
            // headline.
            string msgType = "4";
            if (this._msgType == MsgType.Message)
            {
                msg = new LocaleValue(ResManager.LoadKDString("您有新的流程消息", "002529030034774", SubSystemType.WF));
                msgType = "3";
            }

            // The broadcast expires six minutes after server time, for example 10:00 gives 10:06.
            DateTime expiredTime = TimeServiceHelper.GetSystemDateTime(this.Context).AddMinutes(6);//广播信息过期时间
            string jsAfterClickExpr = string.Empty;
            List<int> sendList = new List<int>();
            // Each receiver row holds a user object whose Id is parsed to int, so a row without a
            // user would throw here.
            foreach (DynamicObject item in (DynamicObjectCollection)_FRECEIVERS)
            {
                DynamicObject dybillReceiversUser = (DynamicObject)item["RECEIVERS"];
                int userId = int.Parse(dybillReceiversUser["Id"].ToString());

                var repository = RepositoryFactory.GetService<IMessageRepository>(this.Context);
                bool isRemind = false;
                // The reminder setting is checked per user and per message type; receivers 5 and
                // 7, with only 7 opted in, give sendList [7].
                if (this._msgType == MsgType.Message)
                {
                    isRemind = repository.GetIsMessageReceWindowRemind(this.Context, userId);
                }
                else
                {
                    isRemind = repository.GetIsCommonMsgWindowRemind(this.Context, userId);
                }
                if (isRemind)
                {
                    sendList.Add(userId);
                }
            }

            // The insert is skipped when no receiver wants pop-up reminders.
            if (sendList.Count > 0)
            {
                BroadcastMsgServiceHelper.BroadCastInsert(this.Context, (string)msg, (string)msgContent, msgType, expiredTime, sendList, jsAfterClickExpr, true);
            }
        }

        #region 发送信息
        /// <summary>
        /// 发送信息
        /// </summary>
        private void SendMsg()
        {
            // An older send path: it saves the form, syncs the view, sends the saved data through
            // MessageServiceHelper and closes the form.
            if (this._sending)
            {
                return;
            }
            #region 验证 加校验内容
            object _FRECEIVERS = this.Model.GetValue("FRECEIVERS");
            // Null receivers and an empty receiver collection both stop the send with an error.
            if (_FRECEIVERS == null || _FRECEIVERS is DynamicObjectCollection && ((DynamicObjectCollection)_FRECEIVERS).Count() == 0)
            {
                ((IDynamicFormView)this.View).ShowErrMessage(ResManager.LoadKDString("请选择收件人", "002406030017449", SubSystemType.WF));
                return;
            }
            string _FTitle = (string)this.Model.GetValue("FTitle"); //主题
            string _FContent = (string)this.Model.GetValue("FContent"); //内容
            if (string.IsNullOrEmpty(_FTitle)
                || string.IsNullOrEmpty(_FContent))
            {
                ((IDynamicFormView)this.View).ShowErrMessage(ResManager.LoadKDString("请填写信息内容", "002406030017452", SubSystemType.WF));
                return;
            }
            #endregion

            this.View.Model.SetValue("FSENDERID", _currUser);//发件人
            //收件人
            DynamicObjectCollection receivers = (DynamicObjectCollection)_FRECEIVERS;

            String rstr = "";
            // Joins receiver names with commas, for example "Ann" and "Bob" give "Ann,Bob", and
            // skips rows without a user object.
            foreach (DynamicObject item in receivers)
            {
                DynamicObject billReceiversUser = (DynamicObject)item["RECEIVERS"];
                if (billReceiversUser != null)
                {
                    if (rstr == "")
                    {
                        rstr = billReceiversUser["Name"].ToString();
                    }
                    else
                    {
                        rstr += "," + billReceiversUser["Name"].ToString();
                    }
                    // Stops once the text reaches 510 characters; the cut below trims any
                    // overshoot from the last appended name.
                    if (rstr.Length >= 510)
                    {
                        break;
                    }
                }
            }

            if (rstr.Length > 510)
            {
                rstr = rstr.Substring(0, 510);
            }
            this.Model.SetValue("FRECEIVERSDISP", rstr);//收件人显示

            // Set only after validation, so the early returns need no reset; finally clears it
            // even when an exception is thrown.
            this._sending = true;

            try
            {
                //调用保存操作
                this.View.InvokeFormOperation(FormOperationEnum.Save);
                //同步数据
                View.SendDynamicFormAction(View);

                MessageServiceHelper.SendMessage(this.Context, this.Model.DataObject);
                this.View.ParentFormView.ShowMessage(ResManager.LoadKDString("发送成功", "002406030017455", SubSystemType.WF));
                this.View.InvokeFormOperation(FormOperationEnum.Close);
            }
            finally
            {
                this._sending = false;
            }
        }
        #endregion

        #region SendMsg2
        /// <summary>
        /// 发送信息
        /// </summary>
        private bool SendMsg2()
        {
            // A send already in progress makes this return false without any message.
            if (this._sending)
            {
                return false;
            }
            #region 验证 加校验内容
            object _FRECEIVERS = this.Model.GetValue("FRECEIVERS");
            if (_FRECEIVERS == null || _FRECEIVERS is DynamicObjectCollection && ((DynamicObjectCollection)_FRECEIVERS).Count() == 0)
            {
                ((IDynamicFormView)this.View).ShowErrMessage(ResManager.LoadKDString("请选择收件人", "002406030017449", SubSystemType.WF));
                return false;
            }
            string _FTitle = (string)this.Model.GetValue("FTitle"); //主题
            string _FContent = (string)this.Model.GetValue("FContent"); //内容
            if (string.IsNullOrEmpty(_FTitle)
                || string.IsNullOrEmpty(_FContent))
            {
                ((IDynamicFormView)this.View).ShowErrMessage(ResManager.LoadKDString("请填写信息内容", "002406030017452", SubSystemType.WF));
                return false;
            }
            #endregion

            // The upload flag is set by BeginFileUpload and EndFileUpload from
            // StateChangedCustomEvent; sending during an upload could miss the attachment.
            BillModel thisModel = this.Model as BillModel;
            if (thisModel != null)
            {
                if (thisModel.IsFileUploading)
                {
                    ((IDynamicFormView)this.View).ShowErrMessage(ResManager.LoadKDString("文件正在上传中，请稍后发送", "002406000008438", SubSystemType.WF));
                    return false;
                }
            }

            // The sender is forced to the current user whatever the reply prefill left in it.
            this.View.Model.SetValue("FSENDERID", _currUser);//发件人
            //收件人
            DynamicObjectCollection receivers = (DynamicObjectCollection)_FRECEIVERS;

            // Same 510-character receiver display as in SendMsg.
            String rstr = "";
            foreach (DynamicObject item in receivers)
            {
                DynamicObject billReceiversUser = (DynamicObject)item["RECEIVERS"];
                if (billReceiversUser != null)
                {
                    if (rstr == "")
                    {
                        rstr = billReceiversUser["Name"].ToString();
                    }
                    else
                    {
                        rstr += "," + billReceiversUser["Name"].ToString();
                    }
                    if (rstr.Length >= 510)
                    {
                        break;
                    }
                }
            }

            if (rstr.Length > 510)
            {
                rstr = rstr.Substring(0, 510);
            }
            this.Model.SetValue("FRECEIVERSDISP", rstr);//收件人显示

            this._sending = true;

            try
            {
                // The entity wraps the current data object; a non-empty string KeyValue parameter
                // replaces its key value, and the as cast ignores a value of any other type.
                var msgEntity = new MessageSend(this.Model.DataObject);

                // 对接消息
                string keyValue = ((DynamicFormOpenParameter)this.View.OpenParameter).GetCustomParameter("KeyValue") as string;
                if (!string.IsNullOrEmpty(keyValue))
                {
                    msgEntity.KeyValue = keyValue;
                }

                // The base-platform push, success message and close happen only when the SMS
                // service reports success.
                if (SMSServiceHelper.SendMessage(this.Context, msgEntity, true))
                {
                    // 对接基础平台
                    var bSourceNumber = this._msgType == MsgType.Message ? BPMsgSourceNumber.MessageBox : BPMsgSourceNumber.CommonMsg;
                    // A second MessageSend is built from the same data object, so it does not
                    // carry the KeyValue override set on msgEntity.
                    var models = new List<MessageSend>() { new MessageSend(this.Model.DataObject) };
                    MessageServiceHelper.SendSimpleMessageByBasicPlatform(this.Context, bSourceNumber, models);

                    this.View.ParentFormView.ShowMessage(ResManager.LoadKDString("发送成功", "002406030017455", SubSystemType.WF));

                    // The changed flag is cleared before closing, so the close does not treat the
                    // sent form as holding unsaved edits.
                    this.Model.DataChanged = false;
                    this.View.InvokeFormOperation(FormOperationEnum.Close);
                }
            }
            finally
            {
                this._sending = false;
            }
            return true;
        }
        #endregion

        #region 消息移动
        /// <summary>
        /// 消息转移功能
        /// </summary>
        /// <param name="fromBoxType"></param>
        /// <param name="toBoxType"></param>
        private void MoveMessage(BoxType fromBoxType, BoxType toBoxType)
        {

            // Wraps the single primary key in a list, as MoveMessageBetweenBox expects.
            string pk = (this.Model as IBillModel).GetPKValue().ToString();
            List<string> mid = new List<string>() { pk };
            MessageServiceHelper.MoveMessageBetweenBox(this.Context, mid, fromBoxType, toBoxType);
            // The form is closed before the parent is refreshed, so the list reloads without the
            // moved message.
            this.View.Close();
            if (this.View.ParentFormView != null)
            {
                this.View.ParentFormView.Refresh();
            }
        }
        #endregion

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // A form without a parent has nothing to refresh.
            if (this.View.ParentFormView == null)
            {
                return;
            }
            this.View.ParentFormView.Refresh();
            var parentView = this.View.ParentFormView;
            // Pushes the parent's pending actions to the client, so the refreshed list shows up.
            View.SendDynamicFormAction(parentView);
        }

        //打开SendMessageBill：1回复（收件人为发件人）；2全部回复（收件人为发件人）,3转发（没有收件人）
        public void OpenSendMessageBill(string barItemKey)
        {
            //编辑状态下可编辑
            if (((DynamicFormOpenParameter)this.View.OpenParameter).Status != OperationStatus.EDIT)
            {
                return;
            }

            #region 创建发送消息窗口

            BillShowParameter showParam = new BillShowParameter();
            showParam.PageId = Guid.NewGuid().ToString();
            showParam.FormId = WFBillConst.MessageOutboxBill;
            showParam.Status = OperationStatus.ADDNEW;
            showParam.OpenStyle.ShowType = ShowType.Floating;
            showParam.CustomParams.Add("BoxType", this._boxType.ToString());
            // The child always gets "TBNEWMSG", so its InitMsg uses the new-message branch, and
            // the title and content are prefixed and quoted here instead.
            showParam.CustomParams.Add("BarItemKey", "TBNEWMSG");


            string title;
            string content;

            // A null or empty title or content is left out of the parameters, so the child keeps
            // its own defaults.
            if (this.Model.GetValue("FTitle") != null)
            {
                title = (string)this.Model.GetValue("FTitle");
                if (!string.IsNullOrEmpty(title))
                {
                    showParam.CustomParams.Add("FTitle", string.Format(ResManager.LoadKDString("回复：{0}", "002406030017434", SubSystemType.WF), title));
                }
            }

            if (this.Model.GetValue("FContent") != null)
            {
                content = (string)this.Model.GetValue("FContent");
                if (!string.IsNullOrEmpty(content))
                {
                    content = " " + Environment.NewLine + ResManager.LoadKDString("------消息原文------", "002406030017437", SubSystemType.WF) + Environment.NewLine + content;
                    showParam.CustomParams.Add("FContent", content);
                }
            }
            switch (barItemKey)
            {
                case "TBFORWARDMSG":
                    //转发 没有收件人
                    break;
                case "TBREPLYMSG":
                case "TBREPLYMESSAGE":
                case "TBSREPLYMSG":
                    #region 回复当前收件人
                    // Reply passes the original sender object as the only receiver.
                    if (this.Model.GetValue("FSENDERID") != null)
                    {
                        object rec = this.Model.GetValue("FSENDERID");
                        if (rec != null)
                        {
                            showParam.CustomComplexParams.Add("FRECEIVERS", rec);//收件人
                        }
                    }
                    break;
                #endregion
                case "TBREPLYMSGALL":
                    #region 全部回复
                    // The current receivers and the original sender are all passed as receivers.
                    if (this.Model.GetValue("FSENDERID") != null || this.Model.GetValue("FRECEIVERS") != null)
                    {
                        object srec = this.Model.GetValue("FSENDERID");//回复全部
                        object arec = this.Model.GetValue("FRECEIVERS");
                        // Builds the same merged id list as InitMsg's reply-all branch, for
                        // example [5,7] plus sender 9 gives [5,7,9]; an empty list passes no
                        // receivers.
                        List<object> ids = new List<object>();
                        if (arec is DynamicObjectCollection)
                        {
                            foreach (DynamicObject item in (DynamicObjectCollection)arec)
                            {
                                ids.Add(item["RECEIVERS_Id"]);
                            }
                        }
                        if (srec != null && !ids.Contains(((DynamicObject)srec)["ID"]))
                        {
                            ids.Add(((DynamicObject)srec)["ID"]);
                        }
                        if (ids.Count > 0)
                        {
                            showParam.CustomComplexParams.Add("FRECEIVERS", ids.ToArray());//收件人
                        }
                    }

                    break;
                #endregion

                default:
                    break;
            }
            // The child is shown as a floating form, and this form stays open.
            this.View.ShowForm(showParam);

            #endregion

        }

        /// <summary>
        /// Acts only on fields that are file-upload fields and on non-blank JSON arguments that
        /// contain "State".
        /// </summary>
        private void StateChangedCustomEvent(string key, string eventArgs)
        {
            FileUpdateField fileUpdateField = (this.View as IDynamicFormView).BillBusinessInfo.GetField(key) as FileUpdateField;
            if (fileUpdateField == null)
                return;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(eventArgs))
                return;
            JSONObject jsonObject = KDObjectConverter.DeserializeObject<JSONObject>(eventArgs);
            if (jsonObject == null || (!jsonObject.ContainsKey("State")))
                return;
            int num;
            // A non-integer State is ignored; 0 starts the upload flag, 2 or 3 ends it, and any
            // other number leaves it unchanged.
            if (int.TryParse(ObjectUtils.GetString(jsonObject["State"]), out num))
            {
                if (num == 0)
                    (this.Model as IDynamicFormModelService).BeginFileUpload();
                else if ((num == 2) || (num == 3))
                    (this.Model as IDynamicFormModelService).EndFileUpload();
            }
        }
    }

}
