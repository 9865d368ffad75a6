/*
 * Keeps only the write-off objects with a non-zero SupplyOrgId and groups them by the pair of
 * product line and supply org. It is the complement of the zero-org filter in
 * NonSupplyOrgGroupByAction.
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
    /// 同供应组织聚合
    /// </summary>
    public class SameSupplyOrgGroupbyAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        #region InputProperty

        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        [InputProperty]
        public IEnumerable<WriteOffObject> SimpleDataEntities { get; set; }

        #endregion

        #region OutputProperty

        [OutputProperty]
        public IEnumerable<Object> SameSupplyOrgGroupingData { get; set; }

        #endregion


        public override string Name
        {
            get
            {
                return "SameSupplyOrgGroupbyAction";
            }
        }

        public override void Do()
        {
            SameSupplyOrgGroupingData = SimpleDataEntities.Where(p => 0 != p.SupplyOrgId).GroupBy(p => new { p.ProductLineMasterId, p.SupplyOrgId });
        }
    }
}
