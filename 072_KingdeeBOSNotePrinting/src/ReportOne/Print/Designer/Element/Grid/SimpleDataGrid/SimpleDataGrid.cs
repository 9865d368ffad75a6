/*
 * Implements a printable data table for the print designer, built from rows, columns and cells,
 * where each cell is also a container for other report objects. One detail row can be drawn
 * several times (its repeat count), so every height sum, hit test and line position multiplies
 * that row's height by its drawing count. Row deletion keeps group rows paired across the detail
 * row, and dragged fields bind one data source to the whole table and, after confirmation, merge
 * several fields into one cell. Mouse moves record which edge or inner line is under the pointer
 * in the shared operate state. Later drags and the adjusting-line preview read that state, and
 * after an adjustment every cell's children are laid out again to fit the new cell size.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Kingdee.BOS.Resource;

using Kingdee.BOS.NotePrinting.Ctrl.Common.Util;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Selection;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;

using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.Check;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Ruler;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;


using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;

using Kingdee.BOS.PrintModel.ReportOne.Form.Designer.Util;
using KDMessageBox = Kingdee.BOS.WinForm.KDMessageBox;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid
{
    public class SimpleDataGrid :
        AbstractDataGrid, ICompositeContainer, ICompositeObject, IPropertyUnsupported
    {
        public SimpleDataGrid()
        {
            // New tables are marked printable from the start.
            this.setPrint(true);
        }

        protected override IReportObjectRenderer CreateRenderer()
        {
            return new SimpleDataGridRenderer();
        }

        /// <summary>
        /// A column may be removed only while at least two columns remain, and any row only while
        /// at least two rows remain. Once that count holds, every row kind returns true, whether it
        /// is a detail, group or normal row. Other element kinds fall through to the base rule.
        /// </summary>
        public override bool isSubElementCanRemove(IElement ele)
        {
            // 必须还有另一列
            if (ele is AbstractColumn &&
                this.getColumnsCount() < 2)
            {
                return false;
            }
            if (ele is AbstractRow)
            {
                // 必须还有另一行
                if (this.getRowsCount() < 2)
                {
                    return false;
                }

                if (ele is AbstractDetailRow) // 数据行
                {
                    // isMoreThanOneDetailRow returns false, so both branches here give the same
                    // answer.
                    if (this.isMoreThanOneDetailRow())
                    {
                        return true;
                    }
                    return true;
                }
                else if (ele is AbstractGroupRow)
                {
                    return true;
                }
                else
                {
                    return true;
                }
            }
            return base.isSubElementCanRemove(ele);
        }

        /// <summary>
        /// Only rows are handled here; columns and other elements go to the base class. Because
        /// isMoreThanOneDetailRow returns false, a detail row is not removed and the call returns
        /// false. Group rows go through deleteGroupRow so that their partner row on the other side
        /// of the detail row goes too. Any other row is removed directly.
        /// </summary>
        public override bool removeSubElement(IElement ele)
        {
            if (ele is AbstractRow)
            {
                if (ele is AbstractDetailRow) // 数据行
                {
                    if (this.isMoreThanOneDetailRow())
                    {
                        return this.removeRow((AbstractRow)ele);
                    }
                    return false;
                }
                else if (ele is AbstractGroupRow)
                {
                    return this.deleteGroupRow((AbstractGroupRow)ele);
                }
                else
                {
                    return this.removeRow((AbstractRow)ele);
                }
            }
            return base.removeSubElement(ele);
        }

        /// <summary>
        /// Removes a group row together with the rows of the same group on the other side of the
        /// detail row. If a neighbouring row (above or below) is in the same group, only this row
        /// is removed, and its group partner stays. The scan runs from the higher index down, so
        /// removing a row does not shift the indices still to be visited. If no matching row is
        /// found, nothing is removed and false is returned, so the group row itself survives.
        /// </summary>
        private bool deleteGroupRow(AbstractGroupRow row)
        {
            // [TASK ID:121074] 套打2新元素 自由表格 分组/普通行能单行删除，删除所在行与相邻行分组相同的行
            if (this.isNextRowSameGroup(row))
            {
                return this.removeRow(row);
            }
            // 分组/普通行
            int rowIndex = this.getIndexOfRow(row);
            int detailrowIndex = this.getIndexOfDetailRow();

            bool removeSuccess = false;

            int removeBeginIdx;
            int removeEndIdx;
            // The row lies below the detail row, so the rows from just above the detail row up to
            // the first row are scanned for the same group.
            if (rowIndex > detailrowIndex) // 普通行, 其上有数据行
            {
                removeBeginIdx = detailrowIndex - 1;
                removeEndIdx = 0;
            }
            else // 普通行, 其下有数据行
            {
                // The row lies above the detail row. This loop walks down from the row after the
                // detail row and stops after the first contiguous run of same-group rows, leaving
                // tmpRemoveBeginIdx on the last row of that run. Example: rows [group A, detail,
                // group A] and deleting row 0 gives begin 2 and end 2, so row 2 is removed and
                // then row 0. If no match is found, begin stays -1 and the removal loop below does
                // not run.
                int tmpRemoveBeginIdx = -1;
                int tmpRemoveEndIdx = detailrowIndex + 1;
                for (int i = this.getRowsCount(); tmpRemoveEndIdx < i; tmpRemoveEndIdx++)
                {
                    if (isSameGroup(row, this.getRow(tmpRemoveEndIdx)))
                    {
                        tmpRemoveBeginIdx = tmpRemoveEndIdx;
                        continue;
                    }
                    else if (tmpRemoveBeginIdx != -1)
                    {
                        break;
                    }
                }
                removeBeginIdx = tmpRemoveBeginIdx;
                removeEndIdx = detailrowIndex + 1;
            }
            // 删除
            for (int i = removeBeginIdx; i >= removeEndIdx; i--)
            {
                if (isSameGroup(row, getRow(i)))
                {
                    this.removeRow(getRow(i));
                    removeSuccess = true;
                }
            }
            // The target row is removed last, and only when at least one partner row was removed.
            if (removeSuccess)
            {
                this.removeRow(row);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the index of the first detail row. It throws if there is none, so callers such
        /// as deleteGroupRow and checkProperty assume every table holds a detail row.
        /// </summary>
        public int getIndexOfDetailRow()
        {
            for (int i = 0; i < this.getRowsCount(); i++)
            {
                AbstractRow row = this.getRow(i);
                if (row is AbstractDetailRow)
                {
                    return i;
                }
            }
            throw new Exception("The DataGrid has no DetailRow. It's invalid.");
        }

        /// <summary>
        /// Despite its name, this checks both neighbours, the previous row and the next row, and
        /// returns true if either is a group row with the same group object.
        /// </summary>
        private bool isNextRowSameGroup(AbstractGroupRow groupRow)
        {
            int rowIndex = this.getIndexOfRow(groupRow);
            if (rowIndex > 0)
            {
                if (this.isSameGroup(groupRow, this.getRow(rowIndex - 1)))
                {
                    return true;
                }
            }
            if (rowIndex < this.getRowsCount() - 1)
            {
                if (this.isSameGroup(groupRow, this.getRow(rowIndex + 1)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Groups are compared by reference through getGroup(). A compareRow that is not a group
        /// row never matches.
        /// </summary>
        private bool isSameGroup(AbstractGroupRow targetRow, AbstractRow compareRow)
        {
            if (compareRow is AbstractGroupRow)
            {
                return targetRow.getGroup() == ((AbstractGroupRow)compareRow).getGroup();
            }
            return false;
        }

        private bool isMoreThanOneDetailRow()
        {
            return false;
        }

        /// <summary>
        /// Returns [top, bottom): index 0 holds the first detail row, and index 1 holds the first
        /// non-detail row after the run of detail rows, or rowCount when that run reaches the end.
        /// Example: rows [normal, detail, detail, group] give [1, 3]. With no detail row, index 0
        /// stays 0 and index 1 becomes rowCount.
        /// </summary>
        public override int[] locateDetailRow()
        {
            int[] locator = new int[2];
            locator[1] = -1;
            bool go = true;
            int rowCount = this.getRowsCount();
            for (int i = 0; i < rowCount; i++)
            {
                if (go && this.getRow(i) is AbstractDetailRow)
                { // top
                    locator[0] = i;
                    go = false;
                }
                else if (!go && !(this.getRow(i) is AbstractDetailRow))
                { // bottom
                    locator[1] = i;
                    break;
                }
            }
            if (locator[1] < 0)
            {
                locator[1] = rowCount;
            }
            return locator;
        }

        /// <summary>
        /// The bind data source is created lazily on first access and then reused, so the
        /// data-source name set by BindDraggedData persists on this instance.
        /// </summary>
        public override IBindDataSource GetDataSource()
        {
            if (_bindDs == null)
            {
                _bindDs = new R1PrintBindDataSource();
            }
            return _bindDs;
        }

        public override string GetType()
        {
            return R1PrintConstant.Node_SimpleDataGrid;
        }

        /// <summary>
        /// A drop can bind only when both the source object and the field are present and the drop
        /// target is one of this table's cells.
        /// </summary>
        public override bool IsDraggedCanBind(object mc, Field mf, IElement subElement)
        {
            return mc != null && mf != null && subElement is SimpleDataGridCell;
        }

        /// <summary>
        /// Binds a field dragged onto a cell. A table holds one data source. If a different,
        /// non-formula source is dropped, the user must confirm the switch, and a confirmed switch
        /// simply replaces the cell value with the new field. Answering No leaves everything
        /// unchanged. The source name "formula" never changes the table's data source.
        /// </summary>
        public override void BindDraggedData(string dsName, Field mf, IElement subElement, Control ctrl, string promptTitle, Object mouseEvent)
        {
            bool isCleanOld = false;
            if (!string.IsNullOrEmpty(this.GetDataSource().GetDs())
                && !dsName.Equals("formula") // 不是公式
                && !StringUtil.Equals(this.GetDataSource().GetDs(), dsName))
            {
                // 表格使用的数据源已经绑定了某个主表数据源。
                StringBuilder infoBuilder = new StringBuilder();
                infoBuilder.AppendFormat(ResManager.LoadKDString("当前数据表绑定的数据源，将由{0}变成{1}，", "002024030024032", SubSystemType.BOS, new object[0]), this.GetDataSource().GetDs(), dsName);
                infoBuilder.Append(ResManager.LoadKDString("其它单元格已绑定字段可能丢失。", "002024030006811", SubSystemType.BOS, new object[0]));
                infoBuilder.Append(ResManager.LoadKDString("确定吗?", "002425030024027", SubSystemType.BOS, new object[0]) + "\r\n");
                infoBuilder.Append(ResManager.LoadKDString("注意: 请不要将多个数据表格指定为同一个数据源。", "002024030006817", SubSystemType.BOS, new object[0]));
                var result = KDMessageBox.Show(infoBuilder.ToString(), "", MessageBoxButtons.YesNo);
                if (result == DialogResult.No)
                {
                    return;
                }
                isCleanOld = true;
            }
            // The cast assumes IsDraggedCanBind has already confirmed the target is a
            // SimpleDataGridCell.
            SimpleDataGridCell currCell = (SimpleDataGridCell)subElement;
            // 保留数据源: 可能是单个表格, 多表头表格, 左边汇总表格
            if (!dsName.Equals("formula"))
            {
                this.GetDataSource().SetDs(dsName);
            }

            // Formula fields change no cell value. Only the data source may have been updated
            // above.
            if (!mf.IsFormula)
            {
                if (isCleanOld)
                {
                    currCell.setValue(CellField.create(mf));
                    return;
                }

                // [TASK ID:79360]套打2.0重新下载更新模版，字段不见了
                object cellValue = currCell.getValue();
                string fieldName;
                // If the cell already holds a field, Yes merges the two into one expression.
                // Example: an existing field "A" and a dropped "B" give
                // GetValue("A"),GetValue("B"). Cancel aborts, and No falls through to replace the
                // value with the new field.
                if (cellValue is Field) // 字段
                {
                    fieldName = (cellValue as Field).Name;
                    string promptText = ResManager.LoadKDString("此控件已绑定字段, 您需要合并显示么?", "002024030024182", SubSystemType.BOS, new object[0]);
                    var result = KDMessageBox.Show(promptText, "", MessageBoxButtons.YesNoCancel);
                    if (result == DialogResult.Cancel)
                        return;
                    if (result == DialogResult.Yes)
                    {
                        string groupFormat = "GetValue(\"{0}\"),GetValue(\"{1}\")";
                        string initialValue = String.Format(groupFormat, fieldName, mf.Name);
                        currCell.setEditedValue(initialValue);
                        return;
                    }
                }
                else if (cellValue != null) // 公式
                {
                    string comValue = cellValue.ToString();
                    if (comValue.Contains("GetValue"))
                    {
                        string promptText;
                        promptText = ResManager.LoadKDString("此控件已设置合并显示, 您需要继续添加么?", "002024030024183", SubSystemType.BOS, new object[0]);
                        var result = KDMessageBox.Show(promptText, "", MessageBoxButtons.YesNoCancel);
                        if (result == DialogResult.Cancel)
                            return;

                        if (result == DialogResult.Yes)
                        {
                            comValue = comValue + ",GetValue(\"" + mf.Name + "\")";
                            currCell.setEditedValue(comValue);
                            return;
                        }
                    }
                }
                currCell.setValue(CellField.create(mf));
            }
        }

        public override string GetIdPrefix()
        {
            return "SimpleDataGrid";
        }
        public override string GetTypePrompt()
        {
            return ResManager.LoadKDString("简单数据表格", "002425030024184", SubSystemType.BOS, new object[0]);
        }

        // ------- coordinates

        /// <summary> Lom </summary>
        public override int getHeightLom()
        {
            // The logical height is the sum of each row's logical height times its drawing count.
            // A detail row repeated 5 times with height 100 adds 500.
            int height = 0;
            for (int i = 0; i < getRowsCount(); i++)
            {
                AbstractRow row = getRow(i);
                height += row.getHeightLom() * getRowDrawingTimes(row);
            }
            return height;
        }

        /// <summary>
        /// The displayed height uses the same repeat rule as getHeightLom, applied to the display
        /// heights.
        /// </summary>
        public override int getFeatHeight()
        {
            return this.addRowHeight(0, getRowsCount());
        }

        /// <summary>
        /// Sums the display heights of rows in [fromIdx, toIdx), counting repeats.
        /// getRelativePosition uses it to find the top of a row.
        /// </summary>
        private int addRowHeight(int fromIdx, int toIdx)
        {
            int height = 0;
            for (int i = fromIdx; i < toIdx; i++)
            {
                AbstractRow row = getRow(i);
                height += row.getFeatHeight() * getRowDrawingTimes(row);
            }
            return height;
        }

        /// <summary>
        /// Only a SimpleDataGridDetailRow can be drawn more than once. A repeat count of 0 means no
        /// repeat, and negative counts are also clamped to 1. Example: a count of 3 draws the row
        /// three times.
        /// </summary>
        public override int getRowDrawingTimes(AbstractRow row)
        {
            if (row is SimpleDataGridDetailRow)
            {
                int t = ((SimpleDataGridDetailRow)row).getRepeatTimes();
                if (t == 0)
                { // not repeat
                    return 1;
                }
                return t > 0 ? t : 1;
            }
            return 1;
        }

        /// <summary> Lom </summary>
        public override void setHeightLom(int height)
        {
            // Stores the new height before asking GridLayoutUtil to redistribute it over the rows.
            // The change event is then raised with the old and new values.
            int oldVal = this._heightLom;
            this._heightLom = height;
            GridLayoutUtil.layoutPrintGridHeight(this, this._heightLom);
            this.firePropertyChange("heightLom", oldVal, height);
        }

        /// <summary> Lom </summary>
        public override int getWidthLom()
        {
            // The width is always derived from the columns, so the stored _widthLom is not read
            // back here.
            int width = 0;
            for (int i = 0, n = this.getColumnsCount(); i < n; i++)
            {
                width += this.getColumn(i).getWidthLom();
            }
            return width;
        }

        /// <summary> Lom </summary>
        public override void setWidthLom(int width)
        {
            // Stores the new width and has GridLayoutUtil spread it over the columns before
            // notifying listeners.
            int oldVal = this._widthLom;
            this._widthLom = width;
            GridLayoutUtil.layoutWidth(this, this._widthLom);
            this.firePropertyChange("widthLom", oldVal, width);
        }

        /// <summary>
        /// The Point is used as (row index, column index), not (x, y). X is a row index and Y is a
        /// column index. Rows leave the column index at 0 and columns leave the row index at 0. The
        /// result is then converted into a pixel position (x, y) that includes the grid offsets,
        /// with row tops counting the detail row's repeats.
        /// </summary>
        public override Point getRelativePosition(IElement ele)
        {
            Point pos = new Point(0, 0);
            if (ele is AbstractCell)
            {
                pos = this.getIndexOfCell((AbstractCell)ele);
            }
            else if (ele is AbstractRow)
            {
                pos.X = this.getIndexOfRow((AbstractRow)ele);
            }
            else if (ele is AbstractColumn)
            {
                pos.Y = this.getIndexOfColumn((AbstractColumn)ele);
            }
            int height = this.addRowHeight(0, pos.X);
            int width = 0;
            for (int i = 0; i < pos.Y; i++)
            {
                width += this.getColumn(i).getFeatWidth();
            }
            return new Point(width + this.getOffsetX(), height + this.getOffsetY());
        }

        /// <summary>
        /// Cells that head a merge block take the whole block size. Any other cell, including a
        /// covered cell inside a block, gets its own row height and column width. A cell that is
        /// not found gives Rectangle.Empty. A row spans the full grid width, and a column spans the
        /// full grid height.
        /// </summary>
        public override Rectangle getSubElementRectangle(IElement ele)
        {
            Rectangle rect = new Rectangle();
            Point pos = this.getRelativePosition(ele);
            if (ele is AbstractCell)
            {
                Point indexOfCell = this.getIndexOfCell((AbstractCell)ele);
                if (indexOfCell.X < 0 || indexOfCell.Y < 0)
                    return Rectangle.Empty;
                rect.X = pos.X;
                rect.Y = pos.Y;
                MergeBlock mergeBlock = ((AbstractCell)ele).getMergeBlock();
                if (mergeBlock != null && mergeBlock.isFirstCell(indexOfCell.X, indexOfCell.Y))
                {
                    rect.Width = mergeBlock.getBlockWidth(this);
                    rect.Height = mergeBlock.getBlockHeight(this);
                }
                else
                {
                    rect.Width = this.getColumn(indexOfCell.Y).getFeatWidth();
                    rect.Height = this.getRow(indexOfCell.X).getFeatHeight();
                }
            }
            else if (ele is AbstractRow)
            {
                rect.X = this.getOffsetX();
                rect.Y = pos.Y;
                rect.Width = this.getFeatWidth();
                int idx = this.getIndexOfRow((AbstractRow)ele);
                if (idx >= 0)
                    rect.Height = this.getRow(idx).getFeatHeight();
            }
            else if (ele is AbstractColumn)
            {
                rect.X = pos.X;
                rect.Y = this.getOffsetY();
                rect.Height = this.getFeatHeight();
                int idx = this.getIndexOfColumn((AbstractColumn)ele);
                if (idx >= 0)
                    rect.Width = this.getColumn(idx).getFeatWidth();
            }
            return rect;
        }

        /// <summary> 
        /// [In], pixelYAtGrid: y point related to Grid
        /// [Out], index of row
        /// </summary>       
        protected int getIndexOfRowByPoint(int pixelYAtGrid)
        {
            // Walks down from the top offset, adding each row's height times its drawing count,
            // and returns the first row whose bottom lies below the point. Example: offset 10 and
            // heights 20 and 30 give bottoms 30 and 60, so y=25 maps to row 0 and y=70 to -1.
            if (pixelYAtGrid < 0)
            {
                return -1;
            }
            int gridTopMargin = this.getOffsetY();
            int accumulative = gridTopMargin;
            for (int i = 0, n = this.getRowsCount(); i < n; i++)
            {
                AbstractRow row = this.getRow(i);
                accumulative += row.getFeatHeight() * getRowDrawingTimes(row);
                if (pixelYAtGrid < accumulative)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary> 
        /// [In], pixelXAtGrid: x point related to Grid
        /// [Out], index of column
        /// </summary> 
        protected override int getIndexOfColumnByPoint(int pixelXAtGrid)
        {
            if (pixelXAtGrid < 0)
            {
                return -1;
            }
            // Walks right from the left offset, adding each column width, and returns the first
            // column whose right edge lies past the point. The result is -1 for a negative x or a
            // point beyond the last column.
            int gridLeftMargin = this.getOffsetX();
            int accumulative = gridLeftMargin;
            for (int i = 0, n = this.getColumnsCount(); i < n; i++)
            {
                accumulative += this.getColumn(i).getFeatWidth();
                if (pixelXAtGrid < accumulative)
                {
                    return i;
                }
            }
            return -1;
        }
        public override bool mouseMoved(MouseEventArgs evt, Point ptAtPage)
        {
            // The page point is shifted into grid-local coordinates before any test. The checks
            // run in a fixed order, and the first hit sets the shared operate state and target
            // index that mouseDragged and getAdjustingLine later read.
            Point parentPos = ContainerUtil.getPointAtPage(this);
            Point pos = ptAtPage; // 当前位置point: 相对于容器外左下角
            pos.Offset(-parentPos.X, -parentPos.Y); // 相对于容器内左下角
            // 检查横向线
            if (isNearEnough(pos.X, 0))
            {
                int idx = this.getIndexOfRowByPoint(pos.Y);
                if (idx >= 0)
                {
                    _gridMouseOperateState.setOperate(OperateState.HorizonReSize);
                    _gridMouseOperateState.setTargetLineIdx(idx);
                    return true;
                }
            }
            // 检查纵向线
            if (isNearEnough(pos.Y, 0))
            {
                int idx = this.getIndexOfColumnByPoint(pos.X);
                if (idx >= 0)
                {
                    _gridMouseOperateState.setOperate(OperateState.VerticalReSize);
                    _gridMouseOperateState.setTargetLineIdx(idx);
                    return true;
                }
            }


            // Holding Ctrl is passed to isKeepParentSize, which may exclude the last border from
            // the searchable lines.
            bool holdControl = (Control.ModifierKeys & Keys.Control) != 0;
            // 检查竖线
            if (pos.Y < Math.Min(this.getOffsetY() + this.getFeatHeight(), this.getFeatHeight()) && pos.Y > 0)
            {
                int runX = this.getOffsetX();
                int lineCount = this.getColumnsCount();
                if (isKeepParentSize(true, holdControl))
                {
                    lineCount--;
                }
                for (int i = 0; i < lineCount; i++)
                {
                    runX += this.getColumn(i).getFeatWidth();
                    if (isNearEnough(pos.X, runX))
                    {
                        _gridMouseOperateState.setOperate(OperateState.VerticalLine);
                        _gridMouseOperateState.setTargetLineIdx(i + 1);
                        return true;
                    }
                }
            }
            // 检查横线
            if (pos.X < Math.Min(this.getOffsetX() + this.getFeatWidth(), this.getFeatWidth()) && pos.X > 0)
            {
                int runY = this.getOffsetY();
                int lineCount = this.getRowsCount();
                // When the parent size must be kept, the bottom border is dropped from the search,
                // so it cannot be grabbed.
                if (isKeepParentSize(false, holdControl))
                {
                    lineCount--;
                }
                for (int i = 0; i < lineCount; i++)
                {
                    AbstractRow row = this.getRow(i);
                    // [TASK ID:64319]套打产品界面右侧制作条码重复时，下方明细表格的文字出现交叉重叠
                    if (i > 0 && this.getRow(i - 1) is SimpleDataGridDetailRow)
                    {
                        SimpleDataGridDetailRow detailRow = (SimpleDataGridDetailRow)this.getRow(i - 1);
                        runY += (getRowDrawingTimes(detailRow) - 1) * detailRow.getFeatHeight() + row.getFeatHeight();
                    }
                    else
                    {
                        runY += row.getFeatHeight();
                    }
                    if (isNearEnough(pos.Y, runY))
                    {
                        _gridMouseOperateState.setOperate(OperateState.HorizontalLine);
                        _gridMouseOperateState.setTargetLineIdx(i + 1);
                        return true;
                    }
                }
            }
            // Nothing was hit, so the state is cleared and later drags do nothing.
            _gridMouseOperateState.setOperate(OperateState.None);
            return false;
        }

        /// <summary>
        /// Builds the preview rectangle for the line being dragged, from the state saved by
        /// mouseMoved. For a column line, x is the width of the columns before the target index
        /// plus the drag offset. For a row line, y is built the same way, counting detail-row
        /// repeats like mouseMoved does. When the parent size is kept, the preview has zero width
        /// or height.
        /// </summary>
        protected override Rectangle getAdjustingLine(Point delta, bool isKeepParentSize)
        {
            int idx = _gridMouseOperateState.getTargetLineIdx();
            if (_gridMouseOperateState.isHorizontalAdjust())
            {
                int previousWidth = 0;
                for (int i = 0; i < idx; i++)
                {
                    previousWidth += this.getColumn(i).getFeatWidth();
                }
                int width = 0;
                if (!isKeepParentSize)
                {
                    width = this.getFeatWidth() - previousWidth;
                }
                return new Rectangle(
                    previousWidth + delta.X + this.getOffsetX(),
                    this.getOffsetY(),
                    width,
                    this.getHeight());
            }
            else if (_gridMouseOperateState.isVerticalAdjust())
            {
                int previousHeight = 0;
                for (int i = 0; i < idx; i++)
                {
                    AbstractRow row = this.getRow(i);
                    // [TASK ID: 100025]套打2.0 格子布局选择自由表格控件错误 
                    if (i > 0 && this.getRow(i - 1) is SimpleDataGridDetailRow)
                    {
                        SimpleDataGridDetailRow detailRow = (SimpleDataGridDetailRow)this.getRow(i - 1);
                        previousHeight += (getRowDrawingTimes(detailRow) - 1) * detailRow.getFeatHeight() + row.getFeatHeight();
                    }
                    else
                    {
                        previousHeight += this.getRow(i).getFeatHeight();
                    }
                }
                int height = 0;
                if (!isKeepParentSize)
                {
                    height = this.getHeight() - previousHeight;
                }
                return new Rectangle(
                    this.getOffsetX(),
                    previousHeight + delta.Y + this.getOffsetY(),
                    this.getFeatWidth(),
                    height);
            }
            return Rectangle.Empty;
        }

        public override void mouseDragged(PageContainer ctrl, Point mousePoint, Point dragStartPoint, IR1Ruler hRuler, IR1Ruler vRuler)
        {
            // A drag only acts when mouseMoved last recorded a column or row adjustment.
            // Keep-parent-size is always passed as false.
            if (_gridMouseOperateState.isHorizontalAdjust() ||
                _gridMouseOperateState.isVerticalAdjust())
            {
                // 表格TextBox不允许设置成KeepParentSize
                this.adjustLine(ctrl, dragStartPoint, mousePoint, false, (Control.ModifierKeys & Keys.Control) != 0, hRuler, vRuler);
            }
        }


        protected override IGridsFactory getGridsFactory()
        {
            return SimpleDataGridFactory.GetPrintDataGridFactory();
        }

        // ------- selection renderer

        public override ICompositeSelectionRenderer getInnerSelectionRenderer()
        {
            ICompositeSelectionRenderer renderer = new GridElementSelectionRenderer();
            renderer.setCompositeObject(this);
            return renderer;
        }

        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            return new string[] {
                R1PrintPropertyPanelProvider.DataGrid,
                R1PrintPropertyPanelProvider.Style,
                R1PrintPropertyPanelProvider.Border,
                R1PrintPropertyPanelProvider.ReportObjectCommon
            };
        }

        /// <summary>
        /// After a resize, each cell's children are fitted again. Children marked to fill
        /// horizontally or vertically are moved to 0 and stretched to the cell's inset size. Nested
        /// containers then lay themselves out, and nested composite containers repeat this walk.
        /// </summary>
        public void layoutAllSubContainer()
        {
            foreach (IContainer subContainer in this.getSubContainers())
            {
                if (subContainer.getChildrenCount() > 0)
                {
                    foreach (IReportObject subComp in subContainer.getChildren())
                    {
                        if (subComp.isHorizontalFill())
                        {
                            subComp.setXLom(0);
                            subComp.setWidthLom(this.getSubContainerInsetsWidthLom(subContainer));
                        }
                        if (subComp.isVerticalFill())
                        {
                            subComp.setYLom(0);
                            subComp.setHeightLom(this.getSubContainerInsetsHeightLom(subContainer));
                        }
                        if (subComp is IContainer)
                        {
                            ((IContainer)subComp).layout();
                        }
                        else if (subComp is ICompositeContainer)
                        {
                            ((ICompositeContainer)subComp).layoutAllSubContainer();
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Each cell acts as a sub container. The conversion assumes every entry of the cell list
        /// implements IContainer.
        /// </summary>
        public IContainer[] getSubContainers()
        {
            return (IContainer[])this.getCellsList().ToArray(typeof(IContainer));
        }

        /// <summary>
        /// Children can only be attached to cells. The child's parent is then recorded as the
        /// element path of that cell inside this table, not as the cell object.
        /// </summary>
        public void addChild(IContainer subElement, IReportObject child)
        {
            if (!(subElement is AbstractCell))
            {
                throw new ArgumentException("SubElement must be Cell");
            }
            subElement.addChild(child, null);
            ElementPath elementPath = this.makeElementPath((AbstractCell)subElement);
            child.setParent(elementPath);
        }

        /// <summary>
        /// Detaches the child and clears its parent path, the reverse of addChild.
        /// </summary>
        public void removeChild(IContainer subElement, IReportObject child)
        {
            subElement.removeChild(child);
            child.setParent(null);
        }

        /// <summary>
        /// The usable width is the cell's logical width (the whole merge block if it is in one)
        /// minus the left and right padding. The padding is not subtracted when there is no style,
        /// or when DesignerConfig.ControlDockFill is true for the cell's template id.
        /// </summary>
        public int getSubContainerInsetsWidthLom(IContainer subElement)
        {
            AbstractCell cell = (AbstractCell)subElement;
            int width = this.getCellWidthLom(cell);
            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style = cell.GetStyle();
            if (style != null)
            {
                //是否为文字类报表项
                if (!DesignerConfig.ControlDockFill(cell.DBTemplateId))
                    return width - style.getPadding().getLeft() - style.getPadding().getRight();
            }
            return width;
        }

        /// <summary>
        /// The height counterpart of getSubContainerInsetsWidthLom: it subtracts the top and bottom
        /// padding under the same two conditions.
        /// </summary>
        public int getSubContainerInsetsHeightLom(IContainer subElement)
        {
            AbstractCell cell = (AbstractCell)subElement;
            int height = this.getCellHeightLom(cell);
            Kingdee.BOS.NotePrinting.ZENTEDEX.Style.Style style = cell.GetStyle();
            if (style != null)
            {
                //是否为文字类报表项
                if (!DesignerConfig.ControlDockFill(cell.DBTemplateId))
                    return height - style.getPadding().getTop() - style.getPadding().getBottom();
            }
            return height;
        }

        /// <summary>
        /// A merged cell reports the whole block height. Otherwise the X part of getIndexOfCell is
        /// the row index.
        /// </summary>
        private int getCellHeightLom(AbstractCell cell)
        {
            MergeBlock mb = cell.getMergeBlock();
            if (mb != null)
            {
                return mb.getBlockHeightLom(this);
            }
            int idx = this.getIndexOfCell(cell).X;
            return this.getRow(idx).getHeightLom();
        }

        /// <summary>
        /// Here the Y part of getIndexOfCell is the column index.
        /// </summary>
        private int getCellWidthLom(AbstractCell cell)
        {
            MergeBlock mb = cell.getMergeBlock();
            if (mb != null)
            {
                return mb.getBlockWidthLom(this);
            }
            int idx = this.getIndexOfCell(cell).Y;
            return this.getColumn(idx).getWidthLom();
        }

        /// <summary>
        /// Returns the smallest free vertical space left in the cells of a row: the inset height
        /// minus the lowest child bottom. Covered cells of a merge block are redirected to the
        /// block's top-left cell, which holds the children. Example: two cells with inset heights
        /// 100 and 80 and children reaching 60 and 70 give min(40, 10) = 10. With no columns, the
        /// row height is returned.
        /// </summary>
        protected override int getRowChildrenMinRemain(int rowIdx)
        {
            int minRemain = Int32.MaxValue;
            for (int j = 0; j < this.getColumnsCount(); j++)
            {
                SimpleDataGridCell c = (SimpleDataGridCell)this.getCell(rowIdx, j);
                MergeBlock mb = c.getMergeBlock();
                if (mb != null)
                {
                    if (!mb.isFirstCell(rowIdx, j))
                    {
                        c = (SimpleDataGridCell)this.getCell(mb.getTop(), mb.getLeft());
                    }
                }
                int temp = ContainerUtil.searchChildrenMaxBottom(c);
                int value = this.getSubContainerInsetsHeightLom(c) - temp;
                if (value < minRemain)
                {
                    minRemain = value;
                }
            }
            if (minRemain == Int32.MaxValue)
            {
                minRemain = this.getRow(rowIdx).getHeightLom();
            }
            return minRemain;
        }

        /// <summary>
        /// The column counterpart of getRowChildrenMinRemain: it uses inset widths and the
        /// rightmost child edge, and falls back to the column width when there are no rows.
        /// </summary>
        protected override int getColumnChildrenMinRemain(int colIdx)
        {
            int minRemain = Int32.MaxValue;
            for (int i = 0; i < this.getRowsCount(); i++)
            {
                SimpleDataGridCell c = (SimpleDataGridCell)this.getCell(i, colIdx);
                MergeBlock mb = c.getMergeBlock();
                if (mb != null)
                {
                    if (!mb.isFirstCell(i, colIdx))
                    {
                        c = (SimpleDataGridCell)this.getCell(mb.getTop(), mb.getLeft());
                    }
                }
                int temp = ContainerUtil.searchChildrenMaxRight(c);
                int value = this.getSubContainerInsetsWidthLom(c) - temp;
                if (value < minRemain)
                {
                    minRemain = value;
                }
            }
            if (minRemain == Int32.MaxValue)
            {
                minRemain = this.getColumn(colIdx).getWidthLom();
            }
            return minRemain;
        }

        /// <summary>
        /// Every completed row or column adjustment ends by refitting the cell children.
        /// </summary>
        public override void afterAdjusted()
        {
            this.layoutAllSubContainer();
        }
        /// <summary>
        /// Marks the no-print property as unsupported for this element.
        /// </summary>
        public IList getUnsupportedPropertyKeys()
        {
            return new List<string>() { PanelElementCommon.NSP_NoPrint };
        }
        public override bool isVerticalResizable()
        {
            return true;
        }

        /// <summary>
        /// Starts from the base class's error info, or from an empty one when the base reports
        /// nothing. When the detail row has a non-zero repeat count, it adds an advisory for every
        /// group and normal row, naming the row id. Null is returned when no message was collected.
        /// getIndexOfDetailRow throws if the table has no detail row.
        /// </summary>
        public override ReportEleErrorInfo checkProperty()
        {
            ReportEleErrorInfo info = null;
            if (base.checkProperty() != null)
            {
                info = base.checkProperty();
            }
            else
            {
                info = new ReportEleErrorInfo(this);
            }

            if (((SimpleDataGridDetailRow)this.getRow(getIndexOfDetailRow())).getRepeatTimes() != 0)
            {
                for (int i = 0, n = this.getRowsCount(); i < n; i++)
                {
                    AbstractRow row = this.getRow(i);
                    if (row is AbstractGroupRow)
                    {
                        info.addInfo(ResManager.LoadKDString("数据行是套打型,建议分组行", "002024030006826", SubSystemType.BOS, new object[0])
                             + row.GetId() + ResManager.LoadKDString("设置每页出现", "002024030006829", SubSystemType.BOS, new object[0]));
                    }
                    else if (row is AbstractNormalRow)
                    {
                        info.addInfo(ResManager.LoadKDString("数据行是套打型,建议普通行", "002024030006832", SubSystemType.BOS, new object[0])
                            + row.GetId() + ResManager.LoadKDString("设置每页出现", "002024030006829", SubSystemType.BOS, new object[0]));
                    }
                }
            }

            if (info.getInfosSize() > 0)
            {
                return info;
            }
            return null;
        }

        /// <summary>
        /// The constant type code for this element kind.
        /// </summary>
        public override int ElementType
        {
            get { return 6002; }
        }
    }
}
