using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.Core.Object.ER
{
    /// <summary>
    /// Links one reimbursement bill to its e-invoice rows. The amount is a string, and EInvoiceInfo
    /// stays null until a caller assigns it.
    /// </summary>
    public class SubmitReimbInfo
    {
        /// <summary>
        /// 报销单id
        /// </summary>
        public long Fid { get; set; }
        /// <summary>
        /// 报销单号码
        /// </summary>
        public string FBillno { get; set; }
        /// <summary>
        /// 申请人姓名
        /// </summary>
        public string FNames { get; set; }
        /// <summary>
        /// 报销总金额
        /// </summary>
        public string FLocExpAmountSum { get; set; }
        /// <summary>
        /// 报销单对应的电子发票信息
        /// </summary>
        public DynamicObjectCollection EInvoiceInfo { get { return eInvoiceInfo; } set { this.eInvoiceInfo = value; } }

        /// <summary>
        /// 报销单对应的电子发票信息
        /// </summary>
        private DynamicObjectCollection eInvoiceInfo;


    }
}
