/*
 * One row of a reserve-link change: the bill it concerns, and its dimension values before and
 * after the change.
 */
namespace IxbeNo.Core.MFG.PLN.Reserved
{
    using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
    using System;
    
    /// <summary>
    /// 修改预留关系数据集合行
    /// </summary>
    [Serializable]
    public class ReserveChangeRow
    {
        /// <summary>
        /// All three objects are created up front, so a new row has non-null bill and dimension
        /// info unless a caller later assigns null.
        /// </summary>
        public ReserveChangeRow()
        {
            BillInfo = new OriBillInfo();
            OldBillFieldInfo = new DimensionField();
            NewBillFieldInfo = new DimensionField();
        }

        /// <summary>
        /// 单据信息
        /// </summary>
        public OriBillInfo BillInfo { get; set; }

        /// <summary>
        /// 原维度数据
        /// </summary>
        public DimensionField OldBillFieldInfo { get; set; }

        /// <summary>
        /// 新维度数据
        /// </summary>
        public DimensionField NewBillFieldInfo { get; set; }
    }
}
