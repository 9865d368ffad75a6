/*
 * Holds execution state for a single grid cell: links to the grid-wide StatSet and ComputedSet,
 * the cell's group level, a blank-row flag, its row kind relative to the current record, the group
 * page-number manager, the level at which a group ended, and a flag that the row's
 * SetAllCellOutputedWhenAdjustHeightFalse clears. Every member is a plain setter and getter. The
 * shared sets, the cache and the manager stay null until someone sets them.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Compute;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Stat;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Context
{
    public class CellExecuteContext : ExecuteContext, IBlankRowContext
    {
        //
        // 摘要:
        //     普通行。
        public const int ROW_NORMAL = 0;
        //
        // 摘要:
        //     向后行。
        public const int ROW_BACKWARD = -1;
        //
        // 摘要:
        //     向前数据记录。
        public const int ROW_FORWARD = 1;

        private StatSet _stats;
        private ComputedSet _computeds;
        /// <summary>
        /// Null until setBackwardForwardCache is called; unlike the grid context, which creates its
        /// own map, nothing is created here.
        /// </summary>
        private Hashtable _backwardForwardStats;
        private int _level;
        private bool _isBlankRow;
        /// <summary>
        /// Defaults to ROW_NORMAL (0), so a context whose row type is never set counts as an
        /// ordinary row.
        /// </summary>
        private int _rowType = CellExecuteContext.ROW_NORMAL;
        private GroupPageNumberManager _groupPageNumberManager = null;
        private bool _isOutputedWhenAdjustHeight = false;
        /// <summary>
        /// Starts at 0 here, whereas the grid context starts its own copy at int.MinValue.
        /// </summary>
        private int _levelOfGroupEnd;

        public void setStatSet(StatSet statSet)
        {
            _stats = statSet;
        }

        public StatSet getStatSet()
        {
            return _stats;
        }

        public void setComputedSet(ComputedSet computeds)
        {
            _computeds = computeds;
        }

        public ComputedSet getComputedSet()
        {
            return _computeds;
        }

        public void setLevel(int level)
        {
            _level = level;
        }

        public int getLevel()
        {
            return _level;
        }

        public void setBlankRow(bool isBlankRow)
        {
            _isBlankRow = isBlankRow;
        }

        public bool isBlankRow()
        {
            return _isBlankRow;
        }

        public void setBackwardForwardCache(Hashtable map)
        {
            _backwardForwardStats = map;
        }

        public Hashtable getBackwardForwardCache()
        {
            return _backwardForwardStats;
        }

        public void setRowType(int type)
        {
            _rowType = type;
        }

        public int getRowType()
        {
            return _rowType;
        }

        public void setGroupPageNumberManager(GroupPageNumberManager gpnm)
        {
            _groupPageNumberManager = gpnm;
        }

        public GroupPageNumberManager getGroupPageNumberManager()
        {
            return _groupPageNumberManager;
        }

        public void setOutputedWhenAdjustHeight(bool b)
        {
            _isOutputedWhenAdjustHeight = b;
        }
        public bool isOutputedWhenAdjustHeight()
        {
            return _isOutputedWhenAdjustHeight;
        }

        /// <summary>
        /// 获取分组结束的级别
        /// </summary>
        /// <returns>级别</returns>
        public int getLevelOfGroupEnd()
        {
            return _levelOfGroupEnd;
        }

        /// <summary>
        /// 保存分组结束的级别
        /// </summary>
        /// <param name="l">分组结束的级别</param>
        public void setLevelOfGroupEnd(int l)
        {
            _levelOfGroupEnd = l;
        }
    }
}
