namespace Kingdee.BOS.Workflow.Enums
{
    /// <summary>
    /// 移动审批扩展操作区域类型
    /// </summary>
    public enum MobApprovalExtOpArea
    {
        /// <summary>
        /// 底部菜单
        /// </summary>
        BottomMenu=0,

        /// <summary>
        /// 单据底部操作按钮
        /// </summary>
        BottomBill=1
    }
}
