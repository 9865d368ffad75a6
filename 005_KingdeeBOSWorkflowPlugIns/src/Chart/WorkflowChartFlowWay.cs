/*
 * Builds the flow-way grid for one workflow process instance, where each activity on the process
 * route becomes a group of rows with its handlers, results, opinions, completion times and
 * attachment counts. OnInitialize reads the required procInstId parameter, checks whether the
 * instance is in the history tables, loads the route and merges timeout log entries into it.
 * OnLoad then fills the grid from that list. The route list and history flag are shared by the
 * later handlers, which open a detail form on row double-click and an attachment list on
 * attachment-count click.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using sysWeb = System.Web.UI.WebControls;

namespace Kingdee.BOS.Workflow.PlugIns.Chart
{
    [HotUpdate]
    public class WorkflowChartFlowWay : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Process instance id from the procInstId parameter; it keys every query this form runs.
        /// </summary>
        private string _procInstId = "";
        /// <summary>
        /// True only when the hideMenu parameter converts to true; HideMainMenu then hides all
        /// main-menu items.
        /// </summary>
        private bool _hideMenu = false;

        /// <summary>
        /// Route of the process instance, loaded once in OnInitialize and extended with timeout log
        /// entries; SetEntryData builds rows from it and the double-click handler looks activities
        /// up in it.
        /// </summary>
        private List<ChartActivityInfo> activityInfos;

        /// <summary>
        /// Whether the instance was found in the history process table; it picks history or live
        /// tables for logs and attachments.
        /// </summary>
        private bool _isHistory;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The parameter is required, because no route can be loaded without it.
            if (e.Paramter.GetCustomParameter("procInstId") == null)
            {
                throw new NullReferenceException(ResManager.LoadKDString("节点Id不能为空", "002406030017365", SubSystemType.WORKFLOW));
            }

            this._procInstId = e.Paramter.GetCustomParameter("procInstId").ToString();
            // Must run before AddTimeoutScheduleLog, which reads _isHistory to choose its tables.
            _isHistory = this.IsHistory(this._procInstId);
            activityInfos = WorkflowChartServiceHelper.GetProcessRouter(this.View.Context, _procInstId);
            AddTimeoutScheduleLog(activityInfos);
            object hideObj = e.Paramter.GetCustomParameter("hideMenu");
            if (hideObj != null)
            {
                this._hideMenu = Convert.ToBoolean(hideObj);
            }
        }

        /// <summary>
        /// Returns true when the history process table holds a row for the id; ExecuteScalar yields
        /// the default 0 when no row comes back, so a live instance gives false.
        /// </summary>
        private bool IsHistory(string procInstId)
        {
            string strSql = "SELECT 1 FROM T_WF_PROCINSTHIS WHERE FPROCINSTID=@FPROCINSTID";
            long result = DBServiceHelper.ExecuteScalar<long>(this.Context, strSql, 0, new SqlParam("FPROCINSTID", KDDbType.AnsiString, procInstId));
            return result == 1;
        }

        /// <summary>
        /// 添加任务超期记录日志，它存储在ActionEventLog里面
        /// </summary>
        /// <param name="activityInfos"></param>
        public void AddTimeoutScheduleLog(List<ChartActivityInfo> activityInfos)
        {
            // Reads action event log rows with event id -1 for activities with positive ids, from
            // the history or live tables as _isHistory says; the query filters on _procInstId, not
            // on the list argument.
            string tableName = this._isHistory ? @"
select  A.FACTIVITYID, B.FEXECUTEDTIME, B.FEXECUTELOG, A.FACTINSTID 
FROM T_WF_ACTINSTHIS A 
INNER JOIN T_WF_ACTIONEVENTLOGHIS B ON A.FACTINSTID = B.FACTINSTID 
WHERE FPROCINSTID = @FPROCINSTID AND FACTIVITYID > 0 and FACTIONEVENTID = -1" : @"select  A.FACTIVITYID, B.FEXECUTEDTIME, B.FEXECUTELOG, A.FACTINSTID 
FROM T_WF_ACTINST A 
INNER JOIN T_WF_ACTIONEVENTLOG B ON A.FACTINSTID = B.FACTINSTID 
WHERE FPROCINSTID = @FPROCINSTID AND FACTIVITYID > 0 and FACTIONEVENTID = -1 ";
            var objs = DBServiceHelper.ExecuteDynamicObject(base.Context, tableName, null, null, CommandType.Text,
                new SqlParam("@FPROCINSTID", DbType.AnsiString, this._procInstId));

            // Rows are grouped by activity id so every log of one activity is appended to that
            // activity's action details; groups whose activity is not on the route are skipped.
            objs.Select(t => new { ActivityId = int.Parse(t["FACTIVITYID"].ToString()), LogJson = t["FEXECUTELOG"].ToString(), FACTINSTID = t["FACTINSTID"].ToString(), ExecuteTime = DateTime.Parse(t["FEXECUTEDTIME"].ToString()) })
                .GroupBy(r => r.ActivityId).ToList().ForEach(objsGbFactivityId =>
                {
                    var activityInfo = activityInfos.FirstOrDefault(r => r.ActivityId == objsGbFactivityId.Key);
                    if (activityInfo == null) return;

                    var listObjs = objsGbFactivityId.ToList();
                    // The builder is not reset inside the loop, so each title holds the log text
                    // of all earlier rows in the group plus its own: logs "A" and "B" give titles
                    // "A" and "AB".
                    StringBuilder sb = new StringBuilder();
                    for (int i = 0; i < listObjs.Count; i++)
                    {
                        var current = listObjs[i];
                        // Only rows whose log JSON parses to an object with a Log key add a
                        // detail; other rows are passed over.
                        var log = JSONObject.Parse(current.LogJson);
                        if (log != null && log.ContainsKey("Log"))
                        {
                            sb.Append(log["Log"]);
                            // Line breaks are replaced with spaces before the title is stored;
                            // IsActionEventLog lets SetEntryData show the entry even though it is
                            // not marked completed.
                            var actionDetail = new ChartActionInfo()
                            {
                                ActInstId = activityInfo.ActInstId,
                                Title = sb.ToString().Replace("\r\n", " ").Replace("\n\r", " ").Trim(),
                                IsActionEventLog = true,
                                CompleteTime = current.ExecuteTime
                            };
                            activityInfo.ActionDetails.Add(actionDetail);
                        }
                    }

                    // Details whose IsEmpty reports true are removed from the whole activity list,
                    // not only from the ones added here.
                    activityInfo.ActionDetails.RemoveAll(_ => _.IsEmpty());
                });
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after OnInitialize, so activityInfos and _isHistory are already set.
            this.SetEntryData();
        }

        public override void AfterBindData(EventArgs e)
        {
            this.HideMainMenu();

            // A failure finding the FFlowWay grid or enabling tooltips on the action name and
            // opinion columns is caught and ignored, so the form still opens.
            try
            {
                EntryGrid entry = this.View.GetControl<EntryGrid>("FFlowWay");
                entry.SetTooltipEnabled("FActionName", true);
                entry.SetTooltipEnabled("FDisposition", true);
            }
            catch
            {

            }
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);

            Entity entity = this.View.BusinessInfo.GetEntity(e.Key);
            DynamicObject dataEntity = this.Model.GetEntityDataObject(entity, e.Row);
            // FACTINSTID was written per row by SetEntryData; timeout-log rows carry their
            // activity's id.
            string actinstId = (string)dataEntity["FACTINSTID"];
            // 用户也可能包含英文逗号
            string userId = Convert.ToString(dataEntity["FUser_Id"]);


            BillShowParameter showParameter = new BillShowParameter();
            showParameter.FormId = "WF_D_FlowWayDetail";
            showParameter.Status = OperationStatus.VIEW;
            showParameter.OpenStyle.ShowType = ShowType.Floating;

            foreach (ChartActivityInfo actInfo in activityInfos)
            {
                // Takes the first route activity with this instance id; a blank row id matches the
                // first activity whose id is also blank. With no match, the activity fields are
                // not sent.
                if (actInfo.ActInstId.Equals(actinstId) || (string.IsNullOrWhiteSpace(actinstId) && string.IsNullOrWhiteSpace(actInfo.ActInstId)))
                {
                    showParameter.CustomParams.Add("FActivityName", actInfo.ActivityName);
                    showParameter.CustomParams.Add("FActivityStatu", GetActivityStateTypeId(actInfo.ActivityStateType));
                    showParameter.CustomParams.Add("FStartActivity", actInfo.SourceActivityName);
                    // The target activity is the activity's own name, as in the grid.
                    showParameter.CustomParams.Add("FTargetActivity", actInfo.ActivityName);

                    break;
                }
            }

            // FUser_Id may hold several comma-separated ids; it is passed as is, and the detail
            // form converts it with Convert.ToInt64.
            showParameter.CustomParams.Add("FUser", Convert.ToString(dataEntity["FUser_Id"]));
            showParameter.CustomParams.Add("FReceiverName", (string)dataEntity["FReceiverName"]);
            showParameter.CustomParams.Add("FActionResult", (string)dataEntity["FActionResult"]);
            showParameter.CustomParams.Add("FDisposition", (string)dataEntity["FDisposition"]);
            showParameter.CustomParams.Add("FCompletedTime", (string)dataEntity["FCompletedTime"]);
            this.View.ShowForm(showParameter);
        }

        //处理流程附件显示
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);

            // A negative row index means no data row was clicked.
            if (e.Row < 0)
                return;

            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FAttachCount"))
            {
                Entity entity = this.View.BusinessInfo.GetEntity(e.EntryKey);
                DynamicObject dataEntity = this.Model.GetEntityDataObject(entity, e.Row);
                // Zero attachments, a missing assignment id or a missing receiver each end the
                // handler without opening anything.
                int attachCount = ObjectUtils.Object2Int(dataEntity["FAttachCount"], 0);
                if (attachCount == 0)
                {
                    return;
                }

                var assignId = ObjectUtils.Object2String(dataEntity["FAssignId"]);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(assignId))
                {
                    return;
                }

                // Only the first comma-separated id is used as the creator filter, so "1001,1002"
                // filters on 1001, the same rule GetReceiverAttachmentCount used for the count.
                var receiver = ObjectUtils.Object2String(dataEntity["FUser_Id"]);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(receiver))
                {
                    return;
                }

                // 用户Id也可能包含英文逗号,这里需要处理下
                var creatorId = Convert.ToInt64(receiver.Split(',').FirstOrDefault());

                // 过滤创建人
                var wfAttachParams = new WFAttachParams()
                {
                    AssignId = assignId,
                    CreatorId = creatorId,
                    IsHistory = _isHistory
                };

                // Shows this assignment's attachments created by that user, read from history
                // tables when _isHistory is true.
                WorkflowPlugInHelper.ShowAttachList(this.View, wfAttachParams);
            }
        }

        /// <summary>
        /// 设置分录
        /// </summary>
        private void SetEntryData()
        {
            // Clears the grid before rebuilding, deleting from the last row down so every row goes.
            this.View.Model.ClearNoDataRow();
            int rowCount = this.View.Model.GetEntryRowCount("FFlowWay");
            for (int i = rowCount - 1; i >= 0; i--)
            {
                this.View.Model.DeleteEntryRow("FFlowWay", i);
            }

            //查询所有处理人的附件
            DynamicObjectCollection attachments = ProcManageServiceHelper
                .GetFlowAttachment(this.View.Context, _procInstId, _isHistory);

            // rowIndex tracks the grid row being filled across all activities; each activity
            // starts a new row, and further qualifying details of that activity add rows below it.
            int rowIndex = 0;
            foreach (ChartActivityInfo chartActivityInfo in activityInfos)
            {
                this.View.Model.CreateNewEntryRow("FFlowWay");
                View.Model.SetItemValueByID("FActivityName", chartActivityInfo.ActivityName, rowIndex);
                this.View.Model.SetItemValueByID("FActivityStatu", GetActivityStateTypeId(chartActivityInfo.ActivityStateType), rowIndex);
                View.Model.SetItemValueByID("FStartActivity", chartActivityInfo.SourceActivityName, rowIndex);
                this.View.Model.SetItemValueByID("FTargetActivity", chartActivityInfo.ActivityName, rowIndex);

                var isFirst = true;
                for (int j = 0; j < chartActivityInfo.ActionDetails.Count; j++)
                {
                    // A detail gets a row when its activity is active, the detail is completed or
                    // it came from the timeout log. The first qualifying detail fills the
                    // activity's own row and later ones create new rows, so three qualifying
                    // details starting at row 4 fill rows 4, 5 and 6.
                    if (chartActivityInfo.ActivityStateType == MapStateResult.Active
                        || chartActivityInfo.ActionDetails[j].IsCompleted
                        || chartActivityInfo.ActionDetails[j].IsActionEventLog)
                    {
                        if (isFirst)
                        {
                            isFirst = false;
                        }
                        else
                        {
                            this.View.Model.CreateNewEntryRow("FFlowWay");
                            rowIndex++;
                        }

                        var curActionDetail = chartActivityInfo.ActionDetails[j];
                        // The completion time is converted from the system time zone to the
                        // current user's; a null time stays null.
                        var completeTime = curActionDetail.CompleteTime != null
                            ? View.Context.SystemTimeZone.ConvertTime(curActionDetail.CompleteTime.Value, View.Context.CurrentUserTimeZone)
                            : curActionDetail.CompleteTime;

                        View.Model.SetItemValueByID("FACTINSTID", chartActivityInfo.ActInstId, rowIndex);
                        View.Model.SetItemValueByID("FActionName", curActionDetail.Title, rowIndex);
                        View.Model.SetItemValueByID("FUser", curActionDetail.Receivers, rowIndex);
                        View.Model.SetItemValueByID("FReceiverName", curActionDetail.ReceiverName, rowIndex);
                        View.Model.SetItemValueByID("FActionResult", curActionDetail.ActionResult, rowIndex);
                        View.Model.SetItemValueByID("FDisposition", curActionDetail.DisPosition, rowIndex);
                        View.Model.SetItemValueByID("FCompletedTime", completeTime, rowIndex);
                        View.Model.SetItemValueByID("FConsignNames", curActionDetail.ConsignNames, rowIndex);
                        View.Model.SetItemValueByID("FDeviceId", curActionDetail.DeviceId, rowIndex);
                        View.Model.SetItemValueByID("FClientTypeName", curActionDetail.ClientTypeName, rowIndex);

                        // 统计
                        int count = GetReceiverAttachmentCount(Context, curActionDetail.AssignId, curActionDetail.Receivers, attachments);
                        // The count comes from the attachments loaded once above, matched by
                        // assignment id and first receiver id.
                        View.Model.SetItemValueByID("FAttachCount", count, rowIndex);
                        // FAssignId is stored for EntryButtonCellClick, which needs it to open the
                        // attachment list.
                        View.Model.SetItemValueByID("FAssignId", curActionDetail.AssignId, rowIndex);
                    }
                }
                // Moves past the activity's last used row; an activity with no qualifying detail
                // still keeps one row with only its activity columns.
                rowIndex++;
            }
        }

        /// <summary>
        /// 获取当前用户,当前步骤的附件数量
        /// </summary>
        /// <returns></returns>
        private int GetReceiverAttachmentCount(Context context, string assignId, string receivers, DynamicObjectCollection attachments)
        {
            // With no receiver there is no creator to match, so the count is 0.
            if (StringUtils.IsEmpty(receivers))
            {
                return 0;
            }

            // 用户Id也可能包含英文逗号,这里需要处理下
            var userId = receivers.Split(',').FirstOrDefault();
            // Counts attachments whose assignment id and creator id equal the given ones, compared
            // as strings ignoring case; a null collection counts as 0.
            var result = (attachments == null ? new DynamicObject[0] : attachments.Where(m =>
               StringUtils.EqualsIgnoreCase(ObjectUtils.Object2String(m["FAssignId"]), assignId)
               && StringUtils.EqualsIgnoreCase(ObjectUtils.Object2String(m["FCreatorId"]), userId)
            ).ToArray());
            return result.Length;
        }

        /// <summary>
        /// 隐藏，菜单
        /// </summary>
        private void HideMainMenu()
        {
            // Does nothing unless the hideMenu parameter was true.
            if (!this._hideMenu)
                return;
            BarDataManager dataMgr = this.View.LayoutInfo.GetFormAppearance().Menu;
            if (dataMgr != null)
            {
                foreach (BarItem barItem in dataMgr.BarItems)
                {
                    // Every item in the layout's main menu is made invisible; with no menu data
                    // nothing changes.
                    this.View.GetMainBarItem(barItem.Key).Visible = false;
                }
            }
        }


        private string GetActivityStateTypeId(MapStateResult mapStateResult)
        {
            if (mapStateResult == MapStateResult.Completed)
                return Convert.ToString(1);// EAS状态为1是审批通过；
            // Other states are sent as their numeric enum value in text form.
            return Convert.ToString((int)mapStateResult);
        }
    }
}
