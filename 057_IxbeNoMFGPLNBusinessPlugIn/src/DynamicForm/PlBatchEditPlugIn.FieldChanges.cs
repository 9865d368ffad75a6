/*
 * Handlers for field changes on the rows of the "FBatchEntity" entry in a batch-edit form for
 * planned orders. Each handler receives the changed row and recomputes dependent values from the
 * row's material, release type, dates or quantity. It writes those values back either through
 * View.Model or into the matching cached bill in BillDataCache, keyed by the row's Id. Several
 * handlers return early when OperationNumber is "CopyEntryRow", so a copied row keeps the values
 * it was copied with. The date handlers only delegate to the ResetPlanFinishDate,
 * ResetPlanFinishDateSingleOrg and ResetFirmFinishDate helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using Enums = IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn.Common;
using IxbeNo.MFG.Common.BusinessEntity.BD;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PLN;
namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm;

public partial class PlBatchEditPlugIn : AbstractBatchEditPlugin
{
    /// <summary>
    /// Fills FBomId with the default BOM key for the row's supply material, supply org, auxiliary
    /// property and a BOM use chosen from the release type. FBomId is set to 0 when there is no
    /// supply material, when ErpClsID is "9", or when the lookup returns no positive key. An
    /// unparseable release type, a zero material id or a supply org below 1 leaves FBomId
    /// unchanged.
    /// </summary>
    private void SetBomIdDefault(DynamicObject dynamicObject, object dynamic)
    {
        // A copied row keeps its copied BOM instead of getting a recomputed default.
        if (OperationNumber.Equals("CopyEntryRow"))
        {
            return;
        }
        Field field = MyBusinessInfo.GetField("FBomId");
        DynamicObject supplyMaterial = dynamicObject["SupplyMaterialId"] as DynamicObject;
        if (supplyMaterial == null || Convert.ToInt64(supplyMaterial["Id"]) == 0L)
        {
            View.Model.SetValue(field, dynamicObject, 0);
            return;
        }
        // Only the first MaterialBase entry is read for the material's ERP class.
        DynamicObject materialBase = (supplyMaterial["MaterialBase"] as DynamicObjectCollection).FirstOrDefault();
        // The class is compared as text, so an ErpClsID of "9" clears the BOM and skips the
        // lookup.
        if (9.ToString().Equals(materialBase["ErpClsID"].ToString()))
        {
            View.Model.SetValue(field, dynamicObject, 0);
            return;
        }
        long nItemId = Convert.ToInt64(dynamicObject["SupplyMaterialId_Id"]);
        string releaseTypeText = dynamicObject["ReleaseType"].ToString();
        // Mo, ATO and PACK map to ZZBOM and SubRequest maps to Backflush. Any other parsed release
        // type keeps KdNone and is still passed to the lookup.
        Enums.Enu_BOMUse bomUse = Enums.Enu_BOMUse.KdNone;
        if (!Enum.TryParse<Enums.Enu_ReleaseType>(releaseTypeText, out var releaseType))
        {
            return;
        }
        switch (releaseType)
        {
        case Enums.Enu_ReleaseType.Mo:
        case Enums.Enu_ReleaseType.ATO:
        case Enums.Enu_ReleaseType.PACK:
            bomUse = Enums.Enu_BOMUse.ZZBOM;
            break;
        case Enums.Enu_ReleaseType.SubRequest:
            bomUse = Enums.Enu_BOMUse.Backflush;
            break;
        }
        if (nItemId == 0L || releaseTypeText.Equals(Enums.Enu_ReleaseType.PurChase))
        {
            return;
        }
        EntryEntity entryEntity = MyBusinessInfo.GetEntryEntity("FBatchEntity");
        DynamicObjectCollection entityDataObject = View.Model.GetEntityDataObject(entryEntity);
        // The row index is needed because MFGBillUtil.GetValue reads FSupplyOrgId by field key and
        // row position.
        int nBillRow = entityDataObject.IndexOf(dynamicObject);
        long supplyOrgId = MFGBillUtil.GetValue<long>(Model, "FSupplyOrgId", nBillRow);
        if (supplyOrgId <= 0)
        {
            return;
        }
        // Element 0 of the returned array is what the BOM lookup receives as the material
        // argument.
        long[] materialMasterAndUserOrgId = MaterialServiceHelper.GetMaterialMasterAndUserOrgId(base.Context, nItemId);
        long auxPropId = Convert.ToInt64(dynamicObject["AuxPropId_Id"]);
        long defaultBomKey = BOGaldeRoHelper.GetDefaultBomKey(View.Context, materialMasterAndUserOrgId[0], supplyOrgId, auxPropId, bomUse);
        // A zero or negative key from the lookup clears FBomId rather than leaving a stale BOM.
        if (defaultBomKey > 0)
        {
            View.Model.SetValue(field, dynamicObject, defaultBomKey);
        }
        else
        {
            View.Model.SetValue(field, dynamicObject, 0);
        }
    }

    /// <summary>
    /// Enables FMtoNo only when the material's manufacture policy has plan mode "1" or "2". In
    /// every other case FMtoNo is cleared and disabled. The lock is registered under the key
    /// "MfgPolicy" for this row.
    /// </summary>
    private void LockMtoNoHead(DynamicObject dynamicObject, object dynamic)
    {
        bool enableMtoNo = false;
        Field field = MyBusinessInfo.GetField("FMtoNo");
        DynamicObject material = dynamicObject["MaterialId"] as DynamicObject;
        if (material == null)
        {
            View.Model.SetValue(field, dynamicObject, string.Empty);
            View.StyleManager.SetEnabled("FMtoNo", dynamicObject, "MfgPolicy", enableMtoNo);
            return;
        }
        DynamicObjectCollection dynamicObjectCollection = material["MaterialPlan"] as DynamicObjectCollection;
        // The policy id comes from the first MaterialPlan entry and defaults to 0 when the entry
        // has no value.
        long mfgPolicyId = dynamicObjectCollection.FirstOrDefault().GetDynamicObjectItemValue("MfgPolicyId_Id", 0L);
        if (mfgPolicyId == 0L)
        {
            View.Model.SetValue(field, dynamicObject, string.Empty);
            View.StyleManager.SetEnabled("FMtoNo", dynamicObject, "MfgPolicy", enableMtoNo);
            return;
        }
        // A sub-type holding only FPlanMode is built from the PLN_MANUFACTUREPOLICY metadata, so
        // the cache load brings back just that field.
        FormMetadata formMetadata = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PLN_MANUFACTUREPOLICY", true);
        DynamicObjectType dynamicObjectType = formMetadata.BusinessInfo.GetSubBusinessInfo(["FPlanMode"]).GetDynamicObjectType();
        DynamicObject mfgPolicy = BusinessDataServiceHelper.LoadFromCache(base.Context, [mfgPolicyId], dynamicObjectType).FirstOrDefault();
        MfgPolicyView mfgPolicyView = (MfgPolicyView)mfgPolicy;
        // For example, plan mode "2" keeps the current FMtoNo editable, while "0" blanks it and
        // locks it.
        enableMtoNo = mfgPolicyView.PlanMode.Equals("1") || mfgPolicyView.PlanMode.Equals("2");
        if (!enableMtoNo)
        {
            View.Model.SetValue(field, dynamicObject, string.Empty);
        }
        View.StyleManager.SetEnabled("FMtoNo", dynamicObject, "MfgPolicy", enableMtoNo);
    }

    /// <summary>
    /// A new plan start date recomputes the plan finish date.
    /// </summary>
    private void PlanStartDateChange(DynamicObject dynamicObject, object dynamic)
    {
        ResetPlanFinishDate(dynamicObject);
    }

    /// <summary>
    /// Single-org variant of the plan start date handler.
    /// </summary>
    private void SingleOrgPlanStartDateChange(DynamicObject dynamicObject, object dynamic)
    {
        ResetPlanFinishDateSingleOrg(dynamicObject);
    }

    /// <summary>
    /// A new firm start date recomputes the firm finish date.
    /// </summary>
    private void FirmStartDateChange(DynamicObject dynamicObject, object dynamic)
    {
        ResetFirmFinishDate(dynamicObject);
    }

    /// <summary>
    /// After a quantity change, the plan finish date is recomputed only when the material's first
    /// plan entry has a non-zero VarLeadTime. A missing material or plan entry, or a VarLeadTime of
    /// 0, leaves the date unchanged.
    /// </summary>
    private void PlanStartDateQtyChange(DynamicObject dynamicObject, object dynamic)
    {
        DynamicObject material = dynamicObject.GetDynamicValue<DynamicObject>("MaterialId", null);
        if (material == null)
        {
            return;
        }
        DynamicObject materialPlan = material.GetDynamicValue<DynamicObjectCollection>("MaterialPlan", null).FirstOrDefault();
        if (materialPlan == null)
        {
            return;
        }
        decimal varLeadTime = materialPlan.GetDynamicValue("VarLeadTime", 0m);
        if (!(varLeadTime == 0m))
        {
            ResetPlanFinishDate(dynamicObject);
        }
    }

    /// <summary>
    /// Same rule as the quantity handler above, but it calls the single-org finish date reset.
    /// </summary>
    private void SingleOrgPlanStartDateQtyChange(DynamicObject dynamicObject, object dynamic)
    {
        DynamicObject material = dynamicObject.GetDynamicValue<DynamicObject>("MaterialId", null);
        if (material == null)
        {
            return;
        }
        DynamicObject materialPlan = material.GetDynamicValue<DynamicObjectCollection>("MaterialPlan", null).FirstOrDefault();
        if (materialPlan == null)
        {
            return;
        }
        decimal varLeadTime = materialPlan.GetDynamicValue("VarLeadTime", 0m);
        if (!(varLeadTime == 0m))
        {
            ResetPlanFinishDateSingleOrg(dynamicObject);
        }
    }

    /// <summary>
    /// Same variable-lead-time rule, applied to the firm finish date.
    /// </summary>
    private void FirmStartDateQtyChange(DynamicObject dynamicObject, object dynamic)
    {
        DynamicObject material = dynamicObject.GetDynamicValue<DynamicObject>("MaterialId", null);
        if (material == null)
        {
            return;
        }
        DynamicObject materialPlan = material.GetDynamicValue<DynamicObjectCollection>("MaterialPlan", null).FirstOrDefault();
        if (materialPlan == null)
        {
            return;
        }
        decimal varLeadTime = materialPlan.GetDynamicValue("VarLeadTime", 0m);
        if (!(varLeadTime == 0m))
        {
            ResetFirmFinishDate(dynamicObject);
        }
    }

    /// <summary>
    /// Sets FUnitId from the material's ERP class. Class "1" takes the purchase unit, "3" takes the
    /// subcontract unit, and any other class takes the production unit. FBaseUnitId is always taken
    /// from base data. Without a material, both units are set to 0 and the release type is not
    /// touched.
    /// </summary>
    private void SetUnitByMaterial(DynamicObject dynamicObject, object dynamicItem)
    {
        if (OperationNumber.Equals("CopyEntryRow"))
        {
            return;
        }
        Field field = MyBusinessInfo.GetField("FUnitId");
        Field baseUnitField = MyBusinessInfo.GetField("FBaseUnitId");
        DynamicObject material = dynamicObject.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null);
        if (material == null)
        {
            View.Model.SetValue(field, dynamicObject, 0);
            View.Model.SetValue(baseUnitField, dynamicObject, 0);
            return;
        }
        MaterialView materialView = (MaterialView)material;
        // Only the first entry of each material sub-list is read.
        string erpClsId = materialView.MaterialBaseList.FirstOrDefault().ErpClsID;
        long unitId = 0L;
        switch (erpClsId)
        {
        case "1":
            unitId = materialView.MaterialPurchaseList.FirstOrDefault().PurchaseUnitID_Id;
            break;
        case "3":
            unitId = materialView.MaterialSubconList.FirstOrDefault().SubconUnitId_Id;
            break;
        default:
            unitId = materialView.MaterialProduceList.FirstOrDefault().ProduceUnitId_Id;
            break;
        }
        long baseUnitId = materialView.MaterialBaseList.FirstOrDefault().BaseUnitId_Id;
        View.Model.SetValue(field, dynamicObject, unitId);
        View.Model.SetValue(baseUnitField, dynamicObject, baseUnitId);
        // The release type is derived only after both unit fields have been written.
        SetReleaseType(dynamicObject);
    }

    private void BomIdChange(DynamicObject dynamicObject, object dynamic)
    {
    }

    /// <summary>
    /// Copies the row's four plan and firm dates into the cached bill. It then replaces each BOM
    /// child entry's DemandDate with the date returned for that entry's Seq. Entries whose Seq is
    /// absent from the result keep their old date. A row without an Id or without a cached bill is
    /// ignored.
    /// </summary>
    private void ResetPlBomDemandDate(DynamicObject dynamicObject, object dynamic)
    {
        if (OperationNumber.Equals("CopyEntryRow"))
        {
            return;
        }
        if (dynamicObject["Id"] == null)
        {
            return;
        }
        long key = Convert.ToInt64(dynamicObject["Id"].ToString());
        if (!base.BillDataCache.TryGetValue(key, out var billData))
        {
            return;
        }
        PlanOrderBillView planOrderBillView = (PlanOrderBillView)billData;
        // An empty date converts to DateTime.MinValue.
        planOrderBillView.PlanStartDate = dynamicObject["PlanStartDate"].ConvertTo(DateTime.MinValue);
        planOrderBillView.PlanFinishDate = dynamicObject["PlanFinishDate"].ConvertTo(DateTime.MinValue);
        planOrderBillView.FirmStartDate = dynamicObject["FirmStartDate"].ConvertTo(DateTime.MinValue);
        planOrderBillView.FirmFinishDate = dynamicObject["FirmFinishDate"].ConvertTo(DateTime.MinValue);
        // The dates are stored even when there are no BOM child entries; only the demand date
        // refresh is skipped.
        if (ListUtils.IsEmpty(planOrderBillView.PLBOMENTRYList))
        {
            return;
        }
        // This call comes after the date assignments and returns demand dates keyed by child entry
        // Seq.
        Dictionary<long, DateTime?> demandData = PlanOrderServiceHelper.GetDemandData(base.Context, billData);
        foreach (PlanOrderBillView.PLBOMENTRY bomEntry in planOrderBillView.PLBOMENTRYList)
        {
            if (demandData.TryGetValue(bomEntry.Seq, out var demandDate))
            {
                bomEntry.DemandDate = demandDate;
            }
        }
    }

    /// <summary>
    /// Recomputes standard, need and must quantities of every cached BOM child entry from the row's
    /// BaseFirmQty. For example, with BaseFirmQty 10, UseRate 100, numerator 2, denominator 1 and a
    /// DosageType other than "1", BaseStdQty is 10*100/100*2/1 = 20. With DosageType "1",
    /// BaseStdQty is 2, independent of the firm quantity.
    /// </summary>
    private void ResetPlBomQty(DynamicObject dynamicObject, object dynamic)
    {
        if (dynamicObject["Id"] == null)
        {
            return;
        }
        long key = Convert.ToInt64(dynamicObject["Id"].ToString());
        if (!base.BillDataCache.TryGetValue(key, out var billData))
        {
            return;
        }
        DynamicObjectCollection dynamicObjectCollection = billData["PLBOMENTRY"] as DynamicObjectCollection;
        decimal baseFirmQty = Convert.ToDecimal(dynamicObject["BaseFirmQty"].ToString());
        long orgId = Convert.ToInt64(dynamicObject["SupplyOrgId_Id"]);
        foreach (PlanOrderBillView.PLBOMENTRY item in dynamicObjectCollection)
        {
            // Entries with a zero denominator are skipped entirely, keeping their previous
            // quantities and avoiding division by zero.
            if (item.BASEDENOMINATOR != 0m)
            {
                GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs();
                // A child entry with no material passes master id 0 to the unit conversion.
                getUnitConvertRateArgs.MasterId = item.MaterialIdChild?.MsterID ?? 0;
                getUnitConvertRateArgs.SourceUnitId = item.BaseUnitId_Id;
                getUnitConvertRateArgs.DestUnitId = item.UnitIDChild_Id;
                UnitConvert unitConvertRate = UnitConvertServiceHelper.GetUnitConvertRate(base.Context, getUnitConvertRateArgs);
                item.BaseStdQty = ((item.DosageType == "1") ? (item.UseRate / 100m * item.BaseNumerator / item.BASEDENOMINATOR) : (baseFirmQty * item.UseRate / 100m * item.BaseNumerator / item.BASEDENOMINATOR));
                item.BaseStdQty = UnitConvert.RoundQty(item.BaseStdQty, item.BaseUnitId.Precision, BOSEnums.Enu_RoundType.RoundHALF_UP.ToString("D"));
                // The rate converts from the child's base unit to its own unit, so each base
                // quantity is rounded to the base unit precision before conversion.
                item.STDQty = unitConvertRate.ConvertQty(item.BaseStdQty, "");
                item.BaseStdQty = UnitConvert.RoundQty(item.BaseStdQty, item.BaseUnitId.Precision, BOSEnums.Enu_RoundType.RoundHALF_UP.ToString("D"));
                item.STDQty = unitConvertRate.ConvertQty(item.BaseStdQty, "");
                // Material type "2" keeps its standard quantity but has its need and must
                // quantities set to zero.
                if (item.MaterialType.Equals("2"))
                {
                    item.BaseNeedQty = 0m;
                    item.NeedQty = 0m;
                    item.BaseMustQty = 0m;
                    item.MustQty = 0m;
                    continue;
                }
                decimal baseQty = (item.DosageType.Equals("1") ? 1m : baseFirmQty);
                // LossFormula is read from the supply org's engineering parameters, defaulting to
                // 1.
                Enums.Enu_SysParaLossFormula lossFormula = (Enums.Enu_SysParaLossFormula)MFGServiceHelper.GetSystemProfile<int>(base.Context, orgId, "MFG_EngParameter", "LossFormula", 1);
                // With formula ONE, scrap is added on top; otherwise the quantity is divided by
                // the yield. For example, base 10, UseRate 100, ratio 2/1 and ScrapRate 5 give 21
                // with ONE, and 2000/95 ≈ 21.0526 otherwise, before adding BaseFixScrapQTY and
                // rounding.
                item.BaseNeedQty = ((lossFormula != Enums.Enu_SysParaLossFormula.ONE) ? (baseQty * item.UseRate * item.BaseNumerator / (100m * item.BASEDENOMINATOR * (1m - item.ScrapRate / 100m)) + item.BaseFixScrapQTY) : (baseQty * item.UseRate * item.BaseNumerator * (1m + item.ScrapRate / 100m) / (100m * item.BASEDENOMINATOR) + item.BaseFixScrapQTY));
                item.BaseNeedQty = UnitConvert.RoundQty(item.BaseNeedQty, item.BaseUnitId.Precision, BOSEnums.Enu_RoundType.RoundHALF_UP.ToString("D"));
                item.NeedQty = unitConvertRate.ConvertQty(item.BaseNeedQty, "");
                // IsGetScrap makes the must quantity include scrap; otherwise it equals the
                // standard quantity.
                item.BaseMustQty = (item.IsGetScrap ? item.BaseNeedQty : item.BaseStdQty);
                item.MustQty = unitConvertRate.ConvertQty(item.BaseMustQty, "");
            }
        }
    }

    /// <summary>
    /// Sets FReleaseBillType from the material's default bill type for the release type. Mo uses
    /// ProduceBillType, ATO uses OrgTrustBillType, SubRequest uses SubBillType, PurChase uses
    /// purBillType, and PACK gets an empty, locked field. Without a material, the field is cleared
    /// and enabled or disabled form-wide depending on whether the type is PACK.
    /// </summary>
    private void SetDefaultReleaseBillType(DynamicObject dynamicObject, object dynamic)
    {
        if (OperationNumber.Equals("CopyEntryRow"))
        {
            return;
        }
        DynamicObject material = dynamicObject["MaterialId"] as DynamicObject;
        string releaseTypeText = dynamicObject["ReleaseType"].ToString();
        Field field = MyBusinessInfo.GetField("FReleaseBillType");
        // The parse result is ignored; if parsing fails, releaseType holds the enum's default
        // value.
        Enum.TryParse<Enums.Enu_ReleaseType>(releaseTypeText, out var releaseType);
        if (material == null)
        {
            if (releaseType == Enums.Enu_ReleaseType.PACK)
            {
                View.StyleManager.SetEnabled("FReleaseBillType", "LOCKRELEASEBILLTYPE", value: false);
            }
            else
            {
                View.StyleManager.SetEnabled("FReleaseBillType", "LOCKRELEASEBILLTYPE", value: true);
            }
            View.Model.SetValue(field, dynamicObject, "");
            return;
        }
        EntryEntity entryEntity = MyBusinessInfo.GetEntryEntity("FBatchEntity");
        DynamicObjectCollection entityDataObject = View.Model.GetEntityDataObject(entryEntity);
        DynamicObject materialData = material as DynamicObject;
        DynamicObjectCollection produceList = materialData["MaterialProduce"] as DynamicObjectCollection;
        DynamicObjectCollection subconList = materialData["MaterialSubcon"] as DynamicObjectCollection;
        DynamicObject materialProduce = produceList.FirstOrDefault();
        DynamicObject materialSubcon = subconList.FirstOrDefault();
        // The field is unlocked first so that only the PACK branch leaves it disabled.
        View.StyleManager.SetEnabled("FReleaseBillType", dynamicObject, "LOCKRELEASEBILLTYPE", value: true);
        switch (releaseType)
        {
        case Enums.Enu_ReleaseType.Mo:
            // A material without produce data leaves the field untouched, while produce data
            // without a bill type clears it to null.
            if (!ObjectUtils.IsNullOrEmpty(materialProduce))
            {
                DynamicObject produceBillType = (DynamicObject)materialProduce["ProduceBillType"];
                if (!ObjectUtils.IsNullOrEmpty(produceBillType))
                {
                    View.Model.SetItemValueByNumber("FReleaseBillType", produceBillType["Number"].ToString(), entityDataObject.IndexOf(dynamicObject));
                }
                else
                {
                    View.Model.SetValue("FReleaseBillType", null, entityDataObject.IndexOf(dynamicObject));
                }
            }
            break;
        case Enums.Enu_ReleaseType.ATO:
            if (!ObjectUtils.IsNullOrEmpty(materialProduce))
            {
                DynamicObject orgTrustBillType = (DynamicObject)materialProduce["OrgTrustBillType"];
                if (!ObjectUtils.IsNullOrEmpty(orgTrustBillType))
                {
                    View.Model.SetItemValueByNumber("FReleaseBillType", orgTrustBillType["Number"].ToString(), entityDataObject.IndexOf(dynamicObject));
                }
                else
                {
                    View.Model.SetValue("FReleaseBillType", null, entityDataObject.IndexOf(dynamicObject));
                }
            }
            break;
        case Enums.Enu_ReleaseType.SubRequest:
            if (!ObjectUtils.IsNullOrEmpty(materialSubcon))
            {
                DynamicObject subBillType = (DynamicObject)materialSubcon["SubBillType"];
                if (!ObjectUtils.IsNullOrEmpty(subBillType))
                {
                    View.Model.SetItemValueByNumber("FReleaseBillType", subBillType["Number"].ToString(), entityDataObject.IndexOf(dynamicObject));
                }
                else
                {
                    View.Model.SetValue("FReleaseBillType", null, entityDataObject.IndexOf(dynamicObject));
                }
            }
            break;
        case Enums.Enu_ReleaseType.PurChase:
            // Purchase rows take the purBillType number regardless of the material's own settings.
            View.Model.SetItemValueByNumber("FReleaseBillType", purBillType, entityDataObject.IndexOf(dynamicObject));
            break;
        case Enums.Enu_ReleaseType.PACK:
            View.StyleManager.SetEnabled("FReleaseBillType", dynamicObject, "LOCKRELEASEBILLTYPE", value: false);
            View.Model.SetItemValueByNumber("FReleaseBillType", "", entityDataObject.IndexOf(dynamicObject));
            break;
        }
        // Refreshes FReleaseBillType so the values and lock state set above are displayed.
        View.UpdateView("FReleaseBillType");
    }
}
