/*
 * Workflow unit whose Do builds an empty custom-bill collection, with its element type taken from
 * ModelMetaData's business info. The collection is published through CustomBillDataEntities for
 * later units.
 */
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.BusinessPolicyModel;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.Core.MFG.PLN.WriteOff.PlugIn;
using IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy.DataPolicy;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.GetBillScopePolicy
{
    public class GetCustomBillAction : WriteOffLogicalUnit<WriteOffDefaultPolicyElement>
    {
        [InputProperty]
        public WriteOffPlugInProxy EventProxy { get; set; }
        [InputProperty]
        public Context Context { get; set; }
        [InputProperty]
        public OperateOption Option { get; set; }
        [InputProperty]
        public FormMetadata ModelMetaData { get; set; }
        [InputProperty]
        public Dictionary<string, DynamicObject> ForecastDataPolicies { get; set; }
        [InputProperty]
        public Dictionary<string, DynamicObject> WriteOffDataPolicies { get; set; }
        [InputProperty]
        public Dictionary<string, string> SchemeSqlVarItems { get; set; }
        [OutputProperty]
        public DynamicObjectCollection CustomBillDataEntities { get; set; }

        public override string Name
        {
            get
            {
                // The unit reports this literal as its name, not the class name.
                return "GetOrder3rdAction";
            }
        }

        public override void Do()
        {
            // ModelMetaData must be set before Do runs. The new collection starts with no rows.
            CustomBillDataEntities = new DynamicObjectCollection(ModelMetaData.BusinessInfo.GetDynamicObjectType(), null);
        }


    }
}
