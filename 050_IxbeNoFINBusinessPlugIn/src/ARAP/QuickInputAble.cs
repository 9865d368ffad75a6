/*
 * Hosts a quick-entry screen for receivable and payable work. OnInitialize loads the enabled bill
 * forms and the default target, and GetTreeViewData builds a left tree from the forms the user has
 * function permission for. The first single click or any double-click on a node opens that form's
 * list inside the FBillList tab container, or switches to its tab if it is already open.
 * _formBillList maps each open form to its tab index and _tabShowForm names the shown one, and
 * tab-change events and the close callback keep both in step. Derived screens change the loaded
 * set, the default node and the list filter through the virtual members.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn.ARAP
{
    /// <summary>
    /// 应收应付单快速入口
    /// </summary>
    [Description("应收单、应付单快速录入")]
    public class QuickInputAble : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Key of the tab container that receives every list page opened from the tree.
        /// </summary>
        protected const string FBillList = "FBillList";
        #region private Field
        /// <summary>
        /// 第一次选中数节点记数
        /// </summary>
        private int excuteNumber;
        /// <summary>
        /// 所有已启用的单据
        /// </summary>
        protected DynamicObjectCollection allFormIDList;
        /// <summary>
        /// 树节点缓存
        /// </summary>
        private Dictionary<string, TreeNode> _treeNodes = new Dictionary<string, TreeNode>();
        /// <summary>
        /// 组节点缓存
        /// </summary>
        private List<TreeNode> _treeGroups = new List<TreeNode>();
        /// <summary>
        /// 当前选中节点
        /// </summary>
        private TreeNode _currentNode = new TreeNode();
        /// <summary>
        /// 显示的表单
        /// </summary>
        private string _tabShowForm = string.Empty;
        /// <summary>
        /// 记录Tab顺序
        /// </summary>
        private Dictionary<string, int> _formBillList = new Dictionary<string, int>();
        /// 节点集合
        private List<string> _sysNode = new List<string>();
        #endregion
        /// <summary>
        /// 子系统
        /// </summary>
        public string SubSystemNote { get; set; }

        /// <summary>
        /// 目标单据
        /// </summary>
        public int ToFormType { get; set; }
        /// <summary>
        /// 节点集合
        /// </summary>
        private DynamicObjectCollection nodeList;
        /// <summary>
        /// 默认选中的单据编码
        /// </summary>
        public string DefultSelectFormID { get; set; }
        /// <summary>
        /// Assembly-qualified type name of the dynamic plug-in attached to each opened list;
        /// ShowBillListPage enables that plug-in only when this string is non-blank.
        /// </summary>
        protected string plugInClassName = "IxbeNo.BD.Business.PlugIn.Common.HideMainBarMenuList, IxbeNo.BD.Business.PlugIn";


        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            // excuteNumber stays 0 until the first tree click, so the default node is selected on
            // custom events only before the user has clicked.
            if (excuteNumber < 1)
            {
                SetSelectFilterScheme();
            }
        }
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Optional open parameter naming the subsystem; when it is absent SubSystemNote stays
            // null, which SetDefultSelectFormID treats as not AP.
            object parameter = this.View.OpenParameter.GetCustomParameter("SubSystem");
            if (parameter != null)
            {
                this.SubSystemNote = parameter.ToString();
            }
            this.SetDefultSelectFormID();

            // 已启用的单据
            allFormIDList = CommonServiceHelper.GetSCMBills(this.Context, SubSystemNote, 1);
            // Without this the tab control raises no TabItemSelectedChange, and _tabShowForm would
            // not follow the user's tab choices.
            this.View.GetControl<TabControl>(FBillList).SetFireSelChanged(true);
        }

        /// <summary>
        /// 设置应收单、应付单召唤生成的目标单据的select节点
        /// </summary>
        protected virtual void SetDefultSelectFormID()
        {
            // Compared case-insensitively: "AP" or "ap" selects STK_InStock with ToFormType 1, and
            // any other value, null included, selects SAL_OUTSTOCK with 3. ToFormType later
            // reaches each list as the FORPUSH parameter.
            this.DefultSelectFormID = Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.SubSystemNote, "AP") ? "STK_InStock" : "SAL_OUTSTOCK";
            this.ToFormType = Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(this.SubSystemNote, "AP") ? 1 : 3;
        }
        /// <summary>
        /// 加载树
        /// </summary>
        /// <param name="treeNodeArgs"></param>
        /// <returns></returns>
        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            // Only the root request (an empty id or "0") gets data; children are already attached
            // to each group node, so deeper requests return null.
            if (string.IsNullOrEmpty(treeNodeArgs.NodeId) || treeNodeArgs.NodeId == "0")
            {
                _treeGroups = GetTreeGroup();
                // The first group becomes the current node, or null if the user may see no group.
                _currentNode = _treeGroups.FirstOrDefault();

                return _treeGroups;
            }
            return null;
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // Only the very first single click opens a list; later single clicks just select, and
            // opening again needs a double-click.
            if (excuteNumber < 1)
            {
                ShowBillListPage(e.NodeId);
            }
            // Setting this also stops CustomEvents from re-selecting the default node.
            excuteNumber = 1;
        }

        public override void TreeNodeDoubleClick(TreeNodeArgs e)
        {
            base.TreeNodeDoubleClick(e);
            ShowBillListPage(e.NodeId);
        }

        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            // A negative index means no tab is selected, so nothing is recorded.
            if (e.TabIndex < 0) return;
            // An index not yet mapped belongs to a newly opened tab, so it is credited to
            // _tabShowForm, which ShowBillListPage set to the new form before showing it.
            if (!_formBillList.ContainsValue(e.TabIndex))
            {
                _formBillList[_tabShowForm] = e.TabIndex;
                return;
            }
            // A known index that differs from the shown form's index means the user switched tabs,
            // so the form owning that index becomes the shown one.
            if (_formBillList[_tabShowForm] != e.TabIndex)
            {
                _tabShowForm = this._formBillList.First(p => p.Value == e.TabIndex).Key;
            }
        }
        #region private Function
        /// <summary>
        /// 默认焦点到表单
        /// </summary>
        private void SetSelectFilterScheme()
        {
            var treeView = this.View.GetControl<TreeView>("FTreeView");
            if (treeView == null)
            {
                return;
            }
            // Focuses the default form's node; forms that failed the permission check never
            // entered the tree.
            treeView.Select(DefultSelectFormID);
        }
        /// <summary>
        /// 构建左侧树
        /// </summary>
        /// <returns></returns>
        private List<TreeNode> GetTreeGroup()
        {
            // A fresh collection of the same item type keeps only the rows whose FFORMID passes
            // CheckPermission; ShowBillListPage later looks rows up here.
            nodeList = new DynamicObjectCollection(allFormIDList.DynamicCollectionItemPropertyType, null);
            foreach (DynamicObject dynamic in allFormIDList)
            {
                if (CheckPermission(dynamic["FFORMID"].ToString()))
                {
                    nodeList.Add(dynamic);
                }
            }
            foreach (DynamicObject dy in nodeList)
            {
                // _treeNodes is keyed by the trimmed FFORMID and persists across builds, so a form
                // already cached keeps its first node and a duplicate row is skipped.
                if (!_treeNodes.ContainsKey(dy["FFORMID"].ToString().Trim()))
                {
                    // A row with a blank FPARENTID becomes a top-level "system" group and every
                    // other row becomes a leaf; each node carries as children the permitted rows
                    // whose parent is this form.
                    _treeNodes.Add(dy["FFORMID"].ToString().Trim(), new TreeNode
                    {
                        id = dy["FFORMID"].ToString().Trim(),
                        parentid = dy["FPARENTID"].ToString().Trim(),
                        xtype = string.IsNullOrWhiteSpace(dy["FPARENTID"].ToString().Trim()) ? "system" : "leaf",
                        text = dy["FNAME"].ToString().Trim(),
                        cls = "leaf",
                        children = GetSubNode(nodeList, dy["FFORMID"].ToString().Trim()),

                    });
                }
                // FISSYSTEM must parse as an integer; rows flagged 1 are collected once into
                // _sysNode.
                if (Convert.ToInt32(dy["FISSYSTEM"].ToString()) == 1 && !_sysNode.Contains(dy["FFORMID"].ToString().Trim()))
                {
                    _sysNode.Add(dy["FFORMID"].ToString().Trim());
                }
            }
            IList<TreeNode> list = new List<TreeNode>();
            // Only group nodes are returned. Leaves are reached through their parent's children,
            // but they also stay in _treeNodes so that ShowBillListPage can open them.
            list = _treeNodes.Where(p => p.Value.xtype.Equals("system")).Select(p => p.Value).ToList();
            return list.ToList();
        }
        /// <summary>
        /// 获取子节点
        /// </summary>
        /// <param name="nodeList"></param>
        /// <param name="parentID"></param>
        /// <returns></returns>
        private List<TreeNode> GetSubNode(DynamicObjectCollection nodeList, string parentID)
        {
            // Children are built one level deep and have no children of their own; for example,
            // parent id "AP" picks the rows whose FPARENTID equals "AP".
            return nodeList.Where(p => p["FPARENTID"].ToString().Equals(parentID) && CheckPermission(p["FFORMID"].ToString())).Select(p => new TreeNode
            {
                id = p["FFORMID"].ToString(),
                parentid = p["FPARENTID"].ToString(),
                xtype = "leaf",
                text = p["FNAME"].ToString(),
            }).ToList();
        }

        /// <summary>
        /// 展示单据列表页
        /// </summary>
        /// <param name="nodeID"></param>
        private void ShowBillListPage(string nodeID)
        {
            // Ids absent from _treeNodes, whether unknown or denied, open nothing.
            if (!_treeNodes.ContainsKey(nodeID))
            {
                return;
            }
            // Looks up the node's row case-insensitively; FFILTER and FISAPPROVED are read from it
            // below.
            DynamicObject dy = this.nodeList.Where(n => n["FFORMID"].ToString().Equals(nodeID, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();



            // A null FFILTER becomes a single space, so appending it leaves the list filter
            // effectively unchanged.
            string filter = dy["FFILTER"] == null ? " " : dy["FFILTER"].ToString();
            this._currentNode = _treeNodes[nodeID];
            // Set before ShowForm so that a tab-change event raised by the new tab is credited to
            // this form.
            this._tabShowForm = nodeID;
            // 之前打开过的
            if (this._formBillList.ContainsKey(nodeID))
            {
                // Reopening a form only switches to its existing tab; no second list is created.
                this.View.GetControl<TabControl>(FBillList).SelectedIndex = _formBillList[nodeID];
                return;
            }
            // 单据插件
            Kingdee.BOS.Core.Metadata.FormElement.PlugIn businessPlugIn = new Kingdee.BOS.Core.Metadata.FormElement.PlugIn
            {
                ClassName = this.plugInClassName,
                PlugInType = 0,
                OrderId = 6,
                IsEnabled = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(plugInClassName),

            };

            // 单据列表参数
            ListShowParameter showParemeter = new ListShowParameter
            {
                FormId = nodeID,
                ParentPageId = this.View.PageId,
                PageId = nodeID + Guid.NewGuid().ToString(),
                MultiSelect = true,
                IsIsolationOrg = true,
                IsShowQuickFilter = true,
                
            };
            showParemeter.CustomParams.Add("FORPUSH", this.ToFormType.ToString());
            showParemeter.IsShowApproved = dy["FISAPPROVED"].ToString() == "1";
            // Using the unique page id as the cache id and FBillList as the target key places the
            // list inside this screen's tab container.
            showParemeter.OpenStyle.CacheId = showParemeter.PageId;
            showParemeter.OpenStyle.TagetKey = FBillList;
            showParemeter.OpenStyle.ShowType = ShowType.InContainer;
            showParemeter.DynamicPlugins.Add(businessPlugIn);

            // The base hook returns null, so a table name comes back only from derived screens.
            var biz = GetTableNameByFilter(nodeID, filter);
            if (biz == null)
            {
                showParemeter.ListFilterParameter.Filter += filter;
            }
            else
            {
                // For the two sales forms the row filter is kept, and entries whose FENTRYID
                // already appears in the table are excluded.
                if (nodeID == "SAL_OUTSTOCK" || nodeID == "SAL_RETURNSTOCK")
                {
                    showParemeter.ListFilterParameter.Filter += filter;
                    showParemeter.ListFilterParameter.Filter += string.Format(" AND FENTITY_FENTRYID NOT IN (SELECT FENTRYID FROM {0}) ", biz);
                }
                else
                {
                    // Other forms are limited to the FIDs stored in the table, and the original
                    // filter is passed on as SrcFilter.
                    showParemeter.ListFilterParameter.Filter += string.Format(" FID in (select FID from {0}) ", biz);
                    showParemeter.CustomParams.Add("SrcFilter", filter);
                }
            }

            // 如果选择的替代的单据为应收单、应付单，则根据启用发票管理来过滤视图层面、服务端SQL层面的折扣分录
            if (StringUtils.EqualsIgnoreCase(nodeID, "AR_receivable") || StringUtils.EqualsIgnoreCase(nodeID, "AP_Payable"))
            {
                // Unless the model's subsystem is IV, receivable and payable lists select only the
                // FEntityPlan entity.
                if (!StringUtils.EqualsIgnoreCase(this.Model.SubSytemId, "IV"))
                {
                    showParemeter.ListFilterParameter.SelectEntitys = new List<string>() { "FEntityPlan" };
                }
            }

            // The callback captures nodeID so that CloseFun knows which form's tab went away.
            this.View.ShowForm(showParemeter, result => this.CloseFun(result, nodeID));
            // The new form takes the next index: with lists open at 0 and 1, the third list gets
            // 2.
            this._formBillList.Add(nodeID, this._formBillList.Count);
        }

        public virtual string GetTableNameByFilter(string formID, string strFilter)
        {
            // With no table, ShowBillListPage appends the row filter as is.
            return null;
        }


        /// <summary>
        /// 处理弹出界面的关闭
        /// </summary>
        /// <param name="data"></param>
        private void CloseFun(FormResult data, string formid)
        {
            // When the shown tab closes, the next tab to show is chosen before the entry is removed,
            // because SetTabShowForm searches the keys for the current form.
            if (this._formBillList.ContainsKey(formid))
            {
                // Example: with A at 0, B at 1 and C at 2, closing B removes it and moves C to 1,
                // so the indexes stay contiguous.
                int closedIndex = _formBillList[formid];
                if (formid.Equals(this._tabShowForm))
                {
                    this.SetTabShowForm();
                }
                _formBillList.Remove(formid);
                foreach (string key in _formBillList.Keys.ToList())
                {
                    if (_formBillList[key] > closedIndex)
                    {
                        _formBillList[key] = _formBillList[key] - 1;
                    }
                }
            }
        }

        /// <summary>
        /// 控制界面关闭时的展示
        /// </summary>
        private void SetTabShowForm()
        {
            int tshowNumber = 0;
            int tshowCount = _formBillList.Count;
            int currNumber = 0;

            // The keys are taken in the dictionary's enumeration order, and the shown form's
            // position among them is found.
            string[] keys = _formBillList.Select(p => p.Key).ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i].Equals(this._tabShowForm))
                {
                    currNumber = i;
                    break;
                }
            }
            // The next form is preferred, and the previous one is used only when the shown form is
            // last. With keys A, B, C: closing B shows C, closing C shows B, and a lone A stays A
            // and is removed right after.
            tshowNumber = currNumber > 0 ? currNumber - 1 : 0;
            if (currNumber < tshowCount - 1)
            {
                tshowNumber = currNumber + 1;
            }
            if (tshowCount > 0)
            {
                this._tabShowForm = keys[tshowNumber];
            }
        }

        /// <summary>
        /// 权限检查
        /// </summary>
        /// <param name="sformkey"></param>
        /// <returns></returns>
        private bool CheckPermission(string sformkey)
        {
            var result = true;
            if (string.IsNullOrEmpty(sformkey))
            {
                // An empty form key never passes.
                return false;
            }
            string memberMode = "6e44119a58cb4a8e86f6c385e14a17ad";
            // Asks the platform's function-permission check whether the user may use the form for
            // the permission item in memberMode, and returns its Passed flag.
            result = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.FuncPermissionAuth
                (this.View.Context, new Kingdee.BOS.Core.Permission.BusinessObject
                {
                    Id = sformkey,
                }, memberMode).Passed;
            return result;
        }
        #endregion

    }
}
