/*
 * Reassigns reserve relations when stock is transferred: for each selected convert row, the
 * negative base quantity recorded in the operation's inventory update data against the row's
 * supply bill becomes the row's quantity to place. Do loads every reserve link tied to the source
 * bills, the row inventories and the updated inventories into a ReserveLinkCacheManage, then
 * computes free stock per source inventory. ConvertTransResrveLink then passes each row's quantity
 * through three stages in turn: reserved entries of the row's own demand, then free stock, then
 * entries of other links on the same inventory. Entries are rewritten through
 * ToReserveLinkSupplyRow or split in place, and new entries are collected. At the end, entries
 * with no base quantity are dropped, and emptied links are moved from ReservelinkData to
 * DeleteLinks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction
{
    public class ConvertTransStockAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// Key layout for ReserveLinkDemandGroups lookups: form ID, inter ID and entry ID of a
        /// row's SrcBillInfo, joined by "||".
        /// </summary>
        private string dicKeyFormat = "{0}||{1}||{2}";
        /// <summary>
        /// Links changed by this action: the demand links found for each row, plus links taken from
        /// in ConvertWithGrapLessLink. GetSaveLinks uses this list to decide what to save or
        /// delete.
        /// </summary>
        public List<ReserveLinkView> lstUpdateLinks = new List<ReserveLinkView>();
        /// <summary>
        /// Maps each convert row to the inventory update record whose source bill matches the row's
        /// supply bill and whose update quantity is negative. Rows without such a record are
        /// skipped by every stage.
        /// </summary>
        Dictionary<ConvertSelectRow, DynamicObject> dicSrcInvInfo
            = new Dictionary<ConvertSelectRow, DynamicObject>();
        /// <summary>
        /// Entries created by splitting, paired with the link they were added to. Do re-adds any of
        /// them that are missing from their link's EntityList.
        /// </summary>
        List<KeyValuePair<ReserveLinkView, ReserveLinkView.Entity>> lstConvertAddEntry
            = new List<KeyValuePair<ReserveLinkView, ReserveLinkView.Entity>>();
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }
        [InputProperty]
        public Context Context { get; set; }
        [InputProperty]
        public OperateOption Option { get; set; }
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }
        [InputProperty]
        public ReserveDataService DataService { get; set; }
        [InputProperty]
        public IEnumerable<ConvertSelectRow> ConvertRows { get; set; }
        // 锁定的原预留关系
        [InputProperty, OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }
        // 缓存的原预留关系
        [OutputProperty, InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }
        // 预留预警信息集合
        [OutputProperty, InputProperty]
        public List<ReserveWarningViewWithDb> WarningLinks { get; set; }
        // 计算的物料对应的自由库存
        [OutputProperty]
        public Dictionary<string, decimal> FreeInventoryInfo { get; set; }
        /// <summary>
        /// Receives the data entities of links left with no entries; these are also removed from
        /// ReservelinkData.
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }
        /// <summary>
        /// Data entities of links to keep. Changed links that still have entries are added here if
        /// they are absent.
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        public override string Name
        {
            get { return "ConvertTransStockAction"; }
        }

        public override void Do()
        {
            // Nothing to convert, so no data is loaded and none of the output properties are set.
            if (ListUtils.IsEmpty(ConvertRows))
            {
                return;
            }
            string operationId = "";
            // If the option has no OperationId, operationId is left as the empty string assigned
            // above.
            Option.TryGetVariableValue<String>("OperationId", out operationId);
            // Without inventory update records for this operation there is no transferred
            // quantity, so the method stops before any links are loaded.
            var dynamicObjectCollection = DataService.GetInventoryUpdateInfo(operationId);
            if (ListUtils.IsEmpty(dynamicObjectCollection))
            {
                return;
            }
            var oriBillInfos = new List<OriBillInfo>();
            List<OriBillInfo> collection = ConvertRows.Select(p => p.SrcBillInfo).ToList();
            List<OriBillInfo> collection1 = ConvertRows.Select(p => p.InventoryInfo).ToList();
            oriBillInfos.AddRange(collection);
            oriBillInfos.AddRange(collection1);
            // Each updated inventory is also treated as a bill with an empty entry ID, so that
            // links supplied from those inventory records are loaded as well.
            oriBillInfos.AddRange(dynamicObjectCollection.Select(p => new OriBillInfo("STK_Inventory", p.GetDynamicValue<string>("FINVENTORYID"), "")).ToList());
            ReserveLinkDataInDb = DataService.GetAllRelationLinkView(oriBillInfos, this.LinkMetaData.BusinessInfo).Cast<ReserveLinkView>().ToList();
            // Every later lookup and update goes through this cache, which is built from the same
            // list of links that the delete steps scan at the end.
            this.ReserveLinkViewDicCache = new ReserveLinkCacheManage(this.ReserveLinkDataInDb);
            var supplyBillInfos = ConvertRows.Select(p => p.SupplyBillInfo).ToList();
            bool anySupplyQty = false;
            // 计算转库的物料对应的自由库存
            foreach (var item in ConvertRows)
            {
                // Uses "_" separators. It is compared only with srckey below, never with the "||"
                // keys in the cache.
                string supplykey = $"{item.SupplyBillInfo.FormID}_{item.SupplyBillInfo.InterID}_{item.SupplyBillInfo.EntryID}";
                foreach (var invInfo in dynamicObjectCollection)
                {
                    OriBillInfo srcBill = new OriBillInfo(invInfo["FSOURFORMID"].ToString(), invInfo["FSOURBILLID"].ToString(), Convert.ToString(invInfo["FSOURENTRYID"]));
                    string srckey = $"{srcBill.FormID}_{srcBill.InterID}_{srcBill.EntryID}";
                    // The first matching record with a negative quantity wins, and the loop
                    // breaks. Matches with zero or positive quantities are ignored.
                    if (srckey.Equals(supplykey))
                    {
                        decimal basesupply = Convert.ToDecimal(invInfo["FUPDATEBASEQTY"]);
                        if (basesupply < 0)
                        {
                            // Example: an update quantity of -30 sets BaseSupplyQty to 30, which
                            // is the amount this row must place.
                            item.BaseSupplyQty = 0 - basesupply;
                            dicSrcInvInfo[item] = invInfo;
                            break;
                        }
                    }

                }
                // A row with no matching record keeps whatever BaseSupplyQty it came with, and
                // that value still counts toward anySupplyQty.
                if (item.BaseSupplyQty > 0)
                {
                    anySupplyQty = true;
                }
            }
            // Free stock is fetched only for inventories found in dicSrcInvInfo, keyed by their
            // FINVENTORYID string.
            FreeInventoryInfo = this.DataService.GetFreeInventoryInfo(dicSrcInvInfo.Values
                .Select(p => p["FINVENTORYID"]).ToArray(), operationId);

            if (anySupplyQty)
            {
                foreach (var item in ConvertRows)
                {
                    if (dicSrcInvInfo.Keys.Contains(item))
                    {
                        var srcInv = dicSrcInvInfo[item];
                        string srcInvId = srcInv.GetDynamicValue<string>("FINVENTORYID", null);
                        if (FreeInventoryInfo.Keys.Contains(srcInvId))
                        {
                            // The transferred quantity is added back to free stock, since it is no
                            // longer held by the source inventory's old relations. Example: free
                            // 10 plus a row quantity of 30 gives 40. Two rows on one inventory
                            // both add to it.
                            FreeInventoryInfo[srcInvId] = FreeInventoryInfo[srcInvId] + item.BaseSupplyQty;
                        }
                    }
                }
                ConvertTransResrveLink();
            }
            if (!ListUtils.IsEmpty(lstConvertAddEntry))
            {
                foreach (var entry in lstConvertAddEntry)
                {
                    // Split entries are normally already added to their link when they are
                    // created. This check stops them from being added twice.
                    if (!entry.Key.EntityList.Contains(entry.Value))
                    {
                        entry.Key.EntityList.Add(entry.Value);
                    }
                }
            }
            if (!ListUtils.IsEmpty(this.lstUpdateLinks))
            {
                // Runs before GetNeedDeleteLinks, which repeats the removal of zero-quantity
                // entries for links outside lstUpdateLinks.
                GetSaveLinks(this.lstUpdateLinks);
            }
            // 关系删完，需要删关系
            GetNeedDeleteLinks();
        }

        /// <summary>
        /// Steps through the rows in order. BaseSupplyQty on each row is the remaining quantity,
        /// and each stage reduces it. A stage runs only while some quantity remains, and a row with
        /// no source inventory record is skipped entirely.
        /// </summary>
        public void ConvertTransResrveLink()
        {
            List<ReserveLinkView> AllocateLinks = null;
            for (int i = 0; i < ConvertRows.Count(); i++)
            {
                var convertRow = ConvertRows.ElementAt(i);
                if (dicSrcInvInfo.Keys.Contains(convertRow))
                {
                    List<ReserveLinkView> dbRelationLinks = new List<ReserveLinkView>();
                    string supplykey = string.Format(dicKeyFormat, convertRow.SrcBillInfo.FormID, convertRow.SrcBillInfo.InterID, convertRow.SrcBillInfo.EntryID);
                    // Finds the links whose demand is the row's source bill entry. The unsorted
                    // list is recorded in lstUpdateLinks before sorting.
                    if (ReserveLinkViewDicCache.
                        ReserveLinkDemandGroups.TryGetValue(supplykey, out AllocateLinks))
                    {
                        dbRelationLinks = AllocateLinks;
                        this.lstUpdateLinks.AddRange(dbRelationLinks);
                        // Sorts the links by reserve type descending, then priority descending,
                        // then earliest demand date first. That is the order in which
                        // ConvertWithReserve consumes them.
                        dbRelationLinks = dbRelationLinks.OrderByDescending(o => o.ReserveType).
                            ThenByDescending(oo => oo.Priority).ThenBy(ooo => ooo.DemandDate).ToList();
                    }
                    else
                    {
                        dbRelationLinks = new List<ReserveLinkView>();
                    }
                    // 有预留关系
                    ConvertWithReserve(convertRow, dbRelationLinks);
                    if (convertRow.BaseSupplyQty <= 0)
                    {
                        continue;
                    }
                    // 没有预留关系
                    ConvertWithNoReserve(convertRow, dbRelationLinks);
                    if (convertRow.BaseSupplyQty <= 0)
                    {
                        continue;
                    }
                    // 抓更晚的大关系
                    ConvertWithGrapLessLink(convertRow, dbRelationLinks);
                }
            }
        }


        /// <summary>
        /// Moves this demand's existing reservations that draw on the source inventory over to the
        /// row's supply. Within each link, entries with a release date are taken in date order
        /// first, then the rest in list order. An entry that fits in the remaining quantity is
        /// rewritten whole; otherwise it is split.
        /// </summary>
        public void ConvertWithReserve(ConvertSelectRow convertRow, List<ReserveLinkView> AllocateLinks)
        {
            if (ListUtils.IsEmpty(AllocateLinks))
            {
                return;
            }
            var srcInv = dicSrcInvInfo[convertRow];
            string srcInvId = srcInv.GetDynamicValue<string>("FINVENTORYID", null);
            foreach (var link in AllocateLinks)
            {
                var lstUpdateRows = new List<ReserveLinkView.Entity>();
                var lstHasReseaseDateRows = link.EntityList.Where(p => p.ReleaseDate != null).OrderBy(d => d.ReleaseDate).ToList();
                if (!ListUtils.IsEmpty(lstHasReseaseDateRows))
                {
                    lstUpdateRows.AddRange(lstHasReseaseDateRows);
                    var lstHasNoReseaseDateRows = link.EntityList.Except(lstHasReseaseDateRows).ToList();
                    if (!ListUtils.IsEmpty(lstHasNoReseaseDateRows))
                    {
                        lstUpdateRows.AddRange(lstHasNoReseaseDateRows);
                    }
                }
                else
                {
                    lstUpdateRows.AddRange(link.EntityList.ToList());
                }

                foreach (var entry in lstUpdateRows)
                {
                    // Only entries supplied by the source inventory record are moved. Other
                    // entries of the link are left untouched.
                    if (entry.SupplyInterID.Equals(srcInvId))
                    {
                        decimal entryBaseQty = entry.BaseSupplyQty;
                        if (convertRow.BaseSupplyQty >= entryBaseQty)
                        {
                            decimal entrypsrsecqty = entry.SecQty;
                            // The base quantity read before this call is written back to the entry
                            // afterwards, so the whole entry quantity moves to the new supply.
                            convertRow.ToReserveLinkSupplyRow(entry, false);
                            entry.BaseSupplyQty = entryBaseQty;
                            convertRow.BaseSupplyQty = convertRow.BaseSupplyQty - entryBaseQty;
                            // The secondary quantity follows the entry: the entry gets at most
                            // what the row still has. Example: entry 8 and row 5 gives entry 5 and
                            // row 0; entry 3 and row 5 gives entry 3 and row 2.
                            if (entrypsrsecqty >= convertRow.SecInvQty)
                            {
                                entry.SecQty = convertRow.SecInvQty;
                                convertRow.SecInvQty = 0;
                            }
                            else
                            {
                                convertRow.SecInvQty = convertRow.SecInvQty - entrypsrsecqty;
                                entry.SecQty = entrypsrsecqty;
                            }
                            var moveLink = new KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>
                                (entry, link);
                            // Re-keys the moved entry in the cache so that it no longer sits under
                            // the source inventory.
                            ReserveLinkViewDicCache.RemoveAndRebulidSupplyInDicWithKey(srcInvId, moveLink, true);
                        }
                        else
                        {
                            // Split case. Example: entry 50 and remaining 30 leaves the original
                            // at 20 on the old supply, and a clone with 30 goes to the row's
                            // supply.
                            entry.BaseSupplyQty = entryBaseQty - convertRow.BaseSupplyQty;
                            var srcRow = OrmUtils.Clone(entry.DataEntity, false, true) as DynamicObject;
                            convertRow.ToReserveLinkSupplyRow(srcRow, false);
                            var newEntry = new ReserveLinkView.Entity(srcRow);
                            newEntry.LinkType = entry.LinkType;
                            lstConvertAddEntry.Add(new KeyValuePair<ReserveLinkView, ReserveLinkView.Entity>(link, newEntry));
                            // 新建的不同条码件关系直接添加到关系
                            link.EntityList.Add(newEntry);
                            newEntry.BaseSupplyQty = convertRow.BaseSupplyQty;
                            if (entry.SecQty >= convertRow.SecInvQty)
                            {
                                entry.SecQty = entry.SecQty - convertRow.SecInvQty;
                                newEntry.SecQty = convertRow.SecInvQty;
                                convertRow.SecInvQty = 0;
                            }
                            else
                            {
                                convertRow.SecInvQty = convertRow.SecInvQty - entry.SecQty;
                                newEntry.SecQty = entry.SecQty;
                                entry.SecQty = 0;
                            }
                            // 内存中的关系构建
                            ReserveLinkViewDicCache.CreateSupplydic(link, newEntry, false);
                            convertRow.BaseSupplyQty = 0;
                        }
                        // 防止浮点数的精度问题造成结果的脏数据
                        if (convertRow.SecInvQty < 0)
                        {
                            convertRow.SecInvQty = 0;
                        }
                    }

                    // Ends this link's entry scan once the row is satisfied. The outer loop still
                    // moves on to the next link.
                    if (convertRow.BaseSupplyQty <= 0)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Covers the remaining quantity from free stock of the source inventory, through
        /// GetCanUseFreeInvQty. The link list is not read.
        /// </summary>
        public void ConvertWithNoReserve(ConvertSelectRow convertRow, List<ReserveLinkView> AllocateLinks)
        {
            var srcInv = dicSrcInvInfo[convertRow];
            string srcInvId = srcInv.GetDynamicValue<string>("FINVENTORYID", null);
            GetCanUseFreeInvQty(convertRow, srcInvId);
        }


        /// <summary>
        /// Takes the remaining quantity from reservations on the same inventory held by other
        /// demands' links. Those links are ordered by the sort string, and each entry is either
        /// moved whole or split, as in ConvertWithReserve.
        /// </summary>
        public void ConvertWithGrapLessLink(ConvertSelectRow convertRow, List<ReserveLinkView> AllocateLinks)
        {
            var srcInv = dicSrcInvInfo[convertRow];
            string srcInvId = srcInv.GetDynamicValue<string>("FINVENTORYID", null);
            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> sameInvSupplyLinks;
            if (!ReserveLinkViewDicCache.ReserveWeekLinkInvGroups.
                TryGetValue(srcInvId, out sameInvSupplyLinks))
            {
                return;
            }
            // 需先剔除convertRow的关系
            var lstLaterLink = sameInvSupplyLinks.Where(p => !AllocateLinks.Contains(p.Value)).ToList();
            if (ListUtils.IsEmpty(lstLaterLink))
            {
                return;
            }
            string sortString = "Priority ASC,DemandDate DESC,SrcFomIdPriority ASC";
            List<ReserveLinkView> lstCanGrabLinks = new List<ReserveLinkView>();
            //排序
            var lstGrabLinks = lstLaterLink.Select(p => p.Value).Distinct().ToList();
            lstGrabLinks.Sort(sortString);
            foreach (var item in lstGrabLinks)
            {
                var supplys = lstLaterLink.Where(p => p.Value.Equals(item));
                if (!ListUtils.IsEmpty(supplys))
                {
                    foreach (var entry in supplys)
                    {
                        decimal link = entry.Key.BaseSupplyQty;
                        if (convertRow.BaseSupplyQty >= link)
                        {
                            decimal entryPsrSecInvQty = entry.Key.SecQty;
                            // As in ConvertWithReserve, the entry's base quantity is restored
                            // after the rewrite, so the full amount moves.
                            convertRow.ToReserveLinkSupplyRow(entry.Key.DataEntity, false);
                            entry.Key.BaseSupplyQty = link;
                            convertRow.BaseSupplyQty = convertRow.BaseSupplyQty - link;
                            if (entryPsrSecInvQty >= convertRow.SecInvQty)
                            {
                                entry.Key.SecQty = convertRow.SecInvQty;
                                convertRow.SecInvQty = 0;
                            }
                            else
                            {
                                convertRow.SecInvQty = convertRow.SecInvQty - entryPsrSecInvQty;
                                entry.Key.SecQty = entryPsrSecInvQty;
                            }
                            ReserveLinkViewDicCache.RemoveAndRebulidSupplyInDicWithKey(srcInvId, entry, true);

                        }
                        else
                        {
                            // Split case. The original keeps the surplus and the clone takes the
                            // row's remainder. Example: 40 and 25 leaves 15 on the original and 25
                            // on the clone.
                            entry.Key.BaseSupplyQty = link - convertRow.BaseSupplyQty;
                            var srcRow = OrmUtils.Clone(entry.Key.DataEntity, false, true) as DynamicObject;
                            convertRow.ToReserveLinkSupplyRow(srcRow, false);
                            var newEntry = new ReserveLinkView.Entity(srcRow);
                            newEntry.BaseSupplyQty = convertRow.BaseSupplyQty;
                            newEntry.LinkType = entry.Key.LinkType;
                            lstConvertAddEntry.Add(new KeyValuePair<ReserveLinkView, ReserveLinkView.Entity>(item, newEntry));
                            item.EntityList.Add(newEntry);
                            ReserveLinkViewDicCache.CreateSupplydic(item, newEntry, false);
                            convertRow.BaseSupplyQty = 0;
                            if (entry.Key.SecQty >= convertRow.SecInvQty)
                            {
                                entry.Key.SecQty = entry.Key.SecQty - convertRow.SecInvQty;
                                newEntry.SecQty = convertRow.SecInvQty;
                                convertRow.SecInvQty = 0;
                            }
                            else
                            {
                                convertRow.SecInvQty = convertRow.SecInvQty - entry.Key.SecQty;
                                newEntry.SecQty = entry.Key.SecQty;
                                entry.Key.SecQty = 0;
                            }
                        }
                        // 防止浮点数的精度问题造成结果的脏数据
                        if (convertRow.SecInvQty < 0)
                        {
                            convertRow.SecInvQty = 0;
                        }
                        if (convertRow.BaseSupplyQty <= 0)
                        {
                            break;
                        }
                    }
                    // A link counts as changed once any of its pairs has been processed, even if
                    // the loop stopped partway through it.
                    if (!lstCanGrabLinks.Contains(item))
                    {
                        lstCanGrabLinks.Add(item);
                    }
                    // This break stops the link loop, so no further links are touched once the row
                    // is satisfied.
                    if (convertRow.BaseSupplyQty <= 0)
                    {
                        break;
                    }
                }

            }
            if (!ListUtils.IsEmpty(lstCanGrabLinks))
            {
                // Adds the changed links so that GetSaveLinks saves them, or deletes them if they
                // ended up empty.
                lstUpdateLinks.AddRange(lstCanGrabLinks);
            }
        }

        /// <summary>
        /// Takes free stock on the source inventory toward the row; the free amount is reduced by
        /// what is used, so later rows on the same inventory see only the remainder. Returns the
        /// amount taken, which is ignored here. An inventory missing from FreeInventoryInfo
        /// has no free stock.
        /// </summary>
        private decimal GetCanUseFreeInvQty(ConvertSelectRow convertRow, string srcInvId)
        {
            decimal freeQty = 0;
            decimal freeInvQty;
            FreeInventoryInfo.TryGetValue(srcInvId, out freeInvQty);
            if (freeInvQty > 0)
            {
                // Example: free 40 with a row quantity of 30 leaves the row at 0 and free stock at
                // 10. Free 20 with 30 leaves the row at 10 and free stock at 0.
                if (freeInvQty >= convertRow.BaseSupplyQty)
                {
                    freeQty = convertRow.BaseSupplyQty;
                    FreeInventoryInfo[srcInvId] = freeInvQty - convertRow.BaseSupplyQty;
                    convertRow.BaseSupplyQty = 0;
                }
                else
                {
                    freeQty = freeInvQty;
                    convertRow.BaseSupplyQty = convertRow.BaseSupplyQty - freeInvQty;
                    FreeInventoryInfo[srcInvId] = 0;
                }
            }
            return freeQty;
        }

        /// <summary>
        /// Drops the zero-quantity entries from every loaded link, then sorts the given links into
        /// deletes and saves. An emptied link goes to DeleteLinks and leaves ReservelinkData; any
        /// other link is added to ReservelinkData if it is absent.
        /// </summary>
        private void GetSaveLinks(List<ReserveLinkView> links)
        {
            // 以便让BOS引擎自动删除被转出的关系明细，加入删除列表
            var lstDelLink = (from p in ReserveLinkDataInDb
                              from c in p.EntityList
                              where c.BaseSupplyQty <= 0
                              select new { link = p, entryRow = c }).ToList();
            if (!ListUtils.IsEmpty(lstDelLink))
            {
                foreach (var entry in lstDelLink)
                {
                    entry.link.EntityList.Remove(entry.entryRow);
                }
            }
            // Uses the counts after the removal above, so a link whose entries were all moved out
            // counts as empty.
            List<ReserveLinkView> tempNeedDeleteLinks = links.Where(p => p.EntityList.Count <= 0).ToList();
            var tempNeedDeleteLinks2 = links.Except(tempNeedDeleteLinks).ToList();
            if (!ListUtils.IsEmpty(tempNeedDeleteLinks))
            {
                tempNeedDeleteLinks.ForEach(p =>
                {
                    if (p.EntityList.Count <= 0)
                    {
                        DeleteLinks.Add(p.DataEntity);
                        if (ReservelinkData.Contains(p.DataEntity))
                        {
                            ReservelinkData.Remove(p.DataEntity);
                        }
                    }
                });
            }
            if (!ListUtils.IsEmpty(tempNeedDeleteLinks2))
            {

                foreach (var item in tempNeedDeleteLinks2)
                {
                    if (!ReservelinkData.Contains(item.DataEntity))
                    {
                        ReservelinkData.Add(item.DataEntity);
                    }
                }
            }

        }

        // 获取需删除,源单关系已经删完的关系
        private void GetNeedDeleteLinks()
        {
            // 以便让BOS引擎自动删除被转出的关系明细，加入删除列表
            var lstDelLink = (from p in ReserveLinkDataInDb
                              from c in p.EntityList
                              where c.BaseSupplyQty <= 0
                              select new { link = p, entryRow = c }).ToList();
            if (!ListUtils.IsEmpty(lstDelLink))
            {
                foreach (var entry in lstDelLink)
                {
                    entry.link.EntityList.Remove(entry.entryRow);
                }
            }
            // Only links that lost an entry in this pass are checked. A link that was already
            // empty before this pass is not added here.
            lstDelLink.ForEach(p =>
            {
                if (p.link.EntityList.Count <= 0)
                {
                    DeleteLinks.Add(p.link.DataEntity);
                    if (ReservelinkData.Contains(p.link.DataEntity))
                    {
                        ReservelinkData.Remove(p.link.DataEntity);
                    }
                }
            });
        }
    }
}
