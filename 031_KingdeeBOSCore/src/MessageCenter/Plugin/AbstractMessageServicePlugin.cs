using Kingdee.BOS.Core.MessageCenter.Plugin.Arg;

namespace Kingdee.BOS.Core.MessageCenter.Plugin
{
	/// <summary>
	/// 消息服务插件抽象类
	/// </summary>
	public abstract class AbstractMessageServicePlugin : IMessageServicePlugin
	{
		/// <summary>
		/// 未读消息标记已读前事件
		/// </summary>
		/// <param name="beforeMessageReadedEventArgs"></param>
		public virtual void BeforeMessageReaded(BeforeMessageReadedEventArgs beforeMessageReadedEventArgs)
		{
		}

		/// <summary>
		/// 未读消息标记已读后事件
		/// </summary>
		/// <param name="afterMessageReadedEventArgs"></param>
		public virtual void AfterMessageReaded(AfterMessageReadedEventArgs afterMessageReadedEventArgs)
		{
		}
	}
}
