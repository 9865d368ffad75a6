/*
 * Keeps a multi-line production-order scheduling form in step with its schedule: it merges
 * unconfirmed schedule-detail rows into per-line daily load lists, moves past plan dates of chosen
 * order entries up to the current date, swaps in a material's default production line and
 * recomputes daily output, renumbers and clears entry grids, and deletes selected schedule rows. A
 * day's load is scheduled base quantity divided by the base daily output, shown as a percentage
 * with two decimals. The shared fields currentDate and colCount bound the date window that new
 * load entries may fall in. Changes go straight into the view's data objects, and the grid is
 * refreshed with UpdateView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    public partial class MultiLineMoScheduling : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 合并已排产信息
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="lineDailyLoadCal"></param>
        private void MergeOneLineDailyLoadFromView(string entityKey, ref Dictionary<long, List<Tuple<DateTime, decimal, string>>> lineDailyLoadCal)
        {
            var scheduleDetailEntity = this.View.BusinessInfo.GetEntity(entityKey);
            // Only rows with SureStatus '0' are merged, grouped by ProductLineId2_Id, so each
            // group holds one line's unconfirmed schedule rows.
            var lstScheduleDetail = this.View.Model.GetEntityDataObject(scheduleDetailEntity).Where(x => x.GetDynamicObjectItemValue<char>("SureStatus", '\0') == '0').GroupBy(x => x.GetDynamicObjectItemValue<long>("ProductLineId2_Id", 0)).ToList();
            // Every production line in the groups is loaded in full, so that its ProdChangeEntity
            // rows can supply the output change rate for each date.
            var form = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_LINE", true);
            var lineDynamicObjects = BusinessDataServiceHelper.Load(this.Context, lstScheduleDetail.Select(x => x.Key.ToString()).Distinct().ToArray(), form.BusinessInfo.GetDynamicObjectType()).ToList();
            var dicLineDynamic = lineDynamicObjects.ToDictionary(x => x.GetDynamicObjectItemValue<long>("Id", 0));
            // The lines are loaded before this check, so when there are no unconfirmed rows the
            // load runs with an empty id array and the method then returns without touching
            // lineDailyLoadCal.
            if (ListUtils.IsEmpty(lstScheduleDetail))
            {
                return;
            }
            foreach (var group in lstScheduleDetail)
            {
                // Collects extra load for dates that already have a tuple in the result list; it
                // is folded into those tuples after the row loop.
                var lineAssystant = new Dictionary<DateTime, decimal>();
                var lineID = group.Key;
                List<Tuple<DateTime, decimal, string>> originLineDetail = null;
                DynamicObject refLine = null;
                Dictionary<DateTime, DynamicObject> refLineDailyOutPutRateDic = null;
                // A line id with no loaded line object is skipped, and its rows add no load.
                if (!dicLineDynamic.TryGetValue(lineID, out refLine))
                {
                    continue;
                }
                // Change rows are keyed by ChangeDate, so two change rows on the same date would
                // make ToDictionary throw.
                refLineDailyOutPutRateDic = refLine.GetDynamicObjectItemValue<DynamicObjectCollection>("ProdChangeEntity", null).ToList().ToDictionary(x => x.GetDynamicObjectItemValue<DateTime>("ChangeDate", default));
                if (lineDailyLoadCal.TryGetValue(lineID, out originLineDetail))
                {
                    foreach (var scheduleDetail in group)
                    {
                        // Rebuilt for every row, so a tuple that an earlier row of the same group
                        // added at the window check below is found here, and the row's load goes
                        // to lineAssystant instead of a second tuple for that date.
                        var originLineDetailDic = originLineDetail.ToDictionary(x => x.Item1);
                        var scheduleDate = scheduleDetail.GetDynamicObjectItemValue<DateTime>("PlanStartDateC", default);
                        Tuple<DateTime, decimal, string> oneLineDetail = null;
                        var baseDailyOutPutQty = scheduleDetail.GetDynamicObjectItemValue<decimal>("BaseDailyOutPutQty2", 0);
                        DynamicObject oneRates;
                        // When the line has a change row on the schedule date, output is scaled by
                        // its ChangeRate; for example, rate 0.8 and BaseDailyOutPutQty2 500 give
                        // 400.
                        if (refLineDailyOutPutRateDic.TryGetValue(scheduleDate, out oneRates))
                        {
                            baseDailyOutPutQty = oneRates.GetDynamicObjectItemValue<decimal>("ChangeRate", 0) * scheduleDetail.GetDynamicObjectItemValue<decimal>("BaseDailyOutPutQty2", 0);
                        }
                        // Rows with zero output are skipped so the load division below never
                        // divides by zero.
                        if (baseDailyOutPutQty == 0)
                        {
                            continue;
                        }
                        // A tuple already exists for this date, so the row's load is added up in
                        // lineAssystant rather than written into the tuple.
                        if (originLineDetailDic.TryGetValue(scheduleDate, out oneLineDetail))
                        {

                            if (lineAssystant.Keys.Contains(scheduleDate))
                            {
                                lineAssystant[scheduleDate] = (lineAssystant[scheduleDate] + scheduleDetail.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0) / baseDailyOutPutQty);
                            }
                            else
                            {
                                lineAssystant[scheduleDate] = scheduleDetail.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0) / baseDailyOutPutQty;
                            }
                        }
                        else if (currentDate <= scheduleDate && scheduleDate <= currentDate.AddDays(colCount))
                        {
                            // The date lies inside the inclusive window currentDate to currentDate
                            // plus colCount; for example, scheduled 300 over output 400 gives
                            // 0.75, shown as "75.00%".
                            var rowLoad = scheduleDetail.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0) / baseDailyOutPutQty;
                            originLineDetail.Add(new Tuple<DateTime, decimal, string>(scheduleDate, rowLoad, (rowLoad * 100).ToString("F2") + "%"));
                        }

                    }
                }
                else
                {
                    // No load list exists yet for this line. The list collects one tuple per date,
                    // and the dictionary tracks which dates already have one.
                    var list = new List<Tuple<DateTime, decimal, string>>();
                    var keyValuePairs = new Dictionary<DateTime, Tuple<DateTime, decimal, string>>();
                    foreach (var scheduleDetail in group)
                    {
                        var scheduleDate = scheduleDetail.GetDynamicObjectItemValue<DateTime>("PlanStartDateC", default);
                        var baseDailyOutPutQty = scheduleDetail.GetDynamicObjectItemValue<decimal>("BaseDailyOutPutQty2", 0);
                        DynamicObject oneRates;
                        if (refLineDailyOutPutRateDic.TryGetValue(scheduleDate, out oneRates))
                        {
                            baseDailyOutPutQty = oneRates.GetDynamicObjectItemValue<decimal>("ChangeRate", 0) * scheduleDetail.GetDynamicObjectItemValue<decimal>("BaseDailyOutPutQty2", 0);
                        }
                        if (baseDailyOutPutQty == 0)
                        {
                            continue;
                        }
                        // Rows dated outside the window add no load, even to dates that are
                        // already present.
                        if (currentDate <= scheduleDate && scheduleDate <= currentDate.AddDays(colCount))
                        {
                            // The first row for a date creates the tuple, and later rows for the
                            // same date are added up in lineAssystant and merged afterwards.
                            if (!keyValuePairs.Keys.Contains(scheduleDate))
                            {
                                var rowLoad = scheduleDetail.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0) / baseDailyOutPutQty;
                                var tupleTemp= new Tuple<DateTime, decimal, string>(scheduleDate, rowLoad, (rowLoad * 100).ToString("F2") + "%");
                                keyValuePairs.Add(scheduleDate, tupleTemp);
                                list.Add(tupleTemp);
                            }
                            else if (lineAssystant.Keys.Contains(scheduleDate))
                            {
                                lineAssystant[scheduleDate] = (lineAssystant[scheduleDate] + scheduleDetail.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0) / baseDailyOutPutQty);
                            }
                            else
                            {                                
                                lineAssystant[scheduleDate] = scheduleDetail.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0) / baseDailyOutPutQty;
                            }

                        }
                    }
                    // The list is stored even when empty, so the line now has an entry in
                    // lineDailyLoadCal.
                    lineDailyLoadCal.Add(lineID, list);
                }
                // Folds the extra loads into the line's tuples; for example, a tuple at 0.75 plus
                // 0.5 extra becomes 1.25, "125.00%". Tuples whose dates have no extra load are
                // kept as they are.
                if (!ListUtils.IsEmpty(lineAssystant))
                {
                    var lstResult = new List<Tuple<DateTime, decimal, string>>();
                    foreach (var item in lineDailyLoadCal[lineID])
                    {
                        var assValue = new decimal(0);
                        if (lineAssystant.TryGetValue(item.Item1, out assValue))
                        {
                            lstResult.Add(new Tuple<DateTime, decimal, string>(item.Item1, item.Item2 + assValue, ((item.Item2 + assValue) * 100).ToString("F2") + "%"));
                        }
                        else
                        {
                            lstResult.Add(item);
                        }
                    }
                    // The list is replaced whole, because the tuples cannot be changed in place.
                    lineDailyLoadCal[lineID] = lstResult;
                }
            }
        }
        /// <summary>
        /// 更新排产日期
        /// </summary>
        /// <param name="resultlstOldMoEntryIds"></param>
        private void UpdateScheduleDate(List<long> resultlstOldMoEntryIds)
        {
            // With no order entry ids there is nothing to move.
            if (ListUtils.IsEmpty(resultlstOldMoEntryIds))
            {
                return;
            }
            var dynamicObjectCollection = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MoSchedulingEntity");
            foreach (var entryRow in dynamicObjectCollection)
            {
                var moEntryId = entryRow.GetDynamicValue<long>("MoEntryId");
                if (resultlstOldMoEntryIds.Contains(moEntryId))
                {
                    // Only rows whose MoEntryId is in the list and whose new start date is before
                    // currentDate are moved. Both start and finish are set to currentDate.
                    if (Convert.ToDateTime(entryRow.GetDynamicObjectItemValue<DateTime>("PlanStartDatenew", default)).CompareTo(currentDate) < 0)
                    {
                        entryRow["PlanStartDatenew"] = currentDate;
                        entryRow["PlanFinishDateNew"] = currentDate;
                    }
                }
            }
        }
        /// <summary>
        /// 更新产线，需要单独智能拉单。换的产线不在分录里
        /// </summary>
        /// <param name="resultlstOldMoEntryIds"></param>
        private void UpdateLineId(List<long> resultlstOldMoEntryIds)
        {
            // With no order entry ids no line is reassigned.
            if (ListUtils.IsEmpty(resultlstOldMoEntryIds))
            {
                return;
            }
            var moSchedulingDetailEntity = this.View.BusinessInfo.GetEntity("FMoSchedulingEntity");
            var dynamicObjectCollection = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MoSchedulingEntity");
            var existLineChange = false;
            // For each listed row that has a material, takes DefaultLineId_Id from the material's
            // first MaterialProduce row. These ids choose which lines to load.
            var lstLineIds = dynamicObjectCollection.Where(i => !ObjectUtils.IsNullOrEmpty(i.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null)) && resultlstOldMoEntryIds.Contains(i.GetDynamicObjectItemValue<long>("MoEntryId", 0))).Select(i => Convert.ToInt64(i.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null).GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialProduce", null).FirstOrDefault().GetDynamicObjectItemValue<long>("DefaultLineId_Id", 0))).ToList();
            if (ListUtils.IsEmpty(lstLineIds))
            {
                return;
            }
            var lineId = lstLineIds.Select(x => (object)x).ToArray();
            var form = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PRD_LINE", true);
            var workShopFieldKeys = new List<string>() { "FID", "FWorkShopID" };
            // Builds a narrowed object type holding only FID and FWorkShopID, so the loaded lines
            // carry just enough to compare workshops.
            DynamicObjectType dynamicObjectType = form.BusinessInfo.GetSubBusinessInfo(workShopFieldKeys).GetDynamicObjectType();
            // Keyed by Id; the ids are passed through Distinct, so each line appears only once.
            var lineDynamicObjects = MFGServiceHelper.LoadWithCache(this.Context, lineId.Distinct().ToArray(), dynamicObjectType).ToDictionary(o => o.GetDynamicObjectItemValue<long>("Id", 0));
            foreach (var entryRow in dynamicObjectCollection)
            {
                var moEntryId = entryRow.GetDynamicValue<long>("MoEntryId");
                if (resultlstOldMoEntryIds.Contains(moEntryId))
                {
                    var material = entryRow.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null);
                    if (!ObjectUtils.IsNullOrEmpty(material))
                    {
                        var lineRefId = material.GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialProduce", null).FirstOrDefault().GetDynamicObjectItemValue<long>("DefaultLineId_Id", 0);
                        DynamicObject oneLineRef;
                        if (lineDynamicObjects.TryGetValue(lineRefId, out oneLineRef))
                        {
                            var curWorkShop = entryRow.GetDynamicObjectItemValue<long>("WorkShopID1_Id", 0);
                            var refLineWorkShop = oneLineRef.GetDynamicObjectItemValue<long>("WorkShopID_Id", 0);
                            // The default line is put on the row only when its workshop matches
                            // the row's WorkShopID1_Id and both ids are positive; otherwise the
                            // row keeps its line.
                            if (refLineWorkShop > 0 && curWorkShop > 0 && refLineWorkShop == curWorkShop)
                            {
                                // Only the id field is set here. The full line reference is filled
                                // in by LoadReferenceObject below.
                                entryRow.SetDynamicObjectItemValue("ProductLine_Id", lineRefId);
                                existLineChange = true;
                            }
                        }
                    }
                }
            }
            // Reference loading, the grid refresh and the output recalculation run only if at
            // least one row got a new line.
            if (existLineChange)
            {
                // Reloads reference objects for all entry rows, so FproductLine holds the new
                // line's data, including LINEENTRY, before it is read below.
                DBServiceHelper.LoadReferenceObject(this.View.Context, dynamicObjectCollection.ToArray(), moSchedulingDetailEntity.DynamicObjectType, false);
                this.View.UpdateView("FMoSchedulingEntity");
                foreach (var entryRow in dynamicObjectCollection)
                {
                    var moEntryId = entryRow.GetDynamicValue<long>("MoEntryId");
                    if (resultlstOldMoEntryIds.Contains(moEntryId))
                    {
                        // The row position is needed because the model getters and SetValue
                        // address fields by row index.
                        var crtRow = dynamicObjectCollection.IndexOf(entryRow);
                        // The recalculation runs again for every listed row, including rows whose
                        // line was not changed.
                        var currentProductLine = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FproductLine", crtRow, null);
                        var scheduleDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FPlanStartDatenew", crtRow, default);
                        var mtrlCurRow = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", crtRow);
                        var mtrlRow = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FMaterialId", crtRow, null);
                        decimal rowBaseDailyOutPutQty = new decimal(0);
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentProductLine))
                        {//重新计算日产量和标准产能
                            var productChange = currentProductLine.GetDynamicObjectItemValue<DynamicObjectCollection>("LINEENTRY", null);
                            // Picks the first LINEENTRY row whose effective-to-expiry range
                            // includes the new plan start date and whose material matches this
                            // row's material.
                            var lineEntry = productChange.Where(x => x.GetDynamicObjectItemValue<DateTime>("EffectDate", default) <= scheduleDate && x.GetDynamicObjectItemValue<DateTime>("ExpireDate", default) >= scheduleDate&&x.GetDynamicObjectItemValue<long>("MaterialId_Id",0)== mtrlCurRow).FirstOrDefault();
                            var planMtrlStdHour = new decimal(0);
                            //没变更点，默认生产计划的
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(lineEntry))
                            {
                                // With no matching line entry, daily output falls back to
                                // DailyOutQty of the material's first MaterialPlan row, and the
                                // standard hour stays 0.
                                rowBaseDailyOutPutQty = mtrlRow.GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialPlan", null).FirstOrDefault().GetDynamicObjectItemValue<decimal>("DailyOutQty", 0);
                            }
                            else
                            {
                                // A matching line entry supplies both the standard hour and the
                                // base daily quantity.
                                planMtrlStdHour = lineEntry.GetDynamicObjectItemValue<decimal>("MtrlStdHour", 0);
                                rowBaseDailyOutPutQty = lineEntry.GetDynamicObjectItemValue<decimal>("FBaseQty", 0);
                            }
                            // Written through Model.SetValue by row index, unlike the direct field
                            // sets above.
                            this.Model.SetValue("FBaseDailyOutPutQty", rowBaseDailyOutPutQty, crtRow);
                            this.Model.SetValue("FMtrlStdHour", planMtrlStdHour, crtRow);
                        }                       
                    }
                }
            }
        }
        /// <summary>
        /// 重置分录序号
        /// </summary>
        /// <param name="entity"></param>
        private void ReSetSeq(EntryEntity entity)
        {
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
            // Numbers rows from 1 in their current collection order, so Seq follows row order
            // after inserts or deletes.
            int seq = 1;
            foreach (var itemRow in entityDataObject)
            {
                itemRow.SetDynamicObjectItemValue("Seq", seq);
                seq++;
            }
        }
        /// <summary>
        /// 清空实体列表数据，并更新视图
        /// </summary>
        /// <param name="entityKey"></param>
        private void ClearScheduleDetail(string entityKey)
        {
            Entity entity = this.View.BusinessInfo.GetEntity(entityKey);
            DynamicObjectCollection entityDataObject = this.View.Model.GetEntityDataObject(entity);
            // Every row of the entity is removed from the model data; the refresh then shows the
            // empty grid.
            entityDataObject.Clear();
            this.View.UpdateView(entityKey);
        }
        private void DeleteSelectRows()
        {
            var scheduleDetailEntity = this.View.BusinessInfo.GetEntity("FEntityScheduleDetail");
            // Selection is read from the IsSelect flag of EntityScheduleDetail rows.
            var lstScheduleDetail = GetSelectRows("EntityScheduleDetail", "IsSelect");
            // Only unconfirmed rows (SureStatus '0') among the selected ones are passed to
            // ReduceOrAddSchedulingQty. Confirmed selected rows are still deleted below.
            var lstSchedule = lstScheduleDetail.Where(x => x.GetDynamicObjectItemValue<char>("SureStatus", '\0') == '0').ToList();
            if (!ListUtils.IsEmpty(lstSchedule))
            {
                // This runs before the rows are deleted, while their data is still in the model.
                ReduceOrAddSchedulingQty(lstSchedule, false, true);
            }
            foreach (var itemRow in lstScheduleDetail)
            {
                // Each row's index is looked up just before its deletion, because every deletion
                // shifts the positions of the rows after it.
                var crtIndex = this.View.Model.GetRowIndex(scheduleDetailEntity, itemRow);
                this.View.Model.DeleteEntryRow("FEntityScheduleDetail", crtIndex);
            }
            // The grid is refreshed once after all deletions, then SetFieldEnable runs.
            this.View.UpdateView("FEntityScheduleDetail");
            this.SetFieldEnable();
        }
    }

}
