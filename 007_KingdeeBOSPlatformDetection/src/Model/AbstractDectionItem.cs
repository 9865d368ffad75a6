using Kingdee.BOS.PlatformDetection.Contracts;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.PlatformDetection.Model
{
	/// <summary>
	/// Registered checker definition; ClassName names the plug-in class to load.
	/// </summary>
	public class AbstractDectionItem: IDectionItemModel
	{
		/// <summary>
		/// 检测器项ID
		/// </summary>
		public string DectionItemId { get; set; }

		/// <summary>
		/// 检测器编码
		/// </summary>
		public string Number { get; set; }

		/// <summary>
		/// 检测器名称
		/// </summary>
		public LocaleValue Name { get; set; }

		/// <summary>
		/// 检测器描述
		/// </summary>
		public LocaleValue Description { get; set; }

		/// <summary>
		/// 是否内置检测器
		/// 如果为系统检测器，不能删除修改
		/// </summary>
		public bool IsSystem { get; set; }

		/// <summary>
		/// 检测器类
		/// </summary>
		public string ClassName { get; set; }
	}
}
