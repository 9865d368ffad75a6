using System;

namespace IxbeNo.FIN.Core.Object.ER
{
    /// <summary>
    /// Query filter for fetching invoices. Dates are yyyy-MM-dd strings, and type takes the numeric
    /// codes listed below as text.
    /// </summary>
    public class GetInvoiceParams
    {
        /// <summary>
        /// 发票抬头（公司 全称）
        /// </summary>
        public string companyname { get; set; }
        /// <summary>
        /// 识别到的手机号
        /// </summary>
        public string phone { get; set; }
        /// <summary>
        /// 查询：发票类型 1-增值税专用发票 2-增值税普通发票 3-二手车发票 4 -增值税专用发票(通行费) 5-数电发票（增值税专用发票）6-数电发票（普通发票）7-数电发票（铁路电子客票）10-数电发票（航空运输电子客票行程单）15-数电发票（铁路电子客票）
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 开始日期（yyyy-MM-dd）
        /// </summary>
        public string startdate { get; set; }
        /// <summary>
        /// 结束日期（yyyy-MM-dd）
        /// </summary>
        public string enddate { get; set; }
    }
}
