/*
 * Wraps one expression text together with its compiled script and an error tip. The text is
 * normalized on every set and any compiled script is dropped, so NExpCalculate recompiles after a
 * change. Equality and hashing use the normalized text.
 */
using Kingdee.BOS.Util;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using System;
using System.Runtime.CompilerServices;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate
{
    /// <summary>
    /// 表达式，封装一个代表某业务公式的表达式字符串
    /// </summary>
    internal class NExpression
    {
        private string _expressionText;

        /// <summary>
        /// 表达式上下文编译的脚本对象
        /// </summary>
        [NonSerialized]
        private CompiledCode _compiledCode;
        private string _errorTip;

        /// <summary>
        /// Lets a plain string be passed wherever an NExpression is expected.
        /// </summary>
        public static implicit operator NExpression(string expression)
        {
            return new NExpression(expression);
        }

        public NExpression() { }

        public NExpression(string expressionText)
            : this()
        {
            ExpressionText = expressionText;
        }

        /// <summary>
        /// 表达式内容字符串，如"[a] > 10 and [b] == 20"
        /// </summary>
        public string ExpressionText
        {
            get { return _expressionText; }
            set
            {
                // Null or whitespace becomes the empty string; other text is trimmed, so " a + b "
                // is stored as "a + b".
                string exp = value.IsNullOrEmptyOrWhiteSpace() ? string.Empty : value;
                _expressionText = Translate(exp);
                // Drops the compiled script so that it cannot outlive the text it was built from.
                _compiledCode = null;
            }
        }

        public SourceCodeKind CodeType
        {
            get { return SourceCodeKind.Expression; }
        }


        private string Translate(string expression)
        {
            if (expression == null)
                return expression;
            return expression.Trim();
        }

        /// <summary>
        /// 表达式编译后的脚本对象
        /// </summary>
        internal CompiledCode CompiledCode
        {
            get
            {
                return _compiledCode;
            }
            set
            {
                _compiledCode = value;
            }
        }

        public string ErrorTip
        {
            get => _errorTip;
            private set => _errorTip = value;
        }

        /// <summary>
        /// Because the text is trimmed, " x&gt;1" and "x&gt;1 " are equal and hash alike, matching
        /// the text key that NExpCache uses.
        /// </summary>
        public override int GetHashCode()
        {
            return ExpressionText.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            NExpression exp = obj as NExpression;
            if (exp == null) { return false; }
            return ExpressionText == exp.ExpressionText;
        }

        public override string ToString()
        {
            return string.Format(
                "Expression:{0}; Compiled Success:{1}; Compiled Error:{2}",
                this.ExpressionText,
                this.CompiledCode == null,
                this.ErrorTip);
        }
    }
}
