/*
 * Converts a layout grid between its XML form and its object model. Reading adds columns from Col
 * elements, then one row per TR with its TD cells, then merge blocks. Writing emits Col elements,
 * then TR elements, and finally the merge blocks collected while the rows were written. Compared
 * with the data-grid translator, it has one row kind, no groups, no column type and no divide-line
 * model. It also stores its position directly as x and y attributes. Nested cell contents go
 * through the shared reader and writer.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans.Grid
{
    using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
    using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
    using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
    using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
    using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;
    using System.Xml;

    /// <summary>
    /// The two isMatch overloads tie this translator to PrintLayoutGrid elements and to LayoutGrid
    /// objects.
    /// </summary>
    public class PrintLayoutGridXmlTrans : AbstractR1PrintXmlTrans
    {
        public PrintLayoutGridXmlTrans(IAnObjectFactory factory) : base(factory)
        {
        }

        protected override bool isMatch(XmlElement node)
        {
            return ("PrintLayoutGrid" == node.Name);
        }

        protected override IReportObject fromXml(XmlElement node)
        {
            LayoutGrid grid = new LayoutGrid();
            loadObjectCommon(node, grid);
            // Columns are added first, in document order. Each child is cast to XmlElement, so
            // only elements are expected under the grid node.
            foreach (XmlElement element in node.ChildNodes)
            {
                if (element.Name == "Col")
                {
                    loadColumn(element, grid);
                }
            }
            foreach (XmlElement element2 in node.ChildNodes)
            {
                if (element2.Name == "TR")
                {
                    this.loadRow(element2, grid, node);
                }
            }
            // Merge blocks are applied once every row and cell exists.
            GridXmlTransUtil.MergeBlocksLoader.loadMergeBlock(node, grid);
            return grid;
        }

        /// <summary>
        /// Fills a cell with common settings, then its value, then divideChar. An absent or empty
        /// divideChar is skipped, and a non-numeric one makes int.Parse throw. Nested objects are
        /// loaded last.
        /// </summary>
        private void loadCell(XmlElement nodeCell, LayoutGrid grid, LayoutGridCell cell)
        {
            this.loadElementCommon(nodeCell, cell);
            GridXmlTransUtil.loadCellValue(nodeCell, cell);
            if (nodeCell.Attributes["divideChar"] != null)
            {
                string str = nodeCell.Attributes["divideChar"].Value;
                if (!string.IsNullOrEmpty(str))
                {
                    cell.setDivideCharNums(int.Parse(str));
                }
            }
            this._r1Reader.LoadContainer(this._r1Reader, nodeCell, grid, cell);
        }

        private void loadColumn(XmlElement nodeCol, AbstractGrid grid)
        {
            Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractColumn column = grid.addColumn();
            this.loadElementCommon(nodeCol, column);
            column.setWidthLom(Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans.AbstractObjectXmlTrans.getIntAttr(nodeCol, "width"));
        }

        protected override bool isMatch(IReportObject ro)
        {
            return (((IReportObject) ro) is LayoutGrid);
        }

        /// <summary>
        /// Both x and y must be present and numeric: a missing attribute fails when Value is read,
        /// and non-numeric text makes int.Parse throw. saveObjectLocation writes the same two
        /// attributes.
        /// </summary>
        protected override void loadObjectLocation(XmlElement nodeRo, IReportObject ro)
        {
            ro.setXLom(int.Parse(nodeRo.Attributes["x"].Value));
            ro.setYLom(int.Parse(nodeRo.Attributes["y"].Value));
        }

        private void loadRow(XmlElement nodeRow, LayoutGrid grid, XmlElement nodeGrid)
        {
            // Every TR becomes a row through addRow(1), and no type attribute is consulted.
            AbstractRow row = grid.addRow(1);
            this.loadElementCommon(nodeRow, row);
            row.setHeightLom(Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans.AbstractObjectXmlTrans.getIntAttr(nodeRow, "height"));
            if ((nodeRow.Attributes["autoAdjustHeight"] != null) && ("true" == nodeRow.Attributes["autoAdjustHeight"].Value))
            {
                row.setFixedHeight(false);
                // pictureNotAdjustHeight counts only when autoAdjustHeight is true, which mirrors
                // saveRow.
                if ((nodeRow.Attributes["pictureNotAdjustHeight"] != null) && ("true" == nodeRow.Attributes["pictureNotAdjustHeight"].Value))
                {
                    row.PictureNotAdjustHeight = true;
                }
            }
            // Only the exact text true sets everyPageShow or isTextAdjustHeight, matching the
            // literal true that saveRow writes.
            if ((nodeRow.Attributes["everyPageShow"] != null) && ("true" == nodeRow.Attributes["everyPageShow"].Value))
            {
                row.setEveryPageShow(true);
            }
            if ((nodeRow.Attributes["isTextAdjustHeight"] != null) && ("true" == nodeRow.Attributes["isTextAdjustHeight"].Value))
            {
                row.IsTextAdjustHeight = true;
            }
            // The cell index is the child position, so a TD at position N fills cell N. TD
            // elements are expected in column order with no other nodes between them.
            int num = 0;
            int count = nodeRow.ChildNodes.Count;
            while (num < count)
            {
                XmlElement element = (XmlElement) nodeRow.ChildNodes[num];
                if (element.Name == "TD")
                {
                    LayoutGridCell cell = (LayoutGridCell) row.getCell(num);
                    this.loadCell(element, grid, cell);
                }
                num++;
            }
        }

        protected override XmlElement toXml(IReportObject ro, XmlElement xml)
        {
            // Output order is all Col elements, then all TR elements, then the merge blocks the
            // saver collected across every row.
            XmlElement node = xml.OwnerDocument.CreateElement("PrintLayoutGrid");
            this.saveObjectCommon(ro, node);
            LayoutGrid grid = (LayoutGrid) ro;
            int num = 0;
            int columnsCount = grid.getColumnsCount();
            while (num < columnsCount)
            {
                node.AppendChild(this.saveColumn(grid.getColumn(num), node));
                num++;
            }
            GridXmlTransUtil.MergeBlocksSaver mergeBlocksSaver = new GridXmlTransUtil.MergeBlocksSaver();
            int index = 0;
            columnsCount = grid.getRowsCount();
            while (index < columnsCount)
            {
                node.AppendChild(this.saveRow(grid.getRow(index), grid, mergeBlocksSaver, node));
                index++;
            }
            mergeBlocksSaver.saveMergeBlocks(node);
            return node;
        }

        protected override void saveObjectLocation(IReportObject ro, XmlElement node)
        {
            // x and y are written here in place of the base location handling, and
            // loadObjectLocation reads them back with int.Parse.
            Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans.AbstractObjectXmlTrans.setIntAttr(node, "x", ro.getXLom());
            Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans.AbstractObjectXmlTrans.setIntAttr(node, "y", ro.getYLom());
        }

        /// <summary>
        /// Beyond the common settings and value, only divideChar is written, and only when the
        /// count is above zero. Nested objects are written only when the cell has children.
        /// </summary>
        private System.Xml.XmlElement saveCell(LayoutGridCell cell, LayoutGrid grid, System.Xml.XmlElement xml)
        {
            System.Xml.XmlElement element = xml.OwnerDocument.CreateElement("TD");
            saveElementCommon(cell, element);
            GridXmlTransUtil.saveCellValue(cell, element);
            if (cell.GetDivideCharNums() > 0)
            {
                System.Xml.XmlAttribute node = xml.OwnerDocument.CreateAttribute("divideChar");
                node.Value = cell.GetDivideCharNums().ToString();
                element.Attributes.Append(node);
            }
            if (cell.getChildrenCount() > 0)
            {
                _r1Writer.saveContainer(_r1Writer, cell, element);
            }
            return element;
        }

        private XmlElement saveColumn(AbstractColumn column, XmlElement xml)
        {
            XmlElement node = xml.OwnerDocument.CreateElement("Col");
            Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans.AbstractObjectXmlTrans.setIntAttr(node, "width", column.getWidthLom());
            this.saveElementCommon(column, node);
            return node;
        }

        /// <summary>
        /// Only true flags are written, and pictureNotAdjustHeight only inside the auto-adjust
        /// branch. loadRow treats every missing attribute as false, so it reads back the same row
        /// state.
        /// </summary>
        private XmlElement saveRow(AbstractRow row, LayoutGrid grid, GridXmlTransUtil.MergeBlocksSaver mergeBlocksSaver, XmlElement xml)
        {
            XmlElement element = xml.OwnerDocument.CreateElement("TR");
            Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans.AbstractObjectXmlTrans.setIntAttr(element, "height", row.getHeightLom());
            this.saveElementCommon(row, element);
            if (!row.isFixedHeight())
            {
                XmlAttribute node = xml.OwnerDocument.CreateAttribute("autoAdjustHeight");
                node.Value = "true";
                element.Attributes.Append(node);
                if (row.PictureNotAdjustHeight)
                {
                    XmlAttribute attribute2 = xml.OwnerDocument.CreateAttribute("pictureNotAdjustHeight");
                    attribute2.Value = "true";
                    element.Attributes.Append(attribute2);
                }
            }
            if (row.isEveryPageShow())
            {
                XmlAttribute attribute3 = xml.OwnerDocument.CreateAttribute("everyPageShow");
                attribute3.Value = "true";
                element.Attributes.Append(attribute3);
            }
            if (row.IsTextAdjustHeight)
            {
                XmlAttribute attribute4 = xml.OwnerDocument.CreateAttribute("isTextAdjustHeight");
                attribute4.Value = "true";
                element.Attributes.Append(attribute4);
            }
            int num = 0;
            int cellCount = row.getCellCount();
            while (num < cellCount)
            {
                // Cells are written in index order, and each one is passed with its row element to
                // the merge-block saver.
                LayoutGridCell cell = (LayoutGridCell) row.getCell(num);
                element.AppendChild(this.saveCell(cell, grid, element));
                mergeBlocksSaver.storeMergeBlock(grid, cell, element);
                num++;
            }
            return element;
        }
    }
}
