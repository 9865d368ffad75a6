/*
 * Pushes message items to their receivers. The first NotifyMessageItems overload flattens
 * collections of MessageItemInfo and turns each into a MessageItem and an entity view. After the
 * local push it also hands the items to a distributed notifier and, depending on
 * MessageUtils.IsAlleTraRequest, to a cross-process queue. The second overload starts from stored
 * MessageItemEntityInfo records, reads each item's template, and notifies only through the local
 * receive implementation. Both overloads share the same per-item steps: build an optional red-dot
 * remind element from the show plugin, then keep the item only if the user receive controller's
 * IsCanNotify allows it.
 */
using Kingdee.BOS.App.MessageCenter.Controller;
using Kingdee.BOS.App.MessageCenter.Data;
using Kingdee.BOS.App.MessageCenter.DistributedMessage;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Notify;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;
using System.Collections.Generic;

using System;
using Kingdee.BOS.Contracts.MessageCenter;

namespace Kingdee.BOS.App.MessageCenter.Message
{
    /// <summary>
    /// 消息目队通知
    /// </summary>
    public class MessageNotifyHandler
    {
        /// <summary>
        /// 分布式通知
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageItemInfoCollections"></param>
        public void NotifyMessageItems(Context ctx, List<MessageItemInfoCollection> messageItemInfoCollections)
        {
            // An empty list returns before any controller, plugin or log entry is set up.
            if (!ListUtils.IsEmpty(messageItemInfoCollections))
            {
                LogHelper.Debug($"MessageNotifyHandler NotifyMessageItems messageItemInfoCollections-{messageItemInfoCollections.Count}");
                // The controller and show plugin are created once per call and reused for every
                // item below.
                var controllerFac = new UserMessageReceiveControllerFactory();
                var controller = controllerFac.Create(ctx);
                var messageItemShowPlugin = new MessageShow.MessageItemShowPluginHanlder(ctx);
                List<MessageItemInfo> allMessageItemInfo = new List<MessageItemInfo>();
                // All collections are merged into one flat list first, so their items are filtered
                // and pushed together as one batch; e.g. collections of 2 and 3 items give one
                // list of 5.
                foreach (var messageItemInfoCollection in messageItemInfoCollections)
                {
                    allMessageItemInfo.AddRange(messageItemInfoCollection.MessageItemInfos);
                }
                var messageItems = new List<MessageItem>();
                foreach (var messageItemInfo in allMessageItemInfo)
                {

                    // Two views of the same info are built: the MessageItem is what gets pushed,
                    // while the entity form is what both the show plugin and the notify controller
                    // inspect.
                    var messageItem = MessageCenterUtils.ConvertMessageItem(messageItemInfo);
                    var messageItemEntityInfo = MessageCenterUtils.ConvertMessageItemEntityInfo(messageItemInfo);
                    var remindElement = messageItemShowPlugin.BuildMessageItemRedDotElement(messageItemEntityInfo, messageItemInfo.MessageTemplateInfo);
                    // A null remind element leaves whatever RemindElement the conversion produced
                    // in place.
                    if (remindElement != null)
                    { 
                        messageItem.RemindElement = remindElement;
                    }
                    #region CR 用户设置影响消息推送 update
                    // Items rejected by the receiver's settings are dropped here after being
                    // converted; e.g. 5 items with 2 rejected push 3.
                    if (controller.IsCanNotify(messageItemEntityInfo))
                    {
                        messageItems.Add(messageItem);
                    }
                    #endregion
                }
                // When every item was rejected, none of the channels below is called.
                if (!ListUtils.IsEmpty(messageItems))
                {
                    LogHelper.Debug($"MessageNotifyHandler notifyMessageItems-{messageItems.Count}");
                    // The local push runs first, then the distributed notifier gets the same
                    // filtered list.
                    var messageReceiveImpl = MessageReceiveProvider.Instance.GetMessageReceiveImpl(ctx);
                    messageReceiveImpl.Notify(messageItems);
                    //分布式调用
                    var distributedMessageFac = new MessageDistributedNotifierFactory();
                    var distributedMessageNotifer = distributedMessageFac.Create(ctx);
                    distributedMessageNotifer.Notify(ctx, messageItems);
                    // The cross-process queue is written only when IsAlleTraRequest returns false.
                    if (!MessageUtils.IsAlleTraRequest())
                    {
                        // A new writer is built on each call from the same context.
                        var messageItemWriter = new MessageItemWriter(ctx);
                        messageItemWriter.AddCrossProcessMessage(messageItems);
                    }
                    
                }
            }
        }

