using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Business.PlugIn.AbstractARAPPlugIn;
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

        // A wizard form view and its model as the plug-ins below see them: grid rows, focused row, form shown.
        private sealed class FormAnswers : IInterceptor
        {
            public readonly BusinessInfo Info = new BusinessInfo();
            public readonly List<DynamicObject> Rows = new List<DynamicObject>();
            public int FocusedRow;
            public DynamicFormShowParameter Shown;

            public IWizardFormView View()
            {
                Info.Add(new EntryEntity("FEntity"));
                return new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IWizardFormView>(this);
            }

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "get_BusinessInfo": invocation.ReturnValue = Info; return;
                    case "get_Model": invocation.ReturnValue = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IDynamicFormModel>(this); return;
                    case "GetEntityDataObject": invocation.ReturnValue = Rows[(int)invocation.Arguments[1]]; return;
                    case "GetEntryCurrentRowIndex": invocation.ReturnValue = FocusedRow; return;
                    case "ShowForm": Shown = (DynamicFormShowParameter)invocation.Arguments[0]; return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        private static void SetField(object plugIn, string name, object value)
        {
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
            SetField(plugIn, "_checkResult", new List<CheckResult> { first, second });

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
            FormAnswers form = new FormAnswers { FocusedRow = 1 };
            AutoWriteOffWizardEdit plugIn = new AutoWriteOffWizardEdit();
            plugIn.SetContext(new Context(), form.View());
            SetField(plugIn, "_dicBatch", new Dictionary<string, DataTable> { { "3", ofRow3 }, { "1", ofRow1 } });

            Dictionary<string, DataTable> files = plugIn.ModifyDicKey();
            Assert.Equal(2, files.Count);
            Assert.Same(ofRow1, files["1"]);
            Assert.Same(ofRow3, files["2"]);
        }

        [Fact]
        public void AGivenFilterWithOrStaysWholeUnderTheAddedConditions()
        {
            // The state filter and the organization filter must hold for both OR terms, not the last one only.
            Assert.Equal("(FBILLNO = 'A' OR FBILLNO = 'B') AND  FDOCUMENTSTATUS <> 'C'  AND FDOCUMENTSTATUS <> 'Z'",
                FilterFor("0", "FBILLNO = 'A' OR FBILLNO = 'B'"));
            FilterArgs e = new FilterArgs { FilterString = "FBILLNO = 'A' OR FBILLNO = 'B'" };
            Assert.Equal("(FBILLNO = 'A' OR FBILLNO = 'B') AND  FOrgId in (1,2) ",
                IxbeNo.FIN.Business.PlugIn.BaseFunction.GetFilterForBillListByAuthOrgs(e, "FOrgId", new List<long> { 1, 2 }));
        }

        // Parameters of the receipt: grouping by source off (ISNOTGROUPBYSRC), no linkage mode.
        public class UngroupedReceiptParameters : SystemParameterStore, ISystemParameterService
        {
            DynamicObject ISystemParameterService.Load(Context ctx, long orgId, long acctBookId, string parameterObjId, long acctpolicyID, bool bIsRunTime)
            {
                DynamicObjectType type = new DynamicObjectType("CN_SystemParameter");
                type.RegisterSimpleProperty("ISNOTGROUPBYSRC", typeof(bool));
                DynamicObject parameters = new DynamicObject(type);
                parameters["ISNOTGROUPBYSRC"] = true;
                return parameters;
            }
        }

        private sealed class ReceiptEdit : AbstractRecPayEdit { }

        // A receipt bill's view and model: field values by key and row, detail rows for the entity query.
        private sealed class ReceiptAnswers : IInterceptor
        {
            public readonly BusinessInfo Info = new BusinessInfo();
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            public DynamicObjectCollection DetailRows;

            public void Intercept(IInvocation invocation)
            {
                object[] a = invocation.Arguments;
                switch (invocation.Method.Name)
                {
                    case "get_BusinessInfo":
                    case "get_BillBusinessInfo": invocation.ReturnValue = Info; return;
                    case "get_Model": invocation.ReturnValue = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IBillModel>(this); return;
                    case "get_DataObject": invocation.ReturnValue = new DynamicObject(new DynamicObjectType("Receipt")); return;
                    case "GetEntryRowCount": invocation.ReturnValue = 2; return;
                    case "GetEntityDataObject" when a.Length == 1: invocation.ReturnValue = DetailRows; return;
                    case "GetValue" when a.Length == 2:
                        object value;
                        invocation.ReturnValue = Values.TryGetValue(a[0] + "#" + a[1], out value) ? value : null;
                        return;
                    case "SetValue" when a.Length == 3 && a[0] is string: Values[a[0] + "#" + a[2]] = a[1]; return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        [Fact]
        public void AnOrderRowsNewAmountGoesToItsDetailRowWhereverThatRowStands()
        {
            FreshDomain.Run(OrderRowAmountToItsDetailRow);
        }

        static void OrderRowAmountToItsDetailRow()
        {
            ServiceFactory._mapServer.Add(typeof(ISystemParameterService).AssemblyQualifiedName, typeof(UngroupedReceiptParameters).FullName + "," + typeof(UngroupedReceiptParameters).Assembly.GetName().Name);
            ReceiptAnswers form = new ReceiptAnswers();
            form.Info.Add(new Form(Appearance.FORM_KEY) { Id = "AR_RECEIVEBILL", ElementType = 100, PkFieldName = "FID" });
            // Source rows: 0 is a plain advance of 100, 1 is sales order SO1 line 7 (material 9), now 60.
            form.Values["FREALRECAMOUNT#0"] = 100m;
            form.Values["FREALRECAMOUNT#1"] = 60m;
            form.Values["FORDERBILLNO#1"] = "SO1";
            form.Values["FSRCORDERENTRYID#1"] = 7L;
            form.Values["FSRCMATERIALID#1"] = 9L;
            // Detail rows in the other order: 0 belongs to the order line, 1 to the advance.
            form.Values["FSALEORDERNO#0"] = "SO1";
            form.Values["FORDERENTRYID#0"] = 7L;
            form.Values["FMATERIALID#0"] = 9L;
            DynamicObjectType detailType = new DynamicObjectType("Detail");
            detailType.RegisterSimpleProperty("FSALEORDERNO", typeof(string));
            detailType.RegisterSimpleProperty("FORDERENTRYID", typeof(long));
            detailType.RegisterSimpleProperty("FMATERIALID_id", typeof(long));
            DynamicObject forOrder = new DynamicObject(detailType), forAdvance = new DynamicObject(detailType);
            forOrder["FSALEORDERNO"] = "SO1";
            forOrder["FORDERENTRYID"] = 7L;
            forOrder["FMATERIALID_id"] = 9L;
            forAdvance["FSALEORDERNO"] = " ";
            form.DetailRows = new DynamicObjectCollection(detailType, null, new[] { forOrder, forAdvance });
            ReceiptEdit plugIn = new ReceiptEdit();
            plugIn.SetContext(new Context(), new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IBillView>(form));

            plugIn.UpdateRecPayRefundTotalAmountFor(1);

            Assert.Equal(60m, form.Values["FRECTOTALAMOUNTFOR#0"]);
            Assert.False(form.Values.ContainsKey("FRECTOTALAMOUNTFOR#1"));
        }
    }
}
