namespace Kingdee.BOS.App.Core.Messages
{
    /// <summary>
    /// The kind of an item put on the message queue (MQMessageItem.ItemType); SendMessageInfo is the item
    /// MessageSendService also queues as 1.
    /// </summary>
    public enum MQDataType
    {
        None = 0,
        SendMessageInfo = 1
    }
}
