/*
 * Holds the ApiDocument.py script, read once from an embedded resource into the single CfgInfo
 * instance, as text for ConfigUtil.GetConfigContent; its Execute does nothing, so it never loads
 * into a RuntimeConfig.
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
	internal class ApiDocumentCfgInfo : ResourceCfgInfo
	{
		private const string ResourceName = "Kingdee.BOS.NotePrinting.Framework.NotePrintScripts.ApiDocument.py";

		/// <summary>
		/// <see cref="CfgInfo"/>
		/// </summary>
		public static readonly ApiDocumentCfgInfo CfgInfo;

		static ApiDocumentCfgInfo()
		{
			CfgInfo = new ApiDocumentCfgInfo();
		}

		/// <summary>
		/// The private constructor keeps CfgInfo the only instance.
		/// </summary>
		private ApiDocumentCfgInfo() : base(ResourceName)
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
