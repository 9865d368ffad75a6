/*
 * Releases reservation quantity held against given supply rows and collects the links that must
 * then be deleted or saved. Do loads every relation link touching those rows, builds a lookup
 * cache from that list, merges duplicate supply rows and sorts the links. Each merged row then
 * draws its quantity down across matching link entries in sort order, optionally releasing
 * dependent sub-links too. Results are appended to DeleteLinks, ReservelinkData and
 * ReserveBillEntryStatus, so the caller must supply those lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Util;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.EntityHelper.DLinq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    public class ReleaseWeakLinkSupply : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// When true, only links whose ReserveType is "1" are released; Do sets it from the
        /// "IsReleaseWeekSupply" option on each run.
        /// </summary>
        private bool isOnlyReleaeWeekLink = true;

        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy
        {
            get;
            set;
        }

        [InputProperty]
        public Context Context
        {
            get;
            set;
        }

        [InputProperty]
        public OperateOption Option
        {
            get;
            set;
        }

        [InputProperty]
        public FormMetadata LinkMetaData
        {
            get;
            set;
        }

        [InputProperty]
        public ReserveDataService DataService
        {
            get;
            set;
        }

        [InputProperty]
        [OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        [InputProperty]
        public IEnumerable<ReleaseRowInfo> ReleaseSupplyInfo { get; set; }

        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// 预留单状态集合
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }


        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        [InputProperty]
        [OutputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        public override string Name
        {
            get
            {
                return base.Name;
            }
        }

        public override void Do()
        {
            // With no supply rows, nothing is loaded and every output property keeps the value it
            // was given.
            if (ListUtils.IsEmpty<ReleaseRowInfo>(ReleaseSupplyInfo))
            {
                return;
            }
            var bills = ReleaseSupplyInfo.Select(p => new Kingdee.BOS.Core.BusinessFlow.ReserveLogic.OriBillInfo(p.FormID, p.InterID, p.EntryID)).ToList();
            // If the option lacks the variable, the out argument has overwritten the field, so it
            // is reset to true.
            if (!Option.TryGetVariableValue<bool>("IsReleaseWeekSupply", out isOnlyReleaeWeekLink))
            {
                isOnlyReleaeWeekLink = true;
            }
            ReserveLinkDataInDb = DataService.GetAllRelationLinkView(bills, LinkMetaData.BusinessInfo, false).Cast<ReserveLinkView>().ToList();
            // Sub-link lookups in ReleaseLinkSupply go through this cache, which is built from the
            // freshly loaded list.
            ReserveLinkViewDicCache = new ReserveLinkCacheManage(ReserveLinkDataInDb);

            // Rows for the same form, bill and entry are merged with summed BaseQty, so each
            // supply entry is handled once; for example, 3 and 5 become one row of 8.
            var group = ReleaseSupplyInfo.GroupBy(p => new { formId = p.FormID, interId = p.InterID, entryId = p.EntryID })
                        .Select(c => new ReleaseRowInfo(c.Key.formId, c.Key.interId, c.Key.entryId) { BaseQty = c.Sum(d => d.BaseQty) })
                        .ToList();
            var orderRule = "Priority ASC,DemandDate DESC,SrcFomIdPriority ASC";
            // The order decides which links give up quantity first: lower Priority first, then the
            // later DemandDate among equal priorities.
            ReserveLinkDataInDb.Sort(orderRule);
            foreach (var supply in group)
            {
                // Rows are handled in turn against the shared ReserveLinkDataInDb, so each row
                // sees the quantities left by earlier rows.
                ReleaseLinkSupply(supply);
            }
        }

        private void ReleaseLinkSupply(ReleaseRowInfo releaseInfo)
        {
            var releaseLinks = new List<ReserveLinkView>();
            var removeRows = new List<ReserveLinkView.Entity>();
            decimal BaseSupplyQty = 0;
            // Flattens links to their entries and keeps only entries whose supply form, bill and
            // entry match this row.
            var links = ReserveLinkDataInDb.SelectMany(p => p.EntityList, (p, c) => new { p, c })
                        .Where(a => a.c.SupplyFormID_Id == releaseInfo.FormID && a.c.SupplyInterID == releaseInfo.InterID && a.c.SupplyEntryID == releaseInfo.EntryID).Select(a => new { link = a.p, entryRow = a.c }).ToList();
            if (isOnlyReleaeWeekLink)
            {
                // ReserveType is compared as the string "1".
                links = links.Where(p => p.link.ReserveType == 1.ToString()).ToList();
            }
            var balanceQty = releaseInfo.BaseQty;
            foreach (var item in links)
            {
                var eFlag = false;
                releaseLinks.Add(item.link);
                // Keeps the entry's quantity from before the reduction, which the proportional
                // sub-link release needs.
                BaseSupplyQty = item.entryRow.BaseSupplyQty;
                // Worked example: entry 10 and balance 4 leave entry 6 and balance 0; entry 3 and
                // balance 4 leave entry 0, and the remaining 1 moves on to the next link.
                if (item.entryRow.BaseSupplyQty >= balanceQty)
                {
                    item.entryRow.BaseSupplyQty -= balanceQty;
                    balanceQty = 0;
                }
                else
                {
                    balanceQty -= item.entryRow.BaseSupplyQty;
                    item.entryRow.BaseSupplyQty = 0;
                }
                // An emptied entry is dropped from its link, and eFlag marks it as fully released
                // for the sub-link step.
                if (item.entryRow.BaseSupplyQty <= 0)
                {
                    removeRows.Add(item.entryRow);
                    item.link.EntityList.Remove(item.entryRow);
                    eFlag = true;
                }
                // By default, when the option is absent, sub-reservations are released as well.
                if (!Option.GetVariableValue<bool>("dontReleaseSubReserve", false))
                {
                    //查找子关联
                    var subReserveLink = ReserveLinkExtend.FindRelationLinksExt(item.entryRow, item.link, ReserveLinkViewDicCache.ReserveLinkInDbSDGroups,
                        ReserveLinkViewDicCache.ReserveLinkInDbSPGroups);
                    if (!ListUtils.IsEmpty<ReserveLinkView>(subReserveLink))
                    {
                        foreach (var subItem in subReserveLink)
                        {
                            var baseQty = 0m;
                            if (eFlag)
                            {
                                // The parent entry is gone entirely, so the whole demand of the
                                // sub-link is released.
                                baseQty = subItem.BaseDemandQty;
                            }
                            else
                            {
                                // For a partial release, the data service derives the sub-link
                                // quantity from the before and after supply quantities and the
                                // yield rate.
                                baseQty = DataService.GetParentSubQty(BaseSupplyQty, item.entryRow.BaseSupplyQty, subItem, item.entryRow.YieldRate);
                            }
                            // The returned dictionary provides the touched links and the removed
                            // supply rows under the keys read below.
                            var returnObj = ReserveLinkExtend.ReleaseLink(subItem, baseQty, 0L, ReserveLinkDataInDb, DataService, ReserveLinkViewDicCache, false);
                            releaseLinks.AddRange((List<ReserveLinkView>)returnObj["ReserveLinkData"]);
                            removeRows.AddRange((List<ReserveLinkView.Entity>)returnObj["RemoveSupplyRows"]);
                        }
                    }
                    // The early exit sits inside this branch, so it applies only when sub-links
                    // are being released.
                    if (balanceQty <= 0)
                    {
                        break;
                    }
                }
            }
            GetSaveLinks(releaseLinks);
            GetReserveStatus(removeRows);
        }

        /// <summary>
        /// Adds SemiReserved status entries for the bills behind the removed supply rows.
        /// </summary>
        private void GetReserveStatus(List<ReserveLinkView.Entity> removeRows)
        {
            if (ListUtils.IsEmpty(removeRows))
            {
                return;
            }
            var removeSupplys = removeRows.Select(p => p.DataEntity).ToList();
            ReserveBillEntryStatus.AddRange(DataService.GetReserveBillSatatusInfo(removeSupplys, PLN_ReserveModel.Enu_ReserveStatus.SemiReserved));
        }

        private void GetSaveLinks(List<ReserveLinkView> links)
        {
            // Links left with no entries are queued for deletion; Except also drops duplicate
            // links from the save set.
            List<ReserveLinkView> deleteLinks = links.Where(p => p.EntityList.Count <= 0).ToList();
            List<ReserveLinkView> saveLinks = links.Except(deleteLinks).ToList();
            if (!ListUtils.IsEmpty(deleteLinks))
            {
                DeleteLinks.AddRange(deleteLinks.Select(p => p.DataEntity));
            }
            if (!ListUtils.IsEmpty(saveLinks))
            {
                foreach (var item in saveLinks)
                {
                    // The Contains check keeps a link from being queued twice across calls for
                    // different supply rows.
                    if (!ReservelinkData.Contains(item.DataEntity))
                    {
                        ReservelinkData.Add(item.DataEntity);
                    }
                }
            }
        }
    }
}
