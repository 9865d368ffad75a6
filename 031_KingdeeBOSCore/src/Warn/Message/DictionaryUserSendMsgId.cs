/*
 * Keeps, per user ID, the message ID strings recorded as sent, creating each user's
 * UserSendMsgIdCollection on first need through TryGetOrAdd. Adding and removing both go through
 * TryGetOrAdd, and TryGetMsgId reads back the earliest ID still held for a user.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 保存发送成功的消息ID集合
    /// </summary>
    public class DictionaryUserSendMsgId:Dictionary<long,UserSendMsgIdCollection>
    {
        #region 80版本
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="msgId"></param>
        public void AddUserMsgId(long userId,string msgId)
        {
            var userSendMsgIds = TryGetOrAdd(userId);
            userSendMsgIds.AddMsgId(msgId);
        }
        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="msgId"></param>
        public void RemoveUserMsgId(long userId,string msgId)
        {
            // Going through TryGetOrAdd means a remove for a user never seen still leaves an empty
            // collection under that user; TryGetMsgId copes by also checking Count.
            var userSendMsgIds = TryGetOrAdd(userId);
            userSendMsgIds.Remove(msgId);
        }
        /// <summary>
        /// 尝试获取Id,如果获取成功返回true
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="msgId">id</param>
        public bool TryGetMsgId(long userId, out string msgId)
        {
            msgId = null;
            UserSendMsgIdCollection userSendMsgIds = null;
            if (this.TryGetValue(userId,out userSendMsgIds) && userSendMsgIds.Count > 0)
            {
                // First() gives the oldest ID still held, since AddMsgId appends: after adding "a"
                // then "b", "a" is returned until it is removed.
                msgId = userSendMsgIds.First();
                return true;
            }
            return false;
        }
        /// <summary>
        /// 尝试获取，无按用户新增
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public UserSendMsgIdCollection TryGetOrAdd(long userId)
        {
            UserSendMsgIdCollection userSendMsgIds = null;
            if (!this.TryGetValue(userId, out userSendMsgIds))
            {
                userSendMsgIds = new UserSendMsgIdCollection(userId);
                this[userId] = userSendMsgIds;
            }
            return userSendMsgIds;
        }
        #endregion
    }
}
