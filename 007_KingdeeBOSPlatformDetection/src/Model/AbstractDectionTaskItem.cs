using System.Collections.Generic;
using Kingdee.BOS.PlatformDetection.Contracts;

namespace Kingdee.BOS.PlatformDetection.Model
{
	/// <summary>
	/// 检测任务执行项（明细）
	/// </summary>
	public class AbstractDectionTaskItem : IDectionTaskItem
	{
		/// <summary>
		/// Item plug-ins find their item by this id, compared ignoring case.
		/// </summary>
		public string TaskItemID { get; set; }

		/// <summary>
		/// Source of the parameter string; when null, the item plug-in gets no Parameters.
		/// </summary>
		public IDectionProjectItem ProjectItemModel { get; set; }

		/// <summary>
		/// 项目状态
		/// 
		/// 0-准备检测
		/// 1-正在检测
		/// 2-检测暂停
		/// 3-停止检测
		/// 4-检测完成
		/// 5-出现错误
		/// </summary>
		public DectionTaskItemState ItemState { get; set; }

		/// <summary>
		/// 检测项目序号，用于排序用途
		/// </summary>
		public int ItemSeq { get; set; }

		/// <summary>
		/// 检测消息
		/// </summary>
		public string ItemMsg { get; set; }

		/// <summary>
		/// 检测详细内容
		/// </summary>
		public List<IDectionTaskDetail> TaskDetails { get; set; }
	}
}
