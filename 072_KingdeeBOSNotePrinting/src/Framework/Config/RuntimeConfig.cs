/*
 * Holds the values a Python configuration script produces and gives typed access to them.
 * LoadPyContent compiles the script through NPyProcessUnit and runs it with a dynamic object built
 * over ConcurrentMap, the same map that GetVariable reads. GetVariableCustom caches a converted
 * form of a value in CustomOptions. The script-hook path is separate: SetCompiledInfo must supply
 * the script text and compiled code first. The text feeds the def-line scan in GetPyDefMethods,
 * and PythonInitialize runs the compiled code once in a new scope that later function calls use.
 */
using Kingdee.BOS.NotePrinting.Framework.Calculate;
using Kingdee.BOS.NotePrinting.Framework.ProcessUnit;
using Kingdee.BOS.NotePrinting.ReportOne;
using Microsoft.Scripting.Hosting;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Text;
using Kingdee.BOS.Log;
using Kingdee.BOS.Util;
using ExpressionContext = Kingdee.BOS.NotePrinting.Framework.Calculate.ExpressionContext;

namespace Kingdee.BOS.NotePrinting.Framework.Config
{
    internal class RuntimeConfig
    {
        /// <summary>
        /// 设置一些额外的参数，可以在python脚本里面调用 config.xx
        /// </summary>  
        #region fields
        //使用二次计算缓存，保证线程安全

        ConcurrentDictionary<string, object> ConcurrentMap;

        /// <summary>
        /// Cache of converted values, filled only by GetVariableCustom; once a key is stored here,
        /// later calls return it without reading ConcurrentMap again.
        /// </summary>
        ConcurrentDictionary<string, object> CustomOptions;

        NPyProcessUnit PythonProcessUnit;

        /// <summary>
        /// Set only through SetCompiledInfo; PythonInitialize executes it, so calling
        /// PythonInitialize before SetCompiledInfo fails on a null reference.
        /// </summary>
        CompiledCode CompiledCode;
        /// <summary>
        /// Scanned line by line by GetPyDefMethods; null means no script functions are reported.
        /// </summary>
        string ConfigContent;

        /// <summary>
        /// Shared by every caller of ConsoleDebugInfo, which locks on the RuntimeConfig instance
        /// before appending, because StringBuilder is not thread-safe.
        /// </summary>
        public readonly StringBuilder DebugMsgBuilder;

        #endregion

        internal void SetCompiledInfo(string executeContent, CompiledCode executeCode)
        {
            ConfigContent = executeContent;
            CompiledCode = executeCode;
        }

        public RuntimeConfig(string configContent = null, string codeContent = null)
        {
            ConcurrentMap = new ConcurrentDictionary<string, object>();
            CustomOptions = new ConcurrentDictionary<string, object>();
            PythonProcessUnit = new NPyProcessUnit();
            DebugMsgBuilder = new StringBuilder(100);
        }

        /// <summary>
        /// 仅仅调用日志查看配置项内容，pyContent配置项内容
        /// </summary>
        /// <param name="pyContent"></param>
        /// <returns></returns>
        public CompiledCode LoadPyContent(string pyContent)
        {
            // Null, empty or whitespace-only text returns null without compiling or touching
            // ConcurrentMap.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(pyContent))
                return null;
            NPyCompileArg compileArg = new NPyCompileArg()
            {
                CodeKind = Microsoft.Scripting.SourceCodeKind.AutoDetect,
                PyFileContent = pyContent
            };
            // Goes through the non-throwing wrapper, so a script that fails to compile or run also
            // gives null.
            return CompiledExecute(compileArg);
        }



