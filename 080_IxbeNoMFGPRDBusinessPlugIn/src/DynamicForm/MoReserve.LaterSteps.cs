/*
 * Allocates a demand entry's base quantity to supply rows and records each allocation as a new row
 * in the view's FReserveEntity entry. FiveStep and the first half of AllocateNoReserve draw on
 * each supply's free quantity. SixStep and the second half of AllocateNoReserve draw on
 * week-window supplies by taking quantity from existing reserve rows that share the supply's match
 * key. Supply rows and reserve rows are changed in place (BaseAllocateQty, LessReserveQty,
 * NBASERSUPPLYQTY, ChangeType), so later calls see what earlier calls consumed and call order
 * matters. FiveStep and SixStep hand the unmet demand back through a ref parameter, while
 * AllocateNoReserve reads the demand from the entry itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    public partial class MoReserve : AbstractDynamicFormPlugIn
    {
        #region 供需分配

        /// <summary>
        /// Fills the demand from supplyDatas greedily, in the order given. Each supply with free
        /// quantity gives as much as is still needed, and each portion becomes a reserve row with
        /// the group's reserve id and change type "2". On return baseMustQty holds the unmet
        /// remainder. Example: demand 100 against free quantities 30, 50 and 40 takes 30, then 50,
        /// then 20 from the third, and stops with baseMustQty at 0.
        /// </summary>
        private void FiveStep(DynamicObject ppbomEntryData,
            IEnumerable<DynamicObject> supplyDatas,
            IEnumerable<DynamicObject> weekSupplyDatas,
            ref decimal baseMustQty,
            IGrouping<string, DynamicObject> igPPBOMReserveDatas)
        {
            List<string> supplyMatchKeys = new List<string>();
            supplyMatchKeys = igPPBOMReserveDatas.Select(s => s.GetDynamicValue<string>("RSupplyMatchKey")).ToList();
            // Every row created in this method carries the reserve id of the group's first reserve
            // row.
            long reserveId = igPPBOMReserveDatas.FirstOrDefault().GetDynamicValue<long>("ReserveId");
            foreach (var supplyData in supplyDatas)
            {
                // Free quantity excludes both what is already allocated and what is still held by
                // reserves, so a supply of 100 with 60 allocated and 30 reserved offers 10.
                decimal lessSupplyQty = supplyData.GetDynamicValue<decimal>("BaseSupplyQty")
                - supplyData.GetDynamicValue<decimal>("BaseAllocateQty")
                - supplyData.GetDynamicValue<decimal>("LessReserveQty");
                decimal allocateQty = supplyData.GetDynamicValue<decimal>("BaseAllocateQty");
                string supplyMatchKey = supplyData.GetDynamicValue<string>("SupplyMatchKey");
                // Fully used or over-allocated supplies are skipped, so no zero or negative rows
                // are produced.
                if (lessSupplyQty <= 0)
                {
                    continue;
                }
                // The demand fits in this supply: take exactly the demand, zero it and stop
                // scanning.
                if (baseMustQty <= lessSupplyQty)
                {
                    supplyData.SetDynamicObjectItemValue("BaseAllocateQty", allocateQty + baseMustQty);
                    CreateReserveData(ppbomEntryData, supplyData, baseMustQty, reserveId, "2");
                    baseMustQty = 0;
                    break;
                }
                else
                {
                    // The supply is too small: take all of its free quantity and carry the rest of
                    // the demand to the next supply.
                    baseMustQty = baseMustQty - lessSupplyQty;
                    supplyData.SetDynamicObjectItemValue("BaseAllocateQty", allocateQty + lessSupplyQty);
                    CreateReserveData(ppbomEntryData, supplyData, lessSupplyQty, reserveId, "2");
                }
            }
        }

        /// <summary>
        /// Covers the remaining demand from weekSupplyDatas by taking quantity from existing
        /// reserve rows linked to each supply by its match key. Each take lowers the reserve row,
        /// raises the supply's allocation and lowers its LessReserveQty (never below 0). It also
        /// spreads the same quantity over changeReserveDatas and adds a reserve row built from the
        /// reserve row. Example: demand 70 against reserve rows of 30 and 60 on one supply takes
        /// all 30 (row set to 0, type "4"), then 40 of the 60 (row left at 20, type "3"), ending
        /// with demand 0.
        /// </summary>
        private void SixStep(DynamicObject ppbomEntryData,
            IEnumerable<DynamicObject> supplyDatas,
            IEnumerable<DynamicObject> weekSupplyDatas,
            ref decimal baseMustQty,
            Dictionary<string, IGrouping<string, DynamicObject>> dicMatchKeyReserveDatas,
            IGrouping<string, DynamicObject> igPPBOMReserveDatas,
            List<DynamicObject> changeReserveDatas)
        {
            long reserveId = igPPBOMReserveDatas.FirstOrDefault().GetDynamicValue<long>("ReserveId");

            foreach (var supplyData in weekSupplyDatas)
            {
                // Checked per supply because an inner break only leaves the reserve loop.
                if (baseMustQty <= 0) 
                {
                    break;
                }
                // LessReserveQty is not subtracted here, because this pass takes reserved quantity
                // itself; a supply is skipped only once its allocation reaches its supplied
                // quantity.
                decimal lessSupplyQty = supplyData.GetDynamicValue<decimal>("BaseSupplyQty")
                      - supplyData.GetDynamicValue<decimal>("BaseAllocateQty");
                if (lessSupplyQty <= 0)
                {
                    continue;
                }
                // allocateQty and lessReserveQty are kept in locals and updated per reserve row,
                // so several reserve rows on the same supply add up correctly.
                decimal allocateQty = supplyData.GetDynamicValue<decimal>("BaseAllocateQty");
                decimal lessReserveQty = supplyData.GetDynamicValue<decimal>("LessReserveQty");
                string supplyMatchKey = supplyData.GetDynamicValue<string>("SupplyMatchKey");
                // Supplies with no reserve rows under their match key give nothing in this pass.
                if (dicMatchKeyReserveDatas.TryGetValue(supplyMatchKey, out var igMatchKeyReserveDatas) == true)
                {
                    foreach (var reserveData in igMatchKeyReserveDatas)
                    {
                        string nReserveType = reserveData.GetDynamicValue<string>("NRESERVETYPE");
                        // Rows with NRESERVETYPE "3" are the ones CreateReserveData writes, so
                        // rows produced during allocation are never taken from again.
                        if (nReserveType == "3")
                        {
                            continue;
                        }
                        decimal reserveQty = reserveData.GetDynamicValue<decimal>("NBASERSUPPLYQTY");
                        // The reserve row covers the remaining demand: take only the demand and
                        // leave the rest on the row.
                        if (baseMustQty <= reserveQty)
                        {
                            supplyData.SetDynamicObjectItemValue("BaseAllocateQty", allocateQty + baseMustQty);
                            // LessReserveQty drops by the taken amount but is clamped at 0; for
                            // example, 10 reserved and 25 taken leaves 0, not -15.
                            supplyData.SetDynamicObjectItemValue("LessReserveQty", lessReserveQty - baseMustQty > 0 ? lessReserveQty - baseMustQty : 0);
                            reserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", reserveQty - baseMustQty);
                            reserveData.SetDynamicObjectItemValue("ChangeType", "3");
                            // takeQty is spread over changeReserveDatas in list order, and each
                            // row gives up at most its positive BaseChangeQty. For takeQty 50 and
                            // rows of 20 and 40, the first row drops to 0 with 20 recorded, the
                            // second drops to 10 with 30 recorded, and any later rows are left
                            // alone.
                            decimal takeQty = baseMustQty;
                            foreach (var changeReserveData in changeReserveDatas)
                            {
                                decimal changeQty = changeReserveData.GetDynamicValue<decimal>("BaseChangeQty");
                                if (changeQty <= 0 || takeQty <= 0)
                                {
                                    continue;
                                }
                                changeReserveData.SetDynamicObjectItemValue("BaseChangeQty", changeQty <= takeQty ? 0 : changeQty - takeQty);
                                ChangeReserveData(ppbomEntryData, reserveData, changeReserveData, changeQty <= takeQty ? changeQty : takeQty, "2");
                                takeQty = takeQty - (changeQty <= takeQty ? changeQty : takeQty);
                            }
                            // The new reserve row is built from the reserve row being drawn down,
                            // not from the supply, for the quantity just taken.
                            CreateReserveDataByReserve(ppbomEntryData, reserveData, baseMustQty, reserveId, "2");
                            baseMustQty = 0;
                            // Leaving the reserve loop with demand at 0 also ends the supply loop
                            // at its next check.
                            break;
                        }
                        else
                        {
                            // The reserve row is smaller than the demand: consume it whole, mark
                            // it with type "4" and move on to the next reserve row.
                            allocateQty = allocateQty + reserveQty;
                            lessReserveQty = lessReserveQty - reserveQty > 0 ? lessReserveQty - reserveQty : 0;
                            supplyData.SetDynamicObjectItemValue("BaseAllocateQty", allocateQty);
                            supplyData.SetDynamicObjectItemValue("LessReserveQty", lessReserveQty);
                            reserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", 0);
                            reserveData.SetDynamicObjectItemValue("ChangeType", "4");
                            decimal takeQty = reserveQty;
                            foreach (var changeReserveData in changeReserveDatas)
                            {
                                decimal changeQty = changeReserveData.GetDynamicValue<decimal>("BaseChangeQty");
                                if (changeQty <= 0 || takeQty <= 0)
                                {
                                    continue;
                                }
                                changeReserveData.SetDynamicObjectItemValue("BaseChangeQty", changeQty <= takeQty ? 0 : changeQty - takeQty);
                                ChangeReserveData(ppbomEntryData, reserveData, changeReserveData, changeQty <= takeQty ? changeQty : takeQty, "2");
                                takeQty = takeQty - (changeQty <= takeQty ? changeQty : takeQty);
                            }
                            CreateReserveDataByReserve(ppbomEntryData, reserveData, reserveQty, reserveId, "2");
                        }
                        // Reached only from the else branch, because the other branch breaks
                        // before this line.
                        baseMustQty = baseMustQty - reserveQty;
                    }
                }
            }
        }

        /// <summary>
        /// Allocates the entry's full BaseMustQty without a reserve group. It first uses free
        /// supply, as FiveStep does, then reserve rows on week-window supplies, as SixStep does.
        /// Every row it creates is built from the supply, with reserve id 0 and change type "1",
        /// and no LessReserveQty or change-reserve list is touched. The remainder is not returned,
        /// so unmet demand stays unallocated.
        /// </summary>
        private void AllocateNoReserve(DynamicObject ppbomEntryData,
                    IEnumerable<DynamicObject> supplyDatas,
                    IEnumerable<DynamicObject> weekSupplyDatas,
                    Dictionary<string, IGrouping<string, DynamicObject>> dicMatchKeyReserveDatas)
        {
            decimal baseMustQty = ppbomEntryData.GetDynamicValue<decimal>("BaseMustQty");
            foreach (var supplyData in supplyDatas)
            {
                // Same free-quantity rule as FiveStep: supplied minus allocated minus still
                // reserved.
                decimal lessSupplyQty = supplyData.GetDynamicValue<decimal>("BaseSupplyQty")
                     - supplyData.GetDynamicValue<decimal>("BaseAllocateQty")
                     - supplyData.GetDynamicValue<decimal>("LessReserveQty");
                decimal allocateQty = supplyData.GetDynamicValue<decimal>("BaseAllocateQty");
                if (lessSupplyQty <= 0)
                {
                    continue;
                }
                if (baseMustQty <= lessSupplyQty)
                {
                    supplyData.SetDynamicObjectItemValue("BaseAllocateQty", allocateQty + baseMustQty);
                    CreateReserveData(ppbomEntryData, supplyData, baseMustQty, 0, "1");
                    baseMustQty = 0;
                    break;
                }
                else
                {
                    supplyData.SetDynamicObjectItemValue("BaseAllocateQty", allocateQty + lessSupplyQty);
                    CreateReserveData(ppbomEntryData, supplyData, lessSupplyQty, 0, "1");
                    baseMustQty = baseMustQty - lessSupplyQty;
                }
            }
            // Only an exact zero skips the second pass; the loop below still guards with <= 0.
            if (baseMustQty == 0)
            {
                return;
            }
            //六、按未来过距时间内的供应预分配
            foreach (var supplyData in weekSupplyDatas)
            {
                if (baseMustQty <= 0)
                {
                    break;
                }
                // Reserved quantity is not subtracted here, because this pass takes from reserve
                // rows directly.
                decimal lessSupplyQty = supplyData.GetDynamicValue<decimal>("BaseSupplyQty")
                      - supplyData.GetDynamicValue<decimal>("BaseAllocateQty");
                if (lessSupplyQty <= 0)
                {
                    continue;
                }
                decimal allocateQty = supplyData.GetDynamicValue<decimal>("BaseAllocateQty");
                string supplyMatchKey = supplyData.GetDynamicValue<string>("SupplyMatchKey");
                // Reserve rows taken from here lose quantity (type "3" when partly used, "4" when
                // emptied), while the new row points at the supply rather than at the reserve row.
                if (dicMatchKeyReserveDatas.TryGetValue(supplyMatchKey, out var igMatchKeyReserveDatas) == true)
                {
                    foreach (var reserveData in igMatchKeyReserveDatas)
                    {
                        string nReserveType = reserveData.GetDynamicValue<string>("NRESERVETYPE");
                        // Excluding these keeps the loop from drawing on rows that
                        // CreateReserveData added.
                        if (nReserveType == "3")//表示是写入的预留单，需要排除
                        {
                            continue;
                        }
                        decimal reserveQty = reserveData.GetDynamicValue<decimal>("NBASERSUPPLYQTY");
                        // Demand fits in this reserve row: take only the demand and stop with
                        // demand at 0.
                        if (baseMustQty <= reserveQty)
                        {
                            supplyData.SetDynamicObjectItemValue("BaseAllocateQty", allocateQty + baseMustQty);
                            reserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", reserveQty - baseMustQty);
                            reserveData.SetDynamicObjectItemValue("ChangeType", "3");
                            CreateReserveData(ppbomEntryData, supplyData, baseMustQty, 0, "1");
                            baseMustQty = 0;
                            break;
                        }
                        else
                        {
                            // The reserve row is smaller than the demand: take it all, empty it,
                            // and continue with what remains.
                            allocateQty = allocateQty + reserveQty;
                            supplyData.SetDynamicObjectItemValue("BaseAllocateQty", allocateQty);
                            reserveData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", 0);
                            reserveData.SetDynamicObjectItemValue("ChangeType", "4");
                            CreateReserveData(ppbomEntryData, supplyData, reserveQty, 0, "1");
                            baseMustQty = baseMustQty - reserveQty;
                        }
                    }
                }
            }
        }

        #endregion
        /// <summary>
        /// 生成按供应类型预留数据
        /// </summary>
        private void CreateReserveData(DynamicObject ppbomEntryData,
                DynamicObject supplyData, decimal supplyQty, long reserveId, string changeType)
        {
            // Adds a row to FReserveEntity and then reads the entry's current row index, so the
            // data object fetched is treated as the row just created.
            View.Model.CreateNewEntryRow("FReserveEntity");
            int rowIndex = View.Model.GetEntryCurrentRowIndex("FReserveEntity");
            DynamicObject reserveEntityData = View.Model.GetEntityDataObject(this.reserveEntity, rowIndex);
            // Demand-side fields (bill numbers, material, PAuxpropId, PMTONO, BOM, reserve type)
            // are copied from the P-prefixed fields of ppbomEntryData.
            string pBillNo = ppbomEntryData.GetDynamicValue<string>("PPrdBillNo");
            reserveEntityData.SetDynamicObjectItemValue("PARENTBILLNO", pBillNo);
            string dBillNo = ppbomEntryData.GetDynamicValue<string>("PBillNo");
            reserveEntityData.SetDynamicObjectItemValue("DemandBillNO", dBillNo);
            long reservedMaterial = ppbomEntryData.GetDynamicValue<long>("PMtrlId_Id");
            reserveEntityData.SetDynamicObjectItemValue("RMtrlId_Id", reservedMaterial);
            long reservedAuxpropId = ppbomEntryData.GetDynamicValue<long>("PAuxpropId_ID");
            reserveEntityData.SetDynamicObjectItemValue("RAuxpropID_ID", reservedAuxpropId);
            string mtoNo = ppbomEntryData.GetDynamicValue<string>("PMTONO");
            reserveEntityData.SetDynamicObjectItemValue("RMTONO", mtoNo);
            long pBomId = ppbomEntryData.GetDynamicValue<long>("PBomId_Id");
            reserveEntityData.SetDynamicObjectItemValue("RBomID_Id", pBomId);
            // Stock, location, lot, project, organization, date and unit come from the supply row.
            long supplyStockID = supplyData.GetDynamicValue<long>("SupplyStockID_Id");
            reserveEntityData.SetDynamicObjectItemValue("RStockId_Id", supplyStockID);
            long supplyStockLocID = supplyData.GetDynamicValue<long>("SupplyStockLocID_ID");
            reserveEntityData.SetDynamicObjectItemValue("RSTOCKLOCID_ID", supplyStockLocID);
            long supplyLotId = supplyData.GetDynamicValue<long>("SupplyLot_Id");
            reserveEntityData.SetDynamicObjectItemValue("RLot_Id", supplyLotId);
            DynamicObject supplyLot = supplyData.GetDynamicValue<DynamicObject>("SupplyLot");
            reserveEntityData.SetDynamicObjectItemValue("RLot", supplyLot);
            string supplyLotText = supplyData.GetDynamicValue<string>("SupplyLot_Text");
            reserveEntityData.SetDynamicObjectItemValue("RLot_Text", supplyLotText);
            string supplyProjectNo = supplyData.GetDynamicValue<string>("ProjectNo");
            reserveEntityData.SetDynamicObjectItemValue("RSUPPLYPROJECTNO", supplyProjectNo);
            long supplyOrgId = supplyData.GetDynamicValue<long>("SupplyOrgId_Id");
            reserveEntityData.SetDynamicObjectItemValue("SupplyOrgId_Id", supplyOrgId);
            DateTime supplyDate = supplyData.GetDynamicValue<DateTime>("SupplyDate");
            reserveEntityData.SetDynamicObjectItemValue("SupplyDate", supplyDate);
            string reserveType = ppbomEntryData.GetDynamicValue<string>("PReserveType");
            reserveEntityData.SetDynamicObjectItemValue("RESERVETYPE", reserveType);
            // Fixed at "3"; the week-supply passes test for this value to skip rows written here.
            string nReserveType = "3";
            reserveEntityData.SetDynamicObjectItemValue("NRESERVETYPE", nReserveType);
            long baseDemandUnitID = supplyData.GetDynamicValue<long>("BaseSupplyUnitID_Id");
            reserveEntityData.SetDynamicObjectItemValue("BASEDEMANDUNITID_Id", baseDemandUnitID);
            // BASEDEMANDQTY is the entry's whole BaseMustQty, not the portion, so several rows for
            // one entry repeat the same demand. The portion goes in NBASERSUPPLYQTY while
            // BASERSUPPLYQTY stays 0.
            decimal baseDemandQty = ppbomEntryData.GetDynamicValue<decimal>("BaseMustQty");
            reserveEntityData.SetDynamicObjectItemValue("BASEDEMANDQTY", baseDemandQty);
            decimal baseReserveQty = 0;
            reserveEntityData.SetDynamicObjectItemValue("BASERSUPPLYQTY", baseReserveQty);
            reserveEntityData.SetDynamicObjectItemValue("NBASERSUPPLYQTY", supplyQty);
            // reserveId is 0 for AllocateNoReserve rows and the group's id for FiveStep rows;
            // ReserveEntryID is always set to 0 here.
            reserveEntityData.SetDynamicObjectItemValue("ReserveId", reserveId);
            long reserveEntryID = 0;
            reserveEntityData.SetDynamicObjectItemValue("ReserveEntryID", reserveEntryID);
            string supplyFormID = supplyData.GetDynamicValue<string>("SupplyFormID_Id");
            reserveEntityData.SetDynamicObjectItemValue("RSUPPLYFORMID_Id", supplyFormID);
            string supplyBillNo = supplyData.GetDynamicValue<string>("SupplyBillNO");
            reserveEntityData.SetDynamicObjectItemValue("RSUPPLYBILLNO", supplyBillNo);
            string supplyInterId = supplyData.GetDynamicValue<string>("SUPPLYINTERID");
            reserveEntityData.SetDynamicObjectItemValue("RSUPPLYINTERID", supplyInterId);
            string supplyEntryId = supplyData.GetDynamicValue<string>("SupplyEntryId");
            reserveEntityData.SetDynamicObjectItemValue("RSUPPLYENTRYID", supplyEntryId);
            string supplyEntityKey = supplyData.GetDynamicValue<string>("SupplyEntityKey");
            reserveEntityData.SetDynamicObjectItemValue("RSupplyEntityKey", supplyEntityKey);
            int supplyPriority = supplyData.GetDynamicValue<int>("SupplyPriority");
            reserveEntityData.SetDynamicObjectItemValue("RSupplyPriority", supplyPriority);
            decimal yieldRate = supplyData.GetDynamicValue<decimal>("YieldRate");
            reserveEntityData.SetDynamicObjectItemValue("RYieldRate", yieldRate);
            string pPBOMEntryId = ppbomEntryData.GetDynamicValue<string>("PPBOMENTRYID");
            reserveEntityData.SetDynamicObjectItemValue("DemandEntryID", pPBOMEntryId);
            // The demand form id is fixed, and DemandInterID and DemandEntryID tie the row to its
            // entry.
            string demandFormID = "PRD_PPBOM";
            reserveEntityData.SetDynamicObjectItemValue("DemandFormID_Id", demandFormID);
            string demandInterID = ppbomEntryData.GetDynamicValue<string>("PPBOMID");
            reserveEntityData.SetDynamicObjectItemValue("DemandInterID", demandInterID);
            // Joins form id, inter id and entry id with "&"; for example, form F, inter id 100 and
            // entry id 7 give "F&100&7". FiveStep reads this key back as RSupplyMatchKey.
            string supplyMatchKey = supplyFormID+ "&"+ supplyInterId + "&" + supplyEntryId;
            reserveEntityData.SetDynamicObjectItemValue("RSupplyMatchKey", supplyMatchKey);
            //1：表示新增预留 2：表示供应被其他单据占用，需预留转移 3:预留数量被变更 4：预留冲减，并整行删除
            reserveEntityData.SetDynamicObjectItemValue("ChangeType", changeType);
        }
    }
}
