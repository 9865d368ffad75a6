using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.MessageCenter.Plugin.Arg;

namespace Kingdee.BOS.Core.MessageCenter.Plugin
{
    /// <summary>
    /// 消息View插件
    /// 用于次消息View的购置内容，以及定义次消息View内部的交互事件/打开时刷新数据等内部的消息个性化处理
    /// </summary>
    public interface IMessageViewPlugIn
    {
        /// <summary>
        /// 自定义消息View
        /// </summary>
        void CustomMessageView(MessageViewEventArgs messageViewEventArgs, IDynamicFormView View);
    }
}
