/*
 * Runs form plug-in events as Python functions. Each call first checks that the script defines a
 * function of that name and returns null if it does not. Otherwise it builds a script scope on
 * first use, runs the base code and then the plug-in code in that scope, and exposes this plug-in
 * as the variable this. It then calls the named function in that scope. The scope is created once
 * and reused by later calls.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Microsoft.Scripting.Hosting;
namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
	public class PythonPlugIn : AbstractDynamicFormPlugIn
	{
		private bool pythonInitialized;
		private CompiledCode pyCode;
		private CompiledCode basePyCode;
		private ScriptString scriptString;
		private ScriptScope scope;
		public PythonPlugIn(CompiledCode code, CompiledCode basecode, ScriptString script)
		{
			this.pyCode = code;
			this.basePyCode = basecode;
			this.scriptString = script;
		}
		~PythonPlugIn()
		{
			this.pyCode = null;
			this.basePyCode = null;
			this.scriptString = null;
			this.scope = null;
		}
		private void PythonInitialize()
		{
			if (!this.pythonInitialized)
			{
				this.scope = PythonUtil.GetScriptEngine().CreateScope();
				// The base code runs first, so the plug-in code can use or redefine the names it
				// sets up.
				this.basePyCode.Execute(this.scope);
				this.pyCode.Execute(this.scope);
				this.scope.SetVariable("this", this);
				this.pythonInitialized = true;
			}
		}
		protected override object InvokePluginMethod(string name)
		{
			object result;
			if (!this.scriptString.HasPyDefMethod(name))
			{
				result = null;
			}
			else
			{
				this.PythonInitialize();
				result = PythonUtil.InvokePy(this.scope, name);
			}
			return result;
		}
		protected override object InvokePluginMethod(string name, object args)
		{
			object result;
			if (!this.scriptString.HasPyDefMethod(name))
			{
				result = null;
			}
			else
			{
				this.PythonInitialize();
				result = PythonUtil.InvokePy(this.scope, name, args);
			}
			return result;
		}
	}
}
