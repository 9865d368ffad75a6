/*
 * A serializable record of one rebate posting against a bill entry. It holds organization,
 * account, customer and currency ids and the rebate amount. It also carries whole-bill rebate
 * data, pre-change amount and quantity, the source bill, and the operation type. All members are
 * auto-properties with no logic.
 */
using System;

namespace IxbeNo.Core.SCM.RPM
{
    [Serializable]
    public class ReturnProfitRecordInfo
    {
        public string Key { get; set; }
        public long BillID { get; set; }
        public long BillEntryID { get; set; }
        /// <summary>
        /// The entry's sequence number, held as an int beside the long entry id.
        /// </summary>
        public int BillEntrySeq { get; set; }
        public long SaleOrgID { get; set; }
        public long FinOrgID { get; set; }
        public long AccountID { get; set; }
        public decimal RPAmount { get; set; }
        public long CustomerID { get; set; }
        public long OrderCustomerID { get; set; }
        public long CurrencyID { get; set; }
        public string SrcType { get; set; }
        public string FormID { get; set; }
        public string Remark { get; set; }

        public string IsGroupRebate { get; set; }       //整单返利
        public long GroupCustomerID { get; set; }       //整单返利载客户
        public string DataSrcType { get; set; }

        public decimal SrcRPAmount { get; set; }      //返利变更前的返利金额
        public decimal SrcBaseQty { get; set; }       //返利变更时的基本单位数量


        /// <summary>
        /// 记录的来源单据id
        /// </summary>
        public long SrcBillID { get; set; }
        /// <summary>
        /// Together with SrcBillID and SrcFormID, this identifies the source record the rebate came
        /// from.
        /// </summary>
        public long SrcBillEntryID { get; set; }
        public string SrcFormID { get; set; }

        public string optFormID { get; set; }    //是否业务系统操作
        public string operateCode { get; set; }    //返利未关账，维护返利金额，操作类型为3。

    }
}
