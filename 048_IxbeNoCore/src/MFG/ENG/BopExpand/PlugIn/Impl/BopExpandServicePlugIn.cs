/*
 * After BOP result rows are created, this plug-in can reassign the owners of the expanded result
 * rows to a demand organization. When the BopExpandConvert option is present and true, each result
 * row whose owner type is BD_OwnerOrg or BD_Supplier gets owner type BD_OwnerOrg. Its owner
 * becomes the demand organization of the first BopExpandSource row.
 */
using Kingdee.BOS.Orm.DataEntity;

using IxbeNo.Core.MFG.ENG.BopExpand.PlugIn.Args;

using System;
using System.Linq;

namespace IxbeNo.Core.MFG.ENG.BopExpand.PlugIn.Impl
{
    public class BopExpandServicePlugIn : AbstractBopExpandServicePlugIn
    {
        public override void AfterCreateExpandResult(AfterBopCreateResultRowEventArgs e)
        {
            base.AfterCreateExpandResult(e);
            // The rows collection is used only to reach its parent object, which holds both the
            // source and the result collections.
            var sourceEntity = e.BopExpandRows.Parent as DynamicObject;

            //BOP结构树资源视图行(BOP选项)
            var bomBopEntity = sourceEntity["BopExpandSource"] as DynamicObjectCollection;

            DynamicObjectCollection expandResultList = sourceEntity["BopExpandResult"] as DynamicObjectCollection;

            var isConvertBop = false;
            // If the option is missing, the rows are left untouched, the same as when it is false.
            if (this.BopExpandOption.Option.TryGetVariableValue<bool>("BopExpandConvert", out isConvertBop))
            {
                if (isConvertBop)
                {
                    long newOrgId = Convert.ToInt64(bomBopEntity.FirstOrDefault()["DemandOrgId_Id"]);

                    foreach (DynamicObject expandItem in expandResultList)
                    {
                        string supplyType = Convert.ToString(expandItem["OWNERTYPEID"]);
                        if (string.Equals(supplyType, "BD_OwnerOrg") || string.Equals(supplyType, "BD_Supplier"))
                        {
                            expandItem["OWNERTYPEID"] = "BD_OwnerOrg";
                            expandItem["OWNERID_Id"] = newOrgId;
                        }

                    }
                }
            }
        }
    }
}
