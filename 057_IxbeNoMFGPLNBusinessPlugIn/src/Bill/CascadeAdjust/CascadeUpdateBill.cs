/*
 * Propagates edits made on a tree of demand and supply rows (the "TreeEntity" collection of the
 * form view) down through the tree, and records each affected document in the "AdjEntity"
 * adjustment collection. A change to FBaseAdjustQty recurses from the edited row into its
 * children, grouped by reservation link. An increase goes to one preferred child, and a decrease
 * is taken from children in reverse priority order. Related PUR_PurchaseOrder and SUB_SUBREQORDER
 * rows are then synced, unit quantities converted, and adjustment entries rebuilt. A change to
 * FDsAdjDate recurses in the same way, merging dates into existing adjustment entries keyed by
 * form, inter id and entry id. SetBillLinkCache must be called before any cascade, because
 * reservation links and bill data are read from that cache.
 */
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.BillType;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust
{
    /// <summary>
    /// 联调更新订单关闭
    /// </summary>
    public class CascadeUpdateBill
    {
        /// <summary>
        /// Form view whose data model holds both the TreeEntity rows and the AdjEntity collection;
        /// every read and write in this class goes through it.
        /// </summary>
        IDynamicFormView _view;

        #region private global varible
        /// <summary>
        /// 上游的订单类型
        /// </summary>
        List<string> returnMOBillTypes { get; set; }
        /// <summary>
        /// 保存父级(对应需求是生产BOM或委外BOM交换基本+调整数量)
        /// </summary>
        private Dictionary<String, String> dicPPbomMap = new Dictionary<String, String>();
        /// <summary>
        /// 交换调整数量得KEY
        /// </summary>
        private string keyFormt = "{0}||{1}||{2}";
        /// <summary>
        /// 记录关联单据的变更后供需时间
        /// </summary>
        CascadeDataManage dataMange;
        /// <summary>
        /// 服务器当前日期
        /// </summary>
        DateTime sysDateTime;
        /// <summary>
        /// 需要为锁定行时，不进行级联调整的单据
        /// </summary>
        private List<string> lstNotAdjFormId = new List<string>();
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="view"></param>
        public CascadeUpdateBill(IDynamicFormView view)
        {
            // Keeps the view that every later call reads TreeEntity and AdjEntity from.
            this._view = view;
            // Read once at construction; CreateOrUpdateAdjRowDate compares dates against its Date
            // part, so the reference day stays fixed for the life of this instance.
            this.sysDateTime = TimeServiceHelper.GetSystemDateTime(this._view.Context);
            // Keys are demand form ids checked in the date logic, and values are the material list
            // form ids checked against a reservation link's demand form; PLN_PLANORDER maps to
            // itself, so it counts on both sides.
            this.dicPPbomMap.Add("PLN_PLANORDER", "PLN_PLANORDER");
            this.dicPPbomMap.Add("PRD_MO", "PRD_PPBOM");
            this.dicPPbomMap.Add("SUB_SUBREQORDER", "SUB_PPBOM");
            // Rows of these forms get no adjustment entry from the date path; in the quantity path
            // they are recorded only when their adjusted quantity does not exceed their reserved
            // quantity.
            this.lstNotAdjFormId.Add("STK_Inventory");
            this.lstNotAdjFormId.Add("STK_MISCELLANEOUS");
            // Starts empty so that the Contains check in SyncAdjEntryData still works when the
            // lookup below returns nothing.
            returnMOBillTypes = new List<string>();
            // Loads the PRD_MO bill types that match the given parameter values; their ids later
            // decide which MO rows follow the same quantity-increase skip rule as stock rows.
            List<SimpleBillType> lstBillType = BusinessDataServiceHelper.GetBillTypeInfos(this._view.Context, "PRD_MO", "ProductType", "2", "MoBillTypeParaSetting");
            // An empty lookup leaves the list empty, so no MO row is skipped because of its bill
            // type.
            if (!ListUtils.IsEmpty(lstBillType))
            {
                // Only the ids are kept, because SyncAdjEntryData compares them with the bill type
                // string read from cached MO data.
                returnMOBillTypes = lstBillType.Select(p => p.Id).ToList();
            }
        }

        /// <summary>
        /// 设置关联单据缓存
        /// </summary>
        /// <param name="manage"></param>
        public void SetBillLinkCache(CascadeDataManage manage)
        {
            // Shared cache of reservation links and bill data; it is dereferenced without a null
            // check in GetBillAdjSubQty, SetAdjRowValue, SysAdjPPbom and the cascade loops, so it
            // has to be set before CascadeUpdateBillTree is called.
            this.dataMange = manage;
        }

        /// <summary>
        /// 根据变更的字段级联更新
        /// </summary>
        /// <param name="fieldKey"></param>
        /// <param name="rowIndex"></param>
        public void CascadeUpdateBillTree(string fieldKey, int rowIndex)
        {
            // Only two field keys start a cascade; any other key passes through without effect.
            switch (fieldKey)
            {
                // Adjusted base quantity changed on the row: quantity cascade.
                case "FBaseAdjustQty":
                    this.CascadeUpdateBillQty(rowIndex);
                    break;
                // Adjusted supply/demand date changed on the row: date cascade.
                case "FDsAdjDate":
                    this.CascadeUpdateBillDate(rowIndex);
                    break;
            }
        }

        #region 数量/日期调整
        #region Demand quantity
        #region product Cascade change
        /// <summary>
        /// 级联更新界面调整的数量
        /// </summary>
        public virtual void CascadeUpdateBillQty(int rowIndex)
        {
            // Collects every row the cascade touches, starting with the edited row; it is passed
            // by ref through the recursion and later drives unit conversion, adjustment entries
            // and grid refresh.
            List<DynamicObject> lstAdjRows = new List<DynamicObject>();

            // The tree grid rows; rowIndex is used directly as an index into this collection.
            DynamicObjectCollection objcTreeData = this._view.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            // The edited row; an index outside the collection throws before any cascade work is
            // done.
            DynamicObject objRowData = objcTreeData[rowIndex];
            //调整业务数量,只有生产BOM
            this.SynEditAdjBizQty(objRowData);
            //获取下层的需求(供应)，进行级联更新调整数量
            this.CascadeUpdateBillQty(objRowData, ref lstAdjRows);
            //级联修改采购订单和委外申请单
            if (!ListUtils.IsEmpty(lstAdjRows))
            {

                // Runs only after the tree recursion, because it scans the rows already collected
                // for PUR_PurchaseOrder entries and pulls in the matching SUB_SUBREQORDER rows
                // plus their recomputed children.
                List<DynamicObject> lstSubAdj = this.SynEditSubOrderAdjBizQty(objcTreeData, ref lstAdjRows);
                // An empty result adds nothing, and the later steps still run on the rows already
                // collected.
                if (!ListUtils.IsEmpty(lstSubAdj))
                {
                    // Merges the sub-request rows into the cascade set so that they also get
                    // converted, recorded and refreshed.
                    foreach (DynamicObject dObj in lstSubAdj)
                    {
                        // The returned list can name the same row more than once, so this check
                        // keeps each row in the cascade set only once.
                        if (!lstAdjRows.Contains(dObj))
                        {
                            lstAdjRows.Add(dObj);
                        }
                    }
                }
                // Derives the displayed AdjustQty and AdjBizQty from the base values before any
                // adjustment entry is built from them.
                ConvertCascateUnitQty(lstAdjRows);
                // Must come before SyncAdjEntryData: it first deletes existing entries for these
                // rows and for the edited row's material list line, so the entries appended next
                // do not duplicate older ones.
                this.SysAdjPPbom(objRowData, lstAdjRows);
                //级联执行完后,同步调整数量到调整记录
                this.SyncAdjEntryData(lstAdjRows);
                // Refreshes only the two quantity cells that the cascade rewrote, at each touched
                // row's grid position.
                foreach (DynamicObject objRow in lstAdjRows)
                {
                    // Finds each touched row's position in the grid so the cells below are
                    // refreshed on the right line.
                    int rIndex = objcTreeData.IndexOf(objRow);
                    // Shows the adjusted quantity recomputed by ConvertCascateUnitQty.
                    this._view.UpdateView("FAdjustQty", rIndex);
                    // Shows the adjusted business quantity recomputed by the same conversion.
                    this._view.UpdateView("FAdjBizQty", rIndex);
                }
            }
        }
        /// <summary>
        /// 级联更新界面调整的数量
        /// </summary>
        /// <param name="objRowData"></param>
        /// <param name="lstAdjRows">级联调整的行</param>
        public void CascadeUpdateBillQty(DynamicObject objRowData, ref List<DynamicObject> lstAdjRows)
        {
            //界面上的调整数量.
            decimal baseAdjQty = DataEntityExtend.GetDynamicValue<decimal>(objRowData, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0);
            //需求分录行
            lstAdjRows.Add(objRowData);
            //获取下一层的数据
            string rowId = DataEntityExtend.GetDynamicValue<string>(objRowData, RowTreeEntryPlnPackageProp.RowId);
            // Children are the rows whose ParentRowId equals this row's RowId; the edited row is
            // already in lstAdjRows even if it has none.
            var childData = GetNextLevelChildData(rowId);
            // A leaf row ends this branch of the recursion.
            if (ListUtils.IsEmpty(childData))
            {
                // Nothing below a leaf to propagate to.
                return;
            }
            // Children that share the parent's ReserveID are treated as direct supply and receive
            // the parent's adjusted base quantity unchanged.
            long reserveId = DataEntityExtend.GetDynamicValue<long>(objRowData, RowTreeEntryPlnPackageProp.ReserveID);
            //真实供应的预留正资源
            List<DynamicObject> lstRealSupply = childData.Where(p => DataEntityExtend.GetDynamicValue<long>(p, RowTreeEntryPlnPackageProp.ReserveID) == reserveId).ToList();
            // Direct supply first: its children's combined adjusted quantity is moved toward the
            // parent's value.
            if (!ListUtils.IsEmpty(lstRealSupply))
            {
                //计算下级行的保存调整数量
                this.UpdateRealSupplyRow(baseAdjQty, lstRealSupply, ref lstAdjRows);
            }
            //获取材料出库的供应行
            List<DynamicObject> lstInventorySupply = childData.Except(lstRealSupply).ToList();
            // Runs only when some child has a different ReserveID; the grouping below still covers
            // every child, including the same-reserve group handled above.
            if (!ListUtils.IsEmpty(lstInventorySupply))
            {
                // One group per ReserveID, each converted through its own reservation link.
                var grpChilds = childData.GroupBy(p => DataEntityExtend.GetDynamicValue<long>(p, RowTreeEntryPlnPackageProp.ReserveID));
                //假供应 
                foreach (var c in grpChilds)
                {
                    // The group key is the reservation link id looked up in the cache.
                    long reserveLinkId = c.Key;
                    // The link holds the parent-to-child quantity relation used by
                    // GetParentExpandNeedQty.
                    var reserveLinkView = this.dataMange.GetReserveLinkViewFromCache(reserveLinkId);
                    // A missing cached link stops the loop with an error message; groups already
                    // processed keep their new quantities.
                    if (reserveLinkView == null)
                    {
                        // Tells the user the reservation relation used for the cascade is gone and
                        // the view must be refreshed.
                        this._view.ShowErrMessage(ResManager.LoadKDString("构建级联调整的预留关系己不存在，无法进行级联变更，请刷新！", "015098000037241", SubSystemType.MFG));
                        // Stops propagation for this row; later groups are not processed.
                        return;
                    }
                    // Converts the parent's adjusted base quantity into the child need through the
                    // reservation link, passing the parent's yield rate (100 when empty).
                    decimal realBaseAdjQty = ReserveLinkServiceHelper.GetParentExpandNeedQty(this._view.Context, baseAdjQty, reserveLinkView, DataEntityExtend.GetDynamicValue<decimal>(objRowData, PLNFormDataProp.YieldRate, 100));
                    //仅存在固定损耗的情况下，所有供应行的生成数量为0
                    if (realBaseAdjQty == reserveLinkView.BaseFixScrapQty &&
                        reserveLinkView.BaseFixScrapQty > 0)
                    {
                        // Only the fixed scrap remains, so no supply quantity is distributed.
                        realBaseAdjQty = 0;
                    }
                    //计算下级行的保存调整数量
                    this.UpdateRealSupplyRow(realBaseAdjQty, c.ToList(), ref lstAdjRows);
                }

            }
        }
        /// <summary>
        /// 根据父级数量与子层之间真实供应级联更新调整数量
        /// </summary>
        public void UpdateRealSupplyRow(decimal baseAdjQty, List<DynamicObject> lstRealSupply, ref List<DynamicObject> lstAdjRows)
        {
            // No supply rows: nothing to distribute and no recursion.
            if (ListUtils.IsEmpty(lstRealSupply))
            {
                return;
            }
            // Current total of the children's adjusted base quantities; the gap to baseAdjQty
            // decides whether rows grow or shrink.
            decimal baseChildAdjQty = lstRealSupply.Sum(p => DataEntityExtend.GetDynamicValue<decimal>(p, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0));
            // Stays empty when no child row is changed, which ends the recursion.
            List<DynamicObject> lstUpdate = new List<DynamicObject>();
            // Equal totals take this branch with a zero increase, which changes no row. Example:
            // target 100 over children 60 and 30 adds 10; a target of 70 removes 20 instead.
            if (baseAdjQty >= baseChildAdjQty)
            {
                //需求数量己改大
                decimal baseAddQty = baseAdjQty - baseChildAdjQty;
                // The whole increase goes to a single preferred row.
                lstUpdate = this.GetUpdateBiggerQtyRow(lstRealSupply, baseAddQty);
            }
            else
            {
                //需求数量己改小,这时就需要减少需求数量。
                decimal baseSubQty = baseChildAdjQty - baseAdjQty;
                // The decrease is spread over rows starting from the least preferred.
                lstUpdate = this.GetUpdateLessQtyRow(lstRealSupply, baseSubQty);
            }
            //这里是进行级联变更的
            if (!ListUtils.IsEmpty(lstUpdate))
            {
                // Each changed child repeats the cascade one level further down, adding itself to
                // lstAdjRows.
                foreach (DynamicObject child in lstUpdate)
                {
                    //递归下一层的
                    this.CascadeUpdateBillQty(child, ref lstAdjRows);
                }
            }
        }
        /// <summary>
        /// 供应增加时获取优先级最高的行
        /// </summary>
        /// <param name="childData">下一层真实供应的行</param>
        /// <param name="baseAddQty">需求增加的基本数量</param>
        /// <returns></returns>
        public List<DynamicObject> GetUpdateBiggerQtyRow(List<DynamicObject> childData, decimal baseAddQty)
        {
            // Stays empty for a non-positive increase, so the caller does not recurse.
            List<DynamicObject> lstUpdateData = new List<DynamicObject>();
            // Zero or negative increases change nothing.
            if (baseAddQty > 0)
            {
                //获取优先级最高的子层数据
                var priorityMax = childData.OrderBy(p => DataEntityExtend.GetDynamicValue<int>(p, "SupplyPriority"))
                .ThenByDescending(d => DataEntityExtend.GetDynamicValue<DateTime>(d, PLNFormDataPropertyOriginalValue.DsDate)).ToList().FirstOrDefault();
                // The chosen row is the one with the smallest SupplyPriority value, ties broken by
                // the latest DsDate; the entire increase is added to its adjusted base quantity.
                priorityMax[PLNFormDataPropertyOriginalValue.BaseAdjustQty] = DataEntityExtend.GetDynamicValue<decimal>(priorityMax, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0) + baseAddQty;
                // Recomputes the row's adjusted business quantity from its new adjusted quantity.
                this.SynEditAdjBizQty(priorityMax);
                // Only this one row is returned, so only it is cascaded further.
                lstUpdateData.Add(priorityMax);
            }
            // At most one row, or none when no increase was requested.
            return lstUpdateData;
        }
        /// <summary>
        /// 供应减少时获取优先级最低的行,系统保存的逻辑
        /// </summary>
        /// <param name="childData">只用于现存的预备和计划订单</param>
        /// <param name="baseSubQty">需求减少的基本数量</param>
        /// <returns></returns>
        public List<DynamicObject> GetUpdateLessQtyRow(List<DynamicObject> childData, decimal baseSubQty)
        {
            // Every row visited before the reduction is used up is returned, including rows
            // reduced to zero.
            List<DynamicObject> lstUpdateData = new List<DynamicObject>();
            //获取优先级最低的子层数据
            childData = childData.OrderByDescending(p => DataEntityExtend.GetDynamicValue<int>(p, "SupplyPriority"))
                .ThenByDescending(d => DataEntityExtend.GetDynamicValue<DateTime>(d, PLNFormDataPropertyOriginalValue.DsDate)).ToList();
            // Rows ordered by the largest SupplyPriority value first, then latest DsDate, each
            // floored at zero. Example: rows A=40 and B=30 in that order, reduce 50: A becomes 0
            // with 10 left, B becomes 20.
            foreach (DynamicObject objRowData in childData)
            {
                //调整完成
                if (baseSubQty == 0)
                {
                    // Rows after the one that absorbed the rest of the reduction are left
                    // untouched and not returned.
                    break;
                }
                // Missing adjusted quantity counts as zero.
                decimal currentBaseAdjustQty = DataEntityExtend.GetDynamicValue<decimal>(objRowData, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0);

                // This row can absorb the remaining reduction by itself.
                if (currentBaseAdjustQty >= baseSubQty)
                {
                    // The row keeps the remainder of its own quantity.
                    objRowData[PLNFormDataPropertyOriginalValue.BaseAdjustQty] = currentBaseAdjustQty - baseSubQty;
                    // Nothing left to reduce, so the next iteration stops the loop.
                    baseSubQty = 0;
                }
                else
                {
                    // The row cannot cover the rest, so it drops to zero and the remainder moves
                    // on to the next row.
                    objRowData[PLNFormDataPropertyOriginalValue.BaseAdjustQty] = 0;
                    // Carries the uncovered part to the next row; if all rows run out, the rest is
                    // not applied anywhere.
                    baseSubQty = baseSubQty - currentBaseAdjustQty;
                }
                // Keeps the business quantity consistent with the reduced adjusted quantity.
                this.SynEditAdjBizQty(objRowData);
                // Each touched row is cascaded further by the caller.
                lstUpdateData.Add(objRowData);
            }
            // Rows in processing order.
            return lstUpdateData;
        }
        /// <summary>
        /// 调整业务数量
        /// </summary>
        /// <param name="adjRow"></param>
        public void SynEditAdjBizQty(DynamicObject adjRow)
        {
            // Yield rate in percent; an empty value counts as 100, which leaves the delta
            // unscaled.
            decimal srcYield = DataEntityExtend.GetDynamicValue<decimal>(adjRow, PLNFormDataProp.YieldRate, 100);
            //调整数量
            decimal baseadjsubqty = this.GetBillAdjSubQty(adjRow);
            //基本业务数量.新的
            decimal billsrcUsebaseqty = 0;
            // New business base quantity = original BaseQty + delta × 100 / yield. Example:
            // BaseQty 100, delta 20, yield 80 gives 100 + 25 = 125.
            billsrcUsebaseqty = DataEntityExtend.GetDynamicValue<decimal>(adjRow, PLNFormDataPropertyOriginalValue.BaseQty, 0);
            //基本业务数量换算先分子分母
            adjRow[PLNFormDataPropertyOriginalValue.BaseAdjBizQty] = billsrcUsebaseqty + (baseadjsubqty * 100) / srcYield;
        }
        /// <summary>
        /// 获取单据要调整到的新数量(基本数量-实际调整数量)
        /// </summary>
        /// <param name="cascadeRow"></param>
        /// <returns></returns>
        public decimal GetBillAdjSubQty(DynamicObject cascadeRow)
        {
            // Level 0 marks the top row of the tree, which has no parent row.
            int Level = DataEntityExtend.GetDynamicValue<int>(cascadeRow, RowTreeEntryPlnPackageProp.Level);
            // Stays zero when none of the branches below assign it.
            decimal subQty = 0;
            // The top row measures its delta against the unfinished quantity instead of the
            // reserved quantity.
            if (Level == 0)
            {
                // Example: adjusted 120 and unfinished 100 give a delta of 20.
                subQty = DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0)
                    - DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, PLNFormDataPropertyOriginalValue.BaseUnFinishQty, 0);
            }
            else
            {
                // Purchase-type rows measure their delta against every reservation supply entry of
                // the same supply document, not just this row's reserved part.
                if (this.dataMange.IsPurchaseBill(cascadeRow))
                {
                    //预留供应信息中找，只要调整单位数量的计算结果
                    OriBillInfo supplyBillInfo = new OriBillInfo(DataEntityExtend.GetDynamicValue<string>(cascadeRow, PLNFormDataProp.RelationFormId_Id),
                        DataEntityExtend.GetDynamicValue<string>(cascadeRow, PLNFormDataProp.RelationInterId),
                        DataEntityExtend.GetDynamicValue<string>(cascadeRow, PLNFormDataProp.RelationEntryId));
                    // All reservation supply entries of that document line, read from the cache.
                    List<ReserveLinkView.Entity> lstReserveSupply = this.dataMange.GetReserveSupplyInfo(supplyBillInfo);
                    // Identifies which supply entry this tree row stands for.
                    long supplyEntryId = DataEntityExtend.GetDynamicValue<long>(cascadeRow, PLNFormDataPropertyOriginalValue.ReserveEntryId);
                    //获取预留行以外的供应行的供应数量
                    decimal beferSum = 0;
                    // Same sum with this row's entry replaced by its adjusted quantity.
                    decimal afterSum = 0;
                    // Both sums cover the same entries, so only this row's change remains in the
                    // difference.
                    foreach (ReserveLinkView.Entity e in lstReserveSupply)
                    {
                        // Every entry counts in the old total.
                        beferSum += e.BaseSupplyQty;
                        // Only the entry matching this row takes the adjusted value in the new
                        // total.
                        if (supplyEntryId == e.Id)
                        {
                            // The edited quantity for this row's own supply entry.
                            afterSum += DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0);
                        }
                        else
                        {
                            // Other entries keep their existing supply quantity.
                            afterSum += e.BaseSupplyQty;
                        }
                    }
                    // Example: entries 30 and 50, this row is the 50 and is adjusted to 70; before
                    // 80, after 100, delta 20.
                    subQty = afterSum - beferSum;
                }
                else if (StringUtils.EqualsIgnoreCase(DataEntityExtend.GetDynamicValue<string>(cascadeRow, PLNFormDataProp.RelationFormId_Id), FormIdConst.SUB_SUBREQORDER))
                {
                    // 委外申请单的通过
                    subQty = DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0) - DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, PLNFormDataPropertyOriginalValue.BaseReserveQty, 0);
                    // SUB_SUBREQORDER rows start from their own adjusted minus reserved quantity
                    // and then add the same difference from related PUR_PurchaseOrder rows.
                    long subReqId = DataEntityExtend.GetDynamicValue<long>(cascadeRow, PLNFormDataProp.RelationEntryId);
                    // Without a related entry id no purchase order rows can be matched, so only
                    // the row's own delta is returned.
                    if (subReqId <= 0)
                    {
                        // Early return with only the row's own difference.
                        return subQty;
                    }
                    // Matching purchase order rows must hang under the same parent row.
                    string parentRowId = DataEntityExtend.GetDynamicValue<string>(cascadeRow, RowTreeEntryPlnPackageProp.ParentRowId);
                    // The whole tree is scanned, not only the children of one row.
                    var totalTreeEntry = this._view.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
                    // Each tree row is checked against the three match conditions below.
                    foreach (DynamicObject parentRow in totalTreeEntry)
                    {
                        // Matches rows of PUR_PurchaseOrder with the same ParentRowId whose
                        // SrcEntryId equals this sub-request's RelationEntryId.
                        if (StringUtils.EqualsIgnoreCase(DataEntityExtend.GetDynamicValue<string>(parentRow, PLNFormDataProp.RelationFormId_Id), FormIdConst.PUR_PurchaseOrder) && DataEntityExtend.GetDynamicValue<string>(parentRow, RowTreeEntryPlnPackageProp.ParentRowId).Equals(parentRowId) && DataEntityExtend.GetDynamicValue<long>(parentRow, RowTreeEntryPlnPackageProp.SrcEntryId) == subReqId)
                        {
                            // Example: own delta 10 plus one matching order adjusted 60 against
                            // reserved 50 gives 20.
                            decimal childSubQty = DataEntityExtend.GetDynamicValue<decimal>(parentRow, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0) - DataEntityExtend.GetDynamicValue<decimal>(parentRow, PLNFormDataPropertyOriginalValue.BaseReserveQty, 0);
                            // Each match adds its difference to the running delta.
                            subQty += childSubQty;
                        }
                    }


                }
                else
                {
                    // Any other form: adjusted minus reserved base quantity.
                    subQty = DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0)
                        - DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, PLNFormDataPropertyOriginalValue.BaseReserveQty, 0);
                }
            }
            // Signed delta; negative when the quantity was reduced.
            return subQty;
        }
        #endregion
        #region seal/synchronization attribute
        #region sync adjtsvhu data
        /// <summary>
        /// 同步调整记录数据
        /// </summary>
        public void SyncAdjEntryData(List<DynamicObject> lstCascadeRow)
        {
            //生成调整记录
            if (ListUtils.IsEmpty(lstCascadeRow))
            {
                // Nothing to record for an empty cascade.
                return;
            }

            //按层级排序,确保父级关系先保存
            lstCascadeRow = lstCascadeRow.OrderBy(d => DataEntityExtend.GetDynamicValue<long>(d, RowTreeEntryPlnPackageProp.Level)).ToList();

            // Adjustment entries already present stay; new entries are appended after them.
            DynamicObjectCollection adjustObjc = _view.Model.DataObject["AdjEntity"] as DynamicObjectCollection;

            // Rows are processed in Level order so that parent entries are appended before their
            // children.
            foreach (DynamicObject cascadeRow in lstCascadeRow)
            {
                // The row's document form decides the skip rules below.
                string relationFormId = DataEntityExtend.GetDynamicValue<string>(cascadeRow, PLNFormDataProp.RelationFormId_Id);

                // Stock rows of the excluded forms get an entry only when their adjusted quantity
                // does not exceed the reserved quantity; an increase is not recorded.
                if (lstNotAdjFormId.Contains(relationFormId))
                {
                    // Adjusted base quantity, zero when empty.
                    decimal cqty = DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0);
                    // Reserved base quantity, zero when empty.
                    decimal rqty = DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, PLNFormDataPropertyOriginalValue.BaseReserveQty, 0);
                    // Only an increase is skipped; an equal or smaller quantity is still recorded.
                    if (cqty > rqty)
                    {
                        // No adjustment entry for this row.
                        continue;
                    }

                }
                // MO rows apply the same increase skip, but only when the MO's bill type is in
                // returnMOBillTypes.
                if (StringUtils.EqualsIgnoreCase(relationFormId, FormIdConst.PRD_MO))
                {
                    // Identifies the MO entry whose cached data carries the bill type.
                    ReserveQueryBillInfo oriBillInfo = new ReserveQueryBillInfo(FormIdConst.PRD_MO, DataEntityExtend.GetDynamicValue<string>(cascadeRow, PLNFormDataPropertyOriginalValue.RelationInterId),
                    DataEntityExtend.GetDynamicValue<string>(cascadeRow, PLNFormDataPropertyOriginalValue.RelationEntryId), false, "");
                    // The bill type is read from the cached MO data, not from the tree row.
                    DynamicObject moData = this.dataMange.GetBillDataFromCache(oriBillInfo);
                    // Compared with the bill type ids loaded in the constructor.
                    string moBillType = DataEntityExtend.GetDynamicValue<string>(moData, PLNFormDataPropertyOriginalValue.RelationBillTypeId);
                    // Only MO rows of the listed bill types get the increase skip.
                    if (returnMOBillTypes.Contains(moBillType))
                    {
                        // Adjusted base quantity of the MO row.
                        decimal cqty = DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0);
                        // Reserved base quantity of the MO row.
                        decimal rqty = DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, PLNFormDataPropertyOriginalValue.BaseReserveQty, 0);
                        // Same rule as the stock rows: only an increase is skipped.
                        if (cqty > rqty)
                        {
                            // Skips the entry for this MO row.
                            continue;
                        }

                    }
                }

                // A new entry is appended without looking for an existing one for the same
                // document; stale entries were removed earlier by DelDataFromAdjEntry.
                DynamicObject adjRow = new DynamicObject(adjustObjc.DynamicCollectionItemPropertyType);
                // Fills identity, quantity, date and type fields from the cascade row.
                this.SetAdjRowValue(adjRow, cascadeRow);
                // Appended after entries that were already there.
                adjustObjc.Add(adjRow);
            }
            // Nothing to convert or renumber when no entries exist.
            if (ListUtils.IsEmpty(adjustObjc))
            {
                // Skips conversion, renumbering and refresh.
                return;
            }
            //初始化计算单位等
            this.ConvertAdjUnitQty(adjustObjc.ToList());
            // Unit conversion runs over the whole collection, then Seq is renumbered from 1, then
            // reference objects are loaded so lookup fields show their data, then the grid is
            // refreshed.
            this.RebuildAdjEntrySeq();
            // Fills the lookup objects of all entries, including the ones just appended.
            DBServiceHelper.LoadReferenceObject(this._view.Context, adjustObjc.ToArray(), adjustObjc.DynamicCollectionItemPropertyType, false);
            // Redraws the adjustment grid with the new entries.
            this._view.UpdateView("FAdjEntity");
        }

        /// <summary>
        ///  获取过交换的单据
        /// </summary>
        /// <param name="lstCascadeRow"></param>
        public void GetUpdateBillReserveLink(List<DynamicObject> lstCascadeRow)
        {
            // No rows means no reservation links to load.
            if (ListUtils.IsEmpty(lstCascadeRow))
            {
                return;
            }
            // Gathers the supply document keys for a single cache load.
            List<OriBillInfo> lstOri = new List<OriBillInfo>();
            foreach (DynamicObject cascadeRow in lstCascadeRow)
            {
                // Form id of the row's document.
                string relationFormId = DataEntityExtend.GetDynamicValue<string>(cascadeRow, PLNFormDataProp.RelationFormId_Id);
                // Entry id read from the tree row property set.
                string relationEntryId = DataEntityExtend.GetDynamicValue<string>(cascadeRow, RowTreeEntryPlnPackageProp.RelationEntryId);
                //采购供应类型必须要到预留关系里面去取传递
                if (this.dataMange.IsPurchaseBill(cascadeRow))
                {
                    // Only purchase-type rows are collected; their key also carries the
                    // SupplyEntityKey.
                    OriBillInfo supplyBillInfo = new OriBillInfo(relationFormId,
                        DataEntityExtend.GetDynamicValue<string>(cascadeRow, PLNFormDataProp.RelationInterId),
                        relationEntryId);
                    // The entity key is set on the key object, not passed to the constructor.
                    supplyBillInfo.Entrykey = DataEntityExtend.GetDynamicValue<string>(cascadeRow, PLNFormDataPropertyOriginalValue.SupplyEntityKey);
                    // One key per purchase-type row.
                    lstOri.Add(supplyBillInfo);
                }
            }
            // Loads the reservation links for the collected keys into the cache; the call is made
            // even when no row qualified.
            this.dataMange.GetAllReserveLink(lstOri);
        }

        /// <summary>
        /// 给调整记录赋值
        /// </summary>
        /// <param name="adjRow"></param>
        /// <param name="cascadeRow"></param>
        public void SetAdjRowValue(DynamicObject adjRow, DynamicObject cascadeRow)
        {
            // Identity fields are copied as-is so the entry key (form, inter id, entry id) matches
            // the tree row.
            adjRow[BillEntryPlnPackageProp.ARelationFormId_Id] = cascadeRow[PLNFormDataProp.RelationFormId_Id];
            adjRow[BillEntryPlnPackageProp.ARelationInterId] = cascadeRow[PLNFormDataPropertyOriginalValue.RelationInterId];
            adjRow[BillEntryPlnPackageProp.ARelationEntryId] = cascadeRow[PLNFormDataPropertyOriginalValue.RelationEntryId];
            adjRow[BillEntryPlnPackageProp.ARelationBillNo] = cascadeRow[PLNFormDataPropertyOriginalValue.RelationBillNo];
            adjRow[BillEntryPlnPackageProp.ARelationEntrySeq] = cascadeRow[PLNFormDataPropertyOriginalValue.RelationEntrySeq];
            // Material, unit and base unit drive the unit conversion that ConvertAdjUnitQty
            // applies later.
            adjRow[BillEntryPlnPackageProp.AMaterialId_Id] = cascadeRow[PLNFormDataPropertyOriginalValue.MaterialId_Id];
            adjRow[BillEntryPlnPackageProp.AUnitId_Id] = cascadeRow[RowTreeEntryPlnPackageProp.UnitID_Id];
            adjRow[BillEntryPlnPackageProp.ABaseUnitId_Id] = cascadeRow[RowTreeEntryPlnPackageProp.BaseUnitId_Id];
            #region 数量
            // STK_Inventory rows record reserved quantities and their BaseAdjustQty; other forms
            // record the document quantity and the adjusted business quantity.
            if (StringUtils.EqualsIgnoreCase(DataEntityExtend.GetDynamicValue<string>(cascadeRow, PLNFormDataProp.RelationFormId_Id), FormIdConst.STK_Inventory))
            {
                // Stock rows show the reserved quantity as their original quantity.
                adjRow[BillEntryPlnPackageProp.AQty] = cascadeRow[RowTreeEntryPlnPackageProp.ReserveQty];
                // Reserved base quantity as the original base quantity.
                adjRow[BillEntryPlnPackageProp.ABaseQty] = cascadeRow[RowTreeEntryPlnPackageProp.BaseReserveQty];
                // Left at zero here; ConvertAdjUnitQty fills it from ABaseAdjustQty.
                adjRow[BillEntryPlnPackageProp.AAdjustQty] = 0;
                // Stock rows record the adjusted reservation quantity.
                adjRow[BillEntryPlnPackageProp.ABaseAdjustQty] = DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, RowTreeEntryPlnPackageProp.BaseAdjustQty, 0);
            }
            else
            {
                // Other forms show the document quantity as their original quantity.
                adjRow[BillEntryPlnPackageProp.AQty] = cascadeRow[RowTreeEntryPlnPackageProp.Qty];
                // Document base quantity as the original base quantity.
                adjRow[BillEntryPlnPackageProp.ABaseQty] = cascadeRow[RowTreeEntryPlnPackageProp.BaseQty];
                // Left at zero here; filled later by conversion.
                adjRow[BillEntryPlnPackageProp.AAdjustQty] = 0;
                // Other forms record the adjusted business quantity.
                adjRow[BillEntryPlnPackageProp.ABaseAdjustQty] = DataEntityExtend.GetDynamicValue<decimal>(cascadeRow, RowTreeEntryPlnPackageProp.BaseAdjBizQty, 0);
            }
            #endregion
            // Stock location fields copied from the cascade row.
            adjRow[BillEntryPlnPackageProp.AStockId_Id] = cascadeRow[PLNFormDataPropertyOriginalValue.StockId_Id];
            adjRow[BillEntryPlnPackageProp.AStockLocId_Id] = cascadeRow[PLNFormDataPropertyOriginalValue.StockLocId_Id];
            // Original date and adjusted date are recorded side by side.
            adjRow[BillEntryPlnPackageProp.ADate] = cascadeRow[PLNFormDataPropertyOriginalValue.DsDate];
            adjRow[BillEntryPlnPackageProp.ADsAdjDate] = cascadeRow[PLNFormDataPropertyOriginalValue.DsAdjDate];
            // Plan start date copied here; the date path may overwrite it afterwards.
            adjRow[BillEntryPlnPackageProp.APlanStartDate] = cascadeRow[PLNFormDataPropertyOriginalValue.PlanStartDate];
            // Business organisation from the tree row.
            adjRow[BillEntryPlnPackageProp.ABizOrgId_Id] = cascadeRow[RowTreeEntryPlnPackageProp.BizOrgId];
            // Links the entry back to its tree row; DelDataFromAdjEntry uses this link to remove
            // stale entries.
            adjRow[BillEntryPlnPackageProp.CascadeRowID] = cascadeRow[RowTreeEntryPlnPackageProp.RowId];
            // Supply entity key copied unchanged.
            adjRow[BillEntryPlnPackageProp.ASupplyEntityKey] = cascadeRow[PLNFormDataPropertyOriginalValue.SupplyEntityKey];
            // Ratio fields default to 1; ConvertAdjUnitQty converts them into the entry unit.
            adjRow[BillEntryPlnPackageProp.BaseNumerator] = 1;
            adjRow[BillEntryPlnPackageProp.Denominator] = 1;
            adjRow[BillEntryPlnPackageProp.Basedenominator] = 1;
            // "B" by default; changed to "C" below when the adjusted quantity falls to zero.
            adjRow[BillEntryPlnPackageProp.AdjType] = "B";
            // Auxiliary property from the tree row.
            adjRow[BillEntryPlnPackageProp.AAuxPropId_Id] = cascadeRow[PLNFormDataPropertyOriginalValue.AuxPropId_Id];
            // Example: base 50 adjusted to 0 gives "C"; base 0 with adjusted 0 stays "B", as does
            // any non-zero adjusted quantity.
            if (DataEntityExtend.GetDynamicValue<decimal>(adjRow, BillEntryPlnPackageProp.ABaseQty, 0) != DataEntityExtend.GetDynamicValue<decimal>(adjRow, BillEntryPlnPackageProp.ABaseAdjustQty, 0) && DataEntityExtend.GetDynamicValue<decimal>(adjRow, BillEntryPlnPackageProp.ABaseAdjustQty, 0) == 0)
            {
                // Set only in the zero-adjusted case described above.
                adjRow[BillEntryPlnPackageProp.AdjType] = "C";
            }
            //其它日期的值不填写,
            long reserveId = DataEntityExtend.GetDynamicValue<long>(cascadeRow, RowTreeEntryPlnPackageProp.ReserveID);
            // DemandBillInfo is filled only when the row's reservation link is in the cache.
            ReserveLinkView linkView = this.dataMange.GetReserveLinkViewFromCache(reserveId);
            // Without a cached link the field stays empty.
            if (linkView != null)
            {
                // Looks up the source side of the link.
                ReserveQueryBillInfo supplyBillInfo = new ReserveQueryBillInfo(linkView.SrcFormID_Id,
                    linkView.SrcInterID, linkView.SrcEntryID, true, "");
                // Cached data of the link's source entry.
                DynamicObject supplyBill = this.dataMange.GetBillDataFromCache(supplyBillInfo);
                // Written as the link's source bill number, then "/", then the source entry's
                // sequence.
                adjRow[BillEntryPlnPackageProp.DemandBillInfo] = linkView.SrcBillNo + "/" + DataEntityExtend.GetDynamicValue<string>(supplyBill, PLNFormDataPropertyOriginalValue.RelationEntrySeq);
            }
        }

        /// <summary>
        /// 同步生产用料清单/委外用料清单的调整记录
        /// </summary>
        /// <param name="currentUpdateRow">当前调整的行</param>
        /// <param name="lstAdjRows">级联调整的行</param>
        public void SysAdjPPbom(DynamicObject currentUpdateRow, List<DynamicObject> lstAdjRows)
        {
            // The reservation link of the edited row itself, not of the rows below it.
            long reserveId = DataEntityExtend.GetDynamicValue<long>(currentUpdateRow, RowTreeEntryPlnPackageProp.ReserveID);
            // May be null when the link is not cached.
            ReserveLinkView linkView = this.dataMange.GetReserveLinkViewFromCache(reserveId);
            // Runs even without a link; then only entries tied to the cascade rows are removed.
            this.DelDataFromAdjEntry(lstAdjRows, linkView);
            // A material list entry is added only when the link's demand form is one of the
            // dicPPbomMap values.
            if (linkView != null && this.dicPPbomMap.Values.Contains(linkView.DemandFormID_Id))
            {
                // Key of the material list line that the link points at.
                ReserveQueryBillInfo ppbomBillInfo = new ReserveQueryBillInfo(new OriBillInfo(linkView.DemandFormID_Id, linkView.DemandInterID, linkView.DemandEntryID), true, "");
                // Cached material list line data used for every field of the new entry.
                DynamicObject ppbomData = this.dataMange.GetBillDataFromCache(ppbomBillInfo);
                // The entry is appended to the same collection that SyncAdjEntryData fills later.
                DynamicObjectCollection adjustObjc = this._view.Model.DataObject["AdjEntity"] as DynamicObjectCollection;
                // Builds the entry with the recomputed quantity and ratio.
                DynamicObject adjRow = this.CreatePPbomAdjRow(currentUpdateRow, ppbomData, linkView);
                //数量有变化时才记录调整
                if (DataEntityExtend.GetDynamicValue<decimal>(adjRow, BillEntryPlnPackageProp.ABaseQty, 0) != DataEntityExtend.GetDynamicValue<decimal>(adjRow, BillEntryPlnPackageProp.ABaseAdjustQty, 0))
                {
                    // Added only when the recomputed base quantity differs from the original, so
                    // an unchanged line leaves no entry.
                    adjustObjc.Add(adjRow);
                }
            }
        }

        /// <summary>
        /// 生成用料清单的调整记录行
        /// </summary>
        /// <param name="currentUpdateRow"></param>
        /// <param name="ppbomData">用料清单数据</param>
        /// <param name="linkView"></param>
        /// <returns></returns>
        public DynamicObject CreatePPbomAdjRow(DynamicObject currentUpdateRow, DynamicObject ppbomData, ReserveLinkView linkView)
        {
            // Used only for its row type; the caller decides whether the entry is added.
            DynamicObjectCollection adjustObjc = this._view.Model.DataObject["AdjEntity"] as DynamicObjectCollection;
            // A new, empty entry of the collection's row type.
            DynamicObject adjRow = new DynamicObject(adjustObjc.DynamicCollectionItemPropertyType);
            // Type "B" is fixed for material list entries; the zero-quantity "C" rule of
            // SetAdjRowValue is not applied here.
            adjRow[BillEntryPlnPackageProp.AdjType] = "B";
            // Values come from the cached material list data by literal property name rather than
            // from the tree row.
            adjRow[BillEntryPlnPackageProp.ARelationFormId_Id] = ppbomData["RelationFormId_Id"];
            adjRow[BillEntryPlnPackageProp.ARelationInterId] = ppbomData["RelationInterId"];
            adjRow[BillEntryPlnPackageProp.ARelationEntryId] = ppbomData["RelationEntryId"];
            adjRow[BillEntryPlnPackageProp.ARelationBillNo] = ppbomData["RelationBillNo"];
            adjRow[BillEntryPlnPackageProp.ARelationEntrySeq] = ppbomData["RelationEntrySeq"];
            adjRow[BillEntryPlnPackageProp.AMaterialId_Id] = ppbomData["MaterialId_Id"];
            adjRow[BillEntryPlnPackageProp.AUnitId_Id] = ppbomData["UnitId_Id"];
            adjRow[BillEntryPlnPackageProp.ABaseUnitId_Id] = ppbomData["BaseUnitID_Id"];
            // Original quantities of the material list line.
            adjRow[BillEntryPlnPackageProp.AQty] = ppbomData["Qty"];
            adjRow[BillEntryPlnPackageProp.ABaseQty] = ppbomData["BaseQty"];
            // Zero placeholders; SetPPbomAdjQty writes the base adjusted quantity just below.
            adjRow[BillEntryPlnPackageProp.AAdjustQty] = 0;
            adjRow[BillEntryPlnPackageProp.ABaseAdjustQty] = 0;
            // Original, adjusted and plan start dates all take the line's DemandDate.
            adjRow[BillEntryPlnPackageProp.ADate] = ppbomData["DemandDate"];
            adjRow[BillEntryPlnPackageProp.ADsAdjDate] = ppbomData["DemandDate"];
            adjRow[BillEntryPlnPackageProp.APlanStartDate] = ppbomData["DemandDate"];
            // Organisation of the material list line's demand.
            adjRow[BillEntryPlnPackageProp.ABizOrgId_Id] = ppbomData["DemandOrgId_Id"];
            // Points to the edited tree row, so the next edit of that row removes this entry
            // through DelDataFromAdjEntry.
            adjRow[BillEntryPlnPackageProp.CascadeRowID] = currentUpdateRow[RowTreeEntryPlnPackageProp.RowId];
            // Material list entries carry no supply entity key.
            adjRow[BillEntryPlnPackageProp.ASupplyEntityKey] = string.Empty;
            // Fills ABaseAdjustQty and the base numerator and denominator.
            this.SetPPbomAdjQty(currentUpdateRow, ppbomData, adjRow);
            // DemandBillInfo is filled only when a link is given.
            if (linkView != null)
            {
                // Source side of the link.
                ReserveQueryBillInfo supplyBillInfo = new ReserveQueryBillInfo(linkView.SrcFormID_Id,
                    linkView.SrcInterID, linkView.SrcEntryID, true, "");
                // Cached source entry.
                DynamicObject supplyBill = this.dataMange.GetBillDataFromCache(supplyBillInfo);
                // Same format as in SetAdjRowValue: source bill number, "/", source entry
                // sequence.
                adjRow[BillEntryPlnPackageProp.DemandBillInfo] = linkView.SrcBillNo + "/" + DataEntityExtend.GetDynamicValue<string>(supplyBill, PLNFormDataPropertyOriginalValue.RelationEntrySeq);
            }
            // Returned even when its quantity is unchanged; SysAdjPPbom decides whether to add it.
            return adjRow;
        }

        /// <summary>
        /// 计算用料清单调整后的数量及分子分母
        /// </summary>
        /// <param name="currentUpdateRow"></param>
        /// <param name="ppbomData"></param>
        /// <param name="adjRow"></param>
        public void SetPPbomAdjQty(DynamicObject currentUpdateRow, DynamicObject ppbomData, DynamicObject adjRow)
        {
            // Rows sharing this ReserveID contribute to the material list line's new quantity.
            long reserveId = DataEntityExtend.GetDynamicValue<long>(currentUpdateRow, RowTreeEntryPlnPackageProp.ReserveID);
            // Locates the parent row whose new quantity forms the denominator.
            string parentRowId = DataEntityExtend.GetDynamicValue<string>(currentUpdateRow, RowTreeEntryPlnPackageProp.ParentRowId);
            // The whole tree is searched for both the parent and the same-reserve rows.
            DynamicObjectCollection objcTreeData = this._view.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            //父级需求行
            DynamicObject parentRow = objcTreeData.FirstOrDefault(p => DataEntityExtend.GetDynamicValue<string>(p, RowTreeEntryPlnPackageProp.RowId).Equals(parentRowId));
            // Parent's new base = BaseQty + (BaseAdjustQty − BaseReserveQty). Example: 100 + (120
            // − 100) = 120.
            decimal parentBaseQty = DataEntityExtend.GetDynamicValue<decimal>(parentRow, PLNFormDataPropertyOriginalValue.BaseQty, 0);
            decimal parentNewBaseQty = parentBaseQty + (DataEntityExtend.GetDynamicValue<decimal>(parentRow, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0) - DataEntityExtend.GetDynamicValue<decimal>(parentRow, PLNFormDataPropertyOriginalValue.BaseReserveQty, 0));
            //相同预留关系的供应行
            List<DynamicObject> lstSameReserve = objcTreeData.Where(p => DataEntityExtend.GetDynamicValue<long>(p, RowTreeEntryPlnPackageProp.ReserveID).Equals(reserveId)).ToList();
            // Material list new base = BaseQty + (sum of adjusted − sum of reserved) over every
            // tree row with this ReserveID. Example: 200 + (240 − 200) = 240.
            decimal sumBaseAdjustQty = lstSameReserve.Sum(p => DataEntityExtend.GetDynamicValue<decimal>(p, PLNFormDataPropertyOriginalValue.BaseAdjustQty, 0));
            // Reserved total over the same rows.
            decimal sumBaseReserveQty = lstSameReserve.Sum(p => DataEntityExtend.GetDynamicValue<decimal>(p, PLNFormDataPropertyOriginalValue.BaseReserveQty, 0));
            // Original base quantity of the material list line.
            decimal ppbomBaseQty = DataEntityExtend.GetDynamicValue<decimal>(ppbomData, "BaseQty", 0);
            // Only the net change of the same-reserve rows shifts the line's quantity.
            decimal ppbomNewBaseQty = ppbomBaseQty + (sumBaseAdjustQty - sumBaseReserveQty);
            //损耗率计算方式
            Enu_ScrapRateType scrapRateType = this.dataMange.GetScrapRateType(DataEntityExtend.GetDynamicValue<long>(ppbomData, "DemandOrgId_Id"));
            // Scrap rate in percent, zero when empty.
            decimal scrapRate = DataEntityExtend.GetDynamicValue<decimal>(ppbomData, "ScrapRate", 0);
            // Multiplier applied to the parent quantity in the denominator.
            decimal scrapFactor = 1;
            // The org's scrap-rate type picks the factor: yield type gives 1 − rate/100, otherwise
            // 1 + rate/100. Example: rate 5 gives 0.95 or 1.05.
            if (scrapRateType == Enu_ScrapRateType.Yield)
            {
                // Yield-type factor.
                scrapFactor = 1 - scrapRate / 100;
            }
            else
            {
                // Factor for every other scrap-rate type.
                scrapFactor = 1 + scrapRate / 100;
            }
            // Numerator excludes the fixed scrap; denominator = parent new base × scrap factor ×
            // SupRate / 100. Example: 240 − 0 over 120 × 1 × 100 / 100, i.e. 240 over 120.
            decimal numerator = ppbomNewBaseQty - DataEntityExtend.GetDynamicValue<decimal>(ppbomData, "BaseFixScrapQty", 0);
            // SupRate defaults to 0 when empty, which makes the denominator zero.
            decimal denominator = parentNewBaseQty * scrapFactor * DataEntityExtend.GetDynamicValue<decimal>(ppbomData, "SupRate", 0) / 100;
            // Default numerator if the service leaves it unchanged.
            long baseNumerator = 1;
            // Default denominator if the service leaves it unchanged.
            long baseDenominator = 1;
            // The two out values from GetDecimalGcb become the stored base numerator and base
            // denominator.
            MFGServiceHelper.GetDecimalGcb(this._view.Context, numerator, denominator, out baseNumerator, out baseDenominator);
            // The entry records the new total, not the delta.
            adjRow[BillEntryPlnPackageProp.ABaseAdjustQty] = ppbomNewBaseQty;
            // Stored as decimal; ConvertAdjUnitQty later converts it into the Numerator field.
            adjRow[BillEntryPlnPackageProp.BaseNumerator] = (decimal)baseNumerator;
            // Converted later into the Denominator field.
            adjRow[BillEntryPlnPackageProp.Basedenominator] = (decimal)baseDenominator;
        }

        /// <summary>
        /// 删除调整记录中已存在的级联行及用料清单行
        /// </summary>
        /// <param name="lstCascadeRows"></param>
        /// <param name="linkView"></param>
        public void DelDataFromAdjEntry(List<DynamicObject> lstCascadeRows, ReserveLinkView linkView)
        {
            // Nothing to remove when there are no cascade rows.
            if (ListUtils.IsEmpty(lstCascadeRows))
            {
                return;
            }
            // Existing adjustment entries on the view.
            DynamicObjectCollection adjustObjc = this._view.Model.DataObject["AdjEntity"] as DynamicObjectCollection;
            // Nothing to remove from an empty collection.
            if (ListUtils.IsEmpty(adjustObjc))
            {
                return;
            }
            // RowIds of the cascade rows, compared with each entry's CascadeRowID.
            List<string> lstRowId = lstCascadeRows.Select(p => DataEntityExtend.GetDynamicValue<string>(p, RowTreeEntryPlnPackageProp.RowId)).ToList();
            // Matching entries are gathered first and removed after the scan.
            List<DynamicObject> lstDelete = new List<DynamicObject>();
            // An entry is removed when it was built from one of the cascade rows, or when it
            // refers to the same material list demand line as the link.
            foreach (DynamicObject adjRow in adjustObjc)
            {
                // The tree row this entry was built from.
                string cascadeRowId = DataEntityExtend.GetDynamicValue<string>(adjRow, BillEntryPlnPackageProp.CascadeRowID);
                // Entry built from one of the cascade rows.
                if (lstRowId.Contains(cascadeRowId))
                {
                    // Marked for removal.
                    lstDelete.Add(adjRow);
                }
                else if (linkView != null && this.dicPPbomMap.Values.Contains(linkView.DemandFormID_Id)
                    && DataEntityExtend.GetDynamicValue<string>(adjRow, BillEntryPlnPackageProp.ARelationFormId_Id).Equals(linkView.DemandFormID_Id)
                    && DataEntityExtend.GetDynamicValue<string>(adjRow, BillEntryPlnPackageProp.ARelationInterId).Equals(linkView.DemandInterID)
                    && DataEntityExtend.GetDynamicValue<string>(adjRow, BillEntryPlnPackageProp.ARelationEntryId).Equals(linkView.DemandEntryID))
                {
                    // Entry for the same material list demand line as the link.
                    lstDelete.Add(adjRow);
                }
            }
            // No matches leave the collection untouched.
            if (ListUtils.IsEmpty(lstDelete))
            {
                // Returns before the removal loop.
                return;
            }
            // Removal happens after the scan because changing the collection inside its own
            // foreach would invalidate the enumeration.
            foreach (DynamicObject d in lstDelete)
            {
                // Each marked entry is removed from the view's collection.
                adjustObjc.Remove(d);
            }
        }
        #endregion
        #region sync cascade subrequest/purchaser
        /// <summary>
        /// 级联调整采购订单，委外申请单
        /// </summary>
        public List<DynamicObject> SynEditSubOrderAdjBizQty(DynamicObjectCollection cascadeEntryData, ref List<DynamicObject> lstAdjRows)
        {
            // Sub-request rows and their recomputed children; a row can be added more than once
            // when several purchase orders point to it.
            List<DynamicObject> lstSub = new List<DynamicObject>();
            // No cascade rows means nothing to sync.
            if (ListUtils.IsEmpty(lstAdjRows))
            {
                // Returns an empty list.
                return lstSub;
            }
            // Only the rows already collected by the quantity cascade are checked.
            foreach (DynamicObject objRowData in lstAdjRows)
            {

                // Only PUR_PurchaseOrder rows can lead to a sub-request.
                if (!StringUtils.EqualsIgnoreCase(DataEntityExtend.GetDynamicValue<string>(objRowData, PLNFormDataProp.RelationFormId_Id), FormIdConst.PUR_PurchaseOrder))
                {
                    // Skips rows of any other form.
                    continue;
                }
                // The purchase order's SrcEntryId identifies the sub-request entry it came from.
                long subReqId = DataEntityExtend.GetDynamicValue<long>(objRowData, RowTreeEntryPlnPackageProp.SrcEntryId);
                // No source entry means no sub-request to update.
                if (subReqId <= 0)
                {
                    // Skips this purchase order.
                    continue;
                }
                // Matching sub-request rows must share the purchase order's parent row.
                string parentRowId = DataEntityExtend.GetDynamicValue<string>(objRowData, RowTreeEntryPlnPackageProp.ParentRowId);
                // The whole tree is scanned for the matching sub-request rows.
                foreach (DynamicObject parentRow in cascadeEntryData)
                {
                    string RelationFormId_Id = DataEntityExtend.GetDynamicValue<string>(parentRow, PLNFormDataProp.RelationFormId_Id);
                    string parentRowId2 = DataEntityExtend.GetDynamicValue<string>(parentRow, RowTreeEntryPlnPackageProp.ParentRowId);
                    // Match: SUB_SUBREQORDER row, same ParentRowId, and RelationEntryId equal to
                    // the purchase order's SrcEntryId.
                    if (StringUtils.EqualsIgnoreCase(RelationFormId_Id, FormIdConst.SUB_SUBREQORDER) && parentRowId2.Equals(parentRowId) && DataEntityExtend.GetDynamicValue<long>(parentRow, RowTreeEntryPlnPackageProp.RelationEntryId) == subReqId)
                    {
                        // The delta includes the sub-request's own change plus its matching
                        // purchase orders' changes.
                        decimal baseAdjQty = this.GetBillAdjSubQty(parentRow);
                        // Original base quantity of the sub-request.
                        decimal baseSubortderQty = DataEntityExtend.GetDynamicValue<decimal>(parentRow, PLNFormDataPropertyOriginalValue.BaseQty, 0);
                        // Unlike SynEditAdjBizQty, no yield rate is applied: new business base =
                        // BaseQty + delta.
                        parentRow[PLNFormDataPropertyOriginalValue.BaseAdjBizQty] = baseSubortderQty + baseAdjQty;
                        // Each matched sub-request row is returned for merging and conversion.
                        lstSub.Add(parentRow);
                    }
                }
            }
            //最后更新批量更新下一层,采购订单只会显示下一层带出的采购订单。
            if (!ListUtils.IsEmpty(lstSub))
            {
                // Rows changed one level below each sub-request.
                List<DynamicObject> lstUpdateChild = new List<DynamicObject>();
                // Every matched sub-request row is expanded to its next level.
                foreach (DynamicObject s in lstSub)
                {
                    // Recomputes the children of each sub-request from its new business quantity.
                    var childData = UpdateSubOrderNextLevelSupply(s);
                    // Sub-request rows without changed children add nothing.
                    if (!ListUtils.IsEmpty(childData))
                    {
                        // Collected first, merged into lstSub below.
                        lstUpdateChild.AddRange(childData);
                    }
                }
                // Children are merged into the result without repeating rows.
                foreach (DynamicObject u in lstUpdateChild)
                {
                    // Skips rows already in the result.
                    if (!lstSub.Contains(u))
                    {
                        lstSub.Add(u);
                    }
                }
            }
            // Matched sub-requests plus their changed descendants.
            return lstSub;
        }

        /// <summary>
        /// 委外申请单/采购订单数量变更时，更新下一层需求的预留信息。替换UpdateRealSupplyGroupRow.
        /// 比如：委外申请单的单数变更后，要考虑"委外需求单"及已下达的委外订单，无需考虑"销售订单"或"已创建未下达"
        /// </summary>
        /// <param name="objRowData"></param>
        /// <returns></returns>
        public List<DynamicObject> UpdateSubOrderNextLevelSupply(DynamicObject objRowData)
        {
            // Works from the row's adjusted business quantity (BaseAdjBizQty) rather than its
            // adjusted reservation quantity, and returns every row the recursion changed.
            List<DynamicObject> lstUpdate = new List<DynamicObject>();
            //界面上的调整数量.
            decimal baseAdjQty = DataEntityExtend.GetDynamicValue<decimal>(objRowData, PLNFormDataProp.BaseAdjBizQty, 0);
            //需求这一行的行id
            string rowId = DataEntityExtend.GetDynamicValue<string>(objRowData, RowTreeEntryPlnPackageProp.RowId);
            //获取下一层的数据
            var childData = GetNextLevelChildData(rowId);
            // A row without children changes nothing further.
            if (ListUtils.IsEmpty(childData))
            {
                // Empty result.
                return lstUpdate;
            }
            //这地方不能过滤掉仓库出库的，(库存)现存量预留数据在
            var realSupply = childData.ToList();
            // Every child is grouped by ReserveID, stock reservation rows included; there is no
            // separate same-reserve step here.
            if (!ListUtils.IsEmpty(realSupply))
            {
                //按预留关系分组
                var grpChilds = childData.GroupBy(p => DataEntityExtend.GetDynamicValue<long>(p, RowTreeEntryPlnPackageProp.ReserveID));
                //假供应 
                foreach (var c in grpChilds)
                {
                    // Reservation link id of the group.
                    long reserveLinkId = c.Key;
                    // Looked up in the cache; links that were never loaded are not found.
                    var reserveLinkView = this.dataMange.GetReserveLinkViewFromCache(reserveLinkId);
                    // A missing link stops the loop with an error; groups already handled keep
                    // their changes.
                    if (reserveLinkView == null)
                    {
                        //未必能缓存到，这个场景
                        this._view.ShowErrMessage(ResManager.LoadKDString("构建级联调整的预留关系己不存在，无法进行级联变更，请刷新！", "015098000037241", SubSystemType.MFG));
                        // Returns the rows changed so far.
                        return lstUpdate;
                    }
                    // Converts the business quantity into the child need through the link, using
                    // the row's yield rate (100 when empty).
                    decimal realBaseAdjQty = ReserveLinkServiceHelper.GetParentExpandNeedQty(this._view.Context, baseAdjQty, reserveLinkView, DataEntityExtend.GetDynamicValue<decimal>(objRowData, PLNFormDataProp.YieldRate, 100));
                    //仅存在固定损耗的情况下，所有供应行的生成数量为0
                    if (realBaseAdjQty == reserveLinkView.BaseFixScrapQty &&
                        reserveLinkView.BaseFixScrapQty > 0)
                    {
                        // Only fixed scrap remains, so nothing is distributed.
                        realBaseAdjQty = 0;
                    }
                    //计算下级行的保存调整数量
                    this.UpdateRealSupplyRow(realBaseAdjQty, c.ToList(), ref lstUpdate);
                }

            }
            // Every row visited by the recursion.
            return lstUpdate;
        }
        #endregion
        #region sync attribute/date
        /// <summary>
        /// 级联需求单据日期逻辑
        /// </summary>
        public virtual void CascadeUpdateBillDate(int rowIndex)
        {
            // Rows whose date changed, in visiting order.
            List<DynamicObject> lstAdjRows = new List<DynamicObject>();
            // Tree rows of the view.
            DynamicObjectCollection objcTreeData = this._view.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            // rowIndex is used directly as the grid index.
            DynamicObject objRowData = objcTreeData[rowIndex];
            // Collects the edited row and every descendant whose date was changed.
            this.CascadeUpdateBillDate(objRowData, ref lstAdjRows);
            //保存调整记录
            if (!ListUtils.IsEmpty(lstAdjRows))
            {
                // Entries already on the view are updated in place rather than duplicated.
                var adjRowData = this._view.Model.DataObject["AdjEntity"] as DynamicObjectCollection;
                // Lookup of existing entries by form, inter id and entry id.
                Dictionary<string, DynamicObject> dicAdjustData = new Dictionary<string, DynamicObject>();
                // With no existing entries the lookup stays empty and every row creates a new
                // entry.
                if (!ListUtils.IsEmpty(adjRowData))
                {
                    // Key format "form||inter||entry"; ToDictionary throws if two existing entries
                    // share a key, so entries must be unique per document line.
                    dicAdjustData = adjRowData.ToDictionary(p => string.Format(keyFormt, DataEntityExtend.GetDynamicValue<string>(p, BillEntryPlnPackageProp.ARelationFormId_Id),
                    DataEntityExtend.GetDynamicValue<string>(p, BillEntryPlnPackageProp.ARelationInterId),
                    DataEntityExtend.GetDynamicValue<string>(p, BillEntryPlnPackageProp.ARelationEntryId)));
                }
                // Each changed row either updates the matching entry's dates or appends a new
                // entry.
                foreach (DynamicObject cascadeRow in lstAdjRows)
                {
                    // Also registers new entries in the lookup, so later rows for the same line
                    // merge into them.
                    this.CreateOrUpdateAdjRowDate(cascadeRow, adjRowData, dicAdjustData);
                }
                // Converts every entry, not only the ones touched here.
                ConvertAdjUnitQty(adjRowData.ToList());
                // Removes entries whose MO, sub-request or material list document the service
                // reports as finished.
                this.RemoveFinishMoEntry(adjRowData);
                // Renumbers Seq after additions and removals.
                this.RebuildAdjEntrySeq();
                // Loads lookup objects for all entries.
                DBServiceHelper.LoadReferenceObject(this._view.Context, adjRowData.ToArray(), adjRowData.DynamicCollectionItemPropertyType, false);
            }
        }
        /// <summary>
        /// Same as the single-row date cascade, but for several top rows, with one shared lookup of
        /// existing entries.
        /// </summary>
        public virtual void CascadeUpdateBillDate(List<DynamicObject> topDemandRow)
        {
            // No top rows means no work.
            if (ListUtils.IsEmpty(topDemandRow))
            {
                // Returns without touching the adjustment entries.
                return;
            }
            // Shared across all top rows and never cleared, so rows from earlier top rows are
            // merged again on later iterations; the lookup turns those repeats into updates.
            List<DynamicObject> lstAdjRows = new List<DynamicObject>();
            // Adjustment entries of the view.
            var adjRowData = this._view.Model.DataObject["AdjEntity"] as DynamicObjectCollection;
            // One shared lookup for all top rows.
            Dictionary<string, DynamicObject> dicAdjustData = new Dictionary<string, DynamicObject>();
            // Built only when entries already exist.
            if (!ListUtils.IsEmpty(adjRowData))
            {
                // Same key format as keyFormt; duplicate keys among existing entries make
                // ToDictionary throw.
                dicAdjustData = adjRowData.ToDictionary(p => string.Format(keyFormt, DataEntityExtend.GetDynamicValue<string>(p, BillEntryPlnPackageProp.ARelationFormId_Id),
                DataEntityExtend.GetDynamicValue<string>(p, BillEntryPlnPackageProp.ARelationInterId),
                DataEntityExtend.GetDynamicValue<string>(p, BillEntryPlnPackageProp.ARelationEntryId)));
            }
            // Set once any top row produced a change; gates the post-processing below.
            bool isAdj = false;
            // Top rows are cascaded one after another.
            foreach (var objRowData in topDemandRow)
            {
                // Appends this top row's changed rows to the shared list.
                this.CascadeUpdateBillDate(objRowData, ref lstAdjRows);
                // The list is cumulative, so it is non-empty once any top row has changed
                // something.
                if (!ListUtils.IsEmpty(lstAdjRows))
                {
                    // Marks that post-processing is needed.
                    isAdj = true;
                    // Merges every row collected so far into the entries.
                    foreach (DynamicObject cascadeRow in lstAdjRows)
                    {
                        // Same merge as in the single-row overload.
                        this.CreateOrUpdateAdjRowDate(cascadeRow, adjRowData, dicAdjustData);
                    }
                }
            }
            // Post-processing runs only when something changed and at least one entry exists.
            if (!ListUtils.IsEmpty(adjRowData) && isAdj)
            {
                // Same conversion, removal, renumbering and loading order as the single-row
                // overload.
                ConvertAdjUnitQty(adjRowData.ToList());
                // Removes entries for finished documents.
                this.RemoveFinishMoEntry(adjRowData);
                // Renumbers Seq from 1.
                this.RebuildAdjEntrySeq();
                // Loads lookup objects for all entries.
                DBServiceHelper.LoadReferenceObject(this._view.Context, adjRowData.ToArray(), adjRowData.DynamicCollectionItemPropertyType, false);
            }
        }
        /// <summary>
        /// 供应单已经存在依赖关系的生产订单、已下达委外订单，则无需生成调整单(目前与需求单关联无关联关系时，供应单对订单的处理以及与需求订单有关联关系时，供应单对订单的处理保持一致)
        /// </summary>
        /// <param name="adjustEntryData"></param>
        private void RemoveFinishMoEntry(DynamicObjectCollection adjustEntryData)
        {
            // Nothing to filter on an empty collection.
            if (ListUtils.IsEmpty(adjustEntryData))
            {
                // Returns before calling the service.
                return;
            }
            // MO and SUB_SUBREQORDER entries are collected by entry id, ignoring ids of zero or
            // less.
            List<long> existMoEntryId = adjustEntryData.Where(x => StringUtils.EqualsIgnoreCase(x.GetDynamicObjectItemValue<string>(BillEntryPlnPackageProp.ARelationFormId_Id, null), FormIdConst.PRD_MO) && x.GetDynamicObjectItemValue(BillEntryPlnPackageProp.ARelationEntryId, 0L) > 0).Select(n => n.GetDynamicObjectItemValue(BillEntryPlnPackageProp.ARelationEntryId, 0L)).ToList();
            // Same rule for sub-request entries.
            List<long> existSubEntryId = adjustEntryData.Where(x => StringUtils.EqualsIgnoreCase(x.GetDynamicObjectItemValue<string>(BillEntryPlnPackageProp.ARelationFormId_Id, null), FormIdConst.SUB_SUBREQORDER) && x.GetDynamicObjectItemValue(BillEntryPlnPackageProp.ARelationEntryId, 0L) > 0).Select(n => n.GetDynamicObjectItemValue(BillEntryPlnPackageProp.ARelationEntryId, 0L)).ToList();

            // PRD_PPBOM and SUB_PPBOM entries are collected by inter id, excluding entries of
            // AdjType "A".
            List<long> existppbomOrder = adjustEntryData.Where(x => StringUtils.EqualsIgnoreCase(x.GetDynamicObjectItemValue<string>(BillEntryPlnPackageProp.ARelationFormId_Id, null), FormIdConst.PRD_PPBOM) && x.GetDynamicObjectItemValue(BillEntryPlnPackageProp.ARelationInterId, 0L) > 0 && !StringUtils.EqualsIgnoreCase(x.GetDynamicObjectItemValue<string>(BillEntryPlnPackageProp.AdjType, null), "A")).Select(n => n.GetDynamicObjectItemValue(BillEntryPlnPackageProp.ARelationInterId, 0L)).ToList();
            // Same rule for the SUB_PPBOM form.
            List<long> exitsubppbomOrder = adjustEntryData.Where(x => StringUtils.EqualsIgnoreCase(x.GetDynamicObjectItemValue<string>(BillEntryPlnPackageProp.ARelationFormId_Id, null), FormIdConst.SUB_PPBOM) && x.GetDynamicObjectItemValue(BillEntryPlnPackageProp.ARelationInterId, 0L) > 0 && !StringUtils.EqualsIgnoreCase(x.GetDynamicObjectItemValue<string>(BillEntryPlnPackageProp.AdjType, null), "A")).Select(n => n.GetDynamicObjectItemValue(BillEntryPlnPackageProp.ARelationInterId, 0L)).ToList();

            // The service returns rows with FORMID and ENTRYID columns that identify the documents
            // to drop.
            List<DynamicObject> finishmo = CascadeAdjustServiceHelper.GetFinishMoOrSubEntryId(existMoEntryId, existSubEntryId, existppbomOrder, exitsubppbomOrder, this._view.Context);
            // No finished documents leaves all entries in place.
            if (ListUtils.IsEmpty(finishmo))
            {
                // Returns with the collection unchanged.
                return;
            }
            // Keyed "FORMID|ENTRYID"; repeated keys collapse to their first row.
            Dictionary<string, DynamicObject> finfishDic = finishmo.GroupBy(x => string.Format("{0}|{1}", DataEntityExtend.GetDynamicValue<string>(x, "FORMID"), DataEntityExtend.GetDynamicValue<string>(x, "ENTRYID"))).ToDictionary(x => x.Key, v => v.FirstOrDefault());
            // Walks backwards so that removing an entry does not shift the indexes still to be
            // visited.
            for (int i = adjustEntryData.Count - 1; i >= 0; i--)
            {
                // Entry at the current index.
                DynamicObject curr = adjustEntryData[i];
                // Form id of the entry decides how its key is built.
                string ARelationFormId_Id = curr.GetDynamicObjectItemValue<string>(BillEntryPlnPackageProp.ARelationFormId_Id, null);
                // Empty key for other forms, so such entries are never removed here.
                string key = string.Empty;
                // Material list entries are matched by inter id, the same id used when they were
                // collected above.
                if (StringUtils.EqualsIgnoreCase(ARelationFormId_Id, FormIdConst.PRD_PPBOM)
                    || StringUtils.EqualsIgnoreCase(ARelationFormId_Id, FormIdConst.SUB_PPBOM))
                {
                    // The inter id is used, despite the variable's name.
                    long ARelationEntryId = curr.GetDynamicObjectItemValue(BillEntryPlnPackageProp.ARelationInterId, 0L);
                    // Key in the "form|id" shape returned by the service.
                    key = string.Format("{0}|{1}", ARelationFormId_Id, ARelationEntryId);
                }
                else if (StringUtils.EqualsIgnoreCase(ARelationFormId_Id, FormIdConst.PRD_MO) || StringUtils.EqualsIgnoreCase(ARelationFormId_Id, FormIdConst.SUB_SUBREQORDER))
                {
                    // Entry id of the MO or sub-request line.
                    long ARelationEntryId = curr.GetDynamicObjectItemValue(BillEntryPlnPackageProp.ARelationEntryId, 0L);
                    // Same key shape as the service result.
                    key = string.Format("{0}|{1}", ARelationFormId_Id, ARelationEntryId);
                }
                // Entries of other forms keep the empty key and are left alone.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(key))
                {
                    DynamicObject findData = null;
                    // Only the presence of the key matters; the found row itself is not used.
                    if (finfishDic.TryGetValue(key, out findData))
                    {
                        // Removing at the current index is safe during the reverse walk.
                        adjustEntryData.Remove(curr);
                    }
                }
            }

        }
        /// <summary>
        /// 生成或者修改调整行数据 
        /// </summary>
        /// <param name="cascadeRow"></param>
        /// <param name="adjEntryData"></param>
        /// <param name="dicAdjustData"></param>
        public DynamicObject CreateOrUpdateAdjRowDate(DynamicObject cascadeRow, DynamicObjectCollection adjEntryData, Dictionary<string, DynamicObject> dicAdjustData)
        {
            // Returned as null for excluded forms.
            DynamicObject adjRow = null;
            // Form id of the cascade row decides both the skip and the key.
            string relationFormId = DataEntityExtend.GetDynamicValue<string>(cascadeRow, PLNFormDataProp.RelationFormId_Id);
            // Stock forms in lstNotAdjFormId never get a date entry.
            if (this.lstNotAdjFormId.Contains(relationFormId))
            {
                // Returns null without touching the entries or the lookup.
                return adjRow;
            }
            // Inter id and entry id read from the tree row property set.
            string relationInterId = DataEntityExtend.GetDynamicValue<string>(cascadeRow, RowTreeEntryPlnPackageProp.RelationInterId);
            string relationEntryId = DataEntityExtend.GetDynamicValue<string>(cascadeRow, RowTreeEntryPlnPackageProp.RelationEntryId);
            // Same "form||inter||entry" key as the lookup built by the callers.
            string key = string.Format(keyFormt, relationFormId, relationInterId, relationEntryId);
            //有就修改，没有就新增
            if (dicAdjustData.TryGetValue(key, out adjRow))
            {
                // The new date replaces the recorded one only if it is earlier, or if the recorded
                // date is on or before today and the new one is on or after today. Example with
                // today as day 10: recorded 12 and new 11 replaces; recorded 8 and new 15
                // replaces; recorded 12 and new 15 keeps 12.
                DateTime dateTime = DataEntityExtend.GetDynamicValue<DateTime>(cascadeRow, RowTreeEntryPlnPackageProp.DsAdjDate);
                // The date currently recorded on the existing entry.
                DateTime oldDateTime = DataEntityExtend.GetDynamicValue<DateTime>(adjRow, BillEntryPlnPackageProp.ADsAdjDate);
                // Compares against the date part of the server time captured in the constructor.
                if (dateTime < oldDateTime || (oldDateTime <= this.sysDateTime.Date && dateTime >= this.sysDateTime.Date))
                {
                    // The entry keeps the earliest qualifying adjusted date.
                    adjRow[BillEntryPlnPackageProp.ADsAdjDate] = dateTime;
                    // Plan start is copied only for dicPPbomMap key forms and PLN_REQUIREMENTORDER
                    // rows.
                    if (this.dicPPbomMap.Keys.Contains(relationFormId) || StringUtils.EqualsIgnoreCase(relationFormId, FormIdConst.PLN_REQUIREMENTORDER))
                    {
                        // Plan start computed on the tree row by CalPlanStartDate.
                        adjRow[BillEntryPlnPackageProp.APlanStartDate] = DataEntityExtend.GetDynamicValue<DateTime>(cascadeRow, RowTreeEntryPlnPackageProp.PlanStartDate);
                    }
                }
                else if (DataEntityExtend.GetDynamicValue<long>(cascadeRow, RowTreeEntryPlnPackageProp.Level) == 0)
                {
                    // When the date is kept, a top-level row (Level 0) still refreshes the plan
                    // start for these forms.
                    if (this.dicPPbomMap.Keys.Contains(relationFormId) || StringUtils.EqualsIgnoreCase(relationFormId, FormIdConst.PLN_REQUIREMENTORDER))
                    {
                        // Plan start of the top-level row.
                        adjRow[BillEntryPlnPackageProp.APlanStartDate] = DataEntityExtend.GetDynamicValue<DateTime>(cascadeRow, RowTreeEntryPlnPackageProp.PlanStartDate);
                    }
                }
            }
            else
            {
                // No matching entry: a new one is built from the cascade row.
                adjRow = new DynamicObject(adjEntryData.DynamicCollectionItemPropertyType);
                // Same field mapping as the quantity path.
                this.SetAdjRowValue(adjRow, cascadeRow);
                // Plan start is copied only for the same forms as above.
                if (this.dicPPbomMap.Keys.Contains(relationFormId) || StringUtils.EqualsIgnoreCase(relationFormId, FormIdConst.PLN_REQUIREMENTORDER))
                {
                    // Overrides the plan start written by SetAdjRowValue.
                    adjRow[BillEntryPlnPackageProp.APlanStartDate] = DataEntityExtend.GetDynamicValue<DateTime>(cascadeRow, RowTreeEntryPlnPackageProp.PlanStartDate);
                }
                // Appended to the view's collection.
                adjEntryData.Add(adjRow);
            }
            // Keeps the lookup current so later rows for the same document line update this entry.
            dicAdjustData[key] = adjRow;
            // The entry that was updated or created.
            return adjRow;
        }
        /// <summary>
        /// 级联调整日期
        /// </summary>
        /// <param name="objRowData"></param>
        /// <param name="lstAdjRows">级联调整的行</param>
        public void CascadeUpdateBillDate(DynamicObject objRowData, ref List<DynamicObject> lstAdjRows)
        {
            // A row not flagged Adjust stops the date cascade for itself and everything below it.
            bool IsAdjust = DataEntityExtend.GetDynamicValue<bool>(objRowData, RowTreeEntryPlnPackageProp.Adjust);
            if (!IsAdjust)
            {
                //要排除不调整的。
                return;
            }
            // Original date of the row.
            DateTime baseDate = DataEntityExtend.GetDynamicValue<DateTime>(objRowData, PLNFormDataProp.DsDate);
            // New adjusted date of the row.
            DateTime baseAdjDate = DataEntityExtend.GetDynamicValue<DateTime>(objRowData, PLNFormDataProp.DsAdjDate);
            // An empty parent id marks a top row.
            string ParentRowId = DataEntityExtend.GetDynamicValue<string>(objRowData, RowTreeEntryPlnPackageProp.ParentRowId);
            //当日期有变更时
            if (baseDate != baseAdjDate)
            {
                //需求分录行
                lstAdjRows.Add(objRowData);
                //级联变更日期
                string rowId = DataEntityExtend.GetDynamicValue<string>(objRowData, RowTreeEntryPlnPackageProp.RowId);
                // Only rows whose adjusted date differs from the original are recorded and
                // cascaded; an unchanged date ends the branch.
                List<DynamicObject> childData = GetNextLevelChildData(rowId);
                // Leaf row: only its own plan start may need recalculation.
                if (ListUtils.IsEmpty(childData))
                {
                    //没有子层的，当前供应单计划订单。
                    string formid = DataEntityExtend.GetDynamicValue<string>(objRowData, PLNFormDataPropertyOriginalValue.RelationFormId_Id);
                    // Plan start is recalculated only for dicPPbomMap key forms and
                    // PLN_REQUIREMENTORDER.
                    if (this.dicPPbomMap.Keys.Contains(formid) || StringUtils.EqualsIgnoreCase(formid, FormIdConst.PLN_REQUIREMENTORDER))
                    {
                        //不调整时间时，计划订单或则生产BOM,委外BOM的计划开工时间需要更变
                        this.CalPlanStartDate(objRowData);
                    }
                    // Leaf reached: nothing below to cascade.
                    return;
                }
                // Children with this ReserveID can take the parent's date directly.
                long reserveId = DataEntityExtend.GetDynamicValue<long>(objRowData, RowTreeEntryPlnPackageProp.ReserveID);
                // Same-reserve children are used only when the row has a parent or its form is not
                // a dicPPbomMap key, so top-level planned, MO and sub-request rows send every
                // child through the calculated path below.
                List<DynamicObject> realSupply = new List<DynamicObject>();
                //只有层级大于1的,子要能与父相同的预留供应
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ParentRowId) || this.dicPPbomMap.Keys.Contains(DataEntityExtend.GetDynamicValue<string>(objRowData, PLNFormDataProp.RelationFormId_Id)) == false)
                {
                    //真实供应的预留正资源
                    realSupply = childData.Where(p => DataEntityExtend.GetDynamicValue<long>(p, RowTreeEntryPlnPackageProp.ReserveID) == reserveId).ToList();
                }
                // Same-reserve children receive the parent's adjusted date unchanged.
                if (!ListUtils.IsEmpty(realSupply))
                {
                    //计算下级行的保存调整数量
                    this.UpdateRealSupplyRow(baseAdjDate, realSupply, ref lstAdjRows);
                }
                //获取材料出库的供应行
                List<DynamicObject> lstInventorySupply = childData.Except(realSupply).ToList();
                // Any remaining child triggers a plan start recalculation and a per-link need date
                // for every group, same-reserve children included.
                if (!ListUtils.IsEmpty(lstInventorySupply))
                {
                    // Must run first, because the child need date is derived from the recalculated
                    // plan start read on the next line.
                    this.CalPlanStartDate(objRowData);
                    // Plan start written onto the row by the date service.
                    DateTime newPlanStartDate = DataEntityExtend.GetDynamicValue<DateTime>(objRowData, RowTreeEntryPlnPackageProp.PlanStartDate);

                    // One group per reservation link.
                    var grpChilds = childData.GroupBy(p => DataEntityExtend.GetDynamicValue<long>(p, RowTreeEntryPlnPackageProp.ReserveID));
                    //假供应
                    foreach (var c in grpChilds)
                    {
                        // Need date per link, computed from the parent's new plan start.
                        DateTime dateTime = this.GetChildDemandDate(objRowData, c.Key, newPlanStartDate);
                        // Applies that date to the group's adjustable rows and recurses.
                        this.UpdateRealSupplyRow(dateTime, c.ToList(), ref lstAdjRows);
                    }
                }
            }
        }
        /// <summary>
        /// 根据预留 按BOM反计算下一层单据的需求日期,替换GetRealNeedDate
        /// </summary>
        /// <param name="parentData"></param>
        /// <param name="reserveId"></param>
        /// <param name="newPlanStartDate">新的计划开工日期</param>
        /// <returns></returns>
        public DateTime GetChildDemandDate(DynamicObject parentData, long reserveId, DateTime newPlanStartDate)
        {
            // Returned unchanged when the link is missing.
            DateTime needDate = newPlanStartDate;
            // Key of the parent's document line.
            ReserveQueryBillInfo srcbillInfo = new ReserveQueryBillInfo(DataEntityExtend.GetDynamicValue<string>(parentData, PLNFormDataProp.RelationFormId_Id),
                DataEntityExtend.GetDynamicValue<string>(parentData, RowTreeEntryPlnPackageProp.RelationInterId),
                DataEntityExtend.GetDynamicValue<string>(parentData, RowTreeEntryPlnPackageProp.RelationEntryId), false, "");
            // Link of the child group, from the cache.
            ReserveLinkView linkviewData = this.dataMange.GetReserveLinkViewFromCache(reserveId);
            // A missing link shows an error and falls back to the plan start date.
            if (linkviewData == null)
            {
                // Same message as in the quantity cascade.
                this._view.ShowErrMessage(ResManager.LoadKDString("构建级联调整的预留关系己不存在，无法进行级联变更，请刷新！", "015098000037241", SubSystemType.MFG));
                // Fallback date.
                return needDate;
            }
            // Demand side of the link.
            ReserveQueryBillInfo destBillInfo = new ReserveQueryBillInfo(linkviewData.DemandFormID_Id, linkviewData.DemandInterID, linkviewData.DemandEntryID, true, "");
            // Parent's cached document data.
            DynamicObject mainSrcBill = this.dataMange.GetBillDataFromCache(srcbillInfo);
            // Cached demand document of the link.
            DynamicObject mainDestBill = this.dataMange.GetBillDataFromCache(destBillInfo);
            // The service derives the child date from both documents, the new plan start and the
            // server date.
            needDate = CascadeAdjustServiceHelper.GetChildDemandDate(this._view.Context, mainSrcBill, mainDestBill, newPlanStartDate, sysDateTime);
            // The calculated need date.
            return needDate;
        }
        /// <summary>
        /// 计算计划开工时间
        /// </summary>
        /// <param name="rowData"></param>
        public void CalPlanStartDate(DynamicObject rowData)
        {
            //需求数量
            decimal baseQty = DataEntityExtend.GetDynamicValue<decimal>(rowData, RowTreeEntryPlnPackageProp.BaseAdjBizQty, 0);
            // The quantity field given to the date service is the adjusted business base quantity
            // when positive, otherwise the original base quantity.
            string baseQtyFieldKey = PLNFormDataProp.FBaseQty;
            // Only a positive adjusted business quantity switches the field.
            if (baseQty > 0)
            {
                // Field key of the adjusted business base quantity.
                baseQtyFieldKey = PLNFormDataProp.FBaseAdjBizQty;
            }
            // Configured with IsForwardCalc false to compute FPlanStartDate from FDsAdjDate over
            // the work calendar of the demand organisation and material, with
            // IsUseCurrentDateWhenEarly set.
            FormBusinessService dateService = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(this._view.Context, new DateCalcByCalendarExpr
            {
                DstDateFieldKey = PLNFormDataProp.FDsAdjDate,
                SrcDateFieldKey = PLNFormDataProp.FPlanStartDate,
                IsForwardCalc = false,
                MainOrgFieldKey = PLNFormDataProp.FDemandOrgId,
                MaterialFieldKey = PLNFormDataProp.FMaterialId,
                BaseQtyFieldKey = baseQtyFieldKey,
                IsUseCurrentDateWhenEarly = true
            });
            // Needed to pass the row's grid position to the service.
            DynamicObjectCollection objcTreeData = this._view.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            // Runs on the row at its TreeEntity index and writes the plan start onto the row,
            // which callers read right after.
            FormBusinessServiceUtil.InvokeService(this._view, rowData, dateService, "TreeEntity", rowData, objcTreeData.IndexOf(rowData));
        }
        /// <summary>
        /// 级联之前的供应信息
        /// </summary>
        /// <param name="newSupplyDate">新的供应日期</param>
        /// <param name="lstRealSupply"></param>
        /// <param name="lstAdjRows"></param>
        public void UpdateRealSupplyRow(DateTime newSupplyDate, List<DynamicObject> lstRealSupply, ref List<DynamicObject> lstAdjRows)
        {
            // Nothing to apply to an empty group.
            if (ListUtils.IsEmpty(lstRealSupply))
            {
                // Returns without changes.
                return;
            }
            // Only rows that took the new date are cascaded further.
            List<DynamicObject> updateList = new List<DynamicObject>();
            // Each supply row is checked for the Adjust flag.
            foreach (DynamicObject row in lstRealSupply)
            {
                // Rows without the Adjust flag keep their date and are not descended into.
                bool IsAdjust = DataEntityExtend.GetDynamicValue<bool>(row, RowTreeEntryPlnPackageProp.Adjust);
                // Only adjustable rows are changed.
                if (IsAdjust)
                {
                    //批量更改日期后，要取更改后的结果
                    row[RowTreeEntryPlnPackageProp.DsAdjDate] = newSupplyDate;
                    // Collected for recursion.
                    updateList.Add(row);
                }
            }
            //这里是进行级联变更的
            if (!ListUtils.IsEmpty(updateList))
            {
                // Each changed child runs the full date cascade, which records it when its date
                // now differs from the original.
                foreach (DynamicObject child in updateList)
                {
                    //递归下一层的
                    this.CascadeUpdateBillDate(child, ref lstAdjRows);
                }

            }

        }

        /// <summary>
        /// 获取下一层数据
        /// </summary>
        /// <param name="rowId"></param>
        /// <returns></returns>
        public List<DynamicObject> GetNextLevelChildData(string rowId)
        {
            // Children in grid order.
            List<DynamicObject> childData = new List<DynamicObject>();
            // Tree rows of the view.
            DynamicObjectCollection objcTreeData = this._view.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            // Linear scan of the whole tree on every call.
            foreach (DynamicObject objRowData in objcTreeData)
            {
                string parentRowId = DataEntityExtend.GetDynamicValue<string>(objRowData, RowTreeEntryPlnPackageProp.ParentRowId);
                // Matching on ParentRowId, compared exactly.
                if (parentRowId.Equals(rowId))
                {
                    // A direct child of the given row.
                    childData.Add(objRowData);
                }
            }
            // Only direct children, not deeper descendants.
            return childData;
        }
        #endregion
        /// <summary>
        /// 调整记录行Seq重排
        /// </summary>
        public void RebuildAdjEntrySeq()
        {
            // Adjustment entries on the view.
            DynamicObjectCollection adjustObjc = this._view.Model.DataObject["AdjEntity"] as DynamicObjectCollection;
            // Nothing to renumber.
            if (ListUtils.IsEmpty(adjustObjc))
            {
                // Returns without changes.
                return;
            }
            // Seq runs 1..n in current collection order.
            int seq = 1;
            foreach (DynamicObject d in adjustObjc)
            {
                // Overwrites any earlier sequence value.
                d[BillEntryPlnPackageProp.Seq] = seq;
                seq++;
            }
        }
        #endregion
        #endregion Demand quantity
        #endregion

        #region 供应日期
        #region 界面更改除日期,计划订单数量后,引起的供算责任树的更改
        #region cascade  change attribute

        /// <summary>
        /// 级联变更数量/日期后的字段联动
        /// </summary>
        /// <param name="updateRow"></param>
        public void CascadeUpdateAdjustFildValue(DynamicObject updateRow)
        {
            // No row means nothing to propagate.
            if (updateRow == null)
            {
                // Returns without changes.
                return;
            }
            // Tree rows of the view.
            DynamicObjectCollection treeData = this._view.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            // An empty tree leaves nothing to update.
            if (ListUtils.IsEmpty(treeData))
            {
                // Returns without changes.
                return;
            }
            // Children grouped by ParentRowId, with rows lacking a parent left out.
            Dictionary<string, IGrouping<string, DynamicObject>> dicTreeDataByParentRowId = treeData.Where(p => !string.IsNullOrWhiteSpace(DataEntityExtend.GetDynamicValue<string>(p, RowTreeEntryPlnPackageProp.ParentRowId))).GroupBy(d => DataEntityExtend.GetDynamicValue<string>(d, RowTreeEntryPlnPackageProp.ParentRowId)).ToDictionary(e => e.Key);
            // RowId lookup; ToDictionary throws if two rows share a RowId.
            Dictionary<string, DynamicObject> dicTreeDataByRowId = treeData.ToDictionary(p => DataEntityExtend.GetDynamicValue<string>(p, RowTreeEntryPlnPackageProp.RowId));
            // Rows grouped by document line key, so rows for the same line in different branches
            // can be found together.
            Dictionary<string, IGrouping<string, DynamicObject>> dicTreeDataByBillInfo = treeData.GroupBy(p => string.Format(keyFormt, DataEntityExtend.GetDynamicValue<string>(p, RowTreeEntryPlnPackageProp.RelationFormId_Id),
                DataEntityExtend.GetDynamicValue<string>(p, RowTreeEntryPlnPackageProp.RelationInterId),
                DataEntityExtend.GetDynamicValue<string>(p, RowTreeEntryPlnPackageProp.RelationEntryId)
                )).ToDictionary(d => d.Key);
            //更新影响的树的调整类型
            CascadeUpdateAdjustFildValue(updateRow, dicTreeDataByParentRowId, dicTreeDataByBillInfo, dicTreeDataByRowId);

            // Rows for the same document line as the updated row elsewhere in the tree; they are
            // exempt from the lock pass below.
            List<DynamicObject> lstBillDataOther = this.GetBillDataFormOtherTree(updateRow, dicTreeDataByBillInfo);
            // Guards the Contains check below.
            if (lstBillDataOther == null)
            {
                // Empty list so no row is exempted by it.
                lstBillDataOther = new List<DynamicObject>();
            }
            // Every adjustment entry is deleted, because the reset above returned the affected
            // rows to their original values.
            this._view.Model.DeleteEntryData("FAdjEntity");
            // Every row is refreshed, not only the rows whose flag changed.
            foreach (var objRow in treeData)
            {
                // Grid position used for the refresh calls.
                int rIndex = treeData.IndexOf(objRow);
                // Shows the new Adjust flag.
                this._view.UpdateView("FAdjust", rIndex);
                // Shows the reset business quantity.
                this._view.UpdateView("FAdjBizQty", rIndex);
                // Shows the reset adjusted quantity.
                this._view.UpdateView("FAdjustQty", rIndex);
                // Shows the reset adjusted date.
                this._view.UpdateView("FDsAdjDate", rIndex);
                // Shows the cleared plan start date.
                this._view.UpdateView("FPlanStartDate", rIndex);
                // The updated row and its same-line rows keep their current enabled state; every
                // other row is re-evaluated.
                if (!objRow.Equals(updateRow) && !lstBillDataOther.Contains(objRow))
                {
                    // Sets the row's FAdjust enabled state from its own and its parents' flags.
                    this.LockAdjustField(objRow, dicTreeDataByRowId, dicTreeDataByBillInfo);
                }

            }
            dicTreeDataByParentRowId = null;
            dicTreeDataByBillInfo = null;
        }
        /// <summary>
        /// 根据数据加载来锁定 未调整的数据的锁定逻辑
        /// </summary>
        public void LockAdjustField(DynamicObject updateRow, Dictionary<string, DynamicObject> dicTreeDataByRowId, Dictionary<string, IGrouping<string, DynamicObject>> dicTreeDataByBillInfo)
        {
            // No row means nothing to lock.
            if (updateRow == null)
            {
                // Returns without changes.
                return;
            }
            // Rows without a parent are left as they are.
            string parentRowId = DataEntityExtend.GetDynamicValue<string>(updateRow, RowTreeEntryPlnPackageProp.ParentRowId);
            if (string.IsNullOrWhiteSpace(parentRowId))
            {
                // Returns without changing a top row.
                return;
            }
            // Filled by the lookup below.
            DynamicObject parentRow = null;
            // The parent row is looked up by its RowId.
            if (!dicTreeDataByRowId.TryGetValue(parentRowId, out parentRow))
            {
                //理论上不会存在这种情况,因为树是从上而下生成的
                return;
            }


            // Parent's Adjust flag.
            bool isParentAdjust = DataEntityExtend.GetDynamicValue<bool>(parentRow, RowTreeEntryPlnPackageProp.Adjust);

            // Row's own Adjust flag.
            bool IsAdjust = DataEntityExtend.GetDynamicValue<bool>(updateRow, RowTreeEntryPlnPackageProp.Adjust);

            // This value is passed to SetEnabled as the enabled flag: FAdjust stays enabled while
            // the row or its parent is adjusted.
            bool isLock = true;

            // Rows for the same document line elsewhere in the tree.
            List<DynamicObject> otherData = this.GetBillDataFormOtherTree(updateRow, dicTreeDataByBillInfo);
            //当前行与父行都不调整时,解锁
            if (IsAdjust == false && isParentAdjust == false)
            {
                // FAdjust will be disabled for this row.
                isLock = false;
            }
            // A same-line row whose parent is unadjusted also disables the field when this row is
            // unadjusted.
            if (isLock && !ListUtils.IsEmpty(otherData))
            {
                // Checks the parent of each same-line row.
                foreach (DynamicObject o in otherData)
                {
                    // Parent of the same-line row.
                    string parentRowId2 = DataEntityExtend.GetDynamicValue<string>(o, RowTreeEntryPlnPackageProp.ParentRowId);
                    // Same-line rows without a parent are skipped.
                    if (!string.IsNullOrWhiteSpace(parentRowId2))
                    {
                        // Filled by the lookup below.
                        DynamicObject parentRow2 = null;
                        // Looks up the parent of the same-line row.
                        bool isFind = dicTreeDataByRowId.TryGetValue(parentRowId2, out parentRow2);
                        //找到了
                        if (isFind)
                        {
                            // Parent flag of the same-line row.
                            bool isParentAdjust2 = DataEntityExtend.GetDynamicValue<bool>(parentRow2, RowTreeEntryPlnPackageProp.Adjust);
                            // The first qualifying same-line row is enough to decide.
                            if (IsAdjust == false && isParentAdjust2 == false)
                            {
                                // FAdjust will be disabled.
                                isLock = false;
                                // No further same-line rows are checked.
                                break;
                            }
                        }
                    }
                }
            }
            // Applies the decision under the "adjustLockPolicy" style policy.
            this._view.StyleManager.SetEnabled("FAdjust", updateRow, "adjustLockPolicy", isLock);
            // When disabled, same-line rows that are also unadjusted get disabled as well.
            if (!isLock && !ListUtils.IsEmpty(otherData))
            {
                //同级的也要锁定
                foreach (DynamicObject o in otherData)
                {
                    // Adjust flag of the same-line row.
                    bool o_IsAdjust = DataEntityExtend.GetDynamicValue<bool>(o, RowTreeEntryPlnPackageProp.Adjust);
                    // Adjusted same-line rows keep their current state.
                    if (!o_IsAdjust)
                    {
                        // Disables FAdjust on the same-line row.
                        this._view.StyleManager.SetEnabled("FAdjust", o, "adjustLockPolicy", isLock);
                    }
                }
            }
        }
        /// <summary>
        /// 根据数据加载来锁定 未调整的数据的锁定逻辑
        /// </summary>
        public void LockAdjustFieldAfterBindData()
        {
            // Tree rows of the view.
            DynamicObjectCollection treeData = this._view.Model.DataObject["TreeEntity"] as DynamicObjectCollection;
            // An empty tree leaves nothing to lock.
            if (ListUtils.IsEmpty(treeData))
            {
                // Returns without changes.
                return;
            }
            // RowId lookup; duplicate RowIds make ToDictionary throw.
            Dictionary<string, DynamicObject> dicTreeDataByRowId = treeData.ToDictionary(p => DataEntityExtend.GetDynamicValue<string>(p, RowTreeEntryPlnPackageProp.RowId));
            // Same document line grouping as in CascadeUpdateAdjustFildValue.
            Dictionary<string, IGrouping<string, DynamicObject>> dicTreeDataByBillInfo = treeData.GroupBy(p => string.Format(keyFormt, DataEntityExtend.GetDynamicValue<string>(p, RowTreeEntryPlnPackageProp.RelationFormId_Id),
                DataEntityExtend.GetDynamicValue<string>(p, RowTreeEntryPlnPackageProp.RelationInterId),
                DataEntityExtend.GetDynamicValue<string>(p, RowTreeEntryPlnPackageProp.RelationEntryId)
                )).ToDictionary(d => d.Key);
            // Applies the lock rule to every row, top rows included, which LockAdjustField leaves
            // unchanged.
            foreach (var objRow in treeData)
            {
                // Each row is evaluated against the same lookups.
                this.LockAdjustField(objRow, dicTreeDataByRowId, dicTreeDataByBillInfo);

            }
            // Nothing to return.
            return;
        }
        /// <summary>
        /// 级联变更数量/日期后的字段联动
        /// </summary>
        /// <param name="updateRow"></param>
        public void CascadeUpdateAdjustFildValue(DynamicObject updateRow, Dictionary<string, IGrouping<string, DynamicObject>> dicTreeDataByParentRowId, Dictionary<string, IGrouping<string, DynamicObject>> dicTreeDataByBillInfo, Dictionary<string, DynamicObject> dicTreeDataByRowId)
        {
            // No row means nothing to propagate.
            if (updateRow == null)
            {
                // Returns without changes.
                return;
            }
            // Cleared even when the early return below follows.
            updateRow["PPBomAdjustObj"] = string.Empty;
            // Without any child groups only that field is cleared; the row's values are not reset.
            if (ListUtils.IsEmpty(dicTreeDataByParentRowId))
            {
                // Returns before the reset.
                return;
            }

            // The row's own flag, set by the user, is pushed to its descendants and to rows of the
            // same document line.
            bool IsAdjust = DataEntityExtend.GetDynamicValue<bool>(updateRow, RowTreeEntryPlnPackageProp.Adjust);

            //重算自己的数据
            RestAdjustField(updateRow);
            // The row itself has just been reset to its original values; its own flag is not
            // passed through SetAdjustType.
            string rowId = DataEntityExtend.GetDynamicValue<string>(updateRow, RowTreeEntryPlnPackageProp.RowId);
            // Breadth-first queue of RowIds whose children still have to be updated.
            Queue<string> q = new Queue<string>();
            // The updated row's children are visited first.
            q.Enqueue(rowId);
            //需求列表中的相同
            List<DynamicObject> lstChildData = GetBillDataFormOtherTree(updateRow, dicTreeDataByBillInfo);

            // Rows of the same document line elsewhere take the flag, are reset, and have their
            // children queued as well.
            foreach (DynamicObject o_row in lstChildData)
            {
                // Setting true is blocked when any related parent is unadjusted.
                this.SetAdjustType(o_row, IsAdjust, dicTreeDataByRowId, dicTreeDataByBillInfo);
                // Returns the same-line row to its original values.
                this.RestAdjustField(o_row);
                // Its children are visited later.
                q.Enqueue(DataEntityExtend.GetDynamicValue<string>(o_row, RowTreeEntryPlnPackageProp.RowId));
            }
            // No visited set is kept, so a row reachable through several paths is updated each
            // time it is reached.
            while (q.Count > 0)
            {
                // Next row whose children are processed.
                string tempRowId = q.Dequeue();
                IGrouping<string, DynamicObject> p_inner;
                // Rows without children only leave the queue.
                if (dicTreeDataByParentRowId.TryGetValue(tempRowId, out p_inner))
                {
                    // Each child takes the flag, is reset and is queued, and the same is done for
                    // the child's same-line rows.
                    foreach (DynamicObject xInner in p_inner)
                    {
                        // Same flag rule as for the same-line rows.
                        this.SetAdjustType(xInner, IsAdjust, dicTreeDataByRowId, dicTreeDataByBillInfo);
                        // Returns the child to its original values.
                        this.RestAdjustField(xInner);
                        // The child's own children come later.
                        q.Enqueue(DataEntityExtend.GetDynamicValue<string>(xInner, RowTreeEntryPlnPackageProp.RowId));
                        // Rows for the same document line as the child.
                        lstChildData = GetBillDataFormOtherTree(xInner, dicTreeDataByBillInfo);
                        // Each one is treated like the child.
                        foreach (DynamicObject o_row in lstChildData)
                        {
                            // Same flag rule.
                            this.SetAdjustType(o_row, IsAdjust, dicTreeDataByRowId, dicTreeDataByBillInfo);
                            // Reset to original values.
                            this.RestAdjustField(o_row);
                            // Queued so its children are visited too.
                            q.Enqueue(DataEntityExtend.GetDynamicValue<string>(o_row, RowTreeEntryPlnPackageProp.RowId));
                        }

                    }
                }
            }
        }
        /// <summary>
        /// 根据父级的锁定情况，逻辑同下推预留时的逻辑
        /// </summary>
        /// <param name="adjustRow"></param>
        /// <param name="adjustType"></param>
        /// <param name="dicTreeDataByRowId"></param>
        /// <param name="dicTreeDataByBillInfo"></param>
        private void SetAdjustType(DynamicObject adjustRow, bool adjustType, Dictionary<string, DynamicObject> dicTreeDataByRowId, Dictionary<string, IGrouping<string, DynamicObject>> dicTreeDataByBillInfo)
        {
            // No row means no flag to set.
            if (adjustRow == null)
            {
                // Returns without changes.
                return;
            }
            // Without a RowId lookup no parent can be checked, so the flag is left unchanged.
            if (ListUtils.IsEmpty(dicTreeDataByRowId))
            {
                // Returns without changes.
                return;
            }
            // Setting Adjust to true requires every related parent to be adjusted; setting it to
            // false is applied without a check.
            if (adjustType)
            {
                //父级可以调整且使用同一个预留关系
                if (this.IsAllParentRowCanAdjust(adjustRow, dicTreeDataByRowId, dicTreeDataByBillInfo))
                {

                    // All parents qualify, so the row becomes adjustable.
                    adjustRow[RowTreeEntryPlnPackageProp.Adjust] = adjustType;
                }
            }
            else
            {
                // Clearing the flag needs no check.
                adjustRow[RowTreeEntryPlnPackageProp.Adjust] = adjustType;
            }
        }
        /// <summary>
        /// 检查父级与当前行及相同预留关系的数据是否都能进行调整
        /// </summary>
        /// <param name="adjustRow"></param>
        /// <param name="dicTreeDataByRowId"></param>
        /// <returns></returns>
        public bool IsAllParentRowCanAdjust(DynamicObject adjustRow, Dictionary<string, DynamicObject> dicTreeDataByRowId, Dictionary<string, IGrouping<string, DynamicObject>> dicTreeDataByBillInfo)
        {
            // A null row counts as adjustable.
            bool canAdjust = true;
            if (adjustRow == null)
            {
                // Returns true for a null row.
                return canAdjust;
            }
            // The row's own parent is checked first.
            canAdjust = this.IsParentRowCanAdjust(adjustRow, dicTreeDataByRowId);
            // An unadjusted parent decides the result immediately.
            if (!canAdjust)
            {
                // Returns false.
                return canAdjust;
            }
            // Then the parent of each row for the same document line; the first unadjusted one
            // gives false.
            List<DynamicObject> lstChildData = GetBillDataFormOtherTree(adjustRow, dicTreeDataByBillInfo);
            // Each same-line row's parent is checked.
            foreach (DynamicObject o_row in lstChildData)
            {
                // Result of the latest check.
                canAdjust = this.IsParentRowCanAdjust(o_row, dicTreeDataByRowId);
                // Stops at the first unadjusted parent.
                if (!canAdjust)
                {
                    // The false result is kept.
                    break;
                }
            }
            // True only when every checked parent is adjusted.
            return canAdjust;
        }

        /// <summary>
        /// 检查父级的调整类型
        /// </summary>
        /// <param name="adjustRow"></param>
        /// <param name="dicTreeDataByRowId"></param>
        /// <returns></returns>
        public bool IsParentRowCanAdjust(DynamicObject adjustRow, Dictionary<string, DynamicObject> dicTreeDataByRowId)
        {
            // A row whose parent is not found in the lookup counts as adjustable.
            bool canAdjust = true;
            if (adjustRow == null)
            {
                // Returns true for a null row.
                return canAdjust;
            }
            // Parent id of the row.
            string parentRowId = DataEntityExtend.GetDynamicValue<string>(adjustRow, RowTreeEntryPlnPackageProp.ParentRowId);
            // Filled by the lookup below.
            DynamicObject parentAdjustRow = null;
            // A top row's parent id matches no RowId, so the result stays true.
            if (dicTreeDataByRowId.TryGetValue(parentRowId, out parentAdjustRow))
            {
                // Only an explicit unadjusted parent blocks adjustment.
                if (!DataEntityExtend.GetDynamicValue<bool>(parentAdjustRow, RowTreeEntryPlnPackageProp.Adjust))
                {
                    // Parent is unadjusted.
                    canAdjust = false;
                }
            }
            // True unless an unadjusted parent was found.
            return canAdjust;
        }

        /// <summary>
        /// 重算调整字段
        /// </summary>
        /// <param name="adjustRow"></param>
        private void RestAdjustField(DynamicObject adjustRow)
        {
            // Restores a row's adjusted values to its originals: business quantity to the document
            // quantity, adjusted quantity to the reserved quantity, adjusted date to the original
            // date, and plan start cleared.
            adjustRow["PPBomAdjustObj"] = string.Empty;
            // Business quantity back to the document quantity.
            adjustRow[PLNFormDataPropertyOriginalValue.AdjBizQty] = adjustRow[PLNFormDataProp.Qty];
            // Base business quantity back to the base quantity.
            adjustRow[PLNFormDataPropertyOriginalValue.BaseAdjBizQty] = adjustRow[PLNFormDataProp.BaseQty];
            // Adjusted quantity back to the reserved quantity.
            adjustRow[PLNFormDataPropertyOriginalValue.AdjustQty] = adjustRow[PLNFormDataPropertyOriginalValue.ReserveQty];
            // Base adjusted quantity back to the reserved base quantity.
            adjustRow[PLNFormDataPropertyOriginalValue.BaseAdjustQty] = adjustRow[PLNFormDataPropertyOriginalValue.BaseReserveQty];
            //供应日期
            adjustRow[PLNFormDataPropertyOriginalValue.DsAdjDate] = adjustRow[PLNFormDataPropertyOriginalValue.DsDate];
            // Cleared so it is recalculated when the date is next cascaded.
            adjustRow[PLNFormDataPropertyOriginalValue.PlanStartDate] = null;
        }

        /// <summary>
        /// 根据uid得到树除自身外相同的需求单据
        /// </summary>
        /// <param name="updateRow"></param>
        /// <returns></returns>
        public List<DynamicObject> GetBillDataFormOtherTree(DynamicObject updateRow, Dictionary<string, IGrouping<string, DynamicObject>> dicTreeDataByBillInfo)
        {
            // Other rows for the same document line.
            List<DynamicObject> lstBillData = new List<DynamicObject>();
            // A null row or an empty grouping returns an empty list.
            if ((updateRow == null) || ListUtils.IsEmpty(dicTreeDataByBillInfo))
            {
                // Returns the empty list.
                return lstBillData;
            }
            // Same "form||inter||entry" format as keyFormt, so it matches the grouping keys built
            // by the callers.
            string uid = string.Format("{0}||{1}||{2}", DataEntityExtend.GetDynamicValue<string>(updateRow, RowTreeEntryPlnPackageProp.RelationFormId_Id),
                DataEntityExtend.GetDynamicValue<string>(updateRow, RowTreeEntryPlnPackageProp.RelationInterId),
                DataEntityExtend.GetDynamicValue<string>(updateRow, RowTreeEntryPlnPackageProp.RelationEntryId));
            // Filled by the lookup below.
            IGrouping<string, DynamicObject> igData = null;
            // Rows of a line that appears in no group give an empty list.
            if (dicTreeDataByBillInfo.TryGetValue(uid, out igData))
            {
                // Each row in the line's group.
                foreach (DynamicObject o in igData)
                {
                    // Excludes the row itself, so a line that appears once gives an empty list.
                    if (!o.Equals(updateRow))
                    {
                        // Another row for the same document line.
                        lstBillData.Add(o);
                    }
                }

            }
            // Same-line rows in group order.
            return lstBillData;
        }
        #endregion
        #region sync convert attribute value
        /// <summary>
        /// 计算级联调整主单调整数量、调整明细数量
        /// </summary>
        /// <param name="lstCascadeData"></param>
        public void ConvertCascateUnitQty(List<DynamicObject> lstCascadeData)
        {
            // Nothing to convert.
            if (ListUtils.IsEmpty(lstCascadeData))
            {
                // Returns without changes.
                return;
            }
            //key+物料单位组id,val+级联数据集合
            Dictionary<string, List<DynamicObject>> dicUnitAndCascadeData = new Dictionary<string, List<DynamicObject>>();

            //获取物料换算率
            var cascadeUnitRateDic = CascadeReserveTree.GetUnitRate(this._view.Context, lstCascadeData, ref dicUnitAndCascadeData);

            // The helper groups the rows by its own key and returns one converter per key.
            foreach (var used in dicUnitAndCascadeData)
            {
                // Every row in the group uses the group's converter.
                foreach (var cas in used.Value)
                {
                    // The indexer throws if the helper returned no rate for a key it grouped by.
                    var unitConvert = cascadeUnitRateDic[used.Key];
                    // Display adjusted quantity derived from the base adjusted quantity.
                    cas[RowTreeEntryPlnPackageProp.AdjustQty] = unitConvert.ConvertQty(DataEntityExtend.GetDynamicValue<decimal>(cas, RowTreeEntryPlnPackageProp.BaseAdjustQty, 0), "");
                    // Display business quantity derived from the base business quantity.
                    cas[RowTreeEntryPlnPackageProp.AdjBizQty] = unitConvert.ConvertQty(DataEntityExtend.GetDynamicValue<decimal>(cas, PLNFormDataProp.BaseAdjBizQty, 0), "");
                }
            }

        }

        /// <summary>
        /// 获取调整记录的单位换算率
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstAdjData"></param>
        /// <param name="dicAdjData">附属参数,用来返还料号-调整数据</param>
        /// <returns></returns>
        public Dictionary<string, UnitConvert> GetAdjUnitRate(Context ctx, List<DynamicObject> lstAdjData, ref Dictionary<string, List<DynamicObject>> dicAdjData)
        {
            // One converter per material and unit key.
            Dictionary<string, UnitConvert> dicResult = new Dictionary<string, UnitConvert>();
            // An empty list returns no rates and leaves dicAdjData untouched.
            if (ListUtils.IsEmpty(lstAdjData))
            {
                // Returns the empty result.
                return dicResult;
            }
            //物料id+基本单位+调整单位作为key,value物料+基本单位+调整单位
            string materalDicUnitKey = "{0}_{1}_{2}";
            // Distinct keys passed to the rate service.
            List<string> existMaterialUnit = new List<string>();
            // Loads reference objects first so the material object read below is populated; the
            // first entry's type is used for all entries.
            DBServiceHelper.LoadReferenceObject(ctx, lstAdjData.ToArray(), lstAdjData.FirstOrDefault().DynamicObjectType, true);
            // Each entry is grouped by its material and unit key.
            foreach (DynamicObject adj in lstAdjData)
            {
                // Material object loaded above.
                DynamicObject adjMaterial = DataEntityExtend.GetDynamicValue<DynamicObject>(adj, BillEntryPlnPackageProp.AMaterialId);
                // The material's master id, not the entry's material id, forms the first key part.
                long materalId = DataEntityExtend.GetDynamicValue<long>(adjMaterial, BaseDataEntityProp.msterID);
                // Key "master_baseUnit_unit", so entries of one material with the same unit pair
                // share one rate.
                string key = string.Format(materalDicUnitKey, materalId, DataEntityExtend.GetDynamicValue<long>(adj, BillEntryPlnPackageProp.ABaseUnitId_Id), DataEntityExtend.GetDynamicValue<long>(adj, BillEntryPlnPackageProp.AUnitId_Id));
                // Replaced by the lookup or the new list below.
                List<DynamicObject> lstData = new List<DynamicObject>();
                // Each key is kept once.
                if (!existMaterialUnit.Contains(key))
                {
                    // New key for the rate service.
                    existMaterialUnit.Add(key);
                }
                // Groups entries by key in dicAdjData, which the caller reads after this returns.
                if (dicAdjData.TryGetValue(key, out lstData))
                {
                    // Adds the entry to its existing group.
                    lstData.Add(adj);
                }
                else
                {
                    // First entry for this key starts a new group.
                    lstData = new List<DynamicObject>();
                    lstData.Add(adj);
                    // Registers the new group.
                    dicAdjData.Add(key, lstData);
                }
            }
            //<K,V+>,k:料号转化1+原始基本单位+调整基本单位,V:1-原始基本单位转化为料号基本单位+1料号基本单位转化为调整基本单位
            dicResult = MFGServiceHelper.GetUnitConvertRates(ctx, existMaterialUnit);
            // Rates keyed the same way as dicAdjData.
            return dicResult;
        }

        /// <summary>
        /// 计算级联调整单调整数量
        /// </summary>
        /// <param name="lstAdjData"></param>
        public void ConvertAdjUnitQty(List<DynamicObject> lstAdjData)
        {
            // Nothing to convert.
            if (ListUtils.IsEmpty(lstAdjData))
            {
                // Returns without changes.
                return;
            }
            // Filled by GetAdjUnitRate with the entries grouped by key.
            Dictionary<string, List<DynamicObject>> dicAdjData = new Dictionary<string, List<DynamicObject>>();
            // Also loads the entries' reference objects.
            var unitRateDic = this.GetAdjUnitRate(this._view.Context, lstAdjData, ref dicAdjData);

            // One converter per material and unit key.
            foreach (var adj in dicAdjData)
            {
                // Every entry in the group shares the converter.
                foreach (var a in adj.Value)
                {
                    // The indexer throws if no rate was returned for a key.
                    var unitConvert = unitRateDic[adj.Key];
                    // Adjusted quantity in the entry unit, from the base adjusted quantity.
                    a[BillEntryPlnPackageProp.AAdjustQty] = unitConvert.ConvertQty(DataEntityExtend.GetDynamicValue<decimal>(a, BillEntryPlnPackageProp.ABaseAdjustQty, 0), "");
                    // The base numerator and denominator are converted with the same converter
                    // into the entry-unit Numerator and Denominator fields.
                    a["Numerator"] = unitConvert.ConvertQty(DataEntityExtend.GetDynamicValue<decimal>(a, BillEntryPlnPackageProp.BaseNumerator, 0), "");
                    // Denominator in the entry unit.
                    a["Denominator"] = unitConvert.ConvertQty(DataEntityExtend.GetDynamicValue<decimal>(a, BillEntryPlnPackageProp.Basedenominator, 0), "");
                }
            }

        }
        #endregion
        #endregion
        #endregion 供应日期
    }
}
