/*
 * Confirms scheduling rows picked in the schedule detail grid and sends them to a server-side
 * service as a background task. It keeps the selected rows that are unconfirmed and have a
 * positive base scheduled quantity. When IsSumSQtyMoreThanNoSQty reports over-scheduled order
 * lines, the run stops. Otherwise it merges rows that share product line, order entry and planned
 * start date, and groups the result by order id. After the task ends, the callback reports errors
 * and results, writes merged totals back to the grid rows of successful orders, handles folded
 * rows, marks rows confirmed and refreshes the grid, field states and quantities.
 */
#pragma warning disable 1591

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Kingdee.BOS;
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.DynamicForm.PlugIn;
    using Kingdee.BOS.Core.Validation;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;

    using IxbeNo.Core.MFG.Common;
    using IxbeNo.Core.MFG.EntityHelper;
    using IxbeNo.Core.MFG.Utils;

    public partial class MultiLineMoScheduling : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// When IsOrderDeferral is true the over-quantity check is skipped; the rest of the flow is
        /// the same either way.
        /// </summary>
        private void ScheduleConfirm(bool IsOrderDeferral)
        {
            #region 获取所选行

            // This full selection is kept beside the filtered list because the completion callback
            // maps order ids to order numbers from all selected rows, not only the unconfirmed
            // ones.
            List<DynamicObject> selectRowsLst = this.GetSelectRows("EntityScheduleDetail", "IsSelect");

            // 获取未确认的行
            List<DynamicObject> notConfirmRows = selectRowsLst
                                                .Where(x => x.GetDynamicObjectItemValue("SureStatus", '\0') == '0' && x.GetDynamicObjectItemValue("BaseScheduledQty2", 0M) > Convert.ToDecimal(0.00000000001))
                                                .ToList();

            // 不查数据库了，不关心有的无的，直接按照所有生产订单分录整理，然后返回分录数据集合
            Dictionary<long, IGrouping<long, DynamicObject>> ProdOrgLst = null;

            // Nothing qualifies when every selected row is already confirmed or has a base
            // scheduled quantity at or below the tiny threshold, so the user is told and no task
            // starts.
            if (ListUtils.IsEmpty(notConfirmRows))
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择未确认状态且[排产数量]>0的数据进行排产确认！", "0151515153530000012885", SubSystemType.MFG), MessageBoxType.Notice);
                return;
            }

            #endregion 获取所选行

            // 如果是正向排产要检查是否有行的排产数量总和大于该条订单的排产数量，如果有那么停止排产
            if (!IsOrderDeferral)
            {
                // Each tuple carries the order id, order number and row number used in the message
                // below. Any entry at all aborts the whole confirmation, not only the offending
                // rows.
                List<Tuple<long, string, int>> errorInfo = IsSumSQtyMoreThanNoSQty(notConfirmRows);
                var errorCount = errorInfo.Count();
                if (errorCount > 0)
                {
                    OperateResultCollection operateResult = new OperateResultCollection();
                    for (var k = 0; k < errorCount; k++)
                    {
                        // RowIndex is fixed at 0, so the failing line is identified by the order
                        // id in PKValue and by the number and row in the message text.
                        operateResult.Add(new OperateResult
                        {
                            Message =
                                    string.Format(ResManager.LoadKDString("生产订单排产表体-生产订单[{0}]行号[{1}]所对应的排产数量之和>该条分录的未排数量,请修改！", "0151515153530000012886", SubSystemType.MFG), errorInfo[k].Item2, errorInfo[k].Item3),
                            MessageType = MessageType.Warning,
                            Name = ResManager.LoadKDString("生产订单排产", "0151515153530000012887", SubSystemType.MFG),
                            PKValue = errorInfo[k].Item1,
                            RowIndex = 0,
                            SuccessStatus = false
                        });
                    }

                    this.View.ShowOperateResult(operateResult, "BOS_BatchTips");
                    return;
                }
            }

            #region 按照生产订单进行分组根据产线一致、生产订单分录一致和计划开工日期一致三个条件分组

            // This list holds one representative row per key. A key joins product line id, order
            // entry id and the planned start date as text.
            List<DynamicObject> allDataByGroup = new List<DynamicObject>();
            foreach (var item in notConfirmRows)
            {
                if (ListUtils.IsEmpty(allDataByGroup))
                {
                    allDataByGroup.Add(item);
                }
                else
                {
                    // The dictionary is rebuilt from the current list on every pass. ToDictionary
                    // would throw on a duplicate key, but the list never holds two rows with the
                    // same key, because a match is merged instead of added.
                    var dicPk = allDataByGroup.ToDictionary(x => $"{x.GetDynamicObjectItemValue("ProductLineId2_Id", 0L)}_{x.GetDynamicObjectItemValue("MoEntryId2", 0L)}_{x.GetDynamicObjectItemValue("PlanStartDateC", default(DateTime)).ToString()}");
                    DynamicObject currentItem = null;
                    var tempKey = $"{item.GetDynamicObjectItemValue("ProductLineId2_Id", 0L)}_{item.GetDynamicObjectItemValue("MoEntryId2", 0L)}_{item.GetDynamicObjectItemValue("PlanStartDateC", default(DateTime)).ToString()}";
                    // Example: rows A with 10 and B with 5 share a key. A is added as it is. B
                    // then finds A, a copy of A receives 15 and replaces A in the list, while A in
                    // the grid still shows 10 and B is not kept.
                    if (dicPk.TryGetValue(tempKey, out currentItem))
                    {
                        // The first row of a group absorbs the later ones. A copy of the grid row
                        // takes the group total, so the grid keeps its own quantities until the
                        // save succeeds. Removing it and adding it back moves it to the end of the list.
                        allDataByGroup.Remove(currentItem);
                        // Only the first merge clones. Later matches find the copy, which is not
                        // in notConfirmRows, and add to it directly.
                        if (notConfirmRows.Contains(currentItem))
                        {
                            currentItem = (DynamicObject)Kingdee.BOS.Orm.OrmUtils.Clone(currentItem, false, false);
                        }
                        // The merged row ends up locked if any row in its group is locked.
                        if (currentItem.GetDynamicObjectItemValue("IsLocked", false) == false)
                        {
                            currentItem.SetDynamicObjectItemValue("IsLocked", item.GetDynamicObjectItemValue("IsLocked", false));
                        }

                        // Base and ordinary scheduled quantities are both summed, so the two stay
                        // in step for the merged row.
                        currentItem.SetDynamicObjectItemValue("BaseScheduledQty2", currentItem.GetDynamicObjectItemValue("BaseScheduledQty2", 0M) + item.GetDynamicObjectItemValue("BaseScheduledQty2", 0M));
                        currentItem.SetDynamicObjectItemValue("ScheduledQty2", currentItem.GetDynamicObjectItemValue("ScheduledQty2", 0M) + item.GetDynamicObjectItemValue("ScheduledQty2", 0M));
                        allDataByGroup.Add(currentItem);
                    }
                    else
                    {
                        allDataByGroup.Add(item);
                    }
                }
            }
            #endregion 按照生产订单进行分组

            // Each dictionary value holds the merged rows of one production order, keyed by MoId2.
            // This is the data handed to the service.
            ProdOrgLst = allDataByGroup.GroupBy(o => o.GetDynamicObjectItemValue<long>("MoId2", 0L)).ToDictionary(x => x.Key);
            {
                // The service class and method are resolved by name at run time, so renaming
                // either breaks this call without a compile error.
                TaskProxyItem loadingProxyItem = new TaskProxyItem();
                // 参数列表
                loadingProxyItem.Parameters = new List<object> { Context, ProdOrgLst, loadingProxyItem.TaskId, "ScheduleDetail" }.ToArray();
                // 反射处理类
                loadingProxyItem.ClassName = "IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling.MultiLineMoScheduleService,IxbeNo.MFG.PRD.App.Core";
                // 反射调用方法
                loadingProxyItem.MethodName = "ScheduleConform";
                // 查询进度的时间间隔，单位是秒
                loadingProxyItem.ProgressQueryInterval = 1;
                // 标题
                loadingProxyItem.Title = ResManager.LoadKDString("生产订单排产-[排产确认]操作", "0151515153530000012888", SubSystemType.MFG);
                // The callback runs after the task finishes and reads op's ValidationErrors and
                // OperateResult. All grid updates happen here, so rows of orders that did not
                // succeed keep their values.
                FormUtils.ShowLoadingForm(this.View, loadingProxyItem, null, true, op =>
                {
                    // 处理校验消息（带生产订单编号）
                    var pkIdWithBillNoMapping = selectRowsLst.DistinctBy(x => x.GetDynamicObjectItemValue("MoId2", 0L)).ToDictionary(x => x.GetDynamicObjectItemValue("MoId2", 0L), x => x.GetDynamicObjectItemValue("MONumber2", (string)null));
                    // 服务器端的校验是整合这一批数据一起处理的，所以pkId 就是生产订单Id（由于是一个批数据，所以可能不止一个生产订单）
                    OperateResultCollection errorResult = new OperateResultCollection();
                    string billNo = string.Empty;
                    // Server-side validation covers the whole batch, so BillPKID is an order id,
                    // which is converted to look up its number.
                    foreach (var item in op.ValidationErrors)
                    {
                        billNo = string.Empty;
                        // When the id has no mapping, TryGetValue sets billNo to null, and the
                        // message then shows an empty order number.
                        pkIdWithBillNoMapping.TryGetValue(Convert.ToInt64(item.BillPKID), out billNo);

                        errorResult.Add(new OperateResult
                        {
                            Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}", "0151515153530000012879", SubSystemType.MFG), billNo, item.Message),
                            MessageType = MessageType.Warning,
                            Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                            PKValue = item.BillPKID,
                            RowIndex = 0,
                            SuccessStatus = false
                        });
                    }

                    // Every result is listed as a success entry whatever its own SuccessStatus is.
                    // The real status is read again below to choose which orders to update.
                    foreach (var item in op.OperateResult)
                    {
                        errorResult.Add(new OperateResult
                        {
                            Message = item.Message,
                            MessageType = MessageType.None,
                            Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                            PKValue = item.PKValue,
                            RowIndex = 0,
                            SuccessStatus = true
                        });
                    }

                    if (!ListUtils.IsEmpty(errorResult))
                    {
                        this.View.ShowOperateResult(errorResult, "BOS_BatchTips");
                    }

                    // 需要控制的数据
                    List<long> needControlMoIds = op
                        .OperateResult
                        .Where(x => x.SuccessStatus == true)
                        .Select(x => Convert.ToInt64(x.PKValue))
                        .ToList();
                    // The successful ids have already been copied out before these lists are
                    // cleared.
                    op.OperateResult.Clear();
                    op.ValidationErrors.Clear();
                    // If no order succeeded, the grid keeps its unmerged quantities and
                    // unconfirmed status.
                    if (ListUtils.IsEmpty(needControlMoIds))
                    {
                        return;
                    }

                    // Only unconfirmed rows of successful orders are taken, so rows that were
                    // already confirmed keep their state.
                    List<DynamicObject> needControlRows = notConfirmRows.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue("MoId2", 0L))).ToList();
                    // 全部可以变更的行ID
                    var allCanSaveRowIds = allDataByGroup.Select(x => x.GetDynamicObjectItemValue<string>("RowIdNew", (string)null)).ToList();

                    //这部分是针对拆合的数据从选择行中剔除，
                    List<string> allNotSave = new List<string>();
                    // Rows whose RowIdNew is missing from the grouped list are the ones folded
                    // into an earlier row of their group. They are collected here and then dropped
                    // from the rows to update.
                    allNotSave = needControlRows.Where(x => !allCanSaveRowIds.Contains(x.GetDynamicObjectItemValue<string>("RowIdNew", (string)null)))
                                                    .Select(x => x.GetDynamicObjectItemValue<string>("RowIdNew", (string)null)).ToList();
                    needControlRows.RemoveAll(x => !allCanSaveRowIds.Contains(x.GetDynamicObjectItemValue<string>("RowIdNew", (string)null)));
                    // This maps RowIdNew to the grouped row, which for a merged group is the copy
                    // holding the total.
                    var allRowIds = allDataByGroup.ToDictionary(x => x.GetDynamicObjectItemValue<string>("RowIdNew", (string)null));
                    foreach (var item in needControlRows)
                    {
                        DynamicObject currentRow = null;
                        if (allRowIds.TryGetValue(item.GetDynamicObjectItemValue<string>("RowIdNew", (string)null), out currentRow))
                        {
                            // Continuing the example, grid row A now takes 15 from its copy, so
                            // merged totals reach the grid only after the service reports success.
                            item.SetDynamicObjectItemValue("BaseScheduledQty2", currentRow.GetDynamicObjectItemValue("BaseScheduledQty2", 0M));
                            item.SetDynamicObjectItemValue("ScheduledQty2", currentRow.GetDynamicObjectItemValue("ScheduledQty2", 0M));
                            item.SetDynamicObjectItemValue("IsLocked", currentRow.GetDynamicObjectItemValue("IsLocked", false));
                        }
                    }

                    if (!ListUtils.IsEmpty(allNotSave))
                    {
                        // Only the folded rows' ids are passed here, since their quantities are
                        // already counted in the first row of their group.
                        this.RemoveReScheduledWithSameDate(allNotSave);
                    }
                    this.BindLineScheduleInfoTab(false);

                    // Surviving rows of successful orders become confirmed and unselected, so a
                    // later confirmation skips them through the SureStatus filter above.
                    needControlRows.ForEach(x => x.SetDynamicObjectItemValue("SureStatus", '1'));
                    needControlRows.ForEach(x => x.SetDynamicObjectItemValue("IsSelect", false));

                    // The grid is refreshed so the copied totals and new statuses show before
                    // field enablement is worked out again.
                    this.View.UpdateView("FEntityScheduleDetail");

                    // 设置表格字段控制
                    this.SetFieldEnable();

                    // 调增排产数量，调减非本次排产数量。
                    this.ReduceOrAddSchedulingQty(needControlRows, true, true);
                });
            }
        }
    }
}
