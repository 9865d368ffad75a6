/*
 * Shows the daily schedule rows of one or more production orders in the FEntity grid and lets the
 * user change a row's start date, production line, quantity or lock flag. Changes are written back
 * by deleting the old schedule and then rescheduling. Rows are loaded from the option passed in by
 * the opening form. Every handled edit stamps its row with a sequential GUID in NewScheduleRowId,
 * and that stamp is what later marks the row as changed. On OK, ModifyScheduleData validates the
 * stamped rows, deletes the old schedule of their orders, relinks the rows of orders whose delete
 * succeeded, and hands them to ReSchedule, which merges matching rows and runs the adjustment as a
 * background task.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PRD.SrcOrderSchedule;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using static IxbeNo.Core.MFG.EnumConst.Enums;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    ///多产线生产订单排产信息调整
    /// </summary>
    [Description("多产线生产订单排产信息调整---废弃")]
    public class DailyScheduleAdjust : AbstractDynamicFormPlugIn
    {
        /// <summary>
        ///参数接收实体
        /// </summary>
        public DailyScheduleDetailOption multiLineScheduleAdjustOpt = new DailyScheduleDetailOption();        /// <summary>
        ///布局加载完成事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Runs after binding, so the grid already holds the rows loaded in OnLoad; field
            // enabling is then applied row by row.
            this.SetFieldOrButtonEnable();
        }

        /// <summary>
        ///初始化值
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Reads the parameter option and fills the grid; AfterBindData relies on this having
            // run first.
            InitData();
        }

        /// <summary>
        /// 基础资料F7过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Only the production line picker is narrowed here; other lookups keep the platform's
            // default filter.
            switch (e.FieldKey)
            {
                case "FLineId":
                    // Organization, workshop, material and start date come from the row being
                    // picked for; a missing id reads as 0.
                    long prdOrgId = MFGBillUtil.GetValue<long>(Model, "FPrdOrgId", e.Row, 0L);
                    long workShopId = MFGBillUtil.GetValue<long>(View.Model, "FWorkshopID", e.Row, 0L);
                    long mtrlId = MFGBillUtil.GetValue<long>(View.Model, "FMaterialId", e.Row, 0L);
                    DateTime scheduleDate = MFGBillUtil.GetValue<DateTime>(View.Model, "FScheduleStartDate", e.Row, default(DateTime));
                    // A zero organization or workshop id shows a message and cancels the lookup.
                    if (prdOrgId <= 0 || workShopId <= 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("表体的车间和组织未获取到数据！", "0151515153530000013081", SubSystemType.MFG));
                        e.Cancel = true;
                    }
                    // The line condition is joined with AND to any filter already set, so an
                    // existing filter is narrowed rather than replaced.
                    if (String.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                    {
                        // With organization 100, workshop 200 and material 300 this gives
                        // FUseOrgId = 100 AND FWorkShopID = 200 AND FMaterialId = 300, plus a
                        // validity window in which the effect date is on or before the start date
                        // and the expire date is strictly after it.
                        e.ListFilterParameter.Filter = String.Format("FUseOrgId = {0} AND FWorkShopID = {1} AND FMaterialId = {2} AND  FEffectDate<={3} AND FExpireDate>{3} ", prdOrgId, workShopId, mtrlId, DateTimeFormatUtils.ToKSQlFormat(scheduleDate));
                    }
                    else
                    {
                        // Same condition as the branch above, appended after the filter that was
                        // already present.
                        e.ListFilterParameter.Filter = $"{e.ListFilterParameter.Filter} AND " + String.Format("FUseOrgId = {0} AND FWorkShopID = {1} AND FMaterialId={2} AND  FEffectDate<={3} AND FExpireDate>{3} ", prdOrgId, workShopId, mtrlId, DateTimeFormatUtils.ToKSQlFormat(scheduleDate));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 修改之前的校验
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Only the start date is checked before it is accepted; cancelling keeps the old value
            // in the cell.
            switch (e.Key)
            {
                case "FScheduleStartDate":
                    // This is the start of today, so any earlier date is refused while any time
                    // today passes.
                    var toDay = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
                    // An empty date is rejected without a message.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
                    {
                        e.Cancel = true;
                        return;
                    }

                    if (Convert.ToDateTime(e.Value).CompareTo(toDay) < 0)
                    {
                        View.ShowMessage(ResManager.LoadKDString("排产日期不能小于当前日期!", "0151515153530000017219", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }

                    StringBuilder sb = new StringBuilder();
                    // The workshop is taken from the row's selected production line, not from a
                    // workshop field on the row, and the organization comes from the row's
                    // organization reference.
                    var schedulePrdLineInfo = MFGBillUtil.GetValue<DynamicObject>(View.Model, "FLineId", e.Row);
                    long workShopId = schedulePrdLineInfo.GetDynamicObjectItemValue("WorkShopID_Id", 0L);
                    long prdOrgId = MFGBillUtil.GetValue<DynamicObject>(View.Model, "FPrdOrgId", e.Row).GetDynamicObjectItemValue("Id", 0L);
                    // IsWorkDay fills sb with the reason when the date is not a working day; that
                    // text is shown and the edit is cancelled.
                    if (!IsWorkDay(Convert.ToDateTime(e.Value), out sb, workShopId, prdOrgId))
                    {
                        View.ShowErrMessage(sb.ToString());
                        e.Cancel = true;
                        return;
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 值更新后的事件触发
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Each handled key stamps the current row with a NewScheduleRowId if it has none;
            // ModifyScheduleData later treats only stamped rows as changed.
            switch (e.Key)
            {
                case "FBaseScheduleQty":
                    if (e.NewValue == e.OldValue) return;
                    Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                    // The row is found through the grid's current row index, not through e.Row.
                    int entryCurrentRowIndex = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                    DynamicObject entityDataObject = this.View.Model.GetEntityDataObject(entity, entryCurrentRowIndex);
                    string rowId = entityDataObject.GetDynamicObjectItemValue("NewScheduleRowId", (string)null);
                    // A row that already carries an id keeps it, so repeated edits of one row keep
                    // a single id.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace((object)rowId))
                    {
                        Guid guid = SequentialGuid.NewGuid();
                        rowId = guid.ToString();
                        entityDataObject["NewScheduleRowId"] = (object)rowId;
                        return;
                    }

                    break;
                case "FScheduleStartDate":
                    if (e.NewValue == e.OldValue) return;
                    Entity entity1 = this.View.BusinessInfo.GetEntity("FEntity");
                    int entryCurrentRowIndex1 = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                    DynamicObject entityDataObject1 = this.View.Model.GetEntityDataObject(entity1, entryCurrentRowIndex1);
                    var rowId1 = entityDataObject1.GetDynamicObjectItemValue("NewScheduleRowId", (string)null);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace((object)rowId1))
                    {
                        Guid guid = SequentialGuid.NewGuid();
                        rowId1 = guid.ToString();
                        entityDataObject1["NewScheduleRowId"] = (object)rowId1;
                    }

                    // The end date is reset to midnight of the new start date; for example, a
                    // start of 10:30 on a day gives an end of 00:00 on that same day.
                    entityDataObject1["ScheduleEndDate"] = DateTimeFormatUtils.BeginDateTimeOfDay(Convert.ToDateTime(e.NewValue));
                    return;
                // Lock and line changes share the stamping step; only a line change also
                // recalculates the daily output.
                case "FIsLock":
                case "FLineId":
                    if (e.NewValue == e.OldValue) break;
                    Entity entity2 = this.View.BusinessInfo.GetEntity("FEntity");
                    int entryCurrentRowIndex2 = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                    DynamicObject entityDataObject2 = this.View.Model.GetEntityDataObject(entity2, entryCurrentRowIndex2);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(entityDataObject2.GetDynamicObjectItemValue("NewScheduleRowId", (String)null)))
                    {
                        var rowId2 = SequentialGuid.NewGuid().ToString();
                        entityDataObject2["NewScheduleRowId"] = rowId2;
                    }

                    if (e.Key.Equals("FLineId"))
                    {
                        var materialInfo = entityDataObject2.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null);
                        var prdLineInfo = entityDataObject2.GetDynamicObjectItemValue<DynamicObject>("PRODUCTIONLINEID", null);
                        // Start date and material id are read through e.Row, while the material
                        // and line objects come from the current row found above.
                        var scheduleDate = MFGBillUtil.GetValue<DateTime>(View.Model, "FScheduleStartDate", e.Row, default(DateTime));
                        var mtrlCurRow = MFGBillUtil.GetValue<long>(View.Model, "FMaterialId", e.Row, 0L);
                        var dailyOutQty = new decimal(0);
                        if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(prdLineInfo))
                        {
                            var prdLineCol = prdLineInfo.GetDynamicObjectItemValue<DynamicObjectCollection>("LINEENTRY", null);
                            // The first line entry that matches the row's material and whose
                            // effect and expire dates both include the start date, inclusive at
                            // both ends, supplies the quantity.
                            var updateBaseDailyOutQtyInfo = prdLineCol.Where(x => x.GetDynamicObjectItemValue<DateTime>("EffectDate", default(DateTime)) <= scheduleDate
                                                           && x.GetDynamicObjectItemValue<DateTime>("ExpireDate", default(DateTime)) >= scheduleDate
                                                           && x.GetDynamicObjectItemValue<long>("MaterialId_Id", 0) == mtrlCurRow).FirstOrDefault();
                            // With no matching line entry, the daily output falls back to the
                            // material's planning DailyOutQty; for example, a line that lists only
                            // another material yields the material's plan figure.
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(updateBaseDailyOutQtyInfo))
                            {
                                dailyOutQty = materialInfo.
                                          GetDynamicObjectItemValue<DynamicObject>("MaterialPlan", null).
                                          GetDynamicObjectItemValue<decimal>("DailyOutQty", new decimal(0));
                            }
                            else
                            {
                                dailyOutQty = updateBaseDailyOutQtyInfo.GetDynamicObjectItemValue<decimal>("FBaseQty", new decimal(0));
                            }
                            // FBaseDailyOutQty is written only when the row has a production line
                            // object, so clearing the line leaves the old value in place.
                            Model.SetValue("FBaseDailyOutQty", dailyOutQty, e.Row);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// 按钮响应事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Keys are compared upper-cased, so FbtnOk and FbtnCancel match whatever their casing.
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK":
                    this.ModifyScheduleData();
                    break;
                case "FBTNCANCEL":
                    this.View.Close();
                    break;
                default:
                    break;
            }
        }

        #region Private function

        /// <summary>
        /// 调整数据
        /// </summary>
        private void ModifyScheduleData()
        {
            // Changed rows are those stamped in DataChanged; unstamped rows take no part in any
            // later step.
            var changedEntrys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null)
                .ToList().Where(x => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(x.GetDynamicObjectItemValue<string>("NewScheduleRowId", null))).ToList();
            // With nothing stamped, a message is shown and no service call is made.
            if (ListUtils.IsEmpty(changedEntrys))
            {
                this.View.ShowMessage(ResManager.LoadKDString("数据未发生修改，不需要重新保存！", "0151515153530000017213", SubSystemType.MFG));
                return;
            }

            // Rows with zero or negative daily output block the save, and all such rows are
            // reported together.
            var dailyoutZeroEntrys = changedEntrys.Where(x => x.GetDynamicObjectItemValue<decimal>("DailyOutQty", new decimal(0)) <= new decimal(0)).ToList();
            if (!ListUtils.IsEmpty(dailyoutZeroEntrys))
            {
                var zeroValidateResult = ValidateDailyOutQty(dailyoutZeroEntrys);
                if (!ListUtils.IsEmpty(zeroValidateResult))
                {
                    this.View.ShowOperateResult(zeroValidateResult, "BOS_BatchTips");
                    return;
                }
            }

            // Only rows with a positive quantity are checked against the order total, looked up by
            // their current schedule row id in RowId1.
            var scheduledRowIdsOld = changedEntrys.Where(x => x.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", new decimal(0)) > new decimal(0)).Select(x => x.GetDynamicObjectItemValue<String>("RowId1", null)).ToList();
            if (!ListUtils.IsEmpty(scheduledRowIdsOld))
            {
                var validateResult = ValidateScheduledQtySum(scheduledRowIdsOld, changedEntrys);
                if (!ListUtils.IsEmpty(validateResult))
                {
                    this.View.ShowOperateResult(validateResult, "BOS_BatchTips");
                    return;
                }
            }

            #region 构造排产变动传入数据

            Dictionary<long, IGrouping<long, DynamicObject>> changeEntryDic;                        //业务对象ID， 对应该业务对象的分录

            // Groups the changed rows by production order id; a row with no order id falls into a
            // group keyed 0.
            changeEntryDic = changedEntrys.GroupBy(x => x.GetDynamicObjectItemValue<long>("MoId", 0)).ToDictionary(x => x.Key);

            #endregion

            //结果检验
            IOperationResult result = MultiLineMoScheduleServiceHelper.DeleteReScheduledData(
                                                                                            this.Context, changeEntryDic, true);

            // Failures from the delete step are collected into one batch message, with one entry
            // per validation error.
            var opResults = new OperateResultCollection();

            //针对排产失败的订单的处理
            var moDic = changedEntrys.DistinctBy(x => x.GetDynamicObjectItemValue<long>("MoId", 0)).ToDictionary(x => x.GetDynamicObjectItemValue<long>("MoId", 0), x => x.GetDynamicObjectItemValue<String>("MoBillNo", null));
            foreach (var v in result.ValidationErrors)
            {
                opResults.Add(new OperateResult
                {
                    Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1},请检查后重新选单排产！",
                        "0151515153530000013601", SubSystemType.MFG),
                        moDic[Convert.ToInt64(v.BillPKID)],
                        v.Message),
                    MessageType = MessageType.Normal,
                    Name = ResManager.LoadKDString("删除原排产信息时有生产订单保存不成功",
                    "0151515153530000013602", SubSystemType.MFG),
                    PKValue = v.BillPKID,
                    RowIndex = 0,
                    SuccessStatus = false,
                });
            }

            // The failures are shown, but processing goes on for the orders whose delete
            // succeeded.
            if (!ListUtils.IsEmpty(opResults))
            {
                View.ShowOperateResult(opResults, "BOS_BatchTips");
            }

            // Order ids whose delete step reported success; PKValue is read as the order id.
            var needControlMoIds = result.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
            if (!ListUtils.IsEmpty(needControlMoIds))
            {
                //控制是否继续重新排产
                var needReScheduleEntrys = this.View.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("Entity", null).Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId", 0))).ToList();
                foreach (var scheduleEntry in needReScheduleEntrys)
                {
                    // RowId1 takes the row's NewScheduleRowId, linking the row to the id under
                    // which it will be rescheduled.
                    scheduleEntry.SetDynamicObjectItemValue("RowId1", scheduleEntry.GetDynamicObjectItemValue<String>("NewScheduleRowId", null));
                }
            }

            // Re-planning covers only the orders whose delete step succeeded. Their rows have
            // already been relinked above.
            if (!result.IsSuccess)
            {
                // If the overall result failed and no order succeeded, nothing is rescheduled.
                if (ListUtils.IsEmpty(needControlMoIds))
                {
                    return;
                }
                // Otherwise the changed rows are cut down to the successful orders. The dictionary
                // passed on still holds all orders, but ReSchedule rebuilds it from the rows.
                changedEntrys = changedEntrys.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId", 0))).ToList();
            }

            //开始重新排产
            ReSchedule(changedEntrys, changeEntryDic);
        }

        /// <summary>
        /// 重新排产
        /// </summary>
        /// <param name="changedEntrys">改变的数据</param>
        /// <param name="changeEntryDic">需要被排产的数据</param>
        private void ReSchedule(List<DynamicObject> changedEntrys, Dictionary<long, IGrouping<long, DynamicObject>> changeEntryDic)
        {
            //需要合并的数据
            List<DynamicObject> allDataByGroup = new List<DynamicObject>();
            // Ids of rows with zero or negative quantity. These rows are not sent to the task and
            // are removed from the grid afterwards.
            var zeroQtyRowIds = new List<String>();
            // Builds allDataByGroup so that it holds at most one row per key made of order entry,
            // production line and start date.
            foreach (var changeData in changedEntrys)
            {
                if (changeData.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", new decimal(0)) <= new decimal(0))
                {
                    zeroQtyRowIds.Add(changeData.GetDynamicObjectItemValue<String>("NewScheduleRowId", null));
                    continue;
                }
                // The first positive row is taken as it is.
                if (ListUtils.IsEmpty(allDataByGroup))
                {
                    allDataByGroup.Add(changeData);
                }
                else
                {
                    //需要合并的数据
                    var mergeDatas = allDataByGroup.ToDictionary(x => $"{x.GetDynamicObjectItemValue<long>("MoEntryId2", 0) + "_" + x.GetDynamicObjectItemValue<long>("PRODUCTIONLINEID_Id", 0) + "_"}{x.GetDynamicObjectItemValue<DateTime>("ScheduleStartDate", default(DateTime)).ToString()}");
                    DynamicObject existedEntry = null;
                    var compareString = $"{changeData.GetDynamicObjectItemValue<long>("MoEntryId2", 0) + "_" + changeData.GetDynamicObjectItemValue<long>("PRODUCTIONLINEID_Id", 0) + "_"}{changeData.GetDynamicObjectItemValue<DateTime>("ScheduleStartDate", default(DateTime)).ToString()}";
                    // A match folds the new row into the kept one: base quantities of 40 and 60
                    // become one row of 100, and ScheduleQty adds up the same way.
                    if (mergeDatas.TryGetValue(compareString, out existedEntry))
                    {
                        // Removing and re-adding moves the merged row to the end of the list.
                        allDataByGroup.Remove(existedEntry);
                        // The merged row ends up locked if either of the two rows was locked.
                        if (!existedEntry.GetDynamicObjectItemValue<bool>("IsLock", false))
                        {
                            existedEntry.SetDynamicObjectItemValue("IsLock", changeData.GetDynamicObjectItemValue<bool>("IsLock", false));
                        }
                        existedEntry.SetDynamicObjectItemValue("BaseScheduleQty",
                            existedEntry.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", new decimal(0)) +
                            changeData.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", new decimal(0)));
                        existedEntry.SetDynamicObjectItemValue("ScheduleQty",
                            existedEntry.GetDynamicObjectItemValue<decimal>("ScheduleQty", decimal.Zero) +
                            changeData.GetDynamicObjectItemValue<decimal>("ScheduleQty", decimal.Zero));
                        allDataByGroup.Add(existedEntry);
                    }
                    else
                    {
                        // A row with a new key is kept as a separate entry.
                        allDataByGroup.Add(changeData);
                    }
                }
            }
            var needDeleteRowIds = new List<String>();
            // The dictionary passed in is replaced by one built from the merged rows, grouped by
            // order id.
            changeEntryDic = allDataByGroup.GroupBy(o => o.GetDynamicObjectItemValue<long>("MoId", 0)).ToDictionary(x => x.Key);
            // When every changed row had zero quantity, no task runs and only the deletion below
            // takes place.
            if (!ListUtils.IsEmpty(changeEntryDic))
            {
                var proxy = new TaskProxyItem();
                // The task receives, in this order, the context, the grouped rows, its own task id
                // and the MulScheduleAdjust tag.
                proxy.Parameters = new List<object>() { Context, changeEntryDic, proxy.TaskId, "MulScheduleAdjust" }.ToArray();
                // ClassName and MethodName name the service type and the method that the loading
                // form runs as the task; they must stay in step with that service.
                proxy.ClassName = "IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling.MultiLineMoScheduleService,IxbeNo.MFG.PRD.App.Core";
                proxy.MethodName = "AdjustSchedulData";
                proxy.ProgressQueryInterval = 1;
                proxy.Title = ResManager.LoadKDString("[排产调整]操作", "0151515153530000013082", SubSystemType.MFG);
                // This delegate runs when the task finishes and receives the task's operation
                // result.
                FormUtils.ShowLoadingForm(View, proxy, null, true, delegate (IOperationResult op)
                 {
                     OperateResultCollection opResults = new OperateResultCollection();

                     // Order id to bill number again, used for the error messages, one per
                     // validation error.
                     var moDic = changedEntrys.DistinctBy(x => x.GetDynamicObjectItemValue<long>("MoId", 0)).ToDictionary(x => x.GetDynamicObjectItemValue<long>("MoId", 0), x => x.GetDynamicObjectItemValue<String>("MoBillNo", null));
                     foreach (var v in op.ValidationErrors)
                     {
                         opResults.Add(new OperateResult
                         {
                             Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}",
                                 "0151515153530000012879", SubSystemType.MFG),
                                 moDic[Convert.ToInt64(v.BillPKID)],
                                 v.Message),
                             MessageType = MessageType.Normal,
                             Name = ResManager.LoadKDString("生产订单保存",
                                 "0151515153530000012880", SubSystemType.MFG),
                             PKValue = v.BillPKID,
                             RowIndex = 0,
                             SuccessStatus = false,
                         });
                     }

                     // On errors, the batch message is shown and the form stays open; without
                     // errors, the form is closed.
                     if (!ListUtils.IsEmpty(opResults))
                     {
                         View.ShowOperateResult(opResults, "BOS_BatchTips");
                     }
                     else
                     {
                         View.Close();
                     }

                     // Order ids that the task reported as successful; the result lists are
                     // emptied right after they are read.
                     var needControlMoIds = op.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
                     op.OperateResult.Clear();
                     op.ValidationErrors.Clear();

                     // With no successful order, the grid is left as it is.
                     if (ListUtils.IsEmpty(needControlMoIds))
                     {
                         return;
                     }
                     //控制是否继续排产
                     var needReScheduleEntrys = changedEntrys.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId", 0))).ToList();
                     //取所有可以重新排产的数据的NewRowId，没有改过的也算！
                     var allCanSaveRowIds = allDataByGroup.Select(x => x.GetDynamicObjectItemValue<String>("NewScheduleRowId", null)).ToList();

                     //去掉日产量为0的数据
                     needDeleteRowIds = needReScheduleEntrys.Where(x => !allCanSaveRowIds.Contains(x.GetDynamicObjectItemValue<String>("NewScheduleRowId", null)))
                                     .Select(x => x.GetDynamicObjectItemValue<String>("NewScheduleRowId", null)).ToList();
                     // What remains are the rows that hold the merged totals.
                     needReScheduleEntrys.RemoveAll(x => !allCanSaveRowIds.Contains(x.GetDynamicObjectItemValue<String>("NewScheduleRowId", null)));

                     //取出合并之后的数据
                     var mergeAfteredEntrys = allDataByGroup.ToDictionary(x => x.GetDynamicObjectItemValue<String>("NewScheduleRowId", null));
                     foreach (var scheduleEntry in needReScheduleEntrys)
                     {
                         DynamicObject changedEntry = null;
                         // Copies the merged totals back onto the grid row, for example 100 after
                         // merging 40 and 60.
                         if (mergeAfteredEntrys.TryGetValue(scheduleEntry.GetDynamicObjectItemValue<String>("NewScheduleRowId", null), out changedEntry))
                         {
                             scheduleEntry.SetDynamicObjectItemValue("BaseScheduleQty", changedEntry.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", new decimal(0)));
                             scheduleEntry.SetDynamicObjectItemValue("ScheduleQty", changedEntry.GetDynamicObjectItemValue<decimal>("ScheduleQty", new decimal(0)));
                         }
                     }
                     if (!ListUtils.IsEmpty(needDeleteRowIds))
                         RemoveReScheduledWithSameDate(needDeleteRowIds);
                     // Refreshes the grid and reapplies field enabling once the rows have changed.
                     View.UpdateView("FEntity");
                     this.SetFieldOrButtonEnable();
                 });
            }

            //去掉数据用以删除
            if (!ListUtils.IsEmpty(zeroQtyRowIds))
                needDeleteRowIds.AddRange(zeroQtyRowIds);
            // Zero-quantity rows are deleted here, outside the task callback, so they are removed
            // whether or not a task was started.
            if (!ListUtils.IsEmpty(needDeleteRowIds))
                RemoveReScheduledWithSameDate(needDeleteRowIds);

            // Refreshes the grid after the deletions made here.
            View.UpdateView("FEntity");
            this.SetFieldOrButtonEnable();
        }

        /// <summary>
        /// 删除排产的订单
        /// </summary>
        /// <returns></returns>
        private void RemoveReScheduledWithSameDate(List<string> needDeleteRowIds)
        {
            // allDynamics is the grid's own entry collection, so deletions show up in it.
            var allDynamics = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
            // Targets are gathered into a separate list first, so the loop does not walk the
            // collection it deletes from.
            var deleteEntries = allDynamics.ToList().Where(x => needDeleteRowIds.Contains(x.GetDynamicObjectItemValue<string>("NewScheduleRowId", null))).ToList();
            foreach (var deleteRow in deleteEntries)
            {
                // The index is looked up for each row because every deletion shifts the rows after
                // it.
                var index = allDynamics.IndexOf(deleteRow);
                Model.DeleteEntryRow("FEntity", index);
            }
            // An empty grid closes the form.
            if (ListUtils.IsEmpty(allDynamics))
            {
                View.Close();
            }
        }

        /// <summary>
        /// 校验排产数量和
        /// </summary>
        /// <returns>校验未通过的结果集合</returns>
        private OperateResultCollection ValidateScheduledQtySum(List<string> scheduledRowIdsOld, List<DynamicObject> changedEntrys)
        {
            var opResult = new OperateResultCollection();
            // Fetches, for the old schedule row ids, the base quantity already scheduled and the
            // order's base quantity.
            var dataObj = SrcOrderScheduleServiceHelper.GetData4ValidateScheduledQty(this.Context, scheduledRowIdsOld);

            if (!ListUtils.IsEmpty(dataObj))
            {
                // Keyed by FSCHDTLROWID and matched against each changed row's RowId1.
                var scheduledInfo = dataObj.ToDictionary(x => x.GetDynamicObjectItemValue<string>("FSCHDTLROWID", null));
                foreach (var changedEntry in changedEntrys)
                {
                    string rowId = changedEntry.GetDynamicObjectItemValue<string>("RowId1", null);
                    var baseScheduleQty = changedEntry.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", new decimal(0));
                    DynamicObject singleRecord = null;
                    // Rows whose RowId1 is not in the fetched data are not checked.
                    if (scheduledInfo.TryGetValue(rowId, out singleRecord))
                    {
                        // Example: 80 already scheduled plus 30 on this row gives 110, and against
                        // an order quantity of 100 the row is reported.
                        var totalQty = singleRecord.GetDynamicObjectItemValue<decimal>("FBASESCHEDULEDQTYTMP", new decimal(0))
                            + baseScheduleQty;
                        if (totalQty > singleRecord.GetDynamicObjectItemValue<decimal>("FBASEUNITQTY", new decimal(0)))
                        {
                            opResult.Add(new OperateResult
                            {
                                Message = string.Format(ResManager.LoadKDString("当前表体对应的生产订单【{0}】行号【{1}】排产日期【{2}】修改后的排产数量累计大于当前生产订单数量,请检查并修改！",
                                        "0151515153530000017215", SubSystemType.MFG),
                                        changedEntry.GetDynamicObjectItemValue<string>("MoBillNo", null),
                                        changedEntry.GetDynamicObjectItemValue<string>("MoSeq", null),
                                        changedEntry.GetDynamicObjectItemValue<DateTime>("ScheduleStartDate", default(DateTime))),
                                MessageType = MessageType.Normal,
                                Name = ResManager.LoadKDString("排产数量累计大于当前生产订单数量",
                                "0151515153530000017216", SubSystemType.MFG),
                                PKValue = rowId,
                                RowIndex = 0,
                                SuccessStatus = false,
                            });
                        }
                    }
                }
            }
            // An empty collection means every checked row fits within its order quantity.
            return opResult;
        }

        /// <summary>
        /// 校验变动要修改的数据，日产量最小值为0
        /// </summary>
        /// <param name="dailyoutZeroEntrys"></param>
        /// <returns></returns>
        private OperateResultCollection ValidateDailyOutQty(List<DynamicObject> dailyoutZeroEntrys)
        {
            var opResult = new OperateResultCollection();
            {
                // Each entry's daily output is checked again here, so an entry with positive
                // output produces no message.
                foreach (var zero in dailyoutZeroEntrys)
                {
                    if (zero.GetDynamicObjectItemValue<decimal>("DailyOutQty", new decimal(0)) <= new decimal(0))
                    {
                        opResult.Add(new OperateResult
                        {
                            Message = string.Format(ResManager.LoadKDString("当前表体对应的生产订单【{0}】行号【{1}】排产日期【{2}】产线对应的日产量为0，请修改产线！",
                                "0151515153530000017217", SubSystemType.MFG),
                                zero.GetDynamicObjectItemValue<string>("MoBillNo", null),
                                zero.GetDynamicObjectItemValue<string>("MoSeq", null),
                                zero.GetDynamicObjectItemValue<DateTime>("ScheduleStartDate", default(DateTime))),
                            MessageType = MessageType.Normal,
                            Name = ResManager.LoadKDString("产线对应的日产量为0", "0151515153530000017218", SubSystemType.MFG),
                            PKValue = zero.GetDynamicObjectItemValue<DateTime>("ScheduleStartDate", default(DateTime)),
                            RowIndex = 0,
                            SuccessStatus = false,
                        });
                    }
                }
            }

            // A non-empty result makes ModifyScheduleData show these messages and stop.
            return opResult;
        }

        /// <summary>
        /// 初始化加载数据
        /// </summary>
        private void InitData()
        {
            // Reads the option that the opening form passed under the key
            // multiLineScheduleAdjustOpt.
            this.multiLineScheduleAdjustOpt = MFGBillUtil.GetParam<DailyScheduleDetailOption>(this.View, "multiLineScheduleAdjustOpt", null);
            // Without the option, an error is shown and the grid is not filled.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.multiLineScheduleAdjustOpt))
            {
                View.ShowErrMessage(ResManager.LoadKDString("未获取到父页面数据包！",
                                                             "0151515153530000017212",
                                                             SubSystemType.MFG));
                return;
            }
            // The grid entity is set on the option before loading, so the service call receives it
            // along with the option.
            this.multiLineScheduleAdjustOpt.DailyScheduleDetailEntity = this.View.BusinessInfo.GetEntity("FEntity");

            FillEntityData();
        }

        /// <summary>
        /// 填充数据
        /// </summary>
        private void FillEntityData()
        {
            // The service returns the schedule rows for the option; an empty result leaves the
            // grid untouched.
            DynamicObjectCollection dailyScheduleDetailCol = MultiLineMoScheduleServiceHelper.MoDailyScheduleDetail(this.multiLineScheduleAdjustOpt, this.Context);
            if (ListUtils.IsEmpty(dailyScheduleDetailCol))
            {
                return;
            }
            Entity entryEntity = this.View.BusinessInfo.GetEntity("FEntity");
            // BeginIniti and EndIniti bracket the bulk fill of the entry collection.
            this.View.Model.BeginIniti();
            DynamicObjectCollection entryenTityCol = this.View.Model.GetEntityDataObject(entryEntity);
            // Existing rows are cleared first, so the grid holds only the returned rows.
            entryenTityCol.Clear();
            foreach (DynamicObject eachScheduleDetail in dailyScheduleDetailCol)
            {
                entryenTityCol.Add(eachScheduleDetail);
            }
            this.View.Model.EndIniti();

            // Refreshes the grid so that the filled rows appear.
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 设置控件状态
        /// </summary>
        private void SetFieldOrButtonEnable()
        {
            DynamicObjectCollection sceheduleDetailDyns = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
            // Enabling is set row by row. With no rows the loop never runs, so the OK and Cancel
            // buttons keep their prior visibility.
            foreach (var dyn in sceheduleDetailDyns)
            {
                // IsCanModify from the opening form decides whether date, line, quantity and lock
                // are editable and whether OK and Cancel are shown.
                if (this.multiLineScheduleAdjustOpt.IsCanModify)
                {
                    MFGBillUtil.SetEnabled(this.View, "FScheduleStartDate", dyn, true);
                    MFGBillUtil.SetEnabled(this.View, "FLineId", dyn, true);
                    MFGBillUtil.SetEnabled(this.View, "FScheduleQty", dyn, true);
                    MFGBillUtil.SetEnabled(this.View, "FIsLock", dyn, true);
                    this.View.GetControl("FbtnCancel").Visible = true;
                    this.View.GetControl("FbtnOk").Visible = true;
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FScheduleStartDate", dyn, false);
                    MFGBillUtil.SetEnabled(this.View, "FLineId", dyn, false);
                    MFGBillUtil.SetEnabled(this.View, "FScheduleQty", dyn, false);
                    MFGBillUtil.SetEnabled(this.View, "FIsLock", dyn, false);
                    this.View.GetControl("FbtnCancel").Visible = false;
                    this.View.GetControl("FbtnOk").Visible = false;
                }
            }
        }

        /// <summary>
        /// 判断当前时间是否为工作日
        /// 优先使用车间工作日历，没有时使用组织工作日历
        /// </summary>
        /// <param name="curDate"></param>
        /// <param name="sb"></param>
        /// <param name="workShopId"></param>
        /// <param name="prdOrgId"></param>
        /// <returns></returns>
        private bool IsWorkDay(DateTime curDate, out StringBuilder sb, long workShopId, long prdOrgId)
        {
            sb = new StringBuilder();
            // The workshop's own calendar, at department level, is looked up first.
            var workCalendar = CalendarServiceHelper.GetWorkCalendarData(this.Context, workShopId, Enu_CalendarOwnerLayerType.KdDepart);
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(workCalendar))
            {
                // With no workshop calendar, the organization's calendar is tried next; a missing
                // organization only adds a message before that lookup.
                if (prdOrgId <= 0)
                {
                    sb.AppendLine(ResManager.LoadKDString("车间工作日历为空并且获取不到组织！", "0151515153530000013083", SubSystemType.MFG));
                }
                workCalendar = CalendarServiceHelper.GetWorkCalendarData(this.Context, prdOrgId, Enu_CalendarOwnerLayerType.KdOrgan);
            }
            // Finding no calendar at either level fails the check.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(workCalendar))
            {
                sb.AppendLine(ResManager.LoadKDString("未找到对应生产车间或生产组织的工作日历！", "015078000002320", SubSystemType.MFG));
                return false;
            }
            DynamicObjectCollection workCalDatas = workCalendar.GetDynamicObjectItemValue<DynamicObjectCollection>("WorkCalData", null);
            // The day must equal curDate exactly, time of day included, and only calendar data
            // with a positive InterId is considered.
            var workDay = workCalDatas.Where(o =>
            {
                var workCalData = (WorkCalDataView.WorkCalData)o;
                if (workCalData.InterId > 0)
                {
                    return workCalData.Day.HasValue && workCalData.Day.Value == curDate;
                }
                return false;
            }).FirstOrDefault();
            // A day not flagged ISWORKTIME fails the check and adds the message shown to the user.
            bool isworkDay = workDay.GetDynamicObjectItemValue<Boolean>("ISWORKTIME", false);
            if (!isworkDay)
                sb.AppendLine(ResManager.LoadKDString("排产日期必须落在生产车间或生产组织工作日历的生产日上！",
                                                        "0151515153530000012893",
                                                        SubSystemType.MFG));
            // True only when the matched calendar day is a working day.
            return isworkDay;
        }
        #endregion
    }
}
