namespace Kingdee.BOS.IBPM.Model.Runtime
{
	/// <summary>
	/// 活动实例状态
	/// </summary>
	public enum ActInstStatus
	{
		/// <summary>
		/// 就绪状态
		/// </summary>
		Ready = 0,
		/// <summary>
		/// 完成状态 -等待结束
		/// </summary>
		Completed = 1,
        /// <summary>
        /// 挂起状态 结束完成就可以通过
        /// </summary>
        Idled = 2,
        /// <summary>
        /// 废弃状态
        /// </summary>
        Discarded = 3,
        /// <summary>
        /// 失败状态
        /// </summary>
        Failure = 4
    }
}
