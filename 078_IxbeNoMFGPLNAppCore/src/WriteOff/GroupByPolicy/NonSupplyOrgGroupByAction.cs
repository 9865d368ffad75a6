/*
 * Keeps only the write-off objects with SupplyOrgId 0 and groups them by ProductLineMasterId.
 * Objects with a non-zero supply org are left to SameSupplyOrgGroupbyAction.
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
    /// 非同供应组织聚合
    /// </summary>
    public class NonSupplyOrgGroupByAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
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
        public IEnumerable<Object> NonSupplyOrgGroupingData { get; set; }

        #endregion


        public override string Name
        {
            get
            {
                return "NonSupplyOrgGroupByAction";
            }
        }

        public override void Do()
        {
            // The LINQ query is deferred, so SimpleDataEntities is read when a later step
            // enumerates the groups, not here. Each element is an IGrouping whose key is an
            // anonymous type holding ProductLineMasterId, exposed only as object.
            NonSupplyOrgGroupingData = SimpleDataEntities.Where(p => 0 == p.SupplyOrgId).GroupBy(p => new { p.ProductLineMasterId });

        }
    }
}
