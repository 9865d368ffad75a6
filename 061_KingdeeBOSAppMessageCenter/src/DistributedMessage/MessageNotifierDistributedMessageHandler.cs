/*
 * Receives the distributed payload published by MessageDistributedNotifier and turns it back into
 * message notifications. Execute drops a null item or a null context, then parses the
 * comma-separated ids from Paras. It reloads those messages through IMessageService under the
 * carried context and hands them to that context's receive implementation. Nothing is notified
 * unless at least one id parses and at least one message is found.
 */
using Kingdee.BOS.App.MessageCenter.Log;
using Kingdee.BOS.App.MessageCenter.Notify;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.MessageCenter;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DistributedMessage;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.DistributedMessage
{
    /// <summary>
    /// 消息通知者分布式消息处理者。
    /// </summary>
    public class MessageNotifierDistributedMessageHandler : IDistributedMessageHandler
    {
        /// <summary>
        /// Executes the specified distribute message.
        /// </summary>
        /// <param name="distributedMessageItem">The distributed message item.</param>
        public void Execute(DistributedMessageItem distributedMessageItem)
        {
            if (distributedMessageItem == null)
            {
                // 跳过消息中间件启动消息。
                LogHelper.Debug("MessageNotifierDistributedMessageHandler excute is skip,because the distributed message item is null.");
                return;
            }
            if (distributedMessageItem.Context == null)
            {
                LogHelper.Debug("MessageNotifierDistributedMessageHandler excute is skip,because the context is null.");
                return;
            }
            // Paras holds the string that the notifier built with string.Join, for example
            // "101,102,103".
            List<long> msgIds = GetMessageItemIds(distributedMessageItem.Paras);
            if (ListUtils.IsEmpty(msgIds))
            {
                return;
            }

            // The messages are reloaded by id rather than carried in the payload, so only the
            // messages that IMessageService returns for these ids get notified.
            List<MessageItem> msgItems = GetMessageItems(distributedMessageItem.Context, msgIds);
            if (!ListUtils.IsEmpty(msgItems))
            {
                // 通知用。
                IMessageReceiveImpl receiveImpl = MessageReceiveProvider.Instance.GetMessageReceiveImpl(distributedMessageItem.Context);
                receiveImpl.Notify(msgItems);
            }
        }

        /// <summary>
        /// Gets the message items.
        /// 获取消息项集合。
        /// </summary>
        /// <param name="ctx">The CTX.</param>
        /// <param name="msgIds">The message ids.</param>
        /// <returns>List of MessageItem.</returns>
        public List<MessageItem> GetMessageItems(Context ctx, List<long> msgIds)
        {
            IMessageService msgService = ServiceFactory.GetService<IMessageService>(ctx);
            var result = msgService.GetMessageItems(ctx, msgIds.ToArray());
            return result;
        }

        public List<long> GetMessageItemIds(string strParas)
        {
            List<long> msgIds = new List<long>();
            // Empty tokens are removed and any token that fails long.TryParse is skipped. For
            // example, "12,,abc,7" yields [12, 7].
            string[] array = strParas.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (!ListUtils.IsEmpty(array))
            {
                foreach (var item in array)
                {
                    long msgId = 0;
                    if (long.TryParse(item, out msgId))
                    {
                        msgIds.Add(msgId);
                    }
                }
            }

            return msgIds;
        }
    }
}
