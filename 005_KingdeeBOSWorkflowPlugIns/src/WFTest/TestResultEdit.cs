/*
 * Shows the results of one workflow test case in a form. It loads the test case by the ID passed
 * in as a custom parameter, wraps each process instance in a ProcInstCacheItem, sorts them with
 * ProcInstComparer, and writes one case row per kept instance, each with child rows for its
 * activities, action events and event properties. Two shared collections filter instances as rows
 * are added: _dctShowProcInst skips an instance whose definition and reached activities repeat an
 * earlier one, and _routerShowSet skips one whose non-suspended route was already shown. Since
 * sorting runs first, the comparer decides which instance of a repeated group is kept.
 * OnInitialize must run before AfterCreateNewData, and a toolbar button opens a chart for the
 * selected case row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.Kernel;
using Kingdee.BOS.Workflow.Models.WFTest;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.WFTest;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Workflow.PlugIns.WFTest
{
    /// <summary>
    /// 工作流测试，测试结果插件
    /// </summary>
    [Description("工作流测试，测试结果插件"), HotUpdate]
    public class TestResultEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 变量声明
        /// </summary>
        private string _testCaseID = "";
        /// <summary>
        /// Holds one cache item per process instance of the loaded test case; FillTestResultGrid
        /// fills and sorts it, then adds rows from it in that order.
        /// </summary>
        List<ProcInstCacheItem> _procInstList = new List<ProcInstCacheItem>();
        /// <summary>
        /// 测试结果字典
        /// </summary>
        private Dictionary<MapResult, string> _dctMapResultName = new Dictionary<MapResult, string>();
        /// <summary>
        /// 展示的流程实例
        /// 存放方式 活动Id -》 实例的顺序IdList
        /// </summary>
        private Dictionary<string, List<string>> _dctShowProcInst = new Dictionary<string, List<string>>();

        #region 变量声明 

        /// <summary>
        /// 描述
        /// </summary>
        const string KEY_FTestCaseDesc = "FTestCaseDesc";

        /// <summary>
        /// 发送者
        /// </summary>
        const string KEY_FOriginatorId = "FOriginatorId";

        /// <summary>
        /// 测试结果
        /// </summary>
        const string KEY_FTestCaseResult = "FTestCaseResult";

        /// <summary>
        /// 异常表达式输出信息
        /// </summary>
        const string KEY_FFailureInfo = "FFailureInfo";

        /// <summary>
        /// 流程实例Id
        /// </summary>
        const string KEY_FProcInstId = "FProcInstId";

        /// <summary>
        /// 活动
        /// </summary>
        const string KEY_FActivity = "FActivity";

        /// <summary>
        /// 活动事件
        /// </summary>
        const string KEY_FActionEvent = "FActionEvent";

        /// <summary>
        /// 活动事件设置的属性
        /// </summary>
        const string KEY_FProperty = "FProperty";

        /// <summary>
        /// 活动事件设置的属性值
        /// </summary>
        const string KEY_FPropertyValue = "FPropertyValue";

        /// <summary>
        /// 活动事件异常标记
        /// </summary>
        const string KEY_FAbnormal = "FAbnormal";

        /// <summary>
        /// 测试结果
        /// </summary>
        const string KEY_TestCaseEntity = "FTestCase";

        /// <summary>
        /// 测试日志 
        /// </summary>
        const string KEY_ActionLogEntity = "FActionLog";

        /// <summary>
        /// 显示图形按钮
        /// </summary>
        const string BTN_tbShowChart = "tbShowChart";

        #endregion

        #region 私有运行变量
        /// <summary>
        /// 测试用例实例
        /// </summary>
        TestCaseInstance _testCase = null;

        /// <summary>
        /// 已显示的路由集合
        /// </summary>
        HashSet<string> _routerShowSet = null;
        #endregion
        /// <summary>
        /// 初始化
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The status-name map must exist before AfterCreateNewData, because AddTestCaseRow
            // looks up each instance's status in it.
            InitMapStatusName();

            // The test case ID arrives as the custom parameter testCaseID; when it is missing or
            // blank, ReadTestResult returns null and the grid stays empty.
            _testCaseID = Kingdee.BOS.Util.ObjectUtils.Object2String(e.Paramter.GetCustomParameter("testCaseID"));
        }

        /// <summary>
        /// 创建新数据后，读取并显示测试结果
        /// </summary>
        /// <param name="e"></param>
        
        public override void AfterCreateNewData(EventArgs e)
        {
            // 获取测试结果
            _routerShowSet = new HashSet<string>();
            // The route set is created fresh just above, so ExistSameRouterShow compares only
            // against routes shown in this fill.
            _testCase = ReadTestResult();

            // 显示到界面
            FillTestResultGrid();
        }


        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // Only the tbShowChart button is handled here; other bar items get only the base
            // behaviour.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, BTN_tbShowChart))
            {
                ShowChart();
            }

        }

        /// <summary>
        /// 执行当前结果的图形展示界面
        /// </summary>
        private void ShowChart()
        {
            // 当前选中的行
            int curTestCaseRowIndex = this.Model.GetEntryCurrentRowIndex(KEY_TestCaseEntity);

            // 此行的对象
            DynamicObject testCaseObj = this.Model.GetEntityDataObject(this.View.BillBusinessInfo.GetEntity(KEY_TestCaseEntity), curTestCaseRowIndex);
            // With no selected case row, for example on an empty grid, there is nothing to chart.
            if (testCaseObj == null)
            {
                return;
            }

            // 流程实例ID
            string procInstId = ObjectUtils.Object2String(testCaseObj["ProcInstId"]);

            // 打开界面
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.PageId = Guid.NewGuid().ToString();
            param.FormId = "WF_TestResultChart";

            // The chart form receives the process instance ID stored in the selected row under
            // ProcTestInstId, plus hideMenu as the string "True".
            param.CustomParams.Add("ProcTestInstId", procInstId);
            param.CustomParams.Add("hideMenu", true.ToString());

            // 相应菜单切换按钮
            param.OpenStyle.ShowType = ShowType.Floating;

            this.View.ShowForm(param);
        }

        /// <summary>
        /// 读取测试结果
        /// </summary>
        private TestCaseInstance ReadTestResult()
        {
            // 未传测试结果实体ID
            if (string.IsNullOrWhiteSpace(_testCaseID))
            {
                return null;
            }

            // Loads the test case object by ID through the TestCaseInstanceType metadata and wraps
            // it; the result becomes _testCase for FillTestResultGrid.
            TestCaseInstanceType type = new TestCaseInstanceType();

            DynamicObject testCaseObj = BusinessDataServiceHelper.LoadSingle(Context, _testCaseID, type);
            TestCaseInstance testCaseIns = new TestCaseInstance(testCaseObj);
            return testCaseIns;
        }

        /// <summary>
        /// 填充实现结果
        /// </summary>
        private void FillTestResultGrid()
        {
            // Nothing is drawn when no test case was loaded.
            if (_testCase == null)
            {
                return;
            }

            // The case entry is cleared before rebuilding; testResultRowIndex counts only rows
            // actually added, so skipped instances leave no gaps.
            this.View.Model.DeleteEntryData(KEY_TestCaseEntity);
            int testResultRowIndex = 0;
            // The duplicate-instance map is reset for each fill.
            _dctShowProcInst.Clear();

            // Each cache item precomputes the definition's activity ID key, its description and
            // the reached activities in definition order, which the comparer and both duplicate
            // checks read.
            foreach (DynamicObject procObj in _testCase.ProcInstances)
            {
                TestProcInstance procInst = new TestProcInstance(procObj);
                ProcInstCacheItem procCache = new ProcInstCacheItem(procInst);
                _procInstList.Add(procCache);
            }
            ProcInstComparer procInstCompare = new ProcInstComparer();
            // Sorting groups instances of the same definition together and, within a definition,
            // orders them by status and then by path length, so the instance kept by the duplicate
            // checks is the earliest one in this order.
            _procInstList.Sort(procInstCompare);

            // 添加结果行
            foreach (ProcInstCacheItem procInstCacheItem in _procInstList)
            {
                // The row index is passed by reference and moves on only when AddTestCaseRow
                // actually adds a row.
                AddTestCaseRow(procInstCacheItem, ref testResultRowIndex);
            }

        }

        /// <summary>
        /// 添加案例行
        /// 
        /// 给案例行添加活动行
        /// </summary>
        ///
        private void AddTestCaseRow(ProcInstCacheItem procInstCacheItem, ref int rowIndex)
        {

            // 已经有相同的实例，忽略
            if (this.ExistSameProcInst(procInstCacheItem))
            {
                // ExistSameProcInst also records this instance's key, so a later identical
                // instance is skipped.
                return;
            }

            // 过滤相同的走的实例
            if (this.ExistSameRouterShow(procInstCacheItem))
            {
                // An instance is also skipped when the same non-suspended activity sequence was
                // already shown, even under a different definition key; by now its key is already
                // recorded by ExistSameProcInst.
                return;
            }

            // The new row is made current first; the action-log entry is then cleared and refilled
            // below, so its rows belong with this case row.
            View.Model.CreateNewEntryRow(KEY_TestCaseEntity);
            View.Model.SetEntryCurrentRowIndex(KEY_TestCaseEntity, rowIndex);
            View.Model.DeleteEntryData(KEY_ActionLogEntity);

            View.Model.SetValue(KEY_FProcInstId, procInstCacheItem.ProcessInstanceId, rowIndex);
            View.Model.SetValue(KEY_FTestCaseDesc, procInstCacheItem.ProcessDescription, rowIndex);
            View.Model.SetValue(KEY_FOriginatorId, procInstCacheItem.ProcessInstance.OriginatorId, rowIndex);
            // Failure text is FailureOutInfo, eight spaces, then FailureMessage with blank lines
            // dropped and each line trimmed and joined by two spaces; e.g. empty FailureOutInfo
            // and FailureMessage "x\n  y\n" give eight spaces followed by "x  y".
            string errorMessage = StringUtils.IsEmpty(procInstCacheItem.ProcessInstance.FailureOutInfo) ? string.Empty : procInstCacheItem.ProcessInstance.FailureOutInfo;
            errorMessage = errorMessage + "        " + string.Join("  ", (procInstCacheItem.ProcessInstance.FailureMessage ?? "").Split('\n').Where(r => !string.IsNullOrEmpty(r)).Select(r => r.Trim()));
            View.Model.SetValue(KEY_FFailureInfo, errorMessage, rowIndex);
            // The status must be one of the six keys added in InitMapStatusName; the dictionary
            // indexer throws KeyNotFoundException for any other value.
            View.Model.SetValue(KEY_FTestCaseResult, this._dctMapResultName[procInstCacheItem.ProcessInstance.Status], rowIndex);
            // waybuilder gathers the display path as "->[Name]" segments; actRowIndex numbers
            // action-log rows across all activities of this case.
            StringBuilder waybuilder = new StringBuilder(1024);
            int actRowIndex = 0;

            // 记录走的路由
            StringBuilder routerShowBuilder = new StringBuilder();

            foreach (TestActivityInstance actInst in procInstCacheItem.SortActivityInstanceList)
            {
                // Suspended activities are left out of the route text but still get detail rows.
                // ExistSameRouterShow builds its key by the same rule, so the two must stay in
                // step.
                if (actInst.Status == MapStateResult.Suspend)
                {
                    AddTestActivityRow(procInstCacheItem, actInst, ref actRowIndex);
                    continue;
                }

                Activity act;
                if (actInst != null)
                {
                    act = procInstCacheItem.TestProcess.Activities.FirstOrDefault(m => m.ActivityId == actInst.ActivityId);
                    // An activity ID absent from the definition adds neither a path segment nor a
                    // route ID.
                    if (act != null)
                    {
                        waybuilder.AppendFormat("->[{0}]", act.DisplayName);

                        // 走的路由
                        routerShowBuilder.Append(act.ActivityId).Append(",");
                    }
                }

                AddTestActivityRow(procInstCacheItem, actInst, ref actRowIndex);
            }

            // 保存所有的路由
            if (routerShowBuilder.Length > 0)
            {
                // The route key is the IDs joined by commas with the trailing comma removed; e.g.
                // activities 3, 5 and 7 with 5 suspended give "3,7".
                string routerShow = routerShowBuilder.ToString().TrimEnd(',');
                // The set is normally created in AfterCreateNewData; it is created here as well if
                // still null.
                if (_routerShowSet == null)
                {
                    _routerShowSet = new HashSet<string>();
                }

                if (!StringUtils.IsEmpty(routerShow) && !_routerShowSet.Contains(routerShow))
                {
                    _routerShowSet.Add(routerShow);
                }
            }


            // Drops the leading "->" of the path, e.g. "->[Start]->[Approve]" becomes
            // "[Start]->[Approve]"; an empty builder writes an empty string.
            View.Model.SetValue("FTestCaseWay", waybuilder.Length >= 2 ? waybuilder.ToString().Substring(2) : waybuilder.ToString(), rowIndex);

            // Reached only when a row was added, keeping case row indexes dense.
            rowIndex++;
        }

        /// <summary>
        /// 添加活动实例行”
        /// </summary>
        private void AddTestActivityRow(ProcInstCacheItem procInstCacheItem, TestActivityInstance actInst, ref int rowIndex)
        {
            // An activity with no event logs still gets one detail row with a null log, which
            // shows "未执行" or "无".
            if (actInst.ActionEvnetLogs.Count == 0)
            {
                // 明细行对应关系 TestActionLogInstance
                AddTestActionLogRow(procInstCacheItem, actInst, null, null, ref rowIndex);
                return;
            }

            // 根据顺序输出日志
            foreach (DynamicObject actEvtObj in actInst.ActionEvnetLogs.OrderBy(obj => Convert.ToInt64(obj["ActionEventId"])))
            {
                // Logs are written in ascending numeric ActionEventId order; the stored execute
                // log is parsed by WFTestActionEventLog for the event name, properties and
                // receivers.
                TestActionEventLog actionLog = new TestActionEventLog(actEvtObj);
                WFTestActionEventLog log = new WFTestActionEventLog(actionLog.ExecuteLog);
                // After the first log actInst is null, so only the first detail row of an activity
                // carries the activity name.
                AddTestActionLogRow(procInstCacheItem, actInst, actionLog, log, ref rowIndex);
                
                // 设置为null 防止重复插入
                actInst = null;  
            }
        }

        /// <summary>
        /// 添加日志
        /// </summary>
        private void AddTestActionLogRow(ProcInstCacheItem procInstCacheItem, TestActivityInstance actInst, TestActionEventLog actionLog, WFTestActionEventLog log, ref int rowIndex)
        {
            string eventParameter;
            string targetValue;
            Activity act;
            List<Tuple<string, string, string>> lstPropertys;

            // Each call writes at least one action-log row at rowIndex and advances rowIndex once
            // per row written, so the caller's counter stays in step.
            View.Model.CreateNewEntryRow(KEY_ActionLogEntity);
            View.Model.SetEntryCurrentRowIndex(KEY_ActionLogEntity, rowIndex);

            // 活动名称
            if (actInst != null)
            {
                // Finds the activity definition by ID to show its display name.
                act = procInstCacheItem.TestProcess.Activities.FirstOrDefault(act1 => act1.ActivityId == actInst.ActivityId);
                View.Model.SetValue(KEY_FActivity, act.DisplayName.ToString(), rowIndex);
            }

            if (log == null)
            {
                // Suspend activities without logs are marked as not executed.
                if (actInst.Status == MapStateResult.Suspend)
                {
                    View.Model.SetValue(KEY_FActionEvent, ResManager.LoadKDString("未执行", "002406030040200", SubSystemType.WF), rowIndex);
                }
                else
                {
                    View.Model.SetValue(KEY_FActionEvent, ResManager.LoadKDString("无", "002406030022976", SubSystemType.WF), rowIndex);
                }

                // One row written; the no-log case ends here.
                rowIndex++;

                return;
            }

            // 活动事件名称
            View.Model.SetValue(KEY_FActionEvent, log.ActionName, rowIndex);

            // 事件设置的属性
            lstPropertys = log.GetPropertys();
            // An event with no properties gets a single row marked "无" in the property column.
            if (lstPropertys.Count == 0)
            {
                View.Model.SetValue(KEY_FProperty, ResManager.LoadKDString("无", "002406030022976", SubSystemType.WF), rowIndex);
                rowIndex++;
                return;
            }

            // The first property reuses the row created at the top and each further one opens a
            // new row, so an event with three properties fills three rows and moves rowIndex by
            // three.
            bool needCreateNewRow = false;
            foreach (Tuple<string, string, string> tupProp in lstPropertys)
            {
                if (needCreateNewRow)
                {
                    View.Model.CreateNewEntryRow(KEY_ActionLogEntity);
                    View.Model.SetEntryCurrentRowIndex(KEY_ActionLogEntity, rowIndex);
                }

                // Item1 is the internal parameter name, used only for the abnormal check; Item2 is
                // shown as the property and Item3 as its value.
                eventParameter = tupProp.Item1;
                targetValue = tupProp.Item2;
                var propertyValueLog = tupProp.Item3;
                View.Model.SetValue(KEY_FProperty, targetValue, rowIndex);
                View.Model.SetValue(KEY_FPropertyValue, propertyValueLog, rowIndex);

                //判断是否为异常情况
                if (log.Receivers.Count == 0 && StringUtils.EqualsIgnoreCase(eventParameter, "receivernames"))
                {
                    // Flagged when the receiver-names parameter was set yet the log resolved no
                    // receivers; it is written without a row index, after the current row was set
                    // to this row above.
                    View.Model.SetValue(KEY_FAbnormal, true);
                }

                rowIndex++;

                needCreateNewRow = true;
            }
        }

        /// <summary>
        /// 是否存在相同的实例
        /// </summary>
        /// <param name="procInstCacheItem"></param>
        private bool ExistSameProcInst(ProcInstCacheItem procInstCacheItem)
        {
            // Two-level key: the definition's activity ID list selects a bucket, and the
            // reached-activity string must be new within it; e.g. two instances of definition
            // "1,2,3" that both reached "1,2," count as the same.
            string activityIds = procInstCacheItem.ActivityIds;
            string actInstIndexs = procInstCacheItem.ActInstIndexs;

            List<string> lstShowIndexs = new List<string>();
            // A missing bucket is created and stored the first time a definition is seen.
            if (!this._dctShowProcInst.TryGetValue(activityIds, out lstShowIndexs))
            {
                lstShowIndexs = new List<string>();
                this._dctShowProcInst.Add(activityIds, lstShowIndexs);
            }

            if (lstShowIndexs.Contains(actInstIndexs))
            {
                return true;
            }

            // Recording happens here, before the route check in AddTestCaseRow, so an instance
            // that check rejects still occupies its key.
            lstShowIndexs.Add(actInstIndexs);

            return false;
        }

        /// <summary>
        /// 初始化状态
        /// </summary>
        private void InitMapStatusName()
        {
            // Maps each MapResult value the grid can show to its localized display name; a status
            // not added here cannot be displayed.
            this._dctMapResultName = new Dictionary<MapResult, string>();
            _dctMapResultName.Add(MapResult.Initialize, ResManager.LoadKDString("准备", "002406030017986", SubSystemType.WF));
            _dctMapResultName.Add(MapResult.Completed, ResManager.LoadKDString("完成", "002406030017989", SubSystemType.WF));
            _dctMapResultName.Add(MapResult.CannotProcess, ResManager.LoadKDString("条件不符", "002406030017992", SubSystemType.WF));
            _dctMapResultName.Add(MapResult.Suspend, ResManager.LoadKDString("挂起", "002406030017995", SubSystemType.WF));
            _dctMapResultName.Add(MapResult.Terminate, ResManager.LoadKDString("终止", "002406030017767", SubSystemType.WF));
            _dctMapResultName.Add(MapResult.Hangup, ResManager.LoadKDString("暂停", "002406030017761", SubSystemType.WF));
        }

        /// <summary>
        /// 是否存在相同的走的实例
        /// </summary>
        /// <param name="procInstCacheItem"></param>
        private bool ExistSameRouterShow(ProcInstCacheItem procInstCacheItem)
        {
            bool bExistRouter = false;
            // With no routes recorded yet, or nothing to build a route from, nothing counts as a
            // repeat.
            if (ListUtils.IsEmpty(_routerShowSet)
                || procInstCacheItem == null
                || ListUtils.IsEmpty(procInstCacheItem.SortActivityInstanceList)
                || procInstCacheItem.TestProcess == null
                || procInstCacheItem.TestProcess.Activities == null)
            {
                return bExistRouter;
            }

            StringBuilder routerShowBuilder = new StringBuilder();

            // 拼接走的路由
            foreach (TestActivityInstance actInst in procInstCacheItem.SortActivityInstanceList)
            {
                // The key is built as in AddTestCaseRow: suspended instances and activities absent
                // from the definition are left out.
                if (actInst != null && actInst.Status != MapStateResult.Suspend)
                {
                    Activity act = procInstCacheItem.TestProcess.Activities.FirstOrDefault(m => m.ActivityId == actInst.ActivityId);
                    if (act != null)
                    {
                        routerShowBuilder.Append(act.ActivityId).Append(",");
                    }
                }
            }

            if (routerShowBuilder.Length > 0)
            {
                string routerShow = routerShowBuilder.ToString().TrimEnd(',');
                // The match is exact on the whole sequence, so "3,7" does not match "3,7,9".
                if (!StringUtils.IsEmpty(routerShow) && _routerShowSet.Contains(routerShow))
                {
                    bExistRouter = true;
                }
            }

            return bExistRouter;
        }
    }

    /// <summary>
    /// 流程实例重写
    /// </summary>
    class ProcInstCacheItem
    {
        /// <summary>
        /// From the process definition it builds a description like "A -&gt; B -&gt; C" and an ID
        /// key like "1,2,3" with no trailing comma; both stay empty when the definition is null.
        /// </summary>
        public ProcInstCacheItem(TestProcInstance procInst)
        {
            ProcessInstanceId = procInst.Id;
            ProcessInstance = procInst;
            TestProcess = procInst.TestProcess;

            StringBuilder sb = new StringBuilder();
            StringBuilder sbIDs = new StringBuilder();

            if (TestProcess != null)
            {
                // Counting from 1 lets the check below leave the separator off after the last
                // activity.
                int actIndex = 1;
                foreach (Activity activity in TestProcess.Activities)
                {
                    sb.Append(activity.DisplayName.ToString());
                    sbIDs.Append(activity.ActivityId);

                    if (actIndex < TestProcess.Activities.Count)
                    {
                        sb.Append(" -> ");
                        sbIDs.Append(",");
                    }

                    actIndex++;
                }
            }
            
            ProcessDescription = sb.ToString();
            ActivityIds = sbIDs.ToString();

            string actInstIndex = "";
            // TestProcess must be set before this call, because SortActivityInstance reads it.
            SortActivityInstanceList = SortActivityInstance(procInst, out actInstIndex);
            ActInstIndexs = actInstIndex;

        }

        /// <summary>
        /// 流程实例 ID
        /// </summary>
        public string ProcessInstanceId
        {
            get;
            private set;
        }

        /// <summary>
        /// 流程实例
        /// </summary>
        public TestProcInstance ProcessInstance
        {
            get;
            private set;
        }

        /// <summary>
        /// 排序后的实例
        /// </summary>
        public List<TestActivityInstance> SortActivityInstanceList
        {
            get;
            private set;
        }

        /// <summary>
        /// 活动的路径
        /// </summary>
        public string ActInstIndexs
        {
            get;
            set;
        }

        /// <summary>
        /// 流程描述内容
        /// </summary>
        public string ProcessDescription
        {
            get;
            private set;
        }

        /// <summary>
        /// 流程
        /// </summary>
        public Process TestProcess
        {
            get;
            private set;
        }

        /// <summary>
        /// 活动标识集合
        /// </summary>
        public string ActivityIds
        {
            get;
            set;
        }


        /// <summary>
        /// 重新排序实例
        /// </summary>
        private List<TestActivityInstance> SortActivityInstance(TestProcInstance procInst, out string actInstIndexs)
        {
            // Orders the instance's activity instances by the definition's activity order and
            // returns a reached-activity key with a trailing comma, such as "1,3," when activities
            // 1 and 3 of 1,2,3 were reached.
            Dictionary<int, TestActivityInstance> dctSortInfo = new Dictionary<int, TestActivityInstance>();
            List<TestActivityInstance> lstActInst = new List<TestActivityInstance>();
            actInstIndexs = "";

            StringBuilder sb = new StringBuilder();

            if (TestProcess == null)
            {
                // Without a definition there is no order to follow, so the list and key stay
                // empty.
                return lstActInst;
            }

            foreach(Activity act in TestProcess.Activities)
            {
                // Seeding every definition activity with null fixes the key order up front; a
                // duplicate activity ID in the definition makes Add throw.
                dctSortInfo.Add(act.ActivityId, null);
            }
            

            TestActivityInstance actInst;
            foreach (DynamicObject actInstItem in procInst.ActivityInstances)
            {
                actInst = new TestActivityInstance(actInstItem);
                // The indexer overwrites, so when several instances share an activity ID only the
                // last one read is kept; an ID not in the definition is added as a new key.
                dctSortInfo[actInst.ActivityId] = actInst;
            }


            // Walks the keys in the order they were added and skips definition activities that
            // were never reached.
            foreach (KeyValuePair<int, TestActivityInstance> item in dctSortInfo)
            {
                if (item.Value != null)
                {
                    sb.Append(item.Value.ActivityId).Append(",");
                    lstActInst.Add(item.Value);
                }
            }

            actInstIndexs = sb.ToString();

            return lstActInst;

        }

    }

    /// <summary>
    /// 流程实例的排序
    /// </summary>
    class ProcInstComparer : System.Collections.Generic.IComparer<ProcInstCacheItem>
    {
        /// <summary>
        /// 执行排序
        /// </summary>
        public int Compare(ProcInstCacheItem x, ProcInstCacheItem y)
        {
            // Orders by definition ID key, then status, then path length; List.Sort is not stable,
            // so instances equal on all three may appear in any order.
            int returnCompaer = 0;
            returnCompaer = CompareActivitys(x, y);

            return returnCompaer;
        }

        /// <summary>
        /// 比较活动集
        /// </summary>
        private int CompareActivitys(ProcInstCacheItem x, ProcInstCacheItem y)
        {
            int returnCompaer = 0;

            // 到达的结点相同
            if (x.ActivityIds == y.ActivityIds)
            {
                returnCompaer = CompareStatus(x, y);
            }

            // 比较活动Ids
            else
            {
                // Different definitions are ordered by string.Compare on their ID keys, which uses
                // culture-sensitive rules; this mainly keeps equal keys together.
                returnCompaer = string.Compare(x.ActivityIds, y.ActivityIds);
            }

            return returnCompaer;
        }

        /// <summary>
        /// 比较运行结果，完成状态靠前
        /// </summary>
        private int CompareStatus(ProcInstCacheItem x, ProcInstCacheItem y)
        {
            // Completed sorts before any other status; for two different non-completed statuses, a
            // Suspend x sorts first and any other x sorts after, e.g. x Terminate against y
            // Suspend gives 1.
            int returnCompaer = 0;

            // 运行结果相同
            if (x.ProcessInstance.Status == y.ProcessInstance.Status)
            {
                returnCompaer = CompareActInsts(x, y);
            }

            else if (y.ProcessInstance.Status == MapResult.Completed)
            {
                returnCompaer = 1;
            }
            else if (x.ProcessInstance.Status == MapResult.Completed)
            {
                returnCompaer = -1;
            }

            else if (x.ProcessInstance.Status == MapResult.Suspend)
            {
                returnCompaer = -1;
            }

            else
            {
                returnCompaer = 1;
            }

            return returnCompaer;
        }

        /// <summary>
        /// 比较活动实例集到达，路径短的靠前
        /// </summary>
        private int CompareActInsts(ProcInstCacheItem x, ProcInstCacheItem y)
        {
            // Compares the character length of the reached-activity keys, not the activity count;
            // e.g. "1,2," (4 characters) sorts before "1,10," (5).
            int returnCompaer = 0;

            // 路径长度相同
            if (x.ActInstIndexs.Length == y.ActInstIndexs.Length)
            {
                returnCompaer = 0;
            }

            else
            {
                returnCompaer = x.ActInstIndexs.Length > y.ActInstIndexs.Length ? 1 : -1;
                
            }

            return returnCompaer;
        }
    }
}
