namespace IxbeNo.MFG.PLN.App.Core.AppBusinessService
{
    /// <summary>
    /// 获取预留量的参数类
    /// </summary>
    public class GetReserveArgs
    {
        /// <summary>
        /// 物料Id
        /// </summary>
        public long MtrlId { set; get; }

        /// <summary>
        /// 辅助属性Id
        /// </summary>
        public long AuxPropId { set; get; }

        /// <summary>
        /// 业务发生的库存组织，对年初库存而言，针对源库存组织找预留
        /// 对调拨订单这类业务单据而言，该参数指代供应库存组织
        /// </summary>
        public long SrcOrgId { set; get; }

        /// <summary>
        /// 业务发生的目的库存组织，对年初库存而言，该参数无意义
        /// 对调拨订单这类业务单据而言，该参数指代申请库存组织
        /// </summary>
        public long DestOrgId { set; get; }
        /// <summary>
        /// BOMId
        /// </summary>
        public long BomId { set; get; }
        /// <summary>
        /// 计划跟踪号
        /// </summary>
        public string MtoNo { set; get; }
        /// <summary>
        /// 物料主键Id(供内部拓展实现)
        /// </summary>
        public long MtrlMasterId { set; get; }

        /// <summary>
        /// Lookup key built from item, auxiliary property and both organizations; BomId, MtoNo and
        /// MtrlMasterId are not part of it, so args differing only in those share one key.
        /// </summary>
        public string Key
        {
            get
            {
                // Example: MtrlId 100, AuxPropId 0, SrcOrgId 1, DestOrgId 2 gives "100_0_1_2".
                // DestOrgId still appears when it has no meaning, as for opening stock.
                return $"{this.MtrlId}_{this.AuxPropId}_{this.SrcOrgId}_{this.DestOrgId}";
            }
        }
    }
}
