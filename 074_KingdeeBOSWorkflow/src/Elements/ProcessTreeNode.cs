/*
 * Plain data node of the route tree that Process grows from its lines: each node holds an activity
 * id, its parent, the line from that parent, and its children.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Workflow.Elements
{
    /// <summary>
    /// 通过流转路线构建的纯数据类工作流生成树
    /// </summary>
    public class ProcessTreeNode
    {
        public ProcessTreeNode(int activityId, ProcessTreeNode parent = null, Line parentToMe = null)
        {
            this.ActivityId = activityId;
            this.Parent = parent;
            this.ParentToMe = parentToMe;
            // Children always starts as an empty list; a root node is built with no parent and no
            // line.
            this.Children = new List<ProcessTreeNode>();
        }

        /// <summary>
        /// 生成树中的工作流节点的节点id
        /// </summary>
        public int ActivityId { get; set; }

        /// <summary>
        /// 生成树中的工作流节点的父节点
        /// </summary>
        public ProcessTreeNode Parent { get; set; }

        /// <summary>
        /// 生成树中的工作流节点的连接线（到本节点）
        /// </summary>
        public Line ParentToMe { get; set; }

        /// <summary>
        /// 生成树中的工作流节点的子节点集合
        /// </summary>
        public List<ProcessTreeNode> Children { get; set; }
    }
}
