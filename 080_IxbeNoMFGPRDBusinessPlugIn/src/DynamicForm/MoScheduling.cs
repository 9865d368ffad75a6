/*
 * Drives a production-order scheduling form. The user picks an organization, workshop and product
 * line, then pulls eligible production order entries into the scheduling grid. A server service
 * splits those entries into daily schedule detail rows, which the user then confirms or cancels
 * through background tasks. After most changes, a 28-day load calendar (two grid rows of 14 cells)
 * is rebuilt from the line's stored daily load plus the load of unconfirmed detail rows still on
 * screen. Network-control results for the selected orders are kept in one shared list and released
 * when the line changes, when the form closes and when orders leave the grid. Each detail row's
 * SureStatus flag ('0' unconfirmed, '1' confirmed) decides whether it can be edited, copied,
 * confirmed or cancelled, and how its quantities flow back into the scheduling grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.BizService.ServiceExpr;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MOScheduling;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.ENG;
using IxbeNo.MFG.ServiceHelper.PRD;
using static IxbeNo.Core.MFG.EnumConst.Enums;
using WorkCalData = IxbeNo.MFG.Common.BusinessEntity.ENG.WorkCalDataView.WorkCalData;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单排产
    /// </summary>
	[Description("生产订单排产")]
    public class MoScheduling : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 网控结果
        /// </summary>
        private List<NetworkCtrlResult> networkCtrlResults = null;

        /// <summary>
        /// 传入日历控件插件数据
        /// </summary>
        public MOScheduleCalData calData;

        private Kingdee.BOS.Core.Metadata.FormElement.FormBusinessService workCalendarCalcService = null;

        /// <summary>
        /// 日历表格列Key
        /// </summary>
        private Dictionary<int, string> keyDic;

        /// <summary>
        /// 初始化
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // Runs once before OnLoad. It simplifies the calendar grid's columns, registers a rule
            // so that a change to FPlanStartDatenew in the scheduling grid runs
            // CalcDateWithCalendar, and fills keyDic, which BindCalenda needs to place day values
            // into cells.
            base.OnInitialize(e);
            //日历表格简化所有列
            SetSimpleCol("FEntity");
            //计划开工日期改变时更新计划完工日期
            View.RuleContainer.AddPluginRule("FEntityScheduling", RaiseEventType.ValueChanged, CalcDateWithCalendar, "FPlanStartDatenew");
            // Index j is a cell position inside one calendar grid row, from 0 to 13, and keyDic[j]
            // is the field that receives that day. GetCalendarData always starts the window on a
            // Sunday (DayOfWeek 0), so position 0 and position 7 hold Sundays and each grid row
            // spans two full weeks.
            keyDic = new Dictionary<int, string>();
            keyDic.Add(0, "FSDay1");
            keyDic.Add(1, "FMDay1");
            keyDic.Add(2, "FTDay1");
            keyDic.Add(3, "FWDay1");
            keyDic.Add(4, "FThDay1");
            keyDic.Add(5, "FFDay1");
            keyDic.Add(6, "FSaDay1");
            keyDic.Add(7, "FSDay2");
            keyDic.Add(8, "FMDay2");
            keyDic.Add(9, "FTDay2");
            keyDic.Add(10, "FWDay2");
            keyDic.Add(11, "FThDay2");
            keyDic.Add(12, "FFDay2");
            keyDic.Add(13, "FSaDay2");
        }

        /// <summary>
        /// 窗口加载时
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            // calData must be created before BindCalenda runs, because GetCalendarData writes the
            // window start, window end and the 28 day entries into it. Passing false skips adding
            // the load of on-screen detail rows on this first draw.
            base.OnLoad(e);
            calData = new MOScheduleCalData();
            DateTime nowDate = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
            BindCalenda(nowDate, false);
        }

        /// <summary>
        /// 系统工具栏菜单点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                // Order selection needs organization, workshop and product line, so ValidatePush
                // stops here if any of them is missing.
                case "tbDraw":
                    if (!ValidatePush())
                    {
                        return;
                    }
                    // Before opening selection again, any order that holds a network-control
                    // result but no longer appears in the scheduling grid is released. Results for
                    // orders still in the grid stay in networkCtrlResults.
                    if (!ListUtils.IsEmpty(networkCtrlResults))
                    {
                        // MoId values are read as strings so they can be compared with
                        // NetworkCtrlResult.InterID, which is also a string.
                        List<string> schedulingEntrys = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduling").Select(x => x.GetDynamicObjectItemValue<string>("MoId")).ToList();
                        List<string> needlearControlIds = new List<string>();
                        needlearControlIds = networkCtrlResults.Where(x => !schedulingEntrys.Contains(Convert.ToString(x.InterID))).Select(x => x.InterID).ToList();
                        ClearNetWorkControl(needlearControlIds);
                    }
                    ShowMoListForm();
                    break;
                case "tbExit":
                    View.Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 表格工具栏菜单点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // The current row index is only used by the move-up and move-down cases.
            int rowIndex = this.Model.GetEntryCurrentRowIndex(e.ParentKey);
            switch (e.BarItemKey)
            {
                case "tbScheduling":
                    MoShelduleFun();
                    break;
                case "tbScheduleConfirm":
                    // When the deferral flag is set and some detail rows still carry a RowIdOld,
                    // the scheduled records those ids refer to are deleted first.
                    // DeleteScheduledData calls ScheduleConfirm itself when the deletion succeeds,
                    // so this case returns instead of confirming twice.
                    bool IsOrderDeferral = Model.DataObject.GetDynamicValue<bool>
                        ("IsOrderDeferral");
                    List<DynamicObject> detailEntryDatahaveOldRowId = Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>
                        ("EntityScheduleDetail").Where(x => !x.GetDynamicObjectItemValue<string>("RowIdOld").IsNullOrEmptyOrWhiteSpace()).ToList();
                    if (IsOrderDeferral && !ListUtils.IsEmpty(detailEntryDatahaveOldRowId))
                    {
                        DeleteScheduledData(detailEntryDatahaveOldRowId, IsOrderDeferral);
                        return;
                    }
                    ScheduleConfirm(IsOrderDeferral);
                    break;
                case "tbCancleSchedule":
                    // Cancelling confirmed detail rows runs a server task, so it only starts after
                    // the user answers Yes in the dialog.
                    View.ShowMessage
                        (
                        ResManager.LoadKDString("是否取消排产？", "0151515153530000012875", SubSystemType.MFG),
                        MessageBoxOptions.YesNo,
                        (result) =>
                        {
                            if (result == MessageBoxResult.Yes)
                            {
                                ScheduleCancel();
                            }
                        }
                        );
                    break;
                case "tbDeleteDetailEntry":
                    // The calendar is redrawn from its current window start with detail load
                    // included, so the load of the deleted unconfirmed rows disappears from the
                    // cells.
                    DeleteSelectRows();
                    BindCalenda(calData.CalStarDateTime, true);
                    break;
                case "tbCancleScheduleAll":
                    // Works like the detail-level cancel, but acts on rows selected in the
                    // scheduled tab.
                    View.ShowMessage
                        (
                        ResManager.LoadKDString("是否取消排产？", "0151515153530000012875", SubSystemType.MFG),
                        MessageBoxOptions.YesNo,
                        (result) =>
                        {
                            if (result == MessageBoxResult.Yes)
                            {
                                ScheduleCancelAll();
                            }
                        }
                        );
                    break;
                case "tbRefresh":
                    // Reloads the scheduled tab from the server for the current header product
                    // line.
                    BindScheduledTab();
                    break;
                case "tbMoveUp":
                    MoveUp(e.ParentKey, rowIndex);
                    break;
                case "tbMoveDown":
                    MoveDown(e.ParentKey, rowIndex);
                    break;
                case "tbDeleteIngEntry":
                    //生产进度表格工具栏[删除]
                    Entity moIngSchDetailEntity = View.BusinessInfo.GetEntity("FEntityScheduling");
                    // Works on the rows selected in the scheduling grid. Network control is
                    // released for their orders, and every schedule detail row that belongs to
                    // their order entries is removed. The scheduling rows themselves are not
                    // deleted in this case.
                    int[] selectRowIndexIng = View.GetControl<EntryGrid>("FEntityScheduling").GetSelectedRows();
                    if (selectRowIndexIng.Count() == 0)
                    {
                        return;
                    }
                    //执行删除操作
                    List<DynamicObject> selectDetailDataLstIng = new List<DynamicObject>();
                    foreach (var item in selectRowIndexIng)
                    {
                        // Selected indexes are resolved to data objects first, so the later steps
                        // work on objects rather than on indexes.
                        DynamicObject tmpCurEntry = View.Model.GetEntityDataObject(moIngSchDetailEntity, item);
                        if (!tmpCurEntry.IsNullOrEmptyOrWhiteSpace())
                        {
                            selectDetailDataLstIng.Add(tmpCurEntry);
                        }
                    }
                    if (ListUtils.IsEmpty(selectDetailDataLstIng))
                    {
                        return;
                    }
                    //清空当前选中分录对应生产订单的网控
                    List<string> moIdsLstIng = new List<string>();
                    List<long> moEntryIdsIng = new List<long>();
                    // Distinct MoId and MoEntryId lists are taken because several selected rows
                    // can share an order or an entry.
                    moIdsLstIng = selectDetailDataLstIng.Select(x => x.GetDynamicObjectItemValue<string>("MoId")).Distinct().ToList();
                    ClearNetWorkControl(moIdsLstIng);
                    moEntryIdsIng = selectDetailDataLstIng.Select(x => x.GetDynamicObjectItemValue<long>("MoEntryId")).Distinct().ToList();
                    DeleteDetailRelateInfo(moEntryIdsIng);
                    BindCalenda(calData.CalStarDateTime, true);
                    break;
                case "tbLock":
                    ScheduledDetailLock(true);
                    break;
                case "tbLockCancel":
                    ScheduledDetailLock(false);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 表格拷贝行后事件处理
        /// </summary>
        public override void AfterCopyRow(AfterCopyRowEventArgs e)
        {
            base.AfterCopyRow(e);
            // A copied detail row needs a fresh RowIdNew, because ScheduleConfirm builds a
            // dictionary keyed by RowIdNew and duplicate keys would break it. Its SureStatus is
            // reset to '0' so the copy counts as unconfirmed, stays editable and adds to the
            // calendar load.
            if (StringUtils.EqualsIgnoreCase(e.EntityKey, "FEntityScheduleDetail"))
            {
                string rowId = SequentialGuid.NewGuid().ToString();
                View.Model.SetValue("FRowIdNew", rowId, e.NewRow);
                View.Model.SetValue("FSureStatus", '0', e.NewRow);
            }
        }

        /// <summary>
        /// F7选择前事件处理：产线按组织和车间过滤
        /// </summary>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // The product line picker only offers lines of the chosen organization and workshop.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FProductLineHead"))
            {
                long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0L, null);
                long workShopId = MFGBillUtil.GetValue<long>(this.Model, "FWorkShopID", -1, 0L, null);
                // Both ids come back as 0 or less when the header fields are empty, and the picker
                // is cancelled in that case.
                if (prdOrgId <= 0 || workShopId <= 0)
                {
                    View.ShowMessage(ResManager.LoadKDString("请先录入车间和组织！", "0151515153530000012874", SubSystemType.MFG));
                    e.Cancel = true;
                }
                // For organization 100 and workshop 200 this gives "FUseOrgId = 100 AND
                // FWorkShopID = 200". It replaces an empty picker filter, or is joined to an
                // existing one with " AND ".
                string lineFilter = string.Format("FUseOrgId = {0} AND FWorkShopID = {1}", prdOrgId, workShopId);
                if (string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                {
                    e.ListFilterParameter.Filter = lineFilter;
                    return;
                }
                e.ListFilterParameter.Filter = e.ListFilterParameter.Filter + " AND " + lineFilter;
            }
        }

        /// <summary>
        /// 值改变事件处理
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Each case handles a header or detail field whose change must spread to other fields,
            // grids or the calendar.
            switch (e.Field.Key)
            {
                // A new product line makes the old schedule invalid. Both the scheduling grid and
                // the detail grid are emptied, the calendar and scheduled tab are reloaded for the
                // new line, and all network-control results held in networkCtrlResults are
                // committed.
                case "FProductLineHead":
                    {
                        long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0L, null);
                        long workShopId = MFGBillUtil.GetValue<long>(this.Model, "FWorkShopID", -1, 0L, null);
                        if (prdOrgId <= 0 || workShopId <= 0)
                        {
                            View.ShowMessage(ResManager.LoadKDString("请先录入车间和组织！", "0151515153530000012874", SubSystemType.MFG));
                            return;
                        }
                        if (e.NewValue == e.OldValue)
                        {
                            return;
                        }
                        ClearScheduleDetail("FEntityScheduling");
                        ClearScheduleDetail("FEntityScheduleDetail");
                        BindCalenda(calData.CalStarDateTime, true);
                        BindScheduledTab();
                        MFGCommonUtil.DoCommitNetworkCtrl(View.Context, networkCtrlResults);
                    }
                    break;
                // Keeps the scheduling row's totals equal to the sum of the unconfirmed detail
                // rows of the same order entry after one of their base quantities changes.
                case "FBaseScheduledQty2":
                    {
                        if (e.NewValue == e.OldValue)
                        {
                            return;
                        }
                        Entity detailEntity = View.BusinessInfo.GetEntity("FEntityScheduleDetail");
                        int detailRowIndex = View.Model.GetEntryCurrentRowIndex("FEntityScheduleDetail");
                        DynamicObject curDetailRow = View.Model.GetEntityDataObject(detailEntity, detailRowIndex);
                        // The current detail row's MoEntryId2 links it to the scheduling row whose
                        // MoEntryId has the same value.
                        long moEntryId = curDetailRow.GetDynamicObjectItemValue<long>("MoEntryId2");
                        List<DynamicObject> sameEntryRows = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduleDetail")
                            .Where(x => x.GetDynamicObjectItemValue<long>("MoEntryId2") == moEntryId && x.GetDynamicObjectItemValue<char>("SureStatus") == '0').ToList();
                        List<DynamicObject> schedulingEntrys = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduling").ToList();
                        if (ListUtils.IsEmpty(schedulingEntrys))
                        {
                            View.ShowMessage(ResManager.LoadKDString("更新排产表体排产数量字段失败,请检查排产表体数据是否为空！", "0151515153530000012881", SubSystemType.MFG));
                            return;
                        }
                        DynamicObject schedulingRow = schedulingEntrys.Where(x => x.GetDynamicObjectItemValue<long>("MoEntryId") == moEntryId).FirstOrDefault();
                        if (schedulingRow.IsNullOrEmptyOrWhiteSpace())
                        {
                            return;
                        }
                        // If entry 501 has unconfirmed detail rows with base quantities 30 and 20,
                        // the scheduling row gets BaseSchedulingQty 50. Confirmed rows ('1') are
                        // not part of the sum.
                        decimal baseScheduledSum = 0M;
                        decimal scheduledSum = 0M;
                        foreach (DynamicObject item in sameEntryRows)
                        {
                            baseScheduledSum += item.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0M);
                            scheduledSum += item.GetDynamicObjectItemValue<decimal>("ScheduledQty2", 0M);
                        }
                        schedulingRow["SchedulingQty"] = scheduledSum;
                        schedulingRow["BaseSchedulingQty"] = baseScheduledSum;
                        // Only the changed scheduling row is refreshed on screen, and then the
                        // calendar is redrawn with detail load so the new quantity shows in the
                        // day percentages.
                        View.UpdateView("FEntityScheduling", schedulingEntrys.IndexOf(schedulingRow));
                        BindCalenda(calData.CalStarDateTime, true);
                    }
                    break;
                case "FPlanStartDateC":
                    {
                        // Detail rows are scheduled per day, so the planned finish is set to the
                        // end of the same day as the new planned start.
                        Entity detailEntity = View.BusinessInfo.GetEntity("FEntityScheduleDetail");
                        int detailRowIndex = View.Model.GetEntryCurrentRowIndex("FEntityScheduleDetail");
                        DynamicObject curDetailRow = View.Model.GetEntityDataObject(detailEntity, detailRowIndex);
                        DateTime planStartDate = curDetailRow.GetDynamicObjectItemValue<DateTime>("PlanStartDateC");
                        curDetailRow["PlanFinishDateC"] = DateTimeFormatUtils.EndDateTimeOfDay(planStartDate);
                        View.UpdateView("FEntityScheduleDetail");
                        // SetFieldEnable runs again so the row's editable state stays in line with
                        // its SureStatus.
                        SetFieldEnable();
                        BindCalenda(calData.CalStarDateTime, true);
                    }
                    break;
                case "FPrdOrgId":
                    // The product line belongs to an organization and workshop, so changing the
                    // organization clears the workshop and the line, and changing the workshop
                    // clears the line.
                    View.Model.SetValue("FProductLineHead", null);
                    View.Model.SetValue("FWorkShopID", null);
                    break;
                case "FWorkShopID":
                    View.Model.SetValue("FProductLineHead", null);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 值更新前事件处理：排产日期校验
        /// </summary>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FPlanStartDateC":
                    {
                        DateTime nowBeginDay = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
                        if (e.Value.IsNullOrEmptyOrWhiteSpace())
                        {
                            e.Cancel = true;
                            return;
                        }
                        // Comparing with the start of today lets a value earlier on the same day
                        // pass, since only dates before today are refused.
                        if (Convert.ToDateTime(e.Value).CompareTo(nowBeginDay) < 0)
                        {
                            View.ShowMessage(ResManager.LoadKDString("排产日期不能小于当前日期!", "0151515153530000017219", SubSystemType.MFG));
                            e.Cancel = true;
                            return;
                        }
                        // Only the detail start date must also be a working day on the workshop's
                        // calendar, or on the organization's calendar when the workshop has none.
                        // The scheduling-grid start date skips this check.
                        StringBuilder sb = new StringBuilder();
                        if (!IsWorkDay(Convert.ToDateTime(e.Value), out sb))
                        {
                            View.ShowErrMessage(sb.ToString());
                            e.Cancel = true;
                        }
                    }
                    break;
                case "FPlanStartDatenew":
                    {
                        DateTime nowBeginDay = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
                        if (e.Value.IsNullOrEmptyOrWhiteSpace())
                        {
                            e.Cancel = true;
                            return;
                        }
                        if (Convert.ToDateTime(e.Value).CompareTo(nowBeginDay) < 0)
                        {
                            View.ShowMessage(ResManager.LoadKDString("排产日期不能小于当前日期!", "0151515153530000017219", SubSystemType.MFG));
                            e.Cancel = true;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 操作执行前事件处理
        /// </summary>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);

            // Exporting a grid needs the export permission item of this form. Without it,
            // ValidatePermission(e) shows a message and the operation is cancelled.
            if (e.Operation.FormOperation.IsEqualOperation("EntityExport") && !this.ValidatePermission(e))
            {
                e.Cancel = true;
            }
            // Copying detail rows is refused when the grid is empty or when any selected row is
            // already confirmed, so only unconfirmed plans can be copied.
            if (e.Operation.FormOperation.IsEqualOperation("CopyEntryRow"))
            {
                if (this.Model.GetEntryRowCount("FEntityScheduleDetail") == 0)
                {
                    e.Cancel = true;
                    return;
                }
                Entity moIngSchDetailEntity = View.BusinessInfo.GetEntity("FEntityScheduleDetail");
                int[] selectRowIndexIng = View.GetControl<EntryGrid>("FEntityScheduleDetail").GetSelectedRows();
                bool cancelCopy = false;
                foreach (var item in selectRowIndexIng)
                {
                    DynamicObject curDetailEntry = View.Model.GetEntityDataObject(moIngSchDetailEntity, item);
                    string Status = curDetailEntry.GetDynamicObjectItemValue<string>("SureStatus");
                    // SureStatus is read as a string here, where other code reads it as a char.
                    // Both readings compare against '1' or '0'.
                    if (Status.Equals("1"))
                    {
                        cancelCopy = true;
                        break;
                    }
                }
                if (cancelCopy)
                {
                    e.Cancel = true;
                    View.ShowErrMessage(ResManager.LoadKDString("请选择未确认的分录行进行复制！", "0151515153530000013099", SubSystemType.MFG));
                }
            }
        }
        /// <summary>
        /// Checks the permission item of the running operation on this form. The denial message
        /// uses the operation name for the user's locale.
        /// </summary>
        private bool ValidatePermission(BeforeDoOperationEventArgs e)
        {
            bool hasPermission = true;

            hasPermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(View, View.BillBusinessInfo.GetForm().Id, e.Operation.FormOperation.PermissionItemId);
            if (!hasPermission)
            {
                View.ShowMessage(string.Format(ResManager.LoadKDString("没有生产订单排产的{0}权限！", "0151515153530000012892", SubSystemType.MFG), e.Operation.FormOperation.OperationName[View.Context.UserLocale.LCID]));
                hasPermission = false;
            }
            return hasPermission;
        }

        /// <summary>
        /// 控件按钮点击事件处理
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // The arrows move the 28-day window by 14 days, which is one calendar grid row. If the
            // window starts on Sunday S, the left arrow redraws from S minus 14 days and
            // GetCalendarData snaps that date to its own Sunday.
            switch (e.Key.ToUpperInvariant())
            {
                case "FBTNLEFT":
                case "FBTNRIGHT":
                    DateTime currentDateNew;
                    if (StringUtils.EqualsIgnoreCase(e.Key, "FBTNLEFT"))
                    {
                        currentDateNew = calData.CalStarDateTime.AddDays(-14);
                    }
                    else
                    {
                        currentDateNew = calData.CalStarDateTime.AddDays(14);
                    }
                    BindCalenda(currentDateNew, true);
                    break;
            }
        }

        /// <summary>
        /// 关闭前释放网控
        /// </summary>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // Every network-control result still held is committed when the form closes.
            MFGCommonUtil.DoCommitNetworkCtrl(View.Context, networkCtrlResults);
        }

        /// <summary>
        /// 校验表头组织、车间、产线是否已录入
        /// </summary>
        /// <returns></returns>
        private bool ValidatePush()
        {
            // Header fields are checked in a fixed order, and only the first missing one is
            // reported.
            long prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId", -1, 0L, null);
            if (prdOrgId <= 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请先录入生产组织的内容！", "015078000002330", SubSystemType.MFG));
                return false;
            }
            long workShopId = MFGBillUtil.GetValue<long>(this.Model, "FWorkShopID", -1, 0L, null);
            if (workShopId <= 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请先录入生产车间的内容！", "0151515153530000012890", SubSystemType.MFG));
                return false;
            }
            long productLineId = MFGBillUtil.GetValue<long>(this.Model, "FProductLineHead", -1, 0L, null);
            if (productLineId <= 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请先录入表头产线的内容！", "0151515153530000012891", SubSystemType.MFG));
                return false;
            }
            return true;
        }

        /// <summary>
        /// 过滤生产订单资格界面
        /// </summary>
        /// <returns></returns>
        private string GetMoFilter()
        {
            //单据必须已审核、未作废、未暂停
            long porgId = this.Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id", -1);
            // The query keeps only standard-type production orders in the given document, cancel,
            // suspend and status values for the chosen organization and workshop, and then narrows
            // further with the conditions below.
            long shopId = this.Model.DataObject.GetDynamicValue<long>("WorkShopID_Id", -1);
            StringBuilder moSb = new StringBuilder();
            moSb.AppendLine(string.Format(" FProductType='1' AND FDocumentStatus = '{0}' AND FCancelStatus = 'A' AND FIsSuspend ='0' AND FStatus in ('{1}','{2}','{3}')   AND FPRDORGID = {4} AND FWorkShopID = {5} ",
                'C',
                2,
                4,
                3,
                porgId,
                shopId));
            // Leaves out order entries whose base quantity is already fully covered by the base
            // scheduled quantity summed per entry in T_PRD_MOSCHEDULEDETAIL. An entry with base
            // quantity 100 and 100 already scheduled is hidden, while one with 60 scheduled still
            // shows.
            moSb.AppendLine(" AND FTreeEntity_FEntryId NOT IN ");
            moSb.AppendLine(" (SELECT TMOE.FENTRYID FROM T_PRD_MOENTRY TMOE ");
            moSb.AppendLine(" LEFT JOIN (SELECT SUM(TMOD.FBASESCHEDULEDQTY) AS FBASESCHEDULEDQTY,TMOD.FMOENTRYID,TMOD.FID FROM T_PRD_MOSCHEDULEDETAIL TMOD ");
            moSb.AppendLine(" GROUP BY TMOD.FMOENTRYID,TMOD.FID )T ON T.FID=TMOE.FID AND T.FMOENTRYID=TMOE.FENTRYID ");
            moSb.AppendLine("  WHERE TMOE.FBASEUNITQTY<= ISNULL(T.FBASESCHEDULEDQTY,0))  ");
            // Orders currently under network control for this operation id are left out, so two
            // users cannot schedule the same order at once.
            List<string> strMoInterIdLst = MoBillSplitServiceHelper.GetMoNetworkCtrl(this.Context, "00505691-4363-a96d-11ea-1a3442bd7171");
            if (ListUtils.IsEmpty(strMoInterIdLst) == false)
            {
                // Single quotes inside ids are doubled before the ids are joined into the SQL
                // literal list, so "a'b" becomes 'a''b'. A null id becomes an empty string.
                moSb.AppendLine(string.Format(" AND FID NOT IN ('{0}')", string.Join("','", strMoInterIdLst.Select(x => (x ?? string.Empty).Replace("'", "''")))));
            }
            return moSb.ToString();
        }

        /// <summary>
        /// 校验是否有生产订单的查看权限
        /// </summary>
        /// <returns></returns>
        private bool ValidatePermission()
        {
            bool hasPermission = true;

            // Before the order picker opens, this checks a fixed permission item on the PRD_MO
            // form.
            hasPermission = MFGCommonUtil.AuthPermissionBeforeShowF7Form(View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!hasPermission)
            {
                View.ShowMessage(ResManager.LoadKDString("没有生产订单的“查看”权限！", "015078000018911", SubSystemType.MFG));
                hasPermission = false;
            }
            return hasPermission;
        }

        /// <summary>
        /// 选单界面
        /// </summary>
        private void ShowMoListForm()
        {
            if (!ValidatePermission())
            {
                return;
            }
            // Opens the PRD_MO list as a lookup limited by GetMoFilter and sorted by descending
            // bill number. The callback only continues when at least one row was returned.
            ListSelBillShowParameter sel = new ListSelBillShowParameter();
            sel.FormId = "PRD_MO";
            sel.ListFilterParameter = new ListRegularFilterParameter();

            //订单过滤
            sel.ListFilterParameter.Filter = this.GetMoFilter();
            sel.ListFilterParameter.OrderBy = "FBILLNO DESC ";
            sel.IsShowApproved = true;
            sel.IsLookUp = true;


            View.ShowForm(sel, result =>
            {
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection selectRows = (ListSelectedRowCollection)result.ReturnData;
                    //选单界面分录Id
                    List<string> strMoEntryIdLst = selectRows.GetEntryPrimaryKeyValues().ToList();
                    //选单界面未勾选明细分录时提示
                    if (ListUtils.IsEmpty(strMoEntryIdLst))
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("选单界面过滤请勾选明细！", "015078000036405", SubSystemType.MFG));
                        return;
                    }
                    // This order matters. The scheduling grid is filled, the scheduled tab is
                    // refreshed, old detail rows are cleared, and only then is the calendar drawn
                    // without detail load from the server's system date.
                    this.BindSchedulingTab(strMoEntryIdLst);
                    BindScheduledTab();
                    ClearScheduleDetail("FEntityScheduleDetail");
                    DateTime nowDate = DateTimeFormatUtils.BeginDateTimeOfDay(MFGServiceHelper.GetSysDate(this.Context));

                    BindCalenda(nowDate, false);

                    //网控结果保存到窗体变量里,后续作为参数传递
                    FormMetadata moMeta = (FormMetadata)MetaDataServiceHelper.Load(View.Context, "PRD_MO", true);

                    // The selection holds one row per entry, so the same order can appear several
                    // times. The dictionary keeps one bill number per order primary key for the
                    // network-control request.
                    Dictionary<object, string> billObjs2 = new Dictionary<object, string>();
                    foreach (ListSelectedRow item in selectRows)
                    {
                        if (!billObjs2.Keys.Contains(item.PrimaryKeyValue))
                        {
                            billObjs2.Add(item.PrimaryKeyValue, item.BillNo);
                        }
                    }
                    // Network control is started for every selected order under the PRD_MO
                    // operation MOScheduleingOp. The results are added to networkCtrlResults,
                    // which is created on first use, so they can be released later.
                    FormOperation moOp = moMeta.BusinessInfo.GetForm().GetOperation("MOScheduleingOp");

                    List<NetworkCtrlResult> mosNetworkCtrlResult = MFGServiceHelper.DoStartNetworkCtrlAll
                        (this.Context, moMeta.BusinessInfo, moOp, billObjs2);

                    if (!ListUtils.IsEmpty(mosNetworkCtrlResult))
                    {
                        if (this.networkCtrlResults == null)
                        {
                            this.networkCtrlResults = new List<NetworkCtrlResult>();
                        }
                        this.networkCtrlResults.AddRange(mosNetworkCtrlResult);
                    }
                }
            });
        }

        #region  打开激活这个FORM加载资源信息
        /// <summary>
        /// 绑定日历
        /// </summary>
        /// <param name="currentDate">排产开始时间</param>
        private void BindCalenda(DateTime currentDate, bool IsAccDetailDailyLoad)
        {

            // Rebuilds the calendar window and day loads for currentDate first. The grid rows are
            // then rebuilt from calData.
            GetCalendarData(currentDate);
            Entity entity = View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entityData = View.Model.GetEntityDataObject(entity);
            // All calendar grid rows are removed, so the loop below always recreates exactly two
            // rows.
            entityData.Clear();
            //累加排产明细中未确认数据的负荷
            Dictionary<DateTime, decimal> accAccNumDic = new Dictionary<DateTime, decimal>();
            // With IsAccDetailDailyLoad true, each unconfirmed detail row adds its load share to
            // its planned start day. Rows whose day falls outside the 28-day window are ignored.
            if (IsAccDetailDailyLoad)
            {
                Entity scheduleDetail = View.BusinessInfo.GetEntity("FEntityScheduleDetail");
                List<DynamicObject> nowSchDeDataLst = View.Model.GetEntityDataObject(scheduleDetail).Where(x => x.GetDynamicObjectItemValue<char>("SureStatus") == '0').ToList();
                if (!ListUtils.IsEmpty(nowSchDeDataLst))
                {
                    // The start-of-day date keys the day entries, so a detail row only matches
                    // when its PlanStartDateC has no time part.
                    Dictionary<DateTime, Tuple<DateTime, decimal, string>> headDateDic = calData.DateInfoForCalLst.ToDictionary(x => x.Item1);
                    DateTime curSchDeDate;
                    Tuple<DateTime, decimal, string> curHeadDateInfo = null;
                    foreach (var item in nowSchDeDataLst)
                    {
                        curSchDeDate = item.GetDynamicObjectItemValue<DateTime>("PlanStartDateC");
                        if (headDateDic.TryGetValue(curSchDeDate, out curHeadDateInfo))
                        {
                            if (accAccNumDic.Keys.Contains(curSchDeDate))
                            {
                                // A row's load share is its base scheduled quantity divided by the
                                // base daily output. For example, 500 divided by 1000 adds 0.5,
                                // which is 50 percent of one day, to that date.
                                accAccNumDic[curSchDeDate] += item.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2") / item.GetDynamicObjectItemValue<decimal>("BaseDailyOutPutQty2");
                            }
                            else
                            {
                                accAccNumDic[curSchDeDate] = item.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2") / item.GetDynamicObjectItemValue<decimal>("BaseDailyOutPutQty2");
                            }
                        }
                    }
                }
            }
            if (!ListUtils.IsEmpty(accAccNumDic))
            {
                // The day list is rebuilt instead of edited, because Tuple items are read-only.
                // Days that received detail load get a new total and a new label, and the others
                // are copied as they are.
                List<Tuple<DateTime, decimal, string>> newCaldateinfo = new List<Tuple<DateTime, decimal, string>>();
                foreach (var item in calData.DateInfoForCalLst)
                {
                    decimal dayAccNum = 0M;
                    if (accAccNumDic.TryGetValue(item.Item1, out dayAccNum))
                    {
                        StringBuilder showD = new StringBuilder();
                        showD.Append(item.Item1.Day);
                        showD.Append("      ");
                        // For a stored load of 0.45 plus detail load of 0.5, the label becomes the
                        // day number followed by "95.00%".
                        showD.Append(((item.Item2 + dayAccNum) * 100).ToString("F2"));
                        showD.Append("%");
                        newCaldateinfo.Add(new Tuple<DateTime, decimal, string>(item.Item1, item.Item2 + dayAccNum, showD.ToString()));
                    }
                    else
                    {
                        newCaldateinfo.Add(item);
                    }
                }
                calData.DateInfoForCalLst = newCaldateinfo;
            }
            Dictionary<string, string> calLodColerkeyDic = new Dictionary<string, string>();
            for (int i = 0; i < 2; i++)
            {
                // Two grid rows are created. Row i takes days i + cur + j, with cur 0 for the
                // first row and 13 for the second, so the rows show days 0 to 13 and 14 to 27.
                View.Model.CreateNewEntryRow(entity, i);
                int cur = 0;
                if (i == 1)
                {
                    cur = 13;
                }
                for (int j = 0; j < 14; j++)
                {
                    string ormKey = string.Empty;
                    if (keyDic.TryGetValue(j, out ormKey))
                    {
                        View.Model.SetValue(ormKey, calData.DateInfoForCalLst[i + cur + j].Item3, i);
                        // A load above 1 (over 100 percent) gets one background color. A load
                        // above 0.9 and up to 1 gets another. Lower loads keep the default color.
                        if (calData.DateInfoForCalLst[i + cur + j].Item2 > 1)
                        {
                            // The key is the field key, an underscore and the grid row, for
                            // example "FSDay1_0". SetCalendarEntityColer splits it at the
                            // underscore.
                            calLodColerkeyDic.Add(($"{ormKey}_{i}"), "#FFA07A");
                        }
                        else if (calData.DateInfoForCalLst[i + cur + j].Item2 <= 1 && calData.DateInfoForCalLst[i + cur + j].Item2 > Convert.ToDecimal(0.9))
                        {
                            calLodColerkeyDic.Add(($"{ormKey}_{i}"), "#7FFFD4");
                        }
                    }
                }
            }
            // The heading shows the year and month of the date that was passed in, not the Sunday
            // the window starts on.
            View.GetControl("FLabelDate").Text = string.Format(ResManager.LoadKDString
               ("{0}年{1}月", "0151515153530000012889", SubSystemType.MFG), currentDate.Year, currentDate.Month);
            View.UpdateView("FEntity");

            if (!ListUtils.IsEmpty(calLodColerkeyDic))
            {
                this.SetCalendarEntityColer(calLodColerkeyDic);
            }
        }

        /// <summary>
        /// 绑定排产明细页签
        /// </summary>
        /// <param name="strMoEntryIdLst"></param>
        private void BindSchedulingTab(List<string> strMoEntryIdLst)
        {
            // Loads the chosen order entries for the scheduling grid from the server, using the
            // header product line.
            Entity entity = View.BusinessInfo.GetEntity("FEntityScheduling");
            DynamicObjectCollection entityData = View.Model.GetEntityDataObject(entity);
            long materialPushGroup = this.Model.DataObject.GetDynamicValue<long>("ProductLineHead_Id", -1);
            //根据生产订单分录Id取数据
            IOperationResult queryResult = MoSchedulingServiceHelper.GetMoEInfo4SchedulingTab(strMoEntryIdLst, materialPushGroup, this.Context);
            if (!queryResult.IsSuccess)
            {
                FormUtils.ShowOperationResult(View, queryResult);
                return;
            }
            // Rows are sorted by planned start and then by order id, so the earliest work comes
            // first. MoShelduleFun sorts by the same start date.
            List<DynamicObject> moInfolst = queryResult.FuncResult as List<DynamicObject>;
            entityData.Clear();
            // The rows are added between BeginIniti and EndIniti, and the grid is refreshed only
            // once at the end.
            View.Model.BeginIniti();
            if (!ListUtils.IsEmpty(moInfolst))
            {
                List<DynamicObject> sortSchLst = moInfolst.OrderBy(o => o.GetDynamicObjectItemValue<DateTime>("PlanStartDatenew")).
                    ThenBy(o => o.GetDynamicObjectItemValue<long>("MoId")).ToList();
                foreach (DynamicObject item in sortSchLst)
                {
                    entityData.Add(item);
                }
            }
            View.Model.EndIniti();
            // Unit conversion and date adjustment run after the rows are in the model, because
            // both read the EntityScheduling collection directly.
            this.BaseQty2Qty();
            this.UpdateScheduleDate();

            EntryEntity entryEntity = View.BusinessInfo.GetEntryEntity("FEntityScheduling");
            this.MapingCustomerField(entryEntity, "FEntityScheduling");
            // Sequence numbers are reset to 1..n after sorting. CalcDateWithCalendar turns Seq
            // back into a row index, so Seq must match each row's position.
            ReSetSeq(entryEntity);
            View.UpdateView("FEntityScheduling");
        }

        /// <summary>
        /// 绑定已排产明细页签数据
        /// </summary>
        private void BindScheduledTab()
        {
            // Reloads all scheduled rows of the header product line from the server, sorted by
            // their planned start date.
            Entity entity = View.BusinessInfo.GetEntity("FEntityScheduled");
            DynamicObjectCollection entityData = View.Model.GetEntityDataObject(entity);
            long materialPushGroup = this.Model.DataObject.GetDynamicValue<long>("ProductLineHead_Id", -1); ;
            IOperationResult queryResult = MoSchedulingServiceHelper.GetMoEInfo4ScheduledTab(materialPushGroup, this.Context);
            if (!queryResult.IsSuccess)
            {
                FormUtils.ShowOperationResult(View, queryResult);
                return;
            }
            List<DynamicObject> moInfolst = queryResult.FuncResult as List<DynamicObject>;
            View.Model.BeginIniti();
            entityData.Clear();
            if (!ListUtils.IsEmpty(moInfolst))
            {
                List<DynamicObject> sortSchedLst = moInfolst.OrderBy(x => x.GetDynamicObjectItemValue<DateTime>("PlanStartDate1")).ToList();
                foreach (DynamicObject item in sortSchedLst)
                {
                    entityData.Add(item);
                }
            }
            View.Model.EndIniti();
            EntryEntity entryEntity = View.BusinessInfo.GetEntryEntity("FEntityScheduled");
            this.MapingCustomerField(entryEntity, "FEntityScheduled");
            ReSetSeq(entryEntity);
            View.UpdateView("FEntityScheduled");
        }

        /// <summary>
        /// 表格工具栏详情菜单[删除]按钮事件
        /// </summary>
        private void DeleteSelectRows()
        {
            // Deletes every selected detail row. Only the unconfirmed ones among them are first
            // subtracted from the scheduling grid's scheduling quantities.
            Entity scheduleDetail = View.BusinessInfo.GetEntity("FEntityScheduleDetail");
            List<DynamicObject> selectRowsLst = GetSelectRows("EntityScheduleDetail", "IsSelect");
            // Confirmed rows were already taken into the unscheduled quantity when they were
            // confirmed, so only unconfirmed rows change the scheduling totals here.
            List<DynamicObject> nowRowsLst = selectRowsLst.Where(x => x.GetDynamicObjectItemValue<char>("SureStatus") == '0').ToList();
            if (!ListUtils.IsEmpty(nowRowsLst))
            {
                //修改排产表体排产数量字段BaseSchedulingQty,SchedulingQty
                this.ReduceOrAddSchedulingQty(nowRowsLst, false, true);
            }
            foreach (var item in selectRowsLst)
            {
                // The index is looked up again for each row, because every deletion shifts the
                // rows after it.
                int nIndex = View.Model.GetRowIndex(scheduleDetail, item);
                View.Model.DeleteEntryRow("FEntityScheduleDetail", nIndex);
            }
            View.UpdateView("FEntityScheduleDetail");
            SetFieldEnable();
        }

        /// <summary>
        /// 删除与分录物料相关的数据
        /// </summary>
        /// <param name="selectMoEntryIds">选中明细分录ID</param>
        private void DeleteDetailRelateInfo(List<long> selectMoEntryIds)
        {
            // Removes every schedule detail row whose MoEntryId2 is in the given list. It returns
            // early when the grid or the match is empty.
            Entity scheduleDetail = View.BusinessInfo.GetEntity("FEntityScheduleDetail");
            List<DynamicObject> entityData = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduleDetail").ToList();
            if (ListUtils.IsEmpty(entityData))
            {
                return;
            }
            List<DynamicObject> relateToNoSchedQty = entityData.Where(x => selectMoEntryIds.Contains(x.GetDynamicObjectItemValue<long>("MoEntryId2"))).ToList();
            if (ListUtils.IsEmpty(relateToNoSchedQty))
            {
                return;
            }
            foreach (var item in relateToNoSchedQty)
            {
                int nIndex = View.Model.GetRowIndex(scheduleDetail, item);
                View.Model.DeleteEntryRow("FEntityScheduleDetail", nIndex);
            }
            View.UpdateView("FEntityScheduleDetail");
            SetFieldEnable();
        }

        /// <summary>
        /// 获取筛选行数据
        /// </summary>
        /// <param name="entityOrmKey">分录逻辑Key</param>
        /// <param name="fieldOrmKey">筛选字段Key</param>
        /// <returns>选中行数据</returns>
        private List<DynamicObject> GetSelectRows(string entityOrmKey, string fieldOrmKey)
        {
            // Returns the rows of an entity collection whose boolean field is true. A missing
            // value counts as false.
            DynamicObjectCollection dataObj = View.Model.DataObject[entityOrmKey] as DynamicObjectCollection;
            return dataObj.Where<DynamicObject>(p => p.GetDynamicObjectItemValue(fieldOrmKey, false)).ToList();
        }

        /// <summary>
        /// 添加或删除排产数量
        /// </summary>
        /// <param name="prcessData">待处理排产明细表体数据</param>
        /// <param name="IsProcessNoSchedQty">是否处理未排数量</param>
        /// <param name="IsReduce">增加或删除</param>
        private void ReduceOrAddSchedulingQty(List<DynamicObject> prcessData, bool IsProcessNoSchedQty, bool IsReduce)
        {
            //---开始修改排产表体上的排产数量字段
            List<DynamicObject> entrysScheduling = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduling").ToList(); ;
            // Adds or subtracts the base and stock quantities of the given detail rows, grouped by
            // order entry, on the matching scheduling rows. The unscheduled quantities change too
            // when IsProcessNoSchedQty is true.
            var tmpMoDetailInfoCol = prcessData.GroupBy(x => x.GetDynamicObjectItemValue<long>("MoEntryId2")).ToDictionary(x => x.Key);
            foreach (DynamicObject item in entrysScheduling)
            {
                IGrouping<long, DynamicObject> curOpRepGpDataLst = null;
                // Each scheduling row's current totals are read first, and all matching detail
                // rows of its entry are applied in one pass.
                decimal BaseNoSchedQty = item.GetDynamicObjectItemValue<decimal>("BaseNoSchedQty", 0M);
                decimal NoSchedQty = item.GetDynamicObjectItemValue<decimal>("NoSchedQty", 0M);
                decimal BaseSchedulingQty = item.GetDynamicObjectItemValue<decimal>("BaseSchedulingQty", 0M);
                decimal SchedulingQty = item.GetDynamicObjectItemValue<decimal>("SchedulingQty", 0M);
                if (tmpMoDetailInfoCol.TryGetValue(item.GetDynamicObjectItemValue<long>("MoEntryId"), out curOpRepGpDataLst))
                {
                    foreach (DynamicObject innerItemOne in curOpRepGpDataLst)
                    {
                        if (IsReduce)
                        {
                            if (IsProcessNoSchedQty)
                            {
                                BaseNoSchedQty -= innerItemOne.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0M);
                                NoSchedQty -= innerItemOne.GetDynamicObjectItemValue<decimal>("ScheduledQty2", 0M);
                            }
                            BaseSchedulingQty -= innerItemOne.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0M);
                            SchedulingQty -= innerItemOne.GetDynamicObjectItemValue<decimal>("ScheduledQty2", 0M);
                        }
                        else
                        {
                            if (IsProcessNoSchedQty)
                            {
                                BaseNoSchedQty += innerItemOne.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0M);
                                NoSchedQty += innerItemOne.GetDynamicObjectItemValue<decimal>("ScheduledQty2", 0M);
                            }
                            BaseSchedulingQty += innerItemOne.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0M);
                            SchedulingQty += innerItemOne.GetDynamicObjectItemValue<decimal>("ScheduledQty2", 0M);
                        }
                    }
                }
                // Each result is clamped at zero. With BaseSchedulingQty 40 and 50 subtracted, the
                // stored value becomes 0 instead of -10.
                BaseNoSchedQty = BaseNoSchedQty <= 0 ? 0 : BaseNoSchedQty;
                NoSchedQty = NoSchedQty <= 0 ? 0 : NoSchedQty;
                BaseSchedulingQty = BaseSchedulingQty <= 0 ? 0 : BaseSchedulingQty;
                SchedulingQty = SchedulingQty <= 0 ? 0 : SchedulingQty;
                // The unscheduled quantities are written back only when they were part of the
                // calculation. The scheduling quantities are always written.
                if (IsProcessNoSchedQty)
                {
                    item.SetDynamicObjectItemValue("BaseNoSchedQty", BaseNoSchedQty);
                    item.SetDynamicObjectItemValue("NoSchedQty", NoSchedQty);
                }
                item.SetDynamicObjectItemValue("SchedulingQty", SchedulingQty);
                item.SetDynamicObjectItemValue("BaseSchedulingQty", BaseSchedulingQty);
            }
            View.UpdateView("FEntityScheduling");
        }

        /// <summary>
        /// 释放指定生产订单的网控
        /// </summary>
        /// <param name="needlearControlIds">需要释放网控的MoId</param>
        private void ClearNetWorkControl(List<string> needlearControlIds)
        {
            // With nothing held, there is nothing to release.
            if (ListUtils.IsEmpty(networkCtrlResults))
            {
                return;
            }
            //清除相关单据网控
            List<NetworkCtrlResult> needClearControl = networkCtrlResults.Where(x => needlearControlIds.Contains(x.InterID)).ToList();
            // The matching results are committed and then removed from the shared list, so
            // BeforeClosed does not commit them a second time.
            MFGCommonUtil.DoCommitNetworkCtrl(View.Context, needClearControl);
            networkCtrlResults.RemoveAll((x) => needClearControl.Contains(x));
        }

        /// <summary>
        /// 子项上移
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="rowIndex"></param>
        private void MoveUp(string entityKey, int rowIndex)
        {
            // Moves a row up by deleting it and inserting the same data object one position
            // higher.
            EntryEntity entryEntity = View.BusinessInfo.GetEntryEntity(entityKey);
            DynamicObjectCollection entryDatas = View.Model.GetEntityDataObject(entryEntity);
            if (rowIndex < 0 || rowIndex >= entryDatas.Count)
            {
                return;
            }

            // The first row cannot move higher, and an index outside the grid does nothing.
            if (rowIndex == 0)
            {
                return;
            }
            // 取得当前行下标对应的数据行
            DynamicObject currentRow = entryDatas[rowIndex];
            // 删除原下标对应行
            View.Model.DeleteEntryRow(entityKey, rowIndex);
            // 在指定位置插入原行
            View.Model.CreateNewEntryRow(entryEntity, rowIndex - 1, currentRow);
            // For rowIndex 3, the moved row lands at index 2 and gets Seq 3, and the row it
            // replaced moves to index 3 and gets Seq 4.
            if (entryEntity.SeqDynamicProperty != null)
            {
                entryEntity.SeqDynamicProperty.SetValue(entryDatas[rowIndex - 1], rowIndex);
                entryEntity.SeqDynamicProperty.SetValue(entryDatas[rowIndex], rowIndex + 1);
            }
            // Focus follows the moved row, so pressing the button again keeps moving the same row.
            View.UpdateView("FSeq", rowIndex);
            View.SetEntityFocusRow(entityKey, rowIndex - 1);
        }

        /// <summary>
        /// 子项下移
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="rowIndex"></param>
        private void MoveDown(string entityKey, int rowIndex)
        {
            // Mirror of MoveUp. The last row cannot move lower, and an index outside the grid does
            // nothing.
            EntryEntity entryEntity = View.BusinessInfo.GetEntryEntity(entityKey);
            DynamicObjectCollection entryDatas = View.Model.GetEntityDataObject(entryEntity);

            if (rowIndex < 0 || rowIndex >= entryDatas.Count)
            {
                return;
            }

            if (rowIndex == entryDatas.Count - 1)
            {
                return;
            }

            // 取得当前行下标对应的数据行
            DynamicObject currentRow = entryDatas[rowIndex];
            // 删除原下标对应行
            View.Model.DeleteEntryRow(entityKey, rowIndex);
            // 在指定位置插入原行
            View.Model.CreateNewEntryRow(entryEntity, rowIndex + 1, currentRow);
            // For rowIndex 3, the moved row lands at index 4 and gets Seq 5, and the row it
            // replaced moves to index 3 and gets Seq 4.
            if (entryEntity.SeqDynamicProperty != null)
            {
                entryEntity.SeqDynamicProperty.SetValue(entryDatas[rowIndex], rowIndex + 1);
                entryEntity.SeqDynamicProperty.SetValue(entryDatas[rowIndex + 1], rowIndex + 2);
            }
            View.UpdateView("FSeq", rowIndex);
            View.SetEntityFocusRow(entityKey, rowIndex + 1);
        }


        #endregion

        #region 日期排产
        /// <summary>
        /// 根据工作日历由计划开工日期计算计划完工日期
        /// </summary>
        private void CalcDateWithCalendar(BOSActionExecuteContext ruleContext)
        {
            // 加载依赖服务
            FormBusinessService service = MFGFormBusinessUtil.CreateDateCalcWithWorkCalService(this.Context,
                new DateCalcByCalendarExpr
                {
                    DstDateFieldKey = "FPlanFinishDateNew", //计划完工
                    SrcDateFieldKey = "FPlanStartDatenew", //计划开工
                    IsForwardCalc = true, //正向
                    CalRefIdFieldKey = "FWorkShopID", //生产车间
                    CalRefIdFieldType = Enu_CalendarOwnerLayerType.KdDepart,
                    MainOrgFieldKey = "FPrdOrgId", //生产组织
                    MaterialFieldKey = "FMaterialId", //产品编码
                    BaseQtyFieldKey = "FBasePlanQty"	//计划生产基本数量
                });
            // The work-calendar date service is built per call and computes FPlanFinishDateNew
            // forward from FPlanStartDatenew, using the workshop's calendar, organization,
            // material and base plan quantity of the row.
            Entity entity = this.View.BusinessInfo.GetEntryEntity("FEntityScheduling");
            DynamicProperty property = entity.SeqDynamicProperty;
            foreach (object element in ruleContext.DataEntities)
            {
                if (element is DynamicObject)
                {
                    DynamicObject rowData = element as DynamicObject;
                    int index = -1;
                    if (property != null)
                    {
                        // Seq is one-based, so Seq minus 1 gives the row index. This only holds
                        // while ReSetSeq keeps Seq equal to position plus one. If the entity has
                        // no Seq property, -1 is passed.
                        index = property.GetValue<int>(rowData) - 1;
                    }
                    // 调用服务
                    FormBusinessServiceUtil.InvokeService(
                        ruleContext.View, ruleContext.RaiseEventSources,
                        service, "FEntityScheduling", element as DynamicObject, index);
                }
            }
        }

        #endregion

        #region 物料按钮操作：排产，排产确认
        /// <summary>
        /// 排产按钮
        /// </summary>
        private void MoShelduleFun()
        {
            // Scheduling needs the full header, so a missing organization, workshop or line stops
            // here.
            if (!ValidatePush())
            {
                return;
            }
            // Only entries with a positive base scheduling quantity and a positive base daily
            // output can be scheduled, and they are sorted by planned start.
            List<DynamicObject> schedulingEntrys = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduling")
                .Where(x => x.GetDynamicObjectItemValue<decimal>("BaseSchedulingQty") > 0 && x.GetDynamicObjectItemValue<decimal>("BaseDailyOutPutQty") > 0).
                OrderBy(x => x.GetDynamicObjectItemValue<DateTime>("PlanStartDatenew")).ToList();
            if (ListUtils.IsEmpty(schedulingEntrys))
            {
                View.ShowMessage(ResManager.LoadKDString("请确认排产表体数据对应的日产量已维护并且[排产数量]>0", "0151515153530000012882", SubSystemType.MFG));
                return;
            }
            // The earliest planned start becomes both the scheduling start date and the first day
            // of the daily-load query.
            DateTime minDate = schedulingEntrys.FirstOrDefault().GetDynamicObjectItemValue<DateTime>("PlanStartDatenew");
            //获取相关单据属性
            long workShopId = Model.DataObject.GetDynamicValue<long>("WorkShopID_Id", -1);
            long materialPushGroup = Model.DataObject.GetDynamicValue<long>("ProductLineHead_Id", -1);
            long prdOrgId = Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id", -1);
            bool IsOrderDeferral = Model.DataObject.GetDynamicValue<bool>("IsOrderDeferral", false);

            List<DynamicObject> scheduleDetailEntry = new List<DynamicObject>();
            Entity scheduleDetailEntryEntity = View.BusinessInfo.GetEntity("FEntityScheduleDetail");
            DynamicObjectCollection scheduleDetailEntryCol = View.Model.GetEntityDataObject(scheduleDetailEntryEntity);
            //产线日负荷Dic
            Dictionary<string, IGrouping<string, DynamicObject>> dailyLoadDic = GetDailyLoad(minDate, materialPushGroup);

            // BaseRemainQty is filled with the full base scheduling quantity, so the service
            // starts each entry with its whole amount still to place.
            foreach (DynamicObject item in schedulingEntrys)
            {
                item.SetDynamicObjectItemValue("BaseRemainQty", item.GetDynamicObjectItemValue<decimal>("BaseSchedulingQty", 0M));
            }
            // Everything the server needs is passed in one option object: start date, detail
            // entity, entries, workshop, organization, deferral flag, existing daily loads and
            // product line.
            MoSchedulingOption scheduleOption = new MoSchedulingOption
            {
                eDateTime = minDate,
                scheduleDetailEntity = scheduleDetailEntryEntity,
                schedulingEntrys = schedulingEntrys,
                workShopId = workShopId,
                prdOrgId = prdOrgId,
                IsOrderDeferral = IsOrderDeferral,
                dailyLoadDic = dailyLoadDic,
                productLine = materialPushGroup
            };
            IOperationResult moScheduleResult = MoSchedulingServiceHelper.DoMoScheduling(scheduleOption, this.Context);
            if (!moScheduleResult.IsSuccess)
            {
                FormUtils.ShowOperationResult(View, moScheduleResult);
                return;
            }
            // On success the returned rows replace the whole detail grid, including any
            // unconfirmed rows from an earlier run.
            scheduleDetailEntry = moScheduleResult.FuncResult as List<DynamicObject>;
            scheduleDetailEntryCol.Clear();
            //刷新已排产明细
            BindScheduledTab();
            // Rows whose base scheduled quantity is not above 1E-11 are dropped, so leftover or
            // zero amounts do not become detail rows.
            scheduleDetailEntry = scheduleDetailEntry.Where(x => x.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0M) > Convert.ToDecimal(1E-11)).ToList();
            foreach (DynamicObject item in scheduleDetailEntry)
            {
                // Each new row is stamped with the header product line.
                item.SetDynamicObjectItemValue("ProductLineId2_Id", materialPushGroup);
                scheduleDetailEntryCol.Add(item);
            }
            // Reference objects such as material and unit are loaded for the new rows before field
            // mapping reads them.
            DBServiceHelper.LoadReferenceObject(View.Context, scheduleDetailEntryCol.ToArray(), scheduleDetailEntryEntity.DynamicObjectType, false);
            EntryEntity entryEntity = View.BusinessInfo.GetEntryEntity("FEntityScheduleDetail");
            this.MapingCustomerField(entryEntity, "FEntityScheduleDetail");
            ReSetSeq(entryEntity);
            View.UpdateView("FEntityScheduleDetail");
            //缺料：排产明细表体的行不可勾选
            if (IsOrderDeferral)
            {
                // When the deferral flag is set, the new detail rows cannot be selected, so they
                // cannot be picked for confirmation or deletion.
                if (!ListUtils.IsEmpty(scheduleDetailEntryCol))
                {
                    IsDeferralSetIsSelectEnable(scheduleDetailEntryCol);
                }
            }
            // The calendar is redrawn including detail load, so the new unconfirmed plan shows in
            // the daily percentages.
            BindCalenda(calData.CalStarDateTime, true);
        }

        /// <summary>
        /// 排产确认
        /// </summary>
        private void ScheduleConfirm(bool IsOrderDeferral)
        {
            List<DynamicObject> selectRowsLst = GetSelectRows("EntityScheduleDetail", "IsSelect");
            // Only selected rows that are unconfirmed and have a base quantity above 1E-11 are
            // confirmed.
            List<DynamicObject> notConfirmRows = selectRowsLst.Where(x => x.GetDynamicObjectItemValue<char>("SureStatus") == '0' && x.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0M) > Convert.ToDecimal(1E-11)).ToList();
            Dictionary<long, IGrouping<long, DynamicObject>> doScheduleDict = null;
            if (ListUtils.IsEmpty(notConfirmRows))
            {
                View.ShowMessage(ResManager.LoadKDString("请选择未确认状态且[排产数量]>0的数据进行排产确认！", "0151515153530000012885", SubSystemType.MFG));
                return;
            }

            // Without the deferral flag, the summed base quantity per order entry must not exceed
            // that entry's unscheduled base quantity. Every entry that breaks this rule is listed,
            // and nothing is confirmed.
            if (!IsOrderDeferral)
            {
                //检查排产数量之和是否超过未排数量
                List<Tuple<long, string, int>> errRependPrdMRPI = IsSumSQtyMoreThanNoSQty(notConfirmRows);
                int retLen = errRependPrdMRPI.Count();
                if (retLen > 0)
                {
                    OperateResultCollection errs = new OperateResultCollection();
                    for (int i = 0; i < retLen; i++)
                    {
                        errs.Add(new OperateResult
                        {
                            Message = string.Format(ResManager.LoadKDString("生产订单排产表体-生产订单[{0}]行号[{1}]所对应的排产数量之和>该条分录的未排数量,请修改！",
                            "0151515153530000012886", SubSystemType.MFG), errRependPrdMRPI[i].Item2, errRependPrdMRPI[i].Item3),
                            MessageType = MessageType.FatalError,
                            Name = ResManager.LoadKDString("生产订单排产", "0151515153530000012887", SubSystemType.MFG),
                            PKValue = errRependPrdMRPI[i].Item1,
                            RowIndex = 0,
                            SuccessStatus = false
                        });

                    }
                    View.ShowOperateResult(errs, "BOS_BatchTips");
                    return;
                }
            }

            //同一分录同一日期的数据合并
            List<DynamicObject> allDataByGroup = new List<DynamicObject>();
            // Rows of the same order entry on the same day are merged into one record. The first
            // row keeps its place and later rows add their quantities to it.
            foreach (DynamicObject item in notConfirmRows)
            {
                if (ListUtils.IsEmpty(allDataByGroup))
                {
                    allDataByGroup.Add(item);
                }
                else
                {
                    // The lookup dictionary is rebuilt on every pass from the current merged list,
                    // which never holds two rows with the same key.
                    Dictionary<string, DynamicObject> containData = allDataByGroup.ToDictionary(x => ((x.GetDynamicObjectItemValue<long>("MoEntryId2") + 95).ToString() + x.GetDynamicObjectItemValue<DateTime>("PlanStartDateC").ToString()));
                    DynamicObject subItemCur = null;
                    // The key is built the same way as the dictionary key: the entry id plus the
                    // same offset, then the date text. This keeps lookups consistent.
                    string mapKeyCur = item.GetDynamicObjectItemValue<long>("MoEntryId2") + 95 + (item.GetDynamicObjectItemValue<DateTime>("PlanStartDateC").ToString());
                    if (containData.TryGetValue(mapKeyCur, out subItemCur))
                    {
                        // A row from the selection is cloned before its quantities are added up,
                        // so the on-screen detail row is not changed until the server confirms.
                        allDataByGroup.Remove(subItemCur);
                        if (notConfirmRows.Contains(subItemCur))
                        {
                            subItemCur = (DynamicObject)OrmUtils.Clone(subItemCur, false, false);
                        }
                        // If any merged row is locked, the merged record is locked.
                        if (!subItemCur.GetDynamicObjectItemValue<bool>("IsLocked"))
                        {
                            subItemCur.SetDynamicObjectItemValue("IsLocked", item.GetDynamicObjectItemValue<bool>("IsLocked"));
                        }
                        // Both the base and the stock quantities are summed. The merged record
                        // keeps the first row's RowIdNew.
                        subItemCur.SetDynamicObjectItemValue("BaseScheduledQty2", subItemCur.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2") + item.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2"));
                        subItemCur.SetDynamicObjectItemValue("ScheduledQty2", subItemCur.GetDynamicObjectItemValue<decimal>("ScheduledQty2") + item.GetDynamicObjectItemValue<decimal>("ScheduledQty2"));
                        allDataByGroup.Add(subItemCur);
                    }
                    else
                    {
                        allDataByGroup.Add(item);
                    }
                }
            }
            // Merged records are grouped by order id, because the server task confirms order by
            // order.
            doScheduleDict = allDataByGroup.GroupBy(o => o.GetDynamicObjectItemValue<long>("MoId2")).ToDictionary(x => x.Key);
            TaskProxyItem confirmTask = new TaskProxyItem();
            // The task receives the context, the grouped records and its own task id, and runs
            // MoSchedulingService.ScheduleConform while the loading form polls progress every
            // interval.
            List<object> lst = new List<object> { this.Context, doScheduleDict, confirmTask.TaskId };
            confirmTask.Parameters = lst.ToArray();
            confirmTask.ClassName = "IxbeNo.MFG.PRD.App.Core.MoScheduling.MoSchedulingService,IxbeNo.MFG.PRD.App.Core";
            confirmTask.MethodName = "ScheduleConform";
            confirmTask.ProgressQueryInterval = 1;
            confirmTask.Title = ResManager.LoadKDString("生产订单排产-[排产确认]操作", "0151515153530000012888", SubSystemType.MFG);

            // Runs when the background task ends. Validation errors and results are shown in one
            // batch dialog, and then the screen is updated only for orders that succeeded.
            FormUtils.ShowLoadingForm(View, confirmTask, null, true, (op) =>
            {
                // Maps order ids to order numbers for the error texts.
                Dictionary<long, string> billNosDic = selectRowsLst.DistinctBy(x => x.GetDynamicObjectItemValue<long>("MoId2")).ToDictionary(x => x.GetDynamicObjectItemValue<long>("MoId2"), x => x.GetDynamicObjectItemValue<string>("MONumber2"));
                OperateResultCollection operateResultCollection = new OperateResultCollection();
                // Error texts name the order by its bill number, looked up through its id. If the
                // id is not found, the number is left empty.
                foreach (ValidationErrorInfo msg in op.ValidationErrors)
                {
                    string billNoIdVal = string.Empty;
                    billNosDic.TryGetValue(Convert.ToInt64(msg.BillPKID), out billNoIdVal);
                    operateResultCollection.Add(new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}", "0151515153530000012879", SubSystemType.MFG), billNoIdVal, msg.Message),
                        MessageType = MessageType.FatalError,
                        Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                        PKValue = msg.BillPKID,
                        RowIndex = 0,
                        SuccessStatus = false
                    });
                }
                foreach (OperateResult opInfo in op.OperateResult)
                {
                    operateResultCollection.Add(new OperateResult
                    {
                        Message = opInfo.Message,
                        MessageType = MessageType.Normal,
                        Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                        PKValue = opInfo.PKValue,
                        RowIndex = 0,
                        SuccessStatus = true
                    });
                }
                if (!ListUtils.IsEmpty(operateResultCollection))
                {
                    View.ShowOperateResult(operateResultCollection, "BOS_BatchTips");
                }
                // Ids of orders that saved successfully are collected before the result lists are
                // cleared, because they decide which rows are updated.
                List<long> needControlMoIds = op.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
                op.OperateResult.Clear();
                op.ValidationErrors.Clear();
                if (ListUtils.IsEmpty(needControlMoIds))
                {
                    return;
                }
                //更新排产表体的排产数量
                List<DynamicObject> entrysOrderNeedUpdate = notConfirmRows.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId2"))).ToList();
                // Rows whose RowIdNew is not among the merged records were absorbed into another
                // row. They are deleted from the grid, and the surviving rows take the merged
                // totals.
                List<string> allCanSaveRowIds = allDataByGroup.Select(x => x.GetDynamicObjectItemValue<string>("RowIdNew")).ToList();
                //找出同一行被合并掉的RowIdNew,删除这些RowIdNew在排产表体的分录
                List<string> needDealRowIds = new List<string>();
                needDealRowIds = entrysOrderNeedUpdate.Where(x => !allCanSaveRowIds.Contains(x.GetDynamicObjectItemValue<string>("RowIdNew"))).Select(x => x.GetDynamicObjectItemValue<string>("RowIdNew")).ToList();
                //移除被合并掉的行
                entrysOrderNeedUpdate.RemoveAll(x => !allCanSaveRowIds.Contains(x.GetDynamicObjectItemValue<string>("RowIdNew")));
                // Merged records are keyed by RowIdNew, which is why copied rows get a fresh
                // RowIdNew in AfterCopyRow.
                Dictionary<string, DynamicObject> doMapMerge = allDataByGroup.ToDictionary(x => x.GetDynamicObjectItemValue<string>("RowIdNew"));
                foreach (var item in entrysOrderNeedUpdate)
                {
                    DynamicObject doTarget = null;
                    // If two rows of 30 and 20 for the same entry and day were merged, the
                    // surviving row now shows 50 and the row that held 20 is deleted.
                    if (doMapMerge.TryGetValue(item.GetDynamicObjectItemValue<string>("RowIdNew"), out doTarget))
                    {
                        item.SetDynamicObjectItemValue("BaseScheduledQty2", doTarget.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2"));
                        item.SetDynamicObjectItemValue("ScheduledQty2", doTarget.GetDynamicObjectItemValue<decimal>("ScheduledQty2"));
                        item.SetDynamicObjectItemValue("IsLocked", doTarget.GetDynamicObjectItemValue<bool>("IsLocked"));
                    }
                }
                if (!ListUtils.IsEmpty(needDealRowIds))
                {
                    //删除在排产表体已保存的分录，如果相同日期排产相同产品
                    RemoveReScheduledWithSameDate(needDealRowIds);
                }
                // The calendar is drawn without detail load, because the confirmed quantities are
                // now part of the line's stored daily load on the server.
                BindCalenda(calData.CalStarDateTime, false);
                // Confirmed rows get status '1' and are deselected, and SetFieldEnable then locks
                // their quantity and date fields.
                entrysOrderNeedUpdate.ForEach(x =>
                {
                    x.SetDynamicObjectItemValue("SureStatus", '1');
                });
                entrysOrderNeedUpdate.ForEach(x =>
                {
                    x.SetDynamicObjectItemValue("IsSelect", false);
                });
                View.UpdateView("FEntityScheduleDetail");
                SetFieldEnable();
                // Confirmed quantities are subtracted from both the scheduling and the unscheduled
                // totals of their entries.
                ReduceOrAddSchedulingQty(entrysOrderNeedUpdate, true, true);
            });
        }

        /// <summary>
        /// 取消排产
        /// </summary>
        private void ScheduleCancel()
        {
            // Only selected rows in status '1' can be cancelled. They are grouped by order id for
            // the server task.
            List<DynamicObject> selectRowsLst = GetSelectRows("EntityScheduleDetail", "IsSelect");
            List<DynamicObject> selectConfirmRows = selectRowsLst.Where(x => x.GetDynamicObjectItemValue<char>("SureStatus") == '1').ToList();
            if (ListUtils.IsEmpty(selectConfirmRows))
            {
                View.ShowMessage(ResManager.LoadKDString("至少选择一行已确认状态的分录进行取消排产！", "0151515153530000012883", SubSystemType.MFG));
                return;
            }
            Dictionary<long, IGrouping<long, DynamicObject>> doCancelDict = selectConfirmRows.GroupBy(x => x.GetDynamicObjectItemValue<long>("MoId2")).ToDictionary(x => x.Key);

            TaskProxyItem cancelTask = new TaskProxyItem();
            // Calls the same server method as ScheduleCancelAll. The only difference is the
            // boolean argument, false here, and the grouped rows come from the detail grid.
            List<object> lst = new List<object> { this.Context, doCancelDict, cancelTask.TaskId, false, "" };
            cancelTask.Parameters = lst.ToArray();
            cancelTask.ClassName = "IxbeNo.MFG.PRD.App.Core.MoScheduling.MoSchedulingService,IxbeNo.MFG.PRD.App.Core";
            cancelTask.MethodName = "ScheduleCancel";
            cancelTask.ProgressQueryInterval = 1;
            cancelTask.Title = ResManager.LoadKDString("生产订单排产明细表体-[取消排产]操作", "0151515153530000012878", SubSystemType.MFG);

            FormUtils.ShowLoadingForm(View, cancelTask, null, true, (op) =>
            {
                Dictionary<long, string> billNosDic = selectRowsLst.DistinctBy(x => x.GetDynamicObjectItemValue<long>("MoId2")).ToDictionary(x => x.GetDynamicObjectItemValue<long>("MoId2"), x => x.GetDynamicObjectItemValue<string>("MONumber2"));
                OperateResultCollection operateResultCollection = new OperateResultCollection();
                foreach (ValidationErrorInfo msg in op.ValidationErrors)
                {
                    string billNoIdVal = string.Empty;
                    billNosDic.TryGetValue(Convert.ToInt64(msg.BillPKID), out billNoIdVal);
                    operateResultCollection.Add(new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}", "0151515153530000012879", SubSystemType.MFG), billNoIdVal, msg.Message),
                        MessageType = MessageType.FatalError,
                        Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                        PKValue = msg.BillPKID,
                        RowIndex = 0,
                        SuccessStatus = false
                    });
                }
                foreach (OperateResult opInfo in op.OperateResult)
                {
                    operateResultCollection.Add(new OperateResult
                    {
                        Message = opInfo.Message,
                        MessageType = MessageType.Normal,
                        Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                        PKValue = opInfo.PKValue,
                        RowIndex = 0,
                        SuccessStatus = true
                    });
                }
                if (!ListUtils.IsEmpty(operateResultCollection))
                {
                    View.ShowOperateResult(operateResultCollection, "BOS_BatchTips");
                }
                // Only orders whose cancel succeeded go back to status '0'.
                List<long> needControlMoIds = op.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
                op.OperateResult.Clear();
                op.ValidationErrors.Clear();
                if (ListUtils.IsEmpty(needControlMoIds))
                {
                    return;
                }
                //已取消成功的生产订单对应的明细行
                List<DynamicObject> entrysOrderNeedUpdate = selectConfirmRows.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId2"))).ToList();
                // The calendar is drawn without detail load after the server cancel, so it shows
                // the stored load from the server.
                BindCalenda(calData.CalStarDateTime, false);
                entrysOrderNeedUpdate.ForEach(x =>
                {
                    x.SetDynamicObjectItemValue("SureStatus", '0');
                });
                View.UpdateView("FEntityScheduleDetail");
                SetFieldEnable();
                // Cancelled quantities are added back to both the scheduling and the unscheduled
                // totals, the reverse of what ScheduleConfirm does.
                ReduceOrAddSchedulingQty(entrysOrderNeedUpdate, true, false);
            });
        }

        /// <summary>
        /// 取消所有排产
        /// </summary>
        private void ScheduleCancelAll()
        {
            // Works on the scheduled tab, which uses IsSelect1, MoId1 and MONumber1 instead of the
            // detail grid's fields.
            List<DynamicObject> selectRowsLst = GetSelectRows("EntityScheduled", "IsSelect1");
            if (ListUtils.IsEmpty(selectRowsLst))
            {
                View.ShowMessage(ResManager.LoadKDString("至少选择一行已排产明细分录进行取消排产！", "0151515153530000012877", SubSystemType.MFG));
                return;
            }
            Dictionary<long, IGrouping<long, DynamicObject>> doCancelDict = selectRowsLst.GroupBy(x => x.GetDynamicObjectItemValue<long>("MoId1")).ToDictionary(x => x.Key);
            TaskProxyItem cancelScheduledTask = new TaskProxyItem();
            // Same server method as ScheduleCancel, with the boolean argument set to true.
            List<object> lst = new List<object> { this.Context, doCancelDict, cancelScheduledTask.TaskId, true, "" };
            cancelScheduledTask.Parameters = lst.ToArray();
            cancelScheduledTask.ClassName = "IxbeNo.MFG.PRD.App.Core.MoScheduling.MoSchedulingService,IxbeNo.MFG.PRD.App.Core";
            cancelScheduledTask.MethodName = "ScheduleCancel";
            cancelScheduledTask.ProgressQueryInterval = 1;
            cancelScheduledTask.Title = ResManager.LoadKDString("生产订单排产已排明细表体-[取消排产]操作", "0151515153530000012884", SubSystemType.MFG);

            FormUtils.ShowLoadingForm(View, cancelScheduledTask, null, true, (op) =>
            {
                Dictionary<long, string> billNosDic = selectRowsLst.DistinctBy(x => x.GetDynamicObjectItemValue<long>("MoId1")).ToDictionary(x => x.GetDynamicObjectItemValue<long>("MoId1"), x => x.GetDynamicObjectItemValue<string>("MONumber1"));
                OperateResultCollection operateResultCollection = new OperateResultCollection();
                foreach (ValidationErrorInfo msg in op.ValidationErrors)
                {
                    string billNoIdVal = string.Empty;
                    billNosDic.TryGetValue(Convert.ToInt64(msg.BillPKID), out billNoIdVal);
                    operateResultCollection.Add(new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}", "0151515153530000012879", SubSystemType.MFG), billNoIdVal, msg.Message),
                        MessageType = MessageType.FatalError,
                        Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                        PKValue = msg.BillPKID,
                        RowIndex = 0,
                        SuccessStatus = false
                    });
                }
                foreach (OperateResult opInfo in op.OperateResult)
                {
                    operateResultCollection.Add(new OperateResult
                    {
                        Message = opInfo.Message,
                        MessageType = MessageType.Normal,
                        Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", SubSystemType.MFG),
                        PKValue = opInfo.PKValue,
                        RowIndex = 0,
                        SuccessStatus = true
                    });
                }
                if (!ListUtils.IsEmpty(operateResultCollection))
                {
                    View.ShowOperateResult(operateResultCollection, "BOS_BatchTips");
                }
                List<long> needControlMoIds = op.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
                op.OperateResult.Clear();
                op.ValidationErrors.Clear();
                if (ListUtils.IsEmpty(needControlMoIds))
                {
                    return;
                }
                // Rows of orders cancelled successfully are deleted from the scheduled tab. The
                // rows of failed orders stay.
                List<DynamicObject> entrysWithControl = selectRowsLst.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId1"))).ToList();
                BindCalenda(calData.CalStarDateTime, false);
                Entity scheduDetailEntity = View.BusinessInfo.GetEntity("FEntityScheduled");
                foreach (DynamicObject item in entrysWithControl)
                {
                    // The index is looked up again for each row, because every deletion shifts the
                    // rows after it.
                    int nIndex = View.Model.GetRowIndex(scheduDetailEntity, item);
                    View.Model.DeleteEntryRow("FEntityScheduled", nIndex);
                }
                View.UpdateView("FEntityScheduled");
            });
        }

        #endregion

        #region 日期控件取数
        /// <summary>
        /// 获取日期控件数据
        /// </summary>
        /// <param name="planStarDateCur">排产开始时间</param>
        private void GetCalendarData(DateTime planStarDateCur)
        {
            // Without a product line there is no daily-load query, and every day shows 0.00%.
            long productLineId = this.Model.DataObject.GetDynamicValue<long>("ProductLineHead_Id", -1);
            // The window starts on the Sunday on or before the given date. For a Wednesday,
            // DayOfWeek is 3, so the start moves back three days and the end is the given date
            // plus 24 days, 28 days in all.
            int curWeekDis = (int)planStarDateCur.DayOfWeek;
            Dictionary<string, IGrouping<string, DynamicObject>> accAccNumDic = new Dictionary<string, IGrouping<string, DynamicObject>>();
            DateTime currentDateNew = planStarDateCur.AddDays(-curWeekDis);
            //calendar控件数据源
            if (productLineId > 0)
            {
                //本产线的所有生产订单的日负荷
                accAccNumDic = this.GetDailyLoad(currentDateNew, productLineId);

            }
            calData.CalStarDateTime = currentDateNew;
            calData.CalFinishDateTime = planStarDateCur.AddDays(27 - curWeekDis);
            calData.DateInfoForCalLst = new List<Tuple<DateTime, decimal, string>>();
            // Builds 28 consecutive day entries. Each one holds the date, its total load as a
            // fraction and a label with the day number and the load percentage.
            for (int i = 0; i < 28; i++)
            {
                // GetDailyLoad groups rows by the date text, an underscore and the locked flag.
                // Both groups of a day are looked up, and their first matching loads are added
                // together.
                string loadKeyOnly = $"{currentDateNew.Date}_1";
                string loadKeyAcc = $"{currentDateNew.Date}_0";
                IGrouping<string, DynamicObject> onlyOneLoad = null;
                decimal accLoad = 0M;
                if (accAccNumDic.TryGetValue(loadKeyOnly, out onlyOneLoad))
                {
                    // Only the first load value of the day in each group counts. If nothing
                    // matches, FirstOrDefault returns 0.
                    accLoad = onlyOneLoad.Where(x => x.GetDynamicObjectItemValue<DateTime>("FdateTime").CompareTo(currentDateNew.Date) == 0).Select(x => x.GetDynamicObjectItemValue<decimal>("FbaseDailyLoad", 0M)).FirstOrDefault();
                }
                if (accAccNumDic.TryGetValue(loadKeyAcc, out onlyOneLoad))
                {
                    decimal accDecimal = accLoad;
                    accLoad = accDecimal + onlyOneLoad.Where(x => x.GetDynamicObjectItemValue<DateTime>("FdateTime").CompareTo(currentDateNew.Date) == 0).Select(x => x.GetDynamicObjectItemValue<decimal>("FbaseDailyLoad", 0M)).FirstOrDefault();
                }
                // A load of 0.8 shows as the day number, spaces and "80.00%".
                StringBuilder showD = new StringBuilder();
                showD.Append(currentDateNew.Day);
                showD.Append("      ");
                showD.Append((accLoad * 100).ToString("f2"));
                showD.Append("%");
                Tuple<DateTime, decimal, string> pairone = new Tuple<DateTime, decimal, string>(currentDateNew, accLoad, showD.ToString());
                calData.DateInfoForCalLst.Add(pairone);
                currentDateNew = currentDateNew.AddDays(1);
            }
        }

        /// <summary>
        /// 获取选中产线日负荷数据
        /// </summary>
        /// <param name="startDateTime">开始日期</param>
        /// <returns></returns>
        private Dictionary<string, IGrouping<string, DynamicObject>> GetDailyLoad(DateTime startDateTime, long productLine)
        {
            // Loads the line's daily loads from the start date and groups them by date text plus
            // locked flag, so GetCalendarData can read the locked and unlocked load of a day
            // separately.
            Dictionary<string, IGrouping<string, DynamicObject>> detailPLDailyLoad = new Dictionary<string, IGrouping<string, DynamicObject>>();
            //按日期和锁定状态分组
            detailPLDailyLoad = MoSchedulingServiceHelper.GetDailyLoad(this.Context, startDateTime, productLine).GroupBy(o => o.GetDynamicObjectItemValue<DateTime>("FdateTime") + "_" + o.GetDynamicObjectItemValue<int>("FISLOCKED")).ToDictionary(d => d.Key);
            return detailPLDailyLoad;
        }

        /// <summary>
        /// 清空Entry
        /// </summary>
        /// <param name="entityKey"></param>
        private void ClearScheduleDetail(string entityKey)
        {
            // Clears an entity's rows in the model and refreshes that grid. Used for both the
            // scheduling and the detail grid.
            Entity scheduleDetail = View.BusinessInfo.GetEntity(entityKey);
            DynamicObjectCollection entityData = View.Model.GetEntityDataObject(scheduleDetail);
            entityData.Clear();
            View.UpdateView(entityKey);
        }

        /// <summary>
        /// 基本单位数量取存货数量
        /// </summary>
        private void BaseQty2Qty()
        {
            // Each distinct combination of entry, material, unit and base unit is sent to the
            // server once. The server returns a converter per order entry id.
            DynamicObjectCollection entryScheduling = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduling");
            List<Tuple<long, long, long, long>> materialInfoDic = new List<Tuple<long, long, long, long>>();
            foreach (var item in entryScheduling)
            {
                DynamicObject matineInfo = item.GetDynamicObjectItemValue<DynamicObject>("MaterialId");
                if (matineInfo.IsNullOrEmpty())
                    continue;
                // Rows without a material are skipped when the conversion request is built.
                long materialId = matineInfo.GetDynamicObjectItemValue<long>("msterId");
                long moEntryId = item.GetDynamicObjectItemValue<long>("MoEntryId");
                long UnitId = item.GetDynamicObjectItemValue<long>("UnitID_Id");
                long BaseUnitId = item.GetDynamicObjectItemValue<long>("BaseUnitID_Id");  //基本单位ID
                Tuple<long, long, long, long> curData = new Tuple<long, long, long, long>(moEntryId, materialId, UnitId, BaseUnitId);
                if (!materialInfoDic.Contains(curData))
                {
                    materialInfoDic.Add(curData);
                }
            }

            var units = MoSchedulingServiceHelper.GetUnitConvertRate(materialInfoDic, this.Context);
            foreach (DynamicObject item in entryScheduling)
            {
                long rowId = item.GetDynamicObjectItemValue<long>("MoEntryId");
                // The converter for the row's MoEntryId turns the base daily output into
                // DailyOutPutQty in the row's own unit.
                var curUnitItemBase = units[rowId];
                item["DailyOutPutQty"] = curUnitItemBase.ConvertQty(item.GetDynamicObjectItemValue<decimal>("BaseDailyOutPutQty"), "");
            }
        }

        /// <summary>
        /// 排产明细中计划开工日期小于当前日期的,排产日期更新为当前日期
        /// </summary>
        private void UpdateScheduleDate()
        {
            // Scheduling cannot start in the past. Any entry that starts before today has both its
            // planned start and its planned finish set to the start of today.
            DynamicObjectCollection entryScheduling = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduling");
            DateTime nowBeginDay = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
            foreach (DynamicObject subItem in entryScheduling)
            {
                if (subItem.GetDynamicObjectItemValue<DateTime>("PlanStartDatenew").CompareTo(nowBeginDay) < 0)
                {
                    subItem["PlanStartDatenew"] = nowBeginDay;
                    subItem["PlanFinishDateNew"] = nowBeginDay;
                }
            }
        }
        #endregion

        #region 数据修改
        /// <summary>
        /// 检查排产数量之和是否超过未排数量
        /// </summary>
        /// <param name="notConfirmRows">待确认的排产明细数据</param>
        /// <returns>超出未排数量的生产订单分录信息</returns>
        private List<Tuple<long, string, int>> IsSumSQtyMoreThanNoSQty(List<DynamicObject> notConfirmRows)
        {
            // Collects each scheduling entry whose unscheduled base quantity is smaller than the
            // summed base quantity of its pending detail rows.
            List<DynamicObject> entrysOrderSchd = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduling").ToList(); ;
            var tmpMoDetailInfoCol = notConfirmRows.GroupBy(x => x.GetDynamicObjectItemValue<long>("MoEntryId2")).ToDictionary(x => x.Key);
            //超出未排数量的生产订单分录信息
            List<Tuple<long, string, int>> errDetailMos = new List<Tuple<long, string, int>>();
            foreach (DynamicObject item in entrysOrderSchd)
            {
                IGrouping<long, DynamicObject> curOpRepGpDataLst = null;
                decimal BaseNoSchedQty = item.GetDynamicObjectItemValue<decimal>("BaseNoSchedQty", 0M);
                decimal BaseSchedulingQty = 0M;
                if (tmpMoDetailInfoCol.TryGetValue(item.GetDynamicObjectItemValue<long>("MoEntryId"), out curOpRepGpDataLst))
                {
                    foreach (DynamicObject innerItemOne in curOpRepGpDataLst)
                    {
                        BaseSchedulingQty += innerItemOne.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0M);
                    }
                }
                // With an unscheduled quantity of 100 and pending rows of 60 and 50, the sum is
                // 110. The entry's id, order number and row number are reported.
                if (BaseNoSchedQty < BaseSchedulingQty)
                {
                    long eId = item.GetDynamicObjectItemValue<long>("MoEntryId");
                    string eMONumber = item.GetDynamicObjectItemValue<string>("MONumber");
                    int eRowOrder = item.GetDynamicObjectItemValue<int>("RowNumber");
                    Tuple<long, string, int> curTobeProcess = new Tuple<long, string, int>(eId, eMONumber, eRowOrder);
                    errDetailMos.Add(curTobeProcess);
                }
            }
            return errDetailMos;
        }
        /// <summary>
        /// 设置分录序号
        /// </summary>
        /// <param name="entity">分录实体</param>
        private void ReSetSeq(EntryEntity entity)
        {
            // Numbers the rows 1..n in their current order. CalcDateWithCalendar and the move
            // buttons depend on this numbering.
            DynamicObjectCollection entryData = View.Model.GetEntityDataObject(entity);
            int seq = 1;
            foreach (DynamicObject item in entryData)
            {
                item.SetDynamicObjectItemValue("Seq", seq);
                seq++;
            }
        }
        /// <summary>
        /// 详情内未确认的数据可录入，已确认的数据不可录入
        /// </summary>
        private void SetFieldEnable()
        {
            // Unconfirmed rows ('0') can edit quantity, start and finish dates. Confirmed rows
            // cannot.
            DynamicObjectCollection scheduDetailEntryData = Model.DataObject.GetDynamicValue<DynamicObjectCollection>("EntityScheduleDetail");
            foreach (DynamicObject item in scheduDetailEntryData)
            {
                if (item.GetDynamicObjectItemValue<char>("SureStatus") == '0')
                {
                    this.View.SetEnabled("FScheduledQty2", item, true);
                    this.View.SetEnabled("FPlanStartDateC", item, true);
                    this.View.SetEnabled("FPlanFinishDateC", item, true);
                }
                else
                {
                    this.View.SetEnabled("FScheduledQty2", item, false);
                    this.View.SetEnabled("FPlanStartDateC", item, false);
                    this.View.SetEnabled("FPlanFinishDateC", item, false);
                }
            }
        }
        /// <summary>
        /// 设置表格简化所有列
        /// </summary>
        private void SetSimpleCol(string entryKey)
        {
            // Applies the grid's simplified display to all columns of the given entry grid.
            View.GetControl<EntryGrid>(entryKey).SimplizationAllColumns();
        }
        #endregion

        #region 其他操作
        /// <summary>
        /// 判断日期是否是工作日
        /// </summary>
        /// <param name="curDate"></param>
        /// <returns></returns>
        private bool IsWorkDay(DateTime curDate, out StringBuilder sb)
        {
            // Looks up the workshop's work calendar first and falls back to the organization's
            // calendar. If neither exists, the method returns false with a message.
            sb = new StringBuilder();
            long chardId = this.Model.DataObject.GetDynamicValue<long>("WorkShopID_Id", -1);
            DynamicObject chardCalData = CalendarServiceHelper.GetWorkCalendarData(this.Context, chardId, Enu_CalendarOwnerLayerType.KdDepart);
            if (chardCalData.IsNullOrEmptyOrWhiteSpace())
            {
                long orgId = this.Model.DataObject.GetDynamicValue<long>("PrdOrgId_Id", -1);
                chardCalData = CalendarServiceHelper.GetWorkCalendarData(this.Context, orgId, Enu_CalendarOwnerLayerType.KdOrgan);
                if (chardCalData.IsNullOrEmptyOrWhiteSpace())
                {
                    sb.AppendLine(ResManager.LoadKDString("未找到对应生产车间或生产组织的工作日历！", "015078000002320", SubSystemType.MFG));
                    return false;
                }
            }
            DynamicObjectCollection calendarDateCol = chardCalData.GetDynamicObjectItemValue<DynamicObjectCollection>("WorkCalData");
            // The calendar day is found by an exact date match among entries with a positive
            // InterId, so the value checked has to be a date without a time part.
            DynamicObject detailData = calendarDateCol.Where(o => ((WorkCalData)o).InterId > 0
                                                                            && ((WorkCalData)o).Day == curDate)
                .FirstOrDefault();
            // A day that is not a working day writes a message into sb, and the caller shows it.
            bool IsWorkTime = detailData.GetDynamicObjectItemValue<bool>("ISWORKTIME");
            if (!IsWorkTime)
            {
                sb.AppendLine(ResManager.LoadKDString("排产日期必须落在生产车间或生产组织工作日历的生产日上！", "0151515153530000012893", SubSystemType.MFG));
            }
            return IsWorkTime;
        }

        /// <summary>
        /// 设置日历控件背景色
        /// </summary>
        /// <param name="colerKeyDic">需要设置背景色Key</param>
        private void SetCalendarEntityColer(Dictionary<string, string> colerKeyDic)
        {
            // Each key, such as "FSDay1_1", is split at the underscore into the field key and the
            // grid row, here field FSDay1 in row 1. Field keys in keyDic contain no underscore.
            EntryGrid grdCalendarList = this.View.GetControl<EntryGrid>("FEntity");
            string[] curKeySplit;
            foreach (KeyValuePair<string, string> item in colerKeyDic)
            {
                curKeySplit = item.Key.Split('_');
                grdCalendarList.SetBackcolor(curKeySplit[0], item.Value, Convert.ToInt32(curKeySplit[1]));
            }
        }

        /// <summary>
        /// 如果为缺料，设置订单分录行不可勾选
        /// </summary>
        /// <param name="entrysSchedulDetail">分录</param>
        private void IsDeferralSetIsSelectEnable(DynamicObjectCollection entrysSchedulDetail)
        {

            // Disables the IsSelect checkbox on every given detail row.
            foreach (DynamicObject item in entrysSchedulDetail)
            {
                this.View.SetEnabled("FIsSelect", item, false);
            }
        }

        /// <summary>
        /// 删除原排产
        /// </summary>
        /// <param name="detailEntryDataHaveOldRowId">被删除的行数据Guid</param>
        /// <param name="IsOrderDeferral">缺料标识符</param>
        private void DeleteScheduledData(List<DynamicObject> detailEntryDataHaveOldRowId, bool IsOrderDeferral)
        {

            // Each distinct RowIdOld must match a row in the scheduled tab by RowId1. If the
            // counts differ, nothing is deleted and the user is asked to refresh the tab.
            List<string> oldRowIdIds = detailEntryDataHaveOldRowId.DistinctBy(x => x.GetDynamicObjectItemValue<string>("RowIdOld")).Select(x => x.GetDynamicObjectItemValue<string>("RowIdOld")).ToList();
            DynamicObjectCollection scheduledData = View.Model.DataObject["EntityScheduled"] as DynamicObjectCollection;
            List<DynamicObject> selectRowsLstOfScheduled = scheduledData.Where<DynamicObject>(p => oldRowIdIds.Contains(p.GetDynamicObjectItemValue<string>("RowId1"))).ToList();
            if (ListUtils.IsEmpty(selectRowsLstOfScheduled) || selectRowsLstOfScheduled.Count() != oldRowIdIds.Count())
            {
                View.ShowMessage(ResManager.LoadKDString("所要删除的数据不在已排明细中,请刷新已排明细页签数据！", "0151515153530000013600", SubSystemType.MFG));
                return;
            }

            // Matched scheduled rows are grouped by order id, and their records are deleted in one
            // server call.
            Dictionary<long, IGrouping<long, DynamicObject>> doCancelDict = selectRowsLstOfScheduled.GroupBy(x => x.GetDynamicObjectItemValue<long>("MoId1")).ToDictionary(x => x.Key);

            IOperationResult deleteReScheduledInfo = MoSchedulingServiceHelper.DeleteReScheduledData(this.Context, doCancelDict);
            OperateResultCollection operateResultCollection = new OperateResultCollection();
            // Bill numbers come from the detail rows, keyed by MoId2, so error texts can name each
            // order.
            Dictionary<long, string> billNos = detailEntryDataHaveOldRowId.DistinctBy(x => x.GetDynamicObjectItemValue<long>("MoId2")).ToDictionary(x => x.GetDynamicObjectItemValue<long>("MoId2"), x => x.GetDynamicObjectItemValue<string>("MONumber2"));
            foreach (ValidationErrorInfo msg in deleteReScheduledInfo.ValidationErrors)
            {
                string billNo = string.Empty;
                billNos.TryGetValue(Convert.ToInt64(msg.BillPKID), out billNo);
                operateResultCollection.Add(new OperateResult
                {
                    Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1},请检查后重新选单排产！", "0151515153530000013601", SubSystemType.MFG), billNo, msg.Message),
                    MessageType = MessageType.FatalError,
                    Name = ResManager.LoadKDString("删除原排产信息时有生产订单保存不成功", "0151515153530000013602", SubSystemType.MFG),
                    PKValue = msg.BillPKID,
                    RowIndex = 0,
                    SuccessStatus = false
                });
            }
            if (!ListUtils.IsEmpty(operateResultCollection))
            {
                View.ShowOperateResult(operateResultCollection, "BOS_BatchTips");
            }
            // For orders deleted successfully, RowIdOld is cleared on their detail rows, so the
            // next confirm does not try to delete them again.
            List<long> needControlMoIds = deleteReScheduledInfo.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
            if (!ListUtils.IsEmpty(needControlMoIds))
            {
                DynamicObjectCollection schdeDetailEntryDataCol = this.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("EntityScheduleDetail");
                List<DynamicObject> needUpdateRows = schdeDetailEntryDataCol.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId2"))).ToList();
                foreach (DynamicObject item in needUpdateRows)
                {
                    item.SetDynamicObjectItemValue("RowIdOld", "");
                }
                View.UpdateView("FEntityScheduleDetail");
                SetFieldEnable();
            }
            // Confirmation follows only when the whole deletion succeeded. Otherwise the user has
            // to act on the reported errors first.
            if (deleteReScheduledInfo.IsSuccess)
            {
                ScheduleConfirm(IsOrderDeferral);
            }
        }

        /// <summary>
        /// 删除在排产表体已保存的分录，如果相同日期排产相同产品
        /// </summary>
        /// <param name="needDeleteRowIds"></param>
        private void RemoveReScheduledWithSameDate(List<string> needDeleteRowIds)
        {
            // Deletes detail rows whose RowIdNew is in the list. The index is taken again for each
            // row, because each deletion shifts the rows after it.
            DynamicObjectCollection schdeDetailEntryDataCol = this.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("EntityScheduleDetail");
            List<DynamicObject> needDeleteEntrys = schdeDetailEntryDataCol.Where(x => needDeleteRowIds.Contains(x.GetDynamicObjectItemValue<string>("RowIdNew"))).ToList();
            foreach (var item in needDeleteEntrys)
            {
                int nIndex = schdeDetailEntryDataCol.IndexOf(item);
                this.Model.DeleteEntryRow("FEntityScheduleDetail", nIndex);
            }
            return;
        }
        /// <summary>
        /// 选中已排产分录，锁定或者解锁　
        /// </summary>
        /// <param name="IsLock"></param>
        private void ScheduledDetailLock(bool IsLock)
        {
            // 1 locks the rows and 0 unlocks them. The same code is written to the database and to
            // the IsLocked1 field on screen.
            int lockCode = 0;
            if (IsLock)
            {
                lockCode = 1;
            }
            // Only selected rows whose lock state differs from the requested one and that have a
            // RowId1 are changed. Rows already in the requested state are left alone.
            List<DynamicObject> selectRowsLst = GetSelectRows("EntityScheduled", "IsSelect1").
                Where(x => x.GetDynamicObjectItemValue<bool>("IsLocked1") != IsLock
                && !x.GetDynamicObjectItemValue<string>("RowId1").IsNullOrEmptyOrWhiteSpace()).ToList();
            if (ListUtils.IsEmpty(selectRowsLst))
            {
                View.ShowMessage(ResManager.LoadKDString("至少选择一行已排产明细分录进行锁定或取消锁定！", "0151515153530000013603", SubSystemType.MFG));
                return;
            }
            List<string> holdOnRowIds = selectRowsLst.Select(x => x.GetDynamicObjectItemValue<string>("RowId1")).ToList();
            // The database is updated by RowId1 first, and then the grid rows are set to match.
            MoSchedulingServiceHelper.UpdateLockFieldInDB(this.Context, holdOnRowIds, lockCode);
            foreach (DynamicObject item in selectRowsLst)
            {
                item.SetDynamicObjectItemValue("IsLocked1", lockCode);
            }
            View.UpdateView("FEntityScheduled");
        }

        /// <summary>
        /// 字段对应
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="entityKey"></param>
        protected void MapingCustomerField(EntryEntity entity, string entityKey)
        {
            #region 特殊映射
            // Loads the full production orders of the grid's rows and lets the server copy order
            // and entry fields into each row. Which id fields are read depends on which grid is
            // passed in.
            DynamicObjectCollection entitySchedulings = View.Model.GetEntityDataObject(entity);
            if (ListUtils.IsEmpty(entitySchedulings))
            {
                return;
            }

            List<string> strMoIds = new List<string>();
            string moIdFieldKey = string.Empty;
            string moIdEntryIdKey = string.Empty;
            // Each grid stores the order id and entry id under its own field names:
            // MoId/MoEntryId, MoId2/MoEntryId2, or MoId1/MoEntryId1.
            if (StringUtils.EqualsIgnoreCase(entityKey, "FEntityScheduling"))
            {
                moIdFieldKey = "MoId";
                moIdEntryIdKey = "MoEntryId";
            }
            else if (StringUtils.EqualsIgnoreCase(entityKey, "FEntityScheduleDetail"))
            {
                moIdFieldKey = "MoId2";
                moIdEntryIdKey = "MoEntryId2";
            }
            else if (StringUtils.EqualsIgnoreCase(entityKey, "FEntityScheduled"))
            {
                moIdFieldKey = "MoId1";
                moIdEntryIdKey = "MoEntryId1";
            }
            strMoIds = entitySchedulings.Select(x => x.GetDynamicObjectItemValue<string>(moIdFieldKey)).ToList();
            //获取生产订单MO
            FormMetadata moMeta = (FormMetadata)MetaDataServiceHelper.Load(
                this.Context, "PRD_MO", true);
            // Each order is loaded once, even when several grid rows belong to it.
            List<DynamicObject> moinfoData = BusinessDataServiceHelper.Load(
                this.Context, strMoIds.Distinct().ToArray(), moMeta.BusinessInfo.GetDynamicObjectType()).ToList();
            if (ListUtils.IsEmpty(moinfoData))
            {
                return;
            }
            //获取生产订单明细
            Dictionary<long, DynamicObject> moInifoDatalst = moinfoData.ToDictionary(x => x.GetDynamicValue<long>("Id", 0));
            // All entry rows of all loaded orders are flattened into one dictionary keyed by entry
            // id, so each grid row can find its entry directly.
            Dictionary<long, DynamicObject> moinfoDataEntrylst = moinfoData.SelectMany(moinfoDataOne => moinfoDataOne.GetDynamicObjectItemValue<DynamicObjectCollection>("TreeEntity") as DynamicObjectCollection, (moinfoDataOne, moinfoDataOneEntry) => moinfoDataOneEntry).ToDictionary(x => x.GetDynamicValue<long>("Id", 0));

            foreach (DynamicObject entitySchedulingOne in entitySchedulings)
            {
                DynamicObject moSchTabCur = null;
                DynamicObject moSchDeTabCur = null;
                // Mapping only runs when both the order and its entry were found, and rows without
                // a match keep their current values.
                if (moInifoDatalst.TryGetValue(Convert.ToInt64(entitySchedulingOne.GetDynamicObjectItemValue<long>(moIdFieldKey)), out moSchTabCur)
                    && moinfoDataEntrylst.TryGetValue(Convert.ToInt64(entitySchedulingOne.GetDynamicObjectItemValue<long>(moIdEntryIdKey)), out moSchDeTabCur))
                {
                    MoSchedulingServiceHelper.EntryMappingFun(this.Context, entitySchedulingOne, moSchTabCur, moSchDeTabCur, entityKey);
                }

            }
            // Reference objects are loaded again after mapping, so referenced fields set by the
            // mapping show their data.
            DBServiceHelper.LoadReferenceObject(View.Context, entitySchedulings.ToArray(), entity.DynamicObjectType, false);
            #endregion
        }
        #endregion
    }
}
