namespace Kingdee.BOS.IBPM.Model
{
	/// <summary>
	/// 日志类型
	/// </summary>
	public enum LogType
	{
		/// <summary>
		/// 调试信息
		/// </summary>
		Debug = 0,
		/// <summary>
		/// 普通信息
		/// </summary>
		Info = 1,
		/// <summary>
		/// 告警信息
		/// </summary>
		Warn = 2,
		/// <summary>
		/// 错误消息
		/// </summary>
		Error = 3
	}
}
