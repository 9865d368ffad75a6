/*
 * Runs conversion plug-in events from Python code. An event name is first checked against the
 * script text, and only when a matching def exists is a scope prepared and the function invoked.
 * The scope is built on the first such call by running the base code, then the plug-in code, and
 * then binding this object to the name this.
 */
using Microsoft.Scripting.Hosting;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;

namespace Kingdee.BOS.Core.Metadata.ConvertElement.PlugIn
{
    public sealed class PythonConvertPlugIn : AbstractConvertPlugIn
    {
        private ScriptScope scope;

        /// <summary>
        /// Set only after the scope is fully prepared. If executing the code throws, it stays false
        /// and the next call starts over with a new scope.
        /// </summary>
        private bool pythonInitialized;

        private CompiledCode pyCode;

        private CompiledCode basePyCode;

        private ScriptString scriptString;

        public PythonConvertPlugIn(CompiledCode code, CompiledCode basecode, ScriptString script)
        {
            this.pyCode = code;
            this.basePyCode = basecode;
            this.scriptString = script;
        }

        ~PythonConvertPlugIn()
        {
            this.pyCode = null;
            this.basePyCode = null;
            this.scriptString = null;
            this.scope = null;
        }

        /// <summary>
        /// 执行 python 初始化.
        /// </summary>
        private void PythonInitialize()
        {
            if (!this.pythonInitialized)
            {
                this.scope = PythonUtil.GetScriptEngine().CreateScope();
                // The base code runs first, so the plug-in code can use or redefine the names it
                // defines.
                this.basePyCode.Execute(this.scope);
                this.pyCode.Execute(this.scope);
                this.scope.SetVariable("this", this);
                this.pythonInitialized = true;
            }
        }

        protected override object InvokePluginMethod(string name)
        {
            // An undefined event returns null without building the scope, so a script with no
            // matching defs never runs.
            if (!this.scriptString.HasPyDefMethod(name))
            {
                return null;
            }
            this.PythonInitialize();
            return PythonUtil.InvokePy(scope, name);
        }

        protected override object InvokePluginMethod(string name, object args)
        {
            if (!this.scriptString.HasPyDefMethod(name))
            {
                return null;
            }
            this.PythonInitialize();
            return PythonUtil.InvokePy(scope, name, args);
        }
    }
}
