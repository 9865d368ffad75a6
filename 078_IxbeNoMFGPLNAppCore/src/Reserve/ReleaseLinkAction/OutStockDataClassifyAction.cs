/*
 * Classifies outgoing stock rows into reserve releases. Do loads every reserve link view tied to
 * the rows' source or supply bills and the free inventory, then rewrites each row's quantities
 * from pending inventory updates. When any row keeps a positive base quantity, it adds them to
 * free inventory and calls DataClassify. DataClassify merges rows by source, supply and supply
 * organisation, indexes links by supply and passes each merged row to AllocateOutStockInfo. That
 * method spends the quantity on inventory-matched links, then on the source demand's links, and
 * sends any remainder to ReleaseByInv.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn.Args;
using Kingdee.BOS.Core.BusinessPolicyModel;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.EntityHelper;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.ReleaseLinkAction
{
    /// <summary>
    /// 出库后部分释放预留
    /// </summary>
    public class OutStockDataClassifyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 事件执行代理对象
        /// </summary>
        [InputProperty]
        public ReserveLinkPlugInProxy EventProxy { set; get; }
        /// <summary>
        /// 上下文
        /// </summary>
        [InputProperty]
        public Context Context { set; get; }
        /// <summary>
        /// 操作选项
        /// </summary>
        [InputProperty]
        public OperateOption Option { set; get; }
      
     
      
        /// <summary>
        /// 操作的元数据
        /// </summary>
        [InputProperty]
        public FormMetadata LinkMetaData { set; get; }

        /// <summary>
        /// 服务接口
        /// </summary>
        [InputProperty]
        public ReserveDataService DataService { set; get; }

        /// <summary>
        /// 根据出库明细需求释放预留逻辑参数信息
        /// </summary>
        [InputProperty]
        public IEnumerable<ConvertRowInfo> ReleaseByOutSotck { set; get; }

        /// <summary>
        /// 读取库里所有的预留信息
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<ReserveLinkView> ReserveLinkDataInDb { set; get; }

        /// <summary>
        /// 相关预留数据域视图相关缓存
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { set; get; }
        /// <summary>
        /// 出库单，出库释放预留数据
        /// </summary>
        [OutputProperty]
        public List<OutStockReleaseRow> OutStockWithReserve { set; get; }


        /// <summary>
        /// 出库单，无预留可释放数据
        /// </summary>
        [OutputProperty]
        public List<OutStockReleaseRow> OutStockWhthNoReserve { set; get; }

        /// <summary>
        /// 从库存释放的数据
        /// </summary>
        [OutputProperty]
        public List<ReleaseRowInfo> ReleaseByInv { set; get; }
        
        /// <summary>
        /// 是否强制释放预留-为了满足预留链接存在释放失败回滚到(释放之前)的状态
        /// </summary>
        [OutputProperty]
        public bool IsReleaseStrongReserve { set; get; }

        /// <summary>
        ///  库存-自由库存-中间变量
        /// </summary>
        [OutputProperty]
        public Dictionary<string, InvStockQty> FreeInventoryInfo { set; get; }

        /// <summary>
        /// 预留链接需要调整为无效的链接
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public List<DynamicObject> DeleteLinks { set; get; }

        /// <summary>
        /// 预留单源头单据状态
        /// </summary>
        [InputProperty]
        [OutputProperty]
        public List<ReserveBillStatusInfo> ReserveBillEntryStatus { set; get; }

        /// <summary>
        /// 预留链接相关数据
        /// </summary>
        [OutputProperty]
        [InputProperty]
        public List<DynamicObject> ReservelinkData { set; get; }
        /// <summary>
        /// 系统时间
        /// </summary>
        [InputProperty]
        public DateTime SysDateTime { set; get; }

        /// <summary>
        /// Set from SysDateTime at the start of Do with the time part dropped.
        /// </summary>
        private DateTime currentDate;

        /// <summary>
        /// Reserve bill rows (use object type, use object id and dates) keyed by fid; filled in
        /// DataClassify and read by GetHasInvLinkByReserveLink to match customer, department or
        /// employee.
        /// </summary>
        private Dictionary<long, DynamicObject> dicReserveBill = new Dictionary<long, DynamicObject>();
      
       
        /// <summary>
        /// Maps a supply InterID to the InterID of a requirement order that demands it; a later
        /// link for the same supply overwrites an earlier one.
        /// </summary>
        private Dictionary<string, string> roLinkSupplyIds = new Dictionary<string, string>();

        /// <summary>
        /// Link views whose entities with a matching supply InterID add their quantities to every
        /// link total in AllocateOutStockByInvs; cleared at the start of DataClassify.
        /// </summary>
        public List<ReserveLinkView> RoLink = new List<ReserveLinkView>();

        public override string Name
        {
            get
            {
                return "OutStockDataClassifyAction";
            }
        }
        /// <summary>
        /// 需求排序号
        /// </summary>
        protected string DemandSortString
        {
            // Same order as the sort applied to inventory-matched links in AllocateOutStockByInvs:
            // reserve type and priority high first, earlier demand date first.
            get
            {
                return "ReserveType DESC,Priority DESC,DemandDate ASC";
            }
        }
        /// <summary>
        /// 执行释放逻辑核心步骤
        /// 1、入参数据整理，根据策略参数设置规则整理
        /// 2、依次根据出库单明细根据目标和需求对象取值相匹配现有预留信息列表
        /// 3、满足第2个步骤时计算出库单待释放预留数量
        /// 4、如满足第3个步骤通过库存与预留的匹配关系可进一步计算出库单需要释放预留或自由库存数量
        /// 5、经过第4个步骤计算出出库单待释放预留数量，整理到关联的待处理预留链接上
        /// </summary>
        public override void Do()
        {
            // With no rows the method returns before any output is reassigned, so the output
            // properties keep whatever they held before.
            if (ListUtils.IsEmpty(ReleaseByOutSotck))
            {
                return;
            }

            string strOperatorID = "";
            // The operation id goes to both the free inventory query and the pending-update query
            // below.
            Option.TryGetVariableValue<string>("OperationId", out strOperatorID);

            // Outputs are reset here so repeated runs on the same instance start empty.
            IsReleaseStrongReserve = false;
            ReleaseByInv = new List<ReleaseRowInfo>();
            OutStockWithReserve = new List<OutStockReleaseRow>();
            OutStockWhthNoReserve = new List<OutStockReleaseRow>();

            this.currentDate = SysDateTime.Date;
            // The plug-in event fires before any row quantity is rewritten below, so handlers see
            // the incoming quantities.
            ReserveLinkBeforeOutStockArgs args = new ReserveLinkBeforeOutStockArgs(ReleaseByOutSotck);
            EventProxy.FireBeforeOutStockDataClassify(args);

            List<OriBillInfo> lstBillInfo = new List<OriBillInfo>();
            // Source bills and supply bills are combined so the link query returns links reached
            // from either side of each row.
            var lstSrcBill = ReleaseByOutSotck.Select(p => p.SrcBillInfo).ToList();
            var lstSupplyBill = ReleaseByOutSotck.Select(p => p.InventoryInfo).ToList();
            lstBillInfo.AddRange(lstSrcBill);
            lstBillInfo.AddRange(lstSupplyBill);


            //获取相关预留数据信息(释放时需要获取当前数据库数据)
            ReserveLinkDataInDb = DataService.GetAllRelationLinkViewByOutStock(lstBillInfo, LinkMetaData.BusinessInfo, true);

            //预留查询缓存数据管理
            ReserveLinkViewDicCache = new ReserveLinkCacheManage(ReserveLinkDataInDb);


            //获取自由库存
            var lstInvInfo = ReleaseByOutSotck.Select(p => p.TargetBillInfo).ToList();
            // Free inventory is keyed by supply InterID; every row's InventoryInfo.InterID must be
            // a key here, because the indexer at the end of Do is used without a check.
            FreeInventoryInfo = DataService.GetFreeInventoryInfoWithSecQty(lstSupplyBill.Select(p => p.InterID), strOperatorID);

            //是否需要修改实际出入库量
            var lstUpdateInv = ReserveLinkExtend.GetUpdateInvQtyWithBillInfo(this.Context, lstSupplyBill.Select(p => p.InterID), strOperatorID);
            // Groups pending inventory update rows by form id, bill id, entry id and inventory id
            // joined with underscores; the loop below builds the same key from each row's target
            // bill and inventory so the two can be matched.
            var dicUpdateInv = lstUpdateInv.GroupBy(p => string.Format("{0}_{1}_{2}_{3}", p["FBILLFORMID"].ToString(),
                p["FBILLID"].ToString(),
                Convert.ToString(p["FBILLENTRYID"]).StringNullTrim(),
                p["finventoryid"].ToString())).ToDictionary(d => d.Key);
            var IsExistsUpdatedInvQty = false;
            foreach (var item in ReleaseByOutSotck)
            {
                // A row with no matching update group keeps its incoming BaseQty and SecInvQty.
                string strKey = string.Format("{0}_{1}_{2}_{3}", item.TargetBillInfo.FormID,
                                            item.TargetBillInfo.InterID,
                                            item.TargetBillInfo.EntryID,
                                            item.InventoryInfo.InterID);
                IGrouping<string, DynamicObject> group = null;
                if (dicUpdateInv.TryGetValue(strKey, out group))
                {
                    // Only the first row of a group is used; its update quantities decide the
                    // releasable amount.
                    var firstRow = group.FirstOrDefault();
                    var updateBaseInvStockQty = Convert.ToDecimal(firstRow["fupdatebaseQty"]);
                    var updateSecInvStockQty = Convert.ToDecimal(firstRow["fupdatesecqty"]);
                    ////如果实际库存大于需求或当前可用预留大于库存量
                    if (updateBaseInvStockQty <= 0)
                    {
                        // A non-positive update base quantity is negated into the releasable
                        // quantity: an update of -5 gives BaseQty 5, while an update of 0 gives 0.
                        item.BaseQty = 0 - updateBaseInvStockQty;
                        // The secondary quantity is negated when non-positive and kept as is when
                        // positive: -2 gives 2, and 3 stays 3.
                        if (updateSecInvStockQty <= 0)
                        {
                            item.SecInvQty = 0 - updateSecInvStockQty;
                        }
                        else
                        {
                            item.SecInvQty = updateSecInvStockQty;//当前的数量小于需求量，全部释放
                        }
                    }
                    else
                    {
                        // A positive update base quantity leaves nothing to release, so both
                        // quantities become zero for this row.
                        item.BaseQty = 0;
                        item.SecInvQty = 0;
                    }
                }
                // One row with a positive base quantity is enough for the classification to run
                // for all rows.
                if (item.BaseQty > 0)
                {
                    IsExistsUpdatedInvQty = true;
                }
            }
            // When every row ends at zero base quantity, free inventory is not adjusted and
            // DataClassify is not called.
            if (IsExistsUpdatedInvQty)
            {
                foreach (var item in ReleaseByOutSotck)
                {
                    // Each row's quantities are added back to its supply's free inventory before
                    // allocation; rows sharing a supply InterID add to the same entry.
                    FreeInventoryInfo[item.InventoryInfo.InterID].BaseStockQty += item.BaseQty;
                    FreeInventoryInfo[item.InventoryInfo.InterID].SecStockQty += item.SecInvQty;
                }

                DataClassify();

            }
        }
        /// <summary>
        /// Runs the allocation for all rows; called by Do only after quantities are adjusted and
        /// the link cache and free inventory are loaded.
        /// </summary>
        public virtual void DataClassify()
        {
            //1、需求单号+需求单内码+需求分录内码+供应对象编码+联系组织+可释放数量 
            //2、相同供应对象数量合并处理,取its传递过来的预留数据中的待处理库存对应库存列表
            var lstInvInfo = ReleaseByOutSotck.GroupBy(p => new
            {
                srcFormId = p.SrcBillInfo.FormID,
                srcInterId = p.SrcBillInfo.InterID,
                srcEntryID = p.SrcBillInfo.EntryID,
                supplyFormId = p.InventoryInfo.FormID,
                supplyInterId = p.InventoryInfo.InterID,
                supplyEntryId = p.InventoryInfo.EntryID,
                supplyOrgId = p.SupplyOrgId
            }
            ).Select(p => new ConvertRowInfo
            {
                SrcBillInfo = new OriBillInfo(p.Key.srcFormId, p.Key.srcInterId, p.Key.srcEntryID),
                InventoryInfo = new OriBillInfo(p.Key.supplyFormId, p.Key.supplyInterId, p.Key.supplyEntryId),
                SupplyOrgId = p.Key.supplyOrgId,
                BaseQty = p.Sum(c => c.BaseQty),
                SecInvQty = p.Sum(c => c.SecInvQty),
            }
            ).ToList();

            // Per-run indexes are cleared so links from an earlier run are not reused.
            this.roLinkSupplyIds.Clear();
            this.RoLink.Clear();
            var invHasLinks = new HashSet<string>();

            List<long> lstReserveBillIds = new List<long>();
            foreach (var item in lstInvInfo)
            {
                // Each supply InterID is scanned once, even if it appears in several merged rows
                // or with different form or entry ids.
                if (!invHasLinks.Contains(item.InventoryInfo.InterID))
                {
                    invHasLinks.Add(item.InventoryInfo.InterID);
                    // Cache keys join form id, InterID and entry id with a double bar; the demand
                    // lookup below uses the same format.
                    string strSupplyKey = string.Format("{0}||{1}||{2}", item.InventoryInfo.FormID,
                                                                              item.InventoryInfo.InterID,
                                                                              item.InventoryInfo.EntryID);
                    var roLinks = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                    if (this.ReserveLinkViewDicCache.ReserveDataGbSupplyInfos.TryGetValue(strSupplyKey, out roLinks))
                    {
                        foreach (var link in roLinks)
                        {
                            if (StringUtils.EqualsIgnoreCase(link.Value.DemandFormID_Id, "PLN_REQUIREMENTORDER"))
                            {
                                // A requirement-order demand on this supply is recorded so
                                // GetHasInvLink can also pick up links supplied by that
                                // requirement order.
                                this.roLinkSupplyIds[link.Key.SupplyInterID] = link.Value.DemandInterID;
                            }
                            if (StringUtils.EqualsIgnoreCase(link.Value.DemandFormID_Id, "PLN_RESERVE"))
                            {
                                // Reserve bill ids may repeat here; GetReserveBillInfo removes
                                // duplicates before querying.
                                lstReserveBillIds.Add(Convert.ToInt64(link.Value.DemandInterID));
                            }
                        }
                    }
                }
            }
            if (!ListUtils.IsEmpty(lstReserveBillIds))
            {
                // The reserve bill index is only replaced when at least one reserve bill demand
                // was found; otherwise it keeps its current contents.
                this.dicReserveBill = this.GetReserveBillInfo(lstReserveBillIds);
            }
            List<ReserveLinkView> lstRvLinks = null;
            //3、分摊释放数量到相应的预留链接上
            for (int index = 0; index < lstInvInfo.Count(); index++)
            {
                var outStockInfo = lstInvInfo.ElementAt(index);
                var releaseLinks = new List<ReserveLinkView>();
                string strKey = string.Format("{0}||{1}||{2}",
                                                                              outStockInfo.SrcBillInfo.FormID,
                                                                              outStockInfo.SrcBillInfo.InterID,
                                                                              outStockInfo.SrcBillInfo.EntryID);
                // Links are looked up by the row's source demand bill; a demand with no links
                // allocates against an empty list.
                if (this.ReserveLinkViewDicCache.ReserveLinkDemandGroups.TryGetValue(strKey, out lstRvLinks))
                {
                    releaseLinks = lstRvLinks;
                }

                // Rows are allocated one at a time in merged order, and results from earlier rows
                // are visible to later ones through OutStockWithReserve.
                AllocateOutStockInfo(outStockInfo, releaseLinks);

            }


        }

        /// <summary>
        /// 按出库数量释放预留 
        /// </summary>
        /// <param name="outStockInfo">出库明细行</param>
        /// <param name="AllocateLinks"></param>
        /// <returns></returns>
        public virtual void AllocateOutStockInfo(ConvertRowInfo outStockInfo, List<ReserveLinkView> AllocateLinks)
        {
            // The base quantity flows through three stages, each returning what it could not
            // place: with 10 to release, inventory-matched links taking 6 and demand links having
            // room for 3, the last 1 goes to ReleaseByInv.
            var releaseQty = outStockInfo.BaseQty;

            #region 根据库存释放预留
            //1、根据出库单单据体供应单据内码分组
            //2、根据供应单据内码+出库单据内码查找预留链接记录
            //3、分摊释放预留
            releaseQty = this.AllocateOutStockByInvs(releaseQty, outStockInfo, AllocateLinks);

            #endregion
            #region 根据需求释放预留
            if (releaseQty > 0)
            {
                releaseQty = this.AllocateOutStockByLinks(releaseQty, outStockInfo, AllocateLinks);
            }
            #endregion
            #region 进一步根据出库单源头需求单据释放预留
            if (releaseQty > 0)
            {
                GetReleaseInvInfo(releaseQty, outStockInfo);
            }
            #endregion
        }
        /// <summary>
        /// Selects, from the demand's links, the views with any entity supplied by this row's
        /// inventory, or supplied by the requirement order recorded for that inventory in
        /// DataClassify; each view is added once.
        /// </summary>
        private List<ReserveLinkView> GetHasInvLink(ConvertRowInfo outStockInfo, List<ReserveLinkView> AllocateLinks)
        {
            List<ReserveLinkView> hasInvLinks = new List<ReserveLinkView>();
            HashSet<string> reInterIds = new HashSet<string>();

            // At most one requirement order id is added, the one mapped from this row's supply
            // InterID.
            if (roLinkSupplyIds.ContainsKey(outStockInfo.InventoryInfo.InterID) && !reInterIds.Contains(roLinkSupplyIds[outStockInfo.InventoryInfo.InterID]))
            {
                reInterIds.Add(roLinkSupplyIds[outStockInfo.InventoryInfo.InterID]);
            }
            foreach (var item in AllocateLinks)
            {
                foreach (var link in item.EntityList)
                {
                    if (link.SupplyInterID.Equals(outStockInfo.InventoryInfo.InterID)
                        || (StringUtils.EqualsIgnoreCase(link.SupplyFormID_Id, "PLN_REQUIREMENTORDER") && reInterIds.Contains(link.SupplyInterID)))
                    {
                        if (!hasInvLinks.Contains(item))
                        {
                            hasInvLinks.Add(item);
                        }
                    }
                }
            }
            return hasInvLinks;

        }
        /// <summary>
        /// Selects reserve-bill links on this row's supply whose reserve bill is used by a
        /// customer, department or employee of the original rows behind the merged row; returns an
        /// empty list when no reserve bills were loaded.
        /// </summary>
        private List<ReserveLinkView> GetHasInvLinkByReserveLink(ConvertRowInfo outStockInfo)
        {
            List<ReserveLinkView> hasInvLinks = new List<ReserveLinkView>();
            if (ListUtils.IsEmpty(dicReserveBill))
            {
                return hasInvLinks;
            }
            // The merged row has no customer, department or employee ids of its own, so the
            // original rows with the same grouping key are gathered to collect them.
            var theSameOutstockRows = ReleaseByOutSotck.Where(p => p.SrcBillInfo.FormID == outStockInfo.SrcBillInfo.FormID &&
                                                                   p.SrcBillInfo.InterID == outStockInfo.SrcBillInfo.InterID &&
                                                                   p.SrcBillInfo.EntryID == outStockInfo.SrcBillInfo.EntryID &&
                p.InventoryInfo.FormID == outStockInfo.InventoryInfo.FormID &&
                p.InventoryInfo.InterID == outStockInfo.InventoryInfo.InterID &&
                p.InventoryInfo.EntryID == outStockInfo.InventoryInfo.EntryID &&
                p.SupplyOrgId == outStockInfo.SupplyOrgId
                ).ToList();

            // Zero or negative ids are left out, so rows without a customer, department or
            // employee match nothing.
            var custIds = new HashSet<long>(theSameOutstockRows.Where(w => w.CustId > 0).Select(s => s.CustId));
            var depIds = new HashSet<long>(theSameOutstockRows.Where(w => w.DeptId > 0).Select(s => s.DeptId));
            var empIds = new HashSet<long>(theSameOutstockRows.Where(w => w.EmpId > 0).Select(s => s.EmpId));

            string strSupplyKey = string.Format("{0}||{1}||{2}", outStockInfo.InventoryInfo.FormID,
                                                                      outStockInfo.InventoryInfo.InterID,
                                                                      outStockInfo.InventoryInfo.EntryID);
            var roLinks = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
            if (this.ReserveLinkViewDicCache.ReserveDataGbSupplyInfos.TryGetValue(strSupplyKey, out roLinks))
            {
                foreach (var link in roLinks)
                {
                    if (link.Value.DemandFormID_Id.Equals("PLN_RESERVE"))
                    {
                        var IntRId = Convert.ToInt64(link.Value.DemandInterID);
                        if (this.dicReserveBill.ContainsKey(IntRId))
                        {
                            var theReserveBill = this.dicReserveBill[IntRId];
                            string strUsedObjTypeId = theReserveBill.GetDynamicValue("fuseobjtypeid", (string)null);
                            var intUsedObjId = theReserveBill.GetDynamicValue("fuseobjid", 0L);
                            // The reserve bill's use object type decides which id set is checked;
                            // a customer id only matches a reserve bill whose type is the customer
                            // type.
                            if (strUsedObjTypeId.Equals("BD_Customer") && custIds.Contains(intUsedObjId)
                                || strUsedObjTypeId.Equals("BD_Department") && depIds.Contains(intUsedObjId)
                                || strUsedObjTypeId.Equals("BD_Empinfo") && empIds.Contains(intUsedObjId)
                                )
                            {
                                if (!hasInvLinks.Contains(link.Value))
                                {
                                    hasInvLinks.Add(link.Value);
                                }
                            }
                        }

                    }
                }
            }
            return hasInvLinks;

        }
        /// <summary>
        /// 根据出库对象的库存需求去匹配预留链接信息释放预留
        /// </summary>
        /// <param name="releaseQty"></param>
        /// <param name="AllocateLinks"></param>
        /// <returns></returns>
        public virtual decimal AllocateOutStockByInvs(decimal releaseQty, ConvertRowInfo outStockInfo, List<ReserveLinkView> AllocateLinks)
        {
            List<ReserveLinkView> hasInvLinks = GetHasInvLink(outStockInfo, AllocateLinks);
            // Links found by supply or requirement order are combined with links found through
            // reserve bill users.
            var hasInvLinksUs = GetHasInvLinkByReserveLink(outStockInfo);
            // A view found by both lookups is kept only once.
            hasInvLinks.AddRange(hasInvLinksUs.Where(p => !hasInvLinks.Contains(p)).ToList());
            // Higher reserve type and priority come first and earlier demand dates break ties, so
            // stronger and more urgent reserves are released first.
            hasInvLinks = hasInvLinks.OrderByDescending(o => o.ReserveType).ThenByDescending(oo => oo.Priority).ThenBy(ooo => ooo.DemandDate).ToList();
            // Entities of the selected views are grouped by parent link id plus supply InterID, so
            // each view's quantity on this row's supply can be summed; the lookup key below is
            // built from the view Id and must produce the same string.
            var dicLink = hasInvLinks.SelectMany(p => p.EntityList, (p, c) => c).GroupBy(g => ((DynamicObject)g.DataEntity.Parent)["Id"].ToString() + "-" + g.SupplyInterID)
                                      .ToDictionary(d => d.Key);
            //更新预留链接数据列表
            IGrouping<string, ReserveLinkView.Entity> group = null;
            foreach (var link in hasInvLinks)
            {
                // Every selected view gets a release row until the quantity runs out, including
                // views whose matched total is zero.
                var release = new OutStockReleaseRow();
                release.ReleaseLink = link.DataEntity;
                release.OutStockRowInfo = outStockInfo.InventoryInfo;
                release.SupplyOrgId = outStockInfo.SupplyOrgId;
                decimal linkTotalQty = 0;
                decimal linkTotalSecQty = 0;
                List<ReserveLinkView.Entity> releaseSupplyLinks = null;
                string strKey = link.Id.ToString() + "-" + outStockInfo.InventoryInfo.InterID;
                if (dicLink.TryGetValue(strKey, out group))
                {
                    releaseSupplyLinks = group.ToList();
                    linkTotalQty = releaseSupplyLinks.Sum(d => d.BaseSupplyQty);
                    linkTotalSecQty = releaseSupplyLinks.Sum(d => d.SecQty);
                }
                releaseSupplyLinks = new List<ReserveLinkView.Entity>();
                // Entities in RoLink on the same supply are added on top of the view's own total.
                var roSuppliesLinks = RoLink.SelectMany(p => p.EntityList, (p, c) => new { p, c }).Where(p => p.c.SupplyInterID == outStockInfo.InventoryInfo.InterID).Select(a => a.c).ToList();
                var roSuppliesTotalQty = roSuppliesLinks.Sum(p => p.BaseSupplyQty);
                linkTotalQty = linkTotalQty + roSuppliesTotalQty;
                linkTotalSecQty = linkTotalSecQty + roSuppliesLinks.Sum(p => p.SecQty);
                //非计划预留需求预留匹配
                if (linkTotalQty >= releaseQty)
                {
                    release.ReleaseQty = releaseQty;
                    releaseQty = 0;
                    release.SecInvQty = outStockInfo.SecInvQty;
                    outStockInfo.SecInvQty = 0;
                }
                else
                {
                    release.ReleaseQty = linkTotalQty;
                    releaseQty = releaseQty - linkTotalQty;
                    release.SecInvQty = linkTotalSecQty;
                    outStockInfo.SecInvQty = outStockInfo.SecInvQty - linkTotalSecQty;
                }
                // The row's secondary quantity is floored at zero, since a link's secondary total
                // can exceed what is left.
                if (outStockInfo.SecInvQty < 0)
                {
                    outStockInfo.SecInvQty = 0;
                }
                OutStockWithReserve.Add(release);
                // Stops at the first view that uses up the quantity, so lower-ranked views get no
                // release row.
                if (releaseQty == 0)
                {
                    break;
                }
            }

            // The unplaced base quantity is passed to the demand-link stage; the row's reduced
            // SecInvQty carries over as well.
            return releaseQty;
        }



        /// <summary>
        /// 按出库对象的需求去更新预留链接
        /// </summary>
        /// <param name="releaseQty"></param>
        /// <param name="outStockInfo"></param>
        /// <param name="Links"></param>
        /// <returns></returns>
        public virtual decimal AllocateOutStockByLinks(decimal releaseQty, ConvertRowInfo outStockInfo, List<ReserveLinkView> Links)
        {
            // Nothing happens without links or remaining quantity, and the remainder is returned
            // unchanged.
            if (ListUtils.IsEmpty(Links) || releaseQty <= 0)
            {
                return releaseQty;
            }
            // This stage orders by low priority value first, then earlier demand date, then higher
            // source form priority, which differs from the order used in AllocateOutStockByInvs.
            Links = Links.OrderBy(o => o.Priority).ThenBy(oo => oo.DemandDate).ThenByDescending(ooo => ooo.SrcFomIdPriority).ToList();
            //主处理按照分摊库存直接更新预留链接+根据未捞出的库存而不可用的预留链接+将库存转为自由库存
            var dicReserablelinks = OutStockWithReserve.GroupBy(g => g.ReleaseLink).ToDictionary(d => d.Key);
            //更新预留链接数据列表
            IGrouping<DynamicObject, OutStockReleaseRow> group = null;
            foreach (var link in Links)
            {
                OutStockReleaseRow releaseLink = null;
                if (dicReserablelinks.TryGetValue(link.DataEntity, out group))
                {
                    var isExists = false;
                    foreach (var d in group)
                    {
                        // A release row for the same link and the same supply inventory is reused,
                        // and the row's remaining secondary quantity is added to it.
                        if (StringUtils.EqualsIgnoreCase(outStockInfo.InventoryInfo.InterID, d.OutStockRowInfo.InterID))
                        {
                            isExists = true;
                            releaseLink = d;
                            //已经存在，只需要考虑库存直接增加辅助库存
                            releaseLink.SecInvQty = releaseLink.SecInvQty + outStockInfo.SecInvQty;
                            break;
                        }
                    }
                    if (!isExists)
                    {
                        //释放链接不存在，但链接存在
                        releaseLink = new OutStockReleaseRow();
                        releaseLink.ReleaseLink = link.DataEntity;
                        releaseLink.OutStockRowInfo = outStockInfo.InventoryInfo;
                        releaseLink.SupplyOrgId = outStockInfo.SupplyOrgId;
                        releaseLink.ReleaseQty = 0;
                        releaseLink.SecInvQty = outStockInfo.SecInvQty;
                        OutStockWhthNoReserve.Add(releaseLink);
                    }
                }
                else
                {
                    //原预留链接不存在还存在相应的预留链接，需要整理成一个新的可释放的待释放预留链接+转到库存直接释放缺口数量的预留链接上+将库存转为自由库存
                    releaseLink = new OutStockReleaseRow();
                    releaseLink.ReleaseLink = link.DataEntity;
                    releaseLink.OutStockRowInfo = outStockInfo.InventoryInfo;
                    releaseLink.SupplyOrgId = outStockInfo.SupplyOrgId;
                    releaseLink.ReleaseQty = 0;
                    releaseLink.SecInvQty = outStockInfo.SecInvQty;
                    OutStockWhthNoReserve.Add(releaseLink);
                }
                if (releaseQty > 0)
                {
                    // Room on a link is its base demand quantity minus what its release row
                    // already holds: demand 8 with 6 released leaves 2, so a remainder of 4 adds 2
                    // here and passes 2 to the next link.
                    var diffQty = link.BaseDemandQty - releaseLink.ReleaseQty;
                    if (diffQty <= 0)
                    {
                        // A link already released up to its demand is skipped but keeps the
                        // release row made above.
                        continue;
                    }
                    if (diffQty >= releaseQty)
                    {
                        releaseLink.ReleaseQty = releaseLink.ReleaseQty + releaseQty;
                        releaseQty = 0;
                    }
                    else
                    {
                        releaseLink.ReleaseQty = releaseLink.ReleaseQty + diffQty;
                        releaseQty = releaseQty - diffQty;
                    }
                    if (releaseQty <= 0)
                    {
                        // Links after the one that uses up the quantity get no release row.
                        break;
                    }
                }
            }
            return releaseQty;
        }

        /// <summary>
        /// 直接从库存中释放预留
        /// </summary>
        /// <param name="releaseQty"></param>
        /// <param name="outStockInfo"></param>
        /// <returns></returns>
        public virtual void GetReleaseInvInfo(decimal releaseQty, ConvertRowInfo outStockInfo)
        {
            // The quantity no link could take is recorded against the supply bill with the merged
            // row's customer, department and employee ids, to be released straight from inventory.
            ReleaseRowInfo releaseInfo = new ReleaseRowInfo();
            releaseInfo.FormID = outStockInfo.InventoryInfo.FormID;
            releaseInfo.InterID = outStockInfo.InventoryInfo.InterID;
            releaseInfo.EntryID = outStockInfo.InventoryInfo.EntryID;
            releaseInfo.CustomerId = outStockInfo.CustId;
            releaseInfo.DepartmentId = outStockInfo.DeptId;
            releaseInfo.EmployeesId = outStockInfo.EmpId;
            releaseInfo.BaseQty = releaseQty;
            ReleaseByInv.Add(releaseInfo);
            releaseQty = 0;
        }

        /// <summary>
        /// Loads use object and date fields of the given reserve bills and indexes them by fid; an
        /// empty list returns an empty dictionary without a query.
        /// </summary>
        public virtual Dictionary<long, DynamicObject> GetReserveBillInfo(List<long> lstReserveBillIds)
        {
            Dictionary<long, DynamicObject> reult = new Dictionary<long, DynamicObject>();
            if (ListUtils.IsEmpty(lstReserveBillIds))
            {
                return reult;
            }
            lstReserveBillIds = lstReserveBillIds.Distinct().ToList();
            // Duplicate ids are removed first so the parameter table passed to the join has one
            // entry per bill.
            string sqlInter = StringUtils.GetSqlWithCardinality(lstReserveBillIds.Count, "@FID", 1, true);
            string strSql = $@"select  a.fid,a.fuseobjtypeid,a.fuseobjid,a.fdemanddate,a.freserveenddate,a.fearlyday from t_pln_reserveBill a inner join {sqlInter} b on a.fid=b.FID ";
            var sql = new SqlParam("@FID", KDDbType.udt_inttable, lstReserveBillIds.ToArray());
            var dyc = AppServiceContext.DbUtils.ExecuteDynamicObject(this.Context, strSql, sql);
            if (!ListUtils.IsEmpty(dyc))
            {
                // Reserve bill ids missing from the table have no entry, so their links are
                // skipped in GetHasInvLinkByReserveLink.
                reult = dyc.ToDictionary(p => Convert.ToInt64(p["fid"]));
            }
            return reult;
        }
    }
}
