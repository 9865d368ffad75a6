/*
 * Result of a period-end closing check: a pass flag and a public list of IOSCheckErrResultData
 * rows, each a plain set of bill, currency, material, price and error-type fields.
 */
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// 内部交易期末结账检查结果对象
    /// </summary>
    public class IOSCloseAccountCheckResult
    {
        public bool IsPass { get; set; }

        public List<IOSCheckErrResultData> ErrResultList = new List<IOSCheckErrResultData>();

        public IOSCloseAccountCheckResult()
        {
            IsPass = true;
            // This replaces the list the field initializer already created, so a new instance
            // starts with one empty list. Being a public field, it can still be set to null later.
            ErrResultList = new List<IOSCheckErrResultData>();
        }
    }

    /// <summary>
    /// 内部交易期末结账检测错误数据记录
    /// </summary>
    public class IOSCheckErrResultData
    {
        public string BillFormId;

        public Int64 BillId;

        public string BillNo;

        public DateTime BillDate;

        public Int64 AcctSysId;

        public Int64 UserId;

        public string ErrType;

        public string ARSettleBillNo;

        public Int64 CurrencyId;

        public Int64 MaterialId;

        public Int64 BillSeq;

        public decimal BillPrice;

        public decimal CostPrice;
    }
}
