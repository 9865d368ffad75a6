/*
 * Collects and runs dependency rules for a tree of tables when data events are raised. Build must
 * run first, so that DependencyManager can index the rules by field, by table and by child
 * relation. Raise takes an event and looks up the rules that watch the changed field, table or
 * relation. Each rule is queued with the rows it should run on, after those rows are moved up or
 * down the table tree to the table where the rule is declared. Suspend and Resume keep a nesting
 * counter. Tasks gathered while suspended are merged per rule in a TaskCollection, run only at the
 * outermost Resume, and then discarded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 包含执行依赖规则必要的信息或方法
    /// </summary>
    public abstract class RuleContainer<T, F, R, L, S, C> : IDisposable
        where T : Table<T, F, R, L>
        where F : Field<T, F, R, L>
        where R : Relation<T, F, R, L>
        where L : Rule<T, F, R, L, S, C>
        where S : RaiseEventSource<T, F, R, L, S, C>
        where C : ActionExecuteContext<T, F, R, L, S, C>
    {
        /// <summary>
        /// Built once in the constructor and shared by all lookups. _initLevel counts nested
        /// Suspend calls. _suspendTasks exists only between the first Suspend and the outermost
        /// Resume. _lock is static, so one lock object serves every container instance of the same
        /// closed generic type.
        /// </summary>
        private readonly DependencyManager _manager;
        private int _initLevel;
        private TaskCollection _suspendTasks;
        private static object _lock = new object();

        #region 属性
        /// <summary>
        /// 存储规则的集合。
        /// </summary>
        public abstract Collection<L> Rules { get; }

        /// <summary>
        /// 获取实体服务的跟节点
        /// </summary>
        public abstract T RootTable { get; }
        #endregion

        /// <summary>
        /// 获取涉及的表
        /// </summary>
        /// <returns></returns>
        protected abstract T[] GetTables();

        #region GetItems
        /// <summary>
        /// Recursively queues rules for currentTable and every table below it. First come the rules
        /// of the current table, run on list. Then each child relation is followed with the lazily
        /// produced child rows. Last, if the current table's parent relation has rules, those rules
        /// run on parentList as rows of the parent table. At the root, parentList is null, so the
        /// relation step adds nothing.
        /// </summary>
        private void WalkItems(TaskCollection taskContext, T currentTable, RaiseEventType raiseEventType, IEnumerable<Object> list, IEnumerable<Object> parentList)
        {
            taskContext.AddRange(MapingRulesDataEntites(raiseEventType, GetTableDependencyRules(currentTable), currentTable, list));

            foreach (var p in currentTable.ChildRelations)
            {
                // Child rows are not read here; GetItemsByRelation only wraps list with the
                // relation, and MapingRulesDataEntites later enumerates them.
                var v = new GetItemsByRelation(p, list);
                WalkItems(taskContext, p.ChildTable, raiseEventType, v, list);
            }

            // For the root the relation may be null; GetRelationDependencyRules then returns null
            // and the check below skips the step.
            var relation = currentTable.ParentRelation;
            var m = GetRelationDependencyRules(relation);

            if (relation != null && m != null)
            {
                //执行子表的规则
                taskContext.AddRange(MapingRulesDataEntites(raiseEventType, m, relation.ParentTable, parentList));
            }
        }

        /// <summary>
        /// Turns rules plus the rows that raised the event into tasks. Rules whose QueryExecute
        /// rejects the event type are dropped. The rest are grouped by declaring table, so the row
        /// translation is done once per table. Example: an event on row r of table E, with rules A
        /// and B declared on parent table H and rule C on E, yields (A,[parent of r]), (B,[parent
        /// of r]) and (C,[r]). Rules in one group share the same entity array.
        /// </summary>
        private static IEnumerable<RuleDataEntities> MapingRulesDataEntites(RaiseEventType raiseEventType, IEnumerable<L> rules, T eventTable, IEnumerable<object> eventDataEntities)
        {
            //参数 - 规则 - 触发源数据
            if (CanShip(rules) || eventDataEntities == null)
            {
                // A null result is ignored by TaskCollection.AddRange, so callers can pass it on
                // without checking.
                return null;
            }

            // ToArray on GetDataEntities forces the lazy translation now, while the event rows are
            // still in their current state.
            var d = rules
                .Where((rule) => { return rule.QueryExecute(raiseEventType); })
                .GroupBy((rule) => { return rule.DeclarationSource; })
                .Select((g) => new { g.Key, Rules = g.ToArray(), Entities = GetDataEntities(eventTable, g.Key, eventDataEntities, out var mode).ToArray() })
                .ToArray();

            if (d.Length == 0)
            {
                return null;
            }

            return d.SelectMany(p1 => p1.Rules, (p1, p2) => new RuleDataEntities { Rule = p2, DataEntities = p1.Entities }).ToArray();
        }

        /// <summary>
        /// Reports true for null or for an empty generic or non-generic ICollection. Any other
        /// enumerable, for example a lazy sequence, counts as non-empty without being enumerated.
        /// </summary>
        private static bool CanShip<TItem>(IEnumerable<TItem> collection)
        {
            if (collection == null)
            {
                return true;
            }
            if ((collection is ICollection<TItem> ct) && ct.Count == 0)
            {
                return true;
            }
            if ((collection is ICollection c) && c.Count == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取规则声明表的数据实体
        /// </summary>
        /// <param name="activeTable">处于活动状态的的表</param>
        /// <param name="targetTable">所在表</param>
        /// <param name="activeDataEntities">处于活的表的数据实体</param>
        /// <param name="expansionMode">扩展模式</param>
        /// <returns></returns>
        public static IEnumerable<System.Object> GetDataEntities(T activeTable, T targetTable, IEnumerable<System.Object> activeDataEntities, out DataRowExpansionMode expansionMode)
        {
            // The result of CompareTo picks the direction. A negative result means the rule's
            // table is reached by walking down child relations from the active table. Zero means
            // the same table. A positive result means walking up through parent relations.
            var t = activeTable.CompareTo(targetTable);

            if (t < 0)
            {
                expansionMode = DataRowExpansionMode.Parent;
                // Parent mode: the active rows are parents, and the rule needs their descendants
                // in targetTable.
                return new GetDownDataEntities(activeTable, targetTable, activeDataEntities);
            }
            else if (t == 0)
            {
                expansionMode = DataRowExpansionMode.Peer;
                // Peer mode returns the caller's sequence itself, with no copy.
                return activeDataEntities;
            }
            else
            {
                expansionMode = DataRowExpansionMode.Items;
                // Items mode: the active rows are items, and the rule needs their ancestor rows in
                // targetTable.
                return new GetUpDataEntities(activeTable, targetTable, activeDataEntities);
            }
        }

        /// <summary>
        /// Flattens the child rows of every item into one list, in source order. An empty source
        /// gives an empty list, never null.
        /// </summary>
        private static IEnumerable<System.Object> GetItems(R relation, IEnumerable<System.Object> list)
        {
            var d = new Kingdee.BOS.Collections.Generic.ForWriteList<System.Object>();
            foreach (var item in list)
            {
                d.AddRange(relation.GetItems(item));
            }
            return d;
        }
        #endregion

        /// <summary>
        /// 初始化容器
        /// </summary>
        protected RuleContainer()
        {
            // The manager keeps a back reference to this container and reads Rules and GetTables
            // from it when Build runs.
            this._manager = new DependencyManager(this);
        }

        /// <summary>
        /// 获取规则排序的比较器
        /// </summary>
        /// <returns></returns>
        protected virtual Comparison<L> GetRuleComparison()
        {
            // A null comparison leaves TaskCollection unsorted, so queued rules run in the order
            // they were first added.
            return null;
        }

        /// <summary>
        /// 构建容器
        /// </summary>
        public virtual void Build()
        {
            // Rebuilds all lookup tables from the current Rules. Rules added afterwards are not
            // seen by the lookups until Build is called again.
            this._manager.Build();
        }

        /// <summary>
        /// 获取依赖于该字段的所有规则
        /// </summary>
        /// <param name="field">字段对象</param>
        /// <returns></returns>
        public L[] GetFieldDependencyRules(F field)
        {
            // Returns null, not an empty array, when no rule depends on the field or Build has not
            // run.
            return this._manager.GetFieldDependencyRules(field);
        }

        /// <summary>
        /// 获取此表声明规则和依赖于此表任何字段的所有规则
        /// </summary>
        /// <param name="table">对象</param>
        /// <returns></returns>
        public L[] GetTableDependencyRules(T table)
        {
            // Covers rules declared on the table plus rules depending on any of its fields, with
            // duplicates removed at Build time. Returns null when there are none.
            return this._manager.GetTableDependencyRules(table);
        }

        /// <summary>
        /// 获取依赖于子表的对应操作的所有规则
        /// </summary>
        /// <param name="relation">对象</param>
        /// <returns></returns>
        public L[] GetRelationDependencyRules(R relation)
        {
            // Returns null when no rule lists this relation in its DependencyRelations.
            return this._manager.GetRelationDependencyRules(relation);
        }

        /// <summary>
        /// Combines the event types of all collected sources with bitwise OR. For example, a
        /// ValueChanged and an ItemAdded in one batch yield both flags. Null args gives zero.
        /// </summary>
        private RaiseEventType GetRaiseEventTypeFlag(ReadOnlyCollection<S> args)
        {
            RaiseEventType a = 0;

            if (args != null)
            {
                foreach (var arg in args)
                {
                    a |= arg.RaiseEventType;
                }
            }

            return a;
        }

        /// <summary>
        /// 通知容器，字段的数据有更改事件发生
        /// </summary>
        /// <param name="arg">事件对象</param>
        /// <param name="executeContext">执行上下文对象</param>
        public void Raise(S arg, C executeContext)
        {
            // A null arg is rejected before Suspend, so the suspend level is not touched in that
            // case.
            if (arg == null)
            {
                throw new ArgumentNullException("arg");
            }
            try
            {
                // Suspend raises the nesting level and makes sure _suspendTasks exists. The tasks
                // gathered below are therefore queued rather than run at once.
                Suspend();

                var taskContexts = this._suspendTasks;
                // Every event is recorded, even one whose handler queues nothing. Resume exposes
                // these to the rules as _raiseEventSources, and Clear later disposes them.
                taskContexts.AddRaiseEventSource(arg);

                switch (arg.RaiseEventType)
                {
                    case RaiseEventType.ValueChanged:
                        this.OnValueChanged(arg, taskContexts);
                        break;
                    case RaiseEventType.Initialized:
                        this.OnInitialized(arg, taskContexts);
                        break;
                    case RaiseEventType.SelectRowExtChanged:
                        this.OnItemSelected(arg, taskContexts);
                        break;
                    case RaiseEventType.ItemAdded:
                    case RaiseEventType.ItemReset:
                        this.OnItemAddedOrItemReset(arg, taskContexts);
                        break;
                    case RaiseEventType.Reset:
                        this.OnReset(arg, taskContexts);
                        break;
                    case RaiseEventType.ItemRemoved:
                        this.OnItemRemoved(arg, taskContexts);
                        break;
                    default:
                        // Event types without a handler throw. Resume in the finally block still
                        // restores the nesting level.
                        throw new NotImplementedException();
                }
            }
            finally
            {
                // Runs in finally, so the level is always decremented. When this is the outermost
                // call, tasks already queued still run even if dispatch threw.
                Resume(executeContext);
            }
        }

        /// <summary>
        /// For a root row (no relation), the walk starts at RootTable with no parent rows. For a
        /// child row, it starts at the relation's child table, and the single parent row is looked
        /// up so that relation rules on the parent table run too.
        /// </summary>
        private void OnItemAddedOrItemReset(S args, TaskCollection taskContext)
        {
            if (args.DataEntity == null)
            {
                throw new ArgumentNullException("arg.DataEntity");
            }

            if (args.Relation == null)
            {
                var eventDataEntities = new object[] { args.DataEntity };

                this.WalkItems(taskContext, this.RootTable, args.RaiseEventType, eventDataEntities, null);
            }
            else
            {
                //执行子表的规则
                var items = new object[] { args.DataEntity };
                var parentItems = new object[] { args.Relation.GetParent(args.DataEntity) };
                this.WalkItems(taskContext, args.Relation.ChildTable, args.RaiseEventType, items, parentItems);
            }
        }

        /// <summary>
        /// Row selection exists only on child tables, so a relation is required. Otherwise this
        /// follows the same walk as an added child row.
        /// </summary>
        private void OnItemSelected(S args, TaskCollection taskContext)
        {
            if (args.DataEntity == null)
            {
                throw new ArgumentNullException("arg.DataEntity");
            }

            if (args.Relation == null)
            {
                throw new ArgumentNullException("arg.Relation");
            }
            else
            {
                //执行子表的规则
                var currentItems = new object[] { args.DataEntity };
                var parentItems = new object[] { args.Relation.GetParent(args.DataEntity) };
                this.WalkItems(taskContext, args.Relation.ChildTable, args.RaiseEventType, currentItems, parentItems);
            }
        }

        /// <summary>
        /// Runs only the rules bound to the relation, not the table or field rules of the removed
        /// row. The event's DataEntity is passed as rows of the relation's parent table.
        /// </summary>
        private void OnItemRemoved(S args, TaskCollection taskContext)
        {
            if (args.DataEntity == null)
            {
                throw new ArgumentNullException("arg.DataEntity");
            }
            if (args.Relation == null)
            {
                throw new ArgumentNullException("arg.Relation");
            }
            var items = new Object[] { args.DataEntity };
            //执行子表的规则
            taskContext.AddRange(MapingRulesDataEntites(args.RaiseEventType, GetRelationDependencyRules(args.Relation), args.Relation.ParentTable, items));
        }

        /// <summary>
        /// Here DataEntity is the parent row. Its current child rows are read through the relation
        /// and walked as the child table's rows, with the parent row as parentList.
        /// </summary>
        private void OnReset(S args, TaskCollection taskContext)
        {
            if (args.DataEntity == null)
            {
                throw new ArgumentNullException("arg.DataEntity");
            }

            if (args.Relation == null)
            {
                throw new ArgumentNullException("arg.Relation");
            }
            else
            {
                var items = args.Relation.GetItems(args.DataEntity);
                var parentItems = new object[] { args.DataEntity };
                this.WalkItems(taskContext, args.Relation.ChildTable, args.RaiseEventType, items, parentItems);
            }
        }

        /// <summary>
        /// A missing DataEntity makes this a no-op rather than an error, unlike the other handlers.
        /// </summary>
        private void OnInitialized(S args, TaskCollection taskContext)
        {
            if (args.DataEntity == null)
            {
                return;
            }

            if (args.Relation == null)
            {
                var eventDataEntities = new object[] { args.DataEntity };
                this.WalkItems(taskContext, this.RootTable, args.RaiseEventType, eventDataEntities, null);
            }
            else
            {
                // As in OnReset, DataEntity is the parent row, and its child rows are initialized
                // through the relation.
                var items = args.Relation.GetItems(args.DataEntity);
                var parentItems = new object[] { args.DataEntity };
                this.WalkItems(taskContext, args.Relation.ChildTable, args.RaiseEventType, items, parentItems);
            }
        }

        private void OnValueChanged(S args, TaskCollection taskContext)
        {
            if (args.Field == null)
            {
                throw new ArgumentNullException("arg.Field");
            }

            if (args.DataEntity == null)
            {
                throw new ArgumentNullException("arg.DataEntity");
            }

            // Only field rules are involved. The walk of child tables and relations used by the
            // row events is not done for value changes.
            var rules = GetFieldDependencyRules(args.Field);

            if (rules == null)
            {
                return;
            }

            // The field's own table is the event table, so rules declared on other tables get the
            // changed row translated up or down by GetDataEntities.
            var t = args.Field.Table;
            var eventDataEntities = new object[] { args.DataEntity };
            //参数 - 规则 - 触发源数据
            taskContext.AddRange(MapingRulesDataEntites(args.RaiseEventType, rules, t, eventDataEntities));

        }

        /// <summary>
        /// Drains the queue. Each rule sees its rows through executeContext._dataEntities only
        /// while it runs; the field is cleared afterwards, so the next rule does not inherit them.
        /// Tasks added while the loop runs, for example by a nested Raise during a rule, are picked
        /// up by the same loop, because Dequeue reads the live list.
        /// </summary>
        private void Execute(C executeContext, TaskCollection tasks)
        {
            RuleDataEntities arg;

            while (tasks.Dequeue(out arg))
            {
                //必须判断为不为空，可能是数据行被删除了
                if (arg.DataEntities != null)
                {
                    executeContext._dataEntities = arg.DataEntities;

                    arg.Rule.Execute(executeContext);

                    executeContext._dataEntities = null;
                }
            }
        }

        /// <summary>
        /// 暂停对值感知的规则执行。
        /// </summary>
        public void Suspend()
        {
            // Only the counter change is locked. The lazy creation below is outside the lock.
            lock (_lock)
            {
                this._initLevel++;
            }

            if (_suspendTasks == null)
            {
                // The comparison is taken once per suspend cycle. Overriding GetRuleComparison
                // affects the next cycle only.
                this._suspendTasks = new TaskCollection(GetRuleComparison());
            }
        }

        /// <summary>
        /// 恢复对值感知的规则执行。
        /// </summary>
        /// <param name="executeContext">执行环境</param>
        public virtual void Resume(C executeContext)
        {
            try
            {
                // Only the outermost Resume (level still 1 before the finally decrement) executes
                // and discards the tasks. Inner Resume calls only lower the level.
                if (this._initLevel == 1 && _suspendTasks != null)
                {
                    if (_suspendTasks.Count > 0)
                    {
                        // The sources are copied before execution. Events raised while the rules
                        // run are added to the list but do not appear in this snapshot or in the
                        // flag.
                        executeContext._raiseEventSources = _suspendTasks.RaiseEventSources;
                        executeContext._raiseEventTypeFlag = this.GetRaiseEventTypeFlag(executeContext._raiseEventSources);
                        this.Execute(executeContext, _suspendTasks);
                    }
                    executeContext._raiseEventSources = null;
                    // Clear disposes the recorded event sources and empties the tasks. Setting the
                    // field to null makes the next Suspend start a fresh collection.
                    _suspendTasks.Clear();
                    _suspendTasks = null;
                }
            }
            catch (Exception ex)
            {
                // Built before anything is cleared, so an override can still read the context's
                // event sources for diagnosis.
                var s = BuildErrContext(executeContext);

                if (executeContext != null)
                {
                    executeContext._raiseEventSources = null;
                }
                // On any failure the pending tasks are dropped, so a later Suspend/Resume cycle
                // does not rerun rules left over from the failed batch.
                if (_suspendTasks != null)
                {
                    _suspendTasks.Clear();
                    _suspendTasks = null;
                }

                var sb = new StringBuilder();

                sb.Append(Kingdee.BOS.Resource.ResManager.LoadKDString("服务规则执行出错", "002013030027235", Kingdee.BOS.Resource.SubSystemType.FORM));

                if (!string.IsNullOrWhiteSpace(s))
                {
                    sb.Append(" - ").Append(s);
                }
                Kingdee.BOS.Log.Logger.Error("BOS", sb.ToString(), ex);
                // The original exception is rethrown after logging. The finally block still
                // decrements the level.
                throw;
            }
            finally
            {
                lock (_lock)
                {
                    this._initLevel--;
                }
            }
        }

        /// <summary>
        /// 构建错误上下文，在Resume时如果由异常，将通过此方法生成辅助诊断的错误日志信息。
        /// </summary>
        /// <param name="executeContext">执行服务规则时的上下文信息</param>
        /// <returns></returns>
        protected virtual string BuildErrContext(C executeContext)
        {
            // The base adds nothing; when this stays empty, the log message has no " - " suffix.
            return string.Empty;
        }

        #region IsSuspend
        /// <summary>
        /// True between a Suspend and its matching Resume, that is, whenever at least one
        /// suspension is open.
        /// </summary>
        private bool IsSuspend
        {
            get { return this._initLevel > 0; }
        }
        #endregion

        #region 清除容器

        /// <summary>
        /// 关闭依赖服务容器
        /// </summary>
        public virtual void Close()
        {
            // Clears the manager's indexes and drops queued tasks. After this, lookups return
            // nothing until Build runs again.
            if (_manager != null)
            {
                this._manager.Close();
            }

            if (_suspendTasks != null)
            {
                this._suspendTasks.Clear();
                this._suspendTasks = null;
            }

            // Forces the nesting level back to zero, whatever Suspend and Resume calls are still
            // open.
            this._initLevel = 0;
        }
        #endregion

        #region IDisposable 成员
        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            this.Close();
        }
        #endregion

        #region 数据管理器
        /// <summary>
        /// 管理依赖详细
        /// </summary>
        internal sealed class DependencyManager : IDisposable
        {
            /// <summary>
            /// Holds three indexes filled by Build. Field rules come from each rule's
            /// DependencyFields. Table rules are the rules declared on the table plus the rules
            /// depending on its fields. Relation rules come from each rule's DependencyRelations.
            /// </summary>
            private RuleContainer<T, F, R, L, S, C> _ruleContainer;
            private Dictionary<F, L[]> _fieldDependencyRules;
            private Dictionary<T, L[]> _tableDependencyRules;
            private Dictionary<R, L[]> _relationDependencyRules;

            public DependencyManager(RuleContainer<T, F, R, L, S, C> ruleContainer)
            {
                _ruleContainer = ruleContainer;
            }

            /// <summary>
            /// The field index must be filled before the table loop. GetDependencyRules(T) reads it
            /// through GetFieldDependencyRules, and with an empty index every table would get only
            /// its declared rules.
            /// </summary>
            public void Build()
            {
                //字段
                this._fieldDependencyRules = new Dictionary<F, L[]>();
                //表
                this._tableDependencyRules = new Dictionary<T, L[]>();

                //关系
                this._relationDependencyRules = new Dictionary<R, L[]>();

                // Only fields some rule depends on get an entry, so lookups for any other field
                // return null.
                var d1 = GetDependencyFields().ToArray();

                foreach (var f in d1)
                {
                    // Each entry holds the rules whose DependencyIt accepts the field, which may
                    // include rules beyond those listing it in DependencyFields.
                    this._fieldDependencyRules.Add(f, GetDependencyRules(f).ToArray());
                }

                // Every table from GetTables is indexed. Tables or relations reached only through
                // ChildRelations of tables not in that list get no entry.
                foreach (var table in _ruleContainer.GetTables())
                {
                    //表事件检查的规则 - 声明规则 + 依赖此表的规则
                    var d2 = GetDeclarationRules(table).Concat(GetDependencyRules(table)).Distinct().ToArray();

                    // Empty results are not stored, so a lookup for such a table returns null,
                    // which MapingRulesDataEntites then skips.
                    if (d2.Length > 0)
                    {
                        this._tableDependencyRules.Add(table, d2);
                    }

                    foreach (var r in table.ChildRelations)
                    {
                        var d3 = GetDependencyRules(r).ToArray();

                        if (d3.Length > 0)
                        {
                            // Add throws on a duplicate key. A relation must therefore appear as a
                            // child of only one table in GetTables, and Build must start with
                            // fresh dictionaries.
                            this._relationDependencyRules.Add(r, d3);
                        }
                    }
                }
            }
            private IEnumerable<L> GetDependencyRules(F field)
            {
                return _ruleContainer.Rules.Where(rule => rule.DependencyIt(field)).ToArray();
            }

            private IEnumerable<L> GetDeclarationRules(T table)
            {
                return _ruleContainer.Rules.Where(r => r.DeclarationSource == table).ToArray();
            }

            private IEnumerable<F> GetDependencyFields()
            {
                // Pairs every rule with each field it depends on and groups by field. The result
                // is each distinct field once.
                return _ruleContainer.Rules
                    .SelectMany(rule => rule.DependencyFields, (rule, f) => new { rule, f })
                    .GroupBy(a => a.f, a => a.f)
                    .Select(g => g.Key)
                    .ToArray();
            }

            private IEnumerable<L> GetDependencyRules(T table)
            {
                // Collects, field by field, the rules found in the already built field index. The
                // same rule can appear more than once here; Build removes repeats with Distinct.
                return table.Fields
                    .Select(f => new { f, Rules = GetFieldDependencyRules(f) })
                    .Where(p => p.Rules != null)
                    .SelectMany(p => p.Rules, (p, rule) => rule)
                    .ToArray();
            }

            /// <summary>
            /// A rule with a null or empty DependencyRelations never matches a relation.
            /// </summary>
            private IEnumerable<L> GetDependencyRules(R relation)
            {
                return _ruleContainer.Rules.Where(
                            r => (null != r.DependencyRelations && r.DependencyRelations.Count > 0)
                            && r.DependencyRelations.Contains(relation)
                            ).ToArray();
            }

            /// <summary>
            /// 获取依赖于该字段的所有规则
            /// </summary>
            /// <param name="field">字段对象</param>
            /// <returns></returns>
            public L[] GetFieldDependencyRules(F field)
            {
                L[] rules;

                // Also returns null before Build or after Close, when the field index is null.
                if (field != null && _fieldDependencyRules != null && _fieldDependencyRules.TryGetValue(field, out rules))
                {
                    return rules;
                }
                return null;
            }

            /// <summary>
            /// 获取此表声明规则和依赖于此表任何字段的所有规则
            /// </summary>
            /// <param name="table">对象</param>
            /// <returns></returns>
            public L[] GetTableDependencyRules(T table)
            {
                L[] rules;
                // Unlike the field lookup, this reads the table index without a null check. Build
                // must therefore have run.
                if (table != null && _tableDependencyRules.TryGetValue(table, out rules))
                {
                    return rules;
                }
                return null;
            }

            /// <summary>
            /// 获取依赖于子表的对应操作的所有规则
            /// </summary>
            /// <param name="relation">对象</param>
            /// <returns></returns>
            public L[] GetRelationDependencyRules(R relation)
            {
                L[] rules;
                // As with tables, the relation index must exist, so this relies on Build having
                // run.
                if (relation != null && _relationDependencyRules.TryGetValue(relation, out rules))
                {
                    return rules;
                }
                return null;
            }

            public void Close()
            {
                // Drops the back reference as well as the indexes, so the manager cannot rebuild
                // after Close.
                this._ruleContainer = null;

                if (_fieldDependencyRules != null)
                {
                    _fieldDependencyRules.Clear();
                }
                _fieldDependencyRules = null;

                if (_tableDependencyRules != null)
                {
                    _tableDependencyRules.Clear();
                }
                _tableDependencyRules = null;

                if (_relationDependencyRules != null)
                {
                    _relationDependencyRules.Clear();
                }
                _relationDependencyRules = null;
            }

            public void Dispose()
            {
                this.Close();
            }
        }
        #endregion
        /// <summary>
        /// Lazily turns rows of an ancestor table (the event table) into all descendant rows in the
        /// rule's declaring table. The declaring table must lie below the event table; the parent
        /// chain is walked until it reaches the event table.
        /// </summary>
        private sealed class GetDownDataEntities : LazyCollectionBase<object, object>
        {
            private T _eventTable;
            private T _ruleDeclarationTable;

            public GetDownDataEntities(T eventTable, T ruleDeclarationTable, IEnumerable<object> eventDataEntities)
                : base(eventDataEntities)
            {
                this._eventTable = eventTable;
                this._ruleDeclarationTable = ruleDeclarationTable;
            }

            protected override IEnumerable<object> Convert(IEnumerable<object> sources)
            {
                // Collects the relations from the declaring table upward. Example: with tables H,
                // E and S, where E is a child of H and S a child of E, an event on H for a rule on
                // S gives the list [E to S, H to E].
                var t = this._ruleDeclarationTable;
                var stack = new System.Collections.Generic.List<R>();
                R r;

                do
                {
                    r = t.ParentRelation;

                    stack.Add(r);
                    t = r.ParentTable;
                } while (!object.Equals(t, _eventTable));

                IEnumerable<object> currentSources = sources;

                // The list is applied in reverse, from the event table down. In the example, H
                // rows become E rows and then S rows.
                for (int i = stack.Count - 1; i >= 0; i--)
                {
                    r = stack[i];

                    currentSources = GetItems(r, currentSources);

                    if (currentSources == null)
                        break;
                }

                return currentSources;
            }
        }

        /// <summary>
        /// Lazily maps event rows to their ancestor rows in the rule's declaring table, one parent
        /// relation per step. Duplicates are kept: two S rows under the same E row give that E row
        /// twice.
        /// </summary>
        private sealed class GetUpDataEntities : LazyCollectionBase<object, object>
        {
            private T _eventTable;
            private T _ruleDeclarationTable;

            public GetUpDataEntities(T eventTable, T ruleDeclarationTable, IEnumerable<object> eventDataEntities)
                : base(eventDataEntities)
            {
                this._eventTable = eventTable;
                this._ruleDeclarationTable = ruleDeclarationTable;
            }

            protected override IEnumerable<object> Convert(IEnumerable<object> sources)
            {
                var t = this._eventTable;
                IEnumerable<object> currentSources = sources;
                Kingdee.BOS.Collections.Generic.ForWriteList<object> parentSources;

                do
                {
                    // Each step replaces the current rows with their parents, so one S row becomes
                    // one E row and then one H row when H declares the rule.
                    var r = t.ParentRelation;

                    parentSources = new BOS.Collections.Generic.ForWriteList<object>();

                    foreach (var item in currentSources)
                    {
                        parentSources.Add(r.GetParent(item));
                    }

                    currentSources = parentSources;
                    t = r.ParentTable;
                } while (!object.Equals(t, this._ruleDeclarationTable));

                return currentSources;
            }
        }
        /// <summary>
        /// Wraps the parent rows of a relation so that WalkItems can pass down child rows without
        /// reading them. The flattening happens in GetItems when the sequence is converted.
        /// </summary>
        private sealed class GetItemsByRelation : LazyCollectionBase<object, object>
        {
            public R Relation;

            public GetItemsByRelation(R relation, IEnumerable<object> sources)
                : base(sources)
            {
                this.Relation = relation;
            }

            protected override IEnumerable<object> Convert(IEnumerable<object> sources)
            {
                return GetItems(this.Relation, sources);
            }
        }

        /// <summary>
        /// One queued unit of work: a rule and the rows it runs on. TaskCollection may replace
        /// DataEntities with a merged array.
        /// </summary>
        private sealed class RuleDataEntities
        {
            public L Rule;
            public IEnumerable<object> DataEntities;
        }

        /// <summary>
        /// The queue of RuleDataEntities for one suspend cycle. Dequeued slots are set to null and
        /// left in the list; _head marks the first pending entry. A rule has at most one pending
        /// entry. It also keeps every raised event source until Clear disposes them.
        /// </summary>
        private sealed class TaskCollection
        {
            /// <summary>
            /// 任务队列计数的最大值
            /// </summary>
            private long _maxTaskCount = 1000;
            private List<RuleDataEntities> _tasks;
            private List<S> _raiseEventSources;
            private Int32 _head;

            private Comparison<L> _sortComparison;

            /// <summary>
            /// The list itself is created on the first task added, so a cycle that queues nothing
            /// allocates no task list.
            /// </summary>
            public TaskCollection(Comparison<L> sortComparison)
            {
                this._raiseEventSources = new List<S>();
                this._sortComparison = sortComparison;
            }

            /// <summary>
            /// Disposes each recorded event source and drops the rule and row references of pending
            /// tasks. The comparison is cleared too, so the collection is not meant to be reused
            /// afterwards.
            /// </summary>
            public void Clear()
            {
                if (_raiseEventSources != null)
                {
                    for (int i = 0; i < _raiseEventSources.Count; i++)
                    {
                        var eventSource = _raiseEventSources[i];
                        if (eventSource != null)
                            eventSource.Dispose();
                    }
                    this._raiseEventSources.Clear();
                }

                if (_tasks != null)
                {
                    for (int i = 0; i < _tasks.Count; i++)
                    {
                        if (_tasks[i] != null)
                        {
                            _tasks[i].DataEntities = null;
                            _tasks[i].Rule = null;
                        }
                    }
                    this._tasks.Clear();
                }
                this._sortComparison = null;
            }

            public void AddRaiseEventSource(S eventSource)
            {
                this._raiseEventSources.Add(eventSource);
            }

            /// <summary>
            /// Returns a snapshot copy, so sources added later do not change a collection already
            /// handed to a rule context.
            /// </summary>
            public ReadOnlyCollection<S> RaiseEventSources
            {
                get
                {
                    var c = new List<S>(_raiseEventSources);

                    return new ReadOnlyCollection<S>(c);
                }
            }

            /// <summary>
            /// Checks the loop limit before adding. _tasks.Count includes tasks already run, so the
            /// limit of 1000 counts all tasks added in the cycle, and the error lists at most the
            /// first five incoming rules. A rule already pending is merged instead of queued again.
            /// For example, a pending rule with rows [a,b] that gets [b,c] ends with [a,b,c]. The
            /// same sequence object is not merged.
            /// </summary>
            public void AddRange(IEnumerable<RuleDataEntities> newTasks)
            {
                if (newTasks == null)
                {
                    return;
                }

                if (_tasks != null && _tasks.Count > _maxTaskCount)
                {
                    StringBuilder b = new StringBuilder();
                    var s = Kingdee.BOS.Resource.ResManager.LoadKDString("警告：实体服务规则的定义可能导致了死循环，请检查数据是否计算正确！", "002013030027268", Kingdee.BOS.Resource.SubSystemType.FORM);

                    b.Append(s).AppendLine();
                    b.Append(Kingdee.BOS.Resource.ResManager.LoadKDString("可疑实体服务规则：", "002013030027269", Kingdee.BOS.Resource.SubSystemType.FORM)).AppendLine();

                    var c = 1;

                    foreach (var newTask in newTasks)
                    {
                        if (c > 5)
                            break;

                        b.Append(c.ToString()).Append(". ").Append(newTask.Rule.ToString());

                        c++;
                    }

                    throw new Kingdee.BOS.KDException("RuleContainer.TaskCollection.AddRange", b.ToString());
                }
                else
                {
                    foreach (var newTask in newTasks)
                    {
                        var d = default(RuleDataEntities);
                        // Merging keeps a rule's position in the queue and runs it once with all
                        // affected rows.
                        if (TryGetTask(newTask.Rule, out d))
                        {
                            if (!Object.Equals(newTask.DataEntities, d.DataEntities))
                            {
                                //避免同一规则同一数据的数据实体
                                d.DataEntities = d.DataEntities.Union(newTask.DataEntities).ToArray();
                            }
                        }
                        else
                        {
                            if (_tasks == null)
                            {
                                this._tasks = new List<RuleDataEntities>(4);
                            }

                            this._tasks.Add(newTask);
                        }
                    }
                }
            }

            /// <summary>
            /// Matches rules by reference and only among pending tasks from _head on. A rule that
            /// has already run can therefore be queued again in the same cycle.
            /// </summary>
            private bool TryGetTask(L rule, out RuleDataEntities result)
            {
                if (_tasks != null)
                {
                    for (Int32 i = this._head; i < _tasks.Count; i++)
                    {
                        result = _tasks[i];
                        if (Object.ReferenceEquals(result.Rule, rule))
                        {
                            //找到一样的任务
                            return true;
                        }
                    }
                }

                result = null;
                return false;
            }

            /// <summary>
            /// Moves the smallest pending rule to _head, returns it and advances the head. The slot
            /// is nulled, so the collection no longer references the task after handing it out.
            /// </summary>
            public bool Dequeue(out RuleDataEntities result)
            {
                if (_tasks != null && this._head < _tasks.Count)
                {
                    MoveMinRuleToHead();

                    result = _tasks[this._head];

                    _tasks[_head] = null;

                    this._head++;

                    return true;
                }

                result = null;
                return false;
            }

            /// <summary>
            /// One selection pass: each later task that sorts before the current head is swapped
            /// in. Example: pending rules with order keys [3,1,2] become [1,3,2], and 1 is taken.
            /// Without a comparison, insertion order is kept.
            /// </summary>
            private void MoveMinRuleToHead()
            {
                if (this._sortComparison != null)
                {
                    var temp = this._tasks[this._head];

                    for (int i = this._head + 1; i < this._tasks.Count; i++)
                    {
                        if (this._sortComparison(temp.Rule, this._tasks[i].Rule) > 0)
                        {
                            _tasks[this._head] = _tasks[i];

                            _tasks[i] = temp;

                            temp = _tasks[this._head];
                        }
                    }
                }
            }

            /// <summary>
            /// Pending tasks only: total entries minus those already dequeued.
            /// </summary>
            public int Count
            {
                get
                {
                    if (_tasks != null)
                        return Math.Max(0, _tasks.Count - _head);
                    return 0;
                }
            }
        }
    }
}
