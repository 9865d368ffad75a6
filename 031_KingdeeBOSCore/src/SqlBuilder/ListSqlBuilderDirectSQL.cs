/*
 * Builds the SQL statements behind a list view: the numbered row query, two count queries, and
 * summary queries for header and entry fields, with variants for tree-filtered lists, export and
 * re-reading chosen rows. Public entry points such as BuildSqlForList and BuildSqlForTree set up
 * joins and parameters, then call BuildSqlNotAddTempTable. That method builds FROM and SELECT,
 * chains the inherited filter strings into a WHERE clause, stores the result in SQLFromAndWhere,
 * and passes it to BuilderBillQuerySQL or BuilderTrackQuery4Header. BuildSQLSelect also fills
 * DynamicObjectType and FieldKeyMap to describe each result row. The summary builders and
 * BuidSqlForSynSQl reuse state left by an earlier build, and a single-org WITH prefix is kept in a
 * field that GetDialectSqlWithSingleOrgQuery adds to each final statement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Objects;
using Kingdee.BOS.Core.Objects.SqlBuilder;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Log;
using Kingdee.BOS.Core.ListFilter;
using Kingdee.BOS.Core.Metadata.ControlElement;

namespace Kingdee.BOS.Core.SqlBuilder
{
    /// <summary>
    /// A list SQL builder that writes the statements directly instead of filling a temporary table.
    /// Most of its state (SQLSelect, SQLFrom, SQLFromAndWhere, DynamicObjectType) is only valid
    /// after one of the Build methods has run.
    /// </summary>
    public class ListSqlBuilderDirectSQL : DynamicSqlBuilder, IListSqlBuilder
    {
        #region Members
        protected const string KSQL_SEQ = " KSQL_SEQ  fidentityid ";
        protected const string TEMPTABLEPREFIX = "tlist";
        /// <summary>
        /// The separator between a select expression and its alias. BuilderTrackQuery4Header splits
        /// SQLSelect on this exact text, so aliases written by AddSelectField must keep the same
        /// casing and spaces.
        /// </summary>
        private const string CST_SplitAsChar = " As ";
        /// <summary>
        /// Copied from the builder parameter in the constructor. It decides how image and file
        /// columns are selected and whether image columns are registered as string properties.
        /// </summary>
        private bool _isFileFieldListDispLink;

        /// <summary>
        /// Rebuilt from scratch on every BuildSQLSelect call. It always holds a long property
        /// fidentityid for the row-number column, plus one property per selected column and per
        /// base data reference.
        /// </summary>
        public DynamicObjectType DynamicObjectType { get; protected set; }

        /// <summary>
        /// A case-insensitive map from a column's FieldName to its select-field Key. BuildSQLSelect
        /// resets it and AddFieldToSelected fills it, so it matches only the most recent build.
        /// </summary>
        public Dictionary<string, string> FieldKeyMap { get; protected set; }

        public bool IsSingleForQuery { get; set; }

        public string ListType { get; set; }

        /// <summary>
        /// Wraps iRowCount, which starts at 2000.
        /// </summary>
        public int MaxRowCount
        {
            get { return iRowCount; }
            set { iRowCount = value; }
        }

        /// <summary>
        /// Joins SelectFullSQL and SQLFrom with no WHERE clause. Filters live in SQLFromAndWhere,
        /// which BuildSqlNotAddTempTable writes.
        /// </summary>
        public string GetSelectAndFromSQL()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(" SELECT ");
            sb.Append(SelectFullSQL);
            sb.Append(" FROM ");
            sb.Append(SQLFrom);
            return sb.ToString();
        }
        /// <summary>
        /// Set by BuildSqlNotAddTempTable to the FROM tables followed by every filter, including
        /// the group filter. It does not contain the single-org rewrite. The two summary builders
        /// append to this text and return an empty string while it is blank.
        /// </summary>
        public string SQLFromAndWhere { get; protected set; }
        public string SelectWhereFullSQL { get; protected set; }
        public string SelectFullSQL { get; protected set; }
        #endregion
        protected int iRowCount = 2000;
        string singleOrgQueryConddialect = string.Empty;
        protected int AllRowCount = 1000000000;

        List<string> invalidOrgSqlParams = new List<string>();
        List<string> invalidIssOrgSqlParams = new List<string>();
        /// <summary>
        /// UserTopSearch is switched on here. BuildBDSqlFromLimit is taken from the parameter only
        /// while it is still 0, so a non-zero value already set by the base constructor is kept.
        /// </summary>
        public ListSqlBuilderDirectSQL(Context context, QueryInfo queryInfo, SqlBuilderParameter sqlbuilderparameter)
            : base(context, queryInfo, sqlbuilderparameter)
        {
            this.UserTopSearch = true;
            this._isFileFieldListDispLink = sqlbuilderparameter.IsFileFieldListDispLink;
            if (this.BuildBDSqlFromLimit == 0)
            {
               this.BuildBDSqlFromLimit = sqlbuilderparameter.BDSqlListFromLimit;
            }
        }

        /// <summary>
        /// Works out DataRuleFilterString from the builder parameter. When both the rule string and
        /// the base data rule filter are blank, it returns before touching DataRuleIsUseOrgFilter
        /// or DataRuleFilterString, so both keep their earlier values.
        /// </summary>
        protected override void SetDataRuleRealExpress(SqlBuilderParameter sqlbuilderparameter)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sqlbuilderparameter.DataRuleFilterString)
                && (sqlbuilderparameter.BaseDataRuleFilterObject == null
                || ObjectUtils.IsNullOrEmptyOrWhiteSpace(sqlbuilderparameter.BaseDataRuleFilterObject.Filter)))
            {
                return;
            }

            // BuildSqlNotAddTempTable reads this flag: when it is true and the
            // IsEnableOrgCondDistinct setting is on, the organisation filter is left out because
            // the data rule already filters by organisation.
            this.DataRuleIsUseOrgFilter = sqlbuilderparameter.DataRuleIsUseOrgFilter;
            if (sqlbuilderparameter.IsEnabledDetialDRForList
                || (sqlbuilderparameter.BaseDataRuleFilterObject != null
                && !ObjectUtils.IsNullOrEmptyOrWhiteSpace(sqlbuilderparameter.BaseDataRuleFilterObject.Filter)))
            {
                // The nested builder gets a fresh parameter that selects only the form's primary
                // key, so the subquery it returns yields key values. It shares this builder's
                // SelectTables.
                SqlBuilderParameter sbp = new SqlBuilderParameter();
                sbp.SelectedFieldKeys = new List<string>();
                sbp.SelectedFieldKeys.Add(QueryInfo.Businessinfo.GetForm().PkFieldName);
                sbp.DataRuleFilterString = sqlbuilderparameter.DataRuleFilterString;
                sbp.IsEnabledDetialDRForList = sqlbuilderparameter.IsEnabledDetialDRForList;
                sbp.BaseDataRuleFilterObject = sqlbuilderparameter.BaseDataRuleFilterObject;
                DataRuleSqlBuilder ruleBuilder = new DataRuleSqlBuilder(this.Context, this.QueryInfo, sbp, this.SelectTables);
                string strFilter = ruleBuilder.BuildSubSqlForQuery();
                DataRuleFilterString = strFilter;
            }
            else
            {
                // Without detail rules or a base data rule object, the rule text only needs its
                // expressions resolved by GetRealExpress.
                DataRuleFilterString = GetRealExpress(sqlbuilderparameter.DataRuleFilterString);
            }
        }

        /// <summary>
        /// 重写父类方法, 主要是字段映射，用于后续数据Decode
        /// </summary>
        /// <param name="selectField"></param>
        protected override void AddFieldToSelected(SelectField selectField)
        {
            base.AddFieldToSelected(selectField);
            // This is an indexer assignment, so a FieldName added twice keeps the later Key
            // instead of throwing.
            this.FieldKeyMap[selectField.FieldName] = selectField.Key;
        }
        /// <summary>
        /// 将两个子句合成一个子句( 返回子句【filter1 <oper> filter2】)
        /// </summary>
        /// <param name="filter1"></param>
        /// <param name="filter2"></param>
        /// <param name="oper"></param>
        /// <returns></returns>
        protected string CombineFilter(string filter1, string filter2, string oper)
        {
            return StringUtils.JoinFilterString(filter1, filter2, oper);
        }

        /// <summary>
        /// 创建表头汇总用 SQL
        /// </summary>
        /// <param name="tableName">表头SQL</param>
        /// <param name="summaryHeadFields">build 汇总表头字段</param>
        /// <returns></returns>
        public string BuildSqlForHeadFieldSummary(string tableName, List<Field> summaryHeadFields)
        {
            // Returns an empty string when there are no fields, when pkFullname is blank, or when
            // no build has filled SQLFromAndWhere yet. Otherwise it writes an inner DISTINCT query
            // of header key plus field columns, and an outer query that aggregates each field by
            // its alias.
            if (summaryHeadFields.Count == 0 || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.pkFullname) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.SQLFromAndWhere))
                return string.Empty;

            // DISTINCT on the header key makes each header count once. For example, a header
            // joined to 3 entry rows gives 3 identical rows; DISTINCT keeps 1, so SUM of a header
            // amount of 100 is 100, not 300.
            StringBuilder sbSQL = new StringBuilder(" SELECT ");
            sbSQL.Append(" DISTINCT ");
            sbSQL.AppendFormat("{0} {1} ,", this.pkFullname, this._pkname);

            #region 表头主键
            StringBuilder sbFields = new StringBuilder();
            DecimalField decimalField = null;
            BasePropertyField basePropertyField = null;
            HashSet<string> selected = new HashSet<string>();
            foreach (var fieldItem in summaryHeadFields)
            {
                // Any field that is not a DecimalField is handled as a base data property. Its
                // select field is cast to SelectLookUpField, and its name is taken without the
                // built-in alias because an alias is added here.
                bool isText = false;
                decimalField = fieldItem as DecimalField;
                if (decimalField == null)
                {
                    isText = true;
                    basePropertyField = fieldItem as BasePropertyField;
                }

                SelectField selectField = this.QueryInfo.GetSelectField(fieldItem.Key);
                string sqlFieldName = isText ? ((SelectLookUpField)selectField).GetSelectFieldNameNoAs() : selectField.FullFieldName;
                //表头分隔中的表头汇总字段，都需要 As ，因为非关联子查询没法通过Mutil拆分
                sbFields.AppendFormat("{0} as {1}", sqlFieldName, fieldItem.Key);
                sbFields.Append(",");
                selected.Add(fieldItem.Key);
            }
            #endregion
            // Adds the columns that custom summary expressions depend on, so an expression from
            // GetSummaryExpression can refer to them by key in the outer query.
            SetRelyOnExpression(sbFields, selected);
            // Drops the trailing comma. The list is never empty here because the early return
            // rules out zero fields.
            sbFields.Remove(sbFields.Length - 1, 1);
            sbSQL.Append(sbFields);
            sbSQL.Append(this.SQLFromAndWhere);
            // The extra header filter is joined with WHERE or AND depending on whether " WHERE "
            // (with spaces, any case) already appears in SQLFromAndWhere.
            if (!string.IsNullOrEmpty(this.HeadSummaryFilterClauseString))
            {
                if (this.SQLFromAndWhere.IndexOf(" WHERE ", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    sbSQL.AppendFormat(" {0} ({1})", " WHERE ", this.HeadSummaryFilterClauseString);
                }
                else
                {
                    sbSQL.AppendFormat("{0} ({1})", " AND ", this.HeadSummaryFilterClauseString);
                }
            }

            bool isText2;
            int iType;
            #region  Build One Row Sum Fields
            // The outer query writes one aggregate per field, each referring to the inner alias
            // that has the same key, so the aliases from the loop above must match.
            StringBuilder sql1 = new StringBuilder();
            sql1.Append(" SELECT ");
            foreach (var fieldItem2 in summaryHeadFields)
            {
                isText2 = false;
                decimalField = fieldItem2 as DecimalField;
                if (decimalField == null)
                {
                    isText2 = true;
                    basePropertyField = fieldItem2 as BasePropertyField;
                }
                // The aggregate kind comes from SummaryType, read from whichever cast succeeded
                // above.
                iType = isText2 ? basePropertyField.SummaryType : decimalField.SummaryType;
                SelectField selectField = this.QueryInfo.GetSelectField(fieldItem2.Key);
                FormatExpressionBySummaryType(sql1, fieldItem2, iType);
            }
            // Removes the comma left after the last aggregate.
            sql1.Remove(sql1.Length - 1, 1);
            sql1.Append(" FROM ");
            sql1.Append("(");
            sql1.Append(sbSQL);
            sql1.Append(") lst ");
            #endregion
            // The finished statement goes through OptimizeSelectSQL, passing the query's parallel
            // flag.
            return DbQueryUtils.OptimizeSelectSQL(Context, sql1.ToString(), this.QueryInfo.IsParallelQeury);
        }

        /// <summary>
        /// 处理依赖字段
        /// <remarks>添加依赖字段生成sql表达式并连接</remarks>
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="dctKeys">已选择字段的key，用于避免重复字段</param>
        private void SetRelyOnExpression(StringBuilder sb, HashSet<string> dctKeys)
        {
            // Walks the RelyOnFields of every FieldExpression and appends "expression as key," for
            // each key not yet in dctKeys. It adds each key to dctKeys, so a key used by two
            // expressions is selected once. Base data properties use the name without alias. A
            // trailing comma is left for the caller to strip.
            if (FieldExpressions != null)
            {
                foreach (FieldExpression item in FieldExpressions.Values)
                {
                    if (item.RelyOnFields != null)
                    {
                        foreach (ExpressionRelyOnField enItem in item.RelyOnFields)
                        {
                            if (!dctKeys.Contains(enItem.FieldKey))
                            {
                                SelectField selectField = this.QueryInfo.GetSelectField(enItem.FieldKey);
                                string sqlField = enItem.IsBaseDataProperty ? ((SelectLookUpField)selectField).GetSelectFieldNameNoAs() : selectField.FullFieldName;
                                sb.AppendFormat("{0} as {1}", sqlField, enItem.FieldKey);
                                sb.Append(",");
                                dctKeys.Add(enItem.FieldKey);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 按汇总行类型构建SQL表达式
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="field"></param>
        /// <param name="summaryType">汇总计算类型</param>
        private void FormatExpressionBySummaryType(StringBuilder sb, Field field, int summaryType)
        {
            // Appends "aggregate AS key," where the aggregate refers to field.Key, the alias from
            // the inner subquery. For example, key FAmount with type 1 gives "SUM(FAmount) AS
            // FAmount,". A custom FieldExpressions entry for the key replaces the default text.
            // Type 5 rounds the average to 10 places, type 6 converts to DECIMAL(23,10) before
            // summing, and any other type appends nothing.
            switch (summaryType)
            {
                case 2: // 计数
                    sb.Append(GetSummaryExpression(field, "Count(*)")).AppendFormat(" AS {0}", field.Key); ;
                    sb.Append(",");
                    break;

                case 1: // 合计
                    sb.Append(GetSummaryExpression(field, string.Format("SUM({0})", field.Key))).AppendFormat(" AS {0}", field.Key); ;
                    sb.Append(",");
                    break;

                case 3: // 最大值
                    sb.Append(GetSummaryExpression(field, string.Format("MAX({0})", field.Key))).AppendFormat(" AS {0}", field.Key); ;
                    sb.Append(",");
                    break;

                case 4: // 最小值
                    sb.Append(GetSummaryExpression(field, string.Format("MIN({0})", field.Key))).AppendFormat(" AS {0}", field.Key); ;
                    sb.Append(",");
                    break;

                case 5: // 平均值
                    sb.Append(GetSummaryExpression(field, string.Format("ROUND(AVG({0}),10)", field.Key))).AppendFormat(" AS {0}", field.Key); ;
                    sb.Append(",");
                    break;

                case 6: // 按小数合计
                    sb.Append(GetSummaryExpression(field, string.Format("SUM(CONVERT(DECIMAL(23,10),{0}))", field.Key))).AppendFormat(" AS {0}", field.Key); ;
                    sb.Append(",");
                    break;
            }
        }

        /// <summary>
        /// 获取汇总列的表达式
        /// </summary>
        /// <param name="summaryField">指定汇总列</param>
        /// <param name="expression">默认表达式</param>
        /// <returns></returns>
        private string GetSummaryExpression(Field summaryField, string expression)
        {
            // A custom expression registered under the field's key takes priority over the default
            // aggregate.
            if (FieldExpressions != null
                && FieldExpressions.Keys.Contains(summaryField.Key))
            {
                return FieldExpressions[summaryField.Key].Expression;
            }

            return expression;
        }

        /// <summary>
        /// 单据体汇总SQL构建
        /// </summary>
        /// <param name="tableName">体体SQL</param> 
        /// <param name="summaryFields">构建的汇总单据体字段</param>
        /// <returns></returns>
        public string BuildSqlForSummary(string tableName, List<Field> summaryFields)
        {
            // Entry-level version of the header summary. The inner query selects the summary
            // columns, any columns that expressions depend on, and the entry key with DISTINCT.
            // The outer query aggregates over them. It returns empty when there are no fields or
            // SQLFromAndWhere is blank.
            if (summaryFields.Count == 0 || ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.SQLFromAndWhere))
                return string.Empty;

            StringBuilder sbSQL = new StringBuilder(" SELECT ");

            #region 单据体汇总
            DecimalField decimalField = null;
            BasePropertyField basePropertyField = null;
            List<string> selected = new List<string>();
            HashSet<string> hashSelected = new HashSet<string>();
            // Taken from the first field's entity table only; later fields do not change it, so
            // all summary fields are expected to share one entry table.
            string sEntryPkname = "";   // 单据体的主键
            foreach (var fieldItem in summaryFields)
            {
                bool isText = false;
                decimalField = fieldItem as DecimalField;
                if (decimalField == null)
                {
                    isText = true;
                    basePropertyField = fieldItem as BasePropertyField;
                }
                SelectField selectField = this.QueryInfo.GetSelectField(fieldItem.Key);
                int iType = isText ? basePropertyField.SummaryType : decimalField.SummaryType;
                string sqlFieldName = isText ? ((SelectLookUpField)selectField).GetSelectFieldNameNoAs() : selectField.FullFieldName;
                selected.Add(sqlFieldName + " AS " + fieldItem.Key);
                hashSelected.Add(fieldItem.Key);
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sEntryPkname))
                {
                    sEntryPkname = selectField.EntityTable.EntryPkFullFieldName;
                }
                // Here the aggregates are written straight into the outer SELECT while the inner
                // column list is gathered in selected, which is the reverse of the order used by
                // the header summary.
                FormatExpressionBySummaryType(sbSQL, fieldItem, iType);
            }
            // Same dependency handling as SetRelyOnExpression, but it collects into the list used
            // for the inner SELECT.
            if (this.FieldExpressions != null)
            {
                foreach (FieldExpression item in FieldExpressions.Values)
                {
                    if (item.RelyOnFields != null)
                    {
                        foreach (ExpressionRelyOnField enItem in item.RelyOnFields)
                        {
                            if (!hashSelected.Contains(enItem.FieldKey))
                            {
                                SelectField selectField = this.QueryInfo.GetSelectField(enItem.FieldKey);
                                string sqlField = enItem.IsBaseDataProperty ? ((SelectLookUpField)selectField).GetSelectFieldNameNoAs() : selectField.FullFieldName;
                                selected.Add(sqlField + " AS " + enItem.FieldKey);
                                hashSelected.Add(enItem.FieldKey);
                            }
                        }
                    }
                }
            }
            // Removes the comma after the last aggregate before FROM is appended.
            sbSQL.Remove(sbSQL.Length - 1, 1);
            sbSQL.Append(" FROM ");
            sbSQL.Append("(");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sEntryPkname))
            {
                // Keeping the entry key in the DISTINCT list means two entry rows with equal
                // values stay separate. For example, two entries of 5 sum to 10 instead of
                // collapsing to a single 5, while rows that differ only through duplicated left
                // joins still collapse.
                selected.Add(sEntryPkname);     // 单据体汇总加单据体的主键，解决左联重复
            }
            sbSQL.AppendFormat("SELECT {0} {1} ", " DISTINCT ", string.Join(",", selected));//添加单据体主键 解决排序问题
            sbSQL.Append(this.SQLFromAndWhere);
            // The entry summary filter is joined with WHERE or AND in the same way as the header
            // summary filter.
            if (!string.IsNullOrEmpty(this.EntrySummaryClauseString))
            {
                if (this.SQLFromAndWhere.IndexOf(" WHERE ", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    sbSQL.AppendFormat(" {0} ({1})", " WHERE ", this.EntrySummaryClauseString);
                }
                else
                {
                    sbSQL.AppendFormat("{0} ({1})", " AND ", this.EntrySummaryClauseString);
                }
            }
            sbSQL.Append(") lst ");
            #endregion
            return DbQueryUtils.OptimizeSelectSQL(Context, sbSQL.ToString(), this.QueryInfo.IsParallelQeury);
        }

        /// <summary>
        /// 获取基础资料查询，准备数据
        /// </summary>
        /// <param name="selectField"></param>
        /// <returns></returns>
        protected string GetSelectField(string selectField)
        {
            // Prefixes each comma-separated name with T1. For example, "FID,FNumber" becomes "
            // T1.FID,T1.FNumber". Null or whitespace input is returned unchanged, and spaces after
            // commas are kept as they are.
            if (string.IsNullOrWhiteSpace(selectField))
            {
                return selectField;
            }
            string[] fields = selectField.Split(new char[] { ',' });
            return " T1." + string.Join(",T1.", fields);
        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlString(string value)
        {
            // For example, O'Neil becomes O''Neil, and null stays null. The tree builders call
            // this before putting an id inside quotes.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 是否可以使用树型控件传入的上一次选中的组织ID 来过滤列表数据
        /// </summary>
        /// <param name="tvFilter"></param>
        /// <returns></returns>
        protected bool CanUseSelectedGroupIds(FilterParameter tvFilter)
        {
            // Returns false for a null parameter, for a tree parameter that asks to ignore
            // selected group ids, or when there are no selected ids. For a tree parameter, this
            // and CanUseParamFilterString are never both true.
            if (tvFilter == null) return false;
            if (tvFilter is TreeViewFilterParameter
                && ((TreeViewFilterParameter)tvFilter).IgnoreSelectedGroupIds) return false;
            if (tvFilter.SelectedGroupIds == null) return false;
            if (tvFilter.SelectedGroupIds.Count == 0) return false;
            return true;
        }

        /// <summary>
        /// 该参数是否可以作为过滤条件来过滤查询条件，树型控件，只有"可选择所有节点"属性，才为true
        /// </summary>
        /// <param name="tvFilter"></param>
        /// <returns></returns>
        protected bool CanUseParamFilterString(FilterParameter tvFilter)
        {
            // Returns true only for a tree parameter that ignores selected group ids and carries a
            // non-blank FilterString; that FilterString is then used as the whole group filter.
            if (tvFilter == null) return false;
            if (!(tvFilter is TreeViewFilterParameter)) return false;
            if (!((TreeViewFilterParameter)tvFilter).IgnoreSelectedGroupIds) return false;
            if (string.IsNullOrWhiteSpace(tvFilter.FilterString)) return false;
            return true;
        }


        /// <summary>
        /// Set to true by the constructor.
        /// </summary>
        public bool UserTopSearch { get; set; }

        /// <summary>
        /// Marks selected keys as used, case-insensitively. Flex lookup fields are skipped. Lookup
        /// fields count only when their base property field has SummaryType above 0, and every
        /// other select field counts. Distinct comes before ToDictionary because a repeated key
        /// would make ToDictionary throw.
        /// </summary>
        protected override void AddSelectFieldsToUsedFields()
        {
            var selectFieldKeys = SelectFieldKeys.Distinct().ToDictionary(p => p, StringComparer.InvariantCultureIgnoreCase);
            foreach (var selectField in QueryInfo.SelectFields)
            {
                if (!selectFieldKeys.ContainsKey(selectField.Key)) continue;
                if (selectField is SelectFlexLookUpField) continue; // 辅助资料不做  
                if (selectField is SelectLookUpField)
                {
                    Field field = this.QueryInfo.Businessinfo.GetField(selectField.RealKey);
                    BasePropertyField basePropertyField = field as BasePropertyField;
                    if (basePropertyField != null && basePropertyField.SummaryType > 0)
                    {
                        this.UsedFieldKeys.Add(selectField.Key);
                    }
                }
                else
                {
                    this.UsedFieldKeys.Add(selectField.Key);
                }
            }
        }

        /// <summary>
        /// 创建Select子句
        /// </summary>
        protected override void BuildSQLSelect()
        {
            // Each call starts a new row type and key map, so properties from an earlier build
            // never carry over. The first property registered is fidentityid, the row-number
            // column added by BuilderBillQuerySQL.
            StringBuilder sbSelect = new StringBuilder();
            StringBuilder sbFields = new StringBuilder();
            this.DynamicObjectType = new DynamicObjectType("tempObject");
            this.DynamicObjectType.RegisterSimpleProperty("fidentityid", typeof(long), null, false);
            this.FieldKeyMap = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

            // selected holds column names already written, case-insensitively. listRegisted holds
            // base data keys or aliases that already have an _Id column and a _Ref property, so a
            // reference shared by several fields is added once.
            HashSet<string> selected = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
            var listRegisted = new List<string>();
            foreach (string fieldKey in SelectFieldKeys.Distinct())
            {
                // Keys that have no select field are skipped. The Businessinfo field is still
                // looked up first and passed along for encryption and summary settings.
                SelectField selectField = QueryInfo.GetSelectField(fieldKey);
                Field fieldExt = QueryInfo.Businessinfo.GetField(fieldKey);
                if (selectField == null) continue;

                AddSelectField(sbSelect, sbFields, selected, listRegisted, selectField, fieldExt);

                // A combined field adds itself and then its parts. A part listed in
                // SelectRefFieldsMap adds every mapped select field; any other part is looked up
                // directly. Parts are added with no Businessinfo field, so they get no encryption
                // attributes and no summary column.
                if (selectField is SelectCombinedField)
                {
                    foreach (string combinFieldKey in ((SelectCombinedField)selectField).FieldKeyList)
                    {
                        if (QueryInfo.SelectRefFieldsMap.ContainsKey(combinFieldKey))
                        {
                            var selectFields = QueryInfo.SelectRefFieldsMap[combinFieldKey];
                            foreach (var field in selectFields)
                            {
                                AddSelectField(sbSelect, sbFields, selected, listRegisted, field, null);
                            }
                        }
                        else
                        {
                            selectField = QueryInfo.GetSelectField(combinFieldKey);
                            AddSelectField(sbSelect, sbFields, selected, listRegisted, selectField, null);
                        }
                    }
                }
            }

            // Both builders end with a comma after each item, so one character is removed from
            // each. The check only looks at sbSelect.
            if (sbSelect.Length > 0)
            {
                sbSelect.Remove(sbSelect.Length - 1, 1);
                sbFields.Remove(sbFields.Length - 1, 1);
            }

            // SQLSelect goes into the row query, and SQLFields holds the matching list of aliases.
            this.SQLSelect = sbSelect.ToString();
            this.SQLFields = sbFields.ToString();
        }

        /// <summary>
        /// 添加字段到sql 和动态类型
        /// </summary>
        /// <param name="sbSelect"></param>
        /// <param name="sbFields"></param>
        /// <param name="selected"></param>
        /// <param name="selectField"></param>
        private void AddSelectField(StringBuilder sbSelect, StringBuilder sbFields, HashSet<string> selected, List<string> listRegisted, SelectField selectField, Field fieldExt)
        {
            // 用于翻译返回字段
            AddFieldToSelected(selectField);
            // A column already selected, directly or through a combined field, is not added again.
            if (!(selectField is SelectLookUpField) && !selected.Add(selectField.FieldName)) return;
            // Lookup fields skip the name check above; they are deduplicated by base data key
            // through listRegisted instead.
            if (selectField is SelectLookUpField)
            {
                SelectLookUpField lookUpField = (SelectLookUpField)selectField;
                BaseDataField baseDataField = null;
                BasePropertyField basePropertyField = null;

                if (fieldExt != null)
                {
                    basePropertyField = (fieldExt as BasePropertyField);
                }
                // A complex lookup takes its base data field from ControlField; any other lookup
                // casts LookUpField. Both casts expect a BaseDataField.
                if (selectField is SelectComplexLookUpField)
                {
                    SelectComplexLookUpField au = (SelectComplexLookUpField)lookUpField;
                    baseDataField = au.ControlField as BaseDataField;
                }
                else
                {
                    baseDataField = (BaseDataField)lookUpField.LookUpField;
                }
                // The first time a base data field is seen, its id column is selected as key_Id
                // and registered with a key_Ref reference property. For example, key FUnit gives
                // alias FUnit_Id and property FUnit_Ref. Later lookups on the same key add nothing
                // here.
                if (!listRegisted.Contains(baseDataField.Key))
                {
                    string fiedName = lookUpField.FullFieldName;
                    string fiedAliasName = baseDataField.Key + "_Id";
                    sbSelect.Append(fiedName + CST_SplitAsChar + fiedAliasName).Append(",");
                    sbFields.Append(fiedAliasName).Append(",");
                    selected.Add(fiedName);

                    string propertyName = baseDataField.Key + "_Ref";
                    RegisterRefProperty(baseDataField, fiedAliasName, propertyName);
                    listRegisted.Add(baseDataField.Key);

                    // Text-capable base data and lot fields in OnlyText or TextAndSelect mode also
                    // select the _Text column next to the id and register it as a string property.
                    BaseDataTextField textField = lookUpField.LookUpField as BaseDataTextField;
                    if (textField != null && (textField.InputModel == BaseDataTextField.Enum_InputModel.OnlyText || textField.InputModel == BaseDataTextField.Enum_InputModel.TextAndSelect))
                    {
                        sbSelect.Append(lookUpField.FullFieldName + "_Text" + CST_SplitAsChar + textField.Key + "_Text").Append(",");
                        sbFields.Append(textField.Key + "_Text").Append(",");
                        DynamicObjectType.RegisterSimpleProperty(textField.Key + "_Text", typeof(string), null, false);
                    }
                    else
                    {
                        LotField lotTextField = lookUpField.LookUpField as LotField;
                        if (lotTextField != null && (lotTextField.InputModel == LotField.Enum_InputModel.OnlyText || lotTextField.InputModel == LotField.Enum_InputModel.TextAndSelect))
                        {
                            sbSelect.Append(lookUpField.FullFieldName + "_Text" + CST_SplitAsChar + lotTextField.Key + "_Text").Append(",");
                            sbFields.Append(lotTextField.Key + "_Text").Append(",");
                            DynamicObjectType.RegisterSimpleProperty(lotTextField.Key + "_Text", typeof(string), null, false);
                        }
                    }
                }
                // A base property with a summary type also selects its own column, so the summary
                // queries and row data can read it. It is added to sbSelect and the row type only,
                // not to sbFields.
                if (basePropertyField != null
                    && basePropertyField.SummaryType > 0)
                {
                    sbSelect.Append(selectField.GetSelectFieldName()).Append(",");
                    RegisterProperty(selectField, fieldExt);
                }
            }
            else if (selectField is SelectFlexLookUpField)
            {
                // Flex lookups build an alias from the base data key and the field's RealKey, let
                // the entity table adjust it, and deduplicate on that alias. The column comes from
                // the source table alias, and the property is named RealKey_key_Ref.
                SelectFlexLookUpField lookUpField = (SelectFlexLookUpField)selectField;
                BaseDataField baseDataField = (BaseDataField)lookUpField.LookUpField2;
                string fiedAliasName = string.Format("{0}_{1}_Id", baseDataField.Key, lookUpField.RealKey);
                string vscFieldAlias, fieldAliasFullName;
                vscFieldAlias = lookUpField.EntityTable.GetRefFieldAs(fiedAliasName, baseDataField.Key);
                if (listRegisted == null
                    || (listRegisted != null && !listRegisted.Contains(vscFieldAlias)))
                {
                    fieldAliasFullName = string.Format("{0}.{1}", lookUpField.SrcTable.TableNameAs, baseDataField.Key);
                    sbSelect.Append(fieldAliasFullName + CST_SplitAsChar + vscFieldAlias).Append(",");
                    sbFields.Append(vscFieldAlias).Append(",");
                    selected.Add(fieldAliasFullName);

                    string propertyName = string.Format("{0}_{1}_Ref", lookUpField.RealKey, baseDataField.Key);
                    RegisterRefProperty(baseDataField, vscFieldAlias, propertyName);
                    listRegisted.Add(vscFieldAlias);
                }
            }
            else if (selectField is SelectAttachmentField)
            {
                //附件字段
                sbSelect.Append(selectField.GetSelectFieldName()).Append(",");
                sbFields.Append(selectField.FieldName).Append(",");
                this.RegisterAttaRefProperty(selectField, fieldExt as AttachmentField);
            }
            else if (selectField is SelectImageField)
            {
                //图片字段
                SelectImageField imageField = (SelectImageField)(selectField as SelectImageField);
                // The link flag is passed to GetSelectFieldNameEx, so the same field can yield a
                // different column expression depending on how file fields are displayed.
                sbSelect.Append(imageField.GetSelectFieldNameEx(_isFileFieldListDispLink)).Append(",");
                sbFields.Append(selectField.FieldName).Append(",");
                this.RegisterImageFieldProperty(selectField, fieldExt);
            }
            else if (selectField is SelectFileUpdateField)
            {
                //文件字段
                SelectFileUpdateField fileupdateField = (SelectFileUpdateField)(selectField as SelectFileUpdateField);
                // File columns follow the same link-flag selection as images, but always get a
                // normal property.
                sbSelect.Append(fileupdateField.GetSelectFieldNameEx(_isFileFieldListDispLink)).Append(",");
                sbFields.Append(selectField.FieldName).Append(",");
                RegisterProperty(selectField, fieldExt);
            }
            else
            {
                // Every other field type selects its usual column and registers a simple property
                // named after FieldName.
                sbSelect.Append(selectField.GetSelectFieldName()).Append(",");
                sbFields.Append(selectField.FieldName).Append(",");
                RegisterProperty(selectField, fieldExt);
            }
        }

        /// <summary>
        /// 注册图片字段
        /// </summary>
        /// <param name="selectField"></param>
        /// <param name="fieldExt"></param>
        private void RegisterImageFieldProperty(SelectField selectField, Field fieldExt)
        {
            // In link mode the column is registered as a string, and only if the name is not
            // taken. Otherwise it goes through RegisterProperty with the field's own type and
            // attributes.
            if (this._isFileFieldListDispLink)
            {
                DynamicProperty property;
                //列表返回原始类型可能会导致无法序列化为javascript对象url返回正常
                if (!DynamicObjectType.Properties.TryGetValue(selectField.FieldName, out property))
                {
                    //兼容原来的非链接的方式，保留字段
                    DynamicObjectType.RegisterSimpleProperty(selectField.FieldName, typeof(string), null, false);
                }
            }
            else
            {
                this.RegisterProperty(selectField, fieldExt);
            }
        }


        /// <summary>
        /// 添加附件的引用属性
        /// </summary>
        /// <param name="selectField"></param>
        /// <param name="field"></param>
        private void RegisterAttaRefProperty(SelectField selectField, AttachmentField field)
        {
            // With no AttachmentField nothing is registered, although the caller has already
            // selected the column.
            if (field == null)
            {
                return;
            }

            // The id column is tied to a PropertyName_File complex property. If the referenced
            // form's Id is a string, the id property defaults to an empty string; otherwise it
            // defaults to null. The complex property is marked DbIgnore and aliased to the id
            // column name.
            string refFiledProperty = field.PropertyName + "_File";

            ReferenceAttribute reference = new ReferenceAttribute(refFiledProperty);
            reference.ReferenceObjectProperty = refFiledProperty;
            List<Attribute> listAttributes = new List<Attribute>();
            listAttributes.Add(reference);
            Type propertyType = field.RefFormDynamicObjectType.Properties["Id"].PropertyType;
            object defaultValue = null;
            if (propertyType == typeof(string))
            {
                defaultValue = string.Empty;
            }

            DynamicObjectType.RegisterSimpleProperty(selectField.FieldName,selectField.PropertyType, defaultValue, false, listAttributes.ToArray());

            DynamicObjectType.RegisterComplexProperty(refFiledProperty,
                      field.RefFormDynamicObjectType,
                      false, new DbIgnoreAttribute(),
                      new SimplePropertyAttribute() { Alias = selectField.FieldName });
        }

        /// <summary>
        /// Registers a pair of properties. The first is a simple id property, typed like the
        /// referenced form's Id, with a reference attribute that names the complex property. The
        /// second is a complex property of the referenced form's type, marked DbIgnore and aliased
        /// to the id column.
        /// </summary>
        private void RegisterRefProperty(BaseDataField field, string fieldName, string refPropertyName)
        {
            // 创建子表单引用属性
            ReferenceAttribute reference = new ReferenceAttribute(refPropertyName);
            reference.ReferenceObjectProperty = refPropertyName;
            List<Attribute> listAttributes = new List<Attribute>();
            listAttributes.Add(reference);
            Type propertyType = field.RefFormDynamicObjectType.Properties["Id"].PropertyType;

            DynamicObjectType.RegisterSimpleProperty(fieldName, propertyType, null, false, listAttributes.ToArray());

            DynamicObjectType.RegisterComplexProperty(refPropertyName,
                      field.RefFormDynamicObjectType,
                      false, new DbIgnoreAttribute(),
                      new SimplePropertyAttribute() { Alias = fieldName });
        }

        /// <summary>
        /// Encrypted fields and fields with a CVP provider get a SimplePropertyAttribute with their
        /// table group, encryption and key settings. Value-type properties get ValueTypeConverter.
        /// A name that is already registered is left alone, so the first registration wins.
        /// </summary>
        private void RegisterProperty(SelectField selectField, Field field)
        {
            List<Attribute> listAttributes = new List<Attribute>();
            if (field != null)
            {
                if (field.GetFieldEncrty() || !string.IsNullOrEmpty(field.CvpProviderId))
                {
                    //创建table
                    SimplePropertyAttribute simpleProperty = new SimplePropertyAttribute();
                    simpleProperty.TableGroup = field.Suffix;
                    simpleProperty.Encrypt = field.GetFieldEncrty();
                    simpleProperty.FieldEncryptionType = field.GetFieldEncryptionType();
                    simpleProperty.SecretKey = field.SecretKey;
                    simpleProperty.CvpProviderId = field.CvpProviderId;
                    listAttributes.Add(simpleProperty);
                }
            }

            if (typeof(ValueType).IsAssignableFrom(selectField.PropertyType))
            {
                listAttributes.Add(new PropertyConverterAttribute(typeof(Metadata.FieldConverter.ValueTypeConverter)));
            }

            DynamicProperty property = null;
            if (!DynamicObjectType.Properties.TryGetValue(selectField.FieldName, out property))
            {
                DynamicObjectType.RegisterSimpleProperty(selectField.FieldName, selectField.PropertyType, null, false, listAttributes.ToArray());
            }
        }

        /// <summary>
        /// 创建基础资料树 SQL （理论上只压成一行，一张表）
        /// </summary>
        /// <param name="groupNodeInfo"></param>
        /// <param name="tvFilter"></param>
        /// <param name="groupTableName"></param>            
        /// <param name="groupFieldAliasName"></param>          
        /// <param name="groupTblPKFieldName"></param>         
        /// <param name="tableName"></param>
        /// <returns></returns>
        public List<string> BuildSqlForBaseDataTree(List<GroupNodeInfo> groupNodeInfo, FilterParameter tvFilter, string groupTableName, string groupFieldAliasName, string groupTblPKFieldName, ref string tableName, bool displayChildData = false)
        {
            // Picks the group filter in one of three ways, builds the list SQL with it, wraps the
            // row query as TLIST and adds any single-org prefix. This method does not call
            // InitJoinTables or InitSqlParams itself.
            string ids = string.Join(",", groupNodeInfo.Select(p => p.Id));


            List<string> listSql = new List<string>();

            string sqlGroupWhere = string.Empty;
            if (tvFilter != null && tvFilter.SelectedGroupIds != null && tvFilter.SelectedGroupIds.Count > 0)
            {
                // With selected ids and no FilterString, each entry becomes a "VALUE = KEY"
                // condition, joined with OR. The upper-cased Value text forms the left side. When
                // that Value text parses as an integer, Key is written bare; otherwise Key is
                // escaped and quoted. A non-empty FilterString is used as it is instead.
                if (string.IsNullOrEmpty(tvFilter.FilterString) && !ListUtils.IsEmpty(tvFilter.SelectedGroupIds))
                {
                    List<string> groupConditions = new List<string>();
                    foreach (var item in tvFilter.SelectedGroupIds)
                    {
                        if (StringUtils.IsInt(item.Value.ToString()))
                        {
                            groupConditions.Add(item.Value.ToString().ToUpperInvariant() + " = " + item.Key);
                        }
                        else
                        {
                            groupConditions.Add(item.Value.ToString().ToUpperInvariant() + " = '" + EscapeSqlString(item.Key) + "'");
                        }
                    }
                    sqlGroupWhere = string.Join(" OR ", groupConditions);
                }
                else
                {
                    sqlGroupWhere = tvFilter.FilterString;
                }
            }
            else
            {
                List<string> list = new List<string>();

                if (!string.IsNullOrEmpty(ids))
                {
                    // Ids come from groupNodeInfo. Remove drops only the first "0", so "0,12,15"
                    // becomes ["12","15"], and an empty list leaves the group filter blank.
                    list = ids.Split(new char[] { ',' }).ToList<string>();
                    list.Remove("0");
                }
                // The select field whose full name matches the group column has its table added to
                // SelectTables if it is missing, so the group column is joined.
                var sf = QueryInfo.SelectFields.FirstOrDefault(f => StringUtils.EqualsIgnoreCase(f.FullFieldName, groupFieldAliasName));
                //如果是引用，这里的表的顺序需要重新调整
                if (sf!=null && SelectTables.All(e=>e.Key!=sf.EntityTable.Key))
                {
                    SelectTables.Add(sf.EntityTable);
                }

                if (list.Count > 0)
                {
                    if (!displayChildData)
                    {
                        // Without child data, the ids filter the group table inside an EXISTS. For
                        // example, ids 12 and 15, table T_G, key FID and column t0.FG give
                        // EXISTS(SELECT 1 FROM T_G TGRP01 WHERE t0.FG = TGRP01.FID AND TGRP01.FID
                        // IN(12,15)). If any id is not an integer, all ids are quoted and escaped.
                        if (list.Count == 1)
                        {
                            // With one id, list[0] holds it; a numeric id is left unquoted, and
                            // anything else is quoted with its quotes doubled.
                            bool isInt = StringUtils.IsInt(list[0]);
                            sqlGroupWhere = isInt ?
                                string.Format("TGRP01.{0}={1}", groupTblPKFieldName, list[0])
                                : string.Format("TGRP01.{0}='{1}'", groupTblPKFieldName, EscapeSqlString(list[0]));
                        }
                        else
                        {
                            bool isInt = list.All(id => StringUtils.IsInt(id));
                            sqlGroupWhere = isInt ?
                                string.Format("TGRP01.{0} IN({1})", groupTblPKFieldName, string.Join(",", list))
                                : string.Format("TGRP01.{0} IN('{1}')", groupTblPKFieldName, string.Join("','", list.Select(EscapeSqlString)));
                        }
                        sqlGroupWhere = string.Format("EXISTS(SELECT 1 FROM {0} TGRP01 WHERE {1} = TGRP01.{2} AND {3})", groupTableName, groupFieldAliasName, groupTblPKFieldName, sqlGroupWhere);
                    }
                    else
                    {
                        // With child data, a group matches if it is one of the nodes or lies under
                        // one. Each node's path is its trimmed FullParentId plus "." plus its Id.
                        // For example, ".1" and Id 5 give ".1.5", which matches FFULLPARENTID
                        // ".1.5" or anything LIKE ".1.5.%". This loop reads groupNodeInfo
                        // directly, so a 0 id is not removed here.
                        string sql = "EXISTS(SELECT 1 FROM {0} TGRP01 WHERE (TGRP01.{3} IN({1}) OR ({2})) AND TGRP01.{3}={4} )";
                        List<string> ary = new List<string>();
                        List<string> ids2 = new List<string>();
                        string fullId = "";
                        foreach (var ranger in groupNodeInfo)
                        {
                            fullId = string.IsNullOrWhiteSpace(ranger.FullParentId) ? "" : ranger.FullParentId.Trim();
                            fullId = fullId + "." + ranger.Id.ToString();
                            ary.Add(string.Format("TGRP01.FFULLPARENTID LIKE  '{0}.%' OR TGRP01.FFULLPARENTID='{0}'", EscapeSqlString(fullId)));
                            ids2.Add(ranger.Id.ToString());
                        }
                        string idList = ids2.All(id => StringUtils.IsInt(id))
                            ? string.Join(",", ids2)
                            : "'" + string.Join("','", ids2.Select(EscapeSqlString)) + "'";
                        sqlGroupWhere = string.Format(sql, groupTableName, idList, string.Join(" OR ", ary), groupTblPKFieldName, groupFieldAliasName);

                    }
                }
            }
            // The group filter is applied to the whole list query. The row query is then wrapped
            // as TLIST and gets the single-org WITH prefix when one was built.
            listSql = this.BuildSqlNotAddTempTable(sqlGroupWhere);
            listSql[0] = string.Format(" select * from ({0}) {1} ", listSql[0], "TLIST");
            listSql[0]=this.GetDialectSqlWithSingleOrgQuery(listSql[0]);

            return listSql;
        }

        /// <summary>
        /// 构建SQL , 不添加临时表
        /// isPkTmpTbExport:是否为导出至PkTmp临时表的SQL
        /// </summary>
        /// <param name="strGroupSql"></param>
        /// <returns></returns>
        private List<string> BuildSqlNotAddTempTable(string strGroupSql, bool isPkTmpTbExport = false)
        {
            // FROM is built before SELECT, and SQLFrom is read below for every FROM clause written
            // here.
            this.BuildSQLFROM();

            #region Step 1 创建 sqlSelect

            // NOTE : 创建select字句
            this.BuildSQLSelect();
            #endregion

            #region Step3 创建 sqlPkSelect

            // NOTE : 创建之前已经主键排序 主键创建
            string orderbyover;
            // ROW_NUMBER needs an ORDER BY, so the header key is used when no sort order is set.
            if (!string.IsNullOrEmpty(this.OrderByClauseString))
            {
                orderbyover = this.OrderByClauseString;
            }
            else
            {
                orderbyover = this.pkFullname;
            }

            #endregion

            #region Step 5 拼写SQL语句

            // sbFromCondition collects FROM plus every filter and ends up in SQLFromAndWhere.
            // sbWhereCondition is what the row and count queries use; it is either a copy of
            // sbFromCondition or, for single-org queries, a rewritten form.
            StringBuilder sbWhereCondition = new StringBuilder();
            StringBuilder sbFromCondition = new StringBuilder();

            #region  FromCondition
            sbFromCondition.Append(" FROM ");
            sbFromCondition.AppendLine(this.SQLFrom);
            // Export mode leaves this marker line right after the FROM tables and before any
            // WHERE.
            if (isPkTmpTbExport)
            {
                sbFromCondition.AppendLine("/* PkTmpTbExport Placeholder */");
            }
            // The first filter added is introduced with WHERE, and each later one with AND. Every
            // block resets linkOperator after appending, so the order of blocks decides only which
            // one gets WHERE.
            string linkOperator = " WHERE ";
            // WHERE FilterString
            if (!string.IsNullOrEmpty(this.WhereConditionString))
            {
                sbFromCondition.Append(linkOperator).AppendLine(this.WhereConditionString);
                linkOperator = " AND ";
            }

            // 快速搜索
            if (!string.IsNullOrEmpty(this.FilterClauseString))
            {
                sbFromCondition.Append(linkOperator);
                sbFromCondition.Append("(");
                sbFromCondition.Append(this.FilterClauseString);
                sbFromCondition.AppendLine(")");
                linkOperator = " AND ";
            }
            #region v1.2

            if (!string.IsNullOrEmpty(this.DynamicFilterPermissionString))
            {
                sbFromCondition.Append(linkOperator);
                sbFromCondition.Append("(").Append(this.DynamicFilterPermissionString).AppendLine(")");
                linkOperator = " AND ";
            }

            if (!string.IsNullOrEmpty(this.DataRuleFilterString))
            {
                sbFromCondition.Append(linkOperator);
                sbFromCondition.Append("(").Append(this.DataRuleFilterString).AppendLine(")");
                linkOperator = " AND ";
            }
            #endregion
            var filter = this.BuildExtExistsSQLWHERE();
            if (!string.IsNullOrEmpty(filter))
            {
                sbFromCondition.Append(linkOperator);
                sbFromCondition.Append("(").Append(filter).AppendLine(")");
                linkOperator = " AND ";
            }

            #region v1.1
            // The organisation filter is added only outside the standard edition. It is skipped
            // when the data rule already filters by organisation and IsEnableOrgCondDistinct is
            // on. For ListType "2" in a multi-org context with IsF8DisableZeroOrg set, zero
            // organisation ids are excluded.
            if (!Context.IsStandardEdition())
            {
                if (!DataRuleIsUseOrgFilter
                || !KDConfiguration.Current.IsEnableOrgCondDistinct)
                {//行权限 过滤组织时 可以排除该过滤条件；
                    bool containsZeroOrg = true;
                    if (ListType == "2" && this.Context.IsMultiOrg && KDConfiguration.Current.IsF8DisableZeroOrg)
                    {//启用多组织时，F7界面，如果配置了排除“零组织”，那么SQL语句需要排除IssuerOrgID与UserOrgID为零的用户，使其无法显示
                        containsZeroOrg = false;
                    }
                    string secSqlwhere1 = this.BuildOrgFilter(IsIsolationOrg, true, containsZeroOrg);
                    if (!StringUtils.IsEmpty(secSqlwhere1))
                    {
                        sbFromCondition.AppendLine(linkOperator).Append(secSqlwhere1);
                        linkOperator = " AND ";
                    }
                }
            }
            #endregion

            #region 单据类型过滤条件
            // When the query has a form-id field, rows are limited to this form's Id, unless the
            // form sets IsNotUseFormIdForFilter to 1.
            if (this.QueryInfo.FormIdField != null)
            {
                var form = this.QueryInfo.Businessinfo.GetForm();
                if (form.IsNotUseFormIdForFilter != 1)
                {
                    sbFromCondition.AppendLine(linkOperator)
                    .Append(this.QueryInfo.FormIdField.FullFieldName).Append(" = ")
                    .Append("'").Append(form.Id).Append("'");
                    linkOperator = " AND ";
                }
            }
            #endregion
            #endregion

            // whereLinkOperator tracks the connector for sbWhereCondition separately, because the
            // single-org branch can write its own WHERE.
            string whereLinkOperator = linkOperator;
            #region 单组织查询
            // The single-org rewrite runs outside the standard edition when IsSingleForQuery is
            // set and the isolation org list is empty or has more than one entry. A subquery
            // collects the master keys of every row that passes the filters, and the main query
            // keeps rows whose key equals their own master key and appears among them.
            if (!Context.IsStandardEdition() && this.IsSingleForQuery
                && (ListUtils.IsEmpty(this.IsolationOrgList) || this.IsolationOrgList.Count > 1))
            {
                var form = this.QueryInfo.Businessinfo.GetForm();
                var entity = this.QueryInfo.Businessinfo.GetEntity(0);
                string tableAlias = entity.TableAlias;
                string withTableName = tableAlias + "sfq";
                StringBuilder sbSingleOrg = new StringBuilder();
                sbSingleOrg.Append(" SELECT ");
                singleOrgQueryConddialect = "";
                // On databases other than SQL Server, or when IsLookupSearchUseWith is set, the
                // key set becomes a WITH table that is joined with INNER JOIN. Its text is
                // translated to the database dialect and stored in singleOrgQueryConddialect,
                // which later becomes the statement prefix.
                if (this.Context.DatabaseType != DatabaseType.MS_SQL_Server || KDConfiguration.Current.IsLookupSearchUseWith)
                {
                    sbSingleOrg.AppendFormat(" DISTINCT {0}.{1} ", tableAlias, form.MasterPKFieldName);
                    sbSingleOrg.AppendLine("").Append(sbFromCondition.ToString());
                    singleOrgQueryConddialect = string.Format("WITH {0} AS ({1})", withTableName, Kingdee.BOS.SQL.TransUtil.Translate(sbSingleOrg.ToString(), (int)Context.DatabaseType));
                    sbWhereCondition.AppendLine("").Append(" FROM ");
                    sbWhereCondition.AppendLine(this.SQLFrom);
                    sbWhereCondition.AppendLine(string.Format("{0}{1}{2}{3}.{4}={1}.{5} ", " INNER JOIN ", withTableName, " ON ", tableAlias, form.PkFieldName, form.MasterPKFieldName));
                }
                else
                {
                    sbSingleOrg.AppendFormat(" {0}.{1} ", tableAlias, form.MasterPKFieldName);
                    sbSingleOrg.AppendLine("").Append(sbFromCondition.ToString());
                    sbWhereCondition.AppendLine("").Append(" FROM ");
                    sbWhereCondition.AppendLine(this.SQLFrom);
                    string singleOrgWhere = string.Format("{0}.{1}={0}.{2} AND EXISTS(SELECT 1 FROM ({3}) {4} WHERE {5})",
                        tableAlias, form.PkFieldName, form.MasterPKFieldName, sbSingleOrg.ToString(), withTableName,
                        string.Format("{0}.{1}={2}.{1}", tableAlias, form.MasterPKFieldName, withTableName));
                    // This branch already writes WHERE, so the group filter appended later to
                    // this text is joined with AND.
                    sbWhereCondition.Append(" WHERE ");
                    sbWhereCondition.AppendLine(singleOrgWhere);
                    whereLinkOperator = " AND ";
                }
            }
            else
            {
                // Without the single-org rewrite, clearing the prefix here stops a WITH clause
                // from an earlier build being added to this build's statements.
                singleOrgQueryConddialect = "";
                sbWhereCondition.AppendLine("").Append(sbFromCondition.ToString());
            }
            #endregion

            #region 将strGroupSql转化为在整个sql的语意下
            // The group filter goes into both texts, so the summary queries built from
            // SQLFromAndWhere and the list queries filter the same groups.
            if (!StringUtils.IsEmpty(strGroupSql))
            {
                //因为与strGroupSql共用一个前缀linkOperator，如果strGroupSql为空，则不能影响其他条件
                sbWhereCondition.AppendLine(string.Format(" {0} ({1})", whereLinkOperator, strGroupSql));

                sbFromCondition.AppendLine(string.Format("{0} ({1})", linkOperator, strGroupSql));
                linkOperator = " AND ";
            }
            this.SQLFromAndWhere = sbFromCondition.ToString();
            string strFrom = sbWhereCondition.ToString();
            #endregion

            // For a track query that includes the bill header, the track form keeps one row per
            // header key; otherwise the plain row and count queries are built.
            if (this.IsTrackQueryAndContainBillHeader)
            {
                return BuilderTrackQuery4Header(orderbyover, strFrom);
            }
            else
            {
                return BuilderBillQuerySQL(orderbyover, strFrom, isPkTmpTbExport);
            }
            #endregion
        }
        /// <summary>
        /// 根据dialect还原sql 
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        string GetDialectSqlWithSingleOrgQuery(string sql)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(singleOrgQueryConddialect))
            {
                sql = string.Format("/*dialect*/{0} {1}", singleOrgQueryConddialect, Kingdee.BOS.SQL.TransUtil.Translate(sql, (int)Context.DatabaseType));
            }
            return sql;
        }

        /// <summary>
        /// 构建完整的SQL
        /// </summary>
        /// <param name="orderbyover"></param>
        /// <param name="fromWhereSql"></param>
        /// <param name="isPkTmpTbExport"></param>
        /// <returns></returns>
        private List<string> BuilderBillQuerySQL(string orderbyover, string fromWhereSql, bool isPkTmpTbExport = false)
        {
            // Returns three statements in fixed order: the row query, count(1), and count(distinct
            // header key). For example, 2 bills with 3 entry rows each give count(1) = 6 and the
            // distinct count = 2. The count queries get their prefix here; the caller adds it to
            // the row query.
            List<string> listSql = new List<string>();
            //列表字段排序此语句没有FilterString参数 需要到程序中代入
            string sqlCountByQry = string.Format("select count(1) {0} ", fromWhereSql);
            sqlCountByQry = DbQueryUtils.OptimizeSelectSQL(this.Context, sqlCountByQry, this.QueryInfo.IsParallelQeury);
            sqlCountByQry=this.GetDialectSqlWithSingleOrgQuery(sqlCountByQry);
            //计数使用的SQL
            string sqlCount = string.Format("select count(distinct {0}) {1} ", this.pkFullname, fromWhereSql);
            sqlCount = DbQueryUtils.OptimizeSelectSQL(this.Context, sqlCount, this.QueryInfo.IsParallelQeury);
            sqlCount = this.GetDialectSqlWithSingleOrgQuery(sqlCount);

            //分页SQL
            //返回數據SQL
            string strSql;
            // Export mode takes row identities from PkTmp.FIDENTITYID. Otherwise fidentityid is
            // ROW_NUMBER over orderbyover.
            if (isPkTmpTbExport)
            {
                strSql = string.Format("select {0},PkTmp.FIDENTITYID {1} ", this.SQLSelect, fromWhereSql);
            }
            else
            {
                strSql = string.Format("select {0},ROW_NUMBER() OVER(ORDER BY {1} ) fidentityid {2} ", this.SQLSelect, orderbyover, fromWhereSql);
            }
            listSql.Add(strSql);
            listSql.Add(sqlCountByQry);
            listSql.Add(sqlCount);
            return listSql;
        }

        /// <summary>
        /// Keeps only the first numbered row for each header key. t0 numbers the full rows, t1
        /// numbers key-only rows with the same ORDER BY and FROM, and t0 rows are kept where their
        /// number equals the smallest t1 number for that key. The result is then renumbered. The
        /// distinct count is returned in both count slots.
        /// </summary>
        private List<string> BuilderTrackQuery4Header(string orderbyover, string fromWhereSql)
        {
            List<string> listSql = new List<string>();
            var s = this.SQLSelect.Split(',');

            StringBuilder selects = new StringBuilder();

            foreach (var fd in s)
            {
                // Each comma-separated item in SQLSelect must contain the " As " separator; index
                // 1 is the alias after it, which the outer query selects. The trailing comma lets
                // ROW_NUMBER follow directly.
                selects.Append(fd.Split(new String[] { CST_SplitAsChar }, System.StringSplitOptions.None)[1]).Append(",");
            }
            //计数使用的SQL
            string sqlCount = string.Format("select count(distinct {0}) {1} ", this.pkFullname, fromWhereSql);
            sqlCount = DbQueryUtils.OptimizeSelectSQL(this.Context, sqlCount, this.QueryInfo.IsParallelQeury);
            sqlCount = this.GetDialectSqlWithSingleOrgQuery(sqlCount);

            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select {0} ROW_NUMBER() OVER(ORDER BY fidentityid ) fidentityid from (", selects);
            sql.AppendFormat("select {0},ROW_NUMBER() OVER(ORDER BY {1} ) fidentityid {2} ", this.SQLSelect, orderbyover, fromWhereSql);
            sql.AppendLine(") t0 ");

            // The match works because t0 and t1 number rows from identical ORDER BY and FROM text,
            // so the same row gets the same number in both.
            sql.AppendLine("where t0.fidentityid=(select MIN(t1.fidentityid) from (");
            sql.AppendFormat("select {0},ROW_NUMBER() OVER(ORDER BY {1} ) fidentityid {2} ", this.pkFullname, orderbyover, fromWhereSql);
            sql.AppendFormat(") t1 where t0.{0}=t1.{0}) ", this._pkname);
            listSql.Add(sql.ToString());
            listSql.Add(sqlCount);
            listSql.Add(sqlCount);
            return listSql;
        }

        /// <summary>
        /// Only the last dictionary entry counts: its key is the group column and its value is the
        /// comma list of ids. With a null or empty dictionary, groupIds stays 0, and after "0" is
        /// removed no ids remain.
        /// </summary>
        public List<string> BuildSqlForTree(Dictionary<string, object> SelectedGroupIds, FilterParameter tvFilter, ref string tableName)
        {
            List<string> listSql = new List<string>();

            StringBuilder sbWhere = new StringBuilder();

            #region v 1.1
            string groupField = "";
            object groupIds = 0;
            List<string> idsArr = new List<string>();
            if (SelectedGroupIds != null)
            {
                foreach (var item in SelectedGroupIds)
                {
                    groupField = item.Key;
                    groupIds = item.Value;
                }
            }
            // Remove drops the first "0" only, so "0,7" becomes ["7"].
            idsArr = groupIds.ToString().Split(new char[] { ',' }).ToList<string>();
            idsArr.Remove("0");
            var sf = QueryInfo.GetSelectField(groupField);
            //如果是引用，这里的表的顺序需要重新调整
            if (sf != null && SelectTables.All(e => e.Key != sf.EntityTable.Key))
            {
                SelectTables.Add(sf.EntityTable);
            }

            // tvFilter is used without a null check here, so callers must pass a parameter object.
            string filterString = GetRealExpress(tvFilter.FilterString);

            if (CanUseSelectedGroupIds(tvFilter))
            {
                #region
                // Selected ids apply only when the resolved FilterString is empty; otherwise that
                // string replaces the id filter. Unlike the base data tree, ids are always quoted.
                // For example, ids 3 and 4 give " (F = '3' or F = '4'  )".
                if (string.IsNullOrEmpty(filterString))
                {
                    if (idsArr.Count > 0 && sf != null)
                    {
                        #region v.1.1
                        if (idsArr.Count == 1)
                        {
                            // With one id, idsArr[0] is quoted. Because "0" was removed from
                            // idsArr, a value like "0,7" filters on its non-zero id alone.
                            sbWhere.AppendLine(sf.FullFieldName + " = '" + EscapeSqlString(idsArr[0]) + "'");
                        }
                        else
                        {
                            string orString = " (";
                            foreach (string id in idsArr)
                            {
                                orString = orString + sf.FullFieldName + " = '" + EscapeSqlString(id) + "' or ";
                            }
                            // Substring drops the trailing "or " left after the last id, and the
                            // group is then closed with " )".
                            orString = orString.Substring(0, orString.Length - 3) + " )";
                            sbWhere.Append(orString);
                        }
                        #endregion
                    }
                }
                else
                {
                    sbWhere.Append(filterString);
                }
                #endregion
            }
            else if (CanUseParamFilterString(tvFilter))
            {
                sbWhere.AppendLine(filterString);
            }
            else
            {
                #region  v1.1
                // When the parameter allows neither path, the ids still filter the group column,
                // but only if a select field exists for it.
                if (idsArr.Count > 0)
                {
                    if (sf != null)
                    {
                        if (idsArr.Count == 1)
                        {
                            sbWhere.AppendLine(sf.FullFieldName + " = '" + EscapeSqlString(idsArr[0]) + "'");
                        }
                        else
                        {
                            string orString = " (";
                            foreach (string id in idsArr)
                            {
                                orString = orString + sf.FullFieldName + " = '" + EscapeSqlString(id) + "' or ";
                            }
                            orString = orString.Substring(0, orString.Length - 3) + " )";
                            sbWhere.Append(orString);
                        }
                    }
                }
                #endregion
            }

            #endregion


            // NOTE: 结束
            //初始化参数
            this.InitJoinTables();
            this.InitSqlParams();
            string strGroupSql = sbWhere.ToString();

            listSql = this.BuildSqlNotAddTempTable(strGroupSql);

            listSql[0] = string.Format(" select * from ({0}) {1} ", listSql[0], "TLIST");
            listSql[0] = this.GetDialectSqlWithSingleOrgQuery(listSql[0]);
            return listSql;
        }

        /// <summary>
        /// 构建SQL (普通查询)
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public List<string> BuildSqlForList(ref string tableName)
        {
            // This is the plain list entry point: join tables and parameters are set up first, no
            // group filter is applied, and the row query is wrapped as TLIST.
            this.InitJoinTables();
            this.InitSqlParams();

            string strGroupSql = string.Empty;
            List<string> listSql = this.BuildSqlNotAddTempTable(strGroupSql);
            listSql[0] = string.Format(" select * from ({0}) {1} ", listSql[0], "TLIST");
            listSql[0] = this.GetDialectSqlWithSingleOrgQuery(listSql[0]);

            return listSql;
        }

        /// <summary>
        /// 构建查询用于导出至PkTmp临时表的SQL
        /// </summary>
        [Obsolete("请使用BuildSqlsForListByPkTmpTbExport获取全部SQL")]
        public string BuildSqlForListByPkTmpTbExport()
        {
            // This method always throws; BuildSqlsForListByPkTmpTbExport returns the export
            // statements instead.
            throw new NotSupportedException();
        }
      
        /// <summary>
        /// Builds in export mode, so the row query reads PkTmp.FIDENTITYID and is not wrapped as
        /// TLIST; it only gets the single-org prefix.
        /// </summary>
        public List<string> BuildSqlsForListByPkTmpTbExport()
        {
            this.InitJoinTables();
            this.InitSqlParams();

            var listSql = this.BuildSqlNotAddTempTable(string.Empty, true);
            listSql[0] = this.GetDialectSqlWithSingleOrgQuery(listSql[0]);
            return listSql;
        }

        /// <summary>
        /// 构建 检查同步最新版本用SQL 
        /// </summary>
        /// <returns>primarykey value array</returns>
        public Tuple<string, List<SqlParam>> BuidSqlForSynSQl(Kingdee.BOS.Core.List.ListSelectedRowCollection rows)
        {
            // Re-reads the given rows using SQLSelect and SQLFrom from an earlier build. The WHERE
            // clause holds only the key list, and the builder's existing SqlParams are copied in.
            // With no rows the clause is 0=1, which returns nothing.
            StringBuilder sbSQL = new StringBuilder();
            sbSQL.Append(" SELECT ");
            sbSQL.Append(this.SQLSelect);
            sbSQL.Append(" FROM ");

            sbSQL.AppendLine(this.SQLFrom);
            sbSQL.AppendLine(" WHERE ");
            List<SqlParam> parameterList = new List<SqlParam>();
            if (SqlParams != null)
            {
                parameterList.AddRange(SqlParams);
            }
            if (rows.Count == 0)
            {
                sbSQL.Append(" 0=1 ");
            }
            else
            {
                string[] pksValue;
                string keyField = string.Empty;
                // The first row decides the key: header keys and pkFullname when it has no
                // EntryEntityKey, and entry keys and EntryPkFullName otherwise.
                if(StringUtils.IsEmpty(rows[0].EntryEntityKey))
                {
                    pksValue = rows.GetPrimaryKeyValues();
                    keyField = this.pkFullname;
                }
                else
                {
                    pksValue = rows.GetEntryPrimaryKeyValues();
                    keyField = this.EntryPkFullName;
                }                
                // Duplicate keys are removed before the table parameter is filled. A null result
                // is not replaced, yet pksValue.Length is read below, so a key array is expected
                // whenever rows is non-empty.
                if (pksValue!=null)
                {
                    pksValue= pksValue.Distinct().ToArray();
                }

                // Non-string keys are passed as an integer table parameter and string keys as a
                // varchar table parameter. Both are named @PKValue, and the IN list comes from
                // GetSqlWithCardinality for that parameter.
                if (QueryInfo.Businessinfo.GetForm().PkFieldType!= EnumPkFieldType.STRING)
                {
                    var pkSelect=Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(pksValue.Length, "@PKValue", 1, false);

                    parameterList.Add(new SqlParam("@PKValue", KDDbType.udt_inttable, pksValue)); 
                    sbSQL.Append(keyField).Append(" in ("+pkSelect+" )");
                }
                else
                {
                    var pkSelect=Kingdee.BOS.Util.StringUtils.GetSqlWithCardinality(pksValue.Length, "@PKValue", 2, false);
                    parameterList.Add(new SqlParam("@PKValue", KDDbType.udt_varchartable, pksValue));
                    sbSQL.Append(keyField).Append(" in (" + pkSelect + " )");

                }
            }
            return Tuple.Create(sbSQL.ToString(), parameterList);
        }
    }
}
