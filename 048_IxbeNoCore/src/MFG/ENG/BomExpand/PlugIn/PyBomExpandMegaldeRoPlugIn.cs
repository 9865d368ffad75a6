/*
 * Lets a Python script hook into BOM expansion events. InitializeContext runs the script once in a
 * fresh scope, with the plug-in exposed to it as this, and then records which functions the script
 * defines. Each event override first runs the base handling and then calls the script function of
 * the same name, if the script defines one. InitializeContext must therefore run before any event,
 * because it fills the scope and method list that InvokeMethod reads. A blank PlugInScript makes
 * InitializeContext return early, leaving both unset.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.ENG.BomExpand.PlugIn.Args;
using Microsoft.Scripting.Hosting;
using System;
using System.Collections.Generic;

namespace IxbeNo.Core.MFG.ENG.BomExpand.PlugIn
{
    public class PyBomExpandMegaldeRoPlugIn : AbstractBomExpandMegaldeRoPlugIn
    {
        /// <summary>
        /// Created anew on each InitializeContext call; it holds the script's top-level names,
        /// including its defined functions and the this variable.
        /// </summary>
        private ScriptScope scope;

        private string plugInScript;

        private ScriptString scrpitString;

        private Dictionary<string, string> methodList;

        public string PlugInScript { 
            get => plugInScript; 
            set => plugInScript = value; 
        }

        public ScriptString ScrpitString { get => scrpitString; set => scrpitString = value; }
        public Dictionary<string, string> MethodList { get => methodList; set => methodList = value; }

        private void InvokeMethod(string method, object args)
        {
            // A hook runs only when methodList contains the key "def" + method name + "(e):", so
            // this text must match what GetPyDefMethods produces; for AfterBomExpand the key is
            // "defAfterBomExpand(e):".
            if (!ListUtils.IsEmpty(methodList) && methodList.ContainsKey(string.Format("def{0}(e):", method)))
            {
                ((Action<object>)scope.GetVariable(method))(args);
            }
        }

        public override void InitializeContext(InitializeDataPolicyEventArgs e)
        {
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(plugInScript))
                return;
            this.scope = PythonUtil.GetScriptEngine().CreateScope();
            this.scope.SetVariable("this", this);
            ScriptSource scriptSource = PythonUtil.GetScriptEngine().CreateScriptSourceFromString(this.plugInScript.ToString());
            // Executing the source runs its top-level statements once and binds its def functions
            // into scope, where InvokeMethod later finds them.
            scriptSource.Execute(this.scope);
            this.scrpitString = new ScriptString(this.plugInScript.ToString());
            // methodList is rebuilt on every InitializeContext call, replacing any list set
            // earlier through MethodList.
            this.methodList = this.scrpitString.GetPyDefMethods();
        }

        public override void BeforeBomExpand(BeforeBomExpandEventArgs e)
        {
            base.BeforeBomExpand(e);
            InvokeMethod("BeforeBomExpand", e);
        }

        public override void BeforeExecuteDataPolicy(BeforeExecuteDataPolicyEventArgs e)
        {
            base.BeforeExecuteDataPolicy(e);
            InvokeMethod("BeforeExecuteDataPolicy", e);
        }

        public override void OnGetChildBomInfo(ChildBomInfoEventArgs e)
        {
            base.OnGetChildBomInfo(e);
            InvokeMethod("OnGetChildBomInfo", e);
        }

        public override void OnGetSupplySourceInfo(SupplySourceInfoEventArgs e)
        {
            base.OnGetSupplySourceInfo(e);
            InvokeMethod("OnGetSupplySourceInfo", e);
        }

        public override void BeforeCreateExpandResult(BeforeCreateResultRowEventArgs e)
        {
            base.BeforeCreateExpandResult(e);
            InvokeMethod("BeforeCreateExpandResult", e);
        }

        public override void BeforeAddBomToResult(BeforeAddBomToResultEventArgs e)
        {
            base.BeforeAddBomToResult(e);
            InvokeMethod("BeforeAddBomToResult", e);
        }

        public override void AfterBomExpand(AfterBomExpandEventArgs e)
        {
            base.AfterBomExpand(e);
            InvokeMethod("AfterBomExpand", e);
        }

        public override void AfterExecuteDataPolicy(AfterExecuteDataPolicyEventArgs e)
        {
            base.AfterExecuteDataPolicy(e);
            InvokeMethod("AfterExecuteDataPolicy", e);
        }

        public override void AfterCreateExpandResult(BomExpandDataEventArgs e)
        {
            base.AfterCreateExpandResult(e);
            InvokeMethod("AfterCreateExpandResult", e);
        }
    }
}
