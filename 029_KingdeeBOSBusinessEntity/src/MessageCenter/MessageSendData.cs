/*
 * Wraps an untyped payload object for sending a message.
 */
namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class MessageSendData
    {
        public object Data { get; set; }
    }
}
