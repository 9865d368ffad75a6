/*
 * A list of message IDs of any type T, tagged with the owning user ID, which is set once in the
 * constructor.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 保存用户Id及Id集:T应为数值型
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class UserMsgIdCollection<T>:List<T>
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public long UserId { get; private set; }

        public UserMsgIdCollection(long userId)
        {
            UserId = userId;
        }
        /// <summary>
        /// 新增用户消息Id
        /// </summary>
        /// <param name="msgId"></param>
        public void AddUserMsgId(T msgId)
        {
            base.Add(msgId);
        }
        public void RemoveUserMsgId(T msgId)
        {
            base.Remove(msgId);
        }
        /// <summary>
        /// 尝试获取msgId
        /// </summary>
        /// <param name="msgId"></param>
        /// <returns></returns>
        public bool TryGetMsgId(out T msgId)
        {
            msgId = default(T);
            if (this.Count>0)
            {
                // The first element is the earliest still held, as AddUserMsgId appends; on an
                // empty list msgId is default(T), e.g. 0 for long, and the result is false.
                msgId = this[0];
                return true;
            }
            return false;
        }
    }
}
