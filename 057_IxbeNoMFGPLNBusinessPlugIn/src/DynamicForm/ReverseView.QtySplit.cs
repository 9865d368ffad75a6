/*
 * Splits each demand row's quantity across its matching supply rows in a reservation view and
 * keeps a per-supply availability cache, dictWillInBillDataCache, in step with those splits.
 * Selecting a BOM tree row runs SetDemandEntryDataByTreeRow, which loads the demand rows either
 * freshly or from the per-row view cache. It then calls SetSupplyByDemandRow to fill or refresh
 * each demand row's supply sub-entries, appends matching supplies not yet shown, drops
 * zero-quantity supply rows and recomputes reserved totals. DemandQtySplit allocates supply
 * greedily and subtracts each allocation from the cache through UpdateOriSupplyRowQty.
 * ResetSupplyQty gives an allocation back when its row is unchosen, and ReloadOriSupplyQty
 * recomputes displayed supply from the cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewDataView;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.Core.MFG.PLN;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewParameter;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    public partial class ReverseView : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// 根据单据头树Row切换数据
        /// </summary>
        private void SetDemandEntryDataByTreeRow(int treeRowIndex)
        {
            // Off for a tree row built fresh; only a cached view restores it, and the final value
            // is written back to the header check box.
            bool showLessLInk = false;
            // 先存下来原VIEW侧数据，保留预留状态
            DynamicObjectCollection bomTreeEntry = this.View.Model.GetEntityDataObject(this.GetBomTreeEntity);
            // treeRowIndex must be a valid index into the BOM tree entity; its BRowId is the key
            // of the per-tree-row view cache.
            DynamicObject bomTreeDynamicObjectRow = bomTreeEntry[treeRowIndex];
            string rowId = bomTreeDynamicObjectRow.GetDynamicObjectItemValue<string>("BRowId", string.Empty);
            DynamicObject oldViewData = this.GetViewDataFromDic(rowId);

            DynamicObjectCollection demandEntry = this.View.Model.GetEntityDataObject(this.GetDemandEntity);
            // No cached view yet: build one demand row from the tree row and register rowId via
            // SetViewDataToDic; if creation returns null the demand grid stays empty and nothing
            // is registered.
            if (oldViewData == null)
            {
                DynamicObject demandDynamicObject = this.CreateDemandData(bomTreeDynamicObjectRow);
                demandEntry.Clear();
                if (demandDynamicObject != null)
                {
                    demandEntry.Add(demandDynamicObject);
                    this.SetViewDataToDic(rowId);
                }
            }
            else
            {
                // A cached view restores its show-less setting and the previously built demand
                // rows, so reservation choices made earlier on this tree row survive the switch.
                showLessLInk = oldViewData.GetDynamicObjectItemValue<bool>("FChkShowLessLink", false);
                DynamicObjectCollection topEntity = oldViewData["TopEntity"] as DynamicObjectCollection;
                demandEntry.Clear();
                foreach (var item in topEntity)
                {
                    demandEntry.Add(item);
                }
            }
            // 将缓存中的供给汇总 填入单据表体
            this.SetSupplyByDemandRow(demandEntry, showLessLInk);

            // Focus the first demand row when there is one.
            if (demandEntry.Count > 0)
            {
                this.View.SetEntityFocusRow("FTopEntity", 0);
            }
            foreach (var detail in demandEntry)
            {
                // For each demand row, matching supplies that are not yet in its sub-entry list
                // are appended below the ones SetSupplyByDemandRow produced.
                TopEntity bottowEntity = new TopEntity(detail);
                List<BottomSubEntity> matchSupplyEntry = GetMatchSupplyByDemandRow(bottowEntity);
                foreach (var data in bottowEntity.BottomSubEntityList)
                {
                    // A supply is identified by form id, internal id and entry id; supplies
                    // already shown are dropped from the candidates, and when no match is found
                    // Remove changes nothing.
                    var tempData = matchSupplyEntry.Where(p => p.SupplyFormID_Id == data.SupplyFormID_Id && p.SupplyInterID == data.SupplyInterID && p.SupplyEntryId == data.SupplyEntryId).FirstOrDefault();
                    matchSupplyEntry.Remove(tempData);
                }
                foreach (var bottom in matchSupplyEntry)
                {
                    // The flag is re-read from the cached view for every candidate row.
                    showLessLInk = oldViewData.GetDynamicObjectItemValue<bool>("FChkShowLessLink", false);
                    // With show-less on, the candidate is appended unchanged; otherwise it is
                    // appended only if supply remains after the less-reserve quantity, showing
                    // that remainder, e.g. supply 10 and less 4 shows 6, while supply 4 and less 4
                    // is skipped.
                    if (showLessLInk)
                    {
                        DynamicObject item=OrmUtils.Clone(bottom.DataEntity,false,true) as DynamicObject;
                        bottowEntity.BottomSubEntityList.DataEntities.Add(item);
                    }
                    else
                    {
                        if (bottom.BaseSupplyQty > bottom.LessReserveQty)
                        {
                            DynamicObject item = OrmUtils.Clone(bottom.DataEntity, false, true) as DynamicObject;
                            item["BaseSupplyQty"] = bottom.BaseSupplyQty - bottom.LessReserveQty;
                            bottowEntity.BottomSubEntityList.DataEntities.Add(item);
                        }
                    }
                }
                // Zero-supply rows are gathered first and removed afterwards, because removing
                // inside the foreach would alter the collection being enumerated.
                List<DynamicObject> delList = new List<DynamicObject>();
                foreach (var data in bottowEntity.BottomSubEntityList)
                {
                    if (data.BaseSupplyQty == 0)
                    {
                        delList.Add(data.DataEntity);
                    }
                }
                foreach (var data in delList)
                {
                    bottowEntity.BottomSubEntityList.DataEntities.Remove(data);
                }
                // The supply list changed, so the demand row's reserved quantity is recomputed
                // from its chosen rows.
                this.UpdateReserveQty(bottowEntity);
            }

            // Write the flag back and refresh the check box and both grids so the rebuilt data is
            // shown.
            this.View.Model.DataObject["FChkShowLessLink"] = showLessLInk;
            this.View.UpdateView("FChkShowLessLink");

            this.View.UpdateView("FTopEntity");
            this.View.UpdateView("FBottomSubEntity");
        }

        /// <summary>
        /// 给需求表体分配预留供给行的供给数量
        /// 如果启用了展开全部则需要供给没有还预留的行也需要显示
        /// </summary>
        private void SetSupplyByDemandRow(IEnumerable<DynamicObject> demandEntryData,bool isShowLess)
        {
            // 预留参数 持久预留默认满足方式
            int holdReserveAutoFill = IxbeNo.MFG.ServiceHelper.MFGServiceHelper.GetMfgCommonParamByMeta<int>(this.Context, "MFG_COMMONPARAMSET", "RESERVEPARAMSET", "HoldReserveAutoFill", 1);
            // User-level option; when true, rows filled automatically in DemandQtySplit are left
            // unchosen.
            bool noselectSupplyRow = MFGBillUtil.GetUserParam<bool>(this.View, "NoSelectSupply", false);

            foreach (var demandRowData in demandEntryData)
            {
                TopEntity demandEntryDataView = new TopEntity(demandRowData);
                // BaseQty is the demand to be allocated; BaseReservedQty is what the chosen supply
                // rows currently reserve.
                decimal totalDemandQty = demandRowData.GetDynamicValue<decimal>("BaseQty", (decimal)0);
                decimal baseReservedQty = demandRowData.GetDynamicValue<decimal>("BaseReservedQty", (decimal)0);// 给需求表体数量赋值
                List<BottomSubEntity> matchSupplyEntry = GetMatchSupplyByDemandRow(demandEntryDataView);
                // Demand rows with no matching supply are skipped entirely, so their supply rows
                // and reserved quantity stay as they were.
                if (!matchSupplyEntry.IsEmpty())
                {
                    DynamicObjectCollection supplyEntryData = demandEntryDataView.BottomSubEntityList.DataEntities;
                    // Defaults to true when the demand row has no material; otherwise it is the
                    // material's IsHandleReserve, and false when that value is missing.
                    var ishandleReserve = true;
                    var materialInfo = demandRowData.GetDynamicValue<DynamicObject>("MaterialID", null);
                    if (!materialInfo.IsNullOrEmpty())
                    {
                        ishandleReserve = materialInfo.GetDynamicValue<bool>("IsHandleReserve", false);
                    }
                    // First fill of this demand row. A zero-demand row's material is remembered in
                    // needSplitMaterialID so that a later pass with positive demand and nothing
                    // reserved splits it afresh.
                    if (demandEntryDataView.BottomSubEntityList.IsEmpty())
                    {
                        if (totalDemandQty == 0)
                        {
                            this.needSplitMaterialID.Add(demandEntryDataView.MaterialID_Id);
                            // Distinct keeps each material once, so the single Remove in the next
                            // branch forgets it completely.
                            this.needSplitMaterialID = this.needSplitMaterialID.Distinct().ToList();
                        }
                        this.DemandQtySplit(isShowLess, supplyEntryData, totalDemandQty, matchSupplyEntry, holdReserveAutoFill, ishandleReserve, noselectSupplyRow);
                    }else if(totalDemandQty > 0 && baseReservedQty == 0 && this.needSplitMaterialID.Contains(demandEntryDataView.MaterialID_Id))
                    {
                        // Demand has turned positive for a remembered material with nothing
                        // reserved: the old supply rows are discarded, the split is redone, and
                        // the material is forgotten.
                        supplyEntryData.Clear();
                        this.DemandQtySplit(isShowLess, supplyEntryData, totalDemandQty, matchSupplyEntry, holdReserveAutoFill, ishandleReserve, noselectSupplyRow);
                        this.needSplitMaterialID.Remove(demandEntryDataView.MaterialID_Id);
                    }
                    else if (baseReservedQty> totalDemandQty)
                    {
                        // Reserved exceeds demand, e.g. reserved 12 against demand 8: the supply
                        // rows are rebuilt so that allocations fit the demand again.
                        supplyEntryData.Clear();
                        this.DemandQtySplit(isShowLess, supplyEntryData,totalDemandQty, matchSupplyEntry, holdReserveAutoFill, ishandleReserve, noselectSupplyRow);
                    }
                    else
                    {
                        // Otherwise the existing rows and choices are kept and only their shown
                        // supply is refreshed from the cache.
                        this.ReloadOriSupplyQty(demandEntryDataView.BottomSubEntityList.ToList(), isShowLess);
                    }
                    UpdateReserveQty(demandEntryDataView);
                }
            }
        }

        /// <summary>
        /// Allocates totalDemandQty greedily over matchSupply in list order and appends a clone of
        /// every supply with positive quantity; e.g. demand 10 over supplies 6 and 8 gives
        /// allocations 6 and 4, and a third supply is still appended but gets nothing. Allocation
        /// happens only when holdReserveAutoFill is 1.
        /// </summary>
        private void DemandQtySplit(bool isShowLess,DynamicObjectCollection supplyEntryData, decimal totalDemandQty, List<BottomSubEntity> matchSupply, int holdReserveAutoFill, bool isHandleReserve, bool noselectSupplyRow)
        {
            foreach (var item in matchSupply)
            {
                DynamicObject dyObj = OrmUtils.Clone(item.DataEntity, false, true) as DynamicObject;
                if (!isShowLess)
                {
                    dyObj["BaseSupplyQty"] = item.BaseSupplyQty - item.LessReserveQty;//剔除下游单据的被预留差异量
                }
                // Supplies with no positive quantity left after the less-reserve deduction are not
                // shown.
                if (dyObj.GetDynamicObjectItemValue<decimal>("BaseSupplyQty", (decimal)0) <=0)
                {
                    continue;
                }
                if (totalDemandQty > 0 && holdReserveAutoFill == 1)
                {
                    // 且非禁用预留的物料不自动预留选中的（禁用预留可能会出现超数预留的情况），占用的需自动选中，满足持久预留。
                    dyObj["choose"] = true;
                    // 如果是预测/销售订单，需求物料不禁用预留才自动选中数据行
                    if (this.isForecastOrSale && !isHandleReserve || noselectSupplyRow)
                    {
                        // Groups as (isForecastOrSale && !isHandleReserve) || noselectSupplyRow.
                        // The quantity is still allocated below, but UpdateReserveQty counts only
                        // chosen rows.
                        dyObj["choose"] = false;
                    }
                    // 追溯赋值量=min（供给的可用量，未分配尽的需求量）
                    decimal allotQty = Math.Min(Convert.ToDecimal(dyObj["BaseSupplyQty"]), totalDemandQty);
                    dyObj["BaseActSupplyQty"] = allotQty;
                    // 更新缓存里面的可用预留量，为下一个单据分配时候使用
                    this.UpdateOriSupplyRowQty(new BottomSubEntity(item.DataEntity), allotQty);
                    // 扣减分配预留以后的需求量
                    totalDemandQty = totalDemandQty - Convert.ToDecimal(dyObj["BaseActSupplyQty"]);
                }
                // The clone is added whether or not it received an allocation in this pass.
                supplyEntryData.Add(dyObj);
            }
        }

        /// <summary>
        /// 此处重新刷新可预留，界面排序可能会发生改变，匹配会出现问题
        /// </summary>
        private void ReloadOriSupplyQty(List<BottomSubEntity> lstSupplyRow, bool isShowLess)
        {
            foreach (var supplyRow in lstSupplyRow)
            {
                // Uses the same key format that UpdateOriSupplyRowQty builds; rows not found in
                // the cache keep their current values.
                var key = $"{supplyRow.SupplyFormID_Id}|{supplyRow.SupplyInterID}|{supplyRow.SupplyEntryId}";
                if (!this.dictWillInBillDataCache.TryGetValue(key, out var tscache))
                {
                    continue;
                }
                if (!isShowLess)
                {
                    // The cache has already had this row's own allocation subtracted, so it is
                    // added back: cache supply 12, less 2 and own allocation 5 give 15, the most
                    // this row could hold.
                    supplyRow.BaseSupplyQty = tscache.BaseSupplyQty - tscache.LessReserveQty + supplyRow.BaseActSupplyQty;
                }
                // The clamp to 0 applies in both modes.
                if (supplyRow.BaseSupplyQty < 0)
                {
                    supplyRow.BaseSupplyQty = 0;
                }
            }
        }

        /// <summary>
        /// 和当前表单明细选择行相比，新行是不是另外一颗树
        /// </summary>
        private bool IsAnotherTree(string oldRowId, string newRowId)
        {
            bool isAnotherTree = false;
            // With no previous selection, the new row is never treated as a different tree.
            if (string.IsNullOrWhiteSpace(oldRowId))
            {
                return isAnotherTree;
            }
            // Both rows are looked up by BRowId in the BOM tree entity.
            DynamicObjectCollection postTreeCollection = this.View.Model.GetEntityDataObject(this.GetBomTreeEntity);
            DynamicObject oldDynamicObject = postTreeCollection.Where(p => p.GetDynamicObjectItemValue<string>("BRowId", "") == oldRowId).FirstOrDefault();
            DynamicObject newDynamicObject = postTreeCollection.Where(p => p.GetDynamicObjectItemValue<string>("BRowId", "") == newRowId).FirstOrDefault();
            // For a production BOM, a level-0 row is identified by its own id and any other row by
            // BParentRowId; e.g. old root "A" and a new row whose parent is "A" count as the same
            // tree.
            if (this.isPPbom)
            {
                string oldParentId = string.Empty;
                string parentId = string.Empty;
                int oldBomLevel = oldDynamicObject.GetDynamicObjectItemValue<int>("BBomLevel", 0);
                int newBomLevel = newDynamicObject.GetDynamicObjectItemValue<int>("BBomLevel", 0);
                if (oldBomLevel == 0)
                {
                    oldParentId = oldDynamicObject.GetDynamicObjectItemValue<string>("BRowId", string.Empty);
                }
                else
                {
                    oldParentId = oldDynamicObject.GetDynamicObjectItemValue<string>("BParentRowId", string.Empty);
                }
                if (newBomLevel == 0)
                {
                    parentId = newDynamicObject.GetDynamicObjectItemValue<string>("BRowId", string.Empty);
                }
                else
                {
                    parentId = newDynamicObject.GetDynamicObjectItemValue<string>("BParentRowId", string.Empty);
                }
                if (!oldParentId.Equals(parentId))
                {
                    isAnotherTree = true;
                }
            }
            else
            {
                // Otherwise the two rows are compared by their source bill triple (form id,
                // internal id, entry id) using OriBillInfo's != operator.
                var oldBillInfo = new OriBillInfo(
                    oldDynamicObject.GetDynamicObjectItemValue<string>("SrcFormId_Id", ""),
                    oldDynamicObject.GetDynamicObjectItemValue<string>("SrcInterId", ""),
                    oldDynamicObject.GetDynamicObjectItemValue<string>("SrcEntryId", ""));
                var newBillInfo = new OriBillInfo(
                    newDynamicObject.GetDynamicObjectItemValue<string>("SrcFormId_Id", ""),
                    newDynamicObject.GetDynamicObjectItemValue<string>("SrcInterId", ""),
                    newDynamicObject.GetDynamicObjectItemValue<string>("SrcEntryId", ""));
                if (oldBillInfo != newBillInfo)
                {
                    isAnotherTree = true;
                }
            }
            return isAnotherTree;
        }


        /// <summary>
        /// 根据供给表体计算预留数量
        /// </summary>
        private void UpdateReserveQty(TopEntity demandDataView)
        {
            // Only chosen rows count, so with none chosen the reserved quantity becomes 0.
            List<BottomSubEntity> supplyDataView = demandDataView.BottomSubEntityList.Where(p => p.choose).ToList();
            if (supplyDataView != null)
            {
                demandDataView.BaseReservedQty = supplyDataView.Sum(p => p.BaseActSupplyQty);
            }
        }


        /// <summary>
        /// 计算没选择时的可预留数量，将各个供给可预留数量相加
        /// </summary>
        private void ResetSupplyQty(DynamicObject dyObj, object obj)
        {
            // Nothing to release when the row holds no allocation.
            if (dyObj.GetDynamicObjectItemValue("BaseActSupplyQty", (decimal)0) <= 0)
            {
                return;
            }
            // Only an unchosen row releases its allocation; a chosen row is left as it is.
            if (!dyObj.GetDynamicObjectItemValue<bool>("choose", false))
            {
                // 取消预留以后为预留分配的可用预留量的扣减，设置缓存里面的值
                decimal subQty = dyObj.GetDynamicObjectItemValue<decimal>("BaseActSupplyQty", (decimal)0);
                dyObj["BaseActSupplyQty"] = 0;
                // add=true returns the quantity to the cache; the parent demand row's reserve and
                // the view are then refreshed.
                this.UpdateOriSupplyRowQty(new BottomSubEntity(dyObj), subQty,true);

                // 更新预留
                this.UpdateReserveQty(new TopEntity(dyObj.Parent as DynamicObject));

                // 更新界面
                this.UpdateQtyView();
            }
        }

        /// <summary>
        /// Adjusts the cached available supply of one supply row: DemandQtySplit subtracts
        /// allocations, and ResetSupplyQty passes add=true to give them back.
        /// </summary>
        private void UpdateOriSupplyRowQty(BottomSubEntity supplyRow, decimal subQty,bool add=false)
        {
            if (this.dictWillInBillDataCache.IsEmpty())
            {
                // Built on first use from WillInBillDataCache with the key form|internal id|entry
                // id; when several entries share a key, only the first is kept and updated.
                this.dictWillInBillDataCache = this.WillInBillDataCache.GroupBy(g => $"{g.SupplyFormID_Id}|{g.SupplyInterID}|{g.SupplyEntryId}")
                        .ToDictionary(d => d.Key, v => v.First());
            }
            //直接循环肯定不合适
            string idStr = $"{supplyRow.SupplyFormID_Id}|{supplyRow.SupplyInterID}|{supplyRow.SupplyEntryId}";
            // Supplies that are not in the cache are ignored.
            if (!this.dictWillInBillDataCache.TryGetValue(idStr, out var data))
            {
                return;
            }
            if (add)
            {
                data.BaseSupplyQty = data.BaseSupplyQty + subQty;
            }
            else
            {
                data.BaseSupplyQty = data.BaseSupplyQty - subQty;
            }
        }
    }
}
