/*
 * Reschedules production orders on the multi-line scheduling form by deleting their existing
 * schedule from a chosen date onward and then refreshing the form grids. ReSchedule sends the
 * selected order rows to the service helper and reports per-order failures in a batch tip. For
 * orders that succeed, it reloads finished and scheduled quantities into the order rows and then
 * rebuilds the detail data through GetScheduleDetailData. DeleteScheduledData matches detail rows
 * to the scheduled grid through their old row ids and deletes those schedules per order. It then
 * clears the old-row markers on successful orders, re-enables editing and, only if every order
 * succeeded, calls ScheduleConfirm.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Validation;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 多产线生产订单排产
    /// </summary>
    public partial class MultiLineMoScheduling : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 删除，执行重排
        /// </summary>
        /// <param name="selectRows">选定行数据</param>
        /// <param name="reScheduleDate">重排日期</param>
        private void ReSchedule(List<DynamicObject> selectRows, DateTime reScheduleDate)
        {
            // 删除原排产数据，回写相关字段
            IOperationResult moScheduledDelResult = MultiLineMoScheduleServiceHelper.MoScheduledDelete(selectRows, reScheduleDate,this.Context);

            // 1、检查更新结果
            OperateResultCollection errorResults = new OperateResultCollection();
            // 构造字典：需要通知生产订单编码，避免执行服务后造成 KeyNotFundException
            Dictionary<long, string> handleMoNumber = selectRows.DistinctBy(x => Convert.ToInt64(x.GetDynamicObjectItemValue("MoId", 0L))).ToDictionary(x => Convert.ToInt64(x.GetDynamicObjectItemValue("MoId", 0L)), x => Convert.ToString(x.GetDynamicObjectItemValue("MONumber", (string)null)));

            // Each validation error's BillPKID is looked up in handleMoNumber by the indexer, so
            // it has to be the MoId of one of the selected rows.
            foreach (var item in moScheduledDelResult.ValidationErrors)
            {
                errorResults.Add(
                    new OperateResult()
                    {
                        Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1},删除重排之日及以后数据后保存不成功！", "0151515153530000013104", SubSystemType.PRD), handleMoNumber[Convert.ToInt64(item.BillPKID)], item.Message),
                        MessageType = MessageType.Error,
                        Name = ResManager.LoadKDString("删除重排之日及以后数据后保存不成功", "0151515153530000013105", SubSystemType.PRD),
                        PKValue = item.BillPKID,
                        RowIndex = 0,
                        SuccessStatus = false
                    });
            }
            // The errors are only displayed; orders that did succeed still go on to the refresh
            // below.
            if (!ListUtils.IsEmpty(errorResults))
            {
                // 将批量操作的返回结果展示出来
                View.ShowOperateResult(errorResults, "BOS_BatchTips");
            }
            // 2、传递保存成功的生产订单列表到UI端，进行生产订据表格回写操作
            // 先将错误的单据进行过滤
            List<long> needControlMoIds = moScheduledDelResult.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
            // 排产成功的数据行
            if (!ListUtils.IsEmpty(needControlMoIds))
            {
                // Only rows whose order succeeded are refreshed. Several rows can share one MoId,
                // and all of them are kept.
                List<DynamicObject> selectRowsSuccessDataAll = selectRows.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue("MoId", 0L))).ToList();
                // Duplicate entry ids are passed on unchanged. GetFinishedQtyByEntryId returns one
                // result per entry id.
                List<long> moEntryIds = selectRowsSuccessDataAll.Select(x => x.GetDynamicObjectItemValue("MoEntryId", 0L)).ToList();
                // 根据生产订单分录id查询已完工数  已入库数
                if (!ListUtils.IsEmpty(moEntryIds))
                {
                    // Each value pairs an order data object with a string that holds two
                    // quantities joined by an underscore.
                    Dictionary<long, Tuple<DynamicObject, string>> handleData = GetFinishedQtyByEntryId(moEntryIds, needControlMoIds);

                    // 回写界面数据
                    foreach (var item in selectRowsSuccessDataAll)
                    {
                        long moEntryId = item.GetDynamicObjectItemValue("MoEntryId", 0L);
                        Tuple<DynamicObject, string> handTuple = null;
                        // A row whose entry id has no result is left as it was, but it is still
                        // passed to GetScheduleDetailData below.
                        if (handleData.TryGetValue(moEntryId, out handTuple))
                        {
                            // The first part is read as the base-unit finished quantity and the
                            // second as the finished quantity. For example, "12_3" gives 12 and 3.
                            string[] qtyStr = handTuple.Item2.Split('_');
                            var baseFinishQty = Convert.ToDecimal(qtyStr[0]);
                            var finishQty = Convert.ToDecimal(qtyStr[1]);
                            DynamicObject moData = handTuple.Item1;
                            item.SetDynamicObjectItemValue("BaseFinishQtyMo", baseFinishQty);
                            item.SetDynamicObjectItemValue("FinishQtyMo", finishQty);
                            // Start and finish both fall on the reschedule date, at the beginning
                            // and end of that day, so the rescheduled work begins on the chosen
                            // day.
                            item.SetDynamicObjectItemValue("PlanStartDatenew", reScheduleDate.BeginDateTimeOfDay());
                            item.SetDynamicObjectItemValue("PlanFinishDateNew", reScheduleDate.EndDateTimeOfDay());

                            // 回写已排数
                            item.SetDynamicObjectItemValue("BaseSchedudQtyMo", moData.GetDynamicObjectItemValue("BaseScheduledQtySum", 0M));
                            // The scheduled totals come from the reloaded order data, so they
                            // reflect the state after the deletion.
                            item.SetDynamicObjectItemValue("SchedudQtyMo", moData.GetDynamicObjectItemValue("ScheduledQtySum", 0M));

                            // 未排数（剩余量）＝（最小量-排序数）or(指定数量－已排数)
                            item.SetDynamicObjectItemValue("BaseNoSchedQty", moData.GetDynamicObjectItemValue("BaseUnitQty", 0M) - moData.GetDynamicObjectItemValue("BaseScheduledQtySum", 0M));
                            // The unscheduled quantity is the order quantity minus what is already
                            // scheduled. For example, Qty 100 with ScheduledQtySum 60 gives 40.
                            item.SetDynamicObjectItemValue("NoSchedQty", moData.GetDynamicObjectItemValue("Qty", 0M) - moData.GetDynamicObjectItemValue("ScheduledQtySum", 0M));

                            // 本次排产数=未排数
                            item.SetDynamicObjectItemValue("BaseSchedulingQty", moData.GetDynamicObjectItemValue("BaseUnitQty", 0M) - moData.GetDynamicObjectItemValue("BaseScheduledQtySum", 0M));
                            // The proposed scheduling quantity is set to that whole remainder,
                            // which gives 40 in the example above.
                            item.SetDynamicObjectItemValue("SchedulingQty", moData.GetDynamicObjectItemValue("Qty", 0M) - moData.GetDynamicObjectItemValue("ScheduledQtySum", 0M));

                            // 剩余量
                            item.SetDynamicObjectItemValue("BaseRemainQty", moData.GetDynamicObjectItemValue("BaseUnitQty", 0M) - moData.GetDynamicObjectItemValue("BaseScheduledQtySum", 0M));
                        }
                    }
                    // 刷新数据
                    View.UpdateView("FMoSchedulingEntity");

                    // 完成分录数据重排后，再执行明细数据重排逻辑
                    GetScheduleDetailData(selectRowsSuccessDataAll, reScheduleDate);
                }
            }
        }

        /// <summary>
        /// 删除原排产并确认
        /// </summary>
        /// <param name="detailEntryDataHaveOldRowId">选定行数据</param>
        /// <param name="IsOrderDeferral">订单顺延</param>
        private void DeleteScheduledData(List<DynamicObject> detailEntryDataHaveOldRowId, bool IsOrderDeferral)
        {
            // 当前传进来的是所有已排明细数据
            DynamicObjectCollection allScheduledData = View.Model.DataObject["EntityScheduled"] as DynamicObjectCollection;

            // 过滤出当前需要作废的原排产数据 Tag维护的占用唯一内码
            List<string> oldRowIdIds = detailEntryDataHaveOldRowId.DistinctBy(x => x.GetDynamicObjectItemValue("RowIdOld", (string)null)).Select(x => x.GetDynamicObjectItemValue("RowIdOld", (string)null)).ToList();
            // Scheduled rows are matched by comparing their RowId1 with the detail rows' RowIdOld.
            List<DynamicObject> allScheduledDataDelete = allScheduledData.Where(p => oldRowIdIds.Contains(p.GetDynamicObjectItemValue("RowId1", (string)null))).ToList();
            // Nothing is deleted unless every distinct old id found a matching row. For example, 3
            // ids with only 2 matches shows the message and stops.
            if (ListUtils.IsEmpty(allScheduledDataDelete) || (allScheduledDataDelete.Count() != oldRowIdIds.Count()))
            {
                this.View.ShowMessage(ResManager.LoadKDString("所要删除的数据不在已排明细中,请刷新已排明细页签数据！", "0151515153530000013600", SubSystemType.PRD));
            }
            else
            {
                // 需要注意的地方： 一次只能选择一个生产订单排产，需求是这样的。不会存在明细分录的生产订单不一样
                Dictionary<long, IGrouping<long, DynamicObject>> moNeedCanle = allScheduledDataDelete.GroupBy(x => Convert.ToInt64(x.GetDynamicObjectItemValue("MoId1", 0L))).ToDictionary(x => x.Key);
                // The matched scheduled rows are passed grouped by MoId1, one group per order.
                IOperationResult scheduledResults = MultiLineMoScheduleServiceHelper.DeleteReScheduledData(this.Context, moNeedCanle, false);
                // Failures are gathered here and shown together in one batch tip.
                OperateResultCollection errorResults = new OperateResultCollection();
                // 构造字典：需要通知生产订单编码，避免执行服务后造成 KeyNotFundException
                Dictionary<long, string> handleMoNumber = detailEntryDataHaveOldRowId.DistinctBy(x => x.GetDynamicObjectItemValue("MoId2", 0L)).ToDictionary(x =>x.GetDynamicObjectItemValue("MoId2", 0L), x => x.GetDynamicObjectItemValue("MONumber2", (string)null));
                // This lookup is keyed by MoId2, the order id that errors report as BillPKID.
                // TryGetValue is used so an unmatched id leaves tip null and formats as an empty
                // order number instead of throwing.
                foreach (var item in scheduledResults.ValidationErrors)
                {
                    // TryGetValue overwrites this initial value, so a miss leaves tip null and not
                    // empty.
                    string tip = string.Empty;
                    handleMoNumber.TryGetValue(Convert.ToInt64(item.BillPKID), out tip);
                    errorResults.Add(
                        new OperateResult()
                        {
                            Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1},请检查后重新选单排产！", "0151515153530000013601", SubSystemType.PRD), tip, item.Message),
                            MessageType = MessageType.Error,
                            Name = ResManager.LoadKDString("删除原排产信息时有生产订单保存不成功", "0151515153530000013602", SubSystemType.PRD),
                            PKValue = item.BillPKID,
                            RowIndex = 0,
                            SuccessStatus = false
                        });
                }
                // Failed orders are reported, but the successful ones are still processed below.
                if (!ListUtils.IsEmpty(errorResults))
                {
                    // 将批量操作的返回结果展示出来
                    View.ShowOperateResult(errorResults, "BOS_BatchTips");
                }

                // 对排产成功的数据行设置为可编辑（Tag清零数据）
                List<long> needControlMoIds = scheduledResults.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
                // Only the detail rows of orders whose deletion succeeded are released.
                if (!ListUtils.IsEmpty(needControlMoIds))
                {
                    DynamicObjectCollection scheduleDetailData = IxbeNo.Core.MFG.EntityHelper.DataEntityExtend.GetDynamicObjectItemValue<DynamicObjectCollection>(this.View.Model.DataObject, "EntityScheduleDetail", null);
                    // The detail grid, not the passed-in rows, is filtered, so every detail row of
                    // a successful order is cleared.
                    List<DynamicObject> successData = scheduleDetailData.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue("MoId2", 0L))).ToList();
                    foreach (var item in successData)
                    {
                        // Clearing RowIdOld removes the row's link to the deleted schedule.
                        // SetFieldEnable runs after the grid refresh.
                        item.SetDynamicObjectItemValue("RowIdOld", "");
                    }
                    //刷新数据
                    View.UpdateView("FEntityScheduleDetail");

                    // 重新设置单元格可编辑
                    this.SetFieldEnable();
                }

                // 判断处理后结果，如果成功都重新联动一下
                if (scheduledResults.IsSuccess)
                {
                    // ScheduleConfirm runs only when the whole operation succeeded. After a
                    // partial failure the successful orders are released, but nothing is
                    // confirmed.
                    ScheduleConfirm(IsOrderDeferral);
                }
            }
        }
    }
}
