/*
 * Supply policy for custom bills, whose fields are found through a field mapping object rather
 * than fixed keys. The mapping's LinkEntity rows pair a source key (SrcFieldKey) with a target
 * form field key (DstFieldKey). The supply organisation and material fields are the target fields
 * mapped from FSSupplyOrgId and FSMaterialId, compared without regard to case. The log label and
 * detail class are fixed values.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Linq;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.PlanSchemaDataView;
using Kingdee.BOS.Util;
using Enu_MrpLogDetailClass = IxbeNo.Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_MrpLogDetailClass;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.Supply
{
    /// <summary>
    /// 供给策略--自定义
    /// </summary>
    [MrpProgressItemAttribute("P0042", "10")]
    public class DefaultDataPolicy : AbstractSupplyDataPolicy
    {
        protected override string LogKeyString
        {
            get
            {
                return ResManager.LoadKDString("自定义单据", "015095000003471", SubSystemType.MFG);
            }
        }

        protected override Enu_MrpLogDetailClass DetialClass
        {
            get { return Enu_MrpLogDetailClass.Supply_CustomData; }
        }

        protected override Field SupplyOrgField
        {
            get
            {
                // Takes the first LinkEntity row whose source key is FSSupplyOrgId and resolves
                // its DstFieldKey on the target form's business info.
                var linkEntity = this.FieldMapDataObject["LinkEntity"] as DynamicObjectCollection;
                var domainOriginOrgRow = linkEntity.FirstOrDefault(p => { return "FSSupplyOrgId".EqualsIgnoreCase(Convert.ToString(p["SrcFieldKey"])); });
                var origionOrgFeildKey = Convert.ToString(domainOriginOrgRow["DstFieldKey"]);
                return this.TargetFormMetadata.BusinessInfo.GetField(origionOrgFeildKey);
            }
        }

        protected override BaseDataField MaterialField
        {
            get
            {
                // Returns null when there is no mapping object or no target form metadata.
                if (this.FieldMapDataObject == null || TargetFormMetadata == null)
                    return null;
                var linkEntity = this.FieldMapDataObject["LinkEntity"] as DynamicObjectCollection;
                var materialKeyRow = linkEntity.FirstOrDefault(p => { return "FSMaterialId".EqualsIgnoreCase(Convert.ToString(p["SrcFieldKey"])); });
                var materialFieldKey = Convert.ToString(materialKeyRow["DstFieldKey"]);
                return this.TargetFormMetadata.BusinessInfo.GetField(materialFieldKey) as BaseDataField;
            }
        }
    }
}