        /// <summary>
        /// python代码执行
        /// </summary>
        /// <param name="compileArg"></param>
        /// <returns></returns>
        internal CompiledCode CompiledExecute(NPyCompileArg compileArg)
        {
            // Any exception from compiling or executing is swallowed and turned into null; callers
            // that need the error use CompiledExecuteThrow.
            try
            {
                return CompiledExecuteThrow(compileArg);
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// python代码执行
        /// </summary>
        /// <param name="compileArg"></param>
        /// <returns></returns>
        internal CompiledCode CompiledExecuteThrow(NPyCompileArg compileArg)
        {
            //编译
            PythonProcessUnit.Compile(compileArg);

            // Compile reports its output through compileArg.Result rather than a return value.
            CompiledCode compiledCode = compileArg.Result;

            // The context wraps this instance's ConcurrentMap, so what the script does through the
            // meta object acts on the same map that GetVariable reads.
            ExpressionContext.ConcurrentMapExpContext context = new ExpressionContext.ConcurrentMapExpContext(ConcurrentMap);

            IDynamicMetaObjectProvider param = PythonProcessUnit.CreateMetaObj(context);

            NPyExecuteArg executeArg = new NPyExecuteArg()
            {
                CompiledCode = compiledCode,
                MetaObjectProvider =param
            };
            //缓存参数并执行
            PythonProcessUnit.Execute(executeArg);

            // Returns the compiled code after it has run, not any value the script computed.
            return compiledCode;
        }

        public bool GetVariable<T>(string key, out T value)
        {
            object tgtobj;
            if (ConcurrentMap.TryGetValue(key, out tgtobj))
            {
                try
                {
                    // This is a plain cast, not a conversion, so the stored type must match T
                    // exactly; a boxed int read as long throws and lands in the catch.
                    value = (T)tgtobj;
                    return true;

                }
                catch (Exception ex)
                {
                    string errormsg = string.Format("value({0}, key:{2}) can not convert to targetType{1}", tgtobj, typeof(T), key);
                    Logger.Error("NotePrint.RuntimeConfig", errormsg, ex);

                    // A type mismatch is logged and rethrown, so it is an error rather than a "not
                    // found" result.
                    throw new KDNotePrintRuntimeException("NotePrint.RuntimeConfig", errormsg, ex);
                }

            }
            else
            {
                // A missing key is the only case that returns false.
                value = default(T);
                return false;
            }

        }

        /// <summary>
        /// Looks in CustomOptions first. On a miss with a converter, it reads the raw T from
        /// ConcurrentMap (default(T) if absent, since that return value is ignored), converts it,
        /// caches the result even when null, and returns true. Example: a stored list ["A","b"] is
        /// converted once, and later calls return the cached object without converting again. Two
        /// threads missing together may both convert; the last AddOrUpdate wins.
        /// </summary>
        public bool GetVariableCustom<T, U>(string key,Func<T, U> packageFunc, out U tgtUVal)
        {

            object tgtobj;
            if (CustomOptions.TryGetValue(key, out tgtobj))
            {
                try
                {
                    tgtUVal = (U)tgtobj;
                    return true;

                }
                catch (Exception ex)
                {
                    string errormsg = string.Format("value({0}, key:{2}) can not convert to targetType{1}", tgtobj, typeof(U), key);
                    Logger.Error("NotePrint.RuntimeConfig", errormsg, ex);

                    throw new KDNotePrintRuntimeException("NotePrint.RuntimeConfig", errormsg, ex);
                }

            }
            else
            {
                tgtUVal = default(U);
                if (packageFunc == null)
                    return false;
                T srcUVal;
                // Can still throw if the raw value is not a T, because GetVariable rethrows cast
                // failures.
                GetVariable<T>(key, out srcUVal);
                var result = packageFunc(srcUVal);
                CustomOptions.AddOrUpdate(key, result, (k, v) => result);
                tgtUVal = result;
                return true;

            }
        }
        /*以下是和python交互的主要方法*/
        #region member fields


        Dictionary<string, string> pyDefMethods;
        #endregion
        /// <summary>
        /// 获取配置脚本中定义的所有函数
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, string> GetPyDefMethods()
        {
            //pyDefMethods要在使用之前构造
            if (pyDefMethods == null)
            {
                // Built on first call and kept afterwards, so a later SetCompiledInfo does not
                // refresh it; with no script text an empty dictionary is cached.
                pyDefMethods = new Dictionary<string, string>();
                if (ConfigContent == null)
                    return pyDefMethods;
                // Splitting on both CR and LF with empty entries removed handles both Windows and
                // Unix line endings.
                string[] totalSect = ConfigContent.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < totalSect.Length; i++)
                {
                    string colonLine = totalSect[i];

                    // Only lines starting at column 0 with "def " count, so indented defs such as
                    // class methods are not listed.
                    if (colonLine.StartsWith("def "))
                    {
                        // The key is the whole line with every space removed, e.g. "def
                        // OutputElement(config, arg):" becomes "defOutputElement(config,arg):";
                        // two lines identical after stripping make Add throw.
                        pyDefMethods.Add(colonLine.Replace(" ", ""), "1");
                    }
                }



            }

            return this.pyDefMethods;
        }

        internal bool HasPyDefMethod(string name)
        {
            // Compared by substring against the space-stripped keys; e.g. "OutputElement" gives
            // "defOutputElement", which is found in "defOutputElement(config,arg):".
            string methodName = "def" + name;
            if (this.GetPyDefMethods().Any(o => o.Key.Contains(methodName)))
            {
                return true;
            }

            return false;
        }

        #region 动态python支持属性
        /// <summary>
        /// Null until PythonInitialize runs; InvokePluginMethod passes it to the Python call.
        /// </summary>
        Microsoft.Scripting.Hosting.ScriptScope _scope;
        public Microsoft.Scripting.Hosting.ScriptScope scope
        {
            get
            {
                return this._scope;
            }
            private set
            {
                this._scope = value;
            }
        }
        #endregion

        #region python侧支持

        /// <summary>
        /// 创建python运行环境，只创建一次
        /// </summary>
        bool pythonInitialized = false;

        /// <summary>
        /// Runs the compiled script in a new engine scope so its top-level functions exist there,
        /// then exposes this object as "this"; the flag makes later calls no-ops.
        /// </summary>
        public void PythonInitialize()
        {
            //create envrionment and assign delegates to python
            if (!pythonInitialized)
            {
                scope = PythonProcessUnit.Engine.CreateScope();
                CompiledCode.Execute(this.scope);
                scope.SetVariable("this", this);
                pythonInitialized = true;
            }

        }

        /// <summary>
        /// 获取pyconfig变量集合
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> GetRuntimeConfigDic(string pyContent)
        {
            // Delegates straight to the process unit with the given text; neither ConcurrentMap
            // nor the stored script is involved.
            return PythonProcessUnit.GetVariables(pyContent);
        }
        #endregion
    }
}
