/*
 * Builds, for the base create-link action, a map from each PPBom header in PPBomData to a
 * PLN_PLANORDER source bill. The header's own Id is both the key and the source bill id, and no
 * entry id is given.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.PPBomCreateAction
{
	public class PLBomCreateLinkAction : AbsPPBomCreateLinkAction
	{
        /// <summary>
        /// Demand data policy id handed to the base class; each create-link variant here returns
        /// its own value.
        /// </summary>
        public override long PPBOMDemandDataPolicyId
        {
            get
            {
                return 40064;
            }
        }

        public PLBomCreateLinkAction(Context ctx, string formId, Dictionary<DynamicObject, List<DynamicObject>> ppbomInfo, OperateOption option) : base(ctx, formId, ppbomInfo, option)
        {
        }

        protected override Dictionary<string, OriBillInfo> GetParentBillInfo()
		{
			Dictionary<string, OriBillInfo> dictionary = new Dictionary<string, OriBillInfo>();
			foreach (KeyValuePair<DynamicObject, List<DynamicObject>> keyValuePair in PPBomData)
			{
				string text = Convert.ToString(keyValuePair.Key["Id"]);
				OriBillInfo value = new OriBillInfo("PLN_PLANORDER", text, "");
			    // The indexer overwrites, so a repeated Id keeps only the last header's info
			    // instead of throwing.
			    dictionary[text] = value;
			}
			return dictionary;
		}
    }
}
