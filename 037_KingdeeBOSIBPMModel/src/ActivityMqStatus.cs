namespace Kingdee.BOS.IBPM.Model
{
    /// <summary>
    /// 活动消息状态
    /// </summary>
    public enum ActivityMqStatus
	{

		/// <summary>
		/// 未处理的
		/// </summary>
		Untreated = 0,
		/// <summary>
		/// 已完成
		/// </summary>
		Completed = 1
	}
}
