using Microsoft.Scripting.Hosting;
using IronPython.Hosting;
using IronPython.Runtime;
using Microsoft.Scripting;

namespace Kingdee.BOS.NotePrinting.Framework.Config
{
	/// <summary>
	/// 用户预编译代码选项
	/// </summary>
	internal class UserCodeInfo : ICfgInfo
	{
		/// <summary>
		/// 配置脚本内容
		/// </summary>
		private readonly string CodeContent;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="cfgCode">配置脚本内容</param>
		internal UserCodeInfo(string cfgCode)
		{
			CodeContent = cfgCode;
		}

		/// <summary>
		/// 加载自定义内容
		/// </summary>
		public void Execute(RuntimeConfig config)
		{
			// The compiled code is registered only when loading returns it; a null result leaves
			// the configuration unchanged.
			CompiledCode code = config.LoadPyContent(CodeContent);
			if (code == null) return;
			config.SetCompiledInfo(CodeContent, code);
		}
	}
}
