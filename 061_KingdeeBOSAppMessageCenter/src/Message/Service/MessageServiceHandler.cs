/*
 * Handles message-read events by passing them to service plugins chosen by each item's HandleTag.
 * A single item goes to the plugin for its own tag. A larger list is grouped by tag, and each
 * group goes to its own plugin. Items without a tag, and tags that give no plugin, are skipped.
 * BeforeMessageReaded does nothing here, and both methods are virtual so subclasses can override
 * them.
 */
using Kingdee.BOS.App.MessageCenter.MessagePlugin.ServicePlugin;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.Plugin.Arg;
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.App.MessageCenter.Message.Service
{
    /// <summary>
    /// 消息中心服务处理
    /// </summary>
    public class MessageServiceHandler: IMessageServiceHandler
    {
        public virtual void BeforeMessageReaded(Context ctx, List<MessageItemEntityInfo> messageItemEntityInfos)
        {

        }

        public virtual void AfterMessageReaded(Context ctx, List<MessageItemEntityInfo> messageItemEntityInfos)
        {
            if (ListUtils.IsEmpty(messageItemEntityInfos))
            {
                return;
            }

            var factoryProvider = MessageServicePluginFactoryProvider.Instance;
            var factory = factoryProvider.Get(ctx);
            // The single-item path skips grouping and passes the original one-item list straight
            // to the plugin.
            if (messageItemEntityInfos.Count == 1)
            {
                var singleItemEntityInfo = messageItemEntityInfos.FirstOrDefault();
                if (StringUtils.IsEmpty(singleItemEntityInfo.HandleTag))
                {
                    return;
                }
                var messageServicePlugin = factory.Create(ctx, singleItemEntityInfo.HandleTag);
                if (messageServicePlugin != null)
                {
                    var arg = new AfterMessageReadedEventArgs(ctx, messageItemEntityInfos);
                    messageServicePlugin.AfterMessageReaded(arg);
                }
            }
            else
            {
                // Items with tags A, B, A and an empty tag give {A: [first, third], B: [second]};
                // the untagged item is dropped.
                var groupByTagMessageItemInfos = GroupByHandlerTagRemoveEmpty(messageItemEntityInfos);
                // An empty dictionary here means every item lacked a tag.
                if (ListUtils.IsEmpty(groupByTagMessageItemInfos))
                {
                    return;
                }
                foreach(var item in groupByTagMessageItemInfos)
                {
                    var tag = item.Key;
                    var items = item.Value;
                    var messageServicePlugin = factory.Create(ctx, tag);
                    // A tag with no plugin is skipped, and the remaining groups still go to their
                    // plugins.
                    if (messageServicePlugin == null)
                    {
                        continue;
                    }
                    var arg = new AfterMessageReadedEventArgs(ctx, items);
                    messageServicePlugin.AfterMessageReaded(arg);
                }
            }
        }

        /// <summary>
        /// Keeps first-seen order of items within each tag's list; tag keys compare by the
        /// dictionary's default, case-sensitive string comparison.
        /// </summary>
        private Dictionary<string, List<MessageItemEntityInfo>> GroupByHandlerTagRemoveEmpty(List<MessageItemEntityInfo> messageItemEntityInfos)
        {
            var groupByTagMessageItemInfos = new Dictionary<string, List<MessageItemEntityInfo>>();
            List<MessageItemEntityInfo> currentMessageCollection;
            foreach (var messageItemInfo in messageItemEntityInfos)
            {
                currentMessageCollection = null;
                if (StringUtils.IsEmpty(messageItemInfo.HandleTag))
                {
                    continue;
                }
                if (!groupByTagMessageItemInfos.TryGetValue(messageItemInfo.HandleTag, out currentMessageCollection))
                {
                    currentMessageCollection = new List<MessageItemEntityInfo>();
                    groupByTagMessageItemInfos[messageItemInfo.HandleTag] = currentMessageCollection;
                }
                currentMessageCollection.Add(messageItemInfo);
            }
            return groupByTagMessageItemInfos;
        }
    }
}
