/*
 * Shrinks or removes reserve links for BOM child demand rows as one step of a reserve logic unit.
 * Do loads the stored link views on first use, and then each release row reduces the matching
 * links. Links whose demand is fully released go to DeleteLinks. Links that remain, as returned by
 * ReserveLinkExtend.ReleaseLink, go to ReservelinkData. Both lists are shared with later units,
 * along with ReserveLinkDataInDb and the cache.
 */
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    /// <summary>
    /// 释放物料清单
    /// </summary>
    public class ReleaseBomChildDemandAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        [InputProperty]
        public Kingdee.BOS.Context Context { get; set; }

        [InputProperty]
        public OperateOption Option { get; set; }

        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        [InputProperty]
        public ReserveDataService DataService { get; set; }

        [InputProperty]
        public IEnumerable<BomChildDemandInfo> ChildDemandReleaseRows { get; set; }


        /// <summary>
        /// Filled from the data service when empty on entry, and then kept as output so later units
        /// reuse the same loaded views.
        /// </summary>
        [InputProperty][OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// Must be a non-null list on entry, because entries are added to it without a null check.
        /// </summary>
        [InputProperty][OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// Must be a non-null list on entry; each data entity is added only once.
        /// </summary>
        [InputProperty][OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        [InputProperty][OutputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }
        public override string Name
        {
            get
            {
                return "ReleaseBomChildDemandAction";
            }
        }

        public override void Do()
        {
            if (ListUtils.IsEmpty(ChildDemandReleaseRows))
                return;
            // The cache is rebuilt only when the links are loaded here; a supplied link list keeps
            // the supplied cache.
            if (ListUtils.IsEmpty(ReserveLinkDataInDb))
            {
                var lstOriBillInfo = ChildDemandReleaseRows.Select(p => p.SrcDemandBillIno).ToList();
                ReserveLinkDataInDb = this.DataService.GetAllRelationLinkView(lstOriBillInfo, this.LinkMetaData.BusinessInfo, false);
                this.ReserveLinkViewDicCache = new ReserveLinkCacheManage(ReserveLinkDataInDb);
            }
            foreach (var rowInfo in ChildDemandReleaseRows)
            {
                ReleaseDemandLink(rowInfo);
            }
        }

        /// <summary>
        /// 释放需求明细
        /// </summary>
        /// <param name="bomChildRowInfo"></param>
        private void ReleaseDemandLink(BomChildDemandInfo bomChildRowInfo)
        {
           // A link matches only when form, bill, entry and BOM entry id all equal those of the
           // row's source demand.
           var removeReserveLink = ReserveLinkDataInDb.Where(P=>P.SrcFormID_Id == bomChildRowInfo.SrcDemandBillIno.FormID 
                                                              && P.SrcInterID == bomChildRowInfo.SrcDemandBillIno.InterID
                                                              && P.SrcEntryID == bomChildRowInfo.SrcDemandBillIno.EntryID
                                                              && P.BomEntryId == bomChildRowInfo.BomEntryId).ToList();

            if (ListUtils.IsEmpty(removeReserveLink))
                return;

            // A negative demand is clamped to zero on the caller's row object, so a negative
            // release reduces nothing.
            if (bomChildRowInfo.DemandQty < 0)
                bomChildRowInfo.DemandQty = 0;
            var subQty = bomChildRowInfo.DemandQty;

            foreach (var linkView in removeReserveLink)
            {
                // Every matched link is reduced by the same quantity. For example, a base of 10
                // with a demand of 4 gives 6, which is smaller than 10, so the else branch calls
                // ReleaseLink with 6.
                var newBaseDemandQty = linkView.BaseDemandQty - subQty;
                // This holds only when subQty is 0. For example, a base of 10 with a demand of 0
                // gives 10, so the link is marked for deletion.
                if (newBaseDemandQty >= linkView.BaseDemandQty)
                {
                    if (!DeleteLinks.Contains(linkView.DataEntity))
                        DeleteLinks.Add(linkView.DataEntity);
                }
                else
                {
                    var result = ReserveLinkExtend.ReleaseLink(linkView, newBaseDemandQty, 0, ReserveLinkDataInDb,
                                                                this.DataService, this.ReserveLinkViewDicCache, false);
                    // The ReleaseLink result holds the affected link views under the
                    // ReserveLinkData key.
                    var links = (List<ReserveLinkView>)result["ReserveLinkData"];
                    GetSaveLinks(links);
                }
            }
        }

        private void GetSaveLinks(List<ReserveLinkView> links)
        {
            // A view with no entity rows left is deleted; every other view is saved.
            List<ReserveLinkView> delList = links.Where(p => p.EntityList.Count <= 0).ToList();
            List<ReserveLinkView> saveList = links.Except(delList).ToList();
            if (!ListUtils.IsEmpty(delList))
            {
                this.DeleteLinks.AddRange(delList.Select(p => p.DataEntity));
            }
            if (!ListUtils.IsEmpty(saveList))
            {
                foreach (var item in saveList)
                {
                    if (ReservelinkData.Contains(item.DataEntity))
                        continue;
                    ReservelinkData.Add(item.DataEntity);
                }
            }
        }
    }
}
