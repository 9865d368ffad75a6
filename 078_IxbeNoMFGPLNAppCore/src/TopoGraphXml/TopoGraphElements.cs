using System.Collections.Generic;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.TopoGraphXml
{
    /// <summary>
    /// A point of the diagram (node corner or connector point), written as "x, y".
    /// </summary>
    public class TopoGraphPoint
    {
        public int X { get; set; }

        public int Y { get; set; }

        public TopoGraphPoint(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}", X, Y);
        }
    }

    /// <summary>
    /// A rectangle node of the topology diagram: NodeClass is its level (FNodeCode), ClassSeq its
    /// place within the level (FNodeLevelSeq), FirstPoint its top-left corner.
    /// </summary>
    public class TopoGraphNode
    {
        public int NodeId { get; set; }

        public string NodeName { get; set; }

        public int ClassSeq { get; set; }

        public int NodeClass { get; set; }

        public TopoGraphPoint FirstPoint { get; set; }

        public int NodeH { get; set; }

        public int NodeW { get; set; }

        /// <summary>
        /// False draws the node with the dimmed brush.
        /// </summary>
        public bool NodeShowType { get; set; }

        public TopoGraphNode(int nodeId, string nodeName, int classSeq, int nodeClass, TopoGraphPoint firstPoint, int nodeH, int nodeW)
        {
            this.NodeId = nodeId;
            this.NodeName = nodeName;
            this.ClassSeq = classSeq;
            this.NodeClass = nodeClass;
            this.FirstPoint = firstPoint;
            this.NodeH = nodeH;
            this.NodeW = nodeW;
        }

        public string GenerateNodeXml()
        {
            var sb = new StringBuilder();
            sb.AppendFormat("<Node Class=\"bf:Node\" Version=\"1\" Id=\"{0}\">", NodeId).AppendLine();
            sb.AppendFormat("  <ZIndex>{0}</ZIndex>", NodeId).AppendLine();
            sb.AppendLine("  <Visible>True</Visible>");
            sb.AppendFormat("  <Brush Id=\"{0}\" />", NodeShowType ? 0 : 4).AppendLine();
            sb.AppendFormat("  <Bounds>{0}, {1}, {2}, {3}</Bounds>", FirstPoint.X, FirstPoint.Y, NodeW, NodeH).AppendLine();
            sb.AppendLine("  <Shape Id=\"RoundRect\" />");
            sb.AppendFormat("  <Text>{0}</Text>", System.Security.SecurityElement.Escape(NodeName ?? string.Empty)).AppendLine();
            sb.Append("</Node>");
            return sb.ToString();
        }
    }

    /// <summary>
    /// A connector from ParentNode down to Node: start under the parent, two points of the
    /// horizontal run, optional detour points (Fourth/Fifth, BendPoints), end on top of the node.
    /// </summary>
    public class TopoGraphLink
    {
        public int LinkId { get; set; }

        public TopoGraphNode Node { get; set; }

        public TopoGraphNode ParentNode { get; set; }

        public List<TopoGraphPoint> BendPoints { get; set; }

        /// <summary>
        /// The link skips levels and must be checked against the nodes in between.
        /// </summary>
        public bool IsCheck { get; set; }

        public TopoGraphPoint StartPoint { get; set; }

        public TopoGraphPoint SecondPoint { get; set; }

        public TopoGraphPoint ThirdPoint { get; set; }

        public TopoGraphPoint FourthPoint { get; set; }

        public TopoGraphPoint FifthPoint { get; set; }

        public TopoGraphPoint EndPoint { get; set; }

        public TopoGraphLink(TopoGraphNode node, TopoGraphNode parentNode, List<TopoGraphPoint> bendPoints, bool isCheck)
        {
            this.Node = node;
            this.ParentNode = parentNode;
            this.BendPoints = bendPoints ?? new List<TopoGraphPoint>();
            this.IsCheck = isCheck;
        }

        public string GenerateLinkXml()
        {
            var points = new List<TopoGraphPoint>();
            points.Add(StartPoint);
            points.Add(SecondPoint);
            points.Add(ThirdPoint);
            points.AddRange(BendPoints);
            if (FourthPoint != null)
            {
                points.Add(FourthPoint);
            }
            if (FifthPoint != null)
            {
                points.Add(FifthPoint);
            }
            points.Add(EndPoint);
            var sb = new StringBuilder();
            sb.AppendFormat("<Link Class=\"bf:Link\" Version=\"1\" Id=\"{0}\">", LinkId).AppendLine();
            sb.AppendLine("  <Visible>True</Visible>");
            sb.AppendLine("  <Brush Id=\"2\" />");
            sb.AppendFormat("  <Origin Id=\"{0}\" ClassId=\"bf:Node\" Version=\"1\" />", ParentNode.NodeId).AppendLine();
            sb.AppendFormat("  <Destination Id=\"{0}\" ClassId=\"bf:Node\" Version=\"1\" />", Node.NodeId).AppendLine();
            sb.AppendLine("  <Style>1</Style>");
            sb.AppendFormat("  <SegmentCount>{0}</SegmentCount>", points.Count - 1).AppendLine();
            sb.AppendLine("  <Points>");
            foreach (var point in points)
            {
                sb.AppendFormat("    <Point>{0}</Point>", point).AppendLine();
            }
            sb.AppendLine("  </Points>");
            sb.AppendLine("  <AutoRoute>False</AutoRoute>");
            sb.AppendLine("  <HeadShape Id=\"Triangle\" />");
            sb.Append("</Link>");
            return sb.ToString();
        }
    }
}
