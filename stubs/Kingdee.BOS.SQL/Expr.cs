// Stand-in for Kingdee.BOS.SQL.Dom.Expr / Kingdee.BOS.SQL.Dom: the nodes of a parsed SQL condition
// expression. Callers walk them by runtime type, rewrite identifiers and literals in place, and
// print the tree back as SQL text (parentheses are put back from operator precedence).
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.SQL.Dom;

namespace Kingdee.BOS.SQL.Dom.Expr
{
    /// <summary>Operator codes of SqlBinaryOpExpr.Operator.</summary>
    public static class SqlBinaryOperator
    {
        public const int Dot = 1;
        public const int Eqality = 10;
        public const int LessThanOrGreater = 11;
        public const int LessThan = 13;
        public const int GreaterThan = 14;
        public const int LessThanOrEqual = 15;
        public const int GreaterThanOrEqual = 16;
        public const int NotLessThan = 17;
        public const int NotGreaterThan = 18;
        public const int Like = 19;
        public const int NotLike = 20;
        public const int Is = 21;
        public const int IsNot = 22;
        public const int Escape = 23;
        public const int Add = 30;
        public const int Sub = 31;
        public const int Concat = 32;
        public const int BitwiseAnd = 33;
        public const int BitwiseOr = 34;
        public const int BitwiseXor = 35;
        public const int Mul = 40;
        public const int Div = 41;
        public const int Mod = 42;
        public const int BooleanAnd = 50;
        public const int BooleanOr = 51;

        internal static string Text(int op)
        {
            switch (op)
            {
                case Dot: return ".";
                case Eqality: return "=";
                case LessThanOrGreater: return "<>";
                case LessThan: return "<";
                case GreaterThan: return ">";
                case LessThanOrEqual: return "<=";
                case GreaterThanOrEqual: return ">=";
                case NotLessThan: return "!<";
                case NotGreaterThan: return "!>";
                case Like: return "LIKE";
                case NotLike: return "NOT LIKE";
                case Is: return "IS";
                case IsNot: return "IS NOT";
                case Escape: return "ESCAPE";
                case Add: return "+";
                case Sub: return "-";
                case Concat: return "||";
                case BitwiseAnd: return "&";
                case BitwiseOr: return "|";
                case BitwiseXor: return "^";
                case Mul: return "*";
                case Div: return "/";
                case Mod: return "%";
                case BooleanAnd: return "AND";
                case BooleanOr: return "OR";
            }
            throw new NotSupportedException("operator " + op);
        }

        internal static int Precedence(int op)
        {
            switch (op)
            {
                case BooleanOr: return 1;
                case BooleanAnd: return 2;
                case Add:
                case Sub:
                case Concat:
                case BitwiseAnd:
                case BitwiseOr:
                case BitwiseXor: return 5;
                case Mul:
                case Div:
                case Mod: return 6;
                case Dot: return 9;
                default: return 4;
            }
        }
    }

    /// <summary>The same operator codes under the names IxbeNo.SCM.App.Core uses.</summary>
    public static class SqlOperator
    {
        public const int Equal = SqlBinaryOperator.Eqality;
        public const int NotEqual = SqlBinaryOperator.LessThanOrGreater;
    }

    public abstract class SqlExpr
    {
        // binding strength used to decide where parentheses go: 1 OR, 2 AND, 3 NOT, 4 predicates, 5 + -, 6 * /, 7 unary, 8 operand
        internal virtual int Precedence
        {
            get { return 8; }
        }

        internal abstract void Output(StringBuilder sb);

        public string toString()
        {
            StringBuilder sb = new StringBuilder();
            Output(sb);
            return sb.ToString();
        }

        public string ToStringNotTabFuncFormat()
        {
            return toString();
        }

        public override string ToString()
        {
            return toString();
        }

        internal static void OutputChild(StringBuilder sb, SqlExpr child, bool paren)
        {
            if (paren) sb.Append('(');
            child.Output(sb);
            if (paren) sb.Append(')');
        }
    }

    public class SqlIdentifierExpr : SqlExpr
    {
        public string value;
        private string orgValue;

        public SqlIdentifierExpr(string value)
        {
            this.value = value;
            orgValue = value;
        }

        public void setValue(string value)
        {
            this.value = value;
        }

        /// <summary>The name as parsed, before any setValue.</summary>
        public string getOrgValue()
        {
            return orgValue;
        }

        internal override void Output(StringBuilder sb)
        {
            sb.Append(value);
        }
    }

