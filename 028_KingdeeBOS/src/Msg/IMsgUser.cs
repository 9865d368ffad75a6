namespace Kingdee.BOS.Msg
{
    /// <summary>
    /// 作为消息接收人的用户
    /// </summary>
    public interface IMsgUser : IMsgMember
    {
    }
}
