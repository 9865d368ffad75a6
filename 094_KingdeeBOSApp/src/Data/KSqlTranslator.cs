using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.App.Data
{
    /// <summary>
    /// KSQL, the platform's portable SQL, translated to PostgreSQL before DBUtils runs it: the existence guards
    /// "IF [NOT] EXISTS (SELECT 1 FROM KSQL_USERTABLES|KSQL_USERCOLUMNS|KSQL_CONSTRAINTS|KSQL_INDEXES WHERE ...) &lt;statement&gt;"
    /// become a DO block checking the catalog (names compared case-insensitively), and the KSQL types and functions
    /// become PostgreSQL's. Statements separated by ';' are translated one by one; quoted text is left as it is.
    /// </summary>
    internal static class KSqlTranslator
    {
        // The KSQL catalog views over PostgreSQL's catalog of the current schema; names upper-cased as KSQL gives them.
        private static readonly Dictionary<string, string> CatalogViews = new Dictionary<string, string>
        {
            { "KSQL_USERTABLES", "(SELECT UPPER(table_name) AS KSQL_TABNAME FROM information_schema.tables WHERE table_schema = current_schema())" },
            { "KSQL_USERCOLUMNS", "(SELECT UPPER(table_name) AS KSQL_COL_TABNAME, UPPER(column_name) AS KSQL_COL_NAME FROM information_schema.columns WHERE table_schema = current_schema())" },
            { "KSQL_CONSTRAINTS", "(SELECT UPPER(constraint_name) AS KSQL_CONS_NAME, UPPER(table_name) AS KSQL_CONS_TABNAME FROM information_schema.table_constraints WHERE constraint_schema = current_schema())" },
            { "KSQL_INDEXES", "(SELECT UPPER(indexname) AS KSQL_INDNAME, UPPER(tablename) AS KSQL_INDTABNAME FROM pg_indexes WHERE schemaname = current_schema())" },
        };

        private static readonly Regex GuardHead = new Regex(@"^\s*IF\s+(NOT\s+)?EXISTS\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex CatalogView = new Regex(@"\bFROM\s+(KSQL_USERTABLES|KSQL_USERCOLUMNS|KSQL_CONSTRAINTS|KSQL_INDEXES)\b", RegexOptions.IgnoreCase);
        // T-SQL's "DELETE <table> [WHERE ...]" (FROM left out) -> "DELETE FROM <table> ...".
        private static readonly Regex DeleteWithoutFrom = new Regex(@"^(\s*DELETE)\s+(?!FROM\b)(\w+)(?=\s+WHERE\b|\s*$)", RegexOptions.IgnoreCase);
        // KSQL's list table "TABLE(fn_StrSplit(@list, ',', kind))" over a list parameter (bound as an array) -> its rows with column FID.
        private static readonly Regex StrSplitTable = new Regex(@"\bTABLE\s*\(\s*fn_StrSplit\s*\(\s*(@\w+)\s*,\s*'[^']*'\s*,\s*\d+\s*\)\s*\)", RegexOptions.IgnoreCase);
        // KSQL's date-time literal {ts'yyyy-MM-dd HH:mm:ss'} -> TIMESTAMP 'yyyy-MM-dd HH:mm:ss'.
        private static readonly Regex TimestampLiteral = new Regex(@"\{\s*ts\s*('(?:[^']|'')*')\s*\}", RegexOptions.IgnoreCase);
        // T-SQL's "SELECT [DISTINCT] TOP n ..." -> "SELECT [DISTINCT] ... LIMIT n", the LIMIT at the end of that select's level.
        private static readonly Regex SelectTop = new Regex(@"\bSELECT\s+(DISTINCT\s+)?TOP\s*(?:\(\s*(\d+)\s*\)|(\d+))\s+", RegexOptions.IgnoreCase);
        // The platform procedure "EXEC p_AlterColumn '<table>', '<column>', '<type>', 'NULL'|'NOT NULL', '<flags>', '<default literal>'"
        // -> ALTER TABLE ... ALTER COLUMN: its type, its nullability and, when one is given, its default.
        private static readonly Regex AlterColumnCall = new Regex(@"^\s*EXEC\s+p_AlterColumn\s+'(\w+)'\s*,\s*'(\w+)'\s*,\s*'([^']+)'\s*,\s*'(NULL|NOT\s+NULL)'\s*,\s*'[^']*'\s*,\s*'((?:[^']|'')*)'\s*$", RegexOptions.IgnoreCase);
        // The platform procedure "EXEC p_AlterPK '<key>', '<table>', '<columns>', '<flag>'" -> the table's primary key set anew
        // (the flag is not read: no file says what it means).
        private static readonly Regex AlterPkCall = new Regex(@"^\s*EXEC\s+p_AlterPK\s+'(\w+)'\s*,\s*'(\w+)'\s*,\s*'([^']+)'\s*,\s*'[^']*'\s*$", RegexOptions.IgnoreCase);
        // T-SQL's "UPDATE STATISTICS <table>" -> ANALYZE <table>.
        private static readonly Regex UpdateStatistics = new Regex(@"^\s*UPDATE\s+STATISTICS\s+(\w+)\s*$", RegexOptions.IgnoreCase);
        // T-SQL's MERGE names the target's columns with its alias in "WHEN MATCHED THEN UPDATE SET TM.FCOL = ..."; PostgreSQL's takes them bare.
        private static readonly Regex MergeTarget = new Regex(@"^\s*(?:/\*.*?\*/\s*)?MERGE\s+INTO\s+\w+\s+(?:AS\s+)?(?!USING\b)(\w+)", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex WhenMatched = new Regex(@"\bWHEN\s+MATCHED\b", RegexOptions.IgnoreCase);
        private static readonly Regex BatchBlock = new Regex(@"^\s*BEGIN\s+(?!TRAN(?:SACTION)?\b|WORK\b)(.*?)\bEND\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex SetOperator = new Regex(@"\b(?:UNION|EXCEPT|INTERSECT)\b", RegexOptions.IgnoreCase);
        private static readonly Regex SetOperatorBefore = new Regex(@"\b(?:UNION(?:\s+ALL)?|EXCEPT|INTERSECT)\s*$", RegexOptions.IgnoreCase);
        private static readonly Regex AddColumns = new Regex(@"^(\s*ALTER\s+TABLE\s+\w+\s+ADD)\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex DollarTag = new Regex(@"\$\w*\$");
        private static readonly Regex Literal = new Regex(@"'(?:[^']|'')*'");

        private static readonly KeyValuePair<Regex, string>[] Words =
        {
            Word(@"\bNVARCHAR\b", "VARCHAR"),
            Word(@"\bNCHAR\b", "CHAR"),
            Word(@"\bNTEXT\b", "TEXT"),
            Word(@"\bDATETIME\b", "TIMESTAMP"),
            Word(@"\bIMAGE\b", "BYTEA"),
            Word(@"\bXMLTYPE\b", "TEXT"),
            Word(@"\s+(?:NON)?CLUSTERED\b", ""),
            Word(@"\s+WITH\s*\(\s*NOLOCK\s*\)", ""),
            Word(@"\bGETDATE\s*\(\s*\)", "CURRENT_TIMESTAMP"),
            Word(@"\bNEWID\s*\(\s*\)", "CAST(gen_random_uuid() AS VARCHAR(36))"),
            Word(@"\bLEN\s*\(", "LENGTH("),
            Word(@"\bUCASE\s*\(", "UPPER("),
            Word(@"\bISNULL\s*\(", "COALESCE("),
            Word(@"\bNVL\s*\(", "COALESCE("),
        };

        // KSQL's TO_DECIMAL(x, p, s) and T-SQL's CONVERT(type, x[, style]) -> CAST(x AS DECIMAL(p, s)) / CAST(x AS type).
        private static readonly Regex ToDecimalCall = new Regex(@"\bTO_DECIMAL\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex ConvertCall = new Regex(@"\bCONVERT\s*\(", RegexOptions.IgnoreCase);
        // KSQL's one-argument TO_CHAR(x) (x as text) -> CAST(x AS VARCHAR); T-SQL's computed column "name AS (expr) PERSISTED"
        // in a CREATE TABLE -> "name VARCHAR GENERATED ALWAYS AS (expr) STORED".
        private static readonly Regex ToCharCall = new Regex(@"\bTO_CHAR\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex ComputedColumn = new Regex(@"(?<=[,(]\s*)(\w+)\s+AS\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex Persisted = new Regex(@"^\s*PERSISTED\b", RegexOptions.IgnoreCase);

        private static KeyValuePair<Regex, string> Word(string pattern, string replacement)
        {
            return new KeyValuePair<Regex, string>(new Regex(pattern, RegexOptions.IgnoreCase), replacement);
        }

        public static string ToPostgreSql(string sql)
        {
            if (string.IsNullOrEmpty(sql))
            {
                return sql;
            }
            Match block = BatchBlock.Match(sql);
            if (block.Success)
            {
                // A batch block "begin <statement>; ... end;" is its statements: PostgreSQL has no such block outside DO.
                sql = block.Groups[1].Value;
            }
            List<string> statements = SplitTopLevel(sql, ';');
            for (int i = 0; i < statements.Count; i++)
            {
                statements[i] = TranslateStatement(statements[i]);
            }
            return string.Join(";", statements);
        }

        private static string TranslateStatement(string sql)
        {
            if (sql.Trim().Length == 0)
            {
                return sql;
            }
            List<string> conditions = new List<string>();
            Match head;
            while ((head = GuardHead.Match(sql)).Success)
            {
                int close = FindClose(sql, head.Index + head.Length - 1);
                if (close < 0)
                {
                    break;
                }
                // The guard's names are compared case-insensitively: the views give them upper-cased.
                string query = Literal.Replace(sql.Substring(head.Index + head.Length, close - head.Index - head.Length), m => "UPPER(" + m.Value + ")");
                conditions.Add((head.Groups[1].Success ? "NOT " : "") + "EXISTS (" + Words2Pg(query) + ")");
                sql = sql.Substring(close + 1);
            }
            Match alter = AlterColumnCall.Match(sql);
            if (alter.Success)
            {
                // The flags argument is not read (value without evidence of its letters' meaning): type, nullability and a
                // given default are always set.
                string column = " ALTER COLUMN " + alter.Groups[2].Value;
                string defaultValue = alter.Groups[5].Value.Replace("''", "'");
                sql = "ALTER TABLE " + alter.Groups[1].Value + column + " TYPE " + alter.Groups[3].Value + "," + column
                    + (alter.Groups[4].Value.ToUpperInvariant() == "NULL" ? " DROP NOT NULL" : " SET NOT NULL")
                    + (defaultValue.Length == 0 ? "" : "," + column + " SET DEFAULT " + defaultValue);
            }
            sql = UpdateStatistics.Replace(sql, "ANALYZE $1");
            sql = AlterPkCall.Replace(sql, "ALTER TABLE $2 DROP CONSTRAINT IF EXISTS $1; ALTER TABLE $2 ADD CONSTRAINT $1 PRIMARY KEY ($3)");
            Match merge = MergeTarget.Match(sql);
            Match matched = merge.Success ? WhenMatched.Match(sql) : Match.Empty;
            if (matched.Success)
            {
                Regex assigned = new Regex(@"((?:\bSET|,)\s*)" + merge.Groups[1].Value + @"\.(?=\w+\s*=)", RegexOptions.IgnoreCase);
                sql = sql.Substring(0, matched.Index) + assigned.Replace(sql.Substring(matched.Index), "$1");
            }
            sql = DeleteWithoutFrom.Replace(sql, "$1 FROM $2");
            sql = StrSplitTable.Replace(sql, "(SELECT unnest($1) AS FID)");
            sql = TimestampLiteral.Replace(sql, "TIMESTAMP $1");
            sql = TopToLimit(sql);
            sql = RewriteCalls(sql, ToDecimalCall, args => "CAST(" + args[0].Trim() + " AS DECIMAL" + (args.Count >= 3 ? "(" + args[1].Trim() + "," + args[2].Trim() + ")" : "") + ")");
            sql = RewriteCalls(sql, ConvertCall, args => args.Count < 2 ? null : "CAST(" + args[1].Trim() + " AS " + args[0].Trim() + ")");
            sql = RewriteCalls(sql, ToCharCall, args => args.Count != 1 ? null : "CAST(" + args[0].Trim() + " AS VARCHAR)");
            for (Match column = ComputedColumn.Match(sql); column.Success; column = ComputedColumn.Match(sql, column.Index + 1))
            {
                int close = FindClose(sql, column.Index + column.Length - 1);
                Match persisted = close < 0 ? Match.Empty : Persisted.Match(sql.Substring(close + 1));
                if (persisted.Success)
                {
                    sql = sql.Substring(0, column.Index) + column.Groups[1].Value + " VARCHAR GENERATED ALWAYS AS "
                        + sql.Substring(column.Index + column.Length - 1, close - column.Index - column.Length + 2) + " STORED" + sql.Substring(close + 1 + persisted.Length);
                }
            }
            Match add = AddColumns.Match(sql);
            if (add.Success)
            {
                // ALTER TABLE T ADD (c1 ..., c2 ...) -> ALTER TABLE T ADD COLUMN c1 ..., ADD COLUMN c2 ...
                int open = add.Index + add.Length - 1;
                int close = FindClose(sql, open);
                if (close > 0)
                {
                    List<string> columns = SplitTopLevel(sql.Substring(open + 1, close - open - 1), ',');
                    sql = add.Groups[1].Value + " COLUMN " + string.Join(", ADD COLUMN ", columns.ConvertAll(c => c.Trim())) + sql.Substring(close + 1);
                }
            }
            sql = Words2Pg(sql);
            if (conditions.Count == 0)
            {
                return sql;
            }
            return "DO $ksql$ BEGIN IF " + string.Join(" AND ", conditions) + " THEN " + sql.Trim() + "; END IF; END $ksql$";
        }

        private static string Words2Pg(string sql)
        {
            // Only the text outside quotes is translated.
            StringBuilder result = new StringBuilder();
            int last = 0;
            foreach (Match m in Literal.Matches(sql))
            {
                result.Append(WordsOf(sql.Substring(last, m.Index - last))).Append(m.Value);
                last = m.Index + m.Length;
            }
            return result.Append(WordsOf(sql.Substring(last))).ToString();
        }

        private static string WordsOf(string text)
        {
            foreach (KeyValuePair<Regex, string> word in Words)
            {
                text = word.Key.Replace(text, word.Value);
            }
            return CatalogView.Replace(text, m => "FROM " + CatalogViews[m.Groups[1].Value.ToUpperInvariant()] + " " + m.Groups[1].Value);
        }

        /// <summary>
        /// Each call of the function (outside quotes) replaced by what rewrite makes of its top-level arguments (left as it
        /// is when rewrite gives null); the last call first, so nested calls are rewritten inside out.
        /// </summary>
        private static string RewriteCalls(string sql, Regex call, System.Func<List<string>, string> rewrite)
        {
            MatchCollection literals = Literal.Matches(sql);
            MatchCollection calls = call.Matches(sql);
            for (int i = calls.Count - 1; i >= 0; i--)
            {
                Match m = calls[i];
                bool quoted = false;
                foreach (Match literal in literals)
                {
                    quoted |= m.Index > literal.Index && m.Index < literal.Index + literal.Length;
                }
                int open = m.Index + m.Length - 1;
                int close = quoted ? -1 : FindClose(sql, open);
                if (close < 0)
                {
                    continue;
                }
                string replacement = rewrite(SplitTopLevel(sql.Substring(open + 1, close - open - 1), ','));
                if (replacement != null)
                {
                    sql = sql.Substring(0, m.Index) + replacement + sql.Substring(close + 1);
                }
            }
            return sql;
        }

        /// <summary>
        /// Each "SELECT [DISTINCT] TOP n" outside quotes (the last first, so sub-queries go before the queries around them)
        /// loses its TOP n, and " LIMIT n" is put where its level ends: before the parenthesis closing its sub-query, or at the end.
        /// </summary>
        private static string TopToLimit(string sql)
        {
            while (true)
            {
                MatchCollection literals = Literal.Matches(sql);
                Match top = null;
                foreach (Match m in SelectTop.Matches(sql))
                {
                    bool quoted = false;
                    foreach (Match literal in literals)
                    {
                        quoted |= m.Index > literal.Index && m.Index < literal.Index + literal.Length;
                    }
                    top = quoted ? top : m;
                }
                if (top == null)
                {
                    return sql;
                }
                int end = FindClose("(" + sql.Substring(top.Index + top.Length), 0);
                end = end < 0 ? sql.Length : top.Index + top.Length + end - 1;
                // A branch of a UNION/EXCEPT/INTERSECT ends at the next set operator of its level, and is put in parentheses:
                // PostgreSQL would read a bare LIMIT there as the whole set's.
                Match setOperator = SetOperator.Match(sql, top.Index + top.Length);
                while (setOperator.Success && setOperator.Index < end && (Depth(sql, top.Index + top.Length, setOperator.Index) != 0
                    || literals.Cast<Match>().Any(l => setOperator.Index > l.Index && setOperator.Index < l.Index + l.Length)))
                {
                    setOperator = setOperator.NextMatch();
                }
                bool branch = SetOperatorBefore.IsMatch(sql.Substring(0, top.Index)) || (setOperator.Success && setOperator.Index < end);
                end = setOperator.Success && setOperator.Index < end ? setOperator.Index : end;
                string rows = top.Groups[2].Success ? top.Groups[2].Value : top.Groups[3].Value;
                sql = sql.Substring(0, top.Index) + (branch ? "(" : "") + "SELECT " + top.Groups[1].Value + sql.Substring(top.Index + top.Length, end - top.Index - top.Length).TrimEnd()
                    + " LIMIT " + rows + (branch ? ")" : "") + " " + sql.Substring(end);
            }
        }

        /// <summary>The parentheses opened (less those closed) between from and to, quotes skipped.</summary>
        private static int Depth(string sql, int from, int to)
        {
            int depth = 0;
            for (int i = from; i < to; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    int close = sql.IndexOf('\'', i + 1);
                    i = close < 0 ? to : close;
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    depth--;
                }
            }
            return depth;
        }

        /// <summary>The index of the parenthesis closing the one at open (quotes skipped), or -1.</summary>
        private static int FindClose(string sql, int open)
        {
            int depth = 0;
            for (int i = open; i < sql.Length; i++)
            {
                char c = sql[i];
                if (c == '\'')
                {
                    i = sql.IndexOf('\'', i + 1);
                    if (i < 0)
                    {
                        return -1;
                    }
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')' && --depth == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>The text cut at each separator that stands outside quotes and parentheses.</summary>
        private static List<string> SplitTopLevel(string sql, char separator)
        {
            List<string> parts = new List<string>();
            int depth = 0;
            int start = 0;
            bool quoted = false;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                Match dollar;
                if (c == '\'')
                {
                    quoted = !quoted;
                }
                else if (!quoted && c == '$' && (dollar = DollarTag.Match(sql, i)).Success && dollar.Index == i)
                {
                    // A dollar-quoted body (e.g. of a DO block) is one piece.
                    int end = sql.IndexOf(dollar.Value, i + dollar.Length);
                    i = end < 0 ? sql.Length : end + dollar.Length - 1;
                }
                else if (!quoted && c == '(')
                {
                    depth++;
                }
                else if (!quoted && c == ')')
                {
                    depth--;
                }
                else if (!quoted && depth == 0 && c == separator)
                {
                    parts.Add(sql.Substring(start, i - start));
                    start = i + 1;
                }
            }
            parts.Add(sql.Substring(start));
            return parts;
        }
    }
}
