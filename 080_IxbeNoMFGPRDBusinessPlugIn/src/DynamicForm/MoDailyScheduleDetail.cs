/*
 * Shows one day's scheduling detail rows for production orders and lets the user edit and confirm
 * them. On load, the plug-in reads a DailyScheduleDetailOption from the parent page and asks
 * SrcOrderScheduleServiceHelper for the rows. It converts their base-unit quantities to the
 * production unit and fills the FEntity grid. Editing quantity, start date, lock flag or line
 * stamps the row with a new sequential GUID in NewScheduleRowId, and that stamp is what later
 * marks a row as changed. The OK button validates the changed rows and deletes the old schedule
 * data per order. It then reschedules through a background task, merging rows with the same order
 * entry, line and date, and removing rows that cannot be saved.
 */
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.SrcOrderSchedule;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// Form plug-in whose state is the dailyScheDetailOpt option object, shared by loading,
    /// enabling and the confirm path.
    /// </summary>
    [Description("销售订单排产查询某天具体的排产明细信息")]
    public class MoDailyScheduleDetail : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 排产确认需要用到的参数对象
        /// </summary>
        public DailyScheduleDetailOption dailyScheDetailOpt = new DailyScheduleDetailOption();

        #region 关闭、初始化相关事件
        /// <summary>
        /// 加载数据事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Loading happens here, before binding, so that AfterBindData can read IsCanModify
            // from the option object InitData stores.
            InitData();
        }

        /// <summary>
        /// 数据绑定后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // Field enabling is done after binding because it walks the rows already present in
            // the model's Entity collection.
            base.AfterBindData(e);
            // 设置控件enable
            SetFieldOrButtonEnable();
        }
        #endregion

        #region 业务操作事件
        /// <summary>
        /// 数据变化事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Every handled key works on the current FEntity row and stamps NewScheduleRowId once.
            // A row that already has an id keeps it, so repeated edits do not create new ids.
            switch (e.Key)
            {
                case "FBaseScheduleQty" when e.NewValue != e.OldValue:
                    // A quantity change first recomputes the order-unit quantity ScheduleMoUnitQty
                    // from BaseScheduleQty and only then marks the row as changed.
                    Entity entity_selectQty = this.View.BusinessInfo.GetEntity("FEntity");
                    int index_selectQty = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                    DynamicObject currentObj_selectQty = this.View.Model.GetEntityDataObject(entity_selectQty, index_selectQty);
                    this.BaseSchQtyUpdateMoScheduleQty(currentObj_selectQty);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentObj_selectQty.GetDynamicObjectItemValue<string>("NewScheduleRowId")))
                    {
                        string rowId = SequentialGuid.NewGuid().ToString();
                        currentObj_selectQty["NewScheduleRowId"] = rowId;
                    }
                    break;
                case "FScheduleStartDate" when e.NewValue != e.OldValue:
                    Entity entity_date = this.View.BusinessInfo.GetEntity("FEntity");
                    int index_date = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                    DynamicObject currentObj_date = this.View.Model.GetEntityDataObject(entity_date, index_date);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentObj_date.GetDynamicObjectItemValue<string>("NewScheduleRowId")))
                    {
                        string rowId = SequentialGuid.NewGuid().ToString();
                        currentObj_date["NewScheduleRowId"] = rowId;
                    }
                    // Sets ScheduleEndDate from the new start date through BeginDateTimeOfDay, so
                    // the end date follows the start date on every change.
                    currentObj_date["ScheduleEndDate"] = System.Convert.ToDateTime(e.NewValue).BeginDateTimeOfDay();
                    break;
                // The lock flag and the line share this branch, so toggling the lock marks the row
                // as changed just like a line change does.
                case "FIsLock" when e.NewValue != e.OldValue:
                case "FLineId" when e.NewValue != e.OldValue:

                    Entity lineEntity = this.View.BusinessInfo.GetEntity("FEntity");
                    int lineIndex = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                    DynamicObject lineObj = this.View.Model.GetEntityDataObject(lineEntity, lineIndex);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(lineObj.GetDynamicObjectItemValue<string>("NewScheduleRowId")))
                    { 
                        string rowId = SequentialGuid.NewGuid().ToString();
                        lineObj["NewScheduleRowId"] = rowId;
                    }

                    // Only a line change reloads the daily output; a lock change stops after
                    // stamping the row.
                    if (e.Key.Equals("FLineId"))
                    {
                        // 变更了产线-获取新产线下当前物料的日产量
                        DynamicObject material = lineObj.GetDynamicObjectItemValue<DynamicObject>("MaterialId", null);
                        // Asks for the daily output of the new line for this material on the row's
                        // start date and takes the first returned row. FBASEDAILYOUTQTY from that
                        // row becomes BaseDailyOutQty, with 0 when the field is empty.
                        DynamicObject entryObj = SrcOrderScheduleServiceHelper.GetDailyOutQty(this.Context, lineObj.GetDynamicObjectItemValue<long>("LineId_Id", 0),
                            lineObj.GetDynamicObjectItemValue<long>("MaterialId_Id", 0),
                            lineObj.GetDynamicObjectItemValue<DateTime>("ScheduleStartDate")).FirstOrDefault();
                        lineObj.SetDynamicObjectItemValue("BaseDailyOutQty", entryObj.GetDynamicObjectItemValue<decimal>("FBASEDAILYOUTQTY", 0));
                        // Converts the new base daily output into the production unit
                        // (DailyOutQty) and the order unit (MoDailyOutQty) and refreshes the grid.
                        ModifyDailyoutQty(lineObj);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 单据体F7选择之前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Restricts the line lookup to lines of the row's workshop and to a single selection.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FLineId"))
            {
                Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
                DynamicObject rowObj = this.View.Model.GetEntityDataObject(entity, e.Row);
                // A row that cannot be found leaves the lookup unfiltered.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(rowObj))
                {
                    return;
                }
                long workShopId = rowObj.GetDynamicObjectItemValue<long>("WorkshopID_Id", 0);
                // A missing workshop only shows a notice. The filter is still added with the id
                // read, so a workshop id of 0 yields "FWorkShopID = 0".
                if (workShopId <= 0)
                {
                    this.View.ShowMessage(ResManager.LoadKDString("车间获取不到！请检查数据！","0151515153530000017211",SubSystemType.MFG));
                }
                // An existing filter is kept and extended with AND, so conditions set elsewhere
                // still apply.
                if (string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                {
                    e.ListFilterParameter.Filter = string.Format("FWorkShopID = {0}", workShopId);
                }
                else
                {
                    e.ListFilterParameter.Filter += " AND "
                                + string.Format("FWorkShopID = {0}", workShopId);
                }
                e.DynamicFormShowParameter.MultiSelect = false;
            }
        }

        /// <summary>
        /// 按钮单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            // The key is upper-cased, so the control keys FbtnOk and FbtnCancel match these
            // upper-case labels.
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNOK":
                    // OK runs the whole validate, delete and reschedule chain; any other key
                    // returns without action.
                    ModifyScheduleData();
                    break;
                case "FBTNCANCEL":
                    this.View.Close();
                    break;
                default:
                    return;
            }
        }
        #endregion

        #region 自定义方法
        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            // Reads the option object the parent page passed under the name dailyScheDetailOpt.
            this.dailyScheDetailOpt = MFGBillUtil.GetParam<DailyScheduleDetailOption>(this.View, "dailyScheDetailOpt", null);
            // Without the option object there is nothing to query, so the form shows an error and
            // stays empty.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.dailyScheDetailOpt))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("未获取到父页面数据包！","0151515153530000017212",SubSystemType.MFG));
                return;
            }
            // The entry metadata is stored on the option before the service call, because
            // FillEntityData passes this option to
            // SrcOrderScheduleServiceHelper.MoDailyScheduleDetail.
            this.dailyScheDetailOpt.DailyScheduleDetailEntity = this.View.BusinessInfo.GetEntity("FEntity");

            FillEntityData();
        }

        /// <summary>
        /// 赋值数据
        /// </summary>
        private void FillEntityData()
        {
            //取出父页面传入的数据
            DynamicObjectCollection result = SrcOrderScheduleServiceHelper.MoDailyScheduleDetail(this.dailyScheDetailOpt, this.Context);
            // An empty result leaves the grid as it was bound and skips the unit conversion.
            if (ListUtils.IsEmpty(result))
            {
                return;
            }
            // 处理产量单位
            this.ModifyPrdUnitQty(result);
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            // Rows are added straight into the model's entry collection between BeginIniti and
            // EndIniti. UpdateView then redraws FEntity once for the whole batch.
            this.View.Model.BeginIniti();
            DynamicObjectCollection entryObjs = this.View.Model.GetEntityDataObject(entity);
            // Clearing first replaces any existing rows instead of appending to them.
            entryObjs.Clear();
            foreach (DynamicObject dol in result)
            {
                entryObjs.Add(dol);
            }
            this.View.Model.EndIniti();
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// Enables or disables the four editable fields per row according to IsCanModify, and shows
        /// or hides the OK and Cancel buttons to match.
        /// </summary>
        private void SetFieldOrButtonEnable()
        {
            DynamicObjectCollection rows = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            foreach (DynamicObject row in rows)
            {
                if (this.dailyScheDetailOpt.IsCanModify)
                {
                    MFGBillUtil.SetEnabled(this.View, "FScheduleStartDate", row, true, "");
                    MFGBillUtil.SetEnabled(this.View, "FLineId", row, true, "");
                    MFGBillUtil.SetEnabled(this.View, "FScheduleQty", row, true, "");
                    MFGBillUtil.SetEnabled(this.View, "FIsLock", row, true, "");
                    // The button visibility is set inside the row loop, so with no rows the
                    // buttons keep their designed visibility.
                    this.View.GetControl("FbtnCancel").Visible = true;
                    this.View.GetControl("FbtnOk").Visible = true;
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FScheduleStartDate", row, false, "");
                    MFGBillUtil.SetEnabled(this.View, "FLineId", row, false, "");
                    MFGBillUtil.SetEnabled(this.View, "FScheduleQty", row, false, "");
                    MFGBillUtil.SetEnabled(this.View, "FIsLock", row, false, "");
                    this.View.GetControl("FbtnCancel").Visible = false;
                    this.View.GetControl("FbtnOk").Visible = false;
                }
            }
        }

        /// <summary>
        /// 修改排程明细
        /// </summary>
        private void ModifyScheduleData()
        {
            // 获取已发生变动的数据
            List<DynamicObject> changedEntrys = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity").ToList()
                .Where(x => !x.GetDynamicObjectItemValue<string>("NewScheduleRowId").IsNullOrEmptyOrWhiteSpace()).ToList();

            if (changedEntrys.IsEmpty())
            {
                this.View.ShowMessage(ResManager.LoadKDString("数据未发生修改，不需要重新保存！","0151515153530000017213",SubSystemType.MFG));
                return;
            }
            // First check: every changed row needs a positive daily output, otherwise all such
            // rows are reported and nothing is saved.
            List<DynamicObject> dailyoutZeroEntrys = changedEntrys.Where(x => x.GetDynamicObjectItemValue<decimal>("DailyOutQty", 0) <= 0).ToList();
            if (!dailyoutZeroEntrys.IsEmpty())
            {
                OperateResultCollection d = this.ValidateDailyOutQty(dailyoutZeroEntrys);
                if (!d.IsEmpty())
                {
                    this.View.ShowOperateResult(d, "BOS_BatchTips");
                    return;
                }
            }
            // 验证含有排产数量的表体行对应的生产订单明细的累计排产数量是否大于订单上的生产数量（含已排产的排产数量）
            List<string> scheduledRowIdsOld = changedEntrys.Where(x => x.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", 0) > 0).Select(x => x.GetDynamicObjectItemValue<string>("RowId1")).ToList();
            if (!scheduledRowIdsOld.IsEmpty())
            {
                OperateResultCollection d = this.ValidateScheduledQtySum(scheduledRowIdsOld, changedEntrys);
                if (!d.IsEmpty())
                {
                    this.View.ShowOperateResult(d, "BOS_BatchTips");
                    return;
                }
            }
            // Changed rows are grouped by production order id, and the delete service removes the
            // old schedule data order by order.
            Dictionary<long, IGrouping<long, DynamicObject>> changeEntryDic = changedEntrys.GroupBy(x => x.GetDynamicObjectItemValue<long>("MoId", 0)).ToDictionary(x => x.Key, x => x);
            // 删除原先的排产信息
            var deleteResult = MoSchedulingServiceHelper.DeleteReScheduledData(this.Context, changeEntryDic);
            OperateResultCollection result = new OperateResultCollection();
            // Maps each order id to its bill number (taken from the first changed row of that
            // order) for the error text. Delete errors are looked up here by BillPKID converted to
            // a long.
            var mosDic = changedEntrys.DistinctBy(x => x.GetDynamicObjectItemValue<long>("MoId", 0)).ToDictionary(x => x.GetDynamicObjectItemValue<long>("MoId", 0), x => x.GetDynamicObjectItemValue<string>("MoBillNo"));
            foreach (var error in deleteResult.ValidationErrors)
            {
                result.Add(new OperateResult()
                {
                    Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1},请检查后重新选单排产！","0151515153530000013601",SubSystemType.MFG), mosDic[Convert.ToInt64(error.BillPKID)], error.Message),
                    MessageType = MessageType.Notice,
                    Name = ResManager.LoadKDString("删除原排产信息时有生产订单保存不成功","0151515153530000013602",SubSystemType.MFG),
                    PKValue = error.BillPKID,
                    RowIndex = 0,
                    SuccessStatus = false
                });
            }

            // Delete errors are shown but do not stop the method; orders that were deleted still
            // go on to rescheduling.
            if (!result.IsEmpty())
            {
                this.View.ShowOperateResult(result, "BOS_BatchTips");
            }

            // Order ids whose delete succeeded come from the successful OperateResult entries.
            List<long> needControlMoIds = deleteResult.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
            if (!needControlMoIds.IsEmpty())
            {
                DynamicObjectCollection rows = this.View.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("Entity");
                // All grid rows of those orders, not only the changed ones, take their
                // NewScheduleRowId as RowId1. RowId1 is the id ValidateScheduledQtySum later looks
                // up.
                List<DynamicObject> needControlRows = rows.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId", 0))).ToList();
                foreach (DynamicObject row in needControlRows)
                {
                    row.SetDynamicObjectItemValue("RowId1", row.GetDynamicObjectItemValue<string>("NewScheduleRowId"));
                }
            }
            // Rescheduling covers only the orders whose deletion succeeded. Their rows have
            // already been relinked above.
            if (!deleteResult.IsSuccess)
            {
                // When the delete fully failed, no order qualifies and the method ends without
                // rescheduling.
                if (needControlMoIds.IsEmpty())
                {
                    return;
                }
                changedEntrys = changedEntrys.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId", 0))).ToList();
            }
            // On full success, all changed rows and the original grouping go on to rescheduling.
            this.ReSchedule(changedEntrys, changeEntryDic);
        }

        /// <summary>
        /// Merges the changed rows and starts the background reschedule, then removes from the grid
        /// the rows that will not be kept.
        /// </summary>
        private void ReSchedule(List<DynamicObject> changedEntrys, Dictionary<long, IGrouping<long, DynamicObject>> changeEntryDic)
        {
            // 可以直接保存的数据，如果日产量为0则不能保存
            List<string> dailyOutQty0 = new List<string>();
            List<DynamicObject> allDataByGroup = new List<DynamicObject>();
            foreach (DynamicObject row in changedEntrys)
            {
                if (row.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", 0) <= 0)
                {
                    dailyOutQty0.Add(row.GetDynamicObjectItemValue<string>("NewScheduleRowId"));
                    continue;
                }
                if (allDataByGroup.IsEmpty())
                {
                    allDataByGroup.Add(row);
                    continue;
                }
                // Rows are merged when their order entry, line and start date text match. Because
                // every merge replaces the earlier row instead of adding a second one, keys in
                // this dictionary stay unique. The dictionary is rebuilt each pass.
                Dictionary<string, DynamicObject> localAllDataDic = allDataByGroup.ToDictionary(x => x.GetDynamicObjectItemValue<long>("MOEntryId", 0) + "_" + x.GetDynamicObjectItemValue<long>("LineId_Id", 0) + "_" + x.GetDynamicObjectItemValue<DateTime>("ScheduleStartDate").ToString());

                DynamicObject historyRow = null;
                string keyGroup = row.GetDynamicObjectItemValue<long>("MOEntryId", 0) + "_" + row.GetDynamicObjectItemValue<long>("LineId_Id", 0) + "_" + row.GetDynamicObjectItemValue<DateTime>("ScheduleStartDate").ToString();
                if (localAllDataDic.TryGetValue(keyGroup, out historyRow))
                {
                    allDataByGroup.Remove(historyRow);
                    var es1 = historyRow.GetDynamicObjectItemValue<bool>("IsLock", false);
                    // The merged row is locked if either row was locked, because the flag is
                    // copied only while the earlier row is unlocked.
                    if (!es1)
                    {
                        historyRow.SetDynamicObjectItemValue("IsLock", row.GetDynamicObjectItemValue<bool>("IsLock", false));
                    }
                    // Base, production-unit and order-unit scheduled quantities are each summed,
                    // so all three stay consistent after the merge.
                    historyRow.SetDynamicObjectItemValue("BaseScheduleQty", historyRow.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", 0) + row.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", 0));
                    historyRow.SetDynamicObjectItemValue("ScheduleQty", historyRow.GetDynamicObjectItemValue<decimal>("ScheduleQty", 0) + row.GetDynamicObjectItemValue<decimal>("ScheduleQty", 0));
                    historyRow.SetDynamicObjectItemValue("ScheduleMoUnitQty", historyRow.GetDynamicObjectItemValue<decimal>("ScheduleMoUnitQty", 0) + row.GetDynamicObjectItemValue<decimal>("ScheduleMoUnitQty", 0));
                    // The merged row is removed and re-added, which moves it to the end of the
                    // list.
                    allDataByGroup.Add(historyRow);
                    continue;
                }
                allDataByGroup.Add(row);
            }

            List<string> needDeleteRowIds = new List<string>();
            // The grouping passed in is replaced by one built from the merged rows, so the task
            // receives one row per order entry, line and date.
            changeEntryDic = allDataByGroup.GroupBy(o => o.GetDynamicObjectItemValue<long>("MoId", 0)).ToDictionary(x => x.Key, x => x);

            // When every changed row had no quantity, no task is started and only the grid
            // removals below take place.
            if (!changeEntryDic.IsEmpty())
            {
                TaskProxyItem taskItem = new TaskProxyItem();
                // The task calls ReScheduleMoData on the named service class with the context, the
                // grouped rows and the task's own id as arguments.
                List<object> paraObject = new List<object>() { this.Context, changeEntryDic, taskItem.TaskId };
                taskItem.Parameters = paraObject.ToArray();
                taskItem.ClassName = "IxbeNo.MFG.PRD.App.Core.SrcOrderSchedule.SrcOrderScheduleService,IxbeNo.MFG.PRD.App.Core";
                taskItem.MethodName = "ReScheduleMoData";
                taskItem.ProgressQueryInterval = 1; // 设置获取进度的间隔
                taskItem.Title = ResManager.LoadKDString("[排产确认]操作","0151515153530000017214",SubSystemType.MFG);
                // The loading form runs the task and calls this callback with its result, checking
                // progress at the interval set above.
                FormUtils.ShowLoadingForm(this.View, taskItem, null, true, op =>
                {
                    OperateResultCollection result = new OperateResultCollection();
                    // The bill number lookup is rebuilt from the changed rows so that errors keyed
                    // by order id can name the order.
                    var mosDic = changedEntrys.DistinctBy(x => x.GetDynamicObjectItemValue<long>("MoId", 0)).ToDictionary(x => x.GetDynamicObjectItemValue<long>("MoId", 0), x => x.GetDynamicObjectItemValue<string>("MoBillNo"));
                    foreach (var error in op.ValidationErrors)
                    {
                        result.Add(new OperateResult()
                        {
                            Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}","0151515153530000012879",SubSystemType.MFG), mosDic[Convert.ToInt64(error.BillPKID)], error.Message),
                            MessageType = MessageType.Notice,
                            Name = ResManager.LoadKDString("生产订单保存","0151515153530000012880",SubSystemType.MFG),
                            PKValue = error.BillPKID,
                            RowIndex = 0,
                            SuccessStatus = false
                        });
                    }
                    // Every returned OperateResult is reported as a success message with the same
                    // heading as the errors.
                    foreach (var success in op.OperateResult)
                    {
                        result.Add(new OperateResult()
                        {
                            Message = success.Message,
                            MessageType = MessageType.Success,
                            Name = ResManager.LoadKDString("生产订单保存","0151515153530000012880",SubSystemType.MFG),
                            PKValue = success.PKValue,
                            RowIndex = 0,
                            SuccessStatus = true
                        });
                    }
                    if (!result.IsEmpty())
                    {
                        this.View.ShowOperateResult(result, "BOS_BatchTips");
                    }

                    List<long> needControlMoIds = op.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
                    // The result lists are cleared after being read.
                    op.OperateResult.Clear();
                    op.ValidationErrors.Clear();
                    // When no order saved, the grid is left as it is.
                    if (needControlMoIds.IsEmpty())
                    {
                        return;
                    }
                    List<DynamicObject> needControlRows = changedEntrys.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId", 0))).ToList();
                    List<string> allCanSaveRowIds = allDataByGroup.Select(x => x.GetDynamicObjectItemValue<string>("NewScheduleRowId")).ToList();
                    // Rows of saved orders that were merged into another row are removed from the
                    // grid. Their NewScheduleRowId does not appear among the kept rows.
                    needDeleteRowIds = needControlRows.Where(x => !allCanSaveRowIds.Contains(x.GetDynamicObjectItemValue<string>("NewScheduleRowId"))).Select(x => x.GetDynamicObjectItemValue<string>("NewScheduleRowId")).ToList();
                    needControlRows.RemoveAll(x => !allCanSaveRowIds.Contains(x.GetDynamicObjectItemValue<string>("NewScheduleRowId")));
                    // Kept rows are looked up by NewScheduleRowId and take the merged quantities,
                    // so the grid shows the combined amounts.
                    Dictionary<string, DynamicObject> allDataDic = allDataByGroup.ToDictionary(x => x.GetDynamicObjectItemValue<string>("NewScheduleRowId"));
                    foreach (DynamicObject row in needControlRows)
                    {
                        DynamicObject group = null;
                        if (allDataDic.TryGetValue(row.GetDynamicObjectItemValue<string>("NewScheduleRowId"), out group))
                        {
                            row.SetDynamicObjectItemValue("BaseScheduleQty", group.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", 0));
                            row.SetDynamicObjectItemValue("ScheduleMoUnitQty", group.GetDynamicObjectItemValue<decimal>("ScheduleMoUnitQty", 0));
                            row.SetDynamicObjectItemValue("ScheduleQty", group.GetDynamicObjectItemValue<decimal>("ScheduleQty", 0));
                        }
                    }
                    if (!needDeleteRowIds.IsEmpty())
                    {
                        RemoveReScheduledWithSameDate(needDeleteRowIds);
                    }
                    // The grid and the field states are refreshed after the callback's removals.
                    this.View.UpdateView("FEntity");
                    SetFieldOrButtonEnable();

                });
            }

            if (!dailyOutQty0.IsEmpty())
            {
                // Rows with no scheduled quantity are added to whatever removal list exists at
                // this point.
                needDeleteRowIds.AddRange(dailyOutQty0);
            }
            if (!needDeleteRowIds.IsEmpty())
            {
                RemoveReScheduledWithSameDate(needDeleteRowIds);
            }
            this.View.UpdateView("FEntity");
            SetFieldOrButtonEnable();
        }

        /// <summary>
        /// Deletes grid rows by NewScheduleRowId.
        /// </summary>
        private void RemoveReScheduledWithSameDate(List<string> needDeleteRowIds)
        {
            // 需要重新形成排产的数据重新选单
            DynamicObjectCollection rows = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            List<DynamicObject> removedRows = rows.Where(x => needDeleteRowIds.Contains(x.GetDynamicObjectItemValue<string>("NewScheduleRowId"))).ToList();
            int removeIndex;
            foreach (DynamicObject row in removedRows)
            {
                // The index is looked up again just before each delete, because every deletion
                // shifts the rows after it. An index taken up front would point at the wrong row.
                removeIndex = rows.IndexOf(row);
                this.Model.DeleteEntryRow("FEntity", removeIndex);
            }
        }

        /// <summary>
        /// 根据生产单位的日产量调整到对应生产订单单位的日产量
        /// </summary>
        /// <param name="result"></param>
        private void ModifyPrdUnitQty(DynamicObjectCollection result)
        {
            // Builds one base-to-production-unit conversion request per distinct material, keyed
            // by material id.
            List<GetUnitConvertRateArgs> argsList = new List<GetUnitConvertRateArgs>();

            // The first row of each material supplies the unit ids, so every row of that material
            // is converted with that row's rate.
            List<DynamicObject> rows = result.DistinctBy(x=>x.GetDynamicObjectItemValue<long>("MaterialId_Id",0)).ToList();
            foreach (DynamicObject row in rows)
            {
                GetUnitConvertRateArgs getUnitConvertRateArgs = new GetUnitConvertRateArgs()
                {
                    PrimaryKey = row.GetDynamicObjectItemValue<long>("MaterialId_Id", 0),
                    MasterId = row.GetDynamicObjectItemValue<DynamicObject>("MaterialId")
                    .GetDynamicObjectItemValue<long>("MsterId", 0),
                    SourceUnitId = row.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0),
                    DestUnitId = row.GetDynamicObjectItemValue<long>("PrdunitId_Id", 0)
                };
                argsList.Add(getUnitConvertRateArgs);
            }
            // 批量获取单位转换换算率
            Dictionary<long, UnitConvert> unitConvertRateDic = UnitConvertServiceHelper.GetUnitConvertRateList(this.Context, argsList);
            UnitConvert unitConvert = null;
            foreach (DynamicObject row in result)
            {
                // Rows whose material got no rate keep their DailyOutQty and ScheduleQty
                // unchanged.
                if (unitConvertRateDic.TryGetValue(row.GetDynamicObjectItemValue<long>("MaterialId_Id", 0), out unitConvert))
                {
                    // Daily output and scheduled quantity are both converted from their base-unit
                    // values into the production unit.
                    row.SetDynamicObjectItemValue("DailyOutQty", unitConvert.ConvertQty(row.GetDynamicObjectItemValue<decimal>("BaseDailyOutQty", 0), ""));
                    row.SetDynamicObjectItemValue("ScheduleQty", unitConvert.ConvertQty(row.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", 0), ""));
                }
            }
        }

        /// <summary>
        /// 单位数量转换
        /// </summary>
        /// <param name="entryData"></param>
        private void ModifyDailyoutQty(DynamicObject entryData)
        {
            // Converts the row's base daily output into both the production unit and the order
            // unit in a single batch request.
            long materialId = entryData.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
            long masterId = entryData.GetDynamicObjectItemValue<DynamicObject>("MaterialId").GetDynamicObjectItemValue<long>("msterID", 0);
            long baseUnitId = entryData.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
            long moUnitId = entryData.GetDynamicObjectItemValue<long>("MoUnitId_Id", 0);
            long prdUnitId = entryData.GetDynamicObjectItemValue<long>("PrdunitId_Id", 0);

            List<GetUnitConvertRateArgs> argsList = new List<GetUnitConvertRateArgs>();
            GetUnitConvertRateArgs argsPrd = new GetUnitConvertRateArgs()
            {
                PrimaryKey = materialId + baseUnitId + prdUnitId,
                MasterId = masterId,
                SourceUnitId = baseUnitId,
                DestUnitId = prdUnitId
            };
            // 生产单位的日产量时作参考显示字段,不用一定要求计算此转换率。
            argsList.Add(argsPrd);
            // When the order unit equals the production unit, only one request is sent. Both
            // lookups then build the same key, and MoDailyOutQty gets the production-unit rate.
            if (moUnitId != prdUnitId)
            {
                GetUnitConvertRateArgs argsMo = new GetUnitConvertRateArgs()
                {
                    PrimaryKey = materialId + baseUnitId + moUnitId,
                    MasterId = masterId,
                    SourceUnitId = baseUnitId,
                    DestUnitId = moUnitId,
                };
                argsList.Add(argsMo);
            }
            // 批量获取单位转换换算率
            Dictionary<long, UnitConvert> unitConvertRateDic = UnitConvertServiceHelper.GetUnitConvertRateList(this.Context, argsList);
            UnitConvert unitConvert = null;
            // A missing rate leaves DailyOutQty as it was.
            if (unitConvertRateDic.TryGetValue(materialId + baseUnitId + prdUnitId, out unitConvert))
            {
                entryData.SetDynamicObjectItemValue("DailyOutQty", unitConvert.ConvertQty(entryData.GetDynamicObjectItemValue<decimal>("BaseDailyOutQty", 0), ""));
            }
            if (unitConvertRateDic.TryGetValue(materialId + baseUnitId + moUnitId, out unitConvert))
            {
                entryData.SetDynamicObjectItemValue("MoDailyOutQty", unitConvert.ConvertQty(entryData.GetDynamicObjectItemValue<decimal>("BaseDailyOutQty", 0), ""));
            }
            // The grid is refreshed at once, so the converted daily outputs appear right after a
            // line change.
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 修改排产数量，联动修改对应生产订单单位的排产数量
        /// </summary>
        /// <param name="currentObj"></param>
        private void BaseSchQtyUpdateMoScheduleQty(DynamicObject currentObj)
        {
            long materialId = currentObj.GetDynamicObjectItemValue<long>("MaterialId_Id",0);
            long masterId = currentObj.GetDynamicObjectItemValue<DynamicObject>("MaterialId").GetDynamicObjectItemValue<long>("msterID", 0);
            long baseUnitId = currentObj.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
            long moUnitId = currentObj.GetDynamicObjectItemValue<long>("MoUnitId_Id", 0);

            
            // Gets a single base-to-order-unit rate for this material.
            UnitConvert unitConvert = UnitConvertServiceHelper.GetUnitConvertRate(this.Context,new GetUnitConvertRateArgs()
            {
                MaterialId=materialId,
                MasterId=masterId,
                SourceUnitId=baseUnitId,
                DestUnitId=moUnitId
            });
            // Without a rate, ScheduleMoUnitQty keeps its previous value.
            if(unitConvert == null)
            {
                return;
            }
            // Only the order-unit quantity is recomputed here from the new base quantity.
            currentObj["ScheduleMoUnitQty"] = unitConvert.ConvertQty(currentObj.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", 0), "");

        }

        /// <summary>
        /// 验证排产数量是否超过订单上的生产数量
        /// </summary>
        /// <param name="scheduledRowIdsOld"></param>
        /// <param name="changedEntrys"></param>
        /// <returns></returns>
        private OperateResultCollection ValidateScheduledQtySum(List<string> scheduledRowIdsOld, List<DynamicObject> changedEntrys)
        {
            OperateResultCollection result = new OperateResultCollection();
            // 需要重新计算排产完成数的生产订单对应销售订单明细关系
            DynamicObjectCollection validateData = SrcOrderScheduleServiceHelper.GetData4ValidateScheduledQty(this.Context, scheduledRowIdsOld);
            if (!validateData.IsEmpty())
            {
                // Keys are FSCHDTLROWID values, matched against the RowId1 of each changed row.
                Dictionary<string, DynamicObject> validateDic = validateData.ToDictionary(x => x.GetDynamicObjectItemValue<string>("FSCHDTLROWID"));
                foreach (DynamicObject changedObj in changedEntrys)
                {
                    string rowId = changedObj.GetDynamicObjectItemValue<string>("RowId1");
                    decimal baseSchQty = changedObj.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", 0);
                    DynamicObject validateObj = null;
                    // Every changed row is checked, but only rows whose RowId1 has validation data
                    // can fail.
                    if (validateDic.TryGetValue(rowId, out validateObj))
                    {
                        // Example: 80 already scheduled plus 30 newly entered gives 110. Against
                        // an order quantity of 100 the row is rejected. Each row is compared on
                        // its own, so its quantity is not added to other changed rows of the same
                        // detail.
                        decimal baseSchedQtyNewSum = validateObj.GetDynamicObjectItemValue<decimal>("FBASESCHEDULEDQTYTMP", 0) + baseSchQty;
                        // 判断验证行的生产订单，行的累计排产数量是否大于生产订单上的生产数量
                        if (baseSchedQtyNewSum > validateObj.GetDynamicObjectItemValue<decimal>("FBASEUNITQTY", 0))
                        {
                            result.Add(new OperateResult()
                            {
                                Message = string.Format(ResManager.LoadKDString("当前表体对应的生产订单【{0}】行号【{1}】排产日期【{2}】修改后的排产数量累计大于当前生产订单数量,请检查并修改！","0151515153530000017215",SubSystemType.MFG),
                                changedObj.GetDynamicObjectItemValue<string>("MoBillNo"),
                                changedObj.GetDynamicObjectItemValue<string>("MoSeq"),
                                changedObj.GetDynamicObjectItemValue<DateTime>("ScheduleStartDate")),
                                MessageType = MessageType.Notice,
                                Name = ResManager.LoadKDString("排产数量累计大于当前生产订单数量","0151515153530000017216",SubSystemType.MFG),
                                PKValue = rowId,
                                RowIndex = 0,
                                SuccessStatus = false
                            });
                        }
                    }
                }
            }
            // An empty collection means the quantities passed, and the caller goes on to delete
            // and reschedule.
            return result;
        }

        /// <summary>
        /// 验证日产量是否为0
        /// </summary>
        /// <param name="dailyoutZeroEntrys"></param>
        /// <returns></returns>
        private OperateResultCollection ValidateDailyOutQty(List<DynamicObject> dailyoutZeroEntrys)
        {
            OperateResultCollection result = new OperateResultCollection();
            foreach (DynamicObject row in dailyoutZeroEntrys)
            {
                // The condition repeats the caller's filter, so each row passed in produces
                // exactly one result.
                if (row.GetDynamicObjectItemValue<decimal>("DailyOutQty", 0) <= 0)
                {
                    result.Add(new OperateResult()
                    {
                        Message = string.Format(ResManager.LoadKDString("当前表体对应的生产订单【{0}】行号【{1}】排产日期【{2}】产线对应的日产量为0，请修改产线！","0151515153530000017217",SubSystemType.MFG),
                        row.GetDynamicObjectItemValue<string>("MoBillNo"),
                        row.GetDynamicObjectItemValue<string>("MoSeq"),
                        row.GetDynamicObjectItemValue<DateTime>("ScheduleStartDate")),
                        MessageType = MessageType.Notice,
                        Name = ResManager.LoadKDString("产线对应的日产量为0","0151515153530000017218",SubSystemType.MFG),
                        PKValue = row.GetDynamicObjectItemValue<DateTime>("ScheduleStartDate"),
                        RowIndex = 0,
                        SuccessStatus = false
                    });
                }
            }
            return result;
        }
        #endregion
    }
}
