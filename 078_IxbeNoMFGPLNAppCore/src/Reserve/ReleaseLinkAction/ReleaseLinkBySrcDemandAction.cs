/*
 * Releases reservation links tied to the bill entries listed in ReleaseBySrcDemand. Do reads three
 * options and narrows the database links to those whose source or demand entry matches a listed
 * entry. It then either deletes those links outright or, when manual reservations are to be kept,
 * strips only their other entries. Deleted link headers go to DeleteLinks, trimmed links go to
 * ReservelinkData, and status records marking the affected entries as not reserved go to
 * ReserveBillEntryStatus. Option, DataService and the three output lists are used without null
 * checks whenever there is work to do.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    /// <summary>
    /// 按源需关系释放关联关系
    /// </summary>
    public class ReleaseLinkBySrcDemandAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// Set from the IsSelBillGetDS option in Do and read again in DeleteAllLinks, so Do must
        /// run first; when true, every matched link is deleted and its entries are left in place.
        /// </summary>
        private bool isSelBillGetDS = false;

        #region InputProperty
        /// <summary>
        /// 保留可以外部修改的值
        /// </summary>
        [InputProperty(IsRequired = false, IsFromSrcData = false)]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 当前上下文
        /// </summary>
        [InputProperty(IsRequired = false, IsFromSrcData = false)]
        public Context Context { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty(IsRequired = false, IsFromSrcData = false)]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 联查界面的单据元数据
        /// </summary>
        [InputProperty(IsRequired = false, IsFromSrcData = false)]
        public Kingdee.BOS.Core.Metadata.FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 数据服务
        /// </summary>
        [InputProperty(IsRequired = false, IsFromSrcData = false)]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 数据库所有关联关系
        /// </summary>
        [InputProperty(IsRequired = false, IsFromSrcData = false)]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }
        #endregion

        #region OutputProperty
        /// <summary>
        /// 按源需释放的单据信息
        /// </summary>
        [InputProperty(IsRequired = false, IsFromSrcData = false)]
        public IEnumerable<OriBillInfo> ReleaseBySrcDemand { get; set; }

        /// <summary>
        /// Receives the header DataEntity of each fully released link; the list passed in is
        /// appended to, not replaced.
        /// </summary>
        [OutputProperty]
        [InputProperty(IsRequired = false, IsFromSrcData = false, IsInOut = true)]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// Receives links that survive with only their LinkType "0" or "4" entries when manual
        /// reservations are kept.
        /// </summary>
        [OutputProperty]
        [InputProperty(IsRequired = false, IsFromSrcData = false, IsInOut = true)]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// Appended with the status records that DataService builds for released entries, all
        /// requested with status NotReserve.
        /// </summary>
        [OutputProperty]
        [InputProperty(IsRequired = false, IsFromSrcData = false, IsInOut = true)]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }
        #endregion

        public override string Name
        {
            get
            {
                return "ReleaseLinkBySrcDemandAction";
            }
        }

        public override void Do()
        {
            if (ListUtils.IsEmpty(this.ReleaseBySrcDemand))
            {
                return;
            }
            this.Option.TryGetVariableValue<bool>("IsSelBillGetDS", out this.isSelBillGetDS);
            bool keepManaul = false;
            bool releaseWeek = false;
            this.Option.TryGetVariableValue<bool>("IsKeepManualReserve", out keepManaul);
            this.Option.TryGetVariableValue<bool>("IsReleaseWeekLinkOnly", out releaseWeek);

            List<ReserveLinkView> refLinks = new List<ReserveLinkView>();
            // 待同位置待释放的关联数据
            refLinks.AddRange(this.ReserveLinkDataInDb);
            // With IsReleaseWeekLinkOnly set, only database links whose ReserveType is "1" are
            // candidates; otherwise all of them are.
            if (releaseWeek)
            {
                refLinks = ReserveLinkDataInDb.Where(p => p.ReserveType == "1").ToList();
            }
            if (ListUtils.IsEmpty(refLinks))
            {
                return;
            }
            // A link matches when its source key (form, bill, entry) equals a listed entry; the
            // next join does the same on its demand key.
            var allLinks = this.ReleaseBySrcDemand.Join(refLinks, p => new { p.FormID, p.InterID, p.EntryID }, c => new { FormID = c.SrcFormID_Id, InterID = c.SrcInterID, EntryID = c.SrcEntryID }, (p, c) => c).ToList();
            // 待同位置待释放的关联数据
            var allLinksDemand = this.ReleaseBySrcDemand.Join(refLinks, p => new { p.FormID, p.InterID, p.EntryID }, c => new { FormID = c.DemandFormID_Id, InterID = c.DemandInterID, EntryID = c.DemandEntryID }, (p, c) => c).ToList();
            allLinks.AddRange(allLinksDemand);
            // A link matched on both its source and demand sides comes back twice as the same
            // instance from refLinks, and Distinct drops the repeat.
            allLinks = allLinks.Distinct().ToList();
            if (ListUtils.IsEmpty(allLinks))
            {
                return;
            }
            // IsSelBillGetDS takes precedence over IsKeepManualReserve.
            if (this.isSelBillGetDS)
            {
                this.DeleteAllLinks(allLinks);
                return;
            }
            if (keepManaul)
            {
                this.DeleteLinksWithOutMual(allLinks);
                return;
            }

            this.DeleteAllLinks(allLinks);
        }

        private void DeleteLinksWithOutMual(List<ReserveLinkView> allLinks)
        {
            List<ReserveLinkView.Entity> autoLinks = new List<ReserveLinkView.Entity>();
            // Picks the links that own at least one entry of LinkType "0" or "4".
            var deletelinks = allLinks.SelectMany(p => p.EntityList, (p, c) => new { p, c }).Where(a => a.c.LinkType == "0" || a.c.LinkType == "4").Select(a => a.p).ToList();
            var otherlinks = allLinks.Except(deletelinks).ToList();
            // Links with no such entry are released entirely through the normal path.
            this.DeleteAllLinks(otherlinks);
            foreach (var item in deletelinks)
            {
                // Example: a link with entries of type "0" and "2" keeps its "0" entry, while the
                // "2" entry moves to autoLinks and the trimmed link is added to ReservelinkData.
                var mlinks = item.EntityList.Where(p => p.LinkType != "0" && p.LinkType != "4").ToList();
                autoLinks.AddRange(mlinks);
                mlinks.ForEach(p => item.EntityList.Remove(p));
                this.ReservelinkData.Add(item);
            }
            if (!ListUtils.IsEmpty(autoLinks))
            {
                // Only the stripped entries are marked NotReserve; the entries that stay on the
                // link get no status record.
                var reserveStatus = this.DataService.GetReserveBillSatatusInfo(autoLinks.Select(p => p.DataEntity).ToList(), Enums.PLN_ReserveModel.Enu_ReserveStatus.NotReserve);
                this.ReserveBillEntryStatus.AddRange(reserveStatus);
            }

        }

        private void DeleteAllLinks(List<ReserveLinkView> allLinks)
        {
            if (ListUtils.IsEmpty(allLinks))
            {
                return;
            }
            // Headers are queued for deletion whole, not entry by entry.
            this.DeleteLinks.AddRange(allLinks.Select(p => p.DataEntity));
            // 此处做单据是否能释放的预置判断
            var allLinksEntry = allLinks.SelectMany(p => p.EntityList, (p, g) => g.DataEntity).ToList();
            List<ReserveBillStatusInfo> statusInfo = this.DataService.GetReserveBillSatatusInfo(allLinksEntry, Enums.PLN_ReserveModel.Enu_ReserveStatus.NotReserve);
            this.ReserveBillEntryStatus.AddRange(statusInfo);

            // When IsSelBillGetDS is set, the entry lists are left intact even though the headers
            // are still queued for deletion.
            if (!this.isSelBillGetDS)
            {
                allLinks.ForEach(p => p.EntityList.Clear());
            }
        }
    }
}
