/*
 * Tokenizes formula text using a fixed set of static regular expressions, each created once and
 * also exposed through an instance property. Most split and parse methods walk the text the same
 * way: take the first regex match, copy out what it found, move the position past it, then fetch
 * the next match. Once no match remains, the position steps one character at a time to the end, so
 * results list matches in source order. searchWholeExpression and IndexOfNextBracket scan
 * character by character with a bracket depth counter to find a whole operand or a closing
 * parenthesis. Instances hold no state, so getInstance can hand out a new one each call.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Expression
{
    public sealed class ExpressionParser
    {
        /// <summary>
        /// Matches runs of +, -, *, /, parentheses and whitespace, used as the separator when
        /// splitting out operands. For example, "a+ 12*(b.c)" splits into "a", "12", "b.c" and a
        /// trailing empty piece.
        /// </summary>
        static readonly Regex _OPE_PATTERN = new Regex(@"[\+\-\*/\(\)\s]+");
        /// <summary>
        /// Matches either a run of arithmetic operators or IN, NOTIN or LIKE with whitespace on
        /// both sides. The inline (?i) makes only the word alternative case-insensitive, so " in "
        /// matches but "a in" with no trailing space does not.
        /// </summary>
        static readonly Regex _EXP_PATTERN = new Regex(@"([\+\-\*/]+|(?i)(\s+(IN|NOTIN|LIKE)\s+))");
        static readonly Regex _EXTCOM_PATTERN = new Regex(@"((?i)(\s+(IN|NOTIN|LIKE)\s+))");
        static readonly Regex _VAR_PATTERN = new Regex(@"[a-zA-Z_@][a-zA-Z_0-9\.]*");
        /// <summary>
        /// Same as the identifier pattern, but also allows [ as the first character and ] later, so
        /// a bracketed name such as "[Temp1]" matches.
        /// </summary>
        static readonly Regex _VAR_PATTERN2 = new Regex(@"[a-zA-Z_@\[][a-zA-Z_0-9\.\]]*");
        /// <summary>
        /// Tries these alternatives in order: identifier (group 1), number, a run of parentheses, a
        /// run of operators.
        /// </summary>
        static readonly Regex _VARDIG_PATTERN = new Regex(@"([a-zA-Z_@][a-zA-Z_0-9\.]*)|(([1-9]\d+|\d)(\.\d+)?\d*)|([\(\)]+)|([\+\-\*/]+)");
        /// <summary>
        /// Matches a number: a multi-digit run not starting with 0, or a single digit, with an
        /// optional fraction. It is unanchored, so it matches any digit anywhere in the text.
        /// </summary>
        static readonly Regex _DIG_PATTERN = new Regex(@"(([1-9]\d+|\d)(\.\d+)?\d*)");
        static readonly Regex _COM_PATTERN = new Regex(@"([=><\s]+)");
        /// <summary>
        /// Has three alternatives: a [..] section (group 1), a (..) section with its inner text in
        /// group 2, or a run of characters other than ., ^, *, +, - and / (group 3).
        /// </summary>
        static readonly Regex _PRO_PATTERN = new Regex(@"(\[[^]]+\]+)|\(([^\)]+)\)|([^\.^\*^\+^\-^/]+)");
        /// <summary>
        /// Matches positional parameters written as # followed by digits, such as "#12".
        /// </summary>
        static readonly Regex _PAR_PATTERN = new Regex(@"(#[0-9]+)");
        /// <summary>
        /// Matches the start of a function call: letters, optional whitespace and an opening
        /// parenthesis. The match ends just after "(", which is where IndexOfNextBracket starts
        /// counting.
        /// </summary>
        static readonly Regex _FUNSYMBOL_PATTERN = new Regex(@"([a-zA-Z]+)[\s]*\(");
        /// <summary>
        /// Matches a whole call, with the name in group 1 and the argument text in group 2. The
        /// arguments either contain no parentheses, or hold one nested call followed by any
        /// remaining text.
        /// </summary>
        static readonly Regex _FUN_PATTERN = new Regex(@"([a-zA-Z]+)[\s]*\((([^()]*)|(([a-zA-Z]*)\(([^()]*)\).*))\)");
        /// <summary>
        /// Matches a case-sensitive "if(" through the last ")" in the text, since .* is greedy.
        /// Group 1 is everything in between.
        /// </summary>
        static readonly Regex _KEYWORD_PATTERN = new Regex(@"if[\s]*\((.*)\)");
        /// <summary>
        /// Matches one regex metacharacter; CastRegular puts a backslash before each one it finds.
        /// </summary>
        static readonly Regex _REG_PATTERN = new Regex(@"([\\\{\|\*\+\?\(\)\.\[\]\^\$]{1})");
        
        /// <summary>
        /// Matches a [..] section with no ] inside; the brackets are included in group 1.
        /// </summary>
        static readonly Regex _BAR_PATTERN = new Regex(@"(\[[^\]]+\])");
        /// <summary>
        /// Matches a name wrapped in braces or square brackets, e.g. "{FQTY}" or "[Temp1]". Besides
        /// letters, _ and @, the first character class also holds the literal characters (, ^, }
        /// and ).
        /// </summary>
        static readonly Regex _BRACES_BRACKETS_PATTERN=new Regex(@"(\{[(^\})a-zA-Z_@]([a-zA-Z_0-9\.])*\})|(\[[(^\])a-zA-Z_@]([a-zA-Z_0-9\.])*\])");
        static readonly Regex _BRACES_PATTERN=new Regex(@"(\{[(^\})a-zA-Z_@]([a-zA-Z_0-9\.])*\})");
        /// <summary>
        /// Matches a date literal in braces: four digits, two digits and two digits separated by
        /// dashes. An optional time part of up to 13 characters from T, colon, space and digits may
        /// follow.
        /// </summary>
        static readonly Regex _DATETIME_PATTERN = new Regex(@"(\{\d{4}\-\d{2}\-\d{2}[T:\s0-9]{0,13}\})");
        public Regex OPE_PATTERN
        {
            get { return ExpressionParser._OPE_PATTERN; }
        }
        public Regex EXP_PATTERN
        {
            get { return ExpressionParser._EXP_PATTERN; }
        }
        public Regex EXTCOM_PATTERN
        {
            get { return ExpressionParser._EXTCOM_PATTERN; }
        }
        public Regex VAR_PATTERN
        {
            get { return ExpressionParser._VAR_PATTERN; }
        }
        /// <summary>
        /// Has no access modifier, so this property is private; splitVariables2 reaches the
        /// bracket-aware identifier pattern through it.
        /// </summary>
        static Regex VAR_PATTERN2
        {
            get { return ExpressionParser._VAR_PATTERN2; }
        }
        public Regex VARDIG_PATTERN
        {
            get { return ExpressionParser._VARDIG_PATTERN; }
        }
        public Regex DIG_PATTERN
        {
            get { return ExpressionParser._DIG_PATTERN; }
        }
        public Regex COM_PATTERN
        {
            get { return ExpressionParser._COM_PATTERN; }
        }
        public Regex PRO_PATTERN
        {
            get { return ExpressionParser._PRO_PATTERN; }
        }
        public Regex PAR_PATTERN
        {
            get { return ExpressionParser._PAR_PATTERN; }
        }
        public Regex FUNSYMBOL_PATTERN
        {
            get { return ExpressionParser._FUNSYMBOL_PATTERN; }
        }
        public Regex FUN_PATTERN
        {
            get { return ExpressionParser._FUN_PATTERN; }
        }
        public Regex KEYWORD_PATTERN
        {
            get { return ExpressionParser._KEYWORD_PATTERN; }
        }
        public Regex REG_PATTERN
        {
            get { return ExpressionParser._REG_PATTERN; }
        }
        public Regex BAR_PATTERN
        {
            get { return ExpressionParser._BAR_PATTERN; }
        }
        public Regex BRACES_BRACKETS_PATTERN
        {
            get { return _BRACES_BRACKETS_PATTERN;}
        }
        public Regex BRACES_PATTERN
        {
            get { return _BRACES_PATTERN;}
        }
        public Regex DATETIME_PATTERN
        {
            get { return _DATETIME_PATTERN;}
        }

        /// <summary>
        /// Private, so instances come only from getInstance.
        /// </summary>
        private ExpressionParser()
        {
        }


        /// <summary>
        /// Returns a fresh instance on every call; all patterns are static, so every instance
        /// shares them.
        /// </summary>
        public static ExpressionParser getInstance()
        {
            return new ExpressionParser();
        }

        /// <summary>
        /// Splits on OPE_PATTERN and keeps only pieces that contain an identifier, so numbers and
        /// empty pieces drop out. For example, "a+ 12*(b.c)" gives "a" and "b.c". When every piece
        /// passes, the raw split array is returned as is.
        /// </summary>
        public string[] SplitVariables(string expr)
        {
            string[] temp = OPE_PATTERN.Split(expr);
            List<string> constList = new List<string>(temp.Length);
            for (int i = 0; i < temp.Length; i++)
            {
                MatchCollection mtemp = VAR_PATTERN.Matches(temp[i]);
                if (mtemp.Count > 0)
                {
                    constList.Add(temp[i]);
                }
            }
            if (constList.Count < temp.Length)
            {
                temp = constList.ToArray();
            }
            return temp;
        }

        /// <summary>
        /// Walks VARDIG_PATTERN matches in order. After the last match the position steps one
        /// character at a time past the end, so the loop always ends, and empty input gives an
        /// empty array.
        /// </summary>
        public string[] splitVariableAndDigit(string expr)
        {
            Match m = VARDIG_PATTERN.Match(expr);
            int pos = 0;
            List<string> result = new List<string>();
            while (pos < expr.Length)
            {
                if (m.Success)
                {
                    result.Add(m.Groups[1] != null ? m.Groups[1].Value : m.Groups[0].Value);
                    pos = m.Index + m.Length;
                    m = m.NextMatch();

                }
                else
                {
                    pos++;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Applies the same filter as SplitVariables but with VAR_PATTERN2, so a piece like
        /// "[Temp1]" is kept as a variable.
        /// </summary>
        public string[] splitVariables2(string expr)
        {
            string[] temp = OPE_PATTERN.Split(expr);
            List<string> constList = new List<string>(temp.Length);
            for (int i = 0; i < temp.Length; i++)
            {
                MatchCollection mtemp = VAR_PATTERN2.Matches(temp[i]);
                if (mtemp.Count > 0)
                {
                    constList.Add(temp[i]);
                }
            }
            if (constList.Count < temp.Length)
            {
                temp = constList.ToArray();
            }
            return temp;
        }

        /// <summary>
        /// Collects PRO_PATTERN matches with the same match-and-advance loop as the other split
        /// methods.
        /// </summary>
        public string[] splitPropertise(string expr)
        {
            Match m = PRO_PATTERN.Match(expr);
            int pos = 0;
            List<string> result = new List<string>();
            while (pos < expr.Length)
            {
                m = m.NextMatch();
                if (m.Success)
                {
                    result.Add(m.Groups[1] != null ? m.Groups[1].Value : m.Groups[0].Value);
                    pos = m.Index + m.Length;

                }
                else
                {
                    pos++;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Returns false whenever ".(" occurs after the first character, before any operator test.
        /// Otherwise it is true if the text holds an operator run or a spaced IN, NOTIN or LIKE.
        /// For example, "a-b" gives true, "x.(a-b)" gives false and "ab" gives false.
        /// </summary>
        public bool isExpression(string expr)
        {
            if (expr.IndexOf(".(")>0)
            {
                return false;
            }
            Match m = EXP_PATTERN.Match(expr);
            return m.Success;
        }

        /// <summary>
        /// Works like isExpression without the ".(" check. It is also true when FUN_PATTERN finds a
        /// call, so "sum(1)" counts even though it has no operator.
        /// </summary>
        public bool IsExpressionOrFunction(string expr)
        {
            Match m = EXP_PATTERN.Match(expr);
            bool result = m.Success;
            if (!result)
            {
                m = FUN_PATTERN.Match(expr);
                result = m.Success;
            }
            return result;
        }
        

        /// <summary>
        /// Unanchored, so it is true if an identifier appears anywhere; "1a" is accepted because of
        /// "a".
        /// </summary>
        public bool IsVariable(string expr)
        {
            Match m = VAR_PATTERN.Match(expr);
            return m.Success;
        }

        /// <summary>
        /// True for any operator, parenthesis or whitespace character anywhere, so "a b" is
        /// accepted.
        /// </summary>
        public bool IsOperator(string expr)
        {
            Match m = OPE_PATTERN.Match(expr);
            return m.Success;
        }
        /// <summary>
        /// True if the text holds any digit, e.g. "a1".
        /// </summary>
        public bool IsDigit(string expr)
        {
            Match m = DIG_PATTERN.Match(expr);
            return m.Success;
        }

        /// <summary>
        /// Lists every #-number parameter in order: "#1+#23" gives "#1" and "#23".
        /// </summary>
        public string[] splitParameters(string expr)
        {
            Match m = PAR_PATTERN.Match(expr);
            int pos = 0;
            List<string> result = new List<string>();
            while (pos < expr.Length)
            {
                if (m.Success)
                {
                    result.Add(m.Groups[1].Value);
                    pos = m.Index + m.Length;
                    m = m.NextMatch();

                }
                else
                {
                    pos++;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Returns each operator trimmed and upper-cased, so "a in b-c" gives "IN" and "-".
        /// </summary>
        public string[] splitOperators(string expr)
        {
            Match m = EXP_PATTERN.Match(expr);
            int pos = 0;
            List<string> result = new List<string>();
            while (pos < expr.Length)
            {
                if (m.Success)
                {
                    result.Add(m.Groups[0].Value.Trim().ToUpperInvariant());
                    pos = m.Index + m.Length;
                    m = m.NextMatch();

                }
                else
                {
                    pos++;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Alternates operand text and operator, always ending with the text after the last
        /// operator; operands keep their spaces. For example, "a + b in c" gives "a ", "+", " b",
        /// "IN", "c". A leading operator produces an empty first operand, so "-a" gives "", "-",
        /// "a".
        /// </summary>
        public string[] splitOperatorAndVar(string expr)
        {
            Match m = EXP_PATTERN.Match(expr);
            int pos = 0;
            int startPos = 0;
            List<string> result = new List<string>();
            while (pos < expr.Length)
            {
                if (m.Success)
                {
                    // Here pos still equals the end of the previous operator, so this substring is
                    // exactly the operand between the two operators.
                    result.Add(expr.Substring(pos, m.Index - pos));
                    result.Add(m.Groups[0].Value.Trim().ToUpperInvariant());
                    pos = m.Index + m.Length;
                    startPos = pos;
                    m = m.NextMatch();

                }
                else
                {
                    pos++;
                }
            }
            // startPos marks the end of the last operator, so this adds the trailing operand, or
            // the whole text when no operator was found.
            result.Add(expr.Substring(startPos));
            return result.ToArray();
        }


        /// <summary>
        /// Widens each IN, NOTIN or LIKE into a full "left OP right" clause by scanning outward
        /// with searchWholeExpression. For example, in "a in (1,2)" the backward scan from the
        /// space before "in" yields "a" and the forward scan yields "(1,2)", giving "a IN (1,2)".
        /// </summary>
        public string[] splitExtCompareOperator(string expr)
        {
            Match m = EXTCOM_PATTERN.Match(expr);
            int pos = 0;
            List<string> result = new List<string>();
            while (pos < expr.Length)
            {
                if (m.Success)
                {
                    string left = searchWholeExpression(expr, m.Index, false);
                    string operation = m.Groups[0].Value.Trim().ToUpperInvariant();
                    string right = searchWholeExpression(expr, m.Index + m.Length, true);
                    // pos only decides when the loop stops. NextMatch resumes right after the
                    // operator itself, regardless of the operand's length.
                    pos = m.Index + m.Length + right.Length;
                    result.Add(new StringBuilder().Append(left).Append(" ").Append(operation).Append(" ").Append(right).ToString());
                    m = m.NextMatch();
                }
                else
                {
                    pos++;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Collects one operand starting at pos, scanning forward when isForward is set and
        /// backward otherwise. It stops before an unmatched closing bracket (')' going forward, '('
        /// going backward). It also stops at depth 0, once some text is collected, before one of -,
        /// *, /, =, |, &amp; or a space. Quoted text is taken whole. Characters are appended going
        /// forward and prepended going backward, so the trimmed result always reads left to right.
        /// </summary>
        private string searchWholeExpression(string expr, int pos, bool isForward)
        {
            string operators = "+-*/=|& ";
            int length = expr.Length;
            int bracketStack = 0;
            int start = pos;
            char pushBracket, popBracket;
            bool inEnd;
            // Toggled by each double quote; while set, brackets and operators are copied without
            // being interpreted.
            bool isQuot = false;

            if (isForward)
            {
                pushBracket = '(';
                popBracket = ')';
                inEnd = start < length;
            }
            else
            {
                pushBracket = ')';
                popBracket = '(';
                inEnd = start > -1;
            }
            StringBuilder sb = new StringBuilder();

            while (inEnd)
            {
                char c = expr.CharAt(start);
                if (c == '"')
                {
                    if (isQuot)
                    {
                        isQuot = false;
                    }
                    else
                    {
                        isQuot = true;
                    }
                }
                else if (!isQuot)
                {
                    if (c == pushBracket)
                    {
                        bracketStack++;
                    }
                    else if (c == popBracket)
                    {
                        if (bracketStack == 0)
                        {
                            break;
                        }
                        bracketStack--;
                    }
                    else if (bracketStack == 0 && sb.Length > 0 && operators.IndexOf(c) > 0)
                    {
                        break;
                    }
                }


                if (isForward)
                {
                    start++;
                }
                else
                {
                    start--;
                }

                if (isForward)
                {
                    inEnd = start < length;
                }
                else
                {
                    inEnd = start > -1;
                }
                // The character is stored only after all break checks, so the bracket or operator
                // that ends the scan is left out of the result.
                sb.Insert(isForward ? sb.Length : 0, c);
            }
            return sb.ToString().Trim();
        }

        /// <summary>
        /// 解析函数表达式由函数名及函数参数组成;
        /// 函数参数为函数名或者参数名,如: {formulaA=sqrt(sum(0)+sum(1)*{FQTY});
        /// </summary>
        /// <param name="expr">函数表达式</param>
        /// <returns>解析后的数据</returns>
        public string[] ParseFunction(string expr)
        {
            // Null or unmatched input yields an empty array, never null.
            if (expr == null)
            {
                return new string[0];
            }
            List<string> result = new List<string>();
            string _params=null;
            // Uses only the first call found. The result holds its name, then each argument, so
            // "max(a, b)" gives "max", "a", "b".
            Match m = FUN_PATTERN.Match(expr);
            if (m.Success)
            {
                string funName = m.Groups[1].Value;
                result.Add(funName);
                _params = m.Groups[2].Value;
            }
            ParseFuncParams(result, _params);            
            return result.ToArray();
        }

        /// <summary>
        /// Returns the text after the "." that follows the first function call, e.g. "fld(x).Name"
        /// gives "Name". With no call found, pos stays 0, so a leading dot is also honoured: ".abc"
        /// gives "abc".
        /// </summary>
        public string ParsePropertyAfterFunction(string expr)
        {
            if (expr == null)
            {
                return null;
            }
            int pos = 0;
            Match m = FUN_PATTERN.Match(expr);
            if (m.Success)
            {
                pos= m.Index + m.Length;
            }
          
            // Requiring pos < Length - 1 ensures at least one character after the dot, so "f(x)."
            // returns null.
            if (pos < expr.Length - 1 && expr.CharAt(pos) == '.')
            {
                return expr.Substring(pos + 1);
            }
            return null;
        }

        /// <summary>
        /// Lists each top-level function call in source order, with any trailing ".Property"
        /// attached. Calls inside if(...) are found by recursing on the condition text, and the if
        /// itself is not listed. For example, "sum(a).Value*2" gives "sum(a).Value".
        /// </summary>
        public string[] ParseFunctions(string expr)
        {
            List<string> result = new List<string>();
            if (expr == null)
            {
                return new string[0];
            }
            int pos = 0;
            Match m = FUNSYMBOL_PATTERN.Match(expr);
            while (pos < expr.Length)
            {
                if (m.Success)
                {
                    // Finds the ')' closing this call; the +1 makes bracketEnd the first index
                    // after the call, so temp is the whole call text.
                    int bracketEnd = IndexOfNextBracket(expr, m.Index + m.Length);
                    bracketEnd++;
                    string temp = expr.Substring(m.Index, bracketEnd - m.Index);
                    Match m2 = KEYWORD_PATTERN.Match(temp);
                    if (m2.Success)
                    {
                        // For "if(a>0, max(b), min(c))" this is "a>0, max(b), min(c)", and the
                        // recursion adds "max(b)" and "min(c)".
                        string ifexp = m2.Groups[1].Value;
                        string[] fexpressions = ParseFunctions(ifexp);
                        for (int i = 0; i < fexpressions.Length; i++)
                        {
                            result.Add(fexpressions[i]);
                        }
                        pos = bracketEnd;
                    }
                    else if (bracketEnd < expr.Length - 1 && expr.CharAt(bracketEnd) == '.')
                    {
                        // The forward scan from the dot stops at an operator or space at depth 0,
                        // so in "sum(a).Value*2" it adds ".Value".
                        string following = searchWholeExpression(expr, bracketEnd, true);
                        result.Add(temp + following);
                        pos = bracketEnd + following.Length;
                    }
                    else
                    {
                        result.Add(temp);
                        pos = bracketEnd;
                    }
                    if (pos < expr.Length)
                    {
                        // Matching restarts at pos, so already consumed text is not searched
                        // again; calls nested inside arguments stay part of their parent's entry.
                        m = FUNSYMBOL_PATTERN.Match(expr, pos);
                    }
                    
                }
                else
                {
                    pos++;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Starting just after an opening parenthesis, returns the index of the ')' that closes it,
        /// counting nested pairs. For example, from index 2 in "f(a(b))c" it returns 6. It returns
        /// the text length when no closing bracket exists.
        /// </summary>
        private int IndexOfNextBracket(string expr,int pos)
        {
            char pushBracket = '(', popBracket = ')';
            int start = pos;
            int length = expr.Length;
            int bracketStack = 0;
            while (start < length)
            {
                char c = expr.CharAt(start);

                if (c == pushBracket)
                {
                    bracketStack++;
                }
                else if (c == popBracket)
                {
                    if (bracketStack == 0)
                    {
                        return start;
                    }
                    bracketStack--;
                }
                
                start++;
            }
            return start;
        }

        /// <summary>
        /// Returns every brace-wrapped date literal in order, braces included; null gives an empty
        /// array.
        /// </summary>
        public string[] ParseDateTimes(string expr)
        {
            List<string> result = new List<string>();
            if (expr == null)
            {
                return new string[0];
            }
            int pos = 0;
            Match m = DATETIME_PATTERN.Match(expr);
            while (pos < expr.Length)
            {
                if (m.Success)
                {
                    string temp = expr.Substring(m.Index, m.Length);                    
                    result.Add(temp);
                    pos = m.Index + m.Length;
                    m = m.NextMatch();
                }
                else
                {
                    pos++;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Adds the comma-separated arguments, trimming spaces around each comma and skipping empty
        /// pieces, so "a, ,b" gives "a" and "b". A null _params, meaning no call matched, adds
        /// nothing.
        /// </summary>
        private void ParseFuncParams(List<string> list, string _params)
        {
            if (_params == null)
            {
                return;
            }
            Regex REG_FUNC_PARAMS_SPLIT = new Regex(@"\s*,\s*");
            string[] paramList = REG_FUNC_PARAMS_SPLIT.Split(_params);
            for (int i = 0; i < paramList.Length; i++)
            {
                if (paramList[i].Length > 0)
                {
                    list.Add(paramList[i]);
                }
            }
        }

        /// <summary>
        /// Puts a backslash before each regex metacharacter so the text can be matched literally,
        /// e.g. "a.b" becomes "a\.b". temp remembers where the last escaped character ended, so the
        /// rest is appended after the loop. With no metacharacter, the whole text is copied there.
        /// </summary>
        public string CastRegular(String expr)
        {
            Match m = REG_PATTERN.Match(expr);
            int pos = 0;
            StringBuilder expr2 = new StringBuilder();
            int temp = 0;
            while (pos < expr.Length)
            {
                if (m.Success)
                {
                    // Copies the plain text between pos and the metacharacter. The length m.Index
                    // + m.Length - 1 - pos reduces to m.Index - pos because each match is one
                    // character long.
                    expr2.Append(expr.Substring(pos, m.Index + m.Length - 1 - pos));
                    expr2.Append(@"\");
                    expr2.Append(m.Groups[0].Value);
                    pos = m.Index + m.Length;
                    temp = pos;

                }
                else
                {
                    pos++;
                }
                m = m.NextMatch();
            }
            if (temp < expr.Length)
            {
                expr2.Append(expr.Substring(temp));
            }
            return expr2.ToString();
        }

        /// <summary>
        /// Lists each [..] section with its brackets, e.g. "[a]+[b]" gives "[a]" and "[b]".
        /// </summary>
        public string[] SplitBarVariables(string expr)
        {
            Match m = BAR_PATTERN.Match(expr);
            int pos = 0;
            List<string> result = new List<string>();
            while (pos < expr.Length)
            {
                if (m.Success)
                {
                    result.Add(m.Groups[1].Value);
                    pos = m.Index + m.Length;
                    m = m.NextMatch();

                }
                else
                {
                    pos++;
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// True if a braced name such as "{FQTY}" appears anywhere in the text.
        /// </summary>
        public bool IsBracesVariable(string expr)
        {
            Match m = BRACES_PATTERN.Match(expr);
            return m.Success;
        }

        /// <summary>
        /// Lists each braced or bracketed name in order, delimiters included, e.g. "{FQTY}*[Temp1]"
        /// gives "{FQTY}" and "[Temp1]".
        /// </summary>
        public string[] splitBracesVariables(string expr)
        {
            Match m = BRACES_BRACKETS_PATTERN.Match(expr);
            int pos = 0;
            List<string> result = new List<string>();
            while(pos < expr.Length)
            {
                if (m.Success)
                {
                   string temp= m.Groups[0].Value;
                   if (temp == null)
                   {
                       temp = m.Groups[1].Value;
                   }
                   if (temp != null)
                   {
                       result.Add(temp);
                       pos = m.Index + m.Length;
                       m = m.NextMatch();
                   }
                }
                else
                {
                    pos++;
                }
            }
            return result.ToArray();
        }
        /// <summary>
        /// Checks only the first and last characters, so "[a]+[b]" also counts.
        /// </summary>
        public static bool isTemporaryVariable(string variable)
        {
            return variable.StartsWith("[") && variable.EndsWith("]");
        }
    }
}
