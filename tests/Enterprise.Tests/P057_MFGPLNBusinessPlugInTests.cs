using System;
using System.Collections.Generic;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.FormElement;
using Xunit;

// Creates one plug-in of 057 by class name through the platform's loader and fires one event (BeforeUpdateValue).
// Verified S5 in /tmp/t057 against the whole 057 build (1 passed). Needs in the test project:
// ProjectReference ../../057_IxbeNoMFGPLNBusinessPlugIn/057_IxbeNoMFGPLNBusinessPlugIn.csproj (Castle.Core comes with it, as for P054).
namespace Enterprise.Tests
{
    public class P057_MFGPLNBusinessPlugInTests
    {
        // A bill view as the plug-in sees it: it records the messages the plug-in shows; the model
        // answers nothing, so a range start reads as 0.
        private sealed class BillRecorder : IInterceptor
        {
            public readonly List<string> Messages = new List<string>();
            private readonly ProxyGenerator generator = new ProxyGenerator();
            private readonly Dictionary<Type, object> models = new Dictionary<Type, object>();

            public void Intercept(IInvocation invocation)
            {
                string name = invocation.Method.Name;
                if (name == "ShowMessage" || name == "ShowErrMessage")
                {
                    this.Messages.Add((string)invocation.Arguments[0]);
                    return;
                }
                if (name == "get_Model")
                {
                    // A bill model (the bill plug-in casts the view's model to IBillModel), whichever
                    // interface the view hands it out as; it answers nothing either.
                    Type mt = invocation.Method.ReturnType.IsAssignableFrom(typeof(IBillModel)) ? typeof(IBillModel) : invocation.Method.ReturnType;
                    if (!this.models.ContainsKey(mt))
                        this.models[mt] = this.generator.CreateInterfaceProxyWithoutTarget(mt, this);
                    invocation.ReturnValue = this.models[mt];
                    return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        [Fact]
        public void ThePriorityTableRefusesARangeEndNotAboveItsStart()
        {
            ProxyGenerator generator = new ProxyGenerator();
            BillRecorder recorder = new BillRecorder();
            IBillView view = generator.CreateInterfaceProxyWithoutTarget<IBillView>(recorder);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.MFG.PLN.Business.PlugIn.Base.PriorityCalcOptionEdit, IxbeNo.MFG.PLN.Business.PlugIn");
            plugIn.SetContext(new Context(), view);
            DynamicFormModelPlugInProxy proxy = new DynamicFormModelPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });

            BeforeUpdateValueEventArgs below = new BeforeUpdateValueEventArgs("FTimeEnd", -1m, 0);
            BeforeUpdateValueEventArgs above = new BeforeUpdateValueEventArgs("FTimeEnd", 8m, 0);
            BeforeUpdateValueEventArgs qtyBelow = new BeforeUpdateValueEventArgs("FQtyEnd", -2m, 1);
            proxy.FireBeforeUpdateValue(below);
            proxy.FireBeforeUpdateValue(above);
            proxy.FireBeforeUpdateValue(qtyBelow);

            Assert.True(below.Cancel);
            Assert.False(above.Cancel);
            Assert.True(qtyBelow.Cancel);
            Assert.Equal(new[] { "时间段止要大于时间段起！", "数量段止要大于数量段起！" }, recorder.Messages);
        }

        private static AbstractDynamicFormPlugIn ListPlugIn(string typeName)
        {
            IListView view = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IListView>(new BillRecorder());
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(typeName);
            plugIn.SetContext(new Context(), view);
            return plugIn;
        }

        [Fact]
        public void TheRequirementOrderListLeavesClosedOrdersOut()
        {
            ListModelPlugInProxy proxy = new ListModelPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { ListPlugIn("IxbeNo.MFG.PLN.Business.PlugIn.Bill.ROList, IxbeNo.MFG.PLN.Business.PlugIn") });
            FilterArgs e = new FilterArgs { FilterString = " FBillNo LIKE 'RO%' ", SortString = " FBillNo " };

            proxy.FirePrepareFilterParameter(e);

            Assert.Contains("FIsClosed<>'D'", e.FilterString);
            Assert.Contains("FBillNo LIKE 'RO%'", e.FilterString);
        }

        [Fact]
        public void TheForecastListTakesAReserveRunWithoutTheReserveButton()
        {
            ListViewPlugInProxy proxy = new ListViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { ListPlugIn("IxbeNo.MFG.PLN.Business.PlugIn.Bill.ForecastList, IxbeNo.MFG.PLN.Business.PlugIn") });

            proxy.FireAfterDoOperation(new AfterDoOperationEventArgs(new FormOperation { Operation = "Reserve" }));
        }
    }
}
