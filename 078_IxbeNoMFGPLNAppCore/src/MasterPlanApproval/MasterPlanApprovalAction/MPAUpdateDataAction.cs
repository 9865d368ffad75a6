/*
 * Applies the quantity changes confirmed during master plan approval. ModifyPlanOrderData groups
 * the adjusted rows by plan order id and shifts each matching plan order's firm quantities by the
 * base-unit difference. It then recomputes the order's yield quantity and its plan BOM entry
 * quantities through ResetPlBomQty, and files every adjustment under its reserve-link id in a
 * dictionary the caller supplies. UpdateReserveLinkEntryData reads that dictionary to move the
 * supply quantity of the matching reserve-link entries by the same difference, so it depends on
 * ModifyPlanOrderData running first. ChangeDataEntityUpdate is independent: it writes center
 * adjustment values into the FProdChangeEntity rows of a form model.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using IxbeNo.Core.MFG.PLN.MasterPlanApproval;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.MasterPlanApproval.MasterPlanApprovalAction
{
    /// <summary>
    /// 母计划审核时更新相关数据
    /// </summary>
    public class MPAUpdateDataAction
    {
        /// <summary>
        /// 根据调整数量修改计划订单
        /// </summary>
        /// <param name="lstModifyEntryRow">修改的分录集合</param>
        /// <param name="ctx"></param>
        /// <param name="oldPlanOrder">之前的计划订单</param>
        /// <param name="oldPlnOrderUC">之前的计划单位换算率</param>
        /// <param name="planSupplyReserveModify">计划订单-供应预留关系-分录key为供应预留关系的id</param>
        /// <returns></returns>
        public List<DynamicObject> ModifyPlanOrderData(List<AdjustObjectView> lstModifyEntryRow, Context ctx, List<DynamicObject> oldPlanOrder, Dictionary<long, UnitConvert> oldPlnOrderUC, ref Dictionary<long, List<AdjustObjectView>> planSupplyReserveModify)
        {
            // A plan order is added once for every adjustment row applied to it, so it can appear
            // here more than once; ResetPlBomQty recomputes from the current BaseFirmQty, so
            // repeated passes over the same object give the same values.
            List<DynamicObject> lstUpdatePlanOrder = new List<DynamicObject>();//返回数据的集合
            //按计划订单分组调整的行
            Dictionary<long, IGrouping<long, AdjustObjectView>> planOrderEntryIds = lstModifyEntryRow.GroupBy(x => x.FARelationInterId).ToDictionary(x => x.Key);
            // Holds the same ids as the dictionary keys and serves only as the membership filter
            // for the loop below.
            HashSet<long> planOrderIds = new HashSet<long>();
            planOrderEntryIds.Keys.ToList().ForEach(x => { planOrderIds.Add(x); });

            foreach (DynamicObject onePlanOrder in oldPlanOrder)
            {
                long planOrderId = onePlanOrder.GetDynamicValue<long>("Id");
                // Plan orders with no adjusted rows are left untouched and are not returned.
                if (!planOrderIds.Contains(planOrderId)) { continue; }
                UnitConvert uc = null;
                ////计划数量&计划产出数量  BaseFirmQty*(产出率/100)=产出数量
                long unitId = onePlanOrder.GetDynamicValue<long>("UnitID_Id");
                // A plan order without a stored unit conversion is skipped entirely: its
                // quantities stay unchanged, and its adjustments are neither applied nor recorded
                // in planSupplyReserveModify.
                if (!oldPlnOrderUC.TryGetValue(planOrderId, out uc)) { continue; }
                IGrouping<long, AdjustObjectView> oneGroup = null;
                DynamicObjectCollection dyColl = onePlanOrder["PLSubHead"] as DynamicObjectCollection;
                // The default of 100 means output equals the firm base quantity when PLSubHead has
                // no row or no yield rate.
                decimal decOldYieldRate = 100;
                DynamicObject dore = dyColl.FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmpty(dore))
                {
                    // Only the first sub-head row supplies the rate, and only that same row (dore)
                    // receives the recalculated BaseYieldQty.
                    decOldYieldRate = dyColl[0].GetDynamicValue<decimal>("YieldRate", 100);
                }
                if (planOrderEntryIds.TryGetValue(planOrderId, out oneGroup))
                {
                    foreach (AdjustObjectView oneAdjustEntry in oneGroup)
                    {
                        // Both branches compute the difference as a positive amount and choose its
                        // sign by FIsAddQty; e.g. FABaseQty 100 and FABaseAdjustQty 120 add 20, so
                        // a BaseFirmQty of 500 becomes 520, and a yield rate of 95 gives
                        // BaseYieldQty 520*95/100 = 494.
                        if (oneAdjustEntry.FIsAddQty)
                        {
                            //需求-增加数量
                            decimal decAddbaseQty = oneAdjustEntry.FABaseAdjustQty - oneAdjustEntry.FABaseQty;//增加的基本数量
                            // Only the delta is converted to the plan unit, and FirmQty is moved
                            // by that converted delta instead of being recomputed from
                            // BaseFirmQty.
                            decimal decAddCurrentQty = uc.ConvertQty(decAddbaseQty, "");//增加的当前数量
                            decimal decRealFirmBaseQty = onePlanOrder.GetDynamicValue<decimal>("BaseFirmQty", 0) + decAddbaseQty;//确认后的当前数量
                            onePlanOrder.SetDynamicObjectItemValue("BaseFirmQty", decRealFirmBaseQty);//基本数量（确认用）
                            if (dore != null) dore["BaseYieldQty"] = decRealFirmBaseQty * decOldYieldRate / 100; //产出数量
                            onePlanOrder.SetDynamicObjectItemValue("FirmQty", onePlanOrder.GetDynamicValue<decimal>("FirmQty", 0) + decAddCurrentQty);//确认数量（确认用）
                        }
                        else
                        {
                            //需求-减少数量
                            decimal decAddbaseQty = oneAdjustEntry.FABaseQty - oneAdjustEntry.FABaseAdjustQty;//减少的基本数量
                            // Mirrors the increase branch with the difference subtracted; nothing
                            // here stops BaseFirmQty or FirmQty from going below zero.
                            decimal decAddCurrentQty = uc.ConvertQty(decAddbaseQty, "");//减少的当前数量
                            decimal decRealFirmBaseQty = onePlanOrder.GetDynamicValue<decimal>("BaseFirmQty", 0) - decAddbaseQty;//确认后的当前数量
                            onePlanOrder.SetDynamicObjectItemValue("BaseFirmQty", decRealFirmBaseQty);//基本数量（确认用）
                            if (dore != null) dore["BaseYieldQty"] = decRealFirmBaseQty * decOldYieldRate / 100; //产出数量
                            onePlanOrder.SetDynamicObjectItemValue("FirmQty", onePlanOrder.GetDynamicValue<decimal>("FirmQty", 0) - decAddCurrentQty);//确认数量（确认用）
                        }
                        //缓存需要变更的计划订单产生的供需预留关系
                        if (planSupplyReserveModify.Keys.Contains(oneAdjustEntry.FReservLinkId))
                        {
                            planSupplyReserveModify[oneAdjustEntry.FReservLinkId].Add(oneAdjustEntry);
                        }
                        else
                        {
                            planSupplyReserveModify.Add(oneAdjustEntry.FReservLinkId, new List<AdjustObjectView> { oneAdjustEntry });
                        }

                        lstUpdatePlanOrder.Add(onePlanOrder);
                    }
                }
            }

            // BOM quantities are recalculated only when at least one plan order changed.
            if (!ListUtils.IsEmpty(lstUpdatePlanOrder))
            {
                //重置计划BOM的数量
                ResetPlBomQty(lstUpdatePlanOrder, ctx);
            }

            return lstUpdatePlanOrder;
        }

        /// <summary>
        /// 修改计划订单后重置计划BOM的数量
        /// </summary>
        /// <param name="newPlanOrders"></param>
        /// <param name="ctx"></param>
        private void ResetPlBomQty(List<DynamicObject> newPlanOrders, Context ctx)
        {
            foreach (DynamicObject oneDy in newPlanOrders)
            {
                // Wraps the dynamic object in its typed view, so the BOM entry setters below write
                // straight into the same plan order objects that are returned.
                PlanOrderBillView onePlanOrder = (PlanOrderBillView)oneDy;
                decimal decNewFirmBaseQty = onePlanOrder.BaseFirmQty;
                long orgId = onePlanOrder.SupplyOrgId_Id;
                // The loss formula is read per plan order from the supply organisation's
                // MFG_EngParameter setting, with 1 used when no value is stored.
                var lossFormula = (Enu_SysParaLossFormula)MFGServiceFactory.GetService<ICommonService>(ctx).GetSystemProfile<int>(ctx, orgId, "MFG_EngParameter", "LossFormula", 1);
                DynamicObjectViewCollection<PlanOrderBillView.PLBOMENTRY> bomEntrys = onePlanOrder.PLBOMENTRYList;
                foreach (var bomEntry in bomEntrys)
                {
                    PlanOrderBillView.PLBOMENTRY dyBomEntry = bomEntry;
                    decimal decBaseNumerator = dyBomEntry.BaseNumerator;
                    decimal decBaseDenomiator = dyBomEntry.BASEDENOMINATOR;
                    // An entry with a zero denominator is skipped and keeps all of its previous
                    // quantities.
                    if (decBaseDenomiator == 0) continue;
                    GetUnitConvertRateArgs args = new GetUnitConvertRateArgs();
                    args.MaterialId = dyBomEntry.MaterialIdChild_Id;
                    // A missing child material gives a MasterId of 0 for the conversion lookup.
                    args.MasterId = dyBomEntry.MaterialIdChild == null ? 0L : dyBomEntry.MaterialIdChild.MsterID;
                    args.SourceUnitId = dyBomEntry.BaseUnitId_Id;
                    args.DestUnitId = dyBomEntry.UnitIDChild_Id;
                    // Converts from the entry's base unit to its child unit; it is used to derive
                    // STDQty, NeedQty and MustQty from their base-unit values.
                    UnitConvert uc = AppServiceContext.BDService.GetUnitConvertRate(ctx, args);
                    //标准用量
                    if (dyBomEntry.DosageType.Equals("1"))
                    {
                        // DosageType "1" gives a fixed amount that does not scale with the order
                        // quantity, e.g. UseRate 100, numerator 2, denominator 1 gives 2. The
                        // other branch multiplies by BaseFirmQty, so 520 gives 1040.
                        dyBomEntry.BaseStdQty = (dyBomEntry.UseRate / 100) * decBaseNumerator / decBaseDenomiator; //分子固定
                    }
                    else
                    {
                        dyBomEntry.BaseStdQty = (decNewFirmBaseQty * dyBomEntry.UseRate / 100) * decBaseNumerator / decBaseDenomiator; //分子浮动
                    }
                    // Rounded half-up to the base unit's precision before conversion, so STDQty is
                    // derived from the rounded value.
                    dyBomEntry.BaseStdQty = UnitConvert.RoundQty(dyBomEntry.BaseStdQty, dyBomEntry.BaseUnitId.Precision, BOSEnums.Enu_RoundType.RoundHalfUp.ToString("D"));
                    //计划裸数量
                    dyBomEntry.STDQty = uc.ConvertQty(dyBomEntry.BaseStdQty, "");
                    //如果是备料
                    if (dyBomEntry.MaterialType.Equals("2")) //虚拟件
                    {
                        // MaterialType "2" keeps its standard quantities but has its need and must
                        // quantities zeroed, and the loss calculation is skipped.
                        dyBomEntry.BaseNeedQty = 0;
                        dyBomEntry.NeedQty = 0;
                        dyBomEntry.BaseMustQty = 0;
                        dyBomEntry.MustQty = 0;
                        continue;
                    }
                    // Fixed dosage uses a multiplier of 1, matching the standard-quantity rule
                    // above.
                    decimal decBaseNumeratorForNeedQty = dyBomEntry.DosageType.Equals("1") ? 1 : decNewFirmBaseQty;
                    if (lossFormula == Enu_SysParaLossFormula.Formula_1)
                    {
                        // Scrap is applied as a markup. With BaseFirmQty 520, UseRate 100,
                        // numerator 2, denominator 1, ScrapRate 5 and BaseFixScrapQTY 3:
                        // 520*(100*2*1.05)/100 + 3 = 1095. The fixed scrap is added only when
                        // UseRate and the numerator are both non-zero.
                        dyBomEntry.BaseNeedQty = decBaseNumeratorForNeedQty * (dyBomEntry.UseRate * decBaseNumerator * (1 + (dyBomEntry.ScrapRate / 100))) / (100 * decBaseDenomiator) + ((dyBomEntry.UseRate == 0 || decBaseNumerator == 0) ? 0 : dyBomEntry.BaseFixScrapQTY); //计划用量 = 单台标准用量 * (1 + 损耗率(%)) + 固定损耗数量 
                    }
                    else
                    {
                        // Scrap is applied as a yield loss. With the same numbers:
                        // 520*200/(100*0.95) + 3 ≈ 1097.74 before rounding.
                        dyBomEntry.BaseNeedQty = decBaseNumeratorForNeedQty * (dyBomEntry.UseRate * decBaseNumerator) / (100 * decBaseDenomiator * (1 - (dyBomEntry.ScrapRate / 100))) + ((dyBomEntry.UseRate == 0 || decBaseNumerator == 0) ? 0 : dyBomEntry.BaseFixScrapQTY);//计划用量 = 单台标准用量 /（1-损耗率(%)）+固定损耗数量 
                    }
                    dyBomEntry.BaseNeedQty = UnitConvert.RoundQty(dyBomEntry.BaseNeedQty, dyBomEntry.BaseUnitId.Precision, BOSEnums.Enu_RoundType.RoundHalfUp.ToString("D"));
                    //计划用量
                    dyBomEntry.NeedQty = uc.ConvertQty(dyBomEntry.BaseNeedQty, "");
                    //备货量
                    dyBomEntry.BaseMustQty = dyBomEntry.IsGetScrap ? dyBomEntry.BaseNeedQty : dyBomEntry.BaseStdQty; //是否计入损耗 为 计入损耗量时，备货量 = 计划用量；否则 备货量 = 用量标准用量
                    dyBomEntry.MustQty = uc.ConvertQty(dyBomEntry.BaseMustQty, "");
                }
            }

        }

        /// <summary>
        /// 修改供需预留关系的供应数量
        /// </summary>
        /// <param name="allReserveLink"></param>
        /// <param name="planSupplyReserveModify"></param>
        public void UpdateReserveLinkEntryData(Dictionary<long, ReserveLinkView> allReserveLink, Dictionary<long, List<AdjustObjectView>> planSupplyReserveModify)
        {
            //修改需供预留关系的分录--只更新修改比例的那部分
            foreach (var oneReserveLinkView in allReserveLink)
            {
                long reserveLinkId = oneReserveLinkView.Key;
                List<AdjustObjectView> thisReserveLinkEntryChanges = null;
                //需供预留关系的分录
                Dictionary<long, ReserveLinkView.Entity> currentReserveLinkEntrys = oneReserveLinkView.Value.EntityList.Where(x => x.Id > 0)
                    .ToDictionary(x => x.Id);
                //修改预留分录的供应数量
                if (!planSupplyReserveModify.TryGetValue(reserveLinkId, out thisReserveLinkEntryChanges))
                {
                    // A reserve link with no recorded adjustments is left as it is.
                    continue;
                }
                foreach (var oneEntryChange in thisReserveLinkEntryChanges)
                {
                    long currentReserveLinkEntryId = oneEntryChange.FReservLinkEntryId;
                    ReserveLinkView.Entity oneReserveLinkEntry = null;
                    // Adjustments whose FReservLinkEntryId matches no indexed entry are ignored.
                    if (currentReserveLinkEntrys.TryGetValue(currentReserveLinkEntryId, out oneReserveLinkEntry))
                    {
                        if (oneEntryChange.FIsAddQty)
                        {
                            //需求-增加数量
                            decimal decAddbaseQty = oneEntryChange.FABaseAdjustQty - oneEntryChange.FABaseQty;//增加的基本数量
                            // Applies the same base-unit difference that ModifyPlanOrderData
                            // applied to BaseFirmQty, so the supply quantity moves together with
                            // the plan order.
                            oneReserveLinkEntry.BaseSupplyQty = oneReserveLinkEntry.BaseSupplyQty + decAddbaseQty; //修改需供预留关系的分录
                        }
                        else
                        {
                            //需求-减少数量
                            decimal decSubQty = oneEntryChange.FABaseQty - oneEntryChange.FABaseAdjustQty;//减少的基本数量
                            oneReserveLinkEntry.BaseSupplyQty = oneReserveLinkEntry.BaseSupplyQty - decSubQty;//修改需供预留关系的分录
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 重置调整数量
        /// </summary>
        /// <param name="modelProxy"></param>
        /// <param name="centerAdjustDatas"></param>
        public void ChangeDataEntityUpdate(DynamicFormModelProxy modelProxy, List<DynamicObject> centerAdjustDatas)
        {
            Entity destModel = modelProxy.BusinessInfo.GetEntity("FProdChangeEntity");
            // A snapshot of the current rows; its positions are used as the row indexes for
            // SetValue.
            var rows = modelProxy.GetEntityDataObject(destModel).ToList();
            var centerdata = modelProxy.DataObject;
            decimal centerStdHour = centerdata.GetDynamicObjectItemValue("CenterStdHour", 0m),
                centerSource = centerdata.GetDynamicObjectItemValue("CenterSource", 0m);
            // Built once before the loop. Rows appended below are not added to it, so two
            // adjustments with the same new date each append a separate row.
            HashSet<DateTime> changedateSet = new HashSet<DateTime>(rows.Select(x => x.GetDynamicObjectItemValue("ChangeDate", default(DateTime))));
            foreach (var centerAdjust in centerAdjustDatas)
            {
                DateTime date = centerAdjust.GetDynamicObjectItemValue("ChangeDate", default(DateTime));
                decimal centerSourceSet = centerAdjust.GetDynamicObjectItemValue("ChangeCenterSource", 0m),
                centerStdHourSet = centerAdjust.GetDynamicObjectItemValue("ChangeCenterStdHour", 0m),
                rate = centerAdjust.GetDynamicObjectItemValue("ChangeRate", 0m);
                if (changedateSet.Contains(date))
                {
                    foreach (var row in rows)
                    {
                        // Every existing row that shares the date is overwritten, not just the
                        // first one found.
                        if (row.GetDynamicObjectItemValue("ChangeDate", default(DateTime)) == date)
                        {
                            var index = rows.IndexOf(row);
                            modelProxy.SetValue("FChangeCenterSource", centerSourceSet, index);
                            modelProxy.SetValue("FChangeCenterStdHour", centerStdHourSet, index);
                            modelProxy.SetValue("FChangeRate", rate, index);
                        }
                    }
                }
                else
                {
                    // The row count taken before CreateNewEntryRow is the index of the row about
                    // to be added.
                    var index = modelProxy.GetEntryRowCount("FProdChangeEntity");
                    modelProxy.CreateNewEntryRow("FProdChangeEntity");
                    modelProxy.SetValue("FChangeDate", date, index);
                    modelProxy.SetValue("FChangeCenterSource", centerSourceSet, index);
                    modelProxy.SetValue("FChangeCenterStdHour", centerStdHourSet, index);
                    modelProxy.SetValue("FChangeRate", rate, index);
                }
            }
        }
    }
}
