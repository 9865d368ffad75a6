/*
 * Converts a printable data grid between its XML form and its object model, in both directions.
 * Reading builds the grid in a fixed order: common object settings, then Col elements as columns,
 * then the group definitions, then TR elements as rows with their TD cells, then merge blocks.
 * Writing mirrors this. Columns and rows are emitted as Col and TR children, while a merge-block
 * saver and a groups saver collect data row by row and cell by cell and write it out after the
 * last row. Nested cell contents go through the shared reader and writer. Divide-line styles are
 * stored as ids through the style cache, which both directions share.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans.Grid
{
    using Kingdee.BOS.NotePrinting.ZENTEDEX.Render.R1Print;
    using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
    using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
    using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
    using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
    using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
    using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
    using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
    using System;
    using System.Xml;

    /// <summary>
    /// The two isMatch overloads tie this translator to PrintDataGrid elements on the XML side and
    /// to DataGrid objects on the model side.
    /// </summary>
    public class PrintDataGridXmlTrans : AbstractR1PrintXmlTrans
    {
        /// <summary>
        /// Same text as the row attribute that loadRow and saveRow handle with a literal string.
        /// </summary>
        private const string XmlAttr_AdjustHeight = "autoAdjustHeight";

        public PrintDataGridXmlTrans(IAnObjectFactory factory) : base(factory)
        {
        }

        protected override bool isMatch(XmlElement node)
        {
            // Exact, case-sensitive comparison, so a differently cased element name is not claimed
            // here.
            return ("PrintDataGrid" == node.Name);
        }

        protected override IReportObject fromXml(XmlElement node)
        {
            DataGrid grid = new DataGrid();
            loadObjectCommon(node, grid);
            // Columns are added first, in document order, before any row is read. Each child node
            // is cast to XmlElement, so the grid node is expected to hold only elements.
            foreach (XmlElement element in node.ChildNodes)
            {
                if (element.Name == "Col")
                {
                    loadColumn(element, grid);
                }
            }
            // Group definitions are read from the grid node before any TR, because loadRow passes
            // this loader to supplyGroup for every group row.
            GridXmlTransUtil.GroupsLoader loader = new GridXmlTransUtil.GroupsLoader();
            loader.loadGroups(node);
            foreach (XmlElement rowNode in node.ChildNodes)
            {
                if (rowNode.Name == "TR")
                {
                    this.loadRow(rowNode, grid, node, loader);
                }
            }
            // Merge blocks are applied to the grid only after all rows and cells exist.
            GridXmlTransUtil.MergeBlocksLoader.loadMergeBlock(node, grid);
            return grid;
        }

        /// <summary>
        /// Fills one cell from its TD element in this order: common settings, cell value,
        /// divide-character count, divide-line model, bold split lines, and last the nested objects
        /// through the shared reader.
        /// </summary>
        private void loadCell(XmlElement nodeCell, DataGrid grid, DataGridCell cell)
        {
            this.loadElementCommon(nodeCell, cell);
            GridXmlTransUtil.loadCellValue(nodeCell, cell);
            // An absent or empty divideChar leaves the count untouched, while a non-numeric value
            // makes int.Parse throw FormatException.
            if (nodeCell.Attributes["divideChar"] != null)
            {
                string str = nodeCell.Attributes["divideChar"].Value;
                if (!string.IsNullOrEmpty(str))
                {
                    cell.setDivideCharNums(int.Parse(str));
                }
            }
            // model stays null unless showDivideLine is non-empty. The bold-split block below
            // creates its own model when none exists.
            DivideModel model = null;
            if (nodeCell.Attributes["showDivideLine"] != null)
            {
                bool showLine = false;
                string showDivideLineText = nodeCell.Attributes["showDivideLine"].Value;
                if (!string.IsNullOrEmpty(showDivideLineText))
                {
                    // bool.Parse accepts true or false in any letter case and throws for other
                    // text. A model is created even for false, so showDivideLine=false still gives
                    // the cell a DivideModel.
                    showLine = bool.Parse(showDivideLineText);
                    model = new DivideModel();
                    model.IsShowLine = showLine;
                    if ((nodeCell.Attributes["divideLineId"] != null) && !string.IsNullOrEmpty(nodeCell.Attributes["divideLineId"].Value))
                    {
                        // The id is the one saveCell got from cacheStyle, and GetStyle turns it
                        // back into the line's style attributes.
                        StyleAttributes styleAttr = this._styleCache.GetStyle(nodeCell.Attributes["divideLineId"].Value);
                        model.UpDataDivideLine(styleAttr);
                    }
                    cell.setDivideModel(model);
                }
            }
            // Only the exact lowercase text true turns bold split lines on, which is why saveCell
            // writes the flag with ToLowerInvariant. A model already made for showDivideLine is
            // reused, so both settings end up on one model.
            if ((nodeCell.Attributes["isBoldSplitLine"] != null) && ("true" == nodeCell.Attributes["isBoldSplitLine"].Value))
            {
                model = cell.getDivideModel();
                if (model == null)
                {
                    model = new DivideModel();
                    cell.setDivideModel(model);
                }
                model.IsBoldSplitLine = true;
                model.SplitBoldLines = (nodeCell.Attributes["splitBoldLines"] == null) ? string.Empty : nodeCell.Attributes["splitBoldLines"].Value;
                // A missing splitBoldLines becomes an empty string and a missing lineBoldSize
                // becomes 0. A non-numeric lineBoldSize makes Convert.ToInt32 throw.
                model.LineBoldSize = (nodeCell.Attributes["lineBoldSize"] == null) ? 0 : Convert.ToInt32(nodeCell.Attributes["lineBoldSize"].Value);
            }
            // Nested report objects inside the TD are loaded after all of the cell's own settings.
            this._r1Reader.LoadContainer(this._r1Reader, nodeCell, grid, cell);
        }

        private void loadColumn(XmlElement nodeCol, AbstractGrid grid)
        {
            // Each Col appends one column, and its width is read through getIntAttr.
            Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractColumn column = grid.addColumn();
            this.loadElementCommon(nodeCol, column);
            column.setWidthLom(Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans.AbstractObjectXmlTrans.getIntAttr(nodeCol, "width"));
            if (nodeCol.Attributes["columnType"] != null)
            {
                string name = nodeCol.Attributes["columnType"].Value;
                if (name != null)
                {
                    // Enum.Parse matches the stored name case-sensitively and throws
                    // ArgumentException for an unknown name. saveColumn writes the name with
                    // Enum.GetName, so the two round-trip. Without a columnType attribute the
                    // column keeps whatever type it was created with.
                    column.ColType = (ColumnType)Enum.Parse(typeof(ColumnType), name);
                }
            }
        }

        protected override bool isMatch(IReportObject ro)
        {
            return (((IReportObject) ro) is DataGrid);
        }

        /// <summary>
        /// Passes straight to the base location handling, unlike the layout-grid translator, which
        /// reads x and y itself.
        /// </summary>
        protected override void loadObjectLocation(XmlElement nodeRo, IReportObject ro)
        {
            base.loadObjectLocation(nodeRo, ro);
        }

        private void loadRow(XmlElement nodeRow, DataGrid grid, XmlElement nodeGrid, GridXmlTransUtil.GroupsLoader groupsLoader)
        {
            AbstractRow row;
            // type must be present, since its Value is read without a null check. detail passes 2
            // to addRow, group passes 3, and any other value, normal included, passes 1. For
            // example, type=detail with repeatTimes=3 and autoAdjustRows=true gives addRow(2),
            // then setRepeatTimes(3), then IsAutoAdjustRows set to true.
            string str = nodeRow.Attributes["type"].Value;
            if ("detail" == str)
            {
                row = grid.addRow(2);
                // autoAdjustRows is honoured only when repeatTimes is non-empty, which matches
                // saveRow, where it is written only when the repeat count is above zero. A
                // non-numeric repeatTimes makes int.Parse throw.
                if (nodeRow.Attributes["repeatTimes"] != null)
                {
                    string repeatTimesText = nodeRow.Attributes["repeatTimes"].Value;
                    if (!string.IsNullOrEmpty(repeatTimesText))
                    {
                        ((DataGridDetailRow) row).setRepeatTimes(int.Parse(repeatTimesText));
                        if ((nodeRow.Attributes["autoAdjustRows"] != null) && (nodeRow.Attributes["autoAdjustRows"].Value == "true"))
                        {
                            (row as DataGridDetailRow).IsAutoAdjustRows = true;
                        }
                    }
                }
                // pictureNotAdjustHeight is read only inside the autoAdjustHeight branch, so it
                // has no effect on a fixed-height row. saveRow writes it under the same condition.
                if ((nodeRow.Attributes["autoAdjustHeight"] != null) && ("true" == nodeRow.Attributes["autoAdjustHeight"].Value))
                {
                    row.setFixedHeight(false);
                    if ((nodeRow.Attributes["pictureNotAdjustHeight"] != null) && ("true" == nodeRow.Attributes["pictureNotAdjustHeight"].Value))
                    {
                        row.PictureNotAdjustHeight = true;
                    }
                }
                // fixedOutputRowCount is read only when isFixedOutputRow is true. If it is absent,
                // the row keeps its existing count.
                if ((nodeRow.Attributes["isFixedOutputRow"] != null) && ("true" == nodeRow.Attributes["isFixedOutputRow"].Value))
                {
                    ((DataGridDetailRow) row).IsFixedOutputRow = true;
                    if (nodeRow.Attributes["fixedOutputRowCount"] != null)
                    {
                        ((DataGridDetailRow) row).FixedOutputRowCount = Convert.ToInt32(nodeRow.Attributes["fixedOutputRowCount"].Value);
                    }
                }
                if ((nodeRow.Attributes["wholeRowFormFeedWhilePagination"] != null) && ("true" == nodeRow.Attributes["wholeRowFormFeedWhilePagination"].Value))
                {
                    ((DataGridDetailRow) row).WholeRowFormFeedWhilePagination = true;
                }
            }
            else if ("group" == str)
            {
                row = grid.addRow(3);
                if ((nodeRow.Attributes["autoAdjustHeight"] != null) && ("true" == nodeRow.Attributes["autoAdjustHeight"].Value))
                {
                    row.setFixedHeight(false);
                }
                // supplyGroup attaches a group from the definitions loaded earlier off the grid
                // node. displayEveryPage and hideblankrow are read only for group and normal rows,
                // never for detail rows, and saveRow writes them under the same split.
                groupsLoader.supplyGroup(nodeRow, (DataGridGroupRow) row);
                this.loadRowCommon(nodeRow, (DataGridGroupRow) row);
            }
            else
            {
                row = grid.addRow(1);
                if ((nodeRow.Attributes["autoAdjustHeight"] != null) && ("true" == nodeRow.Attributes["autoAdjustHeight"].Value))
                {
                    row.setFixedHeight(false);
                }
                this.loadRowCommon(nodeRow, (DataGridNormalRow) row);
            }
            // Common settings and height are applied after the type-specific attributes, for every
            // row kind.
            this.loadElementCommon(nodeRow, row);
            row.setHeightLom(Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans.AbstractObjectXmlTrans.getIntAttr(nodeRow, "height"));
            if ((nodeRow.Attributes["isBackwardForward"] != null) && (nodeRow.Attributes["isBackwardForward"].Value == "true"))
            {
                ((IDataGridRow) row).setBackwardForward(true);
            }
            // The cell index is the child's position among all TR children, so a TD at position N
            // fills cell N. TD elements are therefore expected in column order, with no other
            // child nodes ahead of them.
            int num = 0;
            int count = nodeRow.ChildNodes.Count;
            while (num < count)
            {
                XmlElement element = (XmlElement) nodeRow.ChildNodes[num];
                if (element.Name == "TD")
                {
                    DataGridCell cell = (DataGridCell) row.getCell(num);
                    this.loadCell(element, grid, cell);
                }
                num++;
            }
        }

        private void loadRowCommon(XmlElement nodeRow, IDisplayEveryPage row)
        {
            if ((nodeRow.Attributes["displayEveryPage"] != null) && ("true" == nodeRow.Attributes["displayEveryPage"].Value))
            {
                row.setDisplayEveryPage(true);
            }
            if ((nodeRow.Attributes["hideblankrow"] != null) && ("true" == nodeRow.Attributes["hideblankrow"].Value))
            {
                row.IsHideBlankRow = true;
            }
        }

        /// <summary>
        /// The divide-line attributes sit inside the divideChar check, so they are written only
        /// when the divide-character count is above zero. A divide model on a cell whose count is 0
        /// is not stored.
        /// </summary>
        private XmlElement saveCell(DataGrid grid, DataGridCell cell, XmlElement xml)
        {
            XmlElement element = xml.OwnerDocument.CreateElement("TD");
            this.saveElementCommon(cell, element);
            GridXmlTransUtil.saveCellValue(cell, element);
            if (cell.GetDivideCharNums() > 0)
            {
                XmlAttribute node = xml.OwnerDocument.CreateAttribute("divideChar");
                node.Value = cell.GetDivideCharNums().ToString();
                element.Attributes.Append(node);
                if (cell.getDivideModel() != null)
                {
                    element.SetAttribute("showDivideLine", cell.getDivideModel().IsShowLine.ToString().ToLowerInvariant());
                    // cacheStyle returns the id under which the line style is kept in the shared
                    // style cache, and loadCell resolves that id back with GetStyle.
                    string value = this._styleCache.cacheStyle(cell.getDivideModel().getSSA());
                    element.SetAttribute("divideLineId", value);
                    // Lowercasing matters here because loadCell enables bold split lines only on
                    // the exact text true. A null SplitBoldLines is written as an empty string,
                    // which loadCell reads back as empty.
                    element.SetAttribute("isBoldSplitLine", cell.getDivideModel().IsBoldSplitLine.ToString().ToLowerInvariant());
                    element.SetAttribute("splitBoldLines", (cell.getDivideModel().SplitBoldLines == null) ? string.Empty : cell.getDivideModel().SplitBoldLines);
                    element.SetAttribute("lineBoldSize", cell.getDivideModel().LineBoldSize.ToString().ToLowerInvariant());
                }
            }
            // The shared writer is called only when the cell has nested objects.
            if (cell.getChildrenCount() > 0)
            {
                this._r1Writer.saveContainer(this._r1Writer, cell, element);
            }
            return element;
        }

        private XmlElement saveColumn(AbstractColumn column, XmlElement xml)
        {
            XmlElement node = xml.OwnerDocument.CreateElement("Col");
            // Every data-grid column writes columnType as the enum member name, which loadColumn
            // parses back.
            Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans.AbstractObjectXmlTrans.setIntAttr(node, "width", column.getWidthLom());
            XmlAttribute attribute = node.OwnerDocument.CreateAttribute("columnType");
            attribute.Value = Enum.GetName(typeof(ColumnType), column.ColType);
            node.Attributes.Append(attribute);
            this.saveElementCommon(column, node);
            return node;
        }

        /// <summary>
        /// Builds a TR for one row and tags it detail, group or normal by the row's runtime class,
        /// the same values loadRow branches on. Groups and merge blocks are not written here; they
        /// go to the two savers, which toXml flushes after all rows.
        /// </summary>
        private XmlElement saveRow(AbstractRow row, DataGrid grid, GridXmlTransUtil.MergeBlocksSaver mergeBlocksSaver, GridXmlTransUtil.GroupsSaver groupsSaver, XmlElement xml)
        {
            DataGridCell cell;
            XmlElement element = xml.OwnerDocument.CreateElement("TR");
            Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans.AbstractObjectXmlTrans.setIntAttr(element, "height", row.getHeightLom());
            // The check is on AbstractDetailRow, but the row is then cast to DataGridDetailRow, so
            // detail rows in a data grid must be of that class.
            if (row is AbstractDetailRow)
            {
                XmlAttribute attribute = xml.OwnerDocument.CreateAttribute("type");
                attribute.Value = "detail";
                element.Attributes.Append(attribute);
                int repeatTimes = ((DataGridDetailRow) row).getRepeatTimes();
                if (repeatTimes > 0)
                {
                    XmlAttribute node = xml.OwnerDocument.CreateAttribute("repeatTimes");
                    node.Value = repeatTimes.ToString();
                    element.Attributes.Append(node);
                    if ((row as Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz.AbstractDetailRow).IsAutoAdjustRows)
                    {
                        XmlAttribute autoAdjustRowsAttr = xml.OwnerDocument.CreateAttribute("autoAdjustRows");
                        autoAdjustRowsAttr.Value = "true";
                        element.Attributes.Append(autoAdjustRowsAttr);
                    }
                }
                if (!row.isFixedHeight())
                {
                    XmlAttribute detailAutoAdjustHeightAttr = xml.OwnerDocument.CreateAttribute("autoAdjustHeight");
                    detailAutoAdjustHeightAttr.Value = "true";
                    element.Attributes.Append(detailAutoAdjustHeightAttr);
                    if (row.PictureNotAdjustHeight)
                    {
                        XmlAttribute pictureNotAdjustHeightAttr = xml.OwnerDocument.CreateAttribute("pictureNotAdjustHeight");
                        pictureNotAdjustHeightAttr.Value = "true";
                        element.Attributes.Append(pictureNotAdjustHeightAttr);
                    }
                }
                if ((row as Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.DataGridDetailRow).IsFixedOutputRow)
                {
                    XmlAttribute isFixedOutputRowAttr = xml.OwnerDocument.CreateAttribute("isFixedOutputRow");
                    isFixedOutputRowAttr.Value = "true";
                    element.Attributes.Append(isFixedOutputRowAttr);
                    XmlAttribute fixedOutputRowCountAttr = xml.OwnerDocument.CreateAttribute("fixedOutputRowCount");
                    fixedOutputRowCountAttr.Value = (row as Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.DataGridDetailRow).FixedOutputRowCount.ToString();
                    element.Attributes.Append(fixedOutputRowCountAttr);
                }
                if ((row as Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid.DataGridDetailRow).WholeRowFormFeedWhilePagination)
                {
                    XmlAttribute wholeRowFormFeedAttr = xml.OwnerDocument.CreateAttribute("wholeRowFormFeedWhilePagination");
                    wholeRowFormFeedAttr.Value = "true";
                    element.Attributes.Append(wholeRowFormFeedAttr);
                }
            }
            else if (row is AbstractGroupRow)
            {
                XmlAttribute groupTypeAttr = xml.OwnerDocument.CreateAttribute("type");
                groupTypeAttr.Value = "group";
                element.Attributes.Append(groupTypeAttr);
                if (!row.isFixedHeight())
                {
                    XmlAttribute groupAutoAdjustHeightAttr = xml.OwnerDocument.CreateAttribute("autoAdjustHeight");
                    groupAutoAdjustHeightAttr.Value = "true";
                    element.Attributes.Append(groupAutoAdjustHeightAttr);
                }
                // storeGroup records this row's group, and groupsSaver writes it out when toXml
                // calls saveGroups after the last row.
                groupsSaver.storeGroup((DataGridGroupRow) row, element);
                this.saveRowCommon((DataGridGroupRow) row, element);
            }
            else
            {
                XmlAttribute normalTypeAttr = xml.OwnerDocument.CreateAttribute("type");
                normalTypeAttr.Value = "normal";
                element.Attributes.Append(normalTypeAttr);
                if (!row.isFixedHeight())
                {
                    XmlAttribute normalAutoAdjustHeightAttr = xml.OwnerDocument.CreateAttribute("autoAdjustHeight");
                    normalAutoAdjustHeightAttr.Value = "true";
                    element.Attributes.Append(normalAutoAdjustHeightAttr);
                }
                this.saveRowCommon((IDisplayEveryPage) row, element);
            }
            this.saveElementCommon(row, element);
            // Every row kind is cast to IDataGridRow here, so all rows in a data grid must
            // implement it.
            if (((IDataGridRow) row).isBackwardForward())
            {
                XmlAttribute backwardForwardAttr = xml.OwnerDocument.CreateAttribute("isBackwardForward");
                backwardForwardAttr.Value = "true";
                element.Attributes.Append(backwardForwardAttr);
            }
            int num = 0;
            int cellCount = row.getCellCount();
            while (num < cellCount)
            {
                // Cells are written in index order, which matches the position-based read in
                // loadRow. Each cell is also passed, with the row element, to the merge-block
                // saver.
                cell = (DataGridCell) row.getCell(num);
                element.AppendChild(this.saveCell(grid, cell, element));
                mergeBlocksSaver.storeMergeBlock(grid, cell, element);
                num++;
            }
            return element;
        }

        private void saveRowCommon(IDisplayEveryPage row, XmlElement nodeRow)
        {
            // Only true flags are written. loadRowCommon treats a missing attribute as not set, so
            // false values round-trip as well.
            if (row.isDisplayEveryPage())
            {
                XmlAttribute node = nodeRow.OwnerDocument.CreateAttribute("displayEveryPage");
                node.Value = "true";
                nodeRow.Attributes.Append(node);
            }
            if (row.IsHideBlankRow)
            {
                XmlAttribute hideBlankRowAttr = nodeRow.OwnerDocument.CreateAttribute("hideblankrow");
                hideBlankRowAttr.Value = "true";
                nodeRow.Attributes.Append(hideBlankRowAttr);
            }
        }

        protected override XmlElement toXml(IReportObject ro, XmlElement xml)
        {
            // Children are appended in this order: all Col elements, then all TR elements, then
            // the merge-block and group data.
            XmlElement node = xml.OwnerDocument.CreateElement("PrintDataGrid");
            this.saveObjectCommon(ro, node);
            DataGrid grid = (DataGrid) ro;
            int num = 0;
            int columnsCount = grid.getColumnsCount();
            while (num < columnsCount)
            {
                node.AppendChild(this.saveColumn(grid.getColumn(num), node));
                num++;
            }
            GridXmlTransUtil.MergeBlocksSaver mergeBlocksSaver = new GridXmlTransUtil.MergeBlocksSaver();
            GridXmlTransUtil.GroupsSaver groupsSaver = new GridXmlTransUtil.GroupsSaver();
            int index = 0;
            columnsCount = grid.getRowsCount();
            while (index < columnsCount)
            {
                node.AppendChild(this.saveRow(grid.getRow(index), grid, mergeBlocksSaver, groupsSaver, node));
                index++;
            }
            // Both savers are flushed only after every row has been visited, because they hold
            // what storeMergeBlock and storeGroup gathered along the way.
            mergeBlocksSaver.saveMergeBlocks(node);
            groupsSaver.saveGroups(node);
            return node;
        }

        protected override void saveObjectLocation(IReportObject ro, XmlElement node)
        {
            base.saveObjectLocation(ro, node);
        }
    }
}
