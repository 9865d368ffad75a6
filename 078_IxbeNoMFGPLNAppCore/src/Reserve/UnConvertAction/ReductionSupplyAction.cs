/*
 * Rewrites reserve link rows whose supply or stock points at a conversion's target bill, so they
 * point at its source bill instead and move only the logged converted quantity. Do splits the
 * conversion log into requirement-order records and the rest. Requirement-order records go through
 * a demand-keyed cache and a stock-keyed cache, both built from the database link views before the
 * records are processed. The other records are matched through the input cache grouped by source
 * demand and demand. Both paths share ReductionSupply, which either re-points a whole entry row or
 * splits off a new row carrying the converted quantity; changed link entities are queued into
 * ReservelinkData. Transfer-out to transfer-in records also need inventory rows, looked up by
 * operation id before any row is changed, because SetEntryRowByInv reads them by transfer-in entry
 * id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.BusinessPolicyModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.PlugIn;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core.Reserve;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.UnConvertAction
{
    /// <summary>
    ///  需求减少切分供应
    /// </summary>
    public class ReductionSupplyAction : ReserveLogicaUnit<ReserveDefaultPolicyElement>
    {
        /// <summary>
        /// 事件代理对象
        /// </summary>
        [InputProperty()]
        public ReserveLinkPlugInProxy EventProxy { get; set; }
        /// <summary>
        /// 服务上下文
        /// </summary>
        [InputProperty()]
        public Context Context { get; set; }
        /// <summary>
        /// 执行操作参数
        /// </summary>
        [InputProperty()]
        public OperateOption Option { get; set; }
        /// <summary>
        /// 预留链接表元数据
        /// </summary>
        [InputProperty()]
        public FormMetadata LinkMetaData { get; set; }
        /// <summary>
        /// 数据服务
        /// </summary>
        [InputProperty()]
        public ReserveDataService DataService { get; set; }
        /// <summary>
        /// 预留链接表数据（DB取出的主控数据）
        /// </summary>
        [InputProperty()]
        public List<ReserveLinkView> ReserveLinkDataInDb { get; set; }
        /// <summary>
        /// 供应转换记录
        /// </summary>
        [InputProperty()]
        public IEnumerable<ReserveLinkConvertLogView> SupplyConvert { get; set; }
        /// <summary>
        /// 需要更新的链接表数据（服务端变更的数据）
        /// </summary>
        [InputProperty()]
        [OutputProperty()]
        public List<DynamicObject> ReservelinkData { get; set; }
        /// <summary>
        /// 预留链接表的缓存
        /// </summary>
        [InputProperty()]
        [OutputProperty()]
        public ReserveLinkCacheManage ReserveLinkViewDicCache { get; set; }

        /// <summary>
        /// 需求单数据
        /// </summary>
        private Dictionary<long, DynamicObject> dicRodata = new Dictionary<long, DynamicObject>();
        /// <summary>
        /// 转单库存信息
        /// </summary>
        private Dictionary<string, DynamicObject> tranInInvInfo = new Dictionary<string, DynamicObject>();
        /// <summary>
        /// 链接明细缓存
        /// </summary>
        private Dictionary<string, List<ReserveLinkView>> dicLinkDemandCache = new Dictionary<string, List<ReserveLinkView>>();

        /// <summary>
        /// 链接明细缓存
        /// </summary>
        private Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>> dicLinkCache = new Dictionary<string, List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>>();

        /// <summary>
        /// Fixed identifier for this logic unit.
        /// </summary>
        public override string Name
        {
            get
            {
                return "ReductionSupplyAction";
            }
        }

        /// <summary>
        /// The requirement-order pass runs before the pass over other records. Both passes append
        /// to ReservelinkData, and the requirement-order pass can also append new links to
        /// ReserveLinkDataInDb.
        /// </summary>
        public override void Do()
        {
            //如果没有转换记录，则直接返回
            if (ListUtils.IsEmpty(SupplyConvert))
            {
                // With no conversion records, nothing is read or changed and ReservelinkData is
                // left as it was passed in.
                return;
            }
            //减转单记录
            List<OriBillInfo> transferOutLog = SupplyConvert.Where(p => StringUtils.EqualsIgnoreCase(p.SrcFormId, "STK_TRANSFEROUT")
                && StringUtils.EqualsIgnoreCase(p.TargetFormId, "STK_TRANSFERIN")).Select(p => new OriBillInfo(p.TargetFormId, p.TargetInterId, p.TargetEntryId)).ToList();
            // Only transfer-out to transfer-in records need inventory rows. If there are none,
            // tranInInvInfo stays empty, and SetEntryRowByInv reads it only for those same
            // records.
            if (!ListUtils.IsEmpty(transferOutLog))
            {
                // The operation id comes from the Option variable OperationId and selects which
                // inventory update rows GetTranINInvInfo loads.
                string IsCrossOperation = "";
                //获取操作ID
                this.Option.TryGetVariableValue<string>("OperationId", out IsCrossOperation);
                // The result is keyed by the transfer-in entry id, which is each record's
                // TargetEntryId.
                this.tranInInvInfo = GetTranINInvInfo(IsCrossOperation, transferOutLog);
            }
            //减需求单记录
            List<ReserveLinkConvertLogView> demandOrderLog = SupplyConvert.Where(p => StringUtils.EqualsIgnoreCase(p.DemandFormId, "PLN_REQUIREMENTORDER")).ToList();
            //其它记录
            List<ReserveLinkConvertLogView> otherLog = SupplyConvert.Except(demandOrderLog).ToList();

            // All referenced requirement orders are loaded in one call, keyed by DemandInterId
            // converted to a long.
            if (!ListUtils.IsEmpty(demandOrderLog))
            {
                this.dicRodata = DataService.GetRoBillInfo(demandOrderLog.Select(p => Convert.ToInt64(p.DemandInterId)).ToList());
            }
            #region 需求单处理
            if (!ListUtils.IsEmpty(demandOrderLog))
            {
                // The caches must exist before any requirement-order record is handled, because
                // ReductionRoSupply only reads them. They reflect ReserveLinkDataInDb as it is at
                // this point.
                this.CreateLinkCache();
                foreach (ReserveLinkConvertLogView logView in demandOrderLog)
                {
                    // Records are applied in log order, and each one changes cached entry
                    // quantities that later records read.
                    this.ReductionRoSupply(logView);
                }
            }
            #endregion

            // otherLog comes from Except, which uses default equality and also yields each
            // remaining record only once.
            if (ListUtils.IsEmpty(otherLog))
            {
                return;
            }
            #region 其它业务单处理（仓库）

            // Holds the ids of saved links already queued in this loop, so a link touched by
            // several records is queued once.
            HashSet<long> reserveLinkIdSet = new HashSet<long>();

             // The lookup key has six parts: the source demand form, inter and entry id, then the
             // demand form, inter and entry id. Records whose key has no group are skipped.
             string format = "{0}||{1}||{2}||{3}||{4}||{5}";
            foreach (ReserveLinkConvertLogView logView in otherLog)
            {

                // For example, source demand A/1/2 and demand B/3/4 give the key
                // "A||1||2||B||3||4".
                string key = string.Format(format,
                     logView.SrcDemandFormId, logView.SrcDemandInterId, logView.SrcDemandEntryId,
                     logView.DemandFormId, logView.DemandInterId, logView.DemandEntryId);
                List<ReserveLinkView> list = null;
                if (this.ReserveLinkViewDicCache.ReserveLinkInDbSDGroups.TryGetValue(key, out list))
                {
                    foreach (ReserveLinkView link in list)
                    {
                        //对此单的需求关系细分录分类，其一：为此单的供应（匹配供应单号进入），其二：为此单收料单供应（匹配收料编号进入）
                        List<ReserveLinkView.Entity> linkSupplyList = new List<ReserveLinkView.Entity>();
                        ReserveLinkConvertLogView oLinkLog = logView;
                        var lenEntities = link.EntityList;
                        List<ReserveLinkView.Entity> bsEntryList = new List<ReserveLinkView.Entity>();
                        List<ReserveLinkView.Entity> rkEntryList = new List<ReserveLinkView.Entity>();

                        // An entry can land in both lists when its supply and its stock both point
                        // at the target bill. Both tests also require the record's reserve bill
                        // entry id.
                        foreach (ReserveLinkView.Entity row in lenEntities)
                        {
                            if ((row.SupplyFormID_Id == oLinkLog.TargetFormId) &&
                            (row.SupplyInterID == oLinkLog.TargetInterId) &&
                            (row.SupplyEntryID == oLinkLog.TargetEntryId) &&
                            (row.ReserveBillEntryID == oLinkLog.ReserveBillEntryId))
                            {
                                bsEntryList.Add(row);
                            }
                            if ((row.StockFormId_Id == oLinkLog.TargetFormId) &&
                            (row.StockInterId == oLinkLog.TargetInterId) &&
                            (row.StockEntryId == oLinkLog.TargetEntryId) &&
                            (row.ReserveBillEntryID == oLinkLog.ReserveBillEntryId))
                            {
                                rkEntryList.Add(row);
                            }
                        }

                        // Entries matched by supply take priority. Stock-matched entries are used
                        // only when no entry has the target as its supply.
                        if (ListUtils.IsEmpty(bsEntryList))
                        {
                            bsEntryList = rkEntryList;
                        }
                        #region 匹配供应单号
                        //进入此处理供应数量, 处理后的数量不足则需处理收料基数量
                        foreach (ReserveLinkView.Entity linkSupplyRow in bsEntryList)
                        {
                            // Each matched row is passed the whole record, so each is reduced by
                            // the full ConvertQty. A row comes back only when the entry held more
                            // than that quantity and was split.
                            ReserveLinkView.Entity item = this.ReductionSupply(linkSupplyRow, logView);
                            if (item != null)
                            {
                                linkSupplyList.Add(item);
                            }
                          
                        }
                        // Split-off rows are appended only after every matched row has been
                        // reduced, and then MegerReserveLinkEntry runs on the link's data entity.
                        linkSupplyList.ForEach(p => link.EntityList.Add(p));
                        ReserveLinkExtend.MegerReserveLinkEntry(link.DataEntity);
                        #endregion
                        // 新增的数据处理了才加入到更新集合
                        long linkId = link.DataEntity.GetDynamicValue<long>("Id", default(long));
                        // An Id of 0 marks a link that is not saved yet. It has no id to dedupe
                        // on, so membership in ReservelinkData is checked directly.
                        if (linkId == 0)
                        {
                            if (!this.ReservelinkData.Contains(link.DataEntity))
                            {
                                this.ReservelinkData.Add(link.DataEntity);
                            }
                        }
                        else if (!reserveLinkIdSet.Contains(linkId))
                        {
                            // Saved links are deduped through the id set instead of a list search.
                            this.ReservelinkData.Add(link.DataEntity);
                            reserveLinkIdSet.Add(linkId);
                        }
                    }
                }
            } 
            #endregion
        }

        /// <summary>
        /// 分录行减少供应
        /// </summary>
        /// <param name="linkSupplyRow">链接表分录</param>
        /// <param name="linkLog">转换记录</param>
        /// <returns>返回新生成的链接表明细行</returns>
        private ReserveLinkView.Entity ReductionSupply(ReserveLinkView.Entity linkSupplyRow, ReserveLinkConvertLogView linkLog)
        {
            //返回数据
            ReserveLinkView.Entity resultLinkEntry = null;
            // Example: an entry of 10 with ConvertQty 4 keeps 6 and returns a clone of 4 that
            // points at the source bill. With ConvertQty 10 or 12, the entry itself is re-pointed,
            // keeps its own quantity, and null is returned.
            decimal linkSupplyQty = linkSupplyRow.BaseSupplyQty;
            // A remainder of zero or less means the whole row moves, so no split is made.
            if (linkSupplyQty - linkLog.ConvertQty <= 0)
            {
                //数量全部转换
                linkSupplyRow.SupplyFormID_Id = linkLog.SrcFormId;
                linkSupplyRow.SupplyInterID = linkLog.SrcInterId;
                linkSupplyRow.SupplyEntryID = linkLog.srcEntryId;
                linkSupplyRow.SupplyBillNO = linkLog.SrcBillNo;

                // Clearing the stock fields detaches the row from its stock allocation.
                // SetEntryRowByInv refills them for transfer records.
                linkSupplyRow.StockFormId_Id = "";
                linkSupplyRow.StockInterId = "";
                linkSupplyRow.StockEntryId = "";
            }
            else
            {
                //方式一：一分为二，相当于出现部分指定
                DynamicObject linkObj = OrmUtils.Clone(linkSupplyRow.DataEntity, true, true) as DynamicObject;
                // Deep-cloning the data entity gives the new row its own copy. The row is not in
                // any entry list yet, which is why callers add the returned row.
                ReserveLinkView.Entity newLinkEntry = new ReserveLinkView.Entity(linkObj);

                newLinkEntry.SupplyFormID_Id = linkLog.SrcFormId;
                newLinkEntry.SupplyInterID = linkLog.SrcInterId;
                newLinkEntry.SupplyEntryID = linkLog.srcEntryId;
                newLinkEntry.SupplyBillNO = linkLog.SrcBillNo;
                // The new row carries exactly the converted quantity.
                newLinkEntry.BaseSupplyQty = linkLog.ConvertQty;
                newLinkEntry.StockFormId_Id = "";
                newLinkEntry.StockInterId = "";
                newLinkEntry.StockEntryId = "";
                // The original keeps the remainder, so the two rows still add up to the old
                // quantity.
                linkSupplyRow.BaseSupplyQty = linkSupplyQty - linkLog.ConvertQty;
                resultLinkEntry = newLinkEntry;
            }
            //设置收料相关字段
            if (resultLinkEntry != null)
            {
                // Inventory fields go on whichever row now carries the converted quantity: the new
                // row after a split, otherwise the re-pointed original.
                SetEntryRowByInv(resultLinkEntry, linkLog);
            }
            else
            {
                SetEntryRowByInv(linkSupplyRow, linkLog);
            }
            // Callers add a non-null result to the link's entries; null means no new row was made.
            return resultLinkEntry;
        }

        /// <summary>
        /// Acts only when the record converts a transfer-out into a transfer-in. The row's supply
        /// becomes the inventory record found for the transfer-in entry, and the transfer-out bill
        /// becomes its stock reference. This overwrites the source-bill supply that ReductionSupply
        /// just set. Do builds tranInInvInfo with every such TargetEntryId as a key, so the lookup
        /// key is present.
        /// </summary>
        private void SetEntryRowByInv(ReserveLinkView.Entity entryRow, ReserveLinkConvertLogView linkLog)
        {
            if (StringUtils.EqualsIgnoreCase(linkLog.SrcFormId, "STK_TRANSFEROUT")
                && StringUtils.EqualsIgnoreCase(linkLog.TargetFormId, "STK_TRANSFERIN"))
            {
                var invInfo = tranInInvInfo[linkLog.TargetEntryId];
                entryRow.SupplyFormID_Id = "STK_Inventory";
                // Only the inventory id identifies the supply here; the supply entry id and bill
                // number are blanked.
                entryRow.SupplyInterID = invInfo.GetDynamicObjectItemValue<string>("FINVENTORYID", "");
                entryRow.SupplyEntryID = "";
                entryRow.SupplyBillNO = "";
                entryRow.StockFormId_Id = linkLog.SrcFormId; ;
                entryRow.StockInterId = linkLog.SrcInterId;
                entryRow.StockEntryId = linkLog.srcEntryId;
                // Material, stock and location are copied from the matched inventory row.
                entryRow.SupplyMaterialID_Id = invInfo.GetDynamicObjectItemValue<long>("FMATERIALID", 0);
                entryRow.SupplyStockID_Id = invInfo.GetDynamicObjectItemValue<long>("FSTOCKID", 0);
                entryRow.SupplyStockLocID_Id = invInfo.GetDynamicObjectItemValue<long>("FSTOCKLOCID", 0);
            }
        }

        /// <summary>
        /// 减需求单供应
        /// </summary>
        /// <param name="roLog"></param>
        private void ReductionRoSupply(ReserveLinkConvertLogView roLog)
        {
            // roBillData
            DynamicObject roBillData = null;
            // Records whose requirement order was not loaded into dicRodata are skipped without
            // any change.
            this.dicRodata.TryGetValue(Convert.ToInt64(roLog.DemandInterId), out roBillData);
            if (roBillData == null)
            {
                return;
            }
            //需求单需求链接表的缓存key
            string demandKey = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}_{7}_{8}",
             roLog.SrcDemandFormId, roLog.SrcDemandInterId, roLog.SrcDemandEntryId,
             roLog.ParentDemandFormId, roLog.ParentDemandInterId, roLog.ParentDemandEntryId,
              roLog.DemandFormId, roLog.DemandInterId, roLog.DemandEntryId);
            // This key has the same nine parts, in the same order, as the demand key in
            // CreateLinkCache. The record's source demand, parent demand and demand therefore
            // match a link's source, parent and demand.
            List<ReserveLinkView> roLinkCache = new List<ReserveLinkView>();
            // When the key is missing, TryGetValue sets roLinkCache to null.
            this.dicLinkDemandCache.TryGetValue(demandKey, out roLinkCache);
            // With no existing link for this demand, a new requirement-order link is built and
            // filled from entries allocated to the target bill.
            if (ListUtils.IsEmpty(roLinkCache))
            {
                //对预留库存进行清空，如果需要拆分的话
                string supplyKey = string.Format("{0}_{1}_{2}_{3}_{4}_{5}",
                  roLog.SrcDemandFormId, roLog.SrcDemandInterId, roLog.SrcDemandEntryId,
                  roLog.TargetFormId, roLog.TargetInterId, roLog.TargetEntryId);
                List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> suplpLinkCache = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                // The key pairs the record's source demand with its target bill. This matches
                // CreateLinkCache's key of link source plus entry stock fields, so it finds
                // entries whose stock allocation is the target bill.
                this.dicLinkCache.TryGetValue(supplyKey, out suplpLinkCache);
                if (ListUtils.IsEmpty(suplpLinkCache))
                {
                    return;
                }
                // The first cached pair's link provides the data entity type for the new head and
                // its source bill number.
                ReserveLinkView link4o = suplpLinkCache.FirstOrDefault().Value;
                //创建新的需求单需求链接表
                ReserveLinkView newRoLink = DataService.CreateLinkHeadByRo(roBillData, link4o.DataEntity.DynamicObjectType);
                newRoLink.SrcFormID_Id = roLog.SrcFormId; ;
                newRoLink.SrcInterID = roLog.SrcInterId;
                newRoLink.SrcEntryID = roLog.srcEntryId;
                newRoLink.SrcBillNo = link4o.SrcBillNo;

                // ConvertQty is drawn from the cached entries in order. For example, 7 to move
                // from entries of 5 and 4: the first yields 5 (entry left at 0, 2 still to move),
                // the second yields 2 (entry left at 2), and then the loop stops.
                decimal qty = roLog.ConvertQty;
                foreach (var supplyLinkPair in suplpLinkCache)
                {
                    // Each new row is a copy of the cached entry, re-pointed at the source bill
                    // with its stock fields cleared.
                    ReserveLinkView.Entity newLinkEntry = supplyLinkPair.Key.CloneEntryView();
                    newLinkEntry.SupplyFormID_Id = roLog.SrcFormId;
                    newLinkEntry.SupplyInterID = roLog.SrcInterId;
                    newLinkEntry.SupplyEntryID = roLog.srcEntryId;
                    newLinkEntry.SupplyBillNO = roLog.SrcBillNo;
                    newLinkEntry.StockFormId_Id = "";
                    newLinkEntry.StockInterId = "";
                    newLinkEntry.StockEntryId = "";
                    if (qty >= supplyLinkPair.Key.BaseSupplyQty)//用完 
                    {
                        newLinkEntry.BaseSupplyQty = supplyLinkPair.Key.BaseSupplyQty;
                        qty = qty - supplyLinkPair.Key.BaseSupplyQty;
                        supplyLinkPair.Key.BaseSupplyQty = 0;
                    }
                    else
                    {
                        newLinkEntry.BaseSupplyQty = qty;
                        supplyLinkPair.Key.BaseSupplyQty = supplyLinkPair.Key.BaseSupplyQty - qty;
                        qty = 0;
                    }
                    newRoLink.EntityList.Add(newLinkEntry);

                    //判断是否已存在相同的预留信息
                    var supplyLinkList = supplyLinkPair.Value.EntityList;
                    // Looks in the supplying link for an entry whose supply is this requirement
                    // order. If one exists its quantity grows; otherwise a copy set up by
                    // SetLinkEntryByRo is added with the moved quantity.
                    var oldLinEntry = supplyLinkList.Where(
                    p => p.SupplyFormID_Id == newRoLink.DemandFormID_Id &&
                    p.SupplyInterID == newRoLink.DemandInterID && p.SupplyEntryID == newRoLink.DemandEntryID).FirstOrDefault();
                    if (oldLinEntry != null)
                    {
                        oldLinEntry.BaseSupplyQty += newLinkEntry.BaseSupplyQty;
                    }
                    else
                    {
                        ReserveLinkView.Entity lenEntry = supplyLinkPair.Key.CloneEntryView();
                        DataService.SetLinkEntryByRo(lenEntry, roBillData);
                        lenEntry.BaseSupplyQty = newLinkEntry.BaseSupplyQty;
                        supplyLinkPair.Value.EntityList.Add(lenEntry);
                    }
                    // Entries drained to zero are removed from their own link's entry list.
                    if (supplyLinkPair.Key.BaseSupplyQty <= 0)
                    {
                        supplyLinkPair.Value.EntityList.Remove(supplyLinkPair.Key);
                    }
                    // The supplying link is queued once, even when several records or entries
                    // touch it.
                    if (!this.ReservelinkData.Contains(supplyLinkPair.Value.DataEntity))
                    {
                        this.ReservelinkData.Add(supplyLinkPair.Value.DataEntity);
                    }

                    if (qty <= 0)
                    {
                        break;
                    }
                }
                // The new link is queued for update and also appended to ReserveLinkDataInDb. It
                // is not added to dicLinkDemandCache during this pass.
                if (!this.ReservelinkData.Contains(newRoLink.DataEntity))
                {
                    this.ReservelinkData.Add(newRoLink.DataEntity);
                    this.ReserveLinkDataInDb.Add(newRoLink);//加入到一锅炖里
                }

            }
            else //在原有链接表上修改
            {
                // Only the first link cached under this demand key is changed.
                this.ReductionWithRoLinkExists(roLinkCache.FirstOrDefault(), roLog, roBillData);
            }
        }

        /// <summary>
        /// Updates an existing requirement-order link for one record. Entries whose stock points at
        /// the target take priority; if there are none, entries whose supply points at it are
        /// reduced. If neither exists, quantity is drawn from other links' entries allocated to the
        /// target and added to this link, which raises its BaseDemandQty.
        /// </summary>
        private void ReductionWithRoLinkExists(ReserveLinkView link, ReserveLinkConvertLogView roLog, DynamicObject roBillData)
        {
            //缓存区分类
            List<ReserveLinkView.Entity> allocatedList = new List<ReserveLinkView.Entity>();
            List<ReserveLinkView.Entity> supplyList = new List<ReserveLinkView.Entity>();
            // An entry can be counted in both lists.
            foreach (ReserveLinkView.Entity row in link.EntityList)
            {
                if ((row.StockFormId_Id == roLog.TargetFormId) &&
                    (row.StockInterId == roLog.TargetInterId) &&
                    (row.StockEntryId == roLog.TargetEntryId))
                {
                    allocatedList.Add(row);
                }
                if ((row.SupplyFormID_Id == roLog.TargetFormId) &&
                    (row.SupplyInterID == roLog.TargetInterId) &&
                    (row.SupplyEntryID == roLog.TargetEntryId))
                {
                    supplyList.Add(row);
                }
            }
            //分录行可直接转换，或者需要变更
            if (ListUtils.IsEmpty(allocatedList))
            {
                // Supply-matched rows are reduced in place, and the method returns here.
                if (!ListUtils.IsEmpty(supplyList))
                {
                    this.RoNormalUnConvert(link, supplyList, roLog);
                    return;
                }
                // Unlike ReductionRoSupply, this key uses the link's own source fields, not the
                // record's source demand.
                string supplyKey = string.Format("{0}_{1}_{2}_{3}_{4}_{5}",
                   link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID,
                   roLog.TargetFormId, roLog.TargetInterId, roLog.TargetEntryId);
                List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> suplpLinkCache = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                this.dicLinkCache.TryGetValue(supplyKey, out suplpLinkCache);
                if (ListUtils.IsEmpty(suplpLinkCache))
                {
                    return;
                }
                // This is the same draw-down as in ReductionRoSupply. For example, 3 to move from
                // entries of 2 and 5 gives new rows of 2 and 1 and leaves those entries at 0 and
                // 4.
                decimal qty = roLog.ConvertQty;
                foreach (var supplyLinkPair in suplpLinkCache)
                {
                    ReserveLinkView.Entity newLinkEntry = supplyLinkPair.Key.CloneEntryView();
                    newLinkEntry.SupplyFormID_Id = roLog.SrcFormId;
                    newLinkEntry.SupplyInterID = roLog.SrcInterId;
                    newLinkEntry.SupplyEntryID = roLog.srcEntryId;
                    newLinkEntry.SupplyBillNO = roLog.SrcBillNo;
                    newLinkEntry.StockFormId_Id = "";
                    newLinkEntry.StockInterId = "";
                    newLinkEntry.StockEntryId = "";
                    if (qty >= supplyLinkPair.Key.BaseSupplyQty)//用完
                    {
                        newLinkEntry.BaseSupplyQty = supplyLinkPair.Key.BaseSupplyQty;
                        qty = qty - supplyLinkPair.Key.BaseSupplyQty;
                        supplyLinkPair.Key.BaseSupplyQty = 0;
                    }
                    else
                    {
                        newLinkEntry.BaseSupplyQty = qty;
                        supplyLinkPair.Key.BaseSupplyQty = supplyLinkPair.Key.BaseSupplyQty - qty;
                        qty = 0;
                    }
                    link.EntityList.Add(newLinkEntry);
                    // Each moved amount is added to the link's demand quantity, so in that example
                    // it rises by 3 in total.
                    link.BaseDemandQty += newLinkEntry.BaseSupplyQty;
                    //判断是否已存在相同的预留信息
                    var supplyLinkList = supplyLinkPair.Value.EntityList;
                    // The match is against this link's demand fields, so it finds this requirement
                    // order listed as a supply.
                    var oldLinEntry = supplyLinkList.Where(
                    p => p.SupplyFormID_Id == link.DemandFormID_Id &&
                    p.SupplyInterID == link.DemandInterID && p.SupplyEntryID == link.DemandEntryID).FirstOrDefault();
                    if (oldLinEntry != null)
                    {
                        oldLinEntry.BaseSupplyQty += newLinkEntry.BaseSupplyQty;
                    }
                    else
                    {
                        ReserveLinkView.Entity lenEntry = supplyLinkPair.Key.CloneEntryView();
                        DataService.SetLinkEntryByRo(lenEntry, roBillData);
                        // The added row takes the amount moved in this step.
                        lenEntry.BaseSupplyQty = newLinkEntry.BaseSupplyQty;
                        supplyLinkPair.Value.EntityList.Add(lenEntry);
                    }

                    #region 过滤掉需求数量小于等于0的行
                    if (supplyLinkPair.Key.BaseSupplyQty <= 0)
                    {
                        // Removes only from the supplying link's entry list; the cached pair in
                        // dicLinkCache still holds the entry.
                        supplyLinkPair.Value.EntityList.Remove(supplyLinkPair.Key);
                    }
                    #endregion

                    if (!this.ReservelinkData.Contains(supplyLinkPair.Value.DataEntity))
                    {
                        this.ReservelinkData.Add(supplyLinkPair.Value.DataEntity);
                    }
                    if (qty <= 0)
                    {
                        break;
                    }
                }
            }
            else
            {
                // Stock-allocated rows are reduced in place through the same path the other
                // records use.
                RoNormalUnConvert(link, allocatedList, roLog);
            }
            // Reached after the stock-allocated branch and after the cached draw-down branch.
            if (!this.ReservelinkData.Contains(link.DataEntity))
            {
                this.ReservelinkData.Add(link.DataEntity);
            }
        }

        /// <summary>
        /// Reduces each given row by the whole record through ReductionSupply, so each row loses
        /// the full ConvertQty. It then appends all split-off rows at once and calls
        /// MegerReserveLinkEntry on the link's data entity.
        /// </summary>
        private void RoNormalUnConvert(ReserveLinkView link, List<ReserveLinkView.Entity> supply,
            ReserveLinkConvertLogView roLog)
        {
            List<ReserveLinkView.Entity> items = new List<ReserveLinkView.Entity>();
            foreach (ReserveLinkView.Entity row in supply)
            {
                var update = ReductionSupply(row, roLog);
                if (update != null)
                {
                    items.Add(update);
                }
            }
            //如果供应分配到生产订单，则不需要分拆库存信息，如果供应为收料通知单，则需要进行分拆
            items.ForEach(p => { link.EntityList.Add(p); });
            ReserveLinkExtend.MegerReserveLinkEntry(link.DataEntity);
        }

        /// <summary>
        /// 根据作业ID获取仓库分配信息
        /// </summary>
        /// <param name="tranId"></param>
        /// <param name="billInfo"></param>
        /// <returns></returns>
        public Dictionary<string, DynamicObject> GetTranINInvInfo(string tranId, IEnumerable<OriBillInfo> billInfo)
        {
            Dictionary<string, DynamicObject> result = new Dictionary<string, DynamicObject>();
            // One query fetches every update row for the operation; each bill is then matched
            // against them in memory.
            DynamicObjectCollection inventory = this.DataService.GetInventoryUpdateInfo(tranId);
            foreach (var item in billInfo)
            {
                // Form, bill and entry ids are compared case-insensitively as strings. Only rows
                // with a positive updated base quantity count, and the first match wins.
                DynamicObject inv = inventory.Where(p => StringUtils.EqualsIgnoreCase(p["FSOURFORMID"].ToString(), item.FormID)
                 && StringUtils.EqualsIgnoreCase(p["FSOURBILLID"].ToString(), item.InterID)
                    && StringUtils.EqualsIgnoreCase(p["FSOURENTRYID"].ToString(), item.EntryID)
                    && Convert.ToDecimal(p["FUPDATEBASEQTY"]) > 0).FirstOrDefault();
                // Keyed by entry id alone, so a later bill with the same entry id replaces an
                // earlier one. A bill with no match stores null.
                result[item.EntryID] = inv;
            }
            return result;
        }


        /// <summary>
        /// 创建连接表缓存
        /// </summary>
        private void CreateLinkCache()
        {
            // With no database links, both caches stay empty and requirement-order records find no
            // cached links.
            if (ListUtils.IsEmpty(this.ReserveLinkDataInDb))
            {
                return;
            }
            string demandKey = string.Empty;
            string supplyKey = string.Empty;
            foreach (ReserveLinkView link in this.ReserveLinkDataInDb)
            {
                //需求单的需求链接表缓存，主要用于修改参考的执行情况
                demandKey = string.Format("{0}_{1}_{2}_{3}_{4}_{5}_{6}_{7}_{8}",
                    link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID,
                    link.ParentFormID_Id, link.ParentInterID, link.ParentEntryID,
                    link.DemandFormID_Id, link.DemandInterID, link.DemandEntryID);
                // Several links can share a demand key and are grouped in ReserveLinkDataInDb
                // order, but ReductionRoSupply uses only the first.
                var demandList = new List<ReserveLinkView>();
                if (this.dicLinkDemandCache.TryGetValue(demandKey, out demandList))
                {
                    demandList.Add(link);
                }
                else
                {
                    demandList = new List<ReserveLinkView>();
                    demandList.Add(link);
                    this.dicLinkDemandCache[demandKey] = demandList;
                }

                // Every entry is indexed by its link's source plus its own stock fields, so
                // entries with the same allocation in different links share one list. Each pair
                // keeps the owning link so callers can edit that link's entry list.
                foreach (ReserveLinkView.Entity entry in link.EntityList)
                {
                    //物料链接表的缓存，用于变更分配信息
                    supplyKey = string.Format("{0}_{1}_{2}_{3}_{4}_{5}",
                   link.SrcFormID_Id, link.SrcInterID, link.SrcEntryID,
                   entry.StockFormId_Id, entry.StockInterId, entry.StockEntryId);
                    List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> linkList = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                    var keyValue = new KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>(entry, link);
                    if (this.dicLinkCache.TryGetValue(supplyKey, out linkList))
                    {
                        linkList.Add(keyValue);

                    }
                    else
                    {
                        linkList = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                        linkList.Add(keyValue);
                        this.dicLinkCache[supplyKey] = linkList;
                    }
                }
            }
        }
    }
}
