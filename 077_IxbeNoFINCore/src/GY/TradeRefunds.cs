/*
 * Refund document header with its line items in details. Dates are strings, and approve and cancel
 * are bools while status is free text. Nothing here initializes details, so it stays null until it
 * is assigned and should be checked before it is iterated.
 */
namespace IxbeNo.FIN.Core.GY
{
    /// <summary>
    /// 退款单
    /// </summary>
    public class TradeRefunds
    {
        public string create_date { get; set; }
        public string modify_date { get; set; }
        public string code { get; set; }
        /// <summary>
        /// amount is a decimal at header level, while each RefundDetails line holds qty as a string
        /// and price as a decimal.
        /// </summary>
        public decimal amount { get; set; }
        public bool approve { get; set; }
        public bool cancel { get; set; }
        public string note { get; set; }
        public string reason { get; set; }
        public string agree_date { get; set; }
        public string refund_phase { get; set; }
        public string account_id { get; set; }
        public string account { get; set; }
        public string status { get; set; }
        public string shop_code { get; set; }
        public string vip_code { get; set; }
        public string payment_type_code { get; set; }
        public string type_code { get; set; }
        public string approveDate { get; set; }
        public string platfrom_code { get; set; }
        public string refund_code { get; set; }
        public string refund_type { get; set; }
        public string agree_refuse { get; set; }
        public string account_code { get; set; }
        public string account_name { get; set; }
        /// <summary>
        /// 退款明细
        /// </summary>
        public RefundDetails[] details { get; set; }
    }
}
