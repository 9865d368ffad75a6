using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.Models.Mobile
{
    public class MobileWfUserSettingModel
    {
        public MobileWfUserSettingModel()
        {
            ApprovalRouteSort = MobileApprovalRouteSortType.Desc;
            JumpType = MobileApprovalJumpType.Default;
        }

        /// <summary>
        /// 审批意见排序方式
        /// </summary>
        public MobileApprovalRouteSortType ApprovalRouteSort { get; set; }

        /// <summary>
        /// 审批完成后的跳转方式
        /// </summary>
        public MobileApprovalJumpType JumpType { get; set; }

        /// <summary>
        /// 待办的排序用法
        /// </summary>
        public MobileTodoSortType TodoSortType { get; set; }

        /// <summary>
        /// 是否按照单据获取历史记录
        /// </summary>
        public bool IsUserHistoryByBill { get; set; }

        /// <summary>
        /// 签名板方向
        /// </summary>
        public MobileSignDirection SignDirection { get; set; }
    }
}
