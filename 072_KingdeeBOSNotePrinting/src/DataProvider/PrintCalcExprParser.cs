/*
 * Evaluates print-template expressions against a business object and finds the fields those
 * expressions refer to. Value and variable queries go through the shared BOS evaluator, with a
 * PrintExpressContext supplying field values. For reference discovery, an IronPython engine and
 * parser, built once in the static constructor, parse the expression as one Python statement.
 * PrintExpressionWalker then walks the syntax tree and asks each known print function which fields
 * its arguments refer to.
 */
using IronPython;
using IronPython.Runtime;
using IronPython.Compiler;
using IronPython.Compiler.Ast;
using IronPython.Hosting;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.NotePrinting.DataProvider.FuncExpression;
using Kingdee.BOS.NotePrinting.Framework.Calculate;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Scripting;
using Kingdee.BOS.Util;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using Microsoft.Scripting.Hosting.Providers;
using Microsoft.Scripting.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.NotePrinting.DataProvider
{
    /// <summary>
    /// 打印表达式解析器
    /// </summary>
    static class PrintCalcExprParser
    {
        private static ScriptEngine Engine = null;
        private static CompilerOptions Options = null;
        private static PythonOptions PythonOptions;
        /// <summary>
        /// The engine and the parser options are built from the same empty settings dictionary, so
        /// parsing in GetRefFieldInFunc uses default Python options.
        /// </summary>
        static PrintCalcExprParser()
        {
            var dic = new Dictionary<string, object>();
            Engine = Python.CreateEngine(dic);
            Options = Engine.GetCompilerOptions();
            PythonOptions = new PythonOptions(dic);
        }

        /// <summary>
        /// 获取字段表达式计算结果
        /// </summary>
        /// <param name="expression">表达式</param>
        /// <param name="notePrintObj">当前业务数据</param>
        /// <param name="defaultVal">默认值</param>
        /// <returns></returns>
        public static object GetExpressionValue(string expression, DynamicObject notePrintObj, object defaultVal)
        {
            if (string.IsNullOrWhiteSpace(expression))
            {
                return defaultVal;
            }

            var bosExp = new BOSExpression(expression);

            PrintExpressContext expContext = new PrintExpressContext(notePrintObj);

            return GetExpressionValue(bosExp, expContext);
        }
        /// <summary>
        /// 获取表达式参数
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        public static string[] GetExpressionVariables(string expression)
        {

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(expression))
                return null;

            var bosExp = new BOSExpression(expression);

            return CalcExprParser.DefaultEvaluator.GetNameExpression(bosExp);

        }

        /// <summary>
        /// 获取表达式计算结果
        /// </summary>
        /// <param name="bosExp">表达式对象</param>
        /// <param name="expContext">执行上下文</param>
        /// <returns></returns>
        internal static object GetExpressionValue(BOSExpression bosExp, ExpressionContext expContext)
        {

            var value = CalcExprParser.DefaultEvaluator.Run(bosExp, expContext);

            return value;
        }

        /// <summary>
        /// 一次性计算结果
        /// </summary>
        /// <param name="nExp"></param>
        /// <param name="expContext"></param>
        /// <returns></returns>
        internal static NCalculateResult<object> GetExpressionCalcResult(NExpression nExp, NExpContext expContext)
        {
            return NExpCalculate.DefaultInstance().Run(nExp, expContext);
        }

        /// <summary>
        /// Leading whitespace is removed, because a single Python statement cannot start indented.
        /// Only one statement is parsed, and the result holds each referenced field once.
        /// </summary>
        internal static List<string> GetRefFieldInFunc(Kingdee.BOS.NotePrinting.DataProvider.FuncExpression.AbstractExpRuntimeFuncFactory funcFactory, string expression)
        {
            var trimEndContent = expression.TrimStart();
            var dynamicMethodBody = Engine.CreateScriptSourceFromString(trimEndContent);
            SourceUnit source = HostingHelpers.GetSourceUnit(dynamicMethodBody);
            CompilerContext context = new CompilerContext(source, Options, ErrorSink.Default);
            Parser parser = Parser.CreateParser(context, PythonOptions);
            PythonAst ast = parser.ParseSingleStatement();

            var refFieldWalker = new PrintExpressionWalker(funcFactory);
            ast.Walk(refFieldWalker);
            return refFieldWalker.RefFields.ToList();
        }

    }
    /// <summary>
    /// 打印表达式的解释器
    /// </summary>
    class PrintExpressionWalker : PythonWalker
    {
        internal readonly Kingdee.BOS.NotePrinting.DataProvider.FuncExpression.AbstractExpRuntimeFuncFactory FuncFactory;

        /// <summary>
        /// A set, so a field used by several calls appears only once.
        /// </summary>
        internal HashSet<string> RefFields;

        public PrintExpressionWalker(Kingdee.BOS.NotePrinting.DataProvider.FuncExpression.AbstractExpRuntimeFuncFactory funcFactory)
        {
            this.FuncFactory = funcFactory;
            RefFields = new HashSet<string>();
        }

        /// <summary>
        /// Only calls whose target is a plain name are checked; method calls on objects and calls
        /// to unknown names contribute nothing. Returning the base result keeps the walk going into
        /// the call's arguments, so nested function calls are also checked.
        /// </summary>
        public override bool Walk(CallExpression node)
        {
            if (node == null)
                return base.Walk(node);

            var target = node.Target as NameExpression;
            if (target == null)
                return base.Walk(node);

            AbstractFunc func = null;
            if (FuncFactory.TryGetFunction(target.Name, out func))
            {
                var refs = func.GetRefFields(node.Args.Select(a => new Arg(a)).ToList());
                if (refs != null)
                    refs.ForEach(x => RefFields.Add(x));
            }

            return base.Walk(node);
        }

    }

}
