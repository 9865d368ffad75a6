/*
 * Works with reserve-link views and their supply rows. It merges quantity-update dictionaries,
 * finds other links that share a link's source and point at a given supply row, picks out links
 * tied to the requirement-order form, and folds several link DynamicObjects into one. The lookups
 * match on the source triple (form, inter, entry) plus a mapping from the supply row's key to a
 * link's demand or parent key, and leave out the link passed in. FindRelationLinksExt reads
 * pre-built group dictionaries and changes the group list it finds. MegerReserveLink keeps the
 * first object, adds the others into it, and returns those others through removeLink before its
 * entries are merged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.Reserve
{
    public static partial class ReserveLinkExtend
    {

        /// <summary>
        /// Adds each quantity from dicNextRoUpdate into dicRoUpdate by key, in place. For example,
        /// {5:2} plus {5:3, 7:1} gives {5:5, 7:1}.
        /// </summary>
        public static void AddRoUpdateRecordNext(Dictionary<long, decimal> dicRoUpdate, Dictionary<long, decimal> dicNextRoUpdate)
        {
            // An empty next dictionary leaves dicRoUpdate unchanged.
            if (ListUtils.IsEmpty(dicNextRoUpdate))
            {
                return;
            }

            
            foreach (var item in dicNextRoUpdate)
            {
                var dictKey = item.Key;
                if (dicRoUpdate.Keys.Contains(dictKey))
                {
                    dicRoUpdate[dictKey] += dicNextRoUpdate[dictKey];
                }
                else
                {
                    dicRoUpdate[dictKey] = dicNextRoUpdate[dictKey];
                }
            }
        }

        /// <summary>
        /// The first query wants links whose demand key equals the supply row's supply key. Links
        /// whose parent key matches are tried only when that query finds nothing, so the two kinds
        /// are never mixed in one result.
        /// </summary>
        public static List<ReserveLinkView> FindRelationLinks(this ReserveLinkView.Entity supplyRow, ReserveLinkView link, List<ReserveLinkView> reserveLinkInDb)
        {
            var reserveLinkInfoTemp = reserveLinkInDb.Where(
                p => p.SrcFormID_Id == link.SrcFormID_Id
                && p.SrcInterID == link.SrcInterID
                && p.SrcEntryID == link.SrcEntryID
                && p.DemandFormID_Id == supplyRow.SupplyFormID_Id
                && p.DemandInterID == supplyRow.SupplyInterID
                && p.DemandEntryID == supplyRow.SupplyEntryID
                && !p.Equals(link)).ToList();
            if (ListUtils.IsEmpty(reserveLinkInfoTemp))
            {
                reserveLinkInfoTemp = reserveLinkInDb.Where(
                p => p.SrcFormID_Id == link.SrcFormID_Id
                && p.SrcInterID == link.SrcInterID
                && p.SrcEntryID == link.SrcEntryID
                 && p.ParentFormID_Id == supplyRow.SupplyFormID_Id
                 && p.ParentInterID == supplyRow.SupplyInterID
                 && p.ParentEntryID == supplyRow.SupplyEntryID
                && !p.Equals(link)).ToList();
            }
            return reserveLinkInfoTemp;
        }

        /// <summary>
        /// Returns an empty list when the supply row has no supply form. Otherwise it looks up the
        /// key in the first dictionary and falls back to the second only when the key is absent
        /// there.
        /// </summary>
        public static List<ReserveLinkView> FindRelationLinksExt(this ReserveLinkView.Entity supplyRow, ReserveLinkView link
            , Dictionary<string, List<ReserveLinkView>> reserveLinkInDbSDGroups
            , Dictionary<string, List<ReserveLinkView>> reserveLinkInDbSPGroups)
        {
            var parentReserveLinkInfos = new List<ReserveLinkView>();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyRow.SupplyFormID_Id))
            {
                return parentReserveLinkInfos;
            }
            // With source F/1/2 and supply G/3/4, the key is "F||1||2||G||3||4", so the
            // dictionaries must be keyed in this same format.
            var reserveLinkInDbGroupKey = string.Format("{0}||{1}||{2}||{3}||{4}||{5}", link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID
                , supplyRow.SupplyFormID_Id, supplyRow.SupplyInterID, supplyRow.SupplyEntryID);
            if (!reserveLinkInDbSDGroups.TryGetValue(reserveLinkInDbGroupKey, out var reserveLinkInDbGroup))
            {
                reserveLinkInDbSPGroups.TryGetValue(reserveLinkInDbGroupKey, out reserveLinkInDbGroup);
            }

            if (!ListUtils.IsEmpty(reserveLinkInDbGroup))
            {
                // These removals act on the stored group list itself, so later lookups with the
                // same key no longer see these links. Removing by a positive Id also drops other
                // objects that carry the same saved link.
                reserveLinkInDbGroup.Remove(link);
                if (link.Id > 0)
                {
                    reserveLinkInDbGroup.RemoveAll(p => p.Id.Equals(link.Id));
                }
                // Links with no entity rows are also taken out of the stored group for good.
                var clearLinks = reserveLinkInDbGroup
                    .Where(p=>ListUtils.IsEmpty(p.EntityList)).ToList();
                if (!ListUtils.IsEmpty(clearLinks))
                {
                    clearLinks.ForEach(p => reserveLinkInDbGroup.Remove(p));
                }
                // ToList hands back a separate list, so the caller's changes do not alter the
                // group.
                parentReserveLinkInfos = reserveLinkInDbGroup.ToList();
            }

            return parentReserveLinkInfos;
        }

        public static List<ReserveLinkView> GetRoReserveLink(this IEnumerable<ReserveLinkView> lstReserveLink)
        {
            // SelectMany gives one pair per entity row, so a link with three rows appears three
            // times and a link with no rows is dropped.
            var reserveLink = lstReserveLink.SelectMany(p => p.EntityList, (p, c) => new { p, c }).Where(a => StringUtils.EqualsIgnoreCase(a.p.DemandFormID_Id, "PLN_REQUIREMENTORDER"))
                    .Select(a => a.p)
                    .ToList();
            return reserveLink;
        }

        public static List<ReserveLinkView> GetRoReserveLink(this IEnumerable<ReserveLinkView> lstReserveLink, ReserveLinkView link)
        {
            // Each supply row of link is joined to links that have link's source and whose demand
            // key equals that row's supply key. Only rows on the requirement-order form are kept,
            // and link itself is excluded. A matched link can appear once for each row that
            // matches it.
            var reserveLink = link.EntityList.Join(lstReserveLink, p => new { link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID, p.SupplyFormID_Id, p.SupplyInterID, p.SupplyEntryID },
                  p => new { p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID, SupplyFormID_Id = p.DemandFormID_Id, SupplyInterID = p.DemandInterID, SupplyEntryID = p.DemandEntryID }, (p, d) => new { p, d }).Where(a => StringUtils.EqualsIgnoreCase(a.p.SupplyFormID_Id, "PLN_REQUIREMENTORDER")
                  && !a.d.Equals(link)).Select(a => a.d).ToList();
            return reserveLink;
        }

        /// <summary>
        /// Only rows on the requirement-order form whose supply org equals supplyOrgId are
        /// searched. A candidate's demand form is not compared, only its inter and entry ids. When
        /// several links match one row, the last one found wins.
        /// </summary>
        public static Dictionary<ReserveLinkView.Entity, ReserveLinkView> GetRoReserveLink(this IEnumerable<ReserveLinkView> lstReserveLink, ReserveLinkView link, long supplyOrgId)
        {
            var parentReserveLinkInfos = new Dictionary<ReserveLinkView.Entity, ReserveLinkView>();
            for (int j = 0; j < link.EntityList.Count(); j++)
            {
                var supplyRowEntity = link.EntityList.ElementAt(j);
                if (StringUtils.EqualsIgnoreCase(supplyRowEntity.SupplyFormID_Id, "PLN_REQUIREMENTORDER")
                    && supplyRowEntity.SupplyOrgId_Id == supplyOrgId)
                {
                    for (int i = 0; i < lstReserveLink.Count(); i++)
                    {
                        var lf = lstReserveLink.ElementAt(i);
                        if (link.SrcFormID_Id == lf.SrcFormID_Id
                && link.SrcInterID == lf.SrcInterID
                && link.SrcEntryID == lf.SrcEntryID
                && supplyRowEntity.SupplyInterID == lf.DemandInterID
                && supplyRowEntity.SupplyEntryID == lf.DemandEntryID
                && !lf.Equals(link))
                        {
                            // Skips a different object that holds the same saved Id as link.
                            if (lf.Id > 0 && lf.Id == link.Id)
                            {
                                continue;
                            }
                            parentReserveLinkInfos[supplyRowEntity] = (lf);
                        }
                    }
                    
                }
            }
            return parentReserveLinkInfos;
        }

        /// <summary>
        /// The first item becomes the result. Its BaseFixScrapQty is set, BaseDemandQty is summed
        /// over all items, and the entity rows of the other items are cloned into its Entity
        /// collection.
        /// </summary>
        public static DynamicObject MegerReserveLink(IEnumerable<DynamicObject> reserveLinks, out List<DynamicObject> removeLink, bool isLogSrc = false)
        {
            var isFrist = true;
            DynamicObject dyn = null;
            DynamicObjectCollection dycEntitys = null;
            decimal baseFixScrapQty = 0;
            // The first positive BaseFixScrapQty is taken rather than a sum: for values 0, 4 and 6
            // the result is 4.
            var fscLinks = reserveLinks.Where(p => p.GetDynamicObjectItemValue<decimal>("BaseFixScrapQty", 0) > 0).ToList();
            if (!ListUtils.IsEmpty(fscLinks))
            {
                baseFixScrapQty = fscLinks.FirstOrDefault().GetDynamicObjectItemValue<decimal>("BaseFixScrapQty", 0);
            }
            removeLink = new List<DynamicObject>();
            foreach (var item in reserveLinks)
            {
                if (isFrist)
                {
                    dyn = item;
                    dyn["BaseFixScrapQty"] = baseFixScrapQty;
                    dycEntitys = dyn["Entity"] as DynamicObjectCollection;
                }
                else
                {
                    removeLink.Add(item);
                    dyn["BaseDemandQty"] = dyn.GetDynamicObjectItemValue<decimal>("BaseDemandQty", 0) + item.GetDynamicObjectItemValue<decimal>("BaseDemandQty", 0);
                    var dics = item["Entity"] as DynamicObjectCollection;
                    foreach (var dy in dics)
                    {
                        // The cloned rows go into the first object's collection. Every item after
                        // the first is listed in removeLink so the caller can discard it.
                        dycEntitys.Add(OrmUtils.Clone(dy, true, !isLogSrc) as DynamicObject);
                    }
                }
                isFrist = false;
            }
            // The entry merge runs only after all rows are gathered, so it sees every row.
            // isLogSrc picks which merge routine runs.
            if (isLogSrc)
            {
                MegerReserveLinkEntryLogSrc(dyn);
            }
            else
            {
                MegerReserveLinkEntry(dyn);
            }
            return dyn;
        }

    }
}
