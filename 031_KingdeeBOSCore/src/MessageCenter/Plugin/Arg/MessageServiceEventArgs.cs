using System.Collections.Generic;

using Kingdee.BOS;
using Kingdee.BOS.Core.MessageCenter;

namespace Kingdee.BOS.Core.MessageCenter.Plugin.Arg
{
	/// <summary>
	/// 消息服务相关事件参数类
	/// </summary>
	public class MessageServiceEventArgs
	{
		/// <summary>
		/// 主上下文
		/// </summary>
		public Context Context { get; private set; }

		/// <summary>
		/// 事件参数
		/// </summary>
		/// <param name="ctx"></param>
		public MessageServiceEventArgs(Context ctx)
		{
			// Context can only be set here. A null ctx is stored as is.
			this.Context = ctx;
		}
	}

	/// <summary>
	/// 消息服务用于标记已读之后参数
	/// </summary>
	public class AfterMessageReadedEventArgs : MessageServiceEventArgs
	{
		/// <summary>
        /// 消息列表的信息，可通过插件自己删除诸如为整数表同一个Id但是一个是7一个是8的，表里不存在这样的Id,为了对其整体操作，就要这个参数作判断
		/// </summary>
		public List<MessageItemEntityInfo> MessageItemEntityInfos { get; private set; }

		/// <summary>
		/// 消息服务用于标记已读之后参数构造方法
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="messageItemEntityInfos">标记已读的消息集合</param>
		public AfterMessageReadedEventArgs(Context ctx, List<MessageItemEntityInfo> messageItemEntityInfos)
			: base(ctx)
		{
			// A null list becomes an empty one, so handlers can iterate without a null check. A
			// non-null list is kept by reference, so items a plugin removes are also gone from the
			// caller's list.
			MessageItemEntityInfos = messageItemEntityInfos ?? new List<MessageItemEntityInfo>();
		}
	}

	/// <summary>
	/// 消息服务用于标记已读之前参数
	/// </summary>
	public class BeforeMessageReadedEventArgs : MessageServiceEventArgs
	{
		/// <summary>
        /// 消息列表的信息，可通过插件自己删除诸如为整数表同一个Id但是一个是7一个是8的，表里不存在这样的Id,为了对其整体操作，就要这个参数作判断
		/// </summary>
		public List<MessageItemEntityInfo> MessageItemEntityInfos { get; private set; }

		
		/// <summary>
		/// 消息服务用于标记已读之前参数构造方法
		/// </summary>
		/// <param name="ctx"></param>
		/// <param name="messageItemEntityInfos">标记已读的消息集合</param>
		public BeforeMessageReadedEventArgs(Context ctx, List<MessageItemEntityInfo> messageItemEntityInfos)
			: base(ctx)
		{
			// Same rule as the after-read args: the caller's list is shared, so changes made in
			// BeforeMessageReaded are visible to the caller once the hook returns.
			MessageItemEntityInfos = messageItemEntityInfos ?? new List<MessageItemEntityInfo>();
		}
	}
}
