/*
 * Evaluates print expressions as IronPython through one shared NPyProcessUnit, and lists the field
 * names an expression refers to. Run checks its input, then ExecuteScope wraps the context in an
 * NExpDynamicObject so Python name lookups reach it, obtains compiled code through CompilePython,
 * and executes it. Compiled code is looked up first on the NExpression itself, then in NExpCache
 * by text, and compiled only on a miss. Any exception during compiling or executing becomes an
 * ExecuteError result with readable hints. ExtractAllRefFieldList parses instead of compiling, and
 * walks the syntax tree with NameExpressionWalker.
 */
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using Microsoft.Scripting.Hosting.Providers;
using Microsoft.Scripting.Runtime;
using IronPython;
using IronPython.Runtime;
using IronPython.Compiler;
using IronPython.Compiler.Ast;
using IronPython.Hosting;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS.NotePrinting.Framework.ProcessUnit;

namespace Kingdee.BOS.NotePrinting.Framework.Calculate
{
    /// <summary>
    /// 以 IronPython实现的简单表达式计算和语法分析
    /// </summary>
    internal class NExpCalculate
    {
        /// <summary>
        /// One engine is created per process and shared by every caller of DefaultInstance.
        /// </summary>
        private static readonly NExpCalculate Instance = new NExpCalculate();
        private NPyProcessUnit PyProcessUnit;
        private NExpCache Cache;

        private NExpCalculate()
        {
            var options = new Dictionary<string, object>();
            PyProcessUnit = new NPyProcessUnit(options);
            Cache = new NExpCache();
        }

        /// <summary>
        /// Gets the builtin module 
        /// </summary>
        public ScriptScope BuiltinModule
        {
            get
            {
                return PyProcessUnit.BuiltinModule;
            }
        }

        /// <summary>
        /// Gets the builtin names in the global context
        /// </summary>
        public HashSet<string> BuiltinNames
        {
            get
            {
                return PyProcessUnit.BuiltinNames;
            }
        }


        /// <summary>
        /// 引擎选项
        /// </summary>
        public CompilerOptions Options
        {
            get
            {
                return PyProcessUnit.Options;
            }
        }

        public PythonOptions PythonOptions
        {
            get
            {
                return PyProcessUnit.PythonOptions;
            }
        }




        public static NExpCalculate DefaultInstance()
        {
            return Instance;
        }

