/*
 * Shows a read-only workflow chart for one workflow test process instance, whose id comes in
 * through the form's custom parameter "ProcTestInstId". OnInitialize stores the id and
 * AfterBindData draws the chart. GetWorkflowChartByProcInstId builds the chart data from the test
 * tables: the designer and definition XML of the linked test case, the state of each activity,
 * back-route links, tooltips and item display names. The result is handed to the "FWorkflowChart"
 * control. Each tooltip step writes into the same dictionary, so the order of those calls decides
 * which text ends up on an activity.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.WFTest;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ApprovalFlow.Elements;

namespace Kingdee.BOS.Workflow.PlugIns.WFTest
{
    /// <summary>
    /// <see cref="Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn"/>
    /// </summary>
    [HotUpdate]
    [Description("工作流测试，测试结果流程图插件")]
    public class TestResultChartPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Test process instance id, set once in OnInitialize and read by AfterBindData; it is
        /// never blank after a successful initialize.
        /// </summary>
        private string _procInstId;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Object2String turns a missing parameter into a blank string, so the check below
            // catches both a missing and an empty id.
            this._procInstId = ObjectUtils.Object2String(e.Paramter.GetCustomParameter("ProcTestInstId"));
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._procInstId))
            {
                throw new NullReferenceException(ResManager.LoadKDString("参数不能为空", "002406030017368", SubSystemType.WORKFLOW));
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.ShowWorkflowChart(this._procInstId);
        }

        /// <summary>
        /// 显示流程图
        /// </summary>
        /// <param name="procInstId"></param>
        private void ShowWorkflowChart(string procInstId)
        {
            // data stays null only when procInstId is blank, because GetWorkflowChartByProcInstId
            // always returns a new object.
            WorkflowChartMetaData data = null;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(procInstId))
            {
                data = this.GetWorkflowChartByProcInstId(this.Context, procInstId);
            }
            if (data == null)
            {
                throw new ArgumentException(ResManager.LoadKDString("参数传递错误，参数必须为流程定义Id、版本Id或流程实例Id中的一种", "002406030017395", SubSystemType.WORKFLOW));
            }
            // DesignerXml is empty when GetProcDefXML finds no test case linked to this instance,
            // or when that case has no designer XML.
            if (string.IsNullOrEmpty(data.DesignerXml))
            {
                throw new KDBusinessException("wf", ResManager.LoadKDString("未找到对应的流程图信息", "002406030017398", SubSystemType.WORKFLOW));
            }
            // Line breaks become spaces, so the XML reaches the chart control as a single line.
            data.DesignerXml = data.DesignerXml.Replace('\n', ' ').Replace('\r', ' ');
            (this.View.GetControl("FWorkflowChart") as WorkflowChart).SetDesignerXml(data);
        }

        /// <summary>
        /// 获取流程图元数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procInstId"></param>
        /// <returns></returns>
        private WorkflowChartMetaData GetWorkflowChartByProcInstId(Context ctx, string procInstId)
        {
            WorkflowChartMetaData test = new WorkflowChartMetaData();
            // Item1 is the designer XML that draws the chart; Item2 is the definition XML, used
            // only to build a Process for message activities and names.
            Tuple<string, string> tuple = this.GetProcDefXML(ctx, procInstId);
            test.DesignerXml = tuple.Item1;
            string definitionXml = tuple.Item2;
            this.GetActInsts(ctx, procInstId, test);
            // Order matters: the log tooltips are built first, the fault text then replaces only
            // entries that already exist, key 1 is then overwritten with the originator, and
            // message activities are only filled where nothing was set.
            this.SetCompleteActToolTip(procInstId, test.DictActivityToolTip);
            this.SetFaultActToolTip(procInstId, test.DictActivityToolTip);
            this.SetStartActToolTip(procInstId, test.DictActivityToolTip);
            // With a blank definition XML, process is null, and the message tooltips and item
            // names are skipped.
            Process process = ObjectUtils.IsNullOrEmptyOrWhiteSpace(definitionXml) ? null : new WorkflowSerializer().Deserialize<Process>(definitionXml);
            this.SetMessageActToolTip(process, test.DictActivityToolTip);
            SetChartItemNames(test, process);
            return test;
        }

        /// <summary>
        /// 从测试用例表取流程设计XML与流程定义XML
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procInstId"></param>
        /// <returns>Item1：设计XML，Item2：定义XML</returns>
        private Tuple<string, string> GetProcDefXML(Context ctx, string procInstId)
        {
            // TOP 1 takes the test case that any test process instance with this id points to, so
            // only one designer and definition pair is used.
            string sql = "SELECT TOP 1 FDEFINITIONXML,FDESIGNERXML FROM T_WF_TESTCASE T0 WHERE EXISTS(SELECT FTESTCASEID FROM T_WF_TESTPROCINST T1 WHERE T1.FPROCINSTID=@FPROCINSTID AND T1.FTESTCASEID=T0.FTESTCASEID)";
            IDataReader reader = DBServiceHelper.ExecuteReader(this.Context, sql, new List<SqlParam>() { new SqlParam("@FPROCINSTID", KDDbType.AnsiString, procInstId) });
            using (reader)
            {
                if (reader.Read())
                {
                    return new Tuple<string, string>(ObjectUtils.Object2String(reader["FDESIGNERXML"]), ObjectUtils.Object2String(reader["FDEFINITIONXML"]));
                }
            }
            // No matching row gives a pair of empty strings rather than null, which
            // ShowWorkflowChart then reports as missing chart data.
            return new Tuple<string, string>(string.Empty, string.Empty);
        }

        /// <summary>
        /// 从测试活动实例表T_WF_TESTACTINST取活动实例状态及回退路由等信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="procInstId"></param>
        /// <param name="chart"></param>
        private void GetActInsts(Context ctx, string procInstId, WorkflowChartMetaData chart)
        {
            string sql = "SELECT FACTIVITYID,FSTATUS,FBACKACTINSTIDS FROM T_WF_TESTACTINST WHERE FPROCINSTID = @FPROCINSTID";
            DynamicObjectCollection dynamicObjectCollection = DBServiceHelper.ExecuteDynamicObject(this.Context, sql, null, null, CommandType.Text, new SqlParam[] { new SqlParam("@FPROCINSTID", KDDbType.AnsiString, procInstId) });
            // An activity that ran more than once returns one row per instance;
            // GetActivityInstances merges these rows by priority.
            foreach (DynamicObject item in dynamicObjectCollection)//系统动态添加并填充活动状态集合
            {
                int activityId = Convert.ToInt32(item["FACTIVITYID"]);
                int activityState = Convert.ToInt32(item["FSTATUS"]);
                GetActivityInstances(chart, activityId, activityState);
                string backActivityIds = item["FBACKACTINSTIDS"].ToString();
                GetActivityRouter(chart, backActivityIds, activityId);
            }
        }

        /// <summary>
        /// Records the state of an activity only if it is Running, Completed, FAULT or Voided;
        /// other states leave the dictionary unchanged. The first recorded state is kept unless
        /// GetPriorityCompareResult lets the new one replace it.
        /// </summary>
        private static int GetActivityInstances(WorkflowChartMetaData chart, int activityId, int activityState)
        {
            var mapState = (MapStateResult)activityState;
            if (mapState == MapStateResult.Running || mapState == MapStateResult.Completed || mapState == MapStateResult.FAULT || mapState == MapStateResult.Voided)
            {
                if (chart.DictActivityState.ContainsKey(activityId))
                {
                    if (GetPriorityCompareResult(chart.DictActivityState[activityId], activityState))
                    {
                        chart.DictActivityState[activityId] = activityState;
                    }
                }
                else
                {
                    chart.DictActivityState.Add(activityId, activityState);
                }
            }
            return activityId;
        }

        /// <summary>
        /// Scans the comma-separated back-route list from its end and records only the last entry
        /// that has exactly one colon, as a pair of (number after the colon, this activity id). For
        /// example, "a:3,b:7" on activity 9 adds (7, 9). An empty list splits to one empty entry
        /// with no colon, so nothing is added.
        /// </summary>
        private static void GetActivityRouter(WorkflowChartMetaData chart, string backActivityIds, int activityId)
        {
            var backActIds = backActivityIds.Split(',');
            if (backActIds.Length > 0)
            {
                for (int i = backActIds.Length - 1; i >= 0; i--)
                {
                    string backActId = backActIds[i];
                    var arr = backActId.Split(':');
                    if (arr.Length == 2)
                    {
                        chart.ActivityRouter.Add(new KeyValuePair<int, int>(Convert.ToInt32(arr[1]), activityId));
                        // Returning here stops after the first well-formed entry from the end, so
                        // at most one router pair is added per row.
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 根据流程实例的状态优先级判断是否覆盖它前面同名实例的状态
        /// </summary>
        /// <param name="existActivityState"></param>
        /// <param name="activityState"></param>
        /// <returns></returns>
        private static bool GetPriorityCompareResult(int existActivityState, int activityState)
        {
            // Priority runs Voided, then FAULT, then Completed, then any other state. A new state
            // replaces the stored one only if it ranks higher. Example: stored Completed with new
            // FAULT returns true, while stored FAULT with new Completed returns false.
            var exist = (MapStateResult)existActivityState;
            var current = (MapStateResult)activityState;
            if (exist == MapStateResult.Voided)
            {
                return false;
            }
            else if (exist == MapStateResult.FAULT)
            {
                if (current == MapStateResult.Voided)
                {
                    return true;
                }
            }
            else if (exist == MapStateResult.Completed)
            {
                if (current == MapStateResult.Voided || current == MapStateResult.FAULT)
                {
                    return true;
                }
            }
            else
            {
                // Any stored state other than Voided, FAULT or Completed (for example Running) is
                // always replaced.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Activity ids and line ids share the one DictItemName dictionary, so a line whose id
        /// equals an activity id overwrites that activity's name. A null DisplayName is stored as
        /// an empty string.
        /// </summary>
        private static void SetChartItemNames(WorkflowChartMetaData chart, Process process)
        {
            if (chart == null || process == null)
            {
                return;
            }
            if (process.Activities != null)
            {
                foreach (var item in process.Activities)
                {
                    chart.DictItemName[item.ActivityId] = item.DisplayName != null ? item.DisplayName.ToString() : string.Empty;

                }
            }
            if (process.Lines != null)
            {
                foreach (var item in process.Lines)
                {
                    chart.DictItemName[item.LineId] = item.DisplayName != null ? item.DisplayName.ToString() : string.Empty;
                }
            }

        }

        private void SetCompleteActToolTip(string procInstId, Dictionary<int, string> act_ToolTip)
        {
            // The instance filter sits in the inner join condition, so only logs of activity
            // instances in this process instance are returned.
            string sql = "SELECT T0.FACTIVITYID, T0.FACTINSTID,T1.FEXECUTEDTIME,T1.FEXECUTELOG  FROM T_WF_TESTACTINST T0\r\n"
                       + "INNER JOIN T_WF_TESTACTIONEVENTLOG T1 ON T0.FACTINSTID=T1.FACTINSTID AND T0.FPROCINSTID=@FPROCINSTID";
            DynamicObjectCollection logs = DBServiceHelper.ExecuteDynamicObject(this.Context, sql, null, null, CommandType.Text, new SqlParam[] { new SqlParam("@FPROCINSTID", KDDbType.AnsiString, procInstId) });
            //先以活动ID分组

            StringBuilder tooltip = new StringBuilder();
            StringBuilder toolTipMiniGroup = new StringBuilder();
            // One tooltip is built per activity. Within it, each activity instance becomes a
            // numbered block whose header is followed by one indented line per log entry.
            var logListByActId = logs.GroupBy(r => r["FACTIVITYID"]).ToArray();
            foreach (var group in logListByActId)  //以活动实例ID分组
            {
                int i = 1;
                tooltip.Clear();
                // The rows are sorted by execution time before grouping by instance, and GroupBy
                // keeps first-seen order. Instance numbers i therefore follow the time of each
                // instance's earliest log, e.g. the instance with the earliest log becomes
                // instance 1.
                var logListByActInstId = group.Select(t => t).OrderBy(t => t["FEXECUTEDTIME"]).GroupBy(r => r["FACTINSTID"]).ToArray();
                foreach (var byActInstId in logListByActInstId)
                {

                    toolTipMiniGroup.Clear();
                    foreach (var byActInstItem in byActInstId)
                    {
                        var actionEventLog = new WFTestActionEventLog(ObjectUtils.Object2String(byActInstItem["FEXECUTELOG"]));
                        // The mini group is cleared for each instance, so the numbered header is
                        // written once, before that instance's first log line.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(toolTipMiniGroup))
                        {
                            toolTipMiniGroup.AppendFormat(ResManager.LoadKDString("第{0}次实例：", "002525030016594", SubSystemType.WORKFLOW), i);
                        }
                        toolTipMiniGroup.AppendLine();
                        // Argument 0 (i) is not used by this format; each line shows only the
                        // executor name and the assign result name.
                        toolTipMiniGroup.AppendFormat("    {1}，{2}", i, actionEventLog.ExecutorName, actionEventLog.AssignResultName);
                    }
                    // Blocks after the first are placed on a new line, so no leading blank line
                    // appears.
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(tooltip))
                    {
                        tooltip.AppendLine();
                    }
                    tooltip.Append(toolTipMiniGroup.ToString());
                    i++;
                }
                // Keys are converted to int here; an activity with no event logs gets no tooltip
                // from this method.
                act_ToolTip[Convert.ToInt32(group.Key)] = tooltip.ToString();
            }
        }

        private void SetFaultActToolTip(string procInstId, Dictionary<int, string> act_ToolTip)
        {
            // TOP 1 means at most one activity with status code 4 gets the process failure text.
            string sql = "SELECT TOP 1 T1.FACTIVITYID,T0.FFAILUREOUTINFO FROM T_WF_TESTPROCINST T0 \r\n"
                       + "INNER JOIN T_WF_TESTACTINST T1 ON T0.FPROCINSTID = T1.FPROCINSTID WHERE T1.FSTATUS = '4' AND T0.FPROCINSTID = @FPROCINSTID";
            IDataReader reader = DBServiceHelper.ExecuteReader(this.Context, sql, new List<SqlParam>() { new SqlParam("@FPROCINSTID", KDDbType.AnsiString, procInstId) });
            using (reader)
            {
                if (reader.Read())
                {
                    int activityId = ObjectUtils.Object2Int(reader["FACTIVITYID"]);
                    // The failure text replaces an existing log tooltip but never adds a new key,
                    // so an activity without logs keeps no tooltip here.
                    if (act_ToolTip.ContainsKey(activityId))
                    {
                        act_ToolTip[activityId] = Convert.ToString(ObjectUtils.Object2String(reader["FFAILUREOUTINFO"]));
                    }
                }
            }
        }

        private void SetStartActToolTip(string procInstId, Dictionary<int, string> act_ToolTip)
        {
            string sql = "SELECT TOP 1 T1.FNAME FROM T_WF_TESTPROCINST T0 INNER JOIN T_SEC_USER T1 ON T0.FORIGINATORID = T1.FUSERID WHERE T0.FPROCINSTID = @FPROCINSTID";
            string createUserName = DBServiceHelper.ExecuteScalar<string>(this.Context, sql, "", new SqlParam[] { new SqlParam("@FPROCINSTID", KDDbType.AnsiString, procInstId) });
            // Key 1 is written every time, replacing any log or failure tooltip built earlier for
            // activity id 1.
            act_ToolTip[1] = ResManager.LoadKDString("发起人：", "002525030016597", SubSystemType.WORKFLOW) + createUserName;
        }

        private void SetMessageActToolTip(Process process, Dictionary<int, string> act_ToolTip)
        {
            if (process == null)
            {
                return;
            }
            var msg = ResManager.LoadKDString("消息动作不解析。", "002406030033232", SubSystemType.WORKFLOW);
            // Only activities of type ApprovalMessageActivity get the fixed text, and only where
            // no earlier step wrote a tooltip.
            var messageActivities = process.Activities.Where(m => m is ApprovalMessageActivity).ToList();
            messageActivities.ForEach(m =>
            {
                if (!act_ToolTip.ContainsKey(m.ActivityId))
                {
                    act_ToolTip[m.ActivityId] = msg;
                }
            });
        }

       
    }
}
