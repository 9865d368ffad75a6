using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;

namespace IxbeNo.Core.MFG.EntityHelper.SqlMeta
{
    /// <summary>
    /// A column of a statement: its name, the value (SQL expression) put into it, the alias it is
    /// selected under, and its type when a table is created from the fields.
    /// </summary>
    [Serializable]
    public class SqlFieldItem : ISqlMetaItem
    {
        public SqlFieldItem()
        {
            this.AllowNull = true;
            this.DbType = DbType.String;
        }

        public string Name { get; set; }

        /// <summary>
        /// SQL expression of the value (null writes NULL)
        /// </summary>
        public object Value { get; set; }

        public string Alias { get; set; }

        public DbType DbType { get; set; }

        public bool AllowNull { get; set; }

        public bool IsPrimaryKey { get; set; }

        public string DefaultValue { get; set; }

        /// <summary>
        /// The select-list text: "value alias" (the value is the name when none is set).
        /// </summary>
        public string ToSelectSqlString()
        {
            string value = this.Value == null ? this.Name : this.Value.ToString();
            if (string.IsNullOrWhiteSpace(value))
            {
                value = "NULL";
            }
            return string.IsNullOrWhiteSpace(this.Alias) ? value : string.Format("{0} {1}", value, this.Alias);
        }

        public override string ToString()
        {
            return this.ToSelectSqlString();
        }
    }

    [Serializable]
    public class SqlFieldItemCollection : List<SqlFieldItem>
    {
        /// <summary>
        /// The fields as a select list, comma separated, in their order.
        /// </summary>
        public string ToSelectSqlString()
        {
            return string.Join(",", this.Select(p => p.ToSelectSqlString()));
        }

        public override string ToString()
        {
            return this.ToSelectSqlString();
        }
    }

    /// <summary>
    /// A table of a statement: the master table (the from table) or a table joined to it.
    /// </summary>
    [Serializable]
    public class SqlTableItem : ISqlMetaItem
    {
        public SqlTableItem()
        {
            this.JoinTypeString = "inner join";
        }

        public string Name { get; set; }

        public string AliasName { get; set; }

        public bool IsMasterTable { get; set; }

        /// <summary>
        /// inner join, left join ...
        /// </summary>
        public string JoinTypeString { get; set; }

        /// <summary>
        /// The join condition with its own "on", as written after the table (e.g. "on t1.FID=t2.FID")
        /// </summary>
        public string JoinOnString { get; set; }

        public override string ToString()
        {
            return string.IsNullOrWhiteSpace(this.AliasName) ? this.Name : string.Format("{0} {1}", this.Name, this.AliasName);
        }
    }

    [Serializable]
    public class SqlTableItemCollection : List<SqlTableItem>
    {
        /// <summary>
        /// "from master alias" followed by each joined table with its join type and condition, in
        /// their order.
        /// </summary>
        public string ToFromSqlString()
        {
            SqlTableItem master = this.FirstOrDefault(p => p.IsMasterTable) ?? this.FirstOrDefault();
            if (master == null)
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(" from {0} \r\n", master);
            foreach (SqlTableItem item in this)
            {
                if (object.ReferenceEquals(item, master))
                {
                    continue;
                }
                sb.AppendFormat(" {0} {1} {2} \r\n", item.JoinTypeString, item, item.JoinOnString);
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            return this.ToFromSqlString();
        }
    }

    /// <summary>
    /// A variable declared for a statement batch; VarName is the name as written in the SQL of the
    /// database type (SQL Server variables start with @).
    /// </summary>
    [Serializable]
    public class SqlVarItem : ISqlMetaItem
    {
        public SqlVarItem(DatabaseType databaseType)
        {
            this.DatabaseType = databaseType;
            this.DbType = DbType.String;
        }

        public DatabaseType DatabaseType { get; private set; }

        public string Name { get; set; }

        public DbType DbType { get; set; }

        public string VarName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(this.Name) || this.DatabaseType != DatabaseType.MS_SQL_Server || this.Name.StartsWith("@"))
                {
                    return this.Name;
                }
                return "@" + this.Name;
            }
        }

        /// <summary>
        /// The token that stands for the variable in SQL text written before the database type is
        /// known; it is replaced by VarName (022 CopyTempBillDataAction). The form "#Name#" is
        /// chosen here (no file gives one): it holds no regular-expression metacharacter.
        /// </summary>
        public string PlaceHolderName
        {
            get { return "#" + this.Name + "#"; }
        }

        public override string ToString()
        {
            return this.VarName;
        }
    }

    /// <summary>
    /// The variables of a batch, by name (case-insensitive).
    /// </summary>
    [Serializable]
    public class SqlVarItemCollection : KeyedCollection<string, SqlVarItem>
    {
        public SqlVarItemCollection() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        protected override string GetKeyForItem(SqlVarItem item)
        {
            return item.Name;
        }
    }
}
