// Assembly IxbeNo.BD.Contracts: the parcel-tracking (Kuaidi100) query service as 058's
// UpdateSalLogisticsInfo calls it (its implementation is in no part).
using Kingdee.BOS;

namespace IxbeNo.BD.Contracts.ECC
{
    public interface IKuaiDi100Service
    {
        /// <summary>The tracking answer (text) of the carrier's bill from the tracking service at url.</summary>
        string QueryLogisticsTraceInfo(Context ctx, string url, string comNo, string carryBillNo, string customer, string comkey, string phoneNo);
    }
}
