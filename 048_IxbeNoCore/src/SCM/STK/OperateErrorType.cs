namespace IxbeNo.Core.SCM.STK
{
    /// <summary>
    /// Kinds of error of a stock operation, stored as int in OperateErrorInfo.ErrType (058
    /// StockInitService). The values are the first free numbers in this order, chosen without
    /// evidence.
    /// </summary>
    public enum OperateErrorType
    {
        BusinessError = 0,
        FIOrgClosed = 1,
        InvInitNoAuditStatus = 2,
        StockOrgCancelBill = 3,
        StockOrgClosed = 4
    }
}
