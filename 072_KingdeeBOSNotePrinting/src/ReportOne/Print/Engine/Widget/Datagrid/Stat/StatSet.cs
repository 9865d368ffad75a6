/*
 * Holds every statistic accumulator for one data grid and routes data rows, group breaks and stat
 * cells to them. The constructor adds a generated row-number counter for each group level, then
 * one accumulator per distinct stat cell. Rows feed the accumulators through doStats, or through
 * DoAreaStats and DoStatsWithoutAreas. A group break clears one level and advances group and row
 * numbers. A stat cell gets its value at once when its accumulator is finished; otherwise it waits
 * in _cellsToFill until fillStatCell runs, each wait raising its page's unsure count and each fill
 * lowering it.
 */
using System.Collections.Generic;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.CellValue;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.NotePrinting.Ctrl.ExtCommon.Variant;
using System;
using System.Collections;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.Util;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Stat;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Stat
{
    public class StatSet
    {
        /// <summary>
        /// Work range values tested with isContain: total, area and page statistics.
        /// </summary>
        private const int RP_STATWORK_TOTAL = 1;
        private const int RP_STATWORK_AREA = 2;
        private const int RP_STATWORK_PAGE = 4;
        /// <summary>
        /// Row-number stat type; 257 is the count type 256 plus the total value 1.
        /// </summary>
        private const int RP_ROWNUMBER = 257;
        /// <summary>
        /// Cell type of a stat cell, compared with getCellType when the accumulators are built.
        /// </summary>
        private const int RP_CELL_STATAREA = 3;

        //不统计
        private const string field_notStat = "r1-print.non-statistic";
        //设计时系统生成的统计项
        private const string field_used4RowNumber = "r1-print.ForRowNumber_";
        /// <summary>
        /// Current group number for each level; all start at 1.
        /// </summary>
        private int[] _groupNumber;
        private int _levels;

        /// <summary>
        /// 记录分组号相关的行号
        /// </summary>
        private Dictionary<string, int> dictGroupNumberRowNum;

        /// <summary>
        /// Accumulators in build order: first the generated row-number counters, one per level,
        /// then those built from stat cells.
        /// </summary>
        private IList _stats = new ArrayList();

        /// <summary>
        /// Maps an accumulator to the output cells waiting for its final value; all cells that
        /// share one accumulator wait in one list.
        /// </summary>
        private Hashtable _cellsToFill = new Hashtable();

        /// <summary>
        /// prepareDefault must run before initStatsRuntimeValue so the row-number counters come
        /// first. With 0 levels, the arrays are empty and no row-number counters are created.
        /// </summary>
        public StatSet(PWDataGrid grid, int levels)
        {
            prepareDefault(grid, levels);
            initStatsRuntimeValue(grid);
            // Row numbers are kept per level, keyed by the level index as a string.
            dictGroupNumberRowNum = new Dictionary<string, int>();
            _groupNumber = new int[levels];
            for (int i = 0; i < levels; i++)
            {
                _groupNumber[i] = 1;
                dictGroupNumberRowNum[i.ToString()] = 1;
            }
            _levels = levels;
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void reset()
        {
            // Drops queued cells without filling them or lowering their pages' unsure counts, then
            // clears every accumulator. Group numbers and row numbers are left unchanged.
            _cellsToFill.Clear();
            StatRuntimeValue cur;
            foreach (object item in getStats())
            {
                cur = (StatRuntimeValue)item;
                cur.clearValue();
            }
        }

        public IList getStats()
        {
            return _stats;
        }

        private void prepareDefault(PWDataGrid grid, int levelCount)
        {
            for (int iLoop = 0; iLoop < levelCount; iLoop++)
            {
                Random rd = new Random();

                // The random suffix gives each level's generated field a distinct name, so the
                // counters do not merge; getRowNumber finds them by the prefix.
                CellValueStat stat = new CellValueStat(field_used4RowNumber + rd.NextDouble());
                stat.setStatType(RP_ROWNUMBER);
                StatRuntimeValue value
                       = new StatRuntimeValue(iLoop, stat);
                getStats().Add(value);
            }
        }

        /// <summary>
        /// Each cell whose value is a stat cell becomes an accumulator at its row's group level.
        /// Cells equal in level and design info share the first accumulator added.
        /// </summary>
        private void initStatsRuntimeValue(PWDataGrid grid)
        {
            for (int i = 0, n = grid.getRowsCount(); i < n; i++)
            {
                AbstractPWDataGridRow row = grid.getRow(i);
                int l = row.getGroupLevel();
                for (int j = 0, l2 = row.getCellCount(); j < l2; j++)
                {
                    PWDataGridCell cell = row.getCell(j);
                    if (cell.getCellValue() != null
                            && cell.getCellValue().getCellType()
                                == RP_CELL_STATAREA)
                    {
                        StatRuntimeValue value
                                           = createStatRuntimeValue(l, cell);
                        if (!getStats().Contains(value))
                        {
                            getStats().Add(value);
                        }
                    }
                }
            }
        }

        public static StatRuntimeValue createStatRuntimeValue(
                int level, PWDataGridCell cell)
        {
            return new StatRuntimeValue(level,
                    (CellValueStat)cell.getCellValue());
        }

        /// <summary>
        /// Accumulates the row into every statistic unless the row's non-statistic field reads
        /// "true" in any letter case. Any failure is logged, then rethrown with the data source id
        /// and stat field.
        /// </summary>
        public void doStats(IWidgetExecuteHelper helper, string ds)
        {
            object checkIsNotStat = helper.DataHelper.GetFieldValue(ds, field_notStat);
            if (checkIsNotStat != null && string.Compare("true", checkIsNotStat.ToString(), true) == 0)
            { //不做统计
            }
            else
            {
                StatRuntimeValue value;
                foreach (object item in getStats())
                {
                    value = (StatRuntimeValue)item;
                    try
                    {
                        value.stat(helper, ds);
                    }
                    catch (Exception e)
                    {
                        string statInfo = string.Format("DataSourceId:{0},StatRuntime,StatField:{1}", ds, (value.getDesignInfo() == null ? string.Empty : value.getDesignInfo().getStatField()));
                        Logger.Error("NotePrint,DataGrid.StatSet.doStats", statInfo, e);
                        string message = string.Format("{0}\r\n StatInfo {1};\r\n InnerException {2};", Kingdee.BOS.Resource.ResManager.LoadKDString("统计过程发生异常。", "002024030007207", Kingdee.BOS.Resource.SubSystemType.NOTEPRINT), statInfo, e.Message);
                        throw new Exception(message, e);
                    }
                }
            }
        }

        /// <summary>
        /// 只做区域的统计
        /// </summary>
        internal void DoAreaStats(IWidgetExecuteHelper helper, string ds)
        {
            object checkIsNotStat = helper.DataHelper.GetFieldValue(ds, field_notStat);
            if (checkIsNotStat != null && string.Compare("true", checkIsNotStat.ToString(), true) == 0)
            { //不做统计
            }
            else
            {
                StatRuntimeValue value;
                foreach (object item in getStats())
                {
                    value = (StatRuntimeValue)item;
                    // DoAreaStats and DoStatsWithoutAreas use opposite filters, so calling both
                    // for one row reaches each accumulator with design info exactly once, the same
                    // as doStats.
                    if (value == null || value.getDesignInfo() == null || !value.getDesignInfo().isContain(RP_STATWORK_AREA))
                    {
                        // 只做区域统计
                        continue;
                    }
                    try
                    {
                        value.stat(helper, ds);
                    }
                    catch (Exception e)
                    {
                        string statInfo = string.Format("DataSourceId:{0},StatRuntime,StatField:{1}", ds, (value.getDesignInfo() == null ? string.Empty : value.getDesignInfo().getStatField()));
                        Logger.Error("NotePrint,DataGrid.StatSet.DoAreaStats", statInfo, e);
                        string message = string.Format("{0}\r\n StatInfo {1};\r\n InnerException {2};", Kingdee.BOS.Resource.ResManager.LoadKDString("统计过程发生异常。", "002024030007207", Kingdee.BOS.Resource.SubSystemType.NOTEPRINT), statInfo, e.Message);
                        throw new Exception(message, e);
                    }
                }
            }
        }


        /// <summary>
        /// 只统计明细统计和页统计项目。
        /// </summary>
        internal void DoStatsWithoutAreas(IWidgetExecuteHelper helper, string ds)
        {
            object checkIsNotStat = helper.DataHelper.GetFieldValue(ds, field_notStat);
            if (checkIsNotStat != null && string.Compare("true", checkIsNotStat.ToString(), true) == 0)
            { //不做统计
            }
            else
            {
                StatRuntimeValue value;
                foreach (object item in getStats())
                {
                    value = (StatRuntimeValue)item;
                    // Skips exactly the entries DoAreaStats accepts, plus null ones.
                    if (value == null || value.getDesignInfo() == null || value.getDesignInfo().isContain(RP_STATWORK_AREA))
                    {
                        // 区域统计已经统计了。
                        continue;
                    }
                    try
                    {
                        value.stat(helper, ds);
                    }
                    catch (Exception e)
                    {
                        string statInfo = string.Format("DataSourceId:{0},StatRuntime,StatField:{1}", ds, (value.getDesignInfo() == null ? string.Empty : value.getDesignInfo().getStatField()));
                        Logger.Error("NotePrint,DataGrid.StatSet.DoStatsWithoutAreas", statInfo, e);
                        string message = string.Format("{0}\r\n StatInfo {1};\r\n InnerException {2};", Kingdee.BOS.Resource.ResManager.LoadKDString("统计过程发生异常。", "002024030007207", Kingdee.BOS.Resource.SubSystemType.NOTEPRINT), statInfo, e.Message);
                        throw new Exception(message, e);
                    }
                }
            }
        }



        /// <summary>
        /// 清楚区域统计项的统计值
        /// </summary>
        public void clearAreaStats()
        {
            StatRuntimeValue value;
            foreach (object item in getStats())
            {
                value = (StatRuntimeValue)item;
                // Clears area statistics only; queued cells and group numbers are not touched.
                if (value.getDesignInfo().isContain(RP_STATWORK_AREA))
                {
                    value.clearValue();
                }
            }
        }

        /// <summary>
        /// Ends a group at the given level. It clears that level's accumulators, including its
        /// row-number counter, then advances the group numbers and resets the row numbers for that
        /// level and all deeper ones.
        /// </summary>
        public void clearGroupStats(int level)
        {
            StatRuntimeValue value;
            foreach (object item in getStats())
            {
                value = (StatRuntimeValue)item;
                if (value.getLevel() == level)
                {
                    value.clearValue();
                }
            }
            updateGroupNumber(level);
            UpdateGroupNumberRowNum(level);
        }

        /// <summary>
        /// 将level级别之后的分组编号更新。 
        /// </summary>
        private void updateGroupNumber(int level)
        {
            // Example: with group numbers [2, 3, 1], ending a group at level 0 gives [3, 1, 1].
            _groupNumber[level]++;
            for (int i = level + 1; i < _groupNumber.Length; i++)
            {
                _groupNumber[i] = 1;
            }
        }

        /// <summary>
        /// 更新分组行号。
        /// </summary>
        private void UpdateGroupNumberRowNum(int level)
        {
            // Unlike the group number, the row number of the level itself also restarts at 1.
            dictGroupNumberRowNum[level.ToString()] = 1;
            for (int i = level + 1; i < _groupNumber.Length; i++)
            {
                dictGroupNumberRowNum[i.ToString()] = 1;
            }
        }

        /// <summary>
        /// Looks up the shared accumulator that equals a new one built from the cell. If that
        /// accumulator is finished, its value is written into the cell at once and formatted.
        /// Otherwise the cell is queued, as in markStatCell, and also flagged with
        /// getFieldValueNotNull.
        /// </summary>
        internal void RunStatCell(int level, PWDataGridCell outputCell)
        {
            if (outputCell == null)
                return;

            StatRuntimeValue valueNew = createStatRuntimeValue(level, outputCell);
            int idx = getStats().IndexOf(valueNew);
            StatRuntimeValue value = (StatRuntimeValue)getStats()[idx];
            if (value.StatFinish)
            {
                try
                {
                    object statValue = value.getValue();
                    // setOutputValue takes setArg.FieldValue after SetFieldValue has run, so any
                    // change the cell makes there is what gets shown.
                    SetFieldValueArg setArg = new SetFieldValueArg()
                    {
                        DataHelper = null,
                        FieldValue = statValue
                    };
                    outputCell.SetFieldValue(setArg);
                    outputCell.setOutputValue(setArg.FieldValue);
                }
                catch (Exception ee)
                {
                    string statInfo = string.Format("CellId:{0},StatRuntime,StatField:{1}", outputCell.ID, (value.getDesignInfo() == null ? string.Empty : value.getDesignInfo().getStatField()));
                    Logger.Error("NotePrint,DataGrid.StatSet.RunStatCell", statInfo, ee);
                    string message = string.Format("{0}\r\n StatInfo {1};\r\n InnerException {2};", Kingdee.BOS.Resource.ResManager.LoadKDString("取统计值发生异常。", "002024030007210", Kingdee.BOS.Resource.SubSystemType.NOTEPRINT), statInfo, ee.Message);
                    throw new Exception(message, ee);
                }
                outputCell.formatOutput();
            }
            else
            {
                // 获取不到统计值，需要将getFieldValueNotNull设置为true；
                outputCell.getFieldValueNotNull = true;
                // The Hashtable lookup uses the accumulator's Equals and GetHashCode, so cells
                // matching the same level and design info land in one list.
                ArrayList statCells = (ArrayList)_cellsToFill[value];

                if (statCells == null)
                {
                    statCells = new ArrayList();
                    _cellsToFill.Add(value, statCells);
                }
                statCells.Add(outputCell);
                // 因为未取统计项所以要浮动一个页输出
                outputCell.GetOwnerOutputPage().UnsureIncrease();
            }
        }

        /// <summary>
        /// Queues the cell for its accumulator regardless of StatFinish and raises its page's
        /// unsure count; fillStatCell fills it later.
        /// </summary>
        public void markStatCell(int level, PWDataGridCell outputCell)
        {
            StatRuntimeValue valueNew = createStatRuntimeValue(level, outputCell);
            int idx = getStats().IndexOf(valueNew);
            StatRuntimeValue value = (StatRuntimeValue)getStats()[idx];
            ArrayList statCells = (ArrayList)_cellsToFill[value];
            if (statCells == null)
            {
                statCells = new ArrayList();
                _cellsToFill.Add(value, statCells);
            }
            statCells.Add(outputCell);
            // 因为未取统计项所以要浮动一个页输出
            outputCell.GetOwnerOutputPage().UnsureIncrease();
        }

        /// <summary>
        /// A level of -1 fills the queued cells of all area and page statistics at any level. Any
        /// other value fills the cells of accumulators at exactly that level.
        /// </summary>
        public void fillStatCell(int level)
        {
            StatRuntimeValue value;
            CellValueStat vDesignInfo;
            foreach (object item in getStats())
            {
                value = (StatRuntimeValue)item;
                if (level == -1)
                {
                    vDesignInfo = value.getDesignInfo();
                    if (vDesignInfo.isContain(RP_STATWORK_AREA)
                          || vDesignInfo.isContain(RP_STATWORK_PAGE))
                    {
                        fillStatCell(value);
                    }
                }
                else if (level == value.getLevel())
                {
                    fillStatCell(value);
                }
            }
        }

        /// <summary>
        /// Writes the accumulator's current value into each queued cell, formats it, and lowers the
        /// cell's page unsure count once, balancing the raise made at queue time.
        /// </summary>
        private void fillStatCell(StatRuntimeValue statRuntimeValue)
        {
            ArrayList statCells = (ArrayList)_cellsToFill[statRuntimeValue];
            if (statCells == null)
            {
                return;
            }
            PWDataGridCell outputCell;
            foreach (object item in statCells)
            {
                outputCell = item as PWDataGridCell;
                if (outputCell == null)
                {
                    continue;
                }
                try
                {
                    outputCell.setOutputValue(statRuntimeValue.getValue());
                }
                catch (Exception ee)
                {
                    string statInfo = string.Format("CellId:{0},StatRuntime,StatField:{1}", outputCell.ID, (statRuntimeValue.getDesignInfo() == null ? string.Empty : statRuntimeValue.getDesignInfo().getStatField()));
                    Logger.Error("NotePrint,DataGrid.StatSet.fillStatCell", statInfo, ee);
                    string message = string.Format("{0}\r\n StatInfo {1};\r\n InnerException {2};", Kingdee.BOS.Resource.ResManager.LoadKDString("取统计值发生异常。", "002024030007210", Kingdee.BOS.Resource.SubSystemType.NOTEPRINT), statInfo, ee.Message);
                    throw new Exception(message, ee);
                }
                outputCell.formatOutput();
                outputCell.GetOwnerOutputPage().UnsureReduce();
            }
            // Clearing the list means a later fill at the same level neither rewrites these cells
            // nor lowers their pages again.
            statCells.Clear();
        }

        /// <summary>
        /// Returns the next row number for a level as the generated counter's count plus one; -1
        /// means no counter was found.
        /// </summary>
        public int getRowNumber(int level)
        {
            // A level equal to the level count maps to the last level; with 3 levels, level 3 is
            // read as level 2.
            if (level == _levels)
            {
                level--;
            }
            int statLen = field_used4RowNumber.Length;
            StatRuntimeValue item;
            string field;
            foreach (object i in getStats())
            {
                item = (StatRuntimeValue)i;
                if (level == item.getLevel())
                {
                    field = item.getDesignInfo().getStatField();
                    // The length check excludes a field that equals the bare prefix.
                    if (field != null && field.Length > statLen && field.StartsWith(field_used4RowNumber))
                    {
                        // The counter counts rows passed to stat since its level was last cleared,
                        // so three rows give 4.
                        return item.getCount() + 1;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// 取得分组编号
        /// </summary>
        /// <param name="level">层级</param>
        /// <returns>分组编号</returns>
        public int getGroupNumber(int level)
        {
            // Uses the same level mapping as getRowNumber.
            if (level == _levels)
            {
                level--;
            }
            return _groupNumber[level];
        }

        /// <summary>
        /// 获取分组编号对应的行号。
        /// </summary>
        public int GetGroupNumberRowNum(int level)
        {
            if (level == _levels)
            {
                level--;
            }
            // Returns the current value, then stores it plus one, so calls at one level give 1, 2,
            // 3 until the group is cleared.
            int rtn = dictGroupNumberRowNum[level.ToString()];
            dictGroupNumberRowNum[level.ToString()] = dictGroupNumberRowNum[level.ToString()] + 1;
            return rtn;
        }

        /// <summary>
        /// Undoes one GetGroupNumberRowNum step, but only when the level key exists.
        /// </summary>
        public void DecreaseGroupNumberRowNum(int level)
        {
            if (level == _levels)
                level--;

            if (dictGroupNumberRowNum != null && dictGroupNumberRowNum.ContainsKey(level.ToString()))
            {
                dictGroupNumberRowNum[level.ToString()] = dictGroupNumberRowNum[level.ToString()] - 1;
            }
        }

        /// <summary>
        /// Marks every statistic except total ones as final, so RunStatCell writes their values
        /// directly instead of queuing cells.
        /// </summary>
        internal void MarkDataEndInThisPage()
        {
            StatRuntimeValue value;
            foreach (object item in getStats())
            {
                value = (StatRuntimeValue)item;
                if (value == null || value.getDesignInfo() == null || value.getDesignInfo().isContain(RP_STATWORK_TOTAL))
                {
                    continue;
                }
                value.StatFinish = true;
            }
        }

        /// <summary>
        /// Marks every statistic as final, totals included.
        /// </summary>
        internal void MarkDataEndTotal()
        {
            StatRuntimeValue value;
            foreach (object item in getStats())
            {
                value = (StatRuntimeValue)item;
                if (value == null)
                {
                    continue;
                }
                value.StatFinish = true;
            }
        }
    }
}
