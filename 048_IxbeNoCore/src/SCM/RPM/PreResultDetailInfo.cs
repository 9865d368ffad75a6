namespace IxbeNo.Core.SCM.RPM
{
    // 促销策略返利结果明细类
    public class PreResultDetailInfo
    {
        // ID
        public string Id { get; set; }

        // 返利冲抵单ID
        public long rpId { get; set; }

        // 返利冲抵 返利政策ID
        public long policyId { get; set; }

        // 结果单里面存储的 销售订单的ID
        public long billId { get; set; }
        // 返利冲抵 销售订单号
        public string billNo { get; set; }

        // 返利冲抵 销售订单的分录ID
        public long billEntryId { get; set; }

        // 返利冲抵 销售订单的行分录
        public int seq { get; set; }

        // 返利冲抵 物料ID
        public long materialId { get; set; }

        // 返利冲抵 基本计量单位
        public long baseUnitId { get; set; }

        // 返利冲抵 销售订单的基本数量
        public decimal baseQty { get; set; }

        // 返利冲抵 单位
        public long unitId { get; set; }

        // 返利冲抵 销售订单的数量
        public decimal qty { get; set; }

        // 返利冲抵计算的返利金额
        public decimal amount { get; set; }

        // 返利冲抵 币别
        public long currencyId { get; set; }

        // 表单标识
        public string formId { get; set; }
    }
}
