/*
 * Keeps message items in a thread-safe map keyed by item id, ignoring case, so they can serve as a
 * data source. Add keeps the first item for an id and ignores later ones with the same id. Remove
 * matches by id only.
 */
using Kingdee.BOS.Core.MessageCenter;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Container
{
    /// <summary>
    /// 消息来源模型的容器，主要用于将消息来源模型作为一个数据源
    /// </summary>
    public class MessageItemDataCache
    {
        private ConcurrentDictionary<string, MessageItem> _items;

        /// <summary>
        /// 构造
        /// </summary>
        public MessageItemDataCache()
        {
            _items = new ConcurrentDictionary<string, MessageItem>(System.StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// 添加消息来源
        /// </summary>
        public void Add(MessageItem messageItem)
        {
            _items.TryAdd(messageItem.Id, messageItem);
        }

        /// <summary>
        /// 移除消息来源
        /// </summary>
        public void Remove(MessageItem messageItem)
        {
            _items.TryRemove(messageItem.Id, out _);
        }

        /// <summary>
        /// 返回容器中所有消息来源
        /// </summary>
        public List<MessageItem> GetAllItems()
        {
            List<MessageItem> messageItems = new List<MessageItem>();
            // Walks a snapshot of the keys and skips any item removed in the meantime. The result
            // is a new list, so later adds or removes do not change it.
            ICollection<string> tempKeys = _items.Keys;
            foreach (string key in tempKeys)
            {
                if (_items.TryGetValue(key, out MessageItem messageItem))
                {
                    messageItems.Add(messageItem);
                }
            }

            return messageItems;
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            _items.Clear();
        }
    }

}
