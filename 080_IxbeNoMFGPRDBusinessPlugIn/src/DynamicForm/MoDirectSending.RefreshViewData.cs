/*
 * Applies the stock-in and material-pick results passed in a dictionary to the form's "Entity"
 * rows, then refreshes the grid. Rows with RowType "1" are stock-in rows and rows with RowType "2"
 * are pick rows; a pick row carries the same RowId as the stock-in row it belongs to. Stock-in
 * rows first gain the returned produced and picked quantities. Pick rows then lose the returned
 * picked quantities. Finally each stock-in row with returned data passes its pick rows to
 * SetCalculatePickMtrlQty and ConverToBusinQty. Base quantities are summed directly, and business
 * quantities are derived through the unit conversions from GetUnitRate.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MoDirectSending;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产直送表单插件
    /// </summary>
    public partial class MoDirectSending : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 刷新视图数据
        /// </summary>
        /// <param name="backDatas"></param>
        private void RefreshViewData(Dictionary<string, object> backDatas)
        {
            // Materialised into a list so that the three passes below walk the same row objects,
            // and edits made in one pass are seen by the later ones.
            var entityRows = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null).ToList();

            // 缓存返回入库数据
            backDatas.TryGetValue("StockIn", out var objStockIn);
            // A missing "StockIn" entry gives null here, and the lookup dictionary then stays
            // empty unless the returned list has items.
            var stockInData = (List<ReturnInStockParam>)objStockIn;
            var stockInDict = new Dictionary<string, IGrouping<string, ReturnInStockParam>>();
            if (!ListUtils.IsEmpty(stockInData))
            {
                // Several returned records can belong to one stock-in row, so they are grouped by
                // row id and summed later.
                stockInDict = stockInData.GroupBy(x => x.stockInRowId).ToDictionary(x => x.Key);
            }

            // 缓存治具领料
            backDatas.TryGetValue("PickMtrl", out var objPickMtrl);
            var pickMtrlData = (List<ReturnPickMtrlParam>)objPickMtrl;
            var pickMtrlDict = new Dictionary<string, IGrouping<string, ReturnPickMtrlParam>>();
            var pickMtrlPPBOMDict = new Dictionary<long, IGrouping<long, ReturnPickMtrlParam>>();
            if (!ListUtils.IsEmpty(pickMtrlData))
            {
                pickMtrlDict = pickMtrlData.GroupBy(x => x.pickMtrlRowId).ToDictionary(x => x.Key);
                // The same pick records are indexed twice: by the row id they were created from,
                // for stock-in rows, and by PPBOM entry id, for pick rows.
                pickMtrlPPBOMDict = pickMtrlData.GroupBy(x => x.ppbomEntryId).ToDictionary(x => x.Key);
            }
            // Keys have the form "material_baseUnit_unit"; the indexer below throws if a row's
            // combination has no entry.
            var unitRateDict = GetUnitRate(Context, entityRows);
            // 入库行
            var inStockRows = entityRows.Where(x => x.GetDynamicValue<string>("RowType") == "1")?.ToList();
            // 领料行
            var returnRows = entityRows.Where(x => x.GetDynamicValue<string>("RowType") == "2")?.ToList();
            // 入库行设置入库业务数量和领料业务数量
            foreach (var inRow in inStockRows)
            {
                var inStockRowId = inRow.GetDynamicValue<string>("RowId");
                var materialId = inRow.GetDynamicValue("MasterId", 0L);
                var unitId = inRow.GetDynamicValue("UnitID_Id", 0L);
                var baseUnitId = inRow.GetDynamicValue("BaseUnitID_Id", 0L);
                var inStockType = inRow.GetDynamicValue<string>("InStockType");
                // Stock-in rows with no returned stock-in records are left untouched, even if pick
                // records exist for them.
                stockInDict.TryGetValue(inStockRowId, out var stockInGroup);
                // 已创建单据，返回入库数量
                if (!ObjectUtils.IsNullOrEmpty(stockInGroup))
                {
                    // The picked quantity comes from pick records whose row id equals this
                    // stock-in row's id; with none it stays 0.
                    pickMtrlDict.TryGetValue(inStockRowId, out var pickMtrlGroup);
                    var unitRateKey = string.Format("{0}_{1}_{2}", materialId, baseUnitId, unitId); // 计算单位汇率key
                    var unitConvert = unitRateDict[unitRateKey];
                    var pickBaseActualQty = 0m;
                    if (!ListUtils.IsEmpty(pickMtrlGroup))
                    {
                        pickBaseActualQty = pickMtrlGroup.Sum(x => x.baseActualQty);
                    }
                    var itemQty = inRow.GetDynamicValue("Qty", 0m);
                    var itemBaseQty = inRow.GetDynamicValue("BaseQty", 0m);
                    var itemYetStockInQty = inRow.GetDynamicValue("YetStockInQty", 0m);
                    var itemBaseYetStockInQty = inRow.GetDynamicValue("BaseYetStockInQty", 0m);
                    var itemYetPickOrNoPickQty = inRow.GetDynamicValue("YetPickOrNoPickQty", 0m);
                    var itemBaseYetPickOrNoPickQty = inRow.GetDynamicValue("BaseYetPickOrNoPickQty", 0m);
                    var itemPickQty = inRow.GetDynamicValue("PickQty", 0m);
                    var itemBasePickQty = inRow.GetDynamicValue("BasePickQty", 0m);

                    // 入库已生产数量
                    inRow.SetDynamicObjectItemValue("BaseYetStockInQty",itemBaseYetStockInQty + stockInGroup.Sum(x => x.basePrdRealQty));
                    // Returned quantities are in base units, and the business-unit field receives
                    // the same total converted. For example, a prior BaseYetStockInQty of 200 plus
                    // 300 returned gives 500.
                    inRow.SetDynamicObjectItemValue("YetStockInQty", itemYetStockInQty + unitConvert.ConvertQty(stockInGroup.Sum(x => x.basePrdRealQty), ""));
                    // 入库已发料数量
                    inRow.SetDynamicObjectItemValue("BaseYetPickOrNoPickQty", itemBaseYetPickOrNoPickQty + pickBaseActualQty);
                    inRow.SetDynamicObjectItemValue("YetPickOrNoPickQty", itemYetPickOrNoPickQty + unitConvert.ConvertQty(pickBaseActualQty, ""));
                    // 入库行 - 发料数量 = 入库数量 - 已发料数量
                    var tempPickQty = itemQty - inRow.GetDynamicValue("YetPickOrNoPickQty", 0m);
                    // Both differences read the already updated "yet picked" fields, so they
                    // include this refresh's picks.
                    var tempBasePickQty = itemBaseQty - inRow.GetDynamicValue("BaseYetPickOrNoPickQty", 0m);
                    // Only in-stock type "1" rewrites PickQty; other types keep their existing
                    // pick quantity.
                    if (inStockType.Equals("1"))
                    {
                        inRow.SetDynamicObjectItemValue("PickQty", tempPickQty);
                        inRow.SetDynamicObjectItemValue("BasePickQty", tempBasePickQty);
                    }

                    // Read back after the update so the remaining quantity uses the new totals.
                    // For example, BaseQty 1000 with 500 already in gives BaseInStockOrPickMtrlQty
                    // 500.
                    var yetProductQty = inRow.GetDynamicValue("YetStockInQty", 0m);
                    var baseYetProductQty = inRow.GetDynamicValue("BaseYetStockInQty", 0m);
                    // 入库行 - 入库/领料数量 = 数量 - 已入库数量
                    inRow.SetDynamicObjectItemValue("InStockOrPickMtrlQty", itemQty - yetProductQty);
                    inRow.SetDynamicObjectItemValue("BaseInStockOrPickMtrlQty", itemBaseQty - baseYetProductQty);
                }
            }

            // 领料行设置已领料数量
            foreach (var returnRow in returnRows)
            {
                var pickMtrlRowId = returnRow.GetDynamicValue<string>("RowId");
                // Pick rows are matched by PPBOM entry, so one pick row absorbs every returned
                // pick record for that entry, whichever row created it.
                var ppbomEntryId = returnRow.GetDynamicValue("PPBOMEntryId", 0L);
                var materialId = returnRow.GetDynamicValue("MasterId", 0L);
                var unitId = returnRow.GetDynamicValue("UnitID_Id", 0L);
                var baseUnitId = returnRow.GetDynamicValue("BaseUnitID_Id", 0L);
                pickMtrlPPBOMDict.TryGetValue(ppbomEntryId, out var pickMtrlGroup);
                if (!ObjectUtils.IsNullOrEmpty(pickMtrlGroup))
                {
                    var unitRateKey = string.Format("{0}_{1}_{2}", materialId, baseUnitId, unitId); // 计算单位汇率key
                    var unitConvert = unitRateDict[unitRateKey];
                    var pickBaseActualQty = pickMtrlGroup.Sum(x => x.baseActualQty);
                    // 已发料量
                    var yetPickQty = returnRow.GetDynamicValue("YetPickOrNoPickQty", 0m);
                    var baseYetPickQty = returnRow.GetDynamicValue("BaseYetPickOrNoPickQty", 0m);
                    // Returned picks are removed from this row's already-picked figure and floored
                    // at zero. For example, 40 already picked minus 60 returned gives -20, which
                    // is stored as 0.
                    var tempBasePickQty = baseYetPickQty - pickBaseActualQty;
                    var tempPickQty = yetPickQty - unitConvert.ConvertQty(pickBaseActualQty, "");
                    returnRow.SetDynamicObjectItemValue("BaseYetPickOrNoPickQty", tempBasePickQty < 0 ? 0 : tempBasePickQty);
                    returnRow.SetDynamicObjectItemValue("YetPickOrNoPickQty", tempPickQty < 0 ? 0 : tempPickQty);

                    // Of the entry's records, only those created from this same row id reduce the
                    // row's own requested and pick quantities; these results are not floored at
                    // zero.
                    var historyPickDatas = pickMtrlGroup?.Where(x => x.pickMtrlRowId.Equals(pickMtrlRowId));
                    if (!ListUtils.IsEmpty(historyPickDatas))
                    {
                        // 领料行 - 扣减本行历史领料数量
                        var basePickQty = returnRow.GetDynamicValue("InStockOrPickMtrlQty", 0m);
                        var tempBasePickQuantity = returnRow.GetDynamicValue("BaseInStockOrPickMtrlQty", 0m);
                        var itemPickQty = returnRow.GetDynamicValue("PickQty", 0m);
                        var itemBasePickQty = returnRow.GetDynamicValue("BasePickQty", 0m);

                        // Summed in base units; each business-unit field below subtracts the
                        // converted value instead.
                        var historPick = historyPickDatas.Sum(x => x.baseActualQty);

                        returnRow.SetDynamicObjectItemValue("BaseInStockOrPickMtrlQty", tempBasePickQuantity - historPick);
                        returnRow.SetDynamicObjectItemValue("InStockOrPickMtrlQty", basePickQty - unitConvert.ConvertQty(historPick, ""));
                        returnRow.SetDynamicObjectItemValue("BasePickQty", itemBasePickQty - historPick);
                        returnRow.SetDynamicObjectItemValue("PickQty", itemPickQty - unitConvert.ConvertQty(historPick, ""));
                    }
                }
            }

            // 设置实际领料数
            var returnRowDict = entityRows.Where(x => x.GetDynamicValue<string>("RowType") == "2").GroupBy(x => x.GetDynamicValue<string>("RowId")).ToDictionary(x => x.Key);

            // This pass runs after both loops, so pick rows already hold their adjusted figures
            // when they are handed on with their stock-in row.
            foreach (var inRow in inStockRows)
            {
                var inStockRowId = inRow.GetDynamicValue<string>("RowId");

                stockInDict.TryGetValue(inStockRowId, out var stockInGroup);

                if (ObjectUtils.IsNullOrEmpty(stockInGroup))
                {
                    continue;
                }

                // returnRowDict groups pick rows by RowId, so this finds every pick row attached
                // to the stock-in row.
                if (returnRowDict.TryGetValue(inStockRowId, out var returnGroup))
                {
                    var returnGroupRows = returnGroup.ToList();
                    // Both calls receive the same list of pick rows; only SetCalculatePickMtrlQty
                    // is also given the stock-in row.
                    SetCalculatePickMtrlQty(inRow, returnGroupRows);
                    ConverToBusinQty(unitRateDict, returnGroupRows);
                }
            }

            // Fields were set on the data object directly, so the "FEntity" grid is refreshed to
            // show them before row locking and cell alignment are applied.
            View.UpdateView("FEntity");
            LockEntity();
            SetRowTypeCellTextAlign();
        }
    }
}
