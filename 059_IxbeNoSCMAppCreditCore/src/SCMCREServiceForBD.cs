/*
 * Implements the credit contract for base data by passing each rebuild request for one bill, with
 * its old entry ids, to a new CreditService.
 */
using System.Collections.Generic;
using Kingdee.BOS;

namespace IxbeNo.SCM.App.Credit.Core
{
    public class SCMCREServiceForBD : IxbeNo.BD.Contracts.SCM.ISCMCREServiceForBD
    {
        public void ReBuildCreditDataByBill(Context ctx, string formId, long billId, List<long> oldEntryIds)
        {
            CreditService service = new CreditService();
            service.ReBuildCreditDataByBill(ctx, formId, billId, oldEntryIds);
        }
    }
}
