/*
 * Calculates the dynamic (computed) fields that a print data source adds to each bill row, and
 * reports which bill fields those expressions read so that those fields can be fetched before
 * evaluation. The prepare methods scan each simple and grouped expression in three ways: for
 * variables, for fields referenced inside functions, and for RegexRefField entries. They record
 * the results per dynamic key and throw once when dynamic keys clash. FillDynamicField then
 * evaluates simple expressions row by row and grouped expressions once per bucket of rows, running
 * in parallel across expressions and writing results into the shared row collection. Contexts from
 * ExpFactory resolve names through FieldTrans: plain fields are read directly, base-data fields
 * are wrapped so expressions can navigate into the referenced record, and multi-select fields are
 * fetched through the query provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Dynamic;
using System.Collections.Concurrent;
using DevExpress.Utils.Extensions;
using Kingdee.BOS.BusinessEntity.OSS.LogModel;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Log;
using Kingdee.BOS.NotePrinting.DataProvider.FuncExpression;
using Kingdee.BOS.NotePrinting.Framework;
using Kingdee.BOS.NotePrinting.Framework.BehaivorLog;
using Kingdee.BOS.NotePrinting.Framework.Calculate;
using Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;
using Kingdee.BOS.NotePrinting.ReportOne;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Data;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Util;
using Kingdee.BOS.BusinessEntity;
using DynamicObject = Kingdee.BOS.Orm.DataEntity.DynamicObject;
using CacheDirst = Kingdee.BOS.NotePrinting.DataProvider.Query.BillDataSource.BillExpressContext.FieldTrans;

namespace Kingdee.BOS.NotePrinting.DataProvider.Query
{
    /// <summary>
    /// 
    /// 数据源简单动态字段计算
    /// <para>取值规则：：  1) 导航字段(含导航且含枚举值)，如FBILLHEAD.FBILLTYPEID：则取枚举编码；</para>
    /// <para>             2）导航字段仅含导航(不含枚举值)，如FBILLHEAD.FSUPPLIERID：则取基础资料F7或C3的内码FBILLHEAD.FSUPPLIERID_Ref</para>
    /// <para>             3）其他情况，取字段对应值</para>
    /// </summary>
    internal class BillDataSource : AbstractDataSource
    {
        //数据源对应的系统单据实体
        private readonly Entity CurEntity;

        //获取当前对应的报表查询数据提供器
        internal QureyDataProvider QueryDataProvider
        {
            // The constructor assigns Provider from a QureyDataProvider, so this cast holds for
            // instances built through it. It exposes the cache manager, the form view and the
            // multi-field lookups that the expression contexts below need.
            get { return (QureyDataProvider)Provider; }
        }

        /// <summary>
        /// 单据数据源构造函数
        /// </summary>
        /// <param name="dataSource">通用套打数据源</param>
        /// <param name="dataProvider">查询式数据提供器</param>
        public BillDataSource(R1PrintDataSource dataSource, QureyDataProvider dataProvider)
        {
            DataSource = dataSource;
            Provider = dataProvider;
            // The data source id doubles as an entity key in the form's business info. CurEntity
            // is therefore the head, entry or sub-entry entity whose rows this data source prints.
            var dsId = dataSource.DataSourceId;
            CurEntity = Provider.FormMetadata.BusinessInfo.GetEntity(dsId);
        }

        /// <summary>
        /// 当前查询未执行出结果情况下的空数据对象
        /// </summary>
        private static DynamicObject NullDataObject = new DynamicObject(new DynamicObjectType("BillDataSource"));

        /// <summary>
        /// 运行期的错误次数阀值，
        /// </summary>
        private static readonly int RuntimeErrCnt = 2;

        /// <summary>
        /// Overload for callers that need only the merged field list. The per-key map is built into
        /// a local dictionary and then discarded.
        /// </summary>
        internal List<string> GetDynamicFieldRefFieldKey()
        {
            var dictDynamicFieldList = new Dictionary<string, List<string>>();
            return GetDynamicFieldRefFieldKeyCore(ref dictDynamicFieldList);
        }

        /// <summary>
        /// Overload that also fills the caller's dictionary, mapping each dynamic field key to the
        /// bill fields its expressions read. Entries are added to whatever the dictionary already
        /// holds.
        /// </summary>
        internal List<string> GetDynamicFieldRefFieldKey(ref Dictionary<string, List<string>> dictDynamicFieldList)
        {
            return GetDynamicFieldRefFieldKeyCore(ref dictDynamicFieldList);
        }

        /// <summary>
        /// 指定数据源ID下的动态字段所需的字段Key
        /// </summary>
        /// <param name="dictDynamicFieldList"></param>
        /// <returns></returns>
        internal List<string> GetDynamicFieldRefFieldKeyCore(ref Dictionary<string, List<string>> dictDynamicFieldList)
        {
            // A HashSet merges the references from both kinds of expression, so a field read by
            // several expressions appears once. The returned order follows set enumeration, not
            // expression order.
            var refFieldList = new HashSet<string>();

            //表达式计算的取值
            var listByDynamicField = PrepareByDynamicField(ref dictDynamicFieldList);
            // Each prepare method returns null when its expression list is null or empty, hence
            // the null-conditional calls.
            listByDynamicField?.ForEach(x => refFieldList.Add(x));

            //聚合字段的取值
            var listByGroupDynamicFild = PrepareByGroupDynamicFild(ref dictDynamicFieldList);
            listByGroupDynamicFild?.ForEach(x => refFieldList.Add(x));

            return refFieldList.ToList();
        }

        /// <summary>
        /// 表达式计算的动态字段所需表达式
        /// </summary>
        /// <returns></returns>
        private List<string> PrepareByDynamicField(ref Dictionary<string, List<string>> dictDynamicFieldList)
        {
            // No simple dynamic fields means nothing to scan, and null tells the caller there are
            // no references from this source.
            if (DataSource.DynamicFieldExpressions == null || DataSource.DynamicFieldExpressions.Count <= 0)
                return null;

            //当前数据源下引用的的实体集合
            var pathEntity = new HashSet<Entity>();
            var ee = CurEntity as EntryEntity;
            while (ee is SubEntryEntity subEntry)
            {
                pathEntity.Add(ee);
                ee = subEntry.ParentEntity;
            }

            if (ee != null)
            {
                pathEntity.Add(ee);
            }

            //当前单据下的表头，表体，子表体，直接可以引用，所以加入，
            base.BillBusinessInfo.Entrys.ForEach(x =>
            {
                if (x is HeadEntity || x is SubHeadEntity)
                    pathEntity.Add(x);
            });

            //区分当前单据下和单据实体无关的动态字段
            var dynamicFieldList = new HashSet<string>();

            //单据下的字段引用
            var refFieldList = new HashSet<string>();

            //异常描述
            var errMsgBuilder = new StringBuilder();
            // The BillExpressContext constructor rejects a null row, so NullDataObject, an empty
            // typed object, is passed instead. The context is used here only to obtain a function
            // factory for scanning.
            var expCtx = BillDataSource.ExpFactory.CreateExpContext(NullDataObject, BillBusinessInfo, this);

            // Null expressions are skipped. Key checks below collect messages instead of throwing,
            // so a single exception can list every problem found in the data source.
            for (int i = 0; i < DataSource.DynamicFieldExpressions.Count; i++)
            {
                var dynamicFieldExp = DataSource.DynamicFieldExpressions[i];
                if (dynamicFieldExp == null)
                {
                    continue;
                }

                // A dynamic key equal to a field key of the bill's business info is reported as an
                // error. TryGetValueHandler resolves names against that business info, so both
                // would share one name.
                var findField = BillBusinessInfo.GetField(dynamicFieldExp.DynamicFieldKey);
                if (findField != null)
                {
                    errMsgBuilder.AppendLine($"异常：数据源{DataSource.DataSourceId}中，存在动态字段标识{dynamicFieldExp.DynamicFieldKey}与单据上的字段标识一致;");
                }

                // Duplicate check against keys seen so far. For example, three expressions keyed
                // A, B, A produce one message, raised on the third.
                if (dynamicFieldList.Contains(dynamicFieldExp.DynamicFieldKey))
                {
                    errMsgBuilder.AppendLine($"异常：数据源{DataSource.DataSourceId}中，存在动态字段标识{dynamicFieldExp.DynamicFieldKey}相同的动态标识符，会导致值冲突问题;");
                }

                // The key is added after the check so that only second and later occurrences are
                // flagged.
                dynamicFieldList.Add(dynamicFieldExp.DynamicFieldKey);

                // Plain variables in the expression text become references. Scan failures return
                // null and are skipped.
                var refFields = GetExpressionVariables(dynamicFieldExp.Expression);
                if (refFields != null)
                {
                    Array.ForEach(refFields, x => refFieldList.Add(x));
                    AppendDynamicFieldRefField(dictDynamicFieldList, dynamicFieldExp.DynamicFieldKey, refFields);
                }

                // Functions can name fields in their arguments that plain variable extraction does
                // not report, so a function-aware scan runs with the bill context's factory.
                var refInfuncFields = GetRefFeildInFunc(expCtx.GetFuncFactory(), dynamicFieldExp.Expression);
                if (refInfuncFields != null)
                {
                    refInfuncFields.ForEach(x => refFieldList.Add(x));
                    AppendDynamicFieldRefField(dictDynamicFieldList, dynamicFieldExp.DynamicFieldKey, refInfuncFields);
                }

                // RegexRefField carries fields already extracted for this expression, and they are
                // merged like the others.
                var regexRefFeils = dynamicFieldExp.RegexRefField;
                if (regexRefFeils != null && regexRefFeils.Any())
                {
                    regexRefFeils.ForEach(x => refFieldList.Add(x));
                    AppendDynamicFieldRefField(dictDynamicFieldList, dynamicFieldExp.DynamicFieldKey, regexRefFeils);
                }


            }

            // One exception carries every collected message. It is thrown before any references
            // are returned, so a misconfigured data source yields no partial list.
            if (errMsgBuilder.Length > 0)
            {
                throw new KDNotePrintRuntimeException("NotePrint.Bill.GetDynamicFieldRefFieldKey", errMsgBuilder.ToString());
            }

            return refFieldList.ToList();
        }

        /// <summary>
        /// 获取聚合分组表达式所需表达式
        /// </summary>
        /// <returns></returns>
        private List<string> PrepareByGroupDynamicFild(ref Dictionary<string, List<string>> dictDynamicFieldList)
        {
            // Same contract as PrepareByDynamicField, but for grouped (aggregate) dynamic fields.
            if (DataSource.GroupFieldExpressions == null || DataSource.GroupFieldExpressions.Count <= 0)
                return null;

            //当前数据源下引用的的实体集合
            var pathEntity = new HashSet<Entity>();
            var ee = CurEntity as EntryEntity;
            while (ee is SubEntryEntity subEntry)
            {
                pathEntity.Add(ee);
                ee = subEntry.ParentEntity;
            }

            if (ee != null)
            {
                pathEntity.Add(ee);
            }

            //当前单据下的表头，表体，子表体，直接可以引用，所以加入，
            base.BillBusinessInfo.Entrys.ForEach(x =>
            {
                if (x is HeadEntity || x is SubHeadEntity)
                    pathEntity.Add(x);
            });

            //单据下的字段引用
            var refFieldList = new HashSet<string>();

            //异常描述
            var errMsgBuilder = new StringBuilder();
            // As in the simple case, this context over NullDataObject exists only to obtain a
            // function factory for scanning the per-row group expression.
            var expCtx = BillDataSource.ExpFactory.CreateExpContext(NullDataObject, BillBusinessInfo, this);
            // Aggregate expressions are evaluated over lists of rows in
            // FillGroupDynamicExpression, so their function references are scanned with an
            // aggregate context's factory. A null row list is enough for scanning.
            var funcExpCtx = new AggregateDynamicObjFuncExpContext(null, BillBusinessInfo, this);
            for (int i = 0; i < DataSource.GroupFieldExpressions.Count; i++)
            {
                var dynamicFieldExp = DataSource.GroupFieldExpressions[i];
                if (dynamicFieldExp == null)
                {
                    continue;
                }

                // The group expression is evaluated once per row to compute its bucket key, so it
                // is scanned with the bill context's function factory.
                if (!dynamicFieldExp.GroupExpression.IsNullOrEmptyOrWhiteSpace())
                {
                    var refFields = GetExpressionVariables(dynamicFieldExp.GroupExpression);
                    if (refFields != null)
                    {
                        Array.ForEach(refFields, x => refFieldList.Add(x));
                        AppendDynamicFieldRefField(dictDynamicFieldList, dynamicFieldExp.DynamicFieldKey, refFields);
                    }

                    var refInfuncFields = GetRefFeildInFunc(expCtx.GetFuncFactory(), dynamicFieldExp.GroupExpression);
                    if (refInfuncFields != null)
                    {
                        refInfuncFields.ForEach(x => refFieldList.Add(x));
                        AppendDynamicFieldRefField(dictDynamicFieldList, dynamicFieldExp.DynamicFieldKey, refInfuncFields);
                    }
                }

                // The aggregate expression computes the value written into every row of a bucket.
                // Its references are recorded under the same dynamic key as the group
                // expression's.
                if (!dynamicFieldExp.Expression.IsNullOrEmptyOrWhiteSpace())
                {
                    //聚合取值的
                    var funcRefFields = GetExpressionVariables(dynamicFieldExp.Expression);
                    if (funcRefFields != null)
                    {
                        Array.ForEach(funcRefFields, x => refFieldList.Add(x));
                        AppendDynamicFieldRefField(dictDynamicFieldList, dynamicFieldExp.DynamicFieldKey, funcRefFields);
                    }

                    var funcRefInfuncFields = GetRefFeildInFunc(funcExpCtx.GetFuncFactory(), dynamicFieldExp.Expression);
                    if (funcRefInfuncFields != null)
                    {
                        funcRefInfuncFields.ForEach(x => refFieldList.Add(x));
                        AppendDynamicFieldRefField(dictDynamicFieldList, dynamicFieldExp.DynamicFieldKey, funcRefInfuncFields);
                    }

                    // RegexRefField is gathered only when an aggregate expression is present. A
                    // grouped entry with only a group expression contributes no regex references.
                    var funcRegexRefFeils = dynamicFieldExp.RegexRefField;
                    if (funcRegexRefFeils != null && funcRegexRefFeils.Any())
                    {
                        funcRegexRefFeils.ForEach(x => refFieldList.Add(x));
                        AppendDynamicFieldRefField(dictDynamicFieldList, dynamicFieldExp.DynamicFieldKey, funcRegexRefFeils);
                    }
                }
            }

            if (errMsgBuilder.Length > 0)
            {
                throw new KDNotePrintRuntimeException("NotePrint.Bill.GetDynamicFieldRefFieldKey", errMsgBuilder.ToString());
            }

            return refFieldList.ToList();
        }

        /// <summary>
        /// Merges the references for one dynamic key. The first call creates the entry and later
        /// calls append without removing duplicates; for example, A,B and then B,C give A,B,B,C.
        /// </summary>
        private static void AppendDynamicFieldRefField(Dictionary<string, List<string>> dictDynamicFieldList, string fieldKey, IEnumerable<string> fields)
        {
            if (!dictDynamicFieldList.ContainsKey(fieldKey))
            {
                // An incoming List<string> is stored as it is. Other sequences, such as the string
                // array from GetExpressionVariables, are copied with ToList.
                dictDynamicFieldList[fieldKey] = fields as List<string> ?? fields.ToList();
            }
            else
            {
                dictDynamicFieldList[fieldKey].AddRange(fields);
            }
        }

        /// <summary>
        /// 获取表达式的引用变量
        /// </summary>
        /// <param name="expression"></param>
        private string[] GetExpressionVariables(string expression)
        {
            string msg;

            try
            {
                // Parses the expression text and returns the variable names it reads.
                return PrintCalcExprParser.GetExpressionVariables(expression);
            }
            catch (System.Exception ex)
            {
                msg = $"表达式扫描提取引用变量异常：{expression}";
                LoggerWithContext.Error(this.Context, $"PrintExpressContext-GetExpressionVariables", msg, ex);
                // ThrowDebugMsg returns false, so a parse failure is only logged and the method
                // returns null. Callers treat null as no references.
                if (ThrowDebugMsg())
                {
                    throw new KDNotePrintRuntimeException("NotePrint.PrintCalcExprParser", msg, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the fields named inside function calls, using the given factory to recognise the
        /// functions.
        /// </summary>
        private List<string> GetRefFeildInFunc(AbstractExpRuntimeFuncFactory funcFactory, string expression)
        {
            string msg;

            try
            {
                // Like GetExpressionVariables, a failure here is logged and yields null, because
                // ThrowDebugMsg returns false.
                return PrintCalcExprParser.GetRefFieldInFunc(funcFactory, expression);
            }
            catch (System.Exception ex)
            {
                msg = $"表达式扫描提取函数引用字段：{expression}";
                LoggerWithContext.Error(this.Context, $"PrintCalcExprParser-GetRefFieldInFunc", msg, ex);
                if (ThrowDebugMsg())
                {
                    throw new KDNotePrintRuntimeException("NotePrint.PrintCalcExprParser", msg, ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false, so the rethrow branches in the two scanning helpers are not taken.
        /// </summary>
        private bool ThrowDebugMsg()
        {
            return false;
        }

        /// <summary>
        /// Evaluates every dynamic field into the given rows. Simple fields run first, then grouped
        /// fields, so grouped evaluation runs after simple values have been written.
        /// </summary>
        internal void FillDynamicField(DynamicObjectCollection dataObjCol)
        {
            // Collects the elapsed time of both phases for the single behavior-log entry at the
            // end.
            var ts = TimeSpan.Zero;
            var errMsgBuilder = new StringBuilder();

            if (DataSource.DynamicFieldExpressions != null && DataSource.DynamicFieldExpressions.Count > 0)
            {
                // Expressions run in parallel, each writing its own property across all rows.
                // Every worker fills a private StringBuilder, and the shared builder is appended
                // under a lock because StringBuilder is not thread-safe.
                var dynamicFieldTimeSpan = Provider.ParallelAction(
                    DataSource.DynamicFieldExpressions,
                    dynamicFieldExp =>
                    {
                        var localErrMsgBuilder = new StringBuilder();
                        FillDynamicExpression(dynamicFieldExp, dataObjCol, localErrMsgBuilder);
                        lock (errMsgBuilder) errMsgBuilder.Append(localErrMsgBuilder);
                    },
                    null,
                    timeSpan => $"DynamicFieldCal, DataSourceId:{DataSource.DataSourceId}, TimeSpan:{timeSpan.TotalMilliseconds}(ms)");
                ts += dynamicFieldTimeSpan;
            }

            // Passes the messages gathered by the simple phase to NCalcUtil.Validate before
            // grouped evaluation starts.
            NCalcUtil.Validate(DataSource.DataSourceId, errMsgBuilder);

            if (DataSource.GroupFieldExpressions != null && DataSource.GroupFieldExpressions.Count > 0)
            {
                // Grouping by GroupExpression partitions the rows once per distinct grouping
                // expression. For example, three aggregates where two share one group expression
                // give two groups and two parallel actions.
                var groupExpressions = DataSource.GroupFieldExpressions.GroupBy(x => x.GroupExpression);
                var groupDynamicFieldTimeSpan = Provider.ParallelAction(
                    groupExpressions,
                    aggregateGroup =>
                    {
                        var localErrMsgBuilder = new StringBuilder();
                        FillGroupDynamicExpression(aggregateGroup, dataObjCol, localErrMsgBuilder);
                        lock (errMsgBuilder) errMsgBuilder.Append(localErrMsgBuilder);
                    },
                    null,
                    timeSpan => $"GroupDynamicFieldCal, DataSourceId:{DataSource.DataSourceId}, TimeSpan:{timeSpan.TotalMilliseconds}(ms)");
                ts += groupDynamicFieldTimeSpan;
            }

            // Passes the messages from both phases to NCalcUtil.Validate. Messages from the first
            // phase are still in the builder at this point.
            NCalcUtil.Validate(DataSource.DataSourceId, errMsgBuilder);

            // Logs the dynamic-field behavior asynchronously with the row count and the summed
            // evaluation time.
            NotePrintLogUtils.WriteLogAsync(Provider.Context,
                Provider.BusinessInfo.GetForm().Id,
                Provider.RunTemplateId,
                NotePrintBehaviorType.DynamicField,
                dataObjCol.Count,
                ts);
        }

        /// <summary>
        /// 获取动态字段集合
        /// </summary>
        /// <returns></returns>
        internal List<string> GetDynamicTargetFieldKey()
        {
            // Lists the target keys of simple fields first, then grouped fields, in declaration
            // order with duplicates kept.
            List<string> targetFieldKeyList = new List<string>();

            DataSource.DynamicFieldExpressions?.ForEach(x => targetFieldKeyList.Add(x.DynamicFieldKey));

            DataSource.GroupFieldExpressions?.ForEach(x => targetFieldKeyList.Add(x.DynamicFieldKey));

            return targetFieldKeyList;
        }

        /// <summary>
        /// 简单表达式模式下的动态字段填充
        /// </summary>
        /// <param name="fieldExp"></param>
        /// <param name="dataObjCol"></param>
        /// <param name="errMsgBuilder"></param>
        private void FillDynamicExpression(
            DynamicFieldExpression fieldExp,
            DynamicObjectCollection dataObjCol,
            StringBuilder errMsgBuilder)
        {
            // Entries with a blank key or blank expression are skipped without any message.
            if (fieldExp == null || fieldExp.DynamicFieldKey.IsNullOrEmptyOrWhiteSpace() || fieldExp.Expression.IsNullOrEmptyOrWhiteSpace())
                return;

            // Appends a message when the row type has no property for the key, so Validate can
            // report it.
            if (!dataObjCol.DynamicCollectionItemPropertyType.Properties.ContainsKey(fieldExp.DynamicFieldKey))
            {
                errMsgBuilder.AppendLine($"数据源{DataSource.DataSourceId}中的数据包不包含动态字段标识{fieldExp.DynamicFieldKey},无法填充,请提单分析");
            }

            // The expression is parsed once and reused for every row.
            BOSExpression exp = new BOSExpression(fieldExp.Expression);
            int errCount = 0;
            for (int i = 0; i < dataObjCol.Count; i++)
            {
                // A context wraps a single row, so one is created for each row.
                var exCtx = BillDataSource.ExpFactory.CreateExpContext(dataObjCol[i], BillBusinessInfo, this);
                object result = null;
                try
                {
                    result = PrintCalcExprParser.GetExpressionValue(exp, exCtx);
                }
                catch (Exception ex)
                {
                    // RuntimeErrCnt is 2: the first failing row is logged and described, and the
                    // loop continues. The second failure stops the loop without logging, so the
                    // remaining rows are not evaluated.
                    errCount += 1;
                    if (errCount >= RuntimeErrCnt)
                    {
                        break;
                    }

                    LoggerWithContext.Error(Context, $"NotePrint.BillDataSource.FillDynamicExpression", $"Expression Run Error, Expression:{fieldExp.Expression}", ex);
                    errMsgBuilder.AppendLine($"数据源{DataSource.DataSourceId}中的数据包,在第{i + 1}行运行异常，表达式{fieldExp.Expression},异常信息{ex.Message}");
                    // A failed row skips the assignment below and keeps whatever value it already
                    // held.
                    continue;
                }

                // Double results are checked against the decimal parse of their text. For example,
                // 1E-05 is rejected by decimal.TryParse's default style and becomes 0.00001
                // through Convert.ToDecimal, while 3.5 parses and stays a double.
                if (result is double)
                {
                    decimal decimalResult;
                    if (!decimal.TryParse(result.ToString(), out decimalResult))
                    {
                        try
                        {
                            // NaN, infinity or magnitudes beyond decimal's range make
                            // Convert.ToDecimal throw OverflowException. The error is logged and
                            // the double is stored unchanged.
                            result = Convert.ToDecimal((double)result); //转Decimal
                        }
                        catch (OverflowException ex)
                        {
                            LoggerWithContext.Error(Context, $"NotePrint.BillDataSource.SetValue", $"{result} double to decimal error", ex);
                        }
                    }
                }

                // Writes the value into this row under the dynamic key.
                dataObjCol[i][fieldExp.DynamicFieldKey] = result;
            }
        }

        /// <summary>
        /// 聚合模式下的动态字段填充
        /// </summary>
        /// <param name="aggregateGroup"></param>
        /// <param name="dataObjCol"></param>
        /// <param name="errMsgBuilder"></param>
        private void FillGroupDynamicExpression(IGrouping<string, GroupDynamicFieldExpression> aggregateGroup,
                                                DynamicObjectCollection dataObjCol, 
                                                StringBuilder errMsgBuilder)
        {
            // Fills every aggregate sharing one group expression. Rows are first split into
            // buckets by the group expression's value, and each aggregate is then computed once
            // per bucket.
            if (aggregateGroup == null || !aggregateGroup.Any())
                return;

            int errCount = 0;
            // Maps the text of a group key to the rows sharing it.
            var aggregateResultList = new ConcurrentDictionary<string, List<DynamicObject>>();

            //分组Key
            var aggregateKey = aggregateGroup.Key;
            if (aggregateKey.IsNullOrEmptyOrWhiteSpace())
            {
                // With no group expression, all rows form one bucket keyed by the empty string, so
                // each aggregate is computed over the whole collection.
                aggregateResultList[string.Empty] = dataObjCol.ToList();
            }
            else
            {
                // The group expression is evaluated per row through an NExp context. For example,
                // results 10, 20, 10 give bucket 10 with rows 1 and 3 and bucket 20 with row 2.
                var nExpression = new NExpression(aggregateKey);
                for (int i = 0; i < dataObjCol.Count; i++)
                {
                    var nExpCtx = BillDataSource.ExpFactory.CreateNExpContext(dataObjCol[i], BillBusinessInfo, this);

                    try
                    {
                        var aggregateKeyResult = PrintCalcExprParser.GetExpressionCalcResult(nExpression, nExpCtx);
                        // A null calculation result leaves the row in no bucket, so none of the
                        // group's aggregates are written to it.
                        if (aggregateKeyResult == null)
                        {
                            continue;
                        }

                        // A non-success result counts toward RuntimeErrCnt like an exception. The
                        // first one is described, and the second one stops the key pass.
                        if (aggregateKeyResult.ResultCode != ResultCode.Success)
                        {
                            errCount++;
                            if (errCount >= RuntimeErrCnt)
                            {
                                break;
                            }

                            errMsgBuilder.AppendFormat("数据源{0}中的数据包,在第{1}行运行异常，表达式{2},异常类型：{3},异常信息:{4}\r\n",
                                DataSource.DataSourceId, i + 1, aggregateKey, aggregateKeyResult.ResultCode, aggregateKeyResult.Message);
                            continue;
                        }

                        // The bucket key is the result's string form, so values whose text is the
                        // same share a bucket.
                        var curGroupKey = aggregateKeyResult.Result.Object2String();
                        if (!aggregateResultList.ContainsKey(curGroupKey))
                            aggregateResultList[curGroupKey] = new List<DynamicObject>();

                        aggregateResultList[curGroupKey].Add(dataObjCol[i]);
                    }
                    catch (System.Exception ex)
                    {
                        errCount++;
                        if (errCount >= RuntimeErrCnt)
                        {
                            break;
                        }

                        LoggerWithContext.Error(Context, $"NotePrint.BillDataSource.FillGroupDynamicExpression", $"Expression Run Error, GroupExpression:{aggregateKey}", ex);
                        errMsgBuilder.AppendFormat("数据源{0}中的数据包,在第{1}行运行异常，表达式{2},异常信息{3}\r\n",
                            DataSource.DataSourceId, i + 1, aggregateKey, ex.Message);
                    }
                }
            }
            

            // Any failure during bucketing cancels every aggregate of this group. No partial
            // buckets are filled, and the collected messages remain for Validate.
            if (errCount > 0)
                return;

            foreach (var aggregate in aggregateGroup)
            {
                if (aggregate.DynamicFieldKey.IsNullOrEmptyOrWhiteSpace() ||
                    aggregate.Expression.IsNullOrEmptyOrWhiteSpace())
                    continue;

                // An aggregate whose key has no property on the row type is reported and skipped.
                // Other aggregates in the group still run.
                if (!dataObjCol.DynamicCollectionItemPropertyType.Properties.ContainsKey(aggregate.DynamicFieldKey))
                {
                    errMsgBuilder.AppendLine($"数据源{DataSource.DataSourceId}中的数据包不包含动态字段标识{aggregate.DynamicFieldKey},无法填充,请提单分析");
                    continue;
                }

                // The aggregate expression is parsed once and evaluated once per bucket.
                var exp = new NExpression(aggregate.Expression);
                // The failure count is reset so that each aggregate gets its own RuntimeErrCnt
                // budget across buckets.
                errCount = 0;
                foreach (var aggregateItem in aggregateResultList)
                {
                    // The context exposes the bucket's rows to the aggregate functions, so the
                    // result covers only that bucket.
                    var funcExpCtx = new AggregateDynamicObjFuncExpContext(aggregateItem.Value, BillBusinessInfo, this);
                    try
                    {
                        var result = PrintCalcExprParser.GetExpressionCalcResult(exp, funcExpCtx);

                        if (result == null)
                        {
                            continue;
                        }

                        // Failures stop at the second occurrence, as in bucketing. Buckets not
                        // reached keep their previous values.
                        if (result.ResultCode != ResultCode.Success)
                        {
                            errCount++;
                            if (errCount >= RuntimeErrCnt)
                            {
                                break;
                            }

                            errMsgBuilder.AppendLine($"数据源{DataSource.DataSourceId}中的数据包，表达式{aggregate.Expression},异常类型：{result.ResultCode},异常信息:{result.Message}\r\n");
                            continue;
                        }

                        foreach (var dataObj in aggregateItem.Value)
                        {
                            // Every row in the bucket receives the same aggregate result.
                            dataObj[aggregate.DynamicFieldKey] = result.Result;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        errCount++;
                        if (errCount >= RuntimeErrCnt)
                        {
                            break;
                        }

                        LoggerWithContext.Error(Context, $"NotePrint.BillDataSource.FillGroupDynamicExpression", $"Expression Run Error, Expression:{aggregate.Expression}", ex);
                        errMsgBuilder.AppendLine($"数据源{DataSource.DataSourceId}中的数据包，表达式{aggregate.Expression},异常信息{ex.Message}\r\n");
                    }
                }
            }
        }

        /// <summary>
        /// 动态扩展对象Exp生成
        /// </summary>
        internal static class ExpFactory
        {
            /// <summary>
            /// Each context receives the provider's dynamic form view along with the row, the
            /// business info and the data source.
            /// </summary>
            public static BillDataSource.BillFuncExpressionContext CreateExpContext(DynamicObject billObj, BusinessInfo businessInfo, BillDataSource billDataSource)
            {
                var provider = billDataSource.QueryDataProvider;
                var dynamicFormView = provider.GetDynamicFormView();
                return new BillFuncExpressionContext(billObj, businessInfo, billDataSource, dynamicFormView);
            }

            /// <summary>
            /// Wraps a bill context for NExpression evaluation, so group keys resolve names the
            /// same way as simple expressions.
            /// </summary>
            public static NExpContext CreateNExpContext(DynamicObject billObj, BusinessInfo businessInfo, BillDataSource billDataSource)
            {
                var expCtx = CreateExpContext(billObj, businessInfo, billDataSource);
                return new NExpCtxAdapter(expCtx);
            }
        }

        /// <summary>
        /// 单据Bill表达式上下文运行
        /// <para>实现动态数据包DynamicObject下取值</para>
        /// <para>主要取值规则：：  1) 导航字段(含导航且含枚举值)，如FBILLHEAD.FBILLTYPEID：则取枚举编码；</para>
        /// <para>                 2）导航字段仅含导航(不含枚举值)，如FBILLHEAD.FSUPPLIERID：则取基础资料F7或C3的内码FBILLHEAD.FSUPPLIERID_Ref</para>
        /// <para>                 3）其他情况，取字段对应值</para>
        /// <para>                 真正的取值逻辑在BillDataSource需要变更逻辑的</para>
        /// </summary>
        internal class BillExpressContext : ExpressionContext
        {
            /// <summary>
            /// The row whose properties the expression reads.
            /// </summary>
            public DynamicObject BillDynamicObj { get; private set; }

            /// <summary>
            /// DynamicObject实例对应的实体业务信息
            /// </summary>
            public BusinessInfo BillBusinessInfo { get; private set; }

            /// <summary>
            /// Cache manager of the query provider, handed to value wrappers so they can load the
            /// metadata of referenced forms.
            /// </summary>
            public DataCacheManager CacheManager { get; private set; }

            public QureyDataProvider QueryDataProvider { get; private set; }

            /// <summary>
            /// The row must have a type with a property collection, since every lookup checks that
            /// collection. Otherwise construction throws.
            /// </summary>
            protected BillExpressContext(DynamicObject billObj, BusinessInfo businessInfo, BillDataSource billDataSource)
            {
                if (billObj == null || billObj.DynamicObjectType == null || billObj.DynamicObjectType.Properties == null)
                {
                    throw new KDNotePrintRuntimeException("NotePrint.BillDataSource.BillExpressContext", $"Constructor Error:{billObj}");
                }


                BillDynamicObj = billObj;
                BillBusinessInfo = businessInfo;
                CacheManager = billDataSource.QueryDataProvider.CacheManagner;
                QueryDataProvider = billDataSource.QueryDataProvider;

                // Values are read through TryGetValueHandler. The set handler always returns
                // false, so expressions cannot write through this context.
                this.BindSetField(TrySetValueHandler);
                this.BindGetField(TryGetValueHandler);

            }

            /// <summary>
            /// 设置字段的值，目前对象为只读状态
            /// </summary>
            /// <param name="key"></param>
            /// <param name="newValue"></param>
            /// <returns></returns>
            private bool TrySetValueHandler(string key, object newValue)
            {
                // Returns false for every key, so assignments inside an expression do not reach
                // the row.
                return false;
            }


            /// <summary>
            /// /数据对象DynamicObject取值
            /// </summary>
            /// <param name="key"></param>
            /// <param name="value"></param>
            /// <returns></returns>
            protected bool TryGetValueHandler(string key, out object value)
            {
                // Resolves a name in three steps. Names that are not fields of the business info
                // return false. Multi-select, group-category and assistant fields read a separate
                // data object loaded through the provider by the bill's primary key. Other
                // base-data and plain fields are read from the row.
                value = null;

                //单据上不存在的字段
                var findField = BillBusinessInfo.GetField(key);
                if (findField == null) return false;
                //多选基础资料字段
                if (findField is MulBaseDataField || findField is ItemClassField || findField is MulAssistantField)
                {
                    // The primary key property is required because the multi-field data is fetched
                    // by the bill's key value.
                    if (BillBusinessInfo == null || BillBusinessInfo.GetForm().PkFieldName.IsEmpty()) return false;

                    //单据主实体内码字段
                    if (BillDynamicObj == null || !BillDynamicObj.DynamicObjectType.Properties.ContainsKey(BillBusinessInfo.GetForm().PkFieldName)) return false;
                    //主实体内码的值
                    var parentId = BillDynamicObj[BillBusinessInfo.GetForm().PkFieldName];
                    //查找多选基础资料字段
                    var mulBaseObj = QueryDataProvider.GetMultiFieldBillData(findField, parentId, BillDynamicObj) as DynamicObject;
                    // If GetMultiFieldBillData returns something other than a DynamicObject,
                    // mulBaseObj is null. GetValueByMulField then reports the field as present
                    // with a null value.
                    return CacheDirst.GetValue(findField as BaseDataField, key, mulBaseObj, CacheManager, QueryDataProvider, out value);
                }
                //单据上基础资料字段
                else if (findField is BaseDataField)
                {
                    // Calling with BaseDataField as the type argument routes the lookup to
                    // GetValueByBaseDataField through ImplementTrans.
                    return CacheDirst.GetValue(findField as BaseDataField, key, BillDynamicObj, CacheManager, QueryDataProvider, out value);
                }

                // Here the type argument is Field, so the lookup goes to GetValueByField.
                return CacheDirst.GetValue(findField, key, BillDynamicObj, CacheManager, QueryDataProvider, out value);
            }

            #region 

            /// <summary>
            /// Translates a field and a row into a value, choosing the implementation by the
            /// compile-time field type through ImplementTrans&lt;T&gt;.
            /// </summary>
            internal static class FieldTrans
            {
                static FieldTrans()
                {
                    // The static constructor runs before the first call to GetValue, so both
                    // delegates are registered before any lookup. Other type arguments have no
                    // delegate and fall back to GetValueDefault.
                    ImplementTrans<Field>.GetValueFunc = GetValueByField;
                    ImplementTrans<BaseDataField>.GetValueFunc = GetValueByBaseDataField;
                }

                /// <summary>
                /// 获取默认值
                /// </summary>
                /// <returns></returns>
                private static ValueResult GetValueDefault()
                {
                    // Reports the field as absent, so the caller's lookup returns false.
                    return new ValueResult { FieldExist = false };
                }

                /// <summary>
                /// 获取基础字段值
                /// </summary>
                /// <param name="valueArgs"></param>
                /// <returns></returns>
                private static ValueResult GetValueByField(ValueArgs<Field> valueArgs)
                {
                    // Reads the property named by the key. When the row lacks it, the field is
                    // reported absent rather than null.
                    ValueResult result = new ValueResult();

                    //注意这种字段是带lcid的
                    if (!valueArgs.DataObj.DynamicObjectType.Properties.ContainsKey(valueArgs.Key))
                    {
                        result.FieldExist = false;
                        return result;
                    }

                    result.FieldExist = true;

                    object value = valueArgs.DataObj[valueArgs.Key];
                    // Multilingual values are joined with commas. For example, two entries give
                    // "a,b", and an empty list gives an empty string.
                    if (value is List<LocaleValue>) //取值
                    {
                        //使用 ObjectUtils.Object2String((List<LocaleValue>)value, (long)dataObj["CreateOrgId"]) 会取到目标组织的多语言值
                        var listLang = value as List<LocaleValue>;
                        var sb = new StringBuilder();
                        foreach (var item in listLang)
                        {
                            sb.AppendFormat("{0},", item);
                        }
                        // The length check also turns a single entry whose text is empty, which
                        // leaves just ",", into an empty string.
                        if (sb.Length > 1)
                            value = sb.Remove(sb.Length - 1, 1).ToString();
                        else
                            value = string.Empty;
                    }

                    result.Value = value;
                    return result;
                }

                /// <summary>
                /// 获取基础字段值
                /// </summary>
                /// <param name="valueArgs"></param>
                /// <returns></returns>
                private static ValueResult GetValueByBaseDataField(ValueArgs<BaseDataField> valueArgs)
                {
                    // Multi-select, group-category and assistant fields are handled by
                    // GetValueByMulField even when they arrive through this path.
                    if (valueArgs.Field is MulBaseDataField || valueArgs.Field is ItemClassField || valueArgs.Field is MulAssistantField)
                    {
                        return GetValueByMulField(valueArgs);
                    }

                    ValueResult result = new ValueResult();
                    // Base-data values are read from the key plus "_Ref". For example, key
                    // FSUPPLIERID reads FSUPPLIERID_Ref, the referenced record's data object.
                    string dynamicKey = $"{valueArgs.Key}_Ref";
                    if (!valueArgs.DataObj.DynamicObjectType.Properties.ContainsKey(dynamicKey))
                    {
                        result.FieldExist = false;
                        return result;
                    }

                    result.FieldExist = true;
                    DynamicObject refObj = valueArgs.DataObj[dynamicKey] as DynamicObject;
                    // A present but empty reference reports the field as existing with a null
                    // value.
                    if (refObj == null)
                    {
                        return result;
                    }

                    // The wrapper lets expressions navigate into the record, as in supplier.name,
                    // and gives a display string.
                    result.Value = new BaseDataObjDataVec(refObj, valueArgs.Field, valueArgs.CacheManager);
                    return result;
                }

                /// <summary>
                /// 获取多选字段值
                /// </summary>
                /// <param name="valueArgs"></param>
                /// <returns></returns>
                private static ValueResult GetValueByMulField(ValueArgs<BaseDataField> valueArgs)
                {
                    ValueResult result = new ValueResult();
                    // A missing data object counts as an existing field with a null value, so
                    // expressions see null rather than an unknown name.
                    if (valueArgs.DataObj == null)
                    {
                        result.FieldExist = true;
                        return result;
                    }

                    // If the field's property is absent from the data object, the field is
                    // reported absent.
                    if (valueArgs.Field != null && !valueArgs.Field.PropertyName.IsNullOrEmptyOrWhiteSpace())
                    {
                        if (!valueArgs.DataObj.DynamicObjectType.Properties.ContainsKey(valueArgs.Field.PropertyName))
                        {
                            result.FieldExist = false;
                            return result;
                        }
                    }

                    result.FieldExist = true;

                    //多选基础资料字段为基础资料集合--固定key
                    if (valueArgs.Field is MulBaseDataField)
                    {
                        // A multi-select field whose collection is null yields null instead of a
                        // wrapper.
                        DynamicObjectCollection dyeCol = valueArgs.Field.GetFieldValue(valueArgs.DataObj) as DynamicObjectCollection;
                        if (dyeCol == null)
                        {
                            return result;
                        }
                    }

                    // Sub-members are resolved lazily by MulFieldObjDataVec through the query
                    // provider.
                    result.Value = new MulFieldObjDataVec(valueArgs.DataObj, valueArgs.Field, valueArgs.CacheManager, valueArgs.QueryDataProvider);
                    return result;
                }

                /// <summary>
                /// Packs the arguments and dispatches by T. It returns the existence flag and
                /// passes the value out, null when absent.
                /// </summary>
                public static bool GetValue<T>(T transObj, string key, DynamicObject billObj, DataCacheManager cacheManager, QureyDataProvider queryDataProvider, out object value)
                {
                    var args = new ValueArgs<T>() { Field = transObj, DataObj = billObj, Key = key, CacheManager = cacheManager, QueryDataProvider = queryDataProvider };

                    var result = ImplementTrans<T>.GetValue(args);
                    value = result.Value;
                    return result.FieldExist;
                }

                #region

                /// <summary>
                /// 需要进行取值转换的数据包装类
                /// </summary>
                internal class DynamicObjectDataVec : System.Dynamic.DynamicObject
                {
                    /// <summary>
                    /// 引用对象
                    /// </summary>
                    internal readonly DynamicObject ActiveObject;

                    /// <summary>
                    /// Exposes a row's properties to the dynamic binder, so expressions can use
                    /// member access such as a.b.c.
                    /// </summary>
                    internal DynamicObjectDataVec(DynamicObject dataobj)
                    {
                        this.ActiveObject = dataobj;
                    }

                    /// <summary>
                    /// The name ActiveObject always returns the raw data object, even when it is
                    /// null. Other names fail on a null object.
                    /// </summary>
                    public override bool TryGetMember(GetMemberBinder binder, out object result)
                    {
                        result = null;
                        if (binder.Name == "ActiveObject")
                        {
                            result = ActiveObject;
                            return true;
                        }

                        if (ActiveObject == null)
                        {
                            return false;
                        }

                        // Nested data objects are wrapped with DefaultPackageFunc so that chained
                        // access keeps working.
                        return this.GetDataObjMember(ActiveObject, binder.Name, DefaultPackageFunc, out result);
                    }

                    /// <summary>
                    /// Returns false for unknown properties. Otherwise LocaleValue becomes its
                    /// string form and nested DynamicObjects are wrapped by the given function.
                    /// </summary>
                    protected bool GetDataObjMember(DynamicObject dataObj, string propName, Func<DynamicObject, object> dataObjPackageFunc, out object result)
                    {
                        result = null;
                        //判断字段是否存在
                        if (!dataObj.DynamicObjectType.Properties.ContainsKey(propName))
                        {
                            return false;
                        }

                        //赋值
                        result = dataObj[propName];
                        //若获取结果为DynamicObject类型，则进行扩展
                        if (result is LocaleValue)
                        {
                            result = ((LocaleValue)result).ToString();
                        }
                        else if (result is DynamicObject)
                        {
                            result = dataObjPackageFunc.Invoke((DynamicObject)result);
                        }

                        return true;
                    }

                    /// <summary>
                    /// Default wrapper for nested objects, with no metadata-aware navigation.
                    /// </summary>
                    public static readonly Func<DynamicObject, object> DefaultPackageFunc = dataObj => new DynamicObjectDataVec(dataObj);

                    /// <summary>
                    /// 特殊字段不允许赋值
                    /// </summary>
                    /// <param name="binder"></param>
                    /// <param name="value"></param>
                    /// <returns></returns>
                    public override bool TrySetMember(SetMemberBinder binder, object value)
                    {
                        // Any assignment through the wrapper throws, keeping wrapped rows
                        // read-only to expressions.
                        throw new KDNotePrintRuntimeException("NotePrint.BillDataSource.DynamicDataVec", "不支持赋值操作");
                    }

                    /// <summary>
                    /// Only == and != are handled. Any other operator falls through to the base
                    /// implementation.
                    /// </summary>
                    public override bool TryBinaryOperation(BinaryOperationBinder binder, object arg, out object result)
                    {
                        //先只支持==和!=的比较运算
                        if (binder.Operation == System.Linq.Expressions.ExpressionType.Equal)
                        {
                            // An operand that is not a wrapper becomes null, so comparing with a
                            // string is false for == and true for !=.
                            result = Comparer.Equals(this, arg as DynamicObjectDataVec);
                            return true;
                        }

                        if (binder.Operation == System.Linq.Expressions.ExpressionType.NotEqual)
                        {
                            result = !Comparer.Equals(this, arg as DynamicObjectDataVec);
                            return true;
                        }

                        return base.TryBinaryOperation(binder, arg, out result);
                    }

                    /// <summary>
                    /// 比较器
                    /// </summary>
                    private static readonly DataVecComparer Comparer = new DataVecComparer();

                    private class DataVecComparer : EqualityComparer<DynamicObjectDataVec>
                    {
                        /// <summary>
                        /// Two wrappers are equal when their objects have the same type name and
                        /// the same string form of the property at index 0. Two nulls, or two null
                        /// objects, are equal.
                        /// </summary>
                        public override bool Equals(DynamicObjectDataVec x, DynamicObjectDataVec y)
                        {
                            if (x == null && y == null)
                                return true;
                            else if (x == null || y == null)
                                return false;
                            else if (x.ActiveObject == null && y.ActiveObject == null)
                                return true;
                            else if (x.ActiveObject == null || y.ActiveObject == null)
                                return false;
                            else
                                return x.ActiveObject.DynamicObjectType.Name == y.ActiveObject.DynamicObjectType.Name
                                        && x.ActiveObject[0].Object2String() == y.ActiveObject[0].Object2String();
                        }

                        public override int GetHashCode(DynamicObjectDataVec obj)
                        {
                            if (obj == null || obj.ActiveObject == null)
                                return 0;

                            // Hashes only the type name, which is consistent with Equals because
                            // equal wrappers share that name.
                            return (obj.ActiveObject.DynamicObjectType.Name ?? string.Empty).GetHashCode();
                        }
                    }
                }

                /// <summary>
                /// 基础资料字段取值容器
                /// </summary>
                internal class BaseDataObjDataVec : DynamicObjectDataVec
                {
                    /// <summary>
                    /// 多选基础资料字段
                    /// </summary>
                    internal readonly BaseDataField BaseDataField;

                    /// <summary>
                    /// 字段缓存
                    /// </summary>
                    internal readonly DataCacheManager CacheManager;

                    /// <summary>
                    /// Keeps the base-data field and the cache manager so that members can be
                    /// resolved through the referenced form's metadata.
                    /// </summary>
                    internal BaseDataObjDataVec(DynamicObject dataObj, BaseDataField baseDataField, DataCacheManager cacheManager)
                        : base(dataObj)
                    {
                        this.BaseDataField = baseDataField;
                        this.CacheManager = cacheManager;
                    }

                    public override bool TryGetMember(GetMemberBinder binder, out object result)
                    {
                        result = null;

                        //在运行公式取值时，可能会有ActiveObject的情况，因此添加一个只读属性用以访问实际对象
                        if (binder.Name == "ActiveObject")
                        {
                            result = ActiveObject;
                            return true;
                        }

                        // Members are looked up in the metadata of the referenced form. When the
                        // metadata or the sub-field is missing, the plain property lookup of the
                        // base class is used.
                        if (ActiveObject == null)
                        {
                            return false;
                        }

                        //获取当前表体元数据
                        var meta = CacheManager.LoadMetadata(BaseDataField.LookUpObject.FormId);
                        //如果未找到相应的元数据，则返回结果
                        if (meta == null)
                            return base.TryGetMember(binder, out result);

                        //获取子字段
                        Field subField = meta.BusinessInfo.GetField(binder.Name);
                        // A sub-field without a property name cannot be read from the data object,
                        // so the generic lookup is used instead.
                        if (subField == null || subField.PropertyName.IsNullOrEmptyOrWhiteSpace())
                            return base.TryGetMember(binder, out result);

                        // Nested base-data sub-fields are wrapped again with their own field, so a
                        // chain such as supplier.group.name uses the right metadata at each step.
                        Func<DynamicObject, object> childPackageFunc = innerDataObj =>
                        {
                            var innerBaseDataField = subField as BaseDataField;
                            if (innerBaseDataField != null)
                                return new BaseDataObjDataVec(innerDataObj, innerBaseDataField, CacheManager);

                            return DynamicObjectDataVec.DefaultPackageFunc.Invoke(innerDataObj);
                        };
                        // Header sub-fields are read from the record itself. Entry sub-fields are
                        // read from the first row of their entry collection only.
                        if (subField.Entity is HeadEntity)
                        {
                            return GetDataObjMember(ActiveObject, subField.PropertyName, childPackageFunc, out result);
                        }
                        else//在表体中循环，查找对象,仅取第一个外层实体对象的第一行
                        {
                            string entryKey = meta.BusinessInfo.GetEntity(subField.EntityKey).EntryName;
                            if (ActiveObject.DynamicObjectType.Properties.Contains(entryKey))
                            {
                                var entryObj = ActiveObject[entryKey] as DynamicObjectCollection;
                                // An entry collection that is missing or empty makes the member
                                // unresolved.
                                if (entryObj == null || entryObj.Count <= 0) return false;
                                var innerObj = entryObj[0];
                                return this.GetDataObjMember(innerObj, subField.PropertyName, childPackageFunc, out result);
                            }

                            return false;
                        }
                    }

                    /// <summary>
                    /// 字符串示意
                    /// </summary>
                    /// <returns></returns>
                    public override string ToString()
                    {
                        // Shows the name property if it has a value, then the number property,
                        // then the value at property index 0, and otherwise an empty string.
                        if (ActiveObject == null)
                        {
                            return "<Null>";
                        }

                        string str;
                        if (TryGetDisplayString(BaseDataField.NameProperty, out str))
                        {
                            return str;
                        }
                        else if (TryGetDisplayString(BaseDataField.NumberProperty, out str))
                        {
                            return str;
                        }
                        else if (this.ActiveObject.DynamicObjectType.Properties.Count > 0)
                        {
                            return this.ActiveObject[0].Object2String();
                        }

                        return string.Empty;
                    }

                    /// <summary>
                    /// 获取显示字符串
                    /// </summary>
                    /// <param name="refInfo"></param>
                    /// <param name="str"></param>
                    /// <returns></returns>
                    private bool TryGetDisplayString(BaseDataFieldRefProperty refInfo, out string str)
                    {
                        // Succeeds only when the reference is set, the record has that property
                        // and its value is not null.
                        if (refInfo != null)
                        {
                            if (ActiveObject.DynamicObjectType.Properties.Contains(refInfo.PropertyName))
                            {
                                var serviceName = ActiveObject[refInfo.PropertyName];
                                if (serviceName != null)
                                {
                                    str = serviceName.ToString();
                                    return true;
                                }
                            }
                        }

                        str = null;
                        return false;
                    }
                }

                /// <summary>
                /// 基础资料、F7分配、分组类别字段取值容器
                /// </summary>
                internal class MulFieldObjDataVec : DynamicObjectDataVec
                {
                    /// <summary>
                    /// 多选基础资料字段
                    /// </summary>
                    internal readonly BaseDataField BaseDataField;

                    /// <summary>
                    /// 字段缓存
                    /// </summary>
                    internal readonly DataCacheManager CacheManager;

                    /// <summary>
                    /// 查询数据提供器
                    /// </summary>
                    internal readonly QureyDataProvider QureyDataProvider;

                    /// <summary>
                    /// Keeps the field, the cache and the query provider, because multi-valued
                    /// members are computed by provider calls rather than read directly.
                    /// </summary>
                    internal MulFieldObjDataVec(DynamicObject dataObj, BaseDataField baseDataField, DataCacheManager cacheManager, QureyDataProvider queryDataProvider)
                        : base(dataObj)
                    {
                        this.BaseDataField = baseDataField;
                        this.CacheManager = cacheManager;
                        this.QureyDataProvider = queryDataProvider;
                    }

                    public override bool TryGetMember(GetMemberBinder binder, out object result)
                    {
                        result = null;

                        //在运行公式取值时，可能会有ActiveObject的情况，因此添加一个只读属性用以访问实际对象 
                        if (binder.Name == "ActiveObject")
                        {
                            result = ActiveObject;
                            return true;
                        }

                        // Every dependency must be present, otherwise the member is unresolved.
                        if (ActiveObject == null || BaseDataField == null || CacheManager == null || QureyDataProvider == null)
                        {
                            return false;
                        }

                        //获取当前表体元数据
                        var meta = CacheManager.LoadMetadata(BaseDataField.LookUpObject.FormId);
                        //如果未找到相应的元数据，则返回结果
                        if (meta == null)
                            return base.TryGetMember(binder, out result);

                        //获取子字段
                        Field subField = meta.BusinessInfo.GetField(binder.Name);
                        //key为服务端Key
                        string key = subField == null ? string.Empty : subField.Key;
                        // For group-category fields, a name ending in _MulLang that has no
                        // matching sub-field is passed to the provider unchanged. For example,
                        // FName_MulLang is used as the key.
                        if (subField == null && BaseDataField is ItemClassField && binder.Name != null && binder.Name.EndsWith("_MulLang", System.StringComparison.OrdinalIgnoreCase))
                        {
                            key = binder.Name;
                        }
                        else
                        {
                            if (subField == null || subField.PropertyName.IsNullOrEmptyOrWhiteSpace())
                                return base.TryGetMember(binder, out result);
                        }

                        //多选基础资料字段
                        if (BaseDataField is MulBaseDataField mulField)
                        {
                            // A multi-select base-data field whose collection is null cannot be
                            // resolved.
                            DynamicObjectCollection dyeCol = mulField.RefEntityDynamicProperty.GetValue(ActiveObject) as DynamicObjectCollection;
                            if (dyeCol == null)
                            {
                                return false;
                            }

                            // The provider computes the value of the named sub-field across the
                            // selected records.
                            result = this.QureyDataProvider.GetMulBaseDataField(mulField, ActiveObject, key);
                        }

                        //分组类别字段
                        if (BaseDataField is ItemClassField)
                        {
                            // Group-category values come from the provider by key.
                            result = this.QureyDataProvider.GetItemClassFieldValue(BaseDataField as Field, ActiveObject, key);
                        }

                        //分配F7字段
                        if (BaseDataField is MulAssistantField)
                        {
                            // Assistant multi-values come from the provider by key.
                            result = this.QureyDataProvider.GetMultiAssFieldValue(BaseDataField as Field, ActiveObject, key);
                        }

                        // Returns true even when no field kind matched, in which case result stays
                        // null.
                        return true;

                    }

                    //点击查看多选字段所赋值的对象
                    public override string ToString()
                    {
                        // Same display order as BaseDataObjDataVec: name, then number, then the
                        // value at property index 0.
                        if (ActiveObject == null)
                        {
                            return "<Null>";
                        }

                        string str;
                        if (TryGetDisplayString(BaseDataField.NameProperty, out str))
                        {
                            return str;
                        }
                        else if (TryGetDisplayString(BaseDataField.NumberProperty, out str))
                        {
                            return str;
                        }
                        else if (this.ActiveObject.DynamicObjectType.Properties.Count > 0)
                        {
                            return this.ActiveObject[0].Object2String();
                        }

                        return string.Empty;
                    }

                    /// <summary>
                    /// 获取显示字符串
                    /// </summary>
                    /// <param name="refInfo"></param>
                    /// <param name="str"></param>
                    /// <returns></returns>
                    private bool TryGetDisplayString(BaseDataFieldRefProperty refInfo, out string str)
                    {
                        // Succeeds only when the reference is set, the record has that property
                        // and its value is not null.
                        if (refInfo != null)
                        {
                            if (ActiveObject.DynamicObjectType.Properties.Contains(refInfo.PropertyName))
                            {
                                var serviceName = ActiveObject[refInfo.PropertyName];
                                if (serviceName != null)
                                {
                                    str = serviceName.ToString();
                                    return true;
                                }
                            }
                        }

                        str = null;
                        return false;
                    }
                }

                /// <summary>
                /// Each closed generic type has its own static delegate, so registering for Field
                /// does not affect BaseDataField or any other type.
                /// </summary>
                private static class ImplementTrans<T>
                {
                    public static Func<ValueArgs<T>, ValueResult> GetValueFunc;
                    internal static ValueResult GetValue(ValueArgs<T> valueArgs)
                    {
                        // When no delegate is registered for T, the default result reports the
                        // field as absent.
                        return GetValueFunc == null ? GetValueDefault() : GetValueFunc(valueArgs);
                    }
                }

                /// <summary>
                /// Carries one lookup's inputs to the registered delegate.
                /// </summary>
                private class ValueArgs<T>
                {
                    public T Field;
                    public string Key;
                    public DynamicObject DataObj;
                    public DataCacheManager CacheManager;
                    public QureyDataProvider QueryDataProvider;
                }

                /// <summary>
                /// FieldExist decides the lookup's return value. Value may be null even when
                /// FieldExist is true.
                /// </summary>
                private struct ValueResult
                {
                    public bool FieldExist;
                    public object Value;
                }

                #endregion
            }
        }

        /// <summary>
        /// Bill context that also resolves function names and supplies the function factory used
        /// for scanning and evaluation.
        /// </summary>
        internal class BillFuncExpressionContext : BillExpressContext, IExpRuntime
        {
            public IDynamicFormView View { get; private set; }

            public BaseDataProvider DataProvider { get; private set; }

            public BillFuncExpressionContext(DynamicObject billObj, BusinessInfo businessInfo, BillDataSource billDataSource, IDynamicFormView view)
                : base(billObj, businessInfo, billDataSource)
            {
                this.View = view;
                if (billDataSource != null && billDataSource.Provider != null)
                {
                    // DataProvider stays null when the data source's provider is not a
                    // BaseDataProvider.
                    this.DataProvider = billDataSource.Provider as BaseDataProvider;
                }

                // Binds TryGetValue after the base constructor has bound TryGetValueHandler.
                // TryGetValue calls that handler first.
                this.BindGetField(TryGetValue);
            }

            /// <summary>
            /// Field names take precedence. A name is looked up as a function delegate only when no
            /// field matches.
            /// </summary>
            protected bool TryGetValue(string key, out object value)
            {
                bool isFind = false;
                isFind = TryGetValueHandler(key, out value);

                if (!isFind)
                {
                    isFind = FunctionManager.TryGetFuncionDelegate(this, key, out value);
                }

                return isFind;
            }

            /// <summary>
            /// A new factory is created on each call, bound to this context.
            /// </summary>
            public AbstractExpRuntimeFuncFactory GetFuncFactory()
            {
                return new BillExpressionContextFuncFactory(this);
            }
        }
        #endregion

        /// <summary>
        /// Lets the NExpression engine, used for group keys and aggregates, reuse the field
        /// resolution of an existing ExpressionContext.
        /// </summary>
        internal class NExpCtxAdapter : NExpContext
        {
            public NExpCtxAdapter(ExpressionContext expCtx)
            {
                // Forwards reads and writes to the wrapped context, so the bill context's
                // read-only setter also applies here.
                BindGetField(expCtx.TryGetValue);
                BindSetField(expCtx.TrySetValue);
            }
        }
    }
}
