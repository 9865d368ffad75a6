using System.Collections.Generic;
using Kingdee.BOS.PlatformDetection.Contracts;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.PlatformDetection.Model
{
	/// <summary>
	/// Check scheme: the ordered checks plus the names of task plug-in assemblies.
	/// </summary>
	public class AbstractDectionProject : IDectionProjectModel
	{
		/// <summary>
		/// 检测方案项ID
		/// </summary>
		public string DectionProjectId { get; set; }

		/// <summary>
		/// 检测方案名称
		/// </summary>
		public LocaleValue Name { get; set; }

		/// <summary>
		/// 检测项集合
		/// </summary>
		public List<IDectionProjectItem> DectionItems { get; set; }

		/// <summary>
        /// 自定义检测插件程序集名称列表
		/// </summary>
		public List<string> PlugIns { get; set; }
	}
}
