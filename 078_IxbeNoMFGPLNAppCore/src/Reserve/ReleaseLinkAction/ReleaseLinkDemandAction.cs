/*
 * Releases reservation link records for a batch of demand rows. It looks up every link attached to
 * each row and deletes those links, or, when manual reservations are kept, strips them down to
 * their manual entries. It then cascades a quantity-based release to the links they feed. Nothing
 * is saved here: links to delete go to DeleteLinks, links to save go to ReservelinkData, and
 * un-reserve status rows go to ReserveBillEntryStatus, so these three lists must be non-null
 * before Do runs. Lookups use the keyed groups in ReserveLinkViewDicCache, and the option flags
 * read in Do pick the path and decide whether deleted links keep their entry rows.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel;
using System;
using System.Collections.Generic;
using System.Linq;
using ReserveStatus = IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveStatus;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    // 按单据行释放联查ID关系
    public class ReleaseLinkDemandAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy
        {
            get;
            set;
        }

        [InputProperty]
        public Context Context
        {
            get;
            set;
        }

        [InputProperty]
        public OperateOption Option
        {
            get;
            set;
        }

        [InputProperty]
        public FormMetadata LinkMetaData
        {
            get;
            set;
        }

        /// <summary>
        /// Working copy of ReserveLinkDataInDb. Deleted links are removed from this copy, so
        /// ReserveLinkDataInDb itself, which is handed to ReserveLinkExtend.ReleaseLink, keeps its
        /// contents.
        /// </summary>
        private List<ReserveLinkView> ReserveLinkDataForQeury
        {
            get;
            set;
        }

        [InputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 数据
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 联查id释放
        /// </summary>
        [InputProperty]
        public IEnumerable<DemandRowInfo> ReleaseByDemand { get; set; }

        /// <summary>
        /// Set from the IsSelBillGetDS option in Do. When true, the full-delete path is always
        /// taken and deleted links keep their entry rows after release.
        /// </summary>
        bool isSelBillGetDS = false;

        /// <summary>
        /// 删除单据关系
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// Links to be saved. A link is added only when its DataEntity is not already in the list,
        /// so a link touched by several steps is saved once.
        /// </summary>
        [InputProperty, OutputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// 修改预留状态
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }

        /// <summary>
        /// 关联实体字典缓存数据
        /// </summary>
        [InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        /// <summary>
        /// Three-part key for one bill row: form id, inter id and entry id. Two of these joined by
        /// "||" give the lookup key into the cache groups.
        /// </summary>
        string keyFormat = "{0}||{1}||{2}";

        public override string Name
        {
            get
            {
                return "ReleaseLinkDemandAction";
            }
        }

        /// <summary>
        /// Does nothing when ReleaseByDemand is empty. Otherwise it takes the manual-keeping path
        /// only when IsSelBillGetDS is false and IsKeepManualReserve is true.
        /// </summary>
        public override void Do()
        {
            if (ListUtils.IsEmpty(ReleaseByDemand))
            {
                return;
            }
            // A missing option leaves its flag at false, which leads to deleteReserlinks.
            this.Option.TryGetVariableValue<bool>("IsSelBillGetDS", out this.isSelBillGetDS);
            bool isKeepManuReserve = false;
            this.Option.TryGetVariableValue<bool>("IsKeepManualReserve", out isKeepManuReserve);
            this.ReserveLinkDataForQeury = this.ReserveLinkDataInDb.ToList();
            if (isSelBillGetDS)
            {
                deleteReserlinks();
            }
            else
            {
                if(isKeepManuReserve)
                {
                    deleteLinksWihtOutManuReserve();
                }
                else
                {
                    deleteReserlinks();
                }
            }
        }

        /// <summary>
        /// Keeps manually built reservations: links carrying a manual entry are trimmed and saved,
        /// and all other related links are deleted. releaseByDemand is cleared after the lookup and
        /// not refilled here, so rNum becomes zero and the loop ends after one pass.
        /// </summary>
        void deleteLinksWihtOutManuReserve()
        {
            List<DemandRowInfo> releaseByDemand = new List<DemandRowInfo>();
            releaseByDemand.AddRange(ReleaseByDemand);
            int rNum = releaseByDemand.Count;
            while (rNum > 0)
            {
                List<ReserveLinkView> deleLinks = new List<ReserveLinkView>();
                List<ReserveLinkView> relationLinks = GetRelationLinks(releaseByDemand);
                releaseByDemand.Clear();
                // With no related links there is nothing to keep or delete.
                if (ListUtils.IsEmpty(relationLinks))
                {
                    return;
                }
                // A link counts as manual when any of its entries has LinkType KdByManual or
                // KdManualByLockStock. The SelectMany projection yields the link once per matching
                // entry, so a link can appear here more than once.
                List<ReserveLinkView> manualLinks = relationLinks.SelectMany(p => p.EntityList, (p, c) => new { p, c })
                    .Where(a => a.c.LinkType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveBuildType.KdByManual).ToString() || a.c.LinkType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveBuildType.KdManualByLockStock).ToString())
                    .Select(a => a.p).ToList();
                // Manual links are trimmed first so that Except below can take them out of the
                // delete set.
                GetDemandRowByManuLinks(manualLinks);
                // Except also drops duplicates, so each non-manual link is deleted once.
                List<ReserveLinkView> delLinks = relationLinks.Except(manualLinks).ToList();
                GetDemandRowsByDelLinks(delLinks);
                rNum = releaseByDemand.Count;
            }
        }

        /// <summary>
        /// Deletes every link related to the demand rows. The loop repeats only while
        /// GetDemandRowsByDelLinks returns further demand rows to process.
        /// </summary>
        void deleteReserlinks()
        {
            List<DemandRowInfo> releaseByDemand = new List<DemandRowInfo>();
            releaseByDemand.AddRange(ReleaseByDemand);
            int rNum = releaseByDemand.Count;
            while (rNum > 0)
            {
                List<ReserveLinkView> deleLinks = new List<ReserveLinkView>();
                List<ReserveLinkView> relationLinks = GetRelationLinks(releaseByDemand);
                deleLinks.AddRange(relationLinks);
                releaseByDemand.Clear();
                List<DemandRowInfo> newReleaseByDemand = GetDemandRowsByDelLinks(deleLinks);
                if (!ListUtils.IsEmpty(newReleaseByDemand))
                {
                    releaseByDemand.AddRange(newReleaseByDemand);
                }
                rNum = releaseByDemand.Count;
            }
        }

        /// <summary>
        /// Marks every entry row of the given links as un-reserved by appending the status records
        /// DataService builds for their data entities.
        /// </summary>
        void GetReserveStatus(List<ReserveLinkView> links)
        {
            List<DynamicObject> dynaList = links.SelectMany(p => p.EntityList, (p, c) => c.DataEntity).ToList();
            var reserveBillStatusList = DataService.GetReserveBillSatatusInfo(dynaList, ReserveStatus.UnReserve);
            ReserveBillEntryStatus.AddRange(reserveBillStatusList);
        }

        /// <summary>
        /// Builds a demand row whose source side is the link's Src bill row and whose demand side
        /// is the entry's supply bill row. This matches the key layout GetRelationLinks looks up.
        /// </summary>
        DemandRowInfo CreateDemandRow(ReserveLinkView link, ReserveLinkView.Entity entryRow)
        {
            DemandRowInfo dr = new DemandRowInfo()
            {
                SrcDemandInfo = new OriBillInfo()
                {
                    FormID = link.SrcFormID_Id,
                    InterID = link.SrcInterID,
                    EntryID = link.SrcEntryID
                },
                DemandInfo = new OriBillInfo()
                {
                    FormID = entryRow.SupplyFormID_Id,
                    InterID = entryRow.SupplyInterID,
                    EntryID = entryRow.SupplyEntryID
                }
            };
            return dr;
        }

        /// <summary>
        /// For each manual link, clears its parent and demand fields and releases what its
        /// non-manual entries fed downstream. It then removes those entries and queues the link for
        /// saving. Afterwards all removed entries are marked un-reserved in one service call.
        /// </summary>
        List<DemandRowInfo> GetDemandRowByManuLinks(List<ReserveLinkView> manualLinks)
        {
            List<DemandRowInfo> rowInfo = new List<DemandRowInfo>();
            List<ReserveLinkView.Entity> removeRows = new List<ReserveLinkView.Entity>();

            foreach (var link in manualLinks)
            {
                //手工预留父级字段清除 
                link.ParentFormID_Id = "";
                link.ParentInterID = "";
                link.ParentEntryID = "";
                link.ParentBillNO = "";
                link.DemandFormID_Id = "";
                link.DemandInterID = "";
                link.DemandEntryID = "";
                link.DemandBillNO = "";

                List<ReserveLinkView.Entity> lstRemoveEntry = link.EntityList.Where(p => p.LinkType != ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveBuildType.KdByManual).ToString()
                    && p.LinkType != ((int)IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveBuildType.KdManualByLockStock).ToString()).ToList();
                removeRows.AddRange(lstRemoveEntry);
                // The release reads the entries' quantities, so it runs before they are taken out
                // of link.EntityList.
                ReleaseRelationDemandByQty(link, lstRemoveEntry);
                foreach (var entryItem in lstRemoveEntry)
                {
                    link.EntityList.Remove(entryItem);
                }
                if (!ReservelinkData.Contains(link.DataEntity))
                {
                    ReservelinkData.Add(link.DataEntity);
                }
            }
            if (!ListUtils.IsEmpty(removeRows))
            {
                var reserveBillStatusList = DataService.GetReserveBillSatatusInfo(removeRows.Select(p => p.DataEntity), ReserveStatus.UnReserve);
                ReserveBillEntryStatus.AddRange(reserveBillStatusList);
            }
            return rowInfo;
        }

        /// <summary>
        /// For each released entry row, finds the links that hang off it through
        /// ReserveLinkInDbSDGroups and ReserveLinkInDbSPGroups. It releases from each one the
        /// quantity that row accounted for. Affected links go to GetSaveLinks, and supply rows
        /// removed from them are marked un-reserved.
        /// </summary>
        void ReleaseRelationDemandByQty(ReserveLinkView link, List<ReserveLinkView.Entity> lstReleaseRow)
        {
            if (ListUtils.IsEmpty(lstReleaseRow))
            {
                return;
            }
            List<ReserveLinkView> deleLinks = new List<ReserveLinkView>();
            List<ReserveLinkView.Entity> removeRows = new List<ReserveLinkView.Entity>();
            foreach (var entryRow in lstReleaseRow)
            {
                var currLink = link;
                var relations = ReserveLinkExtend.FindRelationLinksExt(entryRow, currLink,
                    ReserveLinkViewDicCache.ReserveLinkInDbSDGroups,
                    ReserveLinkViewDicCache.ReserveLinkInDbSPGroups);
                if (!ListUtils.IsEmpty(relations))
                {
                    foreach (var relation in relations)
                    {
                        // Converts the row's BaseSupplyQty to the related link's quantity with
                        // GetParentSubQty, passing the entry's YieldRate.
                        var releaseQty = DataService.GetParentSubQty(entryRow.BaseSupplyQty, 0, relation, entryRow.YieldRate);
                        // ReleaseLink returns a dictionary whose "ReserveLinkData" entry holds the
                        // affected links and whose "RemoveSupplyRows" entry holds the removed
                        // supply rows. Both are cast to list types below.
                        var retDic = ReserveLinkExtend.ReleaseLink(relation, releaseQty, 0, ReserveLinkDataInDb, DataService, ReserveLinkViewDicCache, false);
                        deleLinks.AddRange((List<ReserveLinkView>)retDic["ReserveLinkData"]);
                        removeRows.AddRange((List<ReserveLinkView.Entity>)retDic["RemoveSupplyRows"]);
                    }
                }
            }
            GetSaveLinks(deleLinks);
            GetReserveStatus(removeRows);
        }

        /// <summary>
        /// Splits links by whether any entry rows remain. Links with no entries go to DeleteLinks;
        /// the rest are added to ReservelinkData if not already present.
        /// </summary>
        void GetSaveLinks(List<ReserveLinkView> links)
        {
            List<ReserveLinkView> removelinks = links.Where(p => p.EntityList.Count <= 0).ToList();
            List<ReserveLinkView> savelinks = links.Except(removelinks).ToList();

            #region 单据关系处理
            if (!ListUtils.IsEmpty(removelinks))
            {
                DeleteLinks.AddRange(removelinks.Select(p => p.DataEntity));
            }
            if (!ListUtils.IsEmpty(savelinks))
            {
                foreach (var savelink in savelinks)
                {
                    if (!ReservelinkData.Contains(savelink.DataEntity))
                    {
                        ReservelinkData.Add(savelink.DataEntity);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Queues the given links for deletion, marks all their entries un-reserved, and cascades
        /// the release to the links fed by those entries. Both the status step and the release read
        /// link.EntityList, so they must run before the entries are cleared below.
        /// </summary>
        List<DemandRowInfo> GetDemandRowsByDelLinks(List<ReserveLinkView> deleLinks)
        {
            List<DemandRowInfo> rowInfos = new List<DemandRowInfo>();
            if (!ListUtils.IsEmpty(deleLinks))
            {
                ReserveLinkDataForQeury.RemoveAll(p => deleLinks.Contains(p));
                List<DynamicObject> dyList = deleLinks.Select(p => p.DataEntity).ToList();
                DeleteLinks.AddRange(dyList);
                GetReserveStatus(deleLinks);
                foreach (var link in deleLinks)
                {
                    // Passes a copy of the entry list, so the iteration inside does not run over
                    // link.EntityList itself.
                    ReleaseRelationDemandByQty(link, link.EntityList.ToList());
                }
                // When IsSelBillGetDS is set, the deleted links keep their entries; otherwise the
                // entries are emptied.
                if(!isSelBillGetDS)
                {
                    deleLinks.ForEach(p => { p.EntityList.Clear(); });
                }
            }
            return rowInfos;
        }

        /// <summary>
        /// Collects the links stored under each demand row's key in both ReserveLinkInDbSPGroups
        /// and ReserveLinkInDbSDGroups. Returns an empty list when no key matches.
        /// </summary>
        List<ReserveLinkView> GetRelationLinks(List<DemandRowInfo> lstDemandRow)
        {
            List<ReserveLinkView> lstRelationData = new List<ReserveLinkView>();
            List<ReserveLinkView> deleLinks = new List<ReserveLinkView>();
            HashSet<string> keySet = new HashSet<string>();
            foreach (var dr in lstDemandRow)
            {
                List<ReserveLinkView> supplyLinks = new List<ReserveLinkView>();
                List<ReserveLinkView> demandLinks = new List<ReserveLinkView>();
                // Source row (F1, 100, 5) and demand row (F2, 200, 7) give the key
                // "F1||100||5||F2||200||7".
                var key = string.Format(keyFormat, dr.SrcDemandInfo.FormID, dr.SrcDemandInfo.InterID, dr.SrcDemandInfo.EntryID) 
                    + "||" 
                    + string.Format(keyFormat, dr.DemandInfo.FormID, dr.DemandInfo.InterID, dr.DemandInfo.EntryID);

                // Demand rows that produce the same key are looked up only once.
                if (!keySet.Contains(key))
                {
                    if (ReserveLinkViewDicCache.ReserveLinkInDbSPGroups.TryGetValue(key, out supplyLinks))
                    {
                        lstRelationData.AddRange(supplyLinks);
                    }
                    if (ReserveLinkViewDicCache.ReserveLinkInDbSDGroups.TryGetValue(key, out demandLinks))
                    {
                        lstRelationData.AddRange(demandLinks);
                    }
                    keySet.Add(key);
                }
                
            }
            if (!ListUtils.IsEmpty(lstRelationData))
            {
                // A link found under several keys, or in both groups, is kept once.
                deleLinks = lstRelationData.Distinct().ToList();
            }

            return deleLinks;
        }

        /// <summary>
        /// Works like the link overload but takes loose entry rows, and skips the service call when
        /// the list is empty.
        /// </summary>
        void GetReserveStatus(List<ReserveLinkView.Entity> removeRows)
        {
            if (ListUtils.IsEmpty(removeRows))
            {
                return;
            }
            var dyList = removeRows.Select(p => p.DataEntity).ToList();
            var reserveBillStatusList = DataService.GetReserveBillSatatusInfo(dyList, ReserveStatus.UnReserve);
            ReserveBillEntryStatus.AddRange(reserveBillStatusList);
        }
    }
}
