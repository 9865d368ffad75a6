namespace Kingdee.BOS.IBPM.Model.Designer
{
    /// <summary>
    /// 自动任务状态
    /// </summary>
    public enum ActionBillStatus
    {
		/// <summary>
        /// 暂存
        /// </summary>
        Create = 0,
        /// <summary>
        /// 启用
        /// </summary>
        Enable = 1,
        /// <summary>
        /// 禁用
        /// </summary>
        Disable = 2
    }
}
