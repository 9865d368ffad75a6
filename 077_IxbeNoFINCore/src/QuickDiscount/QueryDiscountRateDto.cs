/*
 * Request data for a discount rate trial, with labels for bank, term and amount. Two write-only
 * properties turn raw numbers into those labels: MonthInterval sets Period from a number compared
 * against 30, 90, 180, 270 and 360, and AmountInterval sets Amount after dividing by 10000.
 */
namespace IxbeNo.FIN.Core.QuickDiscount
{
    //贴现利率试算请求实体
    public class QueryDiscountRateDto
    {
        /// <summary>
        /// 源单ID
        /// </summary>
        public int YSPJId { get; set; }
        /// <summary>
        /// 利率
        /// </summary>
        public decimal Rate { get; set; }

        /// <summary>
        /// 银行类型
        /// </summary>
        public string BankType { get; set; }

        /// <summary>
        /// 银行名称
        /// </summary>
        public string BankName { get; set; }

        /// <summary>
        /// 票据期限
        /// </summary>
        public string Period { get; set; }

        /// <summary>
        /// Write-only with no getter, so the chosen band can be read back only through Period.
        /// </summary>
        public int MonthInterval
        {
            set
            {
                // Bands are half-open: 30 maps to "1-3个月", and 120 passes the first two checks to
                // set "3-6个月". Negative values land in the first band, and 360 or more matches
                // nothing, leaving Period unchanged.
                if (value < 30)
                {
                    Period = "0-1个月";
                }
                else if (value >= 30 && value < 90)
                {
                    Period = "1-3个月";
                }
                else if (value >= 90 && value < 180)
                {
                    Period = "3-6个月";
                }
                else if (value >= 180 && value < 270)
                {
                    Period = "6-9个月";
                }
                else if (value >= 270 && value < 360)
                {
                    Period = "9-12个月";
                }
            }
        }

        /// <summary>
        /// 票据金额
        /// </summary>
        public string Amount { get; set; }
        public decimal AmountInterval
        {
            set
            {
                // Reassigns the setter's own value, scaling to units of 10000 with the fraction
                // kept; 95000 becomes 9.5 and lands in "0-10万".
                value = value / 10000;
                // Anything reaching 1000 after division matches no branch and leaves Amount at its
                // previous value.
                if (value < 10)
                {
                    Amount = "0-10万";
                }
                else if (value >= 10 && value < 50)
                {
                    Amount = "10-50万";
                }
                else if (value >= 50 && value < 100)
                {
                    Amount = "50-100万";
                }
                else if (value >= 100 && value < 500)
                {
                    Amount = "100-500万";
                }
                else if (value >= 500 && value < 1000)
                {
                    Amount = "500-1000万";
                }
            }
        }
    }
}
