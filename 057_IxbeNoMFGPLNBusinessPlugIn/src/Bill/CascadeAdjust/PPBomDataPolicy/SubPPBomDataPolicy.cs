/*
 * Fills an adjustment bill from a subcontract material list record whose rows sit under PPBomEntry
 * and which is tied to a subcontract request order. GetPPBOMBillId gets the key from the parent's
 * EntryID through SUBPPBOGaldeRoHelper. MappingHeadData writes the request order's fields into the
 * bill's order fields, with the form id fixed to "SUB_SUBREQORDER". MappingEntryData appends one
 * adjustment row for each source row and copies the row tree fields, so links between parent and
 * child rows survive.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.ServiceHelper.SUB;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust.PPBomDataPolicy
{
    /// <summary>
    /// 更改申请单源单类型为外协BOM
    /// </summary>
    public class SubPPBomDataPolicy : AbstractPPBomDatapolicy
    {
        public SubPPBomDataPolicy(Context ctx, BusinessInfo ppbomAdjBusinessInfo,
            OriBillInfo parentBillInfo)
            : base(ctx, ppbomAdjBusinessInfo, parentBillInfo)
        {
        }

        public override long GetPPBOMBillId(OriBillInfo parentBillInfo)
        {
            // The key is found by SUBPPBOGaldeRoHelper.GetPPBOMPKeyBySUBEntryID from the parent's
            // EntryID. A null EntryID becomes 0 before the call.
            return SUBPPBOGaldeRoHelper.GetPPBOMPKeyBySUBEntryID(_ctx, Convert.ToInt64(parentBillInfo.EntryID));
        }

        /// <summary>
        /// MO和PPBOM单据体字段差异较大，单独拆分进行映射
        /// </summary>
        /// <param name="adjBillData"></param>
        /// <param name="ppBomData"></param>
        public override void MappingHeadData(DynamicObject adjBillData, DynamicObject ppBomData)
        {
            adjBillData["Id"] = ppBomData["Id"];
            adjBillData["BillNo"] = ppBomData["BillNo"];
            adjBillData["FMaterialID_Id"] = ppBomData["MaterialID_Id"];
            adjBillData["FBOMID_Id"] = ppBomData["BOMID_Id"];
            adjBillData["FAuxPropIDHead_Id"] = ppBomData["AuxPropIDHead_Id"];
            // The production organisation takes SubOrgId_Id. FWorkshopID_Id is set to 0 because no
            // workshop value is read from this source.
            adjBillData["FPrdOrgId_Id"] = ppBomData["SubOrgId_Id"];
            adjBillData["FWorkshopID_Id"] = 0;
            adjBillData["FUnitID_Id"] = ppBomData["UnitID_Id"];
            adjBillData["FBaseUnitID_Id"] = ppBomData["BaseUnitID_Id"];
            adjBillData["FQty"] = ppBomData["Qty"];
            adjBillData["HMtoNo"] = string.Empty;
            // The order fields take the subcontract request's type, bill number, row seq, id and
            // row id. This makes the adjustment bill's MO fields point at a SUB_SUBREQORDER row
            // instead of a production order.
            adjBillData["FMOType_Id"] = ppBomData["SubReqType_Id"];
            adjBillData["FMOBillNO"] = ppBomData["SubReqBillNO"];
            adjBillData["FMOEntrySeq"] = ppBomData["SubReqEntrySeq"];
            adjBillData["MOFormId_Id"] = "SUB_SUBREQORDER";
            adjBillData["MoId"] = ppBomData["SubReqId"];
            adjBillData["MOEntryID"] = ppBomData["SubReqEntryId"];
        }

        /// <summary>
        /// Appends to adjBillData's PPBomEntry without clearing it. A null result from either as
        /// cast makes the loop throw, and an empty source collection adds no rows.
        /// </summary>
        public override void MappingEntryData(DynamicObject adjBillData, DynamicObject ppBomData)
        {
            var ppBomEntryCollection = ppBomData["PPBomEntry"] as DynamicObjectCollection;
            var adjPPBomCollection = adjBillData["PPBomEntry"] as DynamicObjectCollection;

            // Seq restarts at 1 in loop order, and the source Seq is kept in PPBomEntrySeq. Source
            // rows 3, 7 and 9 become Seq 1, 2 and 3.
            long seq = 1;

            foreach (var ppBomEntry in ppBomEntryCollection)
            {
                // Each row uses the adjustment collection's item type and repeats the source
                // list's Id and BillNo in PPBomId and PPBomBillno.
                var ppBomItem = new DynamicObject(adjPPBomCollection.DynamicCollectionItemPropertyType);
                ppBomItem["FPPBomType_Id"] = PPBomFormId;
                ppBomItem["PPBomId"] = Convert.ToInt64(ppBomData["Id"]);
                ppBomItem["PPBomEntryId"] = Convert.ToInt64(ppBomEntry["Id"]);
                ppBomItem["PPBomBillno"] = Convert.ToString(ppBomData["BillNo"]);
                ppBomItem["PPBomEntrySeq"] = Convert.ToInt64(ppBomEntry["Seq"]);
                ppBomItem["Id"] = ppBomEntry["Id"];
                // RowExpandType, ParentRowId and RowId are copied from the source. ParentRowId
                // therefore still matches the RowId of another row copied in this loop.
                ppBomItem["RowExpandType"] = ppBomEntry["RowExpandType"];
                ppBomItem["ParentRowId"] = ppBomEntry["ParentRowId"];
                ppBomItem["RowId"] = ppBomEntry["RowId"];
                ppBomItem["ReplaceGroup"] = ppBomEntry["ReplaceGroup"];
                ppBomItem["MaterialID_Id"] = ppBomEntry["MaterialID_Id"];
                ppBomItem["MaterialType"] = ppBomEntry["MaterialType"];
                ppBomItem["UseRate"] = ppBomEntry["UseRate"];
                ppBomItem["Numerator"] = ppBomEntry["Numerator"];
                ppBomItem["BaseNumerator"] = ppBomEntry["BaseNumerator"];
                ppBomItem["Denominator"] = ppBomEntry["Denominator"];
                ppBomItem["BaseDenominator"] = ppBomEntry["BaseDenominator"];
                ppBomItem["StdQty"] = ppBomEntry["StdQty"];
                ppBomItem["BaseStdQty"] = ppBomEntry["BaseStdQty"];
                ppBomItem["MustQty"] = ppBomEntry["MustQty"];
                ppBomItem["BaseMustQty"] = ppBomEntry["BaseMustQty"];
                // Old quantities start equal to MustQty and BaseMustQty, so they match until the
                // row is changed.
                ppBomItem["OldMustQty"] = ppBomEntry["MustQty"];
                ppBomItem["OldBaseMustQty"] = ppBomEntry["BaseMustQty"];
                ppBomItem["UnitID_Id"] = ppBomEntry["UnitID_Id"];
                ppBomItem["BaseUnitID_Id"] = ppBomEntry["BaseUnitID_Id"];
                ppBomItem["FixScrapQty"] = ppBomEntry["FixScrapQty"];
                ppBomItem["BaseFixScrapQTY"] = ppBomEntry["BaseFixScrapQTY"];
                ppBomItem["ScrapRate"] = ppBomEntry["ScrapRate"];
                // NoPickedQty comes from the source row rather than being set to 0.
                ppBomItem["NoPickedQty"] = ppBomEntry["NoPickedQty"];
                ppBomItem["ChildSupplyOrgId_Id"] = ppBomEntry["ChildSupplyOrgId_Id"];
                ppBomItem["BOMID_Id"] = ppBomEntry["BOMID_Id"];
                ppBomItem["MTONO"] = ppBomEntry["MTONO"];
                ppBomItem["AuxPropID_Id"] = ppBomEntry["AuxPropID_Id"];
                ppBomItem["DosageType"] = ppBomEntry["DosageType"];
                ppBomItem["OwnerTypeId"] = ppBomEntry["OwnerTypeId"];
                ppBomItem["OwnerID_Id"] = ppBomEntry["OwnerID_Id"];
                ppBomItem["Lot_Id"] = ppBomEntry["Lot_Id"];
                ppBomItem["SupplyOrg_Id"] = ppBomEntry["SupplyOrg_Id"];
                ppBomItem["StockID_Id"] = ppBomEntry["StockID_Id"];
                ppBomItem["StockLocID_Id"] = ppBomEntry["StockLocID_Id"];
                ppBomItem["SrcTransOrgId_Id"] = ppBomEntry["SrcTransOrgId_Id"];
                ppBomItem["SrcTransStockId_Id"] = ppBomEntry["SrcTransStockId_Id"];
                ppBomItem["SrcTransStockLocId_Id"] = ppBomEntry["SrcTransStockLocId_Id"];
                ppBomItem["IssueType"] = ppBomEntry["IssueType"];
                // BackFlushType is read from the source rather than left empty.
                ppBomItem["BackFlushType"] = ppBomEntry["BackFlushType"];
                ppBomItem["OverControlMode"] = ppBomEntry["OverControlMode"];
                ppBomItem["IsGetScrapd"] = ppBomEntry["IsGetScrapd"];
                ppBomItem["IsKeyComponent"] = ppBomEntry["IsKeyComponent"];
                ppBomItem["NeedDate"] = ppBomEntry["NeedDate"];
                ppBomItem["IsMrpRun"] = ppBomEntry["IsMrpRun"];

                // 扩展字段继续映射
                var extMapOption = GetExtFieldMapOption(adjBillData, "SubPPBomFieldMap");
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
