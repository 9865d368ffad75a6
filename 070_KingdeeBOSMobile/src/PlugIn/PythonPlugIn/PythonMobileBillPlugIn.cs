/*
 * Runs a mobile bill plug-in written in Python. The constructor builds a fresh script scope and
 * executes the shared base code and then the form's code in it. It then exposes this plug-in as
 * the variable this and records the script's def methods. Both InvokePluginMethod overrides pass
 * the hook name, optional args and that method table to PythonUtil.InvokePy.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Microsoft.Scripting.Hosting;

namespace Kingdee.BOS.Mobile.PlugIn.PythonPlugIn
{
    public class PythonMobileBillPlugIn : AbstractMobileBillPlugin
    {
        private ScriptScope scope;

        private ScriptString scriptString;

        private Dictionary<string, string> methodNameList;

        public PythonMobileBillPlugIn(CompiledCode code, CompiledCode basecode, ScriptString script)
        {
            scope = PythonUtil.GetScriptEngine().CreateScope();
            // basecode runs first, so a def in code with the same name rebinds the basecode one.
            basecode.Execute(scope);
            code.Execute(scope);
            // This is set after both scripts have run, so their top-level statements cannot see
            // this; only functions called later can.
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
