// IxbeNo.BD.App.Core (part 160, new): the finance services for manufacturing behind 105's IFINServiceForMFG, as 022's
// validators and CommonService, 078's ReleasePurchase and 120's FINServiceHelperForMFG call them. They hand on to 126's
// helpers, where that work already stands (rule 1): the org's book currency (CommonServiceHelper
// GetDefCurrencyAndExchangeTypeByBizOrgID), the costing close dates (GetOrgAcctLastCloseDate, sub-system "HS") and the
// business vouchers made from bills (CheckBizBillHasVoucher).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using IxbeNo.BD.Contracts.FIN;
using IxbeNo.Core.FIN;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.BD.App.Core.FIN
{
    public class FINServiceForMFG : IFINServiceForMFG
    {
        /// <summary>The book currency (FCyForID) of the business org in the accounting system (the default one when 0); 0 when the org is not accounted.</summary>
        public long GetDefCurrencyAndExchangeTypeByBizOrgID(Context ctx, long bizOrgId, long acctSystemId = 0)
        {
            JSONObject data = CommonServiceHelper.GetDefCurrencyAndExchangeTypeByBizOrgID(ctx, bizOrgId, acctSystemId);
            return data == null ? 0L : Convert.ToInt64(data["FCyForID"]);
        }

        /// <summary>The last close date of inventory costing (HS) of each org that has closed.</summary>
        public Dictionary<long, DateTime> GetHSLastClosedDate(Context ctx, List<long> orgIds)
        {
            Dictionary<long, DateTime> result = new Dictionary<long, DateTime>();
            List<long> ids = (orgIds ?? new List<long>()).Where(id => id > 0L).Distinct().ToList();
            if (ids.Count == 0)
            {
                return result;
            }
            foreach (DataRow row in CommonServiceHelper.GetOrgAcctLastCloseDate(ctx, string.Join(",", ids), "HS").Rows)
            {
                if (!(row["FCLOSEDATE"] is DBNull))
                {
                    result[Convert.ToInt64(row["FORGID"])] = Convert.ToDateTime(row["FCLOSEDATE"]);
                }
            }
            return result;
        }

        /// <summary>
        /// For each bill: whether a business voucher of any book was made from it. Whether a general-ledger voucher was made
        /// from that voucher, and its modified/voided marks, are kept by the voucher engine, which stands in no part of this
        /// program; no voucher here carries them, so they stay false.
        /// </summary>
        public List<BizBillVoucherInfor> GetBizBillVoucherInfor(Context ctx, string formId, IEnumerable<long> billIds)
        {
            return CommonServiceHelper.CheckBizBillHasVoucher(ctx, formId, billIds, null)
                .Select(p => new BizBillVoucherInfor(p.Key) { ExistBizVoucher = p.Value })
                .ToList();
        }
    }
}
