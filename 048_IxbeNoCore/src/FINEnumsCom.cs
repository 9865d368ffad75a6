using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Resource;
using IxbeNo.Core;

namespace IxbeNo.Core
{
    /// <summary>
    /// 财务共用到的枚举
    /// </summary>
    public class FINEnumsCom : BOSEnums
    {

        /// <summary>AR报表数据类型</summary>
        public enum ArReportDataType
        {
            /// <summary>应收余额</summary>
            CurReceivaAmt = 2,
            /// <summary>应收金额</summary>
            CurReceiveAmt = 3,
            /// <summary>预收金额</summary>
            CurPreReceiveAmt = 4,
            /// <summary>超九十天逾期应收余额</summary>
            OverDateReceivaAmt = 6

        }

        /// <summary>已经生成的单据记录类型</summary>
        public enum ViewType
        {
            /// <summary>列表</summary>
            List = 0,
            /// <summary>单据</summary>
            Bill = 1,
            /// <summary>Opened from a voucher (050 VoucherGeneServiceEdit); no evidence for its value: the next free number.</summary>
            FromFBSH = 2
        }
        /// <summary>快捷生单的单据类型</summary>
        public enum QuickGenBill
        {
            /// <summary>应付单</summary>
            AP_Payable = 1,
            /// <summary>应收单</summary>
            AR_Receivable = 3,
            /// <summary>付款单</summary>
            AP_Paybill = 2,
            /// <summary>收款单</summary>
            AR_ReceiveBill = 4,
            /// <summary>采购发票(蓝票)</summary>
            IV_PurchaseIV = 5,
            /// <summary>销售发票(蓝票)</summary>
            IV_SalesIV = 6
        }
    }
}
