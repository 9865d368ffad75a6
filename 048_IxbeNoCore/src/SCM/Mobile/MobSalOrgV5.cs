namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 移动端销售组织V5
    /// </summary>
    public class MobSalOrgV5
    {
        /// <summary>
        /// 销售组织Id
        /// </summary>
        public long SalOrgId { get; set; }
        /// <summary>
        /// 库存组织Id
        /// </summary>
        public long StockOrgId { get; set; }
        /// <summary>
        /// 货主组织Id
        /// </summary>
        public long SettleOrgId { get; set; }
    }
}
