/*
 * Base for the rows of a simple data grid: it owns the row's cells and the layout and run-time
 * flags the grid engine reads while paging. Cells sit in a Hashtable keyed by consecutive int
 * indexes from 0, which addCell extends and getCell reads with a range check. Copy carries height,
 * group level and the height-adjust, backward/forward and picture flags onto the copy made by the
 * base class. Row and group numbers are not kept on the row; they are read from the grid's
 * SimpleGridExecuteContext, which must be stored in the row's context under "gridContext".
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Context;
using Kingdee.BOS.Resource;
using System;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid
{
    public abstract class AbstractPWSimpleDataGridRow : AbstractPrintWidget, IAdjustHeightSupport
    {
        /// <summary>Row types as PWSimpleDataGrid.addRow takes them: a group (one-off) row 1, a detail row 2.</summary>
        public const int ROWTYPE_GROUP = 1;
        public const int ROWTYPE_DETAIL = 2;

        /// <summary>
        /// Same values as ROWTYPE_GROUP and ROWTYPE_DETAIL; TemporaryOutput compares getRowType()
        /// against ROW_DETAIL to decide whether a row counts as detail content.
        /// </summary>
        public const int ROW_GROUP = 1;
        public const int ROW_DETAIL = 2;

        /// <summary>
        /// Extension key under which the grid's SimpleGridExecuteContext is found; getRowNumber and
        /// getGroupNumber cast the stored object to that type.
        /// </summary>
        public const string PKey_GridContext = "gridContext";

        /// <summary>
        /// Subclasses return one of the row-type constants above, 1 for a group row and 2 for a
        /// detail row.
        /// </summary>
        public abstract int getRowType();
        /// <summary>
        /// -1 means no design index has been set.
        /// </summary>
        private int _fromDesignIdx = -1;
        private bool isPictureNotAdjustHeight = false;

        /// <summary>
        /// Keys are int cell indexes 0..Count-1 and values are PWSimpleDataGridCell; getCell
        /// depends on the keys staying contiguous.
        /// </summary>
        private Hashtable _cells;
        private int _height;
        private int _groupLevel;


        //是否在执行过程中，由于数据集的前移或者后移造成行内部统计的值存储的更新
        private bool _isBackwardForward;
        //是否可以自动调整高度
        private bool _isAdjustHeight;
        //可调整的最大高度
        private int _maxHeightToAdjust;
        //是否处于可自动调整高度情况下产生的剩余内容
        private bool _isRemainContent;
        //该行是否被当做一个正常的行输出到页面中
        private bool _isOutputOnce;


        public AbstractPWSimpleDataGridRow() : this(0)
        {
        }

        /// <summary>
        /// Creates size empty cells, keyed 0 to size-1.
        /// </summary>
        internal AbstractPWSimpleDataGridRow(int size)
        {
            _cells = new Hashtable(size);
            for (int i = 0; i < size; i++)
            {
                addCell();
            }
        }

        public Hashtable RowCells => _cells;

        /// <summary>
        /// Appends at the next free index, which is the current cell count.
        /// </summary>
        internal PWSimpleDataGridCell addCell()
        {
            PWSimpleDataGridCell cell = new PWSimpleDataGridCell();
            return addCell(_cells.Count, cell);
        }

        internal PWSimpleDataGridCell insertCell(int cellIndex)
        {
            PWSimpleDataGridCell newCell = new PWSimpleDataGridCell();
            return addCell(cellIndex, newCell);
        }

        internal void addCell(PWSimpleDataGridCell cell)
        {
            addCell(_cells.Count, cell);
        }

        /// <summary>
        /// Accepts an index from 0 up to and including Count and returns null without adding
        /// anything outside that range. With 3 cells, index 3 is added and index 4 returns null.
        /// </summary>
        private PWSimpleDataGridCell addCell(int cellIndex, PWSimpleDataGridCell cell)
        {
            if ((cellIndex < 0) || (cellIndex > _cells.Count)) 
                return null;

            _cells.Add(cellIndex, cell);

            return cell;
        }

        /// <summary>
        /// Returns null for any index outside 0..Count-1, for example -1 or Count.
        /// </summary>
        public virtual PWSimpleDataGridCell getCell(int cellIndex)
        {
            if ((cellIndex < 0) || (cellIndex >= _cells.Count))
            {
                return null;
            }
            else
                return (PWSimpleDataGridCell)_cells[cellIndex];
        }

        public virtual int getCellCount()
        {
            return _cells.Count;
        }

        public virtual void setHeight(int h)
        {
            _height = h;
        }

        public virtual int getHeight()
        {
            return _height;
        }

        public virtual void setGroupLevel(int level)
        {
            _groupLevel = level;
        }

        public virtual int getGroupLevel()
        {
            return _groupLevel;
        }


        #region IPeerable 成员

        /// <summary>
        /// The base class makes the copy; this override then sets height, group level and the
        /// adjust-height, backward/forward and picture flags from this row.
        /// </summary>
        public override IPrintWidget Copy()
        {
            AbstractPWSimpleDataGridRow c = (AbstractPWSimpleDataGridRow)(base.Copy());
            c.setHeight(getHeight());
            c.setGroupLevel(getGroupLevel());
            c.setAdjustHeight(isAdjustHeight());
            c.setBackwardForward(isBackwardForward());
            c.SetPictureNotAdjustHeight(GetPicturNotAdjustHeight());
            return c;
        }

        #endregion

        /// <summary>
        /// A row is not executed on its own; calling this throws with a localized message.
        /// </summary>
        public override IPrintWidget Execute(IWidgetExecuteHelper helper)
        {
            throw (new Exception(ResManager.LoadKDString("不支持的方法", "002024030007198", SubSystemType.REPORTNEW)));
        }

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
        }


        //------------------------------------------------------------
        public virtual void setFromDesignIdx(int designIdx)
        {
            _fromDesignIdx = designIdx;
        }

        public virtual int getFromDesignIdx()
        {
            return _fromDesignIdx;
        }

        /// <summary>
        /// 是否还有尚未完成的内容
        /// </summary>
        /// <param name="isRemain"></param>
        public virtual void setRemainContent(bool isRemain)
        {
            _isRemainContent = isRemain;
        }

        /// <summary>
        /// 是否还有尚未完成的内容
        /// </summary>
        /// <returns></returns>
        public virtual bool isRemainContent()
        {
            return _isRemainContent;
        }


        //--------------------------------------
        // 自动调整高度
        /**
         * 设置是否可以自动调整高度
         * @param isAdjustHeight 是否可以自动调整高度
         */
        public virtual void setAdjustHeight(bool isAdjustHeight)
        {
            _isAdjustHeight = isAdjustHeight;
        }

        /**
         * 是否可自动调整高度
         * @return 是否可以自动调整高度
         */
        public virtual bool isAdjustHeight()
        {
            return _isAdjustHeight;
        }

        public virtual void setMaxHeightToAdjust(int maxHeight)
        {
            _maxHeightToAdjust = maxHeight;
        }

        public virtual int getMaxHeightToAdjust()
        {
            return _maxHeightToAdjust;
        }

        /**
         * 设置是否在执行过程中，由于数据集的前移或者后移造成行内部统计的值存储的更新
         */
        public virtual void setBackwardForward(bool flag)
        {
            _isBackwardForward = flag;
        }

        /**
         * 是否在执行过程中，由于数据集的前移或者后移造成行内部统计的值存储的更新
         */
        public virtual bool isBackwardForward()
        {
            return _isBackwardForward;
        }

        /**
         * 设置该行是否被当做一个正常的行输出到页面中
         */
        public virtual void setOutputOnce(bool isOnce)
        {
            _isOutputOnce = isOnce;
        }

        /**
         * 获取该行是否被当做一个正常的行输出到页面中
         */
        public virtual bool isOutputOnce()
        {
            return _isOutputOnce;
        }

        /// <summary>
        /// The level picks which row counter in the grid's StatSet is returned.
        /// </summary>
        public virtual int getRowNumber(int level)
        {
            SimpleGridExecuteContext context = (SimpleGridExecuteContext)GetContext().getExt(PKey_GridContext);
            return context.getStatSet().getRowNumber(level);
        }

        /**
        * 获取当前所属分组的序号
        */
        public virtual int getGroupNumber()
        {
            // Uses this row's own group level to pick the group counter.
            SimpleGridExecuteContext context = (SimpleGridExecuteContext)GetContext().getExt(PKey_GridContext);
            return context.getStatSet().getGroupNumber(getGroupLevel());
        }

        public void SetPictureNotAdjustHeight(bool result)
        {
            isPictureNotAdjustHeight = result;
        }
        public bool GetPicturNotAdjustHeight()
        {
            return isPictureNotAdjustHeight;
        }
        /// <summary>
        /// Acts on each cell's peer rather than the cell itself. It clears the peer's
        /// outputed-when-adjust-height flag in its CellExecuteContext and its remaining-content
        /// flag. The peer's context must be a CellExecuteContext.
        /// </summary>
        public void SetAllCellOutputedWhenAdjustHeightFalse()
        {
            int cellIdx = 0;
            int cellAmount = getCellCount();
            while (cellIdx < cellAmount)
            {
                PWSimpleDataGridCell cell = getCell(cellIdx);
                // Null cells are skipped, but the index still advances.
                if (cell == null)
                {
                    ++cellIdx;
                    continue;
                }
                PWSimpleDataGridCell cellPeer = (PWSimpleDataGridCell)cell.getPeer();
                CellExecuteContext cellContext = (CellExecuteContext)cellPeer.GetContext();
                cellContext.setOutputedWhenAdjustHeight(false);
                cellPeer.setRemainContent(false);
                
                ++cellIdx;
            }
        }

    }
}
