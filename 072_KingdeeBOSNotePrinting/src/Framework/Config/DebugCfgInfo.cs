/*
 * Optionally swaps in a debug script. If APP_DATA\NotePrintDebug.py exists under the application
 * base directory, it is loaded into the config, and only when it sets UseDebugCode to true does it
 * become the config's compiled code.
 */
using System;
using Microsoft.Scripting.Hosting;
using IronPython.Hosting;
using IronPython.Runtime;
using Microsoft.Scripting;
using System.IO;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.Framework.Config
{
	/// <summary>
	/// 调试选项
	/// </summary>
	internal class DebugCfgInfo : ICfgInfo
	{
		/// <summary>
		/// 调试词典文件路径
		/// </summary>
		private const string DebugFilePath = @"APP_DATA\NotePrintDebug.py";

		/// <summary>
		/// 构造函数
		/// </summary>
		internal DebugCfgInfo()
		{
		}

		/// <summary>
		/// 加载自定义内容
		/// </summary>
		public void Execute(RuntimeConfig config)
		{
			var currentDomain = AppDomain.CurrentDomain;
			string debugFilePath = currentDomain.BaseDirectory + DebugFilePath;
			if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(debugFilePath))
				return;

			if (!File.Exists(debugFilePath))
				return;
			string debugContent = File.ReadAllText(debugFilePath);

			// When loading gives no compiled code, nothing else is done.
			CompiledCode code = config.LoadPyContent(debugContent);
			if (code == null) return;

			bool _UseDebugCode;
			if (config.GetVariable<bool>("UseDebugCode",out _UseDebugCode) && _UseDebugCode)
			{
				config.SetCompiledInfo(debugContent, code);
			}
		}
	}
}
