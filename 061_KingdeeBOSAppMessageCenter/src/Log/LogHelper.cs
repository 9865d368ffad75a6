using System;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.App.MessageCenter.Log
{
	/// <summary>
	/// 消息中心本地日志打印管理类
	/// </summary>
	public class LogHelper
	{
		/// <summary>
		/// Shared by every caller in the process; it is created once in the static constructor and
		/// never replaced.
		/// </summary>
		private static LogWriter _logWirter;
		/// <summary>
		/// 静态构造
		/// </summary>
		static LogHelper()
		{
			// All messages go out under the "MSGC" source name, and the flag name is handed to
			// LogWriter unchanged.
			_logWirter = new LogWriter("MSGC", "_isMessageCenterLog");
		}

		/// <summary>
		/// 打印调试信息
		/// </summary>
		/// <param name="msgFormat">调试信息格式话模版</param>
		/// <param name="args">格式化参数列表</param>
		public static void Debug(string msgFormat, params object[] args)
		{
			_logWirter.Debug(msgFormat, args);
		}

		/// <summary>
		/// 打印普通日志信息
		/// </summary>
		/// <param name="msgFormat">调试信息格式话模版</param>
		/// <param name="args">格式化参数列表</param>
		public static void Info(string msgFormat, params object[] args)
		{
			_logWirter.Info(msgFormat, args);
		}

		/// <summary>
		/// 打印异常信息
		/// </summary>
		/// <param name="ex">异常对象</param>
		/// <param name="msgFormat">调试信息格式话模版</param>
		/// <param name="args">格式化参数列表</param>
		public static void Error(Exception ex, string msgFormat, params object[] args)
		{
			_logWirter.Error(ex, msgFormat, args);
		}
	}
}
