using System.Collections.Generic;

namespace IxbeNo.FIN.Core.Object.ER
{
    /// <summary>
    /// 接收更新发票状态返回结果
    /// </summary>
    public class ReceiveUpdateResult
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
        public List<InvoiceRandomCode> datas { get; set; }
    }
    /// <summary>
    /// 发票校验码
    /// </summary>
    public class InvoiceRandomCode
    {
        /// <summary>
        /// 发票号码 
        /// </summary>
        public string invoiceNumber { get; set; }
        /// <summary>
        /// 发票校验码 
        /// </summary>
        public string randomCode { get; set; }
        /// <summary>
        /// 发票代码
        /// </summary>
        public string invoiceCode { get; set; }
    }
}
