/*
 * Propagates a changed reserve or supply quantity through a working copy of reserve links. It
 * adjusts the supply rows of the changed bill, then walks down to the links whose demand depends
 * on them. The constructor clones the incoming links into a current cache, keeps the original data
 * manager as the baseline for before-and-after differences, and reads purchase-order mappings from
 * the operation options. CascadeUpdateReserveLink and CascadeUpdateReserveLinkByMo change the
 * first rows, UpdateLinkEntryQty spreads a change over one link's entries, and
 * CascadeChildDemandLink recomputes downstream demand breadth-first through GetPPBomRealResereQty.
 * Every changed saved entry goes into one per-instance dictionary that both public update methods
 * return, so results accumulate across calls on the same object.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.PLN.App.Core.Reserve;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeCalcLogic
{
    /// <summary>
    /// Use one instance per cascade run: the returned dictionary of updated entries and the lazily
    /// built entry map are never reset.
    /// </summary>
    public class CascadeCalReserveLink
    {
		/// <summary>
		/// Names under which the constructor looks up the two purchase-order maps among the
		/// OperateOption variables; a missing or empty value falls back to an empty map.
		/// </summary>
		public const string CONST_PARAM_DicPOAndSubOrder = "DicPOAndSubOrder";
		public const string CONST_PARAM_DicPOAndPurRequisition = "DicPOAndPurRequisition";
		private Context _ctx;
        //当前数据缓存器
        private CascadeCalDataManage calCacheManage;
        //原始数据缓存器
        private CascadeCalDataManage calCacheManageBak;
        //防止重复计算已更新的行
        private Dictionary<string, string> dicPPbomMap = new Dictionary<string, string>();
        /// <summary>
        /// Composite cache key of form id, inter id and entry id joined by "||", e.g.
        /// PRD_MO||1001||2002; supply and demand groups in the link cache are looked up by keys of
        /// this shape.
        /// </summary>
        private string keyFormt = "{0}||{1}||{2}";
        /// <summary>
        /// Every saved entry (Id not 0) changed by any call, keyed by Id; a later write of the same
        /// Id replaces the earlier one, and nothing clears it.
        /// </summary>
        private Dictionary<long, ReserveLinkView.Entity> updateLinkEntryRows = new Dictionary<long, ReserveLinkView.Entity>();
        /// <summary>
        /// Entry-by-Id map over calCacheManage.AllReserveLinks, filled the first time
        /// CascadeUpdateReserveLinkByMo needs it and reused afterwards.
        /// </summary>
        private Dictionary<long, ReserveLinkView.Entity> dicAllLinkEntryRows = new Dictionary<long, ReserveLinkView.Entity>();
        /// <summary>
        /// Original link views by Id, the baseline GetPPBomRealResereQty compares against; only
        /// saved links (Id &gt; 0) are present, and duplicate Ids would make ToDictionary throw.
        /// </summary>
        private Dictionary<long, ReserveLinkView> dicLinkDataByIdBak = new Dictionary<long, ReserveLinkView>();
		/// <summary>
		/// Clones of the incoming link objects; the current cache is built over them, and
		/// CascadeUpdateReserveLinkByMo clones from them again on every call.
		/// </summary>
		private List<DynamicObject> lstAllLink = new List<DynamicObject>();
		//采购订单对应的委外订单
		private Dictionary<long, OriBillInfo> dicPOAndSubOrder = new Dictionary<long, OriBillInfo>();
		//采购订单对应的请购单关系
		private Dictionary<long, List<OriBillInfo>> dicPoAndPurRequisition = new Dictionary<long, List<OriBillInfo>>();
		/// <summary>
		/// Supplies GetParentExpandNeedQty, which turns a supply quantity into the parent demand it
		/// implies for a link; every demand recalculation in this class goes through it.
		/// </summary>
		private IxbeNo.MFG.PLN.App.Core.Reserve.ReserveDataService dataService = null;
        public CascadeCalReserveLink(Context ctx, CascadeCalDataManage calDataManage, CascadeCalDataManage calDataManageOri, OperateOption operation)
        {
			_ctx = ctx;
			// A null option is replaced so the variable lookups below can run.
			if (operation == null)
			{
				operation = OperateOption.Create();
			}
            // The keys are the three forms whose own supply rows are adjusted directly;
            // GetMoRealSupplyQty also treats them, together with purchase orders, as bills whose
            // supply is summed across rows.
            dicPPbomMap.Add("PLN_PLANORDER", "PLN_PLANORDER");
            dicPPbomMap.Add("PRD_MO", "PRD_PPBOM");
            dicPPbomMap.Add("SUB_SUBREQORDER", "SUB_PPBOM");
			lstAllLink = calDataManage.AllReserveLinks.Select(p => OrmUtils.Clone(p.DataEntity, false, false) as DynamicObject).ToList();
            calCacheManage = new CascadeCalDataManage(ctx, lstAllLink, false);
			//originalData主要用来算下游更新bizqty的上一次的值
			calCacheManageBak = calDataManageOri;
            //这里是用来获取上下游数量差异的，所以是应该只缓存第一次的数据
            dicLinkDataByIdBak = calDataManageOri.AllReserveLinks.Where(p => p.Id > 0).ToDictionary(d => d.Id);
			// A missing or empty map is replaced by an empty one, so later TryGetValue calls on it
			// need no further checks.
			operation.TryGetVariableValue(CONST_PARAM_DicPOAndSubOrder, out dicPOAndSubOrder);
			if (ListUtils.IsEmpty(dicPOAndSubOrder))
			{
				dicPOAndSubOrder = new Dictionary<long, OriBillInfo>();
			}
			operation.TryGetVariableValue(CONST_PARAM_DicPOAndPurRequisition, out dicPoAndPurRequisition);
			if (ListUtils.IsEmpty(dicPoAndPurRequisition))
			{
				dicPoAndPurRequisition = new Dictionary<long, List<OriBillInfo>>();
			}
			//重置计划单供应单据优先级
			ResetSupplyPriority();
			dataService = new IxbeNo.MFG.PLN.App.Core.Reserve.ReserveDataService(ctx);
        }
        #region 属性
        /// <summary>
        /// Entry ids with a flag; when the list is non-empty, UpdateLinkEntryQty adds an increase
        /// only to entries whose Id has a tuple with the flag true.
        /// </summary>
        private List<Tuple<long, bool>> reserveEntryIdChooseTupple = new List<Tuple<long, bool>>();
        /// <summary>
        /// Per top row id, tuples of three flags and a supply key (form||inter||entry); for
        /// topRowId they set the order in which UpdateLinkEntryQty drains a decrease.
        /// </summary>
        private Dictionary<string, List<Tuple<bool, bool, bool, string>>> dicTopNextTopRowIdAdjust = new Dictionary<string, List<Tuple<bool, bool, bool, string>>>();
        private string topRowId;
        #endregion
        /// <summary>
        /// Adds the selection and adjustment data used by UpdateLinkEntryQty; with the base
        /// constructor these stay empty and the default entry order applies.
        /// </summary>
        public CascadeCalReserveLink(Context ctx, CascadeCalDataManage calDataManage, CascadeCalDataManage calDataManageOri, OperateOption operation, List<Tuple<long, bool>> reserveEntryIdChooseTupple, Dictionary<string, List<Tuple<bool, bool, bool, string>>> dicTopNextTopRowIdAdjust, string topRowId) : this(ctx, calDataManage, calDataManageOri,operation)
        {
            this.reserveEntryIdChooseTupple = reserveEntryIdChooseTupple;
            this.dicTopNextTopRowIdAdjust = dicTopNextTopRowIdAdjust;
            this.topRowId = topRowId;
        }

        /// <summary>
        /// 更新上游关系链数据(select 为除mo、SUB_SUBREQORDER之外的单据)
        /// baseReservelinkQty:拉式改变上游数据，newReserveLinkQty:前置单据影响改变数据
        /// </summary>
        public Dictionary<long, ReserveLinkView.Entity> CascadeUpdateReserveLink(OriBillInfo demandBillInfo, decimal baseOldReserveQty, decimal newReserveLinkQty)
        {
            // Key of the demand bill row, matched against both the supply groups and the demand
            // groups of the link cache.
            var key = string.Format(keyFormt, demandBillInfo.FormID, demandBillInfo.InterID, demandBillInfo.EntryID);
            var lstUpdateEntry = new List<ReserveLinkView.Entity>();
            #region 计划订单、请购单、委外订单、采购订单
            // For these three forms the bill is itself the supply, so its supply-side entries are
            // adjusted; for any other form, the link in which this bill is the demand is adjusted
            // instead.
            if (dicPPbomMap.Keys.Contains(demandBillInfo.FormID))
            {
                List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> rowList = null;
                if (calCacheManage.LinkCacheMange.ReserveDataGbSupplyInfos.TryGetValue(key, out rowList))
                {
                    // Only entries with a supply material take part, ordered by link priority,
                    // then latest demand date first, then source form priority; an increase goes
                    // to the first of them and a decrease is taken from them in this order.
                    rowList = rowList.Where(p => p.Key.SupplyMaterialID_Id > 0).OrderBy(p => p.Value.Priority).ThenByDescending(p => p.Value.DemandDate).ThenBy(p => p.Value.SrcFomIdPriority).ToList();
                    if (newReserveLinkQty > baseOldReserveQty)
                    {
                        var firstRow = rowList.FirstOrDefault();
                        // FirstOrDefault on an empty list yields a default pair whose Key is null,
                        // so an empty group changes nothing.
                        if (firstRow.Key != null)
                        {
                            firstRow.Key.BaseSupplyQty += (newReserveLinkQty - baseOldReserveQty);
                            lstUpdateEntry.Add(firstRow.Key);
                        }
                    }
                    else if (newReserveLinkQty < baseOldReserveQty)
                    {
                        // The decrease is drained row by row: old 10 and new 4 give 6, so rows
                        // holding 4 and 5 end at 0 and 3, and both are recorded.
                        var changeQty = baseOldReserveQty - newReserveLinkQty;
                        foreach (var row in rowList)
                        {
                            if (changeQty == 0)
                            {
                                break;
                            }
                            if (row.Key.BaseSupplyQty >= changeQty)
                            {
                                row.Key.BaseSupplyQty = row.Key.BaseSupplyQty - changeQty;
                                changeQty = 0;
                            }
                            else
                            {
                                changeQty = changeQty - row.Key.BaseSupplyQty;
                                row.Key.BaseSupplyQty = 0;
                            }
                            lstUpdateEntry.Add(row.Key);
                        }
                    }
                }
            }
            #endregion
            else
            {
                //这里判断是否要跨工序追溯，否则只计算本工序的
                List<ReserveLinkView> lstRow = null;
                if (calCacheManage.LinkCacheMange.ReserveLinkDemandGroups.TryGetValue(key, out lstRow))
                {
                    // Only the first link for this demand key is adjusted, even when the group
                    // holds more.
                    var rowData = lstRow.FirstOrDefault();
                    lstUpdateEntry.AddRange(UpdateLinkEntryQty(rowData, newReserveLinkQty, baseOldReserveQty));
                }
            }
            // Rows are registered before cascading so they appear in the result even if no
            // downstream link changes; the returned dictionary also holds entries from earlier
            // calls.
            if (!ListUtils.IsEmpty(lstUpdateEntry))
            {
                //更新相关行到缓存列表中
                UpdateRowsToDic(lstUpdateEntry);
                //计算该行下游行的数量
                CascadeChildDemandLink(lstUpdateEntry);
            }
            //更新可能引起上游数据的缓存
            return updateLinkEntryRows;

        }
		/// <summary>
		/// 联动计划订单、生产订单、委外订单
		/// </summary>
		/// <param name="moCascadeTreeRow"></param>
		/// <returns></returns>
		public Dictionary<long, ReserveLinkView.Entity> CascadeUpdateReserveLinkByMo(DynamicObject moCascadeTreeRow)
		{
			// The link cache is replaced below with views over fresh clones of lstAllLink, so
			// every call starts from those clones rather than from the views a previous call
			// edited.
			var lstUpdateEntry = new List<ReserveLinkView.Entity>();
			//计划订单、生产订单、委外订单
			//缓存全部的数据避免取到的引用都是同一个
			calCacheManage.LinkCacheMange = new ReserveLinkCacheManage(lstAllLink.Select(p => new ReserveLinkView(OrmUtils.Clone(p, false, false) as DynamicObject)).ToList());
			//生产订单、委外订单
			var moReserveId = DataEntityExtend.GetDynamicValue<long>(moCascadeTreeRow, "ReserveEntryId");
			// With a positive ReserveEntryId the quantities on the tree row are not used: the
			// matching entry is only cascaded downstream and then recorded.
			if (moReserveId > 0)
			{
				// The entry-by-Id map is built lazily on the first call. Unsaved entries (Id 0)
				// are left out, as the reserve id looked up here is always positive.
				if (ListUtils.IsEmpty(dicAllLinkEntryRows) && !ListUtils.IsEmpty(calCacheManage.AllReserveLinks))
				{
					// ToDictionary throws if two entries share an Id.
					dicAllLinkEntryRows = calCacheManage.AllReserveLinks.SelectMany(p => p.EntityList).Where(d => d.Id > 0).ToDictionary(d => d.Id);
				}
				ReserveLinkView.Entity parentRow = null;
				// If no entry has this Id, nothing changes and only the accumulated dictionary is
				// returned.
				if (dicAllLinkEntryRows.TryGetValue(moReserveId, out parentRow))
				{
					lstUpdateEntry.Add(parentRow);
					//计算该行下游行的数量
					CascadeChildDemandLink(lstUpdateEntry);
				}
			}
			else
			{
				//计划订单、生产订单
				var bizQty = DataEntityExtend.GetDynamicValue<decimal>(moCascadeTreeRow, "BaseAdjBizQty");
				// BaseReserveQty is the old reserved supply and BaseAdjustQty the new one;
				// BaseAdjBizQty drives the expected parent demand further down.
				var oldResSupQty = DataEntityExtend.GetDynamicValue<decimal>(moCascadeTreeRow, "BaseReserveQty");
				var resSupQty = DataEntityExtend.GetDynamicValue<decimal>(moCascadeTreeRow, "BaseAdjustQty");
				// Key of the related bill row; the same three values also build queryInfo, whose
				// cached bill supplies YieldRate.
				var key = string.Format(keyFormt, DataEntityExtend.GetDynamicValue<string>(moCascadeTreeRow, "RelationFormId_Id"), DataEntityExtend.GetDynamicValue<string>(moCascadeTreeRow, "RelationInterId"), DataEntityExtend.GetDynamicValue<string>(moCascadeTreeRow, "RelationEntryId"));
				List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> lstRow = null;
				ReserveQueryBillInfo queryInfo = new ReserveQueryBillInfo(DataEntityExtend.GetDynamicValue<string>(moCascadeTreeRow, "RelationFormId_Id"), DataEntityExtend.GetDynamicValue<string>(moCascadeTreeRow, "RelationInterId"), DataEntityExtend.GetDynamicValue<string>(moCascadeTreeRow, "RelationEntryId"), false, "");
				// source provides the yield rate used for expectNeedQty; a missing YieldRate reads
				// as 0.
				var source = calCacheManage.GetBillDataFromCache(queryInfo);
				if (calCacheManage.LinkCacheMange.ReserveDataGbSupplyInfos.TryGetValue(key, out lstRow))
				{
					// Same ordering and increase/decrease split as in CascadeUpdateReserveLink,
					// driven here by the tree row's adjusted quantity against its reserved
					// quantity.
					lstRow = lstRow.Where(p => p.Key.SupplyMaterialID_Id > 0).OrderBy(p => p.Value.Priority).ThenByDescending(p => p.Value.DemandDate).ThenBy(p => p.Value.SrcFomIdPriority).ToList();
					if (resSupQty > oldResSupQty)
					{
						var firstRow = lstRow.FirstOrDefault();
						if (firstRow.Key != null)
						{
							firstRow.Key.BaseSupplyQty += (resSupQty - oldResSupQty);
							lstUpdateEntry.Add(firstRow.Key);
						}
					}
					else if (resSupQty < oldResSupQty)
					{
						var changeQty = oldResSupQty - resSupQty;
						foreach (var row in lstRow)
						{
							if (changeQty == 0)
							{
								break;
							}
							if (row.Key.BaseSupplyQty >= changeQty)
							{
								row.Key.BaseSupplyQty = row.Key.BaseSupplyQty - changeQty;
								changeQty = 0;
							}
							else
							{
								changeQty = changeQty - row.Key.BaseSupplyQty;
								row.Key.BaseSupplyQty = 0;
							}
							lstUpdateEntry.Add(row.Key);
						}
					}
					//计算该行下游行的数量
					CascadeChildDemandLink(lstUpdateEntry);
					if (!ListUtils.IsEmpty(lstUpdateEntry))
					{
						//更新相关行到缓存列表中
						UpdateRowsToDic(lstUpdateEntry);
						// The list is cleared after registering, so these supply rows are not
						// cascaded a second time by the CascadeChildDemandLink call at the end of
						// this branch.
						lstUpdateEntry.Clear();
					}
					foreach (var item in lstRow)
					{
						// Joins the link's source row and the entry's supply row: source
						// PRD_MO||1||2 and supply PLN_PLANORDER||5||6 give
						// PRD_MO||1||2||PLN_PLANORDER||5||6, the shape of ReserveLinkInDbSPGroups
						// keys.
						var groupkey = String.Format(keyFormt, item.Value.SrcFormID_Id, item.Value.SrcInterID, item.Value.SrcEntryID) + "||" + String.Format(keyFormt, item.Key.SupplyFormID_Id, item.Key.SupplyInterID, item.Key.SupplyEntryID);
						List<ReserveLinkView> lstLinks = null;
						//计算上下游相同工序的数量差
						if (calCacheManage.LinkCacheMange.ReserveLinkInDbSPGroups.TryGetValue(groupkey, out lstLinks))
						{
							foreach (var link in lstLinks)
							{
								// Demand on each matching link is overwritten with the expansion
								// of the entry's new supply quantity; BaseDemandQty is set
								// directly, without spreading the change over the link's entries.
								var realRes = dataService.GetParentExpandNeedQty(item.Key.BaseSupplyQty, link, item.Key.YieldRate);
								link.BaseDemandQty = realRes;
							}
						}
					}
				}
				//处理满足计划单数量 但是父项需求数不同的情况，什么时候改数量什么时候追溯
				var parentKey = key;
				// For plan orders the parent group is looked up by form and inter id only (e.g.
				// PLN_PLANORDER||100), so all entries of that plan order are covered; other forms
				// use the full row key.
				if (StringUtils.EqualsIgnoreCase(DataEntityExtend.GetDynamicValue<string>(moCascadeTreeRow, "RelationFormId_Id"), "PLN_PLANORDER"))
				{
					parentKey = DataEntityExtend.GetDynamicValue<string>(moCascadeTreeRow, "RelationFormId_Id") + "||" + DataEntityExtend.GetDynamicValue<string>(moCascadeTreeRow, "RelationInterId");
				}
				List<ReserveLinkView> lstRelationLinkRows = null;
				if (calCacheManage.LinkCacheMange.ReserveLinkParentGroupsInConvert.TryGetValue(parentKey, out lstRelationLinkRows))
				{
					// Each demand entry is balanced separately against the parent quantity.
					var group = lstRelationLinkRows.GroupBy(p => p.DemandEntryID);//需求entryId
					foreach (var lstByDemandEntry in group)
					{
						var tempLst = lstByDemandEntry.ToList();
						#region
						//需求行数据
						var firstRow = tempLst.OrderByDescending(p => p.BaseFixScrapQty).FirstOrDefault();
						var expectNeedQty = dataService.GetParentExpandNeedQty(bizQty, firstRow, DataEntityExtend.GetDynamicValue(source, "YieldRate", 0M));
						//当前关系链下游数量之和
						var sumComsQty = tempLst.Sum(p => p.BaseDemandQty);
						// Example: expected 8 against links holding 5 and 6 (sum 11) removes 3,
						// taking the first link in source priority order from 5 to 2; expected 13
						// instead adds 2 to the first link that has no source form.
						if (expectNeedQty != sumComsQty)
						{
							tempLst = tempLst.OrderBy(p => p.SrcFomIdPriority).ToList();
							if (expectNeedQty > sumComsQty)
							{
								// If every link has a source form, the increase is dropped.
								var updateRow = tempLst.FirstOrDefault(p => string.IsNullOrWhiteSpace(p.SrcFormID_Id));
								if (updateRow != null)
								{
									var oldQty = updateRow.BaseDemandQty;
									updateRow.BaseDemandQty += (expectNeedQty - sumComsQty);
									// updateRow.BaseDemandQty has already been raised, so the old
									// value is passed explicitly to spread the difference over the
									// link's entries.
									lstUpdateEntry.AddRange(UpdateLinkEntryQty(updateRow, updateRow.BaseDemandQty, oldQty));
								}
							}
							else
							{
								var diffQty = sumComsQty - expectNeedQty;
								foreach (var item in tempLst)
								{
									if (item.BaseDemandQty >= diffQty)
									{
										var tempOldQty = item.BaseDemandQty;
										item.BaseDemandQty = item.BaseDemandQty - diffQty;
										diffQty = 0;
										lstUpdateEntry.AddRange(UpdateLinkEntryQty(item, item.BaseDemandQty, tempOldQty));
									}
									else
									{
										var oldBDQty = item.BaseDemandQty;
										diffQty = diffQty - item.BaseDemandQty;
										item.BaseDemandQty = 0;
										lstUpdateEntry.AddRange(UpdateLinkEntryQty(item, item.BaseDemandQty, oldBDQty));
									}
									if (diffQty <= 0)
									{
										break;
									}
								}
							}
						}
						#endregion
					}
					//计算该行下游行的数量
					CascadeChildDemandLink(lstUpdateEntry);
				}
			}
			// Registers the entries from the parent-group balancing, or the single entry from the
			// ReserveEntryId path.
			if (!ListUtils.IsEmpty(lstUpdateEntry))
			{
				//更新相关行到缓存列表中
				UpdateRowsToDic(lstUpdateEntry);
			}
			//更新可能引起上游数据的缓存
			return updateLinkEntryRows;
		}
        /// <summary>
        /// 这里主要是为了适应当上游单据的新需求量在缓存里取不到所以主动追溯下游单据的新需求量
        /// 并且跳出追溯本工序的问题
        /// </summary>
        /// <param name="updateRows"></param>
        public void CascadeChildDemandLink(List<ReserveLinkView.Entity> updateRows)
        {
            if (ListUtils.IsEmpty(updateRows))
            {
                return;
            }
            // Breadth-first: each changed entry leads to the links that consume its supply, links
            // whose demand changes have their entries adjusted, and those entries are queued in
            // turn until nothing more changes.
            var updateLinkRowQueue = new Queue<ReserveLinkView.Entity>();
            updateRows.ForEach(p => updateLinkRowQueue.Enqueue(p));
            while (updateLinkRowQueue.Count > 0)
            {
                var expandRows = new List<ReserveLinkView.Entity>();
                var updateLinkRow = updateLinkRowQueue.Dequeue();
                // The owning link's source row plus the entry's supply row form the key of the
                // downstream links.
                var parentRow = (ReserveLinkView)(updateLinkRow.DataEntity.Parent as DynamicObject);
                var key = string.Format(keyFormt, parentRow.SrcFormID_Id, parentRow.SrcInterID, parentRow.SrcEntryID);
                var gbSupplyKey = string.Format(keyFormt, updateLinkRow.SupplyFormID_Id, updateLinkRow.SupplyInterID, updateLinkRow.SupplyEntryID);
				OriBillInfo oriPoInfo = null;
				// A purchase order entry listed in dicPOAndSubOrder is looked up under its mapped
				// bill instead, so downstream links recorded against that bill are found.
				if(StringUtils.EqualsIgnoreCase(updateLinkRow.SupplyFormID_Id, "PUR_PurchaseOrder") && dicPOAndSubOrder.TryGetValue(Convert.ToInt64( updateLinkRow.SupplyEntryID),out oriPoInfo))
				{
					gbSupplyKey = string.Format(keyFormt, oriPoInfo.FormID, oriPoInfo.InterID, oriPoInfo.EntryID);
				}
				key = key + "||" + gbSupplyKey;
                List<ReserveLinkView> lstLinks = null;
                if (calCacheManage.LinkCacheMange.ReserveLinkInDbSPGroups.TryGetValue(key, out lstLinks))
                {
                    foreach (var link in lstLinks)
                    {
						// Only saved links are recomputed, because GetPPBomRealResereQty reads the
						// original copy from dicLinkDataByIdBak, which holds only Id > 0; a saved
						// link missing from the original data would make that lookup throw.
						if(link.Id > 0L)
						{
							var oldQty = link.BaseDemandQty;
							var realReserveQty = GetPPBomRealResereQty(updateLinkRow, link);
							// Unchanged demand stops the walk on this branch, which lets the queue
							// empty once quantities settle.
							if (oldQty != realReserveQty)
							{
								link.BaseDemandQty = realReserveQty;
								expandRows.AddRange(UpdateLinkEntryQty(link, realReserveQty, oldQty));
							}
						}
                    }
                    if (!ListUtils.IsEmpty(expandRows))
                    {
                        UpdateRowsToDic(expandRows);
                        expandRows.ForEach(p => updateLinkRowQueue.Enqueue(p));
                    }
                }
            }
        }

		//计划订单、生产订单、委外订单
		public decimal GetPPBomRealResereQty(ReserveLinkView.Entity updateRow, ReserveLinkView linkData)
		{
			//当前计划单等三类单据供应量
			var updateRowSupQty = GetMoRealSupplyQty(updateRow, linkData);
			//原始的计划单等三类单据供应量
			var updateRowOldSupQty = GetMoRealOldSupplyQty(updateRow, linkData);
			//原始的计划单对应的需求
			ReserveLinkView originalLinkDataRow = dicLinkDataByIdBak[linkData.Id];
			// Current demand is shifted by how far the expanded parent need moved: demand 10, new
			// supply expanding to 24 and old supply expanding to 20 on the original link give 14.
			decimal realReserveQty = linkData.BaseDemandQty + (dataService.GetParentExpandNeedQty(updateRowSupQty, linkData, updateRow.YieldRate) - dataService.GetParentExpandNeedQty(updateRowOldSupQty, originalLinkDataRow, updateRow.YieldRate));
			// Links with a source form return this figure; only links without one go on to the
			// bill-wide comparison below.
			if (!string.IsNullOrWhiteSpace(linkData.SrcFormID_Id))
			{
				return realReserveQty;
			}
			//采购订单需要考虑跨工序的关系
			var preGbSPMount = 0M;
			// The baseline is the original supply of all rows supplied by the same bill, plus the
			// mapped bill's rows for a listed purchase order, read from the original data.
			string key = string.Format(keyFormt, updateRow.SupplyFormID_Id, updateRow.SupplyInterID, updateRow.SupplyEntryID);
			List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> lstRow = null;
			if (calCacheManageBak.LinkCacheMange.ReserveDataGbSupplyInfos.TryGetValue(key, out lstRow))
			{
				preGbSPMount = lstRow.Sum(p => p.Key.BaseSupplyQty);
			}
			OriBillInfo oriPoInfo = null;
			if (StringUtils.EqualsIgnoreCase(updateRow.SupplyFormID_Id, "PUR_PurchaseOrder") && dicPOAndSubOrder.TryGetValue(Convert.ToInt64(updateRow.SupplyEntryID), out oriPoInfo))
			{
				string tempKey = string.Format(keyFormt, oriPoInfo.FormID, oriPoInfo.InterID, oriPoInfo.EntryID);
				if (calCacheManageBak.LinkCacheMange.ReserveDataGbSupplyInfos.TryGetValue(tempKey, out lstRow))
				{
					preGbSPMount += lstRow.Sum(p => p.Key.BaseSupplyQty);//需要累加跨工序的关系
				}
			}
			//上游单据关系上游数
			decimal preOutputSumQty = dataService.GetParentExpandNeedQty(preGbSPMount, originalLinkDataRow, updateRow.YieldRate);
			//更新之后的上游需求量
			decimal newParentNeedQty = dataService.GetParentExpandNeedQty(updateRowSupQty, linkData, updateRow.YieldRate);
			// Adds newParentNeedQty minus preOutputSumQty to the current demand: demand 6,
			// baseline 20 and new 15 give 1; new 10 would give -4, which the clamp turns into 0.
			decimal realUpdateQty = linkData.BaseDemandQty;
			if (newParentNeedQty > preOutputSumQty)
			{
				realUpdateQty += newParentNeedQty - preOutputSumQty;
			}
			if (newParentNeedQty < preOutputSumQty)
			{
				realUpdateQty -= (preOutputSumQty - newParentNeedQty);
			}
			realUpdateQty = realUpdateQty < 0 ? 0 : realUpdateQty;
			return realUpdateQty;
		}

		/// <summary>
		/// Current supply that drives a link's demand: the entry's own quantity, or, for a link
		/// without a source form whose supply is one of the three forms or a purchase order, the
		/// sum over all current-cache rows supplied by that bill.
		/// </summary>
		private decimal GetMoRealSupplyQty(ReserveLinkView.Entity updateRow, ReserveLinkView linkData)
		{
			decimal curGbSupQty = updateRow.BaseSupplyQty;
			List<string> lstSupply = new List<string>();
			lstSupply.AddRange(dicPPbomMap.Keys);
			lstSupply.Add("PUR_PurchaseOrder");
			//如果只有当前行是这3类单据那么不需要跨单统计供应数量
			if (!lstSupply.Contains(updateRow.SupplyFormID_Id) || !string.IsNullOrWhiteSpace(linkData.SrcFormID_Id))
			{
				return curGbSupQty;
			}
			//如果是来源于生产订单 是场倒冲处理 相当于上游数据是两条单据 不需要处理
			if (StringUtils.EqualsIgnoreCase(updateRow.SupplyFormID_Id, "PLN_PLANORDER") && !string.IsNullOrWhiteSpace(updateRow.SupplyEntryID))
			{
				return curGbSupQty;
			}
			string curKey = string.Format(keyFormt, updateRow.SupplyFormID_Id, updateRow.SupplyInterID, updateRow.SupplyEntryID);
			//这里要把计划单相同工序的占用关系先累加进来
			List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> lstRow = null;
			// If the bill has no group, the entry's own quantity stays as the starting value.
			if (calCacheManage.LinkCacheMange.ReserveDataGbSupplyInfos.TryGetValue(curKey, out lstRow))
			{
				curGbSupQty = lstRow.Sum(p => p.Key.BaseSupplyQty);
			}
			OriBillInfo oriPoInfo = null;
			if (StringUtils.EqualsIgnoreCase(updateRow.SupplyFormID_Id, "PUR_PurchaseOrder") && dicPOAndSubOrder.TryGetValue(Convert.ToInt64(updateRow.SupplyEntryID), out oriPoInfo))
			{
				string curPoKey = string.Format(keyFormt, oriPoInfo.FormID, oriPoInfo.InterID, oriPoInfo.EntryID);
				// The outsourcing order part is read from the current cache, as is the rest of
				// the sum.
				if (calCacheManage.LinkCacheMange.ReserveDataGbSupplyInfos.TryGetValue(curPoKey, out lstRow))
				{
					curGbSupQty += lstRow.Sum(p => p.Key.BaseSupplyQty);//需要累加跨工序的关系
				}
			}
			return curGbSupQty;

		}


		/// <summary>
		/// 获取之前的生产订单、委外订单、计划订单的供应数
		/// </summary>
		/// <param name="updateRow"></param>
		/// <param name="linkData"></param>
		/// <returns></returns>
		private decimal GetMoRealOldSupplyQty(ReserveLinkView.Entity updateRow, ReserveLinkView linkData)
		{
			// Mirror of GetMoRealSupplyQty over the original data, so the two results can be
			// subtracted like for like.
			ReserveLinkView.Entity oldLinkCache;
			decimal curGbSupQty = updateRow.BaseSupplyQty;
			// Falls back to the current quantity for an entry Id not found in the original data.
			if (calCacheManageBak.dicAllLinkEntrys.TryGetValue(updateRow.Id, out oldLinkCache))
			{
				curGbSupQty = oldLinkCache.BaseSupplyQty;
			}
			List<string> lstSupply = new List<string>();
			lstSupply.AddRange(dicPPbomMap.Keys);
			lstSupply.Add("PUR_PurchaseOrder");
			//如果只有当前行是这3类单据那么不需要跨单统计供应数量
			if (!lstSupply.Contains(updateRow.SupplyFormID_Id) || !string.IsNullOrWhiteSpace(linkData.SrcFormID_Id))
			{
				return curGbSupQty;
			}
			//如果是来源于生产订单 是场倒冲处理 相当于上游数据是两条单据 不需要处理
			if (StringUtils.EqualsIgnoreCase(updateRow.SupplyFormID_Id, "PLN_PLANORDER") && !string.IsNullOrWhiteSpace(updateRow.SupplyEntryID))
			{
				return curGbSupQty;
			}
			string curKey = string.Format(keyFormt, updateRow.SupplyFormID_Id, updateRow.SupplyInterID, updateRow.SupplyEntryID);
			//这里要把计划单相同工序的占用关系先累加进来
			List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> lstRow = null;
			if (calCacheManageBak.LinkCacheMange.ReserveDataGbSupplyInfos.TryGetValue(curKey, out lstRow))
			{
				curGbSupQty = lstRow.Sum(p => p.Key.BaseSupplyQty);
			}
			OriBillInfo oriPoInfo = null;
			if (StringUtils.EqualsIgnoreCase(updateRow.SupplyFormID_Id, "PUR_PurchaseOrder") && dicPOAndSubOrder.TryGetValue(Convert.ToInt64(updateRow.SupplyEntryID), out oriPoInfo))
			{
				string curPoKey = string.Format(keyFormt, oriPoInfo.FormID, oriPoInfo.InterID, oriPoInfo.EntryID);
				if (calCacheManageBak.LinkCacheMange.ReserveDataGbSupplyInfos.TryGetValue(curPoKey, out lstRow))
				{
					curGbSupQty += lstRow.Sum(p => p.Key.BaseSupplyQty);//需要累加跨工序的关系
				}
			}
			return curGbSupQty;
		}

		/// <summary>
		/// 更新单个关系链的数量
		/// </summary>
		public List<ReserveLinkView.Entity> UpdateLinkEntryQty(ReserveLinkView link, decimal newReserveQty, decimal oldReserveQty)
		{
			// Spreads a change in the link's demand over its entries: an increase goes to one
			// entry, a decrease is taken from entries in order until it is covered; only changed
			// entries are returned.
			var lstUpdateEntry = new List<ReserveLinkView.Entity>();
			if (newReserveQty == oldReserveQty)
			{
				return lstUpdateEntry;
			}
			// Default order is supply priority ascending, then latest supply date first; entries
			// without a supply material are ignored.
			var lstEntry = link.EntityList.Where(p => p.SupplyMaterialID_Id > 0).OrderBy(p => p.SupplyPriority).ThenByDescending(p => p.SupplyDate).ToList();
			Dictionary<string, int> dicReserveFlagPriority = new Dictionary<string, int>();
			int m = 0;
			string reserveFlag = "{0}||{1}||{2}";
			// Records each entry's position under its form||inter||entry key; if two entries share
			// a key the later position wins, and later lookups find only the first such entry.
			lstEntry.ForEach(f => dicReserveFlagPriority[string.Format(reserveFlag, f.SupplyFormID_Id, f.SupplyInterID, f.SupplyEntryID).Trim()] = m++);
			Queue<ReserveLinkView.Entity> queue = new Queue<ReserveLinkView.Entity>();

			if (newReserveQty >= oldReserveQty)
			{
				//找到不是库存的单据类型 累加这个差异数
				ReserveLinkView.Entity row = null;
				// Without a selection, the first entry that is not from inventory receives the
				// increase.
				if (ListUtils.IsEmpty(reserveEntryIdChooseTupple))
				{
					row = lstEntry.FirstOrDefault(i => !StringUtils.EqualsIgnoreCase(i.SupplyFormID_Id, "STK_Inventory"));

				}
				else
				{
					// With a selection, only entries whose Id has a tuple with Item2 true qualify;
					// if no tuple has it, row stays null and the increase is not applied.
					var listResult = reserveEntryIdChooseTupple.Where(i => i.Item2 == true).ToList();
					if (listResult.Count > 0)
					{
						row = lstEntry.Where(i => !ListUtils.IsEmpty(reserveEntryIdChooseTupple.Where(s => s.Item2 == true && s.Item1 == i.Id))).FirstOrDefault(i => !StringUtils.EqualsIgnoreCase(i.SupplyFormID_Id, "STK_Inventory"));
					}
				}
				if(!ObjectUtils.IsNullOrEmpty(row))
				{
					row.BaseSupplyQty = row.BaseSupplyQty + (newReserveQty - oldReserveQty);
					lstUpdateEntry.Add(row);
				}
			}
			else
			{
				decimal  mustRemainderQty = oldReserveQty - newReserveQty;
				var reserveFlags = new HashSet<string>();
				var queryReserveFlags = new List<string>();
				// With adjustment data for topRowId the drain order has three tiers: keys whose
				// three flags are all true, then keys with the first two true and the third false,
				// then every remaining key; within a tier keys follow the default entry order, and
				// keys matching no entry are skipped.
				if (!ListUtils.IsEmpty(dicTopNextTopRowIdAdjust) && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(topRowId) && dicTopNextTopRowIdAdjust.ContainsKey(topRowId))
				{
					var lstCheckeds = dicTopNextTopRowIdAdjust[topRowId].Where(i => i.Item1 && i.Item2 && i.Item3).Select(s => s.Item4).Distinct().ToList();
					var lstCheckedsInventory = lstCheckeds.Where(i => i.StartsWith("STK_Inventory", StringComparison.CurrentCultureIgnoreCase)).ToList();
					lstCheckeds = lstCheckeds.Except(lstCheckedsInventory).ToList();
					lstCheckeds.AddRange(lstCheckedsInventory);
					lstCheckeds.ForEach(i => reserveFlags.Add(i));
					var lstOderDicReserveFlagPriority1 = dicReserveFlagPriority.Where(i => reserveFlags.Contains(i.Key)).OrderBy(i => i.Value).Select(i => i.Key).ToList();
					queryReserveFlags.AddRange(reserveFlags);

					foreach (var item in lstOderDicReserveFlagPriority1)
					{
						queue.Enqueue(lstEntry.FirstOrDefault(s => StringUtils.EqualsIgnoreCase(string.Format(reserveFlag, s.SupplyFormID_Id, s.SupplyInterID, s.SupplyEntryID).Trim(), item)));
					}

					reserveFlags = new HashSet<string>();
					var lstUnCheckeds = dicTopNextTopRowIdAdjust[topRowId].Where(i => i.Item1 && i.Item2 && !i.Item3).Select(s => s.Item4).Distinct().ToList();
					var lstUnCheckedsInventory = lstUnCheckeds.Where(i => i.StartsWith("STK_Inventory", StringComparison.CurrentCultureIgnoreCase)).ToList();
					lstUnCheckeds = lstUnCheckeds.Except(lstUnCheckedsInventory).ToList();
					lstUnCheckeds.AddRange(lstUnCheckedsInventory);
					lstUnCheckeds.ForEach(i => reserveFlags.Add(i));
					queryReserveFlags.AddRange(reserveFlags);
					var lstOderDicReserveFlagPriority2 = dicReserveFlagPriority.Where(i => reserveFlags.Contains(i.Key)).OrderBy(i => i.Value).Select(i => i.Key).ToList();
					foreach (var item in lstOderDicReserveFlagPriority2)
					{
						queue.Enqueue(lstEntry.FirstOrDefault(s => StringUtils.EqualsIgnoreCase(string.Format(reserveFlag, s.SupplyFormID_Id, s.SupplyInterID, s.SupplyEntryID).Trim(), item)));
					}

					reserveFlags = new HashSet<string>();
					// Third tier: all keys of the top row not already queued, whatever their
					// flags.
					var lstUnChanges = dicTopNextTopRowIdAdjust[topRowId].Select(i=>i.Item4).Except(queryReserveFlags).ToList();
					var lstUnChangesInventory = lstUnChanges.Where(i => i.StartsWith("STK_Inventory", StringComparison.CurrentCultureIgnoreCase)).ToList();
					lstUnChanges = lstUnChanges.Except(lstUnChangesInventory).ToList();
					lstUnChanges.AddRange(lstUnChangesInventory);
					lstUnChanges.ForEach(i => reserveFlags.Add(i));
					var lstOderDicReserveFlagPriority3 = dicReserveFlagPriority.Where(i => reserveFlags.Contains(i.Key)).OrderBy(i => i.Value).Select(i => i.Key).ToList();
					foreach (var item in lstOderDicReserveFlagPriority3)
					{
						queue.Enqueue(lstEntry.FirstOrDefault(s => StringUtils.EqualsIgnoreCase(string.Format(reserveFlag, s.SupplyFormID_Id, s.SupplyInterID, s.SupplyEntryID).Trim(), item)));
					}
				}
				if (!ListUtils.IsEmpty(queue))
				{
					// A non-empty queue replaces the default list, so entries whose keys are
					// absent from the top row's data are not reduced.
					lstEntry = queue.ToList();
				}
				// Example: old 10 and new 3 leave 7 to remove; entries holding 4 and 5 end at 0
				// and 2. Any amount left after the last entry is dropped.
				foreach(var x in lstEntry)
				{
					if(mustRemainderQty == 0)
					{
						break;
					}
					if (x.BaseSupplyQty >= mustRemainderQty)
					{
						x.BaseSupplyQty = x.BaseSupplyQty - mustRemainderQty;
						mustRemainderQty = 0;
					}
					else
					{
						mustRemainderQty = mustRemainderQty - x.BaseSupplyQty;
						x.BaseSupplyQty = 0;
					}
					lstUpdateEntry.Add(x);
				}
			}
			return lstUpdateEntry;
		}
        /// <summary>
        /// 更新缓存
        /// </summary>
        /// <param name="lstUpdateEntry"></param>
        private void UpdateRowsToDic(List<ReserveLinkView.Entity> lstUpdateEntry)
        {
            if (ListUtils.IsEmpty<ReserveLinkView.Entity>(lstUpdateEntry))
            {
                return;
            }
            foreach (var item in lstUpdateEntry)
            {
                // Unsaved entries (Id 0) are changed in the cache but not reported in the result.
                if (item.Id != 0)
                {
                    updateLinkEntryRows[item.Id] = item;
                }
            }
        }
		/// <summary>
		/// Gives every entry in lstAllLink supplied by SUB_SUBREQORDER a fixed supply priority of
		/// 55, the value UpdateLinkEntryQty sorts by in ascending order.
		/// </summary>
		public void ResetSupplyPriority()
		{
			foreach (var link in lstAllLink)
			{
				var lstEntry = link["Entity"] as DynamicObjectCollection;
				foreach (var rowEntry in lstEntry)
				{
					if (StringUtils.EqualsIgnoreCase(DataEntityExtend.GetDynamicValue<string>(rowEntry, "SupplyFormID_Id"), "SUB_SUBREQORDER"))
					{
						rowEntry["SupplyPriority"] = 55;
					}
				}
			}
		}
        /// <summary>
        /// Returns the entries of the row's own link that share its SupplyInterID, the row
        /// included; returns an empty list for null, and the row alone when it has no parent link.
        /// </summary>
        public static List<ReserveLinkView.Entity> GetSameInvReserveEntry(ReserveLinkView.Entity invEntryRow)
        {
            var lstResult = new List<ReserveLinkView.Entity>();
            if (invEntryRow == null)
            {
                return lstResult;
            }
            var link = (ReserveLinkView)(invEntryRow.DataEntity.Parent as DynamicObject);
            if (link == null)
            {
                lstResult.Add(invEntryRow);
                return lstResult;
            }
            lstResult = link.EntityList.Where(p => p.SupplyInterID.Equals(invEntryRow.SupplyInterID)).ToList();
            return lstResult;
        }
	}
}
