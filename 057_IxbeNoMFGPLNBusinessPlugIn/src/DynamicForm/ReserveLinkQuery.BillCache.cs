/*
 * Builds and caches the rows shown by the reserve-link query. GetReserveLinkFromCache collects
 * demand and supply bill identities for one material and keeps them in billListByMaterialId. Those
 * identities come from the link view in GetLinkViewWithMaterlIds and from three service lookups.
 * GetBillInfoByMrpMapInfo loads bill data only for identities whose key is not yet in
 * billDataCache. WriteToBillDataCache then matches that data by InterID#EntryID and stores it
 * under each identity's GetKey. CreateOrderListData reads billDataCache, so bills must be loaded
 * by GetBillInfoByMrpMapInfo first, or no rows are built for them.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 预留关系综合查询插件
    /// </summary>
    public partial class ReserveLinkQuery : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 创建单据查询数据对象 -用于赋值
        /// </summary>
        /// <param name="billInfos">基础单据信息</param>
        /// <returns>转换后数据</returns>
        private List<DynamicObject> CreateOrderListData(IEnumerable<ReserveQueryBillInfo> billInfos)
        {
            // Seq is assigned before the permission check, so a row dropped at that check leaves a
            // gap in the numbering (for example 1, 3).
            int seq = 1;//行号
            // Bills already seen are skipped by the Contains check below, which relies on
            // OriBillInfo equality; the first occurrence wins.
            List<OriBillInfo> billKeyInfos = new List<OriBillInfo>();//重复的
            List<DynamicObject> listData = new List<DynamicObject>();//关系查询结果列表
            // Its DynamicObjectType is used both to create each row and to load reference data at
            // the end.
            Entity topEntity = View.BusinessInfo.GetEntity("FTopEntity");//根据单据类型反射出单据的动态类型

            #region 是否启用按当前组织权限范围查询物料
            // The list stays empty when showOption is set, but the check before listData.Add also
            // requires showOption to be empty, so no org filtering happens then.
            List<long> lstOrgIds = new List<long>();
            if (ObjectUtils.IsNullOrEmpty(this.showOption))
            {
                lstOrgIds = GetOrgByFilter();
            }
            #endregion

            // 获取系统时间
            DateTime sysDate = MFGServiceHelper.GetSysDate(Context);
            // Each input bill yields at most one row: a row only when it is new, cached, inside
            // the date range and allowed by the org policy.
            foreach (ReserveQueryBillInfo billItem in billInfos)
            {
                if (billKeyInfos.Contains(billItem.BillInfo))
                { continue; }
                billKeyInfos.Add(billItem.BillInfo);

                // 日期
                DateTime billDate = DateTime.Now;
                DynamicObject billData = null;
                // 获取基础单据的cache数据
                string key = billItem.GetKey();
                // Bills not yet loaded into billDataCache leave billData null and produce no row.
                this.billDataCache.TryGetValue(key, out billData);
                if (null != billData)
                {
                    if (billItem.IsDemand)
                    {
                       billDate= billData.GetDynamicObjectItemValue<DateTime>("BillDate", DateTime.Now);
                    }
                    else
                    {
                        billDate = billData.GetDynamicObjectItemValue<DateTime>("BillDate", DateTime.Now);
                    }

                    //日期过滤
                    if (billDate < startTime || billDate > endTime)
                    {
                        billData = null;
                    }
                }
                if (null != billData)
                {
                    // Each row is a new top-entity object filled through the
                    // ReserveLinkQueryView.TopEntity wrapper and returned through its DataEntity.
                    DynamicObject data = new DynamicObject(topEntity.DynamicObjectType);
                    ReserveLinkQueryView.TopEntity top = new ReserveLinkQueryView.TopEntity(data);
                    top.BillFormId_Id = billItem.BillInfo.FormID;
                    top.BillInterId = billItem.BillInfo.InterID;
                    top.BillEntryId = billItem.BillInfo.EntryID;
                    long orgId = 0;
                    // Demand and supply rows differ only in the date field (DemandDate versus
                    // SupplyDate) and in the partner set (customer versus supplier).
                    if (billItem.IsDemand)
                    {
                        top.BillNo = billData.GetDynamicObjectItemValue<string>("RelationBillNo", "");
                        top.MaterialID_Id = billData.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                        top.UnitID_Id = billData.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
                        top.BomId_Id = billData.GetDynamicObjectItemValue<long>("BomId_Id", 0);
                        top.MtoNO = billData.GetDynamicObjectItemValue<string>("MtoNo", "");
                        top.BillLot_Id = billData.GetDynamicObjectItemValue<long>("Lot_Id", 0);
                        top.AuxPropId_Id = billData.GetDynamicObjectItemValue<long>("AuxPropId_Id", 0);
                        top.StockId_Id = billData.GetDynamicObjectItemValue<long>("StockId_Id", 0);
                        top.StockLocId_Id = billData.GetDynamicObjectItemValue<long>("StockLocId_Id", 0);
                        top.BillSeqNo = billData.GetDynamicObjectItemValue<long>("RelationEntrySeq", 0).ToString();
                        top.BizDate = billData.GetDynamicObjectItemValue<DateTime>("DemandDate", DateTime.Now);
                        top.Qty = billData.GetDynamicObjectItemValue<decimal>("BaseQty", 0);
                        billData.GetDynamicObjectItemValue<decimal>("BaseDemandQty", 0);
                        orgId = billData.GetDynamicObjectItemValue<long>("OrgId_Id", 0);
                        top.CustId_Id = billData.GetDynamicObjectItemValue<long>("CustId_Id", 0);
                    }
                    else
                    {
                        top.BillNo = billData.GetDynamicObjectItemValue<string>("RelationBillNo", "");
                        top.MaterialID_Id = billData.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                        top.UnitID_Id = billData.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
                        top.BomId_Id = billData.GetDynamicObjectItemValue<long>("BomId_Id", 0);
                        top.MtoNO = billData.GetDynamicObjectItemValue<string>("MtoNo", "");
                        top.BillLot_Id = billData.GetDynamicObjectItemValue<long>("Lot_Id", 0);
                        top.AuxPropId_Id = billData.GetDynamicObjectItemValue<long>("AuxPropId_Id", 0);
                        top.StockId_Id = billData.GetDynamicObjectItemValue<long>("StockId_Id", 0);
                        top.StockLocId_Id = billData.GetDynamicObjectItemValue<long>("StockLocId_Id", 0);
                        top.BillSeqNo = billData.GetDynamicObjectItemValue<long>("RelationEntrySeq", 0).ToString();
                        top.BizDate = billData.GetDynamicObjectItemValue<DateTime>("SupplyDate", DateTime.Now);
                        top.Qty = billData.GetDynamicObjectItemValue<decimal>("BaseQty", 0);
                        billData.GetDynamicObjectItemValue<decimal>("BaseSupplyQty", 0);
                        orgId = billData.GetDynamicObjectItemValue<long>("OrgId_Id", 0);
                        top.SupplierId_Id = billData.GetDynamicObjectItemValue<long>("SupplierId_Id", 0);
                    }
                    top.Seq = seq++;
                    // Inventory rows take the server date from GetSysDate instead of their stored
                    // supply date.
                    if (top.BillFormId_Id == "STK_Inventory")
                    {
                        top.BizDate = sysDate; // 库存的视同是当前日期
                    }

                    // Worked cases: BillNo "A" with seq 3 gives "A/3"; seq "0" or "" gives "A"; an
                    // inventory row with seq 3 gives "", while an inventory row with seq 0 still
                    // gives "A".
                    if (top.BillSeqNo == "" || top.BillSeqNo == "0")
                    {
                        top.BillNoAndSeq = top.BillNo;
                    }
                    else
                    {
                        top.BillNoAndSeq = top.BillFormId_Id == "STK_Inventory" ? "" : (top.BillNo + "/" + top.BillSeqNo); // 库存单据不应带上行号，毕竟行号无实意
                    }
                    // 控制实体
                    top.DstControlEntity = billItem.DstControlEntity;
                    #region 过滤数据权限
                    // The material policy is read once per row. Rows are dropped only under the
                    // CurrentOrg policy, when the row's orgId is not in lstOrgIds and showOption
                    // is empty.
                    BOSEnums.Enu_BaseDataPolicyType enumPolicy = MFGServiceHelper.GetBaseDataPolicyType(Context, "BD_MATERIAL");
                    if (enumPolicy == BOSEnums.Enu_BaseDataPolicyType.CurrentOrg && !lstOrgIds.Contains(orgId) && ObjectUtils.IsNullOrEmpty(this.showOption))
                    {
                        continue;
                    }
                    listData.Add(top.DataEntity);
                    #endregion
                }
            }
            // Reference data such as material and unit is loaded in one batch for all rows; this
            // is skipped when no row survived.
            if (!ListUtils.IsEmpty(listData))
            {
                //加载指定单据体的引用数据包
                DBServiceHelper.LoadReferenceObject(this.View.Context, listData.ToArray(), topEntity.DynamicObjectType);
            }
            // The result may be empty but is never null.
            return listData;
        }

        /// <param name="materialId">物料内码</param>
        /// <returns>根据物料获取相关的供需关系数据</returns>
        protected List<ReserveQueryBillInfo> GetReserveLinkFromCache(string materialId)
        {
            // A blank material id returns null rather than an empty list, so callers must handle
            // null.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialId))
            {
                return null;
            }
            List<ReserveQueryBillInfo> billInfos = new List<ReserveQueryBillInfo>();
            // TryGetValue sets billInfos to null when the id is absent. IsEmpty treats that null
            // and a cached empty list alike, so an empty result is queried again on every call.
            this.billListByMaterialId.TryGetValue(materialId, out billInfos);
            if (ListUtils.IsEmpty(billInfos))
            {
                List<string> materialIds = new List<string>() { materialId };
                // For a one-item list this returns a non-null list, so AddRange below is safe to
                // call on it.
                billInfos = this.GetLinkViewWithMaterlIds(materialIds);

                // 手工维护需求、关系类型为计划订单 但没有来源表及预留关系表的情况
                billInfos.AddRange(ReserveLinkServiceHelper.GetSrcBillByMamualReserve(Context, materialId)
                      .Select(c => new ReserveQueryBillInfo(c, false, "")).ToList());

                // 需求母单（半成品需求），且该子单对应的单据先进入预留关系表后生成关系查询的星型数据，没有更新Source单据导致关系查询数据丢失
                billInfos.AddRange(ReserveLinkServiceHelper.GetOnlyInParentDemandBills(Context, materialId)
                  .Select(c => new ReserveQueryBillInfo(c, false, "")).ToList());

                // 物料不再计划范围，工单用料没有直接生成投料计划的
                billInfos.AddRange(ReserveLinkServiceHelper.GetPLByMasteridInReserveLinkEntry(Context, materialId)
                   .Select(c => new ReserveQueryBillInfo(c, false, "")).ToList());


                // After de-duplication, every PPBOM form is removed and plan orders are removed
                // only when they are demand entries; supply plan orders stay.
                billInfos = billInfos.Distinct(new ReserveQueryBillInfoCompare()).ToList()
                     .Where(c => c.BillInfo.FormID != "SUB_PPBOM" && c.BillInfo.FormID != "PRD_PPBOM"
                         && (!(c.IsDemand && c.BillInfo.FormID == "PLN_PLANORDER"))) // 排除PPBOM + mrp的需求计划
                                       .ToList();
                // The filtered list is cached per material id, so later calls for the same
                // material skip every query above.
                this.billListByMaterialId[materialId] = billInfos;
            }
            return billInfos;
        }

        /// <summary>
        /// 计划跟踪表
        /// </summary>
        private List<ReserveQueryBillInfo> GetLinkViewWithMaterlIds(List<string> materialIds)
        {
            // An empty or null list returns null.
            if (ListUtils.IsEmpty(materialIds)) return null;

            // Each id passes through ToSafeId, so only digit strings reach the SQL text; "12a"
            // becomes "0".
            string ids = string.Join(",", materialIds.Select(id => ToSafeId(id)));
            string strFilter = string.Empty;

            // One id uses "=", several use "IN". Both forms match the header material or the
            // supply material, so view rows where the material appears only on the supply side are
            // loaded too.
            if (materialIds.Count == 1)
            {
                strFilter = string.Format(" (({0} ={1} ) or ({2} = {1})) ", "FMATERIALID", ToSafeId(materialIds[0]), "FSUPPLYMATERIALID");
            }
            else
            {
                strFilter = string.Format(" (({0} in ({1})) or ({2} in ({1}))) ", "FMATERIALID", ids, "FSUPPLYMATERIALID");
            }
            // The load runs against linkMetaData's business info with the filter above and returns
            // view rows whose supply lines sit in the "Entity" collection.
            DynamicObject[] dos = BusinessDataServiceHelper.Load(View.Context, LinkQuerySubBusinessInfo.GetDynamicObjectType(),
              new QueryBuilderParemeter
              {
                  BusinessInfo = linkMetaData.BusinessInfo,
                  FilterClauseWihtKey = strFilter
              });
            // 需求
            List<ReserveQueryBillInfo> billInfos = dos.Where(c =>
                materialIds.Contains(Convert.ToString(c["Material_Id"])) &&
                   (string)c["DemandFormID_Id"] != "STK_Inventory")
                    .Select(c => new ReserveQueryBillInfo((string)c["DemandFormID_Id"],
                        (string)c["DemandInterID"],
                        (string)c["DemandEntryID"], true, "")).ToList();

            // 供应
            foreach (var item in dos)
            {
                // Supply entries come from every row's sub-entity, matched on SupplyMaterialID_Id;
                // SupplyEntityKey becomes the entry's control entity.
                DynamicObjectCollection entityItems = (DynamicObjectCollection)item["Entity"];
                billInfos.AddRange(entityItems.Where(c => materialIds.Contains(Convert.ToString(c["SupplyMaterialID_Id"])))
                  .Select(c => new ReserveQueryBillInfo((string)c["SupplyFormID_Id"],
                      (string)c["SupplyInterID"],
                      (string)c["SupplyEntryID"], false,
                      (string)c["SupplyEntityKey"])).ToList());
            }
            // 清除掉重复的单据
            return billInfos.Distinct(new ReserveQueryBillInfoCompare()).ToList();
        }

        /// <summary>
        /// 物料内码只保留数字，避免拼入过滤条件
        /// </summary>
        private static string ToSafeId(string id)
        {
            // The value is normalised by parsing, so "007" becomes "7", while text that is not a
            // number or overflows long becomes "0".
            long value;
            return long.TryParse(id, out value) ? value.ToString() : "0";
        }

        /// <summary>
        /// 写入MrpMap信息
        /// </summary>
        /// <param name="billPkInfo">单据基本信息列表</param>
        protected void GetBillInfoByMrpMapInfo(IEnumerable<ReserveQueryBillInfo> billPkInfo)
        {
            // Only identities not yet in billDataCache are fetched, so repeated calls load only
            // new bills.
            List<ReserveQueryBillInfo> lsBillInfo = billPkInfo.Where(p => !this.billDataCache.Keys.Contains(p.GetKey())).ToList();
            if (ListUtils.IsEmpty(lsBillInfo)) { return; } // 某变动单的分录携带了哪些物料，也由此获取数据，二次查询该单据就变成了空了

            #region 按类型分批根据KEY获取mrpMap获取单据数据包
            // Each group shares form, demand flag and control entity, giving one service call per
            // group; its key is an anonymous type read through dynamic.
            IEnumerable<IGrouping<dynamic, ReserveQueryBillInfo>> billPkInfoGorupByBilltype = lsBillInfo.GroupBy(p => new { p.BillInfo.FormID, p.IsDemand, p.DstControlEntity });
            List<DynamicObject> listData = new List<DynamicObject>();
            foreach (var item in billPkInfoGorupByBilltype)
            {
                listData = new List<DynamicObject>();
                // A new option is built for each group so that the dstControlEntity of one group
                // does not carry into the next.
                OperateOption option = OperateOption.Create();
                option.SetVariableValue("dstControlEntity", item.Key.DstControlEntity);

                #region 获取接口要显示出来的字段
                option.SetVariableValue("selectFields", null);

                option.SetVariableValue("lstExceptField", lstExceptField);
                #endregion

                // The service returns the data for the whole group, and it is paired with the
                // group's identities in WriteToBillDataCache.
                listData = ReserveLinkServiceHelper.GetBillInfoWithMrpMapBill(View.Context, item.Key.FormID, item.Select(c => c.BillInfo).ToList(), item.Key.IsDemand, option);
                WriteToBillDataCache(item.Select(c => c).ToList(), listData);
            }
            #endregion
        }

        /// <summary>
        /// 写入DynamicObject数据到缓冲区
        /// </summary>  
        /// <param name="items">单据信息</param>
        /// <param name="billData">对应的业务数据</param>
        private void WriteToBillDataCache(List<ReserveQueryBillInfo> items, List<DynamicObject> billData)
        {
            DynamicObject billDataItem = null;
            // When the service returned nothing, no identity from the group is cached, and a later
            // call will request it again.
            if (ObjectUtils.IsNullOrEmpty(billData))
            { return; }

            // 先合并从MrpMap取到的数据，字典提升查询速度
            Dictionary<string, DynamicObject> dicDemand = new Dictionary<string, DynamicObject>();
            Dictionary<string, DynamicObject> dicSupplay = new Dictionary<string, DynamicObject>();

            string bfKey = string.Empty;
            string billDataItemKey = string.Empty;

            // 需求日期是按需求的来
            foreach (var item in billData)
            {
                // The key has the form "InterId#EntryId" with trimmed parts and "" for a missing
                // part; for example "1001" and " 5" give "1001#5". A later item with the same key
                // replaces an earlier one.
                bfKey = (item.GetDynamicObjectItemValue<string>("RelationInterId", null) == null ? "" : item["RelationInterId"].ToString().Trim()) + "#" + (item.GetDynamicObjectItemValue<string>("RelationEntryId", null) == null ? "" : item["RelationEntryId"].ToString().Trim());
                dicDemand[bfKey] = item;

                billDataItemKey = (item.GetDynamicObjectItemValue<string>("RelationInterId", null) == null ? "" : item["RelationInterId"].ToString().Trim()) + "#" + (item.GetDynamicObjectItemValue<string>("RelationEntryId", null) == null ? "" : item["RelationEntryId"].ToString().Trim());
                dicSupplay[billDataItemKey] = item;
            }

            // 从缓存数据里对应出需求、和供应单据
            foreach (var item in items)
            {
                string key = item.GetKey();
                // The identity's key is built the same way from BillInfo, so it matches only when
                // InterID and EntryID render to the same trimmed text.
                bfKey = (item.BillInfo.InterID == null ? "" : item.BillInfo.InterID.ToString().Trim()) + "#" + (item.BillInfo.EntryID == null ? "" : item.BillInfo.EntryID.ToString().Trim());
                // The dictionary is chosen by the identity's demand flag; since each group shares
                // one flag, every lookup in a call uses the same side.
                if (item.IsDemand)
                {
                    dicDemand.TryGetValue(bfKey, out billDataItem);
                }
                else
                {
                    dicSupplay.TryGetValue(bfKey, out billDataItem);
                }

                // An identity with no matching data stays out of the cache, so CreateOrderListData
                // skips it and GetBillInfoByMrpMapInfo will try it again later.
                if (ObjectUtils.IsNullOrEmpty(billDataItem))
                {
                    continue;
                }
                // The entry is stored under GetKey, the key that CreateOrderListData and
                // GetBillInfoByMrpMapInfo look up, not under the InterID#EntryID match key.
                this.billDataCache[key] = billDataItem;
            }
        } 

    }

}
