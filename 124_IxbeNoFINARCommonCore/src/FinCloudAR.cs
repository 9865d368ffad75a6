// The finance-cloud receivable/payable query types of IxbeNo.FIN.AR.Common.Core.FinCloudAR that 049's
// FinCloudARService fills and returns; members are those it sets.
using System;
using System.Collections.Generic;
using Kingdee.BOS;

namespace IxbeNo.FIN.AR.Common.Core.FinCloudAR
{
    public class FinCloudAREnum
    {
        /// <summary>What is queried: plan totals, their details, or the ground service's data return.</summary>
        public enum FinCloudDataType
        {
            ReceivePlan = 1,
            ApPlan,
            AR_AMOUNT,
            AR_DUEAmount,
            AP_PAYRecord,
            AP_PAY,
            /// <summary>54: the ground service's data return (number given in FinCloudARServiceGround's comment).</summary>
            RetData = 54
        }

        /// <summary>How the query is called.</summary>
        public enum FinCloudARCallKind
        {
            InitQuery = 1,
            QueryData,
            GeneratData,
            GroundServiceCall
        }
    }

    /// <summary>Amounts of one currency.</summary>
    public class AmountType
    {
        public long CurrencyID { get; set; }
        public string CurrencyName { get; set; }
        public string SYSMBOL { get; set; }
        public decimal Ar_NoAmountTotal { get; set; }
        public decimal Ap_NoPayAmountTotal { get; set; }
    }

    /// <summary>One organisation's totals per currency.</summary>
    public class FinCloudAROutPutAmountTotal
    {
        public long PayOrgID { get; set; }
        public string PayOrgName { get; set; }
        public List<AmountType> LstAmountOut { get; set; }
    }

    /// <summary>One organisation's count of payment records.</summary>
    public class FinCloudAROutPutRecordTotal
    {
        public long PayOrgID { get; set; }
        public string PayOrgName { get; set; }
        public long PayAmountRecord { get; set; }
    }

    /// <summary>One bill of a detail list.</summary>
    public class FinCloudAROutPutTypeDetail
    {
        public long SettOrgID { get; set; }
        public string SettOrgName { get; set; }
        public long PayOrgID { get; set; }
        public string PayOrgName { get; set; }
        public long ConTactUnit { get; set; }
        public string ConTactName { get; set; }
        public long CurrencyID { get; set; }
        public string CurrencyName { get; set; }
        public string SYSMBOL { get; set; }
        public string BillNo { get; set; }
        public DateTime Date { get; set; }
        public DateTime DueDate { get; set; }
        public decimal Ar_TotalAmount { get; set; }
        public decimal Ar_NoReAmount { get; set; }
        public decimal Ar_DueReAmount { get; set; }
        public decimal Ap_NoPayAmount { get; set; }
        public decimal Ap_AppPayAmount { get; set; }
        public DateTime Ap_AppPayDATE { get; set; }
    }

    /// <summary>Totals of a query (receivable plan or payable plan).</summary>
    public class FinCloudAROutPutType
    {
        public List<FinCloudAROutPutAmountTotal> AR_AmountTotal { get; set; }
        public List<FinCloudAROutPutAmountTotal> AR_DueAmountTotal { get; set; }
        public List<FinCloudAROutPutRecordTotal> AP_PayRecordTotal { get; set; }
        public List<FinCloudAROutPutAmountTotal> AP_PayAmountTotal { get; set; }
    }

    /// <summary>Detail lists of a query.</summary>
    public class FinCloudAROutPutTypeDetailLst
    {
        public List<FinCloudAROutPutTypeDetail> AR_AmountDetail { get; set; }
        public List<FinCloudAROutPutTypeDetail> AR_DueAmountDetail { get; set; }
        public List<FinCloudAROutPutTypeDetail> AP_PayDetail { get; set; }
    }

    /// <summary>Finance-cloud receivable/payable queries (FinCloudARService).</summary>
    public interface IFinCloudARService
    {
        FinCloudAROutPutType GetQueryData(Context ctx, List<long> lstOrg, FinCloudAREnum.FinCloudDataType lvarDataType, FinCloudAREnum.FinCloudARCallKind lvarCallType);
        FinCloudAROutPutTypeDetailLst GetQueryDataDetail(Context ctx, long orgId, long curryID, FinCloudAREnum.FinCloudDataType lvarDataType);
        List<long> GetValidOrgIDLst(Context ctx);
    }
}
