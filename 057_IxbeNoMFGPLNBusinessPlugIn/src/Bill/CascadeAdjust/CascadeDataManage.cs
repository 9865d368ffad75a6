/*
 * Caches the data behind a cascade query over reserve relationships. It holds three caches: link
 * views keyed by link Id, bill data packets keyed by each query's GetKey(), and one
 * ReserveLinkCacheManage holding supply links. GetReserveLinkByBillInfo or GetAllReserveLink fills
 * the link cache. The first also expands each link into demand, parent, source and supply bill
 * identities, loads their data through the MRP mapping service and then loads their supply links.
 * The read methods serve from these caches, and GetBillDataFromCache loads a missing bill on
 * demand. CleanCache empties the caches, and the constructor builds the MRP field exclusion list
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using IxbeNo.Core.MFG.EnumConst;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using System.Data;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PLN.Business.PlugIn.Bill.CascadeAdjust
{
    /// <summary>
    /// 单据联查-数据缓存
    /// </summary>
    public class CascadeDataManage
    {
        #region 字段定义

        /// <summary>
        /// Context passed to every service and metadata call; it is assigned once in the
        /// constructor.
        /// </summary>
        private Context _ctx;

        #region  缓存数据

        /// <summary>
        /// 当前参与联查的单据单据数据
        /// </summary>
        private Dictionary<string, DynamicObject> billDataCache = new Dictionary<string, DynamicObject>();

        /// <summary>
        /// 缓存单据供应关系信息
        /// </summary>
        private ReserveLinkCacheManage supplyBillLinkCacheMange = null;

        /// <summary>
        /// 联查关系缓存
        /// </summary>
        private Dictionary<long, ReserveLinkView> dicAllLinks = new Dictionary<long, ReserveLinkView>();

        #endregion

        /// <summary>
        /// 缓存key
        /// </summary>
        private string keyFormat = "{0}||{1}||{2}";

        /// <summary>
        /// 工序级用料清单父单据类型
        /// </summary>
        private Dictionary<string, string> ppbomFormId = new Dictionary<string, string>();

        /// <summary>
        /// MRP运算单据排除字段
        /// </summary>
        private List<string> lstExceptField = new List<string>();


        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ctx">用户上下文</param>
        public CascadeDataManage(Context ctx)
        {
            this._ctx = ctx;
            // GetMrpCalBillExceptField loads metadata through _ctx, so the context must be
            // assigned before this call. The exclusion list keeps every MRP calculation field that
            // is not in the query list.
            List<string> lstMrpCalBillKey = GetMrpCalBillQueryField();
            lstExceptField = GetMrpCalBillExceptField(lstMrpCalBillKey);
            // Only the keys of this dictionary are read in this class. GetBillInfoByMrpMapInfo
            // uses them to request the yield field, ValidationCascadeData uses them to accept a
            // row, and GetReserveLinkByBillInfo uses them to load a bill as supply side.
            ppbomFormId.Add("PRD_MO", "PRD_PPBOM");
            ppbomFormId.Add("SUB_SUBREQORDER", "SUB_PPBOM");
            ppbomFormId.Add("PLN_PLANORDER", "PLN_PLANORDER");
        }
        #region 函数
        /// <summary>
        /// 判断是否存在联查数据
        /// </summary>
        /// <returns>是：true,否then false</returns>
        public bool IsExistsReserveLinkData()
        {
            // True once AddLinkCache has stored at least one link from GetReserveLinkByBillInfo or
            // GetAllReserveLink, and false again after CleanCache.
            return !ListUtils.IsEmpty<KeyValuePair<long,ReserveLinkView>>(dicAllLinks);
        }

        /// <summary>
        /// 当前的预留联查信息
        /// </summary>
        public List<ReserveLinkView> AllReserveLinks
        {
            get
            {
                // Builds a new list on every call, ordered by dictionary enumeration, so callers
                // can change the list without touching the cache.
                return dicAllLinks.Values.ToList();
            }
        }
        /// <summary>
        /// 添加到缓存
        /// </summary>
        /// <param name="lstAllLinks"></param>
        private void AddLinkCache(List<ReserveLinkView> lstAllLinks)
        {
            // Null or empty input leaves the cache as it is.
            if (ListUtils.IsEmpty(lstAllLinks))
                return;
            long linkId;
            foreach (ReserveLinkView view in lstAllLinks)
            {
                linkId = view.Id;
			    // Assignment by Id means a link returned by several queries is kept once, and the
			    // latest view replaces the earlier one.
			    dicAllLinks[linkId] = view;
            }
        }

        /// <summary>
        /// 获取单据数据
        /// </summary>
        /// <param name="billInfo">单据标识信息</param>
        /// <returns>单据数据包</returns>
        public DynamicObject GetBillDataFromCache(ReserveQueryBillInfo billInfo)
        {
            DynamicObject dataObj = null;
            // GetKey() is the same key that WriteToBillDataCache stores under, so both sides must
            // build the query info the same way.
            billDataCache.TryGetValue(billInfo.GetKey(), out dataObj);
            if (dataObj == null)
            {
                // On a miss this loads only this bill through the mapping service, which writes
                // into billDataCache. The second lookup still yields null when the service returns
                // no matching row.
                GetBillInfoByMrpMapInfo(new List<ReserveQueryBillInfo>() { billInfo });
                billDataCache.TryGetValue(billInfo.GetKey(), out dataObj);
            }
            return dataObj;
        }
        /// <summary>
        /// 根据关系ID来读取缓存数据
        /// </summary>
        /// <param name="reserLinkId"></param>
        /// <returns></returns>
        public ReserveLinkView GetReserveLinkViewFromCache(long reserLinkId)
        {
            ReserveLinkView reserveLinkView = null;
            // Returns null when the Id was never cached or the cache was cleared.
            dicAllLinks.TryGetValue(reserLinkId, out reserveLinkView);
            return reserveLinkView;
        }
        /// <summary>
        /// 获取单据所有的供应列表
        /// </summary>
        /// <param name="billInfo">单据信息</param>
        /// <returns>供应列表</returns>
        public List<KeyValuePair< ReserveLinkView.Entity, ReserveLinkView>> GetAllSupplyLinkInfo(OriBillInfo billInfo)
        {
            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> lstReserveSupplyInfo = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
            // The key joins form, inter id and entry id with "||". For example PRD_MO, 100 and 5
            // give "PRD_MO||100||5", which is looked up in ReserveDataGbSupplyInfos.
            string key = string.Format(keyFormat, billInfo.FormID, billInfo.InterID, billInfo.EntryID);
            // If supply links were never loaded, the new empty list is returned. If the key is
            // missing, TryGetValue sets null and an empty list replaces it. The method never
            // returns null.
            if (supplyBillLinkCacheMange != null)
            {
                supplyBillLinkCacheMange.ReserveDataGbSupplyInfos.TryGetValue(key, out lstReserveSupplyInfo);
                if (ListUtils.IsEmpty(lstReserveSupplyInfo))
                {
                    lstReserveSupplyInfo = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                }
            }
            return lstReserveSupplyInfo;
        }
        /// <summary>
        /// 获取指定要货单据的供应合计数量
        /// </summary>
        /// <param name="billInfo">原始请求单据</param>
        /// <returns>供应数量</returns>
        public Decimal GetAllSupplyLinkQty(OriBillInfo billInfo)
        {
            decimal reserveSupplyQty = 0;
            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> lstReserveSupplyInfo = GetAllSupplyLinkInfo(billInfo);
            if (!ListUtils.IsEmpty(lstReserveSupplyInfo))
            {
                // Adds up BaseSupplyQty over every supply entry. Two entries of 30 and 20 give 50,
                // and no entries give 0.
                reserveSupplyQty = lstReserveSupplyInfo.Sum(p => { return p.Key.BaseSupplyQty; });
            }
            return reserveSupplyQty;
        }
        /// <summary>
        /// 获取所有供应关系信息
        /// </summary>
        /// <param name="allLinks">预留关系</param>
        public void GetAllBillInfoByReserveLink(List<ReserveLinkView> allLinks)
        {
            List<ReserveQueryBillInfo> lstBillInfo = new List<ReserveQueryBillInfo>();
            if (ListUtils.IsEmpty(allLinks))
                return;
            foreach(ReserveLinkView linkView in allLinks)
            {
                // The demand bill is queried as demand side unless it is STK_Inventory, which is
                // never loaded here.
                if ((!string.IsNullOrWhiteSpace(linkView.DemandFormID_Id)) && linkView.DemandFormID_Id != "STK_Inventory")
                {
                    lstBillInfo.Add(new ReserveQueryBillInfo(linkView.DemandFormID_Id, linkView.DemandInterID, linkView.DemandEntryID, true, ""));
                }

                if (!string.IsNullOrWhiteSpace(linkView.ParentFormID_Id))
                {
                    // Parent bills of these four form types are loaded as supply side, and parents
                    // of any other type are skipped.
                    if (linkView.ParentFormID_Id == "PLN_PLANORDER" 
                        || linkView.ParentFormID_Id == "PRD_MO" 
                        || linkView.ParentFormID_Id == "SUB_SUBREQORDER"
                        || linkView.ParentFormID_Id == "PLN_REQUIREMENTORDER")
                    {
                        lstBillInfo.Add(new ReserveQueryBillInfo(linkView.ParentFormID_Id, linkView.ParentInterID, linkView.ParentEntryID, false, ""));
                    }
                }
                // A source of one of the four types is added as supply side here. The next check
                // adds a source of any other type as demand side, so each non-blank source is
                // added exactly once.
                if (!string.IsNullOrWhiteSpace(linkView.SrcFormID_Id))
                {
                    if (linkView.SrcFormID_Id == "PLN_PLANORDER"
                        || linkView.SrcFormID_Id == "PRD_MO"
                        || linkView.SrcFormID_Id == "SUB_SUBREQORDER"
                        || linkView.SrcFormID_Id == "PLN_REQUIREMENTORDER")
                    {
                        lstBillInfo.Add(new ReserveQueryBillInfo(linkView.SrcFormID_Id, linkView.SrcInterID, linkView.SrcEntryID, false, ""));
                    }
                }
                if (!string.IsNullOrWhiteSpace(linkView.SrcFormID_Id) && linkView.SrcFormID_Id != "PLN_PLANORDER" && linkView.SrcFormID_Id != "PRD_MO" && linkView.SrcFormID_Id != "SUB_SUBREQORDER" && linkView.SrcFormID_Id != "PLN_REQUIREMENTORDER")
                {
                    lstBillInfo.Add(new ReserveQueryBillInfo(linkView.SrcFormID_Id, linkView.SrcInterID, linkView.SrcEntryID, true, ""));
                }

                // Each supply entry passes its entity key, which becomes DstControlEntity and
                // splits the later service calls into groups.
                foreach (ReserveLinkView.Entity supplyBill in linkView.EntityList)
                {
                    if (!string.IsNullOrWhiteSpace(supplyBill.SupplyFormID_Id))
                    {
                        lstBillInfo.Add(new ReserveQueryBillInfo(supplyBill.SupplyFormID_Id, supplyBill.SupplyInterID, supplyBill.SupplyEntryID, false, supplyBill.SupplyEntityKey));
                    }
                }
            }
            // ReserveQueryBillInfoCompare decides what counts as equal, so a bill referenced by
            // several links is queried once.
            lstBillInfo = lstBillInfo.Distinct(new ReserveQueryBillInfoCompare()).ToList();
            if (!ListUtils.IsEmpty(lstBillInfo))
            {
                // Bill data is loaded first and supply links second. GetAllSupplyBillLinkInfo
                // replaces the supply cache instead of merging, so only this call's bills remain
                // in it.
                GetBillInfoByMrpMapInfo(lstBillInfo);
                GetAllSupplyBillLinkInfo(lstBillInfo);
            }
            return ;
        }
        
        /// <summary>
        /// 通过关系映射表查询单据关系
        /// </summary>
        /// <param name="billPkInfo">单据标识集合</param>
        protected void GetBillInfoByMrpMapInfo(IEnumerable<ReserveQueryBillInfo> billPkInfo)
        {
            if (ListUtils.IsEmpty(billPkInfo))
                return;
            // Each service call takes one form id, one side and one option set, so the queries are
            // grouped by form, IsDemand and control entity.
            var group = billPkInfo.GroupBy(p => new{p.BillInfo.FormID, p.IsDemand, p.DstControlEntity});
            List<DynamicObject> billInfos;
            OperateOption ruleOption;
            foreach (var g in group)
            {
                billInfos = new List<DynamicObject>();
                // A fresh option set is made for each group. It passes the control entity, no
                // explicit select fields, the MRP exclusion list and a flag asking for the status
                // field.
                ruleOption = OperateOption.Create();
                ruleOption.SetVariableValue("dstControlEntity", g.Key.DstControlEntity);
                ruleOption.SetVariableValue("selectFields", null);
                ruleOption.SetVariableValue("lstExceptField", lstExceptField);
                ruleOption.SetVariableValue("statusField", true);
                // For the three keyed forms the query also reads FBaseYieldQty under the alias
                // OldBaseYieldQty.
                if (ppbomFormId.Keys.Contains(g.Key.FormID))
                {
                    ruleOption.SetVariableValue("yieldQtyField", "FBaseYieldQty As OldBaseYieldQty");
                }
                billInfos = ReserveLinkServiceHelper.GetBillInfoWithMrpMapBill(_ctx, g.Key.FormID, (g.Select(c => { return c.BillInfo; })).ToList(), g.Key.IsDemand, ruleOption);
                // The group's query infos and the returned rows are passed on, and rows are
                // matched to queries by inter id and entry id.
                WriteToBillDataCache((g.Select(c => { return c; })).ToList(), billInfos);
            }
        }

        /// <summary>
        /// 获取单据存在的供应链关系
        /// </summary>
        /// <param name="billPkInfo">单据标识信息</param>
        protected void GetAllSupplyBillLinkInfo(IEnumerable<ReserveQueryBillInfo> billPkInfo)
        {
            if (ListUtils.IsEmpty(billPkInfo))
                return;
            // Links of type KdSupply are queried for all bills in one call.
            DynamicObject[] dyLinkInfo = ReserveLinkServiceHelper.GetReserveLinkByType(_ctx, (billPkInfo.Select(p => { return p.BillInfo; })).ToList(), Enums.PLN_ReserveModel.Enu_ReserveQueryType.KdSupply);
            // When nothing is found, the existing supply cache is kept, not cleared.
            if (ListUtils.IsEmpty(dyLinkInfo))
            {
                return;
            }
            List<ReserveLinkView> lstAllLink = new List<ReserveLinkView>();
            foreach(DynamicObject dy in dyLinkInfo)
            {
                lstAllLink.Add(new  ReserveLinkView(dy));
            }
            // The new cache replaces any previous one, including its earlier keys.
            supplyBillLinkCacheMange = new ReserveLinkCacheManage(lstAllLink);
        }
        #region 加载单据相关数据
        /// <summary>
        /// 将单据相关数据写入写入缓存
        /// </summary>
        /// <param name="items">单据标识集合</param>
        /// <param name="billData">单据数据</param>
        private void WriteToBillDataCache(List<ReserveQueryBillInfo> items, List<DynamicObject> billData)
        {
            DynamicObject dataObj = null;
            // A null or empty result leaves the bill cache unchanged.
            if (ObjectUtils.IsNullOrEmpty(billData))
                return;
            Dictionary<string, DynamicObject> dicDemandBillData = new Dictionary<string, DynamicObject>();
            Dictionary<string, DynamicObject> dicSupplyBillData = new Dictionary<string, DynamicObject>();

            string key = string.Empty;
            string key2 = string.Empty;
            foreach (DynamicObject d in billData)
            {
                // The key is the trimmed RelationInterId, "#", then the trimmed RelationEntryId,
                // for example "1001#2002". A missing entry id gives "1001#". Both dictionaries get
                // the same key, and a later row with an equal key replaces an earlier one.
                key = (d.GetDynamicObjectItemValue<string>("RelationInterId", null) == null ? "" : d["RelationInterId"].ToString().Trim())
                    + "#" + (d.GetDynamicObjectItemValue<string>("RelationEntryId", null) == null ? "" : d["RelationEntryId"].ToString().Trim());
                dicDemandBillData[key] = d;

                key2 = (d.GetDynamicObjectItemValue<string>("RelationInterId", null) == null ? "" : d["RelationInterId"].ToString().Trim())
                    + "#" + (d.GetDynamicObjectItemValue<string>("RelationEntryId", null) == null ? "" : d["RelationEntryId"].ToString().Trim());
                dicSupplyBillData[key2] = d;
            }
            string billKey = string.Empty;
            string docKey = string.Empty;
            foreach (ReserveQueryBillInfo d in items)
            {
                billKey = d.GetKey();
                // This builds the query side of the same key from the bill's InterID and EntryID,
                // so "1001" and "2002" match the row keyed "1001#2002".
                docKey = (d.BillInfo.InterID == null ? "" : d.BillInfo.InterID.ToString().Trim())
                    + "#" + (d.BillInfo.EntryID == null ? "" : d.BillInfo.EntryID.ToString().Trim());
                if (d.IsDemand)
                {
                    dicDemandBillData.TryGetValue(docKey, out dataObj);
                }
                else 
                {
                    dicSupplyBillData.TryGetValue(docKey, out dataObj);
                }
                // The loop stops at the first query with no matching row, so later queries in the
                // group stay uncached. GetBillDataFromCache loads those when they are read.
                if (ObjectUtils.IsNullOrEmpty(dataObj))
                    return;
                // The row is stored under the query key and replaces any earlier packet for it.
                billDataCache[billKey] = dataObj;
            }
        }
        #endregion
        /// <summary>
        /// 验证是否满足单据联查条件
        /// 1、单据类型不是工序级领料单据
        /// 2、修改后的总用量与原始用量不一致
        /// </summary>
        /// <param name="rowData">单据数据</param>
        /// <returns>成功：true，之then false</returns>
        public bool ValidationCascadeData(DynamicObject rowData)
        {
            // The row passes only when its form is one of the three keyed forms and its reserve
            // quantity differs from its unfinished quantity. A plan order must also have a BOM id
            // above 0 in its cached bill data. For example, PRD_MO with 80 reserved against 100
            // unfinished gives true, and a plan order with the same numbers but no BOM gives
            // false.
            bool isValidationTotalQty = false;
            string formId = rowData.GetDynamicValue<string>("RelationFormId_Id", null);
            decimal BaseReserveQty = rowData.GetDynamicValue<decimal>("BaseReserveQty", 0);
            decimal BaseUnFinishQty = rowData.GetDynamicValue<decimal>("BaseUnFinishQty", 0);
            if (ppbomFormId.Keys.Contains(formId) && BaseReserveQty != BaseUnFinishQty)
            {
                if (StringUtils.EqualsIgnoreCase(formId, "PLN_PLANORDER"))
                {
                    // The plan order is looked up as a supply-side query, and a cache miss loads
                    // it through the mapping service.
                    OriBillInfo billInfo = new OriBillInfo(formId, rowData.GetDynamicValue<string>("RelationInterId", null), rowData.GetDynamicValue<string>("RelationEntryId", null));
                    ReserveQueryBillInfo queryBillInfo = new ReserveQueryBillInfo(billInfo, false, "");
                    DynamicObject billInfos = this.GetBillDataFromCache(queryBillInfo);
                    long bomId = billInfos.GetDynamicValue<long>("BomId_Id", 0);
                    if (bomId > 0)
                    {
                        isValidationTotalQty = true;
                    }
                }
                else 
                {
                    isValidationTotalQty = true;
                }
            }

            return isValidationTotalQty;
        }

        /// <summary>
        /// 判断是否为采购相关单据
        /// </summary>
        /// <param name="rowData">行数据</param>
        /// <returns>是：true，否then false</returns>
        public bool IsPurchaseBill(DynamicObject rowData)
        {
            // A purchase order or requisition always counts, and the form id is compared ignoring
            // case. A plan order counts only when its cached bill data has BomId_Id 0. Any other
            // form returns false.
            bool isPurchase = false;
            string formId = rowData.GetDynamicValue<string>("RelationFormId_Id", null);
            if (StringUtils.EqualsIgnoreCase(formId, "PUR_PurchaseOrder") || StringUtils.EqualsIgnoreCase(formId, "PUR_Requisition"))
            {
                isPurchase = true;
            }
            else if (StringUtils.EqualsIgnoreCase(formId, "PLN_PLANORDER"))
            {
                OriBillInfo billInfo = new OriBillInfo(formId, rowData.GetDynamicValue<string>("RelationInterId", null), rowData.GetDynamicValue<string>("RelationEntryId", null));
                ReserveQueryBillInfo queryBillInfo = new ReserveQueryBillInfo(billInfo, false, "");
                DynamicObject billInfos = this.GetBillDataFromCache(queryBillInfo);
                long bomId = billInfos.GetDynamicValue<long>("BomId_Id", 0);
                if (bomId == 0)
                {
                    isPurchase = true;
                }
            }
            return isPurchase;
        }

        /// <summary>
        /// 根据值获取联查关系
        /// </summary>
        /// <param name="lstBillInfo">原始单据</param>
        /// <returns>联查关系</returns>
        public List<ReserveLinkView> GetReserveLinkByBillInfo(List<OriBillInfo> lstBillInfo)
        {
            List<ReserveLinkView> allLinks = new List<ReserveLinkView>();
            if (ListUtils.IsEmpty(lstBillInfo))
                return allLinks;
            // FuncResult is cast directly to a list of link views.
            IOperationResult reserveLink = ReserveLinkServiceHelper.GetReserveLinkTree(_ctx, lstBillInfo );
            allLinks = (List<ReserveLinkView>)reserveLink.FuncResult;
            foreach (ReserveLinkView view in allLinks)
            {
                // A link without a demand inter id takes its demand identity and bill number from
                // its source. Later demand-side loading then reads the source bill.
                if (string.IsNullOrWhiteSpace(view.DemandInterID))
                {
                    view.DemandFormID_Id = view.SrcFormID_Id;
                    view.DemandInterID = view.SrcInterID;
                    view.DemandEntryID = view.SrcEntryID;
                    view.DemandBillNO = view.SrcBillNo;
                }
            }
            // When there are no links, the requested bills themselves are loaded. The three keyed
            // forms and STK_Inventory are loaded as supply side and all others as demand side. The
            // list stays empty and nothing goes into the link cache.
            if (ListUtils.IsEmpty(allLinks))
            {
                List<ReserveQueryBillInfo> lstMrpBillInfo = new List<ReserveQueryBillInfo>();
                foreach (OriBillInfo billInfo in lstBillInfo)
                {
                    if (ppbomFormId.Keys.Contains(billInfo.FormID) || billInfo.FormID == "STK_Inventory")
                        lstMrpBillInfo.Add(new ReserveQueryBillInfo(billInfo, false, ""));
                    else                        
                        lstMrpBillInfo.Add(new ReserveQueryBillInfo(billInfo, true, ""));
                }
                this.GetBillInfoByMrpMapInfo(lstMrpBillInfo);
                return allLinks;
            }
            // Links are cached first and then expanded into bill data and supply links.
            AddLinkCache(allLinks);
            GetAllBillInfoByReserveLink(allLinks);
            return allLinks;
        }

        /// <summary>
        /// 根据值获取联查关系
        /// </summary>
        /// <param name="lstBillInfo">原始单据</param>
        /// <returns>联查关系</returns>
        public List<ReserveLinkView> GetAllReserveLink(List<OriBillInfo> lstBillInfo)
        {
            List<ReserveLinkView> allLinks = new List<ReserveLinkView>();
            if (ListUtils.IsEmpty(lstBillInfo))
                return allLinks;
            // Unlike GetReserveLinkByBillInfo, this only casts each row to ReserveLinkView and
            // caches it. It does not fill the demand identity or load bill data.
            DynamicObject[] relationLinkList = ReserveLinkServiceHelper.GetAllRelationLink(_ctx, lstBillInfo);
            ReserveLinkView linView;
            foreach (DynamicObject dy in relationLinkList)
            {
                linView = (ReserveLinkView)dy;
                allLinks.Add(linView);
            }
            AddLinkCache(allLinks);
            return allLinks;
        }
        /// <summary>
        /// 清除缓存
        /// </summary>
        public void CleanCache()
        {
            // All three caches are reset. The exclusion list and form dictionary built in the
            // constructor stay.
            dicAllLinks.Clear();
            billDataCache.Clear();
            supplyBillLinkCacheMange = null;
        }
        /// <summary>
        /// 获取来源单据
        /// </summary>
        /// <param name="supplyBillInfo"></param>
        /// <returns></returns>
        public List<ReserveLinkView.Entity> GetReserveSupplyInfo(OriBillInfo supplyBillInfo)
        {
            List<ReserveLinkView.Entity> lstEntity = new List<ReserveLinkView.Entity>();
            // Scans every cached link's supply entries. Form and inter id must match exactly,
            // while entry id and entity key match after trimming the cached value. Entries with a
            // null entry id or key are skipped, and an empty list comes back when nothing matches.
            foreach (ReserveLinkView view in dicAllLinks.Values)
            {
                foreach (ReserveLinkView.Entity entity in view.EntityList)
                {
                    if (entity.SupplyFormID_Id == supplyBillInfo.FormID
                        && entity.SupplyInterID == supplyBillInfo.InterID
                        && entity.SupplyEntryID != null
                        && entity.SupplyEntryID.Trim() == supplyBillInfo.EntryID
                        && entity.SupplyEntityKey != null
                         && entity.SupplyEntityKey.Trim() == supplyBillInfo.Entrykey)
                    {
                        lstEntity.Add(entity);
                    }
                }
            }

            return lstEntity;
        }

        /// <summary>
        /// 获取MRP运算单据查询字段
        /// </summary>
        /// <returns></returns>
        public List<string> GetMrpCalBillQueryField()
        {
            // MRP运算单据关联字段
            List<string> lstMrpCalBillKey = new List<string>() { 
                                                    "FDRelationFormId","FDRelationInterId",
													"FDRelationEntryId","FDRelationBillNo",
                                                    "FDRelationEntrySeq",                     
                                                    "FDUnitId","FDBaseUnitID",
                                                    "FDMaterialId","FDQty", 
                                                    "FDBaseQty","FDBaseOrderQty",
													"FDDemandDate","FDPlanStartDate",
                                                    "FDDemandOrgId","FDBaseNumerator",
                                                    "FDBaseDenominator","FDScrapRate",
                                                    "FDBaseFixScrapQty",
                                                    "FDSupRate","FDBomId",
                                                    "FDStockId","FDStockLocId",
                                                    "FDAuxPropId","FDMtoNo", 
                                                    "FSRelationFormId","FSRelationInterId",
                                                    "FSRelationEntryId","FSRelationBillNo",
                                                    "FSRelationEntrySeq",                     
                                                    "FSUnitId","FSBaseUnitID",
                                                    "FSMaterialId","FSQty", 
                                                    "FSBaseQty","FSBaseSupplyQty",
													"FSSupplyDate" ,"FSPlanStartDate","FSSupplyOrgId", 
                                                    "FSYieldRate","FSBomId", 
                                                    "FSStockId","FSStockLocId",
                                                    "FSRelationBillTypeId","FSAuxPropId", 
                                                    "FSMtoNo"};
            // The constructor passes this list to GetMrpCalBillExceptField, and every MRP
            // calculation field not listed here is excluded.
            return lstMrpCalBillKey;
        }
        /// <summary>
        /// 获取排除的字段
        /// </summary>
        /// <param name="lstContainField">字段</param>
        /// <returns>排除之后的字段</returns>
        public List<string> GetMrpCalBillExceptField(List<string> lstContainField)
        {
            List<string> lstExceptField = new List<string>();
            // Loads PLN_MRPCALCBILL metadata and collects each field of FDemandEntity and
            // FSupplyEntity whose key is not in the list. Contains compares keys with exact case.
            FormMetadata formMetaData = MetaDataServiceHelper.Load(_ctx, "PLN_MRPCALCBILL", true) as FormMetadata;
            Entity demandEntity = formMetaData.BusinessInfo.GetEntity("FDemandEntity");
            Entity supplyEntity = formMetaData.BusinessInfo.GetEntity("FSupplyEntity");
            foreach (var field in demandEntity.Fields)
            {
                if (!lstContainField.Contains(field.Key))
                {
                    lstExceptField.Add(field.Key);
                }
            }
            foreach (var field in supplyEntity.Fields)
            {
                if (!lstContainField.Contains(field.Key))
                {
                    lstExceptField.Add(field.Key);
                }
            }
            return lstExceptField;
        }
        /// <summary>
        /// 获取工程参数 - 损耗率计算公式类型
        /// </summary>
        /// <param name="orgId">组织内码</param>
        /// <returns>损耗率计算公式类型</returns>
        public Enums.Enu_ScrapRateType GetScrapRateType(long orgId)
        {
            var res = Enums.Enu_ScrapRateType.BaseRate;

            // Reads LossFormula from MFG_EngParameter for the organization with 1 as the fallback
            // and casts the integer to the enum, which replaces the BaseRate initial value.
            res = (Enums.Enu_ScrapRateType)MFGServiceHelper.GetSystemProfile<int>(_ctx, orgId, "MFG_EngParameter", "LossFormula", 1);
      

            return res;
        }
        #endregion
    }
}
