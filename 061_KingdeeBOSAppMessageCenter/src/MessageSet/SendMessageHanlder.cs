/*
 * Sends business-object messages, built from a message setting, for one or more records of a form.
 * Both SendMessage and SendMessageAsync fill a BatchObjectMessageSendInfo from the MessageSetModel
 * and resolve receivers from the records' data through SetMessageReceiver. They then apply repeat
 * guards before handing the info to the shared MessageSendService. The synchronous path also caps
 * type 5 reminder messages at three per day and returns a result; the asynchronous path skips that
 * cap and returns nothing. The context given to the constructor is used for every lookup and send.
 */
using Kingdee.BOS.App.MessageCenter.MessageReceiver;
using Kingdee.BOS.App.MessageCenter.Message;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.MessageCenter.Model.Receiver;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.BusinessEntity;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    public class SendMessageHanlder
    {
        // 消息发送服务
        public MessageSendService MessageSendService { get; private set; }
        // 上下文
        public Context Context { get; set; }
        /// <summary>
        /// Each handler owns its own MessageSendService instance and reuses it for every send,
        /// synchronous or asynchronous.
        /// </summary>
        public SendMessageHanlder(Context ctx)
        {
            this.Context = ctx;
            this.MessageSendService = new MessageSendService();
        }

        /// <summary>
        /// 发送消息(指定多条ID)
        /// </summary>
        /// <param name="model">消息配置</param>
        /// <param name="strObjectTypeId">业务对象表单ID标识(例如:PUR_ReceiveBill)</param>
        /// <param name="pkIds">需要替换的指定业务数据</param>
        public virtual MessageSendResultInfo SendMessage(MessageSetModel model, string strObjectTypeId, string[] pkIds)
        {
            // This empty result is what the caller gets back when one of the guards below
            // suppresses the send.
            MessageSendResultInfo results = new MessageSendResultInfo();

            BatchObjectMessageSendInfo sendMsgInfo = new BatchObjectMessageSendInfo();
            sendMsgInfo.Level = model.Level;
            sendMsgInfo.MessageTemplateId = model.MsgModelId;
            sendMsgInfo.MsgType = model.MsgType;
            sendMsgInfo.ReceiverTemplateId = model.MsgReceiverId;
            sendMsgInfo.ObjectTypeId = strObjectTypeId;
            // ToArray copies the ids, so later changes to the caller's array do not affect this
            // send; a null pkIds throws here.
            sendMsgInfo.PkIds = pkIds.ToArray();
            sendMsgInfo.MessageChannel = 1;
            sendMsgInfo.MsgSettingId = model.Id;

            // Channels come from the shared utility, while MessageChannel stays fixed at 1, as in
            // the asynchronous path.
            List<int> messageChannels = MessageSetUtil.GetMessageChannels(model);
            sendMsgInfo.Channels = messageChannels.ToArray();
            sendMsgInfo.SourceNumber = "SYS_XXLY06";

            // Receivers are attached before the guards, so the checks below get the fully built
            // send info.
            this.SetMessageReceiver(this.Context, sendMsgInfo);

            // 催办消息
            if (sendMsgInfo.MsgType == 5)
            {
                // 催办消息判断是否发送三次
                MessageSetReader reader = new MessageSetReader(this.Context);
                // The window runs from today's midnight to the next midnight. If the reader
                // reports that the limit of three has been reached in that window, the empty
                // result is returned and nothing is sent.
                bool isReceiveThreeTimes = reader.IsReceiveNTimes(sendMsgInfo, 3, DateTime.Now.Date, DateTime.Now.Date.AddDays(1));// 每天只发送三次
                if (isReceiveThreeTimes)
                {
                    return results;
                }
            }

            // 审批流消息、催办消息
            if (sendMsgInfo.MsgType == 3 || sendMsgInfo.MsgType == 5)
            {
                // Only type 3 and type 5 messages with IsSendOnce set are checked here; all other
                // messages go straight on to the send.
                if (model.IsSendOnce)
                {
                    // 同款单据审批流单据消息判断是否发送过
                    // 提醒只能发送一次消息，重复审批或提交单据，就不会再发送
                    MessageSetReader reader = new MessageSetReader(this.Context);
                    bool isSendOnce = reader.CheckMsgIsSendOnce(sendMsgInfo);
                    if (isSendOnce)
                    {
                        return results;
                    }
                }

            }

            // 发送业务消息
            results = this.MessageSendService.SendBatchObjectMessage(this.Context, sendMsgInfo);
            // On a real send, the service's result replaces the empty placeholder created at the
            // start.
            return results;
        }

        /// <summary>
        /// 异步发送消息
        /// </summary>
        /// <param name="model"></param>
        /// <param name="strObjectTypeId"></param>
        /// <param name="pkIds"></param>
        public virtual void SendMessageAsync(MessageSetModel model, string strObjectTypeId, string[] pkIds)
        {
            // Builds the same send info as SendMessage, but no daily limit is checked for type 5
            // before the send-once guard.
            BatchObjectMessageSendInfo sendMsgInfo = new BatchObjectMessageSendInfo();
            sendMsgInfo.Level = model.Level;
            sendMsgInfo.MessageTemplateId = model.MsgModelId;
            sendMsgInfo.MsgType = model.MsgType;
            sendMsgInfo.ReceiverTemplateId = model.MsgReceiverId;
            sendMsgInfo.ObjectTypeId = strObjectTypeId;
            sendMsgInfo.PkIds = pkIds.ToArray();
            sendMsgInfo.MessageChannel = 1;
            sendMsgInfo.MsgSettingId = model.Id;

            List<int> messageChannels = MessageSetUtil.GetMessageChannels(model);
            sendMsgInfo.Channels = messageChannels.ToArray();
            sendMsgInfo.SourceNumber = "SYS_XXLY06";

            this.SetMessageReceiver(this.Context, sendMsgInfo);

            // 审批流消息、催办消息
            if (sendMsgInfo.MsgType == 3 || sendMsgInfo.MsgType == 5)
            {
                if (model.IsSendOnce)
                {
                    // 同款单据审批流单据消息判断是否发送过
                    // 提醒只能发送一次消息，重复审批或提交单据，就不会再发送
                    MessageSetReader reader = new MessageSetReader(this.Context);
                    bool isSendOnce = reader.CheckMsgIsSendOnce(sendMsgInfo);
                    if (isSendOnce)
                    {
                        return;
                    }
                }
            }

            // 异步发送业务消息
            this.MessageSendService.AsyncSendBatchObjectMessage(this.Context, sendMsgInfo);
        }

        /// <summary>
        /// Loads the form metadata for ObjectTypeId and the data rows for PkIds, so that receivers
        /// can be resolved from the actual records. It then adds users, phone numbers and mail
        /// addresses, in that order.
        /// </summary>
        private void SetMessageReceiver(Context ctx, BatchObjectMessageSendInfo sendMsgInfo)
        {
            MessageReceiverService receiverService = new MessageReceiverService();
            FormMetadata objectTypeMeta = Kingdee.BOS.App.MessageCenter.Message.MessageUtils.GetBusinessFormMeta(ctx, sendMsgInfo.ObjectTypeId);
            DynamicObject[] bdDys = Kingdee.BOS.App.MessageCenter.Message.MessageUtils.GetBusinessDatas(ctx, objectTypeMeta.BusinessInfo, sendMsgInfo.PkIds);
            MsgSetReceiveInfo receiveInfo = receiverService.GetMessageReceiverInfos(ctx, sendMsgInfo, bdDys, objectTypeMeta.BusinessInfo);

            foreach (long userId in receiveInfo.UserIds)
            {
                UserMessageReceiver receiver = new UserMessageReceiver();
                receiver.UserId = userId;
                sendMsgInfo.AddMessageReceiver(receiver);
            }

            foreach (string phone in receiveInfo.PhoneNums)
            {
                MobileMessageReceiver receiver = new MobileMessageReceiver();
                receiver.Phone = phone;
                sendMsgInfo.AddMessageReceiver(receiver);
            }

            foreach (string email in receiveInfo.EmailAdds)
            {
                MailMessageReceiver receiver = new MailMessageReceiver();
                receiver.MailAddress = email;
                sendMsgInfo.AddMessageReceiver(receiver);
            }
        }
    }
}
