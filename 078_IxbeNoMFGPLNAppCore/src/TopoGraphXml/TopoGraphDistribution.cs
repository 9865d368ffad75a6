/*
 * Turns node and link rows into a diagram XML string with computed coordinates. GetTopoGraphXml
 * drives the whole sequence. Nodes are placed by level and by position within the level, links are
 * built from the placed nodes, and links that skip levels are rerouted through
 * TopoGraphConflictAdjust. Nodes, links and a fixed properties and resources block are then
 * written out. dcNodes and dcLinks must be set before that call, and Nodes, Links and the level
 * counts are filled but never cleared, so a second call on the same instance appends to the first
 * call's results.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.TopoGraphXml
{
    public class TopoGraphDistribution
    {
        public List<TopoGraphNode> Nodes { get; set; }

        public List<TopoGraphLink> Links { get; set; }

        /// <summary>
        /// Node rows are read through the columns FNodeId, FNodeName, FNodeLevelSeq, FNodeCode and
        /// FNodeShowType.
        /// </summary>
        public Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection dcNodes { get; set; }

        /// <summary>
        /// Link rows are read through FNodeId, which names the child node, and FNodeParent, which
        /// names the parent node.
        /// </summary>
        public Kingdee.BOS.Orm.DataEntity.DynamicObjectCollection dcLinks { get; set; }

        /// <summary>
        /// 节点高度
        /// </summary>
        public const int NODE_H = 45;

        /// <summary>
        /// 节点宽度
        /// </summary>
        public const int NODE_W = 165;

        /// <summary>
        /// 节点层级偏移量
        /// </summary>
        public const int LEVELSTEP = 10;

        /// <summary>
        /// These are defaults only: GetTopoGraphXml overwrites both with its arguments before any
        /// layout runs. viewW sets how each row of nodes is centred.
        /// </summary>
        int viewH = 768;
        int viewW = 1024;
        /// <summary>
        /// Copies of the size constants, used when placing nodes and when computing link endpoints.
        /// </summary>
        int nodeW = NODE_W;//矩形节点的宽度
        int nodeH = NODE_H;//矩形节点的高度

        /// <summary>
        /// 同级多个节点的左偏移量
        /// </summary>
        int leftOffset = 55;

        /// <summary>
        /// dicLevelNo holds the used levels; a level missing from it counts as zero nodes in the
        /// y sum.
        /// </summary>
        Dictionary<int, int> dicLevelNo = new Dictionary<int, int>();//层级对应的节点个数
        Dictionary<int, int> dicLevelOffset = new Dictionary<int, int>();// 层级偏移量
        /// <summary>
        /// Highest FNodeCode seen while the node rows are read.
        /// </summary>
        int LevelNo = 0;//总共有多少层级


        public TopoGraphDistribution()
        {
            Nodes = new List<TopoGraphNode>();
            Links = new List<TopoGraphLink>();
        }

        /// <summary>
        /// 总体计算生成拓扑图xml字符串
        /// </summary>
        /// <param name="height">节点外部层级高度</param>
        /// <param name="width">节点外部层级宽度</param>
        /// <returns></returns>
        public string GetTopoGraphXml(int height, int width)
        {
            this.viewH = height;
            this.viewW = width;
            // The three layout steps below must run in this order. Links read the FirstPoint
            // values set by the node step, and the adjustment reads the link points and IsCheck
            // flags; running a step earlier would read values before they are computed.
            StringBuilder sb = new StringBuilder();


            // 获得节点布局
            GetNodeDistribution();
            // 获得连接关系布局
            GetLinkDistribution();

            // 调整连接关系布局，如果出现冲突则出现冲突行为
            AdjustDistribution();

            // 开始输出xml
            sb.AppendLine("<Diagram Version=\"14\">");
            // Nodes are written in dcNodes row order, each one through its own GenerateNodeXml.
            sb.AppendLine("<Nodes>");

            // 输出节点布局
            foreach (var item in Nodes)
            {
                sb.AppendLine(item.GenerateNodeXml());
            }
            sb.AppendLine("</Nodes>");

            sb.AppendLine("<Links>");

            // 输出层级布局
            foreach (var item in this.Links)
            {
                // Links are written in dcLinks order, without the rows whose nodes were not found.
                sb.AppendLine(item.GenerateLinkXml());
            }
            sb.AppendLine("</Links>");
            // The fixed properties and resources block follows the links inside the Diagram
            // element.
            sb.AppendLine(this.GetPropertyXMl());
            sb.AppendLine("</Diagram>");

            // 返回拓扑图XML数据
            return sb.ToString();
        }

        /// <summary>
        /// 传统画板布局
        /// 节点分布规则：按照节点level值和WinSeq值确定。
        /// 连接线的分布规则：按照节点的分布规则确定
        /// </summary>
        private void GetNodeDistribution()
        {
            // The first loop creates one node per row and counts nodes per FNodeCode level. The
            // coordinates need those counts, so they are computed only in the second loop, once
            // all rows are read.
            foreach (var nodeRow in dcNodes)
            {
                // FNodeCode is the argument that dicLevelNo is keyed by, and the second loop looks
                // counts up by NodeClass.
                var t = new TopoGraphNode(Convert.ToInt32(nodeRow["FNodeId"]), Convert.ToString(nodeRow["FNodeName"]), Convert.ToInt32(nodeRow["FNodeLevelSeq"]), Convert.ToInt32(nodeRow["FNodeCode"]), null, 0, 0);
                // Any FNodeShowType other than 0 gives true.
                t.NodeShowType = Convert.ToInt32(nodeRow["FNodeShowType"]) == 0 ? false : true;
                LevelNo = LevelNo > Convert.ToInt32(nodeRow["FNodeCode"]) ? LevelNo : Convert.ToInt32(nodeRow["FNodeCode"]);
                // A new level starts at 1, and each further node on that level adds 1.
                if (dicLevelNo.Keys.Contains(Convert.ToInt32(nodeRow["FNodeCode"])))
                {
                    dicLevelNo[Convert.ToInt32(nodeRow["FNodeCode"])] = dicLevelNo[Convert.ToInt32(nodeRow["FNodeCode"])] + 1;
                }
                else
                {
                    dicLevelNo.Add(Convert.ToInt32(nodeRow["FNodeCode"]), 1);
                }
                Nodes.Add(t);

            }
            //通过节点个数以及节点的尺寸计算 外部层级的高度以及宽度
            foreach (var item in Nodes)
            {
                // Every node on a level reads the same count, width and height, so the level's row
                // is laid out as one block.
                var count = dicLevelNo[item.NodeClass];
                item.NodeH = nodeH;
                item.NodeW = nodeW;
                //计算节点的横坐标
                var ax = (viewW - count * item.NodeW - (count - 1) * leftOffset) > 0 ? ((viewW - count * item.NodeW - (count - 1) * leftOffset) / 2) + (item.ClassSeq - 1) * (item.NodeW + leftOffset) : (item.ClassSeq - 1) * (item.NodeW + leftOffset);

                //计算节点的纵坐标
                var step = 0;
                // A level with no nodes that sits below a used level counts as zero nodes.
                for (var i = 0; i < item.NodeClass; i++)
                {
                    // step ends as the number of nodes on all levels numbered below this node's
                    // level.
                    step = step + (dicLevelNo.ContainsKey(i) ? dicLevelNo[i] : 0);
                }
                //确定节点外部层级的高度，第一层是40  之后第二层40 + 层级偏移量 +同级节点个数
                var ay = 20 + item.NodeClass * nodeH + LEVELSTEP * step + (item.NodeClass) * 40;//20作为定位X ， Y 的偏移量 ，LEVELSTEP * step作为层级的偏移量


                // Y is 20, plus 45 and 40 for each level above, plus 10 for each node on those
                // levels. Example: a level-2 node, with 1 node on level 0 and 3 on level 1, gets
                // step 4 and Y = 20 + 90 + 40 + 80 = 230, while a level-0 node gets 20. A level
                // therefore sinks further as the levels above it fill up.
                var point = new TopoGraphPoint(ax, ay);
                item.FirstPoint = point;
            }
        }

        /// <summary>
        /// 计算连接关系坐标点
        /// </summary>
        private void GetLinkDistribution()
        {
            // Link ids count down from −1 in row order, one per link actually created, so skipped
            // rows use no id.
            var linkId = -1;
            foreach (var item in dcLinks)
            {
                // Node ids are matched by Int32; links whose parent or child is not found are
                // skipped.
                var node = Nodes.Where(c => c.NodeId == Convert.ToInt32(item["FNodeId"])).FirstOrDefault();
                var parentNode = Nodes.Where(c => c.NodeId == Convert.ToInt32(item["FNodeParent"])).FirstOrDefault();
                if (parentNode != null && node != null)
                {
                    // StartPoint sits at the parent's centre X, at its FirstPoint.Y + 45, and
                    // EndPoint sits at the child's centre X, at its FirstPoint.Y. SecondPoint and
                    // ThirdPoint share a Y that is 10 × the parent's ClassSeq beyond StartPoint,
                    // so links from different parents on a level run horizontally at different
                    // heights. Example: a parent with ClassSeq 2 puts that run 20 away.
                    var link = new TopoGraphLink(node, parentNode, null, false)
                    {
                        LinkId = linkId,
                        StartPoint = new TopoGraphPoint(parentNode.FirstPoint.X + nodeW / 2, parentNode.FirstPoint.Y + nodeH),
                        SecondPoint = new TopoGraphPoint(parentNode.FirstPoint.X + nodeW / 2, parentNode.FirstPoint.Y + nodeH + LEVELSTEP * parentNode.ClassSeq),
                        ThirdPoint = new TopoGraphPoint(node.FirstPoint.X + nodeW / 2, parentNode.FirstPoint.Y + nodeH + LEVELSTEP * parentNode.ClassSeq),
                        EndPoint = new TopoGraphPoint(node.FirstPoint.X + nodeW / 2, node.FirstPoint.Y),
                    };
                    linkId--;
                    // Only links whose child level is at least two above the parent's are marked
                    // for rerouting. Links between adjacent levels, and links whose child level is
                    // not above the parent's, are left as built.
                    if (node.NodeClass - parentNode.NodeClass > 1)
                    {
                        //第二个点和第三个点的坐标值进行重新赋值
                        link.IsCheck = true;

                    }
                    this.Links.Add(link);
                }
            }
        }

        /// <summary>
        /// 调整冲突节点
        /// </summary>
        private void AdjustDistribution()
        {
            for (var i = 0; i < Links.Count(); i++)
            {
                if (Links[i].IsCheck)
                {
                    // Only nodes on levels strictly between the parent's and the child's can sit
                    // in the link's path, and they are ordered by level. Example: parent level 1
                    // and child level 4 take the nodes on levels 2 and 3.
                    var nodes = Nodes.Where(c => c.NodeClass > Links[i].ParentNode.NodeClass && c.NodeClass < Links[i].Node.NodeClass).OrderBy(x => x.NodeClass).ToList();
                    // The adjuster has no fields, so a new one per link carries nothing over; the
                    // link itself is changed in place.
                    var adjust = new TopoGraphConflictAdjust();
                    adjust.AdjustConflict(nodes, Links[i]);
                }
            }
        }

        /// <summary>
        /// 获取元素属性 根据项目情况而定,区分度高的地方在于linkèHeadshape,头箭号
        /// </summary>
        /// <returns></returns>
        private string GetPropertyXMl()
        {
            // This text is fixed and does not depend on the nodes or links. Each Brush Id in the
            // properties refers to a Brush Index in the Resources section below, so an Id changed
            // on one side needs the matching entry on the other.
            var sb = new StringBuilder();
            sb.AppendLine("  <Properties>");
            // Head, base and intermediate link shapes all use size 13.
            sb.AppendLine("    <LinkHeadShape Id=\"Triangle\" />");
            sb.AppendLine("    <LinkHeadShapeSize>13</LinkHeadShapeSize>");
            sb.AppendLine("    <LinkBaseShapeSize>13</LinkBaseShapeSize>");
            sb.AppendLine("    <LinkIntermediateShapeSize>13</LinkIntermediateShapeSize>");
            sb.AppendLine("    <AlignToGrid>False</AlignToGrid>");
            sb.AppendLine("    <ShowGrid>False</ShowGrid>");
            sb.AppendLine("    <GridStyle>0</GridStyle>");
            sb.AppendLine("    <GridColor>#FF000000</GridColor>");
            sb.AppendLine("    <GridSizeX>20</GridSizeX>");
            sb.AppendLine("    <GridSizeY>20</GridSizeY>");
            sb.AppendLine("    <GridOffsetX>0</GridOffsetX>");
            sb.AppendLine("    <GridOffsetY>0</GridOffsetY>");
            sb.AppendLine("    <GridPointSize>5</GridPointSize>");
            sb.AppendLine("    <LinkStyle>1</LinkStyle>");
            sb.AppendLine("    <LinkSegments>1</LinkSegments>");
            // Bounds are fixed at 0, 0, 2000, 2000, whatever height and width were passed to
            // GetTopoGraphXml.
            sb.AppendLine("    <Bounds>0, 0, 2000, 2000</Bounds>");
            sb.AppendLine("    <TableRowsCount>4</TableRowsCount>");
            sb.AppendLine("    <TableColumnsCount>2</TableColumnsCount>");
            sb.AppendLine("    <TableColumnWidth>40</TableColumnWidth>");
            sb.AppendLine("    <TableRowHeight>20</TableRowHeight>");
            sb.AppendLine("    <TableCaptionHeight>20</TableCaptionHeight>");
            sb.AppendLine("    <TableCaption>Table</TableCaption>");
            sb.AppendLine("    <NodesExpandable>False</NodesExpandable>");
            sb.AppendLine("    <Font>");
            sb.AppendLine("      <Unit>7</Unit>");
            sb.AppendLine("      <Italic>False</Italic>");
            sb.AppendLine("    </Font>");
            sb.AppendLine("    <DefaultShape Id=\"RoundRect\" />");
            sb.AppendLine("    <ShapePen>");
            sb.AppendLine("      <Brush Id=\"1\" />");
            sb.AppendLine("      <DashOffset>0</DashOffset>");
            sb.AppendLine("      <DashStyle>0</DashStyle>");
            sb.AppendLine("      <Width>1</Width>");
            sb.AppendLine("    </ShapePen>");
            sb.AppendLine("    <LinkPen>");
            sb.AppendLine("      <Brush Id=\"1\" />");
            sb.AppendLine("      <DashOffset>0</DashOffset>");
            sb.AppendLine("      <DashStyle>0</DashStyle>");
            sb.AppendLine("      <Width>1</Width>");
            sb.AppendLine("    </LinkPen>");
            sb.AppendLine("    <ShapeBrush Id=\"0\" />");
            sb.AppendLine("    <LinkBrush Id=\"2\" />");
            sb.AppendLine("    <Brush Id=\"3\" />");
            sb.AppendLine("    <AllowUnconnectedLinks>False</AllowUnconnectedLinks>");
            sb.AppendLine("    <RouteLinks>True</RouteLinks>");
            sb.AppendLine("    <MeasureUnit>7</MeasureUnit>");
            sb.AppendLine("    <ExpandBtnPos>0</ExpandBtnPos>");
            sb.AppendLine("    <ExpandButtonBrush Id=\"4\" />");
            sb.AppendLine("    <LinkCrossings>1</LinkCrossings>");
            sb.AppendLine("    <CrossRadius>5</CrossRadius>");
            sb.AppendLine("    <RoundedLinks>True</RoundedLinks>");
            sb.AppendLine("    <RoundedLinksRadius>0</RoundedLinksRadius>");
            sb.AppendLine("    <EnableLanes>False</EnableLanes>");
            // Lanes are switched off by EnableLanes above, and the lane block that follows is
            // written with zero sizes and no cells.
            sb.AppendLine("    <Lane>");
            sb.AppendLine("      <LeftMargin>0</LeftMargin>");
            sb.AppendLine("      <TopMargin>0</TopMargin>");
            sb.AppendLine("      <MinHeaderSize>40</MinHeaderSize>");
            sb.AppendLine("      <HookHeaders>False</HookHeaders>");
            sb.AppendLine("      <HeadersOnTop>True</HeadersOnTop>");
            sb.AppendLine("      <RowWidths />");
            sb.AppendLine("      <ColumnHeights />");
            sb.AppendLine("      <AllowResizeHeaders>True</AllowResizeHeaders>");
            sb.AppendLine("      <Columns>");
            sb.AppendLine("        <Width>0</Width>");
            sb.AppendLine("        <Height>0</Height>");
            sb.AppendLine("        <ResizeType>1</ResizeType>");
            sb.AppendLine("        <Title />");
            sb.AppendLine("        <Style>");
            sb.AppendLine("          <BackgroundBrush Id=\"5\" />");
            sb.AppendLine("          <LeftBorderPen>");
            sb.AppendLine("            <Brush Id=\"1\" />");
            sb.AppendLine("            <DashOffset>0</DashOffset>");
            sb.AppendLine("            <DashStyle>0</DashStyle>");
            sb.AppendLine("            <Width>1</Width>");
            sb.AppendLine("          </LeftBorderPen>");
            sb.AppendLine("          <TopBorderPen>");
            sb.AppendLine("            <Brush Id=\"1\" />");
            sb.AppendLine("            <DashOffset>0</DashOffset>");
            sb.AppendLine("            <DashStyle>0</DashStyle>");
            sb.AppendLine("            <Width>1</Width>");
            sb.AppendLine("          </TopBorderPen>");
            sb.AppendLine("          <RightBorderPen>");
            sb.AppendLine("            <Brush Id=\"1\" />");
            sb.AppendLine("            <DashOffset>0</DashOffset>");
            sb.AppendLine("            <DashStyle>0</DashStyle>");
            sb.AppendLine("            <Width>1</Width>");
            sb.AppendLine("          </RightBorderPen>");
            sb.AppendLine("          <BottomBorderPen>");
            sb.AppendLine("            <Brush Id=\"1\" />");
            sb.AppendLine("            <DashOffset>0</DashOffset>");
            sb.AppendLine("            <DashStyle>0</DashStyle>");
            sb.AppendLine("            <Width>1</Width>");
            sb.AppendLine("          </BottomBorderPen>");
            sb.AppendLine("        </Style>");
            sb.AppendLine("        <SubHeaders />");
            sb.AppendLine("      </Columns>");
            sb.AppendLine("      <Rows>");
            sb.AppendLine("        <Width>0</Width>");
            sb.AppendLine("        <Height>0</Height>");
            sb.AppendLine("        <ResizeType>1</ResizeType>");
            sb.AppendLine("        <Title />");
            sb.AppendLine("        <Style>");
            sb.AppendLine("          <BackgroundBrush Id=\"5\" />");
            sb.AppendLine("          <LeftBorderPen>");
            sb.AppendLine("            <Brush Id=\"1\" />");
            sb.AppendLine("            <DashOffset>0</DashOffset>");
            sb.AppendLine("            <DashStyle>0</DashStyle>");
            sb.AppendLine("            <Width>1</Width>");
            sb.AppendLine("          </LeftBorderPen>");
            sb.AppendLine("          <TopBorderPen>");
            sb.AppendLine("            <Brush Id=\"1\" />");
            sb.AppendLine("            <DashOffset>0</DashOffset>");
            sb.AppendLine("            <DashStyle>0</DashStyle>");
            sb.AppendLine("            <Width>1</Width>");
            sb.AppendLine("          </TopBorderPen>");
            sb.AppendLine("          <RightBorderPen>");
            sb.AppendLine("            <Brush Id=\"1\" />");
            sb.AppendLine("            <DashOffset>0</DashOffset>");
            sb.AppendLine("            <DashStyle>0</DashStyle>");
            sb.AppendLine("            <Width>1</Width>");
            sb.AppendLine("          </RightBorderPen>");
            sb.AppendLine("          <BottomBorderPen>");
            sb.AppendLine("            <Brush Id=\"1\" />");
            sb.AppendLine("            <DashOffset>0</DashOffset>");
            sb.AppendLine("            <DashStyle>0</DashStyle>");
            sb.AppendLine("            <Width>1</Width>");
            sb.AppendLine("          </BottomBorderPen>");
            sb.AppendLine("        </Style>");
            sb.AppendLine("        <SubHeaders />");
            sb.AppendLine("      </Rows>");
            sb.AppendLine("      <Cells ColumnCount=\"0\" RowCount=\"0\" />");
            sb.AppendLine("    </Lane>");
            sb.AppendLine("    <AdjustmentHandlesSize>8</AdjustmentHandlesSize>");
            sb.AppendLine("    <HitTestPriority>1</HitTestPriority>");
            sb.AppendLine("    <AutoResize>1</AutoResize>");
            sb.AppendLine("  </Properties>");
            // An empty selection follows, then the brushes table indexed 0 to 5, and no images.
            sb.AppendLine("  <Selection />");
            sb.AppendLine("  <Resources>");
            sb.AppendLine("    <Brushes>");
            sb.AppendLine("      <Brush Index=\"0\" Type=\"Solid\">");
            sb.AppendLine("        <Color>#64DCDCFF</Color>");
            sb.AppendLine("      </Brush>");
            sb.AppendLine("      <Brush Index=\"1\" Type=\"Solid\">");
            sb.AppendLine("        <Color>#FF000000</Color>");
            sb.AppendLine("      </Brush>");
            sb.AppendLine("      <Brush Index=\"2\" Type=\"Solid\">");
            sb.AppendLine("        <Color>#FF78DCFF</Color>");
            sb.AppendLine("      </Brush>");
            sb.AppendLine("      <Brush Index=\"3\" Type=\"Solid\">");
            sb.AppendLine("        <Color>#FFFFFFFF</Color>");
            sb.AppendLine("      </Brush>");
            sb.AppendLine("      <Brush Index=\"4\" Type=\"Solid\">");
            sb.AppendLine("        <Color>#F0C8C8C8</Color>");
            sb.AppendLine("      </Brush>");
            sb.AppendLine("      <Brush Index=\"5\" Type=\"Solid\">");
            sb.AppendLine("        <Color>#FFFFFFFF</Color>");
            sb.AppendLine("      </Brush>");
            sb.AppendLine("    </Brushes>");
            sb.AppendLine("    <Images Count=\"0\" />");
            sb.AppendLine("  </Resources>");
            return sb.ToString();
        }
    }
}
