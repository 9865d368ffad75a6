/*
 * Describes one layout grid row: its cells, its height, and flags for height adjustment and
 * repeating on every page. Cells are kept in a Hashtable keyed by column index. Every add uses the
 * current count as its key, so the keys run from 0 to Count-1 and getCell can look up by column.
 * Like columns, rows are not executed themselves: Execute throws and Executing does nothing.
 */
using System;
using System.Collections;
using System.Linq;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Utils;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid
{
    public class PWLayoutGridRow : AbstractPrintWidget, IAdjustHeightSupport
    {
        /// <summary>
        /// Keys are int column indexes and values are PWLayoutGridCell.
        /// </summary>
        private Hashtable _cells;
        private int _height;
        private bool _isAdjustHeight;
        private int _maxHeightToAdjust;
        private bool _isRemainContent;
        /// <summary>
        /// Starts true and is only ever cleared, by IsBlankRow.
        /// </summary>
        private bool _isBlankRow = true;
        private bool _isEveryPageShow;
        private bool isPictureNotAdjustHeight = false;

        public PWLayoutGridRow() : this(0) { }

        /// <summary>
        /// Pre-fills the row with size new cells at indexes 0 to size-1. The public constructor
        /// passes 0, which makes an empty row.
        /// </summary>
        internal PWLayoutGridRow(int size)
        {
            _cells = new Hashtable(size);
            for (int i = 0; i < size; i++)
            {
                addCell();
            }
        }

        internal PWLayoutGridCell addCell()
        {
            PWLayoutGridCell cell = new PWLayoutGridCell();
            return addCell(_cells.Count, cell);
        }
        
        internal void addCell(PWLayoutGridCell cell)
        {
            addCell(_cells.Count, cell);
        }

        /// <summary>
        /// An index below zero or above the count returns null without adding. Hashtable.Add throws
        /// on an existing key, so an index below the count would fail. The internal callers always
        /// pass the count.
        /// </summary>
        private PWLayoutGridCell addCell(int cellIndex, PWLayoutGridCell cell)
        {
            if (cellIndex < 0 || cellIndex > _cells.Count)
            {
                return null;
            }
            _cells.Add(cellIndex, cell);
            
            return cell;
        }

        /// <summary>
        /// An out-of-range index returns null instead of throwing.
        /// </summary>
        public PWLayoutGridCell getCell(int cellIndex)
        {
	        if (cellIndex < 0 || cellIndex >= _cells.Count)
	        {
		        return null;
	        }

            return (PWLayoutGridCell)_cells[cellIndex];
        }

        /// <summary>
        /// Indexes from 0 up to and including the count are accepted. An index equal to the count
        /// adds a new entry, because the Hashtable indexer adds missing keys.
        /// </summary>
        internal void ReplaceCell(int cellIndex, PWLayoutGridCell cell)
        {
            if (cellIndex < 0 || cellIndex > _cells.Count)
            {
                return;
            }

            _cells[cellIndex] = cell;
        }

        public int getCellCount()
        {
            return _cells.Count;
        }

        public void setHeight(int h)
        {
            _height = h;
        }

        public int getHeight()
        {
            return _height;
        }

        /// <summary>
        /// Only the height and the picture flag are copied here.
        /// </summary>
        public override IPrintWidget Copy()
        {
            PWLayoutGridRow copy = (PWLayoutGridRow)base.Copy();

            copy.setHeight(getHeight());
            copy.SetPictureNotAdjustHeight(GetPicturNotAdjustHeight());

            return copy;
        }

        public override IPrintWidget Execute(IWidgetExecuteHelper helper)
        {
            throw new Exception(ResManager.LoadKDString("不支持的方法", "002024030007198", SubSystemType.REPORTBASE));
        }

        protected override void Executing(IWidgetExecuteHelper helper, IPrintWidget outputWidget)
        {
            return;
        }

        public void setAdjustHeight(bool isAdjustHeight)
        {
            _isAdjustHeight = isAdjustHeight;
        }

        public bool isAdjustHeight()
        {
            return _isAdjustHeight;
        }

        public void setMaxHeightToAdjust(int maxHeight)
        {
            _maxHeightToAdjust = maxHeight;            
        }

        public int getMaxHeightToAdjust()
        {
            return _maxHeightToAdjust;  
        }

        public void setRemainContent(bool isRemain)
        {
            _isRemainContent = isRemain;
        }

        public bool isRemainContent()
        {
            return _isRemainContent;
        }

        public void SetEveryPageShow(bool isEveryPageShow)
        {
            this._isEveryPageShow = isEveryPageShow;
        }

        public bool isEveryPageShow()
        {
            return this._isEveryPageShow;
        }

        /// <summary>
        /// The row stops being blank once any cell has a value or at least one child. The result is
        /// remembered: after one non-blank check the property stays false, even if the cells are
        /// emptied later.
        /// </summary>
        public bool IsBlankRow
        {
            get
            {
                for (int i = 0; i < _cells.Count; i++)
                {
                    PWLayoutGridCell cell = _cells[i] as PWLayoutGridCell;
                    if (cell != null && (cell.getCellValue() != null || (cell.GetChildren() != null && cell.GetChildren().Count > 0)))
                    {
                        _isBlankRow = false;
                        break;
                    }
                }
                return _isBlankRow;
            }
        }

        private bool _isTextAdjustHeight;
        public bool IsTextAdjustHeight
        {
            get { return this._isTextAdjustHeight; }
            set { this._isTextAdjustHeight = value; }
        }
        
        public void SetPictureNotAdjustHeight(bool result)
        {
            this.isPictureNotAdjustHeight = result;
        }
        
        public bool GetPicturNotAdjustHeight()
        {
            return this.isPictureNotAdjustHeight;
        }

        /// <summary>
        /// Reports whether any cell in this row has the same ID as the given design cell. Null
        /// cells are skipped.
        /// </summary>
        internal bool IsOutPutByCellId(PWLayoutGridCell designCell)
        {
            var count = getCellCount();
            for (int colIdx = 0; colIdx < count; colIdx++)
            {
                PWLayoutGridCell cell = getCell(colIdx);
                if (cell == null)
                {
                    continue;
                }

                if (cell.ID == designCell.ID)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
