/*
 * Opens the forms used to view, reply to, forward and circulate workflow messages from a message
 * list view. ViewMessage gets the target form from BuildViewMessageParameter, which for inbox
 * items checks whether the message is a pass-round record. SendMessage routes each request. New
 * messages, or requests with no source id, go to SendNormalMessage. For a pass-round source, a
 * reply-to-circulation record is blocked, forward goes to ContinuePassRound and anything else to
 * ReplyPassRound. SendNormalMessage loads the source message and prefills an outbox bill from its
 * title, its long content (read through GetMessageClog), its sender and its recipients. No state
 * is kept between calls.
 */
using System;
using System.Linq;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 消息帮助类
    /// </summary>
    internal static class MessageHelper
    {
        /// <summary>
        /// 查看信件消息
        /// </summary>
        public static void ViewMessage(IDynamicFormView view, BoxType boxType, MsgType msgType, string barItemKey, string messageId)
        {
            // Only FormId, and for pass-round inbox items a "msgtype" parameter, come from the
            // builder; the rest of the parameter is filled here.
            BillShowParameter parameter = BuildViewMessageParameter(view.Context, boxType, messageId);
            // A new GUID on every call gives each opened message its own page instead of reusing
            // one.
            parameter.PageId = Guid.NewGuid().ToString();
            parameter.PKey = messageId;
            // The existing record keyed by messageId is opened in edit status rather than created.
            parameter.Status = OperationStatus.EDIT;
            parameter.OpenStyle.ShowType = ShowType.Floating;
            parameter.CustomParams.Add("BoxType", boxType.ToString());
            parameter.CustomParams.Add("BarItemKey", barItemKey);
            // Trash items get no MessageType parameter; every other box passes the message type as
            // its enum name.
            if (boxType !=  BoxType.Trash)
            {
                parameter.CustomParams.Add("MessageType", msgType.ToString());
            }
            // Pass-round messages switch to a fixed layout id; other types keep the form's default
            // layout.
            if  (msgType == MsgType.PassRound)
            {
                parameter.LayoutId = "531f82ec-e011-429b-b46f-80233c4c0df5";//传阅消息
            }
            view.ShowForm(parameter);
        }

        /// <summary>
        /// 发送信件消息
        /// </summary>
        public static void SendMessage(IDynamicFormView view, BoxType boxType, MsgType msgType, string barItemKey, string srcMessageId)
        {
            // The comparison ignores case. Without a source id there is nothing to build a reply
            // on, so a plain new message is opened and srcMessageId is handed on unchanged.
            if (barItemKey.EqualsIgnoreCase("tbNewMsg")//发送消息菜单
                || string.IsNullOrWhiteSpace(srcMessageId))
            {
                SendNormalMessage(view, boxType, msgType, barItemKey, srcMessageId);
                return;
            }
            //基于原始消息判断是否传阅消息
            var passRoundMsg = PassRoundServiceHelper.LoadPassRoundMessage(view.Context, srcMessageId);
            if (passRoundMsg == null)
            {
                SendNormalMessage(view, boxType, msgType, barItemKey, srcMessageId);
                return;
            }

            //判断传阅消息回复、转发。如果是传阅的回复消息，则不能回复和转发
            if (passRoundMsg.MsgType == Convert.ToString((int)MsgType.PassRound))
            {
                // Only a notice is shown and no form is opened.
                var content = ResManager.LoadKDString("传阅回复消息，不允许转发、回复！", "002406030027009"
                    , SubSystemType.BOS);
                view.ShowMessage(content, MessageBoxType.Notice);
                return;
            }
            // Forward restarts circulation from this message. Every other key, including the reply
            // and reply-all variants, falls through to ReplyPassRound.
            if (barItemKey.EqualsIgnoreCase("tbForwardMsg"))//转发菜单
            {
                ContinuePassRound(view, srcMessageId);//继续传阅
                return;
            }
            ReplyPassRound(view, srcMessageId);//回复传阅
        }

        /// <summary>
        /// 继续传阅，回复意见继续传阅
        /// </summary>
        public static void ContinuePassRound(IDynamicFormView view, string messageId)
        {
            // Only the message id is passed; the pass-round start form has to load everything else
            // from it.
            var param = new DynamicFormShowParameter();
            param.FormId = "WF_StartPassRound";
            param.CustomParams.Add("messageId", messageId);
            view.ShowForm(param);

        }

        /// <summary>
        /// 回复传阅
        /// </summary>
        public static void ReplyPassRound(IDynamicFormView view, string messageId)
        {
            // Same shape as ContinuePassRound, but it targets the reply form.
            var param = new DynamicFormShowParameter();
            param.FormId = "WF_ReplyPassRound";
            param.CustomParams.Add("messageId", messageId);
            view.ShowForm(param);
        }

        /// <summary>
        /// 发送普通消息
        /// </summary>
        public static void SendNormalMessage(IDynamicFormView view, BoxType boxType, MsgType msgType, string barItemKey, string srcMessageId)
        {
            // Replies and forwards are always new outbox bills in add-new status, opened in a main
            // tab.
            var billShowParameter = new BillShowParameter();//发送消息
            billShowParameter.PageId = Guid.NewGuid().ToString();
            billShowParameter.FormId = WFBillConst.MessageOutboxBill;
            billShowParameter.Status = OperationStatus.ADDNEW;
            billShowParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            billShowParameter.CustomParams.Add("BoxType", boxType.ToString());
            // BarItemKey is always sent as "TBNEWMSG"; the incoming key only steers the prefilling
            // in the switch below.
            billShowParameter.CustomParams.Add("BarItemKey", "TBNEWMSG");
            // Both branches store the same text, because for a pass-round type msgType.ToString()
            // equals MsgType.PassRound.ToString().
            if (msgType == MsgType.PassRound)
            {
                billShowParameter.CustomParams.Add("MessageType", MsgType.PassRound.ToString());
            }
            else
            {
                billShowParameter.CustomParams.Add("MessageType", msgType.ToString());
            }
            DynamicObject orgMessage = null;
            if (srcMessageId != null)
            {
                // The source is loaded with the current view's own business object type, so
                // srcMessageId must be a key of the bill this view shows. A null id leaves
                // orgMessage null, and every prefill below is then skipped.
                orgMessage = BusinessDataServiceHelper.LoadSingle(view.Context, srcMessageId, view.BillBusinessInfo.GetDynamicObjectType(), null);
            }
            //消息标题
            string title = string.Empty;
            //消息原文
            string msgContent = string.Empty;
            //消息内容
            string content = string.Empty;
            if (orgMessage != null)
            {
                title = ObjectUtils.Object2String(orgMessage["Title"]);
                msgContent = ObjectUtils.Object2String(orgMessage["Content"]);

                // Long message bodies sit in the clob table under "T_WF_MESSAGE_" plus the value
                // of the object's first property. When that row is missing or blank, the plain
                // Content field is used instead.
                content = GetMessageClog(view.Context, "T_WF_MESSAGE_" + ObjectUtils.Object2String(orgMessage[0]));
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
                {
                    content = msgContent;
                }
                if (orgMessage["ObjectTypeId"] != null)
                {
                        // This is passed as a complex parameter, so the opened form receives the
                        // value object itself and not its string form.
                        billShowParameter.CustomComplexParams.Add("FObjectTypeId",orgMessage["ObjectTypeId"]);
                }
                
            }

            // The keys matched here are upper case; the bar item key is upper-cased first, matching
            // the case-insensitive checks in SendMessage.
            switch (barItemKey == null ? null : barItemKey.ToUpperInvariant())
            {
                case "TBREPLYMSG":
                case "TBREPLYMESSAGE":
                case "TBSREPLYMSG"://回复
                    {
                        // The title gets a localized reply prefix; an empty title leaves FTitle
                        // unset.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(title))
                        {
                            billShowParameter.CustomParams.Add("FTitle", string.Format(ResManager.LoadKDString("回复：{0}", "002406030017434",SubSystemType.BOS),title));
                        }
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
                        {
                            // The quoted text starts with a space and a line break, so the new
                            // text typed at the top sits above a separator line and the original
                            // body.
                            content = " " + Environment.NewLine + ResManager.LoadKDString("------消息原文------", "002406030017437", SubSystemType.BOS) + Environment.NewLine + content;
                            billShowParameter.CustomParams.Add("FContent", content);
                        }
                        // The sender of the source message becomes the sole recipient of a plain
                        // reply. The inner null check repeats the outer one.
                        if (orgMessage != null && orgMessage["SENDERID"] != null)
                        {
                            var receiver = orgMessage["SENDERID"];
                            if (receiver != null)
                            {
                                billShowParameter.CustomComplexParams.Add("FRECEIVERS", receiver);
                            }
                        }
                        if (orgMessage != null && orgMessage["KeyValue"] != null)
                        {
                            // An empty KeyValue leaves the switch early. That has the same effect
                            // as skipping the add, because this is the last step of the case.
                            var keyValue = (string)orgMessage["KeyValue"];
                            if (string.IsNullOrEmpty(keyValue))
                            {
                                break;
                            }
                            billShowParameter.CustomParams.Add("KeyValue", keyValue);
                        }
                    }
                    break;
                // Reply-all rebuilds the recipient list from the outbox record the source message
                // was sent from.
                case "TBREPLYMSGALL":
                 {
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(title))
                        {
                            billShowParameter.CustomParams.Add("FTitle", string.Format(ResManager.LoadKDString("回复：{0}", "002406030017434", SubSystemType.BOS), title));
                        }
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
                        {
                            content = " " + Environment.NewLine + ResManager.LoadKDString("------消息原文------", "002406030017437", SubSystemType.BOS) + Environment.NewLine + content;
                            billShowParameter.CustomParams.Add("FContent", content);
                        }       
                        MessageSend sendMessage = null;
                        // SENDMSGID links the received copy to the outbox record. Single quotes
                        // are doubled before the id is embedded in the filter text.
                        var msgId = orgMessage != null ? (string)orgMessage["SENDMSGID"] : null;
                        if (!string.IsNullOrEmpty(msgId))
                        {
                            var filter = OQLFilter.CreateHeadEntityFilter(string.Format("FMessageId='{0}'", msgId.Replace("'", "''")));
                            // Only the first matching outbox record is used.
                            var sendMsg = BusinessDataServiceHelper.Load(view.Context, WFBillConst.MessageOutboxBill,null, filter).FirstOrDefault();
                            if (sendMsg != null)
                            {
                                sendMessage = new MessageSend(sendMsg);
                            }
                        }
                        // ReceiversIdList is comma-separated text. The sender id is appended only
                        // when the text does not already contain it; for example, "3,7" with
                        // sender "9" becomes "3,7,9".
                        if (sendMessage != null && !string.IsNullOrEmpty(sendMessage.ReceiversIdList))
                        {
                            var receiver = sendMessage.ReceiversIdList;
                            // orgMessage is non-null here, because sendMessage can only be set
                            // from an id read off orgMessage.
                            if (orgMessage["SENDERID"] != null)
                            {
                                // SENDERID holds a related object, and its "ID" property supplies
                                // the sender's id.
                                var fid = ((DynamicObject)orgMessage["SENDERID"])["ID"];
                                if (fid != null)
                                {
                                    var senderId = fid.ToString();
                                    if (receiver.IndexOf(senderId) == -1)
                                    {
                                        receiver = receiver + "," + senderId; 
                                    }
                                }
                            }
                           // Reply-all passes an array of id strings as FRECEIVERS, while the
                           // other paths pass the sender object.
                           var list = receiver.Split(',');
                            {
                                billShowParameter.CustomComplexParams.Add("FRECEIVERS", list);
                            }
                        }
                        else if (orgMessage != null && orgMessage["SENDERID"] != null)
                        {
                            // This fallback covers a missing outbox record or an empty recipient
                            // list: the reply goes to the sender alone.
                            var receiver = orgMessage["SENDERID"];
                            if (receiver != null)
                            {
                                billShowParameter.CustomComplexParams.Add("FRECEIVERS", receiver);
                            }
                        }
                        if (orgMessage != null && orgMessage["KeyValue"] != null)
                        {
                            var keyValue = (string)orgMessage["KeyValue"];
                            if (string.IsNullOrEmpty(keyValue))
                            {
                                break;
                            }
                            billShowParameter.CustomParams.Add("KeyValue", keyValue);
                        }
                    }
                    break;
                // Forward sets no recipients. It carries the title, the quoted body, the
                // attachment value and KeyValue.
                case  "TBFORWARDMSG"://转发
                    {
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(title))
                        {
                            billShowParameter.CustomParams.Add("FTitle", string.Format(ResManager.LoadKDString("转发：{0}", "002406030017440", SubSystemType.BOS), title));
                        }
     
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(content))
                        {
                            content = " " + Environment.NewLine + ResManager.LoadKDString("------消息原文------", "002406030017437", SubSystemType.BOS) + Environment.NewLine + content;
                            billShowParameter.CustomParams.Add("FContent", content);
                        }

                        // FFileUpdate is copied only when it is a non-empty string.
                        if (orgMessage != null && orgMessage["FFileUpdate"] != null)
                        {
                            var fileUpdateGateway = (string)orgMessage["FFileUpdate"];
                            if (!string.IsNullOrEmpty(fileUpdateGateway))
                            {
                                billShowParameter.CustomParams.Add("FFileUpdate", fileUpdateGateway);
                            }

                        }

                        if (orgMessage != null && orgMessage["KeyValue"] != null)
                        {
                            var keyValue = (string)orgMessage["KeyValue"];
                            if (!string.IsNullOrEmpty(keyValue))
                            {
                                billShowParameter.CustomParams.Add("KeyValue", keyValue);
                            }
                        }
                    }
                    break;
            }
            // The form opens even when the source could not be loaded and nothing was prefilled.
            view.ShowForm(billShowParameter);
        }

        /// <summary>
        /// This sets only FormId and, for pass-round inbox items, "msgtype"; the caller adds the
        /// page id, key, status and display style. Inbox items are checked against the pass-round
        /// service. Trash uses the trash bill, and any other box falls back to the inbox bill.
        /// </summary>
        private static BillShowParameter BuildViewMessageParameter(Context ctx, BoxType boxType, string messageId)
        {
            var parameter = new BillShowParameter();
            switch (boxType)
            {
                case BoxType.Inbox:
                    //消息查看
                    var passRoundMsg = PassRoundServiceHelper.LoadPassRoundMessage(ctx, messageId);
                    if (passRoundMsg == null)
                    {
                        parameter.FormId = WFBillConst.MessageInboxBill;
                    }
                    else
                    {
                        parameter.FormId = WFBillConst.PassRoundMsg;
                        parameter.CustomParams.Add("msgtype", passRoundMsg.MsgType);
                    }
                    break;
                case BoxType.Trash:
                    //消息删除
                    parameter.FormId = WFBillConst.MessageTrashBill;
                    break;
                default:
                    parameter.FormId = WFBillConst.MessageInboxBill;
                    break;
            }
            return parameter;
        }

        #region clob

        /// <summary>
        /// A null, empty or whitespace id returns an empty string without querying. Otherwise
        /// FCONTENTCLOB is read by parameterized id, and callers treat a blank result as no stored
        /// content.
        /// </summary>
        internal static string GetMessageClog(Context ctx, string clobId)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(clobId))
                return string.Empty;

            string sql = "SELECT FCONTENTCLOB FROM T_WF_MESSAGECLOB WHERE FCLOBID=@FCLOBID";
            return DBServiceHelper.ExecuteScalar<string>(ctx, sql, string.Empty, new SqlParam("FCLOBID", KDDbType.AnsiString, clobId));
        }
        #endregion
    }
}
