/*
 * Adds issue rows for surplus supply quantities and decides whether an inventory record matches
 * the dimensions of a PPBOM entry or an issue row. SurPlusSupplyQtys runs only when the
 * interPickMtrl flag held elsewhere in the partial class is set. It groups PPBOM entries by
 * PPBomEntryId, then appends one FIssueMtlEntity row for each suggested base quantity whose key
 * has a PPBOM entry, copying material, unit, owner, keeper and stock fields from that entry.
 * ValidateInventoryDimensions reads each dimension under names chosen by the entry key and treats
 * zero or blank values on the row as wildcards. Supply organisation and MTO number must equal the
 * inventory values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产发料插件
    /// </summary>
    public partial class IssuePickQuery : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 允许投料余料
        /// </summary>

        /// <summary>
        /// 找到插入这些余料的投料单分录行
        /// </summary>
        /// <param name="ppbomEntryDatas">PPBOM分录</param>
        /// <param name="supplyQtys">建议数量字典</param>
        /// <param name="dicUnitConvertRate">单位换算字典</param>
        private void SurPlusSupplyQtys(List<DynamicObject> ppbomEntryDatas, Dictionary<long, decimal> supplyQtys, Dictionary<long, UnitConvert> dicUnitConvertRate)
        {
            // When interPickMtrl is off, no rows are added and supplyQtys is not read.
            if (!interPickMtrl)
            {
                return;
            }

            // The dictionary is keyed by PPBomEntryId so each supply quantity key can be looked up
            // directly. GroupBy makes the keys unique, so ToDictionary cannot meet a duplicate.
            Dictionary<long, IGrouping<long, DynamicObject>> ppbomEntryGroups = ppbomEntryDatas
                .GroupBy(g => g.GetDynamicValue<long>("PPBomEntryId"))
                .ToDictionary(d => d.Key);
            Entity issueEntity = View.BusinessInfo.GetEntity("FIssueMtlEntity");

            foreach (KeyValuePair<long, decimal> supplyQty in supplyQtys)
            {
                IGrouping<long, DynamicObject> ppbomEntryGroup;
                // A quantity whose key has no PPBOM entry in ppbomEntryDatas is skipped and adds
                // no row.
                if (!ppbomEntryGroups.TryGetValue(supplyQty.Key, out ppbomEntryGroup))
                {
                    continue;
                }

                Model.CreateNewEntryRow("FIssueMtlEntity");
                // The current row index is read right after the row is created, and the field
                // values below are written to the row object at that index.
                int rowIndex = View.Model.GetEntryCurrentRowIndex("FIssueMtlEntity");
                DynamicObject newRow = View.Model.GetEntityDataObject(issueEntity, rowIndex);
                // Only the first entry of the group supplies the copied values. Other entries with
                // the same PPBomEntryId are not used here.
                DynamicObject ppbomEntry = ppbomEntryGroup.FirstOrDefault();
                long ppbomEntryId = ppbomEntry.GetDynamicValue<long>("PPBomEntryId");

                newRow.SetDynamicObjectItemValue("MoBillNo", ppbomEntry.GetDynamicValue<string>("MOBILLNO"));
                newRow.SetDynamicObjectItemValue("MoEntrySeq", ppbomEntry.GetDynamicValue<int>("MOBILLSEQ"));
                newRow.SetDynamicObjectItemValue("PPBOMEntryId", ppbomEntryId);
                newRow.SetDynamicObjectItemValue("IssueMaterialId_Id", ppbomEntry.GetDynamicValue<long>("MATERIALID_Id"));
                newRow.SetDynamicObjectItemValue("IssueMaterialId", ppbomEntry.GetDynamicValue<DynamicObject>("MATERIALID"));
                newRow.SetDynamicObjectItemValue("UnitID_Id", ppbomEntry.GetDynamicValue<long>("UnitID_Id"));
                newRow.SetDynamicObjectItemValue("BaseUnitID_Id", ppbomEntry.GetDynamicValue<long>("BaseUnitID_Id"));
                newRow.SetDynamicObjectItemValue("OverControlMode", ppbomEntry.GetDynamicValue<string>("OverControlMode"));
                newRow.SetDynamicObjectItemValue("ISMinIssueQty", ppbomEntry.GetDynamicValue<bool>("ISMinIssueQty"));
                newRow.SetDynamicObjectItemValue("TargetFormType", "1");
                newRow.SetDynamicObjectItemValue("GroupRowId", ppbomEntry.GetDynamicValue<string>("GroupRowId"));
                newRow.SetDynamicObjectItemValue("SrcEntryId", ppbomEntry.GetDynamicValue<long>("Id"));
                // The supply quantity is stored as a base-unit quantity. AppQty in the entry unit
                // is set through ConvertQty only when a converter exists for this PPBOM entry;
                // otherwise it is not written here.
                newRow.SetDynamicObjectItemValue("BaseAppQty", supplyQty.Value);

                UnitConvert unitConvert;
                if (dicUnitConvertRate.TryGetValue(ppbomEntryId, out unitConvert))
                {
                    newRow.SetDynamicObjectItemValue("AppQty", unitConvert.ConvertQty(supplyQty.Value, ""));
                }

                // Actual quantities start at zero, so the new row carries only the applied
                // quantity.
                newRow.SetDynamicObjectItemValue("BaseActualQty", 0);
                newRow.SetDynamicObjectItemValue("ActualQty", 0);
                newRow.SetDynamicObjectItemValue("IssueOwnerTypeId", ppbomEntry.GetDynamicValue<string>("OwnerTypeId"));
                newRow.SetDynamicObjectItemValue("IssueOwnerId_Id", ppbomEntry.GetDynamicValue<long>("OwnerID_Id"));
                newRow.SetDynamicObjectItemValue("IssueKeeperTypeId", ppbomEntry.GetDynamicValue<string>("KeeperTypeId"));
                // The keeper and the supply organisation are both taken from the PPBOM entry's
                // SupplyOrgId_Id.
                newRow.SetDynamicObjectItemValue("IssueKeeperId_Id", ppbomEntry.GetDynamicValue<long>("SupplyOrgId_Id"));
                newRow.SetDynamicObjectItemValue("SupplyOrgId_Id", ppbomEntry.GetDynamicValue<long>("SupplyOrgId_Id"));
                newRow.SetDynamicObjectItemValue("IssueStockStatusId_Id", ppbomEntry.GetDynamicValue<long>("StockStatusId_Id"));
                newRow.SetDynamicObjectItemValue("IssueStockId_Id", ppbomEntry.GetDynamicValue<long>("StockID_Id"));
                newRow.SetDynamicObjectItemValue("IssueStockLocId_ID", ppbomEntry.GetDynamicValue<long>("StockLOCID_ID"));
            }
        }

        /// <summary>
        /// 判断库存数据是否满足PPBOM的维度信息
        /// <param name="entryKey">分录key</param>
        /// <param name="ppbomEntry">PPBOM分录数据</param>
        /// <param name="inveryEntry">即时库存分录数据</param>
        /// </summary>
        /// <returns></returns>
        private bool ValidateInventoryDimensions(string entryKey, DynamicObject ppbomEntry, DynamicObject inveryEntry, bool isCondiseKFPeriod = false)
        {
            // Each dimension is read under one of two property names: the issue-row name when
            // entryKey is FIssueMtlEntity, and the PPBOM entry name otherwise.
            string propertyname = string.Empty;
            propertyname = entryKey == "FIssueMtlEntity" ? "SupplyOrgId_Id" : "SupplyOrgId_Id";
            long supplyOrgId = ppbomEntry.GetDynamicValue<long>(propertyname);

            propertyname = entryKey == "FIssueMtlEntity" ? "IssueBomId_Id" : "FChildBomID";
            long childMtlBomId = 0;
            // On issue rows the BOM is a plain id. On other rows it is a referenced object whose
            // MsterId is used, which matches how the inventory BOM is read further down for the
            // same entry key.
            if (entryKey == "FIssueMtlEntity")
            {
                childMtlBomId = ppbomEntry.GetDynamicValue<long>(propertyname);
            }
            else 
            {
                childMtlBomId = ppbomEntry.GetDynamicValue<DynamicObject>(propertyname).GetDynamicValue<long>("MsterId");
            }

            propertyname = entryKey == "FIssueMtlEntity" ? "IssueAuxPropId_ID" : "AuxPropID_ID";
            long auxPropId = ppbomEntry.GetDynamicValue<long>(propertyname);

            propertyname = entryKey == "FIssueMtlEntity" ? "IssueMtono" : "CHILDMTONO";
            // MTO numbers are trimmed on both sides. Unlike most dimensions, a blank MTO on the
            // row is not a wildcard and must equal a blank inventory MTO.
            string mtoNo = ppbomEntry.GetDynamicValue<string>(propertyname, "").Trim();

            propertyname = entryKey == "FIssueMtlEntity" ? "IssueLot" : "Lot";
            DynamicObject lot = ppbomEntry.GetDynamicValue<DynamicObject>(propertyname);
            string lotNumber = string.Empty;
            if (!ObjectUtils.IsNullOrEmpty(lot))
            {
                lotNumber = lot.GetDynamicValue<string>("Number");
            }
            string lotNumberInvery = string.Empty;
            DynamicObject lotInvery = inveryEntry.GetDynamicValue<DynamicObject>("Lot");
            if (!ObjectUtils.IsNullOrEmpty(lotInvery))
            {
                lotNumberInvery = lotInvery.GetDynamicValue<string>("Number");
            }
            // A row with no lot number accepts any inventory lot; otherwise the lot numbers must
            // be equal. Example: row lot blank and inventory lot L1 gives true, while row L1 and
            // inventory L2 gives false.
            bool isLotcompare = ObjectUtils.IsNullOrEmptyOrWhiteSpace(lotNumber) || lotNumber == lotNumberInvery;

            propertyname = entryKey == "FIssueMtlEntity" ? "IssueStockId_Id" : "StockID_Id";
            long stockId = ppbomEntry.GetDynamicValue<long>(propertyname);

            propertyname = entryKey == "FIssueMtlEntity" ? "IssueStockLocId_ID" : "StockLOCID_ID";
            long stockLocId = ppbomEntry.GetDynamicValue<long>(propertyname);

            propertyname = entryKey == "FIssueMtlEntity" ? "IssueOwnerId_Id" : "OwnerID_Id";
            long ownerId = ppbomEntry.GetDynamicValue<long>(propertyname);

            propertyname = entryKey == "FIssueMtlEntity" ? "IssueOwnerTypeId" : "OwnerTypeId";
            string ownerTypeId = ppbomEntry.GetDynamicValue<string>(propertyname);

            propertyname = entryKey == "FIssueMtlEntity" ? "IssueStockStatusId_Id" : "StockStatusId_Id";
            long stockStatusId = ppbomEntry.GetDynamicValue<long>(propertyname);

            propertyname = entryKey == "FIssueMtlEntity" ? "IssueMaterialId" : "MATERIALID";
            DynamicObject material = ppbomEntry.GetDynamicValue<DynamicObject>(propertyname);
            DynamicObjectCollection materialInvPtys = material.GetDynamicValue<DynamicObjectCollection>("MaterialInvPty");
            // The material's inventory property entry whose InvPtyId_Id is 10003 supplies the
            // IsEnable flag that decides whether the BOM dimension is checked.
            DynamicObject lotManageMent = materialInvPtys
                .Where(w => w.GetDynamicValue<long>("InvPtyId_Id") == 10003).FirstOrDefault();
            bool isLotControl = lotManageMent.GetDynamicValue<bool>("IsEnable");

            long childBomId = inveryEntry.GetDynamicValue<long>("BOMID_Id");
            if (entryKey != "FIssueMtlEntity") 
            {
                childBomId = inveryEntry.GetDynamicValue<DynamicObject>("BOMID").GetDynamicValue<long>("MsterId");
            }
            // When that flag is off, the BOM is ignored. When it is on, a zero BOM on the row
            // still matches any inventory BOM.
            bool isChildBomIdCompare = isLotControl ? (childMtlBomId == 0 || childMtlBomId == childBomId) : true;

            // Zero ids and a blank owner type on the row act as wildcards, while the supply
            // organisation must equal the inventory stock organisation. Example: stockId 0 matches
            // any InvStockId_Id, but stockId 5 matches only 5.
            var isCompare = supplyOrgId == inveryEntry.GetDynamicValue<long>("StockOrgId_Id")
                && isChildBomIdCompare
                && (auxPropId == 0 || auxPropId == inveryEntry.GetDynamicValue<long>("AUXPROPID_ID"))
                && mtoNo == inveryEntry.GetDynamicValue<string>("MtoNo", "").Trim()
                && isLotcompare
                && (stockId == 0 || stockId == inveryEntry.GetDynamicValue<long>("InvStockId_Id"))
                && (stockLocId == 0 || stockLocId == inveryEntry.GetDynamicValue<long>("StockLOCID_ID"))
                && (ownerId == 0 || ownerId == inveryEntry.GetDynamicValue<long>("OwnerId_Id"))
                && (string.IsNullOrWhiteSpace(ownerTypeId) || ownerTypeId == inveryEntry.GetDynamicValue<string>("OwnerTypeId"))
                && (stockStatusId == 0 || stockStatusId == inveryEntry.GetDynamicValue<long>("StockStatusId_Id"));

            // The incoming isCondiseKFPeriod value is replaced, so date checks run only for issue
            // rows whose other dimensions already matched.
            isCondiseKFPeriod = entryKey == "FIssueMtlEntity" && isCompare;

            if (isCondiseKFPeriod)
            {
                DateTime producedate = ppbomEntry.GetDynamicValue<DateTime>("IssueProduceDate");
                DateTime endnddate = ppbomEntry.GetDynamicValue<DateTime>("IssueExpiryDate");
                // An unset produce date (DateTime.MinValue) skips the date checks and keeps the
                // dimension result. When it is set, the produce-date comparison alone replaces the
                // earlier result, which was true to reach this point.
                if (producedate != DateTime.MinValue)
                {
                    isCompare = producedate == inveryEntry.GetDynamicValue<DateTime>("ProduceDate");
                }
                // This also tests the produce date, so the expiry date is compared only when a
                // produce date is set. Its result is combined with the produce-date result, so a
                // produce-date mismatch is kept.
                if (producedate != DateTime.MinValue)
                {
                    isCompare = isCompare && endnddate == inveryEntry.GetDynamicValue<DateTime>("ExpiryDate");
                }
            }

            // The result is false when any dimension differs or, for issue rows with a produce
            // date, when either date differs.
            return isCompare;
        }
    }
}
