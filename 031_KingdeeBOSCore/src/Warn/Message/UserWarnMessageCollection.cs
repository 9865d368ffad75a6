/*
 * Keeps warning items per user, creating each UserWarnMessage on first use, and records every Add
 * in a reverse index from item Guid to user IDs. The index lets TryRemove and TryRemoveMesageById
 * reach every user holding a message without scanning all users; both then drop the Guid from the
 * index. Entries put in through the inherited Dictionary members bypass the index, so those
 * removals do not find them.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    public class UserWarnMessageCollection : Dictionary<long, UserWarnMessage>
    {
        /// <summary>
        /// 保存消息Id，及用户Id集
        /// </summary>
        private MessageIdUserIdsDictionary _msgIdUserIdsDictionary;

        public UserWarnMessageCollection()
        {
            _msgIdUserIdsDictionary = new MessageIdUserIdsDictionary();
        }
        #region protected
        /// <summary>
        /// 保护方法，线程无安全。尝试获取用户消息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        protected UserWarnMessage TryGet(long userId)
        {
            UserWarnMessage userWarnMessage = null;
            if (this.TryGetValue(userId, out userWarnMessage))
            {
                return userWarnMessage;
            }
            return null;
        }
        /// <summary>
        /// 保护方法，线程无安全。尝试获取或者新增用户消息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        protected UserWarnMessage TryGetOrAdd(long userId)
        {
            UserWarnMessage userWarnMessage = null;
            if (!this.TryGetValue(userId, out userWarnMessage))
            {
                userWarnMessage = new UserWarnMessage(userId);
                this[userId] = userWarnMessage;
            }
            return userWarnMessage;
        }
        #endregion
        /// <summary>
        /// 新增用户消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="warnMessageItem"></param>
        public void Add(long userId, WarnMessageItem warnMessageItem)
        {
            var userWarnMessage = TryGetOrAdd(userId);
            userWarnMessage.Add(warnMessageItem);
            _msgIdUserIdsDictionary.Add(warnMessageItem.Guid, userId);
        }
        /// <summary>
        /// 移除用户消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="warnMessageItem"></param>
        public void Remove(long userId, WarnMessageItem warnMessageItem)
        {
            // TryGetOrAdd means an unknown user gets an empty entry. Only this user's pair leaves
            // the index, so the Guid still appears in GetMessageIdList even when no user holds it
            // any more.
            var userWarnMessage = TryGetOrAdd(userId);
            userWarnMessage.Remove(warnMessageItem);
            _msgIdUserIdsDictionary.Remove(warnMessageItem.Guid, userId);
        }
        /// <summary>
        /// 尝试移除消息
        /// </summary>
        /// <param name="warnMessageItem"></param>
        public void TryRemove(WarnMessageItem warnMessageItem)
        {
            // GetUserIds returns a copy; a user listed twice just has Remove called twice, which
            // takes out one more equal item each time.
            var userIds = _msgIdUserIdsDictionary.GetUserIds(warnMessageItem.Guid);
            foreach (long userId in userIds)
            {
                var userWarnMessage = TryGet(userId);
                if (userWarnMessage != null)
                {
                    userWarnMessage.Remove(warnMessageItem);
                }
            }
            _msgIdUserIdsDictionary.Remove(warnMessageItem.Guid);
        }
        /// <summary>
        /// 尝试根据Id移除
        /// </summary>
        /// <param name="msgId"></param>
        public void TryRemoveMesageById(string msgId)
        {
            // Unlike TryRemove, this matches by Guid, so every item carrying that Guid goes from
            // each listed user, not just one equal item.
            var userIds = _msgIdUserIdsDictionary.GetUserIds(msgId);
            foreach (long userId in userIds)
            {
                var userWarnMessage = TryGet(userId);
                if (userWarnMessage != null)
                {
                    //尝试移除过期消息
                    userWarnMessage.TryRemoveMessagById(msgId);
                }
            }
            _msgIdUserIdsDictionary.Remove(msgId);
        }
        /// <summary>
        /// 获取消息Id列表
        /// </summary>
        /// <returns></returns>
        public List<string> GetMessageIdList()
        {
            // Lists every Guid still in the index, including ones whose user lists were emptied by
            // Remove.
            return _msgIdUserIdsDictionary.GetIds();
        }
    }
}
