/*
 * A receiver addressed by phone number.
 */
using Kingdee.BOS.BusinessEntity.MessageCenter;
using Kingdee.BOS.BusinessEntity.MessageCenter.Setting;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.MessageCenter.Model.Receiver
{
    public class MobileMessageReceiver : AbstractMessageReceiver
    {
        /// <summary>
        /// 电话
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Claims the Mobile channel; for every other channel the base class decides.
        /// </summary>
        public override bool IsSendedOnMessageChannel(int messageChannel)
        {
            if (messageChannel == (int)MessageChannelType.Mobile)
            {
                return true;
            }
            return base.IsSendedOnMessageChannel(messageChannel);
        }
    }
}