        /// <summary>
        /// 即时通知，消息已存入消息盒
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="messageItemEntityInfos"></param>
        public void NotifyMessageItems(Context ctx, List<MessageItemEntityInfo> messageItemEntityInfos)
        {
            // Same early return on an empty list as the collection overload.
            if (!ListUtils.IsEmpty(messageItemEntityInfos))
            {
                var controllerFac = new UserMessageReceiveControllerFactory();
                var controller = controllerFac.Create(ctx);
                var messageItemShowPlugin = new MessageShow.MessageItemShowPluginHanlder(ctx);
                // One reader serves all items, but each item costs its own template lookup keyed
                // by its content id and template result id.
                var messageItemReader = new MessageItemReader(ctx);
                var messageItems = new List<MessageItem>();
                foreach (var messageItemEntityInfo in messageItemEntityInfos)
                {
                    var messageTemplateInfo = messageItemReader.GetMessageTemplateInfo(messageItemEntityInfo.MsgConentId, messageItemEntityInfo.MsgTempResultId);
                    // Only id, level, type, receiver and title are copied, with the numeric entity
                    // id turned into a string.
                    var messageItem = new MessageItem()
                    {
                        Id = messageItemEntityInfo.Id.ToString(),
                        Level = messageItemEntityInfo.Level,
                        MessageType = messageItemEntityInfo.MessageType,
                        ReceiverId = messageItemEntityInfo.ReceiverId,
                        Title = messageItemEntityInfo.Title  
                    };
                    var remindElement = messageItemShowPlugin.BuildMessageItemRedDotElement(messageItemEntityInfo, messageTemplateInfo);
                    if (remindElement != null)
                    {
                        messageItem.RemindElement = remindElement;
                    }
                    #region CR 用户设置影响消息推送 update
                    // Same settings filter as in the collection overload, applied to the stored
                    // entity.
                    if (controller.IsCanNotify(messageItemEntityInfo))
                    {
                        messageItems.Add(messageItem);
                    }
                    #endregion
                }
                // Unlike the collection overload, accepted items go only to the local receive
                // implementation, with no distributed notifier and no cross-process queue.
                if (!ListUtils.IsEmpty(messageItems))
                {
                    var messageReceiveImpl = MessageReceiveProvider.Instance.GetMessageReceiveImpl(ctx);
                    messageReceiveImpl.Notify(messageItems);                   
                }
            }
        }

        /// <summary>
        ///  CR-C07002-0103-03-用户设置影响消息推送
        ///  消息中心的消息提醒中设置消息提醒免打扰、仅提醒漏看消息，消息接收方会受到影响，接收不到消息。
        /// </summary>
        /// <param name="ctx">上下文信息</param>
        /// <param name="messageItemInfo">一条消息信息</param>
        /// <param name="messageSettingService">设置服务</param>
        /// <returns></returns>
        private bool IsNotify(Context ctx, MessageItemInfo messageItemInfo, IMessageSettingService messageSettingService)
        {
            #region
            var messageSetting = messageSettingService.GetSetting(ctx, messageItemInfo.ReceiverId);
            if (messageSetting != null)
            {
                var isNotify = messageSetting.GetMsgTypeValue<bool>(messageItemInfo.MsgType, "IsCanReceive", true);  //false时不发送消息
                if (!isNotify)
                {
                    return false;
                }

            }
            #endregion
            return true;
        }

        /// <summary>
        /// 消息中心分布式推送连接测试工具
        /// CR-C08050-0079-06-分布式推送-连接测试
        /// </summary>
        public void PrintCurrentApp()
        {
            // Only the exact lower-case value "on" for isMessageCenterLog turns this on; any other
            // value does nothing.
            if (KDConfiguration.Current.GetAppSettingItemValue("isMessageCenterLog") == "on" )
            {
                // GetCommandLineArgs returns the process's command-line arguments with the program
                // name first.
                string[] inArgs = Environment.GetCommandLineArgs();

                if( inArgs != null )
                {
                    CommandArgument CArgument = new CommandArgument(inArgs);

                    // ap: return app path from internet information server
                    // check the argument contain "-ap"
                    if (CArgument.HasArgument("ap"))
                    {
                        // Only the ap value is written to the debug log; other arguments are
                        // ignored.
                        string apValue = CArgument.GetArgumentValue("ap");

                        LogHelper.Debug($"MessageNotifyHandler app-{apValue}");
                    }
                }
            }
        }
    }
}
