using System.Collections.Generic;

namespace IxbeNo.Core.SCM.Mobile
{
    /// <summary>
    /// Customer balance summary for the mobile app. Balances and amounts are carried as
    /// preformatted strings, so they cannot be summed without parsing.
    /// </summary>
    public class CheckCustRecArgs
    {
        /// <summary>
        /// 客户编码
        /// </summary>
        public string CustName { get; set; }

        /// <summary>
        /// 客户编码
        /// </summary>
        public long Id { get; set; }

        /// <summary>
        /// 订单占用余额
        /// </summary>
        public string OrderWithRecBanlance { get; set; }

        /// <summary>
        /// 客户余额
        /// </summary>
        public string RecBanlance { get; set; }

        /// <summary>
        /// 客户余额
        /// </summary>
        public string CurSysmbol { get; set; }


        /// <summary>
        /// 客户信息
        /// </summary>
        public List<OderInfoWithRecAmount> lstOrderInfos { get; set; }
    }
    /// <summary>
    /// 下单折让金额列表
    /// </summary>
    public class OderInfoWithRecAmount
    {
        /// <summary>
        /// 合同单号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 合同单金额
        /// </summary>
        public string BillAmount { get; set; }

        /// <summary>
        /// 下单日期
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// 合同金额
        /// </summary>
        public string RecAmount { get; set; }

        /// <summary>
        /// 币别符号
        /// </summary>
        public string CurSysmbol { get; set; }

        /// <summary>
        /// 合同路径
        /// </summary>
        public string Url { get; set; }
    }
}
