/*
 * Runs common-filter plug-in hooks through IronPython, and each hook call first checks that the
 * script defines a function of that name, returning null without touching Python if it does not.
 * The first hook that exists builds one script scope, runs the base script and then the plug-in
 * script in it (so plug-in definitions replace base ones of the same name), and exposes this
 * instance as "this". Every later call reuses that scope, so module-level state persists between
 * hooks.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Log;
using Microsoft.Scripting.Hosting;

namespace Kingdee.BOS.Core.CommonFilter.PlugIn
{
    public class PythonCommonFilterPlugIn : AbstractCommonFilterPlugIn
    {
        private bool pythonInitialized = false;

        private CompiledCode pyCode;
        private CompiledCode basePyCode;
        private ScriptString scriptString;

        private ScriptScope scope = null;

        public PythonCommonFilterPlugIn(CompiledCode code, CompiledCode basecode, ScriptString script)
        {
            pyCode = code;
            basePyCode = basecode;
            scriptString = script;
        }

        ~PythonCommonFilterPlugIn()
        {
            pyCode = null;
            basePyCode = null;
            scriptString = null;
            scope = null;    
        }

        private void PythonInitialize()
        {
            // The flag is set only after both scripts have run, so if either throws, the next hook
            // call starts over with a fresh scope.
            if (!pythonInitialized)
            {
                // 创建IronPython作用域
                scope = PythonUtil.GetScriptEngine().CreateScope();
                // 执行基础脚本
                basePyCode.Execute(scope);
                // 执行插件脚本
                pyCode.Execute(scope);
                // 将当前过滤条件插件实例注入脚本
                scope.SetVariable("this", this);
                // 标记已从脚本内容执行过Python
                pythonInitialized = true;
            }
        }

        protected override object InvokePluginMethod(string name)
        {
            if (!scriptString.HasPyDefMethod(name))
            {
                return null;
            }
            PythonInitialize();
            return PythonUtil.InvokePy(scope, name);
        }

        protected override object InvokePluginMethod(string name, object args)
        {
            if (!scriptString.HasPyDefMethod(name))
            {
                return null;
            }
            PythonInitialize();
            return PythonUtil.InvokePy(scope, name, args);
        }
    }
}
