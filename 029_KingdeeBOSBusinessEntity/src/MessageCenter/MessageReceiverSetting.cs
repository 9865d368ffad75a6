/*
 * A receiver reference made of an id and a display name.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class MessageReceiverSetting
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
