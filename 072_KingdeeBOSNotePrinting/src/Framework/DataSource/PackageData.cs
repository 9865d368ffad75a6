/*
 * Wraps a data package, either a DynamicObjectCollection or a DataTable, and gives it copying, row
 * counting and dynamic-field expression evaluation through one generic API. Each operation goes
 * through a private static generic class whose static constructor stores one delegate per
 * supported closed type, so the implementation is picked by T without runtime type checks. For any
 * other T the delegates stay null, so a copy yields null and the count is 0. RunExpression wraps
 * the data in an IPackageHandler, fills per-row dynamic fields first and group aggregate fields
 * second, writing values into the package in place. It returns the failures it records as text.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.Framework.Calculate;
using Kingdee.BOS.NotePrinting.Framework.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ExpressionContext = Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;

namespace Kingdee.BOS.NotePrinting.Framework.DataSource
{
    internal class PackageData<T>
    {
        public PackageData(T data)
        {
            this.Data = data;
        }

        public T Data { get; private set; }

        /// <summary>
        /// Builds a new package from the utility copy of Data with the listed field names appended:
        /// DynamicObjectUtil handles collections and DataTableUtil handles tables. The result is
        /// null when T is neither of these.
        /// </summary>
        public PackageData<T> CopyAndAppendPackageData(List<string> fieldList)
        {
            var copyArg = new CopyArg<T>
            {
                SrcData = this,
                AppendFieldList = fieldList
            };
            return CopyImplementTrans<T>.Invoke(copyArg);
        }

        /// <summary>
        /// Writes the data source's dynamic and group field results into this package's own rows,
        /// then returns the error text. An empty builder means nothing was recorded, which includes
        /// the case of a null source or one with no expressions.
        /// </summary>
        public StringBuilder RunExpression(R1PrintDataSource dataSource)
        {
            var arg = new RunExpressionArg<T>
            {
                RunData = this,
                DataSource = dataSource
            };
            RunExpressionTrans<T>.Invoke(arg);
            return arg.ErrMsgBuilder;
        }

        /// <summary>
        /// Number of collection items or DataTable rows; 0 when Data is null.
        /// </summary>
        public int Count
        {
            get { return CountImplementTrans<T>.Invoke(this); }
        }

        /// <summary>
        /// 复制与扩展参数
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        private class CopyArg<T1>
        {
            /// <summary>
            /// Package whose Data is copied; Invoke returns null when this is null.
            /// </summary>
            public PackageData<T1> SrcData;
            /// <summary>
            /// Field names the copy utility adds to the copied structure.
            /// </summary>
            public List<string> AppendFieldList;
        }

        /// <summary>
        /// 复制及扩展实现转换
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        private static class CopyImplementTrans<T1>
        {
            /// <summary>
            /// Being static inside a generic class, each closed type of T1 holds its own delegate.
            /// Only the two types assigned in the static constructor get one.
            /// </summary>
            private static Func<CopyArg<T1>, PackageData<T1>> AppendAndCopyFunc;

            /// <summary>
            /// Runs before the first use of a closed type and registers both implementations at
            /// once. Touching the other closed type's field also runs that type's static
            /// constructor, which assigns the same delegates again.
            /// </summary>
            static CopyImplementTrans()
            {
                CopyImplementTrans<DynamicObjectCollection>.AppendAndCopyFunc = copyArg =>
                {
                    return new PackageData<DynamicObjectCollection>(DynamicObjectUtil.CopyAndAppendDynamicObjectCol(copyArg.SrcData.Data, copyArg.AppendFieldList));
                };
                CopyImplementTrans<DataTable>.AppendAndCopyFunc = copyArg =>
                {
                    return new PackageData<DataTable>(DataTableUtil.CopyDataTable(copyArg.SrcData.Data, copyArg.AppendFieldList));
                };
            }

            internal static PackageData<T1> Invoke(CopyArg<T1> valueArgs)
            {
                if (valueArgs == null || valueArgs.SrcData == null)
                    return null;
                return AppendAndCopyFunc == null ? null : AppendAndCopyFunc(valueArgs);
            }
        }

        /// <summary>
        /// 执行表达式参数
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        private class RunExpressionArg<T1>
        {
            public PackageData<T1> RunData;
            public R1PrintDataSource DataSource;

            /// <summary>
            /// Shared by every worker in the parallel path; all parallel writes happen under lock
            /// on the owning arg object.
            /// </summary>
            public readonly StringBuilder ErrMsgBuilder = new StringBuilder();
            /// <summary>
            /// Per-closed-type factory that wraps RunData.Data in the matching handler.
            /// </summary>
            internal static Func<RunExpressionArg<T1>, IPackageHandler> CreatePackageHander;

            static RunExpressionArg()
            {
                RunExpressionArg<DynamicObjectCollection>.CreatePackageHander = arg => { return new DynamicObjColHandler(arg.RunData.Data); };
                RunExpressionArg<DataTable>.CreatePackageHander = arg => { return new DataTableHandler(arg.RunData.Data); };
            }
        }

        /// <summary>
        /// 运行表达式实现转换
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        private static class RunExpressionTrans<T1>
        {
            private static IPackageHandler CreatePackageHandler(RunExpressionArg<T1> arg)
            {
                // Only a null argument gives null here; otherwise the registered factory for T1 is
                // called.
                return arg == null ? null : RunExpressionArg<T1>.CreatePackageHander(arg);
            }

            /// <summary>
            /// Control flow: guard clauses, build the handler, run every per-row dynamic
            /// expression, then every group aggregate. The handler's SupportPallel picks between
            /// the parallel and the sequential branch. Each branch does the same work and differs
            /// only in locking.
            /// </summary>
            internal static void Invoke(RunExpressionArg<T1> valueArgs)
            {
                if (valueArgs == null || valueArgs.RunData == null)
                    return;
                if (valueArgs.DataSource == null)
                    return;
                // With both expression lists empty there is nothing to fill, so no handler is
                // created.
                if (ListUtils.IsEmpty(valueArgs.DataSource.DynamicFieldExpressions)
                    && ListUtils.IsEmpty(valueArgs.DataSource.GroupFieldExpressions))
                    return;
                var packageHandler = CreatePackageHandler(valueArgs);
                if (packageHandler == null)
                    return;
                if (packageHandler.SupportPallel)
                {
                    if (!ListUtils.IsEmpty(valueArgs.DataSource.DynamicFieldExpressions))
                    {
                        // Each expression is handled by one worker and fills its own field across
                        // all rows sequentially, so different fields of the same rows are written
                        // concurrently.
                        Parallel.ForEach(valueArgs.DataSource.DynamicFieldExpressions, exp =>
                        {
                            if (exp == null)
                                return;
                            var runErrorMsg = InnerRunExp(packageHandler, exp, valueArgs.DataSource);
                            if (runErrorMsg == null || runErrorMsg.Length <= 0)
                                return;
                            // StringBuilder is not thread-safe. The lock also keeps one
                            // expression's header, detail and blank line together in the output.
                            lock (valueArgs)
                            {
                                valueArgs.ErrMsgBuilder.AppendLine(string.Format("表达式运行异常，动态字段标识：{0},表达式：{1}", exp.DynamicFieldKey, exp.Expression));
                                valueArgs.ErrMsgBuilder.AppendLine(runErrorMsg.ToString());
                                valueArgs.ErrMsgBuilder.AppendLine();
                            }
                        });
                    }
                    //分组聚合动态字段
                    if (!ListUtils.IsEmpty(valueArgs.DataSource.GroupFieldExpressions))
                    {
                        // Group aggregation needs DynamicObjectCollection rows; in this branch the
                        // handler is always the collection handler, so the cast succeeds.
                        var dataObjColl = valueArgs.RunData.Data as DynamicObjectCollection;
                        if (dataObjColl == null)
                            return;
                        // Expressions sharing a GroupExpression are bucketed together, so rows are
                        // grouped once per distinct grouping. For example, three aggregates with
                        // the same grouping and one with none give two groups.
                        var aggregateGroups = valueArgs.DataSource.GroupFieldExpressions.GroupBy(x => x.GroupExpression);
                        // Runs only after the per-row Parallel.ForEach has returned, so grouping
                        // and aggregate expressions see the dynamic fields already filled.
                        Parallel.ForEach(aggregateGroups, aggregate =>
                        {
                            if (aggregate == null)
                                return;
                            var runErrorMsg = FillGroupDynamicExpression(aggregate, dataObjColl, packageHandler, valueArgs.DataSource);
                            if (runErrorMsg == null || runErrorMsg.Length <= 0)
                                return;
                            lock (valueArgs)
                            {
                                valueArgs.ErrMsgBuilder.AppendLine(runErrorMsg.ToString());
                                valueArgs.ErrMsgBuilder.AppendLine();
                            }
                        });
                    }
                }
                else
                {
                    // Sequential path, taken for DataTable packages.
                    if (!ListUtils.IsEmpty(valueArgs.DataSource.DynamicFieldExpressions))
                    {
                        foreach (var exp in valueArgs.DataSource.DynamicFieldExpressions)
                        {
                            if (exp == null)
                                continue;
                            var runErrorMsg = InnerRunExp(packageHandler, exp, valueArgs.DataSource);
                            if (runErrorMsg == null || runErrorMsg.Length <= 0)
                                continue;
                            valueArgs.ErrMsgBuilder.AppendLine(string.Format("表达式运行异常，动态字段标识：{0},表达式：{1}", exp.DynamicFieldKey, exp.Expression));
                            valueArgs.ErrMsgBuilder.AppendLine(runErrorMsg.ToString());
                            valueArgs.ErrMsgBuilder.AppendLine();
                        }
                    }
                    //分组聚合动态字段
                    if (!ListUtils.IsEmpty(valueArgs.DataSource.GroupFieldExpressions))
                    {
                        // For a DataTable the cast yields null, so group field expressions are
                        // never applied to table packages.
                        var dataObjColl = valueArgs.RunData.Data as DynamicObjectCollection;
                        if (dataObjColl == null)
                            return;
                        var aggregateGroups = valueArgs.DataSource.GroupFieldExpressions.GroupBy(x => x.GroupExpression);
                        foreach (var aggregate in aggregateGroups)
                        {
                            var runErrorMsg = FillGroupDynamicExpression(aggregate, dataObjColl, packageHandler, valueArgs.DataSource);
                            if (runErrorMsg == null || runErrorMsg.Length <= 0)
                                continue;
                            valueArgs.ErrMsgBuilder.AppendLine(runErrorMsg.ToString());
                        }
                    }
                }
            }

            /// <summary>
            /// Evaluates one dynamic field expression for every row and stores each successful
            /// result in that row's field. It returns null when the inputs are incomplete.
            /// Otherwise it returns a builder whose text lists the rows that failed.
            /// </summary>
            private static StringBuilder InnerRunExp(IPackageHandler dataHandler, DynamicFieldExpression fieldExp,
                R1PrintDataSource dataSource)
            {
                if (dataHandler == null || dataSource == null)
                    return null;
                if (fieldExp == null || string.IsNullOrWhiteSpace(fieldExp.DynamicFieldKey) ||
                    string.IsNullOrWhiteSpace(fieldExp.Expression))
                    return null;
                var runErrorMsg = new StringBuilder();
                // The target field must already exist in the package structure; the function
                // cannot add it, so the whole expression is reported and skipped.
                if (!dataHandler.ContainsKey(fieldExp.DynamicFieldKey))
                {
                    runErrorMsg.AppendLine(string.Format("数据源{0}中的数据包不包含动态字段标识{1},无法填充,请提单分析",
                        dataSource.DataSourceId, fieldExp.DynamicFieldKey));
                    return runErrorMsg;
                }

                // Parsed once and reused for every row.
                var nExp = new NExpression(fieldExp.Expression);
                int maxErrorCount = 0;
                for (var i = 0; i < dataHandler.Count; i++)
                {
                    var context = dataHandler.CreateRunContext(i);
                    if (context == null)
                        continue;
                    var calResult = NExpCalculate.DefaultInstance().Run(nExp, context);
                    if (calResult != null && calResult.ResultCode == ResultCode.Success)
                    {
                        dataHandler.SetValue(i, fieldExp.DynamicFieldKey, calResult.Result);
                    }
                    else
                    {
                        // Failure cap: the third failure stops the loop before it is logged. For
                        // example, if rows 2, 5 and 9 fail, only rows 2 and 5 are reported, and
                        // rows from 9 on are left unfilled.
                        maxErrorCount++;
                        if (maxErrorCount >= 3)
                            break;
                        Logger.Error("NotePrint.BillDataSource.FillDynamicExpression",
                            string.Format("Expression Run Error, Expression:{0},Message:{1}", fieldExp.Expression,
                                calResult == null ? string.Empty : calResult.Message), null);
                        // i + 1 turns the zero-based loop index into a one-based row number for
                        // the message.
                        runErrorMsg.AppendLine(string.Format("数据源{0}中的数据包,在第{1}行运行异常，异常信息{2}",
                            dataSource.DataSourceId, i + 1,
                            calResult == null ? string.Empty : calResult.Message));
                    }
                }
                return runErrorMsg;
            }

            /// <summary>
            /// Splits the rows into buckets by the group's key expression and evaluates each
            /// aggregate expression once per bucket. The single result is written to every row of
            /// that bucket. If grouping records any failure, no aggregate is computed and the
            /// grouping errors are returned.
            /// </summary>
            private static StringBuilder FillGroupDynamicExpression(IGrouping<string, GroupDynamicFieldExpression> aggregateGroup, DynamicObjectCollection dataObjCol,
                IPackageHandler dataHandler, R1PrintDataSource dataSource)
            {
                // Returns null for an empty group or an empty collection, so no error is reported.
                if (aggregateGroup == null || !aggregateGroup.Any() || ListUtils.IsEmpty(dataObjCol))
                    return null;
                var maxErrorCount = 0;
                var errMsg = new StringBuilder();
                // Maps the string form of a row's grouping result to the rows sharing it.
                var dict = new ConcurrentDictionary<string, List<DynamicObject>>();
                var groupExpression = aggregateGroup.Key;
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(groupExpression))
                {
                    // A blank grouping expression puts all rows in one bucket under the empty key,
                    // so aggregates cover the whole collection.
                    dict[string.Empty] = dataObjCol.ToList();
                }
                else
                {
                    var exp = new NExpression(groupExpression);
                    for (var i = 0; i < dataObjCol.Count; i++)
                    {
                        // The handler wraps the same collection as dataObjCol, so context index i
                        // matches dataObjCol[i].
                        var context = dataHandler.CreateRunContext(i);
                        try
                        {
                            var calResult = NExpCalculate.DefaultInstance().Run(exp, context);
                            // A row whose grouping result is null joins no bucket, so its
                            // aggregate fields are not written.
                            if (calResult == null) continue;
                            if (calResult.ResultCode != ResultCode.Success)
                            {
                                maxErrorCount++;
                                // Same cap as the per-row runner: the third failure, whether a bad
                                // result or an exception, ends grouping without being reported.
                                if (maxErrorCount >= 3)
                                    break;
                                errMsg.AppendFormat("数据源{0}中的数据包,在第{1}行运行异常，表达式{2},异常类型：{3},异常信息:{4}\r\n",
                                    dataSource.DataSourceId, i + 1, groupExpression, calResult.ResultCode, calResult.Message);
                                continue;
                            }
                            // Rows whose results convert to the same string share a bucket.
                            var key = ObjectUtils.Object2String(calResult.Result);
                            if (!dict.ContainsKey(key))
                                dict[key] = new List<DynamicObject>();
                            dict[key].Add(dataObjCol[i]);
                        }
                        catch (Exception ex)
                        {
                            maxErrorCount++;
                            if (maxErrorCount >= 3)
                                break;
                            Logger.Error("NotePrint.BillDataSource.FillGroupDynamicExpression",
                        string.Format("Expression Run Error, GroupExpression:{0}", groupExpression), ex);
                            //捕获异常
                            errMsg.AppendFormat("数据源{0}中的数据包,在第{1}行运行异常，表达式{2},异常信息{3}\r\n",
                                dataSource.DataSourceId, i + 1, groupExpression, ex.Message);
                        }
                    }
                }
                // Any grouping failure, even one, skips all aggregates of this group, since the
                // buckets would be incomplete.
                if (maxErrorCount > 0) //分组表达式运行异常，不再继续运行
                    return errMsg;
                foreach (var fieldExp in aggregateGroup)
                {//对每一组数据 执行聚合函数表达式，只执行一次
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldExp.DynamicFieldKey) ||
                       ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldExp.Expression))
                        continue;
                    // The existence check reads the item property metadata, the same test the
                    // collection handler's ContainsKey uses.
                    if (!dataObjCol.DynamicCollectionItemPropertyType.Properties.ContainsKey(fieldExp.DynamicFieldKey))
                    {
                        errMsg.AppendLine(string.Format("数据源{0}中的数据包不包含动态字段标识{1},无法填充,请提单分析",
                            dataSource.DataSourceId, fieldExp.DynamicFieldKey));
                        continue;
                    }
                    var nExp = new NExpression(fieldExp.Expression);
                    // The counter is reset per aggregate expression, so failures of one field do
                    // not cut short the next.
                    maxErrorCount = 0;
                    foreach (var dataGroup in dict)
                    {
                        // The context spans the whole bucket. For example, with buckets A:[r0, r2]
                        // and B:[r1], a sum expression runs twice, and r0 and r2 both receive A's
                        // total.
                        var context = new ExpressionContext.AggregateSimpleDynamicObjFuncExpContext(dataGroup.Value);
                        try
                        {
                            var calResult = NExpCalculate.DefaultInstance().Run(nExp, context);
                            if (calResult == null) continue;
                            if (calResult.ResultCode != ResultCode.Success)
                            {
                                maxErrorCount++;
                                if (maxErrorCount >= 3)
                                    break;
                                errMsg.AppendLine(string.Format("数据源{0}中的数据包，表达式{1},异常类型：{2},异常信息:{3}\r\n",
                                    dataSource.DataSourceId, fieldExp.Expression, calResult.ResultCode, calResult.Message));
                                continue;
                            }
                            foreach (var item in dataGroup.Value)
                            {
                                // Every row in the bucket gets the identical aggregate value.
                                item[fieldExp.DynamicFieldKey] = calResult.Result;
                            }
                        }
                        catch (Exception ex)
                        {
                            maxErrorCount++;
                            if (maxErrorCount >= 3)
                                break;
                            Logger.Error("NotePrint.BillDataSource.FillGroupDynamicExpression",
                                string.Format("Expression Run Error, Expression:{0}", fieldExp.Expression), ex);
                            errMsg.AppendLine(string.Format("数据源{0}中的数据包，表达式{1},异常信息{2}\r\n",
                                dataSource.DataSourceId, fieldExp.Expression, ex.Message));
                        }
                    }
                }
                return errMsg;
            }
        }

        /// <summary>
        /// Row-indexed view over a package, used by the expression runner so the same loops serve
        /// collections and tables.
        /// </summary>
        private interface IPackageHandler
        {
            int Count { get; }
            /// <summary>
            /// True selects the parallel branch in RunExpressionTrans.Invoke; false selects the
            /// sequential one.
            /// </summary>
            bool SupportPallel { get; }
            bool ContainsKey(string key);
            /// <summary>
            /// Returns false without writing when rowIdx is outside 0..Count-1.
            /// </summary>
            bool SetValue(int rowIdx, string key, object value);
            /// <summary>
            /// Returns null for an out-of-range index; callers skip such rows.
            /// </summary>
            NExpContext CreateRunContext(int rowIdx);
        }

        /// <summary>
        /// Handler over a DynamicObjectCollection; it reads and writes items by index and field
        /// key.
        /// </summary>
        private class DynamicObjColHandler : IPackageHandler
        {
            private readonly DynamicObjectCollection DataObjCol;
            public DynamicObjColHandler(DynamicObjectCollection dataObjCol)
            {
                this.DataObjCol = dataObjCol;
            }
            public int Count
            {
                get { return DataObjCol.Count; }
            }

            /// <summary>
            /// Collections take the parallel path, where different expressions write different
            /// fields of the same items at once.
            /// </summary>
            public bool SupportPallel
            {
                get { return true; }
            }

            public bool ContainsKey(string key)
            {
                return DataObjCol.DynamicCollectionItemPropertyType.Properties.ContainsKey(key);
            }
            public bool SetValue(int rowIdx, string key, object value)
            {
                if (rowIdx < 0 || rowIdx >= DataObjCol.Count)
                    return false;
                DataObjCol[rowIdx][key] = value;
                return true;
            }
            public NExpContext CreateRunContext(int rowIdx)
            {
                if (rowIdx < 0 || rowIdx >= DataObjCol.Count)
                    return null;
                return new ExpressionContext.DynamicObjectFuncExpContext(DataObjCol[rowIdx]);
            }
        }

        /// <summary>
        /// Handler over DataTable rows; values are written by column name.
        /// </summary>
        private class DataTableHandler : IPackageHandler
        {
            private readonly DataTable DataTable;
            public DataTableHandler(DataTable dataTable)
            {
                this.DataTable = dataTable;
            }
            public int Count
            {
                get { return DataTable.Rows.Count; }
            }

            /// <summary>
            /// Tables always take the sequential path, which also means their group expressions are
            /// skipped.
            /// </summary>
            public bool SupportPallel
            {
                get { return false; }
            }

            public bool ContainsKey(string key)
            {
                return DataTable.Columns.Contains(key);
            }

            public bool SetValue(int rowIdx, string key, object value)
            {
                if (rowIdx < 0 || rowIdx >= DataTable.Rows.Count)
                    return false;
                DataTable.Rows[rowIdx][key] = value;
                return true;
            }

            public NExpContext CreateRunContext(int rowIdx)
            {
                if (rowIdx < 0 || rowIdx >= DataTable.Rows.Count)
                    return null;
                return new ExpressionContext.DataRowFuncExpContext(DataTable.Rows[rowIdx]);
            }
        }

        /// <summary>
        /// Per-closed-type row counting, registered the same way as the copy delegates.
        /// </summary>
        private static class CountImplementTrans<T1>
        {
            private static Func<T1, int> GetItemCount;
            static CountImplementTrans()
            {
                CountImplementTrans<DynamicObjectCollection>.GetItemCount = objColl => objColl == null ? 0 : objColl.Count;
                // Treats a null table or a null Rows collection as zero rows.
                CountImplementTrans<DataTable>.GetItemCount = dataTable => dataTable == null || dataTable.Rows == null ? 0 : dataTable.Rows.Count;
            }

            internal static int Invoke(PackageData<T1> packageData)
            {
                if (packageData == null || packageData.Data == null)
                    return 0;
                // Types with no registered counter report 0.
                return GetItemCount == null ? 0 : GetItemCount(packageData.Data);
            }
        }
    }
}
