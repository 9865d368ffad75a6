/*
 * Models a printable data grid in the note-print designer, made of rows (header and footer copies
 * of the detail row, detail rows, group rows and normal rows), columns and cells, where every cell
 * also acts as a container for child report objects. Editing actions go through row and column
 * indices: removing rows, binding fields dropped onto cells, and hit-testing and dragging divider
 * lines. Positions are built from summed feat heights in which a detail row counts once per drawn
 * copy, as given by getRowDrawingTimes, so positioning, hit-testing and adjust lines use the same
 * layout. After a resize, afterAdjusted lays out the children of each cell again from the cell's
 * inner size. When printing is set up, InitDynamicColumns asks a plug-in proxy for dynamic
 * columns, expands each dynamic design column into several columns, and then shifts merge blocks
 * to the new column indices.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.NotePrint;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Merge;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property.Check;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Renderer.Selection;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Data;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Model;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Renderer;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid;
using Kingdee.BOS.Resource;
using KDMessageBox = Kingdee.BOS.WinForm.KDMessageBox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.DataGrid
{
    /// <summary>
    /// Grid element that is also a composite container: each cell serves as a sub-container for
    /// report objects, and the grid marks the no-print property as unsupported for itself.
    /// </summary>
    public class DataGrid : AbstractDataGrid, ICompositeContainer, ICompositeObject, IPropertyUnsupported
    {
        protected override IReportObjectRenderer CreateRenderer()
        {
            // Supplies the renderer that draws this grid in the designer.
            return new DataGridRenderer();
        }

        public DataGrid()
            : base()
        {
            // A new grid starts with printing switched on.
            setPrint(true);
        }

        /// <summary>
        /// Decides whether a column or row may be deleted. A column needs at least one other column
        /// to remain, and a row needs at least one other row; any other element is left to the base
        /// class.
        /// </summary>
        public override bool isSubElementCanRemove(IElement ele)
        {
            if (ele is AbstractColumn && getColumnsCount() < 2)
            {
                return false;
            }
            if (ele is AbstractRow)
            {
                if (getRowsCount() < 2) { return false; }
                // Header and footer copies of the detail row, flagged by isBackwardForward, can
                // always be removed once the row-count check has passed.
                if (((IDataGridRow)ele).isBackwardForward()) { return true; }
                if (ele is AbstractDetailRow)
                {
                    // isMoreThanOneDetailRow returns false, so this branch never returns and
                    // control falls through to the final return.
                    if (isMoreThanOneDetailRow()) return true;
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
            else
            {
                return base.isSubElementCanRemove(ele);
            }
            // Reached only by a detail row that is not a header or footer copy, after the
            // detail-row count check has declined it.
            return true;
        }

        /// <summary>
        /// 移除行
        /// </summary>
        /// <param name="ele"></param>
        /// <returns></returns>
        public override bool removeSubElement(IElement ele)
        {
            // Rows are removed by kind: header and footer copies and normal rows are removed
            // directly, group rows go through deleteGroupRow, and elements that are not rows go to
            // the base class.
            if (ele is AbstractRow)
            {
                if (((IDataGridRow)ele).isBackwardForward())
                {
                    return removeRow((AbstractRow)ele);
                }
                if (ele is AbstractDetailRow)
                {
                    // isMoreThanOneDetailRow returns false, so a detail row that is not a header
                    // or footer copy is not removed here and the method ends by returning false.
                    if (isMoreThanOneDetailRow()) return removeRow((AbstractRow)ele);
                }
                else if (ele is AbstractGroupRow)
                {
                    return deleteGroupRow((AbstractGroupRow)ele);
                }
                else
                {
                    return removeRow((AbstractRow)ele);
                }
            }
            else
            {
                return base.removeSubElement(ele);
            }
            return false;
        }

        /// <summary>
        /// Removes a group row together with the rows of the same group on the other side of the
        /// detail row. It returns false, and removes nothing, when no such partner row is found.
        /// </summary>
        private bool deleteGroupRow(AbstractGroupRow row)
        {
            //如果相邻行是同一分组的分组行，则可以直接删除
            if (isNextRowSameGroup(row))
            {
                // If a neighbouring row already belongs to the same group, only the selected row
                // is removed and the other rows of that group stay.
                return removeRow(row);
            }
            else
            {
                int index = getIndexOfRow(row);//删除的分组行的索引
                int detailRowIndex = getIndexOfDetailRow();
                bool ret = false;
                int endIdx;//终止的行数
                int startIdx;//起始的行数
                // Group row below the detail row: every row from index 0 to detailRowIndex - 1 is
                // checked for the same group.
                if (index > detailRowIndex)
                {//单据体在上
                    endIdx = detailRowIndex - 1;//单据体上一行
                    startIdx = 0;
                }
                else
                {//单据体在下
                    // Group row above the detail row: the scan finds the last row of the first
                    // contiguous run of same-group rows below the detail row. Rows before the run
                    // are skipped, and the first non-matching row after the run ends the scan.
                    // Example: rows G(0), D(1), N(2), G(3), G(4), N(5) give preIdx 4.
                    int preIdx = -1;
                    endIdx = detailRowIndex + 1;//单据体下一行
                    startIdx = getRowsCount();//最后一行
                    for (int i = endIdx; i < startIdx; i++)
                    {
                        if (isSameGroup(row, getRow(i)))
                        {//相同的分组行(未处理行唯一和匹配的组行相互替换的情况)
                            preIdx = i;
                        }
                        else
                        {
                            if (preIdx == -1)
                            {
                                continue;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    // When no matching row exists below the detail row, preIdx stays -1, the
                    // deletion loop below does not run, and the method returns false.
                    endIdx = preIdx;
                    startIdx = detailRowIndex + 1;
                }

                //因为是往上走所以先删下面的
                for (int i = endIdx; i >= startIdx; i--)
                {
                    // The walk goes from the bottom up, so removing a row does not shift the
                    // indices of rows not yet visited. Continuing the example, rows 4 and then 3
                    // are removed, and after that the original row 0.
                    if (isSameGroup(row, getRow(i)))
                    {//相同的分组行(未处理行唯一和匹配的组行相互替换的情况)
                        removeRow(getRow(i));
                        ret = true;
                    }
                }

                // The selected row is removed only after at least one partner row has been
                // removed.
                if (ret)
                {//处理了分组行
                    removeRow(row);//删除当前行
                    return true;
                }
                else return false;
            }
        }

        /// <summary>
        /// Returns the index of the first detail row that is not a header or footer copy.
        /// deleteGroupRow and checkProperty call it, and it throws when the grid has no such row.
        /// </summary>
        public int getIndexOfDetailRow()
        {
            //遍历行
            for (int i = 0; i < getRowsCount(); i++)
            {
                AbstractRow row = getRow(i);
                if (row is AbstractDetailRow)
                {
                    if (!((IDataGridRow)row).isBackwardForward())
                    {
                        return i;
                    }
                }
            }
            throw new Exception("The DataGrid has no DetailRow. It's invalid.");
        }

        /// <summary>
        /// 根据getReportDataValue来判断相邻行是不是分组行
        /// </summary>
        /// <param name="groupRow"></param>
        /// <returns></returns>
        private bool isNextRowSameGroup(AbstractGroupRow groupRow)
        {
            // The name says "next", but both the row above and the row below are checked; a row at
            // the top or bottom edge skips the neighbour it does not have.
            int index = getIndexOfRow(groupRow);
            if (index > 0)
            {
                if (isSameGroup(groupRow, getRow(index - 1)))
                {
                    return true;
                }
            }
            if (index < getRowsCount() - 1)
            {
                if (isSameGroup(groupRow, getRow(index + 1)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 判断该行与分组行对比
        /// </summary>
        /// <param name="targetRow">分组行</param>
        /// <param name="compareRow">对比行</param>
        /// <returns></returns>
        private bool isSameGroup(AbstractGroupRow targetRow, AbstractRow compareRow)
        {
            // Only group rows can match. Their groups are compared with ==, and every other kind
            // of row returns false.
            if (compareRow is AbstractGroupRow)
            {
                return targetRow.getGroup() == ((AbstractGroupRow)compareRow).getGroup();
            }
            return false;
        }

        private bool isMoreThanOneDetailRow()
        {
            // Returns false in every case, which makes the detail-row branches in
            // isSubElementCanRemove and removeSubElement fall through.
            return false;
        }

        /// <summary>
        /// Returns the half-open row range [start, end) of the first run of consecutive detail
        /// rows. Example: rows N, D, D, N give {1, 3}. When the run reaches the last row, end
        /// becomes the row count. With no detail row at all, the result is {0, rowCount}.
        /// </summary>
        public override int[] locateDetailRow()
        {
            int[] result = new int[2];
            // -1 marks that no end has been found yet, so the fallback below can use the row count
            // instead.
            result[1] = -1;

            bool isFindBeginIndex = true;
            int rowCount = getRowsCount();
            for (int i = 0; i < rowCount; i++)
            {
                if (isFindBeginIndex && getRow(i) is AbstractDetailRow)
                {
                    result[0] = i;
                    isFindBeginIndex = false;
                }
                else if (!isFindBeginIndex && !(getRow(i) is AbstractDetailRow))
                {
                    result[1] = i;
                    break;
                }
            }
            if (result[1] < 0)
            {
                result[1] = rowCount;
            }
            return result;//行数区间
        }

        public override IBindDataSource GetDataSource()
        {
            // The bound data source is created on first access and reused afterwards, so the GetDs
            // and SetDs calls in BindDraggedData all work on one object.
            if (_bindDs == null)
            {
                _bindDs = new R1PrintBindDataSource();
            }
            return _bindDs;
        }


        public override String GetType()
        {
            // Returns the node type constant of a data grid as a string, not a runtime Type.
            return R1PrintConstant.Node_DataGrid;
        }

        /**
         * 判断当前控件能否是这种类型, 是否是可绑定对象
         * @param mc 不同产品的元数据类型
         **/
        public override bool IsDraggedCanBind(object mc, Field mf, IElement subElement)
        {
            // A drop can be bound only onto a grid cell, and only when both a metadata object and
            // a field are present.
            return mc != null && mf != null && subElement is DataGridCell;
        }

        /**
         * 对象绑定数据
         * @param dsName 数据源
         * @param mf 不同产品的数据属性类型, 即要绑定字段
         * @param subElement 当前绑定到的控件
         * @param ctrl 拖拽后释放鼠标的控件
         * @param promptTitle 提示标题
         **/
        public override void BindDraggedData(string dsName, Field mf, IElement subElement, Control ctrl, string promptTitle, Object mouseEvent)
        {
            // Set when the user agrees to switch the grid's data source. It then forces both the
            // new source and a plain field value into the target cell, without asking about
            // merging.
            bool isTable = false;

            // The confirmation appears only when a source is already set, the dropped item is not
            // a formula, and the dropped source name differs from the current one.
            if (!string.IsNullOrEmpty(GetDataSource().GetDs()) && !dsName.Equals("formula") && !Kingdee.BOS.NotePrinting.Ctrl.Common.Util.StringUtil.Equals(GetDataSource().GetDs(), dsName))
            {
                StringBuilder sbMsgTxt = new StringBuilder();
                sbMsgTxt.AppendFormat(ResManager.LoadKDString("当前数据表绑定的数据源，将由{0}变成{1}，", "002024030024032", SubSystemType.KLPrint), GetDataSource().GetDs(), dsName);
                sbMsgTxt.Append(ResManager.LoadKDString("其它单元格已绑定字段可能丢失。", "002024030006811", SubSystemType.KLPrint));
                sbMsgTxt.AppendFormat(ResManager.LoadKDString("确定吗？{0}", "002024030024033", SubSystemType.KLPrint), "\r\n");
                sbMsgTxt.Append(ResManager.LoadKDString("注意: 请不要将多个数据表格指定为同一个数据源。", "002024030006817", SubSystemType.KLPrint));

                DialogResult rst = KDMessageBox.Show(sbMsgTxt.ToString(), ResManager.LoadKDString("系统提示", "002024030006625", SubSystemType.KLPrint), MessageBoxButtons.YesNoCancel);
                // Cancel aborts the whole drop. No keeps the old source and goes on to the
                // cell-level merge logic below.
                if (rst == DialogResult.Cancel)
                {
                    return;
                }
                else if (rst == DialogResult.Yes)
                {
                    isTable = true;
                }
            }

            // IsDraggedCanBind accepts only DataGridCell targets, so this cast holds for drops
            // that passed that check.
            DataGridCell cell = (DataGridCell)subElement;
            if (!dsName.Equals("formula"))
            {
                // An empty source is filled in from the first non-formula drop; a source that is
                // already set changes only after the user answered Yes.
                if (string.IsNullOrEmpty(GetDataSource().GetDs()) || isTable)
                {
                    //默认
                    GetDataSource().SetDs(dsName);
                }
            }

            // A formula field becomes a Text value that starts with '='. The two page-number
            // shortcuts "X/Y" and "X,Y" are replaced first by localized expressions built from
            // GetPageNumber() and GetPageTotal().
            if (mf.IsFormula)
            {
                string fieldName = mf.Name;

                if (mf.Name.Equals("X/Y"))
                {
                    fieldName = ResManager.LoadKDString("第GetPageNumber()/GetPageTotal()页", "002024030006820", SubSystemType.KLPrint);
                }
                else if (mf.Name.Equals("X,Y"))
                {
                    fieldName = ResManager.LoadKDString("第GetPageNumber()页, 共GetPageTotal()页", "002024030006823", SubSystemType.KLPrint);
                }

                //设置显示公式
                cell.setValue(new Text("=" + fieldName));
            }
            else
            {
                // After a source switch the cell is overwritten without any merge question.
                if (isTable)
                {
                    cell.setValue(CellField.create(mf));
                }
                else
                {
                    // Without a source switch, the cell's current value decides the outcome: an
                    // empty cell simply takes the field, while an existing binding may lead to a
                    // merge question.
                    object value = cell.getValue();
                    if (value == null)
                    {
                        cell.setValue(CellField.create(mf));
                    }
                    else
                    {
                        // The cell is already bound to one field. Yes turns both fields into a
                        // GetValue list, so fields A and B become GetValue("A"),GetValue("B"). No
                        // replaces the old field, and Cancel leaves the cell as it was.
                        if (value is Field)
                        {
                            string fieldName = (value as Field).Name;
                            string save = ResManager.LoadKDString("此控件已绑定字段, 您需要合并显示么?", "002024030024182", SubSystemType.KLPrint);
                            DialogResult out1 = KDMessageBox.Show(save, "", MessageBoxButtons.YesNoCancel);
                            if (out1 == DialogResult.Yes)
                            {
                                String valueMerge = string.Format("GetValue(\"{0}\"),GetValue(\"{1}\")", fieldName, mf.Name);
                                cell.setEditedValue(valueMerge);
                            }
                            else if (out1 == DialogResult.No)
                            {
                                cell.setValue(CellField.create(mf));
                            }
                        }
                        else
                        {
                            // Any other existing value is examined through its text. A value that
                            // already contains GetValue is treated as a merged list, and one more
                            // GetValue entry can be appended to it.
                            string valueMerge = value.ToString();
                            if (valueMerge.Contains("GetValue"))
                            {
                                string save = ResManager.LoadKDString("此控件已设置合并显示, 您需要继续添加么?", "002024030024183", SubSystemType.KLPrint);
                                DialogResult out1 = KDMessageBox.Show(save, "", MessageBoxButtons.YesNoCancel);
                                if (out1 == DialogResult.Yes)
                                {
                                    valueMerge = valueMerge + ",GetValue(\"" + mf.Name + "\")";
                                    cell.setEditedValue(valueMerge);
                                }
                                else if (out1 == DialogResult.No)
                                {
                                    cell.setValue(CellField.create(mf));
                                }
                            }
                            else
                            {
                                // An existing value that is neither a field nor a merged list is
                                // replaced by the dropped field without asking.
                                cell.setValue(CellField.create(mf));
                            }
                        }
                    }
                }
            }

        }
        /// <summary>
        /// 获取生成id的前缀
        /// </summary>
        /// <returns></returns>
        public override string GetIdPrefix()
        {
            // Prefix used when IDs are generated for new data grids.
            return "dataGrid";
        }

        /// <summary>
        /// 获取类型的提示
        /// </summary>
        /// <returns></returns>
        public override string GetTypePrompt()
        {
            // Localized type name shown as the prompt for this element.
            return ResManager.LoadKDString("数据表格", "002024030006745", SubSystemType.KLPrint);
        }

        /// <summary>
        /// Sums the row heights in Lom units, multiplying each by its drawing count so that a
        /// repeated detail row adds once per copy. Example: rows of 100, 50 repeated 4 times and 80
        /// give 100 + 200 + 80 = 380.
        /// </summary>
        public override int getHeightLom()
        {
            int ret = 0;
            for (int i = 0; i < getRowsCount(); i++)
            {
                AbstractRow ar = getRow(i);
                ret += ar.getHeightLom() * getRowDrawingTimes(ar);
            }
            return ret;
        }

        public override int getFeatHeight()
        {
            // Makes the same sum in feat units over all rows.
            return addRowHeight(0, getRowsCount());
        }

        /// <summary>
        /// 计算每行的高度
        /// </summary>
        /// <param name="fromIdx"></param>
        /// <param name="toIdx"></param>
        /// <returns></returns>
        private int addRowHeight(int fromIdx, int toIdx)
        {
            // Covers the half-open range [fromIdx, toIdx). An empty range gives 0, which is the
            // top edge that getRelativePosition uses for row 0.
            int ret = 0;
            for (int i = fromIdx; i < toIdx; i++)
            {
                AbstractRow ar = getRow(i);
                ret += ar.getFeatHeight() * getRowDrawingTimes(ar);
            }
            return ret;
        }

        /// <summary>
        /// 取得一行重复的次数。当行的ElementKey属性为变量时相应的实体对象委托该类解决。
        /// </summary>
        /// <returns></returns>
        public override int getRowDrawingTimes(AbstractRow row)
        {
            // Only a DataGridDetailRow repeats; every other kind of row is drawn once.
            if (row is DataGridDetailRow)
            {
                int times = ((DataGridDetailRow)row).getRepeatTimes();
                // A repeat count of 0 means the row is drawn a single time.
                if (times == 0)
                {
                    return 1;
                }
                else
                {
                    //表头表尾
                    AbstractRow[] forwardBackwardRow = getBackwardForwardRow();
                    // Header and footer copies of the detail row each take one slot from the
                    // repeat count. Example: a repeat of 10 with both copies present gives 8, and
                    // a repeat of 1 with only a header copy gives 0, which is raised to 1.
                    if (forwardBackwardRow[0] is DataGridDetailRow) times--;
                    if (forwardBackwardRow[1] is DataGridDetailRow) times--;
                    return times > 0 ? times : 1;
                }
            }
            return 1;
        }

        public override void setHeightLom(int height)
        {
            // Stores the new height, passes it to GridLayoutUtil.layoutPrintGridHeight so the grid
            // is laid out again, and then notifies listeners with the old and new values.
            int old = _heightLom;
            _heightLom = height;
            //添加布局
            Kingdee.BOS.PrintModel.ReportOne.Form.Designer.Util.GridLayoutUtil.layoutPrintGridHeight(this, _heightLom);
            firePropertyChange("heightLom", old, height);
        }

        public override int getWidthLom()
        {
            // The width is computed from the sum of the column widths, not read from _widthLom.
            int ret = 0;
            for (int i = 0, size = getColumnsCount(); i < size; i++)
            {
                ret += getColumn(i).getWidthLom();
            }
            return ret;
        }

        public override void setWidthLom(int width)
        {
            int old = _widthLom;
            // Same pattern as setHeightLom: it stores the value, lays the grid out again through
            // GridLayoutUtil.layoutWidth, and then fires the change with the old and new values.
            _widthLom = width;
            //添加布局
            Kingdee.BOS.PrintModel.ReportOne.Form.Designer.Util.GridLayoutUtil.layoutWidth(this, _widthLom);
            firePropertyChange("widthLom", old, width);
        }

        public override Point getRelativePosition(IElement ele)
        {
            // The index Point holds the row index in X and the column index in Y, as
            // getIndexOfCell returns them. For a row only X is set and for a column only Y, so the
            // other coordinate stays at the grid edge.
            Point index = new Point(0, 0);
            if (ele is AbstractCell)
            {
                index = getIndexOfCell((AbstractCell)ele);
            }
            else if (ele is AbstractRow)
            {
                index.X = getIndexOfRow((AbstractRow)ele);
            }
            else if (ele is AbstractColumn)
            {
                index.Y = getIndexOfColumn((AbstractColumn)ele);
            }

            // The top edge sums the drawn heights of all rows above, repeats included; the left
            // edge sums the feat widths of the preceding columns. Example: columns 60 and 40 wide
            // and rows 20 and 15×3 high put cell (row 1, column 1) at x = 60 and y = 20 before the
            // offsets are added.
            int y = addRowHeight(0, index.X);
            int x = 0;//行数为0在最左处位置为0
            for (int i = 0; i < index.Y; i++)
            {
                x += getColumn(i).getFeatWidth();
            }

            // The grid offsets move the point into the coordinate space the grid is drawn in.
            return new Point(x + getOffsetX(), y + getOffsetY());
        }

        public override Rectangle getSubElementRectangle(IElement ele)
        {
            Rectangle result = new Rectangle();
            Point lt = getRelativePosition(ele);
            if (ele is AbstractCell)
            {
                Point index = getIndexOfCell((AbstractCell)ele);
                // A cell that is not found in the grid gives an empty rectangle.
                if (index.X < 0 || index.Y < 0) return Rectangle.Empty;
                result.X = lt.X;
                result.Y = lt.Y;
                MergeBlock block = ((AbstractCell)ele).getMergeBlock();
                // Only the top-left cell of a merge block gets the full size of the block; other
                // cells inside the block keep the size of their own row and column.
                if (block != null && block.isFirstCell(index.X, index.Y))
                {
                    result.Width = block.getBlockWidth(this);
                    result.Height = block.getBlockHeight(this);
                }
                else
                {
                    result.Width = getColumn(index.Y).getFeatWidth();
                    result.Height = getRow(index.X).getFeatHeight();
                }
            }
            else if (ele is AbstractRow)
            {
                // A row spans the full grid width. A row that is not in the grid keeps height 0.
                result.X = getOffsetX();
                result.Y = lt.Y;
                result.Width = getFeatWidth();
                int idx = getIndexOfRow((AbstractRow)ele);
                if (idx >= 0) result.Height = getRow(idx).getFeatHeight();
            }
            else if (ele is AbstractColumn)
            {
                // A column spans the full grid height. A column that is not in the grid keeps
                // width 0.
                result.X = lt.X;
                result.Y = getOffsetY();
                result.Height = getFeatHeight();
                int idx = getIndexOfColumn((AbstractColumn)ele);
                if (idx >= 0) result.Width = getColumn(idx).getFeatWidth();
            }
            return result;
        }

        protected int getIndexOfRowByPoint(int pixelYAtGrid)
        {
            // Maps a y coordinate to the row whose drawn band contains it, counting repeat copies.
            // Example: with offset 0, a row 0 of 20 and a detail row of 15 repeated 3 times, y =
            // 50 passes 20 and lies below 65, so it gives row 1; y = 70 gives -1.
            if (pixelYAtGrid < 0) { return -1; }
            int sumFeatHeight = getOffsetY();
            for (int i = 0, j = getRowsCount(); i < j; i++)
            {
                AbstractRow ar = getRow(i);
                sumFeatHeight += ar.getFeatHeight() * getRowDrawingTimes(ar);
                if (pixelYAtGrid < sumFeatHeight) { return i; }
            }
            return -1;
        }

        protected override int getIndexOfColumnByPoint(int pixelXAtGrid)
        {
            // Same lookup for columns, using feat widths only, because columns do not repeat.
            if (pixelXAtGrid < 0) { return -1; }
            int sumFeatWidth = getOffsetX();
            for (int i = 0, j = getColumnsCount(); i < j; i++)
            {
                sumFeatWidth += getColumn(i).getFeatWidth();
                if (pixelXAtGrid < sumFeatWidth) { return i; }
            }
            return -1;
        }

        public override bool mouseMoved(MouseEventArgs evt, Point ptAtPage)
        {
            //相对坐标
            Point basePoint = ContainerUtil.getPointAtPage(this);
            // Hit-tests the pointer against the grid edges and divider lines in a fixed order. The
            // first match stores an operation code and a target line index in
            // _gridMouseOperateState and returns true. This line turns the page point into
            // coordinates relative to the grid.
            Point relativePoint = ptAtPage;
            relativePoint.Offset(-basePoint.X, -basePoint.Y);

            int idx;
            //1.验证是不是在左边线上
            if (isNearEnough(relativePoint.X, 0))
            {
                // Near the left edge, the row under the pointer is recorded with code 48.
                idx = getIndexOfRowByPoint(relativePoint.Y);
                if (idx >= 0)
                {
                    _gridMouseOperateState.setOperate(48);
                    _gridMouseOperateState.setTargetLineIdx(idx);
                    return true;
                }
            }
            //2.验证是不是在上边线上
            if (isNearEnough(relativePoint.Y, 0))
            {
                // Near the top edge, the column under the pointer is recorded with code 64.
                idx = getIndexOfColumnByPoint(relativePoint.X);
                if (idx >= 0)
                {
                    _gridMouseOperateState.setOperate(64);
                    _gridMouseOperateState.setTargetLineIdx(idx);
                    return true;
                }
            }
            //3.调整列宽
            bool keepParentSize = !((Control.ModifierKeys & Keys.Control) == 0);//按下Ctrl键并拖动列分割线时，保持报表大小不变。
            // Column dividers are tested only while y lies inside the grid's height. Holding Ctrl
            // asks for the parent size to be kept.
            if (relativePoint.Y < Math.Min(getOffsetY() + getFeatHeight(), getFeatHeight()) && relativePoint.Y > 0)
            {//判断鼠标是否在垂直分割线附近
                int xStart = getOffsetX();
                int end = getColumnsCount();
                // When the parent size is kept, the outer right edge is left out, so only inner
                // dividers can be picked.
                if (isKeepParentSize(true, keepParentSize))
                {
                    end--;
                }
                for (int i = 0; i < end; i++)
                {
                    xStart += getColumn(i).getFeatWidth();
                    if (isNearEnough(relativePoint.X, xStart))
                    {
                        _gridMouseOperateState.setOperate(16);
                        // Line index i + 1 names the divider after column i; for example, the line
                        // between columns 0 and 1 has index 1.
                        _gridMouseOperateState.setTargetLineIdx(i + 1);
                        return true;
                    }
                }
            }
            //4.调整行高
            if (relativePoint.X < Math.Min(getOffsetX() + getFeatWidth(), getFeatWidth()) && relativePoint.X > 0)
            {//判断鼠标是否在水平分割线附近
                int yStart = getOffsetY();
                int end = getRowsCount();
                // Row dividers follow the same rule; when the parent size is kept, the bottom edge
                // is left out.
                if (isKeepParentSize(false, keepParentSize))
                {
                    end--;
                }
                for (int i = 0; i < end; i++)
                {
                    AbstractRow row = getRow(i);
                    // The extra copies of a preceding detail row are added only when the next row
                    // is reached. So the line tested right after a detail row lies below its first
                    // copy, while later lines include all copies. Example: a detail row of 15
                    // repeated 3 times followed by a row of 20 adds 2×15 + 20 = 50.
                    if (i > 0 && getRow(i - 1) is DataGridDetailRow)
                    {
                        DataGridDetailRow pre = (DataGridDetailRow)getRow(i - 1);
                        yStart += (getRowDrawingTimes(pre) - 1) * pre.getFeatHeight() + row.getFeatHeight();
                    }
                    else
                    {
                        yStart += row.getFeatHeight();
                    }
                    if (isNearEnough(relativePoint.Y, yStart))
                    {
                        _gridMouseOperateState.setOperate(32);
                        _gridMouseOperateState.setTargetLineIdx(i + 1);
                        return true;
                    }
                }
            }
            // When nothing is hit, the operation code is reset to 0 and the event is not consumed.
            _gridMouseOperateState.setOperate(0);
            return false;
        }

        protected override Rectangle getAdjustingLine(Point delta, bool isKeepParentSize)
        {
            // Builds the preview rectangle for the divider chosen in mouseMoved, moved by delta.
            int idx = _gridMouseOperateState.getTargetLineIdx();
            if (_gridMouseOperateState.isHorizontalAdjust())
            {
                // For a horizontal adjust, the line's x is the summed width of the columns before
                // it plus delta. The rectangle stretches over the remaining width to the right, or
                // has width 0 when the parent size is kept.
                int tempWidth = 0;
                for (int i = 0; i < idx; i++)
                {
                    tempWidth += getColumn(i).getFeatWidth();
                }
                int w = 0;
                if (!isKeepParentSize)
                {
                    w = getFeatWidth() - tempWidth;
                }
                return new Rectangle(tempWidth + delta.X + getOffsetX(), getOffsetY(), w, getHeight());//水平移动
            }
            else if (_gridMouseOperateState.isVerticalAdjust())
            {
                // For a vertical adjust, y accumulates the same way as in mouseMoved, so the
                // preview starts at the line that was hit. Its height is the rest of getHeight, or
                // 0 when the parent size is kept.
                int tempHeight = 0;
                for (int i = 0; i < idx; i++)
                {
                    AbstractRow row = getRow(i);
                    if (i > 0 && getRow(i - 1) is DataGridDetailRow)
                    {
                        DataGridDetailRow pre = (DataGridDetailRow)getRow(i - 1);
                        tempHeight += (getRowDrawingTimes(pre) - 1) * pre.getFeatHeight() + row.getFeatHeight();
                    }
                    else
                    {
                        tempHeight += getRow(i).getFeatHeight();
                    }
                }
                int h = 0;
                if (!isKeepParentSize)
                {
                    h = getHeight() - tempHeight;
                }
                return new Rectangle(getOffsetX(), tempHeight + delta.Y + getOffsetY(), getFeatWidth(), h);//垂直移动，  
            }
            return Rectangle.Empty;
        }

        public override void mouseDragged(PageContainer ctrl, Point mousePoint, Point dragStartPoint, ReportOne.Common.GUI.Ruler.IR1Ruler hRuler, ReportOne.Common.GUI.Ruler.IR1Ruler vRuler)
        {
            // Only divider adjustments react to dragging. Ctrl, read during the drag, asks for the
            // parent size to be kept.
            if (_gridMouseOperateState.isHorizontalAdjust() || _gridMouseOperateState.isVerticalAdjust())
            {
                adjustLine(ctrl, dragStartPoint, mousePoint, false, !((Control.ModifierKeys & Keys.Control) == 0), hRuler, vRuler);//调整线条
            }
        }

        protected override IGridsFactory getGridsFactory()
        {
            // The factory creates the columns and cells that FillDynamicColumns inserts.
            return DataGridFactory.getPrintDataGridFactory();
        }

        /// <summary>
        /// 获得内部所支持的选中画笔
        /// </summary>
        /// <returns></returns>
        public override ICompositeSelectionRenderer getInnerSelectionRenderer()
        {
            // Each call builds a new selection renderer bound to this grid.
            GridElementSelectionRenderer renderer = new GridElementSelectionRenderer();
            renderer.setCompositeObject(this);
            return renderer;
        }

        public AbstractRow[] getBackwardForwardRow()
        {
            // Returns the header copy of the detail row in [0] and the footer copy in [1]. A
            // flagged row before the first real detail row counts as the header, and if there are
            // several the last one is kept; the first flagged row after it is the footer. A slot
            // stays null when that copy is missing.
            AbstractRow[] result = new AbstractRow[2];
            bool isDetailRowUnCrossed = true;
            int rowsCount = getRowsCount();
            for (int i = 0; i < rowsCount; i++)
            {
                AbstractRow row = getRow(i);
                // Every row is cast to IDataGridRow, so all rows of this grid must implement it.
                if (((IDataGridRow)row).isBackwardForward())
                {
                    if (isDetailRowUnCrossed)
                    {
                        result[0] = row;
                    }
                    else
                    {
                        result[1] = row;
                        break;
                    }
                }
                else if (row is AbstractDetailRow)
                {
                    isDetailRowUnCrossed = false;
                }
            }
            return result;
        }

        public override string[] GetPropertyPanelKeys(ICompositeObject co)
        {
            // Property panels offered for the grid: the data grid panel, style, border and the
            // common report object panel.
            return new string[]
            {
				R1PrintPropertyPanelProvider.DataGrid, 	R1PrintPropertyPanelProvider.Style,
				R1PrintPropertyPanelProvider.Border,	R1PrintPropertyPanelProvider.ReportObjectCommon
            };
        }

        public void layoutAllSubContainer()
        {
            // Applies the fill rules to the children of every cell: a horizontally filling child
            // moves to x 0 and takes the cell's inner width, and a vertically filling child does
            // the same for height.
            foreach (IContainer container in getSubContainers())
            {
                if (container.getChildrenCount() > 0)
                {
                    foreach (IReportObject reportObj in container.getChildren())
                    {
                        if (reportObj.isHorizontalFill())
                        {
                            reportObj.setXLom(0);
                            reportObj.setWidthLom(getSubContainerInsetsWidthLom(container));
                        }
                        if (reportObj.isVerticalFill())
                        {
                            reportObj.setYLom(0);
                            reportObj.setHeightLom(getSubContainerInsetsHeightLom(container));
                        }
                        // Nested containers and composites are laid out recursively, so the fill
                        // rules reach every level.
                        if (reportObj is IContainer)
                        {
                            ((IContainer)reportObj).layout();
                        }
                        else if (reportObj is ICompositeContainer)
                        {
                            ((ICompositeContainer)reportObj).layoutAllSubContainer();
                        }
                    }
                }
            }
        }

        public IContainer[] getSubContainers()
        {
            // Every cell in the grid is returned as a sub-container.
            return (IContainer[])getCellsList().ToArray(typeof(IContainer));
        }

        public void addChild(IContainer subElement, IReportObject child)
        {
            // Only cells can host children. The child is added to the cell first and then gets an
            // element path that points to that cell as its parent.
            if (!(subElement is AbstractCell))
            {
                throw new ArgumentException("SubElement must be Cell");
            }

            subElement.addChild(child, null);

            ElementPath parentPath = makeElementPath((AbstractCell)subElement);
            child.setParent(parentPath);
        }

        public void removeChild(IContainer subElement, IReportObject child)
        {
            // After the child is removed from the cell, its parent path is cleared.
            subElement.removeChild(child);
            child.setParent(null);
        }

        public int getSubContainerInsetsWidthLom(IContainer subElement)
        {
            // Inner width of a cell: its width (the whole block width if merged) minus the left
            // and right padding, unless DesignerConfig.ControlDockFill is set for the cell's
            // template, in which case the padding is ignored. Example: a width of 1000 with
            // padding 50 and 30 gives 920.
            AbstractCell cell = (AbstractCell)subElement;
            int cellWidthLom = getCellWidthLom(cell);
            Style style = cell.GetStyle();
            if (style != null)
            {
                if (!DesignerConfig.ControlDockFill(cell.DBTemplateId))
                    return cellWidthLom - style.getPadding().getLeft() - style.getPadding().getRight();
            }
            return cellWidthLom;
        }

        public int getSubContainerInsetsHeightLom(IContainer subElement)
        {
            // Same rule for height, using the top and bottom padding.
            AbstractCell cell = (AbstractCell)subElement;
            int cellHeightLom = getCellHeightLom(cell);
            Style style = cell.GetStyle();
            if (style != null)
            {
                if (!DesignerConfig.ControlDockFill(cell.DBTemplateId))
                    return cellHeightLom - style.getPadding().getTop() - style.getPadding().getBottom();
            }
            return cellHeightLom;
        }

        private int getCellHeightLom(AbstractCell cell)
        {
            // A merged cell uses the height of the whole block; otherwise the height of its row,
            // taken from the X part of the index Point.
            MergeBlock mb = cell.getMergeBlock();
            if (mb != null)
            {
                return mb.getBlockHeightLom(this);
            }
            else
            {
                Point cellIndex = getIndexOfCell(cell);
                int rowIdx = cellIndex.X;
                return getRow(rowIdx).getHeightLom();
            }
        }

        private int getCellWidthLom(AbstractCell cell)
        {
            // A merged cell uses the width of the whole block; otherwise the width of its column,
            // taken from the Y part of the index Point.
            MergeBlock mb = cell.getMergeBlock();
            if (mb != null)
            {
                return mb.getBlockWidthLom(this);
            }
            else
            {
                Point cellIndex = getIndexOfCell(cell);
                int columnIdx = cellIndex.Y;
                return getColumn(columnIdx).getWidthLom();
            }
        }

        protected override int getRowChildrenMinRemain(int rowIdx)
        {
            // Finds the smallest free space below children across the cells of a row, where free
            // space is the inner height minus the lowest child bottom. The result can be negative
            // when a child reaches past its cell.
            int minRow = int.MaxValue;
            for (int j = 0; j < getColumnsCount(); j++)
            {
                DataGridCell cell = (DataGridCell)getCell(rowIdx, j);
                MergeBlock mb = cell.getMergeBlock();
                if (mb != null)
                {
                    // A cell inside a merge block that is not its top-left cell is measured
                    // through that top-left cell, so the block is judged as a whole.
                    if (!mb.isFirstCell(rowIdx, j))
                    {
                        //不需要重复处理合并区域
                        cell = (DataGridCell)getCell(mb.getTop(), mb.getLeft());
                    }
                }
                int childrenMaxBottom = ContainerUtil.searchChildrenMaxBottom(cell);
                int cellRemain = getSubContainerInsetsHeightLom(cell) - childrenMaxBottom;
                if (cellRemain < minRow)
                {
                    minRow = cellRemain;
                }
            }
            // With no columns the loop does not run, and the row's own height is returned.
            if (minRow == int.MaxValue)
            {
                minRow = getRow(rowIdx).getHeightLom();
            }
            return minRow;
        }

        protected override int getColumnChildrenMinRemain(int colIdx)
        {
            // Same measurement for a column: inner width minus the rightmost child edge, minimised
            // over all rows. With no rows the column width is returned.
            int minRemain = int.MaxValue;
            for (int j = 0; j < getRowsCount(); j++)
            {
                DataGridCell cell = (DataGridCell)getCell(j, colIdx);
                MergeBlock mb = cell.getMergeBlock();
                if (mb != null)
                {
                    if (!mb.isFirstCell(j, colIdx))
                    {
                        //不需要重复处理合并区域
                        cell = (DataGridCell)getCell(mb.getTop(), mb.getLeft());
                    }
                }
                int childrenMaxRight = ContainerUtil.searchChildrenMaxRight(cell);
                int cellRemain = getSubContainerInsetsWidthLom(cell) - childrenMaxRight;
                if (cellRemain < minRemain)
                {
                    minRemain = cellRemain;
                }
            }
            if (minRemain == int.MaxValue)
            {
                minRemain = getColumn(colIdx).getWidthLom();
            }
            return minRemain;
        }

        public override void afterAdjusted()
        {
            // After a divider drag, the children of every cell are laid out again to match the new
            // sizes.
            layoutAllSubContainer();
        }

        public IList getUnsupportedPropertyKeys()
        {
            // Reports the no-print property key as unsupported for this element.
            var list = new System.Collections.Generic.List<string>();
            list.Add(PanelElementCommon.NSP_NoPrint);
            return list;
        }

        public override bool isVerticalResizable()
        {
            // Returns false for vertical resize; the grid's height comes from its rows through
            // getHeightLom.
            return false;
        }

        public override ReportEleErrorInfo checkProperty()
        {
            ReportEleErrorInfo basicInfo;
            // Starts from the base check's result, calling it a second time when it is non-null,
            // or from a new info object. It returns null when no message was collected.
            if (base.checkProperty() != null)
            {
                basicInfo = base.checkProperty();
            }
            else
            {
                basicInfo = new ReportEleErrorInfo(this);
            }
            //检查数据表格行对象
            if (((DataGridDetailRow)getRow(getIndexOfDetailRow())).getRepeatTimes() != 0)
            {//逢每页出现不为0
                // Only when the detail row has a non-zero repeat count, each group or normal row
                // that implements IDisplayEveryPage but is not set to appear on every page adds a
                // warning naming its ID. getIndexOfDetailRow throws when the grid has no detail
                // row.
                int count = getRowsCount();
                for (int i = 0; i < count; i++)
                {
                    AbstractRow dgRow = getRow(i);
                    if (dgRow is IDisplayEveryPage &&
                        (!((IDisplayEveryPage)dgRow).isDisplayEveryPage()))
                    {
                        if (dgRow is AbstractGroupRow)
                        {
                            basicInfo.addInfo(ResManager.LoadKDString("数据行是套打型,建议分组行", "002024030006826", SubSystemType.KLPrint) + dgRow.GetId() + ResManager.LoadKDString("设置每页出现", "002024030006829", SubSystemType.KLPrint));
                        }
                        else if (dgRow is AbstractNormalRow)
                        {
                            basicInfo.addInfo(ResManager.LoadKDString("数据行是套打型,建议普通行", "002024030006832", SubSystemType.KLPrint) + dgRow.GetId() + ResManager.LoadKDString("设置每页出现", "002024030006829", SubSystemType.KLPrint));
                        }
                    }
                }
            }

            if (basicInfo.getInfosSize() > 0)
            {
                return basicInfo;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 检查数据行所在Par正确性
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool CheckDataGridType(DataGridContainerType type)
        {
            // Accepts a page header grid only when its parent path has one component rooted at an
            // R1PrintPage. A page footer grid is accepted only when its path has three components
            // rooted at a LayoutGrid that itself sits directly on an R1PrintPage. Every other
            // container type returns false.
            var ph = getParent();
            switch (type)
            {
                case DataGridContainerType.PageHeader:
                    {
                        // 1. 是页眉内数据行
                        if (ph == null || ph.getPathCount() != 1)
                            return false;
                        if (!(ph.getRootPathComponent() is R1PrintPage print))
                            return false;
                        return true;
                    }
                case DataGridContainerType.PageFooter:
                    {
                        // 1. 是一个页脚数据行, 2. 页脚容器Group包含"FooterGrid"
                        if (ph == null || ph.getPathCount() != 3)
                            return false;
                        if (!(ph.getRootPathComponent() is LayoutGrid.LayoutGrid footerGrid))
                            return false;
                        // The footer check repeats the single-level page test on the layout grid's
                        // own parent.
                        ph = footerGrid.getParent();
                        if (ph == null || ph.getPathCount() != 1)
                            return false;
                        if (!(ph.getRootPathComponent() is R1PrintPage print))
                            return false;
                        return true;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// 当前单元格动态显示列
        /// </summary>
        /// <param name="designCol"></param>
        /// <param name="dynamicColumns"></param>
        /// <param name="designColIdx"></param>
        private void FillDynamicColumns(AbstractColumn designCol, List<DynamicColumn> dynamicColumns, int designColIdx)
        {
            // A null or empty list changes nothing. Otherwise the design column itself becomes the
            // first dynamic column, and each row's cell in it is filled from dynamicColumns[0].
            if (dynamicColumns == null || dynamicColumns.Count <= 0)
                return;
            // statistic remembers, from one row to the next, that a detail row has just been
            // filled, so SetDynamicCell puts a statistic only into the row right after it.
            bool statistic = false;
            // 向第一列插入字段或者统计字段, 所有行按照设计器DataGridCell规则转换上下文
            for (int i = 0; i < getRowsCount(); i++)
            {
                AbstractRow row = getRow(i);
                DataGridCell cell = row.getCell(designColIdx) as DataGridCell;
                var dynamicColumn = dynamicColumns[0];
                SetDynamicCell(cell, row, dynamicColumn, i, ref statistic);
            }

            // A single dynamic column needs no new columns, and the design width stays as it is.
            if (dynamicColumns.Count <= 1)
                return;
            int designColumnWidth = designCol.getWidthLom();
            // The width is split by rounding down. When it does not divide evenly, the last
            // column's share is what is left after the others. Example: 100 across 3 columns gives
            // 33, 33 and 34.
            double aveWidth = Math.Floor(designColumnWidth * 1.0 / dynamicColumns.Count);  // 向下取整
            double modWidth = 0;  // 跟随最后一列的余数
            if (aveWidth * dynamicColumns.Count != designColumnWidth)
            {
                modWidth = designColumnWidth - aveWidth * (dynamicColumns.Count - 1);
            }
            // 第一列宽度设置为平均宽度
            var firstColumn = getColumn(designColIdx);
            firstColumn.setWidthLom((int)aveWidth);
            // 设置其他列及每列的单元格
            for (int i = 1; i < dynamicColumns.Count; ++i)
            {
                // The flag starts over for each new column, so statistics follow that column's own
                // detail row.
                statistic = false;
                var dynamicColumn = dynamicColumns[i];
                int colIdx = designColIdx + i;

                // 新插入一列
                var column = getGridsFactory().createColumn();
                double width = i != dynamicColumns.Count - 1 ? aveWidth : modWidth;
                column.setWidthLom((int)width);
                column.setWidthLom(designCol.getWidthLom());            //宽度LOM
                column.SetStyle(designCol.GetStyle());                  //样式 
                // The ID number is 100 + 2i + designColIdx, so the columns inserted in one call
                // get different IDs.
                column.SetId(column.GetIdPrefix() + (100 + i + colIdx));  // 临时ID, 列ID不允许相同
                column.DynamicPadding = true;
                // Inserting at designColIdx + i puts the new columns right after the design
                // column, in order, and moves later columns to the right. The same index is used
                // for the cells of every row.
                _columns.Insert(colIdx, column);
                // 每一行设置单元格
                for (int j = 0; j < getRowsCount(); j++)
                {
                    AbstractRow row = getRow(j);
                    var newCell = getGridsFactory().createCell() as DataGridCell;
                    if (newCell != null)
                    {
                        newCell.SetId($"dycell{designColIdx}{j}");
                        var designCell = row.getCell(designColIdx) as DataGridCell;
                        if (designCell != null)
                        {
                            // A new cell takes the style, extended style attributes and merge
                            // block of the design cell in the same row.
                            newCell.SetStyle(designCell.GetStyle());//样式
                            newCell.SetStyleAttribute(designCell.GetStyleAttribute());//样式属性扩展
                            newCell.setMergeBlock(designCell.getMergeBlock());//合并区域
                        }
                    }
                    // SetDynamicCell ignores a null cell, so a cell the factory did not create as
                    // a DataGridCell gets no value.
                    SetDynamicCell(newCell, row, dynamicColumn, j, ref statistic);
                    row.getCells().Insert(colIdx, newCell);  // 所在两列间插入单元格
                }
            }
        }

        /// <summary>
        /// 设置单元格当前行第一个单元格显示文本
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="row"></param>
        /// <param name="dynamicColumn"></param>
        /// <param name="rowIdx"></param>
        /// <param name="statistic"></param>
        private void SetDynamicCell(DataGridCell cell, AbstractRow row, DynamicColumn dynamicColumn, int rowIdx, ref bool statistic)
        {
            // Rules in order: a detail row gets a field bound by FieldKey and sets the statistic
            // flag; otherwise row 0 gets the caption as text; otherwise a statistic column puts a
            // StatField into the first row after a detail row and clears the flag. All other rows
            // keep their current value.
            if (dynamicColumn == null || cell == null)
                return;
            if (row is AbstractDetailRow)
            {
                cell.setValue(CellField.create(dynamicColumn.FieldKey, dynamicColumn.FieldKey));
                statistic = true;  // 数据行中紧跟字段的统计行标志
            }
            else if (rowIdx == 0)  // 表头头行
            {
                cell.setValue(new Text(dynamicColumn.Caption));
            }
            else if (dynamicColumn.IsStatistic && statistic)  // 获取紧邻数据行的统计行
            {
                var cellValue = new StatField();
                // The statistic uses the column's type and scope on a field built from FieldKey.
                Field mf = Field.ValueOf(dynamicColumn.FieldKey, null);
                cellValue.setType(dynamicColumn.StatisticType);
                cellValue.setRange(dynamicColumn.StatisticScope);
                cellValue.setField(mf);
                cell.setValue(cellValue);
                // 紧邻的一行后置标志
                statistic = false;
            }
        }

        /// <summary>
        /// 同步合并区域
        /// </summary>
        /// <param name="columnResizeCnt"></param>
        private void MoveMergeBlock(List<int> columnResizeCnt)
        {
            // Prefix sums turn the count of columns each old column became into new start indices.
            // Counts [1, 3, 1] give [0, 1, 4, 5], so old column 1 still starts at 1 and old column
            // 2 now starts at 4.
            List<int> columnResizeIdx = new List<int>();
            int sumResize = 0;
            columnResizeIdx.Add(sumResize);
            for(int i = 0; i < columnResizeCnt.Count; i++)
            {
                sumResize += columnResizeCnt[i];
                columnResizeIdx.Add(sumResize);
            }

            // A block shared by several cells is adjusted only once; IsSameInstance finds blocks
            // that were already handled.
            List<MergeBlock> processedBlock = new List<MergeBlock>();
            for (int i = 0; i < getRowsCount(); i++)  // 遍历行, 取得单元格
            {
                for(int j = 0; j < getColumnsCount(); j++)
                {
                    AbstractRow row = getRow(i);
                    if (row == null) continue;
                    AbstractCell cell = row.getCell(j);
                    if (cell == null) continue;
                    MergeBlock mergeBlock = cell.getMergeBlock();  // 所在合并区域
                    if(mergeBlock != null && processedBlock.FirstOrDefault(x=> x.IsSameInstance(mergeBlock)) == null)
                    {
                        int preL = mergeBlock.getLeft();  // 初始左索引
                        int preR = mergeBlock.getRight();  // 初始右索引
                        // A block whose edges fall outside the index table is left unchanged but
                        // still counted as handled.
                        if (preL >= 0 && columnResizeIdx.Count > preL
                            && preR >= 0 && columnResizeIdx.Count > preR)
                        {
                            // Example with [0, 1, 4, 5]: a block over old columns 0..1 gets left 0
                            // and right 1, and the right edge then becomes 3 because old column 1
                            // turned into three columns.
                            int fixBegin = columnResizeIdx[preL];
                            int fixEnd = columnResizeIdx[preR];
                            // When the right-edge column expanded into more than one column, the
                            // right edge is stretched to the last of the added columns so the block
                            // covers them too.
                            if (columnResizeIdx.Count > preR + 1 &&
                                columnResizeIdx[preR + 1] - columnResizeIdx[preR] != 1)
                            {
                                fixEnd = columnResizeIdx[preR + 1] - 1;
                            }
                            mergeBlock.setLeft(fixBegin);
                            mergeBlock.setRight(fixEnd);
                        }
                        processedBlock.Add(mergeBlock);
                    }
                }
            }

        }

        /// <summary>
        /// For each column of type Dynamic, fires QueryDynamicColumns through the plug-in proxy
        /// with the data source, column ID and grid ID. When the answer is valid for where the grid
        /// is placed, the column is expanded, and afterwards merge blocks are realigned.
        /// </summary>
        public void InitDynamicColumns(string ds, DynamicFormViewPlugInProxy eventProxy, PWDataGrid widgetGrid)
        {
            // Without a proxy no dynamic columns can be queried, and the grid stays unchanged.
            if (eventProxy == null)
                return;

            // One entry per design column: 1 for a column left as it is, the number of dynamic
            // columns for an expanded one. MoveMergeBlock uses this list.
            List<int> columnResizeCnt = new List<int>();  // 动态列增加记录
            bool resize = false;  // grid是否有动态列改变
            // getColumnsCount is read on every pass, so columns inserted during the loop are
            // visited too. They carry DynamicPadding and are therefore not added to the list.
            for (int i = 0; i < getColumnsCount(); i++)
            {
                var designCol = getColumn(i);
                int dynamicColCount = 1;   // 默认自己
                try
                {
                    // A continue inside try still runs the finally block, so a skipped design
                    // column is still recorded with count 1.
                    if (designCol.ColType != ColumnType.Dynamic)
                        continue;
                    var aEvent = new QueryDynamicColumnsEventArgs(ds, designCol.GetId(), GetId());
                    eventProxy.FireQueryDynamicColumns(aEvent);
                    var dynamicColumns = aEvent.DynamicColumns;  // 动态列
                    // Only grids placed in the page header or page footer, as CheckDataGridType
                    // checks them against the reported container type, are expanded.
                    if (!CheckDataGridType(aEvent.ContainerType))
                        continue;
                    if (dynamicColumns == null || dynamicColumns.Count <= 0)
                        continue;  // 无效单元格
                    if (string.IsNullOrWhiteSpace(ds))
                    {
                        // With no data source name, the print widget is pointed at the fixed
                        // source name FList.
                        widgetGrid.setDatasource("FList");
                    }
                    FillDynamicColumns(designCol, dynamicColumns, i);  // 补齐列
                    dynamicColCount = dynamicColumns.Count;  // 动态列最少1个
                    resize = true;  // grid有变化
                }
                finally
                {
                    if (!designCol.DynamicPadding)
                    {
                        columnResizeCnt.Add(dynamicColCount);
                    }
                }
            }
            // 同步合并区域
            if (resize)
            {
                // Merge blocks are shifted only after every column has been handled, because the
                // counts must be complete to build the index table.
                MoveMergeBlock(columnResizeCnt);
            }
        }

        /// <summary>
        /// 数据表格的元素类型
        /// </summary>
        public override int ElementType
        {
            get
            {
                // Fixed element type code returned for every data grid.
                return 6002;
            }
        }

        internal override int MaxRowCount
        {
            get
            {
                // Returns a fixed value of 200 for every data grid.
                return 200;
            }
        }
    }
}
