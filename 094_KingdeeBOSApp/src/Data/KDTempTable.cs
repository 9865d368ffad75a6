// The table model of a session work table that DBUtils.CreateDynamicSessionTempTable /
// CreateDynamicSessionTempTableIndex turn into KSQL DDL (058 StockInvService.SumLevels.cs). Types: the KSQL column kinds used.
using System;
using System.Collections.Generic;
using System.Text;

namespace Kingdee.BOS.App.Data.Object
{
    public enum KSQLDataType
    {
        Int,
        Decimal,
        Varchar,
        NVarchar,
        DateTime
    }

    /// <summary>A column's default value (KSQL literal text).</summary>
    public class KDDefault
    {
        public KDDefault(KSQLDataType dataType, string value)
        {
            this.DataType = dataType;
            this.Value = value;
        }

        public KSQLDataType DataType { get; private set; }
        public string Value { get; private set; }
    }

    public class KDColumn
    {
        public KDColumn(string name, KSQLDataType dataType, bool nullable)
            : this(name, dataType, 0, 0, nullable, null)
        {
        }

        public KDColumn(string name, KSQLDataType dataType, bool nullable, KDDefault defaultValue)
            : this(name, dataType, 0, 0, nullable, defaultValue)
        {
        }

        public KDColumn(string name, KSQLDataType dataType, int length, int scale, bool nullable)
            : this(name, dataType, length, scale, nullable, null)
        {
        }

        public KDColumn(string name, KSQLDataType dataType, int length, int scale, bool nullable, KDDefault defaultValue)
        {
            this.Name = name;
            this.DataType = dataType;
            this.Length = length;
            this.Scale = scale;
            this.Nullable = nullable;
            this.Default = defaultValue;
        }

        public string Name { get; private set; }
        public KSQLDataType DataType { get; private set; }
        public int Length { get; private set; }
        public int Scale { get; private set; }
        public bool Nullable { get; private set; }
        public KDDefault Default { get; private set; }

        /// <summary>The column's KSQL definition, e.g. "FQTY DECIMAL(23,10) DEFAULT 0 NOT NULL".</summary>
        public string ToKSql()
        {
            StringBuilder sql = new StringBuilder(this.Name).Append(' ');
            switch (this.DataType)
            {
                case KSQLDataType.Int: sql.Append("INT"); break;
                case KSQLDataType.Decimal: sql.AppendFormat("DECIMAL({0},{1})", this.Length, this.Scale); break;
                case KSQLDataType.Varchar: sql.AppendFormat("VARCHAR({0})", this.Length); break;
                case KSQLDataType.NVarchar: sql.AppendFormat("NVARCHAR({0})", this.Length); break;
                case KSQLDataType.DateTime: sql.Append("DATETIME"); break;
            }
            if (this.Default != null)
            {
                sql.Append(" DEFAULT ").Append(this.Default.DataType == KSQLDataType.Varchar || this.Default.DataType == KSQLDataType.NVarchar
                    ? "'" + this.Default.Value.Replace("'", "''") + "'" : this.Default.Value);
            }
            sql.Append(this.Nullable ? " NULL" : " NOT NULL");
            return sql.ToString();
        }
    }

    /// <summary>A work table: its columns; Name is given when the table is created.</summary>
    public class KDTempTable
    {
        private readonly List<KDColumn> _columns = new List<KDColumn>();

        public string Name { get; set; }

        public IList<KDColumn> Columns { get { return this._columns; } }

        public void AddCol(KDColumn column)
        {
            this._columns.Add(column);
        }

        /// <summary>"(col1 ..., col2 ...)" for CREATE TABLE.</summary>
        public string ToKSqlColumns()
        {
            return "(" + string.Join(", ", this._columns.ConvertAll(c => c.ToKSql())) + ")";
        }
    }

    public class KDIndex
    {
        public KDIndex(string name, List<string> columns)
        {
            this.Name = name;
            this.Columns = columns;
        }

        public string Name { get; private set; }
        public List<string> Columns { get; private set; }
        /// <summary>The table the index is on.</summary>
        public string TabName { get; set; }

        /// <summary>
        /// The CREATE INDEX statement. Index names are per schema in PostgreSQL (per table elsewhere), so the database
        /// names the index: work tables of one kind would otherwise give the same name twice.
        /// </summary>
        public string ToKSql()
        {
            return string.Format("CREATE INDEX ON {0} ({1})", this.TabName, string.Join(",", this.Columns));
        }
    }
}
