/*
 * Compiles and runs IronPython code for note printing. The caller fills an NPyCompileArg and
 * passes it to Compile, which stores a CompiledCode in Result. That code then goes into an
 * NPyExecuteArg, optionally with a dynamic object from CreateMetaObj, and Execute writes the
 * script's value into Result. The built-in module and a snapshot of its names are taken once per
 * instance and passed to each dynamic object. GetVariables takes a separate path: it runs a whole
 * script in a new scope and collects the globals it defines.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.NotePrinting.Framework.Calculate;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.Util;
using IronPython;
using IronPython.Runtime;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.NotePrinting.Framework.ProcessUnit
{
    /// <summary>
    /// <para>编译参数</para>
    /// <para>代替之前的表达式字符串</para>
    /// </summary>
    internal class CompileArg
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public CompileArg()
        {
        }
    }

    /// <summary>
    /// 执行参数
    /// </summary>
    internal class ExecuteArg
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public ExecuteArg()
        {
        }
    }

    /// <summary>
    /// Python版编译参数
    /// </summary>
    /// <remarks>与<see cref="CompileArg"/>作用一致</remarks>
    internal class NPyCompileArg : CompileArg
    {
        /// <summary>
        /// Python源代码
        /// </summary>
        public string PyFileContent;

        /// <summary>
        /// Python源文件路径
        /// </summary>
        public string PyFilePath;

        /// <summary>
        /// <para>源代码类型</para>
        /// <para>表达式类型选用<see cref="SourceCodeKind.Expression"/></para>
        /// <para>脚本(python代码段)选用<see cref="SourceCodeKind.SingleStatement"/></para> 
        /// </summary>
        public SourceCodeKind CodeKind;

        /// <summary>
        /// 编译结果
        /// </summary>
        public CompiledCode Result;

        /// <summary>
        /// 初始化
        /// </summary>
        public NPyCompileArg()
        {
        }
    }

    /// <summary>
    /// Python版执行参数
    /// </summary>
    /// <remarks>与<see cref="ExecuteArg"/>作用一致</remarks>
    internal class NPyExecuteArg : ExecuteArg
    {
        /// <summary>
        /// Python编译对象
        /// </summary>
        public CompiledCode CompiledCode;

        /// <summary>
        /// 动态Meta对象提供器
        /// </summary>
        /// <remarks>提供给Python的动态对象</remarks>
        /// <seealso cref="NExpDynamicObject"/>
        public IDynamicMetaObjectProvider MetaObjectProvider;

        /// <summary>
        /// 执行结果
        /// </summary>
        public object Result;

        /// <summary>
        /// 初始化
        /// </summary>
        public NPyExecuteArg()
        {
        }
    }

   
    /// <summary>
    /// 采用IronPython脚本的流程处理类
    /// </summary>
    internal class NPyProcessUnit : IProcessUnit
    {
        /// <summary>
        /// 脚本引擎
        /// </summary>
        private readonly ScriptEngine _engine;

        /// <summary>
        /// 编译选项
        /// </summary>
        private readonly CompilerOptions _options;

        /// <summary>
        /// IronPython选项
        /// </summary>
        private readonly PythonOptions _pythonOptions;

        /// <summary>
        /// 内置模块
        /// </summary>
        private readonly ScriptScope _builtinModule;

        /// <summary>
        /// 内置模块的成员名字
        /// </summary>
        private readonly HashSet<string> _builtinNames;

        /// <summary>
        /// 使用选项新建实例
        /// </summary>
        public NPyProcessUnit(Dictionary<string, object> options)
            : this(IronPython.Hosting.Python.CreateEngine(options), options)
        { }

        /// <summary>
        /// 使用默认参数新建实例
        /// </summary>
        public NPyProcessUnit()
            : this(BOS.Core.Util.PythonUtil.GetScriptEngine(), null)
        { }
        
        /// <summary>
        /// Names left out of GetVariables results; they are matched case-insensitively.
        /// </summary>
        private readonly string[] _builtinVariables = { "__builtins__", "__doc__", "__name__", "__file__" };

        /// <summary>
        /// 内联构造函数
        /// </summary>
        private NPyProcessUnit(ScriptEngine engine, Dictionary<string, object> options)
        {
            // The default constructor passes the engine from PythonUtil.GetScriptEngine with null
            // options, while the other constructor creates a new engine from the given options.
            this._engine = engine;
            this._options = _engine.GetCompilerOptions();
            this._pythonOptions = new PythonOptions(options);
            this._builtinModule = IronPython.Hosting.Python.GetBuiltinModule(_engine);
            // The names are copied into a new set here, so later changes to the built-in module
            // are not reflected.
            this._builtinNames = new HashSet<string>(_builtinModule.GetVariableNames());
        }

        /// <summary>
        /// 获取Python脚本引擎
        /// </summary>
        public ScriptEngine Engine
        {
            get { return _engine; }
        }

        /// <summary>
        /// 获取Python内置模块
        /// </summary>
        public ScriptScope BuiltinModule
        {
            get { return _builtinModule; }
        }

        /// <summary>
        /// 获取Python内置模块的数据成员名字
        /// </summary>
        public HashSet<string> BuiltinNames
        {
            get { return _builtinNames; }
        }

        /// <summary>
        /// Python编译选项
        /// </summary>
        public CompilerOptions Options
        {
            get { return _options; }
        }

        /// <summary>
        /// IronPython选项
        /// </summary>
        public PythonOptions PythonOptions
        {
            get { return _pythonOptions; }
        }

        /// <summary>
        /// <para>编译</para>
        /// <para>结果保存在<paramref name="compileArg"/>的<see cref="NPyCompileArg.Result"/>属性中</para>
        /// <para>如果该方式返回后<see cref="NPyCompileArg.Result"/>不为空则表明表达式编译成功了</para>
        /// </summary>
        public void Compile(CompileArg compileArg)
        {
            NPyCompileArg pCompileArg = compileArg as NPyCompileArg;
            // Any argument that is not an NPyCompileArg is ignored silently, and no Result is set.
            if (pCompileArg == null) return;
            CompileInner(pCompileArg);
        }

        /// <summary>
        /// 实际执行编译的内部方法
        /// </summary>
        private void CompileInner(NPyCompileArg pyCompileArg)
        {
            // 文件内容不为空则以文件内容为准，文件路径将被忽略
            if (!pyCompileArg.PyFileContent.IsNullOrEmptyOrWhiteSpace())
            {
                // Only this branch uses CodeKind; the file branch below compiles with the engine's
                // own handling of the file. Compile errors are not caught and reach the caller.
                pyCompileArg.Result = this._engine.CreateScriptSourceFromString(pyCompileArg.PyFileContent,
                    pyCompileArg.CodeKind).Compile();
            }
            else if (!pyCompileArg.PyFilePath.IsNullOrEmptyOrWhiteSpace())
            {
                // When both content and path are blank, neither branch runs and Result keeps
                // whatever it held before.
                pyCompileArg.Result = this._engine.CreateScriptSourceFromFile(pyCompileArg.PyFilePath).Compile();
            }
        }

        /// <summary>
        /// <para>表达式的值计算</para>
        /// <para>结果保存在<paramref name="executeArg"/>的<see cref="NPyExecuteArg.Result"/>属性中</para>
        /// <para>如果该方式返回后<see cref="NPyExecuteArg.Result"/>不为空则表明表达式执行成功了</para>
        /// </summary>
        public void Execute(ExecuteArg executeArg)
        {
            NPyExecuteArg pyExecuteArg = executeArg as NPyExecuteArg;
            // Any argument that is not an NPyExecuteArg is ignored silently, and Result keeps its
            // prior value.
            if (pyExecuteArg == null) return;
            ExecuteInner(pyExecuteArg);
        }

        private void ExecuteInner(NPyExecuteArg pyExecuteArg)
        {
            // With nothing compiled there is nothing to run, so Result is left untouched.
            if (pyExecuteArg.CompiledCode == null) return;
            ScriptScope scope = null;
            // 如果存在NExp提供器则使用该提供器 否则使用默认提供器
            if (pyExecuteArg.MetaObjectProvider != null)
            {
                // The scope's variables are backed by the provider, so name lookups in the script
                // go through the NExp dynamic object.
                scope = this._engine.CreateScope(pyExecuteArg.MetaObjectProvider);
            }
            // With no provider the scope is still null here and is passed on as is.
            pyExecuteArg.Result = pyExecuteArg.CompiledCode.Execute(scope);
        }

        /// <summary>
        /// 创建提供给Python脚本的动态环境
        /// </summary>
        internal IDynamicMetaObjectProvider CreateMetaObj(NExpContext runCtx)
        {
            // A new object is built on each call around the given context; only the built-in
            // module and the name set are shared.
            return new NExpDynamicObject(runCtx, this.BuiltinModule, this.BuiltinNames);
        }

        /// <summary>
        /// 解析一个Py脚本，并获取它在全局作用域中的变量 返回的数据字段名是
        /// Dictionary的Key,Dictionary的Value为该字段名下的数据值
        /// </summary>
        /// <returns>解析结果(不会包含__builtins__,__doc__,__name__,__file__这4个变量)</returns>
        internal Dictionary<string, object> GetVariables(string pyContent)
        {
            // Stays null when the script defines no globals or fails; failures are logged and
            // never thrown.
            Dictionary<string, object> vars = null;
            try
            {
                ScriptScope scope = _engine.CreateScope();
                _engine.Execute(pyContent, scope);
                IEnumerable<string> varNames = scope.GetVariableNames();
                // Count() enumerates the names again; an empty scope leaves vars null, not an
                // empty dictionary.
                if (varNames != null && varNames.Count() > 0)
                {
                    vars = new Dictionary<string, object>(varNames.Count());
                    foreach (var varName in varNames)
                    {
                        // 内建的变量不管
                        if (_builtinVariables.Contains(varName, StringComparer.OrdinalIgnoreCase)) continue;
                        object val = scope.GetVariable(varName);
                        vars[varName] = val;
                    }                    
                }
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", string.Format("NPyProcessUnit.GetVariables Error!Python Content:{0}",pyContent), ex);
            }
            return vars;
        }
    }
}
