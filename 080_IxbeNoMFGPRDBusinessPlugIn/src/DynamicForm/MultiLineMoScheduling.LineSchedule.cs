/*
 * Builds the production-line tab of the multi-line work-order scheduling form from daily line
 * loads and line-assigned work-order entries read from the database, optionally adding values
 * computed on the calendar detail tab. BindLineScheduleInfoTab drives the sequence. FillLineEntity
 * writes one header row per line with per-day load text, plus one child row per work-order entry
 * with per-day scheduled quantities. AddNoScheduledLine adds header rows for related lines that
 * have no entries, LineEntityOrder sorts the grid, and SetCalendarEntityColer colours the load
 * cells. Day columns are found through the shared fieldNameOfDate map, and lines come from the
 * shared allRelationLineIds list, which is deduplicated in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.MFG.ServiceHelper.PRD;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 多产线生产订单排产
    /// </summary>
    public partial class MultiLineMoScheduling : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Rebuilds the whole FLineEntity grid; when IsAccDetailDailyLoad is true, loads and
        /// work-order records computed on the calendar detail tab but not yet saved are merged on
        /// top of the database data.
        /// </summary>
        private void BindLineScheduleInfoTab(bool IsAccDetailDailyLoad)
        {
            Entity entityLine = this.View.BusinessInfo.GetEntity("FLineEntity");
            DynamicObjectCollection lineEntityDatas = this.View.Model.GetEntityDataObject(entityLine);

            // Clearing and refreshing before the early return means a form with no related lines
            // shows an empty tab rather than stale rows.
            lineEntityDatas.Clear();
            this.View.UpdateView("FLineEntity");

            if (this.allRelationLineIds.IsEmpty())
            {
                return;
            }

            // 去重
            allRelationLineIds = allRelationLineIds.Distinct().ToList();

            // 分组
            var dct = new Dictionary<string, IGrouping<string, DynamicObject>>();
            // Loads are read for this.currentDate and the deduplicated line ids, then grouped
            // below before being merged per line.
            var sln = MultiLineMoScheduleServiceHelper.GetDailyLoad(this.Context, this.currentDate, this.allRelationLineIds).ToList();

            if (!sln.IsEmpty())
            {
                dct = sln.GroupBy(o => $"{o.GetDynamicObjectItemValue<long>("FLineId", 0)}_{o.GetDynamicObjectItemValue<DateTime>("FdateTime")}_{o.GetDynamicObjectItemValue<int>("FISLOCKED", 0)}")
                    .ToDictionary(d => d.Key, d => d);
            }

            // 合併計算
            var lineDailyLoad = new Dictionary<long, List<Tuple<DateTime, decimal, string>>>();

            // 数据库已排产的计算
            this.MergeOneLineDailyLoadFromDB(this.allRelationLineIds, dct, ref lineDailyLoad);

            // 日历页签的明细负荷（主要是补充界面算出来的排产量）需求、工单、已排产累计值 group 后的 sum 值
            if (IsAccDetailDailyLoad)
            {
                // Runs after the database merge so view-computed amounts go into the same per-line
                // dictionary the database values filled.
                this.MergeOneLineDailyLoadFromView("FEntityScheduleDetail", ref lineDailyLoad);
            }

            // 查询指派单指派给产线的工单
            DynamicObjectCollection resultObjs = MultiLineMoScheduleServiceHelper.GetMoEInfo4LineTab(this.allRelationLineIds, Context);

            if (!resultObjs.IsEmpty())
            {
                foreach (DynamicObject resultObj in resultObjs)
                {
                    // The flag is part of FillLineEntity's grouping key, so database rows and
                    // detail-tab rows for the same work-order entry end up as separate child rows.
                    resultObj.SetDynamicObjectItemValue("IsDBData", true); // 表示从数据库查询出来的数据
                }
            }

            // The calls after this must keep their order: AddNoScheduledLine finds lines that
            // already have rows from PrdLine_Id, so it runs before LineEntityOrder sets PrdLine_Id
            // to 0 on work-order rows; colouring runs last because it needs the final row indexes
            // and skips zero line ids.
            if (IsAccDetailDailyLoad)
            {
                // 补充明细界面计算出来的，但未保存到数据的需求、工单、排产记录
                AddNotSureDataFromDetail(resultObjs);
            }

            // 赋值工单相关数据
            this.FillLineEntity(resultObjs, lineDailyLoad);

            // 补充未排产的产线记录
            this.AddNoScheduledLine();

            // 按[产线编码]排序
            this.LineEntityOrder();

            // 设置日历颜色
            this.SetCalendarEntityColer(lineDailyLoad);
        }

        /// <summary>
        /// 按[产线编码]排序
        /// 按[产线编码，排产开始时间]升序
        /// </summary>
        private void LineEntityOrder()
        {
            Entity entityLine = this.View.BusinessInfo.GetEntity("FLineEntity");
            DynamicObjectCollection lineEntityDatas = this.View.Model.GetEntityDataObject(entityLine);
            // Sorting reads Number from the referenced PrdLine object, which is present only after
            // LoadReferenceObject ran on the rows; a header row and its work-order rows share one
            // line and stay together, with work-order rows following their earliest scheduled
            // start.
            var sortedList = lineEntityDatas.ToList()
                .OrderBy(x => x.GetDynamicObjectItemValue<DynamicObject>("PrdLine")["Number"])
                .ThenBy(x => x.GetDynamicValue<DateTime>("ScheduleDateStartTM"))
                .ToList();
            // Clearing and re-adding the same objects reorders the collection in place without
            // creating new rows.
            lineEntityDatas.Clear();
            foreach (var item in sortedList)
            {
                // 工单行的产线赋值为0
                if (!item.GetDynamicValue<string>("MoBillNo", null).IsNullOrEmptyOrWhiteSpace())
                {
                    // Child rows lose their line id only after the sort has used it, so the line
                    // shows on the header row alone and SetCalendarEntityColer skips these rows.
                    item.SetDynamicObjectItemValue("PrdLine_Id", 0);
                }
                lineEntityDatas.Add(item);
            }
            // 更新
            this.View.UpdateView("FLineEntity");
        }

        /// <summary>
        /// 设置日历颜色
        /// </summary>
        /// <param name="lineDailyLoadCal"></param>
        private void SetCalendarEntityColer(Dictionary<long, List<Tuple<DateTime, decimal, string>>> lineDailyLoadCal)
        {
            Entity entityLine = this.View.BusinessInfo.GetEntity("FLineEntity");
            DynamicObjectCollection lineEntityDatas = this.View.Model.GetEntityDataObject(entityLine);

            if (lineEntityDatas.IsEmpty())
            {
                return;
            }

            // Cells are coloured through the grid control by field name and row index.
            var gridScheduled = this.View.GetControl<EntryGrid>("FLineEntity");

            // 遍历 Entity
            List<Tuple<DateTime, decimal, string>> listTuples = null;
            long lineId;
            int rowIndexInt;
            foreach (var lineEntityData in lineEntityDatas)
            {
                listTuples = null;
                lineId = lineEntityData.GetDynamicObjectItemValue<long>("PrdLine_Id", 0);
                // A zero id marks a work-order child row, so only line header rows get load
                // colours.
                if (lineId <= 0) continue;

                if (!lineDailyLoadCal.TryGetValue(lineId, out listTuples))
                {
                    continue;
                }

                // The index comes from the already sorted collection, which matches the grid row
                // order after LineEntityOrder.
                rowIndexInt = lineEntityDatas.IndexOf(lineEntityData);
                string fieldName = string.Empty;

                // 根据负荷值设置单元格颜色：日负荷 > 1 橙色 <= 1 && > 0.9 绿色 其余无颜色
                foreach (var tuple in listTuples)
                {
                    fieldName = string.Empty;
                    // Load days outside the displayed date columns have no field name and are
                    // skipped.
                    if (!fieldNameOfDate.TryGetValue(tuple.Item1, out fieldName))
                    {
                        continue;
                    }
                    // Item2 is the load ratio: 1.05 turns orange, 0.95 green, and 0.90 or less
                    // stays uncoloured because the green test needs a value strictly above 0.9.
                    if (tuple.Item2 > 1)
                    {
                        // 设置橙色
                        gridScheduled.SetBackcolor(fieldName, "#FF991C", rowIndexInt);
                        continue;
                    }
                    if (tuple.Item2 <= 1 && tuple.Item2 > Convert.ToDecimal(0.9))
                    {
                        // 设置绿色
                        gridScheduled.SetBackcolor(fieldName, "#A1E6B5", rowIndexInt);
                        continue;
                    }
                }
            }
        }

        private void AddNoScheduledLine()
        {
            // With no related lines there is nothing to add, and the grid keeps whatever
            // FillLineEntity wrote.
            if (this.allRelationLineIds.IsEmpty())
            {
                return;
            }

            // 去重
            this.allRelationLineIds = this.allRelationLineIds.Distinct().ToList();

            // Entity
            Entity entityLine = this.View.BusinessInfo.GetEntity("FLineEntity");
            DynamicObjectCollection lineEntityDatas = this.View.Model.GetEntityDataObject(entityLine);

            // 在有工单关联的产线
            List<long> linIdsExists = lineEntityDatas.GetDynamicObjectColumnValues<long>("PrdLine_Id").Distinct().ToList();

            // Because this runs before LineEntityOrder, child rows still carry their line id, so
            // any line with at least one work-order row is left out here.
            List<long> needInsertLineIds = this.allRelationLineIds.Where(x => !linIdsExists.Contains(x)).ToList();

            // add
            DynamicObject dynamicObject = null;
            string rowId;
            string fieldName = string.Empty;
            foreach (long lineId in needInsertLineIds)
            {
                dynamicObject = new DynamicObject(entityLine.DynamicObjectType);

                rowId = SequentialGuid.NewGuid().ToString();
                // Built like FillLineEntity's header rows: no parent and expand type 0, so the row
                // is a top-level tree node.
                dynamicObject.SetDynamicObjectItemValue("ROWID", rowId);
                dynamicObject.SetDynamicObjectItemValue("ROWEXPANDTYPE", 0);
                dynamicObject.SetDynamicObjectItemValue("PARENTROWID", null);
                dynamicObject.SetDynamicObjectItemValue("PrdLine_Id", lineId);

                fieldName = string.Empty;
                foreach (var date in this.fieldNameOfDate.Keys)
                {
                    fieldName = this.fieldNameOfDate[date];
                    // Every day column shows "0.00%", zero formatted with two decimals plus a
                    // percent sign, as the load text of a line with nothing scheduled.
                    dynamicObject.SetDynamicObjectItemValue(fieldName, 0.ToString("f2") + "%");
                }
                lineEntityDatas.Add(dynamicObject);
            }

            if (!needInsertLineIds.IsEmpty())
            {
                // Resolves reference fields such as PrdLine on every row so LineEntityOrder can
                // sort by line Number; skipped when no row was added.
                DBServiceHelper.LoadReferenceObject(this.View.Context, lineEntityDatas.ToArray(), entityLine.DynamicObjectType, false);
                this.View.UpdateView("FLineEntity");
            }
        }

        private void FillLineEntity(DynamicObjectCollection resultObjs, Dictionary<long, List<Tuple<DateTime, decimal, string>>> lineDailyLoadCal)
        {
            Entity entityLine = this.View.BusinessInfo.GetEntity("FLineEntity");
            DynamicObjectCollection lineEntityDatas = this.View.Model.GetEntityDataObject(entityLine);

            // The grid is rebuilt from scratch on each call, so rows from an earlier binding never
            // remain.
            lineEntityDatas.Clear();

            var groupsByLineIds = resultObjs.GroupBy(x => x.GetDynamicValue<long>("PrdLine_Id", 0));

            // Only the unit id and precision fields of the unit form are loaded, for the distinct
            // unit ids of the result rows, through a cached load; the dictionary then gives each
            // unit's precision by id.
            var baseData = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "BD_UNIT", true);
            object[] unitInfos = resultObjs.Select(s => s.GetDynamicObjectItemValue<object>("UnitIDLine_Id")).ToArray();
            var field = new List<string>() { "FUNITID", "FPRECISION" };
            var subBusinessInfo = baseData.BusinessInfo.GetSubBusinessInfo(field);
            DynamicObjectType unitType = subBusinessInfo.GetDynamicObjectType();
            var rows = MFGServiceHelper.LoadWithCache(this.Context, ((IEnumerable<object>)unitInfos.Distinct()).ToArray(), unitType, false, null);
            var dictUnits = rows.ToDictionary(o => o.GetDynamicObjectItemValue<long>("Id", 0), o => o);
            foreach (var machineDatas in groupsByLineIds)
            {
                long lineId = machineDatas.Key;

                // The key joins order id, entry sequence and the IsDBData flag, so one entry from
                // the database and the same entry from the detail tab get different keys and
                // become two child rows.
                var groupsByBillDatas = machineDatas.GroupBy(x =>
                        x.GetDynamicValue<string>("MoBillId", null)
                        + "_" + x.GetDynamicValue<string>("MoEntrySeq", null)
                        + "_" + x.GetDynamicObjectItemValue<string>("IsDBData", null)
                );

                // Only the first group of each line creates the header row; rowIdOfFirst then
                // carries that header's ROWID into every child row of the same line.
                bool first = true;
                string rowIdOfFirst = string.Empty;

                foreach (var billDatas in groupsByBillDatas)
                {
                    var firstRow = billDatas.FirstOrDefault();
                    if (first)
                    {
                        DynamicObject dynamicObject = new DynamicObject(entityLine.DynamicObjectType);

                        rowIdOfFirst = SequentialGuid.NewGuid().ToString();
                        dynamicObject.SetDynamicObjectItemValue("ROWID", rowIdOfFirst);
                        dynamicObject.SetDynamicObjectItemValue("ROWEXPANDTYPE", 0);
                        dynamicObject.SetDynamicObjectItemValue("PARENTROWID", null);
                        dynamicObject.SetDynamicObjectItemValue("PrdLine_Id", firstRow.GetDynamicValue<long>("PrdLine_Id", 0));

                        first = false;

                        // 负荷记录行赋值
                        string fieldName = string.Empty;

                        List<Tuple<DateTime, decimal, string>> listTuples = null;
                        // Header day cells receive Item3, the load text; a line with no load entry
                        // keeps empty day cells.
                        if (lineDailyLoadCal.TryGetValue(lineId, out listTuples))
                        {
                            foreach (var tuple in listTuples)
                            {
                                if (!fieldNameOfDate.TryGetValue(tuple.Item1, out fieldName))
                                {
                                    continue;
                                }
                                dynamicObject.SetDynamicObjectItemValue(fieldName, tuple.Item3);
                            }
                        }

                        lineEntityDatas.Add(dynamicObject);
                    }

                    // 工单行赋值
                    DynamicObject billDataObject = new DynamicObject(entityLine.DynamicObjectType);

                    billDataObject.SetDynamicObjectItemValue("ROWID", SequentialGuid.NewGuid().ToString());
                    billDataObject.SetDynamicObjectItemValue("PARENTROWID", rowIdOfFirst);
                    // Expand type 16 together with PARENTROWID places this row under the line
                    // header in the tree grid.
                    billDataObject.SetDynamicObjectItemValue("ROWEXPANDTYPE", 16);
                    billDataObject.SetDynamicObjectItemValue("PrdLine_Id", firstRow.GetDynamicValue<long>("PrdLine_Id", 0));

                    billDataObject.SetDynamicObjectItemValue("MoBillNo", firstRow.GetDynamicValue<string>("MoBillNo", null));
                    billDataObject.SetDynamicObjectItemValue("MoBillId", firstRow.GetDynamicValue<long>("MoBillId", 0));
                    billDataObject.SetDynamicObjectItemValue("MoEntrySeq", firstRow.GetDynamicValue<int>("MoEntrySeq", 0));
                    billDataObject.SetDynamicObjectItemValue("MoBillEntryId", firstRow.GetDynamicValue<long>("MoBillEntryId", 0));

                    //物料/单位/需求数量/排产数量
                    billDataObject.SetDynamicObjectItemValue("MaterilIdLine_Id", firstRow.GetDynamicValue<long>("MaterilIdLine_Id", 0));
                    billDataObject.SetDynamicObjectItemValue("BasePrdUnitId_Id", firstRow.GetDynamicValue<long>("BasePrdUnitId_Id", 0));
                    billDataObject.SetDynamicObjectItemValue("UnitIDLine_Id", firstRow.GetDynamicValue<long>("UnitIDLine_Id", 0));
                    billDataObject.SetDynamicObjectItemValue("BaseplanQtyLine", firstRow.GetDynamicValue<decimal>("BaseplanQtyLine", 0));
                    billDataObject.SetDynamicObjectItemValue("PlanQtyLine", firstRow.GetDynamicValue<decimal>("PlanQtyLine", 0));
                    billDataObject.SetDynamicObjectItemValue("BaseSchedQtySumLine", firstRow.GetDynamicValue<decimal>("BaseSchedQtySumLine", 0));
                    billDataObject.SetDynamicObjectItemValue("SchedQtySumLine", firstRow.GetDynamicValue<decimal>("SchedQtySumLine", 0));

                    // 销售订单
                    billDataObject.SetDynamicObjectItemValue("SalBillNo", firstRow.GetDynamicValue<string>("SalBillNo", null));
                    // 交货日期
                    billDataObject.SetDynamicObjectItemValue("DeliverDateLine", firstRow.GetDynamicValue<DateTime>("DeliverDateLine"));
                    // 销售客户
                    billDataObject.SetDynamicObjectItemValue("CustIdLine_Id", firstRow.GetDynamicValue<long>("CustIdLine_Id", 0));

                    // 是否从DB查询出来的数据
                    billDataObject.SetDynamicObjectItemValue("IsDBData", firstRow.GetDynamicValue<bool>("IsDBData", false));

                    DynamicObject unitInfoData = null;
                    int precision = 10;
                    // The earliest start among the group's records is stored so LineEntityOrder
                    // can order child rows within a line.
                    DateTime bestDate = billDatas.OrderBy(x => x.GetDynamicValue<DateTime>("ScheduleDateStartTM"))
                        .Select(x => x.GetDynamicValue<DateTime>("ScheduleDateStartTM"))
                        .FirstOrDefault();
                    billDataObject.SetDynamicObjectItemValue("ScheduleDateStartTM", bestDate);
                    foreach (var bill in billDatas)
                    {
                        string fieldName = string.Empty;
                        // Start times are cut to the start of the day to match the day-date keys
                        // of fieldNameOfDate; records on days without a column are skipped.
                        var rawDate = bill.GetDynamicValue<DateTime>("ScheduleDateStartTM").BeginDateTimeOfDay();
                        if (!fieldNameOfDate.TryGetValue(rawDate, out fieldName))
                        {
                            continue;
                        }

                        // Precision is looked up for each record, always from firstRow's unit; 10
                        // is both the starting value and what remains when the unit is not found.
                        if (dictUnits.TryGetValue(firstRow.GetDynamicValue<long>("UnitIDLine_Id", 0), out unitInfoData))
                        {
                            precision = unitInfoData.GetDynamicObjectItemValue<int>("Precision", 10);
                        }
                        if (precision != 10)
                        {
                            // With precision 2, a quantity of 12.5 is written as "12.50"; when
                            // precision is 10 the raw value is written as a string without
                            // formatting.
                            billDataObject.SetDynamicObjectItemValue(fieldName, bill.GetDynamicValue<decimal>("SCHEDULEDQTYTM", 0).ToString($"f{precision}"));
                        }
                        else
                        {
                            billDataObject.SetDynamicObjectItemValue(fieldName, bill.GetDynamicValue<string>("SCHEDULEDQTYTM", null));
                        }
                    }

                    lineEntityDatas.Add(billDataObject);
                }
            }

            // Resolves reference fields on all rows, header and child, before the grid refresh so
            // names and line numbers are available for display and sorting.
            DBServiceHelper.LoadReferenceObject(this.View.Context, lineEntityDatas.ToArray(), entityLine.DynamicObjectType, false);
            this.View.UpdateView("FLineEntity");
        }
    }
}
