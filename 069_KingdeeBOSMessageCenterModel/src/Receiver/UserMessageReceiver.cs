/*
 * A receiver identified by a user id.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.MessageCenter.Model.Receiver
{
    public class UserMessageReceiver : AbstractMessageReceiver
    {
        /// <summary>
        /// 接收者Id
        /// 用户ID
        /// </summary>
        public long UserId { get; set; }
     
        /// <summary>
        /// Answers true for every channel number, without consulting the base class.
        /// </summary>
        public override bool IsSendedOnMessageChannel(int messageChannel)
        {
            return true;
        }

        /// <summary>
        /// Exposes UserId through the base GetUserId.
        /// </summary>
        public override long GetUserId()
        {
            return UserId;
        }
    }
}
