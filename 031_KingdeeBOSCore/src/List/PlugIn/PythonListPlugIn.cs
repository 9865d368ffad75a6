/*
 * Runs list plug-in events as Python functions. The two compiled scripts given to the constructor
 * are executed into one fresh scope the first time an event arrives that the script defines; after
 * that, each hook's name is invoked in that scope. Events the script does not define return null
 * without creating the scope. The base script runs before the plug-in script so the plug-in script
 * can build on it, and the plug-in instance is then bound as 'this' so the functions can call back
 * into it.
 */
using System.Diagnostics.CodeAnalysis;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Util;
using Microsoft.Scripting.Hosting;
using Kingdee.BOS.Core.Metadata.FormElement;

namespace Kingdee.BOS.Core.List.PlugIn
{
    /// <summary>
    /// 列表界面Python插件抽象基类
    /// </summary>
    public class PythonListPlugIn : AbstractListPlugIn
    {
        private bool pythonInitialized = false;
        private CompiledCode pyCode; //编译的Python代码
        private CompiledCode basePyCode;   //编译的基础Python代码
        private ScriptString scriptString; //脚本代码原文描述，不包含继承的python基类
        private Microsoft.Scripting.Hosting.ScriptScope scope; //与此Python插件相关的脚本引擎作用域
                
        /// <summary>
        /// 列表界面Python插件
        /// </summary>
        public PythonListPlugIn(CompiledCode code, CompiledCode basecode, ScriptString script)
        {
            this.pyCode = code;
            this.basePyCode = basecode;
            this.scriptString = script;
        }

        /// <summary>
        /// The finalizer only clears references and releases nothing else.
        /// </summary>
        ~PythonListPlugIn()
        {
            this.pyCode = null;
            this.basePyCode = null;
            this.scriptString = null;
            this.scope = null;
        }
        private void PythonInitialize()
        {
            // The flag is set only after both scripts have run. If either Execute throws, a later
            // event tries the full initialization again in a new scope.
            if (!pythonInitialized)
            {
                this.scope = PythonUtil.GetScriptEngine().CreateScope();

                this.basePyCode.Execute(scope);
                this.pyCode.Execute(scope);

                scope.SetVariable("this", this);
                pythonInitialized = true;
            }
        }

        /// <summary>
        /// 执行Python定义的函数
        /// </summary>
        /// <param name="name">名称(含参数类型及参数个数)</param>
        protected override object InvokePluginMethod(string name)
        {
            // The name includes the parameter signature, so a script function is matched only when
            // the name and the argument form both agree.
            if (!scriptString.HasPyDefMethod(name))
                return null;
            PythonInitialize();
            return PythonUtil.InvokePy(this.scope, name);
        }
        /// <summary>
        /// 执行Python定义的函数
        /// </summary>
        /// <param name="name">名称(含参数类型及参数个数)</param>
        /// <param name="args">参数</param>
        protected override object InvokePluginMethod(string name, object args)
        {
            if (!scriptString.HasPyDefMethod(name))
                return null;
            PythonInitialize();
            return PythonUtil.InvokePy(this.scope, name, args);
        }
    }
}
