/*
 * Builds the rows of an order chart that links a root production order (PRD_MO) or subcontract
 * requisition (SUB_SUBREQORDER) to the orders raised beneath it. GetExpandOption and
 * GetBomExpandParameters prepare the inputs for DoExpand. DoExpand runs a forward BOM query for
 * one unit of the root material and indexes the resulting nodes by entry id. GetSlaveMoBills and
 * GetSlaveReqOrders fetch child production and subcontract orders by source bill type, source
 * entry and sale-order entry. FillRootEntry and FillSubEntry copy fields from the root entry, or
 * from a fetched child row, into a row of the chart entity, and link the rows through the node's
 * RowId and ParentRowId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.App.Data;
using IxbeNo.MFG.Contracts;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;

using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.MFG.Contracts.ENG;

namespace IxbeNo.MFG.App
{
    public partial class CommonService : ICommonService
    {
        /// <summary>
        /// 补充子项单据显示数据
        /// </summary>
        private static DynamicObject FillSubEntry(Entity entity, OrderChartNode displayNode, DynamicObject row, DynamicObject displayRow)
        {
            // Rows returned by GetSlaveMoBills and GetSlaveReqOrders carry a literal billType
            // column, so this tells which query a child row came from and which field names it
            // uses.
            string displayBillType = displayRow.GetDynamicValue<string>("billType", null);
            switch (displayBillType)
            {
                // Subcontract rows take the organisation from FSubOrgId and the unit from FUnitID,
                // read stock-in quantity directly, and use FConveyDate as the actual start date.
                case "SUB_SUBREQORDER":
                    // A fresh row of the chart entity replaces whatever row the caller passed, so
                    // for a known bill type the incoming row is not modified.
                    row = new DynamicObject(entity.DynamicObjectType);
                    row.SetDynamicObjectItemValue("OrderOrgId_Id", displayRow.GetDynamicValue("FSubOrgId", 0L));
                    row.SetDynamicObjectItemValue("MaterialId_Id", displayRow.GetDynamicValue("FMaterialId", 0L));
                    row.SetDynamicObjectItemValue("OrderNo", displayRow.GetDynamicValue<string>("FBillNo", null));
                    row.SetDynamicObjectItemValue("BOMID_Id", displayRow.GetDynamicValue("FBomId", 0L));
                    row.SetDynamicObjectItemValue("UNITID_Id", displayRow.GetDynamicValue("FUnitID", 0L));
                    row.SetDynamicObjectItemValue("Qty", displayRow.GetDynamicValue("FQty", 0M));
                    row.SetDynamicObjectItemValue("StockInQty", displayRow.GetDynamicValue("FStockInQty", 0M));
                    row.SetDynamicObjectItemValue("PlanStartDate", displayRow.GetDynamicValue("FPlanStartDate", new DateTime()));
                    row.SetDynamicObjectItemValue("PlanFinishDate", displayRow.GetDynamicValue("FPlanFinishDate", new DateTime()));
                    row.SetDynamicObjectItemValue("StartDate", displayRow.GetDynamicValue("FConveyDate", new DateTime()));
                    row.SetDynamicObjectItemValue("FinishDate", displayRow.GetDynamicValue("FFinishDate", new DateTime()));
                    // Need date is not a separate column; it mirrors the planned finish date, the
                    // same as for the root row.
                    row.SetDynamicObjectItemValue("NeedDate", displayRow.GetDynamicValue("FPlanFinishDate", new DateTime()));
                    row.SetDynamicObjectItemValue("Supplier", displayRow.GetDynamicValue<string>("FSupplierName", null));
                    row.SetDynamicObjectItemValue("Seq", displayRow.GetDynamicValue("FTreeEntity_FSeq", 0));
                    row.SetDynamicObjectItemValue("Status", displayRow.GetDynamicValue<string>("FStatus", null));
                    break;
                // Production rows use FPrdOrgId and FUnitId, and their supplier text is the
                // workshop name aliased as FSupplierName in GetSlaveMoBills.
                case "PRD_MO":
                    row = new DynamicObject(entity.DynamicObjectType);
                    row.SetDynamicObjectItemValue("OrderOrgId_Id", displayRow.GetDynamicValue("FPrdOrgId", 0L));
                    row.SetDynamicObjectItemValue("MaterialId_Id", displayRow.GetDynamicValue("FMaterialId", 0L));
                    row.SetDynamicObjectItemValue("OrderNo", displayRow.GetDynamicValue<string>("FBillNo", null));
                    row.SetDynamicObjectItemValue("BOMID_Id", displayRow.GetDynamicValue("FBomId", 0L));
                    row.SetDynamicObjectItemValue("UNITID_Id", displayRow.GetDynamicValue("FUnitId", 0L));
                    row.SetDynamicObjectItemValue("Qty", displayRow.GetDynamicValue("FQty", 0M));
                    // Net stock-in is qualified plus failed plus scrap stock-in, minus returned
                    // stock. For example, 10 + 2 + 1 - 3 gives 10. This matches the formula
                    // FillRootEntry uses for a root production order.
                    row.SetDynamicObjectItemValue("StockInQty", displayRow.GetDynamicValue("FStockInQuaAuxQty", 0M) + displayRow.GetDynamicValue("FStockInFailAuxQty", 0M) + displayRow.GetDynamicValue("FStockInScrapQty", 0M) - displayRow.GetDynamicValue("FReStkQty", 0M));
                    row.SetDynamicObjectItemValue("PlanStartDate", displayRow.GetDynamicValue("FPlanStartDate", new DateTime()));
                    row.SetDynamicObjectItemValue("PlanFinishDate", displayRow.GetDynamicValue("FPlanFinishDate", new DateTime()));
                    row.SetDynamicObjectItemValue("StartDate", displayRow.GetDynamicValue("FStartDate", new DateTime()));
                    row.SetDynamicObjectItemValue("FinishDate", displayRow.GetDynamicValue("FFinishDate", new DateTime()));
                    row.SetDynamicObjectItemValue("NeedDate", displayRow.GetDynamicValue("FPlanFinishDate", new DateTime()));
                    row.SetDynamicObjectItemValue("Supplier", displayRow.GetDynamicValue<string>("FSupplierName", null));
                    row.SetDynamicObjectItemValue("Seq", displayRow.GetDynamicValue("FTreeEntity_FSeq", 0));
                    row.SetDynamicObjectItemValue("Status", displayRow.GetDynamicValue<string>("FStatus", null));
                    break;
                // For any other bill type the caller's row is kept as passed, and only the link
                // and type fields below are set on it.
                default:
                    break;
            }

            // The first order under a node reuses the node's RowId, so the BOM node and that order
            // share one chart row. Each further order, or a row not found in Orders (IndexOf
            // returns -1), gets a new sequential GUID but the same ParentRowId, so it appears as a
            // sibling under the same parent.
            if (displayNode.Orders.IndexOf(displayRow) == 0)
            {
                row.SetDynamicObjectItemValue("RowId", displayNode.RowId);
            }
            else
            {
                row.SetDynamicObjectItemValue("RowId", SequentialGuid.NewGuid().ToString());
            }
            row.SetDynamicObjectItemValue("ParentRowId", displayNode.ParentRowId);

            // The source bill type is kept on the row so later steps can tell production rows from
            // subcontract rows.
            row.SetDynamicObjectItemValue("billType", displayBillType);

            return row;
        }

        /// <summary>
        /// 补充根单据显示数据行数据
        /// </summary>
        private static void FillRootEntry(Context ctx, string billType, string billNo, int seq, DynamicObject rootEntrydata, OrderChartNode displayNode, DynamicObject row) {
            // Fills the caller's row in place and returns nothing. The root row gets the node's
            // RowId but no ParentRowId, which makes it the top of the chart.
            row.SetDynamicObjectItemValue("BillType", billType);
            // The order organisation is the use organisation of the referenced material.
            // MaterialId must therefore hold a loaded material object rather than just an id.
            row.SetDynamicObjectItemValue("OrderOrgId_Id", 
                (rootEntrydata["MaterialId"] as DynamicObject).GetDynamicValue("UseOrgId_Id", 0L));
            row.SetDynamicObjectItemValue("MaterialId_Id", rootEntrydata.GetDynamicValue("MaterialId_Id", 0L));
            row.SetDynamicObjectItemValue("BOMID_Id", rootEntrydata.GetDynamicValue("BOMID_Id", 0L));
            row.SetDynamicObjectItemValue("UNITID_Id", rootEntrydata.GetDynamicValue("UNITID_Id", 0L));
            row.SetDynamicObjectItemValue("Qty", rootEntrydata.GetDynamicValue("Qty", 0M));
            row.SetDynamicObjectItemValue("PlanStartDate", rootEntrydata.GetDynamicValue("PlanStartDate", new DateTime()));
            row.SetDynamicObjectItemValue("PlanFinishDate", rootEntrydata.GetDynamicValue("PlanFinishDate", new DateTime()));
            row.SetDynamicObjectItemValue("Status", rootEntrydata.GetDynamicValue<string>("Status", null));
            // Defaults apply when the bill is not a production order and has no supplier: zero
            // stock-in and an empty supplier text.
            decimal stockInQty = 0;
            string supplierName = "";
            //判断是否是内部订单，根据单据类型判断
            if (billType == "PRD_MO")
            {
                // Same net stock-in formula as child production rows: qualified + failed + scrap -
                // returned.
                stockInQty = rootEntrydata.GetDynamicValue("StockInQuaAuxQty", 0M)
                    + rootEntrydata.GetDynamicValue("StockInFailAuxQty", 0M)
                    + rootEntrydata.GetDynamicValue("StockInScrapQty", 0M)
                    - rootEntrydata.GetDynamicValue("ReStkQty", 0M);
                // For production orders the workshop takes the supplier column, so the chart shows
                // the workshop name for internal orders.
                DynamicObject workshop = rootEntrydata.GetDynamicValue<DynamicObject>("WorkShopID", null);
                if (workshop != null)
                {
                    LocaleValue workshopName = workshop["Name"] as LocaleValue;
                    // The localized name is picked by the current user's locale id.
                    supplierName = workshopName[ctx.UserLocale.LCID];
                }
                // Production orders use their own StartDate as the actual start; other bills use
                // ConveyDate.
                row.SetDynamicObjectItemValue("StartDate", rootEntrydata.GetDynamicValue("StartDate", new DateTime()));
            }
            else
            {
                // Bills other than PRD_MO are treated as subcontract orders. Their stock-in
                // quantity is read directly, and their supplier name fills the supplier column.
                stockInQty = rootEntrydata.GetDynamicValue("StockInQty", 0M);
                DynamicObject supplier = rootEntrydata.GetDynamicValue<DynamicObject>("SupplierId", null);
                if (supplier != null)
                {
                    LocaleValue supplierLocaleValue = supplier["Name"] as LocaleValue;
                    supplierName = supplierLocaleValue[ctx.UserLocale.LCID];
                }
                row.SetDynamicObjectItemValue("StartDate", rootEntrydata.GetDynamicValue("ConveyDate", new DateTime()));
            }

            row.SetDynamicObjectItemValue("FinishDate", rootEntrydata.GetDynamicValue("FinishDate", new DateTime()));
            row.SetDynamicObjectItemValue("Supplier", supplierName);
            row.SetDynamicObjectItemValue("NeedDate", rootEntrydata.GetDynamicValue("PlanFinishDate", new DateTime()));
            row.SetDynamicObjectItemValue("StockInQty", stockInQty);
            row.SetDynamicObjectItemValue("OrderNo", billNo);
            // Seq comes from the caller rather than from the entry data, unlike child rows, which
            // take FTreeEntity_FSeq.
            row.SetDynamicObjectItemValue("Seq", seq);
            row.SetDynamicObjectItemValue("RowId", displayNode.RowId);
        }

        /// <summary>
        /// 获取根据单据类型 获取BOM展开参入参
        /// </summary>
        private Tuple<long, long, long, long> GetBomExpandParameters(string billType, DynamicObject rootEntryData)
        {
            long materialId, bomId, unitId, baseUnitId;
            // Both bill types read the same four fields. The tuple holds, in order, material, BOM,
            // unit and base unit ids, and any other type returns null, which callers must check
            // before unpacking.
            switch (billType)
            {
                case "SUB_SUBREQORDER":
                    materialId = rootEntryData.GetDynamicValue("MaterialId_Id", 0L);
                    bomId = rootEntryData.GetDynamicValue("BomId_Id", 0L);
                    unitId = rootEntryData.GetDynamicValue("UnitId_Id", 0L);
                    baseUnitId = rootEntryData.GetDynamicValue("BaseUnitId_Id", 0L);
                    return new Tuple<long, long, long, long>(materialId, bomId, unitId, baseUnitId);
                case "PRD_MO":
                    materialId = rootEntryData.GetDynamicValue("MaterialId_Id", 0L);
                    bomId = rootEntryData.GetDynamicValue("BomId_Id", 0L);
                    unitId = rootEntryData.GetDynamicValue("UnitId_Id", 0L);
                    baseUnitId = rootEntryData.GetDynamicValue("BaseUnitId_Id", 0L);
                    return new Tuple<long, long, long, long>(materialId, bomId, unitId, baseUnitId);
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// 获取BOM展开参数
        /// </summary>
        private MemBomExpandOption_ForPSV GetExpandOption(Context ctx) {
            MemBomExpandOption_ForPSV expandOption = null;
            AppServiceContext.MetadataService.Load(ctx, "ENG_BOM", true);
            expandOption= new MemBomExpandOption_ForPSV();
            expandOption.ExpandLevelTo = 0;
            expandOption.ExpandVirtualMaterial = false;
            expandOption.DeleteVirtualMaterial = false;
            expandOption.DeleteSkipRow = false;
            expandOption.ExpandSkipRow = false;
            expandOption.IsShowOutSource = false;
            // Each call creates a new expansion id, so separate expansions do not share one id.
            expandOption.BomExpandId = SequentialGuid.NewGuid().ToString();
            expandOption.ParentCsdYieldRate = true;
            expandOption.ChildCsdYieldRate = true;
            // IsShowOutSource is assigned twice; the later true value is the one in effect.
            expandOption.IsShowOutSource = true;
            expandOption.CsdSubstitution = true;
            // Each option gets its own fresh OperateOption, with no settings copied from
            // elsewhere.
            expandOption.Option = OperateOption.Create();
            return expandOption;
        }

        /// <summary>
        /// 执行BOM展开方法
        /// </summary>
        private Dictionary<string, OrderChartNode> DoExpand(Context ctx
            , MemBomExpandOption_ForPSV option
            , long materialId, long bomId, long unitId, long baseUnitId)
        {
            // The query gets a single source row with a need quantity of 1, so the quantities in
            // the result are per one unit of the root material.
            List<DynamicObject> rows = new List<DynamicObject>();
            BomForwardSourceDynamicRow bomForwardSourceDynamicRow = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
            bomForwardSourceDynamicRow.MaterialId_Id = materialId;
            bomForwardSourceDynamicRow.BomId_Id = bomId;
            bomForwardSourceDynamicRow.NeedQty = 1M;
            bomForwardSourceDynamicRow.UnitId_Id = unitId;
            bomForwardSourceDynamicRow.BaseUnitId_Id = baseUnitId;
            bomForwardSourceDynamicRow.TimeUnit = 1.ToString();
            rows.Add(bomForwardSourceDynamicRow.DataEntity);

            // Runs the forward BOM query with the given option and returns the expanded rows as
            // dynamic objects.
            List<DynamicObject> result = AppServiceContext.GetService<IBomQueryService>()
                .GetBomQueryForwardResult_ForPSV(ctx, rows, option);

            var resultDic = new Dictionary<string, OrderChartNode>();
            OrderChartNode node;
            // Sorting by BomLevel puts parents ahead of their children when the dictionary is
            // filled. OrderBy is stable, so rows on the same level keep the query's order.
            foreach (var item in result.OrderBy(x => x.GetDynamicValue("BomLevel", 0)))
            {
                node = new OrderChartNode();
                node.ExpandResult = item;
                node.BomLevel = item.GetDynamicValue("BomLevel", 0L);
                // EntryId and ParentEntryId from the expansion become the node's chart row id and
                // parent id, which FillRootEntry and FillSubEntry later copy onto rows.
                node.RowId = item.GetDynamicValue<string>("EntryId", null);
                node.ParentRowId = item.GetDynamicValue<string>("ParentEntryId", null);
                node.BomEntryId = item.GetDynamicValue("BomEntryId", 0L);
                // Dictionary.Add throws on a repeated EntryId, and on a null one, so each expanded
                // row must have a unique, non-null entry id.
                resultDic.Add(node.RowId, node);
            }
            return resultDic;
        }

        /// <summary>
        /// 获取下级生产订单
        /// </summary>
        private List<DynamicObject> GetSlaveMoBills(Context ctx
            , string rootBillType, long rootEntryId, long saleOrderEntryId)
        {
            var rows = new List<DynamicObject>();
            // Child production orders are matched on three conditions: source bill type, source
            // entry id equal to the root entry, and sale-order entry id. The two ids are numbers
            // written straight into the filter text, while the bill type goes in as a parameter.
            var builder = new QueryBuilderParemeter()
            {
                FormId = "PRD_MO",
                FilterClauseWihtKey = string.Format(" {0}=@SrcBillType and {1}={2} and {3}={4} ",
                    "FSrcBillType", "FSrcBillEntryId", rootEntryId,
                    "FSaleOrderEntryId", saleOrderEntryId),
                SelectItems = SelectorItemInfo.CreateItems(string.Format(" '{0}' as billType ", "PRD_MO"), "FID", "FBillNo"
                , "FPrdOrgId", "FTreeEntity_FEntryId", "FTreeEntity_FSeq"
                , "FQty", "FUnitId", "FMaterialId", "FBomId"
                , "FStockInQuaAuxQty", "FStockInFailAuxQty", "FStockInScrapQty", "FReStkQty"
                , "FPlanStartDate", "FPlanFinishDate", "FStartDate", "FFinishDate"
                , "FStatus", "FSrcBomEntryId"
                , "FWorkShopId.FNAME as FSupplierName"),
            };
            // A null bill type is sent as an empty string, so the query still runs and simply
            // matches rows whose source type is empty.
            var sqlParams = new List<SqlParam>() { new SqlParam("@SrcBillType", KDDbType.String, rootBillType ?? "") };
            var orders = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, builder, sqlParams);
            // Copies the query result into a plain list; no matches give an empty list, not null.
            rows.AddRange(orders);
            return rows;
        }

        /// <summary>
        /// 获取下级委外订单
        /// </summary>
        private List<DynamicObject> GetSlaveReqOrders(Context ctx, string billtype, long rootEntryId, long saleOrderEntryId)
        {
            var rows = new List<DynamicObject>();
            // Mirrors GetSlaveMoBills for subcontract requisitions, with the same three filter
            // conditions and the same parameter handling.
            var builder = new QueryBuilderParemeter()
            {
                FormId = "SUB_SUBREQORDER",
                FilterClauseWihtKey = string.Format(" {0}=@SrcBillType and {1}={2} and {3}={4} ",
                    "FSrcBillType", "FSrcBillEntryId", rootEntryId,
                    "FSaleOrderEntryId", saleOrderEntryId),
                SelectItems = SelectorItemInfo.CreateItems(string.Format(" '{0}' as billType ", "SUB_SUBREQORDER")
                , "FID", "FBillNo", "FSubOrgId", "FTreeEntity_FEntryId", "FTreeEntity_FSeq"
                , "FQty", "FUnitID", "FMaterialId", "FBomId", "FStockInQty"
                , "FPlanStartDate", "FPlanFinishDate", "FConveyDate", "FFinishDate"
                , "FStatus", "FSrcBomEntryId"
                , "FSUPPLIERID.FNAME as FSupplierName"),
            };
            // As in the production query, a null bill type is passed as an empty string.
            var sqlParams = new List<SqlParam>() { new SqlParam("@SrcBillType", KDDbType.String, billtype ?? "") };
            var orders = AppServiceContext.QueryService.GetDynamicObjectCollection(ctx, builder, sqlParams);
            rows.AddRange(orders);
            return rows;
        }
    }
}
