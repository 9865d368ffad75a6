namespace IxbeNo.Core.Mobile.Objects
{
    /// <summary>
    /// 个人经营情况的单据配置信息
    /// </summary>
    public class SalesManBulletinConfig
    {
        /// <summary>
        /// 单据ID
        /// </summary>
        public string BillName { get; set; }

        /// <summary>
        /// 是否启用账簿
        /// </summary>
        public bool IsEnableAcctPolicy { get; set; }

        /// <summary>
        /// 选择账簿
        /// </summary>
        public long SelectedAcctPolicyId { get; set; }
    }
}
