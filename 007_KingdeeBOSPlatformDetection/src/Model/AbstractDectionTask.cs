using System.Collections.Generic;
using Kingdee.BOS.PlatformDetection.Contracts;

namespace Kingdee.BOS.PlatformDetection.Model
{
	/// <summary>
	/// 检测任务单实体
	/// </summary>
	public class AbstractDectionTask : IDectionTaskModel
	{
		/// <summary>
		/// 检测任务编码
		/// </summary>
		public string DectionTaskId { get; set; }

		/// <summary>
		/// 检测方案内码
		/// </summary>
		public string DectionProjectId { get; set; }

		/// <summary>
		/// Project this task was created from; its DectionProjectId need not be kept in step with
		/// this object's own id.
		/// </summary>
		public IDectionProjectModel ProjectModel { get; set; }

		/// <summary>
		/// 检测任务状态
		/// </summary>
		public DectionTaskState TaskState { get; set; }

		/// <summary>
		/// 任务项列表
		/// </summary>
		public List<IDectionTaskItem> TaskItems { get; set; }

		/// <summary>
		/// 结果信息
		/// </summary>
		public string TaskMsg { get; set; }
	}
}
