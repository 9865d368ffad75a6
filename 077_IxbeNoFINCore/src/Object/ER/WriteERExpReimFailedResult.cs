using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.ER
{
    /// <summary>
    /// 报销单关联更新失败
    /// </summary>
    public class WriteERExpReimFailedResult
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public string errcode { get; set; }
        /// <summary>
        /// 错误描述
        /// </summary>
        public string decription { get; set; }
        /// <summary>
        /// 返回数据
        /// </summary>
        public List<EinvoiceList> invoiceList { get; set; }

    }
    /// <summary>
    /// 详细发票列表
    /// </summary>
    public class EinvoiceList
    {
        /// <summary>
        /// 发票代码
        /// </summary>
        public string invoiceCode { get; set; }
        /// <summary>
        /// 发票号码 
        /// </summary>
        public string invoiceNumber { get; set; }
    }
}
