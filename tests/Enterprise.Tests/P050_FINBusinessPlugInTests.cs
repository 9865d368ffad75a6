using System;
using System.Collections.Generic;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Xunit;

namespace Enterprise.Tests
{
    public class P050_FINBusinessPlugInTests
    {
        // A list view as the plug-in sees it: only its open parameter answers.
        private sealed class ListAnswers : IInterceptor
        {
            public readonly DynamicFormOpenParameter OpenParameter = new DynamicFormOpenParameter("AP_Payable", "");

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

        private static string FilterFor(string function, string givenFilter)
        {
            ListAnswers answers = new ListAnswers();
            if (function != null)
            {
                answers.OpenParameter.SetCustomParameter("FFUNCTION", function);
            }
            IListView view = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IListView>(answers);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.FIN.Business.PlugIn.ARAP.HiddenMenuList, IxbeNo.FIN.Business.PlugIn");
            plugIn.SetContext(new Context(), view);
            ListModelPlugInProxy proxy = new ListModelPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });

            FilterArgs e = new FilterArgs { FilterString = givenFilter };
            proxy.FirePrepareFilterParameter(e);
            return e.FilterString;
        }

        [Fact]
        public void ThePayableListKeepsOnlyAuditedBillsNotYetFullyPaidOrOnlyUnauditedOnes()
        {
            // FFUNCTION 1 (pay): audited bills whose paid amount still differs from the related one.
            Assert.Equal("(FBILLNO <> '') AND  FDOCUMENTSTATUS='C'  AND FPAYAMOUNTFOR <> FRELATEHADPAYAMOUNT_P ",
                FilterFor("1", "FBILLNO <> ''"));
            // FFUNCTION 0 (status): neither audited nor temporarily saved; no AND when nothing was given.
            Assert.Equal("  FDOCUMENTSTATUS <> 'C'  AND FDOCUMENTSTATUS <> 'Z'", FilterFor("0", ""));
            // No FFUNCTION: the given filter stays as it is.
            Assert.Equal("FBILLNO <> ''", FilterFor(null, "FBILLNO <> ''"));
        }
    }
}
