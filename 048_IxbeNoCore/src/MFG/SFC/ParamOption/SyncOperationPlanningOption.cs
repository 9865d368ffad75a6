using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using System;

namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    /// <summary>
    /// 工序作业同步计划参数
    /// </summary>
    [Serializable]
    public class SyncOperationPlanningOption
    {
        /// <summary>
        /// 工序作业计划数据结构
        /// </summary>
        public FormMetadata OperationPlanningMetadata { get; private set; }

        /// <summary>
        /// 是否需要自动重排
        /// </summary>
        public bool IsAutoSchedule { get; set; }

        /// <summary>
        /// 原单据编码
        /// </summary>
        public string OldBillNo { get; set; }

        /// <summary>
        /// 原单据状态
        /// </summary>
        public string OldDocumentStatus { get; set; }

        /// <summary>
        /// 原审核人ID
        /// </summary>
        public long OldApproverId { get; set; }

        /// <summary>
        /// 原审核日期
        /// </summary>
        public DateTime OldApproveDate { get; set; }

        /// <summary>
        /// 原工艺路线ID
        /// </summary>
        public long OldRouteId { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="metadata"></param>
        public SyncOperationPlanningOption(FormMetadata metadata)
        {
            // The metadata can only be set here, so each option object is bound to the metadata it
            // was built with.
            this.OperationPlanningMetadata = metadata;
            // Auto rescheduling is on by default and must be turned off explicitly.
            this.IsAutoSchedule = true;
        }
    }
}
