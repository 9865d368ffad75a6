/*
 * Evaluates one expression string by recursive descent, computing values while it parses instead
 * of building a tree. eval resets the cursor, skip counter and variables, then Conditional calls
 * Binary, which walks the precedence levels down to Unary and Primary, all advancing the shared
 * pos through Take. The skip counter lets the untaken side of && || and ?: be parsed for syntax
 * only. Because the parse state lives in fields, one instance evaluates one expression at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Kingdee.BOS.Script
{
    /// <summary>
    /// Evaluates a script expression: number, string ("..." or '...'), true/false/null literals and variables from
    /// the given dictionary, with unary - and !, the operators * / % + - &lt; &lt;= &gt; &gt;= == != &amp;&amp; || and
    /// cond ? a : b, and parentheses. Numbers are decimals; + joins text when either side is text.
    /// </summary>
    public class Interpreter
    {
        private string text;
        private int pos;
        private IDictionary<string, object> variables;
        // While above zero, operands are only read (the side not taken by && || ?:), not evaluated.
        private int skip;

        public object eval(string expression, Dictionary<string, object> variables)
        {
            this.text = expression ?? string.Empty;
            this.pos = 0;
            this.skip = 0;
            this.variables = variables ?? new Dictionary<string, object>();
            object result = this.Conditional();
            this.SkipSpaces();
            // Anything left after a complete expression is an error: "1 2" throws with "Unexpected
            // '2' at 2".
            if (this.pos < this.text.Length)
            {
                throw new FormatException(string.Format("Unexpected '{0}' at {1} in: {2}", this.text[this.pos], this.pos, this.text));
            }
            return result;
        }

        private object Conditional()
        {
            object cond = this.Binary(0);
            if (!this.Take("?")) return cond;
            // When already skipping, taken is false, yet both branches still run under the outer
            // skip, so neither is evaluated. Each branch calls Conditional again, which makes ?:
            // right-associative: "a ? 1 : b ? 2 : 3" reads as "a ? 1 : (b ? 2 : 3)".
            bool taken = this.skip == 0 && ToBool(cond);
            object whenTrue = this.Skipped(!taken, this.Conditional);
            this.Expect(":");
            object whenFalse = this.Skipped(taken, this.Conditional);
            return taken ? whenTrue : whenFalse;
        }

        /// <summary>
        /// Index 0 binds loosest. Within a level, two-character operators are tried before their
        /// one-character prefixes.
        /// </summary>
        private static readonly string[][] Levels =
        {
            new[] { "||" }, new[] { "&&" }, new[] { "==", "!=" }, new[] { "<=", ">=", "<", ">" }, new[] { "+", "-" }, new[] { "*", "/", "%" }
        };

        private object Binary(int level)
        {
            if (level == Levels.Length) return this.Unary();
            // Each level reads its operands from the next tighter level and then loops, so
            // operators are left-associative. For "1 + 2 * 3", level 4 gets 1, then its + operand
            // comes from level 5 as 2 * 3 = 6, giving 7.
            object left = this.Binary(level + 1);
            while (true)
            {
                string op = null;
                foreach (string candidate in Levels[level])
                {
                    if (this.Take(candidate)) { op = candidate; break; }
                }
                if (op == null) return left;
                // This is the short-circuit. When left is false for && or true for ||, the right
                // operand is parsed under skip and the result is that bool. So "false && missing"
                // returns false without a KeyNotFoundException.
                if (this.skip == 0 && (op == "&&" && !ToBool(left) || op == "||" && ToBool(left)))
                {
                    this.Skipped(true, () => this.Binary(level + 1));
                    left = op == "||";
                    continue;
                }
                object right = this.Binary(level + 1);
                left = this.skip > 0 ? null : Apply(op, left, right);
            }
        }

        private object Unary()
        {
            if (this.Take("!")) { object v = this.Unary(); return this.skip > 0 ? null : (object)!ToBool(v); }
            if (this.Take("-")) { object v = this.Unary(); return this.skip > 0 ? null : (object)(-ToDecimal(v)); }
            if (this.Take("+")) { object v = this.Unary(); return this.skip > 0 ? null : (object)ToDecimal(v); }
            return this.Primary();
        }

        private object Primary()
        {
            this.SkipSpaces();
            if (this.pos >= this.text.Length) throw new FormatException("Unexpected end of expression: " + this.text);
            char c = this.text[this.pos];
            if (this.Take("("))
            {
                object inner = this.Conditional();
                this.Expect(")");
                return inner;
            }
            if (c == '"' || c == '\'')
            {
                var sb = new StringBuilder();
                this.pos++;
                while (this.pos < this.text.Length && this.text[this.pos] != c)
                {
                    // A backslash makes the next character literal, so 'it\'s' reads as it's and
                    // \n becomes the letter n.
                    if (this.text[this.pos] == '\\' && this.pos + 1 < this.text.Length) this.pos++;
                    sb.Append(this.text[this.pos++]);
                }
                if (this.pos >= this.text.Length) throw new FormatException("Unclosed string in: " + this.text);
                this.pos++;
                return sb.ToString();
            }
            int start = this.pos;
            // Only digits and dots are read, so "1.2.3" fails in decimal.Parse and any sign is
            // left to Unary; ".5" parses as 0.5.
            if (char.IsDigit(c) || c == '.')
            {
                while (this.pos < this.text.Length && (char.IsDigit(this.text[this.pos]) || this.text[this.pos] == '.')) this.pos++;
                return decimal.Parse(this.text.Substring(start, this.pos - start), CultureInfo.InvariantCulture);
            }
            if (char.IsLetter(c) || c == '_' || c == '$' || c == '@')
            {
                while (this.pos < this.text.Length && (char.IsLetterOrDigit(this.text[this.pos]) || "_$@.".IndexOf(this.text[this.pos]) >= 0)) this.pos++;
                string name = this.text.Substring(start, this.pos - start);
                object value;
                // The variables are checked first, so a variable named true overrides the literal.
                // While skipping, an unknown name returns null instead of throwing.
                if (this.variables.TryGetValue(name, out value)) return value;
                if (name == "true") return true;
                if (name == "false") return false;
                if (name == "null" || this.skip > 0) return null;
                throw new KeyNotFoundException("Unknown variable '" + name + "' in: " + this.text);
            }
            throw new FormatException(string.Format("Unexpected '{0}' at {1} in: {2}", c, this.pos, this.text));
        }

        private object Skipped(bool skipped, Func<object> read)
        {
            if (skipped) this.skip++;
            // The finally restores the counter even when read throws, keeping nested skips
            // balanced.
            try { return read(); }
            finally { if (skipped) this.skip--; }
        }

        private static object Apply(string op, object a, object b)
        {
            switch (op)
            {
                case "&&": return ToBool(a) && ToBool(b);
                case "||": return ToBool(a) || ToBool(b);
                case "==": return Compare(a, b) == 0;
                case "!=": return Compare(a, b) != 0;
                case "<": return Compare(a, b) < 0;
                case "<=": return Compare(a, b) <= 0;
                case ">": return Compare(a, b) > 0;
                case ">=": return Compare(a, b) >= 0;
                case "+":
                    // Convert.ToString gives an empty string for null, so 'n' + null is "n" and
                    // 'n' + 1 is "n1".
                    if (a is string || b is string) return Convert.ToString(a, CultureInfo.InvariantCulture) + Convert.ToString(b, CultureInfo.InvariantCulture);
                    return ToDecimal(a) + ToDecimal(b);
                case "-": return ToDecimal(a) - ToDecimal(b);
                case "*": return ToDecimal(a) * ToDecimal(b);
                case "/": return ToDecimal(a) / ToDecimal(b);
                default: return ToDecimal(a) % ToDecimal(b);
            }
        }

        private static int Compare(object a, object b)
        {
            // null sorts below every value and equals only null. Values of unlike types fall
            // through to an ordinal text comparison, so 10 < '9' is true because "10" sorts before
            // "9".
            if (a == null || b == null) return a == null && b == null ? 0 : (a == null ? -1 : 1);
            if (IsNumber(a) && IsNumber(b)) return ToDecimal(a).CompareTo(ToDecimal(b));
            if (a is DateTime && b is DateTime) return ((DateTime)a).CompareTo((DateTime)b);
            if (a is bool && b is bool) return ((bool)a).CompareTo((bool)b);
            return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
        }

        private static bool IsNumber(object v)
        {
            return v is decimal || v is int || v is long || v is double || v is float || v is short || v is byte;
        }

        private static decimal ToDecimal(object v)
        {
            // null counts as 0 and text is parsed with the invariant culture, so '2' * 3 is 6.
            return v == null ? 0m : Convert.ToDecimal(v, CultureInfo.InvariantCulture);
        }

        private static bool ToBool(object v)
        {
            if (v is bool) return (bool)v;
            if (v == null) return false;
            if (IsNumber(v)) return ToDecimal(v) != 0m;
            // Text other than true or false makes bool.Parse throw a FormatException.
            return bool.Parse(v.ToString());
        }

        private void SkipSpaces()
        {
            while (this.pos < this.text.Length && char.IsWhiteSpace(this.text[this.pos])) this.pos++;
        }

        private bool Take(string token)
        {
            this.SkipSpaces();
            if (string.CompareOrdinal(this.text, this.pos, token, 0, token.Length) != 0) return false;
            // "<" must not take the first half of "<=", nor "!" of "!=" and so on.
            if (token.Length == 1 && this.pos + 1 < this.text.Length && "=&|".IndexOf(this.text[this.pos + 1]) >= 0 && "<>!=&|".IndexOf(token[0]) >= 0
                && (this.text[this.pos + 1] == '=' || this.text[this.pos + 1] == token[0]))
            {
                // The guard applies only to a one-character < > or !. So "a<=b" and "a!=b" reach
                // their two-character tokens, while "!!a" still parses as two negations.
                return false;
            }
            this.pos += token.Length;
            return true;
        }

        private void Expect(string token)
        {
            if (!this.Take(token)) throw new FormatException("Expected '" + token + "' at " + this.pos + " in: " + this.text);
        }
    }
}
