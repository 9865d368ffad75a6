/*
 * Fills an adjustment bill from a plan-BOM-style source record whose rows sit under PLBOMENTRY, by
 * overriding three hooks of AbstractPPBomDatapolicy. GetPPBOMBillId takes the source key straight
 * from the parent bill's InterID. MappingHeadData copies header values into adjBillData, and
 * MappingEntryData appends one new adjustment row for each source row. This source has no order of
 * its own, so the head's order fields point back at the source bill itself and the entry-level
 * links are zeroed. Each row also gets a fresh RowId and no parent row.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.ParamOption;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust.PPBomDataPolicy
{
    /// <summary>
    /// 更改申请单源单类型为计划BOM
    /// </summary>
    public class PLBomDatapolicy : AbstractPPBomDatapolicy
    {
        public PLBomDatapolicy(Context ctx, BusinessInfo ppbomAdjBusinessInfo,
            OriBillInfo parentBillInfo)
            : base(ctx, ppbomAdjBusinessInfo, parentBillInfo)
        {
        }

        /// <summary>
        /// No lookup is done here, unlike the other two policies: the parent's InterID is the key.
        /// Convert.ToInt64 turns a null InterID into 0.
        /// </summary>
        public override long GetPPBOMBillId(OriBillInfo parentBillInfo)
        {
            return Convert.ToInt64(parentBillInfo.InterID);
        }

        /// <summary>
        /// MO和PLBOM单据体字段差异较大，单独拆分进行映射
        /// </summary>
        /// <param name="adjBillData"></param>
        /// <param name="ppBomData"></param>
        public override void MappingHeadData(DynamicObject adjBillData, DynamicObject ppBomData)
        {
            adjBillData["Id"] = ppBomData["Id"];
            adjBillData["BillNo"] = ppBomData["BillNo"];
            // The right-hand keys are the plan BOM's own names (MaterialId_Id, BomId_Id,
            // DemandOrgId_Id, PrdDeptId_Id). Each left-hand key must match the adjustment form,
            // and each right-hand key must match the source form.
            adjBillData["FMaterialID_Id"] = ppBomData["MaterialId_Id"];
            adjBillData["FBOMID_Id"] = ppBomData["BomId_Id"];
            adjBillData["FAuxPropIDHead_Id"] = ppBomData["AuxPropId_Id"];
            adjBillData["FPrdOrgId_Id"] = ppBomData["DemandOrgId_Id"];
            adjBillData["FWorkshopID_Id"] = ppBomData["PrdDeptId_Id"];
            // FUnitID_Id and FBaseUnitID_Id both take BaseUnitId_Id, so the bill's unit and its
            // base unit are the same.
            adjBillData["FUnitID_Id"] = ppBomData["BaseUnitId_Id"];
            adjBillData["FBaseUnitID_Id"] = ppBomData["BaseUnitId_Id"];
            // The quantity comes from BaseFirmQty, and the unit written next to it is the base
            // unit.
            adjBillData["FQty"] = ppBomData["BaseFirmQty"];
            adjBillData["HMtoNo"] = string.Empty;
            // The order type, order bill number and MoId come from this BOM's own bill type,
            // BillNo and Id, and the order form id is PPBomFormId. FMOEntrySeq and MOEntryID are
            // set to 0 because there is no order row to point at.
            adjBillData["FMOType_Id"] = ppBomData["FBillTypeID_Id"];
            adjBillData["FMOBillNO"] = ppBomData["BillNo"];
            adjBillData["FMOEntrySeq"] = 0;
            adjBillData["MOFormId_Id"] = PPBomFormId;
            adjBillData["MoId"] = ppBomData["Id"];
            adjBillData["MOEntryID"] = 0;
        }

        /// <summary>
        /// Appends to adjBillData's PPBomEntry without clearing it. If either property is not a
        /// DynamicObjectCollection, the as cast yields null and the loop throws. An empty
        /// PLBOMENTRY adds no rows.
        /// </summary>
        public override void MappingEntryData(DynamicObject adjBillData, DynamicObject ppBomData)
        {
            var ppBomEntryCollection = ppBomData["PLBOMENTRY"] as DynamicObjectCollection;
            var adjPPBomCollection = adjBillData["PPBomEntry"] as DynamicObjectCollection;

            // Seq restarts at 1 and follows loop order, while the source row's own Seq goes to
            // PPBomEntrySeq. For example, source rows numbered 10, 20 and 30 become Seq 1, 2 and
            // 3.
            long seq = 1;

            foreach (var ppBomEntry in ppBomEntryCollection)
            {
                // Each row is built from the adjustment collection's item type, so it carries the
                // adjustment form's fields, not the source's.
                var ppBomItem = new DynamicObject(adjPPBomCollection.DynamicCollectionItemPropertyType);
                ppBomItem["FPPBomType_Id"] = PPBomFormId;
                ppBomItem["PPBomId"] = Convert.ToInt64(ppBomData["Id"]);
                ppBomItem["PPBomEntryId"] = Convert.ToInt64(ppBomEntry["Id"]);
                ppBomItem["PPBomBillno"] = Convert.ToString(ppBomData["BillNo"]);
                ppBomItem["PPBomEntrySeq"] = Convert.ToInt64(ppBomEntry["Seq"]);
                ppBomItem["Id"] = ppBomEntry["Id"];
                // The source rows carry no expansion tree. Every row gets the fixed expansion type
                // 16, an empty ParentRowId and a newly generated RowId, which makes each row
                // top-level with its own identity.
                ppBomItem["RowExpandType"] = 16;
                ppBomItem["ParentRowId"] = string.Empty;
                ppBomItem["RowId"] = Guid.NewGuid().ToString();
                ppBomItem["ReplaceGroup"] = ppBomEntry["ReplaceGroup"];
                ppBomItem["MaterialID_Id"] = ppBomEntry["MaterialIdChild_Id"];
                ppBomItem["MaterialType"] = ppBomEntry["MaterialType"];
                ppBomItem["UseRate"] = ppBomEntry["UseRate"];
                ppBomItem["Numerator"] = ppBomEntry["Numerator"];
                ppBomItem["BaseNumerator"] = ppBomEntry["BaseNumerator"];
                ppBomItem["Denominator"] = ppBomEntry["Denominator"];
                ppBomItem["BaseDenominator"] = ppBomEntry["BASEDENOMINATOR"];
                ppBomItem["StdQty"] = ppBomEntry["STDQty"];
                ppBomItem["BaseStdQty"] = ppBomEntry["BaseStdQty"];
                ppBomItem["MustQty"] = ppBomEntry["MustQty"];
                ppBomItem["BaseMustQty"] = ppBomEntry["BaseMustQty"];
                // The old quantities start equal to the current MustQty and BaseMustQty, so old
                // and new match until the row is changed.
                ppBomItem["OldMustQty"] = ppBomEntry["MustQty"];
                ppBomItem["OldBaseMustQty"] = ppBomEntry["BaseMustQty"];
                ppBomItem["UnitID_Id"] = ppBomEntry["UnitIDChild_Id"];
                ppBomItem["BaseUnitID_Id"] = ppBomEntry["BaseUnitId_Id"];
                // FixScrap, BASEDENOMINATOR and STDQty are the source's spellings. Changing them
                // to the target names would break the read.
                ppBomItem["FixScrapQty"] = ppBomEntry["FixScrap"];
                ppBomItem["BaseFixScrapQTY"] = ppBomEntry["BaseFixScrapQTY"];
                ppBomItem["ScrapRate"] = ppBomEntry["ScrapRate"];
                // NoPickedQty and BackFlushType are not read from the source; they are fixed at 0
                // and an empty string.
                ppBomItem["NoPickedQty"] = 0;
                ppBomItem["ChildSupplyOrgId_Id"] = ppBomEntry["ChildSupplyOrgId_Id"];
                ppBomItem["BOMID_Id"] = ppBomEntry["BOMId_Id"];
                ppBomItem["MTONO"] = ppBomEntry["MTONo"];
                ppBomItem["AuxPropID_Id"] = ppBomEntry["AuxPropIdChild_Id"];
                ppBomItem["DosageType"] = ppBomEntry["DosageType"];
                ppBomItem["OwnerTypeId"] = ppBomEntry["OwnerTypeId"];
                ppBomItem["OwnerID_Id"] = ppBomEntry["OwnerId_Id"];
                ppBomItem["Lot_Id"] = ppBomEntry["Lot_Id"];
                // SupplyOrg_Id and ChildSupplyOrgId_Id are both filled from the same source
                // ChildSupplyOrgId_Id.
                ppBomItem["SupplyOrg_Id"] = ppBomEntry["ChildSupplyOrgId_Id"];
                ppBomItem["StockID_Id"] = ppBomEntry["StockId_Id"];
                ppBomItem["StockLocID_Id"] = ppBomEntry["StockLocId_Id"];
                ppBomItem["SrcTransOrgId_Id"] = ppBomEntry["SrcTransOrgId_Id"];
                ppBomItem["SrcTransStockId_Id"] = ppBomEntry["SrcTransStockId_Id"];
                ppBomItem["SrcTransStockLocId_Id"] = ppBomEntry["SrcTransLocId_Id"];
                ppBomItem["IssueType"] = ppBomEntry["IssueType"];
                ppBomItem["BackFlushType"] = "";
                // OverType, IsGetScrap, IsKitting and DemandDate are the source names feeding the
                // over-control mode, scrap flag, key-component flag and need date.
                ppBomItem["OverControlMode"] = ppBomEntry["OverType"];
                ppBomItem["IsGetScrapd"] = ppBomEntry["IsGetScrap"];
                ppBomItem["IsKeyComponent"] = ppBomEntry["IsKitting"];
                ppBomItem["NeedDate"] = ppBomEntry["DemandDate"];
                ppBomItem["IsMrpRun"] = ppBomEntry["IsMrpRun"];

                // 扩展字段继续映射
                var extMapOption = GetExtFieldMapOption(adjBillData, "PlBomFieldMap");
                LoadEntityInvProperty(extMapOption);

                // 赋值行号
                ppBomItem["Seq"] = seq;
                // seq advances once for each added row, so the Seq values stay consecutive.
                seq++;
                adjPPBomCollection.Add(ppBomItem);
            }
        }
    }
}
