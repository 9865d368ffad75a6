/*
 * Builds, for the base create-link action, a map from each PPBom header in PPBomData to its
 * production order source bill. The key is the header's Id, while the OriBillInfo names PRD_MO
 * with the header's MoId and MOEntryID. Several headers may therefore point at the same order line
 * and still stay separate entries.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.PPBomCreateAction
{
    public class PrdPPBomCreateLinkAction : AbsPPBomCreateLinkAction
    {
        public override long PPBOMDemandDataPolicyId
        {
            get
            {
                // Policy id reported to the base class for production-order demand.
                return 40058;
            }
        }

        public PrdPPBomCreateLinkAction(Context ctx, string formId, Dictionary<DynamicObject, List<DynamicObject>> ppbomInfo, OperateOption option) : base(ctx, formId, ppbomInfo, option)
        {
        }

        protected override Dictionary<string, OriBillInfo> GetParentBillInfo()
        {
            Dictionary<string, OriBillInfo> dictionary = new Dictionary<string, OriBillInfo>();
            foreach (KeyValuePair<DynamicObject, List<DynamicObject>> keyValuePair in PPBomData)
            {
                // Keyed by the header Id, not MoId, so lookups later match per PPBom header.
                string text = Convert.ToString(keyValuePair.Key["Id"]);
                OriBillInfo value = new OriBillInfo("PRD_MO", keyValuePair.Key["MoId"].ToString(), keyValuePair.Key["MOEntryID"].ToString());
                // Indexer assignment lets a repeated Id replace the earlier entry rather than
                // throw.
                dictionary[text] = value;
            }
            return dictionary;
        }
    }
}
