/*
 * Runs a mobile list plug-in written in Python. Each instance gets its own scope, in which the
 * shared base code runs before the form's code. The plug-in itself is bound as this, and the
 * script's def methods are recorded. Every hook forwarded by the base class reaches
 * PythonUtil.InvokePy with that scope and table.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Microsoft.Scripting.Hosting;

namespace Kingdee.BOS.Mobile.PlugIn.PythonPlugIn
{
    public class PythonMobileListPlugIn : AbstractMobileListPlugin
    {
        private ScriptScope scope;

        private ScriptString scriptString;

        private Dictionary<string, string> methodNameList;

        public PythonMobileListPlugIn(CompiledCode code,CompiledCode basecode, ScriptString script)
        {
            scope = PythonUtil.GetScriptEngine().CreateScope();
            // Order matters: code runs after basecode, so its definitions replace same-named ones
            // from basecode.
            basecode.Execute(scope);
            code.Execute(scope);
            // Bound only after execution, so this is visible to functions called later, not to the
            // scripts' top-level statements.
            scope.SetVariable("this", this);

            scriptString = script;
            methodNameList = scriptString.GetPyDefMethods();
        }

        protected override object InvokePluginMethod(string name)
        {
            return PythonUtil.InvokePy(scope, name, methodNameList);
        }

        protected override object InvokePluginMethod(string name, object args)
        {
            return PythonUtil.InvokePy(scope, name, args, methodNameList);
        }

    }
}