        public NCalculateResult<object> Run(NExpression exp, NExpContext runtContext)
        {

            // The checks run in this order, and each returns a CompiledError result without
            // executing: empty text, null context, then a recorded ErrorTip.
            if (exp == null || exp.ExpressionText.IsNullOrEmptyOrWhiteSpace())
            {
                return NCalculateResult<object>.CreateErrorResult(ResultCode.CompiledError, ResManager.LoadKDString("表达式为空", "002016030001192", SubSystemType.FI));
            }


            if (runtContext == null) return NCalculateResult<object>.CreateErrorResult(ResultCode.CompiledError, ResManager.LoadKDString("表达式上下文为空", "002016030001195", SubSystemType.FI));


            if (!exp.ErrorTip.IsNullOrEmptyOrWhiteSpace())
            {
                return NCalculateResult<object>.CreateErrorResult(ResultCode.CompiledError, $"表达式编译异常：{exp.ErrorTip}");
            }


            try
            {
                // Compile failures also surface here, because CompilePython runs inside
                // ExecuteScope, so they are reported as ExecuteError.
                object ret = ExecuteScope(exp, runtContext);
                return NCalculateResult<object>.CreateSuccessResult(ret);
            }
            catch (Exception ex)
            {
                StringBuilder stringBuilder = new StringBuilder(512);
                stringBuilder.AppendFormat(ResManager.LoadKDString("表达式计算出错:{0}( {1} )", "002016000003106", SubSystemType.FI), exp.ExpressionText, ex.Message);

                //在当前上下文中找不到对应属性 'itemid' 
                int indexCode = ex.Message.IndexOf("object has no attribute", StringComparison.OrdinalIgnoreCase);
                if (indexCode > -1)
                {
                    // Skips the 23-character phrase and the space after it. For a message ending
                    // in "object has no attribute 'itemid'", the appended field name is 'itemid'
                    // with its quotes.
                    indexCode += 24;
                    stringBuilder.Append(",").AppendFormat(ResManager.LoadKDString("当前实体没有字段{0}，建议在套打模板里中拖入这个字段，可以设置不打印。", "00215212000008551", SubSystemType.FI), ex.Message.Substring(indexCode));
                }

                if (ex.Message.IndexOf("expected ", StringComparison.OrdinalIgnoreCase) > -1 && ex.Message.IndexOf("got ", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    string[] words = ex.Message.Split(' ');
                    // Only a message of exactly four space-separated words is used, such as
                    // "expected int, got str". That gives words[1] as "int," with the comma kept
                    // and words[3] as "str".
                    if (words.Length == 4)
                    {
                        stringBuilder.Append(",").AppendFormat(ResManager.LoadKDString("表达式预期返回类型{0}，实际返回类型{1}，请完善表达式后重试。", "00215212000008552", SubSystemType.FI), words[1], words[3]);
                    }
                }

                return NCalculateResult<object>.CreateErrorResult(ResultCode.ExecuteError, stringBuilder.ToString());
            }
        }

        /// <summary>
        /// 执行脚本上下文
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="context"></param>
        private object ExecuteScope(NExpression expression, NExpContext context)
        {
            // The dynamic object answers Python global lookups from builtins and from this run's
            // context only.
            var ndyObj = new NExpDynamicObject(context, BuiltinModule, BuiltinNames);
            var pyARg = new NPyExecuteArg() { MetaObjectProvider = ndyObj };
            pyARg.CompiledCode = CompilePython(expression);
            PyProcessUnit.Execute(pyARg);
            // The value is read back from the argument object after Execute has run.
            return pyARg.Result;
        }


        /// <summary>
        /// 编译脚本代码
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        private CompiledCode CompilePython(NExpression expression)
        {
            if (expression.CompiledCode == null)
            {
                // The compiled code is kept on the expression, so later runs of the same
                // NExpression skip the cache. Setting ExpressionText clears it.
                expression.CompiledCode = Cache.Get(expression, InnerCompile);
            }
            return expression.CompiledCode;
        }

        private CompiledCode InnerCompile(NExpression expression)
        {
            // Compiled in expression mode, because CodeType is always Expression.
            var pyARg = new NPyCompileArg() { CodeKind = expression.CodeType, PyFileContent = expression.ExpressionText };
            PyProcessUnit.Compile(pyARg);
            return pyARg.Result;
        }

        /// <summary>
        /// 解析表达式中所有引用的属性列表
        /// </summary>
        /// <param name="nExp"></param>
        /// <returns></returns>
        public NCalculateResult<List<string>> ExtractAllRefFieldList(NExpression nExp)
        {
            if (nExp == null || nExp.ExpressionText.IsNullOrEmptyOrWhiteSpace())
            {
                return NCalculateResult<List<string>>.CreateErrorResult(ResultCode.CompiledError, ResManager.LoadKDString("表达式为空", "002016030001192", SubSystemType.FI));
            }
            if (!nExp.ErrorTip.IsNullOrEmptyOrWhiteSpace())
            {
                return NCalculateResult<List<string>>.CreateErrorResult(ResultCode.CompiledError, nExp.ErrorTip);
            }

            try
            {
                SourceUnit sourceUnit = HostingHelpers.GetSourceUnit(PyProcessUnit.Engine.CreateScriptSourceFromString(nExp.ExpressionText));
                CompilerContext context = new CompilerContext(sourceUnit, Options, ErrorSink.Default);

                // Parsed as a single statement and never compiled or run, so names are found even
                // when no context holds them.
                Parser parser = Parser.CreateParser(context, PythonOptions);
                PythonAst ast = parser.ParseSingleStatement();

                NameExpressionWalker w = new NameExpressionWalker(BuiltinNames);
                ast.Walk(w);
                // Names are collected case-insensitively, so "A.b" and "a.B" appear once. A parse
                // error yields an ExecuteError whose message repeats the text and the error.
                return NCalculateResult<List<string>>.CreateSuccessResult(w.Names.ToList());
            }
            catch (Exception ex)
            {
                string errMsg = $" {nExp.ExpressionText} ( {ex.Message} ) ";

                return NCalculateResult<List<string>>.CreateErrorResult(ResultCode.ExecuteError, errMsg);


            }
        }

        /// <summary>
        /// Joins each chain of member accesses into one dotted key. Walking a.b.c visits member c
        /// first and stores "c". It then visits a.b, which matches the stored target and gives
        /// "b.c". Finally the name a matches again and yields "a.b.c".
        /// </summary>
        internal sealed class NameExpressionWalker : PythonWalker
        {
            internal readonly HashSet<string> Names;
            private readonly HashSet<string> _builtinNames;
            private string _lastMember;
            private IronPython.Compiler.Ast.Expression _lastTarget;

            public NameExpressionWalker(HashSet<string> builtinNames)
            {
                _builtinNames = builtinNames;
                Names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            }


            public override bool Walk(MemberExpression node)
            {
                // A member continues the chain only when it is the target of the member visited
                // just before; any other member starts a new chain.
                if (node == _lastTarget)
                {
                    _lastMember = _lastMember == null ?
                                      node.Name :
                                      node.Name + "." + _lastMember;
                }
                else
                {
                    _lastMember = node.Name;
                }
                _lastTarget = node.Target;
                return base.Walk(node);
            }


            /// <summary>
            /// A name ends a chain. If it is the stored target, it prefixes the collected members;
            /// otherwise it stands alone. The chain state is cleared even for ignored names, so the
            /// next access starts fresh.
            /// </summary>
            public override bool Walk(NameExpression node)
            {
                // 内建函数的标识 和 对 sys 模块的标识 不算属性引用，统一忽略
                if (!(_builtinNames.Contains(node.Name) || node.Name == "SYS" || node.Name == "null" /*兼容旧表达式*/))
                {
                    string fieldKey;
                    if (node == _lastTarget)
                    {
                        fieldKey = node.Name + "." + _lastMember;
                    }
                    else
                    {
                        fieldKey = node.Name;
                    }
                    Names.Add(fieldKey);
                }

                _lastMember = null;
                _lastTarget = null;
                return base.Walk(node);
            }
        }
    }
}
