/*
 * Turns production-BOM or subcontract-BOM entries into MRP demand rows and reconciles them with
 * reserve-link records, so that each component demand takes over the reservations its parent bill
 * already holds. CreateLinkResult is the entry point. It gathers the BOM entries and the parent
 * bills supplied by the subclass, loads every reserve link naming any of them as demand or supply,
 * builds field mappings, then runs CreateLinkByPPbomDemand once per BOM header. That method
 * converts each parent reservation into component quantity through GetParentExpandNeedQty, reuses,
 * rewrites or creates links, trims surplus supply entries and releases links left without a share.
 * ParentInfo, LinkEntryType and the mapping handles are filled on the instance during
 * CreateLinkResult, and the other public methods read them.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using IxbeNo.MFG.PLN.App.MrpModel.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.Reserve.PPBomCreateAction
{
    /// <summary>
    /// 生产BOM、委外BOM生成预留数据
    /// </summary>
    public abstract class AbsPPBomCreateLinkAction
    {
        //所有需求，包括对上需求
        public const string CONST_PARAM_AllReserveLink = "AllReserveLink";
        //外部传入匹配供应数据
        public const string CONST_PARAM_MatchSuppyData = "MatchSuppyData";
        /// <summary>
        /// 预留类型：0强制预留 1建议预留
        /// </summary>
        public const string CONST_PARAM_CreateLinkEntryType = "CreateLinkEntryType";

        #region 属性
        /// <summary>
        /// 需求类型
        /// </summary>
        public abstract long PPBOMDemandDataPolicyId { get; }
        /// <summary>
        /// 父需求单据信息
        /// </summary>
        protected abstract Dictionary<string, OriBillInfo> GetParentBillInfo();

        /// <summary>
        /// Cached metadata for the BOM form, the MRP calculation bill and the reserve-link form;
        /// each stays null until its property below is first read.
        /// </summary>
        private FormMetadata prdPPbomMeta;
        private FormMetadata mrpCalBillMeta;
        private FormMetadata linkMeta;
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Ctx { get; set; }
        /// <summary>
        /// 生产BOM或委外BOM数据
        /// </summary>
        public Dictionary<DynamicObject, List<DynamicObject>> PPBomData { get; set; }
        /// <summary>
        /// 单据元数据Id
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// 操作选项
        /// </summary>
        private OperateOption reserveOption { get; set; }
        /// <summary>
        /// 预留类型：0强制预留 1建议预留
        /// </summary>
        public string LinkEntryType { get; set; }
        /// <summary>
        /// 生产BOM、委外BOM单据元数据
        /// </summary>
        public virtual FormMetadata PPBomMetaData
        {
            get
            {
                // Loaded on first access and then reused; if the load does not yield a
                // FormMetadata, the field stays null and the next read tries again.
                if (prdPPbomMeta == null)
                {
                    prdPPbomMeta = AppServiceContext.MetadataService.Load(Ctx, FormId, true) as FormMetadata;
                }
                return prdPPbomMeta;
            }
        }
        /// <summary>
        /// 需求计算单据元数据
        /// </summary>
        public virtual FormMetadata MrpCalBillMeta
        {
            get
            {
                if (mrpCalBillMeta == null)
                {
                    // Same lazy load, for the MRP calculation bill whose FDemandEntity entry type
                    // is used to build the demand rows.
                    mrpCalBillMeta = AppServiceContext.MetadataService.Load(Ctx, "PLN_MRPCALCBILL", true) as FormMetadata;
                }
                return mrpCalBillMeta;
            }
        }
        /// <summary>
        /// 预留关系单据元数据
        /// </summary>
        public virtual FormMetadata LinkMeta
        {
            get
            {
                if (linkMeta == null)
                {
                    // Reserve-link metadata; its object type is used both to create new link
                    // headers and to load existing links by ID.
                    linkMeta = AppServiceContext.MetadataService.Load(Ctx, "PLN_RESERVELINK", true) as FormMetadata;
                }
                return linkMeta;
            }
        }
        /// <summary>
        /// 预留数据服务
        /// </summary>
        public ReserveDataService LinkDataService { get; set; }
        /// <summary>
        /// 父需求单据信息（prdPPbom Id，FRelatedFormId_Id+FRelatedInterId+FRelatedEntryId）
        /// </summary>
        public Dictionary<string, OriBillInfo> ParentInfo { get; set; }
        /// <summary>
        /// MRP计算需求反写字段值
        /// </summary>
        public List<FieldMapHandle> PPBomDemandFieldMapHandles { get; set; }
        #endregion


        /// <summary>
        /// Only stores its inputs and creates the reserve data service; no metadata or data is
        /// loaded until CreateLinkResult runs.
        /// </summary>
        public AbsPPBomCreateLinkAction(Context ctx, string formId, Dictionary<DynamicObject, List<DynamicObject>> ppbomInfo, OperateOption option)
        {
            Ctx = ctx;
            PPBomData = ppbomInfo;
            FormId = formId;
            LinkDataService = new ReserveDataService(ctx);
            reserveOption = option;
            // A missing option is replaced by an empty one, so the TryGetVariableValue calls in
            // CreateLinkResult never meet null and fall back to their defaults.
            if (reserveOption == null)
            {
                reserveOption = OperateOption.Create();
            }
        }
        /// <summary>
        /// 设置字段与BOM字段映射处理
        /// </summary>
        public void SetFieldMapHandles()
        {
            // The handles are built once per instance; later calls return at once and keep the
            // first mapping.
            if (this.PPBomDemandFieldMapHandles != null) { return; }
            // Loads the data-policy object named by the subclass's policy ID from the
            // MRP_DATAPOLICY form.
            DynamicObject ppbomDemandLinkDataMap = MFGBillFieldLinkUtil.LoadDataMapObjectById(this.Ctx, "MRP_DATAPOLICY", this.PPBOMDemandDataPolicyId.ToString());
            DynamicObject ppbomDemandLinkDataMapClone = OrmUtils.Clone(ppbomDemandLinkDataMap, false, true) as DynamicObject;
            DynamicObjectCollection plBomDemandLinkEntityColl = ppbomDemandLinkDataMapClone["LinkEntity"] as DynamicObjectCollection;
            // Rows whose MapType is "2" are dropped from the clone's LinkEntity collection before
            // the handles are built, so those mappings never reach demand rows. ToList
            // materialises the selection first, which lets the rows be removed from the same
            // collection during ForEach.
            plBomDemandLinkEntityColl.Where(w => Convert.ToString(w["MapType"]) == "2").ToList<DynamicObject>().ForEach(p => plBomDemandLinkEntityColl.Remove(p));
            PPBomDemandFieldMapHandles = MrpDataPolicyUtil.GetFieldMappingHandle(Ctx, ppbomDemandLinkDataMapClone, false);
        }
        /// <summary>
        /// 创建结果 ， KEY:生产bom ID+Entryid，value:预留关系
        /// </summary>
        public virtual Dictionary<string, List<DynamicObject>> CreateLinkResult()
        {
            // Keyed by the demand key FormId||InterId||EntryId that CreateLinkByPPbomDemand builds
            // per demand row; an empty BOM set returns this empty dictionary without any database
            // work.
            Dictionary<string, List<DynamicObject>> result = new Dictionary<string, List<DynamicObject>>();

            if (ListUtils.IsEmpty(PPBomData)) { return result; }
            ///构造BillInfo参数
            List<OriBillInfo> allBillInfo = new List<OriBillInfo>();
            // The bill list holds every BOM entry as a demand and every parent bill, so the later
            // query finds links where a BOM entry is the demand and links where a parent bill is
            // the supply.
            allBillInfo.AddRange(GetDemandBillInfo());
            // Stored on the instance because CreateLinkByPPbomDemand looks up each demand's parent
            // bill in it.
            ParentInfo = GetParentBillInfo();
            allBillInfo.AddRange(ParentInfo.Select(p => p.Value));

            List<DynamicObject> lstDemandData = new List<DynamicObject>();
            #region 查询当前可能涉及到的所有预留关系
            List<DynamicObject> allReserveLink = null;
            string linkTypeValue = string.Empty;
            // Without an explicit link type, the default enum value's numeric form, "0", is used;
            // this value is stamped onto every supply entry InitReserveLinkEntryData creates.
            if (!this.reserveOption.TryGetVariableValue<string>(AbsPPBomCreateLinkAction.CONST_PARAM_CreateLinkEntryType, out linkTypeValue))
            {
                linkTypeValue = default(IxbeNo.Core.MFG.EnumConst.Enums.PLN_ReserveModel.Enu_ReserveBuildType).ToString("D");
            }
            this.LinkEntryType = linkTypeValue;
            // A caller may pass already loaded links under AllReserveLink, which skips the
            // temp-table query in GetAllLinkByBillInfo.
            if (!this.reserveOption.TryGetVariableValue<List<DynamicObject>>(AbsPPBomCreateLinkAction.CONST_PARAM_AllReserveLink, out allReserveLink))
            {
                allReserveLink = GetAllLinkByBillInfo(allBillInfo);
            }
            // All links are wrapped once and indexed; CreateLinkByPPbomDemand reads the cache by
            // supply key to find the parent's reservations and by demand key to find links the
            // demand already holds.
            ReserveLinkCacheManage linkCache = new ReserveLinkCacheManage(allReserveLink.Select(p => new ReserveLinkView(p)).ToList());
            #endregion
            #region 生成需求及预留关系
            //生成预留关系数据
            SetFieldMapHandles();
            // Demand rows are instances of the MRP calculation bill's FDemandEntity entry, so the
            // policy field mappings and the MrpCalcBillView.DemandData view can be applied to
            // them.
            DynamicObjectType demandType = this.MrpCalBillMeta.BusinessInfo.GetEntryEntity("FDemandEntity").DynamicObjectType;

            //按PPbom分类生产需求及预留
            foreach (var data in PPBomData)
            {
                // Each BOM header with its entries is handled separately; links are created,
                // rewritten or released inside this call.
                Dictionary<string, List<DynamicObject>> nData = this.CreateLinkByPPbomDemand(data.Key, data.Value, demandType, linkCache);
                foreach (var item in nData)
                {
                    // Dictionary.Add throws on a repeated key, so one BOM entry must not appear
                    // under two headers.
                    result.Add(item.Key, item.Value);
                    // Collects the link objects of every demand; they are passed to
                    // UpdateReserveLinkIntField at the end.
                    lstDemandData.AddRange(item.Value);
                }
            }
            #endregion

            Dictionary<string, List<DynamicObject>> matchSupplyData = null;
            // Supply matching only happens when the operate option carries supply rows keyed the
            // same way as result.
            if (this.reserveOption.TryGetVariableValue<Dictionary<string, List<DynamicObject>>>(AbsPPBomCreateLinkAction.CONST_PARAM_MatchSuppyData, out matchSupplyData))
            {
                ///外部业务单据传入供应
                MatchLinksSupplyData(result, matchSupplyData);

                #region 计算源头单据优先级
                foreach (var item in result.Values)
                {
                    foreach (var link in item)
                    {
                        string parentBillFormId = Convert.ToString(link["SrcFormID_Id"]);
                        // Each link gets the demand priority of its source form from
                        // MrpDSDataUtil, and MegerReserveLinkEntry is then applied to the link
                        // with its newly added supply entries.
                        link["SrcFomIdPriority"] = MrpDSDataUtil.GetDemandPriority(parentBillFormId);
                        ReserveLinkExtend.MegerReserveLinkEntry(link);
                    }
                }
                #endregion
            }

            #region 更新单据源参数字段

            // Runs whether or not supply was matched, over every link in the result.
            this.LinkDataService.UpdateReserveLinkIntField(lstDemandData);

            #endregion
            return result;
        }
        /// <summary>
        /// 匹配预留关系及供应数据
        /// </summary>
        /// <param name="dicSupplyData">库存数据按需求KEY分组</param>
        public virtual void MatchLinksSupplyData(Dictionary<string, List<DynamicObject>> dicLinks, Dictionary<string, List<DynamicObject>> dicSupplyData)
        {
            // Nothing is matched when either side is empty.
            if (ListUtils.IsEmpty(dicLinks) || ListUtils.IsEmpty(dicSupplyData))
            {
                return;
            }
            foreach (var item in dicLinks)
            {
                List<DynamicObject> searchStoreData = null;
                // Links and supply rows are paired by the same demand key; links whose key has no
                // supply rows are left as they are.
                if (dicSupplyData.TryGetValue(item.Key, out searchStoreData))
                {
                    this.MatchLinkSupply(item.Key, item.Value, searchStoreData);
                }
            }
        }
        private void MatchLinkSupply(string ppbomKey, List<DynamicObject> links, List<DynamicObject> supplyData)
        {
            // Stops early if no supply row has a positive BaseSupplyQty.
            if (!supplyData.Any(p => p.GetDynamicValue<decimal>("BaseSupplyQty", 0) > 0))
            {
                return;
            }
            // Links with higher source-form priority are served first, and among equal priority
            // the larger demand goes first.
            List<DynamicObject> sortLinks = links.OrderByDescending(p => p.GetDynamicValue<long>("SrcFomIdPriority", 0))
                          .ThenByDescending(d => d.GetDynamicValue<decimal>("BaseDemandQty", 0)).ToList();
            decimal demandQty = 0;
            DynamicObjectCollection reserveLinkEntryData;
            decimal hasLinkQty;
            decimal tempRemainQty;
            foreach (DynamicObject linkData in sortLinks)
            {
                demandQty = linkData.GetDynamicValue<decimal>("BaseDemandQty", 0);
                reserveLinkEntryData = linkData["Entity"] as DynamicObjectCollection;
                // Quantity already covered by existing supply entries is subtracted, and a fully
                // covered link is skipped; demand 10 with entries of 2 and 1 leaves 7 to fill.
                hasLinkQty = reserveLinkEntryData.Sum(p => p.GetDynamicValue<decimal>("BaseSupplyQty", 0));
                tempRemainQty = demandQty - hasLinkQty;
                if (tempRemainQty <= 0)
                {
                    continue;
                }
                foreach (var data in supplyData)
                {
                    MrpCalcBillView.SupplyData supplyRowView = new MrpCalcBillView.SupplyData(data);
                    decimal supplyQty = supplyRowView.BaseSupplyQty;
                    if (supplyQty <= 0)
                    {
                        continue;
                    }
                    decimal tmpLinkQty = 0;
                    // Each supply row gives the smaller of the remainder and its own quantity:
                    // with 7 remaining and rows of 5 and 4, the first gives 5, leaving 2, and the
                    // second gives 2, after which the loop breaks.
                    if (tempRemainQty >= supplyQty)
                    {
                        //供应不够,全部分配,
                        tmpLinkQty = supplyQty;
                        tempRemainQty -= supplyQty;
                    }
                    else
                    {
                        //供应够了
                        tmpLinkQty = tempRemainQty;
                        tempRemainQty = 0;
                    }
                    // One new supply entry is added for each contributing row, so two rows give
                    // two entries on the link.
                    this.InitReserveLinkEntryData(linkData, supplyRowView, reserveLinkEntryData, tmpLinkQty);
                    if (tempRemainQty <= 0)
                    {
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 初始化预留单分录信息
        /// </summary>
        /// <param name="linkData"></param>
        /// <param name="supplyRowView"></param>
        /// <param name="reserveLinkEntryData"></param>
        /// <param name="dLinkQty"></param>
        private void InitReserveLinkEntryData(DynamicObject linkData, MrpCalcBillView.SupplyData supplyRowView, DynamicObjectCollection reserveLinkEntryData, decimal dLinkQty)
        {
            // The entry is created from the collection's own item type and added before its fields
            // are filled, so it belongs to the link while the values are set afterwards.
            ReserveLinkView.Entity rowEntryRow = (ReserveLinkView.Entity)(reserveLinkEntryData.DynamicCollectionItemPropertyType.CreateInstance() as DynamicObject);
            reserveLinkEntryData.Add((DynamicObject)rowEntryRow);
            rowEntryRow.SupplyFormID_Id = supplyRowView.RelationFormId_Id;
            rowEntryRow.SupplyInterID = supplyRowView.RelationInterId;
            rowEntryRow.SupplyEntryID = supplyRowView.RelationEntryId;
            rowEntryRow.SupplyBillNO = supplyRowView.RelationBillNo;
            rowEntryRow.BaseSupplyQty = 0;
            // LinkType comes from LinkEntryType, which CreateLinkResult sets from the option or
            // its default.
            rowEntryRow.LinkType = this.LinkEntryType;
            rowEntryRow.BaseSupplyUnitID_Id = supplyRowView.BaseUnitID_Id;
            rowEntryRow.SupplyEntityKey = supplyRowView.RelationEntityKey;
            rowEntryRow.SupplyDate = supplyRowView.SupplyDate;
            rowEntryRow.SupplyMaterialID_Id = supplyRowView.MaterialId_Id;
            rowEntryRow.SupplyOrgId_Id = supplyRowView.SupplyOrgId_Id;
            rowEntryRow.SupplyPriority = supplyRowView.Priority;
            rowEntryRow.SupplyPriority = (long)this.LinkDataService.GetSupplyPriority(rowEntryRow.SupplyFormID_Id);
            rowEntryRow.SupplyStockID_Id = supplyRowView.StockId_Id;
            rowEntryRow.SupplyStockLocID_Id = supplyRowView.StockLocId_Id;
            rowEntryRow.SupplyLot_Id = supplyRowView.Lot_Id;
            rowEntryRow.SupplyLot_Text = supplyRowView.Lot_Text;
            rowEntryRow.SupplyMtoNO = supplyRowView.MtoNo;
            rowEntryRow.SupplyBomID_Id = supplyRowView.BomId_Id;
            rowEntryRow.SupplyAuxpropID_Id = supplyRowView.AuxPropId_Id;

            // A yield rate of 0 is stored as 100, the same rule GetParentExpandNeedQty applies.
            rowEntryRow.YieldRate = supplyRowView.YieldRate == 0 ? 100 : supplyRowView.YieldRate;
            // A fixed remark marks supply entries created by this matching.
            rowEntryRow.DataEntity["SupplyRemarks"] = "PPBomCreateLinkAction";
            // The entry quantity, reset to 0 above, receives the linked amount, and the supply
            // view is reduced by the same amount.
            rowEntryRow.BaseSupplyQty += dLinkQty;
            supplyRowView.BaseSupplyQty -= dLinkQty;
        }

        /// <summary>
        /// 按需求生成预留关系数据
        /// </summary>
        /// <param name="ppbomData">生产BOM、委外BOM数据</param>
        /// <param name="lstPPBomEntry">生产BOM、委外订单或委外BOM分录</param>
        /// <returns>需求行ID，预留关系数据</returns>
        public Dictionary<string, List<DynamicObject>> CreateLinkByPPbomDemand(DynamicObject ppbomData, List<DynamicObject> lstPPBomEntry, DynamicObjectType demandType, ReserveLinkCacheManage linkCache)
        {
            // One list of links per demand key of this header's entries.
            Dictionary<string, List<DynamicObject>> dicPpbomDemandLink = new Dictionary<string, List<DynamicObject>>();
            // Existing links that get no share here; their entries are released after all demand
            // rows are handled.
            List<ReserveLinkView> noReserveEntryNewLink = new List<ReserveLinkView>();
            // Demand rows are built from the BOM entries, then their referenced objects are loaded
            // so properties such as BaseUnitID and its Precision can be read in
            // GetParentExpandNeedQty.
            List<DynamicObject> ppbomDemandColl = this.CreateDemandByPPBomEntry(lstPPBomEntry, demandType);
            //加载下级，受益...
            AppServiceContext.DBService.LoadReferenceObject(Ctx, ppbomDemandColl.ToArray(), demandType, true);
            // Demand, parent and source keys all use this FormId||InterId||EntryId pattern, so
            // they line up with the keys in linkCache and in the supply-data dictionary.
            string keyFormat = "{0}||{1}||{2}";
            #region 产生需求与预留关系。
            foreach (var dataItem in ppbomDemandColl)
            {
                MrpCalcBillView.DemandData demandRowView = (MrpCalcBillView.DemandData)dataItem;
                string demandDataKey = string.Format(keyFormat, demandRowView.RelationFormId_Id, demandRowView.RelationInterId, demandRowView.RelationEntryId);
                List<DynamicObject> lstNewReserveLinkData = new List<DynamicObject>();
                // Registered before processing, so a demand that ends with no link still appears
                // with an empty list.
                dicPpbomDemandLink[demandDataKey] = lstNewReserveLinkData;
                //需要处理的预留关系信息  
                List<SupplyRowInfo> needDealReserveLinks = new List<SupplyRowInfo>();
                //根据PPbom的父单据，找到生成父单据时生成预留关系
                var parentBill = ParentInfo[demandRowView.RelationInterId];
                // The parent bill is found by the demand's RelationInterId; the dictionary indexer
                // throws if the subclass gave no entry for it. The parent key is then used as a
                // supply key to find reserve entries in which the parent bill is the supply.
                string parentKey = string.Format(keyFormat, parentBill.FormID, parentBill.InterID, parentBill.EntryID);
                if (linkCache.ReserveDataGbSupplyInfos.TryGetValue(parentKey, out List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> parentReserveLinks))
                {
                    foreach (var reserveLink in parentReserveLinks)
                    {
                        // Each parent reserve entry becomes a SupplyRowInfo: the source demand
                        // comes from the link header, while quantity, yield rate and link type
                        // come from the entry.
                        SupplyRowInfo demandInfo = new SupplyRowInfo
                        {
                            SrcDemandInfo = new OriBillInfo(reserveLink.Value.SrcFormID_Id, reserveLink.Value.SrcInterID, reserveLink.Value.SrcEntryID)
                            {
                                BillNo = reserveLink.Value.SrcBillNo
                            },
                            BaseQty = Convert.ToDecimal(reserveLink.Key.BaseSupplyQty),
                            YieldRate = Convert.ToDecimal(reserveLink.Key.YieldRate),
                            LinkType = Convert.ToString(reserveLink.Key.LinkType)
                        };
                        needDealReserveLinks.Add(demandInfo);
                    }
                    // Entries that trace back to the same source demand are merged into one, with
                    // their quantities summed.
                    needDealReserveLinks = this.GroupBySameDemand(needDealReserveLinks);
                }
                // The component quantity still to be shared out, reduced as each link takes its
                // part.
                decimal allDemandQty = demandRowView.BaseOrderQty;
                //既存预留数据
                List<ReserveLinkView> lstReserveLinkView = new List<ReserveLinkView>();
                linkCache.ReserveLinkDemandGroups.TryGetValue(demandDataKey, out lstReserveLinkView);
                // TryGetValue leaves null when the demand has no existing links, so an empty list
                // is used instead.
                if (lstReserveLinkView == null)
                {
                    lstReserveLinkView = new List<ReserveLinkView>();
                }
                // With inherited parent reservations, shares follow their sources; without them,
                // the whole demand goes on one link without a source.
                if (!ListUtils.IsEmpty(needDealReserveLinks))
                {
                    // The part of the converted parent quantity that exceeds the demand; it is
                    // taken off later shares so the links do not add up to more than the demand.
                    decimal waitExpandQty = 0;
                    if (demandRowView.RelationFormId_Id == "PRD_PPBOM"
                        || demandRowView.RelationFormId_Id == "SUB_PPBOM")
                    {
                        // Example: parent reservations of 100 converted with numerator 1,
                        // denominator 1 and fixed scrap 2 give 102 against an order quantity of
                        // 100, so 2 waits to be deducted. Only the first inherited row's yield
                        // rate is used for this total.
                        decimal parentBillActQty = needDealReserveLinks.Sum(p => p.BaseQty);
                        decimal parentBillYieldRate = needDealReserveLinks.First().YieldRate;
                        decimal parentBillNeedQty = this.GetParentExpandNeedQty(this.Ctx, demandRowView, parentBillActQty, parentBillYieldRate);
                        if (parentBillNeedQty > allDemandQty)
                        {
                            waitExpandQty = parentBillNeedQty - allDemandQty;
                        }
                    }
                    //排序写在前面
                    if (lstReserveLinkView.Count > 1)
                    {
                        // Existing links are ordered by source priority, then Priority, both
                        // descending, so the most important ones are matched to inherited
                        // reservations first.
                        lstReserveLinkView.Sort("SrcFomIdPriority DESC ,Priority DESC");
                    }
                    // Inherited rows indexed by source demand key; after GroupBySameDemand each
                    // key holds one row, which FirstOrDefault picks.
                    IGrouping<string, SupplyRowInfo>[] lstSrcBillReserveLinks = needDealReserveLinks.GroupBy(g => $"{g.SrcDemandInfo.FormID}||{g.SrcDemandInfo.InterID}||{g.SrcDemandInfo.EntryID}").ToArray();
                    Dictionary<string, IGrouping<string, SupplyRowInfo>> groupDicSrcBills = lstSrcBillReserveLinks.ToDictionary(k => k.Key, v => v);
                    // Counts links handled so far; only the first handled link carries the
                    // demand's fixed scrap.
                    int iReserveLinkLoop = 0;
                    //接下来，预留单的第一行会复制一份需求行，用父单据源头单据的，如果有旧的预留行，则用旧的预留行替换第一行
                    foreach (var link in lstReserveLinkView)
                    {
                        string srcKey = $"{link.SrcFormID_Id}||{link.SrcInterID}||{link.SrcEntryID}";
                        // Once the demand is fully shared, every further existing link goes to the
                        // release list.
                        if (allDemandQty <= 0)
                        {
                            noReserveEntryNewLink.Add((ReserveLinkView)link.DataEntity);
                            continue;
                        }
                        // Starts as the link's current quantity; whatever ends in assignQty is
                        // taken off allDemandQty after the link is handled.
                        decimal assignQty = link.BaseDemandQty;//待分配的数量
                        SupplyRowInfo entryLinkLeft = null;
                        // A link without a source takes the first inherited row still waiting; a
                        // link with a source takes only the inherited row of that same source.
                        if (string.IsNullOrWhiteSpace(link.SrcFormID_Id))
                        {
                            entryLinkLeft = needDealReserveLinks.FirstOrDefault();
                        }
                        else
                        {
                            IGrouping<string, SupplyRowInfo> lstSrcBills = null;
                            groupDicSrcBills.TryGetValue(srcKey, out lstSrcBills);
                            entryLinkLeft = ListUtils.IsEmpty(lstSrcBills) ? null : lstSrcBills.FirstOrDefault();
                        }
                        if (entryLinkLeft!=null)
                        {
                            // Removed from the waiting list so the loop after this one does not
                            // create a second link for the same row.
                            needDealReserveLinks.Remove(entryLinkLeft);
                            decimal fixScrapQty = 0;
                            //按比例装配、定量装配该字段值为0 ，非按比例装配、定量装配，且是预留单第一行，则为需求的损耗
                            if (iReserveLinkLoop > 0)
                            {
                                fixScrapQty = 0;
                            }
                            else
                            {
                                fixScrapQty = demandRowView.BaseFixScrapQty;
                            }
                            decimal expendNeedQty = 0;
                            //因件所获得父件的实际数值
                            expendNeedQty = this.GetParentExpandNeedQty(this.Ctx, demandRowView, entryLinkLeft.BaseQty, entryLinkLeft.YieldRate, fixScrapQty);
                            decimal thisNeedDemand = link.BaseDemandQty;
                            //本次分配的需求量=本行供应*需求BOM用量/可用/工序产出率
                            //BM需求数量12 父件100，需求量12 ，需求我用量1 12/1（母件非按比例装配 用量是1）
                            if (thisNeedDemand >= expendNeedQty || expendNeedQty == demandRowView.BaseOrderQty)
                            {
                                // When the link asks for at least the converted amount, or the
                                // converted amount equals the whole order quantity, the link takes
                                // exactly the converted amount.
                                thisNeedDemand = expendNeedQty;
                                expendNeedQty = 0;
                            }
                            else
                            {
                                // Otherwise the link keeps its own quantity and the surplus of the
                                // converted amount, after paying off waitExpandQty, is added on
                                // top; link 8, converted 12, waiting 2 gives a surplus of 4, minus
                                // 2, so a share of 10 with nothing left waiting.
                                expendNeedQty -= thisNeedDemand;
                                //有因为我的扩展产生的实际
                                if (expendNeedQty >= waitExpandQty)
                                {
                                    expendNeedQty -= waitExpandQty;
                                    thisNeedDemand += expendNeedQty;
                                    waitExpandQty = 0;
                                }
                                else
                                {
                                    // When the surplus is smaller than the waiting amount, the
                                    // link keeps its own quantity and the waiting amount shrinks
                                    // by the surplus.
                                    waitExpandQty -= expendNeedQty;
                                    expendNeedQty = 0;
                                }

                            }

                            assignQty = thisNeedDemand;
                            // No link may take more than the demand still open.
                            if (assignQty > allDemandQty)
                            {
                                assignQty = allDemandQty;
                            }
                            // A positive share rewrites the link's quantity, fixed scrap and
                            // source fields to the inherited source; with a zero share the link
                            // keeps its quantity if it still fits, otherwise it is cut to what
                            // remains.
                            if (assignQty > 0)
                            {
                                link.BaseFixScrapQty = fixScrapQty;
                                link.BaseDemandQty = assignQty;
                                link.SrcBillNo = entryLinkLeft.SrcDemandInfo.BillNo;
                                link.SrcEntryID = entryLinkLeft.SrcDemandInfo.EntryID;
                                link.SrcFormID_Id = entryLinkLeft.SrcDemandInfo.FormID;
                                link.SrcInterID = entryLinkLeft.SrcDemandInfo.InterID;
                            }
                            else if (allDemandQty >= link.BaseDemandQty)
                            {
                                assignQty = link.BaseDemandQty;
                            }
                            else
                            {
                                assignQty = link.BaseDemandQty = allDemandQty;//link.BaseDemandQty更新为新值
                            }
                            // Every matched link is kept with this demand rather than released.
                            lstNewReserveLinkData.Add(link.DataEntity);
                        }
                        else
                        {
                            // A link with no matching inherited row takes nothing and is released.
                            assignQty = 0;
                            noReserveEntryNewLink.Add(link);
                        }
                        allDemandQty = allDemandQty - assignQty;

                        iReserveLinkLoop++;
                    }
                    //若预留未全部处理，由预留生成的预留单
                    if (!ListUtils.IsEmpty(needDealReserveLinks) && allDemandQty > 0)
                    {
                        // Inherited rows that no existing link took become new links, as long as
                        // demand remains.
                        decimal fixScrapQty = 0;
                        //BM需求数量12  需求量11 
                        foreach (var link in needDealReserveLinks)
                        {
                            if (allDemandQty <= 0)
                            {
                                break;
                            }
                            //按比例装配、定量装配该字段值为0 ，非按比例装配、定量装配，且是预留单第一行，则为需求的损耗
                            if (iReserveLinkLoop > 0)
                            {
                                fixScrapQty = 0;
                            }
                            else
                            {
                                fixScrapQty = demandRowView.BaseFixScrapQty;
                            }
                            // New link header copied from the demand row; its quantity and source
                            // are filled below.
                            ReserveLinkView reserveLinkData = (ReserveLinkView)this.CreateReserveLinkDemand(this.Ctx, demandRowView);
                            decimal expendNeedQty = 0;
                            //因件所获得父件的实际数值
                            expendNeedQty = this.GetParentExpandNeedQty(this.Ctx, demandRowView, link.BaseQty, link.YieldRate, fixScrapQty);
                            // The waiting amount is paid off before anything is assigned, so a row
                            // whose converted quantity is fully absorbed creates no link.
                            if (expendNeedQty >= waitExpandQty)
                            {
                                expendNeedQty -= waitExpandQty;
                                waitExpandQty = 0;
                            }
                            else
                            {
                                waitExpandQty -= expendNeedQty;
                                expendNeedQty = 0;
                            }
                            if (expendNeedQty <= 0)
                            {
                                continue;
                            }
                            if (expendNeedQty > allDemandQty)
                            {
                                expendNeedQty = allDemandQty;
                            }
                            reserveLinkData.BaseFixScrapQty = fixScrapQty;
                            reserveLinkData.BaseDemandQty = expendNeedQty;
                            reserveLinkData.SrcBillNo = link.SrcDemandInfo.BillNo;
                            reserveLinkData.SrcEntryID = link.SrcDemandInfo.EntryID;
                            reserveLinkData.SrcFormID_Id = link.SrcDemandInfo.FormID;
                            reserveLinkData.SrcInterID = link.SrcDemandInfo.InterID;
                            lstNewReserveLinkData.Add(reserveLinkData.DataEntity);
                            // As in the loop above, this share is capped at allDemandQty, so
                            // the last new link cannot overshoot the remainder.
                            allDemandQty -= expendNeedQty;
                            // The counter runs across both loops, so a link created here has fixed
                            // scrap only if no link was handled before it.
                            iReserveLinkLoop++;
                        }
                    }
                }
                else//若上游没有满足，生成的数据
                {
                    //预留数据没有填写源头，取一个没有源头，这样调用预留时相同需求的数据会放在一个预留单上。
                    ReserveLinkView srcBillNoEmptyLink = null;
                    // With nothing inherited, one existing link without a source is kept and all
                    // other existing links are released, so the demand sits on a single
                    // source-less link.
                    if (!ListUtils.IsEmpty(lstReserveLinkView))
                    {
                        srcBillNoEmptyLink = lstReserveLinkView.Where(p => string.IsNullOrWhiteSpace(p.SrcFormID_Id)).FirstOrDefault();
                        foreach (var link in lstReserveLinkView)
                        {
                            if (srcBillNoEmptyLink != null && link.Equals(srcBillNoEmptyLink))
                            {
                                continue;
                            }
                            noReserveEntryNewLink.Add(link);
                        }
                    }
                    if (srcBillNoEmptyLink == null)
                    {
                        // If no such link exists, a new one is created from the demand row.
                        srcBillNoEmptyLink = (ReserveLinkView)this.CreateReserveLinkDemand(this.Ctx, demandRowView);
                    }
                    // The kept link takes the whole demand and its BOM factors are refreshed from
                    // the demand row; allDemandQty becomes zero, so the remainder block below is
                    // skipped.
                    srcBillNoEmptyLink.BaseDemandQty = allDemandQty;
                    allDemandQty = 0;
                    srcBillNoEmptyLink.BaseNumerator = demandRowView.BaseNumerator;
                    srcBillNoEmptyLink.BaseDenominator = demandRowView.BaseDenominator;
                    srcBillNoEmptyLink.BaseFixScrapQty = demandRowView.BaseFixScrapQty;
                    srcBillNoEmptyLink.ScrapRate = demandRowView.ScrapRate;
                    srcBillNoEmptyLink.DosageType = demandRowView.DosageType;
                    srcBillNoEmptyLink.SupRate = demandRowView.SupRate;
                    srcBillNoEmptyLink.ReserveType = demandRowView.ReserveType;
                    srcBillNoEmptyLink.Priority = demandRowView.Priority;
                    lstNewReserveLinkData.Add(srcBillNoEmptyLink.DataEntity);
                }
                //仍然有数据未分配，生成一个没有源头单据的预留单
                if (allDemandQty > 0)
                {
                    // Demand left after the inherited shares goes here; demand 12 with inherited
                    // shares of 10 leaves a link of 2.
                    ReserveLinkView dItemNoScrBillNo = (ReserveLinkView)this.CreateReserveLinkDemand(this.Ctx, demandRowView);
                    dItemNoScrBillNo.BaseDemandQty = allDemandQty;
                    allDemandQty = 0;
                    dItemNoScrBillNo.BaseNumerator = demandRowView.BaseNumerator;
                    dItemNoScrBillNo.BaseDenominator = demandRowView.BaseDenominator;
                    // Fixed scrap goes on this link only when it is the demand's only link, so the
                    // scrap is counted once.
                    dItemNoScrBillNo.BaseFixScrapQty = lstNewReserveLinkData.Count > 0 ? 0 : demandRowView.BaseFixScrapQty;
                    dItemNoScrBillNo.ScrapRate = demandRowView.ScrapRate;
                    dItemNoScrBillNo.DosageType = demandRowView.DosageType;
                    dItemNoScrBillNo.SupRate = demandRowView.SupRate;
                    dItemNoScrBillNo.ReserveType = demandRowView.ReserveType;
                    dItemNoScrBillNo.Priority = demandRowView.Priority;
                    lstNewReserveLinkData.Add(dItemNoScrBillNo.DataEntity);
                }
                //处理每笔记录的供应关系
                if (ListUtils.IsEmpty(lstNewReserveLinkData))
                {
                    continue;
                }
                // Each kept or new link has its supply entries trimmed to its demand quantity.
                foreach (var data in lstNewReserveLinkData)
                {
                    this.ReSetLinkSupply((ReserveLinkView)data);
                }
            }
            #endregion
            //删除没有使用到的预留单
            if (!ListUtils.IsEmpty(noReserveEntryNewLink))
            {
                // One release row per entry of each unused link; a link without entries adds none,
                // and the service is not called when no rows result.
                var lstDelLink = GetDelRerverveLinkEntryInfo(noReserveEntryNewLink);
                if (!ListUtils.IsEmpty(lstDelLink))
                {
                    IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs.ReserveArgs<ReleaseRowInfo> args = new IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs.ReserveArgs<ReleaseRowInfo>();
                    args.SelectRows = lstDelLink;
                    // Released with a new empty operate option, not the one passed to this class.
                    AppServiceContext.GetService<IReserveLinkService>().ReleaseReserveLink(Ctx, args, OperateOption.Create());
                }
            }

            return dicPpbomDemandLink;
        }
        /// <summary>
        /// 组织删除预留单分录信息
        /// </summary>
        /// <param name="lstDelLink"></param>
        /// <returns></returns>
        private List<ReleaseRowInfo> GetDelRerverveLinkEntryInfo(List<ReserveLinkView> lstDelLink)
        {
            // Builds release rows as (PLN_RESERVELINK, link ID, entry ID), one per supply entry;
            // each item is rewrapped from its data object before its entries are read.
            List<ReleaseRowInfo> lstEntryRow = new List<ReleaseRowInfo>();
            if (!ListUtils.IsEmpty(lstDelLink))
            {
                foreach (var item in lstDelLink)
                {
                    ReserveLinkView data = new ReserveLinkView((DynamicObject)item);
                    foreach (var entry in data.EntityList)
                    {
                        lstEntryRow.Add(new ReleaseRowInfo("PLN_RESERVELINK", data.Id.ToString(), entry.Id.ToString()));
                    }
                }
            }
            return lstEntryRow;
        }
        private void ReSetLinkSupply(ReserveLinkView link)
        {

            // Only when the entries supply more than the link now demands is anything changed.
            decimal demandSupplyQty = link.EntityList.Sum(p => p.BaseSupplyQty);
            List<ReserveLinkView.Entity> realReserve = new List<ReserveLinkView.Entity>();
            if (demandSupplyQty > link.BaseDemandQty)
            {
                // The surplus is taken from entries in order, and emptied or non-positive entries
                // are removed afterwards because the collection cannot change while enumerated.
                // Example: demand 4, entries 3 and 5: the surplus of 4 empties the first (1 still
                // owed), the second becomes 4, and the first is removed.
                decimal needSupply = demandSupplyQty - link.BaseDemandQty;
                foreach (var item in link.EntityList)
                {
                    if (item.BaseSupplyQty <= 0)
                    {
                        realReserve.Add(item);
                        continue;
                    }
                    else if (item.BaseSupplyQty > needSupply)
                    {
                        item.BaseSupplyQty = item.BaseSupplyQty - needSupply;
                        needSupply = 0;
                    }
                    else
                    {
                        needSupply -= item.BaseSupplyQty;
                        item.BaseSupplyQty = 0;
                        realReserve.Add(item);
                    }
                }
                if (!ListUtils.IsEmpty(realReserve))
                {
                    foreach (var item in realReserve)
                    {
                        link.EntityList.Remove(item);
                    }
                }
            }
        }
        /// <summary>
        /// 根据父件的实际数量，求出需求的数值
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="parentBillReserveInfo"></param>
        /// <param name="demandQty"></param>
        /// <returns></returns>
        private Dictionary<SupplyRowInfo, decimal> CalcDemandQtyByParentQty(MrpCalcBillView.DemandData demandRowView, List<SupplyRowInfo> parentBillReserveInfo, decimal demandQty)
        {
            // Returns each parent reservation's share of demandQty; an empty input gives an empty
            // dictionary.
            Dictionary<SupplyRowInfo, decimal> dicAssignInfo = new Dictionary<SupplyRowInfo, decimal>();
            if (ListUtils.IsEmpty(parentBillReserveInfo))
            {
                return dicAssignInfo;
            }
            decimal leftQty = demandQty;
            decimal parentExpend = 0;
            #region 母件损耗产生的影响,计算重新加入
            if (demandRowView.RelationFormId_Id == "PRD_PPBOM"
                || demandRowView.RelationFormId_Id == "SUB_PPBOM")
            {
                // For PRD_PPBOM and SUB_PPBOM demands, the amount by which the converted parent
                // total exceeds demandQty is set aside in parentExpend and deducted from the first
                // shares.
                decimal parentBillActQty = parentBillReserveInfo.Sum(p => p.BaseQty);
                decimal parentBillYieldRate = parentBillReserveInfo.First().YieldRate;
                decimal parentBillNeedQty = this.GetParentExpandNeedQty(this.Ctx, demandRowView, parentBillActQty, parentBillYieldRate);
                if (parentBillNeedQty > leftQty)
                {
                    //差额部分是损耗产生的。
                    parentExpend = parentBillNeedQty - leftQty;
                }
            }
            #endregion
            decimal tmpFixScrapQty = demandRowView.BaseFixScrapQty;
            int loopIndex = 0;
            int assignCount = 0;
            foreach (var info in parentBillReserveInfo)
            {
                loopIndex++;
                if (leftQty <= 0)
                {
                    break;
                }
                // Only the first row that actually receives a share carries the fixed scrap; rows
                // given nothing do not advance assignCount.
                if (assignCount > 0)
                {
                    tmpFixScrapQty = 0;
                }
                else
                {
                    tmpFixScrapQty = demandRowView.BaseFixScrapQty;
                }
                decimal lastNeedDemand = 0;
                lastNeedDemand = this.GetParentExpandNeedQty(this.Ctx, demandRowView, info.BaseQty, info.YieldRate, tmpFixScrapQty);
                if (lastNeedDemand >= parentExpend)
                {
                    lastNeedDemand -= parentExpend;
                    parentExpend = 0;
                }
                else
                {
                    parentExpend -= lastNeedDemand;
                    lastNeedDemand = 0;
                }
                // A share equal to the remainder at the unit's precision is snapped to the exact
                // remainder, so rounding leaves no tiny leftover.
                if (MrpMathUtil.IsEqual(lastNeedDemand, leftQty, demandRowView.BaseUnitID.Precision))
                {
                    lastNeedDemand = leftQty;
                }
                // Shares are capped at the remainder and recorded per row; rows with a zero share
                // stay out of the dictionary.
                if (lastNeedDemand > 0)
                {
                    if (leftQty < lastNeedDemand)
                    {
                        lastNeedDemand = leftQty;
                    }
                    leftQty -= lastNeedDemand;
                    assignCount++;
                    dicAssignInfo[info] = lastNeedDemand;
                }
            }
            return dicAssignInfo;
        }

        /// <summary>
        /// 根据父件的实际数量折算成需求的数量
        /// </summary>
        /// <param name="demandRowView">需求数据信息</param>
        /// <param name="parentQty">父件实际获得的数量</param>
        /// <param name="yieldRate">生产工序产出率</param>
        /// <returns></returns>
        private decimal GetParentExpandNeedQty(Context ctx, MrpCalcBillView.DemandData demandRowView, decimal parentQty, decimal yieldRate)
        {
            // Uses the demand's own fixed scrap quantity.
            return GetParentExpandNeedQty(ctx, demandRowView, parentQty, yieldRate, demandRowView.BaseFixScrapQty);
        }
        /// <summary>
        /// 根据父件的实际数量折算成需求的数量
        /// </summary>
        /// <param name="demandRowView"></param>
        /// <param name="parentQty"></param>
        /// <param name="yieldRate"></param>
        /// <returns></returns>
        private decimal GetParentExpandNeedQty(Context ctx, MrpCalcBillView.DemandData demandRowView, decimal parentQty, decimal yieldRate, decimal BaseFixScrapQty)
        {
            // Component quantity = parent quantity × numerator × substitution rate / (denominator
            // × yield), adjusted for scrap, plus fixed scrap, then rounded to the base unit's
            // precision.
            decimal baseneedQty = parentQty;
            yieldRate = yieldRate == 0 ? 100 : yieldRate;
            // For the quantitative dosage type the usage does not scale with the parent: the
            // parent quantity is treated as 1 and the yield as 100.
            if (demandRowView.DosageType == ((int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMDosageType.Quantitative).ToString("D"))
            {
                baseneedQty = 1;
                yieldRate = 100;
            }
            //替代率
            decimal supRate = demandRowView.SupRate <= 0 ? 100 : demandRowView.SupRate;
            // A substitution rate of 0 or less counts as 100. The scrap rate type comes from the
            // demand organization: type 2 divides by (1 − scrap%), any other type multiplies by (1
            // + scrap%), so with the inputs shown below the other type gives 200 × 1.05 + 3 = 213.
            IxbeNo.Core.MFG.EnumConst.Enums.Enu_ScrapRateType srType = LinkDataService.GetScrapRateType(demandRowView.DemandOrgId_Id);
            // A zero denominator is reported as a business error naming the form, bill number and
            // entry sequence.
            if (demandRowView.BaseDenominator == 0)
            {
                string errMsg = string.Format(ResManager.LoadKDString("标识为{0}的单据【{1}】第{2}行分录基本单位分母为0，请检查！", "0151515153522000029388", SubSystemType.PLN, new object[0]), demandRowView.RelationFormId_Id, demandRowView.RelationBillNo, demandRowView.RelationEntrySeq);
                throw new KDBusinessException("GetParentExpandNeedQty", errMsg);
            }

            //损耗类型:未计算(基于当前非最末级),正值(吃掉需求多少？你给我的多就多给我，正值吃掉更多的需求量)
            if (srType == IxbeNo.Core.MFG.EnumConst.Enums.Enu_ScrapRateType.Enu_ScrapRateType2)
            {
                // Example: parent 100, numerator 2, denominator 1, substitution and yield 100,
                // scrap 5, fixed scrap 3 gives 200 / 0.95 + 3 = 213.526..., rounded to 213.53 at
                // precision 2.
                baseneedQty = (baseneedQty * demandRowView.BaseNumerator * supRate) / (demandRowView.BaseDenominator * yieldRate * (1 - demandRowView.ScrapRate / 100)) + BaseFixScrapQty;
            }
            else
            {
                //负值,为负值你给我的多需求我吃的多(进行损耗调整：1+损耗率，=正常量增加的值) +  mrp已经默认针对无限产能工序的扣减， 所以此处不加无限产能工序的扣减
                baseneedQty = (baseneedQty * demandRowView.BaseNumerator * supRate) / (demandRowView.BaseDenominator * yieldRate) * (1 + demandRowView.ScrapRate / 100) + BaseFixScrapQty;
            }
            // A missing base unit also raises a business error, since its precision drives the
            // rounding.
            if (ObjectUtils.IsNullOrEmpty(demandRowView.BaseUnitID))
            {
                string errMsg = string.Format(ResManager.LoadKDString("标识为{0}的单据【{1}】第{2}行分录基本单位为空，请检查！", "0151515153522000029387", SubSystemType.PLN, new object[0]), demandRowView.RelationFormId_Id, demandRowView.RelationBillNo, demandRowView.RelationEntrySeq);
                throw new KDBusinessException("GetParentExpandNeedQty", errMsg);
            }
            // Rounded with the platform's MidpointRounding mode at the base unit's precision.
            baseneedQty = MathUtil.Round(baseneedQty, (int)demandRowView.BaseUnitID.Precision, Kingdee.BOS.RoundMode.MidpointRounding);
            return baseneedQty;
        }
        /// <summary>
        /// 初始化预留关系需求数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="demandRowView"></param>
        /// <returns></returns>
        public DynamicObject CreateReserveLinkDemand(Context ctx, MrpCalcBillView.DemandData demandRowView)
        {
            // Creates a link header from the reserve-link metadata and copies the demand's
            // identity, parent bill and BOM factors; no supply entries are added, and
            // BaseDemandQty and the source fields are left for the caller.
            ReserveLinkView rowLink = (ReserveLinkView)new DynamicObject(LinkMeta.BusinessInfo.GetDynamicObjectType());
            rowLink.FFormId = "PLN_RESERVELINK";
            rowLink.BaseDemandUnitId_Id = demandRowView.BaseUnitID_Id;
            rowLink.BomEntryId = demandRowView.BomEntryId;
            rowLink.DemandBillNO = demandRowView.RelationBillNo;
            rowLink.DemandDate = demandRowView.DemandDate;
            rowLink.DemandEntryID = demandRowView.RelationEntryId;
            rowLink.DemandFormID_Id = demandRowView.RelationFormId_Id;
            rowLink.DemandInterID = demandRowView.RelationInterId;
            rowLink.DemandOrgID_Id = demandRowView.DemandOrgId_Id;
            rowLink.Material_Id = demandRowView.MaterialId_Id;
            rowLink.ParentBillNO = demandRowView.ParentBillNo;
            rowLink.ParentEntryID = demandRowView.ParentEntryId;
            rowLink.ParentFormID_Id = demandRowView.ParentFormId_Id;
            rowLink.ParentInterID = demandRowView.ParentInterId;
            rowLink.BaseNumerator = demandRowView.BaseNumerator;
            rowLink.BaseDenominator = demandRowView.BaseDenominator;
            rowLink.BaseFixScrapQty = demandRowView.BaseFixScrapQty;
            rowLink.ScrapRate = demandRowView.ScrapRate;
            rowLink.DosageType = demandRowView.DosageType;
            rowLink.SupRate = demandRowView.SupRate;
            rowLink.ReserveType = demandRowView.ReserveType;
            rowLink.Priority = demandRowView.Priority;
            return (DynamicObject)rowLink;
        }

        /// <summary>
        /// Groups by source-demand primary key; the first row of each group is kept and its BaseQty
        /// overwritten with the group total, so that object changes in place and its yield rate and
        /// link type stand for the group. Rows of 4 and 6 for the same source become one row of 10.
        /// </summary>
        private List<SupplyRowInfo> GroupBySameDemand(List<SupplyRowInfo> parentBillReserveInfo)
        {
            List<SupplyRowInfo> resultValue = new List<SupplyRowInfo>();
            if (ListUtils.IsEmpty(parentBillReserveInfo))
            {
                return resultValue;
            }
            IEnumerable<IGrouping<string, SupplyRowInfo>> grouping = parentBillReserveInfo.GroupBy(p => p.SrcDemandInfo.GetPkKey());

            foreach (var item in grouping)
            {
                SupplyRowInfo cItem = item.FirstOrDefault();
                cItem.BaseQty = item.Sum(p => p.BaseQty);
                resultValue.Add(cItem);
            }
            return resultValue;
        }
        /// <summary>
        /// 构建需求，源头单据信息
        /// </summary>
        /// <returns></returns>
        public List<OriBillInfo> GetDemandBillInfo()
        {
            // One OriBillInfo per BOM entry, built from FormId, the header's Id and the entry's
            // Id; these are the demand keys whose links are looked up.
            List<OriBillInfo> inputBillInfo = new List<OriBillInfo>();
            foreach (var item in PPBomData)
            {
                foreach (var ent in item.Value)
                {
                    string masterId = Convert.ToString(item.Key["Id"]);
                    string entryid = Convert.ToString(ent["Id"]);
                    inputBillInfo.Add(new OriBillInfo(FormId, masterId, entryid));
                }
            }
            return inputBillInfo;
        }
        /// <summary>
        /// 依据单据信息查询预留关系
        /// </summary>
        /// <param name="allBillInfo"></param>
        /// <returns></returns>
        private List<DynamicObject> GetAllLinkByBillInfo(List<OriBillInfo> allBillInfo)
        {
            // Writes every bill key into a session temp table, finds links naming any of them as
            // demand (header table) or as supply (entry table), then loads those links by distinct
            // ID; the temp table is created, queried and dropped inside the session scope.
            List<DynamicObject> lstSearch = new List<DynamicObject>();
            using (new SessionScope())
            {
                string columnDesc = "(FFormId varchar(36), FInterId varchar(36),FEntryId varchar(36))";
                string tableName = DBUtils.CreateSessionTemplateTable(Ctx, "TM_PLN_RESERVEQUERY", columnDesc);
                var dt = AppServiceContext.Utils.CreateReserveMemTable(tableName);
                DataRow conRow;
                foreach (var info in allBillInfo)
                {
                    conRow = dt.NewRow();
                    conRow.BeginEdit();
                    conRow["FFormId"] = info.FormID;
                    conRow["FInterId"] = info.InterID;
                    conRow["FEntryId"] = info.EntryID;
                    conRow.EndEdit();
                    dt.Rows.Add(conRow);
                    // A bill with an empty entry ID gets a second row holding a single space, so
                    // the equality join also matches link rows stored with a blank entry ID.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(info.EntryID))
                    {
                        conRow = dt.NewRow();
                        conRow.BeginEdit();
                        conRow["FFormId"] = info.FormID;
                        conRow["FInterId"] = info.InterID;
                        conRow["FEntryId"] = " ";
                        conRow.EndEdit();
                        dt.Rows.Add(conRow);
                    }
                }
                if (dt.Rows.Count > 0)
                {
                    DBUtils.BulkInserts(Ctx, dt);
                }
                // An index is added only when more than 100 bill keys were given.
                if (allBillInfo.Count() > 100)
                {
                    AppServiceContext.DbUtils.BuildTemplateTableIndexSql(Ctx, tableName, "FEntryId,FInterId,FFormId", "IDX_TM_RESERVEQUERY_INTERID");
                }
                StringBuilder filterStr = new StringBuilder();
                filterStr.AppendLine("select  a.FId from T_PLN_RESERVELINK a ");
                filterStr.AppendFormat(" inner join {0} b ", tableName);
                filterStr.AppendLine(" on a.FDEMANDFORMID=b.FFormId");
                filterStr.AppendLine(" and a.FDEMANDINTERID=b.FInterId");
                filterStr.AppendLine(" and a.FDEMANDENTRYID=b.FEntryId ");
                // UNION ALL can return one link ID several times, which Distinct removes before
                // loading.
                filterStr.AppendLine(" UNION ALL ");
                filterStr.AppendLine("select  a.FId from T_PLN_RESERVELINKENTRY a    ");
                filterStr.AppendFormat(" inner join {0} b ", tableName);
                filterStr.AppendLine(" on a.FSUPPLYFORMID=b.FFormId");
                filterStr.AppendLine(" and a.FSUPPLYINTERID=b.FInterId");
                filterStr.AppendLine(" and a.FSUPPLYENTRYID=b.FEntryId ");

                List<object> lstInsertIds = new List<object>();
                using (var reader = AppServiceContext.DbUtils.ExecuteReader(Ctx, filterStr.ToString()))
                {
                    while (reader.Read())
                    {
                        lstInsertIds.Add(reader["FId"]);
                    }
                }
                DBUtils.DropSessionTemplateTable(Ctx, tableName);
                // If nothing is loaded, the empty list created above is returned.
                DynamicObject[] lstInsert = AppServiceContext.ViewService.Load(Ctx, lstInsertIds.Distinct().ToArray(), this.LinkMeta.BusinessInfo.GetDynamicObjectType());
                if (!ListUtils.IsEmpty(lstInsert))
                {
                    lstSearch = lstInsert.ToList();
                }
            }
            return lstSearch;
        }
        /// <summary>
        /// 按生产BOM、委外BOM分录构建需求
        /// </summary>
        /// <param name="lstPPBomEntry">生产BOM、委外BOM分录</param>
        /// <returns>需求行数据</returns>
        public virtual List<DynamicObject> CreateDemandByPPBomEntry(List<DynamicObject> lstPPBomEntry, DynamicObjectType demandType)
        {
            // Builds one demand row per BOM entry through the policy field mappings, so
            // SetFieldMapHandles must have run, as CreateLinkResult ensures.
            List<DynamicObject> redDataItems = new List<DynamicObject>();
            foreach (var ppbomRow in lstPPBomEntry)
            {
                MrpCalcBillView.DemandData bomDemandRowView = (MrpCalcBillView.DemandData)(demandType.CreateInstance() as DynamicObject);
                //BOM字段与需求字段映射
                MrpDataPolicyUtil.DoFieldMapping(this.PPBomDemandFieldMapHandles, (DynamicObject)bomDemandRowView, ppbomRow, null);
                // Standard quantity goes to BaseQty; the base need quantity fills the gross,
                // demand and order base quantities, and the need quantity fills their
                // unit-quantity counterparts.
                bomDemandRowView.BaseQty = ppbomRow.GetDynamicValue<decimal>("BaseStdQty", 0);
                bomDemandRowView.BaseGrossQty = bomDemandRowView.BaseDemandQty = bomDemandRowView.BaseOrderQty = ppbomRow.GetDynamicValue<decimal>("BaseNeedQty", 0);
                bomDemandRowView.Qty = bomDemandRowView.GrossQty = bomDemandRowView.DemandQty = bomDemandRowView.OrderQty = ppbomRow.GetDynamicValue<decimal>("NeedQty", 0);
                // For PLN_PLANORDER relations the in-stock organization is the source transfer
                // organization when positive, else the issue organization; otherwise issue types
                // "3" and "4" use the source transfer organization and any other type the supply
                // organization.
                if (StringUtils.EqualsIgnoreCase(bomDemandRowView.RelationFormId_Id, "PLN_PLANORDER"))
                {
                    long transOrgId = ppbomRow.GetDynamicValue<long>("SrcTransOrgId_Id", 0);
                    bomDemandRowView.InstockOrgId_Id = transOrgId > 0 ? transOrgId : ppbomRow.GetDynamicValue<long>("IssueOrgId_Id", 0);
                }
                else
                {
                    string issueType = ppbomRow.GetDynamicValue<string>("IssueType", null);
                    if (issueType == "3" || issueType == "4")
                    {
                        bomDemandRowView.InstockOrgId_Id = ppbomRow.GetDynamicValue<long>("SrcTransOrgId_Id", 0);
                    }
                    else
                    {
                        bomDemandRowView.InstockOrgId_Id = ppbomRow.GetDynamicValue<long>("SupplyOrg_Id", 0);
                    }
                }
                // Sort date copies the demand date set by the field mapping.
                bomDemandRowView.SortDate = bomDemandRowView.DemandDate;
                redDataItems.Add(bomDemandRowView.DataEntity);
            }
            return redDataItems;
        }
    }
}
