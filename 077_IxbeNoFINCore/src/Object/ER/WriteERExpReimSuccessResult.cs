using System.Collections.Generic;
namespace IxbeNo.FIN.Core.Object.ER
{
    /// <summary>
    /// This has the same shape as ReceiveUpdateResult: error code, description and a list of
    /// invoice number, code and check code.
    /// </summary>
    public class WriteERExpReimSuccessResult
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
}
