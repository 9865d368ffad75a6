/*
 * Shows a workflow chart for a process instance, a process version or a process definition, chosen
 * from the serialized "ProcKeys" parameter that OnInitialize parses into the id fields.
 * AfterBindData builds the chart metadata and adjusts activity states from the router and the
 * instance status tables. For live instances it may overlay prediction results, then sends the
 * designer XML to the FWorkflowChart control. Toolbar clicks and chart events open child forms
 * (history list, instance bill, activity details, flow way) or toggle hideable lines. The lazily
 * loaded _processVersion is shared by the toggle and the details checks, and prediction may poll
 * on a background task that updates the chart again.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Assignment.WorkflowPrediction;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Kingdee.BOS.ApprovalFlow.Elements;


namespace Kingdee.BOS.Workflow.PlugIns.Chart
{
    [HotUpdate]
    public class WorkflowChartPlugIn : AbstractDynamicFormPlugIn
    {
        #region 字段
        private readonly string _activityDetailsFormId = "WF_D_ActivityDetails";//活动明细标识
        private readonly string _flowWayFormId = "WF_D_FlowWay";//流程轨迹标识
        private readonly string _procInstViewFormId = "WF_ProcInstBillView";//流程实例表单标识
        /// <summary>
        /// An empty string means no instance was given. Many paths test this with
        /// IsNullOrWhiteSpace, and ShowWorkflowWay compares it with "" exactly.
        /// </summary>
        private string _procInstId = "";//流程实例Id
        /// <summary>
        /// Filled only when an instance id is present. The history button and list stay unavailable
        /// unless it holds at least two ids.
        /// </summary>
        private string[] _procInstIds;//流程实例Id列表
        private string _versionId = "";//当前流程版本Id
        private string _procDefId = "";//流程定义Id
        /// <summary>
        /// Loaded lazily by ChartElementsVisibleChange or ShowActivityDetails, and then reused by
        /// both.
        /// </summary>
        private Process _processVersion;//当前流程数据
        /// <summary>
        /// Passed to ElementsVisibleChange and then flipped, so successive toggle clicks send true,
        /// false, true, and so on.
        /// </summary>
        private bool _chartStatu = true;//完整流程和最简流程图形状态
        /// <summary>
        /// Set from the optional "hideMenuItem" parameter. When it is true, HideMainMenuItem hides
        /// the exit button after binding.
        /// </summary>
        private bool _hideMenuItem;
        /// <summary>
        /// Set in BeforeClosed and read by the prediction polling loop so that it stops once the
        /// form is closing.
        /// </summary>
        private bool isViewClosed = false;
        #endregion

        /// <summary>
        /// 单据界面初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // "ProcKeys" is mandatory. Without it a NullReferenceException with a localized
            // message is thrown before any field is set.
            object customParameter = e.Paramter.GetCustomParameter("ProcKeys");
            if (customParameter == null)
            {
                throw new NullReferenceException(ResManager.LoadKDString("参数不能为空", "002406030017368", SubSystemType.WF));
            }
            string text = customParameter.ToString();
            // The JSON is expected to carry ProcInstanceId, VersionId and ProcDefId, the same
            // shape that ShowWorkflowChartForm builds.
            JSONObject customParms = KDObjectConverter.DeserializeObject<JSONObject>(text);
            this.GetChartData(customParms);
            if (!string.IsNullOrWhiteSpace(this._procInstId))
            {
                // Related instance ids are fetched only for instance charts; version and
                // definition charts leave the array null.
                this._procInstIds = WorkflowChartServiceHelper.GetProcInstIds(base.Context, this._procInstId);
            }
            object customParameter2 = e.Paramter.GetCustomParameter("hideMenuItem");
            if (customParameter2 != null)
            {
                // Convert.ToBoolean accepts a bool or a "True"/"False" string; any other string
                // throws a FormatException.
                this._hideMenuItem = Convert.ToBoolean(customParameter2);
            }
        }

        /// <summary>
        /// 界面加载完成后操作
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // ShowWorkflowChart throws when no chart can be found, so the toolbar adjustments
            // below run only after a chart was set.
            this.ShowWorkflowChart();
            // Version and definition charts have no instance, so every button that needs an
            // instance id is hidden.
            if (string.IsNullOrWhiteSpace(this._procInstId))
            {
                View.GetMainBarItem("TBREFRESH").Visible = false;
                View.GetMainBarItem("TBBTNDETAILS").Visible = false;
                View.GetMainBarItem("TBBTNFLOWWAY").Visible = false;
                View.GetMainBarItem("TBFLOWINFO").Visible = false;
            }
            // A single instance has no history to choose from, so the list button is shown only
            // for two or more ids.
            if (_procInstIds == null || _procInstIds.Length <= 1)
            {
                View.GetMainBarItem("TBHISTORYLIST").Visible = false;
            }
            this.HideMainMenuItem();
        }

        /// <summary>
        /// 自定义按钮事件
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            string key = e.Key;
            string eventName = e.EventName;
            // Only these two event names are handled; they come from the chart control, with the
            // payload in e.EventArgs. All other events are ignored.
            if (eventName == "ShowDetails")
            {
                this.ShowActivityDetails(e.EventArgs);
                return;
            }
            else if (eventName == "ShowFlowWay")
            {
                this.ShowWorkflowWay(e.EventArgs);
            }
        }

        /// <summary>
        /// 主菜单点击之后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            base.AfterBarItemClick(e);
            // The key is upper-cased so that the match against the uppercase constants does not
            // depend on case.
            string text = e.BarItemKey.ToUpperInvariant();
            switch (text)
            {
                case "TBBTNSHOWFULLCHART":
                    this.ChartElementsVisibleChange();
                    return;
                case "TBHISTORYLIST":
                    this.ShowHistoryList();
                    return;
                case "TBFLOWINFO":
                    this.ShowFlowInfo();
                    return;
                default:
                    return;
            }
        }

        #region 显示流程历史列表界面
        /// <summary>
        /// 显示流程历史列表界面
        /// </summary>
        private void ShowHistoryList()
        {
            // Repeats the visibility rule from AfterBindData, so a click with fewer than two ids
            // does nothing.
            if (this._procInstIds == null || this._procInstIds.Length <= 1)
            {
                return;
            }
            // The ids are joined with "','" and wrapped in quotes by the filter. For example, ids
            // a and b give FPROCINSTID in ('a','b').
            string inClause = string.Join("','", _procInstIds);
            ListShowParameter listShowParameter = new ListShowParameter();
            listShowParameter.FormId = _procInstViewFormId;
            listShowParameter.IsShowQuickFilter = false;
            // The list opens as a single-select lookup, so the callback receives a
            // ListSelectedRowCollection of which only the first row is used.
            listShowParameter.IsLookUp = true;
            listShowParameter.MultiSelect = false;
            listShowParameter.ListFilterParameter.Filter = string.Format("FPROCINSTID in ('{0}')", inClause);
            View.ShowForm(listShowParameter, result =>
            {
                object returnData = result.ReturnData;
                if (returnData == null)
                {
                    return;
                }
                if (!(returnData is ListSelectedRowCollection))
                {
                    return;
                }
                ListSelectedRowCollection listSelectedRowCollection = returnData as ListSelectedRowCollection;
                if (listSelectedRowCollection != null && listSelectedRowCollection.Count > 0)
                {
                    string primaryKeyValue = listSelectedRowCollection[0].PrimaryKeyValue;
                    // The chosen instance opens in a new modal chart form; this form keeps showing
                    // its own instance.
                    this.ShowWorkflowChartForm(primaryKeyValue);
                }
            });
        }
        #endregion

        #region 显示流程单据详情
        /// <summary>
        /// 显示流程单据详情
        /// </summary>
        private void ShowFlowInfo()
        {
            BillShowParameter param = new BillShowParameter();
            param.FormId = _procInstViewFormId;
            // Opens the instance bill read-only, keyed by the current instance id.
            param.PKey = this._procInstId;
            param.Status = OperationStatus.VIEW;
            View.ShowForm(param);
        }
        #endregion

        #region 切换流程图的形状
        /// <summary>
        /// 切换流程图的形状
        /// </summary>
        private void ChartElementsVisibleChange()
        {
            // Prefers loading by instance id and falls back to the version id when there is no
            // instance or the lookup returns null.
            if (this._processVersion == null)
            {
                if (!string.IsNullOrEmpty(this._procInstId))
                {
                    this._processVersion = WorkflowModelServiceHelper.GetProcessByProcInstId(base.Context, this._procInstId);
                }
                if (this._processVersion == null)
                {
                    this._processVersion = WorkflowModelServiceHelper.GetProcessByVersionId(View.Context, this._versionId);
                }
            }
            // If the process does not allow hiding lines, or no line can be hidden, only a notice
            // is shown and _chartStatu stays unchanged.
            if (!this._processVersion.CanHideLinesVisible || this._processVersion.Lines.Where((Line n) => n.CanHide).Count() == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("当前流程图已经是最完整的流程图", "002406030017371", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            (base.View.GetControl("FWorkflowChart") as WorkflowChart).ElementsVisibleChange(this._chartStatu);
            // Flipped after the call, so the next click requests the opposite visibility.
            this._chartStatu = !this._chartStatu;
        }
        #endregion

        #region 显示活动明细
        /// <summary>
        /// 显示活动明细
        /// </summary>
        private void ShowActivityDetails(object par)
        {
            // The payload deserializes to a KeyValuePair whose key is the selected activity id and
            // whose value is its state.
            var beforeSelected = KDObjectConverter.DeserializeObject<KeyValuePair<int, int>>(par.ToString());
            var selectedActivityId = beforeSelected.Key;
            var selectedActivityState = beforeSelected.Value;

            // An id of 0 is reported as no node selected.
            if (selectedActivityId == 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("请选择节点!", "002406030017374", SubSystemType.WF), ResManager.LoadKDString("请选择节点!", "002406030017374", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            // Per their messages, state 0 marks a node not yet executed and state 4 a node that
            // failed. Neither has details to show.
            if (selectedActivityState == 0)
            {
                View.ShowErrMessage(ResManager.LoadKDString("当前节点尚未执行，没有可查看的明细信息!", "002406030017377", SubSystemType.WF), ResManager.LoadKDString("当前节点尚未执行，没有可查看的明细信息!", "002406030017377", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            if (selectedActivityState == 4)
            {
                View.ShowErrMessage(ResManager.LoadKDString("当前节点执行出错，没有可查看的明细信息!", "002406030017380", SubSystemType.WF), ResManager.LoadKDString("当前节点执行出错，没有可查看的明细信息!", "002406030017380", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            // Unlike the toggle, this load uses only the instance id, with no fallback to the
            // version id.
            if (_processVersion == null)
            {
                _processVersion = WorkflowModelServiceHelper.GetProcessByProcInstId(base.Context, _procInstId);
            }
            // The checks run in order (actions, then approval start node, then start node), and
            // the first one that fails shows its message and stops.
            bool includeactions = this.IncludeActions(selectedActivityId);
            if (!includeactions)
            {
                View.ShowErrMessage(ResManager.LoadKDString("当前节点不包含任何动作，没有可查看的明细信息!", "002406030017383", SubSystemType.WF), ResManager.LoadKDString("当前节点不包含任何动作，没有可查看的明细信息!", "002406030017383", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            var isStartOrEndActivity = this.isApprovalStartOrEndActivity(selectedActivityId);
            if (isStartOrEndActivity)
            {
                View.ShowErrMessage(ResManager.LoadKDString("审批流中开始节点和结束节点没有可以查看的明细信息！", "002406030017386", SubSystemType.WF), "", MessageBoxType.Notice);
                return;
            }
            isStartOrEndActivity = this.IsStartActivity(selectedActivityId);
            if (isStartOrEndActivity)
            {
                View.ShowErrMessage(ResManager.LoadKDString("开始节点无可查看的明细信息!", "002406030017389", SubSystemType.WF), ResManager.LoadKDString("开始节点无可查看的明细信息!", "002406030017389", SubSystemType.WF), MessageBoxType.Notice);
                return;
            }
            // Ids and state are passed as strings to the activity details form, which reads them
            // under these keys.
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.CustomParams.Add("procInstId", this._procInstId.ToString());
            dynamicFormShowParameter.CustomParams.Add("activityId", selectedActivityId.ToString());
            dynamicFormShowParameter.CustomParams.Add("activityState", selectedActivityState.ToString());
            dynamicFormShowParameter.FormId = this._activityDetailsFormId;
            View.ShowForm(dynamicFormShowParameter);
        }

        /// <summary>
        /// 当前环节是否包含动作
        /// </summary>
        /// <param name="selectedActivityId">选中的环节Id</param>
        private bool IncludeActions(int selectedActivityId)
        {
            // Takes the first activity with the given id in the loaded process version.
            var selectedActivity = this._processVersion.Activities.FirstOrDefault(n => n.ActivityId == selectedActivityId);
            return selectedActivity.ActionEvents.Count > 0;
        }

        /// <summary>
        /// 当前环节是否是开始环节
        /// </summary>
        /// <param name="selectedActivityId">选中的环节Id</param>
        private bool IsStartActivity(int selectedActivityId)
        {
            var selectedActivity = this._processVersion.Activities.FirstOrDefault(n => n.ActivityId == selectedActivityId);
            // Returns false when no activity has that id.
            return selectedActivity != null && selectedActivity is StartActivity;
        }

        /// <summary>
        /// 当前环节是否是审批流开始环节
        /// </summary>
        /// <param name="selectedActivityId">选中的环节Id</param>
        private bool isApprovalStartOrEndActivity(int selectedActivityId)
        {
            var selectedActivity = this._processVersion.Activities.FirstOrDefault(n => n.ActivityId == selectedActivityId);
            // Only the ApprovalStartActivity type is tested here.
            return selectedActivity != null && selectedActivity is ApprovalStartActivity;
        }
        #endregion

        #region 显示流转轨迹
        /// <summary>
        /// 显示流转轨迹
        /// </summary>
        private void ShowWorkflowWay(object par)
        {
            // GetChartData turns a missing ProcInstanceId into "", which this exact comparison
            // catches.
            if (this._procInstId == "")
            {
                View.ShowMessage(ResManager.LoadKDString("当前流程没有可查看的流转路径", "002406030017392", SubSystemType.WF));
                return;
            }
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.FormId = this._flowWayFormId;
            dynamicFormShowParameter.CustomParams.Add("procInstId", this._procInstId);
            View.ShowForm(dynamicFormShowParameter);
        }
        #endregion

        #region 私有方法
        private void GetChartData(JSONObject customParms)
        {
            // Null values become empty strings, so the three id fields are never null after this
            // runs.
            this._procInstId = (customParms["ProcInstanceId"] ?? "").ToString();
            this._versionId = (customParms["VersionId"] ?? "").ToString();
            this._procDefId = (customParms["ProcDefId"] ?? "").ToString();
        }
        #endregion

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // Only raises the flag for the polling loop; base.BeforeClosed is not called.
            this.isViewClosed = true;
        }
        /// <summary>
        /// 设置当前节点预测数据
        /// </summary>
        /// <param name="chart"></param>
        /// <param name="prediction"></param>
        private void UpdateChartPredictionData(WorkflowChartMetaData chart, WorkflowPredictionResult prediction)
        {
            // Snapshots the non-predicted entries first, so that predicted activities can look up
            // their actual state. Terminated entries then override their activity state and get
            // the localized termination text appended to their tooltip on a new line.
            var completedActInstInfos = prediction.ActInstInfos.Where(r => !r.IsPrediction).ToArray();
            //已结束
            prediction.ActInstInfos.Where(r => r.ActivityStateType == MapStateResult.Terminated).ToList()
                .ForEach(r =>
                {
                    chart.DictActivityState[r.ActivityId] = (int)MapStateResult.Terminated;
                    if (chart.DictActivityToolTip.ContainsKey(r.ActivityId))
                    {
                        chart.DictActivityToolTip[r.ActivityId] = chart.DictActivityToolTip[r.ActivityId] + "\r\n" + ResManager.LoadKDString("流程终止", "002406030034423", SubSystemType.WF);
                    }
                    else
                    {
                        chart.DictActivityToolTip[r.ActivityId] = ResManager.LoadKDString("流程终止", "002406030034423", SubSystemType.WF);
                    }
                });

            prediction.ActInstInfos.Where(r => r.IsPrediction).ToList()
                .ForEach(preActInfo =>
                {
                    // Picks the last completed entry for the same activity, so an activity that
                    // ran several times takes its most recent state.
                    var completedActInfo = completedActInstInfos.Any(r => r.ActivityId == preActInfo.ActivityId) ? completedActInstInfos.Last(r => r.ActivityId == preActInfo.ActivityId) : null;

                    if (completedActInfo != null)
                    {
                        // A last action result of "Cancel" gets state -1, the same value as a
                        // predicted activity with no completed entry.
                        if (completedActInfo.ActionDetails.Any() && completedActInfo.ActionDetails.Last().ActionResultId == "Cancel")
                        {
                            chart.DictActivityState[preActInfo.ActivityId] = -1; //转发后撤销，未获取到转发人会出现没有处理人的异常情况，这里先这样实现
                        }
                        else
                        {
                            chart.DictActivityState[preActInfo.ActivityId] = (int)completedActInfo.ActivityStateType;
                        }
                    }
                    else
                    {
                        chart.DictActivityState[preActInfo.ActivityId] = -1;
                    }

                    // Predicted receiver names are comma-joined and either appended to the
                    // existing tooltip on a new line or used as the whole tooltip.
                    if (chart.DictActivityToolTip.ContainsKey(preActInfo.ActivityId))
                    {
                        chart.DictActivityToolTip[preActInfo.ActivityId] = chart.DictActivityToolTip[preActInfo.ActivityId]
                            + "\r\n" + ResManager.LoadKDString("预测处理人：", "002406030040707", SubSystemType.WF) + string.Join(",", preActInfo.ActionDetails.Select(r => r.ReceiverName));
                    }
                    else
                    {
                        chart.DictActivityToolTip[preActInfo.ActivityId] = ResManager.LoadKDString("预测处理人：", "002406030040707", SubSystemType.WF) + string.Join(",", preActInfo.ActionDetails.Select(r => r.ReceiverName)); ;
                    }
                    // The display name of each predicted activity is replaced with the name from
                    // the prediction.
                    chart.DictItemName[preActInfo.ActivityId] = preActInfo.ActivityName;
                });

            // Line breaks are flattened to spaces before the XML goes to the control, as in
            // ShowWorkflowChart. The chart is then pushed again.
            chart.DesignerXml = chart.DesignerXml.Replace('\n', ' ').Replace('\r', ' ');
            (base.View.GetControl("FWorkflowChart") as WorkflowChart).SetDesignerXml(chart);
        }

        /// <summary>
        /// 获取流程预测测试信息
        /// </summary>
        /// <param name="chart"></param>
        private void ShowWorkflowPrediction(WorkflowChartMetaData chart)
        {
            // Prediction applies only to instance charts.
            if (string.IsNullOrEmpty(_procInstId))
            {
                return;
            }
            var ctx = View.Context;
            //流程图上是否显示预测
            //流程预测 显示该表达式为参数，默认值为False，如果要看到预测数据的话，这里设置为True
            var WorkflowPredictionEnable = Convert.ToBoolean(Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.GetParamter(ctx, 0, 0, "WF_SystemParameter", "FWorkflowPredictionEnable", 0) ?? "False");
            if (!WorkflowPredictionEnable)
            {
                return;
            }

            // If the first request already reports Completed, the result is applied synchronously
            // and no background work starts.
            WorkflowPredictionResult prediction = AssignmentServiceHelper.GetWorkflowPrediction(ctx, this._procInstId, new WorkflowPredictionOption()
            { ShowAllBranch = true });

            if (prediction.WorkflowPredictionState == WorkflowPredictionState.Completed)
            {
                UpdateChartPredictionData(chart, prediction);
                return;
            }

            // Otherwise a progress form is shown while the prediction is polled on a background
            // task.
            ViewUtils.ShowProcessFormDefault(View, fr => { }, false, ResManager.LoadKDString("正在预测流程...", "002406030040823", SubSystemType.WF));

            MainWorker.QuequeTask(View.Context, () =>
            {
                // Polls up to 100 times, one second apart (about 100 seconds). It stops early when
                // the view is gone, the form is closing, or the prediction completes. Later polls
                // ask only for the result.
                for (int i = 0; i < 100; i++)
                {
                    if (View == null || isViewClosed)
                    {
                        break;
                    }
                    Thread.Sleep(1000);
                    prediction = AssignmentServiceHelper.GetWorkflowPrediction(ctx, this._procInstId, new WorkflowPredictionOption()
                    { ShowAllBranch = true, GetPredictionResultOnly = true });

                    if (prediction.WorkflowPredictionState == WorkflowPredictionState.Completed)
                    {
                        break;
                    }
                }
                // The last result is applied even when the loop ended without a Completed state.
                UpdateChartPredictionData(chart, prediction);
                // The chart update is sent to the client first. The progress value is then set to
                // 100 and sent again, so the progress form sees completion.
                View.SendDynamicFormAction(View);
                View.Session["ProcessRateValue"] = 100;
                View.SendDynamicFormAction(View);
            }
            , ar =>
            {
                // Background failures are only logged; the chart keeps whatever state it last
                // received.
                if (!ar.Success && ar.Exception != null)
                {
                    LoggerWithContext.Error(base.Context, "WorkflowPrediction", "预测流程。", ar.Exception);
                }
            }
            );
        }
        private void ShowWorkflowChart()
        {
            #region 获取流程图
            WorkflowChartMetaData chart = null;
            // Ids are tried in priority order: instance id, then version id, then definition id.
            // Only instance charts get the state adjustments.
            if (!string.IsNullOrWhiteSpace(this._procInstId))
            {
                chart = WorkflowChartServiceHelper.GetWorkflowChartByProcInstId(base.View.Context, this._procInstId);
                // A row in T_WF_PROCINSTHIS (the scalar defaults to -1 when none) marks a history
                // instance. This flag picks history or live tables for the queries below and skips
                // prediction.
                var isEnableHistory = DBServiceHelper.ExecuteScalar<int>(base.Context, $"SELECT 1 FROM T_WF_PROCINSTHIS WHERE FPROCINSTID=@FPROCINSTID", -1, new SqlParam("@FPROCINSTID", KDDbType.String, this._procInstId)) > 0;
                if (!isEnableHistory)
                {
                    // The same parameter is read again inside ShowWorkflowPrediction; both reads
                    // must be true for prediction to run.
                    var WorkflowPredictionEnable = Convert.ToBoolean(Kingdee.BOS.ServiceHelper.SystemParameterServiceHelper.GetParamter(base.Context, 0, 0, "WF_SystemParameter", "FWorkflowPredictionEnable", 0) ?? "False");
                    if (WorkflowPredictionEnable)
                    {
                        // Prediction may already send this chart to the control. The same object
                        // is changed further below and sent again at the end of this method.
                        ShowWorkflowPrediction(chart);
                    }
                }

                // For each activity that has a tooltip, the last router entry for that activity is
                // used. Only Deal and Terminated states are copied onto the chart.
                var activityInfos = WorkflowChartServiceHelper.GetProcessRouter(base.Context, this._procInstId);

                chart.DictActivityToolTip.Keys.ToList().ForEach(actId =>
                {
                    var lastActivInfo=activityInfos.LastOrDefault(r => r.ActivityId==actId);
                    if (lastActivInfo==null)
                    {
                        return;
                    }
                    if (lastActivInfo.ActivityStateType==MapStateResult.Deal|| lastActivInfo.ActivityStateType==MapStateResult.Terminated)//流程送审未发送异常未保存的数据不刷新
                    {
                        chart.DictActivityState[actId] = (int)lastActivInfo.ActivityStateType;
                    }
                });

                // Reads the instance status from the history or the live table, with -1 when no
                // row exists.
                int status = DBServiceHelper.ExecuteScalar<int>(base.Context, isEnableHistory ? $"SELECT FSTATUS FROM T_WF_PROCINSTHIS WHERE FPROCINSTID=@FPROCINSTID" : $"SELECT FSTATUS FROM T_WF_PROCINST WHERE FPROCINSTID=@FPROCINSTID", -1, new SqlParam("@FPROCINSTID", KDDbType.String, this._procInstId));
                // Only statuses 3 and 4 cause an adjustment to the latest activity.
                if (status == 4 || status == 3)
                {
                    // Sorting by FACTINSTID descending makes the scalar the activity of the newest
                    // activity instance. The default of 0 means none, hence the > 0 check.
                    var bugInActivityId = DBServiceHelper.ExecuteScalar<int>(base.Context, isEnableHistory ? $"SELECT FACTIVITYID FROM T_WF_ACTINSTHIS WHERE FPROCINSTID = @FPROCINSTID ORDER BY FACTINSTID DESC" : $"SELECT FACTIVITYID FROM T_WF_ACTINST WHERE FPROCINSTID = @FPROCINSTID ORDER BY FACTINSTID DESC", 0, new SqlParam("@FPROCINSTID", KDDbType.String, this._procInstId));
                    if (bugInActivityId > 0)
                    {
                        if (status == 4)
                        {
                            // For status 4, every activity in state 5 is cleared first, so only
                            // the latest activity ends up with state 5.
                            chart.DictActivityState.Keys.Where(key => chart.DictActivityState[key] == 5).ToList().ForEach(key => chart.DictActivityState.Remove(key));
                            chart.DictActivityState[bugInActivityId] = 5;

                        }
                        else if (status == 3)
                        {
                            // For status 3, the latest activity is marked 4 only when no activity
                            // already has state 4.
                            var cActivInfos = chart.DictActivityState.Keys.Where(key => chart.DictActivityState[key] == 4).ToList();
                            if (cActivInfos.Count == 0)//没有用户任务节点进行异常提示
                            {
                                chart.DictActivityState[bugInActivityId] = 4;
                            }
                        }
                    }
                }
            }
            else if (!string.IsNullOrWhiteSpace(_versionId))
            {
                chart = WorkflowChartServiceHelper.GetWorkflowChartByVersionId(base.View.Context, this._versionId);
            }
            else if (!string.IsNullOrWhiteSpace(_procDefId))
            {
                chart = WorkflowChartServiceHelper.GetWorkflowChartByProcDefId(base.View.Context, this._procDefId);
            }

            // Reached when all three ids are blank or the chosen lookup returns null.
            if (chart == null)
            {
                throw new KDBusinessException("wf", ResManager.LoadKDString("参数传递错误，参数必须为流程定义Id、版本Id或流程实例Id中的一种", "002406030017395", SubSystemType.WF));
            }
            if (string.IsNullOrEmpty(chart.DesignerXml))
            {
                throw new KDBusinessException("wf", ResManager.LoadKDString("未找到对应的流程图信息", "002406030017398", SubSystemType.WF));
            }
            #endregion

            // Line breaks in the designer XML are replaced with spaces before it is handed to the
            // chart control.
            chart.DesignerXml = chart.DesignerXml.Replace('\n', ' ').Replace('\r', ' ');
            (base.View.GetControl("FWorkflowChart") as WorkflowChart).SetDesignerXml(chart);
        }

        private void ShowWorkflowChartForm(string procInstId)
        {
            // Builds the same ProcKeys shape that OnInitialize expects, with only the instance id
            // filled.
            var customParmsObj=new JSONObject();
            customParmsObj.Add("ProcInstanceId", procInstId);
            customParmsObj.Add("VersionId", "");
            customParmsObj.Add("ProcDefId", "");
            var param = new DynamicFormShowParameter();
            param.FormId = WFDynamicFormConst.CHART_FORMID;
            // Opens the chart form modally over this one.
            param.OpenStyle.ShowType = ShowType.Modal;
            param.CustomParams.Add("ProcKeys", KDObjectConverter.SerializeObject(customParmsObj));
            View.ShowForm(param);
        }

        private void HideMainMenuItem()
        {
            if (!this._hideMenuItem)
            {
                return;
            }
            // The exit item is null-checked before it is hidden.
            var exitMainMenu = base.View.GetMainBarItem("tbBtnExit");
            if (exitMainMenu != null)
            {
                exitMainMenu.Visible = false;
            }
        }
    }
}
