// Stand-in for Kingdee.BOS.SQL.Parser: a lexer over SQL condition text (identifiers, [quoted] names,
// numbers, '...' and N'...' strings, {ts'...'} style escapes, @variables, operators) and a
// recursive-descent parser that builds the Dom.Expr tree of a condition expression.
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS.SQL.Dom;
using Kingdee.BOS.SQL.Dom.Expr;

namespace Kingdee.BOS.SQL.Parser
{
    public enum TokenType
    {
        EOF,
        Identifier,
        Int,
        Long,
        Double,
        Char,
        NChar,
        Escape,
        Variable,
        Punct
    }

    public class Token
    {
        public TokenType type;
        public string value;
        // one-based start of the token in the source text, as CalcExprParser.GetExprValPosition's callers read it
        public int position;
        // length of the token in the source text
        public int length;

        public Token(TokenType type, string value, int position, int length)
        {
            this.type = type;
            this.value = value;
            this.position = position + 1;
            this.length = length;
        }

        public override string ToString()
        {
            return value;
        }
    }

    public class StringReader
    {
        private readonly string text;

        public StringReader(string text)
        {
            this.text = text ?? string.Empty;
        }

        public string Text
        {
            get { return text; }
        }
    }

    public class Lexer
    {
        private readonly string text;
        private int pos;

        public Lexer(StringReader reader)
        {
            text = reader.Text;
        }

        public Lexer(string text) : this(new StringReader(text))
        {
        }

        public string Text
        {
            get { return text; }
        }

