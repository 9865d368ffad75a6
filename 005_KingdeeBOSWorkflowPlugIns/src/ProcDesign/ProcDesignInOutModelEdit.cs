/*
 * Edits a workflow activity's in and out models and which other activities are selected as its
 * preceding and following ones. A parent page calls ShowInOutModelForm, which stores the process
 * and activity in the parent's session and embeds this form; OnInitialize reads them back and
 * throws if either is missing. When new data is created, the form fills its two model fields and
 * one row per activity, ordered along the process route tree and marked as pre- or
 * follow-selected. After binding, it highlights the row of the activity being edited. The parent
 * later calls GetInOutModel with the returned page Id to copy the models and selections back onto
 * the activity.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Enums;
using Kingdee.BOS.Workflow.Model;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 节点出入模式插件
    /// </summary>
    [Description("节点出入模式配置插件")]
    public class ProcDesignInOutModelEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 当前工作流环节模型对象session key
        /// </summary>
        public const string ProcessSessionKey = "process";

        /// <summary>
        /// 当前选择的工作流环节session key
        /// </summary>
        public const string ActivitySessionKey = "activity";

        /// <summary>
        /// The two model fields hold the enum values as integer strings. The FActivities entry
        /// holds one row per activity, with its Id, name, pre and follow selection, and a flag for
        /// the activity being edited.
        /// </summary>
        public const string Key_InModel = "FInModel";

        public const string Key_OutModel = "FOutModel";

        public const string Key_Entity_Activities = "FActivities";

        public const string Key_ActivityId = "FActivityId";

        public const string Key_ActivityName = "FActivityName";

        public const string Key_PreSelect = "FPreSelect";

        public const string Key_FollowSelect = "FFollowSelect";

        public const string Key_IsMe = "FIsMe";

        /// <summary>
        /// Both are read from the parent's session in OnInitialize and are non-null once it
        /// returns, because it throws otherwise.
        /// </summary>
        private Process _process;

        private Activity _activity;

        /// <summary>
        /// 打开出入模式配置页面
        /// </summary>
        /// <param name="view">打开页面的视图对象</param>
        /// <param name="tagetKey">根据自定义布局打开按钮的Key</param>
        /// <param name="process">进入出入模式配置的模型对象</param>
        /// <param name="activity">进入出入模式配置的环节模型对象</param>
        /// <returns>生成的页面Id</returns>
        public static string ShowInOutModelForm(IDynamicFormView view, string tagetKey, Process process, Activity activity)
        {
            DynamicFormShowParameter showParam = new DynamicFormShowParameter();
            showParam.ParentPageId = view.PageId;
            showParam.FormId = WFDynamicFormConst.INOUTMODEL;
            // A new page Id is generated on each call; the caller keeps it to pass to
            // GetInOutModel.
            showParam.PageId = Guid.NewGuid().ToString();
            showParam.OpenStyle.ShowType = ShowType.Embbed;
            showParam.OpenStyle.TagetKey = tagetKey;
            // The session is filled before ShowForm so the new form's OnInitialize can read it
            // from its parent view; a later call overwrites the same keys.
            view.Session[ProcessSessionKey] = process;
            view.Session[ActivitySessionKey] = activity;
            view.ShowForm(showParam);
            return showParam.PageId;
        }

        /// <summary>
        /// 获取指定页面Id的环节出入模式动态表单中设置的出入模式，并更新环节模型对应的出入模式
        /// </summary>
        /// <param name="view">出入模式配置页面的父页面视图容器</param>
        /// <param name="pageId">要查看的出入模式配置页面Id</param>
        /// <param name="process">环节所属的模型对象</param>
        /// <param name="activity">查看出入模式的环节对象</param>
        public static void GetInOutModel(IDynamicFormView view, string pageId, Process process, Activity activity)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view is null");
            }
            if (string.IsNullOrWhiteSpace(pageId))
            {
                throw new ArgumentNullException("pageId is null");
            }
            IDynamicFormView inOutModelView = view.GetView(pageId);
            // If the page is not found, the process or its start activity is missing, or the
            // activity is null, the method returns without changing anything.
            if (inOutModelView == null)
            {
                return;
            }
            if (process == null || process.StartActivity == null)
            {
                return;
            }
            if (activity == null)
            {
                return;
            }
            // Each model field holds a string such as "1", which Convert.ToInt32 turns into the
            // enum value; a null string gives 0.
            string inModelValue = inOutModelView.Model.GetValue(Key_InModel) as string;
            activity.InModel = (ActivityInModel)Convert.ToInt32(inModelValue);
            string outModelValue = inOutModelView.Model.GetValue(Key_OutModel) as string;
            activity.OutModel = (ActivityOutModel)Convert.ToInt32(outModelValue);
            // One route tree is built and shared by both setter calls.
            ProcessTreeNode routeTree = process.BuildProcessRouteTree();
            List<int> selectedPreIds = new List<int>();
            List<int> selectedFollowIds = new List<int>();
            GetSelectActivityIds(inOutModelView, ref selectedPreIds, ref selectedFollowIds);
            activity.SetPreActivities(process, routeTree, selectedPreIds);
            activity.SetFollowActivities(process, routeTree, selectedFollowIds);
        }

        /// <summary>
        /// 获取出入模式界面中选择的前置环节的环节Id和后置环节的环节Id
        /// </summary>
        private static void GetSelectActivityIds(IDynamicFormView inOutModelView, ref List<int> preActivityIds, ref List<int> followActivityIds)
        {
            // Every row is read in grid order and appends to the caller's lists. One row can add
            // its Id to both lists, or to neither.
            Entity entity = inOutModelView.BillBusinessInfo.GetEntity(Key_Entity_Activities);
            Field preSelectField = inOutModelView.BillBusinessInfo.GetField(Key_PreSelect);
            Field followSelectField = inOutModelView.BillBusinessInfo.GetField(Key_FollowSelect);
            Field actIdField = inOutModelView.BillBusinessInfo.GetField(Key_ActivityId);
            DynamicObjectCollection dataObjects = inOutModelView.Model.GetEntityDataObject(entity);
            foreach (DynamicObject dataObj in dataObjects)
            {
                bool preSel = Convert.ToBoolean(preSelectField.DynamicProperty.GetValueFast(dataObj));
                bool followSel = Convert.ToBoolean(followSelectField.DynamicProperty.GetValueFast(dataObj));
                int id = Convert.ToInt32(actIdField.DynamicProperty.GetValueFast(dataObj));
                if (preSel)
                {
                    preActivityIds.Add(id);
                }
                if (followSel)
                {
                    followActivityIds.Add(id);
                }
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            // 从父页面视图对象获取当前流程模型和要配置出入模式的环节
            if (View.ParentFormView != null)
            {
                _process = View.ParentFormView.Session[ProcessSessionKey] as Process;
                _activity = View.ParentFormView.Session[ActivitySessionKey] as Activity;
            }
            // The message names what is missing; for example, it ends with "_activity = null" when
            // only the activity is absent.
            if (_process == null || _activity == null)
            {
                throw new KDException("WF", ResManager.LoadKDString("页面初始化失败。", "002406030031753", SubSystemType.WF)
                    + (_process == null ? "_process = null " : "") + (_activity == null ? "_activity = null" : ""));
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            // Rows are filled only when new data is created.
            FillDataFromActivity();
        }

        public override void AfterBindData(EventArgs e)
        {
            SetCurrRowStyle();
        }

        /// <summary>
        /// 从当前选择环节获取出入配置
        /// </summary>
        private void FillDataFromActivity()
        {
            // The models are written as integer strings, which GetInOutModel parses back.
            int inModel;
            int outModel;
            if (_activity != null)
            {
                inModel = (int)_activity.InModel;
                View.Model.SetValue(Key_InModel, inModel.ToString());
                outModel = (int)_activity.OutModel;
                View.Model.SetValue(Key_OutModel, outModel.ToString());
            }
            Entity entity = View.BillBusinessInfo.GetEntity(Key_Entity_Activities);
            Field actIdField = View.BillBusinessInfo.GetField(Key_ActivityId);
            Field actNameField = View.BillBusinessInfo.GetField(Key_ActivityName);
            Field preSelectField = View.BillBusinessInfo.GetField(Key_PreSelect);
            Field followSelectField = View.BillBusinessInfo.GetField(Key_FollowSelect);
            Field isMeField = View.BillBusinessInfo.GetField(Key_IsMe);
            DynamicObjectCollection dataObjects = View.Model.GetEntityDataObject(entity);
            // Existing rows are cleared so each fill starts from an empty entry.
            dataObjects.Clear();
            ProcessTreeNode routeTree = _process.BuildProcessRouteTree();
            List<int> selectedPreIds = _activity != null ? _activity.GetPreActivities(_process, routeTree) : new List<int>();
            List<int> selectedFollowIds = _activity != null ? _activity.GetFollowActivities(_process, routeTree) : new List<int>();
            // Rows follow the route order from SortActivityByRoute; Ids with no matching activity
            // are skipped below.
            List<int> sortedIds = SortActivityByRoute(_process, routeTree);
            foreach (int activityId in sortedIds)
            {
                // 获取环节数据
                Activity act = _process.Activities.FirstOrDefault(a => a.ActivityId == activityId);
                if (act == null)
                {
                    continue;
                }
                // 创建新动态容器
                DynamicObject dataObj = new DynamicObject(entity.DynamicObjectType);
                dataObjects.Add(dataObj);
                string name = act.DisplayName.ToString();
                bool isPreSelected = selectedPreIds.Contains(activityId);
                bool isFollowSelected = selectedFollowIds.Contains(activityId);
                preSelectField.DynamicProperty.SetValueFast(dataObj, isPreSelected);
                followSelectField.DynamicProperty.SetValueFast(dataObj, isFollowSelected);
                // The IsMe field is optional in the form metadata; when it is present, it is true
                // only on the edited activity's row.
                if (isMeField != null)
                {
                    isMeField.DynamicProperty.SetValueFast(dataObj, _activity != null && activityId == _activity.ActivityId);
                }
                actIdField.DynamicProperty.SetValueFast(dataObj, activityId);
                actNameField.DynamicProperty.SetValueFast(dataObj, name);
            }
        }

        /// <summary>
        /// 根据流程设置的行的位置设置特别的样式
        /// </summary>
        private void SetCurrRowStyle()
        {
            // Finds the zero-based index of the row whose Id matches the current activity and
            // colors that row; if no row matches, nothing is colored. Example: rows with Ids 3, 7
            // and 5 and current activity 5 give index 2.
            Entity entity = View.BillBusinessInfo.GetEntity(Key_Entity_Activities);
            Field actIdField = View.BillBusinessInfo.GetField(Key_ActivityId);
            DynamicObjectCollection dataObjects = View.Model.GetEntityDataObject(entity);
            if (entity == null || actIdField == null || dataObjects == null)
            {
                return;
            }
            int rowIndex = 0;
            bool find = false;
            foreach (DynamicObject dataObj in dataObjects)
            {
                int id = Convert.ToInt32(actIdField.DynamicProperty.GetValueFast(dataObj));
                if (id == _activity.ActivityId)
                {
                    find = true;
                    break;
                }
                rowIndex++;
            }
            if (find)
            {
                EntryGrid entryGrid = View.GetControl<EntryGrid>(Key_Entity_Activities);
                if (entryGrid != null)
                {
                    //设置当前行背景
                    entryGrid.SetRowBackcolor("#FFC080", rowIndex);
                }
            }
        }

        /// <summary>
        /// 按环节在流程中的前后顺序序列化环节
        /// </summary>
        private List<int> SortActivityByRoute(Process process, ProcessTreeNode routeTree)
        {
            // For each leaf, the path from the root to that leaf is rebuilt as a single chain and
            // walked from root to leaf. A chain's first Id is appended if it is new; each later
            // new Id is inserted right after the Id before it on that chain. Activities on no path
            // are appended at the end in process order. Example: paths 1-2-4 and then 1-3-4 first
            // give 1,2,4; then 3 is inserted after 1, giving 1,3,2,4.
            List<int> orderIds = new List<int>();
            List<ProcessTreeNode> lastNodes = new List<ProcessTreeNode>();
            SearchLastNodes(routeTree, ref lastNodes);
            foreach (ProcessTreeNode lastNode in lastNodes)
            {
                ProcessTreeNode processTreeNode = ReverseProcessTreeNode(lastNode);
                int id = processTreeNode.ActivityId;
                if (!orderIds.Contains(id))
                {
                    orderIds.Add(id);
                }
                ProcessTreeNode node = processTreeNode.Children.Count == 0 ? null : processTreeNode.Children[0];
                while (node != null)
                {
                    int curId = node.ActivityId;
                    if (!orderIds.Contains(curId))
                    {
                        int index = orderIds.IndexOf(id);
                        orderIds.Insert(index + 1, curId);
                    }
                    processTreeNode = node;
                    id = processTreeNode.ActivityId;
                    node = processTreeNode.Children.Count == 0 ? null : processTreeNode.Children[0];
                }
            }
            foreach (Activity act in process.Activities)
            {
                int id = act.ActivityId;
                if (!orderIds.Contains(id))
                {
                    orderIds.Add(id);
                }
            }
            return orderIds;
        }

        /// <summary>
        /// 遍历流向树找到所有最后一个节点
        /// </summary>
        private void SearchLastNodes(ProcessTreeNode startNode, ref List<ProcessTreeNode> lastNodes)
        {
            // Depth-first in child-list order; a node with no children counts as a leaf.
            if (startNode.Children.Count == 0)
            {
                lastNodes.Add(startNode);
                return;
            }
            foreach (ProcessTreeNode node in startNode.Children)
            {
                SearchLastNodes(node, ref lastNodes);
            }
        }

        /// <summary>
        /// 从指定节点的呈树形连接的子节点反向递归转换成从指定节点连接来的树形结构
        /// </summary>
        private ProcessTreeNode ReverseProcessTreeNode(ProcessTreeNode lastNode)
        {
            // Walks Parent links from the leaf up to the root and creates a new node for each,
            // copying its Id and ParentToMe. Each new node gets the previous one as its only
            // child. The returned root's chain of first children leads back down to the copy of
            // the leaf; the original nodes are only read.
            ProcessTreeNode rootNode = new ProcessTreeNode(lastNode.ActivityId, null, lastNode.ParentToMe);
            ProcessTreeNode parentNode = lastNode.Parent;
            while (parentNode != null)
            {
                ProcessTreeNode newParentNode = new ProcessTreeNode(parentNode.ActivityId, null, parentNode.ParentToMe);
                rootNode.Parent = newParentNode;
                newParentNode.Children.Add(rootNode);
                rootNode = newParentNode;
                parentNode = parentNode.Parent;
            }
            return rootNode;
        }
    }
}
