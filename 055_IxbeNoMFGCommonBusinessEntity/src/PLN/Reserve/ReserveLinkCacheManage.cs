// Cache of reserve links grouped by supply (057 CascadeDataManage, 078's reserve actions).
using System;
using System.Collections.Generic;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve
{
    /// <summary>
    /// The reserve links, with each supply row grouped under its supply key "FormID||InterID||EntryID".
    /// </summary>
    public class ReserveLinkCacheManage
    {
        private const string KeyFormat = "{0}||{1}||{2}";

        public ReserveLinkCacheManage(IEnumerable<ReserveLinkView> reserveLinks)
        {
            this.ReserveDataGbSupplyInfos = new Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>>(StringComparer.OrdinalIgnoreCase);
            if (reserveLinks == null)
            {
                return;
            }
            foreach (ReserveLinkView link in reserveLinks)
            {
                foreach (ReserveLinkView.Entity supply in link.EntityList)
                {
                    string key = string.Format(KeyFormat, supply.SrcFormID_Id, supply.SrcInterID, supply.SrcEntryID);
                    List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> infos;
                    if (!this.ReserveDataGbSupplyInfos.TryGetValue(key, out infos))
                    {
                        infos = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                        this.ReserveDataGbSupplyInfos.Add(key, infos);
                    }
                    infos.Add(new KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>(supply, link));
                }
            }
        }

        /// <summary>The supply rows of the links (with their link), by supply key "FormID||InterID||EntryID".</summary>
        public Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> ReserveDataGbSupplyInfos { get; private set; }
    }
}
