/*
 * Two IronPython syntax-tree walkers that a caller runs over a parsed tree to gather names. One
 * lists the variables an expression reads. The other groups calls made by bare function name
 * together with the position of each call. Both record only inside their Walk overrides and return
 * true, so traversal continues into child nodes. Results accumulate across walks, so each tree
 * needs a fresh walker if its results must stay separate.
 */
using System;
using System.Collections.Generic;
using IronPython.Compiler.Ast;
using Microsoft.Scripting;

namespace Kingdee.BOS.Scripting
{
    /// <summary>
    /// 收集表达式中引用的变量名（内置函数名除外），按首次出现的顺序、不重复
    /// </summary>
    internal sealed class NameExpressionWalker : PythonWalker
    {
        private readonly HashSet<string> builtinNames;
        /// <summary>
        /// The seen set keeps Names free of repeats, while the Names list keeps the order in which
        /// names were first met.
        /// </summary>
        private readonly HashSet<string> seen = new HashSet<string>();

        public NameExpressionWalker(HashSet<string> builtinNames)
        {
            // A null set of builtins is treated as empty, so every name is then collected.
            this.builtinNames = builtinNames ?? new HashSet<string>();
            this.Names = new List<string>();
        }

        public List<string> Names { get; private set; }

        public override bool Walk(NameExpression node)
        {
            // A name in builtinNames is never added. Otherwise seen.Add returns false for a
            // repeat, so walking a + b * a yields [a, b].
            if (!this.builtinNames.Contains(node.Name) && this.seen.Add(node.Name))
            {
                this.Names.Add(node.Name);
            }
            return true;
        }
    }

    /// <summary>
    /// 收集脚本中调用的函数（按名称调用的），每个函数名对应各次调用的位置
    /// </summary>
    internal sealed class CallExpressionWalker : PythonWalker
    {
        private readonly Dictionary<string, List<SourceCodeIndex>> functions = new Dictionary<string, List<SourceCodeIndex>>();

        public override bool Walk(CallExpression node)
        {
            // Only calls whose target is a bare name are recorded. Calls such as obj.f(x), or
            // calls on the result of another call, have a different target node and are skipped.
            NameExpression target = node.Target as NameExpression;
            if (target != null)
            {
                List<SourceCodeIndex> calls;
                if (!this.functions.TryGetValue(target.Name, out calls))
                {
                    calls = new List<SourceCodeIndex>();
                    this.functions[target.Name] = calls;
                }
                // When Span cannot be read, the entry keeps the empty default span and is still
                // recorded.
                SourceSpan span = default(SourceSpan);
                try
                {
                    span = node.Span;
                }
                catch (Exception)
                {
                    // Line positions are known only when the node hangs in a bound tree.
                }
                // IndexSpan holds the character offsets of the whole call and is always filled, so
                // a caller can locate each call even when the line span is empty.
                calls.Add(new SourceCodeIndex { IndexSpan = node.IndexSpan, SourceSpan = span, Value = target.Name, ValueType = typeof(string) });
            }
            return true;
        }

        /// <summary>
        /// Returns the walker's own dictionary rather than a copy, so changes the caller makes are
        /// seen by later walks.
        /// </summary>
        public Dictionary<string, List<SourceCodeIndex>> GetFunctions()
        {
            return this.functions;
        }
    }
}
