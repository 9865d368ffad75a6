namespace IxbeNo.Core.MFG.SFC.SFCStruct
{
    /// <summary>
    /// 报废数量VO
    /// </summary>
    public class ScrapQtyVO
    {
        /// <summary>
        /// 基本单位过站报废量
        /// </summary>
        public decimal BaseTempProcScrapQty;

        /// <summary>
        /// 基本单位物料报废量
        /// </summary>
        public decimal BaseTempMtrlScrapQty;
    }
}
