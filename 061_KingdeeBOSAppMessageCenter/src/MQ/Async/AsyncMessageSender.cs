/*
 * Delivers a message item in the background. Send wraps the item in a MessageAsyncTask that runs
 * SendActon, and attaches CallBack as the task's callback. SendActon asks MessageMQProvider's
 * receiver factory for a receiver matching the item's ItemType, then passes that receiver the item
 * together with the item's own Context. Nothing is queued in between, so each Send call starts its
 * own task.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.MessageCenter;
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.MQ;
using Kingdee.BOS.App.MessageCenter.Task;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Contracts.MessageSet;
using Kingdee.BOS.Core.MessageCenter.Messageset;
using Kingdee.BOS.MessageCenter.Model;
using System;
using System.Collections.Concurrent;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.App.MessageCenter.MQ.Async
{
    /// <summary>
    /// 消息中心消息发送实现(TPL异步方式)
    /// </summary>
    public class AsyncMessageSender : IMessageSender
    {
        public void Send(MQMessageItem messageItem)
        {
            MessageAsyncTask task = new MessageAsyncTask("asyncsendmessage", messageItem.Context, SendActon, messageItem);
            task.CallBackAction = CallBack;
            task.Start();
        }

        public void SendActon(object obj)
        {
            MQMessageItem messageItem = obj as MQMessageItem;
            IMessageReceiverFactory messageReciverFactory =  MessageMQProvider.Instance.GetMessageReceiverFactory();
            IMessageReceiver messageReciver = messageReciverFactory.Create(messageItem.ItemType);
            messageReciver.MessageReceived(new MessageReceivedEventArgs() { MessageItem = messageItem, Context = messageItem.Context });
        }

        protected virtual void CallBack(object obj, AsynResult asynResult)
        {
            MQMessageItem messageItem = obj as MQMessageItem;
            // Only failures are logged, and the item is serialized into the log text so the failed
            // message can be identified later.
            if (asynResult.Exception != null)
            {
                string paras = string.Empty;
                paras = KDObjectConverter.SerializeObject(messageItem);
                LogHelper.Error(asynResult.Exception, string.Format("AsyncMessageSender send message is eorr.paras:{0}",paras));
            }
        }
    }
}
