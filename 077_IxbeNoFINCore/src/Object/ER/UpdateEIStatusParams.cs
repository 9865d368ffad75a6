using Newtonsoft.Json;
using System;

namespace IxbeNo.FIN.Core.Object.ER
{
    /// <summary>
    /// Request body for the invoice status update: lshs holds the encrypted invoice data, and bx
    /// holds the linked reimbursement serial number.
    /// </summary>
    public class UpdateEIStatusParams
    {
        /// <summary>
        /// 发票数据加密
        /// </summary>
        public string lshs { get; set; }
        /// <summary>
        /// 关联报销单的单据流水号
        /// </summary>
        public string bx { get; set; }
    }
}
