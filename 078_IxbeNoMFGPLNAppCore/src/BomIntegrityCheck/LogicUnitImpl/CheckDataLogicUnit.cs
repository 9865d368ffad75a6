/*
 * Turns CheckOption.ResultData into rows of the FEntityIntegrity entry of form PLN_MAINTAINLLC and
 * stores them in CheckOption.ResultInfo. Do runs the base step first, then builds the rows. Each
 * row receives only ids for material, BOM, use organization and aux property, plus the fault
 * message and fault level. LoadReferenceObject then fills in the referenced objects from those
 * ids.
 */
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.LogicUnitImpl
{
    /// <summary>
    /// BOM差异取数逻辑单据
    /// </summary>
    public class CheckDataLogicUnit: AbstractCheckLogicUnit
    {
        public override void Do()
        {
            base.Do();
            GetCheckResultData();
        }

        /// <summary>
        /// 构建差异修复单据的数据
        /// </summary>
        protected void GetCheckResultData()
        {
            // Fields are looked up by key on the loaded metadata. Their dynamic properties write
            // straight into rows of the entry's DynamicObjectType.
            FormMetadata mainMetadata = (FormMetadata)AppServiceContext.MetadataService.Load(Context, "PLN_MAINTAINLLC", true);
            EntryEntity entity = mainMetadata.BusinessInfo.GetEntryEntity("FEntityIntegrity");
            DynamicObjectType type = ((Entity)entity).DynamicObjectType;
            DynamicObjectCollection data = new DynamicObjectCollection(type, null);
            BaseDataField materialid = mainMetadata.BusinessInfo.GetField("FMaterialIdInt") as BaseDataField;
            Field faultMsg = mainMetadata.BusinessInfo.GetField("FFaultMessage");
            Field faultLevel = mainMetadata.BusinessInfo.GetField("FFaultLevel");
            BaseDataField intBomId = mainMetadata.BusinessInfo.GetField("FIntBomId") as BaseDataField;
            BaseDataField materialOrgId = mainMetadata.BusinessInfo.GetField("FMaterialOrgId") as BaseDataField;
            RelatedFlexGroupField auxprop = mainMetadata.BusinessInfo.GetField("FAuxPropId") as RelatedFlexGroupField;
            foreach (var entry in CheckOption.ResultData)
            {
                DynamicObject row = new DynamicObject(type);
                // The new row is flagged dirty before its values are set.
                row.DataEntityState.SetDirty(true);
                ISupportInitialize bt = row;
                // BeginInit and EndInit wrap the fast property writes for each row.
                bt.BeginInit();
                // Only reference ids are written here; the matching MaterialId, IntBomId and
                // similar objects are loaded after the loop.
                materialid.RefIDDynamicProperty.SetValueFast(row, entry.MaterialId);
                faultMsg.DynamicProperty.SetValueFast(row, entry.FaultMessage);
                faultLevel.DynamicProperty.SetValueFast(row, entry.FaultLevel);
                intBomId.RefIDDynamicProperty.SetValueFast(row, entry.BomId);
                materialOrgId.RefIDDynamicProperty.SetValueFast(row, entry.UseOrgId);
                auxprop.RefIDDynamicProperty.SetValueFast(row, entry.AuxProdId);
                bt.EndInit();
                data.Add(row);
            }
            // 重新加载一下单据体的数据
            AppServiceContext.DBService.LoadReferenceObject(Context, data.ToArray(), type, false);
            // ResultInfo is replaced, not appended to. UpdateDataLogicUnit later reads its
            // MaterialId and IntBomId objects.
            CheckOption.ResultInfo = data.ToList();
        }
    }
}
