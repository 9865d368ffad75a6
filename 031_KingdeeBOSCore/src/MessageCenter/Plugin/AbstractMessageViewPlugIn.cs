using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.MessageCenter.Plugin.Arg;

namespace Kingdee.BOS.Core.MessageCenter.Plugin
{
    /// <summary>
    /// 消息查看插件
    /// </summary>
    public abstract class AbstractMessageViewPlugIn : IMessageViewPlugIn
    {
        /// <summary>
        /// 自定义处理消息
        /// </summary>
        /// <param name="messageViewEventArgs"></param>
        /// <param name="View"></param>
        public virtual void CustomMessageView(MessageViewEventArgs messageViewEventArgs, IDynamicFormView View)
        {
        }
    }
}
