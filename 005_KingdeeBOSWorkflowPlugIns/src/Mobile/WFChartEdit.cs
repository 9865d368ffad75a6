/*
 * Renders a workflow process instance on a mobile form as a vertical list of activity rows ending
 * in an end node, and shows the approvers of a row the user double-clicks. The instance id comes
 * from a custom form parameter at initialization. After data binding, and on each tick of the page
 * timer, BindActivityInfos checks whether the instance is still running and whether its prediction
 * is still queued. While the prediction is queued it waits for up to two runs before drawing.
 * Drawing walks the real route from the start activity, appends predicted activities, and keeps
 * them in _chartActivityInfos. The indexes of that list match the list rows that ShowUsersLayer
 * reads on double-click.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper.VelvaLia;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Engine;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.Runtime;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流状态图插件
    /// </summary>
    [Description("工作流流程图插件")]
    public class WFChartEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// Makes sure StartTimer is called only once, even though BindActivityInfos may return
        /// early on several runs while the prediction is queued.
        /// </summary>
        private bool isStartTimer;

        public override void OnInitialize(Core.DynamicForm.PlugIn.Args.InitializeEventArgs e)
        {
            // The id is read only when the caller passed it; otherwise _instId stays empty and
            // AfterBindData and TimerTick skip binding.
            if (e.Paramter.GetCustomParameter("__WFINSTID") != null)
            {
                this._instId = e.Paramter.GetCustomParameter("__WFINSTID").ToString();
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            // 如果存在_instId
            if (!string.IsNullOrWhiteSpace(this._instId))
            {
                this.BindActivityInfos(this._instId);
            }

            // 显示审批节点的人员信息
            this.View.AddHtmlFragments("../mobile/template/wf/billDetailTpl.html", "");
            // The template fragment and its localized total-users text are sent whether or not an
            // instance id was given; ShowUsersLayer later calls methods of the same
            // MOB_XWFBillDetailTpl client object.
            JSONObject language = this.LoadLanguage();
            this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.setLanguage", language);
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            // The event row is 1-based while _chartActivityInfos is 0-based, matching the row + 1
            // offset used for formatting; the trailing end-node row maps to index Count and is
            // ignored by ShowUsersLayer.
            this.ShowUsersLayer(e.Row - 1);
        }

        public override void TimerTick(string timerkey)
        {
            // Only the timer started under this page's id triggers a rebind; BindActivityInfos
            // itself returns at once after _isStopTimer has been set.
            if (StringUtils.EqualsIgnoreCase(this.View.PageId, timerkey) && !string.IsNullOrWhiteSpace(this._instId))
            {
                this.BindActivityInfos(this._instId);
            }
        }

        /// <summary>
        /// Activities in display order, one per chart row except the end node;
        /// GetChartActivityInfos fills it and ShowUsersLayer reads it by row index.
        /// </summary>
        private List<ChartActivityInfo> _chartActivityInfos = new List<ChartActivityInfo>();
        /// <summary>
        /// Predicted activities, deduplicated by ActivityId and marked Unknown, which are appended
        /// after the real route. The list is not cleared, but the full render that appends it runs
        /// once, because _isStopTimer is set before that render.
        /// </summary>
        private List<ChartActivityInfo> _planChartActivityInfos = new List<ChartActivityInfo>();

        private string _instId = string.Empty;

        private void ShowUsersLayer(int row)
        {
            // Skips the end-node row, whose index equals the activity count, and any row past the
            // list.
            if (row >= this._chartActivityInfos.Count)
            {
                return;
            }

            ChartActivityInfo info = this._chartActivityInfos[row];
            List<JSONObject> leftReceivers = new List<JSONObject>();
            List<JSONObject> rightReceivers = new List<JSONObject>();
            List<int> userIds = new List<int>();

            // 获取左侧的动作明细，预测中活动只有仍在执行中的明细
            var actionDetails = GetActionDetails(info);

            // For an activity still waiting to run, actions already completed go to a second list
            // so finished and pending approvers are sent separately; for any other state all
            // filtered actions go to the left list.
            foreach (ChartActionInfo action in actionDetails)
            {
                // 右侧动作明细
                if (info.ActivityStateType == MapStateResult.WaitRun && action.IsCompleted)
                {
                    JSONObject obj = new JSONObject();
                    obj["id"] = action.Receivers;
                    obj["name"] = action.ReceiverName;
                    rightReceivers.Add(obj);
                }
                else
                {
                    JSONObject obj = new JSONObject();
                    obj["id"] = action.Receivers;
                    obj["name"] = action.ReceiverName;
                    leftReceivers.Add(obj);
                }

                // Receivers is converted to an int user id for the photo lookup.
                userIds.Add(Convert.ToInt32(action.Receivers));
            }

            JSONObject element = new JSONObject();
            element["receivers"] = leftReceivers;
            element["activityName"] = info.ActivityName;
            element["activityState"] = info.ActivityStateType;
            element["actionResult"] = this.GetStatus(info);
            element["actionResultId"] = "";
            // Both counts are the size of the left list; the right element carries its own counts
            // below.
            element["receiverCount"] = leftReceivers.Count;
            element["waiterCount"] = leftReceivers.Count;
            element["opinion"] = "";
            element["flowDate"] = info.CreateTime;
            element["flowTime"] = info.CreateTime;

            // Photos for the users of both lists are fetched in one call and sent before the layer
            // is shown.
            var photos = VelvaLiaAccessServiceHelper.GetPersonImgsByUserIds(Context, userIds);
            View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.setUserPhotos", photos);

            // A waiting activity with completed approvers sends two elements as an array to
            // showUsersLayers: the pending one, and a completed one with state Completed and the
            // approved text. Otherwise the single element goes to showUsersLayer.
            if (rightReceivers.Count > 0)
            {
                JSONArray jsonArray = new JSONArray();
                jsonArray.Add(element);
                JSONObject rightElement = new JSONObject();
                rightElement["receivers"] = rightReceivers;
                rightElement["activityName"] = info.ActivityName;
                rightElement["activityState"] = MapStateResult.Completed;
                rightElement["actionResult"] = ResManager.LoadKDString("已审核", "00215573030036911", Kingdee.BOS.Resource.SubSystemType.WORKFLOW, new object[0]);
                rightElement["receiverCount"] = rightReceivers.Count;
                rightElement["waiterCount"] = rightReceivers.Count;
                rightElement["flowDate"] = info.CreateTime;
                rightElement["flowTime"] = info.CreateTime;
                jsonArray.Add(rightElement);
                View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.showUsersLayers", jsonArray);
                return;
            }

            this.View.InvokeMobileClientJsMethod("MOB_XWFBillDetailTpl.showUsersLayer", element);
        }

        private JSONObject LoadLanguage()
        {
            JSONObject language = new JSONObject();
            // The {0} placeholder is sent unformatted.
            language.Add("totalUser", ResManager.LoadKDString("共{0}人", "002406030031803", Kingdee.BOS.Resource.SubSystemType.WORKFLOW, new object[0]));
            return language;
        }

        /// <summary>
        /// Counts the runs of BindActivityInfos that get past the stop check; the third such run
        /// stops waiting for a queued prediction.
        /// </summary>
        private int _timerNumberOfRun;

        /// <summary>
        /// 当前活动列表
        /// </summary>
        /// <param name="procInstId"></param>
        private void BindActivityInfos(string procInstId)
        {
            // _isStopTimer serves both as the lock target and as the stop flag; the lock
            // serializes the initial bind with timer ticks.
            lock (_isStopTimer)
            {
                // 如果已经停止检查了，直接返回
                if (_isStopTimer.Equals(true))
                {
                    return;
                }
                // Worked example: the bind after data binding is run 1 and the first tick is run
                // 2. Both wait while the prediction is queued, and run 3 shows the queued message.
                _timerNumberOfRun++;
                //清空数据，避免重复加载
                this._chartActivityInfos.Clear();

                var fontColors = new List<MobileFormatCondition>();
                var row = 0;

                // 预测相关
                WorkflowPredictionResult predictionResult = null;

                // 先获取流程实例的状态，如果已经完成，则不需要显示预测状态
                var procInstStatus = ProcManageServiceHelper.GetProcInstStatus(this.Context, new string[] { procInstId });
                // A prediction is requested only when the instance is in process or its status
                // can't be read; for any other state predictionResult stays null and only the real
                // route is drawn.
                if (procInstStatus == null || procInstStatus.Count == 0 || procInstStatus[0].State == ProcessStateType.InProcess)
                {
                    // 采用异步的方式获取预测信息，如果已加载完成则显示预测相关信息，如果未加载完成则显示预测任务正在位置中
                    predictionResult = AssignmentServiceHelper.GetWorkflowPrediction(this.Context, procInstId);

                    // ORDERED means the prediction task is still in the queue.
                    if (predictionResult.WorkflowPredictionState == Kingdee.BOS.Workflow.Assignment.WorkflowPrediction.WorkflowPredictionState.ORDERED) // 预测任务正在队列中
                    {
                        // On the third run the message is shown but the method does not return. It
                        // goes on to stop the timer and draw the chart with the prediction data at
                        // hand, and pressing OK closes the view.
                        if (_timerNumberOfRun > 2)
                        {
                            View.ShowMessage(ResManager.LoadKDString("当前流程预测处于队列中，请稍后查看。", "00215573030045758", Kingdee.BOS.Resource.SubSystemType.WORKFLOW, new object[0]), MessageBoxOptions.OK, delegate (MessageBoxResult result)
                            {
                                View.Close();
                            });
                        }
                        else
                        {
                            // While waiting, the chart is hidden and the running layout is shown;
                            // returning here leaves _isStopTimer false, so the next tick tries
                            // again.
                            View.GetControl("FFlowChart").Visible = false;
                            View.GetControl("FRunningFlowLayout").Visible = true;

                            if (!isStartTimer)
                            {
                                // Started once; later waiting runs rely on this same timer.
                                View.StartTimer(View.PageId, 3);
                                isStartTimer = true;

                            }
                            return;
                        }
                    }
                }
                //结束定时器
                View.StopTimer(View.PageId);
                // Every later call returns at the stop check, so the chart is built at most once
                // per view.
                _isStopTimer = true;

                View.GetControl("FRunningFlowLayout").Visible = false;
                View.GetControl("FFlowChart").Visible = true;

                // 获取流程图数据，如果没有正确获取到预测结果，则predictionResult==null
                // 同时，如果流程程实例已经完成，则将不会返回预测结果
                var chartActivityInfos = this.GetChartActivityInfos(procInstId, predictionResult);

                // 绘制流程图
                this.Model.BeginIniti();
                // The entry is emptied, then the rows are rebuilt between BeginIniti and EndIniti.
                this.Model.DeleteEntryData("FFlowChart");

                foreach (var info in chartActivityInfos)
                {
                    // row is the 0-based model index of the new row. The format conditions below
                    // address it as row + 1, the same 1-based numbering that EntityRowDoubleClick
                    // undoes with e.Row - 1.
                    row = this.Model.GetEntryRowCount("FFlowChart");
                    this.Model.CreateNewEntryRow("FFlowChart");
                    this.Model.SetValue("FName", info.ActivityName, row);

                    // Countersign rows get a visible badge with a locale-specific image; other
                    // rows hide the badge explicitly.
                    if (info.IsCountersign)
                    {
                        fontColors.Add(new MobileFormatCondition()
                        {
                            Key = "FCountersign",
                            Visible = true,
                            Row = row + 1
                        });
                        var imgkey = this.GetCounterSignImg();
                        fontColors.Add(new MobileFormatCondition()
                        {
                            Key = "FCountersign",
                            ImageKey = imgkey,
                            Row = row + 1
                        });
                    }
                    else
                    {
                        fontColors.Add(new MobileFormatCondition()
                        {
                            Key = "FCountersign",
                            Visible = false,
                            Row = row + 1
                        });
                    }

                    // Waiting activities get an orange background, orange status text and an arrow
                    // image. Unknown, which AddPlanActivity assigns to predicted activities, is
                    // greyed. Completed and other states keep the default format.
                    switch (info.ActivityStateType)
                    {
                        case MapStateResult.WaitRun:
                            fontColors.Add(new MobileFormatCondition()
                            {
                                Key = "FStatusFlowLayout",
                                BackColor = "253,163,43",
                                Row = row + 1
                            });
                            // 箭头颜色修改和显示
                            fontColors.Add(new MobileFormatCondition()
                            {
                                Key = "FDownImg",
                                ImageKey = "downarrow_x.png",
                                Row = row + 1,
                            });

                            fontColors.Add(new MobileFormatCondition()
                            {
                                Key = "FStatus",
                                ForeColor = "253,163,43",
                                Row = row + 1
                            });

                            break;
                        case MapStateResult.Unknown:
                            fontColors.Add(new MobileFormatCondition()
                            {
                                Key = "FStatusFlowLayout",
                                BackColor = "196,204,210",
                                Row = row + 1
                            });
                            fontColors.Add(new MobileFormatCondition()
                            {
                                Key = "FName",
                                ForeColor = "#98A1A8",
                                Row = row + 1
                            });
                            fontColors.Add(new MobileFormatCondition()
                            {
                                Key = "FDownImg",
                                ImageKey = "downarrow_x.png",
                                Row = row + 1
                            });
                            break;
                    }

                    // 绘制状态
                    var status = GetStatus(info);
                    // The bullet is added only when there is a status, so predicted rows, whose
                    // status is empty, show none.
                    if (!status.IsNullOrEmptyOrWhiteSpace())
                    {
                        status = "• " + status;
                    }

                    var receiverNm = this.GetReceiverNames(info);

                    this.Model.SetValue("FReceiverNames", receiverNm, row);
                    this.Model.SetValue("FStatus", status, row);
                }

                // The end-node row follows all activity rows and has no entry in
                // _chartActivityInfos.
                row = this.Model.GetEntryRowCount("FFlowChart");
                this.Model.CreateNewEntryRow("FFlowChart");
                this.Model.SetValue("FName", ResManager.LoadKDString("结束节点", "00215573030034061", Kingdee.BOS.Resource.SubSystemType.WORKFLOW, new object[0]), row);
                this.Model.SetValue("FStatus", "", row);

                // The end node is greyed unless the instance is known to be Completed; a null or
                // empty status list also greys it.
                if (procInstStatus == null || procInstStatus.Count == 0 || procInstStatus[0].State != ProcessStateType.Completed)
                {
                    fontColors.Add(new MobileFormatCondition()
                    {
                        Key = "FStatusFlowLayout",
                        BackColor = "196,204,210",
                        Row = row + 1
                    });
                    fontColors.Add(new MobileFormatCondition()
                    {
                        Key = "FName",
                        ForeColor = "#98A1A8",
                        Row = row + 1
                    });
                    fontColors.Add(new MobileFormatCondition()
                    {
                        Key = "FDownImg",
                        ImageKey = "downarrow_x.png",
                        Row = row + 1
                    });
                }

                this.Model.EndIniti();
                // These two conditions target only the end-node row, hiding its down arrow and
                // countersign badge because nothing follows it.
                fontColors.Add(new MobileFormatCondition()
                {
                    Key = "FDownImg",
                    Visible = false,
                    Row = row + 1
                });
                fontColors.Add(new MobileFormatCondition()
                {
                    Key = "FCountersign",
                    Visible = false,
                    Row = row + 1
                });

                // All format conditions collected above are applied in one call, then the list is
                // refreshed.
                View.GetControl<MobileListViewControl>("FFlowChart").setFormat(fontColors);
                this.View.UpdateView("FFlowChart");
            }
        }

        /// <summary>
        /// 获取会签标签的图片
        /// </summary>
        /// <returns></returns>
        private string GetCounterSignImg()
        {
            // The image is chosen by the user's locale LCID; any LCID other than the two matched
            // here falls back to the en-us image.
            if (this.View.Context.UserLocale.LCID == 3076)
            {
                return "workflow/icon-Countersign_zh-hk.png";
            }

            if (this.View.Context.UserLocale.LCID == 2052)
            {
                return "workflow/icon-Countersign.png";
            }

            return "workflow/icon-Countersign_en-us.png";
        }

        /// <summary>
        /// 获取活动的审批人列表
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private string GetReceiverNames(ChartActivityInfo info)
        {
            string result = string.Empty;
            var receivers = GetActionDetails(info);
            var count = receivers.Count;
            // Example: three receivers A, B and C give "A、B、C". With five receivers, the first two
            // names and the count 5 fill the localized pattern. An empty list gives an empty
            // string.
            if (count <= 3)
            {
                result = string.Join("、", receivers.Select(t => t.ReceiverName));
            }
            else
            {
                result = string.Format(ResManager.LoadKDString("{0}、{1}等{2}人", "00215573030033313", Kingdee.BOS.Resource.SubSystemType.WORKFLOW, new object[0]), receivers[0].ReceiverName, receivers[1].ReceiverName, count);
            }

            return result;
        }

        /// <summary>
        /// 获取动作明细，预测中和审批中的明细情况不一样
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private static List<ChartActionInfo> GetActionDetails(ChartActivityInfo info)
        {
            List<ChartActionInfo> result = null;
            // Predicted activities keep all action details, completed ones keep actions finished
            // with a result id, and any other state keeps actions that have an assignment id.
            if (info.IsPrediction)
            {
                result = info.ActionDetails;
            }
            else if (info.ActivityStateType == MapStateResult.Completed)
            {
                result = info.ActionDetails.Where(t => t.IsCompleted && !string.IsNullOrWhiteSpace(t.ActionResultId)).ToList();
            }
            else
            {
                result = info.ActionDetails.Where(t => !string.IsNullOrWhiteSpace(t.AssignId)).ToList();
            }

            return result;
        }

        /// <summary>
        /// 获取活动的审批状态
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        private string GetStatus(ChartActivityInfo info)
        {
            var status = ResManager.LoadKDString("已审核", "00215573030036911", Kingdee.BOS.Resource.SubSystemType.WORKFLOW, new object[0]);

            // Ids 0 and 1 are treated as start activities here and in GetChartActivityInfos, so
            // they read as submitted; the state switch below still overrides this for WaitRun and
            // Unknown.
            if (info.ActivityId == 0 || info.ActivityId == 1)
            {
                status = ResManager.LoadKDString("已提交", "002406000001939", Kingdee.BOS.Resource.SubSystemType.WORKFLOW, new object[0]);
            }

            switch (info.ActivityStateType)
            {
                case MapStateResult.WaitRun:
                    status = ResManager.LoadKDString("审核中", "00215573030033311", Kingdee.BOS.Resource.SubSystemType.WORKFLOW, new object[0]);
                    break;
                case MapStateResult.Unknown:

                    // Empty, so predicted rows show neither status text nor a bullet.
                    status = string.Empty;
                    break;
            }

            return status;
        }

        /// <summary>
        /// 将实际执行的活动数据和预测的数据合并在一起
        /// </summary>
        /// <param name="procInstId"></param>
        /// <param name="predictionResult"></param>
        /// <returns></returns>
        private List<ChartActivityInfo> GetChartActivityInfos(string procInstId, WorkflowPredictionResult predictionResult)
        {
            // 如果预测结果不为空，采用预测结果
            if (predictionResult != null && predictionResult.ActInstInfos != null && predictionResult.ActInstInfos.Count > 0)
            {
                // 先获取实际执行的结果
                var chartActivities = WorkflowChartServiceHelper.GetProcessRouter(View.Context, procInstId);
                // The latest router entry with id 0 or 1 is used as the start activity and heads
                // the list.
                var startActivity = chartActivities.Last(t => t.ActivityId == 0 || t.ActivityId == 1);

                _chartActivityInfos.Add(startActivity);
                // depth tracks recursion levels for RecursionLimitUtils across the whole walk.
                var depth = 0;
                this.AddRealActivity(startActivity, chartActivities, ref depth);

                // 处理预测数据
                var planData = predictionResult.ActInstInfos.Where(t => (t.IsPrediction == true)).ToList();
                // Only entries flagged IsPrediction are passed on, and they are appended after the
                // real route.
                this.AddPlanActivity(planData);
                // Real and predicted activities end up in the same _chartActivityInfos, which is
                // returned and also kept for ShowUsersLayer.
                _chartActivityInfos.AddRange(_planChartActivityInfos);
            }
            else
            {
                // Without a usable prediction result, the chart shows only the real route.
                var chartActivities = WorkflowChartServiceHelper.GetProcessRouter(View.Context, procInstId);
                var startActivity = chartActivities.Last(t => t.ActivityId == 0 || t.ActivityId == 1);

                _chartActivityInfos.Add(startActivity);
                var depth = 0;
                this.AddRealActivity(startActivity, chartActivities, ref depth);
            }

            return _chartActivityInfos;
        }

        private void AddRealActivity(ChartActivityInfo currActivity, List<ChartActivityInfo> activityInfos, ref int depth)
        {
            if(activityInfos == null)
            {
                return;
            }

            // The limit is one more than the number of router entries; depth is passed by
            // reference so every recursive call counts against it.
            var maxDepth = activityInfos.Count + 1;
            RecursionLimitUtils.Run(ref depth, maxDepth, "WFChartEdit.AddRealActivity");

            // 如果下一个等待执行的为预测活动，则处理结束
            if (currActivity.ActivityStateType == MapStateResult.WaitRun)
            {
                return;
            }

            // Successors are router entries whose source is the current activity, excluding id 0,
            // that were not created before the current one; a null time on either side counts as a
            // match.
            var matches = activityInfos.Where(t => (t.SourceActivityId == currActivity.ActivityId && t.ActivityId != 0 && (currActivity.CreateTime == null || t.CreateTime == null || t.CreateTime >= currActivity.CreateTime))).ToList();
            // 获取下一个等待审批的活动
            ChartActivityInfo nextActivity = null;
            if (matches != null)
            {
                // A waiting successor is added and ends the walk without recursion, even when
                // other successors exist.
                nextActivity = matches.FirstOrDefault(t => (t.ActivityStateType == MapStateResult.WaitRun));
                if (nextActivity != null)
                {
                    _chartActivityInfos.Add(nextActivity);
                    return;
                }

                // Otherwise only the first successor is followed, so further branches from the
                // same activity are not drawn.
                nextActivity = matches.FirstOrDefault();

                if (nextActivity != null)
                {
                    // The successor is replaced by the last router entry with the same ActivityId.
                    // For example, if activity 5 appears twice, its second entry is shown.
                    nextActivity = activityInfos.Last(t => t.ActivityId == nextActivity.ActivityId);
                    // An activity id already in the list stops the walk, ending a route that loops
                    // back.
                    if (_chartActivityInfos.Any(t => t.ActivityId == nextActivity.ActivityId))
                    {
                        //已经存在了退出，主要是为了防止循环引用
                        return;
                    }
                    _chartActivityInfos.Add(nextActivity);
                    this.AddRealActivity(nextActivity, activityInfos, ref depth);
                }
            }
        }

        private void AddPlanActivity(List<ChartActivityInfo> planActivityInfos)
        {
            foreach (var t in planActivityInfos)
            {
                {
                    var nextActivity = t;
                    if (nextActivity != null)
                    {
                        // Deduplicates by ActivityId: if the predictions contain activity 7 twice,
                        // only the first is kept.
                        if (!_planChartActivityInfos.Any(m => m.ActivityId == nextActivity.ActivityId))
                        {
                            // This changes the ChartActivityInfo object itself; Unknown drives the
                            // grey styling and the empty status.
                            nextActivity.ActivityStateType = MapStateResult.Unknown;
                            _planChartActivityInfos.Add(nextActivity);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A boxed bool that serves as both the stop flag and the lock object; because the field is
        /// typed object, it is compared with Equals.
        /// </summary>
        private object _isStopTimer = false;
    }

}
