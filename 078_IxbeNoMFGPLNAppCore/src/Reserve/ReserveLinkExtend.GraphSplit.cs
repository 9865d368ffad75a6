/*
 * Splits relation-type reserve links down a reservation graph. It starts from a source entry row
 * and the link it came from, and finds the downstream links that consume that supply. From each
 * one it carves a new link that points at the target link's source bill and takes the entries
 * (supply quantity) the target now needs. Every carved entry becomes a new GrapReserveRow, and the
 * walk recurses on those rows until no further related links remain. The two overloads differ in
 * how they look up related links and in how they share the set of already-split link ids across
 * the recursion.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.PLN.App.MrpModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    public static partial class ReserveLinkExtend
    {
        /// <summary>
        /// 拆分关系型预留记录
        /// 场景1：1的订单在创建工单，创建工单后拆批，增加预留关系。在最小批次计算时，需要了解上游，只有上游有需求才能分
        /// 场景2：生产任务单，创建工单，工单拆批，增加预留关系
        /// </summary>
        public static List<ReserveLinkView> SplictRelationLinkInGrap(GrapReserveRow grapReserveRow,
            List<ReserveLinkView> reserveLinkInDb, ReserveDataService dataService, bool isDeduction = false)
        {
            // Ids of stored links already split in this walk; seeding it with the starting link's
            // id keeps the walk from splitting that link back into itself.
            HashSet<long> visitedLinkIds = new HashSet<long>();
            if (grapReserveRow.srcLink != null && grapReserveRow.srcLink.Id > 0)
            {
                visitedLinkIds.Add(grapReserveRow.srcLink.Id);
            }
            // The returned list holds, for each split downstream link, the newly carved link
            // followed by the reduced original, with the results of deeper recursion appended
            // after them.
            return SplictRelationLinkInGrap(grapReserveRow, reserveLinkInDb, dataService, isDeduction, visitedLinkIds);
        }

        /// <summary>
        /// The recursive worker; every nested call receives the same visitedLinkIds instance, so a
        /// link split at one depth is skipped at every other depth.
        /// </summary>
        private static List<ReserveLinkView> SplictRelationLinkInGrap(GrapReserveRow grapReserveRow,
            List<ReserveLinkView> reserveLinkInDb, ReserveDataService dataService, bool isDeduction, HashSet<long> visitedLinkIds)
        {
            // 预留记录
            List<ReserveLinkView> result = new List<ReserveLinkView>();
            // 需要公式计算反推的
            List<GrapReserveRow> formulaGrapReserve = new List<GrapReserveRow>();

            // 分录需要转换到的预留记录明细
            List<ReserveLinkView.Entity> removeEntrys = new List<ReserveLinkView.Entity>();
            // If no related links are found, or the source entry has no positive supply, nothing
            // is split and an empty list is returned.
            List<ReserveLinkView> downstreams = FindRelationLinks(grapReserveRow.srcEntryRow, grapReserveRow.srcLink, reserveLinkInDb);
            if (ListUtils.IsEmpty(downstreams))
            {
                return result;
            }
            // 余量不处理
            if (grapReserveRow.srcEntryRow.BaseSupplyQty <= 0)
            {
                return result;
            }
            // 供应
            decimal srcBaseQty = grapReserveRow.srcEntryRow.BaseSupplyQty;
            foreach (ReserveLinkView downstream in downstreams)
            {
                if (downstream.Equals(grapReserveRow.srcLink)) // 相同关系
                {
                    continue;
                }
                // visitedLinkIds is shared by every recursive call, so each stored link is split
                // at most once across the whole walk.
                if (downstream.Id>0 && (downstream.Id == grapReserveRow.srcLink.Id || !visitedLinkIds.Add(downstream.Id))) // ID相同
                {
                    continue;
                }
                // 满足本关系 一共需要的上游
                decimal downReqQty = dataService.GetParentExpandNeedQty(srcBaseQty, downstream, grapReserveRow.srcEntryRow.YieldRate);
                decimal downAlreadyQty = downstream.EntityList.Sum(p => p.BaseSupplyQty);
                decimal needDownQty = 0;
                // In normal mode the link's demand is lowered by downReqQty, floored at 0, and
                // only supply above the remaining demand moves. Example: demand 100, downReqQty
                // 30, so demand becomes 70; entries 50+40 give 90, so needDownQty = 20. If the
                // remaining demand already covers the reserved supply, the link is left unsplit.
                if (!isDeduction)
                {
                    // 关系数量 160 已有80 需求 120 需要补上游输入120
                    downstream.BaseDemandQty = downstream.BaseDemandQty > downReqQty ? downstream.BaseDemandQty - downReqQty : 0;
                    if (downstream.BaseDemandQty >= downAlreadyQty) // 够用
                    {
                        continue;
                    }
                    // 需要补充的
                    needDownQty = downAlreadyQty - downstream.BaseDemandQty;
                }
                else // 反扣时只能扣上游供应量
                {
                    // In deduction mode the link's demand is not reduced, and the whole downReqQty
                    // is carved out of its entries.
                    needDownQty = downReqQty;
                }
                // The clone keeps the downstream link's other data but is re-pointed at the target
                // link's source bill, entry and priority, so the carved supply is reserved for the
                // target.
                ReserveLinkView newLink = CloneLinkView(downstream, false);
                newLink.BaseDemandQty = downReqQty;// 全扣，下游减少了或上游补充了
                newLink.SrcFormID_Id = grapReserveRow.tarGetLink.SrcFormID_Id;
                newLink.SrcInterID = grapReserveRow.tarGetLink.SrcInterID;
                newLink.SrcEntryID = grapReserveRow.tarGetLink.SrcEntryID;
                newLink.SrcBillNo = grapReserveRow.tarGetLink.SrcBillNo;
                newLink.Priority = grapReserveRow.tarGetLink.Priority;
                // 现在计算预留分录数量
                newLink.EntityList.Clear();
                // Entries are copied to a separate list because fully consumed entries are removed
                // from downstream.EntityList inside the loop, and changing a List while
                // enumerating it throws.
                removeEntrys.Clear();
                removeEntrys.AddRange(downstream.EntityList); // 此处不能用迭代器
                foreach (ReserveLinkView.Entity entry in removeEntrys)
                {
                    GrapReserveRow row2Bind = new GrapReserveRow();
                    row2Bind.tarGetLink = grapReserveRow.tarGetLink;
                    row2Bind.srcLink = downstream;
                    // 转换关系
                    decimal srcNumerator = 1;
                    decimal srcDemonitor = 1;
                    decimal grapSuppyQty = needDownQty * srcNumerator / srcDemonitor;
                    ReserveLinkView.Entity splictEntry = CloneEntryView(entry);
                    // An entry that does not exceed the remaining need moves whole: the clone
                    // takes its full supply, and the original is zeroed and dropped from the
                    // downstream link. With need 120 against entries of 50 and 90, the first entry
                    // moves whole and leaves 70 of need.
                    if (grapSuppyQty >= entry.BaseSupplyQty)
                    {
                        splictEntry.BaseSupplyQty = entry.BaseSupplyQty;
                        grapSuppyQty -= entry.BaseSupplyQty;
                        entry.BaseSupplyQty = 0;
                        downstream.EntityList.Remove(entry);
                    }
                    else
                    {
                        // 扣减的时候需要扣减上游供应
                        if (!isDeduction)
                        {
                            // Only in normal mode is a partially used entry reduced. In deduction
                            // mode the original keeps its full supply, and the clone still records
                            // the deducted part.
                            entry.BaseSupplyQty = entry.BaseSupplyQty - grapSuppyQty;
                        }
                        splictEntry.BaseSupplyQty = grapSuppyQty;
                        grapSuppyQty = 0;
                    }
                    // The split entry, together with the downstream link as its source link, is
                    // queued for recursion so that links further down that consumed this supply
                    // get split in proportion.
                    row2Bind.srcEntryRow = splictEntry;
                    formulaGrapReserve.Add(row2Bind);
                    newLink.EntityList.Add(splictEntry);
                    // Once the need is used up the loop stops, leaving the remaining entries on
                    // the downstream link untouched. In the example above, the entry of 50
                    // satisfies the need of 20, so only one split entry is produced.
                    needDownQty = grapSuppyQty == 0 ? 0 : grapSuppyQty * srcDemonitor / srcNumerator;
                    if (needDownQty <= 0)
                    {
                        break;
                    }
                }
                // Fixed scrap quantity moves to the new link only when the downstream link has
                // lost all of its entries, so the scrap always stays with whichever link still
                // carries supply.
                if (downstream.BaseFixScrapQty > 0 && ListUtils.IsEmpty(downstream.EntityList))
                {
                    newLink.BaseFixScrapQty = downstream.BaseFixScrapQty;
                    downstream.BaseFixScrapQty = 0;
                }
                // Both links are returned: the new one to be saved, and the original so that its
                // reduced demand, supply and entry list are saved too.
                result.Add(newLink);
                result.Add(downstream);
            }
            // Recursion runs after all downstream links of this level are processed, so every
            // split entry from this level is available as a source for the next level.
            if (!ListUtils.IsEmpty(formulaGrapReserve))
            {
                foreach (GrapReserveRow reserve in formulaGrapReserve)
                {
                    result.AddRange(SplictRelationLinkInGrap(reserve, reserveLinkInDb, dataService, isDeduction, visitedLinkIds));
                }
            }
            return result;
        }

        /// <summary>
        /// Convenience entry point that puts the deduction flag and a fresh id set into an
        /// OperateOption, so the recursive overload can carry both through every nested call in one
        /// object.
        /// </summary>
        public static List<ReserveLinkView> SplictRelationLinkInGrapExt(
            GrapReserveRow grapReserveRow,
            Dictionary<string, List<ReserveLinkView>> reserveLinkInDbSDGroups,
            Dictionary<string, List<ReserveLinkView>> reserveLinkInDbSPGroups,
            ReserveDataService dataService, bool isDeduction = false)
        {
            OperateOption option = OperateOption.Create();
            HashSet<long> lstExistxReserve = new HashSet<long>();
            option.SetVariableValue("isDeduction", isDeduction);
            option.SetVariableValue("lstExistxReserve", lstExistxReserve);
            return SplictRelationLinkInGrapExt(grapReserveRow,
                reserveLinkInDbSDGroups, reserveLinkInDbSPGroups,
                dataService, option);
        }
        
        /// <summary>
        /// 拆分关系型预留记录
        /// 场景1：1的订单在创建工单，创建工单后拆批，增加预留关系。在最小批次计算时，需要了解上游，只有上游有需求才能分
        /// 场景2：生产任务单，创建工单，工单拆批，增加预留关系
        /// </summary>
        public static List<ReserveLinkView> SplictRelationLinkInGrapExt(GrapReserveRow grapReserveRow,
            Dictionary<string, List<ReserveLinkView>> reserveLinkInDbSDGroups,
            Dictionary<string, List<ReserveLinkView>> reserveLinkInDbSPGroups,
            ReserveDataService dataService, OperateOption option)
        {
            // Settings come from the option rather than from parameters. A missing option is
            // replaced with an empty one, which lets callers pass null.
            bool isDeduction = false;
            HashSet<long> lstExistxReserve = new HashSet<long>();
            if (option == null)
            {
                option = OperateOption.Create();
            }
            option.TryGetVariableValue("isDeduction", out isDeduction);
            option.TryGetVariableValue("lstExistxReserve", out lstExistxReserve);
            // If the option carries no id set, a new one is stored back into the option. Nested
            // calls receive the same option, so they find and share this one set.
            if (lstExistxReserve == null)
            {
                lstExistxReserve = new HashSet<long>();
                option.SetVariableValue("lstExistxReserve", lstExistxReserve);
            }
            // 预留记录
            List<ReserveLinkView> result = new List<ReserveLinkView>();
            // 需要公式计算反推的
            List<GrapReserveRow> formulaGrapReserve = new List<GrapReserveRow>();

            // 分录需要转换到的预留记录明细
            List<ReserveLinkView.Entity> removeEntrys = new List<ReserveLinkView.Entity>();
            List<ReserveLinkView> downstreams = FindRelationLinksExt(grapReserveRow.srcEntryRow, grapReserveRow.srcLink, reserveLinkInDbSDGroups, reserveLinkInDbSPGroups);
            if (ListUtils.IsEmpty(downstreams))
            {
                return result;
            }
            // 余量不处理
            if (grapReserveRow.srcEntryRow.BaseSupplyQty <= 0)
            {
                return result;
            }
            // The source link is marked as visited only after the empty and zero-supply checks. An
            // early return therefore leaves the shared set unchanged.
            if (grapReserveRow.srcLink.Id > 0)
            {
                lstExistxReserve.Add(grapReserveRow.srcLink.Id);
            }
            // 供应
            decimal srcBaseQty = grapReserveRow.srcEntryRow.BaseSupplyQty;
            foreach (ReserveLinkView downstream in downstreams)
            {
                // Unlike the first overload, links without entries are skipped before any demand
                // adjustment, so their BaseDemandQty is not lowered.
                if (ListUtils.IsEmpty(downstream.EntityList))
                {
                    continue;
                }
                if (downstream.Equals(grapReserveRow.srcLink)) // 相同关系
                {
                    continue;
                }
                // Contains followed by Add gives the same split-once rule as the first overload,
                // but the set lives in the option and is shared with anything else that holds that
                // option.
                if (downstream.Id > 0 && lstExistxReserve.Contains(downstream.Id)) // ID相同
                {
                    continue;
                }
                if (downstream.Id > 0)
                {
                    lstExistxReserve.Add(downstream.Id);
                }
                // 满足本关系 一共需要的上游
                decimal downReqQty = dataService.GetParentExpandNeedQty(srcBaseQty, downstream, grapReserveRow.srcEntryRow.YieldRate);
                decimal downAlreadyQty = downstream.EntityList.Sum(p => p.BaseSupplyQty);
                decimal needDownQty = 0;
                // The demand and quantity logic from here on matches the first overload: in normal
                // mode it reduces demand and moves only the surplus, and in deduction mode it
                // carves out the full downReqQty.
                if (!isDeduction)
                {
                    // 关系数量 160 已有80 需求 120 需要补上游输入120
                    downstream.BaseDemandQty = downstream.BaseDemandQty > downReqQty ? downstream.BaseDemandQty - downReqQty : 0;
                    if (downstream.BaseDemandQty >= downAlreadyQty) // 够用
                    {
                        continue;
                    }
                    // 需要补充的
                    needDownQty = downAlreadyQty - downstream.BaseDemandQty;
                }
                else // 反扣时只能扣上游供应量
                {
                    needDownQty = downReqQty;
                }
                ReserveLinkView newLink = CloneLinkView(downstream, false);
                newLink.BaseDemandQty = downReqQty;// 全扣，下游减少了或上游补充了
                newLink.SrcFormID_Id = grapReserveRow.tarGetLink.SrcFormID_Id;
                newLink.SrcInterID = grapReserveRow.tarGetLink.SrcInterID;
                newLink.SrcEntryID = grapReserveRow.tarGetLink.SrcEntryID;
                newLink.SrcBillNo = grapReserveRow.tarGetLink.SrcBillNo;
                newLink.Priority = grapReserveRow.tarGetLink.Priority;
                // 现在计算预留分录数量
                newLink.EntityList.Clear();
                removeEntrys.Clear();
                removeEntrys.AddRange(downstream.EntityList); // 此处不能用迭代器
                // Iterates over a copy because fully consumed entries are removed from
                // downstream.EntityList during the loop.
                foreach (ReserveLinkView.Entity entry in removeEntrys)
                {
                    GrapReserveRow row2Bind = new GrapReserveRow();
                    row2Bind.tarGetLink = grapReserveRow.tarGetLink;
                    row2Bind.srcLink = downstream;
                    // 转换关系
                    decimal srcNumerator = 1;
                    decimal srcDemonitor = 1;
                    decimal grapSuppyQty = needDownQty * srcNumerator / srcDemonitor;
                    ReserveLinkView.Entity splictEntry = CloneEntryView(entry);
                    if (grapSuppyQty >= entry.BaseSupplyQty)
                    {
                        splictEntry.BaseSupplyQty = entry.BaseSupplyQty;
                        grapSuppyQty -= entry.BaseSupplyQty;
                        entry.BaseSupplyQty = 0;
                        downstream.EntityList.Remove(entry);

                    }
                    else
                    {
                        // 扣减的时候需要扣减上游供应
                        if (!isDeduction)
                        {
                            // In deduction mode a partially used entry keeps its full supply; only
                            // the clone carries the deducted amount.
                            entry.BaseSupplyQty = entry.BaseSupplyQty - grapSuppyQty;
                        }
                        splictEntry.BaseSupplyQty = grapSuppyQty;
                        grapSuppyQty = 0;
                    }
                    row2Bind.srcEntryRow = splictEntry;
                    formulaGrapReserve.Add(row2Bind);
                    newLink.EntityList.Add(splictEntry);
                    needDownQty = grapSuppyQty == 0 ? 0 : grapSuppyQty * srcDemonitor / srcNumerator;
                    if (needDownQty <= 0)
                    {
                        break;
                    }
                }
                // Scrap follows the supply: it moves to the new link only when every entry has
                // left the downstream link.
                if (downstream.BaseFixScrapQty > 0 && ListUtils.IsEmpty(downstream.EntityList))
                {
                    newLink.BaseFixScrapQty = downstream.BaseFixScrapQty;
                    downstream.BaseFixScrapQty = 0;
                }
                result.Add(newLink);
                result.Add(downstream);
            }
            // Each split entry is walked with the same option, so the deduction flag and the
            // visited id set carry into every level.
            if (!ListUtils.IsEmpty(formulaGrapReserve))
            {
                foreach (GrapReserveRow reserve in formulaGrapReserve)
                {
                    result.AddRange(SplictRelationLinkInGrapExt(reserve, reserveLinkInDbSDGroups, reserveLinkInDbSPGroups, dataService, option));
                }
            }
            return result;
        }

        /// <summary>
        /// 关系型是通过分录中的换算率进行分配的
        /// </summary>
        /// <param name="oriLink"></param>
        /// <param name="demandSplitQty"></param>
        /// <param name="supplyOrderString"></param>
        /// <returns></returns>
        public static List<ReserveLinkView.Entity> SplictLinkSupplyInConvert(
            this ReserveLinkView oriLink,
            decimal demandSplitQty,
            string supplyOrderString)
        {
            // 切分条目
            List<ReserveLinkView.Entity> result = new List<ReserveLinkView.Entity>();

            // Works on a copy of the entry list sorted by supplyOrderString. The copy holds the
            // same entry objects, so the supply changes below apply to the link's own entries
            // while the link's entry order stays as it was.
            List<ReserveLinkView.Entity> sortEntryRows = oriLink.EntityList.ToList();
            sortEntryRows.Sort(supplyOrderString);
            foreach (ReserveLinkView.Entity sortEntryRow in sortEntryRows)
            {
                ReserveLinkView.Entity newRow = CloneEntryView(sortEntryRow);
                
                // Conversion factors are fixed at 1, so every multiply and divide by them leaves
                // quantities as they are.
                decimal srcNumerator = 1;
                decimal srcDemonitor = 1;
                //剩余
                decimal newEntrySupplyQty = sortEntryRow.BaseSupplyQty * srcDemonitor / srcNumerator;
                // Entries are drained in sort order. One that fits inside the remaining demand is
                // emptied into the new row, and the demand drops by its supply.
                if (demandSplitQty >= newEntrySupplyQty)
                {
                    sortEntryRow.BaseSupplyQty = 0;
                    newRow.BaseSupplyQty = newEntrySupplyQty * srcNumerator / srcDemonitor;
                    demandSplitQty -= newEntrySupplyQty;
                }
                else
                {
                    // A larger entry is split: the original keeps the excess and the new row takes
                    // the rest of the demand. Example: demand 30 against entry 50 leaves 20 on the
                    // entry and puts 30 in the new row.
                    sortEntryRow.BaseSupplyQty = (newEntrySupplyQty-demandSplitQty) * srcNumerator / srcDemonitor;
                    newRow.BaseSupplyQty = demandSplitQty * srcNumerator / srcDemonitor;
                    // Subtracting the whole entry supply here drives demandSplitQty to zero or
                    // below (30 - 50 = -20), which ends the loop at the next check.
                    demandSplitQty -= newEntrySupplyQty;
                }
                result.Add(newRow);
                // Each new row is added to the result before the check. The result therefore holds
                // one row per entry used, and each original entry keeps only what was not split
                // off.
                if (demandSplitQty <= 0)
                {
                    break;
                }
            }
            return result;
        }
    }
}
