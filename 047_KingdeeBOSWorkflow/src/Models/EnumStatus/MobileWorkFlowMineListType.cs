namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    /// <summary>
    /// Selects which of the current user's own requests a mobile list shows.
    /// </summary>
    public enum MobileWorkFlowMineListType
    {
        /// <summary>
        /// 我的申请
        /// </summary>
        Mine,
        /// <summary>
        /// 我的申请(以往)
        /// </summary>
        MineHis
    }
}
