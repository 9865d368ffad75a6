/*
 * Bare carrier for a source entry's base-unit quantity, settlement org and parent ratio, keyed by
 * FID, FEntryID and FSrcEntryID, with no logic.
 */
namespace IxbeNo.FIN.AR.App.Core.ARCostFast
{
    public class CostDataBusiness
    {
        public long FID { get; set; }

        public long FEntryID { get; set; }

        public long FSrcEntryID { get; set; }

        /// 源单基本单位数量（目前支持发票，存货核算暂定）
        public decimal FBASICUNITQTY { get; set; }

        /// 结算组织
        public long FSettleOrgID { get; set; }
        public decimal ParentRow0ZF { get; set; }
        //父级扩展整单抵顶比例;默认值=0;
    }
}
