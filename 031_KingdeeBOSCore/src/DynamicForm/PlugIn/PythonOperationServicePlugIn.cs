/*
 * Runs operation-service plugin hooks as Python functions from precompiled code. A hook runs only
 * when the script text defines a function of that name. Otherwise null comes back and the script
 * engine is never touched. The first hook that does run builds one scope, and every later call
 * reuses it.
 */
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Microsoft.Scripting.Hosting;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn
{
	public sealed class PythonOperationServicePlugIn : AbstractOperationServicePlugIn
	{
		private bool pythonInitialized = false;

		private CompiledCode pyCode;

		private CompiledCode basePyCode;

		private ScriptString scriptString;

		private ScriptScope scope;

		public PythonOperationServicePlugIn(CompiledCode code, CompiledCode basecode, ScriptString script)
		{
			pyCode = code;
			basePyCode = basecode;
			scriptString = script;
		}

		~PythonOperationServicePlugIn()
		{
			pyCode = null;
			basePyCode = null;
			scriptString = null;
			scope = null;
		}

		private void PythonInitialize()
		{
			if (!pythonInitialized)
			{
				// Base code runs before plugin code in the same scope, so plugin definitions
				// replace same-named base ones; the instance is then exposed to scripts as "this".
				scope = PythonUtil.GetScriptEngine().CreateScope();
				basePyCode.Execute(scope);
				pyCode.Execute(scope);
				scope.SetVariable("this", this);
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
