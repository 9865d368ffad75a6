/*
 * Runs the scheduled job that sends announcement messages. Run asks MessageSetReader for the
 * message settings due at the schedule's execute time and sends each one through SendAdMessage. On
 * success it marks the setting as sent with MessageSetWriter and records the outcome through
 * IMessageSetService with execution status "0"; on failure it records "1". GetMessageChannel turns
 * the model's four send flags into channel numbers, used both for the send info and for the
 * execution log. After the loop the job switches its own announcement schedules off when no
 * message center is in use.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.MessageReceiver;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts.MessageSet;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.MessageCenter.Model;
using Kingdee.BOS.MessageCenter.Model.Receiver;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Contracts;

namespace Kingdee.BOS.App.MessageCenter.MessageSet
{
    /// <summary>
    /// 发送公告消息
    /// </summary>
    public class SendAdMsgTask
    {
        /// <summary>
        /// Called by the scheduler; schedule.ExecuteTime is the moment used to pick which
        /// announcement settings are due.
        /// </summary>
        public void Run(Context ctx, Kingdee.BOS.Core.Schedule schedule)
        {
            try
            {
                LogHelper.Debug("SendAdMsgTask Begin.");
                MessageSetReader reader = new MessageSetReader(ctx);
                MessageSetWriter writer = new MessageSetWriter(ctx);
                List<MessageSetModel> needSendAdMsgModels = reader.GetNeedSendAdMsgModel(schedule.ExecuteTime);
                MessageSendService service = new MessageSendService();
                // Resolved once and reused for every model's execution record and for the schedule
                // status update after the loop.
                IMessageSetService msgSetSvr = Kingdee.BOS.Contracts.ServiceFactory.GetService<IMessageSetService>(ctx);
                foreach (MessageSetModel msgSetModel in needSendAdMsgModels)
                {
                    ResultInfo result = this.SendAdMessage(ctx, service, msgSetModel);
                    // Marking the setting as sent happens only on success, and before the success
                    // record is written; a failure writes only a "1" record and leaves the setting
                    // unmarked.
                    if (result.Successful)
                    {
                        // 更新执行时间（已发送）
                        writer.UpdateAdMsgIsSend(msgSetModel);
                        this.RecordMsgSetExecuteRst(ctx, msgSetSvr, msgSetModel, "0");
                    }
                    else
                    {
                        // 记录执行失败日志
                        this.RecordMsgSetExecuteRst(ctx, msgSetSvr, msgSetModel, "1");
                    }
                }

                // 如果没有消息中心在使用,则自动停用该计划
                bool isHaveMsgCenterIsUsing = reader.CheckMsgCenterIsUsing();
                // The status "1" closes the message-center announcement schedules. This runs after
                // the loop, so the announcements already due in this run are still sent first.
                if (!isHaveMsgCenterIsUsing)
                {
                    // 消息中心不使用则将【消息中心公告】相关的计划设置为“关闭”
                    msgSetSvr.SetMsgCenterScheduleStatus(ctx, "1");
                }

                LogHelper.Debug("SendAdMsgTask End.");
            }
            catch (Exception ex)
            {
                // One exception thrown outside RecordMsgSetExecuteRst, which has its own catch,
                // stops the remaining models and the schedule check. It is logged here and never
                // reaches the scheduler.
                LogHelper.Error(ex, "SendAdMsgTask发送公告消息异常.");
            }
        }

        /// <summary>
        /// 发送公告消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageService"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private ResultInfo SendAdMessage(Context ctx, MessageSendService messageService, MessageSetModel model)
        {
            // Copies level, template, type, receivers and setting id from the model.
            // MessageChannel is fixed at 1, while Channels carries the full flag-derived list.
            SimpleTextMessageSendInfo sendMsgInfo = new SimpleTextMessageSendInfo();
            sendMsgInfo.Level = model.Level;
            sendMsgInfo.MessageTemplateId = model.MsgModelId;
            sendMsgInfo.MsgType = model.MsgType;
            sendMsgInfo.ReceiverIds = model.ReceiverIds;// 接收方
            sendMsgInfo.ReceiverTemplateId = model.MsgReceiverId;
            sendMsgInfo.MessageChannel = 1;
            sendMsgInfo.MsgSettingId = model.Id;

            List<int> messageChannels = new List<int>();// 发送渠道
            this.GetMessageChannel(model, messageChannels);
            sendMsgInfo.Channels = messageChannels.ToArray();

            sendMsgInfo.SourceNumber = "SYS_XXLY06";

            // Resolves concrete user, phone and mail receivers into sendMsgInfo.
            this.SetMessageReceiver(ctx, sendMsgInfo);
            IMessageSetService msgService = Kingdee.BOS.Contracts.ServiceFactory.GetService<IMessageSetService>(ctx);
            // The result returned to Run comes from this service call, which takes the
            // MessageSetModel itself.
            ResultInfo resultInfo = msgService.SendAdMessage(ctx, model);// 发送消息

            return resultInfo;
        }

        /// <summary>
        /// Asks MessageReceiverService for the resolved receive info and adds one receiver object
        /// per entry: users first, then phone numbers, then mail addresses. An empty collection
        /// simply adds nothing.
        /// </summary>
        private void SetMessageReceiver(Context ctx, SimpleTextMessageSendInfo sendMsgInfo)
        {
            MessageReceiverService receiverService = new MessageReceiverService();
            MsgSetReceiveInfo receiveInfo = receiverService.GetMessageReceiverInfo(ctx, sendMsgInfo);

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

        /// <summary>
        /// 记录消息设置执行情况(消息设置执行日志、消息设置执行结果)
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgSetService"></param>
        /// <param name="msgSetModel"></param>
        /// <param name="executeStatus"></param>
        private void RecordMsgSetExecuteRst(Context ctx, IMessageSetService msgSetService, MessageSetModel msgSetModel, string executeStatus)
        {
            try
            {
                int executor = 0;
                // If ctx.UserId is not a whole number that fits in int, TryParse fails and
                // executor stays 0. The same value becomes the record's Executor and each detail's
                // SenderId.
                int.TryParse(ObjectUtils.GetString(ctx.UserId), out executor);
                MsgSetExecuteResult msgSetExecuteModel = new MsgSetExecuteResult();
                msgSetExecuteModel.MsgSetId = msgSetModel.Id;
                msgSetExecuteModel.ObjectTypeId = string.Empty;
                msgSetExecuteModel.ExecuteStatus = executeStatus;
                msgSetExecuteModel.ExecuteTime = DateTime.Now;
                msgSetExecuteModel.Executor = executor;
                msgSetExecuteModel.MsgLevel = ObjectUtils.GetString(msgSetModel.Level);
                msgSetExecuteModel.ExecuteResultDetail = new List<MsgSetExecuteRstDetail>();

                // 发送渠道
                List<int> messageChannels = new List<int>();
                this.GetMessageChannel(msgSetModel, messageChannels);
                // Example: with the center and mail flags set, the list is [1, 3] and the string
                // is "1,3"; with no flags set, the string is empty.
                string msgChannel = string.Join(",", messageChannels.ToArray());

                MsgSetExecuteRstDetail msgSetExecuteRstDetail;
                // One detail row is written per configured receiver id, and all rows share the
                // same channel string and status.
                foreach (long receiverId in msgSetModel.ReceiverIds)
                {
                    msgSetExecuteRstDetail = new MsgSetExecuteRstDetail();
                    msgSetExecuteRstDetail.MessageChannel = msgChannel;
                    msgSetExecuteRstDetail.ReceiverId = (int)receiverId;
                    msgSetExecuteRstDetail.ReceiveTime = DateTime.Now;
                    msgSetExecuteRstDetail.SenderId = executor;
                    // 消息配置触发成功
                    if (executeStatus.Equals("0"))
                    {
                        msgSetExecuteRstDetail.Description = ResManager.LoadKDString("消息配置触发成功", "00215142030039612", SubSystemType.BOS);
                    }
                    msgSetExecuteRstDetail.SendStatus = executeStatus;

                    msgSetExecuteModel.ExecuteResultDetail.Add(msgSetExecuteRstDetail);
                }

                // 服务器端删除旧的消息配置执行
                msgSetService.DeleteExecution(ctx, msgSetExecuteModel.MsgSetId);

                msgSetService.RecordMsgSetExecuteResult(ctx, msgSetExecuteModel);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failed log write does not stop Run's loop
                // over the other settings.
                LogHelper.Error(ex, string.Format("记录消息配置执行情况异常:{0}",ex.Message));
            }
        }

        /// <summary>
        /// Appends a channel number for each enabled flag in fixed order: 1 message center, 2
        /// mobile, 3 mail, 4 light app. The caller owns the list and existing entries are kept, so
        /// callers pass an empty one.
        /// </summary>
        private void GetMessageChannel(MessageSetModel msgSetModel, List<int> channels)
        {
            // 消息中心提醒
            if (msgSetModel.IsSendCenterMsg)
            {
                channels.Add(1);
            }
            // 移动提醒
            if (msgSetModel.IsSendMobileMsg)
            {
                channels.Add(2);
            }
            // 邮件提醒
            if (msgSetModel.IsSendMailMsg)
            {
                channels.Add(3);
            }
            // 轻应用提醒
            if (msgSetModel.IsSendLightAppMsg)
            {
                channels.Add(4);
            }
        }
    }
}
