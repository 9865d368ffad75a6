/*
 * Runs a general mobile plug-in written in Python. The constructor creates a private scope,
 * executes basecode and then code in it, and binds the plug-in as this. It also keeps the def
 * method table taken from the script text. Both InvokePluginMethod overloads pass the hook name,
 * with or without args, to PythonUtil.InvokePy along with that scope and table.
 */
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Microsoft.Scripting.Hosting;

namespace Kingdee.BOS.Mobile.PlugIn.PythonPlugIn
{
    public class PythonMobilePlugIn : AbstractMobilePlugin
    {
        private ScriptScope scope;
        
        private ScriptString scriptString;

        private Dictionary<string, string> methodNameList;
        
        public PythonMobilePlugIn(CompiledCode code, CompiledCode basecode, ScriptString script)
        {
            scope = PythonUtil.GetScriptEngine().CreateScope();
            // Executing basecode first lets code rebind any name it defines.
            basecode.Execute(scope);
            code.Execute(scope);
            // Set after execution, so top-level script statements cannot reach this; only
            // functions invoked later can.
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
