/*
 * Drives a task-pool navigation page: a tree on the left whose nodes each open a list form inside
 * the FPanelList panel. OnInitialize loads the user's task statistics and workflow message count,
 * then BuildNavNodeInfos turns them into a flat dictionary of NavNodeInfo keyed by node id.
 * AfterBindData converts that dictionary into a TreeNode hierarchy for the tree control. Clicks
 * are resolved through the same dictionary: ordinary nodes close the page shown before and open a
 * fresh one, while "load more" nodes append the next batch of per-bill child nodes.
 * _dctNavNodeInfos, _ascCenterInfo and _currPageId are shared by these handlers, so the dictionary
 * must exist before the tree is bound or clicked.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Workflow.Models.ShareCenter;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Workflow.Utils;
using Kingdee.BOS.Workflow.Models.Assignment;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    [Description("共享任务池信息中心")]
    public class InfoCenterEdit : AbstractDynamicFormPlugIn
    {
        #region Keys
        /// <summary>
        /// Form ids opened in the panel by the top-level nodes; per-bill child nodes reuse their
        /// parent's form id and add a filter.
        /// </summary>
        protected const string FORMID_TodoAssign = "ASC_TodoAssign";
        protected const string FORMID_FinishedAssign = "ASC_FinishedAssign";
        protected const string FORMID_FinishedAssignHis = "ASC_FinishedAssignEndHis";
        protected const string FORMID_WaitAssign = "ASC_WaitAssign";
        protected const string FORMID_MessageAssign = "WF_MessageBill";
        protected const string FORMID_MyAssign = "ASC_MyAssign";
        protected const string FORMID_MyAssignHis = "ASC_MyAssignAllHis";

        /// <summary>
        /// Control keys: the navigation tree, and the panel that every opened list or form is
        /// embedded in through OpenStyle.TagetKey.
        /// </summary>
        protected const string KEY_NavTree = "FTVNavNodes";
        protected const string KEY_PanelList = "FPanelList";
        /// <summary>
        /// Maximum number of new per-bill child nodes added under one parent in a single build
        /// call; the next new bill becomes a "load more" node instead. Static, so changing it
        /// affects every instance.
        /// </summary>
        protected static int ChildrenCount = 10;
        /// <summary>
        /// Counter that makes each "load more" node id unique (more1, more2, ...) within this page
        /// instance.
        /// </summary>
        protected int _moreNodeNo = 0;

        /// <summary>
        /// Top-level node ids; they are the keys of _dctNavNodeInfos and the prefixes of per-bill
        /// child ids.
        /// </summary>
        protected const string NodeId_Todo = "Todo";
        protected const string NodeId_Finished = "Finished";
        protected const string NodeId_FinishedHis = "FinishedHis";
        protected const string NodeId_Wait = "Wait";
        protected const string NodeId_Message = "Message";
        protected const string NodeId_MyManage = "MyManage";
        protected const string NodeId_MyManageHis = "MyManageHis";

        // 处理任务权限项
        protected const string PermissionItem_DealAssign = "57d5fad6287004";
        // 管理任务权限项
        protected const string PermissionItem_ManageAssign = "57d5fb05287007";
        #endregion

        #region Variables
        private TreeView _navTree;

        /// <summary>
        /// Every node of the tree keyed by node id, including per-bill children and "load more"
        /// nodes; TreeNodeClick decides what a click does only from this dictionary.
        /// </summary>
        protected Dictionary<string, NavNodeInfo> _dctNavNodeInfos;

        /// <summary>
        /// Page id of the child form currently shown in the panel, read by CloseChildPage; null or
        /// empty when nothing has been opened.
        /// </summary>
        private string _currPageId;

        /// <summary>
        /// Id of the node whose form is showing; a repeated click on the same node is ignored.
        /// </summary>
        protected string _curNodeId;

        /// <summary>
        /// Counts and per-bill dictionaries from the share-center service; an archived count of -1
        /// means that list's bills are loaded only on demand.
        /// </summary>
        protected ASCCenterInfo _ascCenterInfo;
        protected CenterInfo _centerInfo;
        #endregion

        #region Properties

        protected TreeView NavTree
        {
            get
            {
                // Looked up once and cached, since every handler reaches the tree through this
                // property.
                if (_navTree == null)
                {
                    _navTree = this.View.GetControl<TreeView>(KEY_NavTree);
                }

                return _navTree;
            }
        }

        #endregion

        #region Events

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            NavTree.SetRequestLock(true);

            // 读取共享任务池服务，获取任务统计信息
            _ascCenterInfo = ShareCenterServiceHelper.GetPersonalCenterInfo(this.Context, this.Context.UserId);

            // Must be set before BuildNavNodeInfos, which reads WFMessageCount for the message
            // node caption.
            _centerInfo = new CenterInfo
            {
                WFMessageCount = CenterServiceHelper.GetWFMessageCount(this.Context)
            };

            // Built here so the dictionary exists before AfterBindData converts it into tree
            // nodes.
            _dctNavNodeInfos = BuildNavNodeInfos();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // 设置Root节点隐藏
            NavTree.SetRootVisible(false);

            // 设置获取子节点的URL，为空表示节点树是固定的
            NavTree.SetDataUrl(new DataUrl { Url = "" });

            // 加载树形数据
            NavTree.SetRootNode(BuildNavNodes());

            // 展开所有树节点
            this.NavTree.InvokeControlMethod("ExpandTree");
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            // Ids not in the dictionary, such as the hidden root "0", are ignored.
            if (!_dctNavNodeInfos.ContainsKey(e.NodeId))
            {
                return;
            }

            // 节点未变化时不再刷新
            if (StringUtils.EqualsIgnoreCase(e.NodeId, _curNodeId))
            {
                return;
            }

            NavNodeInfo curNodeInfo = _dctNavNodeInfos[e.NodeId];

            // A "load more" click only extends the tree: it returns before CloseChildPage, so the
            // open page and _curNodeId stay unchanged.
            if (curNodeInfo.IsMoreNode)
            {
                // 点击了加载更多
                // 删除该“加载更多...”节点
                this.NavTree.RemoveNode(e.NodeId);
                // Only the tree node was removed; its dictionary entry stays. Its ParentNodeId
                // names the list to continue.
                string parentNodeId = curNodeInfo.ParentNodeId;

                // 按需加载，没有做加载更多的情况
                // 重新获取节点数据，更新单据池数量（按需加载情况）
                if (_ascCenterInfo.FinishedAssignHisCount == -1 &&
                    StringUtils.EqualsIgnoreCase(parentNodeId, NodeId_FinishedHis))
                {
                    // 已办已归档
                    var dctData = ShareCenterServiceHelper.GetFinishedAssignBillHis(this.Context);
                    // Once the count is no longer -1, BuildBillNavNodeInfos below stops
                    // short-circuiting for this parent and builds real bill nodes from the freshly
                    // loaded dictionary.
                    _ascCenterInfo.FinishedAssignBillHis = dctData.Item1;
                    _ascCenterInfo.FinishedAssignHisCount = dctData.Item2;
                }
                if (_ascCenterInfo.MyAssignHisCount == -1 &&
                    StringUtils.EqualsIgnoreCase(parentNodeId, NodeId_MyManageHis))
                {
                    // 我管理的已归档
                    var dctData = ShareCenterServiceHelper.GetMyAssignBillHis(this.Context);
                    _ascCenterInfo.MyAssignBillHis = dctData.Item1;
                    _ascCenterInfo.MyAssignHisCount = dctData.Item2;
                }

                // GetBills returns the parent's whole list; BuildBillNavNodeInfos skips keys
                // already present, so each click adds the next batch. With 13 bills, the first
                // build adds 10 plus more1, and clicking more1 adds the remaining 3 with no
                // further more node.
                Dictionary<string, string> dctBills = GetBills(curNodeInfo.ParentNodeId);

                // Passed by ref to the field itself, so the new nodes land in _dctNavNodeInfos and
                // clicks on them later resolve.
                var billNodeInfos = BuildBillNavNodeInfos(ref _dctNavNodeInfos, curNodeInfo.ParentNodeId, dctBills);

                // Only the new nodes are sent to the client tree under their parent; the tree is
                // not rebuilt.
                BuildMoreNavNodes(curNodeInfo.ParentNodeId, billNodeInfos);

                return;
            }

            // 关闭正显示的子容器页面
            if (!this.CloseChildPage())
            {
                // 关闭失败，中断
                NavTree.Select(_curNodeId);
                return;
            }

            // The stored show parameter object is reused; a new PageId on every open makes each
            // visit a distinct page, which is why the id is cached below for CloseChildPage.
            DynamicFormShowParameter param = _dctNavNodeInfos[e.NodeId].ShowParameter;
            param.PageId = Guid.NewGuid().ToString();
            this.View.ShowForm(param);

            // 缓存子容器页面的 PageId
            _currPageId = param.PageId;

            // 保存当前选择的节点ID
            _curNodeId = e.NodeId;
        }

        /// <summary>
        /// Handles two named events, from the tree control and from child pages; any other event
        /// name falls through with no effect.
        /// </summary>
        public override void CustomEvents(CustomEventsArgs e)
        {
            // 树控件数据准备好之后，这里会收到一次自定义事件
            if (StringUtils.EqualsIgnoreCase(e.EventName, "TreeViewDataSourceChanged") &&
                StringUtils.EqualsIgnoreCase(e.Key, KEY_NavTree))
            {
                // 默认选择首页
                if (_dctNavNodeInfos.Count > 0)
                {
                    var firstKeyPair = _dctNavNodeInfos.ElementAt(0);
                    NavTree.Select(firstKeyPair.Key);
                }
                return;
            }

            // 容器页面，处理相应逻辑后，需要调用此插件，刷新待办数量
            if (StringUtils.EqualsIgnoreCase(e.EventName, "RefreshAssignCount"))
            {
                // 重新取统计数量
                _ascCenterInfo = ShareCenterServiceHelper.GetPersonalCenterInfo(this.Context, this.Context.UserId);

                // A null _centerInfo is recreated; otherwise only its message count is updated.
                if (_centerInfo == null)
                {
                    _centerInfo = new CenterInfo
                    {
                        WFMessageCount = CenterServiceHelper.GetWFMessageCount(this.Context)
                    };
                }
                else
                {
                    _centerInfo.WFMessageCount = CenterServiceHelper.GetWFMessageCount(this.Context);
                }

                // 刷新树控件里的节点文字
                if (_dctNavNodeInfos.ContainsKey(NodeId_Todo))
                {
                    this.NavTree.InvokeControlMethod("SetNodeText", NodeId_Todo,
                        string.Format("{0}({1})", _dctNavNodeInfos[NodeId_Todo].NodeName,
                        CommonHelper.GetRowCountString(_ascCenterInfo.TodoAssignCount)));
                }
                if (_dctNavNodeInfos.ContainsKey(NodeId_Wait))
                {
                    this.NavTree.InvokeControlMethod("SetNodeText", NodeId_Wait,
                        string.Format("{0}({1})", _dctNavNodeInfos[NodeId_Wait].NodeName,
                        _ascCenterInfo.WaitAssignCount));
                }
                if (_dctNavNodeInfos.ContainsKey(NodeId_Message))
                {
                    this.NavTree.InvokeControlMethod("SetNodeText", NodeId_Message,
                        string.Format("{0}({1})", _dctNavNodeInfos[NodeId_Message].NodeName, _centerInfo.WFMessageCount));
                }

                return;
            }
        }

        /// <summary>
        /// Closing this form also closes the child page it opened in the panel.
        /// </summary>
        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            // 关闭子容器页面
            this.CloseChildPage();
        }
        #endregion

        #region Public methods
        #endregion

        #region Protected methods
        protected virtual Dictionary<string, NavNodeInfo> BuildNavNodeInfos()
        {
            Dictionary<string, NavNodeInfo> dctNavNodeInfos = new Dictionary<string, NavNodeInfo>();

            if (_ascCenterInfo.HasDealAssignPermission)
            {
                #region 处理中心菜单
                // 待办任务
                NavNodeInfo todoNodeInfo = new NavNodeInfo(NodeId_Todo, ResManager.LoadKDString("待办任务", "002406030017785", SubSystemType.BOS),
                    "0", BuildListShowParameter(FORMID_TodoAssign, string.Empty, null));
                todoNodeInfo.Caption = string.Format("{0}({1})", todoNodeInfo.NodeName, _ascCenterInfo.TodoAssignCount);
                dctNavNodeInfos.Add(todoNodeInfo.NodeId, todoNodeInfo);

                BuildBillNavNodeInfos(ref dctNavNodeInfos, todoNodeInfo.NodeId, _ascCenterInfo.TodoAssignBills);

                // 已办任务
                NavNodeInfo finishedNodeInfo = new NavNodeInfo(NodeId_Finished, ResManager.LoadKDString("已办任务", "002406000004047", SubSystemType.BOS),
                    "0", BuildListShowParameter(FORMID_FinishedAssign, string.Empty, null));
                dctNavNodeInfos.Add(finishedNodeInfo.NodeId, finishedNodeInfo);
                
                // 已办已归档任务
                NavNodeInfo finishedHisNodeInfo = new NavNodeInfo(NodeId_FinishedHis, ResManager.LoadKDString("已办任务(已归档)", "002406030031748", SubSystemType.BOS),
                    "0", BuildListShowParameter(FORMID_FinishedAssignHis, string.Empty, null));

                dctNavNodeInfos.Add(finishedHisNodeInfo.NodeId, finishedHisNodeInfo);

                // With FinishedAssignHisCount at -1 this adds only a "load more" node; the bills
                // are fetched when it is clicked.
                BuildBillNavNodeInfos(ref dctNavNodeInfos, finishedHisNodeInfo.NodeId, _ascCenterInfo.FinishedAssignBillHis);

                // 消息记录
                Dictionary<string, string> msgParams = new Dictionary<string, string>();
                // Only the message list gets a custom parameter, MessageType=WorkflowMessage; the
                // other nodes pass none.
                msgParams.Add("MessageType", "WorkflowMessage");
                NavNodeInfo messageNodeInfo = new NavNodeInfo(NodeId_Message, ResManager.LoadKDString("流程消息", "002406000005190", SubSystemType.BOS),
                    "0", BuildListShowParameter(FORMID_MessageAssign, string.Empty,msgParams));
                messageNodeInfo.Caption = string.Format("{0}({1})", messageNodeInfo.NodeName, _centerInfo.WFMessageCount);
                dctNavNodeInfos.Add(messageNodeInfo.NodeId, messageNodeInfo);
                #endregion
            }

            if (_ascCenterInfo.HasManageAssignPermission)
            {
                #region 管理中心菜单

                // 待分配任务
                NavNodeInfo waitNodeInfo = new NavNodeInfo(NodeId_Wait, ResManager.LoadKDString("待分配任务", "002406000004048", SubSystemType.BOS),
                    "0", BuildListShowParameter(FORMID_WaitAssign, "", null));
                waitNodeInfo.Caption = string.Format("{0}({1})", waitNodeInfo.NodeName, _ascCenterInfo.WaitAssignCount);
                dctNavNodeInfos.Add(waitNodeInfo.NodeId, waitNodeInfo);

                BuildBillNavNodeInfos(ref dctNavNodeInfos, waitNodeInfo.NodeId, _ascCenterInfo.WaitAssignBills);

                // 我管理的单据
                NavNodeInfo myNodeInfo = new NavNodeInfo(NodeId_MyManage, ResManager.LoadKDString("我管理的任务", "002406000004049", SubSystemType.BOS),
                    "0", BuildListShowParameter(FORMID_MyAssign, "", null));
                dctNavNodeInfos.Add(myNodeInfo.NodeId, myNodeInfo);

                BuildBillNavNodeInfos(ref dctNavNodeInfos, myNodeInfo.NodeId, _ascCenterInfo.MyAssignBills);

                // 我管理的已归档单据
                NavNodeInfo hisNodeInfo = new NavNodeInfo(NodeId_MyManageHis,
                    ResManager.LoadKDString("我管理的任务(已归档)", "002406030031749", SubSystemType.BOS),
                    "0", BuildListShowParameter(FORMID_MyAssignHis, "", null));
                dctNavNodeInfos.Add(hisNodeInfo.NodeId, hisNodeInfo);

                // Same on-demand rule as FinishedHis, keyed on MyAssignHisCount.
                BuildBillNavNodeInfos(ref dctNavNodeInfos, hisNodeInfo.NodeId, _ascCenterInfo.MyAssignBillHis);

                #endregion
            }

            return dctNavNodeInfos;
        }

        protected virtual List<NavNodeInfo> BuildBillNavNodeInfos(
            ref Dictionary<string, NavNodeInfo> dctNavNodes, string parentNodeId, Dictionary<string, string> bills)
        {
            List<NavNodeInfo> billNodeInfos = new List<NavNodeInfo>();
            if (!dctNavNodes.ContainsKey(parentNodeId)) { return billNodeInfos; }

            NavNodeInfo newMoreNode;

            // 按需加载单据数量，当客户端点“加载更多”时，服务端才会重取数据
            if (_ascCenterInfo.FinishedAssignHisCount == -1 &&
                StringUtils.EqualsIgnoreCase(parentNodeId, NodeId_FinishedHis))
            {
                // 已办已归档。按需先加载一行数据，点“加载更多”，才会重取数据
                newMoreNode = AddMoreNode(parentNodeId);
                // An archived list whose count is -1 gets just a "load more" node and no bills;
                // TreeNodeClick loads the data before calling here again.
                dctNavNodes.Add(newMoreNode.NodeId, newMoreNode);
                billNodeInfos.Add(newMoreNode);
                return billNodeInfos;
            }
            if (_ascCenterInfo.MyAssignHisCount == -1 &&
                StringUtils.EqualsIgnoreCase(parentNodeId, NodeId_MyManageHis))
            {
                // 我管理的已归档
                newMoreNode = AddMoreNode(parentNodeId);
                dctNavNodes.Add(newMoreNode.NodeId, newMoreNode);
                billNodeInfos.Add(newMoreNode);
                return billNodeInfos;
            }

            // Counts only bills not yet in the dictionary, so repeated calls page through the
            // list. With ChildrenCount 10, the 11th new bill adds a "load more" node and stops the
            // loop; exactly 10 new bills add no more node.
            int bk = 0;
            foreach (var bill in bills)
            {
                var key = string.Format("{0}-{1}", parentNodeId, bill.Key);
                if (!dctNavNodes.ContainsKey(key))
                {
                    bk++;
                    if (bk > ChildrenCount)
                    {
                        // 最多ChildrenCount行单据
                        newMoreNode = AddMoreNode(parentNodeId);
                        dctNavNodes.Add(newMoreNode.NodeId, newMoreNode);

                        billNodeInfos.Add(newMoreNode);
                        break;
                    }

                    // The child reuses the parent's FormId, so the parent must already be in the
                    // dictionary with its show parameter before its children are built.
                    var parentNode = dctNavNodes[parentNodeId];
                    var filter = string.Format(" FObjectTypeId = '{0}' ", bill.Key);
                    var horZdNode = new NavNodeInfo(key, bill.Value, parentNodeId,
                        BuildListShowParameter(parentNode.ShowParameter.FormId, filter, null));
                    dctNavNodes.Add(horZdNode.NodeId, horZdNode);

                    billNodeInfos.Add(horZdNode);
                }
            }

            return billNodeInfos;
        }

        private NavNodeInfo AddMoreNode(string parentNodeId)
        {
            // Incremented before use, so ids start at more1 and do not repeat within this page,
            // which keeps the dictionary Add from hitting a duplicate key.
            _moreNodeNo++;
            var moreNodeId = string.Format("more{0}", _moreNodeNo);
            // A more node has a null ShowParameter; TreeNodeClick handles IsMoreNode before it
            // would open one.
            return new NavNodeInfo(moreNodeId, ResManager.LoadKDString("加载更多...", "002406000004050", SubSystemType.BOS),
                                parentNodeId, null)
            {
                IsMoreNode = true
            };
        }

        /// <summary>
        /// Turns the flat dictionary into the hierarchy the tree control takes, in two passes so a
        /// child is attached whether or not its parent was enumerated first. Nodes with parent "0"
        /// hang off the root; nodes whose parent id is not present are left out.
        /// </summary>
        protected virtual TreeNode BuildNavNodes()
        {
            Dictionary<string, TreeNode> dctTreeNodes = new Dictionary<string, TreeNode>();
            // Root id "0" matches the ParentNodeId of every top-level NavNodeInfo; AfterBindData
            // hides the root.
            TreeNode rootNode = new TreeNode
            {
                id = "0",
                text = ResManager.LoadKDString("共享任务池", "002406000004051", SubSystemType.BOS)
            };

            foreach (var nodePair in _dctNavNodeInfos)
            {
                var navNode = nodePair.Value;
                TreeNode treeNode = new TreeNode
                {
                    id = navNode.NodeId,
                    text = navNode.Caption,
                    parentid = navNode.ParentNodeId
                };

                dctTreeNodes.Add(navNode.NodeId, treeNode);
            }

            foreach (var treeNodePair in dctTreeNodes)
            {
                var treeNode = treeNodePair.Value;
                if (treeNode.parentid == "0")
                {
                    rootNode.children.Add(treeNode);
                }
                else if (dctTreeNodes.Keys.Contains(treeNode.parentid))
                {
                    dctTreeNodes[treeNode.parentid].children.Add(treeNode);
                }
            }

            return rootNode;
        }

        /// <summary>
        /// Appends nodes built after the initial bind under an existing parent in the client tree;
        /// an empty list sends nothing.
        /// </summary>
        protected virtual void BuildMoreNavNodes(string parentNodeId, List<NavNodeInfo> billNodeInfos)
        {
            TreeView navTree = this.NavTree;
            List<TreeNode> children = new List<TreeNode>();

            foreach (var node in billNodeInfos)
            {
                TreeNode treeNode = new TreeNode
                {
                    id = node.NodeId,
                    text = node.Caption,
                    parentid = node.ParentNodeId
                };
                children.Add(treeNode);
            }
            if (children.Count > 0)
            {
                navTree.AddNodes(parentNodeId, children);
            }
        }
        
        /// <summary>
        /// Maps a top-level node id, ignoring case, to its bill dictionary in _ascCenterInfo; any
        /// other id yields a new empty dictionary, so the caller adds no nodes.
        /// </summary>
        protected virtual Dictionary<string, string> GetBills(string parentNodeId)
        {
            Dictionary<string, string> dctBills = new Dictionary<string, string>();

            if (StringUtils.EqualsIgnoreCase(parentNodeId, NodeId_Todo))
            {
                dctBills = _ascCenterInfo.TodoAssignBills;
            }
            else if (StringUtils.EqualsIgnoreCase(parentNodeId, NodeId_Finished))
            {
                dctBills = _ascCenterInfo.FinishedAssignBills;
            }
            else if (StringUtils.EqualsIgnoreCase(parentNodeId, NodeId_Wait))
            {
                dctBills = _ascCenterInfo.WaitAssignBills;
            }
            else if (StringUtils.EqualsIgnoreCase(parentNodeId, NodeId_MyManage))
            {
                dctBills = _ascCenterInfo.MyAssignBills;
            }
            else if (StringUtils.EqualsIgnoreCase(parentNodeId, NodeId_FinishedHis))
            {
                dctBills = _ascCenterInfo.FinishedAssignBillHis;
            }
            else if (StringUtils.EqualsIgnoreCase(parentNodeId, NodeId_MyManageHis))
            {
                dctBills = _ascCenterInfo.MyAssignBillHis;
            }

            return dctBills;
        }

        /// <summary>
        /// Returns true when no child page has been opened. Returns true when the cached page id
        /// no longer resolves to a view, because that page is already closed.
        /// </summary>
        protected bool CloseChildPage()
        {
            // No child page has been opened yet.
            if (string.IsNullOrWhiteSpace(_currPageId))
            {
                return true;
            }

            var childFormView = this.View.GetView(_currPageId);
            // The page still exists: close it and pass its view to SendDynamicFormAction.
            // _currPageId is left as is here; TreeNodeClick overwrites it on the next open.
            if (childFormView != null)
            {
                childFormView.Close();
                this.View.SendDynamicFormAction(childFormView);

                return true;
            }

            _currPageId = null;
            return true;
        }

        /// <summary>
        /// Builds the parameter that embeds a list in the FPanelList panel with the given filter.
        /// Caller-supplied custom parameters are copied first, so they take precedence over the
        /// MainMenubarSetable=F and UpdateLeftTreeId defaults, which are added only when absent.
        /// </summary>
        protected ListShowParameter BuildListShowParameter(string formId, string filter, Dictionary<string, string> custParams)
        {
            ListShowParameter listParameter = new ListShowParameter();
            listParameter.FormId = formId;
            listParameter.ListFilterParameter.Filter = filter;
            listParameter.OpenStyle.TagetKey = KEY_PanelList;
            listParameter.OpenStyle.ShowType = ShowType.Floating;

            if (custParams != null)
            {
                foreach (var custParam in custParams)
                {
                    listParameter.CustomParams.Add(custParam.Key, custParam.Value);
                }
            }

            if (!listParameter.CustomParams.ContainsKey("MainMenubarSetable"))
            {
                listParameter.CustomParams.Add("MainMenubarSetable", "F");
            }

            // 设置左树的标识
            if (!listParameter.CustomParams.ContainsKey("UpdateLeftTreeId"))
            {
                listParameter.CustomParams.Add("UpdateLeftTreeId", KEY_NavTree);
            }
            return listParameter;
        }

        /// <summary>
        /// Same panel and menubar settings as BuildListShowParameter, but for a plain dynamic form:
        /// no filter and no UpdateLeftTreeId.
        /// </summary>
        protected DynamicFormShowParameter BuildDynamicFormShowParameter(string formId, Dictionary<string, string> custParams)
        {
            DynamicFormShowParameter formParameter = new DynamicFormShowParameter();

            formParameter.FormId = formId;
            formParameter.OpenStyle.TagetKey = KEY_PanelList;
            formParameter.OpenStyle.ShowType = ShowType.Floating;

            if (custParams != null)
            {
                foreach (var custParam in custParams)
                {
                    formParameter.CustomParams.Add(custParam.Key, custParam.Value);
                }
            }

            if (!formParameter.CustomParams.ContainsKey("MainMenubarSetable"))
            {
                formParameter.CustomParams.Add("MainMenubarSetable", "F");
            }

            return formParameter;
        }

        /// <summary>
        /// Wraps formId in a BusinessObject, asks FuncPermissionAuth about the given permission
        /// item, and returns whether the check passed.
        /// </summary>
        protected bool CheckFuncRight(string formId = "ASC_InfoCenter", string permissionItem = "6e44119a58cb4a8e86f6c385e14a17ad")
        {
            Kingdee.BOS.Context ctx = this.Context;
            Kingdee.BOS.Core.Permission.PermissionAuthResult ar;
            Kingdee.BOS.Core.Permission.BusinessObject busObj = new Kingdee.BOS.Core.Permission.BusinessObject();
            ((Kingdee.BOS.Core.Permission.BaseStringItem)(busObj)).Id = formId;
            ar = PermissionServiceHelper.FuncPermissionAuth(ctx, busObj, permissionItem);

            return ar.Passed;
        }
        #endregion
    }
}
