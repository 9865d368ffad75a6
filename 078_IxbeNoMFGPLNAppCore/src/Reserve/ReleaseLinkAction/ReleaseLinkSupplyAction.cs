/*
 * Releases reservation links for a given set of supply rows by matching them against the reserve
 * link records already loaded from the database. Do returns at once when ReleaseBySupply is empty.
 * Otherwise ReleaseSupplyInfo finds every link entry whose source-demand, demand and supply keys
 * all match a requested supply, and asks DataService for part-reserved bill status rows to append
 * to ReserveBillEntryStatus. RemoveSupply then detaches each matched supply entry from its link.
 * The link's data entity goes to ReservelinkData if entries remain, or to DeleteLinks if none do.
 * The four output lists are only appended to, so the caller must supply them non-null.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using Enu_ReserveStatus = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveStatus;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    public class ReleaseLinkSupplyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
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
        public IEnumerable<SupplyRowInfo> ReleaseBySupply { get; set; }


        /// <summary>
        /// Gains one DemandRowInfo per released supply entry, so it must already be a non-null
        /// list.
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DemandRowInfo> ReleaseByDemand { get; set; }

        /// <summary>
        /// Collects link header objects whose supply entries were all released by this action.
        /// </summary>
        [OutputProperty, InputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        [InputProperty, OutputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }
        /// <summary>
        /// Collects link header objects that still hold supply entries after release, each added at
        /// most once.
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }


        /// <summary>
        /// 获取方案名
        /// </summary>
        public override string Name
        {
            get
            {
                return "ReleaseLinkSupplyAction";
            }
        }

        /// <summary>
        /// 执行操作
        /// </summary>
        public override void Do()
        {
            //待释放的供应
            if (ReleaseBySupply.IsEmpty())
            {
                return;
            }

            ReleaseSupplyInfo(ReleaseBySupply);
        }

        private void ReleaseSupplyInfo(IEnumerable<SupplyRowInfo> releaseBySupply)
        {
            // Flattens each link into (header, supply entry) pairs and inner-joins them with the
            // requested supplies on all nine key fields, so a supply only matches when its source
            // demand and demand also agree. ToList is needed because RemoveSupply later removes
            // items from EntityList, which the lazy SelectMany would otherwise still be
            // enumerating.
            var data = ReserveLinkDataInDb
                .SelectMany(p => p.EntityList, (p, c) => new { p, c })
                .Join(releaseBySupply, a => new
                {
                    a.p.SrcFormID_Id,
                    a.p.SrcInterID,
                    a.p.SrcEntryID,
                    a.p.DemandFormID_Id,
                    a.p.DemandInterID,
                    a.p.DemandEntryID,
                    a.c.SupplyFormID_Id,
                    a.c.SupplyInterID,
                    a.c.SupplyEntryID,
                }, d => new
                {
                    SrcFormID_Id = d.SrcDemandInfo.FormID,
                    SrcInterID = d.SrcDemandInfo.InterID,
                    SrcEntryID = d.SrcDemandInfo.EntryID,
                    DemandFormID_Id = d.DemandInfo.FormID,
                    DemandInterID = d.DemandInfo.InterID,
                    DemandEntryID = d.DemandInfo.EntryID,
                    SupplyFormID_Id = d.SupplyInfo.FormID,
                    SupplyInterID = d.SupplyInfo.InterID,
                    SupplyEntryID = d.SupplyInfo.EntryID,
                }, (a, d) => new { a.p, a.c }).ToList();

            if (data.IsEmpty())
            {
                return;
            }
            //取出源需求对象
            var demandList = data.Select(p => p.c.DataEntity).ToList();

            //根据已选择的关联关系单据，更新供需信息
            var billstatus = DataService.GetReserveBillSatatusInfo(demandList, Enu_ReserveStatus.PartReserve);

            if (!billstatus.IsEmpty())
            {
                ReserveBillEntryStatus.AddRange(billstatus);
            }

            foreach (var p in data)
            {
                RemoveSupply(p.p, p.c);
            }
        }

        private void RemoveSupply(ReserveLinkView linkData, ReserveLinkView.Entity delSupplyRow)
        {
            // The released supply is recorded as a demand row: the source demand comes from the
            // link header, but the demand identity uses the supply entry's form, header and entry
            // IDs.
            var r = new DemandRowInfo();
            r.SrcDemandInfo.FormID = linkData.SrcFormID_Id;
            r.SrcDemandInfo.InterID = linkData.SrcInterID;
            r.SrcDemandInfo.EntryID = linkData.SrcEntryID;
            r.DemandInfo.FormID = delSupplyRow.SupplyFormID_Id;
            r.DemandInfo.InterID = delSupplyRow.SupplyInterID;
            r.DemandInfo.EntryID = delSupplyRow.SupplyEntryID;
            this.ReleaseByDemand.Add(r);
            // The link keeps only the supply entries not yet released, and the emptiness check
            // below relies on this removal.
            linkData.EntityList.Remove(delSupplyRow);

            
            if (linkData.EntityList.Count > 0)
            {
                // Several entries of one link can be released in the same call, so the Contains
                // check keeps the header from being listed twice.
                if (!ReservelinkData.Contains(linkData.DataEntity))
                {
                    ReservelinkData.Add(linkData.DataEntity);
                }
            }
            else////说明这行数据被删除了
            {
                DeleteLinks.Add(linkData.DataEntity);
            }
        }
    }
}
