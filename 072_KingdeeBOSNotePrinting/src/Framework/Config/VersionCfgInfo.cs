/*
 * Holds the VersionDefaultOption.py script, read once from an embedded resource into the single
 * CfgInfo instance, for ConfigUtil.GetConfigContent to return as text.
 */
using Kingdee.BOS.NotePrinting.Framework.ProcessUnit;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Microsoft.Scripting;
using Microsoft.Scripting.Actions;
using IronPython.Runtime;
using IronPython.Runtime.Types;

namespace Kingdee.BOS.NotePrinting.Framework.Config
{
	/// <summary>
	/// NPy版本配置选项
	/// </summary>
	internal class VersionCfgInfo : ResourceCfgInfo
	{
		private const string ResourceName =
			"Kingdee.BOS.NotePrinting.Framework.NotePrintScripts.VersionDefaultOption.py";

		/// <summary>
		/// <see cref="CfgInfo"/>
		/// </summary>
		public static readonly VersionCfgInfo CfgInfo;
		
		static VersionCfgInfo()
		{
			CfgInfo = new VersionCfgInfo();
		}

		/// <summary>
		/// Execute is empty, so this script is never loaded into a RuntimeConfig; the private
		/// constructor keeps CfgInfo the only instance.
		/// </summary>
		private VersionCfgInfo() : base(ResourceName)
		{
		}

		/// <summary>
		/// 无需执行
		/// </summary>
		/// <param name="config"></param>
		public override void Execute(RuntimeConfig config)
		{
		}

	}
}
