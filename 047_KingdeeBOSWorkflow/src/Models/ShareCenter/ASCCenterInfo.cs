using System.Collections.Generic;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.Models.ShareCenter
{
    /// <summary>
    /// 个人的任务池信息
    /// </summary>
    [Description("共享任务池之个人信息")]
    public class ASCCenterInfo
    {
        /// <summary>待办数量</summary>
        public int TodoAssignCount { get; set; }
        /// <summary>已处理数量</summary>
        public int FinishedAssignCount { get; set; }
        /// <summary>已处理历史数量</summary>
        public int FinishedAssignHisCount { get; set; }
        /// <summary>待领取数量</summary>
        public int WaitAssignCount { get; set; }
        /// <summary>已领取数量</summary>
        public int MyAssignCount { get; set; }
        /// <summary>已领取历史数量</summary>
        public int MyAssignHisCount { get; set; }
        /// <summary>待办单据列表</summary>
        public Dictionary<string, string> TodoAssignBills { get; set; }
        /// <summary>已处理单据列表</summary>
        public Dictionary<string, string> FinishedAssignBills { get; set; }
        /// <summary>已处理历史单据列表</summary>
        public Dictionary<string, string> FinishedAssignBillHis { get; set; }
        /// <summary>待领取单据列表</summary>
        public Dictionary<string, string> WaitAssignBills { get; set; }
        /// <summary>已领取单据列表</summary>
        public Dictionary<string, string> MyAssignBills { get; set; }
        /// <summary>已领取历史单据列表</summary>
        public Dictionary<string, string> MyAssignBillHis { get; set; }
        /// <summary>拥有审批权限</summary>
        public bool HasDealAssignPermission { get; set; }
        /// <summary>拥有管理权限</summary>
        public bool HasManageAssignPermission { get; set; }
    }
}
