using System;
using System.Collections.Generic;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Xunit;

namespace Enterprise.Tests
{
    public class P053_FINHSBusinessPlugInTests
    {
        // A form view as the plug-in sees it: it records the forms shown and the operations invoked; its parent is another such view.
        private sealed class ViewRecorder : IInterceptor
        {
            private readonly string name;
            private readonly List<string> calls;
            public IDynamicFormView Parent;

            public ViewRecorder(string name, List<string> calls)
            {
                this.name = name;
                this.calls = calls;
            }

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "ShowForm":
                        DynamicFormShowParameter param = (DynamicFormShowParameter)invocation.Arguments[0];
                        this.calls.Add(this.name + ".ShowForm " + param.FormId + " " + param.OpenStyle.ShowType);
                        return;
                    case "InvokeFormOperation":
                        this.calls.Add(this.name + ".InvokeFormOperation " + invocation.Arguments[0]);
                        invocation.ReturnValue = true;
                        return;
                    case "get_ParentFormView":
                        invocation.ReturnValue = this.Parent;
                        return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        [Fact]
        public void TheArticulationTypeDialogOpensTheStockArticulationAndRefreshesParentThenItselfOnOkOnly()
        {
            List<string> calls = new List<string>();
            ProxyGenerator generator = new ProxyGenerator();
            ViewRecorder dialog = new ViewRecorder("dialog", calls);
            dialog.Parent = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormView>(new ViewRecorder("parent", calls));
            IDynamicFormView view = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormView>(dialog);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.FIN.HS.Business.PlugIn.ArticulationTypeCheck, IxbeNo.FIN.HS.Business.PlugIn");
            plugIn.SetContext(new Context(), view);
            DynamicFormViewPlugInProxy proxy = new DynamicFormViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });

            // The key is compared case-sensitively: another key, or "FCMDOK" in other case, does nothing.
            proxy.FireButtonClick(new ButtonClickEventArgs("FCMDCANCEL", ""));
            proxy.FireButtonClick(new ButtonClickEventArgs("fcmdok", ""));
            Assert.Empty(calls);

            proxy.FireButtonClick(new ButtonClickEventArgs("FCMDOK", ""));
            Assert.Equal(new[]
            {
                "dialog.ShowForm HS_Hook_StockArticulation Default",
                "parent.InvokeFormOperation Refresh",
                "dialog.InvokeFormOperation Refresh"
            }, calls);
        }
    }
}
