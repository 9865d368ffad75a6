/*
 * Shows the fields of a bill as a tree so the user can pick one and hand it back to the opening
 * form. The tree is built from the bill's metadata when the form asks for tree data: each entity
 * becomes a node with its fields as children. Clicking a base data field adds a second level built
 * from the metadata of the form that field looks up. A keyword search collects matching nodes and
 * moves the tree selection to the next match on each button press. The one clicked node is kept in
 * QueryField and returned to the parent when the toolbar item is clicked.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.Business.PlugIn.CostConfig
{
    /// <summary>
    /// 选择字段插件
    /// </summary>
    [Description("选择字段插件")]
    public class SelectFieldEdit : FormMetadataCache
    {
        /// <summary>
        /// 来源单据标识
        /// </summary>
        protected string FromId { get; set; }
        /// <summary>
        /// 按钮点击操作集合
        /// </summary>
        protected Dictionary<string, Action<BarItemClickEventArgs>> BarItemClicks { get; set; }
        /// <summary>
        /// 按钮点击操作集合
        /// </summary>
        protected Dictionary<string, Action<ButtonClickEventArgs>> ButtonClicks { get; set; }
        /// <summary>
        /// 树形控件数据
        /// </summary>
        protected List<TreeNode> NodeDatas { get; set; }
        /// <summary>
        /// 上一次查询的树形控件数据
        /// </summary>
        protected List<TreeNode> UpQueryNodeDatas { get; set; }
        /// <summary>
        /// 上一次查询的关键字
        /// </summary>
        protected string UpQueryString { get; set; }
        /// <summary>
        /// 查询索引
        /// </summary>
        protected int Index { get; set; }
        /// <summary>
        /// 树形控件
        /// </summary>
        protected TreeView TreeViewControl { get; set; }
        /// <summary>
        /// 查询字段
        /// </summary>
        protected Dictionary<string, string> QueryField { get; set; }
        /// <summary>
        /// 表体展开明细
        /// </summary>
        protected Dictionary<Field, bool> FieldUnfold { get; set; }

        public SelectFieldEdit()
        {
            // Keyed by field; once a field is marked true here, later clicks on its node add no
            // more nodes.
            FieldUnfold = new Dictionary<Field, bool>();
            UpQueryNodeDatas = new List<TreeNode>();
            NodeDatas = new List<TreeNode>();
            // Dispatch keys and node ids are compared without regard to case, so "TBRETRACT"
            // reaches the same handler as "tbRetract".
            QueryField = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            BarItemClicks = new Dictionary<string, Action<BarItemClickEventArgs>>(StringComparer.OrdinalIgnoreCase);
            BarItemClicks["tbRetract"] = SelectField;
            ButtonClicks = new Dictionary<string, Action<ButtonClickEventArgs>>(StringComparer.OrdinalIgnoreCase);
            ButtonClicks["FButton"] = QueryBillField;
        }

        /// <summary>
        /// 树形控件选择
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // Cleared on every click, so QueryField holds at most the one most recently clicked
            // node, entity nodes included.
            QueryField.Clear();
            // Searches every built node depth first, each parent before its children; if two nodes
            // share an id, the first in that order is used.
            TreeNode node = GetIdTreeNode(NodeDatas, e.NodeId).FirstOrDefault();
            QueryField.Add(node.id, node.text); //新增用户选择字段
            // Nodes added by expanding a base data field carry a dotted id such as "FA.FB", so
            // expansion goes only one level deep. The new nodes are added to NodeDatas' top level
            // rather than to this node's children, so this count stays zero after expansion and
            // FieldUnfold is what stops a second expansion.
            if (node.id.Contains(".") || node.children.Count != 0) //表头根节点或者表体节点无需展开
                return;
            Field fieldInfo = DictFromMeta[FromId].BusinessInfo.GetField(node.id); //获取当前字段信息
            if (fieldInfo == null || (this.FieldUnfold.ContainsKey(fieldInfo) && this.FieldUnfold[fieldInfo]))
                return;
            // Marked before the type check, so a field that is not base data is also recorded and
            // skips the metadata lookup on later clicks.
            this.FieldUnfold[fieldInfo] = true; //标记基础资料已经展开明细
            if (fieldInfo is BaseDataField) //是基础资料类型
            {
                string fromid = (fieldInfo as BaseDataField).LookUpObject.FormId;
                // Builds the looked-up form's entities with ids prefixed by this field's key and
                // captions prefixed by its name; the new entity nodes get the "normalnode" style
                // as well.
                List<TreeNode> treeNodes = GetTreeViewData(fromid, fieldInfo.Key, "normalnode", fieldInfo.Name);
                // Adding the nodes to NodeDatas lets later clicks and keyword searches find them,
                // while the tree control shows them under this field's node.
                NodeDatas.AddRange(treeNodes);
                GetTreeView().AddNodes(fieldInfo.Key, treeNodes);
            }
        }
        /// <summary>
        /// 屏蔽按钮点击事件并重写
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            Action<ButtonClickEventArgs> acation; //Action
            // Base handling runs first; keys with no entry in ButtonClicks get nothing more.
            if (ButtonClicks.TryGetValue(e.Key, out acation))
                acation(e);
        }
        /// <summary>
        /// 重写工具条点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            Action<BarItemClickEventArgs> acation; //Action
            // Bar items without an entry in BarItemClicks get only the base handling.
            if (BarItemClicks.TryGetValue(e.BarItemKey, out acation))
                acation(e);
        }
        /// <summary>
        /// 获取树形数据
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override List<TreeNode> GetTreeViewData(TreeNodeArgs e)
        {
            // The opening form passes the bill's form id under "Key"; without it the tree falls
            // back to the base class data.
            var customParameter = View.OpenParameter.GetCustomParameter("Key", true);
            if (customParameter == null)
                return base.GetTreeViewData(e);
            // Kept because TreeNodeClick looks up this bill's fields by it later.
            FromId = customParameter.ToString(); //单据标识
            NodeDatas = new List<TreeNode>();
            // Replaces the whole tree, dropping nodes added by earlier expansions.
            NodeDatas = GetTreeViewData(FromId);
            return NodeDatas;
        }
        /// <summary>
        /// 选择字段
        /// </summary>
        /// <param name="e"></param>
        private void SelectField(BarItemClickEventArgs e)
        {
            // Stays empty until a tree node has been clicked.
            if (QueryField.Count == 0)
            {
                View.ShowMessage(ResManager.LoadKDString("请选择字段！", "003192000011321", SubSystemType.FIN));
                return;
            }
            // The parent receives a dictionary of node id to caption that holds the single clicked
            // node.
            View.ReturnToParentWindow(this.QueryField); //传参到父界面
            View.InvokeFormOperation(FormOperationEnum.Return); //关闭选择字段界面
        }
        /// <summary>
        /// 获取树形控件
        /// </summary>
        /// <returns></returns>
        protected TreeView GetTreeView()
        {
            // Looked up once and cached for later selections and node additions.
            if (TreeViewControl == null)
                TreeViewControl = View.GetControl<TreeView>("FTreeView"); //获取树形控件对象
            return TreeViewControl;
        }
        /// <summary>
        /// 查询单据字段
        /// </summary>
        /// <param name="e"></param>
        private void QueryBillField(ButtonClickEventArgs e)
        {
            // An unset keyword reads as an empty string, which matches every node.
            string filterStr = this.View.Model.GetValue<string>("FFieldName", 0, ""); //查询关键字
            // The match list is rebuilt only when the keyword changes, compared without regard to
            // case. Nodes added by expanding a field after a search are not found until the
            // keyword changes.
            if (!filterStr.Equals(this.UpQueryString, StringComparison.OrdinalIgnoreCase)) //与上次查询的关键字不一致,重新搜索查询数据
            {
                UpQueryString = filterStr; //重置上一次查询关键字
                Index = 0; //重置查询索引
                UpQueryNodeDatas = GetSubTreeNode(NodeDatas, filterStr); //树形控件符合的数据
            }
            if (UpQueryNodeDatas.Count == 0) //未找到数据
                return;
            // Each press moves the index before selecting and wraps at the end. With three matches
            // and a new keyword, Index goes from 0 to 1, so presses select matches 1, 2, 0, 1 in
            // turn; with one match it stays 0.
            if (Index + 1 == UpQueryNodeDatas.Count) //查询索引为最大时，重置查询索引为0
                Index = 0;
            else
                Index += 1; //查询索引
            GetTreeView().Select(UpQueryNodeDatas[Index].id); //树形控件选择指定节点
        }
        /// <summary>
        /// 获取子级树形节点数据
        /// </summary>
        /// <param name="datas">节点数据</param>
        /// <param name="filterStr">过滤关键字</param>
        /// <returns>子级树形节点</returns>
        private List<TreeNode> GetSubTreeNode(List<TreeNode> datas, string filterStr)
        {
            List<TreeNode> childNodes = new List<TreeNode>(); //子级节点对象
            foreach (TreeNode item in datas)
            {
                // Case-sensitive substring test on id or caption; results come out depth first
                // with each parent ahead of its children.
                if (item.id.Contains(filterStr) || item.text.Contains(filterStr)) //子级节点符合过滤条件，加入queryNodeDatas节点对象
                    childNodes.Add(item);
                childNodes.AddRange(GetSubTreeNode(item.children, filterStr)); //递归调用，传入item的子节点集合，返回的结果是一个已筛选和展开的子级树形节点
            }
            return childNodes;
        }
        /// <summary>
        /// 获取ID树形节点数据
        /// </summary>
        /// <param name="datas">节点数据</param>
        /// <param name="id">ID</param>
        /// <returns>子级树形节点</returns>
        private List<TreeNode> GetIdTreeNode(List<TreeNode> datas, string id)
        {
            List<TreeNode> childNodes = new List<TreeNode>(); //子级节点对象
            foreach (TreeNode item in datas)
            {
                // Exact, case-sensitive comparison, unlike the case-insensitive keys of
                // QueryField.
                if (item.id.Equals(id))
                    childNodes.Add(item);
                childNodes.AddRange(GetIdTreeNode(item.children, id)); //递归调用
            }
            return childNodes;
        }

        /// <summary>
        /// 生成树形数据结构(带子单据体)
        /// </summary>
        /// <param name="fromId">单据标识</param>
        /// <param name="parentid">父ID</param>
        /// <param name="cls">类型</param>
        /// <param name="upfieldName">上级字段名称</param>
        /// <returns></returns>
        private List<TreeNode> GetTreeViewData(string fromId, string parentid = "0",string cls="parentnode", LocaleValue upfieldName = null)
        {
            List<TreeNode> parentNodes = new List<TreeNode>(); //树形节点数据
            FormMetadata meta = GetFormMetadata(fromId); //获取单据元数据
            foreach (Entity eitem in meta.BusinessInfo.Entrys)
            {
                var entityNode = new TreeNode(); //树形控件
                string entityId = "";
                // At the top level (parentid "0"), ids are bare keys; under an expanded field they
                // are prefixed, so parent "FA" and key "FB" give "FA.FB".
                if (!parentid.Equals("0"))
                    entityId = parentid + ".";
                entityId += eitem.Key;
                entityNode.id = entityId;
                entityNode.parentid = parentid;
                entityNode.cls = cls;
                // Top-level captions are the entity name; nested ones read "upfield.entity", and
                // fields below add "_field".
                entityNode.text = upfieldName == null ? eitem.Name : $"{upfieldName}.{eitem.Name}";
                parentNodes.Add(entityNode); //添加单据体根节点
                foreach (var fitem in eitem.Fields)
                {
                    var fieldNode = new TreeNode(); //树形控件
                    string fieldId = "";
                    if (!parentid.Equals("0"))
                        fieldId = parentid + ".";
                    fieldId += fitem.Key;
                    fieldNode.id = fieldId;
                    // Field nodes point at their entity's id, which already carries any prefix.
                    fieldNode.parentid = entityId;
                    fieldNode.cls = "normalnode";
                    fieldNode.text = upfieldName == null ? $"{eitem.Name}_{fitem.Name}" : $"{upfieldName}.{eitem.Name}_{fitem.Name}";
                    entityNode.children.Add(fieldNode); //添加节点子菜单
                }
            }
            return parentNodes;
        }
    }
}
