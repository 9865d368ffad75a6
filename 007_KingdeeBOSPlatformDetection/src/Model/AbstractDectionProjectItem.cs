using Kingdee.BOS.PlatformDetection.Contracts;

namespace Kingdee.BOS.PlatformDetection.Model
{
	/// <summary>
	/// 检测方案执行项（明细）
	/// </summary>
	public class AbstractDectionProjectItem : IDectionProjectItem
	{
		/// <summary>
		/// 方案项内码
		/// </summary>
		public string ProjectItemId { get; set; }

		/// <summary>
		/// 检测器模型
		/// </summary>
		public IDectionItemModel DectionItemModel { get; set; }

		/// <summary>
		/// 参数，参数的实际值由Item对象进行解析
		/// </summary>
		public string ItemParam { get; set; }

		/// <summary>
		/// 检测项目序号，用于排序用途
		/// </summary>
		public int ItemSeq { get; set; }

        /// <summary>
        /// 检测项目插件，可以理解为抽象检测项目
        /// </summary>
        public IDectionItemPlugIn ItemPlugIns { get; set; }
	}
}
