namespace Kingdee.BOS.Core.Warn.Message
{
    /// <summary>
    /// 预警消息分组信息 (UserWarnMessage.WarnMessageGroups).
    /// </summary>
    public class WarnMsgItemGroupInfo
    {
    }
}
