/*
 * Reads and writes a custom data grid as a "CustomDataGrid" element. The element holds Col
 * children for columns and TR rows with TD cells, plus group and merge-block data handled by
 * GridXmlTransUtil helpers. Loading first adds every column in its own pass. It then loads the
 * group definitions before walking the rows, because group rows are filled from that loader, and
 * it loads merge blocks last, after all rows exist. Saving follows the same order: columns, then
 * rows, while the group and merge-block savers collect data per row and per cell, then the savers
 * write what they collected. Each row's "type" attribute chooses detail, group or normal handling,
 * and the reader/writer handle the cell contents.
 */
using System.Xml;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Factory;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.XmlTrans;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.CustomGrid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model.XmlTrans.Grid
{
    /// <summary>
    /// Unlike the signature converter, this one creates the grid directly rather than through the
    /// factory, and it matches element names with case.
    /// </summary>
    public class CustomDataGridXmlTrans : AbstractR1PrintXmlTrans
    {
        public CustomDataGridXmlTrans(IAnObjectFactory factory) : base(factory) { }

        protected override bool isMatch(XmlElement node)
        {
            // This is an ordinal, case-sensitive comparison, so "customdatagrid" does not match.
            return "CustomDataGrid".Equals(node.Name);
        }

        protected override IReportObject fromXml(XmlElement node)
        {
            CustomDataGrid rtn = new CustomDataGrid();
            loadObjectCommon(node, rtn);

            // Columns are added in a separate pass that runs before any row is created. Children
            // that are not Col elements are skipped here.
            foreach (XmlElement nodeCol in node.ChildNodes)
            {
                if (nodeCol.Name == "Col")
                {
                    loadColumn(nodeCol, rtn);
                }
            }

            // The groups must be loaded before the row pass, because loadRow calls supplyGroup on
            // this loader for each group row.
            GridXmlTransUtil.GroupsLoader groupsLoader = new GridXmlTransUtil.GroupsLoader();
            groupsLoader.loadGroups(node);
            foreach (XmlElement nodeRow in node.ChildNodes)
            {
                if (nodeRow.Name == "TR")
                {
                    loadRow(nodeRow, rtn, node, groupsLoader);
                }
            }
            // Merge blocks are read only after every row and cell has been added to the grid.
            GridXmlTransUtil.MergeBlocksLoader.loadMergeBlock(node, rtn);

            return rtn;
        }

        private void loadColumn(XmlElement nodeCol, AbstractGrid grid)
        {
            AbstractColumn col = grid.addColumn();
            loadElementCommon(nodeCol, col);
            // A width is read for every column and passed to setWidthLom.
            col.setWidthLom(getIntAttr(nodeCol, "width"));
        }

        private void loadRow(XmlElement nodeRow, CustomDataGrid grid, XmlElement nodeGrid, GridXmlTransUtil.GroupsLoader groupsLoader)
        {
            // The "type" attribute is read without a null check, so a TR element without it throws
            // NullReferenceException.
            string rowtype = nodeRow.Attributes["type"].Value;
            AbstractRow row;
            // "detail" and "group" get special handling, and any other type value, including
            // "normal", falls through to a normal row. The string comparisons are case-sensitive.
            if ("detail" == rowtype)
            {
                row = grid.addRow(2);
                if (nodeRow.Attributes["repeatTimes"] != null)
                {
                    // An empty repeatTimes value is ignored. autoAdjustRows is honoured only
                    // inside this branch, which matches the save side writing it only when
                    // repeatTimes is above 0.
                    string m = nodeRow.Attributes["repeatTimes"].Value;
                    if (!string.IsNullOrEmpty(m))
                    {
                        ((DataGridDetailRow)row).setRepeatTimes(int.Parse(m));
                        if ((nodeRow.Attributes["autoAdjustRows"] != null) && (nodeRow.Attributes["autoAdjustRows"].Value == "true"))
                        {
                            (row as DataGridDetailRow).IsAutoAdjustRows = true;
                        }
                    }
                }
                // The flag is stored inverted: "true" here clears fixed height, the mirror of
                // saveRow writing it when isFixedHeight is false.
                if ((nodeRow.Attributes["autoAdjustHeight"] != null) && "true" == nodeRow.Attributes["autoAdjustHeight"].Value)
                {
                    row.setFixedHeight(false);
                }
            }
            else if ("group" == rowtype)
            {
                // Group rows take their group definition from the loader before the shared
                // displayEveryPage and hideblankrow flags are applied.
                row = grid.addRow(3);
                groupsLoader.supplyGroup(nodeRow, (DataGridGroupRow)row);
                loadRowCommon(nodeRow, (DataGridGroupRow)row);
            }
            else
            {
                // Detail rows never go through loadRowCommon, so displayEveryPage and hideblankrow
                // are read only for group and normal rows.
                row = grid.addRow(1);
                loadRowCommon(nodeRow, (DataGridNormalRow)row);
            }
            loadElementCommon(nodeRow, row);
            row.setHeightLom(getIntAttr(nodeRow, "height"));
            // Only the exact text "true" sets the flag. Any other value, or a missing attribute,
            // leaves it unchanged.
            if (nodeRow.Attributes["isBackwardForward"] != null && nodeRow.Attributes["isBackwardForward"].Value == "true")
            {
                ((IDataGridRow)row).setBackwardForward(true);
            }

            //cell
            for (int j = 0, lc = nodeRow.ChildNodes.Count; j < lc; j++)
            {
                // The cell index is the child's position among all of the row's child nodes. TD
                // elements are therefore matched to cells by position, and non-TD children still
                // use up an index.
                XmlElement nodeCell = (XmlElement)nodeRow.ChildNodes[j];
                if (nodeCell.Name == "TD")
                {
                    var cell = (DataGridCell)row.getCell(j);
                    loadCell(nodeCell, grid, cell);
                }
            }
        }

        private void loadRowCommon(XmlElement nodeRow, IDisplayEveryPage row)
        {
            // Both flags are only ever switched on here, so a missing attribute keeps whatever
            // value the new row already has.
            if ((nodeRow.Attributes["displayEveryPage"] != null) && ("true" == nodeRow.Attributes["displayEveryPage"].Value))
            {
                row.setDisplayEveryPage(true);
            }

            //自由表格正文行是否隐藏空白行
            if (nodeRow.Attributes["hideblankrow"] != null && ("true" == nodeRow.Attributes["hideblankrow"].Value))
            {
                row.IsHideBlankRow = true;
            }
        }

        private void loadCell(XmlElement nodeCell, CustomDataGrid grid, DataGridCell cell)
        {
            loadElementCommon(nodeCell, cell);
            // The cell's own settings and its value are applied first, and then any child objects
            // are read into the cell's container.
            GridXmlTransUtil.loadCellValue(nodeCell, cell);
            //load container
            _r1Reader.LoadContainer(_r1Reader, nodeCell, grid, cell);
        }

        /// <summary>
        /// This adds no behaviour beyond the base location handling.
        /// </summary>
        protected override void loadObjectLocation(XmlElement nodeRo, IReportObject ro)
        {
            base.loadObjectLocation(nodeRo, ro);
        }

        protected override bool isMatch(IReportObject ro)
        {
            return ro is CustomDataGrid;
        }

        protected override XmlElement toXml(IReportObject ro, XmlElement xml)
        {
            XmlElement rtn = xml.OwnerDocument.CreateElement("CustomDataGrid");
            // The shared object settings go in before any Col or TR children are appended.
            saveObjectCommon(ro, rtn);

            CustomDataGrid grid = (CustomDataGrid)ro;

            //columns
            var colCnt = grid.getColumnsCount();
            for (int i = 0; i < colCnt; i++)
            {
                rtn.AppendChild(saveColumn(grid.getColumn(i), rtn));
            }
            // These savers gather merge and group data row by row, so the same instances must be
            // passed to every saveRow call.
            GridXmlTransUtil.MergeBlocksSaver mergeBlocksSaver = new GridXmlTransUtil.MergeBlocksSaver();
            GridXmlTransUtil.GroupsSaver groupsSaver = new GridXmlTransUtil.GroupsSaver();
            var rowCnt = grid.getRowsCount();
            for (int i = 0; i < rowCnt; i++)
            {
                rtn.AppendChild(saveRow(grid.getRow(i), grid, mergeBlocksSaver, groupsSaver, rtn));
            }
            // Merge blocks and groups are written only after all rows have been stored, so their
            // data comes after the TR elements.
            mergeBlocksSaver.saveMergeBlocks(rtn);
            groupsSaver.saveGroups(rtn);

            return rtn;
        }

        private XmlElement saveColumn(AbstractColumn column, XmlElement xml)
        {
            XmlElement rtn = xml.OwnerDocument.CreateElement("Col");
            setIntAttr(rtn, "width", column.getWidthLom());
            saveElementCommon(column, rtn);

            return rtn;
        }

        private XmlElement saveRow(AbstractRow row, CustomDataGrid grid, GridXmlTransUtil.MergeBlocksSaver mergeBlocksSaver, GridXmlTransUtil.GroupsSaver groupsSaver, XmlElement xml)
        {
            XmlElement node = xml.OwnerDocument.CreateElement("TR");
            setIntAttr(node, "height", row.getHeightLom());
            // Rows are told apart by their abstract base types and then cast to the concrete
            // data-grid types, so a row of any other class lands in the normal branch.
            if (row is AbstractDetailRow)
            {
                var type = xml.OwnerDocument.CreateAttribute("type");
                type.Value = "detail";
                node.Attributes.Append(type);
                var rt = ((DataGridDetailRow)row).getRepeatTimes();
                // repeatTimes is left out when it is 0 or negative, and in that case
                // autoAdjustRows is never written either.
                if (rt > 0)
                {
                    var repeatTimes = xml.OwnerDocument.CreateAttribute("repeatTimes");
                    repeatTimes.Value = rt.ToString();
                    node.Attributes.Append(repeatTimes);
                    if ((row as AbstractDetailRow).IsAutoAdjustRows)
                    {
                        var autoAdjustRows = xml.OwnerDocument.CreateAttribute("autoAdjustRows");
                        autoAdjustRows.Value = "true";
                        node.Attributes.Append(autoAdjustRows);
                    }
                }
                // autoAdjustHeight is written only for detail rows; group and normal rows never
                // record it.
                if (!row.isFixedHeight())
                {
                    var autoAdjustHeight = xml.OwnerDocument.CreateAttribute("autoAdjustHeight");
                    autoAdjustHeight.Value = "true";
                    node.Attributes.Append(autoAdjustHeight);
                }
            }
            else if (row is AbstractGroupRow)
            {
                // The group definition is handed to the saver here and written later by
                // saveGroups.
                var type = xml.OwnerDocument.CreateAttribute("type");
                type.Value = "group";
                node.Attributes.Append(type);
                groupsSaver.storeGroup((DataGridGroupRow)row, node);
                saveRowCommon((DataGridGroupRow)row, node);
            }
            else
            {
                // Every row that is neither a detail row nor a group row is saved with type
                // "normal" and must implement IDisplayEveryPage.
                var type = xml.OwnerDocument.CreateAttribute("type");
                type.Value = "normal";
                node.Attributes.Append(type);
                saveRowCommon((IDisplayEveryPage)row, node);
            }
            saveElementCommon(row, node);
            // This cast requires every row in a CustomDataGrid to implement IDataGridRow.
            if (((IDataGridRow)row).isBackwardForward())
            {
                var isBackwardForward = xml.OwnerDocument.CreateAttribute("isBackwardForward");
                isBackwardForward.Value = "true";
                node.Attributes.Append(isBackwardForward);
            }
            // A TD element is written for every cell in the row. Each cell is also offered to the
            // merge-block saver, so save writes as many TDs as the row has cells.
            for (int i = 0, lc = row.getCellCount(); i < lc; i++)
            {
                var cell = (DataGridCell)row.getCell(i);
                node.AppendChild(saveCell(grid, cell, node));
                mergeBlocksSaver.storeMergeBlock(grid, cell, node);
            }
            return node;
        }

        /// <summary>
        /// Only true values are written, which matches the load side switching these flags on only
        /// when it finds "true".
        /// </summary>
        private void saveRowCommon(IDisplayEveryPage row, XmlElement nodeRow)
        {
            if (row.isDisplayEveryPage())
            {
                var displayEveryPage = nodeRow.OwnerDocument.CreateAttribute("displayEveryPage");
                displayEveryPage.Value = "true";
                nodeRow.Attributes.Append(displayEveryPage);
            }
            //自由表格正文行是否隐藏空白行
            if (row.IsHideBlankRow)
            {
                var ishideblankrow = nodeRow.OwnerDocument.CreateAttribute("hideblankrow");
                ishideblankrow.Value = "true";
                nodeRow.Attributes.Append(ishideblankrow);
            }
        }

        private XmlElement saveCell(CustomDataGrid CustomDataGrid, DataGridCell cell, XmlElement xml)
        {
            XmlElement rtn = xml.OwnerDocument.CreateElement("TD");
            saveElementCommon(cell, rtn);
            GridXmlTransUtil.saveCellValue(cell, rtn);
            //save container
            var childCnt = cell.getChildrenCount();
            // An empty container is skipped, so cells without children get no container markup.
            if (childCnt > 0)
            {
                _r1Writer.saveContainer(_r1Writer, cell, rtn);
            }
            return rtn;
        }

        /// <summary>
        /// This adds no behaviour beyond the base location handling.
        /// </summary>
        protected override void saveObjectLocation(IReportObject ro, XmlElement node)
        {
            base.saveObjectLocation(ro, node);
        }
    }
}
