using Microsoft.Scripting.Hosting;
using IronPython.Hosting;
using IronPython.Runtime;
using Microsoft.Scripting;

namespace Kingdee.BOS.NotePrinting.Framework.Config
{
	/// <summary>
	/// 用户自定义配置
	/// </summary>
	internal class UserCfgInfo : ICfgInfo
	{
		/// <summary>
		/// 配置脚本内容
		/// </summary>
		private readonly string CfgContent;

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="cfgContent">配置脚本内容</param>
		internal UserCfgInfo(string cfgContent)
		{
			// The script is stored as given and runs only when Execute is called.
			CfgContent = cfgContent;
		}

		/// <summary>
		/// 加载自定义内容
		/// </summary>
		public void Execute(RuntimeConfig config)
		{
			config.LoadPyContent(CfgContent);
		}
	}
}
