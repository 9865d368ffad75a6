/*
 * Single shared holder of the CompileOptions.py resource script; it comes last both in the scripts
 * ConfigUtil.CreateConfig runs and in the text GetRuntimeConfigDic joins.
 */
using Microsoft.Scripting.Hosting;
using IronPython.Hosting;
using IronPython.Runtime;
using Microsoft.Scripting;

namespace Kingdee.BOS.NotePrinting.Framework.Config
{
	/// <summary>
	/// 系统强制编译选项
	/// </summary>
	internal class SysCfgInfo : ResourcePyContentInfo
	{
		private const string ResourceName = "Kingdee.BOS.NotePrinting.Framework.NotePrintScripts.CompileOptions.py";

		/// <summary>
		/// 配置内容信息
		/// </summary>
		public static readonly SysCfgInfo CfgInfo;
		
		static SysCfgInfo()
		{
			CfgInfo = new SysCfgInfo();
		}
		private SysCfgInfo() : base(ResourceName)
		{
		}
	}
}
