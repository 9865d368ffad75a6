/*
 * Demand row used when rebuilding reserves: it adds to DemandRowInfo the dimension values before
 * and after the change.
 */
using System;

namespace IxbeNo.Core.MFG.PLN.Reserved
{
    /// <summary>
    /// 重建数据集合行
    /// </summary>
    [Serializable]   
    public class ReserveDemandChangeRow : DemandRowInfo
    {      
        /// <summary>
        /// Both dimension objects start non-null, so callers can fill their fields directly.
        /// </summary>
        public ReserveDemandChangeRow()
        {
            OldBillFieldInfo = new DimensionField();
            NewBillFieldInfo = new DimensionField();
        }       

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
