/*
 * Fills and recalculates a production-order reservation form that has two grids: production-order
 * rows in FPrdEntity and their component (child material) rows in FPPBOMEntity. FillMoDatas
 * queries the orders and overrides their reserve quantity from schedule or platform data. It then
 * loads every component row into ppbomDatas and shows the orders. FillPPbomEntitys shows the
 * components of one order and caches each order's slice in moEntryChildDatas, which FillMoDatas
 * clears on every reload. The grids hold the same DynamicObject instances as ppbomDatas and the
 * cache, so DataChanged edits those objects and a grid refresh shows the new values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.Core.MFG.PRD.ParamOption;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.Core.BD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单创建预留
    /// </summary>
    public partial class MoReserve : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Keeps dependent quantities in step when the user edits the production quantity of an
        /// order row or the required quantity of a component row.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // 生产数量编辑
            if (e.Field.Key == "FPrdReQty")
            {
                // 获取当前生产订单分录Id
                long moEntryId = MFGBillUtil.GetValue<long>(this.View.Model, "FPrdEntryId", e.Row);
                // 查询当前生产订单对应子项物料数据
                DynamicObjectCollection moChildDatas = GetPrdPPBomData(moEntryId);
                // Nothing is recalculated when the last FillMoDatas call loaded no component rows.
                if (ListUtils.IsEmpty(ppbomDatas))
                {
                    return;
                }
                // group by子项物料 
                Dictionary<long, IGrouping<long, DynamicObject>> groupDatas = moChildDatas.GroupBy(g => g.GetDynamicValue<long>("PPBOMENTRYID")).ToDictionary(d => d.Key);
                //获取当前生产订单对应子项物料数据
                var useDatas = ppbomDatas.Where(w => w.GetDynamicValue<long>("PPrdEntryId") == moEntryId);
                Dictionary<long, UnitConvert> rateList = new Dictionary<long, UnitConvert>();
                // Maps a component entry id to its unit conversion; a component with no entry
                // keeps its base quantity equal to the order-unit quantity.
                rateList = MoReserveServiceHelper.GetPPUnitConvertRateList(Context, useDatas.ToList(), true);
                foreach (var item in useDatas)
                {
                    long ppbomEntryId = item.GetDynamicValue<long>("PPBOMENTRYID");
                    if (groupDatas.TryGetValue(ppbomEntryId, out IGrouping<long, DynamicObject> datas))
                    {
                        // 当前生产订单数量
                        decimal moQty = Convert.ToDecimal(e.NewValue);
                        // 重新计算应发数
                        decimal calQty = MoReserveServiceHelper.CalMustQty(Context, datas.FirstOrDefault(), moQty);
                        decimal pickedQty = datas.FirstOrDefault().GetDynamicValue<decimal>("PickedQty", 0);              //已领料数量
                        decimal goodReturnQty = datas.FirstOrDefault().GetDynamicValue<decimal>("GoodReturnQty", 0);        //退料-合格品退料数量
                        decimal defectReturnQty = datas.FirstOrDefault().GetDynamicValue<decimal>("INCDefectReturnQty", 0); //退料-次品退料数量
                        decimal returnQty = datas.FirstOrDefault().GetDynamicValue<decimal>("ReturnQty", 0);                //业务退料数量
                        // Net demand is the recomputed must quantity minus what was already
                        // picked, plus good and defective returns, minus business returns.
                        // Example: calculated 100, picked 30, good return 5, defective 2 and
                        // business return 4 give 100 - 30 + 5 + 2 - 4 = 73.
                        calQty = calQty - pickedQty + goodReturnQty + defectReturnQty - returnQty;
                        decimal baseCalQty = calQty;
                        if (rateList.TryGetValue(ppbomEntryId, out UnitConvert unitConvert))
                        {
                            // 换算为基本单位数量
                            baseCalQty = unitConvert.ConvertQty(calQty);
                        }
                        // 应发数量
                        item.SetDynamicObjectItemValue("MustQty", calQty);
                        // 基本单位应发数量
                        item.SetDynamicObjectItemValue("BaseMustQty", baseCalQty);
                        decimal reserveQty = item.GetDynamicValue<decimal>("ReserveQty");
                        // Unreserved quantity is floored at zero: with must 73 and reserved 80 it
                        // is 0, and with reserved 50 it is 23. The base-unit value on the next
                        // step is floored the same way against its own reserved figure.
                        item.SetDynamicObjectItemValue("NReserveQty", calQty - reserveQty > 0 ? calQty - reserveQty : 0);
                        // 基本单位未预留数
                        decimal baseReserveQty = item.GetDynamicValue<decimal>("BaseReserveQty");
                        item.SetDynamicObjectItemValue("BaseNReserveQty", baseCalQty - baseReserveQty > 0 ? baseCalQty - baseReserveQty : 0);
                    }
                }
                // Redraws the component grid so the values set on the shared objects appear.
                this.View.UpdateView("FPPBOMEntity");
            }
            // 需求数量编辑
            if (e.Field.Key == "FMustQty")
            {
                var mustQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FMustQty", e.Row, 0);
                var reserveQty = MFGBillUtil.GetValue<decimal>(this.View.Model, "FReserveQty", e.Row, 0);
                // Unlike the production-quantity path, the difference is written without a floor,
                // so it goes negative when more is reserved than required.
                var nReserveQty = mustQty - reserveQty;
                this.View.Model.SetValue("FNReserveQty", nReserveQty, e.Row);
            }

        }

        /// <summary>
        /// 填值生产订单Entity
        /// </summary>
        private void FillMoDatas()
        {
            // Drops the per-order component slices from the previous load so that FillPPbomEntitys
            // rebuilds them from the new ppbomDatas.
            moEntryChildDatas.Clear();
            PrdReserveOption prdOption = new PrdReserveOption();
            prdOption.moEntryIds = moEntryIds;
            var modelParam = this.View.Model.ParameterData;
            // Priority order defaults to "2" and is replaced by the form parameter's Priorityorder
            // only when parameter data exists.
            string priorityorder = "2";
            string SourceFormId = Convert.ToString(this.View.OpenParameter.GetCustomParameter("SourceFormId"));
            if (!ObjectUtils.IsNullOrEmpty(modelParam))
            {
                priorityorder = modelParam.GetDynamicValue<string>("Priorityorder");
            }
            prdOption.priorityorder = priorityorder;
            prdOption.SourceFormId = SourceFormId;
            IOperationResult result = MoReserveServiceHelper.GetMoDatas(this.Context, prdOption);
            // An empty list is used when the result is not a List<DynamicObject>, so the success
            // check below clears the grids.
            moDatas = result.FuncResult as List<DynamicObject> ?? new List<DynamicObject>();
            // 获取生产订单主分录
            Entity prdEntity = this.View.BusinessInfo.GetEntity("FPrdEntity");
            DynamicObjectCollection prdEntitys = this.View.Model.GetEntityDataObject(prdEntity);
            // group by 需求单分录
            Dictionary<long, IGrouping<long, DynamicObject>> groupDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
            // scheDatas and pcPlatDatas are optional sources; when one is empty its dictionary
            // stays empty and the lookups below simply miss.
            if (!ListUtils.IsEmpty(scheDatas))
            {
                groupDatas = scheDatas.GroupBy(g => g.GetDynamicValue<long>("MoEntryId")).ToDictionary(d => d.Key);
            }
            // group by 生产订单
            Dictionary<long, IGrouping<long, DynamicObject>> groupMoDatas = new Dictionary<long, IGrouping<long, DynamicObject>>();
            if (!ListUtils.IsEmpty(pcPlatDatas))
            {
                groupMoDatas = pcPlatDatas.GroupBy(g => g.GetDynamicValue<long>("ORDERENTRYID")).ToDictionary(d => d.Key);
            }
            foreach (DynamicObject prdData in moDatas)
            {
                long prdEnryId = prdData.GetDynamicValue<long>("PrdEntryId");
                if (groupDatas.TryGetValue(prdEnryId, out IGrouping<long, DynamicObject> datas))
                {
                    var scheData = datas.FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmpty(scheData))
                    {
                        prdData.SetDynamicObjectItemValue("PrdReQty", scheData.GetDynamicValue<decimal>("AdviseReserveQty", 0));
                        prdData.SetDynamicObjectItemValue("BasePrdReQty", scheData.GetDynamicValue<decimal>("BaseAdReserveQty", 0));
                    }
                }
                // This runs after the schedule step, so when both sources have rows for an order,
                // the summed platform quantities win. Example: platform rows of 10 and 15 set
                // PrdReQty to 25.
                if (groupMoDatas.TryGetValue(prdEnryId, out IGrouping<long, DynamicObject> dats))
                {
                    decimal moQty = dats.Sum(s => s.GetDynamicValue<decimal>("INVCOMQTY", 0));
                    prdData.SetDynamicObjectItemValue("PrdReQty", moQty);
                    decimal moBaseQty = dats.Sum(s => s.GetDynamicValue<decimal>("BASEINVCOMQTY", 0));
                    prdData.SetDynamicObjectItemValue("BasePrdReQty", moBaseQty);
                }
            }
            // The grid is emptied before the success check, so a failed or empty query leaves both
            // grids blank instead of showing the previous orders.
            prdEntitys.Clear();
            if (!result.IsSuccess || ListUtils.IsEmpty(moDatas))
            {
                Entity ppBomEntity = this.View.BusinessInfo.GetEntity("FPPBOMEntity");
                DynamicObjectCollection ppBomEntitys = this.View.Model.GetEntityDataObject(ppBomEntity);
                ppBomEntitys.Clear();
                this.View.UpdateView("FPrdEntity");
                this.View.UpdateView("FPPBOMEntity");
                return;
            }
            // The component query is narrowed to the orders actually returned, not to the
            // requested moEntryIds.
            List<long> prdEntryIds = moDatas.Select(s => s.GetDynamicValue<long>("PrdEntryId")).ToList();
            prdOption.moEntryIds = prdEntryIds;
            IOperationResult childResult = MoReserveServiceHelper.GetPPBomDatas(this.Context, prdOption);
            // Replaces the whole component list that DataChanged and FillPPbomEntitys read from.
            ppbomDatas = childResult.FuncResult as List<DynamicObject>;

            if (!ListUtils.IsEmpty(ppbomDatas))
            {
                //根据计划跟踪号相关字段获取对应组合方案文本（特征值组合）
                Dictionary<DynamicObject, string> keyDic = MFGServiceHelper.GetPlanDimensionString(View.Context, "PMtrlId", "PAuxpropId", "PBomId", "PMTONO", ppbomDatas);
                // Each component gets a plan key built from its material, auxiliary property, BOM
                // and MTO number, stored in PSupplyPlanKey.
                foreach (KeyValuePair<DynamicObject, string> keyValue in keyDic)
                {
                    keyValue.Key["PSupplyPlanKey"] = keyValue.Value;
                }
            }
            CalNeedData();
            // Rows are added between BeginIniti and EndIniti, each one pre-selected through
            // IsSelect, and the grid is redrawn once afterwards.
            Model.BeginIniti();
            foreach (DynamicObject moData in moDatas)
            {
                moData.SetDynamicObjectItemValue("IsSelect", true);
                prdEntitys.Add(moData);
            }
            Model.EndIniti();
            this.View.UpdateView("FPrdEntity");
        }

        /// <summary>
        /// 获取子项物料单据体数据
        /// </summary>
        /// <param name="moEntryId"></param>
        private void FillPPbomEntitys(long moEntryId)
        {
            PrdReserveOption prdOption = new PrdReserveOption();
            prdOption.moEntryIds = moEntryIds;
            // 从缓存中获取相应子项物料
            if (!moEntryChildDatas.TryGetValue(moEntryId, out List<DynamicObject> childDatas))
            {
                // On a cache miss, the order's components are filtered from ppbomDatas by
                // PPrdEntryId and cached. The list holds references, so edits made to these rows
                // persist when the user switches back to this order.
                childDatas = ppbomDatas.Where(w => w.GetDynamicValue<long>("PPrdEntryId") == moEntryId).ToList();
                moEntryChildDatas.Add(moEntryId, childDatas);
            }
            Entity ppbomEntity = this.View.BusinessInfo.GetEntity("FPPBOMEntity");
            DynamicObjectCollection ppbomEntitys = this.View.Model.GetEntityDataObject(ppbomEntity);
            // The grid is cleared first so that components of the previously shown order never
            // remain, even when this order has none.
            ppbomEntitys.Clear();
            if (ListUtils.IsEmpty(childDatas))
            {
                this.View.UpdateView("FPPBOMEntity");
                return;
            }
            Model.BeginIniti();
            var seq = 1;
            foreach (DynamicObject childData in childDatas)
            {
                ppbomEntitys.Add(childData);
                // Seq numbers the rows 1, 2, 3 in display order and is rewritten on every fill, so
                // the cached objects carry the position from their latest display.
                childData.SetDynamicObjectItemValue("Seq", seq);
                seq++;
            }
            Model.EndIniti();
            this.View.UpdateView("FPPBOMEntity");
        }
    }
}
