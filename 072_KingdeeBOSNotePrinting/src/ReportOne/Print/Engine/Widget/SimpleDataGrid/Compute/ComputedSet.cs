/*
 * Tracks the compute expressions of a grid's cells and resolves their values for output widgets
 * whose result is not known when they are placed. At construction each COMPUTE cell's expression
 * is stored under the cell's ID. computing feeds every stored expression the current record. mark
 * clones a template expression for a newly output widget and counts the widget as unsure on its
 * page. fill confirms pending clones at a group level, writes confirmed values into their widgets
 * and releases the page's count. reset drops pending clones and clears template statistics for a
 * rerun.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Print.Common.GridCompute;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.CellValue;
using Kingdee.BOS.Resource;
using System;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Compute
{
    public class ComputedSet
    {
        /// <summary>
        /// Name of a field read from the current record; when its value is "true" in any letter
        /// case, the record is left out of every compute expression.
        /// </summary>
        private const string FIELD_NonStat = "r1-print.non-statistic";
        private Hashtable _exprs = new Hashtable();

        public ComputedSet(PWSimpleDataGrid grid, int levels)
        {
            initStatsRuntimeValue(grid, levels);
        }

        public void reset()
        {
            // Walks a copy of the keys so that entries can be removed inside the loop.
            System.Collections.IEnumerator itor = new ArrayList(_exprs.Keys).GetEnumerator();
            while (itor.MoveNext())
            {
                object key = itor.Current;
                // String keys are the template entries added at construction; any other key is a
                // widget registered by mark that was never confirmed, so it is dropped.
                if (key is string)//top部分的表达式结果，还未确定，不需要重置状态 
                {
                    AbstractExpr expr = (AbstractExpr)_exprs[key];
                    expr.clearStat(0);
                }
                else
                {//没成功marked的部分
                    _exprs.Remove(key);
                }
            }
        }

        private void initStatsRuntimeValue(PWSimpleDataGrid grid, int levelCount)
        {
            // Every row and cell is scanned; cells with no value or a value of another kind are
            // skipped.
            for (int i = 0, len = grid.getRowsCount(); i < len; i++)
            {
                AbstractPWSimpleDataGridRow row = grid.getRow(i);
                for (int j = 0, colLen = row.getCellCount(); j < colLen; j++)
                {
                    PWSimpleDataGridCell cell = row.getCell(j);
                    ACellValue value = cell.getCellValue();
                    if (value == null) continue;

                    if (value.getCellType() == ACellValue.COMPUTE)
                    {
                        // A repeated cell ID makes Hashtable.Add throw.
                        _exprs.Add(cell.ID, ((CellValueCompute)value).getExpr());
                    }
                    else continue;
                }
            }
        }

        public void computing(IWidgetExecuteHelper helper, string ds)
        {
            System.Collections.IEnumerator itor = _exprs.Values.GetEnumerator();

            object boo = helper.DataHelper.GetFieldValue(ds, FIELD_NonStat);
            if (boo != null && string.Compare("true", boo.ToString(), StringComparison.OrdinalIgnoreCase) == 0)
            {
                //nonStat = true,是非统计行，跳过统计
            }
            else
                while (itor.MoveNext())
                {
                    AbstractExpr expr = (AbstractExpr)itor.Current;
                    try
                    {
                        expr.computing(helper, ds);
                    }
                    catch (Exception ex)
                    {
                        // Wraps the failure in a localized message and keeps the original as the
                        // inner exception.
                        throw (new Exception(ResManager.LoadKDString("表格运算过程发生异常。", "002024030007201", SubSystemType.REPORTNEW), ex));
                    }
                }
        }

        public void mark(AbstractPrintWidgetText outputWidget)
        {
            // The widget's ID must match a template cell's ID. The template stays unchanged while
            // a runtime clone accumulates values for this widget.
            AbstractExpr expr = (AbstractExpr)_exprs[outputWidget.ID];

            AbstractExpr newExpr = expr.runtimeClone();
            _exprs.Add(outputWidget, newExpr);

            // Each mark raises the page's unsure count once, and fill lowers it once when the
            // value is confirmed.
            outputWidget.GetOwnerOutputPage().UnsureIncrease();
        }

        public void fill(int level)
        {
            System.Collections.IEnumerator itor = new ArrayList(_exprs.Keys).GetEnumerator();

            while (itor.MoveNext())
            {
                object key = itor.Current;
                AbstractExpr expr = (AbstractExpr)_exprs[key];
                if (key is string)//top部分的表达式结果，还未确定，不需要重置状态 
                {
                    // Template entries have their statistics cleared from the given level.
                    expr.clearStat(level);
                }
                else
                {
                    try
                    {
                        // Confirmation can leave the value unsure; the entry then stays in place
                        // for a later fill.
                        expr.confirmReturnValue(level);
                    }
                    catch (Exception ex)
                    {
                        throw (new Exception(ResManager.LoadKDString("表格运算过程发生异常。", "002024030007201", SubSystemType.REPORTNEW), ex));
                    }

                    if (!expr.isReturnValueUnsure())//不能用itor.Remove(); 否则下一个底表不能正常完成统计 
                    {
                        AbstractPrintWidgetText text = (AbstractPrintWidgetText)key;
                        text.setOutputValue(expr.getReturnValue());
                        text.formatOutput();
                        text.GetOwnerOutputPage().UnsureReduce();
                        // Removing here is allowed because the loop walks a copied key list.
                        _exprs.Remove(key);
                    }
                }
            }
        }
    }
}
