/*
 * Holds every running statistic of one grid and the output cells waiting for their values.
 * Construction adds one hidden row counter per group level, then one entry for each distinct stat
 * cell and level found in the grid. doStats feeds a data row into every entry. Output cells are
 * registered with markStatCell and later receive values from fillStatCell, which then forgets
 * them. Clearing a group also advances the per-level group numbers.
 */
using System;
using System.Collections;

using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.CellValue;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Stat
{
    using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Merge;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Util;
    public class StatSet
    {

        /// <summary>
        /// A data row whose field with this name reads "true", in any case, is left out of every
        /// statistic.
        /// </summary>
        private const String field_notStat = "r1-print.non-statistic";
        /// <summary>
        /// Name prefix of the hidden per-level counters; getRowNumber finds them by this prefix.
        /// </summary>
        private const String field_used4RowNumber = "r1-print.ForRowNumber_";

        private int[] _groupNumber; // 记录每级group的组号，该变量放在此，仅仅为该变量放置更新以及访问方便
        private int _levels;
        private IList _stats = new ArrayList();
        /// <summary>
        /// Maps each StatRuntimeValue, compared by level and design, to the list of output cells
        /// still waiting for its value.
        /// </summary>
        private IDictionary _cellsToFill = new Hashtable();

        public StatSet(PWSimpleDataGrid grid, int levels)
        {
            // Counters are added before cell stats, so they come first in the list. Group numbers
            // start at 1 for every level.
            prepareDefault(grid, levels);
            initStatsRuntimeValue(grid);
            this._groupNumber = new int[levels];
            for (int i = 0; i < levels; i++)
            {
                _groupNumber[i] = 1;
            }
            _levels = levels;
        }

        public void reset()
        {
            // Drops pending cells and clears every value, but leaves the group numbers as they
            // are.
            _cellsToFill.Clear();
            StatRuntimeValue item;
            foreach (object item_loopVariable in this.getStats())
            {
                item = (StatRuntimeValue)item_loopVariable;
                item.clearValue();
            }
        }

        public IList getStats()
        {
            return _stats;
        }

        private void prepareDefault(PWSimpleDataGrid grid, int levelCount)
        {
            for (int i = 0; i < levelCount; i++)
            {
                Random rand = new Random();
                // Each level gets a count whose field name is the prefix followed by a random
                // number. Because of the ROW_NUM flag combined with STAT_COUNT, stat() counts rows
                // without reading that field.
                CellValueStat stat = new CellValueStat(field_used4RowNumber + rand.NextDouble());
                stat.setStatType(StatType.STAT_COUNT | StatType.ROW_NUM);
                StatRuntimeValue value = new StatRuntimeValue(i, stat);
                this.getStats().Add(value);
            }
        }

        private void initStatsRuntimeValue(PWSimpleDataGrid grid)
        {
            for (int i = 0, rows = grid.getRowsCount(); i < rows; i++)
            {
                AbstractPWSimpleDataGridRow row = grid.getRow(i);
                int level = row.getGroupLevel();
                for (int j = 0, cols = row.getCellCount(); j < cols; j++)
                {
                    PWSimpleDataGridCell cell = row.getCell(j);
                    if (cell.getCellValue() != null && cell.getCellValue().getCellType() == ACellValue.CELLTYPE_STAT)
                    {
                        // Stat cells use their row's group level. The Contains check relies on
                        // StatRuntimeValue.Equals, so a stat that repeats at the same level is
                        // added only once.
                        StatRuntimeValue statRuntimeValue = createStatRuntimeValue(level, cell);
                        if (!this.getStats().Contains(statRuntimeValue))
                        {
                            this.getStats().Add(statRuntimeValue);
                        }
                    }
                }
            }
        }


        public static StatRuntimeValue createStatRuntimeValue(int level, PWSimpleDataGridCell cell)
        {
            return new StatRuntimeValue(level, (CellValueStat)cell.getCellValue());
        }

        public void doStats(IWidgetExecuteHelper helper, string ds)
        {
            Object value = helper.DataHelper.GetFieldValue(ds, StatSet.field_notStat);
            if (value != null && String.Compare("true", value.ToString(), StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                return;
            }
            StatRuntimeValue statRuntimeValue;
            foreach (object item_loopVariable in this.getStats())
            {
                statRuntimeValue = (StatRuntimeValue)item_loopVariable;
                try
                {
                    statRuntimeValue.stat(helper, ds);
                }
                catch (Exception ex)
                {
                    // Any failure in a single statistic is rethrown as a localized exception that
                    // wraps the original.
                    throw new Exception(ResManager.LoadKDString("统计过程发生异常。", "002024030007207", SubSystemType.REPORTFORM), ex);
                }
            }
        }

        public void clearAreaStats()
        {
            StatRuntimeValue statRuntimeValue;
            foreach (object item_loopVariable in this.getStats())
            {
                statRuntimeValue = (StatRuntimeValue)item_loopVariable;
                // Only values flagged AREA_STAT are reset; all other statistics keep accumulating.
                if (statRuntimeValue.getDesignInfo().isContain(StatType.AREA_STAT))
                {
                    statRuntimeValue.clearValue();
                }
            }
        }

        public void clearGroupStats(int level)
        {
            StatRuntimeValue statRuntimeValue;
            foreach (object item_loopVariable in this.getStats())
            {
                statRuntimeValue = (StatRuntimeValue)item_loopVariable;
                // This clears every value at the level, the row counter included, so row numbers
                // restart within the new group.
                if (level == statRuntimeValue.getLevel())
                {
                    statRuntimeValue.clearValue();
                }
            }
            updateGroupNumber(level);
        }

        private void updateGroupNumber(int level)
        {
            // Bumps this level and resets all deeper levels to 1. For example, [2,3,5] with level
            // 1 becomes [2,4,1].
            _groupNumber[level]++;
            for (int i = level + 1; i < _groupNumber.Length; i++)
            {
                _groupNumber[i] = 1;
            }
        }

        public void markStatCell(int level, PWSimpleDataGridCell outputCell)
        {
            // Looks up the registered entry equal to a value built from the cell's own level and
            // design, so the cell is attached to the shared accumulator.
            StatRuntimeValue tmp = createStatRuntimeValue(level, outputCell);
            int index = this.getStats().IndexOf(tmp);

            StatRuntimeValue statRuntimeValue = (StatRuntimeValue)this.getStats()[index];
            ArrayList cellsToFill = (ArrayList)_cellsToFill[statRuntimeValue];
            if (cellsToFill == null)
            {
                cellsToFill = new ArrayList();
                _cellsToFill.Add(statRuntimeValue, cellsToFill);
            }

            cellsToFill.Add(outputCell);
            // Each mark raises the owner page's unsure count once, and fillStatCell lowers it once
            // for each cell it fills.
            outputCell.GetOwnerOutputPage().UnsureIncrease();
        }

        public void fillStatCell(int level)
        {
            StatRuntimeValue statRuntimeValue;
            CellValueStat designInfo;
            foreach (object item_loopVariable in this.getStats())
            {
                statRuntimeValue = (StatRuntimeValue)item_loopVariable;
                // Level -1 stands for the page footer and fills every PAGE_STAT or REPORT_STAT
                // entry at any level. Other levels fill only the entries at that level.
                if (level == -1)
                { // page footer
                    designInfo = statRuntimeValue.getDesignInfo();
                    if (designInfo.isContain(StatType.PAGE_STAT) || designInfo.isContain(StatType.REPORT_STAT))
                    {
                        fillStatCell(statRuntimeValue);
                    }
                }
                else if (level == statRuntimeValue.getLevel())
                {
                    fillStatCell(statRuntimeValue);
                }
            }
        }

        private void fillStatCell(StatRuntimeValue statRuntimeValue)
        {
            ArrayList cells = (ArrayList)_cellsToFill[statRuntimeValue];
            if (cells == null)
            {
                return;
            }
            PWSimpleDataGridCell outputCell;
            foreach (object item_loopVariable in cells)
            {
                outputCell = (PWSimpleDataGridCell)item_loopVariable;
                try
                {
                    outputCell.setOutputValue(statRuntimeValue.getValue());
                }
                catch (Exception ex)
                {
                    throw new Exception(ResManager.LoadKDString("取统计值发生异常。", "002024030007210", SubSystemType.REPORTFORM), ex);
                }
                outputCell.formatOutput();
                outputCell.GetOwnerOutputPage().UnsureReduce();
            }
            // The list is emptied after filling, so each marked cell gets its value only once.
            cells.Clear();
        }

        public int getRowNumber(int level)
        {
            if (level == _levels)
            {
                level--; /*this.print.endDataSource()调用时，level已经增长至_levels*/
            }

            int length = StatSet.field_used4RowNumber.Length;
            StatRuntimeValue statRuntimeValue;
            String field;
            foreach (object item_loopVariable in this.getStats())
            {
                statRuntimeValue = (StatRuntimeValue)item_loopVariable;
                if (level == statRuntimeValue.getLevel())
                {
                    field = statRuntimeValue.getDesignInfo().getStatField();
                    if (field != null && field.Length > length && field.StartsWith(StatSet.field_used4RowNumber))
                    {
                        // The count plus one is the number of the row being printed. For example,
                        // after 2 counted rows the result is 3. If no counter exists at the level,
                        // the result is -1.
                        return statRuntimeValue.getCount() + 1; //先用后加一, 防止零
                    }
                }
            }
            return -1;
        }

        public int getGroupNumber(int level)
        {
            if (level == _levels)
            {
                level--; /*this.print.endDataSource()调用时，level已经增长至_levels*/
            }

            // Reads the number kept by updateGroupNumber, which starts at 1 and is reset for
            // deeper levels whenever a higher level advances.
            return _groupNumber[level];
        }
    }
}
