/*
 * Maintains the multi-line scheduling form's schedule detail grid and builds line-level data from
 * it. Deleting the detail rows of chosen order entries refreshes the grid and then reapplies
 * per-row editability, which depends on each row's SureStatus. Unconfirmed detail rows (SureStatus
 * '0') are summed per line, order entry and start date into new rows appended to a caller-supplied
 * collection. Daily load values read from the database are merged per line and day into date, load
 * and percentage-text tuples spanning colCount days from currentDate.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 多产线生产订单排产
    /// </summary>
    public partial class MultiLineMoScheduling : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Removes every schedule detail row whose MoEntryId2 is in selectMoEntryIds; with no
        /// detail rows or no match, nothing is deleted and the view is not refreshed.
        /// </summary>
        private void DeleteDetailRelateInfo(List<long> selectMoEntryIds)
        {
            Entity entityScheduleDetail = this.View.BusinessInfo.GetEntity("FEntityScheduleDetail");
            // Copied into a separate list so that deleting model rows below does not change the
            // sequence being enumerated.
            List<DynamicObject> dynamicObjectCollection = ((IEnumerable<DynamicObject>)this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduleDetail", (DynamicObjectCollection)null)).ToList();
            if (ListUtils.IsEmpty((IEnumerable<DynamicObject>)dynamicObjectCollection))
            {
                return;
            }
            List<DynamicObject> list = dynamicObjectCollection.Where((DynamicObject x) => selectMoEntryIds.Contains(x.GetDynamicObjectItemValue<long>("MoEntryId2", 0L))).ToList();
            if (ListUtils.IsEmpty((IEnumerable<DynamicObject>)list))
            {
                return;
            }
            // The row index is looked up for each row just before its deletion, because removing a
            // row shifts the indexes of the rows after it.
            foreach (DynamicObject item in list)
            {
                int rowIndex = this.View.Model.GetRowIndex(entityScheduleDetail, item);
                this.View.Model.DeleteEntryRow("FEntityScheduleDetail", rowIndex);
            }
            this.View.UpdateView("FEntityScheduleDetail");
            // Re-run after deletion so the remaining rows keep their enabled or disabled state
            // once the grid has been redrawn.
            SetFieldEnable();
        }

        /// <summary>
        /// Unconfirmed rows (SureStatus '0') keep quantity, planned start and planned finish
        /// editable; any other status value locks all three fields on that row.
        /// </summary>
        private void SetFieldEnable()
        {
            DynamicObjectCollection dynamicObjectCollection = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduleDetail", (DynamicObjectCollection)null);
            foreach (DynamicObject item in (IEnumerable<DynamicObject>)dynamicObjectCollection)
            {
                if (item.GetDynamicObjectItemValue<char>("SureStatus", '\0') == '0')
                {
                    MFGBillUtil.SetEnabled((IDynamicFormView)this.View, "FScheduledQty2", item, true, "");
                    MFGBillUtil.SetEnabled((IDynamicFormView)this.View, "FPlanStartDateC", item, true, "");
                    MFGBillUtil.SetEnabled((IDynamicFormView)this.View, "FPlanFinishDateC", item, true, "");
                }
                else
                {
                    MFGBillUtil.SetEnabled((IDynamicFormView)this.View, "FScheduledQty2", item, false, "");
                    MFGBillUtil.SetEnabled((IDynamicFormView)this.View, "FPlanStartDateC", item, false, "");
                    MFGBillUtil.SetEnabled((IDynamicFormView)this.View, "FPlanFinishDateC", item, false, "");
                }
            }
        }

        /// <summary>
        /// Appends one line row per product line, order id, order entry id and planned start date,
        /// built only from unconfirmed detail rows; confirmed rows are left out entirely.
        /// </summary>
        private void AddNotSureDataFromDetail(DynamicObjectCollection resultObjs)
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FLineEntity");
            Entity scheduleDetailEntity = this.View.BusinessInfo.GetEntity("FEntityScheduleDetail");
            // Outer grouping by product line; the line id becomes PrdLine_Id of every row built
            // for that group.
            List<IGrouping<long, DynamicObject>> list = (from x in (IEnumerable<DynamicObject>)this.View.Model.GetEntityDataObject(scheduleDetailEntity)
                                                         where x.GetDynamicObjectItemValue<char>("SureStatus", '\0') == '0'
                                                         group x by x.GetDynamicObjectItemValue<long>("ProductLineId2_Id", 0L)).ToList();
            foreach (IGrouping<long, DynamicObject> item in list)
            {
                // The composite key keeps different start dates apart: two rows for the same entry
                // on the same line starting on different days produce two line rows.
                List<IGrouping<string, DynamicObject>> moEntryGroups = (from x in item
                                                                group x by x.GetDynamicObjectItemValue<long>("MoId2", 0L) + "_" + x.GetDynamicObjectItemValue<long>("MoEntryId2", 0L) + "_" + x.GetDynamicObjectItemValue<DateTime>("PlanStartDateC", default(DateTime))).ToList();
                foreach (IGrouping<string, DynamicObject> moEntryGroup in moEntryGroups)
                {
                    // Example: two unconfirmed rows with the same line, entry and start date
                    // holding 30 and 20 give one line row with SCHEDULEDQTYTM 50; the base
                    // quantity is summed the same way.
                    decimal num = moEntryGroup.Sum((DynamicObject x) => x.GetDynamicObjectItemValue<decimal>("ScheduledQty2", 0m));
                    decimal baseScheduledQtySum = moEntryGroup.Sum((DynamicObject x) => x.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0m));
                    // Order, material, unit, plan quantity and customer fields are taken from the
                    // first row only, since they are read as the same for every row of one order
                    // entry.
                    DynamicObject dynamicObject = moEntryGroup.FirstOrDefault();
                    DynamicObject lineScheduleRow = null;
                    // New rows take the object type of the existing result rows so they match the
                    // collection; the line entity's type is used only when the collection is
                    // empty.
                    if (!ListUtils.IsEmpty((IEnumerable<DynamicObject>)resultObjs))
                    {
                        lineScheduleRow = new DynamicObject(resultObjs.FirstOrDefault<DynamicObject>().DynamicObjectType);
                    }
                    else
                    {
                        lineScheduleRow = new DynamicObject(entity.DynamicObjectType);
                    }
                    lineScheduleRow.SetDynamicObjectItemValue("PrdLine_Id", (object)item.Key);
                    lineScheduleRow.SetDynamicObjectItemValue("MoBillNo", (object)dynamicObject.GetDynamicObjectItemValue<string>("MONumber2", (string)null));
                    lineScheduleRow.SetDynamicObjectItemValue("MoEntrySeq", (object)dynamicObject.GetDynamicObjectItemValue<int>("RowNumber2", 0));
                    lineScheduleRow.SetDynamicObjectItemValue("MoBillId", (object)dynamicObject.GetDynamicObjectItemValue<long>("MoId2", 0L));
                    lineScheduleRow.SetDynamicObjectItemValue("MoBillEntryId", (object)dynamicObject.GetDynamicObjectItemValue<long>("MoEntryId2", 0L));
                    lineScheduleRow.SetDynamicObjectItemValue("MaterilIdLine_Id", (object)dynamicObject.GetDynamicObjectItemValue<long>("MaterialId2_Id", 0L));
                    lineScheduleRow.SetDynamicObjectItemValue("BasePrdUnitId_Id", (object)dynamicObject.GetDynamicObjectItemValue<long>("BaseUnitID2_Id", 0L));
                    lineScheduleRow.SetDynamicObjectItemValue("UnitIDLine_Id", (object)dynamicObject.GetDynamicObjectItemValue<long>("UnitID2_Id", 0L));
                    lineScheduleRow.SetDynamicObjectItemValue("BaseplanQtyLine", (object)dynamicObject.GetDynamicObjectItemValue<decimal>("BasePlanQty2", 0m));
                    lineScheduleRow.SetDynamicObjectItemValue("PlanQtyLine", (object)dynamicObject.GetDynamicObjectItemValue<decimal>("PlanQty2", 0m));
                    lineScheduleRow.SetDynamicObjectItemValue("BaseSchedQtySumLine", (object)dynamicObject.GetDynamicObjectItemValue<decimal>("BaseScheduledQtySum", 0m));
                    lineScheduleRow.SetDynamicObjectItemValue("SchedQtySumLine", (object)dynamicObject.GetDynamicObjectItemValue<decimal>("FScheduledQtySum", 0m));
                    lineScheduleRow.SetDynamicObjectItemValue("SalBillNo", (object)dynamicObject.GetDynamicObjectItemValue<string>("SalesOrderNumTxt2", (string)null));
                    lineScheduleRow.SetDynamicObjectItemValue("DeliverDateLine", (object)dynamicObject.GetDynamicObjectItemValue<DateTime>("DeliveryDate2", default(DateTime)));
                    lineScheduleRow.SetDynamicObjectItemValue("CustIdLine_Id", (object)dynamicObject.GetDynamicObjectItemValue<long>("CustId2_Id", 0L));
                    // Marks the row as built from in-memory detail data rather than loaded from
                    // the database.
                    lineScheduleRow.SetDynamicObjectItemValue("IsDBData", (object)false);
                    lineScheduleRow.SetDynamicObjectItemValue("BASESCHEDULEDQTYTM", (object)baseScheduledQtySum);
                    lineScheduleRow.SetDynamicObjectItemValue("SCHEDULEDQTYTM", (object)num);
                    lineScheduleRow.SetDynamicObjectItemValue("ScheduleDateStartTM", (object)dynamicObject.GetDynamicObjectItemValue<DateTime>("PlanStartDateC", default(DateTime)));
                    resultObjs.Add(lineScheduleRow);
                }
            }
        }

        /// <summary>
        /// 合并一条产线的日负荷信息
        /// </summary>
        /// <param name="allLineIds">所有产线Id</param>
        /// <param name="lineDailyLoadDic">该产线日负荷来自数据库的数据</param>
        /// <param name="lineDailyLoadCal">日期_负荷数值_表达式字典</param>
        private void MergeOneLineDailyLoadFromDB(List<long> allLineIds, Dictionary<string, IGrouping<string, DynamicObject>> lineDailyLoadDic, ref Dictionary<long, List<Tuple<DateTime, decimal, string>>> lineDailyLoadCal)
        {
            // With no database load data the method returns at once and adds no entry for any
            // line, not even zero-load ones.
            if (ListUtils.IsEmpty(lineDailyLoadDic))
            {
                return;
            }
            foreach (var dailyLoadLineId in allLineIds)
            {
                List<Tuple<DateTime, decimal, string>> list = new List<Tuple<DateTime, decimal, string>>();
                DateTime dateTime = currentDate;
                // Builds one tuple per day for colCount consecutive days, so every line gets the
                // same number of entries in date order.
                for (int i = 0; i < colCount; i++)
                {
                    // Keys must be built exactly like the keys of lineDailyLoadDic, including the
                    // default string form of the date, or lookups silently yield zero; the
                    // suffixes 1 and 0 select two separate groups for the same line and day.
                    string key = dailyLoadLineId + "_" + dateTime.Date + "_1";
                    string key2 = dailyLoadLineId + "_" + dateTime.Date + "_0";
                    IGrouping<string, DynamicObject> value = null;
                    decimal item = 0m;
                    if (lineDailyLoadDic.TryGetValue(key, out value))
                    {
                        // Takes the load of the first row in the group whose FdateTime equals the
                        // day; a missing group or missing row leaves 0.
                        item = value.Where((DynamicObject x) => x.GetDynamicObjectItemValue<DateTime>("FdateTime", default(DateTime)).CompareTo(dateTime.Date) == 0).Select((DynamicObject x) => x.GetDynamicObjectItemValue<decimal>("FbaseDailyLoad", 0m)).FirstOrDefault();
                    }
                    if (lineDailyLoadDic.TryGetValue(key2, out value))
                    {
                        decimal val = item;
                        // The value from the "_0" group is added to the "_1" value, so a day's
                        // load is the sum of both groups.
                        item = val + value.Where((DynamicObject x) => x.GetDynamicObjectItemValue<DateTime>("FdateTime", default(DateTime)).CompareTo(dateTime.Date) == 0).Select((DynamicObject x) => x.GetDynamicObjectItemValue<decimal>("FbaseDailyLoad", 0m)).FirstOrDefault();
                    }
                    // Example: loads 0.35 and 0.2 give 0.55, stored with the text "55.00%"; the
                    // text is the load times 100 with two decimals.
                    Tuple<DateTime, decimal, string> tuple = new Tuple<DateTime, decimal, string>(dateTime, item, (item * 100m).ToString("f2") + "%");
                    list.Add(tuple);
                    dateTime = dateTime.AddDays(1.0);
                }
                // Dictionary.Add throws if the line id is already present, so allLineIds must not
                // repeat an id and lineDailyLoadCal must not already hold any of these lines.
                lineDailyLoadCal.Add(dailyLoadLineId, list);
            }
        }
    }
}
