using Kingdee.BOS.Workflow.Models.EnumStatus;


namespace Kingdee.BOS.Workflow.Assignment
{
	/// <summary>
	/// 表单锁定解锁操作业务对象
	/// </summary>
	/// <remarks>
	/// 辅助系统完成解锁的操作；
	/// </remarks>
	public class LockedAssign
	{
		/// <summary>
		/// 任务ID字符串
		/// </summary>
		public string AssignId { get; set; }

		/// <summary>
		/// 任务状态
		/// </summary>
		public AssignStatus Status { get; set; }

		/// <summary>
		/// 锁定状态，标注当前表单是否锁定的状态
		/// </summary>
		public bool IsLocked { get; set; }

		/// <summary>
		/// 解锁成功；
		/// </summary>
		public bool IsSuccess { get; private set; }

		/// <summary>
		/// 解锁操作
		/// </summary>
		/// <returns></returns>
		public bool UnlockSuccess()
		{
			// Unlocking is allowed only for a pending task whose form is still locked. Any other
			// combination records failure.
			IsSuccess = Status == AssignStatus.Pending && IsLocked;

			return IsSuccess;
		}
	}
}
