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
	///  从资源文件中加载配置信息
	/// </summary>
	internal abstract class ResourceCfgInfo : ICfgInfo
	{
		/// <summary>
		/// 加载的Python配置内容
		/// </summary>
		public readonly string Content;

		/// <summary>
		/// 执行对象
		/// </summary>
		/// <param name="config"></param>
		public abstract void Execute(RuntimeConfig config);

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="resName">资源文件名</param>
		public ResourceCfgInfo(string resName)
		{
			// Content is null when the named resource is missing from this assembly.
			Content = ConfigUtil.GetResourceContent(resName);
		}
	}
}
