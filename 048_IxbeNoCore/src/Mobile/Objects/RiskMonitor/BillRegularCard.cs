using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG;

namespace IxbeNo.Core.Mobile.Objects.RiskMonitor
{
    /// <summary>
    /// 单据常规卡片
    /// </summary>
    public class BillRegularCard
    {
        /// <summary>
        /// 财务组织名称
        /// </summary>
        public string ExpenseOrgName { get; set; }

         /// <summary>
        /// 当前单据被退回次数
        /// </summary>
        public int CurrentBillRebackTimes { get; set; }

        /// <summary>
        /// 申请人（新增申请人 变更 触发数据加载的人）返工单数量
        /// </summary>
        public int ProposerBillRebackCounts { get; set; }

        /// <summary>
        /// 申请人（新增申请人 变更 触发数据加载的人）单据数量
        /// </summary>
        public int ProposerBillCounts { get; set; }

        /// <summary>
        /// 财务组织返工单数量
        /// </summary>
        public int ExpenseOrgBillRebackCounts { get; set; }

        /// <summary>
        /// 财务组织单据数量
        /// </summary>
        public int ExpenseOrgBillCounts { get; set; }
    }
}
