/*
 * Merges the same-supply-org and non-supply-org write-off objects into one list and groups them by
 * ProductLineMasterId alone. Objects from both inputs that share a product line therefore end up
 * in the same group, whatever their supply org.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GroupByPolicy
{
    /// <summary>
    /// 余单分组
    /// </summary>
    public class SurplusDataGroupByAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        #region InputProperty

        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        [InputProperty]
        public IEnumerable<WriteOffObject> SameSupplyOrgDataEntities { get; set; }

        [InputProperty]
        public IEnumerable<WriteOffObject> NonSupplyOrgDataEntities { get; set; }

        #endregion

        #region OutputProperty

        [OutputProperty]
        public IEnumerable<Object> SurplusGroupingData { get; set; }

        #endregion


        public override string Name
        {
            get
            {
                return "SurplusDataGroupByAction";
            }
        }

        public override void Do()
        {
            // A local list is used so that either input can be missing without breaking the
            // grouping.
            List<WriteOffObject> surplusDataEntities = new List<WriteOffObject>();

            // A null input is skipped rather than treated as an error. If both inputs are null,
            // the result is an empty grouping.
            if (SameSupplyOrgDataEntities != null)
            {
                surplusDataEntities.AddRange(SameSupplyOrgDataEntities);
            }

            if (NonSupplyOrgDataEntities != null)
            {
                surplusDataEntities.AddRange(NonSupplyOrgDataEntities);
            }

            // Within each group, same-supply-org objects come before non-supply-org ones, because
            // GroupBy keeps source order and they were added first. The key is an anonymous type
            // with ProductLineMasterId only.
            SurplusGroupingData = surplusDataEntities.GroupBy(p => new { p.ProductLineMasterId });
        }
    }
}
