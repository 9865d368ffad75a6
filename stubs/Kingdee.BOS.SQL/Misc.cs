// Stand-in for Kingdee.BOS.SQL's formatter, dialect translation and exceptions. The callers write
// their SQL in the SQL Server form; this stand-in has no dialect translator, so TransUtil and the
// formatters give that text unchanged for every database type.
using System.Text;
using Kingdee.BOS.SQL.Dom.Expr;

namespace Kingdee.BOS.SQL
{
    public static class TransUtil
    {
        /// <summary>The SQL for the database type (the int of DatabaseType); handed on as written.</summary>
        public static string Translate(string sql, int dbType)
        {
            return sql;
        }
    }
}

namespace Kingdee.BOS.SQL.Formater
{
    public class SQLFormater
    {
        private readonly StringBuilder buffer = new StringBuilder();

        public void FormatExpr(SqlExpr expr)
        {
            expr.Output(buffer);
        }

        public string GetBuffer()
        {
            return buffer.ToString();
        }
    }

    public static class FormaterFactory
    {
        public static SQLFormater GetFormater(int dbType)
        {
            return new SQLFormater();
        }
    }
}

namespace Kingdee.BOS.SQL.Exception
{
    public class ParserException : System.Exception
    {
        public ParserException(string message) : base(message)
        {
        }
    }

    public class NotSupportedException : System.Exception
    {
        public NotSupportedException() : base("not supported")
        {
        }
    }
}