    public class SqlBinaryOpExpr : SqlExpr
    {
        public SqlExpr left;
        public SqlExpr right;
        public int Operator;

        public SqlBinaryOpExpr(SqlExpr left, int op, SqlExpr right)
        {
            this.left = left;
            Operator = op;
            this.right = right;
        }

        internal override int Precedence
        {
            get { return SqlBinaryOperator.Precedence(Operator); }
        }

        internal override void Output(StringBuilder sb)
        {
            if (Operator == SqlBinaryOperator.Dot)
            {
                left.Output(sb);
                sb.Append('.');
                right.Output(sb);
                return;
            }
            int p = Precedence;
            OutputChild(sb, left, left.Precedence < p);
            sb.Append(' ').Append(SqlBinaryOperator.Text(Operator)).Append(' ');
            bool assoc = Operator == SqlBinaryOperator.BooleanAnd || Operator == SqlBinaryOperator.BooleanOr
                || Operator == SqlBinaryOperator.Add || Operator == SqlBinaryOperator.Mul;
            SqlBinaryOpExpr rb = right as SqlBinaryOpExpr;
            bool paren = right.Precedence < p || (right.Precedence == p && !(assoc && rb != null && rb.Operator == Operator));
            OutputChild(sb, right, paren);
        }
    }

    public class SqlNotExpr : SqlExpr
    {
        public SqlExpr expr;

        public SqlNotExpr(SqlExpr expr)
        {
            this.expr = expr;
        }

        internal override int Precedence
        {
            get { return 3; }
        }

        internal override void Output(StringBuilder sb)
        {
            sb.Append("NOT ");
            OutputChild(sb, expr, expr.Precedence < 3);
        }
    }

    public class SqlUnaryExpr : SqlExpr
    {
        public string op;
        public SqlExpr expr;

        public SqlUnaryExpr(string op, SqlExpr expr)
        {
            this.op = op;
            this.expr = expr;
        }

        internal override int Precedence
        {
            get { return 7; }
        }

        internal override void Output(StringBuilder sb)
        {
            sb.Append(op);
            OutputChild(sb, expr, expr.Precedence < 7);
        }
    }

    public class SqlCharExpr : SqlExpr
    {
        public string text;

        public SqlCharExpr(string text)
        {
            this.text = text;
        }

        internal override void Output(StringBuilder sb)
        {
            sb.Append('\'').Append((text ?? string.Empty).Replace("'", "''")).Append('\'');
        }
    }

    public class SqlNCharExpr : SqlExpr
    {
        public string text;

        public SqlNCharExpr(string text)
        {
            this.text = text;
        }

        internal override void Output(StringBuilder sb)
        {
            sb.Append("N'").Append((text ?? string.Empty).Replace("'", "''")).Append('\'');
        }
    }

    public class SqlIntExpr : SqlExpr
    {
        public string text;

        public SqlIntExpr(string text)
        {
            this.text = text;
        }

        internal override void Output(StringBuilder sb)
        {
            sb.Append(text);
        }
    }

    public class SqlLongExpr : SqlIntExpr
    {
        public SqlLongExpr(string text) : base(text)
        {
        }
    }

    public class SqlDoubleExpr : SqlIntExpr
    {
        public SqlDoubleExpr(string text) : base(text)
        {
        }
    }

    public class SqlNullExpr : SqlExpr
    {
        internal override void Output(StringBuilder sb)
        {
            sb.Append("NULL");
        }
    }

    /// <summary>Text kept as written: @variables, ?, {ts'...'} escapes, *.</summary>
    public class SqlRawExpr : SqlExpr
    {
        public string text;

        public SqlRawExpr(string text)
        {
            this.text = text;
        }

        internal override void Output(StringBuilder sb)
        {
            sb.Append(text);
        }
    }

    public class SqlMethodInvokeExpr : SqlExpr
    {
        public string methodName;
        public SqlExpr owner;
        public bool distinct;
        public string castType;
        public List<SqlExpr> parameters = new List<SqlExpr>();

        public SqlMethodInvokeExpr(string methodName)
        {
            this.methodName = methodName;
        }

        internal override void Output(StringBuilder sb)
        {
            if (owner != null)
            {
                owner.Output(sb);
                sb.Append('.');
            }
            sb.Append(methodName).Append('(');
            if (distinct) sb.Append("DISTINCT ");
            for (int i = 0; i < parameters.Count; i++)
            {
                if (i > 0) sb.Append(", ");
                parameters[i].Output(sb);
            }
            if (castType != null) sb.Append(" AS ").Append(castType);
            sb.Append(')');
        }
    }

