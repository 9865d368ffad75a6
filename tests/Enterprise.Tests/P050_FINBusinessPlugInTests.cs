/*
 * Drives finance business plug-ins without a running client. Castle DynamicProxy builds interface
 * proxies for a list view and a wizard form view; their interceptors answer only the calls the
 * plug-ins make and return defaults for everything else. FilterFor puts together a list view, the
 * HiddenMenuList plug-in and a list model proxy. It fires the prepare-filter event and returns the
 * filter string the plug-in leaves behind. The wizard tests use one FormAnswers object as both
 * view and model, so the rows and focused row a test sets are what the plug-in reads, and private
 * plug-in state is preset through SetField.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Business.PlugIn.Match;
using IxbeNo.FIN.Core.Object.ARAP;
using Xunit;

namespace Enterprise.Tests
{
    public class P050_FINBusinessPlugInTests
    {
        // A list view as the plug-in sees it: only its open parameter answers.
        private sealed class ListAnswers : IInterceptor
        {
            /// <summary>
            /// This is one open parameter for the AP_Payable form; FilterFor adds the FFUNCTION
            /// custom parameter to it before the plug-in runs.
            /// </summary>
            public readonly DynamicFormOpenParameter OpenParameter = new DynamicFormOpenParameter("AP_Payable", "");

            public void Intercept(IInvocation invocation)
            {
                if (invocation.Method.Name == "get_OpenParameter")
                {
                    invocation.ReturnValue = this.OpenParameter;
                    return;
                }
                Type t = invocation.Method.ReturnType;
                // Every other member returns its type's default, a new zero value for value types
                // and null otherwise; void is left out because System.Void counts as a value type
                // and cannot be instantiated.
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        private static string FilterFor(string function, string givenFilter)
        {
            ListAnswers answers = new ListAnswers();
            // With no function the custom parameter is never set, which is the case where the
            // given filter must come back unchanged.
            if (function != null)
            {
                answers.OpenParameter.SetCustomParameter("FFUNCTION", function);
            }
            IListView view = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IListView>(answers);
            // The plug-in is created from its assembly-qualified type name through TypesContainer
            // and used through its base type.
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.FIN.Business.PlugIn.ARAP.HiddenMenuList, IxbeNo.FIN.Business.PlugIn");
            plugIn.SetContext(new Context(), view);
            ListModelPlugInProxy proxy = new ListModelPlugInProxy();
            // Events reach the plug-in only through the proxy, so it must be registered before
            // FirePrepareFilterParameter.
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });

            FilterArgs e = new FilterArgs { FilterString = givenFilter };
            proxy.FirePrepareFilterParameter(e);
            // The plug-in changes the FilterString of this same FilterArgs, so reading it after
            // the event gives the combined filter.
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

        // A wizard form view and its model as the plug-ins below see them: grid rows, focused row, form shown.
        private sealed class FormAnswers : IInterceptor
        {
            public readonly BusinessInfo Info = new BusinessInfo();
            public readonly List<DynamicObject> Rows = new List<DynamicObject>();
            public int FocusedRow;
            public DynamicFormShowParameter Shown;

            public IWizardFormView View()
            {
                // Each call adds another FEntity entry, so View is called only once for each
                // FormAnswers.
                Info.Add(new EntryEntity("FEntity"));
                return new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IWizardFormView>(this);
            }

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "get_BusinessInfo": invocation.ReturnValue = Info; return;
                    // A new model proxy is made on each access, but it shares this interceptor, so
                    // Rows and FocusedRow are the same through the view and the model.
                    case "get_Model": invocation.ReturnValue = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IDynamicFormModel>(this); return;
                    // The second argument is used as the index into Rows.
                    case "GetEntityDataObject": invocation.ReturnValue = Rows[(int)invocation.Arguments[1]]; return;
                    case "GetEntryCurrentRowIndex": invocation.ReturnValue = FocusedRow; return;
                    // Only the parameter of the last form shown is kept, for the assertions.
                    case "ShowForm": Shown = (DynamicFormShowParameter)invocation.Arguments[0]; return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        private static void SetField(object plugIn, string name, object value)
        {
            // GetField returns null for an unknown name, so a misspelt field fails here with a
            // NullReferenceException instead of leaving the state unset.
            plugIn.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(plugIn, value);
        }

        [Fact]
        public void TheCheckResultLinkOpensTheResultThatTheClickedRowBelongsTo()
        {
            // The first result has two detail keys (grid rows 1 and 2), the second one (row 3).
            CheckResult first = new CheckResult(), second = new CheckResult();
            first.CheckResultDetail.Add(0, new List<CheckResultDetailEntry>());
            first.CheckResultDetail.Add(1, new List<CheckResultDetailEntry>());
            second.CheckResultDetail.Add(2, new List<CheckResultDetailEntry>());
            FormAnswers form = new FormAnswers();
            DynamicObjectType rowType = new DynamicObjectType("Row");
            rowType.RegisterSimpleProperty("Seq", typeof(int));
            rowType.RegisterSimpleProperty("ItemType", typeof(int));
            for (int key = 0; key < 3; key++)
            {
                DynamicObject row = new DynamicObject(rowType);
                row["Seq"] = key + 1;
                row["ItemType"] = key;
                form.Rows.Add(row);
            }
            CheckResultEdit plugIn = new CheckResultEdit();
            plugIn.SetContext(new Context(), form.View());
            // _checkResult is preset directly, so the plug-in works on exactly these two results.
            SetField(plugIn, "_checkResult", new List<CheckResult> { first, second });

            // Row index 1 holds ItemType 1, one of first's detail keys 0 and 1, so first must be
            // shown; row index 2 holds ItemType 2, second's only key.
            plugIn.EntryButtonCellClick(new EntryButtonCellClickEventArgs("FEntity", "FLink", 1));
            Assert.Same(first, form.Shown.CustomComplexParams["CheckResult"]);
            plugIn.EntryButtonCellClick(new EntryButtonCellClickEventArgs("FEntity", "FLink", 2));
            Assert.Same(second, form.Shown.CustomComplexParams["CheckResult"]);
        }

        [Fact]
        public void DeletingAWriteOffSettingRowKeepsEachImportedFileOnItsOwnRow()
        {
            // Files were attached to row 3 first, then to row 1; row 2 has none and is deleted.
            DataTable ofRow1 = new DataTable(), ofRow3 = new DataTable();
            // FocusedRow 1 is the zero-based index of the second row, the one without files that
            // gets deleted.
            FormAnswers form = new FormAnswers { FocusedRow = 1 };
            AutoWriteOffWizardEdit plugIn = new AutoWriteOffWizardEdit();
            plugIn.SetContext(new Context(), form.View());
            // Keys are row numbers as strings, inserted 3 before 1, so the result cannot rely on
            // the order of the dictionary.
            SetField(plugIn, "_dicBatch", new Dictionary<string, DataTable> { { "3", ofRow3 }, { "1", ofRow1 } });

            Dictionary<string, DataTable> files = plugIn.ModifyDicKey();
            Assert.Equal(2, files.Count);
            Assert.Same(ofRow1, files["1"]);
            // Row 1 is before the deleted row and keeps key 1; row 3 comes after it and moves up
            // to key 2, keeping the same DataTable objects.
            Assert.Same(ofRow3, files["2"]);
        }

        [Fact]
        public void AGivenFilterWithOrStaysWholeUnderTheAddedConditions()
        {
            // The state filter and the organization filter must hold for both OR terms, not the last one only.
            Assert.Equal("(FBILLNO = 'A' OR FBILLNO = 'B') AND  FDOCUMENTSTATUS <> 'C'  AND FDOCUMENTSTATUS <> 'Z'",
                FilterFor("0", "FBILLNO = 'A' OR FBILLNO = 'B'"));
            FilterArgs e = new FilterArgs { FilterString = "FBILLNO = 'A' OR FBILLNO = 'B'" };
            // GetFilterForBillListByAuthOrgs also wraps the given OR filter in parentheses before
            // appending the organisation list, here FOrgId in (1,2).
            Assert.Equal("(FBILLNO = 'A' OR FBILLNO = 'B') AND  FOrgId in (1,2) ",
                IxbeNo.FIN.Business.PlugIn.BaseFunction.GetFilterForBillListByAuthOrgs(e, "FOrgId", new List<long> { 1, 2 }));
        }
    }
}
