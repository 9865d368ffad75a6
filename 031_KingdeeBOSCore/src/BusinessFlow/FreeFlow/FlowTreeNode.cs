/*
 * Holds one node of a flow laid out as a tree: the wrapped NodeElement, its sequence number, an
 * X/Y position and a size that starts at 165 by 45, along with lists of its child nodes and parent
 * nodes.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.BusinessFlow.FreeFlow
{
    internal class FlowTreeNode
    {
        public FlowTreeNode(NodeElement node, int seq)
        {
            this.Seq = seq;
            this.Node = node;
            this.Children = new List<FlowTreeNode>();
            this.ParentNodes = new List<FlowTreeNode>();
            this.Width = 165;
            this.Height = 45;
        }

        public NodeElement Node { get; private set; }

        public int Seq { get; private set; }

        public int X { get; set; }

        public int Y { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public List<FlowTreeNode> Children { get; set; }

        /// <summary>
        /// This is a list rather than a single reference, so one node can record more than one
        /// parent.
        /// </summary>
        public List<FlowTreeNode> ParentNodes { get; set; }
    }    
}
