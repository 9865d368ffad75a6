/*
 * Turns MRP supply data into reservation supply rows and narrows and orders supply rows for a
 * production-order reservation form. ConvertWillInBillToSupplyRows builds one supply-entity row
 * per usable supply line, with remaining quantities, dates and a match key. The three
 * GetSupplyDataBy… methods read the view's ParameterData, DataObject and the ppbomDatas
 * collection. They filter by chosen document types, by chosen stocks for inventory, and by the
 * demand of selected order entries. SortMatchSupply replaces form ids with rank strings and orders
 * rows by material and rank. GetPrdPPBomData queries component-list entries for one order entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper.PLN;
using BottomSubEntity = IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveViewDataView.BottomSubEntity;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单创建预留
    /// </summary>
    public partial class MoReserve : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 将供给明细转换成供应材料清单的格式
        /// </summary>
        private List<BottomSubEntity> ConvertWillInBillToSupplyRows(DynamicObject mrpCalBill)
        {
            // An empty list is returned both when no bill is given and when the bill has no supply
            // data.
            List<BottomSubEntity> rows = new List<BottomSubEntity>();
            if (mrpCalBill == null)
            {
                return rows;
            }

            var mrpExcuteCalView = new MrpCalcBillView(mrpCalBill);

            // The identity Select copies the list but keeps the same row objects, so changing a
            // row further down also changes the bill view's supply data.
            var lgos = mrpExcuteCalView.SupplyDataList.Select(c => c).ToList();
            if (ListUtils.IsEmpty(lgos))
            {
                return rows;
            }

            // 取下单日期
            var dateNow = TimeServiceHelper.GetSystemDateTime(this.View.Context);

            // 此供给单据为计划需求单，Key为计划需求单内码,计算计划需求单审批日期使用
            var requirementOrder = lgos.Where(p => StringUtils.EqualsIgnoreCase(p.RelationFormId_Id, "PLN_REQUIREMENTORDER")).Select(d => Convert.ToInt64(d.RelationInterId)).ToList();
            // Holds the ids of requirement orders that count as approved, as strings. The service
            // is called only when some supply line is a requirement order; otherwise the list
            // stays empty.
            var requirementOrderApproveDate = new List<string>();
            if (!ListUtils.IsEmpty(requirementOrder))
            {
                requirementOrderApproveDate = RequirementOrderServiceHelper.GetApproveRoId(this.View.Context, requirementOrder);
            }

            // 单据日期索引
            Dictionary<string, Dictionary<string, string>> dates = new Dictionary<string, Dictionary<string, string>>();
            // Replaces the empty dictionary. The outer key is the supply form id, and the inner
            // key is "interId+entryId".
            dates = ReserveViewServiceHelper.GetSupplyDemBillInfo(this.View.Context, mrpCalBill);

            // New rows get the data type of the FSupplyEntity entry so they can sit in that
            // entity.
            var subEntity = this.View.BusinessInfo.GetEntity("FSupplyEntity");

            foreach (var rawRow in lgos)
            {
                // A requirement-order line is kept only if its id is in the approved list; every
                // other form passes. For example, requirement order 1001 is dropped unless "1001"
                // was returned above.
                if (!StringUtils.EqualsIgnoreCase(rawRow.RelationFormId_Id, "PLN_REQUIREMENTORDER") || requirementOrderApproveDate.Contains(rawRow.RelationInterId))
                {
                    var dynamicObject = new DynamicObject(subEntity.DynamicObjectType);
                    var relationDataRow = new BottomSubEntity(dynamicObject);
                    relationDataRow.SupplyOrgID_Id = rawRow.SupplyOrgId_Id;
                    relationDataRow.SupplyFormID_Id = rawRow.RelationFormId_Id;
                    relationDataRow.SupplyInterID = rawRow.RelationInterId;
                    relationDataRow.SupplyEntryId = rawRow.RelationEntryId;
                    relationDataRow.SupplyBillNO = rawRow.RelationBillNo;
                    relationDataRow.SupplySeqNO = rawRow.RelationEntrySeq;

                    // 按照业务对象供需关系中的单据日期获取供给单据日期
                    if (dates.Keys.Contains(rawRow.RelationFormId_Id))
                    {
                        // A blank entry id is set to "" so the lookup key becomes, for example,
                        // "1001+". This changes the source row, and it happens only when the form
                        // appears in dates. The later SupplyMatchKey sees the same value.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(rawRow.RelationEntryId))
                        {
                            rawRow.RelationEntryId = "";
                        }

                        if (dates[rawRow.RelationFormId_Id].ContainsKey(rawRow.RelationInterId + "+" + rawRow.RelationEntryId))
                        {
                            // The looked-up value goes into SupplyDemBillNO. If no key matches,
                            // the field is left unset.
                            relationDataRow.SupplyDemBillNO = dates[rawRow.RelationFormId_Id][rawRow.RelationInterId + "+" + rawRow.RelationEntryId];
                        }
                    }

                    relationDataRow.SupplyMaterialID_Id = rawRow.MaterialId_Id;
                    // The quantities below use BaseTotalQty minus Qty. With total 100 and Qty 30,
                    // BaseCSupplyQty, BaseSupplyQty, BaseOriSupplyQty and BaseSupplyTotalQty all
                    // become 70. LessReserveQty also subtracts the raw row's BaseSupplyQty: if
                    // that is 50, 100-50-30 gives 20.
                    relationDataRow.BaseSupplyUnitID_Id = rawRow.BaseUnitID_Id;

                    // 供给剩余数量
                    relationDataRow.DataEntity.SetDynamicObjectItemValue("BaseCSupplyQty", rawRow.BaseTotalQty - rawRow.Qty);

                    // 供给数量
                    relationDataRow.BaseSupplyQty = rawRow.BaseTotalQty - rawRow.Qty;

                    // 预留数量
                    relationDataRow.BaseActSupplyQty = 0M;

                    // 原始供给数量
                    relationDataRow.BaseOriSupplyQty = relationDataRow.BaseSupplyQty;

                    // 供给日期
                    relationDataRow.SupplyDate = rawRow.SupplyDate;

                    // 仓库
                    relationDataRow.SupplyStockID_Id = rawRow.StockId_Id;

                    // 仓位
                    relationDataRow.SupplyStockLocID_Id = rawRow.StockLocId_Id;

                    // BOM
                    relationDataRow.SupplyBomID_Id = rawRow.BomId_Id;

                    // 批号
                    relationDataRow.SupplyLot_Id = rawRow.Lot_Id;
                    // The lot text is copied with the lot id so the row can show a lot that has no
                    // id.
                    relationDataRow.SupplyLot_Text = rawRow.Lot_Text;

                    // 辅助属性
                    relationDataRow.SupplyAuxproID_Id = rawRow.AuxPropId_Id;

                    // 采购未全检数量
                    relationDataRow.LessReserveQty = rawRow.BaseTotalQty - rawRow.BaseSupplyQty - rawRow.Qty;

                    // 供给表体剩余可采购数量
                    relationDataRow.BaseSupplyTotalQty = rawRow.BaseTotalQty - rawRow.Qty;

                    // 供给业务关联物料按大套关系追溯的大套最终目标订单
                    relationDataRow.SupplyMtoNO = rawRow.MtoNo;

                    // 供给货主类型
                    relationDataRow.DataEntity.SetDynamicObjectItemValue("OwnerTypeId", rawRow.DataEntity.GetDynamicValue<string>("OwnerTypeId", null));

                    // 供给货主
                    relationDataRow.DataEntity.SetDynamicObjectItemValue("OwnerId_Id", rawRow.DataEntity.GetDynamicValue<long>("OwnerId_Id", 0L));

                    // 供给数量
                    relationDataRow.DataEntity.SetDynamicObjectItemValue("BaseTotalQty", rawRow.BaseTotalQty);

                    // 分配数量
                    relationDataRow.DataEntity.SetDynamicObjectItemValue("BaseAllocateQty", 0);

                    // 预留数量
                    relationDataRow.DataEntity.SetDynamicObjectItemValue("BaseActSupplyQty", rawRow.Qty);

                    // 是否可预留
                    relationDataRow.DataEntity.SetDynamicObjectItemValue("SIsSelect", true);

                    // 供给业务关联项目号
                    relationDataRow.DataEntity.SetDynamicObjectItemValue("ProjectNo", rawRow.ProjectNo);

                    // Entity key, priority, yield rate and match key are written straight into the
                    // data entity rather than through typed properties.
                    relationDataRow.DataEntity.SetDynamicObjectItemValue("SupplyEntityKey", rawRow.RelationEntityKey);

                    // 供给优先级
                    relationDataRow.DataEntity.SetDynamicObjectItemValue("SupplyPriority", rawRow.Priority);

                    // 良率
                    relationDataRow.DataEntity.SetDynamicObjectItemValue("YieldRate", rawRow.YieldRate);
                    // The key has the form formId&interId&entryId, the same shape that
                    // GetSupplyDataByNeedDataFilter builds to link supply to demand. It is built
                    // from raw ids, so the bill-number suffix added below does not affect it.
                    relationDataRow.DataEntity.SetDynamicObjectItemValue("SupplyMatchKey", rawRow.RelationFormId_Id + "&" + rawRow.RelationInterId + "&" + rawRow.RelationEntryId);
                    // SortSupplyFormId starts as the raw form id; SortMatchSupply later swaps it
                    // for a rank string.
                    relationDataRow.SortSupplyFormId = relationDataRow.SupplyFormID_Id;
                    // Adds the entry sequence to the shown bill number, for example "PO001" with
                    // sequence 3 becomes "PO001/3". A sequence of 0 or less leaves the number as
                    // it is.
                    if (!string.IsNullOrWhiteSpace(relationDataRow.SupplyBillNO) && relationDataRow.SupplySeqNO > 0)
                    {
                        relationDataRow.SupplyBillNO = relationDataRow.SupplyBillNO + "/" + relationDataRow.SupplySeqNO.ToString();
                    }

                    // For inventory, the supply date is replaced by the stock record's production
                    // date.
                    if (StringUtils.EqualsIgnoreCase(relationDataRow.SupplyFormID_Id, "STK_Inventory"))
                    {
                        // 库存
                        FormMetadata srcMeta = (FormMetadata)MetaDataServiceHelper.Load(Context, "STK_Inventory", true);
                        // The metadata and the inventory record are loaded again for each
                        // inventory row, using SupplyInterID as the record key.
                        var entitys = BusinessDataServiceHelper.LoadSingle(Context, relationDataRow.SupplyInterID, srcMeta.BusinessInfo.GetDynamicObjectType(), null);
                        var produceDate = entitys.GetDynamicValue<DateTime>("ProduceDate", default(DateTime));
                        // When the record has no production date, the system date fetched once
                        // before the loop is used.
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(Convert.ToString(entitys["ProduceDate"]))) {
                            relationDataRow.SupplyDate = produceDate;
                        }
                        else
                        {
                            relationDataRow.SupplyDate = dateNow;
                        }
                    }

                    rows.Add(relationDataRow);
                }
            }

            // 排序
            rows.Sort("SortSupplyFormId ASC,SupplyDate ASC");
            // At this point SortSupplyFormId still holds form ids, so rows are ordered by form id
            // as text and then by date.
            return rows;
        }
		
        /// <summary>
        /// 根据单据类型过滤供给
        /// </summary>
        /// <param name="supplyDatas">供给单集合</param>
        /// <returns>过滤后供给单集合</returns>
        private List<DynamicObject> GetSupplyDataByDocFilter(List<DynamicObject> supplyDatas)
        {
            // SupplyDoc holds comma-separated document codes chosen in the filter parameters.
            string supplyDoc = string.Empty;
            var objFilter = this.View.Model.ParameterData;
            if (!ObjectUtils.IsNullOrEmpty(objFilter))
            {
                supplyDoc = objFilter.GetDynamicValue<string>("SupplyDoc", null);
            }

            // With no codes, the caller's list is returned unchanged.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(supplyDoc))
            {
                return supplyDatas;
            }

            // Codes 1 to 5 map to inventory, purchase requisition, purchase order, production
            // order and subcontract requisition. For example, "1,3" keeps inventory and
            // purchase-order rows. Unknown or padded codes such as "6" or " 3" add nothing, and if
            // no code is known, no row passes.
            var supplyDocs = supplyDoc.Split(',').ToList();
            var formIds = new List<string>();
            foreach (var s in supplyDocs)
            {
                if (s == "1")
                {
                    formIds.Add("STK_Inventory");
                }

                if (s == "2")
                {
                    formIds.Add("PUR_Requisition");
                }

                if (s == "3")
                {
                    formIds.Add("PUR_PurchaseOrder");
                }

                if (s == "4")
                {
                    formIds.Add("PRD_MO");
                }

                if (s == "5")
                {
                    formIds.Add("SUB_SUBREQORDER");
                }
            }

            // Form ids are matched exactly, with case, against SupplyFormID_Id.
            return supplyDatas.Where(w => formIds.Contains(w.GetDynamicValue<string>("SupplyFormID_Id", null))).ToList();
        }

        /// <summary>
        /// 根据仓库条件过滤供应单
        /// </summary>
        /// <param name="supplyDatas">供给单集合</param>
        /// <returns>过滤后供给单集合</returns>
        private List<DynamicObject> GetSupplyDataByStockFilter(List<DynamicObject> supplyDatas)
        {
            var objstockIds = new List<DynamicObject>();
            var objFilter = this.View.Model.ParameterData;

            if (!ObjectUtils.IsNullOrEmpty(objFilter))
            {
                // StockId is a multi-select collection whose rows carry StockId_Id.
                objstockIds = objFilter.GetDynamicValue<DynamicObjectCollection>("StockId", null).ToList();
            }

            // With no stock chosen, every row is kept.
            if (ListUtils.IsEmpty(objstockIds))
            {
                return supplyDatas;
            }

            var lstStockIds = objstockIds.Select(s => s.GetDynamicValue<long>("StockId_Id", 0L)).ToList();

            // Only inventory rows are checked against the chosen stocks; rows of every other form
            // pass. For example, with stock 5 chosen, inventory in stock 7 is dropped but a
            // purchase order for stock 7 stays.
            return supplyDatas.Where(w => ((lstStockIds.Contains(w.GetDynamicValue<long>("SupplyStockID_Id", 0L)) && w.GetDynamicValue<string>("SupplyFormID_Id", null) == "STK_Inventory")) || w.GetDynamicValue<string>("SupplyFormID_Id", null) != "STK_Inventory").ToList();
        }

        /// <summary>
        /// 根据已选的生产BOM过滤供应单
        /// </summary>
        /// <param name="supplyDatas">供应单集合</param>
        /// <returns>过滤后的供应单集合</returns>
        private List<DynamicObject> GetSupplyDataByNeedDataFilter(List<DynamicObject> supplyDatas)
        {
            var filterResult = new List<DynamicObject>();
            // Fetches the demand links for these supply rows. With no demand at all, the list is
            // returned unchanged.
            var demandDatas = MoReserveServiceHelper.GetNeedDatasBySupplyData(this.Context, supplyDatas);
            if (ListUtils.IsEmpty(demandDatas))
            {
                return supplyDatas;
            }

            // Key格式：供给单表单Id&供给单内码&供给单分录Id
            var moData = this.View.Model.DataObject;

            // 生产订单分录ID关联过滤出下层物料清单
            var moEntryData = moData.GetDynamicValue<DynamicObjectCollection>("PrdEntity", null);
            // Only production-order entries ticked with IsSelect decide which demand counts.
            var indirectMaterials = moEntryData.Where(w => w.GetDynamicValue<bool>("IsSelect", false)).ToList();
            var isSelectMoEntryIds = indirectMaterials.Select(s => s.GetDynamicValue<long>("PrdEntryId", 0L)).ToList();
            // ppbomDatas rows are tied to order entries by PPrdEntryId. Their PPBOMENTRYID matches
            // the alias used in GetPrdPPBomData.
            var selectBillEntryIds = ppbomDatas.Where(w => isSelectMoEntryIds.Contains(w.GetDynamicValue<long>("PPrdEntryId", 0L))).ToList();
            var ppbomEntryIds = selectBillEntryIds.Select(s => s.GetDynamicValue<string>("PPBOMENTRYID", null)).ToList();
            // Keeps demand whose FDEMANDENTRYID belongs to a component entry of a selected order
            // entry.
            var filterDemant = demandDatas.Where(w => ppbomEntryIds.Contains(w.GetDynamicValue<string>("FDEMANDENTRYID", null))).ToList();
            if (ListUtils.IsEmpty(filterDemant))
            {
                // When no selected demand remains, every row with zero BaseSupplyQty is removed.
                filterResult = supplyDatas.Where(w => w.GetDynamicValue<decimal>("BaseSupplyQty", 0M) == 0M).ToList();
            }
            else
            {
                // Demand keys use the same formId&interId&entryId shape as SupplyMatchKey.
                var supplyKeys = filterDemant.Select(s => s.GetDynamicValue<string>("FSUPPLYFORMID", null) + "&" + s.GetDynamicValue<string>("FSUPPLYINTERID", null) + "&" + s.GetDynamicValue<string>("FSUPPLYENTRYID", null)).ToList();
                // Only zero-quantity rows that are not linked to a selected demand are removed.
                // Rows with a nonzero quantity are always kept.
                filterResult = supplyDatas.Where(w => (w.GetDynamicValue<decimal>("BaseSupplyQty", 0M) == 0M && !supplyKeys.Contains(w.GetDynamicValue<string>("SupplyFormID_Id", null) + "&" + w.GetDynamicValue<string>("SUPPLYINTERID", null) + "&" + w.GetDynamicValue<string>("SupplyEntryId", null)))).ToList();
            }

            // Rows are removed after the query finishes, so the list is not changed while being
            // read. The caller's own list is changed and then returned.
            foreach (var d in filterResult)
            {
                supplyDatas.Remove(d);
            }

            return supplyDatas;
        }

        /// <summary>
        /// 匹配供给排序
        /// </summary>
        /// <param name="matchSupply">匹配供给数据集合</param>
        private void SortMatchSupply(List<BottomSubEntity> matchSupply)
        {
            // Each form id becomes a two-digit rank: inventory 99, production 90, subcontract 80,
            // purchase order 60, requisition 50, planned order 30, requirement order 25,
            // miscellaneous 20, transfer-in 10.
            foreach (BottomSubEntity sort in matchSupply)
            {
                switch (sort.SortSupplyFormId)
                {
                    case "STK_Inventory":
                        {
                            sort.SortSupplyFormId = Convert.ToString(99);
                            break;
                        }

                    case "PRD_MO":
                    case "PRD_PPBOM":
                        {
                            sort.SortSupplyFormId = Convert.ToString(90);
                            break;
                        }

                    case "SUB_SUBREQORDER":
                    case "SUB_PPBOM":
                        {
                            sort.SortSupplyFormId = Convert.ToString(80);
                            break;
                        }

                    case "PUR_PurchaseOrder":
                        {
                            sort.SortSupplyFormId = Convert.ToString(60);
                            break;
                        }

                    case "PUR_Requisition":
                        {
                            sort.SortSupplyFormId = Convert.ToString(50);
                            break;
                        }

                    case "PLN_PLANORDER":
                        {
                            sort.SortSupplyFormId = Convert.ToString(30);
                            break;
                        }

                    case "PLN_REQUIREMENTORDER":
                        {
                            sort.SortSupplyFormId = Convert.ToString(25);
                            break;
                        }

                    case "STK_MISCELLANEOUS":
                        {
                            sort.SortSupplyFormId = Convert.ToString(20);
                            break;
                        }

                    case "STK_TRANSFERIN":
                        {
                            sort.SortSupplyFormId = Convert.ToString(10);
                            break;
                        }

                    // Unlisted forms keep their form id. Ranks already assigned also land here, so
                    // a second call leaves them as they are.
                    default:
                        break;
                }
            }

            // All ranks have two digits, so comparing them as text gives numeric order. Within one
            // material, the descending rank puts inventory first, then production, subcontract,
            // purchase and planning supply. Ties are ordered by earlier date, then by lot number.
            matchSupply.Sort(" SupplyMaterialID.Number ASC, SortSupplyFormId DESC,SupplyDate ASC, SupplyLot.Number ASC");
        }

        /// <summary>
        /// 查询生产BOM用料清单数据
        /// </summary>
        /// <param name="moEntryId">生产订单分录id</param>
        /// <returns>生产BOM数据集合</returns>
        private DynamicObjectCollection GetPrdPPBomData(long moEntryId)
        {
            // Reads the component-list entries of one production order entry. Their quantities are
            // aliased, and the entry id is exposed as PPBOMENTRYID.
            var builder = new QueryBuilderParemeter
            {
                FormId = "PRD_PPBOM",
                SelectItems = SelectorItemInfo.CreateItems(
                    "FPrdOrgId AS PrdOrgId_Id",
                    "FEntity_FEntryId AS PPBOMENTRYID",
                    "FDosageType AS DosageType",
                    "FMaterialType AS MaterialType",
                    "FUseRate AS UseRate",
                    "FMUSTQTY AS MUSTQTY",
                    "FNeedQty2 AS NEEDQTY",
                    "FSTDQTY AS STDQTY",
                    "FNUMERATOR AS NUMERATOR",
                    "FDENOMINATOR AS DENOMINATOR",
                    "FFIXSCRAPQTY AS FIXSCRAPQTY",
                    "FSCRAPRATE AS SCRAPRATE",
                    "FUNITID AS UnitID_Id",
                    "FIsGetScrap AS IsGetScrapd",
                    "FPICKEDQTY AS PICKEDQTY",
                    "FGOODRETURNQTY AS GOODRETURNQTY",
                    "FINCDEFECTRETURNQTY AS INCDEFECTRETURNQTY",
                    "FRETURNQTY AS RETURNQTY"),
                FilterClauseWihtKey = $" FMOENTRYID={moEntryId} "
            };

            // The query runs in the form's context and returns one row per matching component
            // entry.
            return MFGServiceHelper.GetDynamicObjectCollection(Context, builder, null);
        }
    }
}
