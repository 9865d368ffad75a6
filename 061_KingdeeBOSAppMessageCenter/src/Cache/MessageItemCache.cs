/*
 * Stores MessageItem objects in an area cache under the database id and region given at
 * construction, keyed by Token and item id.
 */
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BosCache;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;
using System.Collections.Generic;

namespace Kingdee.BOS.App.MessageCenter.Cache
{
    public class MessageItemCache:AbstractAreaCache
    {
        /// <summary>
        /// Set this before Add or Remove, because it forms part of every key: Token "t1" and id
        /// "42" give "MsgItem_t1_42".
        /// </summary>
        public string Token { get; set; }

        public MessageItemCache(string dbId,string region) : base(dbId,region)
        {
        }

        public void Add(MessageItem messageItem)
        {
            // Items with an empty id are neither cached nor removed.
            if (!StringUtils.IsEmpty(messageItem.Id))
            {
                string key = string.Format("MsgItem_{0}_{1}", Token,messageItem.Id);
                SetCache(key, messageItem);
            }
        }

        public void Remove(MessageItem messageItem)
        {
            if (!StringUtils.IsEmpty(messageItem.Id))
            {
                string key = string.Format("MsgItem_{0}_{1}", Token, messageItem.Id);
                ClearCache(key);
            }
        }

        public List<MessageItem> GetAllItems()
        {
            return GetItems<MessageItem>();
        }

        /// <summary>
        /// 一般需要清理Token对应Region的缓存，如果确认不影响其他登录端的缓存
        /// </summary>
        public void Clear()
        {
            ClearRegionCache();
        }
    }
}
