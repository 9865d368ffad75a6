/*
 * Releases an outbound stock row's quantity from a demand link and moves any supply the link no
 * longer needs onto other links. It first lowers the link's demand, or in deduction mode treats
 * the whole released quantity as surplus. It then takes the supply entries cached for the outbound
 * row and consumes them in priority order, shrinking or removing each entry and optionally
 * recording a warning row for it. When there is a surplus, GetSupplyAllocate and ExchangeReserve
 * move the taken quantities, the cache and reserveLinkInDb gain any new links, and related links
 * are released recursively. outStockRow.ReleaseQty and SecInvQty are changed in place, and the
 * touched links are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveLinkView;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    /// <summary>
    /// 预留关系的拓展方法
    /// </summary>
    public static partial class ReserveLinkExtend
    {
        #region 扩展方法

        /// <summary>
        /// 释放预留关系-按产出资源
        /// </summary>
        /// <param name="link"></param>
        /// <param name="outStockRow">出库行</param>
        /// <param name="reserveLinkInDb">关系单据内的所有数据</param>
        /// <param name="warningLinks"></param>
        /// <param name="dataService"></param>
        /// <param name="reserveLinkViewDicCache">关系数据缓存</param>
        /// <param name="isDeduction">是否抵扣</param>
        /// <returns>关系更新DBID</returns>
        public static List<ReserveLinkView> ReleaseByGrapLessLink(this ReserveLinkView link,
            OutStockReleaseRow outStockRow,
            List<ReserveLinkView> reserveLinkInDb,
            List<ReserveWarningViewWithDb> warningLinks,
            ReserveDataService dataService,
            ReserveLinkCacheManage reserveLinkViewDicCache, bool isDeduction = false)
        {
            // 分配后剩余，要求再平衡
            bool isNeedReBalanceGrap = false;
            // 剩余数量
            decimal usrGrapQty = 0M;
            // 排序规则,先紧急，需求日期为空，需求单ID为空
            string sortList = "Priority ASC,DemandDate DESC,SrcFomIdPriority ASC";
            // 出库单行释放量
            decimal outStockRowQty = outStockRow.ReleaseQty;

            // 本次调整后产生的关系，供下游使用
            List<ReserveLinkView> releaseResult = new List<ReserveLinkView>();

            // 记录抓取被调整的关系数量
            var baseSupplyQtys = new Dictionary<ReserveLinkView, decimal>();

            // In deduction mode the demand is left untouched, and the surplus is the full release
            // quantity, taken from outStockRowQty, which was read before the loop below lowers
            // outStockRow.ReleaseQty.
            if (isDeduction)
            {
                releaseResult.Add(link);

                isNeedReBalanceGrap = true;// 抓取再分配

                // 被抓取
                usrGrapQty = outStockRowQty;
            }
            else
            {
                // 关系需求量对应减少
                link.BaseDemandQty = link.BaseDemandQty <= outStockRowQty ? 0 : link.BaseDemandQty - outStockRowQty;
                releaseResult.Add(link);

                // 当前需求数量减去供应分录数量得出用来抓取的数量
                // 供应分录数量
                var baseSupplyQty = link.EntityList.ToList().Sum(p => p.BaseSupplyQty);
                // Demand is floored at zero. With demand 100 and release 30 it becomes 70, and if
                // the supply entries total 90, the surplus is 20. With release 120 demand becomes
                // 0 and the whole 90 is surplus.
                if (link.BaseDemandQty < baseSupplyQty)
                {
                    isNeedReBalanceGrap = true;// 抓取再分配
                    usrGrapQty = baseSupplyQty - link.BaseDemandQty;
                }
            }
            // 获取计划或物料的抓取需求
            string lessKey = $"{outStockRow.OutStockRowInfo.FormID}||{outStockRow.OutStockRowInfo.InterID}||{outStockRow.OutStockRowInfo.EntryID}";
            //key:产出出库单的ID主键,pair.key 关系值 pair.value预留值

            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> queryGrapLinks = null;
            // Candidates come from the cache, keyed by FormID||InterID||EntryID of the outbound
            // row, as pairs of a supply entry and the link that owns it. With no cached pairs the
            // method returns only the demand link and skips rebalancing, even when
            // isNeedReBalanceGrap is set.
            var queryResult = reserveLinkViewDicCache.ReserveWeekLinkSupplyGroups.TryGetValue(lessKey, out queryGrapLinks);
            if (!queryResult)
            {
                //无可被通过释放的供应
                return releaseResult;
            }

            #region 释放
            // 排序后使用，防止修改DataRow导致排序改变
            var queryGrapLinkViews = queryGrapLinks
                .Where(p => !p.Value.Equals(link))
                .Select(p => new { link = p.Value, entryRow = p.Key }).ToList();
            // The demand link itself is excluded, so its own entries are never consumed here. If
            // nothing else remains, the method returns early, again without rebalancing.
            if (ListUtils.IsEmpty(queryGrapLinkViews))
            {
                return releaseResult;
            }

            // Links are made distinct and sorted once, before any entry changes, so later quantity
            // edits cannot reorder the walk: Priority ascending, then DemandDate descending, then
            // SrcFomIdPriority ascending.
            var queryGrapLinkSource = queryGrapLinkViews.Select(p => p.link).Distinct().ToList();
            queryGrapLinkSource.Sort(sortList);

            foreach (var queryGrapLink in queryGrapLinkSource)
            {
                // Total taken from this link's entries in this pass, later recorded in
                // baseSupplyQtys for the exchange step.
                decimal grapReleaseQty = 0;
                var rowQueryGrapLinks = queryGrapLinkViews.Where(p => p.link.Equals(queryGrapLink));
                if (ListUtils.IsEmpty(rowQueryGrapLinks))
                {
                    continue;
                }
                foreach (var linkViews in rowQueryGrapLinks)
                {
                    #region 记录日志
                    // Entries at zero or below are skipped and produce no warning row.
                    if (linkViews.entryRow.BaseSupplyQty <= 0)
                    {
                        continue;
                    }

                    // 构造预警关系
                    ReserveWarningViewWithDb link4Warning = null;
                    // A warning row is built only when ObjectUtils.IsNullOrEmpty reports
                    // warningLinks as non-empty. Missing demand or supply dates become
                    // DateTime.MinValue, and both sequence numbers are set to zero.
                    if (!ObjectUtils.IsNullOrEmpty(warningLinks))
                    {
                        link4Warning = new ReserveWarningViewWithDb();
                        link4Warning.DemandFormId = linkViews.link.DemandFormID_Id;
                        link4Warning.DemandInterId = linkViews.link.DemandInterID;
                        link4Warning.DemandEntryId = linkViews.link.DemandEntryID;
                        link4Warning.DemandEntrySeqNo = 0;
                        link4Warning.DemandBillNo = linkViews.link.DemandBillNO;
                        link4Warning.DemandDate = (linkViews.link.DemandDate == null ? DateTime.MinValue : linkViews.link.DemandDate).Value;

                        link4Warning.SupplyFormId = linkViews.entryRow.SupplyFormID_Id;
                        link4Warning.SupplyInterId = linkViews.entryRow.SupplyInterID;
                        link4Warning.SupplyBillNo = linkViews.entryRow.SupplyBillNO;
                        link4Warning.SupplyEntryId = linkViews.entryRow.SupplyEntryID;
                        link4Warning.SupplyEntrySeqNo = 0;
                        link4Warning.SupplyDate = (linkViews.entryRow.SupplyDate == null ? DateTime.MinValue : linkViews.entryRow.SupplyDate).Value;

                        link4Warning.UnitId = linkViews.entryRow.BaseSupplyUnitID_Id;
                        link4Warning.MaterialId = linkViews.entryRow.SupplyMaterialID_Id;
                    }

                    #endregion

                    // 本次通过计划，释放出库单行数量不小于供应数量
                    if (outStockRow.ReleaseQty >= linkViews.entryRow.BaseSupplyQty)
                    {
                        // 释放完
                        outStockRow.ReleaseQty -= linkViews.entryRow.BaseSupplyQty;
                        // Example with ReleaseQty 50 and entries of 30 and 40: the 30 entry is
                        // fully consumed here, leaving ReleaseQty 20 and grapReleaseQty 30, and is
                        // removed. The 40 entry then takes the partial branch, dropping to 20,
                        // while grapReleaseQty reaches 50 and ReleaseQty 0.
                        grapReleaseQty += linkViews.entryRow.BaseSupplyQty;

                        #region 记录日志
                        if (!ObjectUtils.IsNullOrEmpty(warningLinks))
                        {
                            link4Warning.SupplyQty = linkViews.entryRow.BaseSupplyQty;
                        }

                        // 成功释放赋值
                        #endregion

                        // 被释放移除
                        linkViews.entryRow.BaseSupplyQty = 0;
                        // Removing the entry from EntityList does not disturb the inner loop,
                        // which walks the materialized queryGrapLinkViews list instead.
                        linkViews.link.EntityList.Remove(linkViews.entryRow);
                    }
                    else // 本次抓取量小
                    {
                        // The partial branch uses up whatever release remains, leaves the entry
                        // with its reduced positive quantity, and sets ReleaseQty to zero so both
                        // loops stop.
                        grapReleaseQty += outStockRow.ReleaseQty;
                        // 释放不全
                        linkViews.entryRow.BaseSupplyQty -= outStockRow.ReleaseQty;

                        #region 记录日志
                        // 操作成功赋值
                        if (!ObjectUtils.IsNullOrEmpty(warningLinks))
                        {
                            link4Warning.SupplyQty = outStockRow.ReleaseQty;
                        }
                        #endregion

                        // 并且结束
                        outStockRow.ReleaseQty = 0;
                    }
                    #region 记录日志

                    if (!ObjectUtils.IsNullOrEmpty(warningLinks))
                    {
                        warningLinks.Add(link4Warning);
                    }
                    #endregion

                    // 释放量ed后释放中断
                    if (outStockRow.ReleaseQty <= 0)
                    {
                        // Stops scanning this link's entries once the release is used up; the
                        // check after the inner loop then stops scanning further links.
                        break;
                    }
                }
                // 被抓取被缓冲池会直接通过内存地址修改，不需要的修改的关系从数据包中移除
                // 记录数量，防止后续重复循环
                if (grapReleaseQty > 0)
                {
                    // Only links that actually gave up quantity are recorded, keyed by the link
                    // object, with the amount summed over their entries.
                    baseSupplyQtys[queryGrapLink] = grapReleaseQty;
                }
                // 加入临时池,防止后续循环被抓取量被清空没有再平衡的机会
                if (!releaseResult.Contains(queryGrapLink))
                {
                    // Every visited link is kept in the result, even one that gave up nothing, so
                    // its state reaches the rebalance step and the caller.
                    releaseResult.Add(queryGrapLink);
                }

                // 释放完成
                if (outStockRow.ReleaseQty <= 0)
                {
                    break;
                }
            }

            #endregion

            #region 过程中被抓取，再平衡

            // Runs only when a surplus was found, and only if neither early return was taken.
            if (isNeedReBalanceGrap)
            {
                // 通过内存找关系表的供应分录，被抓取量再平衡
                var queryGrapSupplyQtysNow = GetSupplyAllocate(link, usrGrapQty, outStockRow.SupplyOrgId, reserveLinkInDb, ref releaseResult, isDeduction);

                // GetSupplyAllocate receives the surplus usrGrapQty and can add to releaseResult
                // through ref. ExchangeReserve pairs the quantities just taken, in baseSupplyQtys,
                // with the allocated entries to produce rows holding a target link and a source
                // entry.
                var rebalanceRows = ExchangeReserve(baseSupplyQtys, queryGrapSupplyQtysNow);

                // 内存再创建关系
                if (!ListUtils.IsEmpty(rebalanceRows))
                {
                    foreach (var tarGetLinkBalance in rebalanceRows)
                    {
                        // Each exchanged row is registered in the cache's supply dictionary before
                        // being split against the SD and SP groups, and the links the split
                        // returns are appended to the result.
                        reserveLinkViewDicCache.CreateSupplydic(tarGetLinkBalance.tarGetLink, tarGetLinkBalance.srcEntryRow, false);
                        releaseResult.AddRange(SplictRelationLinkInGrapExt(tarGetLinkBalance, reserveLinkViewDicCache.ReserveLinkInDbSDGroups, reserveLinkViewDicCache.ReserveLinkInDbSPGroups, dataService, isDeduction));
                    }

                    // 临时关系池中有存在数据库中没有的，增加到数据库缓存中
                    foreach (var linkBlanance in releaseResult)
                    {
                        // Links created while rebalancing are added to both reserveLinkInDb and
                        // the cache, so later calls sharing these collections see them; links
                        // already present are not added again.
                        if (!reserveLinkInDb.Contains(linkBlanance))
                        {
                            reserveLinkInDb.Add(linkBlanance);
                            reserveLinkViewDicCache.AddLinkToCache(linkBlanance);
                        }

                    }
                }

                // Allocated entries that still hold positive supply are followed to their related
                // links, so dependent reservations are released in proportion.
                var newLinkInfos = queryGrapSupplyQtysNow
                    .Where(p => p.Key.BaseSupplyQty > 0)
                    .Select(p => new { link = p.Value, entryRow = p.Key })
                    .ToList();
                if (!ListUtils.IsEmpty(newLinkInfos))
                {
                    foreach (var linkInfo in newLinkInfos)
                    {
                        var toConsumeLinks = FindRelationLinksExt(linkInfo.entryRow, linkInfo.link, reserveLinkViewDicCache.ReserveLinkInDbSDGroups, reserveLinkViewDicCache.ReserveLinkInDbSPGroups);
                        foreach (var toConsumeLink in toConsumeLinks)
                        {
                            if (!ListUtils.IsEmpty(toConsumeLink.EntityList))
                            {
                                // GetReleaseQtyByParentQty turns the entry's supply quantity and
                                // its YieldRate into a quantity for the related link; related
                                // links with no entries are skipped.
                                var qty = dataService.GetReleaseQtyByParentQty(linkInfo.entryRow.BaseSupplyQty, toConsumeLink, linkInfo.entryRow.YieldRate);
                                // 内存递归扣减记录的依赖量
                                decimal secInvQty = outStockRow.SecInvQty;
                                // ReleaseLink adjusts the secondary inventory quantity through a
                                // local ref copy, which is written back to outStockRow after each
                                // call, so the next call sees the running value. The links it
                                // touched are read from the ReserveLinkData entry of the returned
                                // dictionary.
                                Dictionary<string, object> recorder = ReleaseLink(toConsumeLink, qty, ref secInvQty, outStockRow.SupplyOrgId, reserveLinkInDb, dataService, reserveLinkViewDicCache, false);
                                outStockRow.SecInvQty = secInvQty;
                                releaseResult.AddRange((List<ReserveLinkView>)recorder["ReserveLinkData"]);
                            }
                        }
                    }
                }
            }
            #endregion

            // The list holds, in order, the demand link, each visited candidate link, then links
            // added by allocation, splitting and recursive release.
            return releaseResult;
        }

        #endregion
    }
}
