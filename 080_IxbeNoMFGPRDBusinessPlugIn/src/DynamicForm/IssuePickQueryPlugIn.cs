/*
 * Works out which inventory records can serve a production issue and turns them into pick and feed
 * rows on the form. GetInvDatasBySumEntryData matches each summary row to inventory by material
 * and supply org, then narrows the matches by every dimension the row sets. GeneratePickMtrlDatas
 * rebuilds a grid by sharing that inventory among material-list rows. A local tally of the
 * quantity taken from each InventoryId stops two rows from using the same stock twice. Shortfalls
 * are written into the caller's supplyQtys. GenerateFeedMtrlDatas copies a matching issue row, or
 * else fills a material-list entry, for each inventory record, then refreshes the issue grid.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    ///     生产发料插件
    /// </summary>
    public partial class IssuePickQuery : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 根据生产用料清单汇总数据获取是否有库存的发料或领料库存明细
        /// </summary>
        private List<DynamicObject> GetInvDatasBySumEntryData(List<DynamicObject> sumEntryDatas, List<DynamicObject> inveryDatas)
        {
            // The production org from issueNoticeData is used here only to read the issue
            // parameter below.
            long orgId = issueNoticeData.GetDynamicValue<long>("PrdOrgId_Id");
            // 是否计算包装档案计划损耗
            bool isConsiderExp = Convert.ToBoolean(SystemParameterServiceHelper.GetParamter(base.Context, orgId, 0L, "MFG_ProducutonParameter", "ISSUEEXPCONSIDER", 0L));
            List<DynamicObject> result = new List<DynamicObject>();
            Dictionary<string, IGrouping<string, DynamicObject>> inveryDatasDic = inveryDatas.GroupBy(g => { return $"{g.GetDynamicValue<long>("MaterialID_Id")}&{g.GetDynamicValue<long>("StockOrgId_Id")}"; }).ToDictionary(d => d.Key);
            foreach (var item in sumEntryDatas)
            {
                long mtlId = item.GetDynamicValue<long>("ChildMtr_Id");
                long invOrgId = item.GetDynamicValue<long>("SumSupplyOrgId_Id");
                string mtlInvOrgKey = $"{mtlId}&{invOrgId}";
                if (inveryDatasDic.TryGetValue(mtlInvOrgKey, out IGrouping<string, DynamicObject> invDatas))
                {
                    #region 对库存记录进行用料缩小  如果不满足条件  则无库存数据
                    long stockId = item.GetDynamicValue<long>("StockId_Id");
                    // Filtering works on a copy of the group, so the grouped data stays whole for
                    // later summary rows and for the reset below.
                    var copyInvDatas = invDatas.ToList();
                    // Each filter applies only when the summary row sets that dimension. A zero id
                    // or a blank text means any value is accepted.
                    if (stockId != 0)//仓库
                        copyInvDatas = copyInvDatas.Where(w => w.GetDynamicValue<long>("InvStockId_Id") == stockId).ToList();

                    long stockLocId = item.GetDynamicValue<long>("StockLocId_Id");
                    if (stockLocId != 0)//仓位
                        copyInvDatas = copyInvDatas.Where(w => w.GetDynamicValue<long>("StockLocId_Id") == stockLocId).ToList();

                    var mtlDy=item.GetDynamicValue<DynamicObject>("ChildMtr");
                    var invPtyEntities= mtlDy.GetDynamicValue<DynamicObjectCollection>("MaterialInvPty");
                    // The BOM filter depends on the IsEnable flag of the material's inventory
                    // property row whose InvPtyId_Id is 10003.
                    var isEnableBom = invPtyEntities.Where(w => w.GetDynamicValue<long>("InvPtyId_Id") == 10003).FirstOrDefault().GetDynamicValue<bool>("IsEnable");
                    // BOMs are compared by their MsterId, not by the BOM object itself.
                    long bomId = item.GetDynamicValue<DynamicObject>("BomId").GetDynamicValue<long>("MsterId");
                    if (isEnableBom && bomId != 0)//BOM版本
                        copyInvDatas = copyInvDatas.Where(w => w.GetDynamicValue<DynamicObject>("BOMID").GetDynamicValue<long>("MsterId") == bomId).ToList();

                    long auxPropId = item.GetDynamicValue<long>("FAuxPropId_ID");
                    if (auxPropId != 0)// 辅助属性
                        copyInvDatas = copyInvDatas.Where(w => w.GetDynamicValue<long>("AUXPROPID_ID") == auxPropId).ToList();

                    // Both sides are trimmed. A null MtoNo on the inventory side counts as empty,
                    // so it fails any non-blank MTO number.
                    string mtoNo = item.GetDynamicValue<string>("MTONO").Trim();
                    if (!string.IsNullOrWhiteSpace(mtoNo))
                        copyInvDatas = copyInvDatas.Where(w => (w.GetDynamicValue<string>("MtoNo") ?? string.Empty).Trim() == mtoNo).ToList();

                    long stockStatusId = item.GetDynamicValue<long>("StockStatusId_Id");
                    if (stockStatusId != 0)
                        copyInvDatas = copyInvDatas.Where(w => w.GetDynamicValue<long>("StockStatusId_Id") == stockStatusId).ToList();

                    var lotText = item.GetDynamicValue<DynamicObject>("FLot");
                    string lotCode = lotText.GetDynamicValue<string>("Number");
                    // Lots are compared by their Number text.
                    if (!lotCode.IsNullOrEmptyOrWhiteSpace())
                        copyInvDatas = copyInvDatas.Where(w => w.GetDynamicValue<DynamicObject>("Lot").GetDynamicValue<string>("Number") == lotCode).ToList();

                    long ownerId = item.GetDynamicValue<long>("OwnerId_Id");
                    if (ownerId != 0)
                        copyInvDatas = copyInvDatas.Where(w => w.GetDynamicValue<long>("OwnerId_Id") == ownerId).ToList();

                    string ownerType = item.GetDynamicValue<string>("OwnerTypeId");
                    if (!ownerType.IsNullOrEmptyOrWhiteSpace())
                        copyInvDatas = copyInvDatas.Where(w => w.GetDynamicValue<string>("OwnerTypeId") == ownerType).ToList();

                    #endregion
                    #region  无限定条件则添加所有库存数据
                    // With no narrowing field set, copyInvDatas holds the whole material/org group
                    // and is added once below.
                    if (stockId == 0 && stockLocId == 0 && bomId == 0 && auxPropId == 0 && string.IsNullOrWhiteSpace(mtoNo) && stockStatusId == 0 && lotCode.IsNullOrEmptyOrWhiteSpace() && ownerId == 0 && ownerType.IsNullOrEmptyOrWhiteSpace())
                        copyInvDatas = invDatas.ToList();
                    #endregion
                    // When the parameter is false, DelSurPlusQty is given the row and its filtered
                    // records before they are added. When it is true, the records are added
                    // unchanged.
                    if (!isConsiderExp)
                    {
                        DelSurPlusQty(item, copyInvDatas);
                    }
                    // A record can appear more than once in the result if several summary rows
                    // share its material/org key and all pass its filters.
                    result.AddRange(copyInvDatas);
                }
            }
            return result;
        }
        /// <summary>
        /// 生成领料用料清单
        /// </summary>
        private void GeneratePickMtrlDatas(List<DynamicObject> ppbomEntryDatas, List<DynamicObject> inveryEntryDatas, Entity entity, Dictionary<long, decimal> supplyQtys, Dictionary<long, UnitConvert> dicUnitConvertRate)
        {
            // The target entity is emptied first, so each call rebuilds the grid from scratch.
            DynamicObjectCollection billDatas = this.View.Model.GetEntityDataObject(entity);
            billDatas.Clear();
            // Inventory is grouped by material only. The other dimensions are checked per pair by
            // ValidateInventoryDimensions.
            Dictionary<long, IGrouping<long, DynamicObject>> dicInvData = inveryEntryDatas.GroupBy(g => { return g.GetDynamicValue<long>("MaterialID_Id"); }).ToDictionary(d => d.Key);
            // Maps each InventoryId to the quantity already given out. It is shared across all
            // material-list rows in this call.
            Dictionary<string, decimal> currQtys = new Dictionary<string, decimal>();//当前数量
            // This sort order decides which rows draw first on stock they share.
            foreach (var item in ppbomEntryDatas.OrderBy(o => o.GetDynamicValue<long>("AuxPropID_ID")).ThenBy(o => o.GetDynamicValue<long>("FChildBomID_Id")).ThenBy(o => o.GetDynamicValue<long>("StockID_Id")).ThenBy(o => o.GetDynamicValue<long>("Lot_Id")).ToList())
            {
                long ppbomEntryId = item.GetDynamicValue<long>("PPBomEntryId");
                long mtrlid = item.GetDynamicValue<long>("MATERIALID_Id");
                // The open requirement is applied minus already picked, for example 100 − 30 = 70.
                decimal mustQty = item.GetDynamicValue<decimal>("BaseAppQty") - item.GetDynamicValue<decimal>("BaseActPickedQty");
                if (dicInvData.TryGetValue(mtrlid, out IGrouping<long, DynamicObject> invDatas))
                {
                    // The first pass looks for one record whose full quantity equals the
                    // requirement. Because of this filter, availableQty matches only when nothing
                    // has yet been taken from that record.
                    var invList = invDatas.Where(w => w.GetDynamicValue<decimal>("BaseIssueQty") == mustQty).ToList();
                    //先找数量是否相等
                    bool isEqual = false;
                    foreach (var inv in invList)
                    {
                        //找到满足条件的库存记录单元
                        if (this.ValidateInventoryDimensions("FDetailEntity", item, inv, false))
                        {
                            string sumRowKey = inv.GetDynamicValue<string>("InventoryId");
                            var currQty = 0m;
                            currQtys.TryGetValue(sumRowKey, out currQty);
                            decimal availableQty = inv.GetDynamicValue<decimal>("BaseIssueQty") - currQty;
                            if (availableQty == mustQty)
                            {
                                SetValue(item, inv, availableQty, "PRD_PickMtrl", dicUnitConvertRate);
                                currQtys[sumRowKey] = availableQty;
                                isEqual = true;
                                break;
                            }
                        }
                    }
                    if (!isEqual)
                    {
                        // The fallback pass fills the requirement greedily, with records sorted by
                        // StockStatusType. Example: need 70, records with 50 and 40 free. The
                        // first gives 50 and leaves 20. The second gives 20, and its tally becomes
                        // 20.
                        var orderInvList = invDatas.OrderBy(o => o.GetDynamicValue<string>("StockStatusType")).ToList();
                        foreach (var inv in orderInvList)
                        {
                            string sumRowKey = inv.GetDynamicValue<string>("InventoryId");
                            if (this.ValidateInventoryDimensions("FDetailEntity", item, inv, false))
                            {
                                var currQty = 0m;
                                currQtys.TryGetValue(sumRowKey, out currQty);
                                decimal availableQty = inv.GetDynamicValue<decimal>("BaseIssueQty") - currQty;
                                // Records already used up are skipped.
                                if (availableQty == 0)
                                    continue;
                                if (mustQty > availableQty)
                                {
                                    SetValue(item, inv, availableQty, "PRD_PickMtrl", dicUnitConvertRate);
                                    mustQty -= availableQty;
                                    decimal issueQty = 0;
                                    currQtys.TryGetValue(sumRowKey, out issueQty);
                                    currQtys[sumRowKey] = issueQty + availableQty;
                                }
                                else
                                {
                                    SetValue(item, inv, mustQty, "PRD_PickMtrl", dicUnitConvertRate);
                                    decimal issueQty = 0;
                                    currQtys.TryGetValue(sumRowKey, out issueQty);
                                    currQtys[sumRowKey] = issueQty + mustQty;
                                    mustQty = 0;
                                    break;
                                }
                            }
                        }
                        // 部分缺失填充数据
                        if (mustQty > 0)
                        {
                            // Whatever quantity is still uncovered is reported by PPBomEntryId. A
                            // row whose material has no inventory group never gets here, so it
                            // gives neither rows nor a shortfall.
                            supplyQtys.Add(ppbomEntryId, mustQty);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 生成补料申请单
        /// </summary>
        private void GenerateFeedMtrlDatas(List<DynamicObject> ppbomEntryDatas, List<DynamicObject> inveryEntryDatas, List<DynamicObject> issueMtrlEntryDatas, DynamicObjectCollection issueMtrlDatas, Dictionary<long, UnitConvert> dicUnitConvertRate)
        {
            // Lists the InventoryIds that have already produced a copied issue row, so the
            // material-list fallback skips them.
            List<string> addRowInvKeys = new List<string>();
            foreach (var invItem in inveryEntryDatas)
            {
                string inventoryId = invItem.GetDynamicValue<string>("InventoryId");
                // Uses IssueQty here, where the pick method uses BaseIssueQty.
                decimal issueQty = invItem.GetDynamicValue<decimal>("IssueQty");
                foreach (var billMtrl in issueMtrlEntryDatas)
                {
                    //先找不是生成的补料申请单的
                    if (this.ValidateInventoryDimensions("FIssueMtlEntity", billMtrl, invItem, false))
                    {
                        // IndexOf returns the first position of this row object, and the copy is
                        // made from that position.
                        int index = issueMtrlEntryDatas.IndexOf(billMtrl);
                        this.View.Model.CopyEntryRow("FIssueMtlEntity", index, issueMtrlDatas.Count + 1, false);
                        // These writes go to the last row of issueMtrlDatas, read after the copy.
                        // They set both quantities to the record's IssueQty and mark the target
                        // form type as "2".
                        this.View.Model.SetValue("FAppQty", issueQty, issueMtrlDatas.Count - 1);
                        this.View.Model.SetValue("FActualQty", issueQty, issueMtrlDatas.Count - 1);
                        this.View.Model.SetValue("FTargetFormType", "2", issueMtrlDatas.Count - 1);
                        addRowInvKeys.Add(inventoryId);
                        break;
                    }
                }
                // If no issue row matched, only the first matching material-list entry is filled.
                // A record that matches neither adds nothing.
                if (!addRowInvKeys.Contains(inventoryId))
                {
                    //其次找生产用料清单
                    foreach (var ppbomEntry in ppbomEntryDatas)
                    {
                        if (this.ValidateInventoryDimensions("FEntity", ppbomEntry, invItem, false))
                        {
                            SetValue(ppbomEntry, invItem, issueQty, "PRD_FeedMtrl", dicUnitConvertRate);
                            break;
                        }
                    }
                }
            }
            // Refreshes the issue grid so the copied rows and their new values are shown.
            View.UpdateView("FIssueMtlEntity");
        }
    }
}
