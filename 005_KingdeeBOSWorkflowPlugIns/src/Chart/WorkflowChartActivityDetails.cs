/*
 * Shows the details of each action in one workflow activity of a running process instance.
 * OnInitialize reads the process instance id, activity id and activity state from the form's
 * custom parameters. AfterBindData then builds a tree with one node per action event and selects
 * the first one. Clicking a node shows one of three panels. Approval actions fill a
 * completed-approval or pending-approval grid, which is loaded once and kept in fields. Other
 * actions are queried on every click and shown as property name/value rows. The _actionList map
 * links tree node ids back to action events.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.Chart;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.JSON;
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.Chart
{
    [HotUpdate]
    public class WorkflowChartActivityDetails : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Keyed by ActionEventId and filled only while the tree is built; SetEntryData indexes it
        /// directly, so a clicked id with no entry throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, ActionEvent> _actionList = new Dictionary<int, ActionEvent>(3);

        /// <summary>
        /// Message shown when the completed-approval query returns no rows.
        /// </summary>
        private string _tips = ResManager.LoadKDString("动作未执行，无明细可查看", "002406030017353", SubSystemType.BOS);

        private string _procInstId;

        private int _activityId;

        /// <summary>
        /// State 1 or 3 selects the completed-approval grid for approval actions; any other value
        /// selects the pending grid, and the value is also cast to MapStateResult for other
        /// actions.
        /// </summary>
        private int _activityState;

        /// <summary>
        /// Set while the tree is built and selected after binding; it stays 0 when the process or
        /// activity is not found.
        /// </summary>
        private int _firstActionEventId;

        /// <summary>
        /// Null means not loaded yet; once filled, later clicks only switch panels and leave the
        /// grid rows as they were.
        /// </summary>
        private List<ChartActionInfo> _completedApprovalInfo;

        private List<ChartActionInfo> _notCompletedApprovalInfo;

        private TreeView _treeview;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            _procInstId = e.Paramter.GetCustomParameter("procInstId").ToString();
            // Convert.ToInt32 turns a null parameter into 0.
            _activityId = Convert.ToInt32(e.Paramter.GetCustomParameter("activityId"));
            _activityState = Convert.ToInt32(e.Paramter.GetCustomParameter("activityState"));
            _treeview = View.GetControl<TreeView>("FActionList");
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // InitActionListTree sets _firstActionEventId as a side effect, so the tree must be
            // built before the Select call below.
            _treeview.SetRootNode(InitActionListTree());
            _treeview.InvokeControlMethod("ExpandTree");
            _treeview.Select(_firstActionEventId.ToString());
            // Any exception while enabling tooltips is swallowed, so the tree set up above stays
            // in place.
            try
            {
                EntryGrid entryGrid = View.GetControl<EntryGrid>("FActivityDetails");
                entryGrid.SetTooltipEnabled("FCompletedDisPosition", enabled: true);
                entryGrid.SetTooltipEnabled("FCompletedTttle", enabled: true);
                entryGrid.SetTooltipEnabled("FTitle", enabled: true);
            }
            catch
            {
            }
        }

        private TreeNode InitActionListTree()
        {
            TreeNode treeNode = new TreeNode
            {
                id = "root",
                text = ResManager.LoadKDString("全部", "002406030017356", SubSystemType.BOS)
            };
            // With no process the root is returned without children and _actionList stays empty,
            // so only the root can be clicked.
            Process processByProcInstId = WorkflowModelServiceHelper.GetProcessByProcInstId(base.Context, _procInstId);
            if (processByProcInstId == null)
            {
                return treeNode;
            }
            Activity activity = processByProcInstId.Activities.FirstOrDefault((Activity n) => n.ActivityId == _activityId);
            if (activity != null)
            {
                // The first event's id is recorded for the initial selection before termination
                // actions are filtered out below.
                _firstActionEventId = activity.ActionEvents[0].ActionEventId;
                foreach (ActionEvent item in activity.ActionEvents)
                {
                    // Termination actions get neither a tree node nor a map entry.
                    if (item is TerminationPrcAction)
                    {
                        continue;
                    }
                    // For a repeated id the map keeps the first event, though a node is still
                    // added for each one.
                    if (!_actionList.ContainsKey(item.ActionEventId))
                    {
                        _actionList.Add(item.ActionEventId, item);
                    }
                    TreeNode treeNode2 = null;
                    // The display name is picked by the current user's locale id.
                    string text = item.DisplayName[View.Context.UserLocale.LCID];
                    string actionEventId = item.ActionEventId.ToString();
                    treeNode2 = new TreeNode
                    {
                        id = actionEventId,
                        text = text
                    };
                    treeNode.children.Add(treeNode2);
                }
            }
            return treeNode;
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            string nodeId = e.NodeId;
            // The root node has no action behind it, so clicking it leaves the panels unchanged.
            if (nodeId == "root")
            {
                return;
            }
            SetEntryData(Convert.ToInt32(nodeId));
        }

        private void SetPanelHide()
        {
            View.GetControl("FApprovalNotCompleted").Visible = false;
            View.GetControl("FApprovalCompleted").Visible = false;
            View.GetControl("FOtherActionPanel").Visible = false;
        }

        /// <summary>
        /// Hides all three panels before showing the requested one, so exactly one is visible when
        /// key names one of them.
        /// </summary>
        private void SetPanelVisible(string key)
        {
            View.GetControl("FApprovalNotCompleted").Visible = false;
            View.GetControl("FApprovalCompleted").Visible = false;
            View.GetControl("FOtherActionPanel").Visible = false;
            View.GetControl(key).Visible = true;
        }

        private void SetEntryData(int actionId)
        {
            if (_actionList[actionId] is ApprovalAction)
            {
                if (_activityState == 1 || _activityState == 3)
                {
                    SetPanelVisible("FApprovalCompleted");
                    // Details load and bind only on the first click; for example, clicking another
                    // approval node later just shows this panel again with its earlier rows.
                    if (_completedApprovalInfo == null)
                    {
                        _completedApprovalInfo = WorkflowChartServiceHelper.GetCompletedAprovalDetails(View.Context, _procInstId, _activityId);
                        if (_completedApprovalInfo.Count == 0)
                        {
                            base.View.ShowMessage(_tips);
                        }
                        else
                        {
                            SetApprovalCompletedEntryData();
                        }
                    }
                }
                else
                {
                    SetPanelVisible("FApprovalNotCompleted");
                    if (_notCompletedApprovalInfo == null)
                    {
                        _notCompletedApprovalInfo = WorkflowChartServiceHelper.GetNotCompleteApprovalDetails(View.Context, _procInstId, _activityId);
                        if (_notCompletedApprovalInfo.Count == 0)
                        {
                            // An empty pending list is reported as a changed chart rather than as
                            // a missing detail.
                            base.View.ShowMessage(ResManager.LoadKDString("当前流程图已改变，请重新打开流程图查看节点明细！", "002406030017359", SubSystemType.BOS));
                        }
                        else
                        {
                            SetApprovalNotCompletedEntryData();
                        }
                    }
                }
            }
            else
            {
                SetPanelVisible("FOtherActionPanel");
                SetOtherActionEntryData(actionId);
            }
        }

        private void SetApprovalNotCompletedEntryData()
        {
            View.Model.ClearNoDataRow();
            int entryRowCount = View.Model.GetEntryRowCount("FActivityDetails");
            // Rows are deleted from the last index down, so each deletion leaves the indexes still
            // to be deleted unchanged.
            for (int num = entryRowCount - 1; num >= 0; num--)
            {
                View.Model.DeleteEntryRow("FActivityDetails", num);
            }
            for (int i = 0; i < _notCompletedApprovalInfo.Count; i++)
            {
                ChartActionInfo chartActionInfo = _notCompletedApprovalInfo[i];
                // After clearing, each appended row has index i, which the setters below rely on.
                View.Model.CreateNewEntryRow("FActivityDetails");
                View.Model.SetItemValueByID("FTitle", chartActionInfo.Title, i);
                View.Model.SetItemValueByID("FReceivers", chartActionInfo.Receivers, i);
                // Receive times are stored in system time and converted to the current user's time
                // zone for display.
                View.Model.SetItemValueByID("FReceiveTime", View.Context.SystemTimeZone.ConvertTime(chartActionInfo.ReceiveTime, View.Context.CurrentUserTimeZone), i);
            }
        }

        private void SetApprovalCompletedEntryData()
        {
            View.Model.ClearNoDataRow();
            int entryRowCount = View.Model.GetEntryRowCount("FApprovalInfo");
            for (int num = entryRowCount - 1; num >= 0; num--)
            {
                View.Model.DeleteEntryRow("FApprovalInfo", num);
            }
            // Each group is one run of the activity, in the order its ActInstId first appears.
            List<IGrouping<string, ChartActionInfo>> nonRepeatedActInstIds = (from n in _completedApprovalInfo
                                                                              group n by n.ActInstId).ToList();
            // gridRow is the grid row index across all groups. The row for group i, item j sits at
            // gridRow, not at j.
            int gridRow = 0;
            for (int i = 0; i < nonRepeatedActInstIds.Count; i++)
            {
                // Re-selects the group's items in their original order; for ActInstIds A, A, B,
                // group A fills grid rows 0 and 1 and group B fills row 2.
                List<ChartActionInfo> list = _completedApprovalInfo.FindAll((ChartActionInfo n) => n.ActInstId == nonRepeatedActInstIds[i].Key);
                for (int j = 0; j < list.Count; j++)
                {
                    ChartActionInfo chartActionInfo = list[j];
                    View.Model.CreateNewEntryRow("FApprovalInfo");
                    // The instance label and title go only on the first row of each group; with A,
                    // A, B, "instance 1" is at row 0 and "instance 2" at row 2.
                    if (j == 0)
                    {
                        View.Model.SetItemValueByID("FAppSequenceNum", string.Format(ResManager.LoadKDString("第{0}次实例：", "002525030016594", SubSystemType.BOS), i + 1), gridRow);
                        View.Model.SetItemValueByID("FCompletedTttle", chartActionInfo.Title, gridRow);
                    }
                    // A missing completion time is passed through as null; otherwise it is
                    // converted like the receive time.
                    DateTime? completeTime = ((!chartActionInfo.CompleteTime.HasValue) ? chartActionInfo.CompleteTime : new DateTime?(View.Context.SystemTimeZone.ConvertTime(chartActionInfo.CompleteTime.Value, View.Context.CurrentUserTimeZone)));
                    // Receivers is converted to an int here, while the pending grid stores it
                    // unconverted.
                    View.Model.SetItemValueByID("FCompletedReceivers", Convert.ToInt32(chartActionInfo.Receivers), gridRow);
                    View.Model.SetItemValueByID("FCompletedActionResult", chartActionInfo.ActionResult, gridRow);
                    View.Model.SetItemValueByID("FCompletedDisPosition", chartActionInfo.DisPosition, gridRow);
                    View.Model.SetItemValueByID("FApprovalReceiveTime", View.Context.SystemTimeZone.ConvertTime(chartActionInfo.ReceiveTime, View.Context.CurrentUserTimeZone), gridRow);
                    View.Model.SetItemValueByID("FApprovalCompleteTime", completeTime, gridRow);
                    View.Model.SetItemValueByID("FReceiverName", chartActionInfo.ReceiverName, gridRow);
                    gridRow++;
                }
            }
        }

        private void SetOtherActionEntryData(int actionId)
        {
            // Queried afresh on every click, unlike the approval lists.
            var result = WorkflowChartServiceHelper.GetActionDetails(View.Context, _procInstId, _activityId, actionId, (MapStateResult)_activityState);
            int entryRowCount = View.Model.GetEntryRowCount("FOtherAction");
            DeleteOtherActionEntryRow(entryRowCount, 0);
            int num = 0;
            // num is the running grid row across all results; rows holds the first row of the
            // current result.
            int rows = num;
            for (int i = 0; i < result.Count; i++)
            {
                // Each result is JSON text, and every key becomes one grid row; for example,
                // result 0 with 3 keys fills rows 0-2 and result 1 with 2 keys fills rows 3-4.
                var jSONObject = KDObjectConverter.DeserializeObject<JSONObject>(result[i]);

                rows = num;
                foreach (string item in jSONObject.Keys)
                {
                    View.Model.CreateNewEntryRow("FOtherAction");
                    // Written at rows rather than num, so the instance label sits on the first row
                    // of each result.
                    View.Model.SetItemValueByID("FSequenceNum", string.Format(ResManager.LoadKDString("第{0}次实例：", "002525030016594", SubSystemType.BOS), i + 1), rows);
                    View.Model.SetItemValueByID("FPropertyName", item, num);
                    object obj = jSONObject[item];
                    // DateTime values are unboxed before being set; every other value, null
                    // included, is stored as-is.
                    if (obj != null && obj is DateTime)
                    {
                        DateTime value = (DateTime)obj;
                        View.Model.SetItemValueByID("FPropertyValue", value, num);
                    }
                    else
                    {
                        View.Model.SetItemValueByID("FPropertyValue", obj, num);
                    }
                    num++;
                }
            }
        }

        private void DeleteOtherActionEntryRow(int entryCount, int depth)
        {
            View.Model.ClearNoDataRow();
            // A zero or negative count ends the recursion; ClearNoDataRow still runs first.
            if (entryCount <= 0)
            {
                return;
            }
            for (int i = 0; i < entryCount; i++)
            {
                View.Model.DeleteEntryRow("FOtherAction", i);
            }
            int num = 1000;
            // Re-reads the row count and calls itself again until the grid is empty, passing depth
            // by reference with a limit of 1000.
            RecursionLimitUtils.Run(ref depth, num, delegate
            {
                DeleteOtherActionEntryRow(View.Model.GetEntryRowCount("FOtherAction"), depth);
            });
        }
    }
}
