/*
 * Holds the voucher state of one bill, identified by BillPKID, and derives from it whether the
 * bill may be unaudited.
 */
using System;

namespace IxbeNo.Core.FIN
{
    /// <summary>
    /// 单据的凭证相关信息
    /// </summary>
    [Serializable]
    public class BizBillVoucherInfor
    {
        public BizBillVoucherInfor(long billPkID)
        {
            this.BillPKID = billPkID;
        }
        public long BillPKID { get; set; }
        /// <summary>
        /// 是否存在对应的业务凭证
        /// </summary>
        public bool ExistBizVoucher { get; set; }
        /// <summary>
        /// 业务凭证是否已修改
        /// </summary>
        public bool BizVchHaveModify { get; set; }
        /// <summary>
        /// 是否已生成总账凭证
        /// </summary>
        public bool ExistGlVoucher { get; set; }
        /// <summary>
        /// 业务凭证是否都已作废
        /// </summary>
        public bool BizVoucherInvalid { get; set; }
        /// <summary>
        /// 是否可以反审核
        /// </summary>
        /// <returns>true&false</returns>
        public bool CanUnAudit
        {
            get
            {
                bool result = true;
                // With no business voucher the answer is true. When one exists, the inner test
                // reduces to ExistGlVoucher or BizVchHaveModify. If neither holds, the answer
                // stays true. Otherwise it needs both a GL voucher and every business voucher
                // void, so a modified voucher without a GL voucher gives false.
                if (this.ExistBizVoucher)
                {
                    if (!this.ExistBizVoucher || this.ExistGlVoucher || this.BizVchHaveModify)
                    {
                        return (this.ExistBizVoucher && this.ExistGlVoucher) && this.BizVoucherInvalid;
                    }
                }
                return result;
            }
        }
    }
}
