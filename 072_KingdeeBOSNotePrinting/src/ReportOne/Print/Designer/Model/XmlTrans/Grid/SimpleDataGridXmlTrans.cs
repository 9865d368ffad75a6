/*
 * Converts a SimpleDataGrid to and from XML, handling its Col, TR and TD elements plus merge
 * blocks and groups. On load, every column is added before any row. This matters because cells are
 * then fetched from each row by index. Groups are read before the rows are built, and merge blocks
 * are read only after all rows and cells exist. On save, columns and rows are written in order
 * while the MergeBlocksSaver and GroupsSaver collect data cell by cell. Their output is appended
 * after the last TR. The _styleCache maps divide-line styles to ids on save and back to styles on
 * load. Nested objects inside a cell go through _r1Reader and _r1Writer.
 */
using System.Xml;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans.Grid
{
    /// <summary>
    /// 描述：简单资料网格读写XML,处理Row,Column,Cell的信息
    /// </summary>
    public class SimpleDataGridXmlTrans : AbstractR1PrintXmlTrans
    {
        /// <summary>
        /// 构造对象,指定工厂
        /// </summary>
        public SimpleDataGridXmlTrans(IAnObjectFactory factory)
            : base(factory)
        {

        }

        /// <summary>
        /// 是否匹配指定的XML
        /// </summary>
        /// <param name="node">指定的Xml元素</param>
        /// <returns></returns>
        protected override bool isMatch(XmlElement node)
        {
            // Unlike the other converters, this match is case-sensitive.
            return "SimpleDataGrid" == node.Name;
        }

        /// <summary>
        /// 从XML生成对象
        /// </summary>
        /// <param name="node">XML节点</param>
        /// <returns>对象</returns>
        protected override IReportObject fromXml(XmlElement node)
        {
            SimpleDataGrid grid = new SimpleDataGrid();
            loadObjectCommon(node, grid);

            // Every child node is cast to XmlElement, so a comment or text node directly under the
            // grid throws InvalidCastException.
            foreach (var item in node.ChildNodes)
            {
                XmlElement n = (XmlElement)item;
                if (n.Name == "Col")
                {
                    loadColumn(n, grid);
                }
            }
  
            // The groups loader reads the grid's group data once and is then passed to each row
            // load.
            var groupsLoader = new GridXmlTransUtil.GroupsLoader();
            groupsLoader.loadGroups(node);

            foreach (var item in node.ChildNodes)
            {
                XmlElement n2 = (XmlElement)item;
                if (n2.Name == "TR")
                {
                    loadRow(n2, grid, node, groupsLoader);
                }
            }

            // 加载合并块
            GridXmlTransUtil.MergeBlocksLoader.loadMergeBlock(node, grid);

            return grid;
        }

        /// <summary>
        /// 加载列信息
        /// </summary>
        private void loadColumn(XmlElement nodeCol, AbstractGrid grid)
        {
            var col = grid.addColumn();
            loadElementCommon(nodeCol, col);
            // The column width comes from the "width" attribute that saveColumn writes.
            col.setWidthLom(getIntAttr(nodeCol, "width"));
        }
 
        /// <summary>
        /// 增加行
        /// </summary>
        private void loadRow(XmlElement nodeRow, SimpleDataGrid grid, XmlElement nodeGrid, GridXmlTransUtil.GroupsLoader groupsLoader)
        {
            // Every TR needs a type attribute; a missing one throws NullReferenceException. Only
            // "detail" (exact case) makes a detail row, and any other value, such as "normal",
            // makes a plain row.
            string type = (nodeRow.Attributes["type"]).Value;

            AbstractRow row;
            string autoAdjustHeight;
            if ("detail" == type)
            {
                // Rows made with addRow(2) are later cast to SimpleDataGridDetailRow, so this call
                // must keep returning that type.
                row = grid.addRow(2);

                if (nodeRow.Attributes["repeatTimes"] != null)
                {
                    // int.Parse throws on non-numeric text. autoAdjustRows is only honoured when
                    // repeatTimes is non-empty, which matches saveRow writing it only when
                    // repeatTimes is above 0.
                    autoAdjustHeight = nodeRow.Attributes["repeatTimes"].Value;
                    if (!string.IsNullOrEmpty(autoAdjustHeight))
                    {
                        ((SimpleDataGridDetailRow)row).setRepeatTimes(int.Parse(autoAdjustHeight));

                        if (nodeRow.Attributes["autoAdjustRows"] != null && nodeRow.Attributes["autoAdjustRows"].Value == "true")
                        {
                            ((SimpleDataGridDetailRow)row).IsAutoAdjustRows = true;
                        }
                    }
                }
                // Auto height clears the fixed-height flag. pictureNotAdjustHeight is only read
                // inside this branch, matching saveRow, which writes it only for rows without a
                // fixed height.
                if (nodeRow.Attributes["autoAdjustHeight"] != null && "true" == nodeRow.Attributes["autoAdjustHeight"].Value)
                {
                    row.setFixedHeight(false);

                    // 明细为图片时，不自动调整行高
                    if (nodeRow.Attributes["pictureNotAdjustHeight"] != null && "true" == nodeRow.Attributes["pictureNotAdjustHeight"].Value)
                    {
                        row.PictureNotAdjustHeight = true;
                    }
                }
            }
            else
            {
                // Plain rows ignore repeat and auto-height attributes even if present.
                row = grid.addRow(1);
            }

            loadElementCommon(nodeRow, row);
            row.setHeightLom(getIntAttr(nodeRow, "height"));

            // The cell index is the child's position in the TR, not a count of TD elements. For
            // example, with children TD, TD, the first TD loads into cell 0 and the second into
            // cell 1. The TDs must therefore appear in cell order with no other element before
            // them.
            for (int i = 0, len = nodeRow.ChildNodes.Count; i < len; i++)
            {
                XmlElement nodeCell = (XmlElement)nodeRow.ChildNodes[i];
                if (nodeCell.Name == "TD")
                {
                    SimpleDataGridCell cell = (SimpleDataGridCell)row.getCell(i);
                    loadCell(nodeCell, grid, cell);
                }
            }

        }

        /// <summary>
        /// 加载单元格
        /// </summary>
        private void loadCell(XmlElement nodeCell, SimpleDataGrid grid, SimpleDataGridCell cell)
        {
            loadElementCommon(nodeCell, cell);

            // GridXmlTransUtil.loadCellValue reads the cell value that saveCellValue wrote.
            GridXmlTransUtil.loadCellValue(nodeCell, cell);

            if (nodeCell.Attributes["divideChar"] != null)
            {
                if (!string.IsNullOrEmpty((nodeCell.Attributes["divideChar"]).Value))
                {
                    // int.Parse throws on non-numeric text. saveCell writes divideChar only when
                    // it is above 0.
                    cell.setDivideCharNums(int.Parse((nodeCell.Attributes["divideChar"]).Value));
                }
            }

            //分行线
            if (nodeCell.Attributes["showDivideLine"] != null)
            {
                if (!string.IsNullOrEmpty(nodeCell.Attributes["showDivideLine"].Value))
                {
                    DivideModel divide = new DivideModel();

                    // bool.Parse accepts "true"/"false" in any case and throws on anything else.
                    // saveCell writes the lowercase form.
                    divide.IsShowLine = bool.Parse(nodeCell.Attributes["showDivideLine"].Value);

                    if (nodeCell.Attributes["divideLineId"] != null && !string.IsNullOrEmpty(nodeCell.Attributes["divideLineId"].Value))
                    {
                        // The id must be one that _styleCache produced during save; the cache
                        // turns it back into the line style.
                        var ssa = this._styleCache.GetStyle(nodeCell.Attributes["divideLineId"].Value);
                        divide.UpDataDivideLine(ssa);
                    }

                    cell.setDivideModel(divide);
                }
            }

            //加载一格中的其它元素
            _r1Reader.LoadContainer(_r1Reader, nodeCell, grid, cell);
        }

        /// <summary>
        /// 加载对象位置
        /// </summary>
        protected override void loadObjectLocation(XmlElement nodeRo, IReportObject ro)
        {
            // This override adds nothing; it passes straight to the base class.
            base.loadObjectLocation(nodeRo, ro);
        }

        /// <summary>
        /// 是否匹配指定的对象
        /// </summary>
        /// <param name="ro">指定的对象</param>
        /// <returns></returns>
        protected override bool isMatch(IReportObject ro)
        {
            return ro is SimpleDataGrid;
        }

        /// <summary>
        /// 保存对象到XML
        /// </summary>
        /// <param name="ro">对象</param>
        /// <returns>XML</returns>
        protected override XmlElement toXml(IReportObject ro, XmlElement xml)
        {
            XmlElement node = xml.OwnerDocument.CreateElement("SimpleDataGrid");
            this.saveObjectCommon(ro, node);
            SimpleDataGrid grid = (SimpleDataGrid)ro;
            // Columns are written first so that, on load, they exist before any row asks for its
            // cells.
            for (int i = 0, size = grid.getColumnsCount(); i < size; i++)
            {
                node.AppendChild(saveColumn(grid.getColumn(i), node));
            }

            // 保存网格的合并块，处理合并两行的情况
            var mergeBlocksSaver = new GridXmlTransUtil.MergeBlocksSaver();
            var groupsSaver = new GridXmlTransUtil.GroupsSaver();

            for (int j = 0, size = grid.getRowsCount(); j < size; j++)
            {
                // While rows are saved, each cell reports its merge block to mergeBlocksSaver, so
                // the savers must be created before this loop and flushed after it.
                node.AppendChild(saveRow(grid.getRow(j), grid, mergeBlocksSaver, groupsSaver, node));
            }

            // Merge blocks and groups are appended after all TR elements, once every row has been
            // visited.
            mergeBlocksSaver.saveMergeBlocks(node);
            groupsSaver.saveGroups(node);
            return node;
        }

        /// <summary>
        ///保存列
        /// </summary>
        private XmlElement saveColumn(AbstractColumn column, XmlElement xml)
        {
            XmlElement node = xml.OwnerDocument.CreateElement("Col");
            setIntAttr(node, "width", column.getWidthLom());
            saveElementCommon(column, node);
            return node;
        }

        /// <summary>
        ///保存行
        /// </summary>
        private XmlElement saveRow(AbstractRow row, SimpleDataGrid grid, 
            GridXmlTransUtil.MergeBlocksSaver mergeBlocksSaver, GridXmlTransUtil.GroupsSaver groupsSaver, XmlElement xml)
        {
            XmlElement rowNode = xml.OwnerDocument.CreateElement("TR");
            setIntAttr(rowNode, "height", row.getHeightLom());
            // Any AbstractDetailRow is cast to SimpleDataGridDetailRow below, so only that detail
            // row type can be saved here.
            if (row is AbstractDetailRow)
            {
                XmlAttribute typeAttr = xml.OwnerDocument.CreateAttribute("type");
                typeAttr.Value = "detail";
                rowNode.Attributes.Append(typeAttr);

                int r = ((SimpleDataGridDetailRow)row).getRepeatTimes();
                // repeatTimes of 0 or less is omitted, and autoAdjustRows is only written
                // alongside a positive repeatTimes.
                if (r > 0)
                {
                    XmlAttribute rNode = xml.OwnerDocument.CreateAttribute("repeatTimes");
                    rNode.Value = r.ToString();
                    rowNode.Attributes.Append(rNode);
                    if (((SimpleDataGridDetailRow)row).IsAutoAdjustRows)
                    {
                        XmlAttribute autoAdjustRows = xml.OwnerDocument.CreateAttribute("autoAdjustRows");
                        autoAdjustRows.Value = "true";
                        rowNode.Attributes.Append(autoAdjustRows);
                    }
                }
                
                // 行可以自动调整高度的情况
                if (!row.isFixedHeight())
                {
                    XmlAttribute autoAdjustNode = xml.OwnerDocument.CreateAttribute("autoAdjustHeight");
                    autoAdjustNode.Value = "true";
                    rowNode.Attributes.Append(autoAdjustNode);

                    // 明细为图片时，不自动调整行高属性
                    if (row.PictureNotAdjustHeight)
                    {
                        XmlAttribute pictureNode = xml.OwnerDocument.CreateAttribute("pictureNotAdjustHeight");
                        pictureNode.Value = "true";
                        rowNode.Attributes.Append(pictureNode);
                    }
                }
            }
            else
            {
                // 普通行
                XmlAttribute typeAttr = xml.OwnerDocument.CreateAttribute("type");
                // "normal" is written for plain rows. loadRow only distinguishes "detail", so any
                // non-detail type loads as a plain row.
                typeAttr.Value = "normal";
                rowNode.Attributes.Append(typeAttr);
            }

            // 存储行的样式
            saveElementCommon(row, rowNode);

            int size = row.getCellCount();
            for (int i = 0; i < size; i++)
            {
                SimpleDataGridCell cell = (SimpleDataGridCell)row.getCell(i);
                // Every cell is written in index order, which keeps TD positions aligned with
                // loadRow's index-based lookup.
                rowNode.AppendChild(saveCell(grid, cell, rowNode));

                // 保存网格的合并块
                mergeBlocksSaver.storeMergeBlock(grid, cell, rowNode);
            }
            return rowNode;
        }

        /// <summary>
        /// 保存cell
        /// </summary>
        private XmlElement saveCell(SimpleDataGrid grid, SimpleDataGridCell cell, XmlElement xml)
        {
            XmlElement node = xml.OwnerDocument.CreateElement("TD");
            saveElementCommon(cell, node);
            GridXmlTransUtil.saveCellValue(cell, node);
            // Divide-line settings are saved only when divideChar is above 0. A cell with a divide
            // model but no divide count keeps no line on reload.
            if (cell.GetDivideCharNums() > 0)
            {
                XmlAttribute typeAttr = xml.OwnerDocument.CreateAttribute("divideChar");
                typeAttr.Value = cell.GetDivideCharNums().ToString();
                node.Attributes.Append(typeAttr);

                if (cell.getDivideModel() != null)
                {
                    node.SetAttribute("showDivideLine", cell.getDivideModel().IsShowLine.ToString().ToLowerInvariant());
                    // The line style is stored in the shared style cache and only its id goes into
                    // the TD.
                    var divideLineId = this._styleCache.cacheStyle(cell.getDivideModel().getSSA());
                    node.SetAttribute("divideLineId", divideLineId);
                }

            }
            // Nested objects are written only when the cell has children, so cells without any
            // stay as plain TD elements.
            if (cell.getChildrenCount() > 0)
            {
                // 保存一格中的其它元素
                _r1Writer.saveContainer(_r1Writer, cell, node);
            }
            return node;
        }

        /// <summary>
        /// 保存对象的位置
        /// </summary>
        protected override void saveObjectLocation(IReportObject ro, XmlElement node)
        {
            // Like loadObjectLocation, this just defers to the base class.
            base.saveObjectLocation(ro, node);
        }
    }
}
