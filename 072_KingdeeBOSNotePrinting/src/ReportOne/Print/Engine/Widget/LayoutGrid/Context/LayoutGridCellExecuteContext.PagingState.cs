/*
 * Holds the state a layout grid cell keeps between executions while its text is split over pages.
 * PWLayoutGridCell.executingLongText records whether all the text has been placed and whether more
 * remains. On the next run, Executing reads the first flag and prints an empty cell instead of
 * repeating the text. The fit height starts at UNLIMITED.
 */
using System.Collections;
using System.Collections.Generic;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid.Context
{
    public class LayoutGridCellExecuteContext : ExecuteContext
    {
        /// <summary>No fit height set: the cell is not limited to one.</summary>
        public const int UNLIMITED = -1;

        private List<int> _deadStart;
        /// <summary>
        /// Starts at UNLIMITED (-1) until setOutToFitHeight replaces it.
        /// </summary>
        private int _outToFitHeight = UNLIMITED;
        private bool _isAdjustHeight = false;
        private List<int> _memoCursor;
        private bool _isOutputedWhenAdjustHeight;
        private bool _isChildrenPaginating;
        private IList _memoPositions;

        public LayoutGridCellExecuteContext()
        {
        }

        public void setDeadStart(List<int> deadStart)
        {
            _deadStart = deadStart;
        }

        public List<int> getDeadStart()
        {
            return _deadStart;
        }
    
        public void setOutToFitHeight(int outToFitHeight)
        {
            _outToFitHeight = outToFitHeight;
        }

        public int getOutToFitHeight()
        {
            return _outToFitHeight;
        }

        public void setAdjustHeight(bool isAdjustHeight)
        {
            _isAdjustHeight = isAdjustHeight;
        }

        public bool isAdjustHeight()
        {
            return _isAdjustHeight;
        }

        public List<int> getMemoCursor()
        {
            return _memoCursor;
        }

        /// <summary>
        /// PWLayoutGridCell sets this true only after the last fragment of a height-adjusting cell
        /// is placed. While it is true, an adjust-height output cell gets empty text.
        /// </summary>
        public void setOutputedWhenAdjustHeight(bool isOutputedWhenAdjustHeight)
        {
            _isOutputedWhenAdjustHeight = isOutputedWhenAdjustHeight;
        }

        public bool isOutputedWhenAdjustHeight()
        {
            return _isOutputedWhenAdjustHeight;
        }

        /// 子元素是否会有分页输出
        /// 该字段由子元素设置, 不参与正常的数据保存
        public void setChildrenPaginating(bool flag)
        {
            _isChildrenPaginating = flag;
        }

        /// <summary>
        /// PWLayoutGridCell sets this to its own remain-content flag after each split.
        /// </summary>
        public bool isChildrenPaginating()
        {
            return _isChildrenPaginating;
        }
    }
}