    public class SqlCaseExpr : SqlExpr
    {
        public SqlExpr valueExpr;
        public List<KeyValuePair<SqlExpr, SqlExpr>> items = new List<KeyValuePair<SqlExpr, SqlExpr>>();
        public SqlExpr elseExpr;

        internal override void Output(StringBuilder sb)
        {
            sb.Append("CASE");
            if (valueExpr != null)
            {
                sb.Append(' ');
                valueExpr.Output(sb);
            }
            foreach (KeyValuePair<SqlExpr, SqlExpr> item in items)
            {
                sb.Append(" WHEN ");
                item.Key.Output(sb);
                sb.Append(" THEN ");
                item.Value.Output(sb);
            }
            if (elseExpr != null)
            {
                sb.Append(" ELSE ");
                elseExpr.Output(sb);
            }
            sb.Append(" END");
        }
    }

    public class SqlBetweenExpr : SqlExpr
    {
        public SqlExpr testExpr;
        public SqlExpr beginExpr;
        public SqlExpr endExpr;
        public bool not;

        public SqlBetweenExpr(SqlExpr testExpr, SqlExpr beginExpr, SqlExpr endExpr, bool not)
        {
            this.testExpr = testExpr;
            this.beginExpr = beginExpr;
            this.endExpr = endExpr;
            this.not = not;
        }

        internal override int Precedence
        {
            get { return 4; }
        }

        internal override void Output(StringBuilder sb)
        {
            OutputChild(sb, testExpr, testExpr.Precedence < 5);
            sb.Append(not ? " NOT BETWEEN " : " BETWEEN ");
            OutputChild(sb, beginExpr, beginExpr.Precedence < 5);
            sb.Append(" AND ");
            OutputChild(sb, endExpr, endExpr.Precedence < 5);
        }
    }

    public class SqlInListExpr : SqlExpr
    {
        public SqlExpr expr;
        public List<SqlExpr> targetList;
        public bool not;

        public SqlInListExpr(SqlExpr expr, List<SqlExpr> targetList, bool not)
        {
            this.expr = expr;
            this.targetList = targetList;
            this.not = not;
        }

        internal override int Precedence
        {
            get { return 4; }
        }

        internal override void Output(StringBuilder sb)
        {
            OutputChild(sb, expr, expr.Precedence < 5);
            sb.Append(not ? " NOT IN (" : " IN (");
            for (int i = 0; i < targetList.Count; i++)
            {
                if (i > 0) sb.Append(", ");
                targetList[i].Output(sb);
            }
            sb.Append(')');
        }
    }

    public class SqlInSubQueryExpr : SqlExpr
    {
        public SqlExpr expr;
        public SqlSelect subQuery;
        public bool not;

        public SqlInSubQueryExpr(SqlExpr expr, SqlSelect subQuery, bool not)
        {
            this.expr = expr;
            this.subQuery = subQuery;
            this.not = not;
        }

        internal override int Precedence
        {
            get { return 4; }
        }

        internal override void Output(StringBuilder sb)
        {
            OutputChild(sb, expr, expr.Precedence < 5);
            sb.Append(not ? " NOT IN " : " IN ");
            subQuery.Output(sb);
        }
    }

    public class SqlExistsExpr : SqlExpr
    {
        public SqlSelect subQuery;
        public bool not;

        public SqlExistsExpr(SqlSelect subQuery, bool not)
        {
            this.subQuery = subQuery;
            this.not = not;
        }

        internal override int Precedence
        {
            get { return 4; }
        }

        internal override void Output(StringBuilder sb)
        {
            sb.Append(not ? "NOT EXISTS " : "EXISTS ");
            subQuery.Output(sb);
        }
    }
}

namespace Kingdee.BOS.SQL.Dom
{
    using Kingdee.BOS.SQL.Dom.Expr;

    /// <summary>
    /// A sub-select inside a condition: its WHERE condition is a parsed tree (callers rewrite it),
    /// the text before it (select list, FROM) and after it (GROUP BY ...) is kept as written.
    /// </summary>
    public class SqlSelect : SqlExpr
    {
        public string head;
        public SqlExpr condition;
        public string tail;

        internal override void Output(StringBuilder sb)
        {
            sb.Append("(SELECT ").Append(head);
            if (condition != null)
            {
                sb.Append(" WHERE ");
                condition.Output(sb);
                if (!string.IsNullOrEmpty(tail)) sb.Append(' ').Append(tail);
            }
            sb.Append(')');
        }
    }
}
