/*
 * Enumerates the message item kinds: zero for none and one for normal.
 */
namespace Kingdee.BOS.App.MessageCenter.MQ
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MessageItemType
    {
        None = 0,
        Normal = 1
    }
}
