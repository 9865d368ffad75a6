/*
 * Lets the user pick one context entry from a tree and returns it to the window that opened this
 * form. OnInitialize parses the "DesignContext" parameter into _contextData, an array of arrays
 * whose items 1, 2 and 3 serve as id, text and category. GetTreeViewData groups those entries
 * under fixed category nodes. A single click stores the entry in _returnData, and a double click
 * or the save button passes it to SetReturnData, which returns the id and text pair and closes the
 * view.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Resource;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ProcDesign
{
    /// <summary>
    /// 流程设计器选择上下文: 所有可以使用特殊转换的地方
    /// </summary>
    public class ProcDesignContext : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 上下文变量列表
        /// </summary>
        private JSONArray _contextData;

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // The parameter is turned into a string and parsed again, so it must serialize to a
            // JSON array; every later lookup reads items 1 to 3 of each entry.
            _contextData = JsonConvert.DeserializeObject<JSONArray>(e.Paramter.GetCustomParameter("DesignContext").ToString());
        }

        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            var treeView = View.GetControl<TreeView>("FContextTree");
            // The tree is expanded, and its nodes are rebuilt from _contextData each time the
            // control asks for data.
            treeView.InvokeControlMethod("ExpandTree");
            return InitContextTree();
        }

        public override void TreeNodeDoubleClick(TreeNodeArgs e)
        {
            var nodeId = e.NodeId;
            // Matches on item 1, the same value used as the tree node id, so a group node such as
            // "const" or "billField" normally finds no entry and the method returns without
            // selecting anything.
            var contextJArray = _contextData.FirstOrDefault(n => (n as JArray)[1].ToString() == nodeId) as JArray;
            if (contextJArray == null)
            {
                return;
            }
            // The returned text is the raw item 2, without the header or entry prefix the tree may
            // display.
            _returnData = new KeyValuePair<string, string>(nodeId, contextJArray[2].ToString());
            SetReturnData();
        }

        /// <summary>
        /// Starts with a null key, which SetReturnData treats as nothing selected; TreeNodeClick
        /// and TreeNodeDoubleClick fill it in.
        /// </summary>
        private KeyValuePair<string, string> _returnData = new KeyValuePair<string, string>();

        /// <summary>
        /// Builds four group nodes, files each context entry under one of them by its category, and
        /// returns only the groups that received children.
        /// </summary>
        private List<TreeNode> InitContextTree()
        {
            List<TreeNode> tree = new List<TreeNode>();
            // 组装树数据
            var systemVarNode = new TreeNode()
            {
                id= "const",
                text = ResManager.LoadKDString("系统变量", "002406030017401")
            };
            var procVarNode = new TreeNode()
            {
                id = "procVariables",
                text = ResManager.LoadKDString("流程变量", "002406030017347")
            };
            var billFieldNode = new TreeNode()
            {
                id = "billField",
                text = ResManager.LoadKDString("单据字段", "002406030017404")
            };
            var procInfoNode = new TreeNode()
            {
                id = "procInfo",
                text = ResManager.LoadKDString("流程信息", "002406030017407")
            };

            // Each entry needs at least four items; an entry whose category matches no case is
            // left out of the tree.
            foreach (JArray context in _contextData)
            {
                var id = context[1].ToString();
                var text = context[2].ToString();
                var category = context[3].ToString();
                TreeNode node = new TreeNode()
                {
                    id = id,
                    text=text
                };
                switch (category)
                {
                    case "SystemVariables":
                        systemVarNode.children.Add(node);
                        break;
                    case "Variable":    // 流程变量
                        procVarNode.children.Add(node);
                        break;
                    case "BillHead":    // 单据头字段
                        // Header fields get a localized header prefix unless the text already
                        // holds a dot, e.g. "Amount" gets the prefix while "Head.Amount" stays as
                        // it is.
                        if (!text.Contains("."))
                        {
                            text = ResManager.LoadKDString("单据头.", "002406030017650") + text;
                        }
                        // A new node is built because the node created above still carries the
                        // unprefixed text.
                        node = new TreeNode()
                        {
                            id = id,
                            text=text
                        };
                        billFieldNode.children.Add(node);
                        break;
                    case "BillEntry":   // 单据体字段

                        // Entry fields always get the entry prefix, with no check for an existing
                        // dot.
                        text = ResManager.LoadKDString("单据体.", "002406030017653") + text;
                        node = new TreeNode()
                        {
                            id = id,
                            text=text
                        };
                        billFieldNode.children.Add(node);
                        break;
                    // Participant and message fields go under the bill field group with their text
                    // unchanged.
                    case "ParticipantFields":       // 参与者
                        billFieldNode.children.Add(node);
                        break;
                    case "MessageFields":   // 消息
                        billFieldNode.children.Add(node);
                        break;
                    case "ProcInfo":
                        procInfoNode.children.Add(node);
                        break;
                }
            }

            // Groups are added in the order system, process variables, process info, bill fields,
            // which is not the order they were created in; an empty _contextData yields an empty
            // list.
            if (systemVarNode.children.Count > 0)
            {
                tree.Add(systemVarNode);
            }
            if (procVarNode.children.Count > 0)
            {
                tree.Add(procVarNode);
            }
            if (procInfoNode.children.Count > 0)
            {
                tree.Add(procInfoNode);
            }
            if (billFieldNode.children.Count > 0)
            {
                tree.Add(billFieldNode);
            }
            return tree;
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);

            // Clicks on the four group ids, compared in upper case, and on "0" leave the current
            // selection unchanged.
            switch (e.NodeId.ToUpperInvariant())
            {
                case "CONST":
                case "PROCVARIABLES":
                case "BILLFIELD":
                case "PROCINFO":
                case "0":
                    return;
            }

            var contextJArray = _contextData.FirstOrDefault(n => (n as JArray)[1].ToString() == e.NodeId) as JArray;
            // Only stores the selection; the save button or a double click returns it.
            _returnData = new KeyValuePair<string, string>(e.NodeId, contextJArray[2].ToString());
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            var key = e.BarItemKey.ToUpperInvariant();
            switch (key)
            {
                case "TBBTNSAVE":
                    SetReturnData();
                    break;
                case "TBBTNCANCEL":
                    View.Close();
                    break;
            }
        }

        private void SetReturnData()
        {
            // Shows a message and keeps the view open until a non-blank id has been chosen.
            if (string.IsNullOrWhiteSpace(_returnData.Key))
            {
                View.ShowMessage(ResManager.LoadKDString("请选择上下文!", "002406030017656"));
                return;
            }
            View.ReturnToParentWindow(_returnData);
            View.Close();
        }
    }
}
