// Cache of reserve links grouped by supply, demand, source and parent (057 CascadeDataManage, 078's reserve actions).
using System;
using System.Collections.Generic;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve
{
    /// <summary>
    /// The reserve links, grouped under the keys 078's reserve actions look them up with. A bill row key is
    /// "FormID||InterID||EntryID"; a pair key joins two row keys with "||". Supply and stock rows with no entry
    /// ("" or "0") are keyed "FormID||InterID||" (078 ConvertSupplyAction); in the "...InConvert" groups a plan
    /// order is keyed by its bill only, "PLN_PLANORDER||InterID" (078 ConvertDemandAction, CascadeCalReserveLink).
    /// The groups hold the link objects themselves, so changes made through them are seen by every group.
    /// </summary>
    public class ReserveLinkCacheManage
    {
        private const string KeyFormat = "{0}||{1}||{2}";

        private const string PlanOrderFormId = "PLN_PLANORDER";

        private const string InventoryFormId = "STK_Inventory";

        private static readonly string StrongReserveType = ((int)Enums.PLN_ReserveModel.Enu_ReserveType.KdStrong).ToString();

        /// <summary>Where each supply row stands in the supply groups (its row object -> group and key).</summary>
        private readonly Dictionary<DynamicObject, List<KeyValuePair<Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>>, string>>> supplyPlaces
            = new Dictionary<DynamicObject, List<KeyValuePair<Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>>, string>>>();

        public ReserveLinkCacheManage(IEnumerable<ReserveLinkView> reserveLinks)
        {
            this.ReserveDataGbSupplyInfos = NewSupplyGroups();
            this.ReserveDataGbStockInfos = NewSupplyGroups();
            this.ReserveWeekLinkSupplyGroups = NewSupplyGroups();
            this.ReserveWeekLinkInvGroups = NewSupplyGroups();
            this.ReserveStrongLinkInvGroups = NewSupplyGroups();
            this.ReserveLinkDemandGroups = NewLinkGroups();
            this.ReserveLinkInDbSDGroups = NewLinkGroups();
            this.ReserveLinkInDbSPGroups = NewLinkGroups();
            this.ReserveLinkPDGroupsInConvert = NewLinkGroups();
            this.ReserveLinkParentGroupsInConvert = NewLinkGroups();
            this.ReserveLinkSupplyGroupsInConvert = NewLinkGroups();
            if (reserveLinks == null)
            {
                return;
            }
            foreach (ReserveLinkView link in reserveLinks)
            {
                this.AddLinkToCache(link);
            }
        }

        /// <summary>The supply rows of the links (with their link), by supply key "FormID||InterID||EntryID".</summary>
        public Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> ReserveDataGbSupplyInfos { get; private set; }

        /// <summary>The supply rows of the links (with their link), by stock row key "StockFormId||StockInterId||StockEntryId".</summary>
        public Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> ReserveDataGbStockInfos { get; private set; }

        /// <summary>The supply rows of the weak (not strong) links, by supply key.</summary>
        public Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> ReserveWeekLinkSupplyGroups { get; private set; }

        /// <summary>The inventory supply rows (STK_Inventory) of the weak (not strong) links, by inventory id.</summary>
        public Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> ReserveWeekLinkInvGroups { get; private set; }

        /// <summary>The inventory supply rows (STK_Inventory) of the strong links, by inventory id.</summary>
        public Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> ReserveStrongLinkInvGroups { get; private set; }

        /// <summary>The links by demand key "DemandFormID||DemandInterID||DemandEntryID".</summary>
        public Dictionary<string, List<ReserveLinkView>> ReserveLinkDemandGroups { get; private set; }

        /// <summary>The links by source demand key + "||" + demand key.</summary>
        public Dictionary<string, List<ReserveLinkView>> ReserveLinkInDbSDGroups { get; private set; }

        /// <summary>The links by source demand key + "||" + parent key.</summary>
        public Dictionary<string, List<ReserveLinkView>> ReserveLinkInDbSPGroups { get; private set; }

        /// <summary>The links by parent key (a plan order by its bill) + "||" + demand key.</summary>
        public Dictionary<string, List<ReserveLinkView>> ReserveLinkPDGroupsInConvert { get; private set; }

        /// <summary>The links by parent key (a plan order by its bill).</summary>
        public Dictionary<string, List<ReserveLinkView>> ReserveLinkParentGroupsInConvert { get; private set; }

        /// <summary>The links by the key of each of their supplies (a plan order by its bill).</summary>
        public Dictionary<string, List<ReserveLinkView>> ReserveLinkSupplyGroupsInConvert { get; private set; }

        /// <summary>
        /// Adds a link (and each of its supply rows) to the groups; a link already in a group is not added twice.
        /// </summary>
        public void AddLinkToCache(ReserveLinkView link)
        {
            if (link == null)
            {
                return;
            }
            string demandKey = string.Format(KeyFormat, link.DemandFormID_Id, link.DemandInterID, link.DemandEntryID);
            string srcKey = string.Format(KeyFormat, link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID);
            AddLink(this.ReserveLinkDemandGroups, demandKey, link);
            AddLink(this.ReserveLinkInDbSDGroups, srcKey + "||" + demandKey, link);
            if (!string.IsNullOrWhiteSpace(Convert.ToString(link.ParentFormID_Id)))
            {
                string parentKey = string.Format(KeyFormat, link.ParentFormID_Id, link.ParentInterID, link.ParentEntryID);
                string parentKeyInConvert = ConvertKey(link.ParentFormID_Id, link.ParentInterID, link.ParentEntryID);
                AddLink(this.ReserveLinkInDbSPGroups, srcKey + "||" + parentKey, link);
                AddLink(this.ReserveLinkPDGroupsInConvert, parentKeyInConvert + "||" + demandKey, link);
                AddLink(this.ReserveLinkParentGroupsInConvert, parentKeyInConvert, link);
            }
            foreach (ReserveLinkView.Entity entry in link.EntityList)
            {
                this.CreateSupplydic(link, entry);
            }
        }

        /// <summary>
        /// Puts a supply row of the link into the supply groups under the keys its fields now give.
        /// With checkExists a row already standing under a key is not added again there.
        /// </summary>
        public void CreateSupplydic(ReserveLinkView link, ReserveLinkView.Entity entry, bool checkExists = true)
        {
            if (link == null || entry == null)
            {
                return;
            }
            KeyValuePair<ReserveLinkView.Entity, ReserveLinkView> pair = new KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>(entry, link);
            bool isStrong = StrongReserveType.Equals(Convert.ToString(link.ReserveType));
            string supplyFormId = Convert.ToString(entry.SupplyFormID_Id);
            if (!string.IsNullOrWhiteSpace(supplyFormId))
            {
                string supplyKey = SupplyKey(supplyFormId, entry.SupplyInterID, entry.SupplyEntryID);
                this.AddSupply(this.ReserveDataGbSupplyInfos, supplyKey, pair, checkExists);
                if (!isStrong)
                {
                    this.AddSupply(this.ReserveWeekLinkSupplyGroups, supplyKey, pair, checkExists);
                }
                if (InventoryFormId.Equals(supplyFormId, StringComparison.OrdinalIgnoreCase))
                {
                    this.AddSupply(isStrong ? this.ReserveStrongLinkInvGroups : this.ReserveWeekLinkInvGroups, Convert.ToString(entry.SupplyInterID), pair, checkExists);
                }
                AddLink(this.ReserveLinkSupplyGroupsInConvert, ConvertKey(supplyFormId, entry.SupplyInterID, entry.SupplyEntryID), link);
            }
            string stockFormId = Convert.ToString(entry.StockFormId_Id);
            if (!string.IsNullOrWhiteSpace(stockFormId))
            {
                this.AddSupply(this.ReserveDataGbStockInfos, SupplyKey(stockFormId, entry.StockInterId, entry.StockEntryId), pair, checkExists);
            }
        }

        /// <summary>
        /// Takes a supply row out of the supply groups: out of those under the given key (a supply key or an
        /// inventory id) and out of every group it was put in; with rebuild it is put back under the keys its
        /// fields now give (the row was pointed at another supply).
        /// </summary>
        public void RemoveAndRebulidSupplyInDicWithKey(string key, KeyValuePair<ReserveLinkView.Entity, ReserveLinkView> supply, bool rebuild)
        {
            if (supply.Key == null)
            {
                return;
            }
            DynamicObject row = supply.Key.DataEntity;
            if (key != null)
            {
                foreach (var groups in new[] { this.ReserveDataGbSupplyInfos, this.ReserveDataGbStockInfos, this.ReserveWeekLinkSupplyGroups, this.ReserveWeekLinkInvGroups, this.ReserveStrongLinkInvGroups })
                {
                    RemoveSupply(groups, key, row);
                }
            }
            List<KeyValuePair<Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>>, string>> places;
            if (row != null && this.supplyPlaces.TryGetValue(row, out places))
            {
                foreach (var place in places)
                {
                    RemoveSupply(place.Key, place.Value, row);
                }
                this.supplyPlaces.Remove(row);
            }
            if (rebuild)
            {
                this.CreateSupplydic(supply.Value, supply.Key, true);
            }
        }

        private void AddSupply(Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> groups, string key,
            KeyValuePair<ReserveLinkView.Entity, ReserveLinkView> pair, bool checkExists)
        {
            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> infos;
            if (!groups.TryGetValue(key, out infos))
            {
                infos = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                groups.Add(key, infos);
            }
            DynamicObject row = pair.Key.DataEntity;
            if (checkExists && infos.Exists(p => ReferenceEquals(p.Key.DataEntity, row)))
            {
                return;
            }
            infos.Add(pair);
            if (row == null)
            {
                return;
            }
            List<KeyValuePair<Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>>, string>> places;
            if (!this.supplyPlaces.TryGetValue(row, out places))
            {
                places = new List<KeyValuePair<Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>>, string>>();
                this.supplyPlaces.Add(row, places);
            }
            places.Add(new KeyValuePair<Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>>, string>(groups, key));
        }

        private static void RemoveSupply(Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> groups, string key, DynamicObject row)
        {
            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> infos;
            if (!groups.TryGetValue(key, out infos))
            {
                return;
            }
            infos.RemoveAll(p => ReferenceEquals(p.Key.DataEntity, row));
            if (infos.Count == 0)
            {
                groups.Remove(key);
            }
        }

        private static void AddLink(Dictionary<string, List<ReserveLinkView>> groups, string key, ReserveLinkView link)
        {
            List<ReserveLinkView> links;
            if (!groups.TryGetValue(key, out links))
            {
                links = new List<ReserveLinkView>();
                groups.Add(key, links);
            }
            if (!links.Contains(link))
            {
                links.Add(link);
            }
        }

        /// <summary>A supply or stock row key; no entry ("" or "0") gives "FormID||InterID||".</summary>
        private static string SupplyKey(object formId, object interId, object entryId)
        {
            string entry = Convert.ToString(entryId);
            if (string.IsNullOrWhiteSpace(entry) || entry == "0")
            {
                entry = string.Empty;
            }
            return string.Format(KeyFormat, formId, interId, entry);
        }

        /// <summary>The key of a bill row in the "...InConvert" groups: a plan order by its bill, "PLN_PLANORDER||InterID".</summary>
        private static string ConvertKey(object formId, object interId, object entryId)
        {
            if (PlanOrderFormId.Equals(Convert.ToString(formId), StringComparison.OrdinalIgnoreCase))
            {
                return string.Format("{0}||{1}", formId, interId);
            }
            return SupplyKey(formId, interId, entryId);
        }

        private static Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> NewSupplyGroups()
        {
            return new Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>>(StringComparer.OrdinalIgnoreCase);
        }

        private static Dictionary<string, List<ReserveLinkView>> NewLinkGroups()
        {
            return new Dictionary<string, List<ReserveLinkView>>(StringComparer.OrdinalIgnoreCase);
        }
    }
}
