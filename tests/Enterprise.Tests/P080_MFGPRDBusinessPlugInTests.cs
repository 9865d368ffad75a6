using System;
using System.Collections.Generic;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P080_MFGPRDBusinessPlugInTests
    {
        // A list view as the plug-in sees it: only its open parameter answers.
        private sealed class ListAnswers : IInterceptor
        {
            public readonly DynamicFormOpenParameter OpenParameter = new DynamicFormOpenParameter("MFG_BusinessConflict", "");

            public void Intercept(IInvocation invocation)
            {
                if (invocation.Method.Name == "get_OpenParameter")
                {
                    invocation.ReturnValue = this.OpenParameter;
                    return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        // An operation of the list: only its definition (the operation key) answers.
        private sealed class OperationAnswers : IInterceptor
        {
            public readonly FormOperation FormOperation = new FormOperation();

            public void Intercept(IInvocation invocation)
            {
                if (invocation.Method.Name == "get_FormOperation")
                {
                    invocation.ReturnValue = this.FormOperation;
                    return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        private static BeforeDoOperationEventArgs Operate(ListViewPlugInProxy proxy, string operation)
        {
            OperationAnswers answers = new OperationAnswers();
            answers.FormOperation.Operation = operation;
            IFormOperation formOperation = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IFormOperation>(answers);
            BeforeDoOperationEventArgs e = new BeforeDoOperationEventArgs(formOperation, null, null, null);
            proxy.FireBeforeDoOperation(e);
            return e;
        }

        [Fact]
        public void TheConflictListHandsTheBackflushDataItWasOpenedWithToItsDeleteOperation()
        {
            // The backflush workbench opens the conflict records with the difference rows to roll back.
            Dictionary<string, DynamicObjectCollection> backFlushData = new Dictionary<string, DynamicObjectCollection>();
            ListAnswers answers = new ListAnswers();
            answers.OpenParameter.SetCustomParameter("BackFlushEntryData", backFlushData);
            IListView view = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IListView>(answers);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.MFG.PRD.Business.PlugIn.Bill.MFG_BusinessConflictList, IxbeNo.MFG.PRD.Business.PlugIn");
            plugIn.SetContext(new Context(), view);
            ListViewPlugInProxy proxy = new ListViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });

            proxy.FireOnLoad();
            BeforeDoOperationEventArgs delete = Operate(proxy, "Delete");
            BeforeDoOperationEventArgs save = Operate(proxy, "Save");

            // Delete (any casing) carries the data in its option; other operations carry nothing.
            Assert.Same(backFlushData, delete.Option.GetVariableValue<Dictionary<string, DynamicObjectCollection>>("DicBackFlushEntryData"));
            Assert.False(delete.Cancel);
            Assert.False(save.Option.ContainsVariable("DicBackFlushEntryData"));
        }
    }
}
