using Kingdee.BOS.Core.MessageCenter;
using Kingdee.BOS.Core.MessageCenter.MessageShow;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.MessageCenter.UnReadMessage.MessageShow
{
    /// <summary>
    /// 消息展示插件demo
    /// </summary>
    public class MessageShowPluginDemo : AbstractMessageShowPlugin
    {
    }
}
