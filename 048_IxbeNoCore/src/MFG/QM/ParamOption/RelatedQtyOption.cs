namespace IxbeNo.Core.MFG.QM.ParamOption
{
    /// <summary>
    /// 相关数量返回类
    /// </summary>
    public class RelatedQtyOption
    {
        /// <summary>
        /// Setting each quantity to zero matches decimal's default, so every total starts at 0 and
        /// callers can accumulate with += at once. Nothing here prevents a negative value.
        /// </summary>
        public RelatedQtyOption()
        {
            this.BaseAcceptQty = 0;
            this.BaseRelatedAcceptQty = 0;
            this.BaseDefectQty = 0;
            this.BaseRelatedDefectQty = 0;
            this.BaseReAcceptQty = 0;
            this.BaseRelatedReAcceptQty = 0;
            this.BaseReturnQty = 0;
            this.BaseRelatedReturnQty = 0;
            this.BaseMtrlScrapQty = 0;
            this.BaseRelatedMtrlScrapQty = 0;
            // Pairs are assigned in mixed order, and BaseProcScrapQty and BaseRelatedProcScrapQty
            // are not adjacent. Order is irrelevant, since each is simply set to zero.
            this.BaseProcScrapQty = 0;
            this.BaseScrapQty = 0;
            this.BaseRelatedScrapQty = 0;
            this.BaseRelatedProcScrapQty = 0;
            this.BaseRepairQty = 0;
            this.BaseRelatedRepairQty = 0;
            this.BaseIncDefectyQty = 0;
            this.BaseRelatedIncDefectQty = 0;
            this.BaseProDefectyQty = 0;
            this.BaseRelatedProDefectQty = 0;
        }

        /// <summary>
        /// 合格量
        /// </summary>
        public decimal BaseAcceptQty { get; set; }

        /// <summary>
        /// 加急放行量
        /// </summary>
        public decimal BaseRelatedAcceptQty { get; set; }

        /// <summary>
        /// 不合格量
        /// </summary>
        public decimal BaseDefectQty { get; set; }

        /// <summary>
        /// 待判定量
        /// </summary>
        public decimal BaseRelatedDefectQty { get; set; }

        /// <summary>
        /// 让步接收数量
        /// </summary>
        public decimal BaseReAcceptQty { get; set; }

        /// <summary>
        /// 后续让步接收数量
        /// </summary>
        public decimal BaseRelatedReAcceptQty { get; set; }

        /// <summary>
        /// 换货退回数量
        /// </summary>
        public decimal BaseReturnQty { get; set; }

        /// <summary>
        /// 后续换货退回数量
        /// </summary>
        public decimal BaseRelatedReturnQty { get; set; }

        /// <summary>
        /// 物料报废量
        /// </summary>
        public decimal BaseMtrlScrapQty { get; set; }

        /// <summary>
        /// 后续物料报废量
        /// </summary>
        public decimal BaseRelatedMtrlScrapQty { get; set; }

        /// <summary>
        /// 工序报废数量
        /// </summary>
        public decimal BaseProcScrapQty { get; set; }

        /// <summary>
        /// 返工单位报废量
        /// </summary>
        public decimal BaseScrapQty { get; set; }

        /// <summary>
        /// 后续返工单位报废量
        /// </summary>
        public decimal BaseRelatedScrapQty { get; set; }

        /// <summary>
        /// 后续工序报废数量
        /// </summary>
        public decimal BaseRelatedProcScrapQty { get; set; }

        /// <summary>
        /// 返工单位返修量
        /// </summary>
        public decimal BaseRepairQty { get; set; }

        /// <summary>
        /// 后续返工
        /// </summary>
        public decimal BaseRelatedRepairQty { get; set; }

        /// <summary>
        /// 来料不良量
        /// </summary>
        public decimal BaseIncDefectyQty { get; set; }

        /// <summary>
        /// 来料不良数量
        /// </summary>
        public decimal BaseRelatedIncDefectQty { get; set; }

        /// <summary>
        /// 工序不良量
        /// </summary>
        public decimal BaseProDefectyQty { get; set; }

        /// <summary>
        /// 工序不良数量
        /// </summary>
        public decimal BaseRelatedProDefectQty { get; set; }
    }
}
