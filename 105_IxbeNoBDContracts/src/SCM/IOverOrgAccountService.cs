// Assembly IxbeNo.BD.Contracts: the inter-organisation settlement service as 058's SCGaldeRoForFIN
// calls it (its implementation is in no part).
using System.Collections.Generic;
using Kingdee.BOS;
using IxbeNo.Core.SCM.IOS;

namespace IxbeNo.BD.Contracts.SCM
{
    public interface IOverOrgAccountService
    {
        /// <summary>The settlement configurations of the source bill form (all when formID is empty).</summary>
        List<SettlementConfig> GetSourceConfig(Context ctx, IOSSettleParams iosParams, string formID);

        IOSCreateResult CreateSettle(Context ctx, IOSSettleParams iosParams);

        IOSCheckInnerResult CheckCreateIOSInnerBill(Context ctx, IOSCheckInnerParam args);

        IOSCreateInnerResult CreateIOSInnerBill(Context ctx, IOSCheckInnerParam args);
    }
}
