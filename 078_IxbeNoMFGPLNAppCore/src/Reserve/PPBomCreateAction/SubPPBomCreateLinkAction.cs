/*
 * Builds, for the base create-link action, a map from each PPBom header in PPBomData to the
 * subcontract requisition it came from. Each header Id keys an OriBillInfo for SUB_SUBREQORDER
 * built from SubReqId and SubReqEntryId. Policy id 40059 sets this action apart from the
 * plan-order and production-order variants.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.PPBomCreateAction
{
    public class SubPPBomCreateLinkAction : AbsPPBomCreateLinkAction
    {
        public override long PPBOMDemandDataPolicyId => 40059;

        public SubPPBomCreateLinkAction(Context ctx, string formId, Dictionary<DynamicObject, List<DynamicObject>> ppbomInfo, OperateOption option) : base(ctx, formId, ppbomInfo, option)
        {
        }

        protected override Dictionary<string, OriBillInfo> GetParentBillInfo()
        {
            Dictionary<string, OriBillInfo> dictionary = new Dictionary<string, OriBillInfo>();
            foreach (KeyValuePair<DynamicObject, List<DynamicObject>> keyValuePair in PPBomData)
            {
                // Key is the PPBom header Id, matching the other variants, so callers can look up
                // any of them the same way.
                string text = Convert.ToString(keyValuePair.Key["Id"]);
                OriBillInfo value = new OriBillInfo("SUB_SUBREQORDER", keyValuePair.Key["SubReqId"].ToString(), keyValuePair.Key["SubReqEntryId"].ToString());
                // Assigning through the indexer means a duplicate Id overwrites the earlier entry.
                dictionary[text] = value;
            }
            return dictionary;
        }
    }
}