        public Token next()
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos])) pos++;
            // comments
            if (pos + 1 < text.Length && text[pos] == '-' && text[pos + 1] == '-')
            {
                while (pos < text.Length && text[pos] != '\n') pos++;
                return next();
            }
            if (pos + 1 < text.Length && text[pos] == '/' && text[pos + 1] == '*')
            {
                int end = text.IndexOf("*/", pos + 2, StringComparison.Ordinal);
                pos = end < 0 ? text.Length : end + 2;
                return next();
            }
            if (pos >= text.Length) return new Token(TokenType.EOF, string.Empty, pos, 0);
            int start = pos;
            char c = text[pos];
            if ((c == 'N' || c == 'n') && pos + 1 < text.Length && text[pos + 1] == '\'')
            {
                pos++;
                string s = ReadQuoted();
                return new Token(TokenType.NChar, s, start, pos - start);
            }
            if (c == '\'')
            {
                string s = ReadQuoted();
                return new Token(TokenType.Char, s, start, pos - start);
            }
            if (c == '{')
            {
                int end = start + 1;
                while (end < text.Length && text[end] != '}')
                {
                    if (text[end] == '\'')
                    {
                        end++;
                        while (end < text.Length && text[end] != '\'') end++;
                    }
                    end++;
                }
                pos = Math.Min(end + 1, text.Length);
                return new Token(TokenType.Escape, text.Substring(start, pos - start), start, pos - start);
            }
            if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"';
                int end = text.IndexOf(close, start + 1);
                if (end < 0) throw new Exception.ParserException("unclosed quoted name at " + start);
                pos = end + 1;
                return new Token(TokenType.Identifier, text.Substring(start, pos - start), start, pos - start);
            }
            if (char.IsDigit(c) || (c == '.' && pos + 1 < text.Length && char.IsDigit(text[pos + 1])))
            {
                bool dot = false, exp = false;
                while (pos < text.Length)
                {
                    char d = text[pos];
                    if (char.IsDigit(d)) pos++;
                    else if (d == '.' && !dot && !exp) { dot = true; pos++; }
                    else if ((d == 'e' || d == 'E') && !exp && pos + 1 < text.Length && (char.IsDigit(text[pos + 1]) || ((text[pos + 1] == '-' || text[pos + 1] == '+') && pos + 2 < text.Length && char.IsDigit(text[pos + 2]))))
                    { exp = true; pos += 2; }
                    else break;
                }
                string num = text.Substring(start, pos - start);
                TokenType t = TokenType.Double;
                if (!dot && !exp)
                {
                    int i;
                    t = int.TryParse(num, out i) ? TokenType.Int : TokenType.Long;
                }
                return new Token(t, num, start, pos - start);
            }
            if (c == '@' || c == '#' || c == '_' || c == '$' || char.IsLetter(c))
            {
                pos++;
                if (c == '@' && pos < text.Length && text[pos] == '@') pos++;
                while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_' || text[pos] == '#' || text[pos] == '$')) pos++;
                string id = text.Substring(start, pos - start);
                return new Token(c == '@' ? TokenType.Variable : TokenType.Identifier, id, start, pos - start);
            }
            if (c == '?')
            {
                pos++;
                return new Token(TokenType.Variable, "?", start, 1);
            }
            string[] ops = { "<>", "!=", "<=", ">=", "!<", "!>", "||" };
            foreach (string op in ops)
            {
                if (string.CompareOrdinal(text, pos, op, 0, 2) == 0)
                {
                    pos += 2;
                    return new Token(TokenType.Punct, op, start, 2);
                }
            }
            pos++;
            return new Token(TokenType.Punct, c.ToString(), start, 1);
        }

        private string ReadQuoted()
        {
            // text[pos] is the opening quote; '' stands for one quote
            StringBuilder sb = new StringBuilder();
            int start = pos;
            pos++;
            while (true)
            {
                if (pos >= text.Length) throw new Exception.ParserException("unclosed string literal at " + start);
                char c = text[pos];
                if (c == '\'')
                {
                    if (pos + 1 < text.Length && text[pos + 1] == '\'')
                    {
                        sb.Append('\'');
                        pos += 2;
                        continue;
                    }
                    pos++;
                    return sb.ToString();
                }
                sb.Append(c);
                pos++;
            }
        }
    }

    public class TokenList
    {
        private readonly List<Token> tokens = new List<Token>();
        private int index;
        private readonly string text;

        public TokenList(Lexer lexer)
        {
            text = lexer.Text;
            Token t;
            do
            {
                t = lexer.next();
                tokens.Add(t);
            } while (t.type != TokenType.EOF);
        }

        internal string Text
        {
            get { return text; }
        }

        internal int Index
        {
            get { return index; }
            set { index = value; }
        }

        public Token next()
        {
            Token t = tokens[index];
            if (index < tokens.Count - 1) index++;
            return t;
        }

        internal Token Peek(int ahead = 0)
        {
            int i = Math.Min(index + ahead, tokens.Count - 1);
            return tokens[i];
        }
    }

    /// <summary>
    /// Parses a condition expression: OR / AND / NOT, comparisons, [NOT] LIKE [ESCAPE], IS [NOT] NULL,
    /// [NOT] BETWEEN, [NOT] IN (list | sub-select), [NOT] EXISTS (sub-select), arithmetic, function
    /// calls, CASE, dotted names, literals and variables.
    /// </summary>
    public class SqlExprParser
    {
        private readonly TokenList tokens;

        public SqlExprParser(string text)
        {
            tokens = new TokenList(new Lexer(new StringReader(text)));
        }

        public SqlExpr expr()
        {
            SqlExpr e = ParseOr();
            if (tokens.Peek().type != TokenType.EOF)
            {
                throw new Exception.ParserException(string.Format("unexpected '{0}' at {1}", tokens.Peek().value, tokens.Peek().position));
            }
            return e;
        }

        private bool IsWord(Token t, string word)
        {
            return t.type == TokenType.Identifier && string.Equals(t.value, word, StringComparison.OrdinalIgnoreCase);
        }

        private bool IsPunct(Token t, string p)
        {
            return t.type == TokenType.Punct && t.value == p;
        }

        private void Expect(string p)
        {
            Token t = tokens.next();
            if (t.type == TokenType.Punct ? t.value != p : !IsWord(t, p))
            {
                throw new Exception.ParserException(string.Format("'{0}' expected at {1}, found '{2}'", p, t.position, t.value));
            }
        }

        private SqlExpr ParseOr()
        {
            SqlExpr left = ParseAnd();
            while (IsWord(tokens.Peek(), "OR"))
            {
                tokens.next();
                left = new SqlBinaryOpExpr(left, SqlBinaryOperator.BooleanOr, ParseAnd());
            }
            return left;
        }

        private SqlExpr ParseAnd()
        {
            SqlExpr left = ParseNot();
            while (IsWord(tokens.Peek(), "AND"))
            {
                tokens.next();
                left = new SqlBinaryOpExpr(left, SqlBinaryOperator.BooleanAnd, ParseNot());
            }
            return left;
        }

        private SqlExpr ParseNot()
        {
            if (IsWord(tokens.Peek(), "NOT"))
            {
                if (IsWord(tokens.Peek(1), "EXISTS"))
                {
                    tokens.next();
                    tokens.next();
                    return new SqlExistsExpr(ParseSubQueryInParens(), true);
                }
                tokens.next();
                return Negate(ParseNot());
            }
            return ParsePredicate();
        }

        // NOT in front of a predicate becomes that predicate's own negated form (NOT a LIKE b is
        // a NOT LIKE b ...), so callers walking the predicate kinds reach its operands.
        private static SqlExpr Negate(SqlExpr e)
        {
            SqlBetweenExpr between = e as SqlBetweenExpr;
            if (between != null) { between.not = !between.not; return e; }
            SqlInListExpr inList = e as SqlInListExpr;
            if (inList != null) { inList.not = !inList.not; return e; }
            SqlInSubQueryExpr inSub = e as SqlInSubQueryExpr;
            if (inSub != null) { inSub.not = !inSub.not; return e; }
            SqlExistsExpr exists = e as SqlExistsExpr;
            if (exists != null) { exists.not = !exists.not; return e; }
            SqlBinaryOpExpr binary = e as SqlBinaryOpExpr;
            if (binary != null)
            {
                switch (binary.Operator)
                {
                    case SqlBinaryOperator.Like: binary.Operator = SqlBinaryOperator.NotLike; return e;
                    case SqlBinaryOperator.NotLike: binary.Operator = SqlBinaryOperator.Like; return e;
                    case SqlBinaryOperator.Is: binary.Operator = SqlBinaryOperator.IsNot; return e;
                    case SqlBinaryOperator.IsNot: binary.Operator = SqlBinaryOperator.Is; return e;
                }
            }
            return new SqlNotExpr(e);
        }

        private SqlExpr ParsePredicate()
        {
            SqlExpr left = ParseAdditive();
            Token t = tokens.Peek();
            if (t.type == TokenType.Punct)
            {
                int op = ComparisonOperator(t.value);
                if (op >= 0)
                {
                    tokens.next();
                    return new SqlBinaryOpExpr(left, op, ParseAdditive());
                }
                return left;
            }
            bool not = false;
            if (IsWord(t, "NOT"))
            {
                Token n = tokens.Peek(1);
                if (IsWord(n, "LIKE") || IsWord(n, "IN") || IsWord(n, "BETWEEN"))
                {
                    tokens.next();
                    not = true;
                    t = tokens.Peek();
                }
            }
            if (IsWord(t, "LIKE"))
            {
                tokens.next();
                SqlExpr pattern = ParseAdditive();
                SqlExpr like = new SqlBinaryOpExpr(left, not ? SqlBinaryOperator.NotLike : SqlBinaryOperator.Like, pattern);
                if (IsWord(tokens.Peek(), "ESCAPE"))
                {
                    tokens.next();
                    like = new SqlBinaryOpExpr(like, SqlBinaryOperator.Escape, ParsePrimary());
                }
                return like;
            }
            if (IsWord(t, "BETWEEN"))
            {
                tokens.next();
                SqlExpr begin = ParseAdditive();
                Expect("AND");
                return new SqlBetweenExpr(left, begin, ParseAdditive(), not);
            }
            if (IsWord(t, "IN"))
            {
                tokens.next();
                if (IsPunct(tokens.Peek(), "(") && IsWord(tokens.Peek(1), "SELECT"))
                {
                    return new SqlInSubQueryExpr(left, ParseSubQueryInParens(), not);
                }
                Expect("(");
                List<SqlExpr> items = new List<SqlExpr>();
                if (!IsPunct(tokens.Peek(), ")"))
                {
                    items.Add(ParseOr());
                    while (IsPunct(tokens.Peek(), ","))
                    {
                        tokens.next();
                        items.Add(ParseOr());
                    }
                }
                Expect(")");
                return new SqlInListExpr(left, items, not);
            }
            if (IsWord(t, "IS"))
            {
                tokens.next();
                bool isNot = false;
                if (IsWord(tokens.Peek(), "NOT"))
                {
                    tokens.next();
                    isNot = true;
                }
                Expect("NULL");
                return new SqlBinaryOpExpr(left, isNot ? SqlBinaryOperator.IsNot : SqlBinaryOperator.Is, new SqlNullExpr());
            }
            return left;
        }

        private static int ComparisonOperator(string p)
        {
            switch (p)
            {
                case "=": return SqlBinaryOperator.Eqality;
                case "<>": return SqlBinaryOperator.LessThanOrGreater;
                case "!=": return SqlBinaryOperator.LessThanOrGreater;
                case "<": return SqlBinaryOperator.LessThan;
                case ">": return SqlBinaryOperator.GreaterThan;
                case "<=": return SqlBinaryOperator.LessThanOrEqual;
                case ">=": return SqlBinaryOperator.GreaterThanOrEqual;
                case "!<": return SqlBinaryOperator.NotLessThan;
                case "!>": return SqlBinaryOperator.NotGreaterThan;
            }
            return -1;
        }

        private SqlExpr ParseAdditive()
        {
            SqlExpr left = ParseMultiplicative();
            while (true)
            {
                Token t = tokens.Peek();
                int op;
                if (IsPunct(t, "+")) op = SqlBinaryOperator.Add;
                else if (IsPunct(t, "-")) op = SqlBinaryOperator.Sub;
                else if (IsPunct(t, "||")) op = SqlBinaryOperator.Concat;
                else if (IsPunct(t, "&")) op = SqlBinaryOperator.BitwiseAnd;
                else if (IsPunct(t, "|")) op = SqlBinaryOperator.BitwiseOr;
                else if (IsPunct(t, "^")) op = SqlBinaryOperator.BitwiseXor;
                else return left;
                tokens.next();
                left = new SqlBinaryOpExpr(left, op, ParseMultiplicative());
            }
        }

        private SqlExpr ParseMultiplicative()
        {
            SqlExpr left = ParseUnary();
            while (true)
            {
                Token t = tokens.Peek();
                int op;
                if (IsPunct(t, "*")) op = SqlBinaryOperator.Mul;
                else if (IsPunct(t, "/")) op = SqlBinaryOperator.Div;
                else if (IsPunct(t, "%")) op = SqlBinaryOperator.Mod;
                else return left;
                tokens.next();
                left = new SqlBinaryOpExpr(left, op, ParseUnary());
            }
        }

        private SqlExpr ParseUnary()
        {
            Token t = tokens.Peek();
            if (IsPunct(t, "-") || IsPunct(t, "+") || IsPunct(t, "~"))
            {
                tokens.next();
                return new SqlUnaryExpr(t.value, ParseUnary());
            }
            return ParsePrimary();
        }

        private SqlExpr ParsePrimary()
        {
            Token t = tokens.next();
            switch (t.type)
            {
                case TokenType.Int:
                    return new SqlIntExpr(t.value);
                case TokenType.Long:
                    return new SqlLongExpr(t.value);
                case TokenType.Double:
                    return new SqlDoubleExpr(t.value);
                case TokenType.Char:
                    return new SqlCharExpr(t.value);
                case TokenType.NChar:
                    return new SqlNCharExpr(t.value);
                case TokenType.Escape:
                case TokenType.Variable:
                    return new SqlRawExpr(t.value);
                case TokenType.Punct:
                    if (t.value == "(")
                    {
                        if (IsWord(tokens.Peek(), "SELECT"))
                        {
                            tokens.Index--;
                            return ParseSubQueryInParens();
                        }
                        SqlExpr inner = ParseOr();
                        Expect(")");
                        return inner;
                    }
                    if (t.value == "*")
                    {
                        return new SqlRawExpr("*");
                    }
                    break;
                case TokenType.Identifier:
                    if (IsWord(t, "NULL")) return new SqlNullExpr();
                    if (IsWord(t, "EXISTS")) return new SqlExistsExpr(ParseSubQueryInParens(), false);
                    if (IsWord(t, "CASE")) return ParseCase();
                    if (IsPunct(tokens.Peek(), "("))
                    {
                        return ParseMethod(t.value);
                    }
                    SqlExpr e = new SqlIdentifierExpr(t.value);
                    while (IsPunct(tokens.Peek(), ".") && tokens.Peek(1).type == TokenType.Identifier)
                    {
                        tokens.next();
                        Token part = tokens.next();
                        if (IsPunct(tokens.Peek(), "("))
                        {
                            // schema-qualified function such as dbo.fn(...)
                            SqlMethodInvokeExpr m = ParseMethod(part.value);
                            m.owner = e;
                            return m;
                        }
                        e = new SqlBinaryOpExpr(e, SqlBinaryOperator.Dot, new SqlIdentifierExpr(part.value));
                    }
                    return e;
            }
            throw new Exception.ParserException(string.Format("unexpected '{0}' at {1}", t.value, t.position));
        }

        private SqlMethodInvokeExpr ParseMethod(string name)
        {
            SqlMethodInvokeExpr m = new SqlMethodInvokeExpr(name);
            Expect("(");
            if (IsWord(tokens.Peek(), "DISTINCT"))
            {
                tokens.next();
                m.distinct = true;
            }
            if (!IsPunct(tokens.Peek(), ")"))
            {
                while (true)
                {
                    m.parameters.Add(ParseOr());
                    if (IsWord(tokens.Peek(), "AS"))
                    {
                        // CAST(x AS type): the type is kept as written
                        tokens.next();
                        m.castType = ReadRawUntilClose();
                        break;
                    }
                    if (!IsPunct(tokens.Peek(), ",")) break;
                    tokens.next();
                }
            }
            Expect(")");
            return m;
        }

        private SqlExpr ParseCase()
        {
            SqlCaseExpr c = new SqlCaseExpr();
            if (!IsWord(tokens.Peek(), "WHEN")) c.valueExpr = ParseOr();
            while (IsWord(tokens.Peek(), "WHEN"))
            {
                tokens.next();
                SqlExpr when = ParseOr();
                Expect("THEN");
                c.items.Add(new KeyValuePair<SqlExpr, SqlExpr>(when, ParseOr()));
            }
            if (IsWord(tokens.Peek(), "ELSE"))
            {
                tokens.next();
                c.elseExpr = ParseOr();
            }
            Expect("END");
            return c;
        }

        // raw text from the next token up to (not including) the ")" that closes the current level
        private string ReadRawUntilClose()
        {
            int depth = 0;
            int start = tokens.Peek().position;
            int end = start;
            while (true)
            {
                Token t = tokens.Peek();
                if (t.type == TokenType.EOF) throw new Exception.ParserException("')' expected");
                if (IsPunct(t, "(")) depth++;
                if (IsPunct(t, ")"))
                {
                    if (depth == 0) break;
                    depth--;
                }
                tokens.next();
                end = t.position + t.length;
            }
            return tokens.Text.Substring(start - 1, end - start);
        }

        /// <summary>"( SELECT ... [WHERE cond] ... )": the parts beside the WHERE condition are kept as written.</summary>
        private SqlSelect ParseSubQueryInParens()
        {
            Expect("(");
            Token select = tokens.next();
            if (!IsWord(select, "SELECT")) throw new Exception.ParserException(string.Format("SELECT expected at {0}", select.position));
            SqlSelect s = new SqlSelect();
            int start = tokens.Peek().position;
            int end = start;
            int depth = 0;
            while (true)
            {
                Token t = tokens.Peek();
                if (t.type == TokenType.EOF) throw new Exception.ParserException("')' expected");
                if (depth == 0 && IsPunct(t, ")")) break;
                if (depth == 0 && IsWord(t, "WHERE") && s.condition == null)
                {
                    s.head = tokens.Text.Substring(start - 1, end - start);
                    tokens.next();
                    s.condition = ParseOr();
                    start = tokens.Peek().position;
                    end = start;
                    continue;
                }
                if (IsPunct(t, "(")) depth++;
                if (IsPunct(t, ")")) depth--;
                tokens.next();
                end = t.position + t.length;
            }
            string rest = tokens.Text.Substring(start - 1, end - start);
            if (s.condition == null) s.head = rest;
            else s.tail = rest;
            Expect(")");
            return s;
        }
    }
}
