using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS
{
    /// <summary>
    /// A statement over one table that is driven by the rows of a DataTable, run by the application server's DBUtils
    /// (BatchUpdate, BatchDelete, ExecuteReader, ExecuteDynamicObject): each where expression matches a column of the
    /// DataTable against a column of the table (of the table or of a joined one, by alias); each set expression gives a
    /// table column the value of a DataTable column. WhereSql is a further condition on every row.
    /// </summary>
    public class BatchSqlParam
    {
        private readonly List<BatchSqlExpression> _setExpressions = new List<BatchSqlExpression>();

        private readonly List<BatchSqlExpression> _whereExpressions = new List<BatchSqlExpression>();

        private readonly List<string> _joinExpressions = new List<string>();

        public BatchSqlParam(string tableName, DataTable table)
            : this(tableName, table, string.Empty)
        {
        }

        public BatchSqlParam(string tableName, DataTable table, string whereSql)
        {
            this.TableName = tableName;
            this.Table = table;
            this.WhereSql = whereSql;
        }

        public string TableName { get; private set; }

        /// <summary>The rows that drive the statement.</summary>
        public DataTable Table { get; private set; }

        public string WhereSql { get; private set; }

        /// <summary>The alias of the table in the statement (joins and where expressions name it).</summary>
        public string TableAliases { get; set; }

        /// <summary>The select list kept with the parameter (callers hand it to DBUtils.ExecuteReader).</summary>
        public string SelectFields { get; set; }

        /// <summary>
        /// An index statement ("CREATE INDEX ... ON {0}(column)") for a table holding the rows. DBUtils sends the rows
        /// as parameters, not as a table, so it makes no such table and the index is not run.
        /// </summary>
        public string IndexSql { get; set; }

        public IList<BatchSqlExpression> SetExpressions
        {
            get { return this._setExpressions; }
        }

        public IList<BatchSqlExpression> WhereExpressions
        {
            get { return this._whereExpressions; }
        }

        public IList<string> JoinExpressions
        {
            get { return this._joinExpressions; }
        }

        /// <summary>The table column takes the value of the DataTable column.</summary>
        public void AddSetExpression(string dtColumnName, KDDbType dbType, string tableColumnName)
        {
            this._setExpressions.Add(new BatchSqlExpression(dtColumnName, dbType, tableColumnName, null));
        }

        /// <summary>The table column takes the expression made of expressionFormat, {0} standing for the DataTable column's value (e.g. "FQTY-{0}").</summary>
        public void AddSetExpression(string dtColumnName, KDDbType dbType, string tableColumnName, string expressionFormat)
        {
            this._setExpressions.Add(new BatchSqlExpression(dtColumnName, dbType, tableColumnName, null) { ExpressionFormat = expressionFormat });
        }

        /// <summary>The table column (of the table itself) equals the DataTable column.</summary>
        public void AddWhereExpression(string dtColumnName, KDDbType dbType, string tableColumnName)
        {
            this.AddWhereExpression(dtColumnName, dbType, tableColumnName, null);
        }

        /// <summary>The column of the table or joined table that tableAlias names equals the DataTable column.</summary>
        public void AddWhereExpression(string dtColumnName, KDDbType dbType, string tableColumnName, string tableAlias)
        {
            this._whereExpressions.Add(new BatchSqlExpression(dtColumnName, dbType, tableColumnName, tableAlias));
        }

        /// <summary>A join clause (" inner join T2 b on b.FID = a.FID") put after the table.</summary>
        public void AddJoinExpression(string joinSql)
        {
            if (!string.IsNullOrWhiteSpace(joinSql))
            {
                this._joinExpressions.Add(joinSql);
            }
        }
    }

    /// <summary>A DataTable column paired with a table column (and the alias of the table it stands in).</summary>
    public class BatchSqlExpression
    {
        public BatchSqlExpression(string dtColumnName, KDDbType dbType, string tableColumnName, string tableAlias)
        {
            this.DataTableColumnName = dtColumnName;
            this.DbType = dbType;
            this.TableColumnName = tableColumnName;
            this.TableAlias = tableAlias;
        }

        public string DataTableColumnName { get; private set; }

        public KDDbType DbType { get; private set; }

        public string TableColumnName { get; private set; }

        public string TableAlias { get; private set; }

        /// <summary>A set expression's format ({0} = the DataTable value); null: the value itself.</summary>
        public string ExpressionFormat { get; set; }
    }
}
