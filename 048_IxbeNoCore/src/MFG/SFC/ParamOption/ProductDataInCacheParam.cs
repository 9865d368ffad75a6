namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    /// <summary>
    /// Describes one product or serial number held in a cache during processing.
    /// </summary>
    public class ProductDataInCacheParam
    {
        /// <summary>
        /// 物料ID
        /// </summary>
        public long MaterialId
        {
            get; set;
        }
        /// <summary>
        /// 序列号ID
        /// </summary>
        public long SnId
        {
            get; set;
        }
        /// <summary>
        /// 组织ID
        /// </summary>
        public long OrgId
        {
            get; set;
        }
        /// <summary>
        /// 箱号
        /// </summary>
        public string BoxNumber
        {
            get; set;
        }
        /// <summary>
        /// 序列号
        /// </summary>
        public string SNNumber
        {
            get; set;
        }
        /// <summary>
        /// 生产订单ID
        /// </summary>
        public long MoId
        {
            get; set;
        }
        /// <summary>
        /// 生产订单分录ID
        /// </summary>
        public long MoEntryId
        {
            get; set;
        }
        /// <summary>
        /// 工序计划ID|工序计划ID（批量接收用）
        /// </summary>
        public long OpPlanningId
        {
            // Also used for the batch-receive case, per the summary above.
            get; set;
        }
        /// <summary>
        /// 工序计划序列ID
        /// </summary>
        public long OpSeqId
        {
            get; set;
        }
        /// <summary>
        /// 工序号
        /// </summary>
        public int OpOperNo
        {
            get; set;
        }
        /// <summary>
        /// 物料类型
        /// </summary>
        public string MaterialType
        {
            get; set;
        }
        /// <summary>
        /// 追溯号
        /// </summary>
        public string TrackNumber
        {
            get; set;
        }
        /// <summary>
        /// 投入物料类型判断
        /// </summary>
        public bool IsPrdSN
        {
            get; set;
        }
        /// <summary>
        /// A public field, not a property, so serializers or binders that handle only properties
        /// skip it; it starts null.
        /// </summary>
        public InputMaterialInfoParam item;
    }
}
