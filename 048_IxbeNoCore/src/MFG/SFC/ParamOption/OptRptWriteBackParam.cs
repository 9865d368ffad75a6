namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    /// <summary>
    /// 生产报工单回写参数
    /// </summary>
    public class OptRptWriteBackParam
    {
        /// <summary>
        /// 生产报单分录内码
        /// </summary>
        public long OptRptEntryId { get; set; }
        /// <summary>
        /// 合格数量
        /// </summary>
        public decimal BaseQuaQty { get; set; }
        /// <summary>
        /// 总不良数量
        /// </summary>
        public decimal BaseFailQty { get; set; }
        /// <summary>
        /// 过程不良
        /// </summary>
        public decimal BaseProcessFailQty { get; set; }
        /// <summary>
        /// 物料不良
        /// </summary>
        public decimal BaseMaterialFailQty { get; set; }
        /// <summary>
        /// 返工数量
        /// </summary>
        public decimal BaseReworkQty { get; set; }
    }
}
