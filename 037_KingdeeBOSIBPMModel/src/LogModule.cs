using System;

namespace Kingdee.BOS.IBPM.Model
{
	/// <summary>
	/// 日志模型
	/// </summary>
	public enum LogModule
	{
		/// <summary>
		/// The default for a module that matches none of the named areas.
		/// </summary>
		Other = 0,
		/// <summary>
		/// 设计器
		/// </summary>
		Designer = 1,
		/// <summary>
		/// 引擎
		/// </summary>
		Engine = 2,
		/// <summary>
		/// 任务
		/// </summary>
		Action = 3,
		/// <summary>
		/// 监听器
		/// </summary>
		Event = 4,
		/// <summary>
		/// 定时
		/// </summary>
		Schedule = 5
	}
}
