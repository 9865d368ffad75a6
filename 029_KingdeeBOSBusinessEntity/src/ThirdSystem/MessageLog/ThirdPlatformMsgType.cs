/*
 * Lists third-party platform message kinds; None is 0 and the rest count upward.
 */
namespace Kingdee.BOS.BusinessEntity.ThirdSystem.MessageLog
{
    public enum ThirdPlatformMsgType
    {
        None,
        Text,
        News,
        TextCard,
        TodoMsg,
        ChangeTodoMsg
    }
}
