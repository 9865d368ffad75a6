/*
 * Form-builder plug-in whose event handlers live in a Python script. Each event from the base
 * class reaches one of the two InvokePluginMethod overrides. These return null at once when the
 * script defines no function of that name. Otherwise the first such call builds a script scope,
 * and every call runs the named function in that shared scope.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Microsoft.Scripting.Hosting;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn {
    /// <summary>
    /// 基于脚本实现的动态界面中的元素的插件
    /// </summary>
    public class PythonFormBuilderPlugIn : AbstractDynamicWebFormBuilderPlugIn {
        private bool pythonInitialized;
        private CompiledCode pyCode;
        private CompiledCode basePyCode;
        private ScriptString scriptString;
        private ScriptScope scope;

        public PythonFormBuilderPlugIn(CompiledCode code, CompiledCode basecode, ScriptString script) {
            this.pyCode = code;
            this.basePyCode = basecode;
            this.scriptString = script;
        }

        ~PythonFormBuilderPlugIn() {
            this.pyCode = null;
            this.basePyCode = null;
            this.scriptString = null;
            this.scope = null;
        }

        /// <summary>
        /// Base code runs before the plug-in code in one scope, so a function the plug-in script
        /// defines replaces a base function of the same name. The flag is set last, so if either
        /// script throws, the next call builds a fresh scope again.
        /// </summary>
        private void PythonInitialize() {
            if (!this.pythonInitialized) {
                this.scope = PythonUtil.GetScriptEngine().CreateScope();
                this.basePyCode.Execute(this.scope);
                this.pyCode.Execute(this.scope);
                scope.SetVariable("this", this);                
                this.pythonInitialized = true;
            }
        }

        /// <summary>
        /// 调用插件方法()
        /// </summary>
        /// <param name="name">方法名</param>
        /// <returns>返回方法返回结果对象</returns>
        protected override object InvokePluginMethod(string name) {
            if (!scriptString.HasPyDefMethod(name)) {
                return null;
            }
            PythonInitialize();
            return PythonUtil.InvokePy(scope, name);
        }

        /// <summary>
        /// 调用插件方法(参数)
        /// </summary>
        /// <param name="name">方法名</param>
        /// <param name="args">参数</param>
        /// <returns>返回方法返回结果对象</returns>
        protected override object InvokePluginMethod(string name, object args) {
            if (!scriptString.HasPyDefMethod(name)) {
                return null;
            }
            PythonInitialize();
            return PythonUtil.InvokePy(scope, name, args);
        }
    }
}
