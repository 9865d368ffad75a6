using IxbeNo.Core.MFG.EnumConst;

namespace IxbeNo.Core.MFG.SFC
{
    /// <summary>
    /// 检验单回写校验中间参数
    /// </summary>
    public class InspectBillWriteBackValidate
    {
        /// <summary>
        /// 检验单ID
        /// </summary>
        public long InspectBillId
        {
            get; set;
        }

        /// <summary>
        /// 检验单分录ID
        /// </summary>
        public long InspectBillEntryId
        {
            get; set;
        }

        /// <summary>
        /// 上游单据类型
        /// </summary>
        public string SrcBillType
        {
            get; set;
        }
        /// <summary>
        /// 上游单据ID
        /// </summary>
        public long SrcBillId
        {
            get; set;
        }
        /// <summary>
        /// 上游单据分录ID
        /// </summary>
        public long SrcBillEntryId
        {
            get; set;
        }

        /// <summary>
        /// 工序计划详细ID
        /// </summary>
        public long OptPlanDetailId
        {
            get; set;
        }
        /// <summary>
        /// 最大可检验数量
        /// </summary>
        public decimal QuaQty
        {
            get; set;
        }
        /// <summary>
        /// 校验通过
        /// </summary>
        public bool ValidatePass
        {
            get; set;
        }
        
    }
}
