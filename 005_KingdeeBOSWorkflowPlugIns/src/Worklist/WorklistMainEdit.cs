/*
 * Drives the work-list form: a navigation tree plus one embedded list page that is refreshed or
 * rebuilt as tree nodes are clicked. OnInitialize reads the group-by-bill-type system parameter.
 * AfterBindData builds the tree skeleton and queues a background load of the user's center info,
 * and a progress bar reports _progressValue meanwhile. The TreeViewDataSourceChanged event selects
 * a starting node, and TreeNodeClick maps the clicked node to a WorklistCategory, handles the
 * child list page, and saves the node so the next opening returns to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Workflow.Models.Assignment;
using CenterInfo = Kingdee.BOS.Workflow.Models.Assignment.CenterInfo;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Business.PlugIn.InfoComponent;

namespace Kingdee.BOS.Workflow.PlugIns.Worklist
{
    [HotUpdate]
    public class WorklistMainEdit : InfoComponentPlugIn
    {
        /// <summary>
        /// -1 means no node was passed in. PreOpenForm sets it from msgcard, and TreeNodeClick uses
        /// it once in place of the clicked node, then resets it.
        /// </summary>
        private int cardNodeId = -1;//消息带来的直接工作清单编号
        /// <summary>
        /// This is only the default; OnInitialize overwrites it and mirrors it into View.Session.
        /// </summary>
        private bool isGroupByBillType = true;//根据单据类型分组

        #region Parameters

        protected TreeView NavTree
        {
            get
            {
                if (null == _navTree)
                {
                    _navTree = View.GetControl<TreeView>("FTreeView");
                }
                return _navTree;
            }
        }
        
        /// <summary>
        /// This value can be read once: the first non-empty read returns the id set in PreOpenForm
        /// and clears the field, so later reads get an empty string.
        /// </summary>
        public string InitSchemeId
        {
            get
            {
                if (String.IsNullOrEmpty(_initSchemeId))
                {
                    return _initSchemeId;
                }
                var scheme_id = _initSchemeId;
                _initSchemeId = string.Empty;
                return scheme_id;
            }
        }
        #endregion

        #region Plugin Overrides

        /// <summary>
        /// 控件初始状态（只发生一次）
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            NavTree.SetRequestLock(true);
            // _isIndex goes to the tree builder, and in CustomEvents it limits the allowed
            // starting nodes to IndexVisible items.
            if (this.View.BusinessInfo.GetForm().Id.EqualsIgnoreCase("WF_Worklist_IndexMain"))
            {
                _isIndex = true;
            }
            // A missing parameter means no grouping; otherwise Convert.ToBoolean turns the stored
            // value into the flag.
            var paraIsGroup = SystemParameterServiceHelper.GetParamter(this.Context, 0, 0, "WF_SystemParameter", "FAssignListGroupByBillType");
            if (paraIsGroup == null)
            {
                isGroupByBillType = false;
            }
            else
            {
                isGroupByBillType = Convert.ToBoolean(paraIsGroup);
            }
            View.Session["isGroupByBillType"] = isGroupByBillType;
        }
        /// <summary>
        /// 打开表单事件
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // initSchemeId is read only when msgcard is present; otherwise both fields keep their
            // defaults.
            if (e.OpenParameter.GetCustomParameter("msgcard") != null)
            {
                cardNodeId = e.OpenParameter.GetCustomParameter("msgcard").Long2Int();
                _initSchemeId = e.OpenParameter.GetCustomParameter("initSchemeId").GetString();
            }
            base.PreOpenForm(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            HideHeaderFooter();

            NavTree.SetRootVisible(false);
            NavTree.SetDataUrl(new DataUrl { Url = "" });

            // 工作清单分组
            NavTree.SetRootNode(BuildNavigationNodes());

            // 树节点全展开
            NavTree.InvokeControlMethod("ExpandTree");

            // 进度条滚动
            _progressBar = View.GetControl<ProgressBar>("FProgressBar");
            _progressBar.Visible = false;
            _progressBar.Start(2);
            // The center info is fetched on a worker thread, grouped by bill type or not. Progress
            // reads 50 after the fetch and 100 after the tree refresh, and the completion callback
            // does nothing.
            MainWorker.QuequeTask(Context, delegate //异步加载左侧树
            {
                var center = isGroupByBillType ? CenterServiceHelper.GetPersonalCenterInfoGroupByBillType(Context, Context.UserId) : CenterServiceHelper.GetPersonalCenterInfo(Context, Context.UserId);
                _progressValue = 50;
                WorkListInfo.RefreshLeftTree(this.View, center, isGroupByBillType);
                _progressValue = 100;
            }, delegate(AsynResult result)
            {

            });
        }


        /// <summary>
        /// 加载进度值，返回值0-100
        /// </summary>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            if (e.Key.EqualsIgnoreCase("FProgressBar"))
            {
                e.Value = _progressValue;
                _progressBar.SetValue(_progressValue);
            }
            base.OnQueryProgressValue(e);
        }

        /// <summary>
        /// Parses the WorklistCategory parameter as an integer and casts it unchecked, so "24"
        /// gives Message_Received_WF. A missing or non-numeric value such as "Worklist_Todo" gives
        /// Worklist_Todo.
        /// </summary>
        private WorklistCategory GetCustomParaWorklistCategory()
        {
            var wlName = (View.OpenParameter.GetCustomParameter("WorklistCategory") ?? "").ToString();
            int int32;
            if (int.TryParse(wlName, out int32))
            {
                return (WorklistCategory)int32;
            }
            return WorklistCategory.Worklist_Todo;
        }

        /// <summary>
        /// 树节点单击事件
        /// </summary>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            // A click on the node already recorded in the session is ignored. That session key is
            // separate from the _curNodeId field.
            if (View.Session.ContainsKey("_curNodeId") && View.Session["_curNodeId"].ToString() == e.NodeId)
            {
                return;
            }
            View.Session["_curNodeId"] = e.NodeId;
            // A false flag means this click comes from NavTree.Select restoring the previous node,
            // so it is swallowed once and the flag is rearmed.
            if (!_handNodeClick)
            {
                _handNodeClick = true;
                return;
            }
            var custParams = new Dictionary<string, string>();
            int nodeId;
            // In grouped mode "11" and "12" are the to-do and finished roots with an empty
            // bill-type filter. Child nodes carry the bill type after the first underscore:
            // "WFUncompletedTreeNode_A_B" gives category 11 with filter "A_B".
            if (isGroupByBillType)
            {
                if (e.NodeId == "11")
                {
                    nodeId = (int)11;
                    custParams = new Dictionary<string, string> { { "FilterFObjectTypeId", string.Empty } };
                }
                else if (e.NodeId == "12")
                {
                    nodeId = (int)12;
                    custParams = new Dictionary<string, string> { { "FilterFObjectTypeId", string.Empty } };
                }
                else if (e.NodeId.StartsWith("WFUncompletedTreeNode_"))
                {
                    nodeId = (int)11;
                    custParams = new Dictionary<string, string> { { "FilterFObjectTypeId", e.NodeId.Split(new char[] { '_' }, 2)[1] } };
                }
                else if (e.NodeId.StartsWith("WFCompletedTreeNode_"))
                {
                    nodeId = (int)12;
                    custParams = new Dictionary<string, string> { { "FilterFObjectTypeId", e.NodeId.Split(new char[] { '_' }, 2)[1] } };
                }
                else
                {
                    // Any other id must be numeric, since int.Parse throws otherwise, and must be
                    // a known work-list id, or the click is ignored.
                    nodeId = int.Parse(e.NodeId);
                    if (!WorkListFactory.GetWorkListInfos(isGroupByBillType).Any(t => t.Id == nodeId))
                    {
                        return;
                    }
                }
            }
            else
            {
                nodeId = int.Parse(e.NodeId);
                if (!WorkListFactory.GetWorkListInfos(isGroupByBillType).Any(t => t.Id == nodeId))
                {
                    return;
                }
            }


            //根据节点加载列表
            if (cardNodeId != -1)
            {
                nodeId = cardNodeId;
                cardNodeId = -1;
            }
            // The category name, not its number, is stored: 11 becomes "Worklist_Todo". The reuse
            // check below compares these names.
            var cate = (WorklistCategory)nodeId;
            custParams["WorklistCategory"] = cate.ToString();
            var page = View.GetView(_prePageId);
            if (String.IsNullOrWhiteSpace(_prePageId))
            {
                _prePageId = WorklistListBuilder.Generate(this, cate, custParams);
            }
            else if (page == null)
            {
                // The child page is gone, so its id is dropped and the selection goes back to the
                // previous node; that select is swallowed, and the next user click builds a fresh
                // page.
                _prePageId = null;
                _handNodeClick = false;
                NavTree.Select(_curNodeId);
                return;
            }
            else if (!page.Model.DataChanged)
            {
                // With the same category and no unsaved edits, the list is kept, given the new
                // custom parameters and refreshed. A different category closes it and builds a new
                // one.
                var listView = this.View.GetView(_prePageId) as IListView;
                if (listView != null &&
                   ((object)listView.OpenParameter.GetCustomParameter("WorklistCategory")).ToString() == cate.ToString())
                {
                    if (custParams != null)
                    {
                        foreach (var item in custParams)
                            listView.OpenParameter.SetCustomParameter(item.Key, item.Value);
                    }
                    listView.RefreshByFilter();
                    this.View.SendDynamicFormAction(listView);
                }
                else
                {
                    CloseChildPage();
                    _prePageId = WorklistListBuilder.Generate(this, cate, custParams);
                }
            }
            else
            {
                // Unsaved edits make the switch wait for the answer, and this method has already
                // returned by then. Yes discards the edits, rebuilds the page and saves the node
                // inside the callback. No cancels the click and reselects the previous node,
                // swallowing the next click.
                View.ShowMessage(ResManager.LoadKDString("数据尚未保存，确实要离开此页吗？", "002406000004424", SubSystemType.K3SYNC), MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        page.Model.DataChanged = false;
                        CloseChildPage();
                        _prePageId = WorklistListBuilder.Generate(this, cate, custParams);
                        _curNodeId = e.NodeId;
                        UserParamterServiceHelper.Save(Context, WorkflowParams.LISTINFOLASTNODESET, Context.UserId, _curNodeId);
                    }
                    else
                    {
                        e.Cancel = true;
                        _handNodeClick = false;
                        NavTree.Select(_curNodeId);
                    }
                }, "");
                return;
            }
            // Grouped mode stores the raw node id, so a bill-type child is remembered. Otherwise
            // the numeric id is stored, which is cardNodeId when a message node overrode the
            // click.
            if (_curNodeId != e.NodeId)
            {
                if (isGroupByBillType == true)
                {
                    _curNodeId = e.NodeId;
                }
                else
                {
                    _curNodeId = nodeId.ToString();
                }
                //保存上次选中是哪个工作清单，下次打开工作清单时，会打开上次选中的工作清单
                UserParamterServiceHelper.Save(Context, WorkflowParams.LISTINFOLASTNODESET, Context.UserId, _curNodeId);
            }
        }

        /// <summary>
        /// 自定义事件 
        /// </summary>
        public override void CustomEvents(CustomEventsArgs e)
        {
            if (e.EventName.EqualsIgnoreCase("TreeViewDataSourceChanged")
                && e.Key.EqualsIgnoreCase("FTreeView"))
            {
                // The starting node is msgcard, or failing that the user's last saved node, or
                // failing that the to-do list "11".
                var msgCardNodeId = Convert.ToString(View.Model.OpenParameter.GetCustomParameter("msgcard"));
                if (string.IsNullOrWhiteSpace(msgCardNodeId))
                {
                    msgCardNodeId = UserParamterServiceHelper.Load(Context, WorkflowParams.LISTINFOLASTNODESET, Context.UserId);
                }
                if (string.IsNullOrWhiteSpace(msgCardNodeId))
                {
                    msgCardNodeId = Convert.ToString((int)WorklistCategory.Worklist_Todo);
                }
                else
                {
                    HashSet<string> hs = new HashSet<string>();
                    foreach (var item in WorkListFactory.GetWorkListInfos(isGroupByBillType))
                    {
                        if (!_isIndex)
                        {
                            hs.Add(item.Id.ToString());
                        }
                        else if (item.IndexVisible)
                        {
                            hs.Add(item.Id.ToString());
                        }
                    }
                    // In grouped mode a saved child node falls back to its root, so
                    // "WFCompletedTreeNode_A" becomes "12". Any id not in the allowed set falls
                    // back to "11".
                    if (isGroupByBillType)
                    {
                        if (msgCardNodeId == "11" || msgCardNodeId.StartsWith("WFUncompletedTreeNode_"))
                        {
                            msgCardNodeId = Convert.ToString((int)WorklistCategory.Worklist_Todo);
                        }
                        else if (msgCardNodeId == "12" || msgCardNodeId.StartsWith("WFCompletedTreeNode_"))
                        {
                            msgCardNodeId = Convert.ToString((int)WorklistCategory.Worklist_Finished);
                        }
                        else if (!hs.Contains(msgCardNodeId))
                        {
                            msgCardNodeId = Convert.ToString((int)WorklistCategory.Worklist_Todo);
                        }
                    }
                    else
                    {
                        if (!hs.Contains(msgCardNodeId))
                        {
                            msgCardNodeId = Convert.ToString((int)WorklistCategory.Worklist_Todo);
                        }
                    }
                }
                NavTree.Select(msgCardNodeId);
            }
        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            CloseChildPage();
        }
        #endregion

        #region Help Mathods
        private void HideHeaderFooter()
        {
            // IsHiddenHeader goes through its string form, so only "True" or "False" text in any
            // case converts; other text throws.
            bool isHiddenHeader = this.View.OpenParameter.GetCustomParameter("IsHiddenHeader") != null ? Convert.ToBoolean(this.View.OpenParameter.GetCustomParameter("IsHiddenHeader").ToString()) : false;

            // The header collapses to height 0 when hosted in the console page or the H5 console,
            // or when asked to; otherwise it is 24 high.
            if (this.ParentPageId == this.Context.ConsolePageId || isHiddenHeader || ParentFormId == FormConst.H5ConsoleMain_ID)
            {
                this.View.GetControl("FHeaderPanel").SetCustomPropertyValue("height", 0);
            }
            else
            {
                this.View.GetControl("FHeaderPanel").SetCustomPropertyValue("height", 24);
            }
        }

        private TreeNode BuildNavigationNodes()
        {
            return new TreeNode
            {
                id = "0",
                text = ResManager.LoadKDString("信息中心", "002406030003019", SubSystemType.K3SYNC),
                children = WorkListGroup.GetGroupTreeNodes(_isIndex, isGroupByBillType)
            };
        }

        /// <summary>
        /// Returns true when there is no child page, or when the page was found and closed. Returns
        /// false when the id no longer resolves to a view. _prePageId is left unchanged.
        /// </summary>
        private bool CloseChildPage()
        {
            if (string.IsNullOrWhiteSpace(_prePageId))
            {
                return true;
            }
            var prePage = this.View.GetView(_prePageId);
            if (prePage != null)
            {
                prePage.Close();
                this.View.SendDynamicFormAction(prePage);
                return true;
            }
            return false;
        }


        #endregion



        #region Declaratives

        private static readonly List<TreeNode> EMPTY_TREENODES = new List<TreeNode>(0);

        private TreeView _navTree;
        private string _prePageId;
        private bool _isIndex;
        private string _initSchemeId = String.Empty;

        /// <summary>
        /// 控件加载进度
        /// </summary>
        private ProgressBar _progressBar;
        /// <summary>
        /// Written by the background loader as 0, 50 and then 100.
        /// </summary>
        private int _progressValue;
        /// <summary>
        /// The node the user last landed on; it is reselected when a switch is refused.
        /// </summary>
        private string _curNodeId = "";
        /// <summary>
        /// False arms a one-time skip of the next TreeNodeClick.
        /// </summary>
        private bool _handNodeClick = true;
        #endregion
    }
}
