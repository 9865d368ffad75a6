/*
 * Wraps a tree control. Most methods send a command through FormState, either as a method
 * invocation with a payload or as a custom property, and several also mirror the change in a local
 * TreeNodes list. That list is created lazily and changes only through AddNodes, SetNodes,
 * ReplaceNodes, AddNode, RemoveNode, DeleteNode and ClearAllNode. It therefore reflects only nodes
 * passed through this object. SelectedNodeId is likewise set only by Select. DataUrl is the small
 * struct SetDataUrl takes to describe the data source address and request method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 树形控件数据来源
    /// </summary>
    public struct DataUrl
    {
        /// <summary>
        /// 数据来源地址
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// 请求方式
        /// </summary>
        public RequestMethod RequestMethod { get; set; }
    }

    /// <summary>
    /// 树形控件
    /// *注意：
    ///  1)WEB形式：接口只能在UpdateControl进行操作
    ///  2)部分接口维护了TreeNodes集合,但是WEB形式无法实现TreeNodes集合,只能用于WIN使用。
    /// </summary>
    public class TreeView : Control
    {
        /// <summary>
        /// Backing list that stays null until TreeNodes is first read. If the setter assigns null,
        /// the next read replaces it with a new empty list.
        /// </summary>
        private List<TreeNode> _treeNodes;

        /// <summary>
        /// 当前选中节点ID
        /// </summary>
        public string SelectedNodeId { get; set; }

        /// <summary>
        /// 节点集
        /// </summary>
        public List<TreeNode> TreeNodes
        {
            get
            {
                // Lazy creation means GetNodeCount on a fresh control returns 0 instead of
                // throwing.
                if (_treeNodes == null)
                {
                    _treeNodes = new List<TreeNode>();
                }
                return _treeNodes;
            }
            set
            {
                _treeNodes = value;
            }
        }

        /// <summary>
        /// 获取节点数量。
        /// </summary>
        /// <returns></returns>
        public int GetNodeCount()
        {
            // Counts only locally tracked nodes, not nodes the control may hold from a data URL or
            // other sources.
            return this.TreeNodes.Count;
        }

        /// <summary>
        /// 生成节点ID
        /// </summary>
        public Guid GenerateNodeId()
        {
            // Returns a fresh random Guid on each call; callers comparing it with the string id on
            // TreeNode need its string form.
            return Guid.NewGuid();
        }

        /// <summary>
        /// 配置树形控件的数据来源
        /// </summary>
        /// <param name="url"></param>
        public void SetDataUrl(DataUrl url)
        {
            JSONObject urlObj = new JSONObject();
            // The enum is sent by name via ToString, not by its numeric value.
            urlObj.Put("requestMethod", url.RequestMethod.ToString());
            urlObj.Put("url", url.Url);

            this.FormState.InvokeControlMethod(this.ControlAppearance, "setDataUrl", urlObj);
        }

        /// <summary>
        /// 节点自动滚动
        /// </summary>
        /// <param name="autoScroll"></param>
        public void SetAutoScroll( bool autoScroll)
        {
            // Stored as a control property under autoScroll, unlike the node operations, which are
            // method invocations.
            this.FormState.SetControlProperty(this.ControlAppearance, "autoScroll", autoScroll);
        }


        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="parentNodeId">父节点的ID，如果为空，则为新增根节点</param>
        /// <param name="nodes">一个TreeNode用于配置新扩展出来的节点</param>
        public void AddNodes(string parentNodeId, List<TreeNode> nodes)
        {
            // This payload shape, parentId plus the full node list, is shared by AddNodes,
            // SetNodes and both ReplaceNodes overloads.
            JSONObject param = new JSONObject();
            param.Put("parentId", parentNodeId);
            param.Put("nodes", nodes);
            // The control is invoked first and the local list updated afterwards, so if the invoke
            // throws, TreeNodes is left unchanged.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "addNodes", param);
            // AddRange throws on a null list, after the invoke has already been issued.
            this.TreeNodes.AddRange(nodes);
        }

        /// <summary>
        /// 设置子节点
        /// 使用指定集合替换父节点的所有子节点，清除树中所有之前的子节点的参考，并添加属性的集合中指定。
        /// </summary>
        /// <param name="parentNodeId">父节点的ID，如果为空，则为根节点</param>
        /// <param name="nodes">一个TreeNode用于配置新扩展出来的节点</param>
        public void SetNodes(string parentNodeId, List<TreeNode> nodes)
        {
            JSONObject param = new JSONObject();
            param.Put("parentId", parentNodeId);
            param.Put("nodes", nodes);
            // Same payload as AddNodes, sent to setNodes.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "setNodes", param);
            this.TreeNodes.AddRange(nodes);
        }

        /// <summary>
        /// 替换子节点
        /// </summary>
        /// <param name="parentNodeId">父节点的ID，如果为空，则为根节点</param>
        /// <param name="nodes">一个TreeNode用于配置新扩展出来的节点</param>
        public void ReplaceNodes(string parentNodeId, List<TreeNode> nodes)
        {
            JSONObject param = new JSONObject();
            param.Put("parentId", parentNodeId);
            param.Put("nodes", nodes);
            // Same payload as AddNodes, sent to replaceNodes.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "replaceNodes", param);
            this.TreeNodes.AddRange(nodes);
        }

        /// <summary>
        /// 替换子节点，并可以指定是否需要触发选中事件
        /// </summary>
        /// <param name="parentNodeId">父节点的ID，如果为空，则为根节点</param>
        /// <param name="nodes">一个TreeNode用于配置新扩展出来的节点</param>
        /// <param name="selNodeId">选中的节点的ID</param>
        /// <param name="fireClickEvent">是否触发选中事件</param>
        public void ReplaceNodes(string parentNodeId, List<TreeNode> nodes, string selNodeId, bool fireClickEvent)
        {
            JSONObject param = new JSONObject();
            param.Put("parentId", parentNodeId);
            param.Put("nodes", nodes);
            // Only a non-blank id is sent; null, empty or whitespace leaves selectId out of the
            // payload.
            if (!string.IsNullOrWhiteSpace(selNodeId))
            {
                param.Put("selectId", selNodeId);
            }
            // isselfireevent is written only when the flag is false, so the key appears only to
            // suppress the click event and is absent when fireClickEvent is true.
            if (!fireClickEvent)
            {
                param.Put("isselfireevent", fireClickEvent);
            }
            // With a blank selNodeId and fireClickEvent true, the payload is identical to the one
            // the shorter overload sends.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "replaceNodes", param);

            this.TreeNodes.AddRange(nodes);
        }

        /// <summary>
        /// 刷新节点
        /// </summary>
        /// <param name="id">需要被刷新的节点ID</param>
        /// <param name="node">包含新的节点显示信息的Node信息</param>
        public void RefreshNode(string id, TreeNode node)
        {
            JSONObject param = new JSONObject();
            param.Put("id", id);
            // The payload carries the target id and the whole replacement node under node.
            param.Put("node", node);
            // TreeNodes is not touched, so the local entry for that id keeps its old data.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "refreshNode", param);
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="id">被删除的节点的ID</param>
        public void RemoveNode(string id)
        {
            JSONObject param = new JSONObject();
            param.Put("id", id);
            // RemoveNode wraps the id in a JSON object, whereas DeleteNode sends the node itself
            // to the same deleteNode method.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "deleteNode", param);
            // Removes every local entry with that id, so duplicates all go; an unknown id removes
            // nothing.
            this.TreeNodes.RemoveAll(p => p.id == id);
        }
            
        /// <summary>
        /// 设置 是否显示根节点
        /// </summary>
        /// <param name="visible">是否显示</param>
        public void SetRootVisible(bool visible)
        {
            // rootVisible here, and itemstepnum, MenuRoot, RootNode, expanded and rootCfg below,
            // are plain custom properties set through the base class, not method calls.
            this.SetCustomPropertyValue("rootVisible", visible);
        }

        /// <summary>
        /// 设置 一个节点的子节点列表是否显示横向滚动条
        /// </summary>
        /// <param name="showItemsNum"></param>
        public void SetItemStepNum(int showItemsNum)
        {
            this.SetCustomPropertyValue("itemstepnum", showItemsNum);
        }

        /// <summary>
        /// 设置 树形控件右键菜单 是否显示根节点
        /// </summary>
        /// <param name="visible">是否显示</param>
        public void SetMenuRootVisible(bool visible)
        {
            this.SetCustomPropertyValue("MenuRoot", visible);
        }

        /// <summary>
        /// 设置根节点
        /// </summary>
        /// <param name="node">节点</param>
        public void SetRootNode(TreeNode node)
        {
            this.SetCustomPropertyValue("RootNode", node);
        }

        /// <summary>
        /// 设置展开子节点。
        /// </summary>
        /// <param name="bExpanded">Expanded是树控件中一个重要的属性，该属性用来指示整个树型控件是否全部展开。 
        /// 当 该属性取值为True时,树型控件将自动加载子节点。
        /// </param>
        public void SetExpanded(bool bExpanded)
        {
            // Sets a tree-wide property; ExpandNode is the call that expands a single node.
            this.SetCustomPropertyValue("expanded", bExpanded);
        }

        /// <summary>
        /// 展开节点。
        /// </summary>
        /// <param name="nodeId">nodeId是节点的id</param>
        public void ExpandNode(string nodeId)
        {
            // The id string itself is the argument, not wrapped in a JSON object as the node-list
            // methods do.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "ExpandNode", nodeId);
        }

        /// <summary>
        /// 删除节点
        /// </summary>
        /// <param name="node"></param>
        public void DeleteNode(TreeNode node )
        {
            this.FormState.InvokeControlMethod(this.ControlAppearance, "deleteNode", node);
            // List.Remove drops only the first entry equal to node; a node not in the list is
            // ignored.
            this.TreeNodes.Remove(node);
        }

        /// <summary>
        /// 清空所有节点下的子节点
        /// </summary>
        public void ClearAllNode()
        {
            // Copies the list to an array first because DeleteNode removes from TreeNodes, and
            // changing the live list while iterating it would throw. With three tracked nodes,
            // this sends three deleteNode calls and leaves the list empty.
            TreeNode[] nodes = new TreeNode[this.TreeNodes.Count];
            this.TreeNodes.CopyTo(nodes);
            foreach(TreeNode node in nodes)
            {
                this.DeleteNode(node);
            }
        }

        /// <summary>
        /// 追加子节点。
        /// </summary>
        /// <param name="node">需要追加的那个节点</param>
        public void AddNode(TreeNode node)
        {

            // Single-node counterpart of AddNodes: it sends the node object as is to addNode with
            // no parent id, then appends it locally.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "addNode", node);
            this.TreeNodes.Add(node);
        }

        /// <summary>
        /// 设置 根节点的配置
        /// </summary>
        /// <param name="rootNode">rootNode是树型控件的根节点。它是动态生成的一个节点，并不会显示在树型中。
        /// 树型控件中第一层的节点是根节点的子节点。
        /// 如果不为空，那么树型控件会动态添加一个节点作为根节点。</param>
        public void SetRootConfig(TreeNode rootNode)
        {
            this.SetCustomPropertyValue("rootCfg", rootNode);
        }

        /// <summary>
        /// 选中指定的节点。
        /// </summary>
        /// <param name="Id">节点的id</param>
        public void Select(string Id)
        {
            // The local id is set before the invoke and is not cleared when that node is later
            // removed.
            this.SelectedNodeId = Id;
            FormState.InvokeControlMethod(this.ControlAppearance, "select", Id);
        }

        /// <summary>
        /// 设置节点Icon
        /// </summary>
        /// <param name="nodeId">节点ID</param>
        /// <param name="icon">节点icon</param>
        public void SetNodeIcon(string nodeId, string icon)
        {
            // Node id and icon are sent as two loose arguments rather than in a JSON object.
            FormState.InvokeControlMethod(this.ControlAppearance, "setNodeIcon", nodeId, icon);
        }

        /// <summary>
        /// 设置节点Icons
        /// </summary>
        /// <param name="nodeId">节点ID</param>
        /// <param name="icons">节点icons</param>
        public void SetNodeIcons(string nodeId, string[] icons)
        {
            JSONObject jsonObj = new JSONObject();
            jsonObj["nodeId"] = nodeId;
            // Icons are joined with commas, so {"a","b"} becomes "a,b". A null array throws here.
            jsonObj["icons"] = string.Join(",", icons);
            FormState.InvokeControlMethod(this.ControlAppearance, "SetNodeIcons", jsonObj);
        }

        /// <summary>
        /// 设置多选
        /// </summary>
        /// <param name="isMutli">是否多选</param>
        public void SetMutliSelect(bool isMutli)
        {
            this.SetCustomPropertyValue("IsMutli", isMutli);
        }

        /// <summary>
        /// 设置节点选中状态
        /// </summary>
        /// <param name="ids">节点ID</param>
        public void SetNodesChecked(string ids)
        {
            // ids is passed as one string as given, unlike SetNodeVisible, which splits it into an
            // array.
            FormState.InvokeControlMethod(this.ControlAppearance, "SetNodesChecked", ids);
        }

        /// <summary>
        /// 设置节点可见性
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="visible"></param>
        public void SetNodeVisible(string ids, bool visible)
        {
            JSONArray arr = new JSONArray();
            // Splits on commas without trimming: "n1,n2" gives ["n1","n2"], "n1, n2" keeps a
            // leading space on the second id, and a null ids throws.
            string[] idArray = ids.Split(',');
            foreach (var item in idArray)
            {
                arr.Add(item);//注意，客户端约定的是这个参数属性是数组
            }
            JSONObject param = new JSONObject();
            // The flag's key comes from the FS_VISIBLE constant, and the id array goes under id.
            param.Add(FS_VISIBLE, visible);
            param.Add("id", arr); 
            FormState.InvokeControlMethod(this.ControlAppearance, "SetNodeVisible", param);
        }

    }
}
