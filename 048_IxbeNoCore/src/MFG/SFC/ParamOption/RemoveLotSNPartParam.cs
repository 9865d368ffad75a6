namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    /// <summary>
    /// Identifies one lot or serial part to be removed from a task serial number.
    /// </summary>
    public class RemoveLotSNPartParam
    {
        /// <summary>
        /// 任务序列号ID
        /// </summary>
        public long PrdSerialId 
        { 
            get; set; 
        }
        /// <summary>
        /// 投入物料ID
        /// </summary>
        public long InputMaterialId 
        { 
            get; set; 
        }
        /// <summary>
        /// 投入序列号ID
        /// </summary>
        public long InputMaterialSerialId 
        { 
            get; set; 
        }
        /// <summary>
        /// 批次ID
        /// </summary>
        public long LotId 
        {
            get; set; 
        }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal LotQty 
        { 
            // Quantity in the business unit; LotBaseQty holds the same amount in the base unit.
            get; set; 
        }
        /// <summary>
        /// 基本数量
        /// </summary>
        public decimal LotBaseQty 
        { 
            get; set; 
        }
    }
}
