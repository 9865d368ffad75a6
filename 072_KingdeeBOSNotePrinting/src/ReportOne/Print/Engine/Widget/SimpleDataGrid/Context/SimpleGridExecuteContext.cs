/*
 * Holds the run-time state of a grid while it executes: its group levels and last group values,
 * the shared statistics and compute sets, the group page-number manager, a backward/forward cache
 * and several lifecycle flags. The constructor derives the group levels from the grid's leading
 * group rows, then builds the StatSet, ComputedSet and page-number manager with that count, so
 * this order matters. ResetState puts everything except the dead flag back to its starting state
 * so the grid can be executed again; Dead and Relive set that flag separately.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Compute;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Stat;
using System;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Context
{
    public class SimpleGridExecuteContext : ExecuteContext, IPaginationContext, IDatasourceContext
    {
        private Hashtable _backwardForwardStats = new Hashtable();
        private bool _isEnd;
        private GroupRuntimeValue _groupRuntimeValue;
        private int _levelOfGroupEnd;
        private StatSet _stats;
        private ComputedSet _computeds;
        private bool _isNotEnoughOutputTailGroupRow;
        private bool _isDead;
        private GroupPageNumberManager _groupPageNumberManager;
        private bool _christmas;
        private PWSimpleDataGrid _grid;
        private bool _requestRelive;
        private bool _requestSecondBirth;

        public SimpleGridExecuteContext(PWSimpleDataGrid dataGrid)
        {
            _grid = dataGrid;

            initState();

            initGroupRuntimeValue(dataGrid);

            int levels = getGroupRuntimeValue().getLevels();

            _stats = new StatSet(dataGrid, levels);
            _computeds = new ComputedSet(dataGrid, levels);

            // Sized one beyond the group level count, so indexes 0 through levels are valid for
            // it.
            _groupPageNumberManager = new GroupPageNumberManager(levels + 1);
        }

        private void initState()
        {
            _isEnd = false;
            // int.MinValue marks that no group end has been recorded yet.
            _levelOfGroupEnd = int.MinValue;
            _isNotEnoughOutputTailGroupRow = false;
        }

        /// <summary>
        /// 设置我是否不够用了。
        /// </summary>
        /// <param name="flag"></param>
        public void setNotEnoughOutputTailGroupRow(bool flag)
        {
            _isNotEnoughOutputTailGroupRow = flag;
        }

        /// <summary>
        /// 是否不够用了。
        /// </summary>
        /// <returns></returns>
        public bool isNotEnoughOutputTailGroupRow()
        {
            return _isNotEnoughOutputTailGroupRow;
        }

        public void setOutputEnd(bool isEnd)
        {
            _isEnd = isEnd;
        }

        public bool isOutputEnd()
        {
            return _isEnd;
        }

        private void initGroupRuntimeValue(PWSimpleDataGrid grid)
        {
            // Slot 0 is reserved with a null field and stands for the grid as a whole.
            ArrayList fields = new ArrayList();
            fields.Add(null);

            // Only rows before the first PWSimpleDetailRow are read, each cast to PWGroupRow, and
            // a field already seen adds no level. Example: group rows on dept, dept and emp, then
            // a detail row, give fields [null, dept, emp] and 3 levels.
            for (int i = 0, len = grid.getRowsCount(); i < len; i++)
            {
                AbstractPWSimpleDataGridRow row = (AbstractPWSimpleDataGridRow)grid.getRow(i);
                if (row is PWSimpleDetailRow)
                    break;

                string groupFieldName = ((PWGroupRow)row).getGroupDesc().getGroupField();
                if (!fields.Contains(groupFieldName))
                {
                    fields.Add(groupFieldName);
                }
            }

            int levels = fields.Count;
            _groupRuntimeValue = new GroupRuntimeValue(levels);
            for (int i = 1; i < levels; i++)
            {
                _groupRuntimeValue.setGroupField(i, (string)fields[i]);
            }
            _groupRuntimeValue.setGroupField(0, null);
        }

        public GroupRuntimeValue getGroupRuntimeValue()
        {
            return _groupRuntimeValue;
        }

        public int getLevelOfGroupEnd()
        {
            return _levelOfGroupEnd;
        }

        public void setLevelOfGroupEnd(int l)
        {
            _levelOfGroupEnd = l;
        }

        public StatSet getStatSet()
        {
            return _stats;
        }

        public ComputedSet getComputedSet()
        {
            return _computeds;
        }

        public Hashtable getBackwardForwardCache()
        {
            return _backwardForwardStats;
        }

        public GroupPageNumberManager getGroupPageNumberManager()
        {
            return _groupPageNumberManager;
        }

        public void christmas()
        {
            _christmas = true;
        }

        public bool isChristmas()
        {
            return _christmas;
        }

        /**
         * 要求二度春天
         */
        public void requestSecondBirth()
        {
            _requestSecondBirth = true;
        }

        public void requestRelive()
        {
            _requestRelive = true;
        }

        public string SecondSpringDatasource()
        {
            return _grid.getDatasource();
        }

        public bool IsRequestSecondBirth()
        {
            return _requestSecondBirth;
        }

        /// <summary>
        /// Resets the flags and group values first, then StatSet and ComputedSet (which drops
        /// compute entries never confirmed), then the request flags. Last, it clears every row's
        /// output-once flag so each row can be output again. The dead flag is left unchanged.
        /// </summary>
        public void ResetState()
        {
            initState();
            _groupRuntimeValue.clearValues();

            _stats.reset();
            _computeds.reset();

            _christmas = false;
            _requestRelive = false;
            _requestSecondBirth = false;

            for (int i = 0, count = _grid.getRowsCount(); i < count; i++)
            {
                _grid.getRow(i).setOutputOnce(false);
            }
        }

        public void Relive()
        {
            _isDead = false;
        }

        public void Dead()
        {
            _isDead = true;
        }

        public bool IsDead { get => _isDead; }

        public bool IsRequestRelive { get => _requestRelive; }
    }
}
