/*
 * Caches reservation link records and the business bills they point to, so cascade adjustment can
 * read demand and supply data without querying again. The constructor wraps the given links in
 * ReserveLinkView objects, cloned on request, and indexes them by link Id and by entry Id. It then
 * builds a ReserveLinkCacheManage over them, which answers supply lookups. Bill rows are loaded in
 * batches through IReserveLinkQueryService and stored in billDataCache under
 * ReserveQueryBillInfo.GetKey(). GetBillDataFromCache loads a bill on a cache miss, and the
 * validation checks read plan-order BOM ids through it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Common.BusinessEntity.PLN.Reserve;
using IxbeNo.MFG.Contracts.PLN.Reserve;

namespace IxbeNo.MFG.PLN.App.Core.CascadeAdj.CascadeCalcLogic
{
    /// <summary>
    /// 来源调整数据通用管理类
    /// 
    /// 需求来源，和供应来源，反查的主要操作
    /// </summary>
    public class CascadeCalDataManage
    {
        /// <summary>
        /// Set first in the constructor because GetMrpCalBillExceptField, called right after, loads
        /// metadata with it; every service call in this class also passes it.
        /// </summary>
        private Context _ctx;

        /// <summary>
        /// 独立的，业务不与支持联动的缓存管理.还有一个是和关系追溯引擎用的同一份缓存
        /// </summary>
        public ReserveLinkCacheManage LinkCacheMange;

        /// <summary>
        /// 所有业务对象数据
        /// </summary>
        private Dictionary<string, DynamicObject> billDataCache = new Dictionary<string, DynamicObject>();

        /// <summary>
        /// 以关系追溯引擎那里传过来的数据为基础,所有的关系追溯数据
        /// ##注意## 这里不能过滤正反级次等级，因为来源调整不关心这些
        /// 
        /// 作为图缓存最底层的部分，不能修改，各个独立的图，数据来源缓存，数据供应缓存都可以修改.
        /// 
        /// 关系追溯引擎结果集转成了独立的对象，这样就可以做修改了
        /// 
        /// </summary>
        public Dictionary<long, ReserveLinkView> dicAllLinks = new Dictionary<long, ReserveLinkView>();

        /// <summary>
        /// 所有的单据体信息，根据单据体主键缓存起来
        /// </summary>
        public Dictionary<long, ReserveLinkView.Entity> dicAllLinkEntrys = new Dictionary<long, ReserveLinkView.Entity>();

        /// <summary>
        /// 需求单据 和 基准单据反查支持单据时，使用的查询格式
        /// </summary>
        private string keyFormat = "{0}||{1}||{2}";

        /// <summary>
        /// Only the keys of this map are read in this class, as the set of order forms that are
        /// queried as non-demand bills or that need a reserve-quantity and BOM check.
        /// </summary>
        private Dictionary<string, string> ppbomFormId = new Dictionary<string, string>();

        /// <summary>
        /// MRP计算结果账户查询性能优化，要排除的字段,未启用工序计划
        /// </summary>
        private List<string> lstExceptField = new List<string>();

        /// <summary>
        /// 构造数据管理类
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lstAllLinks"></param>
        /// <param name="isCloneReserveLink">是否需要克隆</param>
        public CascadeCalDataManage(Context ctx, List<DynamicObject> lstAllLinks, bool isCloneReserveLink)
        {
            _ctx = ctx;
            // The query field list must exist before the exclude list, because the exclude list is
            // every MRP result field that is not in it; both calls rely on _ctx being set above.
            List<string> lstContain = GetMrpCalBillQueryField();
            lstExceptField = GetMrpCalBillExceptField(lstContain);
            ppbomFormId["PRD_MO"] = "PRD_PPBOM";
            ppbomFormId["SUB_SUBREQORDER"] = "SUB_PPBOM";
            ppbomFormId["PLN_PLANORDER"] = "PLN_PLANORDER";

            // 所有占用关系
            if (!lstAllLinks.IsEmpty())
            {
                foreach (var item in lstAllLinks)
                {
                    // Links are keyed by Id, so a later item with the same Id replaces the earlier
                    // one in dicAllLinks.
                    long linkId = Convert.ToInt64(item["Id"]);
                    // With cloning, edits made through this cache do not reach the caller's
                    // DynamicObjects; without it, ReserveLinkView wraps the passed object itself.
                    if (isCloneReserveLink)
                    {
                        this.dicAllLinks[linkId] = new ReserveLinkView(OrmUtils.Clone(item, false, false) as DynamicObject);
                    }
                    else
                    {
                        this.dicAllLinks[linkId] = new ReserveLinkView(item);
                    }
                    
                    foreach (var entry in this.dicAllLinks[linkId].EntityList)
                    {
                        long entryId = entry.Id;
                        // Only entries with a positive Id are indexed; an entry with Id 0 stays
                        // reachable through its link's EntityList but not through
                        // dicAllLinkEntrys.
                        if (entryId > 0)
                        {
                            this.dicAllLinkEntrys[entryId] = entry;
                        }
                    }
                }
            }

            // Built once from the links present at construction; AddLinkCache does not rebuild it,
            // so GetAllSupplyLinkInfo sees only these links.
            LinkCacheMange = new ReserveLinkCacheManage(this.dicAllLinks.Values.ToList());
        }

        #region  公共方法

        /// <summary>
        /// 判断传入的来源单据是否存在关系追溯单据行
        /// </summary>
        /// <returns></returns>
        public bool IsExistsReserveLinkData()
        {
            // True once the constructor or AddLinkCache has stored at least one link.
            return !this.dicAllLinks.IsEmpty();
        }

        /// <summary>
        /// （来自缓存）占用关系集合
        /// </summary>
        public List<ReserveLinkView> AllReserveLinks
        {
            get
            {
                // Returns a new list each call, so adding or removing items does not change the
                // cache, but the views inside are the cached objects themselves.
                return this.dicAllLinks.Values.ToList();
            }
        }

        /// <summary>
        /// 从关系追溯引擎结果增加缓存数据
        /// </summary>
        /// <param name="lstAllLinks"></param>
        private void AddLinkCache(List<ReserveLinkView> lstAllLinks)
        {
            // Null or empty input changes nothing.
            if (lstAllLinks.IsEmpty())
            {
                return;
            }

            foreach (var item in lstAllLinks)
            {
                long linkId = item.Id;
                // Replaces any link with the same Id, and only in dicAllLinks; dicAllLinkEntrys is
                // not updated, while GetReserveSupplyInfo still finds these entries because it
                // scans dicAllLinks.
                this.dicAllLinks[linkId] = item;
            }
        }

        /// <summary>
        /// 从缓存中获取业务单据数据
        /// </summary>
        /// <returns></returns>
        public DynamicObject GetBillDataFromCache(ReserveQueryBillInfo billInfo)
        {
            DynamicObject billData = null;
            // Looks up by billInfo.GetKey(), the same key WriteToBillDataCache writes under.
            this.billDataCache.TryGetValue(billInfo.GetKey(), out billData);

            // On a miss, only this one bill is loaded and the cache is read again; if the query
            // gives no matching row, null is returned to the caller.
            if (billData == null)
            {
                // 回写单据缓存
                this.GetBillInfoByMrpMapInfo(new List<ReserveQueryBillInfo> { billInfo });
                this.billDataCache.TryGetValue(billInfo.GetKey(), out billData);
            }

            return billData;
        }

        /// <summary>
        /// 从缓存中获取 占用关系单据
        /// </summary>
        /// <param name="reserLinkId"></param>
        /// <returns></returns>
        public ReserveLinkView GetReserveLinkViewFromCache(long reserLinkId)
        {
            ReserveLinkView linkData = null;
            this.dicAllLinks.TryGetValue(reserLinkId, out linkData);

            return linkData;
        }

        /// <summary>
        /// 获取基准单据体的全部供应关系单据及关系行数据
        /// </summary>
        /// <param name="billInfo"></param>
        /// <returns></returns>
        public List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> GetAllSupplyLinkInfo(OriBillInfo billInfo)
        {
            List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>> allSupplyInfo = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
            // For example FormID PRD_MO, InterID 100 and EntryID 5 give "PRD_MO||100||5", the
            // string looked up in LinkCacheMange.ReserveDataGbSupplyInfos.
            string key = string.Format(keyFormat,
                billInfo.FormID, billInfo.InterID, billInfo.EntryID);

            if (LinkCacheMange != null)
            {
                // TryGetValue leaves null on a miss, so the list is reset below; callers get an
                // empty list, never null, and when LinkCacheMange is null the list made above is
                // returned.
                LinkCacheMange.ReserveDataGbSupplyInfos.TryGetValue(key, out allSupplyInfo);

                if (allSupplyInfo.IsEmpty())
                {
                    allSupplyInfo = new List<KeyValuePair<ReserveLinkView.Entity, ReserveLinkView>>();
                }
            }
            return allSupplyInfo;
        }

        /// <summary>
        /// 获取基准单据体的全部供应关系数量
        /// </summary>
        /// <param name="billInfo"></param>
        /// <returns></returns>
        public decimal GetAllSupplyLinkQty(OriBillInfo billInfo)
        {
            decimal totalSupplyQty = 0;

            //关系信息
            var linkInfo = GetAllSupplyLinkInfo(billInfo);
            if (!linkInfo.IsEmpty())
            {
                // Adds BaseSupplyQty of each matched entry; entries of 30 and 20 give 50, and no
                // entries give 0.
                totalSupplyQty = linkInfo.Sum(p => p.Key.BaseSupplyQty);
            }
            return totalSupplyQty;
        }

        /// <summary>
        /// 补全关系追溯结果集对应单据的数据（保存到缓存中）
        /// </summary>
        /// <param name="allLinks"></param>
        public void GetAllBillInfoByReserveLink(List<ReserveLinkView> allLinks)
        {
            List<ReserveQueryBillInfo> billInfos = new List<ReserveQueryBillInfo>();
            if (allLinks.IsEmpty())
            {
                return;
            }

            // Each link contributes its demand, parent, source and supply bills, so all of them
            // are loaded in one batch below.
            foreach (var item in allLinks)
            {
                // The demand side is queried as a demand bill unless its form is STK_Inventory,
                // which is never loaded here.
                if (!string.IsNullOrWhiteSpace(item.DemandFormID_Id)
                    && item.DemandFormID_Id != "STK_Inventory")
                {
                    billInfos.Add(new ReserveQueryBillInfo(item.DemandFormID_Id, item.DemandInterID, item.DemandEntryID, true, ""));
                }

                if (!string.IsNullOrWhiteSpace(item.ParentFormID_Id))
                {
                    // A parent is loaded only when it is one of the four order forms, always as
                    // non-demand with an empty entity key; parents of other forms are not loaded.
                    if (item.ParentFormID_Id == "PLN_PLANORDER"
                        || item.ParentFormID_Id == "PRD_MO"
                        || item.ParentFormID_Id == "SUB_SUBREQORDER"
                        || item.ParentFormID_Id == "PLN_REQUIREMENTORDER")
                    {
                        // ERP产生的需求单据，可以通过反查，有多个ERP需求回溯到同一个物料的计划订单，此时由于FDemandEntityKey没有赋值，物料计划订单没有记录对应关系
                        billInfos.Add(new ReserveQueryBillInfo(item.ParentFormID_Id, item.ParentInterID, item.ParentEntryID, false, ""));
                    }
                }

                if (!string.IsNullOrWhiteSpace(item.SrcFormID_Id))
                {
                    if (item.SrcFormID_Id == "PLN_PLANORDER"
                        || item.SrcFormID_Id == "PRD_MO"
                        || item.SrcFormID_Id == "SUB_SUBREQORDER"
                        || item.SrcFormID_Id == "PLN_REQUIREMENTORDER")
                    {
                        // ERP产生的需求单据，可以通过反查，有多个ERP需求回溯到同一个物料的计划订单，此时由于FDemandEntityKey没有赋值，物料计划订单没有记录对应关系
                        billInfos.Add(new ReserveQueryBillInfo(item.SrcFormID_Id, item.SrcInterID, item.SrcEntryID, false, ""));
                    }
                }

                // A source in the four order forms was queried as non-demand above; any other
                // source form is queried as demand here, so each non-blank source falls into
                // exactly one branch.
                if (!string.IsNullOrWhiteSpace(item.SrcFormID_Id)
                    && item.SrcFormID_Id != "PLN_PLANORDER"
                    && item.SrcFormID_Id != "PRD_MO"
                    && item.SrcFormID_Id != "SUB_SUBREQORDER"
                    && item.SrcFormID_Id != "PLN_REQUIREMENTORDER")
                {
                    billInfos.Add(new ReserveQueryBillInfo(item.SrcFormID_Id, item.SrcInterID, item.SrcEntryID, true, ""));
                }

                foreach (var supply in item.EntityList)
                {
                    if (!string.IsNullOrWhiteSpace(supply.SupplyFormID_Id))
                    {
                        // Supply entries pass SupplyEntityKey as the control entity, so supplies
                        // of one form with different entity keys go into separate queries in
                        // GetBillInfoByMrpMapInfo.
                        billInfos.Add(new ReserveQueryBillInfo(supply.SupplyFormID_Id, supply.SupplyInterID, supply.SupplyEntryID, false, supply.SupplyEntityKey));
                    }
                }
            }


            // A bill reached from several links is collapsed before querying; what counts as equal
            // is decided by ReserveQueryBillInfoCompare.
            billInfos = billInfos.Distinct(new ReserveQueryBillInfoCompare()).ToList();

            if (!billInfos.IsEmpty())
            {
                GetBillInfoByMrpMapInfo(billInfos);
            }
        }

        /// <summary>
        /// 通过Mrp结果单据的映射信息补全单据信息（需求和供应）
        /// 1.存在有多种单据类型，多种单据来自同一业务对象的情况，业务对象统一按单据类型过滤后再查询，缓存统一输出即可.
        /// 2.多种不同类型的业务对象查询之后，统一缓存后输出即可
        /// </summary>
        /// <param name="billPkInfo"></param>
        public void GetBillInfoByMrpMapInfo(IEnumerable<ReserveQueryBillInfo> billPkInfo)
        {
            if (billPkInfo.IsEmpty())
            {
                return;
            }

            // One service call takes a single form, demand flag and option set, hence this
            // grouping; three demand PRD_MO rows and two non-demand PRD_MO rows make two calls.
            var group = billPkInfo.GroupBy(p => new { p.BillInfo.FormID, p.IsDemand, p.DstControlEntity });

            foreach (var item in group)
            {
                List<DynamicObject> billData = new List<DynamicObject>();

                OperateOption option = OperateOption.Create();
                option.SetVariableValue("dstControlEntity", item.Key.DstControlEntity);
                // selectFields stays null while lstExceptField carries the MRP result fields
                // outside GetMrpCalBillQueryField's list.
                option.SetVariableValue("selectFields", null);//依赖反查要用FieldKeys
                option.SetVariableValue("lstExceptField", lstExceptField);//性能优化

                // The returned rows carry RelationInterId and RelationEntryId, which
                // WriteToBillDataCache uses to match rows back to the requests of this group.
                billData = AppServiceContext.GetService<IReserveLinkQueryService>().GetBillInfoWithMrpMapBill(_ctx,
                    item.Key.FormID,
                    item.Select(p => p.BillInfo).ToList(),
                    item.Key.IsDemand,
                    option);

                // 缓存需求整单数据
                this.WriteToBillDataCache(item.Select(c => c).ToList(), billData);
            }
        }

        /// <summary>
        /// 缓存业务单据数据
        /// </summary>
        /// <param name="items"></param>
        /// <param name="billData"></param>
        private void WriteToBillDataCache(List<ReserveQueryBillInfo> items, List<DynamicObject> billData)
        {
            DynamicObject findItem = null;

            //若源数据中没有对应业务单据，则返回
            if (ObjectUtils.IsNullOrEmpty(billData))
            {
                return;
            }

            Dictionary<string, DynamicObject> dic = new Dictionary<string, DynamicObject>();       //缓存业务单据
            Dictionary<string, DynamicObject> dic1 = new Dictionary<string, DynamicObject>();      //缓存业务单据
            var objInfo = "";
            var entryId = "";
            foreach (DynamicObject item in billData)
            {
                // Key is "InterId#EntryId", trimmed, with a null part as empty; " 100 " and "5"
                // give "100#5", and a later row with the same key replaces an earlier one.
                objInfo = (item.GetDynamicObjectItemValue<string>("RelationInterId") == null ? "" : item["RelationInterId"].ToString().Trim())
                    + "#" + (item.GetDynamicObjectItemValue<string>("RelationEntryId") == null ? "" : item["RelationEntryId"].ToString().Trim());
                dic[objInfo] = item;

                //红冲负数
                entryId = (item.GetDynamicObjectItemValue<string>("RelationInterId") == null ? "" : item["RelationInterId"].ToString().Trim())
                    + "#" + (item.GetDynamicObjectItemValue<string>("RelationEntryId") == null ? "" : item["RelationEntryId"].ToString().Trim());
                dic1[entryId] = item;
            }

            //遍历原单据
            ReserveQueryBillInfo info;
            string kValue = "";
            string objInfo1 = "";
            string entryId1 = "";
            for (int j = 0; j < items.Count; j++)
            {
                info = items[j];

                // The cache key comes from GetKey, while matching uses only InterID and EntryID;
                // form and demand flag are fixed within one call by the grouping upstream.
                kValue = info.GetKey();
                objInfo1 = (info.BillInfo.InterID == null ? "" : info.BillInfo.InterID.ToString().Trim()) + "#" + (info.BillInfo.EntryID == null ? "" : info.BillInfo.EntryID.ToString().Trim());
                if (info.IsDemand)
                {
                    dic.TryGetValue(objInfo1, out findItem);
                }
                else
                {
                    //红冲负数
                    entryId1 = (info.BillInfo.InterID == null ? "" : info.BillInfo.InterID.ToString().Trim()) + "#" + (info.BillInfo.EntryID == null ? "" : info.BillInfo.EntryID.ToString().Trim());
                    dic1.TryGetValue(entryId1, out findItem);
                }

                // When a requested bill has no row, the method returns at once and the items after
                // it in this list are not written.
                if (ObjectUtils.IsNullOrEmpty(findItem))
                {
                    return;
                }
                // Overwrites any earlier cache entry with the same key.
                billDataCache[kValue] = findItem;
            }
        }
        #endregion

        #region  调整数据判断

        /// <summary>
        /// 是否需要重新计算需求
        /// 1. 检查需求单据是否健在
        /// </summary>
        /// <param name="rowData"></param>
        public bool ValidationCascadeData(DynamicObject rowData)
        {
            bool result = false;

            // Missing quantities default to 0 through the defaults given to GetDynamicValue.
            string relationFormId = rowData.GetDynamicValue<string>("RelationFormId_Id");
            decimal reserveQty = rowData.GetDynamicValue<decimal>("BaseReserveQty", 0);
            decimal unClosedQty = rowData.GetDynamicValue<decimal>("BaseUnFinishQty", 0);

            // 1. 检查需求单据是否健在
            // 1.1 检查BOM是否被删除
            if (ppbomFormId.Keys.Contains(relationFormId)
                && reserveQty != unClosedQty)
            {
                // A plan order counts only when its bill, loaded as non-demand, has a BomId_Id
                // above 0; the other two forms count without a lookup.
                if (relationFormId.EqualsIgnoreCase("PLN_PLANORDER"))
                {
                    // 对计算计划订单做特殊处理，如果不通过反查，没有办法查询出对应的BOMId
                    OriBillInfo billInfo = new OriBillInfo(relationFormId,
                        rowData.GetDynamicValue<string>("RelationInterId"),
                        rowData.GetDynamicValue<string>("RelationEntryId"));
                    ReserveQueryBillInfo queryBillInfo = new ReserveQueryBillInfo(billInfo, false, "");
                    DynamicObject ppBom = this.GetBillDataFromCache(queryBillInfo);
                    long bomId = ppBom.GetDynamicValue<long>("BomId_Id", 0);
                    if (bomId > 0)
                    {
                        result = true;
                    }
                }
                else
                {
                    result = true;
                }

            }
            return result;
        }

        /// <summary>
        /// 是否采购来源关系（需求方计算的时候，这种情况不计算）
        /// </summary>
        /// <param name="rowData"></param>
        /// <returns></returns>
        public bool IsPurchaseBill(DynamicObject rowData)
        {
            bool result = false;

            string relationFormId = rowData.GetDynamicValue<string>("RelationFormId_Id");

            // Purchase orders and requisitions always count, compared case-insensitively.
            if (relationFormId.EqualsIgnoreCase("PUR_PurchaseOrder")
                || relationFormId.EqualsIgnoreCase("PUR_Requisition"))
            {
                result = true;
            }
            // 在采购入库前倒冲关系要判定
            else if (relationFormId.EqualsIgnoreCase("PLN_PLANORDER"))
            {
                // 对计算计划订单做特殊处理，如果不通过反查，没有办法查询出对应的BOMId
                OriBillInfo billInfo = new OriBillInfo(relationFormId,
                    rowData.GetDynamicValue<string>("RelationInterId"),
                    rowData.GetDynamicValue<string>("RelationEntryId"));
                ReserveQueryBillInfo queryBillInfo = new ReserveQueryBillInfo(billInfo, false, "");
                DynamicObject ppBom = this.GetBillDataFromCache(queryBillInfo);
                // 倒冲计划订单的BomId是空的
                long bomId = ppBom.GetDynamicValue<long>("BomId_Id", 0);
                // A plan order counts here when its loaded bill has BOM id 0, the reverse of the
                // test in ValidationCascadeData; any other form gives false.
                if (bomId == 0)
                {
                    result = true;
                }
            }
            return result;
        }

        #endregion

        #region 数据管理逻辑

        /// <summary>
        /// 单据体，单据体的直接供应来源，直接需求的对象
        /// 
        /// 物料，产品，需求方时间，日期，日期合理性
        /// 供应方的时间
        /// 
        /// 关联方式按订单，供应来源单据体响应来源单据体和需求单据其体
        /// 
        /// 需求单的上下级，上级指向需求单据的需求单据体，下级指向需求单据的供应来源单据体
        /// 
        /// </summary>
        /// <param name="lstBillInfo"></param>
        public List<ReserveLinkView> GetReserveLinkByBillInfo(List<OriBillInfo> lstBillInfo)
        {
            List<ReserveLinkView> lstResult = new List<ReserveLinkView>();
            if (lstBillInfo.IsEmpty())
            {
                return lstResult;
            }

            IOperationResult result = AppServiceContext.GetService<IReserveLinkQueryService>()
                .GetReserveLinkTree(_ctx, lstBillInfo);

            // The engine returns its link tree in FuncResult, cast here to a list of
            // ReserveLinkView.
            lstResult = (List<ReserveLinkView>)result.FuncResult;

            //关联关系，需求方为空时，需求单据为当前单据
            foreach (ReserveLinkView item in lstResult)
            {
                // With a blank DemandInterID the source is copied into the demand fields; a source
                // PRD_MO/100/5 becomes demand PRD_MO/100/5, so later code reads the demand side
                // the same way for every link.
                if (string.IsNullOrWhiteSpace(item.DemandInterID))
                {
                    item.DemandFormID_Id = item.SrcFormID_Id;
                    item.DemandInterID = item.SrcInterID;
                    item.DemandEntryID = item.SrcEntryID;
                    item.DemandBillNO = item.SrcBillNo;
                }
            }

            //当关系追溯引擎没有数据的情况下，用Mrp对应的关系进行查询
            if (lstResult.IsEmpty())
            {
                List<ReserveQueryBillInfo> billInfos = new List<ReserveQueryBillInfo>();
                foreach (var item in lstBillInfo)
                {
                    // 从关系追溯引擎获取的源数据：lstAllLinks的时候，会去重复，这里要把比如：STK_Inventory 也会有重复
                    if (ppbomFormId.Keys.Contains(item.FormID) || item.FormID == "STK_Inventory")
                    {
                        billInfos.Add(new ReserveQueryBillInfo(item, false, ""));
                    }
                    else
                    {
                        billInfos.Add(new ReserveQueryBillInfo(item, true, ""));
                    }
                }
                GetBillInfoByMrpMapInfo(billInfos);
            }
            else
            {
                // Links are stored in dicAllLinks before their bills are loaded; both steps use
                // the same list.
                AddLinkCache(lstResult);
                this.GetAllBillInfoByReserveLink(lstResult);
            }
            return lstResult;
        }

        /// <summary>
        /// 根据关系引擎传入的单据查询他的上下级关系
        /// </summary>
        /// <param name="lstBillInfo"></param>
        /// <returns></returns>
        public List<ReserveLinkView> GetAllReserveLink(List<OriBillInfo> lstBillInfo)
        {
            List<ReserveLinkView> lstResult = new List<ReserveLinkView>();
            if (lstBillInfo.IsEmpty())
            {
                return lstResult;
            }

            DynamicObject[] allLinks = AppServiceContext.GetService<IReserveLinkQueryService>()
                .GetAllRelationLink(_ctx, lstBillInfo);

            foreach (var item in allLinks)
            {
                // 关系追溯实体克隆一次，再创建对象，不然会由于关系追溯引擎缓存的是reserveLinkEntity.DynamicObject,
                // 再操作本类缓存的时候，会把单据体关系引擎单据体一起操作
                ReserveLinkView reserveLinkview = new ReserveLinkView(OrmUtils.Clone(item, false, false) as DynamicObject);
                lstResult.Add(reserveLinkview);
            }
            // Adds the clones to dicAllLinks by Id, replacing links already cached under the same
            // Id.
            AddLinkCache(lstResult);

            return lstResult;
        }


        #endregion

        #region  关系追溯引擎集合操作

        /// <summary>
        /// 获取基准单据体作为供应来源，需求方相关的所有单据体
        /// 引擎中所有的关系行 中，供应来源匹配的所有供应方的关系行
        /// </summary>
        /// <param name="supplyBillInfo"></param>
        /// <returns></returns>
        public List<ReserveLinkView.Entity> GetReserveSupplyInfo(OriBillInfo supplyBillInfo)
        {
            List<ReserveLinkView.Entity> lst = new List<ReserveLinkView.Entity>();
            // Scans every cached link and entry, including links added after construction.
            foreach (var link in this.dicAllLinks.Values)
            {
                // 供应单据单据体
                foreach (var supply in link.EntityList)
                {
                    // All four parts must match: form id and inter id exactly, entry id and entity
                    // key after trimming the link side only; a null entry id or entity key never
                    // matches.
                    if (supply.SupplyFormID_Id == supplyBillInfo.FormID
                        && supply.SupplyInterID == supplyBillInfo.InterID
                        && supply.SupplyEntryID != null && supply.SupplyEntryID.Trim() == supplyBillInfo.EntryID
                        && supply.SupplyEntityKey != null && supply.SupplyEntityKey.Trim() == supplyBillInfo.Entrykey)
                    {
                        lst.Add(supply);
                    }
                }
            }

            return lst;

        }


        #endregion

        #region 性能优化:MRP计算结果账户查询优化

        /// <summary>
        /// 性能优化:获取MRP计算账户方案要查询的字段
        /// </summary>
        /// <returns></returns>
        public List<string> GetMrpCalBillQueryField()
        {
            // FD fields belong to FDemandEntity and FS fields to FSupplyEntity of PLN_MRPCALCBILL;
            // a field listed here is loaded, and any field of those entities left out goes to the
            // exclude list. A new list is built on each call.
            List<string> lstContain = new List<string>
            {
                // 需求单据体
                "FDRelationFormId"
                , "FDRelationInterId"
                , "FDRelationEntryId"
                , "FDRelationBillNo"
                , "FDRelationEntrySeq"
                , "FDUnitId"
                , "FDBaseUnitID"
                , "FDMaterialId"
                , "FDQty"
                , "FDBaseQty"
                , "FDBaseOrderQty"
                , "FDDemandDate"
                , "FDPlanStartDate"
                , "FDDemandOrgId"
                , "FDBaseNumerator"
                , "FDBaseDenominator"
                , "FDScrapRate"
                , "FDBaseFixScrapQty"
                , "FDSupRate"
                , "FDBomId"
                , "FDStockId"
                , "FDStockLocId"
                , "FDAuxPropId"
                // 供应单据体
                , "FSRelationFormId"
                , "FSRelationInterId"
                , "FSRelationEntryId"
                , "FSRelationBillNo"
                , "FSRelationEntrySeq"
                , "FSUnitId"
                , "FSBaseUnitID"
                , "FSMaterialId"
                , "FSQty"
                , "FSBaseQty"
                , "FSBaseSupplyQty"
                , "FSSupplyDate"
                , "FSPlanStartDate"
                , "FSSupplyOrgId"
                , "FSYieldRate"
                , "FSBomId"
                , "FSStockId"
                , "FSStockLocId"
                , "FSRelationBillTypeId"
                , "FSAuxPropId"
            };

            return lstContain;
        }

        /// <summary>
        /// 性能优化，获取MRP计算账户方案要排除的字段（通过查询MRP计算账户结果字段和要排除的字段（包含的使用DynamicObject.Convert的时候会报错；所以排除需要性能优化不加载的字段））
        /// </summary>
        /// <param name="lstContainField"></param>
        /// <returns></returns>
        public List<string> GetMrpCalBillExceptField(List<string> lstContainField)
        {
            List<string> lstExceptField = new List<string>(); //性能优化不加载的字段
            // Loads the MRP calculation result metadata on every call; the constructor calls this
            // once per instance.
            FormMetadata mrpAccountTableMetaData = AppServiceContext.MetadataService.Load(this._ctx, "PLN_MRPCALCBILL", true) as FormMetadata;//MRP计算结果对应的实体
            Entity demandEntity = mrpAccountTableMetaData.BusinessInfo.GetEntity("FDemandEntity");
            Entity supplyEntity = mrpAccountTableMetaData.BusinessInfo.GetEntity("FSupplyEntity");
            //获取排除查询字段
            foreach (Field f in demandEntity.Fields)
            {
                // List.Contains compares strings ordinally, so a key that differs only in case is
                // excluded.
                if (!lstContainField.Contains(f.Key))
                {
                    lstExceptField.Add(f.Key);
                }
            }
            // Supply fields are appended after demand fields, and a key found in both entities is
            // added twice.
            foreach (Field f in supplyEntity.Fields)
            {
                if (!lstContainField.Contains(f.Key))
                {
                    lstExceptField.Add(f.Key);
                }
            }

            return lstExceptField;
        }

        #endregion

        /// <summary>
        /// 获取废品率计算规则（损耗计算公式）
        /// </summary>
        public Enu_ScrapRateType GetScrapRateType(long orgId)
        {         
            Enu_ScrapRateType scrapRateType = Enu_ScrapRateType.BeforUseQtyBom;
            // Reads LossFormula from MFG_EngParameter for the given org, defaulting to
            // BeforUseQtyBom; the int is cast straight to the enum, so a stored value outside its
            // members gives an undefined value. The assignment on the line above is always
            // overwritten.
            scrapRateType = (Enu_ScrapRateType)AppServiceContext.CommonService.GetSystemProfile<int>(_ctx, orgId, "MFG_EngParameter", "LossFormula", (int)Enu_ScrapRateType.BeforUseQtyBom);

            return scrapRateType;
        }
    }
}
