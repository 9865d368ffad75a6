// Kingdee.BOS.App.Core (part 098; for 010): the query service behind 073 QueryServiceHelper.
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.App.Core.Query
{
    /// <summary>
    /// The query service behind QueryServiceHelper (ServiceFactory maps IQueryService to this class): a query by
    /// field keys on a form's metadata becomes SQL through Kingdee.BOS.Core's DynamicSqlBuilder and runs through
    /// DBUtils. The form is the parameter's BusinessInfo, else the metadata of its FormId.
    /// </summary>
    public class QueryService : IQueryService
    {
        public DynamicObjectCollection GetDynamicObjectCollection(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList = null)
        {
            string querySql;
            return this.GetDynamicObjectCollectionAndQuerySql(ctx, para, paramList, out querySql);
        }

        public DynamicObjectCollection GetDynamicObjectCollectionAndQuerySql(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList, out string querySql)
        {
            List<SqlParam> parameters = new List<SqlParam>();
            querySql = this.BuildQuerySql(ctx, para, parameters);
            if (paramList != null)
            {
                parameters.AddRange(paramList);
            }
            DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx, querySql, null, null, CommandType.Text, parameters.ToArray());
            // Paging by the parameter: rows from StartRow, at most Limit of them, at most TopRowCount in all.
            int take = para.Limit > 0 ? para.Limit : int.MaxValue;
            if (para.TopRowCount > 0 && para.TopRowCount < take)
            {
                take = para.TopRowCount;
            }
            if (para.StartRow <= 0 && rows.Count <= take)
            {
                return rows;
            }
            DynamicObjectCollection page = new DynamicObjectCollection(rows.DynamicCollectionItemPropertyType);
            for (int i = Math.Max(para.StartRow, 0); i < rows.Count && page.Count < take; i++)
            {
                page.Add(rows[i]);
            }
            return page;
        }

        /// <summary>
        /// The query BuildQuerySql makes, in its clauses (each without its keyword): select list, tables with their joins, the
        /// where conditions ANDed as there, order by, and the builder's table aliases; callers add to them and run
        /// ToSqlQueryString. The builder's own parameters are not carried (a QueryObject holds none).
        /// </summary>
        public QueryObject GetQueryObject(Context ctx, QueryBuilderParemeter para)
        {
            ClauseBuilder builder = new ClauseBuilder(ctx, LoadInfo(ctx, para).GetQueryInfo(), para.FilterClauseWihtKey, para.OrderByClauseWihtKey, para.SelectItems);
            builder.BuildSqlForQuery();
            List<string> conditions = new List<string>();
            if (!string.IsNullOrEmpty(builder.WhereConditionString))
            {
                conditions.Add(builder.WhereConditionString);
            }
            foreach (string condition in new[] { builder.FilterClauseString, builder.DynamicFilterPermissionString, builder.DataRuleFilterString })
            {
                if (!string.IsNullOrEmpty(condition))
                {
                    conditions.Add("(" + condition + ")");
                }
            }
            QueryObject query = new QueryObject();
            query.SQLSelect = builder.SQLSelect;
            query.SQLFields = builder.SQLFields;
            query.SQLFrom = builder.SQLFrom;
            query.SQLWhere = string.Join(" AND ", conditions);
            query.SQLOrderBy = builder.OrderByClauseString;
            query.IsDistincted = para.IsDistincted;
            query.TopRowCount = para.TopRowCount;
            query.DicTableAlias = builder.TableAliases;
            return query;
        }

        /// <summary>
        /// DynamicSqlBuilder over the parameter's select items, with its table aliases readable: each item is written as
        /// "&lt;column, base-data property, expression or constant&gt; As &lt;its name&gt;" (an item without "as" keeps the field's column
        /// name, a base-data property "Field_Property", a constant or expression the name its item made; a field or property that
        /// the form does not know is left out, as the builder leaves out an unknown key). Fields named by
        /// properties and expressions are resolved here, before the builder writes its joins; a base-data property that
        /// the field does not list is read from the base-data form's metadata.
        /// </summary>
        private class ClauseBuilder : DynamicSqlBuilder
        {
            private readonly List<KeyValuePair<string, string>> selectList = new List<KeyValuePair<string, string>>();

            public ClauseBuilder(Context context, Kingdee.BOS.Core.Metadata.QueryElement.QueryInfo queryInfo, string filterCondition, string orderByCondition, List<SelectorItemInfo> selectedFields)
                : base(context, queryInfo, filterCondition, orderByCondition, selectedFields)
            {
                HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (SelectorItemInfo item in selectedFields)
                {
                    string column;
                    string name = item.PropertyName;
                    if (item is SelectorConstItemInfo)
                    {
                        column = item.Key;
                    }
                    else if (item is SelectorDialectItemInfo)
                    {
                        column = ((SelectorDialectItemInfo)item).GetSelectString();
                    }
                    else if (item is SelectorExprItemInfo)
                    {
                        column = this.GetRealExpress(item.Key);
                    }
                    else if (item is SelectorRefItemInfo)
                    {
                        column = this.GetRealName(item.GetSelectFieldKey());
                        if (this.QueryInfo.GetSelectField(item.GetSelectFieldKey()) == null)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        Kingdee.BOS.Core.Metadata.QueryElement.SelectField field = this.QueryInfo.GetSelectField(item.Key);
                        if (field == null)
                        {
                            continue;
                        }
                        column = field.GetSelectFieldNameNoAs();
                        if (StringUtils.EqualsIgnoreCase(name, item.Key))
                        {
                            name = field.FieldName;
                        }
                    }
                    if (names.Add(name))
                    {
                        this.selectList.Add(new KeyValuePair<string, string>(column, name));
                    }
                }
            }

            public Dictionary<string, string> TableAliases { get { return this.DicTableAlias; } }

            protected override void BuildSQLSelect()
            {
                this.SQLSelect = string.Join(",", this.selectList.ConvertAll(p => p.Key + " As " + p.Value));
                this.SQLFields = string.Join(",", this.selectList.ConvertAll(p => p.Value));
            }

            protected override BusinessInfo LoadRefBusinessInfo(string refFormId)
            {
                IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(this.Context);
                try
                {
                    FormMetadata metadata = metaDataService.Load(this.Context, refFormId) as FormMetadata;
                    return metadata == null ? null : metadata.BusinessInfo;
                }
                finally
                {
                    ServiceFactory.CloseService(metaDataService);
                }
            }
        }

        private static BusinessInfo LoadInfo(Context ctx, QueryBuilderParemeter para)
        {
            BusinessInfo info = para.BusinessInfo;
            if (info == null)
            {
                IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(ctx);
                try
                {
                    info = ((FormMetadata)metaDataService.Load(ctx, para.FormId)).BusinessInfo;
                }
                finally
                {
                    ServiceFactory.CloseService(metaDataService);
                }
            }
            return info;
        }

        private string BuildQuerySql(Context ctx, QueryBuilderParemeter para, List<SqlParam> parameters)
        {
            BusinessInfo info = para.BusinessInfo;
            if (info == null)
            {
                IMetaDataService metaDataService = ServiceFactory.GetMetaDataService(ctx);
                try
                {
                    info = ((FormMetadata)metaDataService.Load(ctx, para.FormId)).BusinessInfo;
                }
                finally
                {
                    ServiceFactory.CloseService(metaDataService);
                }
            }
            DynamicSqlBuilder builder = new ClauseBuilder(ctx, info.GetQueryInfo(), para.FilterClauseWihtKey, para.OrderByClauseWihtKey, para.SelectItems);
            string sql = builder.BuildSqlForQuery();
            if (string.IsNullOrEmpty(sql))
            {
                throw new KDException("QueryService", string.Format("No field of \"{0}\" is known to form {1}.", string.Join(",", para.SelectItems.ConvertAll(p => p.Key)), info.GetForm().Id));
            }
            if (para.IsDistincted)
            {
                sql = sql.Replace(" SELECT ", " SELECT DISTINCT ");
            }
            parameters.AddRange(para.SqlParams);
            parameters.AddRange(builder.SqlParams);
            return sql;
        }

        // The members below have no caller in the parts that build; they say so when called.
        public DynamicObjectCollection GetQuickLookupList(Context ctx, QuickLookupParemeter para, List<SqlParam> paramList = null) { throw NotInBuild("GetQuickLookupList"); }
        public DynamicObjectCollection GetMemberwiseDynamicObject(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList = null) { throw NotInBuild("GetMemberwiseDynamicObject"); }
        public DataTable GetDataTable(Context ctx, QueryBuilderParemeter para, List<SqlParam> paramList = null) { throw NotInBuild("GetDataTable"); }
        public DataTable GetDataTable(Context ctx, QueryBuilderParemeter para, bool isSupportPaging, List<SqlParam> paramList = null) { throw NotInBuild("GetDataTable"); }
        public bool AddRecentSearchSelectData(Context ctx, Kingdee.BOS.Log.RecentSearchData data) { throw NotInBuild("AddRecentSearchSelectData"); }

        private static NotSupportedException NotInBuild(string member)
        {
            return new NotSupportedException("QueryService." + member + " is not in this build.");
        }
    }
}
