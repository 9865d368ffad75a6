/*
 * Collects ANTLR recognition errors instead of reporting them, and exposes the first collected
 * error as a message and a position header. A subclass supplies the grammar entry point by
 * overriding Expression. Callers run it, then check HasError and read ErrorMessage and
 * ErrorPosition.
 */
using Antlr.Runtime;
using Antlr.Runtime.Tree;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.MeldaRo.Parser
{
    /// <summary>
    /// 公式语法解析器基类,收集语法解析错误
    /// </summary>
    public class ExtendedParserBase : Antlr.Runtime.Parser
    {
        /// <summary>
        /// Nothing here clears this list, so errors from an earlier parse on the same instance
        /// still count.
        /// </summary>
        protected List<Exception> _exceptions = new List<Exception>();

        /// <summary>
        /// Concatenating with an empty string stores the token stream's string form as Text, and
        /// stores an empty string if input is null.
        /// </summary>
        public ExtendedParserBase(ITokenStream input)
            : base(input)
        { Text = input + ""; }
        public ExtendedParserBase(ITokenStream input, RecognizerSharedState state)
            : base(input, state)
        { Text = input + ""; }

        public override void ReportError(RecognitionException e)
        {
            // Errors are only stored here, not printed.
            _exceptions.Add(e);
        }

        /// <summary>
        /// 语法解析是否存在错误
        /// </summary>
        public virtual Boolean HasError { get { return _exceptions.Count > 0; } }

        /// <summary>
        /// 语法解析错误信息
        /// </summary>
        public String ErrorMessage
        {
            get
            {
                // Only the first error is turned into a message; any later ones are kept but not
                // exposed.
                return
                    _exceptions.Count > 0 ?
                        GetErrorMessage(_exceptions[0] as RecognitionException, TokenNames)
                        : String.Empty;
            }
        }

        /// <summary>
        /// 语法解析错误位置信息
        /// </summary>
        public String ErrorPosition
        {
            get
            {
                return
                    _exceptions.Count > 0 ?
                        GetErrorHeader(_exceptions[0] as RecognitionException)
                        : String.Empty;
            }
        }

        /// <summary>
        /// 被分析的文本
        /// </summary>
        public String Text { get; set; }

        /// <summary>
        /// The base version always throws, so a subclass must override it before parsing.
        /// </summary>
        public virtual AstParserRuleReturnScope<CommonTree, IToken> Expression() { throw new NotImplementedException("Method must be overriden"); }
    }
}
