using System;
using System.Collections.Generic;

namespace IxbeNo.FIN.Core.QuickDiscount
{
    //票据贴现利率返回结果实体
    public class TicketDiscountRateResult
    {
        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 返回数据
        /// </summary>
        public List<TicketBankPriodRate> data { get; set; }
    }

    /// <summary>
    /// 银行类型与票据期限
    /// </summary>
    public class TicketBankPriodRate
    {
        /// <summary>
        /// 银行类型
        /// </summary>
        public string bankType { get; set; }

        /// <summary>
        /// 票据期限与利率
        /// </summary>
        public List<TicketPeriodRate> item { get; set; }
    }

    /// <summary>
    /// 票据期限与利率
    /// </summary>
    public class TicketPeriodRate
    {
        /// <summary>
        /// 票据期限
        /// </summary>
        public string period { get; set; }

        /// <summary>
        /// 票据金额与利率
        /// </summary>
        public List<TicketRate> itemList { get; set; }
    }

    public class TicketRate
    {
        /// <summary>
        /// 票据金额
        /// </summary>
        public string amt { get; set; }

        /// <summary>
        /// 利率
        /// </summary>
        public string rate { get; set; }

        /// <summary>
        /// Converts a percent string to a fraction. For example, "3.5%" becomes 3.5 × 0.01 = 0.035.
        /// It throws if rate is null, has no '%', or has a non-numeric prefix. Parsing uses the
        /// current culture.
        /// </summary>
        public decimal RateDec { get { return decimal.Parse(rate.Substring(0, rate.IndexOf('%'))) * 0.01m; } }
    }
}
