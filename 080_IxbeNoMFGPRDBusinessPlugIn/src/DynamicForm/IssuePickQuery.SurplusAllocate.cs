/*
 * Spreads each inventory row's base issue quantity over matching pick-material rows in three
 * passes: over-control mode "1" tops up to a whole number of minimum issue batches, mode "4" tops
 * up to the unpicked quantity plus scrap, and mode "2" shares out what is left in proportion to
 * the quantities already on the rows. The quantity used from each InventoryId is kept in one
 * dictionary that all three passes read and update. Inventory rows are then reduced or dropped by
 * that usage, and pick rows with identical dimensions are merged back into the FIssueMtlEntity
 * grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    using BD = IxbeNo.MFG.Common.BusinessEntity.BD;

    public partial class IssuePickQuery : AbstractDynamicFormPlugIn
    {


        #region 生产补料

        /// <summary>
        /// The ppbom rows give each component's requested and already-picked base quantities.
        /// dicUnitConvertRate is passed on to SetValue when a quantity cannot go onto an existing
        /// pick row.
        /// </summary>
        private void SurPlusBatchAllocate(DynamicObjectCollection issueMtrlEntryDatas, List<DynamicObject> entryDatas, List<DynamicObject> ppbomEntryDatas, Dictionary<long, UnitConvert> dicUnitConvertRate)
        {
            // Maps each PPBomEntryId to its ppbom rows; every pass reads only the first row of a
            // group.
            Dictionary<long, IGrouping<long, DynamicObject>> ppBomGroup = ppbomEntryDatas.GroupBy(g => g.GetDynamicValue<long>("PPBomEntryId"))
                    .ToDictionary(d => d.Key);
            // OrderByDescending on a bool puts rows with ISMinIssueQty true first, so those rows
            // are served before the others for the same inventory row.
            List<DynamicObject> bite1Issues = issueMtrlEntryDatas.Where(w => w.GetDynamicValue<string>("OverControlMode") == "1").OrderByDescending(o => o.GetDynamicValue<bool>("ISMinIssueQty")).ToList();
            Dictionary<long, UnitConvert> issueUnitConvertRate = new Dictionary<long, UnitConvert>();
            #region 获取超发类型为“到下限”的分录的最小发料批量（按基本单位）
            if (!bite1Issues.IsEmpty())
            {
                // Materials are taken from all pick rows, not only mode "1" rows, and duplicates
                // are dropped by Id so each material gets one conversion request.
                List<DynamicObject> materialInfos = issueMtrlEntryDatas.Select(s => s.GetDynamicValue<DynamicObject>("IssueMaterialId")).ToList();// 领料子项物料
                List<long> ids = new List<long>();
                List<long> masterIds = new List<long>();
                List<long> minUnits = new List<long>();
                List<long> baseUnits = new List<long>();
                foreach (DynamicObject materialInfo in materialInfos)
                {
                    var material = (BD.MaterialView)materialInfo;
                    if (!ids.Contains(material.Id))
                    {
                        ids.Add(material.Id);
                        masterIds.Add(material.MsterID);
                        // The minimum issue unit comes from the first produce data row and the
                        // base unit from the first base data row of the material.
                        minUnits.Add(material.MaterialProduceList.First().DataEntity.GetDynamicValue<long>("MinIssueUnitId_Id"));
                        baseUnits.Add(material.MaterialBaseList.First().BaseUnitId_Id);
                    }
                }
                // Stays an empty dictionary when there are no mode "1" rows, so min issue
                // quantities are then used without conversion.
                issueUnitConvertRate = this.GetUnitConvertRate(ids, masterIds, minUnits, baseUnits);
            }
            #endregion
            List<DynamicObject> overTypes4 = issueMtrlEntryDatas.Where(w => w.GetDynamicValue<string>("OverControlMode") == "4").ToList();
            List<long> ppbomEntryIds = overTypes4.Select(s => s.GetDynamicValue<long>("PPBOMEntryId")).Distinct().ToList();
            // Loads the ppbom rows for mode "4" pick rows, which supply the scrap rate and fixed
            // scrap quantity.
            Dictionary<long, IGrouping<long, DynamicObject>> ppbomEntrys = this.GetPPBOMEntry(ppbomEntryIds);
            var overTypes2 = issueMtrlEntryDatas.Where(w => w.GetDynamicValue<string>("OverControlMode") == "2").ToList();
            // Keyed by InventoryId. Each value is the total base quantity already assigned from
            // that inventory row across all passes and all entry rows with the same key.
            Dictionary<string, decimal> batchRecordKeyValues = new Dictionary<string, decimal>();
            // Each pass below compares the entry row's MaterialID_Id with the pick row's
            // IssueMaterialId_Id. The remaining need is always BaseIssueQty minus what the
            // dictionary already holds for the key.
            foreach (var entryData in entryDatas)
            {
                long materialXPlanId = entryData.GetDynamicValue<long>("MaterialID_Id");//父项物料id
                string batchRecordKey = entryData.GetDynamicValue<string>("InventoryId");//批格式
                decimal needQty = entryData.GetDynamicValue<decimal>("BaseIssueQty");//需求数量
                foreach (var bite1Issue in bite1Issues)
                {
                    IGrouping<long, DynamicObject> sur = null;
                    long materialInfoId = bite1Issue.GetDynamicValue<long>("IssueMaterialId_Id");
                    if (materialXPlanId == materialInfoId)
                    {
                        var bomEntryId = bite1Issue.GetDynamicValue<long>("PPBOMEntryId");
                        ppBomGroup.TryGetValue(bomEntryId, out sur);
                        // A pick row takes part only when its ppbom group exists and the group's
                        // first row passes ValidateInventoryDimensions for FDetailEntity against
                        // the entry row.
                        if (!sur.IsEmpty() && ValidateInventoryDimensions("FDetailEntity", sur.FirstOrDefault(), entryData))
                        {
                            var materialC = bite1Issue.GetDynamicValue<DynamicObject>("IssueMaterialId");//子项物料
                            var materialInfoC = (BD.MaterialView)materialC;
                            // The minimum issue quantity is in the min issue unit. When a rate was
                            // found it is converted to base units so it can be compared with base
                            // quantities.
                            var lotPickUpQty = materialInfoC.MaterialProduceList.First().MinIssueQty;
                            if (issueUnitConvertRate.TryGetValue(materialInfoC.Id, out UnitConvert unitConverRateSubItem))
                            {
                                lotPickUpQty = unitConverRateSubItem.ConvertQty(lotPickUpQty, "");//转换成标准领料批量
                            }
                            // Unpicked base quantity, from requested minus actually picked on the
                            // first ppbom row.
                            var unAppQty = sur.FirstOrDefault().GetDynamicValue<decimal>("BaseAppQty") - sur.FirstOrDefault().GetDynamicValue<decimal>("BaseActPickedQty");//未领料数量
                            var isMinIssue = bite1Issue.GetDynamicValue<bool>("ISMinIssueQty");
                            if (isMinIssue)//按领料基本批量向上补足
                            {
                                unAppQty = RoundQtyByMinBatchQty(unAppQty, lotPickUpQty);
                            }
                            // Rounds the unpicked quantity up to a whole number of batches. For
                            // example, unpicked 7 with batch 5 gives ceiling(1.4) * 5 = 10. A
                            // lotPickUpQty of zero leaves the unpicked quantity unrounded.
                            var maxMinIssue = lotPickUpQty != 0 ? decimal.Multiply(decimal.Ceiling(decimal.Divide(unAppQty, lotPickUpQty)), lotPickUpQty) : unAppQty;//向上取整补足到领料基本批量
                            // Sums what every mode "1" pick row on the same ppbom entry already
                            // carries, so the top-up counts all of them together.
                            var sumCount = issueMtrlEntryDatas.Where(w => w.GetDynamicValue<string>("OverControlMode") == "1" && w.GetDynamicValue<long>("PPBOMEntryId") == bomEntryId).Sum(s => s.GetDynamicValue<decimal>("BaseActualQty")); // qty
                            var differenceQty = maxMinIssue - sumCount;
                            // A zero or negative difference is skipped, so nothing is written and
                            // no usage is recorded.
                            if (differenceQty > 0)
                            {
                                var temp = new decimal(0);
                                // TryGetValue leaves temp at zero for an InventoryId that has not
                                // been used yet.
                                batchRecordKeyValues.TryGetValue(batchRecordKey, out temp);                                  
                                decimal tempQty = needQty - temp;
                                // Once this inventory row's need is used up, the rest of the mode
                                // "1" rows are skipped for it.
                                if(tempQty <= 0)
                                {
                                    break;
                                }
                                batchRecordKeyValues.Remove(batchRecordKey);
                                // The full difference is recorded as used, even when the remaining
                                // need is smaller than it.
                                batchRecordKeyValues.Add(batchRecordKey, temp + differenceQty);
                                // The row's position in issueMtrlEntryDatas is used as the grid
                                // row index for the model.
                                var index = issueMtrlEntryDatas.IndexOf(bite1Issue);
                                if (ValidateInventoryDimensions("FIssueMtlEntity", bite1Issue, entryData, true))
                                {
                                    // Example: need 8, batch target 10, already 4 gives difference
                                    // 6. Since 8 > 6 the row is set to 10 and the loop goes on
                                    // with 2 left. With need 5 the row is set to 4 + 5 = 9 and the
                                    // loop stops.
                                    this.View.Model.SetValue("FBaseActualQty", tempQty > differenceQty ? maxMinIssue : (sumCount + tempQty), index);
                                }
                                else
                                {
                                    // When the pick row's dimensions do not match the entry row,
                                    // SetValue places the smaller of remaining need and difference
                                    // through the ppbom row instead.
                                    this.SetValue(sur.FirstOrDefault(), entryData, tempQty > differenceQty ? differenceQty : tempQty, "PRD_PickMtrl", dicUnitConvertRate);
                                }                                                                       
                                if (tempQty <= differenceQty)//如果需求量小于差异量，则跳出循环  并填充批格式剩余需求数量到领料单的数量中
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                // Mode "4" pass, run after mode "1" for the same entry row, so it sees the usage
                // that pass recorded.
                foreach (var type4 in overTypes4)
                {
                    IGrouping<long, DynamicObject> sur = null;
                    long materialInfoId = type4.GetDynamicValue<long>("IssueMaterialId_Id");
                    if (materialXPlanId == materialInfoId)
                    {
                        var bomEntryId = type4.GetDynamicValue<long>("PPBOMEntryId");
                        ppBomGroup.TryGetValue(bomEntryId, out sur);
                        if (!sur.IsEmpty() && ValidateInventoryDimensions("FDetailEntity", sur.FirstOrDefault(), entryData) && ppbomEntrys.TryGetValue(bomEntryId, out IGrouping<long, DynamicObject> ppbomEntry))
                        {
                            var material = ppbomEntry.FirstOrDefault();
                            var appQty = sur.FirstOrDefault().GetDynamicValue<decimal>("BaseAppQty") - sur.FirstOrDefault().GetDynamicValue<decimal>("BaseActPickedQty");//未领料数量
                            // Target is unpicked quantity plus the scrap-rate percentage plus
                            // fixed scrap. Example: unpicked 100, rate 5, fixed 2 gives 100 + 5 +
                            // 2 = 107.
                            var fixLoss = appQty + decimal.Multiply(appQty, material.GetDynamicObjectItemValue<decimal>("FSCRAPRATE") / 100) + material.GetDynamicObjectItemValue<decimal>("FBASEFIXSCRAPQTY");
                            var sumCount = issueMtrlEntryDatas.Where(w => w.GetDynamicValue<string>("OverControlMode") == "4" && w.GetDynamicValue<long>("PPBOMEntryId") == bomEntryId).Sum(s => s.GetDynamicValue<decimal>("BaseActualQty")); // qty
                            // Compared with the sum over all mode "4" rows on the same ppbom
                            // entry. Zero or less means nothing is assigned.
                            var differenceQty = fixLoss - sumCount;
                            if (differenceQty > 0)
                            {
                                var temp = new decimal(0);
                                batchRecordKeyValues.TryGetValue(batchRecordKey, out temp);
                                decimal tempQty = needQty - temp;
                                if (tempQty <= 0)
                                {
                                    break;
                                }
                                batchRecordKeyValues.Remove(batchRecordKey);
                                batchRecordKeyValues.Add(batchRecordKey, temp + differenceQty);
                                var index = issueMtrlEntryDatas.IndexOf(type4);
                                if (ValidateInventoryDimensions("FIssueMtlEntity", type4, entryData, true))
                                {
                                    // As in mode "1": the whole target when need exceeds the
                                    // difference, otherwise the current sum plus the remaining
                                    // need.
                                    this.View.Model.SetValue("FBaseActualQty", tempQty > differenceQty ? fixLoss : sumCount + tempQty, index);
                                }
                                else
                                {
                                    this.SetValue(sur.FirstOrDefault(), entryData, tempQty > differenceQty ? differenceQty : tempQty, "PRD_PickMtrl", dicUnitConvertRate);
                                }
                                
                                if (tempQty <= differenceQty)//如果需求量小于差异量，则跳出循环  并填充批格式剩余需求数量到领料单的数量中
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
                // Collects the mode "2" rows that match both the material and the detail
                // dimensions. Only these share the remainder.
                var skey = new List<DynamicObject>();
                foreach (var overType2 in overTypes2)
                {
                    IGrouping<long, DynamicObject> sur = null;
                    long materialInfoId = overType2.GetDynamicValue<long>("IssueMaterialId_Id");
                    if (materialXPlanId == materialInfoId)
                    {
                        var bomEntryId = overType2.GetDynamicValue<long>("PPBOMEntryId");
                        ppBomGroup.TryGetValue(bomEntryId, out sur);
                        if (!sur.IsEmpty() && ValidateInventoryDimensions("FDetailEntity", sur.FirstOrDefault(), entryData))
                        {
                            skey.Add(overType2);
                        }
                    }
                }
                // Remaining need after modes "1" and "4". It is fixed before the loop, so every
                // share comes from the same remainder.
                int i = 0;
                var skeyNum = skey.Count();
                var temp1 = new decimal(0);
                batchRecordKeyValues.TryGetValue(batchRecordKey, out temp1);
                decimal tempQty1 = needQty - temp1;
                decimal differenceQty1 = new decimal(0);
                // The current quantities on the collected rows are the weights of the proportional
                // split.
                var differenceTempQty1 = skey.Sum(s => s.GetDynamicValue<decimal>("BaseActualQty"));
                foreach (var s in skey)
                {
                    i++;
                    var ppbomEntryId1 = s.GetDynamicValue<long>("PPBOMEntryId");
                    ppBomGroup.TryGetValue(ppbomEntryId1, out IGrouping<long, DynamicObject> sur);
                    var oldQty = s.GetDynamicValue<decimal>("BaseActualQty");
                    // With no remaining need, nothing is assigned to any mode "2" row.
                    if (tempQty1 <= 0)
                    {
                        break;
                    }
                    long unitId = 0;
                    var roundType = "2";
                    DynamicObject unit = s.GetDynamicValue<DynamicObject>("UnitID");
                    // When the unit object is not loaded on the row, the unit is read by its id
                    // through the BD_UNIT metadata to get Precision and RoundType.
                    if (ObjectUtils.IsNullOrEmpty(unit))
                    {
                        long unitPkId = s.GetDynamicValue<long>("UnitID_Id");
                        var lotUnit = MetaDataServiceHelper.Load(this.Context, "BD_UNIT", true) as FormMetadata;
                        unit = BusinessDataServiceHelper.LoadSingle(this.Context, unitPkId, lotUnit.BusinessInfo.GetDynamicObjectType());
                        unitId = unit.GetDynamicValue<long>("Precision");
                        roundType = unit.GetDynamicValue<string>("RoundType");
                    }
                    else
                    {
                        unitId = unit.GetDynamicObjectItemValue<long>("Precision");
                        roundType = unit.GetDynamicObjectItemValue<string>("RoundType");
                    }
                    // Share is the row's quantity over the total, times the remainder, rounded by
                    // the unit's precision and round type. A zero total gives zero to every row
                    // but the last.
                    var decimalQty = this.RoundQty(differenceTempQty1 != 0 ? (oldQty / differenceTempQty1 * tempQty1) : 0, unitId, roundType);
                    // The last row takes whatever is left. Example: remainder 10 with weights 1
                    // and 2 and precision 2 gives 3.33, then 10 - 3.33 = 6.67, so the shares add
                    // up exactly to 10.
                    if (i == skeyNum)
                    {
                        decimalQty = tempQty1 - differenceQty1;
                    }
                    differenceQty1 = differenceQty1 + decimalQty;
                   
                    batchRecordKeyValues.Remove(batchRecordKey);
                    // differenceQty1 holds the running total of the shares, so the stored usage
                    // grows as each row is handled.
                    batchRecordKeyValues.Add(batchRecordKey, temp1 + differenceQty1);
                    var index = issueMtrlEntryDatas.IndexOf(s);
                    if (ValidateInventoryDimensions("FIssueMtlEntity", s, entryData, true))
                    {
                        // Adds the share to the row's existing quantity rather than replacing it.
                        this.View.Model.SetValue("FBaseActualQty", oldQty + decimalQty, index);  // old //在领料单父项行匹配
                    }
                    else
                    {
                        this.SetValue(sur.FirstOrDefault(), entryData, decimalQty, "PRD_PickMtrl", dicUnitConvertRate);
                    }
                    
                }
            }
            //使用批格式字典
            List<DynamicObject> removeValus = new List<DynamicObject>();
            // Usage is applied to every entry row with the same InventoryId. A row whose need is
            // covered is removed; otherwise its BaseIssueQty drops by the usage. Example: need 12,
            // used 7 leaves 5.
            foreach (var entryData in entryDatas)
            {
                string batchRecordKey = entryData.GetDynamicValue<string>("InventoryId");
                decimal needQty = entryData.GetDynamicValue<decimal>("BaseIssueQty");

                decimal usedQty = new decimal(0);
                if (batchRecordKeyValues.TryGetValue(batchRecordKey, out usedQty))
                {
                    if (needQty <= usedQty)
                    {
                        removeValus.Add(entryData);
                    }
                    if (needQty > usedQty)
                    {
                        entryData.SetDynamicObjectItemValue("BaseIssueQty", needQty - usedQty);
                    }
                }
            }
            // Removal waits until after the loop so that entryDatas is not changed while it is
            // being enumerated.
            removeValus.ForEach(item => { entryDatas.Remove(item); });

            //合并领料子项物料
            Dictionary<string, IGrouping<string, DynamicObject>> issueMtlDatas = issueMtrlEntryDatas.GroupBy(g => g.GetDynamicValue<long>("PPBOMEntryId") + "&" + g.GetDynamicValue<long>("IssueMaterialId_Id") +
                "&" + g.GetDynamicValue<long>("IssueBomId_Id") + "&" + g.GetDynamicValue<long>("IssueAuxPropId_ID") + "&" + g.GetDynamicValue<string>("IssueMtono") + "&" + g.GetDynamicValue<long>("IssueLot_Id") +
                "&" + g.GetDynamicValue<long>("IssueStockId_Id") + "&" + g.GetDynamicValue<long>("IssueStockLocId_ID") + "&" + g.GetDynamicValue<long>("IssueOwnerId_Id") + "&" + g.GetDynamicValue<string>("IssueOwnerTypeId") +
                "&" + g.GetDynamicValue<long>("IssueKeeperId_Id") + "&" + g.GetDynamicValue<string>("IssueKeeperTypeId") + "&" + g.GetDynamicValue<long>("SupplyOrgId_Id") + "&" + g.GetDynamicValue<long>("IssueStockStatusId_Id") +
                "&" + g.GetDynamicValue<DateTime>("IssueProduceDate") + "&" + g.GetDynamicValue<DateTime>("IssueExpiryDate"))
                .ToDictionary(d => d.Key);
            // The groups above are built into a dictionary before the grid collection is cleared,
            // so their rows are still there to be added back.
            Entity entityElement = this.View.BusinessInfo.GetEntity("FIssueMtlEntity");
            DynamicObjectCollection issueMtlEntry = this.View.Model.GetEntityDataObject(entityElement);
            issueMtlEntry.Clear();
            foreach (IGrouping<string, DynamicObject> issueMtlData in issueMtlDatas.Values)
            {
                var issueMtl = issueMtlData.FirstOrDefault();
                // A single-row group is put back unchanged.
                if (issueMtlData.Count() == 1)
                {
                    issueMtlEntry.Add(issueMtl);
                }

                // Rows with the same ppbom entry, material, BOM, aux property, MTO, lot, stock,
                // location, owner, keeper, supply org, stock status and dates collapse into the
                // first row. That row carries the summed requested and actual quantities in both
                // units.
                if (issueMtlData.Count() > 1)
                {
                    var issueqty = issueMtlData.Sum(s => s.GetDynamicValue<decimal>("AppQty"));
                    var issueQty = issueMtlData.Sum(s => s.GetDynamicValue<decimal>("BaseAppQty"));
                    var actulQty = issueMtlData.Sum(s => s.GetDynamicValue<decimal>("ActualQty"));
                    var acQty = issueMtlData.Sum(s => s.GetDynamicValue<decimal>("BaseActualQty"));
                    issueMtl.SetDynamicObjectItemValue("AppQty", issueqty);
                    issueMtl.SetDynamicObjectItemValue("BaseAppQty", issueQty);
                    issueMtl.SetDynamicObjectItemValue("ActualQty", actulQty);
                    issueMtl.SetDynamicObjectItemValue("BaseActualQty", acQty);
                    issueMtlEntry.Add(issueMtl);
                }
            }
            // Refreshes the grid so the rebuilt pick rows are displayed.
            this.View.UpdateView("FIssueMtlEntity");
        }

        #endregion
    }
}
