/*
 * Holds one navigation-tree entry: its id, the parent id that places it in the tree, the text
 * shown and the show parameter opened on click. The constructor sets Caption equal to NodeName, so
 * callers can append a count to Caption while NodeName keeps the bare label; IsMoreNode marks
 * "load more" entries.
 */
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Workflow.PlugIns.ShareCenter
{
    public class NavNodeInfo
    {
        public string NodeId { get; set; }

        public string NodeName { get; set; }

        public string Caption { get; set; }

        /// <summary>
        /// 当前节点在树里的父节点
        /// </summary>
        public string ParentNodeId { get; set; }

        /// <summary>
        /// 是否树的 More 节点
        /// </summary>
        public bool IsMoreNode { get; set; }

        /// <summary>
        /// 节点点击后，用来打开的显示参数.
        /// 点击节点，打开什么界面，这个地方定义了。
        /// </summary>
        public DynamicFormShowParameter ShowParameter { get; set; }

        public NavNodeInfo(
            string nodeId, string nodeName, string parentNodeId, DynamicFormShowParameter showParameter)
        {
            this.NodeId = nodeId;
            this.NodeName = nodeName;
            this.Caption = nodeName;
            this.ParentNodeId = parentNodeId;
            this.ShowParameter = showParameter;
        }
    }
}
