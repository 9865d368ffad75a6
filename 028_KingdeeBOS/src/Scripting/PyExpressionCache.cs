/*
 * Turns an Expression into a compiled IronPython code object for the base ExpressionCache, which
 * receives the capacity and the minimum and maximum lifetimes. The engine passed in is kept for
 * the cache's whole life, and every Compile call goes through it.
 */
using System;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;

namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// Python表达式的编译结果缓存：未命中时用计算器的脚本引擎编译（Expression按表达式、Script按语句、其余自动识别）
    /// </summary>
    internal class PyExpressionCache : ExpressionCache
    {
        private readonly ScriptEngine engine;

        public PyExpressionCache(ScriptEngine engine, int capacity, TimeSpan minLifetime, TimeSpan maxLifetime)
            : base(capacity, minLifetime, maxLifetime)
        {
            this.engine = engine;
        }

        /// <summary>
        /// The expression's kind selects how the text is parsed. Expression parses a single
        /// expression that yields a value, and Script parses statements. Any other kind lets the
        /// engine decide. A syntax error is thrown out of Compile, so no compiled object is
        /// returned for that text.
        /// </summary>
        protected override object Compile(Expression expression)
        {
            SourceCodeKind kind;
            switch (expression.CodeKind)
            {
                case ExpressionKind.Expression:
                    kind = SourceCodeKind.Expression;
                    break;
                case ExpressionKind.Script:
                    kind = SourceCodeKind.Statements;
                    break;
                default:
                    kind = SourceCodeKind.AutoDetect;
                    break;
            }
            return this.engine.CreateScriptSourceFromString(expression.ExpressionText, kind).Compile();
        }
    }
}
