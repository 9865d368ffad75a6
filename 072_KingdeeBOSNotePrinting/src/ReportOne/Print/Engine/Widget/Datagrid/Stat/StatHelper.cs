/*
 * Decides whether a cell's statistics formula has to be run or whether the current row's values
 * can be used directly. It runs three checks in order and stops at the first that finds only one
 * row applies: a positive group-level field on the report, a row filter that keeps the single
 * current row, and a query-side expression that the current row satisfies. Statistics are needed
 * only when all three checks fail.
 */
using System;
using System.Data;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.DataProvider;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.Datagrid.Stat
{
    /// <summary>
    /// 统计助手类
    /// </summary>
    public class StatHelper
    {
        /// <summary>
        /// 是否需要执行统计公式，统计查询执行一次，否则表格取第一行数据
        /// 满足以下条件中的一条则不需执行统计公式:
        /// 1.报表数据行汇总统计  2.过滤条件，过滤结果只有一行 3.单元格表达式，满足表达式的只有一行
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="ds"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        public static Boolean IsNeedStat(IWidgetExecuteHelper helper, string ds, string filter)
        {
            // Checks run from cheapest to most involved, and each later one runs only if the
            // earlier ones returned false.
            Boolean isOne = IsSysReportDataRowSum(helper, ds);
            if (!isOne)
                isOne = IsStatFilter(helper, ds, filter);
            if (!isOne)
                isOne = IsStatExpression(helper, ds, filter);
            return !isOne;
        }

        /// <summary>
        /// 是否系统自带的报表统计行
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="ds"></param>
        /// <returns></returns>
        private static Boolean IsSysReportDataRowSum(IWidgetExecuteHelper helper, string ds)
        {
            Boolean flag = false;
            // Only this engine's execute helper exposes the runtime model, so any other helper is
            // never treated as a summary row.
            if (!(helper is R1PrintEngine.ExecuteHelper))
                return flag;
            string fieldName = ((R1PrintEngine.ExecuteHelper)helper).r1PrintEngine.CurrentRuntimeModel.GroupLevelFieldName;
            if (!string.IsNullOrWhiteSpace(fieldName))
            {
                object obj = helper.DataHelper.GetFieldValue(ds, fieldName);
                // A group-level field value that converts to a positive integer marks the current
                // row as a report summary row.
                if (ObjectUtils.Object2Int(obj, 0) > 0)
                    flag = true;
            }
            return flag;
        }

        /// <summary>
        /// 是否满足统计过滤条件
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="ds"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private static Boolean IsStatFilter(IWidgetExecuteHelper helper, string ds, string filter)
        {
            Boolean flag = false;
            if (string.IsNullOrWhiteSpace(filter))
                return flag;
            try
            {
                DataTable dataTable = helper.DataHelper.GetCurrentRowData(ds);
                // Applies only when the current row data holds exactly one row, and is true when
                // that row still passes the filter.
                if (dataTable != null && dataTable.Rows.Count == 1)
                {
                    var dataView = dataTable.DefaultView;
                    // The filter is set on the table's shared DefaultView, so it stays on that
                    // view after this call.
                    dataView.RowFilter = filter;
                    if (dataView.ToTable().Rows.Count == 1)
                        flag = true;
                }
            }
            catch (Exception ex)
            {
                // A filter that fails to parse or evaluate is logged and counts as "not a single
                // row", so statistics still run.
                Logger.Error(ResManager.LoadKDString("套打:", "002425030027237", SubSystemType.BD)
                                , "IsStatFilter", ex);
            }
            return flag;
        }

        /// <summary>
        /// 是否满足表达式
        /// </summary>
        /// <param name="helper"></param>
        /// <param name="ds"></param>
        /// <param name="expression"></param>
        /// <returns></returns>
        private static Boolean IsStatExpression(IWidgetExecuteHelper helper, string ds, string expression)
        {
            Boolean flag = false;
            if (string.IsNullOrWhiteSpace(expression))
                return false;
            try
            {
                var executeHelper = helper as R1PrintEngine.ExecuteHelper;
                // Any missing link in the helper, engine or runtime model chain returns false
                // instead of throwing.
                if (executeHelper == null || executeHelper.r1PrintEngine == null || executeHelper.r1PrintEngine.CurrentRuntimeModel == null ) 
                {
                    return flag;
                }
                //仅查询数据时执行
                QureyDataProvider dataPro = executeHelper.r1PrintEngine.CurrentRuntimeModel.DataProvider as QureyDataProvider;
                // The expression is checked only when the data comes from a query provider; for
                // any other provider the check is false.
                if (dataPro == null) { return false; }

                RuntimeModel rm = executeHelper.r1PrintEngine.CurrentRuntimeModel;
                flag = rm.ValidateCurRow(ds, expression);

                return flag;
            }
            catch (Exception ex)
            {
                // Unlike the filter check, failures here stop the print, with the data source and
                // expression in the message.
                throw new KDNotePrintRuntimeException("NotePrint", string.Format("单元格统计：表达式计算异常，数据源：{0}，表达式：{1}", ds, expression), ex);
            }

        }
    }
}
