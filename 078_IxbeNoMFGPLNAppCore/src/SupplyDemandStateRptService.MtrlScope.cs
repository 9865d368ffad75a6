using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.DynamicReport;

namespace IxbeNo.MFG.PLN.App.Core
{
    // The query's material scope for GetMtrlSupplyDemandStateCore: the codes the filter lists (057 SupplyDemandStateSummary
    // fills MaterialNumbers), else the code range; both overloads stand in SupplyDemandStateRptService.MaterialMasters.cs.
    public partial class SupplyDemandStateRptService
    {
        private Dictionary<long, long> GetMtrlMasts(Context ctx, DemandSupplyStateQueryParam queryParam)
        {
            if (!ListUtils.IsEmpty(queryParam.MaterialNumbers))
            {
                return GetMtrlMasts(ctx, queryParam.OrgIds, queryParam.MaterialNumbers, queryParam.ClsIds, queryParam.IsExpandMaterial, queryParam.PlanerId, queryParam.BuyerId);
            }
            return GetMtrlMasts(ctx, queryParam.OrgIds, queryParam.BeginMaterialNumber, queryParam.EndMaterialNumber, queryParam.ClsIds, queryParam.IsExpandMaterial, queryParam.PlanerId, queryParam.BuyerId);
        }
    }
}
