using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.FIN.HS.Business.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata.ControlElement;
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

        // Answers every call of a proxied interface through one function (null or a default value where it gives none).
        internal sealed class Answer : IInterceptor
        {
            private readonly Func<IInvocation, object> answer;

            public Answer(Func<IInvocation, object> answer)
            {
                this.answer = answer;
            }

            public void Intercept(IInvocation invocation)
            {
                object value = this.answer(invocation);
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = value ?? (t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null);
            }
        }

        [Fact]
        public void TheStockFiltersOfARangeKeepOnlyTheStocksOfThatRange()
        {
            FreshDomain.Run(StockFiltersOfARange);
        }

        static readonly string[] RangeTables = { "T_P053_STOCK", "T_HS_ACCTGRANGE", "T_HS_ACCTGRANGEENTRY" };

        static void StockFiltersOfARange()
        {
            var ctx = new Context();
            try
            {
                foreach (string t in RangeTables) DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + t);
                DBUtils.Execute(ctx, "CREATE TABLE T_P053_STOCK (FSTOCKID BIGINT, FDOCUMENTSTATUS CHAR(1), FFORBIDSTATUS CHAR(1))");
                DBUtils.Execute(ctx, "CREATE TABLE T_HS_ACCTGRANGE (FACCTGRANGEID BIGINT, FDIVIDEDBASIS INT, FFORBIDSTATUS CHAR(1), FDOCUMENTSTATUS CHAR(1), FACCTGSYSTEMID BIGINT, FACCTGORGID BIGINT, FACCTPOLICYID BIGINT)");
                DBUtils.Execute(ctx, "CREATE TABLE T_HS_ACCTGRANGEENTRY (FACCTGRANGEID BIGINT, FSTOCKORGID BIGINT, FSTOCKID BIGINT, FOWNERID BIGINT)");
                DBUtils.Execute(ctx, "INSERT INTO T_P053_STOCK VALUES (1, 'C', 'A'), (2, 'C', 'A'), (3, 'C', 'A')");
                // Range 5 (system 1, organisation 100, policy 7, divided by stock organisation and stock) holds stock 2 only.
                DBUtils.Execute(ctx, "INSERT INTO T_HS_ACCTGRANGE VALUES (5, 1, 'A', 'C', 1, 100, 7)");
                DBUtils.Execute(ctx, "INSERT INTO T_HS_ACCTGRANGEENTRY VALUES (5, 100, 2, 0)");

                Func<string, long[]> stocks = filter => DBUtils.ExecuteDataSet(ctx, "SELECT FSTOCKID FROM T_P053_STOCK WHERE " + filter + " ORDER BY FSTOCKID")
                    .Tables[0].Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r[0])).ToArray();
                Assert.Equal(new long[] { 2 }, stocks(CommonBusinessUtils.GetStockFilter(1, 100, 5, 1)));
                Assert.Equal(new long[] { 2 }, stocks(CommonBusinessUtils.GetStockFilterForAdjust(1, 100, 7, 1, 0, 0)));
            }
            finally
            {
                foreach (string t in RangeTables) DBUtils.Execute(ctx, "DROP TABLE IF EXISTS " + t);
            }
        }

        [Fact]
        public void PickingExpenseItemsAddsThemToTheItemsAlreadyChosen()
        {
            DynamicObjectType itemType = new DynamicObjectType("ExpenseItem");
            itemType.RegisterSimpleProperty("EXPENSEITEMID_Id", typeof(long));
            DynamicObjectCollection chosen = new DynamicObjectCollection(itemType);
            DynamicObject item = new DynamicObject(itemType);
            item["EXPENSEITEMID_Id"] = 11L;
            chosen.Add(item);

            ProxyGenerator generator = new ProxyGenerator();
            IBillModel model = generator.CreateInterfaceProxyWithoutTarget<IBillModel>(new Answer(i =>
                i.Method.Name == "GetValue" && i.Arguments.Length == 2 && "FEXPENSEITEMID".Equals(i.Arguments[0]) ? chosen : null));
            IBillView view = generator.CreateInterfaceProxyWithoutTarget<IBillView>(new Answer(i =>
                i.Method.Name == "get_Model" ? model : null));
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.FIN.HS.Business.PlugIn.CostItemExpItemRelEdit, IxbeNo.FIN.HS.Business.PlugIn");
            plugIn.SetContext(new Context(), view);

            plugIn.AfterF7Select(new AfterF7SelectEventArgs("FEXPENSEITEMID", null, 0));
            BeforeUpdateValueEventArgs e = new BeforeUpdateValueEventArgs("FEXPENSEITEMID", new[] { "12" }, 0);
            plugIn.BeforeUpdateValue(e);
            Assert.Equal(new[] { "11", "12" }, (string[])e.Value);
        }

        [Fact]
        public void TheBillTypeDialogStaysOpenWhenOkIsPressedWithNoBillTypeChosen()
        {
            List<string> calls = new List<string>();
            ProxyGenerator generator = new ProxyGenerator();
            IDynamicFormModel model = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormModel>(new Answer(i => null));
            IDynamicFormView view = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormView>(new Answer(i =>
            {
                if (i.Method.Name == "get_Model") return model;
                if (i.Method.Name == "ReturnToParentWindow" || i.Method.Name == "Close") calls.Add(i.Method.Name);
                return null;
            }));
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.FIN.HS.Business.PlugIn.BatchEstimate.BatchEstimateByBillType, IxbeNo.FIN.HS.Business.PlugIn");
            plugIn.SetContext(new Context(), view);

            plugIn.ButtonClick(new ButtonClickEventArgs("FCMDOK", ""));
            Assert.Empty(calls);
        }

        // A form view with a model: field values come from a dictionary, the messages shown are recorded.
        private sealed class FormRecorder : IInterceptor
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            public readonly List<string> Messages = new List<string>();
            public DynamicObject DataObject;
            public IDynamicFormModel Model;

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "get_Model":
                        invocation.ReturnValue = this.Model;
                        return;
                    case "get_DataObject":
                        invocation.ReturnValue = this.DataObject;
                        return;
                    case "GetValue":
                        object value;
                        this.Values.TryGetValue((string)invocation.Arguments[0], out value);
                        invocation.ReturnValue = value;
                        return;
                    case "ShowMessage":
                        this.Messages.Add((string)invocation.Arguments[0]);
                        return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        private static AbstractDynamicFormPlugIn CreatePlugIn(string typeName, FormRecorder recorder)
        {
            ProxyGenerator generator = new ProxyGenerator();
            recorder.Model = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormModel>(recorder);
            IDynamicFormView view = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormView>(recorder);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                typeName + ", IxbeNo.FIN.HS.Business.PlugIn");
            plugIn.SetContext(new Context(), view);
            return plugIn;
        }

        [Fact]
        public void TheOpeningImportAsksForEachEmptySourceFieldOnOk()
        {
            FormRecorder recorder = new FormRecorder();
            DynamicFormViewPlugInProxy proxy = new DynamicFormViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn>
            {
                CreatePlugIn("IxbeNo.FIN.HS.Business.PlugIn.InitCalculateImport", recorder)
            });
            DynamicObjectType baseDataType = new DynamicObjectType("BaseData");

            proxy.FireButtonClick(new ButtonClickEventArgs("FCMDOK", ""));
            recorder.Values["FACCTGSYSTEMID"] = new DynamicObject(baseDataType);
            proxy.FireButtonClick(new ButtonClickEventArgs("FCMDOK", ""));
            recorder.Values["FACCTGORGID"] = new DynamicObject(baseDataType);
            proxy.FireButtonClick(new ButtonClickEventArgs("FCMDOK", ""));

            Assert.Equal(new[] { "请先选择核算体系", "请先选择核算组织", "请先选择会计政策" }, recorder.Messages);
        }

        [Fact]
        public void TheCostFilterAcceptsAPeriodWhileTheYearIsEmpty()
        {
            FormRecorder recorder = new FormRecorder();
            DynamicObjectType filterType = new DynamicObjectType("Filter");
            filterType.RegisterSimpleProperty("Year", typeof(object));
            recorder.DataObject = new DynamicObject(filterType);
            DynamicFormModelPlugInProxy proxy = new DynamicFormModelPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn>
            {
                CreatePlugIn("IxbeNo.FIN.HS.Business.PlugIn.Filter.CaculateCommonFilter", recorder)
            });

            BeforeUpdateValueEventArgs e = new BeforeUpdateValueEventArgs("FPERIOD", 3, -1);
            proxy.FireBeforeUpdateValue(e);

            Assert.False(e.Cancel);
            Assert.Empty(recorder.Messages);
        }

        // A bill view and its model as the plug-in sees them: the model answers GetValue from the given values
        // ("key" or "key#row") and records SetValue; the view records the forms and messages it shows.
        private sealed class BillRecorder : IInterceptor
        {
            private readonly List<string> calls;
            private readonly Dictionary<string, object> values;
            private readonly object model;
            private DynamicFormOpenParameter openParameter;

            public BillRecorder(List<string> calls, Dictionary<string, object> values)
            {
                this.calls = calls;
                this.values = values;
                this.model = new ProxyGenerator().CreateInterfaceProxyWithoutTarget(typeof(Kingdee.BOS.Core.Bill.IBillModel), this);
            }

            public void Intercept(IInvocation invocation)
            {
                object[] args = invocation.Arguments;
                switch (invocation.Method.Name)
                {
                    case "get_Model":
                        invocation.ReturnValue = this.model;
                        return;
                    case "get_OpenParameter":
                        if (this.openParameter == null)
                        {
                            this.openParameter = (DynamicFormOpenParameter)Activator.CreateInstance(invocation.Method.ReturnType, "", "");
                        }
                        invocation.ReturnValue = this.openParameter;
                        return;
                    case "GetValue":
                        if (args[0] is string)
                        {
                            object value;
                            string key = args.Length > 1 ? args[0] + "#" + args[1] : (string)args[0];
                            invocation.ReturnValue = this.values.TryGetValue(key, out value) ? value : null;
                            return;
                        }
                        break;
                    case "SetValue":
                        if (args[0] is string)
                        {
                            this.calls.Add("SetValue " + args[0] + " " + args[1] + (args.Length > 2 ? " #" + args[2] : ""));
                            return;
                        }
                        break;
                    case "ShowForm":
                        this.calls.Add("ShowForm " + ((DynamicFormShowParameter)args[0]).FormId);
                        return;
                    case "ShowMessage":
                        this.calls.Add("ShowMessage");
                        return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        private static T Open<T>(string typeName, Type viewType, BillRecorder recorder) where T : AbstractDynamicFormPlugIn
        {
            T plugIn = TypesContainer.CreateInstance<T>(typeName + ", IxbeNo.FIN.HS.Business.PlugIn");
            plugIn.SetContext(new Context(), (IDynamicFormView)new ProxyGenerator().CreateInterfaceProxyWithoutTarget(viewType, recorder));
            return plugIn;
        }

        [Fact]
        public void ClearingTheMaterialZeroesTheMasterIdAndAListRowWithoutBillIdOpensTheList()
        {
            // Residual value bill: clearing a row's material sets its master id to 0.
            List<string> calls = new List<string>();
            AbstractDynamicFormPlugIn residual = Open<AbstractDynamicFormPlugIn>("IxbeNo.FIN.HS.Business.PlugIn.OutStockAcctg.RetreatResidualvalueEdit",
                typeof(Kingdee.BOS.Core.Bill.IBillView), new BillRecorder(calls, new Dictionary<string, object>()));
            DynamicFormModelPlugInProxy model = new DynamicFormModelPlugInProxy();
            model.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { residual });
            model.FireDataChanged(new DataChangedEventArgs(new Kingdee.BOS.Core.Metadata.FieldElement.Field { Key = "FMaterialId" }, null, null, 2));
            Assert.Equal(new[] { "SetValue FMasterId 0 #2" }, calls);

            // Check result: a row shown as a list (mode 1) has no bill id; double-clicking it opens the list.
            calls.Clear();
            AbstractDynamicFormPlugIn result = Open<AbstractDynamicFormPlugIn>("IxbeNo.FIN.HS.Business.PlugIn.OutStockCheckResultEdit",
                typeof(Kingdee.BOS.Core.Bill.IBillView), new BillRecorder(calls, new Dictionary<string, object>
                {
                    { "FBillFromId#0", "STK_InStock" },
                    { "FShowMode#0", "1" }
                }));
            DynamicFormViewPlugInProxy view = new DynamicFormViewPlugInProxy();
            view.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { result });
            view.FireEntityRowDoubleClick(new EntityRowClickEventArgs("FEntity", 0));
            Assert.Equal(new[] { "ShowForm STK_InStock" }, calls);
        }

        [Fact]
        public void ADifferenceRowKeepsItsAuxiliaryPropertyAndShowsItsLotInTheLotField()
        {
            List<string> calls = new List<string>();
            ProxyGenerator generator = new ProxyGenerator();
            IDynamicFormModel model = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormModel>(new Answer(i =>
            {
                if (i.Method.Name == "get_BusinessInfo") return new Kingdee.BOS.Core.Metadata.BusinessInfo();
                if (i.Method.Name == "SetValue" && i.Arguments[0] is string) calls.Add(i.Arguments[0] + " " + i.Arguments[1]);
                return null;
            }));
            IDynamicFormView view = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormView>(new Answer(i =>
                i.Method.Name == "get_Model" ? model : null));
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.FIN.HS.Business.PlugIn.InitCalculateCompare, IxbeNo.FIN.HS.Business.PlugIn");
            plugIn.SetContext(new Context(), view);
            DataTable differences = new DataTable();
            foreach (string column in new[] { "FACCTGSYSTEMID", "FOWNERID", "FSTOCKORGID", "FSTOCKID", "FSTOCKPLACEID", "FMATERIALID", "FUNITID", "FAUXPROPID", "FLOTNO",
                "FHSYTDQTY", "FHSYRTOTALQTY", "FHSYSTOTALQTY", "FHSINITQTY", "FYTDQTY", "FYRECEIVEQTY", "FYSENDQTY", "FINITQTY" })
            {
                differences.Columns.Add(column);
            }
            DataRow row = differences.NewRow();
            row["FAUXPROPID"] = 7;
            row["FLOTNO"] = "LOT01";
            differences.Rows.Add(row);

            plugIn.GetType().GetMethod("BindEntity", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(plugIn, new object[] { differences });

            Assert.Equal(new[] { "FPROPERTYID 7", "FLOT LOT01" }, calls.Where(c => c.StartsWith("FPROPERTYID ") || c.StartsWith("FLOT ")));
        }

        // Runs each task at once on the thread that queues it, so a background job ends before StartNew returns.
        private sealed class InlineScheduler : TaskScheduler
        {
            protected override void QueueTask(Task task)
            {
                TryExecuteTask(task);
            }

            protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
            {
                return TryExecuteTask(task);
            }

            protected override IEnumerable<Task> GetScheduledTasks()
            {
                return new Task[0];
            }
        }

        [Fact]
        public void AStockInCostingThatEndsAtOnceStillBringsTheProgressToOneHundred()
        {
            ProxyGenerator generator = new ProxyGenerator();
            LayoutInfo layout = new LayoutInfo();
            ControlAppearance barAppearance = new ControlAppearance { Key = "FProgressBar" };
            layout.Add(barAppearance);
            IStyleManager styles = generator.CreateInterfaceProxyWithoutTarget<IStyleManager>(new Answer(i => null));
            ProgressBar bar = new ProgressBar();
            bar.Initializtion(generator.CreateInterfaceProxyWithoutTarget<IDynamicFormState>(new Answer(i => null)), barAppearance, styles);
            IWizardFormView view = generator.CreateInterfaceProxyWithoutTarget<IWizardFormView>(new Answer(i =>
            {
                if (i.Method.Name == "get_LayoutInfo") return layout;
                if (i.Method.Name == "get_StyleManager") return styles;
                if (i.Method.Name == "GetControl") return bar;
                return null;
            }));
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.FIN.HS.Business.PlugIn.StorageAccountWizard, IxbeNo.FIN.HS.Business.PlugIn");
            plugIn.SetContext(new Context(), view);
            MethodInfo start = plugIn.GetType().GetMethod("DoActionUnderNetworkControl", BindingFlags.NonPublic | BindingFlags.Instance);

            Task.Factory.StartNew(() => start.Invoke(plugIn, null), CancellationToken.None, TaskCreationOptions.None, new InlineScheduler()).Wait();
            QueryProgressValueEventArgs poll = new QueryProgressValueEventArgs("FProgressBar", 0);
            plugIn.OnQueryProgressValue(poll);

            Assert.Equal(100, poll.Value);
        }
    }
}
