/*
 * Holds the dependency rules for one business object and turns form events into rule raises. Each
 * AddPluginRule overload resolves an entity key and field keys to BOS metadata through
 * ConvertToBosObject. It wraps the caller's callback in an Action over a BOSActionExecuteContext
 * and appends a PluginRule to the shared _rules list. Build orders that list, with Initialize
 * rules placed late, before the base build runs. The Raise* methods then look up the table or
 * field, build a BOSRaiseEventSource and hand it to the base Raise. Close and Dispose drop the
 * rules and the business info, after which the container is no longer usable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 表达式容器。
    /// </summary>
    public sealed class BOSRuleContainer : RuleContainer<BOSTable, BOSField, BOSRelation, BOSRule, BOSRaiseEventSource, BOSActionExecuteContext> , IDisposable
    {
        /// <summary>
        /// 执行OnInitialize的基数序列号，大于1000000为执行OnInitialize,否则为执行其它。
        /// </summary>
        const int RaiseInitSeq = 1000000;

        /// <summary>
        /// Metadata source for every key lookup, RootTable, GetTables and error context; it is set
        /// to null by Close.
        /// </summary>
        BusinessInfo _businessInfo;
        /// <summary>
        /// The single backing list of rules; the AddPluginRule overloads append to it and SortRules
        /// reorders it in place.
        /// </summary>
        List<BOSRule> _rules;
        /// <summary>
        /// A Collection view over _rules rather than a copy, so anything added through Rules lands
        /// in the same list that SortRules sorts.
        /// </summary>
        Collection<BOSRule> _rules4Public;

        /// <summary>
        /// 建立一个实体操作容器
        /// </summary>
        /// <param name="businessInfo">BusinessInfo</param>
        public BOSRuleContainer(BusinessInfo businessInfo)
        {
            this._businessInfo = businessInfo;
            this._rules = new List<BOSRule>();
            // Collection<T>(IList<T>) wraps the list it is given, so this view and _rules always
            // show the same items.
            this._rules4Public = new Collection<BOSRule>(this._rules);
        }
        /// <summary>
        /// 关闭容器
        /// </summary>
        public override void Close()
        {
            // The null checks let a second Close skip work already done; _businessInfo and
            // base.Close are still reached on each call.
            if (this._rules4Public != null)
            {
                this._rules4Public.Clear();  // _rules4Public是private成员，需要清除，可以解除_rules引用
                this._rules4Public = null;
            }

            if (this._rules != null)
            {
                for (int i = 0; i < this._rules.Count; i++)
                {
                    PluginRule pluginRule = this._rules[i] as PluginRule;
                    if (pluginRule != null)
                    {//需要显式关闭PluginRule
                        pluginRule.Close();
                        pluginRule = null;
                    }
                }
                this._rules.Clear();
                this._rules = null;
            } //表达式集合
            // Once this is null, RootTable and GetTables throw a NullReferenceException and
            // BuildErrContext returns an empty string.
            this._businessInfo = null;//业务对象
            base.Close();
        }

        /// <summary>
        /// 返回容器内依赖关系集合
        /// </summary>
        public override Collection<BOSRule> Rules
        {
            // Returns null after Close.
            get { return this._rules4Public; }
        }

        /// <summary>
        /// 返回容器内的主表
        /// </summary>
        public override BOSTable RootTable
        {
            get { return this._businessInfo.RootTable; }
        }

        /// <summary>
        /// 返回容器内所有的表
        /// </summary>
        /// <returns></returns>
        protected override BOSTable[] GetTables()
        {
            return this._businessInfo.GetBosTables();
        }

        #region AddPluginRule
        /// <summary>
        /// 增加插件规则（以DynamicObject为返回参数）
        /// </summary>
        /// <param name="raiseEventType">触发源</param>
        /// <param name="activeEntityKey">主体实体</param>
        /// <param name="rowCallback">回调方法</param>
        /// <param name="dependencyFields">依赖的字段集合</param>
        /// <returns>依赖关系实例</returns>
        public BOSRule AddPluginRule(string activeEntityKey, RaiseEventType raiseEventType, Action<DynamicObject, object> rowCallback, params string[] dependencyFields)
        {
            // Registers with no row filter, so every non-null row reaches rowCallback.
            return this.AddPluginRule(activeEntityKey, raiseEventType, rowCallback, null, dependencyFields);
        }

        /// <summary>
        /// 增加插件规则（以DynamicObject为返回参数）
        /// </summary>
        /// <param name="raiseEventType">触发源</param>
        /// <param name="activeEntityKey">主体实体</param>
        /// <param name="rowCallback">回调方法</param>
        /// <param name="match">逻辑判断</param>
        /// <param name="dependencyFields">依赖的字段集合</param>
        /// <returns>依赖关系实例</returns>
        public BOSRule AddPluginRule(string activeEntityKey, RaiseEventType raiseEventType, Action<DynamicObject, object> rowCallback, Predicate<object> match, params string[] dependencyFields)
        {
            BOSTable activeTable;
            BOSField[] fields;

            // Throws before anything is registered if the entity key or any dependency field key
            // is unknown. It also throws if a Modified trigger has no fields.
            ConvertToBosObject(raiseEventType, activeEntityKey, dependencyFields, out activeTable, out fields);

            // The wrapper runs once per raise and visits each row in context.DataEntities,
            // filtering rows one by one.
            Action<BOSActionExecuteContext> callback = delegate(BOSActionExecuteContext context)
            {
                foreach (object row in context.DataEntities)
                {
                    // Each row must be a DynamicObject or the cast throws; null rows are skipped
                    // without calling match or rowCallback.
                    DynamicObject dataEntity = (DynamicObject)row;
                    if (dataEntity != null)
                    {
                        BOSDynamicRow dynamicRow = new BOSDynamicRow(dataEntity, activeTable, context.View.Model);
                        // The predicate receives the BOSDynamicRow built over activeTable and the
                        // view's model, not the raw DynamicObject. rowCallback gets both the
                        // entity and that row.
                        if (match == null || match(dynamicRow)) // 没有条件判断或者条件为true才执行事件
                            rowCallback(dataEntity, dynamicRow);
                    }
                }
            };

            // Fields are passed as a read-only wrapper over the resolved array.
            PluginRule rule = new PluginRule(activeTable, raiseEventType, callback, Array.AsReadOnly(fields), null);
            this._rules.Add(rule);
            return rule;
        }

        /// <summary>
        /// 增加插件规则（以DynamicObjectView为返回参数）
        /// </summary>
        /// <param name="raiseEventType">触发源</param>
        /// <param name="activeEntityKey">主体实体</param>
        /// <param name="rowCallback">回调方法</param>
        /// <param name="dependencyFields">依赖的字段集合</param>
        /// <returns>依赖关系实例</returns>
        public BOSRule AddPluginRule<V>(string activeEntityKey, RaiseEventType raiseEventType, Action<V> rowCallback, params string[] dependencyFields) where V : DynamicObjectView4Model
        {
            // Same as the overload below with a null match.
            return this.AddPluginRule<V>(activeEntityKey, raiseEventType, rowCallback, null, dependencyFields);
        }

        /// <summary>
        /// 增加插件规则（以DynamicObjectView为返回参数）
        /// </summary>
        /// <param name="raiseEventType">触发源</param>
        /// <param name="activeEntityKey">主体实体</param>
        /// <param name="rowCallback">回调方法</param>
        /// <param name="match">逻辑判断</param>
        /// <param name="dependencyFields">依赖的字段集合</param>
        /// <returns>依赖关系实例</returns>
        public BOSRule AddPluginRule<V>(string activeEntityKey, RaiseEventType raiseEventType, Action<V> rowCallback, Predicate<V> match, params string[] dependencyFields) where V : DynamicObjectView4Model
        {
            BOSTable activeTable;
            BOSField[] fields;

            ConvertToBosObject(raiseEventType, activeEntityKey, dependencyFields, out activeTable, out fields);

            Action<BOSActionExecuteContext> callback = delegate(BOSActionExecuteContext context)
            {
                foreach (object row in context.DataEntities)
                {
                    // Unlike the non-generic version there is no null check here, and a fresh view
                    // instance is created for each row on each raise.
                    V datView = DynamicObjectViewCollection<V>.CreateViewInstance((DynamicObject)row);
                    // The model is attached before match runs, so the predicate can already read
                    // through the model.
                    datView.Model = context.View.Model;

                    if (match == null || match(datView)) // 没有条件判断或者条件为true才执行事件
                        rowCallback(datView);
                }
            };

            PluginRule rule = new PluginRule(activeTable, raiseEventType, callback, Array.AsReadOnly(fields), null);
            this._rules.Add(rule);
            return rule;
        }

        /// <summary>
        /// The callback receives the whole filtered set at once instead of one call per row.
        /// </summary>
        public BOSRule AddPluginRule<V>(string activeEntityKey, RaiseEventType raiseEventType, Action<IDynamicFormView, IEnumerable<V>> callback, Predicate<V> match = null, params string[] dependencyFields) where V : DynamicObjectView4Model
        {
            BOSTable activeTable;
            BOSField[] fields;

            ConvertToBosObject(raiseEventType, activeEntityKey, dependencyFields, out activeTable, out fields);

            Action<BOSActionExecuteContext> callbackInternal = delegate(BOSActionExecuteContext context)
            {
                // The sequence is lazy: rows are converted and filtered only while the callback
                // enumerates it. Enumerating it twice repeats the predicate and builds new view
                // objects.
                callback(context.View, ConvertToDynamicObjectView<V>(context.View.Model, context.DataEntities, match));
            };

            PluginRule rule = new PluginRule(activeTable, raiseEventType, callbackInternal, Array.AsReadOnly(fields), null);
            this._rules.Add(rule);
            return rule;
        }

        /// <summary>
        /// Like the overload above, but also passes context.RaiseEventSources so the callback can
        /// see what triggered the raise.
        /// </summary>
        public BOSRule AddPluginRule<V>(string activeEntityKey, RaiseEventType raiseEventType, Action<IDynamicFormView, object, IEnumerable<V>> callback, Predicate<V> match = null, params string[] dependencyFields) where V : DynamicObjectView4Model
        {
            BOSTable activeTable;
            BOSField[] fields;

            ConvertToBosObject(raiseEventType, activeEntityKey, dependencyFields, out activeTable, out fields);

            Action<BOSActionExecuteContext> callbackInternal = delegate(BOSActionExecuteContext context)
            {
                // The view sequence is deferred here too.
                callback(context.View, context.RaiseEventSources, ConvertToDynamicObjectView<V>(context.View.Model, context.DataEntities, match));
            };

            PluginRule rule = new PluginRule(activeTable, raiseEventType, callbackInternal, Array.AsReadOnly(fields), null);
            this._rules.Add(rule);
            return rule;
        }

        /// <summary>
        /// Iterator method: nothing runs until the caller enumerates. The foreach cast makes any
        /// element that is not a DynamicObject throw at that point.
        /// </summary>
        private static IEnumerable<V> ConvertToDynamicObjectView<V>(IDynamicFormModel model, IEnumerable dataEntities, Predicate<V> match) where V : DynamicObjectView4Model
        {
            foreach (DynamicObject dataEntity in dataEntities)
            {
                V datView = DynamicObjectViewCollection<V>.CreateViewInstance(dataEntity);
                datView.Model = model;

                if (match == null || match(datView)) // 没有条件判断或者条件为true才执行事件
                    yield return datView;
            }
        }

        /// <summary>
        /// 增加插件规则（以BOSActionExecuteContext 为返回参数）
        /// </summary>
        /// <param name="raiseEventType">触发源</param>
        /// <param name="activeEntityKey">主体实体</param>
        /// <param name="callback">回调方法</param>
        /// <param name="dependencyFields">依赖的字段集合</param>
        /// <returns>依赖关系实例</returns>
        public BOSRule AddPluginRule(string activeEntityKey, RaiseEventType raiseEventType, Action<BOSActionExecuteContext> callback, params string[] dependencyFields)
        {
            // The raw context is handed straight to the caller, with no per-row wrapping or
            // filtering.
            BOSTable activeTable;
            BOSField[] fields;

            ConvertToBosObject(raiseEventType, activeEntityKey, dependencyFields, out activeTable, out fields);

            PluginRule rule = new PluginRule(activeTable, raiseEventType, callback, Array.AsReadOnly(fields), null);
            this._rules.Add(rule);
            return rule;
        }

        /// <summary>
        /// Shared validation and key resolution for all AddPluginRule overloads; it throws instead
        /// of returning a failure flag.
        /// </summary>
        private void ConvertToBosObject(RaiseEventType raiseEventType, string activeEntityKey, string[] dependencyFields, out BOSTable activeTable, out BOSField[] fields)
        {
            // The error message embeds the bad key, formatted into the localized text.
            if (!this._businessInfo.TryGetBOSTableByKey(activeEntityKey, out activeTable))
                throw new ArgumentOutOfRangeException("activeEntityKey", string.Format(ResManager.LoadKDString("给定的EntityKey:{0}不是有效的键。", "002022030011467", SubSystemType.FORM), activeEntityKey));

            // A bit test on the flags, so combinations also count. For example, Modified |
            // Initialize still requires dependency fields, while Initialize alone accepts an empty
            // list.
            if ((raiseEventType & RaiseEventType.Modified) == RaiseEventType.Modified)
            {
                if (dependencyFields == null || dependencyFields.Length == 0)
                    throw new ArgumentException(ResManager.LoadKDString("如果触发源包含值更新事件，至少给定一个依赖的字段。", "002022030011470", SubSystemType.FORM), "dependencyFields");
            }

            // The result array is parallel to the key array; with no keys it is empty.
            fields = new BOSField[dependencyFields.Length];
            for (int i = 0; i < dependencyFields.Length; i++)
            {
                BOSField field;
                // The first unknown key aborts the whole call. The reported position i is
                // zero-based, so the third key is reported as 2.
                if (!this._businessInfo.TryGetBOSFieldByKey(dependencyFields[i], out field))
                    throw new ArgumentOutOfRangeException("dependencyFields", string.Format(ResManager.LoadKDString("dependencyFields参数中第{0}个字段{1}不是有效的字段。", "002022030011473", SubSystemType.FORM), i, dependencyFields[i]));

                fields[i] = field;
            }
        }
        #endregion

        /// <summary>
        /// 建立依赖分析
        /// </summary>
        public override void Build()
        {
            // Sorting first means the base build works on rules already in execution order.
            this.SortRules();

            base.Build();
        }

        private void SortRules()
        {
            // Rules with no explicit Seq take their insertion position. For example, the third
            // rule added with Seq 0 gets Seq 3, while explicit values are kept even if they
            // collide with these.
            for (int i = 0; i < this._rules.Count; i++)
            {
                if (this._rules[i].Seq == 0)
                    this._rules[i].Seq = i + 1;
            }

            // List<T>.Sort is not stable, so rules with equal Seq and ChildSeq can end up in any
            // relative order.
            this._rules.Sort(RuleComparison);
        }

        /// <summary>
        /// 返回默认的规则排序
        /// </summary>
        /// <returns></returns>
        protected override Comparison<BOSRule> GetRuleComparison()
        {
            // Exposes the same ordering used by SortRules so the base class orders rules
            // consistently.
            return new Comparison<BOSRule>(RuleComparison);
        }

        private static int RuleComparison(BOSRule x, BOSRule y)
        {
            // A rule that reacts to Initialize is shifted by RaiseInitSeq so it sorts after
            // ordinary rules.
            bool xIsRaiseInit = x.QueryExecute(RaiseEventType.Initialize);
            bool yIsRaiseInit = y.QueryExecute(RaiseEventType.Initialize);

            // Example: an Initialize rule with Seq 5 compares as 1000005, while a plain rule with
            // Seq 10 compares as 10, so the plain rule runs first. This holds only while plain Seq
            // values stay below 1000000.
            int xSeq = xIsRaiseInit ? (x.Seq + RaiseInitSeq) : x.Seq;
            int ySeq = yIsRaiseInit ? (y.Seq + RaiseInitSeq) : y.Seq;

            int ret = xSeq.CompareTo(ySeq);
            // ChildSeq breaks ties only between rules whose shifted Seq values are equal.
            if (ret == 0)
                ret = x.ChildSeq.CompareTo(y.ChildSeq);
            return ret;
        }

        /// <summary>
        /// 引发触发事件源
        /// </summary>
        /// <param name="dataEntity">初始化的实体</param>
        /// <param name="executeContext">上下文环境</param>
        public void RaiseInitialized(object dataEntity, BOSActionExecuteContext executeContext)
        {
            // The source carries the initialized entity itself and no relation, unlike the keyed
            // overload below.
            BOSRaiseEventSource source = new BOSRaiseEventSource(RaiseEventType.Initialize, dataEntity);
            base.Raise(source, executeContext);
        }

        /// <summary>
        /// 引发触发事件源
        /// </summary>
        /// <param name="entityKey">初始化的实体Key</param>
        /// <param name="parentDataEntity">初始化的实体的父级实体</param>
        /// <param name="executeContext">上下文环境</param>
        public void RaiseInitialized(string entityKey, object parentDataEntity, BOSActionExecuteContext executeContext)
        {
            BOSTable bosTable;
            // An unknown key is ignored silently, so no rule fires.
            if (this._businessInfo.TryGetBOSTableByKey(entityKey, out bosTable))
            {
                // The source carries the parent entity and the table's ParentRelation rather than
                // the child rows themselves.
                BOSRaiseEventSource source = new BOSRaiseEventSource(RaiseEventType.Initialize, parentDataEntity, null, bosTable.ParentRelation);
                base.Raise(source, executeContext);
            }
        }

        /// <summary>
        /// 引发触发事件源
        /// </summary>
        /// <param name="entityKey">发生选择更改的实体Key</param>
        /// <param name="dataEntity">发生选择更改行</param>
        /// <param name="executeContext">上下文环境</param>
        public void RaiseSelectRowChanged(string entityKey, object dataEntity, BOSActionExecuteContext executeContext)
        {
            BOSTable bosTable;
            if (this._businessInfo.TryGetBOSTableByKey(entityKey, out bosTable))
            {
                // Here the source carries the selected row itself, together with the table's
                // ParentRelation.
                BOSRaiseEventSource source = new BOSRaiseEventSource(RaiseEventType.SelectRowChanged, dataEntity, null, bosTable.ParentRelation);
                base.Raise(source, executeContext);
            }
        }

        /// <summary>
        /// 引发触发事件源
        /// </summary>
        /// <param name="fieldKey">产生更新事件的字段Key</param>
        /// <param name="dataEntity">产生更新事件的实体行</param>
        /// <param name="executeContext">上下文环境</param>
        public void RaiseDataChanged(string fieldKey, object dataEntity, BOSActionExecuteContext executeContext)
        {
            BOSField bosField;

            // An unknown field key raises nothing and throws nothing.
            if (this._businessInfo.TryGetBOSFieldByKey(fieldKey, out bosField))
            {
                // 字段所属实体与触发表的实体不一致时，取数据实体的父级实体。
                if (bosField.Table._level == 0)
                {
                    // Only for fields whose table has _level 0 can the entity be swapped for its
                    // parent before raising.
                    dataEntity = CheckSubHead(bosField, dataEntity);
                }
                BOSRaiseEventSource source = new BOSRaiseEventSource(RaiseEventType.Modified, dataEntity, bosField);
                base.Raise(source, executeContext);
            }
        }

        /// <summary>
        /// 为了Field 不能归属 entity 找到归属的 entity
        /// </summary>
        /// <param name="field"></param>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        private static object CheckSubHead(BOSField field, object dataObject)
        {
            // The field's own entity is compared with the entity of the table it is registered
            // under. When they differ, the row passed in belongs to a different entity, so its
            // parent is used instead.
            Entity triggerEntity = field.Table.Entity;
            Entity entity = field.Field.Entity;
            if (entity != triggerEntity)
            {
                // The cast throws if the object is not a DataEntityBase; Parent may itself be null
                // and is passed on unchanged.
                dataObject = ((DataEntityBase)dataObject).Parent;
            }
            return dataObject;
        }

        /// <summary>
        /// 引发触发事件源
        /// </summary>
        /// <param name="entityKey">新增的实体Key</param>
        /// <param name="dataEntity">新增的实体行</param>
        /// <param name="executeContext">上下文环境</param>
        public void RaiseItemAdded(string entityKey, object dataEntity, BOSActionExecuteContext executeContext)
        {
            BOSTable bosTable;
            if (this._businessInfo.TryGetBOSTableByKey(entityKey, out bosTable))
            {
                // For an added item the new row itself is the source data, whereas removal and
                // reset pass the parent entity.
                BOSRaiseEventSource source = new BOSRaiseEventSource(RaiseEventType.NewItemAdd, dataEntity, null, bosTable.ParentRelation);
                base.Raise(source, executeContext);
            }
        }

        /// <summary>
        /// 引发触发事件源
        /// </summary>
        /// <param name="entityKey">删除的实体Key</param>
        /// <param name="parentDataEntity">删除的实体父实体</param>
        /// <param name="executeContext">上下文环境</param>
        public void RaiseItemRemoved(string entityKey, object parentDataEntity, BOSActionExecuteContext executeContext)
        {
            BOSTable bosTable;
            if (this._businessInfo.TryGetBOSTableByKey(entityKey, out bosTable))
            {
                BOSRaiseEventSource source = new BOSRaiseEventSource(RaiseEventType.ItemRemove, parentDataEntity, null, bosTable.ParentRelation);
                // The removed row is gone, so only its parent and the relation identify where the
                // change happened.
                base.Raise(source, executeContext);
            }
        }

        /// <summary>
        /// 引发触发事件源
        /// </summary>
        /// <param name="entityKey">执行清空的实体Key</param>
        /// <param name="parentDataEntity">执行清空的实体父实体</param>
        /// <param name="executeContext">上下文环境</param>
        public void RaiseReset(string entityKey, object parentDataEntity, BOSActionExecuteContext executeContext)
        {
            BOSTable bosTable;
            if (this._businessInfo.TryGetBOSTableByKey(entityKey, out bosTable))
            {
                BOSRaiseEventSource source = new BOSRaiseEventSource(RaiseEventType.Reset, parentDataEntity, null, bosTable.ParentRelation);
                base.Raise(source, executeContext);
            }
        }

        #region Debug
        /// <summary>
        /// With Conditional("DEBUG"), the compiler drops every call to this method unless the DEBUG
        /// symbol is defined.
        /// </summary>
        [Conditional("DEBUG")]
        void TraceBuildInfoStart()
        {
            System.Diagnostics.Trace.WriteLine(string.Format(ResManager.LoadKDString(">>>>預編譯{0}的實體規則服務開始：", "002022030011476", SubSystemType.FORM), this._businessInfo.GetForm().Name));
            // This Indent is matched by the final Unindent in TraceBuildInfoEnd, so the two must
            // be called as a pair.
            System.Diagnostics.Trace.Indent();
        }
        
        [Conditional("DEBUG")]
        void TraceBuildInfoEnd()
        {
            // Where is deferred, so GetFieldDependencyRules runs again for Count and again for the
            // foreach, and once more per field inside the loop.
            IEnumerable<BOSField> fields = this._businessInfo.GetBosFields().Where(p => GetFieldDependencyRules(p) != null);
            System.Diagnostics.Trace.WriteLine(string.Format(ResManager.LoadKDString("依賴分析結果,共{0}個。", "002022030011479", SubSystemType.FORM), fields.Count()));
            System.Diagnostics.Trace.Indent();
            foreach (BOSField field in fields)
            {
                System.Diagnostics.Trace.Write(string.Format(ResManager.LoadKDString("{0}:{1}\t\t{2}：", "002022030014341", SubSystemType.FORM), ResManager.LoadKDString("字段", "002022030011482", SubSystemType.FORM), field.Field.Name, field.Field.Key));
                foreach (BOSRule rule in GetFieldDependencyRules(field))
                {
                    // Prints each rule's position in the sorted _rules list, or -1 if the rule is
                    // not in it.
                    System.Diagnostics.Trace.Write(this._rules.IndexOf(rule) + ",");
                }
                System.Diagnostics.Trace.WriteLine("");
            }
            // This closes the inner Indent opened for the field list; the next Unindent closes the
            // one from TraceBuildInfoStart.
            System.Diagnostics.Trace.Unindent();

            System.Diagnostics.Trace.Unindent();
            System.Diagnostics.Trace.WriteLine(string.Format(ResManager.LoadKDString(">>>>預編譯{0}的實體規則服務完成。", "002022030011485", SubSystemType.FORM), this._businessInfo.GetForm().Name));
        }

        [Conditional("DEBUG")]
        void TraceRaiseStart(string type)
        {
            System.Diagnostics.Trace.WriteLine(string.Format(">>{0}", type));
            // Paired with the Unindent in TraceRaiseEnd; calling one without the other leaves the
            // trace indentation unbalanced.
            System.Diagnostics.Trace.Indent();
        }

        [Conditional("DEBUG")]
        void TraceRaiseEnd(string type)
        {
            System.Diagnostics.Trace.Unindent();
            System.Diagnostics.Trace.WriteLine(string.Format("<<{0}", type));
        }
        #endregion

        /// <summary>
        /// Explicit implementation, so it is reachable only through IDisposable, for example via
        /// using; it does exactly what Close does.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Close();
        }

        protected override string BuildErrContext(BOSActionExecuteContext executeContext)
        {
            // After Close the form cannot be looked up, so an empty context string is returned.
            // Otherwise the context is the form name followed by its Id in parentheses, such as
            // "Name(Id)".
            if (this._businessInfo != null)
            {
                Kingdee.BOS.Core.Metadata.FormElement.Form form = this._businessInfo.GetForm();
                string info = string.Format("{0}({1})", form.Name.ToString(), form.Id);
                return info;
            }
            return String.Empty;
        }
    }
}
