/*
 * Holds one user's warning message items and the groups of merged warnings. Items are added and
 * removed one at a time by equality, or all at once by Guid through TryRemoveMessagById.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 用户 预警消息
    /// </summary>
    public class UserWarnMessage
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { get; private set; }
        /// <summary>
        /// 消息项
        /// </summary>
        protected List<WarnMessageItem> MessageItems { get; set; }
        /// <summary>
        /// 预警方案-预警级别:融合预警的预警组集合
        /// </summary>
        public List<WarnMsgItemGroupInfo> WarnMessageGroups { get; set; }

        public UserWarnMessage(long userId)
        {
            UserId = userId;
            MessageItems = new List<WarnMessageItem>();
        }

        public void Remove(WarnMessageItem warnMessageItem)
        {
            MessageItems.Remove(warnMessageItem);
        }

        public void Add(WarnMessageItem warnMessageItem)
        {
            MessageItems.Add(warnMessageItem);
        }
        public List<WarnMessageItem> GetMessageItems()
        {
            // The live list is returned, so changes made by callers show up here.
            return MessageItems;
        }
        /// <summary>
        /// 尝试根据Id移除过期消息
        /// </summary>
        /// <param name="messgId"></param>
        public void TryRemoveMessagById(string messgId)
        {
            // Indexes are gathered first and removed from the highest down so earlier positions
            // stay valid: with matches at 1 and 3, removing 3 then 1 takes the right items,
            // whereas removing 1 first would shift the second match to 2.
            List<int> removeIds = new List<int>();
            for (int i = 0; i < MessageItems.Count; i++)
            {
                WarnMessageItem item = MessageItems[i];
                if (item.Guid == messgId)
                {
                    removeIds.Add(i);
                }
            }
            for (int i = removeIds.Count - 1; i > -1; i--)
            {
                MessageItems.RemoveAt(removeIds[i]);
            }
        }
    }
}
