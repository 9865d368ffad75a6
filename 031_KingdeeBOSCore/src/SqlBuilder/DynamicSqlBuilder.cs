/*
 * Turns a query request written in field keys into a SQL SELECT statement over the form's physical
 * tables. A constructor picks the selected fields and the entity tables they sit on. It then
 * rewrites the filter, data-rule, summary and order-by strings: each is parsed into an expression
 * tree and every key is swapped for its real column through GetRealName. Resolving a key can
 * create select fields on demand (base-data reference or org properties) and add tables to
 * SelectTables, so all rewriting must finish before BuildSqlForQuery. BuildSqlForQuery assembles
 * FROM (anchor table, joins, base-data joins, extra joins), the select list, the WHERE conditions
 * and ORDER BY. Org-isolation and issue-org filters are built separately and may register
 * table-valued parameters in SqlParams.
 */
using Kingdee.BOS.Authentication;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Objects.SqlBuilder;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.SQL.Parser;
using Kingdee.BOS.SQL.Dom;
using Kingdee.BOS.SQL.Dom.Expr;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Resource;
using System.Data;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.SqlBuilder
{
    /// <summary>
    /// Holds state for a single query: SelectTables, UsedFieldKeys, SqlParams and the node counter
    /// all change as expressions are resolved. QueryInfo is a new QueryInfo built from the
    /// argument, and select fields created while resolving keys are added to that instance.
    /// </summary>
    public class DynamicSqlBuilder : ISqlBuilder
    {
        /// <summary>
        /// Maps a node's exact runtime type to the handler that rewrites its field keys.
        /// SetExprWithRealName looks it up with GetType(), so subclasses of these node types are
        /// not matched, and node types without an entry are left as written.
        /// </summary>
        private Dictionary<Type, Action<SqlExpr>> _dictSQLTransActions;

        #region 保护 属性

        /// <summary>
        /// Supplies CurrentOrganizationInfo, the use-org fallback for org select items when
        /// BDUseOrgId is 0.
        /// </summary>
        protected Context Context
        {
            get;
            set;
        }

        /// <summary>
        /// Source of select fields and entity tables; AddSelectField registers newly built
        /// reference and org fields here.
        /// </summary>
        protected QueryInfo QueryInfo
        {
            get;
            set;
        }

        /// <summary>
        /// Entity tables written into the FROM clause. They start as the tables of the selected
        /// fields and grow whenever GetRealName resolves a field on a table not yet listed;
        /// BuildSQLFROM sorts them by Seq.
        /// </summary>
        protected List<EntityTable> SelectTables
        {
            get;
            set;
        }

        /// <summary>
        /// Source tables that JoinTable joined because a split or sub-entity table needed them;
        /// created on the first JoinTable call and checked so each source is joined once.
        /// </summary>
        protected List<EntityTable> NotInSelectTables
        {
            get;
            set;
        }

        /// <summary>
        /// Keys of every field the query touches: the selected keys plus every key resolved in
        /// filters, order-by or extra joins. BuildBaseFieldSQLFROM emits base-data joins only for
        /// complex fields listed here.
        /// </summary>
        protected List<string> UsedFieldKeys
        {
            get;
            private set;
        }

        /// <summary>
        /// 选择的字段逻辑名集
        /// </summary>
        protected List<string> SelectFieldKeys
        {
            get;
            set;
        }

        /// <summary>
        /// Backed by the static _CacheTable, so every builder instance sees the same dictionary.
        /// </summary>
        protected Dictionary<string, string> CacheTable
        {
            get
            {
                return DynamicSqlBuilder._CacheTable;
            }
            private set
            {
                value = DynamicSqlBuilder._CacheTable;
            }
        }

        /// <summary>
        /// 取得数据表的<实体标识=>表别名>字典，内部除了主表外其他表是懒加载的
        /// </summary>
        protected Dictionary<string, string> DicTableAlias
        {
            // Rebuilt on every read, selected tables first, then tables pulled in by JoinTable;
            // keys are physical TableName values, and when two entries share one the first alias
            // wins, e.g. two tables both on T1 with aliases A and B give {T1: A}.
            get
            {
                var dicAlias = new Dictionary<string, string>();
                if (SelectTables != null)
                {
                    foreach (var et in SelectTables)
                    {
                        if (!dicAlias.Keys.Contains(et.TableName))
                                dicAlias.Add(et.TableName, et.TableNameAs);
                    }
                }
                if (NotInSelectTables != null)
                {
                    foreach (var et in NotInSelectTables)
                    {
                        if (!dicAlias.Keys.Contains(et.TableName))
                                dicAlias.Add(et.TableName, et.TableNameAs);
                    }
                }
                return dicAlias;
            }
        }

        /// <summary>
        /// 关联分录跟踪查询是否包含单据头
        /// </summary>
        protected bool IsTrackQueryAndContainBillHeader { get; set; }

        /// <summary>
        ///  没有缓存BusinessInfo的BD字段，一个生成BDSql from语句时BD字段最大允许加载个数
        /// </summary>
        protected int BuildBDSqlFromLimit { get; set; }

        #endregion

        #region 公开 属性

        /// <summary>
        /// Set by BuildSQLFROM; when it is null or blank BuildSqlForQuery returns an empty string.
        /// </summary>
        public string SQLFrom
        {
            get;
            protected set;
        }

        /// <summary>
        /// Comma-separated select expressions from BuildSQLSelect, one per known selected key.
        /// </summary>
        public string SQLSelect
        {
            get;
            protected set;
        }

        /// <summary>
        /// The bare FieldName of each emitted select field, in the same order as SQLSelect.
        /// </summary>
        public string SQLFields
        {
            get;
            protected set;
        }

        /// <summary>
        /// Qualified key column of the anchor table in FROM, its entry key preferred. Set by
        /// BuildSQLFROM; BuildIssueOrgFiterString returns an empty filter while it is empty.
        /// </summary>
        public string pkFullname
        {
            get;
            set;
        }

        //分录皆带排序和表身查询中使用
        public string EntryPkFullName { get; private set; }

        /// <summary>
        /// Opens the WHERE clause as written, without the parentheses the later conditions get.
        /// </summary>
        public string WhereConditionString
        {
            get;
            set;
        }

        /// <summary>
        /// User filter with field keys already replaced by column names; appended in parentheses.
        /// </summary>
        public string FilterClauseString
        {
            get;
            set;
        }

        /// <summary>
        /// Resolved entry summary filter; BuildSqlForQuery does not append it.
        /// </summary>
        public string EntrySummaryClauseString
        {
            get;
            set;
        }

        public string HeadSummaryFilterClauseString
        {
            get;
            set;
        }

        /// <summary>
        /// Computed fields; in the parameter constructor the keys in each expression's RelyOnFields
        /// join the field lookup so their tables get selected.
        /// </summary>
        public Dictionary<string, FieldExpression> FieldExpressions
        {
            get;
            set;
        }

        /// <summary>
        /// Appended as its own parenthesised AND condition after the user filter; the constructors
        /// do not set it.
        /// </summary>
        public string DynamicFilterPermissionString
        {
            get;
            set;
        }

        /// <summary>
        /// Set by SetDataRuleRealExpress, either a resolved expression or a subquery from
        /// DataRuleSqlBuilder.
        /// </summary>
        public string DataRuleFilterString
        {
            get;
            set;
        }

        public bool DataRuleIsUseOrgFilter
        {
            get;
            set;
        }

        public string OrderByClauseString
        {
            get;
            set;
        }

        /// <summary>
        /// When non-zero, GetIsolationOrgList uses only this org and ignores IsolationOrgList.
        /// </summary>
        public long IsolationOrgId
        {
            get;
            set;
        }

        public List<long> IsolationOrgList
        {
            get;
            set;
        }

        /// <summary>
        /// Use-org put on org select items; 0 falls back to the context's current organization.
        /// </summary>
        public long BDUseOrgId
        {
            get;
            set;
        }

        /// <summary>
        /// Extra tables joined on a source field key. JoinFirst entries follow the entity table of
        /// that field, others go at the end of FROM, and NotExists entries become NOT EXISTS
        /// conditions instead of joins.
        /// </summary>
        public List<ExtJoinTableDescription> ExtJoinTables
        {
            get;
            set;
        }

        /// <summary>
        /// Parameters that go with the generated SQL: caller params, then data-rule params (see
        /// InitSqlParams), plus table-valued org-id params added by the org filter builders.
        /// </summary>
        public List<SqlParam> SqlParams
        {
            get { return _sqlParams; }
            set { _sqlParams = value; }
        }

        public List<SqlParam> SqlParams4DataRule
        {
            get { return _sqlParams4DataRule; }
            set { _sqlParams4DataRule = value; }
        }

        public int SQLType
        {
            get;
            set;
        }

        /// <summary>
        /// Cap on how many expression nodes SetExprWithRealName may visit per expression, with a
        /// margin of 50 on top.
        /// </summary>
        protected int ExpParselimit
        {
            get
            {
                return _expParselimit;
            }

            set
            {
                // Values below the configured limit are raised to it, so the effective limit is
                // never below KDConfiguration.Current.ExpParseLimit; e.g. configured 800: setting
                // 500 gives 800, setting 1200 gives 1200.
                if (value < KDConfiguration.Current.ExpParseLimit)
                {
                    this._expParselimit = KDConfiguration.Current.ExpParseLimit;
                }
                else
                {
                    this._expParselimit = value;
                }
            }
        }
        /// <summary>
        /// When true and no org condition could be built, BuildIsolationOrgFilter may return "1=0"
        /// instead of an empty filter.
        /// </summary>
        public bool IsIsolationOrg
        {
            get;
            set;
        }

        public MustSelectedField MustSelectedField
        {
            get;
            set;
        }
        /// <summary>
        /// Passed to base-data fields when reference select fields are built; the base constructor
        /// sets it to true.
        /// </summary>
        public bool MergeTableAliases { get; set; } //合并重复的连接来优化SQL。
        #endregion

        /// <summary>
        /// Registers the seven node handlers; the base constructor runs it, so the table is ready
        /// before any GetRealExpress call.
        /// </summary>
        private void IntiTransActions()
        {
            _dictSQLTransActions = new Dictionary<Type, Action<SqlExpr>>();
            _dictSQLTransActions.Add(typeof(SqlBinaryOpExpr), TransBinaryOpExpr);
            _dictSQLTransActions.Add(typeof(SqlBetweenExpr), TransBetweenExpr);
            _dictSQLTransActions.Add(typeof(SqlMethodInvokeExpr), TransMethodInvokeExpr);
            _dictSQLTransActions.Add(typeof(SqlInListExpr), TransInListExpr);
            _dictSQLTransActions.Add(typeof(SqlInSubQueryExpr), TransInSubQueryExpr);
            _dictSQLTransActions.Add(typeof(SqlExistsExpr), TransExistsExpr);
            _dictSQLTransActions.Add(typeof(SqlIdentifierExpr), TransIdentifierExpr);
        }
        #region 私有 属性
        /// <summary>
        /// Data-rule parameters; InitSqlParams appends them after the caller's parameters.
        /// </summary>
        private List<SqlParam> _sqlParams4DataRule = new List<SqlParam>();
        /// <summary>
        /// Caller's extra-join list; InitJoinTables assigns this same list object to ExtJoinTables.
        /// </summary>
        private List<ExtJoinTableDescription> _originalExtJoinTables = new List<ExtJoinTableDescription>();
        private List<SqlParam> _originalSqlParams = new List<SqlParam>();
        /// <summary>
        /// Starting value that GetFinalExpParseLimit compares with the configured limit in the base
        /// constructor.
        /// </summary>
        private int _expParselimit = 500;

        #endregion


        /// <summary>
        /// Setup shared by the other constructors; SelectFieldKeys and SelectTables stay null here
        /// and are filled by them.
        /// </summary>
        public DynamicSqlBuilder(Context context, QueryInfo queryInfo)
        {
            MergeTableAliases = true;
            ExtJoinTables = new List<ExtJoinTableDescription>();
            SqlParams = new List<SqlParam>();
            // _expParselimit still holds 500 here, so the limit becomes the larger of 500 and the
            // configured value.
            ExpParselimit = GetFinalExpParseLimit();
            IntiTransActions();
            this.Context = context;
            this.QueryInfo = new QueryInfo(queryInfo);
            UsedFieldKeys = new List<string>();
        }

        private int GetFinalExpParseLimit()
        {
            if (ExpParselimit < _ExpParselimitLow && KDConfiguration.Current.ExpParseLimit < _ExpParselimitLow)
            {
                return _ExpParselimitLow;
            }
            return Math.Max(ExpParselimit, KDConfiguration.Current.ExpParseLimit);
        }

        public string VchInfoBookId { get; set; }
        /// <summary>
        /// 替换表
        /// </summary>
        public List<ReplaceEntityTable> ReplaceTables { get; set; }

        /// <summary>
        /// Builds the full query state from a parameter object: selected fields and their tables,
        /// then resolved filter, data-rule, order-by and summary strings, join tables and
        /// parameters. Order matters, because each GetRealExpress or GetRealOrderBy call can extend
        /// SelectTables and UsedFieldKeys.
        /// </summary>
        public DynamicSqlBuilder(Context context, QueryInfo queryInfo, SqlBuilderParameter sqlbuilderparameter)
            : this(context, queryInfo)
        {
            #region 准备SelectField和SelectTables
            BDUseOrgId = sqlbuilderparameter.BDUseOrgId;
            ExpParselimit = GetFinalExpParseLimit();
            //获取需要的查询字段
            this.SelectFieldKeys = sqlbuilderparameter.SelectedFieldKeys;
            // Case-insensitive lookup of the selected keys, used only to choose select fields and
            // tables; SelectedFieldKeys must not be null.
            Dictionary<string, string> dctSelectFieldKeys = SelectFieldKeys.Distinct().ToDictionary(p => p, StringComparer.InvariantCultureIgnoreCase);
            FieldExpressions = sqlbuilderparameter.FieldExpressions;

            // Fields that computed expressions depend on join the lookup, so their tables are
            // selected; they are not added to SelectFieldKeys, so they are not written into the
            // select list.
            if (FieldExpressions != null)
            {
                foreach (var exp in FieldExpressions.Values)
                {
                    if (exp.RelyOnFields != null)
                    {
                        foreach (var relyOnField in exp.RelyOnFields)
                        {
                            if (!dctSelectFieldKeys.ContainsKey(relyOnField.FieldKey))
                            {
                                dctSelectFieldKeys[relyOnField.FieldKey] = relyOnField.FieldKey;
                            }
                        }
                    }
                }
            }

            //避免影响非多条件过滤的查询，尽量缩小影响面
            AnalyseSummaryFieldList(sqlbuilderparameter.EntrySummaryFilterClause);
            if (SummaryFieldList != null && SummaryFieldList.Count > 0)
            {
                // SelectFieldKeys is the caller's SelectedFieldKeys list itself, so these keys are
                // added to that list as well.
                this.SelectFieldKeys.AddRange(SummaryFieldList);
            }
            // Only keys that QueryInfo knows as select fields survive; the rest are ignored here.
            List<SelectField> selectFieldList = this.QueryInfo.SelectFields.Where(p => dctSelectFieldKeys.ContainsKey(p.Key)).ToList();

            // Keeps QueryInfo.EntityTables order and matches by reference: a table is selected
            // only if a chosen select field points to that same object.
            this.SelectTables = this.QueryInfo.EntityTables.Where(p => selectFieldList.FirstOrDefault(o => ReferenceEquals(o.EntityTable, p)) != null).ToList();
            #endregion

            UsedFieldKeys = new List<string>();
            // Must run after table selection and before filter resolution, which appends more
            // keys.
            AddSelectFieldsToUsedFields();

            // Resets the node counter and records the text that a too-long error will quote,
            // before the filter is parsed.
            PrepareModulVar(sqlbuilderparameter.FilterClauseWihtKey);
            FilterClauseString = GetRealExpress(sqlbuilderparameter.FilterClauseWihtKey);
            // Resets the counter again so the data rule gets its own node budget when
            // SetDataRuleRealExpress resolves it.
            PrepareModulVar(sqlbuilderparameter.DataRuleFilterString);
            VchInfoBookId = sqlbuilderparameter.VchInfoBookId;
            ReplaceTables = sqlbuilderparameter.ReplaceTables;
            SetDataRuleRealExpress(sqlbuilderparameter);

            // Order-by is resolved after the filters; each term's key goes through GetRealName and
            // can add tables too.
            OrderByClauseString = GetRealOrderBy(sqlbuilderparameter.OrderByClauseWihtKey);

            IsolationOrgId = sqlbuilderparameter.IsolationOrgId;
            IsolationOrgList = sqlbuilderparameter.IsolationOrgList;
            IsIsolationOrg = sqlbuilderparameter.IsIsolationOrg;

            // The three lists are stored as given; InitJoinTables and InitSqlParams then copy them
            // into the public properties.
            _originalExtJoinTables = sqlbuilderparameter.ExtJoinTables;
            _originalSqlParams = sqlbuilderparameter.SqlParams;
            _sqlParams4DataRule = sqlbuilderparameter.SqlParams4DataRule;
            InitJoinTables();
            // Must follow the assignments above; SqlParams becomes caller params followed by
            // data-rule params.
            InitSqlParams();
            SQLType = 0;

            OriginalEntrySummaryFilter = sqlbuilderparameter.EntrySummaryFilterClause;
            // The counter is not reset for the two summary filters, so their nodes count on top of
            // those of the data rule.
            EntrySummaryClauseString = GetRealExpress(sqlbuilderparameter.EntrySummaryFilterClause);
            HeadSummaryFilterClauseString = GetRealExpress(sqlbuilderparameter.HeadSummaryFilterClause);


            // Track-query handling runs only when SqlOption has this key; otherwise
            // SelectEntityTables and the early resolution of extra-join keys are not used.
            if (sqlbuilderparameter.SqlOption != null && sqlbuilderparameter.SqlOption.ContainsKey("IsTrackQueryAndContainBillHeader"))
            {
                IsTrackQueryAndContainBillHeader = ObjectUtils.Object2Bool(sqlbuilderparameter.SqlOption["IsTrackQueryAndContainBillHeader"], false);
                // With the header included, the caller's table list replaces the derived one only
                // if it is longer; e.g. derived 2, passed 3 replaces, passed 2 keeps.
                if (IsTrackQueryAndContainBillHeader && sqlbuilderparameter.SelectEntityTables != null && sqlbuilderparameter.SelectEntityTables.Count > SelectTables.Count)
                {//关联分录跟踪查询是否包含单据头
                    SelectTables = sqlbuilderparameter.SelectEntityTables;
                }
                else if (!IsTrackQueryAndContainBillHeader)
                {
                    // Without the header, the caller's tables are merged in without duplicates.
                    AddItemsNotInSelectEntityTablesByListType(sqlbuilderparameter);
                }

                // Resolving each source key now registers its field and adds its table to
                // SelectTables before FROM is built.
                if (ExtJoinTables != null && ExtJoinTables.Count > 0)
                {
                    foreach (var extJoinTable in ExtJoinTables)
                    {
                        GetRealName(extJoinTable.ScourceKey);
                    }
                }
            }
        }

        /// <summary>
        /// Appends each table from SelectEntityTables whose Key is not yet in SelectTables,
        /// compared case-insensitively. The scan over SelectTables only moves j forward and puts
        /// every key it passes into the set, so earlier matches are found in the set. E.g. existing
        /// [A,B,C], incoming [C,B]: C scans A, B, C and matches; B is then found in the set;
        /// nothing is added. Incoming D finds neither and is appended.
        /// </summary>
        private void AddItemsNotInSelectEntityTablesByListType(SqlBuilderParameter sqlbuilderparameter)
        {
            if (sqlbuilderparameter.SelectEntityTables == null || sqlbuilderparameter.SelectEntityTables.Count < 1)
            {
                return;
            }
            if (this.SelectTables == null)
            {
                this.SelectTables = new List<EntityTable>();
            }
            var set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int j = 0;
            foreach (var table in sqlbuilderparameter.SelectEntityTables)
            {
                bool find = set.Contains(table.Key);
                if (!find)
                {
                    while (j < this.SelectTables.Count)
                    {
                        var e = this.SelectTables[j];
                        set.Add(e.Key);
                        if (e.Key.EqualsIgnoreCase(table.Key))
                        {
                            find = true;
                            j++;
                            break;
                        }
                        j++;
                    }
                }
                if (!find)
                {
                    set.Add(table.Key);
                    this.SelectTables.Add(table);
                }
            }
            set.Clear();
        }

        /// <summary>
        /// Stays null until a summary filter yields at least one field key.
        /// </summary>
        protected List<string> SummaryFieldList { get; set; }
        protected string OriginalEntrySummaryFilter { get; set; }
        /// <summary>
        /// Extracts field keys from a where-style filter with RegexUtil.GetSqlWhereFieldList and
        /// appends them; repeated calls accumulate and nothing is de-duplicated.
        /// </summary>
        protected void AnalyseSummaryFieldList(string filter)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter)) return;
            var list = RegexUtil.GetSqlWhereFieldList(filter);
            if (list == null || list.Count == 0) return;
            if (SummaryFieldList == null) SummaryFieldList = new List<string>();
            SummaryFieldList.AddRange(list);
        }

        /// <summary>
        /// Picks one of three ways to build DataRuleFilterString. With no data rule and no
        /// base-data rule filter, it is the data-rule text resolved as is. With detail data rules
        /// for the list, or an enabled detail base-data rule, DataRuleSqlBuilder builds a subquery
        /// over the current SelectTables. Otherwise the resolved data rule is combined with the
        /// base-data rule filter through StringUtils.JoinFilterString.
        /// </summary>
        protected virtual void SetDataRuleRealExpress(SqlBuilderParameter sqlbuilderparameter)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sqlbuilderparameter.DataRuleFilterString) && (sqlbuilderparameter.BaseDataRuleFilterObject == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(sqlbuilderparameter.BaseDataRuleFilterObject.Filter)))
            {
                DataRuleFilterString = GetRealExpress(sqlbuilderparameter.DataRuleFilterString);
            }
            else
            {
                // DataRuleIsUseOrgFilter is only copied when some rule is present.
                DataRuleIsUseOrgFilter = sqlbuilderparameter.DataRuleIsUseOrgFilter;
                if (sqlbuilderparameter.IsEnabledDetialDRForList || (sqlbuilderparameter.BaseDataRuleFilterObject != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(sqlbuilderparameter.BaseDataRuleFilterObject.Filter) && sqlbuilderparameter.BaseDataRuleFilterObject.IsEnabledDetialBaseDataRule))
                {
                    SqlBuilderParameter newSqlbuilderparameter = new SqlBuilderParameter();
                    newSqlbuilderparameter.SelectedFieldKeys = new List<string>();
                    // The nested builder selects only the form's primary key, so its subquery
                    // yields the key values to filter on.
                    newSqlbuilderparameter.SelectedFieldKeys.Add(QueryInfo.Businessinfo.GetForm().PkFieldName);
                    newSqlbuilderparameter.DataRuleFilterString = sqlbuilderparameter.DataRuleFilterString;
                    newSqlbuilderparameter.IsEnabledDetialDRForList = sqlbuilderparameter.IsEnabledDetialDRForList;
                    newSqlbuilderparameter.BaseDataRuleFilterObject = sqlbuilderparameter.BaseDataRuleFilterObject;
                    //由于在PermissionService.ConvertDataRule3Type中已经将过滤字符串放到了 sqlbuilderparameter.BaseDataRuleFilterObject.Filter中且做了多组织维度的处理，所以这里不需要再初始化集团方案中的那一部分了(设置多组织相关的FilterString和DataRuleIsUseOrgFilter属性)

                    DataRuleSqlBuilder builder = new DataRuleSqlBuilder(this.Context,
                        this.QueryInfo, newSqlbuilderparameter, SelectTables);
                    string ruleFilterString = builder.BuildSubSqlForQuery();
                    DataRuleFilterString = ruleFilterString;
                }
                else
                {
                    string dataRuleStr = sqlbuilderparameter.DataRuleFilterString;

                    dataRuleStr = GetRealExpress(dataRuleStr);
                    if (sqlbuilderparameter.BaseDataRuleFilterObject != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(sqlbuilderparameter.BaseDataRuleFilterObject.Filter))
                    {
                        // The base-data rule filter is appended as given, without key resolution.
                        dataRuleStr = StringUtils.JoinFilterString(dataRuleStr, sqlbuilderparameter.BaseDataRuleFilterObject.Filter);
                    }
                    DataRuleFilterString = dataRuleStr;
                }
            }
        }

        /// <summary>
        /// ExtJoinTables becomes the very list the caller passed, which may be null.
        /// </summary>
        protected void InitJoinTables()
        {
            ExtJoinTables = _originalExtJoinTables;
        }

        /// <summary>
        /// Rebuilds SqlParams in place: clears it, then adds caller params followed by data-rule
        /// params; either source may be null. Any org-id parameter added earlier by the filter
        /// builders is cleared too.
        /// </summary>
        protected void InitSqlParams()
        {
            SqlParams.Clear();
            if (_originalSqlParams != null)
            {
                foreach (var param in _originalSqlParams)
                {
                    SqlParams.Add(param);
                }
            }

            if (_sqlParams4DataRule != null)
            {
                foreach (var param in _sqlParams4DataRule)
                {
                    SqlParams.Add(param);
                }
            }
        }

        /// <summary>
        /// Resets the node counter read by SetExprWithRealName and stores the text
        /// ThrowLongExpException quotes; null or whitespace input stores an empty string.
        /// </summary>
        private void PrepareModulVar(string str)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(str))
            {
                count = 0;
                this.str = str;
            }
            else
            {
                count = 0;
                this.str = "";
            }
        }
        /// <summary>
        /// 不支持引用基础资料字段名称排序
        /// </summary>
        /// <param name="filterCondition"></param>
        /// <param name="orderByCondition"></param>
        /// <param name="selectedFields"></param>
        public DynamicSqlBuilder(Context context, QueryInfo queryInfo, string filterCondition, string orderByCondition, List<SelectorItemInfo> selectedFields)
            : this(context, queryInfo)
        {
            #region 准备SelectField和SelectTables
            ExpParselimit = GetFinalExpParseLimit();
            //获取需要的查询字段
            this.SelectFieldKeys = selectedFields.Select(p => p.Key).Distinct().ToList();
            var dctSelectFieldKeys = SelectFieldKeys.ToDictionary(p => p, StringComparer.InvariantCultureIgnoreCase);
            List<SelectField> selectFieldList = this.QueryInfo.SelectFields.Where(p => dctSelectFieldKeys.ContainsKey(p.Key)).ToList();
            // Same table derivation as the parameter constructor: tables matched by reference to
            // the chosen select fields.
            this.SelectTables = this.QueryInfo.EntityTables.Where(p => selectFieldList.FirstOrDefault(o => ReferenceEquals(o.EntityTable, p)) != null).ToList();
            #endregion

            UsedFieldKeys = new List<string>();
            AddSelectFieldsToUsedFields();

            PrepareModulVar(filterCondition);
            FilterClauseString = GetRealExpress(filterCondition);

            OrderByClauseString = GetRealOrderBy(orderByCondition);

            // With isolation on, an empty org condition may become "1=0" in
            // BuildIsolationOrgFilter.
            IsIsolationOrg = true;
        }

        /// <summary>
        /// Seeds UsedFieldKeys with every selected key, duplicates included; overridable.
        /// </summary>
        protected virtual void AddSelectFieldsToUsedFields()
        {
            UsedFieldKeys.AddRange(SelectFieldKeys);
        }

        /// <summary>
        /// Emits one select expression per distinct selected key that QueryInfo knows, in
        /// first-seen order; unknown keys are skipped. The trailing comma is trimmed only when
        /// something was appended, so with no known keys both strings are empty and
        /// BuildSqlForQuery returns empty. Keys added by filters live in UsedFieldKeys, not
        /// SelectFieldKeys, so they are not selected.
        /// </summary>
        protected virtual void BuildSQLSelect()
        {
            StringBuilder sbSelect = new StringBuilder();
            StringBuilder sbFields = new StringBuilder();
            foreach (string key in SelectFieldKeys.Distinct())
            {
                SelectField selectField = this.QueryInfo.GetSelectField(key);
                if (selectField != null)
                {
                    sbSelect.Append(selectField.GetSelectFieldName()).Append(",");
                    sbFields.Append(selectField.FieldName).Append(",");
                }
            }
            if (sbSelect.Length > 0)
            {
                sbSelect.Remove(sbSelect.Length - 1, 1);
                sbFields.Remove(sbFields.Length - 1, 1);
            }
            this.SQLSelect = sbSelect.ToString();
            this.SQLFields = sbFields.ToString();
        }

        protected virtual void AddFieldToSelected(SelectField selectField) { }

        /// <summary>
        /// Maps a physical table name to its replacement, matched case-insensitively with the first
        /// match winning; no list, no match or a blank replacement keeps the name. Only the table
        /// name changes and the alias stays, so column references still match.
        /// </summary>
        private string GetReplaceTableName(string tableName)
        {
            if (ReplaceTables == null || ReplaceTables.Count == 0)
            {
                return tableName;
            }

            var replaceTable = ReplaceTables.FirstOrDefault(s => s.OriginalTable.EqualsIgnoreCase(tableName));
            if (replaceTable == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(replaceTable.ReplaceTable))
            {
                return tableName;
            }
            return replaceTable.ReplaceTable;
        }

        /// <summary>
        /// Builds FROM: the lowest-Seq table is the anchor and every other selected table joins to
        /// that anchor, not to its neighbour. JoinFirst extra joins follow the table they hang off,
        /// then come base-data joins, then the remaining extra joins. Sets pkFullname, _pkname and
        /// EntryPkFullName, which the org and issue filters read later.
        /// </summary>
        protected virtual void BuildSQLFROM()
        {
            StringBuilder sbFrom = new StringBuilder();
            int count = SelectTables.Count;
            // With no tables it returns before assigning SQLFrom.
            if (count == 0)
                return;
            // The anchor is the table with the smallest Seq; OrderBy is stable, so ties keep list
            // order.
            var orderedTableList = SelectTables.OrderBy(p => p.Seq).ToList();
            EntityTable table = orderedTableList[0];
            sbFrom.Append(GetReplaceTableName(table.TableName)).Append(" ").Append(table.TableNameAs);

            EntityTable pTable = table;
            // An entry-level key wins when the anchor has one; with EntryPkFullFieldName blank it
            // falls back to PkFullFieldName.
            this.pkFullname = string.IsNullOrWhiteSpace(table.EntryPkFullFieldName) ? table.PkFullFieldName : table.EntryPkFullFieldName;
            _pkname = string.IsNullOrWhiteSpace(table.EntryPkFieldName) ? table.PkFieldName : table.EntryPkFieldName;
            //主表join
            BuildExtJoinSQLFROM(sbFrom, true, table);

            this.EntryPkFullName = string.Empty;
            for (int i = 1; i < count; i++)
            {
                table = orderedTableList[i];
                // When several entry tables are joined, the last one's entry key is kept.
                if (table.EntityType == Kingdee.BOS.Core.Metadata.EntityElement.Entity.ENTRY_TYPE)
                {
                    this.EntryPkFullName = (table as EntityTable).EntryPkFullFieldName;
                }
                JoinTable(sbFrom, table, pTable);
                BuildExtJoinSQLFROM(sbFrom, true, table);
            }

            // Base-data joins come after every entity-table join, so they can refer to any alias
            // already in FROM.
            BuildBaseFieldSQLFROM(sbFrom);

            //无需指定的join
            BuildExtJoinSQLFROM(sbFrom, false, null);

            SQLFrom = sbFrom.ToString();
        }

        /// <summary>
        /// Appends extra joins in one of two passes. With bJoinFirst, only JoinFirst entries whose
        /// source key maps to a select field on this exact entity table (reference match) are
        /// written; without it, only entries that are not JoinFirst. NotExists entries are skipped
        /// in both passes and handled by BuildExtExistsSQLWHERE. InnerJoin writes INNER JOIN, every
        /// other option LEFT JOIN, and ON compares the joined FieldName with the resolved source
        /// column.
        /// </summary>
        private void BuildExtJoinSQLFROM(StringBuilder sbFrom, bool bJoinFirst, EntityTable entityTable)
        {
            if (ExtJoinTables == null)
            {
                return;
            }

            foreach (var joinTable in ExtJoinTables)
            {
                if (joinTable.JoinOption == QueryBuilderParemeter.JoinOption.NotExists)
                {
                    continue;
                }
                if (bJoinFirst)
                {
                    SelectField sf = this.QueryInfo.GetSelectField(joinTable.ScourceKey);
                    if ((joinTable.JoinFirst && sf!=null) && object.ReferenceEquals(sf.EntityTable, entityTable))
                    {
                        sbFrom.Append(joinTable.JoinOption == QueryBuilderParemeter.JoinOption.InnerJoin ? " INNER JOIN " : " LEFT JOIN ");
                        sbFrom.Append(GetReplaceTableName(joinTable.TableName)).Append(" ");
                        sbFrom.Append(joinTable.TableNameAs).Append(" ");
                        sbFrom.Append(" ON ").Append("(");
                        sbFrom.Append(joinTable.TableNameAs).Append(".");
                        sbFrom.Append(joinTable.FieldName).Append("=");
                        sbFrom.Append(GetRealName(joinTable.ScourceKey)).Append(")");
                    }
                }
                else if (!joinTable.JoinFirst)
                {
                    sbFrom.Append(joinTable.JoinOption == QueryBuilderParemeter.JoinOption.InnerJoin ? " INNER JOIN " : " LEFT JOIN ");
                    sbFrom.Append(joinTable.TableName).Append(" ");
                    sbFrom.Append(joinTable.TableNameAs).Append(" ");
                    sbFrom.Append(" ON ").Append("(");
                    sbFrom.Append(joinTable.TableNameAs).Append(".");
                    sbFrom.Append(joinTable.FieldName).Append("=");
                    sbFrom.Append(GetRealName(joinTable.ScourceKey)).Append(")");
                }
            }
        }

        /// <summary>
        /// 根据已经判定需要加载的字段来生成其需要的SQL fromm 语句，而BD字段目前其加载的数据量并无个数限制。
        /// </summary>
        /// <param name="sbFrom"></param>
        protected virtual void BuildBaseFieldSQLFROM(StringBuilder sbFrom)
        {
            var selectTableKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            var usedFldKeys = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in this.SelectTables)
            {
                selectTableKeys.Add(item.Key);
            }
            foreach (var item in this.UsedFieldKeys)
            {
                usedFldKeys.Add(item);
            }
            var query = from p in this.QueryInfo.SelectFields
                        where (p is SelectComplexField) && selectTableKeys.Contains(p.EntityTable.Key) && usedFldKeys.Contains(p.Key)
                        select (SelectComplexField)p;
            List<string> lstTemp = new List<string>();
            foreach (SelectComplexField field in query)
            {
                sbFrom.Append(field.GetSQLFrom(this.Context, lstTemp));
                if (BuildBDSqlFromLimit > 0 && lstTemp.Count > BuildBDSqlFromLimit || lstTemp.Count > 1000)
                {
                    throw new KDException("QueryJoinLimit", ResManager.LoadKDString("为了保障您的业务顺畅，系统对查询接口进行了限流。当前查询生成的关联表数量超过最大限制，请减少查询字段数量。", "002024000008667", SubSystemType.BOS));
                }
            }
        }

        /// <summary>
        /// Appends one join for table (LEFT JOIN unless GetJoinString is overridden) with its ON
        /// clause. Split and sub-entity tables join on their source table's entry key, first
        /// joining that source recursively when it is neither selected nor already pulled in. A
        /// VchInfoEntityTable with VchInfoBookId set joins on preTable's key and may add a book
        /// condition. Every other table joins preTable's key to its own key.
        /// </summary>
        protected void JoinTable(StringBuilder sbFrom, EntityTable table, EntityTable preTable)
        {
            if (NotInSelectTables == null)
            {
                NotInSelectTables = new List<EntityTable>();
            }
            if (table is SplitEntityTable)
            {
                var splitTable = (SplitEntityTable)table;
                var srcTable = splitTable.EntityTable;
                // Checks both lists so a source is joined once, whether it was selected or pulled
                // in by an earlier call.
                if (!SelectTables.Contains(srcTable) && !NotInSelectTables.Contains(srcTable))
                {
                    NotInSelectTables.Add(srcTable);
                    // The source is joined before this table so the ON clause below can refer to
                    // its alias.
                    JoinTable(sbFrom, srcTable, preTable);
                }
                sbFrom.AppendLine(string.Format(" {0} {1} {2} ",
                    GetJoinString(table.TableName),
                    GetReplaceTableName(table.TableName),
                    table.TableNameAs));
                sbFrom.Append(" ").Append(" ON ");
                // Split tables pair on entry keys: the source's entry key equals the split table's
                // entry key.
                sbFrom.Append(string.Format(" ({0} = {1} ) ", srcTable.EntryPkFullFieldName, splitTable.EntryPkFullFieldName));

            }
            else if (table is SubEntityTable)
            {
                var subEntityTable = (SubEntityTable)table;
                var srcTable = subEntityTable.EntityTable;
                if (!SelectTables.Contains(srcTable) && !NotInSelectTables.Contains(srcTable))
                {
                    NotInSelectTables.Add(srcTable);
                    JoinTable(sbFrom, srcTable, preTable);
                }
                sbFrom.AppendLine(string.Format(" {0} {1} {2} ",
                    GetJoinString(table.TableName),
                    GetReplaceTableName(table.TableName),
                    table.TableNameAs));
                sbFrom.Append(" ").Append(" ON ");
                // Sub-entity tables pair the source's entry key with the sub-table's own key.
                sbFrom.Append(string.Format(" ({0} = {1} ) ", srcTable.EntryPkFullFieldName, subEntityTable.PkFullFieldName));
            }
            else if (table is VchInfoEntityTable && !string.IsNullOrWhiteSpace(VchInfoBookId))
            {
                var vchTable = (VchInfoEntityTable)table;
                var bookField = GetVchInfoBookField(vchTable);
                var filter = string.Empty;
                long bookId;
                // The book id is written inline only after long.TryParse succeeds, so the
                // condition holds a plain number; e.g. "1001" adds AND <alias>.<book column>=
                // 1001, while a non-numeric id adds nothing.
                if (bookField != null && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(bookField.FieldName) && long.TryParse(VchInfoBookId, out bookId))
                {
                    filter = string.Format(" AND {0}.{1}= {2}", vchTable.TableNameAs, bookField.FieldName, bookId);
                }
                sbFrom.AppendLine(string.Format(" {0} {1} {2} ",
                    GetJoinString(table.TableName),
                    GetReplaceTableName(table.TableName),
                    table.TableNameAs));
                sbFrom.Append(" ").Append(" ON ");
                sbFrom.Append(string.Format(" ({0} = {1} {2}) ", preTable.PkFullFieldName, table.PkFullFieldName, filter));
            }
            else
            {
                sbFrom.AppendLine(string.Format(" {0} {1} {2} ",
                    GetJoinString(table.TableName),
                    GetReplaceTableName(table.TableName),
                    table.TableNameAs));
                sbFrom.Append(" ").Append(" ON ");
                sbFrom.Append(string.Format(" ({0} = {1} ) ", preTable.PkFullFieldName, table.PkFullFieldName));
            }
        }

        /// <summary>
        /// Returns the first base-data field on the table's entity whose lookup form id is
        /// BD_AccountBook, case-insensitive, or null when there is none or no entity.
        /// </summary>
        private BaseDataField GetVchInfoBookField(VchInfoEntityTable table)
        {
            if (table == null || table.Entity == null)
            {
                return null;
            }
            var bookField = (from p in table.Entity.Fields
                             let relyField = p as BaseDataField
                             where relyField != null && relyField.LookUpObject.FormId.EqualsIgnoreCase("BD_AccountBook")
                             select relyField).FirstOrDefault();

            return (BaseDataField)bookField;
        }


        /// <summary>
        /// Turns each NotExists extra join into NOT EXISTS (SELECT 1 FROM table alias WHERE
        /// alias.field = resolved source column) and joins them with AND; returns empty when there
        /// are none or ExtJoinTables is null. BuildSqlForQuery does not append it.
        /// </summary>
        protected string BuildExtExistsSQLWHERE()
        {
            List<string> listJoin = new List<string>();
            if (ExtJoinTables == null)
            {
                return string.Empty;
            }

            foreach (var joinTable in ExtJoinTables)
            {
                if (joinTable.JoinOption != QueryBuilderParemeter.JoinOption.NotExists)
                {
                    continue;
                }
                StringBuilder join = new StringBuilder();

                join.Append(" NOT EXISTS ");
                join.Append("(");


                join.Append(" SELECT ").Append(" ").Append("1").Append(" ").Append(" FROM ").Append(" ");
                join.Append(joinTable.TableName).Append(" ");
                join.Append(joinTable.TableNameAs).Append(" ");
                join.Append(" WHERE ").Append(" ");
                join.Append(joinTable.TableNameAs).Append(".");
                join.Append(joinTable.FieldName).Append("=");
                join.Append(GetRealName(joinTable.ScourceKey)).Append(")");

                listJoin.Add(join.ToString());
            }

            return string.Join(" AND ", listJoin);
        }


        /// <summary>
        /// Every join written by JoinTable uses this; subclasses can choose per physical table
        /// name.
        /// </summary>
        protected virtual string GetJoinString(string tableName)
        {
            return " LEFT JOIN ";
        }

        /// <summary>
        /// Resolves each comma-separated term by taking its first space-separated token as the key
        /// and replacing that token with GetRealName's result plus a space; direction words stay.
        /// E.g. " FDate DESC" with FDate resolving to X becomes " X  DESC". Terms are rejoined with
        /// commas in their original order.
        /// </summary>
        protected string GetRealOrderBy(string orderby)
        {
            if (StringUtils.IsEmpty(orderby)) return "";
            var lstSelectField = SelectFieldKeys.Select(s => s.ToUpperInvariant()).ToList();
            String[] orderbys = orderby.Split(',');
            StringBuilder content = new StringBuilder();
            int n = 0;
            foreach (string ss in orderbys)
            {
                string sort = StringUtils.GetString(ss.Trim(), 1, " ");
                String s = ss.Replace(sort, GetRealName(sort.Trim()) + " ");
                if (n > 0)
                {
                    content.Append(",");
                }
                content.Append(s);
                n++;
            }
            return content.ToString();
        }

        /// <summary>
        /// Parses the text into an expression tree, rewrites field keys in place via
        /// SetExprWithRealName and prints it back through FormatExpress. Empty input returns "".
        /// Any failure, including parse errors and the too-long exception, is rethrown as a
        /// KDException holding the original text and the inner exception.
        /// </summary>
        protected string GetRealExpress(string strExp)
        {
            try
            {
                if (StringUtils.IsEmpty(strExp)) return "";
                SqlExprParser parse = new SqlExprParser(strExp);
                SqlExpr sqlexp = parse.expr();

                SetExprWithRealName(sqlexp);
                return FormatExpress(sqlexp);
            }
            catch (Exception e)
            {
                throw new KDException("BOS", string.Format("GetRealExpress error. detail message is :\n{0}\nexpression is : \n{1}", e.Message, strExp), e);
            }
        }

        /// <summary>
        /// Always throws, quoting the text stored by the last PrepareModulVar call.
        /// </summary>
        private void ThrowLongExpException(string strExp)
        {
            throw new KDException("??????", string.Format(ResManager.LoadKDString("过滤条件太长，请修改此过滤条件：{0}", "002024030029163", SubSystemType.BOS, new object[] { }), strExp));
        }

        /// <summary>
        /// Overridable printing of the rewritten tree.
        /// </summary>
        protected virtual string FormatExpress(SqlExpr exp)
        {
            return exp.ToStringNotTabFuncFormat();
        }

        /// <summary>
        /// Dispatcher for the tree walk: counts every visited node, throws once the count passes
        /// ExpParselimit + 50, then calls the handler for the node's exact type. E.g. with a limit
        /// of 500 the 551st visit throws. Nodes with no handler, such as literals, end the walk on
        /// that branch.
        /// </summary>
        private void SetExprWithRealName(SqlExpr expr)
        {
            count++;
            if (count > ExpParselimit + 50) ThrowLongExpException(str);
            Action<SqlExpr> action = null;
            this._dictSQLTransActions.TryGetValue(expr.GetType(), out action);
            if (action != null)
            {
                action(expr);
            }
        }

        /// <summary>
        /// A dot node is resolved as one key from its full text, and the result is split at its
        /// dots into new identifier children, e.g. a result T.C gives left T and right C. Other
        /// operators recurse into both sides; in between, an equality of a field key with a string
        /// literal has the literal converted to stored form: encrypted when the field is encrypted,
        /// otherwise passed through the field's CVP provider when it has one.
        /// </summary>
        private void TransBinaryOpExpr(SqlExpr expr)
        {
            var binaryExp = (SqlBinaryOpExpr)expr;
            string name;
            if (binaryExp.Operator == SqlBinaryOperator.Dot)
            {
                // Passing the whole dotted text lets a multi-part key such as a base-data field's
                // property reach AddSelectField.
                name = GetRealName(expr.toString());
                var tableAs = StringUtils.GetString(name, 1, ".");
                var columnName = StringUtils.GetString(name, 2, ".");
                SqlIdentifierExpr identExpr = new SqlIdentifierExpr(tableAs);
                binaryExp.left = identExpr;
                identExpr = new SqlIdentifierExpr(columnName);
                binaryExp.right = identExpr;
            }
            else
            {

                SqlExpr left = ((SqlBinaryOpExpr)expr).left;
                SqlExpr right = ((SqlBinaryOpExpr)expr).right;
                SetExprWithRealName(left);
                // Only identifier-on-the-left equality against an N'...' literal is handled here;
                // getOrgValue supplies the text used to look up the field in Businessinfo.
                if (left is SqlIdentifierExpr && right is SqlNCharExpr && binaryExp.Operator == SqlBinaryOperator.Eqality)
                {
                    string orgValue = ((SqlIdentifierExpr)left).getOrgValue();
                    # region 有加密字段，加解密处理
                    Field field = this.QueryInfo.Businessinfo.GetField(orgValue);
                    if (field != null)
                    {
                        if (field.GetFieldEncrty())
                        {
                            string strWhereValue = ((SqlNCharExpr)right).text;

                            //加解密
                            object rObject = GetEncrptRightValue(field, strWhereValue);

                            // A null or empty encryption result leaves the literal as written.
                            if (!ObjectUtils.IsNullOrEmpty(rObject))
                            {
                                ((SqlNCharExpr)right).text = rObject.ToString();
                            }
                        }
                        else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.CvpProviderId))
                        {
                            string strWhereValue = ((SqlNCharExpr)right).text;

                            string cvpEnValue = GetCvpEnValue(field, strWhereValue);

                            ((SqlNCharExpr)right).text = cvpEnValue.ToString();
                        }
                    }
                    #endregion
                }
                else if (left is SqlIdentifierExpr && right is SqlCharExpr && binaryExp.Operator == SqlBinaryOperator.Eqality)
                {
                    string orgValue = ((SqlIdentifierExpr)left).getOrgValue();
                    # region 有加密字段，加解密处理
                    Field field = this.QueryInfo.Businessinfo.GetField(orgValue);
                    if (field != null)
                    {
                        if (field.GetFieldEncrty())
                        {
                            string strWhereValue = ((SqlCharExpr)right).text;

                            //加解密
                            object rObject = GetEncrptRightValue(field, strWhereValue);

                            if (!ObjectUtils.IsNullOrEmpty(rObject))
                            {
                                ((SqlCharExpr)right).text = rObject.ToString();
                            }
                        }
                        else if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.CvpProviderId))
                        {
                            string strWhereValue = ((SqlCharExpr)right).text;

                            string cvpEnValue = GetCvpEnValue(field, strWhereValue);

                            ((SqlCharExpr)right).text = cvpEnValue.ToString();
                        }
                    }
                    #endregion
                }
                SetExprWithRealName(right);
            }
        }
        /// <summary>
        /// Builds a DbEncryptSetting from the field's SecretKey, encryption type and the literal,
        /// flagging whether the property type is string, and returns EncryptionUtils.Encryption's
        /// result.
        /// </summary>
        private object GetEncrptRightValue(Field field, string oldRightValue)
        {
            bool isString = field.GetPropertyType() == typeof(string);
            DbEncryptSetting encryptionSetting = new DbEncryptSetting(
                field.SecretKey,
                field.GetFieldEncryptionType(),
                oldRightValue, isString);
            return EncryptionUtils.Encryption(encryptionSetting);
        }
        /// <summary>
        /// Wraps the literal with the field's CvpProviderId and returns CvpUtils.EnCvp's result.
        /// </summary>
        private string GetCvpEnValue(Field field, string oldRightValue)
        {
            CvpSetting cvpSetting = new CvpSetting(field.CvpProviderId, oldRightValue);

            return CvpUtils.EnCvp(cvpSetting);
        }
        /// <summary>
        /// Replaces a bare identifier's value with its resolved column; unknown keys come back
        /// unchanged from GetRealName.
        /// </summary>
        private void TransIdentifierExpr(SqlExpr expr)
        {
            var indentExp = (SqlIdentifierExpr)expr;
            indentExp.setValue(GetRealName(indentExp.value));

        }

        /// <summary>
        /// Only the tested expression is resolved; the bounds stay as written.
        /// </summary>
        private void TransBetweenExpr(SqlExpr expr)
        {
            SqlBetweenExpr between = (SqlBetweenExpr)expr;
            SetExprWithRealName(between.testExpr);
        }

        /// <summary>
        /// Each argument of a function call is resolved in turn.
        /// </summary>
        private void TransMethodInvokeExpr(SqlExpr expr)
        {
            SqlMethodInvokeExpr met = (SqlMethodInvokeExpr)expr;
            foreach (SqlExpr exp in met.parameters)
            {
                SetExprWithRealName(exp);
            }
        }

        /// <summary>
        /// Only the WHERE condition of a SELECT subquery is resolved; its select list and FROM stay
        /// as written, and other subquery forms are left alone.
        /// </summary>
        private void TransExistsExpr(SqlExpr expr)
        {
            SqlExistsExpr sqlexists = (SqlExistsExpr)expr;
            SqlSelect sub = sqlexists.subQuery as SqlSelect;
            if (sub != null)
            {
                SetExprWithRealName(sub.condition);
            }
        }

        /// <summary>
        /// Only the left-hand expression is resolved; the subquery stays as written.
        /// </summary>
        private void TransInSubQueryExpr(SqlExpr expr)
        {
            SqlInSubQueryExpr insub = (SqlInSubQueryExpr)expr;
            SqlExpr outExp = insub.expr;
            SetExprWithRealName(outExp);
        }

        /// <summary>
        /// Only the tested expression is resolved; the list items are not visited.
        /// </summary>
        private void TransInListExpr(SqlExpr expr)
        {
            SqlInListExpr inExpr = (SqlInListExpr)expr;
            SqlExpr outExp = inExpr.expr;
            SetExprWithRealName(outExp);
        }

        /// <summary>
        /// Resolves a field key to its column expression without an alias. An unknown key gets one
        /// attempt to be built as a reference or org select field; if that fails the key is
        /// returned as written. On success the key is added to UsedFieldKeys, and a table not yet
        /// selected (Key compared case-insensitively) is added, with a split table's source table
        /// added first so JoinTable finds it already selected.
        /// </summary>
        protected string GetRealName(string key)
        {
            SelectField field = this.QueryInfo.GetSelectField(key);
            if (field == null)
            {
                field = AddSelectField(key);
            }
            if (field != null)
            {
                if (!UsedFieldKeys.Contains(field.Key))
                {
                    UsedFieldKeys.Add(field.Key);
                }
                if (field.EntityTable != null && !SelectTables.Any(item => item.Key != null && item.Key.EqualsIgnoreCase(field.EntityTable.Key)))
                {
                    //增加第二个条件：不能是分裂表
                    SplitEntityTable fieldSplitEntityTable = field.EntityTable as SplitEntityTable;
                    if (fieldSplitEntityTable != null && fieldSplitEntityTable.EntityTable != null && !SelectTables.Any(item => item.Key != null && item.Key.EqualsIgnoreCase(fieldSplitEntityTable.EntityTable.Key)))
                    {
                        SelectTables.Add(fieldSplitEntityTable.EntityTable);
                    }

                    SelectTables.Add(field.EntityTable);
                }
                return field.GetSelectFieldNameNoAs();
            }
            return key;
        }

        /// <summary>
        /// Builds a select item for a dotted key and turns it into an org or reference select
        /// field, registering it in QueryInfo so later lookups find it. Returns null when the key
        /// has no dot, its first part is not a usable base-data field, or the item is of neither
        /// kind.
        /// </summary>
        private SelectField AddSelectField(string selectFieldKey)
        {
            SelectField field = null;
            SelectorItemInfo selectItem = BuildSelectItem(this.QueryInfo.Businessinfo, selectFieldKey);
            if (selectItem == null)
            {
                return field;
            }
            if (selectItem is SelectorOrgItemInfo)
            {
                field = BuildOrgSelectField(selectItem as SelectorOrgItemInfo);
            }
            else if (selectItem is SelectorRefItemInfo)
            {
                field = BuildRefSelectField(selectItem as SelectorRefItemInfo, selectFieldKey);
            }

            if (field != null)
                this.QueryInfo.AddSelectedField(field);
            return field;
        }

        /// <summary>
        /// True for a bare identifier or a dot chain of identifiers such as a.b.c.
        /// </summary>
        private bool IsIdentifierExpr(object expr)
        {
            if (expr is SqlIdentifierExpr)
            {
                return true;
            }
            if (expr is SqlBinaryOpExpr && ((SqlBinaryOpExpr)expr).Operator == SqlBinaryOperator.Dot
                && IsIdentifierExpr(((SqlBinaryOpExpr)expr).left) && IsIdentifierExpr(((SqlBinaryOpExpr)expr).right))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds FROM first, then the select list; either one empty returns an empty string.
        /// Conditions are added in the order WhereConditionString, user filter, dynamic permission,
        /// data rule: the first opens WHERE and the rest follow with AND. E.g. only a filter F and
        /// a data rule R give WHERE (F) AND (R). Org and issue filters are not added here.
        /// </summary>
        public string BuildSqlForQuery()
        {
            BuildSQLFROM();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(SQLFrom))
                return string.Empty;
            BuildSQLSelect();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(SQLSelect))
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT ").Append(SQLSelect);
            sb.AppendLine(" FROM ").Append(SQLFrom);
            string joinWord = " WHERE ";
            if (!string.IsNullOrEmpty(WhereConditionString))
            {
                sb.AppendLine(joinWord + WhereConditionString);
                joinWord = " AND ";
            }
            if (!string.IsNullOrEmpty(FilterClauseString))
            {
                sb.AppendLine(joinWord + "(" + FilterClauseString + ")");
                joinWord = " AND ";
            }
            if (!string.IsNullOrEmpty(DynamicFilterPermissionString))
            {
                sb.AppendLine(joinWord + "(" + DynamicFilterPermissionString + ")");
                joinWord = " AND ";
            }
            if (!string.IsNullOrEmpty(DataRuleFilterString))
            {
                sb.AppendLine(joinWord + "(" + DataRuleFilterString + ")");
                joinWord = " AND ";
            }
            if (!string.IsNullOrEmpty(OrderByClauseString))
                sb.AppendLine(" ORDER BY " + OrderByClauseString);

            return sb.ToString();
        }

        /// <summary>
        /// Splits the key on dots; the first part must be a base-data field that has a select field
        /// and a lookup object, otherwise null. A last part equal to "Org" (any case) makes an org
        /// item, anything else a reference item; e.g. FKey.FProp is a reference item,
        /// FKey.FProp.Org an org item.
        /// </summary>
        private SelectorItemInfo BuildSelectItem(BusinessInfo info, string selectFieldKey)
        {
            string[] keyItems = selectFieldKey.Split(new char[] { '.' });
            string itemEndKey = string.Empty;
            if (keyItems.Length == 1)
                return null;

            string fieldKey = keyItems[0];
            Field field = info.GetField(fieldKey);
            BaseDataField refPropField = field as BaseDataField;
            SelectField refSelectField = this.QueryInfo.GetSelectField(fieldKey);
            if (refPropField == null || refSelectField == null)
                return null;
            if (refPropField.LookUpObject == null)
            {
                return null;
            }
            SelectorItemInfo selectItem = null;
            itemEndKey = keyItems[keyItems.Length - 1];
            if (itemEndKey.EqualsIgnoreCase("Org"))
            {
                selectItem = BuildSelectorOrgItemInfo(refPropField, refSelectField, selectFieldKey, keyItems);
            }
            else
            {
                selectItem = BuildSelectorRefItemInfo(refPropField, refSelectField, selectFieldKey, keyItems);
            }

            return selectItem;
        }

        /// <summary>
        /// Keeps the first two parts as the item key, or all three when there are exactly three;
        /// with four or more only the second part follows the field key. PropertyName comes from
        /// GetRefFieldAs on "&lt;field key&gt;_&lt;rest&gt;", e.g. A.B.C gives key A.B.C and alias
        /// input A_B.C.
        /// </summary>
        private SelectorRefItemInfo BuildSelectorRefItemInfo(BaseDataField field, SelectField selectField, string selectItemKey, string[] keyItems)
        {
            string key1 = keyItems[1];
            if (keyItems.Length == 3)
            {
                key1 = string.Format("{0}.{1}", key1, keyItems[2]);
            }
            SelectorRefItemInfo selectItem = new SelectorRefItemInfo(string.Format("{0}.{1}", keyItems[0], key1));
            string fieldAs = selectField.EntityTable.GetRefFieldAs(string.Format("{0}_{1}", field.Key, key1), field.Key);
            selectItem.PropertyName = fieldAs;
            return selectItem;
        }

        /// <summary>
        /// For keys ending in Org: two or three parts keep the second one (A.B.Org gives A.B, A.Org
        /// gives A.Org), four or more join the second and third (A.B.C.Org gives A.B.C), and a
        /// blank part falls back to the lookup's primary key. UseOrgId is BDUseOrgId, else the
        /// context's current organization, else left unset. The alias input carries an _Org suffix.
        /// </summary>
        private SelectorOrgItemInfo BuildSelectorOrgItemInfo(BaseDataField field, SelectField selectField, string selectItemKey, string[] keyItems)
        {
            string key1 = string.Empty;
            if (keyItems.Length >= 2)
            {
                key1 = keyItems[1];
                if (keyItems.Length > 3)
                {
                    key1 = string.Format("{0}.{1}", key1, keyItems[2]);
                }
            }
            if (string.IsNullOrWhiteSpace(key1))
            {
                key1 = field.LookUpObject.PkFieldName;
            }
            SelectorOrgItemInfo selectItem = new SelectorOrgItemInfo(string.Format("{0}.{1}", field.Key, key1));
            if (BDUseOrgId != 0)
            {
                selectItem.UseOrgId = BDUseOrgId;
            }
            else if (this.Context.CurrentOrganizationInfo != null)
            {
                selectItem.UseOrgId = this.Context.CurrentOrganizationInfo.ID;
            }
            string fieldAs = selectField.EntityTable.GetRefFieldAs(string.Format("{0}_{1}_Org", field.Key, key1), field.Key);
            selectItem.PropertyName = fieldAs;
            return selectItem;
        }

        /// <summary>
        /// Throws KDException unless the item key is a base-data field with a lookup object and a
        /// select field. If the referenced property is the lookup's primary key, an OrgSelectField
        /// over the id is filled directly. Otherwise the property's own select field is built (next
        /// level when DspNumber4Third is set) and wrapped as OrgLookUpSelectField for a complex
        /// lookup field, else OrgSimpleSelectField; each Fill method builds on the previous one.
        /// </summary>
        protected OrgSelectField BuildOrgSelectField(SelectorOrgItemInfo selectItem)
        {
            OrgSelectField newSelectField = null;
            BaseDataField bdField = this.QueryInfo.Businessinfo.GetField(selectItem.Key) as BaseDataField;
            if (bdField == null)
            {
                throw new KDException("KeyNotFound", string.Format(ResManager.LoadKDString("元数据中标识为{0}的字段不存在", "002024030016645", SubSystemType.BOS, new object[] { }), selectItem.Key));
            }
            if (bdField.LookUpObject == null)
            {
                throw new KDException("basedataMetadataNotfind", string.Format(ResManager.LoadKDString("字段{0}配置的基础资料类型不正确", "002024030016648", SubSystemType.BOS, new object[] { }), bdField.Name));
            }
            SelectField bdSelectField = this.QueryInfo.GetSelectField(selectItem.Key);
            if (bdSelectField == null)
            {
                throw new KDException("selectField", string.Format(ResManager.LoadKDString("字段{0}的在QueryInfo中缺少对应的SelectField对象", "002024030016651", SubSystemType.BOS, new object[] { }), bdField.Name));

            }
            string refPropertyKey = selectItem.RefPropertyKey;
            if ((refPropertyKey.EqualsIgnoreCase(bdField.LookUpObject.PkFieldName)))
            {
                newSelectField = new OrgSelectField();
                FillOrgSelectFieldId(bdField, bdSelectField, selectItem, ref newSelectField);
                return newSelectField;
            }
            else
            {
                SelectField refPropSelectField = null;
                if (selectItem.DspNumber4Third)
                {
                    refPropSelectField = BuildNextLevelRefSelectField(selectItem.Key, selectItem.RefPropertyKey, selectItem.Key + "." + selectItem.RefPropertyKey);
                }
                else
                {
                    refPropSelectField = BuildRefSelectField(selectItem.Key, selectItem.RefPropertyKey);
                }

                if (refPropSelectField is SelectComplexLookUpField)
                {
                    newSelectField = new OrgLookUpSelectField();
                    FillOrgSelectFieldLookUp(bdField, (SelectComplexLookUpField)refPropSelectField, selectItem, ref newSelectField);
                }
                else
                {
                    newSelectField = new OrgSimpleSelectField();
                    FillOrgSelectFieldSimple(bdField, (SelectLookUpField)refPropSelectField, selectItem, ref newSelectField);
                }
                return newSelectField;
            }
        }

        /// <summary>
        /// Builds the reference select field and gives it the full dotted key the caller asked for,
        /// so QueryInfo.GetSelectField finds it by that key once AddSelectField registers it.
        /// </summary>
        protected SelectField BuildRefSelectField(SelectorRefItemInfo selectItem, string selectFieldKey)
        {
            if (selectItem.DspNumber4Third)
            {
                return BuildNextLevelRefSelectField(selectItem.Key, selectItem.RefPropertyKey, selectFieldKey);
            }
            else
            {
                SelectField refSelectField = BuildRefSelectField(selectItem.Key, selectItem.RefPropertyKey);
                refSelectField.Key = selectFieldKey;
                return refSelectField;
            }
        }

        /// <summary>
        /// Delegates to the base-data field's next-level builder and renames the result to
        /// selectFieldKey.
        /// </summary>
        private SelectField BuildNextLevelRefSelectField(string fieldKey, string refPropertyKey, string selectFieldKey)
        {
            SelectField field;
            GetRefSelectField(fieldKey, refPropertyKey, out BaseDataField basedataField, out BaseDataFieldRefProperty refProperty, out DynamicObjectType dt, out EntityTable table);

            field = basedataField.BuildNextLevelRefSelectField(refProperty, table, dt);
            field.Key = selectFieldKey;
            return field;
        }

        /// <summary>
        /// Builds a one-level reference field with alias merging set by MergeTableAliases; its key
        /// is whatever GetSelectRefField assigns.
        /// </summary>
        private SelectField BuildRefSelectField(string fieldKey, string refPropertyKey)
        {
            SelectField field;
            GetRefSelectField(fieldKey, refPropertyKey, out BaseDataField basedataField, out BaseDataFieldRefProperty refProperty, out DynamicObjectType dt, out EntityTable table);

            SelectRefFieldBuildOption option = new SelectRefFieldBuildOption()
            {
                MergeTableAliases = MergeTableAliases,
                UseNameProperty = true,//不处理动态属性名称，由业务应用部分处理。
            };
            //将分析属性的工作交给具体的字段来处理，再交给SqlBuilder定制处理
            field = basedataField.GetSelectRefField(refProperty, table, dt, option);
            return field;
        }

        /// <summary>
        /// Gathers what a reference select field needs: the base-data field (must exist), the
        /// referenced property, the dynamic object type and the entity table. A trailing ".Id" is
        /// cut from the property key and added back as "_Id" on the property name, e.g. P.Id looks
        /// up P and yields a name ending in _Id. The property is searched in RefProperties, then in
        /// the referenced form's BusinessInfo, then accepted if it is that form's master key;
        /// otherwise it throws.
        /// </summary>
        private void GetRefSelectField(string fieldKey, string refPropertyKey, out BaseDataField basedataField, out BaseDataFieldRefProperty refProperty, out DynamicObjectType dt, out EntityTable table)
        {
            basedataField = this.QueryInfo.Businessinfo.GetField(fieldKey) as BaseDataField;
            if (basedataField == null)
            {
                throw new KDException("KeyNotFound", string.Format(ResManager.LoadKDString("元数据中标识为{0}的字段不存在", "002024030016645", SubSystemType.BOS, new object[] { }), fieldKey));
            }
            string refPropSuffix = string.Empty;
            string newRefPropertyKey = refPropertyKey;
            if (newRefPropertyKey.EndsWith(".Id", StringComparison.OrdinalIgnoreCase))
            {
                newRefPropertyKey = StringUtils.GetString(newRefPropertyKey, 1, ".");
                refPropSuffix = "_Id";
            }
            refProperty = basedataField.RefProperties.GetProperty(newRefPropertyKey);
            dt = basedataField.RefFormDynamicObjectType;
            if (refProperty != null)
            {
                // A new object carries the suffixed name; the entry in RefProperties is not
                // modified.
                refProperty = new BaseDataFieldRefProperty(refProperty.Key, refProperty.EntityName, refProperty.PropertyName + refPropSuffix);
            }
            else
            {
                // LoadRefBusinessInfo returns null in this class, so this path throws unless a
                // subclass overrides it.
                BusinessInfo refBusinessInfo = LoadRefBusinessInfo(basedataField.LookUpObject.FormId);
                if (refBusinessInfo == null)
                {
                    //请在{0}引用属性列表中，明确引用属性{1}
                    throw new KDException(string.Empty, string.Format(ResManager.LoadKDString("请在{0}引用属性列表中，明确引用属性{1}", "002024030016654", SubSystemType.BOS, new object[] { }), basedataField.Name, refPropertyKey));
                }
                dt = refBusinessInfo.GetDynamicObjectType();
                Field subField = refBusinessInfo.GetField(newRefPropertyKey);
                if (subField != null)
                {
                    string newRefPropertyName = subField.PropertyName + refPropSuffix;
                    refProperty = new BaseDataFieldRefProperty(subField.Key, subField.Entity.EntryName, newRefPropertyName);
                }
                else
                {
                    string masterPkField = refBusinessInfo.GetForm().MasterPKFieldName;

                    if (!string.IsNullOrWhiteSpace(masterPkField) && masterPkField.EqualsIgnoreCase(newRefPropertyKey))
                    {
                        // The master-id property carries no entity name and uses
                        // FormConst.MASTER_ID as its property name.
                        refProperty = new BaseDataFieldRefProperty(newRefPropertyKey, string.Empty, FormConst.MASTER_ID);
                    }
                    else
                    {
                        throw new KDException("RefKeyNotFound", string.Format(ResManager.LoadKDString("元数据中标识为{0}的字段上的引用字段{1}不存在", "002024030016657", SubSystemType.BOS, new object[] { }), fieldKey, newRefPropertyKey));
                    }
                }
            }
            // A field with a Suffix lives in the entity table keyed "<EntityKey>_<Suffix>".
            table = null;
            if (string.IsNullOrWhiteSpace(basedataField.Suffix))
            {
                table = this.QueryInfo.GetEntityTable(basedataField.EntityKey);
            }
            else
            {
                table = this.QueryInfo.GetEntityTable(string.Format("{0}_{1}", basedataField.EntityKey, basedataField.Suffix));
            }
        }

        /// <summary>
        /// Returns null here; subclasses can load the referenced form's metadata.
        /// </summary>
        protected virtual BusinessInfo LoadRefBusinessInfo(string refFormId)
        {
            return null;
        }

        /// <summary>
        /// Fills an org select field for the base-data id: the value column is the base-data column
        /// on the field's entity table, typed by the lookup's primary-key type, with the lookup's
        /// master-id and org column names. Two aliases of the lookup table come from one sub-table
        /// alias, the second ending in _O, e.g. alias S gives S and S_O.
        /// </summary>
        private void FillOrgSelectFieldId(BaseDataField bdField, SelectField bdSelectField, SelectorOrgItemInfo selectItem, ref OrgSelectField newSelectField)
        {
            string fieldName = selectItem.PropertyName;
            newSelectField.Key = selectItem.GetSelectFieldKey();
            newSelectField.Caption = bdField.Name;
            newSelectField.EntityTable = bdSelectField.EntityTable;
            newSelectField.FieldName = fieldName;
            newSelectField.FieldType = SqlStorageType.Sqlserver_Int;
            newSelectField.PropertyType = GetPKFieldType(bdField);
            newSelectField.FullFieldName = bdSelectField.EntityTable.TableNameAs + "." + bdField.FieldName.ToUpperInvariant();
            newSelectField.Visible = Enu_SelectFieldVisble.All;
            newSelectField.LookUpField = bdField; //基础资料字段
            newSelectField.MasterFieldName = bdField.LookUpObject.MasterIdFieldName;
            newSelectField.UseOrgFieldName = bdField.LookUpObject.OrgFieldName;
            newSelectField.BillOrgFieldName = selectItem.BillOrgFieldName;
            newSelectField.UseOrgId = selectItem.UseOrgId;
            newSelectField.SrcTable = new Table();
            newSelectField.SrcTable2 = new Table();
            newSelectField.SrcTable.TableName = bdField.LookUpObject.TableName;
            newSelectField.SrcTable.TableNameAs = bdSelectField.EntityTable.GetSubTableAs(bdField.Key);
            newSelectField.SrcTable.PkFieldName = bdField.LookUpObject.PkFieldName;
            newSelectField.SrcTable.PkFullFieldName = newSelectField.SrcTable.TableNameAs + "." + bdField.LookUpObject.PkFieldName;

            newSelectField.SrcTable2.TableName = bdField.LookUpObject.TableName;
            newSelectField.SrcTable2.TableNameAs = bdSelectField.EntityTable.GetSubTableAs(bdField.Key) + "_O";
            newSelectField.SrcTable2.PkFieldName = bdField.LookUpObject.PkFieldName;
            newSelectField.SrcTable2.PkFullFieldName = newSelectField.SrcTable2.TableNameAs + "." + bdField.LookUpObject.PkFieldName;
        }

        /// <summary>
        /// Builds on the id fill and adds a third table for the displayed property; newSelectField
        /// is expected to be an OrgRefPropSelectField. When the property's table is the lookup
        /// table itself the alias base is the field key, else the field key plus the property key,
        /// with _O appended in both cases.
        /// </summary>
        private void FillOrgSelectFieldSimple(BaseDataField bdField, SelectLookUpField refPropSelectField, SelectorOrgItemInfo selectItem, ref OrgSelectField newSelectField)
        {
            string fieldName = selectItem.PropertyName;
            FillOrgSelectFieldId(bdField, refPropSelectField, selectItem, ref newSelectField);
            OrgRefPropSelectField refPropOrgField = newSelectField as OrgRefPropSelectField; ;
            refPropOrgField.FieldName = fieldName;
            refPropOrgField.PropertyType = refPropSelectField.PropertyType;
            refPropOrgField.DispalyFieldName3 = refPropSelectField.DispalyFieldName;
            refPropOrgField.IsLocale3 = refPropSelectField.IsLocale;
            refPropOrgField.SrcTable3 = new Table();
            string srcTable2Name = refPropSelectField.SrcTable.TableName;
            string refKey = srcTable2Name.EqualsIgnoreCase(refPropOrgField.SrcTable2.TableName) ? bdField.Key : bdField.Key + "." + selectItem.RefPropertyKey;
            refPropOrgField.SrcTable3.TableName = srcTable2Name;
            refPropOrgField.SrcTable3.TableNameAs = refPropOrgField.EntityTable.GetSubTableAs(refKey) + "_O";
            refPropOrgField.SrcTable3.PkFieldName = refPropSelectField.SrcTable.PkFieldName;
            refPropOrgField.SrcTable3.PkFullFieldName = refPropOrgField.SrcTable3.TableNameAs + "." + refPropSelectField.SrcTable.PkFieldName;

        }

        /// <summary>
        /// Adds a fourth table on top of the simple fill for a second-level display property, using
        /// the same alias rule extended with DispalyFieldName2.
        /// </summary>
        private void FillOrgSelectFieldLookUp(BaseDataField bdField, SelectComplexLookUpField refPropSelectField, SelectorOrgItemInfo selectItem, ref OrgSelectField newSelectField)
        {
            string fieldName = selectItem.PropertyName;
            FillOrgSelectFieldSimple(bdField, refPropSelectField, selectItem, ref newSelectField);
            OrgLookUpSelectField newOrgComplexField = newSelectField as OrgLookUpSelectField;
            newOrgComplexField.FieldName = fieldName;
            newOrgComplexField.PropertyType = refPropSelectField.PropertyType;
            newOrgComplexField.DispalyFieldName4 = refPropSelectField.DispalyFieldName2;
            newOrgComplexField.IsLocale4 = refPropSelectField.IsLocale2;
            newOrgComplexField.SrcTable4 = new Table();
            string srcTable2Name = refPropSelectField.SrcTable2.TableName;
            string refKey = srcTable2Name.EqualsIgnoreCase(newOrgComplexField.SrcTable2.TableName) ? bdField.Key : bdField.Key + "." + selectItem.RefPropertyKey + "." + refPropSelectField.DispalyFieldName2;
            newOrgComplexField.SrcTable4.TableName = srcTable2Name;
            newOrgComplexField.SrcTable4.TableNameAs = newOrgComplexField.EntityTable.GetSubTableAs(refKey) + "_O";
            newOrgComplexField.SrcTable4.PkFieldName = refPropSelectField.SrcTable2.PkFieldName;
            newOrgComplexField.SrcTable4.PkFullFieldName = newOrgComplexField.SrcTable4.TableNameAs + "." + refPropSelectField.SrcTable2.PkFieldName;
        }

        /// <summary>
        /// LONG and INT map to long; STRING and every other type map to string.
        /// </summary>
        private Type GetPKFieldType(BaseDataField bdField)
        {
            Type PKType = typeof(string);
            switch (bdField.LookUpObject.PkFieldType)
            {
                case EnumPkFieldType.STRING:
                    PKType = typeof(string);
                    break;
                case EnumPkFieldType.LONG:
                case EnumPkFieldType.INT:
                    PKType = typeof(long);
                    break;
                default:
                    PKType = typeof(string);
                    break;
            }
            return PKType;
        }

        /// <summary>
        /// A non-zero IsolationOrgId wins, then the ids in IsolationOrgList, otherwise the list is
        /// empty. A new list is returned each time, so adding 0 to it in BuildIsolationOrgFilter
        /// leaves IsolationOrgList unchanged.
        /// </summary>
        protected List<long> GetIsolationOrgList()
        {
            List<long> listOrgIds = new List<long>();

            if (IsolationOrgId != 0)
            {
                listOrgIds.Add(IsolationOrgId);
            }
            else if (!IsolationOrgList.IsEmpty())
            {
                listOrgIds.AddRange(IsolationOrgList);
            }

            return listOrgIds;
        }

        /// <summary>
        /// 生成默认的（主）组织隔离过滤条件
        /// </summary>
        /// <param name="isIsolationOrg"></param>
        /// <param name="isFilterIssue"></param>
        /// <param name="isZeroOrgId"></param>
        /// <returns></returns>
        protected virtual string BuildOrgFilter(bool isIsolationOrg, bool isFilterIssue, bool isZeroOrgId)
        {
            string permitOrgIdFilter = "";
            List<long> orgIdList = null;

            if (QueryInfo.IsolationOrgField != null)
            {
                if (isIsolationOrg)
                {
                    orgIdList = GetIsolationOrgList();

                    permitOrgIdFilter = BuildIsolationOrgFilter(orgIdList, isZeroOrgId);
                    if (isFilterIssue)
                    {
                        bool canIssue = QueryInfo.Businessinfo.GetForm().IsCanIssue == 1;
                        if (canIssue)
                        {
                            string issueOrgFilterStr = BuildIssueOrgFiterString(orgIdList);

                            permitOrgIdFilter = StringUtils.JoinFilterString(permitOrgIdFilter, issueOrgFilterStr, "OR");
                        }
                    }
                }
            }

            return permitOrgIdFilter;
        }

        /// <summary>
        /// Builds the condition on the isolation field's column: one id uses =, 2 to 99 ids an IN
        /// list, 100 or more an EXISTS over a table-valued parameter. With isZeroOrgId, org 0 is
        /// added, e.g. [5] becomes [5,0] and gives IN (5,0). If nothing was built and
        /// IsIsolationOrg is on, forms whose ElementType is 400 and whose strategy passes
        /// CheckOrgSeprStrategyType get "1=0".
        /// </summary>
        protected virtual string BuildIsolationOrgFilter(List<long> orgIds, bool isZeroOrgId = false)
        {
            // An empty list builds no org condition and adds no 0 entry, so only the "1=0"
            // fallback below can apply.
            if (orgIds.IsEmpty())
            {
                isZeroOrgId = false;
            }

            if (isZeroOrgId)
            {
                // Adds to the list passed in, which is why GetIsolationOrgList returns a new one.
                orgIds.Add(0);
            }
            var orgIdFilter = string.Empty;

            if (orgIds != null && orgIds.Count > 0 && QueryInfo.IsolationOrgField != null)
            {
                var orgFieldName = QueryInfo.IsolationOrgField.FullFieldName;

                if (orgIds.Count == 1)
                {
                    orgIdFilter = orgFieldName + "=" + orgIds.First();
                }
                else if (orgIds.Count < 100)
                {
                    var strOrgIds = string.Join(",", orgIds);

                    orgIdFilter = orgFieldName + " IN (" + strOrgIds + ")";
                }
                else
                {
                    // Removes the parameter this builder added on its previous large call, so
                    // repeated calls leave only one such parameter.
                    foreach (var item in _invalidOrgSqlParams)
                    {
                        var sparam = SqlParams.FirstOrDefault(e => e.Name.EqualsIgnoreCase(item));
                        if (sparam != null)
                        {
                            SqlParams.Remove(sparam);
                        }
                    }

                    // A random suffix keeps the parameter name distinct from others in SqlParams.
                    var key = string.Format("@KDFID_{0}", StringUtils.GetRandomString());
                    // Ids are de-duplicated for the parameter, and its length is passed to
                    // GetSqlWithCardinality.
                    var longOrgIds = orgIds.Distinct().ToArray();
                    var sql = StringUtils.GetSqlWithCardinality(longOrgIds.Length, key);
                    // The subquery's FID column is compared with the org column.
                    orgIdFilter = string.Format(" EXISTS(" + sql + " WHERE FID = {0}) ", orgFieldName);
                    var keyParam = new SqlParam(key, KDDbType.Udt, longOrgIds);
                    SqlParams.Add(keyParam);
                    _invalidOrgSqlParams.Clear();
                    // Remembers this name so the next large call removes the parameter again.
                    _invalidOrgSqlParams.Add(keyParam.Name);
                }
            }

            //哪怕没有有效的组织过滤条件也不能没有过滤条件，否则将误出所有数据
            if (StringUtils.IsEmpty(orgIdFilter) && IsIsolationOrg)
            {
                //基础资料隔离组织，期望在建资料时，通过账簿过滤所有准备参与重算的数据
                var isIsolationOrg = QueryInfo.Businessinfo.GetForm().ElementType == 400
                    && BaseDataField.CheckOrgSeprStrategyType((Enu_BaseDataStrategyType)QueryInfo.Businessinfo.GetForm().StrategyType);
                if (isIsolationOrg)
                {
                    orgIdFilter = "1=0";
                }
            }
            return orgIdFilter;
        }

        /// <summary>
        /// Returns empty when there are no org ids, pkFullname is not set yet (BuildSQLFROM not
        /// run) or the form has no root table. Otherwise builds EXISTS over the table named root
        /// table plus "_ISSUE", aliased IUT, tying its key column to pkFullname and its FISSUEORGID
        /// to the orgs: = for one, IN for up to 100, a table-valued parameter beyond that. E.g. ids
        /// [3,3] become [3] and give IUT.FISSUEORGID = 3.
        /// </summary>
        protected virtual string BuildIssueOrgFiterString(List<long> orgIds)
        {
            if (orgIds.IsEmpty())
            {
                return string.Empty;
            }
            if (StringUtils.IsEmpty(this.pkFullname))
            {
                return string.Empty;
            }
            if (QueryInfo.Businessinfo.RootTable == null)
            {
                return string.Empty;
            }

            string issueFilter = string.Empty;

            var issueTableAlias = string.Format("{0}{1}", QueryInfo.Businessinfo.RootTable.Entity.TableName, "_ISSUE");

            var pkFieldName = QueryInfo.Businessinfo.GetForm().PkFieldName;
            if (!orgIds.IsEmpty())
            {
                var longOrgids = orgIds.Distinct().ToArray();
                if (longOrgids.Count() == 1)
                {
                    issueFilter = string.Format("{0} = {1}", "IUT.FISSUEORGID", longOrgids.First());
                }
                else if (longOrgids.Count() <= 100)
                {
                    issueFilter = string.Format("{0} in ({1})", "IUT.FISSUEORGID", string.Join(",", longOrgids));
                }
                else
                {
                    // Same replace-the-previous-parameter step as the isolation filter, with its
                    // own name list.
                    foreach (var item in _invalidIssOrgSqlParams)
                    {
                        var sparam = SqlParams.FirstOrDefault(e => e.Name.EqualsIgnoreCase(item));
                        if (sparam != null)
                        {
                            SqlParams.Remove(sparam);
                        }
                    }

                    var key = string.Format("@kdOrgids_{0}", StringUtils.GetRandomString());
                    var kParam = new SqlParam(key, KDDbType.Udt, longOrgids);
                    SqlParams.Add(kParam);

                    var sql = StringUtils.GetSqlWithCardinality(longOrgids.Length, key);
                    issueFilter = string.Format(" EXISTS (" + sql + " WHERE b.FID={0}) ", "IUT.FISSUEORGID");

                    _invalidIssOrgSqlParams.Clear();
                    _invalidIssOrgSqlParams.Add(kParam.Name);
                }

                // The org condition sits inside an outer EXISTS that ties each issue row to the
                // current row's key.
                issueFilter = string.Format(" EXISTS(SELECT IUT.{0} FROM {1} IUT WHERE IUT.{0}={2} AND {3})", pkFieldName, issueTableAlias, pkFullname, issueFilter);
            }
            return issueFilter;
        }

        /// <summary>
        /// One dictionary shared by every instance through CacheTable.
        /// </summary>
        private static Dictionary<string, string> _CacheTable = new Dictionary<string, string>();
        private List<SqlParam> _sqlParams;

        /// <summary>
        /// Floor for the expression node limit, used by GetFinalExpParseLimit.
        /// </summary>
        private const int _ExpParselimitLow = 500;
        /// <summary>
        /// Set by BuildSQLFROM from the anchor table, entry key preferred.
        /// </summary>
        protected string _pkname; //缓存单据表主键

        /// <summary>
        /// Nodes visited since the last PrepareModulVar; compared against ExpParselimit + 50.
        /// </summary>
        private int count = 0;
        /// <summary>
        /// Text that ThrowLongExpException quotes.
        /// </summary>
        private string str = "";

        /// <summary>
        /// Name of the org-id parameter last added by BuildIsolationOrgFilter, removed from
        /// SqlParams on its next large call.
        /// </summary>
        private List<string> _invalidOrgSqlParams = new List<string>();

        /// <summary>
        /// Name of the org-id parameter last added by BuildIssueOrgFiterString, removed from
        /// SqlParams on its next large call.
        /// </summary>
        private List<string> _invalidIssOrgSqlParams = new List<string>();
    }
}
