/*
 * A list of message ID strings tagged with the user ID fixed at construction; AddMsgId appends and
 * allows duplicates.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Warn.Message
{
    public class UserSendMsgIdCollection:List<string>
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public long UserId { get; private set; }

        public UserSendMsgIdCollection(long userId)
        {
            UserId = userId;
        }
        /// <summary>
        /// 新增消息ID
        /// </summary>
        /// <param name="msgId"></param>
        public void AddMsgId(string msgId)
        {
            this.Add(msgId);
        }
    }
}
