/*
 * Applies stock-in results returned for a production direct-sending form to the rows of its
 * "Entity" collection, then refreshes the entry grid. The returned records are grouped by the row
 * id they belong to. Each parent row (RowType "1") with matching records has its received, pick
 * and remaining quantities updated, in both base and business units. A second pass then hands the
 * child rows (RowType "2") that share that row id to SetCalculatePickMtrlQty and ConverToBusinQty.
 * Unit conversion rates come from GetUnitRate, looked up by material, base unit and unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MoDirectSending;
using IxbeNo.Core.BD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产直送表单插件
    /// </summary>
    public partial class MoDirectSending : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 刷新单据体入库数据
        /// </summary>
        private void RefreshViewStockInData(Dictionary<string, object> backStockInDatas)
        {
            // ToList copies only the references, so setting values on these rows changes the
            // model's own row objects; the changes appear on screen only after UpdateView.
            var entryDatas = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null).ToList();

            object returnStockDatas = null;
            backStockInDatas.TryGetValue("StockIn", out returnStockDatas);
            var stockInDatas = (List<ReturnInStockParam>)returnStockDatas;

            var dicStockInDatas = new Dictionary<string, IGrouping<string, ReturnInStockParam>>();
            if (!ListUtils.IsEmpty(stockInDatas))
            {
                // Several returned records can target one row, so grouping them by stockInRowId
                // lets their quantities be summed per row.
                dicStockInDatas = stockInDatas.GroupBy(x => x.stockInRowId).ToDictionary(x => x.Key);
            }

            // The lookup is keyed by "materialId_baseUnitId_unitId", the same format built into
            // strUnitKey below.
            var dicUnitConverts = GetUnitRate(this.Context, entryDatas);

            var rowDatas = entryDatas.Where(x => x.GetDynamicValue<string>("RowType", null) == "1").ToList();
            foreach (var dataEntity in rowDatas)
            {
                var entryRowId = dataEntity.GetDynamicValue<string>("RowId", null);
                var materialId = dataEntity.GetDynamicValue<long>("MasterId", 0);
                var unitId = dataEntity.GetDynamicValue<long>("UnitID_Id", 0);
                var baseUnitId = dataEntity.GetDynamicValue<long>("BaseUnitID_Id", 0);
                var inStockType = dataEntity.GetDynamicValue<string>("InStockType", null);

                IGrouping<string, ReturnInStockParam> dicInfo = null;
                dicStockInDatas.TryGetValue(entryRowId, out dicInfo);

                if (!ObjectUtils.IsNullOrEmpty(dicInfo))
                {
                    var strUnitKey = string.Format("{0}_{1}_{2}", materialId, baseUnitId, unitId);
                    // This uses the indexer rather than TryGetValue, so each parent row with
                    // returned records needs a rate for its material and unit combination from
                    // GetUnitRate.
                    var baseToChangeConvert = dicUnitConverts[strUnitKey];
                    decimal qty = dataEntity.GetDynamicValue<decimal>("Qty", 0);
                    decimal baseQty = dataEntity.GetDynamicValue<decimal>("BaseQty", 0);
                    decimal yetStockInQty = dataEntity.GetDynamicValue<decimal>("YetStockInQty", 0);
                    decimal baseYetStockInQty = dataEntity.GetDynamicValue<decimal>("BaseYetStockInQty", 0);
                    decimal pickNoPickQty = dataEntity.GetDynamicValue<decimal>("YetPickOrNoPickQty", 0);
                    decimal basePickOrNoPickQty = dataEntity.GetDynamicValue<decimal>("BaseYetPickOrNoPickQty", 0);

                    // Example: a BaseYetStockInQty of 10 with returned basePrdRealQty values of 3
                    // and 2 becomes 15, and YetStockInQty gains those 5 converted from the base
                    // unit to the row's unit.
                    dataEntity.SetDynamicObjectItemValue("BaseYetStockInQty", baseYetStockInQty + dicInfo.Sum(x => x.basePrdRealQty));
                    dataEntity.SetDynamicObjectItemValue("YetStockInQty", yetStockInQty + baseToChangeConvert.ConvertQty(dicInfo.Sum(x => x.basePrdRealQty), ""));
                    // The pick quantity is the row quantity minus the amount already picked or not
                    // to be picked, and it is written only when InStockType is "1".
                    var thisPickQty = qty - pickNoPickQty;
                    var baseThisPickQty = baseQty - basePickOrNoPickQty;
                    if (inStockType.Equals("1"))
                    {
                        dataEntity.SetDynamicObjectItemValue("PickQty", thisPickQty);
                        dataEntity.SetDynamicObjectItemValue("BasePickQty", baseThisPickQty);
                    }
                    // These values are read back after the sets above, so they are the updated
                    // received totals. With Qty 20 and YetStockInQty 15, the remaining
                    // InStockOrPickMtrlQty is 5.
                    decimal takeQty = dataEntity.GetDynamicValue<decimal>("YetStockInQty", 0);
                    decimal baseTakeQty = dataEntity.GetDynamicValue<decimal>("BaseYetStockInQty", 0);
                    dataEntity.SetDynamicObjectItemValue("InStockOrPickMtrlQty", qty - takeQty);
                    dataEntity.SetDynamicObjectItemValue("BaseInStockOrPickMtrlQty", baseQty - baseTakeQty);
                }
            }

            // Child rows carry their parent's RowId, so grouping them by it pairs each group with
            // its parent row.
            var subEntryDatas = entryDatas.Where(x => x.GetDynamicValue<string>("RowType", null) == "2")
                .GroupBy(x => x.GetDynamicValue<string>("RowId", null)).ToDictionary(x => x.Key);
            // This pass runs after the first loop, so the child calculations see the parent
            // quantities already updated, and it touches only parents that received records.
            foreach (var dataEntity in rowDatas)
            {
                var entryRowId = dataEntity.GetDynamicValue<string>("RowId", null);
                IGrouping<string, ReturnInStockParam> dicInfo = null;
                dicStockInDatas.TryGetValue(entryRowId, out dicInfo);
                if (!ObjectUtils.IsNullOrEmpty(dicInfo))
                {
                    IGrouping<string, DynamicObject> subData = null;
                    if (subEntryDatas.TryGetValue(entryRowId, out subData))
                    {
                        var datas = subData.ToList();
                        SetCalculatePickMtrlQty(dataEntity, datas);
                        ConverToBusinQty(dicUnitConverts, datas);
                    }
                }
            }

            // This refreshes the FEntity grid so that the model changes made above are shown.
            this.View.UpdateView("FEntity");
        }
    }
}
