/*
 * Evaluates, syntax-checks and parses Python formulas through one IronPython engine per evaluator.
 * The constructor builds the engine and its builtins module, possibly swaps some builtins for
 * delegates, and records the builtin names. InitializeEvaluator must then run before Run, because
 * it compiles the optional base function library and creates the compiled-code cache that Run
 * reads. Each Run gets a fresh scope backed by a PyDynamicMetaObject over the caller's
 * ExpressionContext, executes the library into it, then executes the expression's compiled code.
 * Grammar checks compile without the cache, and name and call listings only parse the text into an
 * AST and walk it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Timers;
using IronPython;
using IronPython.Compiler;
using IronPython.Compiler.Ast;
using IronPython.Hosting;
using IronPython.Runtime;
using IronPython.Runtime.Binding;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using Microsoft.Scripting.Hosting.Providers;
using Microsoft.Scripting.Runtime;
using Kingdee.BOS.Rpc;
using Kingdee.BOS.Scripting.Implementations.BuiltInFunc;
using Kingdee.BOS.Util;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
namespace Kingdee.BOS.Scripting
{
	/// <summary>
	/// Python的表达式计算器实现
	/// </summary>
	public class PyExpressionEvaluator : IExpressionEvaluator
    {
        /// <summary>
        /// Created in the constructor and shared by all compilation, execution and parsing in this
        /// evaluator.
        /// </summary>
        private Microsoft.Scripting.Hosting.ScriptEngine Engine;
        /// <summary>
        /// 全局的基础函数库脚本
        /// </summary>
        private Microsoft.Scripting.Hosting.CompiledCode BFLScript;

        /// <summary>
        /// Stays null until InitializeEvaluator runs, and CompilePython reads it whenever an
        /// expression has no compiled code yet.
        /// </summary>
        private ExpressionCache Cache;

        private LanguageContext LanguageContext;
        private CompilerOptions Options;
        private PythonOptions PythonOptions;
        private ScriptScope BuiltinModule;
        /// <summary>
        /// Snapshot of the builtins module's names taken after ReplaceBuiltIn, handed to every
        /// PyDynamicMetaObject and NameExpressionWalker.
        /// </summary>
        private HashSet<string> _builtinNames;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PyExpressionEvaluator()
        {
            // The Python 3 engine always divides truly, so 7/2 gives 3.5 and not 3 both when
            // running formulas and when parsing them for names.
            var engineOptions = new Dictionary<string, object>();
            Engine = Python.CreateEngine(engineOptions);
            LanguageContext = HostingHelpers.GetLanguageContext(Engine);
            Options = Engine.GetCompilerOptions();
            PythonOptions = new PythonOptions(engineOptions);
            BuiltinModule = Python.GetBuiltinModule(Engine);
            // Replacement must come before the snapshot below so that any key it adds is among the
            // builtin names.
            ReplaceBuiltIn(BuiltinModule);
            _builtinNames = new HashSet<string>(BuiltinModule.GetVariableNames());
        }

        private void ReplaceBuiltIn(ScriptScope builtinModule)
        {
            // Under the legacy policy, or when the policy cannot be determined, the builtins are
            // left as IronPython provides them.
            if (IsIsLegacySecurityPolicy())
            {
                return;
            }
            foreach (IBuiltInFuncDefine item in BuiltInFunctions._extendFunc)
            {
                // Only entries of type DelegateReplace are installed, and SetVariable overwrites a
                // builtin of the same key or adds a new one.
                if (item != null && item.GetBuiltInType() == BuiltInType.DelegateReplace)
                {
                    var key = item.GetFuncKey();
                    builtinModule.SetVariable(key, item.GetFuncDelegate());
                }

            }
        }

        private static bool IsIsLegacySecurityPolicy()
        {
            // Starts as true, so a missing property or a failing read both report the legacy
            // policy.
            var isLegacyPolicy = true;
            var domain = AppDomain.CurrentDomain;
            // The flag is read by reflection from a non-public instance property of AppDomain.
            var propertyInfo = typeof(AppDomain).GetProperty("IsLegacyCasPolicyEnabled",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            if (propertyInfo == null)
            {
                return isLegacyPolicy;
            }
            try
            {
                isLegacyPolicy = ObjectUtils.Object2Bool(propertyInfo.GetValue(domain, null));
                Logger.Info("PyExpressionEvaluator", $"IsLegacyCasPolicyEnabled: {isLegacyPolicy}");
            }
            catch (Exception ex)
            {
                Logger.Error("PyExpressionEvaluator", "IsLegacyCasPolicyEnabled: GetValueError", ex);
            }
            return isLegacyPolicy;
        }

        /// <summary>
        /// 根据配置初始化
        /// </summary>
        public void InitializeEvaluator(EvaluatorConfig config)
        {
            try
            {
                // Blank library text leaves BFLScript as it was, and compile errors are rewrapped
                // with a localized message and the original as inner exception.
                if (!string.IsNullOrWhiteSpace(config.BFL))
                    this.BFLScript = InitializeBaseFunctionScript(config.BFL);
            }
            catch (Exception ex)
            {
                throw new Exception(ResManager.LoadKDString("在执行器进行基础函数库初始化编译的时候出现了异常。",
                    "002016030001189", SubSystemType.SCR), ex);
            }

            // Because this follows the library compile, a library failure throws before any cache
            // exists. Capacity and the min and max minute settings are passed to PyExpressionCache
            // as given.
            Cache = new PyExpressionCache(Engine, config.CacheCapacity, TimeSpan.FromMinutes(config.MinCacheMinutes),
                TimeSpan.FromMinutes(config.MaxCacheMinutes));
        }

        /// <summary>
        /// 计算Python表达式
        /// </summary>
        /// <param name="expression">表达式实体</param>
        /// <param name="context">表达式运行上下文</param>
        /// <returns>返回表达式运行结果</returns>
        public object Run(Expression expression, ExpressionContext context)
        {
            StringBuilder errorMessage = new StringBuilder();
            // The caller's ErrorTip, when present, heads any error message built below.
            if (context != null && !string.IsNullOrWhiteSpace(context.ErrorTip))
            {
                errorMessage.AppendLine(context.ErrorTip);
            }

            if (expression == null)
            {
                throw new ArgumentNullException(
                    errorMessage.AppendLine(ResManager.LoadKDString("表达式为空", "002016030001192", SubSystemType.SCR))
                        .ToString());
            }

            if (context == null)
                throw new ArgumentNullException(ResManager.LoadKDString("表达式上下文为空", "002016030001195",
                    SubSystemType.SCR));

            // Blank text short-circuits to null without compiling or touching the cache.
            if (string.IsNullOrWhiteSpace(expression.ExpressionText))
                return null;
            ScriptScope scope;
            try
            {
                scope = null;
                object ret = ExecuteScope(expression, context, SourceCodeKind.Expression, out scope);
                return ret;
            }
            catch (DivideByZeroException ex)
            {
                // Division by zero is logged with the formula and rethrown unchanged, so callers
                // can catch that type directly.
                Logger.Info("DivideByZeroException", string.Format("{0} : {1}", ex.Message, expression.ExpressionText));
                throw;
            }
            catch (Exception ex)
            {
                string exceptionMsg = string.Format(" {0} ( {1} ) ", expression.ExpressionText, ex.Message);
                // Other failures become a KDException whose message holds the tip plus the formula
                // and error text. When the inner exception is already a KDException, it becomes
                // the cause instead of the wrapper.
                throw new KDException("PyExpressionEvaluator",
                    errorMessage.AppendLine(string.Format(
                            ResManager.LoadKDString("表达式计算出错:{0}", "002016000003106", SubSystemType.SCR), exceptionMsg))
                        .ToString(), ex.InnerException is KDException ? ex.InnerException : ex, true);
            }
        }

        /// <summary>
        /// 执行脚本检查
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool CheckGrammer(Expression expression, out string errorMessage)
        {
            errorMessage = null;

            try
            {
                // Compiles with the kind taken from the expression and stores the result on it, so
                // a later Run of the same Expression reuses this code instead of the cache.
                CompilePythonWithNoCache(expression, SourceCodeKind.AutoDetect);
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                // The inner message, if any, is appended on a new line.
                if (ex.InnerException != null)
                    errorMessage = errorMessage + "\r\n" + ex.InnerException.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns null when the text compiles, or a KDSyntaxErrorException carrying the syntax
        /// error; any other exception from compiling reaches the caller.
        /// </summary>
        public KDSyntaxErrorException CheckGrammer(Expression expression)
        {
            try
            {
                CompilePythonWithNoCache(expression, SourceCodeKind.AutoDetect);
                return null;
            }
            catch (Microsoft.Scripting.SyntaxErrorException ex)
            {
                return new KDSyntaxErrorException("PyExpressionEvaluator.CheckGrammer()", ex.Message, ex);
            }
        }

        /// <summary>
        /// 初始化基础函数类方法为静态方法
        /// </summary>
        private CompiledCode InitializeBaseFunctionScript(string compiledScript)
        {
            if (string.IsNullOrWhiteSpace(compiledScript))
                return null;
            ScriptSource source = Engine.CreateScriptSourceFromString(compiledScript, SourceCodeKind.AutoDetect);
            return source.Compile();
        }

        /// <summary>
        /// 执行代码并返回脚本
        /// </summary>
        private object ExecuteScope(Expression expression, ExpressionContext context, SourceCodeKind codeKind, out ScriptScope scope)
        {
            // Each call gets its own scope, so variables set by one run do not carry into the
            // next. The scope is backed by a meta object built from the context, the builtins
            // module and the builtin names.
            PyDynamicMetaObject metaobj = new PyDynamicMetaObject(context, BuiltinModule, _builtinNames);
            scope = Engine.CreateScope(metaobj);
            if (BFLScript != null)
            {
                // The library runs into the same scope first, so functions it defines are visible
                // to the expression.
                BFLScript.Execute(scope);
            }

            CompiledCode compiledScript = CompilePython(expression, codeKind);
            object result = compiledScript.Execute(scope);
            return result;
        }

        /// <summary>
        /// Python编译
        /// </summary>
        private CompiledCode CompilePython(Expression expression, SourceCodeKind codeKind)
        {
            // The compiled code is memoised on the Expression: the cache is asked only when the
            // expression carries none, and its result is stored back.
            if (expression.CompiledCode == null)
            {
                expression.CompiledCode = this.Cache.Get(expression) as CompiledCode;
            }

            return expression.CompiledCode;
        }

        /// <summary>
        /// Python编译（不使用缓存）
        /// </summary>
        private CompiledCode CompilePythonWithNoCache(Expression expression, SourceCodeKind codeKind)
        {
            string text = expression.ExpressionText;
            SourceCodeKind kind;
            // Expression maps to a single Python expression and Script to statements; any other
            // kind lets IronPython detect which.
            switch(expression.CodeKind)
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
            CompiledCode result = Engine.CreateScriptSourceFromString(text, kind).Compile();
            expression.CompiledCode = result;
            return result;
        }

        /// <summary>
        /// 获取表达式中引用的变量名
        /// </summary> 
        public string[] GetNameExpression(Expression expression)
        {
            StringBuilder errorMessage = new StringBuilder();
            if (expression != null && !string.IsNullOrWhiteSpace(expression.ErrorTip))
            {
                errorMessage.AppendLine(expression.ErrorTip);
            }

            try
            {
                // A null expression or empty text yields an empty array, while whitespace-only
                // text still goes to the parser.
                if (expression == null || string.IsNullOrEmpty(expression.ExpressionText))
                {
                    return new string[0];
                }
                SourceUnit sourceUnit = HostingHelpers.GetSourceUnit(Engine.CreateScriptSourceFromString(expression.ExpressionText));
                var context = new CompilerContext(sourceUnit, Options, ErrorSink.Default);
                var parser = Parser.CreateParser(context, PythonOptions);
                // Only a single statement is parsed, and the walker is given the builtin names
                // along with the tree.
                PythonAst ast = parser.ParseSingleStatement();
                var walker = new NameExpressionWalker(_builtinNames);
                ast.Walk(walker);
                return walker.Names.ToArray();
            }
            catch (Exception ex)
            {
                string exceptionMsg = string.Format(" {0} ( {1} ) ", expression.ExpressionText, ex.Message);
                throw new KDException("PyExpressionEvaluator",
                    errorMessage.AppendLine(
                        string.Format(ResManager.LoadKDString("表达式计算出错:{0}", "002016000003106", SubSystemType.SCR),
                            exceptionMsg)).ToString(), ex.InnerException is KDException ? ex.InnerException : ex, true);
            }
        }

        /// <summary>
        /// Parses the script as one statement and returns what CallExpressionWalker collected,
        /// keyed by string; parse errors are not caught here.
        /// </summary>
        public Dictionary<string, List<SourceCodeIndex>> GetFunctions(string script)
        {
            SourceUnit sourceUnit = HostingHelpers.GetSourceUnit(Engine.CreateScriptSourceFromString(script));
            var context = new CompilerContext(sourceUnit, Options, ErrorSink.Default);
            var parser = Parser.CreateParser(context, PythonOptions);
            PythonAst ast = parser.ParseSingleStatement();
            var walker = new CallExpressionWalker();
            ast.Walk(walker);
            return walker.GetFunctions();
        }

    }

    /// <summary>
    /// 脚本位置
    /// </summary>
    public struct SourceCodeIndex
    {
        /// <summary>
        ///  字符位置
        /// </summary>
        public IndexSpan IndexSpan { get; set; }

        /// <summary>
        /// Line-and-column span, kept alongside the character span above.
        /// </summary>
        public SourceSpan SourceSpan { get; set; }

        public object Value { get; set; }

        public Type ValueType { get; set; }

    }
}
