/*
 * Keeps a flow chart of bill nodes and directed lines, and renders it as diagram-designer XML with
 * computed positions. Callers add nodes with AddBillNode, add lines with AddLinkLine, then call
 * BuildDesignerXml. Rendering first builds a layout tree from a root node, which is the
 * FocusFormId node if one matches and otherwise the first node. Descendants go in columns 250 to
 * the right and ancestors in columns 250 to the left, with sibling rows 100 apart. The placed
 * nodes, their tree edges and then the remaining lines are written from string templates, shifted
 * so that every X is positive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.BusinessFlow.FreeFlow
{
    /// <summary>
    /// 自由流网
    ///描述：流程图 数据模型
    /// </summary>   
    public class FreeFlowElement : FlowElement
    {
        #region flow 节点
        /// <summary>
		/// 开始	节点（入口节点）
		/// </summary>
		private const string XML_EntryNode = @"
    <Node Class=""bf:EntryNode"" Version=""1"" Id=""{0}"">
      <ZIndex>{0}</ZIndex>
      <HyperLink />
      <Locked>False</Locked>
      <Visible>True</Visible>
      <Brush Id=""0"" />
      <Pen>
        <Brush Id=""1"" />
        <DashOffset>0</DashOffset>
        <DashStyle>0</DashStyle>
        <Width>1</Width>
      </Pen>
      <Font>
        <Unit>7</Unit>
        <Italic>False</Italic>
      </Font>
      <IgnoreLayout>False</IgnoreLayout>
      <HandlesStyle>8</HandlesStyle>
      <Stroke Id=""1"" />
      <StrokeThickness>1</StrokeThickness>
      <StrokeDashOffset>0</StrokeDashOffset>
      <Bounds>{1}</Bounds>
      <AnchorPattern Id="""">
        <Points Count=""4"">
          <AnchorPoint>
            <AllowIncoming>True</AllowIncoming>
            <AllowOutgoing>True</AllowOutgoing>
            <Color>#FF000000</Color>
            <Column>-1</Column>
            <MarkStyle>3</MarkStyle>
            <Tooltip />
            <X>50</X>
            <Y>0</Y>
          </AnchorPoint>
          <AnchorPoint>
            <AllowIncoming>True</AllowIncoming>
            <AllowOutgoing>True</AllowOutgoing>
            <Color>#FF000000</Color>
            <Column>-1</Column>
            <MarkStyle>3</MarkStyle>
            <Tooltip />
            <X>100</X>
            <Y>50</Y>
          </AnchorPoint>
          <AnchorPoint>
            <AllowIncoming>True</AllowIncoming>
            <AllowOutgoing>True</AllowOutgoing>
            <Color>#FF000000</Color>
            <Column>-1</Column>
            <MarkStyle>3</MarkStyle>
            <Tooltip />
            <X>50</X>
            <Y>100</Y>
          </AnchorPoint>
          <AnchorPoint>
            <AllowIncoming>True</AllowIncoming>
            <AllowOutgoing>True</AllowOutgoing>
            <Color>#FF000000</Color>
            <Column>-1</Column>
            <MarkStyle>3</MarkStyle>
            <Tooltip />
            <X>0</X>
            <Y>50</Y>
          </AnchorPoint>
        </Points>
      </AnchorPattern>
      <Constraints>
        <Constraint Type=""1"">
          <Value>0</Value>
        </Constraint>
        <Constraint Type=""2"">
          <Value>0</Value>
        </Constraint>
        <Constraint Type=""3"">
          <Value>0</Value>
        </Constraint>
        <Constraint Type=""4"">
          <Value>0</Value>
        </Constraint>
        <Constraint Type=""5"">
          <Value>False</Value>
        </Constraint>
        <Constraint Type=""6"">
          <Value>False</Value>
        </Constraint>
        <Constraint Type=""7"">
          <Value>False</Value>
        </Constraint>
      </Constraints>
      <Obstacle>True</Obstacle>
      <AllowIncomingLinks>True</AllowIncomingLinks>
      <AllowOutgoingLinks>True</AllowOutgoingLinks>
      <EnabledHandles>256</EnabledHandles>
      <Expanded>True</Expanded>
      <Expandable>False</Expandable>
      <Shape Id=""Rectangle"" />
      <Text />
      <TextColor>#FF000000</TextColor>
      <TextFormat>
        <Alignment>1</Alignment>
        <LineAlignment>1</LineAlignment>
      </TextFormat>
      <Image Id=""0"" />
      <ImageAlign>1</ImageAlign>
      <Transparent>False</Transparent>
      <ImageWebLocation>http://localhost:1200/images/silverlight/default/workflowdesigner/bf_EntryNode.png</ImageWebLocation>
      <TextAlignment>0</TextAlignment>
      <HorizontalTextBlockAlignment>1</HorizontalTextBlockAlignment>
      <VerticalTextBlockAlignment>1</VerticalTextBlockAlignment>
      <ItemName>{2}</ItemName>
      <FlowElementClass />
      <RefFlowElementId>{3}</RefFlowElementId>
      <NodeImgKey>bf_EntryNode.png</NodeImgKey>
    </Node>
";
        /// <summary>
        /// 普通	节点
        /// </summary>
        private const string XML_Node = @"
    <Node Class=""bf:Node"" Version=""1"" Id=""{0}"">
      <ZIndex>{0}</ZIndex>
      <HyperLink />
      <Locked>False</Locked>
      <Visible>True</Visible>
      <Brush Id=""0"" />
      <Pen>
        <Brush Id=""1"" />
        <DashOffset>0</DashOffset>
        <DashStyle>0</DashStyle>
        <Width>1</Width>
      </Pen>
      <Font>
        <Unit>7</Unit>
        <Italic>False</Italic>
      </Font>
      <IgnoreLayout>False</IgnoreLayout>
      <HandlesStyle>8</HandlesStyle>
      <Stroke Id=""1"" />
      <StrokeThickness>1</StrokeThickness>
      <StrokeDashOffset>0</StrokeDashOffset>
      <Bounds>{1}</Bounds>
      <AnchorPattern Id="""">
        <Points Count=""4"">
          <AnchorPoint>
            <AllowIncoming>True</AllowIncoming>
            <AllowOutgoing>True</AllowOutgoing>
            <Color>#FF000000</Color>
            <Column>-1</Column>
            <MarkStyle>3</MarkStyle>
            <Tooltip />
            <X>50</X>
            <Y>0</Y>
          </AnchorPoint>
          <AnchorPoint>
            <AllowIncoming>True</AllowIncoming>
            <AllowOutgoing>True</AllowOutgoing>
            <Color>#FF000000</Color>
            <Column>-1</Column>
            <MarkStyle>3</MarkStyle>
            <Tooltip />
            <X>100</X>
            <Y>50</Y>
          </AnchorPoint>
          <AnchorPoint>
            <AllowIncoming>True</AllowIncoming>
            <AllowOutgoing>True</AllowOutgoing>
            <Color>#FF000000</Color>
            <Column>-1</Column>
            <MarkStyle>3</MarkStyle>
            <Tooltip />
            <X>50</X>
            <Y>100</Y>
          </AnchorPoint>
          <AnchorPoint>
            <AllowIncoming>True</AllowIncoming>
            <AllowOutgoing>True</AllowOutgoing>
            <Color>#FF000000</Color>
            <Column>-1</Column>
            <MarkStyle>3</MarkStyle>
            <Tooltip />
            <X>0</X>
            <Y>50</Y>
          </AnchorPoint>
        </Points>
      </AnchorPattern>
      <Constraints>
        <Constraint Type=""1"">
          <Value>0</Value>
        </Constraint>
        <Constraint Type=""2"">
          <Value>0</Value>
        </Constraint>
        <Constraint Type=""3"">
          <Value>0</Value>
        </Constraint>
        <Constraint Type=""4"">
          <Value>0</Value>
        </Constraint>
        <Constraint Type=""5"">
          <Value>False</Value>
        </Constraint>
        <Constraint Type=""6"">
          <Value>False</Value>
        </Constraint>
        <Constraint Type=""7"">
          <Value>False</Value>
        </Constraint>
      </Constraints>
      <Obstacle>True</Obstacle>
      <AllowIncomingLinks>True</AllowIncomingLinks>
      <AllowOutgoingLinks>True</AllowOutgoingLinks>
      <EnabledHandles>256</EnabledHandles>
      <Expanded>True</Expanded>
      <Expandable>False</Expandable>
      <Shape Id=""Rectangle"" />
      <Text />
      <TextColor>#FF000000</TextColor>
      <TextFormat>
        <Alignment>1</Alignment>
        <LineAlignment>1</LineAlignment>
      </TextFormat>
      <Image Id=""0"" />
      <ImageAlign>1</ImageAlign>
      <Transparent>False</Transparent>
      <ImageWebLocation>http://localhost:1200/images/silverlight/default/workflowdesigner/bf_Node.png</ImageWebLocation>
      <TextAlignment>0</TextAlignment>
      <HorizontalTextBlockAlignment>1</HorizontalTextBlockAlignment>
      <VerticalTextBlockAlignment>1</VerticalTextBlockAlignment>
      <ItemName>{2}</ItemName>
      <FlowElementClass>Kingdee.BOS.Core.BusinessFlow.BillNodeElement,Kingdee.BOS.Silverlight.Core, Version=0.0.0.0</FlowElementClass>
      <RefFlowElementId>{3}</RefFlowElementId>
      <NodeImgKey>bf_Node.png</NodeImgKey>
    </Node>
";
        /// <summary>
        /// 节点连线
        /// </summary>
        private const string XML_Line = @"
    <Link Class=""bf:Link"" Version=""1"" Id=""{0}"">
      <ZIndex>{0}</ZIndex>
      <HyperLink />
      <Locked>False</Locked>
      <Visible>True</Visible>
      <Brush Id=""2"" />
      <Pen>
        <Brush Id=""1"" />
        <DashOffset>0</DashOffset>
        <DashStyle>0</DashStyle>
        <Width>1</Width>
      </Pen>
      <Font>
        <Unit>7</Unit>
        <Italic>False</Italic>
      </Font>
      <IgnoreLayout>False</IgnoreLayout>
      <HandlesStyle>1</HandlesStyle>
      <Stroke Id=""1"" />
      <StrokeThickness>1</StrokeThickness>
      <StrokeDashOffset>0</StrokeDashOffset>
      <StrokeDashArray />
      <Origin Id=""{1}"" ClassId=""{2}"" Version=""1"" />
      <OriginRelative>{8}</OriginRelative>
      <OriginAnchor>{9}</OriginAnchor>
      <Destination Id=""{3}"" ClassId=""{4}"" Version=""1"" />
      <DestinationRelative>{10}</DestinationRelative>
      <DestinationAnchor>{11}</DestinationAnchor>
      <Style>1</Style>
      <SegmentCount>1</SegmentCount>
      <Points>
        <Point>{5}</Point>
        <Point>{6}</Point>
      </Points>
      <Dynamic>False</Dynamic>
      <AutoRoute>True</AutoRoute>
      <CascadeOrientation>0</CascadeOrientation>
      <CascadeStartHorizontal>True</CascadeStartHorizontal>
      <Text />
      <AllowMoveStart>True</AllowMoveStart>
      <AllowMoveEnd>True</AllowMoveEnd>
      <HeadPen>
        <Brush Id=""1"" />
        <DashOffset>0</DashOffset>
        <DashStyle>0</DashStyle>
        <Width>1</Width>
      </HeadPen>
      <HeadShape Id=""Triangle"" />
      <HeadShapeSize>13</HeadShapeSize>
      <BaseShapeSize>13</BaseShapeSize>
      <IntermediateShapeSize>13</IntermediateShapeSize>
      <RefFlowElementId>{7}</RefFlowElementId>
    </Link>
";
        #endregion

        #region line point
        /// <summary>
        /// Template for a single link route point; {0} takes a coordinate string.
        /// </summary>
        private const string XML_LinePoint = @"
        <Point>{0}</Point>
";
        #endregion

        #region properties
        /// <summary>
        /// Diagram-wide settings that BuildDesignerXml appends verbatim after the Links block.
        /// Unlike the node and link templates, this text passes through no format call, so it takes
        /// no placeholders.
        /// </summary>
        private const string XML_Properties = @"
  <Properties>
    <LinkHeadShape Id=""Triangle"" />
    <LinkHeadShapeSize>13</LinkHeadShapeSize>
    <LinkBaseShapeSize>13</LinkBaseShapeSize>
    <LinkIntermediateShapeSize>13</LinkIntermediateShapeSize>
    <AlignToGrid>False</AlignToGrid>
    <ShowGrid>False</ShowGrid>
    <GridStyle>0</GridStyle>
    <GridColor>#FF000000</GridColor>
    <GridSizeX>20</GridSizeX>
    <GridSizeY>20</GridSizeY>
    <GridOffsetX>0</GridOffsetX>
    <GridOffsetY>0</GridOffsetY>
    <GridPointSize>5</GridPointSize>
    <LinkStyle>1</LinkStyle>
    <LinkSegments>1</LinkSegments>
    <Bounds>0, 0, 2000, 2000</Bounds>
    <TableRowsCount>4</TableRowsCount>
    <TableColumnsCount>2</TableColumnsCount>
    <TableColumnWidth>40</TableColumnWidth>
    <TableRowHeight>20</TableRowHeight>
    <TableCaptionHeight>20</TableCaptionHeight>
    <TableCaption>Table</TableCaption>
    <NodesExpandable>False</NodesExpandable>
    <Font>
      <Unit>7</Unit>
      <Italic>False</Italic>
    </Font>
    <DefaultShape Id=""RoundRect"" />
    <ShapePen>
      <Brush Id=""1"" />
      <DashOffset>0</DashOffset>
      <DashStyle>0</DashStyle>
      <Width>1</Width>
    </ShapePen>
    <LinkPen>
      <Brush Id=""1"" />
      <DashOffset>0</DashOffset>
      <DashStyle>0</DashStyle>
      <Width>1</Width>
    </LinkPen>
    <ShapeBrush Id=""0"" />
    <LinkBrush Id=""2"" />
    <Brush Id=""3"" />
    <AllowUnconnectedLinks>False</AllowUnconnectedLinks>
    <RouteLinks>True</RouteLinks>
    <MeasureUnit>7</MeasureUnit>
    <ExpandBtnPos>0</ExpandBtnPos>
    <ExpandButtonBrush Id=""4"" />
    <LinkCrossings>1</LinkCrossings>
    <CrossRadius>5</CrossRadius>
    <RoundedLinks>True</RoundedLinks>
    <RoundedLinksRadius>0</RoundedLinksRadius>
    <EnableLanes>False</EnableLanes>
    <Lane>
      <LeftMargin>0</LeftMargin>
      <TopMargin>0</TopMargin>
      <MinHeaderSize>40</MinHeaderSize>
      <HookHeaders>False</HookHeaders>
      <HeadersOnTop>True</HeadersOnTop>
      <RowWidths />
      <ColumnHeights />
      <AllowResizeHeaders>True</AllowResizeHeaders>
      <Columns>
        <Width>0</Width>
        <Height>0</Height>
        <ResizeType>1</ResizeType>
        <Title />
        <Style>
          <BackgroundBrush Id=""5"" />
          <LeftBorderPen>
            <Brush Id=""1"" />
            <DashOffset>0</DashOffset>
            <DashStyle>0</DashStyle>
            <Width>1</Width>
          </LeftBorderPen>
          <TopBorderPen>
            <Brush Id=""1"" />
            <DashOffset>0</DashOffset>
            <DashStyle>0</DashStyle>
            <Width>1</Width>
          </TopBorderPen>
          <RightBorderPen>
            <Brush Id=""1"" />
            <DashOffset>0</DashOffset>
            <DashStyle>0</DashStyle>
            <Width>1</Width>
          </RightBorderPen>
          <BottomBorderPen>
            <Brush Id=""1"" />
            <DashOffset>0</DashOffset>
            <DashStyle>0</DashStyle>
            <Width>1</Width>
          </BottomBorderPen>
        </Style>
        <SubHeaders />
      </Columns>
      <Rows>
        <Width>0</Width>
        <Height>0</Height>
        <ResizeType>1</ResizeType>
        <Title />
        <Style>
          <BackgroundBrush Id=""5"" />
          <LeftBorderPen>
            <Brush Id=""1"" />
            <DashOffset>0</DashOffset>
            <DashStyle>0</DashStyle>
            <Width>1</Width>
          </LeftBorderPen>
          <TopBorderPen>
            <Brush Id=""1"" />
            <DashOffset>0</DashOffset>
            <DashStyle>0</DashStyle>
            <Width>1</Width>
          </TopBorderPen>
          <RightBorderPen>
            <Brush Id=""1"" />
            <DashOffset>0</DashOffset>
            <DashStyle>0</DashStyle>
            <Width>1</Width>
          </RightBorderPen>
          <BottomBorderPen>
            <Brush Id=""1"" />
            <DashOffset>0</DashOffset>
            <DashStyle>0</DashStyle>
            <Width>1</Width>
          </BottomBorderPen>
        </Style>
        <SubHeaders />
      </Rows>
      <Cells ColumnCount=""0"" RowCount=""0"" />
    </Lane>
    <AdjustmentHandlesSize>8</AdjustmentHandlesSize>
    <HitTestPriority>1</HitTestPriority>
    <AutoResize>1</AutoResize>
  </Properties>
";
        #endregion

        #region selection
        /// <summary>
        /// Empty selection element, appended verbatim after the properties block.
        /// </summary>
        private const string XML_Selection = @"
  <Selection />";
        #endregion

        #region resources
        /// <summary>
        /// Brush table appended last. The Brush Id values used in the node, link and properties
        /// templates match the Index values defined here, so renumbering or removing a brush
        /// changes what those elements point to.
        /// </summary>
        private const string XML_Resources = @"
  <Resources>
    <Brushes>
      <Brush Index=""0"" Type=""Solid"">
        <Color>#64DCDCFF</Color>
      </Brush>
      <Brush Index=""1"" Type=""Solid"">
        <Color>#FF000000</Color>
      </Brush>
      <Brush Index=""2"" Type=""Solid"">
        <Color>#FF78DCFF</Color>
      </Brush>
      <Brush Index=""3"" Type=""Solid"">
        <Color>#FFFFFFFF</Color>
      </Brush>
      <Brush Index=""4"" Type=""Solid"">
        <Color>#F0C8C8C8</Color>
      </Brush>
      <Brush Index=""5"" Type=""Solid"">
        <Color>#FFFFFFFF</Color>
      </Brush>
    </Brushes>
    <Images Count=""0""/>
  </Resources>
";
        #endregion

        /// <summary>
        /// 焦点单据
        /// </summary>
        public string FocusFormId { get; set; }

        /// <summary>
        /// Adds a bill node for formId unless a BillNodeElement whose key matches formId, ignoring
        /// case, already exists; repeated calls for the same form therefore add one node. The new
        /// node's NodeId is what AddLinkLine stores on lines and what the layout uses as its
        /// dictionary key.
        /// </summary>
        public void AddBillNode(string formId, string formName)
        {
            var existNode = Nodes.FirstOrDefault(t => StringUtils.EqualsIgnoreCase(t.GetKey(), formId)) as BillNodeElement;
            if (existNode != null)
            {
                return;
            }
            existNode = new BillNodeElement();
            existNode.FormId = formId;
            existNode.DisplayName = new LocaleValue(formName);
            // The node id comes from GetMaxSeq() + 1. AddChildTreeNodes only places a child whose
            // NodeId is not below its parent's, so the order in which nodes are added affects
            // which lines become tree edges.
            existNode.NodeId = GetMaxSeq() + 1; 
            Nodes.Add(existNode);
        }

        /// <summary>
        /// Adds a directed line from the source form's node to the target form's node. Both forms
        /// must already have nodes, or a validation exception is thrown before anything changes. If
        /// a form matches several nodes, only the first match is used. An existing line between the
        /// two nodes is kept and no second one is added, so the call can be repeated.
        /// </summary>
        public void AddLinkLine(string sourceFormId, string targetFormId)
        {
            List<NodeElement> sourceNodes = null;
            List<NodeElement> targetNodes = null;
            if (!TryGetNode(sourceFormId, out sourceNodes))
            {
                // The source is checked first, so a call where both forms are missing reports only
                // the missing source.
                throw new KDExceptionValidate("", ResManager.LoadKDString("构建自由流程图失败", "002024030024748", SubSystemType.BOS), ResManager.LoadKDString("请先添加连线的源单到流程图！", "002024030024749", SubSystemType.BOS));
            }
            if (!TryGetNode(targetFormId, out targetNodes))
            {
                throw new KDExceptionValidate("", ResManager.LoadKDString("构建自由流程图失败", "002024030024748", SubSystemType.BOS), ResManager.LoadKDString("请先添加连线的目标单到流程图！", "002024030024750", SubSystemType.BOS));
            }

            var sourceNode = sourceNodes[0];
            var targetNode = targetNodes[0];
            LineElement existLine = null;
            if (!TryGetLine(sourceNode.NodeId, targetNode.NodeId, out existLine))
            {
                existLine = new LineElement();
                // The line id also comes from GetMaxSeq() + 1, as node ids do. It is written out
                // as the link's RefFlowElementId, while the link's own diagram Id is assigned at
                // render time in OutputLineXML.
                existLine.LineId = GetMaxSeq() + 1; 
                existLine.SourceNodeId = sourceNode.NodeId;
                existLine.TargetNodeId = targetNode.NodeId;
                Lines.Add(existLine);
            }
        }

        /// <summary>
        /// Returns the whole diagram document: the node and link XML from BuildFlowTreeString,
        /// wrapped in Nodes and Links elements, followed by the fixed properties, selection and
        /// resources blocks. The document is rebuilt from Nodes and Lines on each call. With no
        /// nodes at all, the call throws the validation exception raised in BuildFlowTree.
        /// </summary>
        public string BuildDesignerXml()
        {
            var sb = new StringBuilder();
            string nodeXmlStr = string.Empty;
            string lineXmlStr = string.Empty;
            BuildFlowTreeString(out nodeXmlStr, out lineXmlStr);

            sb.AppendLine("<Diagram Version=\"14\">");
            sb.AppendLine("  <Nodes>");
            // Holds one Node element per node the layout placed; a node in Nodes that the layout
            // never reached from the root does not appear in the output.
            sb.AppendLine(nodeXmlStr);
            sb.AppendLine("  </Nodes>");
            sb.AppendLine("  <Links>");
            sb.AppendLine(lineXmlStr);
            sb.AppendLine("  </Links>");
            sb.AppendLine(XML_Properties);
            sb.AppendLine(XML_Selection);
            sb.AppendLine(XML_Resources);
            sb.AppendLine("</Diagram>");
            return sb.ToString();
        }

        /// <summary>
        /// 默认业务流 测试数据
        /// </summary>
        /// <returns></returns>
        public static FreeFlowElement CreateTestFlow()
        {
            // Builds fifteen nodes and fourteen lines forming a tree under form1. form1 branches
            // to form2, form3 and form4; form2 branches to form5, form6 and form7; form3 leads to
            // form8. A chain runs form5, form9, then splits into form10 (on to form12) and form11
            // (on through form13 and form14 to form15). All nodes are added before any line
            // because AddLinkLine throws for a form without a node.
            var freeFlowElement = new FreeFlowElement();
            freeFlowElement.AddBillNode("form1", ResManager.LoadKDString("单据1", "002024030024766", SubSystemType.BOS));
            freeFlowElement.AddBillNode("form2", ResManager.LoadKDString("单据2", "002024030024751", SubSystemType.BOS));
            freeFlowElement.AddBillNode("form3", ResManager.LoadKDString("单据3", "002024030024752", SubSystemType.BOS));
            freeFlowElement.AddBillNode("form4", ResManager.LoadKDString("单据4", "002024030024753", SubSystemType.BOS));
            freeFlowElement.AddBillNode("form5", ResManager.LoadKDString("单据5", "002024030024754", SubSystemType.BOS));
            freeFlowElement.AddBillNode("form6", ResManager.LoadKDString("单据6", "002024030024755", SubSystemType.BOS)); 
            freeFlowElement.AddBillNode("form7", ResManager.LoadKDString("单据7", "002024030024756", SubSystemType.BOS)); 
            freeFlowElement.AddBillNode("form8", ResManager.LoadKDString("单据8", "002024030024757", SubSystemType.BOS)); 
            freeFlowElement.AddBillNode("form9", ResManager.LoadKDString("单据9", "002024030024758", SubSystemType.BOS)); 
            freeFlowElement.AddBillNode("form10", ResManager.LoadKDString("单据10", "002024030024759", SubSystemType.BOS));
            freeFlowElement.AddBillNode("form11", ResManager.LoadKDString("单据11", "002024030024760", SubSystemType.BOS));
            freeFlowElement.AddBillNode("form12", ResManager.LoadKDString("单据12", "002024030024761", SubSystemType.BOS));
            freeFlowElement.AddBillNode("form13", ResManager.LoadKDString("单据13", "002024030024762", SubSystemType.BOS));
            freeFlowElement.AddBillNode("form14", ResManager.LoadKDString("单据14", "002024030024763", SubSystemType.BOS));
            freeFlowElement.AddBillNode("form15", ResManager.LoadKDString("单据15", "002024030024764", SubSystemType.BOS));

            // Each line starts at form1 or at a form that an earlier line already targets, so
            // every form is reachable from form1 along these lines.
            freeFlowElement.AddLinkLine("form1", "form2");
            freeFlowElement.AddLinkLine("form1", "form3");
            freeFlowElement.AddLinkLine("form1", "form4");
            freeFlowElement.AddLinkLine("form2", "form5");
            freeFlowElement.AddLinkLine("form2", "form6");
            freeFlowElement.AddLinkLine("form2", "form7");
            freeFlowElement.AddLinkLine("form3", "form8");
            freeFlowElement.AddLinkLine("form5", "form9");
            freeFlowElement.AddLinkLine("form9", "form10");  
            freeFlowElement.AddLinkLine("form9", "form11");
            freeFlowElement.AddLinkLine("form10", "form12");
            freeFlowElement.AddLinkLine("form11", "form13");
            freeFlowElement.AddLinkLine("form13", "form14");
            freeFlowElement.AddLinkLine("form14", "form15"); 
            return freeFlowElement;
        }

        #region private method
        /// <summary>
        /// Lays out the tree and writes its XML in a fixed order: the root as the entry node, then
        /// each descendant with the line from its tree parent, then each ancestor with the line to
        /// its tree child, then the remaining lines. The order matters because OutputLineXML
        /// numbers each link from the count of lines already drawn, and BuildOtherLines uses that
        /// drawn list to skip tree edges.
        /// </summary>
        private void BuildFlowTreeString(out string xmlNodes, out string xmlLines)
        {
            var sbNodes = new StringBuilder();
            var sbLines = new StringBuilder();
            int xToLeft = 0;
            var allTreeNodes = new Dictionary<int, FlowTreeNode>();
            // allTreeNodes is keyed by NodeId and collects every placed node. xToLeft comes back
            // as the X of the leftmost ancestor column, or 0 when the root has no ancestors.
            // Example: one ancestor column at X -230 makes xToLeft 250 after the next step, so the
            // ancestor is drawn at 20 and the root at 270; with no ancestors, xToLeft becomes 20
            // and the root is drawn at 40.
            var rootNode = BuildFlowTree(ref allTreeNodes, ref xToLeft);
            // 计算XToLeft，work net 必须X为正才能正常显示，增加缓冲防止左边节点方框显示不全的问题
            xToLeft = Math.Abs(xToLeft) + 20;
            // Shared by all three emit passes. Every link written is appended here, so its size at
            // any point gives the next link Id, and BuildOtherLines uses it to skip tree edges.
            var hadDrawLines = new List<LineElement>();

            // The root uses the entry node template. The placeholders are Seq (element Id and
            // ZIndex), the Bounds string "X, Y, Width, Height" with X shifted by xToLeft, the
            // encoded display name, and the NodeId as RefFlowElementId. Only the root has Seq 0,
            // which OutputLineXML uses to mark a link end as bf:EntryNode.
            sbNodes.AppendLine().AppendFormat(XML_EntryNode, rootNode.Seq, $"{rootNode.X + xToLeft}, {rootNode.Y}, {rootNode.Width}, {rootNode.Height}",
                HtmlEncode(rootNode.Node.DisplayName.ToString()), rootNode.Node.NodeId);
            // The child walk follows only Children and the parent walk follows only ParentNodes,
            // and each placed node sits in exactly one of those lists, so each placed node is
            // written once.
            BuildChildNodeString(rootNode, allTreeNodes, xToLeft, ref sbNodes, ref sbLines, ref hadDrawLines); 
            BuildParentNodeString(rootNode, allTreeNodes, xToLeft, ref sbNodes, ref sbLines, ref hadDrawLines);
            BuildOtherLines(allTreeNodes, xToLeft, ref sbLines, hadDrawLines);
            // 输出文本
            xmlNodes = sbNodes.ToString();
            xmlLines = sbLines.ToString();
        }

        /// <summary>
        /// 递归生成父节点XML
        /// </summary>
        private void BuildParentNodeString(FlowTreeNode childNode, Dictionary<int, FlowTreeNode> allTreeNodes, int xToLeft,
            ref StringBuilder sbNodes, ref StringBuilder sbLines, ref List<LineElement> hadDrawLines, int parentDepth = 0)
        {
            // Walks the ancestor branch built by AddParentTreeNodes. Each parent is written as a
            // plain node, then the line from that parent to the current node, then the parent's
            // own parents.
            foreach (var parentNode in childNode.ParentNodes)
            {
                sbNodes.AppendLine().AppendFormat(XML_Node, parentNode.Seq, $"{parentNode.X + xToLeft}, {parentNode.Y}, {parentNode.Width}, {parentNode.Height}",
                    HtmlEncode(parentNode.Node.DisplayName.ToString()), parentNode.Node.NodeId);
                LineElement line = null;
                // The line is looked up from parent to child, matching how GetSourceLinkToMe found
                // the parent. If no such line is found, the node is still written, only without a
                // link.
                if (TryGetLine(parentNode.Node.NodeId, childNode.Node.NodeId, out line))
                {
                    OutputLineXML(allTreeNodes, line, parentNode, childNode, xToLeft, ref sbLines, ref hadDrawLines);
                }
                //构建父节点的父节点                
                int childDepth = parentDepth;
                // childDepth starts at this level's depth and is passed by reference to
                // RecursionLimitUtils.Run with limit 200 and a context name before being handed to
                // the next level, so each level carries its own depth value.
                RecursionLimitUtils.Run(ref childDepth, 200, "FreeFlowElement->BuildParentNodeString");
                BuildParentNodeString(parentNode, allTreeNodes, xToLeft, ref sbNodes, ref sbLines, ref hadDrawLines, childDepth);
            }
        }

        /// <summary>
        /// 递归生成子节点XML
        /// </summary>
        private void BuildChildNodeString(FlowTreeNode parentNode, Dictionary<int, FlowTreeNode> allTreeNodes, int xToLeft,
            ref StringBuilder sbNodes, ref StringBuilder sbLines, ref List<LineElement> hadDrawLines, int parentDepth = 0)
        {
            // Mirror of BuildParentNodeString for the descendant branch: each child is written,
            // then the line from its tree parent, then its whole subtree, so a node's subtree
            // comes before its next sibling in the output.
            foreach (var childNode in parentNode.Children)
            {
                sbNodes.AppendLine().AppendFormat(XML_Node, childNode.Seq, $"{childNode.X + xToLeft}, {childNode.Y}, {childNode.Width}, {childNode.Height}",
                    HtmlEncode(childNode.Node.DisplayName.ToString()), childNode.Node.NodeId);
                LineElement line = null;
                if (TryGetLine(parentNode.Node.NodeId, childNode.Node.NodeId, out line))
                {
                    OutputLineXML(allTreeNodes, line, parentNode, childNode, xToLeft, ref sbLines, ref hadDrawLines);
                }
                //构建子节点的子节点                
                int childDepth = parentDepth;
                RecursionLimitUtils.Run(ref childDepth, 200, "FreeFlowElement->BuildChildNodeString");
                BuildChildNodeString(childNode, allTreeNodes, xToLeft, ref sbNodes, ref sbLines, ref hadDrawLines, childDepth);
            }
        }

        /// <summary>
        /// 构建其它未绘制的连线
        /// </summary>
        private void BuildOtherLines(Dictionary<int, FlowTreeNode> allTreeNodes, int xToLeft,
            ref StringBuilder sbLines, List<LineElement> hadDrawLines)
        {
            // Writes the lines the tree walks did not draw, such as a line from a child back to an
            // ancestor or a line between two siblings. A line from a node to itself is never
            // drawn. A line with an end the layout did not place is dropped.
            foreach (var line in Lines)
            {
                // List.Contains is a linear scan, so this pass grows with the product of the line
                // count and the number of drawn lines.
                if (!hadDrawLines.Contains(line) && line.SourceNodeId != line.TargetNodeId)
                {
                    FlowTreeNode childNode = null;
                    FlowTreeNode parentNode = null;
                    // The source is treated as the parent and the target as the child; this fixes
                    // the arrow direction and the anchor sides chosen in CalcLinePoint.
                    if (allTreeNodes.TryGetValue(line.SourceNodeId, out parentNode)
                        && allTreeNodes.TryGetValue(line.TargetNodeId, out childNode))
                    {
                        OutputLineXML(allTreeNodes, line, parentNode, childNode, xToLeft, ref sbLines, ref hadDrawLines);
                    }
                }
            }
        }

        /// <summary>
        /// 生成连线的XML
        /// </summary>
        private void OutputLineXML(Dictionary<int, FlowTreeNode> allTreeNodes, LineElement line, FlowTreeNode parentNode, FlowTreeNode childNode, int xToLeft,
            ref StringBuilder sbLines, ref List<LineElement> hadDrawLines)
        {
            // Turns one model line into a Link element between two placed nodes. Note the
            // positional out arguments: CalcLinePoint's absolute coordinates (its beginXY and
            // endXY) land in beginPointStr and endPointStr. Its anchor offsets such as "100, 50"
            // land in beginXYStr and endXYStr, which fill OriginRelative and DestinationRelative.
            int lineId = line.LineId;
            string beginPointStr;
            string beginSecPointStr;
            int beginPointIndex = 1;
            int endPointIndex = 3;
            string beginXYStr;
            string endXYStr;
            string endPointStr;
            string endSecPointStr;
            CalcLinePoint(parentNode, childNode, xToLeft, out beginPointStr, out beginXYStr,
                out beginPointIndex, out endPointStr,
                out endXYStr, out endPointIndex, out beginSecPointStr, out endSecPointStr);
            // A detour coordinate is spliced into the begin text with a closing and an opening
            // Point tag, so the template's two Point elements become begin, detour, then end. For
            // example, "270, 130" with detour "250, 130" gives <Point>270, 130</Point><Point>250,
            // 130</Point>.
            if (!string.IsNullOrWhiteSpace(beginSecPointStr))
            {
                beginPointStr = $"{beginPointStr}</Point><Point>{beginSecPointStr}";
            }
            // The end detour goes before the end point, so a line with both detours has four
            // points: begin, begin detour, end detour, end.
            if (!string.IsNullOrWhiteSpace(endSecPointStr))
            {
                endPointStr = $"{endSecPointStr}</Point><Point>{endPointStr}";
            }
            // {0}, the link Id and ZIndex, starts at the number of placed nodes and grows by one
            // per drawn link, so links never reuse the node Seqs 0 to Count - 1; fifteen nodes
            // give links 15, 16 and so on. {1}-{4} are the origin and destination Seq and class,
            // {5} and {6} the route points, {7} the model LineId, and {8}-{11} the anchor offsets
            // and indexes.
            sbLines.AppendLine().AppendFormat(XML_Line, allTreeNodes.Count + hadDrawLines.Count,
                parentNode.Seq, parentNode.Seq == 0 ? "bf:EntryNode" : "bf:Node",
                childNode.Seq, childNode.Seq == 0 ? "bf:EntryNode" : "bf:Node", beginPointStr, endPointStr,
                lineId, beginXYStr, beginPointIndex, endXYStr, endPointIndex);
            // Recording the line keeps BuildOtherLines from writing a tree edge a second time, and
            // it advances the next link Id.
            hadDrawLines.Add(line);
        }

        /// <summary>
        /// 计算连线的两个点坐标
        /// </summary>
        private void CalcLinePoint(FlowTreeNode parentNode, FlowTreeNode childNode, int xToLeft, out string beginXY, out string beginPoint, out int beginPointIndex, 
            out string endXY, out string endPoint, out int endPointIndex, out string beginSecXY, out string endSecXY)
        {
            //left, top, right, bottom
            beginSecXY = "";
            // Picks anchor sides for a line. Equal X goes to CalcLinePointSameX and equal Y to
            // CalcLinePointSameY. Otherwise the line runs at mid-height from the parent's side
            // that faces the child to the child's opposite side, with no detour. Anchor indexes 0
            // to 3 are the top, right, bottom and left points of the templates' AnchorPattern, and
            // each offset string is that point in its 0 to 100 units.
            endSecXY = "";
            decimal beginX = 0;
            decimal beginY = 0;
            decimal endX = 0;
            decimal endY = 0;

            if (parentNode.X == childNode.X)
            {
                CalcLinePointSameX(parentNode, childNode, xToLeft, out beginXY, out beginPoint, out beginPointIndex, out endXY, out endPoint, out endPointIndex,
                    out beginSecXY, out endSecXY);
                return;
            }
            if (parentNode.Y == childNode.Y)
            {
                CalcLinePointSameY(parentNode, childNode, xToLeft, out beginXY, out beginPoint, out beginPointIndex, out endXY, out endPoint, out endPointIndex,
                    out beginSecXY, out endSecXY);
                return;
            }
            // Example: with xToLeft 20, a parent at X 20, Y 100 and a child at X 270, Y 200, both
            // 150 wide and 60 high, the line begins at 190, 130 on the parent's right edge and
            // ends at 290, 230 on the child's left edge.
            if (parentNode.X < childNode.X)
            {
                beginPoint = "100, 50";
                beginPointIndex = 1;
                endPoint = "0, 50";
                endPointIndex = 3;
                beginX = parentNode.X + parentNode.Width + xToLeft;
                beginY = parentNode.Y + parentNode.Height / 2;
                endX = childNode.X + xToLeft;
                endY = childNode.Y + childNode.Height / 2;
            }
            else
            {
                // Tree edges always run from one column to the next column on the right, so only
                // lines written by BuildOtherLines reach this branch, leaving the parent's left
                // edge and entering the child's right edge.
                beginPoint = "0, 50";
                beginPointIndex = 3;
                endPoint = "100, 50";
                endPointIndex = 1;
                beginX = parentNode.X + xToLeft;
                beginY = parentNode.Y + parentNode.Height / 2;
                endX = childNode.X + childNode.Width + xToLeft;
                endY = childNode.Y + childNode.Height / 2;
            }
            beginXY = $"{beginX}, {beginY}";
            endXY = $"{endX}, {endY}";
        }

        /// <summary>
        /// 计算连线的两个点坐标(X轴相等的情况)
        /// </summary>
        private void CalcLinePointSameX(FlowTreeNode parentNode, FlowTreeNode childNode, int xToLeft, out string beginXY, out string beginPoint, out int beginPointIndex,
            out string endXY, out string endPoint, out int endPointIndex, out string beginSecXY, out string endSecXY)
        {
            //left, top, right, bottom
            beginSecXY = "";
            // Handles a line within one column. When the rows are at most 100 apart, the line runs
            // straight down or up between the facing bottom and top edges at the node centres.
            // When the rows are farther apart, both ends use the same side and a point 20 units
            // out: the left side when the parent is higher, the right side when it is lower.
            endSecXY = "";
            decimal beginX = 0;
            decimal beginY = 0;
            decimal endX = 0;
            decimal endY = 0;

            // Example: a parent at Y 100 and a child at Y 200, both 60 high, are 100 apart, so the
            // line runs from the parent's bottom at Y 160 to the child's top at Y 200.
            if ((Math.Abs(parentNode.Y - childNode.Y) <= 100))
            {
                beginX = parentNode.X + xToLeft + parentNode.Width / 2;
                endX = childNode.X + xToLeft + childNode.Width / 2;
                if (parentNode.Y < childNode.Y)
                {
                    beginPoint = "50, 100";
                    beginPointIndex = 2;
                    endPoint = "50,0";
                    endPointIndex = 0;
                    beginY = parentNode.Y + parentNode.Height;
                    endY = childNode.Y;
                }
                else
                {
                    beginPoint = "50, 0";
                    beginPointIndex = 0;
                    endPoint = "50, 100";
                    endPointIndex = 2;
                    beginY = parentNode.Y;
                    endY = childNode.Y + childNode.Height;
                }
            }
            else
            {
                // Example: a parent at Y 100 and a child at Y 400, drawn at X 270 and 60 high,
                // give the points 270, 130, then 250, 130, then 250, 430, then 270, 430, looping
                // round the left of the column.
                if (parentNode.Y < childNode.Y)
                {
                    beginX = parentNode.X + xToLeft;
                    beginY = parentNode.Y + parentNode.Height / 2;
                    endX = childNode.X + xToLeft;
                    endY = childNode.Y + childNode.Height / 2;

                    beginPoint = "0, 50";
                    beginPointIndex = 3;
                    endPoint = "0, 50";
                    endPointIndex = 3;
                    beginSecXY = $"{beginX - 20}, {beginY}";
                    endSecXY = $"{endX - 20}, {endY}";
                }
                else
                {
                    // Mirror case: a parent below the child loops round the right edges, 20 units
                    // out.
                    beginX = parentNode.X + xToLeft + parentNode.Width;
                    beginY = parentNode.Y + parentNode.Height / 2;
                    endX = childNode.X + xToLeft + childNode.Width;
                    endY = childNode.Y + childNode.Height / 2;

                    beginPoint = "100, 50";
                    beginPointIndex = 1;
                    endPoint = "100, 50";
                    endPointIndex = 1;
                    beginSecXY = $"{beginX + 20}, {beginY}";
                    endSecXY = $"{endX + 20}, {endY}";
                }
            }
            beginXY = $"{beginX}, {beginY}";
            endXY = $"{endX}, {endY}";
        }

        /// <summary>
        /// 计算连线的两个点坐标(Y轴相等的情况)
        /// </summary>
        private void CalcLinePointSameY(FlowTreeNode parentNode, FlowTreeNode childNode, int xToLeft, out string beginXY, out string beginPoint, out int beginPointIndex,
            out string endXY, out string endPoint, out int endPointIndex, out string beginSecXY, out string endSecXY)
        {
            //left, top, right, bottom
            beginSecXY = "";
            // Handles a line within one row. Placed X values differ by multiples of 250, so a
            // left-to-right gap over 250 means at least one column lies between; such a line uses
            // both top edges with points 20 units above. An adjacent parent on the left gets a
            // straight line from its right edge to the child's left edge. A parent on the right
            // loops below, through both bottom edges.
            endSecXY = "";
            decimal beginX = 0;
            decimal beginY = 0;
            decimal endX = 0;
            decimal endY = 0;

            // Example: with xToLeft 20, a parent at X 20 and a child at X 520 on row Y 100, both
            // 150 wide, give the points 115, 100, then 115, 80, then 615, 80, then 615, 100.
            if ((parentNode.X < childNode.X) && (Math.Abs(parentNode.X - childNode.X) > 250))
            {
                beginX = parentNode.X + xToLeft + parentNode.Width / 2;
                beginY = parentNode.Y;
                endX = childNode.X + xToLeft + childNode.Width / 2;
                endY = childNode.Y;
                beginPoint = "50, 0";
                beginPointIndex = 0;
                endPoint = "50, 0";
                endPointIndex = 0;
                beginSecXY = $"{beginX}, {beginY - 20}";
                endSecXY = $"{endX}, {endY - 20}";
            }
            else
            {
                if (parentNode.X < childNode.X)
                {
                    beginPoint = "100, 50";
                    beginPointIndex = 1;
                    endPoint = "0, 50";
                    endPointIndex = 3;
                    beginX = parentNode.X + parentNode.Width + xToLeft;
                    beginY = parentNode.Y + parentNode.Height / 2;
                    endX = childNode.X + xToLeft;
                    endY = childNode.Y + childNode.Height / 2;
                }
                else
                {
                    // Equal X is handled before this method is called, so here the parent lies
                    // strictly to the right of the child.
                    beginX = parentNode.X + xToLeft + parentNode.Width / 2;
                    beginY = parentNode.Y + parentNode.Height;
                    endX = childNode.X + xToLeft + childNode.Width / 2;
                    endY = childNode.Y + childNode.Height;

                    beginPoint = "50, 100";
                    beginPointIndex = 2;
                    endPoint = "50, 100";
                    endPointIndex = 2;
                    beginSecXY = $"{beginX}, {beginY + 20}";
                    endSecXY = $"{endX}, {endY + 20}";
                }
            }
            beginXY = $"{beginX}, {beginY}";
            endXY = $"{endX}, {endY}";
        }

        // 信息构建树
        private FlowTreeNode BuildFlowTree(ref Dictionary<int, FlowTreeNode> allTreeNodes, ref int xToLeft)
        {
            // An empty model has no entry node to lay out, so it fails here with a validation
            // exception before any XML is written.
            if (Nodes.Count == 0)
            {
                throw new KDExceptionValidate("", ResManager.LoadKDString("构建自由流程图失败", "002024030024748", SubSystemType.BOS), ResManager.LoadKDString("流程图没有入口节点！", "002024030024765", SubSystemType.BOS));
            }
            // The root defaults to the first node in Nodes. A non-blank FocusFormId that matches a
            // node replaces it with the first match; a FocusFormId with no match keeps the
            // default.
            var frontNode = Nodes[0];
            if (!string.IsNullOrWhiteSpace(FocusFormId))
            {
                List<NodeElement> focusNodes = null;
                if (TryGetNode(FocusFormId, out focusNodes))
                {
                    frontNode = focusNodes[0];
                }
            }

            // The root gets Seq 0 and the fixed position X 20, Y 100; every other position is this
            // one moved by 250 per column and 100 per row.
            var rootNode = new FlowTreeNode(frontNode, 0);
            rootNode.X = 20;
            rootNode.Y = 100;
            // Registering the root before either walk stops both walks from placing it again when
            // a line leads back to it.
            allTreeNodes[rootNode.Node.NodeId] = rootNode;
            // seq is shared by both walks, so descendants get Seq 1 upward in depth-first order,
            // and ancestors continue after the last descendant.
            int seq = 1;
            int y = rootNode.Y;
            AddChildTreeNodes(rootNode, ref allTreeNodes, ref seq, ref y, 0);
            // Resetting y starts the ancestor branch on the root's row, not below the last
            // descendant row. Ancestors and descendants occupy different columns, so the same rows
            // can be reused.
            y = rootNode.Y;
            AddParentTreeNodes(rootNode, ref allTreeNodes, ref seq, ref xToLeft, ref y, 0);
            return rootNode;
        }

        /// <summary>
        /// 往树里递归添加父节点分枝
        /// </summary>
        private void AddParentTreeNodes(FlowTreeNode childNode, ref Dictionary<int, FlowTreeNode> allTreeNodes, ref int seq, ref int xToLeft, ref int y, int parentDepth = 0)
        {
            // Places each node that has a line into childNode one column to the left, at X minus
            // 250. Nodes already in the tree are skipped, so a node reached as a descendant or
            // through another ancestor keeps its first position. Unlike the child walk, this walk
            // has no NodeId ordering rule.
            var previousNodes = GetSourceLinkToMe(childNode.Node.NodeId);
            int i = 1;
            foreach (var parent in previousNodes)
            {
                if (!allTreeNodes.Keys.Contains(parent.NodeId))
                {
                    var parentNode = new FlowTreeNode(parent, seq);
                    seq++;
                    parentNode.X = childNode.X - 250;
                    // xToLeft keeps the X of largest magnitude seen. Ancestor columns go 20 - 250
                    // = -230, then -480, so it ends up holding the leftmost column.
                    if (Math.Abs(parentNode.X) > Math.Abs(xToLeft))
                    {
                        xToLeft = parentNode.X;
                    }
                    // Each parent starts on the current y. Its own ancestors are placed before its
                    // next sibling and may push y down, so that sibling lands below them.
                    parentNode.Y = y;
                    childNode.ParentNodes.Add(parentNode);
                    allTreeNodes.Add(parent.NodeId, parentNode);

                    //构建父节点的父节点                
                    int childDepth = parentDepth;
                    RecursionLimitUtils.Run(ref childDepth, 200, "FreeFlowElement->AddParentTreeNodes");
                    AddParentTreeNodes(parentNode, ref allTreeNodes, ref seq, ref xToLeft, ref y, childDepth);

                    // i counts placed parents only. y moves down 100 after a placed parent while i
                    // is below previousNodes.Count. For example, with three sources of which only
                    // the first two are placed, y advances after both.
                    if (i < previousNodes.Count)
                    {
                        y += 100;
                    }
                    i += 1;
                }
            }
        }

        /// <summary>
        /// 往树里递归添加子节点分枝
        /// </summary>
        private void AddChildTreeNodes(FlowTreeNode parentNode, ref Dictionary<int, FlowTreeNode> allTreeNodes, ref int seq, ref int y, int parentDepth = 0)
        {
            // Places descendants depth first. Each target of a line from parentNode goes one
            // column right, at X plus 250, on the current row, and its subtree is placed before
            // the next sibling. y is shared by reference, so it returns below the deepest row the
            // subtree used.
            var nextNodes = GetTargetLinkFromMe(parentNode.Node.NodeId);
            int i = 1;
            foreach (var child in nextNodes)
            {
                /*去掉当前节点指向自己节点的， 比如当前节点2 *上 指向节点2， 这样会导致构建节点分支时形成死循环*/
                if (!allTreeNodes.Keys.Contains(child.NodeId) && child.NodeId >= parentNode.Node.NodeId)
                {
                    // A target is placed only if it is not yet in the tree and its NodeId is not
                    // below the parent's. A line to a lower-numbered node is therefore not a tree
                    // edge: if that node is placed elsewhere, BuildOtherLines writes the line, and
                    // otherwise the line is left out.
                    var childNode = new FlowTreeNode(child, seq);
                    seq++;
                    childNode.X = parentNode.X + 250;
                    childNode.Y = y;
                    parentNode.Children.Add(childNode);
                    allTreeNodes.Add(child.NodeId, childNode);

                    //构建子节点的子节点                
                    int childDepth = parentDepth;
                    RecursionLimitUtils.Run(ref childDepth, 200, "FreeFlowElement->AddChildTreeNodes");
                    AddChildTreeNodes(childNode, ref allTreeNodes, ref seq, ref y, childDepth);
                    // Example: node A has targets B and C on row 100. B is placed on row 100 and
                    // its two children use rows 100 and 200, so y is 200 on return. This check
                    // then moves y to 300, and C lands on row 300.
                    if (i < nextNodes.Count)
                    {
                        y += 100;
                    }
                    i += 1;
                }
            }
        }

        /// <summary>
        /// Escapes display names before they go into ItemName, so characters such as &lt; and &amp;
        /// in a name do not break the generated markup. Null, empty and whitespace-only names are
        /// returned unchanged.
        /// </summary>
        private string HtmlEncode(string str)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(str))
            {
                return str;
            }
            return WebUtility.HtmlEncode(str);
        }
        #endregion
    }
}
