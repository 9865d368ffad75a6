/*
 * Serves as the shared task pool's task list plug-in: it widens each list query, formats the
 * remaining-time and overdue columns, and routes toolbar buttons to shared-center task actions.
 * PrepareFilterParameter runs before each load. It adds the fields the time columns need, takes a
 * fresh _nowTime and clears both the per-task format cache and the calendar-hours cache, so every
 * row of one load is measured against the same instant. FormatCellValue then computes each task's
 * values once through FormatOverTimeValue, which draws on TodayCostHours for calendar-bound tasks.
 * The action handlers call ShareCenterServiceHelper, refresh the list on success and show the
 * operation result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.EnumStatus;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    /// <summary>
    /// Derived list plug-ins can override the protected virtual selection and action methods. The
    /// selection helpers treat a row's primary key as the shared task id and its FAssignId field as
    /// the workflow assignment id.
    /// </summary>
    [Description("共享中心任务池-任务列表插件基类")]
    public class AssignBaseList : AssignmentList
    {
        /// <summary>
        /// Built lazily on first read of TodayCostHours. It is cleared on each reload, so it keeps
        /// the hours computed from the _nowTime of the current query.
        /// </summary>
        private Dictionary<long, decimal> _todayCostHours;

        /// <summary>
        /// 当前时间
        /// </summary>
        protected DateTime _nowTime = DateTime.Now;

        /// <summary>
        /// 缓存任务超期值
        /// </summary>
        protected Dictionary<long, Tuple<bool, string>> _dctOverTimeValue = new Dictionary<long, Tuple<bool, string>>();

        /// <summary>
        /// 不需要任务按钮的按钮标识集合
        /// </summary>
        protected HashSet<string> _withOutAssignBarKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 日历当日流转时间
        /// </summary>
        protected Dictionary<long, decimal> TodayCostHours
        {
            // Builds a map from calendar id to the cost hours that GetCostWorkHours reports for
            // that calendar at _nowTime. FormatOverTimeValue treats any calendar missing from the
            // map as 0 hours.
            get
            {
                // Loading every WF_Calendar and querying its worked hours is costly, so it happens
                // only once per query.
                if (_todayCostHours == null)
                {
                    _todayCostHours = new Dictionary<long, decimal>();
                    DynamicObject[] list = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(base.Context, "WF_Calendar", null, null);
                    // A null result leaves the map empty, so every calendar-bound row then counts
                    // 0 hours for today.
                    if (list != null)
                    {
                        foreach (DynamicObject obj in list)
                        {
                            if (obj != null)
                            {
                                Models.WorkFlowCalendar.Calendar calendar = (Models.WorkFlowCalendar.Calendar)obj;
                                // The duplicate check keeps Add from throwing if the same calendar
                                // id appears twice; the first value is kept.
                                if (calendar != null && !_todayCostHours.ContainsKey(calendar.Id))
                                {
                                    // The hours are measured against _nowTime.
                                    // PrepareFilterParameter refreshes _nowTime and clears
                                    // this cache on each reload.
                                    decimal workHours = (decimal)ServiceHelper.CalendarServiceHelper.GetCostWorkHours(base.Context, calendar.Id, _nowTime);
                                    _todayCostHours.Add(calendar.Id, workHours);
                                }
                            }
                        }
                    }
                }
                return _todayCostHours;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Buttons registered here work without a selected task; AfterBarItemClick returns
            // early for them, before its selection check.
            _withOutAssignBarKeys.Add("tbFilter");    // 过滤器
            _withOutAssignBarKeys.Add("tbRefresh");    // 刷新
            _withOutAssignBarKeys.Add("tbPriority");    // 优先级
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            // 任务列表查询扩展字段
            e.AppendLoadFieldList.Add("FAssignId");
            // 超期时间列、超期列 需要扩展退回测试字段
            ColumnField overTimeCol1 = e.ColumnFields.FirstOrDefault(t => t.Key.EqualsIgnoreCase("FRemainDuration"));
            ColumnField overTimeCol2 = e.ColumnFields.FirstOrDefault(t => t.Key.EqualsIgnoreCase("FIsOverTime"));
            // The eleven extra fields feed FormatOverTimeValue. They are loaded only when the
            // remaining-time or overdue column is present, so lists without those columns query
            // fewer fields.
            if (overTimeCol1 != null || overTimeCol2 != null)
            {
                e.AppendLoadFieldList.Add("FProcInstStatus");
                e.AppendLoadFieldList.Add("FActInstStatus");
                e.AppendLoadFieldList.Add("FASCStatus");
                e.AppendLoadFieldList.Add("FFirstDistTime");
                e.AppendLoadFieldList.Add("FFreezeDuration");
                e.AppendLoadFieldList.Add("FLastFreezeTime");
                e.AppendLoadFieldList.Add("FTimeLimit");
                e.AppendLoadFieldList.Add("FCALENDARID");
                e.AppendLoadFieldList.Add("FFirstDistRemainHours");
                e.AppendLoadFieldList.Add("FEXTODAYHOURS");
                e.AppendLoadFieldList.Add("FEXBETWEENHOURS");
            }
            // Replaces the DateTime.Now set at construction with the system time service's value.
            // Clearing both caches after the new time is set makes the next formatting pass
            // recompute every row against it.
            _nowTime = Kingdee.BOS.ServiceHelper.TimeServiceHelper.GetSystemDateTime(base.Context);    // 当前时间
            _dctOverTimeValue.Clear();
            _todayCostHours = null;
        }

        public override void AfterBindData(EventArgs e)
        {
        }

        /// <summary>
        /// 双击event
        /// </summary>
        /// <param name="e"></param>
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            e.Cancel = true;    // 双击时，后端不执行查看明细操作
        }

        /// <summary>
        /// 重写自己的工具栏按钮事件才生效
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Keys are upper-cased so that buttons match in any casing. Every other button falls
            // through here and is handled in AfterBarItemClick.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBREFRESH":    // 刷新
                    // Refresh asks the parent form to raise the RefreshAssignCount custom event on
                    // its FTVNavNodes control, then sends that parent view's pending actions so
                    // its task counts update. With no parent view nothing happens.
                    if (View.ParentFormView != null)
                    {
                        ((IDynamicFormViewService)View.ParentFormView).CustomEvents("FTVNavNodes", "RefreshAssignCount", String.Empty);
                        View.SendDynamicFormAction(View.ParentFormView);
                    }
                    break;
                case "TBVIEWIMAGE":    // 查看影像
                    // The shared task id for the image page comes from the row's FAscAssignId
                    // field; nothing opens when no row is current.
                    if (ListView.CurrentSelectedRowInfo != null)
                    {
                        var dataRow = ListView.CurrentSelectedRowInfo.DataRow as DynamicObjectDataRow;
                        long ascAssignId = Convert.ToInt64(dataRow.DynamicObject["FAscAssignId"]);
                        WorkflowPlugInHelper.ShowImagePage(this.View, ascAssignId);
                    }
                    break;
                default:
                    break;
            }
        }

        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            // The set ignores case, so tbRefresh and TBREFRESH are both skipped here.
            if (_withOutAssignBarKeys.Contains(e.BarItemKey))
            {
                return;
            }
            // Every other key, including keys that no branch below matches, needs a current row;
            // without one the prompt is shown and nothing runs.
            if (ListView.CurrentSelectedRowInfo == null)
            {
                View.ShowMessage(ResManager.LoadKDString("请先选择一条任务！", "002406000004043", SubSystemType.WF));
                return;
            }

            // 分配
            if (e.BarItemKey.EqualsIgnoreCase("tbDist"))
            {
                // The batch actions (distribute, suspend, resume, priority) take every selected
                // row's shared task id. The single-row actions below use only the current row.
                DoDist(GetSelectedAscAssignIds());
                return;
            }
            // 办理
            if (e.BarItemKey.EqualsIgnoreCase("tbDeal"))
            {
                DealAssignment(GetSelectedAssignId());
                return;
            }
            // 撤销任务
            if (e.BarItemKey.EqualsIgnoreCase("tbCancelAssign"))
            {
                // Cancellation receives a one-element array holding the current row's assignment
                // id.
                CancelAssign(new string[] { GetSelectedAssignId() });
                return;
            }
            // 查看任务
            if (e.BarItemKey.EqualsIgnoreCase("tbViewAssign"))
            {
                ViewAssignment(GetSelectedAssignId(), ApprovalItemStatus.READED);
                return;
            }
            // 查看源单
            if (e.BarItemKey.EqualsIgnoreCase("tbViewBill"))
            {
                // Viewing the source bill passes the shared task id (primary key), not the
                // FAssignId that the deal, cancel, view and process actions use.
                DoViewBill(GetSelectedAscAssignId());
                return;
            }
            // 查看流程
            if (e.BarItemKey.EqualsIgnoreCase("tbViewProcess"))
            {
                ShowProcess(GetSelectedAssignId());
                return;
            }
            // 暂停
            if (e.BarItemKey.EqualsIgnoreCase("tbPause"))
            {
                DoSuspend(GetSelectedAscAssignIds());
                return;
            }
            // 继续
            if (e.BarItemKey.EqualsIgnoreCase("tbCancelPause"))
            {
                DoResume(GetSelectedAscAssignIds());
                return;
            }
            // 优先级-正常
            if (e.BarItemKey.EqualsIgnoreCase("tbPriorityNormal"))
            {
                DoSetPriority(GetSelectedAscAssignIds(), ASCAssignPriority.Normal);
                return;
            }
            // 优先级-紧急
            if (e.BarItemKey.EqualsIgnoreCase("tbPriorityUrgency"))
            {
                DoSetPriority(GetSelectedAscAssignIds(), ASCAssignPriority.Urgency);
                return;
            }
        }

        public override void FormatCellValue(FormatCellValueArgs args)
        {
            // Both time columns share one cached Tuple per shared task id, so FormatOverTimeValue
            // runs once per task per load even though each row formats two cells. The cache is
            // cleared in PrepareFilterParameter.
            if (args.Header.FieldName.EqualsIgnoreCase("FRemainDuration") || args.Header.FieldName.EqualsIgnoreCase("FIsOverTime"))
            {
                long ascAssignId = Convert.ToInt64(args.DataRow["FASCAssignId"]);
                if (!_dctOverTimeValue.ContainsKey(ascAssignId))
                {
                    _dctOverTimeValue.Add(ascAssignId, FormatOverTimeValue(args.DataRow));
                }
                // Item2 holds either the remaining hours text or a status text; ChangeDecimalTime
                // turns a decimal such as 1.50 into 1:30 and leaves a status text unchanged.
                if (args.Header.FieldName.EqualsIgnoreCase("FRemainDuration"))
                {
                    // 剩余时间列
                    args.FormateValue = ChangeDecimalTime(_dctOverTimeValue[ascAssignId].Item2);
                }
                else
                {
                    // 已超期
                    bool isOverTime = _dctOverTimeValue[ascAssignId].Item1;
                    // When Item1 is set, the cell shows the localized yes text; otherwise it stays
                    // blank.
                    if (isOverTime)
                    {
                        args.FormateValue = ResManager.LoadKDString("是", "002406030022974", SubSystemType.WF);
                    }
                    else
                    {
                        args.FormateValue = String.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Converts an hours string with a fractional part into hours:minutes text, and returns
        /// strings without a dot (status texts, an empty value) unchanged. Example: "2.25" splits
        /// into "2" and "25"; 0.25 * 60 / 100.0 is 0.15, the digits after "0." are "15", giving
        /// "2:15". A value of "-1.50" gives "-1:30".
        /// </summary>
        public static string ChangeDecimalTime(string DeciamalTime)
        {
            string realTime;
            if (DeciamalTime.Contains("."))
            {
                var times = DeciamalTime.Split('.');
                var Hour = times[0];
                var Minute = times[1];
                // A trailing dot, as in "3.", leaves an empty minute part, which is shown as 00.
                if (string.IsNullOrWhiteSpace(Minute))
                {
                    Minute = "00";
                }
                else
                {
                    double dous = Double.Parse("0." + Minute);
                    // Multiplying by 60 and dividing by 100 puts the minute count in the first two
                    // decimal places. Appending "000" pads short results such as 0.3 (from .50) to
                    // "0.3000", so the two characters after "0." ("30") can be taken.
                    Minute = (dous * 60 / 100.0 + "000").Substring(2, 2);
                }
                realTime = Hour + ":" + Minute;
            }
            else
            {
                realTime = DeciamalTime;
            }


            return realTime;
        }

        protected override string GetSelectedAssignId(int rowKey = -1)
        {
            // AT id实际是FAssignId
            string assignId = String.Empty;
            // A rowKey of -1 means the current row; any other value looks the row up by RowKey on
            // the current page only. When no row matches, an empty string comes back.
            if (rowKey == -1)
            {
                if (ListView.CurrentSelectedRowInfo != null)
                    assignId = Convert.ToString(ListView.CurrentSelectedRowInfo.DataRow["FAssignId"]);
            }
            else
            {
                var selectedRow = ListView.CurrentPageRowsInfo.FirstOrDefault(t => t.RowKey == rowKey);
                if (selectedRow != null)
                    assignId = Convert.ToString(selectedRow.DataRow["FAssignId"]);
            }
            return assignId;
        }

        /// <summary>
        /// 获取选中的共享任务Id
        /// </summary>
        /// <param name="rowKey"></param>
        /// <returns></returns>
        protected virtual long GetSelectedAscAssignId(int rowKey = -1)
        {
            long ascAssignId = 0;
            // Reads the row's primary key, which is the shared task id. The result is 0 when there
            // is no current row or the row key is not on the current page.
            if (rowKey == -1)
            {
                if (ListView.CurrentSelectedRowInfo != null)
                    ascAssignId = Convert.ToInt64(ListView.CurrentSelectedRowInfo.PrimaryKeyValue);
            }
            else
            {
                var selectedRow = ListView.CurrentPageRowsInfo.FirstOrDefault(t => t.RowKey == rowKey);
                if (selectedRow != null)
                    ascAssignId = Convert.ToInt64(selectedRow.PrimaryKeyValue);
            }
            return ascAssignId;
        }

        /// <summary>
        /// 获取选中的共享任务Id
        /// </summary>
        protected virtual long[] GetSelectedAscAssignIds()
        {
            // With no current row, a one-element array holding 0 comes back rather than an empty
            // array; otherwise the primary key of every selected row is returned.
            if (ListView.CurrentSelectedRowInfo == null)
                return new long[1];
            var ascAssignIds = ListView.SelectedRowsInfo.Select(p => Convert.ToInt64(p.PrimaryKeyValue)).ToArray();
            return ascAssignIds;
        }

        /// <summary>
        /// 分配任务给职员
        /// </summary>
        /// <param name="ascAssignIds"></param>
        protected virtual void DoDist(long[] ascAssignIds)
        {
            // Opens the forward form with single selection; the callback runs when that form
            // returns.
            DynamicFormShowParameter formPara = new DynamicFormShowParameter();
            formPara.FormId = WFDynamicFormConst.AssignmentForwardForm;
            formPara.Caption = ResManager.LoadKDString("分配", "002406000004044", SubSystemType.WF);
            formPara.CustomParams["mulselected"] = "false";
            this.View.ShowForm(formPara, returnResult =>
            {
                if (returnResult.ReturnData is List<object>)
                {
                    List<object> list = (List<object>)returnResult.ReturnData;
                    // The returned list carries the chosen staff id at index 0 and a name at index
                    // 1; a list with fewer than two items distributes nothing.
                    if (list != null && list.Count > 1)
                    {
                        string assignName = list[1].ToString();
                        // A List<long> at index 0 carries several people and is passed over here,
                        // so only a single staff id reaches ManualDistAssigns, which receives all
                        // the given shared task ids.
                        if (!(list[0] is List<long>))
                        {
                            long staffId = Convert.ToInt64(list[0]);
                            IOperationResult result = Kingdee.BOS.Workflow.ServiceHelper.ShareCenterServiceHelper.ManualDistAssigns(base.Context, ascAssignIds, staffId);
                            // The list refreshes only on success, but the result dialog is shown
                            // either way, so failures are reported too.
                            if (result != null)
                            {
                                if (result.IsSuccess)
                                {
                                    View.Refresh();
                                }
                                View.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 查看源单
        /// </summary>
        /// <param name="ascAssignId"></param>
        protected virtual void DoViewBill(long ascAssignId)
        {
            // Queries this list's own business form for the row whose primary key is the shared
            // task id, reading the source bill's form id (FObjectTypeId) and its key (FKeyValue).
            var param = new QueryBuilderParemeter();
            param.BusinessInfo = View.BillBusinessInfo;
            param.FormId = View.BillBusinessInfo.GetForm().Id;
            param.SelectItems.Add(new SelectorItemInfo("FObjectTypeId"));
            param.SelectItems.Add(new SelectorItemInfo("FKeyValue"));
            param.FilterClauseWihtKey = String.Format(" {0} = {1} ", View.BillBusinessInfo.GetForm().PkFieldName, ascAssignId);
            var queryResult = QueryServiceHelper.GetDynamicObjectCollection(base.Context, param);
            // With no matching row nothing opens; otherwise the source bill opens in a new main
            // tab in in-process message mode.
            if (queryResult != null && queryResult.Count > 0)
            {
                string objTypeId = (string)queryResult[0]["FObjectTypeId"];
                string keyValue = (string)queryResult[0]["FKeyValue"];
                WorkflowPlugInHelper.OpenBillWindow(View, objTypeId, keyValue,
                    MsgType.InProcess, ShowType.MainNewTabPage);
            }
        }

        /// <summary>
        /// 暂停任务：任务分配人分配任务后，任务办理人未办理，可暂停限时任务。
        /// 暂停后暂停共享任务剩余处理时限。
        /// 限时任务暂停后，消息栏中不再显示待办消息，任务进度列表中任务状态标记“暂停”，停止计时。
        /// </summary>
        /// <param name="ascAssignIds"></param>
        protected virtual void DoSuspend(long[] ascAssignIds)
        {
            // 暂停任务
            IOperationResult result = Kingdee.BOS.Workflow.ServiceHelper.ShareCenterServiceHelper.Suspend(base.Context, ascAssignIds);
            // Suspend, Resume and SetPriority handle results the same way: they refresh on success
            // and show the batch tips dialog whenever a result comes back, while a null result
            // shows nothing.
            if (result != null)
            {
                if (result.IsSuccess)
                {
                    View.Refresh();
                }
                View.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
            }
        }

        /// <summary>
        /// 继续任务：用户主动暂停的任务，可继续暂停任务
        /// </summary>
        /// <param name="ascAssignIds"></param>
        protected virtual void DoResume(long[] ascAssignIds)
        {
            // 继续任务
            IOperationResult result = Kingdee.BOS.Workflow.ServiceHelper.ShareCenterServiceHelper.Resume(base.Context, ascAssignIds);
            if (result != null)
            {
                if (result.IsSuccess)
                {
                    View.Refresh();
                }
                View.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
            }
        }

        /// <summary>
        /// 设置任务优先级
        /// </summary>
        /// <param name="ascAssignIds"></param>
        /// <param name="priority"></param>
        protected virtual void DoSetPriority(long[] ascAssignIds, ASCAssignPriority priority)
        {
            // 优先级
            IOperationResult result = Kingdee.BOS.Workflow.ServiceHelper.ShareCenterServiceHelper.SetPriority(base.Context, ascAssignIds, priority);
            if (result != null)
            {
                if (result.IsSuccess)
                {
                    View.Refresh();
                }
                View.ShowOperateResult(result.OperateResult, "BOS_BatchTips");
            }
        }

        /// <summary>
        /// 格式化“剩余时间”列的值
        /// 超时时间，如果[剩余时间] >= 0，则添加[超时时间]= [剩余时间]，[是否超时] = ""；
        /// 如果[剩余时间] <0，则[超时时间] =“”，[是否超时] ="是"。
        /// 定时器把[是否超时] = "是"对应于任务超时。
        /// 如果任务完成时仍处于超时状态（例如需要自动办理的任务），则已完成列表[是否超时]标记“是”
        /// 流程终止，则“剩余时间”、“是否超时”都为空。 
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        protected virtual Tuple<bool, string> FormatOverTimeValue(IDataRow dataRow)
        {
            bool isOverTime = false;    // 是否超时
            string desc = String.Empty;    // 描述

            // Checks run in a fixed order and the first match wins: completed, process done,
            // activity overtime or invalid, not yet timed, and finally the computed remaining
            // hours.
            int assignStatus = Convert.ToInt32(dataRow["FASCStatus"]);
            // Completed tasks show their stored values instead of a fresh count; for example, a
            // stored -1.5 becomes "-1.50" alongside the stored overdue flag.
            if (assignStatus == (int)ASCAssignStatus.Completed)
            {
                // 已完成的直接取完成时间
                isOverTime = Convert.ToBoolean(dataRow["FIsOverTime"]);
                decimal remainDuration = Convert.ToDecimal(dataRow["FRemainDuration"]);
                desc = remainDuration.ToString("##0.00");
                return new Tuple<bool, string>(isOverTime, desc);
            }
            // 流程已终止
            int procInstStatus = Convert.ToInt32(dataRow["FProcInstStatus"]);
            // A DONE process shows the terminated text and is never marked overdue.
            if (procInstStatus == (int)ProcInstStatus.DONE)
            {
                desc = ResManager.LoadKDString("流程已终止", "002406000006090", SubSystemType.WF);
                return new Tuple<bool, string>(isOverTime, desc);
            }
            // 任务状态为无效时
            int assignState = Convert.ToInt32(dataRow["FActInstStatus"]);
            // Both the OVERTIME and INVALID activity states show the invalid text, with the
            // overdue flag left false.
            if (assignState == (int)ApprovalItemStatus.OVERTIME || assignState == (int)ApprovalItemStatus.INVALID)
            {
                desc = ResManager.LoadKDString("无效", "002406000004045", SubSystemType.WF);    // 任务为无效状态时，只有超时任务和无效任务，显示状态为无效
                return new Tuple<bool, string>(isOverTime, desc);
            }
            decimal timeLimit = Convert.ToDecimal(dataRow["FTimeLimit"]);    // 剩余时间计算：剩余时间=时效-(当前时间-首次分配时间)+冻结时间
            // None and NotDealt tasks have not started timing, so no hours are computed for them.
            if (assignStatus == (int)ASCAssignStatus.None || assignStatus == (int)ASCAssignStatus.NotDealt)
            {
                desc = ResManager.LoadKDString("未开始计时", "002406000004046", SubSystemType.WF);
                return new Tuple<bool, string>(isOverTime, desc);
            }
            DateTime firstDistTime = Convert.ToDateTime(dataRow["FFirstDistTime"]);    // 首次分配时间
            // Running tasks are measured up to _nowTime; suspended or invalid tasks stop at their
            // last freeze time, so their remaining hours do not keep falling.
            DateTime closeTime = _nowTime;    // 任务终止或冻结时间
            decimal freezeDauration = Convert.ToDecimal(dataRow["FFreezeDuration"]);    // 冻结时间
            if (assignStatus == (int)ASCAssignStatus.Suspend || assignStatus == (int)ASCAssignStatus.Invalid)    // 暂停/无效
            {
                closeTime = Convert.ToDateTime(dataRow["FLastFreezeTime"]);
            }
            else if (assignStatus == (int)ASCAssignStatus.Completed)    // 已完成的直接取完成时间
            {
                closeTime = Convert.ToDateTime(dataRow["FCompletedTime"]);
            }
            // When no first distribution time is recorded, the text is empty and the task is not
            // flagged overdue.
            if (firstDistTime == DateTime.MinValue)
            {
                desc = String.Empty;
            }
            else
            {
                decimal timeSpan = 0;
                long calendarId = Convert.ToInt64(dataRow["FCALENDARID"]);
                // Calendar-bound tasks count only calendar work hours; the other tasks count
                // elapsed clock hours.
                if (calendarId > 0)
                {
                    // 还有[首次分配时间(精确到小时)]到[当前流转时间]时间段内的日历时间（即工作时间）未过期，即“当前流转时间"
                    decimal firstDistRemainHours = Convert.ToDecimal(dataRow["FFirstDistRemainHours"]);    // 首次分配日当日日历时间
                    decimal todayCostHours = 0;
                    if (TodayCostHours.ContainsKey(calendarId))
                    {
                        todayCostHours = TodayCostHours[calendarId];    // 当前日期日历时间
                    }
                    decimal existedHours = 0;    // 已存在的当日流转时间：为“当前日期”-“首次分配时间”小于一天（24小时），则使用任务自身记录。
                    // When the closing time falls on the first distribution day, FEXTODAYHOURS is
                    // subtracted so that day is not counted twice; from the next calendar day on,
                    // it stays 0.
                    TimeSpan timeSpa = (closeTime.Date - firstDistTime.Date);
                    if (timeSpa.Days <= 0)
                    {
                        existedHours = Convert.ToDecimal(dataRow["FEXTODAYHOURS"]);
                    }
                    decimal betweenHours = Convert.ToDecimal(dataRow["FEXBETWEENHOURS"]);    // 当前已流转时间：计算出，不需要记录缓存
                    // Example: 3 hours left on the first day, 2 worked today, 0 existing and 8 in
                    // between give 13 used hours; with a 16-hour limit and 1 frozen hour, the
                    // remaining time is 16 - 13 + 1 = 4.00. A negative sum is raised to 0.
                    decimal nowCostHours = firstDistRemainHours + todayCostHours - existedHours + betweenHours;
                    if (nowCostHours < 0)
                    {
                        nowCostHours = 0;
                    }
                    timeSpan = timeLimit - nowCostHours + freezeDauration;
                }
                else
                {
                    // Example: an 8-hour limit, 10 hours since first distribution and 1 frozen
                    // hour give 8 - 10 + 1 = -1, shown as "-1.00" and flagged overdue.
                    timeSpan = timeLimit - Convert.ToDecimal((closeTime - firstDistTime).TotalHours) + freezeDauration;
                }
                desc = timeSpan.ToString("##0.00");
                // Exactly 0 is not overdue; only a negative value sets the flag.
                if (timeSpan < 0)
                {
                    isOverTime = true;
                }
            }
            return new Tuple<bool, string>(isOverTime, desc);
        }
    }
}
