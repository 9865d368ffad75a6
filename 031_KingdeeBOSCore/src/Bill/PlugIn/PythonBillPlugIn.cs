/*
 * Runs bill plug-in events as Python functions. The constructor stores precompiled base and main
 * scripts plus the script text, and each InvokePluginMethod call first checks that the script
 * defines the named function. Only then is a scope created once, the base code and main code
 * executed into it, and the plug-in exposed as this, after which PythonUtil calls the function in
 * that shared scope.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Microsoft.Scripting.Hosting;
using System.Runtime.Remoting.Messaging;

namespace Kingdee.BOS.Core.Bill.PlugIn
{
    public class PythonBillPlugIn : AbstractBillPlugIn
    {
        /// <summary>
        /// 是否已初始化过Python引擎
        /// </summary>
        private bool pythonInitialized = false;
        /// <summary>
        /// 主Py脚本对象
        /// </summary>
        private CompiledCode pyCode;
        /// <summary>
        /// 基础Py代码对象
        /// </summary>
        private CompiledCode basePyCode;
        /// <summary>
        /// 脚本对象
        /// </summary>
        private ScriptString scriptString;

        /// <summary>
        /// 脚本执行域
        /// </summary>
        private ScriptScope scope;

        /// <summary>
        /// Python插件构造
        /// </summary>
        public PythonBillPlugIn(CompiledCode code, CompiledCode basecode, ScriptString script)
        {
            this.pyCode = code;
            this.basePyCode = basecode;
            this.scriptString = script;
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~PythonBillPlugIn()
        {
            pyCode = null;
            basePyCode = null;
            scriptString = null;
            scope = null;
        }

        #region 私有函数
        /// <summary>
        /// 初始化Python引擎
        /// </summary>
        private void PythonInitialize()
        {
            // The flag keeps the scripts from running again, so module-level state stays in one
            // scope across calls.
            if (pythonInitialized == false)
            {
                //创建执行域对象，并将脚本执行起来
                scope = PythonUtil.GetScriptEngine().CreateScope();
                // Base code runs first so the main script can use or redefine its definitions in
                // the same scope.
                basePyCode.Execute(scope);
                pyCode.Execute(scope);

                //在执行域中设置1个this变量
                scope.SetVariable("this", this);
                // Set only after every step succeeds; if a script throws, the next call starts
                // over with a fresh scope.
                pythonInitialized = true;
            }
        }

        #endregion

        protected override object InvokePluginMethod(string name)
        {
            // Events with no matching def return null without starting the engine, so undefined
            // handlers trigger no initialization.
            if (this.scriptString.HasPyDefMethod(name) == false)
            {
                return null;
            }
            PythonInitialize();
            //调用对应的Python函数
            return PythonUtil.InvokePy(scope, name);

        }

        /// <summary>
        /// Same path as the overload above, with the argument object passed through to the Python
        /// function.
        /// </summary>
        protected override object InvokePluginMethod(string name, object args)
        {
            if (this.scriptString.HasPyDefMethod(name) == false)
            {
                return null;
            }
            PythonInitialize();
            //调用对应的Python函数
            return PythonUtil.InvokePy(scope, name, args);


        }
    }
}
