namespace Kingdee.BOS.Core.MessageCenter.Messageset
{
    /// <summary>
    /// 消息配置模型
    /// </summary>
    public class MessageSetModel
    {
    }
}
