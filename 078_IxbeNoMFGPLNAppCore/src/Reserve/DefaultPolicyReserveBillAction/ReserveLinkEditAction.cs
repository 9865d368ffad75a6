/*
 * Applies a user's edits of reservation links to the links stored for each demand row under the
 * default reservation policy. Do wraps each edited record in a ReserveEditView, flattens their
 * demand rows, loads every related link view from the database through DataService and indexes
 * them in ReserveLinkViewDicCache, then handles the demand rows one by one. For each row, chosen
 * supply rows that already carry entry ids have their reserved quantity raised or lowered, and the
 * change is passed on to dependent links; chosen rows without ids become new link entries. Results
 * land in shared lists: ReservelinkData for links to save, DeleteLinks for links left without
 * entries, and ReserveBillEntryStatus for bill rows whose reservation is released.
 */
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.DefaultPolicyReserveBillAction
{
    /// <summary>
    /// Reservation logic unit whose inputs and outputs are set through the marked properties;
    /// DeleteLinks, ReservelinkData and ReserveBillEntryStatus must already be non-null lists,
    /// since the code only appends to them.
    /// </summary>
    public class ReserveLinkEditAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 保留关联插件代理
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 关联单元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 储备数据服务
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 当前需求单据分录保留的所有下层单据
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 需求行
        /// </summary>
        [InputProperty]
        public IEnumerable<DynamicObject> ReserveLinkEditData { get; set; }

        /// <summary>
        /// 需要从数据库中删除的关联关系
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// 单据行保留状态出入参
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { get; set; }

        /// <summary>
        /// 当前需求保留的关联关系
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        /// <summary>
        /// Built in Do from ReserveLinkDataInDb; its grouped lookups are what FindRelationLinksExt
        /// uses to reach dependent links.
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        public override string Name
        {
            get { return "ReserveLinkEditAction"; }
        }

        public override void Do()
        {
            // With no edited records nothing is loaded, so ReserveLinkDataInDb, the cache and
            // every output list keep the values they came in with.
            if (ListUtils.IsEmpty(this.ReserveLinkEditData))
            {
                return;
            }
            List<ReserveEditView> reserveLinkEditView = new List<ReserveEditView>();
            foreach (var reserveLinkData in ReserveLinkEditData)
            {
                reserveLinkEditView.Add(new ReserveEditView(reserveLinkData));
            }
            //获取所有需求分录
            List<ReserveEditView.TopEntity> demandRowView = reserveLinkEditView.SelectMany(p => p.TopEntityList, (p, c) => c).ToList();

            //获取当前保留行
            var srcRow = demandRowView.Select(p => new OriBillInfo(p.SrcDemandFormId_Id, p.SrcDemandInterId, p.SrcDemandEntryId)).ToList();
            // One load covers the source demand rows of all edited records, so each demand row is
            // later matched in memory rather than queried again.
            ReserveLinkDataInDb = DataService.GetAllRelationLinkView(srcRow, LinkMetaData.BusinessInfo, false);
            //加载所有相关关联分录
            ReserveLinkViewDicCache = new ReserveLinkCacheManage(ReserveLinkDataInDb);

            // The cache must exist before this loop, because EditSupplyRow reads its grouped
            // lookups.
            foreach (var demandRow in demandRowView)
            {
                EditReserveLink(demandRow);
            }
        }

        /// <summary>
        /// 根据需求编辑保留行
        /// </summary>
        private void EditReserveLink(ReserveEditView.TopEntity demandRowView)
        {
            //当前编辑的储备分录
            var reserveLink = ReserveLinkDataInDb.Where(P => P.Id.ToString().Equals(demandRowView.ReserveId)).FirstOrDefault();
            // A demand row whose ReserveId matches the Id of no loaded link is skipped and adds
            // nothing to any output list.
            if (reserveLink == null)
            {
                return;
            }
            //获取所有已选择的供应
            var supplyRowViewList = demandRowView.BottomSubEntityList.Where(p => p.choose).ToList();
            //获取所有原有的行内码列表
            var supplyRowList = supplyRowViewList.Where(p => !string.IsNullOrWhiteSpace(p.ReserveEntryId)).ToList();
            //获取所有新增的行
            var newSupplyRowList = supplyRowViewList.Except(supplyRowList).ToList();
            //修改原有的关联关系
            if (!ListUtils.IsEmpty(supplyRowList))
            {
                EditSupplyRow(reserveLink, supplyRowList);
            }
            //新建本次关联关系
            if (!ListUtils.IsEmpty(newSupplyRowList))
            {
                AddSupplyRow(reserveLink, newSupplyRowList);
            }
            //看该行是否需要保留
            if (ListUtils.IsEmpty(reserveLink.EntityList))
            {
                // If the edits removed every entry, the whole link record is queued for deletion;
                // otherwise it is added to the save list once, guarded by Contains.
                DeleteLinks.Add(reserveLink.DataEntity);
            }
            else if (!ReservelinkData.Contains(reserveLink.DataEntity))
            {
                ReservelinkData.Add(reserveLink.DataEntity);
            }
            // Runs after every demand row; lstLinks and lstRemoveRows are never cleared, so each
            // call also sees the views gathered for earlier rows.
            GetSaveLinks();
        }

        /// <summary>
        /// 根据供应编辑保留行
        /// </summary>
        private void EditSupplyRow(ReserveLinkView link, List<ReserveEditView.BottomSubEntity> supplyRows)
        {
            foreach (var item in supplyRows)
            {
                // ReserveEntryId holds one or more link entry ids joined by commas; they are
                // compared with each entry's Id as text.
                List<string> lstEntryId = item.ReserveEntryId.Split(',').ToList<string>();
                // Only a change between the original and the actual supply quantity matters; equal
                // values leave the row untouched.
                if (item.BaseActSupplyQty > item.BaseOriSupplyQty)
                {
                    var entrys = link.EntityList.Where(p => lstEntryId.Contains(p.Id.ToString())).ToList();
                    var entry = entrys.FirstOrDefault();
                    if (entry != null)
                    {
                        // Only the first matching entry grows. Example: original 10, actual 15
                        // gives 5, so an entry holding 20 becomes 25.
                        decimal increaseSupplyQty = item.BaseActSupplyQty - item.BaseOriSupplyQty;
                        var childrenLists = entry.FindRelationLinksExt(link, this.ReserveLinkViewDicCache.ReserveLinkInDbSDGroups, this.ReserveLinkViewDicCache.ReserveLinkInDbSPGroups);
                        foreach (var  temp in childrenLists)
                        {
                            // Each dependent link's demand is raised by what GetParentSubQty
                            // returns for the old and new supply quantity (25 and 20 in the
                            // example), using the entry's yield rate; the link is collected for
                            // saving.
                            var increaseDemandQty = DataService.GetParentSubQty(entry.BaseSupplyQty + increaseSupplyQty, entry.BaseSupplyQty, temp, entry.YieldRate);

                            temp.BaseDemandQty += increaseDemandQty;
                            lstLinks.Add(temp);
                        }
                        entry.BaseSupplyQty += increaseSupplyQty;
                    }

                }
                else if (item.BaseActSupplyQty < item.BaseOriSupplyQty)
                {
                    var entrys = link.EntityList.Where(p => lstEntryId.Contains(p.Id.ToString())).ToList();
                    // The reduction is taken from the matched entries in order. Example: reduce 8
                    // with entries of 5 and 6; the first is fully released (3 left) and the second
                    // drops to 3, after which the loop stops.
                    decimal reduceSupplyQty = item.BaseOriSupplyQty - item.BaseActSupplyQty;
                    foreach (var entry in entrys)
                    {
                        // An entry that the remaining reduction covers completely is released
                        // whole: its dependents are released for its full quantity, then the entry
                        // is zeroed and removed.
                        if (reduceSupplyQty >= entry.BaseSupplyQty)
                        {
                            reduceSupplyQty -= entry.BaseSupplyQty;
                            var childrenLists = entry.FindRelationLinksExt(link, this.ReserveLinkViewDicCache.ReserveLinkInDbSDGroups, this.ReserveLinkViewDicCache.ReserveLinkInDbSPGroups);
                            foreach (var temp in childrenLists)
                            { 
                                var subQty = DataService.GetParentSubQty(entry.BaseSupplyQty, 0, temp, entry.YieldRate);
                                // ReleaseLink returns a dictionary; the "ReserveLinkData" views
                                // are collected for saving or deletion and the "RemoveSupplyRows"
                                // entries for a status reset.
                                var ret = ReserveLinkExtend.ReleaseLink(temp, subQty, 0,  ReserveLinkDataInDb, DataService, ReserveLinkViewDicCache, false);
                                lstLinks.AddRange((List<ReserveLinkView>)ret["ReserveLinkData"]);
                                lstRemoveRows.AddRange((List<ReserveLinkView.Entity>)ret["RemoveSupplyRows"]);
                            }
                            entry.BaseSupplyQty = 0;
                            lstRemoveRows.Add(entry);
                            // Removing from link.EntityList is possible here because entrys is a
                            // separate list built by ToList.
                            link.EntityList.Remove(entry);
                        }
                        else
                        {
                            var childrenLists = entry.FindRelationLinksExt(link, this.ReserveLinkViewDicCache.ReserveLinkInDbSDGroups, this.ReserveLinkViewDicCache.ReserveLinkInDbSPGroups);
                            foreach (var temp in childrenLists)
                            {
                                // A partial cut releases from the dependents the share that
                                // GetParentSubQty gives for the drop from the current quantity to
                                // the reduced one.
                                var subQty = DataService.GetParentSubQty(entry.BaseSupplyQty, entry.BaseSupplyQty - reduceSupplyQty, temp, entry.YieldRate);
                                var ret = ReserveLinkExtend.ReleaseLink(temp, subQty, 0, ReserveLinkDataInDb, DataService, ReserveLinkViewDicCache, false);
                                lstLinks.AddRange((List<ReserveLinkView>)ret["ReserveLinkData"]);
                                lstRemoveRows.AddRange((List<ReserveLinkView.Entity>)ret["RemoveSupplyRows"]);
                            }
                            entry.BaseSupplyQty -= reduceSupplyQty;
                            reduceSupplyQty = 0;
                        }

                        if (reduceSupplyQty <= 0)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据供应行创建保留行
        /// </summary>
        private void AddSupplyRow(ReserveLinkView link, List<ReserveEditView.BottomSubEntity> supplyRows)
        {
            // New entries use the item type of the existing entry collection, so they carry the
            // same fields as the stored rows.
            DynamicObjectType entryDynamicObjectType = link.EntityList.DynamicObjects.DynamicCollectionItemPropertyType;
            foreach (var item in supplyRows)
            {
                DynamicObject obj = new DynamicObject(entryDynamicObjectType);
                ReserveLinkView.Entity entryRow = new ReserveLinkView.Entity(obj);
                entryRow.SupplyFormID_Id = item.SupplyFormID_Id;
                entryRow.SupplyInterID = item.SupplyInterID;
                entryRow.SupplyEntryID = item.SupplyEntryId;
                entryRow.SupplyBillNO = item.SupplyBillNO;
                entryRow.SupplyMaterialID_Id = item.SupplyMaterialID_Id;
                entryRow.SupplyOrgId_Id = item.SupplyOrgID_Id;
                entryRow.SupplyDate = item.SupplyDate;
                entryRow.SupplyStockID_Id = item.SupplyStockID_Id;
                entryRow.SupplyStockLocID_Id = item.SupplyStockLocID_Id;
                entryRow.SupplyBomID_Id = item.SupplyBomID_Id;
                entryRow.SupplyLot_Id = item.SupplyLot_Id;
                entryRow.SupplyLot_Text = item.SupplyLot_Text;
                entryRow.SupplyMtoNO = item.SupplyMtoNO;
                entryRow.SupplyProjectNO = "";
                entryRow.SupplyAuxpropID_Id = item.SupplyAuxproID_Id;
                entryRow.BaseSupplyUnitID_Id = item.BaseSupplyUnitID_Id;
                // A new entry reserves the actual supply quantity entered by the user, and its
                // priority comes from the supply form.
                entryRow.BaseSupplyQty = item.BaseActSupplyQty;
                entryRow.SupplyPriority = DataService.GetSupplyPriority(item.SupplyFormID_Id);
                // New entries are stored with link type "0" and an empty project number.
                entryRow.LinkType = 0.ToString();
                link.EntityList.Add(entryRow);
            }
        }

        /// <summary>
        /// Sorts the collected views: those that still have entries join ReservelinkData once, and
        /// those left empty go to DeleteLinks.
        /// </summary>
        private void GetSaveLinks()
        {
            //获取所有与建立关系的分录
            var query = lstLinks.Where(p => !ListUtils.IsEmpty(p.EntityList)).ToList();
            //需要保存的关联关系
            foreach (var link in query)
            {
                if (!ReservelinkData.Contains(link.DataEntity))
                {
                    ReservelinkData.Add(link.DataEntity);
                }
            }

            //获取所有需要删除的关联关系
            var lstDeleteRows = lstLinks.Except(query).ToList();
            DeleteLinks.AddRange(lstDeleteRows.Select(p => p.DataEntity).ToList());
            // Every removed supply entry is reported with the noReserve status so its source bill
            // row can be updated.
            ReserveBillEntryStatus.AddRange(DataService.GetReserveBillSatatusInfo(lstRemoveRows.Select(p => p.DataEntity).ToList(), PLN_ReserveModel.Enu_ReserveStatus.noReserve));
        }

        /// <summary>
        /// Supply entries removed from links during this run; it feeds the status update in
        /// GetSaveLinks.
        /// </summary>
        List<ReserveLinkView.Entity> lstRemoveRows = new List<ReserveLinkView.Entity>(); //需要删除的行

        /// <summary>
        /// Link views changed during this run, gathered from increases and from ReleaseLink
        /// results.
        /// </summary>
        List<ReserveLinkView> lstLinks = new List<ReserveLinkView>();

    }
}
