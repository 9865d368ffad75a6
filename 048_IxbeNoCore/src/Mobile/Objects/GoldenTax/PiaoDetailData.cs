using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.Objects.GoldenTax
{
    /// <summary>
    /// 票据查验Data
    /// </summary>
    public class PiaoDetailData
    {
        /// <summary>
        /// 购买方名称
        /// </summary>
        public string buyerName { get; set; }

        /// <summary>
        /// 购方纳税人识别号
        /// </summary>
        public string buyerTaxNo { get; set; }

        /// <summary>
        /// 证件号码
        /// </summary>
        public List<string> certifacateSerialNos { get; set; }

        /// <summary>
        /// 发票号码
        /// </summary>
        public List<string> invoiceSerialNos { get; set; }

        /// <summary>
        /// 电子发票根据Key和iv解密后的内容（需urldecode后传入）
        /// </summary>
        public string ticketParam { get; set; }

        /// <summary>
        /// 支付宝报销单id（选填，整合报销业务）
        /// </summary>
        public string expenseId { get; set; }
    }
}
