/*
 * Releases reserved quantities for outgoing stock rows. Do passes each row of OutStockWithReserve
 * to ReleaseSupplyWithReserve. That method first draws the row's ReleaseQty down from related
 * links returned by ReserveLinkExtend.GetRoReserveLink, then from the row's own link entries.
 * Every link object it changes is gathered in ReservelinkData. GetNeedDeleteLinks then strips
 * entries whose supply has reached zero, records delete status for the reserve bills, and moves
 * links left with no entries into DeleteLinks. Rows that still have quantity left to release are
 * appended to OutStockWhthNoReserve, so that list, ReservelinkData, DeleteLinks and
 * ReserveBillEntryStatus must already be created by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    public class OutStockWithReserveAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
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
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        [InputProperty]
        public List<OutStockReleaseRow> OutStockWithReserve { get; set; }

        [InputProperty]
        [OutputProperty]
        public List<OutStockReleaseRow> OutStockWhthNoReserve { get; set; }

        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }
 
        [InputProperty]
        [OutputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }

        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        public override string Name
        {
            get { return "OutStockWithReserveAction"; }
        }

        /// <summary>
        /// 出库释放
        /// </summary>
        public override void Do()
        {
            if (ListUtils.IsEmpty(OutStockWithReserve))
            {
                return;
            }
            foreach (var item in OutStockWithReserve)
            {
                ReleaseSupplyWithReserve(item);
            }

            // Runs after every row is processed, so it sees each link touched by any row.
            GetNeedDeleteLinks();
            //更新未被释放的出库记录
            var notReleaseOutStocks = OutStockWithReserve.Where(p => p.ReleaseQty > 0).ToList();
            // A positive ReleaseQty means the reserved supply found was less than the quantity
            // going out.
            if (!ListUtils.IsEmpty(notReleaseOutStocks)) OutStockWhthNoReserve.AddRange(notReleaseOutStocks);
        }


        protected void ReleaseSupplyWithReserve(OutStockReleaseRow outStockRowInfo)
        {
            var srcLinkInfo = new ReserveLinkView(outStockRowInfo.ReleaseLink);
            decimal keepQty;
            // SecInvQty is threaded through every SubSecQty call by ref, and the final value is
            // written back to the row.
            keepQty = outStockRowInfo.SecInvQty;

            //获取对应的所有关联关系
            Dictionary<ReserveLinkView.Entity, ReserveLinkView> roLinkInfo = ReserveLinkExtend.GetRoReserveLink(this.ReserveLinkDataInDb, srcLinkInfo, outStockRowInfo.SupplyOrgId);
            foreach (var item in roLinkInfo)
            {
                var linkInfo = item.Value.EntityList;
                // Only entries whose supply is the document behind this outgoing row can be
                // released.
                var roLinkEntryList = linkInfo.Where(p => p.SupplyInterID == outStockRowInfo.OutStockRowInfo.InterID).ToList();

                if (ListUtils.IsEmpty(roLinkEntryList))
                {
                    continue;
                }

                decimal suppliedQty = roLinkEntryList.Sum(p => p.BaseSupplyQty);//剩余供应量
 
                //剩余释放量 = min(释放数量，供应数量);
                decimal releaseQty = outStockRowInfo.ReleaseQty > suppliedQty
                    ? suppliedQty
                    : outStockRowInfo.ReleaseQty;

                // Example: ReleaseQty 10 against supplied 6 gives releaseQty 6 and leaves 4 on the
                // row. The source link, the matched entry and the related link each lose the same
                // 6.
                outStockRowInfo.ReleaseQty -= releaseQty;
              
                srcLinkInfo.BaseDemandQty -= releaseQty;
                item.Key.BaseSupplyQty -= releaseQty;
                item.Value.BaseDemandQty -= releaseQty;

                foreach (var supplyLink in roLinkEntryList)
                {
                    // Continuing that example with entries of 4 and 2: the first is zeroed and
                    // releaseQty drops to 2. The second, since 2 is not greater than 2, goes to 0
                    // with releaseQty 0, and the loop breaks. The last argument to SubSecQty tells
                    // whether the entry was emptied.
                    if (releaseQty > supplyLink.BaseSupplyQty)
                    {
                        //清除该行占用的数量,继续释放
                        releaseQty -= supplyLink.BaseSupplyQty;
                        supplyLink.BaseSupplyQty = 0;
                        //减去关联数量
                        DataService.SubSecQty(supplyLink, ref keepQty, true);
                    }
                    else
                    {
                        supplyLink.BaseSupplyQty -= releaseQty;
                        releaseQty = 0;
                        //减去关联数量
                        DataService.SubSecQty(supplyLink, ref keepQty, false);
                    }
                    
                    if (releaseQty <= 0)
                    {
                        break;
                    }
                }
                // Both links are queued for saving whether or not they were already queued, and
                // AddLinkToSave skips duplicates.
                AddLinkToSave(srcLinkInfo.DataEntity);
                AddLinkToSave(item.Value.DataEntity);

                // Stops scanning further related links once the row is fully released.
                if (outStockRowInfo.ReleaseQty <= 0) break;
            }
            // Written here too because the method may return just below.
            outStockRowInfo.SecInvQty = keepQty;

            //完全释放结束
            if (outStockRowInfo.ReleaseQty <= 0)
            {
                return;
            }
            // Second phase: whatever the related links could not cover is taken from the source
            // link's own entries for this supply document.
            var linkEntry = srcLinkInfo.EntityList.Where(p => p.SupplyInterID == outStockRowInfo.OutStockRowInfo.InterID).ToList();
            //记录数据更新后的释放数据行
            var outStockWithReserveReleaseRows = new List<ReserveLinkView.Entity>();
            // Entries with a release date come first, earliest date first, followed by those
            // without one in their existing order.
            var haveRDateRow = linkEntry.Where(p => p.ReleaseDate != null).OrderBy(d => d.ReleaseDate).ToList();
            if (!ListUtils.IsEmpty(haveRDateRow))
            {
                outStockWithReserveReleaseRows.AddRange(haveRDateRow);
                var noRDateRow = linkEntry.Except(haveRDateRow).ToList();
                if (!ListUtils.IsEmpty(noRDateRow)) outStockWithReserveReleaseRows.AddRange(noRDateRow);
            }
            else
            {
                outStockWithReserveReleaseRows.AddRange(linkEntry);
            }
            
            if (ListUtils.IsEmpty(outStockWithReserveReleaseRows)) return;
            foreach (var item in outStockWithReserveReleaseRows)
            {
                decimal releaseedQty = 0;
                // Same split as the first phase: empty the entry and keep going, or take only the
                // remainder and finish.
                if (outStockRowInfo.ReleaseQty > item.BaseSupplyQty) //如果需要释放的数量大于该行的预留数，剩余释放数量减
                {
                    outStockRowInfo.ReleaseQty -= item.BaseSupplyQty;
                    releaseedQty = item.BaseSupplyQty;
                    item.BaseSupplyQty = 0;
                    DataService.SubSecQty(item, ref keepQty, true);
                }
                else
                {
                    item.BaseSupplyQty -= outStockRowInfo.ReleaseQty;
                    releaseedQty = outStockRowInfo.ReleaseQty;
                    outStockRowInfo.ReleaseQty = 0;
                    DataService.SubSecQty(item, ref keepQty, false);
                }
                // Only the source link's demand is reduced here, since no related link is involved
                // in this phase.
                srcLinkInfo.BaseDemandQty -= releaseedQty; 
                if (outStockRowInfo.ReleaseQty <= 0) break;
            }

            // Overwrites the value stored after the first phase with the count the second phase
            // has adjusted further.
            outStockRowInfo.SecInvQty = keepQty;
            AddLinkToSave(srcLinkInfo.DataEntity);
        }

        private void AddLinkToSave(DynamicObject link) {
            // Reference check, so the same link object is never queued twice for saving.
            if (!ReservelinkData.Contains(link)) {
                ReservelinkData.Add(link);
            }
        }

        private void GetNeedDeleteLinks() {
            if (ListUtils.IsEmpty(ReservelinkData))
            {
                return;
            }
            
            // 获取到需要删除的预留关系行
            var reserveLinkDataInDb = ReservelinkData.Select(p => new ReserveLinkView(p)).ToList();
            // Each zero-supply entry is paired with its parent view so it can be removed from that
            // parent's EntityList later.
            var noSupplyLinks = reserveLinkDataInDb.SelectMany(p => p.EntityList, (p, c) => new {p, c}).Where(a => a.c.BaseSupplyQty <= 0).Select(a => new KeyValuePair<ReserveLinkView, ReserveLinkView.Entity>(a.p, a.c)).ToList();
            // 删除预留关系行时需要重新回写预留单的状态
            if (!ListUtils.IsEmpty(noSupplyLinks)) {
                // 更新预留单状态信息
                ReserveBillEntryStatus.AddRange(DataService.GetReserveBillSatatusInfo(noSupplyLinks.Select(p => p.Value.DataEntity).ToList(), PLN_ReserveModel.Enu_ReserveStatus.Delete));
                // 开始清除预留关系单自有关行信息
                foreach (var noSupplyLink in noSupplyLinks) {
                    noSupplyLink.Key.EntityList.Remove(noSupplyLink.Value);
                }
            }

            
            // A link left with no entries is deleted as a whole and dropped from the save list, so
            // it is not both saved and deleted.
            noSupplyLinks.ForEach(p => {
                if (p.Key.EntityList.Count <= 0) {
                    DeleteLinks.Add(p.Key.DataEntity);
                    if (ReservelinkData.Contains(p.Key.DataEntity)) {
                        ReservelinkData.Remove(p.Key.DataEntity);
                    }
                }
            });
        }
    }
}
