/*
 * Releases, exchanges and clones reserve links: a link holds demand quantities and an EntityList
 * of supply rows, each carrying a BaseSupplyQty. GetSupplyAllocate and ExchangeReserve pass supply
 * between links. GetSupplyAllocate takes supply off a link into cloned rows, and ExchangeReserve
 * appends such rows to the links that need them, reducing the source rows in place. ReleaseLink
 * lowers a link's demand and releases the surplus supply, recursing into parent and related links.
 * It shares one visited-id set and one OperateOption across the whole recursion, and returns
 * touched links, removed rows and per-order quantity changes in a keyed dictionary.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Validation;
using static Kingdee.BOS.Context;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.PLN.App.Core.PlanOrder;
using IxbeNo.MFG.PLN.Common.BusinessEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.EnumConst;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Kingdee.BOS.Core.Metadata;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.BD.ServiceHelper;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// 预留关系层扩展方法
    /// </summary>
    public static partial class ReserveLinkExtend
    {
        #region ReserveRealocate args init
        /// <summary>
        /// 创建隔离转换日志视图
        /// </summary>
        /// <param name="billData"></param>
        /// <param name="entryRow"></param>
        /// <param name="convertRow"></param>
        /// <returns></returns>
        private static ReserveLinkConvertLogView CreateConvertLogRow(ReserveLinkView billData, ReserveLinkView.Entity entryRow, ConvertSelectRow convertRow)
        {
            var dyObj = new DynamicObject(ReserveLinkConvertLogView.DynamicObjectType);
            // Demand, source-demand and parent-demand ids come from the link header, source and
            // target bill ids come from the convert selection, and the reserve bill entry comes
            // from the entry row; the convert type is always stored as the numeric string of
            // ReserveConvertType.Region.
            var convertLogView = new ReserveLinkConvertLogView(dyObj)
            {
                //转换日志单据信息
                SrcDemandFormId = billData.SrcFormID_Id,
                SrcDemandInterId = billData.SrcInterID,
                SrcDemandEntryId = billData.SrcEntryID,
                DemandFormId = billData.DemandFormID_Id,
                DemandInterId = billData.DemandInterID,
                DemandEntryId = billData.DemandEntryID,
                ParentDemandFormId = billData.ParentFormID_Id,
                ParentDemandInterId = billData.ParentInterID,
                ParentDemandEntryId = billData.ParentEntryID,
                //源单单据数据信息
                SrcFormId = convertRow.SrcBillInfo.FormID,
                SrcInterId = convertRow.SrcBillInfo.InterID,
                srcEntryId = convertRow.SrcBillInfo.EntryID,
                SrcBillNo = convertRow.SrcBillInfo.BillNo,
                //目标单据数据信息
                TargetFormId = convertRow.SupplyBillInfo.FormID,
                TargetInterId = convertRow.SupplyBillInfo.InterID,
                TargetEntryId = convertRow.SupplyBillInfo.EntryID,
                //隔离转换原预留状态
                ReserveBillEntryId = entryRow.ReserveBillEntryID,
                ConvertType = ((int)ReserveConvertType.Region).ToString(),
            };
            return convertLogView;
        }
        #endregion

        #region 交换执行
        /// <summary>
        /// 交换执行：符合情况的记录
        /// </summary>
        /// <param name="grapLessLink">交换的关系行</param>
        /// <param name="supplyAllocateInfo">释放执行记录</param>
        /// <returns>交换记录</returns>
        public static List<GrapReserveRow> ExchangeReserve(Dictionary<ReserveLinkView, decimal> grapLessLink, Dictionary<ReserveLinkView.Entity, ReserveLinkView> supplyAllocateInfo)
        {
            // An empty list is returned, never null, so callers can iterate without checking.
            var result = new List<GrapReserveRow>();
            // 需要交换的信息为空，
            if (ListUtils.IsEmpty(grapLessLink) || ListUtils.IsEmpty(supplyAllocateInfo))
            {
                return result;
            }

            // Each key is a target link and its value is the quantity that target still has to
            // grab.
            foreach (var item in grapLessLink)
            {
                var releaseQty = item.Value;
                // The supply rows are shared across all targets and their BaseSupplyQty is reduced
                // in place, so later targets only see what earlier targets left. Example: target A
                // needs 30 and rows E1=20, E2=50 give A clones of 20 and 10, leaving E1=0 and
                // E2=40; target B then skips E1 and starts on E2's 40.
                foreach (var entryRow in supplyAllocateInfo)
                {
                    // Stops scanning supply once this target's quantity is fully covered.
                    if (releaseQty <= 0)
                    {
                        break;
                    }

                    // 基本供应数量小于等于0
                    if (entryRow.Key.BaseSupplyQty <= 0)
                    {
                        // Rows already drained, by an earlier target or a previous exchange, carry
                        // nothing to hand over.
                        continue;
                    }

                    // 排除不同阶
                    if (StringUtils.EqualsIgnoreCase(entryRow.Key.SupplyFormID_Id, "PLN_REQUIREMENTORDER"))
                    {
                        // Supply rows coming from PLN_REQUIREMENTORDER are never exchanged.
                        continue;
                    }

                    // 创建释放实体行信息
                    var supplyRow = CloneEntryView(entryRow.Key);
                    // 释放实体行的关系类型设置为需求单据-毛需求是这个状态
                    // 这个状态有点特殊，是为了不在loadLinkData中通过超配消耗过滤
                    if (supplyRow.LinkType.Equals("4"))
                    {
                        // The clone drops link type 4 to 0 and clears its secondary quantity; the
                        // original row keeps its own values.
                        supplyRow.LinkType = "0";
                        supplyRow.SecQty = 0;
                    }

                    // Each record pairs the receiving link, the link the supply came from and the
                    // cloned row holding the moved quantity.
                    var releaseInfo = new GrapReserveRow();
                    releaseInfo.tarGetLink = item.Key;
                    releaseInfo.srcLink = entryRow.Value;
                    releaseInfo.srcEntryRow = supplyRow;
                    // 释放QTY大于等于实体行总计
                    if (releaseQty >= entryRow.Key.BaseSupplyQty)
                    {
                        // 释放记录释放数等于实体行数量
                        supplyRow.BaseSupplyQty = entryRow.Key.BaseSupplyQty;
                        // 释放数减实体行数量
                        releaseQty -= entryRow.Key.BaseSupplyQty;
                        // 实体行数量设置为0
                        entryRow.Key.BaseSupplyQty = 0;
                    }
                    else
                    {
                        // Partial take: the clone gets the remaining need and the source row keeps
                        // the rest, e.g. need 10 from a row of 50 leaves the row at 40.
                        supplyRow.BaseSupplyQty = releaseQty;
                        entryRow.Key.BaseSupplyQty -= releaseQty;
                        // 释放为0
                        releaseQty = 0;
                    }

                    result.Add(releaseInfo);
                    // The clone is appended to the target link's supply rows, so the target object
                    // itself is changed, not only the returned list.
                    item.Key.EntityList.Add(supplyRow);
                }
            }

            return result;
        }
        #endregion
        #region 释放执行
        /// <summary>
        /// 获取需要执行的释放分配操作-正常
        /// </summary>
        /// <param name="link">预留关系行</param>
        /// <param name="releaseQty">释放数量</param>
        /// <returns>预留关系行</returns>
        public static Dictionary<ReserveLinkView.Entity, ReserveLinkView> GetSupplyAllocate(
            this ReserveLinkView link,
            decimal releaseQty,
            long supplyOrgId,
            List<ReserveLinkView> reserveLinkInDb,
            ref List<ReserveLinkView> result,
            bool isDeduction = false)
        {
            // 结果集预留关系集合1->*
            var realResult = new Dictionary<ReserveLinkView.Entity, ReserveLinkView>();
            // 供应集合
            var entryRows = link.EntityList.ToList();
            // 工单领料单配置未启用替代替换使用，作兼容处理；
            // 需求单据-毛需求
            // 物料
            // 子类型
            // BOM
            // 组织
            // 日期
            var grouped = GetRoReserveLink(reserveLinkInDb, link, supplyOrgId);
            // Rows from GetRoReserveLink are consumed first; each pair is a supply row and the
            // parent link it belongs to.
            if (!ListUtils.IsEmpty(grouped))
            {
                foreach (var entryLink in grouped)
                {
                    // Both factors are 1, so the conversion leaves the quantity unchanged;
                    // roReleaseQty always equals releaseQty here.
                    var yield = 1M;
                    var roYield = 1M;
                    //无计划量折算
                    var roReleaseQty = releaseQty * yield / roYield;
                    // The clone records how much was released from this row, while the original
                    // row keeps whatever supply is left.
                    var record = CloneEntryView(entryLink.Key);
                    // 如果供应大于本次释放
                    if (entryLink.Key.BaseSupplyQty > roReleaseQty)
                    {
                        // Partial release: e.g. supply 50 and release 30 give a clone of 30, leave
                        // the row at 20 and end the loop.
                        record.BaseSupplyQty = roReleaseQty;
                        entryLink.Key.BaseSupplyQty -= roReleaseQty;
                        roReleaseQty = 0;
                    }
                    else
                    {
                        // Full release: the clone takes all of the row's supply, the row is zeroed
                        // and the release shrinks by that amount.
                        record.BaseSupplyQty = entryLink.Key.BaseSupplyQty;
                        roReleaseQty -= entryLink.Key.BaseSupplyQty;
                        entryLink.Key.BaseSupplyQty = 0;
                            
                        // The row is also dropped from entryRows so the ordinary pass below cannot
                        // release it a second time.
                        link.EntityList.Remove(entryLink.Key);
                        entryRows.Remove(entryLink.Key);
                    }

                    // 计算 releaseQty 是没有无计划折算之前的底层物料分子（分母）数量（领料数量）
                    releaseQty = roReleaseQty == 0 ? 0 : roReleaseQty * roYield / yield;
                    // 当前记录的父项预留关系行需要更新数量=（工单投料-工单领料）/投料BOM分子（分母）比例
                    realResult[record] = entryLink.Value;
                        
                    // 取父级预留关系
                    if (!result.Contains(entryLink.Value))
                    {
                        // The parent link goes into the caller's ref list only once, however many
                        // of its rows are released.
                        result.Add(entryLink.Value);
                    }

                    if (releaseQty <= 0)
                    {
                        break;
                    }
                }
            }
                
            // 投料转移过来的不用走后续正常逻辑,后续逻辑在正向展开时会把上下级关系表根据投料转移以及转移的一级投料变化后重新计算；
            if (releaseQty == 0)
            {
                // Quantity fully covered by the grouped rows skips the priority-ordered pass
                // entirely.
                return realResult;
            }

            #region 释放普通分配方式
            // 排序优先级字段
            var compareField = "SupplyPriority ASC,ConsumPriority DESC,SupplyDate DESC";
            // Ordinary rows are released in the order given by this sort string: ascending supply
            // priority, then descending consume priority, then descending supply date.
            entryRows.Sort(compareField);
            foreach (var entryRow in entryRows)
            {
                var yield = 1M;
                //无计划量折算
                var roYield = 1M;
                var roReleaseQty = releaseQty * yield / roYield;

                // Each released portion is again a clone, and it is keyed to this link rather than
                // to a parent.
                var record = CloneEntryView(entryRow);
                // 如果释放大于等于本条
                if (roReleaseQty >= entryRow.BaseSupplyQty)
                {
                        
                    // Example: release 30 against rows of 10 and 50 in sorted order gives clones
                    // of 10 and 20; the first row is zeroed and removed from the link.
                    record.BaseSupplyQty = entryRow.BaseSupplyQty;
                    roReleaseQty -= entryRow.BaseSupplyQty;
                        
                    // 为了实现OperationLink 过程中剩余量的释放对主生产计划替代路线单位用量的取值不变
                    entryRow.BaseSupplyQty = 0;
                        
                    // Only link.EntityList is changed; the loop walks the entryRows copy, so
                    // removal during iteration is allowed.
                    link.EntityList.Remove(entryRow);
                }
                else
                {
                    // 释放小于本条
                    record.BaseSupplyQty = roReleaseQty;
                    // With isDeduction the original row keeps its full quantity on a partial
                    // release; only the clone shows the released part.
                    if (!isDeduction)
                    {
                        entryRow.BaseSupplyQty -= roReleaseQty;
                    }

                    roReleaseQty = 0;
                }

                // 计算 releaseQty 是没有无计划折算之前的底层物料分子（分母）数量（领料数量）
                releaseQty = roReleaseQty == 0 ? 0 : roReleaseQty * roYield / yield;
                // 当前记录的父项预留关系行需要更新数量=（工单投料-工单领料）/投料BOM分子（分母）比例
                realResult[record] = link;
                if (releaseQty == 0)
                {
                    break;
                }
            }
            #endregion
            // Each returned key is a cloned row holding a released quantity, mapped to the link it
            // was taken from.
            return realResult;
        }

        /// <summary>
        /// 克隆link
        /// </summary>
        /// <param name="link"></param>
        /// <returns></returns>
        public static ReserveLinkView CloneLinkView(this ReserveLinkView link, bool isCopyFixScapQty = false)
        {
            // 克隆需求对象
            var reserveLink = OrmUtils.Clone(link.DataEntity, false, true) as DynamicObject;
            var demandView = new ReserveLinkView(reserveLink);
            // Unless asked, the copy's fixed scrap quantity is reset to 0, so a cloned demand does
            // not carry the original's scrap again.
            if (!isCopyFixScapQty)
            {
                demandView.BaseFixScrapQty = 0;
            }
                
            return demandView;
        }

        /// <summary>
        /// 克隆entryRow
        /// </summary>
        /// <param name="entryRow"></param>
        /// <returns></returns>
        public static ReserveLinkView.Entity CloneEntryView(this ReserveLinkView.Entity entryRow)
        {
            // The copy is a new DynamicObject wrapped in a new Entity, so changing its quantities
            // does not touch the source row.
            var demand = OrmUtils.Clone(entryRow.DataEntity, false, true) as DynamicObject;
            return new ReserveLinkView.Entity(demand);
        }

        /// <summary>
        /// 释放预留供应指定数量，返回已被释放的供应信息集合
        /// </summary>
        /// <param name="link">预留关系行</param>
        /// <param name="releaseQty">释放数量</param>
        public static Dictionary<string, object> ReleaseLink(this ReserveLinkView link, decimal releaseQty, long supplyOrgId, List<ReserveLinkView> reserveLinkInDb, ReserveDataService dataService, ReserveLinkCacheManage reserveLinkViewDicCache, bool isDeduction = false)
        {
            // The secondary quantity worked out by the release is kept in a local here and
            // discarded.
            decimal releaseSecQty = 0;
            return ReleaseLink(link, releaseQty, ref releaseSecQty, supplyOrgId, reserveLinkInDb, dataService, reserveLinkViewDicCache, isDeduction);
        }

        public static Dictionary<string, object> ReleaseLink(this ReserveLinkView link, decimal releaseQty, ref decimal releaseSecQty, long supplyOrgId, List<ReserveLinkView> reserveLinkInDb, ReserveDataService dataService, ReserveLinkCacheManage reserveLinkViewDicCache,bool isDeduction = false)
        {
            // The option carries the deduction flag and a fresh visited-id set into the private
            // overload, which passes the same option down its whole recursion.
            var option = OperateOption.Create();
            HashSet<long> lstExistxReserve = new HashSet<long>();
            option.SetVariableValue("isDeduction", isDeduction);
            option.SetVariableValue("lstExistxReserve", lstExistxReserve);

            return ReleaseLink(link, releaseQty, ref releaseSecQty, supplyOrgId, reserveLinkInDb, dataService, reserveLinkViewDicCache, option);
        }
        /// <summary>
        /// Returns a dictionary with three fixed keys: ReserveLinkData for links whose quantities
        /// changed, RemoveSupplyRows for rows fully released, and RoUpdateRecord for per-order
        /// quantity changes.
        /// </summary>
        private static Dictionary<string, object> ReleaseLink(this ReserveLinkView link, decimal releaseQty, ref decimal releaseSecQty, long supplyOrgId, List<ReserveLinkView> reserveLinkInDb, ReserveDataService dataService, ReserveLinkCacheManage reserveLinkViewDicCache, OperateOption option)
        {
            bool isDeduction = false;
            HashSet<long> lstExistxReserve = new HashSet<long>();
            if (option == null)
            {
                option = OperateOption.Create();
            }
            // If the option lacks an entry, the out value is left as the language default: false
            // for the flag, null for the set.
            option.TryGetVariableValue("isDeduction", out isDeduction);
            option.TryGetVariableValue("lstExistxReserve", out lstExistxReserve);
            // The new set is stored back into the option, so recursive calls receiving the same
            // option share it.
            if (lstExistxReserve == null)
            {
                lstExistxReserve = new HashSet<long>();
                option.SetVariableValue("lstExistxReserve", lstExistxReserve);
            }
            //下层关系链影响数据
            var result = new Dictionary<string, object>();
            // Keyed by supply order id, this holds absolute quantity changes gathered here and
            // merged up from recursive calls.
            Dictionary<long, decimal> dicRoUpdate = new Dictionary<long, decimal>();
            Dictionary<ReserveLinkView.Entity, decimal> relationResult = new Dictionary<ReserveLinkView.Entity, decimal>();
            // Marks, per ordinary row, whether all of its supply was released; this decides how
            // related links are released further down.
            Dictionary<ReserveLinkView.Entity, bool> dicIsReleaseAll = new Dictionary<ReserveLinkView.Entity, bool>();
            //释放分别预留关系更新的数量，如果有则更新
            List<ReserveLinkView> reserverelease = new List<ReserveLinkView>();//更新的父项预留表头集合
            List<ReserveLinkView.Entity> lstRemoveRows = new List<ReserveLinkView.Entity>();
            // The collections are placed in the result before any early return, so callers always
            // find all three keys.
            result["ReserveLinkData"] = reserverelease;
            result["RemoveSupplyRows"] = lstRemoveRows;
            result["RoUpdateRecord"] = dicRoUpdate;
            if (link == null)
            {
                return result;
            }
            //供应集合
            if (ListUtils.IsEmpty(link.EntityList))
            {
                return result;
            }
            var entryRows = link.EntityList.ToList();
            // Recording this link's id before any recursion keeps parent or related links from
            // cycling back to it; links with id 0 are not tracked.
            if (link.Id > 0)
            {
                lstExistxReserve.Add(link.Id);
            }
            //新建或单据行内已释放的，不全部更新供需，留到库存更新时更新供需一致性
            if (isDeduction)
            {
                // With deduction the demand is left as it is and releaseQty is applied directly to
                // the supply rows.
                reserverelease.Add(link);
            }
            else
            {
                // Demand is lowered by the release, floored at 0, and only supply beyond the new
                // demand is released. Example: demand 100, supply 100, release 30 gives demand 70
                // and releases 30; with supply 60 the new demand 70 still covers it and nothing is
                // released.
                link.BaseDemandQty = link.BaseDemandQty <= releaseQty ? 0 : link.BaseDemandQty - releaseQty;
                reserverelease.Add(link);
                //本次要释放的供应的量
                decimal subQty = entryRows.Sum(p => p.BaseSupplyQty);
                if (link.BaseDemandQty >= subQty)
                {
                    return result;
                }
                else
                {
                    // From here releaseQty means the surplus supply, not the amount passed in.
                    releaseQty = subQty - link.BaseDemandQty;
                }
            }
            // 供应信息
            var grouped = GetRoReserveLink(reserveLinkInDb, link, supplyOrgId);
            // 根据优先级预留，获取到的必然是需求单据-物料需求计划的记录，或需求单据-PRD_MO的记录
            // 修改工单领料、销售订单等释放其他领域的单据这里也需要考虑用无计划折算，在其他领域尚没有细致的考虑无计划折算的计算，故先忽略这里的计算
            if (!ListUtils.IsEmpty(grouped))
            {
                foreach (var entryLink in grouped)
                {
                    // A pair whose parent is this link itself is skipped so the link does not
                    // release into itself.
                    if (entryLink.Value.Equals(link))
                    {
                        continue;
                    }

                    //避免死循环
                    if (entryLink.Value.Id > 0 && lstExistxReserve.Contains(entryLink.Value.Id))
                    {
                        continue;
                    }
                    // A parent is marked visited before recursing into it, so it is released at
                    // most once per top-level call.
                    if (entryLink.Value.Id > 0)
                    {
                        lstExistxReserve.Add(entryLink.Value.Id);
                    }

                    //无计划量折算
                    var roReleaseQty = releaseQty;
                    // The row's supply before this release is kept so the parent's share can be
                    // worked out from the before and after quantities.
                    var roMoQty = entryLink.Key.BaseSupplyQty;

                    // 如果供应大于本次释放
                    if (entryLink.Key.BaseSupplyQty > roReleaseQty)
                    {
                        // 如果释放小于分配数量
                        entryLink.Key.BaseSupplyQty = entryLink.Key.BaseSupplyQty - roReleaseQty;
                        // The row is reduced first, so the secondary-quantity update and the
                        // parent calculation both see the remaining supply.
                        dataService.SubSecQty(entryLink.Key, ref releaseSecQty, false);
                        decimal OwnerReleaseQty = dataService.GetParentSubQty(roMoQty, entryLink.Key.BaseSupplyQty, entryLink.Value, entryLink.Key.YieldRate);
                        // The parent link's own share is released recursively with the same
                        // option, and its three result collections are merged into this call's.
                        var roReleaseResult = ReleaseLink(entryLink.Value, OwnerReleaseQty, ref releaseSecQty, supplyOrgId, reserveLinkInDb, dataService, reserveLinkViewDicCache, option);
                        reserverelease.AddRange((List<ReserveLinkView>)roReleaseResult["ReserveLinkData"]);
                        lstRemoveRows.AddRange((List<ReserveLinkView.Entity>)roReleaseResult["RemoveSupplyRows"]);
                        AddRoUpdateRecordNext(dicRoUpdate, (Dictionary<long, decimal>)roReleaseResult["RoUpdateRecord"]);
                        roReleaseQty = 0;
                    }
                    else
                    {
                        // In the full-release branch the parent quantity is computed with 0 as the
                        // remaining supply, and the row is only zeroed after the recursion
                        // returns.
                        dataService.SubSecQty(entryLink.Key, ref releaseSecQty, true);
                        var instanceReleaseQty = dataService.GetParentSubQty(roMoQty, 0, entryLink.Value, entryLink.Key.YieldRate);
                        var roReleaseResult = ReleaseLink(entryLink.Value, instanceReleaseQty, ref releaseSecQty, supplyOrgId, reserveLinkInDb, dataService, reserveLinkViewDicCache, option);
                        reserverelease.AddRange((List<ReserveLinkView>)roReleaseResult["ReserveLinkData"]);
                        lstRemoveRows.AddRange((List<ReserveLinkView.Entity>)roReleaseResult["RemoveSupplyRows"]);
                        AddRoUpdateRecordNext(dicRoUpdate, (Dictionary<long, decimal>)roReleaseResult["RoUpdateRecord"]);
                        roReleaseQty -= entryLink.Key.BaseSupplyQty;
                        entryLink.Key.BaseSupplyQty = 0;
                        //原型中这种情况，释放源没有移除，生成的预留关系更新数据是没有主键的预留关系，保存失败重置预留状态为创建的释放会报错
                        //现只清空其供应数量
                        link.EntityList.Remove(entryLink.Key);
                        // Removing the row from entryRows keeps the ordinary pass below from
                        // releasing it again.
                        entryRows.Remove(entryLink.Key);
                        // Fully released rows are reported so callers can delete or reset them.
                        lstRemoveRows.Add(entryLink.Key);
                    }
                        

                    //释放完毕，依次回算，后续供应等于需求
                    // 计算 releaseQty 是没有无计划折算之前的分子（分母）数量
                    releaseQty = roReleaseQty == 0 ? 0 : roReleaseQty;
                    if (releaseQty <= 0)
                    {
                        break;
                    }
                }

            }

            // When the parent-linked rows absorb the whole release, related-link propagation below
            // is skipped.
            if (releaseQty == 0)
            {
                return result;
            }

            #region 释放普通分配方式
            // 置零，后续直接减
            // 排序优先级字段
            var compareField = "SupplyPriority ASC,ConsumPriority DESC,SupplyDate DESC";
            // The remaining release is taken from ordinary rows in the same priority order as in
            // GetSupplyAllocate.
            entryRows.Sort(compareField);
            foreach (var entryRow in entryRows)
            {


                //无计划量折算
                var roReleaseQty = releaseQty;
                // Each row reached is registered before it changes, so every row the loop touches
                // takes part in the propagation below.
                relationResult[entryRow] = 0;
                dicIsReleaseAll[entryRow] = false;
                // 如果释放大于等于分配数量
                if (roReleaseQty >= entryRow.BaseSupplyQty)
                {
                    // The stored value is always the supply before release; the row's new
                    // BaseSupplyQty is the after value, and AddRoUpdateRecord and GetParentSubQty
                    // use both.
                    relationResult[entryRow] = entryRow.BaseSupplyQty;
                    roReleaseQty -= entryRow.BaseSupplyQty;
                    entryRow.BaseSupplyQty = 0;
                    // The secondary-quantity update runs after zeroing, with true marking a full
                    // release.
                    dataService.SubSecQty(entryRow, ref releaseSecQty, true);
                    link.EntityList.Remove(entryRow);
                    lstRemoveRows.Add(entryRow);
                    dicIsReleaseAll[entryRow] = true;
                }
                else
                {
                    // 释放小于本条
                    relationResult[entryRow] = entryRow.BaseSupplyQty;
                    // Partial release: e.g. supply 50 and release 30 leave 20, with 50 stored as
                    // the before value.
                    entryRow.BaseSupplyQty = entryRow.BaseSupplyQty - roReleaseQty;
                    dataService.SubSecQty(entryRow, ref releaseSecQty, false);
                    roReleaseQty = 0;
                }
                // 计算 releaseQty 是没有无计划折算之前的分子（分母）数量
                releaseQty = roReleaseQty == 0 ? 0 : roReleaseQty;
                // The loop stops at the first row that absorbs the rest, so later rows are never
                // registered.
                if (releaseQty == 0)
                {
                    break;
                }
            }
            #endregion
            //释放分别预留关系更新的数量，如果有则更新
            AddRoUpdateRecord(dicRoUpdate, relationResult);
            // Every touched row passes its release on to the links found related to it in the
            // cached groups.
            foreach (var doRelationView in relationResult)
            {
                var relationViews = FindRelationLinksExt(doRelationView.Key, link, reserveLinkViewDicCache.ReserveLinkInDbSDGroups, reserveLinkViewDicCache.ReserveLinkInDbSPGroups);
                var isReleaseAll = dicIsReleaseAll[doRelationView.Key];
                if (!ListUtils.IsEmpty(relationViews))
                {
                    foreach (var relationView in relationViews)
                    {
                        // Related links with no supply rows, or the current link itself, have
                        // nothing to release.
                        if (ListUtils.IsEmpty(relationView.EntityList) || relationView.Equals(link))
                        {
                            continue;
                        }

                        //避免死循环
                        if (relationView.Id > 0 && lstExistxReserve.Contains(relationView.Id))
                        {
                            continue;
                        }

                        if (relationView.Id > 0)
                        {
                            lstExistxReserve.Add(relationView.Id);
                        }

                        decimal newReleaseQty = 0;
                        // A fully released row releases the related link's whole demand; a partial
                        // one passes a share computed from the row's before and after quantities.
                        if(isReleaseAll)
                        {
                            newReleaseQty = relationView.BaseDemandQty;
                        }
                        else
                        {
                            newReleaseQty = dataService.GetParentSubQty(doRelationView.Value, doRelationView.Key.BaseSupplyQty, relationView, doRelationView.Key.YieldRate);
                        }
                        // Each related link is released through the full recursion, and its
                        // results are merged like the parent releases.
                        var roReleaseResult = ReleaseLink(relationView, newReleaseQty, ref releaseSecQty, supplyOrgId, reserveLinkInDb, dataService, reserveLinkViewDicCache, option);
                        reserverelease.AddRange((List<ReserveLinkView>)roReleaseResult["ReserveLinkData"]);
                        lstRemoveRows.AddRange((List<ReserveLinkView.Entity>)roReleaseResult["RemoveSupplyRows"]);
                        AddRoUpdateRecordNext(dicRoUpdate, (Dictionary<long, decimal>)roReleaseResult["RoUpdateRecord"]);
         
                    }
                }
            }
            // The returned collections include everything gathered from all recursive calls.
            return result;
        }
        #endregion
        #region 预留关系工单配套工单领料更新
        /// <summary>
        /// Sums how much supply changed on rows coming from PLN_REQUIREMENTORDER, keyed by the
        /// supplying order's id; values hold the supply before release and keys hold the current
        /// supply. Example: 50 before and 30 now add 20 to that order's entry.
        /// </summary>
        public static void AddRoUpdateRecord(Dictionary<long, decimal> dicRoUpdate, Dictionary<ReserveLinkView.Entity, decimal> relationResult)
        {
            if (ListUtils.IsEmpty(relationResult))
            {
                return;
            }
            foreach (var RelationResult in relationResult)
            {
                // Rows from any other supply form are left out of the record.
                if (StringUtils.EqualsIgnoreCase(RelationResult.Key.SupplyFormID_Id, "PLN_REQUIREMENTORDER"))
                {
                    // Rows of the same order share one key, so their changes add up.
                    var supplyId = Convert.ToInt64(RelationResult.Key.SupplyInterID);
                    if (dicRoUpdate.Keys.Contains(supplyId))
                    {
                        // The absolute value keeps each contribution non-negative whichever of the
                        // two quantities is larger.
                        dicRoUpdate[supplyId] = dicRoUpdate[supplyId] + Math.Abs(RelationResult.Value - RelationResult.Key.BaseSupplyQty);
                    }
                    else
                    {
                        dicRoUpdate[supplyId] = Math.Abs(RelationResult.Value - RelationResult.Key.BaseSupplyQty);
                    }
                }
            }
        }
        #endregion
    }
}
