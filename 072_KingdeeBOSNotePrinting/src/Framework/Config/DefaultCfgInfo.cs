/*
 * Single shared holder of the DefaultOption.py resource script; it is the first script run by
 * ConfigUtil.CreateConfig and the first text joined in ConfigUtil.GetRuntimeConfigDic.
 */
using Microsoft.Scripting.Hosting;
using IronPython.Hosting;
using IronPython.Runtime;
using Microsoft.Scripting;

namespace Kingdee.BOS.NotePrinting.Framework.Config
{
	/// <summary>
	/// 默认配置信息
	/// </summary>
	internal class DefaultCfgInfo : ResourcePyContentInfo
	{
		private const string ResourceName =
			"Kingdee.BOS.NotePrinting.Framework.NotePrintScripts.DefaultOption.py";

		/// <summary>
		/// 配置内容信息
		/// </summary>
		public static readonly DefaultCfgInfo CfgInfo;

		static DefaultCfgInfo()
		{
			CfgInfo = new DefaultCfgInfo();
		}

		
		private DefaultCfgInfo() : base(ResourceName)
		{
		}
	}
}
