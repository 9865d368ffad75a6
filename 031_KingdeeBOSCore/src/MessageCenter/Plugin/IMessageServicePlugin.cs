using Kingdee.BOS.Core.MessageCenter.Plugin.Arg;

namespace Kingdee.BOS.Core.MessageCenter.Plugin
{
    /// <summary>
    /// 消息中心消息动态服务插件
    /// </summary>
    public interface IMessageServicePlugin
    {
        /// <summary>
        /// 消息已读前触发
        /// </summary>
        void BeforeMessageReaded(BeforeMessageReadedEventArgs beforeMessageReadedEventArgs);

        /// <summary>
        /// 消息已读后
        /// </summary>
        void AfterMessageReaded(AfterMessageReadedEventArgs afterMessageReadedEventArgs);
    }
}
