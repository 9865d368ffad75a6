// IxbeNo.FIN.App.Core.SqlParamStringBuilder and the ToSqlParamItem extensions, as 049's
// ARPortalService uses them: values formatted into the SQL text become parameters ("@p0", "@p1", ...) collected in
// SqlParams, which the caller hands to DBUtils with the text.
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;

namespace IxbeNo.FIN.App.Core
{
    /// <summary>A value to be written into SQL as a parameter (see SqlParamStringBuilder.AppendFormat).</summary>
    public class SqlParamItem
    {
        public SqlParamItem(object value, KDDbType dbType, char prefix)
        {
            this.Value = value;
            this.DbType = dbType;
            this.Prefix = prefix;
        }

        public object Value { get; private set; }
        public KDDbType DbType { get; private set; }
        public char Prefix { get; private set; }
    }

    public static class SqlParamItemExtensions
    {
        public static SqlParamItem ToSqlParamItem(this long value, char prefix)
        {
            return new SqlParamItem(value, KDDbType.Int64, prefix);
        }

        public static SqlParamItem ToSqlParamItem(this DateTime value, char prefix)
        {
            return new SqlParamItem(value, KDDbType.DateTime, prefix);
        }
    }

    public class SqlParamStringBuilder
    {
        private readonly StringBuilder _sql = new StringBuilder();
        private int _next;

        public SqlParamStringBuilder()
        {
            this.SqlParams = new List<SqlParam>();
        }

        /// <summary>The parameters of the text written so far.</summary>
        public List<SqlParam> SqlParams { get; private set; }

        /// <summary>
        /// Formats as StringBuilder.AppendFormat, except that each SqlParamItem argument is written as a new parameter
        /// name and its value added to SqlParams.
        /// </summary>
        public SqlParamStringBuilder AppendFormat(string format, params object[] args)
        {
            object[] values = new object[args == null ? 0 : args.Length];
            for (int i = 0; i < values.Length; i++)
            {
                SqlParamItem item = args[i] as SqlParamItem;
                if (item == null)
                {
                    values[i] = args[i];
                    continue;
                }
                string name = item.Prefix + "p" + (_next++);
                this.SqlParams.Add(new SqlParam(name, item.DbType, item.Value));
                values[i] = name;
            }
            _sql.AppendFormat(format, values);
            return this;
        }

        public SqlParamStringBuilder Append(string value)
        {
            _sql.Append(value);
            return this;
        }

        public SqlParamStringBuilder AppendLine(string value)
        {
            _sql.AppendLine(value);
            return this;
        }

        /// <summary>Empties the text and its parameters.</summary>
        public SqlParamStringBuilder Clear()
        {
            _sql.Clear();
            this.SqlParams.Clear();
            _next = 0;
            return this;
        }

        public override string ToString()
        {
            return _sql.ToString();
        }
    }
}
