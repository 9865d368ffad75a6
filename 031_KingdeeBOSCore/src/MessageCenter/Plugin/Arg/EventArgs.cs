namespace Kingdee.BOS.Core.MessageCenter.Plugin.Arg
{
    /// <summary>
	/// 事件参数基类
	/// </summary>
	public class EventArgs
	{
		/// <summary>
		/// 事件发起者对象
		/// </summary>
		public object Sender { get; set; }
		/// <summary>
		/// 是否取消事件处理
		/// </summary>
		public bool Cancel { get; set; }
	}
}
