/*
 * Releases reservation link entries named by reserve-entry release rows. The link views already
 * loaded from the database are matched against those rows, and each match becomes a demand row in
 * ReleaseByDemand. Do hands the rows to ReleaseSupplyInfo, which first adds the affected bills'
 * reserving status and then calls RemoveSupply once per matched entry. The shared lists
 * ReleaseByDemand, DeleteLinks, ReserveBillEntryStatus and ReservelinkData are appended to, not
 * replaced, so each must be non-null before Do runs.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    public class ReleaseLinkEntryAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty] public ReserveLinkPlugInProxy EventProxy { get; set; }

        [InputProperty] public Context Context { get; set; }

        [InputProperty] public OperateOption Option { get; set; }

        [InputProperty] public FormMetadata LinkMetaData { get; set; }

        [InputProperty] public ReserveDataService DataService { get; set; }

        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        [InputProperty] public IEnumerable<ReleaseRowInfo> ReleaseByReserveEntry { get; set; }

        [OutputProperty]
        [InputProperty]
        public List<DemandRowInfo> ReleaseByDemand { get; set; }

        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        [InputProperty]
        [OutputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }

        [InputProperty]
        [OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }


        public override string Name => "ReleaseLinkEntryAction";

        public override void Do()
        {
            // An empty release set returns before any output list is touched.
            if (ReleaseByReserveEntry.IsEmpty())
            {
                return;
            }

            ReleaseSupplyInfo(ReleaseByReserveEntry);
        }


        /// <summary>
        /// 更新关联数据
        /// </summary>
        /// <param name="releaseBySupply"></param>
        private void ReleaseSupplyInfo(IEnumerable<ReleaseRowInfo> releaseBySupply)
        {
            // Flattens each link view into header/entry pairs and joins on the string form of
            // their ids. For example, header 100 with entry 7 matches a release row whose InterID
            // is "100" and EntryID is "7". Release rows with no matching entry drop out.
            var delEntryRows = ReserveLinkDataInDb.SelectMany(p => p.EntityList, (p, c) => new { p, c })
                .Join(releaseBySupply, a => new { InterID = a.p.Id.ToString(), EntryID = a.c.Id.ToString() }, d => new { InterID = d.InterID, EntryID = d.EntryID }, (a, d) => new { link = a.p, entryRow = a.c }).ToList();
            if (delEntryRows.IsEmpty())
            {
                return;
            }

            // Collects the data objects of the matched entries so their bill status can be looked
            // up in one call.
            var delBillNo = delEntryRows.Select(p => p.entryRow.DataEntity).ToList();
            // 修改单据状态为占用
            var bills = DataService.GetReserveBillSatatusInfo(delBillNo, PLN_ReserveModel.Enu_ReserveStatus.Reserving);
            // Only a non-empty status result is appended to the shared status list.
            if (!bills.IsEmpty())
            {
                this.ReserveBillEntryStatus.AddRange(bills);
            }

            foreach (var delEntryRow in delEntryRows)
            {
                // Several entries of one header pass the same link view, so removals build up on
                // that view.
                this.RemoveSupply(delEntryRow.link, delEntryRow.entryRow);
            }
        }

        /// <summary>
        /// 移除关联数据
        /// </summary>
        /// <param name="linkData"></param>
        /// <param name="delSupplyRow"></param>
        private void RemoveSupply(ReserveLinkView linkData, ReserveLinkView.Entity delSupplyRow)
        {
            // 更新需求方
            DemandRowInfo demandRow = new DemandRowInfo();
            // The source demand comes from the link header's source fields.
            demandRow.SrcDemandInfo.FormID = linkData.SrcFormID_Id;
            demandRow.SrcDemandInfo.InterID = linkData.SrcInterID;
            demandRow.SrcDemandInfo.EntryID = linkData.SrcEntryID;

            // The removed entry's supply fields are copied into DemandInfo.
            demandRow.DemandInfo.FormID = delSupplyRow.SupplyFormID_Id;
            demandRow.DemandInfo.InterID = delSupplyRow.SupplyInterID;
            demandRow.DemandInfo.EntryID = delSupplyRow.SupplyEntryID;
            this.ReleaseByDemand.Add(demandRow);
            // The entry count after removal decides whether the header is updated or deleted.
            linkData.EntityList.Remove(delSupplyRow);
            if (linkData.EntityList.Count > 0)
            {
                // The Contains check adds a header once, even when several of its entries are
                // released.
                if (!this.ReservelinkData.Contains(linkData.DataEntity))
                {
                    this.ReservelinkData.Add(linkData.DataEntity);
                }
            }
            else
            {
                // 不能直接删除，这里的DataEntity 所有更新没有被保存到数据库，后续需要
                this.DeleteLinks.Add(linkData.DataEntity);
            }
        }
    }
}
