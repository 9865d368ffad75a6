/*
 * Normalises legacy expression text before it is stored. The base ExpressionText setter calls the
 * ProceedCompatiblity override. That override lower-cases the OR, AND and NOT keywords and
 * rewrites an unquoted @ prefix into a SYS. member access. For the Expression kind only, it also
 * turns a lone = into ==. The passes run in that fixed order, each scanning the output of the one
 * before. The SYS name produced here is the same key that BOSExpressionContext resolves to a
 * system-variable object, so the two types must agree on it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 表示一个通用的动态表达式
    /// </summary>
    [global::System.Serializable]
    [DataEntityType]
    public class BOSExpression : Expression
    {
        /// <summary>
        /// 将字符串隐式转换为表达式
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static implicit operator BOSExpression(string expression)
        {
            // Strings convert with the AutoDetect kind, so the equality pass is skipped for them
            // and only the keyword and @ rewrites apply.
            return new BOSExpression(expression, ExpressionKind.AutoDetect, null);
        }

        /// <summary>
        /// 初始化表达式类型
        /// </summary>
        public BOSExpression()
            : base()
        { }

        /// <summary>
        /// 初始化表达式类型
        /// </summary>
        /// <param name="expressionText">需要表达的代码</param>
        /// <param name="kind">代码的类型</param>
        /// <param name="fieldMap">字段映射</param>
        /// <param name="exprTextHadChecked">表达式文本是否已经被检查过</param>
        public BOSExpression(
            string expressionText,
            ExpressionKind kind = ExpressionKind.AutoDetect,
            IDictionary<string, string> fieldMap = null,
            bool exprTextHadChecked = false)
            : base(expressionText, kind, fieldMap, exprTextHadChecked)
        { }


        #region 表达式加载兼容


        /// <summary>
        /// Runs from the base ExpressionText setter, including during construction. The
        /// parameterised constructor has already set CodeKind by then. A caller using the
        /// parameterless constructor must set CodeKind before ExpressionText, or the = pass is not
        /// applied.
        /// </summary>
        protected override string ProceedCompatiblity(string expression)
        {
            string result = ProceedCaseChangingCompatiblity(ref expression);
            result = ProceedAtVariableCompatiblity(ref result);
            if (this.CodeKind == ExpressionKind.Expression)
            {
                return ProceedEqualCompatiblity(ref result);
            }
            else
            {
                return result;
            }
        }


        /// <summary>
        /// 处理大小写不统一的兼容问题
        /// </summary>
        protected string ProceedCaseChangingCompatiblity(ref string expression)
        {
            string result = expression;
            // Each pattern needs whitespace on both sides, so words that merely contain OR or AND,
            // such as ORDER, are left alone. The matched whitespace collapses to single spaces,
            // e.g. "a\tOR\tb" becomes "a or b".
            result = REG_OR.Replace(result, " or ");
            result = REG_AND.Replace(result, " and ");
            result = REG_NOT.Replace(result, " not ");
            // A leading NOT matches through ^ and is replaced by " not ", so "NOT x" first becomes
            // " not x". This TrimStart strips that added space to give "not x"; it also drops any
            // original leading spaces.
            result = result.TrimStart(' ');
            return result;
        }

        /// <summary>
        /// 处理内涵等号兼容性问题
        /// </summary>
        protected string ProceedEqualCompatiblity(ref string expression)
        {
            // Copies the text into a larger buffer while tracking quotes. Outside quotes, a lone =
            // becomes == and an existing == stays a single ==. The operators >=, <= and !=, and
            // anything inside quotes, pass through unchanged.
            bool inSquote = false, inDquote = false;
            int len = expression.Length, index = 0, idx = 0;
            char[] elements = null;
            // Text shorter than two characters is returned as is.
            if (len < 2)
            {
                return expression;
            }
            // Half again the input length leaves room for the extra characters added when lone =
            // signs are doubled.
            elements = new char[len + len / 2];

            for (; index < len; index++)
            {
                char c2 = expression[index];
                if (c2 == '=')
                {
                    // Looks at the previous character so that >=, <= and != keep their single =.
                    char lastChar = expression[index - 1];
                    if (inSquote || inDquote || lastChar == '>' || lastChar == '<' || lastChar == '!')
                    {
                        elements[idx++] = '=';
                        continue;
                    }
                    if (index + 1 < len)
                    {
                        // For "a==b" both signs are copied and the second is skipped, so the
                        // result stays "a==b" rather than growing to four signs.
                        if (expression[index + 1] == '=')
                        {
                            elements[idx++] = '=';
                            elements[idx++] = '=';
                            index++;
                            continue;
                        }
                        else
                        {
                            // For "a=b" the result is "a==b"; the following character is copied on
                            // the next iteration.
                            elements[idx++] = '=';
                            elements[idx++] = '=';
                            continue;
                        }
                    }
                    else
                    {
                        // An = as the last character has no right-hand operand, so a localized
                        // syntax error carrying its position is thrown.
                        throw new Exception(ResManager.LoadKDString("语法错误：无效的等号。位置：", "002016030001111", SubSystemType.BASE) + index);
                    }
                }
                else if (c2 == '\'')
                {
                    inSquote = !inSquote;
                }
                else if (c2 == '"')
                {
                    inDquote = !inDquote;
                }
                elements[idx++] = c2;
            }
            return new string(elements, 0, idx);
        }
        /// <summary>
        /// Marks that the @ scan is currently outside any quoted string.
        /// </summary>
        const char NONE = '\0';
        /// <summary>
        /// 访问服务端变量的内置变量名
        /// </summary>
        public static readonly string SYS = "SYS";

        /// <summary>
        /// @转SYS.，前提是@不在任何一个引号中
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        protected string ProceedAtVariableCompatiblity(ref string expression)
        {
            // Each input character yields either itself or the SYS letters plus one character, so
            // Length * 4 always fits the output.
            char[] elements = new char[expression.Length * (SYS.Length + 1)];
            int idx = 0, i = 0, len = expression.Length;
            // Holds the quote character that is currently open. A quote of the other kind inside
            // it is copied as text without changing the mode, so the apostrophe in "it's" does not
            // open a single-quoted string.
            char quateMode = NONE;
            bool hadRead = false;
            for (; i < len; i++)
            {
                char c = expression[i];
                switch (c)
                {
                    case '\'':
                        if (quateMode == NONE)
                        {
                            quateMode = '\'';
                        }
                        else if (quateMode == '\'')
                        {
                            quateMode = NONE;
                        }
                        break;
                    case '"':
                        if (quateMode == NONE)
                        {
                            quateMode = '"';
                        }
                        else if (quateMode == '"')
                        {
                            quateMode = NONE;
                        }
                        break;
                    case '@':
                        {
                            if (quateMode == NONE)
                            {
                                // The SYS letters are written here. The flag then makes the shared
                                // copy step below emit '.' in place of the @, so "@UserId" becomes
                                // "SYS.UserId" while "'@x'" stays unchanged.
                                hadRead = true;
                                foreach (char headSybmol in SYS)
                                {
                                    elements[idx++] = headSybmol;
                                }
                            }
                            break;
                        }
                    default:
                        break;
                }
                elements[idx++] = hadRead ? '.' : c;
                // Reset on every character so that only the @ itself is replaced.
                hadRead = false;
            }
            return new string(elements, 0, idx);
        }

        /// <summary>
        /// Compiled, case-insensitive patterns shared by all instances, because the rewrite runs on
        /// each non-empty, unchecked ExpressionText assignment.
        /// </summary>
        private static readonly Regex REG_OR = new Regex(@"\sOR\s", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex REG_AND = new Regex(@"\sAND\s", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex REG_NOT = new Regex(@"((\s)+|^)(NOT)\s", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        #endregion
    }
}
