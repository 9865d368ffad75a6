using Kingdee.BOS.DataCenterContainer;

namespace Kingdee.BOS.App.MessageCenter.Notify
{
    /// <summary>
    /// 消息接收物理中心实例容器
    /// </summary>
    public class MessageReceiveImplContainer : DataCenterContainer<IMessageReceiveImpl>
    {
    }
}
