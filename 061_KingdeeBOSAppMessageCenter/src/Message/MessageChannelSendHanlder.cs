/*
 * Sends message items grouped by channel and saves them to the database in one pass.
 * SendMessageItems first builds an entity collection that covers every item. Then, for each
 * channel, it drops items whose receiver may not receive them, saves the channel contents, sends
 * through SendMessageByMsgChannel and drops the items that failed. It writes the remaining
 * entities to the database once, after the loop. SendMessageByMsgChannel turns the channel's
 * per-item results into success and failure lists and log records; it always writes failure logs
 * and writes success logs only when an app setting allows it. CreateMessageItemInfoId separately
 * assigns sequence ids to all items in a collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Channel;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.App.MessageCenter.Controller;
using Kingdee.BOS.Resource;


namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 消息渠道 发送消息 处理类
    /// 业务流程：
    /// 1、创建消息
    /// 2、根据渠道发送消息
    /// 3、如果失败，将消息添加到失败消息集合中；如果成功，更新消息的渠道发送状态
    /// 4、保存消息发送日志，收集发送成功和发送失败的消息项详细信息
    /// 5、成功or失败返回统一的发送结果
    /// </summary>
    public class MessageChannelSendHanlder
    {
        /// <summary>
        /// Returns the combined succeeded and failed items of all channels. Items are in neither
        /// list if the receive check rejects them, if their channel cannot be created, or if an
        /// exception is thrown while their channel is handled.
        /// </summary>
        public MessageChannelSendResult SendMessageItems(Context ctx, MessageItemInfoChannelCollection messageItemInfoChannelCollection)
        {
            var messageChannelSendResult = new MessageChannelSendResult();
            var messageItemInfoDataWriter = new MessageItemInfoDataWriter(ctx);
            var messageChannelContentWriter = new MessageChannelContentWriter(ctx);
            // This collection is built from every item before any filtering, and later steps only
            // remove items from it, so whatever is still in it at the end gets saved.
            var messageEntityCollection = messageItemInfoDataWriter.CreateMessageCollection(messageItemInfoChannelCollection);
            var msgChannelFactory = MessageChannelFactoryProvider.Instance.Get(ctx);

            var userMessageReceiveControllerFactory = new UserMessageReceiveControllerFactory();
            var userMessageReceiveController = userMessageReceiveControllerFactory.Create(ctx);

            foreach (var kvItem in messageItemInfoChannelCollection)
            {
                // The dictionary key identifies the channel. When the factory returns null, that
                // channel is skipped, and its items stay in the entity collection because nothing
                // removes them.
                var msgChannel = msgChannelFactory.Create(ctx, kvItem.Key);
                if (msgChannel == null)
                {
                    LogHelper.Info("send message in the object message send hanlder is faild,because msgchannel is empty.msgChannel:{0}", kvItem.Key);
                    continue;
                }
                // Exceptions are caught per channel, so one channel's failure is logged and the
                // loop moves on to the next; results already added for earlier channels are kept.
                try
                {
                    if (ListUtils.IsEmpty(kvItem.Value))
                    {
                        continue;
                    }
                    var messageItemInfos = new List<MessageItemInfo>();
                    foreach (var item in kvItem.Value)
                    {
                        var messageItemEntityInfo =  MessageCenterUtils.ConvertMessageItemEntityInfo(item);
                        // Items whose receiver's settings reject them are taken out of the entity
                        // collection, so they are neither sent nor saved.
                        if (!userMessageReceiveController.IsCanReceive(messageItemEntityInfo))
                        {
                            messageEntityCollection.RemoveMessageItem(item);
                        }
                        else
                        {
                            messageItemInfos.Add(item);
                        }
                    }
                    if (ListUtils.IsEmpty(messageItemInfos))
                    {
                        continue;
                    }

                    if (!ListUtils.IsEmpty(messageItemInfos))
                    {
                        // Channel contents are saved only for the items that passed the receive
                        // check, and they are saved before sending.
                        var messageChannelContentCollection = new MessageChannelContentExtendCollection();
                        messageChannelContentCollection.AddMessageItems(messageItemInfos);
                        var messageChannelContents = messageChannelContentCollection.GetContentList();
                        //保存数据
                        if (!ListUtils.IsEmpty(messageChannelContents))
                        {
                            messageChannelContentWriter.AddMessageChannelContents(messageChannelContents);
                        }
                    }

                    // Example: a channel has three items, one is rejected by the receive check,
                    // and the channel reports one of the remaining two as failed. The result then
                    // holds one failed and one succeeded item, and both the rejected and the
                    // failed item are removed from the entity collection.
                    var sendMessageResult = SendMessageByMsgChannel(ctx, msgChannel, messageItemInfos);
                    if (!ListUtils.IsEmpty(sendMessageResult.FailedItems))
                    {
                        // Failed items are removed so that the final database write holds only
                        // items the channel did not report as failed.
                        messageEntityCollection.RemoveMessageItems(sendMessageResult.FailedItems);
                        messageChannelSendResult.FailedItems.AddRange(sendMessageResult.FailedItems);
                    }

                    if (!ListUtils.IsEmpty(sendMessageResult.SuccessedItems))
                    {
                        messageChannelSendResult.SuccessedItems.AddRange(sendMessageResult.SuccessedItems);
                    }

                }
                catch (Exception ex)
                {
                    LogHelper.Error(ex, "send message in the object message send hanlder is error.msgchannel:{0}", msgChannel.GetType().FullName);
                    continue;
                }
            }
           // This is the single write after all channels have been handled, so every removal above
           // must happen before this point.
           var messageEntities = messageItemInfoDataWriter.AddMessageItemsToDb(messageEntityCollection);
            
            return messageChannelSendResult;
        }
        /// <summary>
        /// 根据消息渠道发送消息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="msgChannel"></param>
        /// <param name="messageItemInfos"></param>
        /// <returns></returns>
        internal MessageChannelSendResult SendMessageByMsgChannel(Context ctx, IMessageChannel msgChannel, List<MessageItemInfo> messageItemInfos)
        {
            // An empty input list, or an exception thrown by the channel, returns this empty
            // result and writes no logs.
            var resultSendItem = new MessageChannelSendResult();
            if (ListUtils.IsEmpty(messageItemInfos))
            {
                return resultSendItem;
            }
            var messageLogWriter = new MessageLogWriter(ctx);
            MessageSendResultCollection messageSendResults = null;
            try
            {
                // A null return also ends up in the catch below, because IsSuccessed is read on
                // it.
                messageSendResults = msgChannel.SendMessage(ctx, messageItemInfos);
                // The overall flag only picks the debug message; whether each item succeeded is
                // decided from the per-item results below.
                if (!messageSendResults.IsSuccessed)
                {
                    LogHelper.Debug("send message in the object message send hanlder is part faild.msgchannel:{0}", msgChannel.GetType().FullName);
                }
                else
                {
                    LogHelper.Debug("send message in the object message send hanlder is success.msgchannel:{0}", msgChannel.GetType().FullName);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex, "send message in the object message send hanlder is error.msgchannel:{0}", msgChannel.GetType().FullName);
                return resultSendItem;
            }
            var failedContent = ResManager.LoadKDString("消息发送失败", "00224026030039665", SubSystemType.BOS);
            var successContent = ResManager.LoadKDString("消息发送成功", "00224026030039666", SubSystemType.BOS);
            var messageLogInfoExtends = new List<MessageLogInfoExtend>();
            var failedMessageLogInfoExtends = new List<MessageLogInfoExtend>();
            // When the channel returns per-item results, each item's IsSuccessed decides which
            // list it joins and its log status. A failed item's log content is the channel's
            // message, or the localized failure text when that message is empty.
            if (!ListUtils.IsEmpty(messageSendResults))
            {
                foreach (var item in (List<MessageSendResult>)messageSendResults)
                {
                    MessageLogInfo messageLogInfo = MessageCenterUtils.ConvertMessageLogInfo(item.MessageItem);
                    // The log's MsgId copies the item's Id as it is at send time.
                    messageLogInfo.MsgId = item.MessageItem.Id;
                    if (!item.IsSuccessed)
                    {
                        resultSendItem.FailedItems.Add(item.MessageItem);
                        messageLogInfo.SendStatus = SendStatus.Failed;
                        messageLogInfo.Content = !StringUtils.IsEmpty(item.Message) ? item.Message : failedContent;
                        failedMessageLogInfoExtends.Add(new MessageLogInfoExtend { MessageItemInfo = item.MessageItem, MessageLogInfo = messageLogInfo });
                    }
                    else
                    {
                        resultSendItem.SuccessedItems.Add(item.MessageItem);
                        messageLogInfo.SendStatus = SendStatus.Successed;
                        messageLogInfoExtends.Add(new MessageLogInfoExtend { MessageItemInfo = item.MessageItem, MessageLogInfo = messageLogInfo });
                    }
                }

            }
            else
            {
                // An empty result collection is taken to mean that every item was sent
                // successfully.
                resultSendItem.SuccessedItems.AddRange(messageItemInfos);
                foreach (var item in messageItemInfos)
                {
                    MessageLogInfo messageLogInfo = MessageCenterUtils.ConvertMessageLogInfo(item);
                    messageLogInfo.SendStatus = SendStatus.Successed;
                    messageLogInfoExtends.Add(new MessageLogInfoExtend { MessageItemInfo = item, MessageLogInfo = messageLogInfo });
                }
            }
            var sendMessageLogHandler = new SendMessageLogHandler();
            //保存日志
            if (!ListUtils.IsEmpty(failedMessageLogInfoExtends))
            {
                sendMessageLogHandler.AddSendMessageLog(ctx, failedMessageLogInfoExtends);
            }
            // Success logs are written only when a configuration is present and the setting
            // _messageCenterSendLogHanlderModel is anything other than logFaild; with no
            // configuration, only failures are logged.
            if (KDConfiguration.Current != null && KDConfiguration.Current.GetAppSettingItemValue("_messageCenterSendLogHanlderModel") != "logFaild")
            {
                if (!ListUtils.IsEmpty(messageLogInfoExtends))
                {
                    sendMessageLogHandler.AddSendMessageLog(ctx, messageLogInfoExtends);
                }
            }
            return resultSendItem;
        }

        /// <summary>
        /// Assigns Id values from the database sequence for T_BAS_MESSAGERECENT, one per item
        /// across all channels, in the order GetAllMessageItemInfos returns them. An empty
        /// collection leaves every item unchanged.
        /// </summary>
        public void CreateMessageItemInfoId(Context ctx, MessageItemInfoChannelCollection messageItemInfos)
        {
            var allMessageItemInfos = messageItemInfos.GetAllMessageItemInfos();
            if (!ListUtils.IsEmpty(allMessageItemInfos))
            {
                var dbService = ServiceFactory.GetDBService(ctx);
                dbService.GetSequenceString(allMessageItemInfos.Count);
                // Requests exactly as many keys as there are items, so keys[i] lines up with the
                // i-th item in the loop below.
                var keys = dbService.GetSequenceInt64(ctx, "T_BAS_MESSAGERECENT", allMessageItemInfos.Count).ToArray();
                int i = 0;
                foreach (var item in allMessageItemInfos)
                {
                    item.Id = keys[i];
                    i++;
                }
            }
        }
    }
}
