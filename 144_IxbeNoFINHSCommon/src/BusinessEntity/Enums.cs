// IxbeNo.FIN.HS.Common: enums of the stock-costing forms. StockOpErrType: the error classes of a stock org's close/open
// check, stored as int in OperateErrorInfo.ErrType; the codes of 058's StockCloseService are kept where it writes them
// (100 negative balance, 200 draft stock bills, 500 unaudited count bills); the others have no evidence. Success has no
// zero value: a failed parse leaves default(StockOpErrType), not Success (AccountOpenClose.GetCurErrType).
namespace IxbeNo.FIN.HS.Common.BusinessEntity
{
    public enum StockOpErrType
    {
        NotInAcctOrg = 1,
        CheckDateError = 2,
        UnNormalOperation = 3,
        MinusBalance = 100,
        StkBillDraft = 200,
        NotAuditStkBill = 500,
        InvBillAuditErr = 600,
        PayBillAuditErr = 700,
        APNotCheckOut = 800,
        ConsignmentOutPut = 900,
        Success = 999
    }
}

namespace IxbeNo.FIN.HS.Common.Core
{
    /// <summary>Close (FClose) or re-open (FOpen) of the costing period.</summary>
    public enum AcctCloseOpen
    {
        FClose = 0,
        FOpen = 1
    }
}
