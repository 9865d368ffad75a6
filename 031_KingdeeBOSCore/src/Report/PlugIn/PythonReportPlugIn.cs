/*
 * Runs report event hooks as Python functions. Each InvokePluginMethod call first checks that the
 * script defines the named function. It then builds a scope by running the base code, then the
 * report code, and exposing this plug-in as "this". Last, it calls the function in that scope.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Report.PlugIn.Args;
using Kingdee.BOS.Core.Util;
using Microsoft.Scripting.Hosting;

namespace Kingdee.BOS.Core.Report.PlugIn
{
    public class PythonReportPlugIn : AbstractSysReportPlugIn
    {
        private bool pythonInitialized = false;
        private CompiledCode pyCode;
        private CompiledCode basePyCode;
        private ScriptString scriptString;
        private ScriptScope scope;


        public PythonReportPlugIn(CompiledCode code, CompiledCode basecode, ScriptString script)
        {
            this.pyCode = code;
            this.basePyCode = basecode;
            this.scriptString = script;
        }

        ~PythonReportPlugIn()
        {
            pyCode = null;
            basePyCode = null;
            scriptString = null;
            scope = null;
        }

        private void PythonInitialize()
        {
            // The scope is built once per instance and reused by later calls, so module-level
            // state set by the scripts lasts between hooks.
            if (!pythonInitialized)
            {
                scope = PythonUtil.GetScriptEngine().CreateScope();
                basePyCode.Execute(scope);
                pyCode.Execute(scope);
                // This is set after both scripts run, so any script assignment to "this" is
                // overwritten.
                scope.SetVariable("this", this);
                pythonInitialized = true;
            }
        }


        protected override object InvokePluginMethod(string name)
        {
            if (!scriptString.HasPyDefMethod(name)) return null;
            PythonInitialize();
            object returnValue = PythonUtil.InvokePy(scope, name);
            return returnValue;
        }

        protected override object InvokePluginMethod(string name, object args)
        {
            if (!scriptString.HasPyDefMethod(name))
                return null;
            PythonInitialize();
            object returnValue = PythonUtil.InvokePy(scope, name, args);
            return returnValue;
        }


    }
}
