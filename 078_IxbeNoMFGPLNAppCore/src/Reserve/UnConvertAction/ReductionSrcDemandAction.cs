/*
 * Undoes source-demand conversions on reserve links held in memory. First, for each source-demand
 * entry, links whose source key matches the entry's target bill row are pointed back at its source
 * row. Links that then share a source and demand key are merged: the survivor goes to
 * ReservelinkData and the rest go to DeleteLinks. Second, supply rows named by
 * SrcDemandToSupplyConvert are removed from their links, and a link left with no rows goes to
 * DeleteLinks. Both passes change the same ReserveLinkView objects and add to the same two output
 * lists.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction
{
    public class ReductionSrcDemandAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }
        
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public Kingdee.BOS.Context Context { get; set; }
        
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public Kingdee.BOS.Orm.OperateOption Option { get; set; }
        
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public Kingdee.BOS.Core.Metadata.FormMetadata LinkMetaData { get; set; }
        
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public ReserveDataService DataService { get; set; }
        
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }
        
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public IEnumerable<ReserveLinkConvertLogView> SrcDemandConvert { get; set; }
        
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        public List<ReserveLinkConvertLogView> SrcDemandToSupplyConvert { get; set; }
        
        /// <summary>
        /// Both passes call Add or AddRange on this list and on ReservelinkData without creating
        /// them, so callers must supply non-null lists; results from both passes collect in them.
        /// </summary>
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        [Kingdee.BOS.Core.BusinessPolicyModel.OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }
        
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        [Kingdee.BOS.Core.BusinessPolicyModel.OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }
        
        [Kingdee.BOS.Core.BusinessPolicyModel.InputProperty]
        [Kingdee.BOS.Core.BusinessPolicyModel.OutputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        public override string Name
        {
            get
            {
                return "ReductionSrcDemandAction";
            }
        }

        /// <summary>
        /// The repointing pass runs first, so the supply pass's join on demand keys sees demand
        /// keys that have already been rewritten back to the source row.
        /// </summary>
        public override void Do()
        {
            this.ProcessSrcDemandUnConvert();
            this.ProcessSrcDemandSupply();
        }

        private void ProcessSrcDemandUnConvert()
        {
            if (ListUtils.IsEmpty(this.SrcDemandConvert))
            {
                return;
            }
            List<ReserveLinkView> list;
            List<DynamicObject> mergedAwayLinks;
            foreach (ReserveLinkConvertLogView srcMeger in this.SrcDemandConvert)
            {
                // A link matches only when form, inter and entry ids all equal the entry's target
                // key; ToList fixes the set before the keys are rewritten below.
                list = (from p in this.ReserveLinkDataInDb
                        where p.SrcFormID_Id == srcMeger.TargetFormId && p.SrcInterID == srcMeger.TargetInterId
                              && p.SrcEntryID == srcMeger.TargetEntryId
                        select p).ToList<ReserveLinkView>();
                if (list.Count() > 0)
                {
                    foreach (ReserveLinkView srcDemand in list)
                    {
                        srcDemand.SrcFormID_Id = srcMeger.SrcFormId;
                        srcDemand.SrcInterID = srcMeger.SrcInterId;
                        srcDemand.SrcEntryID = srcMeger.srcEntryId;
                        srcDemand.SrcBillNo = srcMeger.SrcBillNo;
                        // The demand key is rewritten only when the demand form and inter ids
                        // match the target; the entry id is not compared. A link whose demand is
                        // another entry of the target bill still gets the source entry id as its
                        // demand entry.
                        if (srcDemand.DemandFormID_Id == srcMeger.TargetFormId && srcDemand.DemandInterID == srcMeger.TargetInterId)
                        {
                            srcDemand.DemandFormID_Id = srcMeger.SrcFormId;
                            srcDemand.DemandInterID = srcMeger.SrcInterId;
                            srcDemand.DemandEntryID = srcMeger.srcEntryId;
                            srcDemand.DemandBillNO = srcMeger.SrcBillNo;
                        }
                    }
                    // This query is deferred and runs at GetEnumerator, after the rewrite. It
                    // therefore picks up both the repointed links and any links that already
                    // carried the source key.
                    IEnumerable<ReserveLinkView> source = from p in this.ReserveLinkDataInDb
                                                          where p.SrcFormID_Id == srcMeger.SrcFormId && p.SrcInterID == srcMeger.SrcInterId &&
                                                          p.SrcEntryID == srcMeger.srcEntryId
                                                          select p;
                    // The group key includes the demand key, so links with the same source row but
                    // different demands stay separate and are not merged.
                    var enumerable = from p in source
                                     group p by new { p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID, p.DemandFormID_Id, p.DemandInterID, p.DemandEntryID };
                    using (var groupEnumerator = enumerable.GetEnumerator())
                    {
                        while (groupEnumerator.MoveNext())
                        {
                            var grouping = groupEnumerator.Current;
                            mergedAwayLinks = new List<DynamicObject>();
                            List<DynamicObject> groupLinks = grouping.ToList<ReserveLinkView>().Select(p => p.DataEntity).ToList<DynamicObject>();
                            // MegerReserveLink returns the surviving link and lists the rest in
                            // mergedAwayLinks. Those go to DeleteLinks, so only one link per key pair is
                            // saved.
                            DynamicObject dynamicObject = ReserveLinkExtend.MegerReserveLink(groupLinks, out mergedAwayLinks, false);
                            this.DeleteLinks.AddRange(mergedAwayLinks);
                            // This keeps the same surviving object from being added twice when
                            // several convert entries lead to the same group.
                            if (!this.ReservelinkData.Contains(dynamicObject))
                            {
                                this.ReservelinkData.Add(dynamicObject);
                            }
                        }
                    }
                }
            }
        }

        private void ProcessSrcDemandSupply()
        {
            if (ListUtils.IsEmpty<ReserveLinkConvertLogView>(this.SrcDemandToSupplyConvert))
            {
                return;
            }
            // Each result pairs a link with one supply row whose demand and supply keys match a
            // convert entry. A link can appear once for each matching row.
            var list =
            (from p in this.ReserveLinkDataInDb
             from c in p.EntityList
             join d in this.SrcDemandToSupplyConvert
                 on new { FormId = p.DemandFormID_Id, InterId = p.DemandInterID, EntryId = p.DemandEntryID, SupplyFormId = c.SupplyFormID_Id, SupplyInterId = c.SupplyInterID, SupplyEntryId = c.SupplyEntryID }
                 equals new { FormId = d.SrcFormId, InterId = d.SrcInterId, EntryId = d.srcEntryId, SupplyFormId = d.TargetFormId, SupplyInterId = d.TargetInterId, SupplyEntryId = d.TargetEntryId }
             select new { link = p, entryRow = c }).ToList();
            // Nothing is changed or added when no supply row matches.
            if (ListUtils.IsEmpty(list))
            {
                return;
            }
            // The join result was made concrete by ToList, so removing rows from EntityList inside
            // RemoveSupply does not disturb this loop.
            foreach (var a in list)
            {
                this.RemoveSupply(a.link, a.entryRow);
            }
        }

        private void RemoveSupply(ReserveLinkView linkData, ReserveLinkView.Entity delSupplyRow)
        {
            // If the row is not in EntityList, Remove leaves the list unchanged and the count
            // check below still decides where the link goes.
            linkData.EntityList.Remove(delSupplyRow);
            // A link that still has supply rows is queued for saving once. A link whose last row
            // was removed is queued for deletion.
            if (linkData.EntityList.Count > 0)
            {
                if (!this.ReservelinkData.Contains(linkData.DataEntity))
                {
                    this.ReservelinkData.Add(linkData.DataEntity);
                    return;
                }
            }
            else
            {
                this.DeleteLinks.Add(linkData.DataEntity);
            }
        }
    }
}
