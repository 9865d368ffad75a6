/*
 * Converts reservation links for stock-conversion rows whose supply is inventory. Do reads the
 * inventory-update rows for the operation, loads the links related to those inventories, the
 * source bills and the parent bills through DataService into ReserveLinkViewDicCache, reads free
 * inventory per source ID, and queries each conversion entry's stock status. Rows are split by
 * whether they carry parent bill info. Rows tied to a stock status not available to MRP are taken
 * out and, when direction is set, released from their links; the rest are moved onto links by
 * demand match, free inventory, then week-link and strong-link groups. Each step draws down the
 * row's BaseSupplyQty, and changed links end in ReservelinkData or DeleteLinks.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ConvertAction
{
    /// <summary>
    /// 转换策略单元-现有量转换
    /// </summary>
    public class ConvertInvSupplyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    { 
        /// <summary>
        /// Three-part pattern joined by "||", the same shape as the dimension key built from the
        /// parent bill's form ID, inter ID and entry ID in ConvertWithGrapLessOrStrongLink.
        /// </summary>
        private string dicKeyFormat = "{0}||{1}||{2}";

        /// <summary>
        /// 业务插件代理对象
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { get; set; }

        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { get; set; }

        /// <summary>
        /// 业务参数
        /// </summary>
        [InputProperty]
        public OperateOption Option { get; set; }

        /// <summary>
        /// 关联关系元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { get; set; }

        /// <summary>
        /// 转换后的分配关系  更新的分配关系
        /// </summary>
        public List<ReserveLinkView> lstUpdateLinks = new List<ReserveLinkView>();

        /// <summary>
        /// 数据服务
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { get; set; }

        /// <summary>
        /// 转预占用的行
        /// </summary>
        [InputProperty]
        public IEnumerable<ConvertSelectRow> ConvertRows { get; set; }

        /// <summary>
        /// 从数据库查出来符合条件的分配关系
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }

        /// <summary>
        /// 分配关系缓存
        /// </summary>
        [OutputProperty, InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        /// <summary>
        /// 预警信息
        /// </summary>
        [InputProperty, OutputProperty]
        public List<ReserveWarningViewWithDb> WarningLinks { get; set; }

        /// <summary>
        /// 被转的行
        /// </summary>
        private List<ConvertSelectRow> BadnessSelectRow = new List<ConvertSelectRow>();

        /// <summary>
        /// 来源单据信息 有来源的冻结需求或其重序行
        /// </summary>
        private List<ConvertSelectRow> SrcBillConvertRows = new List<ConvertSelectRow>();

        /// <summary>
        /// 无来源单据的冻结需求
        /// </summary>
        private List<ConvertSelectRow> NoSrcBillConvertRows = new List<ConvertSelectRow>();

        /// <summary>
        /// Pairs of a link and an entry split off from one of its entries in ConvertReserveLink; Do
        /// uses them to put each split entry back into its link's entity list if it is no longer
        /// there.
        /// </summary>
        private List<KeyValuePair<ReserveLinkView, ReserveLinkView.Entity>> lstConvertAddEntry = new List<KeyValuePair<ReserveLinkView, ReserveLinkView.Entity>>();

        /// <summary>
        /// 无冻结库存量
        /// </summary>
        [OutputProperty]
        public Dictionary<string, decimal> FreeInventoryInfo { get; set; }

        /// <summary>
        /// 需要删除的分配关系
        /// </summary>
        [OutputProperty, InputProperty]
        public List<DynamicObject> DeleteLinks { get; set; }

        /// <summary>
        /// 数据库中需要保存的分配关系
        /// </summary>
        [OutputProperty, InputProperty]
        public List<DynamicObject> ReservelinkData { get; set; }

        public override string Name
        {
            // Fixed identifier of this logic unit.
            get { return "ConvertInvSupplyAction"; }
        }

        /// <summary>
        /// Entry point of the unit. It needs ConvertRows, Option, DataService, LinkMetaData,
        /// DeleteLinks and ReservelinkData to be set, and returns early when there are no rows or
        /// no inventory-update rows. Source rows are converted before their non-MRP rows are
        /// released, while for rows without a source the release runs first. The order matters
        /// because both paths share FreeInventoryInfo and the link cache, so whichever runs first
        /// takes free stock and links first.
        /// </summary>
        public override void Do()
        {
            if (ListUtils.IsEmpty(ConvertRows))
                return;

            string operationId = "";
            bool direction = false;
            // When direction is not true, rows whose stock status is not available to MRP are only
            // dropped from conversion; their existing links are not released.
            Option.TryGetVariableValue<string>("OperationId", out operationId);
            Option.TryGetVariableValue<bool>("direction", out direction);
            // Empty update info ends the run before any link is loaded, so the output properties
            // keep their input values.
            DynamicObjectCollection objs = DataService.GetInventoryUpdateInfo(operationId);

            if (ListUtils.IsEmpty(objs))
                return;

            //获取当前被转方的所有库存行，
            List<OriBillInfo> allInvId = new List<OriBillInfo>();
            List<OriBillInfo> allsrcId = ConvertRows.Select(i => i.SrcBillInfo).ToList();
            // Every row must be a ReserveLinkSupplyRow; this cast throws otherwise.
            List<OriBillInfo> allconvertSrcInvId = ConvertRows.Select(i => ((ReserveLinkSupplyRow)i).InventoryInfo).ToList();
            List<OriBillInfo> allParentInvId = ConvertRows.Where(i => !i.ParentBillInfo.IsNullOrEmpty()).Select(i => i.ParentBillInfo).ToList();
            allInvId.AddRange(allsrcId);
            allInvId.AddRange(allconvertSrcInvId);
            allInvId.AddRange(allParentInvId);
            // Inventory rows from the update info become bill infos of form STK_Inventory with an
            // empty entry ID, so links supplied by those inventories are loaded too.
            allInvId.AddRange(objs.Select(p => new OriBillInfo("STK_Inventory", p.GetDynamicValue<string>("FINVENTORYID"), "")).ToList());
            ReserveLinkDataInDb = DataService.GetAllRelationLinkView(allInvId, LinkMetaData.BusinessInfo).Cast<ReserveLinkView>().ToList();

            // The cache indexes the loaded links by demand key and by inventory groups; the
            // filters below read it and ConvertReserveLink keeps it in step as entries change.
            ReserveLinkViewDicCache = new ReserveLinkCacheManage(ReserveLinkDataInDb);

            //获取来源单据的无冻结库存
            FreeInventoryInfo = DataService.GetFreeInventoryInfo(ConvertRows.Select(i => i.SrcBillInfo.InterID).ToArray(), operationId,false);

            //转换后分录id
            List<long> convertFrEntryIds = ConvertRows.Select(i => i.AfterConvEntryId).Distinct().ToList();
            //转换前分录id
            List<long> convertAfEntryIds = ConvertRows.Select(i => i.BeforeConvEntryId).Distinct().ToList();
            // Before and after entry IDs are queried together, because a row counts as non-MRP if
            // either of its entries has such a status.
            List<long> convEntryIds = convertFrEntryIds.Union(convertAfEntryIds).ToList();
            // Maps each entry ID to its stock status ID and its favailablemrp flag; entries with
            // no joined status row are missing from the map.
            var stockstatusInfo = QueryStockStatus(Context, convEntryIds);
            // Only a flag other than 1 marks an entry as non-MRP. For example, entry 1001 mapped
            // to (5, 0) is listed and 1002 mapped to (6, 1) is not; entries missing from the map
            // are not listed and so stay in the normal conversion.
            List<long> noMRPStockStatusConvEntryIds = stockstatusInfo.Where(i => i.Value.Item2 != 1).Select(i => i.Key).ToList();

            #region 有来源单据的
            // Rows with parent bill info count as rows with a source bill; all others go to
            // NoSrcBillConvertRows.
            SrcBillConvertRows = ConvertRows.Where(i => !i.ParentBillInfo.IsNullOrEmpty()).ToList();
            NoSrcBillConvertRows = ConvertRows.Except(SrcBillConvertRows).ToList();
            if (!ListUtils.IsEmpty(SrcBillConvertRows))
            {
                // A row is non-MRP when its before or after entry ID is in the non-MRP list.
                var noMRPConvertRows = this.SrcBillConvertRows.Where(i => noMRPStockStatusConvEntryIds.Contains(i.BeforeConvEntryId) || noMRPStockStatusConvEntryIds.Contains(i.AfterConvEntryId)).ToList();
                if(!ListUtils.IsEmpty(noMRPConvertRows))
                    this.SrcBillConvertRows=this.SrcBillConvertRows.Where(i => !noMRPConvertRows.Contains(i)).ToList();

                // Converts only the rows that remain after the non-MRP rows are taken out.
                ConvertInvSupplysResrveLink(SrcBillConvertRows);
                //加入到Link的集合，释放为ForLessDemand
                if (direction && !ListUtils.IsEmpty(noMRPConvertRows))
                {
                    // Release runs after conversion here, so these rows find the free inventory
                    // and cache as the conversion left them.
                    this.ReleaseReserveLink(noMRPConvertRows);
                }
            }
            #endregion

            #region 没有来源的
            if (!ListUtils.IsEmpty(NoSrcBillConvertRows))
            {
                var noMRPConvertRows = this.NoSrcBillConvertRows.Where(i => noMRPStockStatusConvEntryIds.Contains(i.BeforeConvEntryId) || noMRPStockStatusConvEntryIds.Contains(i.AfterConvEntryId)).ToList();
                if(!ListUtils.IsEmpty(noMRPConvertRows))
                    this.NoSrcBillConvertRows= this.NoSrcBillConvertRows.Where(i => !noMRPConvertRows.Contains(i)).ToList();

                //加入到Link的集合，释放为ForLessDemand
                if (direction && !ListUtils.IsEmpty(noMRPConvertRows))
                {
                    // For rows without a source, release runs before conversion, so released rows
                    // consume free inventory first.
                    this.ReleaseReserveLink(noMRPConvertRows);
                }
                this.ConvertInvSupplysResrveLink(NoSrcBillConvertRows);
            }
            #endregion

            // An entry added in ConvertReserveLink can later be removed from its link's list by
            // ReserveLinkCore; this loop adds back any split entry that is missing.
            if (!lstConvertAddEntry.IsEmpty())
            {
                foreach (KeyValuePair<ReserveLinkView, ReserveLinkView.Entity> s in this.lstConvertAddEntry)
                {
                    if (!s.Key.EntityList.Contains(s.Value))
                    {
                        s.Key.EntityList.Add(s.Value);
                    }
                }
            }
            if (!ListUtils.IsEmpty(this.lstUpdateLinks))
            {
                // Only runs when some conversion matched a link; GetNeedDeleteLinks below still
                // strips zero-quantity entries when it does not.
                GetSaveLinks(this.lstUpdateLinks);
            }

            // Runs last so every entry zeroed by either conversion or release is removed before
            // links are sorted into save and delete lists.
            GetNeedDeleteLinks();
        }

        /// <summary>
        /// 转换来源是库存的分配关系
        /// </summary>
        public void ConvertInvSupplysResrveLink(List<ConvertSelectRow> convertSelectRows)
        {
            if (ListUtils.IsEmpty(convertSelectRows))
                return;

            for (int i = 0; i < convertSelectRows.Count; i++)
            {
                ConvertSelectRow convertRow = convertSelectRows.ElementAt(i);
                #region 转换记录存在来源单据，优先双向强关联的占用分配关系
                if (!convertRow.ParentBillInfo.IsNullOrEmpty())
                {
                    // Passes only the demand filter, so ConvertWithGrapLessOrStrongLink looks up
                    // by the parent dimension key and skips its inventory-key path when nothing is
                    // left of the row.
                    ConvertWithGrapLessOrStrongLink(convertRow, null, (s, inventoryId) =>
                    {
                        List<ReserveLinkView> lstReserveLinkView = null;
                        // The cache is keyed by "form||inter||entry" of the demand bill. A key
                        // that is missing or holds an empty list yields an empty result.
                        this.ReserveLinkViewDicCache.ReserveLinkDemandGroups.TryGetValue(s, out lstReserveLinkView);
                        if (!ListUtils.IsEmpty(lstReserveLinkView))
                        {
                            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> result = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                            foreach (ReserveLinkView reserveLink in lstReserveLinkView)
                            {
                                var entryRows = reserveLink.EntityList;
                                if (!ListUtils.IsEmpty(entryRows))
                                {
                                    // Keeps only entries supplied by STK_Inventory whose supply
                                    // inter ID equals the row's source inter ID; entries supplied
                                    // by other bills for the same demand are not touched.
                                    List<ReserveLinkView.Entity> rows = entryRows.Where(w => w.SupplyFormID_Id.EqualsIgnoreCase("STK_Inventory") && w.SupplyInterID.Equals(inventoryId)).ToList();
                                    rows.ForEach(a => result.Add(new KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>(a, reserveLink)));
                                }
                            }
                            return result;
                        }
                        return new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                    });
                }
                #endregion

                // The demand pass may already have used up the whole row, in which case the later
                // passes are skipped.
                if (convertRow.BaseSupplyQty > 0)
                {
                    #region 转换记录无物料无所属组织无仓库无批号无库存状态、上游单据有来源
                    // Free inventory is used before any other link is taken, so only the part it
                    // cannot cover is moved onto week or strong links.
                    this.ConvertWithNoReserve(convertRow);
                    #endregion

                    #region 转换记录不存在来源单据、优先双向强关联、计划员没库存匹配策略，全匹配->影响下层需求
                    if (convertRow.BaseSupplyQty > 0)
                    {
                        // Week-link group entries keyed by the source inter ID; a missing key
                        // gives an empty list and nothing is converted.
                        ConvertWithGrapLessOrStrongLink(convertRow, s =>
                        {
                            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> weekLinkInInvGroup = null;
                            if (!this.ReserveLinkViewDicCache.ReserveWeekLinkInvGroups.TryGetValue(s, out weekLinkInInvGroup))
                            {
                                return new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                            }
                            return weekLinkInInvGroup;
                        });

                        if (convertRow.BaseSupplyQty > 0)
                        {
                            // Strong-link groups are tried last and only for quantity the
                            // week-link pass left over.
                            ConvertWithGrapLessOrStrongLink(convertRow, s =>
                            {
                                List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> strongLinkInInvolist = null;
                                if (!this.ReserveLinkViewDicCache.ReserveStrongLinkInvGroups.TryGetValue(s, out strongLinkInInvolist))
                                {
                                    return new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                                }
                                return strongLinkInInvolist;
                            });
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// 释放库存占用关系
        /// </summary>
        /// <param name="convertSelectRows"></param>
        private void ReleaseReserveLink(List<ConvertSelectRow> convertSelectRows)
        {
            if (ListUtils.IsEmpty(convertSelectRows))
                return;
            for (int i = 0; i < convertSelectRows.Count; i++)
            {
                ConvertSelectRow convertRow = convertSelectRows.ElementAt(i);

                #region 转换记录无物料无所属组织无仓库无批号无库存状态、上游单据有来源
                this.ConvertWithNoReserve(convertRow);
                #endregion


                // Free inventory may cover the whole row, in which case no link is released.
                if (((ReserveLinkSupplyRow)convertRow).BaseSupplyQty > 0)
                {
                    #region 转换记录存在来源单据
                    if (!convertRow.ParentBillInfo.IsNullOrEmpty())
                    {
                        // Passes a null inventory filter, so only the demand-key lookup runs for
                        // this call.
                        ReleaseReserveLink(convertRow, null, (s, inventoryId) =>
                        {
                            List<ReserveLinkView> dicReserveLinkGrp = null;
                            this.ReserveLinkViewDicCache.ReserveLinkDemandGroups.TryGetValue(s, out dicReserveLinkGrp);
                            if (!ListUtils.IsEmpty(dicReserveLinkGrp))
                            {
                                List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> result = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                                foreach (ReserveLinkView reserveLink in dicReserveLinkGrp)
                                {
                                    var entryRows = reserveLink.EntityList;
                                    if (!ListUtils.IsEmpty(entryRows))
                                    {
                                        // Same match as in conversion: the entry must be supplied
                                        // by STK_Inventory with the row's source inter ID.
                                        List<ReserveLinkView.Entity> rows = entryRows.Where(w => w.SupplyFormID_Id.EqualsIgnoreCase("STK_Inventory") && w.SupplyInterID.Equals(inventoryId)).ToList();
                                        rows.ForEach(a => result.Add(new KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>(a, reserveLink)));
                                    }
                                }
                                return result;
                            }
                            return new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                        });
                    }
                    #endregion
                    
                    #region 优先双向强关联
                    if (((ReserveLinkSupplyRow)convertRow).BaseSupplyQty > 0)
                    {
                        // A fresh list is created, but TryGetValue replaces it; a missing key
                        // returns an empty list.
                        this.ReleaseReserveLink(convertRow, s =>
                        {
                            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> weekLinkInInvGroup = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                            if (!this.ReserveLinkViewDicCache.ReserveWeekLinkInvGroups.TryGetValue(s, out weekLinkInInvGroup))
                            {
                                return new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                            }
                            return weekLinkInInvGroup;
                        }, null);

                        if (((ReserveLinkSupplyRow)convertRow).BaseSupplyQty > 0)
                        {
                            this.ReleaseReserveLink(convertRow, s =>
                            {
                                List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> strongLinkInInvolist = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                                if (!this.ReserveLinkViewDicCache.ReserveStrongLinkInvGroups.TryGetValue(s, out strongLinkInInvolist))
                                {
                                    return new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                                }
                                return strongLinkInInvolist;
                            }, null);
                        }
                    }
                    #endregion
                }
            }
        }

        /// <summary>
        /// 转换策略-转换到现有量
        /// </summary>
        public void ConvertWithNoReserve(ConvertSelectRow convertRow)
        {
            string supplyKey = convertRow.SrcBillInfo.InterID;
            if (this.FreeInventoryInfo.ContainsKey(supplyKey))
            {
                decimal freeQty = this.FreeInventoryInfo[supplyKey];
                if (freeQty > 0)
                {
                    if (freeQty >= convertRow.BaseSupplyQty)
                    {
                        this.FreeInventoryInfo[supplyKey] = freeQty - convertRow.BaseSupplyQty;
                        convertRow.BaseSupplyQty = 0;
                    }
                    else
                    {
                        convertRow.BaseSupplyQty = convertRow.BaseSupplyQty - freeQty;
                        this.FreeInventoryInfo[supplyKey] = 0;
                    }
                }
            }
        }

        /// <summary>
        /// 转换策略-转换到分配关系优先双向强关联
        /// </summary>
        public void ConvertWithGrapLessOrStrongLink(ConvertSelectRow convertRow, Func<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> filterInvReserveLinkData, Func<string, string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> filterSoReserveLinkData = null)
        {
            string supplyKey = convertRow.SrcBillInfo.InterID;
            string dimKey = "{0}||{1}||{2}";
            // Without parent bill info the pattern is not filled in; only the demand path uses
            // dimKey, and callers pass that filter just for rows with a parent.
            if (!convertRow.ParentBillInfo.IsNullOrEmpty())
                dimKey = string.Format(dimKey, convertRow.ParentBillInfo.FormID, convertRow.ParentBillInfo.InterID, convertRow.ParentBillInfo.EntryID);
            // Links are taken in this order: Priority ascending, then DemandDate descending, then
            // SrcFomIdPriority ascending.
            var lessDemandSortString = "Priority ASC,DemandDate DESC,SrcFomIdPriority ASC";
            #region 有来源单据
            if (filterSoReserveLinkData != null)
            {
                List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> grapLinks = null;
                grapLinks = filterSoReserveLinkData(dimKey, convertRow.SrcBillInfo.InterID);
                if (!ListUtils.IsEmpty(grapLinks))
                {
                    List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> orderGrapLink = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                    orderGrapLink = grapLinks.ToList();
                    // dimKey goes in as supplyKey and the source ID as inventoryId, so the cache
                    // is rebuilt under both keys this entry is stored under.
                    this.lstUpdateLinks.AddRange(ConvertReserveLink(convertRow, orderGrapLink, lessDemandSortString, dimKey, supplyKey));
                }
            }
            #endregion

            #region 没有来源单据的跑这里
            // The demand path may already have used up the row.
            if (convertRow.BaseSupplyQty > 0)
            {
                List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> andGrapLink = null;
                if (filterInvReserveLinkData != null)
                {
                    andGrapLink = filterInvReserveLinkData(supplyKey);
                }
                if (!ListUtils.IsEmpty(andGrapLink))
                {
                    List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> orderAndGrapLink = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                    orderAndGrapLink = andGrapLink.ToList();
                    this.lstUpdateLinks.AddRange(ConvertReserveLink(convertRow, orderAndGrapLink, lessDemandSortString, supplyKey));
                }
            }
            #endregion
        }

        /// <summary>
        /// 转换策略-转换到分配关系
        /// </summary>
        /// <param name="convertRow">被转的行</param>
        /// <param name="grapLinks">根据库存id找到匹配的分配关系</param>
        /// <param name="lessDemandSortString">要转的分配关系排序字段</param>
        /// <param name="supplyKey">依据需求单据id和依据分录id</param>
        /// <returns>匹配成功分配关系</returns>
        private List<ReserveLinkView> ConvertReserveLink(ConvertSelectRow convertRow, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> grapLinks, string lessDemandSortString, string supplyKey, string inventoryId = null)
        {
            List<ReserveLinkView> result = new List<ReserveLinkView>();
            if (ListUtils.IsEmpty(grapLinks))//当没有分配关系完全匹配的，就返回记录
            {
                return result;
            }
            // Several entries can belong to one link, so the links are deduplicated before sorting
            // and each one's entries are handled together.
            List<ReserveLinkView> orderGrapLink = grapLinks.Select(p => p.Value).Distinct().ToList();
            orderGrapLink.Sort(lessDemandSortString);

            foreach (ReserveLinkView item in orderGrapLink)
            {
                var itemLinks = grapLinks.Where(p => p.Value.Equals(item)).ToList();
                if (!ListUtils.IsEmpty(itemLinks))
                {
                    foreach (KeyValuePair<ReserveLinkView.Entity, ReserveLinkView> s in itemLinks)
                    {
                        decimal baseqty = s.Key.BaseSupplyQty;
                        // Whole-entry case. With row 100 and entry 40, the entry moves to the row
                        // and the row drops to 60.
                        if (((ReserveLinkSupplyRow)convertRow).BaseSupplyQty >= baseqty)
                        {
                            //受益的计划需求
                            decimal inv_optqty = s.Key.SecQty;
                            // The row is applied to the entry's own data entity, so the existing
                            // entry now belongs to this row.
                            convertRow.ToReserveLinkSupplyRow(s.Key.DataEntity, false);
                            // Sets back the base quantity read before the call, so the entry keeps
                            // 40 whatever the call wrote into the data entity.
                            s.Key.BaseSupplyQty = baseqty;
                            ((ReserveLinkSupplyRow)convertRow).BaseSupplyQty -= baseqty;
                            // Secondary quantity. With entry SecQty 5 and row SecInvQty 3, the
                            // entry gets 3 and the row 0; with a row SecInvQty of 8, the row keeps
                            // 3 and the entry stays 5.
                            if (inv_optqty >= ((ReserveLinkSupplyRow)convertRow).SecInvQty)
                            {
                                s.Key.SecQty = ((ReserveLinkSupplyRow)convertRow).SecInvQty;
                                ((ReserveLinkSupplyRow)convertRow).SecInvQty = 0;
                            }
                            else
                            {
                                ((ReserveLinkSupplyRow)convertRow).SecInvQty -= inv_optqty;
                                s.Key.SecQty = inv_optqty;
                            }
                            //从缓存里面删除修改后的分配关系
                            ReserveLinkViewDicCache.RemoveAndRebulidSupplyInDicWithKey(supplyKey, s, true);
                            if (!string.IsNullOrWhiteSpace(inventoryId))
                                ReserveLinkViewDicCache.RemoveAndRebulidSupplyInDicWithKey(inventoryId, s, true);
                        }
                        else
                        {
                            // Split case. With entry 40 and row 15, the original keeps 25 and the
                            // clone below gets 15.
                            s.Key.BaseSupplyQty = baseqty - ((ReserveLinkSupplyRow)convertRow).BaseSupplyQty;
                            //此处考虑到不修改拆分前的数据
                            DynamicObject clone = OrmUtils.Clone(s.Key.DataEntity, false, true) as DynamicObject;
                            convertRow.ToReserveLinkSupplyRow(clone, false);
                            var newEntry = new ReserveLinkView.Entity(clone);//新的分录
                            newEntry.BaseSupplyQty = ((ReserveLinkSupplyRow)convertRow).BaseSupplyQty;
                            // The clone keeps the link type of the entry it was split from.
                            newEntry.LinkType = s.Key.LinkType;

                            // Recorded so that Do can add the clone back if a later release
                            // removes it from the link.
                            lstConvertAddEntry.Add(new KeyValuePair<ReserveLinkView, ReserveLinkView.Entity>(item, newEntry));
                            item.EntityList.Add(newEntry);
                            // Registers the clone in the cache so that later rows and passes can
                            // find it.
                            ReserveLinkViewDicCache.CreateSupplydic(item, newEntry);

                            ((ReserveLinkSupplyRow)convertRow).BaseSupplyQty = 0;
                            //受益的计划需求
                            if (s.Key.SecQty >= ((ReserveLinkSupplyRow)convertRow).SecInvQty)
                            {
                                // Secondary split. With entry SecQty 5 and row SecInvQty 3, the
                                // original keeps 2 and the clone takes 3; otherwise the clone
                                // takes all of the entry's SecQty and the original drops to 0.
                                s.Key.SecQty = s.Key.SecQty - ((ReserveLinkSupplyRow)convertRow).SecInvQty;
                                newEntry.SecQty = ((ReserveLinkSupplyRow)convertRow).SecInvQty;
                                ((ReserveLinkSupplyRow)convertRow).SecInvQty = 0;
                            }
                            else
                            {
                                ((ReserveLinkSupplyRow)convertRow).SecInvQty = ((ReserveLinkSupplyRow)convertRow).SecInvQty - s.Key.SecQty;
                                newEntry.SecQty = s.Key.SecQty;
                                s.Key.SecQty = 0;
                            }
                            ((ReserveLinkSupplyRow)convertRow).BaseSupplyQty = 0;
                        }

                        // The subtraction above can make SecInvQty negative; it is kept at zero or
                        // more.
                        if (((ReserveLinkSupplyRow)convertRow).SecInvQty < 0)
                        {
                            ((ReserveLinkSupplyRow)convertRow).SecInvQty = 0;
                        }

                        // Stops the entries of this link once the row is used up; the matching
                        // check below stops the loop over links.
                        if (((ReserveLinkSupplyRow)convertRow).BaseSupplyQty <= 0)
                        {
                            break;
                        }
                    }
                    // A link is listed once even if several of its entries were changed.
                    if (!result.Contains(item))
                    {
                        result.Add(item);
                    }
                    if (((ReserveLinkSupplyRow)convertRow).BaseSupplyQty <= 0)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 策略-从分配关系表中释放占用量转换到未匹配
        /// </summary>
        /// <param name="convertRow"></param>
        private void ReleaseReserveLink(ConvertSelectRow convertRow, Func<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> filterReserveLinkData, Func<string, string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> filterSoReserveLinkData = null)
        {
            string supplyKey = convertRow.SrcBillInfo.InterID;
            string dimKey = "{0}||{1}||{2}"; //需求单+需求单的分录
            var lessDemandSortString = "Priority ASC,DemandDate DESC,SrcFomIdPriority ASC";

            #region 有来源单据
            if (!convertRow.ParentBillInfo.IsNullOrEmpty())
            {
                // Gives the demand key the form "form||inter||entry" of the parent bill, the same
                // format the cache's demand groups are looked up with.
                dimKey = string.Format(dimKey, convertRow.ParentBillInfo.FormID, convertRow.ParentBillInfo.InterID, convertRow.ParentBillInfo.EntryID);
            }

            if (filterSoReserveLinkData != null)
            {
                List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> grapLinks = null;
                grapLinks = filterSoReserveLinkData(dimKey, convertRow.SrcBillInfo.InterID);
                if (!ListUtils.IsEmpty(grapLinks))//不为空执行释放匹配到的关系
                {
                    ReserveLinkCore(convertRow, grapLinks, lessDemandSortString);
                }
            }
            #endregion

            if (filterReserveLinkData != null)
            {
                List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> andGrapLink = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                andGrapLink = filterReserveLinkData(supplyKey);
                if (!ListUtils.IsEmpty(andGrapLink))//不为空执行释放匹配到的关系
                {
                    ReserveLinkCore(convertRow, andGrapLink, lessDemandSortString);
                }
            }
        }

        /// <summary>
        /// Frees quantity from matched entries, link by link in the same sort order. An entry no
        /// larger than the rest of the row is zeroed and removed from its link; a larger one is
        /// reduced by the rest. For example, with row 50 and entries 30 and 40, the first is
        /// removed, the second drops to 20, and the row reaches 0. DeleteLinks and ReservelinkData
        /// must not be null.
        /// </summary>
        private void ReserveLinkCore(ConvertSelectRow convertRow, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> grapLinks, string lessDemandSortString)
        {
           
            if (ListUtils.IsEmpty(grapLinks))
            {
                return;
            }

            List<ReserveLinkView> orderGrapLink = grapLinks.Select(p => p.Value).Distinct().ToList();
            orderGrapLink.Sort(lessDemandSortString);

            foreach (ReserveLinkView item in orderGrapLink)
            {
                // Lazily filtered over grapLinks; removing entries from a link's EntityList does
                // not change grapLinks, so the loop is not disturbed.
                var itemLinks = grapLinks.Where(p => p.Value.Equals(item));
                if (!ListUtils.IsEmpty(itemLinks))
                {
                    foreach (KeyValuePair<ReserveLinkView.Entity, ReserveLinkView> s in itemLinks)
                    {
                        decimal baseqty = s.Key.BaseSupplyQty;
                        if (((ReserveLinkSupplyRow)convertRow).BaseSupplyQty >= baseqty)
                        {
                            ((ReserveLinkSupplyRow)convertRow).BaseSupplyQty -= baseqty;
                            s.Key.BaseSupplyQty = 0;
                            // A zeroed entry is removed at once, so the count check below sees
                            // whether the link has any entries left.
                            s.Value.EntityList.Remove(s.Key);
                        }
                        else
                        {
                            s.Key.BaseSupplyQty -= ((ReserveLinkSupplyRow)convertRow).BaseSupplyQty;
                            ((ReserveLinkSupplyRow)convertRow).BaseSupplyQty = 0;
                        }
                        // An emptied link goes to DeleteLinks and out of the save list; a link
                        // that still has entries is added to the save list once.
                        if (s.Value.EntityList.Count() <= 0)
                        {
                            DeleteLinks.Add(s.Value.DataEntity);
                            ReservelinkData.Remove(s.Value.DataEntity);
                        }
                        else if (!ReservelinkData.Contains(s.Value.DataEntity))
                        {
                            ReservelinkData.Add(s.Value.DataEntity);
                        }
                        // Once the row is used up only the entry loop ends; the outer loop goes
                        // on, but a row at zero makes each later entry keep its full quantity.
                        if (((ReserveLinkSupplyRow)convertRow).BaseSupplyQty <= 0)//所有满足条件的需求匹配完，换下一条库存记录继续分解
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 得到需要更新的分配关系
        /// </summary>
        private void GetSaveLinks(List<ReserveLinkView> links)
        {
            // Scans all links loaded from the database, not only the ones passed in, since release
            // may have zeroed entries on other links.
            var deleteLinks = this.ReserveLinkDataInDb.Where(i => !ListUtils.IsEmpty(i.EntityList.Where(s => s.BaseSupplyQty <= 0)))
                  .SelectMany(m => m.EntityList.Where(e => e.BaseSupplyQty <= 0).Select(x => new { link = m, entryRow = x })).ToList();
            if (!ListUtils.IsEmpty(deleteLinks))
            {
                foreach (var deleteLink in deleteLinks)
                {
                    deleteLink.link.EntityList.Remove(deleteLink.entryRow);
                }
            }



            //保存已经没有能力占库存或则转需求的分配关系
            List<ReserveLinkView> deleteData = links.Where(i => i.EntityList.Count <= 0).Select(s => s).ToList();
            // Except also drops duplicates, since a link can be returned by more than one
            // conversion pass.
            List<ReserveLinkView> saveData = links.Except(deleteData).ToList();

            if (!ListUtils.IsEmpty(deleteData))
            {
                deleteData.ForEach(p =>
                 {
                     if (p.EntityList.Count <= 0)
                     {
                         DeleteLinks.Add(p.DataEntity);
                         if (ReservelinkData.Contains(p.DataEntity))
                         {
                             ReservelinkData.Remove(p.DataEntity);
                         }
                     }
                 });
            }
            if (!ListUtils.IsEmpty(saveData))
            {
                foreach (ReserveLinkView link in saveData)
                {
                    if (!ReservelinkData.Contains(link.DataEntity))
                    {
                        ReservelinkData.Add(link.DataEntity);
                    }
                }
            }
        }

        /// <summary>
        /// Repeats the removal of entries at zero or below on all loaded links, so it also takes
        /// effect when GetSaveLinks did not run. A link whose last entries were removed here is
        /// added to DeleteLinks and dropped from ReservelinkData.
        /// </summary>
        private void GetNeedDeleteLinks()
        {
            // Flattens each link into link-entry pairs and keeps only the entries at zero or
            // below.
            var deleteLinks = this.ReserveLinkDataInDb.SelectMany(p => p.EntityList, (p, c) => new { p, c }).Where(a => a.c.BaseSupplyQty <= 0)
                             .Select(a => new { link = a.p, entryRow = a.c }).ToList();

            if (!ListUtils.IsEmpty(deleteLinks))
            {
                foreach (var deleteLink in deleteLinks)
                {
                    deleteLink.link.EntityList.Remove(deleteLink.entryRow);
                }
            }

            // Checked after all removals, so a link counts as empty only once every zeroed entry
            // is gone.
            deleteLinks.ForEach(p =>
            {
                if (p.link.EntityList.Count <= 0)
                {
                    DeleteLinks.Add(p.link.DataEntity);
                    if (ReservelinkData.Contains(p.link.DataEntity))
                    {
                        ReservelinkData.Remove(p.link.DataEntity);
                    }
                }
            });
        }

        /// <summary>
        /// 查询分录的库存状态
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="convEntryIds"></param>
        /// <returns></returns>
        private Dictionary<long, Tuple<long, int>> QueryStockStatus(Context ctx, List<long> convEntryIds)
        {
            Dictionary<long, Tuple<long, int>> result = new Dictionary<long, Tuple<long, int>>();
            if (ListUtils.IsEmpty(convEntryIds))
            {
                return result;
            }
            var entryIds = convEntryIds.Distinct().ToArray();
            // Inner joins keep only entries that have a stock status row; the last join restricts
            // results to the passed entry IDs through a table parameter.
            string SqlText = $@" select t1.FENTRYID,t1.fstockstatusid,t2.favailablemrp from T_STK_StockConvertEntry t1 
 inner join t_BD_StockStatus t2 on t1.FSTOCKSTATUSID=t2.FSTOCKSTATUSID
inner join {StringUtils.GetSqlWithCardinality(entryIds.Count(), "@fid", 1)} tm on tm.fid=t1.fentryid";
            // Entry IDs go in as an integer table parameter named @fid, matching the name used in
            // the join.
            var objs = AppServiceContext.DBService.ExecuteDynamicObject(ctx, SqlText, null, null, CommandType.Text,
                new SqlParam("@fid", KDDbType.udt_inttable, entryIds));

            if (ListUtils.IsEmpty(objs))
            {
                return result;
            }
            // Grouped by entry ID with the first row taken, so an entry that appears more than
            // once still gives one map item; missing values default to 0.
            result = objs.GroupBy(i => i.GetDynamicValue<long>("FENTRYID", 0)).ToDictionary(i => (long)i.Key, v => new Tuple<long, int>(v.FirstOrDefault().GetDynamicObjectItemValue<long>("fstockstatusid", 0), v.FirstOrDefault().GetDynamicValue<int>("favailablemrp", 0)));

            return result;
        }
    }
}
