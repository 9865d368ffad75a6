/*
 * Supplies the channel codes used when querying the message center.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class MessageQueryUtils
    {
        public static int[] GetMessageCenterValidChannels()
        {
            return new int[] { (int)MessageChannelType.MessageCenter, (int)MessageChannelType.MessageCenter, (int)MessageChannelType.MessageCenter };
        }
    }
}
