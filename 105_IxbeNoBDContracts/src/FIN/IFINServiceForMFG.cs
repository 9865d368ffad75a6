// Assembly IxbeNo.BD.Contracts: the finance application's services for manufacturing (their
// implementation is in no part); members as 022 calls them.
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using IxbeNo.Core.FIN;

namespace IxbeNo.BD.Contracts.FIN
{
    public interface IFINServiceForMFG
    {
        long GetDefCurrencyAndExchangeTypeByBizOrgID(Context ctx, long bizOrgId, long acctSystemId = 0);

        /// <summary>The last closed date of the cost (HS) period of each organisation.</summary>
        Dictionary<long, DateTime> GetHSLastClosedDate(Context ctx, List<long> orgIds);

        List<BizBillVoucherInfor> GetBizBillVoucherInfor(Context ctx, string formId, IEnumerable<long> billIds);
    }
}
