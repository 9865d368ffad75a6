using Kingdee.BOS.PlatformDetection.Contracts;

namespace Kingdee.BOS.PlatformDetection.Model
{
	/// <summary>
	/// One finding of a check; only details whose ResultType is not Normal are counted in the item
	/// summary.
	/// </summary>
	public class AbstractDectionTaskDetail : IDectionTaskDetail
	{
		/// <summary>
		/// 任务项ID
		/// </summary>
		public string TaskItemID { get; set; }

		/// <summary>
		/// 非法数据编码
		/// </summary>
		public string ResultNumber { get; set; }

		/// <summary>
		/// 检测结果类型。
		/// 0 正常。完全通过检测。
		/// 1 建议。系统不能完美运行，但可能运行正常。
		/// 2 警告。系统可以运行，但可能异常。
		/// 3 错误。系统业务可以部份运行，但会有异常出现。
		/// 4 致命。系统业务错误，请解决后才能重新启动。
		/// </summary>
		public DectionResultType ResultType { get; set; }

		/// <summary>
		/// 具体的非法数据描述信息
		/// </summary>
		public string ResultMsg { get; set; }

		/// <summary>
		/// 一般不在此明细中设置，此属性用于检测器返回的结论，是结果集的一份子，用户可以对这些结论进行处理。
		/// 处理后会把处理结果记入处理消息中。
		/// </summary>
		public DectionRepairType RepairType { get; set; }

		/// <summary>
		/// 是否修复过
		/// 0 未操作
		/// 1 已处理
		/// </summary>
		public bool IsRepaired { get; set; }

		/// <summary>
		/// 修复消息（手动、自动修复）
		/// </summary>
		public string RepairedMsg { get; set; }
	}
}
