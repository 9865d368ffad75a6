/*
 * Drives production plug-ins, created by class name through TypesContainer, against DynamicProxy
 * interface proxies. Each IInterceptor answers the few members a plug-in reads and returns the
 * default value, or null, for everything else. Most tests register the plug-in on a list, view or
 * model plug-in proxy, fire one event and then read the event arguments. The cases cover the
 * conflict list passing its open data to Delete, and the order edit cancelling the copy of a bill
 * type read from a T_BAS_BILLTYPE table. They also cover a date change being accepted, the
 * issue-pick dimension check, a lookup filter left untouched, and the schedule-matching form's
 * dates and licence message.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Castle.DynamicProxy;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Xunit;

namespace Enterprise.Tests
{
    public class P080_MFGPRDBusinessPlugInTests
    {
        // A list view as the plug-in sees it: only its open parameter answers.
        private sealed class ListAnswers : IInterceptor
        {
            /// <summary>
            /// The test attaches its custom parameter to this object, which every OpenParameter
            /// read returns.
            /// </summary>
            public readonly DynamicFormOpenParameter OpenParameter = new DynamicFormOpenParameter("MFG_BusinessConflict", "");

            public void Intercept(IInvocation invocation)
            {
                // Property getters reach the interceptor as get_ methods, which is why the method
                // name is matched this way.
                if (invocation.Method.Name == "get_OpenParameter")
                {
                    invocation.ReturnValue = this.OpenParameter;
                    return;
                }
                Type t = invocation.Method.ReturnType;
                // A value-type return gets its default (false, 0) because the proxy cannot hand
                // back null for it; void and reference-type returns get null.
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        // An operation of the list: only its definition (the operation key) answers.
        private sealed class OperationAnswers : IInterceptor
        {
            /// <summary>
            /// The test sets Operation on this object before the proxy is handed to the event.
            /// </summary>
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

        /// <summary>
        /// Fires BeforeDoOperation for a single operation key through the list proxy and returns
        /// the arguments, so the caller can read Cancel and Option.
        /// </summary>
        private static BeforeDoOperationEventArgs Operate(ListViewPlugInProxy proxy, string operation)
        {
            OperationAnswers answers = new OperationAnswers();
            answers.FormOperation.Operation = operation;
            IFormOperation formOperation = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IFormOperation>(answers);
            // Only the operation is supplied; the other three constructor arguments are left null.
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
            // The plug-in reads the data under BackFlushEntryData; the assertions later expect the
            // same object under DicBackFlushEntryData.
            answers.OpenParameter.SetCustomParameter("BackFlushEntryData", backFlushData);
            IListView view = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IListView>(answers);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.MFG.PRD.Business.PlugIn.Bill.MFG_BusinessConflictList, IxbeNo.MFG.PRD.Business.PlugIn");
            plugIn.SetContext(new Context(), view);
            ListViewPlugInProxy proxy = new ListViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });

            // OnLoad is fired before any operation, so the plug-in has read its open parameter by
            // the time Delete runs.
            proxy.FireOnLoad();
            BeforeDoOperationEventArgs delete = Operate(proxy, "Delete");
            // Save is fired as the contrast case that should carry nothing.
            BeforeDoOperationEventArgs save = Operate(proxy, "Save");

            // Delete (any casing) carries the data in its option; other operations carry nothing.
            Assert.Same(backFlushData, delete.Option.GetVariableValue<Dictionary<string, DynamicObjectCollection>>("DicBackFlushEntryData"));
            // Handing the data on does not cancel the delete.
            Assert.False(delete.Cancel);
            Assert.False(save.Option.ContainsVariable("DicBackFlushEntryData"));
        }

        // A production order as its edit form's model sees it: the bill type field answers, the form keys on FID.
        [Serializable]
        private sealed class OrderAnswers : IInterceptor
        {
            /// <summary>
            /// One interceptor serves both the view proxy and the model proxy; Context, Model and
            /// BusinessInfo are answered from these fields.
            /// </summary>
            public Context Context;
            public string BillTypeId;
            public object Model;
            public BusinessInfo Info;

            public void Intercept(IInvocation invocation)
            {
                switch (invocation.Method.Name)
                {
                    case "get_Context": invocation.ReturnValue = this.Context; return;
                    case "get_Model": invocation.ReturnValue = this.Model; return;
                    case "get_BusinessInfo": invocation.ReturnValue = this.Info; return;
                    case "GetValue":
                        // Only FBillType is answered, as a BillType object whose Id is BillTypeId.
                        // Any other field falls through to the default answer, which is null for
                        // an object return.
                        if (Convert.ToString(invocation.Arguments[0]) == "FBillType")
                        {
                            // A new one-property type is built on each call; only Id is
                            // registered.
                            DynamicObjectType type = new DynamicObjectType("BillType");
                            type.RegisterSimpleProperty("Id", typeof(string));
                            DynamicObject billType = new DynamicObject(type);
                            billType["Id"] = this.BillTypeId;
                            invocation.ReturnValue = billType;
                            return;
                        }
                        break;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        [Fact]
        public void TheOrderEditCopiesAnOrderOfAUsableBillTypeAndRefusesOneOfAForbiddenType()
        {
            // Own domain: the service container touches System.Web (see P155_PRDAppServiceTests).
            FreshDomain.Run(CopyOrders);
        }

        static void CopyOrders()
        {
            string connection = ConfigurationManager.AppSettings["KDDBConnectionString"];
            if (!System.Web.Hosting.HostingEnvironment.IsHosted)
            {
                ConfigurationManager.AppSettings.Set("KDDBConnectionString", connection);
            }
            Context ctx = new Context();
            // The table is dropped and recreated so its rows come only from this test; the finally
            // block drops it again even when an assertion fails.
            DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BAS_BILLTYPE");
            // Columns: bill type id, form id, document status and forbid status.
            DBUtils.Execute(ctx, "CREATE TABLE T_BAS_BILLTYPE (FBILLTYPEID VARCHAR(36) NOT NULL, FBILLFORMID VARCHAR(36), FDOCUMENTSTATUS CHAR(1), FFORBIDSTATUS CHAR(1))");
            try
            {
                // Order type MO_STD is approved and in use, MO_OFF approved but forbidden.
                DBUtils.Execute(ctx, "INSERT INTO T_BAS_BILLTYPE VALUES ('MO_STD', 'PRD_MO', 'C', 'A'), ('MO_OFF', 'PRD_MO', 'C', 'B')");
                // Each CopyOrder call builds a fresh view, model and plug-in, so the two calls
                // share only the table.
                Assert.False(CopyOrder(ctx, "MO_STD").Cancel);
                Assert.True(CopyOrder(ctx, "MO_OFF").Cancel);
            }
            finally
            {
                DBUtils.Execute(ctx, "DROP TABLE IF EXISTS T_BAS_BILLTYPE");
            }
        }

        /// <summary>
        /// Wraps one bill type in a bill view and model, fires Copy through a view plug-in proxy,
        /// and returns the arguments so the caller can read Cancel.
        /// </summary>
        static BeforeDoOperationEventArgs CopyOrder(Context ctx, string billTypeId)
        {
            BusinessInfo info = new BusinessInfo();
            Form form = new Form();
            form.BeginInit();
            // The key is set between BeginInit and EndInit; the form is then added to the
            // BusinessInfo that get_BusinessInfo returns.
            form.Key = "_BILL";
            form.EndInit();
            info.Add(form);
            OrderAnswers answers = new OrderAnswers { Context = ctx, BillTypeId = billTypeId, Info = info };
            ProxyGenerator generator = new ProxyGenerator();
            // The model proxy must exist before the view proxy is used, because the view's
            // get_Model returns this field.
            answers.Model = generator.CreateInterfaceProxyWithoutTarget<IBillModel>(answers);
            IBillView view = generator.CreateInterfaceProxyWithoutTarget<IBillView>(answers);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.MFG.PRD.Business.PlugIn.Bill.MOBillEdit, IxbeNo.MFG.PRD.Business.PlugIn");
            plugIn.SetContext(ctx, view);
            DynamicFormViewPlugInProxy proxy = new DynamicFormViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });
            OperationAnswers operation = new OperationAnswers();
            operation.FormOperation.Operation = "Copy";
            // Copy is the operation key the edit plug-in is expected to check against the bill
            // type.
            BeforeDoOperationEventArgs e = new BeforeDoOperationEventArgs(generator.CreateInterfaceProxyWithoutTarget<IFormOperation>(operation), null, null, null);
            proxy.FireBeforeDoOperation(e);
            return e;
        }

        [Fact]
        public void TheCountVarianceEditTakesAStockDateWhileTheInStockEndDateIsEmpty()
        {
            // The model answers null for the in-stock end date, as a new bill has it.
            OrderAnswers answers = new OrderAnswers { Context = new Context() };
            ProxyGenerator generator = new ProxyGenerator();
            answers.Model = generator.CreateInterfaceProxyWithoutTarget<IBillModel>(answers);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.MFG.PRD.Business.PlugIn.Bill.CVAEdit, IxbeNo.MFG.PRD.Business.PlugIn");
            plugIn.SetContext(answers.Context, generator.CreateInterfaceProxyWithoutTarget<IBillView>(answers));
            // A model plug-in proxy, because the event under test is a value update rather than an
            // operation.
            DynamicFormModelPlugInProxy proxy = new DynamicFormModelPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });
            BeforeUpdateValueEventArgs e = new BeforeUpdateValueEventArgs("FDate", new DateTime(2024, 3, 10), -1);
            proxy.FireBeforeUpdateValue(e);
            // Not cancelled: with no end date to compare against, the new date is accepted.
            Assert.False(e.Cancel);
        }

        [Fact]
        public void TheIssuePickQueryKeepsAProduceDateMismatchWhenTheExpiryDatesAgree()
        {
            // A single row type carries every property either side of the comparison reads, so the
            // material, issue and stock rows share it; properties left unset stay null.
            DynamicObjectType type = new DynamicObjectType("Row");
            foreach (string name in "SupplyOrgId_Id IssueBomId_Id IssueAuxPropId_ID IssueMtono IssueLot IssueStockId_Id IssueStockLocId_ID IssueOwnerId_Id IssueOwnerTypeId IssueStockStatusId_Id IssueMaterialId MaterialInvPty IssueProduceDate IssueExpiryDate StockOrgId_Id BOMID_Id AUXPROPID_ID MtoNo Lot InvStockId_Id StockLOCID_ID OwnerId_Id OwnerTypeId StockStatusId_Id ProduceDate ExpiryDate".Split(' '))
            {
                type.RegisterSimpleProperty(name, typeof(object));
            }
            DynamicObject material = new DynamicObject(type), issue = new DynamicObject(type), stock = new DynamicObject(type);
            // The material gets an empty inventory-property collection.
            material["MaterialInvPty"] = new DynamicObjectCollection(type);
            issue["IssueMaterialId"] = material;
            issue["IssueProduceDate"] = new DateTime(2024, 1, 1);
            // The expiry dates are equal while the produce dates differ by one month, so the
            // result depends on the produce date alone.
            issue["IssueExpiryDate"] = stock["ExpiryDate"] = new DateTime(2025, 1, 1);
            stock["ProduceDate"] = new DateTime(2024, 2, 1);
            object plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm.IssuePickQuery, IxbeNo.MFG.PRD.Business.PlugIn");
            // ValidateInventoryDimensions is not public, so it is called through reflection with
            // the entity key, the issue row, the stock row and a true flag.
            object match = plugIn.GetType().GetMethod("ValidateInventoryDimensions", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(plugIn, new object[] { "FIssueMtlEntity", issue, stock, true });
            // False means the rows do not match, because the produce dates still differ.
            Assert.False((bool)match);
        }

        [Fact]
        public void TheProductionParameterLookupKeepsItsFilterWhenItAddsNoCondition()
        {
            // Opened on its own (no parent form, so no organisation): a warehouse lookup adds nothing to its filter.
            IDynamicFormView view = new ProxyGenerator().CreateInterfaceProxyWithoutTarget<IDynamicFormView>(new ListAnswers());
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.MFG.PRD.Business.PlugIn.PRDSystemPara.PRDSystemParaEdit, IxbeNo.MFG.PRD.Business.PlugIn");
            plugIn.SetContext(new Context(), view);
            BeforeF7SelectEventArgs e = new BeforeF7SelectEventArgs("BD_STOCK", "FStockId");
            e.ListFilterParameter.Filter = "FDocumentStatus = 'C'";
            // BeforeF7Select is called on the plug-in directly, with no proxy in between.
            plugIn.BeforeF7Select(e);
            // The filter text must come back exactly as it was set.
            Assert.Equal("FDocumentStatus = 'C'", e.ListFilterParameter.Filter);
        }
    }

    /// <summary>
    /// A separate class for the schedule-matching form, whose interceptor keeps field values and
    /// error messages between calls.
    /// </summary>
    public class P080_SchedulingMatchEditTests
    {
        // The daily schedule-matching form as its plug-in sees it: the model keeps the values set; the view
        // records the error messages it shows.
        private sealed class MatchForm : IInterceptor
        {
            public object Model;
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            public readonly List<string> Errors = new List<string>();

            public void Intercept(IInvocation invocation)
            {
                object[] args = invocation.Arguments;
                switch (invocation.Method.Name)
                {
                    case "get_Model": invocation.ReturnValue = this.Model; return;
                    case "get_Context": invocation.ReturnValue = new Context(); return;
                    // SetValue stores values by field key and GetValue reads them back from the
                    // same dictionary, so reading a key that was never set throws
                    // KeyNotFoundException.
                    case "SetValue": this.Values[(string)args[0]] = args[1]; return;
                    case "GetValue": invocation.ReturnValue = this.Values[(string)args[0]]; return;
                    // Each error message shown is recorded, so the test can count them.
                    case "ShowErrMessage": this.Errors.Add((string)args[0]); return;
                }
                Type t = invocation.Method.ReturnType;
                invocation.ReturnValue = t.IsValueType && t != typeof(void) ? Activator.CreateInstance(t) : null;
            }
        }

        /// <summary>
        /// The daily schedule-matching form, created by class name: it opens on a window two days before and one
        /// day after its default dates; its match is for licensed users only, and with no licence here every user
        /// is view-only, so the confirm button only shows the licence message.
        /// </summary>
        [Fact]
        public void TheScheduleMatchingFormWidensItsDatesAndLeavesTheMatchToLicensedUsers()
        {
            MatchForm form = new MatchForm();
            ProxyGenerator generator = new ProxyGenerator();
            form.Model = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormModel>(form);
            IDynamicFormView view = generator.CreateInterfaceProxyWithoutTarget<IDynamicFormView>(form);
            AbstractDynamicFormPlugIn plugIn = TypesContainer.CreateInstance<AbstractDynamicFormPlugIn>(
                "IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm.SchedulingMatchEdit, IxbeNo.MFG.PRD.Business.PlugIn");
            plugIn.SetContext(new Context(), view);
            DynamicFormViewPlugInProxy proxy = new DynamicFormViewPlugInProxy();
            proxy.RegisterPlugIns(new List<AbstractDynamicFormPlugIn> { plugIn });
            // Both dates must be seeded before binding, because GetValue has no default value.
            form.Values["FBeginDate"] = new DateTime(2024, 3, 10);
            form.Values["FEndDate1"] = new DateTime(2024, 3, 20);

            // Binding moves the begin date from day 10 to day 8 and the end date from day 20 to
            // day 21.
            proxy.FireBeforeBindData(EventArgs.Empty);
            Assert.Equal(new DateTime(2024, 3, 8), form.Values["FBeginDate"]);
            Assert.Equal(new DateTime(2024, 3, 21), form.Values["FEndDate1"]);

            ButtonClickEventArgs confirm = new ButtonClickEventArgs("FComfirm", "");
            // With no licence, the click is cancelled and exactly one message is recorded.
            proxy.FireButtonClick(confirm);
            Assert.True(confirm.Cancel);
            Assert.Single(form.Errors);
        }
    }
}
