/*
 * A receiver addressed by mail address and name.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.MessageCenter.Model.Receiver
{
    public class MailMessageReceiver : AbstractMessageReceiver
    {
        /// <summary>
        /// 邮箱
        /// </summary>
        public string MailAddress { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Claims the Mail channel for itself; for every other channel the base class decides.
        /// </summary>
        public override bool IsSendedOnMessageChannel(int messageChannel)
        {
            if (messageChannel == (int)MessageChannelType.Mail)
            {
                return true;
            }
            return base.IsSendedOnMessageChannel(messageChannel);
        }
    }
}
