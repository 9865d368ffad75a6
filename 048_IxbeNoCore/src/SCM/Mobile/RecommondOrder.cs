namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// 推荐订单数据
    /// </summary>
    public class RecommondOrder
    {
        /// <summary>
        /// 客户名称
        /// </summary>
        public string CustName { get; set; }
        /// <summary>
        /// 日期
        /// </summary>
        public string Date { get; set; }
        /// <summary>
        /// 编号
        /// </summary>
        public string BillNo { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public string BillAmount { get; set; }
        /// <summary>
        /// 币别符号
        /// </summary>
        public string CurSysmbol { get; set; }
        /// <summary>
        /// URL
        /// </summary>
        public string Url { get; set; }
    }
}
