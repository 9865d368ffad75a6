/*
 * Handles the production-line schedule grid of the multi-line order scheduling form and the order
 * quantity bookkeeping around it. A double-click on a day cell of the line entry finds the row's
 * production line, falling back to the parent row's line if the row has none, and computes the
 * cell's date from currentDate. It then opens one of two modal adjustment forms and rebinds the
 * line schedule tab when that form closes. The helpers lock or unlock selected scheduled rows in
 * the database and on screen, add or subtract scheduled quantities on the order rows, and delete
 * detail rows by row id. Another helper lists orders whose pending scheduled sum exceeds their
 * unscheduled base quantity. All of them read and write entries of the model's DataObject
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MOScheduling;
using IxbeNo.Core.MFG.PRD.SrcOrderSchedule;
using IxbeNo.MFG.ServiceHelper.PRD;
using Kingdee.BOS;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.MFG.Common.BusinessEntity;
using IxbeNo.MFG.PRD.Common.Core;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.PRD.Business.PlugIn;
using IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 多产线生产订单排产
    /// </summary>
    public partial class MultiLineMoScheduling : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 双击生产线排产明细
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);

            // Day columns are keyed as the prefix FDate followed by a day number, so only the
            // first five characters are compared.
            string fieldKey = e.ColKey.Substring(0, 5);
            // A row index of -1 means no data row was hit, so such clicks are ignored.
            if (e.Row != -1 && StringUtils.EqualsIgnoreCase(fieldKey, "FDate"))
            {
                // 校验菜单权限
                if (!ValidatePermission())
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("没有生产订单的查看权限！", "0151515153530000017220", SubSystemType.MFG));
                    return;
                }

                // 先缓存数据，避免重复循环获取
                View.BusinessInfo.GetEntryEntity("FLineEntity");
                // The list copy is used only for the parent-row lookup, while currentRow is taken
                // from the live collection by the clicked index.
                var datas = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("LineEntity", null).ToList();
                var currentRow = (Model.DataObject.GetDynamicValue<DynamicObjectCollection>("LineEntity", null))[e.Row];
                string moNumber = currentRow.GetDynamicObjectItemValue<string>("MoBillNo", null);
                string curParentRowId = currentRow.GetDynamicObjectItemValue<string>("PARENTROWID", null);
                long prdLineId = currentRow.GetDynamicObjectItemValue<long>("PrdLine_Id", 0);
                MoLineScheduleAdjustOption moLineScheduleAdjustOption = new MoLineScheduleAdjustOption();
                // The schedule window passed to the order adjustment form spans the smallest to
                // the largest key of fieldNameOfDate.
                moLineScheduleAdjustOption.ScheduleStartDate = this.fieldNameOfDate.Keys.Min();
                moLineScheduleAdjustOption.ScheduleEndDate = this.fieldNameOfDate.Keys.Max();

                // 父行产线ID判断
                if (prdLineId <= 0 && !StringUtils.IsEmpty(curParentRowId))
                {
                    var parentRow = datas.Where(x => x.GetDynamicObjectItemValue<string>("ROWID", null) == curParentRowId).FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(parentRow))
                    {
                        prdLineId = parentRow.GetDynamicObjectItemValue<long>("PrdLine_Id", 0);
                    }
                }

                // 未获取到产线则提示并退出
                if (prdLineId <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("未获取到当前行的产线信息！", "0151515153530000013106", SubSystemType.MFG));
                    return;
                }

                // 排产明细排产弹窗
                DailyScheduleDetailOption option = new DailyScheduleDetailOption();
                // The day number after the prefix is one-based. For example, column FDate3 gives
                // Substring(5) = "3", so the date is currentDate.AddDays(2), and FDate1 maps to
                // currentDate itself.
                option.CurrentScheduleDate = this.currentDate.AddDays(Convert.ToInt32(e.ColKey.Substring(5, e.ColKey.Count() - 5)) - 1);
                option.LineIds = new List<long>() { prdLineId };
                // Both option objects share the same one-element line id list.
                moLineScheduleAdjustOption.LineIds = option.LineIds;

                // A row without an order number is treated as line-level capacity data. It opens
                // PRD_LineSourceAdjust with the date and line instead of the order adjustment
                // form.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(moNumber))
                {
                    DynamicFormShowParameter parameter = new DynamicFormShowParameter();
                    parameter.OpenStyle.ShowType = ShowType.Modal;
                    parameter.FormId = "PRD_LineSourceAdjust";
                    parameter.CustomComplexParams.Add("lineOptions", option);
                    // The callback ignores the form result and always rebinds the line schedule
                    // tab with true, so the grid reflects whatever the modal changed.
                    this.View.ShowForm(parameter, result => {
                        this.BindLineScheduleInfoTab(true);
                    });
                }
                else
                {
                    // IsDBData marks a row loaded from saved schedule data. Rows that are only
                    // planned in memory are refused here and must be changed through the schedule
                    // detail instead.
                    bool hasConfirmed = currentRow.GetDynamicObjectItemValue<bool>("IsDBData", false);
                    if (!hasConfirmed)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("非已确认排产数据，请修改排产明细修改！", "0151515153530000013107", SubSystemType.MFG));
                        return;
                    }

                    // The cell quantity is read from the field named by the clicked column key
                    // itself, for example FDate3. Empty or zero cells are rejected.
                    decimal schedQty = currentRow.GetDynamicObjectItemValue<decimal>(e.ColKey, 0);
                    if (schedQty <= 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请选择数量>0的单元格！", "0151515153530000017221", SubSystemType.MFG));
                        return;
                    }

                    // The permission result is passed on so the adjustment form can decide whether
                    // editing is allowed.
                    moLineScheduleAdjustOption.IsCanModify = this.ValidatePermission();

                    // 生产订单情况下
                    long moEntryId = currentRow.GetDynamicObjectItemValue<long>("MoBillEntryId", 0);
                    // Only the clicked row's order entry is sent, so the adjustment form is
                    // limited to that one order line and the chosen production line.
                    moLineScheduleAdjustOption.MoEntryIds = new List<long>() { moEntryId };

                    DynamicFormShowParameter lineAdjustFormParameter = new DynamicFormShowParameter();
                    lineAdjustFormParameter.OpenStyle.ShowType = ShowType.Modal;
                    lineAdjustFormParameter.FormId = "PRD_MoLineScheduleAdjust";
                    lineAdjustFormParameter.CustomComplexParams.Add("moLineScheduleAdjustOption", moLineScheduleAdjustOption);

                    this.View.ShowForm(lineAdjustFormParameter, result => {
                        this.BindLineScheduleInfoTab(true);
                    });
                }
            }
        }

        /// <summary>
        /// 明细锁定
        /// </summary>
        private void ScheduledDetailLock(bool IsLock)
        {
            // The lock status is stored as 1 for locked and 0 for unlocked.
            int lockStatus = 0;
            if (IsLock)
            {
                lockStatus = 1;
            }

            // Only ticked rows whose current lock flag differs from the requested state, and that
            // carry a row id, are kept. Rows already in the target state, and rows never saved,
            // are left out.
            List<DynamicObject> selectRows = this.GetSelectRows("EntityScheduled", "IsSelect1")
                .Where(x => x.GetDynamicObjectItemValue<bool>("IsLocked1", false) != IsLock &&
                    !ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.GetDynamicObjectItemValue<string>("RowId1", null))).ToList();

            // If the filter leaves nothing, for example when every ticked row is already locked
            // during a lock request, a message is shown and neither the database nor the grid is
            // touched.
            if (ListUtils.IsEmpty(selectRows))
            {
                this.View.ShowMessage(ResManager.LoadKDString("至少选择一行已排产明细分录进行锁定或取消锁定！", "0151515153530000013603", SubSystemType.MFG));
                return;
            }

            List<string> rowIds = selectRows.Select(x => x.GetDynamicObjectItemValue<string>("RowId1", null)).ToList();
            // 更新数据库字段
            MultiLineMoScheduleServiceHelper.UpdateLockFieldInDB(this.Context, rowIds, lockStatus);

            // 修改界面
            foreach (var row in selectRows)
            {
                row.SetDynamicObjectItemValue("IsLocked1", lockStatus);
            }
            this.View.UpdateView("FEntityScheduled");
        }

        /// <summary>
        /// 进行增加或减少生产订单排产数量
        /// </summary>
        /// <param name="prcessData"></param>
        /// <param name="IsProcessNoSchedQty"></param>
        /// <param name="IsReduce"></param>
        private void ReduceOrAddSchedulingQty(List<DynamicObject> prcessData, bool IsProcessNoSchedQty, bool IsReduce)
        {
            List<DynamicObject> entityData = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MoSchedulingEntity", null).ToList();
            // The rows to process are grouped by order entry id. Several rows for one order are
            // therefore applied together to that order's single row.
            Dictionary<long, IGrouping<long, DynamicObject>> dictMOSchedulingData = prcessData
                .GroupBy(x => x.GetDynamicObjectItemValue<long>("MoEntryId2", 0))
                .ToDictionary(x => x.Key, x => x);

            foreach (var row in entityData)
            {
                IGrouping<long, DynamicObject> rowsCollection = null;

                decimal noSchedBaseQty = row.GetDynamicObjectItemValue<decimal>("BaseNoSchedQty", 0);
                decimal noSchedQty = row.GetDynamicObjectItemValue<decimal>("NoSchedQty", 0);
                decimal schedBaseQty = row.GetDynamicObjectItemValue<decimal>("BaseSchedulingQty", 0);
                decimal schedQty = row.GetDynamicObjectItemValue<decimal>("SchedulingQty", 0);
                // Order rows with no matching group keep their values, but they still pass through
                // the clamp and are written back below.
                if (dictMOSchedulingData.TryGetValue(row.GetDynamicObjectItemValue<long>("MoEntryId", 0), out rowsCollection))
                {
                    foreach (var itemRow in rowsCollection)
                    {
                        if (IsReduce)
                        {
                            // The unscheduled quantities change only when IsProcessNoSchedQty is
                            // set. The scheduled quantities change in every case, and both base
                            // and ordinary units are updated by the same rows.
                            if (IsProcessNoSchedQty)
                            {
                                noSchedBaseQty -= itemRow.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0);
                                noSchedQty -= itemRow.GetDynamicObjectItemValue<decimal>("ScheduledQty2", 0);
                            }
                            schedBaseQty -= itemRow.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0);
                            schedQty -= itemRow.GetDynamicObjectItemValue<decimal>("ScheduledQty2", 0);
                        }
                        else
                        {
                            if (IsProcessNoSchedQty)
                            {
                                noSchedBaseQty += itemRow.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0);
                                noSchedQty += itemRow.GetDynamicObjectItemValue<decimal>("ScheduledQty2", 0);
                            }
                            schedBaseQty += itemRow.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0);
                            schedQty += itemRow.GetDynamicObjectItemValue<decimal>("ScheduledQty2", 0);
                        }
                    }
                }
                // 不能往下减为负
                noSchedBaseQty = noSchedBaseQty <= 0 ? 0 : noSchedBaseQty;
                noSchedQty = noSchedQty <= 0 ? 0 : noSchedQty;
                schedBaseQty = schedBaseQty <= 0 ? 0 : schedBaseQty;
                schedQty = schedQty <= 0 ? 0 : schedQty;

                if (IsProcessNoSchedQty)
                {
                    row.SetDynamicObjectItemValue("BaseNoSchedQty", noSchedBaseQty);
                    row.SetDynamicObjectItemValue("NoSchedQty", noSchedQty);
                }
                row.SetDynamicObjectItemValue("SchedulingQty", schedQty);
                row.SetDynamicObjectItemValue("BaseSchedulingQty", schedBaseQty);
            }
            // One refresh of the order entry follows all row updates.
            this.View.UpdateView("FMoSchedulingEntity");
        }

        /// <summary>
        /// 对日期相同的排产方案明细，不再进行重排（移除操作）
        /// </summary>
        /// <param name="needDeleteRowIds"></param>
        private void RemoveReScheduledWithSameDate(List<string> needDeleteRowIds)
        {
            DynamicObjectCollection entityData = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduleDetail", null);
            // Rows are matched by their RowIdNew value against the given list, and the matches are
            // collected first so that the collection is not changed while it is being filtered.
            List<DynamicObject> removeRows = entityData.Where(x => needDeleteRowIds.Contains(x.GetDynamicObjectItemValue<string>("RowIdNew", null))).ToList();
            foreach (DynamicObject row in removeRows)
            {
                // The index is looked up again for each row because every deletion shifts the
                // positions of the rows after it.
                int index = entityData.IndexOf(row);
                this.Model.DeleteEntryRow("FEntityScheduleDetail", index);
            }
        }

        /// <summary>
        /// 获取选中行
        /// </summary>
        /// <returns></returns>
        private List<DynamicObject> GetSelectRows(string entityOrmKey, string fieldOrmKey)
        {
            DynamicObjectCollection entryDatas = View.Model.DataObject[entityOrmKey] as DynamicObjectCollection;
            // A row counts as selected when the given boolean field is true. The result keeps the
            // entry's row order.
            return entryDatas.Where(p => p.GetDynamicObjectItemValue<bool>(fieldOrmKey, false)).ToList();
        }

        /// <summary>
        /// 子单据排产汇总 > 生产订单排产时进行校验
        /// </summary>
        /// <param name="notConfirmRows"></param>
        /// <returns></returns>
        private List<Tuple<long, string, int>> IsSumSQtyMoreThanNoSQty(List<DynamicObject> notConfirmRows)
        {
            List<DynamicObject> MoScheduling = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("MoSchedulingEntity", null).ToList();
            // The pending rows are grouped by order entry id so each order row is checked against
            // the total that is about to be scheduled for it.
            Dictionary<long, IGrouping<long, DynamicObject>> dictMOSchedulingData = notConfirmRows
                .GroupBy(x => x.GetDynamicObjectItemValue<long>("MoEntryId2", 0))
                .ToDictionary(x => x.Key, x => x);
            List<Tuple<long, string, int>> tempResult = new List<Tuple<long, string, int>>();

            foreach (var row in MoScheduling)
            {
                IGrouping<long, DynamicObject> rowsCollection = null;

                // The check compares base-unit quantities on both sides: BaseNoSchedQty against
                // the sum of BaseScheduledQty2.
                decimal noSchedQty = row.GetDynamicObjectItemValue<decimal>("BaseNoSchedQty", 0);
                decimal schedQty = 0;

                if (dictMOSchedulingData.TryGetValue(row.GetDynamicObjectItemValue<long>("MoEntryId", 0), out rowsCollection))
                {
                    schedQty = rowsCollection.Sum(x => x.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0));
                }

                // Only a strict excess is reported. For example, an unscheduled quantity of 10
                // against pending rows of 6 and 5 (total 11) is listed, while a total of exactly
                // 10 passes.
                if (noSchedQty < schedQty)
                {
                    long moEntryId = row.GetDynamicObjectItemValue<long>("MoEntryId", 0);
                    string moNumber = row.GetDynamicObjectItemValue<string>("MONumber", null);
                    int rowIndex = row.GetDynamicObjectItemValue<int>("RowNumber", 0);
                    Tuple<long, string, int> idS = new Tuple<long, string, int>(moEntryId, moNumber, rowIndex);

                    // Each order entry id appears at most once in the result, and the first
                    // offending order row supplies the number and row index.
                    if (!tempResult.Any(x => idS.Item1 == x.Item1))
                    {
                        tempResult.Add(idS);
                    }
                }
            }

            // An empty list means no order would be over-scheduled.
            return tempResult;
        }
    }
}
